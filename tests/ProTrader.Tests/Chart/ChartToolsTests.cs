/*
 * Tests drawing tools, a saved line alert and a new indicator on charts opened through
 * ChartTests.OpenChart. The feed from the last Open is kept in a field, so ChartTests.Quote can
 * drive live prices. Place adds a tool from the chart's menu and spreads its points over known
 * bars and prices. The checks count painted pixels, hit-test a point or read the messages the
 * panel context recorded. The Builder test creates, builds and reads an indicator project in a
 * temporary folder, which it deletes afterwards.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using com.bravoro.zendetro;
using com.bravoro.zendetro.cash;
using com.bravoro.zendetro.cash.indicators;
using com.bravoro.zendetro.chart;
using com.bravoro.zendetro.controls.builder.screens;
using com.bravoro.zendetro.message;
using PTLCompilerServices.Languages;
using PTLCompilerServices.ProjectDescriptors;
using PTLRuntime.Shared;
using Xunit;

namespace ProTrader.Tests.Chart
{
    /// <summary>
    /// Drawing tools on the chart (Fibonacci levels, points on a Ticks chart), a chart alert saved
    /// with the workspace, and a new indicator built in the Builder.
    /// </summary>
    [Collection("VendorServices")]
    public class ChartToolsTests
    {
        /// <summary>
        /// Each test runs on its own instance, so each test gets a fresh ChartTests whose context
        /// holds only that test's messages.
        /// </summary>
        private readonly ChartTests charts = new ChartTests();
        private IMessageListener feed;

        static ChartToolsTests()
        {
            // Runs once for the type, before any test, so the Builder has executors when
            // NewIndicatorIsBuiltWithOneLine builds.
            PTLRuntime.PTLSystem.PTLSystem system = new PTLRuntime.PTLSystem.PTLSystem(true);
            LanguagesDesciptor.SetExecutors(system, system);
        }

        private ChartWrapper Open()
        {
            BaseApplication app;
            // The feed goes into the field that the tests pass to ChartTests.Quote.
            return charts.OpenChart(out app, out feed);
        }

        /// <summary>A tool from the chart's menu, its points on bars 10, 25, 40... from 1.21 up by 0.015 a point.</summary>
        private static ChartElements.ChartDrawingObject Place(ChartWrapper wrapper, string tool)
        {
            ChartPanel chart = (ChartPanel)wrapper.GetProChart();
            wrapper.addLinesTool(tool);
            ChartElements.ChartDrawingObject obj = (ChartElements.ChartDrawingObject)chart.GetDrawingObjects()[chart.GetDrawingObjects().Count - 1];
            for (int i = 0; i < obj.points.Length; i++)
            {
                // Point i goes on the time of bar 10 + 15i and price 1.21 + 0.015i: point 0 is at
                // bar 10 and 1.21, point 1 at bar 25 and 1.225, point 2 at bar 40 and 1.24.
                obj.points[i][0] = chart.GetMarketData()[0][10 + 15 * i];
                obj.points[i][1] = 1.21 + 0.015 * i;
            }
            return obj;
        }

        [Theory]
        [InlineData("chart.tools.Fibretr")]
        [InlineData("chart.tools.FibFan")]
        [InlineData("chart.tools.FibArc")]
        [InlineData("chart.tools.FibTga")]
        public void FibonacciToolDrawsItsLevels(string tool)
        {
            ChartWrapper wrapper = Open();
            ChartPanel chart = (ChartPanel)wrapper.GetProChart();
            ChartElements.ChartDrawingObject fibo = Place(wrapper, tool);
            // Magenta pixels are counted with the levels in place and again with none; the levels
            // must add more than 50.
            fibo.color2 = Color.Magenta.ToArgb();
            int withLevels = ChartTests.Pixels(chart, Color.Magenta);
            fibo.levels = new double[0];
            Assert.True(withLevels > ChartTests.Pixels(chart, Color.Magenta) + 50);
            wrapper.Dispose();
        }

        [Fact]
        public void TrendLineOnATicksChartStaysOnItsBars()
        {
            ChartWrapper wrapper = Open();
            wrapper.Period = Periods.TIC;
            for (int i = 0; i < 100 && (wrapper.CashItem.Period != Periods.TIC || wrapper.CashItem.Count < 50); i++)
                Thread.Sleep(50);
            // A live tick at a time of its own (milliseconds) is bar 50.
            ChartTests.Quote(feed, ChartTests.Start.AddMinutes(50).AddMilliseconds(333), 1.25f, () => wrapper.CashItem.Count == 51);
            Assert.Equal(Periods.TIC, wrapper.CashItem.Period);
            Assert.Equal(51, wrapper.CashItem.Count);
            ChartPanel chart = (ChartPanel)wrapper.GetProChart();
            ChartElements.ChartDrawingObject line = Place(wrapper, "chart.tools.Line");
            // The line's second point moves onto the live tick, bar 50, while its price stays
            // 1.225.
            line.points[1][0] = chart.GetMarketData()[0][50];
            // The chart is painted once before ViewStates[0] is read; the count itself is not
            // used.
            ChartTests.Pixels(chart, Color.Magenta);
            ChartGrid grid = (ChartGrid)chart.ViewStates[0];
            // At bar 50 and price 1.225, PointAt must find point 1, the one on the live tick.
            Assert.Equal(1, line.PointAt(chart, grid, chart.XOf(50), grid.YOf(1.225)));
            wrapper.Dispose();
        }

        [Fact]
        public void AlertOnALineSavedWithTheChartFiresAgain()
        {
            ChartWrapper wrapper = Open();
            ChartPanel chart = (ChartPanel)wrapper.GetProChart();
            ChartElements.ChartDrawingObject line = Place(wrapper, "chart.tools.horizontal");
            // The horizontal line sits at 1.26, the level the alert compares the bars with.
            line.points[0][1] = 1.26;
            ChartAlertManager alerts = wrapper.chartAlertManager;
            ChartAlert alert = alerts.CreateDefaultAlert();
            alert.ConditionsList[0].Conditions[0].ConditionType = ChartAlertConditionType.More;
            alert.ConditionsList[0].Conditions[0].Object1.SetObject(new AlertObjectDrop(wrapper.CashItem));
            alert.ConditionsList[0].Conditions[0].Object2.SetObject(new AlertObjectDrop(line));
            alert.AddAction(new MessageChartAlertAction());
            alert.Enabled = true;

            // Saved and restored as the chart's workspace settings do: its windows, then its alerts.
            XmlElement windows = chart.createWindows(), saved = alerts.XmlSettings;
            // The drawing list is cleared, so the line is back only if the windows XML brings it
            // back.
            chart.GetDrawingObjects().Clear();
            chart.chartWindowsSettings(windows, false);
            // The alerts are applied after the windows, so the line they refer to is already on
            // the chart again.
            alerts.XmlSettings = saved;

            DateTime t = ChartTests.Start.AddMinutes(49);
            // The first quote sets bar 49's close to 1.25, under the line.
            ChartTests.Quote(feed, t.AddSeconds(10), 1.25f, () => Math.Abs(wrapper.CashItem.GetClose(49) - 1.25) < 1e-4);
            // A quote at 1.27 crosses the line, and exactly one message is expected.
            ChartTests.Quote(feed, t.AddSeconds(30), 1.27f, () => charts.context.Messages.Count > 0);
            Assert.Single(charts.context.Messages);
            wrapper.Dispose();
        }

        [Fact]
        public void NewIndicatorIsBuiltWithOneLine()
        {
            string root = Path.Combine(Path.GetTempPath(), "hind-" + Guid.NewGuid().ToString("N"));
            // The project root needs a Packages folder from the start.
            Directory.CreateDirectory(Path.Combine(root, "Packages"));
            try
            {
                Solution solution = new Solution(new Screens.BuilderEditorsTests.Settings { Root = root }, new CreateProjectScreen(null));
                BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic;
                using (CreateProjectScreen screen = new CreateProjectScreen(solution))
                {
                    ((TextBox)typeof(CreateProjectScreen).GetField("nameTextBox", flags).GetValue(screen)).Text = "MyIndicator";
                    ((TextBox)typeof(CreateProjectScreen).GetField("folderTextBox", flags).GetValue(screen)).Text = root;
                    ((ComboBox)typeof(CreateProjectScreen).GetField("typeCombo", flags).GetValue(screen)).SelectedItem = ProjectType.Indicator;
                    // ok_Click is invoked as if the user pressed OK, after the private fields were
                    // filled in.
                    typeof(CreateProjectScreen).GetMethod("ok_Click", flags).Invoke(screen, new object[] { null, EventArgs.Empty });
                    Assert.True(solution.AddModule(screen));
                }
                ProjectModule module = (ProjectModule)solution.GetModuleByName("MyIndicator");
                // The build must succeed before its output file can be read.
                Assert.True(solution.Build(module));

                // The terminal reads the built indicator's lines from its module.
                XmlDocument doc = null;
                // The built module is read back as XML, and 0 is required as the result.
                Assert.Equal(0, SharedHelper.GetXmlFromFile(module.ExeFileName, ref doc));
                // InitIndicator reads the line count from the built module; the new indicator must
                // have one line.
                Assert.Equal(1, IndicatorManager.InitIndicator(doc, new PTLIndicator()).LinesCount);
            }
            finally
            {
                // Cleanup errors are swallowed, so a failed delete does not fail the test.
                try { Directory.Delete(root, true); } catch (Exception) { }
            }
        }
    }
}
