using System;
using System.Collections;
using System.Collections.Generic;
using CodeGeneration;
using Compilation;
using DescriptorBases;
using Execution;

namespace Collections
{
	/// <summary>
	/// Parsing of a text: it is split into lines, tokenized, and every token is handed to the
	/// compile steps of the context.
	/// </summary>
	internal partial class SourceLines
	{
		private List<Token> _tokens = new List<Token>();

		internal void SetContext(CompilationContext context)
		{
			_context = context;
		}

		internal CompilationContext GetContext()
		{
			return _context;
		}

		internal int GetLineCount()
		{
			return _lines.Count;
		}

		internal ParserFrame GetLine(int index)
		{
			return (ParserFrame)_lines[index];
		}

		/// <summary>
		/// Token the parse stopped at; null after a successful parse.
		/// </summary>
		internal Token GetCurrentToken()
		{
			return _currentToken;
		}

		internal void SetCurrentToken(Token token)
		{
			_currentToken = token;
		}

		internal List<Token> GetTokens()
		{
			return _tokens;
		}

		/// <summary>
		/// Splits the text into lines (without their line breaks).
		/// </summary>
		internal void SetText(string script)
		{
			_lines.Clear();
			int offset = 0;
			foreach (string line in script.Split('\n'))
			{
				_lines.Add(new ParserFrame(line.TrimEnd('\r'), offset));
				offset += line.Length + 1;
			}
			_firstChanged = 0;
			_lastChanged = _lines.Count - 1;
		}

		/// <summary>
		/// Tokenizes the script and runs every compile step of the context over the tokens. On
		/// success the current token is null; otherwise it is the token where the first error was
		/// found, and the context holds the error.
		/// </summary>
		internal void Parse(string script)
		{
			SetText(script);
			_context.ResetResult();
			_tokens = _context.GetTokenizer().Tokenize(script);
			_position = 0;
			_currentToken = null;

			Token wrong = _context.GetTokenizer().GetErrorToken();
			if (wrong != null)
			{
				_context.SetError(CompileResult.LexicalError, wrong, new string[0]);
				_currentToken = wrong;
				return;
			}

			List<ICompileStep> steps = _context.GetSteps();
			foreach (ICompileStep step in steps)
			{
				step.Reset();
			}
			int lastPercent = -1;
			for (_position = 0; _position < _tokens.Count; _position++)
			{
				Token token = _tokens[_position];
				foreach (ICompileStep step in steps)
				{
					CompileResult result = step.Compile(_position, token);
					if (ErrorMessageTableIsError(result))
					{
						_context.SetError(result, token, null);
						_currentToken = _context.GetErrorToken() ?? token;
						return;
					}
				}
				int percent = (_position + 1) * 100 / _tokens.Count;
				if (percent != lastPercent)
				{
					lastPercent = percent;
					_context.ReportProgress(percent);
				}
			}
		}

		private static bool ErrorMessageTableIsError(CompileResult result)
		{
			return Metadata.ErrorMessageTable.IsError(result);
		}

		/// <summary>
		/// Line and column (in the line) of the error token; -1 when there is none.
		/// </summary>
		internal void GetErrorPosition(out int line, out int column)
		{
			if (_currentToken == null)
			{
				line = -1;
				column = -1;
				return;
			}
			line = _currentToken.GetLine();
			column = _currentToken.GetLineColumn();
		}

		/// <summary>
		/// Characters from the column to the end of the line.
		/// </summary>
		internal int GetLineLength(int line, int column)
		{
			if (line < 0 || line >= _lines.Count)
				return 0;
			int length = GetLine(line).GetText().Length - Math.Max(column, 0);
			return length < 0 ? 0 : length;
		}

		/// <summary>
		/// Makes the token at (or first after) the given line and column the current one; a
		/// position past the text makes the last token current.
		/// </summary>
		internal void MoveTo(int line, int column)
		{
			if (line < 0 || _tokens.Count == 0)
				return;
			for (int i = 0; i < _tokens.Count; i++)
			{
				Token token = _tokens[i];
				if (token.GetLine() > line || (token.GetLine() == line && token.GetLineColumn() + token.GetText().Length > column))
				{
					_position = i;
					_currentToken = token;
					return;
				}
			}
			_position = _tokens.Count - 1;
			_currentToken = _tokens[_position];
		}
	}
}
