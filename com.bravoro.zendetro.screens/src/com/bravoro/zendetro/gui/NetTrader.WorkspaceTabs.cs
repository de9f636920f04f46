using System;
using System.Collections.Generic;
using com.bravoro.zendetro.controls.element;

namespace com.bravoro.zendetro.gui
{
	/// <summary>
	/// The workspace tab strip's handlers: the lock and close icons of the selected tab, a click
	/// beside the tabs (new workspace) and a double click on a tab (rename).
	/// </summary>
	public partial class NetTrader
	{
		/// <summary>Icon 0 locks or unlocks the workspace, icon 1 closes it.</summary>
		private void OnIconMouseClick(int iconIndex)
		{
			RunWorkSpaceCommand(iconIndex);
		}

		private void OnNewTab()
		{
			NewWorkSpace(true);
		}

		private void OnTabRename(Crownwood.DotNetMagic.Controls.TabPage tb)
		{
			ShowTabPageWindow(tb);
		}
	}

	/// <summary>Orders the tool strips of a top or bottom panel: row by row (Y), then left to right (X).</summary>
	internal class HorToolsripComparer : IComparer<CustomToolStrip>
	{
		public int Compare(CustomToolStrip x, CustomToolStrip y)
		{
			int r = x.Location.Y.CompareTo(y.Location.Y);
			return r != 0 ? r : x.Location.X.CompareTo(y.Location.X);
		}
	}

	/// <summary>Orders the tool strips of a left or right panel: column by column (X), then top to bottom (Y).</summary>
	internal class VertToolStripComparer : IComparer<CustomToolStrip>
	{
		public int Compare(CustomToolStrip x, CustomToolStrip y)
		{
			int r = x.Location.X.CompareTo(y.Location.X);
			return r != 0 ? r : x.Location.Y.CompareTo(y.Location.Y);
		}
	}
}
