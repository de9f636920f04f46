/*
 * Three group levels, numbered Zero = 0, First = 1 and Second = 2.
 */
using System.Drawing.Drawing2D;
using System.Windows.Forms;


namespace com.bravoro.zendetro.gui.element
{
	public enum GroupLevelEnum { Zero, First, Second };
}
