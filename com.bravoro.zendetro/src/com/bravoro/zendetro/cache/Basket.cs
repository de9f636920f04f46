/*
 * Holds a set of basket orders keyed by instrument name, spreads a buying-power budget across
 * them, and submits them to the account's order executor on a thread-pool thread. AddOrder takes
 * ownership of an order and attaches its quote listener. DistWeigth splits the budget left after
 * locked orders into fractions, and SolveNewQuantity turns each fraction into a quantity;
 * RecalcBPCommited then sums the subtotals and raises UpdateCommited. BeginSubmit marks orders as
 * in flight and queues ProcessOrderList, which stores each token the executor returns in the
 * orders map so the MultiDataCache event handlers can route order and position events back to the
 * right basket order. Dispose must be called to detach those handlers.
 */
#region Using directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

using com.bravoro.zendetro.message;
using com.bravoro.zendetro.util;

using Account = com.bravoro.zendetro.cache.Account;
using IInstrument = com.bravoro.zendetro.cache.IInstrument;
using IMBTAccount = com.bravoro.zendetro.cache.IMBTAccount;
using Order = com.bravoro.zendetro.cache.Order;
using Position = com.bravoro.zendetro.cache.Position;
using Quote1Message = com.bravoro.zendetro.message.Quote1Message;
using InstrumentType = com.bravoro.zendetro.cache.InstrumentType;

#endregion

namespace com.bravoro.zendetro.cache
{
	public class Basket : IEnumerable, IDisposable
	{
		/// <summary>
		/// Shared by all baskets; each constructor reads it for the default name and then
		/// increments it, giving "Basket 1", "Basket 2" and so on.
		/// </summary>
		private static int nextBasketNameSq = 1;

		/// <summary>
		/// In MODE_SHARES, IsOverloaded compares the committed total against the account's current
		/// buying power; in any other mode it compares against MaxBpCommited.
		/// </summary>
		public const int MODE_WEIGHT = 0;
		public const int MODE_SHARES = 1;

		/// <summary>
		/// Function name checked with MultiDataCache.isAllowed; when allowed, buying power and
		/// subtotals use account margin formulas instead of price times quantity.
		/// </summary>
		private const string FUNCTION_FOREX_MODE = "FUNCTION_FOREX_MODE";
		/// <summary>
		/// Values of IInstrument.CalculateMarginType that pick the margin formula in
		/// CalculateOrderSubtotalFromSpecifiedQuantity and SolveNewQuantity; any other value yields
		/// 0 there.
		/// </summary>
		private const int INSTRUMENT_CALCULATION_TYPE_MARGIN_REQUIREMENTS = 0;
		private const int INSTRUMENT_CALCULATION_TYPE_PERCENT_FROM_ASSET_VALUE = 1;
		private const int INSTRUMENT_CALCULATION_TYPE_NO_OF_CONTRACT_SIZE = 2;
		/// <summary>
		/// An order whose Type equals ORDER_TYPE_MARKET is sent as a market order; every other type
		/// is sent as a delayed order, with ORDER_TYPE_LIMIT passed alongside the order's own Type.
		/// </summary>
		private const int ORDER_TYPE_MARKET = 10031;
		private const int ORDER_TYPE_LIMIT = 10011;

		/// <summary>
		/// Raised from the thread-pool worker after an order is submitted, so handlers do not run
		/// on the thread that called BeginSubmit.
		/// </summary>
		public event SubmitDelegate OnSubmit
		{
			add
			{
				onSubmitDelegate += value;
			}
			remove
			{
				onSubmitDelegate -= value;
			}
		}

		private void BasketOrderSubmit(BasketOrder eSpecifyQTYInc)
		{
			if (onSubmitDelegate != null)
			{
				onSubmitDelegate(eSpecifyQTYInc);
			}
		}

		private string operAccount = "";

		/// <summary>
		/// Account used for buying power, margin lookups and submission; setting it raises
		/// BasketUpdated but does not redistribute quantities.
		/// </summary>
		public string OperAccount
		{
			get
			{
				return this.operAccount;
			}

			set
			{
				this.operAccount = value;
				OnBasketUpdated();
			}
		}

		private string route = "";

		public string Route
		{
			get
			{
				return this.route;
			}

			set
			{
				this.route = value;
			}
		}

		/// <summary>
		/// Returns the first active order that is not in flight and whose ValidateOrder result is
		/// non-zero, or null when all of them pass; which order counts as first follows the table's
		/// Values order.
		/// </summary>
		public BasketOrder ValidateBasket()
		{
			foreach (BasketOrder order in this.basketHashTable.Values)
			{
				if (order.Active && ! BeingProcessed(order) && (order.ValidateOrder() != 0))
				{
					return order;
				}
			}
			return null;
		}

		private string name;

		public string Name
		{
			get
			{
				return this.name;
			}
			set
			{
				this.name = value;
			}
		}

		/// <summary>
		/// Static, so event subscription on every Basket instance takes this same lock.
		/// </summary>
		private static readonly object syncRoot = new Object();
		private SubmitDelegate onSubmitDelegate;
		private IndexedHashtable basketHashTable;
		private BaseApplication myApplication = null;
		private int mode = MODE_SHARES;
		private bool auto = false;
		/// <summary>
		/// Only RecalcBPCommited updates this; adding, removing or editing orders leaves it stale
		/// until the next recalculation.
		/// </summary>
		private double bpCommited = 0;
		private double maxBpCommited = 0;
		/// <summary>
		/// When false, OnBasketUpdated stays silent, which lets a caller change several settings
		/// before a single refresh.
		/// </summary>
		private bool enableBasketUpdated = true;

		private EventHandler basketUpdated;
		private EventHandler updateCommited;
		private ArrayList baskets = new ArrayList();
		/// <summary>
		/// Maps the token string returned by the executor to the BasketOrder that produced it; the
		/// data-cache handlers look orders up here, and writers lock on the table.
		/// </summary>
		private Hashtable orders = new Hashtable();
		/// <summary>
		/// Orders queued for or undergoing submission; validation, distribution and GetAllToExecute
		/// skip them until ProcessOrderList removes each one.
		/// </summary>
		private ArrayList beingProcessed = new ArrayList();
		/// <summary>
		/// Subscribes four MultiDataCache handlers; Dispose can remove them with new delegates
		/// because delegate removal matches on target and method.
		/// </summary>
		public Basket(BaseApplication appC)
		{
			this.basketHashTable = IndexedHashtable.Synchronized(new IndexedHashtable());
			myApplication = appC;
			name = "Basket " + nextBasketNameSq++;

			myApplication.MultiDataCache.AddOrderEvent += new OnAddOrderDelegate(MultiDataCacheAddOrderEventHandler);
			myApplication.MultiDataCache.RemoveOrderEvent += new OnRemoveOrderDelegate(MultiDataCacheRemoveOrderEventHandler);
			myApplication.MultiDataCache.AddPositionEvent += new OnAddPositionDelegate(MultiDataCacheAddPosEventHandler);
			myApplication.MultiDataCache.ExecuteOrderEvent += new OnRemoveOrderDelegate(MultiDataCacheExecOrderEventHandler);
		}

		/// <summary>
		/// Executes only for tokens this basket submitted; other tokens give null and are ignored.
		/// The order is completed with its own quantity and price.
		/// </summary>
		private void MultiDataCacheExecOrderEventHandler(BaseDataCache eSpecifyQTYInc, Order a)
		{
			BasketOrder b = GetToken(a.Token);
			if (b != null)
			{
				b.Event = "Executed";
				b.SetStatusComplete(b.Quantity, b.Price);
			}
		}

		/// <summary>
		/// Matches by symbol, not by token, so a new position completes the basket order for that
		/// instrument only when that order was already submitted; the fill amount and price come
		/// from the position, and the token mapping is dropped.
		/// </summary>
		private void MultiDataCacheAddPosEventHandler(BaseDataCache eSpecifyQTYInc, Position llValueChange)
		{
			BasketOrder a = (BasketOrder) this.basketHashTable[llValueChange.Symbol];
			if ((a != null) && a.Submitted)
			{
				a.Event = "Filled";
				a.SetStatusComplete(llValueChange.Amount, llValueChange.Price);
				RemoveToken(a);
			}
		}

		/// <summary>
		/// A cancel clears the status but keeps the token mapping.
		/// </summary>
		private void MultiDataCacheRemoveOrderEventHandler(BaseDataCache eSpecifyQTYInc, Order a)
		{
			BasketOrder b = GetToken(a.Token);
			if (b != null)
			{
				b.Event = "Canceled";
				b.Status = "";
			}
		}

		private void MultiDataCacheAddOrderEventHandler(BaseDataCache eSpecifyQTYInc, Order a)
		{
			BasketOrder b = GetToken(a.Token);
			if (b != null)
			{
				b.Event = "Live";
				b.SetStatusEntering();
			}
		}

		/// <summary>
		/// Without this call the data cache keeps referencing the basket through its handlers and
		/// continues to update its orders.
		/// </summary>
		public void Dispose()
		{
			myApplication.MultiDataCache.AddOrderEvent -= new OnAddOrderDelegate(MultiDataCacheAddOrderEventHandler);
			myApplication.MultiDataCache.RemoveOrderEvent -= new OnRemoveOrderDelegate(MultiDataCacheRemoveOrderEventHandler);
			myApplication.MultiDataCache.AddPositionEvent -= new OnAddPositionDelegate(MultiDataCacheAddPosEventHandler);
			myApplication.MultiDataCache.ExecuteOrderEvent -= new OnRemoveOrderDelegate(MultiDataCacheExecOrderEventHandler);
		}

		public int Mode
		{
			get
			{
				return this.mode;
			}
			set
			{
				this.mode = value;
				OnBasketUpdated();
			}
		}

		public bool Auto
		{
			get
			{
				return this.auto;
			}
			set
			{
				this.auto = value;
				OnBasketUpdated();
			}
		}

		public double BPCommited
		{
			get
			{
				return this.bpCommited;
			}
		}

		public double MaxBpCommited
		{
			get
			{
				return this.maxBpCommited;
			}
			set
			{
				this.maxBpCommited = value;
				OnBasketUpdated();
			}
		}

		public bool EnableBasketUpdated
		{
			get
			{
				return this.enableBasketUpdated;
			}
			set
			{
				this.enableBasketUpdated = value;
			}
		}

		/// <summary>
		/// Example: a committed total of 2500 against a maximum of 10000 gives 25.0; a maximum of
		/// zero or less gives 0 instead of a division.
		/// </summary>
		public double CommitedPercent
		{
			get
			{
				return 100.0*(maxBpCommited > 0 ? bpCommited/maxBpCommited : 0);
			}
		}

		public bool IsOverloaded
		{
			get
			{
				if (mode != MODE_SHARES)
				{
					return maxBpCommited < bpCommited;
				}
				else
				{
					return CurrentBP < bpCommited;
				}
			}
		}

		/// <summary>
		/// Read fresh from the data cache on each access.
		/// </summary>
		public double CurrentBP
		{
			get
			{
				return GetBPForAccount(OperAccount);
			}
		}

		/// <summary>
		/// Bisection search for the largest quantity between leftPoint and rightPoint whose cost,
		/// totPerUnit times quantity, stays below needSubTot. Each call halves the interval and
		/// recursion stops when float precision no longer moves the midpoint, returning leftPoint.
		/// Example: need 300, range 10 to 25, totPerUnit 20: 17.5 costs 350, so the range becomes
		/// 10 to 17.5; 13.75 costs 275, so it becomes 13.75 to 17.5, and so on toward just under
		/// 15.
		/// </summary>
		private float LocateBestQuantity(float needSubTot, float leftPoint, float rightPoint, float totPerUnit)
		{
			float newPoint = ((rightPoint - leftPoint) / 2);
			if ((newPoint > 0) && (leftPoint + newPoint > leftPoint) && (leftPoint + newPoint < rightPoint))
			{
				float newSubTot = totPerUnit*(leftPoint + newPoint);
				if (newSubTot < needSubTot)
				{
					return LocateBestQuantity(needSubTot, leftPoint + newPoint, rightPoint, totPerUnit);
				}
				else
				{
					return LocateBestQuantity(needSubTot, leftPoint, leftPoint + newPoint, totPerUnit);
				}
			}
			else
				return leftPoint;
		}

		/// <summary>
		/// Returns the margin required for specifiedQuantity lots, or 0 when the owner, last quote
		/// or instrument type is missing. The lot count is converted to units and priced with
		/// CrossPrice. Example: 2 lots of 100000 units at price 1.2 with cross 1 give a subtotal of
		/// 240000; the percent-from-asset case ignores price and gives 200000 / leverage 100 =
		/// 2000.
		/// </summary>
		private float CalculateOrderSubtotalFromSpecifiedQuantity(
			BasketOrder basketOrder, 
			IInstrument theInstrument, 
			float specifiedQuantity)
		{
			Basket basket = basketOrder.Owner;
			com.bravoro.zendetro.message.Quote1Message theQuote = theInstrument.LastQuote;
			InstrumentType itype = theInstrument.DataCache.getInstrumentTypeById(theInstrument.TypeId);

			if ((basket == null) || (theQuote == null) || (itype == null))
				return 0;

			float basketQuantity = specifiedQuantity*theInstrument.LotSize;
			float subTot = basketOrder.Price*basketQuantity*theQuote.CrossPrice;
			float res = 0;

			Account a = null;
			switch (theInstrument.CalculateMarginType)
			{
				case INSTRUMENT_CALCULATION_TYPE_MARGIN_REQUIREMENTS:
					res = subTot*theInstrument.GetMarginInitSize(specifiedQuantity);
					break;
				case INSTRUMENT_CALCULATION_TYPE_PERCENT_FROM_ASSET_VALUE:
					a = (Account) myApplication.MultiDataCache.GetAccountByNumber(basket.OperAccount);
					if (a != null)
					{
						res += (basketQuantity/a.Leverage);
					}
					else
						res = 0;
					break;
				case INSTRUMENT_CALCULATION_TYPE_NO_OF_CONTRACT_SIZE:
					a = (Account) myApplication.MultiDataCache.GetAccountByNumber(basket.OperAccount);
					if (a != null)
					{
						res = (float) (specifiedQuantity*theInstrument.InitMarginCallSize/1*1);
					}
					else
						res = 0;
					break;
			}
			return res;
		}

		#region Caluclators

		/// <summary>
		/// Passes no rules table to the full overload.
		/// </summary>
		public virtual double GetBPForAccount(string account)
		{
			return GetBPForAccount(account, null);
		}

		/// <summary>
		/// In forex mode, buying power is Balance + Profit - MinMargin of the account looked up by
		/// number (10000 + 500 - 1500 = 9000); otherwise it is CurrentEquity of the account looked
		/// up by id. A missing account gives 0.
		/// </summary>
		public virtual double GetBPForAccount(string account, Hashtable rulesTable)
		{
			if (myApplication.MultiDataCache.isAllowed(FUNCTION_FOREX_MODE, rulesTable))
			{
				Account a = (Account) myApplication.MultiDataCache.GetAccountByNumber(account);
				if (a == null)
					return 0;
				return a.Balance + a.Profit - a.MinMargin;
			}
			else
			{
				IMBTAccount a = (IMBTAccount) myApplication.MultiDataCache.GetAccountById(account);
				if (a == null)
					return 0;
				return a.CurrentEquity;
			}
		}

		public virtual float GetBasketOrderSubTotal(BasketOrder basketOrder)
		{
			return GetBasketOrderSubTotal(basketOrder, null);
		}
		/// <summary>
		/// In forex mode this is the margin for the current quantity; otherwise it is price times
		/// quantity times the cache's lot size, or just price times quantity when there is no
		/// instrument.
		/// </summary>
		public virtual float GetBasketOrderSubTotal(BasketOrder basketOrder, Hashtable specTable)
		{
			if (myApplication.MultiDataCache.isAllowed(FUNCTION_FOREX_MODE, specTable))
			{
				Basket basket = basketOrder.Owner;
				IInstrument theInstrument = basketOrder.Instrument;

				if ((basket == null) || (theInstrument == null))
					return 0;

				return CalculateOrderSubtotalFromSpecifiedQuantity(basketOrder, theInstrument, basketOrder.Quantity);
			}
			else
			{
				if (basketOrder.Instrument != null)
					return basketOrder.Price*basketOrder.Quantity*
					       myApplication.MultiDataCache.getLotSize(basketOrder.Instrument.Name, specTable);
				else
					return basketOrder.Price*basketOrder.Quantity;
			}
		}

		/// <summary>
		/// Sets the order's quantity so its cost is close to part_i * remainedSumm. In forex mode
		/// the margin type picks the formula, and any missing owner, instrument, quote or type sets
		/// the quantity to 0.
		/// </summary>
		protected virtual void SolveNewQuantity(BasketOrder basketOrder, double part_i, double remainedSumm, Hashtable specTable)
		{
			// Case margin
			if (myApplication.MultiDataCache.isAllowed(FUNCTION_FOREX_MODE, specTable))
			{
				Basket basket = basketOrder.Owner;
				IInstrument theInstrument = basketOrder.Instrument;

				if ((basket == null) || (theInstrument == null))
				{
					basketOrder.SetQuantity(0);
					return;
				}

				com.bravoro.zendetro.message.Quote1Message theQuote = theInstrument.LastQuote;
				InstrumentType itype = theInstrument.DataCache.getInstrumentTypeById(theInstrument.TypeId);

				if ((theQuote == null) || (itype == null))
				{
					basketOrder.SetQuantity(0);
					return;
				}

				float specISum = (float) (part_i*remainedSumm);

				Account a = null;
				switch (theInstrument.CalculateMarginType)
				{
					case INSTRUMENT_CALCULATION_TYPE_MARGIN_REQUIREMENTS:
						// Cost of one lot in account currency; the negated test also sends NaN to
						// the zero-quantity exit.
						float totPerUnit = basketOrder.Price*theInstrument.LotSize*theQuote.CrossPrice;
						if (! (totPerUnit > 0))
						{
							basketOrder.SetQuantity(0);
							return;
						}

						// perc holds the instrument's four margin rates, and percOnVal holds the
						// quantities at which each rate is probed through
						// CalculateOrderSubtotalFromSpecifiedQuantity.
						float[] perc = new float[]
							{
								theInstrument.InitMarginCallSize10,
								theInstrument.InitMarginCallSize25,
								theInstrument.InitMarginCallSize50,
								theInstrument.InitMarginCallSize
							};
						float[] percOnVal = new float[]{10, 25, 50, 51};
						float[] subTot = new float[percOnVal.Length];
						int winInd = -1;
						// The loop does not stop early, so winInd ends as the last probe whose
						// margin is below the target, or -1 if none is. It is then moved one tier
						// up, capped at the last tier. Example: probe margins 100, 260, 520, 530
						// with a target of 300 give 1, then 2.
						for (int i = 0; i < perc.Length; i++)
						{
							subTot[i] = CalculateOrderSubtotalFromSpecifiedQuantity(basketOrder, theInstrument, percOnVal[i]);
							if (subTot[i] < specISum)
								winInd = i;
						}
						if (winInd < perc.Length - 1)
							++winInd;

						double amountIncrement = myApplication.MultiDataCache.getAmountIncrement(theInstrument.Name);

						float best;

						// The first and last tiers are solved directly by dividing the target by
						// the per-lot cost at that tier's rate. Middle tiers bisect between the
						// previous and the current probe quantity; with winInd 2 that is between
						// 25 and 50. Both paths round to the instrument's amount increment.
						if ((winInd == 0) || (winInd == percOnVal.Length - 1))
						{
							best = specISum/(perc[winInd]*totPerUnit);
							best = (float) Utils.RoundToStep((decimal) best, (decimal) amountIncrement, true);
						}
						else
						{
							best = LocateBestQuantity(specISum, percOnVal[winInd - 1], percOnVal[winInd], perc[winInd]*totPerUnit);
							best = (float) Utils.RoundToStep((decimal) best, (decimal) amountIncrement, true);
						}
						basketOrder.SetQuantity(best);
						break;
					// Inverse of the subtotal formula: quantity = target * leverage / lot size.
					// Example: 2000 * 100 / 100000 = 2 lots.
					case INSTRUMENT_CALCULATION_TYPE_PERCENT_FROM_ASSET_VALUE:
						a = (Account) myApplication.MultiDataCache.GetAccountByNumber(basket.OperAccount);
						if (a != null)
						{
							basketOrder.Quantity = specISum*a.Leverage/theInstrument.LotSize;
						}
						else
							basketOrder.Quantity = 0;
						break;
					// Inverse of the contract-size margin: the target divided by the per-contract
					// margin.
					case INSTRUMENT_CALCULATION_TYPE_NO_OF_CONTRACT_SIZE:
						a = (Account) myApplication.MultiDataCache.GetAccountByNumber(basket.OperAccount);
						if (a != null)
						{
							basketOrder.Quantity = specISum*1/theInstrument.InitMarginCallSize;
						}
						else
							basketOrder.Quantity = 0;
						break;
				}
			}
				// Case no-margin
			else
			{
				// Without margin, quantity is target / price. Example: 0.25 * 10000 / 50 = 50,
				// then passed through the instrument's roundPrice. DistWeigth only calls this when
				// Price > 0.
				float res = (float) (part_i*remainedSumm/(float) basketOrder.Price);
				if (basketOrder.Instrument != null)
					res = basketOrder.Instrument.roundPrice(res);
				basketOrder.Quantity = res;
			}
		}

		protected virtual void SolveNewQuantity(BasketOrder basketOrder, double part_i, double remainedSumm)
		{
			SolveNewQuantity(basketOrder, part_i, remainedSumm, null);
		}

		#endregion

		public System.Collections.ArrayList Baskets
		{
			get
			{
				return this.baskets;
			}
		}

		/// <summary>
		/// Walks the orders by index and raises UpdateCommited even when the total is unchanged.
		/// </summary>
		public void RecalcBPCommited()
		{
			double newBPCommited = 0;
			for (int i = 0; i < basketHashTable.Count; i++)
			{
				BasketOrder order = this[i];
				newBPCommited += order.GetSubTotForBasket();
			}
			bpCommited = newBPCommited;
			OnUpdateCommited();
		}

		public void CallAutoDistWeight()
		{
			if (auto)
			{
				this.DistWeight();
			}
		}

		public void DistWeight()
		{
			DistWeight(null);
		}

		/// <summary>
		/// basOrder is the order whose size is held fixed while the free orders absorb the
		/// remaining budget. After distribution every order's OnUpdate runs, followed by
		/// BasketUpdated.
		/// </summary>
		public void DistWeight(BasketOrder basOrder)
		{
			DistWeigth(this, basOrder);
			foreach (BasketOrder basketOrder in basketHashTable.Values)
			{
				basketOrder.OnUpdate();
			}
			OnBasketUpdated();
		}

		/// <summary>
		/// Locked orders, plus basOrder, count as fixed spend; free orders share MaxBpCommited
		/// minus that spend in proportion to their current subtotals, or equally when those are all
		/// zero. Orders in flight are neither fixed nor resized. Example: maximum 10000, locked
		/// 2000, free subtotals 1000 and 3000 give 8000 left, fractions 0.25 and 0.75, and targets
		/// 2000 and 6000.
		/// </summary>
		public static void DistWeigth(Basket basket, BasketOrder basOrder)
		{
			// Distribute SubTotals

			// If the basket is overloaded
			// then zero percent of the basket order

			// Count total percent to calculate for free orders

			ArrayList distForOrders = new ArrayList();
			double fixedSum = 0;
			for (int i = 0; i < basket.Count; i++)
			{
				BasketOrder bo = basket[i];
				if (! basket.BeingProcessed(bo))
				{
					if (bo.Locked)
					{
						fixedSum += bo.Subtotal;
					}
					else
					{
						distForOrders.Add(bo);
					}
				}
			}

			// The edited order keeps its subtotal as fixed spend and is removed from the free
			// list.
			if (basOrder != null)
			{
				fixedSum += basOrder.Subtotal;
				distForOrders.Remove(basOrder);
			}

			double basketLeft = basket.MaxBpCommited - fixedSum;
			if (! (basketLeft > 0)) // There is not space left, reset sizes for all free orders to 0
			{
				foreach (BasketOrder basketOrder in distForOrders)
				{
					basketOrder.Quantity = 0;
					basketOrder.Percent = 0;
				}
				return;
			}
			else // The following conditions it's true:
				// basketLeft > 0
			{
				double sumFreee = 0;
				foreach (BasketOrder basketOrder in distForOrders)
				{
					sumFreee += basketOrder.Subtotal;
				}
				// real order subtot sum, with changed quantity
				double[] dist = new double[distForOrders.Count];
				// set fraction distribution to orders
				// sort in the same order, as distForOrders
				if (sumFreee > 0)
				{
					for (int i = 0; i < dist.Length; i++)
					{
						dist[i] = ((BasketOrder) distForOrders[i]).Subtotal/sumFreee;
					}
				}
				else
				{
					for (int i = 0; i < dist.Length; i++)
					{
						dist[i] = 1.0/dist.Length;
					}
				}
				for (int i = 0; i < dist.Length; i++)
				{
					BasketOrder basketOrder = (BasketOrder) distForOrders[i];
					// set quantity to basketOrder
					if (basketOrder.Price > 0)
					{
						basket.SolveNewQuantity(basketOrder, dist[i], basketLeft);
						// With an edited order, Percent is the actual subtotal over MaxBpCommited;
						// otherwise it is the fraction of the remaining budget, so 0.25 of 8000
						// shows as 25.
						if (basOrder != null)
						{
							basketOrder.Percent = (float) (basketOrder.Subtotal/basket.MaxBpCommited)*100;
						}
						else
						{
							basketOrder.Percent = (float) (dist[i]*100);
						}
					}
					else
					{
						basketOrder.Quantity = 0;
						basketOrder.Percent = 0;
					}
				}
				if (basOrder != null)
				{
					basOrder.Percent = (float) (basOrder.Subtotal/basket.MaxBpCommited)*100;
				}
				// Runs only when budget remained; the no-space branch returns before this
				// recalculation.
				basket.RecalcBPCommited();
			}
		}

		/// <summary>
		/// orders is keyed by token, so finding an order's entry needs a linear scan of the values.
		/// </summary>
		private void RemoveToken(BasketOrder basketOrder)
		{
			object tokenForRemove;
			lock (orders)
			{
				tokenForRemove = null;
				foreach (DictionaryEntry de in orders)
				{
					if (de.Value == basketOrder)
					{
						tokenForRemove = de.Key;
						break;
					}
				}
				if (tokenForRemove != null)
				{
					orders.Remove(tokenForRemove);
				}
			}
		}

		/// <summary>
		/// Drops any earlier token for the same order before storing the new one, so each order is
		/// reachable through at most one token.
		/// </summary>
		private void PutToken(string token, BasketOrder basOrder)
		{
			object tokenForRemove;
			lock (orders)
			{
				tokenForRemove = null;
				foreach (DictionaryEntry de in orders)
				{
					if (de.Value == basOrder)
					{
						tokenForRemove = de.Key;
						break;
					}
				}
				if (tokenForRemove != null)
				{
					orders.Remove(tokenForRemove);
				}
				orders[token] = basOrder;
			}
		}

		private void ResetTokens()
		{
			lock (orders)
			{
				orders.Clear();
			}
		}

		/// <summary>
		/// An unknown token gives null, which the event handlers treat as an order not in this
		/// basket.
		/// </summary>
		private BasketOrder GetToken(string token)
		{
			return (BasketOrder) orders[token];
		}

		/// <summary>
		/// Candidates for submission: active, not yet submitted and not in flight.
		/// </summary>
		public ArrayList GetAllToExecute()
		{
			ArrayList result = new ArrayList();
			foreach (BasketOrder basketOrder in basketHashTable.Values)
			{
				if (basketOrder.Active && (!basketOrder.Submitted) && (!BeingProcessed(basketOrder)))
				{
					result.Add(basketOrder);
				}
			}
			return result;
		}

		public bool BeingProcessed(BasketOrder basketOrder)
		{
			bool result;
			lock (beingProcessed)
			{
				result = beingProcessed.Contains(basketOrder);
			}
			return result;
		}

		public void BeginSubmit(BasketOrder basketOrder)
		{
			ArrayList al = new ArrayList();
			al.Add(basketOrder);
			BeginSubmit(al);
		}

		/// <summary>
		/// A null OperAccount stops here. Orders already in flight are filtered out under the lock,
		/// so repeated calls cannot queue the same order twice; the rest are sent on a thread-pool
		/// thread, and this returns before any order goes out.
		/// </summary>
		public void BeginSubmit(ArrayList orderList)
		{
			if (OperAccount == null)
			{
				return;
			}
			ArrayList checkedList = new ArrayList();
			lock (beingProcessed)
			{
				foreach (object o in orderList)
				{
					if (!beingProcessed.Contains(o))
					{
						beingProcessed.Add(o);
						checkedList.Add(o);
					}
				}
			}
			ThreadPool.QueueUserWorkItem(new WaitCallback(ProcessOrderList), checkedList);
		}

		/// <summary>
		/// Runs on the pool thread. Event shows "Enter" during the call and is then replaced by the
		/// parsed reply; on success the order is marked Submitted and OnSubmit fires. Each order
		/// leaves beingProcessed right after its own attempt.
		/// </summary>
		private void ProcessOrderList(object obj)
		{
			ArrayList orderList = (ArrayList) obj;
			foreach (BasketOrder order in orderList)
			{
				order.Event = "Enter";
				order.OnUpdate();
				// Calling submitt order
				string error = "";
				if (SubmitBasketOrder(order, ref error))
				{
					order.Submitted = true;
					BasketOrderSubmit(order);
				}
				order.Event = error;
				order.OnUpdate();
				lock (beingProcessed)
				{
					beingProcessed.Remove(order);
				}
			}
		}

		private void AddToken(string token)
		{
		}

		/// <summary>
		/// Looks up the account by id and sends a market order or a delayed order, with the amount
		/// passed through ProcessAmount. Any non-null reply returns true with textOut holding the
		/// parsed text; the reply is stored as a token only when it contains "token".
		/// </summary>
		private bool SubmitBasketOrder(BasketOrder basketOrder, ref string textOut)
		{
			string xml = null;
			Account account = (Account) myApplication.MultiDataCache.GetAccountById(OperAccount);
			if (account == null)
			{
				textOut = "Unknown error";
				return false;
			}
			if (basketOrder.Type == ORDER_TYPE_MARKET)
			{
				xml = account.DataCache.OrderExecutor.OpenMarketOrder(
					basketOrder.Instrument.Name,
					basketOrder.Action,
					basketOrder.Price,
					account.DataCache.ProcessAmount(basketOrder.Quantity, basketOrder.Instrument.Name, myApplication.Settings),
					account,
					Route,
					""
					);
			}
			else
			{
				xml = account.DataCache.OrderExecutor.OpenDelayedOrder(
					basketOrder.Instrument.Name,
					basketOrder.Action,
					basketOrder.Price,
					ORDER_TYPE_LIMIT,
					basketOrder.Type,
					account.DataCache.ProcessAmount(basketOrder.Quantity, basketOrder.Instrument.Name, myApplication.Settings),
					account.DataCache.GetAccountById(OperAccount),
					Route,
					"",
					"",
					0,
					0,
					0,
					0);
			}
			if (xml != null)
			{
				textOut = ParseSubmitResult(xml);
				if ((xml.IndexOf("token") > 0) && (textOut != null))
				{
					PutToken(textOut, basketOrder);
				}
				return true;
			}
			textOut = "Unknown error";
			return false;
		}

		/// <summary>
		/// Checks in this order: the token attribute of order-created, the accepted text, then the
		/// error text. A null or unmatched reply gives the "TimeOut" resource string.
		/// </summary>
		private static string ParseSubmitResult(string resultXml)
		{
			if (resultXml != null)
			{
				if (resultXml.IndexOf("token") > 0)
				{
					return Utils.getAttribute(resultXml, "order-created", "token");
				}
				if (resultXml.IndexOf("accepted") != -1)
				{
					return Utils.getTagValue(resultXml, "accepted");
				}
				if (resultXml.IndexOf("<error code") > - 1)
				{
					return Utils.getTagValue(resultXml, "error");
				}
			}
			return Resources.getResource("TimeOut");
		}

		/// <summary>
		/// Starts at the first occurrence of beginOfTag and returns the characters between the next
		/// two double quotes. It gives an empty string when the tag is absent, and the text
		/// gathered so far when the closing quote is missing.
		/// </summary>
		private string ParseString(string resultXml, string beginOfTag)
		{
			int index = resultXml.IndexOf(beginOfTag);
			if (index != -1)
			{
				int s = 0;
				string res = "";
				for (int i = index; (i < resultXml.Length) && (s != 2); i++)
				{
					if (s == 0)
					{
						if (resultXml[i] == '\"')
						{
							s = 1;
						}
					}
					else if (s == 1)
					{
						if (resultXml[i] != '\"')
						{
							res += resultXml[i];
						}
						else
						{
							s = 2;
						}
					}
				}
				return res;
			}
			return "";
		}

		/// <summary>
		/// Subscription is guarded by the shared static syncRoot.
		/// </summary>
		public event EventHandler BasketUpdated
		{
			add
			{
				lock (syncRoot)
				{
					this.basketUpdated += value;
				}
			}
			remove
			{
				lock (syncRoot)
				{
					this.basketUpdated -= value;
				}
			}
		}

		/// <summary>
		/// Raised synchronously on the caller's thread, and suppressed while EnableBasketUpdated is
		/// false.
		/// </summary>
		protected virtual void OnBasketUpdated()
		{
			if (enableBasketUpdated && (basketUpdated != null))
			{
				basketUpdated(this, EventArgs.Empty);
			}
		}

		public event EventHandler UpdateCommited
		{
			add
			{
				lock (syncRoot)
				{
					this.updateCommited += value;
				}
			}
			remove
			{
				lock (syncRoot)
				{
					this.updateCommited -= value;
				}
			}
		}

		/// <summary>
		/// Not gated by EnableBasketUpdated.
		/// </summary>
		protected virtual void OnUpdateCommited()
		{
			if (updateCommited != null)
			{
				updateCommited(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Looks up by instrument name; gives null when absent.
		/// </summary>
		public BasketOrder this[string symbol]
		{
			get
			{
				return (BasketOrder) basketHashTable[symbol];
			}
		}

		/// <summary>
		/// Positional access used by the index loops in RecalcBPCommited and DistWeigth.
		/// </summary>
		public BasketOrder this[int index]
		{
			get
			{
				return (BasketOrder) basketHashTable.GeByIndex(index);
			}
		}

		public int Count
		{
			get
			{
				return basketHashTable.Count;
			}
		}

		public bool ContainsSymbol(string symbol)
		{
			return basketHashTable.ContainsKey(symbol);
		}

		/// <summary>
		/// Rejects an order without an instrument name, a name already present, or an order already
		/// held under another name. On success the basket becomes its owner and its quote listener
		/// is attached.
		/// </summary>
		public bool AddOrder(BasketOrder basketOrder)
		{
			IInstrument theInstrument = basketOrder.Instrument;
			string instrumentName = theInstrument != null ? theInstrument.Name : null;
			if (instrumentName == null)
			{
				return false;
			}
			if (basketHashTable.ContainsKey(instrumentName) ||
			    basketHashTable.ContainsValue(basketOrder))
			{
				return false;
			}
			basketHashTable.Add(instrumentName, basketOrder);
			basketOrder.Owner = this;
			basketOrder.AttachQuoteListenerController();
			return true;
		}

		/// <summary>
		/// Releases ownership, detaches the quote listener and forgets the token, so later cache
		/// events no longer reach the order.
		/// </summary>
		public BasketOrder Remove(BasketOrder basketOrder)
		{
			if (basketHashTable.ContainsValue(basketOrder))
			{
				basketHashTable.RemoveValue(basketOrder);
				basketOrder.Owner = null;
				basketOrder.DetachQuoteListenerController();
				RemoveToken(basketOrder);
				return basketOrder;
			}
			else
			{
				return null;
			}
		}

		public BasketOrder Remove(string symbol)
		{
			if (basketHashTable.ContainsKey(symbol))
			{
				BasketOrder basketOrder = (BasketOrder) basketHashTable[symbol];
				basketOrder.Owner = null;
				basketHashTable.Remove(symbol);
				basketOrder.DetachQuoteListenerController();
				RemoveToken(basketOrder);
				return basketOrder;
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Fails when the new symbol is already used, the order is not in this basket, or the cache
		/// does not know the name; otherwise the order is re-keyed and its listener rebound. The
		/// token mapping is kept.
		/// </summary>
		public bool ChangeSymbol(string newSymbol, BasketOrder basketOrder)
		{
			if (basketHashTable.ContainsKey(newSymbol))
			{
				return false;
			}
			if (! basketHashTable.ContainsValue(basketOrder))
			{
				return false;
			}
			IInstrument newInstrument = myApplication.MultiDataCache.getInstrumentByName(newSymbol);
			if (newInstrument == null)
			{
				return false;
			}

			basketHashTable.RemoveValue(basketOrder);
			basketOrder.DetachQuoteListenerController();
			basketOrder.Instrument = newInstrument;
			basketOrder.AttachQuoteListenerController();
			basketHashTable.Add(newSymbol, basketOrder);
			return true;
		}

		/// <summary>
		/// Drops all tokens first, then detaches every order; the return value tells whether
		/// anything was removed.
		/// </summary>
		public bool Clear()
		{
			ResetTokens();
			if (basketHashTable.Count > 0)
			{
				foreach (BasketOrder basketOrder in basketHashTable)
				{
					basketOrder.Owner = null;
					basketOrder.DetachQuoteListenerController();
				}
				basketHashTable.Clear();
				return true;
			}
			else
			{
				return false;
			}
		}

		public IEnumerator GetEnumerator()
		{
			IEnumerator result = basketHashTable.GetEnumerator();
			return result;
		}
	}
}
