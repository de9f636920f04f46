/*
 * Models one order line of a basket: it keeps its own bid, ask, last price and company up to date
 * by registering with the application's MultiDataCache as a type-1 quote listener for its
 * instrument. Price for market orders is taken from those quotes, so the order needs
 * AttachQuoteListenerController before its price means anything. Changes to quantity, price, type,
 * action or active state, and each market-order quote, are pushed to the owning Basket through
 * RecalcBPCommited. Dispose or SetSymbol must detach the listener for the old instrument.
 */
using System;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.cache
{
	public class BasketOrder : IQuoteListener , IDisposable
	{
		
		public const int ORDER_VALID = 0;
		
		public const int ORDER_INVALID_PRICE = 1;
		
		public const int ORDER_INVALID_QUANTITY = 2;
		
		private const int ORDER_TYPE_MARKET = 10031;
		
		private const int ORDER_ACTION_BUY = 10000;
		
		private const int QUOTE_TYPE1 = 1;
		
		private string company = "";
		private string status = "";
		private Basket owner;
		private string instrumentName;
		private IInstrument instrument;
		private bool submitted;
		private float bid = 0.0f;
		private float ask = 0.0f;
		private float lastPrice = 0.0f;
		private string event_Renamed = "New";
		private float quantity = 1;
		private float price;
		private int type = ORDER_TYPE_MARKET;
		private int action = ORDER_ACTION_BUY;
		private bool active = true;
		private float percent = 0;
		/// <summary>
		/// Returns one of the ORDER_* codes, checking price first. The negated test also rejects
		/// NaN, and a market buy with no ask yet (0) gives ORDER_INVALID_PRICE.
		/// </summary>
		public int ValidateOrder()
		{
			if (!(this.Price > 0))
			{
				return ORDER_INVALID_PRICE;
			}
			if (this.Quantity <= 0)
			{
				return ORDER_INVALID_QUANTITY;
			}
			return ORDER_VALID;
		}
		
		public Basket Owner
		{
			get
			{
				return owner;
			}
			
			set
			{
				this.owner = value;
			}
			
		}
		/// <summary>
		/// Does not change the instrument itself; it passes the trimmed symbol and this order to
		/// the owning Basket and returns false when there is no owner or the symbol is blank after
		/// trimming.
		/// </summary>
		public bool ChangeSymbol(System.String newSymbol)
		{
			newSymbol = newSymbol.Trim();
			if (owner != null && newSymbol.Length > 0)
			{
				owner.ChangeSymbol(newSymbol, this);
				return true;
			}
			return false;
		}
		/// <summary>
		/// Detaching must come before the instrument is replaced, because the listener is removed
		/// by the current instrument's name; attaching afterwards also reloads bid, ask, last price
		/// and company from the new instrument's last quote.
		/// </summary>
		public void  SetSymbol(System.String newSymbol)
		{
			DetachQuoteListenerController();
			this.Instrument = application.MultiDataCache.getInstrumentByName(newSymbol);
			AttachQuoteListenerController();
		}
		
		public System.String Symbol
		{
			get
			{
				if (instrument == null)
				{
					return null;
				}
				return instrument.Name;
			}
			
		}
		/// <summary>
		/// The 4 and 0.0001 fallbacks are used only while no instrument is set.
		/// </summary>
		public int GetPrecision()
		{
			if (instrument == null)
			{
				return 4;
			}
			return instrument.getPrecision();
		}
		
		public double GetIncrement()
		{
			if (instrument == null)
			{
				return 0.0001;
			}
			return (double) instrument.MinDelta;
		}
		
		public IInstrument Instrument
		{
			get
			{
				return instrument;
			}
			
			set
			{
				this.instrument = value;
			}
			
		}
		public bool Submitted
		{
			get
			{
				return submitted;
			}
			
			set
			{
				this.submitted = value;
			}
			
		}
		public float Bid
		{
			get
			{
				return bid;
			}
			
		}
		public float Ask
		{
			get
			{
				return ask;
			}
			
		}
		public float LastPrice
		{
			get
			{
				return lastPrice;
			}
			
		}
		public System.String Company
		{
			get
			{
				return company;
			}
			
		}
		public System.String Status
		{
			get
			{
				return status;
			}
			
			set
			{
				this.status = value;
			}
			
		}
		
		public void  SetStatusEntering()
		{
			Status = ActionStr + " " + Quantity + " at " + this.Instrument.formatPrice(Price);
		}
		
		public void  SetStatusComplete(float quantity, float price)
		{
			Status = quantity.ToString("F1") + " at " + this.Instrument.formatPrice(price) + " complete ";
		}
		
		public System.String Event
		{
			get
			{
				return event_Renamed;
			}
			
			set
			{
				this.event_Renamed = value;
			}
			
		}
		public float Percent
		{
			get
			{
				return percent;
			}
			
			set
			{
				this.percent = value;
			}
			
		}
		
		/// <summary>
		/// Percent is this order's subtotal as a share of the owner's MaxBpCommited, for example
		/// 250 of 1000 gives 25; with no owner or a non-positive maximum it is 0.
		/// </summary>
		private void  recalcPercent()
		{
			if (owner != null && owner.MaxBpCommited > 0)
			{
				percent = (float) (this.Subtotal / owner.MaxBpCommited) * 100;
			}
			else
			{
				percent = 0;
			}
		}
		
		/// <summary> get formatted String represent object of order</summary>
		/// <returns> nice understanding order
		/// </returns>
		public override System.String ToString()
		{
			// Any exception, such as a null Instrument when formatting the price, yields an empty
			// string.
			try
			{
				System.String orderStr = ActionStr + " " + Quantity + " of " + Symbol + " at " + this.Instrument.formatPrice(Price) + " " + TypeStr;
				return orderStr;
			}
			catch (System.Exception)
			{
				return "";
			}
		}
		
		public float Subtotal
		{
			get
			{
				if (owner == null)
				{
					return 0.0f;
				}
				return owner.GetBasketOrderSubTotal(this);
			}
			
		}
		public float Quantity
		{
			get
			{
				return quantity;
			}
			
			set
			{
				this.quantity = value;
				if (owner != null)
				{
					owner.RecalcBPCommited();
					recalcPercent();
				}
			}
			
		}
		/// <summary>
		/// Sets quantity without the owner recalculation that the Quantity setter performs.
		/// </summary>
		public void  SetQuantity(float value)
		{
			quantity = value;
		}
		/// <summary>
		/// For market orders the getter overwrites the stored price with the ask for buys or the
		/// bid for other actions, so a value set through the setter only survives for other order
		/// types.
		/// </summary>
		public float Price
		{
			get
			{
				if (type == ORDER_TYPE_MARKET)
				{
					price = action == ORDER_ACTION_BUY ? Ask : Bid;
				}
				return price;
			}
			
			set
			{
				this.price = value;
				if (owner != null)
				{
					owner.RecalcBPCommited();
					recalcPercent();
				}
			}
			
		}

        /// <summary>
        /// Inactive orders contribute 0 to the basket total.
        /// </summary>
        public double GetSubTotForBasket()
        {
            if (active)
            {
                return this.Subtotal;
            }
            return 0;
        }
		
		
		public int Type
		{
			get
			{
				return type;
			}
			
			set
			{
				this.type = value;
				if (owner != null)
				{
					owner.RecalcBPCommited();
				}
				// Refreshes the stored price immediately so a switch to market type picks up the
				// current quote side.
				if (type == ORDER_TYPE_MARKET)
				{
					price = action == ORDER_ACTION_BUY ? Ask : Bid;
				}
			}
			
		}
		
		public System.String TypeStr
		{
			get
			{
				return Const.getOrderTypeStr(type);
			}
			
		}
		
		
		public int Action
		{
			get
			{
				return action;
			}
			
			set
			{
				this.action = value;
				if (owner != null)
				{
					owner.RecalcBPCommited();
				}
				if (type == ORDER_TYPE_MARKET)
				{
					price = action == ORDER_ACTION_BUY ? Ask : Bid;
				}
			}
			
		}
		
		public System.String ActionStr
		{
			get
			{
				return Const.getBuySellStr(action);
			}
			
		}
		
		
		public bool Active
		{
			get
			{
				return active;
			}
			
			set
			{
				this.active = value;
				if (owner != null)
				{
					owner.RecalcBPCommited();
				}
			}
			
		}
		private System.Globalization.DateTimeFormatInfo df = new System.Globalization.DateTimeFormatInfo();
		private bool locked = false;
		public bool Locked
		{
			get
			{
				return locked;
			}
			
			set
			{
				this.locked = value;
			}
			
		}
		private System.String uniqueID = "";
		/// <summary>
		/// Each instance takes the next value of the static counter, so the first order gets ItemId
		/// "1".
		/// </summary>
		public BasketOrder(IInstrument instr, BaseApplication application)
		{
			uniqueID = ++uniqID + "";
			this.Instrument = instr;
			this.application = application;
		}
		
		/// <summary> new market data received</summary>
		public virtual void  newQuote(QuoteMessage mess)
		{
			// Quotes of other types are ignored.
			if (mess.Type == QUOTE_TYPE1)
			{
				Quote1Message Quote1 = (Quote1Message) mess;
				bid = Quote1.Bid;
				ask = Quote1.Ask;
				lastPrice = Quote1.LastPice;
				company = Quote1.Company;
				lastMess = Quote1;
				// Subscribers are told first; the owner is recalculated only for market orders
				// because only their price follows the quote.
				OnUpdate();
				if (this.Type == ORDER_TYPE_MARKET && owner != null)
				{
					owner.RecalcBPCommited();
				}
			}
		}
		
		public event System.EventHandler Update;
		public void  OnUpdate()
		{
			if (Update != null)
				Update(this, null);
		}
		
		/// <summary>
		/// Returns false without doing anything when no instrument is set.
		/// </summary>
		public virtual bool DetachQuoteListenerController()
		{
			if (Instrument != null)
			{
				application.MultiDataCache.removeListener (Instrument.Name, this, QUOTE_TYPE1,new object[]{});
				return true;
			}
			return false;
		}
		
		public virtual bool AttachQuoteListenerController()
		{
			if (Instrument != null)
			{
				application.MultiDataCache.addListener(Instrument.Name, this, QUOTE_TYPE1,new object[]{});
				// Seeds the cached prices from the instrument's last quote so the order has values
				// before the next tick arrives; a null last quote leaves the previous values in
				// place.
				lastMess = (Quote1Message) Instrument.LastQuote;
				if (lastMess != null)
				{
					bid = lastMess.Bid;
					ask = lastMess.Ask;
					lastPrice = lastMess.LastPice;
					company = lastMess.Company;
				}
				return true;
			}
			return false;
		}
		
		private BaseApplication application;
		public System.String ItemId
		{
			get
			{
				return uniqueID;
			}
			
		}
		private static int uniqID = 0;
		private Quote1Message lastMess;

		/// <summary>
		/// Removes the quote subscription so the cache stops delivering quotes to this order.
		/// </summary>
		public void Dispose()
		{
            DetachQuoteListenerController();            
		}
		
	}
}
