/*
 * Lets the user show or hide the items of the tool strip that owns this drop-down. Each time the
 * drop-down opens, it is rebuilt with one checkable entry per non-separator item, checked when
 * that item is visible. Ticking an entry changes the item's visibility. VisibledOrderValidate then
 * adjusts the separators, so hiding items leaves no doubled separators and showing them again
 * brings their separators back. Closing on an item click is cancelled, so several items can be
 * toggled in one opening.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.controls.element
{
	/// <summary>
	/// Description of ToolStripCustomiseMenuItem.
	/// </summary>
	public class ToolStripCustomiseMenuItem : ToolStripDropDownButton
	{
		ContextMenuStrip cms =new ContextMenuStrip();
		public ToolStripCustomiseMenuItem()
		  :base((" "+Resources.getResource("addRemoveButton")+" "))
		{
			// Keeps this button in the overflow area of the owning strip at all times.
			Overflow = ToolStripItemOverflow.Always;
			DropDown = GetContextMenu() as ToolStripDropDown;
		}
		
        /// <summary>
        /// Each call also subscribes DropDownOpening on this item again; the constructor makes the
        /// only call shown, so the rebuild handler is attached once.
        /// </summary>
        internal ContextMenuStrip GetContextMenu()
        {
            ContextMenuStrip contextMenu = new ContextMenuStrip();
            contextMenu.ShowCheckMargin =true ;
			contextMenu.ShowImageMargin = true ;
            contextMenu.Closing += new ToolStripDropDownClosingEventHandler(ContextMenu_Closing);
            contextMenu.Opening += new System.ComponentModel.CancelEventHandler(ContextMenu_Opening);
            DropDownOpening += new EventHandler(ToolStripCustomiseMenuItem_DropDownOpening);
            return contextMenu;
        }

        void ContextMenu_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }

        /// <summary>
        /// The list is cleared and rebuilt from the owner's current items, so it reflects items
        /// added or removed since the last opening. Items implementing AccessToolStripItem with
        /// IsAccess false are left out; items of other types are always listed.
        /// </summary>
        void ToolStripCustomiseMenuItem_DropDownOpening(object sender, EventArgs e)
        {
            this.DropDownItems.Clear();
            if (this.Owner == null)
                return;
            MyToolStripCheckedMenuItem ddi;
            foreach (ToolStripItem tsi in this.Owner.Items)
            {
                if (!(tsi is ToolStripSeparator) && tsi != this )
                {
                    ddi = new MyToolStripCheckedMenuItem(tsi);
                    // The entry starts checked and already listens for CheckedChanged. Setting it
                    // false here for a hidden item therefore fires the handler once, which hides
                    // the item again and reruns the separator pass.
                    ddi.Checked = tsi.Visible;
                    if (!(tsi is AccessToolStripItem) || ((AccessToolStripItem)tsi).IsAccess)
                        this.DropDownItems.Add(ddi);
                }
            }
        }

        void ContextMenu_Closing(object sender, ToolStripDropDownClosingEventArgs e)
        {
            // Clicking an entry would normally close the menu. Cancelling only that reason keeps
            // the menu open, while other reasons, such as clicking elsewhere, still close it.
            if (e.CloseReason == ToolStripDropDownCloseReason.ItemClicked)
                e.Cancel = true;
        }


	}
	
/*
 * "Клон переключателя видимости элементов TlStripb=utton"
 */
	public class MyToolStripCheckedMenuItem : ToolStripMenuItem
	{
		ToolStripItem tsi;
		public MyToolStripCheckedMenuItem(ToolStripItem tsi):base(tsi.ToolTipText)
		{
			this.tsi = tsi;
			this.Image = tsi.Image;
			this.CheckOnClick = true;
			this.CheckState = CheckState.Checked;
			this.CheckedChanged += new EventHandler(MyToolStripCheckedMenuItem_CheckedChanged);
		}

		void MyToolStripCheckedMenuItem_CheckedChanged(object sender, EventArgs e)
		{
			// Access items are changed through IsVisability so their stored flag stays in step
			// with Visible.
			if(tsi is AccessToolStripItem)
			{
				((AccessToolStripItem)tsi).IsVisability=this.Checked;
				VisibledOrderValidate();
			}
			else
			{
				tsi.Visible=this.Checked;
				VisibledOrderValidate();
			}
		}
		/// <summary>
		/// Walks the owner's items from index 1 and applies two rules. First, a hidden separator
		/// with a visible non-separator on each side is shown again. Second, l_item holds the last
		/// visible item seen; when the current item is a visible separator and l_item is also one,
		/// l_item is hidden. Example with A, S1, B, S2, C after hiding B: at S2 the last visible
		/// item is S1, so S1 is hidden, leaving A, S2, C. Showing B again restores S1, since A and
		/// B are then both visible. Index 0 is never changed, and the item must still have an
		/// owner.
		/// </summary>
		void VisibledOrderValidate()
		{
			ToolStripItem l_item=null;
			// The loop reads Items[i+1] only when a next item exists, so a separator in the
			// last position is never shown again by the first check.
			for(int i = 1; i<tsi.Owner.Items.Count; i++)
			{
				if(tsi.Owner.Items[i] is ToolStripSeparator
				&& !tsi.Owner.Items[i].Visible
				&& tsi.Owner.Items[i-1].Visible && !(tsi.Owner.Items[i-1] is ToolStripSeparator) 
				&& i+1<tsi.Owner.Items.Count
				&& tsi.Owner.Items[i+1].Visible && !(tsi.Owner.Items[i+1] is ToolStripSeparator))
				{
					if(tsi.Owner.Items[i] is AccessToolStripItem)
						((AccessToolStripItem)tsi.Owner.Items[i]).IsVisability=true;
					else
						tsi.Owner.Items[i].Visible=true;
				}
				if(l_item!=null && tsi.Owner.Items[i] is ToolStripSeparator && tsi.Owner.Items[i].Visible && l_item is ToolStripSeparator)
				{
					if(l_item is AccessToolStripItem)
						((AccessToolStripItem)l_item).IsVisability=false;
					else
						l_item.Visible=false;
				}
				if(tsi.Owner.Items[i].Visible)
					l_item=tsi.Owner.Items[i];
			}
		}
	}
}
