/*
 * A collapsible WinForms panel for quoting one instrument by hand: the user picks a symbol,
 * watches its latest BBA bid and ask, edits the two prices and sends them to the vendor. Choosing
 * a symbol in the lookup goes through SelectedSymbol. That setter drops the old cache listener,
 * configures the editors and routes in ApplySymbol, subscribes to the new symbol and raises
 * OnChangeSymbool. Incoming quotes reach newQuote, which moves to the UI thread, stores lastBid,
 * lastAsk and lastUpdateTime, and lets RefreshQuote format them. Sending builds a hashtable on the
 * UI thread and hands it to a worker, and ShowSendResult re-enables the panel afterwards. The
 * application must be attached before a symbol is set, because most members use it without a null
 * check.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.commons.connection;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.util;
using com.bravoro.zendetro.gui;
using com.bravoro.zendetro.controls.element;
using com.bravoro.zendetro.gui.element;

namespace com.bravoro.zendetro.controls.panels
{
	/// <summary>
	/// Collapsible panel for entering a bid and ask by hand, subscribing to the chosen symbol's BBA
	/// quotes and sending the quote to the vendor on a worker thread.
	/// </summary>
	public class ManualPriceElement : ExpandablePanel
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Panel placePanel;
		private System.Windows.Forms.Label symbolLabel;
		private System.Windows.Forms.Label lastAskInfoLabel;
		private System.Windows.Forms.Label lastAskLabel;
		private System.Windows.Forms.Label lastBidInfoLabel;
		private System.Windows.Forms.Label lastBidLabel;
		private System.Windows.Forms.Button setAskButton;
		private System.Windows.Forms.Button setBidButton;
		private com.bravoro.zendetro.controls.element.PFNumeric askNumeric;
		private com.bravoro.zendetro.controls.element.PFNumeric bidNumeric;
		private System.Windows.Forms.Label askLabel;
		private System.Windows.Forms.Label bidLabel;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Label lastUpdateInfoLabel;
		private System.Windows.Forms.Label lastUpdateLabel;
		private com.bravoro.zendetro.gui.element.QuickPipsPanel quickPipsPanel1;
		private System.Windows.Forms.ComboBox routeCombobox;
		private System.Windows.Forms.Label routeLabel;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.Button sendButton;
		private System.Windows.Forms.ImageList imageList1;
		private com.bravoro.zendetro.gui.element.Lookup symbolsLookup;
		private System.Windows.Forms.Label messageLabel;
		/// <summary>
		/// Source of the data cache and settings. It is null after the parameterless constructor
		/// until App is set.
		/// </summary>
		private BaseApplication application;
		private EventHandler onChangeSymbool;
		/// <summary>
		/// Bid from the most recent quote passed to newQuote, and 0 before any arrives.
		/// setBidButton copies it into the bid editor.
		/// </summary>
		private float lastBid;
		private float lastAsk;
		/// <summary>
		/// Starts at construction time in UTC and is replaced by each quote's cTime. RefreshQuote
		/// converts it to local time for display.
		/// </summary>
		private DateTime lastUpdateTime = DateTime.UtcNow;
		private EventHandler onCancel;
		/// <summary>
		/// An empty string means no symbol is selected. newQuote and RefreshQuote then do nothing.
		/// </summary>
		private string selectedSymbol = "";
		/// <summary>
		/// Guards symbolsLookup_SelectedItemsChange against re-entry while SelectedSymbol writes
		/// back to the lookup.
		/// </summary>
		private bool lookupChangeEnabled = true;
		/// <summary>
		/// Status text handed from the worker in SendQuote to ShowSendResult.
		/// </summary>
		private string sendResult = "";

		/// <summary>
		/// Disposing components also disposes imageList1, which InitializeComponent registered with
		/// that container.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() 
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ManualPriceElement));
			this.placePanel = new System.Windows.Forms.Panel();
			this.messageLabel = new System.Windows.Forms.Label();
			this.symbolsLookup = new com.bravoro.zendetro.gui.element.Lookup();
			this.cancelButton = new System.Windows.Forms.Button();
			this.sendButton = new System.Windows.Forms.Button();
			this.routeCombobox = new System.Windows.Forms.ComboBox();
			this.routeLabel = new System.Windows.Forms.Label();
			this.lastUpdateInfoLabel = new System.Windows.Forms.Label();
			this.lastUpdateLabel = new System.Windows.Forms.Label();
			this.askNumeric = new com.bravoro.zendetro.controls.element.PFNumeric();
			this.bidNumeric = new com.bravoro.zendetro.controls.element.PFNumeric();
			this.askLabel = new System.Windows.Forms.Label();
			this.bidLabel = new System.Windows.Forms.Label();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.quickPipsPanel1 = new com.bravoro.zendetro.gui.element.QuickPipsPanel();
			this.setAskButton = new System.Windows.Forms.Button();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.setBidButton = new System.Windows.Forms.Button();
			this.lastAskInfoLabel = new System.Windows.Forms.Label();
			this.lastAskLabel = new System.Windows.Forms.Label();
			this.lastBidInfoLabel = new System.Windows.Forms.Label();
			this.lastBidLabel = new System.Windows.Forms.Label();
			this.symbolLabel = new System.Windows.Forms.Label();
			this.placePanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.askNumeric)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.bidNumeric)).BeginInit();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// collapsePanel
			// 
			this.collapsePanel.Size = new System.Drawing.Size(789, 18);
			// 
			// placePanel
			// 
			this.placePanel.Controls.Add(this.messageLabel);
			this.placePanel.Controls.Add(this.symbolsLookup);
			this.placePanel.Controls.Add(this.cancelButton);
			this.placePanel.Controls.Add(this.sendButton);
			this.placePanel.Controls.Add(this.routeCombobox);
			this.placePanel.Controls.Add(this.routeLabel);
			this.placePanel.Controls.Add(this.lastUpdateInfoLabel);
			this.placePanel.Controls.Add(this.lastUpdateLabel);
			this.placePanel.Controls.Add(this.askNumeric);
			this.placePanel.Controls.Add(this.bidNumeric);
			this.placePanel.Controls.Add(this.askLabel);
			this.placePanel.Controls.Add(this.bidLabel);
			this.placePanel.Controls.Add(this.groupBox1);
			this.placePanel.Controls.Add(this.setAskButton);
			this.placePanel.Controls.Add(this.setBidButton);
			this.placePanel.Controls.Add(this.lastAskInfoLabel);
			this.placePanel.Controls.Add(this.lastAskLabel);
			this.placePanel.Controls.Add(this.lastBidInfoLabel);
			this.placePanel.Controls.Add(this.lastBidLabel);
			this.placePanel.Controls.Add(this.symbolLabel);
			this.placePanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.placePanel.Location = new System.Drawing.Point(2, 18);
			this.placePanel.Name = "placePanel";
			this.placePanel.Size = new System.Drawing.Size(789, 135);
			this.placePanel.TabIndex = 1;
			// 
			// messageLabel
			// 
			this.messageLabel.AutoEllipsis = true;
			this.messageLabel.ForeColor = System.Drawing.Color.Blue;
			this.messageLabel.Location = new System.Drawing.Point(8, 114);
			this.messageLabel.Name = "messageLabel";
			this.messageLabel.Size = new System.Drawing.Size(258, 14);
			this.messageLabel.TabIndex = 24;
			// 
			// symbolsLookup
			// 
			this.symbolsLookup.AddAll = false;
			this.symbolsLookup.AllowAddNew = false;
			this.symbolsLookup.BackColor = System.Drawing.Color.Transparent;
			this.symbolsLookup.Location = new System.Drawing.Point(87, 7);
			this.symbolsLookup.LookupButtonVisible = true;
			this.symbolsLookup.LookupStyle = com.bravoro.zendetro.gui.element.LookupStyle.Symbols;
			this.symbolsLookup.MinimumSize = new System.Drawing.Size(47, 23);
			this.symbolsLookup.Name = "symbolsLookup";
			this.symbolsLookup.Padding = new System.Windows.Forms.Padding(1, 1, 3, 1);
			this.symbolsLookup.SelectedItems = "";
			this.symbolsLookup.Size = new System.Drawing.Size(179, 23);
			this.symbolsLookup.TabIndex = 23;
			this.symbolsLookup.SelectedItemsChange += new StringHandler(this.symbolsLookup_SelectedItemsChange);
			// 
			// cancelButton
			// 
			this.cancelButton.Location = new System.Drawing.Point(429, 103);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(103, 27);
			this.cancelButton.TabIndex = 22;
			this.cancelButton.Text = "cancel";
			this.cancelButton.UseVisualStyleBackColor = true;
			this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
			// 
			// sendButton
			// 
			this.sendButton.Location = new System.Drawing.Point(317, 103);
			this.sendButton.Name = "sendButton";
			this.sendButton.Size = new System.Drawing.Size(103, 27);
			this.sendButton.TabIndex = 21;
			this.sendButton.Text = "send";
			this.sendButton.UseVisualStyleBackColor = true;
			this.sendButton.Click += new System.EventHandler(this.sendButton_Click);
			// 
			// routeCombobox
			// 
			this.routeCombobox.FormattingEnabled = true;
			this.routeCombobox.Location = new System.Drawing.Point(456, 61);
			this.routeCombobox.Name = "routeCombobox";
			this.routeCombobox.Size = new System.Drawing.Size(75, 21);
			this.routeCombobox.TabIndex = 20;
			// 
			// routeLabel
			// 
			this.routeLabel.Location = new System.Drawing.Point(377, 58);
			this.routeLabel.Name = "routeLabel";
			this.routeLabel.Size = new System.Drawing.Size(76, 23);
			this.routeLabel.TabIndex = 19;
			this.routeLabel.Text = "route";
			this.routeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lastUpdateInfoLabel
			// 
			this.lastUpdateInfoLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.lastUpdateInfoLabel.Location = new System.Drawing.Point(456, 35);
			this.lastUpdateInfoLabel.Name = "lastUpdateInfoLabel";
			this.lastUpdateInfoLabel.Size = new System.Drawing.Size(75, 23);
			this.lastUpdateInfoLabel.TabIndex = 18;
			this.lastUpdateInfoLabel.Text = "00:00:00";
			this.lastUpdateInfoLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lastUpdateLabel
			// 
			this.lastUpdateLabel.Location = new System.Drawing.Point(377, 33);
			this.lastUpdateLabel.Name = "lastUpdateLabel";
			this.lastUpdateLabel.Size = new System.Drawing.Size(76, 23);
			this.lastUpdateLabel.TabIndex = 17;
			this.lastUpdateLabel.Text = "last update";
			this.lastUpdateLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// askNumeric
			// 
			this.askNumeric.AltInc = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.askNumeric.CtrlInc = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.askNumeric.Location = new System.Drawing.Point(274, 61);
			this.askNumeric.Maximum = new decimal(new int[] {
            10000000,
            0,
            0,
            0});
			this.askNumeric.Name = "askNumeric";
			this.askNumeric.Size = new System.Drawing.Size(97, 20);
			this.askNumeric.TabIndex = 16;
			this.askNumeric.ThousandsSeparator = true;
			this.askNumeric.ValueDescription = null;
			// 
			// bidNumeric
			// 
			this.bidNumeric.AltInc = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.bidNumeric.CtrlInc = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.bidNumeric.Location = new System.Drawing.Point(88, 61);
			this.bidNumeric.Maximum = new decimal(new int[] {
            10000000,
            0,
            0,
            0});
			this.bidNumeric.Name = "bidNumeric";
			this.bidNumeric.Size = new System.Drawing.Size(97, 20);
			this.bidNumeric.TabIndex = 15;
			this.bidNumeric.ThousandsSeparator = true;
			this.bidNumeric.ValueDescription = null;
			// 
			// askLabel
			// 
			this.askLabel.Location = new System.Drawing.Point(191, 58);
			this.askLabel.Name = "askLabel";
			this.askLabel.Size = new System.Drawing.Size(76, 23);
			this.askLabel.TabIndex = 14;
			this.askLabel.Text = "ask";
			this.askLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// bidLabel
			// 
			this.bidLabel.Location = new System.Drawing.Point(6, 58);
			this.bidLabel.Name = "bidLabel";
			this.bidLabel.Size = new System.Drawing.Size(76, 23);
			this.bidLabel.TabIndex = 13;
			this.bidLabel.Text = "bid";
			this.bidLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.quickPipsPanel1);
			this.groupBox1.Location = new System.Drawing.Point(540, 3);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(241, 127);
			this.groupBox1.TabIndex = 12;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "groupBox1";
			// 
			// quickPipsPanel1
			// 
			this.quickPipsPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.quickPipsPanel1.Location = new System.Drawing.Point(3, 16);
			this.quickPipsPanel1.Name = "quickPipsPanel1";
			this.quickPipsPanel1.Size = new System.Drawing.Size(235, 108);
			this.quickPipsPanel1.TabIndex = 0;
			this.quickPipsPanel1.Pips += new OnPipsDelegate(this.quickPipsPanel1_Pips);
			// 
			// setAskButton
			// 
			this.setAskButton.ImageIndex = 1;
			this.setAskButton.ImageList = this.imageList1;
			this.setAskButton.Location = new System.Drawing.Point(345, 33);
			this.setAskButton.Name = "setAskButton";
			this.setAskButton.Size = new System.Drawing.Size(26, 26);
			this.setAskButton.TabIndex = 10;
			this.setAskButton.UseVisualStyleBackColor = true;
			this.setAskButton.Click += new System.EventHandler(this.setAskButton_Click);
			// 
			// imageList1
			// 
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.White;
			this.imageList1.Images.SetKeyName(0, "005.BMP");
			this.imageList1.Images.SetKeyName(1, "001.BMP");
			// 
			// setBidButton
			// 
			this.setBidButton.ImageIndex = 1;
			this.setBidButton.ImageList = this.imageList1;
			this.setBidButton.Location = new System.Drawing.Point(159, 33);
			this.setBidButton.Name = "setBidButton";
			this.setBidButton.Size = new System.Drawing.Size(26, 26);
			this.setBidButton.TabIndex = 9;
			this.setBidButton.UseVisualStyleBackColor = true;
			this.setBidButton.Click += new System.EventHandler(this.setBidButton_Click);
			// 
			// lastAskInfoLabel
			// 
			this.lastAskInfoLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.lastAskInfoLabel.Location = new System.Drawing.Point(274, 35);
			this.lastAskInfoLabel.Name = "lastAskInfoLabel";
			this.lastAskInfoLabel.Size = new System.Drawing.Size(70, 23);
			this.lastAskInfoLabel.TabIndex = 6;
			this.lastAskInfoLabel.Text = "0.0";
			this.lastAskInfoLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lastAskLabel
			// 
			this.lastAskLabel.Location = new System.Drawing.Point(191, 33);
			this.lastAskLabel.Name = "lastAskLabel";
			this.lastAskLabel.Size = new System.Drawing.Size(76, 23);
			this.lastAskLabel.TabIndex = 5;
			this.lastAskLabel.Text = "last ask";
			this.lastAskLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lastBidInfoLabel
			// 
			this.lastBidInfoLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.lastBidInfoLabel.Location = new System.Drawing.Point(89, 35);
			this.lastBidInfoLabel.Name = "lastBidInfoLabel";
			this.lastBidInfoLabel.Size = new System.Drawing.Size(70, 23);
			this.lastBidInfoLabel.TabIndex = 4;
			this.lastBidInfoLabel.Text = "0.0";
			this.lastBidInfoLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lastBidLabel
			// 
			this.lastBidLabel.Location = new System.Drawing.Point(6, 35);
			this.lastBidLabel.Name = "lastBidLabel";
			this.lastBidLabel.Size = new System.Drawing.Size(76, 23);
			this.lastBidLabel.TabIndex = 3;
			this.lastBidLabel.Text = "last bid";
			this.lastBidLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// symbolLabel
			// 
			this.symbolLabel.Location = new System.Drawing.Point(6, 7);
			this.symbolLabel.Name = "symbolLabel";
			this.symbolLabel.Size = new System.Drawing.Size(105, 23);
			this.symbolLabel.TabIndex = 0;
			this.symbolLabel.Text = "instrument";
			this.symbolLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// ManualPriceElement
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.placePanel);
			this.Name = "ManualPriceElement";
			this.Size = new System.Drawing.Size(793, 153);
			this.Controls.SetChildIndex(this.collapsePanel, 0);
			this.Controls.SetChildIndex(this.placePanel, 0);
			this.placePanel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.askNumeric)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.bidNumeric)).EndInit();
			this.groupBox1.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion

		/// <summary>
		/// Designer constructor. The panel has no application until App is assigned.
		/// </summary>
		public ManualPriceElement()
		{
			InitializeComponent();
		}

		public BaseApplication App
		{
			get
			{
				return application;
			}
			set
			{
				application = value;
			}
		}

		/// <summary>
		/// Chains to this() so all child controls exist before the application is stored.
		/// </summary>
		public ManualPriceElement( BaseApplication app ) : this()
		{
			application = app;
		}

		public void PopulateSymbols()
		{
			// Does nothing until an application is attached through the constructor or App.
			if( application != null )
			{
				// Replaces the lookup's items with the cache's sorted instrument names and passes
				// Utils.defaultSymbol along.
				symbolsLookup.AddItemsWithClear( application.MultiDataCache.getSortedInstrumNames(), true, Utils.defaultSymbol );
			}
		}

		/// <summary>
		/// Rebuilds the route list for selectedSymbol. A symbol the cache cannot resolve leaves the
		/// combo empty.
		/// </summary>
		public void PopulateRoutes() 
		{
			routeCombobox.Items.Clear();
			// Routes are only listed for a non-empty symbol. Otherwise the combo stays empty.
			if (selectedSymbol != null && selectedSymbol != "")
			{
				com.bravoro.zendetro.cache.IInstrument instr = application.MultiDataCache.getInstrumentByName (selectedSymbol);

				if (instr != null)
				{
					System.Collections.ArrayList routes = instr.DataCache.RoutesCollection;

					foreach (Route route in routes)
					{
						// Only routes that support the instrument's market are offered.
						if(route.IsExchangeSupported(instr.getMarket()))
							routeCombobox.Items.Add (route.Name);
					}
				}

				// The first matching route is preselected, so a send carries a route whenever one
				// exists.
				if (routeCombobox.Items.Count > 0) 
				{
					routeCombobox.SelectedIndex = 0;
				}
			}
		}

		/// <summary>
		/// Overwrites the designer's placeholder captions, such as "groupBox1", with resource
		/// strings. It must run after construction to take effect.
		/// </summary>
		public virtual void Localize() 
		{
			this.symbolLabel.Text = Resources.getResource("manualPriceElement.symbolLabel");
			this.lastBidLabel.Text = Resources.getResource("manualPriceElement.lastBidLabel");
			this.lastAskLabel.Text = Resources.getResource("manualPriceElement.lastAskLabel");
			this.lastUpdateLabel.Text = Resources.getResource("manualPriceElement.lastUpdateLabel");
			this.bidLabel.Text = Resources.getResource("manualPriceElement.bidLabel");
			this.askLabel.Text = Resources.getResource("manualPriceElement.askLabel");
			this.routeLabel.Text = Resources.getResource("manualPriceElement.routeLabel");
			this.groupBox1.Text = Resources.getResource("manualPriceElement.groupBox1");
			this.sendButton.Text = Resources.getResource("manualPriceElement.sendButton");
			this.cancelButton.Text = Resources.getResource("manualPriceElement.cancelButton");
		}

		/// <summary>
		/// Configures both price editors for one symbol and shows its cached quote. For example, a
		/// cache precision of 4 and a point of 0.0001 give editors that step by 0.0001 and show
		/// four decimals.
		/// </summary>
		private void ApplySymbol( string symbol )
		{
			IInstrument instrum = application.MultiDataCache.getInstrumentByName( symbol );
			// An unknown symbol falls back to default type settings rather than null.
			InstrumentTypeSettings its = instrum != null ? instrum.getInstrumentTypeSttings() : new InstrumentTypeSettings( "NONAME", 10, 1 );
			int precision = application.MultiDataCache.getPrecision( symbol );
			// The point value is narrowed to float before conversion to decimal, so the increment
			// carries float rounding.
			decimal tick = (decimal) (float) application.MultiDataCache.getPoint( symbol );
			// With no instrument or no last quote, both editors start at 0.
			float cBid = instrum != null && instrum.LastQuote != null ? instrum.LastQuote.Bid : 0;
			float cAsk = instrum != null && instrum.LastQuote != null ? instrum.LastQuote.Ask : 0;

			bidNumeric.Increment = tick;
			askNumeric.Increment = tick;
			
			bidNumeric.DecimalPlaces = precision;
			askNumeric.DecimalPlaces = precision;
			
			Utils.SetNumericValue( bidNumeric, cBid );
			Utils.SetNumericValue( askNumeric, cAsk );

			QuoteMessage qm = instrum != null ? instrum.LastQuote : null;
			
			if( qm != null )
			{
				// Shows the cached last quote at once instead of waiting for the next live update.
				newQuote( qm );
			}

			PopulateRoutes();
		}

		/// <summary>
		/// Setting null or an empty string only unsubscribes and clears the field. The editors,
		/// labels and lookup keep their old contents, and no event is raised.
		/// </summary>
		public string SelectedSymbol
		{
			get
			{
				return selectedSymbol;
			}
			set
			{
				// Assigning the current symbol again does nothing, so it neither resubscribes nor
				// raises the event.
				if( selectedSymbol != value )
				{
					// Unsubscribe from the old symbol before switching. Otherwise its quotes keep
					// arriving and overwrite lastBid and lastAsk for the new one.
					if (selectedSymbol != null && selectedSymbol != "")
						application.MultiDataCache.removeListener( selectedSymbol, this, QuotesDisseminationType.BBA );
    
					// The field must hold the new symbol before ApplySymbol runs, because newQuote
					// and RefreshQuote read SelectedSymbol to decide whether to show anything.
					selectedSymbol = value;

					if( value != null && value != "" )
					{
						symbolsLookup.SelectedItems = value;
						ApplySymbol( value );
						// Subscribe only after ApplySymbol has set tick, precision and the
						// starting values, so live quotes land on a configured panel.
						application.MultiDataCache.addListener( selectedSymbol, this, QuotesDisseminationType.BBA );
					
						// The change event is raised only for a non-empty symbol, after the new
						// subscription is in place.
						if( onChangeSymbool != null )
							onChangeSymbool( this, EventArgs.Empty );
					}
				}
			}
		}

		#region OnChangeSymbool event

		public event EventHandler OnChangeSymbool
		{
			add
			{
				onChangeSymbool += value;
			}
			remove
			{
				onChangeSymbool -= value;
			}
		}

		#endregion

		/// <summary>
		/// Reads the route combo. PopulateRoutes preselects its first entry.
		/// </summary>
		public string Route
		{
			get
			{
				// With no route selected, an empty string is sent as the route.
				if (routeCombobox.SelectedItem == null) return "";
				return (string) routeCombobox.SelectedItem;
			}
		}

		private void symbolsLookup_SelectedItemsChange( string symbol )
		{
			if( lookupChangeEnabled )
			{
				// Setting SelectedSymbol writes back to symbolsLookup.SelectedItems, which can
				// raise this handler again. The flag stops that re-entry.
				lookupChangeEnabled = false;
				SelectedSymbol = symbolsLookup.SelectedItems;
				lookupChangeEnabled = true;
			}
		}

		/// <summary>
		/// Redraws the three info labels from the stored last values. Prices are formatted by the
		/// instrument, so their digits follow the instrument's own rules.
		/// </summary>
		public virtual void RefreshQuote()
		{
			string symbol = SelectedSymbol;

			if( symbol != null && symbol != "" )
			{
				IInstrument instrum = application.MultiDataCache.getInstrumentByName( symbol );
					
				if( instrum != null )
				{
					this.lastBidInfoLabel.Text = instrum.formatPrice( lastBid );
					this.lastAskInfoLabel.Text = instrum.formatPrice( lastAsk );
					// The stored time goes through Utils.getLocalTime with the application
					// settings and the instrument's data cache before it is shown as a long time
					// string.
					this.lastUpdateInfoLabel.Text = Utils.getLocalTime( lastUpdateTime, application.Settings , instrum.DataCache ).ToLongTimeString();
				}
			}
		}

		/// <summary>
		/// Matches newQuote's signature so the call can be re-posted through BeginInvoke.
		/// </summary>
		private delegate void QuoteCallback( QuoteMessage message );

		public override void newQuote( QuoteMessage message ) 
		{
			// Quotes can arrive on a feed thread. Re-post the call to the UI thread before
			// touching fields or labels.
			if( this.InvokeRequired )
			{
				// BeginInvoke queues the call and returns at once, so the feed thread does not
				// wait for the UI.
				this.BeginInvoke( new QuoteCallback( this.newQuote ), new Object[] { message } );
				return;
			}

			string symbol = SelectedSymbol;

			// Quotes that arrive while no symbol is selected are dropped without being stored.
			if( symbol != null && symbol != "" )
			{
				lastBid = message.cBid;
				lastAsk = message.cAsk;
				lastUpdateTime = message.cTime;

				RefreshQuote();
			}
		}

		/// <summary>
		/// Runs on a worker thread with the hashtable built in sendButton_Click. The order stream
		/// is looked up by the data cache's vendor name.
		/// </summary>
		private void SendQuote(object message)
		{
			try
			{
				((IBaseStream)application.MultiDataCache.OrderStream( application.MultiDataCache.DCache.VendorName )).SendMessageToVendor( (System.Collections.Hashtable) message );

				// sendResult is written on the worker thread and read on the UI thread after
				// ShowSendResult marshals over.
				sendResult = "Quote sent succesfully";
			}
			catch( Exception ) 
			{
				// Any exception from the lookup, the cast or the send ends up as this message and
				// is not rethrown.
				sendResult = "Error occuring while sending quote!";
			}

			ShowSendResult();
		}

		/// <summary>
		/// Runs on the UI thread, either directly or after re-posting itself, so the UI changes are
		/// made there.
		/// </summary>
		private void ShowSendResult()
		{
			if( this.InvokeRequired )
			{
				// ThreadStart is used only as a parameterless delegate type for BeginInvoke.
				this.BeginInvoke( new ThreadStart( ShowSendResult ) );
				return;
			}

			this.Enabled = true;

			messageLabel.Text = sendResult;
		}
		
		/// <summary>
		/// Builds an ADD_NEW_QUOTE message from the current editor values and sends it on a worker
		/// thread.
		/// </summary>
		private void sendButton_Click( object sender, System.EventArgs a)
		{
			messageLabel.Text = "Sending quote...";
			// The panel stays disabled until ShowSendResult re-enables it on the UI thread after
			// the worker finishes, whether the send succeeded or failed.
			this.Enabled = false;

			System.Collections.Hashtable h = new System.Collections.Hashtable();
			h["msgId"] = "ADD_NEW_QUOTE";
			h["instrument"] = SelectedSymbol;
			// The editors hold decimals, but the message carries floats, so very precise prices
			// can round.
			h["ask"] = (float) askNumeric.Value;
			h["bid"] = (float) bidNumeric.Value;
			// Both sizes are fixed at 1. This panel has no size inputs.
			h["asksize"] = 1;
			h["bidsize"] = 1;
			// An empty string is sent when no route is available.
			h["route"] = Route;
			
			// The vendor call runs off the UI thread. The hashtable is the only state handed to
			// the worker.
			SeparateThread.QueueUserWorkItem(new WaitCallback(SendQuote), h);
		}

		#region OnCancel event

		public event EventHandler OnCancel
		{
			add
			{
				onCancel += value;
			}
			remove
			{
				onCancel -= value;
			}
		}

		#endregion

		/// <summary>
		/// Only raises OnCancel. The panel's own state is left unchanged.
		/// </summary>
		private void cancelButton_Click(object sender, System.EventArgs a) 
		{
			if( onCancel != null )
				onCancel( this, EventArgs.Empty );
		}

		private void quickPipsPanel1_Pips(object sender, int a) 
		{
			// Bid and ask move by the same number of ticks. For example, a bid of 1.2500 with a
			// tick of 0.0001 and a = -3 becomes 1.2497.
			decimal val = bidNumeric.Value + bidNumeric.Increment * (decimal) a;
			
			Utils.SetNumericValue( bidNumeric, val );
			
			val = askNumeric.Value + askNumeric.Increment * (decimal) a;

			Utils.SetNumericValue( askNumeric, val );

			// Repaints the editors before the send disables the panel.
			bidNumeric.Refresh();
			askNumeric.Refresh();

			// A nudge sends the new quote immediately. No separate click on send is needed.
			sendButton_Click( this.sendButton, EventArgs.Empty );
		}

		private void setBidButton_Click( object sender, System.EventArgs a) 
		{
			// Copies the last received bid, not the cached instrument quote, into the editor.
			Utils.SetNumericValue( bidNumeric, lastBid );
			bidNumeric.Refresh();
		}

		/// <summary>
		/// Copies the last received ask into the ask editor. It is 0 if no quote has arrived yet.
		/// </summary>
		private void setAskButton_Click( object sender, System.EventArgs a) 
		{
			Utils.SetNumericValue( askNumeric, lastAsk );
			askNumeric.Refresh();
		}
	}
}
