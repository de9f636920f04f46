/*
 * Answers price queries by turning a call's argument list into an index into Parent's bar data and
 * returning what Parent looks up there. Ask, Bid and LastPrice variants pass the quote side as a
 * FieldType, while the Current variants leave the side to Parent's index-only overloads. Every
 * function takes an object array and returns an object; those that only cause a side effect
 * (mailing, playing a sound, printing) return null. The "At" functions read a bar counted back
 * from the newest, the rest read the newest bar or a whole series.
 */
using System;
using com.bravoro.zendetro.cash;


namespace com.bravoro.zendetro.cash.indicators
{
    public partial class PTLIndicator : PTLRuntime.Processor, IIndicator, PTLRuntime.Shared.Interfaces.IOrder, IDoubleMatrix, com.bravoro.zendetro.util.ICaller
    {
        #region 函数

        #region 函数一


        /// <summary>
        /// The index is Data[0].Length - 1 minus the offset in args[0]: with 100 bars, an offset of
        /// 0 gives 99 (newest) and 3 gives 96. args[0] must box an int exactly, since unboxing a
        /// long or double throws InvalidCastException and a null throws NullReferenceException. No
        /// range check is made here, so an offset below 0 or at least the bar count gives an index
        /// outside the series.
        /// </summary>
        object AskTrueRangeAt(object[] args)
        {
            return Parent.GetTrueRange(Data[0].Length - 1 - (int)args[0], FieldType.Ask);
        }
        object AskRangeAt(object[] args)
        {
            return Parent.GetRange(Data[0].Length - 1 - (int)args[0], FieldType.Ask);
        }
        object AskWeightedAt(object[] args)
        {
            return Parent.GetWeighted(Data[0].Length - 1 - (int)args[0], FieldType.Ask);
        }
        object AskMediumAt(object[] args)
        {
            return Parent.GetMedium(Data[0].Length - 1 - (int)args[0], FieldType.Ask);
        }
        object AskVolumeAt(object[] args)
        {
            return Parent.GetVolume(Data[0].Length - 1 - (int)args[0], FieldType.Ask);
        }

        /// <summary>
        /// Open, high, low and close at an offset go through the one GetPrice accessor with a
        /// PriceType, while weighted, medium, range and volume use their own Parent accessors; the
        /// index arithmetic is the same.
        /// </summary>
        object AskLowAt(object[] args)
        {
            return Parent.GetPrice(Data[0].Length - 1 - (int)args[0], PriceType.Low, FieldType.Ask);
        }
        object AskHighAt(object[] args)
        {
            return Parent.GetPrice(Data[0].Length - 1 - (int)args[0], PriceType.High, FieldType.Ask);
        }
        object AskCloseAt(object[] args)
        {
            return Parent.GetPrice(Data[0].Length - 1 - (int)args[0], PriceType.Close, FieldType.Ask);
        }
        object AskOpenAt(object[] args)
        {
            return Parent.GetPrice(Data[0].Length - 1 - (int)args[0], PriceType.Open, FieldType.Ask);
        }


        /// <summary>
        /// Same offset arithmetic as the Ask group but with FieldType.Bid, so an offset of 1 in
        /// args[0] reads the bid bar just before the newest.
        /// </summary>
        object BidTrueRangeAt(object[] args)
        {
            return Parent.GetTrueRange(Data[0].Length - 1 - (int)args[0], FieldType.Bid);
        }
        object BidRangeAt(object[] args)
        {
            return Parent.GetRange(Data[0].Length - 1 - (int)args[0], FieldType.Bid);
        }
        object BidWeightedAt(object[] args)
        {
            return Parent.GetWeighted(Data[0].Length - 1 - (int)args[0], FieldType.Bid);
        }

        object BidTypicalAt(object[] args)
        {
            return Parent.GetTypical(Data[0].Length - 1 - (int)args[0], FieldType.Bid);
        }
        object BidMediumAt(object[] args)
        {
            return Parent.GetMedium(Data[0].Length - 1 - (int)args[0], FieldType.Bid);
        }
        object BidVolumeAt(object[] args)
        {
            return Parent.GetVolume(Data[0].Length - 1 - (int)args[0], FieldType.Bid);
        }

        object BidLowAt(object[] args)
        {
            return Parent.GetPrice(Data[0].Length - 1 - (int)args[0], PriceType.Low, FieldType.Bid);
        }
        object BidHighAt(object[] args)
        {
            return Parent.GetPrice(Data[0].Length - 1 - (int)args[0], PriceType.High, FieldType.Bid);
        }
        object BidCloseAt(object[] args)
        {
            return Parent.GetPrice(Data[0].Length - 1 - (int)args[0], PriceType.Close, FieldType.Bid);
        }
        object BidOpenAt(object[] args)
        {
            return Parent.GetPrice(Data[0].Length - 1 - (int)args[0], PriceType.Open, FieldType.Bid);
        }

        /// <summary>
        /// The array functions ignore args and pass no FieldType, so the series returned depends
        /// only on the PriceType; Weihgted is used as the enum member is spelled.
        /// </summary>
        object WeightedArray(object[] args)
        {
            return Parent.GetArray(PriceType.Weihgted);
        }
        object TypicalArray(object[] args)
        {
            return Parent.GetArray(PriceType.Typical);
        }
        object OpenArray(object[] args)
        {
            return Parent.GetArray(PriceType.Open);
        }
        object MediumArray(object[] args)
        {
            return Parent.GetArray(PriceType.Medium);
        }
        object LowArray(object[] args)
        {
            return Parent.GetArray(PriceType.Low);
        }
        object HighArray(object[] args)
        {
            return Parent.GetArray(PriceType.High);
        }
        object CloseArray(object[] args)
        {
            return Parent.GetArray(PriceType.Close);
        }

        /// <summary>
        /// Reads only the newest bar and never touches args, passing FieldType.LastPrice; open,
        /// high, low and close use Parent's dedicated accessors here rather than GetPrice. With an
        /// empty Data[0] the index becomes -1.
        /// </summary>
        object LastRange(object[] args)
        {
            return Parent.GetRange(Data[0].Length - 1, FieldType.LastPrice);
        }

        object LastVolume(object[] args)
        {
            return Parent.GetVolume(Data[0].Length - 1, FieldType.LastPrice);
        }
        object LastWeighted(object[] args)
        {
            return Parent.GetWeighted(Data[0].Length - 1, FieldType.LastPrice);
        }
        object LastTypical(object[] args)
        {
            return Parent.GetTypical(Data[0].Length - 1, FieldType.LastPrice);
        }
        object LastMedium(object[] args)
        {
            return Parent.GetMedium(Data[0].Length - 1, FieldType.LastPrice);
        }
        object LastLow(object[] args)
        {
            return Parent.GetLow(Data[0].Length - 1, FieldType.LastPrice);
        }
        object LastHigh(object[] args)
        {
            return Parent.GetHigh(Data[0].Length - 1, FieldType.LastPrice);
        }
        object LastClose(object[] args)
        {
            return Parent.GetClose(Data[0].Length - 1, FieldType.LastPrice);
        }
        object LastOpen(object[] args)
        {
            return Parent.GetOpen(Data[0].Length - 1, FieldType.LastPrice);
        }

        /// <summary>
        /// Newest-bar Ask values; args is never dereferenced, so an empty or null argument list is
        /// accepted.
        /// </summary>
        object AskTrueRange(object[] args)
        {
            return Parent.GetTrueRange(Data[0].Length - 1, FieldType.Ask);
        }
        object AskRange(object[] args)
        {
            return Parent.GetRange(Data[0].Length - 1, FieldType.Ask);
        }
        object AskVolume(object[] args)
        {
            return Parent.GetVolume(Data[0].Length - 1, FieldType.Ask);
        }
        object AskWeighted(object[] args)
        {
            return Parent.GetWeighted(Data[0].Length - 1, FieldType.Ask);
        }
        object AskTypical(object[] args)
        {
            return Parent.GetTypical(Data[0].Length - 1, FieldType.Ask);
        }
        object AskMedium(object[] args)
        {
            return Parent.GetMedium(Data[0].Length - 1, FieldType.Ask);
        }
        object AskLow(object[] args)
        {
            return Parent.GetLow(Data[0].Length - 1, FieldType.Ask);
        }
        object AskHigh(object[] args)
        {
            return Parent.GetHigh(Data[0].Length - 1, FieldType.Ask);
        }
        object AskClose(object[] args)
        {
            return Parent.GetClose(Data[0].Length - 1, FieldType.Ask);
        }
        object AskOpen(object[] args)
        {
            return Parent.GetOpen(Data[0].Length - 1, FieldType.Ask);
        }

        /// <summary>
        /// Bid counterpart of the newest-bar Ask block, with the same index and no use of args.
        /// </summary>
        object BidTrueRange(object[] args)
        {
            return Parent.GetTrueRange(Data[0].Length - 1, FieldType.Bid);
        }
        object BidRange(object[] args)
        {
            return Parent.GetRange(Data[0].Length - 1, FieldType.Bid);
        }
        object BidVolume(object[] args)
        {
            return Parent.GetVolume(Data[0].Length - 1, FieldType.Bid);
        }
        object BidWeighted(object[] args)
        {
            return Parent.GetWeighted(Data[0].Length - 1, FieldType.Bid);
        }
        object BidTypical(object[] args)
        {
            return Parent.GetTypical(Data[0].Length - 1, FieldType.Bid);
        }
        object BidMedium(object[] args)
        {
            return Parent.GetMedium(Data[0].Length - 1, FieldType.Bid);
        }
        object BidLow(object[] args)
        {
            return Parent.GetLow(Data[0].Length - 1, FieldType.Bid);
        }
        object BidHigh(object[] args)
        {
            return Parent.GetHigh(Data[0].Length - 1, FieldType.Bid);
        }
        object BidClose(object[] args)
        {
            return Parent.GetClose(Data[0].Length - 1, FieldType.Bid);
        }
        object BidOpen(object[] args)
        {
            return Parent.GetOpen(Data[0].Length - 1, FieldType.Bid);
        }

        /// <summary>
        /// These call Parent overloads that take only an index, so which quote side is read is
        /// decided inside Parent.
        /// </summary>
        object CurrentTrueRange(object[] args)
        {
            return Parent.GetTrueRange(Data[0].Length - 1);
        }
        object CurrentRange(object[] args)
        {
            return Parent.GetRange(Data[0].Length - 1);
        }
        object CurrentWeighted(object[] args)
        {
            return Parent.GetWeighted(Data[0].Length - 1);
        }
        object CurrentTypical(object[] args)
        {
            return Parent.GetTypical(Data[0].Length - 1);
        }
        object CurrentMedium(object[] args)
        {
            return Parent.GetMedium(Data[0].Length - 1);
        }
        object CurrentLow(object[] args)
        {
            return Parent.GetLow(Data[0].Length - 1);
        }
        /// <summary>
        /// Same call as CurrentLow, so both give the same value for the same bar; CurrentHighAlias
        /// and CurrentOpenAlias pair with their counterparts the same way.
        /// </summary>
        object CurrentLowAlias(object[] args)
        {
            return Parent.GetLow(Data[0].Length - 1);
        }
        object CurrentHigh(object[] args)
        {
            return Parent.GetHigh(Data[0].Length - 1);
        }
        object CurrentHighAlias(object[] args)
        {
            return Parent.GetHigh(Data[0].Length - 1);
        }
        object CurrentClose(object[] args)
        {
            return Parent.GetClose(Data[0].Length - 1);
        }
        object CurrentOpen(object[] args)
        {
            return Parent.GetOpen(Data[0].Length - 1);
        }
        object CurrentOpenAlias(object[] args)
        {
            return Parent.GetOpen(Data[0].Length - 1);
        }
        object CurrentVolume(object[] args)
        {
            return Parent.GetVolume(Data[0].Length - 1);
        }

        /// <summary>
        /// Newest-bar close through the generic GetPrice accessor, whereas LastClose reaches the
        /// same bar and side through GetClose.
        /// </summary>
        object LastPriceClose(object[] args)
        {
            return Parent.GetPrice(Data[0].Length - 1, PriceType.Close, FieldType.LastPrice);
        }
        object AskPriceClose(object[] args)
        {
            return Parent.GetPrice(Data[0].Length - 1, PriceType.Close, FieldType.Ask);
        }
        /// <summary>
        /// Identical call to AskPriceClose, as BidPriceCloseAlias is to BidPriceClose.
        /// </summary>
        object AskPriceCloseAlias(object[] args)
        {
            return Parent.GetPrice(Data[0].Length - 1, PriceType.Close, FieldType.Ask);
        }
        object BidPriceClose(object[] args)
        {
            return Parent.GetPrice(Data[0].Length - 1, PriceType.Close, FieldType.Bid);
        }
        object BidPriceCloseAlias(object[] args)
        {
            return Parent.GetPrice(Data[0].Length - 1, PriceType.Close, FieldType.Bid);
        }

        /// <summary>
        /// args[0] is one recipient wrapped into a one-element array, args[1] and args[2] follow as
        /// strings, and the last two BeginSend arguments are null. The casts throw
        /// InvalidCastException for non-string values but let null through, and null is returned
        /// once BeginSend returns.
        /// </summary>
        object SendMailFunction(object[] args)
        {
            com.bravoro.zendetro.util.Mailer.BeginSend(new string[] { (string)args[0] }, (string)args[1], (string)args[2], (string)null, null);
            return null;
        }
        /// <summary>
        /// args[0] must be a string or null; the cast is the only check before PlaySounds receives
        /// it.
        /// </summary>
        object PlaySoundFunction(object[] args)
        {
            com.bravoro.zendetro.util.Utils.PlaySounds((string)args[0]);
            return null;
        }
        /// <summary>
        /// Does nothing and returns null for any argument list, including null.
        /// </summary>
        object EmptyFunction(object[] args)
        {
            return null;
        }
        /// <summary>
        /// Writes to the console only in Trading mode; in other modes args is never read, so a null
        /// args[0] fails with NullReferenceException from ToString only while trading.
        /// </summary>
        object PrintFunction(object[] args)
        {
            if (RuntimeMode == PTLRuntime.RuntimeMode.Trading)
            {
                System.Console.WriteLine(args[0].ToString());
            }
            return null;
        }

        #endregion
        #endregion
    }
}
