/*
 * Shows a table of instruments whose rows all share one TomCatExporter, and connects that exporter
 * to the address and port the user types. The constructor builds the table and popup menu in
 * jbInit, starts a half-second timer that refreshes the connection state and sent/failed counters,
 * then calls populate to add one row per cached instrument. Adding, editing, checking and removing
 * rows arrive as events from list2 and the popup menu. Start registers the connection and
 * connects, Stop disconnects and clears, and Restart runs Stop then Start; destroy and OnClosing
 * also disconnect and clear.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using com.bravoro.zendetro.controls.builder;
using com.bravoro.zendetro.gui.element;
using com.bravoro.zendetro.util;
using System.Threading;
using com.bravoro.zendetro.cache;
using System.Drawing.Imaging;
using CommonLib.Export;
using com.bravoro.zendetro.controls.panels;
using Crownwood.DotNetMagic.Controls;

namespace com.bravoro.zendetro.controls.screen {
  public class ExporterPanel : com.bravoro.zendetro.controls.panels.ApplicationPanelNew, com.bravoro.zendetro.controls.builder.IBuilderLocalizable {
    #region fields & init
    private IContainer components = null;
    private TextBox urlTextBox;
    private NumericUpDown portNumeric;
    private Button startButton;
    private Button stopButton;
    private Label urlLabel;
    private Button restartButton;
    private Panel panel1;
    private StatusBarControl statusBarControl1;
    private StatusPanel statusPanel1;
    private StatusPanel statusPanel2; // sent
    private StatusPanel failedStatusPanel; // failed
    private Panel panel2;
    /// <summary>
    /// Created once in the constructor and handed to every InstrumentInformer row; the buttons
    /// connect and disconnect it, and the status timer reads its counters.
    /// </summary>
    private TomCatExporter _exporter;
    /// <summary>
    /// Stays false until populate first runs; before that, setting ShowAllSymbols only stores the
    /// flag and the menu check without touching the table.
    /// </summary>
    private bool _isInitilized;
    private bool _showAllSymbols;
    /// <summary>
    /// Thread-pool timer that calls ShowStatus every 500 ms from construction until destroy
    /// disposes it.
    /// </summary>
    private System.Threading.Timer _timer;
    protected override void Dispose(bool disposing) {
      if (disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }
    private void InitializeComponent()
    {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExporterPanel));
			this.urlTextBox = new System.Windows.Forms.TextBox();
			this.portNumeric = new System.Windows.Forms.NumericUpDown();
			this.startButton = new System.Windows.Forms.Button();
			this.stopButton = new System.Windows.Forms.Button();
			this.urlLabel = new System.Windows.Forms.Label();
			this.restartButton = new System.Windows.Forms.Button();
			this.panel1 = new System.Windows.Forms.Panel();
			this.statusBarControl1 = new Crownwood.DotNetMagic.Controls.StatusBarControl();
			this.statusPanel1 = new Crownwood.DotNetMagic.Controls.StatusPanel();
			this.statusPanel2 = new Crownwood.DotNetMagic.Controls.StatusPanel();
			this.failedStatusPanel = new Crownwood.DotNetMagic.Controls.StatusPanel();
			this.panel2 = new System.Windows.Forms.Panel();
			((System.ComponentModel.ISupportInitialize)(this.portNumeric)).BeginInit();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// imageList2
			// 
			this.imageList2.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList2.ImageStream")));
			this.imageList2.Images.SetKeyName(0, "");
			this.imageList2.Images.SetKeyName(1, "");
			this.imageList2.Images.SetKeyName(2, "");
			this.imageList2.Images.SetKeyName(3, "");
			this.imageList2.Images.SetKeyName(4, "");
			this.imageList2.Images.SetKeyName(5, "");
			this.imageList2.Images.SetKeyName(6, "");
			this.imageList2.Images.SetKeyName(7, "");
			// 
			// urlTextBox
			// 
			this.urlTextBox.Location = new System.Drawing.Point(12, 23);
			this.urlTextBox.Name = "urlTextBox";
			this.urlTextBox.Size = new System.Drawing.Size(188, 20);
			this.urlTextBox.TabIndex = 0;
			// 
			// portNumeric
			// 
			this.portNumeric.Location = new System.Drawing.Point(206, 23);
			this.portNumeric.Maximum = new decimal(new int[] {
            99999,
            0,
            0,
            0});
			this.portNumeric.Name = "portNumeric";
			this.portNumeric.Size = new System.Drawing.Size(62, 20);
			this.portNumeric.TabIndex = 1;
			// 
			// startButton
			// 
			this.startButton.Location = new System.Drawing.Point(286, 20);
			this.startButton.Name = "startButton";
			this.startButton.Size = new System.Drawing.Size(75, 23);
			this.startButton.TabIndex = 2;
			this.startButton.Text = "Start";
			this.startButton.UseVisualStyleBackColor = true;
			this.startButton.Click += new System.EventHandler(this.Export_Click);
			// 
			// stopButton
			// 
			this.stopButton.Location = new System.Drawing.Point(367, 20);
			this.stopButton.Name = "stopButton";
			this.stopButton.Size = new System.Drawing.Size(75, 23);
			this.stopButton.TabIndex = 3;
			this.stopButton.Text = "Stop";
			this.stopButton.UseVisualStyleBackColor = true;
			this.stopButton.Click += new System.EventHandler(this.StopTomcat_Click);
			// 
			// urlLabel
			// 
			this.urlLabel.AutoSize = true;
			this.urlLabel.Location = new System.Drawing.Point(12, 8);
			this.urlLabel.Name = "urlLabel";
			this.urlLabel.Size = new System.Drawing.Size(18, 13);
			this.urlLabel.TabIndex = 4;
			this.urlLabel.Text = "url";
			// 
			// restartButton
			// 
			this.restartButton.Location = new System.Drawing.Point(448, 20);
			this.restartButton.Name = "restartButton";
			this.restartButton.Size = new System.Drawing.Size(75, 23);
			this.restartButton.TabIndex = 5;
			this.restartButton.Text = "Restart";
			this.restartButton.UseVisualStyleBackColor = true;
			this.restartButton.Click += new System.EventHandler(this.RestartFeed_Click);
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.urlTextBox);
			this.panel1.Controls.Add(this.restartButton);
			this.panel1.Controls.Add(this.portNumeric);
			this.panel1.Controls.Add(this.stopButton);
			this.panel1.Controls.Add(this.urlLabel);
			this.panel1.Controls.Add(this.startButton);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(610, 54);
			this.panel1.TabIndex = 6;
			// 
			// statusBarControl1
			// 
			this.statusBarControl1.Location = new System.Drawing.Point(0, 378);
			this.statusBarControl1.Name = "statusBarControl1";
			this.statusBarControl1.Size = new System.Drawing.Size(610, 22);
			this.statusBarControl1.StatusPanels.AddRange(new Crownwood.DotNetMagic.Controls.StatusPanel[] {
            this.statusPanel1,
            this.statusPanel2,
            this.failedStatusPanel});
			this.statusBarControl1.TabIndex = 7;
			// 
			// statusPanel1
			// 
			this.statusPanel1.AutoScrollMargin = new System.Drawing.Size(0, 0);
			this.statusPanel1.AutoScrollMinSize = new System.Drawing.Size(0, 0);
			this.statusPanel1.Location = new System.Drawing.Point(2, 2);
			this.statusPanel1.Name = "statusPanel1";
			this.statusPanel1.Size = new System.Drawing.Size(100, 16);
			this.statusPanel1.TabIndex = 0;
			this.statusPanel1.Text = "<connected>";
			// 
			// statusPanel2
			// 
			this.statusPanel2.AutoScrollMargin = new System.Drawing.Size(0, 0);
			this.statusPanel2.AutoScrollMinSize = new System.Drawing.Size(0, 0);
			this.statusPanel2.Location = new System.Drawing.Point(2, 2);
			this.statusPanel2.Name = "statusPanel2";
			this.statusPanel2.Size = new System.Drawing.Size(100, 16);
			this.statusPanel2.TabIndex = 0;
			this.statusPanel2.Text = "<sent>";
			// 
			// failedStatusPanel
			// 
			this.failedStatusPanel.AutoScrollMargin = new System.Drawing.Size(0, 0);
			this.failedStatusPanel.AutoScrollMinSize = new System.Drawing.Size(0, 0);
			this.failedStatusPanel.Location = new System.Drawing.Point(2, 2);
			this.failedStatusPanel.Name = "failedStatusPanel";
			this.failedStatusPanel.Size = new System.Drawing.Size(100, 16);
			this.failedStatusPanel.TabIndex = 0;
			this.failedStatusPanel.Text = "<failed>";
			// 
			// panel2
			// 
			this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel2.Location = new System.Drawing.Point(0, 54);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(610, 324);
			this.panel2.TabIndex = 8;
			// 
			// ExporterPanel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(610, 400);
			this.Controls.Add(this.panel2);
			this.Controls.Add(this.statusBarControl1);
			this.Controls.Add(this.panel1);
			this.Name = "ExporterPanel";
			this.Text = "ExporterScr";
			((System.ComponentModel.ISupportInitialize)(this.portNumeric)).EndInit();
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.ResumeLayout(false);

    }InstrumentInformer createICache() {
      // Row bound to the default symbol, used for blank rows from NewRowNeeded and as the column
      // template in jbInit.
      return new InstrumentInformer(FApp.MultiDataCache.DCache, Utils.defaultSymbol, _exporter, FApp.Settings);
    }InstrumentInformer createICache(string symbolName) {
      return new InstrumentInformer(FApp.MultiDataCache.DCache, symbolName, _exporter, FApp.Settings);
    }

    #endregion
    /// <summary>
    /// The exporter must exist before jbInit because createICache passes it into every row it
    /// builds.
    /// </summary>
    public ExporterPanel(BaseApplication app)
      : base(app) {
      _exporter = new TomCatExporter(app);
      jbInit();
      _timer = new System.Threading.Timer(new System.Threading.TimerCallback(ShowStatus), null, 0, 500); // update every 0.5 second
      populate();
    }
    override public void jbInit() {
      this.InitializeComponent();

      // some fields in form
      urlTextBox.Text = Const.getConnectionURL(null);
      // Designer sets the port box maximum to 99999.
      portNumeric.Value = 13820;
      Bounds = new Rectangle(0, 0, 800, 300);

      // additional features
      EnableAdvancedTitleBar();

      LinkingEnabled = false;

      // Used only to read column count and column parameters below; it is never added to the
      // table.
      InstrumentInformer icache = createICache();

      // select panel
      list2 = new SelectedTableNew(icache, popupMenu1);
      panel2.Controls.Add(list2);
      list2.Dock = DockStyle.Fill;
      list2.BringToFront();

      ((AdvancedDataGridViewTextBoxColumn)this.list2.table.Columns[0]).TotalText = Resources.getResource("Total:");
      // With user-added rows on, typing into the blank last row raises NewRowNeeded, which
      // Table_NewRowNeeded answers with a default-symbol row.
      list2.table.AllowUserAddRows = true;
      list2.table.NewRowNeeded += new AdvancedDataGridView.Handler(Table_NewRowNeeded);

      // event handler methods
      list2.BeforeEditItem += new SelectedTableNew.EditItemHandler(beforeEditSymbol);
      list2.AfterEditItem += new SelectedTableNew.EditItemHandler(addSymbol);
      list2.AfterCheckItem += new SelectedTableNew.CheckBoxClickedItemHandler(updateSymbol);
      list2.table.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(table_MouseDoubleClick);
      list2.table.KeyDown += new System.Windows.Forms.KeyEventHandler(tabel_KeyDown);

      // Column 1 is the symbol column that beforeEditSymbol and addSymbol treat specially.
      list2.table.startEditableColumnIndex = 1;

      // Columns of type 3 that show a total are drawn as data bars, and columns of type 1 are
      // formatted as prices.
      for (int i = 0; i < icache.ColumnCount(null); i++) {
        ColumnParams cols = icache.GetColumnParams(i, null);
        if (cols.ColumnType == 3) {
          if (cols.ShowTotal)
            ((AdvancedDataGridViewTextBoxColumn)this.list2.table.Columns[i]).ViewMode = AdvancedDataGridViewTextBoxColumnViewModes.Data_bar;
        } else if (cols.ColumnType == 1) {
          ((AdvancedDataGridViewTextBoxColumn)this.list2.table.Columns[i]).FormatPrice = true;
        }
      }

      (list2 as SelectedTableNew).addToEnd = true;
      list2.stopUpdating = false;

      // popup menu for instrument
      item = new ToolStripMenuItem((Resources.getResource("subscr.popup.add_symbol")));
      item.Click += new System.EventHandler(addSymbol);
      popupMenu1.Items.Add(item);
      item = new ToolStripMenuItem((Resources.getResource("subscr.popup.remove_symbol")));
      item.Click += new System.EventHandler(removeSymbol);
      popupMenu1.Items.Add(item);
      // This item must stay at index 2, because the ShowAllSymbols setter re-checks
      // popupMenu1.Items[2].
      item = new ToolStripMenuItem((Resources.getResource("subscr.popup.show_all_symbols")));
      item.Click += new System.EventHandler(showAllSymbols);
      item.CheckOnClick = true;
      item.Checked = true;
      popupMenu1.Items.Add(item);
      popupMenu1.Items.Add(new ToolStripSeparator());
      // Check all and uncheck all flip the export flag on every existing row without adding or
      // removing rows.
      item = new ToolStripMenuItem((Resources.getResource("export.checkAll")));
      item.Click += new System.EventHandler(addAllSymbols);
      popupMenu1.Items.Add(item);
      item = new ToolStripMenuItem((Resources.getResource("export.uncheckAll")));
      item.Click += new System.EventHandler(removeAllSymbols);
      popupMenu1.Items.Add(item);
      addMenusToEnd(true);
      this.clickAutosize(null,null);

      Icon = Resources.getIcon("resources.panels.icons.informers.ico");
      Localize();

      ShowAmountText = true;
    }

    private void showAllSymbols(object sender, System.EventArgs e) {
      ToolStripMenuItem _sender = (ToolStripMenuItem)sender;
      ShowAllSymbols = _sender.Checked;
    }
    /// <summary>
    /// Setting true after populate rebuilds the table with one row per sorted cached instrument,
    /// and setting false empties it. Before populate only the flag and menu check change. Any
    /// exception is logged and swallowed, so the table can be left partly rebuilt.
    /// </summary>
    public bool ShowAllSymbols {
      get { return _showAllSymbols; }
      set {
        try {
          _showAllSymbols = value;
          
          if (_isInitilized) {
            if (_showAllSymbols) {
              clearlist();
              list2.clearAll();
              list2.StartTransaction();
              IInstrument[] ii = FApp.MultiDataCache.getSortedInstruments();
              if (ii != null) {
                for (int i = 0; i < ii.Length; i++) {
                  InstrumentInformer item = createICache(ii[i].Name);
                  list2.addItem(item);
                  item.update(ii[i].Name); // takes the instrument's quotes, as an edited row does
                }
              }
              list2.EndTransaction();
              list2.ClearDataChanged();
              _showAllSymbols = true;
            } else {
              clearlist();
              list2.clearAll();
            }
          }
          if (_showAllSymbols) {
            list2.ClearDataChanged();
          }
          ((ToolStripMenuItem)popupMenu1.Items[2]).Checked = value;
        } catch (Exception ex) {
          Utils.log("Exportetr panel::ShowAllSymbols error: " + ex.Message);
        }
      }
    }
    private void addSymbol(object sender, System.EventArgs e) {
      // The lookup returns comma-separated names, or null when cancelled; for example "A,B,,C"
      // adds three rows A, B and C, because empty entries are dropped.
      string symbols = InstrumentLookupPanel.ShowScriptsLookupModal(null, true);
      if (symbols != null) {
        foreach (string symbol in symbols.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries)) {
          InstrumentInformer item = createICache(symbol);
          list2.addItem(item);
        }
      }
    }
    private void removeSymbol(object sender, System.EventArgs e) {
      this.removeSymbol();
    }
    /// <summary>
    /// Clears each row's export flag and fires an update so its checkbox redraws; the rows stay in
    /// the table.
    /// </summary>
    private void removeAllSymbols(object sender, System.EventArgs e) {
      InstrumentInformer item;
      foreach (ITableItem o in list2.rowsList) {
        item = o as InstrumentInformer;
        if (item != null) {
          item.Export(false);
          item.fireUpdate();
        }
      }
    }
    private void addAllSymbols(object sender, System.EventArgs e) {
      InstrumentInformer item;
      foreach (ITableItem o in list2.rowsList) {
        item = o as InstrumentInformer;
        if (item != null) {
          item.Export(true);
          item.fireUpdate();
        }
      }
    }
    /// <summary>
    /// Exceptions thrown by the row while applying the value are ignored.
    /// </summary>
    private void updateSymbol(ITableItem item, int colIndex, object val) {
      InstrumentInformer _item = (InstrumentInformer)(item);
      if (_item != null) {
        try {
          _item.update(colIndex, val);
        } catch (Exception) {
        }
      }
    }
    /// <summary>
    /// Checkbox handler form; it always returns true.
    /// </summary>
    private bool updateSymbol(ITableItem item, int colIndex, bool val) {
      updateSymbol(item, colIndex, (object)val);
      return true;
    }
    /// <summary>
    /// After an edit of column 1, the text is trimmed and upper-cased, and a row with empty text is
    /// removed and disposed. For "name:route", the full text goes to ExcludeRoute and only the part
    /// before the last colon is kept, e.g. " abc:x " becomes "ABC:X" and then "ABC". A name the
    /// cache reports as unavailable also removes the row. For other columns, bool values are
    /// skipped because checkbox clicks already reach updateSymbol through AfterCheckItem.
    /// </summary>
    private void addSymbol(ITableItem item, int colIndex, object val, int index) {
      if (colIndex == 1) {
        InstrumentInformer newitem = item as InstrumentInformer;
        if (newitem == null)
          return;

        string value = val == null ? "" : ((string)val).Trim().ToUpper();
        if (value.Length == 0) {
          list2.removeItem(newitem.ItemId);
          newitem.Dispose();
          return;
        }
        if (value.Contains(":")) {
          Utils.ExcludeRoute(value);
          value = value.Substring(0, value.LastIndexOf(":"));
        }
        if (FApp.MultiDataCache.CheckInstrumentAvailable(value))
          newitem.update(value);
        else {
          list2.removeItem(newitem.ItemId);
          newitem.Dispose();
          return;
        }
        list2.updateItem(newitem);
        list2.table.Refresh();
      } else {
        if (!(val is bool))
          updateSymbol(item, colIndex, val);
      }
    }
    /// <summary>
    /// Returns the grid index of the new row, found through rowItems keyed by the item's id.
    /// </summary>
    private int Table_NewRowNeeded() {
      InstrumentInformer newitem = createICache();
      list2.addItem(newitem);
      System.Windows.Forms.DataGridViewRow row = (System.Windows.Forms.DataGridViewRow)list2.rowItems[newitem.ItemId];
      return row.Index;
    }
    void tabel_KeyDown(object sender, KeyEventArgs e) {
      if (e.KeyCode == System.Windows.Forms.Keys.Delete) {
        removeSymbol();
      }
    }
    /// <summary>
    /// Removes and disposes the selected row, and does nothing when no row is selected.
    /// </summary>
    private void removeSymbol() {
      ITableItem selitem = list2.SelectedItem;
      if (selitem != null) {
        list2.removeItem(selitem.ItemId);
        ((IDisposable)selitem).Dispose();
      }

    }
    /// <summary>
    /// A double-click on a cell opens a chart for that row's instrument; the row's Tag holds the
    /// item id.
    /// </summary>
    void table_MouseDoubleClick(object sender, MouseEventArgs e) {
      DataGridView.HitTestInfo hit = list2.table.HitTest(e.X, e.Y);
      if (hit.Type == DataGridViewHitTestType.Cell) {
        InstrumentInformer it = (InstrumentInformer)list2.getItemById(list2.table.Rows[hit.RowIndex].Tag.ToString());
        if (it != null && it.instrument != null) {
          TradePanel.TradePanelInstance.addChart(it.instrument.Name, true, true);
        }
      }
    }
    /// <summary>
    /// Seeds the symbol editor with "NAME:ROUTE", or just the name when the route is empty, so
    /// addSymbol's colon split can restore it. Rows with no instrument start empty.
    /// </summary>
    private void beforeEditSymbol(ITableItem item, int colIndex, object val, int index) {
      InstrumentInformer informer = (InstrumentInformer)item;
      if (informer != null && colIndex == 1) {
        if (informer.instrument != null) {
          list2.SetSubItemProperty(item, colIndex, SelectedTableNew.PropertyCode.Value, informer.instrument.Name + (string.IsNullOrEmpty(informer.Route) ? "" : ":" + informer.Route));
          return;
        }
        list2.SetSubItemProperty(item, colIndex, SelectedTableNew.PropertyCode.Value, "");
      }
    }
    #region IJBInit Members

    override public void destroy() {
      _timer.Dispose(); // its ShowStatus would BeginInvoke on the disposed status bar
      StopTomcat_Click(this, EventArgs.Empty); // the docking manager closes the panel here, not through OnClosing
      base.destroy();
    }
    /// <summary>
    /// Removes and disposes every row, so disposed rows stop using the shared exporter.
    /// </summary>
    private void clearlist() {
      if (list2 != null) {
        foreach (InstrumentInformer it in list2.AlItemsV) {
          list2.removeItem(it.ItemId);
          it.Dispose();
        }
      }
    }

    /// <summary>
    /// Sets _isInitilized first so later ShowAllSymbols changes rebuild the table. Each row uses
    /// its instrument's own DataCache, not the MultiDataCache.DCache used by createICache. The adds
    /// are wrapped in a transaction.
    /// </summary>
    public override void populate() {

      _isInitilized = true;
      clearlist(); // the rows of an earlier populate would go on exporting
      list2.clearAll();
      list2.StartTransaction();

      IInstrument[] ii = FApp.MultiDataCache.getSortedInstruments();
      foreach (IInstrument iii in ii) {
        InstrumentInformer item = new InstrumentInformer(((IDataCacheBusinessObject)iii).DataCache, iii.Name, _exporter, App.Settings);
        list2.addItem(item);
        item.update(iii.Name); // takes the instrument's quotes, as an edited row does
      }
      list2.EndTransaction();
      base.populate();
      list2.EndUpdateLight();
    }
    /// <summary>
    /// Recomputes the table's totals row before the base update.
    /// </summary>
    public override void UpdateTotal() {
      if (list2 != null) {
        list2.table.UpdateTotals();
      }
      base.UpdateTotal();
    }

    #endregion

    #region IBuilderLocalizable Members

    public void Localize() {
      VisName = Resources.getResource("Export data");
      urlLabel.Text = Resources.getResource("Address and port to connect");
      startButton.Text = Resources.getResource("export.Start");
      stopButton.Text = Resources.getResource("export.Stop");
      restartButton.Text = Resources.getResource("export.Restart");
    }

    #endregion

    #region button event handlers

    /// <summary>
    /// Each click registers the typed url and port again before connecting.
    /// </summary>
    private void Export_Click(object sender, EventArgs e) {
      string url = urlTextBox.Text;
      int port = (int)portNumeric.Value;

      _exporter.AddConnection(url, port);
      _exporter.Connect();
    }

    /// <summary>
    /// Disconnects before clearing; destroy, OnClosing and Restart reuse this same order.
    /// </summary>
    private void StopTomcat_Click(object sender, EventArgs e) {
      _exporter.Disconnect();
      _exporter.Clear();
    }

    #endregion

    protected override void OnClosing(CancelEventArgs e) {
      this._exporter.Disconnect();
      this._exporter.Clear();
      base.OnClosing(e);
    }

    /// <summary>
    /// Stop runs first, so the exporter is disconnected and cleared before it reconnects.
    /// </summary>
    private void RestartFeed_Click(object sender, EventArgs e) {
      StopTomcat_Click(sender, e);
      Export_Click(sender, e);
    }
		#region ShowStatus
    /// <summary>
    /// Runs on a thread-pool thread, so when needed it marshals onto the status bar's UI thread
    /// before any control is touched; the object array supplies DisplayInvoke's single state
    /// argument.
    /// </summary>
    private void ShowStatus(object state) {
      if (this.statusBarControl1.InvokeRequired) {
        this.statusBarControl1.BeginInvoke(new System.Threading.TimerCallback(DisplayInvoke), new object[] { new object() });
      } else
        DisplayInvoke(new object());
    }
    private void DisplayInvoke(object state) {
      // Gives up on this tick rather than blocking when another thread holds the lock on this
      // panel.
      if (System.Threading.Monitor.TryEnter(this)) {
        try {
          if (_exporter != null) {
            bool connected = _exporter.Connected;
            // Stop and Restart are enabled only while connected, and Start only while
            // disconnected.
            restartButton.Enabled = stopButton.Enabled = connected;
            startButton.Enabled = !connected;
            statusPanel1.Text = Resources.getResource(connected ? "connected.ok" : "disconnected");
            statusPanel2.Text = Resources.getResource("export.sent") + ": " + _exporter.GetMsgSent();
            failedStatusPanel.Text = Resources.getResource("export.failed")+": " + _exporter.GetMsgFailed();
          }
        } finally {
          System.Threading.Monitor.Exit(this);
        }
      }
    }
		#endregion 
    public override string ToString() {
      return "EXPORTERPANEL";
    }
  }
}
