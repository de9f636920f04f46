using System;
using System.Collections;
using PTLCompilerServices.Executing;
using PTLCompilerServices.SourceCodeCollection;
using CodeGeneration;
using Compilation;
using Execution;

namespace Collections
{
	/// <summary>
	/// Translated code lines with marks of their source positions.
	/// </summary>
	internal partial class SourceLines : ICodeLines
	{
		private CompilationContext _context;
		private int _position;
		private Token _currentToken;
		private ArrayList _lines = new ArrayList();
		private int _firstChanged = -1;
		private int _lastChanged = -1;

		internal SourceLines()
		{
		}

		public override string ToString()
		{
			// Adds a newline after every line, so no lines give an empty string and any other text
			// ends in a newline.
			string text = "";
			foreach (ParserFrame line in _lines)
			{
				text = text + line.GetText() + "\n";
			}
			return text;
		}

		public bool RealToVirtual(ref int line, ref int lexem)
		{
			for (int i = 0; i < GetLineCount(); i++)
			{
				string text = GetLine(i).GetText();
				if (text.StartsWith("/*" + line + "$"))
				{
					line = i + 1;
					lexem = int.Parse(text.Substring(2, text.Length - 4).Split('$')[1]);
					return true;
				}
			}
			// A text without marks is the source itself (a PTL module is compiled as written).
			return !HasMarks();
		}

		/// <summary>A mark line, "/*line$lexem*/", as the translators write it.</summary>
		private static bool IsMark(string text)
		{
			return System.Text.RegularExpressions.Regex.IsMatch(text, @"^/\*\d+\$\d+\*/$");
		}

		private bool HasMarks()
		{
			for (int i = 0; i < GetLineCount(); i++)
				if (IsMark(GetLine(i).GetText()))
					return true;
			return false;
		}

		public bool VirtualToReal(IBreakPointInfo bpInfo)
		{
			int line = bpInfo.LineMark;
			int lexem = bpInfo.LexemMark;
			if (line < 0 || line >= GetLineCount())
				return false;

			while (!IsMark(GetLine(line).GetText()))
			{
				// At the top with no mark found, bpInfo is left unchanged, and the call succeeds
				// only if the text has no marks at all.
				if (line == 0)
					return !HasMarks();
				line--;
			}

			string text = GetLine(line).GetText();
			string[] marks = text.Substring(2, text.Length - 4).Split('$');
			line = int.Parse(marks[0]);
			lexem = int.Parse(marks[1]);
			bpInfo.ToReal(line, lexem);
			return true;
		}
	}
}
