/*
 * Holds a level-1 quote: bid and ask prices and sizes, high and low, last price, volume, time, and
 * option-contract fields. Change, percent change, range and tick direction are not stored; they
 * are computed on each read from the stored prices. The Bid, Ask, Date and BidSize setters also
 * write the inherited fields cBid, cAsk, cTime and cSize. CopyMessageTo copies the base state and
 * then each field into another Quote1Message, and GetClone uses it to fill a new instance.
 */
using System;

namespace com.bravoro.zendetro.message
{
	[Serializable]
	public class Quote1Message : QuoteMessage
	{
		/// <summary>
		/// The quote service (and Type) this message carries; subscriptions are made per service.
		/// </summary>
		public const int Service = QUOTE_LEVEL1;

		public virtual Single Bid
		{
			get{return this.bid;}
			set{this.cBid = value; this.bid = value;}
		}

		public virtual Single Ask
		{
			get{return this.ask;}
			set{this.cAsk = value; this.ask = value;}
		}

		private float crossPrice = 1.0f;

		public virtual Single High
		{
			get{return this.high;}
			set{this.high = value;}
		}

		public virtual Single Low
		{
			get{return this.low;}
			set{this.low = value;}
		}

		/// <summary>
		/// The field starts at 1, and the setter ignores zero or negative values, so VolumeTotal
		/// keeps the last positive value it was given.
		/// </summary>
		private int volumeTotal = 1;
		public virtual Int32 VolumeTotal
		{
			get{return this.volumeTotal;}
			set
			{
				if(value > 0)
				{
					this.volumeTotal = value;
				}
			}
		}

		public Single PrevClose
		{
			get{return this.prevClose;}
			set{this.prevClose = value;}
		}

		public virtual float LastPice
		{
			get{return this.lastPrice;}
			set{this.lastPrice = value;}
		}

		public virtual Single Change
		{
			get{
				// The last price replaces the bid only when the bid is zero and the last price is
				// positive. For example, Bid 0, LastPice 10.5 and PrevClose 10 give 0.5. Without a
				// positive PrevClose the result is 0.
				float lastC = (this.Bid==0 && this.LastPice>0)?this.LastPice:this.Bid;
				if(this.PrevClose > 0)
					return (float)Math.Round(lastC - this.PrevClose, 4);
				return 0;
				}
			set{
				}
		}
		public virtual Single ChangePr 
		{
			get
			{
				// This uses the same choice of price as Change. 10.5 against a PrevClose of 10
				// gives 5.00. The PrevClose > 0 test also prevents division by zero.
				float lastC = (this.Bid==0 && this.LastPice>0)?this.LastPice:this.Bid;
				if(this.PrevClose > 0)
					return (float)Math.Round(((lastC - this.PrevClose)/this.PrevClose)*100, 2);
				return 0;
			}
			set
			{
			}
		}

		public float NetChange
		{
			get{return this.netChange;}
			set{this.netChange = value;}
		}

		public float NetChangePercent
		{
			get{return this.netChangePercent;}
			set{this.netChangePercent = value;}
		}

		public float CrossPrice
		{
			get{return this.crossPrice;}
			// A zero is replaced by 1, so CrossPrice, which defaults to 1.0, is never zero.
			set{this.crossPrice = value; if(crossPrice == 0) crossPrice=1;}
		}

		public int RawVolumeTotal
		{
			get{return this.volumeTotal;}
		}

		public virtual float Range
		{
			get{return this.High - this.Low;}
		}

		public virtual float RangePr
		{
			get{
				// Range is taken as a percentage of High: High 20 and Low 18 give 10.00. If High
				// is not positive the result is 0.
				if(this.High > 0)
					return (float)Math.Round((this.Range/this.High)*100, 2);
				return 0;
				}
		}
		public virtual String Tick
		{
			get
			{
				// A Change of 0, which includes the case where PrevClose is unset, yields "=".
				if(this.Change > 0)
					return "^";
				if(this.Change < 0)
					return "v";
				return "=";
				
			}
		}
		public virtual System.DateTime Date
		{
			get{return this.date;}
			set{this.date = value; this.cTime = value;}
		}
		public virtual string DateStr
		{
			// Parts are not zero-padded, and seconds follow a dot instead of a colon.
			get{return this.date.Year+"."+this.date.Month
					  +"."+this.date.Day+" "+this.date.Hour+":"+this.date.Minute
					  +"."+this.date.Second;}
		}
		public string Market="";
		public string Company="";
		public string Underlier="";
		
		public int BidSize
		{
			get{return this.bidSize;}
			set{
				this.cSize = value; 
				this.bidSize = value;
			}
		}

		public int AskSize
		{
			get{return this.askSize;}
			set{this.askSize = value;}
		}
		
		public int LastSize
		{
			get{return this.lastSize;}
			set{this.lastSize = value;}
		}

		private float prevClose = 0;
		private float netChange = 0;
		private 	float netChangePercent;
		private float bid=0;
		private float ask=0;
		private float high=0;
		private float low=0;
		private float lastPrice=0;
		private int bidSize=0;
		private System.DateTime date;
		private int askSize=0;
		public int lastSize=0;
		public int Flags=0;
		// Flags: firm (S), non-firm (M) quote, or both.
		public const int FLAGS_FIRM = 1;
		public const int FLAGS_NONFIRM = 2;
		public const int FLAGS_FIRMNONFIRM = FLAGS_FIRM | FLAGS_NONFIRM;
		public int ContractSize=0;
		public int PutCall=0;
		public int ExpMonth=0;
		public int ExpYear=0;
		public float Open=0;
		public float MarginMult=0;
		public float StrikePrice=0;

		public Quote1Message()
		{
			this.Code = 1;
			this.Type = 1;
		}

		public Quote1Message(string symbol):this()
		{
			this.symbol = symbol;
		}

		public override void CopyMessageTo(Message msg)
		{
			// The cast runs before anything is copied, so a message of another type throws
			// InvalidCastException and leaves the target unchanged.
			Quote1Message q = (Quote1Message)msg;
			base.CopyMessageTo (msg);
			// Bid, ask, bid size and date are written directly to fields, so the target's cBid,
			// cAsk, cSize and cTime are not set by these lines.
			q.bid = this.bid;
			q.ask = this.ask;
			q.high = this.high;
			q.low = this.low;
			q.lastPrice = this.lastPrice;
			q.volumeTotal = this.volumeTotal;
			q.bidSize = this.bidSize;
			// The DateTime(long) constructor keeps the ticks but not the Kind, so the copy's Kind
			// is Unspecified.
			q.date = new System.DateTime(this.date.Ticks);
			q.AskSize = this.askSize;
			q.LastSize = this.lastSize;
			q.Flags = this.Flags;
			q.ContractSize = this.ContractSize;
			q.PutCall = this.PutCall;
			q.ExpMonth = this.ExpMonth;
			q.ExpYear = this.ExpYear;
			q.PrevClose = this.PrevClose;
			q.Open = this.Open;
			q.MarginMult = this.MarginMult;
			q.Market = this.Market;
			q.Company = this.Company;
			q.Underlier = this.Underlier;
			q.StrikePrice = this.StrikePrice;
			q.NetChangePercent = this.NetChangePercent;
			q.NetChange = this.NetChange;
			q.CrossPrice = this.CrossPrice;
		}

		public override QuoteMessage GetClone()
		{
			// The clone is built with the parameterless constructor, so Code and Type start at 1
			// before the copy.
			Quote1Message m = new Quote1Message();
			this.CopyMessageTo(m);
			return m;
		}

	}
}
