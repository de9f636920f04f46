/*
 * Fills delegateTable, which is how script calls reach this class. Each key is the hash of a call
 * signature, and each value wraps a handler that receives the call's arguments as an object array
 * and returns a boxed result. A handler is either a named method or an inline lambda. The Call
 * handlers defined alongside turn a script shift into an absolute bar index as Data[0].Length - 1
 * - shift. Depending on the call, they read Parent, Data, Symbol, Period and the line arrays, or
 * they cast this instance to Strategy. A signature can be resolved only after InitializeDelegates
 * has registered it.
 */
namespace com.bravoro.zendetro.cash.indicators
{
    using System;
    using System.Drawing;
    using System.Diagnostics;
    using PTLRuntime;
    using PTLRuntime.Shared;
    using PTLRuntime.Shared.Interfaces;

    public partial class PTLIndicator : PTLRuntime.Processor, IIndicator, PTLRuntime.Shared.Interfaces.IOrder, IDoubleMatrix, com.bravoro.zendetro.util.ICaller
    {
        /// <summary>
        /// Builds the table that script calls are dispatched through. Each key is the
        /// String.GetHashCode of a call signature: the member name under "platform", prefixed with
        /// "get_" or "set_" for property access, followed by the argument type names joined with
        /// dots. String.GetHashCode is not guaranteed to be stable across framework builds or
        /// between 32-bit and 64-bit processes, so the side that looks up a call must hash its
        /// signature in the same process at run time, never from a stored number. A signature is
        /// matched only if every character, including the case and the order of the argument types,
        /// is the same as the text here.
        /// </summary>
        private void InitializeDelegates()
        {
            // sub & function
            this.delegateTable["platform.Trace.String".GetHashCode()] = new InvokeDelegate(this.InvokeTrace);

            // The suffix after the member name lists the argument types. This entry is reached
            // only by a call that carries exactly one String, and the handler finds that value in
            // args[0].
            this.delegateTable["platform.Alert.String".GetHashCode()] = new InvokeDelegate(this.InvokeAlert);

            // This has the same one-string shape as Alert but a separate key and handler, so the
            // two names never share a slot even though their type lists match.
            this.delegateTable["platform.PlaySound.String".GetHashCode()] = new InvokeDelegate(this.InvokePlaySound);
            // Three strings in the key mean the handler receives three values, in script order, at
            // args[0] through args[2].
            this.delegateTable["platform.SendEmail.String.String.String".GetHashCode()] = new InvokeDelegate(this.InvokeSendEmail);

            // The "Price" and the shorter forms of the same quote, such as PriceBid and Bid, are
            // registered separately. Both spellings must stay in the table for scripts written
            // with either name to resolve.
            this.delegateTable["get_platform.PriceBid".GetHashCode()] = new InvokeDelegate(this.InvokeGetPriceBid);
            // The short spelling is wired to InvokeGetBid, while PriceBid uses InvokeGetPriceBid.
            // The two names are served by different methods, so a change to one does not reach the
            // other.
            this.delegateTable["get_platform.Bid".GetHashCode()] = new InvokeDelegate(this.InvokeGetBid);

            // No argument types follow the name, which marks this as a plain property read with an
            // empty argument list.
            this.delegateTable["get_platform.PriceAsk".GetHashCode()] = new InvokeDelegate(this.InvokeGetPriceAsk);
            // This is the short spelling of the ask quote, kept as its own entry beside PriceAsk
            // and served by InvokeGetAsk.
            this.delegateTable["get_platform.Ask".GetHashCode()] = new InvokeDelegate(this.InvokeGetAsk);

            // Bare Price takes no arguments. The Price.Int.Int and Price.Int.Int.Int keys further
            // down are different hashes and go to CallGetCurrentPrice and
            // CallGetPriceByFieldAtShift instead.
            this.delegateTable["get_platform.Price".GetHashCode()] = new InvokeDelegate(this.InvokeGetCurrentPrice);
            // Volume without an index goes to InvokeGetVolume. Volume.Int, with a shift, goes to
            // CallGetVolumeAlt in the indexed group.
            this.delegateTable["get_platform.Volume".GetHashCode()] = new InvokeDelegate(this.InvokeGetVolume);
            // PriceOpen and Open are registered as two keys with two handlers, following the same
            // pairing as the bid and ask quotes.
            this.delegateTable["get_platform.PriceOpen".GetHashCode()] = new InvokeDelegate(this.InvokeGetPriceOpen);
            // The short name for the open is served by InvokeGetOpen. With an Int appended, the
            // name resolves to CallGetOpenAlt instead.
            this.delegateTable["get_platform.Open".GetHashCode()] = new InvokeDelegate(this.InvokeGetOpen);
            // The newest bar sits at index Data[0].Length - 1; with 250 bars loaded this reads
            // index 249. This entry and the other inline lambdas below reach Parent and Data
            // directly instead of going through a named Invoke method, so any change to how those
            // members index bars must be checked here as well.
            this.delegateTable["get_platform.PriceClose".GetHashCode()] = new InvokeDelegate(delegate(object[] args) { return (object)this.Parent.GetClose(this.Data[0].Length - 1); });
            // Close goes to InvokeGetClose, whereas PriceClose is served by the inline lambda, so
            // the two spellings of the close run different code.
            this.delegateTable["get_platform.Close".GetHashCode()] = new InvokeDelegate(this.InvokeGetClose);
            // High and Low follow the same pairing of a Price-prefixed name and a short name as
            // Open, each with its own handler.
            this.delegateTable["get_platform.PriceHigh".GetHashCode()] = new InvokeDelegate(this.InvokeGetPriceHigh);
            this.delegateTable["get_platform.High".GetHashCode()] = new InvokeDelegate(this.InvokeGetHigh);
            this.delegateTable["get_platform.PriceLow".GetHashCode()] = new InvokeDelegate(this.InvokeGetPriceLow);
            this.delegateTable["get_platform.Low".GetHashCode()] = new InvokeDelegate(this.InvokeGetLow);
            // Medium, Typical, Weighted, Range and TrueRange have no short alias. Each name
            // appears once here without arguments and once more below with an Int shift.
            this.delegateTable["get_platform.Medium".GetHashCode()] = new InvokeDelegate(this.InvokeGetMedium);
            this.delegateTable["get_platform.Typical".GetHashCode()] = new InvokeDelegate(this.InvokeGetTypical);
            this.delegateTable["get_platform.Weighted".GetHashCode()] = new InvokeDelegate(this.InvokeGetWeighted);
            this.delegateTable["get_platform.Range".GetHashCode()] = new InvokeDelegate(this.InvokeGetRange);
            this.delegateTable["get_platform.TrueRange".GetHashCode()] = new InvokeDelegate(this.InvokeGetTrueRange);

            // The Bid-prefixed names form a block of ten property reads, each mapped to its own
            // Invoke method. The same ten names reappear further down with an Int argument for
            // reads at a shift.
            this.delegateTable["get_platform.BidOpen".GetHashCode()] = new InvokeDelegate(this.InvokeGetBidOpen);
            this.delegateTable["get_platform.BidClose".GetHashCode()] = new InvokeDelegate(this.InvokeGetBidClose);
            this.delegateTable["get_platform.BidHigh".GetHashCode()] = new InvokeDelegate(this.InvokeGetBidHigh);
            this.delegateTable["get_platform.BidLow".GetHashCode()] = new InvokeDelegate(this.InvokeGetBidLow);
            this.delegateTable["get_platform.BidMedium".GetHashCode()] = new InvokeDelegate(this.InvokeGetBidMedium);
            this.delegateTable["get_platform.BidTypical".GetHashCode()] = new InvokeDelegate(this.InvokeGetBidTypical);
            this.delegateTable["get_platform.BidWeighted".GetHashCode()] = new InvokeDelegate(this.InvokeGetBidWeighted);
            this.delegateTable["get_platform.BidVolume".GetHashCode()] = new InvokeDelegate(this.InvokeGetBidVolume);
            this.delegateTable["get_platform.BidRange".GetHashCode()] = new InvokeDelegate(this.InvokeGetBidRange);
            this.delegateTable["get_platform.BidTrueRange".GetHashCode()] = new InvokeDelegate(this.InvokeGetBidTrueRange);

            // The Ask block mirrors the Bid block name for name. A quantity added to only one side
            // can be read by scripts only for that quote.
            this.delegateTable["get_platform.AskOpen".GetHashCode()] = new InvokeDelegate(this.InvokeGetAskOpen);
            this.delegateTable["get_platform.AskClose".GetHashCode()] = new InvokeDelegate(this.InvokeGetAskClose);
            this.delegateTable["get_platform.AskHigh".GetHashCode()] = new InvokeDelegate(this.InvokeGetAskHigh);
            this.delegateTable["get_platform.AskLow".GetHashCode()] = new InvokeDelegate(this.InvokeGetAskLow);
            this.delegateTable["get_platform.AskMedium".GetHashCode()] = new InvokeDelegate(this.InvokeGetAskMedium);
            this.delegateTable["get_platform.AskTypical".GetHashCode()] = new InvokeDelegate(this.InvokeGetAskTypical);
            this.delegateTable["get_platform.AskWeighted".GetHashCode()] = new InvokeDelegate(this.InvokeGetAskWeighted);
            this.delegateTable["get_platform.AskVolume".GetHashCode()] = new InvokeDelegate(this.InvokeGetAskVolume);
            this.delegateTable["get_platform.AskRange".GetHashCode()] = new InvokeDelegate(this.InvokeGetAskRange);
            this.delegateTable["get_platform.AskTrueRange".GetHashCode()] = new InvokeDelegate(this.InvokeGetAskTrueRange);

            // The LastPrice names form a third block of ten argument-free property reads beside
            // Bid and Ask. The last of them, TrueRange, is served by the inline lambda.
            this.delegateTable["get_platform.LastPriceOpen".GetHashCode()] = new InvokeDelegate(this.InvokeGetLastPriceOpen);
            this.delegateTable["get_platform.LastPriceClose".GetHashCode()] = new InvokeDelegate(this.InvokeGetLastPriceClose);
            this.delegateTable["get_platform.LastPriceHigh".GetHashCode()] = new InvokeDelegate(this.InvokeGetLastPriceHigh);
            this.delegateTable["get_platform.LastPriceLow".GetHashCode()] = new InvokeDelegate(this.InvokeGetLastPriceLow);
            this.delegateTable["get_platform.LastPriceMedium".GetHashCode()] = new InvokeDelegate(this.InvokeGetLastPriceMedium);
            this.delegateTable["get_platform.LastPriceTypical".GetHashCode()] = new InvokeDelegate(this.InvokeGetLastPriceTypical);
            this.delegateTable["get_platform.LastPriceWeighted".GetHashCode()] = new InvokeDelegate(this.InvokeGetLastPriceWeighted);
            this.delegateTable["get_platform.LastPriceVolume".GetHashCode()] = new InvokeDelegate(this.InvokeGetLastPriceVolume);
            this.delegateTable["get_platform.LastPriceRange".GetHashCode()] = new InvokeDelegate(this.InvokeGetLastPriceRange);
            // Same newest-bar index as the close above, but the true range is read from the
            // LastPrice field rather than the default field. With 250 bars it asks Parent for
            // index 249 with FieldType.LastPrice.
            this.delegateTable["get_platform.LastPriceTrueRange".GetHashCode()] = new InvokeDelegate(delegate(object[] args) { return (object)this.Parent.GetTrueRange(this.Data[0].Length - 1, FieldType.LastPrice); });

            // Array delegate
            this.delegateTable["get_platform.O.Int".GetHashCode()] = new InvokeDelegate(this.CallGetOpen);
            // Open.Int resolves to CallGetOpenAlt, whose body matches CallGetOpen. Both call
            // Parent.GetOpen(Data[0].Length - 1 - shift), so with 100 bars a shift of 2 reads
            // index 97.
            this.delegateTable["get_platform.Open.Int".GetHashCode()] = new InvokeDelegate(this.CallGetOpenAlt);
            // C.Int and Close.Int both reach Parent.GetClose with the converted index. args[0] is
            // unboxed as int, so the script must pass a boxed int shift.
            this.delegateTable["get_platform.C.Int".GetHashCode()] = new InvokeDelegate(this.CallGetClose);
            this.delegateTable["get_platform.Close.Int".GetHashCode()] = new InvokeDelegate(this.CallGetCloseAlt);
            // H, L and V are the one-letter forms. Each has a long-name partner on the next line
            // that maps to an Alt method with the same body.
            this.delegateTable["get_platform.H.Int".GetHashCode()] = new InvokeDelegate(this.CallGetHigh);
            this.delegateTable["get_platform.High.Int".GetHashCode()] = new InvokeDelegate(this.CallGetHighAlt);
            this.delegateTable["get_platform.L.Int".GetHashCode()] = new InvokeDelegate(this.CallGetLow);
            this.delegateTable["get_platform.Low.Int".GetHashCode()] = new InvokeDelegate(this.CallGetLowAlt);
            // CallGetVolume reads Parent.GetVolume at Data[0].Length - 1 - shift. A shift of 0 is
            // the newest bar, and a shift at or above the bar count gives a negative index.
            this.delegateTable["get_platform.V.Int".GetHashCode()] = new InvokeDelegate(this.CallGetVolume);
            this.delegateTable["get_platform.Volume.Int".GetHashCode()] = new InvokeDelegate(this.CallGetVolumeAlt);
            // From Medium on, each name has a single Int-indexed entry. Each Call method converts
            // the shift against Data[0].Length before asking Parent.
            this.delegateTable["get_platform.Medium.Int".GetHashCode()] = new InvokeDelegate(this.CallGetMedium);
            this.delegateTable["get_platform.Typical.Int".GetHashCode()] = new InvokeDelegate(this.CallGetTypical);
            this.delegateTable["get_platform.Weighted.Int".GetHashCode()] = new InvokeDelegate(this.CallGetWeighted);
            // Range and TrueRange take the same single shift argument as the price reads,
            // converted to an absolute index before Parent computes the value.
            this.delegateTable["get_platform.Range.Int".GetHashCode()] = new InvokeDelegate(this.CallGetRange);
            this.delegateTable["get_platform.TrueRange.Int".GetHashCode()] = new InvokeDelegate(this.CallGetTrueRange);

            // Bid reads at a shift go to InvokeGet...At methods rather than to Call methods. Their
            // argument is the same single Int shift as the plain indexed reads.
            this.delegateTable["get_platform.BidOpen.Int".GetHashCode()] = new InvokeDelegate(this.InvokeGetBidOpenAt);
            this.delegateTable["get_platform.BidClose.Int".GetHashCode()] = new InvokeDelegate(this.InvokeGetBidCloseAt);
            this.delegateTable["get_platform.BidHigh.Int".GetHashCode()] = new InvokeDelegate(this.InvokeGetBidHighAt);
            this.delegateTable["get_platform.BidLow.Int".GetHashCode()] = new InvokeDelegate(this.InvokeGetBidLowAt);
            this.delegateTable["get_platform.BidVolume.Int".GetHashCode()] = new InvokeDelegate(this.InvokeGetBidVolumeAt);
            this.delegateTable["get_platform.BidMedium.Int".GetHashCode()] = new InvokeDelegate(this.InvokeGetBidMediumAt);
            this.delegateTable["get_platform.BidTypical.Int".GetHashCode()] = new InvokeDelegate(this.InvokeGetBidTypicalAt);
            this.delegateTable["get_platform.BidWeighted.Int".GetHashCode()] = new InvokeDelegate(this.InvokeGetBidWeightedAt);
            this.delegateTable["get_platform.BidRange.Int".GetHashCode()] = new InvokeDelegate(this.InvokeGetBidRangeAt);
            this.delegateTable["get_platform.BidTrueRange.Int".GetHashCode()] = new InvokeDelegate(this.InvokeGetBidTrueRangeAt);

            // Ask reads at a shift follow the bid block. AskTypical.Int is the one entry in this
            // group served inline, reading Parent.GetTypical with FieldType.Ask.
            this.delegateTable["get_platform.AskOpen.Int".GetHashCode()] = new InvokeDelegate(this.InvokeGetAskOpenAt);
            this.delegateTable["get_platform.AskClose.Int".GetHashCode()] = new InvokeDelegate(this.InvokeGetAskCloseAt);
            this.delegateTable["get_platform.AskHigh.Int".GetHashCode()] = new InvokeDelegate(this.InvokeGetAskHighAt);
            this.delegateTable["get_platform.AskLow.Int".GetHashCode()] = new InvokeDelegate(this.InvokeGetAskLowAt);
            this.delegateTable["get_platform.AskVolume.Int".GetHashCode()] = new InvokeDelegate(this.InvokeGetAskVolumeAt);
            this.delegateTable["get_platform.AskMedium.Int".GetHashCode()] = new InvokeDelegate(this.InvokeGetAskMediumAt);
            // Script shifts count back from the newest bar, while Parent indexes from the oldest.
            // The shift in args[0] is turned into an absolute index as Length - 1 - shift. With
            // 100 bars, shift 0 gives 99 and shift 3 gives 96. args[0] must be a boxed int,
            // because the unboxing cast throws for any other boxed type.
            this.delegateTable["get_platform.AskTypical.Int".GetHashCode()] = new InvokeDelegate(delegate(object[] args) { return (object)this.Parent.GetTypical(this.Data[0].Length - 1 - (int)args[0], FieldType.Ask); });
            this.delegateTable["get_platform.AskWeighted.Int".GetHashCode()] = new InvokeDelegate(this.InvokeGetAskWeightedAt);
            this.delegateTable["get_platform.AskRange.Int".GetHashCode()] = new InvokeDelegate(this.InvokeGetAskRangeAt);
            this.delegateTable["get_platform.AskTrueRange.Int".GetHashCode()] = new InvokeDelegate(this.InvokeGetAskTrueRangeAt);

            // The Price-prefixed indexed reads are separate keys from short forms such as
            // Open.Int, and each goes to its own InvokeGet...At method.
            this.delegateTable["get_platform.PriceOpen.Int".GetHashCode()] = new InvokeDelegate(this.InvokeGetPriceOpenAt);
            this.delegateTable["get_platform.PriceClose.Int".GetHashCode()] = new InvokeDelegate(this.InvokeGetPriceCloseAt);
            this.delegateTable["get_platform.PriceHigh.Int".GetHashCode()] = new InvokeDelegate(this.InvokeGetPriceHighAt);
            this.delegateTable["get_platform.PriceLow.Int".GetHashCode()] = new InvokeDelegate(this.InvokeGetPriceLowAt);
            // PriceVolume exists only in indexed form. The argument-free block above has Volume
            // but no PriceVolume key.
            this.delegateTable["get_platform.PriceVolume.Int".GetHashCode()] = new InvokeDelegate(this.InvokeGetPriceVolumeAt);
            this.delegateTable["get_platform.PriceMedium.Int".GetHashCode()] = new InvokeDelegate(this.InvokeGetPriceMediumAt);
            this.delegateTable["get_platform.PriceTypical.Int".GetHashCode()] = new InvokeDelegate(this.InvokeGetPriceTypicalAt);
            this.delegateTable["get_platform.PriceWeighted.Int".GetHashCode()] = new InvokeDelegate(this.InvokeGetPriceWeightedAt);
            this.delegateTable["get_platform.PriceRange.Int".GetHashCode()] = new InvokeDelegate(this.InvokeGetPriceRangeAt);
            this.delegateTable["get_platform.PriceTrueRange.Int".GetHashCode()] = new InvokeDelegate(this.InvokeGetPriceTrueRangeAt);

            // Function delegate
            this.delegateTable["get_platform.Close[]".GetHashCode()] = new InvokeDelegate(this.InvokeGetCloseArray);
            // The [] suffix is part of the key text, so these whole-series reads are matched by
            // name alone and carry no argument types.
            this.delegateTable["get_platform.High[]".GetHashCode()] = new InvokeDelegate(this.InvokeGetHighArray);
            this.delegateTable["get_platform.Low[]".GetHashCode()] = new InvokeDelegate(this.InvokeGetLowArray);
            this.delegateTable["get_platform.Medium[]".GetHashCode()] = new InvokeDelegate(this.InvokeGetMediumArray);
            this.delegateTable["get_platform.Open[]".GetHashCode()] = new InvokeDelegate(this.InvokeGetOpenArray);
            this.delegateTable["get_platform.Typical[]".GetHashCode()] = new InvokeDelegate(this.InvokeGetTypicalArray);
            this.delegateTable["get_platform.Weighted[]".GetHashCode()] = new InvokeDelegate(this.InvokeGetWeightedArray);

            // The overloads are told apart only by the type list in the key, so the order of these
            // lines does not matter. Changing a handler's parameter count without changing its key
            // would break the callers of that overload.
            this.delegateTable["platform.GetPrice.String.Int.Int.Int.Int".GetHashCode()] = new InvokeDelegate(this.CallGetSymbolPriceByField);
            // CallGetSymbolPrice looks up the series for symbol args[0] and timeframe args[1],
            // then reads index Count - 1 - args[2] with price type args[3]. With 500 bars and
            // shift 0, it reads index 499. The symbol string is passed on as given, with no
            // empty-string substitution.
            this.delegateTable["platform.GetPrice.String.Int.Int.Int".GetHashCode()] = new InvokeDelegate(this.CallGetSymbolPrice);
            // CallGetPriceAtShift takes the price type first in args[0] and the shift second in
            // args[1]. With 100 bars and shift 4, it reads Parent.GetPrice(95, type).
            this.delegateTable["platform.GetPrice.Int.Int".GetHashCode()] = new InvokeDelegate(this.CallGetPriceAtShift);
            // With one Int, CallGetPrice treats args[0] as the price type and always reads the
            // newest bar, index Data[0].Length - 1.
            this.delegateTable["platform.GetPrice.Int".GetHashCode()] = new InvokeDelegate(this.CallGetPrice);

            // Object delegate
            this.delegateTable["platform.IsEmpty.Int".GetHashCode()] = new InvokeDelegate(this.InvokeIsEmpty);
            // Price with two and with three int indices are distinct keys and distinct handlers.
            this.delegateTable["get_platform.Price.Int.Int".GetHashCode()] = new InvokeDelegate(this.CallGetCurrentPrice);
            // CallGetPriceByFieldAtShift takes the shift first, then the price type and the field
            // type, the opposite order to GetPrice.Int.Int. With 100 bars, a shift of 0 reads
            // index 99.
            this.delegateTable["get_platform.Price.Int.Int.Int".GetHashCode()] = new InvokeDelegate(this.CallGetPriceByFieldAtShift);
            // PriceTime and Time both reach Parent.GetOpenTime(Data[0].Length - 1), so both return
            // the open time of the newest bar.
            this.delegateTable["get_platform.PriceTime".GetHashCode()] = new InvokeDelegate(this.CallGetOpenTimeAlt);
            this.delegateTable["get_platform.Time".GetHashCode()] = new InvokeDelegate(this.CallGetOpenTime);
            // T.Int and Time.Int convert args[0] as a shift. With 100 bars, shift 1 reads the open
            // time of index 98.
            this.delegateTable["get_platform.T.Int".GetHashCode()] = new InvokeDelegate(this.CallGetOpenTimeAtShift);
            this.delegateTable["get_platform.Time.Int".GetHashCode()] = new InvokeDelegate(this.CallGetOpenTimeAtShiftAlt);
            // Returns the bar count of the first data series as a boxed double, not an int, so
            // callers must unbox it as double. With 250 bars loaded it returns 250.0.
            this.delegateTable["get_platform.Bars".GetHashCode()] = new InvokeDelegate(delegate(object[] args) { return (double)this.Data[0].Length; });
            // CallGetBarCount returns Data[0].Length boxed as int. For the same 250 bars,
            // BarsCount gives 250 where Bars gives 250.0.
            this.delegateTable["get_platform.BarsCount".GetHashCode()] = new InvokeDelegate(this.CallGetBarCount);
            // Count goes through CallGetBarsAlias to CallGetBars, which also returns
            // Data[0].Length as a boxed int.
            this.delegateTable["get_platform.Count".GetHashCode()] = new InvokeDelegate(this.CallGetBarsAlias);

            // Names starting with "_mql4_" or "_mql2_" are the MQL-compatible entry points. They
            // keep their own argument conventions, such as a symbol string first for MQL4 and
            // all-double arguments for MQL2, and sit beside the native names rather than replacing
            // them.
            this.delegateTable["platform._mql4_IndicatorCounted".GetHashCode()] = new InvokeDelegate(this.InvokeIndicatorCounted);
            // CallGetSymbolBarCount looks up another series by symbol and timeframe. An empty
            // symbol becomes this instance's Symbol, and a null series reports 0.
            this.delegateTable["platform.BarsCount.String.Int".GetHashCode()] = new InvokeDelegate(this.CallGetSymbolBarCount);
            // CallFindBarIndex uses args[0] as the symbol exactly as given, without the
            // empty-string fallback. For example, if bar 10 is empty, bar 11 is empty and bar 9
            // has data, the loop stops at distance 1 and, because 11 is empty, returns 9.
            this.delegateTable["platform.iBarShift.String.Int.DateTime.Boolean".GetHashCode()] = new InvokeDelegate(this.CallFindBarIndex);
            // CallFindHighestIndex passes PriceType.High as the first FindPrice argument and
            // args[2] cast to PriceType as the second. The index found comes back through the out
            // variable and is returned boxed as int.
            this.delegateTable["platform._mql4_iHighest.String.Int.Int.Int.Int".GetHashCode()] = new InvokeDelegate(this.CallFindHighestIndex);
            // The lowest search is the same call with PriceType.Low in the first position. Both
            // searches treat an empty symbol as this instance's Symbol.
            this.delegateTable["platform._mql4_iLowest.String.Int.Int.Int.Int".GetHashCode()] = new InvokeDelegate(this.CallFindLowestIndex);
            // The MQL4 symbol reads hand args[2] to the looked-up series as is, without the Length
            // - 1 - shift conversion that the chart readers apply. args[1] is passed through
            // unchanged as the timeframe.
            this.delegateTable["platform._mql4_iClose.String.Int.Int".GetHashCode()] = new InvokeDelegate(this.CallGetSymbolClose);
            this.delegateTable["platform._mql4_iHigh.String.Int.Int".GetHashCode()] = new InvokeDelegate(this.CallGetSymbolHigh);
            this.delegateTable["platform._mql4_iLow.String.Int.Int".GetHashCode()] = new InvokeDelegate(this.CallGetSymbolLow);
            this.delegateTable["platform._mql4_iOpen.String.Int.Int".GetHashCode()] = new InvokeDelegate(this.CallGetSymbolOpen);
            // iTime calls GetOpenTime on the looked-up series and iVolume calls GetVolume. The
            // other four symbol reads use the series indexer with a PriceType.
            this.delegateTable["platform._mql4_iTime.String.Int.Int".GetHashCode()] = new InvokeDelegate(this.CallGetSymbolOpenTime);
            this.delegateTable["platform._mql4_iVolume.String.Int.Int".GetHashCode()] = new InvokeDelegate(this.CallGetSymbolVolume);

            // GetValue with one int and GetValue with two ints map to different handlers
            // (InvokeGetValue and InvokeGetLineValue). The same holds for the SetValue pair, so
            // the argument count decides whether a line number is involved.
            this.delegateTable["platform.GetValue.Int".GetHashCode()] = new InvokeDelegate(this.CallGetLineValue);
            // CallSetFirstBufferValue unboxes the shift as double and truncates it, then writes
            // args[1] into buffer 0. With 100 bars, shift 2.0 writes index 97.
            this.delegateTable["platform._mql2_SetIndexValue.Double.Double".GetHashCode()] = new InvokeDelegate(this.CallSetFirstBufferValue);
            // The second-buffer writer targets Data[1] but takes its bar count from
            // Data[0].Length, so buffer 1 must be at least as long as buffer 0.
            this.delegateTable["platform._mql2_SetIndexValue2.Double.Double".GetHashCode()] = new InvokeDelegate(this.CallSetSecondBufferValue);
            // CallSetLineValue writes args[1] into line args[0] at the newest bar, index
            // Data[0].Length - 1, through SetLineValue.
            this.delegateTable["platform.SetValue.Int.Double".GetHashCode()] = new InvokeDelegate(this.CallSetLineValue);
            this.delegateTable["platform.GetValue.Int.Int".GetHashCode()] = new InvokeDelegate(this.CallGetLineValueAtShift);
            // The MQL2 readers take the shift as a double. A shift of 0.0 reads the newest bar of
            // buffer 0, and 1.5 is truncated to shift 1.
            this.delegateTable["platform._mql2_GetIndexValue.Double".GetHashCode()] = new InvokeDelegate(this.CallGetFirstBufferValue);
            this.delegateTable["platform._mql2_GetIndexValue2.Double".GetHashCode()] = new InvokeDelegate(this.CallGetSecondBufferValue);
            // The three arguments come in the order line, shift, value. CallSetLineValueAtShift
            // converts the shift to Length - 1 - shift before calling SetLineValue.
            this.delegateTable["platform.SetValue.Int.Int.Double".GetHashCode()] = new InvokeDelegate(this.CallSetLineValueAtShift);
            // CallBindLineArray casts Data[args[0]] to ResVector and args[1] to IReferenceProxy,
            // and either cast throws for a value of another type. The result is whatever SetArray
            // returns.
            this.delegateTable["platform._mql4_SetIndexBuffer.Int.ref1.Double".GetHashCode()] = new InvokeDelegate(this.CallBindLineArray);

            // Line delegate
            this.delegateTable["get_platform.LinesCount".GetHashCode()] = new InvokeDelegate(this.CallGetLineCount);
            // CallGetLineVisible returns LineVisible at index args[0] as a boxed bool. The index
            // must lie inside the array.
            this.delegateTable["get_platform.Visible.Int".GetHashCode()] = new InvokeDelegate(this.CallGetLineVisible);
            // args[0] goes straight into LineWidth as the line index, so it must lie within the
            // range of lines that LineWidth holds. It must also be a boxed int.
            this.delegateTable["get_platform.LineWidth.Int".GetHashCode()] = new InvokeDelegate(delegate(object[] args) { return (object)this.LineWidth[(int)args[0]]; });
            // The colour and style getters read LineColors and LineStyles at args[0] and return
            // the stored ints boxed.
            this.delegateTable["get_platform.LineColor.Int".GetHashCode()] = new InvokeDelegate(this.CallGetLineColor);
            this.delegateTable["get_platform.LineStyle.Int".GetHashCode()] = new InvokeDelegate(this.CallGetLineStyle);
            // YFactor and TimeShift each have a getter keyed with the line index and a setter
            // keyed with the index plus the new value.
            this.delegateTable["get_platform.YFactor.Int".GetHashCode()] = new InvokeDelegate(this.InvokeGetYFactor);
            this.delegateTable["set_platform.YFactor.Int.Double".GetHashCode()] = new InvokeDelegate(this.InvokeSetYFactor);
            this.delegateTable["get_platform.TimeShift.Int".GetHashCode()] = new InvokeDelegate(this.InvokeGetTimeShift);
            this.delegateTable["set_platform.TimeShift.Int.Int".GetHashCode()] = new InvokeDelegate(this.InvokeSetTimeShift);
            // CallSetLineVisible stores (bool)args[0] into LineVisible at index (int)args[1], so
            // the value must arrive at position 0 and the line index at position 1.
            this.delegateTable["set_platform.Visible.Int.Boolean".GetHashCode()] = new InvokeDelegate(this.CallSetLineVisible);
            // CallSetLineWidth stores (int)args[0] into LineWidth at index (int)args[1], the same
            // value-then-index order as the other line setters.
            this.delegateTable["set_platform.LineWidth.Int.Int".GetHashCode()] = new InvokeDelegate(this.CallSetLineWidth);
            // CallSetLineColor stores (int)args[0] into LineColors at index (int)args[1].
            this.delegateTable["set_platform.LineColor.Int.Color".GetHashCode()] = new InvokeDelegate(this.CallSetLineColor);
            // CallSetLineStyle writes into LineStyles with the same value-then-index order.
            this.delegateTable["set_platform.LineStyle.Int.Int".GetHashCode()] = new InvokeDelegate(this.CallSetLineStyle);

            // Trade delegate
            this.delegateTable["get_platform.Symbol".GetHashCode()] = new InvokeDelegate(this.CallGetSymbol);
            // CallGetPeriod returns this instance's Period boxed as int, and CallGetSymbol returns
            // Symbol unchanged.
            this.delegateTable["get_platform.Period".GetHashCode()] = new InvokeDelegate(this.CallGetPeriod);
            // Mode reads Strategy.Enabled. The trade getters cast this instance to Strategy with a
            // direct cast, which throws InvalidCastException when the instance is not a Strategy.
            this.delegateTable["get_platform.Mode".GetHashCode()] = new InvokeDelegate(this.CallGetEnabled);
            this.delegateTable["get_platform.Amount".GetHashCode()] = new InvokeDelegate(this.CallGetAmount);
            // TradesType maps to the Direction property, so the script name and the property name
            // differ.
            this.delegateTable["get_platform.TradesType".GetHashCode()] = new InvokeDelegate(this.CallGetDirection);
            this.delegateTable["get_platform.Account".GetHashCode()] = new InvokeDelegate(this.CallGetAccount);
            this.delegateTable["get_platform.Route".GetHashCode()] = new InvokeDelegate(this.CallGetRoute);
            this.delegateTable["get_platform.TradeRoundClock".GetHashCode()] = new InvokeDelegate(this.CallGetTradeRoundClock);
            this.delegateTable["get_platform.StartTime".GetHashCode()] = new InvokeDelegate(this.CallGetStartTime);
            // StopTime reads EndTime, and Losses below reads Loss. The script names do not always
            // match the Strategy property names.
            this.delegateTable["get_platform.StopTime".GetHashCode()] = new InvokeDelegate(this.CallGetEndTime);
            this.delegateTable["get_platform.Wins".GetHashCode()] = new InvokeDelegate(this.CallGetWins);
            this.delegateTable["get_platform.Losses".GetHashCode()] = new InvokeDelegate(this.CallGetLoss);
            this.delegateTable["get_platform.PL".GetHashCode()] = new InvokeDelegate(this.CallGetPL);
            // IsBusy returns Strategy.Busy boxed as bool. WaitForUnLock calls Wait and returns
            // null.
            this.delegateTable["platform.IsBusy".GetHashCode()] = new InvokeDelegate(this.CallGetBusy);
            this.delegateTable["platform.WaitForUnLock".GetHashCode()] = new InvokeDelegate(this.CallWait);

            // MA Delegate
            this.delegateTable["get_platform.Array.Int".GetHashCode()] = new InvokeDelegate(this.InvokeGetArray);
            // Array reads and writes each come in two sizes, one Int or two Ints, and the setters
            // add a trailing Double value.
            this.delegateTable["get_platform.Array.Int.Int".GetHashCode()] = new InvokeDelegate(this.InvokeGetArrayAt);
            this.delegateTable["set_platform.Array.Int.Double".GetHashCode()] = new InvokeDelegate(this.InvokeSetArray);
            this.delegateTable["set_platform.Array.Int.Int.Double".GetHashCode()] = new InvokeDelegate(this.InvokeSetArrayAt);

            // Market Cloud
            this.delegateTable["platform.ClearVector.Int".GetHashCode()] = new InvokeDelegate(this.CallLineAction);
            // The seven-argument SetCloud goes to CallSetRangeAtShift. It converts args[1] to
            // Length - 1 - shift and passes it as the second SetDynCloudValue argument, followed
            // by two doubles and three ints.
            this.delegateTable["platform.SetCloud.Int.Int.Double.Double.Color.Color.Int".GetHashCode()] = new InvokeDelegate(this.CallSetRangeAtShift);
            // The six-argument form goes to CallSetPointAtShift, which puts the converted index in
            // the third SetDynCloudValue position, after args[0] and args[2]. With 100 bars, shift
            // 0 becomes index 99.
            this.delegateTable["platform.SetCloud.Int.Int.Int.Double.Color.Int".GetHashCode()] = new InvokeDelegate(this.CallSetPointAtShift);

            // Chart Objects (Indicator)
            this.delegateTable["platform.iAC.Int".GetHashCode()] = new InvokeDelegate(this.CallIAC);
            this.delegateTable["platform.iAD.Int".GetHashCode()] = new InvokeDelegate(this.CallIAD);
            // CallIADX sends args[0] as the only parameter, args[1] to the line slot and args[2]
            // to the index slot.
            this.delegateTable["platform.iADX.Int.Int.Int".GetHashCode()] = new InvokeDelegate(this.CallIADX);
            // Four ints reach CallIADXWithPrice, which adds args[3] after args[0] in the parameter
            // array and keeps args[1] and args[2] as line and index.
            this.delegateTable["platform.iADX.Int.Int.Int.Int".GetHashCode()] = new InvokeDelegate(this.CallIADXWithPrice);
            // iADXEx uses args[2] and args[3] as line and index, with args[0] and args[1] as
            // parameters. The five-int form appends args[4].
            this.delegateTable["platform.iADXEx.Int.Int.Int.Int".GetHashCode()] = new InvokeDelegate(this.CallIADXEx);
            this.delegateTable["platform.iADXEx.Int.Int.Int.Int.Int".GetHashCode()] = new InvokeDelegate(this.CallIADXExFull);
            // The ten ints are split by position. The first eight are passed as the indicator
            // parameter array. args[8] and args[9] go to CalculateIndicator as separate values in
            // the line and index slots, and skipParams is always 0. The symbol and period always come
            // from this instance, so this overload cannot target another instrument. Reordering
            // the arguments changes which values land in those slots.
            this.delegateTable["platform.iAlligator.Int.Int.Int.Int.Int.Int.Int.Int.Int.Int".GetHashCode()] = new InvokeDelegate(delegate(object[] args)
            {
                string indicatorName = "iAlligator";
                string symbol = this.Symbol;
                int period = this.Period;
                int line = (int)args[8];
                int index = (int)args[9];
                int skipParams = 0;
                // The eight values are copied into a new array in script order, so args[0] to
                // args[7] keep their positions.
                double result = this.CalculateIndicator(indicatorName, symbol, period, line, index, skipParams, new object[] { args[0], args[1], args[2], args[3], args[4], args[5], args[6], args[7] });
                return ((object)result);
            });
            // CallIAO, like CallIAC, has only an index argument and an empty parameter array.
            this.delegateTable["platform.iAO.Int".GetHashCode()] = new InvokeDelegate(this.CallIAO);
            // CallIATR passes args[0] as the parameter and args[1] as the index. The three-int
            // form appends args[2] after args[0].
            this.delegateTable["platform.iATR.Int.Int".GetHashCode()] = new InvokeDelegate(this.CallIATR);
            this.delegateTable["platform.iATR.Int.Int.Int".GetHashCode()] = new InvokeDelegate(this.CallIATRWithPrice);
            // CallIBands uses args[2] and args[3] as line and index, with args[0] and args[1] as
            // parameters. The full form appends args[4] and args[5].
            this.delegateTable["platform.iBands.Int.Double.Int.Int".GetHashCode()] = new InvokeDelegate(this.CallIBands);
            this.delegateTable["platform.iBands.Int.Double.Int.Int.Int.Double".GetHashCode()] = new InvokeDelegate(this.CallIBandsFull);
            // CallIBandsEx takes line and index from args[4] and args[5], after four parameters.
            // The eight-argument form appends args[6] and args[7].
            this.delegateTable["platform.iBandsEx.Int.Double.Int.Int.Int.Int".GetHashCode()] = new InvokeDelegate(this.CallIBandsEx);
            this.delegateTable["platform.iBandsEx.Int.Double.Int.Int.Int.Int.Int.Double".GetHashCode()] = new InvokeDelegate(this.CallIBandsExFull);
            // Bears Power and Bulls Power pass args[0] and args[1] as parameters and args[2] as
            // the index, with the line fixed at 0.
            this.delegateTable["platform.iBearsPower.Int.Int.Int".GetHashCode()] = new InvokeDelegate(this.CallIBearsPower);
            this.delegateTable["platform.iBullsPower.Int.Int.Int".GetHashCode()] = new InvokeDelegate(this.CallIBullsPower);
            // CallIBWMFI has no parameters, and args[0] fills the index slot.
            this.delegateTable["platform.iBWMFI.Int".GetHashCode()] = new InvokeDelegate(this.CallIBWMFI);
            // CallICCI sends args[0] as the parameter and args[1] as the index. The three-int form
            // adds args[2] after args[0].
            this.delegateTable["platform.iCCI.Int.Int".GetHashCode()] = new InvokeDelegate(this.CallICCI);
            this.delegateTable["platform.iCCI.Int.Int.Int".GetHashCode()] = new InvokeDelegate(this.CallICCIWithPrice);
            // CallICCIEx sends args[0] and args[1] as parameters and args[2] as the index. The
            // four-int form appends args[3].
            this.delegateTable["platform.iCCIEx.Int.Int.Int".GetHashCode()] = new InvokeDelegate(this.CallICCIEx);
            this.delegateTable["platform.iCCIEx.Int.Int.Int.Int".GetHashCode()] = new InvokeDelegate(this.CallICCIExWithPrice);
            // CallIDeMarker has one parameter, args[0], and uses args[1] as the index.
            this.delegateTable["platform.iDeMarker.Int.Int".GetHashCode()] = new InvokeDelegate(this.CallIDeMarker);
            // CallIEnvelopes takes four parameters, a mixed list of ints and a double, then
            // args[4] as the line and args[5] as the index.
            this.delegateTable["platform.iEnvelopes.Int.Int.Double.Int.Int.Int".GetHashCode()] = new InvokeDelegate(this.CallIEnvelopes);
            this.delegateTable["platform.iForce.Int.Int.Int.Int".GetHashCode()] = new InvokeDelegate(this.CallIForce);
            // CallIFractals uses args[0] as the line and args[1] as the index, and sends no
            // parameters.
            this.delegateTable["platform.iFractals.Int.Int".GetHashCode()] = new InvokeDelegate(this.CallIFractals);
            // CallIGator splits its ten ints the same way as iAlligator: eight parameters, then
            // line args[8] and index args[9].
            this.delegateTable["platform.iGator.Int.Int.Int.Int.Int.Int.Int.Int.Int.Int".GetHashCode()] = new InvokeDelegate(this.CallIGator);
            // CallIIchimoku passes three parameters, then args[3] as the line and args[4] as the
            // index.
            this.delegateTable["platform.iIchimoku.Int.Int.Int.Int.Int".GetHashCode()] = new InvokeDelegate(this.CallIIchimoku);
            // CallIMA passes args[0] and args[1] as parameters and args[2] as the index. CallIMAEx
            // passes four parameters and args[4] as the index.
            this.delegateTable["platform.iMA.Int.Int.Int".GetHashCode()] = new InvokeDelegate(this.CallIMA);
            this.delegateTable["platform.iMAEx.Int.Int.Int.Int.Int".GetHashCode()] = new InvokeDelegate(this.CallIMAEx);
            // CallIMACD passes three parameters, then args[3] as the line and args[4] as the
            // index.
            this.delegateTable["platform.iMACD.Int.Int.Int.Int.Int".GetHashCode()] = new InvokeDelegate(this.CallIMACD);
            // Same split as iAlligator, for six ints. args[0] to args[3] are the parameters,
            // args[4] and args[5] fill the line and index slots, and skipParams is 0. The symbol and
            // period are this instance's own.
            this.delegateTable["platform.iMACDEx.Int.Int.Int.Int.Int.Int".GetHashCode()] = new InvokeDelegate(delegate(object[] args)
            {
                string indicatorName = "iMACDEx";
                string symbol = this.Symbol;
                int period = this.Period;
                int line = (int)args[4];
                int index = (int)args[5];
                int skipParams = 0;
                double result = this.CalculateIndicator(indicatorName, symbol, period, line, index, skipParams, new object[] { args[0], args[1], args[2], args[3] });
                // The double result is boxed so that it fits the object return type of
                // InvokeDelegate.
                return ((object)result);
            });
            // CallIMFI sends args[0] as the only parameter and args[1] as the index.
            this.delegateTable["platform.iMFI.Int.Int".GetHashCode()] = new InvokeDelegate(this.CallIMFI);
            // The entries from iMom to iWPR use handlers outside the Call family. Overloads such
            // as iRSI with two or three ints are kept apart only by their type lists.
            this.delegateTable["platform.iMom.Int.Int".GetHashCode()] = new InvokeDelegate(this.__iMomRaw);
            this.delegateTable["platform.iMomEx.Int.Int.Int".GetHashCode()] = new InvokeDelegate(this.__iMomExRaw);
            this.delegateTable["platform.iOBV.Int.Int".GetHashCode()] = new InvokeDelegate(this.__iOBV);
            this.delegateTable["platform.iOsMA.Int.Int.Int.Int.Int".GetHashCode()] = new InvokeDelegate(this.__iOsMA);
            this.delegateTable["platform.iRSI.Int.Int".GetHashCode()] = new InvokeDelegate(this.__iRSI);
            this.delegateTable["platform.iRSI.Int.Int.Int".GetHashCode()] = new InvokeDelegate(this.__iRSIExt);
            this.delegateTable["platform.iRSIEx.Int.Int.Int.Int.Int".GetHashCode()] = new InvokeDelegate(this.__iRSIEx);
            this.delegateTable["platform.iRSIEx.Int.Int.Int.Int.Int.Int.Int".GetHashCode()] = new InvokeDelegate(this.__iRSIExExt);
            this.delegateTable["platform.iRVI.Int.Int.Int".GetHashCode()] = new InvokeDelegate(this.__iRVI);
            this.delegateTable["platform.iRVI.Int.Int.Int.Int".GetHashCode()] = new InvokeDelegate(this.__iRVIExt);
            // iSAR takes two doubles before its int, and the four-argument form adds a trailing
            // double.
            this.delegateTable["platform.iSAR.Double.Double.Int".GetHashCode()] = new InvokeDelegate(this.__iSAR);
            this.delegateTable["platform.iSAR.Double.Double.Int.Double".GetHashCode()] = new InvokeDelegate(this.__iSARExt);
            this.delegateTable["platform.iSTO.Int.Int.Int.Int.Int.Int".GetHashCode()] = new InvokeDelegate(this.__iSTO);
            this.delegateTable["platform.iWPR.Int.Int".GetHashCode()] = new InvokeDelegate(this.__iWPR);

            // Chart Indicator Object (Indicator)
            this.delegateTable["platform._mql2_iAC.Double".GetHashCode()] = new InvokeDelegate(this.__iAC);
            // The MQL4 forms begin with a String, followed by Int arguments, while the matching
            // _mql2_ forms take only Doubles. Each pair goes to two different handlers.
            this.delegateTable["platform._mql4_iAC.String.Int.Int".GetHashCode()] = new InvokeDelegate(this.__iACBySymbol);
            this.delegateTable["platform._mql2_iAD.Double".GetHashCode()] = new InvokeDelegate(this.__iAD);
            this.delegateTable["platform._mql4_iAD.String.Int.Int".GetHashCode()] = new InvokeDelegate(this.__iADBySymbol);
            this.delegateTable["platform._mql2_iADX.Double.Double.Double".GetHashCode()] = new InvokeDelegate(this.__iADX);
            this.delegateTable["platform._mql2_iADXEx.Double.Double.Double.Double".GetHashCode()] = new InvokeDelegate(this.__iADXEx);
            // The MQL4 iADX key has six arguments and goes to InvokeMql4IADX.
            this.delegateTable["platform._mql4_iADX.String.Int.Int.Int.Int.Int".GetHashCode()] = new InvokeDelegate(this.InvokeMql4IADX);
            this.delegateTable["platform._mql2_iAlligator.Double.Double.Double.Double.Double.Double.Double.Double.Double.Double".GetHashCode()] = new InvokeDelegate(this.__iAlligator);
            this.delegateTable["platform._mql4_iAlligator.String.Int.Int.Int.Int.Int.Int.Int.Int.Int.Int.Int".GetHashCode()] = new InvokeDelegate(this.__iAlligatorBySymbol);
            this.delegateTable["platform._mql2_iAO.Double".GetHashCode()] = new InvokeDelegate(this.__iAO);
            this.delegateTable["platform._mql4_iAO.String.Int.Int".GetHashCode()] = new InvokeDelegate(this.__iAOBySymbol);
            this.delegateTable["platform._mql2_iATR.Double.Double".GetHashCode()] = new InvokeDelegate(this.__iATR);
            this.delegateTable["platform._mql4_iATR.String.Int.Int.Int".GetHashCode()] = new InvokeDelegate(this.__iATRBySymbol);
            this.delegateTable["platform._mql2_iBands.Double.Double.Double.Double".GetHashCode()] = new InvokeDelegate(this.__iBands);
            this.delegateTable["platform._mql2_iBandsEx.Double.Double.Double.Double.Double.Double".GetHashCode()] = new InvokeDelegate(this.__iBandsEx);
            // _mql4_iBands goes to the BandsEx-by-symbol handler, not to a handler named after
            // iBands.
            this.delegateTable["platform._mql4_iBands.String.Int.Int.Int.Int.Int.Int.Int".GetHashCode()] = new InvokeDelegate(this.__iBandsExBySymbol);
            this.delegateTable["platform._mql2_iBearsPower.Double.Double.Double".GetHashCode()] = new InvokeDelegate(this.__iBearsPower);
            this.delegateTable["platform._mql4_iBearsPower.String.Int.Int.Int.Int".GetHashCode()] = new InvokeDelegate(this.__iBearsPowerBySymbol);
            this.delegateTable["platform._mql2_iBullsPower.Double.Double.Double".GetHashCode()] = new InvokeDelegate(this.__iBullsPower);
            this.delegateTable["platform._mql4_iBullsPower.String.Int.Int.Int.Int".GetHashCode()] = new InvokeDelegate(this.__iBullsPowerBySymbol);
            this.delegateTable["platform._mql2_iBWMFI.Double".GetHashCode()] = new InvokeDelegate(this.__iBWMFI);
            this.delegateTable["platform._mql4_iBWMFI.String.Int.Int".GetHashCode()] = new InvokeDelegate(this.__iBWMFIBySymbol);
            this.delegateTable["platform._mql2_iCCI.Double.Double".GetHashCode()] = new InvokeDelegate(this.__iCCI);
            // MQL4 form routed to the "iCCIEx" calculation. An empty symbol string means this
            // instance's symbol, and a timeframe of 0 means this instance's period. Any other
            // timeframe is passed on reduced by one, so 5 becomes 4. args[2] and args[3] are the
            // parameters and args[4] fills the index slot, while line and skipParams are 0. args[0] must
            // be a string; comparing a null string to "" gives false, so null is passed on as the
            // symbol.
            this.delegateTable["platform._mql4_iCCI.String.Int.Int.Int.Int".GetHashCode()] = new InvokeDelegate(delegate(object[] args)
            {
                string indicatorName = "iCCIEx";
                string symbol = (string)args[0] == "" ? this.Symbol : (string)args[0];
                int period = (((int)args[1]) == 0) ? this.Period : (int)args[1] - 1;
                int line = 0;
                int index = (int)args[4];
                int skipParams = 0;
                // Both parameters are unboxed as int and boxed again, so a boxed value of another
                // type throws here before CalculateIndicator is reached.
                double result = this.CalculateIndicator(indicatorName, symbol, period, line, index, skipParams, new object[] { (object)((int)args[2]), (object)((int)args[3]) });
                return ((object)result);
            });
            // The MQL2 iCCIEx form takes three Doubles and goes to a named handler rather than an
            // inline lambda.
            this.delegateTable["platform._mql2_iCCIEx.Double.Double.Double".GetHashCode()] = new InvokeDelegate(this.__iCCIEx);
            this.delegateTable["platform._mql2_iDeMarker.Double.Double".GetHashCode()] = new InvokeDelegate(this.__iDeMarker);
            this.delegateTable["platform._mql4_iDeMarker.String.Int.Int.Int".GetHashCode()] = new InvokeDelegate(this.__iDeMarkerBySymbol);
            this.delegateTable["platform._mql2_iEnvelopes.Double.Double.Double.Double.Double.Double".GetHashCode()] = new InvokeDelegate(this.__iEnvelopes);
            this.delegateTable["platform._mql2_iForce.Double.Double.Double.Double".GetHashCode()] = new InvokeDelegate(this.__iForce);
            this.delegateTable["platform._mql4_iForce.String.Int.Int.Int.Int.Int".GetHashCode()] = new InvokeDelegate(this.__iForceBySymbol);
            this.delegateTable["platform._mql2_iFractals.Double.Double".GetHashCode()] = new InvokeDelegate(this.__iFractals);
            this.delegateTable["platform._mql4_iFractals.String.Int.Int.Int".GetHashCode()] = new InvokeDelegate(this.__iFractalsBySymbol);
            this.delegateTable["platform._mql2_iGator.Double.Double.Double.Double.Double.Double.Double.Double.Double.Double".GetHashCode()] = new InvokeDelegate(this.__iGator);
            this.delegateTable["platform._mql4_iGator.String.Int.Int.Int.Int.Int.Int.Int.Int.Int.Int.Int".GetHashCode()] = new InvokeDelegate(this.__iGatorBySymbol);
            this.delegateTable["platform._mql2_iIchimoku.Double.Double.Double.Double.Double".GetHashCode()] = new InvokeDelegate(this.__iIchimoku);
            this.delegateTable["platform._mql4_iIchimoku.String.Int.Int.Int.Int.Int.Int".GetHashCode()] = new InvokeDelegate(this.__iIchimokuBySymbol);
            this.delegateTable["platform._mql2_iMA.Double.Double.Double".GetHashCode()] = new InvokeDelegate(this.__iMA);
            // _mql4_iMA resolves to the MAEx-by-symbol handler, and _mql4_iMACD resolves to the
            // MACDEx-by-symbol handler, so these MQL4 names reach the extended calculations.
            this.delegateTable["platform._mql4_iMA.String.Int.Int.Int.Int.Int.Int".GetHashCode()] = new InvokeDelegate(this.__iMAExBySymbol);
            this.delegateTable["platform._mql2_iMAEx.Double.Double.Double.Double.Double".GetHashCode()] = new InvokeDelegate(this.__iMAEx);
            this.delegateTable["platform._mql2_iMACD.Double.Double.Double.Double.Double".GetHashCode()] = new InvokeDelegate(this.__iMACD);
            this.delegateTable["platform._mql4_iMACD.String.Int.Int.Int.Int.Int.Int.Int".GetHashCode()] = new InvokeDelegate(this.__iMACDExBySymbol);
            this.delegateTable["platform._mql2_iMACDEx.Double.Double.Double.Double.Double.Double".GetHashCode()] = new InvokeDelegate(this.__iMACDEx);
            this.delegateTable["platform._mql2_iMFI.Double.Double".GetHashCode()] = new InvokeDelegate(this.__iMFI);
            this.delegateTable["platform._mql4_iMFI.String.Int.Int.Int".GetHashCode()] = new InvokeDelegate(this.__iMFIBySymbol);
            this.delegateTable["platform._mql2_iMom.Double.Double".GetHashCode()] = new InvokeDelegate(this.__iMom);
            this.delegateTable["platform._mql2_iMomEx.Double.Double.Double".GetHashCode()] = new InvokeDelegate(this.__iMomEx);
            // _mql4_iMomentum uses the long name, while the native and MQL2 entries use iMom.
            this.delegateTable["platform._mql4_iMomentum.String.Int.Int.Int.Int".GetHashCode()] = new InvokeDelegate(this.InvokeMql4IMomentum);
            // MQL2 scripts pass every number as a double. Each value is unboxed as double first
            // and then cast to int, which truncates toward zero: 14.0 becomes 14 and 2.9 becomes
            // 2. Unboxing a boxed int directly as double would throw, so the callers of this
            // signature must box doubles. args[1] fills the index slot and args[0] is the single
            // parameter.
            this.delegateTable["platform._mql2_iOBV.Double.Double".GetHashCode()] = new InvokeDelegate(delegate(object[] args)
            {
                string indicatorName = "iOBV";
                string symbol = this.Symbol;
                int period = this.Period;
                int line = 0;
                // A shift of 3.0 gives index 3, and the cast to int drops any fraction.
                int index = (int)((double)args[1]);
                int skipParams = 0;
                // The parameter reaches CalculateIndicator as an int, not as the double the script
                // supplied.
                double result = this.CalculateIndicator(indicatorName, symbol, period, line, index, skipParams, new object[] { (object)(int)((double)args[0]) });
                return ((object)result);
            });
            // The remaining MQL2 and MQL4 indicator forms go to InvokeMql2 and InvokeMql4 methods.
            this.delegateTable["platform._mql4_iOBV.String.Int.Int.Int".GetHashCode()] = new InvokeDelegate(this.InvokeMql4IOBV);
            this.delegateTable["platform._mql2_iOsMA.Double.Double.Double.Double.Double".GetHashCode()] = new InvokeDelegate(this.InvokeMql2IOsMA);
            this.delegateTable["platform._mql4_iOsMA.String.Int.Int.Int.Int.Int.Int.Int".GetHashCode()] = new InvokeDelegate(this.InvokeMql4IOsMA);
            this.delegateTable["platform._mql2_iRSI.Double.Double".GetHashCode()] = new InvokeDelegate(this.InvokeMql2IRSI);
            this.delegateTable["platform._mql2_iRSIEx.Double.Double.Double.Double.Double".GetHashCode()] = new InvokeDelegate(this.InvokeMql2IRSIEx);
            this.delegateTable["platform._mql2_iRVI.Double.Double.Double".GetHashCode()] = new InvokeDelegate(this.InvokeMql2IRVI);
            this.delegateTable["platform._mql4_iRVI.String.Int.Int.Int.Int".GetHashCode()] = new InvokeDelegate(this.InvokeMql4IRVI);
            this.delegateTable["platform._mql2_iSAR.Double.Double.Double".GetHashCode()] = new InvokeDelegate(this.InvokeMql2ISAR);
            this.delegateTable["platform._mql4_iSAR.String.Int.Int.Int.Int".GetHashCode()] = new InvokeDelegate(this.InvokeMql4ISAR);
            this.delegateTable["platform._mql2_iSTO.Double.Double.Double.Double.Double.Double".GetHashCode()] = new InvokeDelegate(this.InvokeMql2ISTO);
            // _mql4_iStochastic takes a string and eight ints, while the MQL2 iSTO form takes six
            // doubles.
            this.delegateTable["platform._mql4_iStochastic.String.Int.Int.Int.Int.Int.Int.Int.Int".GetHashCode()] = new InvokeDelegate(this.InvokeMql4IStochastic);
            this.delegateTable["platform._mql2_iWPR.Double.Double".GetHashCode()] = new InvokeDelegate(this.InvokeMql2IWPR);
            this.delegateTable["platform._mql4_iWPR.String.Int.Int.Int.Int".GetHashCode()] = new InvokeDelegate(this.InvokeMql4IWPR);

            // Custom Indicator
            this.delegateTable["platform._mql4_iCustom.String.String.Int.Int.Int.OPEN_PARAMS".GetHashCode()] = new InvokeDelegate(this.InvokeMql4ICustom);
            // The native iCustom and _mql4_iCustom keys share the same type list and are told
            // apart only by the prefix.
            this.delegateTable["platform.iCustom.String.String.Int.Int.Int.OPEN_PARAMS".GetHashCode()] = new InvokeDelegate(this.InvokeICustom);
            // iCustomOnArray begins with ref1.Double, the same by-reference marker used in the
            // SetIndexBuffer key.
            this.delegateTable["platform.iCustomOnArray.ref1.Double.String.String.Int.Int.Int.OPEN_PARAMS".GetHashCode()] = new InvokeDelegate(this.InvokeICustomOnArray);

            // Order delegate

            // MQL 4
            this.delegateTable["platform.OpenOrderLimit.String.Int.String.String.Double.Double.Int.Int.Double.Double".GetHashCode()] = new InvokeDelegate(this.InvokeOpenOrderLimit);
            // Order-entry overloads with a trailing DateTime go to the Expiring handlers. The rest
            // of their type list matches the shorter form.
            this.delegateTable["platform.OpenOrderLimit.String.Int.String.String.Double.Double.Int.Int.Double.Double.DateTime".GetHashCode()] = new InvokeDelegate(this.InvokeOpenOrderLimitExpiring);
            this.delegateTable["platform.OpenOrderMarket.String.Int.String.String.Double.Int.Int.Double".GetHashCode()] = new InvokeDelegate(this.InvokeOpenOrderMarket);
            this.delegateTable["platform.OpenOrderMarket.String.Int.String.String.Double.Int.Int.Double.DateTime".GetHashCode()] = new InvokeDelegate(this.InvokeOpenOrderMarketExpiring);
            this.delegateTable["platform.OpenOrderStopLimit.String.Int.String.String.Double.Int.Double.Double.DateTime".GetHashCode()] = new InvokeDelegate(this.InvokeOpenOrderStopLimitExpiring);
            this.delegateTable["platform.OpenOrderStopLimit.String.Int.String.String.Double.Int.Double.Double".GetHashCode()] = new InvokeDelegate(this.InvokeOpenOrderStopLimit);
            // There are three OpenOrderStopLimit overloads: eight arguments, nine ending in
            // DateTime, and nine ending in Double. The last type alone separates the two
            // nine-argument forms.
            this.delegateTable["platform.OpenOrderStopLimit.String.Int.String.String.Double.Int.Double.Double.Double".GetHashCode()] = new InvokeDelegate(this.InvokeOpenOrderStopLimitEx);
            // The TTO variants are separate names rather than overloads, so they get their own
            // keys.
            this.delegateTable["platform.OpenOrderStopLimitTTO.String.Int.String.String.Double.Int.Double.Double".GetHashCode()] = new InvokeDelegate(this.InvokeOpenOrderStopLimitTTO);
            this.delegateTable["platform.OpenOrderStopMarket.String.Int.String.String.Double.Int.Double".GetHashCode()] = new InvokeDelegate(this.InvokeOpenOrderStopMarket);
            this.delegateTable["platform.OpenOrderStopMarket.String.Int.String.String.Double.Int.Double.DateTime".GetHashCode()] = new InvokeDelegate(this.InvokeOpenOrderStopMarketExpiring);
            this.delegateTable["platform.OpenOrderStopTTO.String.Int.String.String.Double.Int.Double".GetHashCode()] = new InvokeDelegate(this.InvokeOpenOrderStopTTO);
            this.delegateTable["platform.OpenOrderStopTrailed.String.Int.String.String.Double.Int.Double.Double".GetHashCode()] = new InvokeDelegate(this.InvokeOpenOrderStopTrailed);
            // OpenOrderReserve and OpenOrderReserveTTO differ in name and in their trailing types.
            this.delegateTable["platform.OpenOrderReserveTTO.String.Int.String.String.Double.Int.Double.Int".GetHashCode()] = new InvokeDelegate(this.InvokeOpenOrderReserveTTO);
            this.delegateTable["platform.OpenOrderReserve.String.Int.String.String.Double.Int.Double.Double.Int".GetHashCode()] = new InvokeDelegate(this.InvokeOpenOrderReserve);
            this.delegateTable["platform.OpenOrderDiscret.String.Int.String.String.Double.Int.Double.Double".GetHashCode()] = new InvokeDelegate(this.InvokeOpenOrderDiscret);
            this.delegateTable["platform.OpenOrderDiscret.String.Int.String.String.Double.Int.Double.Double.Int".GetHashCode()] = new InvokeDelegate(this.InvokeOpenOrderDiscretEx);
            this.delegateTable["platform.OpenOrderTrailStop.String.Int.String.String.Double.Int.Double".GetHashCode()] = new InvokeDelegate(this.InvokeOpenOrderTrailStop);
            this.delegateTable["platform.OpenOrderTrailStop.String.Int.String.String.Double.Int.Double.DateTime".GetHashCode()] = new InvokeDelegate(this.InvokeOpenOrderTrailStopExpiring);
            this.delegateTable["platform.OpenOrderPegged.String.Int.String.String.Double.Int".GetHashCode()] = new InvokeDelegate(this.InvokeOpenOrderPegged);
            this.delegateTable["platform.OpenOrderPegged.String.Int.String.String.Double.Int.Int".GetHashCode()] = new InvokeDelegate(this.InvokeOpenOrderPeggedEx);
            // OpenOrderVWAP with two trailing DateTimes goes to InvokeOpenOrderVWAPWithTimes.
            this.delegateTable["platform.OpenOrderVWAP.String.Int.String.String.Double.Int.Boolean".GetHashCode()] = new InvokeDelegate(this.InvokeOpenOrderVWAP);
            this.delegateTable["platform.OpenOrderVWAP.String.Int.String.String.Double.Int.Boolean.DateTime.DateTime".GetHashCode()] = new InvokeDelegate(this.InvokeOpenOrderVWAPWithTimes);
            this.delegateTable["platform.OpenOrderStraddle.String.Int.String.String.Double.Int".GetHashCode()] = new InvokeDelegate(this.InvokeOpenOrderStraddle);
            // Raises the BeforeOpenOrder script event before the order goes to the executor, so
            // handlers of that event always run ahead of placement. The account is looked up by id
            // on every call rather than cached, so a change to the account value takes effect on
            // the next order. The returned value is the int the executor gives back.
            this.delegateTable["platform.OpenOrderStrangle.String.Int.String.String.Double.Int".GetHashCode()] = new InvokeDelegate(delegate(object[] args)
            {
                // The as cast gives null when this instance is not a Strategy, and the next line
                // then throws NullReferenceException, so this entry requires a Strategy.
                Strategy stra = (object)this as Strategy;
                // The event fires before the account lookup, so its handlers have already run even
                // if the lookup or the order call that follows throws.
                stra.raiseException(enumExportScriptName.BeforeOpenOrder, new string[0]);
                com.bravoro.zendetro.cache.Account acc = stra.AccountValue.DataCache.GetAccountById(stra.Account);
                // args[0], args[2] and args[3] are unboxed as strings, args[1] and args[5] as ints
                // and args[4] as a double, matching the type list in the key.
                bool b = acc.DataCache.OrderExecutor.OpenOrderStrangle(stra, (string)args[0], (int)args[1], (string)args[2], (string)args[3], (double)args[4], (int)args[5]);
                // The executor's bool result is boxed and returned.
                return (object)b;
            });
            // Cancelling by id, by symbol and by account are three names, each taking one string.
            this.delegateTable["platform.CancelOrder.String".GetHashCode()] = new InvokeDelegate(this.InvokeCancelOrder);
            this.delegateTable["platform.CancelOrderBySymbol.String".GetHashCode()] = new InvokeDelegate(this.InvokeCancelOrderBySymbol);
            this.delegateTable["platform.CancelOrderByAccount.String".GetHashCode()] = new InvokeDelegate(this.InvokeCancelOrderByAccount);
            // ChangeOrder takes a string, four ints and two doubles, in that order.
            this.delegateTable["platform.ChangeOrder.String.Int.Int.Int.Int.Double.Double".GetHashCode()] = new InvokeDelegate(this.InvokeChangeOrder);
            // ClosePosition with an extra Int goes to InvokeClosePositionWithQuantity, while the
            // two-string form takes no Int.
            this.delegateTable["platform.ClosePosition.String.String".GetHashCode()] = new InvokeDelegate(this.InvokeClosePosition);
            this.delegateTable["platform.ClosePosition.String.String.Int".GetHashCode()] = new InvokeDelegate(this.InvokeClosePositionWithQuantity);

            // MQL 2
            this.delegateTable["platform._mql2_CloseOrder.Double.Double.Double.Double.Double".GetHashCode()] = new InvokeDelegate(this.InvokeMql2CloseOrder);
            // The MQL2 order calls list only Double arguments in their keys.
            this.delegateTable["platform._mql2_DeleteOrder.Double".GetHashCode()] = new InvokeDelegate(this.InvokeMql2DeleteOrder);
            this.delegateTable["platform._mql2_ModifyOrder.Double.Double.Double.Double.Double".GetHashCode()] = new InvokeDelegate(this.InvokeMql2ModifyOrder);
            this.delegateTable["platform._mql2_SetOrder.Double.Double.Double.Double.Double.Double.Double".GetHashCode()] = new InvokeDelegate(this.InvokeMql2SetOrder);

            // MQL 2/4
            this.delegateTable["platform.GetInstrumentPoint.String".GetHashCode()] = new InvokeDelegate(this.MinDeltaBinding);
            // _mql2_MarketInfo takes a string and a double, while the _mql4_MarketInfo key further
            // down takes a string and an int.
            this.delegateTable["platform._mql2_MarketInfo.String.Double".GetHashCode()] = new InvokeDelegate(this.QuoteValueBinding);
            this.delegateTable["platform._mql2_OrdStr.Double.Double".GetHashCode()] = new InvokeDelegate(this.InvokeMql2OrdStr);
            this.delegateTable["platform._mql2_OrderValueStr.Double.Double".GetHashCode()] = new InvokeDelegate(this.InvokeMql2OrderValueStr);
            this.delegateTable["platform._mql2_Ord.Double.Double".GetHashCode()] = new InvokeDelegate(this.InvokeMql2Ord);
            this.delegateTable["platform._mql2_OrderValue.Double.Double".GetHashCode()] = new InvokeDelegate(this.InvokeMql2OrderValue);
            // MQL 4
            this.delegateTable["platform.OrderClose.Int.Double.Double.Int.Color".GetHashCode()] = new InvokeDelegate(this.OrderCloseBinding);
            // Each MQL4 order call is registered twice with the same type list: the plain name
            // goes to a Binding handler and the _mql4_ name to a Value handler.
            this.delegateTable["platform._mql4_OrderClose.Int.Double.Double.Int.Color".GetHashCode()] = new InvokeDelegate(this.OrderCloseValue);
            this.delegateTable["platform.OrderCloseBy.Int.Int.Color".GetHashCode()] = new InvokeDelegate(this.OrderCloseByBinding);
            this.delegateTable["platform._mql4_OrderCloseBy.Int.Int.Color".GetHashCode()] = new InvokeDelegate(this.OrderCloseByValue);
            this.delegateTable["platform.OrderDelete.Int.Color".GetHashCode()] = new InvokeDelegate(this.OrderDeleteBinding);
            this.delegateTable["platform._mql4_OrderDelete.Int.Color".GetHashCode()] = new InvokeDelegate(this.OrderDeleteValue);
            this.delegateTable["platform.OrderModify.Int.Double.Double.Double.DateTime.Color".GetHashCode()] = new InvokeDelegate(this.OrderModifyBinding);
            this.delegateTable["platform._mql4_OrderModify.Int.Double.Double.Double.DateTime.Color".GetHashCode()] = new InvokeDelegate(this.OrderModifyValue);
            // The eleven-argument OrderSend ends with Color and goes to OrderSendBinding. The
            // thirteen-argument overload below ends with three Strings and is handled inline.
            this.delegateTable["platform.OrderSend.String.Int.Double.Double.Int.Double.Double.String.Int.DateTime.Color".GetHashCode()] = new InvokeDelegate(this.OrderSendBinding);
            // Unlike the strangle entry above, this overload checks Busy first. While the strategy
            // is busy it returns -1 at once, without resetting the busy state, raising
            // BeforeOpenOrder or contacting the executor, so callers must treat -1 as "not sent".
            // When not busy, the busy state is reset before the event is raised, and the order is
            // sent afterwards. The expiration in args[9] is converted to the platform time value
            // and cast to long. The three trailing strings are forwarded unchanged, and
            // stra.OrderStreamCallback is handed over for later order updates.
            this.delegateTable["platform.OrderSend.String.Int.Double.Double.Int.Double.Double.String.Int.DateTime.String.String.String".GetHashCode()] = new InvokeDelegate(delegate(object[] args)
            {
                Strategy stra = (object)this as Strategy;
                // When Busy is set, none of the steps inside this branch run.
                if (!stra.Busy)
                {
                    // ResetBusy is called before BeforeOpenOrder is raised, so the reset comes
                    // ahead of the event handlers.
                    stra.ResetBusy();
                    stra.raiseException(enumExportScriptName.BeforeOpenOrder, new string[0]);
                    // The account is read on each call from stra.Account, as in the strangle
                    // entry.
                    com.bravoro.zendetro.cache.Account acc = stra.AccountValue.DataCache.GetAccountById(stra.Account);
                    // args[2], args[3], args[5] and args[6] are unboxed as double, and args[4] and
                    // args[8] as int. A boxed value of another type throws InvalidCastException.
                    int b = acc.DataCache.OrderExecutor.OpenMQL4Order(stra, (string)args[0], (int)args[1], (double)args[2], (double)args[3],
                        (int)args[4], (double)args[5], (double)args[6], (string)args[7], (int)args[8],
                        (long)PTLRuntime.PTLSystem.Convert.DateTimeToTime((DateTime)args[9]), (string)args[10], (string)args[11], (string)args[12], stra.OrderStreamCallback);
                    // The executor's int result is returned boxed.
                    return (object)b;
                }
                else
                {
                    return (object)-1;
                }
            });
            // The MQL4 OrderSend keeps the eleven-argument Color form and goes to OrderSendValue.
            this.delegateTable["platform._mql4_OrderSend.String.Int.Double.Double.Int.Double.Double.String.Int.DateTime.Color".GetHashCode()] = new InvokeDelegate(this.OrderSendValue);
            // OrderSelect and _mql4_OrderSelect go to two different handlers for the same three
            // Int arguments.
            this.delegateTable["platform.OrderSelect.Int.Int.Int".GetHashCode()] = new InvokeDelegate(this.BusyCheckBinding1);
            this.delegateTable["platform._mql4_OrderSelect.Int.Int.Int".GetHashCode()] = new InvokeDelegate(this.BusyCheckBinding2);
            // From OrderClosePrice onward, the order field reads take no arguments and come in
            // pairs of a plain name and an _mql4_ name, each name with its own handler.
            this.delegateTable["platform.OrderClosePrice".GetHashCode()] = new InvokeDelegate(this.ZeroBinding1);
            this.delegateTable["platform._mql4_OrderClosePrice".GetHashCode()] = new InvokeDelegate(this.ZeroBinding2);
            this.delegateTable["platform.OrderCloseTime".GetHashCode()] = new InvokeDelegate(this.NullBinding1);
            this.delegateTable["platform._mql4_OrderCloseTime".GetHashCode()] = new InvokeDelegate(this.NullBinding2);
            this.delegateTable["platform.OrderComment".GetHashCode()] = new InvokeDelegate(this.NullBinding3);
            this.delegateTable["platform._mql4_OrderComment".GetHashCode()] = new InvokeDelegate(this.NullBinding4);
            this.delegateTable["platform.OrderCommission".GetHashCode()] = new InvokeDelegate(this.ZeroBinding3);
            this.delegateTable["platform._mql4_OrderCommission".GetHashCode()] = new InvokeDelegate(this.ZeroBinding4);
            this.delegateTable["platform.OrderExpiration".GetHashCode()] = new InvokeDelegate(this.NullBinding5);
            this.delegateTable["platform._mql4_OrderExpiration".GetHashCode()] = new InvokeDelegate(this.NullBinding6);
            this.delegateTable["platform.OrderLots".GetHashCode()] = new InvokeDelegate(this.ZeroBinding5);
            this.delegateTable["platform._mql4_OrderLots".GetHashCode()] = new InvokeDelegate(this.ZeroBinding6);
            this.delegateTable["platform.OrderMagicNumber".GetHashCode()] = new InvokeDelegate(this.NullBinding7);
            this.delegateTable["platform._mql4_OrderMagicNumber".GetHashCode()] = new InvokeDelegate(this.NullBinding8);
            this.delegateTable["platform.OrderOpenPrice".GetHashCode()] = new InvokeDelegate(this.ZeroBinding7);
            this.delegateTable["platform._mql4_OrderOpenPrice".GetHashCode()] = new InvokeDelegate(this.ZeroBinding8);
            this.delegateTable["platform.OrderOpenTime".GetHashCode()] = new InvokeDelegate(this.NullBinding9);
            this.delegateTable["platform._mql4_OrderOpenTime".GetHashCode()] = new InvokeDelegate(this.NullBinding10);
            this.delegateTable["platform.OrderProfit".GetHashCode()] = new InvokeDelegate(this.ZeroBinding9);
            this.delegateTable["platform._mql4_OrderProfit".GetHashCode()] = new InvokeDelegate(this.ZeroBinding10);
            // OrdersHistoryTotal and its MQL4 name also map to different handlers.
            this.delegateTable["platform.OrdersHistoryTotal".GetHashCode()] = new InvokeDelegate(this.IntZeroBinding);
            this.delegateTable["platform._mql4_OrdersHistoryTotal".GetHashCode()] = new InvokeDelegate(this.NullChainBinding);
            this.delegateTable["platform.OrderStopLoss".GetHashCode()] = new InvokeDelegate(this.FalseBinding1);
            this.delegateTable["platform._mql4_OrderStopLoss".GetHashCode()] = new InvokeDelegate(this.FalseBinding2);
            this.delegateTable["platform.OrdersTotal".GetHashCode()] = new InvokeDelegate(this.FalseBinding3);
            this.delegateTable["platform._mql4_OrdersTotal".GetHashCode()] = new InvokeDelegate(this.FalseBinding4);
            this.delegateTable["platform.OrderSwap".GetHashCode()] = new InvokeDelegate(this.FalseBinding5);
            this.delegateTable["platform._mql4_OrderSwap".GetHashCode()] = new InvokeDelegate(this.FalseBinding6);
            this.delegateTable["platform.OrderSymbol".GetHashCode()] = new InvokeDelegate(this.FalseBinding7);
            this.delegateTable["platform._mql4_OrderSymbol".GetHashCode()] = new InvokeDelegate(this.FalseBinding8);
            this.delegateTable["platform.OrderTakeProfit".GetHashCode()] = new InvokeDelegate(this.FalseBinding9);
            this.delegateTable["platform._mql4_OrderTakeProfit".GetHashCode()] = new InvokeDelegate(this.FalseBinding10);
            this.delegateTable["platform.OrderTicket".GetHashCode()] = new InvokeDelegate(this.FalseBinding11);
            this.delegateTable["platform._mql4_OrderTicket".GetHashCode()] = new InvokeDelegate(this.FalseBinding12);
            // OrderType is served by FalseBinding13, and the lambda on the next key forwards its
            // args unchanged to the same method.
            this.delegateTable["platform.OrderType".GetHashCode()] = new InvokeDelegate(this.FalseBinding13);
            // The MQL4 name is served by the same InvokeOrderType method as the plain name, so
            // both signatures always return the same result.
            this.delegateTable["platform._mql4_OrderType".GetHashCode()] = new InvokeDelegate(delegate(object[] args) { return FalseBinding13(args); });
            this.delegateTable["platform.OrderPrint".GetHashCode()] = new InvokeDelegate(this.FalseBinding14);
            this.delegateTable["platform._mql4_OrderPrint".GetHashCode()] = new InvokeDelegate(this.FalseBinding15);

            // OpenEasyOrder and CloseEasyOrder differ by a leading string argument in the close
            // form.
            this.delegateTable["platform.OpenEasyOrder.Boolean.Int.String.Double.Boolean.Double".GetHashCode()] = new InvokeDelegate(this.OpenEasyOrderBinding);
            this.delegateTable["platform.CloseEasyOrder.String.Boolean.Int.String.Double.Boolean.Double".GetHashCode()] = new InvokeDelegate(this.CloseEasyOrderBinding);

            // common functions
            this.delegateTable["platform.GetPrevHighest.DateTime.Int".GetHashCode()] = new InvokeDelegate(this.HighPriceAtTimeBinding);
            // GetPrevHighest and GetPrevLowest take a DateTime and an Int and go to two separate
            // handlers.
            this.delegateTable["platform.GetPrevLowest.DateTime.Int".GetHashCode()] = new InvokeDelegate(this.LowPriceAtTimeBinding);
            this.delegateTable["platform.MarketPosition.Int".GetHashCode()] = new InvokeDelegate(this.BuySellSignalBinding);
            // Object functions
            this.delegateTable["platform._mql4_ObjectCreate.String.Int.Int.DateTime.Double.DateTime.Double.DateTime.Double".GetHashCode()] = new InvokeDelegate(this.ObjectCreateBinding);
            // The chart-object calls are registered only under _mql4_ names, with no plain-name
            // keys beside them.
            this.delegateTable["platform._mql4_ObjectDelete.String".GetHashCode()] = new InvokeDelegate(this.ObjectDeleteBinding);
            this.delegateTable["platform._mql4_ObjectDescription.String".GetHashCode()] = new InvokeDelegate(this.ObjectDescriptionBinding);
            this.delegateTable["platform._mql4_ObjectFind.String".GetHashCode()] = new InvokeDelegate(this.ObjectFindBinding);
            this.delegateTable["platform._mql4_ObjectGet.String.Int".GetHashCode()] = new InvokeDelegate(this.ObjectGetBinding);
            this.delegateTable["platform._mql4_ObjectGetFiboDescription.String.Int".GetHashCode()] = new InvokeDelegate(this.ObjectGetFiboDescriptionBinding);
            this.delegateTable["platform._mql4_ObjectGetShiftByValue.String.Double".GetHashCode()] = new InvokeDelegate(this.ObjectGetShiftByValueBinding);
            this.delegateTable["platform._mql4_ObjectGetValueByShift.String.Int".GetHashCode()] = new InvokeDelegate(this.ObjectGetValueByShiftBinding);
            this.delegateTable["platform._mql4_ObjectMove.String.Int.DateTime.Double".GetHashCode()] = new InvokeDelegate(this.ObjectMoveBinding);
            this.delegateTable["platform._mql4_ObjectName.Int".GetHashCode()] = new InvokeDelegate(this.ObjectNameBinding);
            this.delegateTable["platform._mql4_ObjectsDeleteAll.Int.Int".GetHashCode()] = new InvokeDelegate(this.ObjectsDeleteAllBinding);
            this.delegateTable["platform._mql4_ObjectSet.String.Int.Double".GetHashCode()] = new InvokeDelegate(this.ObjectSetBinding);
            this.delegateTable["platform._mql4_ObjectSetFiboDescription.String.Int.String".GetHashCode()] = new InvokeDelegate(this.ObjectSetFiboDescriptionBinding);
            this.delegateTable["platform._mql4_ObjectSetText.String.String.Int.String.Color".GetHashCode()] = new InvokeDelegate(this.ObjectSetTextBinding);
            // ObjectsRedraw takes no arguments and has a handler of its own.
            this.delegateTable["platform._mql4_ObjectsRedraw".GetHashCode()] = new InvokeDelegate(this.NullBinding12);
            this.delegateTable["platform._mql4_ObjectsTotal.Int".GetHashCode()] = new InvokeDelegate(this.ObjectsTotalBinding);
            // Only the first chart object is consulted. When there are no chart objects, the
            // handler returns null rather than a number, so callers must allow a null result.
            this.delegateTable["platform._mql4_ObjectType.String".GetHashCode()] = new InvokeDelegate(delegate(object[] args) { if (this.SupportedCharts.Count > 0) return (object)this.SupportedCharts[0].ObjectType((string)args[0]); return null; });
            // Custom Indicator Object (Indicator)
            this.delegateTable["platform._mql2_Symbol".GetHashCode()] = new InvokeDelegate(this.SymbolBinding);
            // Symbol and Period each have an MQL2 key and an MQL4 key with different handlers, and
            // _mql4_Period goes to BasePeriodBinding.
            this.delegateTable["platform._mql4_Symbol".GetHashCode()] = new InvokeDelegate(this.SymbolValue);
            this.delegateTable["platform._mql2_Period".GetHashCode()] = new InvokeDelegate(this.PeriodBinding);
            this.delegateTable["platform._mql4_Period".GetHashCode()] = new InvokeDelegate(this.BasePeriodBinding);
            this.delegateTable["platform._mql2_IsTradeAllowed".GetHashCode()] = new InvokeDelegate(this.TradeAllowedBinding);
            this.delegateTable["platform._mql4_IsTradeAllowed".GetHashCode()] = new InvokeDelegate(this.TradeAllowedValue);
            // The three account reads under _mql4_ names take no arguments.
            this.delegateTable["platform._mql4_AccountBalance".GetHashCode()] = new InvokeDelegate(this.FalseBinding16);
            this.delegateTable["platform._mql4_AccountFreeMargin".GetHashCode()] = new InvokeDelegate(this.FalseBinding17);
            this.delegateTable["platform._mql4_AccountFreeMarginCheck".GetHashCode()] = new InvokeDelegate(this.FalseBinding18);
            // Comment and Print end in OPEN_PARAMS, the same suffix as the iCustom keys.
            this.delegateTable["platform._mql4_Comment.OPEN_PARAMS".GetHashCode()] = new InvokeDelegate(this.InvokeMql4Comment);
            this.delegateTable["platform._mql4_Print.OPEN_PARAMS".GetHashCode()] = new InvokeDelegate(this.InvokeMql4Print);
            this.delegateTable["platform._mql4_GetLastError".GetHashCode()] = new InvokeDelegate(this.NullBinding11);
            // LastTime has no _mql4_ prefix and no arguments.
            this.delegateTable["platform.LastTime".GetHashCode()] = new InvokeDelegate(this.CurrentTimeBinding);
            this.delegateTable["platform._mql4_MarketInfo.String.Int".GetHashCode()] = new InvokeDelegate(this.MarketInfoBinding);

            // The account values come in get/set pairs. Neither key lists an argument type, so the
            // setter's value is not part of its signature. TotalTrades, Point and Digits have only
            // getters.
            this.delegateTable["get_platform.AccNum".GetHashCode()] = new InvokeDelegate(this.InvokeGetAccNum);
            // AccNum and AccountNumber are two names, each with its own getter and setter handler.
            this.delegateTable["set_platform.AccNum".GetHashCode()] = new InvokeDelegate(this.InvokeSetAccNum);
            this.delegateTable["get_platform.AccountNumber".GetHashCode()] = new InvokeDelegate(this.InvokeGetAccountNumber);
            this.delegateTable["set_platform.AccountNumber".GetHashCode()] = new InvokeDelegate(this.InvokeSetAccountNumber);
            this.delegateTable["get_platform.Balance".GetHashCode()] = new InvokeDelegate(this.InvokeGetBalance);
            this.delegateTable["set_platform.Balance".GetHashCode()] = new InvokeDelegate(this.InvokeSetBalance);
            this.delegateTable["get_platform.Credit".GetHashCode()] = new InvokeDelegate(this.InvokeGetCredit);
            this.delegateTable["set_platform.Credit".GetHashCode()] = new InvokeDelegate(this.InvokeSetCredit);
            this.delegateTable["get_platform.Equity".GetHashCode()] = new InvokeDelegate(this.InvokeGetEquity);
            this.delegateTable["set_platform.Equity".GetHashCode()] = new InvokeDelegate(this.InvokeSetEquity);
            this.delegateTable["get_platform.FreeMargin".GetHashCode()] = new InvokeDelegate(this.InvokeGetFreeMargin);
            this.delegateTable["set_platform.FreeMargin".GetHashCode()] = new InvokeDelegate(this.InvokeSetFreeMargin);
            this.delegateTable["get_platform.Margin".GetHashCode()] = new InvokeDelegate(this.InvokeGetMargin);
            this.delegateTable["set_platform.Margin".GetHashCode()] = new InvokeDelegate(this.InvokeSetMargin);
            this.delegateTable["get_platform.TotalProfit".GetHashCode()] = new InvokeDelegate(this.InvokeGetTotalProfit);
            this.delegateTable["set_platform.TotalProfit".GetHashCode()] = new InvokeDelegate(this.InvokeSetTotalProfit);
            // TotalTrades has no set_ entry, so a script write to it finds no key here.
            this.delegateTable["get_platform.TotalTrades".GetHashCode()] = new InvokeDelegate(this.InvokeGetTotalTrades);
            this.delegateTable["get_platform.Point".GetHashCode()] = new InvokeDelegate(this.PointBinding);
            this.delegateTable["get_platform.Digits".GetHashCode()] = new InvokeDelegate(this.DigitsBinding);
        }
    }
}
