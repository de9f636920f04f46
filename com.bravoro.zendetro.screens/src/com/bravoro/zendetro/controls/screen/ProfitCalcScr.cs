/*
 * Implements a Windows Forms dialog that estimates the profit of a trade on one instrument. The
 * constructor builds the controls, sets localized captions and fills the instrument lookup and the
 * buy/sell list. Each change of instrument reads that instrument's precision, point, amount limits
 * and lot size from the application's multi data cache. It then reconfigures the price and amount
 * fields and preloads the prices and cross rate from the last quote. Pressing Calculate reads
 * every field and resolves the data cache for the symbol. It converts the amount, calls CalcProfit
 * and shows the formatted result with a currency in a coloured label.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.util;
using com.bravoro.zendetro.controls.element;


namespace com.bravoro.zendetro.controls.screen
{
	/// <summary>
	/// Profit Calculator Dialog.
	/// </summary>
	public class ProfitCalcScr : System.Windows.Forms.Form
	{
		/// <summary>
		/// Its ShowLots flag decides whether the amount field works in lots or is scaled to units.
		/// </summary>
		private SessionSettings sessionSettings;
		/// <summary>
		/// Read only by the selection handler: while false, picking another instrument leaves the
		/// fields untouched.
		/// </summary>
		private bool reactToSymbolChange = true;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label   profitLabel;
		private System.Windows.Forms.Label   nameInitialMarginLabel;
		private System.Windows.Forms.Button   cancelButton;
		private System.Windows.Forms.Button   calculateButton;
		private System.Windows.Forms.ComboBox   operatComboBox;
		private System.Windows.Forms.Label   nameAmountLabel;
		private System.Windows.Forms.Label   nameClosePriceLabel;
		private System.Windows.Forms.Label   nameCrossRateLabel;
		private System.Windows.Forms.Label   nameOpenPriceLabel;
		private System.Windows.Forms.Label   nameActionLabel;
		private System.Windows.Forms.Label   nameInstrumentLabel;
		private System.Windows.Forms.GroupBox   infoGroupBox;
		/// <summary>
		/// Its limits, step, decimal places and rounding unit are reset for each instrument in
		/// symbolNameChange.
		/// </summary>
		private com.bravoro.zendetro.controls.element.PFNumeric   amountNumeric;
		/// <summary>
		/// Filled from the last quote's CrossPrice; a value of zero at calculation time is treated
		/// as 1.
		/// </summary>
		private com.bravoro.zendetro.controls.element.PFNumeric   crossRateNumeric;
		private com.bravoro.zendetro.controls.element.PFNumeric   openPriceNumeric;
		private com.bravoro.zendetro.controls.element.PFNumeric   closePriceNumeric;
		/// <summary>
		/// SelectedItems is a string that may be null; its change event drives
		/// symbolsLookup_SelectedItemsChange.
		/// </summary>
		private com.bravoro.zendetro.gui.element.Lookup symbolsLookup;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="dataCache">cache to get access to</param>
		/// <param name="sessionSettings">session settings</param>
		public ProfitCalcScr(MultiDataCache dataCache, SessionSettings sessionSettings)
		{
			InitializeComponent();

			this.Icon = Resources.getIcon("resources.panels.icons.balance.ico");
			// Stored before the lookup is filled, because a selection change raised during filling
			// reaches symbolNameChange, which reads ShowLots.
			this.sessionSettings = sessionSettings;

			// The captions are set before the symbol list is filled, and filling the list can
			// already raise a selection change.
			JavaScr();

			// The list is cleared and filled with the sorted instrument names, with the default
			// symbol selected.
			symbolsLookup.AddItemsWithClear(
				dataCache.getSortedInstrumNames(),
				true,
				Utils.defaultSymbol
			);

			// Clearing first leaves the list holding exactly buy then sell, which is what the
			// index below relies on.
			operatComboBox.Items.Clear();
			operatComboBox.Items.Add(Const.getBuySellStr(Const.VALUE_BUY));
			operatComboBox.Items.Add(Const.getBuySellStr(Const.VALUE_SELL));
			// Buy is selected by default because it is added first.
			operatComboBox.SelectedIndex = 0;
		}

		public void populate()
		{

		}

		private void symbolsLookup_SelectedItemsChange(string aValue)
		{
			// This flag gates all reaction to a change of selection, so a selection made while it
			// is false leaves the limits and prices as they were.
			if (reactToSymbolChange)
			{
				// Null here means nothing is selected; the limits are then not touched.
				string symbols = symbolsLookup.SelectedItems;

				if (symbols != null)
				{
					symbolNameChange (symbols);
				}

				// The instrument lookup also runs when the selection is null; the prices are
				// filled only if an instrument with a last quote is found.
				IInstrument instrument = BaseApplication.App.MultiDataCache.getInstrumentByName(symbols);

				if (instrument != null && instrument.LastQuote != null) 
				{
					// The open price takes the ask and the close price the bid, and the cross rate
					// comes from the same quote.
					Utils.SetNumericValue(openPriceNumeric, instrument.LastQuote.Ask);
					Utils.SetNumericValue(closePriceNumeric, instrument.LastQuote.Bid);
					Utils.SetNumericValue(crossRateNumeric, instrument.LastQuote.CrossPrice);
				}
			}
		}

		/// <summary>
		/// Replaces the placeholder texts from InitializeComponent with localized strings looked up
		/// by resource key, including the form title.
		/// </summary>
		private void JavaScr()
		{			
			nameInstrumentLabel.Text = Resources.getResource("Instrument");
			nameActionLabel.Text = Resources.getResource("Operation");
			nameCrossRateLabel.Text = Resources.getResource("Cross rate");
			nameOpenPriceLabel.Text = Resources.getResource("Open price");
			nameClosePriceLabel.Text = Resources.getResource("ClosePositionPanel.priceLabel");
			nameAmountLabel.Text = Resources.getResource("Amount");
			nameInitialMarginLabel.Text = Resources.getResource("Profit");
			cancelButton.Text = Resources.getResource("Cancel");
			calculateButton.Text = Resources.getResource("Calculate");
			this.Text = Resources.getResource("Profit Calculator");
		}

		/// <summary>
		/// Applies one instrument's numeric settings to the fields. Price fields take the
		/// instrument's precision as decimal places and its point as the arrow step, so precision 5
		/// with point 0.00001 gives five decimals stepping by 0.00001. The amount field gets
		/// decimal places, step, bounds, rounding unit and a default value from the cache and
		/// settings.
		/// </summary>
		private void symbolNameChange(string aSymbolName)
		{
			int precision = BaseApplication.App.MultiDataCache.getPrecision(aSymbolName);

			decimal point = (decimal)BaseApplication.App.MultiDataCache.getPoint(aSymbolName);

			decimal min = (decimal)BaseApplication.App.MultiDataCache.getMinAmount(aSymbolName,
				BaseApplication.App.Settings
			);
			decimal max = (decimal)BaseApplication.App.MultiDataCache.getMaxAmount(aSymbolName,
				BaseApplication.App.Settings
			);
			// The arrow step of the amount field, before any lot scaling.
			decimal amount_step = (decimal)BaseApplication.App.MultiDataCache.getAmountIncrement(aSymbolName);

			int amount_point = BaseApplication.App.MultiDataCache.getAmountPrecision(aSymbolName,
				BaseApplication.App.Settings
			);
			decimal amount = (decimal)BaseApplication.App.MultiDataCache.getDefaultAmount(aSymbolName,
				BaseApplication.App.Settings.Rules
			);
			// The rounding unit is read from the DCache member rather than directly from
			// MultiDataCache, and needs no cast.
			decimal amount_round_to = BaseApplication.App.MultiDataCache.DCache.getAmountRoundTo(aSymbolName);
			decimal lot_size = (decimal)BaseApplication.App.MultiDataCache.getLotSize(aSymbolName, null);

			// When lots are hidden, every amount bound, the step, the default and the rounding
			// unit are scaled from lots to units by the lot size so they stay consistent with each
			// other; for example, a minimum of 0.1 lots with a lot size of 100000 becomes 10000
			// units.
			if (!sessionSettings.ShowLots)
			{
				min *= lot_size;
				max *= lot_size;
				amount_step *= lot_size;
				amount *= lot_size;
				amount_round_to *= lot_size;
			}

			openPriceNumeric.DecimalPlaces = precision;
			openPriceNumeric.Increment = point;

			closePriceNumeric.DecimalPlaces = precision;
			closePriceNumeric.Increment = point;

			// Decimal places for the amount come from the cache with the application settings,
			// independently of the price precision.
			amountNumeric.DecimalPlaces = amount_point;
			amountNumeric.Increment = amount_step;
			amountNumeric.Maximum = max;
			amountNumeric.Minimum = min;
			amountNumeric.RoundToValue = amount_round_to;

			// The amount is set only after the decimal places, increment and limits are in place,
			// so the new default is checked against this instrument's bounds and not the previous
			// one's.
			Utils.SetNumericValue (amountNumeric, amount);

		}

		private void cancelButton_Click(object sender, System.EventArgs e)
		{
			// Closing the form ends up in Dispose below.
			this.Close();
		}

		private void form_Load(object sender, System.EventArgs e)
		{

		}

		/// <summary>
		/// Does nothing when no symbol is selected or no data cache matches it, so the label keeps
		/// its previous text.
		/// </summary>
		private void calculateButton_Click(object sender, System.EventArgs e)
		{
			string symbol = symbolsLookup.SelectedItems;
			// Maps the displayed text back to the buy/sell value, reversing the getBuySellStr
			// calls in the constructor.
			int buySell = Const.getBuySell((string) operatComboBox.SelectedItem);
			// The decimal values of the fields are narrowed to float here because the profit
			// calculation takes floats.
			float openPrice = (float)openPriceNumeric.Value;
			float closePrice = (float)closePriceNumeric.Value;

			float crossRate = (float)crossRateNumeric.Value;

			if (symbol != null)
			{
				// Resolves the data cache that handles this symbol; the amount conversion, the
				// calculation and the formatting all go through it.
				BaseDataCache dataCache = BaseApplication.App.MultiDataCache.GetDataCacheByString(symbol);
				if (dataCache != null)
				{
					// By default the profit is labelled with the data cache's base currency.
					string pfxProfitCurrency = dataCache.baseCurrency;

					// A cross rate of zero means none was given, so 1 is used, and the currency
					// shown becomes the part of the symbol before the slash when the symbol has
					// one.
					if (crossRate == 0)
					{	
						crossRate = 1;
						// For a symbol such as EUR/USD the slash is at index 3, so the currency
						// shown becomes EUR.
						if (symbol.IndexOf("/") > -1) pfxProfitCurrency = symbol.Substring(0, symbol.IndexOf("/"));
					}
					
					// The amount in the field is passed through ProcessAmount before the profit is
					// calculated, because the field may show lots or units depending on the
					// session settings.
					float amount = (float)dataCache.ProcessAmount((double)amountNumeric.Value, symbol,
						BaseApplication.App.Settings);
						
					// The buy/sell value, both prices, the converted amount and the cross rate (1
					// when none was given) all feed this one call.
					float profit = dataCache.CalcProfit(symbol, openPrice, closePrice, buySell,
						amount, crossRate);
				    
					// The label is red for a loss, green for a gain and black for exactly zero.
					if (profit < 0) profitLabel.ForeColor = Color.Red;
					else if (profit > 0) profitLabel.ForeColor = Color.Green;
					else profitLabel.ForeColor = Color.Black;

					// The profit is formatted with the symbol's price formatting, followed by a
					// space and the chosen currency.
					profitLabel.Text = dataCache.formatPrice(symbol, profit) + " " +
						pfxProfitCurrency;
				}
			}
		}

		private void closePriceNumeric_ValueChanged(object sender, System.EventArgs e)
		{
		
		}

		/// <summary>
		/// Frees the designer's component container only on an explicit dispose and only when it
		/// exists, then lets the form release its controls.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.profitLabel = new System.Windows.Forms.Label();
			this.nameInitialMarginLabel = new System.Windows.Forms.Label();
			this.cancelButton = new System.Windows.Forms.Button();
			this.calculateButton = new System.Windows.Forms.Button();
			this.operatComboBox = new System.Windows.Forms.ComboBox();
			this.nameAmountLabel = new System.Windows.Forms.Label();
			this.nameClosePriceLabel = new System.Windows.Forms.Label();
			this.nameCrossRateLabel = new System.Windows.Forms.Label();
			this.nameOpenPriceLabel = new System.Windows.Forms.Label();
			this.nameActionLabel = new System.Windows.Forms.Label();
			this.nameInstrumentLabel = new System.Windows.Forms.Label();
			this.infoGroupBox = new System.Windows.Forms.GroupBox();
			this.symbolsLookup = new com.bravoro.zendetro.gui.element.Lookup();
			this.closePriceNumeric = new com.bravoro.zendetro.controls.element.PFNumeric();
			this.amountNumeric = new com.bravoro.zendetro.controls.element.PFNumeric();
			this.crossRateNumeric = new com.bravoro.zendetro.controls.element.PFNumeric();
			this.openPriceNumeric = new com.bravoro.zendetro.controls.element.PFNumeric();
			this.infoGroupBox.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.closePriceNumeric)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.amountNumeric)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.crossRateNumeric)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.openPriceNumeric)).BeginInit();
			this.SuspendLayout();
			// 
			// profitLabel
			// 
			this.profitLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.profitLabel.Location = new System.Drawing.Point(128, 188);
			this.profitLabel.Name = "initialMarginLabel";
			this.profitLabel.Size = new System.Drawing.Size(142, 13);
			this.profitLabel.TabIndex = 34;
			this.profitLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// nameInitialMarginLabel
			// 
			this.nameInitialMarginLabel.AutoSize = true;
			this.nameInitialMarginLabel.Location = new System.Drawing.Point(6, 188);
			this.nameInitialMarginLabel.Name = "nameInitialMarginLabel";
			this.nameInitialMarginLabel.Size = new System.Drawing.Size(115, 13);
			this.nameInitialMarginLabel.TabIndex = 33;
			this.nameInitialMarginLabel.Text = "nameInitialMarginLabel";
			// 
			// cancelButton
			// 
			this.cancelButton.Location = new System.Drawing.Point(153, 244);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(135, 28);
			this.cancelButton.TabIndex = 32;
			this.cancelButton.Text = "calculate";
			this.cancelButton.UseVisualStyleBackColor = true;
			this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
			// 
			// calculateButton
			// 
			this.calculateButton.Location = new System.Drawing.Point(12, 244);
			this.calculateButton.Name = "calculateButton";
			this.calculateButton.Size = new System.Drawing.Size(135, 28);
			this.calculateButton.TabIndex = 31;
			this.calculateButton.Text = "calculate";
			this.calculateButton.UseVisualStyleBackColor = true;
			this.calculateButton.Click += new System.EventHandler(this.calculateButton_Click);
			// 
			// operatComboBox
			// 
			this.operatComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			this.operatComboBox.FormattingEnabled = true;
			this.operatComboBox.Location = new System.Drawing.Point(144, 43);
			this.operatComboBox.Name = "operatComboBox";
			this.operatComboBox.Size = new System.Drawing.Size(61, 21);
			this.operatComboBox.TabIndex = 26;
			// 
			// nameAmountLabel
			// 
			this.nameAmountLabel.AutoSize = true;
			this.nameAmountLabel.Location = new System.Drawing.Point(6, 160);
			this.nameAmountLabel.Name = "nameAmountLabel";
			this.nameAmountLabel.Size = new System.Drawing.Size(95, 13);
			this.nameAmountLabel.TabIndex = 23;
			this.nameAmountLabel.Text = "nameAmountLabel";
			// 
			// nameClosePriceLabel
			// 
			this.nameClosePriceLabel.AutoSize = true;
			this.nameClosePriceLabel.Location = new System.Drawing.Point(6, 103);
			this.nameClosePriceLabel.Name = "nameClosePriceLabel";
			this.nameClosePriceLabel.Size = new System.Drawing.Size(109, 13);
			this.nameClosePriceLabel.TabIndex = 22;
			this.nameClosePriceLabel.Text = "nameClosePriceLabel";
			// 
			// nameCrossRateLabel
			// 
			this.nameCrossRateLabel.AutoSize = true;
			this.nameCrossRateLabel.Location = new System.Drawing.Point(6, 131);
			this.nameCrossRateLabel.Name = "nameCrossRateLabel";
			this.nameCrossRateLabel.Size = new System.Drawing.Size(108, 13);
			this.nameCrossRateLabel.TabIndex = 21;
			this.nameCrossRateLabel.Text = "nameCrossRateLabel";
			// 
			// nameOpenPriceLabel
			// 
			this.nameOpenPriceLabel.AutoSize = true;
			this.nameOpenPriceLabel.Location = new System.Drawing.Point(6, 74);
			this.nameOpenPriceLabel.Name = "nameOpenPriceLabel";
			this.nameOpenPriceLabel.Size = new System.Drawing.Size(109, 13);
			this.nameOpenPriceLabel.TabIndex = 20;
			this.nameOpenPriceLabel.Text = "nameOpenPriceLabel";
			// 
			// nameActionLabel
			// 
			this.nameActionLabel.AutoSize = true;
			this.nameActionLabel.Location = new System.Drawing.Point(6, 46);
			this.nameActionLabel.Name = "nameActionLabel";
			this.nameActionLabel.Size = new System.Drawing.Size(89, 13);
			this.nameActionLabel.TabIndex = 19;
			this.nameActionLabel.Text = "nameActionLabel";
			// 
			// nameInstrumentLabel
			// 
			this.nameInstrumentLabel.AutoSize = true;
			this.nameInstrumentLabel.Location = new System.Drawing.Point(6, 20);
			this.nameInstrumentLabel.Name = "nameInstrumentLabel";
			this.nameInstrumentLabel.Size = new System.Drawing.Size(108, 13);
			this.nameInstrumentLabel.TabIndex = 18;
			this.nameInstrumentLabel.Text = "nameInstrumentLabel";
			// 
			// infoGroupBox
			// 
			this.infoGroupBox.Controls.Add(this.symbolsLookup);
			this.infoGroupBox.Controls.Add(this.nameInstrumentLabel);
			this.infoGroupBox.Controls.Add(this.closePriceNumeric);
			this.infoGroupBox.Controls.Add(this.nameActionLabel);
			this.infoGroupBox.Controls.Add(this.profitLabel);
			this.infoGroupBox.Controls.Add(this.nameOpenPriceLabel);
			this.infoGroupBox.Controls.Add(this.nameInitialMarginLabel);
			this.infoGroupBox.Controls.Add(this.nameCrossRateLabel);
			this.infoGroupBox.Controls.Add(this.nameClosePriceLabel);
			this.infoGroupBox.Controls.Add(this.nameAmountLabel);
			this.infoGroupBox.Controls.Add(this.amountNumeric);
			this.infoGroupBox.Controls.Add(this.crossRateNumeric);
			this.infoGroupBox.Controls.Add(this.openPriceNumeric);
			this.infoGroupBox.Controls.Add(this.operatComboBox);
			this.infoGroupBox.Location = new System.Drawing.Point(9, 3);
			this.infoGroupBox.Name = "groupBox1";
			this.infoGroupBox.Size = new System.Drawing.Size(281, 217);
			this.infoGroupBox.TabIndex = 36;
			this.infoGroupBox.TabStop = false;
			// 
			// symbolsLookup
			// 
			this.symbolsLookup.Location = new System.Drawing.Point(142, 16);
			this.symbolsLookup.LookupStyle = com.bravoro.zendetro.gui.element.LookupStyle.Symbols;
			this.symbolsLookup.MinimumSize = new System.Drawing.Size(47, 23);
			this.symbolsLookup.Name = "symbolsLookup";
			this.symbolsLookup.Padding = new Padding(1, 1, 3, 1);
			this.symbolsLookup.SelectedItems = "";
			this.symbolsLookup.Size = new System.Drawing.Size(130, 23);
			this.symbolsLookup.TabIndex = 36;
			this.symbolsLookup.SelectedItemsChange +=
				new com.bravoro.zendetro.util.StringHandler(this.symbolsLookup_SelectedItemsChange);
			// 
			// closePriceNumeric
			// 
			this.closePriceNumeric.AltInc = new decimal(new int[] {
			1,
			0,
			0,
			0});
			this.closePriceNumeric.CtrlInc = new decimal(new int[] {
			1,
			0,
			0,
			0});
			this.closePriceNumeric.Location = new System.Drawing.Point(144, 100);
			this.closePriceNumeric.Maximum = new decimal(new int[] {
			100000,
			0,
			0,
			0});
			this.closePriceNumeric.Name = "closePriceNumeric";
			this.closePriceNumeric.Size = new System.Drawing.Size(126, 20);
			this.closePriceNumeric.TabIndex = 35;
			this.closePriceNumeric.ThousandsSeparator = true;
			this.closePriceNumeric.ValueChanged += new System.EventHandler(this.closePriceNumeric_ValueChanged);
			// 
			// amountNumeric
			// 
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
			this.amountNumeric.Location = new System.Drawing.Point(144, 157);
			this.amountNumeric.Maximum = new decimal(new int[] {
			1000000,
			0,
			0,
			0});
			this.amountNumeric.Name = "amountNumeric";
			this.amountNumeric.Size = new System.Drawing.Size(126, 20);
			this.amountNumeric.TabIndex = 30;
			this.amountNumeric.ThousandsSeparator = true;
			// 
			// crossRateNumeric
			// 
			this.crossRateNumeric.AltInc = new decimal(new int[] {
			1,
			0,
			0,
			0});
			this.crossRateNumeric.CtrlInc = new decimal(new int[] {
			1,
			0,
			0,
			0});
			this.crossRateNumeric.DecimalPlaces = 4;
			this.crossRateNumeric.Increment = new decimal(new int[] {
			1,
			0,
			0,
			262144});
			this.crossRateNumeric.Location = new System.Drawing.Point(144, 128);
			this.crossRateNumeric.Maximum = new decimal(new int[] {
			10000000,
			0,
			0,
			0});
			this.crossRateNumeric.Name = "crossRateNumeric";
			this.crossRateNumeric.Size = new System.Drawing.Size(126, 20);
			this.crossRateNumeric.TabIndex = 28;
			this.crossRateNumeric.ThousandsSeparator = true;
			// 
			// openPriceNumeric
			// 
			this.openPriceNumeric.AltInc = new decimal(new int[] {
			1,
			0,
			0,
			0});
			this.openPriceNumeric.CtrlInc = new decimal(new int[] {
			1,
			0,
			0,
			0});
			this.openPriceNumeric.Location = new System.Drawing.Point(144, 72);
			this.openPriceNumeric.Maximum = new decimal(new int[] {
			100000,
			0,
			0,
			0});
			this.openPriceNumeric.Name = "openPriceNumeric";
			this.openPriceNumeric.Size = new System.Drawing.Size(126, 20);
			this.openPriceNumeric.TabIndex = 27;
			this.openPriceNumeric.ThousandsSeparator = true;
			// 
			// ProfitCalcScr
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(300, 285);
			this.Controls.Add(this.infoGroupBox);
			this.Controls.Add(this.cancelButton);
			this.Controls.Add(this.calculateButton);
			this.FormBorderStyle = FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.Name = "ProfitCalcScr";
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "ProfitCalcScr";
			this.Load += new System.EventHandler(this.form_Load);
			this.infoGroupBox.ResumeLayout(false);
			this.infoGroupBox.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.closePriceNumeric)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.amountNumeric)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.crossRateNumeric)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.openPriceNumeric)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
	}
}
