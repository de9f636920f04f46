using System;
using System.Linq;
using System.Reflection;
using com.bravoro.zendetro;
using com.bravoro.zendetro.cash;
using com.bravoro.zendetro.cash.indicators;
using com.bravoro.zendetro.chart;
using com.bravoro.zendetro.controls.panels;
using com.bravoro.zendetro.gui.element;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.util;
using Xunit;

namespace ProTrader.Tests.Screens
{
    /// <summary>Screens › panel.strategies and panel.quotes.</summary>
    [Collection("VendorServices")]
    public class StrategyQuotesPanelTests
    {
        [Fact]
        public void StrategiesPanelOpensAndAStrategyRowGivesItsTimesAsDates()
        {
            Branding.Load();
            BaseApplication app;
            ProTrader.Tests.Core.CoreCacheTests.Connect(out app);
            app.MultiDataCache.GetDataCache(ProTrader.Tests.Core.CoreCacheTests.Feed).RuleSet.addRule("FUNCTION_BUILDER", "1", true);
            MainWindow.Get();

            StrategPanel panel = new TradePanel(app).addStrategPanel(true, false);
            Assert.Same(panel, panel.list2.Parent);

            // A strategy's row gives its start time as a date for the table's date column.
            Strategy strategy = (Strategy)Activator.CreateInstance(typeof(Strategy), true);
            int start = strategy.FullProperties.Cast<DynProperty>().ToList().FindIndex(p => p.Name == "StartTime");
            Assert.IsType<DateTime>(new com.bravoro.zendetro.cache.StrategyItem(strategy).getValue(start, null));
            panel.destroy();
            panel.Dispose();
            PlatformExecution.AlertEvent -= AlertPanel.AddAlert; // the static handler each TradePanel adds
        }

        [Fact]
        public void QuotesPanelShowsEachBarValueUnderItsOwnHeader()
        {
            Branding.Load();
            BaseApplication app;
            IMessageListener feed;
            ChartWrapper chart = new ProTrader.Tests.Chart.ChartTests().OpenChart(out app, out feed);
            MainWindow.Get();
            new TradePanel(app);
            CashItem bars = chart.CashItem;
            Type quotes = typeof(ApplicationPanelNew).Assembly.GetType("com.bravoro.zendetro.gui.panel.QuotesPanel");
            ApplicationPanelNew panel = (ApplicationPanelNew)Activator.CreateInstance(quotes, BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { app, 0 }, null);
            quotes.GetMethod("SetCashItem").Invoke(panel, new object[] { bars });

            // Bar 0 of the chart's history: open 1.1995, close 1.2, high 1.201, low 1.199.
            ITableItem row = (ITableItem)panel.list2.rowsList[0];
            double[] expected = { bars.GetOpen(0), bars.GetHigh(0), bars.GetLow(0), bars.GetClose(0) };
            string[] headers = { "inf.open", "inf.hight", "inf.low", "inf.close" };
            for (int i = 0; i < 4; i++)
            {
                Assert.Equal(Resources.getResource(headers[i]), panel.list2.table.Columns[i + 1].HeaderText);
                Assert.Equal(expected[i], (float)row.getValue(i + 1, null), 4);
            }
            panel.Dispose();
            chart.Dispose();
            PlatformExecution.AlertEvent -= AlertPanel.AddAlert;
        }
    }
}
