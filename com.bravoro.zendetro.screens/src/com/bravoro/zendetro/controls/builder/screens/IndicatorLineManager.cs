/*
 * Runs a modal editor for an indicator's output lines. Edit builds the form through the private
 * constructors: the parameterless one lays out controls and fills the style combo, and the options
 * one loads copies of the lines into the list view. Selecting a row makes its tagged copy
 * currentLine, and ShowLineProperties fills the property controls from it. The name, color, width
 * and style handlers write straight into currentLine and repaint its row. When the dialog closes
 * with OK, Edit replaces the indicator's lines with GetLines. Cancel leaves them as they were.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using PTLCompilerServices.ProjectDescriptors;
using com.bravoro.zendetro.controls.table.setupscreen;

namespace com.bravoro.zendetro.controls.builder.screens
{
    /// <summary>
    /// Modal dialog for editing an indicator's output lines: name, color, width and style.
    /// </summary>
    public class IndicatorLineManager : Form
    {
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// The options handed to Edit. Only their Lines list is read here, and it is only replaced
        /// after OK.
        /// </summary>
        IndicatorModuleOptions indicatorOptions;

        IndicatorModuleOptions copyOptions;

        /// <summary>
        /// True only while ShowLineProperties copies a line into the controls. RedrawSelectedLine
        /// returns early while it is set.
        /// </summary>
        bool ignoreChanged = false;


        /// <summary>
        /// The Tag copy of the selected row, or null when no row is selected. Every property
        /// handler writes into this object, so edits change only the copy until Edit collects it.
        /// </summary>
        IndicatorLine currentLine;


        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Apply and Cancel carry DialogResult OK and Cancel, so either button closes ShowDialog
        /// with that result. Edit acts only on OK.
        /// </summary>
        private void InitializeComponent()
        {

            this.linesListBox = new System.Windows.Forms.ListView();
            this.columnNamesHearder = new System.Windows.Forms.ColumnHeader();
            this.label1 = new System.Windows.Forms.Label();
            this.addLineButton = new System.Windows.Forms.Button();
            this.removeLineButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.ApplyButton = new System.Windows.Forms.Button();
            this.columnPropertyLabel = new System.Windows.Forms.Label();
            this.linePropertiesGroupBox = new System.Windows.Forms.GroupBox();
            this.lineName = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.lineWidth = new com.bravoro.zendetro.controls.element.PFNumeric();
            this.getColorButton = new System.Windows.Forms.Button();
            this.lineColor = new System.Windows.Forms.Label();
            this.lineStyle = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.statusBarControl1 = new Crownwood.DotNetMagic.Controls.StatusBarControl();
            this.statusPanel1 = new Crownwood.DotNetMagic.Controls.StatusPanel();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();

            this.linePropertiesGroupBox.SuspendLayout();
            this.statusPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.lineWidth)).BeginInit();
            this.SuspendLayout();
            // 
            // linesListBox
            // 
            this.linesListBox.Alignment = System.Windows.Forms.ListViewAlignment.Left;
            this.linesListBox.AllowDrop = true;
            this.linesListBox.AutoArrange = false;
            this.linesListBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.linesListBox.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnNamesHearder});
            this.linesListBox.FullRowSelect = true;
            this.linesListBox.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.linesListBox.HideSelection = false;
            this.linesListBox.LabelWrap = false;
            this.linesListBox.Location = new System.Drawing.Point(9, 25);
            this.linesListBox.MultiSelect = false;
            this.linesListBox.Name = "linesListBox";
            this.linesListBox.OwnerDraw = true;
            this.linesListBox.ShowGroups = false;
            this.linesListBox.Size = new System.Drawing.Size(207, 145);
            this.linesListBox.TabIndex = 87;
            this.linesListBox.UseCompatibleStateImageBehavior = false;
            this.linesListBox.View = System.Windows.Forms.View.Details;
            this.linesListBox.DrawItem += new DrawListViewItemEventHandler(linesListBox_DrawItem);
            this.linesListBox.SelectedIndexChanged += new System.EventHandler(this.linesListBox_SelectedIndexChanged);
            // 
            // columnNamesHearder
            // 
            this.columnNamesHearder.Width = 200;
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(6, 8);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(210, 14);
            this.label1.TabIndex = 86;
            this.label1.Text = "Lines:";
            // 
            // addLineButton
            // 
            this.addLineButton.Location = new System.Drawing.Point(220, 24);
            this.addLineButton.Name = "addLineButton";
            this.addLineButton.Size = new System.Drawing.Size(22, 22);
            this.addLineButton.TabIndex = 83;
            this.addLineButton.Text = "+";
            this.addLineButton.UseVisualStyleBackColor = false;
            this.addLineButton.Click += new System.EventHandler(this.addLineButton_Click);
            // 
            // removeLineButton
            // 
            this.removeLineButton.Location = new System.Drawing.Point(220, 51);
            this.removeLineButton.Name = "removeLineButton";
            this.removeLineButton.Size = new System.Drawing.Size(22, 22);
            this.removeLineButton.TabIndex = 82;
            this.removeLineButton.Text = "-";
            this.removeLineButton.UseVisualStyleBackColor = false;
            this.removeLineButton.Click += new System.EventHandler(this.removeLineButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.FlatAppearance.BorderColor = System.Drawing.Color.DimGray;
            this.cancelButton.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(255, 192, 192);
            this.cancelButton.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Silver;
            this.cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.cancelButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.cancelButton.Location = new System.Drawing.Point(320, 186);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(120, 26);
            this.cancelButton.TabIndex = 79;
            this.cancelButton.Text = "<cancel>";
            this.cancelButton.UseVisualStyleBackColor = false;
            // 
            // ApplyButton
            // 
            this.ApplyButton.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.ApplyButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.ApplyButton.FlatAppearance.BorderColor = System.Drawing.Color.White;
            this.ApplyButton.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(255, 192, 192);
            this.ApplyButton.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Silver;
            this.ApplyButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.ApplyButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.ApplyButton.Location = new System.Drawing.Point(194, 186);
            this.ApplyButton.Name = "ApplyButton";
            this.ApplyButton.Size = new System.Drawing.Size(120, 26);
            this.ApplyButton.TabIndex = 78;
            this.ApplyButton.Text = "<apply>";
            this.ApplyButton.UseVisualStyleBackColor = false;
            // 
            // columnPropertyLabel
            // 
            this.columnPropertyLabel.Location = new System.Drawing.Point(256, 8);
            this.columnPropertyLabel.Name = "columnPropertyLabel";
            this.columnPropertyLabel.Size = new System.Drawing.Size(151, 15);
            this.columnPropertyLabel.TabIndex = 81;
            this.columnPropertyLabel.Text = "Lines properties:";
            // 
            // linePropertiesGroupBox
            // 
            this.linePropertiesGroupBox.Controls.Add(this.lineWidth);
            this.linePropertiesGroupBox.Controls.Add(this.lineName);
            this.linePropertiesGroupBox.Controls.Add(this.label5);
            this.linePropertiesGroupBox.Controls.Add(this.getColorButton);
            this.linePropertiesGroupBox.Controls.Add(this.lineColor);
            this.linePropertiesGroupBox.Controls.Add(this.lineStyle);
            this.linePropertiesGroupBox.Controls.Add(this.label4);
            this.linePropertiesGroupBox.Controls.Add(this.label3);
            this.linePropertiesGroupBox.Controls.Add(this.label2);
            this.linePropertiesGroupBox.Location = new System.Drawing.Point(258, 18);
            this.linePropertiesGroupBox.Name = "linePropertiesGroupBox";
            this.linePropertiesGroupBox.Size = new System.Drawing.Size(182, 152);
            this.linePropertiesGroupBox.TabIndex = 88;
            this.linePropertiesGroupBox.TabStop = false;
            // 
            // lineName
            // 
            this.lineName.Location = new System.Drawing.Point(75, 12);
            this.lineName.Name = "lineName";
            this.lineName.Size = new System.Drawing.Size(96, 20);
            this.lineName.TabIndex = 98;
            this.lineName.TextChanged += new System.EventHandler(this.lineName_TextChanged);
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(6, 16);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(56, 14);
            this.label5.TabIndex = 97;
            this.label5.Text = "Name:";
            // 
            // lineWidth
            // 
            this.lineWidth.AltInc = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.lineWidth.CtrlInc = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.lineWidth.Location = new System.Drawing.Point(75, 61);
            this.lineWidth.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.lineWidth.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.lineWidth.Name = "lineWidth";
            this.lineWidth.Size = new System.Drawing.Size(97, 20);
            this.lineWidth.TabIndex = 99;
            this.lineWidth.ThousandsSeparator = true;
            this.lineWidth.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.lineWidth.ValueDescription = null;
            this.lineWidth.ValueChanged += new System.EventHandler(this.lineWidth_ValueChanged);
            // 
            // getColorButton
            // 
            this.getColorButton.Location = new System.Drawing.Point(150, 36);
            this.getColorButton.Name = "getColorButton";
            this.getColorButton.Size = new System.Drawing.Size(22, 21);
            this.getColorButton.TabIndex = 89;
            this.getColorButton.Text = "...";
            this.getColorButton.UseVisualStyleBackColor = false;
            this.getColorButton.Click += new System.EventHandler(this.getColorButton_Click);
            // 
            // lineColor
            // 
            this.lineColor.BackColor = System.Drawing.Color.FromArgb(255, 128, 128);
            this.lineColor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lineColor.Location = new System.Drawing.Point(75, 37);
            this.lineColor.Name = "lineColor";
            this.lineColor.Size = new System.Drawing.Size(74, 19);
            this.lineColor.TabIndex = 96;
            // 
            // lineStyle
            // 
            this.lineStyle.FormattingEnabled = true;
            this.lineStyle.Location = new System.Drawing.Point(75, 86);
            this.lineStyle.Name = "lineStyle";
            this.lineStyle.Size = new System.Drawing.Size(97, 21);
            this.lineStyle.TabIndex = 95;
            this.lineStyle.SelectedIndexChanged += new System.EventHandler(this.lineStyle_SelectedIndexChanged);
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(6, 90);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(56, 14);
            this.label4.TabIndex = 89;
            this.label4.Text = "Style:";
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(6, 64);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(56, 14);
            this.label3.TabIndex = 88;
            this.label3.Text = "Width:";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(6, 38);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(56, 14);
            this.label2.TabIndex = 87;
            this.label2.Text = "Color:";
            // 
            //statusBarControl1
            //
            this.statusBarControl1.Location = new System.Drawing.Point(0, 248);
            this.statusBarControl1.Name = "statusBarControl1";
            this.statusBarControl1.Size = new System.Drawing.Size(450, 19);
            this.statusBarControl1.StatusPanels.AddRange(new Crownwood.DotNetMagic.Controls.StatusPanel[] {
            this.statusPanel1});
            this.statusBarControl1.TabIndex = 89;
            // 
            // statusPanel1
            // 
            this.statusPanel1.Alignment = System.Drawing.StringAlignment.Center;
            this.statusPanel1.AutoScrollMargin = new System.Drawing.Size(0, 0);
            this.statusPanel1.AutoScrollMinSize = new System.Drawing.Size(0, 0);
            this.statusPanel1.Controls.Add(this.progressBar1);
            this.statusPanel1.Location = new System.Drawing.Point(2, 2);
            this.statusPanel1.Name = "statusPanel1";
            this.statusPanel1.PanelBorder = default(Crownwood.DotNetMagic.Controls.PanelBorder);
            this.statusPanel1.RequestedWidth = 150;
            this.statusPanel1.Size = new System.Drawing.Size(150, 13);
            this.statusPanel1.TabIndex = 0;
            this.statusPanel1.Text = "statusPanel1";
            // 
            // progressBar1
            // 
            this.progressBar1.Location = new System.Drawing.Point(0, 0);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(65, 13);
            this.progressBar1.TabIndex = 0;
            // 
            // IndicatorLineManager
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(450, 267);
            this.Controls.Add(this.statusBarControl1);
            this.Controls.Add(this.columnPropertyLabel);
            this.Controls.Add(this.linePropertiesGroupBox);
            this.Controls.Add(this.linesListBox);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.addLineButton);
            this.Controls.Add(this.removeLineButton);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.ApplyButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "IndicatorLineManager";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "IndicatorLineManager";
            this.Load += new System.EventHandler(this.IndicatorLineManager_Load);

            this.linePropertiesGroupBox.ResumeLayout(false);
            this.linePropertiesGroupBox.PerformLayout();
            this.statusPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.lineWidth)).EndInit();
            this.ResumeLayout(false);
        }

        private IndicatorLineManager()
        {
            InitializeComponent();
            // The static style table must be set before any owner-draw runs, because
            // linesListBox_DrawItem indexes it by line.Style.
            PropertySetupScreen.lineStyles = PropertySetupScreen.GetProChartLineStyles(false);
            object[] stylesArr = new object[8];
            lineStyle.DropDownStyle = ComboBoxStyle.DropDownList;
            // The items are the integers 0..7. Each value is both what Style stores and the index
            // into lineStyles.Style.
            for (int i = 0; i < 8; ++i)
            {
                stylesArr[i] = i;
            }
            if (stylesArr != null)
            {
                lineStyle.Items.AddRange(stylesArr);
            }
            // Owner drawing hands the painting of each combo item to
            // PropertySetupScreen.CSSTYLE_DrawItem, which paints it in place of the raw integer
            // text.
            lineStyle.DrawMode = DrawMode.OwnerDrawFixed;
            lineStyle.DrawItem += new DrawItemEventHandler(PropertySetupScreen.CSSTYLE_DrawItem);

        }

        private IndicatorLineManager(IndicatorModuleOptions indicatorOptions)
            : this()
        {
            this.indicatorOptions = indicatorOptions;
            // copyOptions refers to the same object, but the list view holds copies of its lines,
            // so edits, added and removed lines reach the indicator only through GetLines.
            this.copyOptions = this.indicatorOptions;
            LoadLines();
        }

        /// <summary>
        /// Rebuilds the list with one row per indicator line. Each row is tagged with a fresh
        /// IndicatorLine, so the originals stay untouched while the dialog is open.
        /// </summary>
        void LoadLines()
        {

            linesListBox.Items.Clear();
            for (int i = 0; i < copyOptions.Lines.Count; ++i)
            {
                ListViewItem item = new ListViewItem(copyOptions.Lines[i].Name);
                IndicatorLine line = copyOptions.Lines[i];
                IndicatorLine copy = new IndicatorLine(line.Name, line.Color, line.Style, line.Width, line.Symbol);
                // Visible is not a constructor argument, so it is copied separately here.
                copy.Visible = line.Visible;
                item.Tag = copy;
                linesListBox.Items.Add(item);
            }
            // Selecting the first row raises SelectedIndexChanged, which loads currentLine and the
            // property controls. This assumes at least one line.
            linesListBox.SelectedIndices.Add(0);
            this.UpdateRemoveButton();
        }

        void ShowLineProperties()
        {
            // The flag only suppresses the redraw. The ValueChanged handlers still write the shown
            // values back into currentLine while it is set.
            ignoreChanged = true;
            if (currentLine == null)
            {
                linePropertiesGroupBox.Enabled = false;
            }
            else
            {
                linePropertiesGroupBox.Enabled = true;
                lineColor.BackColor = currentLine.Color;
                lineWidth.Value = currentLine.Width;
                // Items are boxed ints, so selection matches by value equality with the stored
                // style.
                lineStyle.SelectedItem = currentLine.Style;
                this.lineName.Text = currentLine.Name;
            }
            ignoreChanged = false;
        }

        /// <summary>
        /// Builds a new list on every read. The items are the tagged line objects themselves, not
        /// further copies, so later edits to a row would show in a list taken earlier.
        /// </summary>
        public System.Collections.Generic.List<IndicatorLine> GetLines
        {
            get
            {

                System.Collections.Generic.List<IndicatorLine> ret = new System.Collections.Generic.List<IndicatorLine>();
                for (int i = 0; i < linesListBox.Items.Count; ++i)
                {
                    // The order of the returned lines is the list order, including added lines and
                    // excluding removed ones.
                    ret.Add((IndicatorLine)linesListBox.Items[i].Tag);
                }
                return ret;
            }
        }

        /// <summary>
        /// The only public entry point. Closing the dialog any other way than OK discards every
        /// edit, because the changes live only in the list view's copies.
        /// </summary>
        public static void Edit(IndicatorModuleOptions indicatorOptions)
        {
            IndicatorLineManager form = new IndicatorLineManager(indicatorOptions);
            if (form.ShowDialog() == DialogResult.OK)
            {
                indicatorOptions.Lines.Clear();
                indicatorOptions.Lines.AddRange(form.GetLines);
            }
        }

        /// <summary>
        /// Paints each row from its tagged line, so a repaint after an edit shows the new color,
        /// width and style. line.Style must be a valid index into lineStyles.Style, which the
        /// combo's 0..7 items keep true for edits made here.
        /// </summary>
        void linesListBox_DrawItem(Object ob, DrawListViewItemEventArgs ea)
        {
            ea.DrawBackground();
            ea.DrawFocusRectangle();
            IndicatorLine line = (IndicatorLine)ea.Item.Tag;
            Pen pen = new Pen(line.Color);
            pen.Width = line.Width;
            pen.DashStyle = PropertySetupScreen.lineStyles.Style[line.Style];
            System.Drawing.Rectangle rc = ea.Bounds;
            rc.X += 5;
            // Draws a 70 px sample of the pen across the vertical middle of the row. The name text
            // starts 75 px in.
            ea.Graphics.DrawLine(pen, rc.X, (rc.Y + (rc.Height / 2)), (rc.X + 70), (rc.Y + (rc.Height / 2)));
            rc.X += 75;
            rc.Width -= 75;
            ea.Graphics.DrawString(line.Name, linesListBox.Font, Brushes.Black, rc);

        }



        /// <summary>
        /// MultiSelect is false, so at most one row is selected. An empty selection sets
        /// currentLine to null, and ShowLineProperties then disables the property group.
        /// </summary>
        void linesListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (linesListBox.SelectedItems.Count > 0)
            {
                currentLine = (IndicatorLine)linesListBox.SelectedItems[0].Tag;
            }
            else
            {
                currentLine = null;
            }
            ShowLineProperties();
        }

        void IndicatorLineManager_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// The dialog opens on the color currently shown. On OK, both the swatch and currentLine
        /// take the new color.
        /// </summary>
        void getColorButton_Click(object sender, EventArgs e)
        {
            ColorDialog dlg = new ColorDialog();
            dlg.Color = lineColor.BackColor;
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                lineColor.BackColor = dlg.Color;
                if (currentLine != null)
                {
                    currentLine.Color = dlg.Color;
                }
            }
            // Redraws even when the color dialog was cancelled. This is harmless because the item
            // is only repainted.
            this.RedrawSelectedLine();
        }

        void RedrawSelectedLine()
        {
            if (ignoreChanged)
            {
                return;
            }
            int selectedIndex = -1;
            if (linesListBox.SelectedIndices.Count > 0)
            {
                selectedIndex = linesListBox.SelectedIndices[0];
            }
            // Only the selected row is repainted, because edits always target the selected line.
            linesListBox.RedrawItems(selectedIndex, selectedIndex, false);
        }

        /// <summary>
        /// InitializeComponent bounds the control to 1..10 with step 1, so the width written here
        /// stays in that range.
        /// </summary>
        void lineWidth_ValueChanged(object sender, EventArgs e)
        {
            if (currentLine != null)
            {
                currentLine.Width = (int)lineWidth.Value;
                this.RedrawSelectedLine();
            }
        }

        /// <summary>
        /// Called on every keystroke, so the row's painted name follows the text as it is typed.
        /// </summary>
        void lineName_TextChanged(object sender, EventArgs e)
        {
            if (currentLine != null)
            {
                currentLine.Name = lineName.Text;
                this.RedrawSelectedLine();
            }
        }

        /// <summary>
        /// The items are the boxed ints 0..7 added in the constructor, so the cast unboxes straight
        /// to the style index.
        /// </summary>
        void lineStyle_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (currentLine != null)
            {
                currentLine.Style = (int)lineStyle.SelectedItem;
                this.RedrawSelectedLine();
            }
        }

        /// <summary>
        /// The new line takes the IndicatorLine constructor's other defaults. It is not selected,
        /// so the property controls stay on the current line.
        /// </summary>
        void addLineButton_Click(object sender, EventArgs e)
        {
            // The name is derived from the current count, so after a removal it can repeat. For
            // example, with three lines, removing one and adding one gives a second "Line#2".
            IndicatorLine line = new IndicatorLine("Line#" + this.linesListBox.Items.Count);
            ListViewItem item = new ListViewItem(line.Name);
            item.Tag = line;
            linesListBox.Items.Add(item);
            this.UpdateRemoveButton();
        }

        /// <summary>
        /// Only the selected row is removed. With nothing selected, the click just refreshes the
        /// button state.
        /// </summary>
        void removeLineButton_Click(object sender, EventArgs e)
        {
            ListViewItem item = null;
            if (linesListBox.SelectedItems.Count > 0)
            {
                item = linesListBox.SelectedItems[0];
            }
            if (item != null)
            {
                linesListBox.Items.Remove(item);
            }
            this.UpdateRemoveButton();
        }

        /// <summary>
        /// Called after every add and remove, and after LoadLines, so the button state always
        /// matches the current row count.
        /// </summary>
        private void UpdateRemoveButton()
        {
            // Keeps at least one line, since the button is disabled when only one remains. This
            // keeps LoadLines' index 0 selection valid on later opens.
            this.removeLineButton.Enabled = (this.linesListBox.Items.Count > 1);
        }


        private System.Windows.Forms.ListView linesListBox;
        private System.Windows.Forms.ColumnHeader columnNamesHearder;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button addLineButton;
        private System.Windows.Forms.Button removeLineButton;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Button ApplyButton;
        private System.Windows.Forms.Label columnPropertyLabel;
        private System.Windows.Forms.GroupBox linePropertiesGroupBox;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Button getColorButton;
        /// <summary>
        /// A label used as a color swatch. Its BackColor is the color shown to the user and the
        /// starting color of the picker.
        /// </summary>
        private System.Windows.Forms.Label lineColor;
        private System.Windows.Forms.ComboBox lineStyle;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private Crownwood.DotNetMagic.Controls.StatusBarControl statusBarControl1;
        private Crownwood.DotNetMagic.Controls.StatusPanel statusPanel1;
        private System.Windows.Forms.ProgressBar progressBar1;
        private com.bravoro.zendetro.controls.element.PFNumeric lineWidth;
        private TextBox lineName;
    }
}
