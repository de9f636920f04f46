/*
 * Models an order or an open position held in the data cache and keeps its current prices in step
 * with quotes. An order is built either from an OpenOrderMessage or from explicit fields. Either
 * way the instrument is looked up by symbol, and when it is found this object is subscribed with
 * the quote controller under the instrument name. After that, newQuote turns each code-1 quote
 * into close and open prices by side and raises Update. ModifyPosition moves a position to the
 * symbol and figures of a PositionMessage, and Dispose drops the subscriptions. Stop-loss and
 * take-profit orders point at their position through BindTo, and the position points back through
 * SLOrder and TPOrder.
 */
using System;

namespace com.bravoro.zendetro.cache {
	/// <summary>
	/// The object passes itself to the quote controller as the listener, so it must be removed with
	/// the same name and code it was added with.
	/// </summary>
	public class Order : DataCacheBusinessObject, com.bravoro.zendetro.message.IQuoteListener, System.IDisposable {
		/// <summary>
		/// Side codes (BuySell): buy, sell, and a market (sell short) close.
		/// </summary>
		public const int T_OPEN_POS_BUY = 10000;
		/// <summary>
		/// newQuote and ITradeisBuy compare BuySell against the literals 10000, 10001 and 10002, so
		/// renumbering these codes means changing those comparisons too.
		/// </summary>
		public const int T_OPEN_POS_SELL = 10001;
		public const int T_OPEN_POS_MARKET = 10002;
		/// <summary>
		/// Order types (OrderType): limit (take profit on a bound order), stop market (stop loss)
		/// and market.
		/// </summary>
		public const int T_LIMIT_ORDER = 10030;
		public const int T_STOP_ORDER = 10032;
		public const int T_OPEN_POS_ORDER = 10031;
		/// <summary>
		/// Times in force, tried in this order when a route is picked: day, day+ and good till
		/// cancel.
		/// </summary>
		public const int T_DAILY = 10011;
		public const int T_OPEN_POSITIONS = 10009;
		public const int T_GTC = 10008;

		/// <summary>
		/// The amount of the order and the amount range its instrument type allows (minimum,
		/// maximum and step, from the instrument type settings; 1, unlimited and 1 without them).
		/// </summary>
		public void GetAmountParams(out decimal amount, out decimal min, out decimal max, out decimal step)
		{
			// The float-to-decimal conversion keeps at most seven significant digits, so an Amount
			// of 0.1f comes back as 0.1.
			amount = (decimal)Amount;
			min = 1;
			max = decimal.MaxValue;
			step = 1;
			InstrumentTypeSettings settings = Instrument != null ? Instrument.getInstrumentTypeSttings() : null;
			if (settings != null)
			{
				min = settings.MinimalAmount;
				max = settings.MaximalAmount;
				step = settings.LotStep;
			}
		}

		/// <summary>
		/// Backing field of Account. InitByMessage fills it from the cache by account number, and
		/// ITradeDescription shows a null account as empty.
		/// </summary>
		public Account FAccount;
		public string FConstOrderNumber = "";
		/// <summary>
		/// Set by every constructor. The message constructor and ModifyPosition call it without a
		/// null check once an instrument is found, so those paths need a non-null controller. The
		/// field constructor, the Instrument setter and Dispose check it first.
		/// </summary>
		protected com.bravoro.zendetro.message.IQuoteListenerController FQuoteController;
		#region Data from Message
		/// <summary>
		/// Order account
		/// </summary>
		public Account Account 
		{
			get { return FAccount; }
			set { FAccount = value; }
		}

		#region Comment: String
		private string fComment = "";
		public string Comment {
			get {
				// Null and the literal text "null", even with spaces around it, both read as
				// empty; any other value is returned untrimmed.
				if (fComment == null || fComment.Trim() == "null")
					return "";
				return fComment;
			}
			set { fComment = value; }
		}
		#endregion

		public override string Id {
			// Puts the order number in front of the base Id, so an order numbered 123 gets an Id
			// starting with 123.
			get { return OrderNumber + base.Id; }
		}

		#region Acknowledged: bool
		private bool fAcknowledged = false;
		public bool Acknowledged { 
			get { return fAcknowledged; }
			set { fAcknowledged = value; }
		}
		#endregion

		#region BuySell: int 10000/10001
		/// <summary>
		/// Starts at 0, which newQuote prices like a buy because only 10001 and 10002 take the sell
		/// branch.
		/// </summary>
		private int fBuySell = 0;
		public int BuySell {
			get { return fBuySell; }
			set { fBuySell = value; }
		}
		#endregion

		#region Capacity: long
		private long fCapacity = 0;
		public long Capacity {
			get { return fCapacity; }
			set { fCapacity = value; }
		}
		#endregion

		#region CurrentEvent: char
		private string dataCurrentEvent = "";
		public string CurrentEvent {
			get { return dataCurrentEvent; }
			set { dataCurrentEvent = value; }
		}
		#endregion
			
		#region Date: DDDMMMYY
		private string dataDate = "";
		public string Date {
			get { return dataDate; }
			set { dataDate = value; }
		}
		#endregion
			
		#region DiscPrice: float
		private float fDiscPrice = 0;
		public float DiscPrice {
			get { return fDiscPrice; }
			set { fDiscPrice = value; }
		}
		#endregion

		#region DisplayQuantity: int
		private int fDisplayQuantity = 0;
		public int DisplayQuantity {
			get { return fDisplayQuantity; }
			set { fDisplayQuantity = value; }
		}
		#endregion

		#region OrderNumber: String 
		private string fOrderNumber = "";
		public virtual string OrderNumber {
			get { return fOrderNumber; }
			set { fOrderNumber = value; }
		}
		#endregion
			
		#region OrderType: int
		private int fOrderType = 0;
		public int OrderType {
			get { return fOrderType; }
			set { fOrderType = value; }
		}
		#endregion
			
		#region PrefMMID: String
		private string dataPrefMMID = "";
		public string PrefMMID {
			get { return dataPrefMMID; }
			set { dataPrefMMID = value; }
		}
		#endregion
			
		#region Price: float
		private float fPrice = 0;
		public float Price {
			get { return fPrice; }
			set { fPrice = value; }
		}
		#endregion

		#region RemoteID: String
		private string fRemoteID = "";
		public string RemoteID {
			get { return fRemoteID; }
			set { fRemoteID = value; }
		}
		#endregion

		#region Replaceable: bool
		private bool fReplaceable = false;
		public bool Replaceable {
			get { return fReplaceable; }
			set { fReplaceable = value; }
		}
		#endregion

		#region Route: String
		private string dataRoute = "";
		public string Route {
			get { return dataRoute; }
			set { dataRoute = value; }
		}
		#endregion

		#region SharesFilled: float
		private float fSharesFilled = 0;
		public float SharesFilled {
			get { return fSharesFilled; }
			set { fSharesFilled = value; }
		}
		#endregion

		#region EverageFilledPrice: float
		private float fEverageFilledPrice = 0;
		/// <summary>
		/// Actual price for opened position
		/// </summary>
		public float EverageFilledPrice {
			get { return fEverageFilledPrice; }
			set { fEverageFilledPrice = value; }
		}
		#endregion

		#region StopLimit: float
		private float fStopLimit = 0;
		public float StopLimit {
			get { return fStopLimit; }
			set { fStopLimit = value; }
		}
		#endregion
			
		#region Symbol: String
		/// <summary>
		/// Shared by Symbol, Instrument, Amount and the quote handling. The constructors,
		/// InitByMessage and ModifyPosition assign it directly, skipping the Instrument setter, and
		/// do their own subscribing.
		/// </summary>
		private IInstrument fInstrument = null;
		public string Symbol {
			get { 
                if (fInstrument == null)
                    return "";
                return fInstrument.Name; 
            }
		}
		#endregion

		#region Time: String HH:MM:SS GMT
		private string dataTime = "";
		public string Time {
			get { return dataTime; }
			set { dataTime = value; }
		}
			#endregion
			#region UTCDateTime: DateTime
		/// <summary>
		/// Starts at DateTime.Now, which is local time. Both filling constructors overwrite it; the
		/// bare constructor does not.
		/// </summary>
		private System.DateTime fUTCDateTime = System.DateTime.Now;
		public System.DateTime UTCDateTime {
			get { return fUTCDateTime; }
			set { fUTCDateTime = value; }
		}
		#endregion

		#region TimeInForce: int
		private int fTimeInForce = 0;
		public int TimeInForce {
			get { return fTimeInForce; }
			set { fTimeInForce = value; }
		}
		#endregion
			
		#region Token: String
		private string fToken = "";
		public string Token {
			get { return fToken; }
			set { fToken = value; }
		}
		#endregion
	
		#region TraderID: String
		private string dataTraderID = "";
		/// <summary>
		/// Trader of order & position
		/// </summary>
		public string TraderID {
			get { return dataTraderID; }
			set { dataTraderID = value; }
		}
		#endregion

		#region VolumeType: int
		private int fVolumeType = 0;
		public int VolumeType {
			get { return fVolumeType; }
			set { fVolumeType = value; }
		}

		public virtual int NumberID {
			get { return CommonLib.Utils.ParseStringId(Token); }
		}
		#endregion
		#region CloseTime: DateTime
		/// <summary>
		/// Both filling constructors set it equal to UTCDateTime.
		/// </summary>
		private System.DateTime fCloseTime = System.DateTime.Now;
		public System.DateTime CloseTime {
			get { return fCloseTime; }
			set { fCloseTime = value; }
		}
		#endregion

        #endregion

        #region Property store
        /// <summary>
        /// A name-keyed bag for values that have no field of their own. A name never written reads
        /// back as null, and writing a name again replaces its value.
        /// </summary>
        private System.Collections.Hashtable fStore = new System.Collections.Hashtable();

        protected object ReadProperty(string name) {
            return fStore[name];
        }

        protected void WriteProperty(string name, object value) {
            fStore[name] = value;
        }
        #endregion

        #region Update Event

        public event EventHandler Update;

		/// <summary>
		/// Raises Update on the calling thread with empty arguments. newQuote calls it for every
		/// code-1 quote, and setNewPrice calls it only when the price really changes.
		/// </summary>
		public virtual void OnUpdate() {
            if (Update != null)
				Update(this, EventArgs.Empty);
        }
        #endregion

        #region BindTo
        /// <summary>
        /// The string "-1" means not bound to a position. Any other value is the position id that
        /// isSLTP, isSlTp and ITradeDescription look up.
        /// </summary>
        private string fBindTo = "-1";
		public virtual string BindTo {
			get { return fBindTo; }
			set { fBindTo = value; }
        }
		
		public virtual string BindToStr {
			get { return (fBindTo == "-1" ? "None" : fBindTo); }
		}

        /// <summary>
        /// Same text with "#" in front, so "42" shows as "#42"; an unbound order still shows
        /// "None".
        /// </summary>
        public virtual string BindToStr1 {
            get { return (fBindTo == "-1" ? "None" : "#" + fBindTo); }
        }

        /// <summary>
        /// Resubscribes only when the instrument name changes: codes 1 and 8 are removed under the
        /// old name and added under the new one. When the names are equal nothing happens, not even
        /// the assignment, so the old object stays. UnitVolume is not recomputed here.
        /// </summary>
        public virtual IInstrument Instrument {
            get { return fInstrument; }
            set {
                string oldInstrumentName = fInstrument != null ? fInstrument.Name : "";
                string newInstrumentName = value != null ? value.Name : "";
                if(oldInstrumentName != newInstrumentName) {
                    if (FQuoteController != null && oldInstrumentName != null) {
                        FQuoteController.removeListener(oldInstrumentName, this, 1);
                        FQuoteController.removeListener(oldInstrumentName, this, 8);
                    }
                    fInstrument = value;
                    if (FQuoteController != null && newInstrumentName != null) {
                        FQuoteController.addListener(newInstrumentName, this, 1);
                        FQuoteController.addListener(newInstrumentName, this, 8);
                    }
                }
            }
		}

        public bool isOption()
        {
            // An order counts as an option exactly when its strike is positive; the lot size
            // lookup and the day-option subscription both follow from this test.
            return StrikePrice > 0;
        }

        #endregion

        #region Amount
        private float fAmount = 0;
		public virtual float Amount
		{
			get { return fAmount; }
			set {
                fAmount = value;
                if (fInstrument != null)
                {
                    // UnitVolume is the rounded product of lots and lot size: 2.5 lots with a lot
                    // size of 1000 give 2500. Math.Round rounds halves to even, so 0.5 units
                    // becomes 0. Without an instrument, UnitVolume keeps its old value. The
                    // constructors and InitByMessage write fAmount directly and skip this step.
                    fUnitVolume = (int)(Math.Round((double) (value * fInstrument.getLotSize(isOption(), PutCall))));
                }
            }
        }

        public virtual string AmountView
        {
            get {
                // With ShowLots off, shows units (amount times lot size, rounded and grouped by
                // DecimalFormat); this needs Instrument to be set. With ShowLots on, shows the
                // absolute lot amount, so -3 shows as 3.
                if (!BaseApplication.App.Settings.ShowLots)
                {
                    DecimalFormat df = new DecimalFormat();
                    df.GroupingUsed = true;
                    return df.FormatLong((Int32)(Math.Round((double)(fAmount * Instrument.getLotSize(isOption(), PutCall))))).ToString();
                }
                else
                    return Convert.ToString(Math.Abs(Amount));
            }
        }

        public virtual string PriceStr
        {
            get
            {
                // Needs an instrument, which does the formatting.
                return fInstrument.formatPrice(fPrice);
            }
        }
		#endregion
			
		#region Active: bool
		private bool fActive = false;
		public virtual bool Active {
			get { return fActive; }
			set { fActive = value; }
		}
            #endregion

        #region SLOrder
        /// <summary>
        /// Stop-loss order of a position. ModifyPosition moves its price, and isSLTP recognises an
        /// order as this one by order number.
        /// </summary>
        private Order fSLOrder = null;
		public virtual Order SLOrder {
			get { return fSLOrder; }
			set { fSLOrder = value; }
        }
        #endregion

        #region TPOrder
        /// <summary>
        /// Take-profit order of a position, matched by order number in isSlTp.
        /// </summary>
        private Order fTPOrder = null;
		public virtual Order TPOrder {
			get { return fTPOrder; }
			set { fTPOrder = value; }
		}
		#endregion
			
		#region CurPriceClose: float
		/// <summary>
		/// The price at which the position would close now, set by newQuote: Ask for the sell and
		/// market codes, Bid otherwise.
		/// </summary>
		private float fCurPriceClose = 0.0f;
		public virtual float CurPriceClose {
			get { return fCurPriceClose; }
			set { fCurPriceClose = value; }
		}
		#endregion
			
		#region CurPriceOpen: float
		/// <summary>
		/// The price at which the same side would open now, taken from the opposite side of the
		/// quote to CurPriceClose.
		/// </summary>
		private float fCurPriceOpen = 0.0f;
		public virtual float CurPriceOpen {
			get { return fCurPriceOpen; }
			set { fCurPriceOpen = value; }
		}
		#endregion

        #region UnitVolume: int
        /// <summary>
        /// Amount in units rather than lots. The Amount setter, the field constructor and
        /// ModifyPosition recompute it; InitByMessage leaves it as it was.
        /// </summary>
        private int fUnitVolume = 0;
        public virtual int UnitVolume { 
        get { return fUnitVolume; }
            set { fUnitVolume = value; }
        }
        #endregion

		#region CrossPrice
		/// <summary>
		/// Conversion factor to the account currency; a value of 1 is what setCrossPrice tries to
		/// replace with a cross rate.
		/// </summary>
		protected float fCrossPrice = 0.0f;
		public virtual float getCrossPrice() {
			return fCrossPrice;
		}
		/// <summary>
		/// A lookup happens only when three things hold: the price given is 1, the account's own
		/// cross price is also 1, and the quote currency Exp2 differs from the account base
		/// currency. Exp2/base is tried first and its Ask is used. Base/Exp2 is tried next and
		/// gives 1/Ask, so an Ask of 150 gives about 0.00667. A pair that is found but has no last
		/// quote is subscribed for code 1 if it is not yet subscribed, and the factor stays 1 until
		/// a later call.
		/// </summary>
		protected internal virtual void setCrossPrice(float crossPrice) {
			fCrossPrice = crossPrice;
			if (crossPrice == 1 && Account != null && FAccount.getCrossPrice() == 1 && fInstrument != null && fInstrument.Exp2 != Account.BaseCurrency) {
				IInstrument crossInstrument = DataCache.getInstrumentByName(fInstrument.Exp2 + "/" + Account.BaseCurrency);
				if (crossInstrument != null) {
					if (crossInstrument.LastQuote != null) {
						fCrossPrice = crossInstrument.LastQuote.Ask;
						return;
					}
					if (!crossInstrument.IsSubscribed() && DataCache.QuoteController != null)
						DataCache.QuoteController.addListener(crossInstrument.Name, (com.bravoro.zendetro.message.IQuoteListener)crossInstrument, 1);
				}
				crossInstrument = DataCache.getInstrumentByName(Account.BaseCurrency + "/" + fInstrument.Exp2);
				if (crossInstrument != null) {
					if (crossInstrument.LastQuote != null) {
						fCrossPrice = 1 / crossInstrument.LastQuote.Ask;
						return;
					}
					if (!crossInstrument.IsSubscribed() && DataCache.QuoteController != null)
						DataCache.QuoteController.addListener(crossInstrument.Name, (com.bravoro.zendetro.message.IQuoteListener)crossInstrument, 1);
				}
			}
		}
    #endregion

        #region Construct
        /// <summary>
        /// Makes an empty order with no instrument and no subscriptions. Assigning Instrument
        /// afterwards subscribes it, because the controller is already stored.
        /// </summary>
        public Order(BaseDataCache dataCache, com.bravoro.zendetro.message.IQuoteListenerController quoteController):base(dataCache) {
            FQuoteController = quoteController;
		}

        /// <summary>
        /// Copies every field from the message but subscribes nothing. Order number, price, amount,
        /// instrument, active flag and comment go straight to their fields, so no setter logic runs
        /// and no Update is raised. Quantity is rounded to whole lots, halves to even: 2.6 gives 3
        /// and 2.5 gives 2. CloseTime starts equal to UTCDateTime, and the instrument is null when
        /// the cache does not know the symbol.
        /// </summary>
        public void InitByMessage(com.bravoro.zendetro.message.OpenOrderMessage orderMess){
            FAccount = DataCache.GetAccountByNumber(orderMess.Account);
            Acknowledged = orderMess.Acknowledged;
            BuySell = orderMess.BuySell;
            Capacity = orderMess.Capacity;
            CurrentEvent = orderMess.CurrentEvent;
            Date = orderMess.Date;
            DiscPrice = orderMess.DiscPrice;
            DisplayQuantity = orderMess.DisplayQuantity;
            fOrderNumber = orderMess.OrderNumber;
            OrderType = orderMess.OrderType;
            PrefMMID = orderMess.PrefMMID;
            fPrice = orderMess.Price;
            fAmount = (int)(Math.Round((double)orderMess.Quantity));
            RemoteID = orderMess.RemoteID;
            Replaceable = orderMess.Replaceable;
            Route = orderMess.Route;
            SharesFilled = orderMess.SharesFilled;
            EverageFilledPrice = orderMess.EverageFilledPrice;
            StopLimit = orderMess.StopLimit;
            fInstrument = DataCache.getInstrumentByName(orderMess.Symbol);
            Time = orderMess.Time;
            UTCDateTime = orderMess.UTCDateTime;
            CloseTime = orderMess.UTCDateTime;
            TimeInForce = orderMess.TimeInForce;
            Token = orderMess.Token;
            TraderID = orderMess.TraderID;
            VolumeType = orderMess.VolumeType;
            fActive = orderMess.Active;
            this.FOrderGroupId = orderMess.OrderGroupId;
            this.fComment = orderMess.Comment;            

            this.ExpYear = orderMess.ExpYear;
            this.ExpMonth = orderMess.ExpMonth;
            this.ExpDay = orderMess.ExpDay;
            this.PutCall = orderMess.PutCall;
            this.StrikePrice = orderMess.StrikePrice;
        }

        /// <summary>
        /// Fills the order from the message, then subscribes codes 1 and 8 and primes the close and
        /// open prices from the instrument's last quote.
        /// </summary>
        public Order(BaseDataCache dataCache, com.bravoro.zendetro.message.IQuoteListenerController quoteController, com.bravoro.zendetro.message.OpenOrderMessage orderMess):base(dataCache) {
            FQuoteController = quoteController;
            InitByMessage(orderMess);
            // A symbol the cache does not know leaves the order without listeners and quotes.
            if (fInstrument != null) {
            FQuoteController.addListener(fInstrument.Name, this, 1);
			FQuoteController.addListener(fInstrument.Name, this, 8);
			com.bravoro.zendetro.message.Quote1Message quote1 = fInstrument.LastQuote;
			if(quote1 != null) {
				newQuote(quote1);
			}
            }
        }

        /// <summary>
        /// Fills the order from explicit fields, computes UnitVolume, and primes prices from the
        /// last quote before subscribing. Code 1 is subscribed whenever the instrument, its name
        /// and the controller are all present. A non-option gets no code 8 on this path.
        /// </summary>
        public Order(BaseDataCache dataCache, com.bravoro.zendetro.message.IQuoteListenerController quoteController, 
			string orderNumber, string symbol, int type, float amount, float price, int operation, 
			int validity, string bindTo, System.DateTime created, bool active,
            int ExpYear, int ExpMonth, int ExpDay, int PutCall, float StrikePrice):base(dataCache) 
		{
            FQuoteController = quoteController;
            fOrderNumber = orderNumber;
            fInstrument = DataCache.getInstrumentByName(symbol);
            OrderType = type;
            fAmount = amount;
			fPrice = price;
            BuySell = operation;
            TimeInForce = validity;
            fBindTo = bindTo;
            UTCDateTime = created;
            CloseTime = created;
			fActive = active;
            this.ExpYear = ExpYear;
            this.ExpMonth = ExpMonth;
            this.ExpDay = ExpDay;
            this.PutCall = PutCall;
            this.StrikePrice = StrikePrice;
            // A symbol the cache does not know leaves the order without UnitVolume and quotes.
            if (fInstrument != null) {
            fUnitVolume = (int)(Math.Round((double)(Amount * fInstrument.getLotSize(isOption(), PutCall))));
			com.bravoro.zendetro.message.Quote1Message quote1 = fInstrument.LastQuote;
			if(quote1 != null) {
				newQuote(quote1);
			}
            }
            if(fInstrument != null && fInstrument.Name != null && FQuoteController != null) {
                quoteController.addListener(fInstrument.Name, this, 1);
                // A dated option is subscribed through SubscribeDayOption instead of code 8. This
                // casts the data cache's controller to QuoteCache and builds the expiry DateTime,
                // which throws for an impossible year, month and day; Dispose rebuilds the same
                // date to unsubscribe.
                if (isOption() && ExpDay != 0){
                    ((QuoteCache)dataCache.QuoteController).SubscribeDayOption(this, symbol, new DateTime(ExpYear, ExpMonth, ExpDay), (decimal)this.StrikePrice, this.PutCall);
                }else if (isOption()){
                    quoteController.addListener(fInstrument.Name, this, 8);
                }
            }
        }

        /// <summary>
        /// Listeners move from the old instrument name to the new one first. Then amount, price,
        /// side and option fields are replaced from the message, and UnitVolume is recomputed.
        /// </summary>
        public virtual void ModifyPosition(com.bravoro.zendetro.message.PositionMessage posMsg){
            if(fInstrument != null)
            {
                // Both listener types are removed, whether or not the order is an option.
                FQuoteController.removeListener(fInstrument.Name, this, 1);
                FQuoteController.removeListener(fInstrument.Name, this, 8);
            }
            fInstrument =  DataCache.getInstrumentByName(posMsg.Symbol);
            if(fInstrument != null)
            {
                FQuoteController.addListener(fInstrument.Name, this, 1);
                FQuoteController.addListener(fInstrument.Name, this, 8);
            com.bravoro.zendetro.message.Quote1Message quote1 = fInstrument.LastQuote;
            if(quote1 != null) {
				newQuote(quote1);
            }
            }
            fAmount = posMsg.Amount;
            fPrice = posMsg.OpenPrice;
			BuySell = posMsg.OperationType;
            ExpYear = posMsg.ExpYear;
            ExpMonth = posMsg.ExpMonth;
            ExpDay = posMsg.ExpDay;
            PutCall = posMsg.PutCall;
            StrikePrice = posMsg.StrikePrice;
            // Uses the message's PutCall and strike; throws when the new symbol is unknown.
            fUnitVolume = (int)(Math.Round((double)(Amount * fInstrument.getLotSize(isOption(), PutCall))));

            // The stop-loss order follows only a positive StopLossLimit, and setNewPrice raises
            // that order's Update only when its price actually changes.
            if(fSLOrder != null && posMsg.StopLossLimit > 0)
                fSLOrder.setNewPrice(posMsg.StopLossLimit);
        }

        public override void Dispose(){
			// Releases both listener types, which the message constructor, ModifyPosition and the
			// Instrument setter always add, and the field constructor's day-option subscription.
			if(FQuoteController != null && fInstrument != null && fInstrument.Name != null) {                
                FQuoteController.removeListener(fInstrument.Name, this, 1);
                FQuoteController.removeListener(fInstrument.Name, this, 8);
                // ExpYear, ExpMonth, ExpDay, strike and PutCall must still match their values at
                // subscription time, since the unsubscribe call is rebuilt from them.
                if (isOption() && ExpDay != 0)
                {
                    ((QuoteCache)(this.FDataCache.QuoteController)).UnsubscribeDayOption(this, Symbol, new DateTime(this.ExpYear, this.ExpMonth, this.ExpDay), (decimal)this.StrikePrice, this.PutCall);
                    return;
                }
            }
        }

        /// <summary>
        /// Only code 1 is handled; code-8 messages reach this method but change nothing. With bid
        /// 1.10 and ask 1.12, a sell (10001) gets close 1.12 and open 1.10, and a buy gets close
        /// 1.10 and open 1.12. Update fires even when neither price changed.
        /// </summary>
        public virtual void newQuote(com.bravoro.zendetro.message.QuoteMessage mess) {
			if(mess.Code == 1) {
                com.bravoro.zendetro.message.Quote1Message quote1 = (com.bravoro.zendetro.message.Quote1Message)mess;
                fCurPriceClose = fBuySell == 10001 ||
                        fBuySell == 10002 ?
                        quote1.Ask : quote1.Bid;
                fCurPriceOpen = fBuySell == 10001 ||
                        fBuySell == 10002 ?
                        quote1.Bid : quote1.Ask;
				OnUpdate();
			}
        }
    #endregion

        #region setNewPrice
        /// <summary>
        /// Exact float comparison: an equal price changes nothing and raises no Update.
        /// </summary>
        private void setNewPrice(float eSpecifyQTYInc) {
			if(fPrice != eSpecifyQTYInc) {
				fPrice = eSpecifyQTYInc;
                OnUpdate();
			}
        }
        #endregion

        #region Copy
        /// <summary>
        /// Builds the copy through the field constructor as inactive, then disposes it at once. The
        /// copy holds no subscriptions but keeps the prices primed from the last quote. Account,
        /// token, comment, SL/TP links and the other message-only fields are not carried over, and
        /// fInstrument must be set.
        /// </summary>
        public virtual Order Copy() {
            Order order = new Order(DataCache, FQuoteController, OrderNumber, fInstrument.Name, fOrderType, fAmount, 
                fPrice, fBuySell, fTimeInForce, fBindTo, fUTCDateTime, false,
				ExpYear, ExpMonth, ExpDay, PutCall, StrikePrice);
            order.Dispose();
			return order;
		}

        #endregion

        #region Implementation of ITrade interface
		public virtual string ITradeId { get { return OrderNumber; } }

		/// <summary>
		/// True only when the SLTP function is allowed and the position named by BindTo has this
		/// order's number as its stop-loss order.
		/// </summary>
		internal bool isSLTP() {
			if (DataCache.RuleSet.isAllowed("FUNCTION_SLTP", null)) {
				Order position = DataCache.getPositionById(fBindTo);
				return (position != null && position.SLOrder != null && position.SLOrder.fOrderNumber == fOrderNumber);
			}
			return false;
		}

		/// <summary>
		/// The same test as isSLTP, made against the position's take-profit order.
		/// </summary>
		internal bool isSlTp() {
			if (DataCache.RuleSet.isAllowed("FUNCTION_SLTP", null)) {
				Order position = DataCache.getPositionById(fBindTo);
				return (position != null && position.TPOrder != null && position.TPOrder.fOrderNumber == fOrderNumber);
			}
			return false;
		}

		/// <summary>
		/// Builds account|number|type|side|{0}|price|, with the literal {0} kept in the text. For a
		/// bound stop-loss or take-profit, the type becomes "S/L for" or "T/P for" plus the
		/// position number. The position cannot be null there, because both tests require it.
		/// </summary>
		public virtual string ITradeDescription { get {
				string type = com.bravoro.zendetro.util.Const.getOrderTypeStr(OrderType);
				Order position = DataCache.getPositionById(fBindTo);
				if (this.isSLTP())
					type = "S/L for " + position.fOrderNumber;
				else if (this.isSlTp())
					type = "T/P for " + position.fOrderNumber;
				string acc = (FAccount == null ? "" : FAccount.FullAccString);
				if(acc == null) acc = "";
				return (acc + "|"
                    + OrderNumber + "|"
					+ type + "|"
                    + com.bravoro.zendetro.util.Const.getBuySellStr(BuySell) + "|{0}|"
					+ Price + "|");
            }
        }
        /// <summary>
        /// Every order reports itself as open. ITradeTime is the creation time in ticks, and only
        /// side 10000 counts as a buy.
        /// </summary>
        public virtual bool ITradeisOpen { get { return true; } }
        public virtual long ITradeTime { get { return fUTCDateTime.Ticks;  } }
        public virtual bool ITradeisStop { get { return OrderType == 10073; } }
        public virtual bool ITradeisBuy { get { return BuySell == 10000; } }
		public virtual bool ITradeActive { get { return fActive; } }

        #endregion
        
        #region OTE utils
        /// <summary>
        /// Starts from the side text. Options add their put/call description, and with
        /// showExpStrike also the expiry day, the month name resource, the year and the strike.
        /// </summary>
        public string GetFullOperationName(bool showExpStrike)
        {
            string sRet = com.bravoro.zendetro.util.Const.getBuySellStr(BuySell);
            if (this.isOption())
            {
                sRet += " " + com.bravoro.zendetro.util.Const.GetOptionDescription(PutCall);
                if (showExpStrike)
                    sRet += " " + com.bravoro.zendetro.util.Const.getExpDay(ExpYear, ExpMonth, ExpDay) + 
                        " " + com.bravoro.zendetro.util.Resources.getResource("month." + ExpMonth) + " " + ExpYear + " strike " + StrikePrice;
            }
            return sRet;
        }
        #endregion

        #region OTE utils
        private int FExpYear;
        private int FExpMonth;
        private int FExpDay;
        private float FStrikePrice;
        private int FPutCall;
        protected int FOrderGroupId;

        public int ExpYear { get { return FExpYear; } set { FExpYear = value; } }
        public int ExpDay { get { return FExpDay; } set { FExpDay = value; } }
        public int ExpMonth { get { return FExpMonth; } set { FExpMonth = value; } }
        public float StrikePrice { get { return FStrikePrice; } set { FStrikePrice = value; } }
        public virtual void initPositionCalculator(float price, long amountExp1) { }
        public int PutCall { get { return FPutCall; } set { FPutCall = value; } }
        #endregion
        /// <summary>
        /// Group ids 0 and 1 both mean not in a group; any other id marks the order as a group
        /// part.
        /// </summary>
        public bool IsGroupPart { get { return (FOrderGroupId != 0 && FOrderGroupId != 1); } }
        public int OrderGroupId { get { return FOrderGroupId; } set { FOrderGroupId = value; } }


        /// <summary>
        /// A non-empty token wins. Otherwise the order number is used, with the group id in
        /// parentheses for a group part, so order 123 in group 5 reads "123 (5)".
        /// </summary>
        public string FullOrderId
        {
            get {
                if (String.IsNullOrEmpty(fToken))
                {
                    string constOrderNumber = fOrderNumber;
                    if (IsGroupPart)
                        constOrderNumber += string.Format(" ({0})", FOrderGroupId);
                    return constOrderNumber;
                }
                return fToken; 
            }
        }
	}
}
