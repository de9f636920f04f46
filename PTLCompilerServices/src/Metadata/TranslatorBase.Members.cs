using System.Collections.Generic;
using System.Text;
using PTLRuntime.Shared;
using CodeGeneration;
using Compilation;
using DescriptorBases;
using Execution;
using Lexing;

namespace Metadata
{
	/// <summary>
	/// The translator as a compile step: it collects the tokens of the source and gives the text
	/// in PTL form. The base translator is for languages already written in PTL form, whose text
	/// is passed on unchanged.
	/// </summary>
	internal partial class TranslatorBase
	{
		private ProgramLanguage _language = ProgramLanguage.PseudoCode;
		protected List<Token> SourceTokens = new List<Token>();

		/// <summary>
		/// Language of the source; derived translators fix their own.
		/// </summary>
		internal virtual ProgramLanguage GetLanguage()
		{
			return _language;
		}

		internal void SetLanguage(ProgramLanguage language)
		{
			_language = language;
		}

		public virtual CompileResult Compile(int position, Token token)
		{
			SourceTokens.Add(token);
			LastToken = token.GetText();
			return CompileResult.OK;
		}

		public virtual void Reset()
		{
			SourceTokens.Clear();
			OperandStack.Clear();
			OperatorStack.Clear();
			BlockStack.Clear();
			CurrentText = "";
		}

		/// <summary>
		/// The translated text: MQL is rewritten into PTL form; the languages written in PTL form
		/// (PseudoCode, XL) are given unchanged.
		/// </summary>
		internal virtual string GetOutput(string source)
		{
			switch (GetLanguage())
			{
				case ProgramLanguage.MQL4:
				case ProgramLanguage.MQL5:
				case ProgramLanguage.MQLII:
					return TranslateMql();
			}
			return source;
		}

		/// <summary>
		/// The token as source text again (literals quoted).
		/// </summary>
		protected static string TokenText(Token token)
		{
			switch (token.GetKind())
			{
				case LexemType.StringLiteral:
					return "\"" + token.GetText().Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\n", "\\n") + "\"";
				case LexemType.FunctSymbol:
					return "'" + (token.GetText() == "'" ? "\\'" : token.GetText()) + "'";
				case LexemType.DateTimeLiteral:
					return "D'" + token.GetText() + "'";
			}
			return token.GetText();
		}

		/// <summary>
		/// Appends the token on the line it had in the source, so translated lines keep their
		/// numbers where the translation adds no lines.
		/// </summary>
		protected void Append(StringBuilder output, ref int line, Token token, string text)
		{
			if (line < token.GetLine())
			{
				line = token.GetLine();
				AppendMarker(output, token);
			}
			output.Append(text).Append(' ');
		}

		/// <summary>
		/// Starts a new line of the translated text with a line of its own holding the source
		/// position, "/*line$lexem*/"; SourceLines.RealToVirtual and VirtualToReal map positions
		/// through these lines.
		/// </summary>
		protected static void AppendMarker(StringBuilder output, Token token)
		{
			output.Append("\n/*").Append(token.GetLine()).Append('$').Append(token.GetLexemInLine()).Append("*/\n");
		}

		private static bool IsTypeWord(string word)
		{
			switch (word)
			{
				case "int":
				case "double":
				case "string":
				case "bool":
				case "color":
				case "datetime":
				case "char":
				case "void":
					return true;
			}
			return false;
		}

		/// <summary>
		/// MQL to PTL: functions get the "function" keyword (init, start and deinit become entry
		/// points under the runtime's names Init, OnQuote and Complete), file-level
		/// variables become globals ("extern" ones inputs, "static" ones
		/// globals), "type&amp; name" parameters become "ref type name", and "#" lines
		/// (#property, #include) are dropped.
		/// </summary>
		private string TranslateMql()
		{
			StringBuilder output = new StringBuilder();
			int line = -1;
			int depth = 0;
			int paren = 0;
			string pendingFunction = null;
			bool prefixed = false;
			List<Token> tokens = SourceTokens;
			for (int i = 0; i < tokens.Count; i++)
			{
				Token token = tokens[i];
				if (token.IsEnd())
					break;
				string text = token.GetText();
				bool isWord = token.GetKind() == LexemType.ReservedWord || token.GetKind() == LexemType.Identifier;
				if (depth == 0 && paren == 0 && text == "#" && isWord == false && token.GetKind() == LexemType.StandaloneSymbol)
				{
					int skipLine = token.GetLine();
					while (i + 1 < tokens.Count && !tokens[i + 1].IsEnd() && tokens[i + 1].GetLine() == skipLine)
						i++;
					continue;
				}
				if (isWord && (text == "static" || text == "extern"))
				{
					if (depth == 0)
					{
						Append(output, ref line, token, text == "extern" ? "input" : "global");
						prefixed = true;
					}
					continue;
				}
				if (depth == 0 && paren == 0 && isWord && IsTypeWord(text) && i + 1 < tokens.Count && tokens[i + 1].GetKind() == LexemType.Identifier)
				{
					if (i + 2 < tokens.Count && tokens[i + 2].GetText() == "(" && tokens[i + 2].GetKind() == LexemType.StandaloneSymbol)
					{
						Append(output, ref line, token, "function " + text);
						pendingFunction = tokens[i + 1].GetText();
						// init, start and deinit run as the runtime's entries Init, OnQuote and Complete.
						string entry = pendingFunction.ToLowerInvariant() == "init" ? "Init" : pendingFunction.ToLowerInvariant() == "start" ? "OnQuote" : pendingFunction.ToLowerInvariant() == "deinit" ? "Complete" : null;
						if (entry != null)
						{
							Append(output, ref line, tokens[++i], entry);
						}
					}
					else
					{
						Append(output, ref line, token, (prefixed ? "" : "global ") + text);
					}
					prefixed = false;
					continue;
				}
				if (paren > 0 && pendingFunction != null && isWord && IsTypeWord(text) && i + 1 < tokens.Count && tokens[i + 1].GetText() == "&")
				{
					Append(output, ref line, token, "ref " + text);
					i++;
					continue;
				}
				if (token.GetKind() == LexemType.StandaloneSymbol)
				{
					if (text == "(")
						paren++;
					else if (text == ")")
					{
						paren--;
						if (paren == 0 && depth == 0 && pendingFunction != null)
						{
							string name = pendingFunction.ToLowerInvariant();
							Append(output, ref line, token, name == "init" || name == "start" || name == "deinit" ? ") entry" : ")");
							pendingFunction = null;
							continue;
						}
					}
					else if (text == "{")
						depth++;
					else if (text == "}")
						depth--;
					else if (text == ";" && depth == 0)
						prefixed = false;
				}
				Append(output, ref line, token, TokenText(token));
			}
			return output.ToString();
		}

		internal virtual string GetValidName(string name)
		{
			return Keywords.Contains(name) ? ReservedPrefix + name : name;
		}

		/// <summary>
		/// A new label name for generated jumps.
		/// </summary>
		public string GetTitle()
		{
			string label = ReservedPrefix + "label" + (_labelCounter++);
			_labels.Add(label);
			return label;
		}
	}
}
