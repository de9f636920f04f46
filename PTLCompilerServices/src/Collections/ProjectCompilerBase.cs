/*
 * Base of the project-module compilers. It holds error and warning counts, the current line and
 * lexem index, and the CompilationContext that the compile steps share, which it builds for the
 * module's language.
 */
using System.Collections;
using PTLCompilerServices.Languages;
using PTLCompilerServices.ProjectDescriptors;
using CodeGeneration;
using Compilation;
using Constants;

namespace Collections
{
	/// <summary>
	/// Common state of a project module compiler.
	/// </summary>
	internal partial class ProjectCompilerBase
	{
		protected int errorCount;
		protected int warningCount;
		protected ArrayList messages;
		protected Token sourceMap;
		protected int currentLine;
		protected CompilationContext compilationContext;
		protected LanguageDefinition languageDefinition;
		protected ProjectModule projectModule;
		protected int lexemIndex;
		private int _progress;

		protected ProjectCompilerBase(ProjectModule projModule)
		{
			messages = new ArrayList();
			currentLine = -1;
			projectModule = projModule;
			compilationContext = new CompilationContext();
			compilationContext.SetProgressHandler(new ProgressEventHandler(OnProgress));
			languageDefinition = LanguagesDesciptor.Instance.GetLanguageDefinition(projModule.ModuleLanguage);
			compilationContext.SetKeywords(languageDefinition.keywordSet);
			compilationContext.SetSourceLines(new SourceLines());
			// Gives the source lines a back-reference to the context, so the two objects point at
			// each other.
			compilationContext.GetSourceLines().SetContext(compilationContext);
			// The compile step is created last, once language, keywords and lines are in place.
			// Because this happens inside the base constructor, it runs before any derived
			// constructor body.
			compilationContext.SetCompileStep(CreateCompileStep());
		}
	}
}
