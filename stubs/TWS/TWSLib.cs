// Stand-in for the TWSLib interop types (aximp of Tws.ocx): the contract, order, order state,
// execution and contract details objects, with only the members IBVendor calls.
namespace TWSLib
{
	/// <summary>
	/// Declares the interfaces IBVendor reads and writes, each backed by an internal property-bag
	/// class. Members that are read-only on the interfaces are settable on the classes, so only
	/// code inside this assembly can fill in order states, executions and contract details.
	/// </summary>
	public interface IContract
	{
		string symbol { get; set; }
		string secType { get; set; }
		string exchange { get; set; }
		string primaryExchange { get; set; }
		string currency { get; set; }
		string localSymbol { get; set; }
	}

	public interface IOrder
	{
		int orderId { get; set; }
		int clientId { get; set; }
		int permId { get; set; }
		string action { get; set; }
		int totalQuantity { get; set; }
		string orderType { get; set; }
		double lmtPrice { get; set; }
		double auxPrice { get; set; }
		string timeInForce { get; set; }
		string account { get; set; }
		string openClose { get; set; }
		int transmit { get; set; }
		int hidden { get; set; }
	}

	public interface IOrderState
	{
		string status { get; }
	}

	public interface IExecution
	{
		int orderId { get; }
		string execId { get; }
		string time { get; }
		string acctNumber { get; }
		string exchange { get; }
		string side { get; }
		int shares { get; }
		double price { get; }
	}

	public interface IContractDetails
	{
		string marketName { get; }
		double minTick { get; }
	}

	internal class ComContract : IContract
	{
		public string symbol { get; set; }
		public string secType { get; set; }
		public string exchange { get; set; }
		public string primaryExchange { get; set; }
		public string currency { get; set; }
		public string localSymbol { get; set; }
	}

	internal class ComOrder : IOrder
	{
		public int orderId { get; set; }
		public int clientId { get; set; }
		public int permId { get; set; }
		public string action { get; set; }
		public int totalQuantity { get; set; }
		public string orderType { get; set; }
		public double lmtPrice { get; set; }
		public double auxPrice { get; set; }
		public string timeInForce { get; set; }
		public string account { get; set; }
		public string openClose { get; set; }
		public int transmit { get; set; }
		public int hidden { get; set; }
	}

	internal class ComOrderState : IOrderState
	{
		public string status { get; set; }
	}

	internal class ComExecution : IExecution
	{
		public int orderId { get; set; }
		public string execId { get; set; }
		public string time { get; set; }
		public string acctNumber { get; set; }
		public string exchange { get; set; }
		public string side { get; set; }
		public int shares { get; set; }
		public double price { get; set; }
	}

	internal class ComContractDetails : IContractDetails
	{
		public string marketName { get; set; }
		public double minTick { get; set; }
	}
}
