/*
 * An internal contract that exposes a panel name, its hot-key actions and a KeyUp handler.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace com.bravoro.zendetro.gui.element
{
	internal interface IHotKeyPanel
	{
		string PanelName { get; }
		List<HotKeyActionBase> PanelHotKeys { get; }
		void Panel_KeyUp( object sender, KeyEventArgs e );
	}
}
