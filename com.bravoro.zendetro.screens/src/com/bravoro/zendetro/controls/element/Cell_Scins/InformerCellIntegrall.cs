/*
 * Draws a trading tile for one table item: a header with the symbol name and a close box, sell and
 * buy halves showing bid and ask split into pieces, direction arrows, and lot and range inputs at
 * the bottom. UpdateData fills the string fields from the item's columns, or in option mode from
 * SetOptionPrice, then sets needPaint. OnPaint renders through DrawToBitmap into a cached bitmap.
 * DrawBaseEntry rebuilds every rectangle, font and the bitmap from the client size and must run
 * after a resize or symbol change. Mouse handlers turn hover and clicks into highlights, Action
 * calls or a symbol lookup that EndEditMode applies.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using com.bravoro.zendetro.controls.panels;
using com.bravoro.zendetro.gui.element;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.util;
using com.bravoro.zendetro.gui.panel;


namespace com.bravoro.zendetro.controls.element.Cell_Scins
{
	public class InformerCellIntegrall: InformerCellBase, IOrderParam, IOptionCell, IExternalCell
	{

        /// <summary>
        /// Pens and brushes are static, so every tile shares one instance of each; the arrow
        /// bitmaps below are shared the same way.
        /// </summary>
        static private Pen brd = new Pen(Color.DimGray);
        static private Pen brdRed = new Pen(Color.Red, 2);
        static private SolidBrush brdArea = new SolidBrush(Color.FromArgb(233, 229, 218));
        static private SolidBrush brdPrice = new SolidBrush(Color.FromArgb(245, 237, 216));
        static private SolidBrush brdClose = new SolidBrush(Color.FromArgb(244, 246, 245));
        static private Pen brdLines = new Pen(Color.FromArgb(156, 154, 131));
        static private Pen brdCloseLines = new Pen(Color.FromArgb(253, 106, 110));
        /// <summary>
        /// One StringFormat is reused for every DrawString call in DrawToBitmap, which resets its
        /// alignment at the start of each pass.
        /// </summary>
        StringFormat sf = new StringFormat();

		/// <summary>
		/// Off-screen image that DrawToBitmap paints and OnPaint copies unscaled; DrawBaseEntry
		/// replaces it whenever the size changes.
		/// </summary>
		private Bitmap bmp;
		private string cellName = "";
		private string priceBid = "";
		private string priceAsk = "";

		/// <summary>
		/// The bid pieces returned by ParsePrice; strPrice4 to strPrice6 below hold the matching
		/// ask pieces.
		/// </summary>
		private string strPrice1 = "";
		private string strPrice2 = "";
		private string strPrice3 = "";

		private string strPrice4 = "";
		private string strPrice5 = "";
		private string strPrice6 = "";

		private string sellRate = "";
		private string buyRate = "";

		/// <summary>
		/// All five fonts start at 40 px only as a starting point; DrawBaseEntry passes each
		/// through fitFont to size it for its rectangle.
		/// </summary>
		private Font mainPriceFont = new Font( FontFamily.GenericSansSerif, 40, FontStyle.Bold, GraphicsUnit.Pixel);
		private Font secondPriceFont = new Font( FontFamily.GenericSansSerif, 40, FontStyle.Bold, GraphicsUnit.Pixel);
		private Font headerFont = new Font( FontFamily.GenericSansSerif, 40, FontStyle.Bold, GraphicsUnit.Pixel);
		private Font smallPrice = new Font( FontFamily.GenericSansSerif, 40, FontStyle.Bold, GraphicsUnit.Pixel);
		private Font otherFont = new Font( FontFamily.GenericSansSerif, 40, FontStyle.Bold, GraphicsUnit.Pixel);

		/// <summary>
		/// These rectangles and points are laid out for a 170-wide tile, and DrawBaseEntry rescales
		/// all of them from the real client size.
		/// </summary>
		private Rectangle close = new Rectangle(152, 4, 12, 12);
		private Rectangle sy = new Rectangle(0, 40, 85, 40);
		private Rectangle buy = new Rectangle(85, 40, 85, 40);
		private int b1height = 20;

		private bool isSelected = false;
		/// <summary>
		/// Last pointer position; (-1,-1) marks that the pointer has left the tile.
		/// </summary>
		private Point yP = new Point(-1,-1);
		private Rectangle p1 = new Rectangle(1,22, 85, 20);
		private Rectangle p2 = new Rectangle(85,22, 85, 20);
		private Rectangle bp1 = new Rectangle(39, 45, 43, 40);
		private Rectangle bp2 = new Rectangle(86, 45, 43, 40);
		private Rectangle r1 = new Rectangle(2, 44, 33, 20);
		private Rectangle r2 = new Rectangle(2, 58, 33, 20);
		private Rectangle r3 = new Rectangle(138, 44, 33, 20);
		private Rectangle r4 = new Rectangle(138, 58, 33, 20);
		private  Rectangle r5 = new Rectangle(70, 45, 15, 15);
		private  Rectangle r6 = new Rectangle(118, 45, 15, 15);
		private Point rtA = new Point(33, 60);
		private Point rtB = new Point(128, 60);
		static private Bitmap dirArrowsUp = null;
		static private Bitmap dirArrowsDown = null;
		/// <summary>
		/// True while a hover highlight is drawn, so leaving the hot areas or locking the tile
		/// knows a redraw is needed to clear it.
		/// </summary>
		private bool entryBoofPaint = false;
		/// <summary>
		/// Hover flags for the sell and buy areas; DrawToBitmap outlines each one in red while it
		/// is set.
		/// </summary>
		private bool sybuexact = false;
		private bool buexact = false;
		/// <summary>
		/// Change since the previous update; only the sign is used, to pick the down or up arrow,
		/// and zero draws none.
		/// </summary>
		private float dirBid = 0;
		private float dirAsk = 0;
		private Lookup comboBx;
		/// <summary>
		/// Set by UpdateData and OnResize so the next OnPaint rebuilds the bitmap before copying
		/// it.
		/// </summary>
		private bool needPaint = false;
		protected bool goingToDellCell;
		private Rectangle nameEntryBase = new Rectangle(0,0, 169,19);
		/// <summary>
		/// Top of the sell/buy band; DrawBaseEntry keeps it equal to twice b1height.
		/// </summary>
		private int sybuDelta =40;
		private float dirBidPrev;
		private float dirAskPrev;
		private bool isOptionModeOn = false;
		/// <summary>
		/// Prices pushed through SetOptionPrice, read by UpdateData only while option mode is on.
		/// </summary>
		private float bid;
		private float ask;
		private float prevClose;
		
		/// <summary>
		/// Builds the lot and optional range inputs, loads the shared arrow images once, then runs
		/// DrawBaseEntry so the layout, fonts and bitmap match the initial client size before the
		/// first paint.
		/// </summary>
		public InformerCellIntegrall(ITableItem item): base(item) {
			this.AutoScaleMode = AutoScaleMode.None;
			this.bmp = new Bitmap(this.GetDefaultSize().Width, this.GetDefaultSize().Height);
			this.allowResizing = true;

            lotsChoice.Width = 40;
            lotsChoice.Left = 30;
            lotsChoice.Top = 88;
            lotsChoice.BorderStyle = BorderStyle.FixedSingle;
            lotsChoice.Font = new Font(FontFamily.GenericSansSerif, 9, FontStyle.Regular, GraphicsUnit.Pixel);
            Controls.Add(lotsChoice);

            // Positions are set a second time once the control has been added and Height is known,
            // anchoring the lot box one pixel above the bottom edge.
            lotsChoice.Top = Height - lotsChoice.Height - 1;
            lotsChoice.Left = 16;
            lotsChoice.Width = 70;

            // The range box exists only when ranges are allowed; every later use checks
            // rangeNumeric for null.
            if (IsRangeAllowed())
            {
                rangeNumeric = new PFNumeric();
                rangeNumeric.Top = 88;
                rangeNumeric.BorderStyle = BorderStyle.FixedSingle;
                rangeNumeric.Font = new Font(FontFamily.GenericSansSerif, 9, FontStyle.Regular, GraphicsUnit.Pixel);
                rangeNumeric.Minimum = 0;
                rangeNumeric.Maximum = 10000;
                rangeNumeric.Increment = 1;
                rangeNumeric.Value = (decimal)GetDefaultRange();
                Controls.Add(rangeNumeric);
                rangeNumeric.ValueDescription = "pips";
                rangeNumeric.Top = Height - rangeNumeric.Height - 1;
                rangeNumeric.Left = lotsChoice.Right + 10;
                rangeNumeric.Width = 55;
            }
            else
            {
                rangeNumeric = null;
            }

			// Load failures are swallowed, leaving the static arrow bitmaps null; a later tile
			// retries because the null checks run in every constructor.
			this.DoubleBuffered = true;
			try {
				if (dirArrowsUp == null) {
					dirArrowsUp = Resources.getBmp("resources.main.arrowup.gif");
				}
				if (dirArrowsDown == null) {
					dirArrowsDown = Resources.getBmp("resources.main.arrowdown.gif");
				}
			} catch (System.Exception) {
			}
			this.DrawBaseEntry(this.ClientRectangle.Width, this.ClientRectangle.Height);
			this.MinimumSize = new System.Drawing.Size(100, 80);
			this.fillLots();
		} // end of constructor method
		
		/// <summary>
		/// Rebuilds the bitmap only when data or layout has changed; other repaints just copy the
		/// cached image.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e) {
			if (this.needPaint) {
				this.DrawToBitmap();
				this.needPaint = false;
			}
			e.Graphics.DrawImageUnscaled(bmp, 0, 0);
		} // end of OnPaint method
		
		/// <summary>
		/// Left empty so the background is never erased; the bitmap covers the whole client area,
		/// so erasing would only add flicker.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e) {
		} // end of OnPaint background method
		
		/// <summary>
		/// Paints the whole tile into bmp in layers: background and border, header with name and
		/// close box, the price band, then bid/ask pieces, SELL/BUY labels and rates, arrows, and
		/// finally the hover outlines and the border again on top.
		/// </summary>
		public void DrawToBitmap() {
			this.sf.Alignment = StringAlignment.Center;
			this.sf.LineAlignment = StringAlignment.Center;
			this.sf.FormatFlags =  StringFormatFlags.NoWrap;

			Rectangle r = this.ClientRectangle;
			int cWidth = r.Width;
		    	    
			Graphics g = Graphics.FromImage(bmp);
            g.Clear(Color.FromArgb(232, 234, 213));
			
			r = this.ClientRectangle;
			r.Width = r.Width-1;
			r.Height = r.Height-1;
			g.DrawRectangle(brd, r);
			// r is reused as the header strip; its Y and Height are reset below to cover the price
			// band.
			r.Height = this.b1height;

			g.DrawLine(brdLines, 0, this.b1height, cWidth, this.b1height);

			g.FillRectangle(brdArea, this.nameEntryBase);
			g.DrawString(this.cellName, this.headerFont, Brushes.Black, this.nameEntryBase, this.sf);			
			// The close box is drawn only when the tile is not used externally, matching
			// OnMouseDown, which only handles close clicks in that case.
			if (!this.externalUsing) {
				g.FillRectangle(brdClose, this.close);
				g.DrawRectangle(brdLines, this.close);
				g.DrawString("x", this.mainPriceFont, Brushes.DarkGray, this.close, this.sf);
			}
			
			r.Y = this.sybuDelta;
			r.Height = this.sybuDelta;
			g.FillRectangle(brdPrice, r);

			g.DrawLine(brdLines, 0, this.sybuDelta, cWidth, this.sybuDelta);
			g.DrawLine(brdLines, 0, this.sybuDelta*2, cWidth, this.sybuDelta*2);
			
			// Vertical divider between the sell and buy halves, running from the header line to
			// the bottom of the price band.
			g.DrawLine(brdLines, cWidth / 2, this.b1height, cWidth / 2, this.sybuDelta * 2);
			
			// prices	
			g.DrawString(this.strPrice1, this.mainPriceFont, Brushes.Black, this.p1, this.sf);
			g.DrawString(this.strPrice4, this.mainPriceFont, Brushes.Black, this.p2, this.sf);
			g.DrawString(this.strPrice2, this.secondPriceFont, Brushes.Black, this.bp1, this.sf);
			g.DrawString(this.strPrice5, this.secondPriceFont, Brushes.Black, this.bp2, this.sf);

			this.sf.Alignment = StringAlignment.Center;
            g.DrawString(this.sellStr, this.otherFont, Brushes.Black, this.r1, this.sf);
			g.DrawString(this.sellRate, this.otherFont, Brushes.Black, this.r2, this.sf);
			g.DrawString(this.buyStr, this.otherFont, Brushes.Black, this.r3, this.sf);
			g.DrawString(this.buyRate, this.otherFont, Brushes.Black, this.r4, this.sf);

			g.DrawString(this.strPrice3, this.smallPrice, Brushes.Black, this.r5, this.sf);
			g.DrawString(this.strPrice6, this.smallPrice, Brushes.Black, this.r6, this.sf);

			
			// Arrow direction comes from the sign of the change, e.g. a bid moving from 1.2345 to
			// 1.2340 gives -0.0005 and the down arrow.
			if (this.dirBid<0)
				g.DrawImageUnscaled(dirArrowsDown, this.rtA);
			else if (this.dirBid>0) {
				g.DrawImageUnscaled(dirArrowsUp, this.rtA);
			}
			
			if (this.dirAsk<0)
				g.DrawImageUnscaled(dirArrowsDown, this.rtB);
			else if (this.dirAsk>0) {
				g.DrawImageUnscaled(dirArrowsUp, this.rtB);
			}

			
			// Red outline marks the half under the pointer, as set in OnMouseMove.
			if (this.sybuexact) {
				g.DrawRectangle(brdCloseLines, this.sy);
			}
			if (this.buexact) {
				g.DrawRectangle(brdCloseLines, this.buy);
			}

			// Border is redrawn last so the price-band fill and the outlines cannot cover it.
			r = this.ClientRectangle;
			r.Width = r.Width-1;
			r.Height = r.Height-1;
			g.DrawRectangle(brd, r);
		} // end of DrawToBitmap

		public override bool AllowCreateNewCells { get { return true; } }

		/// <summary>
		/// 170 by 110 is also the first bitmap size; with it DrawBaseEntry gets xcoef 1 and ycoef
		/// 1.1, so b1height is 22 and the sell/buy band starts at 44.
		/// </summary>
		public override Size GetDefaultSize() {
			return new Size(170, 110);
		}

		public override void SetSelectedInterface(bool sel) {
			this.isSelected = sel;
			this.DrawToBitmap();
			this.Invalidate();
		} // end of SetSelectedInteface method

		/// <summary>
		/// In normal mode the name comes from column 0 and the bid/ask text from column labels 8
		/// and 10, while the arrows use the raw values of the same columns. The first update
		/// compares against 0, so any positive price shows an up arrow.
		/// </summary>
		public override void UpdateData() {
			if (!isOptionModeOn)
			{
				this.cellName = this.item.getValue(0, null).ToString();
				object d;
				this.priceBid = this.item.getColumnLabel(8, null, out d);
				this.priceAsk = this.item.getColumnLabel(10, null, out d);
				string[] arr = this.ParsePrice(this.priceBid);
				this.strPrice1 = arr[0];
				this.strPrice2 = arr[1];
				this.strPrice3 = arr[2];
				arr = this.ParsePrice(this.priceAsk);
				this.strPrice4 = arr[0];
				this.strPrice5 = arr[1];
				this.strPrice6 = arr[2];
				float tmpBid = (float)this.item.getValue(8, null);
				float tmpAsk = (float)this.item.getValue(10, null);
				this.dirBid = tmpBid-this.dirBidPrev;
				this.dirAsk = tmpAsk-this.dirAskPrev;
				this.dirBidPrev = tmpBid;
				this.dirAskPrev = tmpAsk;

				Infor iInfor = this.item as Infor;
				if (iInfor != null && iInfor.instrument != null)
				{
					// Both rate labels are filled from the same instrument field, Exp1.
					buyRate = iInfor.instrument.Exp1;
					sellRate = iInfor.instrument.Exp1;
				}
			}
			else
			{
				cellName = this.item.getValue(0, null).ToString();
				priceBid = bid.ToString("f4");
				priceAsk = ask.ToString("f4");
				string[] arr = ParsePrice(priceBid);

				strPrice1 = arr[0];
				strPrice2 = arr[1];
				strPrice3 = arr[2];
				arr = this.ParsePrice(this.priceAsk);
				strPrice4 = arr[0];
				strPrice5 = arr[1];
				strPrice6 = arr[2];
				
				float tmpBid = bid;
				float tmpAsk = ask;
				dirBid = tmpBid-this.dirBidPrev;
				dirAsk = tmpAsk-this.dirAskPrev;
				dirBidPrev = tmpBid;
				dirAskPrev = tmpAsk;
			}
			// Only flags and invalidates; OnPaint does the actual redraw.
			this.needPaint = true;
			this.Invalidate();
		}

		/// <summary>
		/// Creates the symbol lookup once over the header, lists all sorted instrument names with
		/// the current name preselected, and links selection to apply and Escape or lost focus to
		/// cancel.
		/// </summary>
		public override void BeginEditMode() {
			base.BeginEditMode();
			if (this.comboBx == null) {
                Lookup cb = new Lookup();

				cb.LookupStyle = LookupStyle.Symbols;
				cb.Left = 3;
				cb.Top = 2;
				cb.Width = this.ClientRectangle.Width-6;
				cb.AddItemsWithClear(BaseApplication.App.MultiDataCache.getSortedInstrumNames(), false, this.cellName != null ? this.cellName.ToString() : null);
				cb.SelectedItemsChange += this.OnSymbolSelected;
				cb.Combo.EscapePress += this.OnLookupEscape;
				this.Controls.Add(cb);
				this.comboBx = cb;
				cb.Focus();
				cb.LostFocus += new System.EventHandler(this.OnLookupLostFocus);
				this.isEditingNow = true;
			}
		} // end of BeginEditMode method


        /// <summary>
        /// Applies or drops the symbol typed in the lookup, then removes the lookup and repaints.
        /// An item with no Infor is replaced by a new Infor for the symbol; an existing one is
        /// changed in place. An empty entry removes the item.
        /// </summary>
        public override void EndEditMode(bool apply)
        {
            base.EndEditMode(apply);
            if (apply)
            {
                if (this.comboBx == null) return;
                Infor infor = this.item as Infor;
                string st = comboBx.SelectedItems.Trim();
                string inst = comboBx.SelectedItems.ToUpper().Trim();
                string route = "";

                // A "symbol:route" entry is split: the route comes from Utils.ExcludeRoute and the
                // symbol is the text before the last colon. This path keeps the typed case, while
                // an entry without a colon is upper-cased.
                if (st.Contains(":"))
                {
                    route = Utils.ExcludeRoute(st);
                    inst = st.Substring(0, inst.LastIndexOf(":"));
                }

                if (infor == null)
                {
                    // With no Infor, an empty entry removes the item and processing continues to
                    // the availability check below.
                    if (inst == "")
                    {
                        this.OnRemoveItem();
                    }
                    if (BaseApplication.App.MultiDataCache.CheckInstrumentAvailable(inst))
                    {
                        this.OnRemoveItem();
                        this.item = new Infor(BaseApplication.App.MultiDataCache.getInstrumentByName(inst), BaseApplication.App, null, BaseApplication.App.Settings);
                        if (!string.IsNullOrEmpty(route))
                        {
                            ((Infor)this.item).Route = route;
                        }
                        else
                        {
                            ((Infor)this.item).Route = "";
                        }
                        this.OnAddItem(this.item);
                    }
                    else
                    {
                        // An unknown symbol returns here, before the lookup is removed, so edit
                        // mode stays open for another entry.
                        return;
                    }
                }
                else
                {
                    if (inst == "")
                    {
                        ((Infor)this.item).remove();
                        this.OnRemoveItem();
                    }
                    else if (infor.instrument != null && (infor.instrument.Name != inst || infor.Route.ToLower() != route) && ((IDataCacheBusinessObject)infor.instrument).DataCache.CheckInstrumentAvailable(inst))
                    {
                        if (!string.IsNullOrEmpty(route))
                        {
                            infor.Route = route;
                        }
                        else
                        {
                            infor.Route = "";
                        }
                        infor.changeSymbol(inst);
                        this.UpdateData();
                        this.fillLots();
                    }
                }
            }
            else if (this.item == null)
            {
                this.OnRemoveItem();
            }

            // Edit teardown runs after every apply or cancel except the unknown-symbol return
            // above.
            this.Controls.Remove(this.comboBx);
            this.comboBx = null;
            this.isEditingNow = false;
            this.Update();
            this.Refresh();
            this.Invalidate();
        } // end of EndEditMode

		
		/// <summary>
		/// Locking disables the input boxes and clears any hover highlight, redrawing at once so
		/// the tile shows no active area.
		/// </summary>
		public override bool Locked {
			get {
				return base.Locked;
			}
			set {
				base.Locked = value;
                this.lotsChoice.Enabled = !value;
                if (rangeNumeric != null)
                    rangeNumeric.Enabled = !value;
				this.entryBoofPaint = false;
				this.DrawToBitmap();
				this.Invalidate();
			} // end of set method
		} // end of Locked property

		/// <summary>
		/// Makes a fresh tile for the given item; fonts and other state of this tile are not
		/// carried over.
		/// </summary>
		public override Cell Copy(ITableItem item) {
			return new InformerCellIntegrall(item);
		} // end of Copy method
		
		private void OnLookupEscape(string str)  {this.EndEditMode(false);}
		private void OnLookupLostFocus(object sender,   System.EventArgs e)  {this.EndEditMode(false);}
		private void OnSymbolSelected(string str)  {this.EndEditMode(true);}
		
		/// <summary>
		/// A double click in the top 25 pixels starts editing when editing is allowed. The 25 is
		/// not scaled with the layout. Any other double click, or any double click on an externally
		/// used tile, cancels editing.
		/// </summary>
		protected override void OnMouseDoubleClick(MouseEventArgs e) {
			if (!this.externalUsing)  {
				if (e.Location.Y < 25 && this.AllowEditing)  {
					this.BeginEditMode();
				}  else  {
					this.EndEditMode(false);
				}
			}  else  {
				this.EndEditMode(false);
			}
			base.OnMouseDoubleClick(e);
		} // end of OnMouseDoubleClick method

		/// <summary>
		/// Tracks hover over the sell, buy and close areas, showing a hand cursor and redrawing
		/// only when the hover state can change. A locked tile clears any highlight and keeps the
		/// default cursor.
		/// </summary>
		protected override void OnMouseMove(MouseEventArgs e) {
			this.yP = e.Location;
			if (this.locked) {
				if (this.entryBoofPaint) {
					this.yP = new Point(0, 0);
					this.entryBoofPaint = false;
					this.DrawToBitmap();
					this.Invalidate();
				}
				this.Cursor = Cursors.Default;
				return;
			}
			// Entering any hot area sets the flags for sell and buy separately; the close box only
			// switches the cursor, since DrawToBitmap outlines just the two halves.
			if (this.sy.Contains(this.yP) || this.buy.Contains(this.yP) || this.close.Contains(this.yP)) 
			{
				if (this.sy.Contains(this.yP)) 
					this.sybuexact = true;
				else
					this.sybuexact = false;
				if (this.buy.Contains(this.yP)) 
					this.buexact = true;
				else
					this.buexact = false;
				this.entryBoofPaint = true;
				this.Cursor = Cursors.Hand;
				this.DrawToBitmap();
				this.Invalidate();
			} 
			else 
			{
				// Redraws on leaving a hot area only if a highlight was showing, avoiding a
				// repaint on every move.
				if (this.entryBoofPaint)
                {
					this.entryBoofPaint = false;
					this.buexact = false;
					this.sybuexact = false;
					this.DrawToBitmap();
					this.Invalidate();
				}
				this.Cursor = Cursors.Default;
			}
			base.OnMouseMove(e);
		} // end of OnMouseMove method
	    
		/// <summary>
		/// Any click first cancels an open lookup. Left clicks on an unlocked tile then go to sell,
		/// buy or close in that order, and a handled click does not reach the base handler.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e) {
			if (comboBx != null) EndEditMode(false);
			if (this.locked)
				return;
			if (e.Button != MouseButtons.Left)
				return;
			if (this.sy.Contains(e.Location)) {
				this.Action("Sell");
				return;
			}
			if (this.buy.Contains(e.Location)) {
				this.Action("Buy");
				return;
			}
			if (!this.externalUsing && this.close.Contains(e.Location)) {
				this.Action("Close");
				return;
			}
			base.OnMouseDown(e);
		} // end of OnMouseDown method
	    
		/// <summary>
		/// Resets the pointer to the off-tile marker and clears all hover state, since no move
		/// event follows once the pointer is gone.
		/// </summary>
		protected override void OnMouseLeave(System.EventArgs e) {
			this.yP.X = -1;
			this.yP.Y = -1;
			this.entryBoofPaint = false;
			this.sybuexact = false;
			this.buexact = false;
			this.DrawToBitmap();
			this.Invalidate();
			base.OnMouseLeave(e);
		} // end of OnMouseLeave method

		/// <summary>
		/// Runs a named tile command: "Sell" and "Buy" submit an order on that side, "Close"
		/// removes the item and the tile if editing is allowed, and "Chart" opens a chart for the
		/// instrument. Other strings are ignored.
		/// </summary>
		public void Action(string str) {
			switch(str) {
				case "Sell":
				{
                    submitOrder((int)OrderSide.SELL);
                    break;
				}
				case "Buy":
				{
                    submitOrder((int)OrderSide.BUY);
					break;
				}
				case "Close":
				{
					if (this.AllowEditing) {
						// Marks the tile as being deleted before the item is removed from its
						// source and then from the table.
						this.goingToDellCell = true;
						if (this.item != null) ((Infor)this.item).remove();
						this.OnRemoveItem();
					}
					break;
				}
				case "Chart":
				{
					Infor ior = this.item as Infor;
					if (ior != null && ior.instrument != null) {
						ApplicationPanelNew cw = (ApplicationPanelNew)TradePanel.TradePanelInstance.addChart(ior.instrument.Name, true, true);
						cw.Focus();
						cw.BringToFront();
					}
					break;
				}
			}
		} // end of Action method
		
		public bool OptionMode
		{
			get { return isOptionModeOn; }
			set { isOptionModeOn = value; }
		}
		/// <summary>
		/// Stores option prices and refreshes at once; these values feed UpdateData only while
		/// OptionMode is true.
		/// </summary>
		public void SetOptionPrice(float bid, float ask, float prevClose)
		{
			this.bid = bid;
			this.ask = ask;
			this.prevClose = prevClose;
			UpdateData();
		}
		public void SetOptionInfo() { }

		/// <summary>
		/// Finds a font size for label in bounds, one unit at a time. If the text already fits
		/// strictly, it grows until a measurement reaches a bound; otherwise it shrinks until the
		/// text fits or the size is 1. Early exits return a copy at the starting size when one step
		/// already crosses the limit. For example, a 40 px font in a 14 px-high box shrinks step by
		/// step to the first size that measures within it.
		/// </summary>
		private static System.Drawing.Font fitFont(Font mainFont, string label, System.Drawing.Rectangle bounds)
		{
			Font f = new Font(mainFont.FontFamily, mainFont.Size, mainFont.Unit);
			SizeF size = (SizeF)TextRenderer.MeasureText(label, mainFont);
			
			// An empty measurement, e.g. for an empty label, leaves the font unchanged.
			if (size.Width <= 0 || size.Height <= 0)
			{
				return mainFont;
			}
			if (size.Width < bounds.Width && size.Height < bounds.Height)
			{
				mainFont = new Font (mainFont.FontFamily, mainFont.Size+1, mainFont.Unit);
				size = (SizeF)TextRenderer.MeasureText(label, mainFont);
				if(size.Width >= bounds.Width || size.Height >= bounds.Height)
					return f;
				mainFont = f;
				while(true)
				{
					mainFont = new Font (mainFont.FontFamily, mainFont.Size+1, mainFont.Unit);
					size = (SizeF)TextRenderer.MeasureText(label, mainFont);
					if (size.Width >= bounds.Width || size.Height >= bounds.Height)
						break;
				}
				return mainFont;
			}
			if (mainFont.Size == 1)
				return mainFont;
			mainFont = new Font (mainFont.FontFamily, mainFont.Size-1, mainFont.Unit);
			size = (SizeF)TextRenderer.MeasureText(label, mainFont);
			if (size.Width <= bounds.Width && size.Height <= bounds.Height)
				return f;
			mainFont = f;
			while(true)
			{
				mainFont = new Font (mainFont.FontFamily, mainFont.Size-1, mainFont.Unit);
				size = (SizeF)TextRenderer.MeasureText(label, mainFont);
				if ((size.Width <= bounds.Width && size.Height <= bounds.Height) || mainFont.Size == 1)
					break;
			}
			return mainFont;
		}

        /// <summary>
        /// Rebuilds the bitmap and scales every layout rectangle from the 170 by 100 design grid.
        /// For example, a 340 by 200 tile gives xcoef 2 and ycoef 2, so b1height is 40 and sy
        /// becomes (0, 80, 170, 80). Fonts are then refitted to the new rectangles.
        /// </summary>
        private void DrawBaseEntry(int width, int height)
        {
            bmp = new Bitmap(width, height);
            double xcoef = width / 170.0;
            double ycoef = height / 100.0;

            b1height = (int)(20.0 * ycoef);
            // The sell/buy band starts at two header heights, and sy's height equals its Y, so the
            // band is twice the header height tall.
            sybuDelta = b1height * 2;

            nameEntryBase.X = 0;
            nameEntryBase.Y = 0;
            nameEntryBase.Width = width;
            nameEntryBase.Height = b1height;

            sy.X = 0;
            sy.Y = sybuDelta;
            sy.Width = (int)(85.0 * xcoef);
            sy.Height = sy.Y;

            buy.X = (int)(85.0 * xcoef);
            buy.Y = sy.Y;
            buy.Width = sy.Width;
            buy.Height = sy.Height;

            close.X = (int)(152 * xcoef);
            close.Y = (int)(4 * ycoef);
            close.Width = (int)(12 * xcoef);
            // The close box is kept square, using its scaled width for both sides.
            close.Height = close.Width;

            //prices

            p1.X = (int)(1 * xcoef); p1.Y = (int)(22 * ycoef); p1.Width = (int)(85 * xcoef); p1.Height = (int)(b1height * 0.7);
            p2.X = (int)(85 * xcoef); p2.Y = p1.Y; p2.Width = p1.Width; p2.Height = (int)(b1height * 0.7);
            bp1.X = (int)(39 * xcoef); bp1.Y = (int)(45 * ycoef); bp1.Width = (int)(43 * xcoef); bp1.Height = (int)(sybuDelta*0.7);
            bp2.X = (int)(86 * xcoef); bp2.Y = bp1.Y; bp2.Width = bp1.Width; bp2.Height = (int)(sybuDelta * 0.7);
            r1.X = (int)(2 * xcoef); r1.Y = (int)(44 * ycoef); r1.Width = (int)(33 * xcoef); r1.Height = b1height;
            r2.X = (int)(2 * xcoef); r2.Y = (int)(58 * ycoef); r2.Width = (int)(33 * xcoef); r2.Height = b1height;
            r3.X = (int)(138 * xcoef); r3.Y = (int)(44 * ycoef); r3.Width = (int)(33 * xcoef); r3.Height = b1height;
            r4.X = (int)(138 * xcoef); r4.Y = (int)(58 * ycoef); r4.Width = (int)(33 * xcoef); r4.Height = b1height;
            r5.X = (int)(70 * xcoef); r5.Y = (int)(45 * ycoef); r5.Width = (int)(15 * xcoef); r5.Height = r5.Width;
            r6.X = (int)(118 * xcoef); r6.Y = (int)(45 * ycoef); r6.Width = r5.Width; r6.Height = r5.Height;

            rtA.X = (int)(33 * xcoef); rtA.Y = (int)(60 * ycoef);
            rtB.X = (int)(128 * xcoef); rtB.Y = (int)(60 * ycoef);

            // Until prices arrive, sample strings stand in for the real text so the fonts still
            // get a sensible size; otherwise the current price pieces are measured.
            if (priceAsk == "") mainPriceFont = fitFont(mainPriceFont, "1.54", p1);
            else mainPriceFont = fitFont(mainPriceFont, strPrice4, p1);
            if (strPrice5 == "") secondPriceFont = fitFont(secondPriceFont, "99", bp1);
            else secondPriceFont = fitFont(secondPriceFont, strPrice5, bp1);
            otherFont = fitFont(otherFont, "SELL", r1);
            smallPrice = fitFont(smallPrice, "9", r5);

            // The header font is fitted to 70% of the header height, then the height is scaled
            // back, so the name leaves a margin above and below.
            nameEntryBase.Height = (int)(nameEntryBase.Height * 0.7);
            if (cellName == "")
                headerFont = fitFont(headerFont, "EUR/USD", nameEntryBase);
            else
                headerFont = fitFont(headerFont, cellName, nameEntryBase);
            nameEntryBase.Height = (int)(nameEntryBase.Height / 0.7);

            //lotsChoice and rangeNumeric
            lotsChoice.Width = width / 2 - (int)(10 * xcoef);
            lotsChoice.Left = width / 2 - lotsChoice.Width;
            // Font fitting uses a copy of the lot box bounds with the height capped at 60% of the
            // header, so the font follows the header size rather than the box's current height.
            Rectangle cheatNewWidth = lotsChoice.Bounds;
            if (cheatNewWidth.Height > b1height - b1height * 0.4)
                cheatNewWidth.Height = (int)(b1height - b1height * 0.4);//в бочину
            lotsChoice.Font = fitFont(lotsChoice.Font, lotsChoice.Text + "MM", cheatNewWidth);//неправильное будущее значение высоты
            lotsChoice.Top = height - lotsChoice.Height / 2 - b1height / 2 - 1;
            if (rangeNumeric != null)
            {
                rangeNumeric.Font = lotsChoice.Font;
                rangeNumeric.Top = lotsChoice.Top;
                rangeNumeric.Width = width / 2 - (int)(20 * xcoef);
                rangeNumeric.Left = lotsChoice.Right + (int)(10 * xcoef);
            }
        }

        /// <summary>
        /// Zero sizes are raised to 1 because a Bitmap cannot be created with a zero dimension, as
        /// happens when the tile is minimised.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            System.Drawing.Rectangle bounds = ClientRectangle;
            if (bounds.Width == 0) bounds.Width = 1;
            if (bounds.Height == 0) bounds.Height = 1;
			this.DrawBaseEntry(bounds.Width, bounds.Height);
            needPaint = true;
            Invalidate();
        }

        /// <summary>
        /// Exports the five fonts under fixed keys; SetFonts reads back exactly these keys.
        /// </summary>
        public override Dictionary<string, Font> GetFonts()
		{
            Dictionary<string, Font> fonts = new Dictionary<string, Font>(10);
            fonts.Add("mainPrice", this.mainPriceFont);
            fonts.Add("secondPrice", this.secondPriceFont);
            fonts.Add("other", this.otherFont);
            fonts.Add("smallPrice", this.smallPrice);
            fonts.Add("headerFont", this.headerFont);
            return fonts;
		} // end of GetFonts method

        /// <summary>
        /// Null is ignored, but a dictionary lacking any of the five keys throws
        /// KeyNotFoundException at that key. No redraw is triggered here.
        /// </summary>
        public override void SetFonts(Dictionary<string, Font> fonts)
		{
			if (fonts==null) return;
            mainPriceFont = fonts["mainPrice"];
            secondPriceFont = fonts["secondPrice"];
            otherFont = fonts["other"];
            smallPrice = fonts["smallPrice"];
            headerFont = fonts["headerFont"];
		} // end of SetFonts method

        /// <summary>
        /// After the symbol changes, the layout is rebuilt because the header and price fonts are
        /// fitted to the current name and price text.
        /// </summary>
        public override void SetSymbol(IInstrument instr)
        {
            base.SetSymbol(instr);
            Rectangle bounds = ClientRectangle;
            if (bounds.Width == 0) bounds.Width = 1;
            if (bounds.Height == 0) bounds.Height = 1;
            this.DrawBaseEntry(bounds.Width, bounds.Height);
            needPaint = true;
            Invalidate();
        }


    } // end of InformerCellIntegrall class
} // end of package
