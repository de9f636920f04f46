using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using com.bravoro.zendetro;
using com.bravoro.zendetro.cash;
using com.bravoro.zendetro.cash.indicators;
using PTLCompilerServices.Languages;
using PTLCompilerServices.ProjectDescriptors;
using PTLRuntime;
using PTLRuntime.Shared;
using com.bravoro.zendetro.chart;
using com.bravoro.zendetro.controls.builder;
using com.bravoro.zendetro.controls.builder.panels;
using com.bravoro.zendetro.controls.builder.screens;
using ProTrader.Tests.Programs;
using Xunit;

namespace ProTrader.Tests.PTLCompiler
{
    /// <summary>
    /// MQL and EL modules built as the Builder builds them and run as the platform runs them:
    /// MQL's init() before the first quote, MQL's prices in the strategy tester, EL's reads of
    /// earlier bars.
    /// </summary>
    public class MqlElTests
    {
        static MqlElTests()
        {
            LanguagesDesciptor.SetExecutors(new PlatformExecution(), new PTLRuntime.PTLSystem.PTLSystem(true));
            // The programs find the core packages in Packages/ beside the exe; the test host has no entry exe.
            Processor.AddSearchDirectory(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Packages"));
        }

        /// <summary>Builds the source and loads the built module as the platform loads an indicator.</summary>
        private static PTLIndicator Load(ProgramLanguage language, string name, string source)
        {
            ProjectModule module;
            CompilationEventArgs result = TranslatedCoreTests.Compile(language, name, source, out module);
            Assert.True(result.Successful, result.ErrorText + " line " + result.LineNumber);
            XmlDocument xml = new XmlDocument();
            SharedHelper.GetXmlFromFile(module.ExeFileName, ref xml);
            Processor proc = new PTLIndicator();
            Assert.Equal(ProcessorCreationCodes.Ok, Processor.CreateFromXml(module.ExeFileName, xml, ref proc));
            Directory.Delete(Path.GetDirectoryName(module.ExeFileName), true);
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

        /// <summary>
        /// The Builder's Run of an MQL advisor on the tester chart's three bars (closes 1.1, 1.2, 1.3),
        /// twice: it buys on the first replayed bar and closes on the third, reading Close and Bars.
        /// </summary>
        public class TesterProbe : ProgramsTests.Program, IExternalEditor
        {
            public bool IsChanged { get { return true; } }
            public string GetText()
            {
                return "int start()\n{\n" +
                    "  if (Bars == 1 && Close[0] < 1.15 && OrdersTotal() == 0) SubmitOrder(Symbol, 10000, 1.0, 0.0, 0.0, 10008, 10031, AccountName(), \"\", D'9999.12.12', \"\", \"\", 0.0, 0.0, 0.0, 0, 0, false);\n" +
                    "  if (Bars == 3 && Close[0] > 1.25 && Close[1] > 1.15 && Low[2] < 1.15 && OrdersTotal() == 1) ClosePosition(\"\", 1.0, Symbol, AccountName());\n" +
                    "  return(0);\n}\n";
            }

            static object Call(object target, string method, params object[] args)
            {
                return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(target, args);
            }

            public string Run()
            {
                typeof(ProgramsTests.Program).GetMethod("Start", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(this, new object[] { typeof(BuilderStarter) });
                Processor.AddSearchDirectory(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Packages"));
                com.bravoro.zendetro.controls.builder.Builder builder = com.bravoro.zendetro.controls.builder.Builder.Create();
                builder.initialize(new BuilderStarter(), new string[0]);
                builder.Show();
                string root = Path.Combine(Path.GetTempPath(), "mqltester-" + Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(root);
                Solution solution = (Solution)Call(builder, "getSolution");
                using (CreateProjectScreen screen = new CreateProjectScreen(solution))
                {
                    BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic;
                    ((TextBox)typeof(CreateProjectScreen).GetField("nameTextBox", flags).GetValue(screen)).Text = "MqlTested";
                    ((TextBox)typeof(CreateProjectScreen).GetField("folderTextBox", flags).GetValue(screen)).Text = root;
                    ComboBox languages = (ComboBox)typeof(CreateProjectScreen).GetField("languageCombo", flags).GetValue(screen);
                    foreach (LanguageDefinition definition in languages.Items)
                        if (definition.Language == ProgramLanguage.MQL4)
                            languages.SelectedItem = definition;
                    typeof(CreateProjectScreen).GetMethod("ok_Click", flags).Invoke(screen, new object[] { null, EventArgs.Empty });
                    solution.AddModule(screen);
                }
                ProjectModule module = (ProjectModule)solution.GetModuleByName("MqlTested");
                module.Editor = this;
                CompilationEventArgs built = null;
                solution.AfterCompilation += delegate(ProjectModule sender, CompilationEventArgs e) { built = e; };
                if (!solution.Build(module))
                    return built.ErrorText + " line " + built.LineNumber;
                module.Editor = null;
                TesterPanel panel = (TesterPanel)Call(builder, "OpenPanel", "BUILDERTESTERPANEL", true, true);
                CashItem chart = new CashItem("EUR/USD", 1, 1, null, false);
                DateTime t = DateTime.Today.AddHours(10);
                chart.Reload(new ArrayList { Bar(1.1, t), Bar(1.2, t.AddMinutes(1)), Bar(1.3, t.AddMinutes(2)) }, 1, false, 0);
                ChartWrapper wrapper = (ChartWrapper)Call(panel, "GetChartWrapper");
                wrapper.ReloadWaiter = chart;
                wrapper.LoadHistoryCallback(chart, new LoadedItemArgs(chart));

                string result = "";
                for (int run = 1; run <= 2; run++)
                {
                    Call(builder, "RunModule", module);
                    IList reports = (IList)Call(Call(Call(builder, "GetTester"), "GetResults"), "GetReports");
                    for (DateTime end = DateTime.Now.AddSeconds(20); reports.Count < run && DateTime.Now < end; Thread.Sleep(20))
                    {
                        Application.DoEvents();
                        reports = (IList)Call(Call(Call(builder, "GetTester"), "GetResults"), "GetReports");
                    }
                    result += reports.Count < run ? "no report;" : ((XmlDocument)Call(reports[run - 1], "GetReport")).OuterXml + ";";
                }
                Directory.Delete(root, true);
                return result;
            }

            static BaseInterval Bar(double price, DateTime time)
            {
                return new BaseInterval(new double[] { time.Ticks, price, price, price, price, 10 }, 1, 0);
            }
        }

        [Fact]
        public void MqlPricesFollowTheTestedBars()
        {
            AppDomainSetup setup = AppDomain.CurrentDomain.SetupInformation;
            setup.ShadowCopyFiles = "false";
            AppDomain domain = AppDomain.CreateDomain("mql-tester", null, setup);
            try
            {
                string[] runs = ((TesterProbe)domain.CreateInstanceAndUnwrap(typeof(TesterProbe).Assembly.FullName, typeof(TesterProbe).FullName)).Run().Split(';');
                // Each run, the second one too, buys on the first bar and sells on the third.
                Assert.Contains("<td>builder.strategytester.longs</td><td>1 (100.00%)</td>", runs[0]);
                Assert.Contains("<td>builder.strategytester.longs</td><td>1 (100.00%)</td>", runs[1]);
            }
            finally
            {
                try { AppDomain.Unload(domain); } catch (CannotUnloadAppDomainException) { }
            }
        }
    }
}
