using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using com.bravoro.zendetro;
using com.bravoro.zendetro.cash.indicators;
using com.bravoro.zendetro.chart;
using com.bravoro.zendetro.controls.panels;
using com.bravoro.zendetro.message;
using Xunit;

namespace ProTrader.Tests.Chart
{
    /// <summary>
    /// Loads that the cache finishes on its own threads reach the chart on the main window's thread
    /// (the test's thread here), also while the chart has no window handle yet, as in a workspace
    /// being loaded.
    /// </summary>
    [Collection("VendorServices")]
    public class ChartThreadTests
    {
        /// <summary>The chart's drawing objects, noting the thread of each one added.</summary>
        private class ThreadList : ArrayList
        {
            public readonly List<int> Threads = new List<int>();

            public override int Add(object value)
            {
                lock (Threads)
                    Threads.Add(Thread.CurrentThread.ManagedThreadId);
                return base.Add(value);
            }
        }

        private static ThreadList Watch(ChartWrapper wrapper)
        {
            FieldInfo field = typeof(com.bravoro.zendetro.chart.ChartPanel).GetField("drawingObjects", BindingFlags.Instance | BindingFlags.NonPublic);
            ThreadList list = new ThreadList();
            list.AddRange((ArrayList)field.GetValue(wrapper.GetProChart()));
            field.SetValue(wrapper.GetProChart(), list);
            return list;
        }

        /// <summary>The main window the cache marshals to (as NetTrader sets it), on the test's thread.</summary>
        internal static Control MainWindow(BaseApplication app)
        {
            Control mainWindow = new Control();
            mainWindow.CreateControl();
            app.MultiDataCache.GUIInvoker = mainWindow;
            return mainWindow;
        }

        /// <summary>Later loads of the cache find no main window, rather than a closed one.</summary>
        internal static void Close(BaseApplication app, Control mainWindow)
        {
            app.MultiDataCache.GUIInvoker = null;
            mainWindow.Dispose();
        }

        /// <summary>Runs the main window's messages until the condition holds (up to 5 s).</summary>
        internal static void Pump(Func<bool> done)
        {
            for (int i = 0; i < 250 && !done(); i++)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        [Fact]
        public void ClosedTradeOfAReloadedChartIsAddedOnTheMainWindowsThread()
        {
            BaseApplication app;
            IMessageListener feed;
            ChartWrapper wrapper = new ChartTests().OpenChart(out app, out feed);
            Control mainWindow = MainWindow(app);
            try
            {
                // A position opened at a bar of the chart and closed.
                AccountStatusMessage account = new AccountStatusMessage();
                account.BstrAccount = "trader";
                feed.newMessage(account);
                PositionMessage position = new PositionMessage();
                position.Symbol = "EUR/USD";
                position.Account = "trader";
                position.Amount = 2;
                position.OpenPrice = 1.22f;
                position.OpenTime = ChartTests.Start.AddMinutes(20);
                feed.newMessage(position);
                position.Amount = 0;
                feed.newMessage(position);

                ThreadList objects = Watch(wrapper);
                wrapper.RefreshChart();
                Pump(() => { lock (objects.Threads) return objects.Threads.Count > 0; });

                Assert.Contains(objects.ToArray(), o => o is TradeMarker);
                Assert.All(objects.Threads, t => Assert.Equal(Thread.CurrentThread.ManagedThreadId, t));
            }
            finally
            {
                Close(app, mainWindow);
            }
        }

        /// <summary>A chart panel of the terminal on the symbol, opened as addChart opens it (not shown); its chart wrapper.</summary>
        internal static ChartWrapper OpenPanel(TradePanel trade, BaseApplication app, string symbol)
        {
            ApplicationPanelNew panel = trade.GetChartPanel(app, symbol);
            panel.changeSymbol(symbol, false);
            panel.populate();
            return (ChartWrapper)((com.bravoro.zendetro.controls.panels.ChartPanel)panel).GraphObjectsController;
        }

        /// <summary>
        /// A chart panel of the terminal opened as addChart opens it, but not shown (no window
        /// handle yet, as a chart of a workspace being loaded).
        /// </summary>
        [Fact]
        public void ComparedSymbolUnlocksThePeriodBarOnTheMainWindowsThread()
        {
            BaseApplication app;
            IMessageListener feed;
            ProTrader.Tests.Screens.Branding.Load();
            new ChartTests().OpenChart(out app, out feed);
            ProTrader.Tests.Screens.MainWindow.Get();
            TradePanel before = TradePanel.TradePanelInstance;
            Control mainWindow = MainWindow(app);
            try
            {
                TradePanel trade = new TradePanel(app);
                PlatformExecution.AlertEvent -= AlertPanel.AddAlert; // the static handler each TradePanel adds
                app.MultiDataCache.DCache.RuleSet.addRule("FUNCTION_CHART", "1", true);
                ChartWrapper wrapper = OpenPanel(trade, app, "EUR/USD");
                Pump(() => wrapper.CashItem != null && wrapper.CashItem.Count == 50);

                Control periodBar = (Control)typeof(ChartWrapper).GetField("chartSession", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(wrapper);
                List<int> unlocked = new List<int>();
                periodBar.EnabledChanged += (s, e) => { if (periodBar.Enabled) lock (unlocked) unlocked.Add(Thread.CurrentThread.ManagedThreadId); };
                // Chart menu > Instruments Lookup: the compared symbol loads on the cache's thread.
                wrapper.AddMultiSymbol("GBP/USD", false);
                Pump(() => { lock (unlocked) return unlocked.Count > 0; });

                Assert.Equal(new[] { Thread.CurrentThread.ManagedThreadId }, unlocked);
            }
            finally
            {
                TradePanel.TradePanelInstance = before;
                Close(app, mainWindow);
            }
        }
    }
}
