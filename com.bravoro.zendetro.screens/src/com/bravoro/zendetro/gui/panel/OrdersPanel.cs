/*
 * Shows the application's active orders in a table panel and keeps that table in step with the
 * shared order cache. Cache add and remove events are moved onto the table's UI thread, and then
 * add, refresh or drop rows; SL and TP child rows appear only when the "Show SL/TP" menu item is
 * checked and the SLTP function is allowed. A context menu built once in jbInit is enabled and
 * relabelled for the first selected order in preparePopup. Menu actions open modify or close
 * screens, or ask for confirmation and then send cancel requests on a worker thread, which report
 * back on the main GUI thread. Drag-and-drop and account changes rebuild the table's row filter.
 */
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.controls.element;
using com.bravoro.zendetro.controls.panels;
using com.bravoro.zendetro.controls.screen;
using com.bravoro.zendetro.gui.element;
using com.bravoro.zendetro.gui.screen;
using com.bravoro.zendetro.util;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using NetTrader.controls.screen.filter;
using com.bravoro.zendetro.commons.connection;
using com.bravoro.zendetro.xmlmessage;
namespace com.bravoro.zendetro.gui.panel
{
    /// <summary>
    /// Panel whose only table is list2; every row is an OrderItem wrapping one Order, and each SL
    /// or TP order shown gets its own row beside its parent order.
    /// </summary>
    public class OrdersPanel : ApplicationPanelNew
    {
        /// <summary>
        /// True only when the SLTP function is allowed and the "order.popup.show_sl_tp" menu item
        /// exists and is checked; it gates whether the cache handlers add or remove SL/TP child
        /// rows.
        /// </summary>
        public bool IsShowSLTP
        {
            get
            {
                if (!FApp.MultiDataCache.isAllowed("FUNCTION_SLTP", null))
                    return false;
                ToolStripMenuItem menu_highlight = GetMenuCommandById("order.popup.show_sl_tp");
                return ((menu_highlight != null) && (menu_highlight.Checked));
            }
        }

        /// <summary>
        /// Subscribes the six order handlers when the panel connects to the core. The order matches
        /// OnDisconnectFromCore, so every handler added here is taken off there.
        /// </summary>
        protected override void OnConnectToCore()
        {
            BaseApplication.App.MultiDataCache.AddOrderEvent +=new OnAddOrderDelegate(cache_AddOrderEvent);
            BaseApplication.App.MultiDataCache.AddSLOrderEvent +=new OnAddOrderDelegate(cache_AddSLOrderEvent);
            BaseApplication.App.MultiDataCache.AddTPOrderEvent +=new OnAddOrderDelegate(cache_AddTPOrderEvent);
            BaseApplication.App.MultiDataCache.RemoveOrderEvent+=new OnRemoveOrderDelegate(cache_RemoveOrderEvent);
            BaseApplication.App.MultiDataCache.RemoveSLOrderEvent += new OnRemoveOrderDelegate(cache_RemoveSLOrderEvent);
            BaseApplication.App.MultiDataCache.RemoveTPOrderEvent += new OnRemoveOrderDelegate(cache_RemoveTPOrderEvent);
            base.OnConnectToCore();
        }
        /// <summary>
        /// Removing with a new delegate instance works because delegates compare equal when they
        /// have the same target and method. Without this, the cache would keep calling a
        /// disconnected panel.
        /// </summary>
        protected override void OnDisconnectFromCore()
        {
            BaseApplication.App.MultiDataCache.AddOrderEvent -= new OnAddOrderDelegate(cache_AddOrderEvent);
            BaseApplication.App.MultiDataCache.AddSLOrderEvent -= new OnAddOrderDelegate(cache_AddSLOrderEvent);
            BaseApplication.App.MultiDataCache.AddTPOrderEvent -= new OnAddOrderDelegate(cache_AddTPOrderEvent);
            BaseApplication.App.MultiDataCache.RemoveOrderEvent -= new OnRemoveOrderDelegate(cache_RemoveOrderEvent);
            BaseApplication.App.MultiDataCache.RemoveSLOrderEvent -= new OnRemoveOrderDelegate(cache_RemoveSLOrderEvent);
            BaseApplication.App.MultiDataCache.RemoveTPOrderEvent -= new OnRemoveOrderDelegate(cache_RemoveTPOrderEvent);
            base.OnDisconnectFromCore();
        }

        /// <summary>
        /// Refreshes the row of the given order if the table already holds one, so a parent row can
        /// redraw its SL or TP columns. Orders with no row are ignored, and nothing is added here.
        /// </summary>
        void cache_RemoveTPOrderEvent(Order order)
        {
            OrderItem oi = (OrderItem)list2.getItemById(OrderItem.GetItemId(order));
            if (oi != null)
                list2.updateItem(oi);
        }

        /// <summary>
        /// Runs when the cache removes a TP order. If the call comes from another thread, it
        /// re-enters itself synchronously on the table's UI thread through Invoke and returns; the
        /// null checks drop events that arrive before the table exists.
        /// </summary>
        private void cache_RemoveTPOrderEvent(BaseDataCache dCache, Order order)
        {
            if ((list2 == null) || (list2.table == null))
                return;
            if (list2.table.InvokeRequired)
            {
                list2.table.Invoke(new OnRemoveOrderDelegate(cache_RemoveTPOrderEvent), new object[] { dCache, order });
                return;
            }
            // The parent row is refreshed first so its TP column clears, and then the separate TP
            // row is removed, but only while SL/TP rows are being shown.
            cache_RemoveTPOrderEvent(order);
            if ((IsShowSLTP) && (order.TPOrder != null))
                cache_RemoveOrderEvent(null, order.TPOrder);
        }

        /// <summary>
        /// Mirrors the TP removal handler for an SL order: it marshals to the UI thread, refreshes
        /// the parent row through the one-argument helper, and removes the SL row when SL/TP rows
        /// are visible.
        /// </summary>
        private void cache_RemoveSLOrderEvent(BaseDataCache dCache, Order order)
        {
            if ((list2 == null) || (list2.table == null))
                return;
            if (list2.table.InvokeRequired)
            {
                list2.table.Invoke(new OnRemoveOrderDelegate(cache_RemoveSLOrderEvent), new object[] { dCache, order });
                return;
            }
            cache_RemoveTPOrderEvent(order);
            if ((IsShowSLTP) && (order.SLOrder != null))
                cache_RemoveOrderEvent(null, order.SLOrder);
        }

        /// <summary>
        /// Runs when the cache attaches a TP order. It refreshes the parent row and, when SL/TP
        /// rows are visible, adds or updates the TP row through cache_AddOrderEvent.
        /// </summary>
        void cache_AddTPOrderEvent(BaseDataCache dCache, Order order)
        {
            if ((list2 == null) || (list2.table == null))
                return;
            if (list2.table.InvokeRequired)
            {
                list2.table.Invoke(new OnAddOrderDelegate(cache_AddTPOrderEvent), new object[] { dCache, order });
                return;
            }
            cache_RemoveTPOrderEvent(order);
            // CheckOrderParent on the passing cache has to accept the TP order before it gets a
            // row; updateOrders applies the same test when it rebuilds the table.
            if ((IsShowSLTP) && (order.TPOrder != null) && (dCache.CheckOrderParent(order.TPOrder)))
                cache_AddOrderEvent(null, order.TPOrder);
        }

        /// <summary>
        /// Same flow as the TP add handler, but for the order's SLOrder.
        /// </summary>
        void cache_AddSLOrderEvent(BaseDataCache dCache, Order order)
        {
            if ((list2 == null) || (list2.table == null))
                return;
            if (list2.table.InvokeRequired)
            {
                list2.table.Invoke(new OnAddOrderDelegate(cache_AddSLOrderEvent), new object[] { dCache, order });
                return;
            }
            cache_RemoveTPOrderEvent(order);
            if ((IsShowSLTP) && (order.SLOrder != null) && (dCache.CheckOrderParent(order.SLOrder)))
                cache_AddOrderEvent(null, order.SLOrder);
        }

        /// <summary>
        /// Removes the row whose id OrderItem.GetItemId derives from the order, after moving to the
        /// UI thread. It is also called directly with a null cache by the SL/TP removal handlers.
        /// </summary>
        void cache_RemoveOrderEvent(BaseDataCache dCache, Order order)
        {
            if ((list2 == null) || (list2.table == null))
                return;
            if (list2.table.InvokeRequired)
            {
                list2.table.Invoke(new OnAddOrderDelegate(cache_RemoveOrderEvent), new object[] { dCache, order });
                return;
            }
            list2.removeItem(OrderItem.GetItemId(order));
        }

        /// <summary>
        /// Adds a row for a new order or refreshes the existing one, so a repeated event for the
        /// same order id never creates a duplicate row.
        /// </summary>
        void cache_AddOrderEvent(BaseDataCache dCache, Order order)
        {
            if ((list2 == null) || (list2.table == null))
                return;
            if (list2.table.InvokeRequired)
            {
                list2.table.Invoke(new OnAddOrderDelegate(cache_AddOrderEvent), new object[] { dCache, order });
                return;
            }
            // Rows are looked up by the id OrderItem.GetItemId builds from the order; the same id
            // is used by removal, so add, update and remove all reach the same row.
            ITableItem oi = list2.getItemById(OrderItem.GetItemId(order));
            if (oi == null)
                list2.addItem(new OrderItem((BaseDataCache)null, order, FApp.Settings));
            else
                list2.updateItem(oi);
        }
        /// <summary>
        /// Fixed identifier string for this panel type.
        /// </summary>
        public override string ToString()
        {
            return "ORDERSPANEL";
        }

        /// <summary>
        /// Builds the table before jbInit, because jbInit adds list2 to the controls, sets its
        /// columns and hooks its events; calling it first would dereference a null list2.
        /// </summary>
        public OrdersPanel(BaseApplication panel)
            : base(panel)
        {

            // The OrderItem passed here carries the multi-cache but no order, and it is given to
            // SelectedTableNew together with popupMenu1, which jbInit later fills.
            list2 = new SelectedTableNew(new OrderItem(panel.MultiDataCache, null,FApp.Settings), popupMenu1);

            this.LinkingEnabled = true;
            jbInit();

            Icon = Resources.getIcon("resources.panels.icons.orders.ico");
            VisName = Resources.getResource("panel.orders");

            // Docks at the bottom by default and shows the amount text.
            dockState = Crownwood.DotNetMagic.Docking.State.DockBottom;
            ShowAmountText = true;

        }

        /// <summary>
        /// Lays out the panel and builds the popup menu. Each item's Tag is the id that
        /// preparePopup, IsShowSLTP and the property code later pass to GetMenuCommandById, so a
        /// Tag renamed here must be renamed there too.
        /// </summary>
        public override void jbInit()
        {
            InitializeComponent();
            this.Bounds = new Rectangle(0, 0, 800, 207);
            Controls.Add(list2);
            list2.Dock = DockStyle.Fill;
            list2.BringToFront();
            ((AdvancedDataGridViewTextBoxColumn)list2.table.Columns[0]).TotalText = Resources.getResource("Total:");
            ToolStripMenuItem commandMenu;

            #region add menus
            // The show SL/TP toggle is created in every case but is visible only when
            // FUNCTION_SLTP is allowed; its checked state drives IsShowSLTP and is saved through
            // Properties.
            ToolStripMenuItem showSLTP_menu = new ToolStripMenuItem(Resources.getResource("Show SL/TP"));
            showSLTP_menu.Click += new EventHandler(showSLTP_menu_Click);
            showSLTP_menu.Tag = "order.popup.show_sl_tp";
            popupMenu1.Items.Add(showSLTP_menu);
            showSLTP_menu.Visible = FApp.MultiDataCache.isAllowed("FUNCTION_SLTP", null);
            // The separator after the toggle is added only when the toggle is visible, so a hidden
            // toggle does not leave a stray separator.
            if (FApp.MultiDataCache.isAllowed("FUNCTION_SLTP", null))
                popupMenu1.Items.Add(new ToolStripSeparator());

            commandMenu = new ToolStripMenuItem(Resources.getResource("order.popup.modify"));
            commandMenu.Click += new EventHandler(modifyOrder);
            commandMenu.Tag = "order.popup.modify";
            popupMenu1.Items.Add(commandMenu);
            // "order.popup.remove" is a submenu; the cancel commands below are its drop-down
            // items, not top-level entries.
            ToolStripMenuItem removeOrderMenu = new ToolStripMenuItem(Resources.getResource("order.popup.remove"));
            removeOrderMenu.Tag = "order.popup.remove";
            popupMenu1.Items.Add(removeOrderMenu);
            commandMenu = new ToolStripMenuItem(Resources.getResource("Cancel order"));
            commandMenu.Tag = "Cancel order";
            commandMenu.Click += new EventHandler(removeSelOrder);
            removeOrderMenu.DropDownItems.Add(commandMenu);
            removeOrderMenu.DropDownItems.Add(new ToolStripSeparator());
            commandMenu = new ToolStripMenuItem(Resources.getResource("Cancel all by symbol"));
            commandMenu.Tag = "Cancel all by symbol";
            commandMenu.Click += new EventHandler(removeSelOrderSymbol);
            removeOrderMenu.DropDownItems.Add(commandMenu);
            commandMenu = new ToolStripMenuItem(Resources.getResource("Cancel all for Acount"));
            commandMenu.Tag = "Cancel all for Acount";
            commandMenu.Click += new EventHandler(removeSelOrderAccount);
            removeOrderMenu.DropDownItems.Add(commandMenu);
            commandMenu = new ToolStripMenuItem(Resources.getResource("Cancel all by Group"));
            commandMenu.Tag = "Cancel all by Group";
            commandMenu.Click += new EventHandler(cancelAllByGroup);
            removeOrderMenu.DropDownItems.Add(commandMenu);
            commandMenu = new ToolStripMenuItem(Resources.getResource("closeAllPositionScreenOrder.Title"));
            commandMenu.Tag = "Cancel all";
            commandMenu.Click += new EventHandler(cancelAllOrders);
            removeOrderMenu.DropDownItems.Add(commandMenu);

            commandMenu = new ToolStripMenuItem(Resources.getResource("order.popup.commit"));
            commandMenu.Click += new EventHandler(commitClicked);
            commandMenu.Tag = "order.popup.commit";
            popupMenu1.Items.Add(commandMenu);
            // Commit is shown only to users with FUNCTION_POSITIONSADMIN.
            commandMenu.Visible = FApp.MultiDataCache.isAllowed("FUNCTION_POSITIONSADMIN", null);

            // The four set/remove SL and TP items start hidden; preparePopup still sets their
            // Enabled state, but nothing here makes them visible.
            commandMenu = new ToolStripMenuItem(Resources.getResource("order.popup.set_sl"));
            commandMenu.Click += new EventHandler(set_sl_Event);
            commandMenu.Tag = "order.popup.set_sl";
            popupMenu1.Items.Add(commandMenu);
            commandMenu.Visible = false;
            commandMenu = new ToolStripMenuItem(Resources.getResource("order.popup.remove_sl"));
            commandMenu.Click += new EventHandler(remove_sl_Event);
            commandMenu.Tag = "order.popup.remove_sl";
            popupMenu1.Items.Add(commandMenu);
            commandMenu.Visible = false;
            commandMenu = new ToolStripMenuItem(Resources.getResource("order.popup.set_tp"));
            commandMenu.Click += new EventHandler(set_tp_Event);
            commandMenu.Tag = "order.popup.set_tp";
            popupMenu1.Items.Add(commandMenu);
            commandMenu.Visible = false;
            commandMenu = new ToolStripMenuItem(Resources.getResource("order.popup.remove_tp"));
            commandMenu.Click += new EventHandler(remove_tp_Event);
            commandMenu.Tag = "order.popup.remove_tp";
            popupMenu1.Items.Add(commandMenu);
            commandMenu.Visible = false;
            #endregion

            // Appends the shared menu items after the panel's own items; preparePopup later counts
            // on those shared items sitting at the end of the menu.
            addMenusToEnd(true);
            // Lists the item types the table accepts on drop; list1_DropOperation has a filter
            // branch for each of them.
            list2.TypesOfItems = (new Type[] { typeof(Infor), typeof(Account), typeof(User), typeof(AccountItem), typeof(AccountItem), typeof(PositionItem), typeof(OrderItem) });
            EnableAdvancedTitleBar();
            titleToolStrip.EnableViewMode = true;
            // Cells are created as OrderCell; the SL and TP cells are cast to SltpEditCell in
            // list2_BeforeEditItem.
            list2.CellClass = typeof(com.bravoro.zendetro.gui.element.OrderCell);

            // list1_DropOperation receives drops on the order table and turns them into a filter
            // or a row swap.
            list2.DropOperation += new Const.OnDropOperation(list1_DropOperation);
            list2.ItemMouseDoubleClick += new SelectedTableNew.ItemMouseDoubleClickHandler(list2_ItemMouseDoubleClick);
            list2.BeforeEditItem += new SelectedTableNew.EditItemHandler(list2_BeforeEditItem);
            list2.AfterEditItem += new SelectedTableNew.EditItemHandler(list2_AfterEditItem);
            // Sizes the columns once after they and the menus are in place.
            clickAutosize(null, null);
        }
        private void list2_ItemMouseDoubleClick(ITableItem e)
        {
        }

        /// <summary>
        /// Handles a finished edit of a row's SL or TP cell. It reads the cell's
        /// TagInfo.EditingCellResult and, after a confirmation box, cancels the existing child
        /// order and/or saves a new price. The finally block refreshes the row on every path,
        /// including early returns and exceptions, so the cell never keeps an edited value that was
        /// not applied.
        /// </summary>
        void list2_AfterEditItem(ITableItem itemId, int row, object cellValue, int cond)
        {
            try
            {
                // The cell value is unboxed as double and then converted to decimal; any other
                // boxed type throws here, and the finally block still redraws the row.
                decimal price = (decimal)(double)(double)cellValue;
                Order order = ((OrderItem)itemId).Order;
                if (order == null)
                    return;
                // The grid row is found through rowItems by the item's id; if it is not there,
                // there is no TagInfo to read, and the edit is dropped.
                DataGridViewRow orderRow = list2.rowItems[itemId.ItemId] as DataGridViewRow;
                if (orderRow == null)
                    return;
                // The edited column index arrives as "row", so this reads the tag of the edited SL
                // or TP cell.
                TagInfo info = (TagInfo)orderRow.Cells[row].Tag;
                if (row == (int)TaskGUIAdapter.EOrderColumnNumbers.SL)
                {
                    switch (info.EditingCellResult)
                    {
                        case EditingCellResult.Cancel: break;
                        // Remove cancels the existing SL order after the user confirms; without an
                        // SL order there is nothing to cancel, and no dialog appears.
                        case EditingCellResult.Remove:
                            if ((order.SLOrder != null) && (MessageBox.Show(Resources.getResource("sltp.removeSLOrder", order.OrderNumber), "Confirmation", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK))
                                order.DataCache.OrderExecutor.CancelOrder(order.SLOrder.OrderNumber, order.Instrument.Name, delegate(string callBackObj) { });
                            break;
                        case EditingCellResult.Apply:
                            // Prices are compared as text formatted by the instrument, so a new
                            // value that rounds to the same displayed price as the current SL is
                            // treated as no change; for example 1.23451 and 1.2345 at four
                            // decimals.
                            if ((order.SLOrder != null) && (order.Instrument.formatPrice(order.SLOrder.Price) == order.Instrument.formatPrice((float)price)))
                                break;
                            // A price of 0 with an existing SL means remove it. A price of 0 with
                            // no SL does nothing, and any other price asks to place or move the
                            // SL.
                            if ((price == 0) && (order.SLOrder != null))
                            {
                                if (MessageBox.Show(Resources.getResource("sltp.removeSLOrder", order.OrderNumber), "Confirmation", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                                    order.DataCache.OrderExecutor.CancelOrder(order.SLOrder.OrderNumber, order.Instrument.Name, delegate(string callBackObj) { });
                            }
                            else if ((price != 0) && (MessageBox.Show(PositionsPanel.MakeMessageForSLTP("SL", order, (float)price), "Confirmation", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK))
                            {
                                // Moving an SL cancels the old SL order first and then saves the
                                // new price; both calls pass empty callbacks, so their outcome is
                                // not reported here.
                                if (order.SLOrder != null)
                                    order.DataCache.OrderExecutor.CancelOrder(order.SLOrder.OrderNumber, order.Instrument.Name, delegate(string callBackObj) { });
                                ModifyOrderScreen.SaveSLTPPrice(order, (float)price, false, (OrderStreamCallback)delegate(string callBackObj) { });
                            }
                            break;
                    }
                }
                // The TP branch follows the SL branch step for step, using TPOrder and the TP
                // message resources.
                if (row == (int)TaskGUIAdapter.EOrderColumnNumbers.TP) 
                {
                    switch (info.EditingCellResult)
                    {
                        case EditingCellResult.Cancel: break;
                        case EditingCellResult.Remove:
                            if ((order.TPOrder != null) && (MessageBox.Show(Resources.getResource("sltp.removeTPOrder", order.OrderNumber), "Confirmation", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK))
                                order.DataCache.OrderExecutor.CancelOrder(order.TPOrder.OrderNumber, order.Instrument.Name, delegate(string callBackObj) { });
                            break;
                        case EditingCellResult.Apply:
                             if ((order.TPOrder != null) && (order.Instrument.formatPrice(order.TPOrder.Price) == order.Instrument.formatPrice((float)price)))
                                break;
                            if ((price == 0) && (order.TPOrder != null))
                            {
                                if (MessageBox.Show(Resources.getResource("sltp.removeTPOrder", order.OrderNumber), "Confirmation", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                                    order.DataCache.OrderExecutor.CancelOrder(order.TPOrder.OrderNumber, order.Instrument.Name, delegate(string callBackObj) { });
                            }
                            else if ((price != 0) && (MessageBox.Show(PositionsPanel.MakeMessageForSLTP("TP", order, (float)price), "Confirmation", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK))
                            {
                                if (order.TPOrder != null)
                                    order.DataCache.OrderExecutor.CancelOrder(order.TPOrder.OrderNumber, order.Instrument.Name, delegate(string callBackObj) { });
                                ModifyOrderScreen.SaveSLTPPrice(order, (float)price, false, (OrderStreamCallback)delegate(string callBackObj) { });
                            }
                            break;
                    }
                }
            }
            finally
            {
                // Runs on every exit from the handler and redraws the row from the order's current
                // data.
                list2.updateItem(itemId);
            }
        }

        /// <summary>
        /// Before an SL or TP cell opens for editing with a value of 0, it seeds the cell with the
        /// order's own price and sets the editor's allowed range for the order's side. For example,
        /// for a BUY order at 1.25 with a last quote, SL may range from 0 to 1.25 and TP from 1.25
        /// to 1000000; a SELL order gets the mirror image.
        /// </summary>
        void list2_BeforeEditItem(ITableItem itemId, int row, object cellValue, int cond)
        {
            Order order = ((OrderItem)itemId).Order;
            // The order's own price is the reference for every range bound set below.
            float oldPrice = order.Price;
            if ((row == (int)TaskGUIAdapter.EOrderColumnNumbers.SL))
            {
                // Only an empty (0) cell is seeded; an existing SL value keeps its current editor
                // range.
                if ((double)cellValue == 0.0)
                {
                    DataGridViewRow orderRow = list2.rowItems[itemId.ItemId] as DataGridViewRow;
                    if (orderRow != null)
                    {
                        // For a BUY order the SL must sit below the order price, so the upper
                        // bound is the order price. With no last quote, the upper bound widens to
                        // 1000000.
                        if (order.BuySell == (int)TaskGUIAdapter.EBuySell.BUY)
                        {
                            orderRow.Cells[(int)TaskGUIAdapter.EOrderColumnNumbers.SL].Value = (double)oldPrice;
                            ((SltpEditCell)orderRow.Cells[(int)TaskGUIAdapter.EOrderColumnNumbers.SL]).SetRangeMin(0);
                            if (order.Instrument.LastQuote != null)
                                ((SltpEditCell)orderRow.Cells[(int)TaskGUIAdapter.EOrderColumnNumbers.SL]).SetRangeMax((decimal)oldPrice);
                            else
                                ((SltpEditCell)orderRow.Cells[(int)TaskGUIAdapter.EOrderColumnNumbers.SL]).SetRangeMax(1000000);
                        }
                        // For a SELL order the SL must sit above the order price, so the order
                        // price becomes the lower bound; with no last quote, the lower bound falls
                        // back to 0.
                        if (order.BuySell == (int)TaskGUIAdapter.EBuySell.SELL)
                        {
                            orderRow.Cells[(int)TaskGUIAdapter.EOrderColumnNumbers.SL].Value = (double)oldPrice;
                            if (order.Instrument.LastQuote != null)
                                ((SltpEditCell)orderRow.Cells[(int)TaskGUIAdapter.EOrderColumnNumbers.SL]).SetRangeMin((decimal)oldPrice);
                            else
                                ((SltpEditCell)orderRow.Cells[(int)TaskGUIAdapter.EOrderColumnNumbers.SL]).SetRangeMin(0);
                            ((SltpEditCell)orderRow.Cells[(int)TaskGUIAdapter.EOrderColumnNumbers.SL]).SetRangeMax(1000000);
                        }
                    }
                }
            }
            // TP ranges are the reverse of SL: capped at the order price for SELL and starting at
            // the order price for BUY, with the same fallbacks when there is no last quote.
            if (row == (int)TaskGUIAdapter.EOrderColumnNumbers.TP)
            {
                if ((double)cellValue == 0.0)
                {
                    DataGridViewRow orderRow = list2.rowItems[itemId.ItemId] as DataGridViewRow;
                    if (orderRow != null)
                    {
                        if (order.BuySell == (int)TaskGUIAdapter.EBuySell.SELL)
                        {
                            orderRow.Cells[(int)TaskGUIAdapter.EOrderColumnNumbers.TP].Value = (double)oldPrice;
                            ((SltpEditCell)orderRow.Cells[(int)TaskGUIAdapter.EOrderColumnNumbers.TP]).SetRangeMin(0);
                            if (order.Instrument.LastQuote != null)
                                ((SltpEditCell)orderRow.Cells[(int)TaskGUIAdapter.EOrderColumnNumbers.TP]).SetRangeMax((decimal)oldPrice);
                            else
                                ((SltpEditCell)orderRow.Cells[(int)TaskGUIAdapter.EOrderColumnNumbers.TP]).SetRangeMax(1000000);
                        }
                        if (order.BuySell == (int)TaskGUIAdapter.EBuySell.BUY)
                        {
                            orderRow.Cells[(int)TaskGUIAdapter.EOrderColumnNumbers.TP].Value = (double)oldPrice;
                            if (order.Instrument.LastQuote != null)
                                ((SltpEditCell)orderRow.Cells[(int)TaskGUIAdapter.EOrderColumnNumbers.TP]).SetRangeMin((decimal)oldPrice);
                            else
                                ((SltpEditCell)orderRow.Cells[(int)TaskGUIAdapter.EOrderColumnNumbers.TP]).SetRangeMin(0);
                            ((SltpEditCell)orderRow.Cells[(int)TaskGUIAdapter.EOrderColumnNumbers.TP]).SetRangeMax(1000000);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets the menu state for the first selected order before the popup opens; the other
        /// selected orders do not affect which items are enabled.
        /// </summary>
        public override void preparePopup()
        {
            base.preparePopup();
            // Enables every item except the last tableMenuSize ones, which addMenusToEnd appended
            // and which keep the state base.preparePopup gave them; the lines below then disable
            // what does not apply.
            for (int c = 0; c < popupMenu1.Items.Count - tableMenuSize; c++)
                popupMenu1.Items[c].Enabled = true;
            ArrayList selItems = list2.SelectedItems;
            // Only the first selected item supplies the order that labels and enables the
            // commands.
            Order order = (selItems.Count > 0) ? ((OrderItem)selItems[0]).Order : null;

            ToolStripMenuItem menu_modify = GetMenuCommandById("order.popup.modify");
            ToolStripMenuItem menuOfOrderCancel = GetMenuCommandById("Cancel order");
            ToolStripMenuItem menu_cancelAllorSymbol = GetMenuCommandById("Cancel all by symbol");
            ToolStripMenuItem menuCancelAllOrders = GetMenuCommandById("Cancel all for Acount");
            ToolStripMenuItem menuCancelAllOrdersByGroup = GetMenuCommandById("Cancel all by Group");
            ToolStripMenuItem menu_commit = GetMenuCommandById("order.popup.commit");
            ToolStripMenuItem menu_highlight = GetMenuCommandById("order.popup.show_sl_tp");

            ToolStripMenuItem menu_setsl = GetMenuCommandById("order.popup.set_sl");
            ToolStripMenuItem menu_removesl = GetMenuCommandById("order.popup.remove_sl");
            ToolStripMenuItem menu_settp = GetMenuCommandById("order.popup.set_tp");
            ToolStripMenuItem menu_removetp = GetMenuCommandById("order.popup.remove_tp");

            if (order != null)
            {
                // Modify is disabled for a CLOSE_CROSS order bound to another order (BindTo not
                // "-1") and for SL/TP orders; otherwise the order's Replaceable flag decides.
                if ((order.OrderType == (int)EOrderType.CLOSE_CROSS) && (order.BindTo != "-1"))
                    menu_modify.Enabled = false;
                else if (order.DataCache.IsSLTP(order))
                    menu_modify.Enabled = false;
                else
                    menu_modify.Enabled = order.Replaceable;
                // Labels carry the selected order's number, symbol, account and group id in
                // brackets, so the user sees what each cancel command acts on.
                menuOfOrderCancel.Text = Resources.getResource("Cancel order") + " [" + order.OrderNumber + "]";
                menu_cancelAllorSymbol.Text = Resources.getResource("Cancel all by symbol") + " [" + order.Instrument.Name + "]";
                menuCancelAllOrders.Text = Resources.getResource("Cancel all for Account") + " [" + order.Account + "]";
                menuCancelAllOrdersByGroup.Text = Resources.getResource("Cancel all by Group") + " [" + order.OrderGroupId + "]";
                
                menuOfOrderCancel.Enabled = true;
                // Cancel by symbol and cancel for account stay disabled on SL/TP orders, while
                // cancelling the single order is always allowed.
                menu_cancelAllorSymbol.Enabled = !order.DataCache.IsSLTP(order);
                menuCancelAllOrders.Enabled = !order.DataCache.IsSLTP(order);
                // Cancel by group is shown only when the order belongs to a group.
                menuCancelAllOrdersByGroup.Visible = order.IsGroupPart;
                // CLOSE_CROSS orders get no SL/TP commands; for other orders, remove is enabled
                // only when the matching child order exists, and set is enabled only for orders
                // that are not SL/TP themselves.
                if (order.OrderType == (int)EOrderType.CLOSE_CROSS)
                {
                    menu_setsl.Enabled = false;
                    menu_removesl.Enabled = false;
                    menu_settp.Enabled = false;
                    menu_removetp.Enabled = false;
                }
                else
                {
                    menu_setsl.Enabled = !order.DataCache.IsSLTP(order);
                    menu_removesl.Enabled = (order.SLOrder != null);
                    menu_settp.Enabled = !order.DataCache.IsSLTP(order);
                    menu_removetp.Enabled = (order.TPOrder != null);
                }
            }
            else
            {
                // With no selection, the labels revert to plain resource text, and every order
                // command is disabled.
                menu_modify.Enabled = false;
                menuOfOrderCancel.Text = Resources.getResource("Cancel order");
                menu_cancelAllorSymbol.Text = Resources.getResource("Cancel all by symbol");
                menuCancelAllOrders.Text = Resources.getResource("Cancel all for Acount");
                menuCancelAllOrdersByGroup.Visible = false;
                menuOfOrderCancel.Enabled = false;
                menu_cancelAllorSymbol.Enabled = false;
                menuCancelAllOrders.Enabled = false;
                menu_setsl.Enabled = false;
                menu_removesl.Enabled = false;
                menu_settp.Enabled = false;
                menu_removetp.Enabled = false;

            }

        }

        /// <summary>
        /// Restores saved panel properties. The hidden "show_sl_tp" value is read back into the
        /// toggle's checked state, and a missing value or one that fails to cast leaves it
        /// unchecked; when FUNCTION_SLTP is not allowed, the toggle is not touched.
        /// </summary>
        public override void callBack(System.Collections.ArrayList properties)
        {
            bool showSLTP_value = false;
            if (FApp.MultiDataCache.isAllowed("FUNCTION_SLTP", null))
            {
                // The cast to bool can throw if the stored value has another type; the empty catch
                // keeps showSLTP_value false in that case.
                try
                {
                    object view =
                        DynProperty.getPropValue(properties, "show_sl_tp");
                    if (view != null)
                    {
                        showSLTP_value = (bool)view;
                    }
                }
                catch (Exception)
                {
                }

                ToolStripMenuItem showSLTP_menu = GetMenuCommandById("order.popup.show_sl_tp");
                if (showSLTP_menu != null)
                    showSLTP_menu.Checked = showSLTP_value;
            }
            // The base class applies the remaining properties after the toggle is set.
            base.callBack(properties);
        }
        /// <summary>
        /// Adds the toggle state to the saved properties as a hidden boolean named "show_sl_tp",
        /// the same name callBack reads, so the choice survives a save and reload. When SLTP is not
        /// allowed, false is saved.
        /// </summary>
        public override ArrayList Properties
        {
            get
            {
                ArrayList properties = base.Properties;
                bool showSLTP_value = false;
                if (FApp.MultiDataCache.isAllowed("FUNCTION_SLTP", null))
                {
                    ToolStripMenuItem showSLTP_menu = GetMenuCommandById("order.popup.show_sl_tp");
                    if (showSLTP_menu != null)
                        showSLTP_value = showSLTP_menu.Checked;
                }
                properties.Add(new DynProperty("show_sl_tp", showSLTP_value, DynProperty.BOOLEAN, "hidden"));
                return properties;
            }
            set
            {
                base.Properties = value;
            }
        }
        /// <summary>
        /// Flips the toggle and rebuilds the whole table, so SL/TP rows appear or vanish at once
        /// instead of waiting for cache events.
        /// </summary>
        private void showSLTP_menu_Click(object sender, System.EventArgs e)
        {
            ToolStripMenuItem menu = (ToolStripMenuItem)sender;
            menu.Checked = !menu.Checked;
            updateOrders();
        }

        /// <summary>
        /// Returns the instrument name of the first selected order, or an empty string when nothing
        /// is selected.
        /// </summary>
        override public string getSymbol()
        {
            ArrayList items = list2.SelectedItems;
            if (items.Count > 0)
            {
                return ((OrderItem)items[0]).Order.Instrument.Name;
            }
            return "";
        }

        /// <summary>
        /// Recomputes the table's totals row before the base update runs.
        /// </summary>
        public override void UpdateTotal()
        {
            list2.table.UpdateTotals();
            base.UpdateTotal();
        }

        /// <summary>
        /// Rebuilds the table from the cache's active orders. The list includes SL/TP orders only
        /// when the toggle is on, and every order must pass CheckOrderParent on its own cache; the
        /// same test is used by the add handlers.
        /// </summary>
        private void updateOrders()
        {
            bool showSLTP_value = false;
            if (FApp.MultiDataCache.isAllowed("FUNCTION_SLTP", null))
            {
                ToolStripMenuItem showSLTP_menu = GetMenuCommandById("order.popup.show_sl_tp");
                if (showSLTP_menu != null)
                    showSLTP_value = showSLTP_menu.Checked;
            }
            // The table is cleared before the transaction starts, so rows are added to an empty
            // table and no stale rows survive.
            list2.clearAll();
            list2.StartTransaction();
            {
                // ActiveOrdersList decides which orders are active; this panel only filters the
                // result through CheckOrderParent.
                ArrayList ordersList = BaseApplication.App.MultiDataCache.ActiveOrdersList(showSLTP_value);
                foreach (Order order in ordersList)
                {
                    // Rows are built with a null cache, as in cache_AddOrderEvent, so rebuilt rows
                    // and event-added rows are constructed the same way.
                    if (order.DataCache.CheckOrderParent(order))
                        list2.addItem(new OrderItem((BaseDataCache)null, order, FApp.Settings));
                }
            }
            // Closes the batch opened by StartTransaction, then runs the light update.
            list2.EndTransaction();
            list2.EndUpdateLight();
        }

        /// <summary>
        /// Fills the table only when Utils.LoadCache is set, then runs the base populate and
        /// re-sorts, so rows added in bulk follow the current sort order.
        /// </summary>
        public override void populate()
        {
            if (!Utils.LoadCache)
                return;
            updateOrders();
            base.populate();
            list2.Resort();
        }
        /// <summary>
        /// Set filter according to droppedItems
        /// </summary>
        /// <param name="droppedItems">Array of instruments to filter</param>
        override protected void list1_DropOperation(object[] droppedItems)
        {
            // Builds an OR filter: each dropped item adds one equality test, on the SYMBOL column
            // for instruments and on the ACCOUNT column for users, accounts and positions.
            // Dropping instruments A and B, for example, shows orders whose symbol is A or B.
            Filter pf = new Filter(list2.FColIndexer);
            pf.FilterEnabled = true;
            pf.FilteringRule = FilteringRule.Or;
            // Items whose type matches no branch add no condition; the filter is still set
            // afterwards.
            foreach (object item in droppedItems)
            {
                if (item is Infor)
                {
                    Infor iInfo = (Infor)item;
                    pf.Add(new NewComparer((int)TaskGUIAdapter.EOrderColumnNumbers.SYMBOL, (int)TaskUIAdapter.FilterComparerFlags.Equal, (string)iInfo.instrument.Name));
                }
                else if (item is User)
                {
                    User u = (User)item;
                    pf.Add(new NewComparer((int)TaskGUIAdapter.EOrderColumnNumbers.ACCOUNT, (int)TaskUIAdapter.FilterComparerFlags.Equal, u.Account.ToString()));
                }
                else if (item is Account)
                {
                    Account account = (Account)item;
                    pf.Add(new NewComparer((int)TaskGUIAdapter.EOrderColumnNumbers.ACCOUNT, (int)TaskUIAdapter.FilterComparerFlags.Equal, account.ToString()));
                }
                else if (item is AccountItem)
                {
                    AccountItem ai = (AccountItem)item;
                    pf.Add(new NewComparer((int)TaskGUIAdapter.EOrderColumnNumbers.ACCOUNT, (int)TaskUIAdapter.FilterComparerFlags.Equal, ai.User.Account.ToString()));
                }
                else if (item is PositionItem)
                {
                    PositionItem pi = (PositionItem)item;
                    pf.Add(new NewComparer((int)TaskGUIAdapter.EOrderColumnNumbers.ACCOUNT, (int)TaskUIAdapter.FilterComparerFlags.Equal, (string)((Order)pi.Position).Account.ToString()));
                }
                else if (item is AccountItem)
                {
                    AccountItem ai = (AccountItem)item;
                    pf.Add(new NewComparer((int)TaskGUIAdapter.EOrderColumnNumbers.ACCOUNT, (int)TaskUIAdapter.FilterComparerFlags.Equal, ai.Account.ToString()));
                }
                else if (item is OrderItem)
                {
                    // A dropped OrderItem is a row moved within this table, so the rows are
                    // swapped at the cursor position, and the current filter stays as it is.
                    list2.table.SwapRowData(Cursor.Position);
                    return;
                }
            }
            // Replaces any earlier filter, so a drop narrows the table only to the conditions of
            // this drop.
            list2.filter = pf;
        }

        /// <summary>
        /// Filters rows to the chosen accounts. The name is a comma-separated list in which
        /// bracketed entries name groups; for example, "1001,[G1]" keeps account 1001 plus every
        /// account GetAccountsFromGroup returns for G1.
        /// </summary>
        override public void changeAccount(String newName, bool notifyLinkingPanels)
        {
            Filter pf = new Filter(list2.FColIndexer);
            // "All" leaves a fresh filter that is not enabled here, so every row is shown.
            if (newName != "All")
            {
                pf.FilterEnabled = true;
                pf.FilteringRule = FilteringRule.Or;
                // RemoveEmptyEntries drops the empty pieces that doubled or trailing commas would
                // produce.
                String[] accounts = newName.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < accounts.Length; i++)
                {
                    if (accounts[i].StartsWith("["))
                    {
                        // The brackets are trimmed off before the group lookup, so "[G1]" becomes
                        // "G1".
                        string[] accountsInGroup = FApp.MultiDataCache.AccountsGroupManager.GetAccountsFromGroup(accounts[i].TrimStart('[').TrimEnd(']'));
                        for (int j = 0; j < accountsInGroup.Length; j++)
                            pf.Add(new NewComparer((int)TaskGUIAdapter.EOrderColumnNumbers.ACCOUNT, (int)TaskUIAdapter.FilterComparerFlags.Equal, accountsInGroup[j]));
                    }
                    else
                        pf.Add(new NewComparer((int)TaskGUIAdapter.EOrderColumnNumbers.ACCOUNT, (int)TaskUIAdapter.FilterComparerFlags.Equal, accounts[i]));
                }
            }
            // The filter is set before the base class handles account linking.
            list2.filter = pf;
            base.changeAccount(newName, notifyLinkingPanels);
        }

        /// <summary>
        /// Cancels the currently selected orders through the same confirmed path as the "Cancel
        /// order" command; the item argument is not used.
        /// </summary>
        private void setLastTotFoot(ITableItem item)
        {
            removeSelOrder(null, null);
        }
        /// <summary>
        /// Sets the form basics: size, the name "Open Orders" and manual start position.
        /// </summary>
        private void InitializeComponent()
        {
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(292, 273);
            this.Name = "Open Orders";
            this.StartPosition = FormStartPosition.Manual;
        }

        /// <summary>
        /// Current  selected row.
        /// </summary>
        public virtual string SelectedRowId
        {
            // Returns the item id of the table's selected row.
            get
            {
                ITableItem grid = list2.selectedRow;
                return grid.ItemId;
            }
        }

        /// <summary>
        /// Remove current selected order.
        /// </summary>
        public void removeSelOrder(object event_sender, System.EventArgs e)
        {
            // Each selected order goes through CancelOrder separately, so each one gets its own
            // confirmation (while confirmations are on) and its own worker-thread request.
            ArrayList ordersForCancel = list2.SelectedItems;
            if (ordersForCancel != null)
            {
                foreach (OrderItem oi in ordersForCancel)
                {
                    CancelOrder(oi.Order);
                }
            }
        }

        /// <summary>
        /// Remove selected order by symbol.
        /// </summary>
        public void removeSelOrderSymbol(object event_sender, System.EventArgs e)
        {
            // Opens the close screen for the selected orders' symbols. The distinct symbol names
            // are joined with a trailing comma (orders on A, B and A give "A,B,"), and a null
            // account is passed.
            ArrayList ordersForCancel = list2.SelectedItems;
            if ((ordersForCancel != null) && (BaseApplication.App.MultiDataCache.DCache != null))
            {
                String symbols = "";
                String accounts = "";
                List<String> accountsList = new List<String>();
                List<String> symbolsList = new List<String>();

                // The lists keep duplicates out of the joined strings; the accounts string is also
                // built, but only the symbols are passed on.
                foreach (OrderItem oi in ordersForCancel)
                {
                    if (!accountsList.Contains(
                        oi.Order.Account.ToString()))
                    {
                        accountsList.Add(oi.Order.Account.ToString());
                        accounts += oi.Order.Account.ToString() + ",";
                    }
                    if (!symbolsList.Contains(
                        oi.Order.Instrument.Name))
                    {
                        symbolsList.Add(oi.Order.Instrument.Name);
                        symbols += oi.Order.Instrument.Name + ",";
                    }
                }
                ClosePosScr.ShowForm(BaseApplication.App.MultiDataCache.DCache, null, symbols, true);
            }
        }

        /// <summary>
        /// Remove selected order by account.
        /// </summary>
        public void removeSelOrderAccount(object event_sender, System.EventArgs e)
        {
            // Opens the close screen for the first selected order's account with "All" as the
            // symbol selection; a null account is passed when the selection is empty.
            ArrayList ordersForCancel = list2.SelectedItems;
            if ((ordersForCancel != null) && (BaseApplication.App.MultiDataCache.DCache != null))
            {
                List<String> accountsList = new List<String>();
                List<String> symbolsList = new List<String>();
                Account account = null;

                foreach (OrderItem oi in ordersForCancel)
                {
                    account = oi.Order.Account;
                    break;
                }
                ClosePosScr.ShowForm(BaseApplication.App.MultiDataCache.DCache, account, "All", true);
            }
        }

        /// <summary>
        /// Modify order.
        /// </summary>
        private void modifyOrder(object sender, System.EventArgs e)
        {
            // SL/TP orders are not modified directly. The modify screen opens for the order they
            // are bound to, found through BindTo, and nothing opens if that order is not in the
            // cache.
            ArrayList ordersForReplace = list2.SelectedItems;
            if (ordersForReplace != null)
            {
                foreach (OrderItem oi in ordersForReplace)
                {
                    if (oi.Order.DataCache.IsSLTP(oi.Order))
                    {
                        Order TaskOrderEntry = oi.Order.DataCache.getPositionById(oi.Order.BindTo);
                        if (TaskOrderEntry != null)
                        {
                            ModifyOrderScreen.ShowModifyScreen(TaskOrderEntry);
                        }
                    }
                    else
                    {
                        // Any other order opens its own modify screen through ReplaceOrder.
                        ReplaceOrder(oi.Order, FApp.Settings);
                    }
                };
            }
        }

        /// <summary>
        /// Cancels by group for every selected order that belongs to a group. Two selected orders
        /// from the same group lead to two cancel-by-group requests for that group.
        /// </summary>
        private void cancelAllByGroup(object sender, System.EventArgs e)
        {
            ArrayList ordersForCancel = list2.SelectedItems;
            if (ordersForCancel != null)
            {
                foreach (OrderItem oi in ordersForCancel)
                {
                    if ((oi.Order != null) && (oi.Order.DataCache != null) && (oi.Order.IsGroupPart))
                        CancelOrderByGroup(oi.Order.DataCache.ParentMultiCache, oi.Order.OrderGroupId);
                }
            }
        }

        /// <summary>
        /// Shows a message on the main GUI thread. From another thread it re-queues itself with
        /// BeginInvoke and returns at once; without a main invoker, nothing is shown. The
        /// worker-thread cancel callbacks report through it.
        /// </summary>
        private static void CancelOrderByAccountError(string message)
        {
            Control MainGUIInvoker = (BaseApplication.App != null) ? BaseApplication.App.MainGUIInvoker : null;
            if (MainGUIInvoker != null)
            {
                if (MainGUIInvoker.InvokeRequired)
                {
                    object[] parr = new object[1];
                    parr[0] = message;
                    MainGUIInvoker.BeginInvoke(new OrderStreamCallback(CancelOrderByAccountError), parr);
                }
                else
                    MessageBox.Show(Resources.getResource(message), Resources.getResource("Confirmation"));
            }
        }

        /// <summary>
        /// Worker-thread callback: asks the executor to cancel all orders of the order's account. A
        /// success message appears only when the reply contains "accepted" after its first
        /// character and Utils.showConfirms is on.
        /// </summary>
        private static void CancelOrderByAccountCallback(object state)
        {
            Order order = (Order)state;
            String message = order.DataCache.OrderExecutor.CancelOrderByAccount(order.Account, "");
            if ((message != null) && (message.IndexOf("accepted") > 0) && (Utils.showConfirms))
            {
                // Takes the account from the reply's "accepted" element and falls back to the
                // order's own account number when the attribute is empty.
                String accountNumber = ResponseProcessor.getAttribute(message, "accepted", "account");
                if (accountNumber.Length == 0)
                {
                    accountNumber = order.Account.AcctNumber;
                };
                accountNumber = "account: " + accountNumber;
                CancelOrderByAccountError(Resources.getResource("Orders was canceled successfully") + " [" + accountNumber + "]");
            }
        }

        /// <summary>
        /// Opens the close-all screen with no account preselected; nothing happens without a
        /// DCache.
        /// </summary>
        private void cancelAllOrders(object sender, System.EventArgs e)
        {
            if (BaseApplication.App.MultiDataCache.DCache != null)
                ClosePosScr.ShowForm(BaseApplication.App.MultiDataCache.DCache, (Account)null, true);
        }
        /// <summary>
        /// Confirms (only while Utils.confirmOrderCancel is set) and then queues the account-wide
        /// cancel on a worker thread, so the UI does not wait for the executor. The flag is passed
        /// by ref, so the dialog can change it for later cancels.
        /// </summary>
        public static void CancelOrderByAccount(Order order)
        {
            DialogResult result =   DialogResult.Yes;
            if (Utils.confirmOrderCancel)
                result =  AdvancedMessageBox.ShowMessage(Resources.getResource("Are you sure to cancel all Orders") + " " + order.Account + "?", Resources.getResource("Confirm order cancelation"), MessageBoxButtons.YesNo, ref Utils.confirmOrderCancel);
            if (result == DialogResult.Yes)
                SeparateThread.QueueUserWorkItem(CancelOrderByAccountCallback, order);
        }

        /// <summary>
        /// Cancels every order the multi-cache returns for the group id. An empty group or a null
        /// cache does nothing, and the confirmation lists the order numbers, for example "101, 102,
        /// 103".
        /// </summary>
        public static void CancelOrderByGroup(MultiDataCache mdc, int groupId)
        {
            if (mdc != null)
            {
                ArrayList ordersList = mdc.GetAllByGroupId(groupId);
                if (ordersList.Count > 0)
                {
                    DialogResult result = DialogResult.Yes;
                    if (Utils.confirmOrderCancel)
                    {
                        string numbers = ((Order)ordersList[0]).OrderNumber.ToString();
                        for (int i = 1; i < ordersList.Count; i++)
                            numbers  +=", " + ((Order)ordersList[i]).OrderNumber.ToString(); 
                        result = AdvancedMessageBox.ShowMessage(Resources.getResource("Are you sure to cancel all Orders") + ":\n" + numbers + " ?", Resources.getResource("Confirm order cancelation"), MessageBoxButtons.YesNo, ref Utils.confirmOrderCancel);
                    }
                    // The whole list is handed to one worker item, which cancels the orders one by
                    // one.
                    if (result == DialogResult.Yes)
                        SeparateThread.QueueUserWorkItem(CancelOrderByGrouptCallback, ordersList);
                }
            }
        }

        /// <summary>
        /// Worker-thread callback for cancelling all orders of one account on one instrument; it
        /// reports success the same way as the account callback.
        /// </summary>
        private static void CancelOrderBySymbolCallback(object state)
        {
            Order order = (Order)state;
            String message = order.DataCache.OrderExecutor.CancelOrderBySymbol(order.Account, order.Instrument.Name, "");
            if ((message != null) && (message.IndexOf("accepted") > 0) && (Utils.showConfirms))
            {
                String accountNumber = ResponseProcessor.getAttribute(message, "accepted", "account");
                if (accountNumber.Length == 0)
                {
                    accountNumber = order.Account.AcctNumber;
                };
                accountNumber = "account: " + accountNumber;
                CancelOrderByAccountError(Resources.getResource("Orders was canceled successfully") + " [" + accountNumber + "]");
            }
        }
        /// <summary>
        /// The confirmation names the instrument and the account number; the request is queued only
        /// when both are present and the user answers Yes or confirmations are off.
        /// </summary>
        public static void CancelOrdersBySymbol(Order order)
        {
            IInstrument instrument = order.Instrument;
            string account = order.Account.AcctNumber;
            if ((instrument != null) && (account != null))
            {
              DialogResult result =   DialogResult.Yes;
             if (Utils.confirmOrderCancel)
                 result =  AdvancedMessageBox.ShowMessage(Resources.getResource("Are you sure to cancel all Orders") + " for [" + instrument.Name + "] on  [" + account + "] ?", Resources.getResource("Confirm order cancelation"), MessageBoxButtons.YesNo, ref Utils.confirmOrderCancel);
            if (result == DialogResult.Yes)
                 SeparateThread.QueueUserWorkItem(CancelOrderBySymbolCallback, order);
            }
        }

        /// <summary>
        /// Opens the modify screen for the order; the settings argument is not used.
        /// </summary>
        public static void ReplaceOrder(Order order, SessionSettings settings)
        {
                    ModifyOrderScreen.ShowModifyScreen(order);
        }

        /// <summary>
        /// Worker-thread callback for a single cancel; the order number from the reply's "accepted"
        /// element is preferred, with the order's own number as the fallback.
        /// </summary>
        public static void CancelOrderCallback(object obj)
        {
            Order order = (Order)obj;

            string message = order.DataCache.OrderExecutor.CancelOrder(order.OrderNumber, order.Instrument.Name,"");
            if ((message != null) && (message.IndexOf("accepted") > 0) && (Utils.showConfirms))
            {
                String orderNumber = ResponseProcessor.getAttribute(message, "accepted", "order");
                if (orderNumber.Length == 0)
                {
                    orderNumber = order.OrderNumber;
                };
                orderNumber = "id:  " + orderNumber;
                CancelOrderByAccountError("Orders  [" + orderNumber + "] was canceled successfully");
            }
        }

        /// <summary>
        /// Cancels each order of a group in turn. Success is reported once, only if every reply
        /// contained "accepted"; any failure suppresses the message, and the error is not shown
        /// either.
        /// </summary>
        public static void CancelOrderByGrouptCallback(object obj)
        {
            ArrayList ordersList = obj as ArrayList;
            if (ordersList != null)
            {
                bool ok = true;
                for (int i = 0; i < ordersList.Count; i++)
                {
                    Order order = (Order)ordersList[i];
                    string message = order.DataCache.OrderExecutor.CancelOrder(order.OrderNumber, order.Instrument.Name, "");
                    // Here any position counts, including 0, while the other callbacks require
                    // "accepted" after the first character.
                    if ((message == null) || (message.IndexOf("accepted") == -1))
                        ok = false;
                }
                if (Utils.showConfirms)
                {
                    if (ok)
                        CancelOrderByAccountError(Resources.getResource("Orders was canceled successfully"));
                }
            }
        }

        /// <summary>
        /// Entry point for cancelling one order: an optional Yes/No confirmation, then
        /// CancelOrderCallback on a worker thread.
        /// </summary>
        public static void CancelOrder(Order order)
        {
             DialogResult result =   DialogResult.Yes;
             if (Utils.confirmOrderCancel)
                 result =  AdvancedMessageBox.ShowMessage(Resources.getResource("Cancel order") + " " + order.OrderNumber + "?", Const.getAppName(), MessageBoxButtons.YesNo, ref Utils.confirmOrderCancel);
            if(result== DialogResult.Yes)
                SeparateThread.QueueUserWorkItem(CancelOrderCallback, order);
        }

        private void set_sl_Event(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Asks the modify screen to delete the SL price of each selected order.
        /// </summary>
        private void remove_sl_Event(object sender, System.EventArgs e)
        {
            ArrayList ordersForConfirm = list2.SelectedItems;
            foreach (OrderItem oi in ordersForConfirm)
                ModifyOrderScreen.DelSLTPPrice(oi.Order, (int)EOrderType.SL);
        }
        private void set_tp_Event(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Same as the SL removal, but for the TP price.
        /// </summary>
        private void remove_tp_Event(object sender, System.EventArgs e)
        {
            ArrayList ordersForConfirm = list2.SelectedItems;
            foreach (OrderItem oi in ordersForConfirm)
                ModifyOrderScreen.DelSLTPPrice(oi.Order, (int)EOrderType.TP);
        }


        /// <summary>
        /// Commit order.
        /// </summary>
        private void commitClicked(object sender, System.EventArgs e)
        {
            // A TradeOperationScr is constructed for each selected order; the instances are not
            // kept after construction.
            ArrayList ordersForConfirm = list2.SelectedItems;
            Order order;
            if (ordersForConfirm != null)
            {
                foreach (OrderItem oi in ordersForConfirm)
                {
                    order = oi.Order;
                    TradeOperationScr tos = new TradeOperationScr(false, order, true, order.DataCache);
                }
            }
        }

        /// <summary>
        /// Opens a new order panel for the selected order, sets its symbol and account, and passes
        /// "#" plus the order number as the close-position id when the panel supports it. With no
        /// selected row, the base behaviour runs.
        /// </summary>
        public override void showOrder(object sender, System.EventArgs e)
        {
            OrderItem oi = ((OrderItem)list2.selectedRow);
            if (oi != null)
            {
                Order order = oi.Order;
                // The two boolean arguments are passed to addNewOrderPanel as they stand; the
                // result can be null.
                ApplicationPanelNew tradePanel = TradePanel.TradePanelInstance.addNewOrderPanel(true, true);
                string symbol = order.Instrument.Name;
                if ((tradePanel != null) && (symbol != null) && (symbol.Length > 0))
                    tradePanel.changeSymbol(symbol, false);
                // tradePanel is checked for null before changeSymbol and before this call, since
                // addNewOrderPanel may return no panel.
                if (tradePanel != null)
                    tradePanel.changeAccount(order.Account.FullAccString, false);
                // The "is" test is false for null, so this line needs no separate null check.
                if (tradePanel is IOrderCompositPanel)
                    ((IOrderCompositPanel)tradePanel).SetClosePosId("#" + order.OrderNumber);
            }
            else
                base.showOrder(sender, e);
        }

        /// <summary>
        /// Refreshes every row after a settings change, trying up to five passes because
        /// enumerating list2.rows can throw. If all five passes throw, the rows are left as they
        /// are, and the base update still runs.
        /// </summary>
        public override void UpdateSettings(bool showLots)
        {
            if (list2 != null)
            {
                for (int count = 0; count < 5; count++)
                {
                    try
                    {
                        foreach (ITableItem row in list2.rows.Values)
                        {
                            list2.updateItemLight(row);
                        }
                        break;
                    }
                    catch (Exception)
                    {
                        // A failed pass starts over from the first row, so rows refreshed before
                        // the exception are refreshed again.
                        continue;
                    }
                };
            }
            // The base settings update runs whether or not the row refresh succeeded.
            base.UpdateSettings(showLots);
        }
    }

}
