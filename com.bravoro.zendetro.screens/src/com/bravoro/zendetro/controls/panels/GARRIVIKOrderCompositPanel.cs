/*
 * Builds a single order-entry window from four parts: a client and instrument selector, an order
 * cell for opening positions, a close-position panel and a delayed-order panel. The constructor
 * picks the cell class by board type and routes the cell's drag, lock and submit events back into
 * this panel. populate fills the lists, and instrChange moves the quote subscription from the old
 * symbol to the new one before refreshing positions and delayed prices. The cell and the delayed
 * panel both submit through one shared OrderEntryBase, whose BlockControl event enables or
 * disables every area. Close requests go to the account's OrderExecutor, whose callback re-enables
 * the controls on the UI thread.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.gui;
using com.bravoro.zendetro.util;
using com.bravoro.zendetro.controls;
using com.bravoro.zendetro.controls.element.Cell_Scins;
using com.bravoro.zendetro.controls.panels;
using com.bravoro.zendetro.gui.element;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.commons.connection;
using com.bravoro.zendetro;

namespace com.bravoro.zendetro.controls.panels
{
	using NetTrader = com.bravoro.zendetro.gui.NetTrader;
	/// <summary>
	/// Composite order entry panel.
	/// </summary>
	public class GARRIVIKOrderCompositPanel:ApplicationPanelNew,IFXBoardPanel,IOrderCompositPanel
	{
		/// <summary>
		/// Current instrument, set only by instrChange. It starts empty, so populate's empty check
		/// can apply the default symbol.
		/// </summary>
		private string symbol="";
		#region nontouched
		
		private DelayedOrderPanel delayedOrderPanel;
		private System.Windows.Forms.Panel clientPlacePanel;
		private System.Windows.Forms.GroupBox closePosPlacePanel;
		private ClosePositionPanel closePositionPanel;
		private System.Windows.Forms.Label clientLabel;
		private System.Windows.Forms.Label instrLabel;
		private System.Windows.Forms.ComboBox clientCombobox;
		private System.Windows.Forms.ComboBox instrCombobox;
		private System.Windows.Forms.GroupBox openPosPlacePanel;
		private System.ComponentModel.Container components;

		private IOrderParam openPosPlacePanel_1;

		private OrderEntryBase aOrderEntryBase;
		private bool internalChange = false;
		private bool showLots;
		private bool instrChanging =false;
		private bool popMode=false;
		#endregion

		/// <summary>
		/// Private: callers go through GetInstance. InitializeComponent must run first because it
		/// creates the group boxes and sub-panels that the rest of the constructor uses.
		/// </summary>
		private GARRIVIKOrderCompositPanel(BaseApplication app):base(app)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Chooses the cell implementation by board type. Any type other than the two named
			// ones gets InformerCellOld, and every branch passes the same Infor arguments.
			if ( com.bravoro.zendetro.util.Const.getFXBoardType() == ifxBrdType.KMC_IFX_BRD_ONE )
			{
				openPosPlacePanel_1 = new InformerCell(new Infor(null, BaseApplication.App, null, FApp.Settings));
			}

			else if (com.bravoro.zendetro.util.Const.getFXBoardType() == ifxBrdType.KMC_IFX_BRD_INTEGRALL)
			{
				openPosPlacePanel_1 = new InformerCellIntegrall(new Infor(null, BaseApplication.App, null, FApp.Settings));
			}
			else
			{
				openPosPlacePanel_1 = new InformerCellOld(new Infor(null, BaseApplication.App, null, FApp.Settings));
			}
			openPosPlacePanel_1.ExternalUse();

			// The chosen cell is hosted as a control filling the open-position group box. Its drag
			// events are forwarded to this panel's OnDragEnter/OnDragDrop, so a drop on the cell
			// behaves like a drop on the panel.
			Control aControl = openPosPlacePanel_1 as Control;
			aControl.Dock = DockStyle.Fill;
			aControl.BackColor = BackColor;
			aControl.AllowDrop = true;
			aControl.DragEnter += new DragEventHandler(OpenPosPlacePanel_DragEnter);
			aControl.DragDrop += new DragEventHandler(OpenPosPlacePanel_DragDrop);

			// This is the same object as openPosPlacePanel_1. Its LockControls(bool) goes to the
			// bool overload of OpenPosPlacePanel_LockControls, which inverts the flag.
			IOrderParam param = aControl as IOrderParam;
			if (param != null)
			{
				param.LockControls += new LockControlsHandler(OpenPosPlacePanel_LockControls);
			}

			aControl.MinimumSize = new System.Drawing.Size(100, 100);
			aControl.MaximumSize = new System.Drawing.Size(1000, 1000);

			// SubmitOrder goes to the Hashtable overload of OpenPosPlacePanel_LockControls. The
			// two handlers share a name and are told apart only by signature.
			if (openPosPlacePanel_1 != null && openPosPlacePanel_1 as InformerCellBase != null)
			{
				((InformerCellBase)openPosPlacePanel_1).SubmitOrder += new CellSubmitOrderHandler(OpenPosPlacePanel_LockControls);
			}

			openPosPlacePanel.Controls.Add(aControl);

			Icon = Resources.getIcon( "resources.panels.icons.neworder.ico" );
			VisName = Resources.getResource("Order Entry");
			Text = Resources.getResource("Order Entry");

			// Moving the mouse with a button held over these areas starts dragging the selected
			// instrument out of the panel.
			clientPlacePanel.MouseMove+=new MouseEventHandler(client_instr);
			closePosPlacePanel.MouseMove+=new MouseEventHandler(client_instr);
			closePositionPanel.MouseMove+=new MouseEventHandler(client_instr);
			delayedOrderPanel.MouseMove+=new MouseEventHandler(client_instr);

			this.Size = new System.Drawing.Size(400,450);

			delayedOrderPanel.PlaceOrder+=new OnPlaceOrderDelegate(delayedOrderPanel_PlaceOrder);
		
			closePosPlacePanel.Text = Resources.getResource( "GARRIVIKOrderCompositPanel.closePositionPanel1.Text" );
			openPosPlacePanel.Text = Resources.getResource( "GARRIVIKOrderCompositPanel.openPosPlacePanel.Text" );
			clientLabel.Text = Resources.getResource( "GARRIVIKOrderCompositPanel.clientLabel.Text" );
			instrLabel.Text  = Resources.getResource( "GARRIVIKOrderCompositPanel.instrLabel.Text" );
			delayedOrderPanel.Text = Resources.getResource( "GARRIVIKOrderCompositPanel.delayedOrderPanel1.Text" );
			LinkingEnabled=true;

			EnableAdvancedTitleBar();
			
			// One OrderEntryBase serves both order sources. Its BlockControl event lets it enable
			// or disable the panel's controls while an order is in flight.
			aOrderEntryBase = new OrderEntryBase(FApp.MultiDataCache, FApp.Settings);
			aOrderEntryBase.BlockControl +=new BlockControlHandle(aOrderEntryBase_BlockControl);
			delayedOrderPanel.HeaderSize = 17;
			delayedOrderPanel.App = app;
			closePositionPanel.App = app;

			addMenusNew();
			addBottomMenu();

			// All areas stay disabled until populate has filled the lists and calls
			// BlockControl(true).
			BlockControl(false);
		}

		/// <summary>
		/// The argument means "locked", while BlockControl takes "enabled", so the value is
		/// negated: locked=true disables the areas. The call is marshalled to the UI thread when
		/// needed, and exceptions are logged rather than rethrown.
		/// </summary>
		private void OpenPosPlacePanel_LockControls( bool locked)
		{
			try
			{
				if( this.InvokeRequired )
					this.BeginInvoke( new LockControlsHandler( this.BlockControl ), new object[]{!locked} );
				else 
					BlockControl(!locked);
			}
			catch( Exception x )
			{
				Utils.log( "GARRIVIKOrderCompositPanel::ordParam_LockControls({0}), Ex: {1} ", locked, x.Message );
			}
		}

		/// <summary>
		/// Drops are handled only when a TradePanel instance exists; otherwise they are dropped
		/// silently.
		/// </summary>
		protected override void list1_DropOperation(object[] droppedItems)
		{
			if (TradePanel.TradePanelInstance != null)
				TradePanel.TradePanelInstance.ProcessPanelDropOperaion(this, droppedItems);
		}
		

		protected override void OnDragEnter(DragEventArgs e)
		{
			if (TradePanel.TradePanelInstance != null)
				TradePanel.TradePanelInstance.ProcessPanelDragEnter(this, e);
		}

		/// <summary>
		/// A string payload is wrapped in a one-element array, so both supported formats reach
		/// list1_DropOperation as object[]. The string format is checked first, and any other
		/// format is ignored.
		/// </summary>
		protected override void OnDragDrop(DragEventArgs e)
		{
			if (e.Data.GetDataPresent(typeof(string)))
			{
				object draggedObject = e.Data.GetData(typeof(string));

				if (draggedObject != null)
					list1_DropOperation(new object[] {draggedObject});
			}
			else if (e.Data.GetDataPresent(typeof(object[])))
			{
				object[] draggedObject = (object[])e.Data.GetData(typeof(object[]));
				if(draggedObject != null)
					list1_DropOperation(draggedObject);
			}
		}

		/// <summary>
		/// Acts as the drag source. The payload is an object[] holding the selected instrument,
		/// which matches the object[] branch of OnDragDrop.
		/// </summary>
		private void client_instr(object sender, MouseEventArgs e)
		{
			if(e.Button!=MouseButtons.None)
			{
				if(this.instrCombobox.SelectedItem != null)
					this.DoDragDrop(new object[]{this.instrCombobox.SelectedItem}, DragDropEffects.Copy);
			}
		}

		private void OpenPosPlacePanel_DragEnter(object sender, DragEventArgs e)
		{
			this.OnDragEnter(e);
		}

		private void OpenPosPlacePanel_DragDrop(object sender, DragEventArgs e)
		{
			this.OnDragDrop(e);
		}

		/// <summary>
		/// Returns the first panel of this type in the active workspace, so an existing one is
		/// reused. A new panel is constructed only when none is found.
		/// </summary>
		public static GARRIVIKOrderCompositPanel GetInstance(BaseApplication app)
		{
			NetTrader trader = NetTrader.getInstance();
			foreach (ApplicationPanelNew p in trader.ActiveWorkSpace.Panels)
			{
				if (p is GARRIVIKOrderCompositPanel)
				{
					return (GARRIVIKOrderCompositPanel)p;
				}
			}

			return new GARRIVIKOrderCompositPanel(app);
		}

		/// <summary>
		/// Clean up any resources being used.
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

		/// <summary>
		/// Sets the buy and sell price fields to the same value, converted from double to decimal.
		/// </summary>
		public void SetDelayedPrice(double price)
		{
			delayedOrderPanel.BuyPriceValue = (decimal)price;
			delayedOrderPanel.SellPriceValue = (decimal)price;
		}

		#region Web Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GARRIVIKOrderCompositPanel));
			this.delayedOrderPanel = new DelayedOrderPanel();
			this.clientPlacePanel = new System.Windows.Forms.Panel();
			this.instrCombobox = new System.Windows.Forms.ComboBox();
			this.clientCombobox = new System.Windows.Forms.ComboBox();
			this.instrLabel = new System.Windows.Forms.Label();
			this.clientLabel = new System.Windows.Forms.Label();
			this.closePosPlacePanel = new System.Windows.Forms.GroupBox();
			this.closePositionPanel = new ClosePositionPanel();
			this.openPosPlacePanel = new System.Windows.Forms.GroupBox();
			this.clientPlacePanel.SuspendLayout();
			this.closePosPlacePanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// delayedOrderPanel
			// 
			this.delayedOrderPanel.App = null;
			this.delayedOrderPanel.BuyPriceEnabled = true;
			this.delayedOrderPanel.BuyPriceValue = new decimal(new int[] {
																																		 0,
																																		 0,
																																		 0,
																																		 0});
			this.delayedOrderPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.delayedOrderPanel.Expanded = true;
			this.delayedOrderPanel.HeaderVisible = true;
			this.delayedOrderPanel.Location = new System.Drawing.Point(0, 447);
			this.delayedOrderPanel.Name = "delayedOrderPanel1";
			this.delayedOrderPanel.ReversedArrows = true;
			this.delayedOrderPanel.ReversedHeader = true;
			this.delayedOrderPanel.SellPriceEnabled = true;
			this.delayedOrderPanel.SellPriceValue = new decimal(new int[] {
																																			0,
																																			0,
																																			0,
																																			0});
			this.delayedOrderPanel.Size = new System.Drawing.Size(440, 103);
			this.delayedOrderPanel.TabIndex = 0;
			// 
			// clientPlacePanel
			// 
			this.clientPlacePanel.Controls.Add(this.instrCombobox);
			this.clientPlacePanel.Controls.Add(this.clientCombobox);
			this.clientPlacePanel.Controls.Add(this.instrLabel);
			this.clientPlacePanel.Controls.Add(this.clientLabel);
			this.clientPlacePanel.Dock = System.Windows.Forms.DockStyle.Top;
			this.clientPlacePanel.Location = new System.Drawing.Point(0, 0);
			this.clientPlacePanel.Name = "clientPlacePanel";
			this.clientPlacePanel.Size = new System.Drawing.Size(440, 56);
			this.clientPlacePanel.TabIndex = 1;
			// 
			// instrCombobox
			// 
			this.instrCombobox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.instrCombobox.Location = new System.Drawing.Point(143, 24);
			this.instrCombobox.Name = "instrCombobox";
			this.instrCombobox.Size = new System.Drawing.Size(144, 21);
			this.instrCombobox.TabIndex = 3;
			this.instrCombobox.SelectedIndexChanged += new System.EventHandler(this.instrCombobox_SelectedIndexChanged);
			// 
			// clientCombobox
			// 
			this.clientCombobox.Location = new System.Drawing.Point(14, 24);
			this.clientCombobox.Name = "clientCombobox";
			this.clientCombobox.Size = new System.Drawing.Size(121, 21);
			this.clientCombobox.TabIndex = 2;
			this.clientCombobox.SelectedIndexChanged += new System.EventHandler(this.clientCombobox_SelectedIndexChanged);
			// 
			// instrLabel
			// 
			this.instrLabel.Location = new System.Drawing.Point(146, 4);
			this.instrLabel.Name = "instrLabel";
			this.instrLabel.Size = new System.Drawing.Size(140, 17);
			this.instrLabel.TabIndex = 1;
			this.instrLabel.Text = "instrLabel";
			this.instrLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// clientLabel
			// 
			this.clientLabel.Location = new System.Drawing.Point(16, 4);
			this.clientLabel.Name = "clientLabel";
			this.clientLabel.Size = new System.Drawing.Size(120, 17);
			this.clientLabel.TabIndex = 0;
			this.clientLabel.Text = "client";
			this.clientLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// closePosPlacePanel
			// 
			this.closePosPlacePanel.Controls.Add(this.closePositionPanel);
			this.closePosPlacePanel.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.closePosPlacePanel.Location = new System.Drawing.Point(0, 343);
			this.closePosPlacePanel.Name = "closePosPlacePanel";
			this.closePosPlacePanel.Size = new System.Drawing.Size(440, 104);
			this.closePosPlacePanel.TabIndex = 2;
			this.closePosPlacePanel.TabStop = false;
			this.closePosPlacePanel.Text = "closePosition";
			// 
			// closePositionPanel
			// 
			this.closePositionPanel.App = null;
			this.closePositionPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.closePositionPanel.Expanded = true;
			this.closePositionPanel.HeaderVisible = false;
			this.closePositionPanel.Location = new System.Drawing.Point(3, 16);
			this.closePositionPanel.ManualPrice = new decimal(new int[] {
																																	0,
																																	0,
																																	0,
																																	0});
			this.closePositionPanel.ManualVisible = true;
			this.closePositionPanel.Name = "closePositionPanel1";
			this.closePositionPanel.ReversedArrows = false;
			this.closePositionPanel.ReversedHeader = false;
			this.closePositionPanel.Size = new System.Drawing.Size(434, 85);
			this.closePositionPanel.TabIndex = 0;
			this.closePositionPanel.ClosePosition += new ClosePositionDelegate(this.closePositionPanel_ClosePosition);
			this.closePositionPanel.OnManualCheckBoxChecked += new System.EventHandler(this.closePositionPanel_OnManualCheckBoxChecked);
			// 
			// openPosPlacePanel
			// 
			this.openPosPlacePanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.openPosPlacePanel.Location = new System.Drawing.Point(0, 56);
			this.openPosPlacePanel.Name = "openPosPlacePanel";
			this.openPosPlacePanel.Size = new System.Drawing.Size(440, 287);
			this.openPosPlacePanel.TabIndex = 3;
			this.openPosPlacePanel.TabStop = false;
			this.openPosPlacePanel.Text = "openPosition";
			// 
			// GARRIVIKOrderCompositPanel
			// 
			this.ClientSize = new System.Drawing.Size(440, 550);
			this.Controls.Add(this.openPosPlacePanel);
			this.Controls.Add(this.closePosPlacePanel);
			this.Controls.Add(this.clientPlacePanel);
			this.Controls.Add(this.delayedOrderPanel);
			this.Name = "GARRIVIKOrderCompositPanel";
			this.Text = "GARRIVIKOrderCompositPanel";
			this.wasChanged = true;
			this.Resize += new System.EventHandler(this.GARRIVIKOrderCompositPanel_Resize);
			this.clientPlacePanel.ResumeLayout(false);
			this.closePosPlacePanel.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		/// <summary>
		/// Restores the saved Symbol property. A missing property or failed cast is swallowed, so
		/// base.callBack still runs.
		/// </summary>
		public override void callBack(ArrayList properties)
		{
			try
			{
				String symb = (String)DynProperty.getPropValue(properties, "Symbol");
				changeSymbol(symb, false);
			}
			catch (Exception)
			{
			}

			try
			{
				base.callBack(properties);
			}
			catch(Exception)
			{
			}
		}

		/// <summary>
		/// Adds a hidden Symbol entry that callBack reads back. If the base getter throws or
		/// returns null, the result is null and has no Symbol entry.
		/// </summary>
		public override ArrayList Properties 
		{
			get
			{
				ArrayList dp = null;

				try
				{
					dp = base.Properties;
				}
				catch (Exception)
				{
				}

				if ( dp != null )
				{
					dp.Add(new DynProperty( "Symbol", getSymbol(), 3, "hidden" ));
				}
				return dp;
			}
			set
			{
				base.Properties = value;
			}
		}

		public override void destroy()
		{
			base.destroy();
			ResetInternalChange();
		}
		#endregion

		#region Order entry
		/// <summary>
		/// The parameter means enabled: true enables all four areas and false disables them.
		/// </summary>
		private void BlockControl(bool enabled)
		{
			closePosPlacePanel.Enabled = enabled;
			clientPlacePanel.Enabled = enabled;
			openPosPlacePanel.Enabled = enabled;
			delayedOrderPanel.Enabled = enabled;
		}

		private void InstrCombo()
		{
			if (!internalChange)
			{
				internalChange=true;
			} 
		}

		private void ResetInternalChange()
		{
			if (internalChange)
			{
				internalChange=false;
			}
		}

		/// <summary>
		/// Order and position add/remove events are subscribed on connect and removed on
		/// disconnect. Removing with new delegate instances works because delegate equality
		/// compares target and method.
		/// </summary>
		protected override void OnConnectToCore()
		{
			FApp.MultiDataCache.AddPositionEvent += new OnAddPositionDelegate(MultiDataCache_OnPositionChanged);
			FApp.MultiDataCache.RemovePositionEvent += new OnRemovePositionDelegate(MultiDataCache_OnPositionChanged);
			FApp.MultiDataCache.AddOrderEvent += new OnAddOrderDelegate(MultiDataCache_OnOrderChanged);
			FApp.MultiDataCache.RemoveOrderEvent += new OnRemoveOrderDelegate(MultiDataCache_OnOrderChanged);
			base.OnConnectToCore();
		}

		protected override void OnDisconnectFromCore()
		{
			FApp.MultiDataCache.AddPositionEvent -= new OnAddPositionDelegate(MultiDataCache_OnPositionChanged);
			FApp.MultiDataCache.RemovePositionEvent -= new OnRemovePositionDelegate(MultiDataCache_OnPositionChanged);
			FApp.MultiDataCache.AddOrderEvent -= new OnAddOrderDelegate(MultiDataCache_OnOrderChanged);
			FApp.MultiDataCache.RemoveOrderEvent -= new OnRemoveOrderDelegate(MultiDataCache_OnOrderChanged);
			base.OnDisconnectFromCore();
		}
		
		/// <summary>
		/// Any order added or removed repopulates the delayed panel's list of active order numbers.
		/// Off the UI thread the call is queued with BeginInvoke rather than run synchronously.
		/// </summary>
		private void MultiDataCache_OnOrderChanged(BaseDataCache cache, Order order)
		{
			if (InvokeRequired)
				BeginInvoke(new OrderRefreshDelegate(this.Blotter_Populate));
			else
				Blotter_Populate();
		}

		/// <summary>
		/// Any position added or removed refreshes the close-position panel for the current symbol
		/// and account.
		/// </summary>
		private void MultiDataCache_OnPositionChanged(BaseDataCache cache, Position position) 
		{ 
			if (InvokeRequired) 
				BeginInvoke(new OrderRefreshDelegate(Open_Positions)); 
			else 
				Open_Positions(); 
		}

		/// <summary>
		/// The client combo holds both account ids and group names. If the group manager returns an
		/// array for the selected text, the first id that resolves to an account wins; for example,
		/// group members [A1, A2] with A1 unknown yields A2. An empty array or no resolvable id
		/// gives null. Text that is not a group is looked up directly as an account id.
		/// </summary>
		public Account GetAccount() 
		{ 
			string accountID = (string)clientCombobox.SelectedItem;
			string[] accounts = accountID == null ? null : FApp.MultiDataCache.AccountsGroupManager.GetAccountsFromGroup(accountID);
			if (accounts != null) 
			{
				foreach(string acc in accounts) 
				{
					Account a = FApp.MultiDataCache.GetAccountById(acc);
					if ( a != null )
					{
						return a;
					}
				}
				return null;
			}
			else
			{
				if( accountID == null )
				{
					return null;
				}
				else
				{
					return FApp.MultiDataCache.GetAccountById(accountID);
				}
			}
		}

		/// <summary>
		/// Needs both a selected symbol and a resolvable account; otherwise the close-position
		/// panel keeps its previous contents.
		/// </summary>
		private void Open_Positions() 
		{
			String symbol = (String) instrCombobox.SelectedItem;
			Account account = GetAccount();
			if (symbol != null && account != null) 
			{
				this.closePositionPanel.Populate(symbol, account);
			}
		}

		private void Blotter_Populate()
		{
			delayedOrderPanel.PopulateBindTo(BaseApplication.App.MultiDataCache.ActiveOrdersNumbers);
		}

		/// <summary>
		/// Steps run in this order: durations and order types, symbols, bound orders, positions and
		/// prices for an already-set symbol, accounts, then the default symbol, the manual-close
		/// rule, and finally enabling the controls.
		/// </summary>
		public override void populate()
		{
			string[] instrs = FApp.MultiDataCache.getSortedInstrumNames();
			// Only two time-in-force choices are offered, resolved to display text through
			// Const.getTIFStr.
			string[] tifs  = new string[] {Const.getTIFStr(10008), Const.getTIFStr(10011) };
			delayedOrderPanel.PopulateOrderDurations(tifs);

			delayedOrderPanel.PopulateOrderTypes(new string[] {	Const.getOrderTypeStr(Const.VALUE_LIMIT),
																														Const.getOrderTypeStr(Const.VALUE_STOP),
																														Const.getOrderTypeStr(Const.VALUE_MARKET) });
			
			// PopulateSymbols keeps the previous selection when it is still listed. It suppresses
			// the change event, so the symbol field is not updated here.
			PopulateSymbols(instrs);
			Blotter_Populate();

			if (getSymbol() == null && getSymbol() == "")
			{
				if( instrs.Length > 0 )
				{
					changeSymbol( instrs[0], false );
				}
			}

			if( getSymbol() != null && getSymbol() != "" )
			{
				Open_Positions();
				UpdateDelayedPrices(getSymbol());
			}
			
			// Account strings come first and group names after, so index 0 is the first sorted
			// account whenever at least one account exists.
			Account[] accounts = BaseApplication.App.MultiDataCache.getSortedAccounts();
			string[] astr = new string[accounts.Length];

			for( int i=0; i<accounts.Length; i++ )
			{ 
				astr[i] = accounts[i].ToString();
			}
			string[] groups = FApp.MultiDataCache.AccountsGroupManager.GetGroupsName();
			string[] all = new string[astr.Length+groups.Length];
			astr.CopyTo( all, 0 );
			groups.CopyTo(all, astr.Length);

			// Selecting index 0 raises clientCombobox_SelectedIndexChanged, which refreshes
			// positions and passes the account to the cell.
			PopulateAccounts(all);

			// The symbol is still empty only if no instrChange has run yet. This must come after
			// PopulateAccounts, because instrChange does nothing without a selected client. The
			// empty old symbol means no listener is removed.
			if( symbol == string.Empty )
			{
				instrChange(Utils.defaultSymbol, symbol);
			}
			// Unlike GetAccount, the selected text is used directly as an account id here.
			Account aAccount = BaseApplication.App.MultiDataCache.GetAccountById((string)clientCombobox.SelectedItem);
			this.showLots = App.Settings.ShowLots;
			// Manual close is shown only when the account's rule set allows FUNCTION_MANUAL.
			// Otherwise both close areas shrink to fixed heights.
			closePositionPanel.ManualVisible = aAccount.DataCache.RuleSet.isAllowed("FUNCTION_MANUAL", null);
			if(!closePositionPanel.ManualVisible)
			{
				closePositionPanel.Height = 33;
				closePosPlacePanel.Height = 56;
			}
			InstrCombo();
			BlockControl(true);
			base.populate();
		}

		/// <summary>
		/// The raw id goes to the close panel, but one leading '#' is stripped for the cache
		/// lookup, so "#123" becomes "123". The cell amount is in lots when ShowLots is on;
		/// otherwise it is units, for example 2 lots × lot size 100000 = 200000.
		/// </summary>
		public void SetClosePosId(string closePosId)
		{
			closePositionPanel.SetClosePosition(closePosId);
			if(closePosId != null && closePosId.Length > 0 
				&& closePosId[0] == '#') 
				closePosId = closePosId.Substring(1);
			Position pos = FApp.MultiDataCache.getPositionById(closePosId);

			// update open position amount
			if( pos != null && openPosPlacePanel_1 != null )
				openPosPlacePanel_1.Amount = (decimal) (App.Settings.ShowLots ? pos.Amount : pos.Amount * pos.Instrument.LotSize);
		}

		/// <summary>
		/// Adds the account if absent, then selects it, which raises the selection-changed handler
		/// when the selection actually changes.
		/// </summary>
		public void SetAccount(string account)
		{
			if (!clientCombobox.Items.Contains(account))
				clientCombobox.Items.Add(account);
			clientCombobox.SelectedItem = account;
		}
		
		/// <summary>
		/// Reads amount limits for the current symbol from the selected account's cache. When
		/// ShowLots is off, each lot value is multiplied by the lot size, so a minimum of 0.1 with
		/// lot size 100000 becomes 10000. The lots-or-units choice comes from
		/// FApp.Settings.ShowLots, not from the argument.
		/// </summary>
		public override void UpdateSettings( bool showLots )
		{
			Account aAccount = BaseApplication.App.MultiDataCache.GetAccountById( (string)clientCombobox.SelectedItem );
			string sInstr = getSymbol();
			int nLotSize = aAccount.DataCache.getLotSize(sInstr, null);
			decimal dAmtMin = (decimal) aAccount.DataCache.getMinAmount(sInstr, FApp.Settings);
			decimal dAmtMax = (decimal) aAccount.DataCache.getMaxAmount(sInstr, FApp.Settings);
			decimal dAmtInc = (decimal) aAccount.DataCache.getAmountIncrement(sInstr);
			decimal dAmtDef = (decimal) aAccount.DataCache.getDefaultAmount(sInstr);
			int nAmtDecimalPlaces = aAccount.DataCache.getAmountPrecision(sInstr, FApp.Settings);

			if( FApp.Settings.ShowLots == false )
			{
				dAmtMin *= nLotSize;
				dAmtMax *= nLotSize;
				dAmtInc *= nLotSize;
				dAmtDef *= nLotSize;
			}

			openPosPlacePanel_1.AmountDecimalPlaces = nAmtDecimalPlaces;
			openPosPlacePanel_1.AmountInc = dAmtInc;
			openPosPlacePanel_1.AmountMin = dAmtMin;
			openPosPlacePanel_1.Amount = dAmtDef;
			openPosPlacePanel_1.AmountMax = dAmtMax;
			this.showLots = FApp.Settings.ShowLots;
		}

		/// <summary>
		/// Replaces the list and selects the first entry. An empty array leaves no selection, so
		/// GetAccount returns null and instrChange does nothing.
		/// </summary>
		public void PopulateAccounts(string[] accounts)
		{
			clientCombobox.Items.Clear();
			foreach (string account in accounts)
				clientCombobox.Items.Add(account);
			if (clientCombobox.Items.Count > 0)
			{
				this.clientCombobox.SelectedIndex = 0;
			}
		}

		/// <summary>
		/// Names starting with "STAT_" are never listed. The previous symbol is reselected when
		/// present, else the first item is selected. instrChanging stops the selection-changed
		/// handler from calling changeSymbol during these assignments.
		/// </summary>
		public void PopulateSymbols(string[] symbols)
		{
			string oldInstr = getSymbol();

			instrCombobox.Items.Clear();
			foreach (string symbol in symbols)
			{
				if (!symbol.StartsWith("STAT_"))
				{
					instrCombobox.Items.Add(symbol);
				}
			}

			if(oldInstr!= null && oldInstr.Length > 0 && instrCombobox.Items.Contains(oldInstr))
			{
				instrChanging = true;
				instrCombobox.SelectedItem = oldInstr;
				instrChanging = false;
				return;
			}

			if (instrCombobox.Items.Count > 0)
			{
				instrChanging = true;
				instrCombobox.SelectedIndex = 0;
				instrChanging = false;
			}
		}

		public override string ToString()
		{
			return "NAME_ORDERCOMPOSIT_PANEL";
		}

		/// <summary>
		/// The linking flag does not change the result: every call goes to instrChange with the
		/// current symbol as the old one.
		/// </summary>
		public override void changeSymbol(string newName, bool notifyLinkingPanels) 
		{
			instrChange(newName, symbol);
		}

		public override string getSymbol() { return symbol; }

		/// <summary>
		/// Incoming quotes are passed to the delayed and close panels; the order cell gets its
		/// instrument through SetInstrument instead.
		/// </summary>
		public override void newQuote(QuoteMessage message) 
		{
			delayedOrderPanel.newQuote(message);
			closePositionPanel.newQuote(message);
		}

		/// <summary>
		/// Does nothing until a client is selected. It unsubscribes quotes for the old symbol and
		/// clears the cell, then subscribes the trimmed new symbol. It seeds both panels with the
		/// last quote, or an empty Quote1Message, so old prices are not left showing. The untrimmed
		/// name is then stored and selected, being added to the combo if missing, under the
		/// instrChanging guard so the selection does not re-enter changeSymbol.
		/// </summary>
		private void instrChange(string newSymbol, string oldSymbol)
		{
			if (clientCombobox.SelectedItem != null)
			{
				if (oldSymbol != null && oldSymbol.Trim().Length > 0)
				{
					FApp.MultiDataCache.removeListener(oldSymbol.Trim(), this, (int) MessageType.MT_QUOTE);
					openPosPlacePanel_1.SetInstrument(null);
				}
				
				if (newSymbol != null && newSymbol.Trim().Length > 0)
				{
					Account account = GetAccount();
					string symb = newSymbol.Trim();
					FApp.MultiDataCache.addListener(symb, this, (int) MessageType.MT_QUOTE);
			
					IInstrument lInstr = account.DataCache.getInstrumentByName(symb);

					openPosPlacePanel_1.SetInstrument(lInstr);

					if (lInstr != null && lInstr.LastQuote != null)
					{
						newQuote(lInstr.LastQuote);
					}
					else
					{
						newQuote(new Quote1Message());
					}
				}

				symbol = newSymbol;
				instrChanging = true;
				if (!instrCombobox.Items.Contains(newSymbol))
					instrCombobox.Items.Add(newSymbol);
				instrCombobox.SelectedItem = newSymbol;
				instrChanging = false;
			
				Open_Positions();
				UpdateDelayedPrices(newSymbol);
			}
		}

		/// <summary>
		/// Precision and increment are set before the values. Sell starts at the last bid and buy
		/// at the last ask, and both are zero when there is no quote.
		/// </summary>
		private void UpdateDelayedPrices(string instr)
		{
			Account account = GetAccount();
			int pricePrecision = account.DataCache.getPricePrecision(instr);
			decimal priceIncr = (decimal)account.DataCache.getPriceIncrement(instr);
			
			delayedOrderPanel.PriceDecimalPlaces = pricePrecision;
			delayedOrderPanel.PriceIncrement = priceIncr;
			IInstrument lInstr = account.DataCache.getInstrumentByName(instr);

			if (lInstr != null && lInstr.LastQuote != null)
			{
				delayedOrderPanel.SellPriceValue = (decimal)lInstr.LastQuote.Bid;
				delayedOrderPanel.BuyPriceValue = (decimal)lInstr.LastQuote.Ask;
			}
			else
			{
				delayedOrderPanel.SellPriceValue = 0.0M;
				delayedOrderPanel.BuyPriceValue = 0.0M;
			}
		}

		/// <summary>
		/// Reacts only to user selections; programmatic changes set instrChanging first.
		/// </summary>
		private void instrCombobox_SelectedIndexChanged(object sender, EventArgs e)
		{
			if( !instrChanging )
			{
				this.changeSymbol((string)instrCombobox.SelectedItem, true);
			}
		}
		#endregion

		#region IFXBoardPanel Members
		/// <summary>
		/// These IFXBoardPanel colours and settings return fixed values, and each setter discards
		/// what it is given.
		/// </summary>
		public Color pipColor
		{
			get{ return Color.Empty; }
			set {}
		}
		public Color cellColor
		{
			get{ return this.BackColor; }
			set {}
		}
		public Color instrColor
		{
			get{ return Color.Blue; }
			set {}
		}
		public Color handleColor
		{
			get{ return Color.Blue; }
			set {}
		}
		public Color subpipColor
		{
			get{ return Color.Blue; }
			set {}
		}
		public Color wideColor
		{
			get{ return Color.Empty; }
			set {}
		}
		public Color narrowColor
		{
			get{ return Color.Empty; }
			set {}
		}
		public Color mediumColor
		{
			get{ return Color.Black; }
			set {}
		}
		public Color colorDown
		{
			get{ return Color.Red; }
			set {}
		}
		public Color colorUp
		{
			get{ return Color.LimeGreen; }
			set {}
		}
		public Color cellBackColor
		{
			get{ return this.BackColor; }
			set {}
		}
		public bool spreadVisible
		{
			get{ return false; }
			set {}
		}
		public int narrowPips
		{
			get{ return 0; }
			set {}
		}
		public int mediumPips
		{
			get{ return 0; }
			set {}
		}
		#endregion

		#region Order execution
		private delegate void OrderRefreshDelegate();
		/// <summary>
		/// Executor callback that re-queues itself onto the UI thread, then re-enables the controls
		/// and passes the response to Utils.ProcessResponceCallback.
		/// </summary>
		private void PlaceOrder_LockControls( string streamBuffer )
		{
			if (InvokeRequired)
			{
				OrderStreamCallback funcCallback = new OrderStreamCallback( this.PlaceOrder_LockControls );
				BeginInvoke( funcCallback, new object[] { streamBuffer } );
			}
			else
			{
				BlockControl(true);
				Utils.ProcessResponceCallback( streamBuffer );
			}
		}

		/// <summary>
		/// Builds the close request from the selected account and instrument. The direction is buy
		/// for a positive amount and sell otherwise, zero included. Controls are disabled before
		/// sending. If the executor returns true, they stay disabled until PlaceOrder_LockControls
		/// runs; if it returns false, "Disconnected!" is shown and they are re-enabled.
		/// </summary>
		private void closePositionPanel_ClosePosition(object sender, int amount, string positionId, double price,long manualDate)
		{
			System.Collections.Hashtable order = new System.Collections.Hashtable();
			string accountId = (string)clientCombobox.SelectedItem;
			string symbol = (string)instrCombobox.SelectedItem;
			order["symbol"] = symbol;
			order["lQuantity"] = (double)amount;
			order["manualDate"]= manualDate;

			// Ids starting with "ALL" close all positions with a null symbol. An id that is
			// exactly "<by_symbol>" gets the current symbol appended and then the marker removed,
			// so with symbol EURUSD the symbol passed is "EURUSD".
			if( positionId.StartsWith("ALL") || positionId.StartsWith("<by_symbol>"))
			{
				Account account = BaseApplication.App.MultiDataCache.GetAccountById( accountId );
				BlockControl(false);
				if ( positionId=="<by_symbol>")
				{
					positionId += this.getSymbol();
				}
				if(account.DataCache.OrderExecutor.CloseAllPositions( account, positionId.StartsWith("<by_symbol>") ? positionId.Replace("<by_symbol>", ""):null, amount > 0 ? Const.VALUE_BUY : Const.VALUE_SELL, new OrderStreamCallback( this.PlaceOrder_LockControls ) ) )
					return;
				System.Windows.Forms.MessageBox.Show("Disconnected!");
				BlockControl( true );
				return;
			}

			// An id without '#' is treated as an account id, with position "0". A '#' id names a
			// position: "#57" becomes "57", and the account comes from the client combo.
			if( !positionId.StartsWith("#") ) 
			{
				order["posId"] = "0";
				order["account"] =  BaseApplication.App.MultiDataCache.GetAccountById(positionId);
			}
			else 
			{
				order["posId"] = positionId.Replace("#","");
				order["account"]= BaseApplication.App.MultiDataCache.GetAccountById( accountId);
			}

			if (amount > 0) 
				order["lBuySell"] = Const.VALUE_BUY;
			else
				order["lBuySell"] = Const.VALUE_SELL;

			order["timeOut"] = 50000;
			order["price"] = price;
			BlockControl(false);
			if( ((Account)order["account"]).DataCache.OrderExecutor.ClosePosition( order, new OrderStreamCallback( this.PlaceOrder_LockControls ) ) )
				return;

			System.Windows.Forms.MessageBox.Show("Disconnected!");
			BlockControl( true );
		}

		private void aOrderEntryBase_BlockControl(bool accessEnable)
		{
			this.BlockControl(accessEnable);
		}
		#endregion

		#region Order submission

		/// <summary>
		/// Copies the cell's Hashtable into the shared OrderEntryBase using direct casts, so a
		/// missing key or wrong type throws. The account is the combo text, which may be a group
		/// name. Enabling and disabling is then driven by OrderEntryBase's BlockControl event.
		/// </summary>
		private void OpenPosPlacePanel_LockControls( InformerCellBase sender, System.Collections.Hashtable properties )
		{
			aOrderEntryBase.Symbol = (string) properties["bstrSymbol"];
			aOrderEntryBase.Operation = (int) properties["lBuySell"];
			aOrderEntryBase.OrderType = (int) properties["lOrdType"];
			aOrderEntryBase.Amount = (double) properties["lVolume"];
			aOrderEntryBase.Price = (double) properties["dPrice"];
			aOrderEntryBase.Route = "DEFAULT";
			aOrderEntryBase.Account = clientCombobox.SelectedItem.ToString();
			aOrderEntryBase.PrepareData( null, FApp.Settings );
			aOrderEntryBase.SubmitOrder();
		}

		/// <summary>
		/// The symbol comes from this panel and the amount from the order cell, so opening and
		/// delayed orders share one amount field. Duration and bound order come from the delayed
		/// panel.
		/// </summary>
		private void delayedOrderPanel_PlaceOrder(object sender, System.Collections.Hashtable properties)
		{
			aOrderEntryBase.Symbol = getSymbol();
			aOrderEntryBase.Operation = (int)properties["operation"];
			aOrderEntryBase.OrderType = (int)properties["orderType"];
			aOrderEntryBase.Amount = (double)openPosPlacePanel_1.Amount;
			aOrderEntryBase.Price = (double)properties["price"];
			aOrderEntryBase.Route = "DEFAULT";
			aOrderEntryBase.Account = clientCombobox.SelectedItem.ToString();
			aOrderEntryBase.Duration = (int)properties["duration"]; 
			aOrderEntryBase.BoundOrder =(string)properties["boundOrder"]; 
			aOrderEntryBase.PrepareData( null, FApp.Settings );
			aOrderEntryBase.SubmitOrder();
		}

		private void closePositionPanel_OnManualCheckBoxChecked(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Below a width of 416, aligns the close panel to the right with a 15-pixel margin, but
		/// only when the new Left would exceed 2. For example, width 400 and panel width 300 give
		/// Left 85.
		/// </summary>
		private void GARRIVIKOrderCompositPanel_Resize(object sender, System.EventArgs e)
		{
			if( this.Width < 416 )
			{
				int i = this.Width - (closePositionPanel.Width + 15);
				if( i > 2 )
					closePositionPanel.Left = i;
			}
		}

		/// <summary>
		/// Refreshes positions and tells the cell the new account, unless popMode is set.
		/// </summary>
		private void clientCombobox_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (!popMode)
			{
				Open_Positions();
				openPosPlacePanel_1.FExternalAccount = (string)clientCombobox.SelectedItem;
			}
		}

		#endregion
	}
}
