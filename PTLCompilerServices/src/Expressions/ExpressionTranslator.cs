/*
 * Translates expressions over the shared context, keeping token numbers, lexem counts, lexem texts
 * and internal words in lists that all start empty.
 */
using System.Collections.Generic;
using CodeGeneration;
using Metadata;

namespace Expressions
{
	internal partial class ExpressionTranslator : TranslatorBase
	{

		protected const int MaxIterations = 500;
		private const string UNKNOWN_FUNCTION = "%UNKNOWN_FUNCTION%";
		private const string BRAKET_WAS_ADDED = "%BRAKET_WAS_ADDED%";

		/// <summary>
		/// base(context) chains through TranslatorBase's parameterless constructor, so TokenSource
		/// exists before "el." is passed to AddIgnored.
		/// </summary>
		internal ExpressionTranslator(CompilationContext context) : base(context)
		{
			TokenSource.AddIgnored("el.");
			_internalWords = new List<string>();
			_tokenNumbers = new List<int>();
			_lexemsCount = new List<int>();
			_lexemsTexts = new List<string>();
		}

		private bool _isStaticInited = false;
		

		private List<int> _tokenNumbers;
		private List<int> _lexemsCount;
		private List<string> _lexemsTexts;

		private List<string> _internalWords;

	}

}
