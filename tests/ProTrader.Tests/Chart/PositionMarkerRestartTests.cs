using System.Windows.Forms;
using com.bravoro.zendetro;
using com.bravoro.zendetro.cash.indicators;
using com.bravoro.zendetro.chart;
using com.bravoro.zendetro.controls.panels;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.util;
using Xunit;

namespace ProTrader.Tests.Chart
{
    /// <summary>
    /// Markers of positions on a terminal chart's own symbol: one open when the chart loads (as a
    /// position the emulator keeps over a restart) and one bought while the chart is open.
    /// </summary>
    [Collection("VendorServices")]
    public class PositionMarkerRestartTests
    {
        private static PositionMessage Position(IMessageListener feed, string id, int minute)
        {
            PositionMessage position = new PositionMessage();
            position.PositionId = id;
            position.Symbol = "EUR/USD";
            position.Account = "trader";
            position.Amount = 1;
            position.OpenPrice = 1.22f;
            position.OpenTime = ChartTests.Start.AddMinutes(minute);
            feed.newMessage(position);
            return position;
        }

        [Fact]
        public void PositionsOpenWhenTheChartLoadsAndBoughtAfterShowTheirMarkers()
        {
            BaseApplication app;
            IMessageListener feed;
            ProTrader.Tests.Screens.Branding.Load();
            new ChartTests().OpenChart(out app, out feed);
            ProTrader.Tests.Screens.MainWindow.Get();
            TradePanel before = TradePanel.TradePanelInstance;
            Control mainWindow = ChartThreadTests.MainWindow(app);
            try
            {
                Utils.LoadCache = true; // the main window's onLoadCache, once the connection loaded
                AccountStatusMessage account = new AccountStatusMessage();
                account.BstrAccount = "trader";
                feed.newMessage(account);
                Position(feed, "restored", 10); // open when the chart loads (kept over the restart)

                TradePanel trade = new TradePanel(app);
                PlatformExecution.AlertEvent -= AlertPanel.AddAlert; // the static handler each TradePanel adds
                app.MultiDataCache.DCache.RuleSet.addRule("FUNCTION_CHART", "1", true);
                ChartWrapper wrapper = ChartThreadTests.OpenPanel(trade, app, "EUR/USD");
                com.bravoro.zendetro.chart.ChartPanel chart = (com.bravoro.zendetro.chart.ChartPanel)wrapper.GetProChart();
                ChartThreadTests.Pump(() => chart.PropertyProviderMain.barToolsByKey.ContainsKey("restored"));
                Position(feed, "bought", 20); // bought with the chart open
                ChartThreadTests.Pump(() => chart.PropertyProviderMain.barToolsByKey.ContainsKey("bought"));

                Assert.Contains("restored", chart.PropertyProviderMain.barToolsByKey.Keys);
                Assert.Contains("bought", chart.PropertyProviderMain.barToolsByKey.Keys);
                Assert.Contains(chart.PropertyProviderMain.barToolsByKey["bought"], chart.GetDrawingObjects().ToArray());
            }
            finally
            {
                TradePanel.TradePanelInstance = before;
                ChartThreadTests.Close(app, mainWindow);
            }
        }
    }
}
