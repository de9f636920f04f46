/*
 * A menu item carrying the two flags the customise menu reads. IsAccess decides whether it is
 * listed, and IsVisability sets Visible together with a stored copy. Each of the four constructors
 * sets both flags to true after the base constructor runs.
 */
using System.Windows.Forms;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.controls.element
{
	/// <summary>
	/// Description of CustomToolStripMenuItem.
	/// </summary>
	public class CustomToolStripMenuItem : ToolStripMenuItem, AccessToolStripItem
	{
		bool isAccess= true;
		/// <summary>
		/// Only IsVisability updates this copy, so setting Visible directly leaves the copy out of
		/// step.
		/// </summary>
		bool IsVisable = false;		
		public CustomToolStripMenuItem():base()
		{
			this.IsAccess=true;
			this.IsVisability=true;
		}
		public CustomToolStripMenuItem(string text):base(text)
		{
			this.IsAccess=true;
			this.IsVisability=true;
		}
		public CustomToolStripMenuItem(System.Drawing.Image image):base(image)
		{
			this.IsAccess=true;
			this.IsVisability=true;
		}
		public CustomToolStripMenuItem(string text, System.Drawing.Image image):base(text, image)
		{
			this.IsAccess=true;
			this.IsVisability=true;
		}

		public bool IsAccess {
			get { return isAccess; }
			set { isAccess = value; }
		}

		public bool IsVisability {
			get { return IsVisable; }
			set { this.Visible=IsVisable = value; }
		}
	}
}
