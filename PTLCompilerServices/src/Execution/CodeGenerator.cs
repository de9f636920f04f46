/*
 * Keeps the state of one code generation step: the context shared with the other steps, the syntax
 * rules and converter for its language, and descriptor collections for each kind of symbol.
 */
using System.Collections;
using PTLRuntime.Shared;
using PTLCompilerServices.Code.Descriptors;
using CodeGeneration;
using Compilation;
using DescriptorBases;
using Metadata;

namespace Execution
{
	internal partial class CodeGenerator : ICompileStep
	{
		private SyntaxRules _rules;
		private DescriptorCollection _globals;
		private DescriptorCollection _imports;
		private DescriptorCollection _exports;
		private DescriptorCollection _functions;
		private DescriptorCollection _locals;
		private CompiledProgram _program;
		private bool _insideFunction;
		private CompilationContext _context;
		private Stack _stack = new Stack();
		private LanguageConverter _converter;

		/// <summary>
		/// XL uses the plain syntax rules; every other language uses the compiled ones.
		/// </summary>
		internal CodeGenerator(CompilationContext context, ProgramLanguage language)
		{
			_context = context;
			// The converter is built for the given language before the branch, so XL gets one too.
			_converter = new LanguageConverter(language);
			if (language == ProgramLanguage.XL)
			{
				_rules = SyntaxRegistry.GetRules(language);
				// Returning here keeps the compiled rules below from overwriting the plain ones.
				return;
			}
			_rules = SyntaxRegistry.GetCompiledRules(language);
		}
	}
}
