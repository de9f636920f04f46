/*
 * Opens a chart of 50 one-minute EUR/USD bars through ChartTests.OpenChart and narrows its bars so
 * the view holds fewer than that. It then drives the chart's wrapper the way the user would:
 * comparing a symbol picked in the instruments lookup, dragging the range overview, pressing arrow
 * keys, connecting lines and turning the wheel. Every test calls Open first, or OpenWithGbpUsd,
 * which adds an FX instrument through the same feed. Results are read from the grid's last visible
 * bar and price scale, the chart's symbols or its drawing objects, and Dispose releases the
 * wrapper after each test.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using com.bravoro.zendetro;
using com.bravoro.zendetro.chart;
using com.bravoro.zendetro.gui.element;
using com.bravoro.zendetro.message;
using Xunit;

namespace ProTrader.Tests.Chart
{
    /// <summary>The chart's view: a compared symbol from the lookup, the range overview, the arrow keys and the wheel.</summary>
    [Collection("VendorServices")]
    public class ChartViewTests : IDisposable
    {
        /// <summary>
        /// Its OpenChart builds the chart and hands back the application and the feed; xUnit
        /// creates a new instance of this class for each test, so each test gets its own helper and
        /// its own chart.
        /// </summary>
        private readonly ChartTests charts = new ChartTests();
        /// <summary>
        /// The listener OpenChart hands back; messages given to it reach the chart's cache, as the
        /// lookup tests rely on for GBP/USD.
        /// </summary>
        private IMessageListener feed;
        /// <summary>
        /// The chart panel inside the wrapper, cast from GetProChart so its view states, bar width,
        /// scroller and drawing objects can be reached.
        /// </summary>
        private ChartPanel chart;
        /// <summary>
        /// The chart's first view state, the price window whose last bar and price scale the tests
        /// read.
        /// </summary>
        private ChartGrid grid;
        /// <summary>
        /// Set only by Open, so it stays null when a test fails before opening, which Dispose
        /// allows for.
        /// </summary>
        private ChartWrapper wrapper;

        /// <summary>The chart on EUR/USD with fewer bars in view than it holds, painted once (the view keeps to the newest bar, 49).</summary>
        private void Open()
        {
            BaseApplication app;
            wrapper = charts.OpenChart(out app, out feed);
            chart = (ChartPanel)wrapper.GetProChart();
            grid = (ChartGrid)chart.ViewStates[0];
            // At 20 per bar fewer than the 50 bars fit, so the view can move back from its newest
            // bar.
            chart.BarWidth = 20;
            // A click at bar 0, price 1.2 paints the chart once, after which the grid knows which
            // bars are in view.
            ChartMouseTests.Click(chart, 0, 1.2);
            Assert.Equal(49, grid.GetLastBar());
        }

        /// <summary>The chart opened, and GBP/USD (described "Emulated") of type FX sent by its feed, for the lookup.</summary>
        private void OpenWithGbpUsd()
        {
            Open();
            InstrumentTypeMessage fx = new InstrumentTypeMessage();
            // Type id 1 ties the GBP/USD instrument below to this FX type.
            fx.TypeId = 1;
            fx.TypeName = "FX";
            feed.newMessage(fx);
            InstrumentMessage gbp = new InstrumentMessage();
            gbp.Name = "GBP/USD";
            gbp.TypeId = 1;
            gbp.Descr = "Emulated";
            feed.newMessage(gbp);
            ProTrader.Tests.Screens.Branding.Load();
        }

        public void Dispose()
        {
            // Covers tests that failed before Open assigned the wrapper.
            if (wrapper != null)
                wrapper.Dispose();
        }

        [Fact]
        public void SymbolComparedFromTheLookupJoinsTheChartWhichKeepsItsOwn()
        {
            OpenWithGbpUsd();
            InstrumentsLookup lookup = new InstrumentsLookup();
            // Set before Populate, so the filled tree has GBP/USD selected and SelectedItem
            // returns it.
            lookup.NeedToSelect = "GBP/USD";
            lookup.Populate();

            // The compared symbol is added beside the chart's own, which must stay EUR/USD.
            wrapper.AddMultiSymbol(lookup.SelectedItem, false);
            Assert.NotNull(chart.getMultiSymbolBy("GBP/USD"));
            Assert.Equal("EUR/USD", chart.Symbol);
            lookup.Dispose();
        }

        [Fact]
        public void SymbolDraggedFromTheLookupIsTheInstrumentNotItsCaption()
        {
            OpenWithGbpUsd();
            InstrumentsLookup lookup = new InstrumentsLookup();
            // Unlike the previous test, the lookup gets a window handle before it is filled.
            lookup.CreateControl();
            lookup.NeedToSelect = "GBP/USD";
            lookup.Populate();

            // The node reads "GBP/USD (Emulated)"; the drag hands over the instrument's own name.
            Assert.Equal(new[] { "GBP/USD" }, lookup.getSelectedSymbols().ToArray());
            lookup.Dispose();
        }

        [Fact]
        public void DraggingTheRangeOverviewMovesTheViewByTheDraggedBars()
        {
            Open();
            // The overview is a RangeSelector kept in the wrapper's private chartState field, read
            // by reflection.
            Control overview = (Control)typeof(ChartWrapper).GetField("chartState", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(wrapper);
            // 500 px over 50 points gives 10 px per point, the scale the drag below relies on.
            overview.SetBounds(0, 0, 500, 40);
            // The chart hands the overview its data at the end of the load, on the loading thread.
            for (int i = 0; i < 100 && typeof(RangeSelector).GetField("data", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(overview) == null; i++)
                System.Threading.Thread.Sleep(50);
            // Paints the overview once off screen, as a shown window would be painted before the
            // user drags it.
            using (Bitmap bmp = new Bitmap(500, 40))
                overview.DrawToBitmap(bmp, new Rectangle(0, 0, 500, 40));
            // 10 points of the 50 to the left, from a point inside the visible part.
            ChartMouseTests.Raise(overview, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 450, 20, 0));
            // From x 450 to x 350 is 100 px, 10 points at 10 px each, so the last bar in view
            // moves from 49 to 39.
            ChartMouseTests.Raise(overview, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, 350, 20, 0));
            ChartMouseTests.Raise(overview, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 350, 20, 0));
            Assert.Equal(39, grid.GetLastBar());
        }

        [Fact]
        public void LeftAndRightKeysStepOneBarFromTheView()
        {
            Open();
            // Left moves the view one bar back, from 49 to 48; Right then returns it to the newest
            // bar.
            wrapper.keyDowned(chart, new KeyEventArgs(Keys.Left));
            Assert.Equal(48, grid.GetLastBar());
            wrapper.keyDowned(chart, new KeyEventArgs(Keys.Right));
            Assert.Equal(49, grid.GetLastBar());
        }

        [Fact]
        public void ScriptReadsThePriceScaleOfTheWindow()
        {
            Open();
            com.bravoro.zendetro.util.IGraphObjectProvider provider = wrapper;
            // Window 0 is the main price window; the script's maximum and minimum must be the
            // grid's own scale.
            Assert.Equal(grid.GetMaxValue(), provider.WindowPriceMax(0));
            Assert.Equal(grid.GetMinValue(), provider.WindowPriceMin(0));
            Assert.InRange(provider.WindowPriceMax(0), 1.25, 1.3);
            Assert.InRange(provider.WindowPriceMin(0), 1.1, 1.249);
        }

        [Fact]
        public void ConnectedLineJoinsTheClosesOfItsTwoBars()
        {
            Open();
            int count = chart.GetDrawingObjects().Count;
            // Bars 5 and 45 lie 5 and 45 minutes after ChartTests.Start; the new line is appended,
            // so it sits at the old count.
            wrapper.ConnectLine(5, 45, Color.Red, 0, false);
            global::Indicators.TrendLine line = Assert.IsType<global::Indicators.TrendLine>(chart.GetDrawingObjects()[count]);
            Assert.Equal(ChartTests.Start.AddMinutes(5).Ticks, line.points[0][0]);
            Assert.Equal(1.205, line.points[0][1], 3);
            Assert.Equal(ChartTests.Start.AddMinutes(45).Ticks, line.points[1][0]);
            Assert.Equal(1.245, line.points[1][1], 3);
        }

        [Fact]
        public void LineConnectedWithSaveKeepsTheViewsFractionalTopPrice()
        {
            Open();
            int first = chart.Scroller.Value;
            double top = grid.GetMaxValue();
            int count = chart.GetDrawingObjects().Count;
            // With save on, the line is still added once, and the view must neither scroll nor
            // rescale: the first bar and the top price, which may be fractional, stay as they
            // were.
            wrapper.ConnectLine(5, 45, Color.Red, 0, true);
            Assert.Equal(count + 1, chart.GetDrawingObjects().Count);
            Assert.Equal(first, chart.Scroller.Value);
            Assert.Equal(top, grid.GetMaxValue());
        }

        [Fact]
        public void WheelScrollsWithAJustPlacedToolSelected()
        {
            Open();
            // Picks the line tool; the two clicks at bars 10 and 40 place a line and leave it
            // selected.
            wrapper.addLinesTool("chart.tools.Line");
            ChartMouseTests.Click(chart, 10, 1.21);
            ChartMouseTests.Click(chart, 40, 1.24);
            // A mouse-wheel message (0x020A) carrying a delta of 120, one notch, in the high word
            // of wParam, delivered to the wrapper's protected WndProc by reflection.
            ChartMouseTests.Raise(wrapper, "WndProc", System.Windows.Forms.Message.Create(IntPtr.Zero, 0x020A, new IntPtr(120 << 16), IntPtr.Zero));
            // A click at bar 0 repaints the view as in Open, so the grid reports the scrolled
            // range: one notch moves the last bar from 49 to 39.
            ChartMouseTests.Click(chart, 0, 1.2);
            Assert.Equal(39, grid.GetLastBar());
        }
    }
}
