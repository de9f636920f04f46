using System.Collections;
using System.Collections.Generic;
using System.Text;
using PTLRuntime.Shared;
using PTLCompilerServices.Code.Descriptors;
using PTLCompilerServices.Languages;
using PTLCompilerServices.ProjectDescriptors;
using CodeGeneration;
using Compilation;
using Constants;
using DescriptorBases;
using Execution;
using Expressions;
using Metadata;

namespace Collections
{
	/// <summary>
	/// The ripper: translates a module written in another language into the PTL form the code
	/// generator compiles, through the language's translator step.
	/// </summary>
	internal partial class ProjectCompilerBase
	{
		private CodeGenerator _generator;
		private DescriptorCollection _externalFunctions = new DescriptorCollection();
		private DescriptorCollection _externalConstants = new DescriptorCollection();
		private TranslatorBase _translator;

		/// <summary>
		/// The ripper of the module's language; PTL modules are compiled as they are and get none.
		/// The arguments are the load folder of compiled libraries (for DLL imports).
		/// </summary>
		internal static ProjectCompilerBase Create(ProjectModule projModule, object[] args)
		{
			if (projModule.ModuleLanguage == ProgramLanguage.PTL)
				return null;
			return new StopWordFilter(projModule);
		}

		/// <summary>
		/// The translator step of the module language.
		/// </summary>
		protected virtual ICompileStep CreateCompileStep()
		{
			switch (projectModule.ModuleLanguage)
			{
				case ProgramLanguage.EL:
				case ProgramLanguage.Eltrader:
					_translator = new ExpressionTranslator(compilationContext);
					((ExpressionTranslator)_translator).ConfigureTokenizer();
					break;
				case ProgramLanguage.CB:
					_translator = new ModuleTranslator(compilationContext, projectModule);
					break;
				default:
					_translator = new TranslatorBase(compilationContext);
					break;
			}
			_translator.SetLanguage(projectModule.ModuleLanguage);
			return _translator;
		}

		private void OnProgress(object sender, int percent)
		{
			_progress = percent;
			projectModule.OnProgressChanged(sender, percent / 2);
		}

		internal virtual void Reset()
		{
			errorCount = 0;
			warningCount = 0;
			messages.Clear();
			currentLine = -1;
			lexemIndex = 0;
			_progress = 0;
			if (compilationContext.GetCompileStep() != null)
				compilationContext.GetCompileStep().Reset();
		}

		internal void LoadExternalDescriptors(DescriptorCollection functions, DescriptorCollection constants)
		{
			_externalFunctions = functions;
			_externalConstants = constants;
		}

		internal void AttachGenerator(CodeGenerator generator)
		{
			_generator = generator;
		}

		internal void DetachGenerator(CodeGenerator generator)
		{
			if (_generator == generator)
				_generator = null;
		}

		internal SourceLines GetSourceLines()
		{
			return compilationContext.GetSourceLines();
		}

		internal ArrayList GetErrors()
		{
			return messages;
		}

		internal int GetErrorLine()
		{
			int line, column;
			compilationContext.GetSourceLines().GetErrorPosition(out line, out column);
			return line;
		}

		internal int GetErrorColumn()
		{
			int line, column;
			compilationContext.GetSourceLines().GetErrorPosition(out line, out column);
			return column;
		}

		/// <summary>
		/// Name a source variable has in the translated text.
		/// </summary>
		internal string GetValidName(string name)
		{
			return _translator != null ? _translator.GetValidName(name) : name;
		}

		/// <summary>
		/// Translates the script. On an error the position is kept in the source lines and the
		/// translated text is empty.
		/// </summary>
		internal CompileResult Rip(string script, out string ripped, ref string[] info)
		{
			ripped = "";
			SourceLines lines = compilationContext.GetSourceLines();
			lines.Parse(script);
			if (lines.GetCurrentToken() != null)
			{
				CompileResult result = compilationContext.GetResult(ref info);
				errorCount++;
				messages.Add(result);
				return result;
			}
			try
			{
				ripped = _translator != null ? _translator.GetOutput(script) : script;
			}
			catch (TranslationError error)
			{
				compilationContext.SetError(error.Result, error.Token, error.Expected);
				lines.SetCurrentToken(error.Token);
				info = error.Expected;
				errorCount++;
				messages.Add(error.Result);
				return error.Result;
			}
			return CompileResult.OK;
		}
	}
}
