/*
 * A tool strip button carrying the two flags the customise menu reads. IsAccess decides whether
 * the button is listed there, and IsVisability sets Visible along with a stored copy. The
 * constructors start both as true, and only IsVisability updates the stored copy.
 */
using System.Windows.Forms;
using com.bravoro.zendetro.util;
namespace com.bravoro.zendetro.controls.element
{
	/// <summary>
	/// Description of CustomToolStripButton.
	/// </summary>
	public class CustomToolStripButton : ToolStripButton, AccessToolStripItem
	{
		bool IsVisable=false;
		bool isAccess=true;
		public CustomToolStripButton():base()
		{
			this.IsAccess=true;
			this.IsVisability=true;
		}
		public CustomToolStripButton(System.Drawing.Image img):this()
		{
			this.Image=img;
		}
		public bool IsVisability
		{
			get { return IsVisable; }
			set { this.Visible=IsVisable=value; }
		}
		
		public bool IsAccess
		{
			get { return isAccess; }
			set { isAccess = value; }
		}
	}
}
