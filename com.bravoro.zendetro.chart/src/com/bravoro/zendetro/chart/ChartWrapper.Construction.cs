/*
 * Builds and wires a chart host panel. The constructor registers the wrapper with the data cache,
 * creates the chart panel and subscribes to its events and to the cache's strategy, news and event
 * notifications. It then builds the whole context menu from caption arrays and resource strings,
 * and points each item at a click handler defined elsewhere in the class. Next it attaches the
 * scroll bar and buttons to the chart and sends key presses from every child control to one
 * handler. Finally it lays out a tool strip container holding the chart, a hidden alert side panel
 * and a bottom strip with a range selector and a period bar. The alert manager created here
 * reports back through wrapper methods, one of which, SetBarColor, marks the newest bar with a
 * color.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections.Generic;
using com.bravoro.zendetro.controls.element;
using System.Drawing;

using com.bravoro.zendetro.message;
using com.bravoro.zendetro.gui.element;
using com.bravoro.zendetro.gui;
using com.bravoro.zendetro.util;
using com.bravoro.zendetro.controls;
using com.bravoro.zendetro.cache;
using PTLRuntime.Shared;

namespace com.bravoro.zendetro.chart
{
    public partial class ChartWrapper: Panel, IChartProvider, IGraphObjectProvider, IDisposable, IQuoteListener
    {
        /// <summary>
        /// The chart this wrapper hosts. It is created before InitializeComponent and receives the
        /// scroll bar and scale button only after it, so the constructor's order of steps matters.
        /// </summary>
        ChartPanel chart;
        RangeSelector chartState;
        ChartPeriodBar chartSession;
        /// <summary>
        /// Set from the constructor argument. It is also used for permission checks, which decide
        /// whether auto scroll is on and whether a strategies menu is built.
        /// </summary>
        MultiDataCache dataCache;
        string chartTitle = "";
        CustomToolStrip GraphToolPanel = new CustomToolStrip();
        CustomToolStrip GraphMiscPanel = new CustomToolStrip();
        CustomToolStrip GraphVisualTradingPanel = new CustomToolStrip();
        Dictionary<ToolStrip, bool> toolStripVisibility = new Dictionary<ToolStrip, bool>();
        List<CustomToolStrip> topToolStrips = new List<CustomToolStrip>();
        List<CustomToolStrip> bottomToolStrips = new List<CustomToolStrip>();
        List<CustomToolStrip> leftToolStrips = new List<CustomToolStrip>();
        List<CustomToolStrip> rightToolStrips = new List<CustomToolStrip>();
        ToolStripMenuItem drawMenuItem;
        ToolStripMenuItem objectMenuItem;
        ToolStripMenuItem intervalMenu;
        public ToolStripMenuItem instrPM;
        public ToolStripMenuItem periodMenu;
        ToolStripMenuItem alertMenuItem;
        public ToolStripMenuItem indicatorsItem;
        public ToolStripMenuItem strategiesItem;
        ToolStripContainer toolStripContainer;
        public ToolStripMenuItem setOrderItem;
        public ChartAlertControl chartAlertControl;
        public ChartAlertManager chartAlertManager;
        /// <summary>
        /// Drawing tools menu source, with 19 entries. The first three are plain actions, then a
        /// separator, then five string arrays that each hold a submenu caption plus five items,
        /// then ten plain tools. Captions are looked up once, when the instance is created.
        /// </summary>
        readonly object[] toolMenuCaptions = new object[] { Resources.getResource("chart.tools.delete_all"), Resources.getResource("chart.tools.hideall"),
Resources.getResource("chart.tools.showall"), "-", new String[] { Resources.getResource("chart.tools.Line"), Resources.getResource("chart.tools.Line.Free_hand"), Resources.getResource("chart.tools.Line.StickToClose"), Resources.getResource("chart.tools.Line.StickToOpen"), Resources.getResource("chart.tools.Line.StickToHi"), Resources.getResource("chart.tools.Line.StickToLow")}, new String[] { Resources.getResource("chart.tools.Fibretr"), Resources.getResource("chart.tools.Fibretr.Free_hand"), Resources.getResource("chart.tools.Fibretr.StickToClose"), Resources.getResource("chart.tools.Fibretr.StickToOpen"), Resources.getResource("chart.tools.Fibretr.StickToHi"), Resources.getResource("chart.tools.Fibretr.StickToLow")}, new String[] { Resources.getResource("chart.tools.FibFan"), Resources.getResource("chart.tools.FibFan.Free_hand"), Resources.getResource("chart.tools.FibFan.StickToClose"), Resources.getResource("chart.tools.FibFan.StickToOpen"), Resources.getResource("chart.tools.FibFan.StickToHi"), Resources.getResource("chart.tools.FibFan.StickToLow")}, new String[] { Resources.getResource("chart.tools.FibArc"), Resources.getResource("chart.tools.FibArc.Free_hand"), Resources.getResource("chart.tools.FibArc.StickToClose"), Resources.getResource("chart.tools.FibArc.StickToOpen"), Resources.getResource("chart.tools.FibArc.StickToHi"), Resources.getResource("chart.tools.FibArc.StickToLow")}, new String[] { Resources.getResource("chart.tools.FibTga"), Resources.getResource("chart.tools.FibTga.Free_hand"), Resources.getResource("chart.tools.FibTga.StickToClose"), Resources.getResource("chart.tools.FibTga.StickToOpen"), Resources.getResource("chart.tools.FibTga.StickToHi"), Resources.getResource("chart.tools.FibTga.StickToLow")},
Resources.getResource("chart.tools.FibSpiral"), Resources.getResource("chart.tools.FibTz"), Resources.getResource("chart.tools.FibPhiChannel"), Resources.getResource("chart.tools.AndrewPitchfork"), Resources.getResource("chart.tools.horizontal"),
Resources.getResource("chart.tools.vertical"), Resources.getResource("chart.tools.Polygon"), Resources.getResource("chart.tools.Rectangle"), Resources.getResource("chart.tools.text"), Resources.getResource("chart.tools.symbol")
        };
        /// <summary>
        /// Caption arrays used by menu builders. An entry of "-" becomes a separator. Every other
        /// entry becomes an item, and all items of one menu share a click handler, which gets the
        /// clicked item as sender.
        /// </summary>
        readonly string[] studyActionCaptions = new string[] { Resources.getResource("chart.study.remove_all"), Resources.getResource("chart.study.hideall"), Resources.getResource("chart.study.showall") };
        readonly string[] strategyActionCaptions = new string[] { Resources.getResource("chart.study.remove_all"), Resources.getResource("chart.study.stop_all"), Resources.getResource("chart.study.run_all") };
        readonly string[] layoutMenuCaptions = new string[] { Resources.getResource("popup.loadshem"), Resources.getResource("popup.saveshem"), "-", Resources.getResource("popup.loadshemdef"), Resources.getResource("popup.saveshemdef") };
        readonly string[] viewMenuCaptions = new string[] { Resources.getResource("chart.view.volume"), Resources.getResource("chart.tool.showind"), Resources.getResource("chart.view.show_cross"), Resources.getResource("chart.view.show_toolbars"), Resources.getResource("chart.view.barsToRight"), Resources.getResource("chart.view.show_set_zero"), Resources.getResource("chart.view.merge"), Resources.getResource("chart.view.periods"), Resources.getResource("refresh"), Resources.getResource("popup.settings")};
        readonly string[] chartTypeCaptions = new string[] { Resources.getResource("chart.tool.line"), Resources.getResource("chart.tool.bar"), Resources.getResource("chart.tool.candle"), Resources.getResource("chart.tool.dot"), Resources.getResource("chart.tool.dotline"), Resources.getResource("chart.tool.forest"), Resources.getResource("chart.tool.solid") };
        readonly string[] tradeMenuCaptions = new string[] { Resources.getResource("chart.view.setOrder"), Resources.getResource("chart.alert.title"), "-", Resources.getResource("chart.view.showPositions"), Resources.getResource("chart.view.showOrders"), Resources.getResource("chart.view.showEvents"), Resources.getResource("chart.view.showNews"), "-", Resources.getResource("chart.view.colors") };
        bool toolbarVisible = true;
        bool isSaving = true;
        IPanelContext panelContext;
        /// <summary>
        /// Starts as a fresh object, so no other reference is equal to it.
        /// </summary>
        object lastValue = new object();

        /// <summary>
        /// The wrapper's context menu. The constructor fills it in a fixed order and subscribes to
        /// its Opening event once all items are added.
        /// </summary>
        LockableMenu lockableMenu = new com.bravoro.zendetro.gui.element.LockableMenu();

        string chartKey;
        string chartName = "";
        /// <summary>
        /// Holds 1 only until the constructor replaces it with the session's default chart period.
        /// </summary>
        public int FPeriod = 1;
        List<string> pendingObjectNames = new List<string>();

        public ChartWrapper(string instrumentName, MultiDataCache quoteListenerController, IPanelContext context)
        {
            this.panelContext = context;
            this.dataCache = quoteListenerController;
            // The wrapper is registered with the cache here, before the chart is created and
            // before the null check below.
            quoteListenerController.AddChartWrapper(this);
            chart = new ChartPanel(quoteListenerController, context);
            chart.ChartHost = this;
            if (dataCache != null)
            {
                // Auto scroll is on only when the cache grants "FUNCTION_BUILDER". The same check
                // decides further down whether the strategies menu exists.
                chart.IsAutoScroll = dataCache.isAllowed("FUNCTION_BUILDER", null);
            }
            chart.AddChangingChartName(new ChangeChartNameDelegate(NotifyChartChanged));
            chart.AddEventInterval(new System.EventHandler(OnPropertiesClicked));
            // Three handlers are registered through AddChartNameChangedHandler, each with a
            // different delegate type.
            chart.AddChartNameChangedHandler(new ChartWrapper.AmountCahngedHandler(RaiseAmountChanged));
            chart.AddChartNameChangedHandler(new ScriptHandler(IndicatorManager_ScriptChanged));
            chart.AddChartNameChangedHandler(new System.EventHandler(UpdateToggleText));

            // These subscriptions make the cache's events hold delegates bound to this wrapper, so
            // the cache keeps a reference to it while they stay attached.
            quoteListenerController.StrategyEdit += new EditCollectDelegate(StrategyEditor);
            quoteListenerController.OnNewsAddEvent += new OnAddNewsDelegate(OnNewsAdded);
            quoteListenerController.OnNewsRemoveEvent += new OnRemoveNewsDelegate(OnNewsBatchAdded);
            quoteListenerController.EventsCache.AddEvent += new com.bravoro.zendetro.cache.AddEventHandler(OnEventAdded);

            this.FPeriod = context.SessionSettings.DefaultChartPeriod;

            // The buttons, scrollBar, textBox and bottomPanel used below are referenced only after
            // this call.
            InitializeComponent();

            // UserPaint with AllPaintingInWmPaint and DoubleBuffer draws the control in one
            // buffered pass. UpdateStyles below applies these flags to the live control.
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.DoubleBuffer, true);
            // This forces an extra paint when resizing the form to completely avoid flashing.
            this.SetStyle(ControlStyles.ResizeRedraw, true);
            this.SetStyle(ControlStyles.UserMouse, true);
            this.UpdateStyles();


            ToolTip toolTip = new ToolTip();
            toolTip.SetToolTip(autoScaleButton, Resources.getResource("Manual/Automatic Scale"));
            toolTip.SetToolTip(fitButton, Resources.getResource("Show All"));
            toolTip.SetToolTip(button3, Resources.getResource("Zoom In"));
            toolTip.SetToolTip(applyButton, Resources.getResource("Zoom Out"));
            toolTip.SetToolTip(cancelButton, Resources.getResource("Refresh"));


            // Added with no children. This constructor puts no items into the instruments menu or
            // into the period menu below.
            instrPM = new ToolStripMenuItem();
            instrPM.Text = Resources.getResource("chart.head.instruments");
            lockableMenu.Items.Add(instrPM);


            intervalMenu = new ToolStripMenuItem();
            intervalMenu.Text = Resources.getResource("chart.head.charttype");
            // chartTypeCaptions has no "-" entry at present, so each of its seven captions becomes
            // an item handled by actionPerformedChartType.
            for (int i = 0; i < chartTypeCaptions.Length; i++)
            {
                if (chartTypeCaptions[i] == "-")
                {
                    intervalMenu.DropDownItems.Add(new ToolStripSeparator());
                }
                else
                {
                    ToolStripMenuItem menuItem = new ToolStripMenuItem();
                    menuItem.Text = chartTypeCaptions[i];
                    menuItem.Click += new System.EventHandler(actionPerformedChartType);
                    intervalMenu.DropDownItems.Add(menuItem);
                }
            }
            lockableMenu.Items.Add(intervalMenu);


            periodMenu = new ToolStripMenuItem();
            periodMenu.Text = Resources.getResource("chart.head.timescale");
            lockableMenu.Items.Add(periodMenu);


            ToolStripMenuItem toolPM = new ToolStripMenuItem();
            toolPM.Text = Resources.getResource("chart.head.line");
            // Each entry of toolMenuCaptions is either a string or a string array. A string becomes a
            // plain item, or a separator if it is "-". For an array, element 0 is the submenu
            // caption and the rest are its items, which all share one handler.
            for (int i = 0; i < toolMenuCaptions.Length; i++)
            {
                object t = toolMenuCaptions[i];
                if (t is String)
                {
                    String sv = (String) t;
                    if (sv == "-")
                    {
                        toolPM.DropDownItems.Add(new ToolStripSeparator());
                    }
                    else
                    {
                        ToolStripMenuItem menuItem = new ToolStripMenuItem();
                        menuItem.Text = sv;
                        menuItem.Click += new System.EventHandler(actionPerformedTool);
                        toolPM.DropDownItems.Add(menuItem);
                    }
                }
                else
                {
                    // For the first array the result is a submenu titled by element 0 with five
                    // items, elements 1 to 5, each wired to actionPerformedTool.
                    String[] iters = (String[]) t;
                    ToolStripMenuItem item = new ToolStripMenuItem();
                    item.Text = (String) iters[0];
                    for (int j = 1; j < iters.Length; j++)
                    {
                        ToolStripMenuItem stmt = new ToolStripMenuItem(iters[j]);
                        stmt.Text = (String) iters[j];
                        stmt.Click += new System.EventHandler(actionPerformedTool);
                        item.DropDownItems.Add(stmt);
                    }
                    toolPM.DropDownItems.Add(item);
                }
            }
            lockableMenu.Items.Add(toolPM);


            indicatorsItem = new ToolStripMenuItem();
            indicatorsItem.Text = Resources.getResource("chart.head.studies");
            ToolStripMenuItem studytoo = null;

            // The lookup entry comes first and is tagged "#lookup". That tag sets it apart from
            // real indicator entries, whose Tag holds the internal name while Text shows the
            // display name.
            studytoo = new ToolStripMenuItem();
            studytoo.Text = Resources.getResource("Indicator Lookup");
            studytoo.Tag = "#lookup";
            studytoo.Click += new System.EventHandler(actionPerformedIndicator);
            indicatorsItem.DropDownItems.Add(studytoo);

            String[] namesInd = null;
            String[] displayNamesInd = null;
            // GetNames fills two parallel arrays through ref parameters. If either comes back
            // null, the menu keeps only the lookup entry.
            quoteListenerController.GetNames(ref namesInd, ref displayNamesInd, ProjectType.INDICATOR);
            if (namesInd != null && displayNamesInd != null)
            {
                // Starting at -1 puts one separator between the lookup entry and the indicators.
                // With three names the loop runs four times: a separator, then three items.
                // displayNamesInd is indexed by the same s, so it must be at least as long as
                // namesInd.
                for (int s = -1; s < namesInd.Length; s++)
                {
                    studytoo = new ToolStripMenuItem();
                    if (s >= 0)
                    {
                        studytoo.Text = displayNamesInd[s];
                        studytoo.Tag = namesInd[s];
                        studytoo.Click += new System.EventHandler(actionPerformedIndicator);
                        indicatorsItem.DropDownItems.Add(studytoo);
                    }
                    else
                    {
                        studytoo.Text = "-";
                        indicatorsItem.DropDownItems.Add(new ToolStripSeparator());
                    }
                }
            }
            lockableMenu.Items.Add(indicatorsItem);


            // Without the "FUNCTION_BUILDER" permission, strategiesItem is never assigned and
            // stays null. Code that uses this public field has to allow for that.
            if (dataCache.isAllowed("FUNCTION_BUILDER", null))
            {
                strategiesItem = new ToolStripMenuItem();
                strategiesItem.Text = Resources.getResource("chart.head.studies2");
                studytoo = new ToolStripMenuItem();
                studytoo.Text = Resources.getResource("Strategy Lookup");
                studytoo.Tag = "#lookup";
                studytoo.Click += new System.EventHandler(actionPerformedStrategy);
                strategiesItem.DropDownItems.Add(studytoo);
                // Unlike the indicators menu, this separator is added even when no strategy names
                // come back.
                strategiesItem.DropDownItems.Add(new ToolStripSeparator());
                studytoo = null;
                String[] namesStr = null;
                String[] displayNamesStr = null;
                quoteListenerController.GetNames(ref namesStr, ref displayNamesStr, ProjectType.STRATEGY);
                if (displayNamesStr != null && namesStr != null)
                {
                    for (int s = 0; s < namesStr.Length; s++)
                    {
                        studytoo = new ToolStripMenuItem();
                        studytoo.Text = displayNamesStr[s];
                        studytoo.Tag = namesStr[s];
                        studytoo.Click +=new System.EventHandler(actionPerformedStrategy);
                        strategiesItem.DropDownItems.Add(studytoo);
                    }
                }
                lockableMenu.Items.Add(strategiesItem);
            }

            lockableMenu.Items.Add(new ToolStripSeparator());

            objectMenuItem = new ToolStripMenuItem();
            objectMenuItem.Text = Resources.getResource("chart.view.trades");
            // Nine captions with two separators give seven items, all handled by
            // actionPerformedTrade.
            for (int i = 0; i < tradeMenuCaptions.Length; i++)
            {
                if (tradeMenuCaptions[i] == "-")
                {
                    objectMenuItem.DropDownItems.Add(new ToolStripSeparator());
                }
                else
                {
                    ToolStripMenuItem menuItem = new ToolStripMenuItem();
                    menuItem.Text = tradeMenuCaptions[i];
                    menuItem.Click += new System.EventHandler(actionPerformedTrade);
                    objectMenuItem.DropDownItems.Add(menuItem);
                }
            }
            lockableMenu.Items.Add(objectMenuItem);
            // setOrderItem is taken by position, so the first entry of tradeMenuCaptions must stay a
            // real item and not "-", or this cast fails.
            setOrderItem = (ToolStripMenuItem) objectMenuItem.DropDownItems[0];

            ToolStripMenuItem dataEdit = new ToolStripMenuItem(Resources.getResource("popup.dataEditing"));
            dataEdit.Visible = true;
            // UpdateMenuVisibility runs each time this submenu is about to open, so its items can
            // be adjusted just before they show.
            dataEdit.DropDownOpening += new System.EventHandler(UpdateMenuVisibility);
            ToolStripMenuItem subi = new ToolStripMenuItem(Resources.getResource("popup.editData"));
            subi.Click += new System.EventHandler(OnTesterRefreshClicked);
            dataEdit.DropDownItems.Add(subi);
            subi = new ToolStripMenuItem(Resources.getResource("popup.editBar"));
            subi.Click += new System.EventHandler(OnTesterNextBarClicked);
            dataEdit.DropDownItems.Add(subi);
            subi = new ToolStripMenuItem(Resources.getResource("popup.removeBar"));
            subi.Click += new System.EventHandler(OnTesterNextTickClicked);
            dataEdit.DropDownItems.Add(subi);
            dataEdit.DropDownItems.Add(new ToolStripSeparator());
            subi = new ToolStripMenuItem(Resources.getResource("popup.cancelChanges"));
            subi.Click += new System.EventHandler(OnTesterResetClicked);
            dataEdit.DropDownItems.Add(subi);
            subi = new ToolStripMenuItem(Resources.getResource("popup.applyChanges"));
            subi.Click += new System.EventHandler(OnTesterStopClicked);
            dataEdit.DropDownItems.Add(subi);
            subi = new ToolStripMenuItem(Resources.getResource("popup.applyChangesToServer"));
            subi.Click += new System.EventHandler(OnTesterStartClicked);
            dataEdit.DropDownItems.Add(subi);
            lockableMenu.Items.Add(dataEdit);
            lockableMenu.Items.Add(new ToolStripSeparator());


            drawMenuItem = new ToolStripMenuItem();
            drawMenuItem.Text = Resources.getResource("popup.view");
            for (int i = 0; i < viewMenuCaptions.Length; i++)
            {
                if (viewMenuCaptions[i] == "-")
                {
                    drawMenuItem.DropDownItems.Add(new ToolStripSeparator());
                }
                else
                {
                    ToolStripMenuItem menuItem = new ToolStripMenuItem();
                    menuItem.Text = viewMenuCaptions[i];
                    menuItem.Click += new System.EventHandler(actionPerformedView);
                    drawMenuItem.DropDownItems.Add(menuItem);
                }
            }
            lockableMenu.Items.Add(drawMenuItem);


            // saveLoad and strSaveAs are reused for each new item. saveLoad first holds the export
            // menu with six items, and from its reassignment below it holds the import menu.
            ToolStripMenuItem saveLoad = new ToolStripMenuItem();
            saveLoad.Text = Resources.getResource("popup.export");
            lockableMenu.Items.Add(saveLoad);


            ToolStripMenuItem strSaveAs = new ToolStripMenuItem();
            strSaveAs.Text = Resources.getResource("popup.savehistory");
            strSaveAs.Click += new System.EventHandler(actionPerformedSaveLoad);
            saveLoad.DropDownItems.Add(strSaveAs);
            strSaveAs = new ToolStripMenuItem(Resources.getResource("popup.saveHistoryToServer"));
            strSaveAs.Click += new System.EventHandler(OnTesterExportClicked);
            saveLoad.DropDownItems.Add(strSaveAs);

            // alertMenuItem keeps a reference to the second export item, the one wired to
            // OnTesterExportClicked.
            alertMenuItem = strSaveAs;

            strSaveAs = new ToolStripMenuItem();
            strSaveAs.Text = Resources.getResource("popup.printer");
            strSaveAs.Click += new System.EventHandler(clickPrint);
            saveLoad.DropDownItems.Add(strSaveAs);
            strSaveAs = new ToolStripMenuItem();
            strSaveAs.Text = Resources.getResource("popup.export_metastock");
            strSaveAs.Click += new System.EventHandler(actionPerformedSaveLoad);
            saveLoad.DropDownItems.Add(strSaveAs);
            strSaveAs = new ToolStripMenuItem();
            strSaveAs.Text = Resources.getResource("popup.makeshot");
            strSaveAs.Click += new System.EventHandler(actionPerformedSaveLoad);
            saveLoad.DropDownItems.Add(strSaveAs);
            strSaveAs = new ToolStripMenuItem();
            strSaveAs.Text = Resources.getResource("popup.makeshot_email");
            strSaveAs.Click += new System.EventHandler(actionPerformedSaveLoad);
            saveLoad.DropDownItems.Add(strSaveAs);

            saveLoad = new ToolStripMenuItem();
            saveLoad.Text = Resources.getResource("popup.import");
            lockableMenu.Items.Add(saveLoad);


            strSaveAs = new ToolStripMenuItem();
            strSaveAs.Text = Resources.getResource("popup.loadhistory");
            strSaveAs.Click += new System.EventHandler(actionPerformedSaveLoad);
            saveLoad.DropDownItems.Add(strSaveAs);

            ToolStripMenuItem onLayoutMenuItem = new ToolStripMenuItem();
            onLayoutMenuItem.Text = Resources.getResource("popup.layout");
            // Five captions with one separator give four layout items, all handled by
            // actionPerformedSaveLoad.
            for (int i = 0; i < layoutMenuCaptions.Length; i++)
            {
                if (layoutMenuCaptions[i] == "-")
                {
                    onLayoutMenuItem.DropDownItems.Add(new ToolStripSeparator());
                }
                else
                {
                    ToolStripMenuItem menuItem = new ToolStripMenuItem();
                    menuItem.Text = layoutMenuCaptions[i];
                    menuItem.Click += new System.EventHandler(actionPerformedSaveLoad);
                    onLayoutMenuItem.DropDownItems.Add(menuItem);
                }
            }
            lockableMenu.Items.Add(onLayoutMenuItem);


            // The chart gets the scroll bar and the scale button here, after InitializeComponent.
            chart.Scroller = scrollBar;
            chart.ActionButton = autoScaleButton;
            // With a null name, chartTitle stays "" and the chart is not given an instrument.
            if (instrumentName != null)
            {
                chartTitle = instrumentName;
                chart.setInstrumentName(instrumentName);
            }
            chartKey = Resources.getResource("Chart");
            {
                // The same key handler goes on the wrapper, the chart and each child control, so
                // keyDowned receives a key press whichever of them has focus. The braces only make
                // a scope.
                this.KeyDown += new KeyEventHandler(keyDowned);
                chart.KeyDown += new KeyEventHandler(keyDowned);
                autoScaleButton.KeyDown += new KeyEventHandler(keyDowned);
                fitButton.KeyDown += new KeyEventHandler(keyDowned);
                button3.KeyDown += new KeyEventHandler(keyDowned);
                applyButton.KeyDown += new KeyEventHandler(keyDowned);
                cancelButton.KeyDown += new KeyEventHandler(keyDowned);
                scrollBar.KeyDown += new KeyEventHandler(keyDowned);
                textBox.KeyDown += new KeyEventHandler(keyDowned);
            }


            // Subscribed only after all items exist, so the Opening handler sees the finished
            // menu. Its CancelEventArgs can stop the menu from opening.
            lockableMenu.Opening += new CancelEventHandler(OnContextMenuOpening);
            // Called with null sender and args, so whatever it does here cannot depend on either.
            viewPopup(null, null);
            setFocus();
            bottomPanel.Height = 25;

            SetPeriodTabSelected(Period, false);

            // IndicatorManager_ScriptChanged is also registered with the chart above, so it can be
            // invoked from either source.
            quoteListenerController.IndicatorManager.ScriptChanged += new ScriptHandler(IndicatorManager_ScriptChanged);

            // Layout is suspended while the container, alert panel, bottom strip and toolbars are
            // added, so WinForms lays them out once at ResumeLayout and PerformLayout rather than
            // after each addition.
            SuspendLayout();

            toolStripContainer = new ToolStripContainer();
            toolStripContainer.Dock = DockStyle.Fill;
            Controls.Add(toolStripContainer);
            toolStripContainer.ContentPanel.Controls.Add(chart);

            // Hidden at first and docked to the right of the content panel. The back reference
            // from SetChartWrapper lets the control reach this wrapper.
            chartAlertControl = new ChartAlertControl();
            chartAlertControl.Visible = false;
            chartAlertControl.Dock = DockStyle.Right;
            chartAlertControl.SetChartWrapper(this);
            toolStripContainer.ContentPanel.Controls.Add(chartAlertControl);

            // The manager raises events and the wrapper acts on them: it shows messages, edits,
            // opens and cancels orders, supplies order ids and objects, and colors bars through
            // SetBarColor.
            chartAlertManager = new ChartAlertManager();
            chartAlertManager.ShowMessage += new StringHandler(ShowAlert);
            chartAlertManager.SetOrderParams += new OrderParamsHandler(EditOrder);
            chartAlertManager.OpenOrder += new OrderParamsHandler(OpenOrder);
            chartAlertManager.GetOrdersID += new ListIDHandler(FetchOrderIds);
            chartAlertManager.CancelOrder += new CancelOrderHandler(CancelOrder);
            chartAlertManager.NeedObject += new NeedObjectHandler(ApplyAlertObject);
            chartAlertManager.PaintBar += new PaintBarHandler(SetBarColor);

            // controls
            System.Windows.Forms.Panel overpanel = new System.Windows.Forms.Panel();
            overpanel.Height = 40;
            overpanel.Dock = DockStyle.Bottom;
            // Inside the bottom strip, the period bar is docked right with a fixed width of 260.
            // The range selector fills the rest, and BringToFront puts it last in docking order so
            // it takes what remains.
            chartSession = new ChartPeriodBar(chart);
            chartSession.Dock = DockStyle.Right;
            chartSession.Width = 260;
            chartSession.AddPeriodChangedHandler(new EventHandler(OnPeriodChanged));
            overpanel.Controls.Add(chartSession);

            chartState = new RangeSelector(chart);
            chartState.Dock = DockStyle.Fill;
            chartState.SetTimeListener(new EventHandler(OnBarCountChanged));
            overpanel.Controls.Add(chartState);
            chartState.BringToFront();

            chart.AddDataChangedHandler(new EventHandler(OnDataChanged));
            toolStripContainer.ContentPanel.Controls.Add(overpanel);
            // WinForms docks controls from the back of the z-order first. Sending the bottom strip
            // to the back lets it take the full width at the bottom before the right-docked alert
            // panel is placed.
            overpanel.SendToBack();


            // Toolbars are built while layout is still suspended, so they are laid out together
            // with everything above.
            BuildToolbars();
            ResumeLayout();
            PerformLayout();


            // Localization runs last, after every menu item and control it may relabel exists.
            Localize();
        }

        /// <summary>
        /// Gives the newest bar the color, or removes its color when the color is empty. For
        /// example, with 500 bars, Color.Red sets entry 499 and Color.Empty removes entry 499 if it
        /// is present.
        /// </summary>
        private void SetBarColor(Color color)
        {
            // With no current data there is no bar to color, and the method returns without
            // changes.
            if (chart.GetCurrentData() == null)
                return;
            int i;
            // Index of the bar that gets the color: the last element of the first series. The
            // empty space kept to its right by BarsToRight is not part of the data, so with 500
            // bars the colored bar is 499, the last real bar.
            i = chart.GetCurrentData()[0].Length - 1;
            // Color.Empty acts as the clear request. If the first series is empty the key is -1,
            // and it is set or removed like any other.
            if (color.IsEmpty)
            {
                if (chart.ColorByIndex.ContainsKey(i))
                    chart.ColorByIndex.Remove(i);
            }
            else
                chart.ColorByIndex[i] = color;
        }
    }
}
