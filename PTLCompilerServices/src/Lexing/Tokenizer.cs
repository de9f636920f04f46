/*
 * Holds the tokenizer's setup: a reserved-word trie, separator characters and comment delimiters,
 * with comments skipped by default. The parameterless constructor uses a built-in word and
 * separator set, and the other takes both from the caller.
 */
using System;
using Compilation;

namespace Lexing
{
	/// <summary>
	/// Splits source text into words, symbols and numbers.
	/// </summary>
	internal partial class Tokenizer
	{
		/// <summary>
		/// Kind codes for a token: none, word, symbol or number.
		/// </summary>
		internal const int KindNone = 0;
		internal const int KindWord = 1;
		internal const int KindSymbol = 2;
		internal const int KindNumber = 3;

		private bool _isReaded = false;
		private ReservedWordTrie _reservedWords;
		private char[] _separators;
		private bool _skipComments = true;
		private string _lineComment = "//";
		private string _blockCommentStart = "/*";
		private string _blockCommentEnd = "*/";

		internal Tokenizer()
		{
			_reservedWords = new ReservedWordTrie(new string[]
			{
				"begin", "end", "if", "then", "else", "switch", "case", "while", "do", "loop",
				"for", "to", "downto", "step", "int", "double", "string", "inputs", "buy", "sell",
				"open", "close", "stop", "limit", "high", "low", "at", "on", "in", "is",
				"as", "contracts", "slippage", "market", "order", "array", "var", "or", "and", "not",
				"xor", "crosses", "above", "below", "function", "procedure", "break", "continue", "return", "label",
				"goto", "main", "contract"
			});
			// The slash and asterisk are separators and also the characters that open comments.
			_separators = new char[] { '[', ']', ';', ',', '+', '-', '=', '!', '>', '<', '.', '(', ')', '#', '/', '*', '&', '^', '%', '|' };
		}

		internal Tokenizer(string[] resWords, char[] functSymbols)
		{
			_reservedWords = new ReservedWordTrie(resWords);
			// The separators are copied into a new array, so later changes to the caller's array
			// do not reach the tokenizer. A null array throws at its Length.
			_separators = new char[functSymbols.Length];
			Array.Copy(functSymbols, _separators, functSymbols.Length);
		}
	}
}
