using System.Linq;
using com.bravoro.zendetro.gui.panel;
using ProTrader.Tests.Screens;
using Xunit;

namespace ProTrader.Tests.Workspaces
{
    /// <summary>A second workspace tab (the shipped Default.wrk, its orders panel selected) hidden, then two Limit orders placed.</summary>
    public class HiddenTabPaintTests : IClassFixture<HiddenTabPaintTests.Terminal>
    {
        public class Probe : HiddenTabOrderTests.Probe
        {
            /// <summary>How often the hidden tab's orders table is painted while the orders come in and the terminal settles.</summary>
            public int PaintsWithTabHidden()
            {
                OrdersPanel orders = HideSecondTab<OrdersPanel>().Panels.OfType<OrdersPanel>().First();
                int paints = 0;
                // A painted table is hidden at once, so that one that repaints itself without end does not hold the test.
                orders.list2.table.Paint += delegate { paints++; orders.list2.table.Visible = false; };
                PlaceLimit(orders, 1.05);
                PlaceLimit(orders, 1.04);
                Settle();
                return paints;
            }
        }

        public class Terminal : TerminalScreensTests.Terminal
        {
            public Terminal() : base(typeof(Probe))
            {
            }
        }

        readonly Probe probe;

        public HiddenTabPaintTests(Terminal terminal)
        {
            probe = (Probe)terminal.Probe;
        }

        [Fact]
        public void HiddenTabsTableIsNotPaintedAsOrdersComeIn()
        {
            Assert.Equal(0, probe.PaintsWithTabHidden());
        }
    }
}
