using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using com.bravoro.zendetro.cash;
using com.bravoro.zendetro.chart;
using com.bravoro.zendetro.controls.builder.panels;
using com.bravoro.zendetro.controls.builder.screens;
using ProTrader.Tests.Programs;
using PTLCompilerServices.ProjectDescriptors;
using Xunit;

namespace ProTrader.Tests.BuilderDebug
{
    /// <summary>
    /// The Builder's tester and debugger on a strategy of the built-in workspace: Run on a tester
    /// chart that holds more bars than it shows, and the steps from a breakpoint.
    /// </summary>
    public class BuilderDebugTests
    {
        public class Probe : ProgramsTests.Program, IExternalEditor
        {
            string text;
            readonly string root = Path.Combine(Path.GetTempPath(), "hdebug-" + Guid.NewGuid().ToString("N"));
            com.bravoro.zendetro.controls.builder.Builder builder;

            public bool IsChanged { get { return true; } }
            public string GetText() { return text; }

            static object Call(object target, string method, params object[] args)
            {
                return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(target, args);
            }

            /// <summary>The Builder window with a strategy built from the text, as File › New project and F6 make it.</summary>
            ProjectModule Build(string name, string script)
            {
                typeof(ProgramsTests.Program).GetMethod("Start", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(this, new object[] { typeof(BuilderStarter) });
                builder = com.bravoro.zendetro.controls.builder.Builder.Create();
                builder.initialize(new BuilderStarter(), new string[0]);
                builder.Show();
                Solution solution = (Solution)Call(builder, "getSolution");
                Directory.CreateDirectory(root);
                using (CreateProjectScreen screen = new CreateProjectScreen(solution))
                {
                    BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic;
                    ((TextBox)typeof(CreateProjectScreen).GetField("nameTextBox", flags).GetValue(screen)).Text = name;
                    ((TextBox)typeof(CreateProjectScreen).GetField("folderTextBox", flags).GetValue(screen)).Text = root;
                    typeof(CreateProjectScreen).GetMethod("ok_Click", flags).Invoke(screen, new object[] { null, EventArgs.Empty });
                    solution.AddModule(screen);
                }
                ProjectModule module = (ProjectModule)solution.GetModuleByName(name);
                text = script;
                module.Editor = this;
                solution.Build(module);
                module.Editor = null;
                return module;
            }

            /// <summary>Runs the strategy on a tester chart of count one-minute bars; the state of the test when its report came.</summary>
            public string[] Test(int count)
            {
                ProjectModule module = Build("Traded", "global int n = 0;\nfunction void OnQuote() entry\n{\n  n = n + 1;\n" +
                    "  if (n == 3) SubmitOrder(Symbol, 10000, 1.0, 0.0, 0.0, 10008, 10031, AccountName(), \"\", D'9999.12.12', \"\", \"\", 0.0, 0.0, 0.0, 0, 0, false);\n" +
                    "  if (n == 8) ClosePosition(\"\", 1.0, Symbol, AccountName());\n" +
                    "  if (n == 12) SubmitOrder(Symbol, 10001, 2.0, 0.0, 0.0, 10008, 10031, AccountName(), \"\", D'9999.12.12', \"\", \"\", 0.0, 0.0, 0.0, 0, 0, false);\n" +
                    "  if (n == 20) ClosePosition(\"\", 2.0, Symbol, AccountName());\n};\n");
                TesterPanel panel = (TesterPanel)Call(builder, "OpenPanel", "BUILDERTESTERPANEL", true, true);
                CashItem chart = new CashItem("EUR/USD", 1, 1, null, false);
                ArrayList bars = new ArrayList();
                for (int i = 0; i < count; i++)
                    bars.Add(new BaseInterval(new double[] { DateTime.Today.AddMinutes(i).Ticks, 1.1 + i * 0.01, 1.1 + i * 0.01, 1.1 + i * 0.01, 1.1 + i * 0.01, 10 }, 1, 0));
                chart.Reload(bars.GetRange(0, 5), 1, false, 0);
                ChartWrapper wrapper = (ChartWrapper)Call(panel, "GetChartWrapper");
                wrapper.ReloadWaiter = chart;
                wrapper.LoadHistoryCallback(chart, new LoadedItemArgs(chart));
                chart.Reload(bars, 1, false, 0); // the shown chart takes more bars, as a live one does

                Call(builder, "RunModule", module);
                object controller = builder.GetType().GetProperty("Debugger", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(builder, null);
                IList reports = (IList)Call(Call(Call(builder, "GetTester"), "GetResults"), "GetReports");
                for (DateTime end = DateTime.Now.AddSeconds(30); reports.Count == 0 && (bool)Call(controller, "IsRunning") && DateTime.Now < end; Thread.Sleep(20))
                {
                    Application.DoEvents();
                    reports = (IList)Call(Call(Call(builder, "GetTester"), "GetResults"), "GetReports");
                }
                string report = reports.Count == 0 ? "" : ((System.Xml.XmlDocument)Call(reports[0], "GetReport")).OuterXml;
                Directory.Delete(root, true);
                return new[] { panel.currentQuote.ToString(), Call(controller, "IsRunning").ToString(), report };
            }
        }

        static string[] InBuilder(Func<Probe, string[]> job)
        {
            AppDomainSetup setup = AppDomain.CurrentDomain.SetupInformation;
            setup.ShadowCopyFiles = "false";
            AppDomain domain = AppDomain.CreateDomain("builder-debug", null, setup);
            try
            {
                return job((Probe)domain.CreateInstanceAndUnwrap(typeof(Probe).Assembly.FullName, typeof(Probe).FullName));
            }
            finally
            {
                try { AppDomain.Unload(domain); } catch (CannotUnloadAppDomainException) { }
            }
        }

        [Fact]
        public void TesterRunsToItsEndOnAChartLongerThanItsView()
        {
            string[] state = InBuilder(p => p.Test(200));
            Assert.Equal("False", state[1]); // the run ended: Run is offered again
            Assert.Equal("200", state[0]); // the chart followed the replay to its last bar
            Assert.Contains("<td>builder.strategytester.deals</td><td>4</td>", state[2]);
            Assert.Contains("<td>builder.strategytester.profit</td>", state[2]);
        }
    }
}
