/*
 * Scans source text one character at a time into a list of Tokens, tracking the line, the offset
 * where that line starts and the index of each token within its line. Whitespace produces no
 * tokens, and neither do line and block comments when comment skipping is on. Every other
 * character starts a datetime, identifier, number, string or symbol token. AllowDefaultDouble,
 * AllowPointInIDs and the SetComments markers change what is scanned, so they take effect only if
 * set before Tokenize. A character that begins no token ends scanning early and is kept for
 * GetErrorToken.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Compilation;
using Execution;

namespace Lexing
{
	/// <summary>
	/// The scanning half of the tokenizer: turns the text into tokens.
	/// </summary>
	internal partial class Tokenizer
	{
		private bool _allowDefaultDouble;
		private bool _allowPointInIDs;
		private Token _errorToken;

		/// <summary>
		/// Numbers written as ".5" are read as doubles.
		/// </summary>
		internal bool AllowDefaultDouble
		{
			get { return _allowDefaultDouble; }
			set { _allowDefaultDouble = value; }
		}

		/// <summary>
		/// Identifiers may contain dots (qualified names such as "el.Close").
		/// </summary>
		internal bool AllowPointInIDs
		{
			get { return _allowPointInIDs; }
			set { _allowPointInIDs = value; }
		}

		/// <summary>
		/// The tokenizer itself carries the identifier rules the language sets.
		/// </summary>
		internal Tokenizer GetIdentifierRules()
		{
			// Returns the same instance, so changes made through it change this tokenizer.
			return this;
		}

		/// <summary>
		/// Comment markers of the language (EL writes block comments in braces).
		/// </summary>
		internal void SetComments(string lineComment, string blockStart, string blockEnd)
		{
			_lineComment = lineComment;
			_blockCommentStart = blockStart;
			_blockCommentEnd = blockEnd;
		}

		internal ReservedWordTrie GetReservedWords()
		{
			return _reservedWords;
		}

		internal Token GetErrorToken()
		{
			return _errorToken;
		}

		/// <summary>
		/// Tried before single characters, so "+=" is one token rather than "+" and "=".
		/// </summary>
		private static readonly string[] s_twoCharSymbols = new string[]
		{
			"==", "!=", "<=", ">=", "&&", "||", "+=", "-=", "*=", "/=", "++", "--", "<>"
		};

		/// <summary>
		/// Splits the text into tokens. The list always ends with a LastLexem token. A character
		/// that starts no token stops scanning; it is returned as a WrongSymbol token and kept as
		/// the error token.
		/// </summary>
		internal List<Token> Tokenize(string text)
		{
			List<Token> tokens = new List<Token>();
			// Reset so that an error from a previous run does not carry over.
			_errorToken = null;
			_isReaded = true;
			int line = 0;
			int lineStart = 0;
			int lexemInLine = 0;
			int i = 0;
			while (i < text.Length)
			{
				char c = text[i];
				// Only '\n' advances the line; '\r' is skipped as whitespace. Lines count from 0.
				if (c == '\n')
				{
					line++;
					i++;
					lineStart = i;
					lexemInLine = 0;
					continue;
				}
				if (char.IsWhiteSpace(c))
				{
					i++;
					continue;
				}
				if (_skipComments && string.CompareOrdinal(text, i, _lineComment, 0, _lineComment.Length) == 0)
				{
					// Stops at the newline without consuming it, so the next pass counts the line.
					while (i < text.Length && text[i] != '\n')
						i++;
					continue;
				}
				if (_skipComments && string.CompareOrdinal(text, i, _blockCommentStart, 0, _blockCommentStart.Length) == 0)
				{
					int end = text.IndexOf(_blockCommentEnd, i + _blockCommentStart.Length, StringComparison.Ordinal);
					// An unclosed block comment runs to the end of the text, and newlines inside
					// it still advance the line counters.
					end = end < 0 ? text.Length : end + _blockCommentEnd.Length;
					for (int k = i; k < end; k++)
					{
						if (text[k] == '\n')
						{
							line++;
							lineStart = k + 1;
							lexemInLine = 0;
						}
					}
					i = end;
					continue;
				}

				int start = i;
				LexemType kind;
				string value;
				// D followed by a quote is a datetime only when a closing quote exists on the same
				// line; otherwise the D is scanned as an identifier. Example: "D'xy'" at offset 0
				// has timeEnd 4, so i becomes 5 and the value is the 2 characters "xy".
				int timeEnd = c == 'D' && i + 1 < text.Length && text[i + 1] == '\'' ? text.IndexOf('\'', i + 2) : -1;
				if (timeEnd > 0 && text.IndexOf('\n', i, timeEnd - i) < 0)
				{
					// A datetime constant on one line, D'yyyy.MM.dd HH:mm:ss'.
					i = timeEnd + 1;
					value = text.Substring(start + 2, i - start - 3);
					kind = LexemType.DateTimeLiteral;
				}
				else if (char.IsLetter(c) || c == '_')
				{
					// With AllowPointInIDs, a dot joins the identifier only when a letter or
					// underscore follows it: "a.b" is one token, while "a.1" stops at the dot.
					while (i < text.Length && (char.IsLetterOrDigit(text[i]) || text[i] == '_' ||
						(_allowPointInIDs && text[i] == '.' && i + 1 < text.Length && (char.IsLetter(text[i + 1]) || text[i + 1] == '_'))))
						i++;
					value = text.Substring(start, i - start);
					kind = _reservedWords.Contains(value, Token.GetCaseSensitive()) ? LexemType.ReservedWord : LexemType.Identifier;
				}
				else if (char.IsDigit(c) || (_allowDefaultDouble && c == '.' && i + 1 < text.Length && char.IsDigit(text[i + 1])))
				{
					// With AllowDefaultDouble a leading dot starts a number. For ".5" the digit
					// loop reads nothing, and the dot-and-digit test then makes it the
					// DecimalLiteral ".5".
					kind = LexemType.IntegerLiteral;
					while (i < text.Length && char.IsDigit(text[i]))
						i++;
					// A dot followed by a letter is left out, so "1.x" gives the integer "1" and
					// the dot is scanned next.
					if (i < text.Length && text[i] == '.' && i + 1 < text.Length && char.IsDigit(text[i + 1]))
					{
						kind = LexemType.DecimalLiteral;
						i++;
						while (i < text.Length && char.IsDigit(text[i]))
							i++;
					}
					else if (i < text.Length && text[i] == '.' && (i + 1 >= text.Length || !char.IsLetter(text[i + 1])))
					{
						// "1." is a double.
						kind = LexemType.DecimalLiteral;
						i++;
					}
					// An exponent needs a digit, or a sign and a digit, after the e: "2e5" and
					// "2e-5" are decimals, while "2e" ends after the "2".
					if (i < text.Length && (text[i] == 'e' || text[i] == 'E') && i + 1 < text.Length &&
						(char.IsDigit(text[i + 1]) || ((text[i + 1] == '-' || text[i + 1] == '+') && i + 2 < text.Length && char.IsDigit(text[i + 2]))))
					{
						kind = LexemType.DecimalLiteral;
						i += 2;
						while (i < text.Length && char.IsDigit(text[i]))
							i++;
					}
					value = text.Substring(start, i - start);
				}
				else if (c == '"' || c == '\'')
				{
					char quote = c;
					StringBuilder sb = new StringBuilder();
					i++;
					bool closed = false;
					// Strings end at the line. An unclosed one becomes a WrongSymbol token holding
					// the raw text read so far.
					while (i < text.Length && text[i] != '\n')
					{
						// \n, \t and \r become control characters; any other escaped character is
						// kept as itself, so \" puts a quote into the string.
						if (text[i] == '\\' && i + 1 < text.Length)
						{
							char e = text[i + 1];
							sb.Append(e == 'n' ? '\n' : e == 't' ? '\t' : e == 'r' ? '\r' : e);
							i += 2;
							continue;
						}
						if (text[i] == quote)
						{
							closed = true;
							i++;
							break;
						}
						sb.Append(text[i]);
						i++;
					}
					if (!closed)
					{
						_errorToken = new Token(LexemType.WrongSymbol, text.Substring(start, i - start), line, start - lineStart, start, lexemInLine);
						tokens.Add(_errorToken);
						// Returns at once, so no LastLexem token follows the error token.
						return tokens;
					}
					value = sb.ToString();
					// A double-quoted text is a StringLiteral even when it is one character long.
					kind = quote == '"' ? LexemType.StringLiteral : LexemType.FunctSymbol;
					if (quote == '\'')
					{
						// A quoted single character is a char literal (FunctSymbol); longer texts are strings.
						kind = value.Length == 1 ? LexemType.FunctSymbol : LexemType.StringLiteral;
					}
				}
				else
				{
					value = null;
					foreach (string symbol in s_twoCharSymbols)
					{
						if (string.CompareOrdinal(text, i, symbol, 0, 2) == 0)
						{
							value = symbol;
							break;
						}
					}
					if (value == null)
					{
						// A single character is a token only if it is a separator or one of {}:?~.
						if (Array.IndexOf(_separators, c) < 0 && "{}:?~".IndexOf(c) < 0)
						{
							_errorToken = new Token(LexemType.WrongSymbol, c.ToString(), line, start - lineStart, start, lexemInLine);
							tokens.Add(_errorToken);
							return tokens;
						}
						value = c.ToString();
					}
					i += value.Length;
					kind = LexemType.StandaloneSymbol;
				}
				// The column is start - lineStart and the absolute offset is start; lexemInLine
				// counts the tokens on the current line.
				tokens.Add(new Token(kind, value, line, start - lineStart, start, lexemInLine++));
			}
			// The final LastLexem token sits at the end offset and takes the next lexeme index
			// without incrementing it.
			tokens.Add(new Token(LexemType.LastLexem, "", line, i - lineStart, i, lexemInLine));
			return tokens;
		}
	}
}
