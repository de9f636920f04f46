/*
 * Declares a void callback that takes one string value.
 */
using System.Drawing.Drawing2D;
using System.Windows.Forms;


using com.bravoro.zendetro.controls.panels;

namespace com.bravoro.zendetro.controls.panels
{
	public delegate void OEParamChangedHandle( string value );
}
