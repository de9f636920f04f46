/*
 * A trading-board cell that shows one instrument's name, its bid and ask prices split into big,
 * small and sub-pip labels, a colored spread bar, an arrow against the previous close, and
 * buy/sell buttons with an order-type combo and a limit-price box. UpdateData copies the item's
 * last quote into the labels and, when label text lengths change, calls setLabels, which sizes
 * every child from the cell size and picks fonts with calcMeasure. OnPaint then draws the divider,
 * arrow and spread bar from the fields UpdateData set. Symbol editing runs DoEditSymbol, a
 * temporary text box, then OnKeyDown(bool,int), which swaps or removes the item. Colors and spread
 * thresholds are static, so all instances share them, and Properties/callBack carry them through
 * DynProperty lists keyed by display name.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Collections;
using System.Windows.Forms;
using System.ComponentModel;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.util;
using com.bravoro.zendetro.gui.panel;
using com.bravoro.zendetro.controls.screen;
using com.bravoro.zendetro.Win32;

namespace com.bravoro.zendetro.gui.element
{
	/// <summary>
	/// Each instance is bound to one ITableItem, which the code below casts to Infor for instrument
	/// and quote access.
	/// </summary>
	public class InformerCellOld : InformerCellBase, IOrderParam, com.bravoro.zendetro.controls.panels.IOptionCell, com.bravoro.zendetro.controls.panels.IExternalCell
	{
		/// <summary>
		/// System-metric indices passed to User32.GetSystemMetrics. setLabels and OnPaint subtract
		/// the sum of the two returned values from the cell width and height to get the usable
		/// layout area.
		/// </summary>
		private const int SM_CXEDGE = 46;
		private const int SM_CYFRAME = 33;

		/// <summary>
		/// Action codes passed to submitOrder by the sell and buy button handlers.
		/// </summary>
		private const int ORDER_ACTION_BUY = 10000;
		private const int ORDER_ACTION_SELL = 10001;
		/// <summary>
		/// Order-type codes returned by GetOrderType: market for combo index 0, simple limit for
		/// any other index.
		/// </summary>
		private const int ORDER_TYPE_SIMPLE_LIMIT = 10030;
		private const int ORDER_TYPE_MARKET = 10031;

		/// <summary>
		/// Type codes given to DynProperty in Properties and ColorProperties, telling the settings
		/// editor whether an entry is an int, a color, hidden or a bool.
		/// </summary>
		private const int PROPERTY_INT = 0;
		private const int PROPERTY_COLOR = 2;
		private const int PROPERTY_HIDDEN = 3;
		private const int PROPERTY_BOOL = 4;

		/// <summary>
		/// Disposed in Dispose. Nothing shown assigns it, so it stays null unless the designer or a
		/// subclass fills it.
		/// </summary>
		private IContainer components2;
		/// <summary>
		/// Non-null only while the symbol is being edited. setLabels hides _instrument while it
		/// exists, and DoEditSymbol refuses to open a second editor until OnKeyDown(bool,int) sets
		/// it back to null.
		/// </summary>
		private System.Windows.Forms.TextBox newTextBox = null;
		/// <summary>
		/// The price is split across labels. "Big" holds the leading digits, "Small" the two main
		/// pip digits, and "Pips" the trailing sub-pip digit, if any. UpdateData fills them,
		/// setLabels places them.
		/// </summary>
		private MyLabel _instrument = new MyLabel();
		private MyLabel _bidBig = new MyLabel();
		private MyLabel _bidSmall = new MyLabel();
		private MyLabel _askBig = new MyLabel();
		private MyLabel _askSmall = new MyLabel();
		private MyLabel _bidSmallPips = new MyLabel();
		private MyLabel _askBigPips = new MyLabel();

		private MyButton _sellButton = new MyButton();
		private MyButton _buyButton = new MyButton();
		private MyButton _close = new MyButton();
		private MyButton _lookup = new MyButton();

		/// <summary>
		/// lotsChoice2 picks Market or Limit. lotsChoice3 holds the limit price and is shown only
		/// while Limit is selected.
		/// </summary>
		private MyCombobox lotsChoice2 = new MyCombobox();
		private MyNumericUpDown lotsChoice3 = new MyNumericUpDown();
		/// <summary>
		/// When false, DrawSpread draws nothing. Set from the "Spread Meter Visible" property in
		/// callBack.
		/// </summary>
		public static bool spreadVisible = true;

		/// <summary>
		/// Spread thresholds in pips. DrawSpread multiplies each by 0.0001, so with these defaults
		/// a spread up to 0.0001 counts as narrow, up to 0.0003 as medium, and anything wider as
		/// wide.
		/// </summary>
		public static float narrowPips = 1; //1 пип
		public static float mediumPips = 3; //3 пипа

		/// <summary>
		/// Static colors are shared by every cell of this type. A settings callback on one cell
		/// changes them for all, and each cell picks them up when updateColors or OnPaint next
		/// runs.
		/// </summary>
		public static Color wideColor = Color.FromArgb(0xff,0x00, 0x00);
		public static Color narrowColor = Color.FromArgb(0x00, 0x80, 0x00);
		public static Color mediumColor = Color.FromArgb(0xff, 0xff, 0x00);
		
		public static Color instrColor = Color.FromArgb(0x00,0x00, 0xff);
		public static Color pipColor =	 Color.FromArgb(0xa9,0xa9, 0xa9);
		public static Color handleColor =Color.FromArgb(0x00,0x00, 0xa9);

		public static Color subpipColor = Color.FromArgb(0xa9,0xa9,0xa9);

		public static Color colorUp = Color.FromArgb(0x80,0xff,0x80);
		public static Color colorDown = Color.FromArgb(0xff,0x80,0x80);

		public static Color cellBackColor = Color.FromKnownColor(KnownColor.Control);
		public static Color lineColor = Color.FromArgb(0xff,0x80,0x80);
		
		/// <summary>
		/// Back color used while the cell is selected. SetSelectedInterface switches between it and
		/// cellBackColor.
		/// </summary>
		public static Color activeCellBackColor = Color.FromArgb(-548958);

		/// <summary>
		/// Backing delegate for the LockControls event. LockControl invokes it after enabling or
		/// disabling the buy and sell buttons.
		/// </summary>
		private LockControlsHandler LockControls_=null;

		/// <summary>
		/// Size that the labels were last laid out for. OnResize compares against it so that layout
		/// is redone only when the size actually changed. -1 forces the first layout.
		/// </summary>
		private int cell_height=-1;
		private int cell_width =-1;

		/// <summary>
		/// Last bid and ask from the quote. DrawSpread uses their difference to choose the spread
		/// color.
		/// </summary>
		private float _bid;
		private float _ask;
		/// <summary>
		/// Scaled difference between bid and previous close, set in UpdateData. Its sign selects
		/// the up arrow, the down arrow, or no arrow in OnPaint.
		/// </summary>
		private int alertValue;

		/// <summary>
		/// When optionMode is true, UpdateData shows tempBid and tempAsk, set by SetOptionPrice, in
		/// place of the formatted quote prices.
		/// </summary>
		private bool optionMode = false;
		private float tempBid=0;
		private float tempAsk=0;
		private float tempPrevClose=0;

		#region Copy
		/// <summary>
		/// Builds a fresh cell for another item. Per-cell state such as the order type or the edit
		/// box is not carried over. The shared static colors apply to the new cell automatically.
		/// </summary>
		public override Cell Copy(ITableItem item)
		{
			Cell cell = new InformerCellOld(item);
			return cell;
		}
		#endregion

		#region Dispose
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// components2 is released only on an explicit Dispose call, not from a finalizer.
			if( disposing )
			{
				if(components2 != null)
					components2.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion

		/// <summary>
		/// Designer-style setup. The constructor overrides AutoScaleMode and MinimumSize right
		/// after calling it.
		/// </summary>
		private void InitializeComponent()
		{ 
			this.SuspendLayout();
			// 
			// InformerCell
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.MaximumSize = new System.Drawing.Size(300, 300);
			this.MinimumSize = new System.Drawing.Size(180, 140);
			this.Name = "InformerCellOld";
			this.Size = new System.Drawing.Size(174, 134);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Возвращает или задает возможность редактировать инструмент путем двойного клика на нем
		/// </summary>
		public bool EnableInstrumentEditing
		{
			// When false, DoEditSymbol does nothing, so double-clicking the symbol opens no
			// editor.
			get 
			{
				return _enableInstrumentEditing;
			}
			set
			{
				// Setting either value hides the lookup button.
				_enableInstrumentEditing = value;
				_lookup.Visible = false;
			}
		}

		/// <summary>
		/// Mirrors its value onto the close button's visibility.
		/// </summary>
		public bool CloseButtonVisible
		{
			get 
			{
				return _closeButtonVisible;
			}
			set
			{
				_closeButtonVisible = value;
				_close.Visible = value;
			}
		}

		/// <summary>
		/// Always 0, so every "+ option" vertical offset in layout and arrow drawing has no effect.
		/// </summary>
		private int option
		{
			get
			{
				return 0;
			}
		}

		private bool _enableInstrumentEditing = true;
		private bool _closeButtonVisible = true;
	
		#region InformerCell
		/// <summary>
		/// Builds all child controls, wires their events, then calls fillLots, setLabels and
		/// updateColors. setLabels must run after the order-type items are added, because the
		/// Limit/Market choice decides whether lotsChoice3 is visible and shifts the symbol label.
		/// </summary>
		public InformerCellOld(ITableItem item):base(item)
		{

			InitializeComponent();

			// Turned off after InitializeComponent so the Font-based scaling set there does not
			// rescale the hand-computed layout.
			AutoScaleMode = AutoScaleMode.None;

			#region 



			_instrument.Font = new Font(_instrument.Font.FontFamily, _instrument.Font.Size, FontStyle.Bold);
			_instrument.Text = "Undefined";
			_instrument.Anchor = AnchorStyles.None;
			_instrument.TextAlign = ContentAlignment.MiddleCenter;
			_instrument.BackColor = Color.Transparent;
			_instrument.ForeColor = instrColor;
			// Double-click starts symbol editing. MouseDown and MouseMove are forwarded to the
			// cell so that pressing or dragging on the label acts as if it happened on the cell
			// itself.
			_instrument.DoubleClick += new EventHandler(_instrument_DoubleClick);
			_instrument.MouseDown += new MouseEventHandler(_instrument_MouseDown);
			_instrument.MouseMove += new MouseEventHandler(_instrument_MouseMove);

			_bidSmall.Font = new Font(_bidSmall.Font.FontFamily, _bidSmall.Font.Size, FontStyle.Bold);
			_askSmall.Font=new Font(_askSmall.Font.FontFamily, _askSmall.Font.Size, FontStyle.Bold);
			


			// sellStr and buyStr come from the base class. The colors set below are overwritten to
			// Transparent further down in this constructor.
			_sellButton.Text = sellStr;
			_buyButton.Text = buyStr;
			_sellButton.BackColor = Color.FromArgb(0xff,0x80,0x80);
			_sellButton.FlatAppearance.BorderColor = Color.FromArgb(0xff,0x80,0x80);
			_sellButton.UseVisualStyleBackColor = false;
			_buyButton.BackColor = Color.FromArgb(0x80,0xff,0x80);
			_buyButton.FlatAppearance.BorderColor = Color.FromArgb(0x80,0xff,0x80);
			_buyButton.UseVisualStyleBackColor = false;
			_close.Text = "X";

			// With CausesValidation off, clicking these buttons does not run validation on a
			// focused control, such as the symbol text box.
			_sellButton.CausesValidation=false;
			_buyButton.CausesValidation=false;
			_close.CausesValidation=false;
			_lookup.CausesValidation=false;

			_close.FlatStyle = FlatStyle.System;
			_lookup.FlatStyle = FlatStyle.Standard;
			_lookup.BackgroundImage = (Bitmap)com.bravoro.zendetro.util.Resources.getBmp("resources.main.lookup.bmp");
			_lookup.BackgroundImageLayout = ImageLayout.Stretch;
			BackColor = Color.LightGray;

			_sellButton.Click += new EventHandler(_sellButton_Click);
			_buyButton.Click += new EventHandler(_buyButton_Click);
			_close.Click += new EventHandler(_close_Click);
			_lookup.Click += new EventHandler(_lookup_Click);

			// The lookup button is visible only if the data cache allows the instrument-lookup
			// function. The EnableInstrumentEditing setter and ExternalUse can hide it later.
			_lookup.Visible = BaseApplication.App.MultiDataCache.isAllowed("FUNCTION_INSTRUMENT_LOOKUP", (Hashtable)null);

			Controls.Add(_close);

			Controls.Add(_instrument);
			Controls.Add(_bidBig);
			Controls.Add(_askBig);
			Controls.Add(_bidSmall);
			Controls.Add(_askSmall);
			Controls.Add(_sellButton);
			Controls.Add(_buyButton);
			
			Controls.Add(_bidSmallPips);
			Controls.Add(_askBigPips);

			Controls.Add(_lookup);
			// Keeps the lookup button above the symbol label, since the two overlap on the label's
			// right side.
			_lookup.BringToFront();
			
			// This replaces the 180x140 minimum set in InitializeComponent and matches
			// GetDefaultSize.
			MinimumSize = new Size(150, 130);

			this.AllowDrop = true;

			// Every price label forwards mouse presses and moves to the cell, the same as
			// _instrument does, so the whole face of the cell reacts to the mouse.
			_bidSmall.MouseDown += new MouseEventHandler(_instrument_MouseDown);
			_bidBig.MouseDown += new MouseEventHandler(_instrument_MouseDown);
			_bidSmallPips.MouseDown += new MouseEventHandler(_instrument_MouseDown);
			_askBigPips.MouseDown += new MouseEventHandler(_instrument_MouseDown);
			_askSmall.MouseDown += new MouseEventHandler(_instrument_MouseDown);
			_askBig.MouseDown += new MouseEventHandler(_instrument_MouseDown);

			_bidSmall.MouseMove += new MouseEventHandler(_instrument_MouseMove);
			_bidBig.MouseMove += new MouseEventHandler(_instrument_MouseMove);
			_bidSmallPips.MouseMove += new MouseEventHandler(_instrument_MouseMove);
			_askBigPips.MouseMove += new MouseEventHandler(_instrument_MouseMove);
			_askSmall.MouseMove += new MouseEventHandler(_instrument_MouseMove);
			_askBig.MouseMove += new MouseEventHandler(_instrument_MouseMove);
			

			lotsChoice.CausesValidation=false;
			lotsChoice2.CausesValidation=false;
			// Wide symmetric range so that assigning a bid price in fillLots or the combo handler
			// never falls outside the control's limits.
			lotsChoice3.Maximum = new decimal(100000000000);
			lotsChoice3.Minimum = new decimal(-100000000000);
			
			
			Controls.Add(lotsChoice);
			Controls.Add(lotsChoice2);
			Controls.Add(lotsChoice3);
			
			// DropDownList restricts the choice to the two items added below. Setting
			// SelectedIndex to 0 fires lotsChoice2_SelectedIndexChanged, which hides the
			// limit-price box.
			lotsChoice2.DropDownStyle = ComboBoxStyle.DropDownList;
			lotsChoice2.SelectedIndexChanged += new EventHandler(lotsChoice2_SelectedIndexChanged);


			_sellButton.ForeColor = Color.Black;
			_buyButton.ForeColor = Color.Black;
			_askSmall.ForeColor = pipColor;
			_bidSmall.ForeColor = pipColor;
			_bidBig.ForeColor = handleColor;
			_askBig.ForeColor = handleColor;
			_askBigPips.ForeColor = subpipColor;
			_bidSmallPips.ForeColor = subpipColor;

			_sellButton.BackColor = Color.Transparent;
			_buyButton.BackColor = Color.Transparent;
			_askSmall.BackColor = Color.Transparent;
			_askBig.BackColor = Color.Transparent;
			_bidBig.BackColor = Color.Transparent;
			_bidSmall.BackColor = Color.Transparent;
			_askBigPips.BackColor = Color.Transparent;
			_bidSmallPips.BackColor = Color.Transparent;

			// Sets the limit box's precision, step and starting value from the current instrument
			// before the order-type items exist.
			fillLots();
			lotsChoice2.Items.AddRange(new object[] { "Market","Limit" });
			lotsChoice2.SelectedIndex = 0;

			// Double buffering with all painting in WM_PAINT keeps the gradient line, arrow and
			// spread bar from flickering on the frequent Invalidate calls from UpdateData.
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.DoubleBuffer, true);
			UpdateStyles();

			lotsChoice.Font = new Font(FontFamily.GenericSansSerif, 9f, FontStyle.Regular, GraphicsUnit.Pixel);
			lotsChoice2.Font = new Font(FontFamily.GenericSansSerif, 9f, FontStyle.Regular, GraphicsUnit.Pixel);
			lotsChoice3.Font = new Font(FontFamily.GenericSansSerif, 9f, FontStyle.Regular, GraphicsUnit.Pixel);
			
			setLabels();
			updateColors();
			#endregion

		}
		#endregion


		#region _instrument_DoubleClick
		/// <summary>
		/// Opens the inline symbol editor only when editing is allowed and no editor is already
		/// open. Refresh then repaints the cell with the editor in place.
		/// </summary>
		private void _instrument_DoubleClick(object sender, EventArgs e) 
		{
			if(AllowEditing)
			{
				if (newTextBox == null)
				{
					BeginEditMode();
				}
				Refresh();
			}

		}
		#endregion

		#region _sellButton_Click
		/// <summary>
		/// Ignored while the cell is locked. The order type and price come from GetOrderType and
		/// GetPrice below, which read the order-type combo.
		/// </summary>
		private void _sellButton_Click(object sender, EventArgs e) 
		{
			if (!locked)
				submitOrder(ORDER_ACTION_SELL);
		}
		#endregion

		#region _buyButton_Click
		private void _buyButton_Click(object sender, EventArgs e) 
		{
			if (!locked)
				submitOrder(ORDER_ACTION_BUY);
		}
		#endregion

		#region lotsChoice2_SelectedIndexChanged
		/// <summary>
		/// Shows the price box only for "Limit". If the instrument has a quote, it seeds the box
		/// with the current bid and relays out, because the symbol label moves down 10 pixels while
		/// the box is visible.
		/// </summary>
		private void lotsChoice2_SelectedIndexChanged(object sender, EventArgs e) 
		{
			lotsChoice3.Visible = (string)lotsChoice2.SelectedItem == "Limit";
			Infor a = this.item as Infor;
			if(a != null && a.instrument != null && a.instrument.LastQuote != null)
			{
				lotsChoice3.Value = a.instrument != null && a.instrument.LastQuote != null ? new decimal(a.instrument.LastQuote.Bid) : new decimal(0);
				setLabels();
			}
		}
		#endregion

		#region _lookup_Click
		/// <summary>
		/// Opens a modal lookup prefilled with the current symbol. If a name comes back and the
		/// cache knows it, the item switches to that symbol, the prices are refreshed, and fillLots
		/// resets the limit box's precision, step and value for the new instrument.
		/// </summary>
		private void _lookup_Click(object sender, EventArgs e)
		{
			string r = InstrumentLookupPanel.ShowScriptsLookupModal((item != null && ((Infor)item).instrument != null) ? ((Infor)item).instrument.Name : null, false);
			if (r != null)
			{
				IInstrument selected = BaseApplication.App.MultiDataCache.getInstrumentByName(r);
				if (selected != null && item != null)
				{
					((Infor)item).changeSymbol(selected.Name);
					UpdateData();
					fillLots();
				}
			}
			
		}
		#endregion

		#region _close_Click
		/// <summary>
		/// Removes the item from its source first, then raises OnRemoveItem so the board drops the
		/// cell.
		/// </summary>
		private void _close_Click(object sender, EventArgs e) 
		{
			if(AllowEditing)
			{
				((Infor)item).remove();
				OnRemoveItem();
			}
		}
		#endregion

		#region _instrument_MouseMove
		private void _instrument_MouseMove(object sender, MouseEventArgs e)
		{
			OnMouseMove(e);
		}
		#endregion

		#region _instrument_MouseDown
		private void _instrument_MouseDown(object sender, MouseEventArgs e)
		{
			OnMouseDown(e);
		}
		#endregion

		#region fillLots
		/// <summary>
		/// Extends the base lot filling by configuring the limit-price box. DecimalPlaces and
		/// Increment come from the instrument's data cache, and the value starts at the last bid,
		/// or 0 when there is no quote.
		/// </summary>
		protected override void fillLots()
		{
			base.fillLots();
			Infor inf = this.item as Infor;
			if (inf != null && inf.instrument != null)
			{
				string instr = inf.instrument.Name;
				lotsChoice3.DecimalPlaces = ((IDataCacheBusinessObject)inf.instrument).DataCache.getPricePrecision(instr);
				lotsChoice3.Increment = new decimal(((IDataCacheBusinessObject)inf.instrument).DataCache.getPriceIncrement(instr));
				if (inf.instrument.LastQuote != null)
					lotsChoice3.Value = new decimal(inf.instrument.LastQuote.Bid);
				else lotsChoice3.Value = new decimal(0);
			}

		}
		#endregion

		#region setLabels
		/// <summary>
		/// Lays out every child from the current size, minus the two system-metric values, within a
		/// usable area wid2 × hei2. Each label's font is then fitted to its box with calcMeasure.
		/// For example, with wid2 = 154 and hei2 = 114, the symbol label gets Top 28, Height 38 −
		/// 14 = 24, Left 51 − 12 = 39 and Width 102 − 3 = 99, and each label gets 10 pixels less
		/// height when the limit box shows.
		/// </summary>
		public void setLabels()
		{
			SuspendLayout();

			// Storing wid and hei here means that OnResize skips the next call unless the size
			// changes again.
			int wid	           = this.Width;
			int hei             = this.Height;

			

			int buttonHeight    = User32.GetSystemMetrics(SM_CXEDGE);
			int buttonWidth		= User32.GetSystemMetrics(SM_CYFRAME);


			// remember the size the labels were laid out for
			cell_height = hei;
			cell_width = wid;

			int wid2 = wid - (buttonHeight + buttonWidth);
			int hei2 = hei - (buttonHeight + buttonWidth);
			//---------------------------------------------------------
			//_instrument Label----------------------------------------
			_instrument.Top  = hei2/4 + option + (lotsChoice3.Visible ? 10 : 0);
			_instrument.Height = hei2/3 - hei2/8 - (lotsChoice3.Visible ? 10 : 0);
			_instrument.Left = (int)((wid2/3) - 0.5*_instrument.Height);
			_instrument.Width = 2*wid2/3 - 3;
			_instrument.TextAlign = ContentAlignment.MiddleCenter;
			_instrument.Font = calcMeasure(_instrument.Text, _instrument.Font, _instrument.Width/5*4, _instrument.Height);

			// The lookup button scales with the symbol label's height and sits at the right edge
			// of the usable width, centered vertically on the label.
			_lookup.Height = (int)(_instrument.Height/1.8 + (lotsChoice3.Visible ? 10 : 0)*0.9);
			_lookup.Width = (int)((_instrument.Height/2) + (lotsChoice3.Visible ? 10 : 0)*0.5);
			_lookup.Left = wid2 - _lookup.Width - 4;
			_lookup.Top = _instrument.Top + (_instrument.Height - _lookup.Height)/2;
            _lookup.Font = new Font(_instrument.Font.FontFamily.Name, _instrument.Font.Size / 3);

			// While the edit box exists it takes the symbol label's place and font, and the lookup
			// button is re-centered on the box's own height.
			if (newTextBox != null)
			{
				_instrument.Visible = false;
				
				newTextBox.Font = new Font(_instrument.Font.FontFamily.Name, _instrument.Font.Size);
				if (newTextBox != null)
				{
					newTextBox.Left = _instrument.Left + 5;
					newTextBox.Top = _instrument.Top;
					newTextBox.Width = _instrument.Width - 5;
					_lookup.Top = newTextBox.Top + (newTextBox.Height - _lookup.Height) / 2;
				}
			}
			else
				_instrument.Visible = true;


			//---------------------------------------------------------
			//_bidBig Label----------------------------------------
			_bidBig.Left   = 0;        
			// The prices begin at half the usable height. Each side gets half the width, split
			// into quarters: about 1.3 quarters for big digits, 2 quarters for pips and 0.7 of a
			// quarter for the sub-pip. For example, wid2 = 154 gives quarter 19, widths 24/38/13,
			// and heights 16 and 32 for hei2 = 114.
			_bidBig.Top    = hei2/2 + option;
			_bidBig.Width  = (int)((wid2/2/4)*1.3);
			_bidBig.Height = (int)((hei2/7));
			_bidBig.TextAlign = ContentAlignment.BottomRight;
			_bidBig.Font   = calcMeasure(_bidBig.Text, _bidBig.Font, _bidBig.Width, _bidBig.Height);
			//---------------------------------------------------------------------
			//_bidSmall Label----------------------------------------

			_bidSmall.Left   = _bidBig.Left + _bidBig.Width;
			_bidSmall.Top    = hei2/2 + option;
			_bidSmall.Width  = ((wid2/2/4)*2);
			 // The small-digit label is twice as tall as the big and sub-pip labels, and those two
			 // are bottom- or top-aligned against its edges so that the digits read as one number.
			 _bidSmall.Height = (int)((hei2/3.5));
			_bidSmall.TextAlign = ContentAlignment.MiddleCenter;
			_bidSmall.Font   = calcMeasure(_bidSmall.Text, _bidSmall.Font, _bidSmall.Width, _bidSmall.Height);
			//-----------------------------------------
			//_bidPips Label----------------------------------------
			_bidSmallPips.Width  = (int)(((wid2/2/4)*0.7));
			_bidSmallPips.Height = (int)((hei2/7));
			_bidSmallPips.Left	 = _bidSmall.Left + _bidSmall.Width ;
			// Aligns the sub-pip label's bottom with the small-digit label's bottom.
			_bidSmallPips.Top    = _bidSmall.Top + _bidSmall.Height - _bidSmallPips.Height;
			_bidSmallPips.TextAlign = ContentAlignment.TopLeft;
			_bidSmallPips.Font = calcMeasure(_bidSmallPips.Text, _bidSmallPips.Font, _bidSmallPips.Width, _bidSmallPips.Height);
			//---------------------------------------------------------------------
			//_askBig Label----------------------------------------
			_askBig.Left = wid2/2;
			_askBig.Top  = hei2/2 + option;
			_askBig.Width = (int)(((wid2/2/4)*1.3));
			_askBig.Height= (int)(((hei2/7) - 0));
			_askBig.TextAlign = ContentAlignment.BottomRight;
			_askBig.Font = calcMeasure(_askBig.Text, _askBig.Font, _askBig.Width, _askBig.Height);
			//---------------------------------------------------------------------
			//_askSmall Label----------------------------------------
			_askSmall.Left = wid2/2 + _askBig.Width;
			_askSmall.Top    = hei2/2 + option;
			_askSmall.Width= ((wid2/2/4)*2);
			 _askSmall.Height = (int)((hei2/3.5));
			_askSmall.TextAlign = ContentAlignment.MiddleCenter;
			_askSmall.Font = calcMeasure(_askSmall.Text, _askSmall.Font, _askSmall.Width, _askSmall.Height);

			//_askPips Label----------------------------------------
			_askBigPips.Width  = (int)(((wid2/2/4)*0.7));
			_askBigPips.Height = (int)((hei2/7));
			_askBigPips.Left	 = _askSmall.Left + _askSmall.Width;
			_askBigPips.Top    = _askSmall.Top + _askSmall.Height - _askBigPips.Height;
			_askBigPips.TextAlign = ContentAlignment.TopLeft;
			_askBigPips.Font = calcMeasure(_askBigPips.Text, _askBigPips.Font, _askBigPips.Width, _askBigPips.Height);
			//---------------------------------------------------------------------
			//_sellButton Label----------------------------------------
			_sellButton.Left   = 5;
			// The buttons sit just below the price labels, at hei2/2 + hei2/3.5 + 5, with a height
			// of hei2/5.5 − 6. For hei2 = 114 that is top 94 and height 14.
			_sellButton.Top    = hei2/2 + (int)(hei2/3.5f) + 5;
			_sellButton.Width  = wid2/2 - 8;
			_sellButton.Height =(int)( (hei2/5.5))-6;
			_sellButton.TextAlign = ContentAlignment.MiddleCenter;
			_sellButton.Font   = calcMeasure(_sellButton.Text, _sellButton.Font, _sellButton.Width, _sellButton.Height);
			//---------------------------------------------------------------------
			//_close Button----------------------------------------
			_close.Bounds = new Rectangle(wid2 - 20, 5, 15, 15);
			//---------------------------------------------------------------------
			//_buyButton Button----------------------------------------
			_buyButton.Left   = wid2/2;
			_buyButton.Top    = hei2/2 + (int)(hei2/3.5f) + 5;
			_buyButton.Height = (int)(hei2/5.5)-6;
			_buyButton.Width  = wid2/2 - 8;
			_buyButton.TextAlign = ContentAlignment.MiddleCenter;
			_buyButton.Font   = calcMeasure(_buyButton.Text, _buyButton.Font, _buyButton.Width, _buyButton.Height);
			//---------------------------------------------------------------------
			//lotsChoice2 Button----------------------------------
			if (externalUsing) 
			{ 
				lotsChoice3.Visible = false;
				lotsChoice2.Visible = false;
				lotsChoice.Left = 4;
				lotsChoice.Width	= wid2-5;
				lotsChoice.Top	= 2;
			}
			else
			{
				lotsChoice2.Left  = 4;
				lotsChoice.Left  = wid2/2 + 2 - 10;
				lotsChoice3.Left = lotsChoice.Left;
				lotsChoice.Top   = 2;
				lotsChoice2.Top  = 2;
				lotsChoice3.Top = lotsChoice.Top + lotsChoice.Height + 1;
				lotsChoice2.Width  = wid2/2 - 4 - 10;
				lotsChoice.Width = wid2/2 - 4 - 10;
				lotsChoice3.Width = wid2/2 - 4 - 10;
			}
			//-----------------------------------------------------
			ResumeLayout(false);

		}
		#endregion

		#region calcMeasure
		/// <summary>
		/// Finds the largest font that fits the text by growing the size from 1 in steps of 0.2
		/// until the measured text exceeds wid−2 or hei−2, then returns size − 0.5. For example, if
		/// size 3.0 is the first to overflow, the loop ends with 3.2 and returns 2.7, just under
		/// the last fitting size of 2.8. Empty or null text returns the font unchanged.
		/// </summary>
		private Font calcMeasure(string text, Font font, int wid, int hei)
		{
			if (text == null || text == "") return font;
			float size_ = 1;
			// A scratch bitmap supplies a Graphics object for MeasureString, independent of
			// whether the control's handle exists.
			System.Drawing.Bitmap _bmp = new Bitmap(100, 100);
			System.Drawing.Graphics _grp = System.Drawing.Graphics.FromImage(_bmp);
			Font newfont = null;
			bool _cnt = true;
			int curwid = 10;
			int curhei = 10;
			while(_cnt)
			{
				newfont = new Font(font.FontFamily, size_, font.Style);
				SizeF size = _grp.MeasureString(text, newfont);
				curwid = (int)(size.Width);
				curhei = (int) _grp.MeasureString(text, newfont).Height;
				if (curwid > wid-2 || curhei > hei-2)
				{
					_cnt = false;
				}
				size_ = size_ + (float)(0.2);
			}

			float newsize = size_ - 0.5f;
			// Clamped so that a box too small for even size 1 still produces a valid font.
			if (newsize < 0.5f) newsize = 0.5f;
			return new Font(font.FontFamily, newsize, font.Style);
		}
		#endregion

		#region OnResize
		protected override void OnResize(System.EventArgs e)
		{
			// Skips relayout when only position changed or when setLabels or OnPaint already
			// recorded this size.
			if (cell_height != this.Height || cell_width != this.Width)
			{
				setLabels();
				this.Invalidate();
			}
		}
		#endregion


		#region DoEditSymbol
		/// <summary>
		/// Opens an inline text box over the symbol label, prefilled with the item's first column
		/// label and autocompleting from the cache's sorted instrument names. Enter applies, and
		/// Escape or losing focus cancels, through OnKeyDown(bool,int). setLabels is called so the
		/// symbol label is hidden while the box exists.
		/// </summary>
		public void DoEditSymbol()
		{
			if(newTextBox == null && _enableInstrumentEditing)
			{
				object o;
				System.Windows.Forms.TextBox tb= new System.Windows.Forms.TextBox();
				if (item != null)
					tb.Text = item.getColumnLabel(0, null, out o);
				this.Controls.Add(tb);
				tb.BringToFront();
				tb.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
				tb.LostFocus += new System.EventHandler(this.OnLostFocus);
				newTextBox = tb;
				newTextBox.Font = new Font(_instrument.Font.FontFamily.Name, _instrument.Font.Size);
				newTextBox.Left = _instrument.Left + 3;
								newTextBox.Top =  _instrument.Top;
				newTextBox.Width = _instrument.Width-5;
				AutoCompleteStringCollection coll = new AutoCompleteStringCollection();
				coll.AddRange(BaseApplication.App.MultiDataCache.getSortedInstrumNames());
				tb.AutoCompleteMode = AutoCompleteMode.Suggest;
				tb.AutoCompleteSource = AutoCompleteSource.CustomSource;
				tb.AutoCompleteCustomSource = coll;
				setLabels();
				tb.Focus();
				// Set on open and cleared in OnKeyDown(bool,int), so it is true exactly while the
				// editor is shown.
				isEditingNow = true;
			}
		}
		#endregion


		#region OnLostFocus
		/// <summary>
		/// Leaving the box is handled like Escape: the edit is dropped.
		/// </summary>
		private void OnLostFocus(object sender, EventArgs e)
		{
			OnKeyDown(false, 27);//esc
		}
		#endregion

		#region OnKeyDown
		/// <summary>
		/// Maps Enter to apply and Escape to cancel. Other keys are left to the text box.
		/// </summary>
		private void OnKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Enter)
			{
				OnKeyDown(true, 13);
			}
			else 
				if (e.KeyCode == Keys.Escape)
				OnKeyDown(false, 27);
		}
		#endregion

		#region OnKeyDown
		/// <summary>
		/// Ends symbol editing. On apply with no Infor item, a known symbol replaces the
		/// placeholder with a new Infor item; an unknown one returns early with the editor still
		/// open. With an item, empty text removes it, and a different available symbol switches it
		/// and refreshes. A cancel on a cell without an item removes the cell. Every path that
		/// continues then tears down the box and relays out.
		/// </summary>
		private void OnKeyDown(bool pressed, int esc)
		{
			if (pressed) 
			{
				Infor x = this.item as Infor;

				// Symbols are compared and stored in upper case without surrounding spaces.
				string newstr = this.newTextBox.Text.ToUpper().Trim();

				if (x == null)
				{
					if (newstr == "")
					{
						OnRemoveItem();
					}
					if (BaseApplication.App.MultiDataCache.CheckInstrumentAvailable(newstr))
					{
						OnRemoveItem();
						// The new item is built with a null panel and the application's settings,
						// then announced through OnAddItem.
						item = new Infor(BaseApplication.App.MultiDataCache.getInstrumentByName(newstr), BaseApplication.App, (InformerPanel)null, BaseApplication.App.Settings);
						OnAddItem(item);
					}
					else 
						return;
				}
				else 
				{
					if (newstr == "")
					{
						((Infor)item).remove();
						OnRemoveItem();
					} 
					else if (x.instrument != null && x.instrument.Name != newstr && ((IDataCacheBusinessObject)x.instrument).DataCache.CheckInstrumentAvailable(newstr))
					{
						x.changeSymbol(newstr);
						UpdateData();
						fillLots();
					}
				}
			}
			else if (item == null)
				OnRemoveItem();
			//------------------------------------------------------
			this.Controls.Remove(newTextBox);
			newTextBox = null;
			isEditingNow = false;
			setLabels();
			this.Update();
			this.Refresh();
			this.Invalidate();
		}
		#endregion

		#region DrawDownArrow
		/// <summary>
		/// Fills a seven-point arrow pointing down. The shaft spans x = wid to 2·wid and y = 2·hei
		/// to 3·hei, and the head widens to wid/2 through 2.5·wid with its tip at (1.5·wid, 4·hei).
		/// For a 180×134 cell (wid = 20, hei = 13) the tip lands at (30, 52).
		/// </summary>
		private void DrawDownArrow(System.Drawing.Graphics gr, int wid, int hei)
		{
			System.Drawing.SolidBrush  myBrush = new System.Drawing.SolidBrush(colorDown);
			System.Drawing.Point[] points = new Point[7];
			points[0] = new Point(2*wid,  2*hei + option);
			points[1] = new Point(2*wid,  3*hei + option);
			points[2] = new Point(2*wid + wid/2,  3*hei + option);
			points[3] = new Point((int)(wid + wid/2), 4*hei + option);
			points[4] = new Point((int)(wid/2),  3*hei + option);
			points[5] = new Point((int)(wid),    3*hei + option);
			points[6] = new Point((int)(wid),    2*hei + option);
			
			gr.FillPolygon(myBrush, points, System.Drawing.Drawing2D.FillMode.Alternate);
			
		}
		#endregion

		#region DrawUpArrow
		/// <summary>
		/// Mirror of DrawDownArrow. The shaft runs from 4·hei up to 3·hei, and the head's tip is at
		/// (1.5·wid, 2·hei).
		/// </summary>
		private void DrawUpArrow(System.Drawing.Graphics gr, int wid, int hei)
		{
			System.Drawing.SolidBrush  myBrush = new System.Drawing.SolidBrush(colorUp);
			System.Drawing.Point[] points = new Point[7];
			points[0] = new Point((int)(wid),    4*hei + option);
			points[1] = new Point((int)(wid),    3*hei + option);
			points[2] = new Point((int)(wid/2),  3*hei + option);
			points[3] = new Point((int)(wid + wid/2), 2*hei + option);
			points[4] = new Point(2*wid + (int)(wid/2),  3*hei + option);
			points[5] = new Point(2*wid,  3*hei + option);
			points[6] = new Point(2*wid,  4*hei + option);


			gr.FillPolygon(myBrush, points, System.Drawing.Drawing2D.FillMode.Alternate);
		
		}
		#endregion

		#region OnPaint
		/// <summary>
		/// Draws the shared divider line at 9/20 of the height, inset by a twelfth of the width on
		/// each side, then the arrow chosen by alertValue's sign. The spread bar is drawn only when
		/// the usable area is at least 120×120. For a 180×134 cell the line starts at x = 15, runs
		/// 150 pixels and lies at y = 60.
		/// </summary>
		protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
		{
			base.OnPaint(e);

			int width = this.Width/12;
			int height = this.Height/3;

	
	
			DrawGradientHLine(e.Graphics,  width, (int)((this.Height/20f)*9f), this.Width - 2*width, Color.Gray);
		
			if (alertValue > 0)
			{
				DrawUpArrow(e.Graphics, this.Width/9, this.Height/10);
			}
			else 
				if (alertValue < 0)
			{
				DrawDownArrow(e.Graphics, this.Width/9, this.Height/10);
			}



			int buttonHeight = User32.GetSystemMetrics(SM_CXEDGE);
			int buttonWidth = User32.GetSystemMetrics(SM_CYFRAME);

			// Records the painted size so that the next OnResize at this size skips relayout.
			cell_width = this.Width;
			cell_height = this.Height;

			int wid2 = this.Width - (buttonHeight + buttonWidth);
			int hei2 = this.Height - (buttonHeight + buttonWidth);

			const int minWidth = 120;
			const int minHeight = 120;

			if(hei2 >= minHeight && wid2 >= minWidth) 
				DrawSpread(e.Graphics);
	


			// Repaints the edit box after the cell so the cell's drawing does not leave it stale.
			if(newTextBox != null)
			{
				newTextBox.Update();
				newTextBox.Refresh();
			}

		}
		#endregion

		#region DrawGradientHLine
		/// <summary>
		/// Draws a horizontal line in three parts: a solid center covering 4/6 of w, and end sixths
		/// whose alpha ramps by 128/(w/6) per pixel. The left ramp rises from 127 toward 255 and
		/// the right one falls from 254 toward 126. For w = 150 the step is 5.12, so the left ends
		/// run 127 to 250 and the right ends 254 to 131. When w/6 is 0 the ramp loops do not run
		/// and only the center is drawn.
		/// </summary>
		public void DrawGradientHLine(System.Drawing.Graphics gr, int x0, int y0, int w, Color col)
		{
			int firstW = w/6;
			int lastW = w/6;
			int centerW = w - (firstW + lastW);

			gr.DrawLine(new Pen(col), x0 + firstW, y0, x0 + firstW + centerW , y0);

			int r = col.R;
			int g = col.G;
			int b = col.B;

			float step = 128.0f/firstW;

			for (int i = 0; i < firstW; i++) 
			{
				Color tmp = Color.FromArgb(255 - (int)(step*(firstW-i)), r,g,b);
				gr.DrawLine(new Pen(tmp), x0 + i, y0, x0 + i + 1, y0);
			}



			step = 128.0f/lastW;
			for (int i = 0; i < lastW; i++) 
			{
				Color tmp = Color.FromArgb(126 + (int)(step*(lastW-i)), r,g,b);
				gr.DrawLine(new Pen(tmp), x0 + firstW + centerW + i, y0, x0 + firstW + centerW + i + 1, y0);
			}



		}
		#endregion


		//***********************************************************
		//***  РИСОВАНИЕ СПРЕДА
		//***********************************************************
		#region DrawSpread
		public void DrawSpread(System.Drawing.Graphics gr)
		{
			// Colors the bar by spread in pips, using the 0.0001 unit: narrow (p = 2) is shorter,
			// spanning 2/12 to 10/12 of the width, while medium and wide use p = 1, spanning 1/12
			// to 11/12. The bar height is Height/15 clamped to 2..5, and it sits at 10.7 ×
			// Height/15. For a 180×134 cell a narrow bar is x = 30, width 120, y = 95, height 5.
			if(spreadVisible)
			{
				System.Drawing.SolidBrush myBrush = new System.Drawing.SolidBrush(wideColor);
				float	spread = (_ask - _bid);
				float meter	= 0.0001f;
				int p = 1;

				if (spread <= (meter * narrowPips)) 
				{
					myBrush = new System.Drawing.SolidBrush(narrowColor);
					p = 2;
				} 
				else 
					if (spread <= (meter * mediumPips)) 
					myBrush = new System.Drawing.SolidBrush(mediumColor);

				
				float fHeight = this.Height/15f;
				int iHeight = (int)fHeight;
				//-------------------------------
				if (iHeight > 5) iHeight = 5;
				if (iHeight < 2) iHeight = 2;
				//----------------------------
				
				
				int width = this.Width/12;
				int height = this.Height/3;
				gr.FillRectangle(myBrush, (Width/12)*p, (int)(fHeight*10.7f), (Width/12)*(12-p*2), iHeight);
			}
		}
		#endregion

		#region DemoMode
		public override void DemoMode()
		{
			base.DemoMode();
		}
		#endregion

		#region UpdateData
		/// <summary>
		/// Runs on the UI thread: a call from another thread is marshalled through Invoke and that
		/// call returns. It copies the quote into bid/ask fields and label text. If any label text
		/// length changes, setLabels refits fonts; otherwise only a repaint is requested. Nothing
		/// but the symbol name changes when there is no quote.
		/// </summary>
		public override void UpdateData()
		{
			if (this.InvokeRequired)
			{
				this.Invoke(new InformerCellOld.EmptyHandler(this.UpdateData)); 
				return;
			}
			//-------------------------------------------
			Infor _item = this.item as Infor;

			if (_item.instrument != null)
			{
				_instrument.Text = _item.instrument.Name;
				if(_item.instrument.LastQuote != null)
				{
					Quote1Message message = _item.instrument.LastQuote;
					IInstrument instr = _item.instrument;

					bool normalize = false;

					// Scales the bid minus the previous close by 100000 and truncates. For
					// example, bid 1.23460 against close 1.23450 gives about 10, which draws the
					// up arrow. A difference under 0.00001 truncates to 0 and no arrow is drawn.
					alertValue = (int)(( message.Bid - instr.Close) * 100000);

					_bid = message.Bid;
					_ask = message.Ask;


					// Any change in the symbol's text length means the label's font must be
					// refitted.
					if (_instrument.Text.Length != instr.Name.Length) normalize = true;

					_instrument.Text = instr.Name;
					string askText  = instr.formatPrice(_ask);
					string bidText = instr.formatPrice(_bid);
				
					// In option mode the text comes from the prices set by SetOptionPrice, with
					// four decimals, while _bid and _ask, and so the spread bar, still come from
					// the quote.
					if(optionMode) 
					{
						bidText = tempBid.ToString("f4");
						askText  = tempAsk.ToString("f4");
					}

					//********bid ************
					if (bidText.Length > 2) 
					{
						string s1_, s2_, s3_; 
						// An even precision puts the last two characters in the small label and
						// leaves the sub-pip label empty, so "1.2345" splits as "1.23"/"45"/"". An
						// odd precision moves the final character to the sub-pip label, so
						// "1.23456" splits as "1.23"/"45"/"6". Text of 2 characters or fewer
						// leaves the labels unchanged.
						if (instr.getPrecision() % 2 == 0) 
						{
							s1_ = bidText.Substring(0, bidText.Length - 2);
							s2_ = bidText.Substring(bidText.Length - 2);
							s3_ = "";
						}
						else 
						{
							s1_ = bidText.Substring(0, bidText.Length - 3);
							s2_ = bidText.Substring(bidText.Length - 3, 2);
							s3_ = bidText.Substring(bidText.Length - 1, 1);
						}
						// Relayout is triggered only by length changes, because calcMeasure's font
						// depends on text length rather than on the digits.
						if (s1_.Length != _bidBig.Text.Length || 
							s2_.Length != _bidSmall.Text.Length ||
							s3_.Length != _bidSmallPips.Text.Length) 
							normalize = true;
						_bidBig.Text   = s1_;
						_bidSmall.Text = s2_;
						_bidSmallPips.Text = s3_;
					}
				
					//********ask pips************
					if (askText.Length > 2) 
					{
						string s1_, s2_, s3_; 
						if (instr.getPrecision() % 2 == 0) 
						{
							s1_ = askText.Substring(0, askText.Length - 2);
							s2_ = askText.Substring(askText.Length - 2);
							s3_ = "";
						}
						else 
						{
							s1_ = askText.Substring(0, askText.Length - 3);
							s2_ = askText.Substring(askText.Length - 3, 2);
							s3_ = askText.Substring(askText.Length - 1, 1);
						}
						if (s1_.Length != _askBig.Text.Length || 
							s2_.Length != _askSmall.Text.Length ||
							s3_.Length != _askBigPips.Text.Length) 
							normalize = true;
						_askBig.Text   = s1_;
						_askSmall.Text = s2_;
						_askBigPips.Text = s3_;
					}

					if (normalize) setLabels();
					this.Invalidate();
				}

			}
		}
		#endregion

		#region BeginEditMode
		/// <summary>
		/// External cells never enter symbol editing.
		/// </summary>
		public override void BeginEditMode()
		{
			if (externalUsing) return;
			base.BeginEditMode ();
			DoEditSymbol();
		}
		#endregion

		#region EndEditMode
		/// <summary>
		/// With apply true the typed symbol is committed; otherwise the edit is cancelled. The same
		/// path as Enter and Escape is used.
		/// </summary>
		public override void EndEditMode(bool apply)
		{
			OnKeyDown(apply, 27);
		}
		#endregion

		#region AllowCreateNewCells
		/// <summary>
		/// Для создания новых ячеек данного типа
		/// </summary>
		public override bool AllowCreateNewCells 
		{
			get
			{
				return true;
			}
		}
		#endregion

		#region GetDefaultSize
		public override System.Drawing.Size GetDefaultSize()
		{
			return new System.Drawing.Size(150, 130);
		}
		#endregion

		#region Lock
		/// <summary>
		/// Locking also disables the lot and order-type combos, so neither can change while the
		/// cell is locked. The buy and sell handlers check the lock separately.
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
				lotsChoice2.Enabled = !value;
			}

		}
		#endregion

		#region IOrderParam
		/// <summary>
		/// Index 0 is the "Market" item added in the constructor; any other index is treated as
		/// limit.
		/// </summary>
		protected override int GetOrderType
		{
			get
			{
				if (lotsChoice2.SelectedIndex == 0) return ORDER_TYPE_MARKET;
				else return ORDER_TYPE_SIMPLE_LIMIT;
			}
		}
		#endregion

		#region IPriceParam

		/// <summary>
		/// A market order takes the base class's price. A limit order uses the value typed into the
		/// limit-price box.
		/// </summary>
		protected override double GetPrice(int m_lBuySell)
		{
			if(lotsChoice2.SelectedIndex == 0)
				return base.GetPrice(m_lBuySell);
			else 
				return (double)lotsChoice3.Value;
		}
		
		#endregion

		#region LockControl
		private delegate void BlockStateHandler(bool blocked);

		/// <summary>
		/// Enables or disables both trade buttons and passes the state on to every LockControls
		/// subscriber.
		/// </summary>
		private void LockControl(bool blocked)
		{
			_buyButton.Enabled = !blocked;
			_sellButton.Enabled = !blocked;

			if (LockControls_ != null)
				LockControls_(blocked);
		}
		#endregion

		#region updateColors
		/// <summary>
		/// Pushes the current static colors onto the cell and its labels. Required after any change
		/// to those fields, because the labels keep their own ForeColor copies.
		/// </summary>
		public void updateColors() 
		{
			BackColor = cellBackColor;
			_instrument.ForeColor = instrColor;

			_sellButton.ForeColor = Color.Black;
			_buyButton.ForeColor = Color.Black;
			_bidSmall.ForeColor = pipColor;
			_askSmall.ForeColor = pipColor;
			_bidBig.ForeColor = handleColor;
			_askBig.ForeColor = handleColor;
			_bidSmallPips.ForeColor = subpipColor;
			_askBigPips.ForeColor = subpipColor;
		}
		#endregion

		#region PluginName
		public override string PluginName
		{
			get
			{
				return "FXBoardCell";
			}
		}
		#endregion

		#region PluginID
		public override string PluginID
		{
			get
			{
				return "fxboardcellold:01.11.2007:bravoro";
			}
		}
		#endregion

		#region SetSelectedInterface
		/// <summary>
		/// A selected cell gets a 3D border and activeCellBackColor. Deselecting restores a single
		/// border and the shared cellBackColor.
		/// </summary>
		public override void SetSelectedInterface(bool sel)
		{
			if (sel)
			{
				this.BorderStyle = BorderStyle.Fixed3D;
				this.BackColor = activeCellBackColor;
			}
			else
			{
				this.BorderStyle = BorderStyle.FixedSingle;
				this.BackColor = cellBackColor;
			}
		}
		#endregion

		#region DemoSetProperty
		public override void DemoSetProperty(System.Collections.ArrayList props)
		{
		}
		#endregion

		#region ApplyProperties
		/// <summary>
		/// Reapplies the shared colors to this cell and repaints it.
		/// </summary>
		public override void ApplyProperties()
		{
			updateColors();
			this.Invalidate();
		}
		#endregion

		#region ColorProperties
		/// <summary>
		/// Lists the color settings as ARGB ints under the "Colors" group. The display names are
		/// the keys that ColorPropertiesCallback and callBack read back, so both places must keep
		/// identical spelling, including "Select cell backgorund".
		/// </summary>
		public override System.Collections.ArrayList ColorProperties
		{
			get
			{
				System.Collections.ArrayList properties = new System.Collections.ArrayList();

				string colors = "Colors";
		
				properties.Add(new DynProperty("Cell background",	 InformerCellOld.cellBackColor.ToArgb(),  PROPERTY_COLOR, colors));
				// "Background" reads this cell's own BackColor, not a static field, so it reflects
				// whichever of the selected or normal colors is currently applied.
				properties.Add(new DynProperty("Background",		 this.BackColor.ToArgb(),				  PROPERTY_COLOR, colors));
				properties.Add(new DynProperty("Symbol Color",		 InformerCellOld.instrColor.ToArgb(),	  PROPERTY_COLOR, colors));
				properties.Add(new DynProperty("Up arrow",			 InformerCellOld.colorUp.ToArgb(),        PROPERTY_COLOR, colors));
				properties.Add(new DynProperty("Down arrow",		 InformerCellOld.colorDown.ToArgb(),      PROPERTY_COLOR, colors));
				properties.Add(new DynProperty("Lines",				 InformerCellOld.lineColor.ToArgb(),      PROPERTY_COLOR, colors));
				properties.Add(new DynProperty("Handle",			 InformerCellOld.handleColor.ToArgb(),    PROPERTY_COLOR, colors));
				properties.Add(new DynProperty("Pips",				 InformerCellOld.pipColor.ToArgb(),       PROPERTY_COLOR, colors));
				properties.Add(new DynProperty("Sub Pips",			 InformerCellOld.subpipColor.ToArgb(),    PROPERTY_COLOR, colors));
				properties.Add(new DynProperty("Select cell backgorund", InformerCellOld.activeCellBackColor.ToArgb(), PROPERTY_COLOR, colors));
				properties.Add(new DynProperty("Narrow spread",		 InformerCellOld.narrowColor.ToArgb(),    PROPERTY_COLOR, colors));
				properties.Add(new DynProperty("Medium spread",		 InformerCellOld.mediumColor.ToArgb(),    PROPERTY_COLOR, colors));
				properties.Add(new DynProperty("All other spread",	 InformerCellOld.wideColor.ToArgb(),      PROPERTY_COLOR, colors));
			
				return properties;
			}
		}
		#endregion

		#region ColorPropertiesCallback
		/// <summary>
		/// Expects every key from ColorProperties to be present. If a lookup or cast throws, the
		/// error is logged and the remaining assignments, along with updateColors and Invalidate,
		/// are skipped, while the colors already assigned stay changed.
		/// </summary>
		public override void ColorPropertiesCallback(System.Collections.ArrayList properties)
		{
			try 
			{
			InformerCellOld.narrowColor				= Color.FromArgb((int)DynProperty.getPropValue(properties, "Narrow spread"));
			InformerCellOld.mediumColor				= Color.FromArgb((int)DynProperty.getPropValue(properties, "Medium spread"));
			InformerCellOld.wideColor				= Color.FromArgb((int)DynProperty.getPropValue(properties, "All other spread"));
			InformerCellOld.cellBackColor				= Color.FromArgb((int)DynProperty.getPropValue(properties, "Cell background"));
			this.BackColor					= Color.FromArgb((int)DynProperty.getPropValue(properties, "Background"));
			InformerCellOld.colorUp					= Color.FromArgb((int)DynProperty.getPropValue(properties, "Up arrow"));
			InformerCellOld.colorDown			    	= Color.FromArgb((int)DynProperty.getPropValue(properties, "Down arrow"));
			InformerCellOld.lineColor				= Color.FromArgb((int)DynProperty.getPropValue(properties, "Lines"));
			InformerCellOld.handleColor				= Color.FromArgb((int)DynProperty.getPropValue(properties, "Handle"));
			InformerCellOld.pipColor					= Color.FromArgb((int)DynProperty.getPropValue(properties, "Pips"));
			InformerCellOld.subpipColor				= Color.FromArgb((int)DynProperty.getPropValue(properties, "Sub Pips"));
			activeCellBackColor				= Color.FromArgb((int)DynProperty.getPropValue(properties, "Select cell backgorund"));
			InformerCellOld.instrColor				= Color.FromArgb((int)DynProperty.getPropValue(properties, "Symbol Color"));

			updateColors();
			this.Invalidate();
			} 
			catch (Exception e)
			{
				Utils.log ("InformerCellOld::callback::Ошибка при применении настроек::" + e.Message);
			}
		}
		#endregion

		#region Properties
		/// <summary>
		/// Extends the base property list with a hidden PluginID, which callBack uses to reject
		/// settings from another plugin. It adds the same colors as ColorProperties plus the
		/// spread-bar toggle and the two pip thresholds, each grouped under a name built from
		/// PluginName.
		/// </summary>
		public override System.Collections.ArrayList Properties
		{
			get
			{
				System.Collections.ArrayList properties = base.Properties;

				string colors = "Colors";
				string param = "Parameters";

				string c_name = "Active board plugin (" + PluginName + ")";
		
				properties.Add(new DynProperty("PluginID",           PluginID,  PROPERTY_HIDDEN,"hidden"));
				properties.Add(new DynProperty("Cell background",	 InformerCellOld.cellBackColor.ToArgb(),  PROPERTY_COLOR, colors, c_name));
				properties.Add(new DynProperty("Background",		 this.BackColor.ToArgb(),                 PROPERTY_COLOR, colors, c_name));
				properties.Add(new DynProperty("Symbol Color",		 InformerCellOld.instrColor.ToArgb(),	  PROPERTY_COLOR, colors, c_name));
				properties.Add(new DynProperty("Up arrow",			 InformerCellOld.colorUp.ToArgb(),        PROPERTY_COLOR, colors, c_name));
				properties.Add(new DynProperty("Down arrow",		 InformerCellOld.colorDown.ToArgb(),      PROPERTY_COLOR, colors, c_name));
				properties.Add(new DynProperty("Lines",				 InformerCellOld.lineColor.ToArgb(),      PROPERTY_COLOR, colors, c_name));
				properties.Add(new DynProperty("Handle",			 InformerCellOld.handleColor.ToArgb(),    PROPERTY_COLOR, colors, c_name));
				properties.Add(new DynProperty("Pips",				 InformerCellOld.pipColor.ToArgb(),       PROPERTY_COLOR, colors, c_name));
				properties.Add(new DynProperty("Sub Pips",			 InformerCellOld.subpipColor.ToArgb(),    PROPERTY_COLOR, colors, c_name));
				properties.Add(new DynProperty("Select cell backgorund",InformerCellOld.activeCellBackColor.ToArgb(), PROPERTY_COLOR, colors, c_name));
				properties.Add(new DynProperty("Narrow spread",		 InformerCellOld.narrowColor.ToArgb(),    PROPERTY_COLOR, colors, c_name));
				properties.Add(new DynProperty("Medium spread",		 InformerCellOld.mediumColor.ToArgb(),    PROPERTY_COLOR, colors, c_name));
				properties.Add(new DynProperty("All other spread",	 InformerCellOld.wideColor.ToArgb(),      PROPERTY_COLOR, colors, c_name));
				properties.Add(new DynProperty("Spread Meter Visible", InformerCellOld.spreadVisible,  PROPERTY_BOOL, param, c_name));

				// Thresholds are edited as whole pips from 0 to 1000, so fractional defaults would
				// be truncated here by the int cast.
				DynProperty prop = new DynProperty("Narrow pips(less or equal)", (int)InformerCellOld.narrowPips,  PROPERTY_INT, param, c_name);
				prop.Minimal = 0.0;
				prop.Maximal = 1000;
				prop.Increment = 1.0;
				prop.DecimalPlaces = 0;
				properties.Add(prop);

				prop = new DynProperty("Medium pips(less or equal)", (int)InformerCellOld.mediumPips,  PROPERTY_INT, param, c_name);
				prop.Minimal = 0.0;
				prop.Maximal = 1000;
				prop.Increment = 1.0;
				prop.DecimalPlaces = 0;
				properties.Add(prop);
			
				return properties;
			}
		}
		#endregion

		#region callBack
		/// <summary>
		/// Applies a property list produced by Properties. A mismatched PluginID aborts before
		/// anything changes. Each key is applied only when present, so partial lists are accepted.
		/// The base class then gets the list, and any exception is logged with the settings applied
		/// so far left in place.
		/// </summary>
		public override void callBack(System.Collections.ArrayList properties)
		{
			try 
			{
				DynProperty id = DynProperty.getPropertyByName(properties, "PluginID");
				if(id != null && id.Value.ToString() != PluginID)
				{
					Utils.log ("InformerCellOld::callback::Попытка применить настройки другого плагина::");
					return;
				}

			DynProperty prop =  DynProperty.getPropertyByName(properties, "Narrow spread");
			if(prop != null)
				InformerCellOld.narrowColor			= Color.FromArgb((int)DynProperty.getPropValue(properties, "Narrow spread"));
			prop =  DynProperty.getPropertyByName(properties, "Medium spread");
			if(prop != null)
				InformerCellOld.mediumColor			= Color.FromArgb((int)DynProperty.getPropValue(properties, "Medium spread"));
			prop =  DynProperty.getPropertyByName(properties, "All other spread");
			if(prop != null)
				InformerCellOld.wideColor				= Color.FromArgb((int)DynProperty.getPropValue(properties, "All other spread"));
			prop =  DynProperty.getPropertyByName(properties, "Cell background");
			if(prop != null)
				InformerCellOld.cellBackColor				= Color.FromArgb((int)DynProperty.getPropValue(properties, "Cell background"));
			prop =  DynProperty.getPropertyByName(properties, "Background");
			if(prop != null)
				this.BackColor					= Color.FromArgb((int)DynProperty.getPropValue(properties, "Background"));
			prop =  DynProperty.getPropertyByName(properties, "Up arrow");
			if(prop != null)
				InformerCellOld.colorUp					= Color.FromArgb((int)DynProperty.getPropValue(properties, "Up arrow"));
			prop =  DynProperty.getPropertyByName(properties, "Down arrow");
			if(prop != null)
				InformerCellOld.colorDown			    	= Color.FromArgb((int)DynProperty.getPropValue(properties, "Down arrow"));
			prop =  DynProperty.getPropertyByName(properties, "Lines");
			if(prop != null)
				InformerCellOld.lineColor				= Color.FromArgb((int)DynProperty.getPropValue(properties, "Lines"));
			prop =  DynProperty.getPropertyByName(properties, "Handle");
			if(prop != null)
				InformerCellOld.handleColor				= Color.FromArgb((int)DynProperty.getPropValue(properties, "Handle"));
			prop =  DynProperty.getPropertyByName(properties, "Pips");
			if(prop != null)
				InformerCellOld.pipColor				= Color.FromArgb((int)DynProperty.getPropValue(properties, "Pips"));
			prop =  DynProperty.getPropertyByName(properties, "Sub Pips");
			if(prop != null)
				InformerCellOld.subpipColor				= Color.FromArgb((int)DynProperty.getPropValue(properties, "Sub Pips"));

			prop =  DynProperty.getPropertyByName(properties, "Select cell backgorund");
			if(prop != null)
				activeCellBackColor					= Color.FromArgb((int)DynProperty.getPropValue(properties, "Select cell backgorund"));
			
			prop =  DynProperty.getPropertyByName(properties, "Symbol Color");
			if(prop != null)				
				InformerCellOld.instrColor				= Color.FromArgb((int)DynProperty.getPropValue(properties, "Symbol Color"));

			prop =  DynProperty.getPropertyByName(properties, "Narrow pips(less or equal)");
			// Stored values are pip counts; DrawSpread multiplies them by 0.0001 when it
			// classifies the spread.
			if(prop != null)
				InformerCellOld.narrowPips				= (int)DynProperty.getPropValue(properties, "Narrow pips(less or equal)");
			prop =  DynProperty.getPropertyByName(properties, "Medium pips(less or equal)");
			if(prop != null)
				InformerCellOld.mediumPips				= (int)DynProperty.getPropValue(properties, "Medium pips(less or equal)");

				prop =  DynProperty.getPropertyByName(properties, "Spread Meter Visible");
				if(prop != null)
					InformerCellOld.spreadVisible =	(bool)DynProperty.getPropValue(properties, "Spread Meter Visible");


			// Runs after this class's keys are applied, so base-level settings are handled last,
			// before the colors are pushed onto the labels.
			base.callBack(properties);



			updateColors();
			this.Invalidate();
			} 
			catch (Exception e)
			{
				Utils.log ("InformerCellOld::callback::Ошибка при применении настроек::" + e.Message);
			}
		}

		#endregion

		#region ExternalUse
		/// <summary>
		/// Turns the cell into a fixed, non-movable embedded view. The close and lookup buttons are
		/// hidden, BeginEditMode is disabled through externalUsing, and setLabels switches to the
		/// single-row lot layout. The cell is registered as a listener on its item when the item is
		/// an Infor.
		/// </summary>
		public override void ExternalUse()
		{
			this.AllowMoving = false;
			base.externalUsing = true;
			this.MinimumSize = new Size(170, 130);
			this.BorderStyle = BorderStyle.FixedSingle;
			_close.Visible = false;
			_lookup.Visible = false;
			Infor _item = this.item as Infor;
			if (_item != null)
				_item.addItemListener(this);
		}
		#endregion

		#region LockControls
		/// <summary>
		/// Custom accessors keep subscribers in LockControls_, which LockControl invokes.
		/// </summary>
		public event LockControlsHandler LockControls
		{
			add	
			{
				LockControls_ += value;
			}
			remove
			{
				LockControls_ -= value;
			}
		}
		#endregion

		#region IOptionCell
		/// <summary>
		/// Only stores the flag. It takes effect on the next UpdateData, for example the one
		/// SetOptionPrice triggers.
		/// </summary>
		public bool OptionMode
		{
			get 
			{
				return optionMode;
			}
			set
			{
				optionMode = value;
			}
		}
		#endregion

		#region SetOptionPrice
		/// <summary>
		/// Stores the option prices and redraws through UpdateData. The values are shown only while
		/// OptionMode is true, and only when the instrument has a last quote, since UpdateData
		/// formats nothing without one.
		/// </summary>
		public void SetOptionPrice(float bid, float ask, float prevClose)
		{
			tempBid= bid;
			tempAsk = ask;
			tempPrevClose = prevClose;
			UpdateData();
		}
		#endregion

		#region SetOptionInfo
		public void SetOptionInfo()
		{
		}
		#endregion

		/// <summary>
		/// Parameterless delegate used by UpdateData to re-invoke itself on the UI thread.
		/// </summary>
		public delegate void EmptyHandler();		
	}
}
