/*
 * Models an open trading position as an Order subclass, built either from stored fields or from a
 * PositionMessage and then kept current by quote messages. Each construction path seeds prices
 * from the instrument's last quote and, for options, from the matching last option quote.
 * initPositionCalculator then fixes the opening leg, and calcProfit derives the closing leg,
 * profit, realized PnL and exposure from the current close price and cross rate. newQuote repeats
 * that on each update: type 1 quotes set the cross rate and, for non-options, the bid/ask prices;
 * type 8 quotes update a matching option; type 4 quotes feed a short up/down tick string. The
 * string properties format these amounts through one shared DecimalFormat.
 */
using System;
using CommonLib;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.util;
using Utils = CommonLib.Utils;

namespace com.bravoro.zendetro.cache
{
	public class Position : Order
	{
		/// <summary>
		/// Option kinds (the PutCall of a quote), as in PutOrCall: options, then bets.
		/// </summary>
		public const int CALL_OPTION = 0;
		public const int PUT_OPTION = 1;
		public const int LONG_CALL_OPTION = 2;
		public const int LONG_PUT_OPTION = 3;

		private float _Commission;
		private System.DateTime _OpenTime;
		private string _CloseOrderId;
		private float _ClosePrice;
		private System.DateTime _CloseTime;
		private string _exp1;
		private string _exp2;

		/// <summary>
		/// Current close price times the absolute base amount times the cross rate, recomputed by
		/// calcProfit.
		/// </summary>
		private float _exposition;
		private float _crossPriceTo;
		/// <summary>
		/// The opening leg: a signed base amount and the opposite-signed counter amount. The Close
		/// fields hold the mirrored leg at the current close price.
		/// </summary>
		private long _amount1;
		private float _amount2;
		private float _amount1Close;
		private float _amount2Close;
		/// <summary>
		/// Recomputed by calcProfit as profit times the cross rate; the public RealizedPNL field is
		/// only copied from the message.
		/// </summary>
		private float _RealizedPNL;
		private DecimalFormat decimFormat;

		public float CloseableShares;
		public float MMRPct;
		public float MMRUsed;
		public int OvernightPosition;
		public float OvernightPrice; 
		public int PendingBuyShares;
		public int PendingSellShares;
		public float RealizedPNL;

		/// <summary>
		/// Stays false until a bid/ask quote reaches newQuote; until then calcProfit reports zero
		/// profit.
		/// </summary>
		public bool lastPriceUpdated;
		private Quote1Message _lastQuote1Message;
		private Quote3Message lastQuote3;

        /// <summary>
        /// Holds up to the last ten trade-price directions, one character each.
        /// </summary>
        public String TradeTrend="";

        private float _Swaps;

        public virtual DateTime OpenTime
        {
            get { return _OpenTime; }
            set { _OpenTime = value; }
        }

        public virtual string CloseOrderId
        {
            get { return _CloseOrderId; }
            set { _CloseOrderId = value; }
        }

        public virtual float ClosePrice
        {
            get { return _ClosePrice; }
            set { _ClosePrice = value; }
        }

        public virtual DateTime CloseTime
        {
            get { return _CloseTime; }
            set { _CloseTime = value; }
        }

        public virtual string Exp1
        {
            get { return _exp1; }
        }

        public virtual string Exp2
        {
            get { return _exp2; }
        }

        public virtual float Swaps
        {
            get { return _Swaps; }
            set { _Swaps = value; }
        }

        public virtual float Commission
        {
            get { return _Commission; }
            set { _Commission = value; }
        }

        /// <summary>
        /// Options whose PutCall is 2 or 3 (the long kinds in the constants above) are never
        /// closable. Any other position is closable when CloseableShares is non-zero.
        /// </summary>
        public bool IsClosable
        {
            get
            {
                if (isOption())
                {
                    if (this.PutCall == 2 || this.PutCall == 3)
                        return false;
                }

                return (this.CloseableShares != 0);
            }
        }

        /// <summary>
        /// The option lookup uses the expiry, strike and PutCall already held. These are
        /// overwritten from posMsg only at the end, so changed option fields affect quote matching
        /// from the next update. The calculator is re-seeded from UnitVolume and the refreshed
        /// Price.
        /// </summary>
        public override void ModifyPosition(PositionMessage posMsg)
        {
            base.ModifyPosition(posMsg);
            this.Price = posMsg.OpenPrice;
            _OpenTime = posMsg.OpenTime;
            _CloseOrderId = posMsg.CloseOrderId;
            _ClosePrice = posMsg.ClosePrice;
            _CloseTime = posMsg.CloseTime;
			this.CloseableShares = posMsg.CloseableShares;

            Quote1Message q = this.Instrument.LastQuote;

            if (q != null)
            {
                newQuote(q);
            }

            if (isOption())
            {
                Quote4Message option = DataCache.ParentMultiCache.QCache.GetLastOption(
                    this.Instrument.Name, ExpMonth, ExpYear, ExpDay, StrikePrice, PutCall);
                if (option != null)
                {
                    newQuote(option);
                }
            }
            _exp1 = this.Instrument.Exp1;
            _exp2 = this.Instrument.Exp2;

            // Signed volume: positive when BuySell is 10000, negative otherwise.
            long volume = (this.BuySell == 10000) ? UnitVolume : -UnitVolume;
            initPositionCalculator(Price, volume);
            _crossPriceTo = getCrossPrice();

            calcProfit();

            Swaps = posMsg.Swaps;
            Commission = posMsg.Commission;
            Route = posMsg.Route;

            this.ExpYear = posMsg.ExpYear;
            this.ExpMonth = posMsg.ExpMonth;
            this.ExpDay = posMsg.ExpDay;
            this.PutCall = posMsg.PutCall;
            this.StrikePrice = posMsg.StrikePrice;
            Comment = posMsg.Comment;
        }


        /// <summary>
        /// OrderNumber is assigned twice, and the PositionId from the message wins. The amount is
        /// stored absolute, with direction moved into BuySell: a positive message amount gives
        /// 10000, otherwise 10001. The final initPositionCalculator call recomputes the legs,
        /// profit and exposure from UnitVolume. Account must resolve before FConstOrderNumber is
        /// built if the PositionId is blank.
        /// </summary>
        public void populatePos(PositionMessage pmes)
        {
            OrderNumber = pmes.Symbol + ":" + pmes.Account;

            Account = DataCache.GetAccountByNumber(pmes.Account);

            this.CloseableShares = pmes.CloseableShares;

            this.Amount = Math.Abs(pmes.Amount);
            this.Price = pmes.OpenPrice;
            this.MMRPct = pmes.MMRPct;
            this.MMRUsed = pmes.MMRUsed;
            this.OvernightPosition = pmes.OvernightPosition;
            this.OvernightPrice = pmes.OvernightPrice;
            this.PendingBuyShares = pmes.PendingBuyShares;
            this.PendingSellShares = pmes.PendingSellShares;
            this.OrderNumber = pmes.PositionId;
            this.RealizedPNL = pmes.RealisedPNL;
            OpenTime = pmes.OpenTime;

            BuySell = (pmes.Amount > 0) ? 10000 : 10001;

            _RealizedPNL = RealizedPNL;

            _amount1 = (long)Amount;
            _amount2 = -Amount * Price;
            _exposition = Price * Math.Abs(Amount);

            _exp1 = this.Instrument.Exp1;
            _exp2 = this.Instrument.Exp2;
            Swaps = pmes.Swaps;
            Commission = pmes.Commission;
            Route = pmes.Route;


            ExpYear = pmes.ExpYear;
            ExpMonth = pmes.ExpMonth;
            ExpDay = pmes.ExpDay;
            PutCall = pmes.PutCall;
            StrikePrice = pmes.StrikePrice;
            Comment = pmes.Comment;
            FOrderGroupId = pmes.OrderGroupId;

            // A blank or "0" PositionId falls back to "Symbol:AcctNumber", the same rule the
            // OrderNumber getter applies.
            string letLoc = base.OrderNumber.Trim();
            this.FConstOrderNumber = (letLoc == "" || letLoc == "0")
               ? this.Symbol + ":" + this.Account.AcctNumber
               : letLoc;
            long letVol98 = (this.BuySell == 10000) ? UnitVolume : -UnitVolume;

            initPositionCalculator(Price, letVol98);
            _crossPriceTo = getCrossPrice();
        }

        public override string OrderNumber
        {
            get
            {
                // A blank or "0" stored number yields "Symbol:AcctNumber", for example "ABC:1001",
                // so positions without a server id still get a stable key.
                string letLoc = base.OrderNumber.Trim();
                if (letLoc != "" && letLoc != "0")
                    return base.OrderNumber;
                return this.Symbol + ":" + this.Account.AcctNumber;
            }
            set { base.OrderNumber = value; }
        }


        /// <summary>
        /// Creates a position from its stored fields.
        /// </summary>
        /// <param name="amount">NET position +/-</param>

        public Position(
            BaseDataCache dataCache,
            IQuoteListenerController quoteController,
            string id,
            string symbol,
            float amount,
            float price,
            int operation,
            DateTime created,
            string closeOrderId,
            float closePrice,
            DateTime closeTime,
            int ExpYear,
            int ExpMonth,
            int ExpDay,
            int PutCall,
    float StrikePrice
            )
            : base(dataCache, quoteController, id, symbol, 0, amount, price, operation, 0, "-1", created, true, ExpYear, ExpMonth, ExpDay, PutCall, StrikePrice)
        {

            // This one formatter is shared by every formatting property, and each property
            // reconfigures it before use.
            decimFormat = new DecimalFormat();
            decimFormat.GroupingUsed = true;
            _OpenTime = created;
            _CloseOrderId = closeOrderId;
            _ClosePrice = closePrice;
            _CloseTime = closeTime;

            Quote1Message q = this.Instrument.LastQuote;
            if (q != null)
            {
                newQuote(q);
            }

            if (isOption())
            {
                Quote4Message option = DataCache.ParentMultiCache.QCache.GetLastOption(
                    this.Instrument.Name, ExpMonth, ExpYear, ExpDay, StrikePrice, PutCall);
                if (option != null)
                {
                    newQuote(option);
                }
            }
            _exp1 = this.Instrument.Exp1;
            _exp2 = this.Instrument.Exp2;

            // The signed volume follows the operation code: positive for 10000, negative
            // otherwise.
            long volume = (operation == 10000) ? UnitVolume : -UnitVolume;

            // The given id becomes the constant order number without the blank-or-"0" fallback
            // used by populatePos.
            FConstOrderNumber = id;
            initPositionCalculator(price, volume);
            _crossPriceTo = getCrossPrice();
            calcProfit();
        }

        /// <summary>
        /// Creates a position from a position message.
        /// </summary>
        /// <param name="mess"></param>
        public Position(
               BaseDataCache dataCache,
       IQuoteListenerController quoteController,
        PositionMessage mess
            ) :
            base(dataCache, quoteController)
        {

            decimFormat = new DecimalFormat();
            decimFormat.GroupingUsed = true;
            // Instrument must be set before populatePos, which reads its expiries and profit
            // rounding.
            Instrument = dataCache.getInstrumentByName(mess.Symbol);

            this.populatePos(mess);

            // Quotes are applied after populatePos, so profit reflects the latest known prices
            // rather than zero.
            Quote1Message q = this.Instrument.LastQuote;
            if (q != null)
            {
                newQuote(q);
            }

            if (isOption())
            {
                Quote4Message option = DataCache.ParentMultiCache.QCache.GetLastOption(
                    this.Instrument.Name, ExpMonth, ExpYear, ExpDay, StrikePrice, PutCall);
                if (option != null)
                {
                    newQuote(option);
                }
            }
        }

         /// <summary>
         /// Copy position
         /// </summary>
         /// <returns></returns>
        public override Order Copy()
        {
            // The copy is rebuilt through the field constructor, using the current OrderNumber,
            // possibly the fallback key, as its id. It is then marked inactive and disposed, which
            // resets its ProfitValue, so it serves as a detached snapshot.
            Position o = new Position(this.DataCache, this.FQuoteController, this.OrderNumber, this.Instrument.Name,
                this.Amount, this.Price, this.BuySell, this.UTCDateTime, this._CloseOrderId, this._ClosePrice, this._CloseTime, this.ExpYear, this.ExpMonth, this.ExpDay, this.PutCall, this.StrikePrice);
            o.Account = this.Account;
            o.Active = false;
            o.CloseableShares = this.CloseableShares;
            o.Route = this.Route;
            o.PutCall = this.PutCall;
            o.Dispose();
            return o;
        }

        public override long ITradeTime
        {
            // Uses the open time rather than the order's own time.
            get { return OpenTime.Ticks; }
        }

        public override string ITradeDescription
        {
            get
            {

                string letAcc = this.Account != null ? this.Account.FullAccString : "";
                if (letAcc == null)
                    letAcc = "";
                // The literal "{0}" is left in the text as a placeholder for a later
                // String.Format.
                return letAcc + "|" + this.OrderNumber + "|" + Const.getBuySellStr(this.BuySell) + "|{0}|" + this.Price + "|";
            }
        }

        public virtual float CalcProfitOnPrice(float price)
        {
            float letProfit = 0;
            return letProfit;
        }


        public virtual String AmountExp1Value
        {
            get
            {
                // The base amount is rounded to a whole number, given a "+" prefix for positive
                // values, and followed by Exp1.
                decimFormat.setMaximumFractionDigits(0);
                decimFormat.setMinimumFractionDigits(0);
                decimFormat.setPositivePrefix("+");
                return decimFormat.FormatDouble((float)Math.Round((decimal)_amount1, 0)) + " " + Instrument.Exp1;
            }
        }

        public virtual String AmountExp2Value
        {
            get
            {
                // Chooses zero or two fraction digits by how far _amount2 lies above its nearest
                // integer, while the value passed in is already rounded to a whole number.
                if ((_amount2 - (int)Math.Round(_amount2)) < 0.01)
                {
                    decimFormat.setMaximumFractionDigits(0);
                    decimFormat.setMinimumFractionDigits(0);
                }
                else
                {
                    decimFormat.setMaximumFractionDigits(2);
                    decimFormat.setMinimumFractionDigits(2);
                }
                decimFormat.setPositivePrefix("+");

                return decimFormat.FormatDouble((float)Math.Round((decimal)_amount2, 0)) + " " + Instrument.ConstExp2;
            }
        }

        public virtual String AmountExp1Close
        {
            get
            {
                decimFormat.setMaximumFractionDigits(0);
                decimFormat.setMinimumFractionDigits(0);
                decimFormat.setPositivePrefix("+");

                return decimFormat.FormatDouble((float)Math.Round((decimal)_amount1Close, 0)) + " " + Instrument.Exp1;
            }
        }

        public virtual String AmountExp2Close
        {
            get
            {
                // Two fraction digits when the close counter amount has a fractional part,
                // otherwise none; the value itself is rounded to a whole number first.
                if (_amount2Close % 1 != 0)
                {
                    decimFormat.setMaximumFractionDigits(2);
                    decimFormat.setMinimumFractionDigits(2);
                }
                else
                {
                    decimFormat.setMaximumFractionDigits(0);
                    decimFormat.setMinimumFractionDigits(0);
                }
                decimFormat.setPositivePrefix("+");

                return decimFormat.FormatDouble((float)Math.Round((decimal)_amount2Close, 0)) + " " + Instrument.ConstExp2;
            }
        }

        public virtual String ProfitExp2
        {
            get
            {
                // Profit is formatted unrounded with no "+" prefix, using two digits only when it
                // has a fractional part.
                if (_Profit % 1 != 0)
                {
                    decimFormat.setMaximumFractionDigits(2);
                    decimFormat.setMinimumFractionDigits(2);
                }
                else
                {
                    decimFormat.setMaximumFractionDigits(0);
                    decimFormat.setMinimumFractionDigits(0);
                }
                decimFormat.setPositivePrefix("");

                return decimFormat.FormatDouble(_Profit) + " " + Instrument.ConstExp2;
            }
        }

        /// <summary>
        /// The account cross price multiplies the value only when requested and the position has an
        /// account; otherwise the factor is 1. _RealizedPNL already includes the position's own
        /// cross rate.
        /// </summary>
        public virtual float getProfitValue(bool useAccountCurr)
        {
            if (useAccountCurr)
            {
                float letCurrency = 1;
                if (FAccount != null)
                {
                    letCurrency = FAccount.getCrossPrice();
                }
                return _RealizedPNL * letCurrency;
            }
            else
            {
                return _RealizedPNL;
            }
        }

        /// <summary>
        /// Same conversion as getProfitValue, applied to the exposure.
        /// </summary>
        public virtual float getExpositionValue(bool useAccountCurr)
        {
            if (useAccountCurr)
            {
                float letCurrency = 1;
                if (FAccount != null)
                {
                    letCurrency = FAccount.getCrossPrice();
                }
                return _exposition * letCurrency;
            }
            else
            {
                return _exposition;
            }
        }

        public virtual float AmountExp1
        {
            get
            {
                return _amount1;
            }
        }

        public virtual float AmountExp2
        {
            get
            {
                return _amount2;
            }
        }

        public virtual float AmountExp1CloseValue
        {
            get
            {
                return _amount1Close;
            }
        }

        public virtual float AmountExp2CloseValue
        {
            get
            {
                return _amount2Close;
            }
        }

        public virtual float ProfitExp2Value
        {
            get
            {
                return _Profit;
            }
        }

        /// <summary>
        /// Example: buying 1000 at 1.25 gives _amount2 = -roundProfit(1250) and _amount1Close =
        /// -1000. At a close price of 1.30, calcProfit gives _amount2Close = -roundProfit(-1300).
        /// If roundProfit keeps whole values unchanged, profit = -1250 + 1300 = 50. Selling 1000
        /// instead mirrors the signs and gives -50.
        /// </summary>
        public void initPositionCalculator(float price, long amountExp1)
        {
            this.Price = price;
            _amount1 = amountExp1;
            _amount2 = -1 * Instrument.roundProfit(amountExp1 * price);

            _amount1Close = -amountExp1;
            calcProfit();
        }

        private void calcProfit()
        {
            // The closing leg is priced at CurPriceClose, the bid for long positions and the ask
            // for short ones.
            _amount2Close = -Instrument.roundProfit(_amount1Close * CurPriceClose);
            _Profit = Instrument.roundProfit(_amount2 + _amount2Close);
            if (!lastPriceUpdated)
                _Profit = 0;
            _RealizedPNL = _Profit * _crossPriceTo;

            // Exposure uses the absolute base amount, so long and short positions both give a
            // non-negative figure for a non-negative price and rate.
            _exposition = CurPriceClose * Math.Abs(_amount1) * _crossPriceTo;
        }

        public Quote1Message LastQuote
        {
            get
            {
                if (Instrument == null)
                    return null;
                return Instrument.LastQuote;
            }

        }

        public override int NumberID
        {
            get
            {
                // Parsed from OrderNumber, which may be the "Symbol:Account" fallback.
                return Utils.ParseStringId(OrderNumber);
            }
        }

        /// <summary>
        /// Type 1 always refreshes the cross rate. For non-options it also sets the prices: a long
        /// position closes at the bid and opens at the ask, and a short position is reversed. Type
        /// 8 applies only to an option whose strike, expiry and PutCall all match exactly. Type 4
        /// only tracks the tick direction and raises no update. The casts assume each type number
        /// carries the matching message class.
        /// </summary>
        public override void newQuote(QuoteMessage mess)
        {
            if (mess.Type == 1)
            {
                Quote1Message q1mess = (Quote1Message)mess;
                setCrossPrice(q1mess.CrossPrice);
                _crossPriceTo = getCrossPrice();

                if (!isOption())
                {
                    CurPriceClose = (this.BuySell == 10000) ?
                          q1mess.Bid : q1mess.Ask;
                    lastPriceUpdated = true;
                    CurPriceOpen = (this.BuySell == 10000) ?
                        q1mess.Ask : q1mess.Bid;
                    _lastQuote1Message = q1mess;
                }
                calcProfit();
                OnUpdate();
            }
            else if (mess.Type == 8)
            {
                if (isOption())
                {
                    Quote4Message q4mess = (Quote4Message)mess;
                    if (q4mess.StrikePrice == this.StrikePrice && q4mess.ExpMonth == ExpMonth && q4mess.ExpDay == ExpDay && q4mess.ExpYear == ExpYear && q4mess.PutCall == PutCall)
                    {
                        CurPriceClose = (this.BuySell == 10000) ?
                            q4mess.Bid : q4mess.Ask;
                        lastPriceUpdated = true;
                        CurPriceOpen = (this.BuySell == 10000) ?
                            q4mess.Ask : q4mess.Bid;

                        calcProfit();
                        OnUpdate();
                    }
                }
            }
            else if (mess.Type == 4)
            {
                Quote3Message mess3 = (Quote3Message)mess;
                // The first trade quote is only stored; each later one appends "^", "v" or "." by
                // comparing its price with the previous one.
                if (lastQuote3 != null)
                {
                    float diff = mess3.Price - lastQuote3.Price;
                    if (diff > 0)
                        TradeTrend += "^";
                    else if (diff < 0)
                        TradeTrend += "v";
                    else
                        TradeTrend += ".";
                    // Keeps the ten most recent characters, so "^^^^^^^^^^v" becomes "^^^^^^^^^v".
                    if (TradeTrend.Length > 10)
                        TradeTrend = TradeTrend.Substring(TradeTrend.Length - 10);
                }
                lastQuote3 = mess3;
            }
        }

        private float _Profit;

        /// <summary>
        /// Read by ProfitValue and assigned only by resetProfitValue, which sets it to zero.
        /// </summary>
        private float _profitValue;

        public float ProfitValue
        {
            get { return _profitValue; }
        }

        private float resetProfitValue()
        {
            _profitValue = 0;
            return _profitValue;
        }

        public override void Dispose()
        {
            // Base disposal runs first, then ProfitValue is reset to zero.
            base.Dispose();
            resetProfitValue();
        }

        public void setLastPrice()
        {
        }

    }


}
