// Stand-in for the AxTWSLib event shapes of the TWS ActiveX control (aximp of Tws.ocx): one
// handler delegate and one argument class per event IBVendor hooks; the arguments are public
// fields, as aximp makes them. Events the vendor hooks but reads nothing from have no fields.
namespace AxTWSLib
{
	/// <summary>
	/// Gives IBVendor typed handler delegates and argument classes so that its event hookups
	/// compile, but nothing in this file raises an event, so argument values come only from code
	/// that constructs them. Each class with fields fills them from a constructor in parameter
	/// order. The empty classes have only the default constructor and carry no event data.
	/// </summary>
	public delegate void _DTwsEvents_tickPriceEventHandler(object sender, _DTwsEvents_tickPriceEvent e);
	/// <summary>
	/// The control's tickPrice event also passes a canAutoExecute flag, which this stub leaves out.
	/// </summary>
	public class _DTwsEvents_tickPriceEvent
	{
		public int id;
		public int tickType;
		public double price;
		public _DTwsEvents_tickPriceEvent(int id, int tickType, double price)
		{
			this.id = id;
			this.tickType = tickType;
			this.price = price;
		}
	}

	public delegate void _DTwsEvents_tickSizeEventHandler(object sender, _DTwsEvents_tickSizeEvent e);
	public class _DTwsEvents_tickSizeEvent
	{
		public int id;
		public int tickType;
		public int size;
		public _DTwsEvents_tickSizeEvent(int id, int tickType, int size)
		{
			this.id = id;
			this.tickType = tickType;
			this.size = size;
		}
	}

	public delegate void _DTwsEvents_tickStringEventHandler(object sender, _DTwsEvents_tickStringEvent e);
	public class _DTwsEvents_tickStringEvent
	{
	}

	public delegate void _DTwsEvents_tickEFPEventHandler(object sender, _DTwsEvents_tickEFPEvent e);
	public class _DTwsEvents_tickEFPEvent
	{
	}

	public delegate void _DTwsEvents_tickGenericEventHandler(object sender, _DTwsEvents_tickGenericEvent e);
	public class _DTwsEvents_tickGenericEvent
	{
	}

	public delegate void _DTwsEvents_tickOptionComputationEventHandler(object sender, _DTwsEvents_tickOptionComputationEvent e);
	public class _DTwsEvents_tickOptionComputationEvent
	{
	}

	public delegate void _DTwsEvents_bondContractDetailsEventHandler(object sender, _DTwsEvents_bondContractDetailsEvent e);
	public class _DTwsEvents_bondContractDetailsEvent
	{
	}

	public delegate void _DTwsEvents_contractDetailsExEventHandler(object sender, _DTwsEvents_contractDetailsExEvent e);
	public class _DTwsEvents_contractDetailsExEvent
	{
		public TWSLib.IContractDetails contractDetails;
		public _DTwsEvents_contractDetailsExEvent(TWSLib.IContractDetails contractDetails)
		{
			this.contractDetails = contractDetails;
		}
	}

	public delegate void _DTwsEvents_openOrderExEventHandler(object sender, _DTwsEvents_openOrderExEvent e);
	public class _DTwsEvents_openOrderExEvent
	{
		public int orderId;
		public TWSLib.IContract contract;
		public TWSLib.IOrder order;
		public TWSLib.IOrderState orderState;
		public _DTwsEvents_openOrderExEvent(int orderId, TWSLib.IContract contract, TWSLib.IOrder order, TWSLib.IOrderState orderState)
		{
			this.orderId = orderId;
			this.contract = contract;
			this.order = order;
			this.orderState = orderState;
		}
	}

	public delegate void _DTwsEvents_orderStatusEventHandler(object sender, _DTwsEvents_orderStatusEvent e);
	/// <summary>
	/// The control's orderStatus event also carries the filled and remaining quantities, fill
	/// prices, permId, parentId, clientId and whyHeld; this stub keeps only the id and the status
	/// string.
	/// </summary>
	public class _DTwsEvents_orderStatusEvent
	{
		public int id;
		public string status;
		public _DTwsEvents_orderStatusEvent(int id, string status)
		{
			this.id = id;
			this.status = status;
		}
	}

	public delegate void _DTwsEvents_permIdEventHandler(object sender, _DTwsEvents_permIdEvent e);
	public class _DTwsEvents_permIdEvent
	{
		public int id;
		public int permId;
		public _DTwsEvents_permIdEvent(int id, int permId)
		{
			this.id = id;
			this.permId = permId;
		}
	}

	public delegate void _DTwsEvents_realtimeBarEventHandler(object sender, _DTwsEvents_realtimeBarEvent e);
	public class _DTwsEvents_realtimeBarEvent
	{
	}

	public delegate void _DTwsEvents_receiveFAEventHandler(object sender, _DTwsEvents_receiveFAEvent e);
	public class _DTwsEvents_receiveFAEvent
	{
	}

	public delegate void _DTwsEvents_scannerDataEndEventHandler(object sender, _DTwsEvents_scannerDataEndEvent e);
	public class _DTwsEvents_scannerDataEndEvent
	{
	}

	public delegate void _DTwsEvents_scannerDataExEventHandler(object sender, _DTwsEvents_scannerDataExEvent e);
	public class _DTwsEvents_scannerDataExEvent
	{
	}

	public delegate void _DTwsEvents_scannerParametersEventHandler(object sender, _DTwsEvents_scannerParametersEvent e);
	public class _DTwsEvents_scannerParametersEvent
	{
	}

	public delegate void _DTwsEvents_updateAccountTimeEventHandler(object sender, _DTwsEvents_updateAccountTimeEvent e);
	public class _DTwsEvents_updateAccountTimeEvent
	{
	}

	public delegate void _DTwsEvents_updateAccountValueEventHandler(object sender, _DTwsEvents_updateAccountValueEvent e);
	public class _DTwsEvents_updateAccountValueEvent
	{
		public string key;
		public string value;
		public string currency;
		public string accountName;
		public _DTwsEvents_updateAccountValueEvent(string key, string value, string currency, string accountName)
		{
			this.key = key;
			this.value = value;
			this.currency = currency;
			this.accountName = accountName;
		}
	}

	public delegate void _DTwsEvents_updateMktDepthEventHandler(object sender, _DTwsEvents_updateMktDepthEvent e);
	public class _DTwsEvents_updateMktDepthEvent
	{
		public int id;
		public int position;
		public int operation;
		public int side;
		public double price;
		public int size;
		public _DTwsEvents_updateMktDepthEvent(int id, int position, int operation, int side, double price, int size)
		{
			this.id = id;
			this.position = position;
			this.operation = operation;
			this.side = side;
			this.price = price;
			this.size = size;
		}
	}

	public delegate void _DTwsEvents_updateMktDepthL2EventHandler(object sender, _DTwsEvents_updateMktDepthL2Event e);
	public class _DTwsEvents_updateMktDepthL2Event
	{
		public int id;
		public int position;
		public string marketMaker;
		public int operation;
		public int side;
		public double price;
		public int size;
		public _DTwsEvents_updateMktDepthL2Event(int id, int position, string marketMaker, int operation, int side, double price, int size)
		{
			this.id = id;
			this.position = position;
			this.marketMaker = marketMaker;
			this.operation = operation;
			this.side = side;
			this.price = price;
			this.size = size;
		}
	}

	public delegate void _DTwsEvents_updateNewsBulletinEventHandler(object sender, _DTwsEvents_updateNewsBulletinEvent e);
	public class _DTwsEvents_updateNewsBulletinEvent
	{
		public int msgId;
		public int msgType;
		public string message;
		public string origExchange;
		public _DTwsEvents_updateNewsBulletinEvent(int msgId, int msgType, string message, string origExchange)
		{
			this.msgId = msgId;
			this.msgType = msgType;
			this.message = message;
			this.origExchange = origExchange;
		}
	}

	public delegate void _DTwsEvents_updatePortfolioExEventHandler(object sender, _DTwsEvents_updatePortfolioExEvent e);
	public class _DTwsEvents_updatePortfolioExEvent
	{
	}

	public delegate void _DTwsEvents_currentTimeEventHandler(object sender, _DTwsEvents_currentTimeEvent e);
	public class _DTwsEvents_currentTimeEvent
	{
		public int time;
		public _DTwsEvents_currentTimeEvent(int time)
		{
			this.time = time;
		}
	}

	public delegate void _DTwsEvents_execDetailsExEventHandler(object sender, _DTwsEvents_execDetailsExEvent e);
	public class _DTwsEvents_execDetailsExEvent
	{
		public int reqId;
		public TWSLib.IContract contract;
		public TWSLib.IExecution execution;
		public _DTwsEvents_execDetailsExEvent(int reqId, TWSLib.IContract contract, TWSLib.IExecution execution)
		{
			this.reqId = reqId;
			this.contract = contract;
			this.execution = execution;
		}
	}

	public delegate void _DTwsEvents_historicalDataEventHandler(object sender, _DTwsEvents_historicalDataEvent e);
	public class _DTwsEvents_historicalDataEvent
	{
		public int reqId;
		public string date;
		public double open;
		public double high;
		public double low;
		public double close;
		public int volume;
		public _DTwsEvents_historicalDataEvent(int reqId, string date, double open, double high, double low, double close, int volume)
		{
			this.reqId = reqId;
			this.date = date;
			this.open = open;
			this.high = high;
			this.low = low;
			this.close = close;
			this.volume = volume;
		}
	}

	public delegate void _DTwsEvents_managedAccountsEventHandler(object sender, _DTwsEvents_managedAccountsEvent e);
	public class _DTwsEvents_managedAccountsEvent
	{
		public string accountsList;
		public _DTwsEvents_managedAccountsEvent(string accountsList)
		{
			this.accountsList = accountsList;
		}
	}

	public delegate void _DTwsEvents_nextValidIdEventHandler(object sender, _DTwsEvents_nextValidIdEvent e);
	public class _DTwsEvents_nextValidIdEvent
	{
		public int id;
		public _DTwsEvents_nextValidIdEvent(int id)
		{
			this.id = id;
		}
	}

	public delegate void _DTwsEvents_errMsgEventHandler(object sender, _DTwsEvents_errMsgEvent e);
	public class _DTwsEvents_errMsgEvent
	{
		public int id;
		public int errorCode;
		public string errorMsg;
		public _DTwsEvents_errMsgEvent(int id, int errorCode, string errorMsg)
		{
			this.id = id;
			this.errorCode = errorCode;
			this.errorMsg = errorMsg;
		}
	}
}
