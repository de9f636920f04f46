/*
 * Compiler stage for modules that import native functions. Through StopWordFilter it inherits the
 * whole ProjectCompilerBase setup. It adds the import directory given at construction and fields
 * for the current library and its imported function names.
 */
using System.Collections.Generic;
using PTLCompilerServices.ProjectDescriptors;
using Metadata;

namespace CodeGeneration
{
	/// <summary>
	/// Compiler of modules that import functions from native libraries.
	/// </summary>
	internal partial class DllImportCompiler : StopWordFilter
	{
		private string _dllImportDirectory;
		private List<string> _importedFunctions;
		private string _currentLibrary;

		internal DllImportCompiler(ProjectModule projModule, string dllImportDirectory) : base(projModule)
		{
			_dllImportDirectory = dllImportDirectory;
		}

		internal static string StartInitProcedure = "#START_INIT_PROCEDURE#";
		internal static string FinishInitProcedure = "#FINISH_INIT_PROCEDURE#";
	}
}
