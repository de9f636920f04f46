/*
 * Dialog for editing the account groups held by an AccountsGroupManager. A tree on the left shows
 * each group as a root node with a Settings child and one child per assigned account, and a table
 * on the right lists every user from the application's data cache. The constructor opens a manager
 * transaction. Every edit is applied to the manager and its group objects at once and then copied
 * onto tree nodes by hand: adding, renaming or removing groups, assigning accounts by button or
 * drag, and changing amount factors inline or through the property screen. Each node's Tag holds
 * an AccountRow whose Kind decides which commands apply and how the node is drawn. OK commits the
 * transaction, and Cancel or any other close rolls it back.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.gui.element;
using com.bravoro.zendetro.util;
using com.bravoro.zendetro.controls.table.setupscreen;

using Resources = com.bravoro.zendetro.util.Resources;

namespace com.bravoro.zendetro.controls.screen
{
    /// <summary>
    /// Implements ICaller so that PropertySetupScreen can read the Properties list for the selected
    /// group and hand the edited values back through callBack.
    /// </summary>
    public class AccountGroups : Form, ICaller
    {
        private System.ComponentModel.IContainer components;
        private Button removeAssignAccountButton;
        private Button assignAccountButton;
        private Label availableAccounts;
        private Label label2;
        private GroupBox groupBox1;
        private TreeView groupsListBox;
        private Label accountsGroupLabel;
        private Button removeGroupButton;
        private Button addGroupButton;
        private Button button1;
        private Button button2;
        private Label label5;
        private ToolTip toolTip1;
        /// <summary>
        /// Set once in the constructor. Groups are added, removed and renamed through it, and its
        /// transaction is started in the constructor and finished by OK, Cancel or OnFormClosed.
        /// </summary>
        private AccountsGroupManager currentManager;
        private System.Windows.Forms.ImageList imageList1;
        private Panel tablePanel;
        private ContextMenuStrip groupsContextMenu;
        private ToolStripMenuItem addNewGroupToolStripMenuItem;
        private ToolStripMenuItem removeGroupToolStripMenuItem;
        private ToolStripMenuItem groupsSettingsToolStripMenuItem;
        private ToolStripMenuItem expandAllToolStripMenuItem;
        private ToolStripMenuItem collapseAllToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripMenuItem editAmountCoefficientToolStripMenuItem;
        private ToolStripMenuItem removeAccountToolStripMenuItem;
        /// <summary>
        /// Holds one UserTableItem per cached user. It is both the source of rows dragged onto the
        /// tree and the drop target for account nodes dragged out of it.
        /// </summary>
        private SelectedTableNew ctTable;
        /// <summary>
        /// These are the display strings for the Allocation property. Position i pairs with the
        /// AllocationType whose numeric value is i, so reordering or renaming entries changes both
        /// what Properties shows and what callBack recognises.
        /// </summary>
        private object[] amountModes = { "Fixed", "Percentage","By Balance" };
        /// <summary>
        /// Set by OK or Cancel after they finish the transaction, so that OnFormClosed does not
        /// finish it a second time.
        /// </summary>
        private bool transactionFinished = false;

        /// <summary>
        /// Disposing the designer container also disposes the context menu, image list and tooltip,
        /// which were all created with it as owner.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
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
            this.components = new System.ComponentModel.Container();
            TreeNode treeNode1 = new TreeNode("Settings", 2, 2);
            TreeNode treeNode2 = new TreeNode("Demo-3245 [1.25]", 1, 1);
            TreeNode treeNode3 = new TreeNode("Demo-4587 [0.25]", 1, 1);
            TreeNode treeNode4 = new TreeNode("123 [1]", 1, 1);
            TreeNode treeNode5 = new TreeNode("demoxott [0.25]", 1, 1);
            TreeNode treeNode6 = new TreeNode("Accounts", 1, 1, new TreeNode[] {
            treeNode2,
            treeNode3,
            treeNode4,
            treeNode5});
            TreeNode treeNode7 = new TreeNode("My Group", 0, 0, new TreeNode[] {
            treeNode1,
            treeNode6});
            TreeNode treeNode8 = new TreeNode("Settings", 2, 2);
            TreeNode treeNode9 = new TreeNode("DEmo-789 [45%]", 1, 1);
            TreeNode treeNode10 = new TreeNode("DEmo-3697 [55%]", 1, 1);
            TreeNode treeNode11 = new TreeNode("Accounts", 1, 1, new TreeNode[] {
            treeNode9,
            treeNode10});
            TreeNode treeNode12 = new TreeNode("Brokers", 0, 0, new TreeNode[] {
            treeNode8,
            treeNode11});
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AccountGroups));
            this.label2 = new System.Windows.Forms.Label();
            this.availableAccounts = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.tablePanel = new System.Windows.Forms.Panel();
            this.groupsListBox = new System.Windows.Forms.TreeView();
            this.groupsContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.editAmountCoefficientToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.removeAccountToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.addNewGroupToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.removeGroupToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.groupsSettingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.expandAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.collapseAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.label5 = new System.Windows.Forms.Label();
            this.accountsGroupLabel = new System.Windows.Forms.Label();
            this.removeGroupButton = new System.Windows.Forms.Button();
            this.addGroupButton = new System.Windows.Forms.Button();
            this.removeAssignAccountButton = new System.Windows.Forms.Button();
            this.assignAccountButton = new System.Windows.Forms.Button();
            this.button1 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.groupBox1.SuspendLayout();
            this.groupsContextMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Cursor = System.Windows.Forms.Cursors.Hand;
            this.label2.ForeColor = System.Drawing.SystemColors.ControlText;
            this.label2.Location = new System.Drawing.Point(11, 206);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(100, 13);
            this.label2.TabIndex = 9;
            this.label2.Text = "Assigned accounts:";
            this.toolTip1.SetToolTip(this.label2, "Click to sort accounts by name");
            // 
            // availableAccounts
            // 
            this.availableAccounts.AutoSize = true;
            this.availableAccounts.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.availableAccounts.ForeColor = System.Drawing.SystemColors.ControlText;
            this.availableAccounts.Location = new System.Drawing.Point(289, 19);
            this.availableAccounts.Name = "availableAccounts";
            this.availableAccounts.Size = new System.Drawing.Size(100, 13);
            this.availableAccounts.TabIndex = 10;
            this.availableAccounts.Text = "Available accounts:";
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.tablePanel);
            this.groupBox1.Controls.Add(this.groupsListBox);
            this.groupBox1.Controls.Add(this.label5);
            this.groupBox1.Controls.Add(this.accountsGroupLabel);
            this.groupBox1.Controls.Add(this.availableAccounts);
            this.groupBox1.Controls.Add(this.removeGroupButton);
            this.groupBox1.Controls.Add(this.addGroupButton);
            this.groupBox1.Controls.Add(this.removeAssignAccountButton);
            this.groupBox1.Controls.Add(this.assignAccountButton);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.groupBox1.Location = new System.Drawing.Point(8, 2);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(705, 383);
            this.groupBox1.TabIndex = 13;
            this.groupBox1.TabStop = false;
            // 
            // tablePanel
            // 
            this.tablePanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tablePanel.Location = new System.Drawing.Point(292, 36);
            this.tablePanel.Name = "tablePanel";
            this.tablePanel.Size = new System.Drawing.Size(403, 331);
            this.tablePanel.TabIndex = 66;
            // 
            // groupsListBox
            // 
            this.groupsListBox.AllowDrop = true;
            this.groupsListBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.groupsListBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.groupsListBox.ContextMenuStrip = this.groupsContextMenu;
            this.groupsListBox.DrawMode = System.Windows.Forms.TreeViewDrawMode.OwnerDrawText;
            this.groupsListBox.HideSelection = false;
            this.groupsListBox.ImageIndex = 0;
            this.groupsListBox.ImageList = this.imageList1;
            this.groupsListBox.Location = new System.Drawing.Point(11, 36);
            this.groupsListBox.Name = "groupsListBox";
            treeNode1.ImageIndex = 2;
            treeNode1.Name = "Node5";
            treeNode1.SelectedImageIndex = 2;
            treeNode1.Text = "Settings";
            treeNode2.ImageIndex = 1;
            treeNode2.Name = "Node7";
            treeNode2.SelectedImageIndex = 1;
            treeNode2.Text = "Demo-3245 [1.25]";
            treeNode3.ImageIndex = 1;
            treeNode3.Name = "Node8";
            treeNode3.SelectedImageIndex = 1;
            treeNode3.Text = "Demo-4587 [0.25]";
            treeNode4.ImageIndex = 1;
            treeNode4.Name = "Node9";
            treeNode4.SelectedImageIndex = 1;
            treeNode4.Text = "123 [1]";
            treeNode5.ImageIndex = 1;
            treeNode5.Name = "Node10";
            treeNode5.SelectedImageIndex = 1;
            treeNode5.Text = "demoxott [0.25]";
            treeNode6.ImageIndex = 1;
            treeNode6.Name = "Node6";
            treeNode6.SelectedImageIndex = 1;
            treeNode6.Text = "Accounts";
            treeNode7.ImageIndex = 0;
            treeNode7.Name = "Node4";
            treeNode7.SelectedImageIndex = 0;
            treeNode7.Text = "My Group";
            treeNode8.ImageIndex = 2;
            treeNode8.Name = "Node13";
            treeNode8.SelectedImageIndex = 2;
            treeNode8.Text = "Settings";
            treeNode9.ImageIndex = 1;
            treeNode9.Name = "Node15";
            treeNode9.SelectedImageIndex = 1;
            treeNode9.Text = "DEmo-789 [45%]";
            treeNode10.ImageIndex = 1;
            treeNode10.Name = "Node16";
            treeNode10.SelectedImageIndex = 1;
            treeNode10.Text = "DEmo-3697 [55%]";
            treeNode11.ImageIndex = 1;
            treeNode11.Name = "Node14";
            treeNode11.SelectedImageIndex = 1;
            treeNode11.Text = "Accounts";
            treeNode12.ImageIndex = 0;
            treeNode12.Name = "Node11";
            treeNode12.SelectedImageIndex = 0;
            treeNode12.Text = "Brokers";
            this.groupsListBox.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
            treeNode7,
            treeNode12});
            this.groupsListBox.SelectedImageIndex = 2;
            this.groupsListBox.Size = new System.Drawing.Size(221, 331);
            this.groupsListBox.TabIndex = 64;
            this.groupsListBox.DragDrop += new System.Windows.Forms.DragEventHandler(this.groupsListBox_DragDrop);
            this.groupsListBox.NodeMouseDoubleClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.groupsListBox_NodeMouseDoubleClick);
            this.groupsListBox.DrawNode += new System.Windows.Forms.DrawTreeNodeEventHandler(this.groupsListBox_DrawNode);
            this.groupsListBox.DragOver += new System.Windows.Forms.DragEventHandler(this.groupsListBox_DragOver);
            this.groupsListBox.AfterLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.groupsListBox_AfterLabelEdit);
            this.groupsListBox.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.groupsListBox_AfterSelect);
            this.groupsListBox.DragEnter += new System.Windows.Forms.DragEventHandler(this.groupsListBox_DragEnter);
            this.groupsListBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.groupsListBox_KeyDown);
            this.groupsListBox.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.groupsListBox_ItemDrag);
            // 
            // groupsContextMenu
            // 
            this.groupsContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.editAmountCoefficientToolStripMenuItem,
            this.removeAccountToolStripMenuItem,
            this.toolStripSeparator1,
            this.addNewGroupToolStripMenuItem,
            this.removeGroupToolStripMenuItem,
            this.groupsSettingsToolStripMenuItem,
            this.toolStripSeparator2,
            this.expandAllToolStripMenuItem,
            this.collapseAllToolStripMenuItem});
            this.groupsContextMenu.Name = "groupsContextMenu";
            this.groupsContextMenu.Size = new System.Drawing.Size(196, 170);
            this.groupsContextMenu.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip1_Opening);
            // 
            // editAmountCoefficientToolStripMenuItem
            // 
            this.editAmountCoefficientToolStripMenuItem.Name = "editAmountCoefficientToolStripMenuItem";
            this.editAmountCoefficientToolStripMenuItem.Size = new System.Drawing.Size(195, 22);
            this.editAmountCoefficientToolStripMenuItem.Text = "Edit amount coefficient";
            this.editAmountCoefficientToolStripMenuItem.Click += new System.EventHandler(this.editAmountCoefficientToolStripMenuItem_Click);
            // 
            // removeAccountToolStripMenuItem
            // 
            this.removeAccountToolStripMenuItem.Name = "removeAccountToolStripMenuItem";
            this.removeAccountToolStripMenuItem.Size = new System.Drawing.Size(195, 22);
            this.removeAccountToolStripMenuItem.Text = "Remove account";
            this.removeAccountToolStripMenuItem.Click += new System.EventHandler(this.removeAccountToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(192, 6);
            // 
            // addNewGroupToolStripMenuItem
            // 
            this.addNewGroupToolStripMenuItem.Name = "addNewGroupToolStripMenuItem";
            this.addNewGroupToolStripMenuItem.Size = new System.Drawing.Size(195, 22);
            this.addNewGroupToolStripMenuItem.Text = "Add new group";
            this.addNewGroupToolStripMenuItem.Click += new System.EventHandler(this.addNewGroupToolStripMenuItem_Click);
            // 
            // removeGroupToolStripMenuItem
            // 
            this.removeGroupToolStripMenuItem.Name = "removeGroupToolStripMenuItem";
            this.removeGroupToolStripMenuItem.Size = new System.Drawing.Size(195, 22);
            this.removeGroupToolStripMenuItem.Text = "Remove group";
            this.removeGroupToolStripMenuItem.Click += new System.EventHandler(this.removeGroupToolStripMenuItem_Click);
            // 
            // groupsSettingsToolStripMenuItem
            // 
            this.groupsSettingsToolStripMenuItem.Name = "groupsSettingsToolStripMenuItem";
            this.groupsSettingsToolStripMenuItem.Size = new System.Drawing.Size(195, 22);
            this.groupsSettingsToolStripMenuItem.Text = "Groups settings";
            this.groupsSettingsToolStripMenuItem.Click += new System.EventHandler(this.groupsSettingsToolStripMenuItem_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(192, 6);
            // 
            // expandAllToolStripMenuItem
            // 
            this.expandAllToolStripMenuItem.Name = "expandAllToolStripMenuItem";
            this.expandAllToolStripMenuItem.Size = new System.Drawing.Size(195, 22);
            this.expandAllToolStripMenuItem.Text = "Expand All";
            this.expandAllToolStripMenuItem.Click += new System.EventHandler(this.expandAllToolStripMenuItem_Click);
            // 
            // collapseAllToolStripMenuItem
            // 
            this.collapseAllToolStripMenuItem.Name = "collapseAllToolStripMenuItem";
            this.collapseAllToolStripMenuItem.Size = new System.Drawing.Size(195, 22);
            this.collapseAllToolStripMenuItem.Text = "Collapse All";
            this.collapseAllToolStripMenuItem.Click += new System.EventHandler(this.collapseAllToolStripMenuItem_Click);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "group.gif");
            this.imageList1.Images.SetKeyName(1, "user.gif");
            this.imageList1.Images.SetKeyName(2, "settings.png");
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Cursor = System.Windows.Forms.Cursors.Hand;
            this.label5.ForeColor = System.Drawing.SystemColors.ControlText;
            this.label5.Location = new System.Drawing.Point(135, 206);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(73, 13);
            this.label5.TabIndex = 65;
            this.label5.Text = "Amount factor";
            this.toolTip1.SetToolTip(this.label5, "Click to sort accounts by Amount factor");
            // 
            // accountsGroupLabel
            // 
            this.accountsGroupLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.accountsGroupLabel.Location = new System.Drawing.Point(8, 19);
            this.accountsGroupLabel.Name = "accountsGroupLabel";
            this.accountsGroupLabel.Size = new System.Drawing.Size(114, 13);
            this.accountsGroupLabel.TabIndex = 63;
            this.accountsGroupLabel.Text = "Accounts groups:";
            // 
            // removeGroupButton
            // 
            this.removeGroupButton.FlatAppearance.BorderColor = System.Drawing.Color.Gray;
            this.removeGroupButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.removeGroupButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.removeGroupButton.Location = new System.Drawing.Point(238, 67);
            this.removeGroupButton.Name = "removeGroupButton";
            this.removeGroupButton.Size = new System.Drawing.Size(23, 25);
            this.removeGroupButton.TabIndex = 7;
            this.removeGroupButton.Text = "-";
            this.toolTip1.SetToolTip(this.removeGroupButton, "Remove selected group");
            this.removeGroupButton.UseVisualStyleBackColor = true;
            this.removeGroupButton.Click += new System.EventHandler(this.removeGroupButton_Click);
            // 
            // addGroupButton
            // 
            this.addGroupButton.FlatAppearance.BorderColor = System.Drawing.Color.Gray;
            this.addGroupButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.addGroupButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.addGroupButton.Location = new System.Drawing.Point(238, 36);
            this.addGroupButton.Name = "addGroupButton";
            this.addGroupButton.Size = new System.Drawing.Size(23, 25);
            this.addGroupButton.TabIndex = 6;
            this.addGroupButton.Text = "+";
            this.toolTip1.SetToolTip(this.addGroupButton, "Create new Accounts Group");
            this.addGroupButton.UseVisualStyleBackColor = true;
            this.addGroupButton.Click += new System.EventHandler(this.addGroupButton_Click);
            // 
            // removeAssignAccountButton
            // 
            this.removeAssignAccountButton.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.removeAssignAccountButton.Enabled = false;
            this.removeAssignAccountButton.FlatAppearance.BorderColor = System.Drawing.Color.Gray;
            this.removeAssignAccountButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.removeAssignAccountButton.Image = global::com.bravoro.zendetro.Properties.ResourceText.back;
            this.removeAssignAccountButton.Location = new System.Drawing.Point(247, 196);
            this.removeAssignAccountButton.Name = "removeAssignAccountButton";
            this.removeAssignAccountButton.Size = new System.Drawing.Size(29, 30);
            this.removeAssignAccountButton.TabIndex = 6;
            this.toolTip1.SetToolTip(this.removeAssignAccountButton, "Click to remove account from selected group");
            this.removeAssignAccountButton.Click += new System.EventHandler(this.removeAssignAccountButton_Click);
            // 
            // assignAccountButton
            // 
            this.assignAccountButton.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.assignAccountButton.Enabled = false;
            this.assignAccountButton.FlatAppearance.BorderColor = System.Drawing.Color.Gray;
            this.assignAccountButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.assignAccountButton.Image = ((System.Drawing.Image)(resources.GetObject("assignAccountButton.Image")));
            this.assignAccountButton.Location = new System.Drawing.Point(247, 162);
            this.assignAccountButton.Name = "assignAccountButton";
            this.assignAccountButton.Size = new System.Drawing.Size(29, 30);
            this.assignAccountButton.TabIndex = 5;
            this.toolTip1.SetToolTip(this.assignAccountButton, "Click to add account to selected group");
            this.assignAccountButton.Click += new System.EventHandler(this.assignAccountButton_Click);
            // 
            // button1
            // 
            this.button1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button1.Location = new System.Drawing.Point(471, 400);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(118, 27);
            this.button1.TabIndex = 14;
            this.button1.Text = "OK";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // button2
            // 
            this.button2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button2.Location = new System.Drawing.Point(595, 400);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(118, 27);
            this.button2.TabIndex = 15;
            this.button2.Text = "Cancel";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // AccountGroups
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(722, 444);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.groupBox1);
            this.MaximizeBox = false;
            this.MinimumSize = new System.Drawing.Size(470, 360);
            this.Name = "AccountGroups";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Account Groups";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupsContextMenu.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// Resolves the group owning the selected node by walking to the root node. Null when
        /// nothing is selected. Every root node is expected to carry an AccountRow tag whose Group
        /// is set, which CreateGroupNode guarantees.
        /// </summary>
        private AccountsGroup CurrentGroup
        {
            get
            {
                // With no selection the property yields null, and callers such as Properties and
                // callBack return early on that.
                if (groupsListBox.SelectedNode == null) return null;
                TreeNode groupRoot = FindGroupNode(groupsListBox.SelectedNode);
                return ((AccountRow)groupRoot.Tag).Group;
            }
        }

        /// <summary>
        /// InitializeComponent must run first because tablePanel, which receives the table, and the
        /// tree that fillForm fills are both created there.
        /// </summary>
        public AccountGroups(AccountsGroupManager manager)
        {
            InitializeComponent();
            Icon = Resources.getIcon("resources.panels.icons.users.ico");
            currentManager = manager;
            // The table of available accounts. It accepts dropped TreeNodes, which removeAccounts
            // interprets as accounts dragged out of a group.
            ctTable = new SelectedTableNew(new UserTableItem(null), null);
            ctTable.Dock = DockStyle.Fill;
            ctTable.table.AutoShrink = true;
            ctTable.TypesOfItems = new Type[] { typeof(TreeNode) };
            // The table raises DropOperation with the dropped objects, and removeAccounts detaches
            // any tree nodes among them from their groups.
            ctTable.DropOperation += removeAccounts;
            tablePanel.Controls.Add(ctTable);

            // Edits go straight into the manager inside a transaction. OK commits it and Cancel
            // rolls it back, so every later change in this dialog is provisional until one of the
            // buttons is pressed.
            manager.StartTransaction();
            // fillForm reads currentManager, so it has to come after the field is assigned above.
            fillForm();
            // The designer's English texts are replaced by resource lookups keyed by these names.
            accountsGroupLabel.Text = Resources.getResource("accountsGroup");
            availableAccounts.Text = Resources.getResource("availableAccounts");
            button1.Text = Resources.getResource("Ok");
            button2.Text = Resources.getResource("Cancel");
            editAmountCoefficientToolStripMenuItem.Text = Resources.getResource("editAmountCoefficient");
            removeAccountToolStripMenuItem.Text = Resources.getResource("removeAccount");
            addNewGroupToolStripMenuItem.Text = Resources.getResource("addNewGroup");
            removeGroupToolStripMenuItem.Text = Resources.getResource("removeGroup");
            groupsSettingsToolStripMenuItem.Text = Resources.getResource("groupSettings");
            expandAllToolStripMenuItem.Text = Resources.getResource("expandAll");
            collapseAllToolStripMenuItem.Text = Resources.getResource("collapseAll");
        }

        /// <summary>
        /// Adds one table row per cached user, then rebuilds the tree from the manager's groups in
        /// their list order, expands it and selects the first root. The assign and remove-account
        /// buttons are enabled only when at least one group exists.
        /// </summary>
        private void fillForm()
        {
            ArrayList usersList = BaseApplication.App.MultiDataCache.UsersList;

            // Each UsersList entry is cast to User by the foreach, so the list is expected to
            // contain only User objects.
            foreach (User user in usersList)
                ctTable.addItem(new UserTableItem(user));

            // Clearing drops the sample nodes built in InitializeComponent. Those nodes have no
            // Tag, and every handler casts and reads the Tag.
            groupsListBox.Nodes.Clear();
            for (int i = 0; i < currentManager.Groups.Count; i++)
                groupsListBox.Nodes.Add(CreateGroupNode(currentManager.Groups[i]));

            // Expanding here makes every account node visible from the start.
            groupsListBox.ExpandAll();

            if (groupsListBox.Nodes.Count > 0)
            {
                groupsListBox.SelectedNode = groupsListBox.Nodes[0];
                assignAccountButton.Enabled = true;
                removeAssignAccountButton.Enabled = true;
            }
            else
            {
                assignAccountButton.Enabled = false;
                removeAssignAccountButton.Enabled = false;
            }
        }

        /// <summary>
        /// Builds a group root node whose children are always a Settings node at index 0 followed
        /// by one node per account. findAccount relies on that order and starts at index 1.
        /// </summary>
        private TreeNode CreateGroupNode(AccountsGroup group)
        {
            // The root's text is the group name. removeGroupButton_Click and AfterLabelEdit pass
            // this text to the manager as the group's key.
            TreeNode tn = new TreeNode(group.Name);
            tn.Tag = new AccountRow(TabKind.Group);
            ((AccountRow)tn.Tag).Group = group;
            tn.ImageIndex = 0;
            tn.SelectedImageIndex = 0;

            TreeNode settings = new TreeNode("Settings");
            settings.Tag = new AccountRow(TabKind.Settings);
            settings.ImageIndex = 2;
            settings.SelectedImageIndex = 2;
            tn.Nodes.Add(settings);

            Account acc = null;
            for (int i = 0; i < group.Accounts.Count; i++)
            {
                // The cache may not know the account, in which case acc stays null for this pass
                // and no balance or currency is taken from it.
                acc = BaseApplication.App.MultiDataCache.GetAccountById(group.Accounts[i].Account);
                // Node text is the plain account key. RemoveAccount, SetAmountFactor,
                // GetAmountFactor and findAccount all look the account up by this text, so the
                // suffix is only ever drawn and never stored in Text.
                TreeNode account = new TreeNode(group.Accounts[i].Account);
                // The balance string is empty when the account is not found in the cache.
                account.Tag = new AccountRow(TabKind.Account, group.Accounts[i].AmountKoef, (null != acc ? acc.formatPrice1(acc.Balance) : ""));

                ((AccountRow)account.Tag).Tag = group.AllocationType == AllocationType.Percentage ? "%" : "";
                ((AccountRow)account.Tag).IsActive = group.AllocationType == AllocationType.BalanceSize ? true : false;

                // A cached account's base currency overwrites the "%" or "" suffix set just above,
                // whatever the allocation mode.
                if (null != acc)
                {
                    ((AccountRow)account.Tag).Tag = acc.BaseCurrency;
                }
                // Image index 1 is the account icon in imageList1, and 0 and 2 are the group and
                // settings icons.
                account.ImageIndex = 1;
                account.SelectedImageIndex = 1;

                tn.Nodes.Add(account);
            }
            return tn;
        }

        /// <summary>
        /// Follows Parent links to the level-0 node. The result is null only for a null argument,
        /// and a root passed in is returned as is. For an account node under a group, the group's
        /// root comes back.
        /// </summary>
        private TreeNode FindGroupNode(TreeNode node)
        {
            if (node == null) return null;
            TreeNode tn = node;
            while (tn.Parent != null) tn = tn.Parent;
            return tn;
        }

        /// <summary>
        /// Adds a group whose name the manager makes unique, mirrors it as a new root holding only
        /// its Settings child, and selects that root. The account buttons are re-enabled because
        /// removing the last group or an empty manager may have disabled them.
        /// </summary>
        private void addGroupButton_Click(object sender, EventArgs e)
        {
            AccountsGroup newGroup = currentManager.AddGroupWithUniqueName();
            TreeNode newNode = CreateGroupNode(newGroup);
            groupsListBox.Nodes.Add(newNode);
            groupsListBox.SelectedNode = newNode;
            assignAccountButton.Enabled = true;
            removeAssignAccountButton.Enabled = true;
        }

        private void removeGroupButton_Click(object sender, EventArgs e)
        {
            if (groupsListBox.SelectedNode == null) return;
            // Any level of node may be selected here. The root is resolved below before anything
            // is removed.
            TreeNode groupNode = groupsListBox.SelectedNode;
            // Lets the command work with a Settings or account node selected by removing that
            // node's group. The group is removed by name, so names are expected to be unique,
            // which AfterLabelEdit checks.
            if (((AccountRow)groupNode.Tag).Kind != TabKind.Group) groupNode = FindGroupNode(groupNode);
            // The manager is changed before the tree. The root's Text must still equal the group's
            // name at this point for the lookup to find it.
            currentManager.RemoveGroup(groupNode.Text);
            groupNode.Remove();
            // With no groups left there is nothing to assign to or remove.
            if (groupsListBox.Nodes.Count == 0)
            {
                assignAccountButton.Enabled = false;
                removeAssignAccountButton.Enabled = false;
                // removeGroupButton stays disabled until AfterSelect sees a group root selected
                // again.
                removeGroupButton.Enabled = false;
            }
        }

        private void assignAccountButton_Click(object sender, EventArgs e)
        {
            // Only UserTableItem rows are assigned. An account already in the group is skipped by
            // AssignAccount.
            if (this.CurrentGroup == null) return;
            // Nothing happens when the table has no current row, even though the loop below works
            // on the whole multi-selection.
            if (ctTable.SelectedItem == null) return;
            
            // CurrentGroup is read again for every row. AssignAccount does not change the tree
            // selection, so all rows go to the same group.
            ArrayList items = ctTable.SelectedItems;

            for (int i = 0; i < items.Count; i++)
                if (items[i] is UserTableItem)
                    AssignAccount(this.CurrentGroup, ((UserTableItem)items[i]).User.ToString());
        }

        private void removeAssignAccountButton_Click(object sender, EventArgs e)
        {
            if (groupsListBox.SelectedNode == null) return;
            // Only account nodes can be removed here. Group and Settings nodes are ignored.
            if (((AccountRow)groupsListBox.SelectedNode.Tag).Kind != TabKind.Account) return;
            string name = groupsListBox.SelectedNode.Text;
            // CurrentGroup walks up from this account node. The account is therefore removed from
            // the group that owns the node before the node itself is detached.
            this.CurrentGroup.RemoveAccount(name);
            groupsListBox.SelectedNode.Remove();
        }

        private void groupsListBox_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // Remove-group is enabled only while a root is selected and remove-account only while
            // an account node is selected, so a Settings node disables both. The assign button is
            // not touched here.
            if (e.Node != null && ((AccountRow)e.Node.Tag).Kind == TabKind.Group) removeGroupButton.Enabled = true;
            else removeGroupButton.Enabled = false;

            if (e.Node != null && ((AccountRow)e.Node.Tag).Kind == TabKind.Account) removeAssignAccountButton.Enabled = true;
            else removeAssignAccountButton.Enabled = false;
        }

        /// <summary>
        /// Adds the account to the model first, then adds a matching tree node under that group's
        /// root. The fast path uses the selected node's root; otherwise the root list is searched.
        /// A duplicate returns before anything changes. SelectedNode must not be null.
        /// </summary>
        private void AssignAccount(AccountsGroup group, string account)
        {
            // A non-null result from IsContainAccount means the account is already in the group.
            // Neither the model nor the tree is changed in that case.
            if (group.IsContainAccount(account) != null) return;
            group.AddAccount(account);
            // The selected node may sit at any level of any group. Its root decides whether the
            // node is added on the fast path below.
            TreeNode groupNode = groupsListBox.SelectedNode;
            while (groupNode.Parent != null) groupNode = groupNode.Parent;
            if (((AccountRow)groupNode.Tag).Group == group)
            {
                TreeNode n = new TreeNode(account);
                n.ImageIndex = 1;
                n.SelectedImageIndex = 1;
                // Unlike CreateGroupNode, the row is built from the kind alone. A balance and
                // currency are filled in only in balance-size mode, and only when the cache knows
                // the account.
                n.Tag = new AccountRow(TabKind.Account);

                ((AccountRow)n.Tag).Tag = group.AllocationType == AllocationType.Percentage ? "%" : "";
                ((AccountRow)n.Tag).IsActive = group.AllocationType == AllocationType.BalanceSize ? true : false;
                if (group.AllocationType == AllocationType.BalanceSize)
                {
                    Account acc = BaseApplication.App.MultiDataCache.GetAccountById(account);
                    if (null != acc)
                    {
                        ((AccountRow)n.Tag).Balance = acc.formatPrice1(acc.Balance);
                        ((AccountRow)n.Tag).Tag = acc.BaseCurrency;
                    }
                }
                // The new node is appended after the existing account nodes, which keeps the
                // Settings node at index 0 as findAccount expects.
                groupNode.Nodes.Add(n);
            }
            else
            {
                // This path is taken when a drop lands on a group other than the selected node's.
                // The first root whose Tag refers to the same group object receives the node, and
                // the loop stops there.
                for (int i = 0; i < groupsListBox.Nodes.Count; i++)
                {
                    if (((AccountRow)groupsListBox.Nodes[i].Tag).Group == group)
                    {
                        TreeNode n = new TreeNode(account);
                        n.ImageIndex = 1;
                        n.SelectedImageIndex = 1;
                        n.Tag = new AccountRow(TabKind.Account);

                        ((AccountRow)n.Tag).Tag = group.AllocationType == AllocationType.Percentage ? "%" : "";
                        ((AccountRow)n.Tag).IsActive = group.AllocationType == AllocationType.BalanceSize ? true : false;
                        if (group.AllocationType == AllocationType.BalanceSize)
                        {
                            Account acc = BaseApplication.App.MultiDataCache.GetAccountById(account);
                            if (null != acc)
                            {
                                ((AccountRow)n.Tag).Balance = acc.formatPrice1(acc.Balance);
                                ((AccountRow)n.Tag).Tag = acc.BaseCurrency;
                            }
                        }
                        groupsListBox.Nodes[i].Nodes.Add(n);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Accepts any drag carrying an object[] as a copy, and otherwise leaves Effect unchanged.
        /// DragOver then narrows this for each cursor position.
        /// </summary>
        private void groupsListBox_DragEnter(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(typeof(object[])))
                e.Effect = DragDropEffects.Copy;
        }

        private void groupsListBox_ItemDrag(object sender, ItemDragEventArgs e)
        {
            // The as cast yields null for anything that is not a TreeNode, and the check below
            // then skips the drag.
            TreeNode tn = e.Item as TreeNode;
            // Shift suppresses dragging. Only account nodes are dragged, wrapped in object[] as
            // the table's drop format expects.
            if (System.Windows.Forms.Control.ModifierKeys != Keys.Shift)
            {
                if (tn != null && ((AccountRow)tn.Tag).Kind == TabKind.Account)
                    groupsListBox.DoDragDrop(new object[] { tn }, DragDropEffects.Copy);
            }
        }

        private void groupsListBox_DragOver(object sender, DragEventArgs e)
        {
            // Tree nodes dragged from the tree itself cannot be dropped back onto it. Only table
            // rows are accepted here.
            if (
                    ((e.Data.GetDataPresent(typeof(object[]))) &&
                    (((object[])e.Data.GetData(typeof(object[])))[0] is TreeNode))
                )
            {
                e.Effect = DragDropEffects.None;
                return;
            }

            // DragEventArgs gives screen coordinates, hence PointToClient. Hovering a Settings or
            // account node targets that node's root, because FindGroupNode maps any level up to
            // the group.
            TreeNode tn = FindGroupNode(groupsListBox.GetNodeAt(groupsListBox.PointToClient(new Point(e.X, e.Y))));

            if (tn != null)
            {
                e.Effect = DragDropEffects.Copy;
                // Bolds the group under the cursor once and remembers it in m_lastFind, so the
                // previous highlight is cleared only when the target changes.
                if (m_lastFind == tn) 
                    return;
                // Setting NodeFont to null returns the node to the tree's own font.
                if (m_lastFind != null)
                    m_lastFind.NodeFont = null;
                tn.NodeFont = new Font("Arial", 8, System.Drawing.FontStyle.Bold);
                m_lastFind = tn;
            }
            else
            {
                // Over empty space the drop is refused and any bold highlight is removed.
                e.Effect = DragDropEffects.None;
                if (m_lastFind != null)
                {
                    m_lastFind.NodeFont = null;
                    m_lastFind = null;
                }
            }
        }

        /// <summary>
        /// This is the root currently drawn in bold as the drop target. DragOver and DragDrop share
        /// it, and it is null when nothing is highlighted.
        /// </summary>
        TreeNode m_lastFind = null;
        private void groupsListBox_DragDrop(object sender, DragEventArgs e)
        {
            // The drop-target highlight is cleared before assigning, whether or not the drop lands
            // on a group.
            if (m_lastFind != null)
            {
                m_lastFind.NodeFont = null;
                m_lastFind = null;
            }

            // Uses the same hit test as DragOver, so the drop goes to the group of whatever node
            // lies under the cursor.
            TreeNode tn = FindGroupNode(groupsListBox.GetNodeAt(groupsListBox.PointToClient(new Point(e.X, e.Y))));

            if (tn != null)
                if (e.Data.GetDataPresent(typeof(object[])))
                {
                    // Only UserTableItem entries are assigned. TreeNode entries are skipped, so a
                    // tree node dropped back here does nothing.
                    object[] nodes = e.Data.GetData(typeof(object[])) as object[];

                    for (int i = 0; i < nodes.Length; i++)
                        if (nodes[i] is UserTableItem)
                            AssignAccount(((AccountRow)tn.Tag).Group, ((UserTableItem)nodes[i]).User.ToString());
                }
        }

        /// <summary>
        /// Drop handler for the table. Each TreeNode is removed from the group of its own root node.
        /// </summary>
        private void removeAccounts(object[] nodes)
        {
            for (int i = 0; i < nodes.Length; i++)
            {
                if (nodes[i] is TreeNode)
                {
                    // The node's text and its root must be read while the node is still attached.
                    // After Remove its Parent is null, and FindGroupNode would return the node
                    // itself.
                    string name = ((TreeNode)nodes[i]).Text;
                    ((AccountRow)FindGroupNode((TreeNode)nodes[i]).Tag).Group.RemoveAccount(name);
                    ((TreeNode)nodes[i]).Remove();
                }
            }
        }

        private void groupsListBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Delete routes to the same handlers as the buttons. Those handlers ignore their
            // arguments, so passing null is enough.
            if ((e.KeyCode == Keys.Delete) && (groupsListBox.SelectedNode != null))
            {
                // Level 0 is a group root. Any deeper node goes to account removal, which ignores
                // Settings nodes.
                if (groupsListBox.SelectedNode.Level == 0)
                    removeGroupButton_Click(null, null);
                else
                    removeAssignAccountButton_Click(null, null);
            }
            // F2 or Enter starts the same inline edit as a double-click.
            if ((e.KeyCode == Keys.F2) || (e.KeyCode == Keys.Return))
                editNodeStart();
        }

        /// <summary>
        /// Commits the manager transaction and sets DialogResult to OK, which closes the form when
        /// it is shown modally. The flag stops OnFormClosed from finishing the transaction again.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            currentManager.FinishTransaction(true);
            transactionFinished = true;
            this.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Rolls the transaction back. The designer gives button2 the Cancel DialogResult, so a
        /// modal form closes after this handler.
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
        {
            currentManager.FinishTransaction(false);
            transactionFinished = true;
        }

        /// <summary>
        /// Closing by any route other than the two buttons rolls back any transaction still open.
        /// Only OK therefore keeps the edits.
        /// </summary>
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            if (!transactionFinished)
            {
                currentManager.FinishTransaction(false);
                transactionFinished = true;
            }
            base.OnFormClosed(e);
        }

        #region DragDrop
        private void groupsListBox_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            // The clicked node is selected first because editNodeStart always works on
            // SelectedNode.
            groupsListBox.SelectedNode = e.Node;
            editNodeStart();
        }

        private void groupsListBox_AfterLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            // For an account node, Note holds the name saved by editNodeStart while the label
            // shows the factor text. For a group node, Note holds the old name.
            AccountRow tnf = (AccountRow)e.Node.Tag;
            if (tnf.Kind == TabKind.Group)
            {
                // Empty names, a cancelled edit (null label) and duplicate names are rejected. The
                // message is shown only for a non-null label, which also covers the empty string.
                if ((e.Label != null) && (e.Label != "") && (!currentManager.IsNamePresent(e.Label)))
                {
                    // e.Node.Text still holds the old name inside this handler, so it serves as
                    // the key. Because the edit is not cancelled, the tree shows e.Label
                    // afterwards, in step with the manager.
                    currentManager.RenameGroup(e.Node.Text, e.Label);
                }
                else
                {
                    e.CancelEdit = true;
                    if (e.Label != null)
                        System.Windows.Forms.MessageBox.Show(Resources.getResource("Group with same name already exists!"));
                }
                // Clearing Note is what lets DrawNode draw the bracketed suffix again. Group nodes
                // use the default drawing, so here it only resets state.
                tnf.Note = null;
            }
            else if (tnf.Kind == TabKind.Account)
            {
                // Restores the account name saved in Note by editNodeStart, since the label was
                // temporarily replaced with the factor text. It must happen before
                // SetAmountFactor, which looks the account up by node text.
                e.Node.Text = tnf.Note;
                double val = 0;
                // Parsed with the current culture. For example, typing 0.5 stores factor 0.5 in
                // the group and in Amount, and DrawNode then shows 0.50 in brackets followed by
                // the node's suffix.
                if (Double.TryParse(e.Label, out val))
                {
                    ((AccountRow)FindGroupNode(e.Node).Tag).Group.SetAmountFactor(e.Node.Text, val);
                    // Amount is what DrawNode reads, so it is kept equal to the factor just stored
                    // in the group.
                    tnf.Amount = val;
                }
                tnf.Note = null;
                // Always cancels the edit so the typed number never becomes the node label; the
                // name restored above stays visible. An unparsable entry leaves the factor
                // unchanged.
                e.CancelEdit = true;
            }
            // LabelEdit is switched on only for the duration of one edit in editNodeStart, so
            // plain clicks never start a rename.
            groupsListBox.LabelEdit = false;
        }

        /// <summary>
        /// Starts the edit that fits the selected node's kind. An account node shows its current
        /// factor as editable text, a group root shows its name, and the Settings node opens the
        /// property screen.
        /// </summary>
        private void editNodeStart()
        {
            if (groupsListBox.SelectedNode != null)
            {
                if (((AccountRow)groupsListBox.SelectedNode.Tag).Kind == TabKind.Account)
                {
                    // In balance-size mode the displayed value is the account balance, not a
                    // factor, so inline factor editing is refused.
                    if (((AccountRow)FindGroupNode(groupsListBox.SelectedNode).Tag).Group.AllocationType == AllocationType.BalanceSize)
                    {
                        return;
                    }
                    
                    groupsListBox.LabelEdit = true;
                    ((AccountRow)groupsListBox.SelectedNode.Tag).Note = groupsListBox.SelectedNode.Text;
                    // The node text is temporarily swapped for the factor. For example, 1.25
                    // becomes the label 1.25 in N2 format, and AfterLabelEdit later restores the
                    // name saved in Note.
                    groupsListBox.SelectedNode.Text = CurrentGroup.GetAmountFactor(groupsListBox.SelectedNode.Text).ToString("N2");
                    groupsListBox.SelectedNode.BeginEdit();
                }
                // These are separate checks, but the account branch above changes only Text and
                // not Kind, so at most one branch runs.
                if (((AccountRow)groupsListBox.SelectedNode.Tag).Kind == TabKind.Group)
                {
                    ((AccountRow)groupsListBox.SelectedNode.Tag).Note = groupsListBox.SelectedNode.Text;
                    groupsListBox.LabelEdit = true;
                    groupsListBox.SelectedNode.BeginEdit();
                }
                if (((AccountRow)groupsListBox.SelectedNode.Tag).Kind == TabKind.Settings)
                {
                    // The Settings node opens the property screen for the whole group. callBack
                    // then receives the edited values.
                    ArrayList props = this.Properties;
                    if (props != null)
                        PropertySetupScreen.DynPropScr(props, this, this.CurrentGroup.Name, false, false);
                }
            }
        }

        #endregion

        #region ICaller Members

        /// <summary>
        /// Builds the property list for the group that owns the selected node: its name, its
        /// allocation mode and one factor entry per account. It is null when nothing is selected.
        /// </summary>
        public ArrayList Properties
        {
            get
            {
                AccountsGroup selAccountGroup = this.CurrentGroup;
                if (selAccountGroup == null) return null;
                ArrayList properties = new ArrayList();
                properties.Add(new DynProperty("Name", selAccountGroup.Name, 3, "General"));
                // The index of amountModes follows the numeric value of AllocationType: Fixed 0,
                // Percentage 1, BalanceSize 2. callBack maps back by comparing the same strings.
                properties.Add(new DynProperty("Allocation", amountModes[((int)selAccountGroup.AllocationType)], 27, "General", amountModes));

                string groupName = "Account Coefficient";
                for (int i = 0; i < selAccountGroup.Accounts.Count; i++)
                {
                    // One factor property per account, bounded 0 to 100 in steps of 1 with two
                    // decimals. Each is named after the account, and callBack looks the value up
                    // by that name.
                    DynProperty dp = new DynProperty(selAccountGroup.Accounts[i].ToString(), selAccountGroup.Accounts[i].AmountKoef, 1, groupName);
                    dp.Minimal = 0;
                    dp.Maximal = 100;
                    dp.Increment = 1;
                    dp.DecimalPlaces = 2;
                    properties.Add(dp);
                }
                return properties;
            }
        }

        public void callBack(ArrayList v)
        {
            // The group is resolved from the current selection, which is expected to be the same
            // node that opened the property screen.
            AccountsGroup selAccountGroup = this.CurrentGroup;
            if (selAccountGroup == null) return;

            // The group name is set here without the uniqueness check made on inline rename.
            selAccountGroup.Name = (string)DynProperty.getPropValue(v, "Name");
            string tmpStr = (string)DynProperty.getPropValue(v, "Allocation");
            // An Allocation string that matches none of the amountModes entries leaves the mode
            // unchanged.
            if (tmpStr == amountModes[0].ToString()) selAccountGroup.AllocationType = AllocationType.Fixed;
            else if (tmpStr == amountModes[1].ToString()) selAccountGroup.AllocationType = AllocationType.Percentage;
            else if (tmpStr == amountModes[2].ToString()) selAccountGroup.AllocationType = AllocationType.BalanceSize;


            // Walks up to the root as FindGroupNode does, so that the root's text follows the new
            // name and findAccount can search its children.
            TreeNode tn = groupsListBox.SelectedNode;
            while (tn.Parent != null)
                tn = tn.Parent;
            tn.Text = selAccountGroup.Name;

            TreeNode itemNode = null;
            Account acc = null;
            for (int i = 0; i < selAccountGroup.Accounts.Count; i++)
            {
                // Each factor is written back even in balance-size mode. The tree node is then
                // refreshed so that DrawNode shows a balance with currency or a factor with "%" or
                // nothing.
                selAccountGroup.SetAmountFactor(selAccountGroup.Accounts[i].ToString(), (double)DynProperty.getPropValue(v, selAccountGroup.Accounts[i].ToString()));
                // A null result means the tree has no node for this account, and only the model is
                // updated for it.
                itemNode = findAccount(tn, selAccountGroup.Accounts[i].ToString());
                if (itemNode != null)
                {
                    ((AccountRow)itemNode.Tag).Amount = selAccountGroup.GetAmountFactor(selAccountGroup.Accounts[i].ToString());
                    // In balance-size mode the row switches to showing balance and currency. The
                    // existing values are kept when the cache does not know the account.
                    if (selAccountGroup.AllocationType == AllocationType.BalanceSize)
                    {
                        ((AccountRow)itemNode.Tag).IsActive = true;
                        acc = BaseApplication.App.MultiDataCache.GetAccountById(selAccountGroup.Accounts[i].ToString());
                        if (null != acc)
                        {
                            ((AccountRow)itemNode.Tag).Tag = acc.BaseCurrency;
                            ((AccountRow)itemNode.Tag).Balance = acc.formatPrice1(acc.Balance);
                        }
                    }
                    else
                    {
                        ((AccountRow)itemNode.Tag).IsActive = false;
                        ((AccountRow)itemNode.Tag).Tag = selAccountGroup.AllocationType == AllocationType.Percentage ? "%" : "";
                    }
                }
            }
        }

        private TreeNode findAccount(TreeNode tn, string account)
        {
            // Index 0 is the Settings node, so the search starts at 1.
            for (int i = 1; i < tn.Nodes.Count; i++)
            {
                // Matches on exact node text and returns the first match, or null after the last
                // child.
                if (tn.Nodes[i].Text == account) return tn.Nodes[i];
            }
            return null;
        }

        /// <summary>
        /// Owner-draws account nodes only and leaves the others to default drawing. The name is
        /// drawn left-aligned in black. Unless the node is being edited, a bracketed suffix follows
        /// it, right-aligned in a rectangle sized to name plus suffix. Balance-size rows show
        /// balance and currency in dim gray, and other rows show the factor in N2 plus the suffix
        /// in blue. For example, name A with factor 0.25 and suffix % draws A followed by [0.25%].
        /// </summary>
        private void groupsListBox_DrawNode(object sender, DrawTreeNodeEventArgs e)
        {
            AccountRow tni = (AccountRow)e.Node.Tag;
            if (tni.Kind == TabKind.Account)
            {
                Graphics g = e.Graphics;
                Rectangle r = e.Bounds;

                // A zero-height bounds rectangle is left to default drawing.
                if (0 == r.Height)
                {
                    e.DrawDefault = true;
                    return;
                }

                if (tni.IsActive)
                {                    
                    // The width is measured for the name plus the bracket suffix, so the
                    // Far-aligned suffix lands just after the name.
                    SizeF length = g.MeasureString(e.Node.Text + "[" + tni.Balance + " " + tni.Tag + " ]", groupsListBox.Font);                     
                    r.Width = (int)length.Width;
                }
                else
                {                    
                    r.Width = (int)(g.MeasureString(e.Node.Text + "[" + tni.Amount.ToString("N2") + tni.Tag + " ]", groupsListBox.Font).Width);
                }

                // One StringFormat serves both strings. Only the horizontal alignment changes
                // between the name and the suffix.
                StringFormat sf = new StringFormat();
                sf.LineAlignment = StringAlignment.Center;
                sf.Alignment = StringAlignment.Near;
                g.DrawString(e.Node.Text, groupsListBox.Font, Brushes.Black, r, sf);

                sf.Alignment = StringAlignment.Far;
                // No suffix is drawn while the node is being edited, which editNodeStart marks by
                // setting Note.
                if (tni.Note == null)
                {
                    if (tni.IsActive)
                    {
                        g.DrawString("[" + tni.Balance + " " + tni.Tag + "]", groupsListBox.Font, Brushes.DimGray, r, sf);
                    }
                    else
                    {
                        g.DrawString("[" + tni.Amount.ToString("N2") + tni.Tag + "]", groupsListBox.Font, Brushes.Blue, r, sf);
                    }
                }
            }
            else
            {
                e.DrawDefault = true;
            }
        }

        private void collapseAllToolStripMenuItem_Click(object sender, EventArgs e)
        {
            groupsListBox.CollapseAll();
        }

        private void expandAllToolStripMenuItem_Click(object sender, EventArgs e)
        {
            groupsListBox.ExpandAll();
        }

        /// <summary>
        /// Does the same as the Settings node action. This dialog is passed as the ICaller, so
        /// results come back through callBack.
        /// </summary>
        private void groupsSettingsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ArrayList props = this.Properties;

            if (props != null)
                PropertySetupScreen.DynPropScr(props, this, this.CurrentGroup.Name, false, false);
        }

        /// <summary>
        /// The context menu reuses editNodeStart, which does nothing for a balance-size account.
        /// </summary>
        private void editAmountCoefficientToolStripMenuItem_Click(object sender, EventArgs e)
        {
            editNodeStart();
        }

        /// <summary>
        /// Menu items forward to the button handlers, which do not use their sender or event
        /// arguments.
        /// </summary>
        private void removeGroupToolStripMenuItem_Click(object sender, EventArgs e)
        {
            removeGroupButton_Click(null, null);
        }

        private void addNewGroupToolStripMenuItem_Click(object sender, EventArgs e)
        {
            addGroupButton_Click(null, null);
        }

        #endregion

        private void contextMenuStrip1_Opening(object sender, CancelEventArgs e)
        {
            // Account-only items are hidden first and shown again only for a selected account
            // node.
            editAmountCoefficientToolStripMenuItem.Visible = false;
            removeAccountToolStripMenuItem.Visible = false;
            toolStripSeparator1.Visible = false;
            
            // With no selection the group commands are disabled. Expand and collapse depend only
            // on whether any root exists.
            if (groupsListBox.SelectedNode == null)
            {
                removeGroupToolStripMenuItem.Enabled = false;
                groupsSettingsToolStripMenuItem.Enabled = false;
            }
            else
            {
                AccountRow tag = (AccountRow)(groupsListBox.SelectedNode.Tag);
                if (tag.Kind == TabKind.Account)
                {
                    editAmountCoefficientToolStripMenuItem.Visible = true;
                    removeAccountToolStripMenuItem.Visible = true;
                    toolStripSeparator1.Visible = true;
                }
                else
                {
                    editAmountCoefficientToolStripMenuItem.Visible = false;
                    removeAccountToolStripMenuItem.Visible = false;
                    toolStripSeparator1.Visible = false;
                }
                // Remove-group and settings stay enabled for any selected node because both
                // resolve the node's root group themselves.
                removeGroupToolStripMenuItem.Enabled = true;
                groupsSettingsToolStripMenuItem.Enabled = true;
            }

            if (groupsListBox.Nodes.Count > 0)
            {
                expandAllToolStripMenuItem.Enabled = true;
                collapseAllToolStripMenuItem.Enabled = true;
            }
            else
            {
                expandAllToolStripMenuItem.Enabled = false;
                collapseAllToolStripMenuItem.Enabled = false;
            }
        }

        private void removeAccountToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Shares the button's rule that only an account node is removed, taken from the group
            // that owns it.
            removeAssignAccountButton_Click(null, null);
        }
    }
}
