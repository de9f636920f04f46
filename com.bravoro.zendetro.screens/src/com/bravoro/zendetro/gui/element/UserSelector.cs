/*
 * Shows a label and a Lookup whose items come from a MultiDataCache: account group names in square
 * brackets first, then the users. The constructor that takes a cache subscribes to group updates,
 * which add or remove bracketed names in the combo, and Dispose removes that subscription.
 * PopulateUsers must be called to fill the list. With the parameterless constructor the cache
 * stays null, so PopulateUsers does nothing. Any selection change in the lookup is raised as
 * UserChanged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.util;


namespace com.bravoro.zendetro.gui.element {
    public class UserSelector : UserControl {
        private MultiDataCache multiCache;

        #region Event
        public event EventHandler UserChanged;
        #endregion
        #region Constructor
        public UserSelector() {
            InitializeComponent();
        }
        public UserSelector(MultiDataCache multiCache)
            : this() {
            this.multiCache = multiCache;
            this.multiCache.AccountsGroupManager.UpdateAccountGroups += new UpdateAccountGroupsHandler(accountsGroupManagerUpdateAccountGroups);
            ////set text for label
            userLabel.Text = Resources.getResource("orderentry.accountsymbol.account");
        }
        #endregion
        #region Methods
        /// <summary>
        /// Each added group is inserted at index 0 and skipped if its bracketed name is already
        /// present, so adding [A, B] puts "[B]" above "[A]" without duplicates. Removal matches the
        /// same bracketed string.
        /// </summary>
        void accountsGroupManagerUpdateAccountGroups(List<string> removeGroup, List<string> addGroup) {
            for (int i = 0; i < addGroup.Count; i++) {
                if (!usersLookup.Combo.Items.Contains("[" + addGroup[i] + "]")) {
                    usersLookup.Combo.Items.Insert(0, "[" + addGroup[i] + "]");
                }
            }
            for (int i = 0; i < removeGroup.Count; i++) {
                usersLookup.Combo.Items.Remove("[" + removeGroup[i] + "]");
            }
        }
        /// <summary>
        /// Groups fill the front of the combined array and users follow. With 2 groups and 3 users
        /// the array has length 5: groups at 0–1, users at 2–4. The logged-in user's text is passed
        /// last, or null if DCache is null or no user matches.
        /// </summary>
        public virtual void PopulateUsers() {
            if (this.multiCache != null) {
                User myUser = null;
                if (this.multiCache.DCache != null)
                    myUser = this.multiCache.DCache.getUserByLogin(this.multiCache.DCache.Login);

                ArrayList usersList = this.multiCache.UsersList;
                String[] users = new String[usersList.Count];
                for (int i = 0; i < usersList.Count; i++) {
                    users[i] = usersList[i].ToString();
                }

                String[] groups = this.multiCache.AccountsGroupManager.GetGroupsName();
                for (int i = 0; i < groups.Length; i++) {
                    groups[i] = "[" + groups[i] + "]";
                }

                String[] agrIdent = new String[users.Length + groups.Length];
                groups.CopyTo(agrIdent, 0);
                users.CopyTo(agrIdent, groups.Length);
                usersLookup.AddItemsWithClear(agrIdent, true, (myUser != null ? myUser.ToString() : null));
            }
        }


        /// <summary>
        /// The selected string is ignored; listeners read SelectedUser instead.
        /// </summary>
        void usersLookup_SelectedItemsChange(string selected) {
            OnUserChanged();
        }


        protected virtual void OnUserChanged() {
            if (UserChanged != null) {
                UserChanged(this, EventArgs.Empty);
            }
        }
        #endregion

        #region Prop
        public string SelectedUser {
            get { return usersLookup.SelectedItems; }
            set { usersLookup.SelectedItems = value; }
        }
        #endregion
        #region Components
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            // A new delegate for the same method and instance matches the one added in the
            // constructor, so this unsubscribes it.
            if (this.multiCache != null)
                this.multiCache.AccountsGroupManager.UpdateAccountGroups -= new UpdateAccountGroupsHandler(accountsGroupManagerUpdateAccountGroups);
            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label userLabel;
        public Lookup usersLookup;
        public Lookup UsersLookup {
            get {
                return usersLookup;
            }
        }

        private void InitializeComponent() {
            this.userLabel = new System.Windows.Forms.Label();
            this.usersLookup = new Lookup();
            this.SuspendLayout();
            this.userLabel.AutoSize = true;
            this.userLabel.Location = new System.Drawing.Point(10, 5);
            this.userLabel.Name = "userLabel";
            this.userLabel.Size = new System.Drawing.Size(32, 13);
            this.userLabel.TabIndex = 0;
            this.userLabel.Text = "Account:";
            this.usersLookup.AddAll = true;
            this.usersLookup.Location = new System.Drawing.Point(71, 0);
            this.usersLookup.LookupStyle = LookupStyle.Users;
            this.usersLookup.MinimumSize = new System.Drawing.Size(47, 23);
            this.usersLookup.Name = "usersLookup";
            this.usersLookup.Padding = new System.Windows.Forms.Padding(1);
            this.usersLookup.SelectedItems = "";
            this.usersLookup.Size = new System.Drawing.Size(194, 23);
            this.usersLookup.TabIndex = 4;
            this.usersLookup.SelectedItemsChange += new com.bravoro.zendetro.util.StringHandler(this.usersLookup_SelectedItemsChange);
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.usersLookup);
            this.Controls.Add(this.userLabel);
            this.Name = "UserSelector";
            this.Size = new System.Drawing.Size(324, 24);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
