/*
 * A dialog for changing an existing order's amount, order type, duration, price, linked order and
 * creation time, then sending them as a replace request. The constructor builds the controls,
 * fills the linked-order list and calls setFields, which loads the cached order into the controls
 * and registers the dialog as a quote listener so newQuote can keep the bid or ask label current.
 * The Modify button checks the price against the last quote, may ask for confirmation, locks the
 * controls and sends ReplaceOrder. ModifyOrderCallback handles the reply on the UI thread, and
 * Close removes the quote listener and hides the form. A static ModifyOrder changes only the
 * amount of an order looked up by id, with no dialog involved.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.commons.connection;
using com.bravoro.zendetro.gui.screen;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.util;
using com.bravoro.zendetro.controls.element;

namespace com.bravoro.zendetro.gui.screen
{
	public class ModifyOrderScrFX : Form, IQuoteListener
	{
		private ComboBox durationChoice;

		private ComboBox bindToChoice;

		/// <summary>
		/// Holds the amount the user edits, in lots or in units depending on the lots flag;
		/// setFields sets its limits and fills it from the order.
		/// </summary>
		private PFNumeric amountChoice;

		/// <summary>
		/// Set to order.Symbol in setFields and used as the data cache key for lot size and amount
		/// limits, so setFields must run before ModifyOrderButton.
		/// </summary>
		private string requestID;

		private Order order;

		private BaseDataCache baseDataCache;

		private Label nameInstrumentLabel;

		private Label InstrumentLabel;

		private Label nameOperationLabel;

		private Label OperationLabel;

		private Label nameAmountLabel;

		private Label amountLabel;

		private Label nameMarketPriceLabel;

		private Button SetMarketPriceButton;

		private Label nameOpenPriceLabel;

		private Label OpenPriceLabel;

		private Label nameDurationLabel;

		private Label DurationLabel;

		private Label nameBindToLabel;

		private Label BindToLabel;

		private Label StatusLabel;

		private Label MarketPriceLabel;

		private Button ModifyButton;

		private Button CloseButton;

		private Container components;

		private Label TimeLabel;

		private Label NameTime;

		/// <summary>
		/// Holds the order's creation time in local time; ModifyOrderButton sends its ticks whether
		/// or not the picker is visible.
		/// </summary>
		private DateTimePicker time;

		private Label OrderTypeLabel;

		private Label NameOrderTypeLabel;

		private ComboBox orderTypeCombobox;

		private GroupBox mainGroupBox;

		/// <summary>
		/// Created in initFormAndKeys rather than InitializeComponent; holds the price that
		/// ModifyOrderButton sends.
		/// </summary>
		private PFNumeric SetOpenPriceBox;

		private SessionSettings settings;

		/// <summary>
		/// A copy of settings.ShowLots taken in setFields. When false, amountChoice holds units and
		/// ModifyOrderButton divides the value by the lot size before sending it.
		/// </summary>
		private bool lots;

		/// <summary>
		/// The dialog opens only when the account has the trading rule; otherwise a message is
		/// shown instead.
		/// </summary>
		public void Show()
		{
			if (BaseApplication.App.MultiDataCache.isAllowed("FUNCTION_TRADING", null))
			{
				base.Show();
			}
			else
			{
				// The dialog itself is the message box owner even though it is never shown in this
				// branch.
				MessageBox.Show(this, Resources.getResource("Trade operations are not allowed for your account"), "Authentication error");
			}
		}

		public ModifyOrderScrFX(Order order, SessionSettings settings)
		{
			this.order = order;
			InitializeComponent();
			initFormAndKeys(order);
			// settings must be assigned before setFields runs, because setFields reads ShowLots
			// and passes settings to the time and amount-limit lookups.
			this.settings = settings;
			// Without the manual rule the creation time is hidden, but time.Value is still filled
			// in setFields and sent with the change.
			if (!order.DataCache.RuleSet.isAllowed("FUNCTION_MANUAL", null))
			{
				time.Hide();
				TimeLabel.Hide();
				NameTime.Hide();
			}
			// The link list offers only other active orders on the same account whose type is not
			// 10031; if the order has no account, only "[none]" is offered.
			bindToChoice.Items.Clear();
			bindToChoice.Items.Add("[none]");
			ArrayList orders = order.DataCache.OrdersList;
			foreach (Order o in orders)
			{
				if (order.OrderNumber != o.OrderNumber && o.Active && o.OrderType != 10031 && order.Account != null && order.Account == o.Account)
				{
					bindToChoice.Items.Add(o.OrderNumber);
				}
			}
			// Runs after the linked-order list is filled, because setFields selects the order's
			// BindTo entry from that list.
			setFields();
			this.Icon = Resources.getIcon("resources.panels.icons.orders.ico");
		}

		/// <summary>
		/// Loads every display and input control from the cached order, subscribes to quotes for
		/// its instrument, and sets the amount limits, the choices and the price field. The
		/// constructor calls it once.
		/// </summary>
		public void setFields()
		{
			InstrumentLabel.Text = order.Instrument.ToString();
			OperationLabel.Text = Const.getBuySellStr(order.BuySell);
			if (!settings.ShowLots)
			{
				// Shows whole units: amount times the instrument's lot size, truncated by the int
				// cast. For example, 2.5 lots with a lot size of 100 shows 250, and 0.015 lots
				// shows 1 rather than 1.5.
				amountLabel.Text = Utils.DecimalFormat.FormatLong((long)(int)(order.Amount * order.Instrument.getLotSize(order.isOption(), order.PutCall))).ToString();
			}
			else
			{
				amountLabel.Text = order.Amount.ToString();
			}
			// Despite its name, this label holds the order's own price, not a market quote; the
			// price field is reset from this text at the end of this method.
			MarketPriceLabel.Text = order.Price.ToString();
			Utils.SetNumericValue(SetOpenPriceBox, (decimal)(float)order.Price);
			DurationLabel.Text = Const.getTIFStr(order.TimeInForce);
			BindToLabel.Text = order.BindTo.ToString();
			TimeLabel.Text = Utils.getLocalTime(order.UTCDateTime, settings, order.DataCache).ToString();
			time.Value = Utils.getLocalTime(order.UTCDateTime, settings, order.DataCache);
			requestID = order.Symbol;
			// removeQuoteListener unsubscribes with the same instrument name and argument, so the
			// two calls must stay matched.
			order.DataCache.QuoteController.addListener(order.Instrument.Name, this, 1);
			// Amount limits come from the data cache in lots; with lots off they are scaled to
			// units here, so min 1, step 1 and lot size 100 become min 100, step 100.
			int lotsize = order.DataCache.getLotSize(requestID, null);
			decimal minAmount = (decimal)order.DataCache.getMinAmount(requestID, settings);
			decimal maxAmount = (decimal)order.DataCache.getMaxAmount(requestID, settings);
			decimal incr = (decimal)order.DataCache.getAmountIncrement(requestID);
			int p = order.DataCache.getAmountPrecision(requestID, settings);
			decimal roundTo = order.DataCache.getAmountRoundTo(requestID);
			if (!settings.ShowLots)
			{
				minAmount *= (decimal)lotsize;
				maxAmount *= (decimal)lotsize;
				incr *= (decimal)lotsize;
				roundTo *= (decimal)lotsize;
			}
			amountChoice.DecimalPlaces = p;
			amountChoice.Increment = incr;
			amountChoice.Maximum = maxAmount;
			amountChoice.Minimum = minAmount;
			amountChoice.RoundToValue = roundTo;
			lots = settings.ShowLots;
			if (!lots)
			{
				// The amount field is filled only after its limits are set, so the value is
				// checked against the right range.
				Utils.SetNumericValue(amountChoice, order.Amount * lotsize);
			}
			else
			{
				Utils.SetNumericValue(amountChoice, order.Amount);
			}
			if (!settings.ShowLots)
			{
				amountLabel.Text = Utils.DecimalFormat.FormatLong((long)(int)(order.Amount * order.Instrument.getLotSize(order.isOption(), order.PutCall))).ToString();
			}
			else
			{
				amountLabel.Text = order.Amount.ToString();
			}
			// Only three order types are offered, and the current type is selected by its display
			// string.
			orderTypeCombobox.Items.Clear();
			orderTypeCombobox.Items.Add(Const.getOrderTypeStr(10031));
			orderTypeCombobox.Items.Add(Const.getOrderTypeStr(10030));
			orderTypeCombobox.Items.Add(Const.getOrderTypeStr(10073));
			// The combo box sits at almost the same spot and shows the type, so this label is
			// hidden while its text is still kept current.
			OrderTypeLabel.Visible = false;
			orderTypeCombobox.SelectedItem = Const.getOrderTypeStr(order.OrderType);
			OrderTypeLabel.Text = Const.getOrderTypeStr(order.OrderType);
			// Only two durations are offered; ModifyOrderButton keeps the order's own duration if
			// none is selected.
			durationChoice.Items.Clear();
			durationChoice.Items.Add(Const.getTIFStr(10011));
			durationChoice.Items.Add(Const.getTIFStr(10008));
			durationChoice.SelectedItem = Const.getTIFStr(order.TimeInForce);
			// "-1" marks an order with no linked order and selects the "[none]" entry that the
			// constructor always adds first.
			if (order.BindTo == "-1")
			{
				bindToChoice.SelectedIndex = 0;
				BindToLabel.Text = "NONE";
			}
			else
			{
				bindToChoice.SelectedItem = order.BindTo.ToString();
				BindToLabel.Text = order.BindTo.ToString();
			}
			// Both the link choice and its caption depend on the linked-orders rule; BindToLabel
			// is already hidden by the layout code.
			bindToChoice.Visible = order.DataCache.RuleSet.isAllowed("FUNCTION_BINDEDORDERS", null);
			nameBindToLabel.Visible = order.DataCache.RuleSet.isAllowed("FUNCTION_BINDEDORDERS", null);
			// The latest stored quote is shown at once rather than waiting for the next update
			// from the listener added above.
			QuoteMessage hMessage = order.Instrument.LastQuote;
			if (hMessage != null)
			{
				newQuote(hMessage);
			}
			IInstrument instr = order.Instrument;
			if (instr != null)
			{
				// The price field takes its decimal places and step from the instrument before the
				// value is set.
				SetOpenPriceBox.DecimalPlaces = instr.getPrecision();
				SetOpenPriceBox.Increment = (decimal)instr.MinDelta;
				float price = 0f;
				// The price field is reset from the market price label text; if that text does not
				// parse, the price stays 0.
				CommonLib.Utils.TryParseFloat(MarketPriceLabel.Text, ref price);
				Utils.SetNumericValue(SetOpenPriceBox, price);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void hideForm()
		{
			Hide();
		}

		/// <summary>
		/// Disables the editable controls and the Modify button while a request is in flight.
		/// Refresh repaints the status text at once, because the UI thread stays busy until the
		/// send returns.
		/// </summary>
		private void lockControls()
		{
			amountChoice.Enabled = false;
			durationChoice.Enabled = false;
			bindToChoice.Enabled = false;
			SetOpenPriceBox.Enabled = false;
			SetMarketPriceButton.Enabled = false;
			ModifyButton.Enabled = false;
			StatusLabel.Text = Resources.getResource("wait_transaction");
			StatusLabel.Refresh();
		}

		private void unlockControls()
		{
			amountChoice.Enabled = true;
			durationChoice.Enabled = true;
			bindToChoice.Enabled = true;
			SetOpenPriceBox.Enabled = true;
			SetMarketPriceButton.Enabled = true;
			ModifyButton.Enabled = true;
			StatusLabel.Text = Resources.getResource("ready");
			StatusLabel.Refresh();
		}

		private void removeQuoteListener()
		{
			order.DataCache.QuoteController.removeListener(order.Instrument.Name, this, 1);
		}

		/// <summary>
		/// Replies can arrive off the UI thread, so the call is re-posted with BeginInvoke and the
		/// controls are touched only on the thread that owns the form.
		/// </summary>
		public void ModifyOrderCallback(string msg)
		{
			if (this.InvokeRequired)
			{
				// Wraps this same method in the OrderStreamCallback delegate type that
				// ReplaceOrder accepts, so BeginInvoke re-enters it on the form's thread.
				OrderStreamCallback osc = ModifyOrderCallback;
				object[] args = new object[1] { msg };
				BeginInvoke(osc, args);
			}
			else
			{
				unlockControls();
				hideForm();
				// The server reply is handed on only after the dialog is unlocked and hidden.
				Utils.ProcessResponceCallback(msg);
			}
		}

		/// <summary>
		/// Replaces only the amount of an order found by id and resends every other field unchanged
		/// from the cached order. An unknown id does nothing, and any exception is logged rather
		/// than thrown to the caller.
		/// </summary>
		public static void ModifyOrder(string orderID, decimal newAmount)
		{
			try
			{
				Order order = BaseApplication.App.MultiDataCache.getOrderById(orderID);
				if (order != null)
				{
					// Every field except the amount is copied from the cached order, including its
					// stored UTC time in ticks.
					order.DataCache.OrderExecutor.ReplaceOrder(order.OrderNumber,
					                                           order.Instrument.Name,
					                                           (double)newAmount,
					                                           order.DisplayQuantity,
					                                           order.OrderType,
					                                           order.TimeInForce,
					                                           order.Price,
					                                           order.StopLimit,
					                                           order.BindTo,
					                                           order.Account,
					                                           order.BuySell,
					                                           order.UTCDateTime.Ticks,
					                                           "",
					                                           "",
					                                           ModifyOrderCallbackStatic);
				}
			}
			catch (System.Exception exception)
			{
				Utils.log("ModifyOrderScrFX::ModifyOrder error: " + exception.Message);
			}
		}

		/// <summary>
		/// Replies to the static ModifyOrder path end here, and nothing is shown to the user.
		/// </summary>
		public static void ModifyOrderCallbackStatic(string msg)
		{

		}

		/// <summary>
		/// Sends the edited values as a replace request. With lots off the field holds units, so it
		/// is divided back into lots: 2500 units with a lot size of 100 go out as 25.
		/// </summary>
		private void ModifyOrderButton()
		{
			decimal amount = amountChoice.Value;
			// This needs requestID, which setFields sets.
			int lsize = order.DataCache.getLotSize(requestID, null);
			if (!lots)
			{
				amount /= (decimal)lsize;
			}
			// If no duration is selected, the order's current time in force is kept.
			int tif = ((durationChoice.SelectedItem == null) ? order.TimeInForce : Const.getTIFId((string)durationChoice.SelectedItem));
			// The decimal field value is narrowed to float and passed through the instrument's
			// roundPrice; it is passed through roundPrice again in the call below.
			float price = (float)SetOpenPriceBox.Value;
			price = order.Instrument.roundPrice(price);
			// The "[none]" entry, or no selection at all, becomes "-1", the same value setFields
			// reads as "no linked order"; a "#" in the chosen number is removed before sending.
			string tb = ((bindToChoice.SelectedItem == null) ? "[none]" : bindToChoice.SelectedItem.ToString());
			if (tb.ToUpper() == "[none]".ToUpper())
			{
				tb = "-1";
			}
			else
			{
				tb = tb.Replace("#", "");
			}
			order.DataCache.OrderExecutor.ReplaceOrder(order.OrderNumber,
			                                           order.Instrument.Name,
			                                           (double)amount,
			                                           order.DisplayQuantity,
			                                           Const.getOrderTypeByName((string)orderTypeCombobox.SelectedItem),
			                                           tif,
			                                           order.Instrument.roundPrice(price),
			                                           order.StopLimit,
			                                           tb,
			                                           order.Account,
			                                           order.BuySell,
			                                           time.Value.Ticks,
			                                           "",
			                                           "",
			                                           ModifyOrderCallback);
		}

		/// <summary>
		/// Builds and lays out the controls and wires their events; the Modify click goes to the
		/// ModifyOrderButton overload that takes sender and event arguments, and Close goes to
		/// CloseForm.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(ModifyOrderScrFX));
			durationChoice = new System.Windows.Forms.ComboBox();
			bindToChoice = new System.Windows.Forms.ComboBox();
			nameInstrumentLabel = new System.Windows.Forms.Label();
			InstrumentLabel = new System.Windows.Forms.Label();
			nameOperationLabel = new System.Windows.Forms.Label();
			OperationLabel = new System.Windows.Forms.Label();
			nameAmountLabel = new System.Windows.Forms.Label();
			amountLabel = new System.Windows.Forms.Label();
			nameMarketPriceLabel = new System.Windows.Forms.Label();
			SetMarketPriceButton = new System.Windows.Forms.Button();
			nameOpenPriceLabel = new System.Windows.Forms.Label();
			OpenPriceLabel = new System.Windows.Forms.Label();
			nameDurationLabel = new System.Windows.Forms.Label();
			DurationLabel = new System.Windows.Forms.Label();
			nameBindToLabel = new System.Windows.Forms.Label();
			BindToLabel = new System.Windows.Forms.Label();
			StatusLabel = new System.Windows.Forms.Label();
			MarketPriceLabel = new System.Windows.Forms.Label();
			ModifyButton = new System.Windows.Forms.Button();
			CloseButton = new System.Windows.Forms.Button();
			TimeLabel = new System.Windows.Forms.Label();
			NameTime = new System.Windows.Forms.Label();
			time = new System.Windows.Forms.DateTimePicker();
			OrderTypeLabel = new System.Windows.Forms.Label();
			NameOrderTypeLabel = new System.Windows.Forms.Label();
			orderTypeCombobox = new System.Windows.Forms.ComboBox();
			mainGroupBox = new System.Windows.Forms.GroupBox();
			amountChoice = new com.bravoro.zendetro.controls.element.PFNumeric();
			mainGroupBox.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(amountChoice)).BeginInit();
			SuspendLayout();
			// durationChoice
			durationChoice.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			durationChoice.Location = new System.Drawing.Point(161, 156);
			durationChoice.Name = "durationChoice";
			durationChoice.Size = new System.Drawing.Size(112, 21);
			durationChoice.TabIndex = 1;
			durationChoice.SelectedIndexChanged += new System.EventHandler(DurationSelectedIndexChanged);
			// bindToChoice
			bindToChoice.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			bindToChoice.Location = new System.Drawing.Point(161, 181);
			bindToChoice.Name = "bindToChoice";
			bindToChoice.Size = new System.Drawing.Size(112, 21);
			bindToChoice.TabIndex = 0;
			// nameInstrumentLabel
			nameInstrumentLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			nameInstrumentLabel.ForeColor = System.Drawing.SystemColors.ControlText;
			nameInstrumentLabel.Location = new System.Drawing.Point(6, 12);
			nameInstrumentLabel.Name = "NameInstrumentLabel";
			nameInstrumentLabel.Size = new System.Drawing.Size(145, 23);
			nameInstrumentLabel.TabIndex = 3;
			nameInstrumentLabel.Text = "NameInstrument";
			nameInstrumentLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// InstrumentLabel
			InstrumentLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			InstrumentLabel.ForeColor = System.Drawing.SystemColors.ControlText;
			InstrumentLabel.Location = new System.Drawing.Point(160, 12);
			InstrumentLabel.Name = "InstrumentLabel";
			InstrumentLabel.Size = new System.Drawing.Size(113, 23);
			InstrumentLabel.TabIndex = 4;
			InstrumentLabel.Text = "<Instrument>";
			InstrumentLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// nameOperationLabel
			nameOperationLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			nameOperationLabel.ForeColor = System.Drawing.SystemColors.ControlText;
			nameOperationLabel.Location = new System.Drawing.Point(6, 59);
			nameOperationLabel.Name = "NameOperationLabel";
			nameOperationLabel.Size = new System.Drawing.Size(145, 23);
			nameOperationLabel.TabIndex = 5;
			nameOperationLabel.Text = "NameOperation";
			nameOperationLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// OperationLabel
			OperationLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			OperationLabel.ForeColor = System.Drawing.SystemColors.ControlText;
			OperationLabel.Location = new System.Drawing.Point(160, 57);
			OperationLabel.Name = "OperationLabel";
			OperationLabel.Size = new System.Drawing.Size(113, 23);
			OperationLabel.TabIndex = 6;
			OperationLabel.Text = "<Operation>";
			OperationLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// nameAmountLabel
			nameAmountLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			nameAmountLabel.ForeColor = System.Drawing.SystemColors.ControlText;
			nameAmountLabel.Location = new System.Drawing.Point(6, 83);
			nameAmountLabel.Name = "NameAmountLabel";
			nameAmountLabel.Size = new System.Drawing.Size(145, 23);
			nameAmountLabel.TabIndex = 7;
			nameAmountLabel.Text = "NameAmount";
			nameAmountLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// amountLabel
			amountLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			amountLabel.ForeColor = System.Drawing.SystemColors.ControlText;
			amountLabel.Location = new System.Drawing.Point(319, 84);
			amountLabel.Name = "AmountLabel";
			amountLabel.Size = new System.Drawing.Size(107, 23);
			amountLabel.TabIndex = 8;
			amountLabel.Text = "<Amount>";
			amountLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			amountLabel.Visible = false;
			// nameMarketPriceLabel
			nameMarketPriceLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			nameMarketPriceLabel.ForeColor = System.Drawing.SystemColors.ControlText;
			nameMarketPriceLabel.Location = new System.Drawing.Point(6, 107);
			nameMarketPriceLabel.Name = "NameMarketPriceLabel";
			nameMarketPriceLabel.Size = new System.Drawing.Size(145, 23);
			nameMarketPriceLabel.TabIndex = 9;
			nameMarketPriceLabel.Text = "NameMarketPrice";
			nameMarketPriceLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// SetMarketPriceButton
			SetMarketPriceButton.Image = ((System.Drawing.Image)(resources.GetObject("SetMarketPriceButton.Image")));
			SetMarketPriceButton.Location = new System.Drawing.Point(250, 108);
			SetMarketPriceButton.Name = "SetMarketPriceButton";
			SetMarketPriceButton.Size = new System.Drawing.Size(23, 20);
			SetMarketPriceButton.TabIndex = 11;
			SetMarketPriceButton.Click += new System.EventHandler(SetMarketPriceButton_Click);
			// nameOpenPriceLabel
			nameOpenPriceLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			nameOpenPriceLabel.ForeColor = System.Drawing.SystemColors.ControlText;
			nameOpenPriceLabel.Location = new System.Drawing.Point(6, 131);
			nameOpenPriceLabel.Name = "NameOpenPriceLabel";
			nameOpenPriceLabel.Size = new System.Drawing.Size(145, 23);
			nameOpenPriceLabel.TabIndex = 12;
			nameOpenPriceLabel.Text = "NameOpenPrice";
			nameOpenPriceLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// OpenPriceLabel
			OpenPriceLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			OpenPriceLabel.ForeColor = System.Drawing.SystemColors.ControlText;
			OpenPriceLabel.Location = new System.Drawing.Point(160, 131);
			OpenPriceLabel.Name = "OpenPriceLabel";
			OpenPriceLabel.Size = new System.Drawing.Size(113, 21);
			OpenPriceLabel.TabIndex = 13;
			OpenPriceLabel.Text = "<OpenPrice>";
			OpenPriceLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// nameDurationLabel
			nameDurationLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			nameDurationLabel.ForeColor = System.Drawing.SystemColors.ControlText;
			nameDurationLabel.Location = new System.Drawing.Point(6, 155);
			nameDurationLabel.Name = "NameDurationLabel";
			nameDurationLabel.Size = new System.Drawing.Size(145, 23);
			nameDurationLabel.TabIndex = 15;
			nameDurationLabel.Text = "NameDuration";
			nameDurationLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// DurationLabel
			DurationLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			DurationLabel.ForeColor = System.Drawing.SystemColors.ControlText;
			DurationLabel.Location = new System.Drawing.Point(319, 159);
			DurationLabel.Name = "DurationLabel";
			DurationLabel.Size = new System.Drawing.Size(104, 23);
			DurationLabel.TabIndex = 16;
			DurationLabel.Text = "<Duration>";
			DurationLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			DurationLabel.Visible = false;
			// nameBindToLabel
			nameBindToLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			nameBindToLabel.ForeColor = System.Drawing.SystemColors.ControlText;
			nameBindToLabel.Location = new System.Drawing.Point(6, 179);
			nameBindToLabel.Name = "NameBindToLabel";
			nameBindToLabel.Size = new System.Drawing.Size(145, 23);
			nameBindToLabel.TabIndex = 17;
			nameBindToLabel.Text = "NameBindTo";
			nameBindToLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// BindToLabel
			BindToLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			BindToLabel.ForeColor = System.Drawing.SystemColors.ControlText;
			BindToLabel.Location = new System.Drawing.Point(319, 185);
			BindToLabel.Name = "BindToLabel";
			BindToLabel.Size = new System.Drawing.Size(104, 23);
			BindToLabel.TabIndex = 18;
			BindToLabel.Text = "<BindTo>";
			BindToLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			BindToLabel.Visible = false;
			BindToLabel.Click += new System.EventHandler(BindToLabel_Click);
			// StatusLabel
			StatusLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			StatusLabel.Dock = System.Windows.Forms.DockStyle.Bottom;
			StatusLabel.Font = new System.Drawing.Font("Arial", 6.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			StatusLabel.Location = new System.Drawing.Point(0, 300);
			StatusLabel.Name = "StatusLabel";
			StatusLabel.Padding = new System.Windows.Forms.Padding(3, 0, 0, 0);
			StatusLabel.Size = new System.Drawing.Size(300, 18);
			StatusLabel.TabIndex = 21;
			StatusLabel.Text = "<status>";
			StatusLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// MarketPriceLabel
			MarketPriceLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			MarketPriceLabel.ForeColor = System.Drawing.SystemColors.ControlText;
			MarketPriceLabel.Location = new System.Drawing.Point(161, 108);
			MarketPriceLabel.Name = "MarketPriceLabel";
			MarketPriceLabel.Size = new System.Drawing.Size(86, 23);
			MarketPriceLabel.TabIndex = 22;
			MarketPriceLabel.Text = "<MarketPrice>";
			MarketPriceLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// ModifyButton
			ModifyButton.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(236)), ((System.Byte)(233)), ((System.Byte)(216)));
			ModifyButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			ModifyButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			ModifyButton.Location = new System.Drawing.Point(12, 261);
			ModifyButton.Name = "ModifyButton";
			ModifyButton.Size = new System.Drawing.Size(130, 28);
			ModifyButton.TabIndex = 23;
			ModifyButton.Text = "<Modify>";
			ModifyButton.UseVisualStyleBackColor = false;
			ModifyButton.Click += new System.EventHandler(ModifyOrderButton);
			// CloseButton
			CloseButton.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(236)), ((System.Byte)(233)), ((System.Byte)(216)));
			CloseButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			CloseButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			CloseButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			CloseButton.Location = new System.Drawing.Point(159, 261);
			CloseButton.Name = "CloseButton";
			CloseButton.Size = new System.Drawing.Size(130, 28);
			CloseButton.TabIndex = 24;
			CloseButton.Text = "<Close>";
			CloseButton.UseVisualStyleBackColor = false;
			CloseButton.Click += new System.EventHandler(CloseForm);
			// TimeLabel
			TimeLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			TimeLabel.ForeColor = System.Drawing.SystemColors.ControlText;
			TimeLabel.Location = new System.Drawing.Point(158, 204);
			TimeLabel.Name = "TimeLabel";
			TimeLabel.Size = new System.Drawing.Size(113, 21);
			TimeLabel.TabIndex = 27;
			TimeLabel.Text = "<BindTo>";
			TimeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			TimeLabel.Visible = false;
			// NameTime
			NameTime.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			NameTime.ForeColor = System.Drawing.SystemColors.ControlText;
			NameTime.Location = new System.Drawing.Point(6, 203);
			NameTime.Name = "NameTime";
			NameTime.Size = new System.Drawing.Size(145, 23);
			NameTime.TabIndex = 26;
			NameTime.Text = "NameBindTo";
			NameTime.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// time
			time.Format = System.Windows.Forms.DateTimePickerFormat.Time;
			time.Location = new System.Drawing.Point(161, 205);
			time.Name = "time";
			time.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
			time.Size = new System.Drawing.Size(112, 20);
			time.TabIndex = 28;
			// OrderTypeLabel
			OrderTypeLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			OrderTypeLabel.ForeColor = System.Drawing.SystemColors.ControlText;
			OrderTypeLabel.Location = new System.Drawing.Point(160, 34);
			OrderTypeLabel.Name = "OrderTypeLabel";
			OrderTypeLabel.Size = new System.Drawing.Size(113, 23);
			OrderTypeLabel.TabIndex = 31;
			OrderTypeLabel.Text = "<OrderType>";
			OrderTypeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// NameOrderTypeLabel
			NameOrderTypeLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			NameOrderTypeLabel.ForeColor = System.Drawing.SystemColors.ControlText;
			NameOrderTypeLabel.Location = new System.Drawing.Point(6, 36);
			NameOrderTypeLabel.Name = "NameOrderTypeLabel";
			NameOrderTypeLabel.Size = new System.Drawing.Size(145, 23);
			NameOrderTypeLabel.TabIndex = 30;
			NameOrderTypeLabel.Text = "NameOrderType";
			NameOrderTypeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// orderTypeCombobox
			orderTypeCombobox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			orderTypeCombobox.Location = new System.Drawing.Point(160, 36);
			orderTypeCombobox.Name = "orderTypeCombobox";
			orderTypeCombobox.Size = new System.Drawing.Size(104, 21);
			orderTypeCombobox.TabIndex = 32;
			// mainGroupBox
			mainGroupBox.Controls.Add(durationChoice);
			mainGroupBox.Controls.Add(nameMarketPriceLabel);
			mainGroupBox.Controls.Add(NameOrderTypeLabel);
			mainGroupBox.Controls.Add(nameDurationLabel);
			mainGroupBox.Controls.Add(TimeLabel);
			mainGroupBox.Controls.Add(nameOpenPriceLabel);
			mainGroupBox.Controls.Add(OpenPriceLabel);
			mainGroupBox.Controls.Add(OrderTypeLabel);
			mainGroupBox.Controls.Add(MarketPriceLabel);
			mainGroupBox.Controls.Add(bindToChoice);
			mainGroupBox.Controls.Add(orderTypeCombobox);
			mainGroupBox.Controls.Add(nameAmountLabel);
			mainGroupBox.Controls.Add(NameTime);
			mainGroupBox.Controls.Add(time);
			mainGroupBox.Controls.Add(InstrumentLabel);
			mainGroupBox.Controls.Add(nameInstrumentLabel);
			mainGroupBox.Controls.Add(SetMarketPriceButton);
			mainGroupBox.Controls.Add(amountChoice);
			mainGroupBox.Controls.Add(nameBindToLabel);
			mainGroupBox.Controls.Add(OperationLabel);
			mainGroupBox.Controls.Add(nameOperationLabel);
			mainGroupBox.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(192)));
			mainGroupBox.Location = new System.Drawing.Point(8, 3);
			mainGroupBox.Name = "mainGroupBox";
			mainGroupBox.Size = new System.Drawing.Size(284, 233);
			mainGroupBox.TabIndex = 33;
			mainGroupBox.TabStop = false;
			// amountChoice
			amountChoice.AltInc = new System.Decimal(new int[] { 1, 0, 0, 0});
			amountChoice.CtrlInc = new System.Decimal(new int[] { 1, 0, 0, 0});
			amountChoice.Location = new System.Drawing.Point(161, 84);
			amountChoice.Name = "amountChoice";
			amountChoice.RoundToValue = new System.Decimal(new int[] { 1, 0, 0, 0});
			amountChoice.Size = new System.Drawing.Size(112, 20);
			amountChoice.TabIndex = 2;
			amountChoice.ThousandsSeparator = true;
			amountChoice.ValueDescription = null;
			// ModifyOrderScrFX
			AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			ClientSize = new System.Drawing.Size(300, 318);
			Controls.Add(mainGroupBox);
			Controls.Add(CloseButton);
			Controls.Add(ModifyButton);
			Controls.Add(StatusLabel);
			Controls.Add(DurationLabel);
			Controls.Add(BindToLabel);
			Controls.Add(amountLabel);
			FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			MaximizeBox = false;
			Name = "ModifyOrderScrFX";
			StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			mainGroupBox.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(amountChoice)).EndInit();
			ResumeLayout(false);
		}

		/// <summary>
		/// Must run after InitializeComponent, since it sets localized captions on controls created
		/// there and adds the price field to mainGroupBox. The captions follow what the fields
		/// hold: the caption next to MarketPriceLabel names the order price, and the one next to
		/// OpenPriceLabel names the market price.
		/// </summary>
		private void initFormAndKeys(Order rderEntryBase)
		{
			Text = Resources.getResource("order.modify.title", rderEntryBase.OrderNumber);
			nameInstrumentLabel.Text = Resources.getResource("instrument") + ":";
			nameOperationLabel.Text = Resources.getResource("Operation") + ":";
			nameAmountLabel.Text = Resources.getResource("sum") + ":";
			nameMarketPriceLabel.Text = Resources.getResource("order_modify.orderPrice") + ":";
			nameOpenPriceLabel.Text = Resources.getResource("order.sltp.market_price", rderEntryBase.Instrument.ToString()) + ":";
			nameDurationLabel.Text = Resources.getResource("duration") + ":";
			nameBindToLabel.Text = Resources.getResource("bind_to") + ":";
			ModifyButton.Text = Resources.getResource("modify");
			CloseButton.Text = Resources.getResource("cancel");
			StatusLabel.Text = Resources.getResource("ready");
			NameTime.Text = Resources.getResource("order.created");
			// The price field is created here, not in InitializeComponent, and placed over
			// MarketPriceLabel so it covers that label in the dialog.
			SetOpenPriceBox = new PFNumeric();
			SetOpenPriceBox.LostFocus += new EventHandler(SetOpenPriceBoxValidation);
			SetOpenPriceBox.Size = new System.Drawing.Size(104, 20);
			// Caps the price field at 100000.
			SetOpenPriceBox.Maximum = new decimal(new int[4] { 100000, 0, 0, 0 });
			mainGroupBox.Controls.Add(SetOpenPriceBox);
			// Taking MarketPriceLabel's bounds after it has been laid out puts the price field
			// exactly over it.
			SetOpenPriceBox.Bounds = MarketPriceLabel.Bounds;
			SetOpenPriceBox.BringToFront();
			NameOrderTypeLabel.Text = Resources.getResource("<PriceRequestPanel.ordertype>");
		}

		/// <summary>
		/// Only S_MSG_QUOTE1 messages are used; the side of the order decides whether the ask or
		/// the bid is shown.
		/// </summary>
		public virtual void newQuote(QuoteMessage mess)
		{
			if (mess.Code != CommonLib.STREAM_MESSAGE_CODES.S_MSG_QUOTE1)
			{
				return;
			}
			Quote1Message qMessage = (Quote1Message)mess;
			// The sell side and any other side value show the bid; only VALUE_BUY shows the ask.
			if (qMessage != null)
			{
				if (order.BuySell == Const.VALUE_BUY)
				{
					OpenPriceLabel.Text = " ASK : " + order.Instrument.formatPrice(qMessage.Ask);
				}
				else
				{
					OpenPriceLabel.Text = " BID : " + order.Instrument.formatPrice(qMessage.Bid);
				}
			}
		}

		/// <summary>
		/// Takes the price back from the quote label by removing the same prefix newQuote wrote, so
		/// both prefixes must stay in step with newQuote.
		/// </summary>
		private void SetMarketPriceButton_Click(object sender, EventArgs e)
		{
			string text = "";
			lock (OpenPriceLabel)
			{
				text = OpenPriceLabel.Text;
			}
			if (order.BuySell == Const.VALUE_BUY)
			{
				text = text.Replace(" ASK : ", "");
			}
			else
			{
				text = text.Replace(" BID : ", "");
			}
			decimal value;
			// If the text does not parse, for example while the label still shows the layout
			// placeholder because no quote has arrived, the price field keeps its value.
			if (decimal.TryParse(text, out value))
			{
				Utils.SetNumericValue(SetOpenPriceBox, value);
			}
		}

		/// <summary>
		/// Checks the entered price against the last quote before sending, unless expert mode is on
		/// or no quote exists. Stop (10073) Buy below the ask, Stop Sell above the ask, Limit
		/// (10030) Sell below the bid and Limit Buy above the ask are refused. For example, a Limit
		/// Buy at 1.2050 with an ask of 1.2040 is stopped, and any other type skips the checks.
		/// </summary>
		private void ModifyOrderButton(object sender, EventArgs e)
		{
			float price = (float)SetOpenPriceBox.Value;
			price = order.Instrument.roundPrice(price);
			Quote1Message quote = order.Instrument.LastQuote;
			int ot = Const.getOrderTypeByName((string)orderTypeCombobox.SelectedItem);
			string errorMess = "";
			if (!Utils.expertMode && quote != null)
			{
				if (ot == 10073)
				{
					if (order.BuySell == Const.VALUE_BUY)
					{
						if (price < quote.Ask)
						{
							errorMess = "Stop Buy order price should be more then Market Ask price";
						}
					}
					else if (order.BuySell == Const.VALUE_SELL && price > quote.Ask)
					{
						errorMess = "Stop Sell order price should be less then Market Bid price";
					}
				}
				else if (ot == 10030)
				{
					if (order.BuySell == Const.VALUE_SELL)
					{
						if (price < quote.Bid)
						{
							errorMess = "Limit Sell order price should be more then Market Bid price";
						}
					}
					else if (order.BuySell == Const.VALUE_BUY && price > quote.Ask)
					{
						errorMess = "Limit Buy order price should be less then Market Ask price";
					}
				}
			}
			// The English message doubles as the resource key for the localized text.
			if (errorMess != "")
			{
				MessageBox.Show(Resources.getResource(errorMess), Const.getAppName(), MessageBoxButtons.OK);
				return;
			}
			DialogResult dialogResult = DialogResult.Yes;
			// Confirmation is asked only while Utils.confirmOrderChange is set; the dialog
			// receives that flag by reference, so its own checkbox can switch later prompts off.
			// Without the prompt the change goes ahead as if Yes were chosen.
			if (Utils.confirmOrderChange)
			{
				dialogResult = AdvancedMessageBox.ShowMessage(Resources.getResource("Change order") + " " + order.OrderNumber + "?", Const.getAppName(), MessageBoxButtons.YesNo, ref Utils.confirmOrderChange);
			}
			if (dialogResult == DialogResult.Yes)
			{
				// Controls are locked before the request is sent so a second click cannot send
				// another change; ModifyOrderCallback unlocks them when the reply arrives.
				lockControls();
				ModifyOrderButton();
			}
		}

		/// <summary>
		/// Removes the quote listener before hiding, so a closed dialog stops getting quote
		/// updates; the form is only hidden, not disposed.
		/// </summary>
		private void CloseForm(object sender, EventArgs e)
		{
			// The controls are locked while the listener is removed and unlocked before hiding, so
			// the form shows ready again if it is reopened.
			lockControls();
			removeQuoteListener();
			unlockControls();
			hideForm();
		}

		/// <summary>
		/// Assigning the value to itself on focus loss makes the field apply its own checks to what
		/// was typed.
		/// </summary>
		private void SetOpenPriceBoxValidation(object sender, EventArgs e)
		{
			SetOpenPriceBox.Value = SetOpenPriceBox.Value;
		}

		private void DurationSelectedIndexChanged(object sender, EventArgs e)
		{

		}

		private void BindToLabel_Click(object sender, EventArgs e)
		{

		}
	}
}
