/*
 * Distinguishes bid from ask buttons: BidButton is 0 and AskButton is 1.
 */
namespace com.bravoro.zendetro.controls.element
{
	public enum ButtonType { BidButton, AskButton }
}
