/*
 * Renders one instrument as a trading cell: a header band with the name, bid and ask prices split
 * into three display parts, direction arrows, a mini-chart of the last 100 prices, sell and buy
 * buttons with a lot chooser, and an optional pip range caption. SetResourcesSizes lays everything
 * out from a 170x130 design grid, DrawToBitmap paints into the off-screen bitmap mainMap, and
 * OnPaint copies that bitmap, rebuilding it first when doReDraw is set. UpdateData reads prices
 * from the item, or from values given to SetOptionPrice in option mode, and schedules a redraw.
 * Mouse handlers turn clicks into Action calls that submit orders, remove the cell, open a chart
 * or open the range editor. Static fields hold settings shared by every cell; callBack writes
 * them, the constructor and ApplyProperties copy them into per-cell fields and brushes, and
 * DemoSetProperty changes only the per-cell copies.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.controls.panels;
using com.bravoro.zendetro.controls.element;
using com.bravoro.zendetro.util;

#endregion

namespace com.bravoro.zendetro.gui.element
{
    /// <summary>
    /// Members used here but not declared, such as item, locked, isTrading, comment, lotsChoice,
    /// rangeNumeric, buyStr, sellStr and the order and removal helpers, come from InformerCellBase.
    /// This class adds the layout, drawing, price history and settings state on top of them.
    /// </summary>
    public class InformerCellScin : InformerCellBase, IItemListener, IOrderParam, IOptionCell, IExternalCell
    {
        #region Persistent properties

        /// <summary>
        /// Colours shared by all cells. callBack writes them, but an existing cell only picks them
        /// up when its brushes are rebuilt, either by field initializers at construction or by
        /// ApplyProperties, so a change shows on a cell only after that cell's ApplyProperties
        /// runs.
        /// </summary>
        public static Color BackGroundColor = Color.White;
        public static Color BackGroundActiveColor = Color.White;
        public static Color LockCellColor = Color.LightGray;
        public static Color BuyCellColor = Color.FromArgb(155, 240, 155);
        public static Color SellCellColor = Color.FromArgb(255, 146, 146);
        public static Color LockCellGradientToColor = Color.DarkGray;
        public static Color BuyCellGradientToColor = Color.FromArgb(110, 225, 110);
        public static Color SellCellGradientToColor = Color.FromArgb(255, 110, 110);
        /// <summary>
        /// Price text colours for rising, falling and unchanged bids. callBack never assigns them
        /// and Properties does not expose them; only DemoSetProperty reads matching keys, and only
        /// into per-cell brushes.
        /// </summary>
        public static Color arrowPriceUpColor = Color.Green;
        public static Color arrowPriceDownColor = Color.Red;
        public static Color arrowPriceEqualColor = Color.DimGray;

        #endregion

        #region Ресурсы и броши

        /// <summary>
        /// Chart icon bitmap, shared by all cells and loaded by the first constructor that finds it
        /// null. It stays null if the lookup throws, and DrawToBitmap then leaves the icon out.
        /// </summary>
        private static Bitmap bmpClose = null;
        /// <summary>
        /// Pens and brushes shared by every instance and never rebuilt, so settings changes do not
        /// affect them.
        /// </summary>
        private static Pen penLine = new Pen(Color.DimGray);
        private static Pen penRect = new Pen(Color.Red, 2);
        private static SolidBrush brushBlack = new SolidBrush(Color.Black);
        private static SolidBrush brushGray = new SolidBrush(Color.DimGray);
        private static SolidBrush brushBackColorBlue = new SolidBrush(Color.FromKnownColor(KnownColor.Info));

        /// <summary>
        /// Display switches shared by all cells; callBack writes them and the constructor and
        /// ApplyProperties copy them into the matching local fields, which are what DrawToBitmap
        /// reads.
        /// </summary>
        public static bool ShowTradingMode = true;
        public static bool ShowRange = true;
        public static bool ShowChart = true;
        public static bool ShowArrows = true;
        public static bool ShowDirectBidAskOrder = true;

        #endregion

        #region Состояния

        /// <summary>
        /// Chooses the active background colour in DrawToBitmap; set only through
        /// SetSelectedInterface.
        /// </summary>
        private bool cellSelected = false;
        /// <summary>
        /// The pointer position used for hover effects. (-1, -1) lies left of and above every
        /// layout rectangle, so no hover test matches while the pointer is off the cell.
        /// </summary>
        private Point mouseLoc = new Point(-1, -1);
        /// <summary>
        /// True while the pointer is over a clickable area. OnMouseMove uses it to redraw once on
        /// leaving, and DrawToBitmap shows the click-mode tooltip only while it is set.
        /// </summary>
        private bool overControl = false;

        /// <summary>
        /// The symbol lookup control, non-null only while symbol editing is open. DrawToBitmap
        /// hides the name, chart icon, close box and quantity label while it is set, since the
        /// lookup covers the header.
        /// </summary>
        private Lookup mycombo;
        /// <summary>
        /// False when ranges are not allowed, when the default range is -1, or when the range
        /// switch is off; while false the range caption is neither drawn nor clickable.
        /// </summary>
        private bool localShowRangeFlag = true;

        /// <summary>
        /// Recent values of the shown price for the mini-chart. UpdateData keeps at most 100
        /// entries and SetSymbol clears it.
        /// </summary>
        Queue<double> charQueue = new Queue<double>();

        public Color localBackGroundColor = BackGroundColor;
        public Color localBackGroundActiveColor = BackGroundActiveColor;
        public bool oneClickTrading;
        /// <summary>
        /// Last value from GetDefaultRange. When rangeDefault is the -2 server marker, the range
        /// editor starts from this value instead.
        /// </summary>
        private int range;
        /// <summary>
        /// Set by the Close action just before the item and cell are removed.
        /// </summary>
        protected bool goingToDellCell;
        /// <summary>
        /// Range shown in the caption and returned by GetRange. A value of -1 from GetDefaultRange
        /// hides the caption, and -2 marks a server-side range.
        /// </summary>
        private int rangeDefault;
        /// <summary>
        /// When true, UpdateData takes prices from optionBid, optionAsk and optionPrevClose rather
        /// than from the item's columns.
        /// </summary>
        private bool optionMode;
        private float optionBid;
        private float optionAsk;
        /// <summary>
        /// Reference price for the option branch of UpdateData: a bid at or above it selects the
        /// buy colours.
        /// </summary>
        private float optionPrevClose;
        /// <summary>
        /// Set by SetOptionInfo to make the next UpdateData show dashes instead of prices.
        /// </summary>
        private bool optionInfo;
        /// <summary>
        /// Per-cell copies of the shared switches. DrawToBitmap and the mouse handlers read only
        /// these, so DemoSetProperty can preview a change without touching the statics.
        /// </summary>
        public bool localShowTradingMode = true;
        public bool localShowRange = true;
        public bool localShowChart = true;
        public bool localShowArrows = true;
        /// <summary>
        /// Starts true, matching the unswapped buyStr and sellStr; the LocalShowDirectBidAskOrder
        /// setter swaps those captions whenever this flag changes.
        /// </summary>
        private bool localShowDirectBidAskOrder = true;

        #endregion

        #region Посчитанные размеры

        /// <summary>
        /// Back buffer for the whole cell. SetResourcesSizes replaces it at the client size, and
        /// OnPaint draws it without scaling.
        /// </summary>
        private Bitmap mainMap;
        /// <summary>
        /// Set wherever state changes, so the next OnPaint rebuilds the bitmap instead of copying
        /// the old one.
        /// </summary>
        private bool doReDraw = false;
        /// <summary>
        /// One StringFormat reused by every DrawString call in DrawToBitmap.
        /// </summary>
        private StringFormat format = new StringFormat();

        /// <summary>
        /// Seven-point arrow polygons built by ResourceRectszSizeChange. The constructor's
        /// SetResourcesSizes call fills them before the first draw.
        /// </summary>
        private Point[] arrowDownPoints = null;
        private Point[] arrowUpPoints = null;
        private Point[] arrowDownPoints100 = null;
        private Point[] arrowUpPoints100 = null;
        private Point[] arrowDownPoints100ext = null;
        private Point[] arrowUpPoints100ext = null;

        /// <summary>
        /// Working anchors that ResourceRectszSizeChange overwrites twice; after it runs they hold
        /// the anchors of the vertical arrows.
        /// </summary>
        private int arrowDownX = 50;
        private int arrowDownY = 37;
        private int arrowUpX = 125;
        private int arrowUpY = 37;

        private int arrowDownXExt = 125;
        private int arrowDownYExt = 37;
        private int arrowUpXExt = 125;
        private int arrowUpYExt = 37;

        /// <summary>
        /// arrowIndent is the shaft length and arrowFigure the head depth of the arrows; both are
        /// rescaled from the cell size.
        /// </summary>
        private int arrowIndent = 20;
        private int arrowFigure = 10;

        #endregion

        #region Просчитанные значения

        /// <summary>
        /// Label of column 2, drawn in a small box that straddles the bottom line of the header
        /// band.
        /// </summary>
        private string priceStr = "";
        private string bid = "";
        private string ask = "";
        /// <summary>
        /// Instrument name from column 0, shown in the header. It is also the text the header font
        /// is fitted to and the entry preselected in the symbol lookup.
        /// </summary>
        private string priceBigStr = "";
        /// <summary>
        /// Each price string is split by ParsePrice into a left part, a large middle part and a
        /// small trailing part, drawn into rectsBid or rectsAsk at indexes 0, 1 and 2.
        /// </summary>
        private string bidBidLeft = "";
        private string bidBidBigPart = "";
        private string bidBoldPart = "";
        private string askSecondaryLeft = "";
        private string askSecondaryBigPart = "";
        private string askBoldPart = "";

        /// <summary>
        /// Previous bid and ask values from UpdateData; the change fields hold the differences from
        /// them, and their signs pick which arrow polygons are drawn.
        /// </summary>
        private float bidLast;
        private float askLast;
        private float upDownChange;
        private float askChange;

        /// <summary>
        /// Filled from resources in the constructor; stays null if that lookup throws.
        /// </summary>
        private string nonTradableStr;
        private string requestProcessing;
        private string localShowRangeStr = "Range";
        private string PipsStr = "pips";

        /// <summary>
        /// True selects the buy colours for the header band and both buttons, false the sell
        /// colours; UpdateData sets it by comparing the bid with a reference price.
        /// </summary>
        private bool arrow = true;

        #endregion

        #region Рабочие ресурсы

        /// <summary>
        /// Colour of the price text, reassigned on every UpdateData to one of the three direction
        /// brushes below.
        /// </summary>
        private SolidBrush arrowSolidBrush = new SolidBrush(Color.DimGray);
        /// <summary>
        /// Built from the shared colours when the cell is created; ApplyProperties and
        /// DemoSetProperty replace them.
        /// </summary>
        private SolidBrush buyArrowSolidBrush = new SolidBrush(BuyCellColor);
        private SolidBrush sellArrowSolidBrush = new SolidBrush(SellCellColor);
        private SolidBrush selectionArrowSolidBrush = new SolidBrush(LockCellColor);
        private SolidBrush arrowPriceUp = new SolidBrush(arrowPriceUpColor);
        private SolidBrush arrowPriceDown = new SolidBrush(arrowPriceDownColor);
        private SolidBrush arrowPriceEqual = new SolidBrush(arrowPriceEqualColor);

        /// <summary>
        /// Header band gradients. SetResourcesSizes rebuilds them to span the real band height, so
        /// these design-size versions only last until the first layout.
        /// </summary>
        private LinearGradientBrush buyCellGradientBrush = new LinearGradientBrush(new Rectangle(0, 0, 170, 25), BuyCellGradientToColor, BuyCellColor, LinearGradientMode.Vertical);
        private LinearGradientBrush sellCellGradientBrush = new LinearGradientBrush(new Rectangle(0, 0, 170, 25), SellCellGradientToColor, SellCellColor, LinearGradientMode.Vertical);
        private LinearGradientBrush lockCellGradientBrush = new LinearGradientBrush(new Rectangle(0, 0, 170, 25), LockCellGradientToColor, LockCellColor, LinearGradientMode.Vertical);

        /// <summary>
        /// Starting fonts. SetResourcesSizes refits every one of them to its rectangle, and
        /// SetFonts can replace them between layouts.
        /// </summary>
        private Font header = new Font(FontFamily.GenericSansSerif, 14, FontStyle.Bold, GraphicsUnit.Pixel);
        private Font price = new Font("Arial", 9, FontStyle.Regular, GraphicsUnit.Pixel);
        private Font bigPrice = new Font(FontFamily.GenericSansSerif, 11, FontStyle.Regular, GraphicsUnit.Pixel);
        private Font third = new Font("Arial", 11, FontStyle.Regular, GraphicsUnit.Pixel);
        private Font closeBig = new Font(FontFamily.GenericSansSerif, 28, FontStyle.Bold, GraphicsUnit.Pixel);
        private Font sell = new Font(FontFamily.GenericSansSerif, 11, FontStyle.Bold, GraphicsUnit.Pixel);
        private Font close = new Font("Arial", 22, FontStyle.Bold, GraphicsUnit.Pixel);
        private Font defaultRangeFont = new Font("Arial", 9, FontStyle.Bold, GraphicsUnit.Pixel);
        private Font smallFont = new Font(FontFamily.GenericSansSerif, 24, FontStyle.Bold, GraphicsUnit.Pixel);
        private Font commentFont = new Font("Arial", 9, FontStyle.Bold, GraphicsUnit.Pixel);

        /// <summary>
        /// Design-size rectangles that SetResourcesSizes overwrites. rectPriceUp and rectBuyUp are
        /// taller hover versions of the sell and buy buttons.
        /// </summary>
        private Rectangle rectPriceUp = new Rectangle(0, 105, 50, 25);
        private Rectangle rectClose = new Rectangle(140, 0, 29, 25);
        private Rectangle rectSell = new Rectangle(0, 113, 50, 16);
        private Rectangle rectLabBidBidLeft = new Rectangle(0, 0, 0, 0);
        private Rectangle rectBuy = new Rectangle(121, 113, 54, 16);
        private Rectangle rectBuyUp = new Rectangle(121, 105, 54, 25);
        private Rectangle rectUpDownAndComments;
        private Rectangle rectClear = new Rectangle(4, 3, 16, 16);

        /// <summary>
        /// Index 0 holds the left part, 1 the large middle part, 2 the small trailing part of each
        /// price.
        /// </summary>
        private Rectangle[] rectsBid = new Rectangle[3];
        private Rectangle[] rectsAsk = new Rectangle[3];

        /// <summary>
        /// Despite its name, rectHeader is the mini-chart area, running from the bottom of the left
        /// bid part down to the top of the sell button.
        /// </summary>
        private Rectangle rectHeader;
        /// <summary>
        /// Holds the range caption and the range editor, and is the hit area for the Range action.
        /// </summary>
        private Rectangle rectTradinMode = new Rectangle(300, 20, 60, 25);
        private Rectangle rectOptLmitsRight;
        private Rectangle rectScaleLock;
        /// <summary>
        /// The small box showing 1 or 2 for the click-trading mode; its tooltip is drawn by
        /// widening it to the left.
        /// </summary>
        private Rectangle rectLimit = new Rectangle(150, 37, 13, 13);

        /// <summary>
        /// headerH is the header band height. rodnikH is the height of the quantity label box,
        /// which is centred on the band's bottom line.
        /// </summary>
        private int headerH;
        private int rodnikH = 5;

        #endregion

        /// <summary>
        /// Builds the cell for the given item. It copies the shared settings into local fields,
        /// loads resource strings, decides the range state, then lays out at the current client
        /// size and fills the lot list.
        /// </summary>
        public InformerCellScin(ITableItem item) : base(item)
        {
            AutoScaleMode = AutoScaleMode.None;
            Name = "InformerCellScin";
            allowResizing = true;
            DoubleBuffered = true;

            // One-click trading is the inverse of the global setting that asks for confirmation
            // before creating an order.
            oneClickTrading = !Utils.confirmOrderCreate;

            lotsChoice.BorderStyle = BorderStyle.None;
            lotsChoice.Font = new Font(FontFamily.GenericSansSerif, 11, FontStyle.Regular, GraphicsUnit.Pixel);
            // The lot chooser is a child control; SetResourcesSizes places it at the bottom
            // between the sell and buy buttons.
            Controls.Add(lotsChoice);

            localShowTradingMode = ShowTradingMode;
            localShowRange = ShowRange;
            localShowChart = ShowChart;
            localShowArrows = ShowArrows;
            localBackGroundColor = BackGroundColor;
            // Assigned through the property rather than the field, so a false setting swaps the
            // button captions right away.
            LocalShowDirectBidAskOrder = ShowDirectBidAskOrder;

            // Any failure while loading resources is swallowed, leaving the strings at their
            // defaults or null and the icon as it was.
            try
            {
                nonTradableStr = Resources.getResource("informerCellScin.instrumentNotTradable");
                requestProcessing = Resources.getResource("informerCellScin.requestProcessing");
                PipsStr = Resources.getResource("pips");
                // Trailing colons are removed because the drawing code adds its own ": " after
                // this caption.
                localShowRangeStr = Resources.getResource("Range").TrimEnd(':');

                // The static is checked so the icon is taken from the toolbar image list only once
                // for all cells.
                if (bmpClose == null)
                {
                    bmpClose = (Bitmap)NetTrader.getInstance().ImageListsToolbar.imageList_PanelsToolBar.Images[1];
                }
            }
            catch (Exception)
            {
            }

            // Allowed ranges start from GetDefaultRange, and a result of -1 hides the caption.
            // When ranges are not allowed, -2 marks a server-side range and the caption is hidden
            // as well.
            if (IsRangeAllowed())
            {
                rangeDefault = GetDefaultRange();
                range = rangeDefault;
                if (rangeDefault != -1)
                {
                    localShowRangeFlag = true;
                }
                else
                {
                    localShowRangeFlag = false;
                }
            }
            else
            {
                rangeDefault = -2;
                localShowRangeFlag = false;
            }

            // Layout must exist before the first paint, because OnPaint draws mainMap without
            // checking it.
            SetResourcesSizes(ClientRectangle.Width, ClientRectangle.Height);
            fillLots();
        }

        /// <summary>
        /// The back buffer is rebuilt only when doReDraw was set; otherwise the last bitmap is
        /// copied as is.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            if (doReDraw)
            {
                DrawToBitmap();
                doReDraw = false;
            }
            e.Graphics.DrawImageUnscaled(mainMap, 0, 0);
        }

        /// <summary>
        /// Left empty because the whole client area is covered by the bitmap, which avoids flicker
        /// from a background erase.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

        /// <summary>
        /// Lays the cell out again for the new size and forces the next paint to rebuild the bitmap
        /// instead of copying the stale one.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            Rectangle rect = ClientRectangle;
            // A zero width or height is raised to 1 because a Bitmap cannot have a zero dimension.
            if (rect.Width == 0)
            {
                rect.Width = 1;
            }
            if (rect.Height == 0)
            {
                rect.Height = 1;
            }
            SetResourcesSizes(rect.Width, rect.Height);
            doReDraw = true;
            Invalidate();
        }

        /// <summary>
        /// The bottom-line font is fitted to the comment text, so a new comment rebuilds the layout
        /// in the same way as OnResize.
        /// </summary>
        public override void SetComment(string text)
        {
            base.SetComment(text);
            Rectangle rect = ClientRectangle;
            if (rect.Width == 0)
            {
                rect.Width = 1;
            }
            if (rect.Height == 0)
            {
                rect.Height = 1;
            }
            SetResourcesSizes(rect.Width, rect.Height);
            doReDraw = true;
            Invalidate();
        }

        /// <summary>
        /// Rebuilds the back buffer and every layout rectangle, brush and font from a 170x130
        /// design grid; e.g. a 340x260 cell doubles every coordinate.
        /// </summary>
        private void SetResourcesSizes(int xl, int yl)
        {
            // The bitmap must match the client size because OnPaint draws it unscaled at the
            // origin.
            mainMap = new Bitmap(xl, yl);

            // Every design coordinate is multiplied by these factors; at the default 170x130 both
            // are 1, and at 255x195 both are 1.5, so the close box moves from x 149 to x 223.
            double xscale = ((double)xl / 170);
            double yscale = ((double)yl / 130);

            // The header band spans the full width and is 26 design units tall.
            rectUpDownAndComments.X = 0;
            rectUpDownAndComments.Y = 0;
            rectUpDownAndComments.Width = (int)(170 * xscale);
            rectUpDownAndComments.Height = (int)(26 * yscale);

            // The close box is a 17-unit square near the top right corner.
            rectClose.Width = (int)(17*xscale);
            rectClose.Height = (int)(17*yscale);
            rectClose.X = (int)(149*xscale);
            rectClose.Y = (int)(5*yscale);

            // Only the chart icon's position is scaled; its width and height keep their initial 16
            // pixels, which suits the unscaled bitmap drawn into it.
            rectClear.X = (int)(4 * xscale);
            rectClear.Y = (int)(3 * yscale);

            // The gradients are sized to the band height, so the colour runs from top to bottom of
            // the band at any cell size.
            buyCellGradientBrush = new LinearGradientBrush(new Rectangle(0, 0, xl, rectUpDownAndComments.Height), BuyCellGradientToColor, BuyCellColor, LinearGradientMode.Vertical);
            sellCellGradientBrush = new LinearGradientBrush(new Rectangle(0, 0, xl, rectUpDownAndComments.Height), SellCellGradientToColor, SellCellColor, LinearGradientMode.Vertical);
            lockCellGradientBrush = new LinearGradientBrush(new Rectangle(0, 0, xl, rectUpDownAndComments.Height), LockCellGradientToColor, LockCellColor, LinearGradientMode.Vertical);

            headerH = rectUpDownAndComments.Height;
            rodnikH = (int)(12 * yscale);

            // The sell button sits at the bottom left and the buy button at the bottom right, each
            // 50x16 design units from y 114.
            rectSell.X = 0;
            rectSell.Y = (int)(114 * yscale);
            rectSell.Width = (int)(50 * xscale);
            rectSell.Height = (int)(16 * yscale);

            rectBuy.X = (int)(120 * xscale);
            rectBuy.Y = (int)(114 * yscale);
            rectBuy.Width = (int)(50 * xscale);
            rectBuy.Height = (int)(16 * yscale);

            // The hover versions start at y 105 and are 25 units tall, so a hovered button grows
            // upward by 9 units while keeping its bottom edge.
            rectPriceUp.X = 0;
            rectPriceUp.Y = (int)(105 * yscale);
            rectPriceUp.Width = (int)(50 * xscale);
            rectPriceUp.Height = (int)(25 * yscale);

            rectBuyUp.X = (int)(120 * xscale);
            rectBuyUp.Y = (int)(105 * yscale);
            rectBuyUp.Width = (int)(50 * xscale);
            rectBuyUp.Height = (int)(25 * yscale);

            // The arrow polygons are rebuilt for the same size before the price rectangles, since
            // rectTradinMode below reads arrowDownY.
            ResourceRectszSizeChange(xl, yl);
            // Despite the X in its name, this is the vertical baseline of the price row, 74 design
            // units from the top.
            int basePriceX = 74;

            // At design size the left bid part occupies x 1 to 36 and y 74 to 94.
            rectsBid[0].X = 1;
            rectsBid[0].Y = (int) (basePriceX*yscale);
            rectsBid[0].Width = (int) (35*xscale);
            rectsBid[0].Height = (int) (20*yscale);

            // rectScaleLock sits above the left bid part, moved up three quarters of its height
            // and doubled in width, to host the VWAP label.
            rectScaleLock = rectsBid[0];
            rectScaleLock.Y -= rectScaleLock.Height;
            rectScaleLock.Y += rectScaleLock.Height/4;
            rectScaleLock.Width *= 2;

            // The large part starts 15 units higher and is 45 tall, so its digits stand above the
            // baseline of the small parts.
            rectsBid[1].X = (int) (32*xscale);
            rectsBid[1].Y = (int) ((basePriceX - 15)*yscale);
            rectsBid[1].Width = (int) (40*xscale);
            rectsBid[1].Height = (int) (45*yscale);

            rectsBid[2].Y = (int) ((basePriceX - 12)*yscale);
            rectsBid[2].Width = (int) (15*xscale);
            // The trailing bid part ends at the horizontal middle; at width 170 it is 15 wide and
            // starts at x 70.
            rectsBid[2].X = xl/2 - rectsBid[2].Width;
            rectsBid[2].Height = (int) (18*yscale);

            rectsAsk[0].X = (int) (85*xscale);
            rectsAsk[0].Y = (int) (basePriceX*yscale);
            rectsAsk[0].Width = (int) (37*xscale);
            rectsAsk[0].Height = (int) (20*yscale);

            rectsAsk[1].X = (int) (123*xscale);
            rectsAsk[1].Y = (int) ((basePriceX - 15)*yscale);
            rectsAsk[1].Width = (int) (40*xscale);
            rectsAsk[1].Height = (int) (45*yscale);

            rectsAsk[2].Y = (int) ((basePriceX - 12)*yscale);
            rectsAsk[2].Width = (int) (15*xscale);
            // The trailing ask part ends at the right edge; at width 170 it starts at x 155.
            rectsAsk[2].X = xl - rectsAsk[2].Width;
            rectsAsk[2].Height = (int) (18*yscale);

            // The comment line runs across the full width from y 92, with a height of 15 percent
            // of the cell.
            rectLabBidBidLeft.Y = (int) (92*yscale);
            rectLabBidBidLeft.Width = xl;
            rectLabBidBidLeft.X = 0;
            rectLabBidBidLeft.Height = (int) (yl*0.15);

            // The range caption fills the right half between the header band and the arrow anchor.
            // At design size the band ends at 26, so Y is 28 and Height is 43 - 28 - 3 = 12.
            rectTradinMode.Y = (int) (rectUpDownAndComments.Bottom + 2*yscale);
            rectTradinMode.Height = (int) (arrowDownY - rectTradinMode.Y - 3*yscale);
            rectTradinMode.X = xl/2;
            rectTradinMode.Width = (int)(xl/2 -3);

            // At design size the chart area runs from y 94, the bottom of the left bid part, to y
            // 114, the top of the sell button, so it is 20 tall.
            rectHeader.Y = rectsBid[0].Bottom;
            rectHeader.Height = rectSell.Y - rectHeader.Y;
            rectHeader.X = 1;
            rectHeader.Width = xl - 2;

            // The click-mode box sits at the right edge, 13x12 design units from y 40.
            rectLimit.X = (int) (157*xscale);
            rectLimit.Y = (int) (40*yscale);
            rectLimit.Width = (int) (13*xscale);
            rectLimit.Height = (int) (12*yscale);

            // The header font is sized against a band shrunk by the close and chart icons and half
            // the price label height, then the band is restored so later code sees the full size.
            rectUpDownAndComments.Height -= rodnikH/2;
            rectUpDownAndComments.Width -= rectClose.Width + rectClear.Width;

            header = ResizeFontRectangle(header, priceBigStr, rectUpDownAndComments);

            rectUpDownAndComments.Height += rodnikH/2;
            rectUpDownAndComments.Width += rectClose.Width + rectClear.Width;

            // Each font is fitted to a sample text inside its rectangle: "88" for two large digits
            // and "5" for one trailing digit.
            third = ResizeFontRectangle(third, "Sell", rectSell);
            bigPrice = ResizeFontRectangle(bigPrice, bidBidLeft, rectsBid[0]);
            smallFont = ResizeFontRectangle(smallFont, "88", rectsBid[1]);
            sell = ResizeFontRectangle(sell, "5", rectsBid[2]);
            price = ResizeFontRectangle(price, "Bla-987", new Rectangle(0, 0, xl/2, rodnikH));
            close = ResizeFontRectangle(close, "x", rectClose);
            closeBig = ResizeFontRectangle(closeBig, "x", rectUpDownAndComments);

            // The range font is fitted to the caption built in the same way DrawToBitmap builds
            // it.
            String rangeString = localShowRangeStr + ": " + rangeDefault + " " + PipsStr;
            if (rangeDefault == -2)
            {
                rangeString = localShowRangeStr + " [server] ";
            }

            defaultRangeFont = ResizeFontRectangle(defaultRangeFont, rangeString, rectTradinMode);

            // The comment font is measured against a padded string of at least 25 characters so
            // short comments do not blow the font up to fill the whole row.
            String longStr = "TTTTTT";
            // When the instrument is not tradable, the non-tradable text replaces the comment on
            // that line. For example, a comment "Hi" gives "TTTTTTHi", 8 characters, which is
            // padded on the left with T to 25.
            if (!isTrading)
                longStr = longStr + nonTradableStr;
            else
                if (!string.IsNullOrEmpty(comment))
                    longStr = longStr + comment;
            if (longStr.Length < 25)
            {
                longStr = longStr.PadLeft(25, 'T');
            }

            commentFont = ResizeFontRectangle(commentFont, longStr, rectLabBidBidLeft);

            // The lot chooser fills the gap between the buttons, 2 pixels right of the sell button
            // and ending 1 pixel short of the buy button, with its bottom 1 pixel above the cell's
            // bottom.
            lotsChoice.Left = rectSell.Right + 2;
            lotsChoice.Width = rectBuy.Left - rectSell.Right - 3;
            lotsChoice.Font = ResizeFontRectangle(lotsChoice.Font, "100 000", rectSell);
            lotsChoice.Top = yl - lotsChoice.Height - 1;

            // These widths are widened only after fonts were sized to the narrower rectangles, so
            // the text gets a little slack when drawn.
            rectsBid[0].Width += 10;
            rectsAsk[0].Width += 7;
        }

        /// <summary>
        /// Returns a font whose text just fits the rectangle by stepping the size one unit at a
        /// time; grows while it fits, shrinks until it fits, and never goes below size 1.
        /// </summary>
        private static Font ResizeFontRectangle(Font fontsDescribe, string longText, Rectangle rectangleRes)
        {
            // Every font created in this method is built from family, size and unit only, so the
            // result has Regular style even when the input was bold; only the early returns give
            // back the original font with its style.
            Font varFont = new Font(fontsDescribe.FontFamily, fontsDescribe.Size, fontsDescribe.Unit);
            // The text is measured with TextRenderer, while DrawToBitmap draws with
            // Graphics.DrawString, so a fitted font can render slightly wider or narrower than
            // measured.
            SizeF textSize = TextRenderer.MeasureText(longText, fontsDescribe);
            // An empty or unmeasurable string gives a zero size, so the font is returned unchanged
            // rather than growing without bound.
            if (textSize.Width <= 0 || textSize.Height <= 0)
            {
                return fontsDescribe;
            }

            // For example, with a 100-pixel rectangle and text measuring 60 at size 10 and 66 at
            // size 11, the loop starts again at 10 and steps up until the width reaches at least
            // 100.
            if (textSize.Width < rectangleRes.Width && textSize.Height < rectangleRes.Height)
            {
                fontsDescribe = new Font(fontsDescribe.FontFamily, fontsDescribe.Size + 1, fontsDescribe.Unit);
                textSize = TextRenderer.MeasureText(longText, fontsDescribe);
                // When even one step larger still fits, growth restarts from the original and
                // stops at the first size that no longer fits, so the returned font is one step
                // too large for a strict fit.
                if (textSize.Width < rectangleRes.Width && textSize.Height < rectangleRes.Height)
                {
                    fontsDescribe = varFont;
                    do
                    {
                        fontsDescribe = new Font(fontsDescribe.FontFamily, fontsDescribe.Size + 1, fontsDescribe.Unit);
                        textSize = TextRenderer.MeasureText(longText, fontsDescribe);
                    } while (textSize.Width < rectangleRes.Width && textSize.Height < rectangleRes.Height);

                    return fontsDescribe;
                }
                else
                {
                    return varFont;
                }
            }
            else
            {
                // A font already at size 1 that does not fit is returned as it is, since it cannot
                // shrink further.
                if (fontsDescribe.Size == 1)
                {
                    return fontsDescribe;
                }
                fontsDescribe = new Font(fontsDescribe.FontFamily,
                                         fontsDescribe.Size - 1,
                                         fontsDescribe.Unit);
                textSize = TextRenderer.MeasureText(longText, fontsDescribe);
                // If one step smaller already fits, the original font is returned, leaving the
                // text slightly over the rectangle.
                if (textSize.Width <= rectangleRes.Width && textSize.Height <= rectangleRes.Height)
                {
                    return varFont;
                }
                fontsDescribe = varFont;

                // For example, from size 14, if 13 does not fit the loop starts again at 14 and
                // tries 13, then 12; the first size that fits is returned, or size 1 if none does.
                do
                {
                    fontsDescribe = new Font(fontsDescribe.FontFamily, fontsDescribe.Size - 1, fontsDescribe.Unit);
                    textSize = TextRenderer.MeasureText(longText, fontsDescribe);
                    if (textSize.Width <= rectangleRes.Width && textSize.Height <= rectangleRes.Height)
                    {
                        break;
                    }
                } while (fontsDescribe.Size != 1);

                return fontsDescribe;
            }
        }

        /// <summary>
        /// Builds the seven-point arrow polygons: the ext pair points sideways for an unchanged
        /// price, the 100 pair points up and the plain pair points down.
        /// </summary>
        private void ResourceRectszSizeChange(int xl, int yl)
        {
            // At design size the sideways arrows are anchored at x 55 and 135, y 35; the next step
            // moves them down by twice the head depth, to y 55.
            arrowDownX = (xl*55)/170;
            arrowDownY = (yl*35)/130;
            arrowUpX = (xl*135)/170;
            arrowUpY = (yl*35)/130;

            int x = 10;
            int y = 5;
            // The sideways arrow's thickness scales with height only, while the vertical arrows
            // below scale with width.
            x = (yl * 10) / 130;
            y = (yl * 5) / 130;
            arrowFigure = (yl*10)/130;
            arrowIndent = (xl*20)/170;

            arrowDownY += 2*arrowFigure;
            arrowUpY += 2*arrowFigure;

            // The shaft length is kept at least as long as the head so the polygon never folds
            // back on itself.
            if (arrowIndent < arrowFigure)
                arrowIndent = arrowFigure;

            // The tip sits at the anchor, the head corners lie arrowFigure to the left, and the
            // shaft runs back to arrowIndent, so the arrow points right; at design size the tip is
            // (55, 55), the corners (45, 45) and (45, 65), and the shaft ends at x 35.
            arrowDownPoints100ext = new Point[]
                               {
                                   new Point (arrowDownX, arrowDownY),
                                   new Point (arrowDownX-arrowFigure, arrowDownY +x),
                                   new Point (arrowDownX-arrowFigure, arrowDownY +y),
                                   new Point (arrowDownX-arrowIndent, arrowDownY +y),
                                   new Point (arrowDownX-arrowIndent, arrowDownY -y),
                                   new Point (arrowDownX-arrowFigure, arrowDownY -y),
                                   new Point (arrowDownX-arrowFigure, arrowDownY -x)
                               };

            // Same shape as the bid-side sideways arrow, placed at the ask anchor.
            arrowUpPoints100ext = new Point[]
                               {
                                   new Point (arrowUpX, arrowUpY),
                                   new Point (arrowUpX-arrowFigure, arrowUpY +x),
                                   new Point (arrowUpX-arrowFigure, arrowUpY +y),
                                   new Point (arrowUpX-arrowIndent, arrowUpY +y),
                                   new Point (arrowUpX-arrowIndent, arrowUpY -y),
                                   new Point (arrowUpX-arrowFigure, arrowUpY -y),
                                   new Point (arrowUpX-arrowFigure, arrowUpY -x)
                               };

            // The vertical arrows reuse the working anchors at new positions, (50, 43) and (125,
            // 43) at design size.
            arrowDownX = (xl * 50) / 170;
            arrowDownY = (yl*43)/130;
            arrowUpX = (xl * 125) / 170;
            arrowUpY = (yl * 43) / 130;

            // Here the head depth follows the width and the shaft length follows the height, the
            // reverse of the sideways arrow.
            arrowFigure = (xl * 10) / 170;
            arrowIndent = (yl * 20) / 130;
            x = 10;
            y = 5;
            x = (xl * 10) / 170;
            y = (xl * 5) / 170;

            if (arrowIndent < arrowFigure)
                arrowIndent = arrowFigure;

            // The up arrow has its tip at the anchor and its shaft running down to anchor plus
            // arrowIndent; at design size the tip is (50, 43) and the shaft ends at y 63.
            arrowDownPoints100 = new Point[]
                               {
                                   new Point (arrowDownX, arrowDownY),
                                   new Point (arrowDownX+x, arrowDownY+arrowFigure),
                                   new Point (arrowDownX+y, arrowDownY +arrowFigure),
                                   new Point (arrowDownX+y, arrowDownY +arrowIndent),
                                   new Point (arrowDownX-y, arrowDownY +arrowIndent),
                                   new Point (arrowDownX-y, arrowDownY +arrowFigure),
                                   new Point (arrowDownX-x, arrowDownY +arrowFigure)
                               };

            // The down arrow puts its tip at the bottom and its shaft top at the anchor, so up and
            // down arrows occupy the same box.
            arrowDownPoints = new Point[]
                               {
                                   new Point (arrowDownX, arrowDownY +arrowIndent), // Нижняя
                                   new Point (arrowDownX+x, arrowDownY +arrowIndent-arrowFigure),
                                   new Point (arrowDownX+y, arrowDownY +arrowIndent-arrowFigure),
                                   new Point (arrowDownX+y, arrowDownY),
                                   new Point (arrowDownX-y, arrowDownY),
                                   new Point (arrowDownX-y, arrowDownY +arrowIndent-arrowFigure),
                                   new Point (arrowDownX-x, arrowDownY +arrowIndent-arrowFigure)
                               };

            // Ask-side up arrow, built in the same way as the bid-side one at the ask anchor.
            arrowUpPoints100 = new Point[]
                               {
                                   new Point (arrowUpX, arrowUpY),
                                   new Point (arrowUpX+x, arrowUpY+arrowFigure),
                                   new Point (arrowUpX+y, arrowUpY +arrowFigure),
                                   new Point (arrowUpX+y, arrowUpY +arrowIndent),
                                   new Point (arrowUpX-y, arrowUpY +arrowIndent),
                                   new Point (arrowUpX-y, arrowUpY +arrowFigure),
                                   new Point (arrowUpX-x, arrowUpY +arrowFigure)
                               };

            // Ask-side down arrow, the mirror of the ask-side up arrow within the same box.
            arrowUpPoints = new Point[]
                               {
                                   new Point (arrowUpX, arrowUpY +arrowIndent), // Нижняя
                                   new Point (arrowUpX+x, arrowUpY +arrowIndent-arrowFigure),
                                   new Point (arrowUpX+y, arrowUpY +arrowIndent-arrowFigure),
                                   new Point (arrowUpX+y, arrowUpY),
                                   new Point (arrowUpX-y, arrowUpY),
                                   new Point (arrowUpX-y, arrowUpY +arrowIndent-arrowFigure),
                                   new Point (arrowUpX-x, arrowUpY +arrowIndent-arrowFigure)
                               };

        }

        /// <summary>
        /// Renders the whole cell into mainMap; the shared StringFormat is mutated throughout, so
        /// each draw sets the alignment it needs first.
        /// </summary>
        public void DrawToBitmap()
        {
            // Locals are declared up front and reused across the chart and tooltip sections.
            int height; 
            int width;
            Graphics g;
            String localShowRangeString;
            double maxV;
            double minV;
            float xCord;
            double scalex;
            float MaxXPosition;
            double scaleF;
            double scaley;
            float MaxYPosition;
            int i;
            PointF[] newPoints;
            double valueD;
            int indentStr;
            int PluXMinYCoordinate;
            Rectangle area = ClientRectangle;
            height = area.Height;
            width = ClientRectangle.Width;
            g = Graphics.FromImage(mainMap);
            // The whole bitmap is cleared first, so nothing from the previous frame remains.
            if (cellSelected)
            {
                g.Clear(localBackGroundActiveColor);
            }
            else
            {
                g.Clear(localBackGroundColor);
            }

            format.Alignment = StringAlignment.Center;
            format.LineAlignment = StringAlignment.Center;
            format.FormatFlags = StringFormatFlags.NoWrap;

            // The separator line sits at the band's full height, just under the filled header
            // area.
            g.DrawLine(penLine, 0, rectUpDownAndComments.Height, width, rectUpDownAndComments.Height);
            // Band colour priority: a locked cell is grey, otherwise the arrow flag picks the buy
            // or sell gradient.
            if (locked)
            {
                g.FillRectangle(lockCellGradientBrush, rectUpDownAndComments);
            }
            else if (arrow)
            {
                g.FillRectangle(buyCellGradientBrush, rectUpDownAndComments);
            }
            else
            {
                g.FillRectangle(sellCellGradientBrush, rectUpDownAndComments);
            }


            if (mycombo == null)
            {
                // The header band is shifted and narrowed temporarily to clear the chart icon and
                // close box, then restored, so the same rectangle serves hit testing.
                rectUpDownAndComments.Width -= rectClose.Width + rectClear.Width;
                rectUpDownAndComments.Y -= 2;
                rectUpDownAndComments.X += rectClear.Width;

                g.DrawString(priceBigStr, header, brushBlack,
                                     rectUpDownAndComments, format);
                rectUpDownAndComments.Width += rectClose.Width + rectClear.Width;
                rectUpDownAndComments.Y += 2;
                rectUpDownAndComments.X -= rectClear.Width;
            }
            // The chart icon is drawn unscaled into rectClear, so the icon's own size governs what
            // shows.
            if (bmpClose != null && mycombo == null)
            {
                g.DrawImageUnscaled((Image)bmpClose, rectClear);
            }

            // The close box is left out for externally used cells and while editing; a hovered box
            // shows a larger "x".
            if (!externalUsing && mycombo == null)
            {
                g.FillRectangle(new SolidBrush(Color.FromArgb(255, 110, 110)), rectClose);
                g.DrawRectangle(penLine, rectClose);
                if (rectClose.Contains(mouseLoc))
                {
                    g.DrawString("x", closeBig, Brushes.White, rectClose, format);
                }
                else g.DrawString("x", this.close, Brushes.White, rectClose, format);
            }


            // The quantity label box is sized from the text each frame rather than taken from the
            // layout.
            Rectangle rectQty = new Rectangle(0, 0, 0, 0); 

            format.Alignment = StringAlignment.Center;
            format.LineAlignment = StringAlignment.Center;
            if (!string.IsNullOrEmpty(priceStr) && mycombo == null)
            {
                // The box is rodnikH tall and centred on the band's bottom line; at design size
                // headerH is 26 and rodnikH 12, so it spans y 20 to 32, and it is 3 pixels wider
                // than the measured text.
                rectQty.X = 5;
                rectQty.Height = rodnikH;
                rectQty.Y = headerH - rodnikH / 2;
                SizeF textSize = g.MeasureString(priceStr, this.price);
                rectQty.Width = (int)textSize.Width + 3;
                g.FillRectangle(Brushes.White, rectQty);
                g.DrawRectangle(penLine, rectQty);
                g.DrawString(priceStr, price, brushGray, rectQty, format);
            }
            // When FLocalShowBestBidAsk is false, UpdateData takes prices from market depth for
            // Amount, and this label marks that above the left bid part.
            if (!FLocalShowBestBidAsk)
            {
                format.Alignment = StringAlignment.Near;
                g.DrawString("VWAP", this.defaultRangeFont, Brushes.Blue, rectScaleLock, format);
                format.Alignment = StringAlignment.Center;
            }

            // The range caption is hidden while the numeric editor is open, since the editor sits
            // over the same rectangle.
            if (localShowRange && localShowRangeFlag && rangeNumeric == null)
            {
                // rangeDefault of -2 marks the range as set by the server rather than a pip value.
                localShowRangeString = localShowRangeStr + ": " + rangeDefault + " " + PipsStr;
                if (rangeDefault == -2)
                {
                    localShowRangeString = localShowRangeStr + " [server]";
                }
                // The caption is right-aligned in its rectangle and underlined on hover; a
                // server-side range is shown in grey, a pip value in blue.
                format.Alignment = StringAlignment.Far;
                if (rectTradinMode.Contains(mouseLoc))
                {
                    g.DrawString(localShowRangeString, new Font(defaultRangeFont, FontStyle.Underline), rangeDefault == -2 ? (Brush)brushGray : (Brush)Brushes.Blue, rectTradinMode,
                                 format);
                }
                else
                {
                    g.DrawString(localShowRangeString, defaultRangeFont, rangeDefault == -2 ? (Brush)brushGray : (Brush)Brushes.Blue, rectTradinMode , format);
                }
            }
            if (localShowChart)
            { //рисуем чарт
                maxV = 0;
                minV = 0;
                // GetMinMax fills the lowest and highest values in the queue.
                AdvancedDataGridView.GetMinMax(charQueue, out minV, out maxV);
                xCord = rectHeader.Width / 100f;
                MaxXPosition = rectHeader.X;

                // A flat series (including an empty queue, where GetMinMax leaves both at zero)
                // would divide by zero below, so it is drawn as a centred line instead.
                if (maxV == minV)
                {//кидаем линию в центр
                    // A flat series is drawn as far as the samples reach; for example, 50 samples
                    // on a 100-pixel chart fill half the width at mid-height.
                    float length = charQueue.Count * xCord;
                    g.FillRectangle(new SolidBrush(Color.FromArgb(242,242,245)), MaxXPosition, rectHeader.Y + rectHeader.Height / 2 + 1, length, rectHeader.Height / 2);
                    g.DrawLine(penLine, MaxXPosition, rectHeader.Y + rectHeader.Height / 2, MaxXPosition + length, rectHeader.Y + rectHeader.Height / 2);
                    g.DrawLine(penLine, MaxXPosition + length, rectHeader.Y + rectHeader.Height / 2, MaxXPosition + length, rectHeader.Bottom - 1);
                }
                else
                {
                    // scalex shifts the baseline so minV lands on rectHeader.Bottom and maxV on
                    // rectHeader.Top; e.g. min 1.2, max 1.3, height 40 gives scale 400 and the min
                    // point at Bottom exactly.
                    scalex = minV / (float)(maxV - minV) * rectHeader.Height;
                    scaleF = rectHeader.Height / (float)(maxV - minV);
                    scaley = scaleF;
                    MaxYPosition = (float)(rectHeader.Bottom + scalex);
                    i = 0;
                    // Two extra points close the polygon down to the bottom edge so the area under
                    // the line can be filled.
                    newPoints = new PointF[charQueue.Count + 2];
                    try
                    {
                        foreach (double col in charQueue)
                        {
                            valueD = (double)col;
                            // The y value works out as Bottom - (value - min) * scale; with min
                            // 1.2, max 1.3 and height 40, a value of 1.25 lands 20 pixels above
                            // Bottom.
                            newPoints[i] = new PointF(MaxXPosition, (float)(MaxYPosition - valueD * scaley));
                            MaxXPosition += xCord;
                            i++;
                        }
                    }
                    catch
                    { }
                    // Index Length-3 is the last real sample; the two appended points drop from it
                    // to the bottom and back to the left edge.
                    newPoints[newPoints.Length-2] = new PointF(newPoints[newPoints.Length-3].X, rectHeader.Bottom - 1);
                    newPoints[newPoints.Length-1] = new PointF(rectHeader.X, rectHeader.Bottom - 1);
                    g.FillPolygon(new SolidBrush(Color.FromArgb(242, 242, 245)), newPoints, FillMode.Winding);
                    // For the outline the closing point is replaced with the last sample, so
                    // DrawLines does not draw the bottom return edge twice.
                    newPoints[newPoints.Length - 1] = newPoints[newPoints.Length-3];
                    g.DrawLines(penLine, newPoints);
                    g.DrawLine(penLine, rectHeader.Left, rectHeader.Bottom, newPoints[newPoints.Length-3].X, rectHeader.Bottom);

                    newPoints = null;
                }
            }

            // The six price parts all take the direction colour chosen in UpdateData. The left bid
            // part is aligned left and the left ask part right, so each hugs its large middle
            // part.
            format.Alignment = StringAlignment.Near;
            g.DrawString(bidBidLeft, this.bigPrice, arrowSolidBrush, rectsBid[0], format);
            format.Alignment = StringAlignment.Center;
            g.DrawString(bidBidBigPart, this.smallFont, arrowSolidBrush, rectsBid[1], format);
            g.DrawString(bidBoldPart, this.sell, arrowSolidBrush, rectsBid[2], format);
            format.Alignment = StringAlignment.Far;
            g.DrawString(askSecondaryLeft, this.bigPrice, arrowSolidBrush, rectsAsk[0], format);
            format.Alignment = StringAlignment.Center;
            g.DrawString(askSecondaryBigPart, this.smallFont, arrowSolidBrush, rectsAsk[1], format);
            g.DrawString(askBoldPart, this.sell, arrowSolidBrush, rectsAsk[2], format);

            // The bid side follows upDownChange and the ask side askChange: a rise draws a
            // green-outlined up arrow, a fall a red down arrow, and no change a grey sideways
            // arrow.
            if (localShowArrows)
            {
                if (upDownChange > 0)
                {
                    g.FillPolygon(buyArrowSolidBrush, arrowDownPoints100);
                    g.DrawPolygon(Pens.Green, arrowDownPoints100);
                }
                else if (upDownChange < 0)
                {
                    g.FillPolygon(sellArrowSolidBrush, arrowDownPoints);
                    g.DrawPolygon(Pens.Red, arrowDownPoints);
                }
                else
                {
                    g.FillPolygon(selectionArrowSolidBrush, arrowDownPoints100ext);
                    g.DrawPolygon(penLine, arrowDownPoints100ext);
                }
                if (askChange > 0)
                {
                    g.FillPolygon(buyArrowSolidBrush, arrowUpPoints100);
                    g.DrawPolygon(Pens.Green, arrowUpPoints100);
                }
                else if (askChange < 0)
                {
                    g.FillPolygon(sellArrowSolidBrush, arrowUpPoints);
                    g.DrawPolygon(Pens.Red, arrowUpPoints);
                }
                else
                {
                    g.FillPolygon(selectionArrowSolidBrush, arrowUpPoints100ext);
                    g.DrawPolygon(penLine, arrowUpPoints100ext);
                }
            }
            if (localShowTradingMode)
            {
                // The click mode is reread on every draw so a change to the global confirm setting
                // shows without other notice.
                oneClickTrading = !Utils.confirmOrderCreate;
                
                format.Alignment = StringAlignment.Center;
                format.LineAlignment = StringAlignment.Center;
                // The box shows "1" for one-click trading and "2" when a confirmation click is
                // needed.
                g.DrawString(oneClickTrading ? "1" : "2", price, Brushes.DimGray, rectLimit, format);
                g.DrawRectangle(penLine, rectLimit);
                if (overControl && rectLimit.Contains(mouseLoc))
                {
                    // The tooltip box is moved left by twice the box width plus the text width and
                    // widened by the text width. For example, with X 157, width 13 and text 80
                    // wide, it spans x 51 to 144, ending 13 pixels left of the box.
                    indentStr = rectLimit.Width * 2;
                    PluXMinYCoordinate = (int)g.MeasureString("1/2 Clicks trading", price).Width;
                    // The tooltip box is built by temporarily widening rectLimit to the left and
                    // is restored right after, since rectLimit is also used for hit testing.
                    rectLimit.X -= indentStr + PluXMinYCoordinate;
                    rectLimit.Width += PluXMinYCoordinate;
                    g.FillRectangle(brushBackColorBlue, rectLimit);
                    g.DrawString("1/2 Clicks trading", price, Brushes.DimGray, rectLimit, format);
                    g.DrawRectangle(penLine, rectLimit);
                    rectLimit.X += indentStr + PluXMinYCoordinate;
                    rectLimit.Width -= PluXMinYCoordinate;
                }
            }
            format.Alignment = StringAlignment.Center;
            format.LineAlignment = StringAlignment.Center;
            // A hovered button is drawn in the taller rectangle in the arrow colour; otherwise it
            // is grey when locked and in the arrow colour when not. The captions come from sellStr
            // and buyStr, which may be swapped.
            if (rectSell.Contains(mouseLoc))
            {
                g.FillRectangle(arrow ? (Brush)buyArrowSolidBrush : sellArrowSolidBrush, rectPriceUp);
                g.DrawRectangle(penLine, rectPriceUp);
                g.DrawString(sellStr, third, Brushes.Black, rectPriceUp, format);
            }
            else
            {
                if (locked)
                {
                    g.FillRectangle(selectionArrowSolidBrush, rectSell);
                }
                else
                {
                    g.FillRectangle(arrow ? (Brush)buyArrowSolidBrush : sellArrowSolidBrush, rectSell); 
                }
                g.DrawRectangle(penLine, rectSell);
                g.DrawString(sellStr, third, Brushes.Black, rectSell, format);
            }

            if (rectBuy.Contains(mouseLoc))
            {
                g.FillRectangle(arrow ? (Brush)buyArrowSolidBrush : sellArrowSolidBrush, rectBuyUp);
                g.DrawRectangle(penLine, rectBuyUp);
                g.DrawString(buyStr, third, Brushes.Black, rectBuyUp, format);
            }
            else
            {
                if (locked)
                {
                    g.FillRectangle(selectionArrowSolidBrush, rectBuy);
                }
                else
                {
                    g.FillRectangle(arrow ? (Brush)buyArrowSolidBrush : sellArrowSolidBrush, rectBuy); 
                }
                g.DrawRectangle(penLine, rectBuy);
                g.DrawString(buyStr, third, Brushes.Black, rectBuy, format);
            }

            // Non-tradable instruments show their notice in place of any comment; an empty comment
            // leaves the line blank.
            if (!isTrading)
            {
                g.DrawString(nonTradableStr, commentFont, Brushes.Black, rectLabBidBidLeft, format);
            }
            else
                if (!string.IsNullOrEmpty(comment))
                    g.DrawString(comment, commentFont, Brushes.Black, rectLabBidBidLeft, format);
            
            // The border is one pixel smaller than the client area so its right and bottom edges
            // fall inside the bitmap.
            area.X = 0;
            area.Y = 0;
            area.Width = width;
            area.Height = height;
            area.Width -= 1;
            area.Height -= 1;
            g.DrawRectangle(penLine, area);
            g = null;
        }
        public override bool AllowCreateNewCells
        {
            get { return true; }
        }

        /// <summary>
        /// Matches the 170x130 design grid, so a cell at its default size lays out with scale
        /// factors of 1.
        /// </summary>
        public override Size GetDefaultSize()
        {
            return new Size(170, 130);
        }

        /// <summary>
        /// The border style changes only for cells not used externally. The bitmap is redrawn at
        /// once rather than through doReDraw, so the new background is ready before the invalidated
        /// paint.
        /// </summary>
        public override void SetSelectedInterface(bool sel)
        {
            if (!externalUsing)
            {
                if (sel)
                {
                    BorderStyle = BorderStyle.Fixed3D;
                }
                else
                {
                    BorderStyle = BorderStyle.FixedSingle;
                }
            }
            cellSelected = sel;
            DrawToBitmap();
            Invalidate();
        }

        /// <summary>
        /// Column 8 must hold a boxed float, since the unboxing cast accepts no other numeric type.
        /// </summary>
        private float priceShown
        {
            get { return (float) item.getValue(8, null); }
        }

        /// <summary>
        /// The label text of column 8 is the bid string that UpdateData splits into its three
        /// display parts.
        /// </summary>
        private string priceShownHeader
        {
            get
            {
                object obj;
                return item.getColumnLabel(8, null, out obj);
            }
        }
    
        /// <summary>
        /// Column 10 is read in the same way as column 8 and supplies the ask value and ask string.
        /// </summary>
        private float priceShownSec
        {
            get { return (float)item.getValue(10, null); }
        }

        private string priceShownHeaderSec
        {
            get
            {
                object obj;
                return item.getColumnLabel(10, null, out obj);
            }
        }

        /// <summary>
        /// Refreshes the shown strings, arrow directions and chart from the item, or from the
        /// option prices in option mode, then schedules a redraw.
        /// </summary>
        public override void UpdateData()
        {
            if (!OptionMode)
            {
                // Any failure while reading depth prices is swallowed, so the item's previous bid
                // and ask stay in use.
                try
                {
                    if (!FLocalShowBestBidAsk && InforItem != null)
                    {
                        InforItem.Ask = InforItem.GetAskByMarketDepth((double)Amount);
                        InforItem.Bid = InforItem.GetBidByMarketDepth((double)Amount);
                    }
                }
                catch { }
                priceBigStr = item.getValue(0, null).ToString();

                // Anything after the last colon in the name is dropped for display.
                if (priceBigStr.Contains(":"))
                {
                    // For example, "ABC:XY" is shown as "ABC".
                    priceBigStr = priceBigStr.Substring(0, priceBigStr.LastIndexOf(":"));
                }

                object obj;
                // The label of column 2 becomes the text of the quantity box on the header line.
                priceStr = item.getColumnLabel(2, null, out obj);

                bid = priceShownHeader;
                ask = priceShownHeaderSec;
                // The three display parts are taken by index 0, 1 and 2 from ParsePrice's result,
                // first for the bid, then for the ask.
                string[] strArray = ParsePrice(bid);

                bidBidLeft = strArray[0];
                
                bidBidBigPart = strArray[1];

                bidBoldPart = strArray[2];

                strArray = ParsePrice(ask);

                askSecondaryLeft = strArray[0];

                askSecondaryBigPart = strArray[1];

                askBoldPart = strArray[2];

                // The shown bid is compared with the previous value to choose the text colour:
                // higher is the up brush, lower the down brush, equal the neutral brush.
                float fBias = priceShown;
                if (fBias > bidLast) // (upInformer)
                {
                    arrowSolidBrush = arrowPriceUp;
                }
                else if (fBias < bidLast) // (downInformer)
                {
                    arrowSolidBrush = arrowPriceDown;
                }
                else
                {
                    arrowSolidBrush = arrowPriceEqual;
                }

                // Artificial updates redraw the cell without adding a chart point, so the
                // 100-point history holds only real ticks.
                if (!thisIsArtificialUpdateItem)
                {
                    charQueue.Enqueue(fBias);
                    // The queue is capped at 100 values, which matches the chart step of
                    // rectHeader.Width / 100 so a full queue spans the whole width.
                    if (charQueue.Count > 100)
                    {
                        charQueue.Dequeue();
                    }
                }
                // bidLast starts at zero, so the first update always reports a positive change and
                // draws the up arrow; later updates compare against the previous value only.
                upDownChange = fBias - bidLast;
                bidLast = fBias; // bid

                // The ask change drives only the ask-side arrow and does not affect the text
                // colour.
                float bFloat = priceShownSec;
                askChange = bFloat - askLast;
                askLast = bFloat;
                // The bid is compared against column 17 after scaling by 100000, so a difference
                // smaller than 0.00001 truncates toward the same sign test; arrow is true when the
                // bid is at or above that reference, which picks the buy colours for the header
                // band and buttons.
                float z = (fBias - ((float)item.getValue(17, null)))*100000;
                if (z >= 0)
                    arrow = true;
                else
                    arrow = false;
            }
            else
            {
                // In option mode the name still comes from column 0, but prices come from the
                // stored option values.
                priceBigStr = item.getValue(0, null).ToString();

                com.bravoro.zendetro.cache.IInstrument f3 = null;
                if (item != null)
                {
                    // The item must be an Infor here, since the cast would throw otherwise.
                    f3 = ((com.bravoro.zendetro.cache.Infor)item).instrument;
                }

                // The instrument's precision sets the number of decimals; with precision 5, a bid
                // of 1.2345 becomes "1.23450". Without an instrument, four decimals are used.
                if (f3!=null)
                {
                    bid = optionBid.ToString("f" + f3.getPrecision());
                    ask = optionAsk.ToString("f" + f3.getPrecision());
                }
                else
                {
                    bid = optionBid.ToString("f4");
                    ask = optionAsk.ToString("f4");
                }

                // optionInfo is a one-shot flag: the next update shows dashes in place of prices
                // and clears it.
                if (optionInfo)
                {
                    optionInfo = false;
                    bidBidLeft = "";
                    bidBidBigPart = "---";
                    bidBoldPart = "";
                    askSecondaryLeft = "";
                    askSecondaryBigPart = "---";
                    askBoldPart = "";
                }
                else
                    if (!thisIsArtificialUpdateItem || bidBidBigPart != "---" || askSecondaryBigPart != "---")
                    {
                        string[] strArray = ParsePrice(bid);
                        bidBidLeft = strArray[0];

                        bidBidBigPart = strArray[1];

                        bidBoldPart = strArray[2];

                        strArray = ParsePrice(ask);

                        askSecondaryLeft = strArray[0];

                        askSecondaryBigPart = strArray[1];

                        askBoldPart = strArray[2];
                    }

                // The option bid drives the text colour and the bid arrow in the same way as the
                // item's bid does outside option mode.
                float fBias = optionBid;

                if (fBias > bidLast) // (upInformer)
                {
                    arrowSolidBrush = arrowPriceUp;
                }
                else if (fBias < bidLast) // (downInformer)
                {
                    arrowSolidBrush = arrowPriceDown;
                }
                else
                {
                    arrowSolidBrush = arrowPriceEqual;
                }

                upDownChange = fBias - bidLast;
                bidLast = fBias; // bid

                float bFloat = optionAsk;
                askChange = bFloat - askLast;
                askLast = bFloat;
                // For example, a bid of 1.1 against a previous close of 1.2 gives -10000 and
                // selects the sell colours. After SetOptionInfo the bid is zero, so any positive
                // previous close selects them too.
                float z = (fBias - optionPrevClose) * 100000;
                if (z >= 0)
                    arrow = true;
                else
                    arrow = false;
            }

            // Drawing waits for the next paint, so several updates between paints cost one redraw.
            doReDraw = true;
            Invalidate();
        }

        /// <summary>
        /// Setting the lock disables the lot chooser, clears the hover state and redraws at once,
        /// so the grey lock colours show immediately.
        /// </summary>
        public override bool Locked
        {
            get
            {
                return base.Locked;
            }
            set
            {
                base.Locked = value;
                lotsChoice.Enabled = !value;
                overControl = false;
                DrawToBitmap();
                Invalidate();
            }
        }

        /// <summary>
        /// Opens a symbol lookup over the header, only when none is open yet.
        /// </summary>
        public override void BeginEditMode()
        {
            base.BeginEditMode();
            if (mycombo == null)
            {
                Lookup combo = new Lookup();
                combo.LookupStyle = LookupStyle.Symbols;
                combo.Left = 1;
                combo.Top = 0;
                // The lookup spans the width less 6 pixels from the left edge and is preselected
                // with the current name.
                combo.Width = ClientRectangle.Width - 6;
                combo.AddItemsWithClear(BaseApplication.App.MultiDataCache.getSortedInstrumNames(), false, (priceBigStr != null) ? priceBigStr.ToString() : null);
                // Picking an entry applies the change; Escape or loss of focus cancels it.
                combo.SelectedItemsChange += combo_SelectedItemsChange;
                combo.Combo.EscapePress += combo_EscapePress;
                // This font is built in points from the header font's pixel size less 5, so the
                // two sizes use different units.
                combo.Combo.Font = new System.Drawing.Font("Arial", (header.Size - 5));
                Controls.Add(combo);
                // The height is taken from the inner combo only after the control has been added.
                combo.Height = combo.Combo.Height;
                mycombo = combo;
                combo.Focus();
                combo.LostFocus += OnLostFocus;
                // isEditingNow marks editing for the base class, and the redraw hides the header
                // content under the lookup.
                isEditingNow = true;
                doReDraw = true;
                Invalidate();
            }
        }

        /// <summary>
        /// Escape cancels symbol editing.
        /// </summary>
        private void combo_EscapePress(string item)
        {
            EndEditMode(false);
        }

        /// <summary>
        /// Losing focus cancels symbol editing.
        /// </summary>
        private void OnLostFocus(object sender, EventArgs arg)
        {
            EndEditMode(false);
        }

        /// <summary>
        /// A chosen entry applies the symbol change.
        /// </summary>
        private void combo_SelectedItemsChange(string item)
        {
            EndEditMode(true);
        }

        /// <summary>
        /// Leaves symbol editing; with apply, an empty choice removes the item, and a valid symbol
        /// either creates a new item or switches the current one.
        /// </summary>
        public override void EndEditMode(bool apply)
        {
            base.EndEditMode(apply);
            if (apply)
            {
                if (mycombo == null)
                {
                    return;
                }
                Infor infor = item as Infor;
                // busyUrl keeps the typed case and instrname is upper-cased. When a route follows
                // a colon, the name is cut from busyUrl and keeps its typed case; without a route
                // it stays upper-cased.
                string busyUrl = mycombo.SelectedItems.Trim();
                string instrname = mycombo.SelectedItems.ToUpper().Trim();
                string route = "";
                if (busyUrl.Contains(":"))
                {
                    // The route part is extracted by Utils.ExcludeRoute.
                    route = Utils.ExcludeRoute(busyUrl);
                    // The cut position is taken from the upper-cased copy, which has the same
                    // length as busyUrl, so the index stays valid.
                    instrname = busyUrl.Substring(0, instrname.LastIndexOf(":"));
                }
                // A cell without an Infor item gets a new Infor for the chosen symbol, when that
                // symbol is available.
                if (infor == null)
                {
                    if (instrname == "")
                    {
                        OnRemoveItem();
                    }
                    // The old item is removed before the new Infor is created and added, with the
                    // route set or cleared.
                    if (BaseApplication.App.MultiDataCache.CheckInstrumentAvailable(instrname))
                    {
                        OnRemoveItem();
                        item =
                            new Infor(BaseApplication.App.MultiDataCache.getInstrumentByName(instrname),
                                      BaseApplication.App, null, BaseApplication.App.Settings);
                        if (!string.IsNullOrEmpty(route))
                        {
                            ((Infor) item).Route = route;
                        }
                        else
                        {
                            ((Infor) item).Route = "";
                        }
                        OnAddItem(item);
                    }
                    else
                    {
                        return;
                    }
                }
                else
                {
                    // An empty choice removes the current item and then the cell.
                    if (instrname == "")
                    {
                        ((Infor) item).remove();
                        OnRemoveItem();
                    }
                    else if (infor.instrument != null)
                    {
                        // The symbol is changed only when the name or route differs and the new
                        // name is available.
                        if ((infor.instrument.Name != instrname || infor.Route.ToLower() != route)
                            && infor.instrument.DataCache.CheckInstrumentAvailable(instrname))
                        {
                            if (!string.IsNullOrEmpty(route))
                            {
                                infor.Route = route;
                            }
                            else
                            {
                                infor.Route = "";
                            }
                            // After the symbol changes, UpdateData refreshes the prices and
                            // fillLots rebuilds the lot list for the new instrument.
                            infor.changeSymbol(instrname);
                            UpdateData();
                            fillLots();
                        }
                    }
                }
            }
            else
            {
                // Cancelling on a cell that never had an item removes the empty cell.
                if (item == null)
                {
                    OnRemoveItem();
                }
            }
            // The lookup is always removed at the end, whichever path was taken, except the early
            // returns for a missing combo or unavailable symbol.
            Controls.Remove(mycombo);
            mycombo = null;
            isEditingNow = false;
            // Refresh paints at once rather than waiting for the next paint message.
            if (item != null)
                Refresh();
        }

        public override void SetSymbol(IInstrument instr)
        {
            base.SetSymbol(instr);
            // The chart history is cleared on a symbol change so prices from different instruments
            // are not mixed.
            charQueue.Clear();
            // The layout is rebuilt because several fonts are fitted to text that depends on the
            // instrument; zero sizes are raised to 1 for the bitmap.
            Rectangle area = ClientRectangle;
            if (area.Width == 0)
            {
                area.Width = 1;
            }
            if (area.Height == 0)
            {
                area.Height = 1;
            }
            SetResourcesSizes(area.Width, area.Height);
            doReDraw = true;
            Invalidate();
        }

        public override string PluginName
        {
            get { return ("FXBoardCell Default"); }
        }

        /// <summary>
        /// This ID is stored as a hidden property and checked by callBack and DemoSetProperty to
        /// ignore settings meant for other plugins.
        /// </summary>
        public override string PluginID
        {
            get { return "fxboardcelldefault:bravoro"; }
        }

        /// <summary>
        /// The copy is a new cell for the given item, so it starts with an empty price history and
        /// fresh local settings.
        /// </summary>
        public override Cell Copy(ITableItem item)
        {
            return (new InformerCellScin(item));
        }

        /// <summary>
        /// A double-click on the header starts symbol editing when editing is allowed and the cell
        /// is not used externally; anywhere else it cancels an open edit. The base handler runs in
        /// both cases.
        /// </summary>
        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            if (!externalUsing && rectUpDownAndComments.Contains(e.Location) && AllowEditing)
            {
                BeginEditMode();
            }
            else
            {
                EndEditMode(false);
            }
            base.OnMouseDoubleClick(e);
        }

        /// <summary>
        /// Each move into or within a control area redraws the bitmap for the hover effect; leaving
        /// one redraws only once, guarded by overControl.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            mouseLoc = e.Location;
            // While locked, the hover state is cleared once by moving mouseLoc to (0, 0), which is
            // outside the buttons, close box, icon, range caption and click box.
            if (locked)
            {
                if (overControl)
                {
                    mouseLoc = new Point(0, 0);
                    overControl = false;
                    DrawToBitmap();
                    Invalidate();
                }
                Cursor = Cursors.Default;
                return;
            }

            // Hover only counts while the instrument is tradable, so a non-tradable cell shows no
            // hand cursor even over the close box or icon.
            if (isTrading && (rectSell.Contains(mouseLoc) || rectBuy.Contains(mouseLoc) ||
                   rectClose.Contains(mouseLoc) || rectClear.Contains(mouseLoc) ||
                   ((localShowRange && localShowRangeFlag) && rectTradinMode.Contains(mouseLoc)) || rectLimit.Contains(mouseLoc)))
            {
                overControl = true;
                // The click-mode box has no click action, so it keeps the default cursor.
                if (!rectLimit.Contains(mouseLoc))
                {
                    Cursor = Cursors.Hand;
                }
                else
                {
                    Cursor = Cursors.Default;
                }
                DrawToBitmap();
                Invalidate();
            }
            else
            {
                if (overControl)
                {
                    overControl = false;
                    DrawToBitmap();
                    Invalidate();
                }
                Cursor = Cursors.Default;
            }
            base.OnMouseMove(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Any click closes an open symbol editor before the click is handled.
            if (mycombo != null)
            {
                EndEditMode(false);
            }
            // Any click first commits and closes an open range editor.
            OpenCloseEditor(false, true);
            // A locked cell ignores clicks once the editors are closed and does not pass them to
            // the base handler.
            if (locked) return;
            // Only the left button is handled, in this order: sell, buy, close box, chart icon,
            // range caption, click box. Clicks elsewhere go to the base handler; other buttons
            // reach neither.
            if (e.Button == MouseButtons.Left)
            {
                if (isTrading && rectSell.Contains(e.Location))
                {
                    // With the reversed order the button labels are swapped, so the left button
                    // still sends the order its label shows.
                    if (localShowDirectBidAskOrder)
                    {
                        Action("Sell");
                    }
                    else
                    {
                        Action("Buy");
                    }
                }
                else if (isTrading && rectBuy.Contains(e.Location))
                {
                    if (localShowDirectBidAskOrder)
                    {
                        Action("Buy");
                    }
                    else
                    {
                        Action("Sell");
                    }
                }
                else if (!externalUsing && rectClose.Contains(e.Location))
                {
                    Action("Close");
                }
                else if (rectClear.Contains(e.Location))
                {
                    Action("Chart");
                }
                else if (isTrading && (rectTradinMode.Contains(e.Location) && (localShowRange && localShowRangeFlag)))
                {
                    Action("Range");
                }
                else if (isTrading && rectLimit.Contains(e.Location))
                {
                }
                else
                {
                    base.OnMouseDown(e);
                }
            }
        }

        /// <summary>
        /// Moves mouseLoc off the cell and redraws at once, so no hover effect remains after the
        /// pointer leaves.
        /// </summary>
        protected override void OnMouseLeave(EventArgs e)
        {
            mouseLoc.X = -1;
            mouseLoc.Y = -1;
            DrawToBitmap();
            Invalidate();
            base.OnMouseLeave(e);
        }

        /// <summary>
        /// Dispatches actions by name; an unknown name does nothing.
        /// </summary>
        public void Action(string str)
        {
            switch (str)
            {
                    case "Sell":
                        // 10001 and 10000 are passed straight to submitOrder for sell and buy.
                        submitOrder(Const.VALUE_SELL);
                        // The click mode is read again after each order, so the next frame shows
                        // the current setting.
                        oneClickTrading = !Utils.confirmOrderCreate;
                        doReDraw = true;
                        Invalidate();
                        break;
                    case "Buy":
                        submitOrder(Const.VALUE_BUY);
                        oneClickTrading = !Utils.confirmOrderCreate;
                        doReDraw = true;
                        Invalidate();
                        break;
                    case "Close":
                        // The cell closes only when editing is allowed; the Infor item is removed
                        // from its source before the cell itself.
                        if (AllowEditing)
                        {
                            goingToDellCell = true;
                            if(item!=null)
                                ((Infor)item).remove();
                            OnRemoveItem();
                        }
                        break;
                    case "Chart":
                        // Opens or reuses a chart panel for the instrument's name and brings it to
                        // the front; nothing happens without an Infor that has an instrument.
                        Infor infor = item as Infor;
                        if (infor != null)
                        {
                            if (infor.instrument != null)
                            {
                                ApplicationPanelNew buniy = TradePanel.TradePanelInstance.addChart(infor.instrument.Name, true, true);
                                buniy.Focus();
                                buniy.BringToFront();
                            }
                        }
                        break;
                    case "Range":
                        OpenCloseEditor(true, false);
                        break;
                    // Switches the range to the server marker; no click path in this class sends
                    // this action.
                    case "DelRange":
                        rangeDefault = -2;
                        doReDraw = true;
                        Invalidate();
                        break;
            }
        }

        /// <summary>
        /// Opens the range editor when b is true; otherwise closes it, storing its value only when
        /// save is true.
        /// </summary>
        private void OpenCloseEditor(bool b, bool save)
        {
            if (b)
            {
                if (rangeNumeric == null)
                {
                    rangeNumeric = new PFNumeric();
                    // The editor accepts whole pips from 0 to 10000.
                    rangeNumeric.Minimum = 0;
                    rangeNumeric.Maximum = 10000;
                    rangeNumeric.Increment = 1;
                    // With a server-side range the editor starts from the last known range value,
                    // otherwise from the current default.
                    if (rangeDefault == -2)
                    {
                        rangeNumeric.Value = range;
                    }
                    else rangeNumeric.Value = rangeDefault;
                    rangeNumeric.ValueDescription = "pips";
                    rangeNumeric.KeyDown += rangeNumeric_KeyDown;
                    rangeNumeric.Font = defaultRangeFont;
                    // The editor is kept hidden while it is added and positioned, then shown and
                    // focused.
                    rangeNumeric.Visible = false;
                    Controls.Add(rangeNumeric);

                    // It covers the range caption at the same position, half the width less 3
                    // pixels, like rectTradinMode.
                    rangeNumeric.Location = new Point(rectTradinMode.X, rectTradinMode.Y);
                    rangeNumeric.Width = (ClientRectangle.Width/2) - 3;
                    rangeNumeric.Visible = true;
                    rangeNumeric.Focus();
                    doReDraw = true;
                    Invalidate();
                }
                else
                {
                    // A second Range click only focuses the editor that is already open.
                    rangeNumeric.Focus();
                }
            }
            else
            {
                if (rangeNumeric != null)
                {
                    if (save)
                    {
                        // Committing stores a pip value, so a server-marked range becomes a fixed
                        // one; for example, -2 with range 30 opens the editor at 30, and Enter
                        // stores 30.
                        rangeDefault = (int)rangeNumeric.Value;
                    }
                    Controls.Remove(rangeNumeric);
                    rangeNumeric = null;
                    doReDraw = true;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// While the editor is open its current value is used, even before it is committed.
        /// </summary>
        protected override int GetRange()
        {
            // GetRange otherwise returns rangeDefault, which can be -1 or the -2 server marker.
            if (rangeNumeric != null)
            {
                return (int)rangeNumeric.Value;
            }
            return rangeDefault;
        }

        /// <summary>
        /// Enter commits the value and Escape discards it; other keys reach the editor as usual.
        /// </summary>
        void rangeNumeric_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                OpenCloseEditor(false, true);
                return;
            }
            if (e.KeyCode == Keys.Escape)
            {
                OpenCloseEditor(false, false);
                return;
            }

        }

        public bool OptionMode
        {
            get
            {
                return optionMode;
            }
            set
            {
                optionMode = value;
                // In option mode an externally used cell stops listening to item updates, since
                // prices come from SetOptionPrice.
                if (optionMode && externalUsing && item!=null)
                {
                    item.removeItemListener(this);
                }
            }
        }

        /// <summary>
        /// Stores the option prices and refreshes at once; they affect the display only while
        /// OptionMode is true.
        /// </summary>
        public void SetOptionPrice(float bid, float ask, float prevClose)
        {
            optionBid = bid;
            optionAsk = ask;
            optionPrevClose = prevClose;
            UpdateData();
        }

        /// <summary>
        /// Zeroes both option prices and raises the one-shot flag, so the next update shows dashes;
        /// the previous close is kept.
        /// </summary>
        public void SetOptionInfo()
        {
            optionBid = 0;
            optionAsk = 0;
            optionInfo = true;
            UpdateData();
        }

        /// <summary>
        /// The keys here must match those read in SetFonts, which indexes every key and throws if
        /// one is missing.
        /// </summary>
        public override Dictionary<string, Font> GetFonts()
        {
            // Keys do not match field names: "price" holds bigPrice, "bigPrice" holds smallFont
            // and "third" holds sell. SetFonts uses the same mapping.
            Dictionary<string, Font> res = new Dictionary<string, System.Drawing.Font>(10);
            res.Add("header", header);
            res.Add("opt", price);
            res.Add("button", third);
            res.Add("price", bigPrice);
            res.Add("bigPrice", smallFont);
            res.Add("third", sell);
            res.Add("closeBig", closeBig);
            res.Add("close", close);
            res.Add("range", defaultRangeFont);
            return res;
        }

        /// <summary>
        /// The fonts are stored as given and not refitted, and no redraw is scheduled. The next
        /// SetResourcesSizes, from a resize, comment or symbol change, refits and replaces all
        /// nine.
        /// </summary>
        public override void SetFonts(Dictionary<string, Font> fonts)
        {
            if (fonts == null) return;
            header = fonts["header"];
            price = fonts["opt"];
            third = fonts["button"];
            bigPrice = fonts["price"];
            smallFont = fonts["bigPrice"];
            sell = fonts["third"];
            closeBig = fonts["closeBig"];
            close = fonts["close"];
            defaultRangeFont = fonts["range"];
        }

        public bool LocalShowDirectBidAskOrder
        {
            get
            {
                return localShowDirectBidAskOrder;
            }
            set
            {
                // The button captions are swapped only on a real change, so setting the same value
                // twice does not swap them back.
                if (localShowDirectBidAskOrder != value)
                {
                    string temp = buyStr;
                    buyStr = sellStr;
                    sellStr = temp;
                    localShowDirectBidAskOrder = value;
                }
            }
        }

        /// <summary>
        /// Adds this cell's settings to the base list. Values come from the statics, with colours
        /// as ARGB integers that callBack turns back into colours with Color.FromArgb.
        /// </summary>
        public override ArrayList Properties
        {
            get
            {
                ArrayList arList = base.Properties;

                // The hidden ID lets callBack and DemoSetProperty ignore lists built for other
                // plugins.
                arList.Add(new DynProperty("PluginID", PluginID, DynProperty.STRING, "hidden"));

                arList.Add(new DynProperty("cellscin.ShowTradingMode", ShowTradingMode, DynProperty.BOOLEAN,
                                                                   "General"));
                arList.Add(new DynProperty("cellscin.ShowRange", ShowRange, DynProperty.BOOLEAN,
                                                                    "General"));
                arList.Add(new DynProperty("cellscin.ShowChart", ShowChart, DynProperty.BOOLEAN,
                                                                    "General"));
                arList.Add(new DynProperty("cellscin.ShowArrows", ShowArrows, DynProperty.BOOLEAN,
                                                                    "General"));

                // The radio property offers two labelled choices, while its stored value is the
                // bool read back in callBack.
                arList.Add(new DynProperty("cellscin.ShowDirectBidAskOrder", ShowDirectBidAskOrder, DynProperty.RADIO_BUTTON,
                                                                "General", new object[] { "Sell/Buy", "Buy/Sell" }));

                arList.Add(new DynProperty("cellscin.backGroundColor", BackGroundColor.ToArgb(), DynProperty.COLOR,
                                           "General"));
                arList.Add(new DynProperty("cellscin.backGroundActiveColor", BackGroundActiveColor.ToArgb(), DynProperty.COLOR,
                                           "General"));
                arList.Add(new DynProperty("cellscin.buyCellColor", BuyCellColor.ToArgb(), DynProperty.COLOR,
                                           "General"));
                arList.Add(new DynProperty("cellscin.sellCellColor", SellCellColor.ToArgb(), DynProperty.COLOR,
                                           "General"));
                arList.Add(new DynProperty("cellscin.lockCellColor", LockCellColor.ToArgb(), DynProperty.COLOR,
                                           "General"));
                arList.Add(new DynProperty("cellscin.buyCellGradientColor", BuyCellGradientToColor.ToArgb(), DynProperty.COLOR,
                                           "General"));
                arList.Add(new DynProperty("cellscin.sellCellGradientColor", SellCellGradientToColor.ToArgb(), DynProperty.COLOR,
                                           "General"));
                arList.Add(new DynProperty("cellscin.lockCellGradientColor", LockCellGradientToColor.ToArgb(), DynProperty.COLOR,
                                           "General"));
                return arList;
            }
        }

        /// <summary>
        /// Copies the shared settings into this cell and rebuilds its brushes, then schedules a
        /// redraw.
        /// </summary>
        public override void ApplyProperties()
        {
            base.ApplyProperties();
            localShowTradingMode = ShowTradingMode;
            localShowRange = ShowRange;
            localShowChart = ShowChart;
            localShowArrows = ShowArrows;
            // Assigned through the property so a changed order swaps the button captions.
            LocalShowDirectBidAskOrder = ShowDirectBidAskOrder;
            localBackGroundColor = BackGroundColor;
            localBackGroundActiveColor = BackGroundActiveColor;

            // A hidden or disallowed range is stored as -2, the server marker.
            if (!localShowRange || !IsRangeAllowed())
            {
                rangeDefault = -2;
                localShowRangeFlag = false;
            }
            else
            {
                // A shown, allowed range takes its default from GetDefaultRange again, so any
                // value set in the editor is replaced.
                rangeDefault = GetDefaultRange();
                range = rangeDefault;
                localShowRangeFlag = true;
            }

            // The solid brushes pick up the current shared colours here.
            buyArrowSolidBrush = new SolidBrush(BuyCellColor);
            sellArrowSolidBrush = new SolidBrush(SellCellColor);
            selectionArrowSolidBrush = new SolidBrush(LockCellColor);
            // Brushes use the fixed 170x25 design gradient until the next SetResourcesSizes
            // rebuilds them at the actual size.
            buyCellGradientBrush = new LinearGradientBrush(new Rectangle(0, 0, 170, 25), BuyCellGradientToColor, BuyCellColor, LinearGradientMode.Vertical);
            sellCellGradientBrush = new LinearGradientBrush(new Rectangle(0, 0, 170, 25), SellCellGradientToColor, SellCellColor, LinearGradientMode.Vertical);
            lockCellGradientBrush = new LinearGradientBrush(new Rectangle(0, 0, 170, 25), LockCellGradientToColor, LockCellColor, LinearGradientMode.Vertical);
            // These brushes read the arrow colour statics, which callBack never changes.
            arrowPriceUp = new SolidBrush(arrowPriceUpColor);
            arrowPriceDown = new SolidBrush(arrowPriceDownColor);
            arrowPriceEqual = new SolidBrush(arrowPriceEqualColor);
            doReDraw = true;
            Invalidate();
        }

        /// <summary>
        /// Writes the shared statics, which affects every cell, then runs the base callback and
        /// ApplyProperties for this cell only; other cells show the change only when their own
        /// ApplyProperties runs.
        /// </summary>
        public override void callBack(ArrayList properties)
        {
            try
            {
                DynProperty prop = DynProperty.getPropertyByName(properties, "PluginID");

                // Settings carrying another plugin's ID are ignored so they do not overwrite this
                // cell's statics.
                if (prop != null && prop.Value.ToString() != PluginID)
                {
                    // Logs a message and stops without changing any setting.
                    Utils.log("InformerCellScin::callback::Попытка применить настройки другого плагина::", new object[]{});
                    return;
                }
                prop = DynProperty.getPropertyByName(properties, "cellscin.ShowTradingMode");
                // Each cast unboxes the property value. A missing key is skipped, but a value of
                // the wrong type throws, leaving the earlier assignments in place while the base
                // callback and ApplyProperties are skipped.
                if (prop != null) ShowTradingMode = (bool)prop.Value;
                prop = DynProperty.getPropertyByName(properties, "cellscin.ShowRange");
                if (prop != null) ShowRange = (bool)prop.Value;
                prop = DynProperty.getPropertyByName(properties, "cellscin.ShowChart");
                if (prop != null) ShowChart = (bool)prop.Value;
                prop = DynProperty.getPropertyByName(properties, "cellscin.ShowArrows");
                if (prop != null) ShowArrows = (bool)prop.Value;
                prop = DynProperty.getPropertyByName(properties, "cellscin.ShowDirectBidAskOrder");
                if (prop != null) ShowDirectBidAskOrder = (bool)prop.Value;
                prop = DynProperty.getPropertyByName(properties, "cellscin.backGroundColor");
                if (prop != null) BackGroundColor = Color.FromArgb((int)prop.Value);
                prop = DynProperty.getPropertyByName(properties, "cellscin.backGroundActiveColor");
                if (prop != null) BackGroundActiveColor = Color.FromArgb((int)prop.Value);
                prop = DynProperty.getPropertyByName(properties, "cellscin.buyCellColor");
                if (prop != null) BuyCellColor = Color.FromArgb((int)prop.Value);
                prop = DynProperty.getPropertyByName(properties, "cellscin.sellCellColor");
                if (prop != null) SellCellColor = Color.FromArgb((int)prop.Value);
                prop = DynProperty.getPropertyByName(properties, "cellscin.lockCellColor");
                if (prop != null) LockCellColor = Color.FromArgb((int)prop.Value);
                prop = DynProperty.getPropertyByName(properties, "cellscin.buyCellGradientColor");
                if (prop != null) BuyCellGradientToColor = Color.FromArgb((int)prop.Value);
                prop = DynProperty.getPropertyByName(properties, "cellscin.sellCellGradientColor");
                if (prop != null) SellCellGradientToColor = Color.FromArgb((int)prop.Value);
                prop = DynProperty.getPropertyByName(properties, "cellscin.lockCellGradientColor");
                if (prop != null) LockCellGradientToColor = Color.FromArgb((int)prop.Value);

                base.callBack(properties);
                ApplyProperties();
            }
            catch (Exception ex)
            {
                // Logs the exception message; settings already assigned keep their new values.
                Utils.log("InformerCellScin::callback::Ошибка при применении настроек::" + ex.Message, new object[] {});
            }

        }

        /// <summary>
        /// Applies settings to this cell's local fields and brushes only, leaving the shared
        /// statics untouched, for preview.
        /// </summary>
        public override void DemoSetProperty(ArrayList properties)
        {
            try
            {
                DynProperty prop = DynProperty.getPropertyByName(properties, "PluginID");
                if (prop != null && prop.Value.ToString() != PluginID)
                {
                    Utils.log("InformerCellScin::callback::Попытка применить настройки другого плагина::", new object[] { });
                    return;
                }

                prop = DynProperty.getPropertyByName(properties, "cellscin.ShowTradingMode");
                // These assignments change only this cell's copies, so the shared switches stay as
                // they were.
                if (prop != null) localShowTradingMode = (bool)prop.Value;
                prop = DynProperty.getPropertyByName(properties, "cellscin.ShowRange");
                if (prop != null) localShowRange = (bool)prop.Value;
                prop = DynProperty.getPropertyByName(properties, "cellscin.ShowChart");
                if (prop != null) localShowChart = (bool)prop.Value;
                prop = DynProperty.getPropertyByName(properties, "cellscin.ShowArrows");
                if (prop != null) localShowArrows = (bool)prop.Value;
                prop = DynProperty.getPropertyByName(properties, "cellscin.ShowDirectBidAskOrder");
                if (prop != null) LocalShowDirectBidAskOrder = (bool)prop.Value;
                prop = DynProperty.getPropertyByName(properties, "cellscin.showBestBidAsk");
                // The best bid/ask switch is read only here, from a key that Properties does not
                // add.
                if (prop != null) FLocalShowBestBidAsk = (bool)prop.Value;

                // The range state is decided in the same way as in ApplyProperties, but from the
                // local switch.
                if (!localShowRange || !IsRangeAllowed())
                {
                    rangeDefault = -2;
                    localShowRangeFlag = false;
                }
                else
                {
                    rangeDefault = GetDefaultRange();
                    range = rangeDefault;
                    localShowRangeFlag = true;
                }

                // The local colours start from the statics, so keys missing from the list keep the
                // current shared colours.
                Color LockCellColorLocal = LockCellColor;
                Color BuyCellColorLocal = BuyCellColor;
                Color SellCellColorLocal = SellCellColor;
                Color LockCellGradientToColorLocal = LockCellGradientToColor;
                Color BuyCellGradientToColorLocal = BuyCellGradientToColor;
                Color SellCellGradientToColorLocal = SellCellGradientToColor;
                Color arrowPriceUpColorLocal = arrowPriceUpColor;
                Color arrowPriceDownColorLocal = arrowPriceDownColor;
                Color arrowPriceEqualColorLocal = arrowPriceEqualColor;

                prop = DynProperty.getPropertyByName(properties, "cellscin.backGroundColor");
                if (prop != null) localBackGroundColor = Color.FromArgb((int)prop.Value);
                prop = DynProperty.getPropertyByName(properties, "cellscin.backGroundActiveColor");
                if (prop != null) localBackGroundActiveColor = Color.FromArgb((int)prop.Value);
                // The arrow colour keys are read only here; they change this cell's direction
                // brushes and nothing else.
                prop = DynProperty.getPropertyByName(properties, "cellscin.arrowPriceUpColor");
                if (prop != null) arrowPriceUpColorLocal = Color.FromArgb((int)prop.Value);
                prop = DynProperty.getPropertyByName(properties, "cellscin.arrowPriceDownColor");
                if (prop != null) arrowPriceDownColorLocal = Color.FromArgb((int)prop.Value);
                prop = DynProperty.getPropertyByName(properties, "cellscin.arrowPriceEqualColor");
                if (prop != null) arrowPriceEqualColorLocal = Color.FromArgb((int)prop.Value);
                prop = DynProperty.getPropertyByName(properties, "cellscin.buyCellColor");
                if (prop != null) BuyCellColorLocal = Color.FromArgb((int)prop.Value);
                prop = DynProperty.getPropertyByName(properties, "cellscin.sellCellColor");
                if (prop != null) SellCellColorLocal = Color.FromArgb((int)prop.Value);
                prop = DynProperty.getPropertyByName(properties, "cellscin.lockCellColor");
                if (prop != null) LockCellColorLocal = Color.FromArgb((int)prop.Value);
                prop = DynProperty.getPropertyByName(properties, "cellscin.buyCellGradientColor");
                if (prop != null) BuyCellGradientToColorLocal = Color.FromArgb((int)prop.Value);
                prop = DynProperty.getPropertyByName(properties, "cellscin.sellCellGradientColor");
                if (prop != null) SellCellGradientToColorLocal = Color.FromArgb((int)prop.Value);
                prop = DynProperty.getPropertyByName(properties, "cellscin.lockCellGradientColor");
                if (prop != null) LockCellGradientToColorLocal = Color.FromArgb((int)prop.Value);

                buyArrowSolidBrush = new SolidBrush(BuyCellColorLocal);
                sellArrowSolidBrush = new SolidBrush(SellCellColorLocal);
                selectionArrowSolidBrush = new SolidBrush(LockCellColorLocal);
                // The gradients use the 170x25 design rectangle until the next SetResourcesSizes
                // rebuilds them from the statics, so a later resize restores the shared colours.
                buyCellGradientBrush = new LinearGradientBrush(new Rectangle(0, 0, 170, 25), BuyCellGradientToColorLocal, BuyCellColorLocal, LinearGradientMode.Vertical);
                sellCellGradientBrush = new LinearGradientBrush(new Rectangle(0, 0, 170, 25), SellCellGradientToColorLocal, SellCellColorLocal, LinearGradientMode.Vertical);
                lockCellGradientBrush = new LinearGradientBrush(new Rectangle(0, 0, 170, 25), LockCellGradientToColorLocal, LockCellColorLocal, LinearGradientMode.Vertical);
                arrowPriceUp = new SolidBrush(arrowPriceUpColorLocal);
                arrowPriceDown = new SolidBrush(arrowPriceDownColorLocal);
                arrowPriceEqual = new SolidBrush(arrowPriceEqualColorLocal);

                // The base class applies its own settings after this class's.
                base.DemoSetProperty(properties);
            }
            catch (Exception ex)
            {
                // Logs the exception message; assignments made before the failure remain.
                Utils.log("InformerCellScin::{::Ошибка при применении настроек::" + ex.Message, new object[] { });
            }
            // The redraw is scheduled outside the try, so it happens even after a failure or an
            // early return for another plugin's list.
            doReDraw = true;
            Invalidate();
        }
    }
}
