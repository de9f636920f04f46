/*
 * Exposes order-entry and technical-indicator calls to script code as private wrappers. Each
 * wrapper takes a boxed object[] of arguments, unboxes them by position and forwards them. The
 * order wrappers treat the instance as a Strategy, look up the strategy's Account through
 * AccountValue.DataCache and send the request to that account's DataCache.OrderExecutor, usually
 * together with the strategy's OrderStreamCallback. Most of them first check strategy.Busy; when
 * it is clear, they call ResetBusy and raise a before-event through raiseException before sending,
 * while a run of open-order wrappers skips that gate. The indicator wrappers fill in a name,
 * symbol, period, mode, shift, source type and parameter array, call CalculateIndicator and return
 * its double boxed as object.
 */
using System;

using PTLRuntime;
using PTLRuntime.Shared;
using com.bravoro.zendetro.cache;

#pragma warning disable 1591

namespace  com.bravoro.zendetro.cash.indicators
{
	public partial class PTLIndicator : Processor, IIndicator, PTLRuntime.Shared.Interfaces.IOrder, IDoubleMatrix, com.bravoro.zendetro.util.ICaller
	{
		/// <summary>
		/// Mql2 style: every numeric argument arrives as a boxed double. Integer positions are
		/// unboxed as double and then truncated toward zero, so 2.9 becomes 2 and -1.5 becomes -1;
		/// unboxing such a value directly as int would throw InvalidCastException. The method
		/// returns null whether or not the order was sent.
		/// </summary>
		private object InvokeMql2SetOrder(object[] args)
		{
			// The cast needs the instance to be a Strategy; otherwise `as` yields null and reading
			// Busy throws NullReferenceException. The same holds in every order wrapper below.
			Strategy strategy = (object)this as Strategy;
			// The order is sent only while the strategy is not Busy; when it is Busy nothing
			// happens and the result is still null.
			if (!(strategy.Busy))
			{
				strategy.ResetBusy();
				// If raiseException throws, the exception leaves the method before the account
				// lookup, so no order reaches the executor.
				strategy.raiseException(enumExportScriptName.BeforeOpenOrder);
				// The executing account is found by the strategy's Account id in its own
				// AccountValue cache, and that account's OrderExecutor places the order.
				Account account = strategy.AccountValue.DataCache.GetAccountById(strategy.Account);
				// Arguments 0 and 3 are truncated to int and 1, 2, 4 and 5 pass as doubles. An
				// empty string, 0 and the current local time converted by
				// PTLSystem.Convert.DateTimeToTime fill the remaining slots before the callback.
				account.DataCache.OrderExecutor.OpenMQL4Order(strategy, strategy.Symbol, (int)(double)args[0], (double)args[1], (double)args[2], (int)(double)args[3], (double)args[4], (double)args[5], "", 0, (long)(PTLRuntime.PTLSystem.Convert.DateTimeToTime(DateTime.Now)), strategy.OrderStreamCallback);
			}
			return null;
		}
		/// <summary>
		/// Uses the same gate and the same always-null result as InvokeMql2SetOrder but raises
		/// BeforeModifyOrder. Argument 0 is truncated to int, arguments 1 to 3 pass as doubles, and
		/// the long argument is 0.
		/// </summary>
		private object InvokeMql2ModifyOrder(object[] args)
		{
			Strategy strategy = (object)this as Strategy;
			if (!(strategy.Busy))
			{
				strategy.ResetBusy();
				strategy.raiseException(enumExportScriptName.BeforeModifyOrder);
				Account account = strategy.AccountValue.DataCache.GetAccountById(strategy.Account);
				account.DataCache.OrderExecutor.ModifyMQL4Order(strategy, (int)(double)args[0], (double)args[1], (double)args[2], (double)args[3], (long)0, strategy.OrderStreamCallback);
			}
			return null;
		}
		/// <summary>
		/// Cancels under the same Busy gate and raises BeforeCancelOrder. Only argument 0 is read,
		/// truncated to int.
		/// </summary>
		private object InvokeMql2DeleteOrder(object[] args)
		{
			Strategy strategy = (object)this as Strategy;
			if (!(strategy.Busy))
			{
				strategy.ResetBusy();
				strategy.raiseException(enumExportScriptName.BeforeCancelOrder);
				Account account = strategy.AccountValue.DataCache.GetAccountById(strategy.Account);
				account.DataCache.OrderExecutor.CancelMQL4Order(strategy, (int)(double)args[0], strategy.OrderStreamCallback);
			}
			return null;
		}
		/// <summary>
		/// Raises BeforeClosePosition and calls CloseMQLPosition with arguments 0 and 3 truncated
		/// to int and 1 and 2 as doubles. Unlike the other Mql2 wrappers, it passes no
		/// OrderStreamCallback, and it always returns null.
		/// </summary>
		private object InvokeMql2CloseOrder(object[] args)
		{
			Strategy strategy = (object)this as Strategy;
			if (!(strategy.Busy))
			{
				strategy.ResetBusy();
				strategy.raiseException(enumExportScriptName.BeforeClosePosition);
				Account account = strategy.AccountValue.DataCache.GetAccountById(strategy.Account);
				account.DataCache.OrderExecutor.CloseMQLPosition(strategy, (int)(double)args[0], (double)args[1], (double)args[2], (int)(double)args[3]);
			}
			return null;
		}
		/// <summary>
		/// Returns the executor's result when the strategy is free, or boxed false when it is Busy.
		/// Argument 0 is an account id resolved through the executing account's DataCache and
		/// argument 1 is a string. Argument 2 must be a boxed int, which is widened to double; a
		/// boxed double there throws InvalidCastException.
		/// </summary>
		private object InvokeClosePosition(object[] args)
		{
			Strategy strategy = (object)this as Strategy;
			if (!(strategy.Busy))
			{
				strategy.ResetBusy();
				strategy.raiseException(enumExportScriptName.BeforeClosePosition);
				Account account = strategy.AccountValue.DataCache.GetAccountById(strategy.Account);
				return account.DataCache.OrderExecutor.ClosePosition(account.DataCache.GetAccountById((string)args[0]), (string)args[1], (double)(int)args[2], "-1", strategy.OrderStreamCallback);
			}
			return false;
		}
		/// <summary>
		/// Differs from InvokeClosePosition only in passing -1d in place of args[2]. args[2] is
		/// never read here, so two entries are enough.
		/// </summary>
		private object InvokeClosePositionWithQuantity(object[] args)
		{
			Strategy strategy = (object)this as Strategy;
			if (!(strategy.Busy))
			{
				strategy.ResetBusy();
				strategy.raiseException(enumExportScriptName.BeforeClosePosition);
				Account account = strategy.AccountValue.DataCache.GetAccountById(strategy.Account);
				return account.DataCache.OrderExecutor.ClosePosition(account.DataCache.GetAccountById((string)args[0]), (string)args[1], -1d, "-1", strategy.OrderStreamCallback);
			}
			return false;
		}
		/// <summary>
		/// Argument 0 must be a string and is passed on as object. Arguments 1 and 2 must be boxed
		/// ints widened to double, 3 and 4 boxed ints, and 5 and 6 boxed doubles. The strategy's
		/// Symbol and AccountValue fill their fixed slots, and empty strings, zeros and a null
		/// string fill the rest.
		/// </summary>
		private object InvokeChangeOrder(object[] args)
		{
			Strategy strategy = (object)this as Strategy;
			if (!(strategy.Busy))
			{
				strategy.ResetBusy();
				strategy.raiseException(enumExportScriptName.BeforeModifyOrder);
				Account account = strategy.AccountValue.DataCache.GetAccountById(strategy.Account);
				return account.DataCache.OrderExecutor.ReplaceOrder((object)(string)args[0], strategy.Symbol, (double)(int)args[1], (double)(int)args[2], (int)args[3], (int)args[4], (double)args[5], (double)args[6], "", strategy.AccountValue, 0, (long)0, "", (string)null, strategy.OrderStreamCallback);
			}
			return false;
		}
		/// <summary>
		/// Unlike the other gated cancel wrappers, this one raises no before-event. After ResetBusy
		/// it calls CancelOrderByAccount directly for the account whose id is argument 0.
		/// </summary>
		private object InvokeCancelOrderByAccount(object[] args)
		{
			Strategy strategy = (object)this as Strategy;
			if (!(strategy.Busy))
			{
				strategy.ResetBusy();
				Account account = strategy.AccountValue.DataCache.GetAccountById(strategy.Account);
				return account.DataCache.OrderExecutor.CancelOrderByAccount(account.DataCache.GetAccountById((string)args[0]), strategy.OrderStreamCallback);
			}
			return false;
		}
		/// <summary>
		/// The symbol is argument 0. The account passed to the executor is strategy.AccountValue
		/// itself; the lookup by id only supplies the OrderExecutor.
		/// </summary>
		private object InvokeCancelOrderBySymbol(object[] args)
		{
			Strategy strategy = (object)this as Strategy;
			if (!(strategy.Busy))
			{
				strategy.ResetBusy();
				strategy.raiseException(enumExportScriptName.BeforeCancelOrder);
				Account account = strategy.AccountValue.DataCache.GetAccountById(strategy.Account);
				return account.DataCache.OrderExecutor.CancelOrderBySymbol(strategy.AccountValue, (string)args[0], strategy.OrderStreamCallback);
			}
			return false;
		}
		/// <summary>
		/// Argument 0 is forwarded as the raw object without unboxing, so CancelOrder receives
		/// whatever type the caller boxed, along with the strategy's Symbol.
		/// </summary>
		private object InvokeCancelOrder(object[] args)
		{
			Strategy strategy = (object)this as Strategy;
			if (!(strategy.Busy))
			{
				strategy.ResetBusy();
				strategy.raiseException(enumExportScriptName.BeforeCancelOrder);
				Account account = strategy.AccountValue.DataCache.GetAccountById(strategy.Account);
				return account.DataCache.OrderExecutor.CancelOrder(args[0], strategy.Symbol, strategy.OrderStreamCallback);
			}
			return false;
		}
		/// <summary>
		/// This wrapper and the open-order wrappers after it, down to
		/// InvokeOpenOrderStopLimitExpiring, have no Busy check and no ResetBusy call: they raise
		/// BeforeOpenOrder and send on every call. They share a prefix of strings at 0, 2 and 3, a
		/// boxed int at 1 and a boxed double at 4, and they return the executor's result unchanged.
		/// </summary>
		private object InvokeOpenOrderStraddle(object[] args)
		{
			Strategy strategy = (object)this as Strategy;
			strategy.raiseException(enumExportScriptName.BeforeOpenOrder);
			Account account = strategy.AccountValue.DataCache.GetAccountById(strategy.Account);
			return account.DataCache.OrderExecutor.OpenOrderStraddle(strategy, (string)args[0], (int)args[1], (string)args[2], (string)args[3], (double)args[4], (int)args[5]);
		}
		/// <summary>
		/// The boxed longs at 6 and 7 select the OpenOrderVWAP overload that takes them;
		/// InvokeOpenOrderVWAP calls the overload that stops at the bool in argument 5.
		/// </summary>
		private object InvokeOpenOrderVWAPWithTimes(object[] args)
		{
			Strategy strategy = (object)this as Strategy;
			strategy.raiseException(enumExportScriptName.BeforeOpenOrder);
			Account account = strategy.AccountValue.DataCache.GetAccountById(strategy.Account);
			return account.DataCache.OrderExecutor.OpenOrderVWAP(strategy, (string)args[0], (int)args[1], (string)args[2], (string)args[3], (double)args[4], (bool)args[5], (long)args[6], (long)args[7]);
		}
		private object InvokeOpenOrderVWAP(object[] args)
		{
			Strategy strategy = (object)this as Strategy;
			strategy.raiseException(enumExportScriptName.BeforeOpenOrder);
			Account account = strategy.AccountValue.DataCache.GetAccountById(strategy.Account);
			return account.DataCache.OrderExecutor.OpenOrderVWAP(strategy, (string)args[0], (int)args[1], (string)args[2], (string)args[3], (double)args[4], (bool)args[5]);
		}
		/// <summary>
		/// Adds a second trailing int, argument 6, to the arguments that InvokeOpenOrderPegged
		/// reads, which selects the longer OpenOrderPegged overload.
		/// </summary>
		private object InvokeOpenOrderPeggedEx(object[] args)
		{
			Strategy strategy = (object)this as Strategy;
			strategy.raiseException(enumExportScriptName.BeforeOpenOrder);
			Account account = strategy.AccountValue.DataCache.GetAccountById(strategy.Account);
			return account.DataCache.OrderExecutor.OpenOrderPegged(strategy, (string)args[0], (int)args[1], (string)args[2], (string)args[3], (double)args[4], (int)args[5], (int)args[6]);
		}
		private object InvokeOpenOrderPegged(object[] args)
		{
			Strategy strategy = (object)this as Strategy;
			strategy.raiseException(enumExportScriptName.BeforeOpenOrder);
			Account account = strategy.AccountValue.DataCache.GetAccountById(strategy.Account);
			return account.DataCache.OrderExecutor.OpenOrderPegged(strategy, (string)args[0], (int)args[1], (string)args[2], (string)args[3], (double)args[4], (int)args[5]);
		}
		/// <summary>
		/// After the shared prefix it reads a boxed int at 5 and boxed doubles at 6 and 7.
		/// </summary>
		private object InvokeOpenOrderTrailStop(object[] args)
		{
			Strategy strategy = (object)this as Strategy;
			strategy.raiseException(enumExportScriptName.BeforeOpenOrder);
			Account account = strategy.AccountValue.DataCache.GetAccountById(strategy.Account);
			return account.DataCache.OrderExecutor.OpenOrderTrailStop(strategy, (string)args[0], (int)args[1], (string)args[2], (string)args[3], (double)args[4], (int)args[5], (double)args[6], (double)args[7]);
		}
		/// <summary>
		/// Forwards the same eight arguments, in the same order and to the same OpenOrderTrailStop
		/// overload, as InvokeOpenOrderTrailStop; no further argument is read.
		/// </summary>
		private object InvokeOpenOrderTrailStopExpiring(object[] args)
		{
			Strategy strategy = (object)this as Strategy;
			strategy.raiseException(enumExportScriptName.BeforeOpenOrder);
			Account account = strategy.AccountValue.DataCache.GetAccountById(strategy.Account);
			return account.DataCache.OrderExecutor.OpenOrderTrailStop(strategy, (string)args[0], (int)args[1], (string)args[2], (string)args[3], (double)args[4], (int)args[5], (double)args[6], (double)args[7]);
		}
		/// <summary>
		/// The boxed int at 8 selects the longer OpenOrderDiscret overload; InvokeOpenOrderDiscret
		/// stops at argument 7.
		/// </summary>
		private object InvokeOpenOrderDiscretEx(object[] args)
		{
			Strategy strategy = (object)this as Strategy;
			strategy.raiseException(enumExportScriptName.BeforeOpenOrder);
			Account account = strategy.AccountValue.DataCache.GetAccountById(strategy.Account);
			return account.DataCache.OrderExecutor.OpenOrderDiscret(strategy, (string)args[0], (int)args[1], (string)args[2], (string)args[3], (double)args[4], (int)args[5], (double)args[6], (double)args[7], (int)args[8]);
		}
		private object InvokeOpenOrderDiscret(object[] args)
		{
			Strategy strategy = (object)this as Strategy;
			strategy.raiseException(enumExportScriptName.BeforeOpenOrder);
			Account account = strategy.AccountValue.DataCache.GetAccountById(strategy.Account);
			return account.DataCache.OrderExecutor.OpenOrderDiscret(strategy, (string)args[0], (int)args[1], (string)args[2], (string)args[3], (double)args[4], (int)args[5], (double)args[6], (double)args[7]);
		}
		/// <summary>
		/// Reads nine arguments: the shared prefix, an int at 5, doubles at 6 and 7, and an int at
		/// 8.
		/// </summary>
		private object InvokeOpenOrderReserve(object[] args)
		{
			Strategy strategy = (object)this as Strategy;
			strategy.raiseException(enumExportScriptName.BeforeOpenOrder);
			Account account = strategy.AccountValue.DataCache.GetAccountById(strategy.Account);
			return account.DataCache.OrderExecutor.OpenOrderReserve(strategy, (string)args[0], (int)args[1], (string)args[2], (string)args[3], (double)args[4], (int)args[5], (double)args[6], (double)args[7], (int)args[8]);
		}
		/// <summary>
		/// Like InvokeOpenOrderReserve, but it takes a single double at 6 and an int at 7 and sends
		/// them to OpenOrderReserveTTO.
		/// </summary>
		private object InvokeOpenOrderReserveTTO(object[] args)
		{
			Strategy strategy = (object)this as Strategy;
			strategy.raiseException(enumExportScriptName.BeforeOpenOrder);
			Account account = strategy.AccountValue.DataCache.GetAccountById(strategy.Account);
			return account.DataCache.OrderExecutor.OpenOrderReserveTTO(strategy, (string)args[0], (int)args[1], (string)args[2], (string)args[3], (double)args[4], (int)args[5], (double)args[6], (int)args[7]);
		}
		/// <summary>
		/// Reads an int at 5 and doubles at 6 and 7 for OpenOrderStopTrailed.
		/// </summary>
		private object InvokeOpenOrderStopTrailed(object[] args)
		{
			Strategy strategy = (object)this as Strategy;
			strategy.raiseException(enumExportScriptName.BeforeOpenOrder);
			Account account = strategy.AccountValue.DataCache.GetAccountById(strategy.Account);
			return account.DataCache.OrderExecutor.OpenOrderStopTrailed(strategy, (string)args[0], (int)args[1], (string)args[2], (string)args[3], (double)args[4], (int)args[5], (double)args[6], (double)args[7]);
		}
		/// <summary>
		/// Reads an int at 5 and one double at 6 for OpenOrderStopTTO.
		/// </summary>
		private object InvokeOpenOrderStopTTO(object[] args)
		{
			Strategy strategy = (object)this as Strategy;
			strategy.raiseException(enumExportScriptName.BeforeOpenOrder);
			Account account = strategy.AccountValue.DataCache.GetAccountById(strategy.Account);
			return account.DataCache.OrderExecutor.OpenOrderStopTTO(strategy, (string)args[0], (int)args[1], (string)args[2], (string)args[3], (double)args[4], (int)args[5], (double)args[6]);
		}
		/// <summary>
		/// Argument 7 must be a boxed long; it selects the OpenOrderStopMarket overload that
		/// InvokeOpenOrderStopMarket does not use.
		/// </summary>
		private object InvokeOpenOrderStopMarketExpiring(object[] args)
		{
			Strategy strategy = (object)this as Strategy;
			strategy.raiseException(enumExportScriptName.BeforeOpenOrder);
			Account account = strategy.AccountValue.DataCache.GetAccountById(strategy.Account);
			return account.DataCache.OrderExecutor.OpenOrderStopMarket(strategy, (string)args[0], (int)args[1], (string)args[2], (string)args[3], (double)args[4], (int)args[5], (double)args[6], (long)args[7]);
		}
		private object InvokeOpenOrderStopMarket(object[] args)
		{
			Strategy strategy = (object)this as Strategy;
			strategy.raiseException(enumExportScriptName.BeforeOpenOrder);
			Account account = strategy.AccountValue.DataCache.GetAccountById(strategy.Account);
			return account.DataCache.OrderExecutor.OpenOrderStopMarket(strategy, (string)args[0], (int)args[1], (string)args[2], (string)args[3], (double)args[4], (int)args[5], (double)args[6]);
		}
		private object InvokeOpenOrderStopLimitTTO(object[] args)
		{
			Strategy strategy = (object)this as Strategy;
			strategy.raiseException(enumExportScriptName.BeforeOpenOrder);
			Account account = strategy.AccountValue.DataCache.GetAccountById(strategy.Account);
			return account.DataCache.OrderExecutor.OpenOrderStopLimitTTO(strategy, (string)args[0], (int)args[1], (string)args[2], (string)args[3], (double)args[4], (int)args[5], (double)args[6], (double)args[7]);
		}
		/// <summary>
		/// The three StopLimit wrappers call OpenOrderStopLimit and differ only in their tail: this
		/// one adds a double at 8, InvokeOpenOrderStopLimitExpiring adds a long at 8, and
		/// InvokeOpenOrderStopLimit stops at 7. The unbox casts fix the expected types, so passing
		/// a boxed long where a double is expected throws InvalidCastException.
		/// </summary>
		private object InvokeOpenOrderStopLimitEx(object[] args)
		{
			Strategy strategy = (object)this as Strategy;
			strategy.raiseException(enumExportScriptName.BeforeOpenOrder);
			Account account = strategy.AccountValue.DataCache.GetAccountById(strategy.Account);
			return account.DataCache.OrderExecutor.OpenOrderStopLimit(strategy, (string)args[0], (int)args[1], (string)args[2], (string)args[3], (double)args[4], (int)args[5], (double)args[6], (double)args[7], (double)args[8]);
		}
		private object InvokeOpenOrderStopLimit(object[] args)
		{
			Strategy strategy = (object)this as Strategy;
			strategy.raiseException(enumExportScriptName.BeforeOpenOrder);
			Account account = strategy.AccountValue.DataCache.GetAccountById(strategy.Account);
			return account.DataCache.OrderExecutor.OpenOrderStopLimit(strategy, (string)args[0], (int)args[1], (string)args[2], (string)args[3], (double)args[4], (int)args[5], (double)args[6], (double)args[7]);
		}
		private object InvokeOpenOrderStopLimitExpiring(object[] args)
		{
			Strategy strategy = (object)this as Strategy;
			strategy.raiseException(enumExportScriptName.BeforeOpenOrder);
			Account account = strategy.AccountValue.DataCache.GetAccountById(strategy.Account);
			return account.DataCache.OrderExecutor.OpenOrderStopLimit(strategy, (string)args[0], (int)args[1], (string)args[2], (string)args[3], (double)args[4], (int)args[5], (double)args[6], (double)args[7], (long)args[8]);
		}
		/// <summary>
		/// Returns to the Busy gate: while the strategy is Busy nothing is sent and boxed false is
		/// returned. The boxed long at 8 selects the OpenOrderMarket overload with the extra value.
		/// </summary>
		private object InvokeOpenOrderMarketExpiring(object[] args)
		{
			Strategy strategy = (object)this as Strategy;
			if (!(strategy.Busy))
			{
				strategy.ResetBusy();
				strategy.raiseException(enumExportScriptName.BeforeOpenOrder);
				Account account = strategy.AccountValue.DataCache.GetAccountById(strategy.Account);
				return account.DataCache.OrderExecutor.OpenOrderMarket(strategy, (string)args[0], (int)args[1], (string)args[2], (string)args[3], (double)args[4], (int)args[5], (int)args[6], (double)args[7], (long)args[8], strategy.OrderStreamCallback);
			}
			return false;
		}
		private object InvokeOpenOrderMarket(object[] args)
		{
			Strategy strategy = (object)this as Strategy;
			if (!(strategy.Busy))
			{
				strategy.ResetBusy();
				strategy.raiseException(enumExportScriptName.BeforeOpenOrder);
				Account account = strategy.AccountValue.DataCache.GetAccountById(strategy.Account);
				return account.DataCache.OrderExecutor.OpenOrderMarket(strategy, (string)args[0], (int)args[1], (string)args[2], (string)args[3], (double)args[4], (int)args[5], (int)args[6], (double)args[7], strategy.OrderStreamCallback);
			}
			return false;
		}
		/// <summary>
		/// Its body matches InvokeOpenOrderMarket: the same gate, the same eight arguments and the
		/// same overload.
		/// </summary>
		private object nb(object[] args)
		{
			Strategy strategy = (object)this as Strategy;
			if (!(strategy.Busy))
			{
				strategy.ResetBusy();
				strategy.raiseException(enumExportScriptName.BeforeOpenOrder);
				Account account = strategy.AccountValue.DataCache.GetAccountById(strategy.Account);
				return account.DataCache.OrderExecutor.OpenOrderMarket(strategy, (string)args[0], (int)args[1], (string)args[2], (string)args[3], (double)args[4], (int)args[5], (int)args[6], (double)args[7], strategy.OrderStreamCallback);
			}
			return false;
		}
		/// <summary>
		/// Reads ten arguments under the Busy gate: the shared prefix, doubles at 4 and 5, ints at
		/// 6 and 7, and doubles at 8 and 9.
		/// </summary>
		private object InvokeOpenOrderLimit(object[] args)
		{
			Strategy strategy = (object)this as Strategy;
			if (!(strategy.Busy))
			{
				strategy.ResetBusy();
				strategy.raiseException(enumExportScriptName.BeforeOpenOrder);
				Account account = strategy.AccountValue.DataCache.GetAccountById(strategy.Account);
				return account.DataCache.OrderExecutor.OpenOrderLimit(strategy, (string)args[0], (int)args[1], (string)args[2], (string)args[3], (double)args[4], (double)args[5], (int)args[6], (int)args[7], (double)args[8], (double)args[9], strategy.OrderStreamCallback);
			}
			return false;
		}
		/// <summary>
		/// Passes argument 0 as an IReferenceProxy, then 0, the name at 1, the ints at 4 and 5, the
		/// value 6 and the whole args array to iIndicatorEx. Arguments 2 and 3 are not unboxed here
		/// and reach iIndicatorEx only through the array.
		/// </summary>
		private object InvokeICustomOnArray(object[] args)
		{
			double value = this.iIndicatorEx((IReferenceProxy)args[0], 0, (string)args[1], (int)args[4], (int)args[5], 6, args);
			return value;
		}
		/// <summary>
		/// Only delegates to InvokeMql4ICustom, so both entry points produce the same value.
		/// </summary>
		private object InvokeICustom(object[] args)
		{
			return InvokeMql4ICustom(args);
		}
		/// <summary>
		/// The name, the symbol and the ints at 2 to 4 go through unchanged, without the
		/// empty-symbol or zero-period substitution, and 5 fills the slot that the named wrappers
		/// fill with source type 0. The whole args array, leading entries included, becomes the
		/// parameter list.
		/// </summary>
		private object InvokeMql4ICustom(object[] args)
		{
			double value = this.CalculateIndicator((string)args[0], (string)args[1], (int)args[2], (int)args[3], (int)args[4], 5, args);
			return value;
		}
		/// <summary>
		/// Mql4 style: integer arguments must be boxed ints. An empty symbol means the strategy's
		/// Symbol. A period of 0 means the current Period, and any other value is reduced by one,
		/// so 5 becomes 4 and 1 becomes 0. A null symbol is not equal to the empty string and is
		/// forwarded as null. Argument 2 is the single input and 3 is the shift.
		/// </summary>
		private object InvokeMql4IWPR(object[] args)
		{
			string indicatorName = "iWPR";
			string symbol = ((string)args[0] == "") ? Symbol : ((string)args[0]);
			int period = (((int)args[1]) == 0) ? Period : ((int)args[1]) - 1;
			int mode = 0;
			int shift = (int)args[3];
			int sourceType = 0;
			object[] parameters = new object[1];
			parameters[0] = (int)args[2];
			double value = this.CalculateIndicator(indicatorName, symbol, period, mode, shift, sourceType, parameters);
			return value;
		}
		/// <summary>
		/// Mql2 style: the strategy's own Symbol and Period are always used. Argument 0 is the
		/// input and argument 1 the shift, both truncated from double; for example, {14.0, 3.7}
		/// gives input 14 and shift 3.
		/// </summary>
		private object InvokeMql2IWPR(object[] args)
		{
			string indicatorName = "iWPR";
			string symbol = Symbol;
			int period = Period;
			int mode = 0;
			int shift = (int)(double)args[1];
			int sourceType = 0;
			object[] parameters = new object[1];
			parameters[0] = (int)(double)args[0];
			double value = this.CalculateIndicator(indicatorName, symbol, period, mode, shift, sourceType, parameters);
			return value;
		}
		/// <summary>
		/// Reads the four ints at 2 to 5 as inputs, 7 as mode and 8 as shift; argument 6 is never
		/// read.
		/// </summary>
		private object InvokeMql4IStochastic(object[] args)
		{
			string indicatorName = "iSTO";
			string symbol = ((string)args[0] == "") ? Symbol : ((string)args[0]);
			int period = (((int)args[1]) == 0) ? Period : ((int)args[1]) - 1;
			int mode = (int)args[7];
			int shift = (int)args[8];
			int sourceType = 0;
			object[] parameters = new object[4];
			parameters[0] = (int)args[2];
			parameters[1] = (int)args[3];
			parameters[2] = (int)args[4];
			parameters[3] = (int)args[5];
			double value = this.CalculateIndicator(indicatorName, symbol, period, mode, shift, sourceType, parameters);
			return value;
		}
		/// <summary>
		/// Takes the same four inputs in Mql2 form, with doubles 0 to 3 truncated to int, 4 as mode
		/// and 5 as shift.
		/// </summary>
		private object InvokeMql2ISTO(object[] args)
		{
			string indicatorName = "iSTO";
			string symbol = Symbol;
			int period = Period;
			int mode = (int)(double)args[4];
			int shift = (int)(double)args[5];
			int sourceType = 0;
			object[] parameters = new object[4];
			parameters[0] = (int)(double)args[0];
			parameters[1] = (int)(double)args[1];
			parameters[2] = (int)(double)args[2];
			parameters[3] = (int)(double)args[3];
			double value = this.CalculateIndicator(indicatorName, symbol, period, mode, shift, sourceType, parameters);
			return value;
		}
		/// <summary>
		/// Both SAR inputs must be boxed ints and are converted to double before they are stored,
		/// so CalculateIndicator receives boxed doubles here.
		/// </summary>
		private object InvokeMql4ISAR(object[] args)
		{
			string indicatorName = "iSAR";
			string symbol = ((string)args[0] == "") ? Symbol : ((string)args[0]);
			int period = (((int)args[1]) == 0) ? Period : ((int)args[1]) - 1;
			int mode = 0;
			int shift = (int)args[4];
			int sourceType = 0;
			object[] parameters = new object[2];
			parameters[0] = (double)(int)args[2];
			parameters[1] = (double)(int)args[3];
			double value = this.CalculateIndicator(indicatorName, symbol, period, mode, shift, sourceType, parameters);
			return value;
		}
		/// <summary>
		/// Argument 2, truncated from double, is the shift, and mode is fixed at 0.
		/// </summary>
		private object InvokeMql2ISAR(object[] args)
		{
			string indicatorName = "iSAR";
			string symbol = Symbol;
			int period = Period;
			int mode = 0;
			int shift = (int)(double)args[2];
			int sourceType = 0;
			object[] parameters = new object[2];
			// Both SAR inputs are forwarded as boxed, without conversion, so their runtime type
			// reaches CalculateIndicator unchanged. This differs from the int-converted SAR variant above.
			parameters[0] = args[0];
			parameters[1] = args[1];
			double value = this.CalculateIndicator(indicatorName, symbol, period, mode, shift, sourceType, parameters);
			return value;
		}
		/// <summary>
		/// Takes the input from 2, the mode from 3 and the shift from 4.
		/// </summary>
		private object InvokeMql4IRVI(object[] args)
		{
			string indicatorName = "iRVI";
			string symbol = ((string)args[0] == "") ? Symbol : ((string)args[0]);
			int period = (((int)args[1]) == 0) ? Period : ((int)args[1]) - 1;
			int mode = (int)args[3];
			int shift = (int)args[4];
			int sourceType = 0;
			object[] parameters = new object[1];
			parameters[0] = (int)args[2];
			double value = this.CalculateIndicator(indicatorName, symbol, period, mode, shift, sourceType, parameters);
			return value;
		}
		/// <summary>
		/// Mql2 form: input at 0, mode at 1 and shift at 2, each truncated from double.
		/// </summary>
		private object InvokeMql2IRVI(object[] args)
		{
			string indicatorName = "iRVI";
			string symbol = Symbol;
			int period = Period;
			int mode = (int)(double)args[1];
			int shift = (int)(double)args[2];
			int sourceType = 0;
			object[] parameters = new object[1];
			parameters[0] = (int)(double)args[0];
			double value = this.CalculateIndicator(indicatorName, symbol, period, mode, shift, sourceType, parameters);
			return value;
		}
		/// <summary>
		/// Sends three truncated inputs under the name iRSIEx and takes the mode from 3 and the
		/// shift from 4, whereas InvokeMql2IRSI fixes the mode at 0.
		/// </summary>
		private object InvokeMql2IRSIEx(object[] args)
		{
			string indicatorName = "iRSIEx";
			string symbol = Symbol;
			int period = Period;
			int mode = (int)(double)args[3];
			int shift = (int)(double)args[4];
			int sourceType = 0;
			object[] parameters = new object[3];
			parameters[0] = (int)(double)args[0];
			parameters[1] = (int)(double)args[1];
			parameters[2] = (int)(double)args[2];
			double value = this.CalculateIndicator(indicatorName, symbol, period, mode, shift, sourceType, parameters);
			return value;
		}
		/// <summary>
		/// One truncated input at 0 and the shift at 1.
		/// </summary>
		private object InvokeMql2IRSI(object[] args)
		{
			string indicatorName = "iRSI";
			string symbol = Symbol;
			int period = Period;
			int mode = 0;
			int shift = (int)(double)args[1];
			int sourceType = 0;
			object[] parameters = new object[1];
			parameters[0] = (int)(double)args[0];
			double value = this.CalculateIndicator(indicatorName, symbol, period, mode, shift, sourceType, parameters);
			return value;
		}
		/// <summary>
		/// Four int inputs at 2 to 5 and the shift at 6; mode is fixed at 0.
		/// </summary>
		private object InvokeMql4IOsMA(object[] args)
		{
			string indicatorName = "iOsMA";
			string symbol = ((string)args[0] == "") ? Symbol : ((string)args[0]);
			int period = (((int)args[1]) == 0) ? Period : ((int)args[1]) - 1;
			int mode = 0;
			int shift = (int)args[6];
			int sourceType = 0;
			object[] parameters = new object[4];
			parameters[0] = (int)args[2];
			parameters[1] = (int)args[3];
			parameters[2] = (int)args[4];
			parameters[3] = (int)args[5];
			double value = this.CalculateIndicator(indicatorName, symbol, period, mode, shift, sourceType, parameters);
			return value;
		}
		/// <summary>
		/// Mql2 form with four truncated inputs at 0 to 3 and the shift at 4.
		/// </summary>
		private object InvokeMql2IOsMA(object[] args)
		{
			string indicatorName = "iOsMA";
			string symbol = Symbol;
			int period = Period;
			int mode = 0;
			int shift = (int)(double)args[4];
			int sourceType = 0;
			object[] parameters = new object[4];
			parameters[0] = (int)(double)args[0];
			parameters[1] = (int)(double)args[1];
			parameters[2] = (int)(double)args[2];
			parameters[3] = (int)(double)args[3];
			double value = this.CalculateIndicator(indicatorName, symbol, period, mode, shift, sourceType, parameters);
			return value;
		}
		/// <summary>
		/// One int input at 2, the shift at 3, and mode fixed at 0.
		/// </summary>
		private object InvokeMql4IOBV(object[] args)
		{
			string indicatorName = "iOBV";
			string symbol = ((string)args[0] == "") ? Symbol : ((string)args[0]);
			int period = (((int)args[1]) == 0) ? Period : ((int)args[1]) - 1;
			int mode = 0;
			int shift = (int)args[3];
			int sourceType = 0;
			object[] parameters = new object[1];
			parameters[0] = (int)args[2];
			double value = this.CalculateIndicator(indicatorName, symbol, period, mode, shift, sourceType, parameters);
			return value;
		}
		/// <summary>
		/// Sends the name iMomEx with two int inputs from 2 and 3 and the shift from 4.
		/// </summary>
		private object InvokeMql4IMomentum(object[] args)
		{
			string indicatorName = "iMomEx";
			string symbol = ((string)args[0] == "") ? Symbol : ((string)args[0]);
			int period = (((int)args[1]) == 0) ? Period : ((int)args[1]) - 1;
			int mode = 0;
			int shift = (int)args[4];
			int sourceType = 0;
			object[] parameters = new object[2];
			parameters[0] = (int)args[2];
			parameters[1] = (int)args[3];
			double value = this.CalculateIndicator(indicatorName, symbol, period, mode, shift, sourceType, parameters);
			return value;
		}
	}
}
