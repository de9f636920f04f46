using System;
using System.Collections;
using System.IO;
using System.Xml;
using com.bravoro.zendetro;
using com.bravoro.zendetro.cash;
using com.bravoro.zendetro.cash.indicators;
using PTLCompilerServices.Languages;
using PTLCompilerServices.ProjectDescriptors;
using PTLCompilerServices.ProjectDescriptors.Interfaces;
using PTLRuntime;
using PTLRuntime.Shared;
using Xunit;

namespace ProTrader.Tests.PTLCompiler
{
    /// <summary>
    /// MQL and EL modules built as the Builder builds them and run as the platform runs them:
    /// MQL's init() before the first quote, EL's reads of earlier bars.
    /// </summary>
    public class MqlElTests : IDisposable
    {
        private readonly string _root = Path.Combine(Path.GetTempPath(), "mqlel-" + Guid.NewGuid().ToString("N"));

        private class Project : ICompilerSettings, IBaseInformation, IExternalEditor
        {
            internal string Root, ProjectName, Source;
            internal ProgramLanguage Language;
            public string GetAbstractPath(string path) { return path; }
            public string GetRealPath(string path) { return path.Replace("[%PROGRAM%]", AppDomain.CurrentDomain.BaseDirectory).Replace('\\', '/'); }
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

        static MqlElTests()
        {
            LanguagesDesciptor.SetExecutors(new PlatformExecution(), new PTLRuntime.PTLSystem.PTLSystem(true));
            // The programs find the core packages in Packages/ beside the exe; the test host has no entry exe.
            Processor.AddSearchDirectory(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Packages"));
        }

        public void Dispose()
        {
            try { Directory.Delete(_root, true); } catch (Exception) { }
        }

        /// <summary>Builds the source and loads the built module as the platform loads an indicator.</summary>
        private PTLIndicator Load(ProgramLanguage language, string name, string source)
        {
            Project project = new Project { Root = _root, ProjectName = name, Source = source, Language = language };
            Solution solution = new Solution(project, project);
            Assert.True(solution.AddModule((IInformation)project));
            ProjectModule module = (ProjectModule)solution.GetModuleByName(name);
            module.Editor = project;
            CompilationEventArgs result = null;
            solution.AfterCompilation += delegate(ProjectModule sender, CompilationEventArgs e) { result = e; };
            Assert.True(solution.Build(module), result.ErrorText + " line " + result.LineNumber);
            XmlDocument xml = new XmlDocument();
            SharedHelper.GetXmlFromFile(module.ExeFileName, ref xml);
            Processor proc = new PTLIndicator();
            Assert.Equal(ProcessorCreationCodes.Ok, Processor.CreateFromXml(module.ExeFileName, xml, ref proc));
            return IndicatorManager.InitIndicator(xml, (PTLIndicator)proc);
        }

        [Fact]
        public void MqlInitRunsBeforeTheFirstQuote()
        {
            PTLIndicator indicator = Load(ProgramLanguage.MQL4, "MqlInit", "int n = 1;\nint init()\n{\n  n = 7;\n  return(0);\n}\nint start()\n{\n  return(n);\n}\n");
            indicator.Init();
            Assert.Equal(7, Convert.ToInt32(indicator.Invoke("OnQuote")));
        }

        [Fact]
        public void ElStudyReadsEarlierBars()
        {
            PTLIndicator indicator = Load(ProgramLanguage.EL, "ElBack", "if Close > Close[1] then\n  SetValue(0, 0, Close[1] + High[2]);\n");
            indicator.LinesCount = 1;
            indicator.Symbol = "ABC"; // as the platform sets the chart's symbol and period before attaching it
            indicator.Period = 1;
            using (MultiDataCache cache = new MultiDataCache())
            {
                cache.AddCache("EL");
                CashItem item = new CashItem("ABC", 1, 1, cache.GetQuoteCache("EL"), false);
                item.AddInd(indicator);
                ArrayList bars = new ArrayList();
                DateTime start = new DateTime(2024, 1, 2, 10, 0, 0);
                double[] closes = { 1.5, 2, 3.25, 3 };
                for (int i = 0; i < closes.Length; i++)
                    bars.Add(new BaseInterval(new double[] { start.AddMinutes(i).Ticks, closes[i], closes[i], closes[i] + 1, closes[i] - 1, 10 }, 1, 0));
                item.Reload(bars, 1, false, 0); // one OnQuote run of the study per bar
            }
            Assert.Equal(4, indicator.Count);
            Assert.Equal(2 + 2.5, indicator.Data[0][2], 9); // the third bar rose: the close before it and the high two bars back
            Assert.Equal(0, indicator.Data[0][3], 9); // the fourth fell
        }
    }
}
