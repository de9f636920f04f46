/*
 * Text cell that shows its value as asterisks and masks typing while it is edited, while the
 * stored value stays plain.
 */
namespace com.bravoro.zendetro.gui.element
{
	using System.Windows.Forms;
	using System.ComponentModel;

	public class PasswordCell: System.Windows.Forms.DataGridViewTextBoxCell
	{
		public PasswordCell()
		{

		}


		protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle, TypeConverter valueTypeConverter, TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context)
		{
			if (value == null)
			{
				return "";
			}
			// Writes one asterisk per character, so "abc" shows as "***" and the length is still
			// visible. Null shows as empty.
			return new string('*', value.ToString().Length);
		}

		public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
		{
			object raw = GetValue(rowIndex);
			// The editor gets the raw value, not the masked display text, so editing starts from
			// the real characters.
			base.InitializeEditingControl (rowIndex, raw == null ? "" : raw.ToString(), dataGridViewCellStyle);
			TextBox tbox = DataGridView.EditingControl as TextBox;
			if (tbox != null)
			{
				tbox.PasswordChar = '*';
			}
		}

		public override void DetachEditingControl()
		{
			// The editing TextBox is fetched before base detaches it, then its mask is cleared,
			// because the grid may reuse that control for other text cells.
			TextBox tbox = DataGridView == null ? null : DataGridView.EditingControl as TextBox;
			base.DetachEditingControl();
			if (tbox != null)
			{
				tbox.PasswordChar = '\0';
			}
		}
	}
}
