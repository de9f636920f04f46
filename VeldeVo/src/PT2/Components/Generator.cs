/*
 * Emulates a market for one symbol as a random walk that drifts toward a moving target price. Each
 * GetQuote call after the scheduled time steps the price by at most one delta via NextPrice, which
 * favours the direction of the target. When the price crosses the target, nextVolatility picks a
 * new one within the deviation range. The quote and trade are rebuilt in init and callBack, and
 * the settings are exposed as DynProperty lists that callBack reads back.
 */
using System;
using System.Collections;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.util;

namespace VeldeVo.PT2.Components
{
	using Emulator = VeldeVo.TradeProcessor;

	/// <summary>
	/// generator class
	/// </summary>
	internal class Generator : ICaller
	{
		private const int PROP_INT = 0;
		private const int PROP_DECIMAL = 1;
		private const int PROP_BOOLEAN = 4;

		protected double target; // price level the quotes drift to
		private Quote1Message quote; // Quote1Message type
		private Quote3Message trade; // trade data
		protected long nextTimeUpdate;
		private Emulator parent;
		private bool fixedSpread;
		/// <summary>
		/// Probability cut points for NextPrice: a draw below the first moves the price down, a
		/// draw above the second moves it up, and anything in between leaves it unchanged. The
		/// starting values {0.3, 0.7} are even.
		/// </summary>
		private double[] bounds = {0.3, 0.7};
		/// <summary>
		/// One second in ticks (10,000,000), which NextPrice scales by intervalRatio/10 to schedule
		/// the next update.
		/// </summary>
		private long period = TimeSpan.FromSeconds(1).Ticks;
		private double price = 1; // double type for this price
		private string symbol = ""; // symbol

		// params
		private double startPrice = 1;
		private double volatility = 0.5;
		private double upDeviation = 1;
		private double downDeviation = 1;
		private double delta = 0.01; // min price change
		private int spread = 3; // number of delta for spread
		private int lotSize = 1; // setup contract size
		private int pointSize = 4; // setup points precision
		private double intervalRatio = 20; // fast or slow prices change interval

		private int minSize = 1;
		private int maxSize = 5000;
		private double probabilityTrade = 0.5;

		/// <summary>
		/// creates quote
		/// </summary>
		/// <param name="symbol">symbol</param>
		public Generator(string symbol, Emulator parent)
		{
			this.symbol = symbol;
			this.parent = parent;
			init();
		}

		/// <summary>
		/// Built anew on each read. For example, "EUR/USD" gives EUR and USD, while "GOLD", or a
		/// symbol whose parts differ in length, gives the whole symbol and USD.
		/// </summary>
		public InstrumentMessage Instrument
		{
			get
			{
				InstrumentMessage m = new InstrumentMessage();
				m.TypeId = 0;
				m.Name = getSymbol();
				m.Descr = "Emulated";
				m.LotSize = lotSize;
				m.PointSize = (float) delta;
				string[] s = getSymbol().Split((char) '/');
				if (s.Length == 2 && s[0].Length == s[1].Length)
				{
					m.Exp1 = s[0];
					m.Exp2 = s[1];
				}
				else
				{
					m.Exp1 = getSymbol();
					m.Exp2 = "USD";
				}
				m.Precision = (byte) pointSize;
				return m;
			}
		}

		public virtual ArrayList GetQuote(long currentTime)
		{
			ArrayList quotes = new ArrayList();

			// Nothing is produced until the time set by the last NextPrice has passed, so the list
			// is either empty or holds one quote.
			if (currentTime > nextTimeUpdate)
			{
				quote.Date = DateTime.Now;
				quote.cTime = DateTime.Now;
				float oldBid = quote.Bid;
				float oldAsk = quote.Ask;

				// With a fixed spread the ask is always bid + delta*spread, e.g. 0.0001*3 = 0.0003
				// above the bid. Otherwise the ask comes from a second price step, so the gap is
				// spread−1, spread or spread+1 deltas.
				if (fixedSpread)
				{
					NextPrice();
					quote.Bid = (float) price;
					quote.Ask = (float) (quote.Bid + delta*spread);
				}
				else
				{
					NextPrice();
					quote.Bid = (float) price;
					NextPrice();
					quote.Ask = (float) (price + delta*spread);
				}

				// A step that puts either side under delta, or the ask under the bid, is undone
				// and the previous bid and ask are kept.
				if (quote.Bid < delta || quote.Ask < delta || quote.Ask < quote.Bid)
				{
					quote.Bid = oldBid;
					quote.Ask = oldAsk;
				}

				// High and Low here track the bid only.
				if (quote.Bid > quote.High)
				{
					quote.High = quote.Bid;
				}

				if (quote.Bid < quote.Low)
				{
					quote.Low = quote.Bid;
				}

				quote.PrevClose = (float) startPrice;

				// quote sizes
				Random r = new Random();
				// Sizes fall from minSize to maxSize−1, because the scaled draw is below
				// maxSize−minSize and is truncated. With the field defaults the range is 1 to
				// 4999.
				quote.BidSize = minSize + (int)((maxSize - minSize)*r.NextDouble());
				quote.AskSize = minSize + (int)((maxSize - minSize)*r.NextDouble());

				// A new trade is made with probability 1 − probabilityTrade, on the bid or ask
				// side with equal odds; otherwise the previous trade is kept.
				if (r.NextDouble() > probabilityTrade)
				{
					trade = new Quote3Message();
					if (r.NextDouble() > 0.5)
					{
						trade.UTCTime = DateTime.Now;
						trade.Exchange = "EMULATOR";
						trade.Price = quote.Bid;
						trade.Size = quote.BidSize;
					}
					else
					{
						trade.UTCTime = DateTime.Now;
						trade.Exchange = "EMULATOR";
						trade.Price = quote.Ask;
						trade.Size = quote.AskSize;
					}
				}

				// InitLevel1AndTrade always sets trade, so this branch runs on every update after
				// init. Until a trade is generated, it copies the initial trade's zero price and
				// size.
				if (trade != null)
				{
					quote.LastPice = trade.Price;
					quote.LastSize = trade.Size;
				}

				quotes.Add(quote.GetClone());
			}

			return quotes;
		}

		private double getRandom(double min, double max)
		{
			Random r = new Random();
			return min + (max - min) * r.NextDouble();
		}

		private double randomizeSign()
		{
			if (getRandom(0, 1) > .5)
				return 1;
			else
				return -1;
		}

		private double randomizePriceChange(double curPrice, double percent)
		{
			// Moves curPrice up or down by percent of itself, so 1 with 0.5 gives 1.5 or 0.5. For
			// a positive curPrice, a negative result is possible only when percent exceeds 1, and
			// it is replaced by curPrice*percent.
			double priceChanged = curPrice + curPrice*percent*(randomizeSign());
			if (priceChanged < 0)
			{
				priceChanged = curPrice*percent;
			}
			return priceChanged;
		}

		private double[] initBounds(double current, double next)
		{
			// A target above the current one yields {0.20, 0.45}, which means down 20% and up 55%
			// of the time. Otherwise it yields {0.55, 0.8}, which means down 55% and up 20%.
			if (next > current)
			{
				// mostly up
				double[] result = {0.20, 0.45};
				return result;
			}
			else
			{
				// mostly down
				double[] result = {0.55, 0.8};
				return result;
			}
		}

		/// <summary>
		/// Picks the next target with randomizePriceChange and clamps it to startPrice*(1 ±
		/// deviation), with the lower bound floored at 0. With start price 1 and both deviations 1,
		/// that range is 0 to 2. The bounds are set from the direction of the move before target is
		/// replaced.
		/// </summary>
		protected void nextVolatility()
		{
			// next target
			double nextTarget = randomizePriceChange(target, volatility);
			// bounds
			double upBound = startPrice + startPrice*upDeviation;
			double downBound = startPrice - startPrice*downDeviation;
			if (downBound < 0)
			{
				downBound = 0;
			}

			// A target above the upper bound is pulled to one delta below it, while a target below
			// the lower bound is set to delta rather than to the bound.
			if (nextTarget > upBound)
			{
				nextTarget = upBound - delta;
			}
			else if (nextTarget < downBound)
			{
				nextTarget = delta;
			}
			bounds = initBounds(target, nextTarget);

			target = nextTarget;
		}

		private Boolean checkBounds(double current, double newValue)
		{
			// True when target lies strictly between the old and the new price, meaning this step
			// crossed it.
			return current > target && target > newValue || current < target && target < newValue;
		}

		/// <summary>
		/// Moves price by at most one delta using the bounds draw, refreshes the target once it is
		/// crossed, and schedules the next update.
		/// </summary>
		protected virtual void NextPrice()
		{
			double RPrice = getRandom(0, 1);
			double nextPrice = price;
			if (RPrice < bounds[0])
			{
				// down
				nextPrice = nextPrice - delta;
			}
			else if (RPrice > bounds[1])
			{
				// up
				nextPrice = nextPrice + delta;
			}

			if (checkBounds(price, nextPrice))
			{
				nextVolatility();
			}

			// A step that would leave the price at or below delta is dropped, and the price stays
			// where it was.
			if (nextPrice > delta)
			{
				price = nextPrice;
			}

			Random r = new Random();
			double div = 0.5 + r.NextDouble()/2;
			// The next update comes after period*intervalRatio/10*div ticks, with div in [0.5, 1).
			// With interval 20 that is 1 to 2 seconds; with 10 it is 0.5 to 1 second.
			nextTimeUpdate = DateTime.Now.Ticks + (long) (period*intervalRatio/10*div);
		}

		/// <summary>
		/// Order matters here: price and target must be set before nextVolatility, and the quote is
		/// built from the resulting price. nextTimeUpdate is set to now so that the next GetQuote
		/// with a later time produces a quote, and the spread is reset to non-fixed.
		/// </summary>
		public void init()
		{
			price = startPrice;
			target = price;
			nextVolatility();
			InitLevel1AndTrade();
			nextTimeUpdate = DateTime.Now.Ticks;
			setFixedSpread(false);
		}

		/// <summary>
		/// Resets the quote from the current price, so High, Low and PrevClose restart there, and
		/// replaces the trade with one of zero price and size.
		/// </summary>
		protected virtual void InitLevel1AndTrade()
		{
			quote = new Quote1Message();
			quote.Symbol = symbol;
			quote.Market = "DEMO EMULATOR";
			quote.Underlier = symbol;
			quote.cTime = DateTime.Now;
			quote.Bid = (float) price;
			quote.Ask = (float) (price + spread*delta);
			quote.LastPice = (float) price;
			quote.High = (float) price;
			quote.Low = (float) price;
			quote.Change = 0;
			quote.ChangePr = 0;
			quote.BidSize = 0;
			quote.AskSize = 0;
			quote.LastSize = 0;
			quote.Company = "DEMO";
			quote.ContractSize = lotSize;
			quote.CrossPrice = 1;
			quote.cTime = DateTime.Now;
			quote.Date = quote.cTime.Date;
			quote.PrevClose = (float) price;
			quote.StrikePrice = 0;
			quote.VolumeTotal = 0;

			trade = new Quote3Message();
			trade.Price = 0;
			trade.Size = 0;
			trade.Symbol = symbol;
			trade.UTCTime = DateTime.UtcNow;
			trade.Exchange = "DEMO EMULATOR";
		}

		public string getSymbol()
		{
			return symbol;
		}

		public Emulator Parent
		{
			get
			{
				return parent;
			}
			set
			{
				parent = value;
			}
		}

		public double getStartPrice()
		{
			return startPrice;
		}

		/// <summary>
		/// Also moves the current price, so the rebuild in callBack starts from the new start
		/// price.
		/// </summary>
		public void setStartPrice(double startPrice)
		{
			this.startPrice = startPrice;
			this.price = startPrice;
		}

		public double getVolatility()
		{
			return volatility;
		}

		public void setVolatility(double volatility)
		{
			this.volatility = volatility;
		}

		public double getUpDeviation()
		{
			return upDeviation;
		}

		public void setUpDeviation(double upDeviation)
		{
			this.upDeviation = upDeviation;
		}

		public double getDownDeviation()
		{
			return downDeviation;
		}

		public void setDownDeviation(double downDeviation)
		{
			this.downDeviation = downDeviation;
		}

		public double getDelta()
		{
			return delta;
		}

		public void setDelta(double delta)
		{
			this.delta = delta;
		}

		public int getSpread()
		{
			return spread;
		}

		public void setSpread(int spread)
		{
			this.spread = spread;
		}

		public Boolean getFixedSpread()
		{
			return fixedSpread;
		}

		public void setFixedSpread(Boolean fixedSpread)
		{
			this.fixedSpread = fixedSpread;
		}

		public int getLotSize()
		{
			return lotSize;
		}

		public void setLotSize(int lotSize)
		{
			this.lotSize = lotSize;
		}

		public int getPointSize()
		{
			return pointSize;
		}

		public void setPointSize(int pointPoint)
		{
			this.pointSize = pointPoint;
		}

		public double getIntervalRatio()
		{
			return intervalRatio;
		}

		public void setIntervalRatio(double intervalRatio)
		{
			this.intervalRatio = intervalRatio;
		}

		private int getSizeRangeMin()
		{
			return minSize;
		}

		private void setSizeRangeMin(int sizeRangeMin)
		{
			this.minSize = sizeRangeMin;
		}

		private int getSizeRangeMax()
		{
			return maxSize;
		}

		private void setSizeRangeMax(int sizeRangeMax)
		{
			this.maxSize = sizeRangeMax;
		}

		private double getTradeProbability()
		{
			return probabilityTrade;
		}

		private void setTradeProbability(double pribabilityTrade)
		{
			this.probabilityTrade = pribabilityTrade;
		}

		/// <summary>
		/// Reports the current settings. GetProperties below lists a separate set of defaults,
		/// several of which differ from the field initializers (Volatility is 0.005 there against
		/// 0.5 here).
		/// </summary>
		public virtual ArrayList Properties
		{
			get
			{
				ArrayList props = new ArrayList();
				props.Add(new DynProperty("Start price", getStartPrice(), PROP_DECIMAL, "General"));
				props.Add(new DynProperty("Volatility", getVolatility(), PROP_DECIMAL, "General"));
				props.Add(new DynProperty("Up Deviation", getUpDeviation(), PROP_DECIMAL, "General"));
				props.Add(new DynProperty("Down Deviation", getDownDeviation(), PROP_DECIMAL, "General"));
				props.Add(new DynProperty("Delta", getDelta(), PROP_DECIMAL, "General"));
				props.Add(new DynProperty("Spread", getSpread(), PROP_INT, "General"));
				props.Add(new DynProperty("Fixed spread", getFixedSpread(), PROP_BOOLEAN, "General"));
				props.Add(new DynProperty("Contract size", getLotSize(), PROP_INT, "General"));
				props.Add(new DynProperty("Point size", getPointSize(), PROP_INT, "General"));
				props.Add(new DynProperty("Interval", getIntervalRatio(), PROP_DECIMAL, "General"));
				props.Add(new DynProperty("Minimal size", getSizeRangeMin(), PROP_INT, "General"));
				props.Add(new DynProperty("Maximal size", getSizeRangeMax(), PROP_INT, "General"));
				props.Add(new DynProperty("Trade probability", getTradeProbability(), PROP_DECIMAL, "General"));
				return props;
			}
		}

		public static ArrayList GetProperties()
		{
			ArrayList props = new ArrayList();
			props.Add(new DynProperty("Start price", (double) 1, PROP_DECIMAL, "General"));
			props.Add(new DynProperty("Volatility", 0.005, PROP_DECIMAL, "General"));
			props.Add(new DynProperty("Up Deviation", 2.5, PROP_DECIMAL, "General"));
			props.Add(new DynProperty("Down Deviation", 0.9999, PROP_DECIMAL, "General"));
			props.Add(new DynProperty("Delta", 0.0001, PROP_DECIMAL, "General"));
			props.Add(new DynProperty("Spread", 3, PROP_INT, "General"));
			props.Add(new DynProperty("Fixed spread", false, PROP_BOOLEAN, "General"));
			props.Add(new DynProperty("Contract size", 1, PROP_INT, "General"));
			props.Add(new DynProperty("Point size", 4, PROP_INT, "General"));
			props.Add(new DynProperty("Interval", (double) 10, PROP_DECIMAL, "General"));
			props.Add(new DynProperty("Minimal size", 1, PROP_INT, "General"));
			props.Add(new DynProperty("Maximal size", 1000, PROP_INT, "General"));
			props.Add(new DynProperty("Trade probability", 0.5, PROP_DECIMAL, "General"));
			return props;
		}

		/// <summary>
		/// Each setting is read in its own try, so one failing read or cast leaves that field
		/// unchanged while the rest still apply. The unboxing casts need the exact type, so a Start
		/// price boxed as int would be skipped.
		/// </summary>
		public virtual void callBack(ArrayList props)
		{
			try
			{
				setStartPrice((double)DynProperty.getPropValue(props, "Start price"));
			}
			catch (Exception)
			{
			}
			try
			{
				setVolatility((double)DynProperty.getPropValue(props, "Volatility"));
			}
			catch (Exception)
			{
			}
			try
			{
				setUpDeviation((double)DynProperty.getPropValue(props, "Up Deviation"));
			}
			catch (Exception)
			{
			}
			try
			{
				setDownDeviation((double)DynProperty.getPropValue(props, "Down Deviation"));
			}
			catch (Exception)
			{
			}
			try
			{
				setDelta((double)DynProperty.getPropValue(props, "Delta"));
			}
			catch (Exception)
			{
			}
			try
			{
				setSpread((int)DynProperty.getPropValue(props, "Spread"));
			}
			catch (Exception)
			{
			}
			try
			{
				setFixedSpread((Boolean)DynProperty.getPropValue(props, "Fixed spread"));
			}
			catch (Exception)
			{
			}
			try
			{
				setLotSize((int)DynProperty.getPropValue(props, "Contract size"));
			}
			catch (Exception)
			{
			}
			try
			{
				setPointSize((int)DynProperty.getPropValue(props, "Point size"));
			}
			catch (Exception)
			{
			}
			try
			{
				setIntervalRatio((double)DynProperty.getPropValue(props, "Interval"));
			}
			catch (Exception)
			{
			}
			try
			{
				setSizeRangeMin((int)DynProperty.getPropValue(props, "Minimal size"));
			}
			catch (Exception)
			{
			}
			try
			{
				setSizeRangeMax((int)DynProperty.getPropValue(props, "Maximal size"));
			}
			catch (Exception)
			{
			}
			try
			{
				setTradeProbability((double)DynProperty.getPropValue(props, "Trade probability"));
			}
			catch (Exception)
			{
			}
			// Picks a new target and bounds from the new price, then rebuilds the quote.
			target = price;
			nextVolatility();
			InitLevel1AndTrade();
		}
	}
}
