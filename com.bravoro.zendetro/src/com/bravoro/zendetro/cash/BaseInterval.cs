/*
 * Holds one price bar over a time span given in ticks, kept separately for bid, ask and last-trade
 * data. Each field has open, close, high, low, the median, typical and weighted prices derived
 * from them, and a volume. A bar is created from a first quote by a constructor that sets its
 * borders and calls Init. It then grows through Add, which passes matching quotes to AddQuote and
 * returns whether a quote is before, inside or after the bar. Prices sit in one flat array reached
 * by the indexer through CalcIndex, and each path that changes high, low or close recomputes the
 * derived prices. Bars are also written to and read from streams as 120-byte records, packed to
 * and from a 15-element array, merged, and ordered by left time.
 */
using System;
using System.IO;
using com.bravoro.zendetro.message;

namespace com.bravoro.zendetro.cash {
	public class BaseInterval:IComparable {
		/// <summary>
		/// Ticks are 100 ns units, so one second is 10,000,000 ticks and ONE_MINUTE is 600,000,000.
		/// </summary>
		private const long      TICKS_PER_SECOND	= 10000000L;
		private const long      ONE_MINUTE			= TICKS_PER_SECOND*60;
		/// <summary>
		/// Message codes that Add, AddQuote and Init dispatch on: level-one quotes carry bid, ask
		/// and last trade, while trade quotes carry only a trade price and size.
		/// </summary>
		private const int       MSG_QUOTE_L1		= 1;
		private const int       MSG_TRADE_QUOTE_L3	= 103;
		/// <summary>
		/// Positive values are minutes. Period 1440, and periods 1441 to 10080, get calendar
		/// alignment in InitDateTimeBords. Zero gives a zero-length span. A negative value makes a
		/// bar of -FPeriod quotes, counted in FQuoteCounter, whose right edge follows the latest
		/// quote.
		/// </summary>
		protected int		FPeriod				= 1;    // minutes
		/// <summary>
		/// Volumes are summed per field from message sizes and are kept outside FValues, so IsEmpty
		/// does not look at them.
		/// </summary>
		private int			FBidVolume;
		private int			FAskVolume;
		private int			FLastPriceVolume;
		/// <summary>
		/// Borders as DateTime ticks; Validate treats them as the half-open range [FLeftTime,
		/// FRightTime).
		/// </summary>
		protected long		FLeftTime;
		protected long		FRightTime;
		                                            
		/// <summary>
		/// Holds all prices in the layout set by CalcIndex. Init allocates it, so every constructor
		/// must reach Init before the indexer is used.
		/// </summary>
		private double[]	FValues;
		/// <summary>
		/// Number of quotes taken so far; only the negative-period branches of Add read or raise
		/// it.
		/// </summary>
		private int			FQuoteCounter;
		/// <summary>
		/// Set by the static constructor from the enums; their product is the length of FValues.
		/// </summary>
		public static readonly int PRICE_TYPE_COUNT;
		public static readonly int PRICE_FIELD_COUNT;

		#region OHLC like methods
		/// <summary>
		/// The unprefixed OHLC properties read the LastPrice field, so Open returns the same value
		/// as LastPriceOpenPrice.
		/// </summary>
		public double Open {
			get {
				return this[PriceType.Open, FieldType.LastPrice];
			}
		}

		public double Close {
			get {
				return this[PriceType.Close, FieldType.LastPrice];
			}
		}
		public double High {
			get {
				return this[PriceType.High, FieldType.LastPrice];
			}
		}
		public double Low {
			get {
				return this[PriceType.Low, FieldType.LastPrice];
			}
		}
		public double PriceMedian {
			get {
				return this[PriceType.Medium, FieldType.LastPrice];
			}
		}
		public double PriceTypical {
			get {
				return this[PriceType.Typical, FieldType.LastPrice];
			}
		}
		public double PriceWeighted {
			get {
				return this[PriceType.Weihgted, FieldType.LastPrice];
			}
		}

		/// <summary>
		/// This is the last-trade volume, not a sum of bid and ask volumes.
		/// </summary>
		public int Volume {
			get {
				return FLastPriceVolume;
			}
		}

		public double BidOpenPrice {
			get {
				return this[PriceType.Open, FieldType.Bid];
			}
		}

		public double BidClosePrice {
			get {
				return this[PriceType.Close, FieldType.Bid];
			}
		}
		public double BidHighPrice {
			get {
				return this[PriceType.High, FieldType.Bid];
			}
		}
		public double BidLowPrice {
			get {
				return this[PriceType.Low, FieldType.Bid];
			}
		}

		public int BidVolume {
			get {
				return FBidVolume;
			}
		}

		public double BidMedian {
			get {
				return this[PriceType.Medium, FieldType.Bid];
			}
		}
		public double BidTypical {
			get {
				return this[PriceType.Typical, FieldType.Bid];
			}
		}
		public double BidWeighted {
			get {
				return this[PriceType.Weihgted, FieldType.Bid];
			}
		}

		public double AskOpenPrice {
			get {
				return this[PriceType.Open, FieldType.Ask];
			}
		}

		public double AskClosePrice {
			get {
				return this[PriceType.Close, FieldType.Ask];
			}
		}
		public double AskHighPrice {
			get {
				return this[PriceType.High, FieldType.Ask];
			}
		}
		public double AskLowPrice {
			get {
				return this[PriceType.Low, FieldType.Ask];
			}
		}

		public int AskVolume {
			get {
				return FAskVolume;
			}
		}

		public double AskMedian {
			get {
				return this[PriceType.Medium, FieldType.Ask];
			}
		}
		public double AskTypical {
			get {
				return this[PriceType.Typical, FieldType.Ask];
			}
		}
		public double AskWeighted {
			get {
				return this[PriceType.Weihgted, FieldType.Ask];
			}
		}

		public double LastPriceOpenPrice {
			get {
				return this[PriceType.Open, FieldType.LastPrice];
			}
		}

		public double LastPriceClosePrice {
			get {
				return this[PriceType.Close, FieldType.LastPrice];
			}
		}
		public double LastPriceHighPrice {
			get {
				return this[PriceType.High, FieldType.LastPrice];
			}
		}
		public double LastPriceLowPrice {
			get {
				return this[PriceType.Low, FieldType.LastPrice];
			}
		}

		public int LastPriceVolume {
			get {
				return FLastPriceVolume;
			}
		}

		public double LastPriceMedian {
			get {
				return this[PriceType.Medium, FieldType.LastPrice];
			}
		}
		public double LastPriceTypical {
			get {
				return this[PriceType.Typical, FieldType.LastPrice];
			}
		}
		public double LastPriceWeighted {
			get {
				return this[PriceType.Weihgted, FieldType.LastPrice];
			}
		}

		#endregion

		#region Serializaion Routines
		/// <summary>
		/// BitConverter uses the machine's byte order, so a stream is read back correctly only on a
		/// machine with the same endianness.
		/// </summary>
		public static void WriteLong(Stream stream,long value) {
			byte[] bf=BitConverter.GetBytes(value);
			stream.Write(bf,0,bf.Length);
		}

		public static long ReadLong(Stream stream) {
			byte[] bf=new byte[sizeof(long)];
			// The whole value must arrive from this single Read call; fewer bytes, including end
			// of stream, throw instead of returning a partial value.
			int cnt=stream.Read(bf,0,bf.Length);
			if(cnt==bf.Length) {
				return BitConverter.ToInt64(bf,0); 
			} else
				throw new Exception("BaseInterval::ReadLong()  Invalid deserialization. ");
		}

		public static void WriteInt(Stream stream,int value) {
			byte[] bf=BitConverter.GetBytes(value);
			stream.Write(bf,0,bf.Length);
		}

		public static int ReadInt(Stream stream) {
			byte[] bf=new byte[sizeof(int)];
			int cnt=stream.Read(bf,0,bf.Length);
			if(cnt==bf.Length) {
				return BitConverter.ToInt32(bf,0); 
			} else
				throw new Exception("BaseInterval::ReadInt()  Invalid deserialization. ");
		}


		public static void WriteDouble(Stream stream,double value) {
			byte[] bf=BitConverter.GetBytes(value);
			stream.Write(bf,0,bf.Length);
		}

		public static double ReadDouble(Stream stream) {
			byte[] bf=new byte[sizeof(double)];
			int cnt=stream.Read(bf,0,bf.Length);
			if(cnt==bf.Length) {
				return BitConverter.ToDouble(bf,0); 
			} else
				throw new Exception("BaseInterval::ReadDouble.  Invalid deserialization. ");
		}

		public void WriteByte(Stream stream,byte value) {
			stream.WriteByte(value);
		}

		public static byte ReadByte(Stream stream) {
			byte[] b=new byte[1];
			int cnt=stream.Read(b,0,1);
			if(cnt==b.Length) {
				return b[0]; 
		} else
				throw new Exception("BaseInterval::ReadByte.  Invalid deserialization. ");
		}

		/// <summary>
		/// Writes a fixed 120-byte record. It starts with the period int (4 bytes) and the left
		/// time long (8). Then bid, ask and last follow in that order, each as four doubles Open,
		/// Close, High, Low (32) and an int volume (4), so 3 × 36 = 108. Derived prices and
		/// FRightTime are not written. FromStream must read in exactly this order.
		/// </summary>
		public virtual void ToStream(Stream stream) {
			WriteInt(stream,FPeriod);
			WriteLong(stream,FLeftTime);
			WriteDouble(stream,this[PriceType.Open,FieldType.Bid]);
			WriteDouble(stream,this[PriceType.Close,FieldType.Bid]);
			WriteDouble(stream,this[PriceType.High,FieldType.Bid]);
			WriteDouble(stream,this[PriceType.Low,FieldType.Bid]);
			WriteInt(stream,BidVolume);
			WriteDouble(stream,this[PriceType.Open,FieldType.Ask]);
			WriteDouble(stream,this[PriceType.Close,FieldType.Ask]);
			WriteDouble(stream,this[PriceType.High,FieldType.Ask]);
			WriteDouble(stream,this[PriceType.Low,FieldType.Ask]);
			WriteInt(stream,AskVolume);
			WriteDouble(stream,this[PriceType.Open,FieldType.LastPrice]);
			WriteDouble(stream,this[PriceType.Close,FieldType.LastPrice]);
			WriteDouble(stream,this[PriceType.High,FieldType.LastPrice]);
			WriteDouble(stream,this[PriceType.Low,FieldType.LastPrice]);
			WriteInt(stream,LastPriceVolume);
		}

		/// <summary>
		/// Reads the layout that ToStream writes, and needs FValues already allocated, which the
		/// parameterless constructor does.
		/// </summary>
		protected virtual void FromStream(Stream stream) {
			FPeriod=ReadInt(stream);

			// Only the left time is stored. The right edge is rebuilt from the period length.
			FLeftTime=ReadLong(stream);
			// For example, a stored period of 5 gives right = left + 3,000,000,000 ticks; for a
			// period of zero or below the right edge equals the left.
			FRightTime=FLeftTime+GetIntervalLength(FPeriod);

			double open=ReadDouble(stream);
			double close=ReadDouble(stream);
			double high=ReadDouble(stream);
			double low=ReadDouble(stream);
			this[PriceType.Open,FieldType.Bid]=open;
			this[PriceType.Close,FieldType.Bid]=close;
			this[PriceType.High,FieldType.Bid]=high;
			this[PriceType.Low,FieldType.Bid]=low;
			// Derived prices are rebuilt from the four stored ones with the same formulas Add
			// uses: high 12, low 8, close 11 give medium 10, typical 31/3 ≈ 10.33 and weighted
			// 42/4 = 10.5.
			this[PriceType.Medium,FieldType.Bid]=(high+low)/2;
			this[PriceType.Typical,FieldType.Bid]=(high+low+close)/3.0;
			this[PriceType.Weihgted,FieldType.Bid]=(high+low+2*close)/4;
			FBidVolume=ReadInt(stream);

			open=ReadDouble(stream);
			close=ReadDouble(stream);
			high=ReadDouble(stream);
			low=ReadDouble(stream);
			this[PriceType.Open,FieldType.Ask]=open;
			this[PriceType.Close,FieldType.Ask]=close;
			this[PriceType.High,FieldType.Ask]=high;
			this[PriceType.Low,FieldType.Ask]=low;
			this[PriceType.Medium,FieldType.Ask]=(high+low)/2;
			this[PriceType.Typical,FieldType.Ask]=(high+low+close)/3.0;
			this[PriceType.Weihgted,FieldType.Ask]=(high+low+2*close)/4;
			FAskVolume=ReadInt(stream);

			open=ReadDouble(stream);
			close=ReadDouble(stream);
			high=ReadDouble(stream);
			low=ReadDouble(stream);
			this[PriceType.Open,FieldType.LastPrice]=open;
			this[PriceType.Close,FieldType.LastPrice]=close;
			this[PriceType.High,FieldType.LastPrice]=high;
			this[PriceType.Low,FieldType.LastPrice]=low;
			this[PriceType.Medium,FieldType.LastPrice]=(high+low)/2;
			this[PriceType.Typical,FieldType.LastPrice]=(high+low+close)/3.0;
			this[PriceType.Weihgted,FieldType.LastPrice]=(high+low+2*close)/4;
			FLastPriceVolume=ReadInt(stream);
		}

		/// <summary>
		/// Returns false when fewer than the 120 bytes of one record remain. Otherwise it decodes
		/// the next record into a scratch bar and reports whether that bar starts after this one.
		/// Decoding moves the stream past the record, so a caller that needs the record again must
		/// reset Position.
		/// </summary>
		public virtual bool CheckTime(Stream stream) {
			if((stream.Length-stream.Position)<120) {
				return false;
			}
			
			BaseInterval bi=new BaseInterval();
			bi.FromStream(stream);
			return (bi.FLeftTime>FLeftTime);
		}
		/// <summary>
		/// Returns null instead of throwing when a record is short or a read fails; by then the
		/// stream may already have moved past part of the record.
		/// </summary>
		public static BaseInterval Read(Stream stream) {
			BaseInterval baseInterval=new BaseInterval();
			try {
				baseInterval.FromStream(stream);
				return baseInterval;
			} catch(Exception) {
				return null;
			}
		}

		/// <summary>
		/// An unknown field type gives 0 rather than throwing.
		/// </summary>
		public virtual int GetVolume(FieldType fieldType) {
			switch(fieldType) {
				case FieldType.Bid:
					return FBidVolume;
				case FieldType.Ask:
					return FAskVolume;
				case FieldType.LastPrice:
					return FLastPriceVolume;
				default:
					return 0;
			}
		}
		
		#endregion
		
		public DateTime LeftTime {
			get {
				return new DateTime(FLeftTime);
			}
		}

		public DateTime RightTime {
			get {
				return new DateTime(FRightTime);
			}
		}

		public int Period {
			get {
				return FPeriod; 
			}
			set {
				FPeriod = value;
			}
		}

		/// <summary>
		/// Sets the borders only; Period is left alone, so the span need not match
		/// GetIntervalLength(Period).
		/// </summary>
		public void SetNewBorders(long leftDt,long rightDt) {
			FLeftTime=leftDt;
			FRightTime=rightDt;
		}

		public void SetNewBorders(DateTime leftDt,DateTime rightDt) {
			FLeftTime=leftDt.Ticks;
			FRightTime=rightDt.Ticks;
		}

		/// <summary>
		/// For example, period 15 with left time 09:00 gives a right edge of 09:15.
		/// </summary>
		public void SetNewPeriodBorder(int period,DateTime leftTime) {
			FPeriod=period;
			FLeftTime=leftTime.Ticks;
			FRightTime=FLeftTime+GetIntervalLength(period);
		}

		/// <summary>
		/// Keeps the right edge and moves the left edge back by the new length, so FRightTime must
		/// already be set.
		/// </summary>
		public void SetNewPeriodBorder(int period) {
			FPeriod=period;
			FLeftTime=FRightTime-GetIntervalLength(period);
		}

		/// <summary>
		/// Only prices are checked: a bar whose stored prices are all zero or negative counts as
		/// empty even if volumes are set.
		/// </summary>
		public virtual bool IsEmpty {
			get {
				for(int i=0;i<FValues.Length;i++) {
					if(FValues[i]>0)
						return false;
				}
				return true;
			}
		}

		/// <summary>
		/// Field index f occupies slots N*f to N*f+N-1, where N is the number of price types. The
		/// enum values must therefore run from zero without gaps for the index to stay inside
		/// FValues.
		/// </summary>
		private int CalcIndex(PriceType priceType,FieldType fieldType) {
			return (int)priceType + BaseInterval.PRICE_TYPE_COUNT * (int)fieldType; 
		}

		public double this[PriceType priceType,FieldType fieldType] {
			get {
				return FValues[CalcIndex(priceType,fieldType)]; 
			}

			set {
				FValues[CalcIndex(priceType,fieldType)]=value;
			}
		}

		/// <summary>
		/// Packs the volumes and the four raw prices, with each group in the order ask, bid, last;
		/// ToInterval reads the same positions back. Times, period and derived prices are not
		/// included.
		/// </summary>
		internal double[] GetArray() {
			double[] bf=new double[15];
			bf[0]=this.AskVolume;
			bf[1]=this.BidVolume;
			bf[2]=this.Volume;
			
			bf[3]=this.AskOpenPrice;
			bf[4]=this.BidOpenPrice;
			bf[5]=this.LastPriceOpenPrice;

			bf[6]=this.AskClosePrice;
			bf[7]=this.BidClosePrice;
			bf[8]=this.LastPriceClosePrice;

			bf[9]=this.AskHighPrice;
			bf[10]=this.BidHighPrice;
			bf[11]=this.LastPriceHighPrice;
			
			bf[12]=this.AskLowPrice;
			bf[13]=this.BidLowPrice;
			bf[14]=this.LastPriceLowPrice;
			
			return bf;
		}

		/// <summary>
		/// Fills the given bar in place and returns it. Volumes are truncated to int and the
		/// derived prices are recomputed; for example bf[9]=12, bf[12]=8, bf[6]=11 give an ask
		/// medium of 10 and an ask weighted of 10.5.
		/// </summary>
		internal static BaseInterval ToInterval(BaseInterval baseInterval,double[] bf) {
			baseInterval.FAskVolume=(int)bf[0];
			baseInterval.FBidVolume=(int)bf[1];
			baseInterval.FLastPriceVolume=(int)bf[2];

			baseInterval[PriceType.Open,FieldType.Ask]=bf[3];
			baseInterval[PriceType.Open,FieldType.Bid]=bf[4];
			baseInterval[PriceType.Open,FieldType.LastPrice]=bf[5];

			baseInterval[PriceType.Close,FieldType.Ask]=bf[6];
			baseInterval[PriceType.Close,FieldType.Bid]=bf[7];
			baseInterval[PriceType.Close,FieldType.LastPrice]=bf[8];

			baseInterval[PriceType.High,FieldType.Ask]=bf[9];
			baseInterval[PriceType.High,FieldType.Bid]=bf[10];
			baseInterval[PriceType.High,FieldType.LastPrice]=bf[11];
			
			baseInterval[PriceType.Low,FieldType.Ask]=bf[12];
			baseInterval[PriceType.Low,FieldType.Bid]=bf[13];
			baseInterval[PriceType.Low,FieldType.LastPrice]=bf[14];

			baseInterval[PriceType.Medium,FieldType.Ask]=(bf[9]+bf[12])/2;
			baseInterval[PriceType.Typical,FieldType.Ask]=(bf[9]+bf[12]+bf[6])/3.0;
			baseInterval[PriceType.Weihgted,FieldType.Ask]=(bf[9]+bf[12]+bf[6]+bf[6])/4;
			
			baseInterval[PriceType.Medium,FieldType.Bid]=(bf[10]+bf[13])/2;
			baseInterval[PriceType.Typical,FieldType.Bid]=(bf[10]+bf[13]+bf[7])/3.0;
			baseInterval[PriceType.Weihgted,FieldType.Bid]=(bf[10]+bf[13]+bf[7]+bf[7])/4;
			
			baseInterval[PriceType.Medium,FieldType.LastPrice]=(bf[11]+bf[14])/2;
			baseInterval[PriceType.Typical,FieldType.LastPrice]=(bf[11]+bf[14]+bf[8])/3.0;
			baseInterval[PriceType.Weihgted,FieldType.LastPrice]=(bf[11]+bf[14]+bf[8]+bf[8])/4;
			return baseInterval;
		}

		/// <summary>
		/// Folds a later bar into this one, field by field. Volumes add, high takes the larger
		/// value and low the smaller positive one. Close is replaced by the other bar's close when
		/// that is positive, and open is kept unless it is still zero or negative. So call this on
		/// the earlier bar with the later one; the reverse keeps the later open and takes the
		/// earlier close. Borders and period are unchanged.
		/// </summary>
		public virtual void MergeWith(BaseInterval baseInterval) {
			//bid calc
			FBidVolume+=baseInterval.FBidVolume;
			if(BidHighPrice<baseInterval.BidHighPrice) {
				this[PriceType.High,FieldType.Bid]=baseInterval.BidHighPrice;
			}

			// A low of zero or less means unset, and a non-positive low in the other bar is never
			// copied: this low 0 with other low 7 gives 7, and this low 5 with other low 0 keeps
			// 5.
			if((BidLowPrice<=0) || (BidLowPrice>baseInterval.BidLowPrice)) {
				if(baseInterval.BidLowPrice>0) {
					this[PriceType.Low,FieldType.Bid]=baseInterval.BidLowPrice;
				}
			}

			if(baseInterval.BidClosePrice>0) {
				this[PriceType.Close,FieldType.Bid]=baseInterval.BidClosePrice;

			}

			if(BidOpenPrice<=0)
				this[PriceType.Open,FieldType.Bid]=baseInterval.BidOpenPrice;

			// Recomputed only after high, low and close are settled, since each depends on them.
			this[PriceType.Medium,FieldType.Bid]=(BidHighPrice+BidLowPrice)/2;
			this[PriceType.Typical,FieldType.Bid]=(BidHighPrice+BidLowPrice+BidClosePrice)/3.0;
			this[PriceType.Weihgted,FieldType.Bid]=(BidHighPrice+BidLowPrice+2*BidClosePrice)/4;

			//Ask calc
			FAskVolume+=baseInterval.FAskVolume;
			if(AskHighPrice<baseInterval.AskHighPrice) {
				this[PriceType.High,FieldType.Ask]=baseInterval.AskHighPrice;
			}

			if((AskLowPrice<=0) || (AskLowPrice>baseInterval.AskLowPrice)) {
				if(baseInterval.AskLowPrice>0) {
					this[PriceType.Low,FieldType.Ask]=baseInterval.AskLowPrice;
				}
			}
			
			if(baseInterval.AskClosePrice>0) {
				this[PriceType.Close,FieldType.Ask]=baseInterval.AskClosePrice;
			}

			if(AskOpenPrice<=0)
				this[PriceType.Open,FieldType.Ask]=baseInterval.AskOpenPrice;

			this[PriceType.Medium,FieldType.Ask]=(AskHighPrice+AskLowPrice)/2;
			this[PriceType.Typical,FieldType.Ask]=(AskHighPrice+AskLowPrice+AskClosePrice)/3.0;
			this[PriceType.Weihgted,FieldType.Ask]=(AskHighPrice+AskLowPrice+2*AskClosePrice)/4;

			//LastPrice calc
			FLastPriceVolume+=baseInterval.FLastPriceVolume;
			if(LastPriceHighPrice<baseInterval.LastPriceHighPrice) {
				this[PriceType.High,FieldType.LastPrice]=baseInterval.LastPriceHighPrice;
			}

			if((LastPriceLowPrice<=0) || (LastPriceLowPrice>baseInterval.LastPriceLowPrice)) {
				if(baseInterval.LastPriceLowPrice>0) {
					this[PriceType.Low,FieldType.LastPrice]=baseInterval.LastPriceLowPrice;
				}
			}

			if(baseInterval.LastPriceClosePrice>0) {
				this[PriceType.Close,FieldType.LastPrice]=baseInterval.LastPriceClosePrice;

			}

			if(LastPriceOpenPrice<=0)
				this[PriceType.Open,FieldType.LastPrice]=baseInterval.LastPriceOpenPrice;

			this[PriceType.Medium,FieldType.LastPrice]=(LastPriceHighPrice+LastPriceLowPrice)/2;
			this[PriceType.Typical,FieldType.LastPrice]=(LastPriceHighPrice+LastPriceLowPrice+LastPriceClosePrice)/3.0;
			this[PriceType.Weihgted,FieldType.LastPrice]=(LastPriceHighPrice+LastPriceLowPrice+2*LastPriceClosePrice)/4;
		}

		/// <summary>
		/// Swaps open and close in each field and recomputes typical and weighted from the new
		/// close. High and low do not move, so medium stays correct and is left as is.
		/// </summary>
		public virtual void InvertBar() {
			//bid calc
			double value=this[PriceType.Open,FieldType.Bid];
			this[PriceType.Open,FieldType.Bid]=this[PriceType.Close,FieldType.Bid];
			this[PriceType.Close,FieldType.Bid]=value;
			//Calculate additional prices Typical & Weighted
			double high=this[PriceType.High,FieldType.Bid];
			double low=this[PriceType.Low,FieldType.Bid];
			double close=this[PriceType.Close,FieldType.Bid];
			this[PriceType.Typical,FieldType.Bid]=(high+low+close)/3.0;
			this[PriceType.Weihgted,FieldType.Bid]=(high+low+close+close)/4;

			//ask calc
			value=this[PriceType.Open,FieldType.Ask];
			this[PriceType.Open,FieldType.Ask]=this[PriceType.Close,FieldType.Ask];
			this[PriceType.Close,FieldType.Ask]=value;
			//Calculate additional prices Typical & Weighted
			high=this[PriceType.High,FieldType.Ask];
			low=this[PriceType.Low,FieldType.Ask];
			close=this[PriceType.Close,FieldType.Ask];
			this[PriceType.Typical,FieldType.Ask]=(high+low+close)/3.0;
			this[PriceType.Weihgted,FieldType.Ask]=(high+low+close+close)/4;

			//LastPrice calc
			value=this[PriceType.Open,FieldType.LastPrice];
			this[PriceType.Open,FieldType.LastPrice]=this[PriceType.Close,FieldType.LastPrice];
			this[PriceType.Close,FieldType.LastPrice]=value;
			//Calculate additional prices Typical & Weighted
			high=this[PriceType.High,FieldType.LastPrice];
			low=this[PriceType.Low,FieldType.LastPrice];
			close=this[PriceType.Close,FieldType.LastPrice];
			this[PriceType.Typical,FieldType.LastPrice]=(high+low+close)/3.0;
			this[PriceType.Weihgted,FieldType.LastPrice]=(high+low+close+close)/4;
		}

		/// <summary>
		/// Folds one quote into the running bar: close becomes the new price, high and low widen to
		/// include it, and the derived prices are recomputed from the updated high and low.
		/// Level-one quotes update all three fields, trade quotes touch only LastPrice, and other
		/// codes change nothing.
		/// </summary>
		private void AddQuote(QuoteMessage quoteRec) {
			double newPrice,highPrice,lowPrice;
			switch(quoteRec.Code) {
				case MSG_QUOTE_L1:
					Quote1Message q1=(Quote1Message)quoteRec;
					newPrice=q1.Bid;
					highPrice=this[PriceType.High,FieldType.Bid];
					lowPrice=this[PriceType.Low,FieldType.Bid];
					FBidVolume+=q1.BidSize;
					this[PriceType.Close,FieldType.Bid]=newPrice;
					// The chained assignment also updates the local variable, so the derived
					// prices below use the new extreme.
					if(highPrice<newPrice)
						this[PriceType.High,FieldType.Bid]=highPrice=newPrice;
					// A low of zero or less counts as unset, so the first positive price becomes
					// the low: low 0 and price 10.5 give 10.5, and a later 10.7 leaves it at 10.5.
					if((lowPrice<=0) || (lowPrice>newPrice))
						this[PriceType.Low,FieldType.Bid]=lowPrice=newPrice;
					this[PriceType.Medium,FieldType.Bid]=(highPrice+lowPrice)/2;
					this[PriceType.Typical,FieldType.Bid]=(highPrice+lowPrice+newPrice)/3.0;
					this[PriceType.Weihgted,FieldType.Bid]=(highPrice+lowPrice+newPrice+newPrice)/4;

					newPrice=q1.Ask;
					highPrice=this[PriceType.High,FieldType.Ask];
					lowPrice=this[PriceType.Low,FieldType.Ask];
					FAskVolume+=q1.AskSize;
					this[PriceType.Close,FieldType.Ask]=newPrice;
					if(highPrice<newPrice)
						this[PriceType.High,FieldType.Ask]=highPrice=newPrice;
					if((lowPrice<=0) || (lowPrice>newPrice))
						this[PriceType.Low,FieldType.Ask]=lowPrice=newPrice;
					this[PriceType.Medium,FieldType.Ask]=(highPrice+lowPrice)/2;
					this[PriceType.Typical,FieldType.Ask]=(highPrice+lowPrice+newPrice)/3.0;
					this[PriceType.Weihgted,FieldType.Ask]=(highPrice+lowPrice+newPrice+newPrice)/4;

					newPrice=q1.LastPice;
					highPrice=this[PriceType.High,FieldType.LastPrice];
					lowPrice=this[PriceType.Low,FieldType.LastPrice];
					FLastPriceVolume+=q1.LastSize;
					this[PriceType.Close,FieldType.LastPrice]=newPrice;
					if(highPrice<newPrice)
						this[PriceType.High,FieldType.LastPrice]=highPrice=newPrice;
					if((lowPrice<=0) || (lowPrice>newPrice))
						this[PriceType.Low,FieldType.LastPrice]=lowPrice=newPrice;
					this[PriceType.Medium,FieldType.LastPrice]=(highPrice+lowPrice)/2;
					this[PriceType.Typical,FieldType.LastPrice]=(highPrice+lowPrice+newPrice)/3.0;
					this[PriceType.Weihgted,FieldType.LastPrice]=(highPrice+lowPrice+newPrice+newPrice)/4;
					break;
				case MSG_TRADE_QUOTE_L3:
					Quote3Message q3=(Quote3Message)quoteRec;
					newPrice=q3.Price;
					highPrice=this[PriceType.High,FieldType.LastPrice];
					lowPrice=this[PriceType.Low,FieldType.LastPrice];
					this[PriceType.Close,FieldType.LastPrice]=newPrice;
					FLastPriceVolume+=q3.Size;
					if(highPrice<newPrice)
						this[PriceType.High,FieldType.LastPrice]=highPrice=newPrice;
					if((lowPrice<=0) || (lowPrice>newPrice))
						this[PriceType.Low,FieldType.LastPrice]=lowPrice=newPrice;
					this[PriceType.Medium,FieldType.LastPrice]=(highPrice+lowPrice)/2;
					this[PriceType.Typical,FieldType.LastPrice]=(highPrice+lowPrice+newPrice)/3.0;
					this[PriceType.Weihgted,FieldType.LastPrice]=(highPrice+lowPrice+newPrice+newPrice)/4;
					break;
			}
		}


		public int QuoteCounter {
			get {
				return FQuoteCounter; 
			}
			set {
				FQuoteCounter = value;
			}
		}
		/// <summary>
		/// Returns 0 when the quote was added to this bar. It returns 1 when the quote lies after
		/// the bar, or the bar's quote count is used up, and -1 when it lies before the left edge.
		/// Any code other than the two quote types throws.
		/// </summary>
		public int Add(Message msg) {
			long time=0;
			switch(msg.Code) {
				case MSG_QUOTE_L1:
					Quote1Message o1=(Quote1Message)msg;
				    time=o1.cTime.Ticks;
					// Level-one quotes use the range (FLeftTime, FRightTime]: a quote exactly at
					// the left edge returns -1, and one exactly at the right edge is still taken.
					if(time>FLeftTime) {
						if(FPeriod>=0) {
							if(time<=FRightTime) {
								AddQuote(o1);
								return 0;
							} else {
								return 1;
							}
						} else {
							// Count-based bar: with period -3, the constructor leaves
							// FQuoteCounter at 1, so two more quotes are taken and the next
							// returns 1. Each quote taken moves the right edge to its own time.
							if(FQuoteCounter<-FPeriod) {
								AddQuote(o1);
								FQuoteCounter++;
								FRightTime=time;
								return 0;
							} else {
								return 1;
							}
						}
					} else {
						return -1;
					}

				case MSG_TRADE_QUOTE_L3:
					Quote3Message o3=(Quote3Message)msg;
					// Trade times are cut to whole seconds, and the range checked is [FLeftTime,
					// FRightTime), the reverse of the level-one check.
					time=new DateTime(o3.UTCTime.Year,o3.UTCTime.Month,o3.UTCTime.Day,
						o3.UTCTime.Hour,o3.UTCTime.Minute,o3.UTCTime.Second,0).Ticks;
					if(time>=FLeftTime) {
						// With a negative period the right edge does not limit the quote; only the
						// counter does.
						if(FPeriod<0 || time<FRightTime) {
							if(FPeriod>=0) {
								AddQuote(o3);
								return 0;
							} else if(FQuoteCounter<-FPeriod) {
								AddQuote(o3);
								FQuoteCounter++;
								FRightTime=time;
								return 0;
							}
						}
						return 1;
					} else {
						return -1;
					}
				default:
					throw new Exception("Only Quote1Message and Quote3Message instances are allowed in BaseInterval.Add method! ");
			}
		}

		/// <summary>
		/// For example, period 5 gives 5 × 600,000,000 = 3,000,000,000 ticks; zero and negative
		/// periods have no length.
		/// </summary>
		protected long GetIntervalLength(int period) {
			if(period<=0)
				return 0;
			return ONE_MINUTE*period;
		}

		/// <summary>
		/// Counts how many whole bar lengths lie between this bar's right edge and the left edge
		/// that startTime would get, which is the number of empty bars before the next one. For
		/// example, period 5 with right edge 10:05 and start 10:20 gives 15 minutes / 5 = 3. Tick
		/// and count bars return 0.
		/// </summary>
		public int CalculateNextInterv(DateTime startTime, int serverOffset) {
			if(FPeriod==0) {
				return 0;
			}
			long tempLeftTime=0, tempRightTime=0;
			InitDateTimeBords(startTime,FPeriod,ref tempLeftTime,ref tempRightTime,serverOffset);
			long len=tempLeftTime-FRightTime;
			long II=GetIntervalLength(FPeriod);
			if(II<=0) {
				return 0;
			}
			// Integer division truncates toward zero, so a 12-minute gap at period 5 gives 2, and
			// a start before the right edge gives zero or a negative count.
			return (int)(len/II);
		}
        
		public bool Validate(DateTime dt) {
			long current=dt.Ticks;
			return (current>=FLeftTime)&&(current<FRightTime);
		}

		/// <summary>
		/// Builds an empty bar of the same period starting (barsToSkip + 1) lengths after this
		/// bar's left edge, so 0 gives the adjacent bar and 2 skips two. Its prices, volumes and
		/// quote counter start at zero.
		/// </summary>
		public virtual BaseInterval GetNextInterval(int barsToSkip) {
			BaseInterval newInterval=new BaseInterval();
			long len=GetIntervalLength(FPeriod);
			newInterval.FLeftTime=FLeftTime+((barsToSkip+1)*len);
			newInterval.FRightTime=newInterval.FLeftTime+GetIntervalLength(FPeriod);
			newInterval.FPeriod=FPeriod;
			return newInterval;
		}

		/// <summary>
		/// Sets borders for a source time and also writes FPeriod. Periods of zero or less give a
		/// point at the source time, to the millisecond. Period 1440 gives a day aligned in server
		/// time. Periods 1441 to 10080 align to whole multiples of the period counted from tick
		/// zero. Other positive periods start at the source second without rounding.
		/// </summary>
		private void InitDateTimeBords(DateTime source,int period,
					  ref long leftTime,ref long rightTime,
					  int serverTimeOffset) {

			int year=source.Year;
			int month=source.Month;
			int day=source.Day;
			int hour=source.Hour;
			int minute=source.Minute;
			int second=source.Second;
			int millisecond=source.Millisecond;

			FPeriod = period;
			if(period<=0) {
				//tickInterval
				leftTime = new DateTime(year,month,day,hour,minute,
					second,millisecond).Ticks;
				rightTime=leftTime;
			} else if(period==1440){
				//our day interval
				DateTime dt=source.AddHours(serverTimeOffset);
				// Shifts into server time, floors to a whole day, then shifts back: offset 3 with
				// source 22:30 gives 01:30 the next day, floored to that midnight, so 21:00 on the
				// source day becomes the left edge.
				year=dt.Year;
				month=dt.Month;
				day=dt.Day;
				hour=dt.Hour;
				minute=dt.Minute;
				second=dt.Second;
				millisecond=dt.Millisecond;
				long longt=new DateTime(year,month,day,hour,minute,second).Ticks;
				// A day is 864,000,000,000 ticks and tick zero is midnight, so removing the
				// remainder lands on midnight.
				long step=period*10000000L*60;
				long rest=(longt%step);
				long longt2=longt-rest;
				DateTime dt2=new DateTime(longt2);
				dt2=dt2.AddHours(-serverTimeOffset);
				leftTime=dt2.Ticks;
				rightTime=leftTime+step;
			} else if(period>1440 && period<=10080) {
				//our intrdayDay interval
				long longt=new DateTime(year,month,day,hour,minute,second).Ticks;
				long step=period*10000000L*60;
				// The same flooring without the server offset; period 10080, for example, gives
				// week-long bars whose edges are multiples of 6,048,000,000,000 ticks.
				long rest=(longt%step);
				leftTime=longt-rest;
				rightTime=leftTime+step;
			} else {
				// These periods are not rounded, so the bar starts at the source time with
				// milliseconds dropped: period 5 and 10:02:37.400 give 10:02:37 to 10:07:37.
				long longt=new DateTime(year,month,day,hour,minute,second).Ticks;
				long step=period*10000000L*60;
				leftTime=longt;
				rightTime=leftTime+step;
			}
		}

		/// <summary>
		/// Allocates a zeroed price array and resets the counter, discarding any earlier values.
		/// </summary>
		protected virtual void Init() {
			FValues=new double[PRICE_TYPE_COUNT*PRICE_FIELD_COUNT];
			FQuoteCounter=0;
		}

		private void InitValues(FieldType fieldType,float open,float high,float low,float close) {
			this[PriceType.Open,fieldType]=open;
			this[PriceType.High,fieldType]=high;
			this[PriceType.Low,fieldType]=low;
			this[PriceType.Close,fieldType]=close;
			this[PriceType.Medium,fieldType]=(high+low)/2.0;
			this[PriceType.Typical,fieldType]=(high+low+close)/3.0;
			this[PriceType.Weihgted,fieldType]=(high+low+close+close)/4.0;
		}

		/// <summary>
		/// Resets the bar, then seeds it from the first quote. A level-one quote sets every price
		/// of each field to that field's current price, except that a day bar (Period 1440) uses
		/// the quote's own open, high and low when they are positive. A trade quote seeds only
		/// LastPrice. Period must already be set.
		/// </summary>
		public virtual void Init(Message message) {
			Init();
			if(message.Code==MSG_QUOTE_L1) {
				Quote1Message mtp1=(Quote1Message)message;
				if(Period==1440) {
					InitValues(FieldType.Bid,mtp1.Open>0?mtp1.Open:mtp1.Bid,
											mtp1.High>0?mtp1.High:mtp1.Bid,
											mtp1.Low>0?mtp1.Low:mtp1.Bid,
											mtp1.Bid);
					InitValues(FieldType.Ask,mtp1.Open>0?mtp1.Open:mtp1.Ask,
											mtp1.High>0?mtp1.High:mtp1.Ask,
											mtp1.Low>0?mtp1.Low:mtp1.Ask,
											mtp1.Ask);
					InitValues(FieldType.LastPrice,mtp1.Open>0?mtp1.Open:mtp1.LastPice,
											mtp1.High>0?mtp1.High:mtp1.LastPice,
											mtp1.Low>0?mtp1.Low:mtp1.LastPice,
											mtp1.LastPice);
				} else {
					InitValues(FieldType.Bid,mtp1.Bid,mtp1.Bid,mtp1.Bid,mtp1.Bid);
					InitValues(FieldType.Ask,mtp1.Ask,mtp1.Ask,mtp1.Ask,mtp1.Ask);
					InitValues(FieldType.LastPrice,mtp1.LastPice,mtp1.LastPice,mtp1.LastPice,mtp1.LastPice);
				}
				FLastPriceVolume=mtp1.LastSize;
				FAskVolume=mtp1.AskSize;
				FBidVolume=mtp1.BidSize;
			} else if(message.Code==MSG_TRADE_QUOTE_L3) {
				Quote3Message mtp1=(Quote3Message)message;
				InitValues(FieldType.LastPrice,mtp1.Price,mtp1.Price,mtp1.Price,mtp1.Price);
				FLastPriceVolume=mtp1.cSize;
			}
		}


		/// <summary>
		/// Order matters: borders and FPeriod come first because Init reads Period. FQuoteCounter
		/// is set after Init, because Init resets it to 0, and starting at 1 counts the seeding
		/// quote.
		/// </summary>
		public BaseInterval(QuoteMessage quoteRec,int period,int serverOffset) {
			if(quoteRec is Quote1Message) {
				InitDateTimeBords(((Quote1Message)quoteRec).cTime,period,
					ref FLeftTime,ref FRightTime,serverOffset);
			} else if(quoteRec is Quote3Message) {
				InitDateTimeBords(((Quote3Message)quoteRec).UTCTime,period,
					ref FLeftTime,ref FRightTime,serverOffset);
			} else {
				throw new Exception("Only level1 and trade quotes are available here! BaseInterval c.tor(QuoteMessage, int). ");
			}
			FPeriod = period;

			Init(quoteRec);
			
			if(period<0) {
				FQuoteCounter=1;
			}
		}

		/// <summary>
		/// An empty bar placed by InitDateTimeBords; prices and volumes are zero, so IsEmpty is
		/// true.
		/// </summary>
		public BaseInterval(DateTime startTime,int period,int serverOffset):this() {
			FPeriod = period;
			InitDateTimeBords(startTime,period,
					ref FLeftTime,ref FRightTime,serverOffset);
		}

		/// <summary>
		/// Record layout: [0] left time in ticks, [1] to [4] open, close, high, low, [5] volume.
		/// Period 0 sets bid and last to [1] and ask to [2] for every price type. Other periods
		/// copy the same OHLC to all three fields. The volume goes to each field.
		/// </summary>
		public BaseInterval(double[] valueRec,int period,int serverOffset):this() {
			FPeriod = period;
			InitDateTimeBords(new DateTime((long)valueRec[0]),period,
							ref FLeftTime,ref FRightTime,serverOffset);

			if(period==0) {
				this[PriceType.Open,FieldType.Bid]=valueRec[1];
				this[PriceType.Close,FieldType.Bid]=valueRec[1];
				this[PriceType.High,FieldType.Bid]=valueRec[1];
				this[PriceType.Low,FieldType.Bid]=valueRec[1];
				this[PriceType.Medium,FieldType.Bid]=valueRec[1];
				this[PriceType.Typical,FieldType.Bid]=valueRec[1];
				this[PriceType.Weihgted,FieldType.Bid]=valueRec[1];

				this[PriceType.Open,FieldType.Ask]=valueRec[2];
				this[PriceType.Close,FieldType.Ask]=valueRec[2];
				this[PriceType.High,FieldType.Ask]=valueRec[2];
				this[PriceType.Low,FieldType.Ask]=valueRec[2];
				this[PriceType.Medium,FieldType.Ask]=valueRec[2];
				this[PriceType.Typical,FieldType.Ask]=valueRec[2];
				this[PriceType.Weihgted,FieldType.Ask]=valueRec[2];

				this[PriceType.Open,FieldType.LastPrice]=valueRec[1];
				this[PriceType.Close,FieldType.LastPrice]=valueRec[1];
				this[PriceType.High,FieldType.LastPrice]=valueRec[1];
				this[PriceType.Low,FieldType.LastPrice]=valueRec[1];
				this[PriceType.Medium,FieldType.LastPrice]=valueRec[1];
				this[PriceType.Typical,FieldType.LastPrice]=valueRec[1];
				this[PriceType.Weihgted,FieldType.LastPrice]=valueRec[1];

				
				FBidVolume=(int)valueRec[5];
				FAskVolume=(int)valueRec[5];
				FLastPriceVolume=(int)valueRec[5];
			} else {
				this[PriceType.Open,FieldType.Bid]=valueRec[1];
				this[PriceType.Close,FieldType.Bid]=valueRec[2];
				this[PriceType.High,FieldType.Bid]=valueRec[3];
				this[PriceType.Low,FieldType.Bid]=valueRec[4];
				this[PriceType.Medium,FieldType.Bid]=(valueRec[3]+valueRec[4])/2;
				this[PriceType.Typical,FieldType.Bid]=(valueRec[3]+valueRec[4]+valueRec[2])/3.0;
				this[PriceType.Weihgted,FieldType.Bid]=(valueRec[3]+valueRec[4]+valueRec[2]+valueRec[2])/4;

				this[PriceType.Open,FieldType.Ask]=valueRec[1];
				this[PriceType.Close,FieldType.Ask]=valueRec[2];
				this[PriceType.High,FieldType.Ask]=valueRec[3];
				this[PriceType.Low,FieldType.Ask]=valueRec[4];
				this[PriceType.Medium,FieldType.Ask]=(valueRec[3]+valueRec[4])/2;
				this[PriceType.Typical,FieldType.Ask]=(valueRec[3]+valueRec[4]+valueRec[2])/3.0;
				this[PriceType.Weihgted,FieldType.Ask]=(valueRec[3]+valueRec[4]+valueRec[2]+valueRec[2])/4;

				this[PriceType.Open,FieldType.LastPrice]=valueRec[1];
				this[PriceType.Close,FieldType.LastPrice]=valueRec[2];
				this[PriceType.High,FieldType.LastPrice]=valueRec[3];
				this[PriceType.Low,FieldType.LastPrice]=valueRec[4];
				this[PriceType.Medium,FieldType.LastPrice]=(valueRec[3]+valueRec[4])/2;
				this[PriceType.Typical,FieldType.LastPrice]=(valueRec[3]+valueRec[4]+valueRec[2])/3.0;
				this[PriceType.Weihgted,FieldType.LastPrice]=(valueRec[3]+valueRec[4]+valueRec[2]+valueRec[2])/4;

				FBidVolume=(int)valueRec[5];
				FAskVolume=(int)valueRec[5];
				FLastPriceVolume=(int)valueRec[5];
			}
			
		}

		/// <summary>
		/// Copies prices, volumes, borders and period; FQuoteCounter stays 0 from Init.
		/// </summary>
		public BaseInterval(BaseInterval baseInterval):this() {
			baseInterval.FValues.CopyTo(FValues,0);
			FBidVolume=baseInterval.FBidVolume;
			FAskVolume=baseInterval.FAskVolume;
			FLastPriceVolume=baseInterval.FLastPriceVolume;

			FLeftTime=baseInterval.FLeftTime;
			FRightTime=baseInterval.FRightTime;
			FPeriod=baseInterval.FPeriod;
		}

		public BaseInterval() {
			Init();
		}

		/// <summary>
		/// Distinct makes these counts of distinct values, so enum members that share a value are
		/// counted once.
		/// </summary>
		static BaseInterval() {
			PRICE_TYPE_COUNT=System.Linq.Enumerable.Count(System.Linq.Enumerable.Distinct((PriceType[])Enum.GetValues(typeof(PriceType)))); 
			PRICE_FIELD_COUNT=System.Linq.Enumerable.Count(System.Linq.Enumerable.Distinct((FieldType[])Enum.GetValues(typeof(FieldType)))); 
		}

		/// <summary>
		/// new DateTime(ticks) has Kind Unspecified, which ToUniversalTime treats as local time, so
		/// the text is shifted by the machine's time zone offset.
		/// </summary>
		public override string ToString() {
			DateTime left=new DateTime(FLeftTime);
			DateTime left1=left.ToUniversalTime();
			DateTime right=new DateTime(FRightTime);
			DateTime right1=right.ToUniversalTime();
				
			return left1.ToString()+":"+left1.Millisecond+" - "+right1.ToString()+":"+right1.Millisecond;
		}
		#region IComparable methods
		/// <summary>
		/// Orders by left time only; an argument that is not a BaseInterval throws
		/// InvalidCastException, and null throws NullReferenceException.
		/// </summary>
		public int CompareTo(object obj) {
			return this.LeftTime.CompareTo(((BaseInterval)obj).LeftTime);
		}
		#endregion
	}
}
