/*
 * Shows a dialog for an auto-closing order with upper and lower price triggers and a live bid or
 * ask price. The constructor sizes both triggers from the instrument's type settings and a basis
 * price, shows the last cached quote, and subscribes to the instrument's quotes. Dispose
 * unsubscribes with the same arguments. Each incoming quote updates price and its label. Each
 * trigger change calls update, which rebuilds the trigger text and the profit/loss percentages
 * against the latest price. Submit and Cancel close the dialog with OK or Cancel.
 */
namespace com.bravoro.zendetro.controls.screen
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;

	using com.bravoro.zendetro.message;

	public class TTOOrderScr : System.Windows.Forms.Form, com.bravoro.zendetro.message.IQuoteListener
	{
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.Label profitLossLabel;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Button button2;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label1;
		public com.bravoro.zendetro.controls.element.PFNumeric upperTrigger;
		public com.bravoro.zendetro.controls.element.PFNumeric lowerTrigger;
		private System.Windows.Forms.Label openLabel;
		private System.Windows.Forms.Label closeLabel1;
		private System.Windows.Forms.Label closeLabel2;
		private System.Windows.Forms.Label buySellLabel;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.Label bidAskLabel;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label priceLabel;
		#region IQuoteListener Members

		/// <summary>
		/// Latest bid or ask from newQuote. It stays 0 until a quote arrives, and update skips the
		/// percentages while it is not positive.
		/// </summary>
		private float price;
		private com.bravoro.zendetro.cache.IInstrument instrument;
		private int buysell;
		private int quantity;
		private string ConfirmMessage;



		public void newQuote(com.bravoro.zendetro.message.QuoteMessage message)
		{
			// A buysell of 10000 is shown as Sell and tracks the bid. Any other value is shown as
			// Buy and tracks the ask.
			if (buysell == 10000)
				price = message.cBid;
			else
				price = message.cAsk;

			priceLabel.Text =""+price;
		}

		#endregion

		public TTOOrderScr(com.bravoro.zendetro.cache.IInstrument instrument, int lBuySell, int quantity, string ConfirmMessage, decimal basisPrice)
		{
			this.instrument = instrument;
			this.buysell = lBuySell;
			this.quantity = quantity;
			this.ConfirmMessage = ConfirmMessage;
			InitializeComponent();
			this.Icon	    = com.bravoro.zendetro.util.Resources.getIcon("resources.panels.icons.neworder.ico");
			openLabel.Text = ConfirmMessage;
			buySellLabel.Text = lBuySell == 10000 ? "Sell" :"Buy";
			buySellLabel.BackColor = lBuySell == 10000 ? System.Drawing.Color.Red : System.Drawing.Color.Green;
			bidAskLabel.Text = lBuySell == 10000 ? "Bid:" : "Ask:";
			closeLabel1.Text = "(not held) @ MKT "+quantity+ " " +instrument.Name;
			closeLabel2.Text = "when "+ instrument.Name + " trades <= " + lowerTrigger.Value + " or >= " + upperTrigger.Value;

			if (price > 0.0)
			{
				float lowerChange = ((float)lowerTrigger.Value - price) / price * 100.0f;
				float upperChange = ((float)upperTrigger.Value - price) / price * 100.0f;

				if (lowerChange > 0.0 && upperChange < 0.0)
					profitLossLabel.Text = "Profit: " + lowerChange + "% Loss Exp.: " + upperChange + "%";
				else if (lowerChange < 0.0 && upperChange > 0.0)
					profitLossLabel.Text = "Profit: " + upperChange + "% Loss Exp.: " + lowerChange + "%";
				else if (lowerChange > 0.0 && upperChange > 0.0)
					profitLossLabel.Text = "Profit: " +  Math.Max(lowerChange, upperChange) + "% Max / " + Math.Min(lowerChange, upperChange) + "% Min";
				else if (lowerChange < 0.0 && upperChange < 0.0)
					profitLossLabel.Text = "Loss Exp.: " + Math.Min(lowerChange, upperChange) + "% Max / " + Math.Max(lowerChange, upperChange) + "% Min";

			}

			upperTrigger.Increment = instrument.getInstrumentTypeSttings().PriceIncKoef;
			upperTrigger.DecimalPlaces = instrument.getInstrumentTypeSttings().DecimalPlaces;
			lowerTrigger.Increment = instrument.getInstrumentTypeSttings().PriceIncKoef;
			lowerTrigger.DecimalPlaces = instrument.getInstrumentTypeSttings().DecimalPlaces;

			// The upper trigger starts at basisPrice plus the type's upper offset, floored at zero
			// (new double() is 0).
			decimal balance = basisPrice + (decimal)instrument.getInstrumentTypeSttings().TTOUpperOffset;
			if (balance < (decimal)new double())
				balance = (decimal)new double();

			// Maximum is raised before Value is set so that the value fits. For example, a basis
			// of 12000 plus an offset of 50 gives 12050, which is above the designer maximum of
			// 10000, so Maximum becomes 24100.
			if (balance > upperTrigger.Maximum)
				upperTrigger.Maximum = balance * 2;
			upperTrigger.Value = ( balance );


			// The lower trigger mirrors this with the lower offset subtracted, so a large offset
			// clamps it to 0.
			balance = basisPrice - (decimal)instrument.getInstrumentTypeSttings().TTOLowerOffset;
			if (balance < (decimal)new double())
				balance = (decimal)new double();

			if (balance > lowerTrigger.Maximum)
				lowerTrigger.Maximum = balance * 2;
			lowerTrigger.Value = ( balance  );

			// Fills the price label at once from the cached quote instead of waiting for the next
			// one.
			if (instrument.LastQuote != null)
				this.newQuote(instrument.LastQuote);

			// This registration is paired with the removeListener call in Dispose, which must pass
			// the same name, listener and 1.
			instrument.DataCache.QuoteController.addListener(instrument.Name, this, 1);


			// Handlers are attached only after both trigger values are set, so the setup
			// assignments do not run update. The explicit call below then runs it once with the
			// final values.
			this.upperTrigger.ValueChanged += new System.EventHandler(this.trigger_ValueChanged);
			this.lowerTrigger.ValueChanged += new System.EventHandler(this.trigger_ValueChanged);
			update();
		}

		public void update()
		{
			closeLabel2.Text = "when "+ instrument.Name + " trades <= " + lowerTrigger.Value + " or >= " + upperTrigger.Value;
			if (price > 0.0)
			{
				float lowerChange = ((float)lowerTrigger.Value - price) / price * 100.0f;
				float upperChange = ((float)upperTrigger.Value - price) / price * 100.0f;

				// For example, price 100, lower 95 and upper 110 give lowerChange -5 and
				// upperChange 10, so the second branch shows "Profit: 10% Loss Exp.: -5%". If
				// either change is exactly 0, no branch matches and the label keeps its previous
				// text.
				if (lowerChange > 0.0 && upperChange < 0.0)
					profitLossLabel.Text = "Profit: " + lowerChange + "% Loss Exp.: " + upperChange + "%";
				else if (lowerChange < 0.0 && upperChange > 0.0)
					profitLossLabel.Text = "Profit: " + upperChange + "% Loss Exp.: " + lowerChange + "%";
				else if (lowerChange > 0.0 && upperChange > 0.0)
					profitLossLabel.Text = "Profit: " +  Math.Max(lowerChange, upperChange) + "% Max / " + Math.Min(lowerChange, upperChange) + "% Min";
				else if (lowerChange < 0.0 && upperChange < 0.0)
					profitLossLabel.Text = "Loss Exp.: " + Math.Min(lowerChange, upperChange) + "% Max / " + Math.Max(lowerChange, upperChange) + "% Min";
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Unsubscribes before the base disposal, using the same arguments as the constructor's
			// addListener.
			instrument.DataCache.QuoteController.removeListener(instrument.Name, this, 1);
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.profitLossLabel = new System.Windows.Forms.Label();
			this.button1 = new System.Windows.Forms.Button();
			this.button2 = new System.Windows.Forms.Button();
			this.label2 = new System.Windows.Forms.Label();
			this.bidAskLabel = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.priceLabel = new System.Windows.Forms.Label();
			this.lowerTrigger = new com.bravoro.zendetro.controls.element.PFNumeric();
			this.upperTrigger = new com.bravoro.zendetro.controls.element.PFNumeric();
			this.openLabel = new System.Windows.Forms.Label();
			this.closeLabel2 = new System.Windows.Forms.Label();
			this.closeLabel1 = new System.Windows.Forms.Label();
			this.buySellLabel = new System.Windows.Forms.Label();
			this.groupBox1.SuspendLayout();
			this.groupBox2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.lowerTrigger)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.upperTrigger)).BeginInit();
			this.SuspendLayout();
			//
			// groupBox1
			//
			this.groupBox1.Controls.Add(this.openLabel);
			this.groupBox1.Location = new System.Drawing.Point(8, 8);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(280, 48);
			this.groupBox1.TabIndex = 0;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Opening order";
			//
			// openLabel
			//
			this.openLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0xcc)));
			this.openLabel.Location = new System.Drawing.Point(8, 16);
			this.openLabel.Name = "openLabel";
			this.openLabel.Size = new System.Drawing.Size(268, 28);
			this.openLabel.TabIndex = 0;
			//
			// groupBox2
			//
			this.groupBox2.Controls.Add(this.closeLabel2);
			this.groupBox2.Controls.Add(this.closeLabel1);
			this.groupBox2.Controls.Add(this.buySellLabel);
			this.groupBox2.Location = new System.Drawing.Point(8, 88);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(280, 52);
			this.groupBox2.TabIndex = 1;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "Closing order";
			//
			// closeLabel2
			//
			this.closeLabel2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0xcc)));
			this.closeLabel2.Location = new System.Drawing.Point(8, 32);
			this.closeLabel2.Name = "closeLabel2";
			this.closeLabel2.Size = new System.Drawing.Size(264, 16);
			this.closeLabel2.TabIndex = 1;
			//
			// closeLabel1
			//
			this.closeLabel1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0xcc)));
			this.closeLabel1.Location = new System.Drawing.Point(44, 16);
			this.closeLabel1.Name = "closeLabel1";
			this.closeLabel1.Size = new System.Drawing.Size(228, 16);
			this.closeLabel1.TabIndex = 0;
			//
			// buySellLabel
			//
			this.buySellLabel.BackColor = System.Drawing.Color.Lime;
			this.buySellLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.buySellLabel.Location = new System.Drawing.Point(8, 16);
			this.buySellLabel.Name = "buySellLabel";
			this.buySellLabel.Size = new System.Drawing.Size(36, 16);
			this.buySellLabel.TabIndex = 11;
			this.buySellLabel.Text = "Buy";
			this.buySellLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			//
			// profitLossLabel
			//
			this.profitLossLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.profitLossLabel.Location = new System.Drawing.Point(8, 60);
			this.profitLossLabel.Name = "profitLossLabel";
			this.profitLossLabel.Size = new System.Drawing.Size(280, 20);
			this.profitLossLabel.TabIndex = 2;
			this.profitLossLabel.Text = "Profit: Loss Exp.:";
			this.profitLossLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			//
			// button1
			//
			this.button1.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.button1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.button1.Location = new System.Drawing.Point(304, 116);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(75, 23);
			this.button1.TabIndex = 3;
			this.button1.Text = "Submit";
			//
			// button2
			//
			this.button2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.button2.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.button2.Location = new System.Drawing.Point(388, 116);
			this.button2.Name = "button2";
			this.button2.Size = new System.Drawing.Size(75, 23);
			this.button2.TabIndex = 4;
			this.button2.Text = "Cancel";
			//
			// label2
			//
			this.label2.Location = new System.Drawing.Point(304, 32);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(88, 16);
			this.label2.TabIndex = 5;
			this.label2.Text = "Upper trigger:";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			//
			// bidAskLabel
			//
			this.bidAskLabel.Location = new System.Drawing.Point(364, 56);
			this.bidAskLabel.Name = "bidAskLabel";
			this.bidAskLabel.Size = new System.Drawing.Size(28, 16);
			this.bidAskLabel.TabIndex = 6;
			this.bidAskLabel.Text = "Bid:";
			this.bidAskLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			//
			// label4
			//
			this.label4.Location = new System.Drawing.Point(312, 80);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(80, 16);
			this.label4.TabIndex = 7;
			this.label4.Text = "Lower trigger:";
			this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			//
			// priceLabel
			//
			this.priceLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.priceLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0xcc)));
			this.priceLabel.Location = new System.Drawing.Point(396, 52);
			this.priceLabel.Name = "priceLabel";
			this.priceLabel.Size = new System.Drawing.Size(68, 20);
			this.priceLabel.TabIndex = 8;
			this.priceLabel.Text = "--";
			this.priceLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			//
			// lowerTrigger
			//
			this.lowerTrigger.Location = new System.Drawing.Point(396, 76);
			this.lowerTrigger.Maximum = new System.Decimal(new int[] { 10000, 0, 0, 0});
			this.lowerTrigger.Name = "lowerTrigger";
			this.lowerTrigger.Size = new System.Drawing.Size(68, 20);
			this.lowerTrigger.TabIndex = 10;
			//
			// upperTrigger
			//
			this.upperTrigger.Location = new System.Drawing.Point(396, 28);
			this.upperTrigger.Maximum = new System.Decimal(new int[] { 10000, 0, 0, 0});
			this.upperTrigger.Name = "upperTrigger";
			this.upperTrigger.Size = new System.Drawing.Size(68, 20);
			this.upperTrigger.TabIndex = 9;
			this.upperTrigger.ValueChanged += new System.EventHandler(this.upperTrigger_ValueChanged);
			//
			// TTOOrderScr
			//
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(476, 148);
			this.Controls.Add(this.lowerTrigger);
			this.Controls.Add(this.upperTrigger);
			this.Controls.Add(this.priceLabel);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.bidAskLabel);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.button2);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.profitLossLabel);
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.groupBox1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "TTOOrderScr";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Enter Auto-closing TTO order parameters";
			this.groupBox1.ResumeLayout(false);
			this.groupBox2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.lowerTrigger)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.upperTrigger)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion

		private
		void trigger_ValueChanged(object sender, System.EventArgs e)
		{
			update();
		}

		private
		void upperTrigger_ValueChanged(object sender, System.EventArgs e)
		{

		}
	}
}
