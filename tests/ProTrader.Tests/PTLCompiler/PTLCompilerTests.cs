/*
 * Builds PTL, MQL4 and EL sources through a Solution, as the Builder does, and checks the build
 * result or runs the built module in the runtime. Each test gets its own temp folder: the
 * constructor creates it with a Packages subfolder, and Dispose deletes it. The private Project
 * stands in as the settings, the module information and the editor, so every path resolves under
 * that folder. Compile captures the AfterCompilation arguments and the Build result, and tests
 * load module.XmlModule with Processor.CreateFromXml and invoke its entries. The chart alert tests
 * build ChartAlert objects from Alert, Line and Price, turn them into scripts, and RunAlert
 * listens on PlatformExecution.AlertEvent to see what a script showed.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using PTLCompilerServices.Languages;
using PTLCompilerServices.ProjectDescriptors;
using PTLCompilerServices.ProjectDescriptors.Interfaces;
using PTLRuntime;
using PTLRuntime.Shared;
using com.bravoro.zendetro;
using com.bravoro.zendetro.cash;
using com.bravoro.zendetro.cash.indicators;
using com.bravoro.zendetro.chart;
using Alerts;
using MarkerPresets;
using Xunit;

namespace ProTrader.Tests.PTLCompiler
{
    /// <summary>
    /// Compiles PTL sources the way the Builder does (Solution, a module added from the new
    /// project information, the editor's text, Build) and runs the result with the runtime.
    /// </summary>
    public class PTLCompilerTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test has its own folder here and
        /// nothing is shared between tests through the disk.
        /// </summary>
        private readonly string _root;

        /// <summary>
        /// The Builder's settings and new-project information: everything lives in a temp folder.
        /// </summary>
        private class Project : ICompilerSettings, IBaseInformation, IExternalEditor
        {
            /// <summary>
            /// Every path the Builder asks for resolves under this folder: real paths, FileName and
            /// the output directory.
            /// </summary>
            internal string Root;
            internal string ProjectName;
            /// <summary>
            /// Returned by GetText; Compile sets the project as the module's Editor, so this is the
            /// module's text.
            /// </summary>
            internal string Source;
            internal ProgramLanguage Language;

            public string GetAbstractPath(string path) { return path; }
            /// <summary>
            /// Maps program-relative paths into the temp folder; for example,
            /// "[%PROGRAM%]/Packages" becomes Root + "/Packages", which the constructor has already
            /// created.
            /// </summary>
            public string GetRealPath(string path) { return path.Replace("[%PROGRAM%]", Root); }
            /// <summary>
            /// The same folder is used for every project type, and OutputDirectory returns the same
            /// path.
            /// </summary>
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
        /// As the Builder does at start: the library tables the compiler uses.
        /// </summary>
        static PTLCompilerTests()
        {
            // Runs once for the class, before any test, so the compiler's executors are set before
            // the first Solution is made.
            LanguagesDesciptor.SetExecutors(new PlatformExecution(), new PTLRuntime.PTLSystem.PTLSystem(true));
        }

        public PTLCompilerTests()
        {
            // The Guid's "N" format gives 32 hex digits with no hyphens, so parallel tests never
            // share a folder name.
            _root = Path.Combine(Path.GetTempPath(), "ptlc-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(_root, "Packages"));
        }

        public void Dispose()
        {
            // A failed delete is ignored, so a locked or already removed folder does not fail a
            // test that has already run.
            try { Directory.Delete(_root, true); } catch (Exception) { }
        }

        private ProjectModule Compile(string name, string source, out bool built, out CompilationEventArgs result)
        {
            return Compile(name, ProgramLanguage.PTL, source, out built, out result);
        }

        /// <summary>
        /// Steps in order: add the module from the project's information, set the project as its
        /// editor, subscribe to AfterCompilation, then Build. The handler must be attached before
        /// Build so the arguments raised during the build are caught. If the event is never raised,
        /// result comes back null.
        /// </summary>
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
                // The module is named SumInd, which becomes the prefix of the exported names
                // invoked below.
                ProjectModule module = Compile("SumInd", source, out built, out result);

                Assert.True(result.Successful, result.ErrorText + " line " + result.LineNumber + result.ExpectedList());
                Assert.True(built);
                Assert.True(File.Exists(module.ExeFileName));

                Processor proc = null;
                // The processor starts as null here and is created from the built module's XML,
                // with no file name given.
                Assert.Equal(ProcessorCreationCodes.NO_ERRORS, Processor.CreateFromXml(null, module.XmlModule, ref proc));
                // There is one input, Count, declared with the range 1 to 10 and the default 4.
                Assert.Equal(1, proc.InputCount);
                // Worked example with Count = 4 and x = 3: each pass adds 9 + i, so the sum is 36
                // + (0+1+2+3) = 42, and Sum also stores 42 in total. The name is module.function
                // followed by the parameter type.
                Assert.Equal(42.0, proc.Invoke("SumInd.Sum.Double", 3.0));
                proc.Invoke("OnQuote");
                // OnQuote saw total = 42, which is above 40, so total went up to 43.
                Assert.Equal(43.0, proc.Invoke("SumInd.Total"));
            });
        }

        [Fact(Timeout = 60000)]
        public async Task SyntaxErrorGivesCodeAndLine()
        {
            await Task.Run(() =>
            {
                // The if statement has no closing parenthesis after "n > 1".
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
                // Each expected symbol in the list is preceded by a space.
                Assert.Equal(" )", result.ExpectedList());
                Assert.Equal(3, result.LineNumber);
                Assert.Equal(12, result.Column);
            });
        }
    
        /// <summary>
        /// An alert as the chart's alert editor makes it: one action, and per condition list a
        /// condition (type, first object, second object); the lists are joined with "or".
        /// </summary>
        private static ChartAlert Alert(BaseChartAlertAction action, params object[] conditions)
        {
            // Conditions are read in triples of type, first object and second object; a count that
            // is not a multiple of three runs past the array.
            ChartAlert alert = new ChartAlert();
            alert.AddAction(action);
            // This clears any lists the new alert starts with, so only the lists built here
            // remain. Each triple gets a list of its own.
            alert.ConditionsList.Clear();
            for (int i = 0; i < conditions.Length; i += 3)
            {
                ChartAlertCondition condition = new ChartAlertCondition(alert);
                condition.ConditionType = (ChartAlertConditionType)conditions[i];
                condition.Object1.SetObject(new AlertObjectDrop(conditions[i + 1]));
                condition.Object2.SetObject(new AlertObjectDrop(conditions[i + 2]));
                ChartAlertConditionList list = new ChartAlertConditionList(alert);
                list.Conditions.Add(condition);
                alert.ConditionsList.Add(list);
            }
            return alert;
        }

        private static AlertLine Line(double price)
        {
            AlertLine line = new AlertLine(null, 0);
            // Only the price, the second coordinate of the line's first point, is set.
            line.points[0][1] = price;
            return line;
        }

        private static CashItem Price()
        {
            // The price object is created with no quote cache.
            return new CashItem("EURUSD", 60, 1, null, false);
        }

        /// <summary>
        /// A script processor whose platform calls go to the platform, as the terminal's indicators do.
        /// </summary>
        private class PlatformProcessor : Processor
        {
            /// <summary>
            /// Calls the script makes to the platform, such as Alert, go to a PlatformExecution,
            /// which raises the static AlertEvent that RunAlert listens on.
            /// </summary>
            internal PlatformProcessor() { OrderInderface = new PlatformExecution(); }
        }

        private ProjectModule CompileAlert(string name, ProgramLanguage language, string source)
        {
            bool built;
            CompilationEventArgs result;
            ProjectModule module = Compile(name, language, source, out built, out result);
            // The failure message carries the generated script and the compiler's error, line
            // number and expected symbols.
            Assert.True(built, source + "\n" + result.ErrorText + " line " + result.LineNumber + result.ExpectedList());
            return module;
        }

        [Fact(Timeout = 60000)]
        public async Task ChartAlertPtlScriptsCompileAndRunTheirActions()
        {
            await Task.Run(() =>
            {
                // The price crossing a line, with a sound played once.
                SoundChartAlertAction sound = new SoundChartAlertAction { SoundPath = "alert.wav", DisableAfterRun = true };
                // Only the build is checked here; the scripts are not run.
                CompileAlert("PtlCross", ProgramLanguage.PTL, Alert(sound, ChartAlertConditionType.Cross, Price(), Line(1.25)).ToScript());
                // A cross in the second list keeps its own last values.
                CompileAlert("PtlCross1", ProgramLanguage.PTL, Alert(sound, ChartAlertConditionType.More, Line(1.5), Line(1.25), ChartAlertConditionType.Cross, Price(), Line(1.25)).ToScript());

                // One line above another: the message goes out through the platform's Alert.
                MessageChartAlertAction message = new MessageChartAlertAction { Message = "line above" };
                // 1.5 > 1.25 holds, so the message action reaches the platform's Alert once
                // OnQuote runs.
                Assert.Equal("line above", RunAlert("PtlMore", ProgramLanguage.PTL, Alert(message, ChartAlertConditionType.More, Line(1.5), Line(1.25))));
            });
        }

        [Fact(Timeout = 60000)]
        public async Task ChartAlertScriptsHoldEveryConditionOfEachList()
        {
            await Task.Run(() =>
            {
                // (1.5 > 1.25 and 1.5 < 1.25) or 1.0 > 1.25 holds no list; with 1.4 > 1.25 instead
                // of the "less", the first list holds. The same in PTL, MQL and EL, with an empty
                // last list left out.
                foreach (ProgramLanguage language in new[] { ProgramLanguage.PTL, ProgramLanguage.MQL4, ProgramLanguage.EL })
                foreach (ChartAlertConditionType second in new[] { ChartAlertConditionType.Less, ChartAlertConditionType.More })
                {
                    ChartAlert alert = Alert(new MessageChartAlertAction { Message = "line above" },
                        ChartAlertConditionType.More, Line(1.5), Line(1.25), ChartAlertConditionType.More, Line(1.0), Line(1.25));
                    // This extra condition goes into the first list, which then needs both of its
                    // conditions to hold.
                    ChartAlertCondition condition = new ChartAlertCondition(alert);
                    condition.ConditionType = second;
                    condition.Object1.SetObject(new AlertObjectDrop(Line(second == ChartAlertConditionType.Less ? 1.5 : 1.4)));
                    condition.Object2.SetObject(new AlertObjectDrop(Line(1.25)));
                    alert.ConditionsList[0].Conditions.Add(condition);
                    alert.ConditionsList.Add(new ChartAlertConditionList(alert));
                    // With Less, the first list fails (1.5 < 1.25 is false), the second fails (1.0
                    // > 1.25), and the empty third list must not fire, so the result is null. With
                    // More, 1.4 > 1.25 makes the first list hold.
                    Assert.Equal(second == ChartAlertConditionType.More ? "line above" : null, RunAlert("Lists" + language + second, language, alert));
                }
            });
        }

        /// <summary>Compiles the alert's script in the language, runs its OnQuote once and returns the text the alert showed.</summary>
        private string RunAlert(string name, ProgramLanguage language, ChartAlert alert)
        {
            // Any language other than PTL and MQL4 gets the EL script.
            string source = language == ProgramLanguage.PTL ? alert.ToScript() : language == ProgramLanguage.MQL4 ? alert.ToScriptMQL() : alert.ToScriptEL();
            ProjectModule module = CompileAlert(name, language, source);
            string shown = null;
            // Only the text "line above" is recorded; if no alert is raised, or its text is
            // different, the result stays null.
            PlatformExecution.AlertDelegate onAlert = delegate(BaseApplication app, string text) { if (text == "line above") shown = text; };
            PlatformExecution.AlertEvent += onAlert;
            try
            {
                // Unlike the indicator test, which passes null, the processor passed in is a
                // PlatformProcessor.
                Processor proc = new PlatformProcessor();
                Assert.Equal(ProcessorCreationCodes.NO_ERRORS, Processor.CreateFromXml(null, module.XmlModule, ref proc));
                proc.Invoke("OnQuote");
            }
            finally
            {
                // The event is static, so the handler is removed even when the run throws;
                // otherwise it would stay attached and keep running during later tests.
                PlatformExecution.AlertEvent -= onAlert;
            }
            return shown;
        }

        [Fact(Timeout = 60000)]
        public async Task ChartAlertMqlScriptCompiles()
        {
            await Task.Run(() =>
            {
                // The price crossing a line, or the time before a vertical line; a sound played once.
                VerticalLine time = new VerticalLine(null, 0);
                // A vertical line's time is the first coordinate of its first point, given in
                // ticks.
                time.points[0][0] = new DateTime(2020, 1, 1).Ticks;
                ChartAlert alert = Alert(new SoundChartAlertAction { SoundPath = "alert.wav", DisableAfterRun = true },
                    ChartAlertConditionType.Cross, Price(), Line(1.25), ChartAlertConditionType.Less, Price(), time);
                CompileAlert("MqlAlert", ProgramLanguage.MQL4, alert.ToScriptMQL());
                // With the lists the other way round, the cross is the second condition; its last
                // price starts at -1, the mark of the first quote, which only keeps the values.
                alert.ConditionsList.Reverse();
                // The check is made on the text of the built module's XML.
                Assert.Contains("lastPrice1_Condition1_0\" dataType=\"Double\" value=\"-1\"", CompileAlert("MqlAlert1", ProgramLanguage.MQL4, alert.ToScriptMQL()).XmlModule.OuterXml);
            });
        }

        [Fact(Timeout = 60000)]
        public async Task ChartAlertElScriptCompiles()
        {
            await Task.Run(() =>
            {
                // Only the build is checked; the script is not run.
                ChartAlert alert = Alert(new MessageChartAlertAction { Message = "price above", DisableAfterRun = true },
                    ChartAlertConditionType.More, Price(), Line(1.25));
                CompileAlert("ElAlert", ProgramLanguage.EL, alert.ToScriptEL());
            });
        }

        [Fact(Timeout = 60000)]
        public async Task EvaluatorComputesAnExpression()
        {
            await Task.Run(() =>
            {
                Project project = new Project { Root = _root, ProjectName = "Evaluated", Language = ProgramLanguage.PTL };
                object result;
                // The evaluator works on a Solution with no module added. On failure, the text of
                // result goes into the assertion message.
                Assert.True(new Solution(project, project).Evaluator.Evaluate("2 * 3 + 1.5", out result), result + "");
                // 2 * 3 + 1.5 = 7.5, returned as a double.
                Assert.Equal(7.5, result);
            });
        }

        [Fact(Timeout = 60000)]
        public async Task ElTranslationErrorGivesCodeAndSourceLine()
        {
            await Task.Run(() =>
            {
                // The if statement on the third line has no "then" before "begin".
                string source = "var: a(0);\na = 1;\nif a > 1 begin\n a = 2;\nend;\n";
                bool built;
                CompilationEventArgs result;
                Compile("ElBroken", ProgramLanguage.EL, source, out built, out result);

                Assert.False(built);
                Assert.Equal("SymbolExpected", result.ErrorText);
                Assert.Equal(" then", result.ExpectedList());
                // The line is zero-based, so 2 is the "if a > 1 begin" line of the EL source.
                Assert.Equal(2, result.LineNumber);
            });
        }
    }
}
