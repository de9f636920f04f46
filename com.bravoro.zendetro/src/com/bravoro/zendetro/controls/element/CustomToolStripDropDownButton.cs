/*
 * A drop-down button carrying the flags the customise menu reads. IsAccess decides whether it is
 * listed, and IsVisability sets Visible together with a stored copy. Both start true. Setting
 * Visible directly leaves the stored copy unchanged.
 */
using System.Windows.Forms;
using com.bravoro.zendetro.util;
namespace com.bravoro.zendetro.controls.element
{
	/// <summary>
	/// Description of CustomToolStripDropDownButton.
	/// </summary>
	public class CustomToolStripDropDownButton: ToolStripDropDownButton, AccessToolStripItem
	{
		bool IsVisable=false;
		bool isAccess=true;
		public CustomToolStripDropDownButton()
			:base()
		{
			this.IsAccess=true;
			this.IsVisability=true;
		}
		public CustomToolStripDropDownButton(System.Drawing.Image img):this()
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
