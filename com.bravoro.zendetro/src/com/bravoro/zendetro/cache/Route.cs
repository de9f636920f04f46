namespace com.bravoro.zendetro.cache
{
	using System;
	using System.Windows.Forms;
	using com.bravoro.zendetro.message;
    using com.bravoro.zendetro.util;
	using com.bravoro.zendetro.cash;

	/// <summary>
	/// Route.
	/// </summary>
	public class Route
    {

		#region Member Variables ------------------

		private int commissionId = 0;

		/// <summary>
        /// route can be covered calls
        /// </summary>
        public bool AllowCoveredCalls = false;
        /// <summary>
        /// route can be pref
        /// </summary>
        public bool AllowPref = false;
        /// <summary>
        /// route can be replace
        /// </summary>
        public bool AllowReplace = false;
        /// <summary>
        /// route can be timetriggered
        /// </summary>
        public bool AllowTimeTriggered = false;

		/// <summary>
        /// route can be Market
        /// </summary>
        public bool AllowMarket = false;
        /// <summary>
        /// route can be Stop
        /// </summary>
        public bool AllowStop = false;
        /// <summary>
        /// route can be StopLimit
        /// </summary>
        public bool AllowStopLimit = false;
        /// <summary>
        /// route can be Reserve
        /// </summary>
        public bool AllowReserve = false;
        /// <summary>
        /// route can be Discretionary
        /// </summary>
        public bool AllowDiscretionary = false;
        /// <summary>
        /// route can be DiscReserve
        /// </summary>
        public bool AllowDiscReserve = false;
        /// <summary>
        /// route can be MarketOnClose
        /// </summary>
        public bool AllowMOC = false;
        /// <summary>
        /// route can be MarketOnOpen
        /// </summary>
        public bool AllowMOO = false;
        /// <summary>
        /// route can be LimitOnClose
        /// </summary>
        public bool AllowLOC = false;
        /// <summary>
        /// route can be LimitOnOpen
        /// </summary>
        public bool AllowLOO = false;
        /// <summary>
        /// route can be Pegged
        /// </summary>
        public bool AllowPegged = false;
        /// <summary>
        /// route can be VWAP
        /// </summary>
        public bool AllowVWAP = false;
        /// <summary>
        /// route can be Conditional
        /// </summary>
        public bool AllowConditional = false;
		/// <summary>
        /// route can be Time Trigger Order
        /// </summary>
        public bool AllowTTO = false;
        /// <summary>
        /// route can be TrailingStop
        /// </summary>
        public bool AllowTrailingStop = false;
        /// <summary>
        /// route can be OptionsFutures
        /// </summary>
        public bool AllowOptionsFutures = false;

		/// <summary>
        /// route can be Day
        /// </summary>
        public bool AllowDay = false;
        /// <summary>
        /// route can be Day+
        /// </summary>
        public bool AllowDayPlus = false;
        /// <summary>
        /// route can be DayNB
        /// </summary>
        public bool AllowDayNB = false;
        /// <summary>
        /// route can be GTC
        /// </summary>
        public bool AllowGTC = false;
        /// <summary>
        /// route can be GTX
        /// </summary>
        public bool AllowGTX = false;
        /// <summary>
        /// route can be IOC
        /// </summary>
        public bool AllowIOC = false;
        /// <summary>
        /// route can be FOC
        /// </summary>
        public bool AllowFOC = false;

		/// <summary>
		/// route can be Single Stop
		/// </summary>
		public bool AllowSingleStop = false;

		/// <summary>
        /// route name
        /// </summary>
        private string strName = "";
        /// <summary>
		///  route exchanges name 
        /// </summary>
        private string strExchanges = "";

        #endregion -------------- Member Variables

		public Route() {}

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="mess">RouteMessage</param>
        public Route(com.bravoro.zendetro.message.RouteMessage mess)
        {
            // Copies the route's name, exchanges and every permission flag from the message; the
            // single stop flag is not set here and stays false.
            Name = mess.Name;
            Exchanges = mess.Exchanges;

			AllowMarket = mess.AllowMarket;
            AllowStop = mess.AllowStop;
            AllowStopLimit = mess.AllowStopLimit;
            AllowReserve = mess.AllowReserve;
            AllowDiscretionary = mess.AllowDiscretionary;
            AllowDiscReserve = mess.AllowDiscReserve;
            AllowMOC = mess.AllowMOC;
            AllowMOO = mess.AllowMOO;
            AllowLOC = mess.AllowLOC;
            AllowLOO = mess.AllowLOO;
            AllowPegged = mess.AllowPegged;
            AllowVWAP = mess.AllowVWAP;
            AllowConditional = mess.AllowConditional;
			AllowTTO =  mess.AllowTTO;
            AllowTrailingStop = mess.AllowTrailingStop;
            AllowOptionsFutures = mess.AllowOptionFutures;
            
			AllowDay = mess.AllowDay;
            AllowDayPlus = mess.AllowDayPlus;
            AllowDayNB = mess.AllowDayNB;
            AllowGTC = mess.AllowGTC;
            AllowGTX = mess.AllowGTX;
            AllowIOC = mess.AllowIOC;
            AllowFOC = mess.AllowFOC;

            AllowCoveredCalls = mess.AllowCoveredCalls;
            AllowPref = mess.AllowPref;
            AllowReplace = mess.AllowReplace;
            AllowTimeTriggered = mess.AllowTimeTriggered;
			CommissionId = mess.CommissionId;
        }

		/// <summary>
		/// Commission key.
		/// </summary>
		public int CommissionId
		{
			get { return commissionId; }
			set { commissionId = value; }
		}

		/// <summary>
        /// the route name
        /// </summary>
        public string Name
        {
            get
            {
                return strName;
            }
            set
            {
                strName = value;
            }
        }

        /// <summary>
        /// the exchanges names
        /// </summary>
        public string Exchanges
        {
            get
            {
                return strExchanges;
            }
            set
            {
                strExchanges = value;
            }
        }

        /// <summary>
        /// to check the route supports the order type
        /// </summary>
        /// <param name="lOrdType">the order type</param>
        /// <returns>whether the type is supported</returns>
        public bool IsAllowableOrderType(long lOrdType)
        {
            switch (lOrdType)
            {
                // This code is accepted on every route, whatever the flags say.
                case 10030:
                    return true;
                case 10031:
                    return AllowMarket;
                case 10032:
                    return AllowStop;
                case 10033:
                    return AllowStopLimit;
                case 10040:
                    return AllowReserve;
                case 10043:
                    return AllowDiscretionary;
                case 10044:
                    return AllowDiscReserve;
                case 10039:
                    return AllowMOC;
                case 10038:
                    return AllowMOO;
                case 10057:
                    return AllowLOC;
                case 10056:
                    return AllowLOO;
                case 10062:
                    return AllowPegged;
                case 10063:
                    return AllowVWAP;
				// Depends on AllowSingleStop, which only direct assignment sets.
				case 10073:
					return this.AllowSingleStop;
                case 10035:
                case 10036:
                    // Both codes share the conditional flag.
                    return AllowConditional;
                case 10037:
                case 10050:
                case 10051:
                case 10052:
                case 10053:
				case 10067:
                    // All these codes are governed by the one TTO flag, not by AllowTimeTriggered.
                    return AllowTTO;
                case 10034:
                case 10054:
                case 10055:
                case 10068:
                    return AllowTrailingStop;
                case 10066:
                    // This code shares the pegged flag with 10062.
                    return AllowPegged;
                case 10064:
                    // Accepted only on the route whose name equals Const.MBTX_NAME and only when
                    // stops are allowed.
                    if (Name == Const.MBTX_NAME && AllowStop)
                        return true;
                    return false;
                case 10065:
                    return AllowTrailingStop;
                case 10058:
                case 10059:
                    return AllowOptionsFutures;
                // Any code not listed is refused.
                default:
                    return false;
            }
        }

        /// <summary>
        /// to check the route supports the Time in Force (TIF)
        /// </summary>
        /// <param name="lTif">the TIF</param>
        /// <returns>whether the TIF is supported</returns>
        public bool IsAllowableTif(long lTif)
        {
            switch (lTif)
            {
                case 10011: return AllowDay;
                case 10009: return AllowDayPlus;
				case 10013: return AllowDayNB;
                case 10008: return AllowGTC;
                case 10012: return AllowGTX;
                case 10010: return AllowIOC;
                // Any TIF code not listed is refused.
                case 11000: return AllowFOC;
                default: return false;
            }
        }

        /// <summary>
        /// to check the route supports the exchange
        /// </summary>
        /// <param name="Exchange">the exchange name</param>
        /// <returns>whether the exchange is supported</returns>
        public bool IsExchangeSupported(String Exchange)
        {
            // A route always supports the exchange of its own name.
            if (Exchange == Name)
                return true;
            // An empty exchange list or an empty request accepts any exchange.
            if (Exchanges == "" || Exchange == "")
                return true;
            // Substring match: a name that is part of a longer one in the list also passes.
            return (Exchanges.IndexOf(Exchange) > -1);
        }
    }
}
