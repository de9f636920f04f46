using System;
using System.Collections.Generic;
using System.Windows.Forms;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.gui.element
{
	/// <summary>
	/// The suggestion popup of AdvancedComboBox: a borderless list under the combo. Moving the
	/// selection (SelectNext/SelectPrevious) or clicking an entry reports it through ItemChanged;
	/// a click also gives the focus back through LostFocuse.
	/// </summary>
	public class ToolTipForm : Form
	{
		private readonly ListBox list = new ListBox();

		public event StringHandler ItemChanged;
		public event StringHandler LostFocuse;

		public ToolTipForm()
		{
			FormBorderStyle = FormBorderStyle.None;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.Manual;
			TopMost = true;
			list.Dock = DockStyle.Fill;
			list.IntegralHeight = false;
			list.MouseClick += new MouseEventHandler(list_MouseClick);
			Controls.Add(list);
		}

		// WS_POPUP: Mono then shows the popup as a window that no window manager places or activates.
		protected override CreateParams CreateParams
		{
			get { CreateParams cp = base.CreateParams; cp.Style |= unchecked((int)0x80000000); return cp; }
		}

		protected override bool ShowWithoutActivation
		{
			get { return true; }
		}

		public void SetItems(List<string> items)
		{
			list.BeginUpdate();
			list.Items.Clear();
			list.Items.AddRange(items.ToArray());
			list.EndUpdate();
		}

		public void SelectNext()
		{
			if (list.Items.Count == 0)
				return;
			list.SelectedIndex = Math.Min(list.SelectedIndex + 1, list.Items.Count - 1);
			OnItemChanged();
		}

		public void SelectPrevious()
		{
			if (list.Items.Count == 0)
				return;
			list.SelectedIndex = Math.Max(list.SelectedIndex - 1, 0);
			OnItemChanged();
		}

		private void OnItemChanged()
		{
			if (ItemChanged != null && list.SelectedItem != null)
				ItemChanged(list.SelectedItem.ToString());
		}

		private void list_MouseClick(object sender, MouseEventArgs e)
		{
			int index = list.IndexFromPoint(e.Location);
			if (index < 0)
				return;
			list.SelectedIndex = index;
			OnItemChanged();
			Hide();
			if (LostFocuse != null)
				LostFocuse(list.SelectedItem.ToString());
		}
	}
}
