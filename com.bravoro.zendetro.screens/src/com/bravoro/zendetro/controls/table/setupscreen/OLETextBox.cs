using System;
using System.Windows.Forms;

namespace com.bravoro.zendetro.controls.table.setupscreen
{
	/// <summary>
	/// Text editor of an object-valued setting: text (or a file name) dragged onto it replaces
	/// its text.
	/// </summary>
	public class OLETextBox : TextBox
	{
		public OLETextBox()
		{
			AllowDrop = true;
		}

		protected override void OnDragEnter(DragEventArgs e)
		{
			base.OnDragEnter(e);
			if (e.Data.GetDataPresent(DataFormats.Text) || e.Data.GetDataPresent(DataFormats.FileDrop))
				e.Effect = DragDropEffects.Copy;
		}

		protected override void OnDragDrop(DragEventArgs e)
		{
			base.OnDragDrop(e);
			if (e.Data.GetDataPresent(DataFormats.FileDrop))
			{
				string[] files = (string[])e.Data.GetData(DataFormats.FileDrop);
				if (files != null && files.Length > 0)
					Text = files[0];
			}
			else if (e.Data.GetDataPresent(DataFormats.Text))
				Text = (string)e.Data.GetData(DataFormats.Text);
		}
	}
}
