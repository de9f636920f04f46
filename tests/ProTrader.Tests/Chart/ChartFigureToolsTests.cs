using System;
using System.Drawing;
using System.Windows.Forms;
using com.bravoro.zendetro;
using com.bravoro.zendetro.chart;
using com.bravoro.zendetro.message;
using Xunit;

namespace ProTrader.Tests.Chart
{
    /// <summary>The Fibonacci time zones, spiral, phi channel and Andrew's pitchfork draw their figures.</summary>
    [Collection("VendorServices")]
    public class ChartFigureToolsTests : IDisposable
    {
        private readonly ChartTests charts = new ChartTests();
        private IMessageListener feed;
        private ChartWrapper wrapper;
        private ChartPanel chart;
        private ChartGrid grid;

        private void Open()
        {
            BaseApplication app;
            wrapper = charts.OpenChart(out app, out feed);
            chart = (ChartPanel)wrapper.GetProChart();
            grid = (ChartGrid)chart.ViewStates[0];
            chart.BarWidth = 12;
            ChartMouseTests.Click(chart, 0, 1.2);
        }

        public void Dispose()
        {
            if (wrapper != null)
                wrapper.Dispose();
        }

        /// <summary>Painted in magenta within 2 px of bar x (fractional) at price y.</summary>
        private bool Painted(Bitmap bmp, double x, double y)
        {
            int cx = chart.XOf(0) + (int)Math.Round(x * (chart.XOf(1) - chart.XOf(0))), cy = grid.YOf(y);
            for (int i = cx - 2; i <= cx + 2; i++)
                for (int j = cy - 2; j <= cy + 2; j++)
                    if (i >= 0 && j >= 0 && i < bmp.Width && j < bmp.Height && bmp.GetPixel(i, j).ToArgb() == Color.Magenta.ToArgb())
                        return true;
            return false;
        }

        [Theory]
        // A zone line 13 bars after the point, far from its price.
        [InlineData("chart.tools.FibTz", new double[] { 10, 1.22 }, 23, 1.205)]
        // The parallel through the upper handle point, past it.
        [InlineData("chart.tools.AndrewPitchfork", new double[] { 10, 1.22, 20, 1.24, 20, 1.2 }, 40, 1.24)]
        // The 161.8 % line of a channel 0.01 wide above the base line.
        [InlineData("chart.tools.FibPhiChannel", new double[] { 10, 1.21, 40, 1.21, 20, 1.22 }, 30, 1.2262)]
        // Half a turn from the start point, phi squared as far from the centre.
        [InlineData("chart.tools.FibSpiral", new double[] { 25, 1.22, 27, 1.22, 27, 1.23 }, 25 - 2 * 2.618, 1.22)]
        public void FibonacciFigureIsDrawnFromItsPoints(string tool, double[] at, double x, double y)
        {
            Open();
            wrapper.addLinesTool(tool);
            ChartElements.ChartDrawingObject obj = (ChartElements.ChartDrawingObject)chart.GetDrawingObjects()[chart.GetDrawingObjects().Count - 1];
            obj.color2 = Color.Magenta.ToArgb();
            for (int i = 0; i < obj.points.Length; i++)
            {
                obj.points[i][0] = chart.GetMarketData()[0][(int)at[2 * i]];
                obj.points[i][1] = at[2 * i + 1];
            }
            using (Bitmap bmp = new Bitmap(800, 500))
            {
                chart.DrawToBitmap(bmp, new Rectangle(0, 0, 800, 500));
                Assert.True(Painted(bmp, x, y));
            }
        }
    }

    /// <summary>A key pressed on the terminal's chart acts once.</summary>
    public class ChartKeysTests : IClassFixture<ChartKeysTests.Terminal>
    {
        public class Probe : ProTrader.Tests.Screens.TerminalScreensTests.Probe
        {
            /// <summary>The chart's bar width before and after one + key on the chart of a chart panel.</summary>
            public string ZoomInKey()
            {
                com.bravoro.zendetro.controls.panels.ChartPanel panel = (com.bravoro.zendetro.controls.panels.ChartPanel)com.bravoro.zendetro.controls.panels.TradePanel.TradePanelInstance.addChart("EUR/USD", true, true);
                ChartPanel chart = (ChartPanel)((ChartWrapper)panel.GraphObjectsController).GetProChart();
                Until(() => chart.HasData());
                chart.Focus();
                int before = chart.BarWidth;
                ChartMouseTests.Raise(chart, "WndProc", System.Windows.Forms.Message.Create(chart.Handle, 0x0100, new IntPtr((int)Keys.Add), IntPtr.Zero));
                return before + " " + chart.BarWidth;
            }
        }

        public class Terminal : ProTrader.Tests.Screens.TerminalScreensTests.Terminal
        {
            public Terminal() : base(typeof(Probe))
            {
            }
        }

        readonly Probe probe;

        public ChartKeysTests(Terminal terminal)
        {
            probe = (Probe)terminal.Probe;
        }

        [Fact]
        public void KeyOnTheChartZoomsOneStep()
        {
            Assert.Equal("6 8", probe.ZoomInKey());
        }
    }
}
