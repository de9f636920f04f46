/*
 * Defines a DataGridViewRow subclass that adds nothing to its base.
 */
using System.Windows.Forms;

namespace com.bravoro.zendetro.gui.element
{
	public class TotalDataGridViewRow : DataGridViewRow
	{
		public TotalDataGridViewRow() : base()
		{		         
		}		
	}
}
