using System;
using System.Collections.Generic;
using Execution;

namespace Compilation
{
	/// <summary>
	/// One lexem of the source text: its kind, text and position (line, column in the line and
	/// offsets in the whole text).
	/// </summary>
	internal class Token
	{
		private static bool s_caseSensitive = true;

		private LexemType _kind;
		private string _text;
		private int _line;
		private int _lineColumn;
		private int _offset;
		private int _lexemInLine;

		internal Token(LexemType kind, string text, int line, int lineColumn, int offset, int lexemInLine)
		{
			_kind = kind;
			_text = text;
			_line = line;
			_lineColumn = lineColumn;
			_offset = offset;
			_lexemInLine = lexemInLine;
		}

		/// <summary>
		/// Case rule used when words are compared (the module language's caseSensitive flag).
		/// </summary>
		internal static void SetCaseSensitive(bool value)
		{
			s_caseSensitive = value;
		}

		internal static bool GetCaseSensitive()
		{
			return s_caseSensitive;
		}

		internal LexemType GetKind()
		{
			return _kind;
		}

		internal string GetText()
		{
			return _text;
		}

		internal int GetLine()
		{
			return _line;
		}

		internal int GetLineColumn()
		{
			return _lineColumn;
		}

		internal int GetLexemInLine()
		{
			return _lexemInLine;
		}

		/// <summary>
		/// Offset of the first character of the token in the whole text.
		/// </summary>
		internal int GetColumn()
		{
			return _offset;
		}

		/// <summary>
		/// Offset just after the last character of the token in the whole text.
		/// </summary>
		internal int GetEndColumn()
		{
			return _offset + (_text == null ? 0 : _text.Length);
		}

		internal bool IsEnd()
		{
			return _kind == LexemType.LastLexem;
		}

		/// <summary>
		/// True when the token is the given word or symbol, under the current case rule.
		/// </summary>
		internal bool Is(string word)
		{
			if (_kind == LexemType.StringLiteral || _kind == LexemType.FunctSymbol || _kind == LexemType.LastLexem)
				return false;
			return string.Compare(_text, word, !s_caseSensitive) == 0;
		}

		public override string ToString()
		{
			return _kind == LexemType.LastLexem ? "<end of file>" : _text;
		}
	}

	/// <summary>
	/// One line of the (translated) source text.
	/// </summary>
	internal class ParserFrame
	{
		private string _text;
		private int _offset;

		internal ParserFrame(string text, int offset)
		{
			_text = text;
			_offset = offset;
		}

		internal string GetText()
		{
			return _text;
		}

		internal int GetOffset()
		{
			return _offset;
		}
	}

	/// <summary>
	/// Set of reserved words, looked up character by character.
	/// </summary>
	internal class ReservedWordTrie
	{
		private class Node
		{
			internal Dictionary<char, Node> Next = new Dictionary<char, Node>();
			internal bool IsWord;
		}

		private Node _root = new Node();
		private List<string> _words = new List<string>();

		internal ReservedWordTrie(string[] words)
		{
			foreach (string word in words)
			{
				Add(word);
			}
		}

		internal void Add(string word)
		{
			if (word == null || word.Length == 0)
				return;
			Node node = _root;
			foreach (char c in word.ToLowerInvariant())
			{
				Node next;
				if (!node.Next.TryGetValue(c, out next))
				{
					next = new Node();
					node.Next[c] = next;
				}
				node = next;
			}
			if (!node.IsWord)
				_words.Add(word);
			node.IsWord = true;
		}

		/// <summary>
		/// Words are kept lower-case; the case rule of the caller decides the match.
		/// </summary>
		internal bool Contains(string word, bool caseSensitive)
		{
			if (caseSensitive && word.ToLowerInvariant() != word)
				return false;
			Node node = _root;
			foreach (char c in word.ToLowerInvariant())
			{
				if (!node.Next.TryGetValue(c, out node))
					return false;
			}
			return node.IsWord;
		}

		internal string[] GetWords()
		{
			return _words.ToArray();
		}
	}
}
