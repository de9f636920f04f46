/*
 * Builds MQL4 and EL modules against the core packages beside the test binaries and checks the
 * build results, one reported error line and the type converter's output. The private Project maps
 * "[%PROGRAM%]" to the app domain's base directory and builds each module into a new temp folder
 * named from a Guid. The internal Compile overload also hands back the module, and MqlElTests.Load
 * uses it to load the built indicator.
 */
using System;
using System.IO;
using System.Reflection;
using PTLCompilerServices.Languages;
using PTLCompilerServices.ProjectDescriptors;
using PTLCompilerServices.ProjectDescriptors.Interfaces;
using PTLRuntime.Shared;
using Xunit;

namespace ProTrader.Tests.PTLCompiler
{
    /// <summary>
    /// MQL4 and EL modules against the core packages that ship in Packages/ beside the programs.
    /// </summary>
    public class TranslatedCoreTests
    {
        private class Project : ICompilerSettings, IBaseInformation, IExternalEditor
        {
            internal string Root, ProjectName, Source;
            internal ProgramLanguage Language;
            public string GetAbstractPath(string path) { return path; }
            /// <summary>
            /// Every backslash is turned into a forward slash, including those in the base
            /// directory; for example, a base of "C:\bin\" gives "[%PROGRAM%]Packages" as
            /// "C:/bin/Packages".
            /// </summary>
            public string GetRealPath(string path) { return path.Replace("[%PROGRAM%]", AppDomain.CurrentDomain.BaseDirectory).Replace('\\', '/'); }
            /// <summary>
            /// FileName, the output directory and OutputDirectory all return the same per-call temp
            /// folder.
            /// </summary>
            public string GetOutputDirectory(ProjectType type) { return Root; }
            public bool Init(string fileName) { return true; }
            public string Name { get { return ProjectName; } }
            public string FileName { get { return Root; } }
            public ProgramLanguage ModuleLanguage { get { return Language; } }
            public ProjectType ModuleType { get { return ProjectType.Indicator; } }
            public string ModuleTypeName { get { return "Indicator"; } }
            public string Comments { get { return ""; } }
            public string Version { get { return "1.0"; } }
            public string Author { get { return ""; } }
            public string Company { get { return ""; } }
            public string Copyright { get { return ""; } }
            public DateTime DateOfCreation { get { return new DateTime(2020, 1, 2); } }
            public DateTime ExpirationDate { get { return new DateTime(0); } }
            public string Password { get { return ""; } }
            public string OutputDirectory { get { return Root; } }
            public bool IsChanged { get { return true; } }
            public string GetText() { return Source; }
        }

        static TranslatedCoreTests()
        {
            // Runs once for the class, before any Compile, so the compiler's executors are set
            // first.
            LanguagesDesciptor.SetExecutors(new com.bravoro.zendetro.cash.indicators.PlatformExecution(), new PTLRuntime.PTLSystem.PTLSystem(true));
        }

        private static CompilationEventArgs Compile(ProgramLanguage language, string name, string source)
        {
            ProjectModule module;
            return Compile(language, name, source, out module);
        }

        /// <summary>
        /// Build's return value is not used: callers judge the outcome only from the
        /// AfterCompilation arguments, which are null if the event was not raised.
        /// </summary>
        internal static CompilationEventArgs Compile(ProgramLanguage language, string name, string source, out ProjectModule module)
        {
            // Each call gets a unique folder, so modules built in separate calls never overwrite
            // each other.
            Project project = new Project { Root = Path.Combine(Path.GetTempPath(), "core-" + Guid.NewGuid().ToString("N")), ProjectName = name, Source = source, Language = language };
            Solution solution = new Solution(project, project);
            Assert.True(solution.AddModule((IInformation)project));
            module = (ProjectModule)solution.GetModuleByName(name);
            module.Editor = project;
            CompilationEventArgs result = null;
            // Attached before Build, so the arguments raised during the build are caught.
            solution.AfterCompilation += delegate(ProjectModule sender, CompilationEventArgs e) { result = e; };
            solution.Build(module);
            return result;
        }

        [Fact]
        public void MqlAndElMarketDataCompile()
        {
            CompilationEventArgs result = Compile(ProgramLanguage.MQL4, "MqlBid", "int start()\n{\n  double b = Bid;\n  double c = Close[0];\n  return (0);\n}\n");
            Assert.True(result.Successful, result.ErrorText + " " + result.LineNumber);
            result = Compile(ProgramLanguage.EL, "ElClose", "var: a(0);\na = Close - Open;\n");
            Assert.True(result.Successful, result.ErrorText + " " + result.LineNumber);
        }

        [Fact]
        public void ErrorInTranslatedModuleGivesItsLine()
        {
            CompilationEventArgs result = Compile(ProgramLanguage.MQL4, "MqlBad", "int start()\n{\n  double b = Bid;\n  b = Nothing;\n  return (0);\n}\n");
            Assert.Equal("UnknownIdentifier", result.ErrorText);
            Assert.Equal(3, result.LineNumber);
        }

        [Fact]
        public void TypeConversionsConvertTheValueToAnIntFirst()
        {
            // {0} is the value converted: a Boolean becomes an int and the int a time; of a pair listed twice the last one counts.
            Type type = typeof(Solution).Assembly.GetType("Metadata.LanguageConverter");
            // Convert is a non-public instance method that takes the value's text, the source type
            // name and the target type name.
            MethodInfo convert = type.GetMethod("Convert", BindingFlags.Instance | BindingFlags.NonPublic);
            foreach (ProgramLanguage language in new[] { ProgramLanguage.MQL4, ProgramLanguage.CSharp })
            {
                // The converter's constructor is non-public and takes the language; both MQL4 and
                // CSharp must give the same chains.
                object converter = Activator.CreateInstance(type, BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { language }, null);
                Assert.Equal("IntToTime(BooleanToInt(x))", convert.Invoke(converter, new object[] { "x", "Boolean", "DateTime" }));
                Assert.Equal("IntToColor(TimeToInt(x))", convert.Invoke(converter, new object[] { "x", "DateTime", "Color" }));
            }
        }
    }
}
