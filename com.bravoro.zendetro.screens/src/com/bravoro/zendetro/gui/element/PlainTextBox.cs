using System.Windows.Forms;

namespace com.bravoro.zendetro.controls.element
{
	/// <summary>A flat single-line text box (single border), as the connection screens use it.</summary>
	public class PlainTextBox : TextBox
	{
		public PlainTextBox()
		{
			BorderStyle = BorderStyle.FixedSingle;
		}
	}
}
