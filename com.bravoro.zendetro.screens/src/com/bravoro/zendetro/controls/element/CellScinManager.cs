/*
 * Hosts a live preview of an informer cell next to editors for its properties. The constructor
 * builds the cell, FillSettings splits the given properties between a settings table and a color
 * picker, and every edit is pushed back to the preview through setProps. Values seen by
 * FillSettings are remembered by name so CancelChanges can restore them. FillSettings must run
 * before CancelChanges, because the property list is stored only there.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using com.bravoro.zendetro;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.gui;
using com.bravoro.zendetro.gui.element;
using com.bravoro.zendetro.gui.panel;
using com.bravoro.zendetro.util;
using com.bravoro.zendetro.controls.table.setupscreen;
using com.bravoro.zendetro.controls.element.Cell_Scins;

namespace com.bravoro.zendetro.controls.element { 
public class CellScinManager : UserControl
     {
          private ArrayList properties;
          /// <summary>
          /// Filled by FillSettings with each visible property's value; a later call overwrites
          /// entries with the same name.
          /// </summary>
          private Dictionary<string, object> originalValues; //cancel changes dictionary
          private InformerCellBase previewCell; //cells show preview

          public CellScinManager()
               : base()
          {
               originalValues = new Dictionary<string, object>();
               InitializeComponent();

               // Board type picks the preview class: 1 gives InformerCell, 0 gives
               // InformerCellScin, 3 gives InformerCellIntegrall, and any other value gives
               // InformerCellOld.
               Type classCell = null;
               if (Const.getFXBoardType() == 1) {
                    classCell = typeof(InformerCell);
               } else if (Const.getFXBoardType() == 0) {
                    classCell = typeof(InformerCellScin);
               } else if (Const.getFXBoardType() == 3)  {
                    classCell = typeof(InformerCellIntegrall);
               }else{
                    classCell = typeof(InformerCellOld); 
               }
               //create and fill cell

               IInstrument instr = null;
               // Prefers the configured default symbol and falls back to the first sorted
               // instrument. With no instrument at all, the cell is built with a null Infor and is
               // never filled.
               if (!String.IsNullOrEmpty(Utils.defaultSymbol))
                    instr = BaseApplication.App.MultiDataCache.getInstrumentByName(Utils.defaultSymbol);
               if (instr == null)
               {
                    IInstrument[] inst2 = BaseApplication.App.MultiDataCache.getSortedInstruments();
                    if (inst2 != null && inst2.Length > 0)
                         instr = inst2[0];

               }

               Infor infor = null;
               if (instr != null)
                    infor = new Infor(instr, BaseApplication.App, (InformerPanel)null, BaseApplication.App.Settings);
               // The chosen class is created by reflection with the Infor as its single
               // constructor argument, so each candidate type needs such a constructor.
               Cell cell = (Cell)Activator.CreateInstance(classCell, new Object[] { infor });
               ((InformerCellBase)cell).ExternalUse();
               previewCell = (InformerCellBase)cell; 
               cell.Dock = DockStyle.Fill;
               cellPanel.Controls.Add(cell);
               //fill cell
               if (infor != null)
                    previewCell.UpdateData();

               
               // These run after InitializeComponent and replace its design-time texts and fonts
               // with localized text and 11-pixel Tahoma.
               label1.Text = Resources.getResource("cellScinManager.preview");
               label2.Text = Resources.getResource("cellScinManager.otherProperties");
               label3.Text = Resources.getResource("cellScinManager.colors");

               ////////font selection

               label2.Font = label1.Font = label3.Font = new Font("Tahoma", 11, FontStyle.Bold, GraphicsUnit.Pixel);
               colorsPropsCombo.Font = new Font("Tahoma", 11, FontStyle.Regular, GraphicsUnit.Pixel);
               setColorButton.Font = new Font("Tahoma", 11, FontStyle.Regular, GraphicsUnit.Pixel);
          }

          public void FillSettings(ArrayList properties)
          {
               if (properties == null) return;
       
               this.properties = properties;
               ArrayList otherProps = new ArrayList();
               ArrayList colorProps = new ArrayList();

               foreach (DynProperty prop in properties)
               {
                    // Hidden or unnamed properties get no editor and no saved value, though
                    // setProps still passes them to the cell as part of the full list.
                    if (prop.Group == "hidden" || String.IsNullOrEmpty(prop.Name)) continue;

                    // Type 2 marks color values, stored as ARGB integers and edited in the color
                    // panel. All other types go to the table, which is given setProps as its
                    // change callback.
                    if (prop.Type == 2) //color property
                         colorProps.Add(prop);
                    else
                         otherProps.Add(prop);
                    //set to the cancel changes dictionary
                    originalValues[prop.Name] = prop.Value;
               }

               PropertySetupScreen.FillPanelSettings(settingsTable, otherProps, null, new EmptyHandler(setProps), false);
               

               if (colorProps.Count > 0)
               {
                    colorPanel.Visible = true;
                    colorsPropsCombo.Items.Clear();
                    colorsPropsCombo.Items.AddRange(colorProps.ToArray());
                    // Selecting the first entry raises SelectedIndexChanged, which paints
                    // colorPreview with that entry's color.
                    colorsPropsCombo.SelectedIndex = 0;
               }
               else colorPanel.Visible = false;
          }

          private void  setColorButton_Click(object sender, System.EventArgs a)
          {
               DynProperty prop = colorsPropsCombo.SelectedItem as DynProperty;
               if (prop == null) return;
               //show color change dialog
               colorDialog.Color = Color.FromArgb((int)prop.Value);
               if (colorDialog.ShowDialog() == DialogResult.OK)
               {
                    prop.Value = colorDialog.Color.ToArgb();
                    //show in preview
                    colorPreview.BackColor = colorDialog.Color;
                    //show in cell
                    setProps();
               }
          }

          private void  colorsPropsCombo_SelectedIndexChanged(object sender, System.EventArgs a)
          {
               //show the color of the currently selected item
               DynProperty prop = colorsPropsCombo.SelectedItem as DynProperty;
               if (prop == null) return;
               colorPreview.BackColor = Color.FromArgb((int)prop.Value);
          }

          /// <summary>
          /// Sends the whole property list to the preview cell, not only the property that was
          /// edited.
          /// </summary>
          private void setProps()
          {
               //show in cell
               previewCell.DemoSetProperty(properties);
          }


          /// <summary>
          /// gui method: called when user click "Cancel" on parent customize screen
          /// </summary>
          public void CancelChanges()
          {
               //reset valyes to original from dictionary
               foreach (DynProperty prop in properties)
               {
                    if (prop.Group == "hidden" || String.IsNullOrEmpty(prop.Name)) continue;
                    // A property added after FillSettings has no saved value, so it keeps its
                    // current one.
                    if (!originalValues.ContainsKey(prop.Name)) continue; 

                    prop.Value = originalValues[prop.Name];
               }
               //show in cell
               setProps();
          }

          protected override void  Dispose(bool disposing) 
          {
               // components holds only the tooltip; the base class disposes the child controls as
               // members of Controls.
               if (disposing && (components != null)) 
                    components.Dispose();

               base.Dispose(disposing);
          }

          #region gui constructors definitions

          private void  InitializeComponent()
          {
               components = new System.ComponentModel.Container();
               ComponentResourceManager resources = new ComponentResourceManager(typeof(CellScinManager));
               this.label1 = new Label();
               this.colorPanel = new Panel();
               this.colorPreview = new Label();
               this.setColorButton = new Button();
               this.label3 = new Label();
               this.colorsPropsCombo = new ComboBox();
               this.propertiesPanel = new Panel();
               this.settingsTable = new TableLayoutPanel();
               this.label2 = new Label();
               this.colorDialog = new ColorDialog();
               this.toolTip1 = new ToolTip(components);
               this.cellPanel = new AdvancedPanel();
               this.pictureBox1 = new PictureBox();
               this.colorPanel.SuspendLayout();
               this.propertiesPanel.SuspendLayout();
               ((ISupportInitialize)(this.pictureBox1)).BeginInit();
               this.SuspendLayout();
               this.label1.Font = new Font("Tahoma", 8.25F, FontStyle.Bold);
               label1.ForeColor = Color.FromArgb(80, 120, 160);
               this.label1.Location = new Point(226, 5);
               this.label1.Name = "label1";
               this.label1.Size = new Size(119, 14);
               this.label1.TabIndex = 1;
               this.label1.Text = "Preview:";
               this.colorPanel.Controls.Add(this.colorPreview);
               this.colorPanel.Controls.Add(this.setColorButton);
               this.colorPanel.Controls.Add(this.label3);
               this.colorPanel.Controls.Add(this.colorsPropsCombo);
               this.colorPanel.Location = new Point(228, 207);
               this.colorPanel.Name = "colorPanel";
               this.colorPanel.Size = new Size(175, 86);
               this.colorPanel.TabIndex = 8;
               this.colorPreview.BackColor = Color.FromArgb(255, 192, 192);
               this.colorPreview.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
               this.colorPreview.Cursor = Cursors.Hand;
               this.colorPreview.Location = new Point(3, 50);
               this.colorPreview.Name = "colorPreview";
               this.colorPreview.Size = new Size(135, 21);
               this.colorPreview.TabIndex = 6;
               this.colorPreview.Click += new EventHandler(this.setColorButton_Click);
               this.colorPreview.DoubleClick += new EventHandler(this.setColorButton_Click);
               this.setColorButton.Location = new Point(144, 49);
               this.setColorButton.Name = "setColorButton";
               this.setColorButton.Size = new Size(24, 23);
               this.setColorButton.TabIndex = 7;
               this.setColorButton.Text = "...";
               this.setColorButton.UseVisualStyleBackColor = true;
               this.setColorButton.Click += new EventHandler(this.setColorButton_Click);
               this.label3.AutoSize = true;
               this.label3.Font = new Font("Tahoma", 8.25F, FontStyle.Bold);
               label3.ForeColor = Color.FromArgb(80, 120, 160);
               this.label3.Location = new Point(0, 2);
               this.label3.Name = "label3";
               this.label3.Size = new Size(45, 13);
               this.label3.TabIndex = 4;
               this.label3.Text = "Colors:";
               this.colorsPropsCombo.DropDownStyle = ComboBoxStyle.DropDownList;
               this.colorsPropsCombo.FormattingEnabled = true;
               this.colorsPropsCombo.Location = new Point(3, 21);
               this.colorsPropsCombo.Name = "colorsPropsCombo";
               this.colorsPropsCombo.Size = new Size(165, 21);
               this.colorsPropsCombo.TabIndex = 5;
               this.colorsPropsCombo.SelectedIndexChanged += new EventHandler(this.colorsPropsCombo_SelectedIndexChanged);
               this.propertiesPanel.AutoScroll = true;
               this.propertiesPanel.Controls.Add(this.settingsTable);
               this.propertiesPanel.Location = new Point(9, 28);
               this.propertiesPanel.Name = "propertiesPanel";
               this.propertiesPanel.Size = new Size(250, 299);
               this.propertiesPanel.TabIndex = 3;
               //
               // settingsTable
               //
               this.settingsTable.AutoSize = true;
               this.settingsTable.AutoSizeMode = AutoSizeMode.GrowAndShrink;
               this.settingsTable.ColumnCount = 2;
               this.settingsTable.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 48.34906F));
               this.settingsTable.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 51.65094F));
               this.settingsTable.Location = new Point(0, 0);
               this.settingsTable.MinimumSize = new Size(220, 0);
               this.settingsTable.Name = "settingsTable";
               this.settingsTable.RowCount = 1;
               this.settingsTable.RowStyles.Add(new RowStyle(SizeType.Absolute, 10F));
               this.settingsTable.Size = new Size(220, 10);
               this.settingsTable.TabIndex = 1;
               this.label2.AutoSize = true;
               this.label2.Font = new Font("Tahoma", 8.25F, FontStyle.Bold);
               label2.ForeColor = Color.FromArgb(80, 120, 160);
               this.label2.Location = new Point(8, 4);
               this.label2.Name = "label2";
               this.label2.Size = new Size(69, 13);
               this.label2.TabIndex = 2;
               this.label2.Text = "Properties:";
               this.cellPanel.BorderColor = Color.Empty;
               this.cellPanel.Location = new Point(227, 23);
               this.cellPanel.Name = "cellPanel";
               this.cellPanel.Padding = new Padding(3);
               this.cellPanel.Size = new Size(182, 154);
               this.cellPanel.TabIndex = 0;
               this.pictureBox1.Image = ((Image)(resources.GetObject("pictureBox1.Image")));
               this.pictureBox1.Location = new Point(10, 19);
               this.pictureBox1.Name = "pictureBox1";
               this.pictureBox1.Size = new Size(178, 5);
               this.pictureBox1.TabIndex = 33;
               this.pictureBox1.TabStop = false;
               this.AutoScaleMode = AutoScaleMode.None;
               this.BackColor = Color.FromArgb(240, 243, 250);
               this.Controls.Add(this.pictureBox1);
               this.Controls.Add(this.cellPanel);
               this.Controls.Add(this.colorPanel);
               this.Controls.Add(this.label2);
               this.Controls.Add(this.label1);
               this.Controls.Add(this.propertiesPanel);
               this.Name = "CellScinManager";
               this.Size = new Size(428, 340);
               this.colorPanel.ResumeLayout(false);
               this.colorPanel.PerformLayout();
               this.propertiesPanel.ResumeLayout(false);
               this.propertiesPanel.PerformLayout();
               ((ISupportInitialize)(this.pictureBox1)).EndInit();
               this.ResumeLayout(false);
               this.PerformLayout();
          }

          /// <summary>
          /// Controls created in InitializeComponent; cellPanel holds the preview cell, and
          /// settingsTable holds the editors for properties that are not colors.
          /// </summary>
          private AdvancedPanel cellPanel;
          private Label label1;
          private Panel propertiesPanel;
          private TableLayoutPanel settingsTable;
          private Label label2;
          private Panel colorPanel;
          private Label colorPreview;
          private Button setColorButton;
          private Label label3;
          private ComboBox colorsPropsCombo;
          private ColorDialog colorDialog;
          private IContainer components;
          private ToolTip toolTip1;
          private PictureBox pictureBox1;

          #endregion
     }
}
