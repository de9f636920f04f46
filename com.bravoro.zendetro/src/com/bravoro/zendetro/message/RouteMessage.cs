namespace com.bravoro.zendetro.message
{
	/// <summary>
	/// Client->Server. RouteMessage is used to request the link routing for some exchanges and instruments
	/// This message contains routing information (supported order types, name, commission id) for the sent exchanges.
	/// </summary>
	public class RouteMessage : com.bravoro.zendetro.message.Message
	{
		/// <summary>
		/// Each flag defaults to false, so a route allows an order type or time-in-force only when
		/// the flag is set explicitly.
		/// </summary>
		private bool allowConditional;
		private bool allowCoveredCalls;
		private bool allowDay;
		private bool allowDayNB;
		private bool allowDayPlus;
		private bool allowDiscReserve;
		private bool allowDiscretionary;
		private bool allowGTC;
		private bool allowGTX;
		private bool allowIOC;
		private bool allowFOC;
		private bool allowLOC;
		private bool allowLOO;
		private bool allowMarket;
		private bool allowMOC;
		private bool allowMOO;
		private bool allowOptionFutures;
		private bool allowPegged;
		private bool allowPref;
		private bool allowReplace;
		private bool allowReserve;
		private bool allowStop;
		private bool allowStopLimit;
		private bool allowTimeTriggered;
		private bool allowTrailingStop;
		private bool allowTTO;
		private bool allowVWAP;
		private string name;
		private int commissionId;
		private string exchanges;

		/// <summary>
		/// True if conditional order type(s) are allowed for this route.
		/// </summary>
		public bool AllowConditional
		{
			get
			{
				return allowConditional;
			}
			set
			{
				allowConditional = value;
			}
		}

		/// <summary>
		/// True if covered call order type is allowed for this route.
		/// </summary>
		public bool AllowCoveredCalls
		{
			get
			{
				return allowCoveredCalls;
			}
			set
			{
				allowCoveredCalls = value;
			}
		}

		/// <summary>
		/// True if day time-in-force is allowed for this route.
		/// </summary>
		public bool AllowDay
		{
			get
			{
				return allowDay;
			}
			set
			{
				allowDay = value;
			}
		}
		/// <summary>
		/// Day-NB is one of the time-in-force flags checked by IsTIFExist.
		/// </summary>
		public bool AllowDayNB
		{
			get
			{
				return allowDayNB;
			}
			set
			{
				allowDayNB = value;
			}
		}
		/// <summary>
		/// Day-plus is one of the time-in-force flags checked by IsTIFExist.
		/// </summary>
		public bool AllowDayPlus
		{
			get
			{
				return allowDayPlus;
			}
			set
			{
				allowDayPlus = value;
			}
		}
		public bool AllowDiscReserve
		{
			get
			{
				return allowDiscReserve;
			}
			set
			{
				allowDiscReserve = value;
			}
		}
		public bool AllowDiscretionary
		{
			get
			{
				return allowDiscretionary;
			}
			set
			{
				allowDiscretionary = value;
			}
		}

		/// <summary>
		/// True if GTC time-in-force is allowed for this route
		/// </summary>
		public bool AllowGTC
		{
			get
			{
				return allowGTC;
			}
			set
			{
				allowGTC = value;
			}
		}
		/// <summary>
		/// GTX is one of the time-in-force flags checked by IsTIFExist.
		/// </summary>
		public bool AllowGTX
		{
			get
			{
				return allowGTX;
			}
			set
			{
				allowGTX = value;
			}
		}

		/// <summary>
		/// True if IOC time-in-force is allowed for this route
		/// </summary>
		public bool AllowIOC
		{
			get
			{
				return allowIOC;
			}
			set
			{
				allowIOC = value;
			}
		}
		/// <summary>
		/// FOC is not part of IsTIFExist, so a route that allows only FOC reports no time-in-force.
		/// </summary>
		public bool AllowFOC
		{
			get
			{
				return allowFOC;
			}
			set
			{
				allowFOC = value;
			}
		}

		/// <summary>
		/// True if Limit-On-Close order type(s) is allowed for this route
		/// </summary>
		public bool AllowLOC
		{
			get
			{
				return allowLOC;
			}
			set
			{
				allowLOC = value;
			}
		}

		/// <summary>
		/// True if Limit-On-Open order type(s) is allowed for this route
		/// </summary>
		public bool AllowLOO
		{
			get
			{
				return allowLOO;
			}
			set
			{
				allowLOO = value;
			}
		}

		/// <summary>
		/// True if Market order type(s) is allowed for this route
		/// </summary>
		public bool AllowMarket
		{
			get
			{
				return allowMarket;
			}
			set
			{
				allowMarket = value;
			}
		}

		/// <summary>
		/// True if Market-On-Close order type(s) is allowed for this route
		/// </summary>
		public bool AllowMOC
		{
			get
			{
				return allowMOC;
			}
			set
			{
				allowMOC = value;
			}
		}

		/// <summary>
		/// True if Market-On-Open order type(s) is allowed for this route
		/// </summary>
		public bool AllowMOO
		{
			get
			{
				return allowMOO;
			}
			set
			{
				allowMOO = value;
			}
		}
		public bool AllowOptionFutures
		{
			get
			{
				return allowOptionFutures;
			}
			set
			{
				allowOptionFutures = value;
			}
		}
		public bool AllowPegged
		{
			get
			{
				return allowPegged;
			}
			set
			{
				allowPegged = value;
			}
		}
		public bool AllowPref
		{
			get
			{
				return allowPref;
			}
			set
			{
				allowPref = value;
			}
		}
		public bool AllowReplace
		{
			get
			{
				return allowReplace;
			}
			set
			{
				allowReplace = value;
			}
		}
		public bool AllowReserve
		{
			get
			{
				return allowReserve;
			}
			set
			{
				allowReserve = value;
			}
		}
		public bool AllowStop
		{
			get
			{
				return allowStop;
			}
			set
			{
				allowStop = value;
			}
		}
		public bool AllowStopLimit
		{
			get
			{
				return allowStopLimit;
			}
			set
			{
				allowStopLimit = value;
			}
		}
		public bool AllowTimeTriggered
		{
			get
			{
				return allowTimeTriggered;
			}
			set
			{
				allowTimeTriggered = value;
			}
		}
		public bool AllowTrailingStop
		{
			get
			{
				return allowTrailingStop;
			}
			set
			{
				allowTrailingStop = value;
			}
		}
		public bool AllowTTO
		{
			get
			{
				return allowTTO;
			}
			set
			{
				allowTTO = value;
			}
		}
		public bool AllowVWAP
		{
			get
			{
				return allowVWAP;
			}
			set
			{
				allowVWAP = value;
			}
		}
		public string Name
		{
			get
			{
				return name;
			}
			set
			{
				name = value;
			}
		}
		public int CommissionId
		{
			get
			{
				return commissionId;
			}
			set
			{
				commissionId = value;
			}
		}
		/// <summary>
		/// Exchanges is a single string, not a list; any separator between exchanges is set by the
		/// code that fills it.
		/// </summary>
		public string Exchanges
		{
			get
			{
				return exchanges;
			}
			set
			{
				exchanges = value;
			}
		}
		/// <summary>
		/// True when at least one of Day, DayNB, DayPlus, GTC, GTX or IOC is allowed. FOC, LOC,
		/// LOO, MOC and MOO do not count. A route with only MOC set returns false.
		/// </summary>
		public bool IsTIFExist
		{
			get
			{
				return AllowDay || AllowDayNB || AllowDayPlus || AllowGTC || AllowGTX || AllowIOC;
			}
		}

		/// <summary>
		/// The code 105 is set here as a literal, while the other messages use named CODE_
		/// constants. It has to match the code the other side expects for this message.
		/// </summary>
		public RouteMessage() : base()
		{
			Code = 105;
		}
	}
}
