/*
 * Builds a lookup panel that shows users in a tree, with each user node under its user-group node
 * and group nodes nested by super-group, plus an optional top "Account groups" branch of named
 * account groups. Populate rebuilds the tree from the multi data cache and sends every user
 * through addUser. addUser applies the advanced-search status and group filters, then calls
 * GetNode and AddGroup to find or create the chain of group nodes. The types hashtable caches
 * those group nodes and must be cleared together with the tree. Cache events for added, updated or
 * lock-changed users are moved to the UI thread and patch single nodes without a rebuild. The
 * selection drives UpdateToolbar, which enables the action buttons, switches account-group viewing
 * mode and fills the group editor grid, whose values are written back to the chosen AccountsGroup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using com.bravoro.zendetro.util;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.controls.panels;
using com.bravoro.zendetro.controls.screen;
using com.bravoro.zendetro.gui.panel;
using Crownwood.DotNetMagic.Docking;

namespace com.bravoro.zendetro.gui.element {

    /// <summary>
    /// Tree lookup of users and account groups, built on BaseItemLookup's tree, toolbar, context
    /// menu and group editor controls.
    /// </summary>
    public class UserLookup : BaseItemLookup
    {
        /// <summary>
        /// Labels loaded into groupTypeCombo. The position of each label is what counts: the
        /// combo's SelectedIndex is cast straight to AllocationType, and AllocationType is cast
        /// back to int to select a label. The index order must therefore match the enum's numeric
        /// values.
        /// </summary>
        private object[] typesAllocation = new object[] { 
            "Fixed", 
            "Percentage", 
            "By Balance" 
        };

        /// <summary>
        /// Toolbar buttons for the user actions. UpdateToolbar enables them when a single user is
        /// selected, and also when an account group is selected.
        /// </summary>
        private ToolStripButton toolBarReport;
        private ToolStripButton toolbarSendMessage;
        private ToolStripButton toolbarLock;
        private ToolStripButton toolbarSetup;

        /// <summary>
        /// Context-menu twins of the toolbar buttons. UpdateMenu copies their Enabled state from
        /// the matching button and does not work it out again.
        /// </summary>
        private ToolStripMenuItem menuReport;
        private ToolStripMenuItem menuSendMessage;
        private ToolStripMenuItem menuLock;
        private ToolStripMenuItem menuSetup;

        /// <summary>
        /// Advanced search control. Any change of its criteria triggers a full Populate, and its
        /// UserStatus and UserTypeId values filter users inside addUser.
        /// </summary>
        private AdvancedSearchUserLookup advancedSearchUserLookup;

        /// <summary>
        /// Created along with the panel. Nothing else in this class reads it.
        /// </summary>
        private ImageLists imageLists = new ImageLists();

        /// <summary>
        /// Images shared by the user nodes, locked-user nodes and group nodes. The locked image
        /// doubles as the icon for the lock button and lock menu item.
        /// </summary>
        Image userImage;
        Image lockedUserImage;
        Image userTypeImage;
        Image settingsImage;

        /// <summary>
        /// Cache of group nodes keyed by the string "groupId(vendor)", so group 5 of vendor V is
        /// stored under "5(V)". Populate and PopulateFavorites clear it together with the tree, so
        /// nodes that are no longer in the tree are never reused.
        /// </summary>
        Hashtable types = new Hashtable();

        /// <summary>
        /// The NeedToSelect string, stored after its outer brackets are stripped.
        /// </summary>
        private string login;
        /// <summary>
        /// Names taken from NeedToSelect by splitting on commas. A user node or account-group node
        /// whose name appears here is queued for checking while the tree is built.
        /// </summary>
        private List<string> selectGroups;
        /// <summary>
        /// Number of user nodes created during the current Populate. It is reset at the start of
        /// each rebuild and reported as the shown count.
        /// </summary>
        private int cnt;

        /// <summary>
        /// Nodes queued for checking during a rebuild. Populate ticks them, scrolls to the first
        /// one, and then empties the list.
        /// </summary>
        public List<Crownwood.DotNetMagic.Controls.Node> NeedToSelectNodes = new List<Crownwood.DotNetMagic.Controls.Node>();

        /// <summary>
        /// The account group shown in the group editor. GetActive returns it, and the group-editing
        /// overrides return early while it is null.
        /// </summary>
        AccountsGroup currentAccount = null;

        /// <summary>
        /// Wires up the advanced search control, the images, the four toolbar buttons and the four
        /// menu items, and subscribes to the cache's user events. Each menu item is inserted at
        /// index 0, so the final menu order is the reverse of insertion: Report, Lock, Send
        /// message, User Price Manager, then the base items.
        /// </summary>
        public UserLookup() : base()
        {
            advancedSearchUserLookup = new AdvancedSearchUserLookup();
            advancedSearchUserLookup.CriteriaChanged += new EventHandler(advancedSearchUserLookup_CriteriaChanged);

            // Hands the advanced search control to the base class, which places it in the panel.
            InitializeAdvancedSearchControl(advancedSearchUserLookup);

            userImage = Resources.getBmp("resources.main.user.gif");
            lockedUserImage = Resources.getBmp("resources.main.user_locked.gif");
            userTypeImage = Resources.getBmp("resources.main.user_group.gif");
            settingsImage = Resources.getBmp("resources.main.settings.gif");

            toolBarReport = new ToolStripButton(Resources.getResource("client.popup.getReport"));
            toolBarReport.Click += new EventHandler(OnMenuShowReport);
            toolBarReport.DisplayStyle = ToolStripItemDisplayStyle.Image;
            toolBarReport.Image = Resources.getIcon("resources.main.icons.report.ico").ToBitmap();
            toolBarReport.Enabled = false;
            toolStrip.Items.Add(toolBarReport);

            toolbarLock = new ToolStripButton(Resources.getResource("client.popup.lock"));
            toolbarLock.Click += new EventHandler(OnMenuLockUser);
            toolbarLock.DisplayStyle = ToolStripItemDisplayStyle.Image;
            toolbarLock.Image = lockedUserImage;
            toolbarLock.Enabled = false;
            toolStrip.Items.Add(toolbarLock);

            toolbarSendMessage = new ToolStripButton(Resources.getResource("client.popup.send_receive"));
            toolbarSendMessage.Click += new EventHandler(OnMenuSendMessage);
            toolbarSendMessage.DisplayStyle = ToolStripItemDisplayStyle.Image;
            toolbarSendMessage.Image = Resources.getIcon("resources.panels.icons.messages.ico").ToBitmap();
            toolbarSendMessage.Enabled = false;
            toolStrip.Items.Add(toolbarSendMessage);

            toolbarSetup = new ToolStripButton(Resources.getResource("User Price Manager"));
            toolbarSetup.Visible = BaseApplication.App.MultiDataCache.isAllowed("FUNCTION_CACHEADMIN");
            toolbarSetup.Click += new EventHandler(OnMenuSetup);
            toolbarSetup.DisplayStyle = ToolStripItemDisplayStyle.Image;
            toolbarSetup.Image = Resources.getIcon("resources.panels.icons.users.ico").ToBitmap();
            toolbarSetup.Enabled = false;
            toolbarSetup.Visible = false;
            
            toolStrip.Items.Add(toolbarSetup);

            // The menu item is added to the context menu in a disabled state, and UpdateMenu later
            // syncs it with toolbarSetup.
            menuSetup = new ToolStripMenuItem(Resources.getResource("User Price Manager"), null, new EventHandler(OnMenuSetup));
            menuSetup.Visible = BaseApplication.App.MultiDataCache.isAllowed("FUNCTION_CACHEADMIN");
            menuSetup.Text = Resources.getResource("User Price Manager");
            menuSetup.Image = Resources.getIcon("resources.panels.icons.users.ico").ToBitmap();
            menuSetup.Enabled = false;
            menuSetup.Visible = false;

            contextMenu.Items.Insert(0, menuSetup);

            menuSendMessage = new ToolStripMenuItem(Resources.getResource("client.popup.send_receive"), null, new EventHandler(OnMenuSendMessage));
            menuSendMessage.Text = Resources.getResource("client.popup.send_receive");
            menuSendMessage.Image = Resources.getIcon("resources.panels.icons.messages.ico").ToBitmap();
            menuSendMessage.Enabled = false;
            contextMenu.Items.Insert(0, menuSendMessage);

            menuLock = new ToolStripMenuItem(Resources.getResource("client.popup.lock"), null, new EventHandler(OnMenuLockUser));
            menuLock.Text = Resources.getResource("client.popup.lock");
            menuLock.Image = lockedUserImage;
            menuLock.Enabled = false;
            contextMenu.Items.Insert(0, menuLock);

            menuReport = new ToolStripMenuItem(Resources.getResource("client.popup.getReport"), null, new EventHandler(OnMenuShowReport));
            menuReport.Text = Resources.getResource("client.popup.getReport");
            menuReport.Image = Resources.getIcon("resources.main.icons.report.ico").ToBitmap();
            menuReport.Enabled = false;
            contextMenu.Items.Insert(0, menuReport);

            // These subscriptions are paired with the removals in Destroy. Delegates built from
            // the same method on the same instance compare equal, so the -= there removes exactly
            // these handlers.
            BaseApplication.App.MultiDataCache.OnAddUserEvent += new OnAddUserDelegate(OnAddUserEvent);
            BaseApplication.App.MultiDataCache.OnUpdateUserEvent += new OnAddUserDelegate(OnUpdateUserEvent);
            BaseApplication.App.MultiDataCache.OnLockUnlockUserEvent += new OnAddUserDelegate(OnLockUnlockUserEvent);

            // Replaces the combo's base items with the allocation labels, so its index lines up
            // with AllocationType.
            groupTypeCombo.Items.Clear();
            groupTypeCombo.Items.AddRange(typesAllocation);

            // Enables the base class's grouping support for this lookup.
            AllowGrouping = true;
        }

        /// <summary>
        /// Returns the account group currently open in the editor, or null when none is.
        /// </summary>
        protected override object GetActive()
        {
            return currentAccount;
        }

        /// <summary>
        /// Any change to the advanced criteria rebuilds the whole tree, because the filters are
        /// applied only while nodes are added.
        /// </summary>
        void advancedSearchUserLookup_CriteriaChanged(object sender, EventArgs e)
        {
            Populate();
        }        

        /// <summary>
        /// Unsubscribes from the shared cache. Without this, the cache would keep calling into this
        /// control after it has been destroyed.
        /// </summary>
        public override void Destroy() 
        {
            base.Destroy();
            BaseApplication.App.MultiDataCache.OnAddUserEvent -= new OnAddUserDelegate(OnAddUserEvent);
            BaseApplication.App.MultiDataCache.OnUpdateUserEvent -= new OnAddUserDelegate(OnUpdateUserEvent);
            BaseApplication.App.MultiDataCache.OnLockUnlockUserEvent -= new OnAddUserDelegate(OnLockUnlockUserEvent);
        }

        /// <summary>
        /// The cache may raise this event on a worker thread. BeginInvoke posts the same handler to
        /// the UI thread without waiting, and the current call returns at once.
        /// </summary>
        private void OnLockUnlockUserEvent(BaseDataCache DataCache, User user)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new OnAddUserDelegate(OnLockUnlockUserEvent), DataCache, user);
                return;
            }

            UpdateUser(user, treeView, types);
            Refresh();
        }

        /// <summary>
        /// Same threading pattern as the lock handler. It refreshes the text, colour and icon of an
        /// existing user node.
        /// </summary>
        private void OnUpdateUserEvent(BaseDataCache DataCache, User user)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new OnAddUserDelegate(OnUpdateUserEvent), DataCache, user);
                return;
            }

            UpdateUser(user, treeView, types);
            Refresh();            
        }

        /// <summary>
        /// Same threading pattern, but it goes through addUser, so the new user passes the search
        /// and advanced filters before any node is created.
        /// </summary>
        private void OnAddUserEvent(BaseDataCache DataCache, User user)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new OnAddUserDelegate(OnAddUserEvent), DataCache, user);
                return;
            }

            addUser(user, treeView, types);
            Refresh();            
        }

        /// <summary>
        /// Refreshes an existing user node in place. GetNode returns null when the user fails the
        /// search filter, and then nothing changes. The user node is found by comparing the node's
        /// LookupItem.Value with this exact User reference. If no such node exists, the method
        /// returns without adding one. Any exception is swallowed, so the event handler never
        /// throws.
        /// </summary>
        private void UpdateUser(User user, Crownwood.DotNetMagic.Controls.TreeControl treeView, Hashtable types)
        {
            try
            {
                Crownwood.DotNetMagic.Controls.Node nodeGroup = GetNode(user, treeView, types);

                if (nodeGroup != null)
                {
                    Crownwood.DotNetMagic.Controls.Node nodeUser = null;

                    foreach (Crownwood.DotNetMagic.Controls.Node n in nodeGroup.Nodes)
                    {
                        if (((LookupItem)n.Tag).Value == user)
                        {
                            nodeUser = n;
                            break;
                        }
                    }

                    if (nodeUser != null)
                        nodeUser.Text = user.FullLogin;
                    else
                        return;

                    // Status 0 is shown in red; every other status is shown in green.
                    nodeUser.ForeColor = user.Status == 0 ? Color.Red : Color.Green;

                    // A locked user gets a " [ by login]" suffix and the locked icon. Clearing the
                    // lock restores the plain text and the normal icon.
                    if (user.LockedByLogin != "")
                    {
                        nodeUser.Text = nodeUser.Text + " [ by " + user.LockedByLogin + "]";
                        nodeUser.Image = lockedUserImage;
                    }
                    else
                        nodeUser.Image = userImage;
                }
            }
            catch { }
        }

        /// <summary>
        /// Returns the User behind the selected node. It returns null when nothing is selected or
        /// when the selected node holds a group.
        /// </summary>
        public User getSelectedUser()
        {
            if (treeView.SelectedNode != null && ((LookupItem)(treeView.SelectedNode.Tag)).Value is User)
            {
                return ((LookupItem)(treeView.SelectedNode.Tag)).Value as User;
            }

            return null;
        }

        /// <summary>
        /// Works from the base SelectedItem string, so it reports on whatever single item the base
        /// class treats as selected. It does nothing when that string is null or empty.
        /// </summary>
        private void OnMenuShowReport(object sender, EventArgs e)
        {
            string login = SelectedItem;
            if (!string.IsNullOrEmpty(login))
                ReportViewPanel.ShowReport(null, login);
        }

        /// <summary>
        /// Opens a chat with the selected user. For an account group, it resolves each member login
        /// through the cache and skips logins the cache does not know. For example, a group of
        /// three accounts with one unknown login opens a chat with two users, and no chat opens if
        /// none resolve.
        /// </summary>
        private void OnMenuSendMessage(object sender, EventArgs e)
        {
            User user = getSelectedUser();
            if (user != null)
            {
                MessagesPanel.CreateChat(new List<User>(new User[] { user }));
            }
            else
            {
                if (treeView.SelectedNode != null && ((LookupItem)(treeView.SelectedNode.Tag)).Value is AccountsGroup)
                {
                    AccountsGroup ac = ((LookupItem)(treeView.SelectedNode.Tag)).Value as AccountsGroup;
                    List<User> lst = new List<User>();
                    for (int i = 0; i < ac.Accounts.Count; i++)
                    {
                        User u = BaseApplication.App.MultiDataCache.getUserByLogin(ac.Accounts[i].Account);
                        if (u != null)
                            lst.Add(u);
                    }
                    if (lst.Count > 0)
                        MessagesPanel.CreateChat(lst);
                }
            }
        }

        /// <summary>
        /// Uses the same selection rules as the send-message handler, but opens the lock screen for
        /// the single user or for the resolved group members.
        /// </summary>
        private void OnMenuLockUser(object sender, EventArgs e)
        {
            User user = getSelectedUser();
            if (user != null)
            {
                List<User> lst = new List<User>();
                lst.Add(user);
                new LockUsersScr(lst).Show();
            }
            else
            {
                if (treeView.SelectedNode != null && ((LookupItem)(treeView.SelectedNode.Tag)).Value is AccountsGroup)
                {
                    AccountsGroup ac = ((LookupItem)(treeView.SelectedNode.Tag)).Value as AccountsGroup;
                    List<User> lst = new List<User>();
                    for (int i = 0; i < ac.Accounts.Count; i++)
                    {
                        User u = BaseApplication.App.MultiDataCache.getUserByLogin(ac.Accounts[i].Account);
                        if (u != null)
                            lst.Add(u);
                    }
                    if (lst.Count > 0)
                        new LockUsersScr(lst).Show();
                }
            }
        }

        /// <summary>
        /// Acts only on a single selected user, and only while a trade panel instance exists. In
        /// every other case the click does nothing.
        /// </summary>
        private void OnMenuSetup(object sender, EventArgs e)
        {
            User user = getSelectedUser();
            if (user != null && TradePanel.TradePanelInstance != null)
            {
                TradePanel.TradePanelInstance.UserPriceAction(user.Login);
            }

        }

        /// <summary>
        /// Rebuilds the whole tree. The group hierarchy is read once on the first call. Each call
        /// then clears the tree, the group-node cache and the counter, builds the account-group
        /// branch, adds every user through the filters, fixes the expansion state, reports the
        /// counts, and applies any pending NeedToSelect request.
        /// </summary>
        public override void Populate()
        {

            if (firstPopulate)
            {
                firstPopulate = false;
                // The group hierarchy and the advanced search's group list are loaded only once.
                // Later rebuilds reuse them.
                FillGroups();
            }

            treeView.Nodes.Clear();
            types.Clear();
            cnt = 0;

            Crownwood.DotNetMagic.Controls.Node gr = null;
            // The "Account groups" branch is added only if at least one group name passes
            // SearchFilter, so an empty branch never shows up.
            if (BaseApplication.App.MultiDataCache.AccountsGroupManager.Groups.Count > 0)
            {
                gr = new Crownwood.DotNetMagic.Controls.Node("Account groups");
                gr.Image = userTypeImage;
                gr.Tag = new LookupItem(true);
                AccountsGroup ac = null;
                for (int i = 0; i < BaseApplication.App.MultiDataCache.AccountsGroupManager.Groups.Count; i++)
                {
                    ac = BaseApplication.App.MultiDataCache.AccountsGroupManager.Groups[i];
                    if (IsMatch(ac.Name, SearchFilter))
                    {
                        gr.Nodes.Add(CreateAccountGroup(ac));
                        gr.Collapse();
                    }
                }
                if (gr.Nodes.Count > 0)
                    treeView.Nodes.Add(gr);
            }

            string[] groupNames = BaseApplication.App.MultiDataCache.AccountsGroupManager.GetGroupsName();
            ArrayList lstUsers = BaseApplication.App.MultiDataCache.UsersList;
            foreach (User u in lstUsers)
            {
                addUser(u, treeView, types);
            }
            // ExpandAll opens the user-group chain for every user. The account-group subtrees are
            // closed again just below, so only they show collapsed.
            treeView.ExpandAll();
            // The total counts all cache users plus all account-group names, ignoring filters,
            // while cnt counts only the user nodes actually created. For example, 40 users and 2
            // groups with 10 users shown reports 42 and 10.
            UpdateStatus(lstUsers.Count + groupNames.Length, cnt);

            if (gr != null)
                for (int i = 0; i < gr.Nodes.Count; i++)
                    gr.Nodes[i].CollapseAll();

            // Ticks every queued node and scrolls to the first one, so a preset selection is
            // visible right after the rebuild.
            if (NeedToSelectNodes != null)
            {
                for (int i = 0; i < NeedToSelectNodes.Count; i++)
                    NeedToSelectNodes[i].Checked = true;
                
                if (NeedToSelectNodes.Count > 0)
                    treeView.EnsureDisplayed(NeedToSelectNodes[0]);

                // Setting NeedToSelect to null clears the login but leaves selectGroups alone in
                // the setter, so selectGroups is cleared here as well. Later rebuilds then select
                // nothing.
                NeedToSelect = null;
                selectGroups = null;
                NeedToSelectNodes.Clear();
            }
        }

        /// <summary>
        /// Takes a selection string in the SelectedItems style and strips one layer of trailing ']'
        /// and leading '['. It then splits the rest on commas and drops empty parts. For example,
        /// "[alice,bob]" becomes the names alice and bob. These names are matched at the next
        /// Populate.
        /// </summary>
        public string NeedToSelect
        {
            set
            {
                login = value;
                if (!string.IsNullOrEmpty(login))
                {
                    login = login.TrimEnd(']').TrimStart('[');                    
                }
                if (!string.IsNullOrEmpty(login))
                {
                    selectGroups = new List<string>();
                    selectGroups.AddRange(login.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
                }
            }
            get
            {
                return login;
            }
        }

        /// <summary>
        /// Rebuilds the flat (group, parent) list used for descendant lookups from the data cache's
        /// user groups. It also feeds the same groups, with names and hierarchy levels, to the
        /// advanced search's group picker.
        /// </summary>
        private void FillGroups()
        {
            groups.Clear();
            List<UserGroupMessage> list = BaseApplication.App.MultiDataCache.DCache.UserGroupList;
            InstrumentTypeItem[] items = new InstrumentTypeItem[list.Count];
            for (int i = 0; i < list.Count; i++)
            {
                groups.Add(new GroupHierarchy(list[i].GroupId, list[i].SuperGroupId));
                items[i] = new InstrumentTypeItem((string)list[i].GroupName, (int)list[i].GroupId, (int)list[i].IerarhyInt);
            }
            if (advancedSearchUserLookup != null)
            {
                advancedSearchUserLookup.PopulateGroups(items);
            }
            list.Clear();
            list = null;
        }

        /// <summary>
        /// The group id that find was last computed for. It starts at -1, which means no group
        /// filter, so an unfiltered first pass does no recomputation.
        /// </summary>
        private int _currentGroup = -1;
        /// <summary>
        /// Fills find with the chosen group and all of its descendants. A value of -1 leaves find
        /// empty, which addUser treats as no group filter.
        /// </summary>
        private void CheckAllowedGroups(int groupId)
        {
            find.Clear();
            if (groupId != -1)
            {
                find.Add(groupId, true);
                CheckIsFounded(groupId);
            }
        }

        /// <summary>
        /// Depth-first walk over the parent links. Every group whose parent is groupId is added to
        /// find and then expanded in turn. The ContainsKey check skips groups already found, so a
        /// cycle in the parent links still ends. For example, with 2 under 1 and 3 under 2,
        /// starting from 1 gives {1, 2, 3}.
        /// </summary>
        private void CheckIsFounded(int groupId)
        {
            for (int i = 0; i < groups.Count; i++)
            {
                if (groups[i].parentId == groupId && !find.ContainsKey(groups[i].currentId))
                {
                    find[groups[i].currentId] = true;
                    CheckIsFounded(groups[i].currentId);
                }
            }
        }

        /// <summary>
        /// The set of allowed group ids for the current group filter. Only its keys are read.
        /// </summary>
        private Dictionary<int, bool> find = new Dictionary<int, bool>();
        /// <summary>
        /// The group hierarchy list loaded by FillGroups.
        /// </summary>
        private List<GroupHierarchy> groups = new List<GroupHierarchy>();

        /// <summary>
        /// Adds a user node, or refreshes it if it exists, after the filters. A status of -1 means
        /// any status. The allowed-group set is recomputed only when the chosen group changes, so a
        /// rebuild of many users computes it once. A user whose group is outside the chosen group
        /// and its descendants is skipped.
        /// </summary>
        public void addUser(User user, Crownwood.DotNetMagic.Controls.TreeControl treeView, Hashtable types)
        {

            #region status

            if (advancedSearchUserLookup != null)
            {
                int status = advancedSearchUserLookup.UserStatus;
                if (status != -1)
                {
                    if (status != (int)user.Status)
                        return;
                }

                int groupId = advancedSearchUserLookup.UserTypeId;

                if (_currentGroup != groupId)
                {
                    CheckAllowedGroups(groupId);
                    _currentGroup = groupId;
                }

                if (groupId != -1)
                {
                    if (!find.ContainsKey(user.GroupId))
                        return;
                }
            }

            #endregion

            // Null here means the user failed SearchFilter, and then no node is added.
            Crownwood.DotNetMagic.Controls.Node nodeGroup = GetNode(user, treeView, types);

            if (nodeGroup != null)
            {
                // ищем пользователя в узле
                Crownwood.DotNetMagic.Controls.Node nodeUser = null;

                foreach (Crownwood.DotNetMagic.Controls.Node n in nodeGroup.Nodes)
                {
                    if (((LookupItem)n.Tag).Value == user)
                    {
                        nodeUser = n;
                        break;
                    }
                }

                // A node is created only when this User object has none under its group, so
                // repeated events or rebuild passes never add duplicates. Only new nodes raise cnt
                // and get a tooltip, and only new nodes are matched against selectGroups, using
                // the bare FullLogin before any lock suffix.
                if (nodeUser == null) 
                {
                    nodeUser = new Crownwood.DotNetMagic.Controls.Node(user.FullLogin);
                    nodeUser.Tag = new LookupItem(user, user.FullLogin);
                    if (user.LockedByLogin != "")
                        nodeUser.Image = lockedUserImage;
                    else
                        nodeUser.Image = userImage;
                    nodeGroup.Nodes.Add(nodeUser);

                    UpdateCurrentItemToolTip(nodeUser);

                    if (selectGroups != null && selectGroups.Contains(nodeUser.Text))
                        NeedToSelectNodes.Add(nodeUser);

                    cnt++;
                }
                // Text and colour are reset on both new and existing nodes, so a re-added user
                // shows its current login, status and lock in the " [login]" form.
                nodeUser.Text = user.FullLogin;                

                nodeUser.ForeColor = user.Status == 0 ? Color.Red : Color.Green;

                if (user.LockedByLogin != "")
                    nodeUser.Text = nodeUser.Text + " [" + user.LockedByLogin + "]";
            }
        }

        /// <summary>
        /// Starts a drag only for a single selected user. The payload is an object array holding
        /// that one User, offered as a copy.
        /// </summary>
        protected override void ProcessDrag(Crownwood.DotNetMagic.Controls.StartDragEventArgs e)
        {
            User user = getSelectedUser();
            if (user != null)
            {
                treeView.DoDragDrop(new object[] { user }, DragDropEffects.Copy);
            }
        }

        private Crownwood.DotNetMagic.Controls.Node GetNode(User user, Crownwood.DotNetMagic.Controls.TreeControl treeView, Hashtable types)
        {
            if (!IsMatch(user.ToString(), SearchFilter))
                return null;

            UserGroupMessage gm = user.DataCache.getUserGroupById(user.GroupId);
            if (gm == null)
            {
                gm = new UserGroupMessage(0, 0, user.DataCache.VendorName, user.DataCache);
                gm.VendorName = user.DataCache.VendorName;
            }

            return AddGroup(gm, treeView, types);
        }

        /// <summary>
        /// Returns the node for a group, creating it and its missing ancestors on demand. The new
        /// node is stored in types before its parent is resolved. When SuperGroupId is above 0 and
        /// the vendor's cache knows the parent, the node is nested under the parent's node, which
        /// is built recursively; otherwise it goes at the root. For example, group 7 with
        /// super-group 3 first creates "3(V)" at the root and then places 7 under it.
        /// </summary>
        private Crownwood.DotNetMagic.Controls.Node AddGroup(UserGroupMessage m, Crownwood.DotNetMagic.Controls.TreeControl treeView, Hashtable types)
        {
            if (m != null)
            {
                Crownwood.DotNetMagic.Controls.Node tn;

                string codeGroupVendor = m.GroupId + "(" + m.VendorName + ")";

                if (types.ContainsKey(codeGroupVendor))
                {
                    tn = (Crownwood.DotNetMagic.Controls.Node)types[codeGroupVendor];
                }
                else
                {
                    tn = new Crownwood.DotNetMagic.Controls.Node(m.GroupName);
                    tn.Image = userTypeImage;
                    tn.Tag = new LookupItem(m,true,m.GroupName);

                    types.Add(codeGroupVendor, tn);
                    Crownwood.DotNetMagic.Controls.NodeCollection nc = treeView.Nodes;

                    if (m.SuperGroupId > 0)
                    {
                        BaseDataCache dc = BaseApplication.App.MultiDataCache.GetDataCache(m.VendorName);
                        if (dc != null)
                        {
                            UserGroupMessage parent = dc.getUserGroupById(m.SuperGroupId);
                            if (parent != null)
                                nc = AddGroup(parent, treeView, types).Nodes;
                        }
                    }

                    nc.Add(tn);
                }

                return tn;
            }

            return null;
        }

        /// <summary>
        /// Shows only the favourite users. Favorites is a semicolon-separated list of logins; blank
        /// entries and logins unknown to the cache are skipped. Users still pass the addUser
        /// filters. No account-group branch is built and no counts are reported.
        /// </summary>
        public override void PopulateFavorites()
        {
            treeView.Nodes.Clear();
            types.Clear();

            string[] logins = Favorites.Split(';');
            foreach (string l in logins)
            {
                string login = l.Trim();
                if (login != "")
                {
                    User user = BaseApplication.App.MultiDataCache.getUserByLogin(login);
                    if (user != null)
                    {
                        addUser(user, treeView, types);
                    }
                }
            }
            treeView.ExpandAll();
        }

        /// <summary>
        /// Favourite logins are stored in the application settings as one semicolon-separated
        /// string.
        /// </summary>
        public override string Favorites
        {
            get 
            {
                return BaseApplication.App.Settings.favoriteUsers; 
            }
            set
            {
                BaseApplication.App.Settings.favoriteUsers = value;
            }
        }

        /// <summary>
        /// Loads an account group into the editor. The grid is reloaded only when a different group
        /// is chosen, so repeated toolbar updates on the same group keep in-place edits. The combo
        /// index comes straight from AllocationType. Passing null clears only the name box and
        /// currentAccount, not the grid.
        /// </summary>
        private void UpdateAccountsGroup(AccountsGroup ac)
        {
            if (ac != null)
            {
                if (currentAccount != ac)
                {

                    groupsDataGridView.Rows.Clear();
                    groupItems.Clear();

                    for (int i = 0; i < ac.Accounts.Count; i++)
                    {
                        AddToGroup(ac.Accounts[i]);
                    }
                }
                currentAccount = ac;

                groupNameTextBox.Text = ac.Name;
                groupTypeCombo.SelectedIndex = (int)ac.AllocationType;

                infoLabel2.Text = "Select accounts you want to include to '" + currentAccount.Name + "'...";
            }
            else
            {
                groupNameTextBox.Text = "";
                currentAccount = null;
            }
        }

        /// <summary>
        /// Adds a grid row for an existing group item or for a User. groupItems keys rows by
        /// account string, so an account already listed is ignored. An existing item keeps its
        /// AmountKoef, while a newly added user starts with a factor of 1.
        /// </summary>
        protected override void AddToGroup(object obj)
        {
            if (obj is AccountsGroupItem)
            {
                AccountsGroupItem ai = (AccountsGroupItem)obj;

                if (groupItems.Contains(ai.Account))
                    return;

                DataGridViewRow row = new DataGridViewRow();
                row.Height = 18;
                row.Cells.Add(new DataGridViewTextBoxCell());
                row.Cells.Add(new NumericUpDownCell(0, 100000, 1, 0));
                row.Cells[0].Value = ai.Account;
                row.Cells[1].Value = ai.AmountKoef;

                groupsDataGridView.Rows.Add(row);
                row.Height = 18;
                groupItems.Add(ai.Account);
            }
            else if (obj is User)
            {
                User u = (User)obj;

                if (groupItems.Contains(u.ToString()))
                    return;

                DataGridViewRow row = new DataGridViewRow();
                row.Cells.Add(new DataGridViewTextBoxCell());
                row.Cells.Add(new NumericUpDownCell(0, 100000, 1, 0));
                row.Cells[0].Value = u.ToString();
                row.Cells[1].Value = 1d;

                groupsDataGridView.Rows.Add(row);
                row.Height = 18;
                groupItems.Add(u.ToString());
            }
        }

        /// <summary>
        /// Recomputes the action buttons and editor state whenever the selection changes. In
        /// group-editing mode, assign is enabled only for a selected user not already in the grid,
        /// and remove only while grid rows are selected. Outside editing, selecting an account
        /// group enters viewing mode and loads it. Any other selection leaves viewing mode.
        /// </summary>
        protected override void UpdateToolbar()
        {
            base.UpdateToolbar();

            User user = getSelectedUser();

            toolBarReport.Enabled = toolbarSendMessage.Enabled = toolbarLock.Enabled = toolbarSetup.Enabled = !(user == null);

            if (GroupEditingMode)
            {
                if (treeView.SelectedNode != null && ((LookupItem)(treeView.SelectedNode.Tag)).Value is User)
                {
                    if (!groupItems.Contains(((LookupItem)(treeView.SelectedNode.Tag)).Value.ToString()))
                    {
                        assignAccountButton.Enabled = true;
                    }
                    else
                        assignAccountButton.Enabled = false;
                }
                else
                    assignAccountButton.Enabled = false;

                removeAssignAccountButton.Enabled = groupsDataGridView.SelectedRows.Count > 0;
            }
            else if (treeView.SelectedNode != null && ((LookupItem)(treeView.SelectedNode.Tag)).Value is AccountsGroup)
            {
                GroupViewingMode = true;
                UpdateAccountsGroup((AccountsGroup)((LookupItem)(treeView.SelectedNode.Tag)).Value);

                editGroup.Visible = removeGroup.Visible = groupSeparator.Visible = false;

                // Account groups enable all four buttons, since the message and lock handlers also
                // accept an account group.
                toolBarReport.Enabled = toolbarSendMessage.Enabled = toolbarLock.Enabled = toolbarSetup.Enabled = true;
                
            }
            else
            {
                GroupViewingMode = false;
                UpdateAccountsGroup(null);

                editGroup.Visible = removeGroup.Visible = groupSeparator.Visible = false;
            }

            UpdateCurrentStatusText();

            // Notifies listeners with the current selection string, but only when there is one.
            string s = SelectedItems;
            if (SelecetdUserChanged != null && s != null)
                SelecetdUserChanged(s);
        }

        /// <summary>
        /// Redraws the description on every base tick, so balance and position figures follow live
        /// account changes.
        /// </summary>
        public override void Tick()
        {
            base.Tick();
            UpdateCurrentStatusText();
        }

        /// <summary>
        /// Builds a multi-line tooltip of status, balance, current balance, positions/orders and
        /// role for a user that has an account. Current balance is Balance plus Profit, so a
        /// balance of 1000 and a profit of -50 shows 950 in the account's price format. Group nodes
        /// and users without an account get an empty tooltip.
        /// </summary>
        protected override void UpdateCurrentItemToolTip(Crownwood.DotNetMagic.Controls.Node node)
        {
            User user = null;

            if (node != null && ((LookupItem)(node.Tag)).Value is User)
            {
                user = ((LookupItem)(node.Tag)).Value as User;
            }
            if (user != null && user.Account != null)
            {
                StringBuilder sbPropName = new StringBuilder();
                StringBuilder sbPropValue = new StringBuilder();


                sbPropName.Append(user.ToString() + "\n");

                sbPropName.Append(Resources.getResource("client.status") + ": ");
                sbPropName.Append((user.Status == 0 ? "Offline" : "Online") + "\n");

                sbPropName.Append(Resources.getResource("client.balance") + ": ");
                sbPropName.Append(user.Account.formatPrice(user.Account.Balance) + "\n");

                sbPropName.Append(Resources.getResource("client.curbalance") + ": ");
                sbPropName.Append(user.Account.formatPrice(user.Account.Balance + user.Account.Profit) + "\n");

                sbPropName.Append(Resources.getResource("gi.positions") + "/" + Resources.getResource("gi.orders") + ": ");
                sbPropName.Append(user.Account.OpenPosNumber + "/" + user.Account.OpenOrdNumber + "\n");

                sbPropName.Append(Resources.getResource("client.role") + ": ");
                sbPropName.Append(user.getRoleName() + "\n");

                node.Tooltip = sbPropName.ToString();
            }
            else
            {
                node.Tooltip = "";
            }
        }

        /// <summary>
        /// Fills the description panel with two parallel blocks: labels in one and values in the
        /// other, one line each and in the same order, so they line up side by side. It clears the
        /// panel when no user is selected or the user has no account.
        /// </summary>
        private void UpdateCurrentStatusText()
        {
            User user = getSelectedUser();

            if (user != null)
            {
                if (user.Account != null)
                {
                    StringBuilder sbPropName = new StringBuilder();
                    StringBuilder sbPropValue = new StringBuilder();

                    sbPropName.Append(Resources.getResource("client.status") + ":\n");
                    sbPropName.Append(Resources.getResource("client.balance") + ":\n");
                    sbPropName.Append(Resources.getResource("client.curbalance") + ":\n");
                    sbPropName.Append(Resources.getResource("gi.positions") + "/" + Resources.getResource("gi.orders") + ":\n");
                    sbPropName.Append(Resources.getResource("client.role") + ":\n");

                    sbPropValue.Append((user.Status == 0 ? "Offline" : "Online") + "\n");

                    sbPropValue.Append(user.Account.formatPrice(user.Account.Balance) + "\n");
                    sbPropValue.Append(user.Account.formatPrice(user.Account.Balance + user.Account.Profit) + "\n");
                    sbPropValue.Append(user.Account.OpenPosNumber + "/" + user.Account.OpenOrdNumber + "\n");
                    sbPropValue.Append(user.getRoleName() + "\n");

                    SetDescription(sbPropName.ToString(), sbPropValue.ToString(), user.ToString(), treeView.SelectedNode.Image);
                }
                else
                {
                    SetDescription("", "", "", null);
                }
            }
            else
            {
                SetDescription("", "", "", null);
            }
        }

        /// <summary>
        /// Raised at the end of UpdateToolbar with the SelectedItems string.
        /// </summary>
        public event StringHandler SelecetdUserChanged;

        /// <summary>
        /// Keeps each menu item in step with its toolbar button. It must run after UpdateToolbar
        /// has set the button states.
        /// </summary>
        protected override void UpdateMenu()
        {
            base.UpdateMenu();
            menuReport.Enabled = toolBarReport.Enabled;
            menuSendMessage.Enabled = toolbarSendMessage.Enabled;
            menuLock.Enabled = toolbarLock.Enabled;
            menuSetup.Enabled = toolbarSetup.Enabled;

        }

        /// <summary>
        /// A double click behaves like Send message: it opens a chat with the user or with the
        /// group's resolved members.
        /// </summary>
        protected override void DoubleClickAction()
        {
            OnMenuSendMessage(null, null);
        }

        /// <summary>
        /// In single-selection mode, returns SelectedItem. Otherwise it builds a comma-separated
        /// list from the checked nodes, or from the selected nodes when none are checked. Users
        /// appear as their node text, while string values and account groups appear in brackets.
        /// Plain user-group nodes are skipped. For example, a checked user "a" and account group G
        /// give "a,[G]". An empty result returns null.
        /// </summary>
        public override string SelectedItems
        {
            get
            {
                if (!allowMultiplySelection)
                    return SelectedItem;

                string sItems = "";

                List<Crownwood.DotNetMagic.Controls.Node> lstNodes = new List<Crownwood.DotNetMagic.Controls.Node>();

                for (int i = 0; i < treeView.Nodes.Count; i++)
                    GetCheckedItems(treeView.Nodes[i], lstNodes);

                if (lstNodes.Count > 0)
                {
                    for (int i = 0; i < lstNodes.Count; i++)
                    {
                        Crownwood.DotNetMagic.Controls.Node nd = lstNodes[i];
                        if (!((LookupItem)(nd.Tag)).IsGroup || ((LookupItem)(nd.Tag)).Value is AccountsGroup)
                        {
                            if (((LookupItem)(nd.Tag)).Value is User)
                            {
                                sItems += nd.Text + ",";
                            }
                            else if (((LookupItem)(nd.Tag)).Value is string)
                            {
                                sItems += "[" + nd.Text + "],";
                            }
                            else if (((LookupItem)(nd.Tag)).Value is AccountsGroup)
                            {
                                sItems += "[" + ((AccountsGroup)((LookupItem)(nd.Tag)).Value).Name + "],";
                            }
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < treeView.SelectedNodes.Count; i++)
                    {
                        Crownwood.DotNetMagic.Controls.Node nd = treeView.SelectedNodes[i];
                        if (((LookupItem)(nd.Tag)).Value is AccountsGroup)
                        {
                            sItems += "[" + ((AccountsGroup)((LookupItem)(nd.Tag)).Value).Name + "],";
                        }
                        else if (!((LookupItem)(nd.Tag)).IsGroup)
                        {
                            if (((LookupItem)(nd.Tag)).Value is User)
                            {
                                sItems += nd.Text + ",";
                            }
                            else if (((LookupItem)(nd.Tag)).Value is string)
                            {
                                sItems += "[" + nd.Text + "],";
                            }
                        }
                    }
                }
                // Null rather than an empty string signals that nothing is selected; otherwise the
                // last separator is trimmed.
                if (sItems == "")
                    sItems = null;
                else
                    sItems = sItems.TrimEnd(',');
                return sItems;
            }
        }

        /// <summary>
        /// Syncs currentAccount with the accounts listed in obj. It first removes the members that
        /// are no longer listed, then adds every listed account, then copies each grid row's factor
        /// into the group. A row whose value is not a double stops the factor copy through the
        /// swallowed exception. The tree is then rebuilt. It assumes currentAccount is set.
        /// </summary>
        protected override void ApplyGroup(ArrayList obj)
        {
            List<string> lst = new List<string>();
            for (int i = 0; i < obj.Count; i++)
            {
                lst.Add(obj[i].ToString());
            }
            List<string> lstToRemove = new List<string>();
            for (int i = 0; i < currentAccount.Accounts.Count; i++)
            {
                if (!lst.Contains(currentAccount.Accounts[i].Account))
                {
                    lstToRemove.Add(currentAccount.Accounts[i].Account);
                }
            }
            for (int i = 0; i < lstToRemove.Count; i++)
            {
                currentAccount.RemoveAccount(lstToRemove[i]);
            }
            for (int i = 0; i < lst.Count; i++)
            {
                currentAccount.AddAccount(lst[i]);
            }

            try
            {
                for (int i = 0; i < groupsDataGridView.Rows.Count; i++)
                {
                    currentAccount.SetAmountFactor(groupsDataGridView.Rows[i].Cells[0].Value.ToString(), (double)groupsDataGridView.Rows[i].Cells[1].Value);
                }
            }
            catch { ; }

            Populate();
        }

        /// <summary>
        /// Deletes the selected account group or, failing that, the one open in the editor. It
        /// leaves editing and viewing modes, removes the group from the manager, reports the name
        /// as removed with no new names, and rebuilds.
        /// </summary>
        protected override void RemoveGroup()
        {

            if (treeView.SelectedNode != null && ((LookupItem)(treeView.SelectedNode.Tag)).Value is AccountsGroup)
            {
                if (GroupEditingMode)
                    GroupEditingMode = false;
                GroupViewingMode = false;

                BaseApplication.App.MultiDataCache.AccountsGroupManager.RemoveGroup(((AccountsGroup)(((LookupItem)(treeView.SelectedNode.Tag)).Value)).Name);
                BaseApplication.App.MultiDataCache.AccountsGroupManager.CallUpdateAccountsGroup(new List<string>(new string[] { ((AccountsGroup)(((LookupItem)(treeView.SelectedNode.Tag)).Value)).Name }),
                                              new List<string>());
                Populate();
            }

            else if (currentAccount != null)
            {
                if (GroupEditingMode)
                    GroupEditingMode = false;
                GroupViewingMode = false;

                BaseApplication.App.MultiDataCache.AccountsGroupManager.RemoveGroup(currentAccount.Name);
                BaseApplication.App.MultiDataCache.AccountsGroupManager.CallUpdateAccountsGroup(new List<string>(new string[] { currentAccount.Name }),
                                              new List<string>());
                currentAccount = null;
                Populate();
            }
        }
        /// <summary>
        /// Applies any pending edits first, so they are not lost. It then creates a group with a
        /// unique name, rebuilds, and selects the new group's node among the children of the first
        /// root node, where the account-group branch sits when present. It then opens the editor
        /// and reports the name as added with nothing removed.
        /// </summary>
        protected override void NewGroup()
        {
            if (GroupEditingMode)
                applyLink_LinkClicked(null, null);

            AccountsGroup ac = BaseApplication.App.MultiDataCache.AccountsGroupManager.AddGroupWithUniqueName();
            Populate();
            if (treeView.Nodes.Count > 0)
                for (int i = 0; i < treeView.Nodes[0].Nodes.Count; i++)
                {
                    if (((LookupItem)(treeView.Nodes[0].Nodes[i].Tag)).Value == ac)
                    {
                        treeView.Nodes[0].Nodes[i].Select();
                    }
                }

            editAccountsLink_Click(null, null);

            BaseApplication.App.MultiDataCache.AccountsGroupManager.CallUpdateAccountsGroup(new List<string>(),
                                              new List<string>(new string[] { ac.Name }));
        }

        /// <summary>
        /// Layout settings for the tree, the assign buttons and the child order of the description
        /// panel and tree.
        /// </summary>
        private void InitializeComponent()
        {
            descriptionPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.descriptionImage)).BeginInit();
            this.SuspendLayout();
            // 
            // treeView
            // 
            this.treeView.Size = new System.Drawing.Size(561, 134);
            // 
            // removeAssignAccountButton
            // 
            this.removeAssignAccountButton.FlatAppearance.BorderColor = System.Drawing.Color.Gray;
            // 
            // assignAccountButton
            // 
            this.assignAccountButton.FlatAppearance.BorderColor = System.Drawing.Color.Gray;
            // 
            // UserLookup
            // 
            this.Name = "UserLookup";
            this.Controls.SetChildIndex(this.descriptionPanel, 0);
            this.Controls.SetChildIndex(this.treeView, 0);
            this.descriptionPanel.ResumeLayout(false);
            this.descriptionPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.descriptionImage)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #region Overrides

        /// <summary>
        /// Applies the chosen allocation type to the open group and adjusts the factor column.
        /// Amount is editable from 0 to 100000000. Percentage is editable from 0 to 100.
        /// BalanceFactor is read-only, because CellFormatting shows each member's balance in that
        /// column.
        /// </summary>
        protected override void groupTypeCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (currentAccount == null)
                return;
            currentAccount.AllocationType = (AllocationType)(groupTypeCombo.SelectedIndex);
            switch (currentAccount.AllocationType)
            {

                case AllocationType.Amount:
                    for (int i = 0; i < groupsDataGridView.Rows.Count; i++)
                    {
                        groupsDataGridView[1, i].ReadOnly = false;
                        ((NumericUpDownCell)(groupsDataGridView[1, i])).Min = 0;
                        ((NumericUpDownCell)(groupsDataGridView[1, i])).Max = 100000000;
                    }
                    break;
                case AllocationType.BalanceFactor:
                    for (int i = 0; i < groupsDataGridView.Rows.Count; i++)
                    {
                        groupsDataGridView[1, i].ReadOnly = true;
                        ((NumericUpDownCell)(groupsDataGridView[1, i])).Min = 0;
                        ((NumericUpDownCell)(groupsDataGridView[1, i])).Max = 100000000;
                        
                    }
                    break;
                case AllocationType.Percentage:
                    for (int i = 0; i < groupsDataGridView.Rows.Count; i++)
                    {
                        groupsDataGridView[1, i].ReadOnly = false;
                        ((NumericUpDownCell)(groupsDataGridView[1, i])).Min = 0;
                        ((NumericUpDownCell)(groupsDataGridView[1, i])).Max = 100;

                    }
                    break;
            }
            groupsDataGridView.Refresh();
        }

        /// <summary>
        /// When the name box loses focus, the manager is told about the old and new names before
        /// the group is renamed, because the old name is only available beforehand. Only the
        /// matching child of the first root node is retitled; the rest of the tree keeps the old
        /// text until the next rebuild.
        /// </summary>
        protected override void groupNameTextBox_Leave(object sender, EventArgs e)
        {
            if (currentAccount == null)
                return;
            BaseApplication.App.MultiDataCache.AccountsGroupManager.CallUpdateAccountsGroup(new List<string>(new string[] { currentAccount.Name }),
                                                                                            new List<string>(new string[] { groupNameTextBox.Text }));
            currentAccount.Name = groupNameTextBox.Text;
            if (treeView.Nodes.Count > 0)
                for (int i = 0; i < treeView.Nodes[0].Nodes.Count; i++)
                {
                    if (((LookupItem)(treeView.Nodes[0].Nodes[i].Tag)).Value == currentAccount)
                    {
                        treeView.Nodes[0].Nodes[i].Text = currentAccount.Name;
                        break;
                    }
                }
        }

        /// <summary>
        /// Changes only how the factor column is displayed. Percentage values get a "%" suffix, so
        /// 25 shows as "25%". BalanceFactor rows show the member's current balance instead of the
        /// stored factor, and they keep the raw value when the login is unknown.
        /// </summary>
        protected override void groupsDataGridView_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            if (e.ColumnIndex == 1 && currentAccount != null)
            {
                if (currentAccount.AllocationType == AllocationType.Percentage)
                {
                    e.Value = e.Value + "%";
                }
                else if (currentAccount.AllocationType == AllocationType.BalanceFactor)
                {
                    User u = BaseApplication.App.MultiDataCache.getUserByLogin(groupsDataGridView.Rows[e.RowIndex].Cells[0].Value.ToString());
                    if (u != null)
                        e.Value = u.Account.formatPrice(u.Account.Balance);
                }
            }
        }

        /// <summary>
        /// Writes an edited factor to the open group at once, keyed by the row's account login.
        /// Failures, such as a non-double value or a missing cell value, are swallowed.
        /// </summary>
        protected override void groupsDataGridView_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                if (e.ColumnIndex == 1 && currentAccount != null)
                {
                    currentAccount.SetAmountFactor(groupsDataGridView.Rows[e.RowIndex].Cells[0].Value.ToString(), (double)(groupsDataGridView.Rows[e.RowIndex].Cells[1].Value));
                }
            }
            catch { ; }
        }

        /// <summary>
        /// Builds a bracketed "[name]" node for an account group, marked as a group, with the group
        /// as both Value and Tag. If the group's bare name is listed in selectGroups, the node is
        /// queued for checking.
        /// </summary>
        private Crownwood.DotNetMagic.Controls.Node CreateAccountGroup(AccountsGroup account)
        {
            Crownwood.DotNetMagic.Controls.Node node = new Crownwood.DotNetMagic.Controls.Node("[" + account.Name + "]");
            node.Tag = new LookupItem(true);
            ((LookupItem)(node.Tag)).Value = account;
            ((LookupItem)(node.Tag)).Tag = account;
            node.Image = userTypeImage;

            if (selectGroups != null && selectGroups.Contains(account.Name))
                NeedToSelectNodes.Add(node);

            return node;
        }

        #endregion

    }
}
