/*
 * Declares a void callback that receives a single pin string.
 */
using System.Drawing.Drawing2D;
using System.Windows.Forms;


using com.bravoro.zendetro.controls.panels;

namespace com.bravoro.zendetro.controls.element
{
	public delegate void PinHandler( string pin );

}
