/*
 * A read-only contract over one account's values: identity strings, int counts for the day, double
 * balance and equity figures, and permission flags for each asset class.
 */
using System;
using System.Collections;

namespace com.bravoro.zendetro.cache
{
	public interface IMBTAccount
	{
		string Account { get; }
		int AcctType { get; }
		string Bank { get; }
		string BaseCurrency { get; }
		string Customer { get; }
		string Branch { get; }
		int CancelsToday { get; }
		double Credit { get; }
		double CurrentEquity { get; }
		double CurrentExcess { get; }
		double DailyRealizedPL { get; }
		double MMRMultiplier { get; }
		double MMRUsed { get; }
		double MorningCash { get; }
		double MorningEquity { get; }
		double MorningExcess { get; }
		double OvernightExcess { get; }
		/// <summary>
		/// The PermedFor flags are the only booleans here.
		/// </summary>
		bool PermedForCADEquities { get; }
		bool PermedForEquities { get; }
		bool PermedForForex { get; }
		bool PermedForFutures { get; }
		bool PermedForOptions { get; }
		string RoutingID { get; }
		string SemiDelimited { get; }
		int SharesToday { get; }
		int TradesToday { get; }
	}
}
