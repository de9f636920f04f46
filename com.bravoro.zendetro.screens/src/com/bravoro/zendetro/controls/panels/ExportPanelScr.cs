/*
 * Lets the user choose comma separated or tab separated output and a file path, then writes the
 * given table's grid to that file as UTF-8 text. ok_Click takes the typed path, or opens the save
 * dialog when the path is blank. It then passes the grid and the chosen separator to Export.
 * Export writes the visible column headers on the first line, then one line for each visible,
 * non-new row. Quote wraps any field that would break the line format.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using com.bravoro.zendetro.gui.element;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.controls.panels
{
	/// <summary>
	/// Exports the visible columns and rows of a panel's table to a text file: comma separated
	/// (CSV) or tab separated, with the column headers as the first line.
	/// </summary>
	public class ExportPanelScr : Form
	{
		private readonly SelectedTableNew table;
		private readonly RadioButton csvRadio = new RadioButton();
		private readonly RadioButton tabRadio = new RadioButton();
		private readonly TextBox fileTextBox = new TextBox();

		public ExportPanelScr(SelectedTableNew table)
		{
			this.table = table;
			Text = Resources.getResource("Export");
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			MaximizeBox = MinimizeBox = false;
			ShowInTaskbar = false;
			ClientSize = new Size(380, 120);

			csvRadio.Text = "CSV";
			csvRadio.Checked = true;
			csvRadio.Location = new Point(10, 10);
			tabRadio.Text = Resources.getResource("Text (tab separated)");
			tabRadio.Location = new Point(120, 10);
			tabRadio.AutoSize = true;
			fileTextBox.Location = new Point(10, 45);
			fileTextBox.Width = 280;
			Button browse = new Button();
			browse.Text = "...";
			browse.Location = new Point(300, 43);
			browse.Width = 70;
			browse.Click += new EventHandler(browse_Click);
			Button ok = new Button();
			ok.Text = Resources.getResource("OK");
			ok.Location = new Point(214, 85);
			ok.Click += new EventHandler(ok_Click);
			Button cancel = new Button();
			cancel.Text = Resources.getResource("Cancel");
			cancel.DialogResult = DialogResult.Cancel;
			cancel.Location = new Point(296, 85);
			Controls.AddRange(new Control[] { csvRadio, tabRadio, fileTextBox, browse, ok, cancel });
			AcceptButton = ok;
			CancelButton = cancel;
		}

		private void browse_Click(object sender, EventArgs e)
		{
			SaveFileDialog dialog = new SaveFileDialog();
			// The filter is chosen from the radio button checked when browsing. Switching the
			// format afterwards does not change a file name that has already been picked.
			dialog.Filter = csvRadio.Checked ? "CSV files(*.csv)|*.csv|All files(*.*)|*.*" : "Text files(*.txt)|*.txt|All files(*.*)|*.*";
			if (dialog.ShowDialog() == DialogResult.OK)
				fileTextBox.Text = dialog.FileName;
		}

		private void ok_Click(object sender, EventArgs e)
		{
			// A blank path opens the save dialog. If the path is still blank afterwards, for
			// example because the user cancelled, nothing is written and the dialog stays open.
			if (fileTextBox.Text.Trim().Length == 0)
			{
				browse_Click(sender, e);
				if (fileTextBox.Text.Trim().Length == 0)
					return;
			}
			// WriteAllText replaces any existing file. DialogResult is set, which closes the
			// dialog, only after the write returns.
			File.WriteAllText(fileTextBox.Text.Trim(), Export(table.table, csvRadio.Checked ? "," : "\t"), Encoding.UTF8);
			DialogResult = DialogResult.OK;
		}

		/// <summary>The visible columns of the visible rows, header line first.</summary>
		internal static string Export(DataGridView grid, string separator)
		{
			StringBuilder text = new StringBuilder();
			bool first = true;
			// The first flag puts the separator only between visible columns. For example, columns
			// A, hidden B and C with "," give the header line "A,C".
			foreach (DataGridViewColumn column in grid.Columns)
			{
				if (!column.Visible)
					continue;
				if (!first)
					text.Append(separator);
				text.Append(Quote(column.HeaderText, separator));
				first = false;
			}
			text.AppendLine();
			foreach (DataGridViewRow row in grid.Rows)
			{
				// IsNewRow skips the empty entry row that the grid shows for adding data.
				if (!row.Visible || row.IsNewRow)
					continue;
				first = true;
				foreach (DataGridViewColumn column in grid.Columns)
				{
					if (!column.Visible)
						continue;
					if (!first)
						text.Append(separator);
					// The cell is looked up by the column's position in grid.Columns.
					// FormattedValue gives the displayed text, and a null value becomes an empty
					// field.
					object value = row.Cells[column.Index].FormattedValue;
					text.Append(Quote(value != null ? value.ToString() : "", separator));
					first = false;
				}
				text.AppendLine();
			}
			return text.ToString();
		}

		private static string Quote(string value, string separator)
		{
			// Only the separator, a double quote or '\n' triggers quoting; a lone '\r' does not.
			// For example, say "hi" with "," becomes "say ""hi""" with the inner quotes doubled.
			if (value.IndexOf(separator) >= 0 || value.IndexOf('"') >= 0 || value.IndexOf('\n') >= 0)
				return "\"" + value.Replace("\"", "\"\"") + "\"";
			return value;
		}
	}
}
