/*
 * Shows the open positions from the application's multi data cache in a table, keeps that table in
 * step with cache events, and lets the user close positions or change their stop-loss and
 * take-profit. OnConnectToCore subscribes six cache events. Their handlers can run off the UI
 * thread, so each one re-invokes itself on the table's thread before it adds, refreshes or removes
 * a row. jbInit builds list2 and a popup menu whose items are found again by their Tag strings in
 * ReInitialize and preparePopup. Edits to two table columns drive confirmation dialogs and order
 * cancel/save calls, while the static helpers open close and mutual-closing screens and keep at
 * most one mutual-closing screen per owner.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using com.bravoro.zendetro.message;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.gui.element;
using com.bravoro.zendetro.gui.screen;
using com.bravoro.zendetro.controls.screen;

using com.bravoro.zendetro.util;
using com.bravoro.zendetro.gui;
using com.bravoro.zendetro.commons.connection;
using com.bravoro.zendetro.xmlmessage;
using com.bravoro.zendetro.controls.element;

namespace com.bravoro.zendetro.gui.panel
{
    /// <summary>
    /// Linking panel for positions: it filters by dropped instruments and accounts, pushes the
    /// selected position's instrument to linked panels, and turns SL/TP cell edits and menu
    /// commands into order requests.
    /// </summary>
    public class PositionsPanel : com.bravoro.zendetro.controls.panels.LinkingCompositPanel
    {
        /// <summary>
        /// jbInit runs here and is what creates list2, so every member that touches list2 depends
        /// on this constructor having finished; the panel docks at the bottom and shows the amount
        /// text by default.
        /// </summary>
        public PositionsPanel( com.bravoro.zendetro.BaseApplication application):base(application){
			Icon = util.Resources.getIcon("resources.panels.icons.positions.ico");
			this.jbInit();
			VisName = util.Resources.getResource("Positions");
			dockState = Crownwood.DotNetMagic.Docking.State.DockBottom;
			titleToolStrip.EnableViewMode = true;
            LinkingEnabled = true;
            ShowAmountText = true;
		}


        /// <summary>
        /// Removes the same six handlers that OnConnectToCore adds; unsubscribing with a freshly
        /// built delegate works because delegate equality compares the target object and the
        /// method.
        /// </summary>
        protected override void OnDisconnectFromCore()
        {
            App.MultiDataCache.AddPositionEvent -= new OnAddPositionDelegate(MultiDataCache_OnChangePosition);
            App.MultiDataCache.RemovePositionEvent -= new OnRemovePositionDelegate(MultiDataCache_OnRemovePosition);
            App.MultiDataCache.AddSLOrderEvent -= new OnAddOrderDelegate(MultiDataCache_AddPositionSLEvent);
            App.MultiDataCache.AddTPOrderEvent -= new OnAddOrderDelegate(MultiDataCache_AddPositionTPEvent);
            App.MultiDataCache.RemoveSLOrderEvent -= new OnRemoveOrderDelegate(MultiDataCache_OnChangePositionSLEvent);
            App.MultiDataCache.RemoveTPOrderEvent -= new OnRemoveOrderDelegate(MultiDataCache_OnChangePositionTPEvent);
            base.OnDisconnectFromCore();
        }

        /// <summary>
        /// Calls must be paired with OnDisconnectFromCore: a second connect without a disconnect
        /// subscribes every handler again, and each cache event then runs its handler twice.
        /// </summary>
        protected override void OnConnectToCore()
        {
            App.MultiDataCache.AddPositionEvent += new OnAddPositionDelegate(MultiDataCache_OnChangePosition);
            App.MultiDataCache.RemovePositionEvent += new OnRemovePositionDelegate(MultiDataCache_OnRemovePosition);
            App.MultiDataCache.AddSLOrderEvent += new OnAddOrderDelegate(MultiDataCache_AddPositionSLEvent);
            App.MultiDataCache.AddTPOrderEvent += new OnAddOrderDelegate(MultiDataCache_AddPositionTPEvent);
            App.MultiDataCache.RemoveSLOrderEvent += new OnRemoveOrderDelegate(MultiDataCache_OnChangePositionSLEvent);
            App.MultiDataCache.RemoveTPOrderEvent += new OnRemoveOrderDelegate(MultiDataCache_OnChangePositionTPEvent);
            base.OnConnectToCore();
        }

        /// <summary>
        /// Refreshes the position row that matches an order, and does not remove it; the four SL/TP
        /// order handlers call it only after they have reached the UI thread, and it recomputes the
        /// totals even when no row is found.
        /// </summary>
        private  void MultiDataCache_OnRemovePosition(Order order)
        {
            // The row is looked up by the id that PositionItem.GetItemId derives from the order; a
            // missing row is skipped silently.
            PositionItem ni = (PositionItem)list2.getItemById(PositionItem.GetItemId(order));
            if (ni != null)
            {
                list2.updateItem(ni);
            }
            base.UpdateTotal();
        }

        /// <summary>
        /// Handles removal of an SL order. Off the UI thread, it calls itself again through
        /// Control.Invoke with the same arguments, which blocks the cache's thread until the
        /// refresh is done; any exception, including one from Invoke, is discarded.
        /// </summary>
        private void MultiDataCache_OnChangePositionSLEvent(BaseDataCache cache, Order order)
        {
            // list2 or its table can be null when an event arrives before jbInit has built them,
            // and the handler then does nothing.
            if (list2 == null || list2.table == null)
                return;
            try
            {            
                if (list2.table.InvokeRequired)
                {
                    list2.table.Invoke(new OnRemoveOrderDelegate(MultiDataCache_OnChangePositionSLEvent), cache, order);
                }else
                {
                    MultiDataCache_OnRemovePosition(order);
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Handles removal of a TP order and follows the same marshal-then-refresh pattern as the
        /// SL handler: the owning position row is refreshed, not removed.
        /// </summary>
        private void MultiDataCache_OnChangePositionTPEvent(BaseDataCache cache, Order order)
        {
            if (list2 == null || list2.table == null)
                return;
            try
            {
                if (list2.table.InvokeRequired)
                {
                    list2.table.Invoke(new OnRemoveOrderDelegate(MultiDataCache_OnChangePositionTPEvent), cache, order);
                }
                else
                {
                    MultiDataCache_OnRemovePosition(order);
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// A new TP order adds no row of its own; it only refreshes the existing position row
        /// through MultiDataCache_OnRemovePosition(Order).
        /// </summary>
        private void MultiDataCache_AddPositionTPEvent(BaseDataCache cache, Order order)
        {
            if (list2 == null || list2.table == null)
                return;
            try
            {
                if (list2.table.InvokeRequired)
                {
                    list2.table.Invoke(new OnAddOrderDelegate(MultiDataCache_AddPositionTPEvent), cache, order);
                }
                else
                {
                    MultiDataCache_OnRemovePosition(order);
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// A new SL order refreshes the position row in the same way as a new TP order.
        /// </summary>
        private void MultiDataCache_AddPositionSLEvent(BaseDataCache cache, Order order)
        {
            if (list2 == null || list2.table == null)
                return;
            try
            {
                if (list2.table.InvokeRequired)
                {
                    list2.table.Invoke(new OnAddOrderDelegate(MultiDataCache_AddPositionSLEvent), cache, order);
                }
                else
                {
                    MultiDataCache_OnRemovePosition(order);
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Handles the cache's position-removed event by deleting the row on the UI thread; unlike
        /// the Order overload, it does not recompute the totals.
        /// </summary>
        private  void MultiDataCache_OnRemovePosition(BaseDataCache cache, Position position)
        {
            if (list2 == null || list2.table == null)
                return;
            try
            {
                if (list2.table.InvokeRequired)
                {
                    list2.table.Invoke(new OnRemovePositionDelegate(MultiDataCache_OnRemovePosition), cache, position);
                }
                else
                {

                    // The row is checked before removeItem, so a position that is not in the table
                    // is ignored.
                    PositionItem ni = (PositionItem)list2.getItemById(PositionItem.GetItemId(position));
                    if (ni != null)
                    {
                        list2.removeItem(PositionItem.GetItemId(position));
                    }
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Handles the cache's position-added event by appending a new row on the UI thread.
        /// </summary>
        private void MultiDataCache_OnChangePosition(BaseDataCache cache, Position position)
        {
            if (list2 == null || list2.table == null)
                return;
            try
            {
                if (list2.table.InvokeRequired)
                {
                    list2.table.Invoke(new OnAddPositionDelegate(MultiDataCache_OnChangePosition), cache, position);
                }
                else
                {
                    // This item gets a null cache, while populate builds its items with
                    // FApp.MultiDataCache.
                    list2.addItem(new PositionItem((BaseDataCache)null, position, FApp.Settings));
                }
            }
            catch (Exception) { }
        }
		
        /// <summary>
        /// Fixed identifier string for this panel type.
        /// </summary>
        public override string ToString()
        {
            return "POSITIONSPANEL";
        }

		/// <summary>
		/// Builds the popup menu and list2. Each menu item's Tag is the key that GetMenuCommandById
		/// uses in ReInitialize and preparePopup, so a Tag changed here must also be changed there.
		/// Visibility is decided once here from permissions, and ReInitialize applies the same
		/// rules again.
		/// </summary>
		public override void jbInit()
		{
            InitializeComponent();
			
            ToolStripMenuItem item = new ToolStripMenuItem(util.Resources.getResource("pos.popup.close"));
			item.Click += new EventHandler(item_Click);
            item.Tag = "pos.popup.close";
			popupMenu1.Items.Add(item);
            // Both close items are hidden when the FUNCTION_CLOSE_POSITIONS_DISABLE permission is
            // granted, so the check is negated.
            item.Visible = !FApp.MultiDataCache.isAllowed("FUNCTION_CLOSE_POSITIONS_DISABLE", null);

            item = new ToolStripMenuItem(util.Resources.getResource("pos.popup.closeall"));
			item.Click += new EventHandler(closeAllPositions);
			item.Tag = "pos.popup.closeall";
			popupMenu1.Items.Add(item);
            item.Visible = !FApp.MultiDataCache.isAllowed("FUNCTION_CLOSE_POSITIONS_DISABLE", null);

			// The separator is added only for position admins.
			if (FApp.MultiDataCache.isAllowed("FUNCTION_POSITIONSADMIN", null))
			{
				popupMenu1.Items.Add( new ToolStripSeparator() );
			}

			item = new ToolStripMenuItem(util.Resources.getResource("pos.popup.modify"));
			item.Click += new EventHandler(modify_Click);
			item.Tag = "pos.popup.modify";
			popupMenu1.Items.Add(item);
			// Modify is visible for position admins or for users with the SL/TP function;
			// preparePopup also disables it for option positions.
			item.Visible = FApp.MultiDataCache.isAllowed("FUNCTION_POSITIONSADMIN", null) ||
                FApp.MultiDataCache.isAllowed("FUNCTION_SLTP", null);

			item = new ToolStripMenuItem(util.Resources.getResource("pos.popup.rollback"));
			item.Click += new EventHandler(rollback_Click);
			item.Tag = "pos.popup.rollback";
			popupMenu1.Items.Add(item);
			item.Visible = FApp.MultiDataCache.isAllowed("FUNCTION_POSITIONSADMIN", null);

			item = new ToolStripMenuItem(util.Resources.getResource("pos.popup.mutual"));
			item.Click += new EventHandler(mutualClose_Click);
			item.Tag = "pos.popup.mutual";
			popupMenu1.Items.Add(item);
			item.Visible = FApp.MultiDataCache.isAllowed("FUNCTION_MUTUAL_CLOSE", null);

			// The four SL/TP items start hidden, and neither ReInitialize nor preparePopup changes
			// their Visible state; those methods only set Enabled.
			item = new ToolStripMenuItem(util.Resources.getResource("order.popup.set_sl"));
			item.Click += new EventHandler(setSLItem_Click);
			item.Tag = "order.popup.set_sl";
			popupMenu1.Items.Add( item );
			item.Visible = false;

			item = new ToolStripMenuItem(util.Resources.getResource("order.popup.remove_sl"));
			item.Click += new EventHandler(removeSLItem_Click);
			item.Tag = "order.popup.remove_sl";
			popupMenu1.Items.Add( item );
			item.Visible = false;

			item = new ToolStripMenuItem(util.Resources.getResource("order.popup.set_tp"));
			item.Click += new EventHandler(setTPItem_Click);
			item.Tag = "order.popup.set_tp";
			popupMenu1.Items.Add( item );
			item.Visible = false;

			item = new ToolStripMenuItem(util.Resources.getResource("order.popup.remove_tp"));
			item.Click += new EventHandler(removeTPItem_Click);
			item.Tag = "order.popup.remove_tp";
			popupMenu1.Items.Add( item );
			item.Visible = false;

			// The table's own menu items are added after the panel's items; preparePopup depends
			// on this order because it enables only the first Count minus tableMenuSize items.
			addMenusToEnd(true);

            // A PositionItem with no position serves as the table's row template, and popupMenu1
            // becomes the table's context menu.
            list2 = new  SelectedTableNew(new PositionItem(FApp.MultiDataCache, null, FApp.Settings), popupMenu1);

            this.clickAutosize(null, null);
			
			Bounds = new Rectangle(0, 0, 795, 207);
			// These are the item types the table accepts as drops; list1_DropOperation handles
			// each of them.
			list2.TypesOfItems = new Type[]{typeof(Infor), typeof(Account), typeof(User), typeof(AccountItem), typeof(AccountItem), typeof(PositionItem)};
			list2.CellClass = typeof(PositionCell);
			list2.DropOperation += new Const.OnDropOperation(list1_DropOperation);
			// A table click and a selection change both end in changeSymbol, so linked panels
			// follow the selected position.
			list2.table.Click += new EventHandler(SelectedItemChanged);
			list2.SelectedItemChanged  += new SelectedItemChangedHandler(SelectedItemChanged);
            this.list2.AmountChanged += new SelectedTableNew.AmountChangeHandler(this.SetAmountText);
			list2.ItemMouseDoubleClick += new SelectedTableNew.ItemMouseDoubleClickHandler(SelectedTableEx_DoubleClick);
			// Before an edit, SL/TP cells are filled in with the current quote; after an edit, the
			// new value is turned into order requests.
			list2.AfterEditItem  += new SelectedTableNew.EditItemHandler( this.cellValueChanged );
			list2.BeforeEditItem  += new SelectedTableNew.EditItemHandler( this.BeforeEditItem );
			addMainPanel(list2);
			list2.Dock = DockStyle.Fill;
			list2.BringToFront();
			((AdvancedDataGridViewTextBoxColumn) list2.table.Columns[0]).TotalText = util.Resources.getResource("Total:");
			this.AddMainPanel(list2);
        }

        /// <summary>
        /// When an empty SL/TP cell (value 0) starts editing and a quote exists, puts the current
        /// quote in the cell and sets the allowed range. For a buy position, SL gets the Ask with a
        /// range of 0..Ask, and TP gets the Bid with a range of Bid..1000000. A sell position gets
        /// the mirror image. For example, a buy with Ask 1.2050 opens the SL editor at 1.2050,
        /// capped at 1.2050. The value must be a boxed double, and the cells must be SltpEditCell.
        /// </summary>
        private void BeforeEditItem(ITableItem item, int col, object value, int colFontType)
        {
            if (value == null)
                return;
            Position posB = ((PositionItem)item).Position;
            Quote1Message msgB = ((Order)posB).Instrument.LastQuote;
            // Column 0x2b is handled as the SL cell and 0x2C as the TP cell, the same mapping that
            // cellValueChanged uses.
            int[] colOrS = new int[] { 0x2b, 0x2C };
            if (msgB == null)
            {
            }
            else
            {
                // A value of 0 means no price is set yet; a cell that already holds a price keeps
                // its value and range.
                if ((col == colOrS[0]) && (((double)value) == 0.0))
                {
                    DataGridViewRow row = list2.rowItems[item.ItemId] as DataGridViewRow;
                    if (row != null)
                    {
                        if (((Order)posB).BuySell == Const.VALUE_BUY)
                        {
                            // Range limits go through float before becoming decimal, so their
                            // precision is limited to float.
                            row.Cells[col].Value = (double)msgB.Ask;
                            ((SltpEditCell)row.Cells[col]).SetRangeMin(0M);
                            if (((Order)posB).Instrument.LastQuote != null)
                            {
                                ((SltpEditCell)row.Cells[col]).SetRangeMax((decimal)(float)((Order)posB).Instrument.LastQuote.Ask);
                            }
                            else
                            {
                                ((SltpEditCell)row.Cells[col]).SetRangeMax(1000000M);
                            }
                        }
                        if (((Order)posB).BuySell == Const.VALUE_SELL)
                        {
                            row.Cells[col].Value = (double)msgB.Bid;
                            if (((Order)posB).Instrument.LastQuote != null)
                            {
                                ((SltpEditCell)row.Cells[col]).SetRangeMin((decimal)(float)((Order)posB).Instrument.LastQuote.Bid);
                            }
                            else
                            {
                                ((SltpEditCell)row.Cells[col]).SetRangeMin(0M);
                            }
                            ((SltpEditCell)row.Cells[col]).SetRangeMax(1000000M);
                        }
                    }
                }
                // The TP column uses the opposite sides: for a sell, the Ask is an upper bound,
                // and for a buy, the Bid is a lower bound.
                if ((col == colOrS[1]) && (((double)value) == 0.0))
                {
                    DataGridViewRow rr = list2.rowItems[item.ItemId] as DataGridViewRow;
                    if (rr != null)
                    {
                        if (((Order)posB).BuySell == Const.VALUE_SELL)
                        {
                            rr.Cells[col].Value = (double)msgB.Ask;
                            ((SltpEditCell)rr.Cells[col]).SetRangeMin(0M);
                            if (((Order)posB).Instrument.LastQuote != null)
                            {
                                ((SltpEditCell)rr.Cells[col]).SetRangeMax((decimal)(float)((Order)posB).Instrument.LastQuote.Ask);
                            }
                            else
                            {
                                ((SltpEditCell)rr.Cells[col]).SetRangeMax(1000000M);
                            }
                        }
                        if (((Order)posB).BuySell == Const.VALUE_BUY)
                        {
                            rr.Cells[col].Value = (double)msgB.Bid;
                            if (((Order)posB).Instrument.LastQuote != null)
                            {
                                ((SltpEditCell)rr.Cells[col]).SetRangeMin((decimal)(float)((Order)posB).Instrument.LastQuote.Bid);
                            }
                            else
                            {
                                ((SltpEditCell)rr.Cells[col]).SetRangeMin(0M);
                            }
                            ((SltpEditCell)rr.Cells[col]).SetRangeMax(1000000M);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Applies a finished SL/TP cell edit. The editor's choice is read from the cell's TagInfo:
        /// Cancel does nothing, and Remove cancels the existing order after confirmation. Apply
        /// either removes the order (price 0) or replaces it with a new price after confirmation.
        /// The finally block refreshes the row on every path, so the cell shows the position's real
        /// state again even after a cancel, an early return or an exception.
        /// </summary>
        private void cellValueChanged(ITableItem item, int col, object value, int colFontType)
        {
            try
            {
                // The value must be a boxed double; any other type throws here, and the exception
                // propagates after the finally block has run.
                decimal newPrice = (decimal)((double)value);
                Position pos = ((PositionItem)item).Position;
                if (pos == null) return;

                DataGridViewRow r = list2.rowItems[item.ItemId] as DataGridViewRow;
                if (r == null) return;

                // Without a TagInfo on the edited cell, nothing is sent.
                TagInfo oldValue = (TagInfo)r.Cells[col].Tag;
                if (oldValue == null) return;

                if (col == 0x2b)
                {
                    switch (oldValue.EditingCellResult)
                    {
                        case EditingCellResult.Cancel:
                            {
                                break;

                            }
                        case EditingCellResult.Remove:
                            {
                                if (((pos.SLOrder != null) && (MessageBox.Show(util.Resources.getResource("sltp.removeSLPosition", pos.OrderNumber), "Confirmation", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)))
                                {
                                    pos.DataCache.OrderExecutor.CancelOrder(pos.SLOrder.OrderNumber, pos.Instrument.Name, new OrderStreamCallback(this.ProcessResponceCallback));
                                }
                                break;

                            }
                        case EditingCellResult.Apply:
                            {
                                // Prices are compared as the instrument formats them, so a change
                                // smaller than the shown precision does nothing; if formatPrice
                                // shows four decimals, 1.20501 and 1.20504 both read 1.2050 and
                                // count as unchanged.
                                if (((pos.SLOrder == null) || (((Order) pos).Instrument.formatPrice((float) pos.SLOrder.Price) != ((Order) pos).Instrument.formatPrice((float) newPrice))))
                                {
                                    // A price of 0 with an existing SL means removal; a price of 0
                                    // with no SL falls through with confirmed still false, so
                                    // nothing is sent.
                                    if ((newPrice == 0M)  && (pos.SLOrder != null))
                                    {
                                        if (MessageBox.Show(util.Resources.getResource("sltp.removeSLPosition", pos.OrderNumber), "Confirmation", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                                        {
                                            pos.DataCache.OrderExecutor.CancelOrder(pos.SLOrder.OrderNumber, pos.Instrument.Name, new OrderStreamCallback(this.ProcessResponceCallback));
                                        }
                                        break;

                                    }
                                    bool confirmed = false;
                                    if ((newPrice != 0M) && (MessageBox.Show(MakeMessageForSLTP("SL", pos, (float)newPrice), "Confirmation", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK))
                                    {
                                        confirmed = true;
                                    }
                                    if (confirmed)
                                    {
                                        // The existing SL is cancelled before the new price is
                                        // saved, and both requests report through
                                        // ProcessResponceCallback.
                                        if (pos.SLOrder != null)
                                        {
                                            pos.DataCache.OrderExecutor.CancelOrder(pos.SLOrder.OrderNumber, pos.Instrument.Name, new OrderStreamCallback(this.ProcessResponceCallback));
                                        }
                                        ModifyOrderScreen.SaveSLTPPrice(pos, (float)newPrice, false, new OrderStreamCallback(this.ProcessResponceCallback));
                                    }
                                }
                                break;
                            }
                    }
                }
                // The TP column mirrors the SL logic, using TPOrder and the sltp.removeTPPosition
                // text.
                if (col == 0x2c)
                {
                    switch (oldValue.EditingCellResult)
                    {
                        case EditingCellResult.Cancel:
                            {
                                break;
                            }
                        case EditingCellResult.Remove:
                            {
                                if (((pos.TPOrder != null) && (MessageBox.Show(util.Resources.getResource("sltp.removeTPPosition", pos.OrderNumber), "Confirmation", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)))
                                {
                                    pos.DataCache.OrderExecutor.CancelOrder(pos.TPOrder.OrderNumber, pos.Instrument.Name, new OrderStreamCallback(this.ProcessResponceCallback));
                                }
                                break;
                            }
                        case EditingCellResult.Apply:
                            {
                                if (((pos.TPOrder == null) || (((Order)pos).Instrument.formatPrice((float)pos.TPOrder.Price) != ((Order)pos).Instrument.formatPrice((float)newPrice)))) 
                                {
                                    if ((newPrice == 0M) && (pos.TPOrder != null))
                                    {
                                        if (MessageBox.Show(util.Resources.getResource("sltp.removeTPPosition", pos.OrderNumber), "Confirmation", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                                        {
                                            pos.DataCache.OrderExecutor.CancelOrder(pos.TPOrder.OrderNumber, pos.Instrument.Name, new OrderStreamCallback(this.ProcessResponceCallback));
                                        }
                                        break;
                                    }
                                    bool confirmed = false;
                                    if ((newPrice != 0M) && (MessageBox.Show(MakeMessageForSLTP("TP", pos, (float)newPrice), "Confirmation", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK))
                                    {
                                        confirmed = true;
                                    }
                                    if (confirmed)
                                    {
                                        if (pos.TPOrder != null)
                                        {
                                            pos.DataCache.OrderExecutor.CancelOrder(pos.TPOrder.OrderNumber, pos.Instrument.Name, new OrderStreamCallback(this.ProcessResponceCallback));
                                        }
                                        ModifyOrderScreen.SaveSLTPPrice(pos, (float)newPrice, false, new OrderStreamCallback(this.ProcessResponceCallback));
                                    }
                                }
                                break;
                            }
                    }
                }
            }finally
            {
                // Runs even when the method returns early.
                list2.updateItem(item);
            }
        }

        /// <summary>
        /// Builds the confirmation text for a new SL/TP price, including the profit or loss it
        /// would lock in: (newPrice − reference) × UnitVolume × quote cross price × account cross
        /// price, with the sign reversed for sells. A position's reference is the current market
        /// side, and an order's reference is its own price. For example, a buy position with Ask
        /// 1.2000, newPrice 1.1950, UnitVolume 100000 and both cross prices at 1 gives −500, a
        /// loss.
        /// </summary>
        public static string MakeMessageForSLTP(string type, Order order, float newPrice)
        {
            double crossPriceOperation = 1.0;
            double marketPrice = 0.0;
            // Without a last quote, the cross price stays 1 and the market price stays 0, so a
            // position's result is computed against 0.
            if (order.Instrument.LastQuote != null)
            {
                crossPriceOperation = order.Instrument.LastQuote.CrossPrice;
                // Buys are measured against the Ask and sells against the Bid.
                marketPrice = ((order.BuySell == Const.VALUE_BUY) ? order.Instrument.LastQuote.Ask : order.Instrument.LastQuote.Bid);
            }
            if (order is Position)
            {
                double profit;
                if (order.BuySell == Const.VALUE_BUY)
                {
                    // The difference is taken in decimal so that float and double rounding do not
                    // enter the subtraction; the result is converted back to double.
                    profit = ((double)((decimal)newPrice - (decimal)marketPrice)) * (order.UnitVolume * crossPriceOperation * order.Account.getCrossPrice());
                }
                else
                {
                    profit = ((double)((-(decimal)newPrice) + (decimal)marketPrice)) * (order.UnitVolume * crossPriceOperation * order.Account.getCrossPrice());
                }
                string str = "sltp.setSLTPPosition";
                // A result of exactly 0 takes the loss wording, because only a value above 0
                // counts as profit.
                return util.Resources.getResource(str, new string[] { type, order.OrderNumber, order.Instrument.formatPrice(newPrice), (profit > 0.0) ? util.Resources.getResource("sltp.profit") : util.Resources.getResource("sltp.loss"), order.Account.formatPrice(profit) });
            }
            double newProfit;
            if (order.BuySell == Const.VALUE_BUY)
            {
                newProfit = ((double)((decimal)newPrice - (decimal)order.Price)) * (order.UnitVolume * crossPriceOperation * order.Account.getCrossPrice());
            }
            else
            {
                newProfit = ((double)((-(decimal)newPrice) + (decimal)order.Price)) * (order.UnitVolume * crossPriceOperation * order.Account.getCrossPrice());
            }
            string str2 = "sltp.setSLTPOrder";
            return util.Resources.getResource(str2, new string[] { type, order.OrderNumber, order.Instrument.formatPrice(newPrice), (newProfit > 0.0) ? util.Resources.getResource("sltp.profit") : util.Resources.getResource("sltp.loss"), order.Account.formatPrice(newProfit) });
        }

        /// <summary>
        /// Marshals an order response to the UI thread with BeginInvoke, which does not block the
        /// caller, unlike the synchronous Invoke in the cache handlers; if list2 is gone, the
        /// response is dropped.
        /// </summary>
        private void ProcessResponceCallback(string responce)
        {
            if (this.list2 != null && this.list2.table != null)
            {
                if (this.list2.table.InvokeRequired)
                {
                    this.list2.BeginInvoke(new StringHandler(this.ProcessResponceCallback), new object[] { responce});
                }
                else
                {
                    Utils.ProcessResponceCallback(responce);
                }
            }
        }

		/// <summary>
		/// Double-clicking a closable position closes it unless closing is disabled. With
		/// confirmation on, the flow goes through CloseSelectedPosition, which acts on the first
		/// selected item; otherwise, the clicked position is closed directly with
		/// ClosePositionSilent.
		/// </summary>
		private void SelectedTableEx_DoubleClick( ITableItem item ){
            bool closeOptEnabled = !FApp.MultiDataCache.isAllowed("FUNCTION_CLOSE_POSITIONS_DISABLE", null);
            
            PositionItem pi = item as PositionItem;
            if (pi != null && pi.Position != null && pi.Position.IsClosable)
			{
                if(closeOptEnabled)
                {
                    if (util.Utils.confirmClosePosition)
                    {
                        CloseSelectedPosition();
                    }
                    else
                    {
                        ClosePositionSilent(pi.Position);
                    }
                }
			}
		}

		/// <summary>
		/// Turns dropped items into an OR filter on the table: an Infor matches its instrument name
		/// in column 0, and users, accounts and account items match their account text in column 1.
		/// Dropping a PositionItem instead swaps rows at the cursor and returns, which discards any
		/// comparers built from earlier items and leaves the current filter in place.
		/// </summary>
		protected override void list1_DropOperation( object[] droppedItems )
		{
			global::NetTrader.controls.screen.filter.Filter p_Filter_ = new global::NetTrader.controls.screen.filter.Filter(this.list2.FColIndexer);
			p_Filter_.FilterEnabled = true;
			p_Filter_.FilteringRule = global::NetTrader.controls.screen.filter.FilteringRule.Or;
			foreach(object item in droppedItems)
			{
				if(item is Infor )
				{
					Infor s = (Infor) item;
					p_Filter_.Add( new global::NetTrader.controls.screen.filter.NewComparer( 0, 0, s.instrument.Name ));
				}
				else if(item is User)
				{
					User u = (User) item;
					p_Filter_.Add( new global::NetTrader.controls.screen.filter.NewComparer( 1, 0, u.Account.ToString() ));
				}
				else if(item is Account)
				{
					Account a = (Account) item;
					p_Filter_.Add( new global::NetTrader.controls.screen.filter.NewComparer( 1, 0, a.ToString() ));
				}
				else if(item is AccountItem)
				{
					AccountItem ai = (AccountItem) item;
					p_Filter_.Add( new global::NetTrader.controls.screen.filter.NewComparer( 1, 0, ai.User.Account.ToString() ));
				}
				else if(item is AccountItem)
				{
					AccountItem pi = (AccountItem) item;
					p_Filter_.Add( new global::NetTrader.controls.screen.filter.NewComparer( 1, 0, pi.Account.ToString() ));
				}
				else if(item is PositionItem )
				{
					Point xy = Cursor.Position;
					list2.table.SwapRowData( xy );
					return;
				}
			}
			this.list2.filter = p_Filter_;
		}

		/// <summary>
		/// The table's totals row is recomputed before the base panel updates its own total.
		/// </summary>
		public override void UpdateTotal()
		{
            list2.table.UpdateTotals();
			base.UpdateTotal();
		}

		/// <summary>
		/// Rebuilds the table from the cache's position list, showing only positions with a
		/// non-zero amount. Afterward, it either selects the first row and links its instrument, or
		/// falls back to the lookup symbol. Nothing happens when Utils.LoadCache is false.
		/// </summary>
		public override void populate()
		{
            if (!Utils.LoadCache)
                return;

			list2.clearAll();
		    
			// Adds are grouped between StartTransaction and EndTransaction.
			list2.StartTransaction();
			bool selectionExist = false;

			// Add to the list all positions that have amount != 0
			ArrayList positionList = FApp.MultiDataCache.PositionsList;
			for(int i1 = 0; i1 < positionList.Count; i1++)
			{
				Position p = (Position) positionList[i1];
				if (p.Amount != 0)
				{
                    // Set only for a position that adds a row, so Rows[0] below is one of them.
                    selectionExist = true;
                    PositionItem pi = new PositionItem(FApp.MultiDataCache, p, FApp.Settings);
					list2.addItem(pi);
				}
			}
			list2.EndTransaction();
            base.populate();

            list2.EndUpdateLight();

            if (selectionExist)
            {
				list2.table.Rows[0].Selected = true;
                // Passing null arguments works because SelectedItemChanged reads only
                // list2.SelectedItems; that call pushes the instrument to linked panels.
                SelectedItemChanged(null, null);
            }
            else
            {
                // With no rows, the panel takes the lookup symbol without notifying linked panels.
                this.changeSymbol(com.bravoro.zendetro.gui.NetTrader.getInstance().getLookupSymbol(), false);
			}
            // Sorting runs last, after selection, so the selected row can move away from index 0.
            list2.Resort();
		}

		#region Component Designer generated code
        private void InitializeComponent()
		{
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(292, 273);
			this.Name = "Positions";
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
        }  
		#endregion

		/// <summary>
		/// Opens the close-positions screen scoped to the selected position's cache, account and
		/// instrument. With no selection, it uses the default cache and default symbol, and it does
		/// nothing when that cache is null.
		/// </summary>
		public void closeAllPositions(object event_sender, EventArgs e)
		{
			PositionItem current = list2.SelectedItem as PositionItem;
			if (current != null && current.Position != null)
			{				
				ClosePosScr.ShowForm(current.Position.DataCache, current.Position.Account, current.Position.Instrument.Name, false);
			}
			else
			{
				if(FApp.MultiDataCache.DCache != null)
				{
					ClosePosScr.ShowForm(FApp.MultiDataCache.DCache, util.Utils.defaultSymbol, false);
				}
			}
		}

        public void item_Click(object event_sender, EventArgs e)
        {
            CloseSelectedPosition();
        }

        /// <summary>
        /// Closes only the first selected position, even when several are selected, and reports the
        /// result through ClosePositionCallback.
        /// </summary>
        internal virtual void CloseSelectedPosition()
        {
            IEnumerator select = list2.SelectedItems.GetEnumerator();
            if (select.MoveNext())
            {
                PositionItem current = (PositionItem)select.Current;
                ClosePosition(current.Position, new OrderStreamCallback(ClosePositionCallback));
            }	
        }

        /// <summary>
        /// Applies the permission-based visibility from jbInit again. It also looks up
        /// "pos.popup.closepart", which jbInit does not add, so each lookup is null-checked; any
        /// exception here is discarded.
        /// </summary>
        public override void ReInitialize()
        {
            try
            {
                ToolStripMenuItem muItem = GetMenuCommandById("pos.popup.mutual");
                ToolStripMenuItem btn = GetMenuCommandById("pos.popup.close");
                ToolStripMenuItem btn1 = GetMenuCommandById("pos.popup.closeall");
                ToolStripMenuItem btn2 = GetMenuCommandById("pos.popup.closepart");
                ToolStripMenuItem cmdTSL = GetMenuCommandById("pos.popup.modify");
                ToolStripMenuItem rollbackMenu = GetMenuCommandById("pos.popup.rollback");


                if (btn != null)
                    btn.Visible = !FApp.MultiDataCache.isAllowed("FUNCTION_CLOSE_POSITIONS_DISABLE", null);

                if (btn2 != null)
                    btn2.Visible = FApp.MultiDataCache.isAllowed("FUNCTION_PARTIAL_CLOSE", null) && !FApp.MultiDataCache.isAllowed("FUNCTION_CLOSE_POSITIONS_DISABLE", null);

                if (btn1 != null)
                    btn1.Visible = !FApp.MultiDataCache.isAllowed("FUNCTION_CLOSE_POSITIONS_DISABLE", null);

                if (cmdTSL != null)
                    cmdTSL.Visible = FApp.MultiDataCache.isAllowed("FUNCTION_POSITIONSADMIN", null) ||
                        FApp.MultiDataCache.isAllowed("FUNCTION_SLTP", null);

                if (rollbackMenu != null)
                    rollbackMenu.Visible = FApp.MultiDataCache.isAllowed("FUNCTION_POSITIONSADMIN", null);

                if (muItem != null)
                    muItem.Visible = FApp.MultiDataCache.isAllowed("FUNCTION_MUTUAL_CLOSE", null);

            }
            catch { }
        }

        

		/// <summary>
		/// Runs before the popup opens. It first enables every panel item, then disables them
		/// according to the first selected position and the permissions. Items not reset below keep
		/// that enabled state: close-all always does, and rollback does whenever something is
		/// selected.
		/// </summary>
		public override void preparePopup()
		{
			base.preparePopup();
			for (int i = 0; i < popupMenu1.Items.Count - tableMenuSize; i++) 
			{
				popupMenu1.Items[i].Enabled = true;
			}
			
			ArrayList SelItems = list2.SelectedItems;
			ToolStripMenuItem muItem = GetMenuCommandById("pos.popup.mutual");
            ToolStripMenuItem btn = GetMenuCommandById("pos.popup.close");
			ToolStripMenuItem btn1 = GetMenuCommandById("pos.popup.closeall");
			ToolStripMenuItem cmdTSL = GetMenuCommandById("pos.popup.modify");
			ToolStripMenuItem rollbackMenu = GetMenuCommandById("pos.popup.rollback");
			ToolStripMenuItem cmdsetSL = GetMenuCommandById("order.popup.set_sl");
			ToolStripMenuItem cmdremoveSL = GetMenuCommandById("order.popup.remove_sl");
			ToolStripMenuItem cmdsetTP = GetMenuCommandById("order.popup.set_tp");
			ToolStripMenuItem cmdremoveTP = GetMenuCommandById("order.popup.remove_tp");
			
			bool hasSLTP = FApp.MultiDataCache.isAllowed("FUNCTION_SLTP", null );
			bool isMutualCloseAllowed = FApp.MultiDataCache.isAllowed("FUNCTION_MUTUAL_CLOSE", null );
            bool closeOptEnabled = !FApp.MultiDataCache.isAllowed("FUNCTION_CLOSE_POSITIONS_DISABLE", null);
            // Permissions are read fresh on each opening, so changes take effect without
            // rebuilding the menu.
            bool isPosAdmin = FApp.MultiDataCache.isAllowed("FUNCTION_POSITIONSADMIN", null);

            if (SelItems.Count >= 1)
            {
				PositionItem pi = (PositionItem) SelItems[0];
			
				// A position that cannot be closed turns off the SL/TP, mutual-close and close
				// commands.
				if (!pi.Position.IsClosable )
				{
					hasSLTP = false;
					isMutualCloseAllowed = false;
                    closeOptEnabled = false;
				}

				if (muItem != null)
				{
					// Mutual close also needs the whole selection to pass
					// MutualClosingScr.CheckInstrumentList.
					muItem.Enabled = MutualClosingScr.CheckInstrumentList( SelItems ) && isMutualCloseAllowed;
				}
				if (btn != null)
				{
					// The close item's caption names the first selected position's order number
					// and account.
					btn.Text = String.Format("{0} {1} in account {2}", util.Resources.getResource("Close"), pi.Position.OrderNumber, pi.Position.Account);
                    btn.Enabled = pi.Position.IsClosable ? closeOptEnabled : false;
				}
				if (cmdremoveSL != null)
					cmdremoveSL.Enabled = (pi.Position.SLOrder != null) && hasSLTP;
				if (cmdremoveTP != null)
					cmdremoveTP.Enabled = (pi.Position.TPOrder != null) && hasSLTP;
				if (cmdsetSL != null)
					cmdsetSL.Enabled =  hasSLTP;
				if (cmdsetTP != null)
					cmdsetTP.Enabled = hasSLTP;
				if (cmdTSL != null)
					cmdTSL.Enabled = !pi.Position.isOption() && (isPosAdmin || hasSLTP);
			}
            else
            {
                // With no selection, every position-specific command is disabled; close-all stays
                // enabled.
                if (muItem != null)
                    muItem.Enabled = false;
                if (btn != null)
                {
                    btn.Enabled = false;
                }
                if (cmdTSL != null)
                    cmdTSL.Enabled = false;
                if (rollbackMenu != null)
                    rollbackMenu.Enabled = false;
                if (cmdsetSL != null)
                    cmdsetSL.Enabled = false;
                if (cmdremoveSL != null)
                    cmdremoveSL.Enabled = false;
                if (cmdsetTP != null)
                    cmdsetTP.Enabled = false;
                if (cmdremoveTP != null)
                    cmdremoveTP.Enabled = false;
            }
        }

        public void item_Click1(object event_sender, EventArgs e)
        {
            CloseSelectedPosition();
        }


		private void setSLItem_Click(object event_sender, EventArgs e)
		{
		}

		private void setTPItem_Click(object event_sender, EventArgs e)
		{
		}

		/// <summary>
		/// Removes the SL from every selected position without asking for confirmation.
		/// </summary>
		private void removeSLItem_Click(object event_sender, EventArgs e)
		{
			ArrayList SelItems = list2.SelectedItems;
			foreach ( PositionItem item in SelItems ) {
				ModifyOrderScreen.DelSLTPPrice( item.Position, ModifyOrderScreen.SL );
			}
		}

		private void removeTPItem_Click(object event_sender, EventArgs e)
		{
			ArrayList SelItems = list2.SelectedItems;
			foreach ( PositionItem item in SelItems ) {
				ModifyOrderScreen.DelSLTPPrice( item.Position, ModifyOrderScreen.TP );
			}
		}

		/// <summary>
		/// Creates one TradeOperationScr for each selected position, passing the position and its
		/// data cache.
		/// </summary>
		private void rollback_Click(object event_sender, EventArgs e)
		{
			IEnumerator select = list2.SelectedItems.GetEnumerator();
			while( select.MoveNext() ){
				PositionItem current = (PositionItem)select.Current;
				TradeOperationScr tos = new TradeOperationScr( true, current.Position, true, current.Position.DataCache );
			}
		}

		/// <summary>
		/// Returns the first selected position's instrument name, or an empty string when nothing
		/// is selected.
		/// </summary>
		public override string getSymbol() {
			ArrayList SelItems = list2.SelectedItems;
			if(SelItems.Count > 0 )
				return ((PositionItem) SelItems[0]).Position.Instrument.Name;
			else {
				return "";
			}
		}

		public override void changeSymbol(string newName, bool notifyLinked)
		{
			// The instrument is looked up again each time the symbol changes, before the base
			// panel handles linking.
			instrument = FApp.MultiDataCache.getInstrumentByName(newName);
            base.changeSymbol(newName, notifyLinked);
		}

		/// <summary>
		/// Filters the table by account text in column 1. "All" leaves the new filter empty and not
		/// enabled. Otherwise, the comma-separated entries are ORed, and an entry in square
		/// brackets is expanded to every account in that group. For example, "A1,[G]" matches A1
		/// plus the members of group G. Entries are not trimmed, so " [G]" does not start with "["
		/// and is matched as a literal account.
		/// </summary>
		public override void changeAccount(string newName, bool notifyLinkingPanels)
		{
			
			global::NetTrader.controls.screen.filter.Filter p_Filter_ = new global::NetTrader.controls.screen.filter.Filter(this.list2.FColIndexer);
			if ( newName != "All" )
			{
				p_Filter_.FilterEnabled = true;
				p_Filter_.FilteringRule = global::NetTrader.controls.screen.filter.FilteringRule.Or;
				string[] accountArray = newName.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
				for (int i = 0; i < accountArray.Length; i++)
				{
					if (accountArray[i].StartsWith("["))
					{
						string[] groupAccounts = FApp.MultiDataCache.AccountsGroupManager.GetAccountsFromGroup(accountArray[i].TrimStart('[').TrimEnd(']'));
						for (int j = 0; j < groupAccounts.Length; j++)
						{
							p_Filter_.Add(new global::NetTrader.controls.screen.filter.NewComparer(1, 0, groupAccounts[j]));
						}
					}
					else
					{
						p_Filter_.Add(new global::NetTrader.controls.screen.filter.NewComparer(1, 0, accountArray[i]));
					}
				}
			}
			this.list2.filter = p_Filter_;
			base.changeAccount(newName, notifyLinkingPanels);
		}

		/// <summary>
		/// Handler for a table click; it links the first selected position's instrument to other
		/// panels.
		/// </summary>
		private void SelectedItemChanged(object sender,EventArgs e){
			if(list2.SelectedItems.Count > 0){
				PositionItem posItem = (PositionItem)list2.SelectedItems[0];
				changeSymbol(posItem.Position.Instrument.Name,true);
			}
		}

		/// <summary>
		/// Handler for list2's selection event; it ignores null items and items that are not
		/// positions.
		/// </summary>
		private void SelectedItemChanged(ITableItem item)
		{
			if(item != null && item is PositionItem )
			{
				PositionItem posItem = item as PositionItem;
				changeSymbol(posItem.Position.Instrument.Name,true);
			}
		}

		/// <summary>
		/// Opens a modify screen for each selected position that has one.
		/// </summary>
		private void modify_Click(object sender,EventArgs e){
            ArrayList i = list2.SelectedItems;
            if (i != null)
            {
                foreach (PositionItem posItem in i)
                {
                    if (posItem.Position != null)
                    {
                        ModifyOrderScreen.ShowModifyScreen(posItem.Position);
                    }
                }
            }
		}

		/// <summary>
		/// The instrument check runs again on click, because the selection can change after the
		/// popup was prepared.
		/// </summary>
		private void mutualClose_Click(object sender,EventArgs e){
			if (MutualClosingScr.CheckInstrumentList(list2.SelectedItems))
			{
				ArrayList posList = new ArrayList();
				ArrayList items = list2.SelectedItems;
				foreach(PositionItem item in items)
				{
					posList.Add(item.Position);
				}
				AddMutualScr(this, posList);
			}
		}


		// update settings
		public override void UpdateSettings(bool showLots) {
			// Every row is refreshed. If the enumeration throws, for example because rows change
			// during the loop, the whole pass starts again; after five failed passes, it gives up
			// without an error.
			if ( list2 != null )
			{
				for (int i = 0;  i < 5; i++)
				{
					try
					{
						foreach(ITableItem item in list2.rows.Values)
						{
							list2.updateItemLight(item);
						}
					}
					catch(Exception)
					{
						continue;
					}
					break;
				}
			}
			base.UpdateSettings( showLots );
		}

		public static ArrayList positions = new ArrayList();

		/// <summary>
		/// Maps an owner to its open MutualClosingScr, so that each owner has at most one;
		/// MutualCloseScr_OnClosed removes the entry.
		/// </summary>
		private static Hashtable mutualClosingScreens = new Hashtable();

		/// <summary>
		/// When the owner already has a screen, posList is ignored and the existing screen only
		/// gets focus.
		/// </summary>
		public static void AddMutualScr(object owner, ArrayList posList) {
			MutualClosingScr scr = (MutualClosingScr) mutualClosingScreens[owner];
			if ( scr == null )
			{
				scr = new MutualClosingScr(posList);
				scr.Closed += new EventHandler( MutualCloseScr_OnClosed );
				mutualClosingScreens[owner] = scr;
				scr.Show();
			}
			scr.Focus();
		}

		/// <summary>
		/// Finds the closed screen by value, then removes its key after the loop, because removing
		/// during foreach would invalidate the enumerator.
		/// </summary>
		public static void MutualCloseScr_OnClosed(
			object sender,
			System.EventArgs e)
		{
			object keykey = null;
			foreach ( DictionaryEntry de in mutualClosingScreens ) 
			{
				if ( de.Value == sender )
				{
					keykey = de.Key;
					break;
				}
			}
			if ( keykey != null )
			{
				mutualClosingScreens.Remove(keykey);
			}
		}

		public static void modifyPosition(Position pos) {
			ModifyOrderScreen.ShowModifyScreen(pos);
		}

		/// <summary>
		/// The partial-close dialog opens modally, only for a non-null position with a non-zero
		/// closeable share count.
		/// </summary>
		public static void closePartPosition(Position position, SessionSettings settings)
		{
			if(position!=null && position.CloseableShares!=0)
			{
				ClosePartPositionScr closeScr = new ClosePartPositionScr(position, settings);
				closeScr.ShowDialog();
			}
		}

		/// <summary>
		/// A null response is ignored. When confirmations are on and "symbol" occurs after the
		/// first character, a success box shows the symbol and account; otherwise, the generic
		/// response handling runs.
		/// </summary>
		public static void ClosePositionCallback(string response){
			if( response != null )
			{
				if(util.Utils.showConfirms && response.IndexOf("symbol") > 0)
				{
					string symbol = ResponseProcessor.getAttribute( response, "position-closed", "symbol");
					string account = ResponseProcessor.getAttribute( response, "position-closed", "account");
					MessageBox.Show(util.Resources.getResource("Position was closed successfully")+" "+symbol+" on "+account,
						util.Resources.getResource("Confirmation")
						);
				}
				else
				{
					util.Utils.ProcessResponceCallback(response);
				}
			}
		}

        /// <summary>
        /// Sends a close request for the full amount at price 0, with no dialog. The TIF is the
        /// first of three codes that the position's route allows, checked in a fixed order; with no
        /// route, or none of them allowed, the lTif key is left out.
        /// </summary>
        public static void ClosePositionSilent(Position position)
        {
            Hashtable parameters = new Hashtable();
            parameters["symbol"] = position.Instrument.Name;
            parameters["lQuantity"] = (double)position.Amount;
            parameters["manualDate"] = (long)0;
            parameters["posId"] = position.OrderNumber;
            parameters["account"] = position.Account;
            parameters["lBuySell"] = position.BuySell;
            parameters["timeOut"] = 50000;
            parameters["price"] = (double)0;

            // The route is looked up by name in the default data cache, not in the position's own
            // cache.
            Route route = com.bravoro.zendetro.BaseApplication.App.MultiDataCache.DCache.getRouteByName(position.Route);
            if (route != null)
            {
                if (route.IsAllowableTif(10008))
                {
                    parameters["lTif"] = 10008;
                }
                else if (route.IsAllowableTif(10011))
                {
                    parameters["lTif"] = 10011;
                }
                else if (route.IsAllowableTif(10010))
                {
                    parameters["lTif"] = 10010;
                }
            }
            
            // The request goes through the position's own cache executor, and
            // ClosePosDealerScr.OrderStreamCallback receives the response.
            position.DataCache.OrderExecutor.ClosePosition(parameters, new OrderStreamCallback(ClosePosDealerScr.OrderStreamCallback));
        }

        /// <summary>
        /// Order screen type 1 opens a new order panel prefilled with the symbol, the account and a
        /// "#"-prefixed close id. Any other type builds the same parameters as ClosePositionSilent
        /// and hands them to a ClosePosDealerScr.
        /// </summary>
        public static void ClosePosition(Position position, OrderStreamCallback callBack)
        {
            int orderScreenType = Const.getOrderScreenType()[0];
            if (orderScreenType == 1)
            {
                com.bravoro.zendetro.controls.panels.TradePanel tradePanel = controls.panels.TradePanel.TradePanelInstance;
                controls.panels.ApplicationPanelNew pane = tradePanel.addNewOrderPanel(true, true);
                // If the trade panel creates no order panel, nothing happens.
                if (pane == null) return;
                pane.changeSymbol(position.Instrument.Name, true);
                ((controls.panels.IOrderCompositPanel)pane).SetAccount(position.Account.FullAccString);
                ((controls.panels.IOrderCompositPanel)pane).SetClosePosId("#" + position.OrderNumber);
            }
            else
            {
                Hashtable parameters = new Hashtable();
                parameters["symbol"] = position.Instrument.Name;
                parameters["lQuantity"] = (double)position.Amount;
                parameters["manualDate"] = (long)0;
                parameters["posId"] = position.OrderNumber;
                parameters["account"] = position.Account;
                parameters["lBuySell"] = position.BuySell;
                parameters["timeOut"] = 50000;
                parameters["price"] = (double)0;

                Route route = com.bravoro.zendetro.BaseApplication.App.MultiDataCache.DCache.getRouteByName(position.Route);
                if (route != null)
                {
                    if (route.IsAllowableTif(10008))
                    {
                        parameters["lTif"] = 10008;
                    }
                    else if (route.IsAllowableTif(10011))
                    {
                        parameters["lTif"] = 10011;
                    }
                    else if (route.IsAllowableTif(10010))
                    {
                        parameters["lTif"] = 10010;
                    }
                }
                // The label joins " #", the order number, the operation name, the instrument and
                // the shown amount, separated by "/".
                String id = " #" + position.OrderNumber + "/" + position.GetFullOperationName(true) + "/" + position.Instrument.Name + "/" + position.AmountView;
                ClosePosDealerScr dialog = new ClosePosDealerScr(BaseApplication.App, position.Instrument.Name, position, id, parameters);
            }
        }

    }
    


}
