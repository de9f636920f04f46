/*
 * Runs a strategy through the Builder's tester the way its Run command does, inside a separate
 * AppDomain. Probe starts the program, opens the Builder and creates a project Tested in a temp
 * folder through the new-project screen. It builds the project with itself as the editor, so the
 * source comes from GetText. It then loads a three-bar chart into the tester panel and calls
 * RunModule as many times as asked, waiting for each run's report. The result holds the panel's
 * current quote, the report count, then one entry per run. Subclasses can override GetText and
 * Language to test other sources or languages.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using com.bravoro.zendetro.cash;
using com.bravoro.zendetro.chart;
using com.bravoro.zendetro.controls.builder;
using com.bravoro.zendetro.controls.builder.panels;
using com.bravoro.zendetro.controls.builder.screens;
using ProTrader.Tests.Programs;
using PTLCompilerServices.Languages;
using PTLCompilerServices.ProjectDescriptors;
using PTLRuntime;
using PTLRuntime.Shared;
using Xunit;

namespace ProTrader.Tests.BuilderTester
{
    /// <summary>
    /// The Builder's Run on a strategy: the tester panel's chart holds three bars, the strategy
    /// (buy at the 3rd quote, close at the 10th) is tested on TESTER, the chart follows the replay
    /// bar by bar and the test's report with its trade lands in the strategy results.
    /// </summary>
    public class BuilderTesterTests
    {
        public class Probe : ProgramsTests.Program, IExternalEditor
        {
            public bool IsChanged { get { return true; } }
            public virtual string GetText()
            {
                // n counts quotes. The 3rd quote submits an order. At the 5th, n jumps to 100
                // unless OrdersTotal is 1, so a missing order skips the close. The 10th quote
                // closes the position.
                return "global int n = 0;\nfunction void OnQuote() entry\n{\n  n = n + 1;\n" +
                    "  if (n == 3) SubmitOrder(Symbol, 10000, 1.0, 0.0, 0.0, 10008, 10031, AccountName(), \"\", D'9999.12.12', \"\", \"\", 0.0, 0.0, 0.0, 0, 0, false);\n" +
                    "  if (n == 5 && OrdersTotal() != 1) n = 100;\n" +
                    "  if (n == 10) ClosePosition(\"\", 1.0, Symbol, AccountName());\n};\n";
            }

            static object Call(object target, string method, params object[] args)
            {
                // Looks up a public or non-public instance method on the target's runtime type by
                // name and invokes it.
                return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(target, args);
            }

            /// <summary>The new project's language; null keeps the new-project screen's own.</summary>
            protected virtual ProgramLanguage? Language { get { return null; } }

            /// <summary>The chart's last replayed bar, the reports' count, then each run's report.</summary>
            public string[] Run(int runs = 1)
            {
                typeof(ProgramsTests.Program).GetMethod("Start", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(this, new object[] { typeof(BuilderStarter) });
                // The test's own Packages folder is added to the processor's search directories
                // before the Builder is created.
                Processor.AddSearchDirectory(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Packages"));
                com.bravoro.zendetro.controls.builder.Builder builder = com.bravoro.zendetro.controls.builder.Builder.Create();
                builder.initialize(new BuilderStarter(), new string[0]);
                builder.Show();
                // A fresh temp folder with a GUID in its name holds the project; it is deleted
                // after the runs.
                string root = Path.Combine(Path.GetTempPath(), "hdriver-" + Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(root);
                Solution solution = (Solution)Call(builder, "getSolution");
                using (CreateProjectScreen screen = new CreateProjectScreen(solution))
                {
                    BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic;
                    ((TextBox)typeof(CreateProjectScreen).GetField("nameTextBox", flags).GetValue(screen)).Text = "Tested";
                    ((TextBox)typeof(CreateProjectScreen).GetField("folderTextBox", flags).GetValue(screen)).Text = root;
                    ComboBox languages = (ComboBox)typeof(CreateProjectScreen).GetField("languageCombo", flags).GetValue(screen);
                    // Only a definition whose Language equals the override is selected. With the
                    // default null nothing compares equal, so the screen's preselected language
                    // stays.
                    foreach (LanguageDefinition definition in languages.Items)
                        if (definition.Language == Language)
                            languages.SelectedItem = definition;
                    typeof(CreateProjectScreen).GetMethod("ok_Click", flags).Invoke(screen, new object[] { null, EventArgs.Empty });
                    solution.AddModule(screen);
                }
                ProjectModule module = (ProjectModule)solution.GetModuleByName("Tested");
                // The probe is the module's editor only while Build runs, so the built source is
                // GetText's; it is cleared right after.
                module.Editor = this;
                solution.Build(module); // as the editor's text is built before Run
                module.Editor = null;
                TesterPanel panel = (TesterPanel)Call(builder, "OpenPanel", "BUILDERTESTERPANEL", true, true);
                // A chart item is filled with three one-minute bars from 10:00 today at flat
                // prices 1.1, 1.2 and 1.3. The wrapper's ReloadWaiter is set to it before the
                // history callback fires with the same item.
                CashItem chart = new CashItem("EUR/USD", 1, 1, null, false);
                DateTime t = DateTime.Today.AddHours(10);
                chart.Reload(new ArrayList { Bar(1.1, t), Bar(1.2, t.AddMinutes(1)), Bar(1.3, t.AddMinutes(2)) }, 1, false, 0);
                ChartWrapper wrapper = (ChartWrapper)Call(panel, "GetChartWrapper");
                wrapper.ReloadWaiter = chart;
                wrapper.LoadHistoryCallback(chart, new LoadedItemArgs(chart));

                // Slots 0 and 1 are placeholders filled after the loop, so each run's report lands
                // at index run + 1.
                List<string> state = new List<string> { "", "" };
                IList reports = null;
                for (int run = 1; run <= runs; run++)
                {
                    Call(builder, "RunModule", module);
                    reports = (IList)Call(Call(Call(builder, "GetTester"), "GetResults"), "GetReports");
                    // Waits up to 20 seconds per run for the report count to reach the run number,
                    // pumping messages and re-reading the list each round. A timeout records an
                    // empty string instead of failing here.
                    for (DateTime end = DateTime.Now.AddSeconds(20); reports.Count < run && DateTime.Now < end; Thread.Sleep(20))
                    {
                        Application.DoEvents();
                        reports = (IList)Call(Call(Call(builder, "GetTester"), "GetResults"), "GetReports");
                    }
                    // reports[run - 1] is this run's report; its report XML and document XML are
                    // joined into one string.
                    state.Add(reports.Count < run ? "" : ((System.Xml.XmlDocument)Call(reports[run - 1], "GetReport")).OuterXml + ((System.Xml.XmlDocument)Call(reports[run - 1], "GetDocument")).OuterXml);
                }
                Directory.Delete(root, true);
                // Read after the loop, so state[0] shows the panel's quote after the last run, and
                // state[1] the final report count.
                state[0] = panel.currentQuote.ToString();
                state[1] = reports.Count.ToString();
                return state.ToArray();
            }

            static BaseInterval Bar(double price, DateTime time)
            {
                // The values are the time in ticks, the price four times (so the bar is flat),
                // then 10.
                return new BaseInterval(new double[] { time.Ticks, price, price, price, price, 10 }, 1, 0);
            }
        }

        [Fact]
        public void RunTestsTheStrategyOnTheTesterChartAndReportsIt()
        {
            AppDomainSetup setup = AppDomain.CurrentDomain.SetupInformation;
            setup.ShadowCopyFiles = "false";
            AppDomain domain = AppDomain.CreateDomain("builder-tester", null, setup);
            try
            {
                // Run with its default of one, so state[2] is the only report.
                string[] state = ((Probe)domain.CreateInstanceAndUnwrap(typeof(Probe).Assembly.FullName, typeof(Probe).FullName)).Run();
                Assert.Equal("3", state[0]); // the chart moved to each replayed bar
                Assert.Equal("1", state[1]);
                Assert.Contains("<td>builder.strategytester.longs</td><td>1 (100.00%)</td>", state[2]); // the one trade
                Assert.Contains("<td>Trading (position 1)</td><td>0.20</td>", state[2]); // bought at 1.1, sold at 1.3
            }
            finally
            {
                ProgramsTests.Unload(domain);
            }
        }
    }
}

