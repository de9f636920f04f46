/*
 * Holds one option quote: prices, sizes, expiry parts, the put/call kind and the greeks, each kept
 * in a plain field behind a get/set property. The constructor tags every new instance with message
 * code 104 and the options type. Change is computed from Last and PrevClose when read, and is
 * never stored. Cloning runs GetClone then CopyMessageTo, which copies the QuoteMessage fields
 * first and then the fields of this class.
 */
using System;

namespace com.bravoro.zendetro.message
{
	/// <summary>
	/// Option quote message: message code 104 with Type QUOTE_OPTIONS. PutCall holds one of the
	/// OPTION_ constants.
	/// </summary>
	[Serializable]
	public class Quote4Message : QuoteMessage
	{
		/// <summary>
		/// The quote service (and Type) this message carries; subscriptions are made per service.
		/// </summary>
		public const int Service = QUOTE_OPTIONS;

		/// <summary>
		/// In these four values, even numbers are calls and odd numbers are puts, and 2 and 3 are
		/// the binary kinds. PutCall does not check its value, so any int is kept as given.
		/// </summary>
		public const int OPTION_CALL_VANILLA = 0;
		public const int OPTION_PUT_VANILLA = 1;
		public const int OPTION_CALL_BINARY = 2;
		public const int OPTION_PUT_BINARY = 3;

		String fUnderlier;
		float fStrikePrice;
		/// <summary>
		/// Expiry is kept as three separate ints with no range check. Nothing here joins them into
		/// a date, so a month of 13 is stored as it is.
		/// </summary>
		int fExpMonth;
		int fExpYear;
		int fExpDay;
		float fLast;
		float fBid;
		float fAsk;
		int fBidSize;
		int fAskSize;
		float fPrevClose;
		float fHigh;
		float fLow;
		int fLastSize;
		int fVolume;
		int fTick;
		float fOpen;
		float fMiddleSpot1;
		float fVolatility1;
		/// <summary>
		/// Until it is set, this holds default(DateTime), which is DateTime.MinValue.
		/// </summary>
		DateTime fUTCDateTime;
		int fOpenInterest;
		int fPutCall;
		float fDelta;
		float fRho;
		float fGamma;
		float fTheta;
		float fVega;

		public String Underlier
		{
			get
			{
				return fUnderlier;
			}
			set
			{
				fUnderlier = value;
			}
		}

		public float StrikePrice
		{
			get
			{
				return fStrikePrice;
			}
			set
			{
				fStrikePrice = value;
			}
		}

		public int ExpMonth
		{
			get
			{
				return fExpMonth;
			}
			set
			{
				fExpMonth = value;
			}
		}

		public int ExpYear
		{
			get
			{
				return fExpYear;
			}
			set
			{
				fExpYear = value;
			}
		}

		public int ExpDay
		{
			get
			{
				return fExpDay;
			}
			set
			{
				fExpDay = value;
			}
		}

		public float Last
		{
			get
			{
				return fLast;
			}
			set
			{
				fLast = value;
			}
		}

		public float Bid
		{
			get
			{
				return fBid;
			}
			set
			{
				fBid = value;
			}
		}

		public float Ask
		{
			get
			{
				return fAsk;
			}
			set
			{
				fAsk = value;
			}
		}

		public int BidSize
		{
			get
			{
				return fBidSize;
			}
			set
			{
				fBidSize = value;
			}
		}

		public int AskSize
		{
			get
			{
				return fAskSize;
			}
			set
			{
				fAskSize = value;
			}
		}

		public float PrevClose
		{
			get
			{
				return fPrevClose;
			}
			set
			{
				fPrevClose = value;
			}
		}

		public float High
		{
			get
			{
				return fHigh;
			}
			set
			{
				fHigh = value;
			}
		}

		public float Low
		{
			get
			{
				return fLow;
			}
			set
			{
				fLow = value;
			}
		}

		public int LastSize
		{
			get
			{
				return fLastSize;
			}
			set
			{
				fLastSize = value;
			}
		}

		public int Volume
		{
			get
			{
				return fVolume;
			}
			set
			{
				fVolume = value;
			}
		}

		public int Tick
		{
			get
			{
				return fTick;
			}
			set
			{
				fTick = value;
			}
		}

		public float Open
		{
			get
			{
				return fOpen;
			}
			set
			{
				fOpen = value;
			}
		}

		/// <summary>
		/// This property is backed by fMiddleSpot1, and CopyMessageTo copies that field directly.
		/// </summary>
		public float MiddleSpot
		{
			get
			{
				return fMiddleSpot1;
			}
			set
			{
				fMiddleSpot1 = value;
			}
		}

		public float Volatility
		{
			get
			{
				return fVolatility1;
			}
			set
			{
				fVolatility1 = value;
			}
		}

		/// <summary>
		/// Last minus previous close, rounded to 4 decimals. For example, 12.5 - 12.25 gives 0.25.
		/// </summary>
		public virtual float Change
		{
			get
			{
				// The float difference is widened to double, rounded with the default to-even
				// midpoint rule, and narrowed back to float. So 0.00005 rounds to 0.0000 rather
				// than 0.0001, and the float result may not be exactly four decimals.
				return Convert.ToSingle(Math.Round(Last - PrevClose, 4));
			}
		}

		public DateTime UTCDateTime
		{
			get
			{
				return fUTCDateTime;
			}
			set
			{
				fUTCDateTime = value;
			}
		}

		public int OpenInterest
		{
			get
			{
				return fOpenInterest;
			}
			set
			{
				fOpenInterest = value;
			}
		}

		public int PutCall
		{
			get
			{
				return fPutCall;
			}
			set
			{
				fPutCall = value;
			}
		}


    public Quote4Message()
		{
			// These are only starting values. CopyMessageTo on a clone overwrites Type with the
			// source's value through the base copy.
			Code = 104;
			Type = QUOTE_OPTIONS;
		}

    public float Delta
    {
      get
      {
        return fDelta;
      }
      set
      {
        fDelta = value;
      }
    }
    public float Rho
    {
      get
      {
        return fRho;
      }
      set
      {
        fRho = value;
      }
    }
    public float Gamma
    {
      get
      {
        return fGamma;
      }
      set
      {
        fGamma = value;
      }
    }
    public float Theta
    {
      get
      {
        return fTheta;
      }
      set
      {
        fTheta = value;
      }
    }
    public float Vega
    {
      get
      {
        return fVega;
      }
      set
      {
        fVega = value;
      }
    }

    /// <summary>
    /// msg must be a Quote4Message or the cast throws. The base copy runs first, then every option
    /// field, so clones carry both levels.
    /// </summary>
    public override void CopyMessageTo(Message msg)
    {
      // The cast runs before the base copy, so a message of the wrong type fails before any field
      // of msg is written.
      Quote4Message q = (Quote4Message)msg;
      base.CopyMessageTo(msg);
      q.fUnderlier = fUnderlier;
      q.fStrikePrice = fStrikePrice;
      q.fExpMonth = fExpMonth;
      q.fExpYear = fExpYear;
      q.fExpDay = fExpDay;
      q.fLast = fLast;
      q.fBid = fBid;
      q.fAsk = fAsk;
      q.fBidSize = fBidSize;
      q.fAskSize = fAskSize;
      q.fPrevClose = fPrevClose;
      q.fHigh = fHigh;
      q.fLow = fLow;
      q.fLastSize = fLastSize;
      q.fVolume = fVolume;
      q.fTick = fTick;
      q.fOpen = fOpen;
      q.fMiddleSpot1 = fMiddleSpot1;
      q.fVolatility1 = fVolatility1;
      // The copy is rebuilt from Ticks alone, so its Kind becomes Unspecified even when the source
      // was marked Utc.
      q.fUTCDateTime = new DateTime(fUTCDateTime.Ticks);
      q.fOpenInterest = fOpenInterest;
      q.fPutCall = fPutCall;
      // The greeks go through their properties rather than their fields. The effect is the same,
      // because each setter only assigns.
      q.Delta = Delta;
      q.Rho  = Rho;
      q.Theta  = Theta;
      q.Vega = Vega;
      q.Gamma = Gamma;
    }
    /// <summary>
    /// Overridden so cloning keeps the derived type; the base GetClone would build a plain
    /// QuoteMessage.
    /// </summary>
    public override QuoteMessage GetClone()
    {
      // The fresh instance starts with code 104 and QUOTE_OPTIONS from the constructor before the
      // copy fills in the source's values.
      Quote4Message quote = new Quote4Message();
      CopyMessageTo(quote);
      return quote;
    }

  }
}
