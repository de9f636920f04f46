/*
 * A separator carrying the customise-menu flags: IsAccess, plus IsVisability, which sets Visible
 * along with a stored copy. Both start true.
 */
using System.Windows.Forms;
using com.bravoro.zendetro.util;
namespace com.bravoro.zendetro.controls.element
{
	/// <summary>
	/// Description of CustomToolStripSeparator.
	/// </summary>
	public class CustomToolStripSeparator: ToolStripSeparator, AccessToolStripItem
	{
		bool IsVisable=false;
		bool isAccess=true;	
		public CustomToolStripSeparator():base()
		{
			this.IsAccess=true;
			this.IsVisability=true;
		}
		
		public bool IsVisability
		{
			get { return IsVisable; }
			set { this.Visible=IsVisable=value; }
		}
		public bool IsAccess {
			get { return isAccess; }
			set { isAccess = value; }
		}
	}
}
