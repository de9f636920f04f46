/*
 * Shows and edits per-instrument price settings (spread mode, spread, bid and ask shifts, enabled
 * state) for a chosen user group, in a table with one row per instrument of the group's data
 * cache. Choosing a group, or a change in the user selector, runs OnUpdateData. It fetches the
 * group's settings on a worker thread with a GET_USERPRICE request, waits for the reply and
 * rebuilds the rows. Cell edits and check-box clicks mark rows as changed. Apply turns each
 * changed row into a SET_USERPRICE or REMOVE_USERPRICE request, tags it with the group id and the
 * last-update stamp read at load time, and sends the requests in turn. The update field is shared
 * by these paths so that selection changes made by the code itself do not trigger a reload.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.commons.connection;
using com.bravoro.zendetro.gui;
using com.bravoro.zendetro.gui.element;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.controls.panels
{
    /// <summary>
    /// Panel that owns the group selector, the rows table list2, the status label and the apply and
    /// cancel buttons; jbInit builds its layout.
    /// </summary>
    public class UserPricesPanel : ApplicationPanelNew
    {
        private System.ComponentModel.IContainer components = null;

        private UserSelector usSelector;
        private ComboBox comboBoxGroup;
        private Button button1;
        private Button button2;
        private Label labelReport;
        /// <summary>
        /// While true, OnUpdateData returns at once, so code can set the group or user selection
        /// without a reload; each setter turns it back to false right after.
        /// </summary>
        private bool update = false;

        /// <summary>
        /// Disposes the designer container only on an explicit dispose, then lets the base class
        /// release the rest.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Text = "UserPricesPanel";
        }

        #region Public Methods (8) 

        /// <summary>
        /// jbInit runs before VisName is set, so the controls and the first group selection exist
        /// once the constructor returns.
        /// </summary>
        public UserPricesPanel(BaseApplication app) : base(app)
        {
            Icon = Resources.getIcon("resources.panels.icons.informers.ico");
            jbInit();
            VisName = Resources.getResource("User Prices");
        }

        /**
         * Destroys the panel.
         */

        public override void destroy()
        {
            // Rows are disposed and cleared before the base teardown; any exception in either step
            // is ignored, so destroy never throws.
            try
            {
                clearData();
                base.destroy();
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// With populate false, the selection change is wrapped in the update flag, so the
        /// UserChanged handler does not reload the table; with true, the handler reloads it as
        /// usual.
        /// </summary>
        public void SetSelectedUsers(string selectedUsers, bool populate)
        {
            if (!populate)
            {
                update = true;
                usSelector.SelectedUser = selectedUsers;
                update = false;
            }
            else
            {
                usSelector.SelectedUser = selectedUsers;
            }
        }

        public string SelectedUsers
        {
            get { return usSelector.SelectedUser; }
        }

        /// <summary>
        /// Null when nothing is picked or the picked item is not a UserGroupMessage; sendUserPrices
        /// sends nothing and OnUpdateData fetches nothing in that case.
        /// </summary>
        public UserGroupMessage SelectedGroup
        {
            get
            {
                if (comboBoxGroup.SelectedItem == null) return null;
                else return comboBoxGroup.SelectedItem as UserGroupMessage;
            }
        }

        /// <summary>
        /// Builds the whole UI: a hidden user selector, the group row, the rows table, and the
        /// bottom bar with the status label and buttons.
        /// </summary>
        public override void jbInit()
        {
            InitializeComponent();
            usSelector = new UserSelector(FApp.MultiDataCache);
            usSelector.UsersLookup.AddAll = false;
            usSelector.PopulateUsers();
            usSelector.UserChanged += OnChangedSelectorUsers;
            usSelector.Dock = DockStyle.Top;
            usSelector.Height += 5;
            // The selector stays hidden, but its UserChanged event still reloads the table.
            usSelector.Visible = false;

            Label labelGroupSelector = new Label();
            labelGroupSelector.Text = Resources.getResource("Users Group");
            labelGroupSelector.Top = 9;
            labelGroupSelector.Left = 20;
            labelGroupSelector.Width = 75;

            comboBoxGroup = new ComboBox();
            comboBoxGroup.Top = 5;
            // Left starts at 0, so the combo box sits at 0 + 75 + 20 + 5 = 100, five pixels right
            // of the label, which ends at 95.
            comboBoxGroup.Left += labelGroupSelector.Width + labelGroupSelector.Left + 5;
            comboBoxGroup.Width = 150;
            comboBoxGroup.DropDownStyle = ComboBoxStyle.DropDownList;
            // The group list is re-read each time the drop-down opens; see OnUpdateGroups.
            comboBoxGroup.DropDown += OnUpdateGroups;
            comboBoxGroup.SelectedValueChanged += OnSelectedGroupChanged;

            List<UserGroupMessage> userGroups = FApp.MultiDataCache.UserGroupList ;

            if (userGroups.Count > 0)
            {
                for (int i = 0; i < userGroups.Count; i++)
                {
                    comboBoxGroup.Items.Add(userGroups[i]);
                }
                // The first group is picked under the update flag, so no fetch runs during
                // construction; the first load comes from populate.
                update = true;
                comboBoxGroup.SelectedItem = userGroups[0];
                update = false;
            }
           
            // selector panel
            Panel panelSel = new Panel();
            panelSel.Dock = DockStyle.Top;
            panelSel.Height = 30;
            panelSel.Controls.Add(labelGroupSelector);
            panelSel.Controls.Add(comboBoxGroup);

            // apply panel
            Panel panelApply = new Panel();
            panelApply.Dock = DockStyle.Bottom;
            panelApply.Height = 35;

            button1 = new Button();
            button1.SetBounds(215, 5, 113, 25);
            button1.Text = Resources.getResource("manualPriceElement.sendButton");
            button1.Click += OnApplyClick;
            button1.Left = panelApply.Width - 226 - 20;
            // Right anchoring keeps both buttons at a fixed distance from the right edge as the
            // window resizes.
            button1.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            panelApply.Controls.Add(button1);

            button2 = new Button();
            button2.SetBounds(305, 5, 113, 25);
            button2.Text = Resources.getResource("manualPriceElement.cancelButton");
            button2.Click += OnCancelClick;
            button2.Left = panelApply.Width - 113 - 10;
            button2.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            panelApply.Controls.Add(button2);
            labelReport = new Label();
            labelReport.AutoSize = false;
            labelReport.SetBounds(4, 5, 200, 25);
            labelReport.TextAlign = ContentAlignment.MiddleLeft;
            panelApply.Controls.Add(labelReport);

            addMenusToEnd(true);
            // The prototype item, with a null instrument and null settings, defines the table's
            // columns; only AccountItem objects are accepted as drop types.
            list2 = new SelectedTableNew(new UserPricesItem(null, null), null);
            list2.table.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
            list2.TypesOfItems = new System.Type[] { typeof(AccountItem) };
            list2.DropOperation += this.list1_DropOperation;
            // Both events go to the GetItem overloads below, chosen by each event's signature:
            // finished edits of columns 4 to 7, and checks of column 0.
            list2.AfterEditItem += GetItem;
            list2.AfterCheckItem += GetItem;

            Height = 450;
            Width = 600;
            list2.Dock = DockStyle.Fill;
            list2.BorderStyle = BorderStyle.Fixed3D;
            clickAutosize(null, null);

            FormBorderStyle = FormBorderStyle.Sizable;
            // Reading Handle creates the native window if needed. The caption style bit is then
            // ORed into its current style so the panel shows a title bar, with maximize and
            // minimize turned off.
            int res = GetWindowLong(Handle, GWL_STYLE);
            SetWindowLong(Handle, GWL_STYLE, res | WS_CAPTION);
            MaximizeBox = false;
            MinimizeBox = false;

            // Layout is suspended while the children are added, then applied once at the end.
            SuspendLayout();
            list2.BringToFront();

            Controls.Add(list2);
            Controls.Add(usSelector);
            Controls.Add(comboBoxGroup);
            Controls.Add(panelSel);
            Controls.Add(panelApply);

            ResumeLayout(false);
            PerformLayout();
        }

        #endregion 

        #region Private Methods (28) 

        /// <summary>
        /// Handles a check-box change. Only column 0 counts: its value becomes the row's Enabled
        /// state and the row is marked for the next Apply. It returns true for every row and
        /// column.
        /// </summary>
        private bool GetItem(ITableItem item, int index, bool value) 
        {
            UserPricesItem userPriceItem = (item as UserPricesItem);

            if (userPriceItem != null)
            {
                if (index == 0)
                {
                    userPriceItem.Enabled = value;
                    list2.UpdateItemParams(userPriceItem);
                    userPriceItem.Changed = true;
                }
            }
            return true;
        }

        /// <summary>
        /// Handles a finished cell edit by column. Column 4 maps the chosen text to a spread mode
        /// via Const.GetSpreadMode; columns 5 to 7 store spread, bid shift and ask shift. Columns 5
        /// to 7 need the value boxed as a double, or the cast throws. Other columns leave the row
        /// unchanged.
        /// </summary>
        private void GetItem(ITableItem item, int index, Object data, int changedColIndex) 
        {
            UserPricesItem userPriceItem = (item as UserPricesItem);

            if (userPriceItem != null)
            {
                switch (index)
                {
                    case 4:
                        userPriceItem.SpreadMode = Const.GetSpreadMode((string)data);
                        list2.updateItem(item);
                        userPriceItem.Changed = true;
                        break;
                    case 5:
                        userPriceItem.Spread = (double)data;
                        list2.updateItem(item);
                        userPriceItem.Changed = true;
                        break;
                    case 6:
                        userPriceItem.BidShift = (double)data;
                        list2.updateItem(item);
                        userPriceItem.Changed = true;
                        break;
                    case 7:
                        userPriceItem.AskShift = (double)data;
                        list2.updateItem(item);
                        userPriceItem.Changed = true;
                        break;
                    default: break;
                }
            }
        }

        /// <summary>
        /// Closes the panel without sending, so rows marked as changed are not sent.
        /// </summary>
        void OnCancelClick(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// The status label moves from the in-progress text to a success or an error text; the
        /// buttons are disabled while sendUserPrices runs.
        /// </summary>
        void OnApplyClick(object sender, EventArgs e)
        {
            labelReport.Text = "Applying...";

            try
            {
                sendUserPrices();

                labelReport.Text = "Applied successfully";
            }
            catch
            {
                labelReport.Text = "An error occuring during applying!";
            }
        }

        /// <summary>
        /// Joins the logins with semicolons, so users "a" and "b" give "a;b". It stores that under
        /// "users" and sends the request through the first user's data-cache order stream. The list
        /// must hold at least one user, because users[0] is read.
        /// </summary>
        private void sendMessage(Object obj)
        {
            object[] parameters = ((Object[])obj);
            Hashtable request = (Hashtable)parameters[1];
            List<User> users = (List<User>)parameters[0];
            string UserLogins = "";

            foreach (User u in users)
                UserLogins += u.Login + ";";

            if (UserLogins.Length > 0 && UserLogins[UserLogins.Length - 1] == ';')
                UserLogins = UserLogins.Remove(UserLogins.Length - 1);

            request["users"] = UserLogins;

            users[0].DataCache.OrderStream.SendMessageToVendor(request);
        }

        /// <summary>
        /// Takes the request at index 0 and the order stream at index 1, the reverse of the order
        /// sendMessage reads, and sends the request.
        /// </summary>
        private void sendMessage2(object obj)
        {
            object[] parameters = ((Object[])obj);
            IOrderStream os = (IOrderStream)parameters[1];
            os.SendMessageToVendor((Hashtable)parameters[0]);
        }

        /// <summary>
        /// Builds one request per changed row: enabled rows send their own data as SET_USERPRICE,
        /// and disabled rows send REMOVE_USERPRICE with only the instrument name. OnUpdateData
        /// gives every row of a load the same last-update table, so the first row's table serves
        /// the whole batch.
        /// </summary>
        private void sendUserPrices()
        {
            if (SelectedGroup != null)
            {
                List<Hashtable> req = new List<Hashtable>();
                Hashtable lastUpdateTable = null;

                foreach (UserPricesItem item in list2.rows.Values)
                {
                    if (lastUpdateTable == null)
                    {
                        lastUpdateTable = item.LastUpdateTable;
                    }
                    if (item.Changed)
                    {
                        Hashtable request = null;
                        if (item.Enabled)
                        {
                            request = item.GetData();
                            request["msgId"] = "SET_USERPRICE";
                            request["route"] = "0";
                        }
                        else
                        {
                            request = new Hashtable();
                            request["msgId"] = "REMOVE_USERPRICE";
                            request["instrument"] = item.Instrument.Name;
                            request["route"] = "0";
                        }
                        req.Add(request);
                    }
                }

                // The requests are sent one by one on the UI thread. If a send throws, the
                // buttons are enabled again and OnApplyClick catches the exception and shows the
                // error text.
                setEnable(false);
                try
                {
                foreach (Hashtable reqObj in req)
                {
                    const string lastUpdateKeyFormat = "{0}${1}";

                    // The group id and stamp go into a copy, which leaves reqObj as built from the
                    // row.
                    Hashtable request = CopyHashTable(reqObj);

                    request["userGroupId"] = SelectedGroup.GroupId;
                    // Without a stamp for this instrument and group, "-1" is sent. The key joins
                    // the instrument and the group id with a dollar sign, so instrument ABC in
                    // group 12 is looked up as "ABC$12", the same form OnUpdateData stores.
                    string lu = "-1";
                    if (lastUpdateTable != null)
                    {
                        string luKey = string.Format(lastUpdateKeyFormat, request["instrument"], SelectedGroup.GroupId);
                        if (lastUpdateTable.ContainsKey(luKey))
                        {
                            lu = (string)lastUpdateTable[luKey];
                        }
                    }

                    request["lastUpdate"] = lu;

                    object[] threadParams = new object[] { request, SelectedGroup.DataCache.OrderStream };

                    sendMessage2(threadParams);
                }
                }
                finally
                {
                    setEnable(true);
                }

            }
        }

        /// <summary>
        /// Shallow copy: the keys and values are the same objects as in the source.
        /// </summary>
        private Hashtable CopyHashTable(Hashtable source)
        {
            Hashtable dest = new Hashtable();

            foreach (DictionaryEntry entry in source)
            {
                dest[entry.Key] = entry.Value;
            }

            return dest;
        }

        /// <summary>
        /// Runs on a worker thread. It asks the group's order stream for the prices of all
        /// instruments ("-1") on route 0, then reads the reply from the request's resultXml key.
        /// The result is stored under the data cache, or the text "NULL" when no XML came back, so
        /// the waiting loop in OnUpdateData sees a non-null value and stops waiting for this entry.
        /// </summary>
        private void SendMessages(Object parameters)
        {
            object[] parameterArray = ((Object[])parameters);

            UserGroupMessage ugAdapter = (UserGroupMessage)parameterArray[0];

            Hashtable request = new Hashtable();

            request["msgId"] = "GET_USERPRICE";
            request["userGroupId"] = ugAdapter.GroupId;
            request["instruments"] = "-1";
            request["routes"] = "0";
            request["inheritRoute"] = true;

            ugAdapter.DataCache.OrderStream.SendMessageToVendor(request);

            XmlDocument userPrices = (XmlDocument)request["resultXml"];

            Hashtable pricesHashtable = (Hashtable)parameterArray[1];

            // The table is locked because OnUpdateData reads it from the UI thread while this
            // thread writes it.
            lock (pricesHashtable)
            {
                if (userPrices != null)
                    pricesHashtable[ugAdapter.DataCache] = userPrices;
                else
                    pricesHashtable[ugAdapter.DataCache] = "NULL";
            }
        }

        /// <summary>
        /// Reload path: fetches the selected group's settings in the background, waits for them,
        /// then rebuilds every row.
        /// </summary>
        void OnUpdateData(object sender, EventArgs e)
        {
            if (update) return;

            setEnable(false);

            if (SelectedGroup == null) return;

            Hashtable reqData = new Hashtable();
            
            // One entry, keyed by the group's data cache. Each entry's result slot starts as null,
            // which means still pending.
            reqData.Add(SelectedGroup.DataCache, SelectedGroup);
            Hashtable result = new Hashtable();

            foreach (DictionaryEntry setUserGroup in reqData)
            {
                result[setUserGroup.Key] = null;

                WaitCallback runIt = new WaitCallback(SendMessages);

                SeparateThread.QueueUserWorkItem(runIt, new Object[] { setUserGroup.Value, result });
            }

            // The wait polls every 10 ms and subtracts 10 from 6000, so it gives up after about
            // 600 polls, roughly six seconds, if a reply is still pending.
            int count = 6000;
            do
            {
                bool endWait = true;
                lock (result)
                {
                    foreach (object t in result.Values)
                    {
                        if (t == null)
                        {
                            endWait = false;
                            break;
                        }
                    }
                }
                if (endWait) break;

                Thread.Sleep(10);
                count -= 10;
            } while (count > 0);

            // Only entries holding an XmlDocument are kept, so a timed-out entry (still null) or a
            // "NULL" reply adds no data and leaves the table empty after clearData.
            Hashtable source = new Hashtable();

            lock (result)
            {
                foreach (DictionaryEntry de in result)
                {
                    XmlDocument xmlpriceGroup = de.Value as XmlDocument;
                    if (xmlpriceGroup != null)
                        source[de.Key] = xmlpriceGroup;
                }
            }
            // Old rows are disposed and removed before the new ones are added.
            clearData();

            foreach (DictionaryEntry de in source)
            {
                BaseDataCache dataCache = (BaseDataCache)de.Key;
                XmlDocument userPricesRequest = (XmlDocument)de.Value;

                // The rows follow the data cache's sorted instrument list, one row per instrument,
                // whether or not it has a stored setting.
                IInstrument[] instruments = dataCache.getSortedInstruments();
                XmlNodeList prices = userPricesRequest.GetElementsByTagName("userprice");

                Hashtable instrToNode = new Hashtable();
                Hashtable conflList = new Hashtable();
                Hashtable userPrice_lastUpdateList = new Hashtable();

                // Each userprice node is indexed by instrument name, and the last node wins. A
                // second node for the same name records the instrument in conflList with the later
                // node's group id. Every node's lastUpdate is kept under the instrument$group key
                // that sendUserPrices reads.
                foreach (XmlNode price in prices)
                {
                    const string lastUpdateKeyFormat = "{0}${1}";

                    string instrumentName = price.Attributes["instrumentid"].Value;
                    string userGroupId = price.Attributes["usergroupid"].Value;

                    if (instrToNode.ContainsKey(instrumentName))
                        conflList[instrumentName] = userGroupId;

                    instrToNode[instrumentName] = price;

                    string key = string.Format(lastUpdateKeyFormat, instrumentName, userGroupId);
                    userPrice_lastUpdateList[key] = price.Attributes["lastUpdate"].Value;
                }
                // Conflicts are listed as "instrument -> group" lines under a localized heading
                // and shown once per data cache.
                if (conflList.Count > 0)
                {
                    String _map = "";
                    foreach (DictionaryEntry instrumentUG in conflList)
                        _map += String.Format(" {0} -> {1} \n", instrumentUG.Key, instrumentUG.Value);

                    _map = Resources.getResource("collision_instrument_names") + "\n" + _map;

                    MessageBox.Show(_map, Resources.getResource("Information"));
                }

                foreach (IInstrument instrument in instruments)
                {
                    UserPricesItem priceItem = new UserPricesItem(instrument, FApp.Settings);
                    GetItem(priceItem, instrToNode);
                    // Rows whose instrument had a conflict are marked changed, so the next Apply
                    // sends them even if the user did not touch them.
                    if (conflList.ContainsKey(priceItem.Instrument.Name))
                        priceItem.Changed = true;

                    priceItem.LastUpdateTable = userPrice_lastUpdateList;
                    list2.addItem(priceItem);
                }
            }

            setEnable(true);
        }

        /// <summary>
        /// Can be called from any thread. Off the UI thread, it re-posts itself with BeginInvoke
        /// and returns at once; on the UI thread, it toggles the selector and both buttons and
        /// repaints. Any exception is ignored.
        /// </summary>
        private void setEnable(bool enabled)
        {
            try
            {
                if (InvokeRequired)
                {
                    EnabledSetter threadSetEnable = new EnabledSetter(this.setEnable);

                    object[] objArray = new object[] { enabled };

                    BeginInvoke(threadSetEnable, objArray);
                }
                else
                {
                    usSelector.Enabled = enabled;
                    button1.Enabled = enabled;
                    button2.Enabled = enabled;
                    this.Refresh();
                }
            }
            catch (Exception)
            {

            }
        }

        private delegate void EnabledSetter(bool enabled);

        /// <summary>
        /// Scans the nodes for one whose instrumentid equals the row's instrument name. A match
        /// enables the row and fills it from the node, and the scan stops at the first match. Rows
        /// with no match keep the values UserPricesItem gives them.
        /// </summary>
        private void GetItem(UserPricesItem item, Hashtable from)
        {
            foreach (XmlNode price in from.Values)
            {
                string instrStr = price.Attributes["instrumentid"].Value;

                if (instrStr == item.Instrument.Name)
                {
                    item.Enabled = true;
                    item.FillData(price);

                    break;
                }
            }
        }

        /// <summary>
        /// Any change in the hidden user selector reloads the table unless the update flag is set.
        /// </summary>
        void OnChangedSelectorUsers(object sender, EventArgs e)
        {
            OnUpdateData(null, null);
        }

        public override void addBottomMenu()
        {

        }

        /// <summary>
        /// Keeps the base menu object but hides every item in it.
        /// </summary>
        public override System.Windows.Forms.ContextMenuStrip getStatePopupMenu()
        {
            ContextMenuStrip menu = base.getStatePopupMenu();
            foreach (ToolStripItem item in menu.Items)
            {
                item.Visible = false;
            } 
            return menu;
        }

        /// <summary>
        /// Each row is disposed before the table drops it; nothing happens if the table does not
        /// exist yet.
        /// </summary>
        private void clearData()
        {
            if (list2 != null)
            {
                foreach (UserPricesItem price in list2.rows.Values) 
                {
                    price.Dispose();    
                }
                list2.clearAll();
            }
        }

        /// <summary>
        /// Loads the rows before the base class populates.
        /// </summary>
        public override void populate()
        {
            OnUpdateData(null, null);
            base.populate();
        }

        void OnUpdateGroups(object sender, EventArgs e)
        {
            // With no current selection the list is still refreshed on drop-down, and no group is
            // selected until the user picks one. This happens when the group list was empty at
            // start-up.
            object selected = comboBoxGroup.SelectedItem;


            List<UserGroupMessage> userGroups = FApp.MultiDataCache.UserGroupList; 
            comboBoxGroup.Items.Clear();

            for (int i = 0; i < userGroups.Count; i++)
            {
                comboBoxGroup.Items.Add(userGroups[i]);
            }

            // The flag keeps the reselection from reloading the table. The previous group is kept
            // when it is still in the list; otherwise it is replaced by the first group, if there
            // is one.
            update = true;
            if (selected != null && comboBoxGroup.Items.Contains(selected))
                comboBoxGroup.SelectedItem = selected;
            else if (selected != null && userGroups.Count > 0)
                comboBoxGroup.SelectedItem = userGroups[0];
            update = false;
        }

        /// <summary>
        /// Returns the first selected row's instrument name, or an empty string when nothing is
        /// selected or the row has no instrument.
        /// </summary>
        public override string getSymbol()
        {
            ArrayList l = list2.SelectedItems;

            if (l != null && l.Count > 0)
            {
                UserPricesItem item = (UserPricesItem)l[0];

                if (item.Instrument == null) return "";
                else return item.Instrument.Name;
            }

            return "";
        }

        protected override System.Windows.Forms.CreateParams CreateParams
        {
            get { return BaseCreateParams; }
        }

        /// <summary>
        /// A group change made by the user reloads the table; changes made under the update flag do
        /// not.
        /// </summary>
        private void OnSelectedGroupChanged(object sender, EventArgs e)
        {
            OnUpdateData(null,null);
        }
        #endregion 
    }
}
