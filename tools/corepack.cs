// Build tool: compiles the language core packages (PTLCompilerServices/Packages/*.ptl) into the *.pcm
// files beside them with the Builder's own compiler. Build in bin: mcs -out:corepack.exe -r:PTLCompilerServices.dll
// -r:PTLRuntime.dll -r:com.bravoro.zendetro.dll corepack.cs; run: mkdir -p X/Packages; mono corepack.exe SRC_DIR X/Packages
using System; using System.IO;
using PTLCompilerServices.Languages; using PTLCompilerServices.ProjectDescriptors;
using PTLCompilerServices.ProjectDescriptors.Interfaces; using PTLRuntime.Shared;
/// <summary>
/// CorePackage acts at once as compiler settings, project information and source editor, so each
/// .ptl file can be built as a one-module package project without a project file on disk. Main sets
/// the runtime executors once, then handles each file in a[0] in turn: it creates a Solution around
/// a CorePackage, registers the package as that Solution's module and editor, and captures errors
/// through AfterCompilation. It then builds the module, prints the output file name or the error,
/// and returns 1 if any package failed.
/// </summary>
class CorePackage : ICompilerSettings, IBaseInformation, IExternalEditor {
  string name, src, outDir;
  public string GetAbstractPath(string p) { return p; }
  /// <summary>
  /// "[%PROGRAM%]" maps to the parent of outDir and backslashes become slashes, so with outDir
  /// "/x/Packages" the path "[%PROGRAM%]\Lib" becomes "/x/Packages/../Lib".
  /// </summary>
  public string GetRealPath(string p) { return p.Replace("[%PROGRAM%]", outDir + "/..").Replace('\\', '/'); }
  public string GetOutputDirectory(ProjectType t) { return outDir; }
  public bool Init(string f) { return true; }
  public string Name { get { return name; } }
  /// <summary>
  /// Every package reports the same temp-folder file name.
  /// </summary>
  public string FileName { get { return Path.GetTempPath() + "corepack"; } }
  public ProgramLanguage ModuleLanguage { get { return ProgramLanguage.PTL; } }
  public ProjectType ModuleType { get { return ProjectType.Package; } }
  public string ModuleTypeName { get { return "Package"; } }
  public string Comments { get { return ""; } } public string Version { get { return "1.0"; } }
  public string Author { get { return ""; } } public string Company { get { return ""; } } public string Copyright { get { return ""; } }
  public DateTime DateOfCreation { get { return new DateTime(2020, 1, 1); } } public DateTime ExpirationDate { get { return new DateTime(0); } }
  public string Password { get { return ""; } } public string OutputDirectory { get { return outDir; } }
  /// <summary>
  /// Every module always reports itself changed, and GetText gives the compiler the file text read
  /// in Main.
  /// </summary>
  public bool IsChanged { get { return true; } } public string GetText() { return src; }
  static int Main(string[] a) {
    PTLRuntime.PTLSystem.PTLSystem system = new PTLRuntime.PTLSystem.PTLSystem(true);
    // Executors are registered once, before any Solution is created or built.
    LanguagesDesciptor.SetExecutors(new com.bravoro.zendetro.cash.indicators.PlatformExecution(), system);
    int rc = 0;
    foreach (string file in Directory.GetFiles(a[0], "*.ptl")) {
      // outDir is made absolute, so paths built by GetRealPath are absolute too.
      CorePackage p = new CorePackage { name = Path.GetFileNameWithoutExtension(file), src = File.ReadAllText(file), outDir = Path.GetFullPath(a[1]) };
      Solution s = new Solution(p, p);
      s.AddModule((IInformation)p);
      ProjectModule m = (ProjectModule)s.GetModuleByName(p.name);
      m.Editor = p;
      CompilationEventArgs r = null;
      s.AfterCompilation += delegate(ProjectModule sender, CompilationEventArgs e) { r = e; };
      bool ok = s.Build(m);
      Console.WriteLine(p.name + ": " + (ok ? m.ExeFileName : r.ErrorText + " line " + r.LineNumber));
      // Once any package fails, rc stays 1; later successes do not reset it.
      if (!ok) rc = 1;
    }
    return rc;
  }
}
