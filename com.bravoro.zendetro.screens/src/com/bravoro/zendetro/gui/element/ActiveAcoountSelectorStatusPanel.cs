/*
 * Status-bar panel that holds the application object given to its constructor and takes part in
 * ticking through ITicker.
 */
using Crownwood.DotNetMagic.Controls;
using com.bravoro.zendetro;
namespace com.bravoro.zendetro.gui.element
{
	/// <summary>
	/// Summary description for ActiveAcoountSelectorStatusPanel.
	/// </summary>
	public class ActiveAcoountSelectorStatusPanel : StatusPanel, ITicker
	{

		BaseApplication app;
		public ActiveAcoountSelectorStatusPanel(BaseApplication app)
		{
			this.app = app;
		}

		public void Tick()
		{
		}

	}
}
