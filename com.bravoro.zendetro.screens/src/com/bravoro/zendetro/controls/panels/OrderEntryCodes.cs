using System;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.controls.panels
{
	/// <summary>Order types as the order entry panels name them (the lOrdType codes of Const).</summary>
	public class OrdType
	{
		public const int WTS_ODT_UNKNOWN = 0;
		public const int WTS_ODT_LIMIT = Const.VALUE_LIMIT;
		public const int WTS_ODT_MARKET = Const.VALUE_MARKET;
		public const int WTS_ODT_STOP_LIMIT_AUTO = Const.VALUE_STOP;
		public const int WTS_ODT_TTO = Const.VALUE_HIDDEN;
	}

	/// <summary>Sides (lBuySell codes).</summary>
	public enum LBuySell
	{
		WTS_BS_BUY = Const.VALUE_BUY,
		WTS_BS_SELL = Const.VALUE_SELL
	}

	/// <summary>Times in force (lTif codes).</summary>
	public enum LTif
	{
		ORDER_TIF_DAY = Const.VALUE_DAY,
		ORDER_TIF_IMMEDIATE = Const.VALUE_IOC
	}

	/// <summary>Order sides (Order.BuySell codes).</summary>
	public enum OrderSide
	{
		Buy = Const.VALUE_BUY,
		Sell = Const.VALUE_SELL,
		BUY = Buy,
		SELL = Sell
	}

	/// <summary>Filter operations of the table comparers (GARRIVIKComparer codes).</summary>
	public class FiltrationType
	{
		public const int NotEquals = global::NetTrader.controls.screen.filter.GARRIVIKComparer.NOTEQUAL;
	}

	/// <summary>Quote subscriptions: all fields of the level 1 quote.</summary>
	public class QuoteFields
	{
		public const int __ALL__ = Quote1Message.Service;
	}

	/// <summary>Quote subscriptions: best bid and ask (the level 1 quote).</summary>
	public class QuotesDisseminationType
	{
		public const int BBA = Quote1Message.Service;
	}

	/// <summary>Kinds of FX board (Const.getFXBoardType, Const.VALUE_FXBOARD_*).</summary>
	public class ifxBrdType
	{
		public const int KMC_IFX_BRD_ONE = Const.VALUE_FXBOARD_DEFAULT;
		public const int KMC_IFX_BRD_INTEGRALL = Const.VALUE_FXBOARD_INTEGRAL;
	}
}
