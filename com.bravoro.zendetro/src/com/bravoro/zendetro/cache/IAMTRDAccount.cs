/*
 * A read-only contract over one account's figures: every member is a getter, so the interface
 * gives callers no way to change a value. Most amounts are doubles, many paired with a matching
 * Change value. Trading permissions and market-data flags are booleans, and a few counts and
 * labels are ints and strings.
 */
using System;
using System.Collections;

namespace com.bravoro.zendetro.cache
{
	public interface IAMTRDAccount
	{
		/// <summary>
		/// AccountID is the only identifier member. The other strings are Reserved, OptTradingAuth
		/// and Professional.
		/// </summary>
		string AccountID { get; }
		/// <summary>
		/// Most amounts follow one pattern: a value and its ...Change partner, both double.
		/// AvailableFundsForTrading, CashForWithdrawal, DayEquityCallValue, the three buying
		/// powers, NonMarginableFunds and UnsettledCash have no Change partner.
		/// </summary>
		double AccountValue { get; }
		double AccountValueChange { get; }
		double AvailableFundsForTrading { get; }
		double BondValue { get; }
		double BondValueChange { get; }
		double CashBalance { get; }
		double CashBalanceChange { get; }
		double CashDebitCallValue { get; }
		double CashDebitCallValueChange { get; }
		double CashForWithdrawal { get; }
		/// <summary>
		/// The booleans mixed in among the amounts are this one, DayTrader, InCall and
		/// InPotentialCall. The remaining flags are grouped together from AMEXDelayed on.
		/// </summary>
		bool ClosingTransactionsOnly { get; }
		double DayEquityCallValue { get; }
		bool DayTrader { get; }
		double DayTradingBuyingPower { get; }
		double DayTradingCallValue { get; }
		double DayTradingCallValueChange { get; }
		double EquityPercentage { get; }
		double EquityPercentageChange { get; }
		bool InCall { get; }
		bool InPotentialCall { get; }
		double LongMarginableValue { get; }
		double LongMarginableValueChange { get; }
		double LongOptionValue { get; }
		double LongOptionValueChange { get; }
		double LongStockValue { get; }
		double LongStockValueChange { get; }
		double MaintenanceCallValue { get; }
		double MaintenanceCallValueChange { get; }
		double MaintenanceRequirement { get; }
		double MaintenanceRequirementChange { get; }
		double MarginBalance { get; }
		double MarginBalanceChange { get; }
		double MarginEquity { get; }
		double MarginEquityChange { get; }
		double MoneyMarketBalance { get; }
		double MoneyMarketBalanceChange { get; }
		double MutualFundValue { get; }
		double MutualFundValueChange { get; }
		double NonMarginableFunds { get; }
		double OptionBuyingPower { get; }
		double PendingDeposits { get; }
		double PendingDepositsChange { get; }
		double RegulationTCallValue { get; }
		double RegulationTCallValueChange { get; }
		string Reserved { get; }
		/// <summary>
		/// RoundTrips and Timeout are the only int members.
		/// </summary>
		int RoundTrips { get; }
		double ShortBalance { get; }
		double ShortBalanceChange { get; }
		double ShortMarginableValue { get; }
		double ShortMarginableValueChange { get; }
		double ShortOptionValue { get; }
		double ShortOptionValueChange { get; }
		double ShortStockValue { get; }
		double ShortStockValueChange { get; }
		double StockBuyingPower { get; }
		double UnsettledCash { get; }
		bool AMEXDelayed { get; }
		bool APEX { get; }
		bool Associated { get; }
		bool Express { get; }
		bool Level1 { get; }
		bool Level2 { get; }
		bool MarginTrading { get; }
		bool NASDAQDelayed { get; }
		bool NYSEDelayed { get; }
		bool OPRADelayed { get; }
		bool OptDirect { get; }
		bool OptionTrading { get; }
		bool StkDirect { get; }
		bool StockTrading { get; }
		bool StreamingNews { get; }
		bool Unified { get; }
		string OptTradingAuth { get; }
		string Professional { get; }
		int Timeout { get; }
	}
}
