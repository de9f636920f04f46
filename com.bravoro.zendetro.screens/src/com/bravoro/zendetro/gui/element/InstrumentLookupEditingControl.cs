/*
 * Lookup control adapted into a grid editing control for instrument symbols. The constructor hides
 * the lookup button, strips padding, and lays out the combo and button by hand with anchors.
 * OnResize then chooses between a combo wider than the cell and one that leaves room for the
 * button. The grid exchanges the value as the SelectedItems string. Escape and Enter from the
 * inner combo are routed to handlers of this class, while InstrumentLookupCell listens to
 * EscapePress and EnterPress.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.gui.element
{
    partial class InstrumentLookupEditingControl : Lookup, IDataGridViewEditingControl
    {
        private DataGridView dataGridView;
        private bool valueChanged;
        private int rowIndex;

        /// <summary>
        /// Subscribed by InstrumentLookupCell while the cell is being edited.
        /// </summary>
        public event StringHandler EscapePress;
        public event StringHandler EnterPress;

        public InstrumentLookupEditingControl()
        {
            this.LookupStyle = LookupStyle.Symbols;
            LookupButtonVisible = false;
            SelectedItemsChange += new StringHandler(InstrumentLookupEditingControl_SelectedItemsChange);
            this.Padding = new Padding(0, 0, 0, 0);
            this.Margin = new Padding(0, 0, 0, 0);
            // Color.Empty lets the control take its parent's background.
            this.BackColor = Color.Empty;
            if (Combo != null)
            {
                Combo.BackColor = Color.Empty;
                Combo.EscapePress += new StringHandler(Combo_EscapePress);
                Combo.EnterPress += new StringHandler(Combo_EnterPress);
                Combo.DropDownWidth = 100;
                this.MinimumSize = new Size(70, 0);
                // The button leaves docking and is pinned top-right, one pixel past the edge. The
                // combo starts at (-1, -1) and fills the remaining width.
                showLookupButton.Dock = DockStyle.None;
                showLookupButton.Top = -1;
                showLookupButton.Left = this.Width - showLookupButton.Width + 1;
                showLookupButton.Height = this.Height - 6;
                showLookupButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
                Combo.Dock = DockStyle.None;
                Combo.Location = new Point(-1, -1);
                Combo.Width = this.Width - showLookupButton.Width + 1;
                Combo.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            }
            // Applies the width rule below straight away, before any real resize.
            OnResize(null);
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // Below 100 pixels the button is hidden and the combo is made 20 pixels wider than the
            // control, so a width of 80 gives a combo of 100. From 100 pixels up the button shows
            // and the combo takes the rest, so a width of 150 with a 20-pixel button gives 131.
            if (this.Width < 100)
            {
                showLookupButton.Visible = false;
                itemsCombo.Width = this.Width + 20;
            }
            else
            {
                showLookupButton.Visible = true;
                itemsCombo.Width = this.Width - showLookupButton.Width + 1;
            }
        }

        public object EditingControlFormattedValue
        {
            get { return SelectedItems; }
            // The cast requires a string value.
            set { SelectedItems = (string)value; }
        }

        public object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context)
        {
            return EditingControlFormattedValue;
        }

        public void ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle)
        {
            // Only font and text colour come from the cell style; the background stays as the
            // constructor set it.
            this.Font = dataGridViewCellStyle.Font;
            this.ForeColor = dataGridViewCellStyle.ForeColor;
        }

        public int EditingControlRowIndex
        {
            get { return rowIndex; }
            set { rowIndex = value; }
        }

        public bool EditingControlWantsInputKey(Keys key, bool dataGridViewWantsInputKey)
        {
            // Every key, listed or not, is kept by the editor, so the grid does no key navigation
            // while it is open.
            switch (key & Keys.KeyCode)
            {
                case Keys.PageUp:
                case Keys.PageDown:
                case Keys.End:
                case Keys.Home:
                case Keys.Left:
                case Keys.Up:
                case Keys.Right:
                case Keys.Down:
                case Keys.Separator:
                case Keys.Decimal:
                case Keys.Oemcomma:
                    return true;
                default:
                    return true;
            }
        }

        public void PrepareEditingControlForEdit(bool selectAll)
        {
            // Selects the whole combo text only when the grid asks for it.
            if (selectAll)
            {
                Combo.SelectAll();
            }
        }

        public bool RepositionEditingControlOnValueChange
        {
            get { return false; }
        }

        public DataGridView EditingControlDataGridView
        {
            get { return dataGridView; }
            set { dataGridView = value; }
        }

        public bool EditingControlValueChanged
        {
            get { return valueChanged; }
            set { valueChanged = value; }
        }

        public Cursor EditingPanelCursor
        {
            get { return base.Cursor; }
        }
    }
}
