/*
 * Shows one Basket in a docked panel: a grid (list2) with one BasketOrderItem row per basket
 * order, and a bottom bar (BasketBottomPanel) with account, route, submit, auto, distribute and
 * weight/shares controls. The constructor subscribes to the basket's BasketUpdated, UpdateCommited
 * and OnSubmit events, so basket changes flow back into the bar through UpdateAll and into row
 * editability through FBasket_OnSubmit. Grid edits pass through list2_BeforeEditItem, which seeds
 * the cell editor, and list2_ItemStartsEdit, which writes the edited value into the BasketOrder.
 * Properties and callBack save and restore the basket as flat indexed DynProperty entries.
 * populate reloads accounts and routes from the MultiDataCache and then redraws the totals.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Xml;
using Crownwood.DotNetMagic.Docking;
using com.bravoro.zendetro.gui;
using com.bravoro.zendetro.gui.element;
using com.bravoro.zendetro.cache;

using com.bravoro.zendetro.util;
using com.bravoro.zendetro.message;


namespace com.bravoro.zendetro.controls.panels
{
	public class BasketPanel : LinkingCompositPanel
	{
		/// <summary>
		/// Grid column indexes that match the header array built in jbInit: 3 is Price, 11 is
		/// Quantity, 14 is Lock and 15 is the submit button. Columns without a constant here
		/// (Company, %, bid, ask, Last, subtotal, status, event) get no edit handling in this
		/// class.
		/// </summary>
		private const int COL_INSTRUMENT = 0;
		private const int COL_ACTIVE = 1;
		private const int COL_PRICE = 3;
		private const int COL_ACTION = 4;
		private const int COL_TYPE = 6;
		private const int COL_QUANTITY = 11;
		private const int COL_LOCKED = 14;
		private const int COL_BUTTON = 15;

		/// <summary>
		/// Bottom bar whose controls the constructor wires to the click and value handlers in the
		/// basket_init region.
		/// </summary>
		private BasketBottomPanel	FBottomPanel;
		private Basket						FBasket;
		/// <summary>
		/// Route names that routeButton cycles through. This is null when the cache offers fewer
		/// than two routes; FRouteIndex is then -1 and the button is disabled.
		/// </summary>
		private string[]					FRoutes;
		private int								FRouteIndex;
		/// <summary>
		/// Copied from settings in the constructor and in UpdateSettings. The edit handlers read
		/// FApp.Settings.ShowLots directly instead.
		/// </summary>
		private bool			fShowLots;

		public Basket Basket 
		{
			get
			{
				return FBasket;
			}
		}


		/// <summary>
		/// The bottom bar and grid are built before FBasket is assigned, and the basket events are
		/// subscribed after that.
		/// </summary>
		public BasketPanel( BaseApplication app, Basket basket)
			: base(app)
		{
			FApp = app;

			FBottomPanel = new BasketBottomPanel();
			FBottomPanel.HeaderVisible = false;
			this.AddBottomPanel( FBottomPanel );
			this.BottomPanelExpanded = true;
			this.BottomPanelVisible = true;
			this.BottomResizeEnabled = false;
			this.BottomPanel.Text = "";
			this.TopPanelVisible = false;
			this.RightPanelVisible = false;
			this.LeftPanelVisible = false;

			this.Icon = Resources.getIcon("resources.panels.icons.basket.ico");
			this.jbInit();
			this.VisName = basket.Name;
			this.Name=Resources.getResource("panel.basket");
			this.dockState = State.DockBottom;
			Text=Resources.getResource("panel.basket");
			this.AddMainPanel(list2);
			FBasket = basket;
			FBasket.BasketUpdated += new EventHandler( FBasket_BasketUpdated );
			FBasket.UpdateCommited += new EventHandler( FBasket_UpdateCommited );
			FBasket.OnSubmit +=new com.bravoro.zendetro.cache.SubmitDelegate(FBasket_OnSubmit);
			// Called once directly so the bar shows the basket's totals immediately. The numeric
			// box's ValueChanged handler is attached only after this call, so the Value that
			// UpdateAll sets here is not written back into FBasket.MaxBpCommited.
			FBasket_BasketUpdated( FBasket, EventArgs.Empty );
			FBottomPanel.maxBpCommitNumeric.Leave += new EventHandler( this.maxBpCommitNumeric_Leave );
			FBottomPanel.maxBpCommitNumeric.ValueChanged += new EventHandler( this.maxBpCommitNumeric_ValueChanged );			
			FBottomPanel.accountCombobox.SelectedIndexChanged +=new EventHandler(this.accountCombobox_SelectedIndexChanged);
			FBottomPanel.routeButton.Click +=new EventHandler(this.routeButton_Click);
			FBottomPanel.submitButton.Click +=new EventHandler(this.submitButton_Click);
			FBottomPanel.autoButton.Click += new EventHandler(this.autoButton_Click);
			FBottomPanel.distWeightButton.Click +=new EventHandler(this.distWeightButton_Click);
			FBottomPanel.weightSharesButton.Click +=new EventHandler(this.weightSharesButton_Click);

			fShowLots = FApp.Settings.ShowLots;
		}

		/// <summary>
		/// Incoming messages are ignored; the panel updates from basket events.
		/// </summary>
		public override void newMessage(com.bravoro.zendetro.message.Message mess)
		{
		}

		/// <summary>
		/// Clears the basket and disposes every row before the base teardown runs.
		/// </summary>
		public override void destroy()
		{
			removeAllSymbols();
			base.destroy();
		}

		/// <summary>
		/// The order matters: updateRoutes sets FRoutes, and UpdateAll reads it to decide whether
		/// routeButton is enabled.
		/// </summary>
		public override void populate()
		{
			updateAccounts();
			updateRoutes();
			UpdateAll( FBasket );
			list2.Resort();
		}

		public void updateAccounts()
		{
			// OperAccount is typed as object, while the combo holds the FullAccString strings
			// built below.
			object operAccount = FBasket.OperAccount;
			Account[] accounts = FApp.MultiDataCache.getSortedAccounts();
			string[] acc = new string[ accounts.Length ];
			for (int i = 0; i < accounts.Length; i++)
			{
				acc[ i ] = accounts[ i ].FullAccString;
			}
			FBottomPanel.accountCombobox.Items.Clear();
			FBottomPanel.accountCombobox.Items.AddRange( acc );
			if (FBottomPanel.accountCombobox.Items.Count > 0)
			{
				// Selecting index 0 raises SelectedIndexChanged, which writes that account into
				// FBasket.OperAccount, so the account the basket had is read before the list is
				// refilled.
				FBottomPanel.accountCombobox.SelectedIndex = 0;
			}
			if (operAccount != null)
			{
				FBottomPanel.accountCombobox.SelectedItem = operAccount;
			}
			else
			{
				if ( FBottomPanel.accountCombobox.Items.Count > 0)
				{
					FBottomPanel.accountCombobox.SelectedIndex = 0;
				}
			}
		}
		/// <summary>
		/// Two or more routes enable the cycling button, starting at the first route. A single
		/// route is used silently and the button is hidden. A null or empty array gives an empty
		/// route and a hidden button. For example, {"A","B","C"} gives Route "A" at index 0, and
		/// {"A"} gives Route "A" with FRoutes null.
		/// </summary>
		public void updateRoutes()
		{
			string[] tmpRoutes =	FApp.MultiDataCache.RoutesArray;
			if ((tmpRoutes != null) && (tmpRoutes.Length > 1))
			{
				FRoutes = tmpRoutes;
				FRouteIndex = 0;
				FBottomPanel.routeButton.Enabled = true;
				FBottomPanel.routeButton.Text = "";
				FBasket.Route = tmpRoutes[ 0 ];
				FBottomPanel.routeButton.Text = FBasket.Route;
			}
			else
			{
				FRoutes = null;
				FRouteIndex = -1;
				FBottomPanel.routeButton.Enabled = false;
				FBottomPanel.routeButton.Text = "";
				if (tmpRoutes != null && tmpRoutes.Length == 1)
				{
					FBasket.Route = tmpRoutes[ 0 ];
				}
				else
				{
					FBasket.Route = "";
				}
				FBottomPanel.routeButton.Visible = false;
			}
		}

		/// <summary>
		/// Ends any open cell edit, then refires every row so its cells redraw under the new
		/// ShowLots value. The rows are copied into a list first, so the loop iterates a snapshot
		/// rather than list2.rows itself.
		/// </summary>
		public override void UpdateSettings( bool showLots)
		{
			fShowLots = showLots;
			if (list2.table.IsEditing)
			{
				list2.table.CompleteEditing( false );
			}
			ArrayList list = new ArrayList();
			foreach (object o in list2.rows.Values)
			{
				list.Add(o);
			}
			foreach (BasketOrderItem item in list)
			{
				item.fireUpdate();
			}
		}



		/// <summary>
		/// Adds the remove-symbol popup entry and builds the 16-column grid. The header texts,
		/// widths, per-column codes, flags and resource keys are parallel arrays of 16 entries
		/// each, indexed like the COL_ constants.
		/// </summary>
		public override void jbInit()
		{

			ToolStripMenuItem sep1 = new ToolStripMenuItem(Resources.getResource("subscr.popup.remove_symbol"));
			sep1.Click += new EventHandler( removeSymbol );
			this.popupMenu1.Items.Add( sep1 );

			addMenusToEnd(true);
			list2 = new SelectedTableNew( popupMenu1,
				new string[]{
											Resources.getResource("inf.instrum"),
											Resources.getResource("inf.active"),
											Resources.getResource("inf.Company"),
											Resources.getResource("inf.Price"),
											Resources.getResource("inf.action"),
											"%",
											Resources.getResource("inf.type"),
											Resources.getResource("inf.bid"),
											Resources.getResource("inf.ask"),
											Resources.getResource("inf.Last"),
											Resources.getResource("inf.subtotal"),
											Resources.getResource("inf.quantity"), 
											Resources.getResource("inf.status"),
											Resources.getResource("inf.event"),
											Resources.getResource("inf.lock"),
											Resources.getResource("inf.submit_order")
				},
				new double[]{
											70,
											70,
											70,
											70,
											70,
											70,
											70,
											70,
											70,
											70,
											70,
											70,
											70,
											70,
											70,
											70		},
				true,
				new int[]{
											0,
											120,
											0,
											3,	
											0,		
											0,
											0,
											1,
											1,
											1,
											0,
											3,	
											0,
											0,
											121,
											0	},
				new bool[] 
				{	
					false,
					false,
					false,
					false,
					false,
					false,
					false,
					false,
					false,
					false,
					false,
					false,
					false,
					false,
					false,
					false
				},			
					-1,
					new string[] 
					{
											"inf.instrum",
											"inf.active",
											"inf.Company",
											"inf.Price",
											"inf.action",
											"%",
											"inf.type",
											"inf.bid",
											"inf.ask",
											"inf.Last",
											"inf.subtotal",
											"inf.quantity", 
											"inf.status",
											"inf.event",
											"inf.lock",
											"inf.submit_order",
		});
			// The Company, bid and ask columns start hidden.
			list2.setDisplayed(  2, false );
			list2.setDisplayed(  7, false );
			list2.setDisplayed(  8, false );			

			list2.addToEnd = true;
			list2.table.ColumnHeaderContextMenu.UpdateMenuItems();

			list2.TypesOfItems = this.singleTypes;
			list2.DropOperation += new Const.OnDropOperation(list1_DropOperation);

			this.Bounds = new Rectangle( 0, 0, 800, 307);

			this.Controls.Add( list2 );

			list2.Dock = DockStyle.Fill;
			list2.BringToFront();

			list2.table.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
			// A blank row at the end lets the user type a symbol. NewRowNeeded calls
			// list2_NewItem, which creates the backing item, but the order joins FBasket only once
			// list2_ItemStartsEdit accepts a symbol.
			list2.table.AllowUserAddRows = true;
			clickAutosize( null, null );
			list2.table.NewRowNeeded +=new AdvancedDataGridView.Handler(list2_NewItem);	
			// AfterEditItem runs list2_ItemStartsEdit, which commits the edited values.
			// BeforeEditItem prepares the editors.
			list2.AfterEditItem +=new SelectedTableNew.EditItemHandler(this.list2_ItemStartsEdit);
			list2.BeforeEditItem +=new SelectedTableNew.EditItemHandler(this.list2_BeforeEditItem);
			list2.AfterCheckItem +=new SelectedTableNew.CheckBoxClickedItemHandler(this.list2_AfterCheckItem);
			list2.AfterButtonItem +=new SelectedTableNew.ButtonClickedItemHandler(this.list2_buttonClick);
		}

		public override string ToString()
		{
			return "BASKETPANEL";
		}

		/// <summary>
		/// Ends any open edit. Then, for each selected row, it disposes the row, removes its order
		/// from FBasket and drops the row from the grid by ItemId. list2_KeyDown calls this with
		/// null arguments.
		/// </summary>
		public virtual void removeSymbol( object sender, EventArgs e ) 
		{
			if ( list2 != null) 
			{
				list2.table.CompleteEditing( false );
				ArrayList items = list2.SelectedItems;
				for ( int p=0; p < items.Count ; p++ ) 
				{
					BasketOrderItem soi = (BasketOrderItem)items[ p ];
					soi.Dispose();
					FBasket.Remove( soi.BasketOrder );
					list2.removeItem( soi.ItemId );
				}
			}
		}
		/// <summary>
		/// Clears the basket first, then disposes every row from a snapshot of list2.rows before
		/// clearing the grid. A null basket or a null grid is skipped.
		/// </summary>
		public virtual void removeAllSymbols() 
		{
			if ( FBasket != null )
			{
				FBasket.Clear();
			}
			ArrayList items = new ArrayList();
			if ( list2 != null) 
			{
				foreach( object o in list2.rows.Values )
				{
					items.Add(o);
				}
				foreach ( BasketOrderItem soi in items ) 
				{
					soi.Dispose();
				}
				list2.clearAll();
			}
		}

		/// <summary>
		/// Returns the instrument name of the first selected row. It returns an empty string when
		/// nothing is selected or when the lookup throws for any reason.
		/// </summary>
		public override string getSymbol()
		{
			try
			{
				if( list2.SelectedItems.Count > 0 )
				{
					return 
						((BasketOrderItem)list2.SelectedItems[0]).BasketOrder.Instrument.Name;
				}
				else
				{
					return "";
				}
			}
			catch //at least indexOutOfBoundException
			{
				return "";
			}
		}
		/// <summary>
		/// Flattens the basket into hidden DynProperty entries: three basket-level values, a count,
		/// and then seven entries per order with its index as a suffix (symbol#0 through locked#0).
		/// With 2 orders this adds 3 + 1 + 14 = 18 entries. callBack reads the same keys, so the
		/// names must stay in step. Any exception is logged and the list built so far is returned.
		/// </summary>
		public override ArrayList Properties {
			get 
			{
				ArrayList list = base.Properties;
				try {
					list.Add(new com.bravoro.zendetro.util.DynProperty("maxBpCommited", FBasket.MaxBpCommited, 1, "hidden"));
					list.Add(new com.bravoro.zendetro.util.DynProperty("basketMode", FBasket.Mode, 0, "hidden"));
					list.Add(new com.bravoro.zendetro.util.DynProperty("basketAuto", FBasket.Auto, 4, "hidden"));
					int cc = FBasket.Count;
					list.Add(new com.bravoro.zendetro.util.DynProperty("basketCount", cc, 0, "hidden"));
					for (int i = 0; i < cc; i ++)
					{
						BasketOrder bo = FBasket[i];
						list.Add(new com.bravoro.zendetro.util.DynProperty("symbol#"+i, bo.Symbol, 3, "hidden"));
						list.Add(new com.bravoro.zendetro.util.DynProperty("active#"+i, bo.Active, 4, "hidden"));
						list.Add(new com.bravoro.zendetro.util.DynProperty("price#"+i, (double)bo.Price, 1, "hidden"));
						list.Add(new com.bravoro.zendetro.util.DynProperty("action#"+i, bo.Action, 0, "hidden"));
						list.Add(new com.bravoro.zendetro.util.DynProperty("type#"+i, bo.Type, 0, "hidden"));
						list.Add(new com.bravoro.zendetro.util.DynProperty("quantity#"+i, (double)bo.Quantity, 1, "hidden"));
						list.Add(new com.bravoro.zendetro.util.DynProperty("locked#"+i, bo.Locked, 4, "hidden"));

					}
				}
				catch(Exception ex)
				{
					com.bravoro.zendetro.util.Utils.log(ex.Message);
				}
				return list;
				
			}
		}

		/// <summary>
		/// Restores orders only when the basket is empty, so a panel that already holds orders
		/// keeps them. EnableBasketUpdated stays false while orders and basket settings are
		/// applied, and RecalcBPCommited runs once at the end.
		/// </summary>
		public override void callBack(ArrayList properties)
		{
			base.callBack(properties);
			if (FBasket.Count == 0)
			{
				FBasket.EnableBasketUpdated = false;
				int cc = (int)DynProperty.getPropValue(properties, "basketCount");
				for (int i = 0; i < cc; i ++)
				{
					BasketOrder bo = new BasketOrder(null, FApp);
					bo.SetSymbol((string)DynProperty.getPropValue(properties, "symbol#"+i));
					bo.Active = (bool)DynProperty.getPropValue(properties, "active#"+i);
					// Price and quantity were saved as double. A boxed double must be unboxed as
					// double before it can be narrowed to float.
					bo.Price = (float)(double)DynProperty.getPropValue(properties, "price#"+i);
					bo.Action = (int)DynProperty.getPropValue(properties, "action#"+i);
					bo.Type = (int)DynProperty.getPropValue(properties, "type#"+i);
					bo.Locked = (bool)DynProperty.getPropValue(properties, "locked#"+i);
					FBasket.AddOrder( bo );
					bo.Quantity = (float)(double)DynProperty.getPropValue(properties, "quantity#"+i);
					list2.addItem( new BasketOrderItem( bo, FApp, FApp.Settings ) );
				}
				FBasket.MaxBpCommited = (double)DynProperty.getPropValue(properties, "maxBpCommited");
				FBasket.Mode = (int)DynProperty.getPropValue(properties, "basketMode");
				FBasket.Auto = (bool)DynProperty.getPropValue(properties, "basketAuto");
				FBasket.EnableBasketUpdated = true;
				FBasket.RecalcBPCommited();
			}
		}

		
		#region BasketList
		/// <summary>
		/// Seeds the cell editor for the instrument, price or quantity column. Price uses the
		/// instrument's tick increment and precision. Quantity uses the amount precision and
		/// increment, with bounds 0 to 10,000,000. A row without an instrument, such as a blank new
		/// row, falls back to 4 decimals and steps of 0.0001.
		/// </summary>
		private void list2_BeforeEditItem( ITableItem item, int subID, object data, int aux )
		{
			BasketOrderItem bo = item as BasketOrderItem;
			if (bo != null)
			{
				switch (subID) 
				{
					case COL_INSTRUMENT:
						if (bo.BasketOrder.Instrument != null)
						{
							list2.SetSubItemProperty(bo, subID, SelectedTableNew.PropertyCode.Value, bo.BasketOrder.Instrument.Name);
						}
						else
						{
							list2.SetSubItemProperty(bo, subID, SelectedTableNew.PropertyCode.Value, "");
						}
						break;
					case COL_PRICE:
						if (bo.BasketOrder.Instrument != null)
						{
							list2.SetSubItemProperty(bo, subID, SelectedTableNew.PropertyCode.Value, (double)bo.BasketOrder.Price);
							list2.SetSubItemProperty(bo, subID, SelectedTableNew.PropertyCode.Increment, (decimal)bo.BasketOrder.GetIncrement());
							list2.SetSubItemProperty(bo, subID, SelectedTableNew.PropertyCode.DecimalPlaces, bo.BasketOrder.GetPrecision());
						}
						else
						{
							list2.SetSubItemProperty(bo, subID, SelectedTableNew.PropertyCode.Value, (double)bo.BasketOrder.Price);
							list2.SetSubItemProperty(bo, subID, SelectedTableNew.PropertyCode.Increment, (decimal)0.0001);
							list2.SetSubItemProperty(bo, subID, SelectedTableNew.PropertyCode.DecimalPlaces, 4);
						}
						break;
					case COL_QUANTITY:
					if (bo.BasketOrder.Instrument != null)
					{
						list2.SetSubItemProperty(bo, subID, SelectedTableNew.PropertyCode.DecimalPlaces, bo.BasketOrder.Instrument.DataCache.getAmountPrecision( bo.BasketOrder.Instrument.Name, FApp.Settings));
						list2.SetSubItemProperty(bo, subID, SelectedTableNew.PropertyCode.Minimum, 0.0M);
						list2.SetSubItemProperty(bo, subID, SelectedTableNew.PropertyCode.Maximum, (decimal)10000000.0);
						list2.SetSubItemProperty(bo, subID, SelectedTableNew.PropertyCode.Increment, (decimal)bo.BasketOrder.Instrument.DataCache.getAmountIncrement( bo.BasketOrder.Instrument.Name));
						// Quantity is stored in lots. With ShowLots off, the editor shows lots
						// times lot size, so 3 lots of size 100 shows 300. list2_ItemStartsEdit
						// divides the value back.
						if( FApp.Settings.ShowLots)
						{
							list2.SetSubItemProperty(bo, subID, SelectedTableNew.PropertyCode.Value, (double)bo.BasketOrder.Quantity);
						}
						else
						{
							list2.SetSubItemProperty(bo, subID, SelectedTableNew.PropertyCode.Value, (double)(bo.BasketOrder.Quantity * bo.BasketOrder.Instrument.DataCache.getLotSize( bo.BasketOrder.Instrument.Name, null)));
						}
					}
					else
					{
						list2.SetSubItemProperty(bo, subID, SelectedTableNew.PropertyCode.DecimalPlaces, 4);
						list2.SetSubItemProperty(bo, subID, SelectedTableNew.PropertyCode.Minimum, 0.0M);
						list2.SetSubItemProperty(bo, subID, SelectedTableNew.PropertyCode.Maximum, (decimal)10000000.0);
						list2.SetSubItemProperty(bo, subID, SelectedTableNew.PropertyCode.Increment, (decimal)0.0001);
						list2.SetSubItemProperty(bo, subID, SelectedTableNew.PropertyCode.Value, (double)bo.BasketOrder.Quantity);
					}
						break;
				}
			}
		}
		/// <summary>
		/// Commits an edited cell into the row's BasketOrder. In the instrument column, a blank
		/// symbol deletes the row. A new row (Owner null) is checked for a duplicate symbol and for
		/// instrument availability before it joins FBasket. An order already in a basket is renamed
		/// through ChangeSymbol.
		/// </summary>
		private void list2_ItemStartsEdit( ITableItem item, int subID, object data, int aux )
		{
			BasketOrderItem bo = item as BasketOrderItem;
			switch(subID)
			{
				case COL_INSTRUMENT:
					if( data == null ) data = "";
					string symbol = ((string)data).ToUpper();
					if( symbol.Trim().Length == 0)
					{
						Basket owner = bo.BasketOrder.Owner;
						if( owner != null )
						{
							owner.Remove( bo.BasketOrder );
						}
						bo.Dispose();
						list2.removeItem( bo.ItemId );
						return;
					}
					if ( bo.BasketOrder.Owner == null )
					{
						if( FBasket.ContainsSymbol( symbol ) )
						{
							MessageBox.Show(Resources.getResource("This basket already contains symbol")+" "+symbol, Resources.getResource("Error"), MessageBoxButtons.OK);
							// On rejection the cell is blanked and put back into edit mode, and
							// the order stays outside the basket.
							list2.SetSubItemProperty( bo, COL_INSTRUMENT, SelectedTableNew.PropertyCode.Value, "" );
							list2.SetSubItemProperty( bo, COL_INSTRUMENT, SelectedTableNew.PropertyCode.EditingActive, true );
							this.list2.table.flag = true;
							return;
						}
						else if(!( FApp.MultiDataCache.CheckInstrumentAvailable(symbol)))
						{
							MessageBox.Show(Resources.getResource("Invalid instrumentName")+" "+symbol, Resources.getResource("Error"), MessageBoxButtons.OK);
							list2.SetSubItemProperty( bo, COL_INSTRUMENT, SelectedTableNew.PropertyCode.Value, "" );
							list2.SetSubItemProperty( bo, COL_INSTRUMENT, SelectedTableNew.PropertyCode.EditingActive, true );
							this.list2.table.flag = true;
							return;
						
						}
						else
						{
							bo.BasketOrder.SetSymbol( symbol );
							FBasket.AddOrder( bo.BasketOrder );
							list2.updateItem( bo );
						}
					}
					else
					{
						FBasket.ChangeSymbol( symbol, bo.BasketOrder );
						list2.updateItem( bo );
					}
					break;
				case COL_PRICE:
					bo.BasketOrder.Price = (float)(double)data;
					bo.fireUpdate();
					break;
				case COL_ACTION:
					bo.BasketOrder.Action = Const.getBuySell((string)data);
					bo.fireUpdate();
					break;
				case COL_TYPE:
					bo.BasketOrder.Type = Const.getOrderTypeByName((string)data);
					// Column 3 is Price; it becomes editable only for the three order type codes
					// listed.
					list2.SetSubItemProperty(bo,3,SelectedTableNew.PropertyCode.Editable, 
																										(
																											bo.BasketOrder.Type == 10030 || 
																											bo.BasketOrder.Type == 10033 ||
																											bo.BasketOrder.Type == 10073
																										));
					bo.fireUpdate();
					break;
				case COL_QUANTITY:
					// With ShowLots off the edited value is in shares and is converted back to
					// lots: 300 entered with a lot size of 100 stores 3. Without an instrument the
					// value is stored unchanged.
					if( FApp.Settings.ShowLots)
					{
						bo.BasketOrder.Quantity = (float)(double)data;
					}
					else if( bo.BasketOrder.Instrument != null)
					{
						bo.BasketOrder.Quantity = (float)(double)data / (float)bo.BasketOrder.Instrument.DataCache.getLotSize( bo.BasketOrder.Instrument.Name, null);
					}
					else
					{
						bo.BasketOrder.Quantity = (float)(double)data;
					}
					bo.fireUpdate(); 
					// With Auto on, a quantity change calls DistWeight with this order.
					if( FBasket.Auto)
					{
						FBasket.DistWeight( bo.BasketOrder );
					}

					break;
			}
		}

		/// <summary>
		/// Active sets the order's flag. Locked also switches the row's editable columns through
		/// list2_SetItemReadonly. The method returns true for every column.
		/// </summary>
		private bool list2_AfterCheckItem( ITableItem item, int subID, bool on )
		{
			BasketOrderItem bo = item as BasketOrderItem;
			switch(subID)
			{
				case COL_ACTIVE:
					if ( bo != null)
					{
						bo.BasketOrder.Active = on;
						bo.fireUpdate();
					}
					break;
				case COL_LOCKED:
					if ( bo != null)
					{
						bo.BasketOrder.Locked = on;
						this.list2_SetItemReadonly(bo.BasketOrder.Locked, item);
						bo.fireUpdate();
					}
					break;
			}
			return true;
		}

		/// <summary>
		/// Locking makes the instrument, price, action, type, quantity and submit-button cells
		/// read-only; unlocking sets all six editable again.
		/// </summary>
		private void list2_SetItemReadonly(bool locked, ITableItem bo)
		{
			list2.SetSubItemProperty(bo,COL_INSTRUMENT,SelectedTableNew.PropertyCode.Editable, !locked);
			list2.SetSubItemProperty(bo,COL_PRICE,	SelectedTableNew.PropertyCode.Editable, !locked);
			list2.SetSubItemProperty(bo,COL_ACTION,	SelectedTableNew.PropertyCode.Editable, !locked);
			list2.SetSubItemProperty(bo,COL_TYPE,	SelectedTableNew.PropertyCode.Editable, !locked);
			list2.SetSubItemProperty(bo,COL_QUANTITY,	SelectedTableNew.PropertyCode.Editable, !locked);
			list2.SetSubItemProperty(bo,COL_BUTTON,	SelectedTableNew.PropertyCode.Editable, !locked);
		}

		/// <summary>
		/// Submits only this row's order, and only when the order belongs to a basket. A blank new
		/// row has no Owner.
		/// </summary>
		private void list2_buttonClick( ITableItem item, int subID)
		{
			BasketOrderItem bo = item as BasketOrderItem;
			BasketOrder fb = bo.BasketOrder;
			if (fb.Owner != null)
			{
				fb.Owner.BeginSubmit( fb );
			}	
		}

		/// <summary>
		/// Creates an ownerless BasketOrder, adds its item to list2 and returns the grid row index
		/// that the new item landed on.
		/// </summary>
		private int list2_NewItem()
		{
			BasketOrder temp = new BasketOrder(null, this.App);
			BasketOrderItem tmpOI = new BasketOrderItem( temp, FApp, FApp.Settings);
			list2.addItem( (ITableItem)tmpOI );
			System.Windows.Forms.DataGridViewRow tmp = (System.Windows.Forms.DataGridViewRow)list2.rowItems[tmpOI.ItemId];
			return tmp.Index;
		}
		#endregion

		public override XmlElement XmlSettingsTemplate
		{
			get
			{
				return base.XmlSettingsTemplate;
			}
			set
			{
				base.XmlSettingsTemplate = value;
			}
		}

		#region basket_init

		/// <summary>
		/// Cycles FRoutes with wraparound, so with 3 routes the index goes 1, 2, 0. The button is
		/// enabled only when FRoutes is non-null (see updateRoutes and UpdateAll).
		/// </summary>
		private void routeButton_Click( object sender, EventArgs e)
		{
			FRouteIndex++;
			if ( FRouteIndex >= FRoutes.Length )
			{
				FRouteIndex = 0;
			}
			FBottomPanel.routeButton.Text = FRoutes[ FRouteIndex ];
			FBasket.Route = FBottomPanel.routeButton.Text;
		}

		private void submitButton_Click( object sender, EventArgs e)
		{
			String s1;
			String s2;
			// An overload only shows a warning; submission continues to validation.
			if ( FBasket.IsOverloaded )
			{
				s1 = Resources.getResource("basket.currentBP.overflow");
				s2 = Resources.getResource("basket.error");
				MessageBox.Show(s1,s2,MessageBoxButtons.OK);
			}
			// A non-null result is an invalid order. Its ValidateOrder code is appended to the
			// resource key to pick the message, and nothing is submitted.
			BasketOrder order = FBasket.ValidateBasket();
			if (order != null)
			{
				s1 = Resources.getResource("invalid.basket.order"+order.ValidateOrder(),new string[]{order.ToString()});
				s2 = Resources.getResource("invalid.basket.order.capt");
				MessageBox.Show(s1,s2,MessageBoxButtons.OK);
				return;
			}
			// Lists every order to execute and submits them only after a Yes/No confirmation.
			ArrayList execLost = FBasket.GetAllToExecute();
			if (execLost.Count>0)
			{
				String toExec = "";
				foreach (object o in execLost)
				{
					toExec = toExec + o.ToString()+"\n\r";
				}
				string t = Resources.getResource("execute_order?");
				DialogResult getIt = MessageBox.Show(toExec, t, MessageBoxButtons.YesNo,MessageBoxIcon.Question,MessageBoxDefaultButton.Button1);
				if (getIt==DialogResult.Yes) 
				{
					FBasket.BeginSubmit( execLost );
				}
			}			
		}

		/// <summary>
		/// Redraws the bottom bar from the basket totals. The max-commit box's Maximum follows
		/// CurrentBP, and when the current Value is above the new limit, Value is lowered to it
		/// first so it stays within range.
		/// </summary>
		public void UpdateAll( Basket basket )
		{
			DecimalFormat df = new DecimalFormat();
			decimal bp = (decimal)basket.CurrentBP;
			bool isNonZero = bp>0.0M;
			if (FBottomPanel.maxBpCommitNumeric.Value>bp)
			{
				FBottomPanel.maxBpCommitNumeric.Value=bp;
				FBottomPanel.maxBpCommitNumeric.Maximum=bp;
			}
			else
			{
				FBottomPanel.maxBpCommitNumeric.Maximum=bp;
			}
			FBottomPanel.bpCommitedLabel.Text = df.FormatDouble( basket.BPCommited );

			if( !basket.IsOverloaded)
			{
				FBottomPanel.submitButton.Enabled = isNonZero;
				FBottomPanel.bpCommitedLabel.ForeColor = System.Drawing.SystemColors.ControlText;
			}
			else
			{
				FBottomPanel.submitButton.Enabled = false;
				FBottomPanel.bpCommitedLabel.ForeColor = System.Drawing.Color.Red;
			}

			// Shows MaxBpCommited capped at Maximum: a limit of 5000 with CurrentBP 3000 shows
			// 3000. Once the handler is attached, this change fires ValueChanged and writes the
			// capped value back into FBasket.MaxBpCommited.
			FBottomPanel.maxBpCommitNumeric.Value = Math.Min((decimal)(double)basket.MaxBpCommited, FBottomPanel.maxBpCommitNumeric.Maximum);
			FBottomPanel.percCommitedLabel.Text = df.FormatDouble( basket.CommitedPercent );
			FBottomPanel.currentBPLabel.Text = df.FormatDouble( basket.CurrentBP );
			FBottomPanel.autoButton.Text = Resources.getResource(basket.Auto?"BasketPanel.AutoOn":"BasketPanel.AutoOff");
			// Mode 1 labels the toggle with the Shares resource, hides and disables the
			// buying-power controls, and moves the current-BP labels left. Mode 0 restores them.
			// Any other mode leaves the layout as it is.
			switch (basket.Mode)
			{
				case 1: 
					FBottomPanel.weightSharesButton.Text = Resources.getResource("BasketPanel.Shares");
					FBottomPanel.autoButton.Enabled = false;
					FBottomPanel.maxBpCommitedLabel.Enabled = false;
					FBottomPanel.maxBpCommitNumeric.Enabled = false;
					FBottomPanel.distWeightButton.Enabled = false;
					FBottomPanel.captCurrentBPLabel.Enabled = false;
					FBottomPanel.captPercCommitedLabel.Enabled = false;
					FBottomPanel.percCommitedLabel.Enabled = false;
					FBottomPanel.currentBPLabel.Enabled = false;
					FBottomPanel.bpCommitedLabel.Enabled = false;
					FBottomPanel.maxBpCommitedLabel.Visible = false;
					FBottomPanel.maxBpCommitNumeric.Visible = false;
					FBottomPanel.distWeightButton.Visible = false;
					FBottomPanel.percCommitedLabel.Visible = false;
					FBottomPanel.captPercCommitedLabel.Visible = false;
					FBottomPanel.currentBPLabel.Location= new System.Drawing.Point(276,28);
					FBottomPanel.captCurrentBPLabel.Location= new System.Drawing.Point(276,8);	
					break;
				case 0: 
					FBottomPanel.weightSharesButton.Text = Resources.getResource("BasketPanel.Wheight");
					FBottomPanel.autoButton.Enabled = true;
					FBottomPanel.maxBpCommitedLabel.Enabled = true;
					FBottomPanel.maxBpCommitNumeric.Enabled = true;
					FBottomPanel.distWeightButton.Enabled = true;
					FBottomPanel.captCurrentBPLabel.Enabled = true;
					FBottomPanel.captPercCommitedLabel.Enabled = true;
					FBottomPanel.percCommitedLabel.Enabled = true;
					FBottomPanel.currentBPLabel.Enabled = true;
					FBottomPanel.bpCommitedLabel.Enabled = true;
					FBottomPanel.maxBpCommitedLabel.Visible = true;
					FBottomPanel.maxBpCommitNumeric.Visible = true;
					FBottomPanel.distWeightButton.Visible = true;
					FBottomPanel.percCommitedLabel.Visible = true;
					FBottomPanel.captPercCommitedLabel.Visible = true;
					FBottomPanel.currentBPLabel.Location= new System.Drawing.Point(580,28);
					FBottomPanel.captCurrentBPLabel.Location= new System.Drawing.Point(580,8);
					break;
			}
			// A CurrentBP of zero or less disables most controls. The &= assignments keep controls
			// that mode 1 already disabled switched off even when BP is positive.
			FBottomPanel.label1.Enabled = isNonZero;
			FBottomPanel.weightSharesButton.Enabled = isNonZero;
			FBottomPanel.autoButton.Enabled &= isNonZero;
			FBottomPanel.routeButton.Enabled = isNonZero && FRoutes != null;
			FBottomPanel.maxBpCommitedLabel.Enabled &= isNonZero;
			FBottomPanel.maxBpCommitNumeric.Enabled &= isNonZero;
			FBottomPanel.distWeightButton.Enabled &= isNonZero;
			FBottomPanel.captCurrentBPLabel.Enabled &= isNonZero;
			FBottomPanel.captPercCommitedLabel.Enabled &= isNonZero;
			FBottomPanel.percCommitedLabel.Enabled = isNonZero;
			FBottomPanel.currentBPLabel.Enabled = isNonZero;
			FBottomPanel.bpCommitedLabel.Enabled = isNonZero;			
			}

		/// <summary>
		/// Only flips the flag. The button text comes from UpdateAll, which reads Auto.
		/// </summary>
		private void autoButton_Click( object sender, EventArgs e)
		{
			FBasket.Auto = !FBasket.Auto;
		}

		/// <summary>
		/// Ends any open edit before DistWeight runs, then redraws every row from a snapshot of
		/// list2.rows.
		/// </summary>
		private void distWeightButton_Click(object sender, EventArgs e) 
		{
			if (list2.table.IsEditing) 
			{
				list2.table.CompleteEditing(true);
			}
			FBasket.DistWeight();
			ArrayList list = new ArrayList();
			foreach (object o in list2.rows.Values)
			{
				list.Add(o);
			}
			foreach (ITableItem item in list)
			{
				list2.updateItem(item);
			}
		}

		private void weightSharesButton_Click( object sender, EventArgs e)
		{
			// Flips Mode between 0 and 1; any value other than 1 becomes 1.
			FBasket.Mode = FBasket.Mode == 1 ? 0 : 1;
		}

		private void FBasket_BasketUpdated( object sender, EventArgs e )
		{
			UpdateAll( (Basket)sender );
		}

		/// <summary>
		/// Reading Value makes NumericUpDown parse any text the user typed, so a typed limit
		/// reaches ValueChanged and the basket when focus leaves.
		/// </summary>
		private void maxBpCommitNumeric_Leave( object sender, EventArgs e )
		{
			((NumericUpDown)sender).Value = ((NumericUpDown)sender).Value;
		}

		/// <summary>
		/// Also raised when updateAccounts changes the selection, so the basket's account follows
		/// the combo.
		/// </summary>
		private void accountCombobox_SelectedIndexChanged( object sender, EventArgs e )
		{
			FBasket.OperAccount = (String)((ComboBox)sender).SelectedItem;
		}

		/// <summary>
		/// Every change, whether typed or set by UpdateAll, becomes the basket's limit.
		/// </summary>
		private void maxBpCommitNumeric_ValueChanged( object sender, EventArgs e )
		{
			FBasket.MaxBpCommited = (double)((NumericUpDown)sender).Value;
		}

		/// <summary>
		/// A lighter refresh used when committed BP changes: only the committed label, its colour
		/// and the submit button are updated. Unlike UpdateAll, this path does not check CurrentBP
		/// before enabling submit.
		/// </summary>
		private void FBasket_UpdateCommited( object sender, EventArgs e )
		{
			Basket basket = (Basket)sender;
			DecimalFormat df = new DecimalFormat();
			FBottomPanel.bpCommitedLabel.Text = df.FormatDouble( basket.BPCommited );
			if ( !basket.IsOverloaded)
			{
				FBottomPanel.submitButton.Enabled = true;
				FBottomPanel.bpCommitedLabel.ForeColor = System.Drawing.SystemColors.ControlText;
			}
			else
			{
				FBottomPanel.submitButton.Enabled = false;
				FBottomPanel.bpCommitedLabel.ForeColor = System.Drawing.Color.Red;
			}
		}
		#endregion
		private void FBasketView_Load( object sender, EventArgs e )
		{
		}

		private void BasketView_LayoutChange( object sender, EventArgs e ) 
		{
		}

		/// <summary>
		/// After an order is submitted, recomputes each cell's editability from the row's
		/// getEditable. The ref variables are defaults that call may overwrite; they are discarded
		/// and only the returned flag is applied.
		/// </summary>
		void FBasket_OnSubmit( BasketOrder order )
		{
			BasketOrderItem boi = (BasketOrderItem)list2.getItemById( order.ItemId );
			for(int i = 0; i < boi.ColumnCount(null);i++)
			{
				int r = 1;
				object edit= 0.0M;
				string[] choice = null;
				bool color=false;
				bool checkVal = true;
				int nDec = 0;
				decimal incr = 0.0001M;
				bool showLots = false;
				decimal min = -1000000000.0M;
				decimal max = 1000000000.0M;
				list2.SetSubItemProperty(boi, i, SelectedTableNew.PropertyCode.Editable, 
					boi.getEditable(i,ref edit,ref r,ref choice,ref color,ref nDec,ref incr,ref showLots,ref min,ref max,ref checkVal,null));
			}
		}

		private void list2_KeyDown( object sender, KeyEventArgs e )
		{
			// Ctrl+Delete removes the selected rows.
			if ( e.KeyCode == Keys.Delete && e.Modifiers == Keys.Control ) 
			{
				removeSymbol( null, null );
			}
		}
	}
}
