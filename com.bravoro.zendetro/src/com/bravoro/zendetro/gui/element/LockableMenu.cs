/*
 * Context menu whose firePrepare raises OnPrepare for any subscribers; nothing happens when none
 * are attached.
 */
using System;
using System.Windows.Forms;

namespace com.bravoro.zendetro.gui.element
{
	public class LockableMenu : ContextMenuStrip
	{
		public event EventHandler OnPrepare;

		public LockableMenu()
		{
		}

		public void firePrepare()
		{
			EventArgs eventargs = new EventArgs();
			if (OnPrepare != null)
			{
				OnPrepare(this, eventargs);
			}
		}
	}
}
