/*
 * Holds the form's disposal and its designer layout: InitializeComponent creates the column list,
 * property grid, preview grid inside a bordered panel and the buttons, and wires their events to
 * the screen's handlers for selection, editing, moving, drag and drop and reset. Apply and Cancel
 * get no click handler here; their DialogResult values OK and Cancel end the dialog when it is
 * shown modally.
 */
namespace com.bravoro.zendetro.gui.screen {
	public partial class ColumnsManagerScreen : System.Windows.Forms.Form {
		/// <summary>
		/// Disposes resources used by the form.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing) {
			// Managed components are disposed only when disposing is true; base.Dispose runs in
			// both cases.
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		
		#region Windows Forms Designer generated code
		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ColumnsManagerScreen));
			this.moveItemUpButton = new System.Windows.Forms.Button();
			this.moveItemDownButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.ApplyButton = new System.Windows.Forms.Button();
			this.columnPropertyLabel = new System.Windows.Forms.Label();
			this.columnPropertyGrid = new System.Windows.Forms.PropertyGrid();
			this.previewLabel = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.columnsListBox = new System.Windows.Forms.ListView();
			this.Column = new System.Windows.Forms.ColumnHeader();
			this.useDefaultButton = new System.Windows.Forms.Button();
			this.advancedPanel3 = new com.bravoro.zendetro.gui.element.AdvancedPanel();
			this.previewDataGridView = new com.bravoro.zendetro.gui.element.AdvancedDataGridView();
			this.advancedPanel3.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.previewDataGridView)).BeginInit();
			this.SuspendLayout();
			// 
			// moveItemUpButton
			// 
			this.moveItemUpButton.Image = ((System.Drawing.Image)(resources.GetObject("moveItemUpButton.Image")));
			this.moveItemUpButton.Location = new System.Drawing.Point(238, 28);
			this.moveItemUpButton.Name = "moveItemUpButton";
			this.moveItemUpButton.Size = new System.Drawing.Size(28, 28);
			this.moveItemUpButton.TabIndex = 65;
			this.moveItemUpButton.UseVisualStyleBackColor = false;
			this.moveItemUpButton.Click += new System.EventHandler(this.moveItemUpButtonClick);
			// 
			// moveItemDownButton
			// 
			this.moveItemDownButton.Image = ((System.Drawing.Image)(resources.GetObject("moveItemDownButton.Image")));
			this.moveItemDownButton.Location = new System.Drawing.Point(238, 62);
			this.moveItemDownButton.Name = "moveItemDownButton";
			this.moveItemDownButton.Size = new System.Drawing.Size(28, 28);
			this.moveItemDownButton.TabIndex = 63;
			this.moveItemDownButton.UseVisualStyleBackColor = false;
			this.moveItemDownButton.Click += new System.EventHandler(this.moveItemDownButtonClick);
			// 
			// cancelButton
			// 
			this.cancelButton.BackColor = System.Drawing.SystemColors.ButtonFace;
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.FlatAppearance.BorderColor = System.Drawing.Color.DimGray;
			this.cancelButton.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(192)))), ((int)(((byte)(192)))));
			this.cancelButton.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Silver;
			this.cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cancelButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.cancelButton.Location = new System.Drawing.Point(430, 450);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(133, 30);
			this.cancelButton.TabIndex = 58;
			this.cancelButton.Text = "<cancel>";
			this.cancelButton.UseVisualStyleBackColor = false;
			// 
			// ApplyButton
			// 
			this.ApplyButton.BackColor = System.Drawing.SystemColors.ButtonFace;
			this.ApplyButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.ApplyButton.FlatAppearance.BorderColor = System.Drawing.Color.White;
			this.ApplyButton.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(192)))), ((int)(((byte)(192)))));
			this.ApplyButton.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Silver;
			this.ApplyButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.ApplyButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.ApplyButton.Location = new System.Drawing.Point(292, 450);
			this.ApplyButton.Name = "ApplyButton";
			this.ApplyButton.Size = new System.Drawing.Size(133, 30);
			this.ApplyButton.TabIndex = 55;
			this.ApplyButton.Text = "<apply>";
			this.ApplyButton.UseVisualStyleBackColor = false;
			// 
			// columnPropertyLabel
			// 
			this.columnPropertyLabel.Location = new System.Drawing.Point(289, 11);
			this.columnPropertyLabel.Name = "columnPropertyLabel";
			this.columnPropertyLabel.Size = new System.Drawing.Size(151, 15);
			this.columnPropertyLabel.TabIndex = 60;
			this.columnPropertyLabel.Text = "Column settings:";
			// 
			// columnPropertyGrid
			// 
			this.columnPropertyGrid.BackColor = System.Drawing.SystemColors.Control;
			this.columnPropertyGrid.CategoryForeColor = System.Drawing.Color.Navy;
			this.columnPropertyGrid.CommandsBackColor = System.Drawing.Color.White;
			this.columnPropertyGrid.HelpBackColor = System.Drawing.Color.White;
			this.columnPropertyGrid.HelpForeColor = System.Drawing.Color.Navy;
			this.columnPropertyGrid.LineColor = System.Drawing.Color.Gainsboro;
			this.columnPropertyGrid.Location = new System.Drawing.Point(292, 28);
			this.columnPropertyGrid.Name = "columnPropertyGrid";
			this.columnPropertyGrid.Size = new System.Drawing.Size(272, 385);
			this.columnPropertyGrid.TabIndex = 59;
			this.columnPropertyGrid.ToolbarVisible = false;
			this.columnPropertyGrid.ViewBackColor = System.Drawing.Color.White;
			this.columnPropertyGrid.SelectedObjectsChanged += new System.EventHandler(this.ColumnPropertyPropertyGridSelectedObjectsChanged);
			this.columnPropertyGrid.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.ColumnPropertyGridPropertyValueChanged);
			// 
			// previewLabel
			// 
			this.previewLabel.Location = new System.Drawing.Point(10, 298);
			this.previewLabel.Name = "previewLabel";
			this.previewLabel.Size = new System.Drawing.Size(61, 13);
			this.previewLabel.TabIndex = 71;
			this.previewLabel.Text = "Preview:";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(9, 11);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(210, 14);
			this.label1.TabIndex = 73;
			this.label1.Text = "Columns:";
			// 
			// columnsListBox
			// 
			this.columnsListBox.Alignment = System.Windows.Forms.ListViewAlignment.Left;
			this.columnsListBox.AllowDrop = true;
			this.columnsListBox.AutoArrange = false;
			this.columnsListBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.columnsListBox.CheckBoxes = true;
			this.columnsListBox.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
									this.Column});
			this.columnsListBox.FullRowSelect = true;
			this.columnsListBox.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this.columnsListBox.HideSelection = false;
			this.columnsListBox.LabelWrap = false;
			this.columnsListBox.Location = new System.Drawing.Point(12, 28);
			this.columnsListBox.Name = "columnsListBox";
			this.columnsListBox.ShowGroups = false;
			this.columnsListBox.Size = new System.Drawing.Size(220, 255);
			this.columnsListBox.TabIndex = 76;
			this.columnsListBox.UseCompatibleStateImageBehavior = false;
			this.columnsListBox.View = System.Windows.Forms.View.Details;
			this.columnsListBox.DragEnter += new System.Windows.Forms.DragEventHandler(this.ColumnsListBoxDragEnter);
			this.columnsListBox.DragDrop += new System.Windows.Forms.DragEventHandler(this.columnsListBox_DragDrop);
			this.columnsListBox.SelectedIndexChanged += new System.EventHandler(this.ColumnsListBoxSelectedIndexChanged);
			this.columnsListBox.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ColumnsListBoxMouseUp);
			this.columnsListBox.MouseMove += new System.Windows.Forms.MouseEventHandler(this.columnsListBox_MouseMove);
			this.columnsListBox.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ColumnsListBoxMouseDown);
			// 
			// Column
			// 
			this.Column.Width = 200;
			// 
			// useDefaultButton
			// 
			this.useDefaultButton.BackColor = System.Drawing.SystemColors.ButtonFace;
			this.useDefaultButton.FlatAppearance.BorderColor = System.Drawing.Color.White;
			this.useDefaultButton.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(192)))), ((int)(((byte)(192)))));
			this.useDefaultButton.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Silver;
			this.useDefaultButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.useDefaultButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.useDefaultButton.Location = new System.Drawing.Point(13, 450);
			this.useDefaultButton.Name = "useDefaultButton";
			this.useDefaultButton.Size = new System.Drawing.Size(133, 30);
			this.useDefaultButton.TabIndex = 77;
			this.useDefaultButton.Text = "Reset to defaults";
			this.useDefaultButton.UseVisualStyleBackColor = false;
			this.useDefaultButton.Click += new System.EventHandler(this.UseDefaultButtonClick);
			// 
			// advancedPanel3
			// 
			this.advancedPanel3.BorderColor = System.Drawing.Color.Gray;
			this.advancedPanel3.Controls.Add(this.previewDataGridView);
			this.advancedPanel3.Location = new System.Drawing.Point(12, 314);
			this.advancedPanel3.Name = "advancedPanel3";
			this.advancedPanel3.Size = new System.Drawing.Size(220, 100);
			this.advancedPanel3.TabIndex = 70;
			// 
			// previewDataGridView
			// 
			this.previewDataGridView.AllowUserAddRows = false;
			this.previewDataGridView.AllowUserToAddRows = false;
			this.previewDataGridView.AllowUserToDeleteRows = false;
			this.previewDataGridView.AllowUserToResizeColumns = false;
			this.previewDataGridView.AllowUserToResizeRows = false;
			this.previewDataGridView.AutoShrink = true;
			this.previewDataGridView.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
			this.previewDataGridView.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
			this.previewDataGridView.BlockSorting = true;
			this.previewDataGridView.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.previewDataGridView.ColumnHeadersHeight = 22;
			this.previewDataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
			this.previewDataGridView.DefaultGroupCollapsed = false;
			this.previewDataGridView.DefaultTotalAlignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
			this.previewDataGridView.DefaultTotalBackColor = System.Drawing.Color.AliceBlue;
			this.previewDataGridView.DefaultTotalForeColor = System.Drawing.Color.Black;
			this.previewDataGridView.DelRowByDelKey = false;
			this.previewDataGridView.EnableEditing = true;
			this.previewDataGridView.EnableHeadersVisualStyles = false;
			this.previewDataGridView.HiddenTotal = false;
			this.previewDataGridView.Location = new System.Drawing.Point(1, 1);
			this.previewDataGridView.MultiSelect = false;
			this.previewDataGridView.Name = "previewDataGridView";
			this.previewDataGridView.NeedCallComboEvent = true;
			this.previewDataGridView.NeedCallNumericEvent = true;
			this.previewDataGridView.ReadOnly = true;
			this.previewDataGridView.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
			this.previewDataGridView.RowHeadersWidth = 100;
			this.previewDataGridView.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
			this.previewDataGridView.ScrollShow = true;
			this.previewDataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.previewDataGridView.ShowGrid = true;
			this.previewDataGridView.ShowTotal = false;
			this.previewDataGridView.Size = new System.Drawing.Size(218, 98);
			this.previewDataGridView.TabIndex = 69;
			this.previewDataGridView.ValueDownBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(192)))), ((int)(((byte)(255)))));
			this.previewDataGridView.ValueDownForeColor = System.Drawing.Color.Black;
			this.previewDataGridView.ValueNoChangeForeColor = System.Drawing.Color.Black;
			this.previewDataGridView.ValueUpBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(255)))), ((int)(((byte)(128)))));
			this.previewDataGridView.ValueUpForeColor = System.Drawing.Color.Black;
			// 
			// ColumnsManagerScreen
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(581, 495);
			this.Controls.Add(this.useDefaultButton);
			this.Controls.Add(this.columnsListBox);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.previewLabel);
			this.Controls.Add(this.advancedPanel3);
			this.Controls.Add(this.moveItemUpButton);
			this.Controls.Add(this.moveItemDownButton);
			this.Controls.Add(this.cancelButton);
			this.Controls.Add(this.ApplyButton);
			this.Controls.Add(this.columnPropertyLabel);
			this.Controls.Add(this.columnPropertyGrid);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Name = "ColumnsManagerScreen";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = com.bravoro.zendetro.util.Resources.getResource("Columns Manager");
			this.advancedPanel3.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.previewDataGridView)).EndInit();
			this.ResumeLayout(false);
		}
		
		#endregion

		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Button moveItemUpButton;
		private System.Windows.Forms.Button moveItemDownButton;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.Button ApplyButton;
		private System.Windows.Forms.Label columnPropertyLabel;
		private System.Windows.Forms.PropertyGrid columnPropertyGrid;
		private com.bravoro.zendetro.gui.element.AdvancedDataGridView previewDataGridView;
		private System.Windows.Forms.Label previewLabel;
		private com.bravoro.zendetro.gui.element.AdvancedPanel advancedPanel3;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ListView columnsListBox;
		private System.Windows.Forms.ColumnHeader Column;
		private System.Windows.Forms.Button useDefaultButton;
	}
}
