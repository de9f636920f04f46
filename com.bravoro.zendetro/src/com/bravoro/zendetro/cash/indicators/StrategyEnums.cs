using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.cash.indicators
{
	/// <summary>Run state of a strategy (Strategy.SetStatus).</summary>
	public enum StrategyMode
	{
		Stopped = 0,
		Running = 1,
		StandBy = 2,
		Expired = 3,
	}

	/// <summary>Values of Strategy.Enabled.</summary>
	public class StrategyState
	{
		/// <summary>Trading allowed (Strategy.TRADING_ALLOWED).</summary>
		public const int Enabled = Strategy.TRADING_ALLOWED;
	}

	/// <summary>Values of Strategy.Enabled as the script functions test them.</summary>
	public class TradingState
	{
		/// <summary>Trading allowed (Strategy.TRADING_ALLOWED).</summary>
		public const int RUNNING = Strategy.TRADING_ALLOWED;
	}

	/// <summary>
	/// Script entry points run before an order action (Strategy.raiseException); the names are
	/// those of the matching StrategyEvents.
	/// </summary>
	public enum enumExportScriptName
	{
		BeforeOpenOrder,
		BeforeClosePosition,
		BeforeModifyOrder,
		BeforeCancelOrder,
	}

	/// <summary>
	/// Sides a strategy may trade (Strategy.Direction); the value indexes the names
	/// "trade_direction0".."trade_direction3". The default (0) allows both sides.
	/// </summary>
	public enum StrategyTradeKinds
	{
		BuyOnly = 1,
		SellOnly = 2,
		NoTrading = 3,
	}

	public enum StrategyResponseType
	{
		OrderError,
	}

	/// <summary>PTLIndicator.IndType: computed per bar or on every quote.</summary>
	public enum IndicatorType
	{
		Bar,
		Stream,
	}

	/// <summary>Why a script is deinitialized (the script function UninitializeReason returns the value).</summary>
	public enum UninitializeReasonType
	{
		Default = 0,
		REASON_CHARTWINDOW_REMOVE = 1,
		ConfigurationChanged = 2,
		TimeFrameChanged = 3,
		PARAMETERS = 5,
	}

	/// <summary>The MarketInfo type codes (as PlatformExecution.MarketInfo reads them).</summary>
	public enum FieldValueTypes
	{
		VALUE_LOW = 1,
		VALUE_HIGH = 2,
		VALUE_TIME = 5,
		VALUE_BID = 9,
		VALUE_ASK = 10,
		VALUE_POINT = 11,
		VALUE_DIGITS = 12,
		VALUE_SPREAD = 13,
		VALUE_STOPLEVEL = 14,
		VALUE_LOTSIZE = 15,
		VALUE_TICKVALUE = 16,
		VALUE_TICKSIZE = 17,
		VALUE_SWAPLONG = 18,
		VALUE_SWAPSHORT = 19,
		VALUE_STARTING = 20,
		VALUE_EXPIRATION = 21,
		VALUE_TRADEALLOWED = 22,
		VALUE_MINLOT = 23,
		VALUE_LOTSTEP = 24,
		VALUE_MAXLOT = 25,
	}

	/// <summary>DynProperty type codes of a script's input and line properties.</summary>
	public enum ProfTrdPropTypes
	{
		INT = DynProperty.INTEGER,
		FLOAT = DynProperty.DOUBLE,
		CURRENCY = DynProperty.DOUBLE,
		COLOR = DynProperty.COLOR,
		STRING = DynProperty.STRING,
		BOOL = DynProperty.BOOLEAN,
		LINE = DynProperty.CSSTYLE,
		LINEWIDTH = DynProperty.LINEWIDTH,
		ENUM = DynProperty.COMBOBOX,
		/// <summary>A blank entry heading a group of properties.</summary>
		CATEGORY = DynProperty.UNKNOWN,
	}

	/// <summary>Instrument.CalculateMarginType codes (0: by margin requirements, as forex and metals use).</summary>
	public class CalculateMarginType
	{
		public const int Forex = 0;
		public const int Securities = 1;
		public const int Enterprise = 2;
		public const int Rare = 3;
		public const int Import = 5;
	}

	/// <summary>Order sides (lBuySell), the codes the order streams take.</summary>
	public class Operation
	{
		public const int OP_BUY = 10000;
		public const int OP_SELL = 10001;
	}

	/// <summary>Order types (lOrdType), the codes the order streams take.</summary>
	public class OrderType
	{
		public const int OT_LIMIT = 10030;
		public const int OT_MARKET = 10031;
		public const int OT_STOPMARKET = 10032;
		public const int OT_STOPLIMIT = 10033;
		public const int OT_TRAILSTOP = 10034;
		public const int OT_OPENFUTUREMARKET = 10038;
		public const int OT_CLOSEFUTUREMARKET = 10039;
		public const int OT_RESERVESTOPLIMIT = 10040;
		public const int OT_DISCRETIONARY = 10043;
		public const int OT_INDISCRETIONARY = 10044;
		public const int OT_TTO_LIMIT = 10050;
		public const int OT_TTO_MARKET = 10051;
		public const int OT_TTO_RESERVE = 10052;
		public const int OT_TTO_STOP = 10053;
		public const int OT_EMULATED_TRAILSTOP = 10054;
		public const int OT_EMULATED_TRAILSTOP_MARKET = 10055;
		public const int OT_OPENFUTURESLIMIT = 10056;
		public const int OT_CLOSEFUTURESLIMIT = 10057;
		public const int OT_PEGGED = 10062;
		public const int OT_TTO_VWAP = 10063;
		public const int OT_PEGGEDWITHSIZE = 10066;
		public const int OT_TTO_STOPLIMIT = 10067;
		public const int OT_OPENSTOPTRAILED = 10068;
		public const int OT_MANUAL = 10070;
		public const int OT_EMULATED_STOP_LIMIT = OT_STOPLIMIT;
		public const int OT_OPENFUTURESSTOPLIMIT = OT_STOPLIMIT;
	}

	/// <summary>Times in force (lTif), the codes the order streams take.</summary>
	public class TifType
	{
		public const int TIF_GTC = 10008;
		public const int TIF_DAY = 10011;
	}

	/// <summary>Volume types (lVolType); the streams read a missing value as 0.</summary>
	public class VolumeType
	{
		public const int VCT_BASEUNIT = 0;
	}

	/// <summary>Order capacities (lCapacity), the codes the order streams take.</summary>
	public class Capacity
	{
		public const int CT_AGENCY = 10020;
	}
}
