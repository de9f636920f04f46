/*
 * Connects script calls to the indicator. Each private handler takes the script's arguments as an
 * object array and unboxes them by position. It then passes them on to one of four places: the
 * indicator calculator, the line and buffer storage in Data, the owning price series Parent, or
 * the series collection Parent.Parent for other symbols and timeframes. Bar positions arrive as
 * shifts counted back from the newest bar. Most become indexes through Data[0].Length - 1 - shift,
 * so buffer 0's length sets the current bar even when reading Parent. Arguments are cast without
 * checks, so a wrong count or boxed type throws IndexOutOfRangeException or InvalidCastException.
 * Handlers that only act return null; the rest return a boxed value.
 */
using System;
using System.Collections;
using System.Runtime;
using PTLRuntime.Shared.Interfaces;
using PTLRuntime;
using System.Windows.Forms;
using com.bravoro.zendetro.cash;
using com.bravoro.zendetro.util;
using PTLRuntime.Shared;

namespace com.bravoro.zendetro.cash.indicators
{
	public partial class PTLIndicator : Processor, IIndicator, IOrder, IDoubleMatrix, ICaller
	{
		private object CallIMFI(object[] args)
		{
			// In these indicator calls, the trailing script argument is the shift, and the leading
			// ones are the indicator's own parameters in script order. Single-line indicators pass
			// 0 as the fourth argument to CalculateIndicator.
			double arg = this.CalculateIndicator("iMFI", Symbol, Period, 0, (int)args[1], 0, new object[] { args[0] });
			return arg;
		}
		private object CallIMACD(object[] args)
		{
			// Multi-line indicators take the fourth CalculateIndicator argument from the script as well (args[3]
			// here), ahead of the shift.
			double arg = this.CalculateIndicator("iMACD", Symbol, Period, (int)args[3], (int)args[4], 0, new object[] { args[0], args[1], args[2] });
			return arg;
		}
		private object CallIMAEx(object[] args)
		{
			// The four leading script values go to the parameter array in order, and the shift
			// comes from args[4].
			double arg = this.CalculateIndicator("iMAEx", Symbol, Period, 0, (int)args[4], 0, new object[] { args[0], args[1], args[2], args[3] });
			return arg;
		}
		private object CallIMA(object[] args)
		{
			double arg = this.CalculateIndicator("iMA", Symbol, Period, 0, (int)args[2], 0, new object[] { args[0], args[1] });
			return arg;
		}
		private object CallIIchimoku(object[] args)
		{
			double arg = this.CalculateIndicator("iIchimoku", Symbol, Period, (int)args[3], (int)args[4], 0, new object[] { args[0], args[1], args[2] });
			return arg;
		}
		private object CallIGator(object[] args)
		{
			// Gator has eight parameters, so the fourth CalculateIndicator argument and the shift
			// sit at args[8] and args[9]. A script call with fewer than ten values throws
			// IndexOutOfRangeException here.
			double arg = this.CalculateIndicator("iGator", Symbol, Period, (int)args[8], (int)args[9], 0, new object[] { args[0], args[1], args[2], args[3], args[4], args[5], args[6], args[7] });
			return arg;
		}
		private object CallIFractals(object[] args)
		{
			// Fractals sends an empty parameter array, with args[0] as the fourth argument and
			// args[1] as the shift. The other parameterless calls (iBWMFI, iAO, iAD, iAC) read
			// only the shift, from args[0].
			double arg = this.CalculateIndicator("iFractals", Symbol, Period, (int)args[0], (int)args[1], 0, new object[0]);
			return arg;
		}
		private object CallIForce(object[] args)
		{
			double arg = this.CalculateIndicator("iForce", Symbol, Period, 0, (int)args[3], 0, new object[] { args[0], args[1], args[2] });
			return arg;
		}
		private object CallIEnvelopes(object[] args)
		{
			double arg = this.CalculateIndicator("iEnvelopes", Symbol, Period, (int)args[4], (int)args[5], 0, new object[] { args[0], args[1], args[2], args[3] });
			return arg;
		}
		private object CallIDeMarker(object[] args)
		{
			double arg = this.CalculateIndicator("iDeMarker", Symbol, Period, 0, (int)args[1], 0, new object[] { args[0] });
			return arg;
		}
		private object CallICCIExWithPrice(object[] args)
		{
			// The price argument is sent after the period-style parameters even though the script
			// passes it after the shift. The order of the array matters to CalculateIndicator.
			double arg = this.CalculateIndicator("iCCIEx", Symbol, Period, 0, (int)args[2], 0, new object[] { args[0], args[1], args[3] });
			return arg;
		}
		private object CallICCIEx(object[] args)
		{
			// The locals follow the names they were given. Here 'shift' holds the fourth
			// CalculateIndicator argument, fixed at 0, and 'shift2' holds the script's bar shift
			// from args[2].
			string indicatorName = "iCCIEx";
			string symbol = Symbol;
			int timeframe = Period;
			int shift = 0;
			int shift2 = (int)args[2];
			int index = 0;
			double arg = this.CalculateIndicator(indicatorName, symbol, timeframe, shift, shift2, index, new object[] { args[0], args[1] });
			return arg;
		}
		private object CallICCIWithPrice(object[] args)
		{
			string indicatorName = "iCCI";
			string symbol = Symbol;
			int timeframe = Period;
			int shift = 0;
			int shift2 = (int)args[1];
			int index = 0;
			// The price at args[2] follows the shift in the script but goes after args[0] in the
			// parameter array, giving {args[0], args[2]}.
			double arg = this.CalculateIndicator(indicatorName, symbol, timeframe, shift, shift2, index, new object[] { args[0], args[2] });
			return arg;
		}
		private object CallICCI(object[] args)
		{
			string indicatorName = "iCCI";
			string symbol = Symbol;
			int timeframe = Period;
			int shift = 0;
			int shift2 = (int)args[1];
			int index = 0;
			double arg = this.CalculateIndicator(indicatorName, symbol, timeframe, shift, shift2, index, new object[] { args[0] });
			return arg;
		}
		private object CallIBWMFI(object[] args)
		{
			double arg = this.CalculateIndicator("iBWMFI", Symbol, Period, 0, (int)args[0], 0, new object[0]);
			return arg;
		}
		private object CallIBullsPower(object[] args)
		{
			double arg = this.CalculateIndicator("iBullsPower", Symbol, Period, 0, (int)args[2], 0, new object[] { args[0], args[1] });
			return arg;
		}
		private object CallIBearsPower(object[] args)
		{
			double arg = this.CalculateIndicator("iBearsPower", Symbol, Period, 0, (int)args[2], 0, new object[] { args[0], args[1] });
			return arg;
		}
		private object CallIBandsExFull(object[] args)
		{
			// The full variant appends args[6] and args[7] after the four leading parameters.
			// These come after the fourth argument and the shift in the script. The variant below
			// sends only the four.
			double arg = this.CalculateIndicator("iBandsEx", Symbol, Period, (int)args[4], (int)args[5], 0, new object[] { args[0], args[1], args[2], args[3], args[6], args[7] });
			return arg;
		}
		private object CallIBandsEx(object[] args)
		{
			double arg = this.CalculateIndicator("iBandsEx", Symbol, Period, (int)args[4], (int)args[5], 0, new object[] { args[0], args[1], args[2], args[3] });
			return arg;
		}
		private object CallIBandsFull(object[] args)
		{
			string indicatorName = "iBands";
			string symbol = Symbol;
			int timeframe = Period;
			// For iBands, 'shift' takes the script's args[2] into the fourth CalculateIndicator
			// slot, and 'shift2' takes args[3] as the bar shift.
			int shift = (int)args[2];
			int shift2 = (int)args[3];
			int index = 0;
			double arg = this.CalculateIndicator(indicatorName, symbol, timeframe, shift, shift2, index, new object[] { args[0], args[1], args[4], args[5] });
			return arg;
		}
		private object CallIBands(object[] args)
		{
			string indicatorName = "iBands";
			string symbol = Symbol;
			int timeframe = Period;
			int shift = (int)args[2];
			int shift2 = (int)args[3];
			int index = 0;
			double arg = this.CalculateIndicator(indicatorName, symbol, timeframe, shift, shift2, index, new object[] { args[0], args[1] });
			return arg;
		}
		private object CallIATRWithPrice(object[] args)
		{
			string indicatorName = "iATR";
			string symbol = Symbol;
			int timeframe = Period;
			int shift = 0;
			int shift2 = (int)args[1];
			int index = 0;
			// Same layout as the CCI price variant: the price at args[2] is appended after
			// args[0], giving {args[0], args[2]}.
			double arg = this.CalculateIndicator(indicatorName, symbol, timeframe, shift, shift2, index, new object[] { args[0], args[2] });
			return arg;
		}
		private object CallIATR(object[] args)
		{
			string indicatorName = "iATR";
			string symbol = Symbol;
			int timeframe = Period;
			int shift = 0;
			int shift2 = (int)args[1];
			int index = 0;
			double arg = this.CalculateIndicator(indicatorName, symbol, timeframe, shift, shift2, index, new object[] { args[0] });
			return arg;
		}
		private object CallIAO(object[] args)
		{
			double arg = this.CalculateIndicator("iAO", Symbol, Period, 0, (int)args[0], 0, new object[0]);
			return arg;
		}
		private object CallIADXExFull(object[] args)
		{
			// The full variant appends args[4], which follows the fourth argument and the shift in
			// the script.
			double arg = this.CalculateIndicator("iADXEx", Symbol, Period, (int)args[2], (int)args[3], 0, new object[] { args[0], args[1], args[4] });
			return arg;
		}
		private object CallIADXEx(object[] args)
		{
			double arg = this.CalculateIndicator("iADXEx", Symbol, Period, (int)args[2], (int)args[3], 0, new object[] { args[0], args[1] });
			return arg;
		}
		private object CallIADXWithPrice(object[] args)
		{
			// ADX has one parameter, so the fourth argument and the shift are args[1] and args[2].
			// The price at args[3] follows args[0] in the parameter array.
			double arg = this.CalculateIndicator("iADX", Symbol, Period, (int)args[1], (int)args[2], 0, new object[] { args[0], args[3] });
			return arg;
		}
		private object CallIADX(object[] args)
		{
			double arg = this.CalculateIndicator("iADX", Symbol, Period, (int)args[1], (int)args[2], 0, new object[] { args[0] });
			return arg;
		}
		private object CallIAD(object[] args)
		{
			double arg = this.CalculateIndicator("iAD", Symbol, Period, 0, (int)args[0], 0, new object[0]);
			return arg;
		}
		private object CallIAC(object[] args)
		{
			double arg = this.CalculateIndicator("iAC", Symbol, Period, 0, (int)args[0], 0, new object[0]);
			return arg;
		}
		private object CallSetPointAtShift(object[] args)
		{
			// args[1] is a shift turned into a bar index; with 100 bars, shift 3 gives 96. The
			// index goes third, after args[2], while the range form below passes it second.
			this.SetDynCloudValue((int)args[0], (int)args[2], Data[0].Length - 1 - (int)args[1], (double)args[3], (int)args[4], (int)args[5]);
			return null;
		}
		private object CallSetRangeAtShift(object[] args)
		{
			// Two doubles, args[2] and args[3], follow the index, then three ints. A boxed int in
			// a double slot throws InvalidCastException on unboxing.
			this.SetDynCloudValue((int)args[0], Data[0].Length - 1 - (int)args[1], (double)args[2], (double)args[3], (int)args[4], (int)args[5], (int)args[6]);
			return null;
		}
		private object CallLineAction(object[] args)
		{
			// Passes only the line number to SetDynEmpty; the rest of args is ignored.
			SetDynEmpty((int)args[0]);
			return null;
		}
		private object CallSetLineValueAtShift(object[] args)
		{
			// Shift 0 writes the newest bar. With 100 bars, shift 5 writes index 94.
			this.SetLineValue((int)args[0], Data[0].Length - 1 - (int)args[1], (double)args[2]);
			return null;
		}
		private object CallSetLineValue(object[] args)
		{
			// Same as the shift form with the shift fixed at 0.
			this.SetLineValue((int)args[0], Data[0].Length - 1, (double)args[1]);
			return null;
		}
		private object CallGetLineValueAtShift(object[] args)
		{
			return this.GetLineValue((int)args[0], Data[0].Length - 1 - (int)args[1]);
		}
		private object CallGetLineValue(object[] args)
		{
			return this.GetLineValue((int)args[0], Data[0].Length - 1);
		}
		/// <summary>
		/// Casts the indicator itself to Strategy through object, so this instance must be a
		/// Strategy or the cast throws InvalidCastException. Every Strategy handler below relies on
		/// the same cast.
		/// </summary>
		private object CallWait(object[] args)
		{
			((Strategy)(object)this).Wait();
			return null;
		}
		/// <summary>
		/// Each Strategy getter reads one property and returns it boxed; args is not read.
		/// </summary>
		private object CallGetBusy(object[] args)
		{
			return ((Strategy)(object)this).Busy;
		}
		private object CallGetPL(object[] args)
		{
			return ((Strategy)(object)this).PL;
		}
		private object CallGetLoss(object[] args)
		{
			return ((Strategy)(object)this).Loss;
		}
		private object CallGetWins(object[] args)
		{
			return ((Strategy)(object)this).Wins;
		}
		private object CallGetEndTime(object[] args)
		{
			return ((Strategy)(object)this).EndTime;
		}
		private object CallGetStartTime(object[] args)
		{
			return ((Strategy)(object)this).StartTime;
		}
		private object CallGetTradeRoundClock(object[] args)
		{
			return ((Strategy)(object)this).TradeRoundClock;
		}
		private object CallGetRoute(object[] args)
		{
			return ((Strategy)(object)this).Route;
		}
		private object CallGetAccount(object[] args)
		{
			return ((Strategy)(object)this).Account;
		}
		private object CallGetDirection(object[] args)
		{
			return ((Strategy)(object)this).Direction;
		}
		private object CallGetAmount(object[] args)
		{
			return ((Strategy)(object)this).Amount;
		}
		private object CallGetEnabled(object[] args)
		{
			return ((Strategy)(object)this).Enabled;
		}
		private object CallGetLineCount(object[] args)
		{
			// Counts line buffers, not bars; the bar count handlers below return Data[0].Length.
			return Data.Length;
		}
		private object CallGetPeriod(object[] args)
		{
			return Period;
		}
		private object CallGetSymbol(object[] args)
		{
			return Symbol;
		}
		private object CallSetLineStyle(object[] args)
		{
			// Setters take the value at args[0] and the line index at args[1]. The getters below
			// take the index at args[0].
			LineStyles[(int)args[1]] = (int)args[0];
			return null;
		}
		private object CallSetLineColor(object[] args)
		{
			LineColors[(int)args[1]] = (int)args[0];
			return null;
		}
		private object CallSetLineWidth(object[] args)
		{
			LineWidth[(int)args[1]] = (int)args[0];
			return null;
		}
		private object CallSetLineVisible(object[] args)
		{
			LineVisible[(int)args[1]] = (bool)args[0];
			return null;
		}
		private object CallSetDoubleParameter(object[] args)
		{
			// Parameter setters use the same value-then-index order as the line setters.
			doubleParameters[(int)args[1]] = (double)args[0];
			return null;
		}
		private object CallSetIntParameter(object[] args)
		{
			intParameters[(int)args[1]] = (int)args[0];
			return null;
		}
		private object CallGetIntParameter(object[] args)
		{
			return intParameters[(int)args[0]];
		}
		private object CallGetDoubleParameter(object[] args)
		{
			return doubleParameters[(int)args[0]];
		}
		private object CallGetLineStyle(object[] args)
		{
			return LineStyles[(int)args[0]];
		}
		private object CallGetLineColor(object[] args)
		{
			return LineColors[(int)args[0]];
		}
		private object CallGetLineVisible(object[] args)
		{
			return LineVisible[(int)args[0]];
		}
		private object CallBindLineArray(object[] args)
		{
			// args[1] must implement IReferenceProxy. The line's backing ArrayList is passed to
			// SetArray with true, and SetArray's result goes back to the script.
			IReferenceProxy referenceProxy = (IReferenceProxy)args[1];
			ArrayList list = ((ResVector)Data[(int)args[0]]).Vector.List;
			return referenceProxy.SetArray(list, true);
		}
		/// <summary>
		/// Writes go through the ResVector's Vector, so Data[n] must be a ResVector or the cast
		/// throws. The readers below index Data[n] directly.
		/// </summary>
		private object CallSetBufferValueAtShift(object[] args)
		{
			((ResVector)Data[(int)args[0]]).Vector[Data[0].Length - 1 - (int)args[1]] = (double)args[2];
			return null;
		}
		private object CallGetSecondBufferValue(object[] args)
		{
			// The first- and second-buffer accessors take the shift as a boxed double and truncate
			// it toward zero, so 2.9 reads shift 2. A boxed int here throws InvalidCastException.
			return Data[1][Data[0].Length - 1 - (int)(double)args[0]];
		}
		private object CallGetFirstBufferValue(object[] args)
		{
			return Data[0][Data[0].Length - 1 - (int)(double)args[0]];
		}
		private object CallGetBufferValueAtShift(object[] args)
		{
			return Data[(int)args[0]][Data[0].Length - 1 - (int)args[1]];
		}
		private object CallSetBufferValue(object[] args)
		{
			// Buffer 0's length serves as the bar count for whichever buffer args[0] names, so
			// every line shares the same newest index.
			int arg = Data[0].Length;
			((ResVector)Data[(int)args[0]]).Vector[arg - 1] = (double)args[1];
			return null;
		}
		/// <summary>
		/// args[0] is a double shift truncated toward zero, and args[1] is the value written to
		/// buffer 1.
		/// </summary>
		private object CallSetSecondBufferValue(object[] args)
		{
			((ResVector)Data[1]).Vector[Data[0].Length - 1 - (int)(double)args[0]] = (double)args[1];
			return null;
		}
		private object CallSetFirstBufferValue(object[] args)
		{
			((ResVector)Data[0]).Vector[Data[0].Length - 1 - (int)(double)args[0]] = (double)args[1];
			return null;
		}
		private object CallGetBufferValue(object[] args)
		{
			int arg = Data[0].Length;
			return Data[(int)args[0]][arg - 1];
		}
		private object CallGetSymbolVolume(object[] args)
		{
			// An empty symbol string falls back to the indicator's own Symbol, and args[1] with
			// Parent.IsCustom completes the series lookup. args[2] goes to GetVolume as given, not
			// through the shift-to-index step.
			return Parent.Parent[(string)args[0] == "" ? Symbol : (string)args[0], (int)args[1], Parent.IsCustom].GetVolume((int)args[2]);
		}
		private object CallGetSymbolOpenTime(object[] args)
		{
			return Parent.Parent[(string)args[0] == "" ? Symbol : (string)args[0], (int)args[1], Parent.IsCustom].GetOpenTime((int)args[2]);
		}
		private object CallGetSymbolOpen(object[] args)
		{
			// The OHLC symbol getters use the series indexer with bar argument args[2] as given
			// and a fixed PriceType.
			return Parent.Parent[(string)args[0] == "" ? Symbol : (string)args[0], (int)args[1], Parent.IsCustom][(int)args[2], com.bravoro.zendetro.cash.PriceType.Open];
		}
		private object CallGetSymbolLow(object[] args)
		{
			return Parent.Parent[(string)args[0] == "" ? Symbol : (string)args[0], (int)args[1], Parent.IsCustom][(int)args[2], com.bravoro.zendetro.cash.PriceType.Low];
		}
		private object CallGetSymbolHigh(object[] args)
		{
			return Parent.Parent[(string)args[0] == "" ? Symbol : (string)args[0], (int)args[1], Parent.IsCustom][(int)args[2], com.bravoro.zendetro.cash.PriceType.High];
		}
		private object CallGetSymbolClose(object[] args)
		{
			return Parent.Parent[(string)args[0] == "" ? Symbol : (string)args[0], (int)args[1], Parent.IsCustom][(int)args[2], com.bravoro.zendetro.cash.PriceType.Close];
		}
		private object CallFindLowestIndex(object[] args)
		{
			// The local 'timeframe' receives FindPrice's out value, and that value is what the
			// script gets back. FindPrice gets PriceType.Low, args[2] as a PriceType, the open
			// time of bar args[4] in that series, and args[3] unchanged.
			CashItem cashItem = Parent.Parent[(string)args[0] == "" ? Symbol : (string)args[0], (int)args[1], Parent.IsCustom];
			int timeframe;
			cashItem.FindPrice(com.bravoro.zendetro.cash.PriceType.Low, (PriceType)(int)args[2], cashItem.GetOpenTime((int)args[4]), (int)args[3], out timeframe);
			return timeframe;
		}
		private object CallFindHighestIndex(object[] args)
		{
			CashItem cashItem = Parent.Parent[(string)args[0] == "" ? Symbol : (string)args[0], (int)args[1], Parent.IsCustom];
			int timeframe;
			// Same search as the lowest-index handler, with PriceType.High in the first slot.
			cashItem.FindPrice(com.bravoro.zendetro.cash.PriceType.High, (PriceType)(int)args[2], cashItem.GetOpenTime((int)args[4]), (int)args[3], out timeframe);
			return timeframe;
		}
		private object CallFindBarIndex(object[] args)
		{
			// args[2] must be a boxed long time value for FindInterval. The bar found is returned
			// directly when it holds data.
			CashItem cashItem = Parent.Parent[(string)args[0], (int)args[1], Parent.IsCustom];
			int barIndex = cashItem.FindInterval((long)args[2]);
			if (cashItem.IsEmpty(barIndex))
			{
				// When args[3] is true there is no nearest-bar search, and an empty bar yields -1.
				if ((bool)args[3])
				{
					return -1;
				}
				int distance = 1;
				// Steps outward one bar at a time while both sides are empty, stopping at Count.
				// For example, if bars 9, 10 and 11 are empty and bar 12 has data, the loop stops
				// at distance 2 and returns 12.
				while (cashItem.IsEmpty(barIndex + distance) && cashItem.IsEmpty(barIndex - distance) && distance < cashItem.Count)
				{
					distance++;
				}
				// When both neighbours at the same distance have data, the later bar (barIndex + distance)
				// wins. If the search ran out, the earlier side is returned even if it is empty.
				return cashItem.IsEmpty(barIndex + distance) ? (barIndex - distance) : (barIndex + distance);
			}
			return barIndex;
		}
		private object CallGetSymbolBarCount(object[] args)
		{
			CashItem cashItem = Parent.Parent[(string)args[0] == "" ? Symbol : (string)args[0], (int)args[1], Parent.IsCustom];
			// A null series gives 0 instead of throwing.
			return cashItem != null ? cashItem.Count : 0;
		}
		private object CallGetBarCount(object[] args)
		{
			return Data[0].Length;
		}
		private object CallGetBarsAlias(object[] args)
		{
			// Passes the same args to CallGetBars, which ignores them.
			return CallGetBars(args);
		}
		private object CallGetBars(object[] args)
		{
			return Data[0].Length;
		}
		private object CallGetTrueRange(object[] args)
		{
			// Derived prices of the owning series, read at the indicator's bar index. With 200
			// bars, shift 0 reads index 199.
			return Parent.GetTrueRange(Data[0].Length - 1 - (int)args[0]);
		}
		private object CallGetRange(object[] args)
		{
			return Parent.GetRange(Data[0].Length - 1 - (int)args[0]);
		}
		private object CallGetWeighted(object[] args)
		{
			return Parent.GetWeighted(Data[0].Length - 1 - (int)args[0]);
		}
		private object CallGetTypical(object[] args)
		{
			return Parent.GetTypical(Data[0].Length - 1 - (int)args[0]);
		}
		private object CallGetMedium(object[] args)
		{
			return Parent.GetMedium(Data[0].Length - 1 - (int)args[0]);
		}
		private object CallGetVolume(object[] args)
		{
			return Parent.GetVolume(Data[0].Length - 1 - (int)args[0]);
		}
		/// <summary>
		/// Each Alt handler returns the same result as its plain counterpart.
		/// </summary>
		private object CallGetVolumeAlt(object[] args)
		{
			return Parent.GetVolume(Data[0].Length - 1 - (int)args[0]);
		}
		private object CallGetLow(object[] args)
		{
			return Parent.GetLow(Data[0].Length - 1 - (int)args[0]);
		}
		private object CallGetLowAlt(object[] args)
		{
			return Parent.GetLow(Data[0].Length - 1 - (int)args[0]);
		}
		private object CallGetHigh(object[] args)
		{
			return Parent.GetHigh(Data[0].Length - 1 - (int)args[0]);
		}
		private object CallGetHighAlt(object[] args)
		{
			return Parent.GetHigh(Data[0].Length - 1 - (int)args[0]);
		}
		private object CallGetClose(object[] args)
		{
			return Parent.GetClose(Data[0].Length - 1 - (int)args[0]);
		}
		private object CallGetCloseAlt(object[] args)
		{
			return Parent.GetClose(Data[0].Length - 1 - (int)args[0]);
		}
		private object CallGetOpen(object[] args)
		{
			return Parent.GetOpen(Data[0].Length - 1 - (int)args[0]);
		}
		private object CallGetOpenAlt(object[] args)
		{
			return Parent.GetOpen(Data[0].Length - 1 - (int)args[0]);
		}
		private object CallGetOpenTimeAtShift(object[] args)
		{
			return Parent.GetOpenTime(Data[0].Length - 1 - (int)args[0]);
		}
		private object CallGetOpenTimeAtShiftAlt(object[] args)
		{
			return Parent.GetOpenTime(Data[0].Length - 1 - (int)args[0]);
		}
		/// <summary>
		/// Takes no shift and always reads the newest bar's open time.
		/// </summary>
		private object CallGetOpenTime(object[] args)
		{
			return Parent.GetOpenTime(Data[0].Length - 1);
		}
		private object CallGetOpenTimeAlt(object[] args)
		{
			return Parent.GetOpenTime(Data[0].Length - 1);
		}
		private object CallGetPriceByFieldAtShift(object[] args)
		{
			// args[1] and args[2] are int codes cast to PriceType and FieldType. An int matching
			// no enum member still casts without error.
			return Parent.GetPrice(Data[0].Length - 1 - (int)args[0], (PriceType)(int)args[1], (FieldType)(int)args[2]);
		}
		private object CallGetCurrentPrice(object[] args)
		{
			// The current price is selected by PriceType and FieldType alone, with no bar index.
			return Parent.GetPrice((PriceType)(int)args[0], (FieldType)(int)args[1]);
		}
		private object CallGetPrice(object[] args)
		{
			// This form takes the PriceType at args[0]. The shift form below keeps that order and
			// reads the shift from args[1].
			return Parent.GetPrice(Data[0].Length - 1, (PriceType)(int)args[0]);
		}
		private object CallGetPriceAtShift(object[] args)
		{
			return Parent.GetPrice(Data[0].Length - 1 - (int)args[1], (PriceType)(int)args[0]);
		}
		private object CallGetSymbolPrice(object[] args)
		{
			CashItem cashItem = Parent.Parent[(string)args[0], (int)args[1], Parent.IsCustom];
			// The index counts back from the other series' own Count, not Data[0].Length, so shift
			// 0 is that series' newest bar whatever its length.
			return cashItem[cashItem.Count - 1 - (int)args[2], (PriceType)(int)args[3]];
		}
		private object CallGetSymbolPriceByField(object[] args)
		{
			CashItem cashItem = Parent.Parent[(string)args[0], (int)args[1], Parent.IsCustom];
			// Guards the shift against the series length. With Count 50, shift 49 reads index 0,
			// while shift 50 or more returns 0.0.
			return (cashItem.Count > (int)args[2]) ? cashItem[cashItem.Count - 1 - (int)args[2], (PriceType)(int)args[3], (FieldType)(int)args[4]] : 0.0;
		}
		private object CallGetFalse(object[] args)
		{
			// Returns a constant false whatever args holds.
			return false;
		}
		private object CallGetLastTrueRange(object[] args)
		{
			// The Last* handlers repeat the derived-price and OHLC readers above but pass
			// FieldType.LastPrice explicitly, with the same shift-to-index step.
			CashItem cashItem = Parent;
			int index = Data[0].Length - 1 - (int)args[0];
			return cashItem.GetTrueRange(index, FieldType.LastPrice);
		}
		private object CallGetLastRange(object[] args)
		{
			CashItem cashItem = Parent;
			int index = Data[0].Length - 1 - (int)args[0];
			return cashItem.GetRange(index, FieldType.LastPrice);
		}
		private object CallGetLastWeighted(object[] args)
		{
			CashItem cashItem = Parent;
			int index = Data[0].Length - 1 - (int)args[0];
			return cashItem.GetWeighted(index, FieldType.LastPrice);
		}
		private object CallGetLastTypical(object[] args)
		{
			CashItem cashItem = Parent;
			int index = Data[0].Length - 1 - (int)args[0];
			return cashItem.GetTypical(index, FieldType.LastPrice);
		}
		private object CallGetLastMedium(object[] args)
		{
			CashItem cashItem = Parent;
			int index = Data[0].Length - 1 - (int)args[0];
			return cashItem.GetMedium(index, FieldType.LastPrice);
		}
		private object CallGetLastVolume(object[] args)
		{
			CashItem cashItem = Parent;
			int index = Data[0].Length - 1 - (int)args[0];
			return cashItem.GetVolume(index, FieldType.LastPrice);
		}
		private object CallGetLastLow(object[] args)
		{
			CashItem cashItem = Parent;
			int index = Data[0].Length - 1 - (int)args[0];
			return cashItem.GetPrice(index, com.bravoro.zendetro.cash.PriceType.Low, FieldType.LastPrice);
		}
		private object CallGetLastHigh(object[] args)
		{
			CashItem cashItem = Parent;
			int index = Data[0].Length - 1 - (int)args[0];
			return cashItem.GetPrice(index, com.bravoro.zendetro.cash.PriceType.High, FieldType.LastPrice);
		}
		private object CallGetLastClose(object[] args)
		{
			CashItem cashItem = Parent;
			int index = Data[0].Length - 1 - (int)args[0];
			return cashItem.GetPrice(index, com.bravoro.zendetro.cash.PriceType.Close, FieldType.LastPrice);
		}
		private object CallGetLastOpen(object[] args)
		{
			CashItem cashItem = Parent;
			int index = Data[0].Length - 1 - (int)args[0];
			return cashItem.GetPrice(index, com.bravoro.zendetro.cash.PriceType.Open, FieldType.LastPrice);
		}
	}
}
