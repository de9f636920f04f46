/*
 * A read-only contract over one account's values: every member is a getter. Most are doubles,
 * often in three forms: a base name, and the same name with a C or an S suffix. Many margin and
 * funds figures also have Full and LookAhead variants. Day-trade counts and a few other values are
 * ints, three members are booleans and three are strings.
 */
using System;
using System.Collections;

namespace com.bravoro.zendetro.cache
{
	public interface IIBAccount
	{
		/// <summary>
		/// The members are not grouped. EquityWithLoanValue, its C form and its S form sit far
		/// apart, so look a name up rather than relying on its neighbours.
		/// </summary>
		double EquityWithLoanValueC { get; }
		double RegTMarginS { get; }
		double FutureOptionValue { get; }
		double FuturesPNL { get; }
		double FullInitMarginReqC { get; }
		double AvailableFundsC { get; }
		double BillableC { get; }
		double FullMaintMarginReqC { get; }
		double FullExcessLiquidityS { get; }
		double RegTEquity { get; }
		double AccruedCash { get; }
		double SMAS { get; }
		double ExchangeRate { get; }
		/// <summary>
		/// DayTradesRemaining has four more forms, T1 to T4, all int. Cushion and
		/// LookAheadNextChange are the other ints.
		/// </summary>
		int DayTradesRemaining { get; }
		double NetLiquidation { get; }
		double FullExcessLiquidityC { get; }
		int DayTradesRemainingT3 { get; }
		double ExcessLiquidity { get; }
		double StockMarketValue { get; }
		int Cushion { get; }
		double NetLiquidationC { get; }
		double LookAheadExcessLiquidityS { get; }
		double FullInitMarginReq { get; }
		double FullExcessLiquidity { get; }
		double RegTEquityS { get; }
		double FullInitMarginReqS { get; }
		double SMA { get; }
		double AccruedDividend { get; }
		double LookAheadInitMarginReq { get; }
		double TotalCashValue { get; }
		double FullMaintMarginReq { get; }
		double GrossPositionValueS { get; }
		double NetLiquidationByCurrency { get; }
		double InitMarginReq { get; }
		/// <summary>
		/// AccountCode, AccountType and Currency are the only string members.
		/// </summary>
		string AccountCode { get; }
		double FullAvailableFunds { get; }
		double BillableS { get; }
		string AccountType { get; }
		double GrossPositionValue { get; }
		double LookAheadAvailableFundsS { get; }
		double UnalteredInitMarginReq { get; }
		double MaintMarginReq { get; }
		double LookAheadAvailableFundsC { get; }
		double LookAheadInitMarginReqS { get; }
		double FullMaintMarginReqS { get; }
		double TotalCashValueS { get; }
		double AvailableFunds { get; }
		/// <summary>
		/// WhatIfPMEnabled, PNL and AccountReady are the only booleans. PNL is a flag, while
		/// UnrealizedPnL, RealizedPnL and FuturesPNL are doubles.
		/// </summary>
		bool WhatIfPMEnabled { get; }
		double CashBalance { get; }
		double LookAheadExcessLiquidityC { get; }
		double UnrealizedPnL { get; }
		double LookAheadMaintMarginReqC { get; }
		double ExcessLiquidityS { get; }
		string Currency { get; }
		double RealizedPnL { get; }
		double RegTMargin { get; }
		double MaintMarginReqC { get; }
		int LookAheadNextChange { get; }
		double TotalCashBalance { get; }
		double AccruedDividendS { get; }
		double BuyingPower { get; }
		double FullAvailableFundsS { get; }
		double TotalCashValueC { get; }
		double AccruedCashC { get; }
		double AccruedDividendC { get; }
		double UnalteredMaintMarginReq { get; }
		double EquityWithLoanValue { get; }
		bool PNL { get; }
		int DayTradesRemainingT4 { get; }
		double AccruedCashS { get; }
		double LookAheadExcessLiquidity { get; }
		double AvailableFundsS { get; }
		double InitMarginReqS { get; }
		double LookAheadAvailableFunds { get; }
		double OptionMarketValue { get; }
		double InitMarginReqC { get; }
		double LookAheadMaintMarginReq { get; }
		double MaintMarginReqS { get; }
		double ExcessLiquidityC { get; }
		double EquityWithLoanValueS { get; }
		int DayTradesRemainingT1 { get; }
		int DayTradesRemainingT2 { get; }
		double LeverageS { get; }
		double FullAvailableFundsC { get; }
		double LookAheadInitMarginReqC { get; }
		double Billable { get; }
		double LookAheadMaintMarginReqS { get; }
		double NetLiquidationS { get; }
		bool AccountReady { get; }
	}
}
