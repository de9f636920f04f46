/// @file BetsOEElement.cs
/// @brief Defines BetsOEElement class in com.bravoro.zendetro.controls.panels namespace.
namespace com.bravoro.zendetro.controls.panels {
  using System;
  using System.ComponentModel;
  using System.Drawing;
  using System.Windows.Forms;
  using com.bravoro.zendetro.controls;
  using com.bravoro.zendetro.controls.element;
  using com.bravoro.zendetro.gui.element;
  using com.bravoro.zendetro.cache;
  using com.bravoro.zendetro.util;
  using com.bravoro.zendetro.message;
  
  /// <summary>
  /// Order-entry panel for a rise/fall bet. Raises NeedSubscribe when the bet terms change and
  /// NeedTrade when the trade button is clicked.
  /// </summary>
  public class BetsOEElement : System.Windows.Forms.UserControl {
    
    private com.bravoro.zendetro.cache.IInstrument InnerSelectedInstrument = null;
    
    /// <summary>
    /// Gates only NeedSubscribe. The ValueChanged handlers still update the comment and the range
    /// check while it is false.
    /// </summary>
    private bool InnerEnabledFireEvents = true;
    
    /// <summary>
    /// Required before the comment line and the bet price are built. It also supplies the currency
    /// label on the amount field.
    /// </summary>
    private com.bravoro.zendetro.cache.Account InnerSelectedAccount = null;
    
    /// <summary>
    /// Subscribers get no arguments, so they read the terms back through StrikePrice, ExpireDate,
    /// OptCode and Amount.
    /// </summary>
    public event EmptyHandler NeedSubscribe;
    
    public event EmptyHandler NeedTrade;
    
    /// <summary>
    /// The last level-1 quote. Its Ask sets the strike range that OnupdateErrors checks.
    /// </summary>
    private com.bravoro.zendetro.message.Quote1Message Quote = null;
    
    /// <summary>
    /// Cleared when the instrument changes. Until a quote for the new symbol arrives,
    /// OnPerformCalculate leaves the bet price label as it was.
    /// </summary>
    private com.bravoro.zendetro.message.Quote4Message OptionQuote = null;
    
    private System.ComponentModel.IContainer components = null;
    
    private System.Windows.Forms.Label label1;
    
    private System.Windows.Forms.RadioButton marketRiseRadioButton;
    
    private System.Windows.Forms.RadioButton marketFallRadioButton;
    
    private System.Windows.Forms.Label label2;
    
    private com.bravoro.zendetro.controls.element.PFNumeric amountNumeric;
    
    private com.bravoro.zendetro.controls.element.PFNumeric strikePriceNumeric;
    
    private System.Windows.Forms.Label label3;
    
    private System.Windows.Forms.Label label4;
    
    private System.Windows.Forms.DateTimePicker expDateTimePicker;
    
    private System.Windows.Forms.Label commentText;
    
    private com.bravoro.zendetro.gui.element.AdvancedPanel advancedPanel1;
    
    private System.Windows.Forms.Button tradeButton;
    
    private com.bravoro.zendetro.gui.element.AdvancedPanel advancedPanel2;
    
    private System.Windows.Forms.Label captionLabel;
    
    private com.bravoro.zendetro.controls.element.AutoFontLabel betPriceLabel;
    
    private System.Windows.Forms.GroupBox groupBox1;
    
    private System.Windows.Forms.Label label7;
    
    private System.Windows.Forms.Label label5;
    
    private System.Windows.Forms.Label marketPriceLabel;
    
    private System.Windows.Forms.ErrorProvider errorProvider1;
    
    private System.Windows.Forms.Label errorLabel;
    
    private System.Windows.Forms.Label betKLabel;
    
    public com.bravoro.zendetro.cache.IInstrument SelectedInstrument {
    get {
    	return this.InnerSelectedInstrument;
    }
    // Setting the instrument resets the strike and amount fields before the comment and the range
    // check run, so both see the new values.
    set {
    	this.InnerSelectedInstrument = value;
    	// Dropping the old odds here stops NewOptionQuote's symbol filter from being the only
    	// guard against pricing with the previous instrument's odds.
    	this.OptionQuote = null;
    	UpdatePrices();
    	OnUpdateComment();
    	OnupdateErrors();
    }
    }
    
    	/// <summary>
    	/// Stays silent while InnerEnabledFireEvents is false, which keeps programmatic value
    	/// changes in UpdatePrices from raising subscribe requests.
    	/// </summary>
    	public void OnNeedSubscribe() {
    		if (NeedSubscribe != null && InnerEnabledFireEvents) {
    			NeedSubscribe();
    		}
    	}
    
    public decimal StrikePrice {
    get {
    	return strikePriceNumeric.Value;
    }
    }
    
    public System.DateTime ExpireDate {
    get {
    	return expDateTimePicker.Value;
    }
    }
    
    /// <summary>
    /// Maps the direction choice to a code: 2 when Rise is checked, 3 otherwise.
    /// </summary>
    public int OptCode {
    get {
    	if (marketRiseRadioButton.Checked) {
    		return 2;
    	}
    	else {
    		return 3;
    	}
    }
    }
    
    /// <summary>
    /// Narrows the control's decimal to double for callers.
    /// </summary>
    public double Amount {
    get {
    	return (double)amountNumeric.Value;
    }
    }
    
    /// <summary>
    /// Write-only. Changing the account re-runs UpdatePrices, which resets the amount to its
    /// minimum and relabels its currency.
    /// </summary>
    public com.bravoro.zendetro.cache.Account SelectedAccount {
    set {
    	this.InnerSelectedAccount = value;
    	UpdatePrices();
    }
    }
    
    	public BetsOEElement() {
    		// Must run first: it creates every control and wires the handlers that the assignments
    		// below can trigger. No NeedSubscribe subscriber can be attached yet.
    		InitializeComponent();
    		// Expiry must be at least one day ahead.
    		expDateTimePicker.MinDate = DateTime.Now.AddDays(1);
    		
    		// The latest expiry is one year out, moved back to Friday if that day falls on a
    		// weekend. For example, a Sunday maximum moves back two days.
    		System.DateTime max = DateTime.Now.AddYears(1);
    		if (max.DayOfWeek == DayOfWeek.Saturday) {
    			max = max.AddDays(-1);
    		}
    		else if (max.DayOfWeek == DayOfWeek.Sunday) {
    			max = max.AddDays(-2);
    		}
    		expDateTimePicker.MaxDate = max;
    		
    		// Matches the Rise button, which the designer checks by default.
    		captionLabel.BackColor = InformerCellScin.BuyCellColor;
    	}
    	
    	/// <summary>
    	/// Takes the strike from the control's display text, so the sentence shows it with the
    	/// field's decimal places. For example: Rise, strike text 1.2610 gives "... is above 1.2610
    	/// on " followed by the long date.
    	/// </summary>
    	private void OnUpdateComment() {
    		if (SelectedInstrument == null || InnerSelectedAccount == null) {
    			return;
    		}
    		
    		string computedDirection = "above";
    		if (marketFallRadioButton.Checked) {
    			computedDirection = "below";
    		}
    		// The win amount is formatted with the account's rules, so this line is only built
    		// once an account is set.
    		string desc = InnerSelectedAccount.formatPrice((double)amountNumeric.Value);
    		commentText.Text = "Win " + desc + " if " + SelectedInstrument.Name + " is " + computedDirection + " " + strikePriceNumeric.Text + " on " + expDateTimePicker.Value.ToLongDateString();
    	}
    	
    	/// <summary>
    	/// Called from both setters. It rebuilds the strike step, decimals and value and the amount
    	/// limits from the current instrument, then restores event firing.
    	/// </summary>
    	public void UpdatePrices() {
    		if (SelectedInstrument != null) {
    			// Strike decimals follow the instrument's strike step, capped at 6. For example, a
    			// step of 0.0005 gives 4 places.
    			int decimals = Utils.GetDecimalPlaces((decimal)SelectedInstrument.StrikeIncrement, 6);
    			decimal increment = (decimal)SelectedInstrument.StrikeIncrement;
    			decimal ctrl_inc = 0;
    			decimal alt_inc = 0;
    			if (SelectedInstrument != null) {
    				// Ctrl and Alt steps scale the instrument's MinDelta by per-type multipliers.
    				// For example, MinDelta 0.0001 with PriceIncCtrl 10 gives a Ctrl step of
    				// 0.001.
    				ctrl_inc = (decimal)SelectedInstrument.MinDelta * SelectedInstrument.getInstrumentTypeSttings().PriceIncCtrl;
    				alt_inc = (decimal)SelectedInstrument.MinDelta * SelectedInstrument.getInstrumentTypeSttings().PriceIncAlt;
    			}
    			
    			// With no last quote the strike starts at 0.
    			float quote = SelectedInstrument != null && SelectedInstrument.LastQuote != null ? SelectedInstrument.LastQuote.Bid : 0f;
    
    			strikePriceNumeric.Increment = increment;
    			// Rounding uses the same value as the arrow step, so typed and stepped strikes
    			// land on one grid.
    			strikePriceNumeric.RoundToValue = increment;
    			strikePriceNumeric.CtrlInc = ctrl_inc;
    			strikePriceNumeric.AltInc = alt_inc;
    			strikePriceNumeric.DecimalPlaces = decimals;
    			
    			// Events are muted while the fields are reset. The flag is set again after the try
    			// block, and that block swallows all exceptions, so a failing cache lookup still
    			// leaves events enabled.
    			InnerEnabledFireEvents = false;
    			// Only NeedSubscribe is muted here. The strike's ValueChanged handler still
    			// refreshes the comment and the range check.
    			Utils.SetNumericValue(strikePriceNumeric, (decimal)quote);
    			// Snaps the bid-based strike onto the strike step grid.
    			strikePriceNumeric.RoundToIncrement();
    			try {
    				if (SelectedInstrument != null) {
    					// The amount steps by the instrument's bet lot size, with decimals derived
    					// from it the same way as the strike.
    					amountNumeric.Increment = (decimal)SelectedInstrument.LotSizeBets;
    					amountNumeric.DecimalPlaces = Utils.GetDecimalPlaces((decimal)SelectedInstrument.LotSizeBets, 6);
    					// Limits are narrowed through float before use as decimal.
    					decimal min = (decimal)BaseApplication.App.MultiDataCache.getMinAmount(SelectedInstrument.Name, BaseApplication.App.Settings);
    					decimal max = (decimal)BaseApplication.App.MultiDataCache.getMaxAmount(SelectedInstrument.Name, BaseApplication.App.Settings);
    					// The win amount is never allowed below 1, whatever the cache returns.
    					if (min < 1) {
    						min = 1;
    					}
    					amountNumeric.Minimum = min;
    					amountNumeric.Maximum = max;
    					// Each reset starts the amount at its minimum, discarding what the user
    					// entered.
    					amountNumeric.Value = min;
    				}
    				else {
    					amountNumeric.Increment = 1;
    					amountNumeric.DecimalPlaces = 0;
    					amountNumeric.Minimum = 1;
    					amountNumeric.Maximum = 10000;
    					amountNumeric.Value = 1;
    				}
    			}
    			catch (Exception){
    			}
    			// Shows the account currency beside the amount, or nothing when no account is set.
    			if (InnerSelectedAccount != null) {
    				amountNumeric.ValueDescription = InnerSelectedAccount.BaseCurrency;
    			}
    			else {
    				amountNumeric.ValueDescription = null;
    			}
    			InnerEnabledFireEvents = true;
    		}
    		else {
    			// Without an instrument, the strike falls back to 0 with step 1 and one decimal.
    			// The amount limits are left as they were.
    			strikePriceNumeric.Value = 0;
    			strikePriceNumeric.Increment = 1;
    			strikePriceNumeric.DecimalPlaces = 1;
    			Utils.SetNumericValue(strikePriceNumeric, 0m);
    		}
    	}
    	
    	/// <summary>
    	/// The market price shows the Ask. The quote is kept for the strike range check even when
    	/// it is null.
    	/// </summary>
    	public void NewLevel1Quote(com.bravoro.zendetro.message.Quote1Message quote) {
    		if (quote == null || SelectedInstrument == null) {
    			marketPriceLabel.Text = "Not available";
    		}
    		else {
    			marketPriceLabel.Text = SelectedInstrument.formatPrice(quote.Ask);
    		}
    		this.Quote = quote;
    		// Re-checks the strike against the new Ask, so trading can switch on or off without
    		// the strike changing.
    		OnupdateErrors();
    	}
    	
    	/// <summary>
    	/// A null quote clears the display. Quotes for any other symbol are ignored, so a stale
    	/// subscription cannot overwrite the shown odds.
    	/// </summary>
    	public void NewOptionQuote(com.bravoro.zendetro.message.Quote4Message quote) {
    		if (quote == null) {
    			this.OptionQuote = null;
    			betKLabel.Text = "Odd: Not available";
    			betPriceLabel.Text = "--";
    			// Forces an immediate repaint of the auto-sizing label.
    			betPriceLabel.Refresh();
    			return;
    		}
    		
    		if (SelectedInstrument == null || SelectedInstrument.Name != quote.Symbol) {
    			return;
    		}
    		this.OptionQuote = quote;
    		betKLabel.Text = "Odd: " + SelectedInstrument.formatPrice(OptionQuote.Ask);
    		// Recomputes the bet price with the new odds and the current amount.
    		OnPerformCalculate();
    	}
    	
    	/// <summary>
    	/// Bet price is the win amount times the odds Ask. For example, 125 × 2.516 = 314.50.
    	/// </summary>
    	private void OnPerformCalculate() {
    		// Without odds or an account, the bet price label keeps its previous text.
    		if (OptionQuote != null && InnerSelectedAccount != null) {
    			decimal price = amountNumeric.Value * (decimal)OptionQuote.Ask;
    			betPriceLabel.Text = InnerSelectedAccount.formatPrice((double)price);
    		}
    	}
    
    	/// <summary>
    	/// Wired to ValueChanged despite its name.
    	/// </summary>
    	private void amountNumeric_KeyDown(object sender, EventArgs a) {
    		// Changing the amount does not raise NeedSubscribe or re-run the strike range check.
    		// Only the bet price and the comment follow it.
    		OnPerformCalculate();
    		OnUpdateComment();
    	}
    
    	/// <summary>
    	/// Handles strike changes. The strike is part of the bet terms, so it also requests a new
    	/// subscription.
    	/// </summary>
    	private void numericUpDown1_ValueChanged(object sender, EventArgs a) {
    		OnUpdateComment();
    		OnNeedSubscribe();
    		OnupdateErrors();
    	}
    
    	/// <summary>
    	/// A weekend expiry is pushed to the following Monday. For a weekday, new_date is the
    	/// chosen value itself, so the value stays as it is. If
    	/// Monday is past MaxDate, the value is clamped to MaxDate.
    	/// </summary>
    	private void OnCheckTime(object sender, EventArgs a) {
    		// Assigning Value below raises ValueChanged again. The nested call sees the Monday and
    		// leaves it as it is. So picking a weekend raises NeedSubscribe twice: once nested and
    		// once here. A target below MinDate is left unchanged.
    		DateTime new_date = expDateTimePicker.Value;
    		if (expDateTimePicker.Value.DayOfWeek == DayOfWeek.Saturday) {
    			// For example, a Saturday becomes the Monday two days later.
    			new_date = expDateTimePicker.Value.AddDays(2);
    		}
    		else if (expDateTimePicker.Value.DayOfWeek == DayOfWeek.Sunday) {
    			new_date = expDateTimePicker.Value.AddDays(1);
    		}
    		if (new_date >= expDateTimePicker.MinDate && new_date <= expDateTimePicker.MaxDate) {
    			expDateTimePicker.Value = new_date;
    		}
    		else if (new_date > expDateTimePicker.MaxDate) {
    			expDateTimePicker.Value = expDateTimePicker.MaxDate;
    		}
    		OnUpdateComment();
    		OnNeedSubscribe();
    	}
    
    	/// <summary>
    	/// A switch between the two buttons raises CheckedChanged on both: one loses its check, the
    	/// other gains it. So NeedSubscribe is raised twice per switch.
    	/// </summary>
    	private void marketRiseRadioButton_CheckedChanged(object sender, EventArgs a) {
    		OnUpdateComment();
    		OnNeedSubscribe();
    		captionLabel.BackColor = InformerCellScin.BuyCellColor;
    	}
    
    	private void marketFallRadioButton_CheckedChanged(object sender, EventArgs a) {
    		OnUpdateComment();
    		OnNeedSubscribe();
    		captionLabel.BackColor = InformerCellScin.SellCellColor;
    	}
    
    	private void PlaceBetOrder(object sender, EventArgs a) {
    	}
    	
    	/// <summary>
    	/// Raised even if no subscriber is attached. OnupdateErrors disables the button while the
    	/// strike is out of range.
    	/// </summary>
    	private void tradeButton_Click(object sender, EventArgs a) {
    		if (NeedTrade != null) {
    			NeedTrade();
    		}
    	}
    
    	/// <summary>
    	/// A strike outside 50%–150% of the market Ask shows the error and disables trading. For
    	/// example, with Ask 1.2, the valid range is 0.6 to 1.8. With no quote, trading stays
    	/// enabled.
    	/// </summary>
    	private void OnupdateErrors() {
    		if (Quote != null) {
    			// Both bounds are inclusive: with Ask 1.2, a strike of exactly 1.8 still enables
    			// trading. Ask is multiplied as floating point before conversion to decimal.
    			if (strikePriceNumeric.Value > (decimal)(Quote.Ask * 1.5) || strikePriceNumeric.Value < (decimal)(Quote.Ask * 0.5)) {
    				errorLabel.Visible = true;
    				tradeButton.Enabled = false;
    			}
    			else {
    				errorLabel.Visible = false;
    				tradeButton.Enabled = true;
    			}
    		}
    		else {
    			errorLabel.Visible = false;
    			tradeButton.Enabled = true;
    		}
    	}
    	
    	protected override void Dispose( bool disposing ) {
    		if( disposing )  {
    			if (components != null) 
    			{
    				components.Dispose();
    			}
    		}
    		// The base class disposes the child controls. Only the designer's component container,
    		// which holds the ErrorProvider, is disposed here.
    		base.Dispose( disposing );
    	}
    	
    	/// <summary>
    	/// Builds the layout and wires the handlers. The strike and amount fields raise
    	/// ValueChanged, the date picker runs OnCheckTime on every change, and each radio button
    	/// has its own CheckedChanged handler.
    	/// </summary>
    	private void InitializeComponent() {
    			components = new System.ComponentModel.Container();
    			label1 = new System.Windows.Forms.Label();
    			this.marketRiseRadioButton = new System.Windows.Forms.RadioButton();
    			this.marketFallRadioButton = new System.Windows.Forms.RadioButton();
    			label2 = new System.Windows.Forms.Label();
    			this.label4 = new System.Windows.Forms.Label();
    			this.commentText = new System.Windows.Forms.Label();
    			this.groupBox1 = new System.Windows.Forms.GroupBox();
    			this.errorLabel = new System.Windows.Forms.Label();
    			this.label7 = new System.Windows.Forms.Label();
    			this.label5 = new System.Windows.Forms.Label();
    			this.marketPriceLabel = new System.Windows.Forms.Label();
    			this.errorProvider1 = new System.Windows.Forms.ErrorProvider(components);
    			this.advancedPanel1 = new com.bravoro.zendetro.gui.element.AdvancedPanel();
    			this.betPriceLabel = new com.bravoro.zendetro.controls.element.AutoFontLabel();
    			this.tradeButton = new System.Windows.Forms.Button();
    			this.betKLabel = new System.Windows.Forms.Label();
    			this.advancedPanel2 = new com.bravoro.zendetro.gui.element.AdvancedPanel();
    			this.captionLabel = new System.Windows.Forms.Label();
    			this.strikePriceNumeric = new com.bravoro.zendetro.controls.element.PFNumeric();
    			this.amountNumeric = new com.bravoro.zendetro.controls.element.PFNumeric();
    			this.expDateTimePicker = new System.Windows.Forms.DateTimePicker();
    			this.label3 = new System.Windows.Forms.Label();
    			this.groupBox1.SuspendLayout();
    			((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
    			this.advancedPanel1.SuspendLayout();
    			this.advancedPanel2.SuspendLayout();
    			((System.ComponentModel.ISupportInitialize)(this.strikePriceNumeric)).BeginInit();
    			((System.ComponentModel.ISupportInitialize)(this.amountNumeric)).BeginInit();
    			this.SuspendLayout();
    
    			label1.AutoSize = true;
    			label1.Location = new System.Drawing.Point(3, 4);
    			label1.Name = "label1";
    			label1.Size = new System.Drawing.Size(60, 13);
    			label1.TabIndex = 0;
    			label1.Text = "Market will:";
    
    			this.marketRiseRadioButton.AutoSize = true;
    			this.marketRiseRadioButton.Checked = true;
    			this.marketRiseRadioButton.Cursor = System.Windows.Forms.Cursors.Hand;
    			this.marketRiseRadioButton.Location = new System.Drawing.Point(80, 1);
    			this.marketRiseRadioButton.Name = "marketRiseRadioButton";
    			this.marketRiseRadioButton.Size = new System.Drawing.Size(46, 17);
    			this.marketRiseRadioButton.TabIndex = 1;
    			this.marketRiseRadioButton.TabStop = true;
    			this.marketRiseRadioButton.Text = "Rise";
    			this.marketRiseRadioButton.UseVisualStyleBackColor = true;
    			this.marketRiseRadioButton.CheckedChanged += new System.EventHandler(this.marketRiseRadioButton_CheckedChanged);
    
    			this.marketFallRadioButton.AutoSize = true;
    			this.marketFallRadioButton.Cursor = System.Windows.Forms.Cursors.Hand;
    			this.marketFallRadioButton.Location = new System.Drawing.Point(142, 1);
    			this.marketFallRadioButton.Name = "marketFallRadioButton";
    			this.marketFallRadioButton.Size = new System.Drawing.Size(41, 17);
    			this.marketFallRadioButton.TabIndex = 2;
    			this.marketFallRadioButton.Text = "Fall";
    			this.marketFallRadioButton.UseVisualStyleBackColor = true;
    			this.marketFallRadioButton.CheckedChanged += new System.EventHandler(this.marketFallRadioButton_CheckedChanged);
    
    			label2.AutoSize = true;
    			label2.Location = new System.Drawing.Point(3, 27);
    			label2.Name = "label2";
    			label2.Size = new System.Drawing.Size(68, 13);
    			label2.TabIndex = 3;
    			label2.Text = "Win Amount:";
    
    			this.label3.AutoSize = true;
    			this.label3.Location = new System.Drawing.Point(3, 49);
    			this.label3.Name = "label3";
    			this.label3.Size = new System.Drawing.Size(64, 13);
    			this.label3.TabIndex = 5;
    			this.label3.Text = "Strike Price:";
    
    			this.label4.AutoSize = true;
    			this.label4.Location = new System.Drawing.Point(4, 93);
    			this.label4.Name = "label4";
    			this.label4.Size = new System.Drawing.Size(54, 13);
    			this.label4.TabIndex = 7;
    			this.label4.Text = "Exp Date:";
    
    			this.expDateTimePicker.CustomFormat = "dd-MMM-yyyy";
    			this.expDateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
    			this.expDateTimePicker.Location = new System.Drawing.Point(80, 89);
    			this.expDateTimePicker.Name = "expDateTimePicker";
    			this.expDateTimePicker.Size = new System.Drawing.Size(103, 20);
    			this.expDateTimePicker.TabIndex = 8;
    			this.expDateTimePicker.ValueChanged += new System.EventHandler(this.OnCheckTime);
    
    			this.commentText.AutoEllipsis = true;
    			this.commentText.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
    			this.commentText.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
    			this.commentText.Location = new System.Drawing.Point(16, 12);
    			this.commentText.Name = "commentText";
    			this.commentText.Size = new System.Drawing.Size(943, 18);
    			this.commentText.TabIndex = 9;
    			this.commentText.Text = "Win $125 if EUR/USD is above 1.2610 in 3 days. ";
    			this.commentText.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
    
    			this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
    						| System.Windows.Forms.AnchorStyles.Left) 
    						| System.Windows.Forms.AnchorStyles.Right)));
    			this.groupBox1.Controls.Add(this.commentText);
    			this.groupBox1.Controls.Add(this.errorLabel);
    			this.groupBox1.Controls.Add(this.label7);
    			this.groupBox1.Location = new System.Drawing.Point(-12, 111);
    			this.groupBox1.Name = "groupBox1";
    			this.groupBox1.Size = new System.Drawing.Size(1109, 130);
    			this.groupBox1.TabIndex = 11;
    			this.groupBox1.TabStop = false;
    
    			this.errorLabel.AutoEllipsis = true;
    			this.errorLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
    			this.errorLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
    			this.errorLabel.Location = new System.Drawing.Point(15, 32);
    			this.errorLabel.Name = "errorLabel";
    			this.errorLabel.Size = new System.Drawing.Size(963, 19);
    			this.errorLabel.TabIndex = 13;
    			this.errorLabel.Text = "The odds for this bet is incorrect. Please adjust the strike price.";
    			this.errorLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
    
    			this.label7.Location = new System.Drawing.Point(125, 60);
    			this.label7.Name = "label7";
    			this.label7.Size = new System.Drawing.Size(85, 14);
    			this.label7.TabIndex = 12;
    
    			this.label5.AutoSize = true;
    			this.label5.Location = new System.Drawing.Point(3, 71);
    			this.label5.Name = "label5";
    			this.label5.Size = new System.Drawing.Size(70, 13);
    			this.label5.TabIndex = 12;
    			this.label5.Text = "Market Price:";
    
    			this.marketPriceLabel.Location = new System.Drawing.Point(77, 71);
    			this.marketPriceLabel.Name = "marketPriceLabel";
    			this.marketPriceLabel.Size = new System.Drawing.Size(106, 14);
    			this.marketPriceLabel.TabIndex = 13;
    			this.marketPriceLabel.Text = "1.217";
    
    			this.errorProvider1.ContainerControl = this;
    
    			this.advancedPanel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(248)))), ((int)(((byte)(248)))), ((int)(((byte)(248)))));
    			this.advancedPanel1.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
    			this.advancedPanel1.Controls.Add(this.betPriceLabel);
    			this.advancedPanel1.Controls.Add(this.tradeButton);
    			this.advancedPanel1.Controls.Add(this.betKLabel);
    			this.advancedPanel1.Controls.Add(this.advancedPanel2);
    			this.advancedPanel1.Location = new System.Drawing.Point(193, 0);
    			this.advancedPanel1.Name = "advancedPanel1";
    			this.advancedPanel1.Size = new System.Drawing.Size(173, 112);
    			this.advancedPanel1.TabIndex = 10;
    
    			this.betPriceLabel.Location = new System.Drawing.Point(5, 29);
    			this.betPriceLabel.Name = "betPriceLabel";
    			this.betPriceLabel.Size = new System.Drawing.Size(164, 34);
    			this.betPriceLabel.TabIndex = 2;
    
    			this.tradeButton.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
    			this.tradeButton.Location = new System.Drawing.Point(3, 81);
    			this.tradeButton.Name = "tradeButton";
    			this.tradeButton.Size = new System.Drawing.Size(167, 28);
    			this.tradeButton.TabIndex = 1;
    			this.tradeButton.Text = "Trade now";
    			this.tradeButton.UseVisualStyleBackColor = true;
    			this.tradeButton.Click += new System.EventHandler(this.tradeButton_Click);
    
    			this.betKLabel.ForeColor = System.Drawing.Color.MediumBlue;
    			this.betKLabel.Location = new System.Drawing.Point(4, 65);
    			this.betKLabel.Name = "betKLabel";
    			this.betKLabel.Size = new System.Drawing.Size(164, 13);
    			this.betKLabel.TabIndex = 14;
    			this.betKLabel.Text = "Odd: 2.516";
    			this.betKLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
    			this.betKLabel.Click += new System.EventHandler(this.PlaceBetOrder);
    
    			this.advancedPanel2.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
    			this.advancedPanel2.Controls.Add(this.captionLabel);
    			this.advancedPanel2.Dock = System.Windows.Forms.DockStyle.Top;
    			this.advancedPanel2.Location = new System.Drawing.Point(0, 0);
    			this.advancedPanel2.Name = "advancedPanel2";
    			this.advancedPanel2.Padding = new System.Windows.Forms.Padding(1);
    			this.advancedPanel2.Size = new System.Drawing.Size(173, 26);
    			this.advancedPanel2.TabIndex = 0;
    
    			this.captionLabel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
    			this.captionLabel.Dock = System.Windows.Forms.DockStyle.Fill;
    			this.captionLabel.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
    			this.captionLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
    			this.captionLabel.Location = new System.Drawing.Point(1, 1);
    			this.captionLabel.Name = "captionLabel";
    			this.captionLabel.Size = new System.Drawing.Size(171, 24);
    			this.captionLabel.TabIndex = 0;
    			this.captionLabel.Text = "Bet Price";
    			this.captionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
    
    			this.strikePriceNumeric.AltInc = new decimal(new int[] {
    						1,
    						0,
    						0,
    						0});
    			this.strikePriceNumeric.CtrlInc = new decimal(new int[] {
    						1,
    						0,
    						0,
    						0});
    			this.strikePriceNumeric.Location = new System.Drawing.Point(80, 47);
    			this.strikePriceNumeric.Name = "strikePriceNumeric";
    			this.strikePriceNumeric.Size = new System.Drawing.Size(103, 20);
    			this.strikePriceNumeric.TabIndex = 6;
    			this.strikePriceNumeric.ThousandsSeparator = true;
    			this.strikePriceNumeric.ValueDescription = null;
    			this.strikePriceNumeric.ValueChanged += new System.EventHandler(this.numericUpDown1_ValueChanged);
    
    			this.amountNumeric.AltInc = new decimal(new int[] {
    						1,
    						0,
    						0,
    						0});
    			this.amountNumeric.CtrlInc = new decimal(new int[] {
    						1,
    						0,
    						0,
    						0});
    			this.amountNumeric.Location = new System.Drawing.Point(80, 24);
    			this.amountNumeric.Minimum = new decimal(new int[] {
    						1,
    						0,
    						0,
    						0});
    			this.amountNumeric.Name = "amountNumeric";
    			this.amountNumeric.Size = new System.Drawing.Size(103, 20);
    			this.amountNumeric.TabIndex = 4;
    			this.amountNumeric.ThousandsSeparator = true;
    			this.amountNumeric.Value = new decimal(new int[] {
    						1,
    						0,
    						0,
    						0});
    			this.amountNumeric.ValueDescription = null;
    			this.amountNumeric.ValueChanged += new System.EventHandler(this.amountNumeric_KeyDown);
    
    			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
    			this.Controls.Add(this.advancedPanel1);
    			this.Controls.Add(this.marketPriceLabel);
    			this.Controls.Add(this.label5);
    			this.Controls.Add(this.groupBox1);
    			this.Controls.Add(this.expDateTimePicker);
    			this.Controls.Add(this.label4);
    			this.Controls.Add(this.strikePriceNumeric);
    			this.Controls.Add(this.label3);
    			this.Controls.Add(this.amountNumeric);
    			this.Controls.Add(label2);
    			this.Controls.Add(this.marketFallRadioButton);
    			this.Controls.Add(this.marketRiseRadioButton);
    			this.Controls.Add(label1);
    			this.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
    			this.Name = "BetsOEElement";
    			this.Size = new System.Drawing.Size(969, 227);
    			this.groupBox1.ResumeLayout(false);
    			((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
    			this.advancedPanel1.ResumeLayout(false);
    			this.advancedPanel2.ResumeLayout(false);
    			((System.ComponentModel.ISupportInitialize)(this.strikePriceNumeric)).EndInit();
    			((System.ComponentModel.ISupportInitialize)(this.amountNumeric)).EndInit();
    			this.ResumeLayout(false);
    			this.PerformLayout();
    	}
  }
}
