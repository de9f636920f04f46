/*
 * Declares a void callback that receives one EditingCellResult value.
 */
using System.Drawing.Drawing2D;
using System.Windows.Forms;


using com.bravoro.zendetro.controls.panels;

namespace com.bravoro.zendetro.controls.element
{
	public delegate void CancelEditHandler(EditingCellResult result);
}
