using System;
using System.Windows.Forms;
using System.Xml;
using com.bravoro.zendetro;
using com.bravoro.zendetro.gui.panel;
using com.bravoro.zendetro.util;
using ProTrader.Tests.Screens2;
using Xunit;

namespace ProTrader.Tests.Chart
{
    /// <summary>Screens › panel.quotes saved with the workspace and loaded again, in the terminal logged in to EMULATOR.</summary>
    public class QuotesViewRestoreTests : IClassFixture<QuotesViewRestoreTests.Terminal>
    {
        public class Probe : TerminalScreensTests.Probe
        {
            /// <summary>The symbol the reloaded quotes view lists ("ALL" for every instrument's ticks).</summary>
            public string ReloadedQuotesView()
            {
                com.bravoro.zendetro.controls.panels.ChartPanel saved = com.bravoro.zendetro.controls.panels.TradePanel.TradePanelInstance.addQuotesPanel(true, true);
                Application.DoEvents();
                XmlElement xml = saved.XmlSettings;
                com.bravoro.zendetro.controls.panels.ChartPanel loaded = (com.bravoro.zendetro.controls.panels.ChartPanel)com.bravoro.zendetro.controls.panels.TradePanel.TradePanelInstance.addChart(Utils.defaultSymbol, true, true);
                loaded.XmlSettings = xml;
                QuotesPanel quotes = (QuotesPanel)Field(loaded, "pnlQuotes");
                Until(() => quotes.getSymbol() != null);
                return quotes.getSymbol();
            }
        }

        public class Terminal : TerminalScreensTests.Terminal
        {
            public Terminal() : base(typeof(Probe))
            {
            }
        }

        readonly Probe probe;

        public QuotesViewRestoreTests(Terminal terminal)
        {
            probe = (Probe)terminal.Probe;
        }

        [Fact]
        public void QuotesViewComesBackOnItsChartsSymbol()
        {
            Assert.Equal("EUR/USD", probe.ReloadedQuotesView());
        }
    }
}
