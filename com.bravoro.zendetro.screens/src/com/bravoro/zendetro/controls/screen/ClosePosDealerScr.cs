/*
 * Shows a modal confirmation dialog for closing one position, with an optional partial amount and
 * an optional manual price and time, then sends the close request. The public constructor reads
 * precision, increments and permission rules from the data cache to set up and show or hide each
 * section, then calls ShowDialog itself, so it blocks until the dialog closes. On OK, CloseClicked
 * writes time-in-force, manual flag, price and quantity into the caller's Hashtable and hands it
 * to OrderExecutor.ClosePosition. The static OrderStreamCallback then handles the response on the
 * GUI thread. OK and Cancel both copy the "show next time" choice into the shared
 * Utils.confirmClosePosition.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections;

using com.bravoro.zendetro.util;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.commons.connection;
using com.bravoro.zendetro.controls.element;
using com.bravoro.zendetro.xmlmessage;

namespace com.bravoro.zendetro.controls.screen
{
	/// <summary>
	/// Close position dialog screen
	/// </summary>
	public class ClosePosDealerScr : Form
	{
		private Button okButton;
		private Button cancelButton;
		private Label positionInfoLabel;
		private Label label2;
		private Label label3;
		/// <summary>
		/// Price sent when the manual checkbox is ticked; it is editable only while that box is
		/// checked.
		/// </summary>
		private PFNumeric manualPriceNumeric;
		private DateTimePicker dateTimePicker1;
		private CheckBox checkBox1;
		private GroupBox manualPanel;
		private Container components = null;
		BaseApplication app;
		/// <summary>
		/// Holds the Position being closed, despite its name.
		/// </summary>
		Position posId;
		private Label label4;
		private Label label5;
		private PFNumeric partCloseNumeric;
		private GroupBox partClosePanel;
		/// <summary>
		/// Set once in the constructor; it decides both whether the partial panel is shown and
		/// whether CloseClicked writes "lQuantity".
		/// </summary>
		private bool FLAG_PARTIAL_Close;
		private Panel panel1;
		private CheckBox showNextTimeCheckBox;
		/// <summary>
		/// The caller's table, changed in place by CloseClicked and passed on to ClosePosition; it
		/// must already hold an int under "lBuySell".
		/// </summary>
		private Hashtable hTable;

		/// <summary>
		/// Default constructor
		/// </summary>
		private ClosePosDealerScr() : base()
		{
			InitializeComponent();
			positionInfoLabel.Text = Resources.getResource("close_positions_ask");
			label2.Text = Resources.getResource("CommonOrderPanel.priceLabel");
			label3.Text = Resources.getResource("ClosePosDealerScr.label3");
			okButton.Text = Resources.getResource("Ok");
			cancelButton.Text = Resources.getResource("Cancel");
			checkBox1.Text = Resources.getResource("CommonOrderPanel.dateOrderCheckBox");
			this.Icon = Resources.getIcon("resources.panels.icons.positions.ico");
			// Passes checkBox1 as the sender, so the manual fields start disabled to match the
			// unchecked box.
			setControlsState(checkBox1, null);
			showNextTimeCheckBox.Checked = Utils.confirmClosePosition;
			showNextTimeCheckBox.Text = Resources.getResource("messageBox.showNextTime");
		}

		/// <summary>
		/// Custom constructor
		/// </summary>
		public ClosePosDealerScr(BaseApplication app, string symbol, Position posId, string pIdStr, Hashtable pTable) : this()
		{
			this.app = app;
			this.posId = posId;
			// Appends to the question text loaded by the private constructor.
			positionInfoLabel.Text += " "+pIdStr+" ?";					
			hTable=pTable;
			int precision = posId.DataCache.getPricePrecision(symbol);
			decimal increment = (decimal)posId.DataCache.getPriceIncrement(symbol);
			manualPriceNumeric.Minimum = 0.0m;
			manualPriceNumeric.Maximum = 1000000000.0m;
			manualPriceNumeric.DecimalPlaces = precision;
			manualPriceNumeric.Increment = increment;						
			// For an option, the position's own price is used if it is positive; otherwise the
			// instrument's last bid is used. Any exception leaves the default value.
			if (posId.StrikePrice > 0) 
			{
				try 
				{
					if (posId.Price > 0) 
						manualPriceNumeric.Value = (decimal)posId.Price;
				} 
				catch {}
			} else {
				try
				{	
					manualPriceNumeric.Value = (decimal)posId.DataCache.getInstrumentByName(symbol).LastQuote.Bid;
				}
				catch(Exception){}
			}            
			// Partial close needs FUNCTION_PARTIAL_CLOSE allowed and
			// FUNCTION_CLOSE_POSITIONS_DISABLE not allowed.
			FLAG_PARTIAL_Close = app.MultiDataCache.isAllowed("FUNCTION_PARTIAL_CLOSE", null) && !app.MultiDataCache.isAllowed("FUNCTION_CLOSE_POSITIONS_DISABLE", null);			
			if (FLAG_PARTIAL_Close)
			{
				int mLotSize = posId.DataCache.getLotSize(posId.Symbol, null); 				
				// The sign is dropped so the maximum is positive for either side.
				decimal value = Math.Abs((decimal)posId.CloseableShares);
				decimal amountIncrement = (decimal)posId.DataCache.getAmountIncrement(posId.Instrument.Name);
				int amountPrecision=posId.DataCache.getAmountPrecision(posId.Instrument.Name, app.Settings);				
				decimal roundTo = (decimal)posId.DataCache.getAmountRoundTo(posId.Instrument.Name);
				//based on showunits calculate values to show				
				if (!app.Settings.ShowLots)
				{					
					value = value * mLotSize;
					amountIncrement = amountIncrement * mLotSize;
					roundTo = roundTo * mLotSize;
				}

				partCloseNumeric.Minimum = (decimal)0;
				partCloseNumeric.Maximum = value;
				partCloseNumeric.Increment = amountIncrement;
				partCloseNumeric.RoundToValue = roundTo;

				partCloseNumeric.DecimalPlaces = amountPrecision;	
				
				// Presets the full closeable amount, so OK closes everything unless the user
				// lowers it.
				Utils.SetNumericValue(partCloseNumeric, partCloseNumeric.Maximum);

				// If the maximum needs more decimals than the amount precision, the places are
				// widened, for example from 2 to 3, so the preset amount is not shown rounded.
				int maxdecPlaces = Utils.GetDecimalPlaces(partCloseNumeric.Maximum, 6);
				if (maxdecPlaces  > partCloseNumeric.DecimalPlaces) 
				{
					partCloseNumeric.DecimalPlaces = maxdecPlaces;					
				}

				// Closing a buy is a sale and closing a sell is a purchase, so the label shows the
				// opposite side.
				if (posId.BuySell == Const.VALUE_BUY)
				{					
					label4.Text = Resources.getResource("Sell")+":";
				}
				else
				{					
					label4.Text = Resources.getResource("Buy")+":";
				}
				// Hooked after the preset, so OK stays enabled at first and only later edits
				// toggle it.
				partCloseNumeric.ValueChanged+=new EventHandler(OnControlKeyDown);
				partClosePanel.Visible  = true;
			}
			else
			{
				partClosePanel.Visible  = false;
			}

			// The manual section needs both the FUNCTION_USERSADMIN and FUNCTION_MANUAL rules.
			if (posId.DataCache.RuleSet.isAllowed("FUNCTION_USERSADMIN", null) && posId.DataCache.RuleSet.isAllowed("FUNCTION_MANUAL", null))
			{
				manualPanel.Visible = true;
				label2.Visible=true;
				label3.Visible=true;
				dateTimePicker1.Visible=true;
				manualPriceNumeric.Visible=true;
				checkBox1.Visible=true;
			}
			else
			{
				manualPanel.Visible = false;
				label2.Visible=false;
				label3.Visible=false;
				dateTimePicker1.Visible=false;
				manualPriceNumeric.Visible=false;
				checkBox1.Visible=false;
			}
			// Sized to the rows shown here: Mono's AutoSize counts no width of top-docked rows and
			// skips MinimumSize, which collapsed the window to a few pixels.
			this.AutoSize = false;
			// panel1 is the lowest top-docked row, so its Bottom covers whichever panels are
			// visible.
			this.ClientSize = new Size(309, panel1.Bottom);
			this.ShowDialog();			
		}

		/// <summary>
		/// Enables the OK button only when a non-zero amount is set.
		/// </summary>
		private void OnControlKeyDown(object sender,EventArgs a)
		{
			// A zero amount disables OK.
			okButton.Enabled = partCloseNumeric.Value != 0;			
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Initialize all field of the curent class
		/// </summary>
		private void InitializeComponent()
		{
			this.okButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.positionInfoLabel = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.dateTimePicker1 = new System.Windows.Forms.DateTimePicker();
			this.checkBox1 = new System.Windows.Forms.CheckBox();
			this.manualPanel = new System.Windows.Forms.GroupBox();
			this.label4 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.partClosePanel = new System.Windows.Forms.GroupBox();
			this.panel1 = new System.Windows.Forms.Panel();
			this.showNextTimeCheckBox = new System.Windows.Forms.CheckBox();
			this.manualPriceNumeric = new PFNumeric();
			this.partCloseNumeric = new PFNumeric();
			this.manualPanel.SuspendLayout();
			this.partClosePanel.SuspendLayout();
			this.panel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.manualPriceNumeric)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.partCloseNumeric)).BeginInit();
			this.SuspendLayout();
			// 
			// okButton
			// 
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.Location = new System.Drawing.Point(124, 8);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(84, 26);
			this.okButton.TabIndex = 0;
			this.okButton.Text = "button1";
			this.okButton.Click += new System.EventHandler(this.CloseClicked);
			// 
			// cancelButton
			// 
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(214, 8);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(84, 26);
			this.cancelButton.TabIndex = 1;
			this.cancelButton.Text = "button2";
			this.cancelButton.Click += new System.EventHandler(this.CancelClicked);
			// 
			// positionInfoLabel
			// 
			this.positionInfoLabel.Dock = System.Windows.Forms.DockStyle.Top;
			this.positionInfoLabel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.positionInfoLabel.ForeColor = System.Drawing.Color.Black;
			this.positionInfoLabel.Location = new System.Drawing.Point(5, 5);
			this.positionInfoLabel.Name = "positionInfoLabel";
			this.positionInfoLabel.Size = new System.Drawing.Size(299, 45);
			this.positionInfoLabel.TabIndex = 2;
			this.positionInfoLabel.Text = "Close #454646 [EUR/USD/Sell]";
			this.positionInfoLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(11, 44);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(88, 16);
			this.label2.TabIndex = 3;
			this.label2.Text = "Price";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(11, 68);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(88, 16);
			this.label3.TabIndex = 5;
			this.label3.Text = "Time";
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.label3.Visible = false;
			// 
			// dateTimePicker1
			// 
			this.dateTimePicker1.CustomFormat = "dd/MM/yyyy  HH:mm:ss";
			this.dateTimePicker1.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
			this.dateTimePicker1.Location = new System.Drawing.Point(122, 68);
			this.dateTimePicker1.Name = "dateTimePicker1";
			this.dateTimePicker1.Size = new System.Drawing.Size(149, 20);
			this.dateTimePicker1.TabIndex = 6;
			this.dateTimePicker1.Visible = false;
			// 
			// checkBox1
			// 
			this.checkBox1.Location = new System.Drawing.Point(11, 12);
			this.checkBox1.Name = "checkBox1";
			this.checkBox1.Size = new System.Drawing.Size(117, 24);
			this.checkBox1.TabIndex = 7;
			this.checkBox1.Text = "checkBox1";
			this.checkBox1.CheckedChanged += new System.EventHandler(this.setControlsState);
			// 
			// manualPanel
			// 
			this.manualPanel.Controls.Add(this.checkBox1);
			this.manualPanel.Controls.Add(this.manualPriceNumeric);
			this.manualPanel.Controls.Add(this.dateTimePicker1);
			this.manualPanel.Controls.Add(this.label2);
			this.manualPanel.Controls.Add(this.label3);
			this.manualPanel.Dock = System.Windows.Forms.DockStyle.Top;
			this.manualPanel.Location = new System.Drawing.Point(5, 100);
			this.manualPanel.Name = "manualPanel";
			this.manualPanel.Size = new System.Drawing.Size(299, 98);
			this.manualPanel.TabIndex = 8;
			this.manualPanel.TabStop = false;
			this.manualPanel.Enter+=new EventHandler(EnterField);
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(11, 21);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(35, 16);
			this.label4.TabIndex = 9;
			this.label4.Text = "Buy:";
			this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(144, 21);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(149, 16);
			this.label5.TabIndex = 11;
			this.label5.Text = " of position";
			this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// partClosePanel
			// 
			this.partClosePanel.Controls.Add(this.partCloseNumeric);
			this.partClosePanel.Controls.Add(this.label4);
			this.partClosePanel.Controls.Add(this.label5);
			this.partClosePanel.Dock = System.Windows.Forms.DockStyle.Top;
			this.partClosePanel.Location = new System.Drawing.Point(5, 50);
			this.partClosePanel.Name = "partClosePanel";
			this.partClosePanel.Size = new System.Drawing.Size(299, 50);
			this.partClosePanel.TabIndex = 12;
			this.partClosePanel.TabStop = false;
			this.partClosePanel.Visible = false;
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.showNextTimeCheckBox);
			this.panel1.Controls.Add(this.okButton);
			this.panel1.Controls.Add(this.cancelButton);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel1.Location = new System.Drawing.Point(5, 198);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(299, 44);
			this.panel1.TabIndex = 13;
			// 
			// showNextTimeCheckBox
			// 
			this.showNextTimeCheckBox.AutoSize = true;
			this.showNextTimeCheckBox.Location = new System.Drawing.Point(4, 14);
			this.showNextTimeCheckBox.Name = "showNextTimeCheckBox";
			this.showNextTimeCheckBox.Size = new System.Drawing.Size(98, 17);
			this.showNextTimeCheckBox.TabIndex = 2;
			this.showNextTimeCheckBox.Text = "Show next time";
			this.showNextTimeCheckBox.UseVisualStyleBackColor = true;
			// 
			// manualPriceNumeric
			// 
			this.manualPriceNumeric.AltInc = new decimal(new int[] {
						1,
						0,
						0,
						0});
			this.manualPriceNumeric.CtrlInc = new decimal(new int[] {
						1,
						0,
						0,
						0});
			this.manualPriceNumeric.Location = new System.Drawing.Point(122, 43);
			this.manualPriceNumeric.Name = "manualPriceNumeric";
			this.manualPriceNumeric.Size = new System.Drawing.Size(149, 20);
			this.manualPriceNumeric.TabIndex = 4;
			this.manualPriceNumeric.ThousandsSeparator = true;
			this.manualPriceNumeric.ValueDescription = null;
			// 
			// partCloseNumeric
			// 
			this.partCloseNumeric.AltInc = new decimal(new int[] {
						1,
						0,
						0,
						0});
			this.partCloseNumeric.CtrlInc = new decimal(new int[] {
						1,
						0,
						0,
						0});
			this.partCloseNumeric.Increment = new decimal(new int[] {
						100,
						0,
						0,
						0});
			this.partCloseNumeric.Location = new System.Drawing.Point(47, 19);
			this.partCloseNumeric.Maximum = new decimal(new int[] {
						1000000,
						0,
						0,
						0});
			this.partCloseNumeric.Name = "partCloseNumeric";
			this.partCloseNumeric.Size = new System.Drawing.Size(91, 20);
			this.partCloseNumeric.TabIndex = 10;
			this.partCloseNumeric.ThousandsSeparator = true;
			this.partCloseNumeric.ValueDescription = null;
			// 
			// ClosePosDealerScr
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.AutoSize = true;
			this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.ClientSize = new System.Drawing.Size(309, 292);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.manualPanel);
			this.Controls.Add(this.partClosePanel);
			this.Controls.Add(this.positionInfoLabel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(315, 0);
			this.Name = "ClosePosDealerScr";
			this.Padding = new System.Windows.Forms.Padding(5, 5, 5, 0);
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Close position";
			this.manualPanel.ResumeLayout(false);
			this.partClosePanel.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.manualPriceNumeric)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.partCloseNumeric)).EndInit();
			this.ResumeLayout(false);

		}
		#region Event handling
		/// <summary>
		/// Event handling when close button is clicked.
		/// </summary>
		private void CloseClicked(object sender, EventArgs a)
		{
			Utils.confirmClosePosition = showNextTimeCheckBox.Checked;
			// The first code the route allows, checked in this order, is stored. With no route or
			// no match, "lTif" keeps the caller's value.
			Route route = BaseApplication.App.MultiDataCache.DCache.getRouteByName(posId.Route);
			if(route != null)
			{
				if(route.IsAllowableTif(10008))
				{
					hTable["lTif"]=10008;
				}
				else if(route.IsAllowableTif(10011))
				{
					hTable["lTif"]=10011;
				}
				else if(route.IsAllowableTif(10010))
				{
					hTable["lTif"]=10010;
				}
			}
			if (checkBox1.Checked)
			{
				hTable["isManual"] = true;
				// Local picker time goes to UTC ticks, and Utils.getJavaTime converts those ticks.
				hTable["manualDate"] = Utils.getJavaTime(dateTimePicker1.Value.ToUniversalTime().Ticks);
				hTable["price"] = (double)manualPriceNumeric.Value;
			} 
			else
			{
				hTable["isManual"] = false;
				string symbol = (string)hTable["symbol"];
                IInstrument instr = (IInstrument)posId.Instrument;
				// For options, the last option quote matching expiry, strike and put/call is used:
				// ask when "lBuySell" is buy, bid otherwise. With no quote, "price" is left as the
				// caller set it.
				if (instr != null && posId.StrikePrice > 0)
				{
                    Quote4Message lom = posId.DataCache.ParentMultiCache.QCache.GetLastOption(instr.Name, posId.ExpMonth, posId.ExpYear, posId.ExpDay, posId.StrikePrice, posId.PutCall);
                    if (lom!=null)
					{						
							if ((int)hTable["lBuySell"]==Const.VALUE_BUY)
							{
                                hTable["price"] = (double)lom.Ask;
							}
							else
							{
                                hTable["price"] = (double)lom.Bid;
							}
					}					
				}
				else if(instr!=null && instr.LastQuote!=null)
				{
					if((int)hTable["lBuySell"]==Const.VALUE_BUY)
					{
						hTable["price"] = (double)instr.LastQuote.Ask;
					}
					else
					{
						hTable["price"] = (double)instr.LastQuote.Bid;
					}
				}
			} 
			if (FLAG_PARTIAL_Close)
			{
				// Only with partial close; the amount goes through ProcessAmount with the current
				// settings. Otherwise the caller's quantity stays.
				hTable["lQuantity"] = (double)posId.DataCache.ProcessAmount((double)partCloseNumeric.Value, posId.Symbol, BaseApplication.App.Settings);			
			} 
			posId.DataCache.OrderExecutor.ClosePosition(hTable, new OrderStreamCallback(OrderStreamCallback));			
		}

		/// <summary>
		/// Handles the server response to the close request on the GUI thread.
		/// </summary>
		public static void OrderStreamCallback(string responce)
		{
			// Does nothing when there is no application or GUI invoker.
			if((BaseApplication.App!=null) && (BaseApplication.App.MainGUIInvoker!=null))
			{
				try
				{
					if(BaseApplication.App.MainGUIInvoker.InvokeRequired)
					{
						// Re-posts itself onto the GUI thread with the same response.
						BaseApplication.App.MainGUIInvoker.BeginInvoke(new OrderStreamCallback(OrderStreamCallback), new object[]{responce});
					}
					else
					{
                        // IndexOf > 0 needs "symbol" after the first character. With confirmations
                        // on, the message is built from the position-closed attributes; otherwise
                        // the response goes to generic processing.
                        if (Utils.showConfirms && responce.IndexOf("symbol") > 0)
                        {
                            string symbol = ResponseProcessor.getAttribute(responce, "position-closed", "symbol");
                            string account = ResponseProcessor.getAttribute(responce, "position-closed", "account");

                            System.Windows.Forms.MessageBox.Show(Resources.getResource("Position was closed successfully") + " " + symbol + " on " + account, Resources.getResource("Confirmation"));
                        }
                        else
                        {
                            Utils.ProcessResponceCallback(responce);                        
                        }
					}
				}
				catch(Exception err)
				{
					// Exceptions are logged, not rethrown.
					Utils.log("ClosePartPositionScr.OrderStreamCallBack() Exception {0} ",err.Message);
				}
			}
		}
		/// <summary>
		/// Event handling of "Set controls state" event.
		/// </summary>
		private void setControlsState(object sender, EventArgs a)
		{
			// The sender must be a CheckBox or the cast throws.
			bool b = ((CheckBox)sender).Checked;
			label2.Enabled = b;
			label3.Enabled = b;
			dateTimePicker1.Enabled = b;
			manualPriceNumeric.Enabled = b;			
		}

		/// <summary>
		/// Event handling of "Cancel button clicked" event.
		/// </summary>
		private void CancelClicked(object sender, EventArgs a)
		{
			Utils.confirmClosePosition = showNextTimeCheckBox.Checked;
			// Setting DialogResult ends ShowDialog, which returns control to the constructor's
			// caller.
			DialogResult = DialogResult.Cancel;
		}

		private void EnterField(System.Object sender, EventArgs e)
		{
		}
		#endregion
	}
}
