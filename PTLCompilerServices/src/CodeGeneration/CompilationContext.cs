/*
 * Only the message list and scope tracker are created here; ProjectCompilerBase's constructor then
 * sets the source lines, keywords, compile step and progress handler.
 */
using System.Collections;
using Collections;
using Compilation;
using Constants;

namespace CodeGeneration
{
	/// <summary>
	/// State shared by the steps of one compilation.
	/// </summary>
	internal partial class CompilationContext
	{
		private ArrayList _messages;
		private SourceLines _sourceLines;
		private ScopeTable _keywords;
		private ICompileStep _compileStep;
		private ProgressEventHandler _progressHandler;
		private ScopeTracker _scopeTracker = new ScopeTracker();

		internal CompilationContext()
		{
			_messages = new ArrayList();
		}
	}
}
