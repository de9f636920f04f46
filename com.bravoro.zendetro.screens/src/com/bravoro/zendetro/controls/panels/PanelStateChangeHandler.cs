/*
 * Declares three panel states and a callback that passes one of them.
 */
namespace com.bravoro.zendetro.controls.panels
{
	public enum PanelState
	{ 
		Normal, 
		Dockable, 
		Detach 
	}
	
	public delegate void PanelStateChangeHandler( PanelState panelState );
}
