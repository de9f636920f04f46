/*
 * Disconnected is 0, so Connecting, Error and Connected become 1, 2 and 3.
 */
namespace com.bravoro.zendetro.gui.screen
{
	public enum ConnectionControlState : int
	{
        Disconnected = 0,
        Connecting,
        Error,
        Connected,
	}
}
