/*
 * Shows a collapsible panel for closing positions. It has a bid-side button and an ask-side
 * button, and each button's text holds the position selection for that side. Populate asks the
 * account's data cache for the closable buys and sells, rebuilds the two drop-down menus and
 * enables the matching controls. Clicking a close button turns its text into an operation sign, a
 * position id and a price, then raises ClosePosition. Prices come from the last newQuote message
 * with Code 1, unless manual mode is on; then the numeric field gives the price and the date
 * picker gives the time.
 */
using System.Windows.Forms;
using System;
using System.Drawing;
using com.bravoro.zendetro.util;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.controls.table;

namespace com.bravoro.zendetro.controls.panels
{
	/// <summary>
	/// Carries a price to OnManualCheckBoxChecked handlers; in this document it is built only with
	/// 0.
	/// </summary>
	public class ManualChangeEventArgs : EventArgs 
	{
		private double price ;
		public double Price
		{
			get{return price;}
			set{price=value;}
		}
		public ManualChangeEventArgs(double price)
		{
			this.price=price;
		}
	}
	
	public class ClosePositionPanel : ExpandablePanel , IQuoteListener
	{
		private ContextMenuStrip buyMenu=new ContextMenuStrip (); 
		private ContextMenuStrip sellMenu=new ContextMenuStrip (); 

		private Button closeBidButton;
		private Button selectCloseBidButton;
		private Button closeAskButton;
		private Button selectCloseAskButton;


		private Panel placePanel;
		private CheckBox manualCheckBox;
		private Label priceLabel;
		private DateTimePicker dateTimePicker;
		private controls.element.PFNumeric priceNumeric;
		
		private BaseApplication app;
		
		public  BaseApplication App
		{
			get{return app;}
			set{app = value;}
		}
		
		public  ClosePositionPanel(BaseApplication app) : this()
		{
			this.app=app;
		}

		/// <summary>
		/// Backing delegate for the ClosePosition event, combined by hand in its accessors; it is
		/// null while nothing is subscribed.
		/// </summary>
		private ClosePositionDelegate ClosePositionE;
		
		/// <summary>
		/// The close controls start disabled until PopulateSells or PopulateBuys gets a non-empty
		/// list. The manual price, label and picker start disabled until the manual checkbox is
		/// ticked.
		/// </summary>
		private void InitializeComponent()
		{
			closeBidButton = new Button();
			selectCloseBidButton = new Button();
			closeAskButton = new Button();
			selectCloseAskButton = new Button();
			placePanel = new System.Windows.Forms.Panel();
			priceNumeric = new com.bravoro.zendetro.controls.element.PFNumeric();
			dateTimePicker = new System.Windows.Forms.DateTimePicker();
			priceLabel = new System.Windows.Forms.Label();
			manualCheckBox = new System.Windows.Forms.CheckBox();
			this.placePanel.SuspendLayout();
			this.priceNumeric.BeginInit();
			this.SuspendLayout();
			collapsePanel.Size = new System.Drawing.Size(401,18);
			
			// 
			// closeBidButton
			// 
			closeBidButton.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(255)), ((System.Byte)(128)));
			closeBidButton.Enabled = false;
			closeBidButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			closeBidButton.Location = new System.Drawing.Point(9, 8);
			closeBidButton.Name = "closeBidButton";
			closeBidButton.Size = new System.Drawing.Size(149, 23);
			closeBidButton.TabIndex = 16;
			closeBidButton.UseVisualStyleBackColor = false;
			closeBidButton.Click += new System.EventHandler(closeBidButton_Click);

			// 
			// selectCloseBidButton
			// 
			selectCloseBidButton.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(255)), ((System.Byte)(128)));
			selectCloseBidButton.Enabled = false;
			selectCloseBidButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			selectCloseBidButton.Location = new System.Drawing.Point(160, 8);
			selectCloseBidButton.Name = "selectCloseBidButton";
			selectCloseBidButton.Size = new System.Drawing.Size(18, 23);
			selectCloseBidButton.TabIndex = 18;
			selectCloseBidButton.Text = ">";
			selectCloseBidButton.UseVisualStyleBackColor = false;
			selectCloseBidButton.Click += new System.EventHandler(selectCloseBidButton_Click);
			
			// 
			// closeAskButton
			// 
			closeAskButton.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(255)), ((System.Byte)(128)));
			closeAskButton.Enabled = false;
			closeAskButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			closeAskButton.Location = new System.Drawing.Point(184, 8);
			closeAskButton.Name = "closeAskButton";
			closeAskButton.Size = new System.Drawing.Size(149, 23);
			closeAskButton.TabIndex = 17;
			closeAskButton.UseVisualStyleBackColor = false;
			closeAskButton.Click += new System.EventHandler(closeAskButton_Click);
			
			// 
			// selectCloseAskButton
			// 
			selectCloseAskButton.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(255)), ((System.Byte)(128)));
			selectCloseAskButton.Enabled = false;
			selectCloseAskButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			selectCloseAskButton.Location = new System.Drawing.Point(334, 8);
			selectCloseAskButton.Name = "selectCloseAskButton";
			selectCloseAskButton.Size = new System.Drawing.Size(18, 23);
			selectCloseAskButton.TabIndex = 19;
			selectCloseAskButton.Text = ">";
			selectCloseAskButton.UseVisualStyleBackColor = false;
			selectCloseAskButton.Click += new System.EventHandler(selectCloseAskButton_Click);
			
			// 
			// placePanel
			// 
			this.placePanel.Controls.Add(this.priceNumeric);
			this.placePanel.Controls.Add(this.dateTimePicker);
			this.placePanel.Controls.Add(this.priceLabel);
			this.placePanel.Controls.Add(this.manualCheckBox);
			this.placePanel.Controls.Add(this.closeBidButton);
			this.placePanel.Controls.Add(this.selectCloseBidButton);
			this.placePanel.Controls.Add(this.closeAskButton);
			this.placePanel.Controls.Add(this.selectCloseAskButton);
			this.placePanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.placePanel.Location = new System.Drawing.Point(2, 18);
			this.placePanel.Name = "placePanel";
			this.placePanel.Size = new System.Drawing.Size(401, 89);
			this.placePanel.TabIndex = 20;
	
			// 
			// priceNumeric
			// 
			this.priceNumeric.AltInc = new Decimal(new int[] {1, 0, 0, 0});
			this.priceNumeric.CtrlInc = new Decimal(new int[] {1, 0, 0, 0});
			this.priceNumeric.DecimalPlaces = 4;
			this.priceNumeric.Enabled = false;
			this.priceNumeric.Location = new System.Drawing.Point(271, 40);
			this.priceNumeric.Maximum = new Decimal(new int[] {100000000, 0, 0, 0});
			this.priceNumeric.Name = "priceNumeric";
			this.priceNumeric.Size = new System.Drawing.Size(81, 20);
			this.priceNumeric.TabIndex = 24;
			this.priceNumeric.ThousandsSeparator = true;
			this.priceNumeric.ValueDescription = null;

			// 
			// dateTimePicker
			// 
			this.dateTimePicker.CustomFormat = "dd/MM/yy  HH:mm:ss";
			this.dateTimePicker.Enabled = false;
			this.dateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
			this.dateTimePicker.Location = new System.Drawing.Point(206, 66);
			this.dateTimePicker.Name = "dateTimePicker";
			this.dateTimePicker.Size = new System.Drawing.Size(132, 20);
			this.dateTimePicker.TabIndex = 23;
			this.dateTimePicker.Visible = false;
			
			// 
			// priceLabel
			// 
			this.priceLabel.Enabled = false;
			this.priceLabel.Location = new System.Drawing.Point(181, 42);
			this.priceLabel.Name = "priceLabel";
			this.priceLabel.Size = new System.Drawing.Size(86, 18);
			this.priceLabel.TabIndex = 22;
			this.priceLabel.Text = "Colse price";
			this.priceLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			
			// 
			// manualCheckBox
			// 
			this.manualCheckBox.Location = new System.Drawing.Point(10, 40);
			this.manualCheckBox.Name = "manualCheckBox";
			this.manualCheckBox.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.manualCheckBox.Size = new System.Drawing.Size(148, 20);
			this.manualCheckBox.TabIndex = 20;
			this.manualCheckBox.Text = "Manual trade";
			this.manualCheckBox.CheckedChanged += new System.EventHandler(manualCheckBox_CheckedChanged);

			// 
			// ClosePositionPanel
			// 
			this.Controls.Add(this.placePanel);
			this.Name = "ClosePositionPanel";
			this.Size = new System.Drawing.Size(405, 107);
			this.Controls.SetChildIndex(this.collapsePanel, 0);
			this.Controls.SetChildIndex(this.placePanel, 0);
			this.placePanel.ResumeLayout(false);
			this.priceNumeric.EndInit();
			this.ResumeLayout(false);
		}
		
		/// <summary>
		/// Localized captions overwrite the designer text, so these lines must run after
		/// InitializeComponent.
		/// </summary>
		public ClosePositionPanel() : base()
		{
			InitializeComponent();
			this.Text=Resources.getResource("MarketOrderPanel.groupBox1");
			priceLabel.Text=Resources.getResource("ClosePositionPanel.priceLabel");
			manualCheckBox.Text=Resources.getResource("CommonOrderPanel.dateOrderCheckBox");
		}
		
		/// <summary>
		/// Does nothing if symbol or account is null, or if either list comes back null, so the old
		/// menus and button texts stay.
		/// </summary>
		public void Populate(string symbol, Account account)
		{
			if (symbol != null && account != null)
			{
				string[] buys=null, sells=null;

				account.DataCache.GetClosablePositionsForSymbol(symbol,account,ref buys, ref sells);
				
				if (buys != null && sells != null)
				{
					PopulateSells(sells);
					PopulateBuys(buys);
				}
			}
		}

		/// <summary>
		/// tmpId becomes the first entry that does not start with ALL, LONGS or SHORTS, and stays
		/// "" if none qualifies. For {"ALL","#12","#15"} it is "#12". Item clicks are chosen by
		/// comparing the menu object: sellMenu items set the ask button, all others the bid button.
		/// </summary>
		void  SetContextMenu(string[] items,ContextMenuStrip menu,ref string tmpId)
		{
			tmpId="";
			menu.Items.Clear();
			for(int i=0;i<items.Length;i++)
			{
				string s=items[i];
				if((!s.StartsWith("ALL")) && (!s.StartsWith("LONGS"))  &&  (!s.StartsWith("SHORTS")) && tmpId == "")
				{
					tmpId=s;
				}
				ToolStripMenuItem  m = new ToolStripMenuItem(s);
				if(menu == sellMenu)
				{
					m.Click += new System.EventHandler(MenuSelectClose_Click);
				}
				else
				{
					m.Click += new System.EventHandler(MenuSelectBidClose_Click);
				}
				menu.Items.Add(m);
			}
		}

		/// <summary>
		/// The sell menu is searched first, so an id in both menus goes to the ask button; an id in
		/// neither leaves both buttons unchanged.
		/// </summary>
		public void SetClosePosition(string posId)
		{
			for(int i = 0; i < sellMenu.Items.Count; i++)
			{
				if(posId == sellMenu.Items[i].Text)
				{
					closeAskButton.Text=posId;
					return ;
				}
			}
			for(int i = 0; i < buyMenu.Items.Count; i++)
			{
				if(posId == buyMenu.Items[i].Text)
				{
					closeBidButton.Text=posId;
					return ;
				}
			}
		}

		private void MenuSelectClose_Click(object sender, System.EventArgs e)
		{
			closeAskButton.Text = ((ToolStripMenuItem)sender).Text;
		}
		private void MenuSelectBidClose_Click(object sender, System.EventArgs e)
		{
			closeBidButton.Text = ((ToolStripMenuItem) sender).Text;
		}

		private bool IsInside(string[] tmpS, string tag)
		{
			foreach(string s in tmpS)
				if (s==tag) return true;
			return false;
		}
		
		/// <summary>
		/// Keeps the current ask text while it is still listed; otherwise it falls back to tmpId,
		/// which is "" when every entry is an aggregate one.
		/// </summary>
		public void PopulateSells(string[] sells)
		{
			string tmpId="";
			SetContextMenu(sells, sellMenu,ref tmpId);
			selectCloseAskButton.Enabled = (sells.Length > 0 );
			closeAskButton.Enabled = (sells.Length > 0);
			if(sells.Length == 0)
			{
				closeAskButton.Text = "";
			}
			else
			{
				if(!IsInside(sells, closeAskButton.Text))
				{
					closeAskButton.Text = tmpId;
				}
			}
		}

		/// <summary>
		/// Mirrors PopulateSells for the bid button and buyMenu.
		/// </summary>
		public void PopulateBuys(string[] buys)
		{
			string tmpId="";
			SetContextMenu(buys, buyMenu,ref tmpId);
			selectCloseBidButton.Enabled = (buys.Length > 0 );
			closeBidButton.Enabled = (buys.Length > 0);
			if(buys.Length == 0)
			{
				closeBidButton.Text = "";
			}
			else
			{
				if(!IsInside(buys, closeBidButton.Text))
				{
					closeBidButton.Text = tmpId;
				}
			}
		}

		
		public event ClosePositionDelegate ClosePosition
		{
			add{ClosePositionE= (ClosePositionDelegate)Delegate.Combine(ClosePositionE,value);}
			remove{ClosePositionE= (ClosePositionDelegate)Delegate.Remove(ClosePositionE,value);}
		}
		
		/// <summary>
		/// In manual mode the price argument is ignored and the picker's ticks are sent; otherwise
		/// the time sent is 0.
		/// </summary>
		protected virtual void OnClosePosition(int operation ,string posId,double price)
		{
			if(ClosePositionE != null)
			{
				if(manualCheckBox.Checked==true)
					ClosePositionE(this,operation,posId, (double)priceNumeric.Value, dateTimePicker.Value.Ticks);
				else
					ClosePositionE(this,operation,posId,price, 0);
			}
		}

		/// <summary>
		/// In by-deal mode the button text picks the request. "ALL" sends 1. "LONGS X" becomes
		/// "&lt;by_symbol&gt;X". "#..." sends -1 with the bid. ":A:B" splits into {"", "A", "B"},
		/// so ":123:-1" sends operation -1 for id "123". Text that matches none of these sends
		/// nothing.
		/// </summary>
		private void closeBidButton_Click(object sender, System.EventArgs e)
		{
			string tmpS=((Control)sender).Text;
			if(Const.getOrderScreenType()[0]==1) //by symbol
			{
				if(tmpS.StartsWith("#"))
					OnClosePosition(-1,tmpS,getPrice("BID"));
				else
					OnClosePosition(1,"<by_symbol>",0);
			}
			else //by deal
			{
				if(tmpS.StartsWith("ALL"))
					OnClosePosition(1,"ALL",0);
				else if(tmpS.StartsWith("LONGS "))
					OnClosePosition(1,tmpS.Replace("LONGS ","<by_symbol>"),0);
				else if(tmpS.StartsWith("#"))
					OnClosePosition(-1,tmpS,getPrice("BID"));
				else if(tmpS.StartsWith(":"))
				{
					string[] ttmpS=tmpS.Split(':');
					OnClosePosition(int.Parse(ttmpS[2]),ttmpS[1],getPrice("BID"));
				}
			}
		}

		/// <summary>
		/// Same dispatch as the bid side, but the signs are flipped: "#..." sends 1 with the ask,
		/// and aggregates send -1.
		/// </summary>
		private void closeAskButton_Click(object sender, System.EventArgs e)
		{
			string tmpS=((Control)sender).Text;
			if(Const.getOrderScreenType()[0]==1) //by symbol
			{
				if (tmpS.StartsWith("#"))
					OnClosePosition(1,tmpS,getPrice("ASK"));
				else
					OnClosePosition(-1,"<by_symbol>",0);
			}
			else //by deal
			{
				if(tmpS.StartsWith("ALL"))
					OnClosePosition(-1,"ALL",0);
				else if(tmpS.StartsWith("SHORTS "))
					OnClosePosition(-1,tmpS.Replace("SHORTS ","<by_symbol>"),0);
				else if(tmpS.StartsWith("#"))
					OnClosePosition(1,tmpS,getPrice("ASK"));
				else if(tmpS.StartsWith(":"))
				{
					string[] ttmpS=tmpS.Split(':');
					OnClosePosition(int.Parse(ttmpS[2]),ttmpS[1],getPrice("ASK"));
				}
			}
		}
		
		/// <summary>
		/// Any side other than "BID" returns the ask price.
		/// </summary>
		private double getPrice(string side)
		{
			if (side=="BID") return price_bid;else return price_ask;
		}
		
		private void selectCloseBidButton_Click(object sender, System.EventArgs e)
		{
			buyMenu.Show(Control.MousePosition);
		}

		private void selectCloseAskButton_Click(object sender, System.EventArgs e)
		{
			sellMenu.Show(Control.MousePosition);
		}

		/// <summary>
		/// Both prices stay 0 until the first Code 1 quote, so a close before that sends price 0.
		/// </summary>
		double price_bid=0;
		double price_ask=0;
	    
		/// <summary>
		/// Quotes with any other Code leave the cached prices unchanged.
		/// </summary>
		public override void newQuote(QuoteMessage message)
		{
			if(message.Code == 1)
			{
				price_bid=message.cBid; price_ask=message.cAsk;
			}
		}

		/// <summary>
		/// The bid is copied into priceNumeric only when OnManualCheckBoxChecked has a subscriber;
		/// that handler gets the checkbox as sender and a price of 0.
		/// </summary>
		private void manualCheckBox_CheckedChanged(object sender, System.EventArgs e)
		{
			priceLabel.Enabled=manualCheckBox.Checked;
			dateTimePicker.Enabled=manualCheckBox.Checked;
			priceNumeric.Enabled=manualCheckBox.Checked;
			if(OnManualCheckBoxCheckedE!=null)
			{
				ManualChangeEventArgs mce=new ManualChangeEventArgs(0);
				OnManualCheckBoxCheckedE(sender,mce);
				priceNumeric.Value=(decimal)price_bid;
			}
		}
		private System.EventHandler OnManualCheckBoxCheckedE;
		public event EventHandler OnManualCheckBoxChecked
		{
			add{OnManualCheckBoxCheckedE= (System.EventHandler)Delegate.Combine(OnManualCheckBoxCheckedE,value);}
			remove{OnManualCheckBoxCheckedE= (System.EventHandler)Delegate.Remove(OnManualCheckBoxCheckedE,value);}
		}
		public decimal ManualPrice
		{
			get{return this.priceNumeric.Value;}
			set{this.priceNumeric.Value=value;}
		}
		/// <summary>
		/// The getter reports only the label's visibility; the setter does not touch
		/// dateTimePicker.
		/// </summary>
		public bool ManualVisible
		{
			get{return this.priceLabel.Visible;}
			set
			{
				this.priceLabel.Visible=value;
				this.priceNumeric.Visible=value;
				this.manualCheckBox.Visible=value;
			}
		}
		public bool ManualChecked
		{
			get{return this.manualCheckBox.Checked;}
		}
		public DateTime ManualTime
		{
			get{return this.dateTimePicker.Value;}
		}

	}
}
