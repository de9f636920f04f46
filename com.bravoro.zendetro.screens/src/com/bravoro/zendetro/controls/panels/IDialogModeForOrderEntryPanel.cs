/*
 * Declares a dialog-mode switch plus order parameters exchanged as a Hashtable.
 */
using System.Collections;

namespace com.bravoro.zendetro.controls.panels
{
	public interface IDialogModeForOrderEntryPanel
	{
		void ActivateDialogMode();
		Hashtable OrderParams{get; set;}
	}
}
