/*
 * Hosts a chart control inside a dockable linking panel and keeps it in step with the trading
 * caches: the constructor builds the position and order context menus, creates the chart wrapper,
 * wires its callbacks to handlers here and subscribes to the MultiDataCache add/remove events.
 * Those cache handlers move to the UI thread and forward each order, position, SL or TP to
 * chartWrapper, while MultiDataCache_AfterLoad redraws all trades for the chart's symbol, filtered
 * through chartAccountList, which changeAccount and setLinked maintain. Menu click handlers
 * resolve the order or position from the ID kept in the menu's Tag and pass it to the trading
 * screens. destroy reverses the subscriptions and disposes the wrapper; afterwards chartWrapper is
 * null and most members that use it would throw.
 */
namespace com.bravoro.zendetro.controls.panels
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Drawing;
	using System.IO;
	using System.Threading;
	using System.Windows.Forms;
	using System.Xml;
	using com.bravoro.zendetro.cache;
	using com.bravoro.zendetro.cash;
	using com.bravoro.zendetro.cash.indicators;
	using com.bravoro.zendetro.chart;
	using com.bravoro.zendetro.commons.connection;
	using com.bravoro.zendetro.controls.screen;
	using com.bravoro.zendetro.controls.table.setupscreen;
	using com.bravoro.zendetro.gui;
	using com.bravoro.zendetro.gui.element;
	using com.bravoro.zendetro.gui.panel;
	using com.bravoro.zendetro.gui.screen;
	using com.bravoro.zendetro.message;
	using com.bravoro.zendetro.util;
	using com.bravoro.zendetro.xmlmessage;
	using PTLRuntime;
	
	public partial class ChartPanel : LinkingCompositPanel, IPanelContext , IChartPanel
	{
		/// <summary>
		/// Created on the first OpenOrder call and reused afterwards, so values set for one order
		/// stay on it until the next call overwrites them.
		/// </summary>
		OrderEntryBase pMainForm = null;
		/// <summary>
		/// Assigned a ChartWrapper in the constructor and cleared by destroy; many members cast it
		/// back to ChartWrapper, so assigning any other IChartProvider implementation would make
		/// those casts throw InvalidCastException.
		/// </summary>
		protected IChartProvider chartWrapper;
		
		/// <summary>
		/// The menu fields sit behind the public properties below; for positionMenu and ordersMenu
		/// this class only reads Tag, treating it as the ID of the position or order the menu was
		/// opened for.
		/// </summary>
		private ContextMenuStrip _positionMenu;
		
		private ContextMenuStrip _ordersMenu;
		
		/// <summary>
		/// slMenu and tpMenu are not built in the constructor; destroy clears them only if
		/// something has assigned them through their properties.
		/// </summary>
		private ContextMenuStrip _slMenu;

		private ContextMenuStrip _tpMenu;

		private ContextMenuStrip _alertsMenu;

		private ContextMenuStrip _eventsMenu;

		private ContextMenuStrip _newsMenu;

		/// <summary>
		/// The table control taken from pnlQuotes; pnlQuotes_ControlChanged adds it to this panel's
		/// Controls and swaps it whenever the quotes panel replaces its own control.
		/// </summary>
		private SelectedTableNew list2;

	    /// <summary>
	    /// Reads straight from the global cache, so the IDs cover every symbol and account, not
	    /// only what this chart shows or what chartAccountList allows.
	    /// </summary>
	    public string[] GetOrdersID(bool pos)
	    {
	        return pos ? BaseApplication.App.MultiDataCache.PositionsNumbers : BaseApplication.App.MultiDataCache.ActiveOrdersNumbers;
	    }
	
	    /// <summary>
	    /// Unknown IDs are ignored; positions close through ClosePositionSilent, and orders are
	    /// cancelled through their own data cache's executor with a null callback, so no response
	    /// reaches this panel.
	    /// </summary>
	    public void CancelOrder(bool isPos, string orderId)
	    {
	        if (isPos)
	        {
                Position pos = FApp.MultiDataCache.getPositionById(orderId);
                if(pos != null)
                    PositionsPanel.ClosePositionSilent(pos);
	        }
		else
	        {
                Order ord = FApp.MultiDataCache.getOrderById(orderId);
                if (ord != null)
                    ord.DataCache.OrderExecutor.CancelOrder(ord.OrderNumber, ord.Symbol, (com.bravoro.zendetro.commons.connection.OrderStreamCallback)null);
	        }
	    }
		
		/// <summary>
		/// The eventLog argument is not read; the text always appears as a single "Message" row in
		/// a confirmation screen stamped with the current time.
		/// </summary>
		public void ShowMessage(string header, string text, bool eventLog)
		{
			ConfirmationScreen.Show(header, DateTime.Now, new[] { new[] { "Message", text } }, BaseApplication.App.Settings, BaseApplication.App.MultiDataCache.DCache, false);
		}
		
		/// <summary>
		/// Empty body, so calls through this member have no effect.
		/// </summary>
		public void EditOrderParams(Hashtable par)
		{
		}
		
		/// <summary>
		/// Wraps the text in a one-row, one-cell report named "Alert: " and hands it to
		/// MultiDataCache.newMessage with a null first argument.
		/// </summary>
		protected void SendMessageToEventLog(string text)
		{
			ReportMessage message = new ReportMessage();
			message.Name = "Alert: ";
			message.Time = DateTime.Now;
			message.isSearched = 0;
			message.Data = new String[][] { (new String[] { text }) };
			BaseApplication.App.MultiDataCache.newMessage(null, message);
		}
		
		/// <summary>
		/// Submits an order from a table keyed by the names read below; every outcome, including
		/// the early exit and any failure, is written to the event log instead of being returned.
		/// </summary>
		public void OpenOrder(Hashtable paramTable)
		{
			if(this.pMainForm == null)
			{
				this.pMainForm = new OrderEntryBase(BaseApplication.App.MultiDataCache,BaseApplication.App.Settings);
				this.pMainForm.showConfirmation = false;
			}
			// The start entry is logged before the null check, so a null table leaves two log
			// entries and no order.
			SendMessageToEventLog("Place order...");
			
			if(paramTable == null)
			{
				SendMessageToEventLog("Theren't order params. Order placing canceled!");
				return;
			}
			// Values are unboxed with exact casts: a boxed int under lVolume or dPrice, or a
			// missing int or double key, throws and lands in the catch; a missing string key just
			// sets null.
			try
			{
				this.pMainForm.Operation = (int)paramTable["lBuySell"];
				this.pMainForm.Amount = (double)paramTable["lVolume"];
				this.pMainForm.Symbol = (String)paramTable["bstrSymbol"];
				this.pMainForm.OrderType = (int) paramTable["lOrdType"];
				this.pMainForm.Duration = (int)paramTable["lTif" ];
				this.pMainForm.Price = (double)paramTable["dPrice"];
				this.pMainForm.Route = (String)paramTable["bstrMarket"];
				this.pMainForm.Account = (String)paramTable["pAcc"];
				this.pMainForm.BoundOrder = (String)paramTable["bstrBoundTo"];
				// PrepareData must run after the fields are set and before SubmitOrder, which
				// places the order with the values copied in above.
				pMainForm.PrepareData(null, BaseApplication.App.Settings);
				this.pMainForm.SubmitOrder();
			}
			catch(Exception)
			{
				SendMessageToEventLog("Error occured during placing order. Order is not placed!");
			}
		}
		
		/// <summary>
		/// The add and remove methods forward to chartWrapper unchanged; the cache event handlers
		/// pass refresh as true, while MultiDataCache_AfterLoad passes false and refreshes once at
		/// the end.
		/// </summary>
		public void addPosition(Position position, bool refresh)
		{
			this.chartWrapper.addPosition(position, refresh);
		}
		
		public void addOrder(Order order, bool refresh)
		{
			this.chartWrapper.addOrder(order, refresh);
		}
		
		/// <summary>
		/// Receives the parent order or position rather than the SL order itself, as
		/// MultiDataCache_AfterLoad shows by passing the position whose SLOrder is set.
		/// </summary>
		public void addSLOrder(Order order, bool refresh)
		{
			this.chartWrapper.addSLOrder(order, refresh);
		}
		
		public void addTPOrder(Order order, bool refresh)
		{
			this.chartWrapper.addTPOrder(order, refresh);
		}

		public void addAlert(object alert, bool refresh)
		{
			this.chartWrapper.addAlert(alert, refresh);
		}
		
		public void addEvent(object report, bool refresh)
		{
			this.chartWrapper.addEvent(report, refresh);
		}

		public void addNews(object news, bool refresh)
		{
			this.chartWrapper.addNews(news, refresh);
		}
		
		public void removeSLOrder(Order order, bool refresh)
		{
			this.chartWrapper.removeSLOrder(order, refresh);
		}
		
		public void removeTPOrder(Order order, bool refresh)
		{
			this.chartWrapper.removeTPOrder(order, refresh);
		}
		
		public void removeOrder(Order order, bool refresh)
		{
			this.chartWrapper.removeOrder(order, refresh);
		}
		
		/// <summary>
		/// The parameter named order carries a Position, passed through as is.
		/// </summary>
		public void removePosition(Position order, bool refresh)
		{
			this.chartWrapper.removePosition(order, refresh);
		}

		/// <summary>
		/// Empty body, like addEventToAll and removeAlertFromAll below.
		/// </summary>
		public static void addAlertToAll(object alert)
		{
		}
		
		/// <summary>
		/// Does nothing until Utils.started is set; then every ChartPanel in the active workspace
		/// gets the item with refresh true, whatever symbol it shows.
		/// </summary>
		public static void addNewsToAll(News news)
		{
			if (Utils.started)
			{
				foreach (ApplicationPanelNew inform in NetTrader.getInstance().ActiveWorkSpace.Panels)
				{
					if (inform is ChartPanel)
					{
						(inform as ChartPanel).addNews(news, true);
					}
    			}		
			}
		}
		
		public static void addEventToAll(object report)
		{
		}
				
		public static void removeAlertFromAll(object al)
		{
		}
		
		/// <summary>
		/// Key that the inherited template code uses for this panel kind.
		/// </summary>
		protected override string shemPanelName
		{
			get{return "chart";}
		}
		
		/// <summary>
		/// Overridden with an empty body, so the inherited filter action does nothing on a chart.
		/// </summary>
		public override void clickFilter(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Needs TradePanel.TradePanelInstance to be set; the extra false is passed as the fifth
		/// argument.
		/// </summary>
		public bool editProperties(ArrayList Properties, ICaller caller, string name, bool allowDefaults)
		{
			return TradePanel.TradePanelInstance.editProperties(Properties, caller, name, allowDefaults,false);
		}

        public void editChartProperties(ArrayList Properties, ICaller caller, string name)
        {
            TradePanel.TradePanelInstance.editChartProperties(Properties, caller, name);
        }

		/// <summary>
		/// Matches with GetType() == type, so subclasses of PTLIndicator or Strategy are left out;
		/// the returned list is new on each call and empty when chartWrapper is null.
		/// </summary>
		private ArrayList getFilteredItems(Type type)
		{
			ArrayList k = new ArrayList();
			if (this.chartWrapper == null)
			{
				return k;
			}
			ArrayList indicators = this.chartWrapper.Indicators;
			for (int i = 0; i < indicators.Count; i++)
			{
				if (indicators[i].GetType() == type)
				{
					k.Add(indicators[i]);
				}
			}
			return k;
		}
		
		/// <summary>
		/// Rebuilt on every read, so a loop that reads Count each pass, as in destroy, filters the
		/// wrapper's list again each time.
		/// </summary>
		public ArrayList Indicators
		{
			get{ return getFilteredItems(typeof(PTLIndicator));}
		}
		
		public ArrayList Strategies
		{
			get{ return getFilteredItems(typeof(Strategy));}
		}
		
		public SessionSettings SessionSettings
		{
			get{return FApp.Settings;}
		}

		/// <summary>
		/// Redraws trades from the given data cache through the same path as a cache load.
		/// </summary>
		public override void populate(BaseDataCache dataCache)
		{
			MultiDataCache_AfterLoad(dataCache);
		}
		
		/// <summary>
		/// Unlike the overload above, this only checks that the symbol is still available and falls
		/// back to the first default instrument without notifying linked panels; no trades are
		/// redrawn.
		/// </summary>
		public override void populate()
		{
			if(!Utils.LoadCache)
			{
				return;
			}

			string symbol = getSymbol();
			if( symbol == null )
			{
				return;
			}

			if( ! FApp.MultiDataCache.CheckInstrumentAvailable(symbol) )
			{
				IInstrument inst = FApp.MultiDataCache.FirstDefaultInstrument;
				if( inst != null )
				{
					changeSymbol(inst.Name, false );
				}
			}
		}
		
		public void addText(long time, double price, String text)
		{
			this.chartWrapper.addText(time, price, text);
		}
		
		public int getTicType()
		{
			return this.chartWrapper.getTicType();
		}
		
		public int Amount
		{
			get{ return this.chartWrapper.Amount;}
		}
		
		/// <summary>
		/// Compares by reference to skip itself, then moves the cursor of every other ChartPanel in
		/// the active workspace to the same time.
		/// </summary>
		public void synchCursor(long time)
		{
			foreach (ApplicationPanelNew inform in NetTrader.getInstance().ActiveWorkSpace.Panels)
			{
				if((inform is ChartPanel) && (inform != this))
				{
					(inform as ChartPanel).setCursor(time);
				}
			}
		}
		
		public void setCursor(long time)
		{
			this.chartWrapper.setCursor(time);
		}
		
		/// <summary>
		/// These wrappers call the two-argument overloads inherited from LinkingCompositPanel with
		/// null sender and event arguments.
		/// </summary>
		public void saveshem()
		{
			(this as LinkingCompositPanel).saveshem(null, null);
		}
		
		public void loadshem()
		{
			(this as LinkingCompositPanel).loadshem(null, null);
		}
		
		public void saveshemdef()
		{
			(this as LinkingCompositPanel).saveshemdef(null, null);
		}
		
		public void loadshemdef()
		{
			(this as LinkingCompositPanel).loadshemdef(null, null);
		}
				
		public void saveHistoryOnClose(string dirName, string type)
		{
			this.chartWrapper.saveHistoryOnClose(dirName, type);
		}
		
		/// <summary>
		/// newType is a resource key, translated through Resources.getResource before it reaches
		/// the wrapper, so callers pass keys rather than display text.
		/// </summary>
		public void changeChartType(string newType)
		{
			this.chartWrapper.changeChartType(Resources.getResource(newType));
		}
		
		/// <summary>
		/// Setting Period is the only step; the wrapper decides what that triggers.
		/// </summary>
		public void changeTicType(int newType)
		{
			this.chartWrapper.Period = newType;
		}
		
		public void addLinesTool(string toolName)
		{
			this.chartWrapper.addLinesTool(toolName);
		}
		
		public void editIndicator(String toolName)
		{
			this.chartWrapper.editIndicator(toolName);
		}
		
		public void applyChartAction(string toolName)
		{
			this.chartWrapper.applyChartAction(toolName);
		}
		
		/// <summary>
		/// Unboxes the wrapper's result, so it throws if loaded() returns anything but a boxed
		/// bool.
		/// </summary>
		public bool loaded
		{
			get{ return (bool) chartWrapper.loaded();}
		}
		
		/// <summary>
		/// Empty body; the loaded state comes only from the wrapper.
		/// </summary>
		public void setNotLoaded()
		{
		}
		
		public void ZoomAll()
		{
			this.chartWrapper.ZoomAll();
		}
		
		public void setPropertiesToAllWindows(ArrayList prop)
		{
			this.chartWrapper.setPropertiesToAllWindows(prop);
		}
		
		public ContextMenuStrip positionMenu
		{
		    get { return this._positionMenu;  }
		    set { this._positionMenu = value; }
		}
		
		public ContextMenuStrip ordersMenu
		{
		    get { return this._ordersMenu;  }
		    set { this._ordersMenu = value; }
		}
		
		public ContextMenuStrip slMenu
		{
		    get { return this._slMenu;  }
		    set { this._slMenu = value; }
		}
		
		public ContextMenuStrip tpMenu
		{
		    get { return this._tpMenu;  }
		    set { this._tpMenu = value; }
		}
		
		public ContextMenuStrip alertsMenu
		{
		    get { return this._alertsMenu;  }
		    set { this._alertsMenu = value; }
		}
		
		public ContextMenuStrip eventsMenu
		{
		    get { return this._eventsMenu;  }
		    set { this._eventsMenu = value; }
		}
		
		public ContextMenuStrip newsMenu
		{
		    get { return this._newsMenu;  }
		    set { this._newsMenu = value; }
		}

		/// <summary>
		/// The wrapper supplies the control to capture; both flags passed to CaptureMaker.Control
		/// are false.
		/// </summary>
		public override Bitmap MakeScreenShot()
		{
			return CaptureMaker.Control(chartWrapper.MakeScreenShot(), false, false);
		}

	    /// <summary>
	    /// Runs each time the menu opens; items are found by the Tag key given in the constructor,
	    /// and GetMenuCommandById results are null-checked because an item may be missing.
	    /// </summary>
	    private void positionMenu_Opening(Object sender, System.ComponentModel.CancelEventArgs e)
	    {
	        ToolStripMenuItem closeMenu = GetMenuCommandById(positionMenu.Items, "pos.popup.close");
	        ToolStripMenuItem closePartMenu = GetMenuCommandById(positionMenu.Items, "pos.popup.closepart");
	        ToolStripMenuItem modifyMenu = GetMenuCommandById(positionMenu.Items, "pos.popup.modify");
	        ToolStripMenuItem rollbackMenu = GetMenuCommandById(positionMenu.Items, "pos.popup.rollback");
	        ToolStripMenuItem slSetMenu = GetMenuCommandById(positionMenu.Items, "order.popup.set_sl");
	        ToolStripMenuItem slRemMenu = GetMenuCommandById(positionMenu.Items, "order.popup.remove_sl");
	        ToolStripMenuItem tpSetMenu = GetMenuCommandById(positionMenu.Items, "order.popup.set_tp");
	        ToolStripMenuItem tpRemMenu = GetMenuCommandById(positionMenu.Items, "order.popup.remove_tp");
	        Position position = null;
	        
	        if(positionMenu.Tag != null)
	        	position = BaseApplication.App.MultiDataCache.getPositionById(positionMenu.Tag.ToString());

	        // Visibility here follows the rule set of the position's own data cache, replacing the
	        // global check the constructor used when it built the items.
	        if (position != null)
	        {
	            if (modifyMenu != null)
	            {
	                modifyMenu.Visible = position.DataCache.RuleSet.isAllowed("FUNCTION_POSITIONSADMIN", null);
	                modifyMenu.Enabled = true;
	            }

	            if (rollbackMenu != null)
	            {
	                rollbackMenu.Visible = position.DataCache.RuleSet.isAllowed("FUNCTION_POSITIONSADMIN", null);
	                rollbackMenu.Enabled = true;
	            }
	            if (slSetMenu != null) slSetMenu.Enabled = true;
	            if (tpSetMenu != null) tpSetMenu.Enabled = true;

	            // close menu
	            if (closeMenu != null)
	            {
	                // Example: a position numbered 501 on account A1 reads as the localized
	                // "Close" followed by "501 in account A1"; the item is enabled only when
	                // IsClosable is true.
	                closeMenu.Text = Resources.getResource("Close") + " "+position.OrderNumber+" in account "+position.Account;
	                closeMenu.Enabled = position.IsClosable;
	            }

	            // The partial-close item is hidden whenever a position resolves, overriding the
	            // FUNCTION_PARTIAL_CLOSE setting; although indented under this if, the SL and TP
	            // remove checks that follow run for every resolved position, enabling them only
	            // when that order exists.
	            if (closePartMenu != null)
	                closePartMenu.Visible = false;

	                // sl	
	                if (slRemMenu != null)
	                    slRemMenu.Enabled = (position.SLOrder != null);

	                // tp	
	                if (tpRemMenu != null)
	                    tpRemMenu.Enabled = (position.TPOrder != null);
	        }
	        else
	        {
	            // With no position every item is disabled, but visibility and text stay as they
	            // were, so the close text keeps whatever an earlier opening set.
	            if (closeMenu != null) closeMenu.Enabled = false;
	            if (closePartMenu != null) closePartMenu.Enabled = false;
	            if (modifyMenu != null) modifyMenu.Enabled = false;
	            if (rollbackMenu != null) rollbackMenu.Enabled = false;
	            if (slSetMenu != null) slSetMenu.Enabled = false;
	            if (slRemMenu != null) slRemMenu.Enabled = false;
	            if (tpSetMenu != null) tpSetMenu.Enabled = false;
	            if (tpRemMenu != null) tpRemMenu.Enabled = false;
	        }
	    }

	    /// <summary>
	    /// ClosePosition is given null as its second argument, unlike the silent close used by
	    /// CancelOrder.
	    /// </summary>
	    public void pos_close_click(Object event_sender, System.EventArgs e)
	    {
	        Position position = null;
	        if (positionMenu.Tag != null)
	        	position = BaseApplication.App.MultiDataCache.getPositionById(positionMenu.Tag.ToString());
	
	        if (position != null)
	            PositionsPanel.ClosePosition(position, null);
	    }

	    /// <summary>
	    /// Setting SL and setting TP both open the same modify screen for the position; the screen
	    /// handles both prices.
	    /// </summary>
	    private void pos_sl_set_click(Object sender, System.EventArgs e)
	    {
	        Position position = null;
	        if (positionMenu.Tag != null)
	        	position = BaseApplication.App.MultiDataCache.getPositionById(positionMenu.Tag.ToString());
	
	        if (position != null)
	            ModifyOrderScreen.ShowModifyScreen(position);
	    }

	    private void pos_tp_set_click(Object sender, System.EventArgs e)
	    {
	        Position position = null;
	        if (positionMenu.Tag != null)
	        	position = BaseApplication.App.MultiDataCache.getPositionById(positionMenu.Tag.ToString());
	
	        if (position != null)
	            ModifyOrderScreen.ShowModifyScreen(position);
	    }

	    /// <summary>
	    /// Differs from pos_tp_rem_click only in the numeric code passed to DelSLTPPrice.
	    /// </summary>
	    private void pos_sl_rem_click(Object sender, System.EventArgs e)
	    {
	        Position position = null;
	        if (positionMenu.Tag != null)
	        	position = BaseApplication.App.MultiDataCache.getPositionById(positionMenu.Tag.ToString());
	
	        if (position != null)
	            ModifyOrderScreen.DelSLTPPrice(position, 2);
	    }

	    private void pos_tp_rem_click(Object sender, System.EventArgs e)
	    {
	        Position position = null;
	        if (positionMenu.Tag != null)
	        	position = BaseApplication.App.MultiDataCache.getPositionById(positionMenu.Tag.ToString());
	
	        if (position != null)
	            ModifyOrderScreen.DelSLTPPrice(position, 3);
	    }

	    /// <summary>
	    /// The TradeOperationScr instance is not kept, so anything it shows is driven by its
	    /// constructor.
	    /// </summary>
	    private void pos_roll_click(Object sender, System.EventArgs e)
	    {
	        Position position = null;
	        if (positionMenu.Tag != null)
	        	position = BaseApplication.App.MultiDataCache.getPositionById(positionMenu.Tag.ToString());
	
	        if (position != null)
	        	new TradeOperationScr(true, position, true, position.DataCache);
	    }
	
	    /// <summary>
	    /// FApp.Settings is passed so the partial close can use the session settings.
	    /// </summary>
	    public void pos_close_part_click(Object event_sender, System.EventArgs e)
	    {
	        Position position = null;
	        if (positionMenu.Tag != null)
	        	position = BaseApplication.App.MultiDataCache.getPositionById(positionMenu.Tag.ToString());
	
	        if (position != null)
	            PositionsPanel.closePartPosition(position, FApp.Settings);
	    }
	
	    /// <summary>
	    /// The tagged position supplies only its data cache, account and instrument name;
	    /// ClosePosScr decides which positions those select.
	    /// </summary>
	    public void closeAllPositions(Object event_sender, System.EventArgs e)
	    {
	        Position position = null;
	        if (positionMenu.Tag != null)
	        	position = FApp.MultiDataCache.getPositionById(positionMenu.Tag.ToString());
	
	        if (position != null)
	            ClosePosScr.ShowForm(position.DataCache, position.Account, position.Instrument.Name, false);
	    }

	    private void pos_modify_click(Object sender, System.EventArgs e)
	    {
	        Position position = null;
	        if (positionMenu.Tag != null)
	        	position = BaseApplication.App.MultiDataCache.getPositionById(positionMenu.Tag.ToString());
	
	        if (position != null)
	            PositionsPanel.modifyPosition(position);
	
	    }

	    /// <summary>
	    /// Visibility of the SL/TP items and the commit item comes from the order's own data cache
	    /// rule set; enabling depends on the order's state.
	    /// </summary>
	    private void ordersMenu_Opening(Object sender, System.ComponentModel.CancelEventArgs e)
	    {
	        ToolStripMenuItem modifyMenu = GetMenuCommandById(ordersMenu.Items, "order.popup.modify");
	        ToolStripMenuItem cancelOrderMenu = GetMenuCommandById(ordersMenu.Items, "Cancel order");
	        ToolStripMenuItem cancelOrderBySymbolMenu = GetMenuCommandById(ordersMenu.Items, "Cancel all by symbol");
	        ToolStripMenuItem cancelOrderByAccountMenu = GetMenuCommandById(ordersMenu.Items, "Cancel all for Acount");
	        ToolStripMenuItem commitMenu = GetMenuCommandById(ordersMenu.Items, "order.popup.commit");
	        ToolStripMenuItem setSlTpMenu = GetMenuCommandById(ordersMenu.Items, "order.popup.show_sl_tp");
	        ToolStripMenuItem slSetMenu = GetMenuCommandById(ordersMenu.Items, "order.popup.set_sl");
	        ToolStripMenuItem slRemMenu = GetMenuCommandById(ordersMenu.Items, "order.popup.remove_sl");
	        ToolStripMenuItem tpSetMenu = GetMenuCommandById(ordersMenu.Items, "order.popup.set_tp");
	        ToolStripMenuItem tpRemMenu = GetMenuCommandById(ordersMenu.Items, "order.popup.remove_tp");
	        
	        Order order = null;
	        if(ordersMenu.Tag != null)
	        	order = BaseApplication.App.MultiDataCache.getOrderById(ordersMenu.Tag.ToString());

	        if (order != null)
	        {
	            if (slSetMenu != null)
	                slSetMenu.Visible = order.DataCache.RuleSet.isAllowed("FUNCTION_SLTP", null);

	            if (tpSetMenu != null)
	                tpSetMenu.Visible = order.DataCache.RuleSet.isAllowed("FUNCTION_SLTP", null);

	            if (slRemMenu != null)
	                slRemMenu.Visible = order.DataCache.RuleSet.isAllowed("FUNCTION_SLTP", null);

	            if (tpRemMenu != null)
	                tpRemMenu.Visible = order.DataCache.RuleSet.isAllowed("FUNCTION_SLTP", null);

	            // SL/TP orders stay modifiable even when not replaceable, because ord_modify_click
	            // sends them to their parent's modify screen instead.
	            if (modifyMenu != null)
	                modifyMenu.Enabled = order.Replaceable || order.DataCache.IsSLTP(order);

	            if (commitMenu != null)
	                commitMenu.Visible = order.DataCache.RuleSet.isAllowed("FUNCTION_POSITIONSADMIN", null) && !order.DataCache.IsSLTP(order);

	            // Example: order 12345 on EURUSD for account A1 gives the three cancel captions
	            // with [12345], [EURUSD] and [A1] appended to the localized text.
	            if (cancelOrderMenu != null)
	            {
	                cancelOrderMenu.Text = Resources.getResource("Cancel order") + " [" + order.OrderNumber + "]";
	                cancelOrderMenu.Enabled = true;
	            }

	            if (cancelOrderBySymbolMenu != null)
	            {
	                cancelOrderBySymbolMenu.Text = Resources.getResource("Cancel all by symbol") + " [" + order.Instrument.Name + "]";
	                cancelOrderBySymbolMenu.Enabled = !order.DataCache.IsSLTP(order);
	            }
	            
	            if (cancelOrderByAccountMenu != null)
	            {
	                cancelOrderByAccountMenu.Text = Resources.getResource("Cancel all for Acount") + " [" + order.Account + "]";
	                cancelOrderByAccountMenu.Enabled = !order.DataCache.IsSLTP(order);
	            }

	            // SL and TP cannot be set on an order that is itself an SL/TP order; remove is
	            // enabled only when the order already has that child.
	            if (slSetMenu != null)
	                slSetMenu.Enabled = !order.DataCache.IsSLTP(order);

	            if (slRemMenu != null)
	                slRemMenu.Enabled = (order.SLOrder != null);

	            if (tpSetMenu != null)
	                tpSetMenu.Enabled = !order.DataCache.IsSLTP(order);

	            if (tpRemMenu != null)
	                tpRemMenu.Enabled = (order.TPOrder != null);
	        }
	        else
	        {
	            // Without an order, the cancel items stay enabled with their plain captions; their
	            // click handlers do nothing when the Tag does not resolve.
	            if (modifyMenu != null)
	                modifyMenu.Enabled = false;

	            if (cancelOrderMenu != null)
	            {
	                cancelOrderMenu.Text = Resources.getResource("Cancel order");
	                cancelOrderMenu.Enabled = true;
	            }
	            
	            if (cancelOrderByAccountMenu != null)
	            {
	                cancelOrderByAccountMenu.Text = Resources.getResource("Cancel all for Acount");
	                cancelOrderByAccountMenu.Enabled = true;
	            }
	            
	            if (cancelOrderBySymbolMenu != null)
	            {
	                cancelOrderBySymbolMenu.Text = Resources.getResource("Cancel all by symbol");
	                cancelOrderBySymbolMenu.Enabled = true;
	            }

	            if (slSetMenu != null)
	                slSetMenu.Enabled = false;

	            if (slRemMenu != null)
	                slRemMenu.Enabled = false;

	            if (tpSetMenu != null)
	                tpSetMenu.Enabled = false;

	            if (tpRemMenu != null)
	                tpRemMenu.Enabled = false;
	        }
	    }

	    /// <summary>
	    /// Cancelling is handed to OrdersPanel, which applies its own confirmation rules.
	    /// </summary>
	    public void ord_rem_click(Object event_sender, System.EventArgs e)
	    {
	        Order order = null;
	        if (ordersMenu.Tag != null)
	        	order = BaseApplication.App.MultiDataCache.getOrderById(ordersMenu.Tag.ToString());
	
	        if (order != null)
	            OrdersPanel.CancelOrder(order);
	    }

	    public void ord_rem_symbol_click(Object event_sender, System.EventArgs e)
	    {
	        Order order = null;
	        if (ordersMenu.Tag != null)
	        	order = BaseApplication.App.MultiDataCache.getOrderById(ordersMenu.Tag.ToString());
	
	        if (order != null)
	            OrdersPanel.CancelOrdersBySymbol(order);
	    }

	    public void ord_rem_account_click(Object event_sender, System.EventArgs e)
	    {
	        Order order = null;
	        if (ordersMenu.Tag != null)
	        	order = BaseApplication.App.MultiDataCache.getOrderById(ordersMenu.Tag.ToString());
	
	        if (order != null)
	            OrdersPanel.CancelOrderByAccount(order);
	    }

	    /// <summary>
	    /// For an SL/TP order the parent is looked up by BindTo among positions of the same data
	    /// cache and its modify screen is opened; if no parent is found nothing happens, and
	    /// ordinary orders go to the replace screen.
	    /// </summary>
	    private void ord_modify_click(Object sender, System.EventArgs e)
	    {
	        Order order = null;
	        if (ordersMenu.Tag != null)
	        	order = BaseApplication.App.MultiDataCache.getOrderById(ordersMenu.Tag.ToString());
	
	        if (order != null)
	        {
	            if (order.DataCache.IsSLTP(order))
	            {
	                Order or1 = order.DataCache.getPositionById(order.BindTo);
	                if (or1 != null)
	                    ModifyOrderScreen.ShowModifyScreen(or1);
	            }
	            else
	            {
	                OrdersPanel.ReplaceOrder(order, FApp.Settings);
	            }
	        }
	    }
	
		/// <summary>
		/// Wired to the commit item; the lookup and the screen both sit inside the Tag check, so a
		/// missing Tag skips everything.
		/// </summary>
		private void ord_roll_click(Object sender, System.EventArgs e)
	    {
	        Order order = null;
	        if (ordersMenu.Tag != null)
	        {
	        	order = BaseApplication.App.MultiDataCache.getOrderById(ordersMenu.Tag.ToString());
	        	if (order != null)
	        	{
	        		new TradeOperationScr(false, order, true, order.DataCache);
	        	}
	        }
	    }
	
	    
	    /// <summary>
	    /// Set SL and set TP for orders open the same modify screen, as for positions.
	    /// </summary>
	    private void ord_sl_set_click(Object sender, System.EventArgs e)
	    {
	        Order order = null;
	        if (ordersMenu.Tag != null)
	        	order = BaseApplication.App.MultiDataCache.getOrderById(ordersMenu.Tag.ToString());
	
	        if (order != null)
	            ModifyOrderScreen.ShowModifyScreen(order);
			
	    }

	    private void ord_tp_set_click(Object sender, System.EventArgs e)
	    {
	        Order order = null;
	        if (ordersMenu.Tag != null)
	        	order = BaseApplication.App.MultiDataCache.getOrderById(ordersMenu.Tag.ToString());
	        
	        if (order != null)
	            ModifyOrderScreen.ShowModifyScreen(order);
	    }

	    /// <summary>
	    /// Differs from ord_tp_rem_click only in the numeric code passed to DelSLTPPrice.
	    /// </summary>
	    private void ord_sl_rem_click(Object sender, System.EventArgs e)
	    {
	        Order order = null;
	        if (ordersMenu.Tag != null)
	        	order = BaseApplication.App.MultiDataCache.getOrderById(ordersMenu.Tag.ToString());
	
	        if (order != null)
	            ModifyOrderScreen.DelSLTPPrice(order, 2);
	    }

	    private void ord_tp_rem_click(Object sender, System.EventArgs e)
	    {
	        Order order = null;
	        if (ordersMenu.Tag != null)
	        	order = BaseApplication.App.MultiDataCache.getOrderById(ordersMenu.Tag.ToString());
	
	        if (order != null)
	            ModifyOrderScreen.DelSLTPPrice(order, 3);
	    }

	    /// <summary>
	    /// Order of steps matters: menus are built first, then the wrapper is created, wired and
	    /// added to Controls, InitializeComponent and sizing follow, the wrapper's popup menu is
	    /// taken before addMenusNew, and cache subscriptions come last, so cache events fire only
	    /// once the wrapper exists.
	    /// </summary>
	    public ChartPanel(BaseApplication app, String instrName) :
			base(app)
		{
			this.positionMenu = new ContextMenuStrip();
			this.positionMenu.Opening += new System.ComponentModel.CancelEventHandler(this.positionMenu_Opening);

			// Each item's Tag repeats its resource key; the Opening handlers find items by this
			// Tag, so changing a Tag here hides that item from their enabling logic.
			ToolStripMenuItem menu = new ToolStripMenuItem(Resources.getResource("pos.popup.close"));
			menu.Tag = "pos.popup.close";
			menu.Click += new EventHandler(this.pos_close_click);
			this.positionMenu.Items.Add(menu);

			menu = new ToolStripMenuItem(Resources.getResource("pos.popup.closepart"));
			menu.Click += new EventHandler(this.pos_close_part_click);
			menu.Tag = "pos.popup.closepart";
			this.positionMenu.Items.Add(menu);
			// Visibility at construction uses the global MultiDataCache rules;
			// positionMenu_Opening later overrides some of it per position.
			menu.Visible = FApp.MultiDataCache.isAllowed("FUNCTION_PARTIAL_CLOSE",null);
			
			menu = new ToolStripMenuItem(Resources.getResource("pos.popup.closeall"));
			menu.Click += new EventHandler(this.closeAllPositions);
			menu.Tag = "pos.popup.closeall";
			this.positionMenu.Items.Add(menu);
			// Inverted rule: the close-all item shows unless the FUNCTION_CLOSE_POSITIONS_DISABLE
			// function is allowed.
			menu.Visible = !FApp.MultiDataCache.isAllowed("FUNCTION_CLOSE_POSITIONS_DISABLE",null);


			// Separators are added only when the group after them can be visible, so hidden groups
			// leave no stray separator lines.
			if (FApp.MultiDataCache.isAllowed("FUNCTION_POSITIONSADMIN", null))
				this.positionMenu.Items.Add(new ToolStripSeparator());

			menu = new ToolStripMenuItem(Resources.getResource("pos.popup.modify"));
			menu.Click += new EventHandler(this.pos_modify_click);
			menu.Tag = "pos.popup.modify";
			this.positionMenu.Items.Add(menu);
		    menu.Visible = FApp.MultiDataCache.isAllowed("FUNCTION_POSITIONSADMIN", null);		

			menu = new ToolStripMenuItem(Resources.getResource("pos.popup.rollback"));
			menu.Click += new EventHandler(this.pos_roll_click);
			menu.Tag = "pos.popup.rollback";
			this.positionMenu.Items.Add(menu);
			menu.Visible = FApp.MultiDataCache.isAllowed("FUNCTION_POSITIONSADMIN", null);

			if (FApp.MultiDataCache.isAllowed("FUNCTION_SLTP", null))
				this.positionMenu.Items.Add(new ToolStripSeparator());

			menu = new ToolStripMenuItem(Resources.getResource("order.popup.set_sl"));
			menu.Click += new EventHandler(this.pos_sl_set_click);
			menu.Tag = "order.popup.set_sl";
			this.positionMenu.Items.Add(menu);
		    menu.Visible = FApp.MultiDataCache.isAllowed("FUNCTION_SLTP", null);		

			menu = new ToolStripMenuItem(Resources.getResource("order.popup.remove_sl"));
			menu.Click += new EventHandler(this.pos_sl_rem_click);
			menu.Tag = "order.popup.remove_sl";
			this.positionMenu.Items.Add(menu);
			menu.Visible = FApp.MultiDataCache.isAllowed("FUNCTION_SLTP", null);

			menu = new ToolStripMenuItem(Resources.getResource("order.popup.set_tp"));
			menu.Click += new EventHandler(this.pos_tp_set_click);
			menu.Tag = "order.popup.set_tp";
			this.positionMenu.Items.Add(menu);
		    menu.Visible = FApp.MultiDataCache.isAllowed("FUNCTION_SLTP", null);		

			menu = new ToolStripMenuItem(Resources.getResource("order.popup.remove_tp"));
			menu.Click += new EventHandler(this.pos_tp_rem_click);
			menu.Tag = "order.popup.remove_tp";
			this.positionMenu.Items.Add(menu);
			menu.Visible = FApp.MultiDataCache.isAllowed("FUNCTION_SLTP", null);

			//ord
			this.ordersMenu = new ContextMenuStrip();
			this.ordersMenu.Opening += new System.ComponentModel.CancelEventHandler(this.ordersMenu_Opening);

			menu = new ToolStripMenuItem(Resources.getResource("order.popup.modify"));
			menu.Click += new EventHandler(this.ord_modify_click);
			menu.Tag = "order.popup.modify";
			this.ordersMenu.Items.Add(menu);

			// The cancel items sit in this item's drop-down rather than at the top level, with a
			// separator between single and bulk cancels.
			ToolStripMenuItem submenu = new ToolStripMenuItem(Resources.getResource("order.popup.remove"));
			submenu.Tag = "order.popup.remove";
			this.ordersMenu.Items.Add(submenu);

			menu = new ToolStripMenuItem(Resources.getResource("Cancel order"));
			menu.Tag = "Cancel order";
			menu.Click += new EventHandler(this.ord_rem_click);
			submenu.DropDownItems.Add(menu);

			submenu.DropDownItems.Add(new ToolStripSeparator());

			menu = new ToolStripMenuItem(Resources.getResource("Cancel all by symbol"));
			menu.Tag = "Cancel all by symbol";
			menu.Click += new EventHandler(this.ord_rem_symbol_click);
			submenu.DropDownItems.Add(menu);

			menu = new ToolStripMenuItem(Resources.getResource("Cancel all for Acount"));
			menu.Tag = "Cancel all for Acount";
			menu.Click += new EventHandler(this.ord_rem_account_click);
			submenu.DropDownItems.Add(menu);

			// The commit item is handled by ord_roll_click, which opens TradeOperationScr for the
			// order.
			menu = new ToolStripMenuItem(Resources.getResource("order.popup.commit"));
			menu.Click += new EventHandler(this.ord_roll_click);
			menu.Tag = "order.popup.commit";
			this.ordersMenu.Items.Add(menu);
			menu.Visible = FApp.MultiDataCache.isAllowed("FUNCTION_POSITIONSADMIN", null);

			if (FApp.MultiDataCache.isAllowed("FUNCTION_SLTP", null))
				this.ordersMenu.Items.Add(new ToolStripSeparator());

			menu = new ToolStripMenuItem(Resources.getResource("order.popup.set_sl"));
			menu.Click += new EventHandler(this.ord_sl_set_click);
			menu.Tag = "order.popup.set_sl";
			this.ordersMenu.Items.Add(menu);
		    menu.Visible = FApp.MultiDataCache.isAllowed("FUNCTION_SLTP", null);	
		
			menu = new ToolStripMenuItem(Resources.getResource("order.popup.remove_sl"));
			menu.Click += new EventHandler(this.ord_sl_rem_click);
			menu.Tag = "order.popup.remove_sl";
			this.ordersMenu.Items.Add(menu);
			menu.Visible = FApp.MultiDataCache.isAllowed("FUNCTION_SLTP", null);

			menu = new ToolStripMenuItem(Resources.getResource("order.popup.set_tp"));
			menu.Click += new EventHandler(this.ord_tp_set_click);
			menu.Tag = "order.popup.set_tp";
			this.ordersMenu.Items.Add(menu);
		    menu.Visible = FApp.MultiDataCache.isAllowed("FUNCTION_SLTP", null);	

			menu = new ToolStripMenuItem(Resources.getResource("order.popup.remove_tp"));
			menu.Click += new EventHandler(this.ord_tp_rem_click);
			menu.Tag = "order.popup.remove_tp";
			this.ordersMenu.Items.Add(menu);
			menu.Visible = FApp.MultiDataCache.isAllowed("FUNCTION_SLTP", null);

			// The remove item has no Tag and its handler, removeAlert, has an empty body; the view
			// item in newsMenu below works the same way through viewNews.
			this.alertsMenu = new ContextMenuStrip();

			menu = new ToolStripMenuItem(Resources.getResource("alert.popup.remove"));
			menu.Click += new EventHandler(this.removeAlert);
			alertsMenu.Items.Add(menu);

			// eventsMenu is created with no items.
			this.eventsMenu = new ContextMenuStrip();

			//News
			this.newsMenu = new ContextMenuStrip();

			menu = new ToolStripMenuItem(Resources.getResource("news.popup.view"));
			menu.Click += new EventHandler(this.viewNews);
			newsMenu.Items.Add(menu);
			
			// Both handlers only give focus to the chart wrapper.
			Activated += new EventHandler(this.chartPanel_Activated);
			this.Click += new EventHandler(this.chartPanel_Click);
			
			FormClosed += new FormClosedEventHandler(this.ChartPanel_form_close);

			this.templateExt = Const.chartShemExt;
			this.templateExtension = Const.chartShemExtension;
			
			// The wrapper gets the starting instrument, the shared cache and this panel, which it
			// uses for the panel-side calls.
			chartWrapper = new ChartWrapper(instrName, app.MultiDataCache, this);
			
			// Actions are applied by localized name, so these two tool names go through
			// Resources.getResource first.
			this.chartWrapper.applyChartAction(Resources.getResource("chart.tool.showcursor"));
			this.chartWrapper.applyChartAction(Resources.getResource("chart.tool.showind"));
			
			// Most events below exist only on the concrete ChartWrapper, hence the cast.
			ChartWrapper chartWrapper_real = (ChartWrapper) chartWrapper;
			// Several event and handler pairs here carry different names; destroy removes the same
			// pairs, so a change to any pairing must be made in both places.
			chartWrapper.OnSetNewOrderEvent += new SetNewOrderDelegate(chartWrapper_OnSetNewOrderEvent);
			chartWrapper.OnAskForVisualOrderBarTextEvent += new AskForVisualOrderBarTextDelegate(chartWrapper_OnSetSLTPforOrderEvent);
			chartWrapper.OnAskForAmountParamsEvent += new AskForAmountParamsDelegate(chartWrapper_OnAskForVisualOrderBarTextEvent);
			chartWrapper.OnSetNewOrderAmountEvent += new SetNewOrderAmountDelegate(chartWrapper_OnSetNewOrderAmountEvent);
			chartWrapper_real.AskForScriptsLookup += new AskForScriptsLookupDelegate(chartWrapper_AskForScriptsLookup);
			chartWrapper_real.AskForSymbolLookup += new AskForScriptsLookupDelegate(chartWrapper_AskForSymbolLookup);
		    chartWrapper_real.AskForSymbol += new AskForSymbolDelegate(chartWrapper_AskForSymbol);
			chartWrapper_real.ShowNews += new IDHandler(chartWrapper_ShowNews);
			chartWrapper_real.ModifyOrder += new IDHandler(chartWrapper_ModifyOrder);
			chartWrapper_real.ModifyPosition += new IDHandler(chartWrapper_ModifyPosition);

			chartWrapper_real.ClosePosition += new IDHandler(chartWrapper_CancelPosition);
			chartWrapper_real.CashItemChanged += new ChangeChartNameDelegate(chartWrapper_CashItemChanged);
			chartWrapper_real.EditScript += new ScriptHandler(chartWrapper_GenerateScript);
			chartWrapper_real.GenerateScript += new GenerateScriptHandler(chartWrapper_EditScript);
			chartWrapper_real.OnSetSLTPforOrderEvent += new SetNewOrderDelegate(doSLTPScreenAbs);
			
			chartWrapper_real.MultiSymbolChanged += new EventHandler(chartWrapper_MultiSymbolChanged);

			((Control) chartWrapper).Dock = DockStyle.Fill;

			this.Controls.Add((Control) chartWrapper);
			((Control) chartWrapper).BringToFront();

			Icon = Resources.getIcon("resources.panels.icons.charts.ico");

			StartPosition = FormStartPosition.Manual;
			
			this.InitializeComponent();

 			// Sized from the primary screen: on a 1920 by 1080 display this gives 1440 by 648.
 			this.Size = new Size((int)(Screen.PrimaryScreen.Bounds.Width*0.75), (int)(Screen.PrimaryScreen.Bounds.Height*0.6));

			this.VisName = Resources.getResource("panel.chart");
			this.dockState = Crownwood.DotNetMagic.Docking.State.DockLeft;
			this._floatState = false;

			// The wrapper's popup menu must be a LockableMenu or the cast throws; addMenusNew and
			// addBottomMenu run after it is assigned.
			this.popupMenu1 = (LockableMenu) chartWrapper.getPopupMenu();
			this.addMenusNew();
			this.addBottomMenu();
			
			// Copies singleTypes and appends three types: with two single types the array holds
			// five, and FileInfo, IndicatorItem and StrategyItem take indexes 2, 3 and 4.
			Type[] types = new Type[this.singleTypes.Length + 3];
			for (int i = 0; i < this.singleTypes.Length; i++)
			{
				types[i] = this.singleTypes[i];
			}
			types[types.Length - 3] = typeof(FileInfo);
			types[types.Length - 2] = typeof(IndicatorItem);
			types[types.Length - 1] = typeof(StrategyItem);
			
			this.chartWrapper.TypesOfItems = types;
			// Items dropped on the chart go to the list1_DropOperation override below.
			this.chartWrapper.DropOperation += new Const.OnDropOperation(this.list1_DropOperation);
			if(this.titleToolStrip != null)
				this.titleToolStrip.EnableViewModeChart = true;
			
			// EnableSubscribing adds these same handlers again, so calling it without
			// DisableSubscribing first would attach each twice and every cache event would be
			// drawn twice.
			BaseApplication.App.MultiDataCache.AddOrderEvent += new OnAddOrderDelegate(this.multiDataCache_AddOrderEvent);
			BaseApplication.App.MultiDataCache.AddPositionEvent += new OnAddPositionDelegate(this.multiDataCache_AddPositionEvent);
			BaseApplication.App.MultiDataCache.AddSLOrderEvent += new OnAddOrderDelegate(this.multiDataCache_AddSLOrderEvent);
			BaseApplication.App.MultiDataCache.AddTPOrderEvent += new OnAddOrderDelegate(this.multiDataCache_AddTPOrderEvent);
			BaseApplication.App.MultiDataCache.RemoveOrderEvent += new OnRemoveOrderDelegate(this.multiDataCache_RemoveOrderEvent);
			BaseApplication.App.MultiDataCache.RemovePositionEvent += new OnRemovePositionDelegate(this.multiDataCache_RemovePositionEvent);
			BaseApplication.App.MultiDataCache.RemoveSLOrderEvent += new OnRemoveOrderDelegate(this.multiDataCache_RemoveSLOrderEvent);
			BaseApplication.App.MultiDataCache.RemoveTPOrderEvent += new OnRemoveOrderDelegate(this.multiDataCache_RemoveTPOrderEvent);
			// AfterLoad is attached only here, not in EnableSubscribing, and is removed only by
			// destroy.
			BaseApplication.App.MultiDataCache.AfterLoad += new LoadDelegate(this.MultiDataCache_AfterLoad);

			
		}
	
		/// <summary>
		/// Cells keeps the chart in front; Table puts list2 on top and switches the chart to
		/// passive mode.
		/// </summary>
		private SelectedTableViewMode _viewMode = SelectedTableViewMode.Cells;
		/// <summary>
		/// Created on the first switch to Table mode, not in the constructor.
		/// </summary>
		private QuotesPanel pnlQuotes;
		/// <summary>
		/// Redraws trades for the data cache behind the chart's main symbol whenever the wrapper's
		/// symbol set changes.
		/// </summary>
		private void chartWrapper_MultiSymbolChanged(object sender, EventArgs e)
		{
			this.MultiDataCache_AfterLoad(BaseApplication.App.MultiDataCache.GetDataCacheByString(this.getSymbol()));	
		}
		
		string chartWrapper_AskForSymbol(string symbol)
		{
			return InstrumentLookupPanel.ShowScriptsLookupModal(symbol, false);
		}
		
		void chartWrapper_GenerateScript(ScriptLookupMode mode, string script)
		{
			ScriptsLookup.EditScript(script);
		}
		
		/// <summary>
		/// The script is built for the chart's current symbol and period, with the side and alert
		/// passed through.
		/// </summary>
		void chartWrapper_EditScript(ChartAlert alert, ScriptLookupMode mode, string side, string script)
		{
		    ScriptsLookup.GenerateScript(side, alert, chartWrapper.Symbol, chartWrapper.Period, script);
		}
		
		/// <summary>
		/// Always returns null; a cancelled lookup does nothing, ORDERS mode replaces the main
		/// symbol and notifies linked panels, and other modes add the pick as an extra symbol.
		/// </summary>
		Processor chartWrapper_AskForSymbolLookup(ScriptLookupMode mode)
		{
			string symbol = InstrumentLookupPanel.ShowScriptsLookupModal(chartWrapper.Symbol, false);
			if(string.IsNullOrEmpty(symbol))
			    return null;
			if(mode == ScriptLookupMode.ORDERS)
			    changeSymbol(symbol, true);
			else
			    ((ChartWrapper)chartWrapper).AddMultiSymbol(symbol, false);
			
			return null;
		}
		
		/// <summary>
		/// INDICATORS mode returns the cache's module for the pick; STRATEGIES mode adds the
		/// strategy for the chart's symbol and period, opens its properties and returns null, as do
		/// other modes.
		/// </summary>
		Processor chartWrapper_AskForScriptsLookup(ScriptLookupMode mode)
		{
			string _s = ScriptsLookupPanel.ShowScriptsLookupModal(mode); 
			if(string.IsNullOrEmpty(_s))
				return null;

			Processor module = null;
			if(mode == ScriptLookupMode.INDICATORS)
				module = FApp.MultiDataCache.GetIndicatorModule(_s);
			else if(mode == ScriptLookupMode.STRATEGIES)
			{
				Strategy strategy = BaseApplication.App.MultiDataCache.AddStrategy(_s, chartWrapper.Symbol, chartWrapper.Period, false);
				if(strategy != null)
					PropertySetupScreen.DynPropScr(strategy.Properties, (ICaller)strategy, strategy.Name, false, false);
			}

			return module;
		}
		    
		/// <summary>
		/// Table mode turns on the wrapper's passive mode, creates the quotes panel if needed and
		/// raises list2; other modes raise and reactivate the chart over list2 rather than hiding
		/// list2.
		/// </summary>
		public override void SetViewMode(SelectedTableViewMode mode)
		{
			if(mode == SelectedTableViewMode.Table)
			{
				if(chartWrapper != null)
				{
					((ChartWrapper)chartWrapper).PassiveMode = true;
				}
				if(pnlQuotes == null)
					addQuotesPanel();
				if(this.list2 != null)
				{
					this.list2.Visible = true;
					this.list2.BringToFront();
				}
				_viewMode = SelectedTableViewMode.Table;
			}
			else
			{
				if(this.list2 != null)
				{
					pnlQuotes.Visible = false;
				}
				
				if(chartWrapper != null)
				{
					ChartWrapper chart = (ChartWrapper)chartWrapper;
					chart.PassiveMode = false;
					chart.Visible = true;
					chart.BringToFront();
				}
				_viewMode = SelectedTableViewMode.Cells;
			}
			// The toolbar is told the mode so its view buttons match.
			if(this.titleToolStrip != null)
				titleToolStrip.SetViewMode(mode);
		}
		
		/// <summary>
		/// Re-posts itself to the toolbar's thread when called from another thread, then builds the
		/// title from the chart's symbol, short period name and account filter.
		/// </summary>
		private void updateChartTitle()
		{
			if(titleToolStrip == null)
				return;
			if(titleToolStrip.InvokeRequired)
			{
				titleToolStrip.BeginInvoke(new ChangeChartNameDelegate(updateChartTitle));
				return;
			}
			
			// Any exception while building the title is swallowed and the previous VisName stays.
			try
			{
				ChartWrapper chart = (ChartWrapper) chartWrapper;
				
				// Imported offline data replaces the whole title with the data path, so the
				// account list appears only for live charts.
				string visName = Resources.getResource("panel.chart") + " " + chart.Symbol + " " + Periods.getTicNameShort(chart.Period,false); 
				if(chart.IsImportedData())
				{
					visName = Resources.getResource("panel.chart")+" [Offline: "+chart.LastImportedDataPath()+"]";
				}
				else if(chartAccountList.Count>0)
				{
					// Example: accounts A1 and B2 build "[A1, B2, ", Trim gives "[A1, B2,",
					// TrimEnd drops the comma and the bracket closes to "[A1, B2]".
					string accounts = "[";
					for(int i = 0; i < chartAccountList.Count; i++ )
					{
						accounts += chartAccountList[i]+", ";
					}
					accounts = accounts.Trim().TrimEnd(new char[]{','})+"]";
					visName +=" "+ accounts;
				}
				
				this.VisName = visName;
			}
			catch(Exception)
			{}
		}
				
		/// <summary>
		/// An empty list means every account is shown; changeAccount fills it, setLinked(1) clears
		/// it, and the title and redraw filters read it.
		/// </summary>
		List<string> chartAccountList = new List<string>();
		
		/// <summary>
		/// sender must be an object array of at least five slots: slot 0 holds the order ID on
		/// entry, and slots 1 to 4 receive min, max, step and amount; an unknown ID throws
		/// NullReferenceException.
		/// </summary>
		void chartWrapper_OnAskForAmountParamsEvent(object sender)
		{
			object[] o = (object[]) sender;
			
			string orderId = (string)o[0];
			decimal min;
			decimal max;
			decimal step;
			decimal amount;
			
			if(FApp.MultiDataCache.getOrderById(orderId) is Position)
			{
			    FApp.MultiDataCache.getPositionById(orderId).GetAmountParams(out amount, out min, out max, out step);
			}
			else
			{
			    FApp.MultiDataCache.getOrderById(orderId).GetAmountParams(out amount, out min, out max, out step);
			}
            
            // Copies the global ShowLots into the order's data cache settings on each call.
            if(FApp.MultiDataCache.getOrderById(orderId) is Position)
            	FApp.MultiDataCache.getPositionById(orderId).DataCache.DataCacheSettings.ShowLots = FApp.Settings.ShowLots;
            else
            	FApp.MultiDataCache.getOrderById(orderId).DataCache.DataCacheSettings.ShowLots = FApp.Settings.ShowLots;
            
            // When lots are hidden, values are divided by the lot size of the chart's symbol, not
            // the order's: a min of 1000 with lot size 100000 becomes 0.01; a zero lot size throws
            // DivideByZeroException.
            if(!FApp.Settings.ShowLots)
            {
            	if(FApp.MultiDataCache.getOrderById(orderId) is Position)
            		FApp.MultiDataCache.getPositionById(orderId).DataCache.DataCacheSettings.ShowLots = FApp.Settings.ShowLots;
            	else
            		FApp.MultiDataCache.getOrderById(orderId).DataCache.DataCacheSettings.ShowLots = FApp.Settings.ShowLots;
				decimal lotSize = (decimal)FApp.MultiDataCache.getLotSize(chartWrapper.Symbol,null);
				min = min/lotSize;
				max = max/lotSize;
				step = step/lotSize;
				amount = amount/lotSize;
            }
			
			o[1] = min;
			o[2] = max;
			o[3] = step;
			o[4] = amount;
		}
		
		/// <summary>
		/// Forwards the wrapper's amount to the quotes table when one exists.
		/// </summary>
		void ChartPanel_TextBoxSizeChanged(int amount)
		{
			if(pnlQuotes != null)
			{
				pnlQuotes.Amount = amount;
			}
		}
		
		private void quotesPanel1_PropertiesClick(object sender, EventArgs e)
		{
			pnlQuotes.clickColumnManager(null, null);
		}
		
		/// <summary>
		/// The quotes table drives the chart: its period and symbol changes go straight to the
		/// wrapper, without the linked-panel notice changeSymbol would send.
		/// </summary>
		private void pnlQuotes_PeriodChanged(int period)
		{
			chartWrapper.Period = period;
		}
		
		private void pnlQuotes_SymbolChanged(string symbol)
		{
			chartWrapper.changeSymbol(symbol);
		}
		
		private void quotesPanel1_ApllyProperties(object sender, EventArgs e)
		{
			ReloadPnlQuotes();
		}
		
		/// <summary>
		/// Lays list2 over the chart area under the toolbars: with y 0, title height 25, propPanelH
		/// 20 and toolbarH 28, Top is 76, and chartH 400 gives Height 377; every key read below
		/// must be present or unboxing throws.
		/// </summary>
		void ReloadPnlQuotes()
		{
			if((chartWrapper != null)&&(list2 != null))
			{
				Hashtable chartParams = ((ChartWrapper)chartWrapper).GetChartParams();

				// Dock is cleared so the explicit bounds below take effect; Bounds is set to the
				// panel's first and then Left, Top, Height and Width are corrected.
				list2.Dock = DockStyle.None;
				this.list2.Bounds = this.Bounds;
				this.list2.Left = 0;
				
				this.list2.Top = (int)chartParams["y"] + this.titleToolStrip.Height + (int)chartParams["propPanelH"] +3+(int)chartParams["toolbarH"];
				this.list2.Height = (int)chartParams["chartH"] - (int)chartParams["propPanelH"]-3;
				this.list2.Width = this.Width - 2; // the panel's: Mono may not have taken the list's new bounds yet
				
				// Anchoring on all sides keeps the table sized with the panel after this
				// placement.
				this.list2.Anchor = AnchorStyles.Top|AnchorStyles.Bottom|AnchorStyles.Left|AnchorStyles.Right;
				
				if(_viewMode == SelectedTableViewMode.Table)
				{
					this.list2.BringToFront();
				}
			}
		}
		
		/// <summary>
		/// Swaps in the quotes panel's current control: the old list2 leaves Controls, the new one
		/// takes the quotes panel's context menu, shows only in Table mode and is laid out again.
		/// </summary>
		private void pnlQuotes_ControlChanged(object sender, EventArgs e)
		{
			if(list2 != null)
			{
				this.Controls.Remove(list2);
			}
			list2 = pnlQuotes.list2;
			list2.ContextMenu = pnlQuotes.ContextMenu;
			list2.Visible = (_viewMode == SelectedTableViewMode.Table);
			this.Controls.Add(list2);
			ReloadPnlQuotes();
		}
		
		/// <summary>
		/// pnlQuotes is never added to Controls; only its list2 is, through
		/// pnlQuotes_ControlChanged, which is called once directly and then on each ControlChanged
		/// event.
		/// </summary>
		private void addQuotesPanel()
		{
			pnlQuotes = new QuotesPanel(FApp,0);
			pnlQuotes.Visible = false;
			pnlQuotes.SymbolChanged += new StringHandler(pnlQuotes_SymbolChanged);
			pnlQuotes.PeriodChanged += new QuotesPanel.PeriodChangedHandler(pnlQuotes_PeriodChanged);
			
			// populate runs before SetCashItem so the table starts from the chart's current item.
			pnlQuotes.populate();
			if(chartWrapper != null)
			{
				if(pnlQuotes != null)
				{
					pnlQuotes.SetCashItem(((ChartWrapper)chartWrapper).CashItem);
				}
				((ChartWrapper)chartWrapper).PropertiesClick += new EventHandler(quotesPanel1_PropertiesClick);
				((ChartWrapper)chartWrapper).ApllyProperties += new EventHandler(quotesPanel1_ApllyProperties);
				((ChartWrapper)chartWrapper).AmountChanged += new ChartWrapper.AmountCahngedHandler(ChartPanel_TextBoxSizeChanged);
			}
			
			pnlQuotes_ControlChanged(null,null);
			pnlQuotes.ControlChanged += new EventHandler(pnlQuotes_ControlChanged);
		}

		/// <summary>
		/// Only the quotes table has items to refresh; without one this does nothing.
		/// </summary>
		public override void UpdateItems()
		{
			if(pnlQuotes != null)
			{
				pnlQuotes.UpdateItems();
			}
		}

		/// <summary>
		/// Empty; the subscription made in the constructor exists only to be removed again in
		/// destroy.
		/// </summary>
		private void ChartPanel_form_close(object sender, FormClosedEventArgs e)
		{

		}
		
	    /// <summary>
	    /// Each cache handler below does nothing while Utils.LoadCache is off, and when raised off
	    /// the UI thread re-posts itself with BeginInvoke and returns at once, so the chart is only
	    /// changed on the UI thread and the cache never waits for drawing.
	    /// </summary>
	    void multiDataCache_RemoveTPOrderEvent(BaseDataCache cache, Order order)
	    {
			if(!Utils.LoadCache)
			{
				return;
			}
			if(InvokeRequired)
			{
				BeginInvoke(new OnRemoveOrderDelegate(multiDataCache_RemoveTPOrderEvent), new object[]{cache, order});
				return;
			}
	        removeTPOrder(order, true);
		}
		
		void multiDataCache_RemoveSLOrderEvent(BaseDataCache cache, Order order)
	    {
			if(!Utils.LoadCache)
			{
				return;
			}
			if(InvokeRequired)
			{
				BeginInvoke(new OnRemoveOrderDelegate(multiDataCache_RemoveSLOrderEvent), new object[]{cache, order});
				return;
			}
	        removeSLOrder(order, true);
		}
		
		void multiDataCache_RemovePositionEvent(BaseDataCache cache, Position order)
	    {
			if(!Utils.LoadCache)
			{
				return;
			}
			if(InvokeRequired)
			{
				BeginInvoke(new OnRemovePositionDelegate(multiDataCache_RemovePositionEvent), new object[]{cache, order});
				return;
			}
	        removePosition(order, true);
		}
		
		void multiDataCache_RemoveOrderEvent(BaseDataCache cache, Order order)
	    {
			if(!Utils.LoadCache)
			{
				return;
			}
			if(InvokeRequired)
			{
				BeginInvoke(new OnRemoveOrderDelegate(multiDataCache_RemoveOrderEvent), new object[]{cache, order});
				return;
			}
	        removeOrder(order, true);
		}
		
		
		/// <summary>
		/// The event carries the parent order; it is drawn only when that order actually has a TP
		/// order, and the SL handler below does the same for SLOrder.
		/// </summary>
		void multiDataCache_AddTPOrderEvent(BaseDataCache cache, Order order)
	    {
			if(!Utils.LoadCache)
			{
				return;
			}
			if(InvokeRequired)
			{
				BeginInvoke(new OnAddOrderDelegate(multiDataCache_AddTPOrderEvent), new object[]{cache, order});
				return;
			}
	        if(order.TPOrder != null)
	        {
				addTPOrder(order, true);
	        }
		}

        void multiDataCache_AddSLOrderEvent(BaseDataCache cache, Order order)
	    {
			if(!Utils.LoadCache)
			{
				return;
			}
			if(InvokeRequired)
			{
				BeginInvoke(new OnAddOrderDelegate(multiDataCache_AddSLOrderEvent), new object[]{cache, order});
				return;
			}
	        if(order.SLOrder != null)
	        {
				addSLOrder(order, true);
	        }
		}
		
		/// <summary>
		/// Positions are drawn with refresh true, without the account or symbol filters that
		/// MultiDataCache_AfterLoad applies.
		/// </summary>
		void multiDataCache_AddPositionEvent(BaseDataCache cache, Position order)
	    {
			if(!Utils.LoadCache)
			{
				return;
			}
			if(InvokeRequired)
			{
				BeginInvoke(new OnAddPositionDelegate(multiDataCache_AddPositionEvent), new object[]{cache, order});
				return;
			}
			
			addPosition(order, true);
		}
		
		void multiDataCache_AddOrderEvent(BaseDataCache cache, Order order)
	    {
			if(!Utils.LoadCache)
			{
				return;
			}
			if(InvokeRequired)
			{
				BeginInvoke(new OnAddOrderDelegate(multiDataCache_AddOrderEvent), new object[]{cache, order});
				return;
			}
	 		addOrder(order, true);
		}

		/// <summary>
		/// Runs on SeparateThread with an array of the order, a boxed float price and a bool flag;
		/// when the flag is set the price is turned into a distance from the last quote, and the
		/// work stops if no quote exists.
		/// </summary>
		private void doSLTPScreen(object state)
		{
			object[] param = (object[])state;

			if((bool)param[2])
			{
				string instrument = ((Order)param[0]).Symbol;
				IInstrument inst = this.FApp.MultiDataCache.getInstrumentByName(instrument);
				if((inst != null)&&(inst.LastQuote != null))
				{
					Order order = (Order)param[0];
					// Buy orders measure from Bid and sells from Ask: a buy with Bid 1.2000 and a
					// chosen 1.2050 saves 0.0050.
					if (order.BuySell == (int)OrderSide.Buy)
					{
						param[1] = (float)Math.Abs((inst.LastQuote.Bid - (float)param[1]));
					}
					else
					{
						param[1] = (float)Math.Abs((inst.LastQuote.Ask - (float)param[1]));
					}
				}
				else
				{
					return;
				}
			}
			// The response goes to SetOrderNumberSafe, which processes it on the UI thread.
			ModifyOrderScreen.SaveSLTPPrice((Order)param[0], (float)param[1], (bool)param[2], new com.bravoro.zendetro.commons.connection.OrderStreamCallback(SetOrderNumberSafe));
		}
		
		/// <summary>
		/// Re-posts itself with BeginInvoke when called off the UI thread, so
		/// Utils.ProcessResponceCallback always runs on the UI thread.
		/// </summary>
		private void SetOrderNumberSafe(string response)
		{
			if (this.InvokeRequired)
			{
				OrderStreamCallback cb = new OrderStreamCallback(this.SetOrderNumberSafe);
				object[] args = new object[]{response};
				this.BeginInvoke(cb, args);
				return;
			}

			Utils.ProcessResponceCallback(response);
		}
		
		/// <summary>
		/// Unknown orders and a zero price are ignored; when isTP is false the SL is set after a
		/// confirmation dialog, and when it is true the order is moved without asking, both on
		/// SeparateThread.
		/// </summary>
		private void doSLTPScreenAbs(object sender, string orderId, double price, bool isTP)
		{
			Order order = this.FApp.MultiDataCache.getOrderById(orderId);
			if (order == null || price == 0)
			{
				return;
			}
			if (!isTP)
			{
				// Prices are compared as formatted text, so values that format the same count as
				// unchanged and no dialog is shown.
				if ((order.SLOrder != null) && (order.Instrument.formatPrice(order.SLOrder.Price) == order.Instrument.formatPrice((float)price)))
				{
					return;
				}
				// Cancel in the dialog leaves the order untouched; the price is boxed as double
				// because doSLTPScreenFromAbsVal unboxes a double.
				if (price != 0.0 && System.Windows.Forms.MessageBox.Show(PositionsPanel.MakeMessageForSLTP("SL", order, (float)price), "Confirmation", System.Windows.Forms.MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.OK)
				{
					SeparateThread.QueueUserWorkItem(new WaitCallback(doSLTPScreenFromAbsVal), new object[] { order, (double)price, isTP });
				}
			}
			else
			{
				// price is already a double, matching the unboxing in doSLTPScreenAbsSetup.
				SeparateThread.QueueUserWorkItem(new WaitCallback(this.doSLTPScreenAbsSetup), new object[] { order, price, isTP });
			}
		}

		private void doSLTPScreenAbsSetup(object state)
		{
			object[] args = (object[])state;
			Order order = (Order)args[0];
			double price = (double)args[1];
			// Distance the order moves, in price units. SL and TP are shifted by the same amount
			// so they keep their offset from the order. Example: order at 1.2000 moved to 1.2050
			// gives distance = -0.0050, so an SL at 1.1950 becomes 1.1950 - (-0.0050) = 1.2000.
			double distance = order.Price - price;
			// The replace keeps every order field but the price, and the SL and TP saves that
			// follow pass a null callback, so their responses do not go through
			// SetOrderNumberSafe.
			order.DataCache.OrderExecutor.ReplaceOrder(order.OrderNumber, order.Instrument.Name, order.Amount, order.DisplayQuantity, order.OrderType, order.TimeInForce, price, order.StopLimit, order.BindTo, order.Account, order.BuySell, 0, "", "", null);
			if (order.SLOrder != null)
			{
				ModifyOrderScreen.SaveSLTPPrice(order, (float)(order.SLOrder.Price - distance), false, null);
			}
			if (order.TPOrder != null)
			{
				ModifyOrderScreen.SaveSLTPPrice(order, (float)(order.TPOrder.Price - distance), false, null);
			}
		}

		/// <summary>
		/// Saves the absolute price as given, with false as the flag, so doSLTPScreen's
		/// quote-distance conversion does not apply here.
		/// </summary>
		private void doSLTPScreenFromAbsVal(object state)
		{
			object[] param = (object[])state;
			Order order = (Order)param[0];
			double price = (double)param[1];
			ModifyOrderScreen.SaveSLTPPrice(order, (float)price, false, null);
		}
		
		/// <summary>
		/// Resolves the ID in order: a position goes to doSLTPScreen; a parent order is replaced at
		/// the price; a child is traced through BindTo to its order or position, which goes to
		/// doSLTPScreen; an unknown ID opens order entry at the price.
		/// </summary>
		private void doSLTPScreenAbsPos(object sender, string orderId, double price, bool isTP)
		{
			Order order = this.FApp.MultiDataCache.getPositionById(orderId);
			if(order != null)
			{
				System.Threading.WaitCallback cb = new System.Threading.WaitCallback(doSLTPScreen);
				// Price is boxed as float because doSLTPScreen unboxes it as float.
				object[] param = new object[] { order, (float) price, isTP };
				SeparateThread.QueueUserWorkItem(cb, param);
				return;
			}

			order = this.FApp.MultiDataCache.getOrderById(orderId);
			if(order != null)
			{
				if(order.DataCache.CheckOrderParent(order,true))
				{
					order.DataCache.OrderExecutor.ReplaceOrder(order.OrderNumber,
		                                                           order.Instrument.Name, order.Amount,
		                                                           order.DisplayQuantity, order.OrderType,
		                                                           order.TimeInForce, price,
		                                                           order.StopLimit, order.BindTo,
		                                                           order.Account, order.BuySell, 0, "", "", null);
					return;
				}

				// The parent is looked up as an order first and as a position second; if neither
				// exists nothing is done.
				Order rel = order.DataCache.getOrderById(order.BindTo);
				if(rel == null)
					rel = order.DataCache.getPositionById(order.BindTo);
				
				if(rel != null)
				{
					System.Threading.WaitCallback cb = new System.Threading.WaitCallback(doSLTPScreen);
					object[] param = new object[] { rel, (float) price, isTP };
					SeparateThread.QueueUserWorkItem(cb, param);
					return;
				}
			}
			else if(TradePanel.TradePanelInstance != null)
			{
				// The bottom panel is expanded, switched to the chart's symbol without notifying
				// linked panels, and given the price under the dPrice key.
				if(BottomPanel != null && BottomPanelForm is OETemplatesBasisPanel)
				{
					if(!BottomPanel.Expanded)
					{
						BottomPanel.Expanded = true;
					}
					OETemplatesBasisPanel templatesPanel = BottomPanelForm as OETemplatesBasisPanel;
					if(templatesPanel != null)
					{
						templatesPanel.changeSymbol(getSymbol(), false);
					}
					if(templatesPanel != null)
					{
						Hashtable orderParams = new Hashtable(3);
						orderParams.Add("dPrice", price);
						templatesPanel.SetParams(orderParams);
						return;
					}
				}
				else
				{
					// A null result from addNewOrderPanel ends the call; the price is passed
					// through whichever interfaces the new panel implements, and an order-entry
					// panel is set to close after its first trade.
					ApplicationPanelNew newPanel = TradePanel.TradePanelInstance.addNewOrderPanel(true, true);
					if (newPanel == null) return;
					newPanel.changeSymbol(getSymbol(), false);
					IOrderCompositPanel orderPanel = newPanel as IOrderCompositPanel;
					if(orderPanel != null)
					{
						orderPanel.SetDelayedPrice(price);
					}
					OETemplatesBasisPanel basisPanel = newPanel as OETemplatesBasisPanel;
					if(basisPanel != null)
					{
						basisPanel.SetOptionPriceSymbol(null, (float)price, 0f, 0, 0, 0, 0, null, 0d);
						if(basisPanel.oePanel != null)
						{
							basisPanel.oePanel.CloseAfterFirstTrading = true;
						}
					}
				}
			}
		}

		/// <summary>
		/// Utils.confirmOrderCancel chooses between the confirming close and the silent close;
		/// unknown IDs are ignored.
		/// </summary>
		void chartWrapper_CancelPosition(string id)
		{
			Position order = (Position)BaseApplication.App.MultiDataCache.getPositionById(id);
			if(order != null)
			{
				if (Utils.confirmOrderCancel)
				{
					PositionsPanel.ClosePosition(order, null);
				}
				else
				{
					PositionsPanel.ClosePositionSilent(order);
				}
			}
		}
		
		/// <summary>
		/// Empty body, so the wrapper's position-modify request has no effect.
		/// </summary>
		void chartWrapper_ModifyPosition(string id)
		{
		}
		
		/// <summary>
		/// Same routing as ord_modify_click: SL/TP orders open their parent's modify screen, and
		/// other orders open the replace screen.
		/// </summary>
		void chartWrapper_ModifyOrder(string id)
		{
			Order order = BaseApplication.App.MultiDataCache.getOrderById(id);

			if(order != null)
			{
				if (order.DataCache.IsSLTP(order))
				{
					Order or1 = (Order)order.DataCache.getPositionById(order.BindTo);
					if (or1 != null)
						ModifyOrderScreen.ShowModifyScreen(or1);
				}
				else
				{
					OrdersPanel.ReplaceOrder(order, FApp.Settings);
				}
			}
		}
		
		void chartWrapper_ShowNews(String id)
		{
			NewsPanel.getNewsContent(id);
		}

		/// <summary>
		/// Fills the caption text, joining alternatives with ";"; for a position it depends on the
		/// SL/TP and trailing-stop rules, with null when SL/TP is not allowed, and an unknown ID
		/// gives "New order at: ".
		/// </summary>
		void chartWrapper_OnSetSLTPforOrderEvent(object sender, string id, ref string text)	
		{
			Order order = FApp.MultiDataCache.getPositionById(id);
			if(order != null)
			{
			    if (order.DataCache.RuleSet.isAllowed("FUNCTION_SLTP", null))
			    {
			        text = "Set SL/TP order for position # " + id + " at: ";
			        if (order.DataCache.RuleSet.isAllowed("FUNCTION_TRAILING_STOP", null))
			        {
			            text += ";Set Trailing Stop order for position # " + id + " at: ";
			        }
			    }
			    else
			        text = null;
                
				return;
			}
	        
	        Order o = FApp.MultiDataCache.getOrderById(id);
	        if(o != null)
	        {
	            // Example: parent order 42 with an SL and SL/TP allowed gives "Move order # 42 at:
	            // ;Move with SL/TP at: ;Set SL/TP order for order # 42 at: ".
	            if (o.DataCache.CheckOrderParent(o,true))
	            {
	            	text = "Move order # " + id + " at: ";
	            	if(o.SLOrder != null || o.TPOrder != null)
	            	{
		            	text += ";Move with SL/TP at: ";
		            }
		            if (o.DataCache.RuleSet.isAllowed("FUNCTION_SLTP", null))
		            {
		                text += ";Set SL/TP order for order # " + id + " at: ";
		            }
	                
					return;
	            }
	            // For a child order the caption names the related order or position Id, not the
	            // child's own.
	            Order rel = FApp.MultiDataCache.getOrderById(o.BindTo);

	            if (rel != null)
	            {
	                text  = "Set SL/TP order for order # " + rel.Id + " at: ";
	                if (o.DataCache.RuleSet.isAllowed("FUNCTION_TRAILING_STOP", null))
	                {
	                    text += ";Set Trailing Stop order for order # " + rel.Id + " at: ";
	                }
	                
					return;
	            }
	            
				Position pos = FApp.MultiDataCache.getPositionById(o.BindTo);
				rel = pos;
				if (rel != null)
	            {
	                text  = "Set SL/TP order for position # " + rel.Id + " at: ";
	                if (o.DataCache.RuleSet.isAllowed("FUNCTION_TRAILING_STOP", null))
	                {
	                    text += ";Set Trailing Stop order for position # " + rel.Id + " at: ";
	                }
	                
					return;
	            }
	            // A child whose relation is not found leaves text as the caller passed it.
	            return;
	        }
	        text = "New order at: ";
		}
		
		/// <summary>
		/// The amount arrives in chart units; when lots are hidden it is divided by the order
		/// symbol's lot size, so 50000 with lot size 100000 becomes 0.5 before ModifyOrder.
		/// </summary>
		void chartWrapper_OnSetNewOrderAmountEvent(string orderId, decimal amount)
	    {	        
	        Order order = FApp.MultiDataCache.getOrderById(orderId);
	
	        if (order != null)
	        {
	            if(!FApp.Settings.ShowLots)
	            {
	            	amount /= (decimal)FApp.MultiDataCache.getLotSize(order.Symbol,null);
	            }
	
	            ModifyOrderScrFX.ModifyOrder(orderId, amount);
	        }
	    }

	    /// <summary>
	    /// Limits come from the instrument type settings, and the amount passes through float
	    /// before decimal; when lots are hidden each value is multiplied by the lot size, so a min
	    /// of 0.01 with lot size 100000 becomes 1000; an unknown order or instrument yields all
	    /// zeros.
	    /// </summary>
	    void chartWrapper_OnAskForVisualOrderBarTextEvent(string orderId, out decimal amount, out decimal min, out decimal max, out decimal step)	
	    {
			Order order = FApp.MultiDataCache.getOrderById(orderId);
			if(order != null)
			{
				IInstrument inst = FApp.MultiDataCache.getInstrumentByName(order.Symbol);
				if(inst != null)
				{
					InstrumentTypeSettings instrSettings = inst.getInstrumentTypeSttings();

					min = instrSettings.MinimalAmount;
					max = instrSettings.MaximalAmount;
					step = instrSettings.LotStep;
					amount = (decimal) ((float)order.Amount);
	            
					if (!FApp.Settings.ShowLots)
					{
						min = min * (decimal)inst.LotSize;
						max = max * (decimal)inst.LotSize;
						step = step * (decimal)inst.LotSize;
						amount = amount * (decimal)inst.LotSize;
					}
				}
				else
				{
					amount = new decimal();
					min = new decimal();
					max = new decimal();
					step = new decimal();
				}
			}
			else
			{
				amount = new decimal();
				min = new decimal();
				max = new decimal();
				step = new decimal();
			}
		}
		
		/// <summary>
		/// The quotes table follows the chart's item except in its "ALL" symbol mode, which it
		/// keeps.
		/// </summary>
		void chartWrapper_CashItemChanged()
		{
			this.updateChartTitle();
			if (pnlQuotes != null && pnlQuotes.getSymbol() != "ALL")
			{
				pnlQuotes.SetCashItem(((ChartWrapper)chartWrapper).CashItem);
			}
		}

		/// <summary>
		/// Any IndicatorItem in the drop takes over the whole drop: for [IndicatorItem, FileInfo]
		/// only the indicator is added and the file never reaches the base handler.
		/// </summary>
		protected override void list1_DropOperation(object[] droppedItems)
		{
			bool passToBase = true;
			foreach(object item in droppedItems)
			{
				if(item is IndicatorItem)
				{
					addIndicator((IndicatorItem)item);
					passToBase = false;
				}
			}
			if(passToBase)
			{
				base.list1_DropOperation(droppedItems);
			}
		}

		/// <summary>
		/// Only the item's ItemId goes to the wrapper, which builds the indicator from it.
		/// </summary>
		public override void addIndicator(IndicatorItem newIndicator)
		{
			chartWrapper.addIndicator(newIndicator.ItemId);
		}

		public void viewNews(object event_sender, EventArgs e)
		{
		}

		public void removeAlert(object event_sender, EventArgs e)
		{
		}

		/// <summary>
		/// The checksum covers the wrapper's XML, not the base panel's settings.
		/// </summary>
		public override XmlElement getXMLforCheckSum()
		{
			return chartWrapper.getXMLforCheckSum();
		}

		/// <summary>
		/// Exposes the base panel's own settings, since the XmlSettings override below routes to
		/// the wrapper.
		/// </summary>
		public XmlElement BaseXmlSettings
		{
			get { return base.XmlSettings; }
			set { base.XmlSettings = value; }
		}

		public override XmlElement XmlSettings
		{
			get { return chartWrapper.XmlSettings; }
			// After loading the wrapper, the base symbol is synced from it through
			// base.changeSymbol, skipping this class's override so the wrapper is not changed
			// again, and linked panels are not notified.
			set
			{
				chartWrapper.XmlSettings = value;
				base.changeSymbol(chartWrapper.Symbol, false);
			}
		}

		public override XmlElement XmlSettingsTemplate
		{
			get { return chartWrapper.XmlSettingsTemplate; }
			set { chartWrapper.XmlSettingsTemplate = value; }
		}

		/// <summary>
		/// Base loading runs first so the form exists before the wrapper loads.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			chartWrapper.OnLoad();
		}

		/// <summary>
		/// Hands the loaded cash item to the wrapper's history callback, wrapped in LoadedItemArgs.
		/// </summary>
		private void historyLoaded(IQuoteListenerController controller, CashItem item)
		{
			chartWrapper.LoadHistoryCallback(item, new LoadedItemArgs(item));
		}

		public void EnableSubscribing()
		{
			BaseApplication.App.MultiDataCache.AddOrderEvent += new OnAddOrderDelegate(this.multiDataCache_AddOrderEvent);
			BaseApplication.App.MultiDataCache.AddPositionEvent += new OnAddPositionDelegate(this.multiDataCache_AddPositionEvent);
			BaseApplication.App.MultiDataCache.AddSLOrderEvent += new OnAddOrderDelegate(this.multiDataCache_AddSLOrderEvent);
			BaseApplication.App.MultiDataCache.AddTPOrderEvent += new OnAddOrderDelegate(this.multiDataCache_AddTPOrderEvent);
			BaseApplication.App.MultiDataCache.RemoveOrderEvent += new OnRemoveOrderDelegate(this.multiDataCache_RemoveOrderEvent);
			BaseApplication.App.MultiDataCache.RemovePositionEvent += new OnRemovePositionDelegate(this.multiDataCache_RemovePositionEvent);
			BaseApplication.App.MultiDataCache.RemoveSLOrderEvent += new OnRemoveOrderDelegate(this.multiDataCache_RemoveSLOrderEvent);
			BaseApplication.App.MultiDataCache.RemoveTPOrderEvent += new OnRemoveOrderDelegate(this.multiDataCache_RemoveTPOrderEvent);
		}

		/// <summary>
		/// Removal works with new delegate instances because delegates compare by target and
		/// method; unlike destroy, AfterLoad stays attached.
		/// </summary>
		public void DisableSubscribing()
		{
			BaseApplication.App.MultiDataCache.AddOrderEvent -= new OnAddOrderDelegate(this.multiDataCache_AddOrderEvent);
			BaseApplication.App.MultiDataCache.AddPositionEvent -= new OnAddPositionDelegate(this.multiDataCache_AddPositionEvent);
			BaseApplication.App.MultiDataCache.AddSLOrderEvent -= new OnAddOrderDelegate(this.multiDataCache_AddSLOrderEvent);
			BaseApplication.App.MultiDataCache.AddTPOrderEvent -= new OnAddOrderDelegate(this.multiDataCache_AddTPOrderEvent);
			BaseApplication.App.MultiDataCache.RemoveOrderEvent -= new OnRemoveOrderDelegate(this.multiDataCache_RemoveOrderEvent);
			BaseApplication.App.MultiDataCache.RemovePositionEvent -= new OnRemovePositionDelegate(this.multiDataCache_RemovePositionEvent);
			BaseApplication.App.MultiDataCache.RemoveSLOrderEvent -= new OnRemoveOrderDelegate(this.multiDataCache_RemoveSLOrderEvent);
			BaseApplication.App.MultiDataCache.RemoveTPOrderEvent -= new OnRemoveOrderDelegate(this.multiDataCache_RemoveTPOrderEvent);
		}

		/// <summary>
		/// Order matters: cache events are removed first so no update reaches a half-torn-down
		/// panel, indicators are removed while chartWrapper still exists because Indicators reads
		/// it, and the wrapper is disposed last before base.destroy.
		/// </summary>
		public override void destroy()
		{
			BaseApplication.App.MultiDataCache.AddOrderEvent -= new OnAddOrderDelegate(this.multiDataCache_AddOrderEvent);
			BaseApplication.App.MultiDataCache.AddPositionEvent -= new OnAddPositionDelegate(this.multiDataCache_AddPositionEvent);
			BaseApplication.App.MultiDataCache.AddSLOrderEvent -= new OnAddOrderDelegate(this.multiDataCache_AddSLOrderEvent);
			BaseApplication.App.MultiDataCache.AddTPOrderEvent -= new OnAddOrderDelegate(this.multiDataCache_AddTPOrderEvent);
			BaseApplication.App.MultiDataCache.RemoveOrderEvent -= new OnRemoveOrderDelegate(this.multiDataCache_RemoveOrderEvent);
			BaseApplication.App.MultiDataCache.RemovePositionEvent -= new OnRemovePositionDelegate(this.multiDataCache_RemovePositionEvent);
			BaseApplication.App.MultiDataCache.RemoveSLOrderEvent -= new OnRemoveOrderDelegate(this.multiDataCache_RemoveSLOrderEvent);
			BaseApplication.App.MultiDataCache.RemoveTPOrderEvent -= new OnRemoveOrderDelegate(this.multiDataCache_RemoveTPOrderEvent);
			BaseApplication.App.MultiDataCache.AfterLoad -= new LoadDelegate(this.MultiDataCache_AfterLoad);

			// Only exact PTLIndicator instances are visited, since Indicators filters by exact
			// type; each is marked as removed with its chart window before the cache drops it.
			for(int i = 0; i < this.Indicators.Count; i++)
			{
				IIndicator ind = (IIndicator) this.Indicators[i];
				
				PTLIndicator pInd = ind as PTLIndicator;
				if(pInd != null)
				{
					pInd.UninitializeReason = UninitializeReasonType.REASON_CHARTWINDOW_REMOVE;
				}
				
				FApp.MultiDataCache.RemoveIndicator(ind);
			}
			
			this.AllowDrop = false;
			
			Activated -= new EventHandler(this.chartPanel_Activated);
			this.Click -= new EventHandler(this.chartPanel_Click);
			
			FormClosed -= new FormClosedEventHandler(this.ChartPanel_form_close);
			
			// Quotes-table handlers are detached before pnlQuotes.destroy, so it raises nothing
			// into this panel.
			if(pnlQuotes != null)
			{
				pnlQuotes.SymbolChanged -= new StringHandler(this.pnlQuotes_SymbolChanged);
				pnlQuotes.PeriodChanged -= new QuotesPanel.PeriodChangedHandler(this.pnlQuotes_PeriodChanged);

				if(chartWrapper != null)
				{
					((ChartWrapper)chartWrapper).PropertiesClick -= new EventHandler(quotesPanel1_PropertiesClick);
					((ChartWrapper)chartWrapper).ApllyProperties -= new EventHandler(quotesPanel1_ApllyProperties);
					((ChartWrapper)chartWrapper).AmountChanged -= new ChartWrapper.AmountCahngedHandler(ChartPanel_TextBoxSizeChanged);
				}
				pnlQuotes.ControlChanged -= new EventHandler(pnlQuotes_ControlChanged);
				
				pnlQuotes.destroy();
				pnlQuotes = null;
			}
			
			list2 = null;
			
			if(chartWrapper != null)
			{
				ChartWrapper chartWrapper_real = (ChartWrapper) chartWrapper;
				
				chartWrapper_real.AskForScriptsLookup -= new AskForScriptsLookupDelegate(this.chartWrapper_AskForScriptsLookup);
				chartWrapper_real.AskForSymbolLookup -= new AskForScriptsLookupDelegate(this.chartWrapper_AskForSymbolLookup);
				chartWrapper_real.AskForSymbol -= new AskForSymbolDelegate(chartWrapper_AskForSymbol);
				chartWrapper.OnSetNewOrderEvent -= new SetNewOrderDelegate(this.chartWrapper_OnSetNewOrderEvent);
				chartWrapper.OnAskForVisualOrderBarTextEvent -= new AskForVisualOrderBarTextDelegate(this.chartWrapper_OnSetSLTPforOrderEvent);
				chartWrapper.OnAskForAmountParamsEvent -= new AskForAmountParamsDelegate(this.chartWrapper_OnAskForVisualOrderBarTextEvent);
				chartWrapper.OnSetNewOrderAmountEvent -= new SetNewOrderAmountDelegate(this.chartWrapper_OnSetNewOrderAmountEvent);
				chartWrapper_real.AskForScriptsLookup -= new AskForScriptsLookupDelegate(this.chartWrapper_AskForScriptsLookup);
				chartWrapper_real.AskForSymbolLookup -= new AskForScriptsLookupDelegate(this.chartWrapper_AskForSymbolLookup);
				chartWrapper_real.AskForSymbol -= new AskForSymbolDelegate(chartWrapper_AskForSymbol);
				
				chartWrapper_real.ShowNews -= new IDHandler(this.chartWrapper_ShowNews);
				
				chartWrapper_real.ModifyOrder -= new IDHandler(this.chartWrapper_ModifyOrder);
				chartWrapper_real.ModifyPosition -= new IDHandler(this.chartWrapper_ModifyPosition);
				chartWrapper_real.ClosePosition -= new IDHandler(this.chartWrapper_CancelPosition);
				
				chartWrapper_real.CashItemChanged -= new ChangeChartNameDelegate(chartWrapper_CashItemChanged);
				chartWrapper_real.EditScript -= new ScriptHandler(this.chartWrapper_GenerateScript);
				chartWrapper_real.GenerateScript -= new GenerateScriptHandler(this.chartWrapper_EditScript);
				chartWrapper_real.OnSetSLTPforOrderEvent -= new SetNewOrderDelegate(doSLTPScreenAbs);
				chartWrapper_real.MultiSymbolChanged -= new EventHandler(chartWrapper_MultiSymbolChanged);
				chartWrapper.DropOperation -= new Const.OnDropOperation(this.list1_DropOperation);
			}
			
			
			// Each menu is cleared and its field nulled; menus never created are skipped.
			if(positionMenu != null)
			{
				positionMenu.Items.Clear();
				positionMenu=null;
			}
			if(ordersMenu != null)
			{
				ordersMenu.Items.Clear();
				ordersMenu=null;
			}
			if(slMenu != null)
			{
				slMenu.Items.Clear();
				slMenu=null;
			}
			if(tpMenu != null)
			{
				tpMenu.Items.Clear();
				tpMenu=null;
			}
			if(alertsMenu != null)
			{
				alertsMenu.Items.Clear();
				alertsMenu=null;
			}
			if(newsMenu != null)
			{
				newsMenu.Items.Clear();
				newsMenu=null;
			}
			if(eventsMenu != null)
			{
				eventsMenu.Items.Clear();
				eventsMenu=null;
			}
			
			if(chartWrapper != null)
			{
				((IDisposable)chartWrapper).Dispose();
				chartWrapper = null;
			}
			
			base.destroy();
		}

		/// <summary>
		/// Redraws only when the loaded data cache is the one behind the chart's main symbol;
		/// positions and orders pass the account filter, positions must also match a chart symbol,
		/// and orders must be parents, whose SL/TP are drawn with them.
		/// </summary>
		private void MultiDataCache_AfterLoad(BaseDataCache curItem)
		{
			string symbol = this.getSymbol();
			if( symbol == null )
			{
				return;
			}
			// The cast runs before any null check, so this handler throws if it fires after
			// destroy has cleared chartWrapper.
			List<string> ls = ((ChartWrapper)chartWrapper).GetAllChartSymbols();
			ls.Add("TEST_INSTRUMENT");
			
			IInstrument newsDC = this.FApp.MultiDataCache.getInstrumentByName(symbol);
			if((newsDC!=null) && (newsDC.DataCache == curItem) && ( curItem != null))//only when news or position came for current symbol
			{
				if(chartWrapper != null)
					chartWrapper.removeAllTrades();
				
				ArrayList positions = curItem.PositionsList;
				if(positions != null)
				{
					foreach(Position pos in positions)
					{

						// An empty chartAccountList accepts every account; otherwise the account
						// text must match an entry exactly.
						if( this.chartAccountList.Count == 0 || this.chartAccountList.Contains(pos.Account.ToString()) )
						{
							if(ls.Contains(pos.Symbol))
							{
								this.addPosition(pos, false);
								if(pos.SLOrder != null)
								{
									this.addSLOrder(pos, false);
								}
								if(pos.TPOrder != null)
								{
									this.addTPOrder(pos, false);
								}
							}
						}
					}
				}
				
				ArrayList orders = curItem.ActiveOrdersList(true);
				foreach(Order order in orders)
				{
					if(this.chartAccountList.Count == 0 || this.chartAccountList.Contains(order.Account.ToString()))
					{
						if(order.DataCache.CheckOrderParent(order,true))
						{
							this.addOrder(order, false);
						}
					}
				}
				
				// Every news item of the data cache and every event from the global events cache
				// is drawn, without account or symbol filtering.
				ArrayList news = curItem.NewsList;
				foreach(News n in news)
				{
					addNews(n, false);
				}
				List<Event> evs = FApp.MultiDataCache.EventsCache.GetEvents();
				foreach(Event report in evs)
				{
					this.addEvent(report, false);
				}
				
				((ChartWrapper)chartWrapper).UpdateHistory();
				this.Refresh();
			}

			// Runs whether or not a redraw happened, falling back to the first default instrument
			// without notifying linked panels.
			if(!this.FApp.MultiDataCache.CheckInstrumentAvailable(this.getSymbol()))
			{
				IInstrument inst = this.FApp.MultiDataCache.FirstDefaultInstrument;
				if(inst != null)
				{
					this.changeSymbol(inst.Name, false );
				}
			}
		}
		
		/// <summary>
		/// Fixed identifier, not the chart's symbol or title.
		/// </summary>
		public override string ToString()
		{
			return "CHARTPANEL";
		}
		
		#region EVENTS
		#region EVENTS CHART_PANEL
		/// <summary>
		/// Printing passes null sender and arguments to the wrapper's print handler.
		/// </summary>
		public void actionPrintChart(Object sender, System.EventArgs e)
		{
			chartWrapper.clickPrint(null, null);
		}

		public void actionExportChart(Object sender, System.EventArgs e)
		{
			chartWrapper.ExportHistoryToFile();
		}

		#endregion //EVENTS CHART_PANEL
		#endregion //EVENTS

  		/// <summary>
  		/// Called by the constructor after the wrapper is added; it only sets the scale base and
  		/// Name "Chart".
  		/// </summary>
  		private void InitializeComponent()
		{
			//
			// this
			//
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.Name = "Chart";
		}
		
		#region IChartPanel interface
		/// <summary>
		/// Ignored while this panel is itself changing symbol, so a linked panel echoing the change
		/// back cannot start a loop; equal names are ignored too.
		/// </summary>
		public void symbolChanged(string oldName, string newName)
		{
			if( !_propagateSymbolChange && oldName != newName )
			{
				changeSymbol(newName, true );
			}
		}
		
		/// <summary>
		/// True only for the span of a changeSymbol call, set before and cleared after.
		/// </summary>
		bool _propagateSymbolChange = false;

  		/// <summary>
  		/// The wrapper switches first, then the base notifies linked panels when asked, with the
  		/// flag set so their echoes are ignored.
  		/// </summary>
  		public override void changeSymbol(string newName, bool notifyLinkingPanels)
  		{
			_propagateSymbolChange = true;
  			if( chartWrapper != null )
  			chartWrapper.changeSymbol(newName);
  			base.changeSymbol(newName, notifyLinkingPanels);
  			_propagateSymbolChange = false;
  		}

  		/// <summary>
  		/// "All" clears the filter; otherwise the comma list becomes entries with empty ones
  		/// dropped, so "A1,,B2" gives A1 and B2, while "A1, B2" keeps the leading space in " B2".
  		/// </summary>
  		public override void changeAccount(string newName, bool notifyLinkingPanels)
  		{
  			chartAccountList.Clear();

  			if( newName != "All" )
  			{
  				string[] _accounts = newName.Split(new Char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
  				for( int i = 0; i < _accounts.Length; i++)
  				{
					chartAccountList.Add(_accounts[i]);
  				}
  			}
			// The redraw runs with the new filter before the wrapper is given the list, and the
			// title follows last.
			if((chartWrapper != null) && (chartWrapper.Symbol != null))
				populate(this.FApp.MultiDataCache.GetDataCacheByString(chartWrapper.Symbol));
			
  			
			if(chartWrapper != null)
				chartWrapper.AllowedAccounts = chartAccountList;
  			
			updateChartTitle();
  		}

		/// <summary>
		/// Linking state 1 clears the account filter, redraws and refreshes the title; other states
		/// only reach the base.
		/// </summary>
		public override void setLinked(int l)
		{
			base.setLinked(l);
			if(l == 1)
			{
				chartAccountList.Clear();
				if((chartWrapper != null) && (chartWrapper.Symbol != null))
					populate(this.FApp.MultiDataCache.GetDataCacheByString(chartWrapper.Symbol));
				
				updateChartTitle();
			}
		}
		/// <summary>
		/// Switches the wrapper and redraws from the new symbol's data cache, but skips
		/// base.changeSymbol, so linked panels are not told.
		/// </summary>
		public void changeSymbol(string newName)
		{
			_propagateSymbolChange = true;
			if( chartWrapper != null )
				chartWrapper.changeSymbol(newName);
			populate(this.FApp.MultiDataCache.GetDataCacheByString(newName));
			_propagateSymbolChange = false;
  		}
		
  		/// <summary>
  		/// Read straight from the wrapper, so it throws after destroy has cleared chartWrapper.
  		/// </summary>
  		public override String getSymbol()
  		{
  			return (String) chartWrapper.getSymbol();
  		}
  		
  		#region IChartPanel Members


		/// <summary>
		/// The wrapper itself serves as the graph object provider.
		/// </summary>
		public IGraphObjectProvider GraphObjectsController
		{
			get { return this.chartWrapper; }
		}

  		#endregion

		#endregion //IChartPanel interface
		private void chartPanel_Activated(object sender, EventArgs e)
		{
			if(chartWrapper != null)
				chartWrapper.setFocus();
		}

		private void chartPanel_Click(object sender, EventArgs e)
		{
			if(chartWrapper != null)
				chartWrapper.setFocus();
		}
		#region ChartsInterfaces

		/// <summary>
		/// Empty body; clicks on bars do nothing here.
		/// </summary>
		public void clickOnBarActoin(float price)
		{
		}

		#endregion
		
		/// <summary>
		/// A failure while localizing the wrapper is logged and not rethrown, so the base settings
		/// still apply.
		/// </summary>
		public override void UpdateSettings(bool showLots)
		{			
			base.UpdateSettings(showLots);
			
			try
			{
				((ChartWrapper) chartWrapper).Localize();
			}
			catch(Exception ex)
			{
				Utils.log(ex.Message);
			}
		}

		/// <summary>
		/// Adds hidden properties on top of the base set: viewMode always, allMode only once a
		/// quotes table exists, saved only while closing.
		/// </summary>
		public override ArrayList Properties
		{
			get
			{
				ArrayList props = base.Properties;
				DynProperty prop = new DynProperty("viewMode", (int)_viewMode, (int)DynProperty.TypeOfProterty.returnValue,"hidden");
				props.Add(prop);
				if(pnlQuotes != null)
				{
					prop = new DynProperty("allMode", pnlQuotes.IsAllQuotesMode, (int)DynProperty.TypeOfProterty.saveOnlyWhileCloseNoDefault,"hidden");
					props.Add(prop);
				}
				
				return props;
			}

			set
			{
				base.Properties = value;
			}
		}
		
		/// <summary>
		/// viewMode is restored before allMode because switching to Table creates pnlQuotes, which
		/// SetAllMode needs; viewMode's value must be a boxed int.
		/// </summary>
		public override void callBack(ArrayList properties)
		{
			base.callBack(properties);
			
			DynProperty viewProp = DynProperty.getPropertyByName(properties, "viewMode");
			if(viewProp != null && viewProp.Value != null && ((int)viewProp.Value == (int)SelectedTableViewMode.Table))
			{
				SetViewMode(SelectedTableViewMode.Table);
			}
			viewProp = DynProperty.getPropertyByName(properties, "allMode");
			// Only a saved all-quotes mode is restored; otherwise the table stays on the chart's item.
			if(viewProp != null && viewProp.Value is bool && (bool)viewProp.Value)
			{
				if(pnlQuotes != null)
					pnlQuotes.SetAllMode();
			}
		}

		/// <summary>
		/// base.OnKeyDown is not called, so KeyDown event subscribers of this form are not raised;
		/// keys are skipped while the alert control has an active control.
		/// </summary>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			if(chartWrapper != null)
			{
				ChartWrapper chart = (ChartWrapper) chartWrapper;
				if(chart.chartAlertControl != null)
				if(chart.chartAlertControl.ActiveControl != null)
				{
						return;
				}
				// The wrapper's own controls pass their keys to keyDowned; the panel (KeyPreview) would run it a second time.
				if (chart.ContainsFocus)
					return;
	
				chart.keyDowned(this, e);
			}
		}
		
	}
}
