/*
 * Five edit outcomes, implicitly numbered None = 0 through Change = 4.
 */
using System.Drawing.Drawing2D;
using System.Windows.Forms;


using com.bravoro.zendetro.controls.panels;

namespace com.bravoro.zendetro.controls.element
{
	public enum EditingCellResult { None, Cancel, Apply, Remove, Change }
}
