/*
 * Declares four user action kinds and a callback that pairs one of them with a pin string.
 */
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using com.bravoro.zendetro.controls.panels;

namespace com.bravoro.zendetro.controls.element
{
	public enum UserActionType { Info, Lock, Report, Order }

	public delegate void UserActionHandler( string pin, UserActionType actionType );

}
