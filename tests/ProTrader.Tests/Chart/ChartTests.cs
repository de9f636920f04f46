/*
 * Builds a chart on an in-test feed and checks what it holds and does: cached bars and live
 * quotes, line tools, alerts firing on quotes, script indicators, compared symbols, routes per
 * series, a custom period dialog and order alert actions saved as XML. OpenChart loads the vendors
 * from a copy of the test assembly, connects to COREFEED, announces the symbol and opens a
 * ChartWrapper whose history requests go to ChartApp, which records each one and answers with
 * BarHistory's fifty bars. Quote pushes one quote into the feed and polls until a condition holds.
 * Alert messages reach TestPanelContext, which OpenChart stores in the context field, so a test
 * must open its chart before reading context.Messages.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using com.bravoro.zendetro;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.cash;
using com.bravoro.zendetro.cash.indicators;
using com.bravoro.zendetro.chart;
using com.bravoro.zendetro.commons.connection;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.util;
using PTLRuntime;
using Xunit;

namespace ProTrader.Tests.Chart
{
    /// <summary>
    /// A chart (ChartWrapper) on a symbol of the in-test feed (Vendor.VendorServices of the Core
    /// tests): the bars come through the core's cache from the in-test history stream below, live
    /// quotes from the feed.
    /// </summary>
    [Collection("VendorServices")]
    public class ChartTests
    {
        /// <summary>
        /// The chart's symbol, also the symbol of every quote sent through Quote.
        /// </summary>
        private const string Symbol = "EUR/USD";
        /// <summary>
        /// Open time of bar 0; quotes are timed against it, so one at Start plus 49 minutes lands
        /// in bar 49, the last cached bar.
        /// </summary>
        internal static readonly DateTime Start = new DateTime(2026, 12, 11, 10, 0, 0);

        /// <summary>The application with its history requests answered by the in-test stream.</summary>
        private class ChartApp : BaseApplication
        {
            /// <summary>
            /// Answers every reload; BarHistory ignores symbol, count and start, so each request
            /// gets the same fifty bars.
            /// </summary>
            public readonly IHistoryStream History = new BarHistory();
            /// <summary>"symbol period route" of each history request.</summary>
            public readonly System.Collections.Generic.List<string> Requests = new System.Collections.Generic.List<string>();

            /// <summary>
            /// Runs for each history request of the cache; the ref parameters are its results, with
            /// data taken from History, local time off and the server offset zero.
            /// </summary>
            protected override void FMultiCache_OnReload(IQuoteListenerController quoteController, string symbol, int period, int itemType, int count, long from, ref ArrayList data, ref bool showLocalTime, ref int serverOffset, ReloadHistoryParams historyParams)
            {
                // Requests may be added while a test reads the list, so both sides lock it.
                lock (Requests) Requests.Add(symbol + " " + period + " " + historyParams.route);
                data = History.GetHistory(symbol, itemType, period, count, from, historyParams);
                showLocalTime = false;
                serverOffset = 0;
            }
        }

        /// <summary>50 one-minute bars from Start, rising by 0.001 a bar (close 1.2 + 0.001 i).</summary>
        private class BarHistory : Vendor.CoreFeedStream, IHistoryStream
        {
            /// <summary>
            /// Hides the base method with new, and because the class lists IHistoryStream again,
            /// calls through the interface land here rather than in the base stream.
            /// </summary>
            public new ArrayList GetHistory(string symbol, int historyType, int period, int count, long from, ReloadHistoryParams historyParams)
            {
                ArrayList bars = new ArrayList();
                for (int i = 0; i < 50; i++)
                {
                    // Close of bar i; for i = 49 it is 1.249, the last close the tests read back.
                    double c = 1.2 + 0.001 * i;
                    // The third value is the close that GetClose returns; the period argument is
                    // passed on unchanged.
                    bars.Add(new BaseInterval(new double[] { Start.AddMinutes(i).Ticks, c - 0.0005, c, c + 0.001, c - 0.001, 10 }, period, 0));
                }
                return bars;
            }
        }

        /// <summary>
        /// Replaced by each OpenChart call, so it always belongs to the chart opened last by this
        /// instance.
        /// </summary>
        internal TestPanelContext context;

        /// <summary>
        /// Loads the vendors, connects, announces the symbol and opens the chart; it returns once
        /// the cached item exists, having waited up to 5 s for all fifty bars.
        /// </summary>
        internal ChartWrapper OpenChart(out BaseApplication app, out IMessageListener feed)
        {
            // A new folder on every call, so the copied assembly never clashes with a copy made by
            // an earlier call.
            string dir = Path.Combine(Path.GetTempPath(), "protrader-chart-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            File.Copy(typeof(ChartTests).Assembly.Location, Path.Combine(dir, "ChartFeedVendor.dll"));
            VendorServices.LoadVendors(dir);
            app = new ChartApp();
            app.InitMultiAppBase();
            Connection conn = new Connection();
            conn.Name = conn.OrdersVendor = conn.QuotesVendor = conn.HistoryVendor = "COREFEED";
            conn.ShowOrders = false;
            app.ConnectionList.Add(conn);
            app.ConnectionList.ActiveConnection.Add(conn);
            // StartConnect must return null before the quote stream is read from the connection.
            Assert.Null(app.ConnectionList.StartConnect("COREFEED", false));
            feed = (IMessageListener)conn.QuoteStream;
            // The instrument is announced to the feed before the chart asks for its bars.
            InstrumentMessage im = new InstrumentMessage();
            im.Name = Symbol;
            feed.newMessage(im);
            app.MultiDataCache.DCache.RuleSet.addRule("FUNCTION_BUILDER", "1", true);
            // A new chart then asks for minute bars, which matches the one-minute spacing of
            // BarHistory's bar times.
            app.Settings.DefaultChartPeriod = Periods.MIN;

            // The context is kept in the field so the alert tests can read the messages it
            // collects.
            ChartWrapper wrapper = new ChartWrapper(Symbol, app.MultiDataCache, context = new TestPanelContext(app.Settings));
            wrapper.SetBounds(0, 0, 800, 500);
            // The load may end on the loader's thread before ReloadHistory has kept its request (ReloadWaiter),
            // which LoadHistoryCallback would then pass over as superseded: it waits for the request first
            // (the panel passes loads on through the main window's thread, after ReloadHistory).
            app.MultiDataCache.AfterLoad += (cache, item) =>
            {
                // Waits in steps of 10 ms, at most 200 steps (2 s), while no request is kept or a
                // different request for the same symbol is; an item of another symbol, such as a
                // compared one, passes at once.
                for (int i = 0; i < 200 && (wrapper.ReloadWaiter == null || (wrapper.ReloadWaiter != item && wrapper.ReloadWaiter.Symbol == item.Symbol)); i++)
                    Thread.Sleep(10);
                // Hands the loaded item to the chart, as the panel does on the main window's
                // thread.
                wrapper.LoadHistoryCallback(item, new LoadedItemArgs(item));
            };
            // OnLoad comes before the symbol is set; the loop below covers the load that follows.
            wrapper.OnLoad();
            wrapper.Symbol = Symbol;
            // At most 100 waits of 50 ms (5 s); with fewer bars the NotNull check can still pass,
            // and the count assertions of the tests catch it.
            for (int i = 0; i < 100 && (wrapper.CashItem == null || wrapper.CashItem.Count < 50); i++)
                Thread.Sleep(50);
            Assert.NotNull(wrapper.CashItem);
            return wrapper;
        }

        /// <summary>A quote from the feed; waits (up to 5 s) until the condition holds.</summary>
        internal static void Quote(IMessageListener feed, DateTime time, float bid, Func<bool> done)
        {
            // The ask is always 0.0002 above the bid; the date decides which bar the quote lands
            // in.
            Quote1Message q = new Quote1Message(Symbol);
            q.Bid = bid;
            q.Ask = bid + 0.0002f;
            q.Date = time;
            feed.newMessage(q);
            // Returns quietly after 5 s even if the condition never held, leaving the failure to
            // the caller's assertions.
            for (int i = 0; i < 100 && !done(); i++)
                Thread.Sleep(50);
        }

        /// <summary>
        /// The quote at 49:30 falls inside bar 49, so the count stays 50 while 1.3, above the bar's
        /// earlier prices, becomes both its close and its high.
        /// </summary>
        [Fact]
        public void ChartHoldsTheCachedBarsAndAQuoteUpdatesTheLastBar()
        {
            BaseApplication app;
            IMessageListener feed;
            ChartWrapper wrapper = OpenChart(out app, out feed);
            CashItem bars = wrapper.CashItem;
            Assert.Equal(50, bars.Count);
            Assert.Equal(Start.Ticks, bars.GetOpenTime(0));
            Assert.Equal(1.249, bars.GetClose(49), 6);
            ChartPanel chart = (ChartPanel)wrapper.GetProChart();
            // Row 2 of the chart's market data carries the same closes as the cached item.
            Assert.Equal(1.249, chart.GetMarketData()[2][49], 6);

            Quote(feed, Start.AddMinutes(49).AddSeconds(30), 1.3f, () => Math.Abs(bars.GetClose(49) - 1.3) < 1e-4);

            Assert.Equal(50, bars.Count);
            Assert.Equal(1.3, bars.GetClose(49), 4);
            Assert.Equal(1.3, bars.GetHigh(49), 4);
        }

        [Fact]
        public void LineToolByNameAndAlertConditionFiringOnAQuote()
        {
            BaseApplication app;
            IMessageListener feed;
            ChartWrapper wrapper = OpenChart(out app, out feed);
            // Condition "more than" between the price series and a horizontal line at 1.26.
            ChartAlertCondition condition = MessageAlert(wrapper, HorizontalLine(wrapper, 1.26), ChartAlertConditionType.More, "above 1.26");
            // A second, empty list does not hold.
            condition.alert.ConditionsList.Add(new ChartAlertConditionList(condition.alert));

            // Two quotes at 1.25: the first waits until the close has moved, the second until the
            // condition has been evaluated below the line, state 0, with no message yet.
            Quote(feed, Start.AddMinutes(49).AddSeconds(10), 1.25f, () => Math.Abs(wrapper.CashItem.GetClose(49) - 1.25) < 1e-4);
            Quote(feed, Start.AddMinutes(49).AddSeconds(20), 1.25f, () => condition.LastState == 0);
            Assert.Equal(0, condition.LastState);
            Assert.Empty(context.Messages);
            // 1.27 is above 1.26, so the state turns to 1 and exactly one message is shown despite
            // the empty second list.
            Quote(feed, Start.AddMinutes(49).AddSeconds(30), 1.27f, () => context.Messages.Count > 0);
            Assert.Equal(1, condition.LastState);
            Assert.Equal("above 1.26", Assert.Single(context.Messages));
        }

        [Fact]
        public void CrossAboveAlertFiresWhenThePriceRisesThroughALineAndCrossBeloveWhenItFalls()
        {
            BaseApplication app;
            IMessageListener feed;
            ChartWrapper wrapper = OpenChart(out app, out feed);
            // One line at 1.245 carries both a cross-above and a cross-below alert.
            MarkerPresets.AlertLine line = HorizontalLine(wrapper, 1.245);
            ChartAlertCondition above = MessageAlert(wrapper, line, ChartAlertConditionType.CrossAbove, "up");
            MessageAlert(wrapper, line, ChartAlertConditionType.CrossBelove, "down");

            DateTime t = Start.AddMinutes(49);
            // 1.24 and then 1.241 both stay below 1.245, so neither alert fires.
            Quote(feed, t.AddSeconds(10), 1.24f, () => Math.Abs(wrapper.CashItem.GetClose(49) - 1.24) < 1e-4);
            Quote(feed, t.AddSeconds(20), 1.241f, () => above.LastState == 0);
            Assert.Empty(context.Messages);
            // 1.25 crosses upward: only "up" is shown; falling back to 1.24 then appends "down",
            // keeping the order.
            Quote(feed, t.AddSeconds(30), 1.25f, () => context.Messages.Count > 0);
            Assert.Equal("up", Assert.Single(context.Messages));
            Quote(feed, t.AddSeconds(40), 1.24f, () => context.Messages.Count > 1);
            Assert.Equal(new[] { "up", "down" }, context.Messages);
        }

        /// <summary>A horizontal line drawn with the chart's line tool at the given price.</summary>
        private static MarkerPresets.AlertLine HorizontalLine(ChartWrapper wrapper, double price)
        {
            ChartPanel chart = (ChartPanel)wrapper.GetProChart();
            // The tool adds its object at the end of the chart's drawing objects, which is where
            // the next line picks it up.
            wrapper.addLinesTool("chart.tools.horizontal");
            MarkerPresets.AlertLine line = Assert.IsType<MarkerPresets.AlertLine>(chart.GetDrawingObjects()[chart.GetDrawingObjects().Count - 1]);
            // Anchors the line's only point at bar 0's time and at the given price.
            line.points[0][0] = Start.Ticks;
            line.points[0][1] = price;
            return line;
        }

        /// <summary>An enabled alert with a message action: the chart's price stands to the line in the given way.</summary>
        private static ChartAlertCondition MessageAlert(ChartWrapper wrapper, object line, ChartAlertConditionType type, string message)
        {
            ChartAlert alert = wrapper.chartAlertManager.CreateDefaultAlert();
            // The default alert comes with one condition list holding one condition, which is
            // configured here.
            ChartAlertCondition condition = alert.ConditionsList[0].Conditions[0];
            condition.ConditionType = type;
            // Object1 is the chart's price series and Object2 the line, so the condition compares
            // price with line.
            condition.Object1.SetObject(new AlertObjectDrop(wrapper.CashItem));
            condition.Object2.SetObject(new AlertObjectDrop(line));
            MessageChartAlertAction action = new MessageChartAlertAction();
            action.Message = message;
            alert.AddAction(action);
            // Alerts are evaluated on quotes only once enabled.
            alert.Enabled = true;
            return condition;
        }

        /// <summary>The compiled script of the indicator tests (line 0 = Close * 2), in a window of its own.</summary>
        internal static PTLIndicator Script()
        {
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            // The module text is a private static field of the indicator tests, read by
            // reflection.
            doc.LoadXml((string)typeof(Indicators.ScriptIndicatorTests).GetField("Module", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null));
            Processor proc = new PTLIndicator();
            // CreateFromXml fills proc through its ref parameter; the cast below needs it to still
            // be a PTLIndicator.
            Processor.CreateFromXml("Dbl.xml", doc, ref proc);
            PTLIndicator script = (PTLIndicator)proc;
            script.LinesCount = 1;
            script.SeparateWindow = true;
            return script;
        }

        [Fact]
        public void ScriptIndicatorAddedToTheChartIsPainted()
        {
            BaseApplication app;
            IMessageListener feed;
            ChartWrapper wrapper = OpenChart(out app, out feed);
            PTLIndicator script = Script();
            script.LineColors[0] = Color.Magenta.ToArgb();

            Assert.True(wrapper.AddScript(script, Symbol));
            Assert.Equal(2.498, script.Data[0][49], 6);
            // More than 50 magenta pixels show that the script's line was painted.
            Assert.True(Pixels((ChartPanel)wrapper.GetProChart(), Color.Magenta) > 50);
        }

        /// <summary>The number of pixels of the colour in the painted chart.</summary>
        internal static int Pixels(ChartPanel chart, Color color)
        {
            int n = 0;
            using (Bitmap bmp = new Bitmap(800, 500))
            {
                // Paints the whole 800 by 500 area that OpenChart gave the chart.
                chart.DrawToBitmap(bmp, new Rectangle(0, 0, 800, 500));
                for (int x = 0; x < 800; x++)
                    for (int y = 0; y < 500; y++)
                        if (bmp.GetPixel(x, y).ToArgb() == color.ToArgb())
                            n++;
            }
            return n;
        }

        [Fact]
        public void ComparedSymbolJoinsTheChartAndIsPainted()
        {
            BaseApplication app;
            IMessageListener feed;
            ChartWrapper wrapper = OpenChart(out app, out feed);
            ChartPanel chart = (ChartPanel)wrapper.GetProChart();

            wrapper.AddMultiSymbol("GBP/USD", false);
            ChartData compared = chart.getMultiSymbolBy("GBP/USD");
            Assert.NotNull(compared);
            // Waits up to 5 s for the compared symbol's own fifty bars before painting.
            for (int i = 0; i < 100 && compared.CurrentItem.Count < 50; i++)
                Thread.Sleep(50);
            // Pixels in the compared series' border colour show that it was painted.
            Assert.True(Pixels(chart, compared.Style.BorderColor) > 50);
        }

        [Fact]
        public void SymbolComparedOnATicksChartIsPaintedAndFollowsItsQuotes()
        {
            BaseApplication app;
            IMessageListener feed;
            ChartWrapper wrapper = OpenChart(out app, out feed);
            ChartPanel chart = (ChartPanel)wrapper.GetProChart();
            // GBP/USD is announced to the feed before the chart switches to ticks and adds it.
            InstrumentMessage im = new InstrumentMessage();
            im.Name = "GBP/USD";
            feed.newMessage(im);
            wrapper.Period = Periods.TIC;
            // Waits until the main item is a tick series again holding its fifty entries.
            for (int i = 0; i < 100 && (wrapper.CashItem.Period != Periods.TIC || wrapper.CashItem.Count < 50); i++)
                Thread.Sleep(50);
            wrapper.AddMultiSymbol("GBP/USD", false);
            CashItem gbp = chart.getMultiSymbolBy("GBP/USD").CurrentItem;
            for (int i = 0; i < 100 && gbp.Count < 50; i++)
                Thread.Sleep(50);
            Assert.Equal(Periods.TIC, gbp.Period);

            // Each live tick of EUR/USD comes half a second after one of GBP/USD: none at the same time.
            for (int k = 0; k < 20; k++)
            {
                Quote1Message q = new Quote1Message("GBP/USD");
                q.Bid = 1.3f;
                q.Ask = 1.3002f;
                // Tick k of GBP/USD is at 50:k and the EUR/USD tick half a second later, so the
                // two never share a time.
                q.Date = Start.AddMinutes(50).AddSeconds(k);
                feed.newMessage(q);
                // Each EUR/USD tick adds one entry: after tick k there are 51 + k, so after twenty
                // ticks both series hold 50 + 20 = 70.
                Quote(feed, q.Date.AddMilliseconds(500), 1.25f, () => wrapper.CashItem.Count == 51 + k);
            }
            Assert.Equal(70, wrapper.CashItem.Count);
            Assert.Equal(70, gbp.Count);
            chart.BarWidth = 40; // only the live ticks in view
            Assert.True(Pixels(chart, chart.getMultiSymbolBy("GBP/USD").Style.BorderColor) > 50);
        }

        [Fact]
        public void AlertOnAnIndicatorIsRestoredFromItsXml()
        {
            BaseApplication app;
            IMessageListener feed;
            ChartWrapper wrapper = OpenChart(out app, out feed);
            Assert.True(wrapper.AddScript(Script(), Symbol));
            // Index 1 is taken as the script just added, after the main series.
            object indicator = ((ChartPanel)wrapper.GetProChart()).GetSeries()[1];
            ChartAlertManager alerts = wrapper.chartAlertManager;
            alerts.CreateDefaultAlert().ConditionsList[0].Conditions[0].Object1.SetObject(new AlertObjectDrop(indicator));

            // Writing the XML back into the manager rebuilds its alerts; RestoreRelation must then
            // point the condition at the very indicator object, which Assert.Same checks.
            alerts.XmlSettings = alerts.XmlSettings;
            alerts.RestoreRelation();

            Assert.Same(indicator, alerts.Alerts[0].ConditionsList[0].Conditions[0].Object1.Object);
        }

        [Fact]
        public void EachSeriesIsLoadedFromItsOwnRouteAfterThePeriodChanges()
        {
            BaseApplication app;
            IMessageListener feed;
            ChartWrapper wrapper = OpenChart(out app, out feed);
            System.Collections.Generic.List<string> requests = ((ChartApp)app).Requests;
            // The suffix after the colon is the route; ChartApp records it as the third word of
            // each request.
            wrapper.Symbol = Symbol + ":R0";
            wrapper.AddMultiSymbol("GBP/USD:R1", false);
            wrapper.AddMultiSymbol("USD/JPY:R2", false);

            // Switching to five minutes makes every series reload; the filter on " 5 " keeps only
            // those requests, Distinct drops repeats and the sort removes any dependence on their
            // order.
            wrapper.Period = Periods.MIN5;
            string[] expected = { "EUR/USD 5 R0", "GBP/USD 5 R1", "USD/JPY 5 R2" };
            // Polls up to 5 s until all three requests are seen, locking the list as ChartApp
            // does.
            for (int i = 0; i < 100 && !Array.TrueForAll(expected, r => { lock (requests) return requests.Contains(r); }); i++)
                Thread.Sleep(50);
            lock (requests)
                Assert.Equal(expected, requests.FindAll(r => r.Contains(" 5 ")).Distinct().OrderBy(r => r));
        }

        [Fact]
        public void CustomPeriodSwitchedFromTicksToHoursStartsAtOneHour()
        {
            using (ExcPeriodScr dialog = new ExcPeriodScr(-25, null))
            {
                // The units combo box is a private field, read by reflection.
                System.Windows.Forms.ComboBox units = (System.Windows.Forms.ComboBox)typeof(ExcPeriodScr).GetField("baseItemsCombobox", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dialog);
                units.SelectedItem = "Hours";
                // Choosing Hours must give a period of 60, one hour, whatever the dialog held
                // before.
                Assert.Equal(60, dialog.Period);
            }
        }

        [Fact]
        public void OrderActionSavedWithoutItsOptionalPricesIsSavedAgain()
        {
            BaseApplication app;
            IMessageListener feed;
            ChartWrapper wrapper = OpenChart(out app, out feed);
            ChartAlertManager alerts = wrapper.chartAlertManager;
            // A market order action as saved without StopPrice, ConfirmMessage, StopLoss and TakeProfit.
            OrderChartAlertAction action = new OrderChartAlertAction();
            // Starts from the action's own XML and sets only the required attributes, leaving out
            // the optional prices and confirmation.
            System.Xml.XmlElement saved = action.XmlSettings;
            saved.SetAttribute("Account", "demo");
            saved.SetAttribute("Symbol", Symbol);
            saved.SetAttribute("Route", "");
            saved.SetAttribute("Operation", "1");
            saved.SetAttribute("Duration", "0");
            saved.SetAttribute("OrderType", "1");
            saved.SetAttribute("Amount", "1");
            saved.SetAttribute("Price", "0");
            saved.SetAttribute("BoundOrder", "");
            action.XmlSettings = saved;
            alerts.CreateDefaultAlert().AddAction(action);

            // Round trip through the manager: the restored action must keep its symbol and must
            // not gain a StopLoss attribute.
            alerts.XmlSettings = alerts.XmlSettings;

            OrderChartAlertAction restored = Assert.IsType<OrderChartAlertAction>(alerts.Alerts[0].ActionsList[0]);
            Assert.Equal(Symbol, restored.XmlSettings.GetAttribute("Symbol"));
            Assert.False(restored.XmlSettings.HasAttribute("StopLoss"));
        }

        [Fact]
        public void OrderActionSavedUnderACommaCultureLoadsUnderAnother()
        {
            Hashtable order = new Hashtable();
            order[OrderChartAlertAction.VALUE_ACCOUNT] = "demo";
            order[OrderChartAlertAction.VALUE_SYMBOL] = Symbol;
            order[OrderChartAlertAction.VALUE_ROUTE] = "";
            order[OrderChartAlertAction.VALUE_OPERATION] = order[OrderChartAlertAction.VALUE_DURATION] = order[OrderChartAlertAction.VALUE_ORDERTYPE] = 1;
            // Amount and price have fractional parts, so the decimal separator of the culture
            // matters for both.
            order[OrderChartAlertAction.VALUE_AMOUNT] = 1.5;
            order[OrderChartAlertAction.VALUE_PRICE] = 1.25;
            order[OrderChartAlertAction.VALUE_BOUNDORDER] = "";
            OrderChartAlertAction action = new OrderChartAlertAction { ParamTable = order };
            System.Globalization.CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            System.Xml.XmlElement saved;
            // Saves under German settings, with a comma as decimal separator, then loads under the
            // invariant culture; each finally restores the thread's culture even when a step
            // throws.
            Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try { saved = action.XmlSettings; }
            finally { Thread.CurrentThread.CurrentCulture = culture; }
            Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
            try { action.XmlSettings = saved; }
            finally { Thread.CurrentThread.CurrentCulture = culture; }
            // Both values must parse back exactly, proving the saved text does not depend on the
            // saving culture.
            Assert.Equal(1.5, (double)action.ParamTable[OrderChartAlertAction.VALUE_AMOUNT]);
            Assert.Equal(1.25, (double)action.ParamTable[OrderChartAlertAction.VALUE_PRICE]);
        }
    }

    /// <summary>The screen around a chart (the screens library's chart panel in the program), reduced to what the chart asks.</summary>
    internal class TestPanelContext : IPanelContext
    {
        /// <summary>
        /// Passed out only through SessionSettings.
        /// </summary>
        private readonly SessionSettings settings;

        public TestPanelContext(SessionSettings settings)
        {
            this.settings = settings;
        }

        public void clickOnBarActoin(float price) { }
        /// <summary>
        /// Reports every property edit as accepted without showing anything.
        /// </summary>
        public bool editProperties(ArrayList Properties, ICaller caller, string name, bool allowDefaults) { return true; }
        public void editChartProperties(ArrayList Properties, ICaller caller, string name) { }
        public void emailShot(object sender, EventArgs e) { }
        public void loadshem() { }
        public void loadshemdef() { }
        public void makeShot(object sender, EventArgs e) { }
        public void saveshem() { }
        public void saveshemdef() { }
        public void symbolChanged(string oldName, string newName) { }
        public void synchCursor(long time) { }
        public readonly System.Collections.Generic.List<string> Messages = new System.Collections.Generic.List<string>();
        /// <summary>
        /// Keeps only the text, dropping header and the event-log flag; the alert tests compare
        /// this list in order.
        /// </summary>
        public void ShowMessage(string header, string text, bool eventLog) { lock (Messages) Messages.Add(text); }
        public void EditOrderParams(Hashtable par) { }
        public void OpenOrder(Hashtable par) { }
        public System.Xml.XmlElement BaseXmlSettings { get; set; }
        /// <summary>
        /// Reports no orders or positions at all.
        /// </summary>
        public string[] GetOrdersID(bool pos) { return new string[0]; }
        public void CancelOrder(bool isPos, string orderId) { }
        public SessionSettings SessionSettings { get { return settings; } }
        /// <summary>
        /// No context menus are offered, so each of the four menus is null.
        /// </summary>
        public System.Windows.Forms.ContextMenuStrip positionMenu { get { return null; } }
        public System.Windows.Forms.ContextMenuStrip ordersMenu { get { return null; } }
        public System.Windows.Forms.ContextMenuStrip slMenu { get { return null; } }
        public System.Windows.Forms.ContextMenuStrip tpMenu { get { return null; } }
    }
}
