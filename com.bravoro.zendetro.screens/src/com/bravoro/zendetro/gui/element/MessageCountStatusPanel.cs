/*
 * Status-bar panel that, on each tick, rewrites its text as the localized "In" and "Out" labels,
 * each followed by the application's incoming or outgoing message count.
 */
using Crownwood.DotNetMagic.Controls;
using com.bravoro.zendetro;
using com.bravoro.zendetro.util;
namespace com.bravoro.zendetro.gui.element
{
	/// <summary>
	/// Summary description for MessageCountStatusPanel.
	/// </summary>
	public class MessageCountStatusPanel : StatusPanel, ITicker
	{

		BaseApplication app;
		public MessageCountStatusPanel(BaseApplication app)
		{
			this.app = app;
		}

		public void Tick()
		{
			this.Text = Resources.getResource("In") + ": " + app.MsgIn + " "
				+ Resources.getResource("Out") + ": " + app.MsgOut;
		}

	}
}
