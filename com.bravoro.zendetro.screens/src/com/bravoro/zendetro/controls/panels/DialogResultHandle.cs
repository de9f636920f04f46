/*
 * Declares a callback that forwards a Windows Forms DialogResult to its subscribers.
 */
using System.Windows.Forms;

namespace com.bravoro.zendetro.controls.panels
{
	public delegate void DialogResultHandle( DialogResult result );
}
