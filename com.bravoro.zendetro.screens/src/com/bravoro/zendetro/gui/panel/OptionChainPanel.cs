/*
 * Shows the option chain of one underlying instrument as two grids side by side, with calls on the
 * left and puts on the right, each under a matching header label. Setting Instrument unsubscribes
 * the old symbol, reloads both grids from the quote controller's option cache through Repopulate,
 * and then subscribes the new symbol. After that, newQuote sends underlying quotes to the bolding
 * of rows around the price, and option quotes to in-place row updates. hashCall and hashPut map an
 * expiry/strike/side key to each grid row, and column visibility, fill weights, group state and
 * scroll position are mirrored between the grids. Clicks, drags and header right-clicks become the
 * panel's own events.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Globalization;
using System.Windows.Forms;
using System.Drawing;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.util;
using com.bravoro.zendetro.cash;
using com.bravoro.zendetro.gui.element;
using static com.bravoro.zendetro.BaseApplication;
using Crownwood.DotNetMagic.Controls;

namespace com.bravoro.zendetro.gui.panel
{
    /// <summary>
    /// Acts as an IQuoteListener: the quote controller calls newQuote for the symbol this panel
    /// registered through subscrInstrument.
    /// </summary>
    public class OptionChainPanel : System.Windows.Forms.Panel, IQuoteListener
    {
        /// <summary>
        /// Backing value for AutoSize; setting AutoSize also passes the value to the AutoShrink of
        /// both grids.
        /// </summary>
        private bool autoSize = true;

        /// <summary>
        /// Strip docked at the top, 25 pixels high, that holds the "Calls" and "Puts" labels so
        /// they sit above the grids they title.
        /// </summary>
        private Panel tablePanel = new Panel();

        private Splitter splitter1;
        /// <summary>
        /// Header splitter that cannot be dragged; splitter1_SplitterMoved copies splitter1's
        /// position into it so the labels line up with the grids.
        /// </summary>
        private Splitter splitter2;

        /// <summary>
        /// Label1 titles the call grid and Label2 the put grid; PutsVisible and OnResize adjust
        /// their widths together with the grids.
        /// </summary>
        private System.Windows.Forms.Label Label1 = new System.Windows.Forms.Label();
        private System.Windows.Forms.Label Label2 = new System.Windows.Forms.Label();

        public AdvancedDataGridView FPutGrid;
        public AdvancedDataGridView FCallGrid;

		private IInstrument instrument;

        /// <summary>
        /// Types a dragged item must have for OnDragEnterDragAndDrog to allow a drop; when this is
        /// null, every drop is rejected.
        /// </summary>
        private Type[] typesOfItems;
        /// <summary>
        /// Combined handlers of the DropOperation event, invoked by CallOnDropOperation.
        /// </summary>
        private Const.OnDropOperation OnDropOper;

        /// <summary>
        /// Compares by Name only, so two different objects with the same name count as equal and
        /// the Instrument setter then does nothing. When either side is null the result is false,
        /// so assigning null over a null instrument still clears the grids.
        /// </summary>
        private bool settingsEquals(IInstrument first, IInstrument second)
        {
            return first != null && second != null && first.Name == second.Name;
        }

        /// <summary>
        /// Mirrors subscrInstrument: it removes this panel for the same trimmed name and the same
        /// two codes, 1 and 8. It returns false and does nothing when the instrument, its cache,
        /// its controller or a non-blank name is missing.
        /// </summary>
        private bool unsubscrInstrument(IInstrument instr)
        {
            if (instr != null && instr.DataCache != null && instr.DataCache.QuoteController != null && instr.Name != null && instr.Name.Trim().Length > 0)
            {
                string name = instr.Name.Trim();
                instr.DataCache.QuoteController.removeListener(name, this, 1, new object[0]);
                instr.DataCache.QuoteController.removeListener(name, this, 8, new object[0]);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Assigning null through the Instrument setter unregisters the listener and clears both
        /// grids before the base class disposes the controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Instrument = null;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Registers this panel with the instrument's quote controller under its trimmed name for
        /// codes 1 and 8; unsubscrInstrument removes the same pair.
        /// </summary>
        private bool subscrInstrument(IInstrument instr)
        {
            if (instr != null && instr.DataCache != null && instr.DataCache.QuoteController != null && instr.Name != null && instr.Name.Trim().Length > 0)
            {
                string name = instr.Name.Trim();
                instr.DataCache.QuoteController.addListener(name, this, 1, new object[0]);
                instr.DataCache.QuoteController.addListener(name, this, 8, new object[0]);
                return true;
            }
            return false;
        }

        public IInstrument Instrument
        {
            get { return instrument; }
            // The old symbol is unsubscribed before the field changes. The grids are refilled from
            // the cache before subscribing, so quotes handled afterwards find their rows in
            // hashCall and hashPut. A quote with no row makes OnUpdateOther add one.
            set
            {
                if (!(settingsEquals(instrument, value)))
                {
                    unsubscrInstrument(instrument);
                    instrument = value;
                    this.Repopulate();
                    subscrInstrument(instrument);
                }
            }
        }
		/// <summary>
		/// Backing value for ShowGrid.
		/// </summary>
		private bool shGrid;

		/// <summary>
		/// Dispatches on the message kind. A Type 1 message is cast to Quote1Message and matched on
		/// Symbol; otherwise only Code 104 is cast to Quote4Message and matched on Underlier. Both
		/// checks compare against the untrimmed instrument name, and quotes for other symbols are
		/// ignored.
		/// </summary>
		public void newQuote(QuoteMessage message)
		{
			if ( message.Type==1 )
			{
				Quote1Message qm=(Quote1Message)message;
				if(instrument!=null && instrument.Name!=null && instrument.Name==qm.Symbol){
				OnUpdateBaseInstr(qm);
				}
			}else{
				if ( message.Code==104 )
				{
					Quote4Message qm=(Quote4Message)message;
					if(instrument!=null && instrument.Name!=null &&  instrument.Name==qm.Underlier){
					OnUpdateOther(qm);
					}
				}
			}
		}
		/// <summary>
		/// Passes the flag on to both grids so they always show or hide their grid lines together.
		/// </summary>
		public bool ShowGrid
        {
            get { return shGrid; }
            set
            {
                shGrid = value;
				
				if(shGrid)
				{
					FPutGrid.ShowGrid = true;
					FCallGrid.ShowGrid = true;
				}
				else
				{
					FPutGrid.ShowGrid = false;
					FCallGrid.ShowGrid = false;
				}
            }
        }
		  
        public bool AutoSize
        {
            get { return autoSize; }
            set {
                autoSize = value;
                FPutGrid.AutoShrink = value;
                FCallGrid.AutoShrink = value;
            }
        }
		
        /// <summary>
        /// Only a real change does anything. Hiding puts gives their width to the call grid and
        /// Label2's width to Label1; showing them takes that width back before making them visible.
        /// For example, with both grids 300 wide, hiding puts makes the call grid 600, and showing
        /// them returns it to 300. OnUpdateTable is raised in every case.
        /// </summary>
        public bool PutsVisible
        {
            get { return FPutGrid.Visible; }
            set {
                if (FPutGrid.Visible)
                {
                    if (value == false)
                    {
                        FPutGrid.Visible = false;
                        FCallGrid.Width = FCallGrid.Width + FPutGrid.Width;

                        Label2.Visible = false;
                        Label1.Width = Label1.Width + Label2.Width;
                    }
                }
                else
                {
                    if (value == true)
                    {
                        FCallGrid.Width = FCallGrid.Width - FPutGrid.Width;
                        FPutGrid.Visible = true;

                        Label1.Width = Label1.Width - Label2.Width;
                        Label2.Visible = true;
                    }
                }
                CallOnUpdateTable();
            }
        }
        /// <summary>
        /// Unlike PutsVisible, this changes no widths; the put grid is Fill-docked and takes
        /// whatever space the hidden call grid leaves.
        /// </summary>
        public bool CallsVisible
        {
            get { return FCallGrid.Visible; }
            set {
                FCallGrid.Visible = value;

                Label1.Visible = value;

                CallOnUpdateTable();
            }
        }
        /// <summary>
        /// Reports each grid's hidden-row count, using 0 for a grid that is not visible; nothing
        /// happens when no handler is attached.
        /// </summary>
        private void CallOnUpdateTable()
        {
            if (OnUpdateTable == null)
            {
                return;
            }
            if (PutsVisible && CallsVisible)
            {
                OnUpdateTable(this, FPutGrid.NotDisplayedRowsCount, FCallGrid.NotDisplayedRowsCount);
            }
            else
                if (PutsVisible && !CallsVisible)
                {
                    OnUpdateTable(this, FPutGrid.NotDisplayedRowsCount, 0);
                }
                else
                    if (!PutsVisible && CallsVisible)
                    {
                        OnUpdateTable(this, 0, FCallGrid.NotDisplayedRowsCount);
                    }
                    else
                    {
                        OnUpdateTable(this, 0, 0);
                    }
        }

        /// <summary>
        /// Converts a position among visible rows into an absolute row index, skipping hidden rows.
        /// For rows with visibility [shown, hidden, shown, shown], visibleIndex 2 gives 3. A
        /// visibleIndex past the end falls back to the last visible row, and the result is -1 when
        /// no row is visible.
        /// </summary>
        private int getRowIndexByVisible(AdvancedDataGridView grid, int visibleIndex)
        {
            int countRow = 0;
            for (int i = 0; i < grid.Rows.Count; i++)
            {
                if (grid.Rows[i].Visible)
                {
                    if (countRow == visibleIndex)
                    {
                        return i;
                    }
                    countRow++;
                }
            }
            return grid.Rows.GetLastRow(DataGridViewElementStates.Visible);
        }

        /// <summary>
        /// Applies the same visible-row position to both grids so they scroll together; a result of
        /// -1 means that grid has no visible row, and its scroll is left unchanged.
        /// </summary>
        public void SetScroll(int value)
        {
            int index = this.getRowIndexByVisible(FPutGrid, value);
            if (index != -1)
            {
                FPutGrid.FirstDisplayedScrollingRowIndex = index;
            }

            index = this.getRowIndexByVisible(FCallGrid, value);
            if (index != -1)
            {
                FCallGrid.FirstDisplayedScrollingRowIndex = index;
            }
        }

        /// <summary>
        /// Raised with the panel and each grid's NotDisplayedRowsCount when rows, groups or
        /// visibility change; Clear raises it with a null sender and zeros.
        /// </summary>
        public event OnUpdateDelegate OnUpdateTable;

        /// <summary>
        /// Colours for the Change column (index 4), chosen in InitOptionRow for a change above,
        /// below or equal to zero; all three back colours are the same.
        /// </summary>
        private Color UpForeColor = Color.Green;
        private Color DownForeColor = Color.Red;
        private Color ORForeColor = Color.Black;

        private Color UpBackColor = Color.AliceBlue;
        private Color DownBackColor = Color.AliceBlue;
        private Color ORBackColor = Color.AliceBlue;

		/// <summary>
		/// Maps the getStrKey value (expiry/strike/side) to the grid row that shows that option.
		/// Repopulate and OnUpdateOther fill these maps and Clear empties them; each key can be
		/// added only once, since Dictionary.Add throws on a repeat.
		/// </summary>
		private Dictionary<string, DataGridViewRow> hashPut = new Dictionary<string, DataGridViewRow>();
		private Dictionary<string, DataGridViewRow> hashCall = new Dictionary<string, DataGridViewRow>();


		/// <summary>
		/// Rows currently bolded by SetOptionBoldedRow: putBoldRow is passed for the call grid and
		/// putCallRow for the put grid, so the next update can set them back to regular.
		/// </summary>
		public List<DataGridViewRow> putBoldRow = new List<DataGridViewRow>();
		public List<DataGridViewRow> putCallRow = new List<DataGridViewRow>();

        /// <summary>
        /// Docking is resolved from the last added control to the first. So tablePanel takes the
        /// top strip, FCallGrid then docks left, splitter1 sits next to it, and FPutGrid fills the
        /// rest; the header labels follow the same pattern. Instrument is assigned only after both
        /// grids exist because its setter calls Repopulate.
        /// </summary>
        public OptionChainPanel(IInstrument instr)
         {
                FPutGrid = createGrid();
                FPutGrid.DragDrop +=new DragEventHandler(OnDropDragAndDrog);
                FPutGrid.DragEnter +=new DragEventHandler(OnDragEnterDragAndDrog);
                FPutGrid.MouseDragDrop += new MouseEventHandler(onMouseMoveDragAndDrog);
                FPutGrid.ColumnWidthChanged+=new DataGridViewColumnEventHandler(OnFirstGridColumnsResize);
                FPutGrid.Expanded+=new AdvancedDataGridView.GroupRowStateHandler(FPutGrid_Expanded);
                FPutGrid.Collapsed+=new AdvancedDataGridView.GroupRowStateHandler(FPutGrid_Collapsed);
                FPutGrid.Dock = DockStyle.Fill;

                FPutGrid.ColumnStateChanged += new DataGridViewColumnStateChangedEventHandler(FPutGrid_ColumnStateChanged);
                

                splitter1 = new Splitter();
                splitter1.Name = "splitter1";
                splitter1.TabIndex = 0;
                splitter1.TabStop = false;
                splitter1.Dock = DockStyle.Left;
                splitter1.MinSize = 50;
                splitter1.MinExtra = 50;
                splitter1.SplitterMoved += new SplitterEventHandler(splitter1_SplitterMoved);

                FCallGrid = createGrid();
                FCallGrid.Dock = DockStyle.Left;
                // Uses the panel's width at construction; OnResize recomputes this width whenever
                // the panel is resized.
                FCallGrid.Width = this.Width / 2;

                FCallGrid.DragDrop += new DragEventHandler(OnDropDragAndDrog);
                FCallGrid.DragEnter += new DragEventHandler(OnDragEnterDragAndDrog);
                FCallGrid.MouseDragDrop += new MouseEventHandler(onMouseMoveDragAndDrog);
                FCallGrid.ColumnWidthChanged += new DataGridViewColumnEventHandler(OnSecondGridColumnsResize);
                FCallGrid.ColumnStateChanged += new DataGridViewColumnStateChangedEventHandler(FCallGrid_ColumnStateChanged);
                FCallGrid.Collapsed += new AdvancedDataGridView.GroupRowStateHandler(FCallPutGrid_Collapsed);
                FCallGrid.Expanded += new AdvancedDataGridView.GroupRowStateHandler(FCallGrid_Expanded);

                tablePanel.Height = 25;
                tablePanel.Dock = DockStyle.Top;

                this.Controls.AddRange(new Control[] { FPutGrid, splitter1, FCallGrid });

                splitter2 = new Splitter();
                splitter2.Name = "splitter1";
                splitter2.TabIndex = 0;
                splitter2.TabStop = false;
                splitter2.Dock = DockStyle.Left;
                splitter2.MinSize = 50;
                splitter2.MinExtra = 50;
                // The header splitter cannot be dragged; it only follows splitter1.
                splitter2.Enabled = false;


                Label2.Text = "Puts";

                Label2.Dock = DockStyle.Fill;
                Label2.TextAlign = ContentAlignment.MiddleCenter;
                Label2.Font = new Font(FontFamily.GenericSansSerif, 8, FontStyle.Bold);
                Label2.ForeColor = Color.Navy;

                Label1.Text = "Calls";

                Label1.Dock = DockStyle.Left;
                Label1.TextAlign = ContentAlignment.MiddleCenter;
                Label1.Font = new Font(FontFamily.GenericSansSerif, 8, FontStyle.Bold);
                Label1.ForeColor = Color.Navy;

                tablePanel.Controls.AddRange(new Control[] { Label2, splitter2, Label1 });

                this.Controls.Add(tablePanel);

                // The field is still null here, so settingsEquals returns false and the setter
                // always loads and subscribes.
                this.Instrument = instr;
                this.MouseDown += new MouseEventHandler(OnMouseLeftDown);
                this.Update();
         }

        /// <summary>
        /// Handles FCallGrid.Collapsed. With Utils.OpenBothOptions on, the put group with the same
        /// key is collapsed too; all four group handlers pass true when collapsing and false when
        /// expanding. Hidden-row counts are reported afterwards either way.
        /// </summary>
        private void FCallPutGrid_Collapsed(string key)
        {
            if (Utils.OpenBothOptions)
            {
                FPutGrid.SetGroupState(key, true);
            }
            if (OnUpdateTable != null) OnUpdateTable(this, FPutGrid.NotDisplayedRowsCount, FCallGrid.NotDisplayedRowsCount);
        }

        /// <summary>
        /// Same mirroring as FCallPutGrid_Collapsed, from the put grid to the call grid on expand.
        /// </summary>
        private void FPutGrid_Expanded(string key)
        {
            if (Utils.OpenBothOptions)
            {
                FCallGrid.SetGroupState(key, false);
            }
            if (OnUpdateTable != null) OnUpdateTable(this, FPutGrid.NotDisplayedRowsCount, FCallGrid.NotDisplayedRowsCount);
        }

        private void FCallGrid_Expanded(string key)
        {
            if (Utils.OpenBothOptions)
            {
                FPutGrid.SetGroupState(key, false);
            }
            if (OnUpdateTable != null) OnUpdateTable(this, FPutGrid.NotDisplayedRowsCount, FCallGrid.NotDisplayedRowsCount);
        }

        private void FPutGrid_Collapsed(string key)
        {
            if (Utils.OpenBothOptions)
            {
                FCallGrid.SetGroupState(key, true);
            }
            if (OnUpdateTable != null) OnUpdateTable(this, FPutGrid.NotDisplayedRowsCount, FCallGrid.NotDisplayedRowsCount);
        }

        private void splitter1_SplitterMoved(object sender, SplitterEventArgs e)
        {
            splitter2.SplitPosition = splitter1.SplitPosition;
        }

        /// <summary>
        /// Hiding or showing a column in one grid does the same to the column with the same Index
        /// in the other. Both grids come from createGrid, so their indexes match even after the
        /// user reorders columns, because reordering changes DisplayIndex and not Index.
        /// </summary>
        private void FPutGrid_ColumnStateChanged(object sender, DataGridViewColumnStateChangedEventArgs e)
        {
            FCallGrid.Columns[e.Column.Index].Visible = e.Column.Visible;
        }
        private void FCallGrid_ColumnStateChanged(object sender, DataGridViewColumnStateChangedEventArgs e)
        {
            FPutGrid.Columns[e.Column.Index].Visible = e.Column.Visible;
        }

        /// <summary>
        /// Copies the fill weight to the matching column of the call grid so both grids keep the
        /// same column proportions; any exception is swallowed and the resize carries on.
        /// </summary>
        private void OnFirstGridColumnsResize(object sender, DataGridViewColumnEventArgs e)
        {
            try
            {
                FCallGrid.Columns[e.Column.Index].FillWeight = e.Column.FillWeight;
            }
            catch { }
        }

        /// <summary>
        /// Reverse of OnFirstGridColumnsResize, copying from the call grid to the put grid.
        /// </summary>
        private void OnSecondGridColumnsResize(object sender, DataGridViewColumnEventArgs e)
        {
            try
            {
                FPutGrid.Columns[e.Column.Index].FillWeight = e.Column.FillWeight;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Builds one grid with 19 columns: column 0 holds the strike as a number, 1 to 17 hold
        /// quote and greek values, and 18 holds a hidden numeric expiry code. Only columns 0, 5, 7
        /// and 9 start visible. Rows are grouped using columns 0 and 18, sorted by strike and start
        /// collapsed. The grid is read-only with single full-row selection, and it shows only a
        /// horizontal scroll bar, so its vertical position is set through SetScroll.
        /// </summary>
        private AdvancedDataGridView createGrid()
        {
            AdvancedDataGridView grid = new AdvancedDataGridView();

            ((System.ComponentModel.ISupportInitialize)(grid)).BeginInit();
            AdvancedDataGridViewTextBoxColumn[] columns = new AdvancedDataGridViewTextBoxColumn[] {
                new com.bravoro.zendetro.gui.element.AdvancedDataGridViewTextBoxColumn("<0>", Resources.getResource("inf.strike"), com.bravoro.zendetro.gui.element.AdvancedDataGridViewTextBoxColumnSortRule.Numeric),
                new com.bravoro.zendetro.gui.element.AdvancedDataGridViewTextBoxColumn("<1>", Resources.getResource("inf.Symbol"), com.bravoro.zendetro.gui.element.AdvancedDataGridViewTextBoxColumnSortRule.Text),
                new com.bravoro.zendetro.gui.element.AdvancedDataGridViewTextBoxColumn("<2>", Resources.getResource("inf.Last"), com.bravoro.zendetro.gui.element.AdvancedDataGridViewTextBoxColumnSortRule.Text),
                new com.bravoro.zendetro.gui.element.AdvancedDataGridViewTextBoxColumn("<3>", Resources.getResource("inf.volume"), com.bravoro.zendetro.gui.element.AdvancedDataGridViewTextBoxColumnSortRule.Text),
                new com.bravoro.zendetro.gui.element.AdvancedDataGridViewTextBoxColumn("<4>", Resources.getResource("inf.change"), com.bravoro.zendetro.gui.element.AdvancedDataGridViewTextBoxColumnSortRule.Text),
                new com.bravoro.zendetro.gui.element.AdvancedDataGridViewTextBoxColumn("<5>", Resources.getResource("inf.bid"), com.bravoro.zendetro.gui.element.AdvancedDataGridViewTextBoxColumnSortRule.Text),
                new com.bravoro.zendetro.gui.element.AdvancedDataGridViewTextBoxColumn("<6>", Resources.getResource("inf.BidSize"), com.bravoro.zendetro.gui.element.AdvancedDataGridViewTextBoxColumnSortRule.Text),
                new com.bravoro.zendetro.gui.element.AdvancedDataGridViewTextBoxColumn("<7>", Resources.getResource("inf.ask"), com.bravoro.zendetro.gui.element.AdvancedDataGridViewTextBoxColumnSortRule.Text),
                new com.bravoro.zendetro.gui.element.AdvancedDataGridViewTextBoxColumn("<8>", Resources.getResource("inf.AskSize"), com.bravoro.zendetro.gui.element.AdvancedDataGridViewTextBoxColumnSortRule.Text),
                new com.bravoro.zendetro.gui.element.AdvancedDataGridViewTextBoxColumn("<9>", Resources.getResource("inf.Time"), com.bravoro.zendetro.gui.element.AdvancedDataGridViewTextBoxColumnSortRule.Text),
                new com.bravoro.zendetro.gui.element.AdvancedDataGridViewTextBoxColumn("<10>", Resources.getResource("inf.date"), com.bravoro.zendetro.gui.element.AdvancedDataGridViewTextBoxColumnSortRule.Text),
                new com.bravoro.zendetro.gui.element.AdvancedDataGridViewTextBoxColumn("<11>", Resources.getResource("inf.open"), com.bravoro.zendetro.gui.element.AdvancedDataGridViewTextBoxColumnSortRule.Text),
                new com.bravoro.zendetro.gui.element.AdvancedDataGridViewTextBoxColumn("<12>", Resources.getResource("inf.openinterest"), com.bravoro.zendetro.gui.element.AdvancedDataGridViewTextBoxColumnSortRule.Text),
                new com.bravoro.zendetro.gui.element.AdvancedDataGridViewTextBoxColumn("<13>", Resources.getResource("inf.delta"), com.bravoro.zendetro.gui.element.AdvancedDataGridViewTextBoxColumnSortRule.Text),
                new com.bravoro.zendetro.gui.element.AdvancedDataGridViewTextBoxColumn("<14>", Resources.getResource("inf.rho"), com.bravoro.zendetro.gui.element.AdvancedDataGridViewTextBoxColumnSortRule.Text),
                new com.bravoro.zendetro.gui.element.AdvancedDataGridViewTextBoxColumn("<15>", Resources.getResource("inf.theta"), com.bravoro.zendetro.gui.element.AdvancedDataGridViewTextBoxColumnSortRule.Text),
                new com.bravoro.zendetro.gui.element.AdvancedDataGridViewTextBoxColumn("<16>", Resources.getResource("inf.vega"), com.bravoro.zendetro.gui.element.AdvancedDataGridViewTextBoxColumnSortRule.Text),
                new com.bravoro.zendetro.gui.element.AdvancedDataGridViewTextBoxColumn("<17>", Resources.getResource("inf.gamma"), com.bravoro.zendetro.gui.element.AdvancedDataGridViewTextBoxColumnSortRule.Text),
                new com.bravoro.zendetro.gui.element.AdvancedDataGridViewTextBoxColumn("option_date", "option_date", com.bravoro.zendetro.gui.element.AdvancedDataGridViewTextBoxColumnSortRule.Numeric)
                };

            // The expiry code column stays hidden; the click handlers read it back as year*10000 +
            // month*100 + day.
            columns[18].Hidden = true;
            grid.Columns.AddRange(columns);


            grid.Columns[1].Width = 100;
            grid.Columns[2].Width = 80;

            // Uses the panel's own Font as it is when the grid is built.
            grid.Columns[1].DefaultCellStyle.Font = new Font(Font.FontFamily.Name, Font.Size, FontStyle.Bold);
            grid.Columns[2].DefaultCellStyle.Font = new Font(Font.FontFamily.Name, Font.Size, FontStyle.Bold |
                    FontStyle.Italic);
  

            grid.Columns[1].DefaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            grid.Columns[1].Visible = false;
            grid.Columns[2].Visible = false;
            grid.Columns[3].Visible = false;
            grid.Columns[4].Visible = false;
            grid.Columns[6].Visible = false;
            grid.Columns[8].Visible = false;
            grid.Columns[10].Visible = false;
            grid.Columns[11].Visible = false;
            grid.Columns[12].Visible = false;
            grid.Columns[13].Visible = false;
            grid.Columns[14].Visible = false;
            grid.Columns[15].Visible = false;
            grid.Columns[16].Visible = false;
            grid.Columns[17].Visible = false;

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
            grid.ColumnHeadersDefaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            grid.ColumnHeadersDefaultCellStyle.BackColor = Color.WhiteSmoke;
            grid.ColumnHeadersDefaultCellStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            grid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            grid.ColumnHeadersHeight = 18;
            grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            grid.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.None;
            grid.ClipboardCopyMode = DataGridViewClipboardCopyMode.EnableAlwaysIncludeHeaderText;
            grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            grid.EditMode = DataGridViewEditMode.EditProgrammatically;
            grid.MultiSelect = false;
            grid.AllowDrop = true;
            grid.ScrollBars = System.Windows.Forms.ScrollBars.Horizontal;
            grid.ReadOnly = true;
            grid.AutoShrink = true;

            grid.optionFlag = true;

            grid.BlockSorting = true;
            grid.AllowColumnFiltering = false;

            // Together with the CollapseAll calls in Repopulate, this makes groups start
            // collapsed.
            grid.DefaultGroupCollapsed = true;

			// Repopulate calls SetGrouping again after filling the rows, before RegroupRows.
			grid.SetGrouping(0, 18);
            grid.Sort(0);
            grid.CellClick += new DataGridViewCellEventHandler(grid_CellClick);
            grid.CellDoubleClick += new DataGridViewCellEventHandler(grid_CellDoubleClick);
            grid.MouseDown += new MouseEventHandler(Grid_MouseDown);

            ((System.ComponentModel.ISupportInitialize)(grid)).EndInit();

            // The menu is updated after EndInit, once all columns exist; grouping from the header
            // menu is then turned off so the grouping set above stays in place.
            grid.ColumnHeaderContextMenu.UpdateMenuItems();
            grid.ColumnHeaderContextMenu.AllowGrouping = false;

            return grid;
        }

        public event EventHandler GridHeaderContextMenuClick;

        /// <summary>
        /// Only a right-click on a column header raises GridHeaderContextMenuClick, with the
        /// clicked grid as sender and null arguments. Cells, rows and other buttons are ignored,
        /// and so is every click when no handler is attached.
        /// </summary>
        private void Grid_MouseDown(object sender, MouseEventArgs e)
        {
            if (GridHeaderContextMenuClick == null)
            {
                return;
            }
            if (e.Button == MouseButtons.Right)
            {
                if (sender == FCallGrid)
                {
                    if (FCallGrid.HitTest(e.X, e.Y).Type == DataGridViewHitTestType.ColumnHeader)
                    {
                        GridHeaderContextMenuClick(FCallGrid, null);
                        return;
                    }
                }
                else if (sender == FPutGrid)
                {
                    if (FPutGrid.HitTest(e.X, e.Y).Type == DataGridViewHitTestType.ColumnHeader)
                    {
                        GridHeaderContextMenuClick(FPutGrid, null);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Empties both row maps and both grids, then reports zero hidden rows with a null sender.
        /// The maps are cleared with the rows so that later quotes do not update rows that are no
        /// longer in a grid.
        /// </summary>
        public void Clear()
        {
            hashPut.Clear();
            hashCall.Clear();

            if (FPutGrid != null)
            {
                FPutGrid.Clear();
                FPutGrid.Rows.Clear();
            }
            if (FCallGrid != null)
            {
                FCallGrid.Clear();
                FCallGrid.Rows.Clear();
            }
            if (OnUpdateTable != null)
            {
                OnUpdateTable(null, 0, 0);
            }
            
        }

        /// <summary>
        /// Overload for new rows: after the common fill, it stores the expiry code in column 18
        /// both as a double value and as its text. Existing rows are updated with the two-argument
        /// overload, which leaves column 18 as it was.
        /// </summary>
        private void InitOptionRow(DataGridViewRow row, Quote4Message om, int date)
        {
            InitOptionRow(row, om);
            row.Cells[18].Value = (double)date;
            ((TagInfo)row.Cells[18].Tag).FormatedValue = date.ToString();
        }

        /// <summary>
        /// Fills every displayed cell twice: the TagInfo gets the text to show, and Value gets the
        /// raw number that sorting, SetOptionBoldedRow and the click handlers read. Every cell's
        /// Tag must already be a TagInfo, which callers create first. With an instrument, prices
        /// use its formatPrice; without one, fixed formats are used, no colour is set and a
        /// positive change gets no "+".
        /// </summary>
        private void InitOptionRow(DataGridViewRow row, Quote4Message om)
        {
            if (instrument != null)
            {
                ((TagInfo)row.Cells[0].Tag).FormatedValue = instrument.formatPrice(om.StrikePrice);
                ((TagInfo)row.Cells[2].Tag).FormatedValue = instrument.formatPrice(om.Last);
                ((TagInfo)row.Cells[3].Tag).FormatedValue = instrument.formatPrice(om.Volume);
                // A positive change gets a "+" prefix, so 0.5 shows as "+" followed by the
                // formatted 0.5; negative values keep their own minus sign from formatting.
                string str_change = instrument.formatPrice(om.Change);
                if (om.Change > 0)
                {
                    row.Cells[4].Style.ForeColor = UpForeColor;
                    row.Cells[4].Style.BackColor = UpBackColor;
                    str_change = "+" + str_change;
                }
                else if (om.Change < 0)
                {
                    row.Cells[4].Style.ForeColor = DownForeColor;
                    row.Cells[4].Style.BackColor = DownBackColor;
                }
                else
                {
                    row.Cells[4].Style.ForeColor = ORForeColor;
                    row.Cells[4].Style.BackColor = ORBackColor;
                }
                ((TagInfo)row.Cells[4].Tag).FormatedValue = str_change;

                ((TagInfo)row.Cells[5].Tag).FormatedValue = instrument.formatPrice(om.Bid);
                ((TagInfo)row.Cells[6].Tag).FormatedValue = instrument.formatPrice(om.BidSize);
                ((TagInfo)row.Cells[7].Tag).FormatedValue = instrument.formatPrice(om.Ask);
                ((TagInfo)row.Cells[8].Tag).FormatedValue = instrument.formatPrice(om.AskSize);
                ((TagInfo)row.Cells[11].Tag).FormatedValue = instrument.formatPrice(om.Open);
                ((TagInfo)row.Cells[12].Tag).FormatedValue = instrument.formatPrice(om.OpenInterest);

            }
            else
            {
                ((TagInfo)row.Cells[0].Tag).FormatedValue = om.StrikePrice.ToString("f2");
                ((TagInfo)row.Cells[2].Tag).FormatedValue = om.Last.ToString("f4");
                ((TagInfo)row.Cells[3].Tag).FormatedValue = om.Volume.ToString();
                string str_change;
                {
                    float v = om.Change;
                    str_change = v.ToString("f4");
                }
                ((TagInfo)row.Cells[4].Tag).FormatedValue = str_change;
                ((TagInfo)row.Cells[5].Tag).FormatedValue = om.Bid.ToString("f4");
                ((TagInfo)row.Cells[6].Tag).FormatedValue = om.BidSize.ToString();
                ((TagInfo)row.Cells[7].Tag).FormatedValue = om.Ask.ToString("f4");
                ((TagInfo)row.Cells[8].Tag).FormatedValue = om.AskSize.ToString();
                ((TagInfo)row.Cells[11].Tag).FormatedValue = om.Open.ToString("f4");
                ((TagInfo)row.Cells[12].Tag).FormatedValue = om.OpenInterest.ToString();
            }

            ((TagInfo)row.Cells[1].Tag).FormatedValue = om.Symbol;
            // The quote time arrives in UTC and is converted to local time with the application
            // settings before the time and date columns are filled from it.
            DateTime dt = om.UTCDateTime;

            // The greeks below are formatted through this cache with the argument 4, whether or
            // not an instrument is set.
            MultiDataCache m = BaseApplication.App.MultiDataCache as MultiDataCache;
            dt = Utils.getLocalTime(dt, BaseApplication.App.Settings, m.DCache);

            ((TagInfo)row.Cells[9].Tag).FormatedValue = dt.ToLongTimeString();
            ((TagInfo)row.Cells[10].Tag).FormatedValue = dt.ToShortDateString();

            ((TagInfo)row.Cells[13].Tag).FormatedValue = m.formatPriceInstrument(om.Delta, 4);
            ((TagInfo)row.Cells[14].Tag).FormatedValue = m.formatPriceInstrument(om.Rho, 4);
            ((TagInfo)row.Cells[15].Tag).FormatedValue = m.formatPriceInstrument(om.Theta, 4);
            ((TagInfo)row.Cells[16].Tag).FormatedValue = m.formatPriceInstrument(om.Vega, 4);
            ((TagInfo)row.Cells[17].Tag).FormatedValue = m.formatPriceInstrument(om.Gamma, 4);

            // The strike is stored as a double because SetOptionBoldedRow and the click handlers
            // cast Cells[0].Value straight to double; a value of another type would make those
            // casts throw.
            row.Cells[0].Value = (double)om.StrikePrice;
            row.Cells[1].Value = om.Symbol;
            row.Cells[2].Value = om.Last;
            row.Cells[3].Value = om.Volume;
            row.Cells[4].Value = om.Change;
            row.Cells[5].Value = om.Bid;
            row.Cells[6].Value = om.BidSize;
            row.Cells[7].Value = om.Ask;
            row.Cells[8].Value = om.AskSize;
            row.Cells[9].Value = dt.ToLongTimeString();
            row.Cells[10].Value = dt.ToShortDateString();
            row.Cells[11].Value = om.Open;
            row.Cells[12].Value = om.OpenInterest;
            row.Cells[13].Value = om.Delta;
            row.Cells[14].Value = om.Rho;
            row.Cells[15].Value = om.Theta;
            row.Cells[16].Value = om.Vega;
            row.Cells[17].Value = om.Gamma;
        }


        /// <summary>
        /// Rebuilds both grids from a table whose keys are int expiry codes and whose values are
        /// tables of OptionChainRing, each holding a call and a put for one strike. A side with
        /// strike 0 is treated as absent and gets no row. An exception for one ring, such as
        /// Dictionary.Add on an existing key, only skips the rest of that ring; any other failure
        /// is shown in a message box. A null table leaves the grids empty.
        /// </summary>
        public void Repopulate(Hashtable table)
        {
            try
            {
                Clear();
                if (table == null)
                {
                    return;
                }
                
                
                int ind;
                foreach (DictionaryEntry dateTable in table)
                {
                    // This key is stored in column 18, which the click handlers decode as
                    // year*10000 + month*100 + day, the same layout OnUpdateOther computes for new
                    // rows.
                    ind = (int)dateTable.Key;
                    foreach (OptionChainRing item in ((Hashtable)dateTable.Value).Values)
                    {
                        try
                        {
                            if (item.OptionCall.StrikePrice != 0)
                            {
                                Int32 row_index1 = FCallGrid.Rows.Add();
                                DataGridViewRow row1 = FCallGrid.Rows[row_index1];
                                for (int i = 0; i < row1.Cells.Count; ++i)
                                {
                                    row1.Cells[i].Tag = new TagInfo("");
                                }
                                row1.Height = 18;
                                InitOptionRow(row1, item.OptionCall, ind);
                                hashCall.Add(getStrKey(item.OptionCall), row1);
                            }
                            if (item.OptionPut.StrikePrice != 0)
                            {
                                Int32 row_index = FPutGrid.Rows.Add();
                                DataGridViewRow row = FPutGrid.Rows[row_index];
                                for (int i = 0; i < row.Cells.Count; ++i)
                                {
                                    row.Cells[i].Tag = new TagInfo("");
                                }
                                row.Height = 18;
                                InitOptionRow(row, item.OptionPut, ind);
                                hashPut.Add(getStrKey(item.OptionPut), row);
                            }
                        }
                        catch (Exception){ }
                    }
                }

                // Rows were added directly, so the grouping is set again and rebuilt, and every
                // group is collapsed, before the hidden-row counts are reported.
                this.FCallGrid.SetGrouping(0, 18);
                this.FPutGrid.SetGrouping(0, 18);

                this.FCallGrid.RegroupRows();
                this.FPutGrid.RegroupRows();

                this.FCallGrid.CollapseAll();
                this.FPutGrid.CollapseAll();




                if (OnUpdateTable != null) OnUpdateTable(this, FPutGrid.NotDisplayedRowsCount, FCallGrid.NotDisplayedRowsCount);
            }
            catch (Exception ex){
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Bolds the two rows around the given price in every expiry group. Each group's rows
        /// follow its header row, from Index+1 to Index+assignRows.Count, in rising strike order
        /// from grid.Sort(0). Example: a header at 10 with strikes 100, 105, 110, 115 and 120 in
        /// rows 11 to 15 and value 107 stops the scan at row 13 (110), so rows 12 and 13 are
        /// bolded. The previously bolded rows are set back to regular first.
        /// </summary>
        public void SetOptionBoldedRow(AdvancedDataGridView grid, double value, List<DataGridViewRow> optionBoldedRow)
        {
            //строки, которые необхимо выделить жирным шрифтом(2 строки около цены базового инструмента)
            for (int i = 0; i < optionBoldedRow.Count; i++)
            {
                // Keeps each row's font family and size but drops the bold style.
                optionBoldedRow[i].DefaultCellStyle.Font = new Font(optionBoldedRow[i].DefaultCellStyle.Font, FontStyle.Regular);
            }
            optionBoldedRow.Clear();
            //цикл по группам
            for (int i=0; i<grid.GroupedRows.Count; i++){
                int first_item_group_index = grid.GroupedRows[i].Index + 1;
                int last_item_group_index = grid.GroupedRows[i].Index + grid.GroupedRows[i].assignRows.Count;
                

                //цикл по строкам в группе, выбираем первую строку со страйк ценой не меньше value
                int bolded_index = first_item_group_index;
                while (bolded_index < last_item_group_index && (double)grid.Rows[bolded_index].Cells[0].Value < value)
                {
                    bolded_index++;
                }
                
                
                // The pair is bolded only when the scan stopped before the group's last row; if
                // the first strike not below the value is in the last row, or no such strike
                // exists, that group gets no bold rows.
                if (bolded_index != grid.GroupedRows[i].Index && bolded_index != last_item_group_index)
                {
                    grid.Rows[bolded_index].DefaultCellStyle.Font = new Font(FontFamily.GenericSansSerif, 8, FontStyle.Bold);
                    grid.Rows[bolded_index-1].DefaultCellStyle.Font = new Font(FontFamily.GenericSansSerif, 8, FontStyle.Bold);
                    optionBoldedRow.Add(grid.Rows[bolded_index]);
                    optionBoldedRow.Add(grid.Rows[bolded_index-1]);
                }
                
            }
        }

        /// <summary>
        /// Calls are placed against the underlying's ask and puts against its bid; each grid keeps
        /// its own list of bolded rows.
        /// </summary>
        private void OnUpdateBaseInstr(Quote1Message m)
        {
            SetOptionBoldedRow(FCallGrid, m.Ask, putBoldRow);
            SetOptionBoldedRow(FPutGrid, m.Bid, putCallRow);
        }

        /// <summary>
        /// The key joins the expiry key, the strike key and the side (0 call, 1 put, as
        /// OnUpdateOther reads it) with "/". Cache rows and live quotes must build the same key so
        /// that updates find their rows.
        /// </summary>
        private static string getStrKey(Quote4Message m)
        {
            return OptionCashItem.GetKey(m.ExpMonth, m.ExpYear, m.ExpDay) + "/" + OptionCashItem.GetKey(m.StrikePrice) + "/" + m.PutCall;
        }

        /// <summary>
        /// Updates the row for a live option quote in place. For an unseen key it builds a new row,
        /// fills it, adds it to the matching grid and map, and reports hidden-row counts. A PutCall
        /// value other than 0 or 1 is ignored.
        /// </summary>
        private void OnUpdateOther(Quote4Message m)
        {
            string key = getStrKey(m);

            if (m.PutCall == 0) // call
            {
                if (hashCall.ContainsKey(key))
                {
                    DataGridViewRow row;
                    row = hashCall[key];
                    InitOptionRow(row, m);
                }
                else
                {
                    // create new
                    DataGridViewRow row = new DataGridViewRow();
                    row.CreateCells(FCallGrid);
                    row.Height = 18;
                    for (int i = 0; i < row.Cells.Count; ++i)
                    {
                        row.Cells[i].Tag = new TagInfo("");
                    }
                    // Packs the expiry into one number: month 3 and day 7 give the last four
                    // digits 0307 after the year times 10000, which grid_CellClick splits back
                    // out.
                    InitOptionRow(row, m, (m.ExpYear*10000 + m.ExpMonth*100 + m.ExpDay));
                    FCallGrid.AddRow(row);
                    hashCall.Add(key, row);
                    if (OnUpdateTable != null)
                    {
                        OnUpdateTable(this, FPutGrid.NotDisplayedRowsCount, FCallGrid.NotDisplayedRowsCount);
                    }
                    

                }

            }

            if (m.PutCall == 1) // put
            {
                if (hashPut.ContainsKey(key))
                {
                    DataGridViewRow row;
                    row = hashPut[key];
                    InitOptionRow(row, m);
                }
                else
                {
                    // create new
                    DataGridViewRow row = new DataGridViewRow();
                    row.CreateCells(FPutGrid);
                    row.Height = 18;
                    for (int i = 0; i < row.Cells.Count; ++i)
                    {
                        row.Cells[i].Tag = new TagInfo("");
                    }
                    // Same expiry packing as for calls, so put and call rows of one expiry group
                    // together.
                    InitOptionRow(row, m, (m.ExpYear*10000 + m.ExpMonth*100 + m.ExpDay));
                    FPutGrid.AddRow(row);
                    hashPut.Add(key, row);
                   
					if(OnUpdateTable!=null)
               		{
						OnUpdateTable(this, FPutGrid.NotDisplayedRowsCount, FCallGrid.NotDisplayedRowsCount);
					}
                }
            }
        }

        



        /// <summary>
        /// While the panel is hidden, the call grid and Label1 take half the width and the base
        /// handler is skipped. When it is shown, they take half if puts are visible and the full
        /// width otherwise, since the put grid fills whatever space the call grid leaves.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            if (!this.Visible)
            {
                FCallGrid.Width = this.Width / 2;
                Label1.Width = this.Width / 2;
                return;
            }

            if (FPutGrid.Visible)
            {
                FCallGrid.Width = this.Width / 2;
                Label1.Width = this.Width / 2;
            }
            else
            {
                FCallGrid.Width = this.Width;
                Label1.Width = this.Width;
            }
            base.OnResize(e);
        }

        /// <summary>
        /// Loads the option cache for the current instrument name from its quote controller. With
        /// no instrument, controller or cache entry, the table stays null and Repopulate just
        /// clears the grids.
        /// </summary>
        public void Repopulate()
        {
            Hashtable table = null;

            if (instrument != null && instrument.DataCache != null && instrument.DataCache.QuoteController != null)
            {
                OptionCashItem item = instrument.DataCache.QuoteController.GetOptionCash(instrument.Name);
                if (item != null)
                {
                    table = item.GetCash();
                }
            }
            this.Repopulate(table);
        }

        /// <summary>
        /// Raises OnStartMenu for mouse presses on the panel's own surface, but only while both
        /// grids are hidden.
        /// </summary>
        void OnMouseLeftDown(object sender, MouseEventArgs e)
        {
            if (OnStartMenu != null && !FPutGrid.Visible && !(FCallGrid.Visible))
            {
                OnStartMenu(null, null);
            }
        }

        public event EventHandler OnStartMenu;

        //DAD
        void onMouseMoveDragAndDrog(object sender, MouseEventArgs ex)
        {
            // Starts a copy drag of the instrument name, wrapped in an object array, whenever the
            // grid reports a drag with any button held.
            AdvancedDataGridView grid = sender as AdvancedDataGridView;
            if (ex.Button != 0)
            {
                if (Instrument != null && grid != null)
                {
                    grid.DoDragDrop(new object[] { Instrument.Name }, DragDropEffects.Copy);
                }
            }
        }

        /// <summary>
        /// Turns the dragged data into an array, trying object[], then string, then Node. The drop
        /// is allowed only when TypesOfItems is set and every item's exact runtime type is listed.
        /// A subclass of a listed type does not match, and one unlisted item rejects the whole
        /// drag.
        /// </summary>
        void OnDragEnterDragAndDrog(object sender, DragEventArgs e)
        {
            object[] data = null;
            if (e.Data.GetDataPresent(typeof(object[])))
            {
                data = (object[])e.Data.GetData(typeof(object[]));
            }
            else if (e.Data.GetDataPresent(typeof(string)))
            {
                data = new object[] { e.Data.GetData(typeof(string)) };
            }
            else if (e.Data.GetDataPresent(typeof(Node)))
            {
                data = new object[] { e.Data.GetData(typeof(Node)) };
            }
            if (TypesOfItems != null && data != null)
            {
                foreach (object datum in data)
                {
                    bool equal = true;
                    foreach (Type TypeItem in TypesOfItems)
                    {
                        if (datum.GetType() == TypeItem) equal = false;
                    }
                    if (equal)
                    {
                        e.Effect = DragDropEffects.None;
                        return;
                    }
                }
                e.Effect = DragDropEffects.Copy;
            }
            else
            {
                e.Effect = DragDropEffects.None;
            }
        }

        /// <summary>
        /// Checks string before object[], the reverse of the order in OnDragEnterDragAndDrog. A
        /// Node is passed on as its Tag turned into a string, so a null Tag becomes "".
        /// </summary>
        void OnDropDragAndDrog(object sender, DragEventArgs e)
        {
            object Item;
            if (e.Data.GetDataPresent(typeof(string)))
            {
                Item = e.Data.GetData(typeof(string));
                if (Item != null)
                {
                    CallOnDropOperation(new object[] { Item });
                }
            }
            else if (e.Data.GetDataPresent(typeof(object[])))
            {
                object[] Items = (object[])e.Data.GetData(typeof(object[]));
                if (Items != null)
                {
                    CallOnDropOperation(Items);
                }
            }
            else if (e.Data.GetDataPresent(typeof(Node)))
            {
                Node node = (Node)e.Data.GetData(typeof(Node));
                if (node != null)
                {
                    CallOnDropOperation(new object[] { node.Tag + "" });
                }
            }
        }

        /// <summary>
        /// Custom accessors keep the handlers in OnDropOper so that the drop handler can invoke
        /// them through CallOnDropOperation.
        /// </summary>
        public event Const.OnDropOperation DropOperation
        {
            add { OnDropOper = (Const.OnDropOperation)Delegate.Combine(OnDropOper, value); }
            remove { if (OnDropOper != null) OnDropOper = (Const.OnDropOperation)Delegate.Remove(OnDropOper, value); }
        }

        protected void CallOnDropOperation(object[] args)
        {
            if (OnDropOper != null)
            {
                OnDropOper(args);
            }
        }

        public Type[] TypesOfItems
        {
            get { return typesOfItems; }
            set { typesOfItems = value; }
        }
        public event EventHandler ClickSymbol;
        public event EventHandler ClickSymbolPrice;

        /// <summary>
        /// Ignores header clicks (row -1) and group header rows. The clicked cell's text becomes
        /// the price, or 0 when it is not a plain number. The event carries the underlying name,
        /// the strike from column 0, the expiry split out of column 18, and 1 for the put grid or 0
        /// for calls; for example, a code ending in 0307 gives month 3 and day 7. Nothing is raised
        /// without an instrument.
        /// </summary>
        private void grid_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            AdvancedDataGridView ownerGrid = sender as AdvancedDataGridView;
            if(ownerGrid != null && e.RowIndex > -1 && !(ownerGrid.Rows[e.RowIndex] is GroupDataGridViewRow)){
                DataGridViewRow selectedRow = ownerGrid.Rows[e.RowIndex];
                float price = _grid_CellClick(ownerGrid[e.ColumnIndex, e.RowIndex].Value.ToString());
                
                
                
                string baseInstrument = ((Instrument != null) ? (Instrument.Name) : (null));
                if (price < 0) price = 0;
                int putOrCall = (ownerGrid == FPutGrid) ? 1 : 0;

                if (ClickSymbolPrice != null && baseInstrument != null)
                {
                    ClickSymbolPrice(this, new PriceClickArgs(baseInstrument, price,
                                                              (float) (double) selectedRow.Cells[0].Value,
                                                              ((int) (double) selectedRow.Cells[18].Value/10000),
                                                              (((int) (double) selectedRow.Cells[18].Value%10000)/100),
                                                              (((int) (double) selectedRow.Cells[18].Value%10000)%100),
                                                              putOrCall));
                }
            }
        }

        /// <summary>
        /// Builds the same arguments as grid_CellClick but raises ClickSymbol on a double click.
        /// </summary>
        private void grid_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            AdvancedDataGridView ownerGrid = sender as AdvancedDataGridView;
            if (ownerGrid != null && e.RowIndex > -1 && !(ownerGrid.Rows[e.RowIndex] is GroupDataGridViewRow))
            {
                DataGridViewRow selectedRow = ownerGrid.Rows[e.RowIndex];
                float price = _grid_CellClick(ownerGrid[e.ColumnIndex, e.RowIndex].Value.ToString());

                string baseInstrument = ((Instrument != null) ? (Instrument.Name) : (null));
                if (price < 0) price = 0;
                int putOrCall = (ownerGrid == FPutGrid) ? 1 : 0;

                if (ClickSymbol != null && baseInstrument != null)
                {
                    ClickSymbol(this, new PriceClickArgs(baseInstrument, price,
                                                              (float)(double)selectedRow.Cells[0].Value,
                                                              ((int)(double)selectedRow.Cells[18].Value / 10000),
                                                              (((int)(double)selectedRow.Cells[18].Value % 10000) / 100),
                                                              (((int)(double)selectedRow.Cells[18].Value % 10000) % 100),
                                                              putOrCall));
                }
            }
        }

        /// <summary>
        /// Parses a cell's text as a price, accepting a comma or a dot as the decimal separator, so
        /// "1,25" becomes 1.25. Only digits and one decimal point are allowed. A sign, a thousands
        /// separator, a space or time text such as "12:30:00" fails, and TryParse then leaves 0.
        /// </summary>
        float _grid_CellClick(string str)
        {
            NumberFormatInfo provider = new NumberFormatInfo();
            provider.NumberDecimalSeparator = ".";
            
            float price = 0;
            float.TryParse(str.Replace(',', '.'), NumberStyles.AllowDecimalPoint, provider, out price);
            return price;
        }
    }
}
