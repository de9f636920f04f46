using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using com.bravoro.zendetro.util;
using PTLRuntime;
using PTLRuntime.Shared;

namespace com.bravoro.zendetro.cash.indicators
{
	/// <summary>
	/// The part of the indicator that the other partials share: the nested-indicator call the
	/// script bindings go through, the line accessors, the chained indicator, the edit flag and
	/// the script's own platform handlers that have no binding elsewhere (keys in InitializeDelegates).
	/// </summary>
	public partial class PTLIndicator
	{
		// Set by callBack when an edited input changed; read through NeedRecalc.
		private bool needsRecalc;
		// The next indicator of the chain built by AddToEnd.
		private PTLIndicator nextIndicator;
		// Integer and double parameters that scripts store and read back by index.
		private Hashtable intParameters = new Hashtable();
		private Hashtable doubleParameters = new Hashtable();
		// Account values a script sets and reads back (set_platform.Balance, get_platform.Balance...).
		private Hashtable accountValues = new Hashtable();
		// Bar count at the script's last IndicatorCounted call.
		private int countedBars;

		/// <summary>
		/// Bars added since the script last asked (IndicatorCounted): with Count 200 and 2 new bars
		/// this is 2. Asking records the current count.
		/// </summary>
		internal int isNewBars
		{
			// Reading this property changes state, so two reads in a row differ: with countedBars
			// 198 and Count 200 the first read returns 2 and records 200, and a second read
			// returns 0 until Count grows again; if Count drops below the recorded value the
			// result is negative.
			get
			{
				// The difference must be taken before countedBars is overwritten on the next line,
				// or every read would return 0.
				int fresh = this.Count - this.countedBars;
				this.countedBars = this.Count;
				return fresh;
			}
		}

		/// <summary>
		/// Value of the nested built-in indicator (name, symbol, period) at line and index, created
		/// and cached on first use; skipParams leading entries of Params are not part of its key.
		/// </summary>
		internal double CalculateIndicator(string indicatorName, string symbol, int period, int line, int index, int skipParams, object[] Params)
		{
			// The call passes symbol ahead of indicatorName, which is the reverse of this method's
			// own parameter order, so any change to either signature must keep the two in step.
			return this.iIndicatorEx(symbol, indicatorName, period, line, index, skipParams, Params);
		}

		/// <summary>Value of a line at an absolute bar index.</summary>
		internal double GetLineValue(int line, int index)
		{
			// The index counts from the start of the line's buffer, not back from the newest bar
			// as the script handlers do; a line or index outside the buffers throws from the
			// indexer rather than returning a default.
			return this.Data[line][index];
		}

		/// <summary>Sets the value of a line at an absolute bar index.</summary>
		internal void SetLineValue(int line, int index, double value)
		{
			this.Data[line][index] = value;
		}

		private object InvokeGetBidOpen(object[] args)
		{
			return this.Parent.GetOpen(this.Data[0].Length - 1, FieldType.Bid);
		}

		/// <summary>
		/// args[0] is how many bars back from the newest: with 200 bars and args[0] = 3 the index
		/// asked for is 196. The unboxing cast needs a boxed int, so a boxed double or long throws
		/// InvalidCastException.
		/// </summary>
		private object InvokeGetBidOpenAt(object[] args)
		{
			return this.Parent.GetOpen(this.Data[0].Length - 1 - (int)args[0], FieldType.Bid);
		}

		private object InvokeGetBidClose(object[] args)
		{
			return this.Parent.GetClose(this.Data[0].Length - 1, FieldType.Bid);
		}

		private object InvokeGetBidCloseAt(object[] args)
		{
			return this.Parent.GetClose(this.Data[0].Length - 1 - (int)args[0], FieldType.Bid);
		}

		private object InvokeGetBidHigh(object[] args)
		{
			return this.Parent.GetHigh(this.Data[0].Length - 1, FieldType.Bid);
		}

		private object InvokeGetBidHighAt(object[] args)
		{
			return this.Parent.GetHigh(this.Data[0].Length - 1 - (int)args[0], FieldType.Bid);
		}

		private object InvokeGetBidLow(object[] args)
		{
			return this.Parent.GetLow(this.Data[0].Length - 1, FieldType.Bid);
		}

		private object InvokeGetBidLowAt(object[] args)
		{
			return this.Parent.GetLow(this.Data[0].Length - 1 - (int)args[0], FieldType.Bid);
		}

		private object InvokeGetBidMedium(object[] args)
		{
			return this.Parent.GetMedium(this.Data[0].Length - 1, FieldType.Bid);
		}

		private object InvokeGetBidMediumAt(object[] args)
		{
			return this.Parent.GetMedium(this.Data[0].Length - 1 - (int)args[0], FieldType.Bid);
		}

		private object InvokeGetBidTypical(object[] args)
		{
			return this.Parent.GetTypical(this.Data[0].Length - 1, FieldType.Bid);
		}

		private object InvokeGetBidTypicalAt(object[] args)
		{
			return this.Parent.GetTypical(this.Data[0].Length - 1 - (int)args[0], FieldType.Bid);
		}

		private object InvokeGetBidWeighted(object[] args)
		{
			return this.Parent.GetWeighted(this.Data[0].Length - 1, FieldType.Bid);
		}

		private object InvokeGetBidWeightedAt(object[] args)
		{
			return this.Parent.GetWeighted(this.Data[0].Length - 1 - (int)args[0], FieldType.Bid);
		}

		private object InvokeGetBidVolume(object[] args)
		{
			return this.Parent.GetVolume(this.Data[0].Length - 1, FieldType.Bid);
		}

		private object InvokeGetBidVolumeAt(object[] args)
		{
			return this.Parent.GetVolume(this.Data[0].Length - 1 - (int)args[0], FieldType.Bid);
		}

		private object InvokeGetBidRange(object[] args)
		{
			return this.Parent.GetRange(this.Data[0].Length - 1, FieldType.Bid);
		}

		private object InvokeGetBidRangeAt(object[] args)
		{
			return this.Parent.GetRange(this.Data[0].Length - 1 - (int)args[0], FieldType.Bid);
		}

		private object InvokeGetBidTrueRange(object[] args)
		{
			return this.Parent.GetTrueRange(this.Data[0].Length - 1, FieldType.Bid);
		}

		private object InvokeGetBidTrueRangeAt(object[] args)
		{
			return this.Parent.GetTrueRange(this.Data[0].Length - 1 - (int)args[0], FieldType.Bid);
		}

		/// <summary>
		/// The ask handlers repeat the bid pattern and differ only in passing FieldType.Ask to
		/// Parent.
		/// </summary>
		private object InvokeGetAskOpen(object[] args)
		{
			return this.Parent.GetOpen(this.Data[0].Length - 1, FieldType.Ask);
		}

		private object InvokeGetAskOpenAt(object[] args)
		{
			return this.Parent.GetOpen(this.Data[0].Length - 1 - (int)args[0], FieldType.Ask);
		}

		private object InvokeGetAskClose(object[] args)
		{
			return this.Parent.GetClose(this.Data[0].Length - 1, FieldType.Ask);
		}

		private object InvokeGetAskCloseAt(object[] args)
		{
			return this.Parent.GetClose(this.Data[0].Length - 1 - (int)args[0], FieldType.Ask);
		}

		private object InvokeGetAskHigh(object[] args)
		{
			return this.Parent.GetHigh(this.Data[0].Length - 1, FieldType.Ask);
		}

		private object InvokeGetAskHighAt(object[] args)
		{
			return this.Parent.GetHigh(this.Data[0].Length - 1 - (int)args[0], FieldType.Ask);
		}

		private object InvokeGetAskLow(object[] args)
		{
			return this.Parent.GetLow(this.Data[0].Length - 1, FieldType.Ask);
		}

		private object InvokeGetAskLowAt(object[] args)
		{
			return this.Parent.GetLow(this.Data[0].Length - 1 - (int)args[0], FieldType.Ask);
		}

		private object InvokeGetAskMedium(object[] args)
		{
			return this.Parent.GetMedium(this.Data[0].Length - 1, FieldType.Ask);
		}

		private object InvokeGetAskMediumAt(object[] args)
		{
			return this.Parent.GetMedium(this.Data[0].Length - 1 - (int)args[0], FieldType.Ask);
		}

		private object InvokeGetAskTypical(object[] args)
		{
			return this.Parent.GetTypical(this.Data[0].Length - 1, FieldType.Ask);
		}

		private object InvokeGetAskWeighted(object[] args)
		{
			return this.Parent.GetWeighted(this.Data[0].Length - 1, FieldType.Ask);
		}

		private object InvokeGetAskWeightedAt(object[] args)
		{
			return this.Parent.GetWeighted(this.Data[0].Length - 1 - (int)args[0], FieldType.Ask);
		}

		private object InvokeGetAskVolume(object[] args)
		{
			return this.Parent.GetVolume(this.Data[0].Length - 1, FieldType.Ask);
		}

		private object InvokeGetAskVolumeAt(object[] args)
		{
			return this.Parent.GetVolume(this.Data[0].Length - 1 - (int)args[0], FieldType.Ask);
		}

		private object InvokeGetAskRange(object[] args)
		{
			return this.Parent.GetRange(this.Data[0].Length - 1, FieldType.Ask);
		}

		private object InvokeGetAskRangeAt(object[] args)
		{
			return this.Parent.GetRange(this.Data[0].Length - 1 - (int)args[0], FieldType.Ask);
		}

		private object InvokeGetAskTrueRange(object[] args)
		{
			return this.Parent.GetTrueRange(this.Data[0].Length - 1, FieldType.Ask);
		}

		private object InvokeGetAskTrueRangeAt(object[] args)
		{
			return this.Parent.GetTrueRange(this.Data[0].Length - 1 - (int)args[0], FieldType.Ask);
		}

		/// <summary>
		/// The last-price handlers read only the newest bar; none of them takes an offset.
		/// </summary>
		private object InvokeGetLastPriceOpen(object[] args)
		{
			return this.Parent.GetOpen(this.Data[0].Length - 1, FieldType.LastPrice);
		}

		private object InvokeGetLastPriceClose(object[] args)
		{
			return this.Parent.GetClose(this.Data[0].Length - 1, FieldType.LastPrice);
		}

		private object InvokeGetLastPriceHigh(object[] args)
		{
			return this.Parent.GetHigh(this.Data[0].Length - 1, FieldType.LastPrice);
		}

		private object InvokeGetLastPriceLow(object[] args)
		{
			return this.Parent.GetLow(this.Data[0].Length - 1, FieldType.LastPrice);
		}

		private object InvokeGetLastPriceMedium(object[] args)
		{
			return this.Parent.GetMedium(this.Data[0].Length - 1, FieldType.LastPrice);
		}

		private object InvokeGetLastPriceTypical(object[] args)
		{
			return this.Parent.GetTypical(this.Data[0].Length - 1, FieldType.LastPrice);
		}

		private object InvokeGetLastPriceWeighted(object[] args)
		{
			return this.Parent.GetWeighted(this.Data[0].Length - 1, FieldType.LastPrice);
		}

		private object InvokeGetLastPriceVolume(object[] args)
		{
			return this.Parent.GetVolume(this.Data[0].Length - 1, FieldType.LastPrice);
		}

		private object InvokeGetLastPriceRange(object[] args)
		{
			return this.Parent.GetRange(this.Data[0].Length - 1, FieldType.LastPrice);
		}

		/// <summary>
		/// With no FieldType argument, Parent chooses which field it reads; these are the plain
		/// price handlers.
		/// </summary>
		private object InvokeGetOpen(object[] args)
		{
			return this.Parent.GetOpen(this.Data[0].Length - 1);
		}

		private object InvokeGetPriceOpenAt(object[] args)
		{
			return this.Parent.GetOpen(this.Data[0].Length - 1 - (int)args[0]);
		}

		/// <summary>
		/// Returns the same value as InvokeGetOpen, so two script names bind to one result; the
		/// same holds for the High and Low pairs below.
		/// </summary>
		private object InvokeGetPriceOpen(object[] args)
		{
			return this.Parent.GetOpen(this.Data[0].Length - 1);
		}

		private object InvokeGetOpenArray(object[] args)
		{
			double[] res = new double[this.Data[0].Length];
			for (int i = 0; i < res.Length; i++)
				res[i] = this.Parent.GetOpen(i);
			return res;
		}

		private object InvokeGetClose(object[] args)
		{
			return this.Parent.GetClose(this.Data[0].Length - 1);
		}

		private object InvokeGetPriceCloseAt(object[] args)
		{
			return this.Parent.GetClose(this.Data[0].Length - 1 - (int)args[0]);
		}

		private object InvokeGetCloseArray(object[] args)
		{
			double[] res = new double[this.Data[0].Length];
			for (int i = 0; i < res.Length; i++)
				res[i] = this.Parent.GetClose(i);
			return res;
		}

		private object InvokeGetHigh(object[] args)
		{
			return this.Parent.GetHigh(this.Data[0].Length - 1);
		}

		private object InvokeGetPriceHighAt(object[] args)
		{
			return this.Parent.GetHigh(this.Data[0].Length - 1 - (int)args[0]);
		}

		private object InvokeGetPriceHigh(object[] args)
		{
			return this.Parent.GetHigh(this.Data[0].Length - 1);
		}

		private object InvokeGetHighArray(object[] args)
		{
			double[] res = new double[this.Data[0].Length];
			for (int i = 0; i < res.Length; i++)
				res[i] = this.Parent.GetHigh(i);
			return res;
		}

		private object InvokeGetLow(object[] args)
		{
			return this.Parent.GetLow(this.Data[0].Length - 1);
		}

		private object InvokeGetPriceLowAt(object[] args)
		{
			return this.Parent.GetLow(this.Data[0].Length - 1 - (int)args[0]);
		}

		private object InvokeGetPriceLow(object[] args)
		{
			return this.Parent.GetLow(this.Data[0].Length - 1);
		}

		private object InvokeGetLowArray(object[] args)
		{
			double[] res = new double[this.Data[0].Length];
			for (int i = 0; i < res.Length; i++)
				res[i] = this.Parent.GetLow(i);
			return res;
		}

		private object InvokeGetMedium(object[] args)
		{
			return this.Parent.GetMedium(this.Data[0].Length - 1);
		}

		private object InvokeGetPriceMediumAt(object[] args)
		{
			return this.Parent.GetMedium(this.Data[0].Length - 1 - (int)args[0]);
		}

		private object InvokeGetMediumArray(object[] args)
		{
			double[] res = new double[this.Data[0].Length];
			for (int i = 0; i < res.Length; i++)
				res[i] = this.Parent.GetMedium(i);
			return res;
		}

		private object InvokeGetTypical(object[] args)
		{
			return this.Parent.GetTypical(this.Data[0].Length - 1);
		}

		private object InvokeGetPriceTypicalAt(object[] args)
		{
			return this.Parent.GetTypical(this.Data[0].Length - 1 - (int)args[0]);
		}

		private object InvokeGetTypicalArray(object[] args)
		{
			double[] res = new double[this.Data[0].Length];
			for (int i = 0; i < res.Length; i++)
				res[i] = this.Parent.GetTypical(i);
			return res;
		}

		private object InvokeGetWeighted(object[] args)
		{
			return this.Parent.GetWeighted(this.Data[0].Length - 1);
		}

		private object InvokeGetPriceWeightedAt(object[] args)
		{
			return this.Parent.GetWeighted(this.Data[0].Length - 1 - (int)args[0]);
		}

		private object InvokeGetWeightedArray(object[] args)
		{
			double[] res = new double[this.Data[0].Length];
			for (int i = 0; i < res.Length; i++)
				res[i] = this.Parent.GetWeighted(i);
			return res;
		}

		private object InvokeGetVolume(object[] args)
		{
			return this.Parent.GetVolume(this.Data[0].Length - 1);
		}

		private object InvokeGetPriceVolumeAt(object[] args)
		{
			return this.Parent.GetVolume(this.Data[0].Length - 1 - (int)args[0]);
		}

		private object InvokeGetRange(object[] args)
		{
			return this.Parent.GetRange(this.Data[0].Length - 1);
		}

		private object InvokeGetPriceRangeAt(object[] args)
		{
			return this.Parent.GetRange(this.Data[0].Length - 1 - (int)args[0]);
		}

		private object InvokeGetTrueRange(object[] args)
		{
			return this.Parent.GetTrueRange(this.Data[0].Length - 1);
		}

		private object InvokeGetPriceTrueRangeAt(object[] args)
		{
			return this.Parent.GetTrueRange(this.Data[0].Length - 1 - (int)args[0]);
		}

		/// <summary>
		/// No bar index is passed here, unlike InvokeGetCurrentPrice below, which names the newest
		/// bar explicitly.
		/// </summary>
		private object InvokeGetBid(object[] args)
		{
			return this.Parent.GetPrice(PriceType.Close, FieldType.Bid);
		}

		private object InvokeGetPriceBid(object[] args)
		{
			return this.Parent.GetPrice(PriceType.Close, FieldType.Bid);
		}

		private object InvokeGetAsk(object[] args)
		{
			return this.Parent.GetPrice(PriceType.Close, FieldType.Ask);
		}

		private object InvokeGetPriceAsk(object[] args)
		{
			return this.Parent.GetPrice(PriceType.Close, FieldType.Ask);
		}

		/// <summary>
		/// Asks for the close at the newest bar with no field, so Parent's default field applies.
		/// </summary>
		private object InvokeGetCurrentPrice(object[] args)
		{
			return this.Parent.GetPrice(this.Data[0].Length - 1, PriceType.Close);
		}

		/// <summary>
		/// Uses the same bars-back offset as the At handlers: with 50 bars and args[0] = 0 it tests
		/// bar 49.
		/// </summary>
		private object InvokeIsEmpty(object[] args)
		{
			return this.Parent.IsEmpty(this.Data[0].Length - 1 - (int)args[0]);
		}

		/// <summary>
		/// Reads only the buffer length and leaves countedBars untouched, so calling it does not
		/// affect what isNewBars reports next.
		/// </summary>
		private object InvokeIndicatorCounted(object[] args)
		{
			// Bars already counted: all but the newest, which is still forming.
			return this.Data[0].Length > 0 ? this.Data[0].Length - 1 : 0;
		}

		/// <summary>
		/// args[0] is the line index into PriceMultiplier; an index outside it throws from the
		/// indexer.
		/// </summary>
		private object InvokeGetYFactor(object[] args)
		{
			return this.PriceMultiplier[(int)args[0]];
		}

		private object InvokeSetYFactor(object[] args)
		{
			// The line index comes first and the value last, in the order of the key's types.
			this.PriceMultiplier[(int)args[0]] = (double)args[1];
			return null;
		}

		/// <summary>
		/// Same layout as the Y-factor pair: args[0] is the line, and in the setter args[1] must be
		/// a boxed int.
		/// </summary>
		private object InvokeGetTimeShift(object[] args)
		{
			return this.TimeShift[(int)args[0]];
		}

		private object InvokeSetTimeShift(object[] args)
		{
			this.TimeShift[(int)args[0]] = (int)args[1];
			return null;
		}

		/// <summary>
		/// args[0] picks the line and the bar is always the newest; the At forms add an offset as
		/// the second argument.
		/// </summary>
		private object InvokeGetArray(object[] args)
		{
			return this.GetDynValue((int)args[0], this.Data[0].Length - 1);
		}

		private object InvokeGetArrayAt(object[] args)
		{
			return this.GetDynValue((int)args[0], this.Data[0].Length - 1 - (int)args[1]);
		}

		private object InvokeSetArray(object[] args)
		{
			this.SetDynValue((int)args[0], this.Data[0].Length - 1, (double)args[1]);
			return null;
		}

		private object InvokeSetArrayAt(object[] args)
		{
			this.SetDynValue((int)args[0], this.Data[0].Length - 1 - (int)args[1], (double)args[2]);
			return null;
		}

		/// <summary>
		/// args[0] must be a string or null, because the cast throws InvalidCastException for any
		/// other boxed type.
		/// </summary>
		private object InvokeTrace(object[] args)
		{
			Utils.log((string)args[0]);
			return null;
		}

		/// <summary>
		/// Joins the arguments with no separator, so ("a", 1) logs "a1"; a null argument throws
		/// NullReferenceException at ToString.
		/// </summary>
		private object InvokeMql4Print(object[] args)
		{
			string msg = "";
			for (int i = 0; i < args.Length; i++)
				msg += args[i].ToString();
			Utils.log(msg);
			return null;
		}

		/// <summary>
		/// Each argument is followed by a space, so ("a", 1) becomes "a 1 " with a trailing space.
		/// </summary>
		private object InvokeMql4Comment(object[] args)
		{
			string str = "";
			for (int i = 0; i < args.Length; i++)
				str = str + args[i].ToString() + " ";
			// Every supported chart gets the object under the same fixed name, so repeated calls
			// target one object per chart rather than adding new ones; the text is drawn in black.
			foreach (IGraphObjectProvider igop in this.SupportedCharts)
			{
				igop.ObjectCreate("comment_tool", 23, 0, 0, 0, 0, 0, 0, 0);
				igop.ObjectSetText("comment_tool", str, 0, "", Color.Black.ToArgb());
			}
			return null;
		}

		private object InvokeAlert(object[] args)
		{
			PlatformExecution.OnAlertEvent((string)args[0]);
			return null;
		}

		/// <summary>
		/// A name without a backslash is looked up under sounds: "alert.wav" becomes
		/// "sounds\\alert.wav", while a path that has any backslash is used as given; a null name
		/// throws at Contains.
		/// </summary>
		private object InvokePlaySound(object[] args)
		{
			string filename = (string)args[0];
			if (!filename.Contains("\\"))
				filename = "sounds\\" + filename;
			Utils.PlaySounds(filename);
			return null;
		}

		/// <summary>
		/// An empty or null recipient falls back to Mailer.From, so the mail goes to the sender's
		/// own address; the second and third arguments pass straight through, and no completion
		/// callback is given.
		/// </summary>
		private object InvokeSendEmail(object[] args)
		{
			string to = (string)args[0];
			if (string.IsNullOrEmpty(to))
				to = Mailer.From;
			Mailer.BeginSend(new string[] { to }, (string)args[1], (string)args[2], (string)null, null);
			return null;
		}

		/// <summary>
		/// An empty symbol means this indicator's own Symbol, and period 0 means its own Period;
		/// any other period is passed one lower, so 5 becomes 4.
		/// </summary>
		private object InvokeMql4IADX(object[] args)
		{
			string symbol = (string)args[0] == "" ? Symbol : (string)args[0];
			int period = (int)args[1] == 0 ? Period : (int)args[1] - 1;
			// args[2] and args[3] become the nested indicator's Params with skipParams 0, so both
			// form part of its cache key; args[4] is the line and args[5] the index.
			return this.CalculateIndicator("iADX", symbol, period, (int)args[4], (int)args[5], 0, new object[] { args[2], args[3] });
		}

		/// <summary>
		/// The cast requires this object to be a Strategy. The order is only sent when the strategy
		/// is not busy: the handler resets the busy state, raises BeforeOpenOrder, looks up the
		/// strategy's account and hands the ten order arguments to its executor.
		/// </summary>
		private object InvokeOpenOrderLimitExpiring(object[] args)
		{
			Strategy strategy = (object)this as Strategy;
			if (!(strategy.Busy))
			{
				strategy.ResetBusy();
				strategy.raiseException(enumExportScriptName.BeforeOpenOrder, new string[0]);
				com.bravoro.zendetro.cache.Account account = strategy.AccountValue.DataCache.GetAccountById(strategy.Account);
				// args[10] must be a boxed DateTime, which is converted to the platform's long
				// time value; the handler returns the executor's result on this path and false
				// otherwise.
				return account.DataCache.OrderExecutor.OpenOrderLimit(strategy, (string)args[0], (int)args[1], (string)args[2], (string)args[3], (double)args[4], (double)args[5], (int)args[6], (int)args[7], (double)args[8], (double)args[9], (long)PTLRuntime.PTLSystem.Convert.DateTimeToTime((DateTime)args[10]), strategy.OrderStreamCallback);
			}
			return false;
		}

		private object InvokeGetAccNum(object[] args)
		{
			// The setters store args[0] as given, so a getter returns whatever type was stored;
			// only a key that has never been set yields the boxed double 0.0.
			return this.accountValues.ContainsKey("AccNum") ? this.accountValues["AccNum"] : (object)0.0;
		}

		private object InvokeSetAccNum(object[] args)
		{
			this.accountValues["AccNum"] = args[0];
			return null;
		}

		private object InvokeGetAccountNumber(object[] args)
		{
			return this.accountValues.ContainsKey("AccountNumber") ? this.accountValues["AccountNumber"] : (object)0.0;
		}

		private object InvokeSetAccountNumber(object[] args)
		{
			this.accountValues["AccountNumber"] = args[0];
			return null;
		}

		private object InvokeGetBalance(object[] args)
		{
			return this.accountValues.ContainsKey("Balance") ? this.accountValues["Balance"] : (object)0.0;
		}

		private object InvokeSetBalance(object[] args)
		{
			this.accountValues["Balance"] = args[0];
			return null;
		}

		private object InvokeGetCredit(object[] args)
		{
			return this.accountValues.ContainsKey("Credit") ? this.accountValues["Credit"] : (object)0.0;
		}

		private object InvokeSetCredit(object[] args)
		{
			this.accountValues["Credit"] = args[0];
			return null;
		}

		private object InvokeGetEquity(object[] args)
		{
			return this.accountValues.ContainsKey("Equity") ? this.accountValues["Equity"] : (object)0.0;
		}

		private object InvokeSetEquity(object[] args)
		{
			this.accountValues["Equity"] = args[0];
			return null;
		}

		private object InvokeGetFreeMargin(object[] args)
		{
			return this.accountValues.ContainsKey("FreeMargin") ? this.accountValues["FreeMargin"] : (object)0.0;
		}

		private object InvokeSetFreeMargin(object[] args)
		{
			this.accountValues["FreeMargin"] = args[0];
			return null;
		}

		private object InvokeGetMargin(object[] args)
		{
			return this.accountValues.ContainsKey("Margin") ? this.accountValues["Margin"] : (object)0.0;
		}

		private object InvokeSetMargin(object[] args)
		{
			this.accountValues["Margin"] = args[0];
			return null;
		}

		private object InvokeGetTotalProfit(object[] args)
		{
			return this.accountValues.ContainsKey("TotalProfit") ? this.accountValues["TotalProfit"] : (object)0.0;
		}

		private object InvokeSetTotalProfit(object[] args)
		{
			this.accountValues["TotalProfit"] = args[0];
			return null;
		}

		/// <summary>
		/// Same lookup and 0.0 default as the other account getters; no handler in this class
		/// stores TotalTrades.
		/// </summary>
		private object InvokeGetTotalTrades(object[] args)
		{
			return this.accountValues.ContainsKey("TotalTrades") ? this.accountValues["TotalTrades"] : (object)0.0;
		}

		private object InvokeMql2Ord(object[] args)
		{
			return 0.0;
		}

		private object InvokeMql2OrderValue(object[] args)
		{
			return 0.0;
		}

		private object InvokeMql2OrdStr(object[] args)
		{
			return "";
		}

		private object InvokeMql2OrderValueStr(object[] args)
		{
			return "";
		}
	}
}
