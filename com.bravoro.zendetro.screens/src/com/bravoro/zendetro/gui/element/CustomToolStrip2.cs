using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace com.bravoro.zendetro.controls.element
{
	/// <summary>
	/// Context menu whose access-controlled items (AccessToolStripItem) are shown only when
	/// allowed: each time it opens, such an item is visible when its IsVisability is set and
	/// enabled only when IsAccess is set as well.
	/// </summary>
	public class CustomToolStrip2 : ContextMenuStrip
	{
		public CustomToolStrip2()
			: base()
		{
		}

		public CustomToolStrip2(IContainer container)
			: base(container)
		{
		}

		protected override void OnOpening(CancelEventArgs e)
		{
			foreach (ToolStripItem item in Items)
			{
				AccessToolStripItem access = item as AccessToolStripItem;
				if (access != null)
				{
					item.Visible = access.IsVisability;
					if (!access.IsAccess)
						item.Enabled = false;
				}
			}
			base.OnOpening(e);
		}
	}
}
