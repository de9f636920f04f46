using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using com.bravoro.zendetro.cash;
using com.bravoro.zendetro.chart;
using com.bravoro.zendetro.controls.builder.panels;
using com.bravoro.zendetro.controls.builder.screens;
using ProTrader.Tests.Programs;
using PTLCompilerServices.ProjectDescriptors;
using PTLRuntime.Shared;
using Xunit;

namespace ProTrader.Tests.BuilderDebug
{
    /// <summary>
    /// The Builder's tester, debugger and editors on strategies of its built-in workspace: Run on
    /// a tester chart that took more bars than it showed, continue and steps from a breakpoint
    /// with the watch open, and a file opened again.
    /// </summary>
    public class BuilderDebugTests
    {
        public class Probe : ProgramsTests.Program
        {
            readonly string root = Path.Combine(Path.GetTempPath(), "hdebug-" + Guid.NewGuid().ToString("N"));
            com.bravoro.zendetro.controls.builder.Builder builder;
            Editor editor;

            static object Call(object target, string method, params object[] args)
            {
                return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(target, args);
            }

            static object Field(object target, string name)
            {
                return target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
            }

            /// <summary>The Builder window with a strategy that File › New project opens in an editor, typed in and built (F6).</summary>
            ProjectModule Build(string name, string script)
            {
                typeof(ProgramsTests.Program).GetMethod("Start", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(this, new object[] { typeof(BuilderStarter) });
                builder = com.bravoro.zendetro.controls.builder.Builder.Create();
                builder.initialize(new BuilderStarter(), new string[0]);
                builder.Show();
                Directory.CreateDirectory(root);
                using (CreateProjectScreen screen = new CreateProjectScreen((Solution)Call(builder, "getSolution")))
                {
                    ((TextBox)Field(screen, "nameTextBox")).Text = name;
                    ((TextBox)Field(screen, "folderTextBox")).Text = root + "\\"; // as the screen's own "...\\Strategies\\"
                    Call(screen, "ok_Click", null, EventArgs.Empty);
                    Call(builder, "CreateAndAddModuleFromCreationScreen", screen);
                }
                ProjectModule module = (ProjectModule)((Solution)Call(builder, "getSolution")).GetModuleByName(name);
                editor = (Editor)module.Editor;
                ((Control)Field(editor, "textEditorControl1")).Text = script;
                Call(builder, "BuildModule", module);
                return module;
            }

            /// <summary>The tester panel's chart with count one-minute bars, of which it had shown the first five.</summary>
            TesterPanel Chart(int count)
            {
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
                return panel;
            }

            /// <summary>Runs the strategy on a tester chart of count one-minute bars; the state of the test when its report came.</summary>
            public string[] Test(int count)
            {
                ProjectModule module = Build("Traded", "global int n = 0;\nfunction void OnQuote() entry\n{\n  n = n + 1;\n" +
                    "  if (n == 3) SubmitOrder(Symbol, 10000, 1.0, 0.0, 0.0, 10008, 10031, AccountName(), \"\", D'9999.12.12', \"\", \"\", 0.0, 0.0, 0.0, 0, 0, false);\n" +
                    "  if (n == 8) ClosePosition(\"\", 1.0, Symbol, AccountName());\n" +
                    "  if (n == 12) SubmitOrder(Symbol, 10001, 2.0, 0.0, 0.0, 10008, 10031, AccountName(), \"\", D'9999.12.12', \"\", \"\", 0.0, 0.0, 0.0, 0, 0, false);\n" +
                    "  if (n == 20) ClosePosition(\"\", 2.0, Symbol, AccountName());\n};\n");
                TesterPanel panel = Chart(count);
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

            /// <summary>
            /// Debugs a strategy whose entry point calls a function, with the watch open and a
            /// breakpoint on an editor line: Run, then each step; the editor line and n at each stop.
            /// </summary>
            public string[] Debug(int breakpoint, int[] steps)
            {
                ProjectModule module = Build("Stepped", "global int n = 0;\nfunction int Twice(int x)\n{\n  int y = x * 2;\n  return y;\n};\n" +
                    "function void OnQuote() entry\n{\n  n = n + 1;\n  n = Twice(n) - n;\n  n = n + 10;\n};\n");
                Call(editor, "AddIconBarBreakPointStopLine", breakpoint);
                Chart(50);
                Call(builder, "OpenPanel", "BUILDERWATCHPANEL", true, true); // View › watch
                object runner = Call(builder, "GetTester");
                List<string> stops = new List<string>();
                Call(builder, "RunModule", module);
                foreach (int step in steps)
                {
                    object last = Field(runner, "snapshot");
                    if (step >= 0)
                        Call(runner, "SetStep", (DebuggingStep)step);
                    for (DateTime end = DateTime.Now.AddSeconds(20); !((bool)Call(runner, "IsPaused") && Field(runner, "snapshot") != last) && DateTime.Now < end; Thread.Sleep(10))
                        Application.DoEvents();
                    stops.Add((bool)Call(runner, "IsPaused") ? Field(runner, "line") + ":" + Call(runner, "VariableAsString", Call(runner, "FindVariableByName", "n")) : "running");
                }
                Call(runner, "SetStep", DebuggingStep.Stop);
                Directory.Delete(root, true);
                return stops.ToArray();
            }

            /// <summary>
            /// A new project's file opened again from the explorer (slashes), and another file
            /// opened with backslashes, then with slashes: the files the editors and the recent
            /// files name, and whether the closed editor of the other file still hears the debugger.
            /// </summary>
            public string[] OpenTwice()
            {
                Build("Opened", "function void OnQuote() entry\n{\n};\n");
                File.Copy(Path.Combine(root, "Opened.ptl"), Path.Combine(root, "Other.ptl"));
                foreach (string path in new[] { root + "/Opened.ptl", root + "\\Other.ptl", root + "/Other.ptl" })
                    Call(builder, "OpenFile", path);
                List<string> names = new List<string>();
                foreach (EditorsPanel panel in (IEnumerable)Call(builder, "GetPanelsByMode", "BUILDEREDITORSPANEL"))
                    if (Call(panel, "GetFileName") != null) // the workspace's empty editor names none
                        names.Add(Path.GetFileName(((string)Call(panel, "GetFileName")).Replace('\\', '/')));
                object settings = builder.GetType().GetProperty("BuilderSettings", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(builder, null);
                string recent = string.Join(";", (string[])settings.GetType().GetProperty("WorkingFilesNames", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(settings, null));
                EditorsPanel other = ((IEnumerable)Call(builder, "GetPanelsByMode", "BUILDEREDITORSPANEL")).Cast<EditorsPanel>().Last(p => Call(p, "GetFileName") != null);
                object closed = Call(other, "GetEditor");
                other.destroy();
                object debug = Call(builder, "TotalData").GetType().GetProperty("DebugData").GetValue(Call(builder, "TotalData"), null);
                Directory.Delete(root, true);
                return new[] { string.Join(";", names.ToArray()), recent, ((Delegate)Field(debug, "Clear")).GetInvocationList().Any(d => d.Target == closed).ToString() };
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
                ProgramsTests.Unload(domain);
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

        [Fact]
        public void ContinueRunsToTheNextBreakpointHit()
        {
            string[] stops = InBuilder(p => p.Debug(8, new[] { -1, (int)DebuggingStep.Run }));
            Assert.Equal(new[] { "8:0", "8:11" }, stops);
        }

        [Fact]
        public void StepsStopOnTheNextLineOfTheirCall()
        {
            int into = (int)DebuggingStep.StepInto, over = (int)DebuggingStep.StepOver;
            string[] stops = InBuilder(p => p.Debug(8, new[] { -1, over, into, over, over, into, over, into, (int)DebuggingStep.StepOut }));
            // Over to the call, into Twice, over its last line back to the caller's next line; the
            // next quote, into Twice again and out to the caller's next line.
            Assert.Equal(new[] { "8:0", "9:1", "3:1", "4:1", "10:1", "8:11", "9:12", "3:12", "10:12" }, stops);
        }

        [Fact]
        public void AnOpenFileIsBroughtForwardNotOpenedAgain()
        {
            string[] state = InBuilder(p => p.OpenTwice());
            Assert.Equal("Opened.ptl;Other.ptl", state[0]);
            Assert.Equal(1, state[1].Split(';').Count(n => n.EndsWith("Other.ptl")));
            Assert.Equal("False", state[2]);
        }
    }
}
