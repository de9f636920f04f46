/*
 * Hosts a Lookup control on a ToolStrip and passes its selection changes out through this item's
 * own SelectedItemsChange event. Item loading and the selected text are delegated straight to the
 * hosted control.
 */
using System;
using System.Windows.Forms;
using com.bravoro.zendetro.gui.element;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.gui.element
{
	/// <summary>
	/// Summary description for ToolStripLookup.
	/// </summary>
	public class ToolStripLookup : ToolStripControlHost
	{
		private Lookup lookup;
        private StringHandler listQuote;

        public ToolStripLookup()
            : base(new Lookup())
        {
            lookup = Control as Lookup;
            // The control's selection change is forwarded to handlers attached to this host.
            lookup.SelectedItemsChange += new StringHandler(FireListQuote);
            lookup.Resize += new com.bravoro.zendetro.gui.element.Lookup.CustomMouseHandler(Lookup_Resize);
            // CanResize triggers the hide-and-show below so that the strip lays the host out
            // again.
            lookup.CanResize += new EventHandler(Lookup_Resize);
    	}
        // Read-only wrappers for base class controls
        public Lookup Lookup
        {
            get
            {
                return Control as Lookup;
            }
        }

        public event StringHandler SelectedItemsChange
        {
            add { listQuote += value; }
            remove { listQuote -= value; }
        }

        private void Lookup_Resize(int width)
        {
        }

		/// <summary>
		/// Hiding and showing the item makes the ToolStrip recompute its layout after the control's
		/// size changed.
		/// </summary>
		private void Lookup_Resize(object sender, EventArgs e)
		{
            // refreash compund
			this.Visible = false;
			this.Visible = true;
		}
        //---------------------------------------------------
        public void ReDraw()
        {
        }

		private void FireListQuote(string selectedItems)
		{
            // Without subscribers the change is dropped.
            if (listQuote != null)
                listQuote(selectedItems);
		}

        public void AddItemsWithClear(object[] items, bool saveChoice, string defValue)
        {
            lookup.AddItemsWithClear(items, saveChoice, defValue);
        }

		public string SelectedItems 
		{
			get
			{
				return lookup.SelectedItems;
			}

			set
			{
				lookup.SelectedItems = value;
			}
		}
	}
}
