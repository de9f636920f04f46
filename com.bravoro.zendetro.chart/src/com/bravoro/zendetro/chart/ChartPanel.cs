/*
 * Shows a chart for one instrument in a Windows Forms panel, with data taken from a shared
 * MultiDataCache. It keeps a list of ChartGrid view states. The first grid drives the horizontal
 * scroll bar and zoom, and the other grids copy its last bar and visible-bar count. Settings
 * travel as DynProperty lists: the Properties getter collects them and callBack applies them, and
 * both pass the same list on to the property caller, the settings window, the legend panel and the
 * drawings. Mouse, click and drag events are forwarded to the Handle... methods. Painting holds
 * the market data's AccessSync lock while the chart is drawn. Dispose unhooks the handlers and
 * releases every object the panel created.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Xml;

using App.Studies;
using App.Studies.Stick;
using ChartElements;
using Indicators;
using Protocol;

using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.cash;
using com.bravoro.zendetro.cash.indicators;
using com.bravoro.zendetro.util;
using com.bravoro.zendetro.chart.math;
using com.bravoro.zendetro.chart.screen;

namespace com.bravoro.zendetro.chart
{
    internal partial class ChartPanel : Panel, ICaller, IDisposable
    {

        public const int PropertyCategoryId = 3;

        /// <summary>
        /// Saved under the "relative" key as an int, and applied back through SetGraphType in
        /// callBack.
        /// </summary>
        public GraphicType GraphType;

        private EventHandler grahpWrapper_OnSizeChanged;

        /// <summary>
        /// Shared cache used here to format prices and to look up an instrument by symbol when the
        /// relative base is computed.
        /// </summary>
        public MultiDataCache DataCache;

        /// <summary>
        /// Context given to the constructor; Dispose sets it to null.
        /// </summary>
        public IPanelContext PanelContext;

        private CashItem item;

        /// <summary>
        /// Owned by the panel: Dispose calls Dispose on it and then sets it to null.
        /// </summary>
        private ChartDataMatrix marketDataExt;

        public ChartWrapper ChartHost;
        /// <summary>
        /// Saved and restored as the "bars_to_right" property.
        /// </summary>
        public int BarsToRight;

        private bool isLoaded;
        private string scriptName;

        private ChartGrid mainGrid;
        public bool IsActive;
        internal IndicatorBase MainElement;
        /// <summary>
        /// Keeps a back reference to this panel through its panel field; Dispose clears that
        /// reference before dropping the state.
        /// </summary>
        private ChartState chartState;
        public bool ShowGrid;
        private ChartDrawingObject currentDrawing;
        private string lastMessage;
        /// <summary>
        /// Created in the constructor with this panel as owner. Its properties are added to the
        /// panel's list, callBack passes the list on to it, and Dispose calls Detach on it.
        /// </summary>
        public ChartPropertyCaller PropertyProviderMain;
        private ChartWrapper.AmountCahngedHandler amountChangedHandler;
        internal bool IsReady;
        public Graphics CurrentGraphics;
        public int ScrollOffset;
        public bool SkipRefresh;
        private bool isDragging;
        private MouseEventArgs lastMouseArgs;
        /// <summary>
        /// Numeric editor built in the constructor. It starts hidden, accepts 10 to 100000 in steps
        /// of 10, and sends its key presses to Editor_keyDown.
        /// </summary>
        public NumericUpDown AmountBox;
        private ContextMenuStrip contextMenuStripBar;
        public bool IsSelecting;
        public bool IsZoomed;
        private ToolStrip toolStrip;
        private ToolStripButton toolStripButton1;
        private ToolStripButton toolStripButton2;
        private ToolStripButton toolStripButton3;
        private ToolStripButton toolStripButton4;
        private bool isToolStripShown;
        public bool IsMoving;
        public bool IsResizing;
        private EventHandler scrollHandler;
        /// <summary>
        /// Its Value is the index of the first visible bar of grid 0. UpdateScrollBar writes that
        /// index from the grid, and SyncScrollRange reads it back into the grid.
        /// </summary>
        public HScrollBar Scroller;
        public ContextMenuStrip ContextMenu;
        public Button ActionButton;
        /// <summary>
        /// Start bar for the BeginOfTheScreen relative base. Negative values, and values past the
        /// end of the data, are treated as bar 0.
        /// </summary>
        public int ActiveBarIndex;
        private int hoverBar;
        /// <summary>
        /// While true, callBack leaves the instrument unchanged and applies only the other
        /// settings.
        /// </summary>
        public bool IsBlocked;
        public int ScaleMin;
        public int ScaleMax;
        internal Color BorderColor;
        public XmlNodeList XmlNodes;
        internal ArrayList PropertyList;
        public XmlNode XmlRoot;
        private PTLIndicator draggedIndicator;
        private object dragSource;
        private bool isDropping;
        private Type[] allowedTypes;
        private Const.OnDropOperation dropOperation;
        /// <summary>
        /// Settings window created in the constructor with window number 0. Its properties are part
        /// of the panel's list, and it is disposed with the panel.
        /// </summary>
        public InfoWindow SettingsSource;
        public ChartLegendPanel OptionsSource;
        /// <summary>
        /// Created in the constructor; Dispose stops it.
        /// </summary>
        public StrategyTool ScriptRunner;
        public bool IsUpdating;
        private bool wasHovering;
        public bool IsHovering;
        private OnGetIndicators getIndicatorsHandler;
        public int PlotLeft;
        public int PlotRight;
        private bool isScaling;
        public bool IsLogScale;
        private EventHandler changedHandler;
        private ScriptHandler scriptHandler;
        public long LastTicks;
        public AskForVisualOrderBarTextDelegate AskVisualBarTextDelegate;
        public SetNewOrderDelegate SetNewOrderHandler;
        public SetNewOrderDelegate SetNewOrderTicketHandler;
        public SetNewOrderAmountDelegate SetOrderAmountHandler;
        public AskForAmountParamsDelegate AskAmountParamsHandler;
        public IndicatorBase ActiveElement;
        public bool IsAutoScroll;
        public bool IsFrozen;
        private ChangeChartNameDelegate changeChartNameCalback;
        /// <summary>
        /// Set by other code to request a repaint; RefreshIfDirty clears it and invalidates the
        /// panel.
        /// </summary>
        public bool NeedsRedraw;
        public string Caption;
        private string hintText;
        private ToolTip orderToolTip;
        public bool IsLabelShown;
        private bool isLeftMouseDown;
        private bool isRightMouseDown;
        private bool isTracking;

        public Bitmap RangeUpIcon;
        public Bitmap RangeDownIcon;
        public Bitmap RangeRightIcon;
        public Bitmap PaperClipIcon;
        public Bitmap ArrowLeftIcon;
        public Bitmap ArrowRightIcon;
        public Bitmap ArrowLeftOffIcon;
        public Bitmap ArrowRightOffIcon;
        public Bitmap ArrowDownIcon;
        public Bitmap TrackMainIcon;
        public Bitmap TrackRedIcon;
        public Bitmap TrackBlueIcon;
        public Bitmap TrackGreenIcon;
        public Bitmap TrackBlue1Icon;
        public Bitmap TrackGrayIcon;
        public Bitmap TrackPurpleIcon;
        public Bitmap PinIcon;
        public Bitmap AddIcon;
        public Bitmap DeleteIcon;
        public Pen DashedPen;

        private StringHandler statusHandler;
        public bool ShowLabels;
        private bool isLabelDragging;
        public bool IsCrosshairOn;
        /// <summary>
        /// rangeChange, rangeLow and rangeHigh are out-parameters filled by CalculateSelection.
        /// When both high and low come back as zero, the crosshair is treated as having no
        /// selection.
        /// </summary>
        private decimal rangeChange;
        private decimal rangeLow;
        private decimal rangeHigh;
        public List<CustomIndicator> OverlayList;
        public double ScaleTop;
        public double ScaleBottom;
        public bool IsOverlayVisible;
        private bool fixedAxis;
        public bool IsFlipped;
        public bool IsPaused;
        /// <summary>
        /// Base value that both the CustomDate and the CustomValue relative modes use as is; saved
        /// as "relativeValue".
        /// </summary>
        public double RelativeValue;
        public RelativeCalculationType RelativeCalcType;
        public int PanelIndex;
        public bool IsGridShown;
        public bool IsLegendShown;

        public Dictionary<int, Color> ColorByIndex = new Dictionary<int, Color>();

        private object _syncScaleWrap = new Object();

        public string StatusText = "";

        /// <summary>
        /// Holds the ChartGrid of each plot area. Index 0 is the master grid: scrolling and zoom
        /// are computed on it and then copied to the others.
        /// </summary>
        public ArrayList ViewStates = new ArrayList();
        private ArrayList extraItems = new ArrayList();
        private ArrayList indBelow = new ArrayList();

        public bool IsAutoScaled = true;

        /// <summary>
        /// Starting value of AmountBox. It must lie inside the 10 to 100000 range set in the
        /// constructor.
        /// </summary>
        private int _editorValue = 400; // 400 by default

        public int SelectedIndex = -1;
        public int HoverIndex = -1;

        private int _intervalWidth = -1;

        private object _syncEditor = new Object();

        private bool isUpdated = true;

        public Point MousePosition = new Point();

        public string TradeLabel = "Trade";
        public string NewIndicatorLabel = "New indicator...";
        public string NewStrategyLabel = "New strategy...";
        public string TicksUnit = "ticks";

        public string BarsUnit = "bars";

        public Rectangle PlotBounds = new Rectangle();

        string _nextValue = "";

        public string NameText = "";
        public int SelectedBarFirst = -1;

        public int SelectedBarLast = -1;

        public Color BackgroundColor = Color.White;

        public Color TextColor = Color.White;
        public Color LossColor = Color.Red;
        public Color GainColor = Color.Green;
        public Color CursorColor = Color.Blue;
        public Color GridColor = Color.LightGray;

        public bool ShowVolume = true;

        private Point Position = Point.Empty;

        internal Font SmallFont = new Font("", 7, FontStyle.Regular);
        internal Font TitleFont = new Font("", 10, FontStyle.Bold);

        public string PriceFormat = "0.0";

        public Color GradientTop = Color.FromArgb(134, 157, 177);
        public Color GradientBottom = Color.FromArgb(57, 84, 109);
        public Pen BorderPen = new Pen(Color.FromArgb(87, 118, 146));
        public SolidBrush FillBrush = new SolidBrush(Color.FromArgb(57, 84, 109));

        /// <summary>
        /// The icon slot is null here because the track icons exist only after the constructor
        /// loads them; the constructor's last line fills it in.
        /// </summary>
        public ColorScheme DefaultColorScheme = new ColorScheme("main", Color.FromArgb(134, 157, 177), Color.FromArgb(57, 84, 109), Color.FromArgb(87, 118, 146), null);
        public bool ShowCross = true;
        public bool IsEnabledDrag = true;

        public List<string> ScriptNames = new List<string>();
        public List<string> IndicatorNames = new List<string>();
        public Point ClickPosition = new Point();
        private ToolTip toolTip = new ToolTip();
        private int chosenOrder = -1;

        /// <summary>
        /// Null until a crosshair selection with a non-zero high or low sets it in
        /// UpdateCursorSelection.
        /// </summary>
        public decimal? SelectedAmount = null;

        public string ExtraText = "";

        /// <summary>
        /// Extra series drawn over the main one, keyed by their BarSeries. RestoreMainSymbol
        /// promotes the first entry, and CalculateRelativeBase computes a base for each entry.
        /// </summary>
        public Dictionary<BarSeries, ChartData> SeriesMap = new Dictionary<BarSeries, ChartData>();
        /// <summary>
        /// Six schemes added in the constructor, in this order: Red, Blue, Green, Blue1, Gray,
        /// Purple (indexes 0 to 5).
        /// </summary>
        private List<ColorScheme> iColors = new List<ColorScheme>();
        /// <summary>
        /// Free-scale setting saved when SetFixedAxis(true) forces free scale on; it is restored
        /// and reset to null when the axis is unfixed. Null means no value is saved.
        /// </summary>
        private bool? RelativeRight = null;
        /// <summary>
        /// CalculateRelativeBase overwrites it with the formatted base value of the main series.
        /// </summary>
        public string PercentUnit = "%";

        public DateTime CreatedAt = DateTime.Now;

        public List<DateMarker> MarkerList = new List<DateMarker>();
        public bool ShowTitle = true;
        public List<IndicatorLabel> AlertList = new List<IndicatorLabel>();
        public int CursorIndex = -1;
        public IndicatorBase MainItem = new IndicatorBase();
        public ArrayList SavedItems = new ArrayList();

        /// <summary>
        /// Record of one bar's index together with its high, low, open and close.
        /// </summary>
        private class PriceRange
        {
            public long index;
            public Double high;
            public Double low;
            public Double open;
            public Double close;

            public PriceRange()
            {

            }

        }


        /// <summary>
        /// Gives a series, its market data and the instrument to work with.
        /// </summary>
        private class ChartSource
        {
            /// <summary>
            /// Market data.
            /// </summary>
            public ChartDataMatrix data;
            /// <summary>
            /// Series.
            /// </summary>
            public BarSeries ind;
            /// <summary>
            /// CashItem (Instrument).
            /// </summary>
            public CashItem item;
            /// <summary>
            /// Sets "data" with "dataExt", "ind" with "ind" and "item" with "item" of the given instance.
            /// </summary>
            /// <param name="dataExt">Data parameter.</param>
            /// <param name="ind">Series parameter.</param>
            /// <param name="item">CashItem parameter.</param>
            public ChartSource(ChartDataMatrix dataExt, BarSeries ind, CashItem item)
            {
                this.data = dataExt;
                this.ind = ind;
                this.item = item;
            }
        }

        private delegate void StrategyCallback(Strategy strat);

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="quoteListenerController">The data cache to work with.</param>
        /// <param name="context">The IPanelContext that is used for trading.</param>
        public ChartPanel(MultiDataCache quoteListenerController, IPanelContext context)
        {
            // The context and the cache are stored before InitializeComponent, so both already
            // exist while the designer controls are being built.
            PanelContext = context;

            DataCache = quoteListenerController;

            // Designer and layout setup run first; the icons, the editor, the menus and the color
            // schemes below are added after them.
            InitializeComponent();
            InitializeLayout();

            // Icons are loaded from embedded resources by name. They must exist before the color
            // schemes further down, because each scheme stores one of these bitmaps.
            RangeDownIcon = Resources.getBmp("resources.main.chartRangeDown.png");
            RangeUpIcon = Resources.getBmp("resources.main.chartRangeUp.png");
            RangeRightIcon = Resources.getBmp("resources.main.chartRangeRight.gif");
            PaperClipIcon = Resources.getBmp("resources.main.paperClip.gif");
            ArrowLeftIcon = Resources.getBmp("resources.main.ArrowLeft.gif");
            ArrowRightIcon = Resources.getBmp("resources.main.ArrowRight.gif");
            ArrowLeftOffIcon = Resources.getBmp("resources.main.ArrowLeftOff.gif");
            ArrowRightOffIcon = Resources.getBmp("resources.main.ArrowRightOff.gif");

            ArrowDownIcon = Resources.getBmp("resources.main.arrowDown1.gif");
            TrackMainIcon = Resources.getBmp("resources.main.Tracks.main.gif");
            TrackRedIcon = Resources.getBmp("resources.main.Tracks.red.gif");
            TrackBlueIcon = Resources.getBmp("resources.main.Tracks.blue.gif");
            TrackGreenIcon = Resources.getBmp("resources.main.Tracks.green.gif");
            TrackBlue1Icon = Resources.getBmp("resources.main.Tracks.blue1.gif");
            TrackGrayIcon = Resources.getBmp("resources.main.Tracks.gray.gif");
            TrackPurpleIcon = Resources.getBmp("resources.main.Tracks.purple.gif");
            PinIcon = Resources.getBmp("resources.main.pin.gif");
            AddIcon = Resources.getBmp("resources.main.add.gif");
            DeleteIcon = Resources.getBmp("resources.main.del.gif");
            // A dashed dim-gray pen, one pixel wide.
            DashedPen = new Pen(Color.DimGray, 1.0f);
            DashedPen.DashStyle = DashStyle.Dash;

            #region Editor-Box
            // Placed at (100, -1) and hidden, then brought to the front so it sits above the plot
            // whenever it is shown.
            AmountBox = new NumericUpDown();
            AmountBox.Left = 100;
            AmountBox.Top = -1;
            AmountBox.Font = new Font("Arial", 7);
            AmountBox.Width = 60;
            AmountBox.BorderStyle = BorderStyle.FixedSingle;
            AmountBox.Visible = false;
            Controls.Add(AmountBox);
            AmountBox.BringToFront();
            AmountBox.KeyDown += new System.Windows.Forms.KeyEventHandler(Editor_keyDown);
            // Minimum and Maximum are set before Value on purpose. A NumericUpDown defaults to a
            // maximum of 100 and throws when Value is outside its range, so assigning 400 earlier
            // would fail.
            AmountBox.Minimum = 10;
            AmountBox.Increment = 10;
            AmountBox.Maximum = 100000;
            AmountBox.Value = _editorValue;//set 400 by default
            #endregion
            OverlayList = new List<CustomIndicator>();
            PropertyProviderMain = new ChartPropertyCaller(this);
            // Drop support plus the MouseDown, DragEnter and DragDrop handlers. Dispose removes
            // the same three handlers.
            this.AllowDrop = true;
            MouseDown += new MouseEventHandler(this._MouseDown);
            DragEnter += new DragEventHandler(this._DragEnter);
            DragDrop += new DragEventHandler(this._DragDrop);
            // The panel paints everything itself in WM_PAINT with double buffering; UpdateStyles
            // makes the flags take effect.
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true); //Minimizes Flicker
            SetStyle(ControlStyles.DoubleBuffer, true);
            SetStyle(ControlStyles.UserMouse, true);
            UpdateStyles(); //Apply Styles
            SettingsSource = new InfoWindow(this);

            SettingsSource.winNum = 0;
            ScriptRunner = new StrategyTool(this);

            #region Context Menu
            // Bar context menu. The first item has empty text and its click goes to
            // PanelTickObject_Click. The "Cancel" item has no handler, so choosing it only closes
            // the menu.
            contextMenuStripBar = new ContextMenuStrip();
            ToolStripMenuItem tsm = new ToolStripMenuItem("");
            tsm.Click += new EventHandler(PanelTickObject_Click);
            contextMenuStripBar.Items.Add(tsm);
            contextMenuStripBar.Items.Add(new ToolStripSeparator());
            tsm = new ToolStripMenuItem("Cancel");
            contextMenuStripBar.Items.Add(tsm);

            #endregion

            // colors

            iColors.Add(
                new ColorScheme("Red",
                    Color.FromArgb(217, 142, 174), 
                    Color.FromArgb(138, 76, 103),
                    Color.FromArgb(175, 95, 120),
                    TrackRedIcon));

            iColors.Add(
                new ColorScheme("Blue",
                    Color.FromArgb(64, 144, 201),
                    Color.FromArgb(0, 95, 197),
                    Color.FromArgb(12, 111, 226),
                    TrackBlueIcon));

            iColors.Add(
                new ColorScheme("Green",
                    Color.FromArgb(192, 214, 192),
                    Color.FromArgb(49, 182, 143),
                    Color.FromArgb(49, 182, 143),
                    TrackGreenIcon));

            iColors.Add(
                new ColorScheme("Blue1",
                    Color.FromArgb(77, 223, 229),
                    Color.FromArgb(13, 188, 191),
                    Color.FromArgb(12, 183, 184),
                    TrackBlue1Icon));

            iColors.Add(
                new ColorScheme("Gray",
                    Color.FromArgb(159, 159, 159),
                    Color.FromArgb(107, 107, 107),
                    Color.FromArgb(107, 107, 107),
                    TrackGrayIcon));

            iColors.Add(
                new ColorScheme("Purple",
                    Color.FromArgb(186, 77, 229),
                    Color.FromArgb(137, 13, 191),
                    Color.FromArgb(130, 12, 184),
                    TrackPurpleIcon));
            // Set here because TrackMainIcon was null when the field initializer built this
            // scheme.
            DefaultColorScheme.Image = TrackMainIcon;
        }

        /// <summary>
        /// Unhooks the input handlers, detaches the instrument and disposes or clears every object
        /// the panel created, before calling base.Dispose. The steps run in order inside one try,
        /// so an exception is logged and every step after the failing one is skipped, base.Dispose
        /// included.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                // Removing a new delegate works because delegates compare equal by target and
                // method, so this matches the handler added in the constructor.
                MouseDown -= new MouseEventHandler(_MouseDown);
                DragEnter -= new DragEventHandler(_DragEnter);
                DragDrop -= new DragEventHandler(_DragDrop);
                AllowDrop = false;

                // Passing null detaches the current instrument before the data it feeds is
                // disposed.
                SetCashItem(null);

                if (marketDataExt != null)
                {
                    marketDataExt.Dispose();
                    marketDataExt = null;
                }

                ChartHost = null;
                if (SettingsSource != null)
                {
                    SettingsSource.Dispose();
                    SettingsSource = null;
                }

                if (chartState != null)
                {
                    chartState.panel = null;
                    chartState = null;
                }

                // Drawing objects are taken from the front one at a time: each is disposed if it
                // is IDisposable, then removed, until the list is empty. GetDrawingObjects is
                // called again on every pass.
                while (GetDrawingObjects().Count > 0)
                {
                    IDisposable iDisp = GetDrawingObjects()[0] as IDisposable;
                    if (iDisp != null) iDisp.Dispose();
                    GetDrawingObjects().RemoveAt(0);
                }

                // The same front-first loop empties the grid list, disposing any grid that
                // implements IDisposable.
                while (ViewStates.Count > 0)
                {
                    IDisposable iDisp = ViewStates[0] as IDisposable;
                    if (iDisp != null) iDisp.Dispose();
                    ViewStates.RemoveAt(0);
                }

                PanelContext = null;
                ActiveElement = null;
                allowedTypes = null;
                MainItem = null;
                ActionButton = null;
                contextMenuStripBar = null;
                CurrentGraphics = null;

                // The screen indicator list is emptied before its reference is set to null.
                if (getScreenIndicators() != null)
                {
                    getScreenIndicators().Clear();
                    setScreenIndicators(null);
                }

                if (toolTip != null)
                {
                    toolTip.Dispose();
                    toolTip = null;
                }

                if (orderToolTip != null)
                {
                    orderToolTip.Dispose();
                    orderToolTip = null;
                }

                AmountBox = null;

                if (PropertyProviderMain != null)
                {
                    PropertyProviderMain.Detach();
                    PropertyProviderMain = null;
                }

                if (ScriptRunner != null)
                {
                    ScriptRunner.Stop();
                    ScriptRunner = null;
                }

                base.Dispose(disposing);
            }
            catch (Exception ex)
            {
                Utils.log("Error in proCharts.Dispose() " + ex.Message);
            }
        }

        /// <summary>
        /// Builds a new list on every read and also stores it in PropertyList. The panel's own keys
        /// come first; all of them except the panel name are in the "hidden" group. Then come the
        /// entries of the property caller, the settings window, the legend panel and the drawings,
        /// in that order. callBack reads the same key names back.
        /// </summary>
        public ArrayList Properties
        {
            get
            {
                PropertyList = new ArrayList();
                PropertyList.Add(new DynProperty(Resources.getResource("Panel Name"), this.Name, DynProperty.STRING, "appearance"));
                PropertyList.Add(new DynProperty("instrument", GetInstrumentName(), DynProperty.STRING, "hidden"));
                PropertyList.Add(new DynProperty("Amount", GetAmount(), DynProperty.INTEGER, "hidden"));
                PropertyList.Add(new DynProperty("show_volume", ShowVolume, DynProperty.BOOLEAN, "hidden"));
                PropertyList.Add(new DynProperty("bars_to_right", BarsToRight, DynProperty.INTEGER, "hidden"));
                PropertyList.Add(new DynProperty("show_set_zero", GetShowSetZero(), DynProperty.BOOLEAN, "hidden"));
                PropertyList.Add(new DynProperty("chart.view.font", SmallFont, DynProperty.FONT, "hidden"));
                PropertyList.Add(new DynProperty("show_cross", ShowCross, DynProperty.BOOLEAN, "hidden"));
                PropertyList.Add(new DynProperty("i1", GetInterval(), DynProperty.INTEGER, "hidden"));
                PropertyList.Add(new DynProperty("im", GetIntervalMode(), DynProperty.INTEGER, "hidden"));
                PropertyList.Add(new DynProperty("tic_type", GetTicType(), DynProperty.INTEGER, "hidden"));
                PropertyList.Add(new DynProperty("gr_type", GetChartType(), DynProperty.INTEGER, "hidden"));
                // GraphType and RelativeCalcType are stored as ints and cast back to their enums
                // in callBack.
                PropertyList.Add(new DynProperty("relative", (int)GraphType, DynProperty.INTEGER, "hidden"));
                PropertyList.Add(new DynProperty("relativeCalcType", (int)RelativeCalcType, DynProperty.INTEGER, "hidden"));
                PropertyList.Add(new DynProperty("relativeValue", RelativeValue, DynProperty.DOUBLE, "hidden"));
                PropertyList.AddRange(PropertyProviderMain.Properties);
                if (SettingsSource != null)
                {
                    PropertyList.AddRange(SettingsSource.Properties);
                }
                if (OptionsSource != null)
                {
                    PropertyList.AddRange(OptionsSource.Properties);
                }
                PropertyList.AddRange(GetDrawingProperties());
                return PropertyList;
            }
        }

        /// <summary>
        /// Applies a list produced by Properties. It stores the list, sets the panel's own
        /// settings, passes the list to the property caller, the settings window and the legend
        /// panel, then applies the relative settings and the drawing properties. Each of the three
        /// try blocks swallows its exceptions, so one bad block does not stop the later ones.
        /// </summary>
        public void callBack(ArrayList prop)
        {
            PropertyList = prop;
            try
            {
                // When the panel is blocked, the instrument stays as it is and only the other
                // settings are applied.
                if (!IsBlocked)
                {
                    string instrument = (string)DynProperty.getPropValue(PropertyList, "instrument");
                    SetInstrumentName(instrument);
                }
                // Each value is cast straight from the list. If any read or cast throws, the rest
                // of this block is skipped without notice, while the later steps still run.
                SetChartType((int)DynProperty.getPropValue(PropertyList, "gr_type"));
                SetTicType((int)DynProperty.getPropValue(PropertyList, "tic_type"));
                SetAmount((int)DynProperty.getPropValue(PropertyList, "Amount"));
                SetIntervalMode((int)DynProperty.getPropValue(PropertyList, "im"));
                SetInterval((int)DynProperty.getPropValue(PropertyList, "i1"));
                BarsToRight = (int)DynProperty.getPropValue(PropertyList, "bars_to_right");
                SetShowSetZero((bool)DynProperty.getPropValue(PropertyList, "show_set_zero"));
                ShowCross = (bool)DynProperty.getPropValue(PropertyList, "show_cross");
                ShowVolume = (bool)DynProperty.getPropValue(PropertyList, "show_volume");
            }
            catch (Exception)
            {
            }
            // Cleared no matter what happened in the block above.
            SkipRefresh = false;
            PropertyProviderMain.callBack(PropertyList);
            if (SettingsSource != null)
            {
                SettingsSource.callBack(PropertyList);
            }
            if (OptionsSource != null)
            {
                OptionsSource.callBack(PropertyList);
            }
            try
            {
                // This getPropValue overload takes the current value as its third argument, so
                // older lists without these keys keep the present settings. RelativeValue and the
                // calculation type are set before SetGraphType.
                RelativeValue = (double)DynProperty.getPropValue(prop, "relativeValue", RelativeValue);
                SetRelativeCalcType((RelativeCalculationType)DynProperty.getPropValue(prop, "relativeCalcType", (int)RelativeCalcType));
                SetGraphType((GraphicType)DynProperty.getPropValue(prop, "relative", (int)GraphType));
            }
            catch
            {
            }
            try
            {
                SetDrawingProperties(PropertyList);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Accepts a drop only for a PTLIndicator from this panel's own ChartHost. The indicator
        /// must match a series here, and the pointer must be over a different grid than the one
        /// that series is on; then the effect is Copy, otherwise None. Other drag data goes to the
        /// base handler.
        /// </summary>
        protected override void OnDragOver(DragEventArgs e)
        {
            if (e.Data.GetDataPresent(typeof(PTLIndicator)))
            {
                // The indicator is read using the first format the data object reports.
                PTLIndicator indicator = (PTLIndicator)e.Data.GetData(e.Data.GetFormats(false)[0]);
                if (ReferenceEquals(indicator.MainChart, ChartHost))
                {
                    CustomIndicator found = null;
                    for (int i = 0; i < GetSeries().Count; i++)
                    {
                        if (GetSeries()[i] is CustomIndicator && ReferenceEquals(((CustomIndicator)GetSeries()[i]).GetIndicator(), indicator))
                        {
                            found = (CustomIndicator)GetSeries()[i];
                            break;
                        }
                    }
                    Point point = new Point(e.X, e.Y);
                    // Drag coordinates are in screen space, so they are converted to client space
                    // before the grid under the pointer is looked up.
                    point = this.PointToClient(point);
                    int gridIndex = ChartResources.FindGridIndex(this, point.X, point.Y);
                    if (found == null || gridIndex == -1)
                    {
                        e.Effect = DragDropEffects.None;
                        return;
                    }
                    if (found.GetGridIndex() == gridIndex)
                    {
                        e.Effect = DragDropEffects.None;
                        return;
                    }
                    e.Effect = DragDropEffects.Copy;
                    return;
                }
            }
            base.OnDragOver(e);
        }

        /// <summary>
        /// Widens the master grid and copies its window to every other grid. The shift is -20 ×
        /// 0.95 = -19, and visible bars go down by (int)(-19 / FloatMaxY). With FloatMaxY = 1 that
        /// adds 19 bars; with FloatMaxY above 19 the truncation gives 0 and nothing changes. The
        /// last bar is then clamped to the last data index.
        /// </summary>
        public void ZoomOut()
        {
            SelectedIndex = 1;
            ChartGrid grid = (ChartGrid)ViewStates[0];
            double factor = 0.95;
            int step = -20;
            // The product is rounded to float and then widened back to double.
            double shift = (float)(step * factor);
            grid.SetVisibleBars(grid.GetVisibleBars() - (int)(shift / grid.FloatMaxY));
            if (grid.GetLastBar() > GetMarketData()[0].Length - 1)
            {
                grid.SetLastBar(GetMarketData()[0].Length - 1);
            }
            for (int i = 0; i < ViewStates.Count; i++)
            {
                if (i != 0)
                {
                    ChartGrid other = (ChartGrid)ViewStates[i];
                    other.SetVisibleBars(grid.GetVisibleBars());
                    other.SetLastBar(grid.GetLastBar());
                }
            }
        }

        /// <summary>
        /// Copies grid 0's window onto the scroll bar: the range is 0 to the last bar index, one
        /// page is the visible count, and the value is the first visible bar, clamped to the range.
        /// Example: 500 bars, 100 visible, last bar 499 gives Value 400, the thumb's rightmost
        /// position. Any exception is logged.
        /// </summary>
        public void UpdateScrollBar()
        {
            try
            {
                if (!HasData() || GetMarketData().Length == 0)
                {
                    return;
                }
                ChartGrid grid = (ChartGrid)ViewStates[0];
                // A visible count of -1 leaves the scroll bar untouched.
                if (grid.GetVisibleBars() == -1)
                {
                    return;
                }
                Scroller.Minimum = 0;
                Scroller.Maximum = GetMarketData()[0].Length - 1;
                Scroller.LargeChange = grid.GetVisibleBars();
                Scroller.SmallChange = 1;
                int firstBar = grid.GetLastBar() - grid.GetVisibleBars() + 1;
                if (firstBar > Scroller.Maximum)
                {
                    Scroller.Value = Scroller.Maximum;
                }
                else if (firstBar < Scroller.Minimum)
                {
                    Scroller.Value = Scroller.Minimum;
                }
                else
                {
                    Scroller.Value = firstBar;
                }
            }
            catch (Exception ex)
            {
                Utils.log("Error setScrollBarZoomAsChart" + ex.Message);
            }
        }

        /// <summary>
        /// The reverse of UpdateScrollBar: the scroll value becomes grid 0's last bar. Example:
        /// Value 400 with 100 visible gives last bar 499; with 500 bars that is the final bar, so
        /// StickToEnd becomes true.
        /// </summary>
        public void SyncScrollRange()
        {
            if (!HasData() || GetMarketData().Length == 0)
            {
                return;
            }
            ChartGrid grid = (ChartGrid)ViewStates[0];
            grid.SetLastBar(Scroller.Value + grid.GetVisibleBars() - 1);
            // The last bar is never less than the visible count minus one (nor past the data end),
            // so the window cannot start before bar 0.
            if (grid.GetLastBar() < grid.GetVisibleBars() - 1)
            {
                grid.SetLastBar(grid.GetVisibleBars() - 1);
            }
            // The upper clamp is checked after the lower one, so with fewer bars than the visible
            // count the last bar ends up on the data's final index.
            if (grid.GetLastBar() > GetMarketData()[0].Length - 1)
            {
                grid.SetLastBar(GetMarketData()[0].Length - 1);
            }
            if (grid.GetLastBar() == GetMarketData()[0].Length - 1)
            {
                grid.StickToEnd = true;
            }
            else
            {
                grid.StickToEnd = false;
            }
            // Starts at 1 to skip the master. Only grids whose SyncWith is 0 follow it; the others
            // keep their own window.
            for (int i = 1; i < ViewStates.Count; i++)
            {
                ChartGrid other = (ChartGrid)ViewStates[i];
                if (other.SyncWith == 0)
                {
                    other.StickToEnd = grid.StickToEnd;
                    other.SetLastBar(grid.GetLastBar());
                    other.SetVisibleBars(grid.GetVisibleBars());
                }
            }
        }

        /// <summary>
        /// ChartResources changes the zoom, then the scroll bar is brought back in line with the
        /// new window.
        /// </summary>
        public void ZoomInView()
        {
            if (!HasData())
            {
                return;
            }
            ChartResources.ZoomIn(this);
            UpdateScrollBar();
        }

        /// <summary>
        /// Fits the chart and moves the scroll bar's lower limit so it cannot go left of the fitted
        /// start. Example: 1000 bars and a maximum of 300 visible give a minimum of 699; with fewer
        /// bars the minimum is 0.
        /// </summary>
        public void FitToView()
        {
            if (!HasData())
            {
                return;
            }
            ChartResources.FitView(this);
            ChartGrid grid = (ChartGrid)ViewStates[0];
            int minimum = GetMarketData()[0].Length - 1 - GetMaxVisibleBars();
            if (minimum < 0)
            {
                minimum = 0;
            }
            Scroller.Minimum = minimum;
            Scroller.Value = minimum;
            Scroller.LargeChange = grid.GetVisibleBars();
        }

        /// <summary>
        /// Same sequence as ZoomInView, using the zoom-out routine.
        /// </summary>
        public void ZoomOutView()
        {
            if (!HasData())
            {
                return;
            }
            ChartResources.ZoomOut(this);
            UpdateScrollBar();
        }

        /// <summary>
        /// Builds a menu from a copy of ChartHost's period menu and shows it at the cursor.
        /// Separators are copied as they are. An item whose Tag is -1 runs the extended-periods
        /// action; any other item runs the tic-type action. Every item that is not a separator must
        /// carry an int Tag for the cast to succeed. Nothing is shown when the period menu is null.
        /// </summary>
        public void BuildTicTypeMenu()
        {
            ContextMenuStrip menu = new ContextMenuStrip();
            if (ChartHost.periodMenu == null)
            {
                return;
            }
            for (int i = 0; i < ChartHost.periodMenu.DropDownItems.Count; i++)
            {
                ToolStripItem source = ChartHost.periodMenu.DropDownItems[i];
                ToolStripMenuItem menuItem;
                if (source is ToolStripSeparator)
                {
                    menu.Items.Add(new ToolStripSeparator());
                }
                else if ((int)source.Tag == -1)
                {
                    menuItem = new ToolStripMenuItem(source.Text);
                    menuItem.Tag = source.Tag;
                    menuItem.Click += new EventHandler(ChartHost.actionExtendedPeriods);
                    menu.Items.Add(menuItem);
                }
                else
                {
                    menuItem = new ToolStripMenuItem(source.Text);
                    menuItem.Tag = source.Tag;
                    menuItem.Click += new EventHandler(ChartHost.actionPerformedTicType);
                    menu.Items.Add(menuItem);
                }
            }
            menu.Show(Cursor.Position);
        }

        /// <summary>
        /// Promotes the first extra series in SeriesMap, taken in the dictionary's enumeration
        /// order, to be the panel's main instrument. It is then removed from the series list, from
        /// the map and from ChartHost's main symbols, and the panel repaints. An attached script is
        /// removed first, while GetCashItem still returns the old instrument whose symbol
        /// identifies it.
        /// </summary>
        private void RestoreMainSymbol()
        {
            if (SeriesMap.Count == 0)
            {
                return;
            }
            if (IsScript(scriptName))
            {
                ChartHost.RemoveScript(GetCashItem().Symbol);
            }
            ChartData first = null;
            foreach (ChartData data in SeriesMap.Values)
            {
                first = data;
                break;
            }
            SetCashItem(first.CurrentItem);
            SetInstrumentName(first.CurrentItem.Symbol);
            StatusText = first.Title;
            GetSeries().Remove(first.Caller);
            SeriesMap.Remove(first.Caller);
            ChartHost.RemoveMainSymbol(first.CurrentItem);
            this.Refresh();
        }

        /// <summary>
        /// Clears the drawing list, resets the property caller's indicators and repaints.
        /// </summary>
        public void ClearIndicators()
        {
            GetDrawingObjects().Clear();
            PropertyProviderMain.ResetIndicators();
            this.Refresh();
        }

        /// <summary>
        /// Hides every drawing object that is not a FixedIndicator, then repaints.
        /// </summary>
        public void HideOverlays()
        {
            if (GetDrawingObjects().Count > 0)
            {
                for (int i = 0; i < GetDrawingObjects().Count; i++)
                {
                    if (!(GetDrawingObjects()[i] is FixedIndicator))
                    {
                        ((ChartDrawingObject)GetDrawingObjects()[i]).SetVisible(false);
                    }
                }
            }
            this.Refresh();
        }

        /// <summary>
        /// The counterpart of HideOverlays: every drawing object that is not a FixedIndicator is
        /// made visible again.
        /// </summary>
        public void ShowOverlays()
        {
            if (GetDrawingObjects().Count > 0)
            {
                for (int i = 0; i < GetDrawingObjects().Count; i++)
                {
                    if (!(GetDrawingObjects()[i] is FixedIndicator))
                    {
                        ((ChartDrawingObject)GetDrawingObjects()[i]).SetVisible(true);
                    }
                }
            }
            this.Refresh();
        }

        /// <summary>
        /// Draws the chart while holding the market data's AccessSync lock, so any code that takes
        /// the same lock waits until the frame is done. With no data the chart is drawn without a
        /// lock. Null event args pass a null Graphics on to DrawChart. Exceptions are logged, not
        /// rethrown.
        /// </summary>
        protected override void OnPaint(PaintEventArgs grahp_EventArg)
        {
            try
            {
                Graphics graphics = null;
                if (grahp_EventArg != null)
                {
                    graphics = grahp_EventArg.Graphics;
                }
                CurrentGraphics = graphics;
                if (GetMarketData() != null)
                {
                    lock (GetMarketData().AccessSync)
                    {
                        DrawChart(CurrentGraphics);
                    }
                }
                else
                {
                    DrawChart(CurrentGraphics);
                }
            }
            catch (Exception ex)
            {
                Utils.log(ex.ToString());
            }
        }

        /// <summary>
        /// The flag is cleared before Invalidate. Invalidate only queues a paint, so several
        /// requests made between calls lead to one repaint.
        /// </summary>
        public void RefreshIfDirty()
        {
            if (NeedsRedraw)
            {
                NeedsRedraw = false;
                this.Invalidate();
            }
        }

        private void SetTracking(bool value)
        {
            isTracking = value;
        }

        /// <summary>
        /// Updates the crosshair selection only while the left button is held and the active tool
        /// is the crosshair.
        /// </summary>
        private void CheckCrosshairSelection()
        {
            if (Control.MouseButtons == MouseButtons.Left && GetActiveTool() is CrossHairSeries)
            {
                UpdateCursorSelection(true);
            }
        }

        /// <summary>
        /// With enabled true, the active tool must be a CrossHairSeries, because it is cast
        /// directly. The selected bars give the amount, the high, the low and the change. A high
        /// and low of zero both turns the crosshair off and leaves SelectedAmount as it was.
        /// </summary>
        public void UpdateCursorSelection(bool enabled)
        {
            if (enabled)
            {
                decimal amount = 0m;
                CalculateSelection(((CrossHairSeries)GetActiveTool()).Selection.Indexes, out amount, out rangeHigh, out rangeLow, out rangeChange);
                if (rangeHigh == 0m && rangeLow == 0m)
                {
                    IsCrosshairOn = false;
                    return;
                }
                IsCrosshairOn = true;
                SelectedAmount = amount;
                return;
            }
            IsCrosshairOn = false;
        }

        /// <summary>
        /// The two handlers run first; base.OnMouseDown then raises the MouseDown event, so
        /// subscribers such as _MouseDown see the state they left.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            HandleMouseDown(this, e);
            HandleTradeMouseDown(e);
            base.OnMouseDown(e);
        }

        protected override void OnClick(EventArgs e)
        {
            HandleClick(this, e);
            base.OnClick(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            HandleMouseUp(this, e);
            base.OnMouseUp(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            HandleMouseLeave(this, e);
            base.OnMouseLeave(e);
        }

        /// <summary>
        /// wasHovering is put back to its earlier value between the two synchronous repaints, so
        /// the second paint starts from the same value the first one did.
        /// </summary>
        protected override void OnMouseEnter(EventArgs e)
        {
            IsHovering = true;
            bool saved = wasHovering;
            this.Refresh();
            wasHovering = saved;
            this.Refresh();
            base.OnMouseEnter(e);
        }

        /// <summary>
        /// Records the pointer, turns its Y into a price through the master grid's geometry and
        /// stores the formatted price in PriceFormat. The cursor, drawing and order handlers run
        /// only when the mouse mode is above 0. Any exception is swallowed, so a failure skips the
        /// rest of that move.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            try
            {
                MousePosition.X = e.X;
                MousePosition.Y = e.Y;
                ChartGrid grid = (ChartGrid)ViewStates[0];
                double bottom = grid.OriginY + grid.GetHeight() - grid.TickLength - grid.LabelHeight;
                double top = grid.OriginY + grid.LabelHeight;
                // The division is done in floating point, so a zero denominator gives an infinite
                // step instead of throwing.
                double step = (float)(grid.GetHeight() - grid.TickLength - 3 * grid.LabelHeight) / (grid.GetVisibleBars() - grid.GetLastBar());
                double value = ProMath.getValueAtY(bottom, top, grid.GetVisibleBars(), grid.GetLastBar(), MousePosition.Y, step, grid.YZoom);
                PriceFormat = DataCache.formatPrice((float)value, GetCashItem());
                RefreshCursorInfo();
                if (GetMouseMode() > 0)
                {
                    HandleCursorMove(e);
                    HandleDrawingMouseMove(e);
                    HandleOrderMouseMove(e);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The panel repaints before base.OnResize raises the Resize event.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            this.Refresh();
            base.OnResize(e);
        }

        /// <summary>
        /// base is not called, so the MouseDoubleClick event is never raised to subscribers.
        /// </summary>
        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            HandleDoubleClick(e);
        }

        /// <summary>
        /// Empty override: wheel input does nothing and the MouseWheel event is never raised.
        /// </summary>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
        }

        public void ClearOverlays()
        {
            OverlayList.Clear();
        }

        /// <summary>
        /// Turning the fixed axis on saves the current free-scale setting and forces free scale on.
        /// Turning it off resets series 0's anchor to -1, restores the saved setting once and
        /// clears the main series' selected bars. Example: free scale off, fix on (false is saved,
        /// free scale set to true), fix off (free scale back to false).
        /// </summary>
        public void SetFixedAxis(bool value)
        {
            fixedAxis = value;
            if (!fixedAxis)
            {
                ((BarSeries)GetSeries()[0]).AnchorIndex = -1;
            }
            if (fixedAxis)
            {
                RelativeRight = GetFreeScale();
                if (!GetFreeScale())
                {
                    SetFreeScale(true);
                }
            }
            else
            {
                if (RelativeRight.HasValue)
                {
                    SetFreeScale(RelativeRight.Value);
                    RelativeRight = null;
                }
                GetMainSeries().SelectedBars.Clear();
            }
            this.Refresh();
        }

        /// <summary>
        /// Clears the override buffer of every data vector (each must be a ChartDataVector), then
        /// releases the fixed axis.
        /// </summary>
        public void ResetSeriesBuffers()
        {
            for (int i = 0; i < GetMarketData().Length; i++)
            {
                ((ChartDataVector)GetMarketData()[i]).overrides.Clear();
            }
            SetFixedAxis(false);
        }

        /// <summary>
        /// Sets rows 1 to 4 of the series data to 0 at each selected bar of the main series.
        /// </summary>
        public void ResetValues()
        {
            BarSeries series = GetMainSeries();
            ChartDataMatrix data = GetSeriesData();
            for (int i = 0; i < series.SelectedBars.Count; i++)
            {
                data[1][series.SelectedBars[i]] = 0d;
                data[2][series.SelectedBars[i]] = 0d;
                data[3][series.SelectedBars[i]] = 0d;
                data[4][series.SelectedBars[i]] = 0d;
            }
        }

        /// <summary>
        /// The selected bars are copied into a new list before being passed to ShowBars, and the
        /// status handler, if any, receives an empty string.
        /// </summary>
        public void ShowSelectedBars()
        {
            List<int> bars = new List<int>();
            BarSeries series = GetMainSeries();
            bars.AddRange(series.SelectedBars);
            ChartScreenSetter.ShowBars(this, bars);
            if (statusHandler != null)
            {
                statusHandler("");
            }
        }

        /// <summary>
        /// Releases the fixed axis first, then reloads from the current data source.
        /// </summary>
        public void ReloadSeries(bool reload)
        {
            SetFixedAxis(false);
            LoadData(GetDataSource());
        }

        public bool GetPaused()
        {
            return IsPaused;
        }

        public void SetPaused(bool value)
        {
            IsPaused = value;
        }

        public bool HasSeries()
        {
            return SeriesMap.Count > 0;
        }

        /// <summary>
        /// Sets the base value of the main series and of every extra series according to
        /// RelativeCalcType, sets PercentUnit from the main series' base, then calls
        /// UpdateRelativeValues. A calculation type not handled below leaves the base values
        /// unchanged.
        /// </summary>
        private void CalculateRelativeBase()
        {
            if (GetMarketData() == null)
            {
                return;
            }
            List<ChartSource> sources = new List<ChartSource>();
            sources.Add(new ChartSource(GetMarketData(), (BarSeries)GetSeries()[0], GetCashItem()));
            foreach (ChartData chartData in SeriesMap.Values)
            {
                sources.Add(new ChartSource(chartData.DataSource, chartData.Caller, chartData.CurrentItem));
            }
            for (int m = 0; m < sources.Count; m++)
            {
                BarSeries series = sources[m].ind;
                ChartDataMatrix data = sources[m].data;
                CashItem cashItem = sources[m].item;
                double value;
                int i;
                switch (RelativeCalcType)
                {
                    case RelativeCalculationType.BeginOfTheScreen:
                        // Start index: negative values and values at or beyond the row length both
                        // become 0.
                        int start = ActiveBarIndex;
                        if (start < 0)
                        {
                            start = 0;
                        }
                        if (start >= data[2].Length)
                        {
                            start = 0;
                        }
                        value = data[2][start];
                        // A zero at the start bar triggers a backward search to the nearest
                        // earlier non-zero value. If none is found, a forward search runs from the
                        // start bar. Example: start 5 with rows 0 to 5 all zero takes the first
                        // non-zero value after bar 5. If every value is zero, the base stays 0.
                        if (value == 0d)
                        {
                            for (i = start - 1; value == 0d && i > -1; i--)
                            {
                                value = data[2][i];
                            }
                            if (value == 0d)
                            {
                                // The loop body is empty. The increment step reads row 2 at i and
                                // then advances i, and the condition stops at the first non-zero
                                // value or at the end of row 0.
                                for (i = start; value == 0d && i < data[0].Length; value = data[2][i], i++)
                                {
                                }
                            }
                        }
                        series.BaseValue = value;
                        break;
                    case RelativeCalculationType.BeginOfTheData:
                        value = data[2][0];
                        // Same forward scan as above, starting at bar 0.
                        if (value == 0d)
                        {
                            for (i = 0; value == 0d && i < data[0].Length; value = data[2][i], i++)
                            {
                            }
                        }
                        series.BaseValue = value;
                        break;
                    case RelativeCalculationType.BeginOfTheDay:
                        // Uses the day's open of the instrument found by symbol, or 1 when the
                        // cache has no such instrument.
                        IInstrument instrument = DataCache.getInstrumentByName(cashItem.Symbol);
                        if (instrument != null)
                        {
                            series.BaseValue = instrument.Open;
                        }
                        else
                        {
                            series.BaseValue = 1d;
                        }
                        break;
                    case RelativeCalculationType.CustomDate:
                        series.BaseValue = RelativeValue;
                        break;
                    case RelativeCalculationType.CustomValue:
                        series.BaseValue = RelativeValue;
                        break;
                }
                // Only the first source, the main series, sets the unit text.
                if (m == 0)
                {
                    PercentUnit = DataCache.formatPrice(cashItem.Symbol, (float)series.BaseValue);
                }
            }
            UpdateRelativeValues();
        }

        public void ClearSavedItems()
        {
            SavedItems.Clear();
        }

        /// <summary>
        /// base.Dispose() calls the virtual Dispose(true) again, so the override runs a second
        /// time; the null checks there skip the fields it already cleared.
        /// </summary>
        void IDisposable.Dispose()
        {
            Dispose(true);
            base.Dispose();
        }
    }
}
