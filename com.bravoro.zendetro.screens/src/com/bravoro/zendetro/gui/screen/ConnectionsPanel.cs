/*
 * Draws a horizontal strip of connection tiles, each with a logo and a name, with one tile
 * highlighted as the selection. The strip scrolls with arrow buttons, repeating while held, or by
 * dragging with the left mouse button. OnPaint recomputes every tile rectangle on each repaint and
 * stores it in rList, which mouse hit-testing then uses. It also stores the strip's right edge in
 * widthList, which sets the scroll limits. leftPosition holds the scroll offset, kept at zero or
 * below, and every move goes through Refresh. Assigning SelectedConnection notifies the
 * SelectedConnectionInfoChanged subscribers.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.ComponentModel;

namespace com.bravoro.zendetro.gui.screen
{
	public class ConnectionsPanel : UserControl
	{
        private StringFormat sf;
		/// <summary>
		/// Added to the tile height: each tile is 32 + 29 = 61 pixels tall.
		/// </summary>
		private int space = 32;
        private ConnectionInfo selected;
        /// <summary>
        /// Repeats a scroll step every 100 ms while an arrow is held down.
        /// </summary>
        private Timer tm = new Timer();

        public List<ConnectionInfo> Connections = new List<ConnectionInfo>();
        public Bitmap arrowLeft;
        public Bitmap arrowRight;
        public Bitmap arrowLeftDisable;
        public Bitmap arrowRightDisable;
        public Bitmap leftSide;
        public Bitmap centerSide;
        public Bitmap rightSide;
        /// <summary>
        /// Tile rectangle per connection. New entries are Empty until the next paint, so hit tests
        /// miss them until then.
        /// </summary>
        Dictionary<ConnectionInfo, Rectangle> rList = new Dictionary<ConnectionInfo, Rectangle>();

        Rectangle rLeft = new Rectangle();
        Rectangle rRight = new Rectangle();
        /// <summary>
        /// Client x of the last tile's right edge after the latest paint. It includes the 23-pixel
        /// start and the scroll offset, so it is not a pure width.
        /// </summary>
        int widthList = 0;
        /// <summary>
        /// Shift applied to every tile. It is 0 when unscrolled and negative when tiles are moved
        /// left.
        /// </summary>
        int leftPosition = 0;

        /// <summary>
        /// True makes a timer step call moveLeft, false makes it call moveRight.
        /// </summary>
        private bool _scroll = true;
        /// <summary>
        /// Last mouse location, used to compute the drag delta.
        /// </summary>
        Point prevPosition = Point.Empty;
        /// <summary>
        /// When set, the next paint scrolls the selected tile into view and clears the flag.
        /// </summary>
        public bool scrolled = false;

        private AddConnectionInfoHandler saCallback;
        private IContainer components;
        private Label borderLabel;

        /// <summary>
        /// The setter notifies subscribers even when the value does not change. OnMouseDown assigns
        /// only a different connection.
        /// </summary>
        public ConnectionInfo SelectedConnection
        {
            get
            {
                return selected;
            }
            set
            {
                selected = value;
                if (saCallback != null)
                    saCallback(selected);
            }
        }

        public ConnectionsPanel()
		{
            this.DoubleBuffered = true;
            sf = new StringFormat();
            sf.LineAlignment = StringAlignment.Center;
            sf.Alignment = StringAlignment.Center;
            sf.FormatFlags = StringFormatFlags.NoWrap;

            tm = new Timer();
            tm.Interval = 100;
            tm.Tick += new EventHandler(tm_Tick);

            InitializeComponent();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
        }

        /// <summary>
        /// The first connection added becomes selected, which raises the change event.
        /// </summary>
        public void AddConnectionInfo(ConnectionInfo connection)
        {
            Connections.Add(connection);
            if (SelectedConnection == null)
                SelectedConnection = connection;
            rList[connection] = Rectangle.Empty;
            Refresh();
        }

        /// <summary>
        /// Steps 20 pixels back toward the start and clamps at 0. Example: -30 becomes -10, then 0,
        /// then it stops.
        /// </summary>
        private void moveRight()
        {
            if (leftPosition < 0)
            {
                leftPosition += 20;
                if (leftPosition > 0)
                    leftPosition = 0;
                Refresh();
            }
        }
        /// <summary>
        /// Steps only while the strip's right edge is past the right arrow zone, which is the
        /// client width minus 20. Example: width 400 and edge 390 step once; after the repaint the
        /// edge is 370 and stepping stops.
        /// </summary>
        private void moveLeft()
        {
            if (widthList > this.ClientRectangle.Width - 20)
            {
                leftPosition -= 20;
                Refresh();
            }
        }

        private void tm_Tick(object sender, EventArgs e)
        {
            if (_scroll)
                moveLeft();
            else
                moveRight();
        }
        /// <summary>
        /// Starting performs one step at once, so a single click still scrolls, and then leaves the
        /// timer running. Stopping just disables it.
        /// </summary>
        private void start_tm(bool flag, bool scroll)
        {
            _scroll = scroll;
            if (flag) 
                tm_Tick(null, null);
            tm.Enabled = flag;
        }

        /// <summary>
        /// Applies a drag delta and clamps the offset at 0. If the strip already fits inside the
        /// client width minus 20 while scrolled, the gap is added back so the tiles shift right.
        /// </summary>
        private void moveY(int offset)
        {
            if (offset == 0) return;
            int left = leftPosition;
            left += offset;
            if (left > 0)
                left = 0;
            if (widthList <= this.ClientRectangle.Width - 20 && leftPosition < 0)
                left += this.ClientRectangle.Width - widthList - 20;
            if (left != leftPosition)
            {
                leftPosition = left;
                Refresh();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
		{
            // Tiles start 23 pixels in, past the left arrow area, and then the auto-scroll and
            // strip offsets are applied.
            int left = 23 + AutoScrollPosition.X + leftPosition;
            int width = 0;
            int cWidth = ClientRectangle.Width;
            Rectangle r = Rectangle.Empty;

            for (int i = 0; i < Connections.Count; i++)
            {   
                // A tile is as wide as its name plus 10 pixels, and at least 46 pixels.
                width = (int)e.Graphics.MeasureString(Connections[i].Name, Font).Width + 10;
                if (width < 46)
                    width = 46;

                r = rList[Connections[i]];
                r.X = left;
                r.Y = 4;
                r.Width = width;
                r.Height = space + 29;
                rList[Connections[i]] = r;

                // The selected tile's background is the center image repeated every 3 pixels,
                // capped by the left and right edge images.
                if (selected == Connections[i])
                {
                    for (int offset = r.X + 3; offset < r.X + r.Width - 3; offset += 3)
                        e.Graphics.DrawImageUnscaled(centerSide, offset, 3);
                    e.Graphics.DrawImageUnscaled(leftSide, r.X, 3);
                    e.Graphics.DrawImageUnscaled(rightSide, r.X + r.Width - 3, 3);
                }

                // Puts the logo's left edge 16 pixels left of the tile's center.
                int tmp = r.X + r.Width / 2 - 16;
                if (Connections[i].Logo != null)
                    e.Graphics.DrawImage(Connections[i].Logo, tmp, r.Y + 5);

                // The name is drawn bottom-aligned 5 pixels above the tile's bottom. The stored
                // rectangle already holds the full height.
                r.Height -= 5;
                sf.LineAlignment = StringAlignment.Far;
                e.Graphics.DrawString(Connections[i].Name, Font, Brushes.Black, r, sf);
                r.Height += 5;
                left += width;
            }

            widthList = left;
            // Follows the last tile's right edge. With no connections, r is Empty and the label
            // moves to 0.
            borderLabel.Left = r.Right;
            if (arrowLeft != null)
            {
                // The arrow areas are painted white over any tiles beneath them. The left arrow is
                // enabled once scrolled, and the right one while the strip runs past the client
                // width.
                e.Graphics.FillRectangle(new SolidBrush(Color.White), 0, 0, 18, 65);
                if (leftPosition < 0)
                    e.Graphics.DrawImage(arrowLeft, 3, 3);
                else
                    e.Graphics.DrawImage(arrowLeftDisable, 3, 3);
                // Hit areas are set only when the arrow bitmaps are assigned. Otherwise they stay
                // empty and clicks there reach the tiles.
                rLeft.X = 3;
                rLeft.Y = 3;
                rLeft.Width = 15;
                rLeft.Height = 55;
            }

            if (arrowRight != null)
            {
                e.Graphics.FillRectangle(new SolidBrush(Color.White), cWidth - 20, 0, 22, 65);
                if (widthList > cWidth)
                    e.Graphics.DrawImage(arrowRight, cWidth - 20, 3);
                else
                    e.Graphics.DrawImage(arrowRightDisable, cWidth - 20, 3);
                rRight.X = cWidth - 20;
                rRight.Y = 3;
                rRight.Width = 15;
                rRight.Height = 55;
            }

            if (scrolled) ScrollToSelected(e);
			base.OnPaint(e);
		}

        /// <summary>
        /// Returns the first stored rectangle that contains the point, or null.
        /// </summary>
        private ConnectionInfo GetConnectionInfoAtPoint(Point location)
        {
            foreach (KeyValuePair<ConnectionInfo, Rectangle> pair in rList)
            {
                if (pair.Value.Contains(location))
                {
                    return pair.Key;
                }
            }
            return null;
        }

        /// <summary>
        /// Needs a selected connection that has already been painted. Example: a selected tile at x
        /// 220 lowers the offset by 200 so the tile starts at x 20. The repaints recompute
        /// widthList before moveY(1) applies its clamping and fit correction.
        /// </summary>
        public void ScrollToSelected(PaintEventArgs e)
        {
            scrolled = false;
            leftPosition -= rList[selected].X - 20;
            OnPaint(e);
            moveY(1);
            OnPaint(e);
            Invalidate();
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            Refresh();
        }

        /// <summary>
        /// The cursor shows a hand over non-selected tiles and over usable arrows. Leaving the
        /// arrows stops the repeat timer. Dragging with the left button scrolls by the mouse delta,
        /// but a leftward drag is ignored when the strip is narrower than the client width minus
        /// 20.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            ConnectionInfo item = GetConnectionInfoAtPoint(e.Location);
            if (item != selected)
            {
                if (item != null)
                    Cursor = Cursors.Hand;
                else
                    Cursor = Cursors.Default;
            }

            if (rLeft.Contains(e.Location))
            {
                if (widthList > ClientRectangle.Width)
                    Cursor = Cursors.Hand;
                else
                    Cursor = Cursors.Default;
            }
            else if (rRight.Contains(e.Location))
            {
                if (leftPosition < 0)
                    Cursor = Cursors.Hand;
                else
                    Cursor = Cursors.Default;
            }
            else
            {
                start_tm(false, false);
                if (item == null)
                    Cursor = Cursors.Default;
            }

            // An Empty previous position means no earlier move was recorded, so no delta is
            // applied.
            if (e.Button == MouseButtons.Left && prevPosition != Point.Empty)
            {
                int offset = e.Location.X - prevPosition.X;
                if (widthList >= ClientRectangle.Width - 20 || offset >= 0) 
                    moveY(offset);
            }

            prevPosition = e.Location;
        }

        /// <summary>
        /// The arrows take priority over tiles. The left arrow steps toward the start, and the
        /// right arrow reveals later tiles. A tile click selects it only if it is different from
        /// the current selection.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
		{
            base.OnMouseDown(e);

            if (rLeft.Contains(e.Location))
            {
                start_tm(true, false);
                return;
            }
            else if (rRight.Contains(e.Location))
            {
                start_tm(true, true);
                return;
            }

            ConnectionInfo item = GetConnectionInfoAtPoint(e.Location);
            if (item == null) return;

            if (item != SelectedConnection)
            {
                SelectedConnection = item;
                Refresh();
            }
		}

        /// <summary>
        /// Releasing any button ends arrow repetition.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            start_tm(false, false);
        }

        protected override void OnScroll(ScrollEventArgs se)
        {
            base.OnScroll(se);
            Refresh();
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
        }

        /// <summary>
        /// Subscribers are stored in saCallback, which the SelectedConnection setter calls.
        /// </summary>
        public event AddConnectionInfoHandler SelectedConnectionInfoChanged
        {
            add
            {
                saCallback += value;
            }
            remove
            {
                saCallback -= value;
            }
        }

        #region Component Designer generated code
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.borderLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // borderLabel
            // 
            this.borderLabel.AutoSize = true;
            this.borderLabel.Location = new System.Drawing.Point(583, 0);
            this.borderLabel.Name = "borderLabel";
            this.borderLabel.Size = new System.Drawing.Size(0, 13);
            this.borderLabel.TabIndex = 0;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            // 
            // ConnectionsPanel
            // 
            this.Controls.Add(this.borderLabel);
            this.Name = "ConnectionsPanel";
            this.Size = new System.Drawing.Size(446, 143);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
