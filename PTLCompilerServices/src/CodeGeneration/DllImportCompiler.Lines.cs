using Collections;

namespace CodeGeneration
{
	internal partial class DllImportCompiler
	{
		/// <summary>
		/// Lines of the text generated for the imports; error positions refer to them.
		/// </summary>
		internal SourceLines GetGeneratedLines()
		{
			return GetSourceLines();
		}
	}
}
