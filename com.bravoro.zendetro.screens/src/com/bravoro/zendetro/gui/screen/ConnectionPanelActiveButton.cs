/*
 * Declares three active-button values and a parameterless ActionHandler callback.
 */
namespace com.bravoro.zendetro.gui.screen
{
	public enum ActiveButton { None, Settings, Close }
	public delegate void ActionHandler();
	
}
