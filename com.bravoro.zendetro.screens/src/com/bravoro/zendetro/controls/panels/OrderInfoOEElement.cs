/*
 * Shows, for one account, route, instrument and quantity, the initial and maintenance margin on
 * both sides, plus commission, swaps and nominal value, and colours each margin cell against the
 * account's levels. Setting Symbol registers the panel with the account's quote controller, and
 * both a quote arriving through newQuote and an Amount change lead to UpdateInfo. UpdateInfo moves
 * to the UI thread, converts the quantity to lots and fills the labels from the account's data
 * cache. PanelOrientation moves the same labels between a five-row side-by-side table and a
 * ten-row stacked one. Account must be set before Symbol for quotes to arrive, and Destroy must be
 * called before the panel is dropped.
 */
#region Using directives

using System;

using System.Threading;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.util;
using com.bravoro.zendetro.message;

#endregion

namespace com.bravoro.zendetro.controls.panels
{
	/// <summary>
	/// The panel passes itself to the quote controller's addListener and removeListener, keyed by
	/// the instrument name with a trailing argument of 1 in both calls.
	/// </summary>
	public class OrderInfoOEElement : System.Windows.Forms.UserControl, IQuoteListener
	{
        /// <summary>
        /// Must be assigned before Symbol, because only the Symbol setter subscribes. Its DataCache
        /// supplies the quote controller, lot sizes, margins and routes. While it is null,
        /// UpdateInfo applies only visibility and layout.
        /// </summary>
        public Account Account;
		/// <summary>
		/// Changed only through the Symbol setter, so the quote subscription stays keyed to the
		/// current name.
		/// </summary>
		private com.bravoro.zendetro.cache.IInstrument _symbol;
		/// <summary>
		/// Quantity as entered, in lots or in units depending on sessionSettings.ShowLots.
		/// UpdateInfo converts it to lots on every refresh.
		/// </summary>
		private double _amount = 0;
        /// <summary>
        /// UpdateInfo computes values only once this is non-null, and it looks the name up in the
        /// data cache.
        /// </summary>
        public string Route;
        /// <summary>
        /// Starts as Vertical, which matches the cells the designer assigns. Only the
        /// PanelOrientation setter writes it. UpdateInfo, OnResize and GetActualHeight read it to
        /// pick row heights, the width rule and the reported height.
        /// </summary>
        private System.Windows.Forms.Orientation _orientation = System.Windows.Forms.Orientation.Vertical;


        private MultiDataCache
            dataCache;
    
        /// <summary>
        /// Only its ShowLots flag is read, to decide whether Amount needs converting from units to
        /// lots.
        /// </summary>
        private SessionSettings
            sessionSettings;

        #region public methods

		/// <summary>
		/// InitializeComponent must run first, because the font and caption assignments below use
		/// labels it creates.
		/// </summary>
		public OrderInfoOEElement(MultiDataCache multiDataCache, SessionSettings sessionSettings)
		{
			// Required for Windows Form Designer support
			InitializeComponent();

			dataCache = multiDataCache;
            this.sessionSettings = sessionSettings;

            // Fonts are given in pixels, and AutoScaleMode is None, so the text keeps the size the
            // fixed row heights were laid out for.
            this._bidValueLabel.Font = new Font("Microsoft Sans Serif", 11, GraphicsUnit.Pixel);
            this._askValueLabel.Font = new Font("Microsoft Sans Serif", 11, GraphicsUnit.Pixel);
            this._swapsSellLabel.Font = new Font("Microsoft Sans Serif", 11, GraphicsUnit.Pixel);
            this._swapsBuyLabel.Font = new Font("Microsoft Sans Serif", 11, GraphicsUnit.Pixel);
            this._commBuyLabel.Font = new Font("Microsoft Sans Serif", 11, GraphicsUnit.Pixel);
            this._commSellLabel.Font = new Font("Microsoft Sans Serif", 11, GraphicsUnit.Pixel);
            this._maintMarginB.Font = new Font("Microsoft Sans Serif", 11, GraphicsUnit.Pixel);
            this._maintMarginA.Font = new Font("Microsoft Sans Serif", 11, GraphicsUnit.Pixel);
            this._initMarginB.Font = new Font("Microsoft Sans Serif", 11, GraphicsUnit.Pixel);
            this._initMarginA.Font = new Font("Microsoft Sans Serif", 11, GraphicsUnit.Pixel);
            this._nameLotSizeLabel.Font = new Font("Microsoft Sans Serif", 11, GraphicsUnit.Pixel);
            this._labelComm.Font = new Font("Microsoft Sans Serif", 11, GraphicsUnit.Pixel);
            // label5, label1 and label2 are the swaps, initial-margin and maintenance-margin
            // captions, according to their designer text.
            this.label5.Font = new Font("Microsoft Sans Serif", 11, GraphicsUnit.Pixel);
            this.label1.Font = new Font("Microsoft Sans Serif", 11, GraphicsUnit.Pixel);
            this.label2.Font = new Font("Microsoft Sans Serif", 11, GraphicsUnit.Pixel);

            // Runs after the designer setup, so the resource text replaces the designer captions.
            this.Localize();
		}

        /// <summary>
        /// Only the two margin captions are translated. The others keep their designer text.
        /// </summary>
        public void Localize()
		{
            this.label1.Text = Resources.getResource("orderentry.orderinfo.initalmargin");
            this.label2.Text = Resources.getResource("orderentry.orderinfo.maintenancemargin");
		}

        /// <summary>
        /// The quote listener is removed only here, not in Dispose. Call this before dropping the
        /// panel so the quote controller stops calling it.
        /// </summary>
        public void Destroy() {
            // Uses the same condition as the Symbol setter's subscription, so a panel that never
            // had both set makes no call.
            if (this._symbol != null && this.Account != null) {
                // The name and the trailing 1 must match the values used in addListener.
                this.Account.DataCache.QuoteController.removeListener(this._symbol.Name, this, 1);
            }        
        }

        /// <summary>
        /// UpdateInfo reads this property, not the field. Assigning the instance that is already
        /// set does nothing, so it causes no second subscription and no refresh.
        /// </summary>
        public IInstrument Symbol
		{
			get
			{
				return _symbol;
			}
			set
			{
                // The listener is moved from the old symbol to the new one. With no account set,
                // nothing is subscribed, and setting the account later does not subscribe either.
                if (_symbol != value) {
                    if (_symbol != null && this.Account != null) {
                        this.Account.DataCache.QuoteController.removeListener(_symbol.Name, this, 1);
                    }
                    // The field is replaced only after the removal, so removeListener still
                    // receives the old name.
                    _symbol = value;
                    if (value != null && this.Account != null) {
                        this.Account.DataCache.QuoteController.addListener(value.Name, this, 1);
                        // The last known quote is pushed at once, so the panel fills without
                        // waiting for the next tick.
                        if (value.LastQuote != null) {
                            // Because newQuote also raises OnNewQuote, subscribers receive the
                            // stored quote whenever the symbol changes.
                            this.newQuote(value.LastQuote);
                        }
                    }
                }
			}
		}

        /// <summary>
        /// The account's margin level (its getter reads a stored 0 as 100), or 100 when the levels are shown as balance.
        /// </summary>
        private static float MarginLevelShown(Account account)
        {
            float marginLevel = account.MarginLevel;
            // Utils.showLevelsAsBalance is a static flag. With 100, setColor's first threshold
            // equals the margin itself. Example: margin 500 gives 500 / 100 * 100 = 500, so the
            // label turns pink when equity is at or below 500.
            if (Utils.showLevelsAsBalance)
            {
                marginLevel = 100;
            }
            return marginLevel;
        }

        /// <summary>
        /// The label passed in is recoloured in place. The trading and warning levels must be
        /// non-zero for their ratios to be finite.
        /// </summary>
        public void setColor(float initMarginAF, Account Account, Label initMarginA)
        {
            // The checks run from the strictest level to the loosest and the first match wins, so
            // the order must stay. Each test asks whether equity (Balance + Profit) is at or below
            // the margin expressed as a percentage of that level. Example: margin 500 with
            // MarginLevel 50 gives 500 / 50 * 100 = 1000, so equity of 1000 or less turns the
            // label pink.
            float marginLevel = MarginLevelShown(Account);
            // The division is done in double. A zero level with a positive margin gives positive
            // infinity, which always passes the test and picks that colour.
            if ((double)initMarginAF / (double)marginLevel * 100d >= Account.Balance + Account.Profit)
            {
                initMarginA.BackColor = Color.FromArgb(250, 218, 223);
                return;
            }
            // Example: margin 500 with TradingLevel 80 gives a threshold of 625, so equity of 625
            // or less selects this colour if the first test failed.
            if ((double)initMarginAF / (double)Account.TradingLevel * 100d >= Account.Balance + Account.Profit)
            {
                initMarginA.BackColor = Color.FromArgb(252, 184, 157);
                return;
            }
            // Example: margin 500 with WarningLevel 100 gives a threshold of 500.
            if ((double)initMarginAF / (double)Account.WarningLevel * 100d >= Account.Balance + Account.Profit)
            {
                initMarginA.BackColor = Color.LightYellow;
                return;
            }
            // Reached only when equity is above all three thresholds.
            initMarginA.BackColor = Color.FromArgb(203, 240, 210);
        }

        /// <summary>
        /// Called by newQuote and by the Amount setter. It only sends the call to the private
        /// overload on the control's thread.
        /// </summary>
        public void UpdateInfo()
        {
            // This needs a created window handle. Calling it from another thread before the handle
            // exists cannot be marshalled.
            if (this.InvokeRequired)
            {
                // Quotes can arrive off the UI thread, so the work is marshalled to the control's
                // thread. BeginInvoke does not wait, so the labels may still hold old values when
                // this returns. The dummy argument only satisfies the WaitCallback signature of
                // the private overload.
                this.BeginInvoke(new WaitCallback(this.UpdateInfo), new object[] { new object() });
                return;
            }
            // On the UI thread the refresh runs synchronously before this returns.
            this.UpdateInfo(null);
        }

        /// <summary>
        /// The argument is never read. It exists only so this method matches WaitCallback.
        /// </summary>
        private void UpdateInfo(Object state) {
            // The static flag is read on every refresh, so a change to it shows at the next quote
            // or Amount change.
            if (!Utils.showCommissionsOE)
            {
                // Hides the commission, swaps and nominal captions and their six values. The four
                // margin values and their two captions always stay visible.
                this._labelComm.Hide();
                this.label5.Hide();
                this._nameLotSizeLabel.Hide();
                this._commSellLabel.Hide();
                this._commBuyLabel.Hide();
                this._swapsBuyLabel.Hide();
                this._swapsSellLabel.Hide();
                this._bidValueLabel.Hide();
                this._askValueLabel.Hide();

                // Rows 2 to 4 hold commission, swaps and nominal value in the vertical layout, and
                // a height of 0 collapses them. In the horizontal layout, rows 2 and 3 hold the
                // maintenance caption and values, so they keep their height there.
                if (this._orientation == System.Windows.Forms.Orientation.Vertical)
                {
                    this.tableLayoutPanel1.RowStyles[2].Height = 0f;
                    this.tableLayoutPanel1.RowStyles[3].Height = 0f;
                    this.tableLayoutPanel1.RowStyles[4].Height = 0f;
                }
                else
                {
                    this.tableLayoutPanel1.RowStyles[2].Height = 23f;
                    this.tableLayoutPanel1.RowStyles[3].Height = 23f;
                    // In the horizontal layout, row 4 holds the commission caption, so it
                    // collapses along with the hidden labels.
                    this.tableLayoutPanel1.RowStyles[4].Height = 0f;
                }
            }
            else
            {
                // Reverses the hide branch above, label for label.
                this._labelComm.Show();
                this.label5.Show();
                this._nameLotSizeLabel.Show();
                this._commSellLabel.Show();
                this._commBuyLabel.Show();
                this._swapsBuyLabel.Show();
                this._swapsSellLabel.Show();
                this._bidValueLabel.Show();
                this._askValueLabel.Show();


                // These three rows are set the same way in both orientations. The horizontal rows
                // 5 to 9 are not touched here and keep the height PanelOrientation gave them.
                this.tableLayoutPanel1.RowStyles[2].Height = 23f;
                this.tableLayoutPanel1.RowStyles[3].Height = 23f;
                this.tableLayoutPanel1.RowStyles[4].Height = 23f;
            }

            // The extra 10 pixels cover the 5-pixel top padding and leave a small gap below the
            // table.
            this.Height = this.tableLayoutPanel1.Height + 10;

            // Until the account, route and symbol are all set, only the visibility and layout
            // above are applied, and the values keep their previous text.
            if (this.Account == null || this.Route == null || this.Symbol == null) {
                return;
            }

            decimal lots;

            // Converting the double to decimal throws OverflowException for values outside decimal
            // range. The unit-to-lot division below throws DivideByZeroException for a lot size of
            // 0. Both happen before the try block, so they leave this method.
            lots = (decimal)this._amount;
            // When amounts are entered in units rather than lots, they are converted to lots here.
            // Example: 250000 units with a lot size of 100000 gives 2.5 lots.
            if (!this.sessionSettings.ShowLots)
                lots = lots / (decimal)this.Account.DataCache.getLotSize(Symbol.Name, null);

            string accountNumber = this.Account.AcctNumber;
            string routeName = this.Route;

            // The ask-side column uses the 10000 argument and the bid-side column uses 10001. Keep
            // each pair matched with its A/B label.
            float initAskF = (float)Account.DataCache.getTotalMargin(Account, true, Symbol.Name, (float)lots, Const.VALUE_BUY, Utils.showFullMarginInOE);
            float initBidF = (float)Account.DataCache.getTotalMargin(Account, true, Symbol.Name, (float)lots, Const.VALUE_SELL, Utils.showFullMarginInOE);
            this._initMarginA.Text = Account.formatPrice((double)initAskF);
            this._initMarginB.Text = Account.formatPrice((double)initBidF);

            // This is the same query as the initial pair except that the second argument is false.
            // The (float) casts narrow the decimal lot count for all the margin, value and
            // commission calls.
            float maintenceAskF = (float)Account.DataCache.getTotalMargin(Account, false, Symbol.Name, (float)lots, Const.VALUE_BUY, Utils.showFullMarginInOE);
            float maintenceBidF = (float)Account.DataCache.getTotalMargin(Account, false, Symbol.Name, (float)lots, Const.VALUE_SELL, Utils.showFullMarginInOE);
            this._maintMarginA.Text = Account.formatPrice((double)maintenceAskF);
            this._maintMarginB.Text = Account.formatPrice((double)maintenceBidF);

            // Each figure is coloured against the account levels independently, so initial and
            // maintenance margin can show different colours.
            setColor(initAskF, Account, this._initMarginA);
            setColor(initBidF, Account, this._initMarginB);

            setColor(maintenceAskF, Account, this._maintMarginA);
            setColor(maintenceBidF, Account, this._maintMarginB);


            if (this.Symbol.LastQuote != null)
            {
                // Nominal value = price * lots * lot size, then converted by the quote's cross
                // price and the account's cross price. Example: bid 1.1 * 2.5 lots * 100000 =
                // 275000 before conversion. Without a last quote, the previous text stays.
                this._bidValueLabel.Text = Account.formatPrice((double)((float)(this.Symbol.LastQuote.Bid * (double)lots * this.Account.DataCache.getLotSize(Symbol.Name, null)) * this.Symbol.LastQuote.CrossPrice * this.Account.getCrossPrice()));
                // The product before the cross-price conversion is narrowed to float, so large
                // nominal values keep only about seven significant digits.
                this._askValueLabel.Text = Account.formatPrice((double)((float)(this.Symbol.LastQuote.Ask * (double)lots * this.Account.DataCache.getLotSize(Symbol.Name, null)) * this.Symbol.LastQuote.CrossPrice * this.Account.getCrossPrice()));
            }

            // Swaps scale with lots only and do not depend on the quote, so they are updated even
            // when there is no last quote.
            this._swapsSellLabel.Text = Account.formatPrice(Symbol.SwapSell * (double)lots * this.Account.getCrossPrice());
            // Example: SwapBuy of -3.5 with 2.5 lots and a cross price of 1 shows -8.75.
            this._swapsBuyLabel.Text = Account.formatPrice(Symbol.SwapBuy * (double)lots * this.Account.getCrossPrice());

            // Any failure in the commission or route lookup is logged and swallowed, so the margin
            // and value labels set above stay on screen.
            try {
                // The account's commission id is used as the key into the shared CommisionPlans
                // collection. If the stored value is not a CommisionPlan, the cast throws
                // InvalidCastException, which the outer catch logs.
                int comissionPlanId = this.Account.CommisionId;
                // A plan that is missing for the account's id leaves the commission labels
                // unchanged.
                CommisionPlan cp = (CommisionPlan) CommisionPlan.CommisionPlans[comissionPlanId];
                if (cp != null)
                {
                    // The commission level is chosen by the instrument's type id, so instruments
                    // of the same type share a level.
                    CommisionLevel cl = cp.getCommisionLevelByInstrTypeId(Symbol.getInstrumentTypeId());
                    // Commission needs a quote price. Without a last quote or a matching level,
                    // both commission labels keep their previous text.
                    if (cl != null && this.Symbol != null && this.Symbol.LastQuote != null)
                    {
                        // The buy figure is priced at the ask and the sell figure at the bid.
                        // Apart from the price, the first argument is the only one that differs.
                        // The result is converted by the account's cross price, as swaps are.
                        this._commBuyLabel.Text = Account.formatPrice(cl.calculateCommision(true, true, (float)lots, this.Symbol.LastQuote.Ask, this.Account.DataCache.getLotSize(Symbol.Name, null)) * this.Account.getCrossPrice());
                        this._commSellLabel.Text = Account.formatPrice(cl.calculateCommision(false, true, (float)lots, this.Symbol.LastQuote.Bid, this.Account.DataCache.getLotSize(Symbol.Name, null)) * this.Account.getCrossPrice());

                    }
                } 
                // Only the lookup itself is done here and its result is discarded. An exception
                // falls back to the first known route, and a failure there is ignored.
                try
                {
                    this.Account.DataCache.getRouteByName(routeName);
                }
                catch (Exception)
                {
                    try
                    {
                        // The length check keeps an empty route list from throwing on index 0.
                        if (this.Account.DataCache.getRoutesNames().Length > 0)
                        {
                            this.Account.DataCache.getRouteByName(this.Account.DataCache.getRoutesNames()[0]);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            catch (Exception exc)
            {
                // Only the exception message is logged, so the stack trace is lost.
                Utils.log("error in market order panel:setMargins()" + exc.Message);
            }
        }

        /// <summary>
        /// The message is passed only to OnNewQuote. The refresh reads Symbol.LastQuote when it
        /// runs, so it shows whatever quote the symbol holds at that moment.
        /// </summary>
        public void newQuote(QuoteMessage message)
        {
            // The panel is refreshed before subscribers hear of the quote. Because the refresh may
            // be queued, handlers can run before the labels change.
            this.UpdateInfo();
            if (this.OnNewQuote != null) {
                this.OnNewQuote(message);
            }
        }

        /// <summary>
        /// PanelOrientation also calls this directly with null, so base.OnResize and any Resize
        /// handlers receive a null argument in that case.
        /// </summary>
        protected override void OnResize(EventArgs e) {
            base.OnResize (e);
            // The horizontal layout uses percentage columns set by PanelOrientation, and this
            // method leaves them alone.
            if (this._orientation == System.Windows.Forms.Orientation.Vertical)
            {
                // In the vertical layout, narrow panels drop the caption column entirely so the
                // two value columns keep their room. The width checks avoid re-triggering layout
                // when nothing changes.
                if (this.Width < 350)
                {
                    if (this.tableLayoutPanel1.ColumnStyles[0].Width != 0)
                    {
                        this.tableLayoutPanel1.ColumnStyles[0].Width = 0;
                    }
                }
                else
                {
                    if (this.tableLayoutPanel1.ColumnStyles[0].Width != 173)
                    {
                        // 173 must match the designer's absolute first column and the width
                        // PanelOrientation sets for the vertical layout. Change all three
                        // together.
                        this.tableLayoutPanel1.ColumnStyles[0].Width = 173;
                    }
                }
            }
        }

        /// <summary>
        /// Write-only. Every assignment repositions every label, even when the value has not
        /// changed.
        /// </summary>
        public System.Windows.Forms.Orientation PanelOrientation
        {
            set
            {
                this._orientation = value;
                // The horizontal layout stacks each caption above its values in two equal columns,
                // using all ten 22-pixel rows. The third column is collapsed.
                if (value == System.Windows.Forms.Orientation.Horizontal)
                {
                    // Columns 0 and 1 each take half the width, for example 345 pixels each on a
                    // 690-pixel panel. Column 2 keeps its Percent size type but gets no share at a
                    // width of 0.
                    this.tableLayoutPanel1.ColumnStyles[0].SizeType = System.Windows.Forms.SizeType.Percent;
                    this.tableLayoutPanel1.ColumnStyles[1].SizeType = System.Windows.Forms.SizeType.Percent;
                    this.tableLayoutPanel1.ColumnStyles[2].Width = 0f;
                    this.tableLayoutPanel1.ColumnStyles[0].Width = 50f;
                    this.tableLayoutPanel1.ColumnStyles[1].Width = 50f;
                    // Ten 22-pixel rows give 220 pixels, the table height set in the designer.
                    this.tableLayoutPanel1.RowStyles[0].Height = 22f;
                    this.tableLayoutPanel1.RowStyles[1].Height = 22f;
                    this.tableLayoutPanel1.RowStyles[2].Height = 22f;
                    this.tableLayoutPanel1.RowStyles[3].Height = 22f;
                    this.tableLayoutPanel1.RowStyles[4].Height = 22f;
                    this.tableLayoutPanel1.RowStyles[5].Height = 22f;
                    this.tableLayoutPanel1.RowStyles[6].Height = 22f;
                    this.tableLayoutPanel1.RowStyles[7].Height = 22f;
                    this.tableLayoutPanel1.RowStyles[8].Height = 22f;
                    this.tableLayoutPanel1.RowStyles[9].Height = 22f;

                    // Each section is a caption row followed by a row of values, with the bid-side
                    // (B or sell) label in column 0 and the ask-side (A or buy) label in column 1.
                    this.tableLayoutPanel1.SetCellPosition(this._bidValueLabel, new TableLayoutPanelCellPosition(0, 9));
                    this.tableLayoutPanel1.SetCellPosition(this._askValueLabel, new TableLayoutPanelCellPosition(1, 9));


                    // The nominal caption sits in row 8 above its values in row 9, and the swaps
                    // caption in row 6 above its values in row 7.
                    this.tableLayoutPanel1.SetCellPosition(this._nameLotSizeLabel, new TableLayoutPanelCellPosition(0, 8));
                    this.tableLayoutPanel1.SetCellPosition(this._swapsSellLabel, new TableLayoutPanelCellPosition(0, 7));
                    this.tableLayoutPanel1.SetCellPosition(this._swapsBuyLabel, new TableLayoutPanelCellPosition(1, 7));
                    this.tableLayoutPanel1.SetCellPosition(this.label5, new TableLayoutPanelCellPosition(0, 6));

                    // The commission caption is in row 4 and its values in row 5. The maintenance
                    // section uses rows 2 and 3.
                    this.tableLayoutPanel1.SetCellPosition(this._commSellLabel, new TableLayoutPanelCellPosition(0, 5));
                    this.tableLayoutPanel1.SetCellPosition(this._commBuyLabel, new TableLayoutPanelCellPosition(1, 5));
                    this.tableLayoutPanel1.SetCellPosition(this._labelComm, new TableLayoutPanelCellPosition(0, 4));

                    this.tableLayoutPanel1.SetCellPosition(this._maintMarginB, new TableLayoutPanelCellPosition(0, 3));
                    this.tableLayoutPanel1.SetCellPosition(this._maintMarginA, new TableLayoutPanelCellPosition(1, 3));
                    this.tableLayoutPanel1.SetCellPosition(this.label2, new TableLayoutPanelCellPosition(0, 2));

                    this.tableLayoutPanel1.SetCellPosition(this._initMarginB, new TableLayoutPanelCellPosition(0, 1));
                    // label1 is not moved. Its designer cell (0, 0) is already the top caption row
                    // of this layout.
                    this.tableLayoutPanel1.SetCellPosition(this._initMarginA, new TableLayoutPanelCellPosition(1, 1));

                    // Reapplies the width rule for the new layout.
                    this.OnResize(null);
                }
                else
                {
                    this.tableLayoutPanel1.ColumnStyles[0].SizeType = System.Windows.Forms.SizeType.Absolute;
                    this.tableLayoutPanel1.ColumnStyles[1].SizeType = System.Windows.Forms.SizeType.Percent;
                    // Column 0 is set to 173 here whatever the panel width. The narrow-panel rule
                    // applies only at the next resize, because this branch does not call OnResize.
                    this.tableLayoutPanel1.ColumnStyles[0].Width = 173f;
                    this.tableLayoutPanel1.ColumnStyles[1].Width = 50f;
                    this.tableLayoutPanel1.ColumnStyles[2].Width = 50f;
                    this.tableLayoutPanel1.RowStyles[0].Height = 23f;
                    this.tableLayoutPanel1.RowStyles[1].Height = 23f;

                    // The vertical layout puts captions in column 0 and the two values beside
                    // them, using rows 0 to 4 only. Rows 2 to 4 follow the commission setting,
                    // matching UpdateInfo.
                    if (Utils.showCommissionsOE)
                    {
                        this.tableLayoutPanel1.RowStyles[2].Height = 23f;
                        this.tableLayoutPanel1.RowStyles[3].Height = 23f;
                        this.tableLayoutPanel1.RowStyles[4].Height = 23f;
                    }
                    else
                    {
                        this.tableLayoutPanel1.RowStyles[2].Height = 0f;
                        this.tableLayoutPanel1.RowStyles[3].Height = 0f;
                        this.tableLayoutPanel1.RowStyles[4].Height = 0f;
                    }
                    this.tableLayoutPanel1.RowStyles[5].Height = 0f;
                    this.tableLayoutPanel1.RowStyles[6].Height = 0f;
                    this.tableLayoutPanel1.RowStyles[7].Height = 0f;
                    this.tableLayoutPanel1.RowStyles[8].Height = 0f;
                    this.tableLayoutPanel1.RowStyles[9].Height = 0f;

                    // These cells match the designer's Controls.Add positions, with B labels in
                    // column 1 and A labels in column 2. label1 again stays at (0, 0).
                    this.tableLayoutPanel1.SetCellPosition(this._initMarginB, new TableLayoutPanelCellPosition(1, 0));
                    this.tableLayoutPanel1.SetCellPosition(this._initMarginA, new TableLayoutPanelCellPosition(2, 0));

                    this.tableLayoutPanel1.SetCellPosition(this._maintMarginB, new TableLayoutPanelCellPosition(1, 1));
                    this.tableLayoutPanel1.SetCellPosition(this._maintMarginA, new TableLayoutPanelCellPosition(2, 1));
                    this.tableLayoutPanel1.SetCellPosition(this.label2, new TableLayoutPanelCellPosition(0, 1));

                    this.tableLayoutPanel1.SetCellPosition(this._commSellLabel, new TableLayoutPanelCellPosition(1, 2));
                    this.tableLayoutPanel1.SetCellPosition(this._commBuyLabel, new TableLayoutPanelCellPosition(2, 2));
                    this.tableLayoutPanel1.SetCellPosition(this._labelComm, new TableLayoutPanelCellPosition(0, 2));

                    this.tableLayoutPanel1.SetCellPosition(this._swapsSellLabel, new TableLayoutPanelCellPosition(1, 3));
                    this.tableLayoutPanel1.SetCellPosition(this._swapsBuyLabel, new TableLayoutPanelCellPosition(2, 3));
                    this.tableLayoutPanel1.SetCellPosition(this.label5, new TableLayoutPanelCellPosition(0, 3));

                    this.tableLayoutPanel1.SetCellPosition(this._bidValueLabel, new TableLayoutPanelCellPosition(1, 4));
                    this.tableLayoutPanel1.SetCellPosition(this._askValueLabel, new TableLayoutPanelCellPosition(2, 4));
                    this.tableLayoutPanel1.SetCellPosition(this._nameLotSizeLabel, new TableLayoutPanelCellPosition(0, 4));

                    // The extra 20 pixels cover the top padding plus a margin below the table.
                    this.Height = this.tableLayoutPanel1.Height + 20;
                }
            }
        }

        /// <summary>
        /// The bid-side value comes before the ask-side value, separated by a slash.
        /// </summary>
        public string GetShortInfo()
        {
            // Example: with caption "Initial Margin:", bid 1.00 and ask 2.00, the first part reads
            // "Initial Margin: 1.00/2.00".
            return this.label1.Text + " " + this._initMarginB.Text + "/" + this._initMarginA.Text +
                    "; " + this.label2.Text + " " + this._maintMarginB.Text + "/" + this._maintMarginA.Text;
        }

        /// <summary>
        /// These are fixed heights for each combination of layout and commission visibility. They
        /// do not measure the table, so they must be kept in step with the row heights set above.
        /// </summary>
        public int GetActualHeight()
        {
            if (Utils.showCommissionsOE)
            {
                if (this._orientation == System.Windows.Forms.Orientation.Horizontal)
                {
                    return 260;
                }
                return 150;
            }
            if (this._orientation == System.Windows.Forms.Orientation.Horizontal)
            {
                return 120;
            }
            return 75;
        }
		#endregion

        #region properties
        /// <summary>
        /// It can be set from any thread, because UpdateInfo moves the refresh to the UI thread.
        /// </summary>
        public double Amount
        {
            get { return _amount; }
            // Every change of quantity triggers a full refresh, including the margin queries.
            set { _amount = value; this.UpdateInfo(); }
        }
        #endregion

        /// <summary>
        /// Raised from newQuote on the caller's thread, without any move to the UI thread.
        /// </summary>
        public event NewQuoteHandler OnNewQuote;
		#region Windows components declaration
		private IContainer components;
        private Label _commBuyLabel;
        private Label _labelComm;
        private Label _maintMarginB;
        private Label _maintMarginA;
        /// <summary>
        /// The B labels are filled from the VALUE_SELL queries and the A labels from the VALUE_BUY
        /// queries. GetShortInfo prints B before A.
        /// </summary>
        private Label _initMarginB;
        private Label _initMarginA;
        /// <summary>
        /// These two captions are the only ones Localize translates and the only ones GetShortInfo
        /// includes.
        /// </summary>
        private Label label2;
        private Label label1;
        private Label _askValueLabel;
        private Label _bidValueLabel;
        private Label _nameLotSizeLabel;
        private Label _swapsBuyLabel;
        private Label _swapsSellLabel;
        /// <summary>
        /// The swaps caption, hidden and shown together with the commission rows.
        /// </summary>
        private Label label5;
        private Label _commSellLabel;
        /// <summary>
        /// The designer sets AutoSize with GrowAndShrink, so its height follows the row heights.
        /// UpdateInfo and PanelOrientation size the panel from that height.
        /// </summary>
        private TableLayoutPanel tableLayoutPanel1;
        #endregion Windows components declaration

		protected override void Dispose( bool disposing )
		{
			if ( disposing && components != null )
			{
				components.Dispose();
			}
			// base.Dispose disposes the child controls, including the table and all its labels.
			base.Dispose( disposing );
		}

		#region component designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
		private void InitializeComponent()
		{
            this._commBuyLabel = new System.Windows.Forms.Label();
            this._labelComm = new System.Windows.Forms.Label();
            this._commSellLabel = new System.Windows.Forms.Label();
            this._maintMarginB = new System.Windows.Forms.Label();
            this._maintMarginA = new System.Windows.Forms.Label();
            this._initMarginB = new System.Windows.Forms.Label();
            this._initMarginA = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this._askValueLabel = new System.Windows.Forms.Label();
            this._bidValueLabel = new System.Windows.Forms.Label();
            this._nameLotSizeLabel = new System.Windows.Forms.Label();
            this._swapsBuyLabel = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this._swapsSellLabel = new System.Windows.Forms.Label();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // _commBuyLabel
            // 
            this._commBuyLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));           
            this._commBuyLabel.AutoEllipsis = true;
            this._commBuyLabel.BackColor = System.Drawing.Color.Transparent;
            this._commBuyLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._commBuyLabel.Location = new System.Drawing.Point(434, 46);
            this._commBuyLabel.Name = "commBuyLabel";
            this._commBuyLabel.Size = new System.Drawing.Size(253, 18);
            this._commBuyLabel.TabIndex = 57;
            this._commBuyLabel.Text = "0.00";       
            this._commBuyLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // _labelComm
            // 
            this._labelComm.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left)  
                | System.Windows.Forms.AnchorStyles.Right)));
            this._labelComm.AutoEllipsis = true;
            this._labelComm.Location = new System.Drawing.Point(2, 44);
            this._labelComm.Margin = new System.Windows.Forms.Padding(2, 0, 3, 0);
            this._labelComm.Name = "labelComm";
            this._labelComm.Size = new System.Drawing.Size(168, 22);
            this._labelComm.TabIndex = 56;
            this._labelComm.Text = "Commission:";
            this._labelComm.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _commSellLabel
            // 
            this._commSellLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));           
            this._commSellLabel.AutoEllipsis = true;
            this._commSellLabel.BackColor = System.Drawing.Color.Transparent;
            this._commSellLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._commSellLabel.Location = new System.Drawing.Point(178, 46);
            this._commSellLabel.Margin = new System.Windows.Forms.Padding(5, 0, 3, 0);
            this._commSellLabel.Name = "commSellLabel";
            this._commSellLabel.Size = new System.Drawing.Size(250, 18);
            this._commSellLabel.TabIndex = 55;
            this._commSellLabel.Text = "0.00";      
            this._commSellLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // _maintMarginA
            // 
            this._maintMarginA.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this._maintMarginA.AutoEllipsis = true;
            this._maintMarginA.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._maintMarginA.Location = new System.Drawing.Point(434, 24);
            this._maintMarginA.Name = "maintMarginA";
            this._maintMarginA.Size = new System.Drawing.Size(253, 18);
            this._maintMarginA.TabIndex = 49;           
            this._maintMarginA.Text = "0.00";
            this._maintMarginA.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // _initMarginA
            // 
            this._initMarginA.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));           
            this._initMarginA.AutoEllipsis = true;
            this._initMarginA.BackColor = System.Drawing.Color.Transparent;
            this._initMarginA.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._initMarginA.Location = new System.Drawing.Point(434, 2);
            this._initMarginA.Name = "initMarginA";
            this._initMarginA.Size = new System.Drawing.Size(253, 18);
            this._initMarginA.TabIndex = 48;            
            this._initMarginA.Text = "0.00";      
            this._initMarginA.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // _maintMarginB
            // 
            this._maintMarginB.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));           
            this._maintMarginB.AutoEllipsis = true;
            this._maintMarginB.BackColor = System.Drawing.Color.Transparent;
            this._maintMarginB.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._maintMarginB.Location = new System.Drawing.Point(178, 24);
            this._maintMarginB.Margin = new System.Windows.Forms.Padding(5, 0, 3, 0);
            this._maintMarginB.Name = "maintMarginB";
            this._maintMarginB.Size = new System.Drawing.Size(250, 18);
            this._maintMarginB.TabIndex = 47;            
            this._maintMarginB.Text = "0.00";      
            this._maintMarginB.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // _initMarginB
            // 
            this._initMarginB.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));           
            this._initMarginB.AutoEllipsis = true;
            this._initMarginB.BackColor = System.Drawing.Color.FromArgb(203, 240, 210);
            this._initMarginB.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._initMarginB.Location = new System.Drawing.Point(178, 2);
            this._initMarginB.Margin = new System.Windows.Forms.Padding(5, 0, 3, 0);
            this._initMarginB.Name = "initMarginB";
            this._initMarginB.Size = new System.Drawing.Size(250, 18);
            this._initMarginB.TabIndex = 46;      
            this._initMarginB.Text = "0.00";      
            this._initMarginB.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label2
            // 
            this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left)
                | System.Windows.Forms.AnchorStyles.Right)));
            this.label2.AutoEllipsis = true;
            this.label2.Location = new System.Drawing.Point(2, 22);
            this.label2.Margin = new System.Windows.Forms.Padding(2, 0, 3, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(168, 22);
            this.label2.TabIndex = 45;          
            this.label2.Text = "Maintenance Margin:";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left)
                | System.Windows.Forms.AnchorStyles.Right)));
            this.label1.AutoEllipsis = true;
            this.label1.Location = new System.Drawing.Point(2, 0);
            this.label1.Margin = new System.Windows.Forms.Padding(2, 0, 3, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(168, 22);
            this.label1.TabIndex = 44;           
            this.label1.Text = "Initial Margin:";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _askValueLabel
            // 
            this._askValueLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));           
            this._askValueLabel.AutoEllipsis = true;
            this._askValueLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._askValueLabel.Location = new System.Drawing.Point(434, 90);
            this._askValueLabel.Name = "askValueLabel";
            this._askValueLabel.Size = new System.Drawing.Size(253, 18);
            this._askValueLabel.TabIndex = 41;       
            this._askValueLabel.Text = "0.00";      
            this._askValueLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // _bidValueLabel
            // 
            this._bidValueLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));           
            this._bidValueLabel.AutoEllipsis = true;
            this._bidValueLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._bidValueLabel.Location = new System.Drawing.Point(178, 90);
            this._bidValueLabel.Margin = new System.Windows.Forms.Padding(5, 0, 3, 0);
            this._bidValueLabel.Name = "bidValueLabel";
            this._bidValueLabel.Size = new System.Drawing.Size(250, 18);
            this._bidValueLabel.TabIndex = 40;        
            this._bidValueLabel.Text = "0.00";      
            this._bidValueLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // _nameLotSizeLabel
            // 
            this._nameLotSizeLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left)
                | System.Windows.Forms.AnchorStyles.Right)));
            this._nameLotSizeLabel.AutoEllipsis = true;
            this._nameLotSizeLabel.Location = new System.Drawing.Point(2, 88);
            this._nameLotSizeLabel.Margin = new System.Windows.Forms.Padding(2, 0, 3, 0);
            this._nameLotSizeLabel.Name = "nameLotSizeLabel";
            this._nameLotSizeLabel.Size = new System.Drawing.Size(168, 22);
            this._nameLotSizeLabel.TabIndex = 39;           
            this._nameLotSizeLabel.Text = "Nominal value:";
            this._nameLotSizeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _swapsBuyLabel
            // 
            this._swapsBuyLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));           
            this._swapsBuyLabel.AutoEllipsis = true;
            this._swapsBuyLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._swapsBuyLabel.Location = new System.Drawing.Point(434, 68);
            this._swapsBuyLabel.Name = "swapsBuyLabel";
            this._swapsBuyLabel.Size = new System.Drawing.Size(253, 18);
            this._swapsBuyLabel.TabIndex = 60;            
            this._swapsBuyLabel.Text = "0.00";      
            this._swapsBuyLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label5
            // 
            this.label5.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left)
                | System.Windows.Forms.AnchorStyles.Right)));
            this.label5.AutoEllipsis = true;
            this.label5.Location = new System.Drawing.Point(2, 66);
            this.label5.Margin = new System.Windows.Forms.Padding(2, 0, 3, 0);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(168, 22);
            this.label5.TabIndex = 58;            
            this.label5.Text = "Swaps:";
            this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _swapsSellLabel
            // 
            this._swapsSellLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));           
            this._swapsSellLabel.AutoEllipsis = true;
            this._swapsSellLabel.BackColor = System.Drawing.Color.Transparent;
            this._swapsSellLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._swapsSellLabel.Location = new System.Drawing.Point(178, 68);
            this._swapsSellLabel.Margin = new System.Windows.Forms.Padding(5, 0, 3, 0);
            this._swapsSellLabel.Name = "swapsSellLabel";
            this._swapsSellLabel.Size = new System.Drawing.Size(250, 18);
            this._swapsSellLabel.TabIndex = 59;           
            this._swapsSellLabel.Text = "0.00";      
            this._swapsSellLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel1.BackColor = System.Drawing.Color.Transparent;
            this.tableLayoutPanel1.ColumnCount = 3;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 173F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Controls.Add(this.label1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this._initMarginA, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this._initMarginB, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.label2, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this._maintMarginB, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this._maintMarginA, 2, 1);
            this.tableLayoutPanel1.Controls.Add(this._labelComm, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this._commSellLabel, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this._commBuyLabel, 2, 2);
            this.tableLayoutPanel1.Controls.Add(this.label5, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this._swapsSellLabel, 1, 3);
            this.tableLayoutPanel1.Controls.Add(this._swapsBuyLabel, 2, 3);
            this.tableLayoutPanel1.Controls.Add(this._nameLotSizeLabel, 0, 4);
            this.tableLayoutPanel1.Controls.Add(this._bidValueLabel, 1, 4);
            this.tableLayoutPanel1.Controls.Add(this._askValueLabel, 2, 4);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.tableLayoutPanel1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 5);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 10;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 22F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 22F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 22F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 22F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 22F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 22F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 22F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 22F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 22F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 22F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(690, 220);
            this.tableLayoutPanel1.TabIndex = 61;
            // 
            // OrderInfoOEElement
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "OrderInfoOEElement";
            this.Padding = new System.Windows.Forms.Padding(0, 5, 0, 0);
            this.Size = new System.Drawing.Size(690, 265);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
		#endregion
	}
}
