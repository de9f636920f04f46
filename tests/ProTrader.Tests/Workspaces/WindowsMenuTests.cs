using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using com.bravoro.zendetro.controls;
using com.bravoro.zendetro.controls.panels;
using ProTrader.Tests.Screens;
using Xunit;

namespace ProTrader.Tests.Workspaces
{
    /// <summary>The main window's Windows menu: the entry of a panel that is not the active one, chosen.</summary>
    public class WindowsMenuTests : IClassFixture<WindowsMenuTests.Terminal>
    {
        public class Probe : TerminalScreensTests.Probe
        {
            /// <summary>Opens a chart and then an order entry, chooses the chart in the Windows menu; the panel made active.</summary>
            public string ChooseChart()
            {
                ApplicationPanelNew chart = TradePanel.TradePanelInstance.addChart("EUR/USD", true, true);
                TradePanel.TradePanelInstance.addNewOrderPanel(true, true);
                Application.DoEvents();
                com.bravoro.zendetro.gui.NetTrader window = com.bravoro.zendetro.gui.NetTrader.getInstance();
                ToolStripMenuItem menu = (ToolStripMenuItem)Field(window, "menuWindows");
                menu.ShowDropDown();
                Application.DoEvents();
                menu.DropDownItems.OfType<ToolStripItem>().First(i => i.Tag == chart).PerformClick();
                Application.DoEvents();
                return window.ActiveWorkSpace.ActivePanel.Text;
            }
        }

        public class Terminal : TerminalScreensTests.Terminal
        {
            public Terminal() : base(typeof(Probe))
            {
            }
        }

        readonly Probe probe;

        public WindowsMenuTests(Terminal terminal)
        {
            probe = (Probe)terminal.Probe;
        }

        [Fact]
        public void ChoosingAPanelMakesItTheActiveOne()
        {
            Assert.Equal("panel.chart EUR/USD 1M", probe.ChooseChart());
        }
    }
}
