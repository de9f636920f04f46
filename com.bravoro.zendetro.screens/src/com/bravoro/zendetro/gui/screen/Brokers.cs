/*
 * Lists 21 members, implicitly numbered from None = 0 to DDE = 20 in declaration order.
 */
namespace com.bravoro.zendetro.gui.screen
{
	public enum Brokers
	{
		None,
		Protrader,
		AmeriTrade,
		InteractiveBrokers,
		Google,
		Yahoo,
		MIROLIA_SDK, 
        MIROLIA_DIRECT,
        MIROLIA_II,
		IQF,
		Prinobex,
		PatSystems,
		OANDA,
		Protrader2,
		Emulator,
		TT,
		FORECAST,
		NEW,
		HotSpot,
		Integral,
		DDE
	};

	
}
