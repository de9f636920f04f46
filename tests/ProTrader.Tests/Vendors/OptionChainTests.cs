using System;
using System.Windows.Forms;
using com.bravoro.zendetro;
using com.bravoro.zendetro.commons.connection;
using com.bravoro.zendetro.gui.element;
using com.bravoro.zendetro.gui.panel;
using Xunit;

namespace ProTrader.Tests.Vendors
{
    /// <summary>The options panel's chain, fed by the Ameritrade plug-in from its stand-in server.</summary>
    [Collection("VendorServices")]
    public class OptionChainTests
    {
        /// <summary>IBM's chain in a chain panel lower than its rows: both expiries' headers show, from the top.</summary>
        [Fact]
        public void BothExpiriesOfTheChainShow()
        {
            // The Ameritrade tests' set-up loads the plug-in with its API library.
            new AmeritradeVendorTests().Dispose();
            using (AmeritradeServer.AmeritradeServer server = new AmeritradeServer.AmeritradeServer(0, "trader", "secret"))
            using (Form form = new Form { Height = 200 })
            {
                Connection conn;
                BaseApplication app = AmeritradeCloseTests.App(server, form, out conn);
                try
                {
                    Assert.Null(app.ConnectionList.StartConnect("Ameritrade", false));
                    OptionChainPanel chain = new OptionChainPanel(app.MultiDataCache.getInstrumentByName("IBM")) { Dock = DockStyle.Fill };
                    form.Controls.Add(chain);
                    // Two expiries of five strikes, each under its header.
                    for (DateTime end = DateTime.Now.AddSeconds(10); chain.FPutGrid.Rows.Count + chain.FCallGrid.Rows.Count < 24 && DateTime.Now < end; System.Threading.Thread.Sleep(50))
                        Application.DoEvents();
                    foreach (AdvancedDataGridView grid in new[] { chain.FCallGrid, chain.FPutGrid })
                    {
                        Assert.Equal(2, grid.GroupedRows.Count);
                        Assert.All(grid.GroupedRows, header => Assert.True(header.Displayed));
                    }
                }
                finally { app.ConnectionList.DisconnectAll(); }
            }
        }
    }
}
