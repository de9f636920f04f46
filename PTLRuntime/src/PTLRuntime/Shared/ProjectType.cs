/*
 * Project kinds with many alias spellings. Values 0 to 4 are explicit, undefined aliases Empty's
 * 4, and the members after Include count on from 5.
 */
namespace PTLRuntime.Shared
{
	public enum ProjectType
	{
		Strategy = 0,
		Indicator = 1,
		Autobroker = 2,
		Package = 3,
		Empty = 4,
		// Names the callers use for the same kinds.
		STRATEGY = Strategy,
		strategy = Strategy,
		ptStrategy = Strategy,
		TradingStrategy = Strategy,
		StrategyProject = Strategy,
		Trader = Strategy,
		Experter = Strategy,
		INDICATOR = Indicator,
		indicator = Indicator,
		ptIndicator = Indicator,
		AUTOBROKER = Autobroker,
		ptAutoBroker = Autobroker,
		Broker = Autobroker,
		undefined = Empty,
		/// <summary>
		/// Library aliases Include's 5, so the next member counts on from it: Script is 6, Bios 7,
		/// ELanguage 8 and User 9.
		/// </summary>
		Include = 5,
		Library = Include,
		Script,
		Bios,
		ELanguage,
		User
	}
}
