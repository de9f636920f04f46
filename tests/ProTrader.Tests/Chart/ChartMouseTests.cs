/*
 * Exercises the chart through its protected input handlers, without real window messages. Each
 * test opens a chart through ChartTests, which also returns the quote feed. Raise finds a
 * non-public handler by walking up the type hierarchy. Click paints the panel once, then sends a
 * press and a release at the point of a bar and price. Item searches a menu tree by text. With
 * these, the tests place, drag, save, restore and delete a trend line, attach an alert to a
 * horizontal line and feed quotes until it fires, and scroll the view back.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using com.bravoro.zendetro;
using com.bravoro.zendetro.chart;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.util;
using Xunit;

namespace ProTrader.Tests.Chart
{
    /// <summary>The chart's own menu, tools placed with the mouse, a chart alert on a placed line and scrolling back.</summary>
    [Collection("VendorServices")]
    public class ChartMouseTests
    {
        /// <summary>
        /// xUnit makes a new class instance for each test, so each test gets its own ChartTests,
        /// context and messages.
        /// </summary>
        private readonly ChartTests charts = new ChartTests();
        /// <summary>
        /// Set by Open; the alert test sends its quotes through it.
        /// </summary>
        private IMessageListener feed;

        private ChartWrapper Open()
        {
            BaseApplication app;
            return charts.OpenChart(out app, out feed);
        }

        /// <summary>Calls a protected handler of the control (OnMouseDown, OnKeyDown, OnOpening, WndProc...).</summary>
        internal static void Raise(object control, string method, object args)
        {
            Type t = control.GetType();
            MethodInfo m = null;
            // DeclaredOnly limits each lookup to one class, so the loop climbs BaseType until some
            // class declares the method, framework bases included. If none does, m stays null and
            // Invoke throws.
            for (; m == null && t != null; t = t.BaseType)
                m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            m.Invoke(control, new object[] { args });
        }

        /// <summary>A left click at the screen point of bar i and price p of the main window (painted first, so the scale is set).</summary>
        internal static void Click(ChartPanel chart, int bar, double price)
        {
            // The bitmap is thrown away at once; only the paint pass it causes is needed.
            using (Bitmap bmp = new Bitmap(800, 500))
                chart.DrawToBitmap(bmp, new Rectangle(0, 0, 800, 500));
            ChartGrid grid = (ChartGrid)chart.ViewStates[0];
            // The bar gives x through the panel's XOf and the price gives y through the first view
            // state's YOf, so the click lands on that bar and price at any scale.
            MouseEventArgs e = new MouseEventArgs(MouseButtons.Left, 1, chart.XOf(bar), grid.YOf(price), 0);
            Raise(chart, "OnMouseDown", e);
            Raise(chart, "OnMouseUp", e);
        }

        private static ToolStripMenuItem Item(ToolStripItemCollection items, string text)
        {
            // Depth-first: each menu item's own text is checked before its submenu, and items that
            // are not menu items, such as separators, are skipped. The first match is returned, or
            // null if there is none.
            foreach (ToolStripItem i in items)
            {
                ToolStripMenuItem mi = i as ToolStripMenuItem;
                if (mi == null)
                    continue;
                if (mi.Text == text)
                    return mi;
                ToolStripMenuItem found = Item(mi.DropDownItems, text);
                if (found != null)
                    return found;
            }
            return null;
        }

        [Fact]
        public void RightClickMenuOpensWithTheChartsEntries()
        {
            ChartWrapper wrapper = Open();
            ContextMenuStrip menu = (ContextMenuStrip)wrapper.getPopupMenu();
            CancelEventArgs e = new CancelEventArgs();
            // OnOpening is raised directly; a handler may set Cancel to keep the menu closed, so
            // false means it would open.
            Raise(menu, "OnOpening", e);
            Assert.False(e.Cancel);
            Assert.NotNull(Item(menu.Items, Resources.getResource("popup.export_metastock")));
            Assert.NotNull(Item(menu.Items, Resources.getResource("Indicator Lookup")));
        }

        [Fact]
        public void TrendLineFromTwoClicksIsMovedSavedAndDeleted()
        {
            ChartWrapper wrapper = Open();
            ChartPanel chart = (ChartPanel)wrapper.GetProChart();
            // With the line tool armed, the next two clicks give the start point (bar 10, 1.21)
            // and the end point (bar 40, 1.24).
            wrapper.addLinesTool("chart.tools.Line");
            Click(chart, 10, 1.21);
            Click(chart, 40, 1.24);
            // The new line is the last drawing object.
            global::Indicators.TrendLine line = Assert.IsType<global::Indicators.TrendLine>(chart.GetDrawingObjects()[chart.GetDrawingObjects().Count - 1]);
            Assert.Equal(ChartTests.Start.AddMinutes(10).Ticks, line.points[0][0]);
            // The price is checked to 2 decimals, since a click at a pixel maps back to the price
            // only approximately.
            Assert.Equal(1.21, line.points[0][1], 2);
            Assert.Equal(ChartTests.Start.AddMinutes(40).Ticks, line.points[1][0]);

            // The second point is dragged from bar 40 to bar 45.
            Click(chart, 40, line.points[1][1]);
            ChartGrid grid = (ChartGrid)chart.ViewStates[0];
            // The press at bar 40 is on the line's own end price. The move goes to bar 45, and the
            // release reuses the press args, yet the point stays at bar 45.
            MouseEventArgs down = new MouseEventArgs(MouseButtons.Left, 1, chart.XOf(40), grid.YOf(line.points[1][1]), 0);
            Raise(chart, "OnMouseDown", down);
            Raise(chart, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, chart.XOf(45), grid.YOf(1.245), 0));
            Raise(chart, "OnMouseUp", down);
            Assert.Equal(ChartTests.Start.AddMinutes(45).Ticks, line.points[1][0]);

            // The saved layout brings the placed points back.
            System.Xml.XmlElement saved = chart.createWindows();
            chart.GetDrawingObjects().Clear();
            chart.chartWindowsSettings(saved, false);
            global::Indicators.TrendLine restored = Assert.IsType<global::Indicators.TrendLine>(chart.GetDrawingObjects()[chart.GetDrawingObjects().Count - 1]);
            Assert.Equal(ChartTests.Start.AddMinutes(45).Ticks, restored.points[1][0]);

            int count = chart.GetDrawingObjects().Count;
            // A click on the first point selects the line, so Delete removes exactly one object.
            Click(chart, 10, restored.points[0][1]);
            Raise(chart, "OnKeyDown", new KeyEventArgs(Keys.Delete));
            Assert.Equal(count - 1, chart.GetDrawingObjects().Count);
        }

        [Fact]
        public void NewAlertFromTheMenuOnAPlacedLineFiresWhenThePriceCrossesIt()
        {
            ChartWrapper wrapper = Open();
            ChartPanel chart = (ChartPanel)wrapper.GetProChart();
            // The menu's alert entry puts the wrapper in alert-edit mode; the horizontal line
            // placed next, at bar 45 and 1.245, becomes the condition's second object.
            Item(((ContextMenuStrip)wrapper.getPopupMenu()).Items, Resources.getResource("chart.alert.title")).PerformClick();
            Assert.True(wrapper.EditChartAlertMode);
            wrapper.addLinesTool("chart.tools.horizontal");
            Click(chart, 45, 1.245);
            Click(chart, 45, 1.245);
            ChartAlert alert = wrapper.chartAlertControl.Alert;
            object line = chart.GetDrawingObjects()[chart.GetDrawingObjects().Count - 1];
            Assert.Same(line, alert.ConditionsList[0].Conditions[0].Object2.Object);
            MessageChartAlertAction action = new MessageChartAlertAction();
            action.Message = "crossed";
            alert.AddAction(action);
            // OK stores the alert with its "crossed" message action.
            wrapper.chartAlertControl.okButton_Click(wrapper, EventArgs.Empty);

            DateTime t = ChartTests.Start.AddMinutes(49);
            // Each Quote waits for its own condition. First, bar 49 closes at 1.24. Next, at
            // 1.241, the condition's LastState must reach 0, both prices below the line. Only the
            // third quote, 1.25, crosses 1.245.
            ChartTests.Quote(feed, t.AddSeconds(10), 1.24f, () => Math.Abs(wrapper.CashItem.GetClose(49) - 1.24) < 1e-4);
            ChartTests.Quote(feed, t.AddSeconds(20), 1.241f, () => alert.ConditionsList[0].Conditions[0].LastState == 0);
            Assert.Empty(charts.context.Messages);
            ChartTests.Quote(feed, t.AddSeconds(30), 1.25f, () => charts.context.Messages.Count > 0);
            Assert.Equal("crossed", Assert.Single(charts.context.Messages));
        }

        [Fact]
        public void WheelAndRangeOverviewMoveTheViewBackThroughHistory()
        {
            ChartWrapper wrapper = Open();
            ChartPanel chart = (ChartPanel)wrapper.GetProChart();
            ChartGrid grid = (ChartGrid)chart.ViewStates[0];
            // The click's paint brings the view up to date; the last visible bar starts at 49.
            Click(chart, 0, 1.2);
            Assert.Equal(49, grid.GetLastBar());

            // 120 << 16 puts 120 in the high 16 bits of wParam. One such message sent to the
            // wrapper moves the last visible bar back by 10, from 49 to 39.
            System.Windows.Forms.Message wheelUp = System.Windows.Forms.Message.Create(IntPtr.Zero, 0x020A, new IntPtr(120 << 16), IntPtr.Zero);
            Raise(wrapper, "WndProc", wheelUp);
            Click(chart, 0, 1.2);
            Assert.Equal(39, grid.GetLastBar());

            // With MAX_RANGE lowered to 20, the next click's paint leaves bar 20 as the last bar.
            chart.MAX_RANGE = 20;
            Click(chart, 0, 1.2);
            Assert.Equal(20, grid.GetLastBar());
        }
    }
}
