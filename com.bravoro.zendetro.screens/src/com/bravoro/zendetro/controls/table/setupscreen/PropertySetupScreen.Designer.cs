using System;
using com.bravoro.zendetro.controls.element;
using com.bravoro.zendetro.util;
using Crownwood.DotNetMagic.Controls;

namespace com.bravoro.zendetro.controls.table.setupscreen
{
    partial class PropertySetupScreen
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PropertySetupScreen));
            tree = new Crownwood.DotNetMagic.Controls.TreeControl();
            defaultContextMenu = new System.Windows.Forms.ContextMenuStrip(components);
            saveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            useDefaultsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            splitContainer1 = new System.Windows.Forms.SplitContainer();
            applyButton = new System.Windows.Forms.Button();
            defaultSubButton = new System.Windows.Forms.Button();
            cancelButton = new System.Windows.Forms.Button();
            defaultButton = new System.Windows.Forms.Button();
            okButton = new System.Windows.Forms.Button();
            applySubButton = new System.Windows.Forms.Button();
            applyContextMenu = new System.Windows.Forms.ContextMenuStrip(components);
            applyMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            apply = new System.Windows.Forms.ToolStripMenuItem();
            captionLabel = new System.Windows.Forms.Label();
            captionImage = new System.Windows.Forms.PictureBox();
            helpStr = new System.Windows.Forms.Label();
            pictureBox1 = new System.Windows.Forms.PictureBox();
            pictureBox2 = new System.Windows.Forms.PictureBox();
            pictureBox3 = new System.Windows.Forms.PictureBox();
            pictureBox4 = new System.Windows.Forms.PictureBox();
            pictureBox5 = new System.Windows.Forms.PictureBox();
            pictureBox6 = new System.Windows.Forms.PictureBox();
            pictureBox7 = new System.Windows.Forms.PictureBox();
            pictureBox8 = new System.Windows.Forms.PictureBox();
            pictureBox9 = new System.Windows.Forms.PictureBox();
            pictureBox10 = new System.Windows.Forms.PictureBox();
            pictureBox11 = new System.Windows.Forms.PictureBox();
            switcher = new System.Windows.Forms.LinkLabel();
            controlPanel = new System.Windows.Forms.Panel();
            AdvancedSetting = new com.bravoro.zendetro.gui.element.AdvancedPanel();
            panel1 = new System.Windows.Forms.Panel();
            dynTable = new com.bravoro.zendetro.gui.element.BufferedTablePanel();
            grid = new com.bravoro.zendetro.gui.element.AdvancedDataGridView();
            pictureBox12 = new System.Windows.Forms.PictureBox();
            pictureBox12a = new System.Windows.Forms.PictureBox();
            pictureBox10a = new System.Windows.Forms.PictureBox();
            pictureBox9a = new System.Windows.Forms.PictureBox();
            pictureBox11a = new System.Windows.Forms.PictureBox();
            pictureBox8a = new System.Windows.Forms.PictureBox();
            pictureBox7a = new System.Windows.Forms.PictureBox();
            pictureBox6a = new System.Windows.Forms.PictureBox();
            pictureBox5a = new System.Windows.Forms.PictureBox();
            pictureBox4a = new System.Windows.Forms.PictureBox();
            pictureBox3a = new System.Windows.Forms.PictureBox();
            pictureBox2a = new System.Windows.Forms.PictureBox();
            pictureBox1a = new System.Windows.Forms.PictureBox();
            treePanel = new com.bravoro.zendetro.gui.element.AdvancedPanel();
            companyLabel = new System.Windows.Forms.Label();
            defaultContextMenu.SuspendLayout();
            splitContainer1.Panel1.SuspendLayout();
            splitContainer1.SuspendLayout();
            applyContextMenu.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(captionImage)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(pictureBox2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(pictureBox3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(pictureBox4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(pictureBox5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(pictureBox6)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(pictureBox7)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(pictureBox8)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(pictureBox9)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(pictureBox10)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(pictureBox11)).BeginInit();
            controlPanel.SuspendLayout();
            AdvancedSetting.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(grid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(pictureBox12)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(pictureBox12a)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(pictureBox10a)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(pictureBox9a)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(pictureBox11a)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(pictureBox8a)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(pictureBox7a)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(pictureBox6a)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(pictureBox5a)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(pictureBox4a)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(pictureBox3a)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(pictureBox2a)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(pictureBox1a)).BeginInit();
            treePanel.SuspendLayout();
            SuspendLayout();
            // 
            // tree
            // 
            tree.AutoEdit = false;
            tree.BorderColor = System.Drawing.Color.Gray;
            tree.BorderStyle = Crownwood.DotNetMagic.Controls.TreeBorderStyle.FixedSingle;
            tree.BoxDrawStyle = Crownwood.DotNetMagic.Controls.DrawStyle.Plus;
            tree.FocusNode = null;
            tree.GroupArrows = true;
            tree.GroupBackColor = System.Drawing.Color.DarkGray;
            tree.GroupSelectedBackColor = System.Drawing.Color.CornflowerBlue;
            tree.GroupSelectedNoFocusBackColor = System.Drawing.Color.CornflowerBlue;
            tree.GroupTextRenderingHint = System.Drawing.Text.TextRenderingHint.SystemDefault;
            tree.HotBackColor = System.Drawing.Color.Empty;
            tree.HotForeColor = System.Drawing.Color.Empty;
            tree.LabelEdit = false;
            tree.Location = new System.Drawing.Point(10, 10);
            tree.Margin = new System.Windows.Forms.Padding(10);
            tree.Name = "tree";
            tree.Padding = new System.Windows.Forms.Padding(10);
            tree.SelectedNode = null;
            tree.SelectedNoFocusBackColor = System.Drawing.SystemColors.Control;
            tree.SelectMode = Crownwood.DotNetMagic.Controls.SelectMode.Manual;
            tree.Size = new System.Drawing.Size(127, 106);
            tree.TabIndex = 0;
            tree.ViewControllers = Crownwood.DotNetMagic.Controls.ViewControllers.VScrollBar;
            tree.AfterSelect += new Crownwood.DotNetMagic.Controls.NodeEventHandler(tree_AfterSelect);
            // 
            // defaultContextMenu
            // 
            defaultContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            saveToolStripMenuItem,
            useDefaultsToolStripMenuItem});
            defaultContextMenu.Name = "defaultContextMenu";
            defaultContextMenu.Size = new System.Drawing.Size(152, 48);
            // 
            // saveToolStripMenuItem
            // 
            saveToolStripMenuItem.Name = "saveToolStripMenuItem";
            saveToolStripMenuItem.Size = new System.Drawing.Size(151, 22);
            saveToolStripMenuItem.Text = "Save defaults";
            saveToolStripMenuItem.Click += new System.EventHandler(saveToolStripMenuItem_Click);
            // 
            // useDefaultsToolStripMenuItem
            // 
            useDefaultsToolStripMenuItem.Name = "useDefaultsToolStripMenuItem";
            useDefaultsToolStripMenuItem.Size = new System.Drawing.Size(151, 22);
            useDefaultsToolStripMenuItem.Text = "Use defaults";
            useDefaultsToolStripMenuItem.Click += new System.EventHandler(useDefaultsToolStripMenuItem_Click);
            // 
            // splitContainer1
            // 
            splitContainer1.IsSplitterFixed = true;
            splitContainer1.Location = new System.Drawing.Point(12, 490);
            splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            splitContainer1.Panel1.Controls.Add(tree);
            splitContainer1.Size = new System.Drawing.Size(196, 122);
            splitContainer1.SplitterDistance = 70;
            splitContainer1.TabIndex = 11;
            splitContainer1.Visible = false;
            // 
            // applyButton
            // 
            applyButton.Location = new System.Drawing.Point(328, 445);
            applyButton.Name = "applyButton";
            applyButton.Size = new System.Drawing.Size(94, 28);
            applyButton.TabIndex = 5;
            applyButton.Text = "Apply";
            applyButton.UseVisualStyleBackColor = true;
            applyButton.Click += new System.EventHandler(this.radioButton3_CheckedChanged);
            // 
            // defaultSubButton
            // 
            defaultSubButton.Location = new System.Drawing.Point(832, 320);
            defaultSubButton.Name = "defaultSubButton";
            defaultSubButton.Size = new System.Drawing.Size(16, 30);
            defaultSubButton.TabIndex = 8;
            defaultSubButton.Text = ">";
            defaultSubButton.UseVisualStyleBackColor = true;
            defaultSubButton.Click += new System.EventHandler(defaultSubButton_Click);
            // 
            // cancelButton
            // 
            cancelButton.Location = new System.Drawing.Point(212, 445);
            cancelButton.Name = "cancelButton";
            cancelButton.Size = new System.Drawing.Size(110, 28);
            cancelButton.TabIndex = 3;
            cancelButton.Text = "Cancel";
            cancelButton.UseVisualStyleBackColor = true;
            cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // defaultButton
            // 
            defaultButton.Location = new System.Drawing.Point(730, 320);
            defaultButton.Name = "defaultButton";
            defaultButton.Size = new System.Drawing.Size(102, 30);
            defaultButton.TabIndex = 7;
            defaultButton.Text = "Default";
            defaultButton.UseVisualStyleBackColor = true;
            defaultButton.Click += new System.EventHandler(defaultSubButton_Click);
            // 
            // okButton
            // 
            okButton.Location = new System.Drawing.Point(96, 445);
            okButton.Name = "okButton";
            okButton.Size = new System.Drawing.Size(110, 28);
            okButton.TabIndex = 4;
            okButton.Text = "OK";
            okButton.UseVisualStyleBackColor = true;
            okButton.Click += new System.EventHandler(okButton_Click);
            // 
            // applySubButton
            // 
            applySubButton.Location = new System.Drawing.Point(422, 445);
            applySubButton.Name = "applySubButton";
            applySubButton.Size = new System.Drawing.Size(16, 28);
            applySubButton.TabIndex = 12;
            applySubButton.Text = ">";
            applySubButton.UseVisualStyleBackColor = true;
            applySubButton.Click += new System.EventHandler(this.applySubButton_Click);
            // 
            // applyContextMenu
            // 
            applyContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            applyMenuItem,
            apply});
            applyContextMenu.Name = "defaultContextMenu";
            applyContextMenu.Size = new System.Drawing.Size(139, 48);
            // 
            // applyMenuItem
            // 
            applyMenuItem.Name = "applyMI";
            applyMenuItem.Size = new System.Drawing.Size(138, 22);
            applyMenuItem.Text = "Apply";
            applyMenuItem.Click += new System.EventHandler(this.radioButton3_CheckedChanged);
            // 
            // apply
            // 
            apply.Name = "applyToAllMI";
            apply.Size = new System.Drawing.Size(138, 22);
            apply.Text = "Apply to all";
            apply.Click += new System.EventHandler(applyToAllMenuItem_Click);
            // 
            // captionLabel
            // 
            captionLabel.BackColor = System.Drawing.Color.Transparent;
            captionLabel.Cursor = System.Windows.Forms.Cursors.Arrow;
            captionLabel.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            captionLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(80)))), ((int)(((byte)(120)))), ((int)(((byte)(160)))));
            captionLabel.Location = new System.Drawing.Point(48, 13);
            captionLabel.Name = "captionLabel";
            captionLabel.Size = new System.Drawing.Size(391, 19);
            captionLabel.TabIndex = 19;
            captionLabel.Text = "Default routines";
            // 
            // captionImage
            // 
            captionImage.Cursor = System.Windows.Forms.Cursors.Arrow;
            captionImage.Image = (System.Drawing.Image)resources.GetObject("captionImage.Image");
            captionImage.Location = new System.Drawing.Point(10, 13);
            captionImage.Name = "captionImage";
            captionImage.Size = new System.Drawing.Size(35, 33);
            captionImage.TabIndex = 21;
            captionImage.TabStop = false;
            // 
            // helpStr
            // 
            helpStr.AutoEllipsis = true;
            helpStr.BackColor = System.Drawing.Color.Transparent;
            helpStr.Cursor = System.Windows.Forms.Cursors.Arrow;
            helpStr.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            helpStr.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            helpStr.Location = new System.Drawing.Point(50, 34);
            helpStr.Name = "helpStr";
            helpStr.Size = new System.Drawing.Size(339, 29);
            helpStr.TabIndex = 20;
            // 
            // pictureBox1
            // 
            pictureBox1.Image = (System.Drawing.Image)resources.GetObject("pictureBox1.Image");
            pictureBox1.Location = new System.Drawing.Point(500, 538);
            pictureBox1.Name = "pictureBox1";
            pictureBox1.Size = new System.Drawing.Size(35, 33);
            pictureBox1.TabIndex = 22;
            pictureBox1.TabStop = false;
            pictureBox1.Visible = false;
            // 
            // pictureBox2
            // 
            pictureBox2.Image = (System.Drawing.Image)resources.GetObject("pictureBox2.Image");
            pictureBox2.Location = new System.Drawing.Point(541, 538);
            pictureBox2.Name = "pictureBox2";
            pictureBox2.Size = new System.Drawing.Size(35, 33);
            pictureBox2.TabIndex = 23;
            pictureBox2.TabStop = false;
            pictureBox2.Visible = false;
            // 
            // pictureBox3
            // 
            pictureBox3.Image = (System.Drawing.Image)resources.GetObject("pictureBox3.Image");
            pictureBox3.Location = new System.Drawing.Point(582, 538);
            pictureBox3.Name = "pictureBox3";
            pictureBox3.Size = new System.Drawing.Size(35, 33);
            pictureBox3.TabIndex = 24;
            pictureBox3.TabStop = false;
            pictureBox3.Visible = false;
            // 
            // pictureBox4
            // 
            pictureBox4.Image = (System.Drawing.Image)resources.GetObject("pictureBox4.Image");
            pictureBox4.Location = new System.Drawing.Point(623, 538);
            pictureBox4.Name = "pictureBox4";
            pictureBox4.Size = new System.Drawing.Size(35, 33);
            pictureBox4.TabIndex = 25;
            pictureBox4.TabStop = false;
            pictureBox4.Visible = false;
            // 
            // pictureBox5
            // 
            pictureBox5.Image = (System.Drawing.Image)resources.GetObject("pictureBox5.Image");
            pictureBox5.Location = new System.Drawing.Point(664, 538);
            pictureBox5.Name = "pictureBox5";
            pictureBox5.Size = new System.Drawing.Size(35, 33);
            pictureBox5.TabIndex = 26;
            pictureBox5.TabStop = false;
            pictureBox5.Visible = false;
            // 
            // pictureBox6
            // 
            pictureBox6.Image = (System.Drawing.Image)resources.GetObject("pictureBox6.Image");
            pictureBox6.Location = new System.Drawing.Point(705, 538);
            pictureBox6.Name = "pictureBox6";
            pictureBox6.Size = new System.Drawing.Size(35, 33);
            pictureBox6.TabIndex = 27;
            pictureBox6.TabStop = false;
            pictureBox6.Visible = false;
            // 
            // pictureBox7
            // 
            pictureBox7.Image = (System.Drawing.Image)resources.GetObject("pictureBox7.Image");
            pictureBox7.Location = new System.Drawing.Point(746, 538);
            pictureBox7.Name = "pictureBox7";
            pictureBox7.Size = new System.Drawing.Size(35, 33);
            pictureBox7.TabIndex = 28;
            pictureBox7.TabStop = false;
            pictureBox7.Visible = false;
            // 
            // pictureBox8
            // 
            pictureBox8.Image = (System.Drawing.Image)resources.GetObject("pictureBox8.Image");
            pictureBox8.Location = new System.Drawing.Point(787, 538);
            pictureBox8.Name = "pictureBox8";
            pictureBox8.Size = new System.Drawing.Size(35, 33);
            pictureBox8.TabIndex = 29;
            pictureBox8.TabStop = false;
            pictureBox8.Visible = false;
            // 
            // pictureBox9
            // 
            pictureBox9.Image = (System.Drawing.Image)resources.GetObject("pictureBox9.Image");
            pictureBox9.Location = new System.Drawing.Point(828, 538);
            pictureBox9.Name = "pictureBox9";
            pictureBox9.Size = new System.Drawing.Size(35, 33);
            pictureBox9.TabIndex = 30;
            pictureBox9.TabStop = false;
            pictureBox9.Visible = false;
            // 
            // pictureBox10
            // 
            pictureBox10.Image = (System.Drawing.Image)resources.GetObject("pictureBox10.Image");
            pictureBox10.Location = new System.Drawing.Point(869, 538);
            pictureBox10.Name = "pictureBox10";
            pictureBox10.Size = new System.Drawing.Size(35, 33);
            pictureBox10.TabIndex = 31;
            pictureBox10.TabStop = false;
            pictureBox10.Visible = false;
            // 
            // pictureBox11
            // 
            pictureBox11.Image = (System.Drawing.Image)resources.GetObject("pictureBox11.Image");
            pictureBox11.Location = new System.Drawing.Point(910, 538);
            pictureBox11.Name = "pictureBox11";
            pictureBox11.Size = new System.Drawing.Size(35, 33);
            pictureBox11.TabIndex = 32;
            pictureBox11.TabStop = false;
            pictureBox11.Visible = false;
            // 
            // switcher
            // 
            switcher.AutoSize = true;
            switcher.Location = new System.Drawing.Point(9, 453);
            switcher.Name = "switcher";
            switcher.Size = new System.Drawing.Size(112, 13);
            switcher.TabIndex = 33;
            switcher.TabStop = true;
            switcher.Text = "Switch to simple mode";
            switcher.Visible = false;
            switcher.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(switcher_LinkClicked);
            // 
            // controlPanel
            // 
            controlPanel.Controls.Add(captionImage);
            controlPanel.Controls.Add(okButton);
            controlPanel.Controls.Add(cancelButton);
            controlPanel.Controls.Add(switcher);
            controlPanel.Controls.Add(applyButton);
            controlPanel.Controls.Add(AdvancedSetting);
            controlPanel.Controls.Add(applySubButton);
            controlPanel.Controls.Add(helpStr);
            controlPanel.Controls.Add(captionLabel);
            controlPanel.Location = new System.Drawing.Point(221, -3);
            controlPanel.Name = "controlPanel";
            controlPanel.Size = new System.Drawing.Size(445, 482);
            controlPanel.TabIndex = 34;
            // 
            // AdvancedSetting
            // 
            AdvancedSetting.BackColor = System.Drawing.SystemColors.Control;
            AdvancedSetting.BackgroundImage = (System.Drawing.Image)resources.GetObject("advancedPanel2.BackgroundImage");
            AdvancedSetting.BorderColor = System.Drawing.Color.White;
            AdvancedSetting.Controls.Add(panel1);
            AdvancedSetting.Controls.Add(dynTable);
            AdvancedSetting.Controls.Add(grid);
            AdvancedSetting.Location = new System.Drawing.Point(7, 67);
            AdvancedSetting.Name = "advancedPanel2";
            AdvancedSetting.Padding = new System.Windows.Forms.Padding(7, 20, 7, 20);
            AdvancedSetting.Size = new System.Drawing.Size(432, 374);
            AdvancedSetting.TabIndex = 10;
            // 
            // panel1
            // 
            panel1.BackColor = System.Drawing.Color.FromArgb(240, 243, 250);
            panel1.Location = new System.Drawing.Point(10, 13);
            panel1.Name = "panel1";
            panel1.Size = new System.Drawing.Size(417, 347);
            panel1.TabIndex = 3;
            // 
            // dynTable
            // 
            dynTable.AutoScroll = true;
            dynTable.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            dynTable.BackColor = System.Drawing.Color.FromArgb(240, 243, 250);
            dynTable.ColumnCount = 3;
            dynTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 155F));
            dynTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 220F));
            dynTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            dynTable.Location = new System.Drawing.Point(13, 18);
            dynTable.Name = "settingsTable";
            dynTable.Padding = new System.Windows.Forms.Padding(2, 0, 30, 0);
            dynTable.RowCount = 1;
            dynTable.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 380F));
            dynTable.Size = new System.Drawing.Size(414, 334);
            dynTable.TabIndex = 2;
            // 
            // grid
            // 
            grid.AllowColumnFiltering = true;
            grid.AllowUserAddRows = false;
            grid.AutoShrink = false;
            grid.BackgroundColor = System.Drawing.Color.White;
            grid.BlockSorting = false;
            grid.BorderStyle = System.Windows.Forms.BorderStyle.None;
            grid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            grid.DefaultGroupCollapsed = false;
            grid.DefaultTotalAlignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            grid.DefaultTotalBackColor = System.Drawing.Color.AliceBlue;
            grid.DefaultTotalForeColor = System.Drawing.Color.Red;
            grid.DelRowByDelKey = false;
            grid.Dock = System.Windows.Forms.DockStyle.Fill;
            grid.EnableEditing = true;
            grid.HiddenTotal = false;
            grid.Location = new System.Drawing.Point(7, 20);
            grid.Name = "grid";
            grid.NeedCallComboEvent = true;
            grid.NeedCallNumericEvent = true;
            grid.ReportHeader = null;
            grid.ScrollShow = true;
            grid.ShowGrid = true;
            grid.ShowTotal = false;
            grid.Size = new System.Drawing.Size(418, 334);
            grid.TabIndex = 1;
            grid.ValueDownBackColor = System.Drawing.Color.FromArgb(255, 170, 170);
            grid.ValueDownForeColor = System.Drawing.Color.Black;
            grid.ValueNoChangeForeColor = System.Drawing.Color.Black;
            grid.ValueUpBackColor = System.Drawing.Color.FromArgb(192, 255, 192);
            grid.ValueUpForeColor = System.Drawing.Color.Black;
            grid.Visible = false;
            grid.RowsRemoved += new System.Windows.Forms.DataGridViewRowsRemovedEventHandler(settingsTable_RowsRemoved);
            // 
            // pictureBox12
            // 
            pictureBox12.Image = (System.Drawing.Image)resources.GetObject("pictureBox12.Image");
            pictureBox12.Location = new System.Drawing.Point(951, 538);
            pictureBox12.Name = "pictureBox12";
            pictureBox12.Size = new System.Drawing.Size(35, 33);
            pictureBox12.TabIndex = 35;
            pictureBox12.TabStop = false;
            pictureBox12.Visible = false;
            // 
            // pictureBox12a
            // 
            pictureBox12a.Image = (System.Drawing.Image)resources.GetObject("pictureBox12a.Image");
            pictureBox12a.Location = new System.Drawing.Point(951, 579);
            pictureBox12a.Name = "pictureBox12a";
            pictureBox12a.Size = new System.Drawing.Size(35, 33);
            pictureBox12a.TabIndex = 47;
            pictureBox12a.TabStop = false;
            pictureBox12a.Visible = false;
            // 
            // pictureBox10a
            // 
            pictureBox10a.Image = (System.Drawing.Image)resources.GetObject("pictureBox10a.Image");
            pictureBox10a.Location = new System.Drawing.Point(869, 579);
            pictureBox10a.Name = "pictureBox10a";
            pictureBox10a.Size = new System.Drawing.Size(35, 33);
            pictureBox10a.TabIndex = 45;
            pictureBox10a.TabStop = false;
            pictureBox10a.Visible = false;
            // 
            // pictureBox9a
            // 
            pictureBox9a.Image = (System.Drawing.Image)resources.GetObject("pictureBox9a.Image");
            pictureBox9a.Location = new System.Drawing.Point(828, 579);
            pictureBox9a.Name = "pictureBox9a";
            pictureBox9a.Size = new System.Drawing.Size(35, 33);
            pictureBox9a.TabIndex = 44;
            pictureBox9a.TabStop = false;
            pictureBox9a.Visible = false;
            // 
            // pictureBox11a
            // 
            pictureBox11a.Image = (System.Drawing.Image)resources.GetObject("pictureBox11a.Image");
            pictureBox11a.Location = new System.Drawing.Point(910, 579);
            pictureBox11a.Name = "pictureBox11a";
            pictureBox11a.Size = new System.Drawing.Size(35, 33);
            pictureBox11a.TabIndex = 46;
            pictureBox11a.TabStop = false;
            pictureBox11a.Visible = false;
            // 
            // pictureBox8a
            // 
            pictureBox8a.Image = (System.Drawing.Image)resources.GetObject("pictureBox8a.Image");
            pictureBox8a.Location = new System.Drawing.Point(787, 579);
            pictureBox8a.Name = "pictureBox8a";
            pictureBox8a.Size = new System.Drawing.Size(35, 33);
            pictureBox8a.TabIndex = 43;
            pictureBox8a.TabStop = false;
            pictureBox8a.Visible = false;
            // 
            // pictureBox7a
            // 
            pictureBox7a.Image = (System.Drawing.Image)resources.GetObject("pictureBox7a.Image");
            pictureBox7a.Location = new System.Drawing.Point(746, 579);
            pictureBox7a.Name = "pictureBox7a";
            pictureBox7a.Size = new System.Drawing.Size(35, 33);
            pictureBox7a.TabIndex = 42;
            pictureBox7a.TabStop = false;
            pictureBox7a.Visible = false;
            // 
            // pictureBox6a
            // 
            pictureBox6a.Image = (System.Drawing.Image)resources.GetObject("pictureBox6a.Image");
            pictureBox6a.Location = new System.Drawing.Point(705, 579);
            pictureBox6a.Name = "pictureBox6a";
            pictureBox6a.Size = new System.Drawing.Size(35, 33);
            pictureBox6a.TabIndex = 41;
            pictureBox6a.TabStop = false;
            pictureBox6a.Visible = false;
            // 
            // pictureBox5a
            // 
            pictureBox5a.Image = (System.Drawing.Image)resources.GetObject("pictureBox5a.Image");
            pictureBox5a.Location = new System.Drawing.Point(664, 579);
            pictureBox5a.Name = "pictureBox5a";
            pictureBox5a.Size = new System.Drawing.Size(35, 33);
            pictureBox5a.TabIndex = 40;
            pictureBox5a.TabStop = false;
            pictureBox5a.Visible = false;
            // 
            // pictureBox4a
            // 
            pictureBox4a.Image = (System.Drawing.Image)resources.GetObject("pictureBox4a.Image");
            pictureBox4a.Location = new System.Drawing.Point(623, 579);
            pictureBox4a.Name = "pictureBox4a";
            pictureBox4a.Size = new System.Drawing.Size(35, 33);
            pictureBox4a.TabIndex = 39;
            pictureBox4a.TabStop = false;
            pictureBox4a.Visible = false;
            // 
            // pictureBox3a
            // 
            pictureBox3a.Image = (System.Drawing.Image)resources.GetObject("pictureBox3a.Image");
            pictureBox3a.Location = new System.Drawing.Point(582, 579);
            pictureBox3a.Name = "pictureBox3a";
            pictureBox3a.Size = new System.Drawing.Size(35, 33);
            pictureBox3a.TabIndex = 38;
            pictureBox3a.TabStop = false;
            pictureBox3a.Visible = false;
            // 
            // pictureBox2a
            // 
            pictureBox2a.Image = (System.Drawing.Image)resources.GetObject("pictureBox2a.Image");
            pictureBox2a.Location = new System.Drawing.Point(541, 579);
            pictureBox2a.Name = "pictureBox2a";
            pictureBox2a.Size = new System.Drawing.Size(35, 33);
            pictureBox2a.TabIndex = 37;
            pictureBox2a.TabStop = false;
            pictureBox2a.Visible = false;
            // 
            // pictureBox1a
            // 
            pictureBox1a.Image = (System.Drawing.Image)resources.GetObject("pictureBox1a.Image");
            pictureBox1a.Location = new System.Drawing.Point(500, 579);
            pictureBox1a.Name = "pictureBox1a";
            pictureBox1a.Size = new System.Drawing.Size(35, 33);
            pictureBox1a.TabIndex = 36;
            pictureBox1a.TabStop = false;
            pictureBox1a.Visible = false;
            // 
            // treePanel
            // 
            treePanel.BackgroundImage = (System.Drawing.Image)resources.GetObject("treePanel.BackgroundImage");
            treePanel.BorderColor = System.Drawing.Color.DarkGray;
            treePanel.Controls.Add(companyLabel);
            treePanel.Location = new System.Drawing.Point(-2, -38);
            treePanel.Name = "treePanel";
            treePanel.Size = new System.Drawing.Size(221, 522);
            treePanel.TabIndex = 13;
            // 
            // companyLabel
            // 
            companyLabel.AutoEllipsis = true;
            companyLabel.BackColor = System.Drawing.Color.Transparent;
            companyLabel.Font = new System.Drawing.Font("Arial", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            companyLabel.ForeColor = System.Drawing.Color.Gray;
            companyLabel.Location = new System.Drawing.Point(4, 503);
            companyLabel.Name = "companyLabel";
            companyLabel.Size = new System.Drawing.Size(214, 11);
            companyLabel.TabIndex = 0;
            companyLabel.Text = "www.tradingvendor.example";
            companyLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // PropertySetupScreen
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            BackColor = System.Drawing.Color.White;
            ClientSize = new System.Drawing.Size(674, 483);
            Controls.Add(pictureBox12a);
            Controls.Add(pictureBox10a);
            Controls.Add(pictureBox9a);
            Controls.Add(pictureBox11a);
            Controls.Add(pictureBox8a);
            Controls.Add(pictureBox7a);
            Controls.Add(pictureBox6a);
            Controls.Add(pictureBox5a);
            Controls.Add(pictureBox4a);
            Controls.Add(pictureBox3a);
            Controls.Add(pictureBox2a);
            Controls.Add(pictureBox1a);
            Controls.Add(pictureBox12);
            Controls.Add(controlPanel);
            Controls.Add(pictureBox10);
            Controls.Add(pictureBox9);
            Controls.Add(pictureBox11);
            Controls.Add(pictureBox8);
            Controls.Add(pictureBox7);
            Controls.Add(pictureBox6);
            Controls.Add(pictureBox5);
            Controls.Add(pictureBox4);
            Controls.Add(pictureBox3);
            Controls.Add(pictureBox2);
            Controls.Add(pictureBox1);
            Controls.Add(treePanel);
            Controls.Add(defaultButton);
            Controls.Add(defaultSubButton);
            Controls.Add(splitContainer1);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "PropertySetupScreen";
            StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            Text = "Properties";
            defaultContextMenu.ResumeLayout(false);
            splitContainer1.Panel1.ResumeLayout(false);
            splitContainer1.ResumeLayout(false);
            applyContextMenu.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(captionImage)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(pictureBox2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(pictureBox3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(pictureBox4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(pictureBox5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(pictureBox6)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(pictureBox7)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(pictureBox8)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(pictureBox9)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(pictureBox10)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(pictureBox11)).EndInit();
            controlPanel.ResumeLayout(false);
            controlPanel.PerformLayout();
            AdvancedSetting.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(grid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(pictureBox12)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(pictureBox12a)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(pictureBox10a)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(pictureBox9a)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(pictureBox11a)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(pictureBox8a)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(pictureBox7a)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(pictureBox6a)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(pictureBox5a)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(pictureBox4a)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(pictureBox3a)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(pictureBox2a)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(pictureBox1a)).EndInit();
            treePanel.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion

        private Crownwood.DotNetMagic.Controls.TreeControl tree;
        private com.bravoro.zendetro.gui.element.AdvancedDataGridView grid;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.Button applyButton;
        private System.Windows.Forms.Button defaultButton;
        private System.Windows.Forms.Button defaultSubButton;
        private System.Windows.Forms.ContextMenuStrip defaultContextMenu;
        private System.Windows.Forms.ToolStripMenuItem saveToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem useDefaultsToolStripMenuItem;
        private com.bravoro.zendetro.gui.element.AdvancedPanel AdvancedSetting;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.Button applySubButton;
        private System.Windows.Forms.ContextMenuStrip applyContextMenu;
        private System.Windows.Forms.ToolStripMenuItem applyMenuItem;
        private System.Windows.Forms.ToolStripMenuItem apply;
        private com.bravoro.zendetro.gui.element.BufferedTablePanel dynTable;
        private com.bravoro.zendetro.gui.element.AdvancedPanel treePanel;
        private System.Windows.Forms.Label captionLabel;
        private System.Windows.Forms.PictureBox captionImage;
        private System.Windows.Forms.Label helpStr;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.PictureBox pictureBox2;
        private System.Windows.Forms.PictureBox pictureBox3;
        private System.Windows.Forms.PictureBox pictureBox4;
        private System.Windows.Forms.PictureBox pictureBox5;
        private System.Windows.Forms.PictureBox pictureBox6;
        private System.Windows.Forms.PictureBox pictureBox7;
        private System.Windows.Forms.PictureBox pictureBox8;
        private System.Windows.Forms.PictureBox pictureBox9;
        private System.Windows.Forms.PictureBox pictureBox10;
        private System.Windows.Forms.PictureBox pictureBox11;
        private System.Windows.Forms.Label companyLabel;
        private System.Windows.Forms.LinkLabel switcher;
        private System.Windows.Forms.Panel controlPanel;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.PictureBox pictureBox12;
        private System.Windows.Forms.PictureBox pictureBox12a;
        private System.Windows.Forms.PictureBox pictureBox10a;
        private System.Windows.Forms.PictureBox pictureBox9a;
        private System.Windows.Forms.PictureBox pictureBox11a;
        private System.Windows.Forms.PictureBox pictureBox8a;
        private System.Windows.Forms.PictureBox pictureBox7a;
        private System.Windows.Forms.PictureBox pictureBox6a;
        private System.Windows.Forms.PictureBox pictureBox5a;
        private System.Windows.Forms.PictureBox pictureBox4a;
        private System.Windows.Forms.PictureBox pictureBox3a;
        private System.Windows.Forms.PictureBox pictureBox2a;
        private System.Windows.Forms.PictureBox pictureBox1a;

        public bool AllowDefault
        {
            set
            {
                defaultButton.Visible = value;
                defaultSubButton.Visible = value;
            }
        }


        public bool AllowApplyToAll
        {
            set
            {
                applySubButton.Visible = value;
            }
        }

        public bool AllowApply
        {
            set
            {
                applyButton.Visible = value;

                if (!value)
                {
                    okButton.Left = cancelButton.Left;
                    cancelButton.Left = applyButton.Left;
                }
            }
        }

        public ICaller Caller
        {
            get
            {
                return CallerTarget;
            }
            set
            {
                CallerTarget = value;
                if (value == null)
                {
                    applyButton.Visible = false;
                }
                else
                {
                    applyButton.Visible = true;
                }
            }
        }

        public string ViewedNode
        {
            get
            {
                return nodeInfo != null ? nodeInfo.GroupName : null;
            }
            set
            {
                if (value == null)
                {
                    return;
                }

                for (Int32 i = 0; i < treePanel.Controls.Count; i++)
                {
                    if (treePanel.Controls[i].Tag is NodeInfo && ((NodeInfo)treePanel.Controls[i].Tag).GroupName == value)
                    {
                        nodeClicked(
                            (treePanel.Controls[i] as PropertyGroupItem),
                            null
                        );                        
                        return;
                    }
                }
            
            }
        }

		private void tree_AfterSelect(TreeControl sender, NodeEventArgs e)
		{
		}

	}
}
