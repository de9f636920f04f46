/*
 * Checks that chart and quotes-view settings survive a save and reload. The alert test builds an
 * alert on a horizontal line at 1.26 in one chart context. It keeps the wrapper's XmlSettings,
 * disposes the wrapper and applies the XML to a chart opened in a fresh context. It then sends
 * quotes from other threads: 1.25 stays below the line, while 1.27 must raise one message that
 * appears only once this thread pumps messages. The quotes-view test runs in a logged-in terminal
 * fixture and reads the symbol a reloaded chart's quotes panel lists.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using com.bravoro.zendetro;
using com.bravoro.zendetro.chart;
using com.bravoro.zendetro.gui.panel;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.util;
using ProTrader.Tests.Screens;
using Xunit;

namespace ProTrader.Tests.Chart
{
    /// <summary>A chart saved with the workspace and opened again from its settings.</summary>
    [Collection("VendorServices")]
    public class ChartRestoreTests
    {
        /// <summary>A quote sent from a thread of its own (as the quote thread delivers to a restored chart before the main window is activated).</summary>
        private static void QuoteFromAnotherThread(IMessageListener feed, DateTime time, float bid)
        {
            // The wait condition is simply true, and Join returns only after the send has finished
            // on the other thread.
            Thread sender = new Thread(() => ChartTests.Quote(feed, time, bid, () => true));
            sender.Start();
            sender.Join();
        }

        [Fact]
        public void RestoredAlertFiresOnTheChartsThreadOnItsFirstCrossing()
        {
            ChartTests before = new ChartTests();
            BaseApplication app;
            IMessageListener feed;
            ChartWrapper wrapper = before.OpenChart(out app, out feed);
            ChartPanel chart = (ChartPanel)wrapper.GetProChart();
            wrapper.addLinesTool("chart.tools.horizontal");
            // The horizontal line is the newest drawing object; its price is set directly to 1.26
            // rather than by clicks.
            MarkerPresets.AlertLine line = (MarkerPresets.AlertLine)chart.GetDrawingObjects()[chart.GetDrawingObjects().Count - 1];
            line.points[0][1] = 1.26;
            ChartAlert alert = wrapper.chartAlertManager.CreateDefaultAlert();
            // Object1 wraps the chart's CashItem and Object2 the line, so the condition compares
            // the two.
            alert.ConditionsList[0].Conditions[0].Object1.SetObject(new AlertObjectDrop(wrapper.CashItem));
            alert.ConditionsList[0].Conditions[0].Object2.SetObject(new AlertObjectDrop(line));
            alert.AddAction(new MessageChartAlertAction());
            alert.Enabled = true;
            // The first context gets a "panel" element with an empty name attribute before the
            // wrapper's XmlSettings are read and the wrapper is disposed.
            before.context.BaseXmlSettings = XmlSaverLoader.XMLCreator.CreateElement("panel");
            before.context.BaseXmlSettings.SetAttribute("name", "");
            XmlElement saved = wrapper.XmlSettings;
            wrapper.Dispose();

            ChartTests after = new ChartTests();
            wrapper = after.OpenChart(out app, out feed);
            wrapper.XmlSettings = saved;
            // Reading Handle creates the window handle on the test's thread, which the restored
            // chart then belongs to.
            IntPtr handle = ((ChartPanel)wrapper.GetProChart()).Handle; // the chart shown on its thread
            DateTime t = ChartTests.Start.AddMinutes(49);
            QuoteFromAnotherThread(feed, t.AddSeconds(10), 1.25f);
            // Pumps messages up to 100 times at 50 ms until bar 49 closes at 1.25, still below the
            // line.
            for (int i = 0; i < 100 && Math.Abs(wrapper.CashItem.GetClose(49) - 1.25) > 1e-4; i++, Thread.Sleep(50))
                Application.DoEvents();
            Application.DoEvents();

            QuoteFromAnotherThread(feed, t.AddSeconds(30), 1.27f);
            // Half a second passes with no pumping, so a delivery that needs this thread's message
            // loop cannot have happened yet.
            Thread.Sleep(500);
            Assert.Empty(after.context.Messages); // not on the quote's thread
            for (int i = 0; i < 100 && after.context.Messages.Count == 0; i++, Thread.Sleep(50))
                Application.DoEvents();
            // The first crossing fires exactly once.
            Assert.Single(after.context.Messages);
            wrapper.Dispose();
        }
    }

    /// <summary>Screens › panel.quotes saved with the workspace and loaded again, in the terminal logged in to EMULATOR.</summary>
    public class QuotesViewRestoreTests : IClassFixture<QuotesViewRestoreTests.Terminal>
    {
        public class Probe : TerminalScreensTests.Probe
        {
            /// <summary>The symbol the reloaded quotes view lists ("ALL" for every instrument's ticks).</summary>
            public string ReloadedQuotesView()
            {
                // A quotes panel is added and its settings are taken. They are then applied to a
                // separate chart opened on the default symbol, and that chart's quotes panel is
                // read back.
                com.bravoro.zendetro.controls.panels.ChartPanel saved = com.bravoro.zendetro.controls.panels.TradePanel.TradePanelInstance.addQuotesPanel(true, true);
                Application.DoEvents();
                XmlElement xml = saved.XmlSettings;
                com.bravoro.zendetro.controls.panels.ChartPanel loaded = (com.bravoro.zendetro.controls.panels.ChartPanel)com.bravoro.zendetro.controls.panels.TradePanel.TradePanelInstance.addChart(Utils.defaultSymbol, true, true);
                loaded.XmlSettings = xml;
                QuotesPanel quotes = (QuotesPanel)Field(loaded, "pnlQuotes");
                // Waits until the reloaded panel has a symbol before returning it.
                Until(() => quotes.getSymbol() != null);
                return quotes.getSymbol();
            }
        }

        public class Terminal : TerminalScreensTests.Terminal
        {
            /// <summary>
            /// The fixture starts the terminal with this file's Probe type, so the probe it holds
            /// has ReloadedQuotesView.
            /// </summary>
            public Terminal() : base(typeof(Probe))
            {
            }
        }

        readonly Probe probe;

        public QuotesViewRestoreTests(Terminal terminal)
        {
            // xUnit passes the class fixture in, so every test of the class shares the same probe.
            probe = (Probe)terminal.Probe;
        }

        [Fact]
        public void QuotesViewComesBackOnItsChartsSymbol()
        {
            Assert.Equal("EUR/USD", probe.ReloadedQuotesView());
        }
    }
}
