/*
 * Holds one tradable instrument: its fields are filled from an InstrumentMessage by
 * UpdateByMessage, which the constructor calls, and CreateInstrumentMessage writes them back into
 * a new message. Daily open, high, low and volume move as newQuote receives Quote1Message updates,
 * while LastQuote asks the quote controller for the latest quote and remembers the first one seen.
 * Price precision, price step and type lookups fall back to type settings from the data cache,
 * chosen by classifying the symbol. Margin sizes are picked by amount tiers, and the locked and
 * holded setters raise the Update event.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.cash;
using com.bravoro.zendetro.util;
using System.Xml.Serialization;
using com.bravoro.zendetro;

namespace com.bravoro.zendetro.cache 
{
	/// <summary>
	/// Представляет инструмент которым можно торговать
	/// </summary>
	public class Instrument : DataCacheBusinessObject, IInstrument, IQuoteListener
	{

		/// <summary>
		/// Source of quotes for LastQuote; when it is null LastQuote returns null. IsSubscribed
		/// casts it to QuoteCache.
		/// </summary>
		private IQuoteListenerController _inst_Cash;			//кеш инструментов

		/// <summary>
		/// Written through the Name setter in upper case, but UpdateByMessage assigns it directly,
		/// so a name from a message is kept exactly as received.
		/// </summary>
		private string _name; //имя инструмента

		/// <summary>
		/// Raw semicolon-separated route text; the RoutesSupported setter keeps it and the parsed
		/// _Routes list in step.
		/// </summary>
		private string FRoutesSupported = "";
		private List<string> _Routes = new List<string>();

		private string _locked = "";
		private string _holded = "";

		private float _open; //цена открытия
		private float _close;//цена закрытия
		private float _high;//максимальная цена
		private float _low;//минимальная цена
		private float _volume;//объём

		event System.EventHandler _Update;

		private float _swapLong;
		private float _swapShort;

		private bool _UseWalletCurrency = false;    

		/// <summary>
		/// LotSize reports 1 when this is 0; getLotSize chooses among this value, the options lot
		/// size and the bets lot size.
		/// </summary>
		private int _lotSize = 1;					//размер лота для стоков
		private int _lotSizeOptions = 10000;		//размер лота для опционов
		private int _lotSizeBets = 1;				//размер лота для ставок
		private bool _tradable = true;				//можно ли торговля им

		/// <summary>
		/// Hold margin tiers returned by GetMarginSuppSize for amounts up to 10, up to 25, up to
		/// 50, and above 50 (the untiered field).
		/// </summary>
		private float _MarginCallSize10;
		private float _MarginCallSize25;
		private float _MarginCallSize50;
		private float _MarginCallSize;

		//Margin Init
		private float _MarginInitSize10;
		/// <summary>
		/// Initial margin tiers, chosen by GetMarginInitSize with the same amount bands as the hold
		/// tiers.
		/// </summary>
		private float _MarginInitSize25;
		private float _MarginInitSize50;
		private float _MarginInitSize;

		private int _CalculateMarginType = 0;

		/// <summary>
		/// A single formatter shared by all instruments; formatDouble resets its fraction digits on
		/// every call.
		/// </summary>
		private static DecimalFormat _format_price2;
		/// <summary>
		/// Zero means no step is known: roundPrice then returns the price unchanged and MinDelta
		/// falls back to the type settings.
		/// </summary>
		private float _pointSize = 0;//Шаг цены
		private DecimalFormat _NumberFormat;
		/// <summary>
		/// Negative means unset, and getPrecision then uses the type settings' DecimalPlaces
		/// instead.
		/// </summary>
		private int _precision = -1;
		private int _typeId = -1;
	

		/// <summary>
		/// Set once, by the first LastQuote read that finds a quote, and never replaced afterwards.
		/// </summary>
		Quote1Message _firstQuote;
		private string _sortExp1;
		private string _sortExp2;
		private string _Descr;

		/// <summary>
		/// The initial strikePoint of 5 matches the five decimal places of this default increment;
		/// the StrikeIncrement setter recomputes strikePoint.
		/// </summary>
		private float _stikeIncrement = 0.00001f; //шаг страйка
		public int strikePoint = 5;

		static Instrument()
		{ 
			_format_price2 = new DecimalFormat();
			_format_price2.GroupingUsed = true;
		}

		public Instrument(IQuoteListenerController quoteCache, BaseDataCache dataCache, InstrumentMessage mess)
			: base(dataCache)
		{ 
			this._inst_Cash = quoteCache;
			// With no message every field keeps its initializer and only the name is set, to an
			// empty string.
			if (mess != null) { UpdateByMessage(mess); } else { _name = ""; } 

			_NumberFormat = new DecimalFormat();
			_NumberFormat.GroupingUsed = true;
		}
		/// <summary>
		/// returns the Ticker Symbol.
		/// </summary>
		public string Name
		{
			get { return this._name; }
			// Upper-cases the symbol, so "eur/usd" is stored as "EUR/USD".
			set { this._name = value.ToUpper(); }
		}



		public string FullName
		{
			get 
			{ 
				string strExp = "";
				// strExp is always empty, so FullName and ToString both return the name unchanged.
				string res =  this._name + strExp;
				return res;
			
			}
		}


		// event hendler to notify changes
		public event System.EventHandler Update
		{			
			// Synchronized accessors lock the instance, so adding and removing handlers from
			// several threads do not interleave.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add	{ this._Update += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove  { this._Update -= value; }
		}

		protected void OnUpdate()
		{
			// Raised only by the locked and holded setters in this class, with EventArgs.Empty.
			if (this._Update != null) { this._Update(this, EventArgs.Empty); }
		}


		/// <summary>
		/// возвращает цену в начале дня
		/// </summary>
		public float Open 
		{
			set {this._open = value;}
			get {  return  this._open;  }
		}
		/// <summary>
		/// возвращает цену закрытия дня
		/// </summary>
		public float Close 
		{
			set { this._close = value;}
			get {   return  this._close;   }
		}
		/// <summary>
		/// возвращает максимальную цену этого инструмента в текущий день
		/// </summary>
		public float Hight 
		{
			set { this._high = value;}
			get {return this._high ;   }
		}
		/// <summary>
		/// возвращает минимаьную цену в текущий день
		/// </summary>
		public float Low 
		{
			set {  this._low = value;}
			get {    return  this._low  ;   }
		}
		/// <summary>
		/// объём
		/// </summary>
		public float Volume 
		{
			set {   this._volume = value;}
			get { return this._volume;      }
		}
		public string RoutesSupported 
		{ 
			set 
			{ 
				// The list is cleared and rebuilt from the text, so "A;;B;" gives ["A","B"] and
				// null or an empty string leaves it empty.
				FRoutesSupported=value; 
				_Routes.Clear();
				if (!String.IsNullOrEmpty(FRoutesSupported))
					_Routes.AddRange(FRoutesSupported.Split(new char[] {';'}, StringSplitOptions.RemoveEmptyEntries));
			}
			get 
			{ 
				return FRoutesSupported;
			}
		}

		public List<string> RoutesAllowedArray
		{
			get
			{
				// Returns the live list, not a copy; the next RoutesSupported assignment clears
				// and refills it.
				return _Routes;
			}
		}
 
		public string locked 
		{	
			get { return _locked; }
			set 
			{	
				_locked = value;
				OnUpdate();
			}
		}
		public string holded 
		{ 
			get { return _holded; }
			set
			{
				_holded = value;
				OnUpdate();
			}
		}

		/// <summary>
		/// Округляет цену до шага цены инструмента
		/// </summary>
		public float roundPrice(float price)
		{
			DecimalFormat df = new DecimalFormat();
			df.GroupingUsed = true;
			// Minimum and maximum digits both equal the precision, so the formatted result always
			// has exactly that many decimals.
			df.setMaximumFractionDigits(this.getPrecision());
			df.setMinimumFractionDigits(this.getPrecision());
			if (this._pointSize > 0)
			{
				// The price is scaled to steps, rounded, and scaled back: pointSize 0.25 gives
				// koef 4, and 10.3 becomes 41.2, rounds to 41, and returns 10.25. Math.Round
				// rounds halves to even, so 10.375 (41.5 steps) goes to 42, giving 10.5.
				float koef = 1f / this._pointSize;
				float res = (float)Math.Round((double)(price * koef), 0) / koef;
				// Formatting and reparsing trims float noise down to the instrument's precision.
				return float.Parse(df.FormatDouble(res));
			}
			return price;
		}

		/// <summary>
		/// Округляет прибыль до шага цены инструмента
		/// </summary>
		public float roundProfit(float sum)
		{
			// For steps of 0.01 or more the sum is rounded to whole steps: pointSize 0.05 gives 20
			// steps per unit, so 3.37 becomes 67.4, then 67, then 3.35. Smaller steps round the
			// sum to a whole number.
			if (this._pointSize >= 0.01)
				return (int)Math.Round((double)(sum * (1f / this._pointSize))) / (1f / this._pointSize);
			return (int)Math.Round((double)sum);
		}

		public float HoldMarginCallSize10 { get { return _MarginCallSize10; } 
			set { _MarginCallSize10 = value; } }
		public float HoldMarginCallSize25 { get { return _MarginCallSize25; } 
			set { _MarginCallSize25 = value; } }
		public float HoldMarginCallSize50 { get { return _MarginCallSize50; } 
			set { _MarginCallSize50 = value; } }
		public float HoldMarginCallSize { get { return _MarginCallSize; } 
			set { _MarginCallSize = value; } }

		public float InitMarginCallSize10 { get { return _MarginInitSize10; } 
			set { _MarginInitSize10 = value; } }
		public float InitMarginCallSize25 { get { return _MarginInitSize25; } 
			set { _MarginInitSize25 = value; } }
		public float InitMarginCallSize50 { get { return _MarginInitSize50; } 
			set { _MarginInitSize50 = value; } }
		public float InitMarginCallSize { get { return _MarginInitSize; } 
			set { _MarginInitSize = value; } }

		public float HedgedMarginCallSize { get; set; }

		//Returns the initial margin call size by amount
		public float GetMarginInitSize(float amount)
		{

			// The bands are inclusive at the top: 10 uses the 10 tier, 10.5 and 25 use the 25
			// tier, 50 uses the 50 tier, and 51 uses the general size. Written as negated
			// comparisons, so a NaN amount falls into the first tier.
			if (!(amount > 10)) return _MarginInitSize10;
			if (!(amount > 25)) return _MarginInitSize25;
			if (!(amount > 50)) return _MarginInitSize50;
			return _MarginInitSize;
		}

		public int CalculateMarginType { get { return _CalculateMarginType; } set { _CalculateMarginType = value; } }

		/// <summary>
		/// Возвращает лимит по риску на объём
		/// </summary>
		/// <param name="amount"></param>
		/// <returns></returns>
		public float GetMarginSuppSize(float amount)
		{

			// Same bands as GetMarginInitSize but over the hold sizes: 30 returns the 50 tier, 60
			// the general size.
			if (!(amount > 10)) return _MarginCallSize10;
			if (!(amount > 25)) return _MarginCallSize25;
			if (!(amount > 50)) return _MarginCallSize50;

			return _MarginCallSize;
		}

		/// <summary>
		/// Возвращает для данного инструмента шаг цены.
		/// </summary>
		public float PointSize
		{
			get
			{
				return this._pointSize;
			}
			set
			{
				this._pointSize = value;
			}
		}

		/// <summary>
		/// Менимальная дельта цен
		/// </summary>
		public double MinDelta
		{
			get
			{
				// Passing through decimal keeps only about seven significant digits of the float,
				// so 0.1f gives 0.1 rather than 0.100000001490116.
				if (this._pointSize > 0) return (double)(decimal)this._pointSize;
				// With no step of its own the instrument takes the PriceIncKoef of its type
				// settings, which are chosen from the symbol.
				return (double)this.getInstrumentTypeSttings().PriceIncKoef;
			}
		}

		/// <summary>
		/// Возвращает точность цены
		/// </summary>
		public int getPrecision()
		{
			if (this._precision >= 0) return this._precision;

			// Unset precision falls back to the DecimalPlaces of the type settings chosen for this
			// symbol.
			return this.getInstrumentTypeSttings().DecimalPlaces;
		}

		internal static string formatDouble(float a, int llValueChange)
		{
			if (a == Double.NaN) a = 0;
			// Changes the shared static formatter, so the digit limit stays in force until the
			// next call.
			_format_price2.setMaximumFractionDigits(llValueChange);
			return _format_price2.FormatDouble((double)a);
		}

		public string formatPrice(float price)
		{
			if (price == Double.NaN) price = 0;
			// Reapplies the current precision on each call, because getPrecision can change after
			// a message update.
			this._NumberFormat.setMaximumFractionDigits(this.getPrecision());
			return this._NumberFormat.FormatDouble((double)price);
		}
		public string formatPrice(long price)
		{
			// Whole-number overloads ignore precision and build a fresh formatter each time.
			DecimalFormat df = new DecimalFormat();
			df.GroupingUsed = true;
			return df.FormatLong(price);
		}
		public string formatPrice(int price)
		{
			if (price == Double.NaN) price = 0;
			DecimalFormat df = new DecimalFormat();
			df.GroupingUsed = true;
			return df.FormatLong(price);
		}
		public string formatOptionPrice(float price)
		{
			if (price == Double.NaN) price = 0;

			// Option prices use strikePoint digits instead of the price precision.
			this._NumberFormat.setMaximumFractionDigits(this.strikePoint);
			return this._NumberFormat.FormatDouble((double)price);
		}



		public int TypeId
		{
			get { return _typeId; }
			set { _typeId = value; }
		}
		public InstrumentType getInstrumentType()
		{
			return DataCache.getInstrumentTypeById( TypeId);
		}
		/// <summary>
		/// найти тип инструмента из "репозитория" типов по id
		/// </summary>
		/// <returns></returns>
		public int getInstrumentTypeId()
		{
			// Returns the type's own id, or -1 when the cache has no type registered for TypeId.
			InstrumentType it = this.DataCache.getInstrumentTypeById( TypeId);
			if (it != null)
				return it.TypeId;
			return -1;
		}
		/// <summary>
		/// Возвращает основной тип инструмента
		/// </summary>
		/// <returns></returns>
		public int getInstrumentSurepTypeId()
		{
			// Same lookup as getInstrumentTypeId, but returns the type's SuperTypeId, or -1 when
			// none is found.
			InstrumentType it = this.DataCache.getInstrumentTypeById( TypeId);
			if (it != null)
				return it.SuperTypeId;
			return -1;
		}

		public string getInstrumentTypeName()
		{
			InstrumentType it = this.DataCache.getInstrumentTypeById( TypeId);
			if (it != null)
				return it.Name;
			return "";
		}

		/// <summary>
		/// Classification order matters: Forex is tested first, then Options, then Futures, and
		/// Stocks is the default, so the first match wins. Returns null when the name or the cache
		/// is null.
		/// </summary>
		public static InstrumentTypeSettings getInstrumentTypeSttings(BaseDataCache dc, string name)
		{
			InstrumentTypeSettings res = null;
			if (name != null && dc != null)
			{
				string strType = "Stocks";
				if (dc.IsFX(name)) strType = "Forex";
				else { 
					if (dc.IsOptionSymbol(name)) strType = "Options";
					else 
					{ 
						if(dc.IsFutureSymbol(name)) strType = "Futures";
					}
				}
				res = dc.getInstrumentSettingsTypeByName(strType);	
			}
			return res;
		}
		public InstrumentTypeSettings getInstrumentTypeSttings()
		{
			return getInstrumentTypeSttings(DataCache, _name);
		}

		///<summary>
		///Create by cur message
		///</summary>
		public InstrumentMessage CreateInstrumentMessage()
		{
			// Copies the current state into a fresh message; RoutesSupported is written as the raw
			// semicolon text, not the parsed list.
			InstrumentMessage mess = new InstrumentMessage();
			mess.Exp1 = _sortExp1;
			mess.Exp2 = _sortExp2;
			mess.Open = _open;
			mess.Close = _close;
			mess.Hight = _high;
			mess.Low = _low;
			mess.Volume = _volume;
			mess.Descr = _Descr;
			mess.RoutesSupported = RoutesSupported;
			mess.Name = _name;
			mess.LotSize = _lotSize;
			mess.TypeId = TypeId;
			mess.PointSize = PointSize;
			mess.Precision = (byte)_precision;
			mess.AllowSpot = _AllowSpot;
			mess.AllowOptions = _AllowOptions;

			mess.HoldMarginCallSize10 = _MarginCallSize10;
			mess.HoldMarginCallSize25 = _MarginCallSize25;
			mess.HoldMarginCallSize50 = _MarginCallSize50;
			mess.HoldMarginCallSize = _MarginCallSize;

			mess.InitMarginCallSize10 = _MarginInitSize10;
			mess.InitMarginCallSize25 = _MarginInitSize25;
			mess.InitMarginCallSize50 = _MarginInitSize50;
			mess.InitMarginCallSize = _MarginInitSize;

			mess.CalculateMarginType = CalculateMarginType;
			mess.HedgedMarginCallSize = HedgedMarginCallSize;

			// UseUserLeverage is sent as Divider 1 when true and 0 when false; UpdateByMessage
			// reads it back as true only when Divider equals 1.
			mess.Divider = UseUserLeverage ? 1 : 0;
			mess.LotSizeOptions = LotSizeOptions;
			mess.SwapBuy = SwapBuy;
			mess.SwapSell = SwapSell;
			mess.IsTradable = IsTradable;
			// Writes the raw stored code, not the value mapped by the HistoryType property.
			mess.HistoryType = _HistoryType;

			return mess;
		}

		/// <summary>
		/// Overwrites every field from the message. RoutesSupported and StrikeIncrement go through
		/// their setters so the route list and strikePoint are rebuilt, while the name is assigned
		/// without upper-casing.
		/// </summary>
		public void UpdateByMessage(InstrumentMessage mess)
		{
			_sortExp1 = mess.Exp1;
			_sortExp2 = mess.Exp2;
			this._open = mess.Open;
			this._close = mess.Close;
			this._high = mess.Hight;
			this._low = mess.Low;
			this._volume = mess.Volume;
			this._Descr = mess.Descr;
			this.RoutesSupported = mess.RoutesSupported;
			this._name = mess.Name;
			this._lotSize = mess.LotSize;
			this.TypeId = mess.TypeId;
			this._pointSize = mess.PointSize;
			this.StrikeIncrement = mess.StrikeIncrement;
			this._precision = mess.Precision;
			this._AllowSpot = mess.AllowSpot;
			this._AllowOptions = mess.AllowOptions;

			_MarginCallSize10 = mess.HoldMarginCallSize10;
			_MarginCallSize25 = mess.HoldMarginCallSize25;
			_MarginCallSize50 = mess.HoldMarginCallSize50;
			_MarginCallSize = mess.HoldMarginCallSize;

			_MarginInitSize10 = mess.InitMarginCallSize10;
			_MarginInitSize25 = mess.InitMarginCallSize25;
			_MarginInitSize50 = mess.InitMarginCallSize50;
			_MarginInitSize = mess.InitMarginCallSize;

			CalculateMarginType = mess.CalculateMarginType;
			HedgedMarginCallSize = mess.HedgedMarginCallSize;

			UseUserLeverage = mess.Divider == 1f;
			LotSizeOptions = mess.LotSizeOptions;
			SwapBuy = mess.SwapBuy;
			SwapSell = mess.SwapSell;
			IsTradable = mess.IsTradable;
			SortId = mess.SortId;
			_HistoryType = mess.HistoryType;

			// Captures Exp2 from the newly set name and the cache's base currency; ConstExp2
			// returns this snapshot, while Exp2 is recomputed on each read.
			_unconstExp2 = Exp2;
		}
		/// <summary>
		/// Operative Id
		/// </summary>
		public int SortId{get;set;}

		public bool isForexSymbol() {
			// False when the name or the cache is null, which makes Exp1 and Exp2 take their
			// non-forex branch.
			return this._name != null && this.DataCache != null && this.DataCache.IsFX(this._name);
		}

		public bool isFutureOrOption()
		{
			return this._name != null && this.DataCache != null && this.DataCache.IsFutureOrOption(this._name);
		}

		public bool isOptionSymbol()
		{ 
			return this._name != null && this.DataCache.IsOptionSymbol(this._name);
		}

		public bool isFutureSymbol()
		{
			return this._name != null && this.DataCache.IsFutureSymbol(this._name);
		}


		public Quote1Message LastQuote
		{ 
			get
			{
				// Queries the controller on every read; the first non-null quote is also kept as
				// FirstQuote.
				Quote1Message mess = _inst_Cash != null ? _inst_Cash.GetLastQuote(this.Name) : null;
				if (mess != null && _firstQuote == null) 
				{
					_firstQuote = mess;
				}
				return mess;
			}
		}

		public Quote1Message FirstQuote
		{
			get
			{
				return this._firstQuote;
			}
		}

		public string Exp1
		{
			get
			{
				// Non-forex symbols return the name itself. For forex, "EUR/GBP" gives "EUR", and
				// a forex name without a slash gives the base currency.
				if (!isForexSymbol()) { return this.Name; } //NASDAQ/AAPL 
				string symName = this.Name; //EUR/GBP
				string symbolExp2 = this.DataCache.baseCurrency; //это эквивалент сурса в базовой валюте
				int indexof = symName.IndexOf("/");
				if (indexof != -1) { symbolExp2 = symName.Substring(0, indexof); } //"EUR"
				return symbolExp2;
			}
		}

	    private string _unconstExp2 = "";
	    public string ConstExp2 { get
	    {
	        return _unconstExp2;
	    } }

		public string Exp2
		{
			get
			{
				if (!isForexSymbol()) { return this.DataCache.baseCurrency; } //баксы
				string symName = this.Name; //EUR/GBP
				string symbolExp2 = this.DataCache.baseCurrency;//это эквивалент сурса в базовой валюте
				int indexof = symName.IndexOf("/");
				// Non-forex symbols return the base currency. For forex, "EUR/GBP" gives "GBP",
				// while a trailing slash ("EUR/") or no slash gives the base currency.
				if (indexof != -1 && indexof < symName.Length - 1) { symbolExp2 = symName.Substring(indexof + 1); } //"GBP"
				return symbolExp2;
			}
		}

		private bool _AllowSpot = true;
		public bool AllowSpot { get { return _AllowSpot; } set { _AllowSpot = value; } }
		private bool _AllowOptions = true;
		public bool AllowOptions { get { return _AllowOptions; } set { _AllowOptions = value; } }

		public float StrikeIncrement
		{
			get
			{
				return this._stikeIncrement;
			}
			set
			{
				this._stikeIncrement = value;
				// Keeps strikePoint, used by formatOptionPrice, in step with the new increment.
				this.strikePoint = Utils.GetDecimalPlaces((decimal)value, 6);
			}
		}

		public int LotSize
		{
			get
			{
				// A stored lot size of 0 is reported as 1, so callers never receive zero.
				if (_lotSize != 0)
					return _lotSize;
				else
					return 1;
			}
		}

		public int LotSizeOptions
		{
			get
			{
				return this._lotSizeOptions;
			}
			set
			{
				this._lotSizeOptions = value;
			}
		}

		public int LotSizeBets
		{
			get
			{
				return this._lotSizeBets;
			}
			set
			{
				this._lotSizeBets = value;
			}
		}
		/// <summary>
		/// Size by selected
		/// </summary>
		public int getLotSize(bool isOption, int PutCall)
		{
			// Non-options use LotSize. Options with PutOpt or CallOpt use LotSizeOptions, CallBet
			// or PutBet use LotSizeBets, and any other PutCall value also falls back to
			// LotSizeOptions.
			if (isOption)
			{
				if (PutCall == (int)PutOrCall.PutOpt || PutCall == (int)PutOrCall.CallOpt)
				{
					return this.LotSizeOptions;
				}
				else
				{
					if (PutCall == (int)PutOrCall.CallBet || PutCall == (int)PutOrCall.PutBet)
					{
						return this.LotSizeBets;
					}
					else
					{
						return this.LotSizeOptions;
					}
				}
			}
			else
			{
				return this.LotSize;
			}
		}

		public bool IsTradable
		{
			get
			{
				return this._tradable;
			}
			set
			{
				this._tradable = value;
			}
		}

		public float SwapBuy
		{
			get
			{
				return this._swapLong;
			}
			set
			{
				this._swapLong = value;
			}
		}
		public float SwapSell
		{
			get
			{
				return this._swapShort;
			}
			set
			{
				this._swapShort = value;
			}
		}

		public bool UseUserLeverage
		{
			get
			{
				// Stored in _UseWalletCurrency; sent in messages as Divider.
				return this._UseWalletCurrency;
			}
			set
			{
				this._UseWalletCurrency = value;
			}
		}

		public override string ToString()
		{
			return this.FullName;
		}

	    private int _HistoryType;
	    public int HistoryType
	    {
	        get
	        {
	            // Maps the stored codes 1 to 4 to quote message type codes; any other value, 0
	            // included, gives Quote1_Code.
	            switch (_HistoryType)
	            {
	                case 1:
	                    return (int) MessageTypesNew.Quote_Code_Extended;
	                case 2:
	                    return (int) MessageTypesNew.Quote1_Code_Ex2;
	                case 3:
	                    return (int) MessageTypesNew.Quote1_Code_Ex3;
	                case 4:
	                    return (int)MessageTypesNew.Quote1_Code_Ex4;
                    default : return (int)MessageTypesNew.Quote1_Code;
	            }
	        }
	        
	    }

	    public FieldType FieldType
	    {
	        get
	        {
	            // Quote_Code_Extended reads LastPrice and Quote1_Code_Ex2 reads Ask; every other
	            // history type, including Ex3 and Ex4, reads Bid.
	            int hType = HistoryType;
	            if (hType==(int) MessageTypesNew.Quote_Code_Extended)
	                return FieldType.LastPrice;
	            if (hType==(int) MessageTypesNew.Quote1_Code_Ex2)
	                return FieldType.Ask;
	            return FieldType.Bid;
	        }
	    }

	    public bool IsSubscribed()
		{
			QuoteCache qc = this._inst_Cash as QuoteCache;
			// Asks with the mapped message type code from HistoryType, not the raw stored value.
			return qc.IsSubscribedTo(this._name, HistoryType);
		}

		/// <summary>
		/// Return where transaction are maid
		/// </summary>
		/// <returns></returns>
		public string getMarket()
		{
			// Each LastQuote read queries the controller again, so this asks it up to three times.
			return (this.LastQuote != null && this.LastQuote.Market != null) ? this.LastQuote.Market : "";
		}
		public string getCompanyName()
		{
			// A non-empty description takes priority over the company name carried by the last
			// quote.
			if (_Descr != null && _Descr.Length>0)
			{
				return _Descr;
			}

			return (this.LastQuote != null && this.LastQuote.Company != null) ? this.LastQuote.Company : "";
		}
		public void newQuote(QuoteMessage mess)
		{
			// Only Quote1Message carries the fields used below; any other quote type leaves the
			// instrument unchanged.
			if (!(mess is Quote1Message))
				return;

			Quote1Message newQm = (Quote1Message)mess;

			float bd = newQm.Bid;
			float ad = newQm.Ask;

			// A total of 0 or 1 is treated as missing and the last trade size is added instead:
			// with volume 100 and LastSize 5, a total of 0 gives 105, while a total of 300
			// replaces it with 300.
			if (newQm.VolumeTotal == 0 || newQm.VolumeTotal == 1)
				_volume += newQm.LastSize;
			else
				_volume = newQm.VolumeTotal;

			// Before any open price is known, and while the quote carries none, the bid becomes
			// the open; a non-zero open in a quote always wins.
			if (this._open == 0 && newQm.Open == 0)
			{
				this._open = bd;
			}
			else
			{
				if (newQm.Open != 0)
				{
					this._open = newQm.Open;
				}
			}
			// A non-zero high from the quote replaces the stored high even if it is lower;
			// otherwise the bid only raises it.
			if (newQm.High != 0)
			{
				this._high = newQm.High;
			}
			else
			{
				if (bd > this._high && newQm.High == 0)
				{
					this._high = bd;
				}
			}
			if (newQm.Low != 0)
			{
				this._low = newQm.Low;
			}
			else
			{
				// A non-zero low from the quote wins. Otherwise the bid sets the low when none is
				// stored yet (0) or when it is lower: bid 1.2 on an empty low gives 1.2, then bid
				// 1.1 gives 1.1.
				if ((this._low == 0) || (bd < this._low))
				{
					if (newQm.Low == 0)
					{
						this._low = bd;
					}
				}
			}
		}
	}
}
