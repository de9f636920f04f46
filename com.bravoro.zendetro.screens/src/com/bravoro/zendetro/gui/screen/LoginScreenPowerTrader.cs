using System;
using com.bravoro.zendetro.commons.connection;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.gui.screen
{
	/// <summary>
	/// The login screen a branding of login type POWERTRADER asks for: the simple user/password
	/// login (LoginScrNew) under the program's name.
	/// </summary>
	public class LoginScreenPowerTrader : LoginScrNew
	{
		public LoginScreenPowerTrader(ConnectionList connList, MultiDataCache dataCache, bool builderMode)
			: base(connList, dataCache, builderMode)
		{
			Text = Const.getAppName() + " " + Resources.getResource("Login");
		}
	}
}
