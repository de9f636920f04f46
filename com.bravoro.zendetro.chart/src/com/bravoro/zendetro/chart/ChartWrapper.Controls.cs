/*
 * Builds the chart panel's bottom strip (scroll bar, period tabs, mode buttons), keeps the period
 * tabs and the period menu in step with the periods the current instrument's vendor allows, and
 * refreshes popup-menu check states before the menus are shown. Each period tab and period menu
 * item carries its tic in Tag, with -1 reserved for the "Custom" entry, which exists only when
 * FUNCTION_EXTENDED_PERIODS is allowed. The isReadOnly flag is shared between the tab-building
 * code and OnTabSelectionChanged, so that selections made by code are not treated as user choices.
 * Most events here either store handlers in private fields that matching On… methods raise, or
 * forward subscriptions straight to the inner chart.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Controls;
using com.bravoro.zendetro.cash;
using com.bravoro.zendetro.cash.indicators;
using com.bravoro.zendetro.chart.screen;
using com.bravoro.zendetro.commons;
using com.bravoro.zendetro.commons.chart;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.gui.element;
using com.bravoro.zendetro.util;
using TabControl = Crownwood.DotNetMagic.Controls.TabControl;
using TabPage = Crownwood.DotNetMagic.Controls.TabPage;

namespace com.bravoro.zendetro.chart {
    public partial class ChartWrapper : Panel, IChartProvider, IGraphObjectProvider, IDisposable, IQuoteListener {

        /// <summary>
        /// Handlers are kept in applyPropertiesHandler and are invoked by RaiseApplyProperties with
        /// a null sender and null arguments.
        /// </summary>
        public event EventHandler ApllyProperties {
            add {
                applyPropertiesHandler += value;
            }
            remove {
                applyPropertiesHandler -= value;
            }
        }

        /// <summary>
        /// Returns a fixed tag whatever symbol or period the panel shows.
        /// </summary>
        public override string ToString() {
            return "CHARTPANEL";
        }

        /// <summary>
        /// The chart and dataCache fields must already be set before this runs, because chart is
        /// configured but not created here and dataCache.isAllowed is queried. The first period
        /// tabs come from AllowedPeriods.Default, and RebuildPeriodTabs later replaces them with
        /// the vendor's list. Each tab's Tag holds its tic, and a trailing "Custom" tab with Tag -1
        /// is added only when extended periods are allowed. The bottom panel's Resize is wired to
        /// ClampBottomPanelHeight, and the splitter's MinSize of 0 lets ToggleBottomPanel hide the
        /// strip entirely.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ChartWrapper));
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.bottomPanel = new System.Windows.Forms.Panel();
            this.applyButton = new System.Windows.Forms.Button();
            this.applyButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.absButton = new System.Windows.Forms.Button();
            this.absButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.button3 = new System.Windows.Forms.Button();
            this.button3.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.autoScaleButton = new System.Windows.Forms.Button();
            this.autoScaleButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.textBox = new System.Windows.Forms.TextBox();
            this.scrollBar= new System.Windows.Forms.HScrollBar();
            this.fitButton = new System.Windows.Forms.Button();
            this.fitButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.cancelButton = new System.Windows.Forms.Button();
            this.cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.chartTabs = new Crownwood.DotNetMagic.Controls.TabControl();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            
            this.bottomPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // chart
            // 
            this.chart.BackColor = System.Drawing.Color.White;
            this.chart.Cursor = System.Windows.Forms.Cursors.WaitCursor;
            this.chart.Dock = DockStyle.Fill;
            this.chart.Location = new System.Drawing.Point(0, 33);
            this.chart.Name = "chart";
            this.chart.Size = new System.Drawing.Size(632, 272);
            this.chart.TabIndex = 18;
            // 
            // bottomPanel
            // 
            this.bottomPanel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.bottomPanel.Controls.Add(this.scrollBar);
            this.bottomPanel.Controls.Add(this.chartTabs);
            this.bottomPanel.Controls.Add(this.applyButton);
            this.bottomPanel.Controls.Add(this.button3);            
            this.bottomPanel.Controls.Add(this.autoScaleButton);
            this.bottomPanel.Controls.Add(this.absButton);            
            this.bottomPanel.Controls.Add(this.fitButton);
            this.bottomPanel.Controls.Add(this.cancelButton);
            this.bottomPanel.Controls.Add(this.textBox);
            this.bottomPanel.Dock = DockStyle.Bottom;

            this.bottomPanel.Location = new System.Drawing.Point(0, 305);
            this.bottomPanel.Name = "panel1";
            this.bottomPanel.Size = new System.Drawing.Size(900, 25);
            this.bottomPanel.Resize += new EventHandler(ClampBottomPanelHeight);
            this.bottomPanel.TabIndex = 5;
            // 
            // chartTabs
            // 
            this.chartTabs.Appearance = Crownwood.DotNetMagic.Controls.VisualAppearance.MultiDocument;
            this.chartTabs.Location = new System.Drawing.Point(186, 0);
            this.chartTabs.Name = "tabControl1";
            this.chartTabs.OfficeDockSides = false;
            this.chartTabs.PositionTop = false;
            this.chartTabs.SelectedIndex = 0;
            this.chartTabs.ShowClose = false;
            this.chartTabs.ShowDropSelect = false;
            this.chartTabs.ShowArrows = true;           
            this.chartTabs.Size = new System.Drawing.Size(300, 24);
            this.chartTabs.TabIndex = 2;
            String[] tabNames = AllowedPeriods.Default.AllAllowedPeriodsShortNames;
            int[] tics = AllowedPeriods.Default.AllAllowedPeriods();
            for (int i = 0; i < tabNames.Length; i++) {
                TabPage tabPage1 = new TabPage();
                tabPage1.InactiveBackColor = Color.Empty;
                tabPage1.InactiveTextBackColor = Color.Empty;
                tabPage1.InactiveTextColor = Color.Empty;
                tabPage1.Location = new System.Drawing.Point(1, 1);
                tabPage1.Name = "tabPage1";
                tabPage1.SelectBackColor = Color.Empty;
                tabPage1.SelectTextBackColor = Color.Empty;
                tabPage1.SelectTextColor = Color.Empty;
                tabPage1.Size = new System.Drawing.Size(182, 0);
                tabPage1.TabIndex = 0;
                tabPage1.Title = Resources.getResource(tabNames[i]);
                tabPage1.Tag = tics[i];
                this.chartTabs.TabPages.Add(tabPage1);
            }
            if (this.dataCache.isAllowed("FUNCTION_EXTENDED_PERIODS", null)) {
                TabPage tabPage1 = new TabPage();
                tabPage1.InactiveBackColor = Color.Empty;
                tabPage1.InactiveTextBackColor = Color.Empty;
                tabPage1.InactiveTextColor = Color.Empty;
                tabPage1.Location = new System.Drawing.Point(1, 1);
                tabPage1.Name = "tabPage1";
                tabPage1.SelectBackColor = Color.Empty;
                tabPage1.SelectTextBackColor = Color.Empty;
                tabPage1.SelectTextColor = Color.Empty;
                tabPage1.Size = new System.Drawing.Size(182, 0);
                tabPage1.TabIndex = 0;
                tabPage1.Title = Resources.getResource("Custom");
                tabPage1.Tag = -1;
                this.chartTabs.TabPages.Add(tabPage1);
            }

            this.chartTabs.Dock = DockStyle.Right;
            this.chartTabs.Style = Crownwood.DotNetMagic.Common.VisualStyle.Plain;
            this.chartTabs.HideTabsMode = Crownwood.DotNetMagic.Controls.HideTabsModes.HideUsingLogic;
            this.chartTabs.SelectionChanged += new SelectTabHandler(OnTabSelectionChanged);
            this.chartTabs.Click += new EventHandler(OnPeriodTabClick);

            // 
            // applyButton
            // 
            this.applyButton.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.applyButton.Dock = DockStyle.Right;
            this.applyButton.Location = new System.Drawing.Point(564, 0);
            this.applyButton.Name = "button4";
            this.applyButton.Size = new System.Drawing.Size(20, 24);
            this.applyButton.TabIndex = 2;
            this.applyButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.applyButton.Text = "-";
            this.applyButton.Click += new EventHandler(OnRemoveClick);
                                    
            // 
            // button3
            // 
            this.button3.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.button3.Dock = DockStyle.Right;
            this.button3.Location = new System.Drawing.Point(584, 0);
            this.button3.Name = "button3";
            this.button3.Size = new System.Drawing.Size(20, 24);
            this.button3.TabIndex = 2;
            this.button3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.button3.Text = "+";
            this.button3.Click += new EventHandler(OnClearClick);

            // 
            // autoScaleButton
            // 
            this.autoScaleButton.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.autoScaleButton.Dock = DockStyle.Right;
            this.autoScaleButton.Location = new System.Drawing.Point(604, 0);
            this.autoScaleButton.Name = "button1";
            this.autoScaleButton.Size = new System.Drawing.Size(20, 24);
            this.autoScaleButton.TabIndex = 2;
            this.autoScaleButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F);
            this.autoScaleButton.Text = "A";
            this.autoScaleButton.Click += new EventHandler(OnModeClick);

            // 
            // fitButton
            //             
            this.fitButton.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.fitButton.Dock = DockStyle.Right;
            this.fitButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.fitButton.Location = new System.Drawing.Point(624, 0);
            this.fitButton.Name = "button2";
            this.fitButton.Size = new System.Drawing.Size(28, 24);
            this.fitButton.TabIndex = 2;
            this.fitButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.fitButton.Text = "><";
            this.fitButton.Click += new EventHandler(OnSelectClick);

            // 
            // cancelButton
            // 
            this.cancelButton.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.cancelButton.Dock = DockStyle.Right;
            this.cancelButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.cancelButton.Name = "button5";
            this.cancelButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.cancelButton.Size = new System.Drawing.Size(20, 24);
            this.cancelButton.TabIndex = 2;
            this.cancelButton.Text = "#  ";
            this.cancelButton.Click += new EventHandler(OnReloadClick);

            // 
            // absButton
            // 
            this.absButton.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.absButton.Dock = DockStyle.Right;
            this.absButton.Location = new System.Drawing.Point(584, 0);
            this.absButton.Name = "button6";
            this.absButton.Size = new System.Drawing.Size(30, 24);
            this.absButton.TabIndex = 6;
            this.absButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F);
            this.absButton.Text = "ABS";
            this.absButton.Click += new EventHandler(OnToggleModeClick);

            // 
            // textBox
            // 
            this.textBox.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.textBox.Dock = DockStyle.Right;
            this.textBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.textBox.Location = new System.Drawing.Point(500, 0);
            this.textBox.Name = "button2";
            this.textBox.Size = new System.Drawing.Size(0, 0);
            this.textBox.TabIndex = 2;
            this.textBox.Text = "><";
            
            // 
            // scrollBar
            // 
            this.scrollBar.Cursor = Cursors.Default;
            this.scrollBar.Dock = DockStyle.Fill;
            this.scrollBar.LargeChange = 81;
            this.scrollBar.Location = new System.Drawing.Point(0, 0);
            this.scrollBar.Name = "hScrollBar1";
            this.scrollBar.Size = new System.Drawing.Size(175, 34);
            this.scrollBar.TabIndex = 0;
            this.scrollBar.Value = 20;
            this.scrollBar.Scroll += new ScrollEventHandler(OnScroll);
            // 
            // splitter1
            // 
            this.splitter1.Dock = DockStyle.Bottom;
            this.splitter1.Location = new System.Drawing.Point(0, 302);
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new System.Drawing.Size(632, 3);
            this.splitter1.TabIndex = 21;
            this.splitter1.MinSize = 0;
            this.splitter1.MinExtra = 0;
            this.splitter1.TabStop = false;
            this.splitter1.DoubleClick += new EventHandler(ToggleBottomPanel);
            // 
            // Chart
            // 
            this.ClientSize = new System.Drawing.Size(632, 325);
            this.Name = "Chart";
            this.bottomPanel.ResumeLayout(false);
            this.ResumeLayout(true);
        }

        /// <summary>
        /// Double-clicking the splitter switches the strip between hidden (height 0) and its
        /// single-row height of 25, the same limit ClampBottomPanelHeight enforces.
        /// </summary>
        private void ToggleBottomPanel(Object o, EventArgs e) {
            if (bottomPanel.Height == 0) {
                bottomPanel.Height = 25;
            } else {
                this.bottomPanel.Height = 0;
            }
        }

        /// <summary>
        /// Caps the strip at 25 pixels, so dragging the splitter can shrink or hide it but never
        /// enlarge it beyond one row.
        /// </summary>
        private void ClampBottomPanelHeight(Object a, EventArgs b) {
            if (bottomPanel.Height > 25) {
                this.bottomPanel.Height = 25;
            }
        }

        /// <summary>
        /// After the user scrolls, the chart first re-reads its scroll range and then repaints, so
        /// the redraw uses the new position.
        /// </summary>
        private void OnScroll(object sender, System.Windows.Forms.ScrollEventArgs e) {
            this.chart.SyncScrollRange();
            this.chart.Refresh();
            this.Name = this.Name; 
        }

        

        #region Menu Clicks

        public void clickExport(object sender, EventArgs e) {
            // Any exception while building or showing the exporter is swallowed, so a failure
            // leaves the click without visible effect.
            try {
                ChartExporter exportForm = new ChartExporter(this.chart);
                exportForm.Show();
            } catch (Exception) {
            }
        }

        /// <summary>
        /// Shows a wait cursor while printing; the finally block restores the default cursor even
        /// when printing throws, and any exception is swallowed.
        /// </summary>
        public void clickPrint(object sender, EventArgs e) {
            try {
                this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
                FormHolder printChart = new FormHolder(this.chart);
                printChart.printCharts();
            } catch (Exception) {
            } finally {
                this.Cursor = System.Windows.Forms.Cursors.Default;
            }
        }

        /// <summary>
        /// Notifies the first view state before outside subscribers; ViewStates[0] must be a
        /// ChartGrid, otherwise the cast throws InvalidCastException before any handler runs.
        /// </summary>
        private void RaiseApplyProperties(object a, EventArgs b) {
            ((ChartGrid)chart.ViewStates[0]).onMenuChange();
            if (applyPropertiesHandler != null) {
                applyPropertiesHandler(null, null);
            }
        }

        #endregion

        /// <summary>
        /// Runs before a popup opens to bring the check and enable states up to date. The
        /// instrument submenu is refilled on each call, and menu items are found by comparing their
        /// Text with localized resource strings, so an item whose text differs from the lookup is
        /// left unchanged.
        /// </summary>
        public void viewPopup(object sender, EventArgs e) {
            ArrayList alSymbols = dataCache.GetInstrumentListByType();
            Utils.FillToolstripMenu(this.instrPM, alSymbols, new EventHandler(actionPerformedInstrument), Symbol);
            for (int i = 0; i < drawMenuItem.DropDownItems.Count; i++) {
                ToolStripMenuItem item = drawMenuItem.DropDownItems[i] as ToolStripMenuItem;
                if (item != null) {
                    if (item.Text == Resources.getResource("chart.view.volume")) {
                        item.Checked = this.chart.ShowVolume;
                    } else if (item.Text == Resources.getResource("chart.tool.showind")) {
                        item.Checked = ((ChartElements.ChartDrawingObject)this.chart.getIndicatorFrame()).isShowIndicators();
                    } else if (item.Text == Resources.getResource("chart.view.show_set_zero")) {
                        // The set-zero option is disabled while the chart has series, but its
                        // checked state is still updated.
                        if (chart.HasSeries())
                            item.Enabled = false;
                        else
                            item.Enabled = true;
                        item.Checked = this.chart.getIsSetZeroDimention();
                    } else if (item.Text == Resources.getResource("chart.view.show_history")) {
                        item.Checked = ShowTradeHistory;
                    } else if (item.Text == Resources.getResource("chart.view.show_cross")) {
                        item.Checked = this.chart.ShowCross;
                    } else if (item.Text == Resources.getResource("chart.view.merge")) {
                        item.Checked = this.chart.isChartMergedAsSumbols();
                    } else if (item.Text == Resources.getResource("chart.view.show_toolbars")) {
                        item.Checked = this.ShowToolbars;
                    }
                }
            }

            // The object submenu is enabled only for the absolute graph type; its items' checks
            // are refreshed even while it is disabled.
            objectMenuItem.Enabled = this.chart.GraphType == GraphicType.Absolute;
            for (int i = 0; i < objectMenuItem.DropDownItems.Count; i++) {
                ToolStripMenuItem item = objectMenuItem.DropDownItems[i] as ToolStripMenuItem;
                if (item != null) {
                    if (item.Text == Resources.getResource("chart.view.showPositions")) {
                        item.Checked = this.chart.PropertyProviderMain.VisualPositions;
                    } else if (item.Text == Resources.getResource("chart.view.showOrders")) {
                        item.Checked = this.chart.PropertyProviderMain.VisualOrders;
                    } else if (item.Text == Resources.getResource("chart.view.showAlerts")) {
                        item.Checked = this.chart.PropertyProviderMain.VisualAlerts;
                    } else if (item.Text == Resources.getResource("chart.view.showEvents")) {
                        item.Checked = this.chart.PropertyProviderMain.VisualEvents;
                    } else if (item.Text == Resources.getResource("chart.view.showNews")) {
                        item.Checked = this.chart.PropertyProviderMain.VisualNews;
                    }
                }
            }

            // An exception while marking instruments is swallowed, and items processed before the
            // failure keep their new state.
            try {
                for (int i = 0; i < instrPM.DropDownItems.Count; i++) {
                    ToolStripMenuItem item = instrPM.DropDownItems[i] as ToolStripMenuItem;
                    if (item != null) {
                        item.Checked = false;
                        String itemText = instrPM.DropDownItems[i].Text;
                        // Only the item whose text exactly equals the chart's symbol ends up
                        // checked; every other instrument item was cleared just above.
                        if (itemText == this.chart.getSymbol()) {
                            item.Checked = true;
                        }
                    }
                }
            } catch (Exception) {
            }

            // The interval item is matched by the text of the chart type, so at most the items
            // with that exact text are checked.
            String type = this.chart.getChartTypeAsString();
            for (int i = 0; i < intervalMenu.DropDownItems.Count; i++) {
                ToolStripMenuItem item = intervalMenu.DropDownItems[i] as ToolStripMenuItem;
                if (item != null) {
                    item.Checked = false;
                    if (item.Text == type) {
                        item.Checked = true;
                    }
                }
            }
            // A period counts as custom when it is not a base period, judged with
            // cashItem.IsCustom, or with false when there is no cashItem. For example, a base tic
            // checks only the item whose Tag equals it, while a non-base tic checks only the -1
            // item. Every ToolStripMenuItem in periodMenu needs an Int32 Tag for the unboxing
            // cast; separators are skipped by the as cast.
            int period = this.Period;
            bool isCustom = !Periods.IsBasePeriod(period, this.cashItem != null ? cashItem.IsCustom : false);
            for (int i = 0; i < periodMenu.DropDownItems.Count; i++) {
                ToolStripMenuItem item = periodMenu.DropDownItems[i] as ToolStripMenuItem;
                if (item != null) {
                    if ((Int32)(item.Tag) == -1) {
                        item.Checked = isCustom;
                    } else {
                        item.Checked = !isCustom && ((Int32)(item.Tag) == period);
                    }
                }
            }

            // The alert item is shown only when FUNCTION_ROUTESADMIN is allowed.
            if (alertMenuItem != null) {
                alertMenuItem.Visible = dataCache.isAllowed("FUNCTION_ROUTESADMIN", null);
            }
        }

        /// <summary>
        /// When the instrument changes, looks up the data cache of its vendor. Tabs, menu and
        /// session period list are rebuilt only when that vendor's AllowedPeriods differs from the
        /// one in use. A null cashItem, a missing parent or an unknown vendor leaves everything as
        /// it was.
        /// </summary>
        private void OnCashItemChanged(CashItem cashItem) {
            if (cashItem != null && cashItem.Parent != null) {
                String vendor = cashItem.Parent.VendorName;
                BaseDataCache vdc = dataCache.GetDataCache(vendor);
                if (vdc != null && this.allowedPeriods != vdc.AllowedPeriods) {
                    this.allowedPeriods = vdc.AllowedPeriods;
                    this.RebuildPeriodTabs(this, EventArgs.Empty);
                    this.chartSession.SetPeriodsList(this.allowedPeriods);
                }

            }
        }
        /// <summary>
        /// When called off the UI thread, this re-posts itself to the chart's thread with
        /// BeginInvoke and returns at once, so the rebuild happens later. The tabs must have a
        /// selected tab, because its Tag is read before anything is cleared.
        /// </summary>
        private void RebuildPeriodTabs(object sender, EventArgs e) {
            if (this.chart.InvokeRequired) {
                this.chart.BeginInvoke(new EventHandler(RebuildPeriodTabs), new object[] { sender, e });
            } else {
                if (this.allowedPeriods != null) {
                    // The current period and the selected tab's tic are read before the tabs are
                    // cleared, because clearing loses the selection they describe.
                    int tic = this.FPeriod;
                    int tabTic = (Int32)this.chartTabs.SelectedTab.Tag;
                    this.periodMenu.DropDownItems.Clear();
                    String[] fullNames = this.allowedPeriods.AllAllowedPeriodsFullNames(true);
                    for (int i = 0; i < fullNames.Length; i++) {
                        // A "-" entry in the full-name list becomes a menu separator rather than a
                        // period item.
                        if (fullNames[i] == "-") {
                            periodMenu.DropDownItems.Add(new ToolStripSeparator());
                        } else {
                            ToolStripMenuItem item = new ToolStripMenuItem();
                            item.Text = fullNames[i];
                            // Each menu item's Tag is the tic parsed back from its displayed name,
                            // which is what viewPopup compares with the current period.
                            item.Tag = Periods.getTicByName(item.Text, false);
                            item.Click += new EventHandler(actionPerformedTicType);
                            periodMenu.DropDownItems.Add(item);
                        }
                    }
                    // The custom item goes last, after a separator, with Tag -1, the value
                    // viewPopup and the tab handlers treat as custom.
                    if (this.dataCache.isAllowed("FUNCTION_EXTENDED_PERIODS", null)) {
                        periodMenu.DropDownItems.Add(new ToolStripSeparator());
                        ToolStripMenuItem item = new ToolStripMenuItem();
                        item.Text = Resources.getResource("Custom...");
                        item.Tag = -1;
                        item.Click += new EventHandler(actionExtendedPeriods);
                        periodMenu.DropDownItems.Add(item);
                    }
                    String[] shortNames = this.allowedPeriods.AllAllowedPeriodsShortNames;
                    int[] tics = this.allowedPeriods.AllAllowedPeriods();
                    // isReadOnly is raised before the tabs are cleared and re-added, so the
                    // selection changes this causes are ignored by OnTabSelectionChanged;
                    // SetPeriodTabSelected lowers it again at its end.
                    this.isReadOnly = true;
                    this.chartTabs.TabPages.Clear();
                    for (int i = 0; i < shortNames.Length; i++) {
                        TabPage tabPage1 = new TabPage();
                        tabPage1.InactiveBackColor = Color.Empty;
                        tabPage1.InactiveTextBackColor = Color.Empty;
                        tabPage1.InactiveTextColor = Color.Empty;
                        tabPage1.Location = new System.Drawing.Point(1, 1);
                        tabPage1.Name = "tabPage1";
                        tabPage1.SelectBackColor = Color.Empty;
                        tabPage1.SelectTextBackColor = Color.Empty;
                        tabPage1.SelectTextColor = Color.Empty;
                        tabPage1.Size = new System.Drawing.Size(182, 0);
                        tabPage1.TabIndex = 0;
                        tabPage1.Title = Resources.getResource(shortNames[i]);
                        tabPage1.Tag = tics[i];
                        this.chartTabs.TabPages.Add(tabPage1);
                    }
                    if (this.dataCache.isAllowed("FUNCTION_EXTENDED_PERIODS", null)) {
                        TabPage tabPage1 = new TabPage();
                        tabPage1.InactiveBackColor = Color.Empty;
                        tabPage1.InactiveTextBackColor = Color.Empty;
                        tabPage1.InactiveTextColor = Color.Empty;
                        tabPage1.Location = new System.Drawing.Point(1, 1);
                        tabPage1.Name = "tabPage1";
                        tabPage1.SelectBackColor = Color.Empty;
                        tabPage1.SelectTextBackColor = Color.Empty;
                        tabPage1.SelectTextColor = Color.Empty;
                        tabPage1.Size = new System.Drawing.Size(182, 0);
                        tabPage1.TabIndex = 0;
                        tabPage1.Title = Resources.getResource("Custom");
                        tabPage1.Tag = -1;
                        this.chartTabs.TabPages.Add(tabPage1);
                    }
                    // Sizing the control to its page area keeps all rebuilt tabs visible in the
                    // docked strip.
                    this.chartTabs.Width = this.chartTabs.PageAreaRect.Width;
                    // Whether the period is custom is taken from the previously selected tab, not
                    // from the period value, so a custom selection survives the rebuild.
                    bool isCustom = tabTic == -1;
                    // The tab is reselected first, and then the period is checked against the new
                    // allowed list, which may change it.
                    this.SetPeriodTabSelected(tic, isCustom);
                    this.ValidatePeriod(tic, isCustom);


                }
            }

        }

        /// <summary>
        /// A custom period is kept unchanged when extended periods are allowed. Otherwise the tic
        /// is mapped through GetValidPeriod, and Period is assigned only when the result differs,
        /// so an already valid period triggers no setter work. With no allowed-periods list, the
        /// tic is kept.
        /// </summary>
        private void ValidatePeriod(int tic, Boolean isCustom) {
            if (isCustom && this.dataCache.isAllowed("FUNCTION_EXTENDED_PERIODS", null)) {
                return;
            }
            int newTic = this.allowedPeriods == null ? tic : this.allowedPeriods.GetValidPeriod(tic);
            if (newTic != tic) {
                this.Period = newTic;
            }
        }

        /// <summary>
        /// The menu states are refreshed first, then the lockable menu's prepare is fired.
        /// </summary>
        private void OnViewPopupPrepare(Object sender, EventArgs e) {
            this.viewPopup(null, null);
            this.lockableMenu.firePrepare();
        }

        /// <summary>
        /// A base, non-custom period selects the tab whose Tag equals it. Anything else selects the
        /// first tab tagged -1. When nothing matches, for example a base tic absent from the tabs
        /// or a custom period with no custom tab, the selection stays as it was. isReadOnly covers
        /// the change so the selection handler does not react to it.
        /// </summary>
        public void SetPeriodTabSelected(int period, bool isCustom) {
            this.isReadOnly = true;
            for (int i = 0; i < this.chartTabs.TabPages.Count; i++) {
                if (Periods.IsBasePeriod(period, false) && !isCustom) {
                    if ((Int32)this.chartTabs.TabPages[i].Tag != period) {
                        continue;
                    }
                    this.chartTabs.SelectedTab = this.chartTabs.TabPages[i];
                    break;
                } else if ((Int32)this.chartTabs.TabPages[i].Tag == -1) {
                    this.chartTabs.SelectedTab = this.chartTabs.TabPages[i];
                    break;
                }
            }
            this.isReadOnly = false;
        }
        /// <summary>
        /// Repaints, tells ChartPeriodChanged subscribers, and passes the current period to the
        /// session when there is one.
        /// </summary>
        protected void OnChartPeriodChanged() {
            this.chart.Refresh();
            if (this.chartPeriodHandler != null) {
                this.chartPeriodHandler(this, new EventArgs());
            }
            if (chartSession != null) {
                chartSession.SetPeriodsList(this.Period);
            }
        }

        /// <summary>
        /// Handles a click on the custom tab, which reopens the period dialog; an OK result applies
        /// the chosen period, and a cancel changes nothing.
        /// </summary>
        private void OnPeriodTabClick(object a, EventArgs b) {
            if (this.chartTabs.SelectedTab != null && (Int32)this.chartTabs.SelectedTab.Tag == -1) {
                ExcPeriodScr excPeriodScr = new ExcPeriodScr(this.Period, this.allowedPeriods);
                if (excPeriodScr.ShowDialog() == DialogResult.OK) {
                    ApplyExtendedPeriod(excPeriodScr.Period);
                }
            }
        }
        /// <summary>
        /// Writes FPeriod directly instead of going through Period, then pushes period and symbol
        /// to the chart and marks the custom tab. The reload starts only after the chart has the
        /// new period, and subscribers are notified last.
        /// </summary>
        private void ApplyExtendedPeriod(int period) {
            this.FPeriod = period;
            this.chart.setPeriod(Period);
            this.chart.setSymbol(this.Symbol);
            this.SetPeriodTabSelected(this.FPeriod, true);
            this.chart.Refresh();
            this.BeginReloadData(false, true);
            this.OnChartPeriodChanged();
        }
        /// <summary>
        /// User tab changes are ignored while isReadOnly is set. Choosing the custom tab opens the
        /// period dialog; on cancel, the previous tab is restored under isReadOnly so that the
        /// restore does not re-enter this handler. Any other tab assigns its Tag tic to Period.
        /// </summary>
        private void OnTabSelectionChanged(Crownwood.DotNetMagic.Controls.TabControl tc, Crownwood.DotNetMagic.Controls.TabPage previousTab, Crownwood.DotNetMagic.Controls.TabPage currentTab) {

            if (!this.isReadOnly && currentTab != null) {
                if ((Int32)currentTab.Tag == -1) {
                    ExcPeriodScr excPeriodScr = new ExcPeriodScr(this.Period, this.allowedPeriods);
                    if (excPeriodScr.ShowDialog() == DialogResult.OK) {
                        ApplyExtendedPeriod(excPeriodScr.Period);
                    } else {
                        isReadOnly = true;
                        tc.SelectedTab = previousTab;
                        isReadOnly = false;
                    }
                } else {
                    this.Period = (Int32)currentTab.Tag;
                }
            }
        }
        #region IChartModel Members
        /// <summary>
        /// Raises MultiSymbolChanged with this as the sender and null arguments, and only if
        /// someone subscribed.
        /// </summary>
        public void OnMultiSymbolChanged() {
            if (this.multiSymbolHandler != null) {
                multiSymbolHandler(this, null);
            }
        }

        public event EventHandler MultiSymbolChanged {
            add {
                this.multiSymbolHandler += value;
            }
            remove {
                this.multiSymbolHandler -= value;
            }
        }

        public event EventHandler ChartPeriodChanged {
            add {
                this.chartPeriodHandler += value;
            }
            remove {
                this.chartPeriodHandler -= value;
            }
        }

        #endregion

        #region IGraphObjectModel Members
        /// <summary>
        /// Subscriptions go straight to the chart's delegate. Removal is skipped when the chart
        /// holds no handlers; the events below follow the same pattern.
        /// </summary>
        public event AskForVisualOrderBarTextDelegate OnAskForVisualOrderBarTextEvent {
            add {
                chart.AskVisualBarTextDelegate += new AskForVisualOrderBarTextDelegate(value);
            }
            remove {
                if (chart.AskVisualBarTextDelegate != null) {
                    chart.AskVisualBarTextDelegate -= new AskForVisualOrderBarTextDelegate(value);
                }
            }
        }
        public event AskForAmountParamsDelegate OnAskForAmountParamsEvent {
            add {
                chart.AskAmountParamsHandler += new AskForAmountParamsDelegate(value);
            }
            remove {
                if (chart.AskAmountParamsHandler != null) {
                    chart.AskAmountParamsHandler -= new AskForAmountParamsDelegate(value);
                }
            }
        }
        public event SetNewOrderDelegate OnSetNewOrderEvent {
            add {
                chart.SetNewOrderHandler += new SetNewOrderDelegate(value);
            }
            remove {
                if (chart.SetNewOrderHandler != null) {
                    chart.SetNewOrderHandler -= new SetNewOrderDelegate(value);
                }
            }
        }
        public event SetNewOrderDelegate OnSetSLTPforOrderEvent {
            add {
                chart.SetNewOrderTicketHandler += new SetNewOrderDelegate(value);
            }
            remove {
                if (chart.SetNewOrderTicketHandler != null) {
                    chart.SetNewOrderTicketHandler -= new SetNewOrderDelegate(value);
                }
            }
        }
        public event SetNewOrderAmountDelegate OnSetNewOrderAmountEvent {
            add {
                chart.SetOrderAmountHandler += new SetNewOrderAmountDelegate(value);
            }
            remove {
                if (chart.SetOrderAmountHandler != null) {
                    chart.SetOrderAmountHandler -= new SetNewOrderAmountDelegate(value);
                }
            }
        }
        /// <summary>
        /// Subscriptions are passed to the chart's add and remove listener methods rather than to a
        /// delegate field.
        /// </summary>
        public event OnGetIndicators OnGetIndicators {
            add {
                chart.addOnGetIndicatorsListener(value);
            }
            remove {
                chart.removeOnGetIndicatorsListener(value);
            }
        }
        /// <summary>
        /// Handlers are stored in idHandler and invoked by OnShowNews.
        /// </summary>
        public event IDHandler ShowNews {
            add {
                idHandler += value;
            }
            remove {
                idHandler -= value;
            }
        }
        /// <summary>
        /// Handlers are stored in alertIdHandler, which OnModifyOrder raises.
        /// </summary>
        public event IDHandler ModifyOrder {
            add {
                alertIdHandler += value;
            }
            remove {
                alertIdHandler -= value;
            }
        }
        public event IDHandler ModifyPosition {
            add {
                modifyPositionHandler += value;
            }
            remove {
                modifyPositionHandler -= value;
            }
        }
        /// <summary>
        /// Handlers are stored in closePositionHandler and invoked by OnClosePosition.
        /// </summary>
        public event IDHandler ClosePosition {
            add {
                closePositionHandler += value;
            }
            remove {
                closePositionHandler -= value;
            }
        }
        public event ChangeChartNameDelegate CashItemChanged {
            add {
                cashItemChangedHandler += value;
            }
            remove {
                cashItemChangedHandler -= value;
            }
        }

        public void OnShowNews(String id) {
            if (this.idHandler != null) {
                this.idHandler(id);
            }
        }
        public void OnModifyOrder(String id) {
            if (this.alertIdHandler != null) {
                this.alertIdHandler(id);
            }
        }
        public void OnClosePosition(string id) {
            if (this.closePositionHandler != null) {
                this.closePositionHandler(id);
            }
        }
        /// <summary>
        /// Backed by the isDirty field; the setter writes only when the value actually changes.
        /// </summary>
        public bool ShowTradeHistory {
            get {
                return this.isDirty;
            }
            set {
                if (this.isDirty != value) {
                    this.isDirty = value;
                }
            }
        }
        /// <summary>
        /// Stores the account list, then sets ShowTradeHistory to false and back to true, so the
        /// flag always ends true and the last assignment is always a change.
        /// </summary>
        public List<string> AllowedAccounts {
            set {
                allowedAccountsList = value;
                ShowTradeHistory = false;
                ShowTradeHistory = true;
            }
        }
        /// <summary>
        /// Returns null when there is no symbol or when the application's MultiDataCache has no
        /// instrument by that name. A found instrument must also implement
        /// IDataCacheBusinessObject, or the cast throws.
        /// </summary>
        private BaseDataCache CurrentDataCache {
            get {
                if (Symbol == null) {
                    return null;
                }
                cache.IInstrument instr = BaseApplication.App.MultiDataCache.getInstrumentByName(getSymbol()) as cache.IInstrument;
                if (instr == null) {
                    return null;

                }
                return ((cache.IDataCacheBusinessObject)instr).DataCache;
            }
        }

        private void OnTradeHistoryAdded(TradeHistoryItem tradeHistoryItem) {

        }
        private void OnTradeHistoryRemoved(TradeHistoryItem tradeHistoryItem) {

        }

        /// <summary>
        /// Deletes every chart object named in the pending list, then empties the list so the same
        /// names are not deleted twice.
        /// </summary>
        private void ClearPendingObjects() {
            foreach (string a in this.pendingObjectNames) {
                this.ObjectDelete(a);
            }
            pendingObjectNames.Clear();
        }

        /// <summary>
        /// Starts loading trade history for the given item through the data cache; the result
        /// reaches OnHistoryLoaded through the WaitCallback.
        /// </summary>
        private void BeginLoadTradeHistory(CashItem cashItem) {
            this.dataCache.BeginGetHistoryTrades(cashItem, new WaitCallback(OnHistoryLoaded));
        }
        #endregion
    }
}
