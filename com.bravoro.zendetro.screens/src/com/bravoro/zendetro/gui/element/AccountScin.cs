/*
 * Declares AccountScin, a Cell subclass whose constructor only calls base.
 */
using System.Windows.Forms;
namespace com.bravoro.zendetro.gui.element
{
	public class AccountScin : Cell
	{
		public AccountScin ():base()
		{
         
		}
	}
}
