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
		/// Throughout this class the cast gives null when the instance is not a Strategy, so the
		/// first member access throws NullReferenceException. The cast does not fail on its own.
		/// </summary>
		private object lu(object[] eSpecifyQTYInc)
		{
			// Each argument is unboxed as double and then truncated to int, so script numbers must
			// arrive boxed as double. A boxed int throws InvalidCastException. Truncation goes
			// toward zero, so 2.9 becomes 2 and -2.9 becomes -2.
			Strategy strategy = (object)this as Strategy;
			// While the strategy is Busy, no order is sent and null is returned. The caller cannot
			// tell a skipped call from a completed one.
			if (!(strategy.Busy))
			{
				// ResetBusy runs before the executor call, so the pre-order notification and the
				// request below go out after the flag is reset.
				strategy.ResetBusy();
				// The pre-open notification goes out before the account is resolved and the order
				// is sent. Moving it after the executor call would signal only after the request
				// was already out.
				strategy.raiseException(enumExportScriptName.BeforeOpenOrder);
				Account account = strategy.AccountValue.DataCache.GetAccountById(strategy.Account);
				// The order time is taken from DateTime.Now, which is local machine time, then
				// converted with PTLSystem.Convert. The text argument is empty and the int
				// argument is fixed at 0.
				account.DataCache.OrderExecutor.OpenMQL4Order(strategy, strategy.Symbol, ((int)((double)(eSpecifyQTYInc[0]))), (((double)(eSpecifyQTYInc[1]))), (((double)(eSpecifyQTYInc[2]))), ((int)((double)(eSpecifyQTYInc[3]))), (((double)(eSpecifyQTYInc[4]))), (((double)(eSpecifyQTYInc[5]))), "", (int)0, (long)(PTLRuntime.PTLSystem.Convert.DateTimeToTime(DateTime.Now)), strategy.OrderStreamCallback);
			}
			return null;
		}
		private object lv(object[] eSpecifyQTYInc)
		{
			Strategy strategy = (object)this as Strategy;
			if (!(strategy.Busy))
			{
				strategy.ResetBusy();
				strategy.raiseException(enumExportScriptName.BeforeModifyOrder);
				Account account = strategy.AccountValue.DataCache.GetAccountById(strategy.Account);
				// The four arguments are unboxed as double and truncated the same way. The last
				// long argument is fixed at 0.
				account.DataCache.OrderExecutor.ModifyMQL4Order(strategy, ((int)((double)(eSpecifyQTYInc[0]))), (((double)(eSpecifyQTYInc[1]))), (((double)(eSpecifyQTYInc[2]))), (((double)(eSpecifyQTYInc[3]))), (long)0, strategy.OrderStreamCallback);
			}
			return null;
		}
		private object lw(object[] eSpecifyQTYInc)
		{
			Strategy strategy = (object)this as Strategy;
			if (!(strategy.Busy))
			{
				strategy.ResetBusy();
				strategy.raiseException(enumExportScriptName.BeforeCancelOrder);
				Account account = strategy.AccountValue.DataCache.GetAccountById(strategy.Account);
				// Only the first argument is read. Any extra elements are ignored.
				account.DataCache.OrderExecutor.CancelMQL4Order(strategy, ((int)((double)(eSpecifyQTYInc[0]))), strategy.OrderStreamCallback);
			}
			return null;
		}
		private object lx(object[] eSpecifyQTYInc)
		{
			Strategy strategy = (object)this as Strategy;
			if (!(strategy.Busy))
			{
				strategy.ResetBusy();
				strategy.raiseException(enumExportScriptName.BeforeClosePosition);
				Account account = strategy.AccountValue.DataCache.GetAccountById(strategy.Account);
				// Unlike the calls above, no OrderStreamCallback is passed here.
				account.DataCache.OrderExecutor.CloseMQLPosition(strategy, ((int)((double)(eSpecifyQTYInc[0]))), (((double)(eSpecifyQTYInc[1]))), (((double)(eSpecifyQTYInc[2]))), ((int)((double)(eSpecifyQTYInc[3]))));
			}
			return null;
		}
		private object ly(object[] eSpecifyQTYInc)
		{
			Strategy strategy = (object)this as Strategy;
			if (!(strategy.Busy))
			{
				strategy.ResetBusy();
				strategy.raiseException(enumExportScriptName.BeforeClosePosition);
				Account account = strategy.AccountValue.DataCache.GetAccountById(strategy.Account);
				// Quantity must arrive boxed as int and is then widened to double. A boxed double
				// here throws InvalidCastException, the opposite of the MQL-style methods above.
				// The account is looked up by the id string in argument 0, not the strategy's own
				// account.
				return account.DataCache.OrderExecutor.ClosePosition(account.DataCache.GetAccountById((string)(eSpecifyQTYInc[0])), (string)(eSpecifyQTYInc[1]), ((double)((int)(eSpecifyQTYInc[2]))), "-1", strategy.OrderStreamCallback);
			}
			// The busy path returns false, while the MQL-style methods above return null.
			return false;
		}
		private object lz(object[] eSpecifyQTYInc)
		{
			Strategy strategy = (object)this as Strategy;
			if (!(strategy.Busy))
			{
				strategy.ResetBusy();
				strategy.raiseException(enumExportScriptName.BeforeClosePosition);
				Account account = strategy.AccountValue.DataCache.GetAccountById(strategy.Account);
				// The quantity is fixed at -1 rather than read from the arguments, so only the
				// account id and the second string are used.
				return account.DataCache.OrderExecutor.ClosePosition(account.DataCache.GetAccountById((string)(eSpecifyQTYInc[0])), (string)(eSpecifyQTYInc[1]), -1d, "-1", strategy.OrderStreamCallback);
			}
			return false;
		}
		private object ma(object[] eSpecifyQTYInc)
		{
			Strategy strategy = (object)this as Strategy;
			if (!(strategy.Busy))
			{
				strategy.ResetBusy();
				strategy.raiseException(enumExportScriptName.BeforeModifyOrder);
				Account account = strategy.AccountValue.DataCache.GetAccountById(strategy.Account);
				// Quantity and price come in as boxed int and are widened to double. Arguments 5
				// and 6 must already be boxed doubles. The order id in argument 0 is passed on as
				// an object wrapping the string.
				return account.DataCache.OrderExecutor.ReplaceOrder((object)(((string)(eSpecifyQTYInc[0]))), strategy.Symbol, ((double)((int)(eSpecifyQTYInc[1]))), ((double)((int)(eSpecifyQTYInc[2]))), (((int)(eSpecifyQTYInc[3]))), (((int)(eSpecifyQTYInc[4]))), (((double)(eSpecifyQTYInc[5]))), (((double)(eSpecifyQTYInc[6]))), "", strategy.AccountValue, (int)0, (long)0, "", (string)null, strategy.OrderStreamCallback);
			}
			return false;
		}
		private object mb(object[] eSpecifyQTYInc)
		{
			Strategy strategy = (object)this as Strategy;
			if (!(strategy.Busy))
			{
				strategy.ResetBusy();
				Account account = strategy.AccountValue.DataCache.GetAccountById(strategy.Account);
				// The target account comes from the id in argument 0, not from the strategy's
				// account. The lookup on the strategy's account only selects which cache's
				// executor is used.
				return account.DataCache.OrderExecutor.CancelOrderByAccount(account.DataCache.GetAccountById((string)(eSpecifyQTYInc[0])), strategy.OrderStreamCallback);
			}
			return false;
		}
		private object mc(object[] eSpecifyQTYInc)
		{
			Strategy strategy = (object)this as Strategy;
			if (!(strategy.Busy))
			{
				strategy.ResetBusy();
				strategy.raiseException(enumExportScriptName.BeforeCancelOrder);
				Account account = strategy.AccountValue.DataCache.GetAccountById(strategy.Account);
				// Orders are cancelled for the strategy's AccountValue, filtered by the symbol in
				// argument 0.
				return account.DataCache.OrderExecutor.CancelOrderBySymbol(strategy.AccountValue, (string)(eSpecifyQTYInc[0]), strategy.OrderStreamCallback);
			}
			return false;
		}
		private object md(object[] eSpecifyQTYInc)
		{
			Strategy strategy = (object)this as Strategy;
			if (!(strategy.Busy))
			{
				strategy.ResetBusy();
				strategy.raiseException(enumExportScriptName.BeforeCancelOrder);
				Account account = strategy.AccountValue.DataCache.GetAccountById(strategy.Account);
				// Argument 0 is passed to the executor as is, with no cast, so its runtime type is
				// up to the caller.
				return account.DataCache.OrderExecutor.CancelOrder(eSpecifyQTYInc[0], strategy.Symbol, strategy.OrderStreamCallback);
			}
			return false;
		}
		/// <summary>
		/// This method and the open-order methods after it, up to the stop-limit variants, skip the
		/// Busy check and ResetBusy. They send the request every time they are called.
		/// </summary>
		private object mf(object[] eSpecifyQTYInc)
		{
			Strategy strategy = (object)this as Strategy;
			strategy.raiseException(enumExportScriptName.BeforeOpenOrder);
			Account account = strategy.AccountValue.DataCache.GetAccountById(strategy.Account);
			// These open-order arguments are unboxed to their exact types (string, int, double,
			// bool, long). A value boxed as any other numeric type throws InvalidCastException.
			return account.DataCache.OrderExecutor.OpenOrderStraddle(strategy, (string)(eSpecifyQTYInc[0]), (((int)(eSpecifyQTYInc[1]))), (string)(eSpecifyQTYInc[2]), (string)(eSpecifyQTYInc[3]), (((double)(eSpecifyQTYInc[4]))), (((int)(eSpecifyQTYInc[5]))));
		}
		private object mg(object[] eSpecifyQTYInc)
		{
			Strategy strategy = (object)this as Strategy;
			strategy.raiseException(enumExportScriptName.BeforeOpenOrder);
			Account account = strategy.AccountValue.DataCache.GetAccountById(strategy.Account);
			// This overload also passes two longs from arguments 6 and 7. The shorter overload
			// below omits them.
			return account.DataCache.OrderExecutor.OpenOrderVWAP(strategy, (string)(eSpecifyQTYInc[0]), (((int)(eSpecifyQTYInc[1]))), (string)(eSpecifyQTYInc[2]), (string)(eSpecifyQTYInc[3]), (((double)(eSpecifyQTYInc[4]))), (((bool)(eSpecifyQTYInc[5]))), (((long)(eSpecifyQTYInc[6]))), (((long)(eSpecifyQTYInc[7]))));
		}
		private object mh(object[] eSpecifyQTYInc)
		{
			Strategy strategy = (object)this as Strategy;
			strategy.raiseException(enumExportScriptName.BeforeOpenOrder);
			Account account = strategy.AccountValue.DataCache.GetAccountById(strategy.Account);
			return account.DataCache.OrderExecutor.OpenOrderVWAP(strategy, (string)(eSpecifyQTYInc[0]), (((int)(eSpecifyQTYInc[1]))), (string)(eSpecifyQTYInc[2]), (string)(eSpecifyQTYInc[3]), (((double)(eSpecifyQTYInc[4]))), (((bool)(eSpecifyQTYInc[5]))));
		}
		private object mi(object[] eSpecifyQTYInc)
		{
			Strategy strategy = (object)this as Strategy;
			strategy.raiseException(enumExportScriptName.BeforeOpenOrder);
			Account account = strategy.AccountValue.DataCache.GetAccountById(strategy.Account);
			// Argument 6 is an extra int that the overload below omits.
			return account.DataCache.OrderExecutor.OpenOrderPegged(strategy, (string)(eSpecifyQTYInc[0]), (((int)(eSpecifyQTYInc[1]))), (string)(eSpecifyQTYInc[2]), (string)(eSpecifyQTYInc[3]), (((double)(eSpecifyQTYInc[4]))), (((int)(eSpecifyQTYInc[5]))), (((int)(eSpecifyQTYInc[6]))));
		}
		private object mj(object[] eSpecifyQTYInc)
		{
			Strategy strategy = (object)this as Strategy;
			strategy.raiseException(enumExportScriptName.BeforeOpenOrder);
			Account account = strategy.AccountValue.DataCache.GetAccountById(strategy.Account);
			return account.DataCache.OrderExecutor.OpenOrderPegged(strategy, (string)(eSpecifyQTYInc[0]), (((int)(eSpecifyQTYInc[1]))), (string)(eSpecifyQTYInc[2]), (string)(eSpecifyQTYInc[3]), (((double)(eSpecifyQTYInc[4]))), (((int)(eSpecifyQTYInc[5]))));
		}
		private object mk(object[] eSpecifyQTYInc)
		{
			Strategy strategy = (object)this as Strategy;
			strategy.raiseException(enumExportScriptName.BeforeOpenOrder);
			Account account = strategy.AccountValue.DataCache.GetAccountById(strategy.Account);
			return account.DataCache.OrderExecutor.OpenOrderTrailStop(strategy, (string)(eSpecifyQTYInc[0]), (((int)(eSpecifyQTYInc[1]))), (string)(eSpecifyQTYInc[2]), (string)(eSpecifyQTYInc[3]), (((double)(eSpecifyQTYInc[4]))), (((int)(eSpecifyQTYInc[5]))), (((double)(eSpecifyQTYInc[6]))), (((double)(eSpecifyQTYInc[7]))));
		}
		private object ml(object[] eSpecifyQTYInc)
		{
			Strategy strategy = (object)this as Strategy;
			strategy.raiseException(enumExportScriptName.BeforeOpenOrder);
			Account account = strategy.AccountValue.DataCache.GetAccountById(strategy.Account);
			return account.DataCache.OrderExecutor.OpenOrderTrailStop(strategy, (string)(eSpecifyQTYInc[0]), (((int)(eSpecifyQTYInc[1]))), (string)(eSpecifyQTYInc[2]), (string)(eSpecifyQTYInc[3]), (((double)(eSpecifyQTYInc[4]))), (((int)(eSpecifyQTYInc[5]))), (((double)(eSpecifyQTYInc[6]))), (((double)(eSpecifyQTYInc[7]))));
		}
		private object mm(object[] eSpecifyQTYInc)
		{
			Strategy strategy = (object)this as Strategy;
			strategy.raiseException(enumExportScriptName.BeforeOpenOrder);
			Account account = strategy.AccountValue.DataCache.GetAccountById(strategy.Account);
			// Argument 8 is an extra int that the overload below omits.
			return account.DataCache.OrderExecutor.OpenOrderDiscret(strategy, (string)(eSpecifyQTYInc[0]), (((int)(eSpecifyQTYInc[1]))), (string)(eSpecifyQTYInc[2]), (string)(eSpecifyQTYInc[3]), (((double)(eSpecifyQTYInc[4]))), (((int)(eSpecifyQTYInc[5]))), (((double)(eSpecifyQTYInc[6]))), (((double)(eSpecifyQTYInc[7]))), (((int)(eSpecifyQTYInc[8]))));
		}
		private object mn(object[] eSpecifyQTYInc)
		{
			Strategy strategy = (object)this as Strategy;
			strategy.raiseException(enumExportScriptName.BeforeOpenOrder);
			Account account = strategy.AccountValue.DataCache.GetAccountById(strategy.Account);
			return account.DataCache.OrderExecutor.OpenOrderDiscret(strategy, (string)(eSpecifyQTYInc[0]), (((int)(eSpecifyQTYInc[1]))), (string)(eSpecifyQTYInc[2]), (string)(eSpecifyQTYInc[3]), (((double)(eSpecifyQTYInc[4]))), (((int)(eSpecifyQTYInc[5]))), (((double)(eSpecifyQTYInc[6]))), (((double)(eSpecifyQTYInc[7]))));
		}
		private object mo(object[] eSpecifyQTYInc)
		{
			Strategy strategy = (object)this as Strategy;
			strategy.raiseException(enumExportScriptName.BeforeOpenOrder);
			Account account = strategy.AccountValue.DataCache.GetAccountById(strategy.Account);
			return account.DataCache.OrderExecutor.OpenOrderReserve(strategy, (string)(eSpecifyQTYInc[0]), (((int)(eSpecifyQTYInc[1]))), (string)(eSpecifyQTYInc[2]), (string)(eSpecifyQTYInc[3]), (((double)(eSpecifyQTYInc[4]))), (((int)(eSpecifyQTYInc[5]))), (((double)(eSpecifyQTYInc[6]))), (((double)(eSpecifyQTYInc[7]))), (((int)(eSpecifyQTYInc[8]))));
		}
		private object mp(object[] eSpecifyQTYInc)
		{
			Strategy strategy = (object)this as Strategy;
			strategy.raiseException(enumExportScriptName.BeforeOpenOrder);
			Account account = strategy.AccountValue.DataCache.GetAccountById(strategy.Account);
			// The element at index 7 is unboxed as int here, where the sibling reserve overload
			// reads index 7 as double.
			return account.DataCache.OrderExecutor.OpenOrderReserveTTO(strategy, (string)(eSpecifyQTYInc[0]), (((int)(eSpecifyQTYInc[1]))), (string)(eSpecifyQTYInc[2]), (string)(eSpecifyQTYInc[3]), (((double)(eSpecifyQTYInc[4]))), (((int)(eSpecifyQTYInc[5]))), (((double)(eSpecifyQTYInc[6]))), (((int)(eSpecifyQTYInc[7]))));
		}
		private object mq(object[] eSpecifyQTYInc)
		{
			Strategy strategy = (object)this as Strategy;
			strategy.raiseException(enumExportScriptName.BeforeOpenOrder);
			Account account = strategy.AccountValue.DataCache.GetAccountById(strategy.Account);
			return account.DataCache.OrderExecutor.OpenOrderStopTrailed(strategy, (string)(eSpecifyQTYInc[0]), (((int)(eSpecifyQTYInc[1]))), (string)(eSpecifyQTYInc[2]), (string)(eSpecifyQTYInc[3]), (((double)(eSpecifyQTYInc[4]))), (((int)(eSpecifyQTYInc[5]))), (((double)(eSpecifyQTYInc[6]))), (((double)(eSpecifyQTYInc[7]))));
		}
		private object mr(object[] eSpecifyQTYInc)
		{
			Strategy strategy = (object)this as Strategy;
			strategy.raiseException(enumExportScriptName.BeforeOpenOrder);
			Account account = strategy.AccountValue.DataCache.GetAccountById(strategy.Account);
			return account.DataCache.OrderExecutor.OpenOrderStopTTO(strategy, (string)(eSpecifyQTYInc[0]), (((int)(eSpecifyQTYInc[1]))), (string)(eSpecifyQTYInc[2]), (string)(eSpecifyQTYInc[3]), (((double)(eSpecifyQTYInc[4]))), (((int)(eSpecifyQTYInc[5]))), (((double)(eSpecifyQTYInc[6]))));
		}
		private object mt(object[] eSpecifyQTYInc)
		{
			Strategy strategy = (object)this as Strategy;
			strategy.raiseException(enumExportScriptName.BeforeOpenOrder);
			Account account = strategy.AccountValue.DataCache.GetAccountById(strategy.Account);
			// Argument 7 must be a boxed long. The overload below stops after argument 6.
			return account.DataCache.OrderExecutor.OpenOrderStopMarket(strategy, (string)(eSpecifyQTYInc[0]), (((int)(eSpecifyQTYInc[1]))), (string)(eSpecifyQTYInc[2]), (string)(eSpecifyQTYInc[3]), (((double)(eSpecifyQTYInc[4]))), (((int)(eSpecifyQTYInc[5]))), (((double)(eSpecifyQTYInc[6]))), (((long)(eSpecifyQTYInc[7]))));
		}
		private object mu(object[] eSpecifyQTYInc)
		{
			Strategy strategy = (object)this as Strategy;
			strategy.raiseException(enumExportScriptName.BeforeOpenOrder);
			Account account = strategy.AccountValue.DataCache.GetAccountById(strategy.Account);
			return account.DataCache.OrderExecutor.OpenOrderStopMarket(strategy, (string)(eSpecifyQTYInc[0]), (((int)(eSpecifyQTYInc[1]))), (string)(eSpecifyQTYInc[2]), (string)(eSpecifyQTYInc[3]), (((double)(eSpecifyQTYInc[4]))), (((int)(eSpecifyQTYInc[5]))), (((double)(eSpecifyQTYInc[6]))));
		}
		private object mv(object[] eSpecifyQTYInc)
		{
			Strategy strategy = (object)this as Strategy;
			strategy.raiseException(enumExportScriptName.BeforeOpenOrder);
			Account account = strategy.AccountValue.DataCache.GetAccountById(strategy.Account);
			return account.DataCache.OrderExecutor.OpenOrderStopLimitTTO(strategy, (string)(eSpecifyQTYInc[0]), (((int)(eSpecifyQTYInc[1]))), (string)(eSpecifyQTYInc[2]), (string)(eSpecifyQTYInc[3]), (((double)(eSpecifyQTYInc[4]))), (((int)(eSpecifyQTYInc[5]))), (((double)(eSpecifyQTYInc[6]))), (((double)(eSpecifyQTYInc[7]))));
		}
		private object mw(object[] eSpecifyQTYInc)
		{
			Strategy strategy = (object)this as Strategy;
			strategy.raiseException(enumExportScriptName.BeforeOpenOrder);
			Account account = strategy.AccountValue.DataCache.GetAccountById(strategy.Account);
			// The three stop-limit overloads differ only in the type of argument 8: double here,
			// absent next, long in the last.
			return account.DataCache.OrderExecutor.OpenOrderStopLimit(strategy, (string)(eSpecifyQTYInc[0]), (((int)(eSpecifyQTYInc[1]))), (string)(eSpecifyQTYInc[2]), (string)(eSpecifyQTYInc[3]), (((double)(eSpecifyQTYInc[4]))), (((int)(eSpecifyQTYInc[5]))), (((double)(eSpecifyQTYInc[6]))), (((double)(eSpecifyQTYInc[7]))), (((double)(eSpecifyQTYInc[8]))));
		}
		private object mx(object[] eSpecifyQTYInc)
		{
			Strategy strategy = (object)this as Strategy;
			strategy.raiseException(enumExportScriptName.BeforeOpenOrder);
			Account account = strategy.AccountValue.DataCache.GetAccountById(strategy.Account);
			return account.DataCache.OrderExecutor.OpenOrderStopLimit(strategy, (string)(eSpecifyQTYInc[0]), (((int)(eSpecifyQTYInc[1]))), (string)(eSpecifyQTYInc[2]), (string)(eSpecifyQTYInc[3]), (((double)(eSpecifyQTYInc[4]))), (((int)(eSpecifyQTYInc[5]))), (((double)(eSpecifyQTYInc[6]))), (((double)(eSpecifyQTYInc[7]))));
		}
		private object my(object[] eSpecifyQTYInc)
		{
			Strategy strategy = (object)this as Strategy;
			strategy.raiseException(enumExportScriptName.BeforeOpenOrder);
			Account account = strategy.AccountValue.DataCache.GetAccountById(strategy.Account);
			return account.DataCache.OrderExecutor.OpenOrderStopLimit(strategy, (string)(eSpecifyQTYInc[0]), (((int)(eSpecifyQTYInc[1]))), (string)(eSpecifyQTYInc[2]), (string)(eSpecifyQTYInc[3]), (((double)(eSpecifyQTYInc[4]))), (((int)(eSpecifyQTYInc[5]))), (((double)(eSpecifyQTYInc[6]))), (((double)(eSpecifyQTYInc[7]))), (((long)(eSpecifyQTYInc[8]))));
		}
		/// <summary>
		/// The market and limit opens go back to the Busy guard. They return false without sending
		/// when Busy.
		/// </summary>
		private object mz(object[] eSpecifyQTYInc)
		{
			Strategy strategy = (object)this as Strategy;
			if (!(strategy.Busy))
			{
				strategy.ResetBusy();
				strategy.raiseException(enumExportScriptName.BeforeOpenOrder);
				Account account = strategy.AccountValue.DataCache.GetAccountById(strategy.Account);
				// This overload passes a long from argument 8. The one below ends at argument 7.
				return account.DataCache.OrderExecutor.OpenOrderMarket(strategy, (string)(eSpecifyQTYInc[0]), (((int)(eSpecifyQTYInc[1]))), (string)(eSpecifyQTYInc[2]), (string)(eSpecifyQTYInc[3]), (((double)(eSpecifyQTYInc[4]))), (((int)(eSpecifyQTYInc[5]))), (((int)(eSpecifyQTYInc[6]))), (((double)(eSpecifyQTYInc[7]))), (((long)(eSpecifyQTYInc[8]))), strategy.OrderStreamCallback);
			}
			return false;
		}
		private object na(object[] eSpecifyQTYInc)
		{
			Strategy strategy = (object)this as Strategy;
			if (!(strategy.Busy))
			{
				strategy.ResetBusy();
				strategy.raiseException(enumExportScriptName.BeforeOpenOrder);
				Account account = strategy.AccountValue.DataCache.GetAccountById(strategy.Account);
				return account.DataCache.OrderExecutor.OpenOrderMarket(strategy, (string)(eSpecifyQTYInc[0]), (((int)(eSpecifyQTYInc[1]))), (string)(eSpecifyQTYInc[2]), (string)(eSpecifyQTYInc[3]), (((double)(eSpecifyQTYInc[4]))), (((int)(eSpecifyQTYInc[5]))), (((int)(eSpecifyQTYInc[6]))), (((double)(eSpecifyQTYInc[7]))), strategy.OrderStreamCallback);
			}
			return false;
		}
		private object nb(object[] eSpecifyQTYInc)
		{
			Strategy strategy = (object)this as Strategy;
			if (!(strategy.Busy))
			{
				strategy.ResetBusy();
				strategy.raiseException(enumExportScriptName.BeforeOpenOrder);
				Account account = strategy.AccountValue.DataCache.GetAccountById(strategy.Account);
				return account.DataCache.OrderExecutor.OpenOrderMarket(strategy, (string)(eSpecifyQTYInc[0]), (((int)(eSpecifyQTYInc[1]))), (string)(eSpecifyQTYInc[2]), (string)(eSpecifyQTYInc[3]), (((double)(eSpecifyQTYInc[4]))), (((int)(eSpecifyQTYInc[5]))), (((int)(eSpecifyQTYInc[6]))), (((double)(eSpecifyQTYInc[7]))), strategy.OrderStreamCallback);
			}
			return false;
		}
		private object nc(object[] eSpecifyQTYInc)
		{
			Strategy strategy = (object)this as Strategy;
			if (!(strategy.Busy))
			{
				strategy.ResetBusy();
				strategy.raiseException(enumExportScriptName.BeforeOpenOrder);
				Account account = strategy.AccountValue.DataCache.GetAccountById(strategy.Account);
				// The limit open reads two doubles at indexes 4 and 5 before the int fields,
				// unlike the market overloads.
				return account.DataCache.OrderExecutor.OpenOrderLimit(strategy, (string)(eSpecifyQTYInc[0]), (((int)(eSpecifyQTYInc[1]))), (string)(eSpecifyQTYInc[2]), (string)(eSpecifyQTYInc[3]), (((double)(eSpecifyQTYInc[4]))), (((double)(eSpecifyQTYInc[5]))), (((int)(eSpecifyQTYInc[6]))), (((int)(eSpecifyQTYInc[7]))), (((double)(eSpecifyQTYInc[8]))), (((double)(eSpecifyQTYInc[9]))), strategy.OrderStreamCallback);
			}
			return false;
		}
		private object nd(object[] eSpecifyQTYInc)
		{
			// Arguments 2 and 3 are skipped here. Source type 6 is passed and the whole argument
			// array goes along as the parameter list.
			double value = this.hi((IReferenceProxy)(eSpecifyQTYInc[0]), (int)0, (string)(eSpecifyQTYInc[1]), (((int)(eSpecifyQTYInc[4]))), (((int)(eSpecifyQTYInc[5]))), 6, eSpecifyQTYInc);
			return value;
		}
		private object ne(object[] eSpecifyQTYInc)
		{
			// This forwards unchanged, so both entry points behave identically.
			return nf(eSpecifyQTYInc);
		}
		private object nf(object[] eSpecifyQTYInc)
		{
			// Source type 5 is used here, against 6 in the reference-proxy variant above. The full
			// argument array is again forwarded as parameters.
			double value = this.hi((string)(eSpecifyQTYInc[0]), (string)(eSpecifyQTYInc[1]), (((int)(eSpecifyQTYInc[2]))), (((int)(eSpecifyQTYInc[3]))), (((int)(eSpecifyQTYInc[4]))), 5, eSpecifyQTYInc);
			return value;
		}
		private object ng(object[] eSpecifyQTYInc)
		{
			string indicatorName = "iWPR";
			// An empty string selects the chart's Symbol. A null symbol is not equal to "" and is
			// passed on as null.
			string symbol = ((string)(eSpecifyQTYInc[0]) == "") ? Symbol : ((string)(eSpecifyQTYInc[0]));
			// A timeframe of 0 selects the chart's Period. Any other value is reduced by one, so 5
			// becomes 4 and 1 becomes 0. The value 0 cannot be requested through this path.
			int period = (((int)(eSpecifyQTYInc[1])) == 0) ? Period : ((int)(eSpecifyQTYInc[1])) - 1;
			int mode = 0;
			// In these explicit-symbol variants, arguments arrive boxed as int and are unboxed
			// directly. In the short variants, they arrive as double and are truncated.
			int shift = (((int)(eSpecifyQTYInc[3])));
			int sourceType = 0;
			object[] parameters = new object[1];
			parameters[0] = (((int)(eSpecifyQTYInc[2])));
			double value = this.hi(indicatorName, symbol, period, mode, shift, sourceType, parameters);
			return value;
		}
		private object nh(object[] eSpecifyQTYInc)
		{
			string indicatorName = "iWPR";
			string symbol = Symbol;
			int period = Period;
			int mode = 0;
			// The short variants always use the chart's Symbol and Period. Only the indicator
			// inputs, mode and shift come from the script.
			int shift = ((int)((double)(eSpecifyQTYInc[1])));
			int sourceType = 0;
			object[] parameters = new object[1];
			parameters[0] = ((int)((double)(eSpecifyQTYInc[0])));
			double value = this.hi(indicatorName, symbol, period, mode, shift, sourceType, parameters);
			return value;
		}
		private object ni(object[] eSpecifyQTYInc)
		{
			string indicatorName = "iSTO";
			string symbol = ((string)(eSpecifyQTYInc[0]) == "") ? Symbol : ((string)(eSpecifyQTYInc[0]));
			int period = (((int)(eSpecifyQTYInc[1])) == 0) ? Period : ((int)(eSpecifyQTYInc[1])) - 1;
			// Arguments 6 is not read. Mode comes from index 7 and shift from index 8.
			int mode = (((int)(eSpecifyQTYInc[7])));
			int shift = (((int)(eSpecifyQTYInc[8])));
			int sourceType = 0;
			object[] parameters = new object[4];
			parameters[0] = (((int)(eSpecifyQTYInc[2])));
			parameters[1] = (((int)(eSpecifyQTYInc[3])));
			parameters[2] = (((int)(eSpecifyQTYInc[4])));
			parameters[3] = (((int)(eSpecifyQTYInc[5])));
			double value = this.hi(indicatorName, symbol, period, mode, shift, sourceType, parameters);
			return value;
		}
		private object nj(object[] eSpecifyQTYInc)
		{
			string indicatorName = "iSTO";
			string symbol = Symbol;
			int period = Period;
			int mode = ((int)((double)(eSpecifyQTYInc[4])));
			int shift = ((int)((double)(eSpecifyQTYInc[5])));
			int sourceType = 0;
			object[] parameters = new object[4];
			parameters[0] = ((int)((double)(eSpecifyQTYInc[0])));
			parameters[1] = ((int)((double)(eSpecifyQTYInc[1])));
			parameters[2] = ((int)((double)(eSpecifyQTYInc[2])));
			parameters[3] = ((int)((double)(eSpecifyQTYInc[3])));
			double value = this.hi(indicatorName, symbol, period, mode, shift, sourceType, parameters);
			return value;
		}
		private object nk(object[] eSpecifyQTYInc)
		{
			string indicatorName = "iSAR";
			string symbol = ((string)(eSpecifyQTYInc[0]) == "") ? Symbol : ((string)(eSpecifyQTYInc[0]));
			int period = (((int)(eSpecifyQTYInc[1])) == 0) ? Period : ((int)(eSpecifyQTYInc[1])) - 1;
			int mode = 0;
			int shift = (((int)(eSpecifyQTYInc[4])));
			int sourceType = 0;
			object[] parameters = new object[2];
			parameters[0] = ((double)((int)(eSpecifyQTYInc[2])));
			parameters[1] = ((double)((int)(eSpecifyQTYInc[3])));
			double value = this.hi(indicatorName, symbol, period, mode, shift, sourceType, parameters);
			return value;
		}
		private object nl(object[] eSpecifyQTYInc)
		{
			string indicatorName = "iSAR";
			string symbol = Symbol;
			int period = Period;
			int mode = 0;
			int shift = ((int)((double)(eSpecifyQTYInc[2])));
			int sourceType = 0;
			object[] parameters = new object[2];
			// Both SAR inputs are forwarded as boxed, without conversion, so their runtime type
			// reaches hi unchanged. This differs from the int-converted SAR variant above.
			parameters[0] = eSpecifyQTYInc[0];
			parameters[1] = eSpecifyQTYInc[1];
			double value = this.hi(indicatorName, symbol, period, mode, shift, sourceType, parameters);
			return value;
		}
		private object nm(object[] eSpecifyQTYInc)
		{
			string indicatorName = "iRVI";
			string symbol = ((string)(eSpecifyQTYInc[0]) == "") ? Symbol : ((string)(eSpecifyQTYInc[0]));
			int period = (((int)(eSpecifyQTYInc[1])) == 0) ? Period : ((int)(eSpecifyQTYInc[1])) - 1;
			int mode = (((int)(eSpecifyQTYInc[3])));
			int shift = (((int)(eSpecifyQTYInc[4])));
			int sourceType = 0;
			object[] parameters = new object[1];
			parameters[0] = (((int)(eSpecifyQTYInc[2])));
			double value = this.hi(indicatorName, symbol, period, mode, shift, sourceType, parameters);
			return value;
		}
		private object nn(object[] eSpecifyQTYInc)
		{
			string indicatorName = "iRVI";
			string symbol = Symbol;
			int period = Period;
			int mode = ((int)((double)(eSpecifyQTYInc[1])));
			int shift = ((int)((double)(eSpecifyQTYInc[2])));
			int sourceType = 0;
			object[] parameters = new object[1];
			parameters[0] = ((int)((double)(eSpecifyQTYInc[0])));
			double value = this.hi(indicatorName, symbol, period, mode, shift, sourceType, parameters);
			return value;
		}
		private object no(object[] eSpecifyQTYInc)
		{
			// The extended RSI takes three int inputs plus mode and shift, while the plain iRSI
			// below takes one input with mode fixed at 0.
			string indicatorName = "iRSIEx";
			string symbol = Symbol;
			int period = Period;
			int mode = ((int)((double)(eSpecifyQTYInc[3])));
			int shift = ((int)((double)(eSpecifyQTYInc[4])));
			int sourceType = 0;
			object[] parameters = new object[3];
			parameters[0] = ((int)((double)(eSpecifyQTYInc[0])));
			parameters[1] = ((int)((double)(eSpecifyQTYInc[1])));
			parameters[2] = ((int)((double)(eSpecifyQTYInc[2])));
			double value = this.hi(indicatorName, symbol, period, mode, shift, sourceType, parameters);
			return value;
		}
		private object np(object[] eSpecifyQTYInc)
		{
			string indicatorName = "iRSI";
			string symbol = Symbol;
			int period = Period;
			int mode = 0;
			int shift = ((int)((double)(eSpecifyQTYInc[1])));
			int sourceType = 0;
			object[] parameters = new object[1];
			parameters[0] = ((int)((double)(eSpecifyQTYInc[0])));
			double value = this.hi(indicatorName, symbol, period, mode, shift, sourceType, parameters);
			return value;
		}
		private object nq(object[] eSpecifyQTYInc)
		{
			string indicatorName = "iOsMA";
			string symbol = ((string)(eSpecifyQTYInc[0]) == "") ? Symbol : ((string)(eSpecifyQTYInc[0]));
			int period = (((int)(eSpecifyQTYInc[1])) == 0) ? Period : ((int)(eSpecifyQTYInc[1])) - 1;
			int mode = 0;
			// OsMA always reads mode 0. Shift sits at index 6, after the four indicator inputs.
			int shift = (((int)(eSpecifyQTYInc[6])));
			int sourceType = 0;
			object[] parameters = new object[4];
			parameters[0] = (((int)(eSpecifyQTYInc[2])));
			parameters[1] = (((int)(eSpecifyQTYInc[3])));
			parameters[2] = (((int)(eSpecifyQTYInc[4])));
			parameters[3] = (((int)(eSpecifyQTYInc[5])));
			double value = this.hi(indicatorName, symbol, period, mode, shift, sourceType, parameters);
			return value;
		}
		private object nr(object[] eSpecifyQTYInc)
		{
			string indicatorName = "iOsMA";
			string symbol = Symbol;
			int period = Period;
			int mode = 0;
			int shift = ((int)((double)(eSpecifyQTYInc[4])));
			int sourceType = 0;
			object[] parameters = new object[4];
			parameters[0] = ((int)((double)(eSpecifyQTYInc[0])));
			parameters[1] = ((int)((double)(eSpecifyQTYInc[1])));
			parameters[2] = ((int)((double)(eSpecifyQTYInc[2])));
			parameters[3] = ((int)((double)(eSpecifyQTYInc[3])));
			double value = this.hi(indicatorName, symbol, period, mode, shift, sourceType, parameters);
			return value;
		}
		private object ns(object[] eSpecifyQTYInc)
		{
			string indicatorName = "iOBV";
			string symbol = ((string)(eSpecifyQTYInc[0]) == "") ? Symbol : ((string)(eSpecifyQTYInc[0]));
			int period = (((int)(eSpecifyQTYInc[1])) == 0) ? Period : ((int)(eSpecifyQTYInc[1])) - 1;
			int mode = 0;
			int shift = (((int)(eSpecifyQTYInc[3])));
			int sourceType = 0;
			object[] parameters = new object[1];
			parameters[0] = (((int)(eSpecifyQTYInc[2])));
			double value = this.hi(indicatorName, symbol, period, mode, shift, sourceType, parameters);
			return value;
		}
		private object nu(object[] eSpecifyQTYInc)
		{
			string indicatorName = "iMomEx";
			string symbol = ((string)(eSpecifyQTYInc[0]) == "") ? Symbol : ((string)(eSpecifyQTYInc[0]));
			int period = (((int)(eSpecifyQTYInc[1])) == 0) ? Period : ((int)(eSpecifyQTYInc[1])) - 1;
			int mode = 0;
			// Momentum forwards two int inputs from indexes 2 and 3, with shift at index 4.
			int shift = (((int)(eSpecifyQTYInc[4])));
			int sourceType = 0;
			object[] parameters = new object[2];
			parameters[0] = (((int)(eSpecifyQTYInc[2])));
			parameters[1] = (((int)(eSpecifyQTYInc[3])));
			double value = this.hi(indicatorName, symbol, period, mode, shift, sourceType, parameters);
			return value;
		}
	}
}
