/*
 * Shows the application's user accounts in a table (list2) with a permission-gated context menu,
 * and pushes the selected login(s) to linked panels. jbInit builds the menu, the table and its
 * status colour rules, and populate fills the table from MultiDataCache. Selection and
 * double-click handlers join the logins of the selected items and pass them to changeAccount or
 * the trade panel. The manualSelect flag links the selection handlers to changeAccount: it is set
 * just before a single-row selection is forwarded and cleared on every changeAccount call.
 * preparePopup re-enables menu entries from the selected users' status, role and closable
 * positions each time the menu opens.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using Alerts;
using com.bravoro.zendetro;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.cash.indicators;
using com.bravoro.zendetro.commons.connection;
using com.bravoro.zendetro.controls.panels;
using com.bravoro.zendetro.controls.screen;
using com.bravoro.zendetro.gui.element;
using com.bravoro.zendetro.util;
using PTLRuntime.Shared;
#endregion
using AutoBroker=com.bravoro.zendetro.cash.indicators.AutoBroker;

namespace com.bravoro.zendetro.gui.panel {
    /// <summary>
    /// Dockable users panel; each row is an AccountItem, and AutoBroker objects can be dropped onto
    /// rows to bind them to that row's user.
    /// </summary>
    public class AccountPanel : ApplicationPanelNew {
        /// <summary>
        /// Set only by the single-row selection path and read once by changeAccount, which then
        /// clears it, so it affects exactly one changeAccount call.
        /// </summary>
        private bool manualSelect;
        public AccountPanel(BaseApplication application)
            : base(application) {
            Icon = Resources.getIcon("resources.panels.icons.users.ico");
            StartPosition = FormStartPosition.Manual;
            // jbInit must run here because it creates list2, and both ReInitialize (called from
            // jbInit) and the later members depend on it.
            jbInit();
            VisName = Resources.getResource("Users");
            Name = "Users";
            dockState = Crownwood.DotNetMagic.Docking.State.DockLeft;
            LinkingEnabled = true;
            EnableAdvancedTitleBar(true);
            // View-mode switching is offered to admins, or to anyone when accounts do not come
            // from the ONLINE source.
            if (FApp.MultiDataCache.IsUserAdmin() ||
                FApp.MultiDataCache.AccountSource != AccountSource.ONLINE)
            {
                titleToolStrip.EnableViewMode = true;
            }
            //define sorting
            AllowManualSorting = true;
        }
        public override void UpdateTotal()
        {
            // The grid's total row is refreshed after the base update so that it reflects the rows
            // the base pass has just updated.
            base.UpdateTotal();
            list2.table.UpdateTotals();
        }
        public override void destroy() {
            if (list2 != null) {
                // Each row item is disposed before the base teardown; the null check covers a
                // panel destroyed before jbInit created the table.
                foreach (com.bravoro.zendetro.cache.AccountItem item in list2.rows.Values) {
                    item.Dispose();
                }
            }
            base.destroy();
        }
        public override XmlElement XmlSettings {
            get {
                XmlElement el = base.XmlSettings;
                // The saved settings carry the fixed name "USERSPANEL" from ToString rather than
                // the display name.
                el.Attributes["name"].Value =
                    ToString();
                return el;
            }
            set { base.XmlSettings = value; }
        }
        public override String ToString() {
            return "USERSPANEL";
        }
        public override void ReInitialize() {
            base.ReInitialize();
            AccountSource source = FApp.MultiDataCache.AccountSource;
            // Online account sources get StatusCell cells; every other source falls back to
            // DefaultCell.
            if (source == AccountSource.ONLINE) {
                list2.CellClass =
                                   typeof (
                                       StatusCell);
            }else {
                list2.CellClass =
                    typeof (
                        com.bravoro.zendetro.gui.element.DefaultCell);
            }
        }
        public override void jbInit() {
            InitializeComponent();
            // Menu order matters: preparePopup reaches entries by position, so index 0 is lock, 1
            // is add autobroker, 2 is report, 3 is the separator, 4 is send/receive, 5 is kill
            // session and 6 is close all.
            popupMenu1.Items.Clear();
            ToolStripMenuItem mi =
                new ToolStripMenuItem();
            mi.Text = Resources.getResource("client.popup.lock");
            mi.Click += lockToolStripMenuItem_Click;
            if (!FApp.MultiDataCache.isAllowed("FUNCTION_LOCK")) {
                mi.Visible = false;
            }
            popupMenu1.Items.Add(mi);
            mi =
                new ToolStripMenuItem();
            mi.Text = Resources.getResource("client.popup.addautobroker");
            // The Tag is the key that GetMenuCommandById uses in preparePopup to find this entry
            // again.
            mi.Tag = "client.popup.addautobroker";
            mi.Click += addBorkerClick;
            mi.Visible =
                FApp.MultiDataCache.
                    isAllowed("FUNCTION_USERSADMIN");
            popupMenu1.Items.Add(mi);

            mi =
                new ToolStripMenuItem();
            mi.Text = Resources.getResource("client.popup.getReport");
            if (!FApp.MultiDataCache.isAllowed("FUNCTION_REPORT")) {
                mi.Visible = false;
            }
            mi.Click += getReportWE;
            popupMenu1.Items.Add(mi);
            ToolStripSeparator sep =
                new ToolStripSeparator();
            if (!FApp.MultiDataCache.
                     isAllowed("FUNCTION_USERSADMIN")) {
                sep.Visible = false;
            }
            popupMenu1.Items.Add(sep);
            mi =
                new ToolStripMenuItem();
            mi.Text = Resources.getResource("client.popup.send_receive");
            mi.Tag = "client.popup.send_receive";
            mi.Click += sendMes;
            popupMenu1.Items.Add(mi);
            if (!FApp.MultiDataCache.
                     isAllowed("FUNCTION_USERSADMIN")) {
                mi.Visible = false;
            }


            mi =
                new ToolStripMenuItem();
            mi.Text = Resources.getResource("client.popup.kill_user_session");
            mi.Tag = "client.popup.kill_user_session";

            if (!FApp.MultiDataCache.isAllowed("FUNCTION_CONNECTIONSSADMIN")) {
                mi.Visible = false;
            }
            mi.Click += removeAccount;
            // Without the users-admin permission, the whole popup menu is hidden, not just this
            // entry.
            if (!FApp.MultiDataCache.isAllowed("FUNCTION_USERSADMIN")) {
                popupMenu1.Visible = false;
            }
            popupMenu1.Items.Add(mi);

                     mi =
                         new ToolStripMenuItem(
                             Resources.getResource("pos.popup.closeall"));
                     mi.Click += new EventHandler(closeAllPositions);
                     mi.Tag = "pos.popup.closeall";
                     // Here the permission works the other way: holding
                     // FUNCTION_CLOSE_POSITIONS_DISABLE hides the close-all entry.
                     if (FApp.MultiDataCache.
                             isAllowed("FUNCTION_CLOSE_POSITIONS_DISABLE")) {
                         mi.Visible = false;
                     }
                     popupMenu1.Items.Add(mi);


            // Shared entries appended by the base class come after the seven entries above, so the
            // positional indices stay valid.
            addMenusToEnd(true);
            list2 =
                new SelectedTableNew(
                    new AccountItem(), popupMenu1);

            // ReInitialize must run after list2 exists because it sets list2.CellClass.
            ReInitialize();
            ((AdvancedDataGridViewTextBoxColumn) list2.table.Columns[0]).
                TotalType = AdvancedDataGridViewTextBoxColumnTotalType.Number;
            ((AdvancedDataGridViewTextBoxColumn) list2.table.Columns[9]).
                TotalType = AdvancedDataGridViewTextBoxColumnTotalType.Sum;
            ((AdvancedDataGridViewTextBoxColumn) list2.table.Columns[10]).
                TotalType = AdvancedDataGridViewTextBoxColumnTotalType.Sum;

            // Two fill rules colour column 0: a cell equal to "Online" gets the table's up colour,
            // and one equal to "Offline" gets the down colour.
            Alert a1 = new Alert(list2.alerts);
            a1.Name = "Color by status";
            a1.Conditions.ConditionLists.Add(new ConditionList());
            a1.Conditions.ConditionLists[0].Conditions.Add(new Condition(0, ConditionType.Equal, "Online"));
            FillAction fa1 = new FillAction(a1);
            fa1.Color = list2.table.ValueUpBackColor;
            fa1.ColumnIndex = 0;
            a1.AddAction(fa1);
            list2.alerts.Add(a1);

            a1 = new Alert(list2.alerts);
            a1.Name = "Color by status";
            a1.Conditions.ConditionLists.Add(new ConditionList());
            a1.Conditions.ConditionLists[0].Conditions.Add(new Condition(0, ConditionType.Equal, "Offline"));
            fa1 = new FillAction(a1);
            fa1.Color = list2.table.ValueDownBackColor;
            fa1.ColumnIndex = 0;
            a1.AddAction(fa1);
            list2.alerts.Add(a1);


            // These accepted drop types match the two branches handled in list1_DropOperation.
            list2.TypesOfItems =
                new Type[] {
                               typeof (AccountItem),
                               typeof (
                                   com.bravoro.zendetro.cash.indicators.
                                       AutoBroker)
                           };
            list2.DropOperation += (list1_DropOperation);
            list2.ItemMouseDoubleClick += list2_ItemMouseDoubleClick;

            list2.SelectedItemChanged += list2_SelectedItemChanged;
            // Clicking the table also runs the selection handler, so clicking an already selected
            // row forwards its login again.
            list2.table.Click += list2_SelectedItemChanged;
            Bounds = new Rectangle(0, 0, 700, 407);
            Controls.Add(list2);
            list2.Dock = DockStyle.Fill;
            list2.BringToFront();
            // Column widths are fitted once before the base initialisation finishes the layout.
            clickAutosize(null, null);
            base.jbInit();
        }
        private void list2_SelectedItemChanged(object sender, EventArgs e)
        {
            try {
                AccountItem ai =
                    (AccountItem) list2.SelectedItem;
                ArrayList items =
                    list2.SelectedItems;
                // Several selected rows are sent as one comma-joined string, for example users a,
                // b and c give "a,b,c," and then "a,b,c" after TrimEnd; manualSelect stays false
                // on this path.
                if (items.Count > 1) {
                    String logins = "";
                    for (int i = 0; i < items.Count; i++) {
                        logins += ((AccountItem) items[i]).User + ",";
                    }
                    logins = logins.TrimEnd(',');
                    changeAccount(logins, true);
                }else if (ai != null && ai.Account != null) {
                    // A single row sets manualSelect, so changeAccount leaves the detail panel
                    // alone for this selection.
                    manualSelect = true;
                    changeAccount(ai.User + "", true);
                }
            }catch {
            }
        }

        private void list2_ItemMouseDoubleClick
            (object sender, EventArgs e) {
            ArrayList items =
                list2.SelectedItems;
            // The joined login list goes to the trade panel only if one exists; with no selection,
            // nothing happens.
            if (items.Count >= 1) {
                String logins = "";
                for (int i = 0; i < items.Count; i++) {
                    logins += ((AccountItem) items[i]).User + ",";
                }
                logins = logins.TrimEnd(',');
                if (TradePanel.TradePanelInstance != null) {
                    TradePanel.TradePanelInstance.UserPriceAction(logins);
                }
            }
        }

        /// <summary>
        /// This overload ignores the item and opens a chat with the whole current selection.
        /// </summary>
        private void list2_ItemMouseDoubleClick
            (ITableItem item) {
            sendMes(null, null);
        }

        /// <summary>
        /// Same logic as the EventArgs handler above, except that the single item comes from the
        /// argument and nothing is wrapped in a try block.
        /// </summary>
        private void list2_SelectedItemChanged(
            ITableItem item) {
            AccountItem ai =
                item as AccountItem;
            ArrayList items =
                list2.SelectedItems;
            if (items.Count > 1) {
                String logins = "";
                for (int i = 0; i < items.Count; i++) {
                    logins += ((AccountItem) items[i]).User + ",";
                }
                logins = logins.TrimEnd(',');
                changeAccount(logins, true);
                return;
            }
            if (ai != null && ai.Account != null) {
                manualSelect = true;
                changeAccount(ai.User + "", true);
            }
        }

        /// <summary>
        /// Adds a fill rule for column 11, built from a MoreEqual condition whose checking type is
        /// Column and whose ColumnIndex2 is priority, so priority is a column index and not an
        /// ordering rank.
        /// </summary>
        public void setColor(
            int priority, Color color) {
            Alert avail =
                new Alert(list2.alerts);
            avail.Name = "Margin availability color";
            avail.Conditions.ConditionLists.Add(new ConditionList());
            Condition cur =
                new Condition(11,
                              ConditionType.MoreEqual,
                              "");


            cur.checkingType = ConditionCheckingType.Column;

            cur.ColumnIndex2 = priority;
            avail.Conditions.ConditionLists[0].Conditions.Add(cur);
            FillAction fa2 =
                new FillAction(avail);
            fa2.Color = color;
            fa2.ColumnIndex = 11;
            avail.AddAction(fa2);
            list2.alerts.Add(avail);
        }

        #region PopupMenu

        public void closeAllPositions(
            object event_sender, EventArgs e) {
            // Only the first selected row is used, and the form opens on that user's own data
            // cache and account.
            AccountItem ai =
                list2.SelectedItem as AccountItem;
            if (ai != null && ai.User!=null) {
                ClosePosScr.ShowForm(ai.User.DataCache,
                                     ai.Account,
                                     false);
            }
        }
        protected override void list1_DropOperation(
            Object[] droppedItems) {
            foreach (Object item in droppedItems) {
                if (item is AccountItem) {
                    // A dropped account row swaps grid rows at the cursor; a successful swap
                    // switches on manual sorting so that populate can keep a custom order.
                    if (list2.table.SwapRowData(Cursor.Position)) {
                        if (AllowManualSorting)
                            ManualSorting = true;
                    }
                } else if (item is AutoBroker) {
                    // For a dropped autobroker, the screen cursor is converted to grid coordinates
                    // and hit-tested to find the target row.
                    Point p =
                        list2.table.PointToClient(Cursor.Position);
                    DataGridView.HitTestInfo i =
                        list2.table.HitTest(p.X, p.Y);
                    // The bounds check excludes the header (index -1) and points past the last
                    // row.
                    if (i != null && i.RowIndex
                                     > -1 &&
                        i.RowIndex
                        < list2.table.Rows.Count) {
                        DataGridViewRow r =
                            list2.table.Rows[i.RowIndex];
                        if (r != null) {
                            // The row's Tag is the key into list2.rows that gives back the
                            // AccountItem of that row.
                            AccountItem ai =
                                list2.rows[r.Tag] as AccountItem;
                            addBroker((AutoBroker) item, ai.User);
                        }
                    }
                }
            }
        }
        #endregion


        public override void populate() {
            // Nothing is loaded when Utils.LoadCache is off, and the current rows are then kept.
            if (!Utils.LoadCache) {
                return;
            }
            this.list2.clearAll();
            com.bravoro.zendetro.cache.Account[] accs =
                FApp.MultiDataCache.getSortedAccounts();
            // Rows are added inside a transaction, and the transaction is ended before the light
            // update and resort below.
            list2.StartTransaction();
            if (AllowManualSorting
                && ManualSorting) {
                ArrayList list =
                    new ArrayList();
                for (int i = 0; i < accs.Length; i++) {
                    list.Add(
                        new AccountItem(accs[i], FApp.Settings));
                }
                // With manual sorting, items are ordered by itemComparator first; in Detail view
                // the order is reversed, so sorted A, B, C are added as C, B, A.
                list.Sort(itemComparator);
                if (list2.ViewMode == SelectedTableViewMode.Detail) {
                    list.Reverse();
                }

                for (int i = 0; i < list.Count; i++) {
                    list2.addItem(
                         (AccountItem) list[i]);
                }
            }else {
                // Otherwise rows follow the order that getSortedAccounts returned.
                for (int i = 0; i < accs.Length; i++) {
                    list2.addItem(
                        new AccountItem(accs[i], FApp.Settings));
                }
            }
            list2.EndTransaction();
            list2.EndUpdateLight();
            base.populate();
            // Resort runs after base.populate so that the table's own sort order is applied to the
            // new rows last.
            list2.Resort();
        }

        private void lockToolStripMenuItem_Click(object sender, EventArgs e) {
            lock_();
        }

        private void lock_() {
            ArrayList items =
                list2.SelectedItems;
            // The lock screen opens even when nothing is selected, and then receives an empty user
            // list.
            if (items != null) {
                List<com.bravoro.zendetro.cache.User> us =
                    new List<com.bravoro.zendetro.cache.User>();
                foreach (AccountItem ai in items) {
                    us.Add(ai.User);
                }
                LockUsersScr lu =
                    new LockUsersScr(us);
                lu.Show();
            }
        }

        public void createOrder() {
            ArrayList items =
                list2.SelectedItems;
            // Only the first selected account is used; a null User or a null panel from
            // addNewOrderPanel ends the method with no order panel set up.
            if (items != null && items.Count > 0) {
                AccountItem ai =
                    (AccountItem) items[0];
                User u =
                    ai.User;
                if (u != null) {
                    ApplicationPanelNew addNewOrderPanel =
                        TradePanel.TradePanelInstance.
                            addNewOrderPanel(true, true);
                    if (addNewOrderPanel == null) return;
                    addNewOrderPanel.changeSymbol(
                        Utils.defaultSymbol, true);
                    // The account login is passed on only to composite order panels; other panels
                    // just get the default symbol.
                    if (addNewOrderPanel is
                        IOrderCompositPanel) {
                        ((IOrderCompositPanel)
                            addNewOrderPanel).SetAccount(u.Login);
                    }
                }
            }
        }

        public override void showOrder(
            object sender, EventArgs e) {
            createOrder();
        }

        public override void clickOE(
            object sender, EventArgs e) {
            createOrder();
        }

        private void removeAccount(object sender, EventArgs e) {
            removeAccountClick();
        }

        private void removeAccountClick() {
            Hashtable hash =
                new Hashtable();
            ArrayList items =
                list2.SelectedItems;
            // Selected users are grouped by their DataCache, so each cache receives one message.
            foreach (AccountItem item in items) {
                List<com.bravoro.zendetro.cache.User> list =
                    hash[item.User.DataCache] as
                    List<com.bravoro.zendetro.cache.User>;
                if (list == null) {
                    list =
                        new List<com.bravoro.zendetro.cache.User>();
                    hash[item.User.DataCache] = list;
                }
                list.Add(item.User);
            }
            // Each cache gets a STOP_USERSESSION message whose userList holds its logins, for
            // example u1 and u2 on cache X and u3 on cache Y give two messages, ["u1","u2"] and
            // ["u3"].
            foreach (DictionaryEntry entry in hash) {
                Hashtable hash1 =
                    new Hashtable();
                hash1["msgId"] = "STOP_USERSESSION";
                String[] users =
                    new String[((List<com.bravoro.zendetro.cache.User>)
                                entry.Value).Count];
                for (int i = 0; i < users.Length; i++) {
                    users[i] =
                        ((List<com.bravoro.zendetro.cache.User>)
                         entry.Value)[i].Login;
                }
                hash1["userList"] = users;
                // Caches without an order stream are skipped, and their users get no request.
                if (((BaseDataCache) entry.Key).OrderStream != null) {
                    ((IBaseStream)
                     ((BaseDataCache) entry.Key).OrderStream).
                        SendMessageToVendor(hash1);
                }
            }
        }

        public void getReportWE(object sender, EventArgs evargs) {
            sendReport();
        }

        private void sendReport() {
            ArrayList items =
                list2.SelectedItems;
            String logins =
                "";
            // Logins are joined with ';' and the trailing separator is removed, so a and b give
            // "a;b"; an empty selection passes "".
            foreach (AccountItem item in items) {
                logins += item.User.Login + ";";
            }
            if (logins.Length > 0)
                logins =
                    logins.Substring(0, logins.Length - 1);
            ReportViewPanel.ShowReport((AllowedReport) null, logins);
        }

        public void sendMes(
            object sender, EventArgs evArgs) {
            // Without the chat permission, nothing is done at all.
            if (!App.MultiDataCache.isAllowed("FUNCTION_CHAT")) {
                return;
            }
            IEnumerator en = list2.SelectedItems.GetEnumerator();
            List<com.bravoro.zendetro.cache.User> users =
                new List<com.bravoro.zendetro.cache.User>();
            while (en.MoveNext()) {
                AccountItem ai =
                    (AccountItem) en.Current;
                com.bravoro.zendetro.cache.User u =
                    ai.User;
                // Rows whose User is null are left out of the chat.
                if (u != null) {
                    users.Add(u);
                }
            }
            MessagesPanel.CreateChat(users);
        }

        #region PopupMenu

        public override void preparePopup() {
            base.preparePopup();
            ArrayList items =
                list2.SelectedItems;
            bool enableRemove =
                false;
            bool enableClose =
                false;
            bool enableCloseSetting =
                !FApp.MultiDataCache.isAllowed("FUNCTION_CLOSE_POSITIONS_DISABLE");
            // enableRemove becomes true if any selected user has a non-zero Status, and
            // enableClose if any has closable positions while closing is not disabled.
            if (items.Count > 0) {
                foreach (AccountItem item in items) {
                    if (item.User.Status != 0) {
                        enableRemove = true;
                    }
                    ArrayList positions =
                        item.User.DataCache.GetClosablePositions(
                            item.Account, null, -1);
                    if (positions.Count > 0) {
                        if (enableCloseSetting) {
                            enableClose = true;
                        }
                    }
                }
                AccountItem ai =
                    (AccountItem) items[0];
                // Positional rules use the first selected row only: kill session needs Status 1,
                // and Role 2 disables lock, add autobroker and kill session.
                popupMenu1.Items[5].Enabled =
                    ai.User.Status ==
                    1;
                if (ai.User.Role == 2) {
                    popupMenu1.Items[0].
                        Enabled = false;
                    popupMenu1.Items[1].
                        Enabled = false;
                    popupMenu1.Items[5].
                        Enabled =
                        false;
                }
            }
            ToolStripMenuItem itemToChange;
            // These tag-based assignments run after the positional ones, so for tagged entries
            // they take effect; add autobroker, for instance, is re-enabled whenever any row is
            // selected.
            itemToChange =
                GetMenuCommandById(
                    "client.popup.kill_user_session");
            if (itemToChange != null) {
                itemToChange.Enabled = enableRemove;
            }
            itemToChange =
                GetMenuCommandById("client.popup.send_receive");
            if (itemToChange != null) {
                itemToChange.Enabled = enableRemove;
            }
            itemToChange =
                GetMenuCommandById(
                    "client.popup.addautobroker");
            if (itemToChange != null) {
                itemToChange.Enabled =
                    items.Count >
                    0;
            }
           // Close-all follows enableClose, which already folds in the close-disable permission.
           itemToChange =
                        GetMenuCommandById(
                            "pos.popup.closeall");
            if (itemToChange != null) {
                itemToChange.Enabled = enableClose;
            }
        }
        private void InitializeComponent() {
            SuspendLayout();

            //
            // AccountPanel
            //
            ResumeLayout(false);
        }

        private void listen(
            BaseApplication arg1, int arg2,
            string arg3) {
        }

        #endregion

        void MenuItemAction(
            object sender, EventArgs e) {
            ToolStripMenuItem ti =
                sender as
                ToolStripMenuItem;
            if (item != null) {
                String tag =
                    ti.Tag.ToString();
                // The tag "remove" raises a delete edit with no broker; "enable" sets every
                // autobroker to TRADING_ALLOWED, and any other tag sets them to DISABLED.
                if (tag
                    == "remove") {
                    FApp.MultiDataCache.OnAutoBrokersEdit(
                        null, EditActions.delete);
                } else {
                    List<AutoBroker> brokers =
                        FApp.MultiDataCache.getAutoBrokers();
                    int activate =
                        tag == "enable" ? Strategy.TRADING_ALLOWED : Strategy.DISABLED;
                    foreach (AutoBroker b in brokers) {
                        // Only brokers whose state actually changes raise a modify edit.
                        if (b.Enabled != activate) {
                            b.Enabled =
                                activate;
                            FApp.MultiDataCache.OnAutoBrokersEdit(
                                b, EditActions.modify);
                        }
                    }
                }
            }
        }

        private void addBorkerClick(
            object sender, EventArgs e) {
            String indName =
                ScriptsLookupPanel.ShowScriptsLookupModal(
                    ScriptLookupMode.Autobrokers);
            // A null name means the modal lookup returned no choice, and nothing is added.
            if (indName != null) {
                XmlDocument ind =
                    BaseApplication.App.MultiDataCache.IndicatorManager.
                        GetXml(indName, ProjectType.AUTOBROKER);
                if (ind != null) {
                    ArrayList items =
                        list2.SelectedItems;
                    for (int i = 0;
                         i < items.Count;
                         i++) {
                        AccountItem ai =
                            items[i] as
                            AccountItem;
                        if (ai != null) {
                            // Each selected account gets its own AutoBroker created from the same
                            // script XML.
                            addBroker(
                                AutoBroker.Create(
                                    indName, ind),
                                ai.User);
                        }
                    }
                }
            }
        }

        private void addBroker(
            AutoBroker autoBroker, User u) {
            // Nothing is registered unless the broker binds to the user; after a successful bind
            // an add edit is raised at once, and a modify edit follows only if the property editor
            // returns true.
            if (autoBroker.SetBindUser(u)) {
                App.MultiDataCache.
                    OnAutoBrokersEdit(autoBroker,
                                      EditActions.
                                          add);
                if (TradePanel.TradePanelInstance.
                        editProperties(
                            autoBroker.
                                EditableProperties,
                            autoBroker,
                            (autoBroker).
                                Name,
                            false,
                            false)) {
                    FApp.MultiDataCache.
                        OnAutoBrokersEdit(
                            autoBroker,
                            EditActions.modify);
                }
            }
        }

        public override void changeAccount(String newName, bool notifyLinkingPanels) {
            // The detail panel follows the account only for changes that did not come from a
            // single-row selection, and only in Detail view; the flag is then cleared so the next
            // call is unaffected.
            if (!manualSelect && list2.ViewMode == SelectedTableViewMode.Detail) {
                list2.detailPanel.SetAccount(newName);
            }
            manualSelect = false;
            base.changeAccount(newName, notifyLinkingPanels);
        }
    }
}
