// Stand-in for the TWS ActiveX control AxTWSLib.AxTws (aximp of Tws.ocx), which IBVendor hosts
// in a hidden form. There is no workstation here: the control plays one itself. connect succeeds at
// once on the workstation's API port (7496, TWS's default; other ports are refused as when no TWS
// listens there), and the control then streams ticks and depth for subscribed
// contracts, answers historical-data requests with bars, and fills market and crossing limit orders,
// all with prices of its own making. Like the real control it raises its events on the thread that
// created it, from that thread's message loop.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using TWSLib;

namespace AxTWSLib
{
	public class AxTws : Control, ISupportInitialize
	{
		/// <summary>The API port this workstation listens on; connects to any other port fail, as when TWS is not running there.</summary>
		public const int Port = 7496;

		/// <summary>The one account this workstation manages.</summary>
		public const string AccountName = "DU100001";

		private class WorkingOrder
		{
			internal IContract Contract;
			internal IOrder Order;
		}

		private readonly object sync = new object();
		private readonly Timer pump;
		private readonly List<Action> pending = new List<Action>();
		private readonly Dictionary<int, IContract> marketData = new Dictionary<int, IContract>();
		private readonly Dictionary<int, IContract> depth = new Dictionary<int, IContract>();
		private readonly Dictionary<int, WorkingOrder> workingOrders = new Dictionary<int, WorkingOrder>();
		private readonly List<KeyValuePair<IContract, IExecution>> executions = new List<KeyValuePair<IContract, IExecution>>();
		private readonly Dictionary<string, double> prices = new Dictionary<string, double>();
		private readonly Random random = new Random(17);
		private string connectionTime = "";
		private int pumpCount, execCount, volume;

		public AxTws()
		{
			pump = new Timer();
			pump.Interval = 50;
			pump.Tick += new EventHandler(OnPump);
			pump.Start();
		}

		public void BeginInit() { }
		public void EndInit() { }

		public string TwsConnectionTime
		{
			get { lock (sync) return connectionTime; }
		}

		public event _DTwsEvents_tickPriceEventHandler tickPrice;
		public event _DTwsEvents_tickSizeEventHandler tickSize;
		public event _DTwsEvents_tickStringEventHandler tickString;
		public event _DTwsEvents_tickEFPEventHandler tickEFP;
		public event _DTwsEvents_tickGenericEventHandler tickGeneric;
		public event _DTwsEvents_tickOptionComputationEventHandler tickOptionComputation;
		public event _DTwsEvents_bondContractDetailsEventHandler bondContractDetails;
		public event _DTwsEvents_contractDetailsExEventHandler contractDetailsEx;
		public event _DTwsEvents_openOrderExEventHandler openOrderEx;
		public event _DTwsEvents_orderStatusEventHandler orderStatus;
		public event _DTwsEvents_permIdEventHandler permId;
		public event _DTwsEvents_realtimeBarEventHandler realtimeBar;
		public event _DTwsEvents_receiveFAEventHandler receiveFA;
		public event _DTwsEvents_scannerDataEndEventHandler scannerDataEnd;
		public event _DTwsEvents_scannerDataExEventHandler scannerDataEx;
		public event _DTwsEvents_scannerParametersEventHandler scannerParameters;
		public event _DTwsEvents_updateAccountTimeEventHandler updateAccountTime;
		public event _DTwsEvents_updateAccountValueEventHandler updateAccountValue;
		public event _DTwsEvents_updateMktDepthEventHandler updateMktDepth;
		public event _DTwsEvents_updateMktDepthL2EventHandler updateMktDepthL2;
		public event _DTwsEvents_updateNewsBulletinEventHandler updateNewsBulletin;
		public event _DTwsEvents_updatePortfolioExEventHandler updatePortfolioEx;
		public event EventHandler connectionClosed;
		public event _DTwsEvents_currentTimeEventHandler currentTime;
		public event _DTwsEvents_execDetailsExEventHandler execDetailsEx;
		public event _DTwsEvents_historicalDataEventHandler historicalData;
		public event _DTwsEvents_managedAccountsEventHandler managedAccounts;
		public event _DTwsEvents_nextValidIdEventHandler nextValidId;
		public event _DTwsEvents_errMsgEventHandler errMsg;

		#region connection
		/// <summary>
		/// host and clientId are ignored; only the port decides whether the connect succeeds.
		/// </summary>
		public void connect(string host, int port, int clientId)
		{
			if (port != Port)
			{
				Post(delegate { if (errMsg != null) errMsg(this, new _DTwsEvents_errMsgEvent(-1, 502, "Couldn't connect to TWS.")); });
				return;
			}
			lock (sync)
				connectionTime = DateTime.Now.ToString("yyyyMMdd HH:mm:ss", CultureInfo.InvariantCulture);
			Post(delegate { if (nextValidId != null) nextValidId(this, new _DTwsEvents_nextValidIdEvent(1)); });
			Post(delegate { if (managedAccounts != null) managedAccounts(this, new _DTwsEvents_managedAccountsEvent(AccountName)); });
		}

		public void disconnect()
		{
			lock (sync)
			{
				connectionTime = "";
				marketData.Clear();
				depth.Clear();
				pending.Clear();
			}
		}

		public void reqCurrentTime()
		{
			int now = (int)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
			Post(delegate { if (currentTime != null) currentTime(this, new _DTwsEvents_currentTimeEvent(now)); });
		}

		/// <summary>
		/// Both bodies are empty, so no updateNewsBulletin event is ever raised, whereas TWS
		/// streams bulletins after a subscription.
		/// </summary>
		public void reqNewsBulletins(int allMsgs) { }
		public void cancelNewsBulletins() { }

		/// <summary>
		/// subscribe is ignored, so a call with 0 still sends the four fixed values; TWS would stop
		/// the updates instead, and it also sends portfolio and account-time updates, which never
		/// come from here.
		/// </summary>
		public void reqAccountUpdates(int subscribe, string acctCode)
		{
			string account = string.IsNullOrEmpty(acctCode) ? AccountName : acctCode;
			string[][] values = {
				new[] { "NetLiquidation", "100000.00" }, new[] { "TotalCashValue", "100000.00" },
				new[] { "AvailableFunds", "100000.00" }, new[] { "BuyingPower", "400000.00" } };
			foreach (string[] value in values)
			{
				string[] v = value;
				Post(delegate { if (updateAccountValue != null) updateAccountValue(this, new _DTwsEvents_updateAccountValueEvent(v[0], v[1], "USD", account)); });
			}
		}
		#endregion

		#region contracts and market data
		public IContract createContract() { return new ComContract(); }
		public IOrder createOrder() { return new ComOrder(); }

		private static bool IsCash(IContract contract) { return contract.secType == "CASH"; }

		private static string LocalSymbol(IContract contract)
		{
			return IsCash(contract) ? contract.symbol + "." + contract.currency : contract.symbol;
		}

		/// <summary>The contract as TWS echoes it back, with its local symbol filled in.</summary>
		private static IContract Echo(IContract contract)
		{
			ComContract c = new ComContract();
			c.symbol = contract.symbol; c.secType = contract.secType; c.exchange = contract.exchange;
			c.primaryExchange = contract.primaryExchange; c.currency = contract.currency; c.localSymbol = LocalSymbol(contract);
			return c;
		}

		private static double MinTick(IContract contract) { return IsCash(contract) ? 0.0001 : 0.01; }

		/// <summary>Moves the contract's price one random step (at most 2 ticks) and returns it.</summary>
		private double NextPrice(IContract contract)
		{
			string key = LocalSymbol(contract);
			double tick = MinTick(contract), price;
			if (!prices.TryGetValue(key, out price))
				price = IsCash(contract) ? 1.25 : 100.0;
			price = Math.Max(tick * 10, Math.Round((price + tick * random.Next(-2, 3)) / tick) * tick);
			prices[key] = price;
			return price;
		}

		/// <summary>
		/// Only marketName and minTick are filled in, where TWS fills the whole contract
		/// description.
		/// </summary>
		public void reqContractDetailsEx(IContract contract)
		{
			ComContractDetails details = new ComContractDetails();
			details.marketName = LocalSymbol(contract);
			details.minTick = MinTick(contract);
			Post(delegate { if (contractDetailsEx != null) contractDetailsEx(this, new _DTwsEvents_contractDetailsExEvent(details)); });
		}

		/// <summary>
		/// genericTicks and snapshot are ignored, so a snapshot request streams ticks until
		/// cancelled, where TWS sends one snapshot and ends.
		/// </summary>
		public void reqMktDataEx(int tickerId, IContract contract, string genericTicks, int snapshot)
		{
			lock (sync) marketData[tickerId] = contract;
		}

		public void cancelMktData(int tickerId)
		{
			lock (sync) marketData.Remove(tickerId);
		}

		/// <summary>
		/// numRows is ignored: Tick sends one bid and one ask row at position 0, where TWS keeps up
		/// to numRows rows a side.
		/// </summary>
		public void reqMktDepthEx(int tickerId, IContract contract, int numRows)
		{
			lock (sync) depth[tickerId] = contract;
		}

		public void cancelMktDepth(int tickerId)
		{
			lock (sync) depth.Remove(tickerId);
		}

		/// <summary>Every 200 ms: bid, ask, last and their sizes for each subscription, one bid and one
		/// ask depth row for each depth request; limit orders the new price crosses are filled.</summary>
		private void Tick()
		{
			List<Action> events = new List<Action>();
			lock (sync)
			{
				foreach (KeyValuePair<int, IContract> sub in marketData)
				{
					int id = sub.Key;
					double last = NextPrice(sub.Value), tick = MinTick(sub.Value);
					int size = 100 * random.Next(1, 10);
					volume += size;
					int total = volume;
					events.Add(delegate
					{
						if (tickPrice != null)
						{
							tickPrice(this, new _DTwsEvents_tickPriceEvent(id, 1, last - tick));
							tickPrice(this, new _DTwsEvents_tickPriceEvent(id, 2, last + tick));
							tickPrice(this, new _DTwsEvents_tickPriceEvent(id, 4, last));
						}
						if (tickSize != null)
						{
							tickSize(this, new _DTwsEvents_tickSizeEvent(id, 0, size));
							tickSize(this, new _DTwsEvents_tickSizeEvent(id, 3, size));
							tickSize(this, new _DTwsEvents_tickSizeEvent(id, 5, size));
							tickSize(this, new _DTwsEvents_tickSizeEvent(id, 8, total));
						}
					});
				}
				foreach (KeyValuePair<int, IContract> sub in depth)
				{
					int id = sub.Key, operation = pumpCount <= 4 ? 0 : 1;
					double last = NextPrice(sub.Value), tick = MinTick(sub.Value);
					events.Add(delegate
					{
						if (updateMktDepth != null)
						{
							updateMktDepth(this, new _DTwsEvents_updateMktDepthEvent(id, 0, operation, 1, last - tick, 500));
							updateMktDepth(this, new _DTwsEvents_updateMktDepthEvent(id, 0, operation, 0, last + tick, 500));
						}
					});
				}
				foreach (WorkingOrder working in new List<WorkingOrder>(workingOrders.Values))
				{
					double price;
					if (working.Order.orderType == "LMT" && prices.TryGetValue(LocalSymbol(working.Contract), out price)
						&& (working.Order.action == "BUY" ? price <= working.Order.lmtPrice : price >= working.Order.lmtPrice))
						Fill(working, working.Order.lmtPrice, events);
				}
			}
			foreach (Action e in events)
				e();
		}
		#endregion

		#region history
		private static int Seconds(string span)
		{
			// "18000 S", "3 D", "1 W"; bar sizes "1 secs", "5 mins", "1 hour", "1 day".
			string[] parts = span.Split(' ');
			int n = int.Parse(parts[0], CultureInfo.InvariantCulture);
			string unit = parts.Length > 1 ? parts[1].ToLowerInvariant() : "s";
			if (unit.StartsWith("min")) return n * 60;
			if (unit.StartsWith("h")) return n * 3600;
			if (unit.StartsWith("d")) return n * 86400;
			if (unit.StartsWith("w")) return n * 7 * 86400;
			return n;
		}

		/// <summary>
		/// useRTH and formatDate are ignored, so dates always come as text, where TWS gives epoch
		/// seconds for formatDate 2; any whatToShow other than BID or ASK gives unshifted prices.
		/// </summary>
		public void reqHistoricalDataEx(int tickerId, IContract contract, string endDateTime, string durationStr, string barSizeSetting, string whatToShow, int useRTH, int formatDate)
		{
			DateTime end;
			if (!DateTime.TryParseExact(endDateTime.Replace("  ", " "), "yyyyMMdd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out end))
				end = DateTime.Now;
			int bar = Seconds(barSizeSetting);
			int count = Math.Max(1, Math.Min(2000, Seconds(durationStr) / bar));
			DateTime first = new DateTime(end.Ticks - end.Ticks % (bar * TimeSpan.TicksPerSecond)).AddSeconds(-bar * (count - 1));
			string format = bar >= 86400 ? "yyyyMMdd" : "yyyyMMdd  HH:mm:ss";
			lock (sync)
			{
				double tick = MinTick(contract), shift = whatToShow == "BID" ? -tick : whatToShow == "ASK" ? tick : 0;
				for (int i = 0; i < count; i++)
				{
					string date = first.AddSeconds(bar * i).ToString(format, CultureInfo.InvariantCulture);
					double open = NextPrice(contract) + shift, close = NextPrice(contract) + shift;
					double high = Math.Max(open, close) + tick, low = Math.Min(open, close) - tick;
					int size = 100 * random.Next(1, 50);
					Post(delegate { if (historicalData != null) historicalData(this, new _DTwsEvents_historicalDataEvent(tickerId, date, open, high, low, close, size)); });
				}
			}
			string finished = "finished-" + first.ToString("yyyyMMdd  HH:mm:ss", CultureInfo.InvariantCulture) + "-" + end.ToString("yyyyMMdd  HH:mm:ss", CultureInfo.InvariantCulture);
			Post(delegate { if (historicalData != null) historicalData(this, new _DTwsEvents_historicalDataEvent(tickerId, finished, -1, -1, -1, -1, -1)); });
		}
		#endregion

		#region orders
		private static ComOrderState State(string status)
		{
			ComOrderState state = new ComOrderState();
			state.status = status;
			return state;
		}

		public void placeOrderEx(int id, IContract contract, IOrder order)
		{
			WorkingOrder working = new WorkingOrder();
			working.Contract = Echo(contract);
			working.Order = order;
			List<Action> events = new List<Action>();
			lock (sync)
			{
				workingOrders[id] = working;
				events.Add(delegate
				{
					if (openOrderEx != null) openOrderEx(this, new _DTwsEvents_openOrderExEvent(id, working.Contract, order, State("Submitted")));
					if (orderStatus != null) orderStatus(this, new _DTwsEvents_orderStatusEvent(id, "Submitted"));
				});
				// Only MKT orders fill here and only LMT orders fill later in Tick; any other
				// order type, such as a stop, stays working until cancelled, where TWS would
				// trigger it.
				if (order.orderType == "MKT")
				{
					double price = NextPrice(contract) + (order.action == "BUY" ? MinTick(contract) : -MinTick(contract));
					Fill(working, price, events);
				}
			}
			foreach (Action e in events)
				Post(e);
		}

		/// <summary>Fills the whole order at the price: an execution, then the Filled status.</summary>
		private void Fill(WorkingOrder working, double price, List<Action> events)
		{
			int id = working.Order.orderId;
			workingOrders.Remove(id);
			ComExecution execution = new ComExecution();
			execution.orderId = id;
			execution.execId = string.Format(CultureInfo.InvariantCulture, "0000e0d5.{0:x8}.01.01", ++execCount);
			execution.time = DateTime.Now.ToString("yyyyMMdd  HH:mm:ss", CultureInfo.InvariantCulture);
			execution.acctNumber = string.IsNullOrEmpty(working.Order.account) ? AccountName : working.Order.account;
			execution.exchange = working.Contract.exchange;
			execution.side = working.Order.action == "BUY" ? "BOT" : "SLD";
			execution.shares = working.Order.totalQuantity;
			execution.price = price;
			executions.Add(new KeyValuePair<IContract, IExecution>(working.Contract, execution));
			events.Add(delegate
			{
				if (execDetailsEx != null) execDetailsEx(this, new _DTwsEvents_execDetailsExEvent(-1, working.Contract, execution));
				if (orderStatus != null) orderStatus(this, new _DTwsEvents_orderStatusEvent(id, "Filled"));
			});
		}

		/// <summary>
		/// An unknown or already filled id is dropped silently, where TWS answers with an error
		/// event.
		/// </summary>
		public void cancelOrder(int id)
		{
			lock (sync)
				if (!workingOrders.Remove(id))
					return;
			Post(delegate { if (orderStatus != null) orderStatus(this, new _DTwsEvents_orderStatusEvent(id, "Cancelled")); });
		}

		public void reqAllOpenOrders()
		{
			lock (sync)
				foreach (KeyValuePair<int, WorkingOrder> pair in workingOrders)
				{
					int id = pair.Key;
					WorkingOrder working = pair.Value;
					Post(delegate { if (openOrderEx != null) openOrderEx(this, new _DTwsEvents_openOrderExEvent(id, working.Contract, working.Order, State("Submitted"))); });
				}
		}

		public void reqExecutions()
		{
			lock (sync)
				foreach (KeyValuePair<IContract, IExecution> pair in executions)
				{
					KeyValuePair<IContract, IExecution> p = pair;
					Post(delegate { if (execDetailsEx != null) execDetailsEx(this, new _DTwsEvents_execDetailsExEvent(-1, p.Key, p.Value)); });
				}
		}
		#endregion

		#region event delivery
		private void Post(Action e)
		{
			lock (sync) pending.Add(e);
		}

		private void OnPump(object sender, EventArgs args)
		{
			List<Action> events;
			lock (sync)
			{
				events = new List<Action>(pending);
				pending.Clear();
			}
			foreach (Action e in events)
				Raise(e);
			if (++pumpCount % 4 == 0 && TwsConnectionTime != "")
				Raise(Tick);
		}

		/// <summary>An event handler that throws does not stop the control's later events.</summary>
		private static void Raise(Action e)
		{
			try { e(); }
			catch (Exception ex) { Console.Error.WriteLine("TWS stand-in: event handler failed: " + ex); }
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				pump.Dispose();
			base.Dispose(disposing);
		}
		#endregion
	}
}
