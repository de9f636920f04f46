using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using PTLRuntime.Shared;
using CodeGeneration;
using Compilation;
using DescriptorBases;
using Execution;
using Metadata;

namespace Expressions
{
	/// <summary>
	/// EL to PTL. The statements of an EL study run on every quote, so they become the body of
	/// the OnQuote entry; "var:" and "input:" declarations become globals and inputs (typed by
	/// their initial value), the built-in valueN (double) and conditionN (bool) variables used
	/// become globals, "begin"/"end" become braces, "if c then" and "while c" get parentheses,
	/// "for i = a to b" becomes a counting loop, "=" inside conditions compares and "&lt;&gt;"
	/// becomes "!=". EL names are case-blind, so every name is written as it was first met.
	/// </summary>
	internal partial class ExpressionTranslator
	{
		private Dictionary<string, string> _names;
		private List<Token> _elTokens;
		private int _elPos;

		internal override ProgramLanguage GetLanguage()
		{
			return ProgramLanguage.EL;
		}

		/// <summary>
		/// EL block comments are written in braces.
		/// </summary>
		internal void ConfigureTokenizer()
		{
			if (Context != null)
				Context.GetTokenizer().SetComments("//", "{", "}");
		}

		private Token ElCurrent
		{
			get { return _elTokens[Math.Min(_elPos, _elTokens.Count - 1)]; }
		}

		private bool ElIs(string word)
		{
			Token token = ElCurrent;
			return token.GetKind() != LexemType.StringLiteral && token.GetKind() != LexemType.FunctSymbol &&
				!token.IsEnd() && string.Compare(token.GetText(), word, StringComparison.OrdinalIgnoreCase) == 0;
		}

		private Token ElNext()
		{
			Token token = ElCurrent;
			if (_elPos < _elTokens.Count - 1)
				_elPos++;
			return token;
		}

		/// <summary>
		/// The name under the spelling it had where it was first met.
		/// </summary>
		private string Canonical(string name)
		{
			string key = name.ToLowerInvariant();
			string first;
			if (!_names.TryGetValue(key, out first))
			{
				first = name;
				_names[key] = first;
			}
			return first;
		}

		internal override string GetOutput(string source)
		{
			_names = new Dictionary<string, string>();
			_elTokens = SourceTokens;
			_elPos = 0;
			StringBuilder globals = new StringBuilder();
			StringBuilder body = new StringBuilder();
			HashSet<string> declared = new HashSet<string>();
			SortedDictionary<string, string> builtins = new SortedDictionary<string, string>();

			while (!ElCurrent.IsEnd())
			{
				if (ElIs("var") || ElIs("vars") || ElIs("variable") || ElIs("variables") || ElIs("input") || ElIs("inputs"))
				{
					bool input = ElCurrent.GetText().ToLowerInvariant().StartsWith("input");
					ElNext();
					if (ElIs(":"))
						ElNext();
					do
					{
						Token name = ElNext();
						string value = "0";
						if (ElIs("("))
						{
							ElNext();
							StringBuilder init = new StringBuilder();
							int depth = 0;
							while (!ElCurrent.IsEnd() && !(depth == 0 && ElIs(")")))
							{
								if (ElIs("(")) depth++;
								if (ElIs(")")) depth--;
								init.Append(TokenText(ElNext())).Append(' ');
							}
							ElNext();
							value = init.ToString().Trim();
						}
						string canonical = Canonical(name.GetText());
						declared.Add(canonical.ToLowerInvariant());
						globals.Append(input ? "input " : "global ").Append(TypeOfValue(value)).Append(' ').Append(canonical)
							.Append(" = ").Append(value.ToLowerInvariant() == "true" || value.ToLowerInvariant() == "false" ? value.ToLowerInvariant() : value).Append(";\n");
						if (!ElIs(","))
							break;
						ElNext();
					}
					while (true);
					if (ElIs(";"))
						ElNext();
					continue;
				}
				TranslateStatement(body, builtins);
			}

			foreach (KeyValuePair<string, string> builtin in builtins)
			{
				if (!declared.Contains(builtin.Key))
					globals.Append("global ").Append(builtin.Value).Append(' ').Append(Canonical(builtin.Key)).Append(builtin.Value == "bool" ? " = false;\n" : " = 0;\n");
			}
			return globals + "function void OnQuote() entry\n{\n" + body + "};\n";
		}

		private static string TypeOfValue(string value)
		{
			string lower = value.ToLowerInvariant();
			if (lower == "true" || lower == "false")
				return "bool";
			if (value.StartsWith("\""))
				return "string";
			return "double";
		}

		/// <summary>
		/// One EL statement written as PTL.
		/// </summary>
		private void TranslateStatement(StringBuilder output, SortedDictionary<string, string> builtins)
		{
			if (ElIs(";"))
			{
				ElNext();
				return;
			}
			if (!ElIs("begin"))
				AppendMarker(output, ElCurrent);
			if (ElIs("begin"))
			{
				ElNext();
				output.Append("{\n");
				while (!ElCurrent.IsEnd() && !ElIs("end"))
				{
					TranslateStatement(output, builtins);
				}
				if (ElCurrent.IsEnd())
					throw new TranslationError(CompileResult.UnexpectedEndOfFile, ElCurrent);
				ElNext();
				output.Append("}\n");
				if (ElIs(";"))
					ElNext();
				return;
			}
			if (ElIs("if"))
			{
				ElNext();
				output.Append("if (");
				TranslateExpression(output, builtins, "then", true);
				if (!ElIs("then"))
					throw new TranslationError(CompileResult.SymbolExpected, ElCurrent, "then");
				ElNext();
				output.Append(")\n");
				TranslateStatement(output, builtins);
				if (ElIs("else"))
				{
					ElNext();
					output.Append("else\n");
					TranslateStatement(output, builtins);
				}
				return;
			}
			if (ElIs("while"))
			{
				ElNext();
				output.Append("while (");
				TranslateExpression(output, builtins, "begin", true);
				output.Append(")\n");
				TranslateStatement(output, builtins);
				return;
			}
			if (ElIs("for"))
			{
				ElNext();
				string counter = Canonical(ElNext().GetText());
				if (!ElIs("="))
					throw new TranslationError(CompileResult.SymbolExpected, ElCurrent, "=");
				ElNext();
				StringBuilder from = new StringBuilder();
				TranslateExpression(from, builtins, "to", false);
				bool down = ElIs("downto");
				if (!ElIs("to") && !down)
					throw new TranslationError(CompileResult.SymbolExpected, ElCurrent, "to", "downto");
				ElNext();
				StringBuilder to = new StringBuilder();
				TranslateExpression(to, builtins, "begin", false);
				Builtin(counter, builtins);
				output.Append("for (").Append(counter).Append(" = ").Append(from).Append("; ").Append(counter)
					.Append(down ? " >= " : " <= ").Append(to).Append("; ").Append(counter).Append(down ? " = " + counter + " - 1)\n" : " = " + counter + " + 1)\n");
				TranslateStatement(output, builtins);
				return;
			}
			int start = _elPos;
			TranslateExpression(output, builtins, ";", false);
			if (ElIs(";"))
				ElNext();
			else if (_elPos == start)
				throw new TranslationError(CompileResult.SyntaxError, ElCurrent);
			output.Append(";\n");
		}

		/// <summary>
		/// Copies an expression (or assignment) up to the stop word, the end of the statement or
		/// an "else"; in a condition "=" compares.
		/// </summary>
		private void TranslateExpression(StringBuilder output, SortedDictionary<string, string> builtins, string stop, bool condition)
		{
			int depth = 0;
			bool first = true;
			while (!ElCurrent.IsEnd())
			{
				if (depth == 0 && (ElIs(stop) || ElIs(";") || ElIs("else") || ElIs("then") || ElIs("begin") || ElIs("end") || ElIs("to") || ElIs("downto")))
					break;
				Token token = ElNext();
				string text = token.GetText();
				if (token.GetKind() == LexemType.StandaloneSymbol)
				{
					if (text == "(") depth++;
					if (text == ")") depth--;
					if (text == "=" && (condition || !first))
						text = "==";
					else if (text == "<>")
						text = "!=";
					if (text == "=")
						first = false;
					output.Append(text).Append(' ');
					continue;
				}
				if (token.GetKind() == LexemType.Identifier || token.GetKind() == LexemType.ReservedWord)
				{
					string lower = text.ToLowerInvariant();
					if (lower == "and" || lower == "or" || lower == "not" || lower == "true" || lower == "false")
					{
						output.Append(lower).Append(' ');
						continue;
					}
					if (ElIs("("))
					{
						output.Append(text).Append(' ');
						continue;
					}
					text = Canonical(text);
					Builtin(text, builtins);
					// A bar series read without an index reads the current bar (ELCore's getters take the bar offset).
					if ((lower == "open" || lower == "high" || lower == "low" || lower == "close") && !ElIs("["))
					{
						output.Append(TokenText(token)).Append(" [ 0 ] ");
						continue;
					}
				}
				output.Append(TokenText(token)).Append(' ');
			}
		}

		/// <summary>
		/// Notes the built-in EL variables valueN (double) and conditionN (bool) used.
		/// </summary>
		private static void Builtin(string name, SortedDictionary<string, string> builtins)
		{
			string lower = name.ToLowerInvariant();
			int number;
			if (lower.StartsWith("value") && int.TryParse(lower.Substring(5), NumberStyles.None, CultureInfo.InvariantCulture, out number))
				builtins[lower] = "double";
			else if (lower.StartsWith("condition") && int.TryParse(lower.Substring(9), NumberStyles.None, CultureInfo.InvariantCulture, out number))
				builtins[lower] = "bool";
		}
	}

	/// <summary>
	/// Error found while translating, with the source token it was found at.
	/// </summary>
	internal class TranslationError : Exception
	{
		internal CompileResult Result;
		internal Token Token;
		internal string[] Expected;

		internal TranslationError(CompileResult result, Token token, params string[] expected)
		{
			Result = result;
			Token = token;
			Expected = expected;
		}
	}
}
