/*
 * Presents one account as a read-only grid row whose 204 columns (indexes 0 to 203) are defined by
 * the static cols array. getValue turns a column index into a boxed cell value. getColumnLabel
 * formats that value by its boxed type, and compareTo sorts two rows by comparing the values of
 * one column. GetColumnParams marks each column hidden or shown from the application-wide
 * AccountSource flags and the user's users-admin right. The constructor subscribes to the
 * account's Update event, and every update is passed on to the registered IItemListener objects
 * through updateItem until Dispose detaches the handler. Columns 0 to 17 tolerate a missing
 * account, while every later column reads the account through one of three interfaces.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using com.bravoro.zendetro;
using com.bravoro.zendetro.gui.element;
using com.bravoro.zendetro.util;
using static com.bravoro.zendetro.util.Utils;

namespace com.bravoro.zendetro.cache
{
	/// <summary>
	/// Grid row for one account. Column indexes are shared by cols, getValue and GetColumnParams,
	/// so a column added or moved in one place must be matched at the same index in the other two.
	/// </summary>
	public class AccountItem:BaseItem, ITableItem, IDisposable
	{
		/// <summary>
		/// Column definitions in display order. Entries 0-17 are general account figures. From
		/// index 18 on, each entry matches the case that getValue reaches after subtracting 18. For
		/// example, index 24 is "client.PercentEquity" and case 6 of the second switch.
		/// </summary>
		private static ColumnParams[] cols = new ColumnParams[]{
                    new ColumnParams("client.status", Resources.getResource("client.status"), Resources.getResource("client.status.descr"), 60, -1, true, true, true),
                    new ColumnParams("client.login", Resources.getResource("") , Resources.getResource(""), 130, ColumnParams.STRING, true, true, true),
                    new ColumnParams("client.balance", Resources.getResource("client.balance"), Resources.getResource("client.balance.descr"), 60, 2, true, true, false),

                     new ColumnParams("gi.lockedbalance", Resources.getResource("gi.lockedbalance"), Resources.getResource("gi.lockedbalance.descr"), 60, 2, true, true, false),

                    new ColumnParams("client.profit", Resources.getResource("client.profit"), Resources.getResource("client.profit.descr"), 60, 2, true, true, false, false,AdvancedDataGridViewTextBoxColumnViewModes.Graphic),
                    new ColumnParams("client.curbalance", Resources.getResource("client.curbalance"), Resources.getResource("client.curbalance.descr"), 60, 2, true, true, false),
					new ColumnParams("client.locked_by", Resources.getResource("client.locked_by"), Resources.getResource("client.locked_by.descr"), 60, ColumnParams.STRING, false, true, true),
					new ColumnParams("client.role", Resources.getResource("client.role"), Resources.getResource("client.role.descr"), 60, ColumnParams.STRING, false, false, true), 
					new ColumnParams("client.type", Resources.getResource("client.type"), Resources.getResource("client.type.descr"), 60, ColumnParams.STRING, false, true, true), 

                    new ColumnParams("gi.orders", Resources.getResource("gi.orders"), Resources.getResource("gi.orders.descr"), 60, ColumnParams.INT, true, false,false), 
                    new ColumnParams("gi.positions", Resources.getResource("gi.positions"), Resources.getResource("gi.positions.descr"), 60, ColumnParams.INT, true, false, false), 
                    new ColumnParams("gi.min_margin", Resources.getResource("gi.min_margin"), Resources.getResource("gi.min_margin.descr"), 60, ColumnParams.INT, true, true, false), 
                    new ColumnParams("gi.cur_margin", Resources.getResource("gi.cur_margin"), Resources.getResource("gi.cur_margin.descr"), 60, ColumnParams.INT, true, true, false, false,AdvancedDataGridViewTextBoxColumnViewModes.Data_bar), 
                
                    new ColumnParams("gi.available_margin", Resources.getResource("gi.available_margin"), Resources.getResource("gi.available_margin.descr"), 60, ColumnParams.INT, true, true, false),
                    new ColumnParams("gi.margin_warning", Resources.getResource("gi.margin_levels"), Resources.getResource("gi.margin_levels.descr"), 60, ColumnParams.INT, true, true, false),
                    new ColumnParams("gi.margin_stoptrade", Resources.getResource("gi.margin_levels"), Resources.getResource("gi.margin_levels.descr"), 60, ColumnParams.INT, true, true, false),
                    new ColumnParams("gi.margin_stopout", Resources.getResource("gi.margin_levels"), Resources.getResource("gi.margin_levels.descr"), 60, ColumnParams.INT, true, true, false),
                    new ColumnParams("gi.withdrawal_available", Resources.getResource("gi.withdrawal_available"), Resources.getResource("gi.withdrawal_available.descr"), 60, ColumnParams.INT, true, true, false),
                    
                    new ColumnParams("multistation.login", Resources.getResource("") , Resources.getResource(""), 130, ColumnParams.STRING, true, true, true),
                    new ColumnParams("client.MorningExcess", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.INT, true, true, true),
					new ColumnParams("client.CurrentExcess", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.INT, true, true, true), 
					new ColumnParams("client.OvernightExcess", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.INT, true, true, true), 
					new ColumnParams("multistation.cur_margin", Resources.getResource("") , Resources.getResource(""), 60, 3, true, false, true),
					new ColumnParams("client.MMRMultiplier", Resources.getResource("") , Resources.getResource(""), 75, 3, false, false, true), 
					new ColumnParams("client.PercentEquity", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.STRING, false, true, true),
					new ColumnParams("client.BaseCurrency", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.STRING, false, false, true), 
					new ColumnParams("client.AcctType", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.STRING, false, true, true), 
					new ColumnParams("client.DailyRealizedPL", Resources.getResource("") , Resources.getResource(""), 75, 2, true, true, false, false,AdvancedDataGridViewTextBoxColumnViewModes.Graphic), 
					new ColumnParams("multistation.profit", Resources.getResource("") , Resources.getResource(""), 60, 2, true, true, false, false,AdvancedDataGridViewTextBoxColumnViewModes.Graphic),
					new ColumnParams("client.MorningEquity", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.INT, true, true, true), 
					new ColumnParams("client.CurrentEquity", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.INT, true, true, true), 
					new ColumnParams("client.MorningCash", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.INT, true, true, true), 
					new ColumnParams("client.Credit", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.INT, true, true, true), 
					new ColumnParams("client.SemiDelimited", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.STRING, false, true, true), 
					new ColumnParams("client.SharesToday", Resources.getResource("") , Resources.getResource(""), 75, 3, true, true, true), 
					new ColumnParams("client.TradesToday", Resources.getResource("") , Resources.getResource(""), 75, 3, true, true, true), 
					new ColumnParams("client.CancelsToday", Resources.getResource("") , Resources.getResource(""), 75, 3, true, true, true), 
					new ColumnParams("client.PermedForCADEquities", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.BOOL, true, false, true), 
					new ColumnParams("client.PermedForEquities", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.BOOL, true, false, true), 
					new ColumnParams("client.PermedForForex", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.BOOL, true, false, true), 
					new ColumnParams("client.PermedForFutures", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.BOOL, true, false, true), 
					new ColumnParams("client.PermedForOptions", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.BOOL, true, false, true), 
					new ColumnParams("client.NetLiquidation", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.INT, true, true, true), 
					new ColumnParams("client.NetLiquidationByCurrency", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.INT, true, false, true),                     
					new ColumnParams("client.NetLiquidationS", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.INT, true, false, true), 
					new ColumnParams("client.NetLiquidationC", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.INT, true, false, true), 
					new ColumnParams("client.EquityWithLoanValue", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.INT, true, true, true), 
					new ColumnParams("client.EquityWithLoanValueS", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.INT, true, false, true), 
					new ColumnParams("client.EquityWithLoanValueC", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.INT, true, false, true), 
					new ColumnParams("client.RegTEquity", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.INT, true, true, true), 
					new ColumnParams("client.RegTEquityS", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.INT, true, false, true), 
					new ColumnParams("client.SMA", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.INT, true, true, true), 
					new ColumnParams("client.SMAS", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.INT, true, true, true), 
					new ColumnParams("client.GrossPositionValue", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.INT, true, true, true), 
					new ColumnParams("client.GrossPositionValueS", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.INT, true, false, true), 
					new ColumnParams("client.TotalCashValue", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.INT, true, true, true), 
					new ColumnParams("client.TotalCashValueS", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.INT, true, false, true), 
					new ColumnParams("client.TotalCashValueC", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.INT, true, false, true), 
					new ColumnParams("client.AccruedCash", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.INT, true, true, true), 
					new ColumnParams("client.AccruedCashS", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.INT, true, false, true), 
					new ColumnParams("client.AccruedCashC", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.INT, true, false, true), 
					new ColumnParams("client.AccruedDividend", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.INT, true, false, true), 
					new ColumnParams("client.AccruedDividendS", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.INT, true, false, true), 
					new ColumnParams("client.AccruedDividendC", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.INT, true, false, true), 
					new ColumnParams("client.RegTMargin", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.INT, true, true, true), 
					new ColumnParams("client.RegTMarginS", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.INT, true, false, true), 
					new ColumnParams("client.InitMarginReq", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.INT, true, true, true), 
					new ColumnParams("client.InitMarginReqS", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.INT, true, false, true), 
					new ColumnParams("client.InitMarginReqC", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.INT, true, false, true), 
					new ColumnParams("client.FullInitMarginReq", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.INT, true, false, true), 
					new ColumnParams("client.FullInitMarginReqS", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.INT, true, false, true), 
					new ColumnParams("client.FullInitMarginReqC", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.INT, true, false, true), 
					new ColumnParams("client.LookAheadInitMarginReq", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.INT, true, true, true), 
					new ColumnParams("client.LookAheadInitMarginReqS", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.INT, true, false, true), 
					new ColumnParams("client.LookAheadInitMarginReqС", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.INT, true, false, true), 
					new ColumnParams("client.MaintMarginReq", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.INT, true, true, true), 
					new ColumnParams("client.MaintMarginReqS", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.INT, true, false, true), 
					new ColumnParams("client.MaintMarginReqC", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.INT, true, false, true), 
					new ColumnParams("client.FullMaintMarginReq", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.INT, true, false, true), 
					new ColumnParams("client.FullMaintMarginReqS", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.INT, true, false, true), 
					new ColumnParams("client.FullMaintMarginReqC", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.INT, true, false, true), 
					new ColumnParams("client.LookAheadMaintMarginReq", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.INT, true, true, true), 
					new ColumnParams("client.LookAheadMaintMarginReqS", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.INT, true, false, true), 
					new ColumnParams("client.LookAheadMaintMarginReqC", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.INT, true, false, true), 
					new ColumnParams("client.UnalteredInitMarginReq", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.INT, true, false, true), 
					new ColumnParams("client.UnalteredMaintMarginReq", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.INT, true, false, true), 
					new ColumnParams("client.AvailableFunds", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.INT, true, true, true), 
					new ColumnParams("client.AvailableFundsS", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.INT, true, false, true), 
					new ColumnParams("client.AvailableFundsC", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.INT, true, false, true), 
					new ColumnParams("client.FullAvailableFunds", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.INT, true, false, true), 
					new ColumnParams("client.FullAvailableFundsS", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.INT, true, false, true), 
					new ColumnParams("client.FullAvailableFundsC", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.INT, true, false, true), 
					new ColumnParams("client.LookAheadAvailableFunds", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.INT, true, false, true), 
					new ColumnParams("client.LookAheadAvailableFundsS", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.INT, true, false, true), 
					new ColumnParams("client.LookAheadAvailableFundsC", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.INT, true, false, true), 
					new ColumnParams("client.ExcessLiquidity", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.INT, true, true, true), 
					new ColumnParams("client.ExcessLiquidityS", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.INT, true, false, true), 
					new ColumnParams("client.ExcessLiquidityC", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.INT, true, false, true), 
					new ColumnParams("client.FullExcessLiquidity", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.INT, true, false, true), 
					new ColumnParams("client.FullExcessLiquidityS", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.INT, true, false, true), 
					new ColumnParams("client.FullExcessLiquidityC", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.INT, true, false, true), 
					new ColumnParams("client.LookAheadExcessLiquidity", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.INT, true, false, true), 
					new ColumnParams("client.LookAheadExcessLiquidityS", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.INT, true, false, true), 
					new ColumnParams("client.LookAheadExcessLiquidityC", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.INT, true, false, true), 
					new ColumnParams("client.BuyingPower", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.INT, true, true, true), 
					new ColumnParams("client.Billable", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.INT, true, false, true), 
					new ColumnParams("client.BillableS", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.INT, true, false, true), 
					new ColumnParams("client.BillableC", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.INT, true, false, true), 
					new ColumnParams("client.StockMarketValue", Resources.getResource("") , Resources.getResource(""), 75, 2, true, true, true), 
					new ColumnParams("client.FutureOptionValue", Resources.getResource("") , Resources.getResource(""), 75, 2, true, true, true), 
					new ColumnParams("client.OptionMarketValue", Resources.getResource("") , Resources.getResource(""), 75, 2, true, true, true), 
					new ColumnParams("client.PNL", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.BOOL, false, false, true), 
					new ColumnParams("client.RealizedPnL", Resources.getResource("") , Resources.getResource(""), 75, 2, true, true, true), 
					new ColumnParams("client.UnrealizedPnL", Resources.getResource("") , Resources.getResource(""), 75, 2, true, true, true), 
					new ColumnParams("client.CashBalance", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.INT, true, false, true), 
					new ColumnParams("client.TotalCashBalance", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.INT, true, true, true), 
					new ColumnParams("client.AccountReady", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.BOOL, false, false, true), 
					new ColumnParams("client.AccountType", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.STRING, false, true, true), 
					new ColumnParams("client.Currency", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.STRING, false, false, true), 
					new ColumnParams("client.Cushion", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.INT, true, false, true), 
					new ColumnParams("client.DayTradesRemaining", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.INT, true, false, true), 
					new ColumnParams("client.DayTradesRemainingT1", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.INT, true, false, true), 
					new ColumnParams("client.DayTradesRemainingT2", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.INT, true, false, true), 
					new ColumnParams("client.DayTradesRemainingT3", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.INT, true, false, true), 
					new ColumnParams("client.DayTradesRemainingT4", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.INT, true, false, true), 
					new ColumnParams("client.ExchangeRate", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.INT, true, false, true), 
					new ColumnParams("client.LeverageS", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.INT, true, false, true), 
					new ColumnParams("client.WhatIfPMEnabled", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.BOOL, false, false, true), 
					new ColumnParams("client.AccountID", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.STRING, false, true, true), 
					new ColumnParams("client.AccountValue", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.INT, true, true, true), 
					new ColumnParams("client.AccountValueChange", Resources.getResource("") , Resources.getResource(""), 75, 3, true, false, true), 
					new ColumnParams("client.AvailableFundsForTrading", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.INT, true, false, true), 
					new ColumnParams("client.BondValue", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.INT, true, false, true), 
					new ColumnParams("client.BondValueChange", Resources.getResource("") , Resources.getResource(""), 75, 3, true, false, true), 
					new ColumnParams("client.CashBalance2", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.INT, true, true, true), 
					new ColumnParams("client.CashBalanceChange", Resources.getResource("") , Resources.getResource(""), 75, 3, true, false, true), 
					new ColumnParams("client.CashDebitCallValue", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.INT, true, false, true), 
					new ColumnParams("client.CashDebitCallValueChange", Resources.getResource("") , Resources.getResource(""), 75, 3, true, false, true), 
					new ColumnParams("client.CashForWithdrawal", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.INT, true, false, true), 
					new ColumnParams("client.ClosingTransactionsOnly", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.BOOL, false, false, true), 
					new ColumnParams("client.DayEquityCallValue", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.INT, true, false, true), 
					new ColumnParams("client.DayTrader", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.BOOL, false, true, true), 
					new ColumnParams("client.DayTradingBuyingPower", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.INT, true, false, true), 
					new ColumnParams("client.DayTradingCallValue", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.INT, true, false, true), 
					new ColumnParams("client.DayTradingCallValueChange", Resources.getResource("") , Resources.getResource(""), 75, 3, true, false, true), 
					new ColumnParams("client.EquityPercentage", Resources.getResource("") , Resources.getResource(""), 75, 3, true, true, true), 
					new ColumnParams("client.EquityPercentageChange", Resources.getResource("") , Resources.getResource(""), 75, 3, true, false, true), 
					new ColumnParams("client.InCall", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.BOOL, false, false, true), 
					new ColumnParams("client.InPotentialCall", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.BOOL, false, false, true), 
					new ColumnParams("client.LongMarginableValue", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.INT, true, true, true), 
					new ColumnParams("client.LongMarginableValueChange", Resources.getResource("") , Resources.getResource(""), 75, 3, true, false, true), 
					new ColumnParams("client.LongOptionValue", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.INT, true, true, true), 
					new ColumnParams("client.LongOptionValueChange", Resources.getResource("") , Resources.getResource(""), 75, 3, true, false, true), 
					new ColumnParams("client.LongStockValue", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.INT, true, false, true), 
					new ColumnParams("client.LongStockValueChange", Resources.getResource("") , Resources.getResource(""), 75, 3, true, false, true), 
					new ColumnParams("client.MaintenanceCallValue", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.INT, true, false, true), 
					new ColumnParams("client.MaintenanceCallValueChange", Resources.getResource("") , Resources.getResource(""), 75, 3, true, false, true), 
					new ColumnParams("client.MaintenanceRequirement", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.INT, true, true, true), 
					new ColumnParams("client.MaintenanceRequirementChange", Resources.getResource("") , Resources.getResource(""), 75, 3, true, false, true), 
					new ColumnParams("client.MarginBalance", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.INT, true, true, true), 
					new ColumnParams("client.MarginBalanceChange", Resources.getResource("") , Resources.getResource(""), 75, 3, true, false, true), 
					new ColumnParams("client.MarginEquity", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.INT, true, true, true), 
					new ColumnParams("client.MarginEquityChange", Resources.getResource("") , Resources.getResource(""), 75, 3, true, false, true), 
					new ColumnParams("client.MoneyMarketBalance", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.INT, true, false, true), 
					new ColumnParams("client.MoneyMarketBalanceChange", Resources.getResource("") , Resources.getResource(""), 75, 3, true, false, true), 
					new ColumnParams("client.MutualFundValue", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.INT, true, false, true), 
					new ColumnParams("client.MutualFundValueChange", Resources.getResource("") , Resources.getResource(""), 75, 3, true, false, true), 
					new ColumnParams("client.NonMarginableFunds", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.INT, true, false, true), 
					new ColumnParams("client.OptionBuyingPower", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.INT, true, true, true), 
					new ColumnParams("client.PendingDeposits", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.INT, true, false, true), 
					new ColumnParams("client.PendingDepositsChange", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.INT, true, false, true), 
					new ColumnParams("client.RegulationTCallValue", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.INT, true, false, true), 
					new ColumnParams("client.RegulationTCallValueChange", Resources.getResource("") , Resources.getResource(""), 75, 3, true, false, true), 
					new ColumnParams("client.Reserved", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.STRING, false, false, true), 
					new ColumnParams("client.RoundTrips", Resources.getResource("") , Resources.getResource(""), 75, 3, true, false, true), 
					new ColumnParams("client.ShortBalance", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.INT, true, false, true), 
					new ColumnParams("client.ShortBalanceChange", Resources.getResource("") , Resources.getResource(""), 75, 3, true, false, true), 
					new ColumnParams("client.ShortMarginableValue", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.INT, true, true, true), 
					new ColumnParams("client.ShortMarginableValueChange", Resources.getResource("") , Resources.getResource(""), 75, 3, true, false, true), 
					new ColumnParams("client.ShortOptionValue", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.INT, true, true, true), 
					new ColumnParams("client.ShortOptionValueChange", Resources.getResource("") , Resources.getResource(""), 75, 3, true, false, true), 
					new ColumnParams("client.ShortStockValue", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.INT, true, true, true), 
					new ColumnParams("client.ShortStockValueChange", Resources.getResource("") , Resources.getResource(""), 75, 3, true, false, true), 
					new ColumnParams("client.StockBuyingPower", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.INT, true, true, true), 
					new ColumnParams("client.UnsettledCash", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.INT, true, true, true), 
					new ColumnParams("client.AMEXDelayed", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.BOOL, false, false, true), 
					new ColumnParams("client.APEX", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.BOOL, false, false, true), 
					new ColumnParams("client.Associated", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.BOOL, false, false, true), 
					new ColumnParams("client.Express", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.BOOL, false, false, true), 
					new ColumnParams("client.Level1", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.BOOL, false, false, true), 
					new ColumnParams("client.Level2", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.BOOL, false, false, true), 
					new ColumnParams("client.MarginTrading", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.BOOL, false, false, true), 
					new ColumnParams("client.NASDAQDelayed", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.BOOL, false, false, true), 
					new ColumnParams("client.NYSEDelayed", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.BOOL, false, false, true), 
					new ColumnParams("client.OPRADelayed", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.BOOL, false, false, true), 
					new ColumnParams("client.OptDirect", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.BOOL, false, false, true), 
					new ColumnParams("client.OptionTrading", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.BOOL, false, false, true), 
					new ColumnParams("client.StkDirect", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.BOOL, false, false, true), 
					new ColumnParams("client.StockTrading", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.BOOL, false, false, true), 
					new ColumnParams("client.StreamingNews", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.BOOL, false, false, true), 
					new ColumnParams("client.Unified", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.BOOL, false, false, true), 
					new ColumnParams("client.OptTradingAuth", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.STRING, false, false, true), 
					new ColumnParams("client.Professional", Resources.getResource("") , Resources.getResource(""), 75, ColumnParams.STRING, false, false, true), 
					new ColumnParams("client.Timeout", Resources.getResource("") , Resources.getResource(""), 75, 3, false, false, true)                                                                                                                                                                     

					};
		
		
		/// <summary>
		/// Текущий счет
		/// </summary>
        private Account currentAccount;

		
		/// <summary>
		/// Листенеры
		/// </summary>
		private System.Collections.ArrayList itemListeners = new System.Collections.ArrayList(10);
		
		/// <summary>
		/// Признак, является ли элемент заголовком
		/// </summary>
		private bool isHeader;
		
		/// <summary>
		/// Header captions by column index. Only index 0 is filled, so GetHeaderValue works only
		/// for column 0.
		/// </summary>
		private string[] headerValues = new string[]{""};
		

		#region .C O N S T R U C T O R S.
		/// <summary>
		/// Инициализирует новый экземпляр класса <see ref="AccountItem"/>
		/// </summary>
		/// <param name="account">Счет</param>
		/// <param name="sessionSettings">Настройки сессии</param>
		public AccountItem(Account account, SessionSettings sessionSettings)
            : base(sessionSettings)
		{
			// A null account is allowed. The general columns then return empty or zero values
			// instead of reading the account.
			this.currentAccount = account;
            // The row follows the account's Update event so it can pass changes on to its
            // listeners. Dispose removes this handler.
            if (this.currentAccount != null)
                this.currentAccount.Update += new EventHandler(account_Update);
		}
		
		/// <summary>
		/// Инициализирует новый экземпляр класса <see ref="AccountItem"/>
		/// </summary>
        public AccountItem() : base(null)
		{
		}

        /// <summary>
        /// Account rows are read-only: every cell reports itself as not editable, and the ref
        /// arguments are left unchanged.
        /// </summary>
        public bool getEditable(int column, ref object dynPropVal, ref int dynPropType, ref string[] variants, ref bool enableEditVariants, ref int presicion, ref decimal increment, ref bool isButton, ref decimal min, ref decimal max, ref bool autoApply, Hashtable rulesTable)
        {
            // The ref arguments are not assigned, so callers keep the defaults they passed in.
            return false;
        }

        #endregion
        #region .P U B L I C.

        /// <summary>
        /// Returns the account given to the constructor. It is null for a row built with the
        /// parameterless constructor or with a null account, and no shown code assigns
        /// currentAccount after construction.
        /// </summary>
        public Account Account
        {
            get { return currentAccount; }
        }

        /// <summary>
        /// The user is read through the account on every call and is not cached, so the property
        /// always reflects the User the account exposes at that moment.
        /// </summary>
        public User User
        {
            // Null when there is no account, so callers must check before using the user.
            get { return currentAccount == null ? null : currentAccount.User; }
        }

        /// <summary>
        /// Reading this needs an account. For a row built with the parameterless constructor or a
        /// null account, ToString is called on null and a NullReferenceException is thrown.
        /// </summary>
        public virtual string ItemId
		{
            // The row id comes from the account's ToString, so two rows for the same account share
            // one id.
            get { return this.currentAccount.ToString(); }
		}

        /// <summary>
        /// rulesTable is not read here. The result is the length of cols, 204 entries, and the
        /// highest index, 203, is the one getValue reaches with its last case, 185 + 18.
        /// </summary>
        public virtual int ColumnCount(Hashtable rulesTable)
		{
			// Every defined column is reported, whatever the account source. Whether a column is
			// shown is decided in GetColumnParams.
			return cols.Length;
		}

        /// <summary>
        /// Only the Update subscription is touched here. Calling Dispose twice does no harm,
        /// because removing a handler that is no longer attached leaves the event unchanged.
        /// </summary>
        public void Dispose()
        {
            // Removing a new delegate works because delegates built on the same target and method
            // compare equal. It detaches the handler added in the constructor.
            if (currentAccount != null)
                currentAccount.Update -= new EventHandler(account_Update);
        }

        /// <summary>
        /// This runs synchronously inside the account's raise of Update, and listeners are called
        /// in the order they were added. A listener must not add or remove listeners from inside
        /// updateItem, because changing an ArrayList while foreach enumerates it throws
        /// InvalidOperationException.
        /// </summary>
        private void account_Update(object sender, EventArgs e)
        {
            // Every registered listener is told to refresh this row whenever the account reports
            // an update.
            foreach (IItemListener l in itemListeners)
                l.updateItem(this);
        }

		/// <summary>
		/// ArrayList.Contains matches with Equals. A listener type that overrides Equals is
		/// therefore treated as already present whenever an equal instance is registered.
		/// </summary>
		public virtual void addItemListener(IItemListener listener)
		{
			// A listener already in the list is not added again, so it is notified only once per
			// update.
			if (!itemListeners.Contains(listener))
			{
				// The capacity of 10 given to the list is only a starting size, and ArrayList
				// grows to hold more listeners.
				itemListeners.Add(listener);
			}
		}

		/// <summary>
		/// addItemListener never stores duplicates, so one Remove takes the listener out
		/// completely.
		/// </summary>
		public virtual void  removeItemListener(IItemListener listener)
		{
			// Removing a listener that is not registered does nothing.
			if (itemListeners.Contains(listener))
			{
				// Remove drops the first entry equal to the listener by Equals, which matches the
				// check made by Contains just above.
				itemListeners.Remove(listener);
			}
		}

        /// <summary>
        /// Returns the raw cell value for a column. The types are chosen on purpose: strings,
        /// floats, ints and bools decide how getColumnLabel formats the value and how compareTo
        /// orders it.
        /// </summary>
        public virtual object getValue(int column, Hashtable rulesTable)
        {
            // The same account is seen through three interfaces, one per group of source-specific
            // columns.
            IMBTAccount mirolia = this.currentAccount;
            // Assigning currentAccount to these interface variables compiles only because Account
            // implements each interface, so all three refer to the same object. When the account
            // is null, all three are null.
            IIBAccount ib = this.currentAccount;
            // The three variables split the later columns into groups: mirolia covers cases 1 to
            // 23, ib covers cases 24 to 109, and lordatec covers cases 110 to 185.
            IAMTRDAccount lordatec = this.currentAccount;

            #region Column switch to 17
            // Columns 0-17 check for a missing account and fall back to "" or a zero of the
            // column's type. This keeps the boxed type stable for sorting.
            switch (column)
            {
                // Only the account is null-checked here. currentAccount.User must also be
                // non-null, or reading Status throws.
                case 0:
                    if (this.currentAccount != null)
                    {                        
                        // Any status other than zero is shown as online.
                        return currentAccount.User.Status != 0 ? "Online" : "Offline";
                    }
                    else
                        return "";
                // FullAccString is the same text that ToString returns. With no account the cell
                // is empty, which sorts before any non-empty string.
                case 1:
                    return this.currentAccount == null ? "" : this.currentAccount.FullAccString;
                case 2:
                    // The zero is cast to float so that an empty row keeps the same type as a
                    // filled one. This matters because compareTo casts both values to the first
                    // one's type.
                    return this.currentAccount != null ? this.currentAccount.Balance : (float)0;
                // BlockedSum feeds cols[3], the gi.lockedbalance column. Like the other money
                // columns, it falls back to a float zero when there is no account.
                case 3:
                    return this.currentAccount != null ? this.currentAccount.BlockedSum : (float)0;
                // cols[4] shows this value with the Graphic view mode. Column 5 reuses the same
                // Profit value in its sum, and column 28 shows it again.
                case 4:
                    return this.currentAccount != null ? this.currentAccount.Profit : (float)0;
                case 5:
                    // Current balance is profit plus balance. For example, a balance of 1000 and a
                    // profit of -250 gives 750.
                    return this.currentAccount != null ? (float)(currentAccount.Profit + currentAccount.Balance) : (float)0;
                // LockedByLogin is a string, so an empty string is the matching fallback. That
                // keeps compareTo on its string branch for every row.
                case 6:
                    return this.currentAccount != null ? this.currentAccount.User.LockedByLogin : "";
                // getRoleName is called on each read. As in column 0, the user reached through the
                // account must exist.
                case 7:
                    return this.currentAccount != null ? this.currentAccount.User.getRoleName() : "";
                case 8:
                    // Client type codes map to display names. Codes not listed give an empty
                    // string.
                    if (this.currentAccount != null)
                    {
                        // ClientType is read again in every branch. For example, code 5 returns
                        // ".Net", while code 2, or any code above 6, reaches the final branch and
                        // shows an empty cell.
                        if (this.currentAccount.User.ClientType == 1)
                        {
                            return "Java";
                        }
                        else if (this.currentAccount.User.ClientType == 5)
                        {
                            return ".Net";
                        }
                        else if (this.currentAccount.User.ClientType == 3)
                        {
                            return "Pocket";
                        }
                        else if (this.currentAccount.User.ClientType == 4)
                        {
                            return "Html";
                        }
                        else if (this.currentAccount.User.ClientType == 6)
                        {
                            return "Mobile";
                        }
                        else
                            return "";
                    }
                    else
                        return "";
                // The fallback here is an int zero, not a float zero. Int values are formatted by
                // MoneyFormat.FormatLong and compared by subtraction in compareTo.
                case 9:
                    return this.currentAccount != null ? this.currentAccount.OpenOrdNumber : 0;
                // Open position count, with the same int fallback as the open order count in
                // column 9.
                case 10:
                    return this.currentAccount != null ? this.currentAccount.OpenPosNumber : 0;
                // MinMargin feeds cols[11]. Columns 11 to 16 all fall back to a float zero, so
                // rows without an account sort next to rows whose value is zero.
                case 11:
                    return this.currentAccount != null ? this.currentAccount.MinMargin : (float)0;
                // This is the value behind cols[12]. getColumnLabel does not show it in the
                // general way, but as a percentage built from CurrMargin.
                case 12:
                    return this.currentAccount != null ? this.currentAccount.CurrMargin : (float)0;
                // Available margin for cols[13], read directly from the account without any
                // calculation.
                case 13:
                    return this.currentAccount != null ? this.currentAccount.MarginAvailable : (float)0;
                // Columns 14, 15 and 16 share one header resource, gi.margin_levels, in cols, but
                // each column reads its own margin level here.
                case 14:
                    return this.currentAccount != null ? this.currentAccount.MarginWarning : (float)0;
                case 15:
                    return this.currentAccount != null ? this.currentAccount.StopTrade : (float)0;
                case 16:
                    return this.currentAccount != null ? this.currentAccount.StopOut : (float)0;
                case 17:
                    // The explicit float cast makes the boxed value a float, like its neighbours.
                    // Without it, the boxed type would be whatever AvaliableWithdraw's own type
                    // is, and compareTo would take a different branch.
                    return this.currentAccount != null ? (float)this.currentAccount.AvaliableWithdraw : (float)0;
            }
            #endregion
            #region Column switch from 18
            // After subtracting 18, the cases below line up with cols[18] onward. For example,
            // column 24 becomes case 6.
            column -= 18;
            // These cases do not check whether there is an account.
            switch (column)
            {
                // Case 0 here is cols[18]. It reads User.Login through the account without any
                // null check, so this column needs both an account and its user.
                case 0:
                    return this.currentAccount.User.Login;
                case 1:
                    // The float casts in the mirolia group box the values as floats. That sends
                    // them to formatPrice in getColumnLabel and to the scaled float comparison in
                    // compareTo.
                    return (float)mirolia.MorningExcess;
                case 2:
                    return (float)mirolia.CurrentExcess;
                case 3:
                    return (float)mirolia.OvernightExcess;
                case 4:
                    // MMRUsed is returned without a cast and feeds cols[22],
                    // multistation.cur_margin. Its own property type decides how the cell is
                    // formatted and sorted.
                    return mirolia.MMRUsed;
                case 5:
                    // Returned uncast, so the cell's format depends on MMRMultiplier's own
                    // property type.
                    return mirolia.MMRMultiplier;
                case 6:
                    // Percent equity is current excess over morning excess, times 100. For
                    // example, 1500 over 1000 gives "150.00 %". A morning excess of zero gives
                    // "0.00 %" instead of dividing.
                    double dPercentEquity = 0;
                    // Only an exact zero skips the division. Any other morning excess, however
                    // small, is used as the divisor.
                    if (mirolia.MorningExcess != (double)0)
                    {
                        // The division happens first and the result is then scaled by 100. For
                        // example, a current excess of 750 over a morning excess of 1000 gives
                        // 0.75 * 100 = 75, shown as "75.00 %".
                        dPercentEquity = mirolia.CurrentExcess / mirolia.MorningExcess * 100;
                    }
                    // The value is returned already formatted as a string, so it sorts as text and
                    // not by number.
                    return String.Format("{0:f2} %", dPercentEquity);
                case 7:
                    // BaseCurrency is returned as it is. If it is a string, it sorts
                    // alphabetically in compareTo.
                    return mirolia.BaseCurrency;
                case 8:
                    // The account type code is turned into display text by Const.getAcctTypeStr.
                    return Const.getAcctTypeStr(mirolia.AcctType);
                // Const.getAcctTypeStr returns text, so this column sorts by the displayed name
                // and not by the underlying code.
                case 9:
                    return (float)mirolia.DailyRealizedPL;
                // cols[28], multistation.profit, uses the Graphic view mode like column 4. Both
                // columns read the same Profit property.
                case 10:
                    // This column shows the same profit as column 4, without the null fallback.
                    return this.currentAccount.Profit;
                case 11:
                    // Morning equity is read here, and case 12 reads current equity. Both are cast
                    // to float so they format and sort the same way.
                    return (float)mirolia.MorningEquity; 
                case 12:
                    return (float)mirolia.CurrentEquity;
                case 13:
                    return (float)mirolia.MorningCash;
                case 14:
                    // Credit is cast to float, like the other money figures in the mirolia group.
                    return (float)mirolia.Credit;
                case 15:
                    // SemiDelimited is returned without conversion. cols marks it as a string
                    // column, so its text is shown as it is.
                    return mirolia.SemiDelimited; 
                case 16:
                    // Shares, trades and cancels for today (cases 16 to 18) are returned uncast,
                    // so their own types decide the label format.
                    return mirolia.SharesToday;
                case 17:
                    return mirolia.TradesToday;
                case 18:
                    return mirolia.CancelsToday;
                case 19:
                    // The Permed flags in cases 19 to 23 are bools. getColumnLabel shows them as
                    // "True" or "False", and compareTo compares that text, so "False" sorts before
                    // "True".
                    return mirolia.PermedForCADEquities; 
                case 20:
                    return mirolia.PermedForEquities; 
                case 21:
                    return mirolia.PermedForForex; 
                case 22:
                    return mirolia.PermedForFutures; 
                case 23:
                    return mirolia.PermedForOptions; 
                case 24:
                    // This is the first ib column: case 24 is cols[42], and the ib cases run up to
                    // case 109, which is cols[127]. Each numeric value is cast to float.
                    return (float)ib.NetLiquidation;
                case 25:
                    return (float)ib.NetLiquidationByCurrency;
                case 26:
                    return (float)ib.NetLiquidationS;
                case 27:
                    return (float)ib.NetLiquidationC;
                case 28:
                    return (float)ib.EquityWithLoanValue;
                case 29:
                    return (float)ib.EquityWithLoanValueS;
                case 30:
                    return (float)ib.EquityWithLoanValueC;
                case 31:
                    return (float)ib.RegTEquity;
                case 32:
                    return (float)ib.RegTEquityS;
                case 33:
                    return (float)ib.SMA;
                case 34:
                    return (float)ib.SMAS;
                case 35:
                    return (float)ib.GrossPositionValue;
                case 36:
                    return (float)ib.GrossPositionValueS;
                case 37:
                    // Each base figure here is followed by related entries with an S or C suffix
                    // in the same order as in cols, so a new entry must keep that order in both
                    // places.
                    return (float)ib.TotalCashValue;
                case 38:
                    return (float)ib.TotalCashValueS;
                case 39:
                    return (float)ib.TotalCashValueC;
                case 40:
                    return (float)ib.AccruedCash;
                case 41:
                    return (float)ib.AccruedCashS;
                case 42:
                    return (float)ib.AccruedCashC;
                case 43:
                    return (float)ib.AccruedDividend;
                case 44:
                    return (float)ib.AccruedDividendS;
                case 45:
                    return (float)ib.AccruedDividendC;
                case 46:
                    return (float)ib.RegTMargin;
                case 47:
                    return (float)ib.RegTMarginS;
                case 48:
                    // Initial margin figures run from case 48 to case 56, and maintenance figures
                    // from case 57 to case 65. Each block repeats the base, S and C pattern used
                    // in cols.
                    return (float)ib.InitMarginReq;
                case 49:
                    return (float)ib.InitMarginReqS;
                case 50:
                    return (float)ib.InitMarginReqC;
                case 51:
                    return (float)ib.FullInitMarginReq;
                case 52:
                    return (float)ib.FullInitMarginReqS;
                case 53:
                    return (float)ib.FullInitMarginReqC;
                case 54:
                    return (float)ib.LookAheadInitMarginReq;
                case 55:
                    return (float)ib.LookAheadInitMarginReqS;
                case 56:
                    return (float)ib.LookAheadInitMarginReqC;
                case 57:
                    return (float)ib.MaintMarginReq;
                case 58:
                    return (float)ib.MaintMarginReqS;
                case 59:
                    return (float)ib.MaintMarginReqC;
                case 60:
                    return (float)ib.FullMaintMarginReq;
                case 61:
                    return (float)ib.FullMaintMarginReqS;
                case 62:
                    return (float)ib.FullMaintMarginReqC;
                case 63:
                    return (float)ib.LookAheadMaintMarginReq;
                case 64:
                    return (float)ib.LookAheadMaintMarginReqS;
                case 65:
                    return (float)ib.LookAheadMaintMarginReqC;
                case 66:
                    // The two Unaltered requirements have no S or C partners, which is why the
                    // case numbers shift by two after them.
                    return (float)ib.UnalteredInitMarginReq;
                case 67:
                    return (float)ib.UnalteredMaintMarginReq;
                case 68:
                    return (float)ib.AvailableFunds;
                case 69:
                    return (float)ib.AvailableFundsS;
                case 70:
                    return (float)ib.AvailableFundsC;
                case 71:
                    return (float)ib.FullAvailableFunds;
                case 72:
                    return (float)ib.FullAvailableFundsS;
                case 73:
                    return (float)ib.FullAvailableFundsC;
                case 74:
                    return (float)ib.LookAheadAvailableFunds;
                case 75:
                    return (float)ib.LookAheadAvailableFundsS;
                case 76:
                    return (float)ib.LookAheadAvailableFundsC;
                case 77:
                    return (float)ib.ExcessLiquidity;
                case 78:
                    return (float)ib.ExcessLiquidityS;
                case 79:
                    return (float)ib.ExcessLiquidityC;
                case 80:
                    return (float)ib.FullExcessLiquidity;
                case 81:
                    return (float)ib.FullExcessLiquidityS;
                case 82:
                    return (float)ib.FullExcessLiquidityC;
                case 83:
                    return (float)ib.LookAheadExcessLiquidity;
                case 84:
                    return (float)ib.LookAheadExcessLiquidityS;
                case 85:
                    return (float)ib.LookAheadExcessLiquidityC;
                case 86:
                    // BuyingPower is the last figure in this run that is cast to float. The
                    // Billable cases that follow are returned uncast.
                    return (float)ib.BuyingPower;
                case 87:
                    // Billable and its S and C partners (cases 87 to 89) are returned without a
                    // float cast, so their boxed type comes from the ib properties.
                    return ib.Billable;
                case 88:
                    return ib.BillableS;
                case 89:
                    return ib.BillableC;
                case 90:
                    // The three market values in cases 90 to 92 are declared in cols with
                    // precision 2 instead of ColumnParams.INT, but they are boxed as floats like
                    // the rest.
                    return (float)ib.StockMarketValue;
                case 91:
                    return (float)ib.FutureOptionValue;
                case 92:
                    return (float)ib.OptionMarketValue;
                case 93:
                    // cols[111] declares PNL as a BOOL column, and the value is returned uncast.
                    return ib.PNL;
                case 94:
                    return (float)ib.RealizedPnL;
                case 95:
                    return (float)ib.UnrealizedPnL;
                case 96:
                    return (float)ib.CashBalance;
                case 97:
                    return (float)ib.TotalCashBalance;
                case 98:
                    // AccountReady, and WhatIfPMEnabled in case 109, are declared BOOL in cols.
                    // They are shown and sorted by their text.
                    return ib.AccountReady;
                case 99:
                    // AccountType and Currency (cases 99 and 100) are string columns in cols and
                    // are returned as they are.
                    return ib.AccountType;
                case 100:
                    return ib.Currency;
                case 101:
                    // Cushion and the DayTradesRemaining values that follow are returned uncast,
                    // so each one formats according to its own property type.
                    return ib.Cushion;
                case 102:
                    return ib.DayTradesRemaining;
                case 103:
                    return ib.DayTradesRemainingT1;
                case 104:
                    return ib.DayTradesRemainingT2;
                case 105:
                    return ib.DayTradesRemainingT3;
                case 106:
                    return ib.DayTradesRemainingT4;
                case 107:
                    // ExchangeRate and LeverageS are returned uncast, even though cols declares
                    // both as INT.
                    return ib.ExchangeRate;
                case 108:
                    return ib.LeverageS;
                case 109:
                    return ib.WhatIfPMEnabled;
                case 110:
                    // This is the first lordatec column: case 110 is cols[128], and the lordatec
                    // cases run up to case 185, which is cols[203]. AccountID is returned as it
                    // is.
                    return lordatec.AccountID;
                case 111:
                    return (float)lordatec.AccountValue;
                case 112:
                    // The Change values in this group are returned uncast, while the matching
                    // value columns are cast to float. cols gives the Change columns precision 3.
                    return lordatec.AccountValueChange;
                case 113:
                    return (float)lordatec.AvailableFundsForTrading;
                case 114:
                    return (float)lordatec.BondValue;
                case 115:
                    return lordatec.BondValueChange;
                case 116:
                    return (float)lordatec.CashBalance;
                case 117:
                    return lordatec.CashBalanceChange;
                case 118:
                    return (float)lordatec.CashDebitCallValue;
                case 119:
                    return lordatec.CashDebitCallValueChange;
                case 120:
                    return (float)lordatec.CashForWithdrawal;
                case 121:
                    // ClosingTransactionsOnly, DayTrader, InCall and InPotentialCall are bool
                    // columns. Their text decides how they are ordered when sorted.
                    return lordatec.ClosingTransactionsOnly;
                case 122:
                    return (float)lordatec.DayEquityCallValue;
                case 123:
                    return lordatec.DayTrader;
                case 124:
                    return (float)lordatec.DayTradingBuyingPower;
                case 125:
                    return (float)lordatec.DayTradingCallValue;
                case 126:
                    return lordatec.DayTradingCallValueChange;
                case 127:
                    // EquityPercentage is cast to float, so it is formatted through the account's
                    // formatPrice and not shown with a percent sign.
                    return (float)lordatec.EquityPercentage;
                case 128:
                    return lordatec.EquityPercentageChange;
                case 129:
                    return lordatec.InCall;
                case 130:
                    return lordatec.InPotentialCall;
                case 131:
                    return (float)lordatec.LongMarginableValue;
                case 132:
                    return lordatec.LongMarginableValueChange;
                case 133:
                    return (float)lordatec.LongOptionValue;
                case 134:
                    return lordatec.LongOptionValueChange;
                case 135:
                    return (float)lordatec.LongStockValue;
                case 136:
                    return lordatec.LongStockValueChange;
                case 137:
                    return (float)lordatec.MaintenanceCallValue;
                case 138:
                    return lordatec.MaintenanceCallValueChange;
                case 139:
                    return (float)lordatec.MaintenanceRequirement;
                case 140:
                    return lordatec.MaintenanceRequirementChange;
                case 141:
                    return (float)lordatec.MarginBalance;
                case 142:
                    return lordatec.MarginBalanceChange;
                case 143:
                    return (float)lordatec.MarginEquity;
                case 144:
                    return lordatec.MarginEquityChange;
                case 145:
                    return (float)lordatec.MoneyMarketBalance;
                case 146:
                    return lordatec.MoneyMarketBalanceChange;
                case 147:
                    return (float)lordatec.MutualFundValue;
                case 148:
                    return lordatec.MutualFundValueChange;
                case 149:
                    return (float)lordatec.NonMarginableFunds;
                case 150:
                    return (float)lordatec.OptionBuyingPower;
                case 151:
                    return (float)lordatec.PendingDeposits;
                case 152:
                    return lordatec.PendingDepositsChange;
                case 153:
                    return (float)lordatec.RegulationTCallValue;
                case 154:
                    return lordatec.RegulationTCallValueChange;
                case 155:
                    // Reserved is a string column in cols. The value is passed through unchanged.
                    return lordatec.Reserved;
                case 156:
                    // RoundTrips is returned uncast, like the other count-style values in this
                    // file.
                    return lordatec.RoundTrips;
                case 157:
                    return (float)lordatec.ShortBalance;
                case 158:
                    return lordatec.ShortBalanceChange;
                case 159:
                    return (float)lordatec.ShortMarginableValue;
                case 160:
                    return lordatec.ShortMarginableValueChange;
                case 161:
                    return (float)lordatec.ShortOptionValue;
                case 162:
                    return lordatec.ShortOptionValueChange;
                case 163:
                    return (float)lordatec.ShortStockValue;
                case 164:
                    return lordatec.ShortStockValueChange;
                case 165:
                    return (float)lordatec.StockBuyingPower;
                case 166:
                    return (float)lordatec.UnsettledCash;
                case 167:
                    // Cases 167 to 182 are the lordatec flags, cols[185] to cols[200]. All are
                    // declared BOOL, so they show as "True" or "False".
                    return lordatec.AMEXDelayed;
                case 168:
                    return lordatec.APEX;
                case 169:
                    return lordatec.Associated;
                case 170:
                    return lordatec.Express;
                case 171:
                    return lordatec.Level1;
                case 172:
                    return lordatec.Level2;
                case 173:
                    return lordatec.MarginTrading;
                case 174:
                    return lordatec.NASDAQDelayed;
                case 175:
                    return lordatec.NYSEDelayed;
                case 176:
                    return lordatec.OPRADelayed;
                case 177:
                    return lordatec.OptDirect;
                case 178:
                    return lordatec.OptionTrading;
                case 179:
                    return lordatec.StkDirect;
                case 180:
                    return lordatec.StockTrading;
                case 181:
                    return lordatec.StreamingNews;
                case 182:
                    return lordatec.Unified;
                case 183:
                    // OptTradingAuth and Professional are declared as string columns in cols and
                    // are returned as they are.
                    return lordatec.OptTradingAuth;
                case 184:
                    return lordatec.Professional;
                case 185:
                    // This is the last case, cols[203]. A column appended to cols also needs a
                    // case 186 here, or getValue throws for it.
                    return lordatec.Timeout;
            }
            #endregion

            // Column numbers with no case, negative or past the last case, end up here.
            throw new ArgumentException("Illegal column number for Account");
        }

        /// <summary>
        /// Returns the display text for a column and also passes back the raw value through value,
        /// so the caller does not need to call getValue again.
        /// </summary>
        public virtual string getColumnLabel(int column,  Hashtable rulesTable, out object value)
		{
			// The raw value is fetched first so that it is always set, even when the label is
			// formatted specially below.
			value = getValue(column, rulesTable);
			// getValue only changed its own copy of column, so column here still holds the
			// caller's index. Case 12 is therefore the gi.cur_margin column.
			switch (column)
			{
				// The current-margin column is shown as a percentage. With no account it shows the
				// fixed text "0.0%".
				case 12: 
                    // With an account, the label is MoneyFormat.FormatDouble applied to
                    // CurrMargin, followed by " %". The raw value passed back through value is
                    // still whatever getValue returned for column 12.
                    return this.currentAccount == null ? "0.0%" : MoneyFormat.FormatDouble(this.currentAccount.CurrMargin) + " %";
			}
			// Formatting depends on the boxed type: ints use the money format for whole numbers,
			// and floats use the account's own price format.
			if (value is string)
				return value.ToString();
			else if (value is int)
				return MoneyFormat.FormatLong((int) value);
			else if (value is float)
				return currentAccount == null ? MoneyFormat.FormatDouble((float) value) : currentAccount.formatPrice((float) value);
			else if (value is DateTime)
				return ((DateTime)value).ToString();
			// Bools and any other type fall back to ToString. A null value shows as an empty
			// string.
			return value == null? "": value.ToString();

		}
		
		/// <summary>
		/// Orders this row against another row by one column. The comparison type is taken from
		/// this row's value, so the other row must return the same type in that column or the cast
		/// throws.
		/// </summary>
		public virtual int compareTo(int column, object obj)
		{
			// obj must be an ITableItem, otherwise the cast throws.
			ITableItem ti = (ITableItem) obj;
			// A null rulesTable is passed because sorting does not depend on rights.
			object o1 = getValue(column, null);
			// The other row's value is read with the same column and a null rulesTable. Ints
			// compare by subtraction, so 5 against 3 gives 2 and this row sorts after the other.
			// Floats scale the difference by 1000 and truncate it, so 2.5 against 2.0 gives 500,
			// while any difference under 0.001 gives 0 and the rows count as equal.
			object o2 = ti.getValue(column, null);
			
			// Strings compare with the culture-sensitive string CompareTo.
			if (o1 is string)
                return ((string)o1).CompareTo((string)o2);
			else if (o1 is int)
				return (((int)o1) - ((int)o2));

            else if (o1 is float)
                return (int)(((float)o1 - (float)o2) * 1000);

            else if (o1 is DateTime)
            {
                // Ticks are compared directly, so earlier dates sort first.
                DateTime d2 = (DateTime)o2;
                // Both values are turned into ticks before comparing, so dates that differ by even
                // one tick are ordered.
                long t2 = d2.Ticks;
                // t1 belongs to this row and t2 to the other row.
                long t1 = ((DateTime)o1).Ticks;
                // The result is always -1, 0 or 1. It is never a scaled difference, so large date
                // gaps cannot spill out of the int range.
                if (t2 > t1)
                    return -1;
                else if (t2 < t1)
                    return 1;
                else
                    return 0;
            }
            // Bools and any other type are compared by their text.
            return o1.ToString().CompareTo(o2.ToString());
		}
		
		/// <summary>
		/// Unlike column 1, this has no fallback for a missing account, so calling ToString needs
		/// an account.
		/// </summary>
		public override string ToString()
		{
			// The row's text is the account's full account string, the same text column 1 shows.
			return currentAccount.FullAccString;
		}
		
		/// <summary>
		/// Возвращает заголовок заданной колонки
		/// </summary>
		/// <param name="column">Колонка</param>
		/// <returns>Заголовок</returns>
		protected virtual string GetHeaderValue(int column)
		{
			// Only indexes that exist in headerValues can be read.
			return headerValues[column];
		}
		
		/// <summary>
		/// Возвращает значение заголовка заданной колонки для GUI
		/// </summary>
		/// <param name="column">Колонка</param>
		/// <returns>Заголовок</returns>
		protected virtual string GetHeaderColumnLabel(int column)
		{
			// The stored header value is used as a resource key, so the caption shown is the
			// localized text.
			return Resources.getResource(GetHeaderValue(column));
		}		
		
		/// <summary>
		/// Возвращает или устанавливает признак, является ли элемент заголовком
		/// </summary>
		public bool IsHeader
		{
			// Marks a row that stands for a header and not for an account.
			get{return isHeader;}
			// In the shown code, isHeader is only read back through this property, and no other
			// member of this class depends on it.
			set{isHeader = value;}
		}
		
		#endregion

		#region ITableItem Members

        /// <summary>
        /// Returns the settings for column i, with Hidden set from the account sources currently
        /// loaded and from the user's rights. The result is the shared entry from cols.
        /// </summary>
        public ColumnParams GetColumnParams(int i, Hashtable rulesTable)
        {
            // Visibility depends on the application-wide account source flags, not on this row's
            // own account.
            MultiDataCache mdc = BaseApplication.App.MultiDataCache;
            // AccountSource is treated as a set of bit flags. Each rule below tests its own flag
            // with a bitwise AND, so several sources can be present at the same time.
            AccountSource acctSrc = mdc.AccountSource;
            // An index outside 0 to 203 throws IndexOutOfRangeException here, before any
            // visibility rule runs.
            ColumnParams res = cols[i];
            // Columns 0-17 are shown only when the MBTrading source is present.
            if (i >= 0 && i < 18)
            {
                // For example, an acctSrc of IB alone gives zero for this test, so every general
                // column is hidden whatever the user's rights.
                if ((acctSrc & AccountSource.MBTrading) == 0)
                {
                    // In this branch the rights check is skipped. Once MBTrading is absent, the
                    // general columns are hidden for every user.
                    res.Hidden = true;
                }
                else
                {
                    // Status, locked-by, role and client type are admin columns and need the
                    // users-admin right.
                    bool adminColumn = i == 0 ||
                        i == 6 ||
                        i == 7 ||
                        i == 8;
                    // The right is checked on the account's own rule set when there is one, and
                    // otherwise on the application-wide cache.
                    if (this.currentAccount != null &&
                        this.currentAccount.DataCache != null)
                    {
                        // For example, column 6 for a user without the right gives Hidden = true
                        // && true = true. Column 2 gives false, because it is not an admin column,
                        // whatever the rights.
                        res.Hidden = adminColumn &&
                            !this.currentAccount.DataCache.RuleSet.isAllowed("FUNCTION_USERSADMIN", rulesTable);
                    }
                    else
                    {
                        // This path is taken when there is no account, or when the account has no
                        // DataCache. The same right is then checked against the application-wide
                        // MultiDataCache.
                        res.Hidden = adminColumn &&
                            !BaseApplication.App.MultiDataCache.isAllowed("FUNCTION_USERSADMIN", rulesTable);
                    }

                    // The login column is always shown while MBTrading is present, whatever the
                    // admin check decided.
                    if (i == 1)
                        try
                        {
                            res.Hidden = false;
                        }
                        catch
                        {
                        }
                }
            }
            else if (i == 18 && (acctSrc & AccountSource.MBTrading) == AccountSource.MBTrading)
            {
                // Column 18 is the only column that is hidden when MBTrading is present. When
                // MBTrading is absent, index 18 falls below every later range, which start at 19,
                // so it reaches the final else and is shown.
                res.Hidden = true;
            }
            else if (i >= 19 && i < 42 && (acctSrc & AccountSource.IB) == 0)
            {
                // Indexes 19 to 41 are the columns getValue reads through mirolia (cases 1 to 23).
                // Here they are hidden when the IB flag is missing.
                res.Hidden = true;
            }
            else if (i >= 42 && i < 128 && (acctSrc & AccountSource.MarginTrader) == 0)
            {
                // Indexes 42 to 127 are the columns getValue reads through ib (cases 24 to 109).
                // Here they are hidden when the MarginTrader flag is missing.
                res.Hidden = true;
            }
            else if (i >= 128 && i < 205 && (acctSrc & AccountSource.MiroliaTimeout) == 0)
            {
                // Indexes 128 to 203 are the lordatec columns. The upper bound of 205 lies above
                // the last index, so every lordatec column falls in this range and is hidden when
                // the MiroliaTimeout flag is missing.
                res.Hidden = true;
            }
            else
            {
                // Any column not hidden by the rules above is explicitly shown again. This clears
                // a Hidden flag that an earlier call may have set on the shared entry.
                res.Hidden = false;
            }
            // Callers read Hidden from the returned settings. For example, index 50 with
            // MarginTrader present skips every hiding rule, reaches the final else and comes back
            // shown.
            return res;
        }

		
		#endregion
	}
}
