using System;

namespace com.bravoro.zendetro.cache
{
	/// <summary>
	/// Where an account's figures came from. The data cache ORs the sources of all its accounts
	/// together, so the values are bit flags. The screens name the same sources in other words.
	/// </summary>
	[Flags]
	public enum AccountSource
	{
		GARRIVIK = 1,
		MIROLIA = 2,
		IB = 4,
		LORDATEC = 8,

		ONLINE = GARRIVIK,
		MBTrading = MIROLIA,
		MarginTrader = IB,
		MiroliaTimeout = LORDATEC,
	}
}
