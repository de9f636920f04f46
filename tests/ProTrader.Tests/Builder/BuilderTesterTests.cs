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
using PTLCompilerServices.ProjectDescriptors;
using Xunit;

namespace ProTrader.Tests.BuilderTester
{
    /// <summary>
    /// The Builder's Run on a strategy: the tester panel's chart holds two bars, the strategy is
    /// tested on TESTER, the chart follows the replay bar by bar and the test's report lands in
    /// the strategy results.
    /// </summary>
    public class BuilderTesterTests
    {
        public class Probe : ProgramsTests.Program
        {
            static object Call(object target, string method, params object[] args)
            {
                return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(target, args);
            }

            public int[] Run()
            {
                typeof(ProgramsTests.Program).GetMethod("Start", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(this, new object[] { typeof(BuilderStarter) });
                com.bravoro.zendetro.controls.builder.Builder builder = com.bravoro.zendetro.controls.builder.Builder.Create();
                builder.initialize(new BuilderStarter(), new string[0]);
                builder.Show();
                string root = Path.Combine(Path.GetTempPath(), "hdriver-" + Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(root);
                Solution solution = (Solution)Call(builder, "getSolution");
                using (CreateProjectScreen screen = new CreateProjectScreen(solution))
                {
                    BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic;
                    ((TextBox)typeof(CreateProjectScreen).GetField("nameTextBox", flags).GetValue(screen)).Text = "Tested";
                    ((TextBox)typeof(CreateProjectScreen).GetField("folderTextBox", flags).GetValue(screen)).Text = root;
                    typeof(CreateProjectScreen).GetMethod("ok_Click", flags).Invoke(screen, new object[] { null, EventArgs.Empty });
                    solution.AddModule(screen);
                }
                TesterPanel panel = (TesterPanel)Call(builder, "OpenPanel", "BUILDERTESTERPANEL", true, true);
                CashItem chart = new CashItem("EUR/USD", 1, 1, null, false);
                DateTime t = DateTime.Today.AddHours(10);
                chart.Reload(new ArrayList { Bar(1.1, t), Bar(1.2, t.AddMinutes(1)) }, 1, false, 0);
                ChartWrapper wrapper = (ChartWrapper)Call(panel, "GetChartWrapper");
                wrapper.ReloadWaiter = chart;
                wrapper.LoadHistoryCallback(chart, new LoadedItemArgs(chart));

                Call(builder, "RunModule", solution.GetModuleByName("Tested"));
                IList reports = (IList)Call(Call(Call(builder, "GetTester"), "GetResults"), "GetReports");
                for (DateTime end = DateTime.Now.AddSeconds(20); reports.Count == 0 && DateTime.Now < end; Thread.Sleep(20))
                {
                    Application.DoEvents();
                    reports = (IList)Call(Call(Call(builder, "GetTester"), "GetResults"), "GetReports");
                }
                int rows = reports.Count == 0 ? 0 : ((System.Xml.XmlDocument)Call(reports[0], "GetReport")).GetElementsByTagName("tr").Count;
                Directory.Delete(root, true);
                return new[] { panel.currentQuote, reports.Count, rows };
            }

            static BaseInterval Bar(double price, DateTime time)
            {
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
                int[] state = ((Probe)domain.CreateInstanceAndUnwrap(typeof(Probe).Assembly.FullName, typeof(Probe).FullName)).Run();
                Assert.Equal(2, state[0]); // the chart moved to each replayed bar
                Assert.Equal(1, state[1]);
                Assert.Equal(18, state[2]); // the trade statistics rows
            }
            finally
            {
                try { AppDomain.Unload(domain); } catch (CannotUnloadAppDomainException) { }
            }
        }
    }
}
