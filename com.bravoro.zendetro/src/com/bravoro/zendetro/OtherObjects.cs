using System;
using System.Collections;
using com.bravoro.zendetro.commons.connection;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.cash.alerts;
using com.bravoro.zendetro.message;

using com.bravoro.zendetro.util;
using com.bravoro.zendetro.xmlmessage;

namespace com.bravoro.zendetro
{
	/// <summary>
	/// Called when OrderHistory item added to cache.
	/// </summary>
	public delegate void OnAddOrderHistoryDelegate(BaseDataCache sender, OrderHistory orderHistory);

	/// <summary>
	/// Called when account item added to cache.
	/// </summary>
	public delegate void OnAddAccountDelegate(BaseDataCache sender, Account acc);
	/// <summary>
	/// Called when instrument item added to cache.
	/// </summary>
	public delegate void OnAddInstrumentDelegate(BaseDataCache sender, IInstrument instr);
	/// <summary>
	/// Called when Order added to cache.
	/// </summary>
	public delegate void OnAddOrderDelegate(BaseDataCache sender, Order order);

	/// <summary>
	/// Called when Position removed from cache.
	/// </summary>
	public delegate void OnRemovePositionDelegate(BaseDataCache sender, Position order);
	/// <summary>
	/// Called when Position added to cache.
	/// </summary>
	public delegate void OnAddPositionDelegate(BaseDataCache sender, Position position);

	/// <summary>
	/// Called when Order removed from cache.
	/// </summary>
	public delegate void OnRemoveOrderDelegate(BaseDataCache sender, Order order);

	/// <summary>
	/// Called when Order executed or refused.
	/// </summary>
	public delegate void OnAddEventDelegate(BaseDataCache sender, ReportMessage reportMessage);

	/// <summary>
	/// Called when Order refused.
	/// </summary>
	public delegate void OnRefuseEventDelegate(BaseDataCache sender, OrderExecuteMessage message);

	/// <summary>
	/// Removal takes an array, so several news items can go in one call.
	/// </summary>
	public delegate void OnAddNewsDelegate(BaseDataCache sender, News news);
	public delegate void OnRemoveNewsDelegate(BaseDataCache sender, News[] news);

	public delegate void OnAddUserDelegate(BaseDataCache sender, User user);
	public delegate void OnAddBrokerDialogDelegate(BaseDataCache sender, BrokerDialogEntry brokDialogEntry);
	public delegate void OnAddRouteDelegate(BaseDataCache sender, com.bravoro.zendetro.cache.Route route);
	public delegate void OnAddTextMessageDelegate(BaseDataCache sender, com.bravoro.zendetro.xmlmessage.TextMessage textMessage);

	/// <summary>
	/// Returns the graph-object providers for one symbol.
	/// </summary>
	public interface IDataStreamHolder {
		IGraphObjectProvider[] GraphObjectsController (String symbol);
	}
	public delegate void AddPropertyDelegate (BaseDataCache sender, string name, object value);
	
	/// <summary>
	/// Indexed sequence of doubles with a fixed Length and an AccessSync object.
	/// </summary>
	public interface IDoubleVector {
		double this[int index]   { get; set; }
		int Length { get; }
		object AccessSync { get; }
	}
  
	/// <summary>
	/// Each row is an IDoubleVector, so a matrix row can be passed on as a vector.
	/// </summary>
	public interface IDoubleMatrix {
		IDoubleVector this[int index]   { get; set; }
		int Length { get; }
		object AccessSync { get; }
	}

	/// <summary>
	/// interface for menu comands of info window
	/// </summary>
	public interface IDragItem
	{		
		string Symbol { get;}		
		Object Base { get; }
	}

	public delegate void OnSetUserDelegate(User user);
	public delegate void ShowAlertDelegate(Alert alert);

	public delegate void AddRuleDelegate(BaseDataCache sender, string name, object value);
	/// <summary>
	/// Gets the full array of vendor names in one call.
	/// </summary>
	public delegate void MultiCachevendorNamesDeleagte(MultiDataCache sender, String[] names);
	/// <summary>
	/// Resolves a stream from a name.
	/// </summary>
	public delegate IBaseStream GetStreaDelegate(string name);
	public delegate void AlertChangeDelegate (int actionCode, Alert alert);
	public delegate void ScriptHandler(ScriptLookupMode mode, string name);
	/// <summary>
	/// Called with no arguments; the result is a bool.
	/// </summary>
	public delegate bool ExitWaitDelegate();
	public delegate void AddAllowedReport(BaseDataCache sender, AllowedReport allowedReport);
	/// <summary>
	/// Arguments travel as a Hashtable of named values, so their keys must match on both sides.
	/// </summary>
	public delegate void SendMessageToVendorHandler(string vendorName, Hashtable args);
}
