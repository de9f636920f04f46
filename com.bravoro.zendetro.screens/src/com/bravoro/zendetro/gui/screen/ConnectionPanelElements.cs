/*
 * Declares six connection-panel callbacks: one takes a panel, one takes two panels for a swap, and
 * the others take a progress message, a bool connected flag, a ConnectionInfo, or nothing for the
 * control box.
 */
using System.Windows.Forms;

using com.bravoro.zendetro;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.controls;
using com.bravoro.zendetro.gui.element;
using com.bravoro.zendetro.message;

namespace com.bravoro.zendetro.gui.screen
{
	public delegate void ConnectionPanelHandler( ConnectionPanelBase panel );
	public delegate void ConnectionProgressHandler( string message );
	public delegate void ControlBoxHandler( );
	public delegate void ConnectCallback( bool connected );
	public delegate void PanelSwapHandler( ConnectionPanelBase panel1, ConnectionPanelBase panel2 );
	public delegate void AddConnectionInfoHandler( ConnectionInfo info );
}
