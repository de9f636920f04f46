/*
 * Draws a single order as a fixed 170×130 tile and turns clicks on the areas drawn on it into
 * named actions. UpdateData copies column labels from the ITableItem into string fields and sets
 * needsRedraw. OnPaint then calls DrawToImageBack once and copies backBuffer to the screen, so
 * several updates between paints cost a single redraw. Mouse handlers hit-test the pointer against
 * static rectangles: OnMouseDown passes an action name to RunAction, while OnMouseMove and
 * OnMouseLeave store mousePosition and redraw at once. Fonts, brushes, pens, rectangles and
 * captions are static and shared by every instance.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.gui.element
{
    internal partial class OrderCell : Cell
    {
        /// <summary>
        /// Off-screen image the same size as the control. OnPaint copies it unscaled, so it must
        /// cover the full 170×130 area, because OnPaintBackground paints nothing beneath it.
        /// </summary>
        private System.Drawing.Bitmap backBuffer;
        private StringFormat centerFormat = new StringFormat();
        private int rowHeight = 25;
        private string symbol = Utils.defaultSymbol;
        private string currentPriceLabel = "";
        private string takeProfitLabel = "";
        private string stopLossLabel = "";
        private string column16Label = "";
        private string sideLabel = "SELL";
        private bool sltpAllowed; //permission for the SL / TP functions
        private bool hasTakeProfit;
        private bool hasStopLoss;
        private string column9Label = "";
        private string priceLabel = "";
        private string column4Label = "";
        private string column5Label = "";
        private string priceDifference = "";
        /// <summary>
        /// Captions shared by all instances. They are filled on the first construction, while
        /// modifyText is still null, and reused after that.
        /// </summary>
        private static string modifyText;
        private static string cancelText;
        private static string quantityText;
        private static string priceText;
        private static string currentPriceText;

        private static System.Drawing.Pen grayPen = new Pen(Color.DimGray);
        private static System.Drawing.Pen lightRedPen = new Pen(Color.FromArgb(255, 100, 100));
        private static System.Drawing.Pen thickRedPen = new Pen(Color.Red, 2f);
        private static System.Drawing.SolidBrush lightGreenBrush = new SolidBrush(Color.LightGreen);
        private static System.Drawing.SolidBrush blackBrush = new SolidBrush(Color.Black);
        private static System.Drawing.SolidBrush softGreenBrush = new SolidBrush(Color.FromArgb(110, 225, 110));
        private static System.Drawing.SolidBrush softRedBrush = new SolidBrush(Color.FromArgb(255, 70, 70));
        private static System.Drawing.SolidBrush darkGrayBrush = new SolidBrush(Color.DarkGray);
        private static System.Drawing.SolidBrush greenBrush = new SolidBrush(Color.Green);
        private static System.Drawing.SolidBrush deepGreenBrush = new SolidBrush(Color.FromArgb(32, 60, 32));
        private static System.Drawing.SolidBrush charcoalBrush = new SolidBrush(Color.FromArgb(64, 64, 64));
        private static System.Drawing.SolidBrush darkGreenBrush = new SolidBrush(Color.DarkGreen);
        private static System.Drawing.SolidBrush deepRedBrush = new SolidBrush(Color.FromArgb(225, 20, 20));
        private static System.Drawing.SolidBrush translucentGreenBrush = new SolidBrush(Color.FromArgb(180, 110, 234, 110));
        private static System.Drawing.SolidBrush translucentRedBrush = new SolidBrush(Color.FromArgb(180, 255, 100, 100));
        private static System.Drawing.SolidBrush lightRedBrush = new SolidBrush(Color.FromArgb(255, 100, 100));
        private static System.Drawing.SolidBrush dimGrayBrush = new SolidBrush(Color.DimGray);
        private static System.Drawing.Font headerFont = new Font(FontFamily.GenericSansSerif, 12f, FontStyle.Bold, GraphicsUnit.Pixel);
        private static System.Drawing.Font titleFont = new Font(FontFamily.GenericSansSerif, 12f, FontStyle.Bold, GraphicsUnit.Pixel);
        private static System.Drawing.Font smallFont = new Font("Arial", 9, FontStyle.Regular, GraphicsUnit.Pixel);
        private static System.Drawing.Font normalFont = new Font("Arial", 10, FontStyle.Regular, GraphicsUnit.Pixel);
        private static System.Drawing.Font smallUnderlineFont = new Font("Arial", 9, FontStyle.Underline, GraphicsUnit.Pixel);
        private static System.Drawing.Font valueFont = new Font("Arial", 10, FontStyle.Regular, GraphicsUnit.Pixel);
        private static System.Drawing.Font positionFont = new Font("Arial", 11, FontStyle.Bold, GraphicsUnit.Pixel);
        private static System.Drawing.Font quantityFont = new Font("Arial", 9, FontStyle.Regular, GraphicsUnit.Pixel);
        private static System.Drawing.Font lastPriceFont = new Font("Arial", 18, FontStyle.Bold, GraphicsUnit.Pixel);
        private int fieldSpacing = 30;

        #region "Layout and tools"

        /// <summary>
        /// Hit and drawing areas in control coordinates, shared by every cell.
        /// </summary>
        private static Rectangle topRightButtonRect = new Rectangle(140, 0, 29, 25);
        private static Rectangle takeProfitCheckRect = new Rectangle(55, 35, 10, 10);
        private static Rectangle stopLossCheckRect = new Rectangle(55, 82, 10, 10);
        private static Rectangle takeProfitCheckArea = new Rectangle(52, 32, 15, 15);
        private static Rectangle stopLossCheckArea = new Rectangle(52, 79, 15, 15);
        private static Rectangle modifyButtonRect = new Rectangle(0, 113, 56, 16);
        private static Rectangle modifyButtonArea = new Rectangle(0, 105, 56, 25);
        private static Rectangle cancelButtonRect = new Rectangle(115, 113, 54, 16);
        private static Rectangle cancelButtonArea = new Rectangle(115, 105, 54, 25);
        private static Rectangle takeProfitButtonRect = new Rectangle(1, 35, 53, 13);
        private static Rectangle stopLossButtonRect = new Rectangle(1, 82, 50, 13);

        /// <summary>
        /// Header gradients span the 170×25 header strip and bar gradients a 99×13 strip. The brush
        /// coordinates are fixed, so filling an area outside them tiles the gradient instead of
        /// stretching it.
        /// </summary>
        private static LinearGradientBrush buyHeaderBrush = new LinearGradientBrush(new Rectangle(0, 0, 170, 25), Color.FromArgb(110, 225, 110), Color.FromArgb(164, 254, 164), LinearGradientMode.Vertical);
        private static LinearGradientBrush sellHeaderBrush = new LinearGradientBrush(new Rectangle(0, 0, 170, 25), Color.FromArgb(255, 130, 130), Color.FromArgb(254, 180, 180), LinearGradientMode.Vertical);
        private static LinearGradientBrush buyBarBrush = new LinearGradientBrush(new Rectangle(0, 0, 99, 13), Color.White, Color.LimeGreen, LinearGradientMode.Horizontal);
        private static LinearGradientBrush sellBarBrush = new LinearGradientBrush(new Rectangle(0, 0, 99, 13), Color.White, Color.FromArgb(255, 102, 102), LinearGradientMode.Horizontal);
        /// <summary>
        /// Records whether the pointer was over a clickable area on the previous move, so that
        /// leaving one triggers exactly one redraw.
        /// </summary>
        bool hovering = false;
        /// <summary>
        /// Set by UpdateData and cleared by OnPaint, which defers rebuilding the image until paint
        /// time.
        /// </summary>
        private bool needsRedraw = false;
        /// <summary>
        /// (-1,-1) lies outside every rectangle here, since all of them start at non-negative
        /// coordinates, so it stands for no pointer over the cell.
        /// </summary>
        private Point mousePosition = new Point(-1, -1);
        #endregion
        
        public OrderCell(ITableItem item)
            : base(item)
        {
            allowResizing = false;
            AutoScaleMode = AutoScaleMode.None;
            BackColor = Color.White;
            int width = 170;
            int height = 130;
            Size = new Size(width, height);
            // Matches the fixed size, which GetDefaultSize also returns.
            backBuffer = new Bitmap(width, height);

            // Pre-set StringFormat
            centerFormat.LineAlignment = StringAlignment.Center;
            centerFormat.Alignment = StringAlignment.Center;

            // Together with the empty OnPaintBackground and double buffering, these styles route
            // all drawing through OnPaint.
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.ContainerControl, false);
            DoubleBuffered = true;
            UpdateStyles();
            sltpAllowed = BaseApplication.App.MultiDataCache.isAllowed("FUNCTION_SLTP", null);//filter for SL / TP

            #region "Resources"
            // The five captions are loaded under one null check, so they are set together when the
            // first cell is built.
            if (modifyText == null)
            {
                modifyText = Resources.getResource("orderCellScin.modify");
                cancelText = Resources.getResource("orderCellScin.cancel");
                quantityText = Resources.getResource("orderCellScin.quantity");
                priceText = Resources.getResource("orderCellScin.price");
                currentPriceText = Resources.getResource("orderCellScin.curPrice");                
            }

            // A zero-size rectangle contains no point, so TP/SL clicks and hover are ignored.
            // Because the rectangles are static, this shrinking affects every OrderCell, not only
            // this one.
            if ( sltpAllowed == false ) //If Not Allowed 
            {
                takeProfitButtonRect.Width = 0 ; takeProfitButtonRect.Height = 0;
                stopLossButtonRect.Width = 0; stopLossButtonRect.Height = 0;
                takeProfitCheckRect.Width = 0; takeProfitCheckRect.Height = 0;
                stopLossCheckRect.Width = 0; stopLossCheckRect.Height = 0;
            }  
            

            #endregion
            // Draws the first image directly, because needsRedraw is still false and OnPaint would
            // otherwise copy an unpainted bitmap.
            DrawToImageBack();
            Invalidate();
        }

        /// <summary>
        /// Paint only after all events processed to avoid blinking
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(PaintEventArgs e)
        {
            // Rebuilds the buffer here only once, however many UpdateData calls arrived since the
            // last paint.
            if (needsRedraw == true) //Pre-paint for updateUI
            {
                DrawToImageBack();
                needsRedraw = false;
            }
            e.Graphics.DrawImageUnscaled(backBuffer, 0, 0);
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // do nothing to avoid flicker
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Checks run in order and the first hit wins. The set buttons (x 1–53) and the delete
            // checkboxes (x 55–64) do not overlap, and delete clicks count only when a TP or SL
            // exists. Clicks outside every area go to the base handler.
            if (takeProfitButtonRect.Contains(e.Location))
            {
                RunAction("SetTP");
                return;
            }
            if (stopLossButtonRect.Contains(e.Location))
            {
                RunAction("SetSL");
                return;
            }
            if (hasTakeProfit && takeProfitCheckRect.Contains(e.Location))
            {
                RunAction("DelTP");
                return;
            }
            if (hasStopLoss && stopLossCheckRect.Contains(e.Location))
            {
                RunAction("DelSL");
                return;
            }
            if (modifyButtonRect.Contains(e.Location))
            {
                RunAction("Modify");
                return;
            }
            if (cancelButtonRect.Contains(e.Location))
            {
                RunAction("Cancel");
                return;
            }
            base.OnMouseDown(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            // Moves the stored position outside every rectangle before redrawing, so no area
            // counts as under the pointer.
            mousePosition.X = -1;
            mousePosition.Y = -1;
            DrawToImageBack();
            Invalidate();
            base.OnMouseLeave(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            mousePosition = e.Location;
            // Uses the same hit rules as OnMouseDown. While the pointer is over an area the cell
            // is redrawn on every move; otherwise it is redrawn only on the move that leaves the
            // area.
            if (modifyButtonRect.Contains(mousePosition) || cancelButtonRect.Contains(mousePosition) || takeProfitButtonRect.Contains(mousePosition) || stopLossButtonRect.Contains(mousePosition) || (hasTakeProfit && takeProfitCheckRect.Contains(mousePosition)) || (hasStopLoss && stopLossCheckRect.Contains(mousePosition)) )
            {
                hovering = true;
                Cursor = Cursors.Hand;
                DrawToImageBack();
                Invalidate();
            }
            else
            {
                if (hovering)
                {
                    hovering = false;
                    DrawToImageBack();
                    Invalidate();
                }
                // Reset on every move outside the clickable areas, whether or not a redraw
                // happened.
                Cursor = Cursors.Default;
            }
            base.OnMouseMove(e);
        }

        public override bool AllowCreateNewCells
        {
            get
            {
                return false;
            }
        }

        public override Size GetDefaultSize()
        {
            // Must match the size set in the constructor and the dimensions of backBuffer.
            return new Size(170, 130);
        }

        protected override void OnEnter(EventArgs e)
        {
            // Focus entering the control counts as selection.
            OnSelected();
            base.OnEnter(e);
        }

        private bool selected;

        public override void SetSelectedInterface(bool sel)
        {
            // Rebuilds the image at once instead of through needsRedraw, so the change shows on
            // the next paint.
            selected = sel;
            DrawToImageBack();
            Invalidate();
        }

        public override void UpdateData()
        {
            // Column 0 must not be null here, because ToString is called on it directly.
            symbol = item.getValue(0, null).ToString();
            Object tag;
            column16Label = item.getColumnLabel(16, null, out tag);
            column5Label = item.getColumnLabel(5, null, out tag);
            priceLabel = item.getColumnLabel(6, null, out tag);
            currentPriceLabel = item.getColumnLabel(8, null, out tag);
            sideLabel = item.getColumnLabel(1, null, out tag);
            // The comparison is exact and case-sensitive, so any other side label, including
            // "BUY", marks the order as a sell.
            IsBuy = sideLabel == "Buy";
            column9Label = item.getColumnLabel(9, null, out tag);
            column4Label = item.getColumnLabel(4, null, out tag);
            // Order price (column 6) minus current price (column 8), as a float. For example,
            // 1.2500 − 1.2480 = 0.0020 gets a "+" prefix. A zero difference also gets "+", because
            // only negative values skip the prefix.
            float difference = Convert.ToSingle(item.getValue(6, null)) - Convert.ToSingle(item.getValue(8, null));
            if (difference < 0f)
            {
                priceDifference = BaseApplication.App.MultiDataCache.formatPrice(symbol, difference);
            }
            else
            {
                priceDifference = "+" + BaseApplication.App.MultiDataCache.formatPrice(symbol, difference);
            }
            stopLossLabel = item.getColumnLabel(21, null, out tag);
            takeProfitLabel = item.getColumnLabel(22, null, out tag);
            // TP and SL count as set when their labels are non-empty. These flags gate the delete
            // clicks and the hover on the checkboxes.
            hasTakeProfit = !string.IsNullOrEmpty(takeProfitLabel);
            hasStopLoss = !string.IsNullOrEmpty(stopLossLabel);
            // Marks the cell for rebuilding. The drawing itself is deferred to OnPaint.
            needsRedraw = true;
            Invalidate();
        }

        public override Cell Copy(ITableItem item)
        {
            // Builds a new cell for the given item. Labels and flags start from their defaults
            // until UpdateData runs, while the static resources are shared.
            return new OrderCell(item);
        }

        /// <summary>
        /// Derived in UpdateData from the side label. It stays true until the first update.
        /// </summary>
        public bool IsBuy = true;
    }
}
