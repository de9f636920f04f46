/*
 * Declares table callbacks and sort directions: a filter update carries a column index,
 * NewComparer rules and a useOrRule flag, a selection change carries one ITableItem, and
 * SortNothing is 0.
 */
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Collections.Generic;

using com.bravoro.zendetro.controls.panels;
using com.bravoro.zendetro.gui;
using com.bravoro.zendetro;
using com.bravoro.zendetro.gui.panel;
using com.bravoro.zendetro.gui.screen;
using NetTrader.controls.screen.filter;
using com.bravoro.zendetro.cache;

namespace com.bravoro.zendetro.gui.element
{
	public delegate void UpdateFilterHandler(int columnIndex, List<NewComparer> comparers, bool useOrRule);
	public delegate void SelectedItemChangedHandler( ITableItem item );
	public enum SortDirections { SortNothing, SortAscending, SortDescending };
}
