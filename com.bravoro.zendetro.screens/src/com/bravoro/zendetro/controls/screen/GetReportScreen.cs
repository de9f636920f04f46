/*
 * Shows a modeless Windows Forms dialog that collects report parameters and sends report requests
 * built from them. The public constructor binds to a MultiDataCache and fills the group, report
 * type, user and instrument lists from it, and it fills them again on each OnLoad event. When Get
 * Report is clicked, getReportButton_Click builds one parameter Hashtable per data cache, adds the
 * date range and shared fields, and disables the inputs. For each cache it then either starts an
 * asynchronous stream request, whose reply ShowReportCallback marshals to the UI thread, or builds
 * an internal report straight away. Both paths end in ShowReport, which enables the controls again
 * and builds a ReportPanel through the static CreateReportPanel and FillReportPanel helpers.
 * ReportScrShow is the entry point and can open a configured link instead of the dialog.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Xml;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.commons.connection;
using com.bravoro.zendetro.util;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.gui.element;
using com.bravoro.zendetro.controls.panels;
using System.Collections;
using System.Collections.Generic;

namespace com.bravoro.zendetro.controls.screen
{
    /// <summary>
    /// Dialog that collects report type, account or group scope, optional instrument filter and
    /// date range, then sends one report request per data cache found in the selection.
    /// </summary>
    public class GetReportScreen : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Label beginLabel;
        private System.Windows.Forms.Label endLabel;
        private System.Windows.Forms.DateTimePicker beginDatePicker;
        private System.Windows.Forms.DateTimePicker endDatePicker;
        private System.Windows.Forms.Label reportTypeLabel;
        private System.Windows.Forms.ComboBox reportTypeCombobox;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.RadioButton rangeRadioButton;
        private System.Windows.Forms.RadioButton dailyRadioButton;
        private System.Windows.Forms.RadioButton mounthTDRadionButton;
        private System.Windows.Forms.RadioButton yeraTDRadioButton;
        private System.Windows.Forms.RadioButton inceptionTDRadionButton;
        private System.Windows.Forms.Button getReportButton;
        private System.Windows.Forms.Button cancelButton;
        private GroupBox groupBox2;
        private RadioButton byGroupRadioButton;
        private RadioButton byAccountRadioButton;
        private CheckBox showSummaryGroupCheckBox;
        private CheckBox byInstrumentCheckbox;
        private ComboBox byGroupCombobox;
        private Label byAccountLabel;
        /// <summary>
        /// The selection text of both lookups is a comma-separated string; getReportButton_Click
        /// splits the users one and passes the symbols one through unchanged.
        /// </summary>
        private Lookup symbolsLookup;
        private Lookup usersLookup;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// Holds the source of users, groups, report types and instruments; the public constructor
        /// subscribes to its OnLoad event and Dispose detaches from it.
        /// </summary>
        private MultiDataCache multiDataCache;

        /// <summary>
        /// Its signature matches ShowReport (document first, table second), so ShowReportCallback
        /// can post ShowReport through BeginInvoke with this type.
        /// </summary>
        public delegate void ShowReportCallbackDelegate(XmlDocument xmlDoc, Hashtable pTable);

        /// <summary>
        /// default constructor is private
        /// </summary>
        private GetReportScreen()
        {
            // Must run first, because the handler calls and text assignments below all touch
            // controls created here.
            InitializeComponent();
            Icon = Resources.getIcon("resources.main.icons.report.ico");

            // The handler casts sender to RadioButton, so the real button is passed here; the
            // other handlers below ignore their arguments, so null is fine for them.
            rangeRadioButton_CheckedChanged(rangeRadioButton, null);
            byGroupRadioButton_CheckedChanged(null, null);
            byAccountRadioButton_CheckedChanged(null, null);
            byInstrumentCheckbox_CheckedChanged(null, null);

            // language support
            Text = Resources.getResource("getReportScr.title");
            reportTypeLabel.Text = Resources.getResource("getReportScr.reportType");
            groupBox2.Text = Resources.getResource("getReportScr.paramOfReport");
            byAccountRadioButton.Text = Resources.getResource("getReportScr.byUser");
            // The label that non-admins see in place of the radio buttons reuses the radio
            // button's translated text, so both read the same.
            byAccountLabel.Text = byAccountRadioButton.Text;
            byGroupRadioButton.Text = Resources.getResource("getReportScr.byGroup");
            showSummaryGroupCheckBox.Text = Resources.getResource("getReportScr.showSummary");
            byInstrumentCheckbox.Text = Resources.getResource("getReportScr.byInstruments");
            groupBox1.Text = Resources.getResource("getReportScr.dataCoverage");

            rangeRadioButton.Text = Resources.getResource("news.range");
            dailyRadioButton.Text = Resources.getResource("news.daily");
            mounthTDRadionButton.Text = Resources.getResource("news.monthToDate");
            yeraTDRadioButton.Text = Resources.getResource("news.yearToDate");
            inceptionTDRadionButton.Text = Resources.getResource("news.sinceInception");

            beginLabel.Text = Resources.getResource("news.from");
            endLabel.Text = Resources.getResource("news.till");
            getReportButton.Text = Resources.getResource("getReportScr.getReport");
            cancelButton.Text = Resources.getResource("Cancel");
        }

        /// <summary>
        /// Passes straight through to the users lookup's comma-separated selection text, which is
        /// also what getReportButton_Click reads back.
        /// </summary>
        public string SelectedUser
        {
            get
            {
                return usersLookup.SelectedItems;
            }
            set
            {
                usersLookup.SelectedItems = value;
            }
        }

        /// <summary>
        /// When a report URL is configured the browser handles it and no dialog is created;
        /// otherwise a new dialog is shown, preselecting the given report and accounts when a
        /// report is passed.
        /// </summary>
        public static void ReportScrShow(AllowedReport si, string users, MultiDataCache multiCache)
        {
            string reportURL = Const.getReportURL("", "");
            if( reportURL != null )
            {
                BrowserPanel.ProcessLink(reportURL);
                return;
            }

            // Each call that gets this far creates a new dialog and shows it without blocking, so
            // several can be open at once, each subscribed to the cache's OnLoad until it is
            // disposed.
            GetReportScreen grs = new GetReportScreen(multiCache);
            if( si != null )
            {
                // The report is set before the users, and the users are applied only together with
                // a report.
                grs.DefaultReport = si;
                grs.SelectedUser = users;
            }
            grs.Show();
        }

        public AllowedReport DefaultReport
        {
            get
            {
                // Returns null when the combo box has no selection, because casting a null item to
                // a class type succeeds.
                return (AllowedReport)reportTypeCombobox.SelectedItem;
            }
            // Matches by Id because the passed report may be a different instance from the ones in
            // the list; if nothing matches, the selection stays as it was.
            set
            {
                AllowedReport sel = null;
                foreach (AllowedReport item in reportTypeCombobox.Items)
                {
                    // The value being set must not be null, since its Id is read on each pass.
                    if (item.Id == value.Id)
                    {
                        sel = item;
                        break;
                    }
                }
                if (sel != null)
                {
                    reportTypeCombobox.SelectedItem = sel;
                }
            }
        }

        /// <summary>
        /// Chains to the private constructor so every control exists and has its text before the
        /// cache is touched below.
        /// </summary>
        public GetReportScreen(MultiDataCache multiCache)
            : this()
        {
            multiDataCache = multiCache;
            multiDataCache.OnLoad += new EventHandler(MultiDataCache_UsersRetrieved);
            // Called once directly so the lists are filled from whatever the cache already holds;
            // later loads refresh them through the OnLoad event.
            MultiDataCache_UsersRetrieved(null, null);
        }
        
        /// <summary>
        /// Non-admin users see only a fixed account label and lookup; group options are shown only
        /// to admins.
        /// </summary>
        private void MultiDataCache_UsersRetrieved(object sender, EventArgs e)
        {
            // The visibility set here depends only on the admin flag; SetGroupsUi, called next,
            // applies the same rule again and also hides the group controls when there are no
            // groups.
            bool userIsAdmin = multiDataCache.IsUserAdmin();

            byGroupCombobox.Visible = userIsAdmin;
            byGroupRadioButton.Visible = userIsAdmin;
            byAccountRadioButton.Visible = userIsAdmin;
            showSummaryGroupCheckBox.Visible = userIsAdmin;
            byAccountLabel.Visible = !userIsAdmin;

            // SetGroupsUi runs before the other fillers, so its group-count check is the one that
            // decides the final visibility.
            SetGroupsUi(multiDataCache);
            // Clearing and refilling the report types on every load puts the selection back on the
            // first report and switches the date mode back to Range.
            SetReportTypesListUi(multiDataCache);
            SetUsersListUI(multiDataCache);
            SetInstrumentsUi(multiDataCache);
        }

        private void SetUsersListUI(MultiDataCache multiDataCache)
        {
            // A null list leaves the lookup's items as they were.
            ArrayList users = multiDataCache.UsersList;
            if (users != null)
            {
                User activeUser = multiDataCache.ActiveUser;

                // add user's names
                string[] names = new String[users.Count];
                for (int i = 0; i < users.Count; i++)
                {
                    names[i] = users[i].ToString();
                }

                // add group's names
                string[] groupsNames = this.multiDataCache.AccountsGroupManager.GetGroupsName();
                // The brackets mark groups, so getReportButton_Click can tell them from logins; a
                // group named Desk appears as "[Desk]".
                for (int i = 0; i < groupsNames.Length; i++)
                {
                    groupsNames[i] = "[" + groupsNames[i] + "]";
                }

                // Groups come first and users after them; for example, 2 groups and 3 users give 5
                // items, with the groups at indices 0 and 1.
                string[] allItems = new String[names.Length + groupsNames.Length];
                groupsNames.CopyTo(allItems, 0);
                names.CopyTo(allItems, groupsNames.Length);

                // Replaces the lookup's items, passing the active user's text as the entry to
                // preselect, or null when there is no active user.
                usersLookup.AddItemsWithClear(allItems, true, activeUser != null ? activeUser.ToString() : null);
            }
        }

        private void SetInstrumentsUi(MultiDataCache multiCache)
        {
            // The sorted instrument names replace the symbol lookup's items, with no entry
            // preselected.
            String[] items = multiCache.getSortedInstrumNames();
            symbolsLookup.AddItemsWithClear(items, false, null);
        }

        private void SetReportTypesListUi(MultiDataCache multiDataCache)
        {
            // The table only decides whether any reports are available; the combo box is filled
            // from the AllowedReports list.
            Hashtable tTable = multiDataCache.GetAllowedReports();
            ArrayList sRes = multiDataCache.AllowedReports;
            reportTypeCombobox.Items.Clear();
            if (tTable != null)
            {
                foreach (AllowedReport sTable in sRes)
                {
                    reportTypeCombobox.Items.Add(sTable);
                }

                if (reportTypeCombobox.Items.Count > 0)
                {
                    reportTypeCombobox.SelectedIndex = 0;
                }
            }
            // Checking Range raises its CheckedChanged handler only when it was not already
            // checked, so the start date is reset only on a real change.
            rangeRadioButton.Checked = true;
        }

        /// <summary>
        /// Group controls are also hidden when no groups exist, even for admins; the first group is
        /// preselected.
        /// </summary>
        private void SetGroupsUi(MultiDataCache multiDataCache)
        {
            // The list must not be null, because its Count is read directly.
            List<UserGroupMessage> groups = multiDataCache.UserGroupList;
            byGroupCombobox.Items.Clear();
            for (int i = 0; i < groups.Count; i++)
            {
                byGroupCombobox.Items.Add(groups[i]);
            }

            bool userIsAdmin = false;
            // The admin check is skipped when there are no groups, which keeps every group control
            // hidden and the plain account label visible.
            if (byGroupCombobox.Items.Count > 0)
            {
                userIsAdmin = multiDataCache.IsUserAdmin();
                byGroupCombobox.SelectedIndex = 0;
            }
            else
                userIsAdmin = false;

            byGroupCombobox.Visible = userIsAdmin;
            byGroupRadioButton.Visible = userIsAdmin;
            byAccountRadioButton.Visible = userIsAdmin;
            showSummaryGroupCheckBox.Visible = userIsAdmin;
            byAccountLabel.Visible = !userIsAdmin;
        }

        protected override void Dispose( bool disposing )
        {
            if (multiDataCache != null)
            {
                // Unsubscribing matters because the cache can outlive the form; without it OnLoad
                // would keep calling into a disposed dialog.
                multiDataCache.OnLoad -= new EventHandler(MultiDataCache_UsersRetrieved);
            }

            // Designer components are released only on an explicit dispose; the event detach above
            // runs on both paths.
            if( disposing )
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.beginLabel = new System.Windows.Forms.Label();
            this.endLabel = new System.Windows.Forms.Label();
            this.beginDatePicker = new System.Windows.Forms.DateTimePicker();
            this.endDatePicker = new System.Windows.Forms.DateTimePicker();
            this.reportTypeLabel = new System.Windows.Forms.Label();
            this.reportTypeCombobox = new System.Windows.Forms.ComboBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.inceptionTDRadionButton = new System.Windows.Forms.RadioButton();
            this.yeraTDRadioButton = new System.Windows.Forms.RadioButton();
            this.mounthTDRadionButton = new System.Windows.Forms.RadioButton();
            this.dailyRadioButton = new System.Windows.Forms.RadioButton();
            this.rangeRadioButton = new System.Windows.Forms.RadioButton();
            this.getReportButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.symbolsLookup = new com.bravoro.zendetro.gui.element.Lookup();
            this.usersLookup = new com.bravoro.zendetro.gui.element.Lookup();
            this.byAccountLabel = new System.Windows.Forms.Label();
            this.showSummaryGroupCheckBox = new System.Windows.Forms.CheckBox();
            this.byInstrumentCheckbox = new System.Windows.Forms.CheckBox();
            this.byGroupCombobox = new System.Windows.Forms.ComboBox();
            this.byGroupRadioButton = new System.Windows.Forms.RadioButton();
            this.byAccountRadioButton = new System.Windows.Forms.RadioButton();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // beginLabel
            // 
            this.beginLabel.Location = new System.Drawing.Point(10, 96);
            this.beginLabel.Name = "beginLabel";
            this.beginLabel.Size = new System.Drawing.Size(106, 23);
            this.beginLabel.TabIndex = 5;
            this.beginLabel.Text = "From:";
            this.beginLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // endLabel
            // 
            this.endLabel.Location = new System.Drawing.Point(10, 122);
            this.endLabel.Name = "endLabel";
            this.endLabel.Size = new System.Drawing.Size(106, 23);
            this.endLabel.TabIndex = 6;
            this.endLabel.Text = "To:";
            this.endLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // beginDatePicker
            // 
            this.beginDatePicker.CustomFormat = "dd MMMM yyyy  /  HH:mm:ss";
            this.beginDatePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.beginDatePicker.Location = new System.Drawing.Point(122, 96);
            this.beginDatePicker.Name = "beginDatePicker";
            this.beginDatePicker.Size = new System.Drawing.Size(185, 20);
            this.beginDatePicker.TabIndex = 7;
            // 
            // endDatePicker
            // 
            this.endDatePicker.CustomFormat = "dd MMMM yyyy  /  HH:mm:ss";
            this.endDatePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.endDatePicker.Location = new System.Drawing.Point(122, 123);
            this.endDatePicker.Name = "endDatePicker";
            this.endDatePicker.Size = new System.Drawing.Size(185, 20);
            this.endDatePicker.TabIndex = 8;
            // 
            // reportTypeLabel
            // 
            this.reportTypeLabel.Location = new System.Drawing.Point(8, 6);
            this.reportTypeLabel.Name = "reportTypeLabel";
            this.reportTypeLabel.Size = new System.Drawing.Size(90, 23);
            this.reportTypeLabel.TabIndex = 9;
            this.reportTypeLabel.Text = "Report type";
            this.reportTypeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // reportTypeCombobox
            // 
            this.reportTypeCombobox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.reportTypeCombobox.Location = new System.Drawing.Point(102, 8);
            this.reportTypeCombobox.Name = "reportTypeCombobox";
            this.reportTypeCombobox.Size = new System.Drawing.Size(221, 21);
            this.reportTypeCombobox.TabIndex = 10;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.inceptionTDRadionButton);
            this.groupBox1.Controls.Add(this.yeraTDRadioButton);
            this.groupBox1.Controls.Add(this.mounthTDRadionButton);
            this.groupBox1.Controls.Add(this.dailyRadioButton);
            this.groupBox1.Controls.Add(this.rangeRadioButton);
            this.groupBox1.Controls.Add(this.beginLabel);
            this.groupBox1.Controls.Add(this.endLabel);
            this.groupBox1.Controls.Add(this.beginDatePicker);
            this.groupBox1.Controls.Add(this.endDatePicker);
            this.groupBox1.Location = new System.Drawing.Point(8, 151);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(315, 154);
            this.groupBox1.TabIndex = 11;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Date Coverage";
            // 
            // inceptionTDRadionButton
            // 
            this.inceptionTDRadionButton.Location = new System.Drawing.Point(164, 64);
            this.inceptionTDRadionButton.Name = "inceptionTDRadionButton";
            this.inceptionTDRadionButton.Size = new System.Drawing.Size(143, 24);
            this.inceptionTDRadionButton.TabIndex = 4;
            this.inceptionTDRadionButton.Text = "Inception-to-date";
            this.inceptionTDRadionButton.CheckedChanged += new System.EventHandler(this.inceptionTDRadionButton_CheckedChanged);
            // 
            // yeraTDRadioButton
            // 
            this.yeraTDRadioButton.Location = new System.Drawing.Point(164, 40);
            this.yeraTDRadioButton.Name = "yeraTDRadioButton";
            this.yeraTDRadioButton.Size = new System.Drawing.Size(143, 24);
            this.yeraTDRadioButton.TabIndex = 3;
            this.yeraTDRadioButton.Text = "Years-to-date";
            this.yeraTDRadioButton.CheckedChanged += new System.EventHandler(this.yeraTDRadioButton_CheckedChanged);
            // 
            // mounthTDRadionButton
            // 
            this.mounthTDRadionButton.Location = new System.Drawing.Point(164, 16);
            this.mounthTDRadionButton.Name = "mounthTDRadionButton";
            this.mounthTDRadionButton.Size = new System.Drawing.Size(143, 24);
            this.mounthTDRadionButton.TabIndex = 2;
            this.mounthTDRadionButton.Text = "Month-to-date";
            this.mounthTDRadionButton.CheckedChanged += new System.EventHandler(this.mounthTDRadionButton_CheckedChanged);
            // 
            // dailyRadioButton
            // 
            this.dailyRadioButton.Location = new System.Drawing.Point(10, 40);
            this.dailyRadioButton.Name = "dailyRadioButton";
            this.dailyRadioButton.Size = new System.Drawing.Size(152, 24);
            this.dailyRadioButton.TabIndex = 1;
            this.dailyRadioButton.Text = "Daily";
            this.dailyRadioButton.CheckedChanged += new System.EventHandler(this.dailyRadioButton_CheckedChanged);
            // 
            // rangeRadioButton
            // 
            this.rangeRadioButton.Checked = true;
            this.rangeRadioButton.Location = new System.Drawing.Point(10, 16);
            this.rangeRadioButton.Name = "rangeRadioButton";
            this.rangeRadioButton.Size = new System.Drawing.Size(152, 24);
            this.rangeRadioButton.TabIndex = 0;
            this.rangeRadioButton.TabStop = true;
            this.rangeRadioButton.Text = "Range";
            this.rangeRadioButton.CheckedChanged += new System.EventHandler(this.rangeRadioButton_CheckedChanged);
            // 
            // getReportButton
            // 
            this.getReportButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.getReportButton.Location = new System.Drawing.Point(81, 319);
            this.getReportButton.Name = "getReportButton";
            this.getReportButton.Size = new System.Drawing.Size(118, 27);
            this.getReportButton.TabIndex = 12;
            this.getReportButton.Text = "Get Report";
            this.getReportButton.Click += new System.EventHandler(this.getReportButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.cancelButton.Location = new System.Drawing.Point(205, 319);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(118, 27);
            this.cancelButton.TabIndex = 13;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.symbolsLookup);
            this.groupBox2.Controls.Add(this.usersLookup);
            this.groupBox2.Controls.Add(this.byAccountLabel);
            this.groupBox2.Controls.Add(this.showSummaryGroupCheckBox);
            this.groupBox2.Controls.Add(this.byInstrumentCheckbox);
            this.groupBox2.Controls.Add(this.byGroupCombobox);
            this.groupBox2.Controls.Add(this.byGroupRadioButton);
            this.groupBox2.Controls.Add(this.byAccountRadioButton);
            this.groupBox2.Location = new System.Drawing.Point(8, 32);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(315, 117);
            this.groupBox2.TabIndex = 14;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "groupBox2";
            // 
            // symbolsLookup
            // 
            this.symbolsLookup.AddAll = false;
            this.symbolsLookup.AllowAddNew = false;
            this.symbolsLookup.BackColor = System.Drawing.Color.Transparent;
            this.symbolsLookup.Location = new System.Drawing.Point(122, 88);
            this.symbolsLookup.LookupButtonVisible = true;
            this.symbolsLookup.LookupStyle = com.bravoro.zendetro.gui.element.LookupStyle.Symbols;
            this.symbolsLookup.MinimumSize = new System.Drawing.Size(47, 23);
            this.symbolsLookup.Name = "symbolsLookup";
            this.symbolsLookup.Padding = new System.Windows.Forms.Padding(1, 1, 3, 1);
            this.symbolsLookup.SelectedItems = "";
            this.symbolsLookup.Size = new System.Drawing.Size(187, 23);
            this.symbolsLookup.TabIndex = 14;
            // 
            // usersLookup
            // 
            this.usersLookup.AddAll = true;
            this.usersLookup.AllowAddNew = false;
            this.usersLookup.BackColor = System.Drawing.Color.Transparent;
            this.usersLookup.Location = new System.Drawing.Point(93, 15);
            this.usersLookup.LookupButtonVisible = true;
            this.usersLookup.LookupStyle = com.bravoro.zendetro.gui.element.LookupStyle.Users;
            this.usersLookup.MinimumSize = new System.Drawing.Size(47, 23);
            this.usersLookup.Name = "usersLookup";
            this.usersLookup.Padding = new System.Windows.Forms.Padding(1, 1, 3, 1);
            this.usersLookup.SelectedItems = "";
            this.usersLookup.Size = new System.Drawing.Size(216, 23);
            this.usersLookup.TabIndex = 13;
            // 
            // byAccountLabel
            // 
            this.byAccountLabel.Location = new System.Drawing.Point(24, 15);
            this.byAccountLabel.Name = "byAccountLabel";
            this.byAccountLabel.Size = new System.Drawing.Size(66, 23);
            this.byAccountLabel.TabIndex = 12;
            this.byAccountLabel.Text = "by account";
            this.byAccountLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.byAccountLabel.Visible = false;
            // 
            // showSummaryGroupCheckBox
            // 
            this.showSummaryGroupCheckBox.Checked = true;
            this.showSummaryGroupCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.showSummaryGroupCheckBox.Location = new System.Drawing.Point(22, 66);
            this.showSummaryGroupCheckBox.Name = "showSummaryGroupCheckBox";
            this.showSummaryGroupCheckBox.Size = new System.Drawing.Size(266, 22);
            this.showSummaryGroupCheckBox.TabIndex = 9;
            this.showSummaryGroupCheckBox.Text = "show summary";
            this.showSummaryGroupCheckBox.UseVisualStyleBackColor = true;
            // 
            // byInstrumentCheckbox
            // 
            this.byInstrumentCheckbox.Location = new System.Drawing.Point(10, 91);
            this.byInstrumentCheckbox.Name = "byInstrumentCheckbox";
            this.byInstrumentCheckbox.Size = new System.Drawing.Size(142, 18);
            this.byInstrumentCheckbox.TabIndex = 8;
            this.byInstrumentCheckbox.Text = "by instrument";
            this.byInstrumentCheckbox.UseVisualStyleBackColor = true;
            this.byInstrumentCheckbox.CheckedChanged += new System.EventHandler(this.byInstrumentCheckbox_CheckedChanged);
            // 
            // byGroupCombobox
            // 
            this.byGroupCombobox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.byGroupCombobox.Location = new System.Drawing.Point(94, 43);
            this.byGroupCombobox.Name = "byGroupCombobox";
            this.byGroupCombobox.Size = new System.Drawing.Size(192, 21);
            this.byGroupCombobox.TabIndex = 7;
            // 
            // byGroupRadioButton
            // 
            this.byGroupRadioButton.AutoSize = true;
            this.byGroupRadioButton.Location = new System.Drawing.Point(10, 44);
            this.byGroupRadioButton.Name = "byGroupRadioButton";
            this.byGroupRadioButton.Size = new System.Drawing.Size(66, 17);
            this.byGroupRadioButton.TabIndex = 6;
            this.byGroupRadioButton.Text = "by group";
            this.byGroupRadioButton.UseVisualStyleBackColor = true;
            this.byGroupRadioButton.CheckedChanged += new System.EventHandler(this.byGroupRadioButton_CheckedChanged);
            // 
            // byAccountRadioButton
            // 
            this.byAccountRadioButton.AutoSize = true;
            this.byAccountRadioButton.Checked = true;
            this.byAccountRadioButton.Location = new System.Drawing.Point(10, 19);
            this.byAccountRadioButton.Name = "byAccountRadioButton";
            this.byAccountRadioButton.Size = new System.Drawing.Size(78, 17);
            this.byAccountRadioButton.TabIndex = 5;
            this.byAccountRadioButton.TabStop = true;
            this.byAccountRadioButton.Text = "by account";
            this.byAccountRadioButton.UseVisualStyleBackColor = true;
            this.byAccountRadioButton.CheckedChanged += new System.EventHandler(this.byAccountRadioButton_CheckedChanged);
            // 
            // GetReportScreen
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(336, 354);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.getReportButton);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.reportTypeCombobox);
            this.Controls.Add(this.reportTypeLabel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "GetReportScreen";
            this.Text = "Report Manager";
            this.groupBox1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Pads values 0 to 9 with a leading zero; negative numbers are not padded.
        /// </summary>
        private string GetTwoDigits(int i)
        {
            return (i >= 10 ? i.ToString() : "0" + i.ToString());
        }

        /// <summary>
        /// Builds one parameter table per data cache, keyed by that cache, so accounts spread over
        /// several connections produce one request each. Any exception is shown to the user and
        /// the controls are enabled again.
        /// </summary>
        private void getReportButton_Click(object sender, EventArgs e)
        {
            try
            {
                AllowedReport rep = (AllowedReport)reportTypeCombobox.SelectedItem;

                // Maps each data cache object to the Hashtable of request parameters for that
                // cache; each key later becomes exactly one request.
                Hashtable map = new Hashtable();

                if (byAccountRadioButton.Checked)
                {
                    // Filter By User (specify User id. -1 for all users).
                    // name of the user is also supplied for displaying below the table's caption.
                    string users = usersLookup.SelectedItems;
                    if (users != null)
                    {
                        // Trimming and lower-casing serve only the "all" check below; the split in
                        // the else branch reads the untouched lookup text again.
                        users = users.Trim().ToLower();
                    }

                    // An empty selection or "all" becomes userid -1, meaning every user.
                    if (users == "all" || users == "")
                    {
                        Hashtable collum = new Hashtable();
                        // In this branch userid is the integer -1, whereas the per-account branch
                        // stores a string of pins, and the only key is the selected report's own
                        // cache.
                        collum["userid"] = -1;
                        collum["user"] = "All users";
                        map[rep.DataCache] = collum;
                    }
                    else
                    {
                        // Each piece is either a bracketed group entry or a login, in the order
                        // the lookup shows them.
                        string[] account = usersLookup.SelectedItems.Split(new char[] { ',' });

                        // The group names are read once, before the loop, and every entry is
                        // checked against this copy.
                        List<string> allGroupNames = new List<string>(multiDataCache.AccountsGroupManager.GetGroupsName());

                        foreach (string curUser in account)
                        {
                            // A failure on one entry skips only that entry; the rest of the
                            // selection is still processed.
                            try
                            {
                                // need to get users from the specified group
                                List<string> users1 = new List<string>();

                                // Group entries are shown as "[name]" in the lookup, so the
                                // brackets are stripped before matching against group names and
                                // expanding them to their accounts.
                                if (allGroupNames.Contains(curUser.TrimStart('[').TrimEnd(']')))
                                {
                                    users1.AddRange(multiDataCache.AccountsGroupManager.GetAccountsFromGroup(curUser.TrimStart('[').TrimEnd(']')));
                                }
                                else
                                {
                                    // A plain entry is treated as one login; its surrounding
                                    // spaces, left over from the comma split, are trimmed.
                                    users1.Add(curUser.Trim());
                                }

                                foreach (string account1 in users1)
                                {
                                    // Logins that the cache does not know return null and are
                                    // skipped without any message.
                                    User user = multiDataCache.getUserByLogin(account1.Trim());
                                    if (user != null)
                                    {
                                        // Pins from the same cache are appended to one entry, e.g.
                                        // pins 12 and 34 give "12;34;" before the trailing
                                        // separator is removed below.
                                        Hashtable collum = (Hashtable)map[user.DataCache];
                                        if (collum == null)
                                        {
                                            collum = new Hashtable();
                                            map[user.DataCache] = collum;
                                        }

                                        // Reading the id back means that a login listed both
                                        // directly and through a group adds its pin twice.
                                        string id = (string)collum["userid"];
                                        if (id == null)
                                        {
                                            id = "";
                                        }

                                        id = id + user.Pin + ";";
                                        collum["userid"] = id;
                                        // The whole lookup text is stored as the display name, not
                                        // just this account's login.
                                        collum["user"] = usersLookup.SelectedItems;
                                    }
                                }
                            }
                            catch (Exception)
                            {
                            }
                        }

                        // remove ";" from the ids
                        foreach (Hashtable collum in map.Values)
                        {
                            string id = (string)collum["userid"];
                            // Guarded because an entry can exist with an empty id string.
                            if (id.Length > 0)
                            {
                                // Drops only the last character, for example "12;34;" becomes
                                // "12;34".
                                id = id.Remove(id.Length - 1, 1);
                            }
                            collum["userid"] = id;
                        }
                    }
                }
                else if (byGroupRadioButton.Checked)
                {
                    // When no group is selected the map stays empty, so no request is sent.
                    UserGroupMessage ugm = (UserGroupMessage)byGroupCombobox.SelectedItem;
                    if (ugm != null)
                    {
                        Hashtable collum = new Hashtable();
                        map[ugm.DataCache] = collum;
                        collum["userGroupId"] = ugm.GroupId;
                        // The summary flag is sent as the string "1" or "0", not as a boolean.
                        collum["showSummary"] = (showSummaryGroupCheckBox.Checked ? "1" : "0");
                    }
                }

                int reportType = 0;
                string report = "";
                if (rep != null)
                {
                    reportType = rep.Id;
                    // The report's display text is stored for the panel caption built in
                    // FillReportPanel.
                    report = reportTypeCombobox.SelectedItem.ToString();
                }

                // change date format. we do not need milliseconds in output
                string begin = "-1";
                string end;

                // Inception-to-date sends "-1" instead of a start date.
                if (inceptionTDRadionButton.Checked)
                {
                    begin = "-1";
                }
                else
                {
                    DateTime startDateTime = beginDatePicker.Value;
                    // Date is formatted as dd.MM.yyyy HH:mm:ss without milliseconds, e.g. 5 March
                    // 2024 09:07:03 gives "05.03.2024 09:07:03".
                    begin = GetTwoDigits(startDateTime.Day) + "." +
                        GetTwoDigits(startDateTime.Month) + "." +
                        startDateTime.Year + " " +
                        GetTwoDigits(startDateTime.Hour) + ":" +
                        GetTwoDigits(startDateTime.Minute) + ":" +
                        GetTwoDigits(startDateTime.Second);
                }

                // The end date is always read from the picker, including in inception mode, where
                // only the start is replaced by "-1".
                DateTime endDateTime = endDatePicker.Value;
                end = GetTwoDigits(endDateTime.Day) + "." +
                    GetTwoDigits(endDateTime.Month) + "." +
                    endDateTime.Year + " " +
                    GetTwoDigits(endDateTime.Hour) + ":" +
                    GetTwoDigits(endDateTime.Minute) + ":" +
                    GetTwoDigits(endDateTime.Second);

                // Every entry gets the same report, dates and display settings; only the account
                // or group keys set above differ between caches.
                foreach (DictionaryEntry de in map)
                {
                    BaseDataCache dataCache = (BaseDataCache)de.Key;

                    Hashtable collum = (Hashtable)de.Value;

                    collum["reporttype"] = reportType;
                    collum["report"] = report;
                    collum["begin"] = begin;
                    collum["end"] = end;
                    // Holds the time the request was built, using the key name exactly as spelled.
                    collum["crated"] = DateTime.Now;
                    collum["timeout"] = 600000;
                    collum["pt2Format"] = true;
                    collum["dataCache"] = dataCache;
                    collum["showLots"] = BaseApplication.App.Settings.ShowLots;

                    // The instrument filter is added only when its checkbox is ticked, and the
                    // lookup text is passed unchanged, commas included.
                    if (byInstrumentCheckbox.Checked && symbolsLookup.SelectedItems != null)
                    {
                        collum["symbol"] = symbolsLookup.SelectedItems;
                    }
                }

                // Controls stay disabled until ShowReport runs; if the map is empty or a request
                // never calls back they are not re-enabled.
                setActive(false);

                foreach (DictionaryEntry de in map)
                {
                    Hashtable collum = (Hashtable)de.Value;
                    BaseDataCache dataCache = (BaseDataCache)de.Key;

                    // External reports are fetched asynchronously from the order stream and arrive
                    // through ShowReportCallback; internal reports are built by the cache and
                    // shown immediately.
                    if (rep.ExternalType)
                    {
                        // external
                        ReportSreamCallback recl = new ReportSreamCallback(ShowReportCallback);
                        // The callback is also stored in the table, so it travels with the request
                        // parameters.
                        collum["reportCallback"] = recl;
                        // The call only starts the request; the reply reaches ShowReportCallback
                        // later, possibly on another thread.
                        dataCache.OrderExecutor.OrderStream.BeginGetReport(collum, recl);
                    }
                    else
                    {
                        // internal
                        ShowReport(dataCache.GetInternalReport(collum), collum);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception re-enables the inputs, so the dialog does not stay locked after a
                // failed request.
                setActive(true);
                MessageBox.Show(ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void setActive(bool active)
        {
            // Toggles the request inputs together, so a second request cannot be started from them
            // while one is pending.
            groupBox1.Enabled = active;
            usersLookup.Enabled = active;
            reportTypeLabel.Enabled = active;
            reportTypeCombobox.Enabled = active;
            getReportButton.Enabled = active;
            cancelButton.Enabled = active;
            byInstrumentCheckbox.Enabled = active;
            byGroupRadioButton.Enabled = active;
            showSummaryGroupCheckBox.Enabled = active;
            byGroupCombobox.Enabled = active;
            symbolsLookup.Enabled = active;
        }

        /// <summary>
        /// The stream callback may arrive on a worker thread, so the panel is created through
        /// BeginInvoke on the UI thread. Argument order is swapped to match ShowReport.
        /// </summary>
        private void ShowReportCallback(Hashtable pTable, XmlDocument xmlDoc)
        {
            if (InvokeRequired)
            {
                ShowReportCallbackDelegate d = new ShowReportCallbackDelegate(ShowReport);
                // BeginInvoke posts the call and returns without waiting, so the stream's thread
                // is not held while the panel is built.
                BeginInvoke(d, new object[] { xmlDoc, pTable });
            }
            else
            {
                ShowReport(xmlDoc, pTable);
            }
        }

        /// <summary>
        /// A null document shows a "no data" message instead of filling the panel; otherwise only
        /// the first "report" element is loaded.
        /// </summary>
        internal static void FillReportPanel(ReportPanel panel, XmlDocument xmlDoc, Hashtable pTable)
        {
            if (xmlDoc != null)
            {
                // Holds the lookup text or "All users" for account reports; group requests never
                // set this key, so it is null here.
                string login = (string)pTable["user"];

                string reportName = (string)pTable["report"];
                BaseDataCache dataCache = (BaseDataCache)pTable["dataCache"];

                // Caption reads "<report> for <user>(<vendor>)"; for group reports "user" is never
                // set, so that part is empty.
                panel.VisName = String.Format("{0} " + Resources.getResource("for") + " {1}({2})", reportName, login, dataCache.VendorName);

                // Only the first matching element is used; any further "report" elements are
                // ignored.
                XmlNodeList list = xmlDoc.GetElementsByTagName("report");
                if (list != null && list.Count > 0)
                {
                    panel.SetXmlReport(list[0]);
                }

                // The default layout is loaded even when no "report" element was found.
                panel.loadDefLayout();
            }
            else
            {
                // no data in the report
                MessageBox.Show(Resources.getResource("No data available."),
                    Resources.getResource("Information"),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Hand);
            }
        }

        internal static ReportPanel CreateReportPanel(XmlDocument xmlDoc, Hashtable pTable)
        {
            // The panel is built from the parameter table before it is filled; ShowReport does not
            // use the returned panel.
            ReportPanel pt2Panel = new ReportPanel(pTable);
            FillReportPanel(pt2Panel, xmlDoc, pTable);
            return pt2Panel;
        }

        /// <summary>
        /// Re-enables the controls for each returned report, so with several caches they come back
        /// after the first reply.
        /// </summary>
        private void ShowReport(XmlDocument xmlDoc, Hashtable pTable)
        {
            // The inputs are enabled before the panel is built, so they stay enabled even if
            // building the panel throws.
            setActive(true);
            CreateReportPanel(xmlDoc, pTable);
        }

        private void rangeRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            // Range is the only mode that lets the user edit the start date; it resets the start
            // to today at midnight and leaves the end as it is.
            RadioButton rb = (RadioButton)sender;
            // CheckedChanged also fires when the button is unchecked, so the guard keeps an
            // unchecked button from resetting the dates.
            if (rb.Checked)
            {
                beginLabel.Enabled = true;
                beginDatePicker.Enabled = true;

                DateTime now = DateTime.Now;
                // Setting the current time first keeps the picker's value valid before the time of
                // day is cut to midnight.
                beginDatePicker.Value = now;
                beginDatePicker.Value = new DateTime(now.Year, now.Month, now.Day, 0, 0, 0, 0);
            }
        }

        private void dailyRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            // The guard matters because unchecking the previous mode raises its own handler as
            // well; only the newly checked mode applies its dates.
            RadioButton rb = (RadioButton)sender;
            if (rb.Checked)
            {
                beginLabel.Enabled = false;
                beginDatePicker.Enabled = false;

                DateTime now = DateTime.Now;
                // Daily covers midnight today up to now.
                beginDatePicker.Value = new DateTime(now.Year, now.Month, now.Day, 0, 0, 0, 0);
                // The end is moved to the current moment, whereas Range leaves the end as the user
                // set it.
                endDatePicker.Value = now;
            }
        }

        private void mounthTDRadionButton_CheckedChanged(object sender, EventArgs e)
        {
            RadioButton rb = (RadioButton)sender;
            if (rb.Checked)
            {
                beginLabel.Enabled = false;
                beginDatePicker.Enabled = false;

                DateTime now = DateTime.Now;
                // Month-to-date starts at 00:00 on the first day of the current month.
                beginDatePicker.Value = new DateTime(now.Year, now.Month, 1, 0, 0, 0, 0);
                endDatePicker.Value = now;
            }
        }

        private void yeraTDRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            RadioButton rb = (RadioButton)sender;
            if (rb.Checked)
            {
                beginLabel.Enabled = false;
                beginDatePicker.Enabled = false;

                DateTime now = DateTime.Now;
                // The end is set before the start here; both are computed from the same captured
                // time, so the order does not change the result.
                endDatePicker.Value = now;
                // Year-to-date starts at 00:00 on 1 January of the current year.
                beginDatePicker.Value = new DateTime(now.Year, 1, 1, 0, 0, 0, 0);
            }
        }

        private void inceptionTDRadionButton_CheckedChanged(object sender, EventArgs e)
        {
            RadioButton rb = (RadioButton)sender;
            if (rb.Checked)
            {
                beginLabel.Enabled = false;
                beginDatePicker.Enabled = false;

                DateTime now = DateTime.Now;
                // The end date stays editable and is sent with the request, while the start is not
                // sent.
                endDatePicker.Value = now;
                // The picker's minimum date stands for "since inception" in the UI; the request
                // itself sends "-1".
                beginDatePicker.Value = beginDatePicker.MinDate;
            }
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            // Closing a dialog that was opened with Show disposes it, which runs Dispose and
            // detaches the cache event.
            this.DialogResult = DialogResult.Cancel;
            Close();
        }

        private void byInstrumentCheckbox_CheckedChanged(object sender, EventArgs e)
        {
            // The constructor calls this once, so the symbol lookup starts disabled because the
            // checkbox starts unticked in the designer.
            symbolsLookup.Enabled = byInstrumentCheckbox.Checked;
        }

        /// <summary>
        /// Both radio handlers apply the same rule, so whichever fires leaves the account and group
        /// controls matching the checked option.
        /// </summary>
        private void byAccountRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            usersLookup.Enabled = byAccountRadioButton.Checked;
            byGroupCombobox.Enabled = byGroupRadioButton.Checked;
            showSummaryGroupCheckBox.Enabled = byGroupRadioButton.Checked;
        }

        private void byGroupRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            usersLookup.Enabled = byAccountRadioButton.Checked;
            byGroupCombobox.Enabled = byGroupRadioButton.Checked;
            showSummaryGroupCheckBox.Enabled = byGroupRadioButton.Checked;
        }
    }


}
