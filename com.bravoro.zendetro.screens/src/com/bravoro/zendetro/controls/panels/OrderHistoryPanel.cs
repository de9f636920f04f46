/*
 * Shows order history entries in a SelectedTableNew table docked inside the panel. jbInit builds
 * the popup menu and the table. Connecting to the core subscribes the add, remove and update
 * handlers to the MultiDataCache order-history events, and disconnecting unsubscribes them. Those
 * handlers re-post themselves with BeginInvoke when called off the UI thread, and rows are matched
 * to OrderHistory objects by reference. populate rebuilds the rows from OrderHistoryBook through
 * the same addItem rules as live adds. changeAccount swaps the table filter for one matching the
 * chosen accounts or account groups.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.controls.element;
using com.bravoro.zendetro.gui.element;
using com.bravoro.zendetro.gui.screen;
using com.bravoro.zendetro.controls.screen;
using com.bravoro.zendetro.util;
using NetTrader.controls.screen.filter;

namespace com.bravoro.zendetro.controls.panels
{
    /// <summary>
    /// This is a replacement for the old order history panel
    /// </summary>
    public class OrderHistoryPanel : ApplicationPanelNew
    {
        public OrderHistoryPanel(BaseApplication application)
            : base(application)
        {
            this.Icon = Resources.getIcon("resources.panels.icons.history.ico");
            this.VisName = Resources.getResource("panel.orderHistory");

            this.LinkingEnabled = true;

            jbInit();
            dockState = Crownwood.DotNetMagic.Docking.State.DockBottom;
            EnableAdvancedTitleBar();
            ShowAmountText = true;
        }

        public override String ToString()
        {
            return "NAME_ORDERHISTORY_PANEL";
        }

        #region Implementation
        public override void jbInit()
        {
            InitializeComponent();

            // The menu items are only built when popupMenu1 exists. OrderCommandsClick switches on
            // the Tag strings, and preparePopup looks up the same strings by id.
            if (popupMenu1 != null)
            {
                ToolStripMenuItem item = new ToolStripMenuItem();
                item.Text = Resources.getResource("Cancel order");
                item.Tag = "Cancel order";
                item.Click += new EventHandler(OrderCommandsClick);
                popupMenu1.Items.Add(item);

                item = new ToolStripMenuItem();
                item.Text = Resources.getResource("Change order");
                item.Tag = "Change order";
                item.Click += new EventHandler(OrderCommandsClick);
                popupMenu1.Items.Add(item);

                if (FApp.MultiDataCache.isAllowed("FUNCTION_POSITIONSADMIN", null))
                {
                    popupMenu1.Items.Add(new ToolStripSeparator());
                }
                // The rollback item is always added but is hidden without the
                // FUNCTION_POSITIONSADMIN permission. The separator above it is added only when
                // that permission is granted.
                item = new ToolStripMenuItem(Resources.getResource("events.popup.rollback"));
                item.Click += new EventHandler(popup_Rollback_OnClick);
                popupMenu1.Items.Add(item);
                item.Visible = FApp.MultiDataCache.isAllowed("FUNCTION_POSITIONSADMIN", null);
                popupMenu1.Items.Add(new ToolStripSeparator());


                // The item is assigned to this.item, a member of the panel, and not to the local
                // variable used above.
                this.item = new ToolStripMenuItem(Resources.getResource("popup.clearall"));
                this.item.Click += new EventHandler(this.clickClearall);
                popupMenu1.Items.Add(this.item);
            }

            addMenusToEnd(true);

            // The table is built from an OrderHistoryItem with a null OrderHistory and uses
            // popupMenu1 as its menu.
            list2 = new SelectedTableNew(
                new OrderHistoryItem(FApp.MultiDataCache, null, FApp.Settings),
                popupMenu1);

            list2.table.HiddenTotal = true;
            list2.TypesOfItems = new Type[] { typeof(IndicatorItem) };

            // list1_DropOperation is overridden with an empty body further down, so drops onto the
            // table have no effect.
            list2.DropOperation += new Const.OnDropOperation(list1_DropOperation);

            // This is set after InitializeComponent, so it replaces the ClientSize set there.
            this.Bounds = new Rectangle(0, 0, 795, 207);


            addMainPanel(list2);
            list2.Dock = DockStyle.Fill;
            list2.BringToFront();
            clickAutosize(null, null);
        }

        /// <summary> Called when application is connected to server. </summary>
        protected override void OnConnectToCore()
        {
            // These are paired with the removals in OnDisconnectFromCore. Each += adds another
            // registration, so connecting twice without a disconnect would run each handler twice.
            BaseApplication.App.MultiDataCache.AddOrderHistoryEvent += add;
            BaseApplication.App.MultiDataCache.RemoveOrderHistoryEvent += remove;
            BaseApplication.App.MultiDataCache.UpdateOrderHistoryEvent += update;
            base.OnConnectToCore();
        }

        protected override void OnDisconnectFromCore()
        {
            BaseApplication.App.MultiDataCache.AddOrderHistoryEvent -= add;
            BaseApplication.App.MultiDataCache.RemoveOrderHistoryEvent -= remove;
            BaseApplication.App.MultiDataCache.UpdateOrderHistoryEvent -= update;
            base.OnDisconnectFromCore();
        }


        private void popup_Rollback_OnClick(Object sender, EventArgs e)
        {
            // Opens one TradeOperationScr for each selected row, passing its order number and
            // price. The last argument is true only when fewer than two rows are selected. An
            // exception for one row is swallowed, so the remaining rows are still processed.
            IEnumerator i = list2.SelectedItems.GetEnumerator();
            while (i.MoveNext())
            {
                OrderHistoryItem item = (OrderHistoryItem)i.Current;
                try
                {
                    string orderNumber = item.OrderHistory.OrderNumber;
                    double orderPrice = item.OrderHistory.Price;
                    new TradeOperationScr(true, item.OrderHistory.DataCache,
                        orderNumber, orderPrice, list2.SelectedItems.Count < 2);
                }
                catch (Exception)
                {
                }
            }
        }

        //***** FILTERS *****//
        public override void changeAccount(String newName, bool notifyLinkingPanels)
        {
            // A fresh filter is built on every call. For "All" it is assigned with no conditions
            // added, which replaces any earlier account filter.
            Filter filter = new Filter(list2.FColIndexer);

            if (newName != "All")
            {
                filter.FilterEnabled = true;
                filter.FilteringRule = FilteringRule.Or;

                // Example: "A1,[G1]" adds a comparer for A1, then expands group G1 through
                // AccountsGroupManager into one comparer per account. The Or rule lets a row pass
                // if any comparer matches, and empty entries between commas are skipped.
                string[] strCond = (newName).Split(new Char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < strCond.Length; i++)
                {
                    if (strCond[i].StartsWith("["))
                    {
                        string[] strAccounts = FApp.MultiDataCache.AccountsGroupManager.GetAccountsFromGroup(strCond[i].TrimStart('[').TrimEnd(']'));
                        for (int j = 0; j < strAccounts.Length; j++)
                        {
                            filter.Add(new NewComparer(0, 0, strAccounts[j]));
                        }
                    }
                    else
                        filter.Add(new NewComparer(0, 0, strCond[i]));
                }

            }

            // The filter is installed before base.changeAccount runs, which also receives
            // notifyLinkingPanels.
            list2.filter = filter;
            base.changeAccount(newName, notifyLinkingPanels);
        }
        #endregion
        #region MenuCommand
        private void OrderCommandsClick(object sender, EventArgs e)
        {
            ToolStripMenuItem mi = sender as ToolStripMenuItem;
            ArrayList list = list2.SelectedItems;
            OrderHistoryItem firstSelectedItem = null;

            // Only the first selected row is used, even when several rows are selected.
            if (list != null && list.Count > 0)
            {
                firstSelectedItem = (OrderHistoryItem)list[0];
            }

            if (mi != null && mi.Tag != null && firstSelectedItem != null)
            {
                switch (mi.Tag.ToString())
                {
                    case "Cancel order":
                        // With no TradePanel instance the command silently does nothing.
                        if (TradePanel.TradePanelInstance != null)
                        {
                            TradePanel.TradePanelInstance.ShowOrderRemove(firstSelectedItem.OrderHistory);
                        }
                        break;
                    case "Change order":
                        if (TradePanel.TradePanelInstance != null)
                        {
                            TradePanel.TradePanelInstance.ShowOrderModify(firstSelectedItem.OrderHistory);
                        }
                        break;
                }
            }
        }

        public override void preparePopup()
        {
            base.preparePopup();

            ArrayList selectedItems = list2.SelectedItems;

            // Cancel and Change are enabled only when exactly one row is selected and its order is
            // Alive. Two selected rows disable both.
            bool isOrderSelected = selectedItems != null && selectedItems.Count == 1 && ((OrderHistoryItem)selectedItems[0]).OrderHistory.Alive;

            ToolStripMenuItem mi = GetMenuCommandById("Cancel order");
            if (mi != null)
            {
                mi.Enabled = isOrderSelected;
            }

            mi = GetMenuCommandById("Change order");
            if (mi != null)
            {
                mi.Enabled = isOrderSelected;
            }
        }
        #endregion
        #region Settings/Data and Updating
        public override void UpdateSettings(bool showLots)
        {
            if (list2 != null)
            {
                // Makes up to five passes to refresh every row. Any exception restarts from the
                // first row, and a pass with no error exits early. If all five passes fail,
                // base.UpdateSettings still runs.
                for (int i = 0; i < 5; i++)
                {
                    try
                    {
                        foreach (ITableItem item in list2.rows.Values)
                        {
                            list2.updateItemLight(item);
                        }
                    }
                    catch (Exception)
                    {
                        continue;
                    }
                    break;
                }
            }
            base.UpdateSettings(showLots);
        }

        private OrderHistoryItem change(OrderHistory orderHistory)
        {
            // This is a linear scan by reference identity, so a distinct but equal OrderHistory
            // object is not found and null is returned.
            foreach (OrderHistoryItem item in list2.rows.Values)
            {
                if (object.ReferenceEquals(orderHistory, item.OrderHistory))
                {
                    return item;
                }
            }
            return null;
        }

        private void update(BaseDataCache cache, OrderHistory orderHistory)
        {
            if (list2 == null || list2.table == null) return;

            // When called off the UI thread, the handler posts itself to the table with the same
            // arguments and returns. The lookup and update then run on that later UI-thread call.
            if (list2.table.InvokeRequired)
            {
                list2.table.BeginInvoke(new OnAddOrderHistoryDelegate(update), new object[] { cache, orderHistory });
            }
            else
            {
                OrderHistoryItem item = change(orderHistory);
                if (item != null)
                {
                    list2.updateItem(item);
                }
            }
        }

        private void remove(BaseDataCache cache, OrderHistory orderHistory)
        {
            if (list2 == null || list2.table == null) return;

            if (list2.table.InvokeRequired)
            {
                // Unlike update, this marshals through the panel's own BeginInvoke rather than the
                // table's.
                this.BeginInvoke(new OnAddOrderHistoryDelegate(remove), new object[] { cache, orderHistory });
            }
            else
            {
                OrderHistoryItem item = change(orderHistory);
                if (item != null)
                {
                    // The matched row is removed by its ItemId. An order with no matching row is
                    // ignored.
                    list2.removeItem(item.ItemId);
                }
            }
        }

        private void add(BaseDataCache cache, OrderHistory orderHistory)
        {
            if (list2 == null || list2.table == null) return;

            if (list2.table.InvokeRequired)
            {
                this.BeginInvoke(new OnAddOrderHistoryDelegate(add), new object[] { cache, orderHistory });
            }
            else
            {
                addItem(orderHistory);
            }
        }

        private void addItem(OrderHistory orderHistory)
        {
            // Keys containing "Copy" are added only when the message is "Fill Market Order" or
            // ReplaceLiveOrdersInOrderbook is off; otherwise they are dropped. All other keys are
            // always added. Every row is built with a null cache.
            if (orderHistory.Key.IndexOf("Copy") != -1) // copy
            {
                if (orderHistory.Message == "Fill Market Order")
                {
                    list2.addItem(new OrderHistoryItem((MultiDataCache)null, orderHistory, FApp.Settings));
                }
                else
                {
                    if (!FApp.Settings.ReplaceLiveOrdersInOrderbook)
                    {
                        list2.addItem(new OrderHistoryItem((MultiDataCache)null, orderHistory, FApp.Settings));
                    }
                }
            }
            else
            {
                list2.addItem(new OrderHistoryItem((MultiDataCache)null, orderHistory, FApp.Settings));
            }
        }


        protected override void list1_DropOperation(Object[] droppedItems)
        {
        }

        /// <summary> Prepare list for populating. </summary>
        public override void populate()
        {
            // When Utils.LoadCache is false the table keeps its current rows untouched.
            if (!Utils.LoadCache)
            {
                return;
            }

            // Clearing first keeps repeated populate calls from duplicating rows.
            list2.clearAll();
            ArrayList list = FApp.MultiDataCache.OrderHistoryBook;
            foreach (OrderHistory arrayItem in list)
            {
                addItem(arrayItem);
            }
            base.populate();
            // Sorting happens once, after all rows are added and base.populate has run.
            list2.Resort();
        }
        #endregion

        private void InitializeComponent()
        {
            AutoScaleBaseSize = new Size(5, 13);
            ClientSize = new Size(292, 273);
            Name = "Positions";
            StartPosition = FormStartPosition.Manual;
        }
    }
}
