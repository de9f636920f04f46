using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using com.bravoro.zendetro;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.controls.panels;
using com.bravoro.zendetro.controls.screen;
using com.bravoro.zendetro.gui.element;
using com.bravoro.zendetro.gui.panel;
using com.bravoro.zendetro.util;
using Crownwood.DotNetMagic.Controls;
using Xunit;

namespace ProTrader.Tests.Screens
{
    /// <summary>
    /// The terminal logged in to EMULATOR (TerminalScreensTests' terminal, its own application domain): the watchlist's
    /// add symbol through the instruments lookup, a watchlist row dragged onto a chart, and its rows through a later populate.
    /// </summary>
    public class WatchlistLookupTests : IClassFixture<WatchlistLookupTests.Terminal>
    {
        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

        public class Probe : TerminalScreensTests.Probe
        {
            static InformerPanel watchlist;

            /// <summary>The terminal's watchlist (every symbol, as the default workspace's), once EUR/USD is quoted.</summary>
            static InformerPanel Watchlist()
            {
                if (watchlist == null)
                {
                    BaseApplication.App.MultiDataCache.BrendingRules = ImageLists.GetBrending("brending").BrendingRules;
                    Utils.LoadCache = true;
                    watchlist = TradePanel.TradePanelInstance.addInformerPanel(true, true);
                    watchlist.ShowAllSymbols = true;
                }
                Until(() => Instrument("EUR/USD").LastQuote != null && Instrument("GBP/USD").LastQuote != null);
                return watchlist;
            }

            static IInstrument Instrument(string symbol)
            {
                return BaseApplication.App.MultiDataCache.getSortedInstruments().First(i => i.Name == symbol);
            }

            static Infor Row(string symbol)
            {
                return watchlist.list2.rowsList.OfType<Infor>().FirstOrDefault(i => i.instrument != null && i.instrument.Name.Trim() == symbol);
            }

            /// <summary>
            /// Removes the EUR/USD row, then adds EUR/USD back with add symbol (the lookup picks it as the user clicks its
            /// node, and OK): the new row's instrument against the quoted one, and the instruments the cache then holds.
            /// </summary>
            public string AddFromLookup()
            {
                Watchlist();
                watchlist.list2.table.ClearSelection();
                ((DataGridViewRow)watchlist.list2.rowItems[Row("EUR/USD").ItemId]).Selected = true;
                watchlist.removeSymbol(null, null);
                Timer pick = new Timer();
                pick.Interval = 100;
                pick.Tick += delegate
                {
                    InstrumentLookupPanel lookup = Application.OpenForms.OfType<InstrumentLookupPanel>().FirstOrDefault();
                    if (lookup == null)
                        return;
                    pick.Stop();
                    TreeControl tree = (TreeControl)typeof(BaseItemLookup).GetField("treeView", Any).GetValue(lookup.instrumentsLookup);
                    Until(() => Nodes(tree.Nodes).Any(n => "EUR/USD".Equals(((LookupItem)n.Tag).Value)));
                    Nodes(tree.Nodes).First(n => "EUR/USD".Equals(((LookupItem)n.Tag).Value)).Select();
                    Controls(lookup).OfType<Button>().First(b => b.Text == Resources.getResource("OK")).PerformClick();
                };
                pick.Start();
                typeof(InformerPanel).GetMethod("OnAddSymbolClick", Any).Invoke(watchlist, new object[] { null, EventArgs.Empty }); // modal
                pick.Dispose();
                Infor added = Row("EUR/USD");
                return (added != null && added.instrument == Instrument("EUR/USD")) + " " + BaseApplication.App.MultiDataCache.getSortedInstruments().Count(i => i.Name.Trim() == "EUR/USD");
            }

            /// <summary>
            /// A watchlist of every symbol with its GBP/USD row removed, then populated again as the main window's
            /// onLoadCache does after a reconnect: the symbols of its rows.
            /// </summary>
            public string RowsAfterARepopulate()
            {
                Watchlist();
                InformerPanel panel = TradePanel.TradePanelInstance.addInformerPanel(true, true);
                panel.ShowAllSymbols = true;
                panel.list2.table.ClearSelection();
                ((DataGridViewRow)panel.list2.rowItems[panel.list2.rowsList.OfType<Infor>().First(i => i.instrument.Name.Trim() == "GBP/USD").ItemId]).Selected = true;
                panel.removeSymbol(null, null);
                panel.populate();
                string rows = string.Join(",", panel.list2.rowsList.OfType<Infor>().Select(i => i.instrument.Name.Trim()));
                panel.Close();
                return rows;
            }

            /// <summary>
            /// A symbol box as the order entry's (UsualBehaviour false) holding USD/CHF and USD/JPY, on a shown form:
            /// "U" typed in it, then Escape. Whether its suggestion popup shows after each.
            /// </summary>
            public string TypeABeginningTwoSymbolsShare()
            {
                Form form = new Form();
                AdvancedComboBox box = new AdvancedComboBox();
                box.UsualBehaviour = false;
                box.AllowMultySelect = false;
                box.Items.AddRange(new object[] { "USD/CHF", "USD/JPY" });
                form.Controls.Add(box);
                form.Show();
                box.Focus();
                Form popup = (Form)typeof(AdvancedComboBox).GetField("toolTip", Any).GetValue(box);
                typeof(AdvancedComboBox).GetMethod("OnKeyPress", Any).Invoke(box, new object[] { new KeyPressEventArgs('U') });
                string shown = popup.Visible + " ";
                typeof(AdvancedComboBox).GetMethod("OnKeyDown", Any).Invoke(box, new object[] { new KeyEventArgs(Keys.Escape) });
                shown += popup.Visible;
                form.Close();
                return shown;
            }

            static IEnumerable<Node> Nodes(NodeCollection nodes)
            {
                foreach (Node node in nodes)
                {
                    yield return node;
                    foreach (Node child in Nodes(node.Nodes))
                        yield return child;
                }
            }

            static IEnumerable<Control> Controls(Control parent)
            {
                foreach (Control control in parent.Controls)
                {
                    yield return control;
                    foreach (Control child in Controls(control))
                        yield return child;
                }
            }

            /// <summary>
            /// With the EUR/USD row current and a EUR/USD chart open, two drags of the GBP/USD row by its name cell onto the
            /// chart: a press there, the drag the table then starts (its selected rows) dropped on the chart, the release
            /// over the chart. After each, the chart's symbol, whether the table edits, and the row's name cell.
            /// </summary>
            public string DragRowOntoChart()
            {
                Watchlist();
                ApplicationPanelNew chart = TradePanel.TradePanelInstance.addChart("EUR/USD", true, true);
                Application.DoEvents();
                AdvancedDataGridView table = watchlist.list2.table;
                table.CurrentCell = ((DataGridViewRow)watchlist.list2.rowItems[Row("EUR/USD").ItemId]).Cells[0];
                DataGridViewRow gbpUsd = (DataGridViewRow)watchlist.list2.rowItems[Row("GBP/USD").ItemId];
                System.Drawing.Rectangle cell = table.GetCellDisplayRectangle(0, gbpUsd.Index, false);
                Control chartControl = (Control)((com.bravoro.zendetro.chart.ChartWrapper)typeof(ChartPanel).GetField("chartWrapper", Any).GetValue(chart)).GetProChart();
                string states = "";
                for (int drag = 0; drag < 2; drag++)
                {
                    typeof(AdvancedDataGridView).GetMethod("OnMouseDown", Any).Invoke(table, new object[] { new MouseEventArgs(MouseButtons.Left, 1, cell.X + 5, cell.Y + 5, 0) });
                    object[] dragged = table.SelectedRows.Cast<DataGridViewRow>().Select(r => watchlist.list2.rows[r.Tag]).ToArray(); // as the table's drag
                    chartControl.GetType().GetMethod("_DragDrop", Any).Invoke(chartControl, new object[] { chartControl, new DragEventArgs(new DataObject(dragged), 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy) });
                    typeof(AdvancedDataGridView).GetMethod("OnMouseUp", Any).Invoke(table, new object[] { new MouseEventArgs(MouseButtons.Left, 1, -1, -1, 0) });
                    states += chart.getSymbol() + " " + table.IsEditing + " " + gbpUsd.Cells[0].FormattedValue + ";";
                }
                return states;
            }
        }

        /// <summary>One terminal for the class, as TerminalScreensTests starts it, with this class's probe.</summary>
        public class Terminal : TerminalScreensTests.Terminal
        {
            public Terminal() : base(typeof(Probe))
            {
            }
        }

        readonly Probe probe;

        public WatchlistLookupTests(Terminal terminal)
        {
            probe = (Probe)terminal.Probe;
        }

        [Fact]
        public void SymbolAddedFromTheLookupIsTheQuotedInstrument()
        {
            Assert.Equal("True 1", probe.AddFromLookup());
        }

        [Fact]
        public void RowsChangedByTheUserStayThroughAReconnectsPopulate()
        {
            Assert.Equal("EUR/USD", probe.RowsAfterARepopulate());
        }

        [Fact]
        public void ABeginningTwoSymbolsShareShowsTheirPopup()
        {
            Assert.Equal("True False", probe.TypeABeginningTwoSymbolsShare());
        }

        [Fact]
        public void RowDraggedOntoAChartSwitchesItAndStaysAsItWas()
        {
            Assert.Equal("GBP/USD False GBP/USD;GBP/USD False GBP/USD;", probe.DragRowOntoChart());
        }
    }
}
