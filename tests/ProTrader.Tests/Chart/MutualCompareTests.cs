/*
 * Opens two chart panels, one on each symbol, makes each compare the other's symbol, and checks
 * that the history loads stop instead of feeding back on each other. ChartTests.OpenChart supplies
 * the application, vendors and feed, and the ChartThreadTests helpers open panels and pump
 * messages. The test counts AfterLoad calls over two seconds and expects exactly one per compared
 * symbol. The finally block puts back the static state it changed and closes the panels and the
 * main window.
 */
using System.Diagnostics;
using System.Threading;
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
    /// <summary>Two chart panels of the terminal, each comparing the other's symbol.</summary>
    [Collection("VendorServices")]
    public class MutualCompareTests
    {
        /// <summary>A chart panel opened as addChart opens it, and shown.</summary>
        private static ChartWrapper Open(TradePanel trade, BaseApplication app, string symbol)
        {
            // The panel opens the way addChart does, and its form is shown so the chart runs on
            // the window thread.
            ChartWrapper wrapper = ChartThreadTests.OpenPanel(trade, app, symbol);
            wrapper.FindForm().Show();
            // Pumps messages until the chart holds exactly the 50 history bars.
            ChartThreadTests.Pump(() => wrapper.CashItem != null && wrapper.CashItem.Count == 50);
            return wrapper;
        }

        [Fact]
        public void TwoChartsComparingEachOthersSymbolSettle()
        {
            BaseApplication app;
            IMessageListener feed;
            ProTrader.Tests.Screens.Branding.Load();
            // Used only for its application and feed; the chart it returns is not kept.
            new ChartTests().OpenChart(out app, out feed);
            ProTrader.Tests.Screens.MainWindow.Get();
            // The static TradePanel instance is saved, so the finally block can put it back.
            TradePanel before = TradePanel.TradePanelInstance;
            Control mainWindow = ChartThreadTests.MainWindow(app);
            ChartWrapper eur = null, gbp = null;
            try
            {
                InstrumentMessage im = new InstrumentMessage();
                im.Name = "GBP/USD";
                feed.newMessage(im);
                TradePanel trade = new TradePanel(app);
                PlatformExecution.AlertEvent -= AlertPanel.AddAlert; // the static handler each TradePanel adds
                // Adds the FUNCTION_CHART rule before the panels are opened.
                app.MultiDataCache.DCache.RuleSet.addRule("FUNCTION_CHART", "1", true);
                eur = Open(trade, app, "EUR/USD");
                gbp = Open(trade, app, "GBP/USD");
                int loads = 0;
                // Loads that go on without end are cut after 100 (no more downloads), so the test ends either way.
                app.MultiDataCache.AfterLoad += (cache, item) => { if (Interlocked.Increment(ref loads) > 100) Utils.reloadCharts = false; };

                eur.AddMultiSymbol("GBP/USD", false);
                // Each chart now compares the other's symbol, so a reload on one could set off a
                // reload on the other.
                gbp.AddMultiSymbol("EUR/USD", false);
                Stopwatch time = Stopwatch.StartNew();
                // Messages are pumped for two seconds, so any repeated loads have time to show in
                // the count.
                ChartThreadTests.Pump(() => time.ElapsedMilliseconds > 2000);

                // Anything more than two loads means the charts kept reloading each other.
                Assert.Equal(2, loads); // one for each compared symbol
                Assert.Equal(50, eur.CashItem.Count);
                Assert.Equal(50, gbp.CashItem.Count);
                Assert.NotNull(((com.bravoro.zendetro.chart.ChartPanel)eur.GetProChart()).getMultiSymbolBy("GBP/USD"));
                Assert.NotNull(((com.bravoro.zendetro.chart.ChartPanel)gbp.GetProChart()).getMultiSymbolBy("EUR/USD"));
            }
            finally
            {
                // Always restored, even after a test that hit the 100-load cut.
                Utils.reloadCharts = true;
                if (eur != null) eur.FindForm().Close();
                if (gbp != null) gbp.FindForm().Close();
                TradePanel.TradePanelInstance = before;
                ChartThreadTests.Close(app, mainWindow);
            }
        }
    }
}
