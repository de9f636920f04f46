/*
 * Shows the auto-brokers held in the application's MultiDataCache as rows of a grid, one column
 * per broker property, and lets the user edit, remove and reorder them. Menu actions, in-cell
 * edits and XML loading do not touch the grid directly. They raise OnAutoBrokersEdit on the cache,
 * and the panel redraws from the AutoBrokersEdit event it subscribed to in the constructor. Rows
 * are keyed by the broker Id as a string. The panel also follows user lock and unlock events to
 * keep each row's user list current, and it saves and restores the broker list inside its XML
 * settings.
 */
using com.bravoro.zendetro;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.cash.indicators;
using com.bravoro.zendetro.commons.connection;
using com.bravoro.zendetro.controls.cache;
using com.bravoro.zendetro.controls.element;
using com.bravoro.zendetro.controls.panels;
using com.bravoro.zendetro.gui.element;
using com.bravoro.zendetro.util;
using static com.bravoro.zendetro.util.XmlSaverLoader;
using Crownwood.DotNetMagic.Docking;
using PTLRuntime;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace com.bravoro.zendetro.controls.panels
{
    public class AutobrokerPanel : ApplicationPanelNew
    {
        /// <summary>
        /// Subscribes to the cache before jbInit builds the grid; destroy removes both handlers. A
        /// failure in jbInit is written to the error stream and not rethrown.
        /// </summary>
        internal AutobrokerPanel(BaseApplication application) : base(application)
        {
            base.Icon = Resources.getIcon("resources.panels.icons.autobrokers.ico");
            application.MultiDataCache.AutoBrokersEdit += new EditCollectDelegate(this.AutobrokerPanel_EditList);
            application.MultiDataCache.OnLockUnlockUserEvent += new OnAddUserDelegate(this.AutobrokerPanel_LockUnlockUser);
            try
            {
                this.jbInit();
            }
            catch (Exception exception)
            {
                Utils.WriteStackTrace(exception, Console.Error);
            }
            base.VisName = Resources.getResource("panel.autobrokers");
            base.dockState = State.DockBottom;
            base._floatState = false;
            this.clickAutosize(null, null);
            base.EnableAdvancedTitleBar();
        }

        /// <summary>
        /// Offers to lock a user before an auto-broker is attached to him. Users with Role 2 are
        /// refused with a message. On Yes, the user logged in to that user's data cache is looked
        /// up as the locker, and a LOCK_USER message listing the target user is sent through its
        /// order stream. Returns true once the message is sent, not when the lock is confirmed;
        /// refusal, No, or a missing locker give false.
        /// </summary>
        internal static bool TryLockUser(com.bravoro.zendetro.cash.indicators.AutoBroker autobroker, com.bravoro.zendetro.cache.User user)
        {
            if (user.Role == 2)
            {
                MessageBox.Show(Resources.getResource("Autobroker cannot be attached to broker") + "!", Resources.getResource("panel.autobroker") + " \"" + autobroker.Name + "\"");
                return false;
            }
            if (MessageBox.Show(Resources.getResource("Selected trader did not yet locked. Do you want to lock him now") + "?", Resources.getResource("panel.autobroker") + " \"" + autobroker.Name + "\"", MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                com.bravoro.zendetro.cache.User userByLogin = user.DataCache.getUserByLogin(user.DataCache.Login);
                if (userByLogin != null)
                {
                    Hashtable objectState = new Hashtable();
                    objectState["msgId"] = "LOCK_USER";
                    objectState["locker"] = userByLogin;
                    com.bravoro.zendetro.cache.User[] users = new com.bravoro.zendetro.cache.User[] { user };
                    objectState["userList"] = new List<com.bravoro.zendetro.cache.User>(users);
                    userByLogin.DataCache.OrderStream.SendMessageToVendor(objectState);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Ignores the passed row and opens settings for the current selection, which acts only
        /// when exactly one row is selected.
        /// </summary>
        private void AutobrokerPanel_EditItem(ITableItem item)
        {
            this.AutobrokerPanel_MenuItemSettingsClick(null, null);
        }

        /// <summary>
        /// Handles an in-cell edit. col is used directly as an index into the broker's Properties,
        /// which works because jbInit builds column i from property i. The changed property is
        /// passed alone to callBack, and the Changed event then makes the cache call
        /// AutobrokerPanel_EditList to redraw the row.
        /// </summary>
        private void AutobrokerPanel_EditItemInM(ITableItem item, int col, object value, int direction)
        {
            com.bravoro.zendetro.cash.indicators.AutoBroker autoBroker = ((AutoBrokerItem) item).AutoBroker;
            DynProperty property = (DynProperty) autoBroker.Properties[col];
            property.Value = value;
            autoBroker.callBack(new ArrayList(new object[] { property }));
            this.FApp.MultiDataCache.OnAutoBrokersEdit(autoBroker, EditActions.Changed);
        }

        /// <summary>
        /// Applies cache edits to the grid. Rows are found by the broker Id as a string; Cleared
        /// arrives with a null item, so no lookup is made. Added reuses an existing row for the
        /// same Id before calling addItem, while Removed and Changed do nothing when no row exists.
        /// Other actions are ignored.
        /// </summary>
        private void AutobrokerPanel_EditList(object vend, EditActions action, object item)
        {
            com.bravoro.zendetro.cash.indicators.AutoBroker autobroker = (com.bravoro.zendetro.cash.indicators.AutoBroker) item;
            AutoBrokerItem row = (autobroker != null) ? (this.list2.rows[autobroker.Id.ToString()] as AutoBrokerItem) : null;
            switch (action)
            {
                case EditActions.Added:
                    if (row == null)
                    {
                        row = new AutoBrokerItem(autobroker);
                    }
                    this.list2.addItem(row);
                    return;

                case EditActions.Cleared:
                    this.list2.clearAll();
                    return;

                case EditActions.Removed:
                    if (row != null)
                    {
                        this.list2.removeItem(row.ItemId);
                    }
                    return;

                case EditActions.Changed:
                    if (row != null)
                    {
                        this.list2.updateItem(row);
                    }
                    return;

                case EditActions.AllChanged:
                    this.list2.updateAll();
                    return;
            }
        }

        /// <summary>
        /// A non-empty LockedByLogin counts as locked. In each row whose third cell is a user
        /// combo, a locked user is added to the choices. An unlocked user is removed unless that
        /// cell currently has him selected, so a row keeps the user it already shows.
        /// </summary>
        private void AutobrokerPanel_LockUnlockUser(BaseDataCache vend, com.bravoro.zendetro.cache.User user)
        {
            bool isLocked = user.LockedByLogin != "";
            foreach (System.Windows.Forms.DataGridViewRow row in this.list2.rowItems.Values)
            {
                AdvancedDataGridViewComboBoxCell cell = row.Cells[2] as AdvancedDataGridViewComboBoxCell;
                if (cell != null)
                {
                    if (isLocked)
                    {
                        cell.AddItem(user.ToString());
                    }
                    else if (!user.ToString().Equals(cell.Value))
                    {
                        cell.RemoveItem(user.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Acts only with exactly one selected row. Removal goes through the cache, and the row
        /// leaves the grid when the Removed event comes back to AutobrokerPanel_EditList.
        /// </summary>
        private void AutobrokerPanel_MenuItemDeleteClick(object sender, EventArgs e)
        {
            if (this.list2.SelectedItems.Count == 1)
            {
                AutoBrokerItem item = (AutoBrokerItem) this.list2.SelectedItems[0];
                if ((item != null) && (item.AutoBroker != null))
                {
                    this.FApp.MultiDataCache.OnAutoBrokersEdit(item.AutoBroker, EditActions.Removed);
                }
            }
        }

        private void AutobrokerPanel_MenuItemSettingsClick(object sender, EventArgs e)
        {
            if (this.list2.SelectedItems.Count == 1)
            {
                AutoBrokerItem item = (AutoBrokerItem) this.list2.SelectedItems[0];
                if ((item != null) && (item.AutoBroker != null))
                {
                    // The Changed event is raised only when the properties dialog returns true.
                    if (TradePanel.TradePanelInstance.editProperties(item.AutoBroker.EditableProperties, item.AutoBroker, item.AutoBroker.Name, false, true))
                    {
                        this.FApp.MultiDataCache.OnAutoBrokersEdit(item.AutoBroker, EditActions.Changed);
                    }
                }
            }
        }

        /// <summary>
        /// Unhooks the cache handlers attached in the constructor before base teardown, so the
        /// cache stops calling a destroyed panel.
        /// </summary>
        public override void destroy()
        {
            if (this.FApp != null)
            {
                this.FApp.MultiDataCache.OnLockUnlockUserEvent -= new OnAddUserDelegate(this.AutobrokerPanel_LockUnlockUser);
                this.FApp.MultiDataCache.AutoBrokersEdit -= new EditCollectDelegate(this.AutobrokerPanel_EditList);
            }
            base.destroy();
        }

        public override void jbInit()
        {
            ToolStripMenuItem setupMenuItem = new ToolStripMenuItem(Resources.getResource("strateg.popup.setup"));
            setupMenuItem.Click += new EventHandler(this.AutobrokerPanel_MenuItemSettingsClick);
            this.popupMenu1.Items.Add(setupMenuItem);
            ToolStripMenuItem removeMenuItem = new ToolStripMenuItem(Resources.getResource("strateg.popup.remove"));
            removeMenuItem.Click += new EventHandler(this.AutobrokerPanel_MenuItemDeleteClick);
            this.popupMenu1.Items.Add(removeMenuItem);
            this.addMenusToEnd(true);
            // A temporary broker is created only to read its property list, which fixes the
            // columns. Header text comes from PropertyComment and the column name from Name. Each
            // column is 100 wide, boolean properties get a minimum width of 120, and every column
            // starts hidden. The broker is disposed once the arrays are filled.
            com.bravoro.zendetro.cash.indicators.AutoBroker broker = new com.bravoro.zendetro.cash.indicators.AutoBroker();
            AutoBrokerItem brokerItem = new AutoBrokerItem(broker);
            string[] names = new string[brokerItem.ColumnCount(null)];
            string[] columnNames = new string[brokerItem.ColumnCount(null)];
            double[] columnSpecWidths = new double[brokerItem.ColumnCount(null)];
            int[] minWidths = new int[brokerItem.ColumnCount(null)];
            bool[] columnsVisibility = new bool[brokerItem.ColumnCount(null)];
            ArrayList properties = brokerItem.AutoBroker.Properties;
            for (int i = 0; i < brokerItem.ColumnCount(null); i++)
            {
                DynProperty property = (DynProperty) properties[i];
                names[i] = property.PropertyComment;
                columnNames[i] = property.Name;
                if (property.Value is bool)
                {
                    minWidths[i] = 120;
                }
                columnSpecWidths[i] = 100.0;
                columnsVisibility[i] = false;
            }
            broker.Dispose();
            this.list2 = new SelectedTableNew(this.popupMenu1, names, columnSpecWidths, true, minWidths, columnsVisibility, -1, columnNames);
            this.Bounds = new System.Drawing.Rectangle(0, 0, 0x31b, 0xcf);
            // Accepted drop types are the base panel's singleTypes plus AutoBrokerItem, appended
            // as the last entry.
            Type[] types = new Type[base.singleTypes.Length + 1];
            for (int j = 0; j < base.singleTypes.Length; j++)
            {
                types[j] = base.singleTypes[j];
            }
            types[types.Length - 1] = typeof(AutoBrokerItem);
            this.list2.TypesOfItems = types;
            this.list2.DropOperation += new Const.OnDropOperation(this.list1_DropOperation);
            this.list2.ItemMouseDoubleClick += new SelectedTableNew.ItemMouseDoubleClickHandler(this.AutobrokerPanel_EditItem);
            this.list2.AfterEditItem += new SelectedTableNew.EditItemHandler(this.AutobrokerPanel_EditItemInM);
            this.list2.table.HiddenTotal = true;
            this.list2.table.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
            base.Controls.Add(this.list2);
            this.list2.Dock = DockStyle.Fill;
            this.list2.BringToFront();
        }

        /// <summary>
        /// Each dropped AutoBrokerItem swaps row data at the current screen cursor position, so
        /// dragging a row within the grid reorders it; other dropped types are ignored here.
        /// </summary>
        protected override void list1_DropOperation(object[] droppedItems)
        {
            foreach (object droppedItem in droppedItems)
            {
                if (droppedItem is AutoBrokerItem)
                {
                    this.list2.table.SwapRowData(Cursor.Position);
                }
            }
        }

        /// <summary>
        /// Rebuilds the grid straight from the cache's current broker list, one new row per broker,
        /// before the base populate runs.
        /// </summary>
        public override void populate()
        {
            this.list2.clearAll();
            List<com.bravoro.zendetro.cash.indicators.AutoBroker> autoBrokers = this.FApp.MultiDataCache.getAutoBrokers();
            for (int i = 0; i < autoBrokers.Count; i++)
            {
                this.list2.addItem(new AutoBrokerItem(autoBrokers[i]));
            }
            base.populate();
        }

        /// <summary>
        /// This string is also written as the name attribute of the saved XML settings.
        /// </summary>
        public override string ToString()
        {
            return "AUTOBROKERPANEL";
        }

        public override XmlElement XmlSettings
        {
            get
            {
                // Expects the base element to already carry a name attribute, which is
                // overwritten. Brokers are saved from the cache, not from grid rows, as children
                // of one items element.
                XmlElement xmlSettings = base.XmlSettings;
                xmlSettings.Attributes["name"].Value = this.ToString();
                XmlElement element = XMLCreator.CreateElement("items");
                foreach (com.bravoro.zendetro.cash.indicators.AutoBroker broker in this.FApp.MultiDataCache.getAutoBrokers())
                {
                    element.AppendChild(broker.ToXml());
                }
                xmlSettings.AppendChild(element);
                return xmlSettings;
            }
            set
            {
                // Loads from the first child named items. When it exists, the cache is cleared and
                // each broker that FromXml can read is added back, with each step reaching the
                // grid through the cache events; nodes that yield null are skipped. Without an
                // items child the current brokers stay. Base settings are applied last.
                XmlNode node = null;
                foreach (XmlNode child in value.ChildNodes)
                {
                    if (child.Name == "items")
                    {
                        node = child;
                        break;
                    }
                }
                if (node != null)
                {
                    this.FApp.MultiDataCache.OnAutoBrokersEdit(null, EditActions.Cleared);
                    foreach (XmlNode brokerNode in node.ChildNodes)
                    {
                        com.bravoro.zendetro.cash.indicators.AutoBroker autoBroker = com.bravoro.zendetro.cash.indicators.AutoBroker.FromXml(this.FApp, brokerNode);
                        if (autoBroker != null)
                        {
                            this.FApp.MultiDataCache.OnAutoBrokersEdit(autoBroker, EditActions.Added);
                        }
                    }
                }
                base.XmlSettings = value;
            }
        }
    }
}
