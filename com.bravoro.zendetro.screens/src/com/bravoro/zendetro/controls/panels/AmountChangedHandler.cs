using System.Drawing.Drawing2D;
using System.Windows.Forms;

using com.bravoro.zendetro.controls.panels;

namespace com.bravoro.zendetro.controls.panels
{
	/// <summary>
	/// Summary description for AmountChangedHandler.
	/// </summary>
	public delegate void AmountChangedHandler( double amount );
}
