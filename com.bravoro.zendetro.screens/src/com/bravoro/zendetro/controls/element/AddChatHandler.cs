/*
 * Declares a void callback that takes a user string and a bool.
 */
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using com.bravoro.zendetro.controls.panels;

namespace com.bravoro.zendetro.controls.element
{
	public delegate void AddChatHandler( string user, bool b );
}
