/*
 * Declares a dialog-result callback and three lookup styles: None, Users and Symbols.
 */
namespace com.bravoro.zendetro.gui.element
{
	public delegate void BaseLookupDialogModeResultHandler( System.Windows.Forms.DialogResult result );
	public enum LookupStyle { None, Users, Symbols }
}
