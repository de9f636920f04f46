using System.Collections;
using System.Collections.Generic;
using Collections;
using Compilation;
using Constants;
using DescriptorBases;
using Lexing;

namespace CodeGeneration
{
	/// <summary>
	/// Setters and getters of the compilation state, the progress report and the error found.
	/// </summary>
	internal partial class CompilationContext
	{
		private Tokenizer _tokenizer;
		private List<ICompileStep> _steps = new List<ICompileStep>();
		private CompileResult _result = CompileResult.OK;
		private Token _errorToken;
		private string[] _info = new string[0];

		internal void SetProgressHandler(ProgressEventHandler handler)
		{
			_progressHandler = handler;
		}

		internal void AddProgressHandler(ProgressEventHandler handler)
		{
			_progressHandler += handler;
		}

		internal void RemoveProgressHandler(ProgressEventHandler handler)
		{
			_progressHandler -= handler;
		}

		internal void ReportProgress(int percent)
		{
			if (_progressHandler != null)
				_progressHandler(this, percent);
		}

		/// <summary>
		/// A null table (language without an encoding map) leaves the default tokenizer.
		/// </summary>
		internal void SetKeywords(ScopeTable keywords)
		{
			_keywords = keywords;
			_tokenizer = keywords != null ? keywords.CreateInstance() : new Tokenizer();
		}

		internal ScopeTable GetKeywords()
		{
			return _keywords;
		}

		internal Tokenizer GetTokenizer()
		{
			if (_tokenizer == null)
				_tokenizer = new Tokenizer();
			return _tokenizer;
		}

		internal void SetSourceLines(SourceLines sourceLines)
		{
			_sourceLines = sourceLines;
		}

		internal SourceLines GetSourceLines()
		{
			return _sourceLines;
		}

		/// <summary>
		/// The main compile step; it is also the first of the steps run on each token.
		/// </summary>
		internal void SetCompileStep(ICompileStep step)
		{
			_compileStep = step;
			if (step != null && !_steps.Contains(step))
				_steps.Insert(0, step);
		}

		internal ICompileStep GetCompileStep()
		{
			return _compileStep;
		}

		internal void AddStep(ICompileStep step)
		{
			if (!_steps.Contains(step))
				_steps.Add(step);
		}

		internal void RemoveStep(ICompileStep step)
		{
			_steps.Remove(step);
		}

		internal List<ICompileStep> GetSteps()
		{
			return _steps;
		}

		internal ArrayList GetMessages()
		{
			return _messages;
		}

		/// <summary>
		/// Clears the result of the previous run.
		/// </summary>
		internal void ResetResult()
		{
			_result = CompileResult.OK;
			_errorToken = null;
			_info = new string[0];
			_messages.Clear();
		}

		/// <summary>
		/// Records the first error of a run with the token it was found at and the texts that
		/// were expected there.
		/// </summary>
		internal void SetError(CompileResult result, Token token, string[] info)
		{
			if (ErrorIsSet())
				return;
			_result = result;
			_errorToken = token;
			_info = info ?? new string[0];
			_messages.Add(result);
		}

		internal bool ErrorIsSet()
		{
			return _result != CompileResult.OK && _result != CompileResult.Warning;
		}

		internal Token GetErrorToken()
		{
			return _errorToken;
		}

		internal CompileResult GetResult(ref string[] info)
		{
			info = _info;
			return _result;
		}
	}
}
