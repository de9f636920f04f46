/*
 * A cache record for one order-history event, keyed by token and event name. FillOrderHistory
 * loads it from an OrderHistoryMessage, resolving the account and instrument through the data
 * cache first, and copies nothing unless both resolve. GetCopy makes a duplicate whose event name
 * gets a "$Copy" suffix, so its Key differs from the source's and both can share one cache.
 * LinkToCopy holds a reference to another OrderHistory, which GetCopy does not set.
 */
using System;

namespace com.bravoro.zendetro.cache
{
	/// <summary>
	/// Summary description for OrderHistory.
	/// </summary>
	public class OrderHistory : DataCacheBusinessObject
	{
		/// <summary>Order types of the stop-loss and take-profit entries (Const.VALUE_SLTP_STOP / VALUE_SLTP_LIMIT).</summary>
		public const int TYPE_SL_ORDER = com.bravoro.zendetro.util.Const.VALUE_SLTP_STOP;
		public const int TYPE_TP_ORDER = com.bravoro.zendetro.util.Const.VALUE_SLTP_LIMIT;
        #region Class methods

        /// <summary>
        /// Gets string identifier for order history object.
        /// </summary>
        public static string GetKey(string token, string ev)
        {
            // Token "T1" with event "Live" gives the key "T1$Live".
            return token + "$" + ev;
        }

        /// <summary>
        /// Gets string identifier for order history object.
        /// </summary>
        public static string GetKey(com.bravoro.zendetro.message.OrderHistoryMessage ordHistMsg)
        {
            return GetKey(ordHistMsg.Token, ordHistMsg.Event);
        }

        /// <summary>
        /// Gets string identifier for copy order history object.
        /// </summary>
        public static string GetKeyCopy(string key)
        {
            // Appends "$Copy", so "Live" becomes "Live$Copy".
            return key + "$Copy";
        }
        
        #endregion //Class methods

        #region Private fields
		private Account fAccount;
		private IInstrument fInstrument;
		private int fBuySell;
		private int fCapacity;
		private DateTime fDate;
		private float fDiscPrice;
		private int fDisplayQuantity;
		private string fEvent = "";
		private string fMessage = "";
		private string fOrderNumber = "";
		private int fOrderType;
		private string fPrefMMID = "";
		private	float fPrice;
		private float fQuantity;
		private string fRoute = "";
		private string fRemoteId = "";
		private double fStopLimit;
		private DateTime fTime;
		private DateTime fUTCDateTime;
		private int fTimeInForce;
		private string fTraderId = "";
		private string fToken = "";
		private int fVolumeType;
        #endregion //Private fields

        #region Public methods
		public bool Alive
		{
			// Only the exact event "Live" counts, so a copy whose event is "Live$Copy" is not
			// Alive.
			get { return fEvent == "Live"; }
		}

		public string Key
		{
			// Computed on each read, so setting Token or Event changes the key the record should
			// be stored under.
			get { return OrderHistory.GetKey(fToken, fEvent); }
		}

		public Account Account
		{
			get { return fAccount; }
		    set { fAccount = value; }
		}
		public IInstrument Instrument
		{
			get { return fInstrument; }
			set { fInstrument = value; }
		}
		public int BuySell
		{
			get {return fBuySell;}
			set { fBuySell = value; }
		}

		public int Capacity
		{
			get { return fCapacity; }
			set { fCapacity = value; }

		}

		public DateTime Date
		{
			get { return fDate; }
			set { fDate = value; }

		}

		public float DiscPrice
		{
			get { return fDiscPrice; }
			set { fDiscPrice = value; }

		}

		public int DisplayQuantity
        {
			get { return fDisplayQuantity; }
			set { fDisplayQuantity = value; }

		}

		public string Event
		{
			get { return fEvent; }
			set { fEvent = value; }

		}

		public string Message
        {
			get { return fMessage; }
			set { fMessage = value; }

		}

		public string OrderNumber
        {
			get { return fOrderNumber; }
			set { fOrderNumber = value; }

		}
		
		public int OrderType {
			get { return fOrderType; }
			set { fOrderType = value; }

		}

		public string PrefMMID {
			get { return fPrefMMID; }
			set { fPrefMMID = value; }

		}

		public float Price {
			get { return fPrice; }
			set { fPrice = value; }

		}

		public float Quantity {
			get { return fQuantity; }
			set { fQuantity = value; }

		}
		public string Route {
			get { return fRoute; }
			set { fRoute = value; }

		}

		public string RemoteId {
			get { return fRemoteId; }
			set { fRemoteId = value; }

		}

		public double StopLimit {
			get { return fStopLimit; }
			set { fStopLimit = value; }

		}

		public DateTime Time {
			get { return fTime; }
			set { fTime = value; }

		}
		public DateTime UTCDateTime {
			get { return fUTCDateTime; }
			set { fUTCDateTime = value; }

		}

		public int TimeInForce {
			get { return fTimeInForce; }
			set { fTimeInForce = value; }

		}

		public string TraderId {
			get { return fTraderId; }
			set { fTraderId = value; }

		}

		public string Token {
			get { return fToken; }
			set { fToken = value; }

		}

		public int VolumeType {
			get { return fVolumeType; }
			set { fVolumeType = value; }

		}

        /// <summary>
        /// Stored only; neither FillOrderHistory nor GetCopy sets it.
        /// </summary>
        public OrderHistory LinkToCopy
        {
            get { return fLinkToCopy; }
            set { fLinkToCopy = value; }
        }

        #endregion //Public methods

        #region Constructors
		public OrderHistory(BaseDataCache dataCache) : base (dataCache) {
		}
		#endregion //Constructors

        #region Public methods
		/// <summary>
		/// Finds the account by number, then by treating the same value as a user login; returns
		/// false with no field changed when no account is found, or when the symbol is empty or
		/// names no instrument.
		/// </summary>
		public bool FillOrderHistory(BaseDataCache dataCache, com.bravoro.zendetro.message.OrderHistoryMessage msg) {

			Account newAccount = dataCache.GetAccountByNumber (msg.Account);
			if (newAccount == null) {
				User msgUser = dataCache.getUserByLogin (msg.Account);
				if (msgUser != null) {
					newAccount = msgUser.Account;
				}
			}
			if (newAccount == null) {
				return false;
			}

			IInstrument newInstrument = null;
			if (msg.Symbol != "") {
				newInstrument = dataCache.getInstrumentByName (msg.Symbol);
			}
			if (newInstrument == null) {
				return false;
			}

			fAccount = newAccount;
			fInstrument = newInstrument;

			fBuySell = msg.BuySell;
			fCapacity = msg.Capacity;
			fDate = msg.Date;
			fDiscPrice = msg.DiscPrice;
			fDisplayQuantity = msg.DisplayQuantity;
			fEvent = msg.Event;
			fMessage = msg.Message;
			fOrderNumber = msg.OrderNumber;
			fOrderType = msg.OrderType;
			fPrefMMID = msg.PrefMMID;
			fPrice = msg.Price;
			fQuantity = msg.Quantity;
			fRoute = msg.Route;
			fRemoteId = msg.RemoteId;
			fStopLimit = msg.StopLimit;
			fTime = msg.Time;
			// For this order type, when the cache holds a position whose id is the order number,
			// Time is taken from that position's UTCDateTime; otherwise it keeps msg.Time.
			if (msg.OrderType == 10031) { // for executed close orders set open time
				Position position = dataCache.getPositionById(msg.OrderNumber);
				if (position != null) {
					fTime = position.UTCDateTime;
				}
			}
			fUTCDateTime = msg.UTCDateTime;
			fTimeInForce = msg.TimeInForce;
			fTraderId = msg.TraderId;
			fToken = msg.Token;
			fVolumeType = msg.VolumeType;
			return true;
		}
        /// <summary>
        /// Account and instrument references are shared with the source, not cloned; the event gets
        /// the copy suffix, so "T1$Live" becomes "T1$Live$Copy" as the copy's key.
        /// </summary>
        public OrderHistory GetCopy()
        {
            OrderHistory ret = new OrderHistory(this.DataCache);
            ret.fAccount = Account;
            ret.fInstrument = fInstrument;
            ret.fBuySell = BuySell;
            ret.fCapacity = Capacity;
            ret.fDate = Date;
            ret.fDiscPrice = DiscPrice;
            ret.fDisplayQuantity = DisplayQuantity;
            ret.fEvent = OrderHistory.GetKeyCopy(Event);
            ret.fMessage = Message;
            ret.fOrderNumber = OrderNumber;
            ret.fOrderType = OrderType;
            ret.fPrefMMID = PrefMMID;
            ret.fPrice = Price;
            ret.fQuantity = Quantity;
            ret.fRoute = Route;
            ret.fRemoteId = RemoteId;
            ret.fStopLimit = StopLimit;
            ret.fTime = Time;
            ret.fUTCDateTime = UTCDateTime;
            ret.fTimeInForce = TimeInForce;
            ret.fTraderId = TraderId;
            ret.fToken = Token;
            ret.fVolumeType = VolumeType;
            return ret;
	    }

        #endregion //Public methods

        #region Private field
        private OrderHistory fLinkToCopy;
        #endregion //Private field
	}
}
