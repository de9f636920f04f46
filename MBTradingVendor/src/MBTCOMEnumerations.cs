/*
 * Defines the numeric codes and COM event-sink contracts this program shares with a COM component.
 * The Structs enums fix explicit values, several with bound markers (ciFirst/ciLast, the MAX
 * members, and ILG members set to -1), and some use power-of-two values as combinable flags. The
 * Interop and Connection interfaces are IDispatch sinks. The COM side calls their methods by
 * DispId and passes error codes, enum values or COM objects typed as object.
 * IManagerEvents.OnHealthUpdate takes an enumServerIndex, which ties the two parts together.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace DalriRia
{
	namespace Structs
	{
		[Guid("4A86A893-31C7-4CAC-AE46-6645615A2A76")]
		public enum enumCtrlIndex
		{
			/// <summary>
			/// Codes run without gaps from 6000 to 6012. ciFirst and ciLast repeat the first and
			/// last, so a loop from ciFirst to ciLast inclusive visits all thirteen controls.
			/// Because those values are shared, ToString on 6000 or 6012 may return either name.
			/// </summary>
			ciMiroliaWatch = 6000,
			ciMiroliaPositionsCtrl = 6001,
			ciMiroliaL2 = 6002,
			ciMiroliaSmOE = 6003,
			ciMiroliaAlertsCtrl = 6004,
			ciMiroliaOpenOrdersCtrl = 6005,
			ciMiroliaOrderBook = 6006,
			ciMiroliaOptChain = 6007,
			ciMiroliaBalances = 6008,
			ciMiroliaQQ = 6009,
			ciMiroliaBasket = 6010,
			ciMiroliaChart = 6011,
			ciMiroliaForex = 6012,
			ciFirst = 6000,
			ciLast = 6012
		}
		[Guid("21D412FD-B093-47A5-86BA-F4B600FFBCD0")]
		public enum enumFonts
		{
			/// <summary>
			/// An array sized by fontMAX (14) has indexes 0 through 13. That covers fontL2BidAsk at
			/// 0 and fontTicker through fontFXPosition, while fontILG at -1 lies outside any such
			/// index.
			/// </summary>
			fontTicker = 1,
			fontWatchlist = 2,
			fontOpenOrders = 3,
			fontOrderbook = 4,
			fontAlerts = 5,
			fontPositions = 6,
			fontOptChain = 7,
			fontBasket = 8,
			fontFXSymbol = 9,
			fontFXBidAsk = 10,
			fontFXHandle = 11,
			fontFXPips = 12,
			fontFXPosition = 13,
			fontMAX = 14,
			fontL2BidAsk = 0,
			fontILG = -1
		}
		[Guid("6F148281-9F45-4BD0-8F14-88A78C6CD10E")]
		public enum enumMarketSide
		{
			msBid = 1,
			msAsk = 2,
		}
		[Guid("D2515CFE-4210-492F-BFBE-C5BB20F65FD2")]
		public enum enumPrefsPage
		{
			/// <summary>
			/// Pages are numbered 0 through 12 without gaps, so prefsMAX of 13 equals the page
			/// count. prefsILG at -1 falls outside that range.
			/// </summary>
			prefsGeneral = 0,
			prefsL2 = 1,
			prefsOrderEntry = 2,
			prefsOpenOrders = 3,
			prefsOrderBook = 4,
			prefsPositions = 5,
			prefsWatchlist = 6,
			prefsAlerts = 7,
			prefsOptChain = 8,
			prefsHotKeys = 9,
			prefsSounds = 10,
			prefsBasket = 11,
			prefsForex = 12,
			prefsMAX = 13,
			prefsILG = -1
		}
		[Guid("59DF4C3B-7103-4346-B79F-12082B9C156C")]
		public enum enumPutCall
		{
			/// <summary>
			/// pcBoth is its own value, not a flag combination: pcCall | pcPut gives 1, which is
			/// pcPut, not 2.
			/// </summary>
			pcCall = 0,
			pcPut = 1,
			pcBoth = 2,
			// The PutCall codes of Quote1Message and Quote4Message (OPTION_CALL_VANILLA 0, OPTION_PUT_VANILLA 1).
			CALL = pcCall,
			PUT = pcPut,
		}
		[Guid("21BF9044-962A-476E-B8B1-CBE423921311")]
		public enum enumQuoteServiceFlags
		{
			/// <summary>
			/// Power-of-two values let services be combined with bitwise OR, for example
			/// qsfLevelOne | qsfTimeAndSales gives 5. Test a single one with (value &amp;
			/// qsfOptions) != 0. Without a [Flags] attribute, ToString of 5 prints "5" rather than
			/// names.
			/// </summary>
			qsfLevelOne = 1,
			qsfLevelTwo = 2,
			qsfTimeAndSales = 4,
			qsfOptions = 8,
		}
		[Guid("8F6EA0D3-79AF-4513-AA8D-98150D4EC7BD")]
		public enum enumSecurityType
		{
			/// <summary>
			/// The types are numbered 0 through 3, so stMAX of 4 is their count and stILG at -1 is
			/// outside it.
			/// </summary>
			stEquity = 0,
			stFuture = 1,
			stOption = 2,
			stForex = 3,
			stMAX = 4,
			stILG = -1
		}
		public enum enumServerIndex
		{
			/// <summary>
			/// siMAX of 3 is the count of servers 0 through 2. These are the values
			/// IManagerEvents.OnHealthUpdate receives as its index.
			/// </summary>
			siQuotes = 0,
			siPerms = 1,
			siOrders = 2,
			siMAX = 3,
			siILG = -1
		}
		[Guid("A419FD16-FA02-4AB4-9A65-B3942008880A")]
		public enum enumStopMethod
		{
			/// <summary>
			/// smMAX of 2 counts the two stop methods, and smILG at -1 lies outside them.
			/// </summary>
			smFirstTouch = 0,
			smTradeThrough = 1,
			smMAX = 2,
			smILG = -1
		}
		[Guid("12591C06-B9DB-4994-8C73-584F547F95F4")]
		public enum enumTick
		{
			tickEvenUp = 0,
			tickDown = 1,
		}
		[Guid("A419FD16-FA02-4AB4-9A65-B3942008880B")]
		public enum enumTimeZone
		{
			tzEastern = 0,
			tzLocal = 1,
		}
		[Guid("670D724F-DA8C-4366-A39B-82F662340C62")]
		public enum enumVerInfoFlags
		{
			/// <summary>
			/// These are bit flags like the quote service flags, so vifName | vifVersion gives 3.
			/// </summary>
			vifName = 1,
			vifVersion = 2,
			vifDate = 4,
			vifPath = 8,
		}
	}
	namespace Interop
	{
		#region Enumerations
		enum TickFilter
		{
			/// <summary>
			/// Members have no explicit values, so they number from 0 in declaration order (All 0
			/// up to Ask 4). Inserting or reordering a member shifts every later value.
			/// </summary>
			All,
			Trade,
			BidAsk,
			Bid,
			Ask
		}
		enum HistoryType
		{
			/// <summary>
			/// Values are implicit, from DailyBars 0 up to OptionTicks 5, so the order of
			/// declaration fixes each number.
			/// </summary>
			DailyBars,
			MinuteBars,
			Ticks,
			OptionDailyBars,
			OptionMinuteBars,
			OptionTicks
		}
		#endregion

		#region IOrderEvents
		/// <summary>
		/// With ComImport and InterfaceIsIDispatch, calls arrive through IDispatch and bind by
		/// DispId, not by declaration order. The skipped ids 7 to 9 and 15 therefore need no
		/// placeholder members. The object parameters are COM interface pointers that must be cast
		/// to a usable interface before use.
		/// </summary>
		[ComImport, Guid("08A3886E-798F-4F9D-9130-871326590FE7"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch), TypeLibType(TypeLibTypeFlags.FDispatchable)]
		interface IOrderEvents
		{
			/// <summary>
			/// OnConnect, OnClose and OnLogonSucceed carry the same DispIds 1 to 3 and the same
			/// signatures as in IConnectionEvents.
			/// </summary>
			[DispId(1), PreserveSig, MethodImpl(MethodImplOptions.InternalCall)]
			void OnConnect([In] int lErrorCode);
			[DispId(2), PreserveSig, MethodImpl(MethodImplOptions.InternalCall)]
			void OnClose([In] int lErrorCode);
			[DispId(3), PreserveSig, MethodImpl(MethodImplOptions.InternalCall)]
			void OnLogonSucceed();
			[DispId(4), PreserveSig, MethodImpl(MethodImplOptions.InternalCall)]
			void OnSubmit([In, MarshalAs(UnmanagedType.Interface)] object pOrd);
			[DispId(5), PreserveSig, MethodImpl(MethodImplOptions.InternalCall)]
			void OnAcknowledge([In, MarshalAs(UnmanagedType.Interface)] object pOrd);
			[DispId(6), PreserveSig, MethodImpl(MethodImplOptions.InternalCall)]
			void OnExecute([In, MarshalAs(UnmanagedType.Interface)] object pOrd);
			[DispId(10), PreserveSig, MethodImpl(MethodImplOptions.InternalCall)]
			void OnRemove([In, MarshalAs(UnmanagedType.Interface)] object pOrd);
			[DispId(11), PreserveSig, MethodImpl(MethodImplOptions.InternalCall)]
			void OnHistoryAdded([In, MarshalAs(UnmanagedType.Interface)] object pHist);
			[DispId(12), PreserveSig, MethodImpl(MethodImplOptions.InternalCall)]
			void OnPositionAdded([In, MarshalAs(UnmanagedType.Interface)] object pPos);
			[DispId(13), PreserveSig, MethodImpl(MethodImplOptions.InternalCall)]
			void OnPositionUpdated([In, MarshalAs(UnmanagedType.Interface)] object pPos);
			[DispId(14), PreserveSig, MethodImpl(MethodImplOptions.InternalCall)]
			void OnBalanceUpdate([In, MarshalAs(UnmanagedType.Interface)] object pAcct);
			[DispId(16), PreserveSig, MethodImpl(MethodImplOptions.InternalCall)]
			void OnDefaultAccountChanged([In, MarshalAs(UnmanagedType.Interface)] object pAcct);
			[DispId(17), PreserveSig, MethodImpl(MethodImplOptions.InternalCall)]
			void OnAccountLoading([In, MarshalAs(UnmanagedType.Interface)] object pAcct);
			[DispId(18), PreserveSig, MethodImpl(MethodImplOptions.InternalCall)]
			void OnAccountLoaded([In, MarshalAs(UnmanagedType.Interface)] object pAcct);
			[DispId(19), PreserveSig, MethodImpl(MethodImplOptions.InternalCall)]
			void OnCancelPlaced([In, MarshalAs(UnmanagedType.Interface)] object pOrd);
			[DispId(20), PreserveSig, MethodImpl(MethodImplOptions.InternalCall)]
			void OnReplacePlaced([In, MarshalAs(UnmanagedType.Interface)] object pOrd);
			[DispId(21), PreserveSig, MethodImpl(MethodImplOptions.InternalCall)]
			void OnReplaceRejected([In, MarshalAs(UnmanagedType.Interface)] object pOrd);
			[DispId(22), PreserveSig, MethodImpl(MethodImplOptions.InternalCall)]
			void OnCancelRejected([In, MarshalAs(UnmanagedType.Interface)] object pOrd);
		}
		#endregion

		#region IManagerEvents
		[ComImport, Guid("C1BFDB98-EF46-4AEE-BB35-C36DEC8E6886"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch), TypeLibType(TypeLibTypeFlags.FDispatchable)]
		interface IManagerEvents
		{
			/// <summary>
			/// index is one of siQuotes, siPerms or siOrders, and state reports that server's
			/// connection state.
			/// </summary>
			[DispId(1), PreserveSig, MethodImpl(MethodImplOptions.InternalCall)]
			void OnHealthUpdate([In] DalriRia.Structs.enumServerIndex index, DalriRia.Structs.enumConnectionState state);
			[DispId(2), PreserveSig, MethodImpl(MethodImplOptions.InternalCall)]
			void OnAlertAdded([In, MarshalAs(UnmanagedType.Interface)] object pAlert);
			[DispId(3), PreserveSig, MethodImpl(MethodImplOptions.InternalCall)]
			void OnHotKeysModified();
			[DispId(4), PreserveSig, MethodImpl(MethodImplOptions.InternalCall)]
			void OnAlertsRefresh();
			[DispId(5), PreserveSig, MethodImpl(MethodImplOptions.InternalCall)]
			void OnCriticalShutdown();
		}
		#endregion
	}
	namespace Periods
	{
		enum BarPeriod
		{
			/// <summary>
			/// Day is the only positive value; Week, Month and Year take -1 to -3, so the sign
			/// alone separates Day from the others.
			/// </summary>
			Day = 1,
			Week = -1,
			Month = -2,
			Year = -3
		}
	}
	namespace Connection
	{
		#region IConnectionEvents
		/// <summary>
		/// This sink declares only DispIds 1 to 3, so it receives just the connect, close and logon
		/// callbacks.
		/// </summary>
		[ComImport, Guid("C13BD25A-B87F-4EFF-924C-F7109261A394"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch), TypeLibType(TypeLibTypeFlags.FDispatchable)]
		interface IConnectionEvents
		{
			[DispId(1), PreserveSig, MethodImpl(MethodImplOptions.InternalCall)]
			void OnConnect([In] int lErrorCode);
			[DispId(2), PreserveSig, MethodImpl(MethodImplOptions.InternalCall)]
			void OnClose([In] int lErrorCode);
			[DispId(3), PreserveSig, MethodImpl(MethodImplOptions.InternalCall)]
			void OnLogonSucceed();
		}
		#endregion
	}
}
