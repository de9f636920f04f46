using System;
using System.Collections;
using System.Reflection;
using com.bravoro.zendetro;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.cash.indicators;
using com.bravoro.zendetro.commons.connection;
using com.bravoro.zendetro.controls.panels;
using com.bravoro.zendetro.gui;
using com.bravoro.zendetro.gui.element;
using com.bravoro.zendetro.message;
using Xunit;

namespace ProTrader.Tests.Screens
{
    /// <summary>
    /// TradePanel on a core connected to the in-test feed (Vendor.VendorServices of the core
    /// tests): the orders and positions panels it opens by name show the order and position the
    /// feed sent.
    /// </summary>
    [Collection("VendorServices")]
    public class TradePanelTests
    {
        private static BaseApplication Connect(out IMessageListener feed)
        {
            BaseApplication app;
            feed = (IMessageListener)ProTrader.Tests.Core.CoreCacheTests.Connect(out app).QuoteStream;
            return app;
        }

        private static ApplicationPanelNew Show(TradePanel trade, string name)
        {
            MethodInfo show = typeof(TradePanel).GetMethod("ShowPanelByName", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            return (ApplicationPanelNew)show.Invoke(trade, new object[] { name, true, false });
        }

        private static string Column(ITableItem item, int column)
        {
            object ignored;
            return item.getColumnLabel(column, null, out ignored);
        }

        [Fact]
        public void OrdersAndPositionsPanelsShowWhatTheFeedSent()
        {
            Branding.Load();
            IMessageListener feed;
            BaseApplication app = Connect(out feed);
            BaseDataCache cache = app.MultiDataCache.GetDataCache(ProTrader.Tests.Core.CoreCacheTests.Feed);
            MainWindow.Get();
            TradePanel trade = new TradePanel(app);
            // Without the user's right to see orders the panel is not opened.
            Assert.Null(Show(trade, "ORDERSPANEL"));
            cache.RuleSet.addRule("FUNCTION_SHOW_ORDERS", "1", true);
            cache.RuleSet.addRule("FUNCTION_SHOW_POSITIONS", "1", true);

            InstrumentMessage instrument = new InstrumentMessage();
            instrument.Name = "EUR/USD";
            feed.newMessage(instrument);
            AccountStatusMessage account = new AccountStatusMessage();
            account.BstrAccount = "trader";
            feed.newMessage(account);
            OpenOrderMessage order = new OpenOrderMessage();
            order.Account = "trader";
            order.OrderNumber = "501";
            order.Symbol = "EUR/USD";
            order.BuySell = 10000;
            order.OrderType = 10030;
            order.Price = 1.2f;
            order.Quantity = 3;
            order.Active = true;
            feed.newMessage(order);
            PositionMessage position = new PositionMessage();
            position.Symbol = "EUR/USD";
            position.Account = "trader";
            position.Amount = 2;
            position.OpenPrice = 1.3f;
            feed.newMessage(position);
            Assert.NotNull(cache.getOrderById("501"));

            // The main window's onLoadCache sets this when the connection finished loading.
            com.bravoro.zendetro.util.Utils.LoadCache = true;

            ApplicationPanelNew orders = Show(trade, "ORDERSPANEL");
            Assert.IsType<com.bravoro.zendetro.gui.panel.OrdersPanel>(orders);
            ITableItem orderRow = Assert.Single(orders.list2.rowsList);
            Assert.Contains("501", orderRow.ItemId + " " + Column(orderRow, 0) + " " + Column(orderRow, 1));

            ApplicationPanelNew positions = Show(trade, "POSITIONSPANEL");
            Assert.IsType<com.bravoro.zendetro.gui.panel.PositionsPanel>(positions);
            ITableItem positionRow = Assert.Single(positions.list2.rowsList);
            Assert.Contains("EUR/USD", Column(positionRow, 0) + " " + Column(positionRow, 1) + " " + Column(positionRow, 2));
            PlatformExecution.AlertEvent -= AlertPanel.AddAlert; // the static handler each TradePanel adds
        }

        [Fact]
        public void DetailPanelWithoutASymbolTakesChangedSettings()
        {
            Branding.Load();
            IMessageListener feed;
            BaseApplication app = Connect(out feed);
            MainWindow.Get();
            com.bravoro.zendetro.gui.panel.DetailPanel detail = new com.bravoro.zendetro.gui.panel.DetailPanel(app, null);
            detail.UpdateSettings(true); // as the settings dialog does for every open panel
            detail.destroy();
            detail.Dispose();
        }

        [Fact]
        public void LadderKeepsItsAsksWhenTheFarthestAskIsHidden()
        {
            Branding.Load();
            IMessageListener feed;
            BaseApplication app = Connect(out feed);
            InstrumentMessage instrument = new InstrumentMessage();
            instrument.Name = "EUR/USD";
            feed.newMessage(instrument);
            com.bravoro.zendetro.gui.panel.Level2Panel ladder = new com.bravoro.zendetro.gui.panel.Level2Panel("", null);
            ladder.ViewMode = com.bravoro.zendetro.gui.panel.Level2ViewMode.SingleGrid;
            ladder.Instrument = app.MultiDataCache.getInstrumentByName("EUR/USD"); // subscribes to the book
            ladder.marketMakersVisibility["HIDE"] = false; // as the market-maker filter sets it
            foreach (string quote in new[] { "ARCA 2 1.21", "HIDE 2 1.22", "ARCA 1 1.19" })
            {
                string[] part = quote.Split(' ');
                Quote2Message level = new Quote2Message();
                level.Symbol = "EUR/USD";
                level.MMID = part[0];
                level.Side = int.Parse(part[1]);
                level.Price = float.Parse(part[2], System.Globalization.CultureInfo.InvariantCulture);
                level.Size = 1;
                feed.newMessage(level);
            }
            com.bravoro.zendetro.cash.Level2CashItem book = ladder.Instrument.DataCache.QuoteController.GetLevel2Cash("EUR/USD");
            for (int i = 0; i < 100 && book.Asks.Count + book.Bids.Count < 3; i++)
                System.Threading.Thread.Sleep(50);
            ladder.DoUpdate();
            Assert.Equal(2, ladder.FSingleGrid.Rows.Count); // the ARCA ask above the ARCA bid
            ladder.Dispose();
        }
    }
}
