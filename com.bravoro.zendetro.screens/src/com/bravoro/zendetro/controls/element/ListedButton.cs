/*
 * Turns a system-styled button into a selector over two parallel lists, one of values and one of
 * display names. A left mouse press steps to the next entry and wraps around. The context menu,
 * built by AddItem as flat entries or grouped submenus, jumps straight to an entry. Each menu
 * entry carries as its Tag the index into the two lists, which is how clicks and the check marks
 * drawn on opening map back to a value. The shared index valueShow is -1 while nothing is
 * selected, and the button's Text is refreshed from SelectedName through updateVisuals.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace com.bravoro.zendetro.controls.element
{
    public class ListedButton : Button
    {
        /// <summary>
        /// values and valueNames are kept in step: entry i of one belongs to entry i of the other,
        /// and valueShow indexes both.
        /// </summary>
        private ArrayList values = new ArrayList();

        private ArrayList valueNames = new ArrayList();
        /// <summary>
        /// Index of the shown entry; -1 means none, and the getters treat any out-of-range index as
        /// no selection.
        /// </summary>
        private int valueShow = -1;

        public ListedButton()
        {
            this.MouseDown += new MouseEventHandler(this.ListedButton_MouseDown);
            // Each button owns its own menu, which right-click shows; Clear empties it together
            // with the lists.
            this.ContextMenuStrip = new ContextMenuStrip();
            this.ContextMenuStrip.Opening += new CancelEventHandler(this.ContextMenuStrip_Opening);
            this.FlatStyle = FlatStyle.System;
        }

        /// <summary>
        /// Appends one top-level menu entry whose Tag is the new list index, e.g. the third call
        /// tags its entry 2. Each add moves valueShow back to 0 without refreshing Text or raising
        /// ValueChanged, so a caller shows the choice with SetFirstSelected or a setter.
        /// </summary>
        public void AddItem(object value, string name, string popupName)
        {
            this.values.Add(value);
            this.valueNames.Add(name);
            ToolStripMenuItem item = new ToolStripMenuItem();
            item.Text = popupName;
            item.Tag = this.values.Count - 1;
            item.Click += new EventHandler(this.ListedButton_MenuClick);
            this.ContextMenuStrip.Items.Add(item);
            this.valueShow = 0;
        }

        /// <summary>
        /// Adds a separator and then one parent entry titled paketName, whose submenu holds one
        /// entry per value. The parent gets no Tag, which is how the Opening handler knows to look
        /// inside it. names and popupNames must be at least as long as values, or indexing throws
        /// after earlier entries were already added.
        /// </summary>
        public void AddItem(string paketName, object[] values, string[] names, string[] popupNames)
        {
            ToolStripMenuItem item = new ToolStripMenuItem();
            item.Text = paketName;
            for (int i = 0; i < values.Length; i++)
            {
                ToolStripMenuItem subItem = new ToolStripMenuItem();
                this.values.Add(values[i]);
                this.valueNames.Add(names[i]);
                subItem.Text = popupNames[i];
                subItem.Tag = this.values.Count - 1;
                item.DropDownItems.Add(subItem);
                subItem.Click += new EventHandler(this.ListedButton_MenuClick);
            }
            this.ContextMenuStrip.Items.Add(new ToolStripSeparator());
            this.ContextMenuStrip.Items.Add(item);
            this.valueShow = 0;
        }

        public void Clear()
        {
            this.values.Clear();
            this.valueNames.Clear();
            this.valueShow = -1;
            this.ContextMenuStrip.Items.Clear();
        }

        /// <summary>
        /// ArrayList.Contains matches stored values by Equals.
        /// </summary>
        public bool ContainsItem(object item)
        {
            return this.values.Contains(item);
        }

        private void ListedButton_MenuClick(object sender, EventArgs e)
        {
            ToolStripMenuItem item = (ToolStripMenuItem) sender;
            // Parent group entries have a null Tag and are ignored, so only leaf entries change
            // the selection.
            if (item.Tag != null)
            {
                this.valueShow = (int) item.Tag;
                this.updateVisuals();
                this.OnValueChanged();
            }
        }

        public event EventHandler ValueChanged;

        /// <summary>
        /// Before the menu shows, checks the entry whose Tag equals valueShow and unchecks the
        /// rest, going one level into group submenus; separators fail the cast and are skipped.
        /// </summary>
        private void ContextMenuStrip_Opening(object sender, CancelEventArgs e)
        {
            for (int i = 0; i < this.ContextMenuStrip.Items.Count; i++)
            {
                ToolStripMenuItem item = this.ContextMenuStrip.Items[i] as ToolStripMenuItem;
                if (item != null)
                {
                    if (item.Tag != null)
                    {
                        item.Checked = ((int) item.Tag) == this.valueShow;
                    }
                    else
                    {
                        for (int j = 0; j < item.DropDownItems.Count; j++)
                        {
                            ToolStripMenuItem subItem = item.DropDownItems[j] as ToolStripMenuItem;
                            if ((subItem != null) && (subItem.Tag != null))
                            {
                                subItem.Checked = ((int) subItem.Tag) == this.valueShow;
                            }
                        }
                    }
                }
            }
        }

        private void ListedButton_MouseDown(object sender, MouseEventArgs e)
        {
            // With three values, index 2 advances to 3 and wraps to 0. With no values the index
            // ends at 0, but SelectedName returns empty text and no event fires. Other mouse
            // buttons are left to the context menu.
            if (e.Button == MouseButtons.Left)
            {
                this.valueShow++;
                if (this.valueShow >= this.values.Count)
                {
                    this.valueShow = 0;
                }
                this.updateVisuals();
                if (this.values.Count > 0)
                {
                    this.OnValueChanged();
                }
            }
        }

        protected virtual void OnValueChanged()
        {
            if (this.ValueChanged != null)
            {
                this.ValueChanged(this, EventArgs.Empty);
            }
        }

        public void SetFirstSelected()
        {
            if (this.values.Count > 0)
            {
                this.valueShow = 0;
                this.updateVisuals();
                this.OnValueChanged();
            }
            else
            {
                this.Text = "";
            }
        }

        public string SelectedName
        {
            get
            {
                if ((this.valueShow < 0) || (this.valueShow >= this.valueNames.Count))
                {
                    return "";
                }
                return (string) this.valueNames[this.valueShow];
            }
            set
            {
                // IndexOf picks the first matching name, and an unknown name gives -1, which
                // empties Text; neither setter raises ValueChanged.
                this.valueShow = this.valueNames.IndexOf(value);
                this.updateVisuals();
            }
        }

        public object SelectedValue
        {
            get
            {
                if ((this.valueShow < 0) || (this.valueShow >= this.values.Count))
                {
                    return null;
                }
                return this.values[this.valueShow];
            }
            set
            {
                this.valueShow = this.values.IndexOf(value);
                this.updateVisuals();
            }
        }

        private void updateVisuals()
        {
            this.Text = this.SelectedName;
        }
    }
}
