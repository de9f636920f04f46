/*
 * A dockable panel shows a two-column grid of watched symbol names and their current values, which
 * it reads from and writes to the manager's watch storage. Rows come from four sources: the user
 * typing a name into the new-entry row, dropping a string onto the grid, restored XML settings,
 * and the manager's value notifications while it is updating. The manager's ValueChanged event
 * refreshes every row and marks changed values in red, and SymbolChanged drops the rows that
 * updating added. The isSettingValue flag is shared by the add, refresh and edit paths, so that
 * only user edits of a value cell are written back to storage.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

using com.bravoro.zendetro.controls.panels;
using com.bravoro.zendetro.gui.element;
using com.bravoro.zendetro.util;
using Bootstrap;
using App.Descriptions;
using Testing;

namespace com.bravoro.zendetro.controls.builder.panels
{
    public class WatchPanel : ApplicationPanelNew, IApplicationPanel2, IHotKeyPanel
    {
        /// <summary>
        /// Watch storage taken from the manager; it stays null when no manager exists, and then
        /// rows are never refreshed and edits are never written back.
        /// </summary>
        private TestRunner storageItem;
        private ToolStripMenuItem contextAdd;
        private ToolStripMenuItem watchDel;
        private AdvancedDataGridView watchGrid;
        private AdvancedDataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private AdvancedDataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private ToolStripMenuItem refreshMenuItem;
        /// <summary>
        /// True while code, not the user, writes a value cell, so CellValueChanged does not send
        /// that write back to storage.
        /// </summary>
        private bool isSettingValue = false;
        /// <summary>
        /// Names of rows added by watchStorageItem_OnValueChanged during a manager update, so
        /// Symbol_Changed can remove exactly those rows later.
        /// </summary>
        private List<string> rowsAddedWithTimer;

        internal WatchPanel(BaseApplication application)
            : base(application)
        {
            rowsAddedWithTimer = new List<string>();
            // Must run before Localize, which sets header text on the columns created here.
            initializeComponents();
            this.Icon = Resources.getIcon("resources.builder.icons.Watch.ico");
            this.dockState = Crownwood.DotNetMagic.Docking.State.DockBottom;
            this._floatState = false;
            this.Detached = false;
            this.EnableAdvancedTitleBar();
            UserLinkingEnabled = false;

            // Without a manager, storageItem stays null and no events are attached; destroy makes
            // the same check before detaching.
            if (Builder.Instance != null && Builder.Instance.getManager() != null)
            {
                storageItem = Builder.Instance.getManager().getWatch();
                Builder.Instance.getManager().ValueChanged += watchStorageItem_OnValueChanged;
                Builder.Instance.getManager().SymbolChanged += Symbol_Changed;
            }

            rowsAddedWithTimer = new List<string>();
            popupMenu1 = new LockableMenu();
            popupMenu1.Opening += contextMenuStrip1_Opening;
            contextAdd = new ToolStripMenuItem();
            contextAdd.Click += ItemAdd;
            watchDel = new ToolStripMenuItem();
            // The grid's own Delete-key removal is switched off in initializeComponents, so this
            // menu item holds that key.
            watchDel.ShortcutKeys = Keys.Delete;
            watchDel.Click += ItemDel;
            refreshMenuItem = new ToolStripMenuItem();
            refreshMenuItem.ShortcutKeys = Keys.Control | Keys.X;
            refreshMenuItem.Click += refreshMenuItem_Click;

            // Menu order is Add, Delete, a separator, then the clearing item, whose text comes
            // from the "clear" resource.
            popupMenu1.Items.AddRange(new ToolStripItem[]{contextAdd, watchDel, new System.Windows.Forms.ToolStripSeparator(), refreshMenuItem});

            addBottomMenu();
            // Runs last because it sets the text of the menu items created just above.
            Localize();
        }

        /// <summary>
        /// Detaches the two manager handlers attached in the constructor, so the manager's events
        /// no longer reach this panel once it is torn down.
        /// </summary>
        public override void destroy()
        {
            if (Builder.Instance != null && Builder.Instance.getManager() != null)
            {
                Builder.Instance.getManager().ValueChanged -= watchStorageItem_OnValueChanged;
                Builder.Instance.getManager().SymbolChanged -= Symbol_Changed;
            }
            base.destroy();
        }

        public override string ToString()
        {
            // Also serves as PanelName, identifying the panel to IApplicationPanel2.
            return "BUILDERWATCHPANEL";
        }

        public void Localize()
        {
            this.VisName = Resources.getResource("builder.watchform.caption");
            dataGridViewTextBoxColumn1.HeaderText = Resources.getResource("builder.watchform.name");
            dataGridViewTextBoxColumn2.HeaderText = Resources.getResource("builder.watchform.value");
            contextAdd.Text = Resources.getResource("builder.watchform.add");
            watchDel.Text = Resources.getResource("builder.watchform.delete");
            refreshMenuItem.Text = Resources.getResource("builder.watchform.clear");
        }

        public override XmlElement XmlSettings
        {
            get
            {
                // Each watched name is saved as one "variable" child of the base settings element;
                // values are not saved.
                XmlElement root = base.XmlSettings;
                for(int i = 0; i < ActiveSymbols.Length; i++)
                {
                    XmlElement symbol = XmlSaverLoader.XMLCreator.CreateElement("variable");
                    symbol.InnerText = ActiveSymbols[i];
                    root.AppendChild(symbol);
                }
                return root;
            }
            set
            {
                // Restored names get the placeholder value; real values arrive when populate calls
                // updateAllRows.
                foreach(XmlElement symbol in value.ChildNodes)
                {
                    if(symbol.Name == "variable")
                    {
                        // Child elements with any other name belong to the base settings and are
                        // left for base.XmlSettings below.
                        AddFilterSymbol(symbol.InnerText, nullCell);
                    }
                }
                base.XmlSettings = value;
            }
        }

        private void initializeComponents()
        {
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle3 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle4 = new DataGridViewCellStyle();
            this.watchGrid = new AdvancedDataGridView();
            this.dataGridViewTextBoxColumn1 = new AdvancedDataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new AdvancedDataGridViewTextBoxColumn();

            ((System.ComponentModel.ISupportInitialize)(this.watchGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // watchGrid
            // 
            this.watchGrid.AllowColumnFiltering = false;
            this.watchGrid.AllowDrop = true;
            this.watchGrid.AllowUserAddRows = true;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.WhiteSmoke;
            this.watchGrid.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            this.watchGrid.AutoShrink = true;
            this.watchGrid.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.watchGrid.BackgroundColor = System.Drawing.Color.White;
            this.watchGrid.BlockSorting = true;
            this.watchGrid.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.watchGrid.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle2.BackColor = System.Drawing.Color.WhiteSmoke;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.watchGrid.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
            this.watchGrid.ColumnHeadersHeight = 18;
            this.watchGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.watchGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
                this.dataGridViewTextBoxColumn1,
                this.dataGridViewTextBoxColumn2
            });
            this.watchGrid.DefaultGroupCollapsed = false;
            this.watchGrid.DefaultTotalAlignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.watchGrid.DefaultTotalBackColor = Color.FromArgb(240, 240, 240);
            this.watchGrid.DefaultTotalForeColor = Color.FromArgb(60, 60, 60);
            // Row removal by key is left to the Delete menu item, which carries that shortcut.
            this.watchGrid.DelRowByDelKey = false;
            this.watchGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            // Cells open for editing only when code calls BeginEdit, as ItemAdd does for the name
            // cell.
            this.watchGrid.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
            this.watchGrid.EnableEditing = true;
            this.watchGrid.GridColor = System.Drawing.Color.LightGray;
            this.watchGrid.HiddenTotal = false;
            this.watchGrid.Location = new System.Drawing.Point(0, 0);
            this.watchGrid.MultiSelect = false;
            this.watchGrid.Name = "advancedDataGridView1";
            this.watchGrid.NeedCallComboEvent = true;
            this.watchGrid.NeedCallNumericEvent = true;
            this.watchGrid.ReportHeader = null;
            this.watchGrid.RowHeadersVisible = false;
            this.watchGrid.ScrollBars = System.Windows.Forms.ScrollBars.Horizontal;
            this.watchGrid.ScrollShow = false;
            this.watchGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.watchGrid.ShowGrid = true;
            this.watchGrid.ShowTotal = false;
            this.watchGrid.Size = new System.Drawing.Size(292, 273);
            this.watchGrid.TabIndex = 1;
            this.watchGrid.ValueDownBackColor = Color.FromArgb( 255, 170, 170 );
            this.watchGrid.ValueDownForeColor = Color.Black;
            this.watchGrid.ValueNoChangeForeColor = Color.Black;
            this.watchGrid.ValueUpBackColor = Color.FromArgb( 192, 255, 192 );
            this.watchGrid.ValueUpForeColor = Color.Black;
            // Edits start the storage round trip in CellValueChanged, and a drop of a string adds
            // it as a watched name.
            watchGrid.CellValueChanged += CellValueChanged;
            watchGrid.DragEnter += DragEnter;
            watchGrid.DragDrop += DragDrop;
            // 
            // dataGridViewTextBoxColumn1
            // 
            dataGridViewCellStyle3.Format = "N2";
            this.dataGridViewTextBoxColumn1.AllowGrouping = true;
            this.dataGridViewTextBoxColumn1.BarType = AdvancedDataGridViewTextBoxColumnViewModeBarType.Absolute;
            this.dataGridViewTextBoxColumn1.BarTypeRelativeColumn = 0;
            this.dataGridViewTextBoxColumn1.BarTypeRelativeValue = 0;
            this.dataGridViewTextBoxColumn1.ColouringMode = ColouringModes.None;
            this.dataGridViewTextBoxColumn1.DefaultCellStyle = dataGridViewCellStyle3;
            this.dataGridViewTextBoxColumn1.FillWeight = 91.37056F;
            this.dataGridViewTextBoxColumn1.FormatPrice = false;
            this.dataGridViewTextBoxColumn1.HeaderText = "builder.watchform.name";
            this.dataGridViewTextBoxColumn1.Hidden = false;
            this.dataGridViewTextBoxColumn1.Name = "NameColumn";
            this.dataGridViewTextBoxColumn1.ShowTotal = false;
            this.dataGridViewTextBoxColumn1.SignificantValueColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.dataGridViewTextBoxColumn1.SignificantValueFont = new System.Drawing.Font("Arial", 10F);
            this.dataGridViewTextBoxColumn1.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.dataGridViewTextBoxColumn1.SortRule = AdvancedDataGridViewTextBoxColumnSortRule.Text;
            this.dataGridViewTextBoxColumn1.TotalAlignment = DataGridViewContentAlignment.NotSet;
            this.dataGridViewTextBoxColumn1.TotalBackColor = Color.Empty;
            this.dataGridViewTextBoxColumn1.TotalFont = null;
            this.dataGridViewTextBoxColumn1.TotalForeColor = Color.Empty;
            this.dataGridViewTextBoxColumn1.TotalText = null;
            this.dataGridViewTextBoxColumn1.TotalType = AdvancedDataGridViewTextBoxColumnTotalType.Sum;
            this.dataGridViewTextBoxColumn1.UseFiltering = false;
            this.dataGridViewTextBoxColumn1.ViewMode = AdvancedDataGridViewTextBoxColumnViewModes.Data;
            // 
            // dataGridViewTextBoxColumn2
            // 
            dataGridViewCellStyle4.Format = "N2";
            this.dataGridViewTextBoxColumn2.AllowGrouping = true;
            this.dataGridViewTextBoxColumn2.BarType = AdvancedDataGridViewTextBoxColumnViewModeBarType.Absolute;
            this.dataGridViewTextBoxColumn2.BarTypeRelativeColumn = 0;
            this.dataGridViewTextBoxColumn2.BarTypeRelativeValue = 0;
            this.dataGridViewTextBoxColumn2.ColouringMode = ColouringModes.None;
            this.dataGridViewTextBoxColumn2.DefaultCellStyle = dataGridViewCellStyle4;
            this.dataGridViewTextBoxColumn2.FillWeight = 108.6294F;
            this.dataGridViewTextBoxColumn2.FormatPrice = false;
            this.dataGridViewTextBoxColumn2.HeaderText = "builder.watchform.value";
            this.dataGridViewTextBoxColumn2.Hidden = false;
            this.dataGridViewTextBoxColumn2.Name = "ValueColumn";
            this.dataGridViewTextBoxColumn2.ShowTotal = false;
            this.dataGridViewTextBoxColumn2.SignificantValueColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.dataGridViewTextBoxColumn2.SignificantValueFont = new System.Drawing.Font("Arial", 10F);
            this.dataGridViewTextBoxColumn2.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.dataGridViewTextBoxColumn2.SortRule = AdvancedDataGridViewTextBoxColumnSortRule.Text;
            this.dataGridViewTextBoxColumn2.TotalAlignment = DataGridViewContentAlignment.NotSet;
            this.dataGridViewTextBoxColumn2.TotalBackColor = Color.Empty;
            this.dataGridViewTextBoxColumn2.TotalFont = null;
            this.dataGridViewTextBoxColumn2.TotalForeColor = Color.Empty;
            this.dataGridViewTextBoxColumn2.TotalText = null;
            this.dataGridViewTextBoxColumn2.TotalType = AdvancedDataGridViewTextBoxColumnTotalType.Sum;
            this.dataGridViewTextBoxColumn2.UseFiltering = false;
            this.dataGridViewTextBoxColumn2.ViewMode = AdvancedDataGridViewTextBoxColumnViewModes.Data;
            // 
            // WatchPanel
            // 
            this.ClientSize = new System.Drawing.Size(292, 273);
            this.Controls.Add(this.watchGrid);
            this.Name = "WatchPanel";
            ((System.ComponentModel.ISupportInitialize)(this.watchGrid)).EndInit();
            this.ResumeLayout(false);

        }

        public override void populate()
        {
            base.populate();
            // Fills every existing row from storage without red marking, for example after XML
            // settings restored only the names.
            updateAllRows(false);
        }

        /// <summary>
        /// Returns the first selected row, or null when nothing is selected or the selection is the
        /// new-entry row, so Delete never targets that row.
        /// </summary>
        private DataGridViewRow selectedRow
        {
            get
            {
                if (watchGrid.SelectedRows != null && watchGrid.SelectedRows.Count > 0)
                {
                    DataGridViewRow row = watchGrid.SelectedRows[0];
                    return row.IsNewRow ? null : row;
                }
                return null;
            }
        }

        private string[] ActiveSymbols
        {
            get
            {
                // Every row except the last is taken, since the last row is the new-entry row
                // while user row-adding is on; with names "a", "b" and the entry row, RowsCount is
                // 3 and the result is {"a", "b"}.
                string[] res = new string[watchGrid.RowsCount - 1];
                for(int i = 0; i < watchGrid.RowsCount - 1; i++)
                {
                    res[i] = watchGrid.Rows[i].Cells[0].Value.ToString();
                }
                return res;
            }
        }

        /// <summary>
        /// Adds a row with a name and a display value, with the flag raised so the value write is
        /// not sent to storage.
        /// </summary>
        private void AddFilterSymbol(string sym, string value)
        {
            isSettingValue = true;
            // The name cell still raises CellValueChanged, which calls updateRow and may replace
            // the given value with the stored one.
            watchGrid.AddRow(sym, value);
            isSettingValue = false;
            // The value cell of the row at NewRowIndex is then made read-only.
            var rowToUpdate = watchGrid.Rows[watchGrid.NewRowIndex];
            rowToUpdate.Cells[1].ReadOnly = true;
        }

        /// <summary>
        /// contextMenuStrip1 - loading event handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void contextMenuStrip1_Opening(object sender, CancelEventArgs e)
        {
            // Delete is offered only for a real selected row, and clearing only when some row
            // besides the new-entry row exists.
            watchDel.Enabled = selectedRow != null;
            refreshMenuItem.Enabled = watchGrid.RowCount > 1;
        }

        /// <summary>
        /// Event handler of clicking on "Add Symbol" menu item
        /// </summary>
        private void ItemAdd(object sender, EventArgs e)
        {
            // Starts editing the name cell of the new-entry row; nothing happens when the grid has
            // no such row or cannot select it.
            if (watchGrid.NewRowIndex > -1 && watchGrid.SelectNewRow())
            {
                DataGridViewRow newRow = watchGrid.Rows[watchGrid.NewRowIndex];
                watchGrid.CurrentCell = newRow.Cells[0];
                watchGrid.BeginEdit(false);
            }
        }

        private void ItemDel(object sender, EventArgs e)
        {
            if (selectedRow != null)
            {
                watchGrid.Rows.Remove(selectedRow);
            }
        }

        /// <summary>
        /// Removes all rows but keeps the new-entry row when it exists.
        /// </summary>
        private void refreshMenuItem_Click(object sender, EventArgs e)
        {
            // With an entry row it is last, so removal always takes the row just above it: with
            // three names and the entry row, RowsCount goes 4, 3, 2, 1 removing indexes 2, 1, 0,
            // and the loop stops at 1. Without it, the limit 1 removes the last row until none is
            // left.
            int rowLimit = watchGrid.NewRowIndex > -1 ? 2 : 1;

            while(watchGrid.RowsCount >= rowLimit)
            {
                watchGrid.Rows.RemoveAt(watchGrid.RowsCount - rowLimit);
            }
        }

        private void DragEnter( object sender, DragEventArgs e )
        {
            // Only string data may be dropped; any other payload is refused with no effect.
            e.Effect = e.Data.GetDataPresent( typeof(string) ) ? DragDropEffects.Move : DragDropEffects.None;
        }

        private void DragDrop( object sender, DragEventArgs e )
        {
            if( e.Data.GetDataPresent( typeof(string) ) )
            {
                string symbol = (string)e.Data.GetData( typeof(string) );
                // The dropped text is used as the symbol name, with the placeholder value until
                // updateRow fills it in.
                AddFilterSymbol( symbol, nullCell );
            }
        }

        private void CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // A changed name only reloads that row's value from storage, and this branch does not
            // check isSettingValue.
            if (e.ColumnIndex == 0)
            {
                updateRow(e.RowIndex, false);
            }
            else if (e.ColumnIndex == 1 && e.RowIndex >= 0 && e.RowIndex < watchGrid.RowCount && !isSettingValue)
            {
                DataGridViewRow row = watchGrid.Rows[e.RowIndex];

                if (storageItem != null && row.Cells[0].Value != null && row.Cells[1].Value != null)
                {
                    string id = row.Cells[0].Value.ToString();
                    string value  = row.Cells[1].Value.ToString();

                    // After the write, every row is reloaded, since one assignment may change
                    // other watched values too.
                    storageItem.setValueById(id, value);
                    updateAllRows(false);
                }
            }
        }

        private string nullCell
        {
            // Placeholder shown for a name that storage does not resolve: the localized "null"
            // text between angle brackets.
            get { return "<" + Resources.getResource("builder.watchform.null") + ">"; }
        }

        /// <summary>
        /// Writes a value into the row only when it differs, and colours the row red only when it
        /// changed and marking is asked for. With "5" shown and "6" arriving with needMark true,
        /// the row turns red; a later refresh still bringing "6" turns it back to black.
        /// </summary>
        private void setCellStyle(DataGridViewRow r, string what, bool needMark)
        {
            var hasChanged = r.Cells[1].Value == null || r.Cells[1].Value.ToString() != what;
            if (hasChanged)
            {
                // The flag keeps this programmatic write from being taken as a user edit and
                // pushed back into storage, which would call updateAllRows again. It is put back
                // as it was: a row being added (AddFilterSymbol) holds it for its value cell too.
                bool setting = isSettingValue;
                isSettingValue = true;
                r.Cells[1].Value = what;
                isSettingValue = setting;
            }
            r.DefaultCellStyle.ForeColor = (hasChanged && needMark) ? Color.Red : Color.Black;
        }

        private void updateRow(int index, bool needMark)
        {
            // Skips out-of-range indexes, the new-entry row, and every row when there is no
            // storage.
            if (storageItem != null && index >= 0 && index < watchGrid.RowsCount && index != watchGrid.NewRowIndex)
            {
                DataGridViewRow row = watchGrid.Rows[index];
                // An empty name cell is looked up as an empty string.
                string symbol = row.Cells[0].Value != null ? row.Cells[0].Value.ToString() : "";
                bool isReadOnly;
                // Storage decides per name whether the value may be edited, and the value cell's
                // ReadOnly is set from that answer.
                com.bravoro.zendetro.interpvariables.SpecialVariableItemBase interpItem = storageItem.getInterpretableById(symbol, true, out isReadOnly, true);
                row.Cells[1].ReadOnly = isReadOnly;
                // A name with no matching item shows the placeholder instead of a value.
                string lastValue = interpItem != null ? storageItem.getValue(interpItem) : nullCell;
                setCellStyle(row, lastValue, needMark);
            }
        }

        private void updateAllRows(bool needMark)
        {
            for (int i = 0; i < watchGrid.RowsCount; i++)
            {
                updateRow(i, needMark);
            }
        }

        /// <summary>
        /// Collects the names of all rows, skipping rows whose name cell is empty, such as the
        /// new-entry row.
        /// </summary>
        private List<string> getRowsIds()
        {
            List<string> ids = new List<string>(watchGrid.RowsCount);
            for (int i = 0; i < watchGrid.RowsCount; i++)
            {
                DataGridViewRow row = watchGrid.Rows[i];
                var currentId = row.Cells[0].Value;
                if (currentId != null)
                {
                    ids.Add(currentId.ToString());
                }
            }
            return ids;
        }

        /// <summary>
        /// While the manager is updating, each storage variable not yet shown is added as a row and
        /// recorded in rowsAddedWithTimer; every row is then refreshed with red marking, so values
        /// changed by the notification stand out.
        /// </summary>
        private void watchStorageItem_OnValueChanged(StartupController sender, ScriptWarningEventArgs a)
        {
            if (Builder.Instance.getManager().isUpdating())
            {
                var existing = getRowsIds();
                var curVars = storageItem.getVarsIds();
                foreach (var newId in curVars.Keys)
                {
                    if (!existing.Contains(newId))
                    {
                        // The value supplied by storage is shown at once, before the refresh
                        // below.
                        AddFilterSymbol(newId, curVars[newId]);
                        rowsAddedWithTimer.Add(newId);
                    }
                }
            }
            updateAllRows(true);
        }

        /// <summary>
        /// Removes the rows that were added during an update, then reloads the remaining rows
        /// without marking.
        /// </summary>
        private void Symbol_Changed(object sender, EventArgs a)
        {
            // The loop ends early once every recorded name has been removed.
            for (int i = 0; rowsAddedWithTimer.Count > 0 && i < watchGrid.RowsCount; i++)
            {
                DataGridViewRow row = watchGrid.Rows[i];
                var varNameCell = row.Cells[0].Value;
                if (varNameCell != null)
                {
                    var idString = varNameCell.ToString();
                    if (rowsAddedWithTimer.Contains(idString))
                    {
                        // A name is forgotten as its row goes, so a second row with the same name
                        // is kept.
                        rowsAddedWithTimer.Remove(idString);
                        watchGrid.RemoveRow(i);
                        // Removal shifts the next row into index i, so i is stepped back to
                        // examine that row too.
                        i -= 1;
                    }
                }
            }
            updateAllRows(false);
        }

        #region IApplicationPanel2 Members
        public string PanelName
        {
            get
            {
                return this.ToString();
            }
        }
        #endregion

        #region IHotKeyPanel Members
        public List<HotKeyActionBase> PanelHotKeys
        {
            get
            {
                // A new list is built on each call; it holds only the clearing menu item as a
                // hot-key action.
                List<HotKeyActionBase> res = new List<HotKeyActionBase> { new MenuItemHotKeyAction(refreshMenuItem) };
                return res;
            }
        }
        #endregion

        public void Panel_KeyUp(object sender, KeyEventArgs e)
        {
            // Events already handled elsewhere are ignored.
            if (e.Handled)
                return;

            // The clearing shortcut is handled here, and any other key goes on to the builder when
            // one exists.
            if (e.KeyData == refreshMenuItem.ShortcutKeys)
            {
                refreshMenuItem_Click(sender, e);
                e.Handled = true;
                return;
            }
            if (Builder.Instance != null)
                Builder.Instance.Panel_KeyUp(sender, e);
        }
    }
}
