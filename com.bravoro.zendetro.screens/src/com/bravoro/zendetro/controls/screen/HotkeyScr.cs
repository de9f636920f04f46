/*
 * A modal dialog for defining a hotkey. The hotkey is either a captured modifier-plus-key
 * combination or a custom action picked from a list, and it is paired with an order or
 * cancel/close action and its order options. The constructor builds the controls through
 * initialize, wires the keystroke handlers, fills the route list from the cache and then calls
 * setTif, which refills the expiration list with the TIFs the selected route allows. Almost every
 * control change ends in setDescription, which rebuilds the read-only summary text. After OK or
 * Cancel closes the dialog, callers read Keystroke and Description.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.controls.element;
using com.bravoro.zendetro.gui.element; 
using com.bravoro.zendetro.util;
using Cell = com.bravoro.zendetro.gui.element.Cell;

namespace com.bravoro.zendetro.controls.screen
{  
	public class HotkeyScr : Form
	{
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.CheckBox checkBox1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.GroupBox groupBox3;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Key handlers write keystrokeText back into this box, so typing or pasting does not
		/// stick; only combinations accepted by onKeyDown change what it shows.
		/// </summary>
		private System.Windows.Forms.TextBox keystrokeTextBox;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		/// <summary>
		/// Assigned a PFNumeric in initialize with a maximum of 10000, a step of 100 and a starting
		/// value of 100.
		/// </summary>
		private System.Windows.Forms.NumericUpDown quantity;
		private System.Windows.Forms.ComboBox expiration;
		private System.Windows.Forms.ComboBox orderType;
		private System.Windows.Forms.ComboBox route;
		private System.Windows.Forms.ComboBox volType;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.RadioButton buy;
		private System.Windows.Forms.RadioButton sell;
		private System.Windows.Forms.RadioButton bid;
		private System.Windows.Forms.RadioButton offer;
		private System.Windows.Forms.RadioButton cancelOrders;
		private System.Windows.Forms.RadioButton cancelAllOrders;
		private System.Windows.Forms.RadioButton closePosition;
		private System.Windows.Forms.RadioButton closeAllPositions;
		/// <summary>
		/// Assigned a PFNumeric with two decimal places, a step of 0.01 and a maximum of 10000;
		/// setDescription shows it as an offset from best when it is enabled and nonzero.
		/// </summary>
		private System.Windows.Forms.NumericUpDown price;
		private System.Windows.Forms.RadioButton keyAction;
		private System.Windows.Forms.RadioButton otherAction;
		private System.Windows.Forms.GroupBox groupBox4;
		private System.Windows.Forms.ComboBox customAction;
		private System.Windows.Forms.TextBox descriptionTextBox;
        /// <summary>
        /// Kept after construction so setTif can look up the currently selected route's allowed
        /// TIFs whenever the route changes.
        /// </summary>
        private BaseDataCache _cache = null;

        /// <summary>
        /// Returns the captured combination when keyAction is checked, otherwise the selected
        /// custom action; appending "" turns a null selection into an empty string rather than
        /// null.
        /// </summary>
        public string Keystroke
        {
            get { if (keyAction.Checked) return keystrokeTextBox.Text; else return customAction.SelectedItem + ""; }
        }

        /// <summary>
        /// Holds whatever setDescription last wrote, since the box is read-only to the user.
        /// </summary>
        public string Description
        {
            get { return descriptionTextBox.Text; }	
        }

		/// <summary>
		/// The last accepted combination, starting as "None" to match the box's initial text; all
		/// three key handlers restore the box to this value.
		/// </summary>
		string keystrokeText = "None";
        
		/// <summary>
		/// initialize must run first because it creates every control used below, and its handler
		/// wiring means the SelectedIndex and Checked assignments here already raise those
		/// handlers.
		/// </summary>
		public HotkeyScr(BaseDataCache cache)
		{
			
            _cache = cache;
			
			initialize();

			Icon = Resources.getIcon("resources.Icon.ico");

			this.keystrokeTextBox.KeyDown +=new KeyEventHandler(onKeyDown);
			this.keystrokeTextBox.KeyPress +=new KeyPressEventHandler(onKeyPress);
			// The EventArgs overload of onKeyDown also resets the box after any text change, which
			// catches input that arrives without a key event.
			this.keystrokeTextBox.TextChanged +=new System.EventHandler(onKeyDown);

			// Route names are added in cache order; setTif later matches the selected name back to
			// its Route.
			foreach(Route r in cache.RoutesCollection)
			{
				route.Items.Add(r.Name);
			}
			// Setting index 0 raises onRouteSelectedIndexChanged (setTif plus setDescription).
			// With no routes, nothing is selected and setTif leaves expiration empty.
			if (route.Items.Count>0)
				route.SelectedIndex=0;
			// Selecting Market (index 0) raises onOrderTypeSelectedIndexChanged, which enables
			// bid, offer and price.
			if (orderType.Items.Count>0)
				orderType.SelectedIndex=0;
			if (customAction.Items.Count>0)
				customAction.SelectedIndex=0;

			// Both action radios start unchecked, so this raises onKeyCheckedChanged: the
			// keystroke box is enabled and the custom action list disabled.
			keyAction.Checked = true;
			setTif();
        }
		
        
        /// <summary>
        /// Finds the Route whose name equals the selected route text, where a later duplicate name
        /// wins, then rebuilds expiration with the names of that route's allowed TIFs.
        /// Const.allTifs and Const.allTifsNames are read as parallel arrays, so entry j of the
        /// names labels code j. When no route matches, the expiration list keeps its current items.
        /// </summary>
        public void setTif()
		{
			
			Route currentRoute = null;
            foreach(Route route in _cache.RoutesCollection)
			{
				if (route.Name==(this.route.SelectedItem + ""))
				{
					currentRoute = route;
				}
			}

			if (currentRoute != null)
			{
				expiration.Items.Clear();
				// Keeps the order of Const.allTifs, so the first allowed TIF becomes the default
				// selection below.
				for (int j=0;j<Const.allTifs.Length;j++)
				{
			                                                            
					int  tif = Const.allTifs[j];
			
					if (currentRoute.IsAllowableTif(tif))
					{
						expiration.Items.Add(Const.allTifsNames[j]);
						
					}
				}
				// Selecting the first entry raises onExpirationSelectedIndexChanged and refreshes
				// the description. If the route allows no TIF, the list stays empty and the
				// description shows nothing for expiration.
				if (expiration.Items.Count>0)
					expiration.SelectedIndex=0;
			}
            
		}

		
		

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Only managed disposal releases the designer container; the base call always runs so
			// the form's own handle and child controls are freed.
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}


		#region Windows Form Designer generated code
		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		private void initialize()
		{
			// Creates and lays out all controls: hotkey options on top, then Action and Order
			// Options side by side, then the buttons. Event handlers are attached here, so any
			// later value change in the constructor already triggers them.
			this.keystrokeTextBox = new TextBox();
			this.buttonOK = new Button();
            this.buttonOK.FlatStyle = FlatStyle.System;
			this.buttonCancel = new Button();
            this.buttonCancel.FlatStyle = FlatStyle.System;
			this.checkBox1 = new CheckBox();
			this.label2 = new Label();
			this.descriptionTextBox = new TextBox();
			this.groupBox1 = new GroupBox();
			this.closeAllPositions = new RadioButton();
			this.closePosition = new RadioButton();
			this.cancelAllOrders = new RadioButton();
			this.cancelOrders = new RadioButton();
			this.label4 = new Label();
			this.price = new PFNumeric();
			this.label3 = new Label();
			this.offer = new RadioButton();
			this.bid = new RadioButton();
			this.sell = new RadioButton();
			this.buy = new RadioButton();
			this.groupBox2 = new GroupBox();
			this.label9 = new Label();
			this.label8 = new Label();
			this.label7 = new Label();
			this.label6 = new Label();
			this.label5 = new Label();
			this.volType = new ComboBox();
			this.route = new ComboBox();
			this.orderType = new ComboBox();
			this.expiration = new ComboBox();
			this.quantity = new PFNumeric();
			this.groupBox3 = new GroupBox();
			this.keyAction = new RadioButton();
			this.otherAction = new RadioButton();
			this.customAction = new ComboBox();
			// Each SuspendLayout/BeginInit pairs with a ResumeLayout/EndInit at the end of this
			// method. BeginInit on the numerics defers range checks, so Maximum and Value can be
			// set in any order.
			this.groupBox1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.price)).BeginInit();
			this.groupBox2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.quantity)).BeginInit();
			this.groupBox3.SuspendLayout();
			this.SuspendLayout();
			// 
			// keystrokeTextBox
			// 
			this.keystrokeTextBox.Location = new Point(92, 24);
			this.keystrokeTextBox.Name = "keystrokeTextBox";
			this.keystrokeTextBox.TabIndex = 0;
			this.keystrokeTextBox.Text = "None";
			// 
			// buttonOK
			// 
			this.buttonOK.DialogResult = DialogResult.OK;
			this.buttonOK.Location = new Point(272, 288);
			this.buttonOK.Name = "button1";
			this.buttonOK.TabIndex = 2;
			this.buttonOK.Text = "OK";
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = DialogResult.Cancel;
			this.buttonCancel.Location = new Point(368, 288);
			this.buttonCancel.Name = "button2";
			this.buttonCancel.TabIndex = 3;
			this.buttonCancel.Text = "Cancel";
			// 
			// checkBox1
			// 
			this.checkBox1.Checked = true;
			this.checkBox1.CheckState = CheckState.Checked;
			this.checkBox1.Location = new Point(176, 288);
			this.checkBox1.Name = "checkBox1";
			this.checkBox1.Size = new Size(76, 24);
			this.checkBox1.TabIndex = 4;
			this.checkBox1.Text = "Enable";
			this.checkBox1.Visible = false;
			// 
			// label2
			// 
			this.label2.Location = new Point(16, 60);
			this.label2.Name = "label2";
			this.label2.Size = new Size(88, 20);
			this.label2.TabIndex = 5;
			this.label2.Text = "Description:";
			// 
			// descriptionTextBox
			// 
			this.descriptionTextBox.Location = new Point(108, 60);
			this.descriptionTextBox.Name = "descriptionTextBox";
			this.descriptionTextBox.ReadOnly = true;
			this.descriptionTextBox.Size = new Size(312, 20);
			this.descriptionTextBox.TabIndex = 6;
			this.descriptionTextBox.Text = "";
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.closeAllPositions);
			this.groupBox1.Controls.Add(this.closePosition);
			this.groupBox1.Controls.Add(this.cancelAllOrders);
			this.groupBox1.Controls.Add(this.cancelOrders);
			this.groupBox1.Controls.Add(this.label4);
			this.groupBox1.Controls.Add(this.price);
			this.groupBox1.Controls.Add(this.label3);
			this.groupBox1.Controls.Add(this.offer);
			this.groupBox1.Controls.Add(this.bid);
			this.groupBox1.Controls.Add(this.sell);
			this.groupBox1.Controls.Add(this.buy);
			this.groupBox1.Location = new Point(12, 100);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new Size(216, 176);
			this.groupBox1.TabIndex = 7;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Action";
			// 
			// closeAllPositions
			// 
			this.closeAllPositions.Location = new Point(12, 148);
			this.closeAllPositions.Name = "closeAllPositions";
			this.closeAllPositions.Size = new Size(196, 20);
			this.closeAllPositions.TabIndex = 10;
			this.closeAllPositions.Text = "Close All Positions (Account)";
			this.closeAllPositions.CheckedChanged +=new System.EventHandler(onCloseAllCheckedChanged);
			// 
			// closePosition
			// 
			this.closePosition.Location = new Point(12, 124);
			this.closePosition.Name = "closePosition";
			this.closePosition.Size = new Size(196, 24);
			this.closePosition.TabIndex = 9;
			this.closePosition.Text = "Close Position";
			this.closePosition.CheckedChanged +=new System.EventHandler(onCloseOrderCheckedChanged);
			// 
			// cancelAllOrders
			// 
			this.cancelAllOrders.Location = new Point(12, 100);
			this.cancelAllOrders.Name = "cancelAllOrders";
			this.cancelAllOrders.Size = new Size(196, 24);
			this.cancelAllOrders.TabIndex = 8;
			this.cancelAllOrders.Text = "Cancel All Orders (Account)";
			this.cancelAllOrders.CheckedChanged +=new System.EventHandler(onCancelAllOrdersCheckedChanged);
			// 
			// cancelOrders
			// 
			this.cancelOrders.Location = new Point(12, 76);
			this.cancelOrders.Name = "cancelOrders";
			this.cancelOrders.Size = new Size(196, 24);
			this.cancelOrders.TabIndex = 7;
			this.cancelOrders.Text = "Cancel Orders (Symbol/Account)";
			this.cancelOrders.CheckedChanged +=new System.EventHandler(onCancelOrdersCheckedChanged);
			// 
			// label4
			// 
			this.label4.Location = new Point(8, 60);
			this.label4.Name = "label4";
			this.label4.Size = new Size(200, 16);
			this.label4.TabIndex = 6;
			this.label4.Text = "_______________________________";
			// 
			// price
			// 
			this.price.DecimalPlaces = 2;
			// Decimal from its four-int layout: bits 16 to 23 of the last int hold the scale, and
			// 131072 is scale 2, so this is 1 × 10^-2 = 0.01.
			this.price.Increment = new decimal(new int[]{1, 0, 0, 131072});
			this.price.Location = new Point(128, 40);
			this.price.Maximum = new decimal(new int[]{10000, 0,0,0});
			this.price.Name = "price";
			this.price.Size = new Size(72, 20);
			this.price.TabIndex = 5;
			this.price.ValueChanged +=new System.EventHandler(onPriceChanged);
			// 
			// label3
			// 
			this.label3.Location = new Point(132, 20);
			this.label3.Name = "label3";
			this.label3.Size = new Size(68, 16);
			this.label3.TabIndex = 4;
			this.label3.Text = "Price Adj.:";
			// 
			// offer
			// 
			this.offer.Location = new Point(72, 40);
			this.offer.Name = "offer";
			this.offer.Size = new Size(52, 20);
			this.offer.TabIndex = 3;
			this.offer.Text = "Offer";
			this.offer.CheckedChanged +=new System.EventHandler(onOfferCheckedChanged);
			// 
			// bid
			// 
			this.bid.Location = new Point(12, 40);
			this.bid.Name = "bid";
			this.bid.Size = new Size(48, 20);
			this.bid.TabIndex = 2;
			this.bid.Text = "Bid";
			this.bid.CheckedChanged +=new System.EventHandler(onBidCheckedChanged);
			// 
			// sell
			// 
			this.sell.Location = new Point(72, 20);
			this.sell.Name = "sell";
			this.sell.Size = new Size(52, 20);
			this.sell.TabIndex = 1;
			this.sell.Text = "Sell";
			this.sell.CheckedChanged +=new System.EventHandler(onSellCheckedChanged);
			// 
			// buy
			// 
			this.buy.Location = new Point(12, 20);
			this.buy.Name = "buy";
			this.buy.Size = new Size(48, 20);
			this.buy.TabIndex = 0;
			this.buy.Text = "Buy";
			this.buy.CheckedChanged +=new System.EventHandler(onBuyCheckedChanged);
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.label9);
			this.groupBox2.Controls.Add(this.label8);
			this.groupBox2.Controls.Add(this.label7);
			this.groupBox2.Controls.Add(this.label6);
			this.groupBox2.Controls.Add(this.label5);
			this.groupBox2.Controls.Add(this.volType);
			this.groupBox2.Controls.Add(this.route);
			this.groupBox2.Controls.Add(this.orderType);
			this.groupBox2.Controls.Add(this.expiration);
			this.groupBox2.Controls.Add(this.quantity);
			this.groupBox2.Location = new Point(232, 100);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new Size(216, 176);
			this.groupBox2.TabIndex = 8;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "Order Options";
			// 
			// label9
			// 
			this.label9.Location = new Point(12, 152);
			this.label9.Name = "label9";
			this.label9.Size = new Size(84, 16);
			this.label9.TabIndex = 9;
			this.label9.Text = "Vol. Type:";
			// 
			// label8
			// 
			this.label8.Location = new Point(12, 120);
			this.label8.Name = "label8";
			this.label8.Size = new Size(84, 16);
			this.label8.TabIndex = 8;
			this.label8.Text = "Route:";
			// 
			// label7
			// 
			this.label7.Location = new Point(12, 88);
			this.label7.Name = "label7";
			this.label7.Size = new Size(84, 16);
			this.label7.TabIndex = 7;
			this.label7.Text = "Order Type:";
			// 
			// label6
			// 
			this.label6.Location = new Point(12, 52);
			this.label6.Name = "label6";
			this.label6.Size = new Size(84, 16);
			this.label6.TabIndex = 6;
			this.label6.Text = "Expiration:";
			// 
			// label5
			// 
			this.label5.Location = new Point(12, 20);
			this.label5.Name = "label5";
			this.label5.Size = new Size(84, 16);
			this.label5.TabIndex = 5;
			this.label5.Text = "Quantity:";
			// 
			// volType
			// 
			this.volType.DropDownStyle = ComboBoxStyle.DropDownList;
			// Starts disabled and nothing in this form adds items to it.
			this.volType.Enabled = false;
			this.volType.Location = new Point(108, 148);
			this.volType.Name = "volType";
			this.volType.Size = new Size(92, 21);
			this.volType.TabIndex = 4;
			this.volType.SelectedIndexChanged +=new System.EventHandler(onVolTypeSelectedIndexChanged);
			// 
			// route
			// 
			this.route.DropDownStyle = ComboBoxStyle.DropDownList;
			this.route.Location = new Point(108, 116);
			this.route.Name = "route";
			this.route.Size = new Size(92, 21);
			this.route.TabIndex = 3;
			this.route.SelectedIndexChanged +=new System.EventHandler(onRouteSelectedIndexChanged);
			// 
			// orderType
			// 
			this.orderType.DropDownStyle = ComboBoxStyle.DropDownList;
			// onOrderTypeSelectedIndexChanged tests for index 0, so Market must stay first.
			this.orderType.Items.AddRange(new object[] {"Market",
														   "Limit"});
			this.orderType.Location = new Point(108, 84);
			this.orderType.Name = "orderType";
			this.orderType.Size = new Size(92, 21);
			this.orderType.TabIndex = 2;
			this.orderType.SelectedIndexChanged +=new System.EventHandler(onOrderTypeSelectedIndexChanged);
			// 
			// expiration
			// 
			this.expiration.DropDownStyle = ComboBoxStyle.DropDownList;
			this.expiration.Location = new Point(108, 48);
			this.expiration.Name = "expiration";
			this.expiration.Size = new Size(92, 21);
			this.expiration.TabIndex = 1;
			this.expiration.SelectedIndexChanged +=new System.EventHandler(onExpirationSelectedIndexChanged);
			// 
			// quantity
			// 
			this.quantity.Increment = new decimal(new int[] {100, 0, 0, 0});
			this.quantity.Location = new Point(108, 16);
			this.quantity.Maximum = new decimal(new int[] {10000, 0, 0, 0});
			this.quantity.Name = "quantity";
			this.quantity.Size = new Size(92, 20);
			this.quantity.TabIndex = 0;
			this.quantity.Value = new decimal(new int[] {100, 0, 0, 0});
			this.quantity.ValueChanged +=new System.EventHandler(onQuantityValueChanged);
			// 
			// groupBox3
			// 
			this.groupBox3.Controls.Add(this.customAction);
			this.groupBox3.Controls.Add(this.otherAction);
			this.groupBox3.Controls.Add(this.keyAction);
			this.groupBox3.Controls.Add(this.label2);
			this.groupBox3.Controls.Add(this.keystrokeTextBox);
			this.groupBox3.Controls.Add(this.descriptionTextBox);
			this.groupBox3.Location = new Point(12, 8);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new Size(436, 88);
			this.groupBox3.TabIndex = 9;
			this.groupBox3.TabStop = false;
			this.groupBox3.Text = "Hotkey Options";
			// 
			// keyAction
			// 
			this.keyAction.Location = new Point(12, 24);
			this.keyAction.Name = "keyAction";
			this.keyAction.Size = new Size(80, 20);
			this.keyAction.TabIndex = 7;
			this.keyAction.Text = "Keystroke:";
			this.keyAction.CheckedChanged +=new System.EventHandler(onKeyCheckedChanged);
			// 
			// otherAction
			// 
			this.otherAction.Location = new Point(200, 24);
			this.otherAction.Name = "otherAction";
			this.otherAction.Size = new Size(88, 20);
			this.otherAction.TabIndex = 8;
			this.otherAction.Text = "Other action:";
			this.otherAction.CheckedChanged +=new System.EventHandler(onOtherCheckedChanged);
			// 
			// customAction
			// 
			this.customAction.DropDownStyle = ComboBoxStyle.DropDownList;
			// When otherAction is checked, Keystroke returns this item's text exactly as written
			// here.
			this.customAction.Items.AddRange(new object[] {"rigth click on bar"});
			this.customAction.Location = new Point(288, 24);
			this.customAction.Name = "customAction";
			this.customAction.Size = new Size(132, 21);
			this.customAction.TabIndex = 9;
		


			// 
			// HotkeyScr
			// 
			this.AutoScaleBaseSize = new Size(5, 13);
			this.ClientSize = new Size(460, 324);
			this.Controls.Add(this.groupBox3);
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.checkBox1);

			this.FormBorderStyle = FormBorderStyle.Fixed3D;
			this.Name = "HotkeyScr";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Add Hotkey";
			this.groupBox1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.price)).EndInit();
			this.groupBox2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.quantity)).EndInit();
			this.groupBox3.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Acts only while Shift, Ctrl or Alt is held. Prefixes are added in the fixed order Shift,
		/// Ctrl, Alt, and KeyValue &gt; 20 skips the modifier keys themselves (16 to 18), so
		/// pressing a modifier alone records nothing. Example: holding Ctrl and Shift and pressing
		/// A gives "Shift + Ctrl + A". A key with no modifier leaves keystrokeText as it was and
		/// just restores the box.
		/// </summary>
		private void onKeyDown (object sender, KeyEventArgs a) {
           
			if (a.Shift || a.Control || a.Alt) {
				string txt="";
				if (a.Shift) txt+="Shift + ";
				if (a.Control) txt += "Ctrl + ";
				if (a.Alt) txt += "Alt + ";
                if (a.KeyValue > 20)
                {
                    txt = txt + a.KeyCode;

                    keystrokeText = txt;
                    System.Console.WriteLine(a.KeyCode + " " + a.KeyData + " " + a.KeyValue);
                }
			}
			keystrokeTextBox.Text = keystrokeText;
		}

		/// <summary>
		/// Restores the accepted combination when a character key is pressed, so characters do not
		/// accumulate in the box.
		/// </summary>
		private void onKeyPress (object sender, KeyPressEventArgs a) {
			keystrokeTextBox.Text = keystrokeText;
            System.Console.WriteLine(a.KeyChar);
		}

		/// <summary>
		/// Bound to TextChanged in the constructor. It shares the name onKeyDown, but the EventArgs
		/// parameter selects this overload.
		/// </summary>
		private void onKeyDown (object sender, EventArgs a) {
            keystrokeTextBox.Text = keystrokeText;
		}

		/// <summary>
		/// Buy, Sell, Bid and Offer all enable the order option controls. CheckedChanged fires for
		/// the radio being cleared as well as the one being checked.
		/// </summary>
		private void onBuyCheckedChanged (object sender, EventArgs a) {
			enableOrderParams(true);
		}


		private void onSellCheckedChanged (object sender, EventArgs a) {
			enableOrderParams(true);
		}

		private void onBidCheckedChanged (object sender, EventArgs a) {
			enableOrderParams(true);
		}

		private void onOfferCheckedChanged (object sender, EventArgs a) {
			enableOrderParams(true);
		}

		/// <summary>
		/// The four cancel/close actions disable the order option controls, and their descriptions
		/// carry no order details.
		/// </summary>
		private void onCancelOrdersCheckedChanged (object sender, EventArgs a) {
			enableOrderParams(false);
		}

		private void onCancelAllOrdersCheckedChanged (object sender, EventArgs a) {
			enableOrderParams(false);
		}

		private void onCloseOrderCheckedChanged (object sender, EventArgs a) {
			enableOrderParams(false);
		}

		private void onCloseAllCheckedChanged (object sender, EventArgs a) {
			enableOrderParams(false);
		}

		/// <summary>
		/// Toggles only expiration, order type, route and quantity. Price, bid and offer are
		/// governed separately by enableBidOffer, and the description is rebuilt afterwards.
		/// </summary>
		public void enableOrderParams (bool enabled) {
			expiration.Enabled = enabled;
			orderType.Enabled = enabled;
			route.Enabled = enabled;
			quantity.Enabled = enabled;
			setDescription();
		}

		/// <summary>
		/// Called with true only when the order type is Market; Limit disables these three.
		/// </summary>
		public void enableBidOffer(bool enabled) {
			bid.Enabled = enabled;
			offer.Enabled = enabled;
			price.Enabled = enabled;
		}

		/// <summary>
		/// The first checked action in the if-chain names the description. Trade actions then
		/// append quantity, expiration, order type, an optional price offset and the route.
		/// Example: Buy, quantity 200, expiration T, Market, price 0.05 and route R give "Buy 200 T
		/// Market (best +0.05) on R". With no action checked, the text is empty.
		/// </summary>
		public void setDescription() {
			string des = "";
			if (buy.Checked) {
				des+="Buy";
			}
			else if (sell.Checked) {
				des+="Sell";
			}
			else if (bid.Checked) {
				des+="Bid";
			}
			else if (offer.Checked) {
				des+="Offer";
			}
			else if (cancelOrders.Checked) {
				// Cancel/close actions reuse their radio label text as the whole description.
				des+=cancelOrders.Text;
			}
			else if (cancelAllOrders.Checked) {
				des+=cancelAllOrders.Text;
			}
			else if (closePosition.Checked) {
				des+=closePosition.Text;
			}
			else if (closeAllPositions.Checked) {
				des+=closeAllPositions.Text;
			}

			// Null combo selections are concatenated as empty text, so the spacing still appears
			// when a list has no selection.
			if (buy.Checked || sell.Checked || offer.Checked || bid.Checked) {
				des += " " + quantity.Value+" "+expiration.SelectedItem+" "+orderType.SelectedItem;

				// Skipped when price is disabled (Limit) or zero. A positive offset gets an
				// explicit "+", while a negative one would print its own minus sign.
				if (price.Enabled && price.Value!=0) des+=" (best "+((price.Value>0)?"+":"")+price.Value+")";
				des+=" on "+route.SelectedItem;
			}

			descriptionTextBox.Text=des;
			
		}

		/// <summary>
		/// Index 0 is Market, which allows bid, offer and a price offset; any other index (Limit)
		/// disables them.
		/// </summary>
		private void onOrderTypeSelectedIndexChanged(object sender, EventArgs a) {

 
            if (orderType.SelectedIndex == 0) {
				enableBidOffer(true);
			}
			else {
				enableBidOffer(false);
			}
			setDescription();
		}




		/// <summary>
		/// The expiration list is rebuilt before the description so the summary shows the new
		/// route's first allowed TIF.
		/// </summary>
		private void onRouteSelectedIndexChanged(object sender, EventArgs a) {
			setTif();
			setDescription();
		}

		private void onQuantityValueChanged(object sender, EventArgs a) {
			setDescription();
		}

		private void onExpirationSelectedIndexChanged(object sender, EventArgs a) {
			setDescription();
		}

		private void onVolTypeSelectedIndexChanged(object sender, EventArgs a) {
			setDescription();
		}

		private void onPriceChanged(object sender, EventArgs a) {
			setDescription();
		}



		/// <summary>
		/// This handler and onOtherCheckedChanged ignore Checked, so the two controls' enabled
		/// state follows whichever of the pair raised CheckedChanged last.
		/// </summary>
		private void onKeyCheckedChanged (object sender, EventArgs a) {			
			keystrokeTextBox.Enabled = true;
			customAction.Enabled=false;
		}

		private void onOtherCheckedChanged (object sender, EventArgs a) {			
			keystrokeTextBox.Enabled = false;
			customAction.Enabled=true;
		}        
	}
}
