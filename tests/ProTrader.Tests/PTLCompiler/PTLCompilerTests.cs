using System;
using System.IO;
using System.Threading.Tasks;
using PTLCompilerServices.Languages;
using PTLCompilerServices.ProjectDescriptors;
using PTLCompilerServices.ProjectDescriptors.Interfaces;
using PTLRuntime;
using PTLRuntime.Shared;
using Xunit;

namespace ProTrader.Tests.PTLCompiler
{
    /// <summary>
    /// Compiles PTL sources the way the Builder does (Solution, a module added from the new
    /// project information, the editor's text, Build) and runs the result with the runtime.
    /// </summary>
    public class PTLCompilerTests : IDisposable
    {
        private readonly string _root;

        /// <summary>
        /// The Builder's settings and new-project information: everything lives in a temp folder.
        /// </summary>
        private class Project : ICompilerSettings, IBaseInformation, IExternalEditor
        {
            internal string Root;
            internal string ProjectName;
            internal string Source;
            internal ProgramLanguage Language;

            public string GetAbstractPath(string path) { return path; }
            public string GetRealPath(string path) { return path.Replace("[%PROGRAM%]", Root); }
            public string GetOutputDirectory(ProjectType type) { return Root + "/out"; }
            public bool Init(string fileName) { return true; }
            public string Name { get { return ProjectName; } }
            public string FileName { get { return Root + "/src"; } }
            public ProgramLanguage ModuleLanguage { get { return Language; } }
            public ProjectType ModuleType { get { return ProjectType.Indicator; } }
            public string ModuleTypeName { get { return "Indicator"; } }
            public string Comments { get { return ""; } }
            public string Version { get { return "1.0"; } }
            public string Author { get { return "test"; } }
            public string Company { get { return "test"; } }
            public string Copyright { get { return "test"; } }
            public DateTime DateOfCreation { get { return new DateTime(2020, 1, 2); } }
            public DateTime ExpirationDate { get { return new DateTime(0); } }
            public string Password { get { return ""; } }
            public string OutputDirectory { get { return Root + "/out"; } }
            public bool IsChanged { get { return true; } }
            public string GetText() { return Source; }
        }

        /// <summary>
        /// As the Builder does at start: the library tables the compiler uses (the system library
        /// also stands for the platform one here).
        /// </summary>
        static PTLCompilerTests()
        {
            PTLRuntime.PTLSystem.PTLSystem system = new PTLRuntime.PTLSystem.PTLSystem(true);
            LanguagesDesciptor.SetExecutors(system, system);
        }

        public PTLCompilerTests()
        {
            _root = Path.Combine(Path.GetTempPath(), "ptlc-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(_root, "Packages"));
        }

        public void Dispose()
        {
            try { Directory.Delete(_root, true); } catch (Exception) { }
        }

        private ProjectModule Compile(string name, string source, out bool built, out CompilationEventArgs result)
        {
            return Compile(name, ProgramLanguage.PTL, source, out built, out result);
        }

        private ProjectModule Compile(string name, ProgramLanguage language, string source, out bool built, out CompilationEventArgs result)
        {
            Project project = new Project { Root = _root, ProjectName = name, Source = source, Language = language };
            Solution solution = new Solution(project, project);
            Assert.True(solution.AddModule((IInformation)project));
            ProjectModule module = (ProjectModule)solution.GetModuleByName(name);
            module.Editor = project;
            CompilationEventArgs args = null;
            solution.AfterCompilation += delegate(ProjectModule sender, CompilationEventArgs e) { args = e; };
            built = solution.Build(module);
            result = args;
            return module;
        }

        [Fact(Timeout = 60000)]
        public async Task IndicatorCompilesAndRunsInTheRuntime()
        {
            await Task.Run(() =>
            {
                // As in the scripts ChartAlert generates, functions call functions and use globals
                // declared further down.
                string source =
                    "input int Count = 4 min 1 max 10;\n" +
                    "exported function double Sum(double x)\n{\n" +
                    "  double s = 0;\n" +
                    "  for (int i = 0; i < Count; i++)\n  {\n    s = s + Square(x) + i;\n  }\n" +
                    "  total = s;\n  return s;\n};\n" +
                    "function double Square(double x)\n{\n  return MathPow(x, 2);\n};\n" +
                    "exported function double Total()\n{\n  return total;\n};\n" +
                    "function void OnQuote() entry\n{\n  if (total > 40) total = total + 1; else total = -1;\n};\n" +
                    "global double total = 0;\n";
                bool built;
                CompilationEventArgs result;
                ProjectModule module = Compile("SumInd", source, out built, out result);

                Assert.True(result.Successful, result.ErrorText + " line " + result.LineNumber + result.ExpectedList());
                Assert.True(built);
                Assert.True(File.Exists(module.ExeFileName));

                Processor proc = null;
                Assert.Equal(ProcessorCreationCodes.NO_ERRORS, Processor.CreateFromXml(null, module.XmlModule, ref proc));
                Assert.Equal(1, proc.InputCount);
                Assert.Equal(42.0, proc.Invoke("SumInd.Sum.Double", 3.0));
                proc.Invoke("OnQuote");
                Assert.Equal(43.0, proc.Invoke("SumInd.Total"));
            });
        }

        [Fact(Timeout = 60000)]
        public async Task SyntaxErrorGivesCodeAndLine()
        {
            await Task.Run(() =>
            {
                string source =
                    "global int n = 0;\n" +
                    "function void OnQuote() entry\n{\n" +
                    "  if (n > 1 n = 2;\n" +
                    "};\n";
                bool built;
                CompilationEventArgs result;
                Compile("Broken", source, out built, out result);

                Assert.False(built);
                Assert.False(result.Successful);
                Assert.Equal("SymbolExpected", result.ErrorText);
                Assert.Equal(" )", result.ExpectedList());
                Assert.Equal(3, result.LineNumber);
                Assert.Equal(12, result.Column);
            });
        }
    
        /// <summary>
        /// Runs the compiled module's entry point and gives its result.
        /// </summary>
        private static object Run(ProjectModule module, string entry)
        {
            Processor proc = null;
            Assert.Equal(ProcessorCreationCodes.NO_ERRORS, Processor.CreateFromXml(null, module.XmlModule, ref proc));
            Assert.True(proc.IsInvokatible(entry));
            return proc.Invoke(entry);
        }

        [Fact(Timeout = 60000)]
        public async Task ChartAlertMqlSampleCompiles()
        {
            await Task.Run(() =>
            {
                // ChartAlert.ToScriptMQL for one condition whose objects are empty and no actions.
                string source =
                    "\n\n\n//\n// Entry function. Each qoute call it.\n//\nint start()\n{\n\tif(Condition0())" +
                    "\n\t{\n\t\t// Run actions...\n\t}\n};\n\n\n\n//\n// Empty \n//\nbool Condition0()\n{\n\treturn (false);\n};\n";
                bool built;
                CompilationEventArgs result;
                ProjectModule module = Compile("MqlAlert", ProgramLanguage.MQL4, source, out built, out result);

                Assert.True(result.Successful, result.ErrorText + " line " + result.LineNumber + result.ExpectedList());
                Assert.True(built);
                Assert.Equal(0, Run(module, "start"));
            });
        }

        [Fact(Timeout = 60000)]
        public async Task ChartAlertElSampleCompiles()
        {
            await Task.Run(() =>
            {
                // ChartAlert.ToScriptEL for one condition whose objects are empty and no actions.
                string source =
                    "\n\n{ Empty }\n\nCondition0 = false;\n" +
                    "\n\n{ Check conditions...}\nif (Condition0) then\nbegin\n\t{ Run actions...}\nend;\n";
                bool built;
                CompilationEventArgs result;
                ProjectModule module = Compile("ElAlert", ProgramLanguage.EL, source, out built, out result);

                Assert.True(result.Successful, result.ErrorText + " line " + result.LineNumber + result.ExpectedList());
                Assert.True(built);
                Assert.Null(Run(module, "OnQuote"));
            });
        }
    
        [Fact(Timeout = 60000)]
        public async Task ElTranslationErrorGivesCodeAndSourceLine()
        {
            await Task.Run(() =>
            {
                string source = "var: a(0);\na = 1;\nif a > 1 begin\n a = 2;\nend;\n";
                bool built;
                CompilationEventArgs result;
                Compile("ElBroken", ProgramLanguage.EL, source, out built, out result);

                Assert.False(built);
                Assert.Equal("SymbolExpected", result.ErrorText);
                Assert.Equal(" then", result.ExpectedList());
                Assert.Equal(2, result.LineNumber);
            });
        }
    }
}
