/*
 * Tests of the screens library's own classes: report tables and their filters, table alerts, float
 * cell formatting, the multistation login screen, and order entry sections working against the
 * application's shared data cache. Table rows are built from small XML fragments by Row and Table.
 * Connections are added by ActiveConnection and AddPricedConnection to the one application reached
 * through BaseApplication.App, so its connection list and MultiDataCache are state shared by every
 * test here, and each test names its own connection. Several tests reach non-public fields and
 * methods by reflection. Tests that wait for the cache poll with short sleeps up to a fixed limit
 * before asserting.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Alerts;
using com.bravoro.zendetro;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.commons.connection;
using com.bravoro.zendetro.controls.panels;
using com.bravoro.zendetro.gui.element;
using com.bravoro.zendetro.gui.screen;
using com.bravoro.zendetro.message;
using NetTrader.controls.screen.filter;
using Xunit;

namespace ProTrader.Tests.Screens
{
    /// <summary>
    /// The screens library's tables, table alerts, the multistation login screen and a closed
    /// order entry, through their own classes: rows are report TableRows (symbol, price).
    /// </summary>
    [Collection("VendorServices")]
    public class ScreensTests
    {
        /// <summary>
        /// Column types for every TableRow made by Row: column 0 holds the symbol as a string and
        /// column 1 the price as a float, in the order of Row's two cells.
        /// </summary>
        private static readonly int[] Types = { TableRow.TYPE_STRING, TableRow.TYPE_FLOAT };

        // Other test classes start and dispose applications of their own; each test here runs on a live one.
        public ScreensTests()
        {
            // An application that already has a cache is reused, so connections added by earlier
            // tests stay in its list. That is why each test below adds a connection under a name
            // no other test uses.
            if (BaseApplication.App == null || BaseApplication.App.MultiDataCache == null)
                new BaseApplication().InitMultiAppBase();
        }

        /// <summary>A connection of the given name in the application's list, made active, with its cache added.</summary>
        private static Connection ActiveConnection(string name)
        {
            // The connection goes into the list and into its active set. Then a cache is added
            // under the same name, so later newMessage calls with that name have a cache to land
            // in.
            Connection connection = new Connection();
            connection.Name = name;
            BaseApplication.App.ConnectionList.Add(connection);
            BaseApplication.App.ConnectionList.ActiveConnection.Add(connection);
            BaseApplication.App.MultiDataCache.AddCache(name);
            return connection;
        }

        /// <summary>Adds an active connection whose cache holds the symbol, priced at 1.25, and the account.</summary>
        private static void AddPricedConnection(string name, string symbol, bool allowOptions, string account)
        {
            // The instrument is fed before the quote, and the account status carries the account
            // id that tests later pass to GetAccountById. Bid and ask are both 1.25, so either
            // side of the book prices the symbol at 1.25.
            MultiDataCache cache = BaseApplication.App.MultiDataCache;
            ActiveConnection(name);
            InstrumentMessage instrument = new InstrumentMessage();
            instrument.Name = symbol;
            instrument.AllowOptions = allowOptions;
            cache.newMessage(name, instrument);
            AccountStatusMessage status = new AccountStatusMessage();
            status.BstrAccount = account;
            cache.newMessage(name, status);
            Quote1Message quote = new Quote1Message(symbol);
            quote.Bid = 1.25f;
            quote.Ask = 1.25f;
            cache.newMessage(name, quote);
        }

        /// <summary>
        /// The symbol and price are pasted into the XML unescaped, so neither may contain markup
        /// characters or LoadXml throws. For example, Row("EURUSD", "1.2") parses
        /// "&lt;tr&gt;&lt;td&gt;EURUSD&lt;/td&gt;&lt;td&gt;1.2&lt;/td&gt;&lt;/tr&gt;".
        /// </summary>
        private static TableRow Row(string symbol, string price)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<tr><td>" + symbol + "</td><td>" + price + "</td></tr>");
            return new TableRow(doc.DocumentElement, Types);
        }

        /// <summary>
        /// Both columns are titled Symbol and Price and are 80 wide. The column kinds are both left
        /// at 0, unlike the table in FilterLessDropsRowsEqualToTheValue, which marks its price
        /// column COL_SIMPLE_NUMERIC. Each given row is added in order.
        /// </summary>
        private static SelectedTableNew Table(params TableRow[] rows)
        {
            SelectedTableNew table = new SelectedTableNew(new LockableMenu(), new string[] { "Symbol", "Price" },
                new double[] { 80, 80 }, true, new int[2], new bool[2], -1, new string[] { "Symbol", "Price" });
            foreach (TableRow r in rows)
                table.addItem(r);
            return table;
        }

        [Fact]
        public void FilterKeepsMatchingRowsAndDropsOthers()
        {
            TableRow eurusd = Row("EURUSD", "1.2"), gbpusd = Row("GBPUSD", "1.5"), eurjpy = Row("EURJPY", "130");
            SelectedTableNew table = Table(eurusd, gbpusd, eurjpy);

            // The filter reads cells through the table's own column indexer. The single comparer
            // tests column 0, the symbol, against "EUR*".
            Filter filter = new Filter(table.FColIndexer);
            filter.Add(new NewComparer(0, GARRIVIKComparer.EQUAL, "EUR*"));
            table.SetFilter(filter);
            table.startFilter();

            // The trailing asterisk acts as a prefix match: EURUSD and EURJPY stay visible, while
            // GBPUSD is hidden.
            Assert.True(table.isRowVisible(eurusd));
            Assert.True(table.isRowVisible(eurjpy));
            Assert.False(table.isRowVisible(gbpusd));
        }

        [Fact]
        public void FilterOrRuleKeepsRowsMatchingAnyCondition()
        {
            TableRow eurusd = Row("EURUSD", "1.2"), gbpusd = Row("GBPUSD", "1.5"), usdchf = Row("USDCHF", "0.9");
            SelectedTableNew table = Table(eurusd, gbpusd, usdchf);

            Filter filter = new Filter(table.FColIndexer);
            // With the Or rule, a row stays visible when any one comparer matches. EURUSD and
            // GBPUSD each match one exact symbol, and USDCHF matches neither.
            filter.FilteringRule = FilteringRule.Or;
            filter.Add(new NewComparer(0, GARRIVIKComparer.EQUAL, "EURUSD"));
            filter.Add(new NewComparer(0, GARRIVIKComparer.EQUAL, "GBPUSD"));
            table.SetFilter(filter);
            table.startFilter();

            Assert.True(table.isRowVisible(eurusd));
            Assert.True(table.isRowVisible(gbpusd));
            Assert.False(table.isRowVisible(usdchf));
        }

        [Fact]
        public void FilterLessDropsRowsEqualToTheValue()
        {
            TableRow low = Row("EURUSD", "1.2"), equal = Row("GBPUSD", "1.5");
            // Unlike the Table helper, this table marks the price column COL_SIMPLE_NUMERIC, and
            // the LESS comparer below tests that column.
            SelectedTableNew table = new SelectedTableNew(new LockableMenu(), new string[] { "Symbol", "Price" },
                new double[] { 80, 80 }, true, new int[] { 0, SelectedTableNew.COL_SIMPLE_NUMERIC }, new bool[2], -1, new string[] { "Symbol", "Price" });
            table.addItem(low);
            table.addItem(equal);

            Filter filter = new Filter(table.FColIndexer);
            // LESS is strict. 1.2 < 1.5 keeps the first row, while the row priced exactly 1.5 is
            // dropped.
            filter.Add(new NewComparer(1, GARRIVIKComparer.LESS, "1.5"));
            table.SetFilter(filter);
            table.startFilter();

            Assert.True(table.isRowVisible(low));
            Assert.False(table.isRowVisible(equal));
        }

        [Fact]
        public void TableAlertFiresOnMatchingRowOnly()
        {
            List<string> filled = new List<string>();
            AlertCollection alerts = new AlertCollection();
            // The handler records the id of each row filled with a real colour. Calls made with
            // Color.Empty are not counted.
            alerts.fillHandler = delegate(ITableItem item, Color color, int column)
            {
                if (color != Color.Empty)
                    filled.Add(item.ItemId);
            };
            Alert alert = new Alert(alerts);
            ConditionList conditions = new ConditionList();
            // The condition fires when column 1, the price, is more than 1.3. So 1.2 does not fire
            // and 1.5 does, and only the high row's id may be recorded.
            conditions.Conditions.Add(new Condition(1, ConditionType.More, "1.3"));
            alert.Conditions.ConditionLists.Add(conditions);
            FillAction fill = new FillAction(alert);
            fill.Color = Color.Red;
            alert.AddAction(fill);
            alerts.Add(alert);

            TableRow low = Row("EURUSD", "1.2"), high = Row("GBPUSD", "1.5");
            alerts.CheckAlerts(low, AlertCheckMode.Always);
            alerts.CheckAlerts(high, AlertCheckMode.Always);

            Assert.Equal(new[] { high.ItemId }, filled.ToArray());
            // Firing the fill action leaves the alert enabled.
            Assert.True(alert.Enabled);
        }

        [Fact]
        public void ReportFloatCellShowsEveryDigitOfALargeAmount()
        {
            object value;
            string label = Row("EURUSD", "1234567.89").getColumnLabel(1, null, out value);

            // The expected text comes from the same N2 formatting under the current culture, so
            // the assert holds in any locale. Under en-US, for example, both sides read
            // "1,234,567.89", with no digit lost to rounding or exponent notation.
            Assert.Equal(1234567.89.ToString("N2"), label);
        }

        [Fact]
        public void MultistationLoginReadsSavedConnectionsAndReturnsSettings()
        {
            // Two connections are saved, with Demo marked active. The saved XML is copied into a
            // separate document and loaded into a fresh list, so the new list shares no objects
            // with the first one.
            ConnectionList original = new ConnectionList();
            foreach (string name in new[] { "Live", "Demo" })
            {
                Connection c = new Connection();
                c.Name = name;
                original.Add(c);
            }
            original.ActiveConnection.Add(original["Demo"]);
            XmlDocument saved = new XmlDocument();
            saved.LoadXml(original.XmlSettings.OuterXml);

            ConnectionList list = new ConnectionList();
            list.XmlSettings = saved.DocumentElement;
            Assert.Equal(2, list.Count);
            Assert.Equal("Demo", list.ActiveConnection[0].Name);

            XmlDocument login = new XmlDocument();
            // The input's savelogin is lowercase "false". The settings read back carry "False", so
            // the screen writes these attributes from its own state rather than echoing the input.
            login.LoadXml("<login savelogin=\"false\" editable=\"False\"><user /></login>");
            using (LoginScreenMultistation screen = new LoginScreenMultistation(list, BaseApplication.App.MultiDataCache))
            {
                screen.SetXmlSettings(login.DocumentElement);
                XmlNode settings = screen.GetXmlSettings();

                Assert.Equal("login", settings.Name);
                Assert.Equal("False", settings.Attributes["editable"].Value);
                Assert.Equal("False", settings.Attributes["savelogin"].Value);
                // Opening the screen and applying its settings must leave the list's active
                // connection as it was.
                Assert.Equal("Demo", list.ActiveConnection[0].Name);
            }
        }

        [Fact]
        public void ClosedOrderEntryIsNotCalledWhenAReconnectAddsAnInstrument()
        {
            // The order entry's depth section is built for the first active connection.
            Connection connection = ActiveConnection("RECONNECT");
            MultiDataCache cache = BaseApplication.App.MultiDataCache;
            using (Form window = new Form())
            {
                // The panel is built while RECONNECT is the first active connection, and it is
                // shown inside a real window. Destroy runs before the using block disposes the
                // window.
                DefaultOrderEntryPanel orderEntry = new DefaultOrderEntryPanel(cache, BaseApplication.App.Settings);
                window.Controls.Add(orderEntry);
                window.Show();
                orderEntry.Destroy(); // as closing its panel does, before the window is disposed
            }

            // The vendor's connecting thread adds the instrument; nothing may throw back into it.
            Exception error = null;
            // The exception is captured rather than left to escape. An unhandled exception on a
            // worker thread ends the whole process instead of failing this one test.
            Thread connecting = new Thread(delegate()
            {
                InstrumentMessage instrument = new InstrumentMessage();
                instrument.Name = "EUR/USD";
                try { cache.newMessage("RECONNECT", instrument); }
                catch (Exception e) { error = e; }
            });
            connecting.Start();
            // Join makes the error variable final before it is checked.
            connecting.Join();
            Assert.Null(error);
        }

        [Fact]
        public void QuoteListenerBoundBeforeDisconnectGetsQuotesAfterConnect()
        {
            BaseApplication app = BaseApplication.App;
            MultiDataCache cache = app.MultiDataCache;
            Connection connection = ActiveConnection("REBOUND");
            InstrumentMessage instrument = new InstrumentMessage();
            instrument.Name = "EUR/USD";
            cache.newMessage(connection.Name, instrument);
            // The row is bound to the instrument object of the cache as it stands before the
            // disconnect.
            Infor row = new Infor(cache.GetDataCache(connection.Name).getInstrumentByName("EUR/USD"), app, null, app.Settings);

            // File > disconnect (untick, Apply), then connect (tick, Apply), as the connection list runs them.
            app.ConnectionList.ActiveConnection.Remove(connection);
            // The cache is refactored to the active set with this connection removed, which is the
            // disconnect step.
            cache.RefactorCache(app.ConnectionList.ActiveConnection);
            app.ConnectionList.ActiveConnection.Add(connection);
            List<string> asked = new List<string>();
            OnQuoteSubscribeDelegate subscribe = (sender, symbols, services, extendedParams) => asked.AddRange(symbols);
            // The handler is attached only while the cache is re-added and initialised. It
            // collects every symbol the rebuilt cache subscribes to, and it is removed before the
            // quote so later tests do not feed it.
            cache.OnSubscribe += subscribe;
            cache.AddCache(connection.Name);
            cache.InitCache(connection.Name, null);
            cache.OnSubscribe -= subscribe;
            cache.newMessage(connection.Name, instrument);

            Quote1Message quote = new Quote1Message("EUR/USD");
            quote.Bid = 1.2345f;
            quote.Ask = 1.2347f;
            cache.newMessage(connection.Name, quote);
            // Polls up to 100 times at 50 ms, about five seconds, until the row bound before the
            // disconnect shows the new bid.
            for (int i = 0; i < 100 && row.Bid != quote.Bid; i++)
                Thread.Sleep(50);
            // The rebuilt cache must have asked for EUR/USD, and the quote sent after the
            // reconnect must reach the old row.
            Assert.Contains("EUR/USD", asked);
            Assert.Equal(quote.Bid, row.Bid);
        }

        [Fact]
        public void MarketOrderValueFollowsTheQuantityTyped()
        {
            BaseApplication app = BaseApplication.App;
            MultiDataCache cache = app.MultiDataCache;
            AddPricedConnection("NOMINAL", "EUR/USD", false, "nominal");
            Account account = cache.GetAccountById("nominal");

            // The market order section without a hosted cell: the user types 2 into its quantity box.
            using (MarketOrderPanel panel = new MarketOrderPanel())
            {
                // App, account and symbol are set before Amount, so the value is computed for a
                // known price. With the cache pricing EUR/USD at 1.25 and an amount of 2, the bid
                // value shown must differ from the account's formatted zero.
                panel.App = app;
                panel.setAccount("nominal");
                panel.Symbol = "EUR/USD";
                panel.Amount = 2;
                Label bidValue = (Label)typeof(MarketOrderPanel).GetField("bidValueLabel", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(panel);
                Assert.NotNull(account);
                Assert.NotEqual(account.formatPrice(0d), bidValue.Text);
            }
        }

        [Fact]
        public void OptionMarketOrderThatCannotBePlacedSaysSo()
        {
            // The message box the test waits for is built with images from the branding plug-in.
            Branding.Load();
            System.Reflection.BindingFlags any = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
            using (OldStyleOrderEntryPanel orderEntry = new OldStyleOrderEntryPanel(BaseApplication.App.MultiDataCache, BaseApplication.App.Settings))
            {
                object options = typeof(OldStyleOrderEntryPanel).GetField("optionMarketPanel", any).GetValue(orderEntry);
                bool told = false;
                System.Windows.Forms.Timer look = new System.Windows.Forms.Timer();
                look.Interval = 100;
                // Each tick scans the open forms for a message box. When it finds one, it records
                // that fact, stops the timer and closes the box. The flag stays false if no tick
                // saw a box.
                look.Tick += delegate
                {
                    foreach (Form box in Application.OpenForms)
                        if (box is com.bravoro.zendetro.controls.element.AdvancedMessageBox) { told = true; look.Stop(); box.Close(); return; }
                };
                look.Start();
                // The option panel's ask is pressed before an option type is chosen.
                options.GetType().GetMethod("marketButton_Click", any).Invoke(options, new object[] { null, 1.25d });
                // The timer is disposed once the click call has returned, before the result is
                // checked.
                look.Dispose();
                Assert.True(told);
            }
        }

        [Fact]
        public void ClosedBetsSectionDropsItsDayOptionSubscription()
        {
            BaseApplication app = BaseApplication.App;
            MultiDataCache cache = app.MultiDataCache;
            AddPricedConnection("BETS", "GBP/USD", true, "bets");
            int subscribed = 0, unsubscribed = 0;
            // Only subscriptions that carry extended parameters are counted, which keeps the
            // section's day option subscription apart from plain quote subscriptions.
            OnQuoteSubscribeDelegate subscribe = (sender, symbols, services, extendedParams) => { if (extendedParams != null && extendedParams.Length > 0) subscribed++; };
            OnQuoteSubscribeDelegate unsubscribe = (sender, symbols, services, extendedParams) => { if (extendedParams != null && extendedParams.Length > 0) unsubscribed++; };
            cache.OnSubscribe += subscribe;
            cache.OnUnsubscribe += unsubscribe;

            // The order entry's options section in bets mode on GBP/USD, then its panel is closed.
            using (OptionParamsOEElement options = new OptionParamsOEElement(cache, app.Settings))
            {
                options.SelectedAccount = cache.GetAccountById("bets");
                options.SelectedInstrument = cache.getInstrumentByName("GBP/USD");
                // The account and instrument are set before bets mode is switched on. The priced
                // connection marks GBP/USD as allowing options.
                options.BetsMode = true;
                // Polls up to 40 times at 50 ms, about two seconds, for the subscription, and then
                // again for the unsubscription after Destroy.
                for (int i = 0; i < 40 && subscribed == 0; i++)
                    Thread.Sleep(50);
                options.Destroy();
                for (int i = 0; i < 40 && unsubscribed == 0; i++)
                    Thread.Sleep(50);
            }
            // Both handlers are detached before the asserts, so a failed assert cannot leave them
            // on the shared cache. Exactly one subscribe and one matching unsubscribe are
            // expected.
            cache.OnSubscribe -= subscribe;
            cache.OnUnsubscribe -= unsubscribe;
            Assert.Equal(1, subscribed);
            Assert.Equal(1, unsubscribed);
        }

        [Fact]
        public void WeekdayExpiryPickedADayAfterOpeningIsKept()
        {
            System.Reflection.BindingFlags any = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
            using (OptionParamsOEElement options = new OptionParamsOEElement(BaseApplication.App.MultiDataCache, BaseApplication.App.Settings))
            {
                DateTimePicker picker = (DateTimePicker)typeof(OptionParamsOEElement).GetField("expiryDateDateTimePicker", any).GetValue(options);
                // The minimum date is set to yesterday, earlier than today.
                picker.MinDate = DateTime.Now.AddDays(-1); // as set when the order entry opened two days ago
                // Picks the Wednesday 7 to 13 days ahead, never today. For example, on a Friday,
                // (3 − 5 + 7) % 7 = 5, plus 7 gives 12 days. On a Wednesday the result is 0 + 7 =
                // 7.
                DateTime wednesday = DateTime.Today.AddDays(7 + ((int)DayOfWeek.Wednesday - (int)DateTime.Today.DayOfWeek + 7) % 7);
                picker.Value = wednesday;
                // The picker must keep the chosen date exactly, without moving or clamping it.
                Assert.Equal(wednesday, picker.Value);
            }
        }

        [Fact]
        public void DoubleClickOnAConfirmationsCaptionKeepsItsTitle()
        {
            System.Reflection.BindingFlags any = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
            using (com.bravoro.zendetro.controls.screen.ConfirmationScreen screen = new com.bravoro.zendetro.controls.screen.ConfirmationScreen())
            {
                TitleToolStrip strip = (TitleToolStrip)screen.GetType().GetField("titleToolStrip", any).GetValue(screen);
                ToolStripItem caption = (ToolStripItem)typeof(TitleToolStrip).GetField("captionLabel", any).GetValue(strip);
                // The strip is given a 300 by 19 size and laid out, so the caption has real
                // bounds. The click point is then the caption's centre.
                strip.SetBounds(0, 0, 300, 19);
                strip.PerformLayout();
                Point inside = new Point(caption.Bounds.Left + caption.Bounds.Width / 2, caption.Bounds.Top + caption.Bounds.Height / 2);

                // A dialog's title has no panel name to edit: the double click leaves the caption as it was.
                typeof(TitleToolStrip).GetMethod("OnMouseDoubleClick", any).Invoke(strip, new object[] { new MouseEventArgs(MouseButtons.Left, 2, inside.X, inside.Y, 0) });
                // After a two-click double click on the caption, it must still be available rather
                // than hidden.
                Assert.True(caption.Available);
            }
        }
    }
}
