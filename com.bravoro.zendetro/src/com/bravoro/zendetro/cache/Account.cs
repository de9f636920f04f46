/*
 * Caches one trading account. The account is filled from an AccountStatusMessage and read through
 * its own properties or through three explicit broker interfaces. FillAccount is the single path
 * that copies a message in: it builds a new owning User, copies the common fields, copies each
 * broker block whose interface the message implements, and finally raises Update. Derived values
 * are recomputed on every read from the stored fields and from the DataCache held by the base
 * class. These include the account number, the rule-filtered account string, the cross factor and
 * the withdrawable amounts. Update handlers are called from some property setters and from
 * FillAccount, on the caller's thread.
 */
using System;
using System.Collections;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.cache
{
	/// <summary>
	/// Cached state of one trading account. It keeps the common fields from an account status
	/// message plus the extra fields of each broker interface it implements, so the same object can
	/// be read as an IMBTAccount, IIBAccount or IAMTRDAccount. Only the fields of the interfaces
	/// the last message implemented are refreshed; the others keep their earlier values.
	/// </summary>
	public class Account : DataCacheBusinessObject, IMBTAccount, IIBAccount, IAMTRDAccount
	{
		/// <summary>
		/// FillAccount sets this to a new User that lists this account, and the User property can
		/// assign it from outside. It is null until one of those two happens.
		/// </summary>
		private User user;
		/// <summary>
		/// Assigning a User here only stores the reference. It does not add this account to that
		/// user's Accounts list, which only FillAccount does.
		/// </summary>
		public User User
		{
			get{ return user; }
			set{ user = value; }
		}
		
		// parameters copied from AccountStatusMessage
		private float currencyMinChange = 0.01f;
		/// <summary>
		/// Read by WithdrawForAccount and AvaliablePlusWithdraw. It is changed through BlockedSum,
		/// whose setter notifies subscribers.
		/// </summary>
		private float blockedSum = 0;
		/// <summary>
		/// Empty by default, which makes getCrossPrice return 1 before it looks at the cross type
		/// or the cache.
		/// </summary>
		private string crossSymbol = "";
		private float balance = 0;
		private float profit = 0;
		private float minMargin = 0;
		private float currMargin = 0;
		private float marginAvailable = 0;
		private float withdrawalAvailable = 0;
		private float stopOut = 0;
		private float stopTrade = 0;
		private float marginWarning = 0;
		private int commisionId = 0;
		private int openPosNumber = 0;
		private float openOrdAmount = 0;
		private float openPosAmount = 0;
		private float openPosExposition = 0;
		private int openOrdNumber = 0;
		/// <summary>
		/// Defaults to 1 so that an account never filled from a message has a neutral leverage.
		/// </summary>
		private float leverage = 1;
		/// <summary>
		/// Paired with currencyMinChange: the default of 2 matches the default tick of 0.01. The
		/// CurrencyMinChange setter is the only code that changes it, and both format methods use
		/// it as the digit count.
		/// </summary>
		private int decimalPlaces = 2;

		private float oldProfitValue = 0;
		/// <summary>
		/// Backing delegate for the custom Update event. It is null while nobody is subscribed, and
		/// OnUpdate checks for that before invoking it.
		/// </summary>
		private EventHandler updateHandler;
		/// <summary>
		/// It selects how getCrossPrice turns the cross symbol's bid into a factor: 1 uses the bid,
		/// 3 uses its inverse, and any other value gives 1.
		/// </summary>
		private byte crossType = 0;						// кросскурс
		/// <summary>
		/// A stored 0 here and in the next two fields means unset. The level getters below turn it
		/// into 100 on the first read.
		/// </summary>
		private int tradingLevel = 0;
		private int warningLevel = 0;
		private int marginLevel = 0;

		/// <summary>
		/// Copied from the message's BstrAccount on every fill. Both IMBTAccount.Account and
		/// IAMTRDAccount.AccountID return it, and nothing here derives it from fullAccString.
		/// </summary>
		private string bstrAccount;
		/// <summary>
		/// Kept as the raw account string. FullAccString and AcctNumber derive from it, and both
		/// call LastIndexOf on it, so it must not be null when they are read.
		/// </summary>
		private string fullAccString = "";
		/// <summary>
		/// Protected, so derived classes can read the customer string directly. It is exposed
		/// publicly through Customer.
		/// </summary>
		protected string FBstrCustomer;
		/// <summary>
		/// A public field, not a property. FillAccount stores a snapshot of AcctNumber here, so it
		/// follows fullAccString only at fill time, and any caller can overwrite it in between.
		/// </summary>
		public string AccountNumber;
		/// <summary>
		/// Empty means the account has no currency of its own. The BaseCurrency getter then falls
		/// back to the cache's currency.
		/// </summary>
		private string baseCurrency = "";
		/// <summary>
		/// This field and branch, acctType, cancelsToday, credit, the equity, excess and permission
		/// fields, routingID, semiDelimited, sharesToday and tradesToday are written only by the
		/// IMBTAccount block of FillAccount.
		/// </summary>
		private string bank = "";
		private string branch = "";

		/// <summary>
		/// Stays GARRIVIK unless a fill message implements one of the broker interfaces.
		/// </summary>
		private AccountSource accountSource = AccountSource.GARRIVIK;
		/// <summary>
		/// An int from IMBTAccount. It is separate from the string accountType field, which the
		/// IIBAccount block fills.
		/// </summary>
		private int acctType = 0;
		private string semiDelimited = "";
		private int cancelsToday = 0;

		private double credit = 0.0;
		private double currentEquity = 0.0;
		private double currentExcess = 0.0;
		private double dailyRealizedPL = 0.0;
		private double mmrMultiplier = 0.0;
		private double mmrUsed = 0.0;

		private double morningCash = 0.0;
		private double morningEquity = 0.0;
		private double morningExcess = 0.0;
		private double overnightExcess = 0.0;
		private bool permedForCADEquities = false;
		private bool permedForEquities = false;
		private bool permedForForex = false;
		private bool permedForFutures = false;
		private bool permedForOptions = false;
		/// <summary>
		/// Has no initializer, unlike most string fields here that start empty, so it stays null
		/// until an IMBTAccount fill sets it.
		/// </summary>
		private string routingID;

		private int sharesToday = 0;
		private int tradesToday = 0;
		/// <summary>
		/// From here through accountReady, the fields are written only by the IIBAccount block of
		/// FillAccount. The exception is cashBalance, which the IAMTRDAccount block also writes.
		/// </summary>
		private double equityWithLoanValueC = 0.0;
		private double regTMarginS = 0.0;
		private double futureOptionValue = 0.0;
		private double futuresPNL = 0.0;
		private double fullInitMarginReqC = 0.0;
		private double availableFundsC = 0.0;

		private double billableC = 0.0;
		private double fullMaintMarginReqC = 0.0;
		private double fullExcessLiquidityS = 0.0;
		private double regTEquity = 0.0;
		private double accruedCash = 0.0;
		private double smaS = 0.0;
		private double exchangeRate = 0.0;
		private int dayTradesRemaining = 0;
		private double netLiquidation = 0.0;

		private double fullExcessLiquidityC = 0.0;
		private int dayTradesRemainingT3 = 0;
		private double excessLiquidity = 0.0;
		private double stockMarketValue = 0.0;
		private int cushion = 0;
		private double netLiquidationC = 0.0;

		private double lookAheadExcessLiquidityS = 0.0;
		private double fullInitMarginReq = 0.0;
		private double fullExcessLiquidity = 0.0;
		private double regTEquityS = 0.0;
		private double fullInitMarginReqS = 0.0;
		private double sma = 0.0;
		private double accruedDividend = 0.0;
		private double lookAheadInitMarginReq = 0.0;
		private double totalCashValue = 0.0;
		private double fullMaintMarginReq = 0.0;
		private double grossPositionValueS = 0.0;
		private double netLiquidationByCurrency = 0.0;
		private double initMarginReq = 0.0;
		private string accountCode = "";
		private double fullAvailableFunds = 0.0;
		private double billableS = 0.0;
		private string accountType = "";
		private double grossPositionValue = 0.0;
		private double lookAheadAvailableFundsS = 0.0;
		private double unalteredInitMarginReq = 0.0;
		private double maintMarginReq = 0.0;
		private double lookAheadAvailableFundsC = 0.0;
		private double lookAheadInitMarginReqS = 0.0;
		private double fullMaintMarginReqS = 0.0;
		private double totalCashValueS = 0.0;
		private double availableFunds = 0.0;
		private bool whatIfPMEnabled = false;
		private double cashBalance = 0.0;
		private double lookAheadExcessLiquidityC = 0.0;
		private double unrealizedPnL = 0.0;
		private double lookAheadMaintMarginReqC = 0.0;
		private double excessLiquidityS = 0.0;
		/// <summary>
		/// Separate from baseCurrency. BaseCurrency and the two format methods never read this
		/// field; only IIBAccount.Currency returns it.
		/// </summary>
		private string currency = "";
		private double realizedPnL = 0.0;
		private double regTMargin = 0.0;
		private double maintMarginReqC = 0.0;
		private int lookAheadNextChange = 0;
		private double totalCashBalance = 0.0;

		private double accruedDividendS = 0.0;
		private double buyingPower = 0.0;
		private double fullAvailableFundsS = 0.0;
		private double totalCashValueC = 0.0;
		private double accruedCashC = 0.0;
		private double accruedDividendC = 0.0;
		private double unalteredMaintMarginReq = 0.0;
		private double equityWithLoanValue = 0.0;
		private bool pnl = false;
		private int dayTradesRemainingT4 = 0;
		private double accruedCashS = 0.0;
		private double lookAheadExcessLiquidity = 0.0;

		private double availableFundsS = 0.0;
		private double initMarginReqS = 0.0;
		private double lookAheadAvailableFunds = 0.0;
		private double optionMarketValue = 0.0;
		private double initMarginReqC = 0.0;
		private double lookAheadMaintMarginReq = 0.0;
		private double maintMarginReqS = 0.0;
		private double excessLiquidityC = 0.0;
		private double equityWithLoanValueS = 0.0;
		private int dayTradesRemainingT1 = 0;
		private int dayTradesRemainingT2 = 0;
		/// <summary>
		/// A double taken only from IIBAccount.LeverageS. The float leverage field above is filled
		/// from the message's common Leverage value instead.
		/// </summary>
		private double leverageS = 0.0;
		private double fullAvailableFundsC = 0.0;

		private double lookAheadInitMarginReqC = 0.0;
		private double billable = 0.0;
		private double lookAheadMaintMarginReqS = 0.0;
		private double netLiquidationS = 0.0;
		private bool accountReady = false;
		/// <summary>
		/// From here through timeout, the fields are written only by the IAMTRDAccount block of
		/// FillAccount.
		/// </summary>
		private double accountValue = 0.0;
		private double accountValueChange = 0.0;
		private double availableFundsForTrading = 0.0;
		private double bondValue = 0.0;
		private double bondValueChange = 0.0;
		private double cashBalanceChange = 0.0;
		private double cashDebitCallValue = 0.0;
		private double cashDebitCallValueChange = 0.0;
		private double cashForWithdrawal = 0.0;
		private bool closingTransactionsOnly = false;
		private double dayEquityCallValue = 0.0;
		private bool dayTrader = false;
		private double dayTradingBuyingPower = 0.0;
		private double dayTradingCallValue = 0.0;
		private double dayTradingCallValueChange = 0.0;
		private double equityPercentage = 0.0;
		private double equityPercentageChange = 0.0;
		private bool inCall = false;
		private bool inPotentialCall = false;
		private double longMarginableValue = 0.0;
		private double longMarginableValueChange = 0.0;
		private double longOptionValue = 0.0;
		private double longOptionValueChange = 0.0;
		private double longStockValue = 0.0;
		private double longStockValueChange = 0.0;
		private double maintenanceCallValue = 0.0;
		private double maintenanceCallValueChange = 0.0;
		private double maintenanceRequirement = 0.0;
		private double maintenanceRequirementChange = 0.0;
		private double marginBalance = 0.0;
		private double marginBalanceChange = 0.0;
		private double marginEquity = 0.0;
		private double marginEquityChange = 0.0;
		private double moneyMarketBalance = 0.0;
		private double moneyMarketBalanceChange = 0.0;
		private double mutualFundValue = 0.0;
		private double mutualFundValueChange = 0.0;
		private double nonMarginableFunds = 0.0;
		private double optionBuyingPower = 0.0;
		private double pendingDeposits = 0.0;
		private double pendingDepositsChange = 0.0;
		private double regulationTCallValue = 0.0;
		private double regulationTCallValueChange = 0.0;
		/// <summary>
		/// Has no initializer, so it is null until an IAMTRDAccount fill. optTradingAuth and
		/// professional below behave the same way.
		/// </summary>
		private string reserved;
		private int roundTrips = 0;
		private double shortBalance = 0.0;
		private double shortBalanceChange = 0.0;
		private double shortMarginableValue = 0.0;
		private double shortMarginableValueChange = 0.0;
		private double shortOptionValue = 0.0;
		private double shortOptionValueChange = 0.0;
		private double shortStockValue = 0.0;
		private double shortStockValueChange = 0.0;
		private double stockBuyingPower = 0.0;
		private double unsettledCash = 0.0;
		private bool amexDelayed = false;
		private bool apex = false;
		private bool associated = false;
		private bool express = false;
		private bool level1 = false;
		private bool level2 = false;
		private bool marginTrading = false;
		private bool nasdaqDelayed = false;
		private bool nyseDelayed = false;
		private bool opraDelayed = false;
		private bool optDirect = false;
		private bool optionTrading = false;
		private bool stkDirect = false;
		private bool stockTrading = false;
		private bool streamingNews = false;
		private bool unified = false;

		private string optTradingAuth;
		private string professional;
		private int timeout = 0;

		/// <summary>
		/// All values start at their field defaults until FillAccount is called.
		/// </summary>
		public Account(BaseDataCache dataCache) : base(dataCache)
		{

		}

		public float CurrencyMinChange
		{
			get{ return currencyMinChange; }
			// The setter only accepts positive tick sizes. For zero or negative input it keeps the
			// old tick but resets the decimal places to 2, so the two can then disagree. For a
			// positive tick the decimal count is derived from the value with an upper bound
			// argument of 6.
			set
			{
				// FillAccount already skips a message value of exactly 0. Within a fill, this else
				// branch is therefore reached only for a negative tick.
				if (value > 0)
				{
					currencyMinChange = value;
					// The float is converted to decimal before the digits are counted. The result
					// is stored beside the tick, so formatPrice and formatPrice1 always read the
					// pair set by the last positive assignment.
					decimalPlaces = Utils.GetDecimalPlaces((decimal)value, 6);
				}
				else
					decimalPlaces = 2;
			}
		}
		/// <summary>
		/// Every assignment raises Update, even when the value is unchanged.
		/// </summary>
		public float BlockedSum
		{
			get{ return blockedSum; }
			set
			{
				blockedSum = value;
				// Handlers refreshing WithdrawForAccount or AvaliablePlusWithdraw see the new sum
				// here, because both read BlockedSum on demand.
				OnUpdate();
			}
		}
		/// <summary>
		/// Setting the symbol raises no event. getCrossPrice reads it on every call, so the next
		/// call uses the new symbol.
		/// </summary>
		public string CrossSymbol
		{
			get{ return crossSymbol; }
			set{ crossSymbol = value; }
		}
		/// <summary>
		/// Setting Balance through the property raises Update. FillAccount writes the field
		/// directly instead.
		/// </summary>
		public float Balance
		{
			get{ return balance; }
			set
			{
				balance = value;
				OnUpdate();
			}
		}
		/// <summary>
		/// Unlike Balance, setting Profit raises no event, so callers must raise OnUpdate
		/// themselves if views need refreshing.
		/// </summary>
		public float Profit
		{
			get{ return profit; }
			set{ profit = value; }
		}
		/// <summary>
		/// FillAccount copies none of MinMargin, CurrMargin, MarginAvailable, WithdrawalAvailable,
		/// StopOut, StopTrade, MarginWarning, Profit or the open-order and open-position figures.
		/// These keep their zero defaults until a caller assigns them through these properties.
		/// </summary>
		public float MinMargin
		{
			get{ return minMargin; }
			set{ minMargin = value; }
		}
		public float CurrMargin
		{
			get{ return currMargin; }
			set{ currMargin = value; }
		}
		public float MarginAvailable
		{
			get{ return marginAvailable; }
			set{ marginAvailable = value; }
		}
		/// <summary>
		/// Caps AvaliableWithdraw. While it holds its default of 0, that property returns zero
		/// whatever the balance and profit are, because the minimum can then never exceed 0.
		/// </summary>
		public float WithdrawalAvailable
		{
			get{ return withdrawalAvailable; }
			set{ withdrawalAvailable = value; }
		}
		public float StopOut
		{
			get{ return stopOut; }
			set{ stopOut = value; }
		}
		public float StopTrade
		{
			get{ return stopTrade; }
			set{ stopTrade = value; }
		}
		public float MarginWarning
		{
			get{ return marginWarning; }
			set{ marginWarning = value; }
		}
		public int CommisionId
		{
			get{ return commisionId; }
			set{ commisionId = value; }
		}
		public int OpenPosNumber
		{
			get{ return openPosNumber; }
			set{ openPosNumber = value; }
		}
		public float OpenOrdAmount
		{
			get{ return openOrdAmount; }
			set{ openOrdAmount = value; }
		}
		public float OpenPosAmount
		{
			get{ return openPosAmount; }
			set{ openPosAmount = value; }
		}
		public float OpenPosExposition
		{
			get{ return openPosExposition; }
			set{ openPosExposition = value; }
		}
		public int OpenOrdNumber
		{
			get{ return openOrdNumber; }
			set{ openOrdNumber = value; }
		}
		/// <summary>
		/// FillAccount writes the message's value here through this plain setter, so no event is
		/// raised. A message value of 0 replaces the default of 1.
		/// </summary>
		public float Leverage
		{
			get{ return leverage; }
			set{ leverage = value; }
		}

		/// <summary>
		/// Holds a previous profit value for callers. Nothing in this class reads or updates it.
		/// </summary>
		public float oldProfit
		{
			get{ return oldProfitValue; }
			set{ oldProfitValue = value; }
		}

		/// <summary>
		/// Add and remove are synchronized on the instance so that subscriptions from several
		/// threads do not lose handlers.
		/// </summary>
		public event EventHandler Update
		{
			// The Synchronized option makes the accessor lock on this Account instance itself.
			// Other code that locks the same account object therefore contends with subscription
			// changes.
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add{ updateHandler += value; }

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove{ updateHandler -= value; }
		}

		/// <summary>
		/// Handlers run synchronously on the thread that changed the value or filled the account.
		/// </summary>
		public void OnUpdate()
		{
			// With no subscribers the call does nothing. Otherwise every handler receives this
			// account as the sender and EventArgs.Empty, in subscription order, before OnUpdate
			// returns.
			if (updateHandler != null)
				updateHandler(this, EventArgs.Empty);
		}

		/// <summary>
		/// The value is narrowed to float before it is rounded to the account tick, so large or
		/// very precise doubles lose digits. The result is printed with the tick's decimal places,
		/// followed by a space and the currency code.
		/// </summary>
		public string formatPrice(double value)
		{
			// With the default tick of 0.01, the value is passed to RoundToStep with step 0.01 and
			// then printed with 2 decimals. The third argument is true in both format methods, so
			// they round the same way.
			float num = Utils.RoundToStep((float)value, currencyMinChange, true);

			// BaseCurrency substitutes the cache's currency when the account's own currency is
			// null or empty, so that fallback appears in the suffix.
			return Instrument.formatDouble(num, decimalPlaces) + " " + BaseCurrency;
		}

		/// <summary>
		/// The same rounding and decimals as formatPrice, but without the currency suffix.
		/// </summary>
		public string formatPrice1(double value)
		{
			// Uses the same float narrowing and tick as formatPrice, so the two methods differ
			// only by the appended currency.
			float num = Utils.RoundToStep((float)value, currencyMinChange, true);

			return Instrument.formatDouble(num, decimalPlaces);
		}

		/// <summary>
		/// Copies one AccountStatusMessage into this account. The common block runs for every
		/// message. Each broker block runs only if the message object implements that interface,
		/// tested with an as-cast, so a plain message leaves every broker field and accountSource
		/// as they were.
		/// </summary>
		public void FillAccount(AccountStatusMessage mess)
		{
			// Each fill builds a fresh User from the message and registers this account in it.
			// Refilling the same account therefore replaces the user rather than updating it.
			user = new User(mess.Pin, mess.Role, mess.Status, mess.Login, mess.ClientType, mess.GroupName, mess.GroupId, DataCache);
			// This account is added to the new user's Accounts on every fill. Nothing here removes
			// it from a User built by an earlier fill, so that earlier user still lists it.
			user.Accounts.Add(this);

			// Stored exactly as given. AccountId returns this raw value, while FullAccString and
			// AcctNumber split it at its last colon.
			fullAccString = mess.FullAccString;

			// This must stay after fullAccString is assigned, because AcctNumber is derived from
			// that field. Moved earlier, it would return the previous account string. For
			// "A:B:123" the result is "123".
			AccountNumber = AcctNumber;

			// The balance is written to the field so that it raises no event here. BlockedSum
			// below goes through its property, which does raise OnUpdate, so subscribers are
			// notified once during the fill with only part of the state copied, and again at the
			// end.
			balance = mess.Balance;
			// Goes through the plain Leverage setter, so this copy raises no event.
			Leverage = mess.Leverage;
			BlockedSum = mess.BlockedSum;
			// The symbol and the type are copied together because getCrossPrice needs both: the
			// type decides whether the symbol's bid is used, and how.
			CrossSymbol = mess.CrossSymbol;
			crossType = mess.CrossType;

			CommisionId = mess.CommisionId;

			// A zero value is skipped so that an earlier tick size and its decimal places survive
			// a message that leaves the field empty.
			if (mess.CurrencyMinChange != 0)
				CurrencyMinChange = mess.CurrencyMinChange;
	
			// These three go through the setters, so a message value of 0 is stored as 0. The
			// getters later read it back as 100.
			MarginLevel = mess.MarginLevel;
			WarningLevel = mess.WarningLevel;
			TradingLevel = mess.TradingLevel;

			// Copied independently of fullAccString; neither of the two is derived from the other
			// here.
			bstrAccount = mess.BstrAccount;
			FBstrCustomer = mess.BstrCustomer;
			// Stored raw and possibly empty. The BaseCurrency getter applies the cache fallback on
			// each read, not here.
			baseCurrency = mess.BaseCurrency;

			// The message may implement more than one broker interface. Each matching block
			// overwrites accountSource, so the last matching block decides the reported source.
			IMBTAccount miroliaAccount = mess as IMBTAccount;
			if (miroliaAccount != null)
			{
				accountSource = AccountSource.MIROLIA;
				// The values copied in this block are read only by the explicit IMBTAccount
				// getters further down. No other member of this class uses them.
				acctType = miroliaAccount.AcctType;
				bank = miroliaAccount.Bank;
				branch = miroliaAccount.Branch;
				cancelsToday = miroliaAccount.CancelsToday;
				credit = miroliaAccount.Credit;
				currentEquity = miroliaAccount.CurrentEquity;
				currentExcess = miroliaAccount.CurrentExcess;
				dailyRealizedPL = miroliaAccount.DailyRealizedPL;
				mmrMultiplier = miroliaAccount.MMRMultiplier;
				mmrUsed = miroliaAccount.MMRUsed;
				morningCash = miroliaAccount.MorningCash;
				morningEquity = miroliaAccount.MorningEquity;
				morningExcess = miroliaAccount.MorningExcess;
				overnightExcess = miroliaAccount.OvernightExcess;
				permedForCADEquities = miroliaAccount.PermedForCADEquities;
				permedForEquities = miroliaAccount.PermedForEquities;
				permedForForex = miroliaAccount.PermedForForex;
				permedForFutures = miroliaAccount.PermedForFutures;
				permedForOptions = miroliaAccount.PermedForOptions;
				routingID = miroliaAccount.RoutingID;
				semiDelimited = miroliaAccount.SemiDelimited;
				sharesToday = miroliaAccount.SharesToday;
				tradesToday = miroliaAccount.TradesToday;
			}

			IIBAccount ibAccount = mess as IIBAccount;
			if (ibAccount != null)
			{
				// Each IIBAccount value is copied into the field of the same name. Those fields
				// are read back only through the explicit IIBAccount getters, and none of them
				// feeds Balance, Leverage or the withdrawal properties.
				accountSource = AccountSource.IB;
				equityWithLoanValueC = ibAccount.EquityWithLoanValueC;
				equityWithLoanValue = ibAccount.EquityWithLoanValue;
				regTMarginS = ibAccount.RegTMarginS;
				futureOptionValue = ibAccount.FutureOptionValue;
				futuresPNL = ibAccount.FuturesPNL;
				fullInitMarginReqC = ibAccount.FullInitMarginReqC;
				availableFundsC = ibAccount.AvailableFundsC;
				billableC = ibAccount.BillableC;
				fullMaintMarginReqC = ibAccount.FullMaintMarginReqC;
				fullExcessLiquidityS = ibAccount.FullExcessLiquidityS;
				regTEquity = ibAccount.RegTEquity;
				accruedCash = ibAccount.AccruedCash;
				smaS = ibAccount.SMAS;
				exchangeRate = ibAccount.ExchangeRate;
				dayTradesRemaining = ibAccount.DayTradesRemaining;
				netLiquidation = ibAccount.NetLiquidation;
				fullExcessLiquidityC = ibAccount.FullExcessLiquidityC;
				dayTradesRemainingT3 = ibAccount.DayTradesRemainingT3;
				excessLiquidity = ibAccount.ExcessLiquidity;
				stockMarketValue = ibAccount.StockMarketValue;
				cushion = ibAccount.Cushion;
				netLiquidationC = ibAccount.NetLiquidationC;
				lookAheadExcessLiquidityS = ibAccount.LookAheadExcessLiquidityS;
				fullInitMarginReq = ibAccount.FullInitMarginReq;
				fullExcessLiquidity = ibAccount.FullExcessLiquidity;
				regTEquityS = ibAccount.RegTEquityS;
				fullInitMarginReqS = ibAccount.FullInitMarginReqS;
				sma = ibAccount.SMA;
				accruedDividend = ibAccount.AccruedDividend;
				lookAheadInitMarginReq = ibAccount.LookAheadInitMarginReq;
				totalCashValue = ibAccount.TotalCashValue;
				fullMaintMarginReq = ibAccount.FullMaintMarginReq;
				grossPositionValueS = ibAccount.GrossPositionValueS;
				netLiquidationByCurrency = ibAccount.NetLiquidationByCurrency;
				initMarginReq = ibAccount.InitMarginReq;
				accountCode = ibAccount.AccountCode;
				fullAvailableFunds = ibAccount.FullAvailableFunds;
				billableS = ibAccount.BillableS;
				accountType = ibAccount.AccountType;
				grossPositionValue = ibAccount.GrossPositionValue;
				lookAheadAvailableFundsS = ibAccount.LookAheadAvailableFundsS;
				unalteredInitMarginReq = ibAccount.UnalteredInitMarginReq;
				maintMarginReq = ibAccount.MaintMarginReq;
				lookAheadAvailableFundsC = ibAccount.LookAheadAvailableFundsC;
				lookAheadInitMarginReqS = ibAccount.LookAheadInitMarginReqS;
				fullMaintMarginReqS = ibAccount.FullMaintMarginReqS;
				totalCashValueS = ibAccount.TotalCashValueS;
				availableFunds = ibAccount.AvailableFunds;
				whatIfPMEnabled = ibAccount.WhatIfPMEnabled;
				cashBalance = ibAccount.CashBalance;
				lookAheadExcessLiquidityC = ibAccount.LookAheadExcessLiquidityC;
				unrealizedPnL = ibAccount.UnrealizedPnL;
				lookAheadMaintMarginReqC = ibAccount.LookAheadMaintMarginReqC;
				excessLiquidityS = ibAccount.ExcessLiquidityS;
				currency = ibAccount.Currency;
				realizedPnL = ibAccount.RealizedPnL;
				regTMargin = ibAccount.RegTMargin;
				maintMarginReqC = ibAccount.MaintMarginReqC;
				lookAheadNextChange = ibAccount.LookAheadNextChange;
				totalCashBalance = ibAccount.TotalCashBalance;
				accruedDividendS = ibAccount.AccruedDividendS;
				buyingPower = ibAccount.BuyingPower;
				fullAvailableFundsS = ibAccount.FullAvailableFundsS;
				totalCashValueC = ibAccount.TotalCashValueC;
				accruedCashC = ibAccount.AccruedCashC;
				accruedDividendC = ibAccount.AccruedDividendC;
				unalteredMaintMarginReq = ibAccount.UnalteredMaintMarginReq;
				pnl = ibAccount.PNL;
				dayTradesRemainingT4 = ibAccount.DayTradesRemainingT4;
				accruedCashS = ibAccount.AccruedCashS;
				lookAheadExcessLiquidity = ibAccount.LookAheadExcessLiquidity;
				availableFundsS = ibAccount.AvailableFundsS;
				initMarginReqS = ibAccount.InitMarginReqS;
				lookAheadAvailableFunds = ibAccount.LookAheadAvailableFunds;
				optionMarketValue = ibAccount.OptionMarketValue;
				initMarginReqC = ibAccount.InitMarginReqC;
				lookAheadMaintMarginReq = ibAccount.LookAheadMaintMarginReq;
				maintMarginReqS = ibAccount.MaintMarginReqS;
				excessLiquidityC = ibAccount.ExcessLiquidityC;
				equityWithLoanValueS = ibAccount.EquityWithLoanValueS;
				dayTradesRemainingT1 = ibAccount.DayTradesRemainingT1;
				dayTradesRemainingT2 = ibAccount.DayTradesRemainingT2;
				leverageS = ibAccount.LeverageS;
				fullAvailableFundsC = ibAccount.FullAvailableFundsC;
				lookAheadInitMarginReqC = ibAccount.LookAheadInitMarginReqC;
				billable = ibAccount.Billable;
				lookAheadMaintMarginReqS = ibAccount.LookAheadMaintMarginReqS;
				netLiquidationS = ibAccount.NetLiquidationS;
				// The last IB value copied. Nothing in this class consults it before the other IB
				// fields are read, so they are stored whether it is true or false.
				accountReady = ibAccount.AccountReady;
			}

			IAMTRDAccount lordatecAccount = mess as IAMTRDAccount;
			if (lordatecAccount != null)
			{
				accountSource = AccountSource.LORDATEC;
				// Each value and its Change partner are copied as separate numbers. No difference
				// between them is computed or checked here.
				accountValue = lordatecAccount.AccountValue;
				accountValueChange = lordatecAccount.AccountValueChange;
				availableFundsForTrading = lordatecAccount.AvailableFundsForTrading;
				bondValue = lordatecAccount.BondValue;
				bondValueChange = lordatecAccount.BondValueChange;
				// cashBalance is shared with the IB block above. When a message implements both
				// interfaces, this value wins.
				cashBalance = lordatecAccount.CashBalance;
				cashBalanceChange = lordatecAccount.CashBalanceChange;
				cashDebitCallValue = lordatecAccount.CashDebitCallValue;
				cashDebitCallValueChange = lordatecAccount.CashDebitCallValueChange;
				cashForWithdrawal = lordatecAccount.CashForWithdrawal;
				closingTransactionsOnly = lordatecAccount.ClosingTransactionsOnly;
				dayEquityCallValue = lordatecAccount.DayEquityCallValue;
				dayTrader = lordatecAccount.DayTrader;
				dayTradingBuyingPower = lordatecAccount.DayTradingBuyingPower;
				dayTradingCallValue = lordatecAccount.DayTradingCallValue;
				dayTradingCallValueChange = lordatecAccount.DayTradingCallValueChange;
				equityPercentage = lordatecAccount.EquityPercentage;
				equityPercentageChange = lordatecAccount.EquityPercentageChange;
				inCall = lordatecAccount.InCall;
				inPotentialCall = lordatecAccount.InPotentialCall;
				longMarginableValue = lordatecAccount.LongMarginableValue;
				longMarginableValueChange = lordatecAccount.LongMarginableValueChange;
				longOptionValue = lordatecAccount.LongOptionValue;
				longOptionValueChange = lordatecAccount.LongOptionValueChange;
				longStockValue = lordatecAccount.LongStockValue;
				longStockValueChange = lordatecAccount.LongStockValueChange;
				maintenanceCallValue = lordatecAccount.MaintenanceCallValue;
				maintenanceCallValueChange = lordatecAccount.MaintenanceCallValueChange;
				maintenanceRequirement = lordatecAccount.MaintenanceRequirement;
				maintenanceRequirementChange = lordatecAccount.MaintenanceRequirementChange;
				marginBalance = lordatecAccount.MarginBalance;
				marginBalanceChange = lordatecAccount.MarginBalanceChange;
				marginEquity = lordatecAccount.MarginEquity;
				marginEquityChange = lordatecAccount.MarginEquityChange;
				moneyMarketBalance = lordatecAccount.MoneyMarketBalance;
				moneyMarketBalanceChange = lordatecAccount.MoneyMarketBalanceChange;
				mutualFundValue = lordatecAccount.MutualFundValue;
				mutualFundValueChange = lordatecAccount.MutualFundValueChange;
				nonMarginableFunds = lordatecAccount.NonMarginableFunds;
				optionBuyingPower = lordatecAccount.OptionBuyingPower;
				pendingDeposits = lordatecAccount.PendingDeposits;
				pendingDepositsChange = lordatecAccount.PendingDepositsChange;
				regulationTCallValue = lordatecAccount.RegulationTCallValue;
				regulationTCallValueChange = lordatecAccount.RegulationTCallValueChange;
				reserved = lordatecAccount.Reserved;
				roundTrips = lordatecAccount.RoundTrips;
				shortBalance = lordatecAccount.ShortBalance;
				shortBalanceChange = lordatecAccount.ShortBalanceChange;
				shortMarginableValue = lordatecAccount.ShortMarginableValue;
				shortMarginableValueChange = lordatecAccount.ShortMarginableValueChange;
				shortOptionValue = lordatecAccount.ShortOptionValue;
				shortOptionValueChange = lordatecAccount.ShortOptionValueChange;
				shortStockValue = lordatecAccount.ShortStockValue;
				shortStockValueChange = lordatecAccount.ShortStockValueChange;
				stockBuyingPower = lordatecAccount.StockBuyingPower;
				unsettledCash = lordatecAccount.UnsettledCash;
				amexDelayed = lordatecAccount.AMEXDelayed;
				apex = lordatecAccount.APEX;
				associated = lordatecAccount.Associated;
				express = lordatecAccount.Express;
				level1 = lordatecAccount.Level1;
				level2 = lordatecAccount.Level2;
				marginTrading = lordatecAccount.MarginTrading;
				nasdaqDelayed = lordatecAccount.NASDAQDelayed;
				nyseDelayed = lordatecAccount.NYSEDelayed;
				opraDelayed = lordatecAccount.OPRADelayed;
				optDirect = lordatecAccount.OptDirect;
				optionTrading = lordatecAccount.OptionTrading;
				stkDirect = lordatecAccount.StkDirect;
				stockTrading = lordatecAccount.StockTrading;
				streamingNews = lordatecAccount.StreamingNews;
				unified = lordatecAccount.Unified;
				optTradingAuth = lordatecAccount.OptTradingAuth;
				professional = lordatecAccount.Professional;
				timeout = lordatecAccount.Timeout;
			}

			// This final notification is the one that sees the fully copied state.
			OnUpdate();
		}

		// ----------------------------------------------------------------------------------

		public int MarginLevel
		{
			// A stored zero is read as 100, and the getter writes 100 back into the field. Setting
			// 0 can therefore never be observed: the next read returns 100.
			get
			{
				if (marginLevel == 0)
					marginLevel = 100;

				return marginLevel;
			}
			// Negative values are stored and returned as given; only exactly 0 is replaced by 100
			// on read.
			set{ marginLevel = value; }
		}

		// ----------------------------------------------------------------------------------

		public int WarningLevel
		{
			// The same zero-to-100 rule as MarginLevel.
			get
			{
				if (warningLevel == 0)
					warningLevel = 100;

				return warningLevel;
			}
			// For example, setting 0 and then reading returns 100, and the field itself holds 100
			// afterwards, while setting 80 reads back as 80.
			set{ warningLevel = value; }
		}

		// ----------------------------------------------------------------------------------

		public int TradingLevel
		{
			// The same zero-to-100 rule as MarginLevel.
			get
			{
				if (tradingLevel == 0)
					tradingLevel = 100;

				return tradingLevel;
			}
			// Like the other two levels, a value stored by FillAccount from the message follows
			// the same rule on its first read.
			set{ tradingLevel = value; }
		}

		/// <summary>
		/// Returns the factor used to convert through the cross symbol. It yields 1 when there is
		/// no cross symbol, for types 0 and 2, for any unknown type, and when the instrument or its
		/// last quote is not in the cache.
		/// </summary>
		public float getCrossPrice()
		{
			// The symbol test comes before the type switch, so an empty or null symbol gives 1
			// even for types 1 and 3, with no cache lookup.
			if (CrossSymbol == null || CrossSymbol == "")
				return 1;

			IInstrument I = null;

			switch (crossType)
			{
				case 0:
				case 2:
					return 1;
				// Type 1 uses the last bid as is. For example, a bid of 1.25 gives 1.25.
				case 1:
					float vbl1 = 1;

					// The instrument is looked up by name on every call; this account caches no
					// result between calls.
					I = DataCache.getInstrumentByName(CrossSymbol);

					if (I != null && I.LastQuote != null)
					{
						// The bid is returned unchanged, whatever its sign or size. Only a missing
						// instrument or a missing last quote keeps the default of 1.
						vbl1 = I.LastQuote.Bid;
					}
					
					I = null;
					return vbl1;
				// Type 3 uses the inverse of the last bid, so a bid of 1.25 gives 0.8. This is
				// float division, so a bid of 0 yields infinity rather than an exception.
				case 3:
					I = DataCache.getInstrumentByName(CrossSymbol);
					float vbl2 = 1;
					if (I != null && I.LastQuote != null)
					{
						vbl2 = 1 / I.LastQuote.Bid;
					}
					
					I = null;
					return vbl2;
			}

			// Reached for crossType values outside 0 to 3, for example 4 or 255, which all give a
			// neutral factor of 1.
			return 1;
		}

		// ----------------------------------------------------------------------------------
		public static string GetFullAccountString(string fullAccString, RulesSet rulesSet)
		{
			// Delegates to the three-argument overload with a null spec table, which the rule
			// check receives as given.
			return GetFullAccountString(fullAccString, rulesSet, null);
		}

		/// <summary>
		/// The full string is returned only when the rule set allows FUNCTION_FULLACCOUNTSTRING.
		/// Otherwise everything from the last colon onwards is dropped, so "A:B:123" becomes "A:B".
		/// A string without a colon is returned unchanged. A null string throws on LastIndexOf.
		/// </summary>
		public static string GetFullAccountString(string fullAccString, RulesSet rulesSet, Hashtable specTable)
		{
			// The rule check runs first, so when the rule is allowed, a null account string is
			// returned as null without any LastIndexOf call.
			if(rulesSet.isAllowed("FUNCTION_FULLACCOUNTSTRING", specTable))
				return fullAccString;
			else
			{
				string x = fullAccString;
				// Only the final segment is dropped: "A:" becomes "A", and ":123" becomes the
				// empty string, because the colon is at index 0.
				int index = fullAccString.LastIndexOf(":");
				if(index > -1)
					x = fullAccString.Substring(0, index);

				return x;
			}
		}

		// ----------------------------------------------------------------------------------

		public string AccountId
		{
			// Returns the raw string with no rule check, unlike FullAccString, which may strip the
			// segment after the last colon.
			get{ return fullAccString; }
		}

		public string FullAccString
		{
			// The rule set is taken from the cache on every read, so a change to the cache's rules
			// takes effect at the next read.
			get{ return GetFullAccountString(fullAccString, DataCache.RuleSet); }
		}

		/// <summary>
		/// Same as FullAccString, but the given table is passed to the rule check.
		/// </summary>
		public string GetFullAccString(Hashtable rulesTable)
		{
			return GetFullAccountString(fullAccString, DataCache.RuleSet, rulesTable);
		}

		// ----------------------------------------------------------------------------------

		public string BstrAccount
		{
			// Setting this changes what both explicit account-id getters return, because they read
			// this same field.
			set{ bstrAccount = value; }
			get{ return bstrAccount; }
		}

		// ----------------------------------------------------------------------------------

		public string Customer
		{
			// Reads and writes the protected FBstrCustomer field. FillAccount overwrites that
			// field from the message's BstrCustomer on each fill.
			get{ return FBstrCustomer; }
			set{ FBstrCustomer = value; }
		}

		// ----------------------------------------------------------------------------------

		public string BaseCurrency
		{
			get
			{
				// Null and empty are treated alike. The cache's value is returned as is, without
				// any further fallback of its own.
				if(baseCurrency == null || baseCurrency == "")
					return DataCache.baseCurrency;
				else
					return baseCurrency;
			}
		}																				// get

		// ----------------------------------------------------------------------------------

		public string AcctNumber
		{
			get
			{
				// Mirrors GetFullAccountString but keeps the part after the last colon, with no
				// rule check. "ABC" stays "ABC", and "A:" gives the empty string. The restricted
				// string, a colon and this value together rebuild the raw string only when the
				// colon exists.
				string x = fullAccString;
				int index = fullAccString.LastIndexOf(":");
				if(index > -1)
					x = fullAccString.Substring(index + 1);

				return x;
			}
		}

		// ----------------------------------------------------------------------------------

		public override string ToString()
		{
			// The vendor suffix is added only when the cache has a parent multi-cache that is not
			// a single connection. For example, "A:B" with vendor name V becomes "A:B(V)". The
			// account part is the rule-filtered FullAccString.
			string vendor = "";
			if(DataCache != null && DataCache.ParentMultiCache != null && !DataCache.ParentMultiCache.IsSingleConnection)
				vendor = "(" + DataCache.VendorName + ")";

			return FullAccString + vendor;
		}

		// ----------------------------------------------------------------------------------
		public decimal AvaliableWithdraw
		{
			get
			{
			    // A negative profit reduces the balance, while a positive one is not added. With
			    // Balance 1000, Profit -150 and WithdrawalAvailable 900, the result is min(850,
			    // 900) = 850. With Profit 200 it is min(1000, 900) = 900.
			    float val = Math.Min(Profit >= 0 ? Balance : Balance + Profit, WithdrawalAvailable);
			    // Math.Truncate drops the fraction toward zero, so 850.75 becomes 850. Zero or
			    // negative amounts give 0, never a negative decimal.
			    if (val > 0)
					return Convert.ToDecimal(Math.Truncate(val));
				else
					return decimal.Zero;
			}

		}																				// get							

		// ----------------------------------------------------------------------------------

		public decimal WithdrawForAccount
		{
			get
			{
			    // Convert.ToDecimal throws for a float outside decimal's range. That check sends
			    // such sums, and infinities, to 0. NaN fails both comparisons, so it also gives 0.
			    if (BlockedSum < (float)decimal.MaxValue && BlockedSum > (float)decimal.MinValue)
					return Convert.ToDecimal(BlockedSum);
				else
					return decimal.Zero;
			}
		}																				// get

		// ----------------------------------------------------------------------------------

		public decimal AvaliablePlusWithdraw
		{
			get
			{
			    // Adds the truncated withdrawable amount and the blocked sum. For example, 850 and
			    // 120.5 give 970.5, and a negative blocked sum lowers the total.
			    return AvaliableWithdraw + WithdrawForAccount;
			}
		}																				// get

		// ----------------------------------------------------------------------------------

		public AccountSource AccountSource
		{
			// Read-only. Only FillAccount changes it, and only when the message implements one of
			// the broker interfaces.
			get{ return accountSource; }
		}

		/// <summary>
		/// Both this and IAMTRDAccount.AccountID return the same bstrAccount value.
		/// </summary>
		string IMBTAccount.Account
		{
			get{ return BstrAccount; }
		}

		/// <summary>
		/// The explicit IMBTAccount getters return the fields copied in FillAccount's IMBTAccount
		/// block. Before such a fill they return the field defaults: 0, false, the empty string, or
		/// null for RoutingID.
		/// </summary>
		int IMBTAccount.AcctType
		{
			get{ return acctType; }
		}

		string IMBTAccount.Bank
		{
			get{ return bank; }
		}

		string IMBTAccount.BaseCurrency
		{
			// Unlike the other IMBTAccount getters, this one goes through BaseCurrency. It
			// therefore gets the cache fallback and reflects every fill, not only IMBTAccount
			// ones.
			get{ return BaseCurrency; }
		}

		string IMBTAccount.Branch
		{
			get{ return branch; }
		}

		int IMBTAccount.CancelsToday
		{
			get{ return cancelsToday; }
		}

		double IMBTAccount.Credit
		{
			get{ return credit; }
		}

		double IMBTAccount.CurrentEquity
		{
			get{ return currentEquity; }
		}

		double IMBTAccount.CurrentExcess
		{
			get{ return currentExcess; }
		}

		double IMBTAccount.DailyRealizedPL
		{
			get{ return dailyRealizedPL; }
		}

		double IMBTAccount.MMRMultiplier
		{
			get{ return mmrMultiplier; }
		}

		double IMBTAccount.MMRUsed
		{
			get{ return mmrUsed; }
		}

		double IMBTAccount.MorningCash
		{
			get{ return morningCash; }
		}

		double IMBTAccount.MorningEquity
		{
			get{ return morningEquity; }
		}

		double IMBTAccount.MorningExcess
		{
			get{ return morningExcess; }
		}

		double IMBTAccount.OvernightExcess
		{
			get{ return overnightExcess; }
		}

		bool IMBTAccount.PermedForCADEquities
		{
			get{ return permedForCADEquities; }
		}

		bool IMBTAccount.PermedForEquities
		{
			get{ return permedForEquities; }
		}

		bool IMBTAccount.PermedForForex
		{
			get{ return permedForForex; }
		}

		bool IMBTAccount.PermedForFutures
		{
			get{ return permedForFutures; }
		}

		bool IMBTAccount.PermedForOptions
		{
			get{ return permedForOptions; }
		}

		string IMBTAccount.RoutingID
		{
			get{ return routingID; }
		}

		string IMBTAccount.SemiDelimited
		{
			get{ return semiDelimited; }
		}

		int IMBTAccount.SharesToday
		{
			get{ return sharesToday; }
		}

		int IMBTAccount.TradesToday
		{
			get{ return tradesToday; }
		}

		/// <summary>
		/// The IIBAccount getters return the fields copied in FillAccount's IIBAccount block. For
		/// an account never filled from such a message they keep their defaults, mostly 0.
		/// </summary>
		double IIBAccount.EquityWithLoanValueC
		{
			get{ return equityWithLoanValueC; }
		}

		double IIBAccount.RegTMarginS
		{
			get{ return regTMarginS; }
		}

		double IIBAccount.FutureOptionValue
		{
			get{ return futureOptionValue; }
		}

		double IIBAccount.FuturesPNL
		{
			get{ return futuresPNL; }
		}

		double IIBAccount.FullInitMarginReqC
		{
			get{ return fullInitMarginReqC; }
		}

		double IIBAccount.AvailableFundsC
		{
			get{ return availableFundsC; }
		}

		double IIBAccount.BillableC
		{
			get{ return billableC; }
		}

		double IIBAccount.FullMaintMarginReqC
		{
			get{ return fullMaintMarginReqC; }
		}

		double IIBAccount.FullExcessLiquidityS
		{
			get{ return fullExcessLiquidityS; }
		}

		double IIBAccount.RegTEquity
		{
			get{ return regTEquity; }
		}

		double IIBAccount.AccruedCash
		{
			get{ return accruedCash; }
		}

		double IIBAccount.SMAS
		{
			get{ return smaS; }
		}

		double IIBAccount.ExchangeRate
		{
			get{ return exchangeRate; }
		}

		/// <summary>
		/// The day-trade counts are stored as ints and returned exactly as the last IIBAccount fill
		/// copied them.
		/// </summary>
		int IIBAccount.DayTradesRemaining
		{
			get{ return dayTradesRemaining; }
		}

		double IIBAccount.NetLiquidation
		{
			get{ return netLiquidation; }
		}

		double IIBAccount.FullExcessLiquidityC
		{
			get{ return fullExcessLiquidityC; }
		}

		int IIBAccount.DayTradesRemainingT3
		{
			get{ return dayTradesRemainingT3; }
		}

		double IIBAccount.ExcessLiquidity
		{
			get{ return excessLiquidity; }
		}

		double IIBAccount.StockMarketValue
		{
			get{ return stockMarketValue; }
		}

		int IIBAccount.Cushion
		{
			get{ return cushion; }
		}

		double IIBAccount.NetLiquidationC
		{
			get{ return netLiquidationC; }
		}

		double IIBAccount.LookAheadExcessLiquidityS
		{
			get{ return lookAheadExcessLiquidityS; }
		}

		double IIBAccount.FullInitMarginReq
		{
			get{ return fullInitMarginReq; }
		}

		double IIBAccount.FullExcessLiquidity
		{
			get{ return fullExcessLiquidity; }
		}

		double IIBAccount.RegTEquityS
		{
			get{ return regTEquityS; }
		}

		double IIBAccount.FullInitMarginReqS
		{
			get{ return fullInitMarginReqS; }
		}

		double IIBAccount.SMA
		{
			get{ return sma; }
		}

		double IIBAccount.AccruedDividend
		{
			get{ return accruedDividend; }
		}

		double IIBAccount.LookAheadInitMarginReq
		{
			get{ return lookAheadInitMarginReq; }
		}

		double IIBAccount.TotalCashValue
		{
			get{ return totalCashValue; }
		}

		double IIBAccount.FullMaintMarginReq
		{
			get{ return fullMaintMarginReq; }
		}

		double IIBAccount.GrossPositionValueS
		{
			get{ return grossPositionValueS; }
		}

		double IIBAccount.NetLiquidationByCurrency
		{
			get{ return netLiquidationByCurrency; }
		}

		double IIBAccount.InitMarginReq
		{
			get{ return initMarginReq; }
		}

		/// <summary>
		/// Starts as the empty string, not null, for accounts never filled from an IIBAccount
		/// message.
		/// </summary>
		string IIBAccount.AccountCode
		{
			get{ return accountCode; }
		}

		double IIBAccount.FullAvailableFunds
		{
			get{ return fullAvailableFunds; }
		}

		double IIBAccount.BillableS
		{
			get{ return billableS; }
		}

		/// <summary>
		/// Independent of IMBTAccount.AcctType, which is an int filled by a different block.
		/// </summary>
		string IIBAccount.AccountType
		{
			get{ return accountType; }
		}

		double IIBAccount.GrossPositionValue
		{
			get{ return grossPositionValue; }
		}

		double IIBAccount.LookAheadAvailableFundsS
		{
			get{ return lookAheadAvailableFundsS; }
		}

		double IIBAccount.UnalteredInitMarginReq
		{
			get{ return unalteredInitMarginReq; }
		}

		double IIBAccount.MaintMarginReq
		{
			get{ return maintMarginReq; }
		}

		double IIBAccount.LookAheadAvailableFundsC
		{
			get{ return lookAheadAvailableFundsC; }
		}

		double IIBAccount.LookAheadInitMarginReqS
		{
			get{ return lookAheadInitMarginReqS; }
		}

		double IIBAccount.FullMaintMarginReqS
		{
			get{ return fullMaintMarginReqS; }
		}

		double IIBAccount.TotalCashValueS
		{
			get{ return totalCashValueS; }
		}

		double IIBAccount.AvailableFunds
		{
			get{ return availableFunds; }
		}

		bool IIBAccount.WhatIfPMEnabled
		{
			get{ return whatIfPMEnabled; }
		}

		/// <summary>
		/// IIBAccount and IAMTRDAccount both read this one field, so they report whichever broker
		/// block last wrote it.
		/// </summary>
		double IIBAccount.CashBalance
		{
			get{ return cashBalance; }
		}

		double IIBAccount.LookAheadExcessLiquidityC
		{
			get{ return lookAheadExcessLiquidityC; }
		}

		double IIBAccount.UnrealizedPnL
		{
			get{ return unrealizedPnL; }
		}

		double IIBAccount.LookAheadMaintMarginReqC
		{
			get{ return lookAheadMaintMarginReqC; }
		}

		double IIBAccount.ExcessLiquidityS
		{
			get{ return excessLiquidityS; }
		}

		/// <summary>
		/// Returns the stored IIBAccount currency with no fallback, unlike BaseCurrency and
		/// IMBTAccount.BaseCurrency.
		/// </summary>
		string IIBAccount.Currency
		{
			get
			{
				return currency;
			}
		}

		double IIBAccount.RealizedPnL
		{
			get{ return realizedPnL; }
		}

		double IIBAccount.RegTMargin
		{
			get{ return regTMargin; }
		}

		double IIBAccount.MaintMarginReqC
		{
			get{ return maintMarginReqC; }
		}

		int IIBAccount.LookAheadNextChange
		{
			get{ return lookAheadNextChange; }
		}

		double IIBAccount.TotalCashBalance
		{
			get{ return totalCashBalance; }
		}

		double IIBAccount.AccruedDividendS
		{
			get{ return accruedDividendS; }
		}

		double IIBAccount.BuyingPower
		{
			get{ return buyingPower; }
		}

		double IIBAccount.FullAvailableFundsS
		{
			get{ return fullAvailableFundsS; }
		}

		double IIBAccount.TotalCashValueC
		{
			get{ return totalCashValueC; }
		}

		double IIBAccount.AccruedCashC
		{
			get{ return accruedCashC; }
		}

		double IIBAccount.AccruedDividendC
		{
			get{ return accruedDividendC; }
		}

		double IIBAccount.UnalteredMaintMarginReq
		{
			get{ return unalteredMaintMarginReq; }
		}

		double IIBAccount.EquityWithLoanValue
		{
			get{ return equityWithLoanValue; }
		}

		bool IIBAccount.PNL
		{
			get{ return pnl; }
		}

		int IIBAccount.DayTradesRemainingT4
		{
			get{ return dayTradesRemainingT4; }
		}

		double IIBAccount.AccruedCashS
		{
			get{ return accruedCashS; }
		}

		double IIBAccount.LookAheadExcessLiquidity
		{
			get{ return lookAheadExcessLiquidity; }
		}

		double IIBAccount.AvailableFundsS
		{
			get{ return availableFundsS; }
		}

		double IIBAccount.InitMarginReqS
		{
			get{ return initMarginReqS; }
		}

		double IIBAccount.LookAheadAvailableFunds
		{
			get{ return lookAheadAvailableFunds; }
		}

		double IIBAccount.OptionMarketValue
		{
			get{ return optionMarketValue; }
		}

		double IIBAccount.InitMarginReqC
		{
			get{ return initMarginReqC; }
		}

		double IIBAccount.LookAheadMaintMarginReq
		{
			get{ return lookAheadMaintMarginReq; }
		}

		double IIBAccount.MaintMarginReqS
		{
			get{ return maintMarginReqS; }
		}

		double IIBAccount.ExcessLiquidityC
		{
			get{ return excessLiquidityC; }
		}

		double IIBAccount.EquityWithLoanValueS
		{
			get{ return equityWithLoanValueS; }
		}

		int IIBAccount.DayTradesRemainingT1
		{
			get{ return dayTradesRemainingT1; }
		}

		int IIBAccount.DayTradesRemainingT2
		{
			get{ return dayTradesRemainingT2; }
		}

		/// <summary>
		/// Returns leverageS, not the float Leverage property that the common block fills.
		/// </summary>
		double IIBAccount.LeverageS
		{
			get{ return leverageS; }
		}

		double IIBAccount.FullAvailableFundsC
		{
			get{ return fullAvailableFundsC; }
		}

		double IIBAccount.LookAheadInitMarginReqC
		{
			get{ return lookAheadInitMarginReqC; }
		}

		double IIBAccount.Billable
		{
			get{ return billable; }
		}

		double IIBAccount.LookAheadMaintMarginReqS
		{
			get{ return lookAheadMaintMarginReqS; }
		}

		double IIBAccount.NetLiquidationS
		{
			get{ return netLiquidationS; }
		}

		bool IIBAccount.AccountReady
		{
			get{ return accountReady; }
		}

		/// <summary>
		/// The same value as IMBTAccount.Account.
		/// </summary>
		string IAMTRDAccount.AccountID
		{
			get{ return bstrAccount; }
		}

		/// <summary>
		/// The IAMTRDAccount getters return the fields copied in FillAccount's IAMTRDAccount block,
		/// with their defaults for accounts never filled from such a message.
		/// </summary>
		double IAMTRDAccount.AccountValue
		{
			get{ return accountValue; }
		}

		double IAMTRDAccount.AccountValueChange
		{
			get{ return accountValueChange; }
		}

		double IAMTRDAccount.AvailableFundsForTrading
		{
			get{ return availableFundsForTrading; }
		}

		double IAMTRDAccount.BondValue
		{
			get{ return bondValue; }
		}

		double IAMTRDAccount.BondValueChange
		{
			get{ return bondValueChange; }
		}

		/// <summary>
		/// After a fill from a message implementing only IIBAccount, this getter returns that
		/// message's IIBAccount cash balance.
		/// </summary>
		double IAMTRDAccount.CashBalance
		{
			get{ return cashBalance; }
		}

		double IAMTRDAccount.CashBalanceChange
		{
			get{ return cashBalanceChange; }
		}

		double IAMTRDAccount.CashDebitCallValue
		{
			get{ return cashDebitCallValue; }
		}

		double IAMTRDAccount.CashDebitCallValueChange
		{
			get{ return cashDebitCallValueChange; }
		}

		double IAMTRDAccount.CashForWithdrawal
		{
			get{ return cashForWithdrawal; }
		}

		bool IAMTRDAccount.ClosingTransactionsOnly
		{
			get{ return closingTransactionsOnly; }
		}

		double IAMTRDAccount.DayEquityCallValue
		{
			get{ return dayEquityCallValue; }
		}

		bool IAMTRDAccount.DayTrader
		{
			get{ return dayTrader; }
		}

		double IAMTRDAccount.DayTradingBuyingPower
		{
			get{ return dayTradingBuyingPower; }
		}

		double IAMTRDAccount.DayTradingCallValue
		{
			get{ return dayTradingCallValue; }
		}

		double IAMTRDAccount.DayTradingCallValueChange
		{
			get{ return dayTradingCallValueChange; }
		}

		double IAMTRDAccount.EquityPercentage
		{
			get{ return equityPercentage; }
		}

		double IAMTRDAccount.EquityPercentageChange
		{
			get{ return equityPercentageChange; }
		}

		bool IAMTRDAccount.InCall
		{
			get{ return inCall; }
		}

		bool IAMTRDAccount.InPotentialCall
		{
			get{ return inPotentialCall; }
		}

		double IAMTRDAccount.LongMarginableValue
		{
			get{ return longMarginableValue; }
		}

		double IAMTRDAccount.LongMarginableValueChange
		{
			get{ return longMarginableValueChange; }
		}

		double IAMTRDAccount.LongOptionValue
		{
			get{ return longOptionValue; }
		}

		double IAMTRDAccount.LongOptionValueChange
		{
			get{ return longOptionValueChange; }
		}

		double IAMTRDAccount.LongStockValue
		{
			get{ return longStockValue; }
		}

		double IAMTRDAccount.LongStockValueChange
		{
			get{ return longStockValueChange; }
		}

		double IAMTRDAccount.MaintenanceCallValue
		{
			get{ return maintenanceCallValue; }
		}

		double IAMTRDAccount.MaintenanceCallValueChange
		{
			get{ return maintenanceCallValueChange; }
		}

		double IAMTRDAccount.MaintenanceRequirement
		{
			get{ return maintenanceRequirement; }
		}

		double IAMTRDAccount.MaintenanceRequirementChange
		{
			get{ return maintenanceRequirementChange; }
		}

		double IAMTRDAccount.MarginBalance
		{
			get{ return marginBalance; }
		}

		double IAMTRDAccount.MarginBalanceChange
		{
			get{ return marginBalanceChange; }
		}

		double IAMTRDAccount.MarginEquity
		{
			get{ return marginEquity; }
		}

		double IAMTRDAccount.MarginEquityChange
		{
			get{ return marginEquityChange; }
		}

		double IAMTRDAccount.MoneyMarketBalance
		{
			get{ return moneyMarketBalance; }
		}

		double IAMTRDAccount.MoneyMarketBalanceChange
		{
			get{ return moneyMarketBalanceChange; }
		}

		double IAMTRDAccount.MutualFundValue
		{
			get{ return mutualFundValue; }
		}

		double IAMTRDAccount.MutualFundValueChange
		{
			get{ return mutualFundValueChange; }
		}

		double IAMTRDAccount.NonMarginableFunds
		{
			get{ return nonMarginableFunds; }
		}

		double IAMTRDAccount.OptionBuyingPower
		{
			get{ return optionBuyingPower; }
		}

		double IAMTRDAccount.PendingDeposits
		{
			get{ return pendingDeposits; }
		}

		double IAMTRDAccount.PendingDepositsChange
		{
			get{ return pendingDepositsChange; }
		}

		double IAMTRDAccount.RegulationTCallValue
		{
			get{ return regulationTCallValue; }
		}

		double IAMTRDAccount.RegulationTCallValueChange
		{
			get{ return regulationTCallValueChange; }
		}

		string IAMTRDAccount.Reserved
		{
			get{ return reserved; }
		}

		int IAMTRDAccount.RoundTrips
		{
			get{ return roundTrips; }
		}

		double IAMTRDAccount.ShortBalance
		{
			get{ return shortBalance; }
		}

		double IAMTRDAccount.ShortBalanceChange
		{
			get{ return shortBalanceChange; }
		}

		double IAMTRDAccount.ShortMarginableValue
		{
			get{ return shortMarginableValue; }
		}

		double IAMTRDAccount.ShortMarginableValueChange
		{
			get{ return shortMarginableValueChange; }
		}

		double IAMTRDAccount.ShortOptionValue
		{
			get{ return shortOptionValue; }
		}

		double IAMTRDAccount.ShortOptionValueChange
		{
			get{ return shortOptionValueChange; }
		}

		double IAMTRDAccount.ShortStockValue
		{
			get{ return shortStockValue; }
		}

		double IAMTRDAccount.ShortStockValueChange
		{
			get{ return shortStockValueChange; }
		}

		double IAMTRDAccount.StockBuyingPower
		{
			get{ return stockBuyingPower; }
		}

		double IAMTRDAccount.UnsettledCash
		{
			get{ return unsettledCash; }
		}

		/// <summary>
		/// The feed and permission flags start false, and every IAMTRDAccount fill replaces all of
		/// them at once.
		/// </summary>
		bool IAMTRDAccount.AMEXDelayed
		{
			get{ return amexDelayed; }
		}

		bool IAMTRDAccount.APEX
		{
			get{ return apex; }
		}

		bool IAMTRDAccount.Associated
		{
			get{ return associated; }
		}

		bool IAMTRDAccount.Express
		{
			get{ return express; }
		}

		bool IAMTRDAccount.Level1
		{
			get{ return level1; }
		}

		bool IAMTRDAccount.Level2
		{
			get{ return level2; }
		}

		bool IAMTRDAccount.MarginTrading
		{
			get{ return marginTrading; }
		}

		bool IAMTRDAccount.NASDAQDelayed
		{
			get{ return nasdaqDelayed; }
		}

		bool IAMTRDAccount.NYSEDelayed
		{
			get{ return nyseDelayed; }
		}

		bool IAMTRDAccount.OPRADelayed
		{
			get{ return opraDelayed; }
		}

		bool IAMTRDAccount.OptDirect
		{
			get{ return optDirect; }
		}

		bool IAMTRDAccount.OptionTrading
		{
			get{ return optionTrading; }
		}

		bool IAMTRDAccount.StkDirect
		{
			get{ return stkDirect; }
		}

		bool IAMTRDAccount.StockTrading
		{
			get{ return stockTrading; }
		}

		bool IAMTRDAccount.StreamingNews
		{
			get{ return streamingNews; }
		}

		bool IAMTRDAccount.Unified
		{
			get{ return unified; }
		}

		string IAMTRDAccount.OptTradingAuth
		{
			get{ return optTradingAuth; }
		}

		string IAMTRDAccount.Professional
		{
			get{ return professional; }
		}

		/// <summary>
		/// Returns the int copied from the message; no unit conversion happens here.
		/// </summary>
		int IAMTRDAccount.Timeout
		{
			get{ return timeout; }
		}
	}
}
