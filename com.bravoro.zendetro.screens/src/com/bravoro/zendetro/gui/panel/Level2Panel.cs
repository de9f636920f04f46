/*
 * Shows a level-2 order book for one instrument, either as two side-by-side grids of bids and asks
 * or as one combined grid with asks stacked above bids around a central price column. Setting
 * Instrument unsubscribes from the old instrument's quote controller, clears the grids, subscribes
 * the new one and redraws at once. Incoming quotes arrive through newQuote, which redraws at most
 * once per refresh interval and otherwise only raises the NeedsUpdate flag. DoUpdate picks
 * UpdateTable or UpdateSingleTable by ViewMode; both read the book from the quote controller, fill
 * rows on the grid's UI thread while holding the collection's Synchronizer, then raise
 * OnUpdateTable. Row colours come from monitored prices, monitored MMIDs, the clicked row and up
 * to five price layers, and the mouse handlers turn clicks, double clicks, header right clicks and
 * drags into the panel's events.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Xml;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.util;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.gui.element;
using com.bravoro.zendetro.cash;

using com.bravoro.zendetro.gui;
using static com.bravoro.zendetro.util.Const;
using Crownwood.DotNetMagic.Controls;
using static com.bravoro.zendetro.util.XmlSaverLoader;

namespace com.bravoro.zendetro.gui.panel {
    /// <summary>
    /// Implements IQuoteListener so a quote controller can push messages into newQuote. The panel
    /// owns three grids and shows either the bid/ask pair with a splitter or the single combined
    /// grid, never both.
    /// </summary>
    public class Level2Panel : Panel, IQuoteListener {
        private Splitter splitter;
        private IInstrument instrument;
        /// <summary>
        /// Starts as DoubleGrid, which matches the constructor leaving the single grid hidden and
        /// the bid/ask pair visible.
        /// </summary>
        private Level2ViewMode viewMode = Level2ViewMode.DoubleGrid;
        public AdvancedDataGridView FBidsGrid;
        public AdvancedDataGridView FAsksGrid;
        public AdvancedDataGridView FSingleGrid;
        /// <summary>
        /// Zero or negative means no cap; a positive value stops UpdateGrid once the visible row
        /// index passes it. UpdateSingleGrid ignores it.
        /// </summary>
        private int maxLinesCount = -1;
        private bool showNASD = true;
        private bool showISLD = true;
        private bool showARCA = true;

        /// <summary>
        /// Prices the user wants highlighted; rows at any of these prices get monitorColor2, which
        /// outranks every other colour choice.
        /// </summary>
        private List<float> monitorPrices = new List<float>();
        private bool autoSize = true;
        /// <summary>
        /// One shade for each of the first five distinct price levels on a side; indexed by the
        /// layer counter in the fill loops, so index 4 also covers every deeper level.
        /// </summary>
        private Color[] layerColors = new Color[5];
        private Color monitorColor1;
        private Color monitorColor2;
        private Color findColor;


        /// <summary>
        /// Compared against MMIDs after NormalizeMMID, so entries must be in normalized form to
        /// match; matching rows get monitorColor1 unless the price is also monitored.
        /// </summary>
        private List<String> monitorMMIDs = new List<string>();

        /// <summary>
        /// Invoked after each redraw with the number of rows not displayed in the bid and ask grids
        /// (the single grid's count is passed twice).
        /// </summary>
        private OnUpdateDelegate onUpdateTable;
        public event OnUpdateDelegate OnUpdateTable {
            add { onUpdateTable += value; }
            remove { onUpdateTable -= value; }
        }
        private EventHandler clickSymbolPrice;
        public event EventHandler ClickSymbolPrice {
            add { clickSymbolPrice += value; }
            remove { clickSymbolPrice -= value; }
        }
        private EventHandler clickSymbol;
        public event EventHandler ClickSymbol {
            add { clickSymbol += value; }
            remove { clickSymbol -= value; }
        }
        private EventHandler gridHeaderContextMenuClick;
        public event EventHandler GridHeaderContextMenuClick {
            add { gridHeaderContextMenuClick += value; }
            remove { gridHeaderContextMenuClick -= value; }
        }

        /// <summary>
        /// Visible ask rows in the single grid after the last redraw; AskHeigth uses it to find the
        /// scroll position of the ask/bid boundary.
        /// </summary>
        private int askRowsCount = 0;
        private bool showGrid = false;

        /// <summary>
        /// Maps each normalized MMID to whether its quotes are drawn; IsVisible adds unseen MMIDs
        /// as visible, and Clear empties it so every market maker shows again.
        /// </summary>
        public Dictionary<String, bool> marketMakersVisibility = new Dictionary<string, bool>();

        /// <summary>
        /// Assigning Instrument here already subscribes and calls DoUpdate; the grids are still
        /// null at that point, and Clear skips null grids.
        /// </summary>
        public Level2Panel(
            String quoteVendorName,
            IInstrument instr) {

            Instrument = instr;

            // For the vendor names "DFM" and "ADSM" the first column header comes from an
            // order-number resource key; for any other vendor it shows the MPID header.
            FBidsGrid = CreateDoubleGrid((quoteVendorName == "DFM" || quoteVendorName == "ADSM") ? "inf.number.order.bid" : "inf.MPID");
            // Column index 2 is the Size column, so its header is replaced with the side name to
            // tell the two grids apart.
            FBidsGrid.Columns[2].HeaderText = "Bids";
            FBidsGrid.DragDrop += new DragEventHandler(this.OnGridDragDrop);
            FBidsGrid.DragEnter += new DragEventHandler(this.OnGridDragEnter);
            FBidsGrid.MouseDragDrop += new MouseEventHandler(this.OnGridMouseDragDrop);
            FBidsGrid.Dock = DockStyle.Left;
            // Uses the panel's width at construction time; OnResize recomputes the half width
            // whenever the panel is resized in double-grid mode.
            FBidsGrid.Width = Width / 2;

            //splitter
            splitter = new Splitter();
            splitter.Name = "splitter1";
            splitter.TabIndex = 0;
            splitter.TabStop = false;
            splitter.Dock = DockStyle.Left;
            splitter.MinSize = 50;
            splitter.MinExtra = 50;

            FAsksGrid = CreateDoubleGrid((quoteVendorName == "DFM" || quoteVendorName == "ADSM") ? "inf.number.order.ask" : "inf.MPID");
            FAsksGrid.Dock = DockStyle.Fill;
            FAsksGrid.DragDrop += new DragEventHandler(this.OnGridDragDrop);
            FAsksGrid.DragEnter += new DragEventHandler(this.OnGridDragEnter);
            FAsksGrid.MouseDragDrop += new MouseEventHandler(this.OnGridMouseDragDrop);
            FAsksGrid.Columns[2].HeaderText = "Asks";

            // WinForms docks controls from the end of the collection first, so the bids grid takes
            // the left edge, the splitter sits beside it and the asks grid fills the remaining
            // space.
            this.Controls.AddRange(new Control[] { FAsksGrid, splitter, FBidsGrid });

            // Column width and visibility changes are mirrored between the two grids by column
            // index, keeping the bid and ask layouts identical.
            FBidsGrid.ColumnWidthChanged += new DataGridViewColumnEventHandler(OnBidsColumnWidthChanged);
            FAsksGrid.ColumnWidthChanged += new DataGridViewColumnEventHandler(OnAsksColumnWidthChanged);
            FBidsGrid.ColumnStateChanged += new DataGridViewColumnStateChangedEventHandler(OnBidsColumnStateChanged);
            FAsksGrid.ColumnStateChanged += new DataGridViewColumnStateChangedEventHandler(OnAsksColumnStateChanged);

            // The single grid uses the ask-side header key for both of its MMID columns.
            FSingleGrid = CreateSingleGrid((quoteVendorName == "DFM" || quoteVendorName == "ADSM") ? "inf.number.order.ask" : "inf.MPID");
            FSingleGrid.Dock = DockStyle.Fill;
            FSingleGrid.Visible = false;
            FSingleGrid.DragDrop += new DragEventHandler(this.OnGridDragDrop);
            FSingleGrid.DragEnter += new DragEventHandler(this.OnGridDragEnter);
            FSingleGrid.MouseDragDrop += new MouseEventHandler(this.OnGridMouseDragDrop);
            this.Controls.Add(FSingleGrid);

            // Default shades for price layers one to five; LayerColor1 to LayerColor5 replace them
            // individually.
            layerColors[0] = Color.FromArgb(255, 255, 192);
            layerColors[1] = Color.FromArgb(255, 255, 255);
            layerColors[2] = Color.FromArgb(224, 224, 224);
            layerColors[3] = Color.FromArgb(192, 192, 192);
            layerColors[4] = Color.FromArgb(128, 128, 128);

            // Monitored MMIDs are drawn in yellow and monitored prices in red unless the colour
            // properties change them.
            monitorColor1 = Color.Yellow;
            monitorColor2 = Color.Red;
            findColor = Color.LightBlue;
        }

        private void EnableDrop() {
            AllowDrop = true;
        }

        /// <summary>
        /// Registers the panel with the instrument's quote controller under the trimmed name.
        /// Returns false without registering when the instrument, its cache, its controller or a
        /// non-blank name is missing.
        /// </summary>
        private bool Subscribe(IInstrument instr) {
            if (instr != null && instr.DataCache != null &&
                instr.DataCache.QuoteController != null &&
                instr.Name != null && instr.Name.Trim().Length > 0) {

                instr.DataCache.QuoteController.addListener(
                    instr.Name.Trim(), this, 2);

                return true;
            } else {
                return false;
            }
        }

        /// <summary>
        /// Mirrors Subscribe with the same guards and the same trimmed name, so a listener added by
        /// Subscribe is removed under the identical key.
        /// </summary>
        private bool Unsubscribe(IInstrument instr) {
            if (instr != null && instr.DataCache != null &&
                instr.DataCache.QuoteController != null &&
                instr.Name != null && instr.Name.Trim().Length > 0) {

                instr.DataCache.QuoteController.removeListener(
                    instr.Name.Trim(), this, 2);

                return true;
            } else {
                return false;
            }
        }
        /// <summary>
        /// Switching instruments runs in a fixed order: drop the old subscription, empty the grids
        /// and the visibility map, store the new value, subscribe, then redraw immediately. Setting
        /// null leaves the panel empty and unsubscribed.
        /// </summary>
        public IInstrument Instrument {
            get { return instrument; }
            set {
                if (instrument != null) {
                    Unsubscribe(instrument);
                }

                // Clearing before the swap keeps rows of the previous symbol from showing until
                // the next quote arrives.
                Clear();

                instrument = value;

                if (instrument != null) {
                    Subscribe(instrument);
                }

                // Forces a redraw from whatever book the controller already holds, instead of
                // waiting for the next quote.
                DoUpdate();
            }
        }

        protected override void Dispose(bool disposing) {
            if (instrument != null) {
                Unsubscribe(instrument);
            }
            if (disposing) {

                // Going through the Instrument setter also empties the grids and the visibility
                // map while the controls still exist.
                Instrument = null;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Scrolls the visible layout to the given row; in double-grid mode both grids move
        /// together so bids and asks of the same depth stay aligned. Values at or beyond a grid's
        /// row count are ignored for that grid.
        /// </summary>
        public void SetScroll(int value) {
            if (viewMode == Level2ViewMode.SingleGrid) {
                if (value < FSingleGrid.Rows.Count) {
                    FSingleGrid.FirstDisplayedScrollingRowIndex = value;
                }
            } else {
                if (value < FBidsGrid.Rows.Count) {
                    FBidsGrid.FirstDisplayedScrollingRowIndex = value;
                }
                if (value < FAsksGrid.Rows.Count) {
                    FAsksGrid.FirstDisplayedScrollingRowIndex = value;
                }
            }
        }

        /// <summary>
        /// Only grows the collection, adding blank rows built for the current view mode; surplus
        /// rows are removed by the trim loops at the end of UpdateGrid and UpdateSingleGrid.
        /// </summary>
        private void EnsureRowCount(DataGridViewRowCollection rows, int count) {
            int difference = rows.Count - count;
            if (difference < 0) {
                for (int i = 0; i < -difference; i++) {
                    rows.Add(CreateRow(viewMode));
                }
            }
        }

        /// <summary>
        /// Each grid is null-checked because the constructor assigns Instrument, and thus calls
        /// this, before any grid exists.
        /// </summary>
        public void Clear() {
            if (FBidsGrid != null) {
                FBidsGrid.Rows.Clear();
            }
            if (FAsksGrid != null) {
                FAsksGrid.Rows.Clear();
            }
            if (FSingleGrid != null) {
                FSingleGrid.Rows.Clear();
            }
            //make all market makers visible again
            marketMakersVisibility.Clear();
        }

        /// <summary>
        /// Builds a blank row of text cells whose count depends on the mode; a mode other than the
        /// two handled yields a row with no cells.
        /// </summary>
        private DataGridViewRow CreateRow(Level2ViewMode mode) {
            DataGridViewRow row = new DataGridViewRow();
            row.Height = 16;

            int cellCount = 0;
            if (mode == Level2ViewMode.SingleGrid) {
                cellCount = 9;
            } else if (mode == Level2ViewMode.DoubleGrid) {
                cellCount = 6;
            }

            for (int i = 0; i < cellCount; i++) {
                row.Cells.Add(new AdvancedDataGridViewTextBoxCell());
            }

            return row;
        }

        /// <summary>
        /// Builds one side of the double layout with eight columns in a fixed order: MMID, price,
        /// size, time, average price, total volume, source and row number. FillRow and the click
        /// handlers address cells by these positions, so reordering the array requires changing
        /// them too.
        /// </summary>
        private AdvancedDataGridView CreateDoubleGrid(String mmidResourceKey) {
            AdvancedDataGridView grid = new AdvancedDataGridView();
            grid.BeginInit();

            grid.Columns.AddRange(new AdvancedDataGridViewTextBoxColumn[] {
                new AdvancedDataGridViewTextBoxColumn("<1>", Resources.getResource(mmidResourceKey), AdvancedDataGridViewTextBoxColumnSortRule.Text),
                new AdvancedDataGridViewTextBoxColumn("<2>", Resources.getResource("inf.Price"), AdvancedDataGridViewTextBoxColumnSortRule.Text),
                new AdvancedDataGridViewTextBoxColumn("<3>", Resources.getResource("inf.Size"), AdvancedDataGridViewTextBoxColumnSortRule.Text),
                new AdvancedDataGridViewTextBoxColumn("<4>", Resources.getResource("inf.Time"), AdvancedDataGridViewTextBoxColumnSortRule.Text),
                new AdvancedDataGridViewTextBoxColumn("<5>", Resources.getResource("inf.AvgPrice"), AdvancedDataGridViewTextBoxColumnSortRule.Text),
                new AdvancedDataGridViewTextBoxColumn("<6>", Resources.getResource("inf.TotalVol"), AdvancedDataGridViewTextBoxColumnSortRule.Text),
                new AdvancedDataGridViewTextBoxColumn("<7>", Resources.getResource("inf.Source"), AdvancedDataGridViewTextBoxColumnSortRule.Text),
                new AdvancedDataGridViewTextBoxColumn("<8>", Resources.getResource("inf.number"), AdvancedDataGridViewTextBoxColumnSortRule.Text) });
            // Average price, total volume, source and row number are filled on every update but
            // hidden until the user shows them.
            grid.Columns["<5>"].Visible = false;
            grid.Columns["<6>"].Visible = false;
            grid.Columns["<7>"].Visible = false;
            grid.Columns["<8>"].Visible = false;
            grid.ShowGrid = false;
            // Rows are kept in book order by the update loop, so header-click sorting is switched
            // off on every column.
            foreach (DataGridViewColumn column in grid.Columns) {
                column.SortMode = DataGridViewColumnSortMode.NotSortable;
            }
            grid.RowHeadersVisible = false;
            grid.Dock = DockStyle.Fill;
            grid.BackgroundColor = Color.White;
            grid.BorderStyle = BorderStyle.None;
            grid.AllowUserToResizeRows = false;
            grid.AllowUserToAddRows = false;
            grid.AllowUserToOrderColumns = true;
            grid.AllowUserToDeleteRows = false;
            grid.RowTemplate.Height = 14;
            grid.DefaultCellStyle.Font = guiHelper.FONT_DEFAULT;
            grid.GridColor = Color.LightGray;
            grid.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            grid.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            grid.ColumnHeadersDefaultCellStyle.BackColor = Color.WhiteSmoke;
            grid.ColumnHeadersDefaultCellStyle.WrapMode = DataGridViewTriState.False;
            grid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            grid.ColumnHeadersHeight = 18;
            grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            grid.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.None;
            grid.ClipboardCopyMode = DataGridViewClipboardCopyMode.EnableAlwaysIncludeHeaderText;
            grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            grid.EditMode = DataGridViewEditMode.EditProgrammatically;
            grid.MultiSelect = false;
            grid.AllowDrop = true;
            // Only a horizontal scroll bar is shown; vertical position is driven through
            // SetScroll.
            grid.ScrollBars = ScrollBars.Horizontal;
            grid.ReadOnly = true;
            grid.AutoShrink = true;

            //change sorting:
            grid.BlockSorting = true;
            // Together with FillRow copying the back colour into SelectionBackColor, this makes
            // selected rows look like unselected ones, so the layer colours stay visible.
            grid.DefaultCellStyle.SelectionForeColor = grid.DefaultCellStyle.ForeColor;

            grid.AllowColumnFiltering = false;

            // disable the cell tool tip
            grid.ShowCellToolTips = false;

            // Cell clicks and double clicks, and right clicks on headers, are routed to shared
            // handlers that tell the grids apart by comparing sender.
            grid.CellMouseClick += new DataGridViewCellMouseEventHandler(this.OnGridCellMouseClick);
            grid.CellDoubleClick += new DataGridViewCellEventHandler(this.OnGridCellDoubleClick);
            grid.MouseDown += new MouseEventHandler(this.OnGridMouseDown);
            grid.Click += new EventHandler(this.OnGridClick);
            grid.DoubleClick += new EventHandler(this.OnGridDoubleClick);

            // The header context menu is rebuilt for the columns added above, with grouping turned
            // off.
            grid.ColumnHeaderContextMenu.UpdateMenuItems();
            grid.ColumnHeaderContextMenu.AllowGrouping = false;

            grid.EndInit();
            return grid;
        }


        private void OnGridDoubleClick(Object sender, EventArgs e) {
        }

        private void OnGridClick(object sender, EventArgs e) {
        }

        /// <summary>
        /// Redraws the double layout from the controller's current book for the instrument name.
        /// Nothing happens when there is no instrument, cache, controller or book, and the
        /// OnUpdateTable callback only fires when a book was found.
        /// </summary>
        public void UpdateTable() {
            Level2CashItem level2CashItem = null;
            if (instrument != null && instrument.DataCache != null && instrument.DataCache.QuoteController != null) {
                level2CashItem = instrument.DataCache.QuoteController.GetLevel2Cash(instrument.Name);
                if (level2CashItem != null) {
                    UpdateGrid(FBidsGrid, level2CashItem.Bids);
                    UpdateGrid(FAsksGrid, level2CashItem.Asks);
                    if (onUpdateTable != null) {
                        // When UpdateGrid was marshalled with BeginInvoke, this runs before the
                        // grids are refilled, so the counts reflect the previous redraw.
                        onUpdateTable(this, FBidsGrid.NotDisplayedRowsCount, FAsksGrid.NotDisplayedRowsCount);
                    }
                }
            }
        }

        private delegate void UpdateGridDelegate(AdvancedDataGridView list, Level2Collection lev2Collect);
        /// <summary>
        /// Fills one grid from a side of the book. Called off the UI thread it re-posts itself with
        /// BeginInvoke and returns at once; on the UI thread it walks the collection's cursor while
        /// holding its Synchronizer, which serializes it with any other code locking the same
        /// object.
        /// </summary>
        private void UpdateGrid(AdvancedDataGridView grid, Level2Collection levels) {

            if (grid.InvokeRequired) {
                grid.BeginInvoke(new UpdateGridDelegate(this.UpdateGrid), new object[] { grid, levels });
            } else {
                lock (levels.Synchronizer) {
                    // Pre-creates up to 500 rows so rows[rowIndex] is valid; hidden quotes leave
                    // some rows unused, which the trim loop removes afterwards.
                    EnsureRowCount(grid.Rows, Math.Min(levels.Count, 500));
                    levels.Reset();
                    int rowIndex = 0;

                    // The layer starts at -1 and the reference price at 0, so the first quote with
                    // a nonzero price moves to layer 0.
                    int layer = -1;
                    float layerPrice = 0;

                    // Running totals over all items, hidden ones included, give each level its
                    // cumulative size and volume-weighted average price.
                    int totalVolume = 0;
                    int previousVolume = 0;
                    float vwap = 0;
                    float previousVwap = 0;

                    int processed = 0;
                    while (true) {
                        Level2Item item = levels.Current;
                        if (item != null) {
                            Quote2Message quote = item.Quote;
                            processed++;

                            // At most 500 items are processed, matching the 500-row ceiling used
                            // when growing the grid.
                            if (processed > 500) {
                                break;
                            }

                            totalVolume += quote.size;
                            item.AggregatedVolume = totalVolume;
                            // Cumulative VWAP: with 100 at 10.00 then 200 at 10.50, the first step
                            // gives (0*0 + 10*100)/(0+100) = 10.00 and the second (10*100 +
                            // 10.5*200)/(100+200) = 10.333.
                            vwap = (float)(((previousVwap * previousVolume) + (quote.Price * quote.Size)) / (previousVolume + quote.Size));
                            item.VWAPrice = vwap;

                            previousVwap = vwap;
                            previousVolume = totalVolume;


                            // Visibility is decided after accumulation, so a hidden market maker's
                            // size still counts in the totals shown on later rows.
                            if (IsVisible(quote)) {
                                DataGridViewRow row = grid.Rows[rowIndex];
                                float price = quote.Price;
                                // Moves to the next layer whenever the price differs from the
                                // previous layer price, up to layer 4. Prices 10.0, 10.0, 9.9 give
                                // layers 0, 0, 1; every level after the fifth distinct price stays
                                // in layer 4.
                                if (layer < 4 && Math.Abs(layerPrice - price) > 0.00000001) {
                                    layerPrice = price;
                                    layer++;
                                }
                                String mmid = NormalizeMMID(quote.MMID);
                                // Colour priority: monitored price first, then monitored MMID,
                                // then the row the user last clicked on this side, and finally the
                                // layer shade.
                                if (ContainsMonitorPrice(price) >= 0) {
                                    FillRow(row, mmid, quote, rowIndex, item.AggregatedVolume, item.VWAPrice, monitorColor2);
                                } else if (monitorMMIDs.Contains(mmid)) {
                                    FillRow(row, mmid, quote, rowIndex, item.AggregatedVolume, item.VWAPrice, monitorColor1);
                                } else {
                                    // clickedSide 1 marks the bids grid and 2 the asks grid, so
                                    // the highlight is drawn only on the side where the row was
                                    // clicked.
                                    if ((rowIndex == clickedRowIndex) && ((grid == FBidsGrid && clickedSide == 1) || (grid == FAsksGrid && clickedSide == 2))) {
                                        FillRow(row, mmid, quote, rowIndex, item.AggregatedVolume, item.VWAPrice, Color.Aquamarine);
                                    } else {
                                        FillRow(row, mmid, quote, rowIndex, item.AggregatedVolume, item.VWAPrice, layerColors[layer]);
                                    }
                                }
                                rowIndex++;
                            }
                        }
                        // && binds tighter than ||, so the loop ends when a positive cap is passed
                        // or the cursor has no next item. With MaxLinesCount 10 it stops once
                        // rowIndex reaches 11.
                        if (maxLinesCount > 0 && rowIndex > maxLinesCount || !levels.HasNext()) {
                            break;
                        }
                        levels.MoveNext();
                    }
                    // Removes rows left over from a deeper previous book or from hidden quotes, so
                    // the row count equals the rows just filled.
                    while (grid.Rows.Count != rowIndex) {
                        grid.Rows.RemoveAt(grid.Rows.Count - 1);
                    }
                }
            }
        }

        /// <summary>
        /// Writes one double-layout row. The style is touched only when the ARGB value changes,
        /// avoiding a restyle on every quote, and the selection colour follows the back colour so
        /// selection does not hide it.
        /// </summary>
        private void FillRow(DataGridViewRow row, string mmid, Quote2Message quote, int rowIndex, int aggregatedVolume, float vwap, Color color) {

            bool colorChanged = (row.DefaultCellStyle.BackColor.ToArgb() != color.ToArgb());
            if (colorChanged) {
                row.DefaultCellStyle.BackColor = color;
                row.DefaultCellStyle.SelectionBackColor = row.DefaultCellStyle.BackColor;
            }

            row.Cells[0].Value = mmid;
            // Without an instrument the price falls back to four decimals.
            row.Cells[1].Value = (instrument != null) ? instrument.formatPrice(quote.Price) : quote.Price.ToString("f4");
            // In lots mode sizes are divided by the instrument's lot size; when that quotient is
            // under 0.01 the raw size is shown instead, so small orders do not display as zero
            // lots.
            if (BaseApplication.App.Settings.ShowLots) {
                if (((instrument != null) ? quote.Size / instrument.LotSize : quote.Size) < 0.01) {
                    row.Cells[2].Value = Utils.DecimalFormat.FormatDouble(quote.Size);
                } else {
                    row.Cells[2].Value = instrument.formatPrice((instrument != null) ? (quote.Size / instrument.LotSize) : quote.Size);
                }
            } else {
                row.Cells[2].Value = (instrument != null) ? instrument.formatPrice(quote.Size) : quote.Size.ToString();
            }
            // Quote time is converted to local time using the application settings and the
            // instrument's data cache before formatting.
            row.Cells[3].Value = (instrument != null) ?
                Utils.getLocalTime(quote.Time, BaseApplication.App.Settings, instrument.DataCache).ToLongTimeString() : quote.Time.ToLongTimeString();
            row.Cells[4].Value = vwap.ToString("f4");

            if (BaseApplication.App.Settings.ShowLots) {
                row.Cells[5].Value = (instrument != null) ? instrument.formatPrice(aggregatedVolume / instrument.LotSize) : Utils.DecimalFormat.FormatLong(aggregatedVolume);
            } else {
                row.Cells[5].Value = (instrument != null) ? instrument.formatPrice(aggregatedVolume) : Utils.DecimalFormat.FormatLong(aggregatedVolume);
            }
            row.Cells[6].Value = quote.Source;
            // The hidden row-number column records the row's position among visible rows for this
            // redraw.
            row.Cells[7].Value = String.Concat(rowIndex);
        }

        /// <summary>
        /// Builds the combined layout with thirteen columns mirrored around the price: bid time,
        /// MMID, source, size, total volume and average price on the left, price in the middle,
        /// then the ask counterparts in reverse order. FillSingleRow writes cells by these
        /// positions.
        /// </summary>
        private AdvancedDataGridView CreateSingleGrid(String mmidResourceKey) {
            AdvancedDataGridView grid = new AdvancedDataGridView();
            grid.BeginInit();
            grid.Columns.AddRange(new AdvancedDataGridViewTextBoxColumn[] {
                new AdvancedDataGridViewTextBoxColumn("<1>", Resources.getResource("inf.Time"), AdvancedDataGridViewTextBoxColumnSortRule.Text),
                new AdvancedDataGridViewTextBoxColumn("<2>", Resources.getResource(mmidResourceKey), AdvancedDataGridViewTextBoxColumnSortRule.Text),
                new AdvancedDataGridViewTextBoxColumn("<3>", Resources.getResource("inf.Source"), AdvancedDataGridViewTextBoxColumnSortRule.Text),
                new AdvancedDataGridViewTextBoxColumn("<4>", "Bid " + Resources.getResource("inf.Size"), AdvancedDataGridViewTextBoxColumnSortRule.Text),
                new AdvancedDataGridViewTextBoxColumn("<5>", "Bid " + Resources.getResource("inf.TotalVol"), AdvancedDataGridViewTextBoxColumnSortRule.Text),
                new AdvancedDataGridViewTextBoxColumn("<6>", "Bid " + Resources.getResource("inf.AvgPrice"), AdvancedDataGridViewTextBoxColumnSortRule.Text),
                new AdvancedDataGridViewTextBoxColumn("<7>", Resources.getResource("inf.Price"), AdvancedDataGridViewTextBoxColumnSortRule.Text),
                new AdvancedDataGridViewTextBoxColumn("<8>", "Ask " + Resources.getResource("inf.AvgPrice"), AdvancedDataGridViewTextBoxColumnSortRule.Text),
                new AdvancedDataGridViewTextBoxColumn("<9>", "Ask " + Resources.getResource("inf.TotalVol"), AdvancedDataGridViewTextBoxColumnSortRule.Text),
                new AdvancedDataGridViewTextBoxColumn("<10>", "Ask " + Resources.getResource("inf.Size"), AdvancedDataGridViewTextBoxColumnSortRule.Text),
                new AdvancedDataGridViewTextBoxColumn("<11>", Resources.getResource("inf.Source"), AdvancedDataGridViewTextBoxColumnSortRule.Text),
                new AdvancedDataGridViewTextBoxColumn("<12>", Resources.getResource(mmidResourceKey), AdvancedDataGridViewTextBoxColumnSortRule.Text),
                new AdvancedDataGridViewTextBoxColumn("<13>", Resources.getResource("inf.Time"), AdvancedDataGridViewTextBoxColumnSortRule.Text)});
            // Both sides' total-volume and average-price columns start hidden, leaving time, MMID,
            // source and size around the price.
            grid.Columns["<5>"].Visible = false;
            grid.Columns["<6>"].Visible = false;
            grid.Columns["<8>"].Visible = false;
            grid.Columns["<9>"].Visible = false;

            // The central price column is bold and centred so the price ladder reads as a spine
            // between the two sides.
            grid.Columns["<7>"].DefaultCellStyle.Font = new Font(grid.DefaultCellStyle.Font, FontStyle.Bold);
            grid.Columns["<7>"].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;

            foreach (DataGridViewColumn column in grid.Columns) {
                column.SortMode = DataGridViewColumnSortMode.NotSortable;
            }
            grid.ShowGrid = false;
            grid.RowHeadersVisible = false;
            grid.Dock = DockStyle.Fill;
            grid.BackgroundColor = Color.White;
            grid.BorderStyle = BorderStyle.None;
            grid.AllowUserToResizeRows = false;
            grid.AllowUserToAddRows = false;
            grid.AllowUserToOrderColumns = true;
            grid.AllowUserToDeleteRows = false;
            grid.RowTemplate.Height = 14;
            grid.DefaultCellStyle.Font = guiHelper.FONT_DEFAULT;
            grid.GridColor = Color.LightGray;
            grid.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            grid.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            grid.ColumnHeadersDefaultCellStyle.BackColor = Color.WhiteSmoke;
            grid.ColumnHeadersDefaultCellStyle.WrapMode = DataGridViewTriState.False;
            grid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            grid.ColumnHeadersHeight = 18;
            grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            grid.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.None;
            grid.ClipboardCopyMode = DataGridViewClipboardCopyMode.EnableAlwaysIncludeHeaderText;
            grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            grid.EditMode = DataGridViewEditMode.EditProgrammatically;
            grid.MultiSelect = false;
            grid.AllowDrop = true;
            grid.ScrollBars = ScrollBars.Horizontal;
            grid.ReadOnly = true;
            //change sorting:
            grid.BlockSorting = true;
            grid.AutoShrink = true;
            grid.AllowDrop = true;
            grid.DefaultCellStyle.SelectionForeColor = grid.DefaultCellStyle.ForeColor;
            // disable the cell tool tip
            grid.ShowCellToolTips = false;
            grid.AllowColumnFiltering = false;

            // Plain Click and DoubleClick are not hooked here, unlike the double-grid builder.
            grid.CellMouseClick += new DataGridViewCellMouseEventHandler(this.OnGridCellMouseClick);
            grid.CellDoubleClick += new DataGridViewCellEventHandler(this.OnGridCellDoubleClick);
            grid.MouseDown += new MouseEventHandler(this.OnGridMouseDown);
            grid.ColumnHeaderContextMenu.UpdateMenuItems();
            grid.ColumnHeaderContextMenu.AllowGrouping = false;

            grid.EndInit();
            return grid;
        }

        /// <summary>
        /// Redraws the combined layout. askRowsCount is primed with the full ask count, then
        /// UpdateSingleGrid replaces it with the number of visible asks when it runs synchronously.
        /// </summary>
        public void UpdateSingleTable() {
            Level2CashItem level2CashItem = null;
            if (instrument != null && instrument.DataCache != null && instrument.DataCache.QuoteController != null) {
                level2CashItem = instrument.DataCache.QuoteController.GetLevel2Cash(instrument.Name);

                if (level2CashItem != null) {
                    askRowsCount = level2CashItem.Asks.Count;
                    UpdateSingleGrid(FSingleGrid, level2CashItem.Asks, level2CashItem.Bids);
                    if (onUpdateTable != null) {
                        // The single grid supplies both counts, so listeners receive the same
                        // value for bids and asks.
                        onUpdateTable(this, FSingleGrid.NotDisplayedRowsCount, FSingleGrid.NotDisplayedRowsCount);
                    }
                }
            }
        }

        /// <summary>
        /// Draws asks above bids in one grid: asks fill upward from a starting row toward row 0, so
        /// the best ask ends just above the first bid. Aggregated volume and VWAP are read from the
        /// items as they are, not computed here.
        /// </summary>
        private void UpdateSingleGrid(AdvancedDataGridView grid, Level2Collection asks, Level2Collection bids) {
            if (grid.InvokeRequired) {
                grid.BeginInvoke((MethodInvoker)delegate { UpdateSingleGrid(grid, asks, bids); });
                return;
            }
            // Reserves up to 500 rows for both sides; the asks use at most the first 250 of them.
            EnsureRowCount(FSingleGrid.Rows, Math.Min(asks.Count + bids.Count, 500));
            int shown = 0;

            lock (asks.Synchronizer) {
                asks.Reset();
                // The first ask goes to the lowest reserved ask row: with 3 asks it starts at row
                // 2, with 400 it starts at row 249.
                int askRow = asks.Count - 1;
                if (askRow > 249) {
                    askRow = 249;
                }
                int askLayer = -1;
                float askLayerPrice = 0;
                while (true) {
                    Level2Item askItem = asks.Current;
                    if (askItem != null) {
                        // Stops after 250 visible asks or when the top row has been used.
                        if (shown >= 250 || askRow < 0)
                            break;
                        Quote2Message askQuote = askItem.Quote;

                        if (IsVisible(askQuote)) {
                            DataGridViewRow row = grid.Rows[askRow];
                            float price = askQuote.Price;
                            // The quote is kept in the row's Tag so code working from a selected
                            // row can reach the full message.
                            row.Tag = askQuote;
                            if (askLayer < 4 && Math.Abs(askLayerPrice - price) > 0.00000001) {
                                askLayerPrice = price;
                                askLayer++;
                            }
                            String mmid = NormalizeMMID(askQuote.MMID);
                            if (ContainsMonitorPrice(price) >= 0) {
                                FillSingleRow(row, mmid, askQuote, askRow, askItem.AggregatedVolume, askItem.VWAPrice, monitorColor2, false);
                            } else if (monitorMMIDs.Contains(mmid)) {
                                FillSingleRow(row, mmid, askQuote, askRow, askItem.AggregatedVolume, askItem.VWAPrice, monitorColor1, false);
                            } else {
                                FillSingleRow(row, mmid, askQuote, askRow, askItem.AggregatedVolume, askItem.VWAPrice, layerColors[askLayer], false);
                            }
                            askRow--;
                            shown++;
                        } else {
                            // A hidden ask deletes its reserved row, so rows already filled below
                            // shift up and the ask block stays contiguous. With 3 asks where the
                            // second is hidden: the first fills row 2, row 1 is removed shifting
                            // it to row 1, and the third fills row 0.
                            grid.Rows.RemoveAt(askRow--);
                        }
                    }
                    if (!asks.HasNext()) {
                        break;
                    } else {
                        asks.MoveNext();
                    }
                }
            }
            // Visible asks only; this is also the first row index for bids.
            askRowsCount = shown;

            lock (bids.Synchronizer) {
                bids.Reset();
                // Bids fill downward starting right under the last ask row.
                int bidRow = shown;
                int bidLayer = -1;
                float bidLayerPrice = 0;
                while (true) {
                    Level2Item bidItem = bids.Current;
                    if (bidItem != null) {
                        // Bids stop once 500 rows are used across both sides.
                        if (shown >= 500) {
                            break;
                        }
                        Quote2Message bidQuote = bidItem.Quote;

                        if (IsVisible(bidQuote)) {
                            DataGridViewRow row = grid.Rows[bidRow];
                            float price = bidQuote.Price;
                            row.Tag = bidQuote;
                            if (bidLayer < 4 && Math.Abs(bidLayerPrice - price) > 0.00000001) {
                                bidLayerPrice = price;
                                bidLayer++;
                            }
                            string mmid = NormalizeMMID(bidQuote.MMID);
                            if (ContainsMonitorPrice(price) >= 0) {
                                FillSingleRow(row, mmid, bidQuote, bidRow, bidItem.AggregatedVolume, bidItem.VWAPrice, monitorColor2, true);
                            } else if (monitorMMIDs.Contains(mmid)) {
                                FillSingleRow(row, mmid, bidQuote, bidRow, bidItem.AggregatedVolume, bidItem.VWAPrice, monitorColor1, true);
                            } else {
                                FillSingleRow(row, mmid, bidQuote, bidRow, bidItem.AggregatedVolume, bidItem.VWAPrice, layerColors[bidLayer], true);
                            }
                            bidRow++;
                            shown++;
                        }
                    }
                    if (!bids.HasNext()) {
                        break;
                    } else {
                        bids.MoveNext();
                    }
                }
            }
            // Trims reserved rows that stayed empty because of hidden bids or a smaller book.
            while (grid.Rows.Count != shown) {
                grid.Rows.RemoveAt(grid.Rows.Count - 1);
            }
        }

        /// <summary>
        /// Fills one combined-layout row; isBid picks which side's cells get values while the other
        /// side is written as empty strings, so reused rows do not keep stale values from the
        /// opposite side.
        /// </summary>
        private void FillSingleRow(DataGridViewRow row, string mmid, Quote2Message quote, int rowIndex, int aggregatedVolume, float vwap, Color color, bool isBid) {
            bool colorChanged = (row.DefaultCellStyle.BackColor.ToArgb() != color.ToArgb());
            if (colorChanged) {
                row.DefaultCellStyle.BackColor = color;
                row.DefaultCellStyle.SelectionBackColor = row.DefaultCellStyle.BackColor;
            }

            // Time, MMID and source sit at the left only for bids and at the right only for asks.
            row.Cells[0].Value = (isBid ? quote.Time.ToLongTimeString() : "");
            row.Cells[1].Value = (isBid ? mmid : "");
            row.Cells[2].Value = (isBid ? quote.Source : "");
            // Lots mode divides sizes and totals by the lot size when an instrument is set;
            // without one, raw integers are shown in either mode.
            if (BaseApplication.App.Settings.ShowLots) {
                if (instrument != null) {
                    row.Cells[3].Value = (isBid ? instrument.formatPrice(quote.Size / instrument.LotSize) : "");
                    row.Cells[4].Value = (isBid ? instrument.formatPrice(aggregatedVolume / instrument.LotSize) : "");
                    row.Cells[8].Value = (isBid ? "" : instrument.formatPrice(aggregatedVolume / instrument.LotSize));
                    row.Cells[9].Value = (isBid ? "" : instrument.formatPrice(quote.Size / instrument.LotSize));
                } else {
                    row.Cells[3].Value = (isBid ? quote.Size.ToString() : "");
                    row.Cells[4].Value = (isBid ? aggregatedVolume.ToString() : "");
                    row.Cells[8].Value = (isBid ? "" : aggregatedVolume.ToString());
                    row.Cells[9].Value = (isBid ? "" : quote.Size.ToString());
                }
            } else {
                if (instrument != null) {
                    row.Cells[3].Value = (isBid ? instrument.formatPrice(quote.Size) : "");
                    row.Cells[4].Value = (isBid ? instrument.formatPrice(aggregatedVolume) : "");
                    row.Cells[8].Value = (isBid ? "" : instrument.formatPrice(aggregatedVolume));
                    row.Cells[9].Value = (isBid ? "" : instrument.formatPrice(quote.Size));
                } else {
                    row.Cells[3].Value = (isBid ? quote.Size.ToString() : "");
                    row.Cells[4].Value = (isBid ? aggregatedVolume.ToString() : "");
                    row.Cells[8].Value = (isBid ? "" : aggregatedVolume.ToString());
                    row.Cells[9].Value = (isBid ? "" : quote.Size.ToString());
                }
            }
            row.Cells[5].Value = (isBid ? vwap.ToString("f4") : "");
            // The price cell is filled for both sides, making it the single column readable on
            // every row.
            row.Cells[6].Value = ((instrument != null) ? instrument.formatPrice(quote.Price) : quote.Price.ToString("f4"));
            row.Cells[7].Value = (isBid ? "" : vwap.ToString("f4"));
            row.Cells[10].Value = (isBid ? "" : quote.Source);
            row.Cells[11].Value = (isBid ? "" : mmid);
            row.Cells[12].Value = (isBid ? "" : quote.Time.ToLongTimeString());
        }


        /// <summary>
        /// Scroll position that centres the ask/bid boundary: with 40 visible asks and 20 fully
        /// displayed rows it gives 40 - 10 = 30. The result can be negative when fewer asks than
        /// half a screen are shown.
        /// </summary>
        public int AskHeigth {
            get { return askRowsCount - (FSingleGrid.DisplayedRowCount(false) / 2); }
        }

        #region Properties
        public List<Single> MonitorPriceList {
            get { return monitorPrices; }
        }

        /// <summary>
        /// Returns the index of a monitored price within 1e-9 of the argument, or -1. The index
        /// lets RemoveMonitorPrice delete the exact entry that matched.
        /// </summary>
        public int ContainsMonitorPrice(Single price) {
            for (int i = 0; i < monitorPrices.Count; i++) {
                if (Math.Abs(monitorPrices[i] - price) < 0.000000001) {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Adds only when no close match exists, so the list holds no duplicates; the result tells
        /// whether anything was added.
        /// </summary>
        public bool AddMonitorPrice(Single price) {
            if (ContainsMonitorPrice(price) < 0) {
                monitorPrices.Add(price);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Removes the first match and reports whether one was found.
        /// </summary>
        public bool RemoveMonitorPrice(Single price) {
            int index = ContainsMonitorPrice(price);
            if (index >= 0) {
                monitorPrices.RemoveAt(index);
                return true;
            }
            return false;
        }

        public List<String> MonitorMMIDList {
            get { return monitorMMIDs; }
        }

        /// <summary>
        /// Adds a MMID only once; returns false for a duplicate.
        /// </summary>
        public bool AddToMonitorList(string value) {
            if (!monitorMMIDs.Contains(value)) {
                monitorMMIDs.Add(value);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only toggles which controls are visible inside a suspended layout; rows are not refilled
        /// here, so the new layout shows data after the next DoUpdate. Setting the current mode
        /// again does nothing.
        /// </summary>
        public Level2ViewMode ViewMode {
            get { return viewMode; }
            set {
                if (viewMode != value) {
                    viewMode = value;
                    this.SuspendLayout();
                    FBidsGrid.Visible = (value == Level2ViewMode.DoubleGrid);
                    FAsksGrid.Visible = (value == Level2ViewMode.DoubleGrid);
                    splitter.Visible = (value == Level2ViewMode.DoubleGrid);
                    FSingleGrid.Visible = (value == Level2ViewMode.SingleGrid);
                    this.ResumeLayout(true);
                }
            }
        }

        /// <summary>
        /// See maxLinesCount: non-positive values remove the cap in the double layout.
        /// </summary>
        public int MaxLinesCount {
            get { return maxLinesCount; }
            set { maxLinesCount = value; }
        }

        public bool ShowNASD {
            get { return showNASD; }
            set { showNASD = value; }
        }

        public bool ShowISLD {
            get { return showISLD; }
            set { showISLD = value; }
        }

        public bool ShowARCA {
            get { return showARCA; }
            set { showARCA = value; }
        }

        private Font tableFont = null;
        /// <summary>
        /// Gives every column of all three grids its own new Font copied from the value's family,
        /// size and style, then refreshes only the grids of the current layout.
        /// </summary>
        public Font TableFont {
            get { return tableFont; }
            set {
                for (int i = 0; i < FBidsGrid.Columns.Count; i++) {
                    FBidsGrid.Columns[i].DefaultCellStyle.Font =
                        new Font(value.FontFamily.Name, value.Size, value.Style);
                }

                for (int i = 0; i < FAsksGrid.Columns.Count; i++) {
                    FAsksGrid.Columns[i].DefaultCellStyle.Font =
                        new Font(value.FontFamily.Name, value.Size, value.Style);
                }

                for (int i = 0; i < FSingleGrid.Columns.Count; i++) {
                    FSingleGrid.Columns[i].DefaultCellStyle.Font =
                        new Font(value.FontFamily.Name, value.Size, value.Style);
                }

                if (viewMode == Level2ViewMode.SingleGrid) {
                    FSingleGrid.Refresh();
                } else if (viewMode == Level2ViewMode.DoubleGrid) {
                    FBidsGrid.Refresh();
                    FAsksGrid.Refresh();
                }
            }
        }

        public bool ShowGrid {
            get { return showGrid; }
            set {
                // Assigns the field and branches on the new value, pushing it to all three grids
                // before refreshing the visible layout.
                if (showGrid = value) {
                    FBidsGrid.ShowGrid = true;
                    FAsksGrid.ShowGrid = true;
                    FSingleGrid.ShowGrid = true;
                } else {
                    FBidsGrid.ShowGrid = false;
                    FAsksGrid.ShowGrid = false;
                    FSingleGrid.ShowGrid = false;
                }
                if (viewMode == Level2ViewMode.SingleGrid) {
                    FSingleGrid.Refresh();
                } else if (viewMode == Level2ViewMode.DoubleGrid) {
                    FBidsGrid.Refresh();
                    FAsksGrid.Refresh();
                }
            }
        }

        /// <summary>
        /// Pushes the flag into all three grids' AutoShrink.
        /// </summary>
        public bool AutoSize {
            get { return autoSize; }
            set {
                autoSize = value;

                FBidsGrid.AutoShrink = value;
                FAsksGrid.AutoShrink = value;
                FSingleGrid.AutoShrink = value;

                if (value) {
                    if (viewMode == Level2ViewMode.SingleGrid) {
                        FSingleGrid.AutoShrink = true;
                    } else if (viewMode == Level2ViewMode.DoubleGrid) {
                        FBidsGrid.AutoShrink = true;
                        FAsksGrid.AutoShrink = true;
                    }
                }
            }
        }

        #region Color properties
        public Color MonitorColor1 {
            get { return monitorColor1; }
            set { monitorColor1 = value; }
        }

        public Color MonitorColor2 {
            get { return monitorColor2; }
            set { monitorColor2 = value; }
        }

        public Color FindColor {
            get { return findColor; }
            set { findColor = value; }
        }

        /// <summary>
        /// The five layer colour properties read and write the shared layerColors array directly;
        /// new colours apply as rows are redrawn.
        /// </summary>
        public Color LayerColor1 {
            get { return layerColors[0]; }
            set { layerColors[0] = value; }
        }

        public Color LayerColor2 {
            get { return layerColors[1]; }
            set { layerColors[1] = value; }
        }

        public Color LayerColor3 {
            get { return layerColors[2]; }
            set { layerColors[2] = value; }
        }

        public Color LayerColor4 {
            get { return layerColors[3]; }
            set { layerColors[3] = value; }
        }

        public Color LayerColor5 {
            get { return layerColors[4]; }
            set { layerColors[4] = value; }
        }
        #endregion
        #endregion

        #region IQuoteListener Members

        /// <summary>
        /// Only messages whose symbol equals the instrument name exactly are handled.
        /// </summary>
        private bool IsOwnQuote(QuoteMessage message) {
            return (instrument != null && message.Symbol == instrument.Name);
        }

        /// <summary>
        /// Stored in DateTime ticks of 100 ns: the default 5,000,000 ticks is 0.5 s, and
        /// RefreshTime reads and writes it in units of 1,000,000 ticks, so the default reads as 5.
        /// </summary>
        private int refreshInterval = 5000000;
        public int RefreshTime {
            get { return refreshInterval / 1000000; }
            set { refreshInterval = value * 1000000; }
        }

        /// <summary>
        /// Set when a quote arrives inside the refresh interval; DoUpdate resets it, so code
        /// polling NeedsUpdate can trigger a deferred redraw.
        /// </summary>
        private bool needsUpdate = false;

        public bool NeedsUpdate {
            get { return needsUpdate; }
            set { needsUpdate = value; }
        }

        private long lastUpdateTicks = 0;

        /// <summary>
        /// Throttles redraws: a quote for this instrument redraws at once if more than
        /// refreshInterval ticks have passed since the last immediate redraw; otherwise it only
        /// sets needsUpdate. The timestamp is taken before DoUpdate runs.
        /// </summary>
        public void newQuote(QuoteMessage message) {
            if (!IsOwnQuote(message))
                return;
            long now = System.DateTime.Now.Ticks;
            if (now - lastUpdateTicks > refreshInterval) {
                DoUpdate();
                lastUpdateTicks = now;
            } else {
                needsUpdate = true;
            }
            return;
        }

        #endregion

        /// <summary>
        /// Single entry point for redraws; it always clears needsUpdate, even when a view mode
        /// other than the two handled makes it draw nothing.
        /// </summary>
        public void DoUpdate() {
            if (viewMode == Level2ViewMode.SingleGrid) {
                UpdateSingleTable();
            } else if (viewMode == Level2ViewMode.DoubleGrid) {
                UpdateTable();
            }
            needsUpdate = false;
        }
        /// <summary>
        /// Types a dragged item may have for OnGridDragEnter to accept it; while null, every drag
        /// is refused.
        /// </summary>
        public Type[] TypesOfItems {
            get { return typesOfItems; }
            set { typesOfItems = value; }
        }
        private Type[] typesOfItems;

        /// <summary>
        /// Starts a copy drag carrying the instrument name in an object array whenever the mouse
        /// moves with any button pressed over a grid.
        /// </summary>
        private void OnGridMouseDragDrop(
            object sender,
            MouseEventArgs e) {

            AdvancedDataGridView gridview = sender as AdvancedDataGridView;
            if (e.Button != MouseButtons.None
                && Instrument != null && gridview != null) {
                gridview.DoDragDrop(new object[] { Instrument.Name }, DragDropEffects.Copy);
            }
        }

        /// <summary>
        /// Normalizes the drag payload into an object array, preferring an object array, then a
        /// string, then a tree Node.
        /// </summary>
        private void OnGridDragEnter(object sender, System.Windows.Forms.DragEventArgs e) {
            object[] objArray = null;
            if (e.Data.GetDataPresent(typeof(object[]))) {
                objArray = (object[])e.Data.GetData(typeof(object[]));
            } else if (e.Data.GetDataPresent(typeof(string))) {
                objArray = new object[] { e.Data.GetData(typeof(string)) };
            } else if (e.Data.GetDataPresent(typeof(Crownwood.DotNetMagic.Controls.Node))) {

                objArray = new object[] { e.Data.GetData(typeof(Crownwood.DotNetMagic.Controls.Node)) };
            }
            // The loop returns after its first element, so that element alone decides Copy or
            // None; an empty array falls through to Copy.
            if (typesOfItems != null && objArray != null) {
                foreach (object item in objArray) {
                    bool notAccepted = true;
                    foreach (Type type in TypesOfItems) {
                        if (item.GetType() == type) {
                            notAccepted = false;
                        }
                    }
                    if (notAccepted) {
                        e.Effect = DragDropEffects.None;
                        return;
                    }
                    e.Effect = DragDropEffects.Copy;
                    return;
                }
                e.Effect = DragDropEffects.Copy;
            } else {
                e.Effect = DragDropEffects.None;
            }
        }

        /// <summary>
        /// Converts a drop into DropOperation arguments, checking string first, then object array,
        /// then Node, whose Tag is concatenated into a string.
        /// </summary>
        private void OnGridDragDrop(object sender, System.Windows.Forms.DragEventArgs e) {
            if (e.Data.GetDataPresent(typeof(string))) {
                object data = e.Data.GetData(typeof(string));
                if (data != null) {
                    CallOnDropOperation(new object[] { data });
                    return;
                }
            } else if (e.Data.GetDataPresent(typeof(object[]))) {
                object[] dataArray = (object[])e.Data.GetData(typeof(object[]));
                if (dataArray != null) {
                    CallOnDropOperation(dataArray);
                    return;
                }
            } else if (e.Data.GetDataPresent(typeof(Crownwood.DotNetMagic.Controls.Node))) {
                Crownwood.DotNetMagic.Controls.Node node = (Crownwood.DotNetMagic.Controls.Node)
                    (e.Data.GetData(typeof(Crownwood.DotNetMagic.Controls.Node)));

                if (node != null) {
                    CallOnDropOperation(new object[] { "" + node.Tag });
                }
            }
        }

        /// <summary>
        /// Raises DropOperation only when at least one handler is attached.
        /// </summary>
        protected void CallOnDropOperation(object[] args) {
            if (dropOperation != null) {
                dropOperation(args);
            }
        }

        private OnDropOperation dropOperation;
        public event OnDropOperation DropOperation {
            add {
                dropOperation = (OnDropOperation)Delegate.Combine(dropOperation, value);
            }
            remove {
                if (dropOperation != null) {
                    dropOperation = (OnDropOperation)Delegate.Remove(dropOperation, value);
                }
            }
        }

        /// <summary>
        /// Copies the fill weight to the same column index in the other grid so both halves keep
        /// matching widths; any exception from the copy is swallowed.
        /// </summary>
        private void OnAsksColumnWidthChanged(object sender, DataGridViewColumnEventArgs e) {
            try {
                FBidsGrid.Columns[e.Column.Index].FillWeight = e.Column.FillWeight;
            } catch { }
        }

        private void OnBidsColumnWidthChanged(object sender, DataGridViewColumnEventArgs e) {
            try {
                FAsksGrid.Columns[e.Column.Index].FillWeight = e.Column.FillWeight;
            } catch { }
        }

        /// <summary>
        /// Keeps column visibility identical between the two grids, so hiding a column on one side
        /// hides it on the other.
        /// </summary>
        private void OnAsksColumnStateChanged(object sender, DataGridViewColumnStateChangedEventArgs e) {
            FBidsGrid.Columns[e.Column.Index].Visible = e.Column.Visible;
        }

        private void OnBidsColumnStateChanged(object sender, DataGridViewColumnStateChangedEventArgs e) {
            FAsksGrid.Columns[e.Column.Index].Visible = e.Column.Visible;
        }

        /// <summary>
        /// A right press on a column header raises GridHeaderContextMenuClick with the grid as
        /// sender and null arguments; nothing happens without a handler.
        /// </summary>
        private void OnGridMouseDown(object sender, MouseEventArgs e) {
            if (gridHeaderContextMenuClick == null)
                return;
            if (e.Button == MouseButtons.Right)
                if (sender == FBidsGrid && FBidsGrid.HitTest(e.X, e.Y).Type == DataGridViewHitTestType.ColumnHeader) {
                    gridHeaderContextMenuClick(FBidsGrid, null);
                } else if (sender == FAsksGrid && FAsksGrid.HitTest(e.X, e.Y).Type == DataGridViewHitTestType.ColumnHeader) {
                    gridHeaderContextMenuClick(FAsksGrid, null);
                } else if (sender == FSingleGrid && FSingleGrid.HitTest(e.X, e.Y).Type == DataGridViewHitTestType.ColumnHeader) {
                    gridHeaderContextMenuClick(FSingleGrid, null);

                }
        }
        /// <summary>
        /// Last clicked row and side shared between the click handler and the fill loops; side 1
        /// means bids, 2 asks, -1 none.
        /// </summary>
        private string clickedMMID = "";
        private float clickedPrice = -1;
        private int clickedRowIndex = -1;
        private int clickedSide = -1;

        public string ClickedMMID {
            get { return clickedMMID; }
        }

        public float ClickedPrice {
            get { return clickedPrice; }
        }

        /// <summary>
        /// Formats the clicked price with the instrument's rules, or four decimals without an
        /// instrument.
        /// </summary>
        public string ClickedPriceStr {
            get { return (instrument != null) ? instrument.formatPrice(clickedPrice) : clickedPrice.ToString("f4"); }
        }

        /// <summary>
        /// Records the clicked row, side, MMID and price, redraws so the clicked row is
        /// highlighted, and on a left click in the double layout raises ClickSymbolPrice. Header
        /// and row-header clicks, with index -1, are ignored.
        /// </summary>
        private void OnGridCellMouseClick(object sender, DataGridViewCellMouseEventArgs e) {

            if (e.RowIndex == -1 || e.ColumnIndex == -1) {
                return;
            }
            clickedRowIndex = e.RowIndex;
            AdvancedDataGridView gridView = (AdvancedDataGridView)sender;
            DataGridViewSelectedRowCollection selectedRows = gridView.SelectedRows;
            DataGridViewRow selectedRow = (selectedRows.Count == 1) ? selectedRows[0] : null;
            // In the combined grid the side is decided by whether the time cell in column 0 is
            // empty.
            clickedSide = -1;
            if (sender == FBidsGrid) {
                clickedSide = 1;
            } else if (sender == FAsksGrid) {
                clickedSide = 2;
            } else if (sender == FSingleGrid) {
                if (selectedRow.Cells[0].Value.ToString() == "") {
                    clickedSide = 1;
                } else {
                    clickedSide = 2;
                }
            }

            // Double layout: MMID in cell 0, price in cell 1. Combined layout: the left MMID in
            // cell 1, the right MMID in cell 11 when the left is empty, price in cell 6.
            if (selectedRow != null) {
                if (gridView != FSingleGrid) {
                    clickedMMID = selectedRow.Cells[0].Value.ToString();
                    clickedPrice = Single.Parse(selectedRow.Cells[1].Value.ToString());
                } else {
                    if (selectedRow.Cells[1].Value != null) {
                        clickedMMID = selectedRow.Cells[1].Value.ToString();
                    }
                    if (clickedMMID == "") {
                        clickedMMID = selectedRow.Cells[11].Value.ToString();
                    }
                    clickedPrice = Single.Parse(selectedRow.Cells[6].Value.ToString());
                }
                // The redraw applies the Aquamarine highlight in the double layout, since
                // UpdateGrid compares each row with clickedRowIndex and clickedSide.
                DoUpdate();
            }

            StartMenuArgsNew startMenuArgs;
            if (e != null) {
                startMenuArgs = new StartMenuArgsNew(gridView.Rows[e.RowIndex], e.ColumnIndex, clickedSide);
            }
            if (e != null && e.Button == MouseButtons.Right)
                return;
            // Fires only when both ClickSymbol and ClickSymbolPrice handlers are attached; the
            // arguments carry the price from cell 1, total volume parsed from cell 5, source from
            // cell 6 and VWAP from cell 4, all parsed back from the displayed text.
            if (e != null && e.Button == MouseButtons.Left
                && gridView != FSingleGrid && clickSymbol != null && clickSymbolPrice != null) {
                String symbol = (instrument != null) ? instrument.Name : null;
                if (symbol != null) {
                    PriceClickArgs priceClickArgs = new PriceClickArgs(symbol,
                         Single.Parse(gridView[1, e.RowIndex].Value.ToString()),
                         clickedMMID,
                         Double.Parse(selectedRow.Cells[5].Value.ToString()),
                         (String)selectedRow.Cells[6].Value);
                    priceClickArgs.MarketAmount = Double.Parse(selectedRow.Cells[5].Value.ToString());
                    priceClickArgs.AverageLevel2Price = Single.Parse(selectedRow.Cells[4].Value.ToString());
                    clickSymbolPrice(this, priceClickArgs);
                }
            }
        }
        /// <summary>
        /// Double clicks raise ClickSymbol: with price arguments when the price column is hit, with
        /// null arguments for other columns, and not at all for a few columns as the switch shows.
        /// </summary>
        private void OnGridCellDoubleClick(object sender, DataGridViewCellEventArgs e) {
            if (e.RowIndex == -1 || e.ColumnIndex == -1) {
                return;
            }
            AdvancedDataGridView gridView = (AdvancedDataGridView)sender;
            String symbol = (instrument != null) ? instrument.Name : null;
            // Column 1 is the price only in the double layout; in the combined grid it holds the
            // bid MMID and the double click is ignored.
            switch (e.ColumnIndex) {
                case 1:
                    if (gridView != FSingleGrid && clickSymbol != null && symbol != null) {
                        clickSymbol(this, new PriceClickArgs(symbol,
                            Single.Parse(gridView[e.ColumnIndex, e.RowIndex].Value.ToString()), clickedMMID, 0, ""));
                    }
                    break;
                // Column 4 is ignored in the double layout and treated like any other column in
                // the combined one.
                case 4:
                    if (gridView == FSingleGrid)
                        goto default;
                    break;
                case 6:
                    // In the two-grid view column 6 is the route, not the price.
                    if (gridView != FSingleGrid)
                        goto default;
                    if (clickSymbol != null && symbol != null) {
                        clickSymbol(this, new PriceClickArgs(symbol,
                           Single.Parse(gridView[e.ColumnIndex, e.RowIndex].Value.ToString()), clickedMMID, 0, ""));
                    }
                    break;
                // Any other column raises ClickSymbol with null arguments when a handler and
                // symbol exist.
                default:
                    if (clickSymbol != null && symbol != null) {
                        clickSymbol(this, null);
                    }
                    break;
            }
        }

        /// <summary>
        /// AutoShrink is switched off while the bids grid is resized to half the panel width, then
        /// switched back on for both grids before the base resize runs.
        /// </summary>
        protected override void OnResize(EventArgs e) {
            FBidsGrid.AutoShrink = false;
            FAsksGrid.AutoShrink = false;
            if (viewMode == Level2ViewMode.DoubleGrid) {
                FBidsGrid.Width = Width / 2;
            }
            FBidsGrid.AutoShrink = true;
            FAsksGrid.AutoShrink = true;
            base.OnResize(e);
        }

        private bool IsSameInstrument(IInstrument first, IInstrument second) {
            return first != null && second != null
                && first.Name == second.Name;
        }

        /// <summary>
        /// Keeps the part before the first ':' and maps aliases to one code: "ISLD:12" and "INET:7"
        /// give "INETBK", "ARCA:3" gives "ARCHIP", "XYZ:5" gives "XYZ", and a value without ':' is
        /// returned unchanged.
        /// </summary>
        private string NormalizeMMID(string mmid) {
            int separatorIndex = mmid.IndexOf(':');
            if (separatorIndex != -1) {
                string prefix = mmid.Substring(0, separatorIndex);
                switch (prefix) {
                    case "INET":
                    case "ISLD":
                        return "INETBK";
                    case "ARCA":
                        return "ARCHIP";
                    default:
                        return prefix;
                }
            }
            return mmid;
        }
        /// <summary>
        /// Looks up the normalized MMID in marketMakersVisibility, registering unseen ones as
        /// visible so the map lists every market maker met so far. Quotes with a null or empty MMID
        /// are always shown.
        /// </summary>
        public bool IsVisible(Quote2Message quote) {

            if (!String.IsNullOrEmpty(quote.MMID)) {
                string mm = NormalizeMMID(quote.MMID);
                if (marketMakersVisibility.ContainsKey(mm)) {
                    return marketMakersVisibility[mm];
                } else {
                    marketMakersVisibility.Add(mm, true);
                    return true;
                }
            }
            return true;
        }

        #region IXMLSaverLoader Members

        /// <summary>
        /// Serializes the layout as a Level2 element with Single, Asks and Bids children, each
        /// wrapping the corresponding grid's own settings element.
        /// </summary>
        public virtual XmlElement XmlSettings {
            get {
                XmlElement xmlElement = XMLCreator.CreateElement("Level2");

                XmlElement xmlSingleGrid = XMLCreator.CreateElement("Single");
                xmlSingleGrid.AppendChild(FSingleGrid.XmlSettings);
                xmlElement.AppendChild(xmlSingleGrid);

                XmlElement xmlAsksGrid = XMLCreator.CreateElement("Asks");
                xmlAsksGrid.AppendChild(FAsksGrid.XmlSettings);
                xmlElement.AppendChild(xmlAsksGrid);

                XmlElement xmlBidsGrid = XMLCreator.CreateElement("Bids");
                xmlBidsGrid.AppendChild(FBidsGrid.XmlSettings);
                xmlElement.AppendChild(xmlBidsGrid);
                return xmlElement;
            }
            // Children may come in any order; each named child's first child node is handed to its
            // grid, and unknown elements are skipped.
            set {
                try {
                    for (int i = 0; i < value.ChildNodes.Count; i++) {
                        if (value.ChildNodes[i].NodeType == XmlNodeType.Element
                            && value.ChildNodes[i].Name == "Single") {
                            FSingleGrid.XmlSettings
                                = (value.ChildNodes[i] as XmlElement).ChildNodes[0] as XmlElement;
                        }
                        if (value.ChildNodes[i].NodeType == XmlNodeType.Element
                            && value.ChildNodes[i].Name == "Asks") {
                            FAsksGrid.XmlSettings
                                = (value.ChildNodes[i] as XmlElement).ChildNodes[0] as XmlElement;
                        }
                        if (value.ChildNodes[i].NodeType == XmlNodeType.Element
                            && value.ChildNodes[i].Name == "Bids") {
                            FBidsGrid.XmlSettings
                                = (value.ChildNodes[i] as XmlElement).ChildNodes[0] as XmlElement;
                        }
                    }
                } catch (Exception ex) {
                    // Errors are logged rather than thrown, so grids matched before the failure
                    // keep their new settings while later ones keep the old.
                    Utils.log("Level2Panel::XMLSettings::Set = " + ex.Message);
                }
            }
        }

        #endregion
    }
}
