/*
 * Declares two parameterless movement commands, MoveUp and MoveDown, for an edit cell.
 */
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace com.bravoro.zendetro.gui.element
{
	public interface IAdvancedEditCell
	{
		void MoveDown();

		void MoveUp();
	}
}
