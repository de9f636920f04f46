/*
 * Image cell that, when its content is clicked, asks the owning AdvancedDataGridView to delete
 * that row, so it must sit in that grid type.
 */
namespace com.bravoro.zendetro.gui.element
{
	using System.Windows.Forms;

	using com.bravoro.zendetro.gui.element;

	public class DeleteRowCell: DataGridViewImageCell
	{
		public DeleteRowCell()
		{
			ToolTipText = "Click to delete row";
		}

		protected override void OnContentClick(DataGridViewCellEventArgs e)
		{
			base.OnContentClick (e);
			((AdvancedDataGridView)DataGridView).CallDeleteRowNeed(e.RowIndex);
		}
	}
}
