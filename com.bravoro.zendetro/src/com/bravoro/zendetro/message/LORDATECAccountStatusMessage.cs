/*
 * Holds one account-status snapshot as a flat set of balances, their matching change values,
 * permission flags and a few string and int settings, each kept in a private backing field behind
 * a plain get/set property. CopyMessageTo holds the only logic: it lets the base class copy its
 * part, then assigns this class's properties, except AccountID, onto a target of the same type one
 * by one. The properties do no validation, conversion or change notification, so what a consumer
 * reads is exactly what the producer last set.
 */
namespace com.bravoro.zendetro.message
{
	using com.bravoro.zendetro.cache;
	using com.bravoro.zendetro.cash;
	/// <summary>
	/// Derives from AccountStatusMessage, whose CopyMessageTo runs first in the override below.
	/// </summary>
	public class LORDATECAccountStatusMessage:AccountStatusMessage, IAMTRDAccount
	{
		/// <summary>
		/// The constructor does nothing, so every field declared here starts at its initializer: 0
		/// for numbers, false for flags, and null for Reserved, OptTradingAuth and Professional.
		/// </summary>
		public LORDATECAccountStatusMessage()
		{
		}
		
		/// <summary>
		/// Copies the base fields and then every balance field into msg. The cast throws
		/// InvalidCastException unless msg is an LORDATECAccountStatusMessage, so callers must pass a
		/// target of the same type.
		/// </summary>
		public override void  CopyMessageTo(Message msg)
		{
			// The cast comes before base.CopyMessageTo, so a target of the wrong type fails before
			// anything is written to it.
			LORDATECAccountStatusMessage accountMsg = (LORDATECAccountStatusMessage) msg;
			// Base fields go first; the assignments after it touch only properties declared in
			// this class.
			base.CopyMessageTo(accountMsg);
			// Each assignment goes through the target's setter, which stores the value unchanged;
			// a property added to this class must also be added here, or copies keep whatever the
			// target held before.
			accountMsg.AccountValue = AccountValue;
			accountMsg.AccountValueChange = AccountValueChange;
			accountMsg.AvailableFundsForTrading = AvailableFundsForTrading;
			accountMsg.BondValue = BondValue;
			accountMsg.BondValueChange = BondValueChange;
			accountMsg.CashBalance = CashBalance;
			accountMsg.CashBalanceChange = CashBalanceChange;
			accountMsg.CashDebitCallValue = CashDebitCallValue;
			accountMsg.CashDebitCallValueChange = CashDebitCallValueChange;
			accountMsg.CashForWithdrawal = CashForWithdrawal;
			accountMsg.ClosingTransactionsOnly = ClosingTransactionsOnly;
			accountMsg.DayEquityCallValue = DayEquityCallValue;
			accountMsg.DayTrader = DayTrader;
			accountMsg.DayTradingBuyingPower = DayTradingBuyingPower;
			accountMsg.DayTradingCallValue = DayTradingCallValue;
			accountMsg.DayTradingCallValueChange = DayTradingCallValueChange;
			accountMsg.EquityPercentage = EquityPercentage;
			accountMsg.EquityPercentageChange = EquityPercentageChange;
			accountMsg.InCall = InCall;
			accountMsg.InPotentialCall = InPotentialCall;
			accountMsg.LongMarginableValue = LongMarginableValue;
			accountMsg.LongMarginableValueChange = LongMarginableValueChange;
			accountMsg.LongOptionValue = LongOptionValue;
			accountMsg.LongOptionValueChange = LongOptionValueChange;
			accountMsg.LongStockValue = LongStockValue;
			accountMsg.LongStockValueChange = LongStockValueChange;
			accountMsg.MaintenanceCallValue = MaintenanceCallValue;
			accountMsg.MaintenanceCallValueChange = MaintenanceCallValueChange;
			accountMsg.MaintenanceRequirement = MaintenanceRequirement;
			accountMsg.MaintenanceRequirementChange = MaintenanceRequirementChange;
			accountMsg.MarginBalance = MarginBalance;
			accountMsg.MarginBalanceChange = MarginBalanceChange;
			accountMsg.MarginEquity = MarginEquity;
			accountMsg.MarginEquityChange = MarginEquityChange;
			accountMsg.MoneyMarketBalance = MoneyMarketBalance;
			accountMsg.MoneyMarketBalanceChange = MoneyMarketBalanceChange;
			accountMsg.MutualFundValue = MutualFundValue;
			accountMsg.MutualFundValueChange = MutualFundValueChange;
			accountMsg.NonMarginableFunds = NonMarginableFunds;
			accountMsg.OptionBuyingPower = OptionBuyingPower;
			accountMsg.PendingDeposits = PendingDeposits;
			accountMsg.PendingDepositsChange = PendingDepositsChange;
			accountMsg.RegulationTCallValue = RegulationTCallValue;
			accountMsg.RegulationTCallValueChange = RegulationTCallValueChange;
			// Reserved is a string, so both messages then refer to the same string object; .NET
			// strings are immutable, so later setting one message's Reserved does not change the
			// other's.
			accountMsg.Reserved = Reserved;
			accountMsg.RoundTrips = RoundTrips;
			accountMsg.ShortBalance = ShortBalance;
			accountMsg.ShortBalanceChange = ShortBalanceChange;
			accountMsg.ShortMarginableValue = ShortMarginableValue;
			accountMsg.ShortMarginableValueChange = ShortMarginableValueChange;
			accountMsg.ShortOptionValue = ShortOptionValue;
			accountMsg.ShortOptionValueChange = ShortOptionValueChange;
			accountMsg.ShortStockValue = ShortStockValue;
			accountMsg.ShortStockValueChange = ShortStockValueChange;
			accountMsg.StockBuyingPower = StockBuyingPower;
			// The permission and feed flags from AMEXDelayed to Unified are copied as well, and so
			// are OptTradingAuth, Professional and Timeout.
			accountMsg.UnsettledCash = UnsettledCash;
			accountMsg.AMEXDelayed = AMEXDelayed;
			accountMsg.APEX = APEX;
			accountMsg.Associated = Associated;
			accountMsg.Express = Express;
			accountMsg.Level1 = Level1;
			accountMsg.Level2 = Level2;
			accountMsg.MarginTrading = MarginTrading;
			accountMsg.NASDAQDelayed = NASDAQDelayed;
			accountMsg.NYSEDelayed = NYSEDelayed;
			accountMsg.OPRADelayed = OPRADelayed;
			accountMsg.OptDirect = OptDirect;
			accountMsg.OptionTrading = OptionTrading;
			accountMsg.StkDirect = StkDirect;
			accountMsg.StockTrading = StockTrading;
			accountMsg.StreamingNews = StreamingNews;
			accountMsg.Unified = Unified;
			accountMsg.OptTradingAuth = OptTradingAuth;
			accountMsg.Professional = Professional;
			// Timeout is copied last; fields of the target not named in this method keep their
			// earlier values.
			accountMsg.Timeout = Timeout;
		}

		/// <summary>
		/// Get/Set  AccountID
		/// </summary>
		public string AccountID
		{
			// AccountID reads and writes FBstrAccount, a field inherited rather than declared
			// here; CopyMessageTo does not assign AccountID itself, so whether it reaches the
			// target depends on base.CopyMessageTo.
			set
			{
				FBstrAccount = value;
			}
			
			get
			{
				return FBstrAccount;
			}
			
		}
		/// <summary>
		/// Get/Set  AccountValue
		/// </summary>
		public double AccountValue
		{
			set
			{
				// The setter stores the value as given, with no range check, rounding or sign
				// rule, so a negative or NaN account value is kept as is.
				AccountValue0 = value;
			}
			
			get
			{
				return AccountValue0;
			}
			
		}
		/// <summary>
		/// Starts at 0, so a message whose producer never set it reports an account value of 0
		/// rather than a missing value.
		/// </summary>
		private double AccountValue0 = 0;
		/// <summary>
		/// Get/Set  AccountValueChange
		/// </summary>
		public double AccountValueChange
		{
			set
			{
				// AccountValueChange is kept apart from AccountValue: setting either never
				// recomputes the other, so the two only agree if the producer sets both.
				AccountValueChange0 = value;
			}
			
			get
			{
				return AccountValueChange0;
			}
			
		}
		private double AccountValueChange0 = 0;
		/// <summary>
		/// Get/Set  AvailableFundsForTrading
		/// </summary>
		public double AvailableFundsForTrading
		{
			set
			{
				// AvailableFundsForTrading has no matching Change property, so CopyMessageTo
				// copies it on its own between the AccountValue and BondValue pairs.
				AvailableFundsForTrading0 = value;
			}
			
			get
			{
				return AvailableFundsForTrading0;
			}
			
		}
		private double AvailableFundsForTrading0 = 0;
		/// <summary>
		/// Get/Set  BondValue
		/// </summary>
		public double BondValue
		{
			set
			{
				// BondValue and BondValueChange are stored and copied as two separate numbers;
				// neither is derived from the other.
				BondValue0 = value;
			}
			
			get
			{
				return BondValue0;
			}
			
		}
		private double BondValue0 = 0;
		/// <summary>
		/// Get/Set  BondValueChange
		/// </summary>
		public double BondValueChange
		{
			set
			{
				BondValueChange0 = value;
			}
			
			get
			{
				return BondValueChange0;
			}
			
		}
		private double BondValueChange0 = 0;
		/// <summary>
		/// Get/Set  CashBalance
		/// </summary>
		public double CashBalance
		{
			set
			{
				// CashBalance holds whatever the producer supplies; nothing here keeps it
				// non-negative or in step with CashBalanceChange.
				CashBalance0 = value;
			}
			
			get
			{
				return CashBalance0;
			}
			
		}
		private double CashBalance0 = 0;
		/// <summary>
		/// Get/Set  CashBalanceChange
		/// </summary>
		public double CashBalanceChange
		{
			set
			{
				CashBalanceChange0 = value;
			}
			
			get
			{
				return CashBalanceChange0;
			}
			
		}
		private double CashBalanceChange0 = 0;
		/// <summary>
		/// Get/Set  CashDebitCallValue
		/// </summary>
		public double CashDebitCallValue
		{
			set
			{
				// CashDebitCallValue pairs with CashDebitCallValueChange only by name; each has
				// its own field and its own line in CopyMessageTo.
				CashDebitCallValue0 = value;
			}
			
			get
			{
				return CashDebitCallValue0;
			}
			
		}
		private double CashDebitCallValue0 = 0;
		/// <summary>
		/// Get/Set  CashDebitCallValueChange
		/// </summary>
		public double CashDebitCallValueChange
		{
			set
			{
				CashDebitCallValueChange0 = value;
			}
			
			get
			{
				return CashDebitCallValueChange0;
			}
			
		}
		private double CashDebitCallValueChange0 = 0;
		/// <summary>
		/// Get/Set  CashForWithdrawal
		/// </summary>
		public double CashForWithdrawal
		{
			set
			{
				// Unlike CashBalance before it, CashForWithdrawal has no Change partner.
				CashForWithdrawal0 = value;
			}
			
			get
			{
				return CashForWithdrawal0;
			}
			
		}
		private double CashForWithdrawal0 = 0;
		/// <summary>
		/// Get/Set  ClosingTransactionsOnly
		/// </summary>
		public bool ClosingTransactionsOnly
		{
			set
			{
				// ClosingTransactionsOnly defaults to false, so a message never filled in reports
				// false rather than an unknown state.
				ClosingTransactionsOnly0 = value;
			}
			
			get
			{
				return ClosingTransactionsOnly0;
			}
			
		}
		private bool ClosingTransactionsOnly0 = false;
		/// <summary>
		/// Get/Set  DayEquityCallValue
		/// </summary>
		public double DayEquityCallValue
		{
			set
			{
				// DayEquityCallValue has no Change partner, unlike the DayTradingCallValue pair
				// that follows it.
				DayEquityCallValue0 = value;
			}
			
			get
			{
				return DayEquityCallValue0;
			}
			
		}
		private double DayEquityCallValue0 = 0;
		/// <summary>
		/// Get/Set  DayTrader
		/// </summary>
		public bool DayTrader
		{
			set
			{
				// DayTrader is a plain flag defaulting to false; nothing here ties it to
				// RoundTrips or the day-trading values.
				DayTrader0 = value;
			}
			
			get
			{
				return DayTrader0;
			}
			
		}
		private bool DayTrader0 = false;
		/// <summary>
		/// Get/Set  DayTradingBuyingPower
		/// </summary>
		public double DayTradingBuyingPower
		{
			set
			{
				// DayTradingBuyingPower, OptionBuyingPower and StockBuyingPower are three
				// independent numbers; no relation between them is enforced here.
				DayTradingBuyingPower0 = value;
			}
			
			get
			{
				return DayTradingBuyingPower0;
			}
			
		}
		private double DayTradingBuyingPower0 = 0;
		/// <summary>
		/// Get/Set  DayTradingCallValue
		/// </summary>
		public double DayTradingCallValue
		{
			set
			{
				DayTradingCallValue0 = value;
			}
			
			get
			{
				return DayTradingCallValue0;
			}
			
		}
		private double DayTradingCallValue0 = 0;
		/// <summary>
		/// Get/Set  DayTradingCallValueChange
		/// </summary>
		public double DayTradingCallValueChange
		{
			set
			{
				DayTradingCallValueChange0 = value;
			}
			
			get
			{
				return DayTradingCallValueChange0;
			}
			
		}
		private double DayTradingCallValueChange0 = 0;
		/// <summary>
		/// Get/Set  EquityPercentage
		/// </summary>
		public double EquityPercentage
		{
			set
			{
				// EquityPercentage is stored as given; no scaling to a 0 to 1 or 0 to 100 range
				// happens here, so its range is whatever the producer uses.
				EquityPercentage0 = value;
			}
			
			get
			{
				return EquityPercentage0;
			}
			
		}
		private double EquityPercentage0 = 0;
		/// <summary>
		/// Get/Set  EquityPercentageChange
		/// </summary>
		public double EquityPercentageChange
		{
			set
			{
				EquityPercentageChange0 = value;
			}
			
			get
			{
				return EquityPercentageChange0;
			}
			
		}
		private double EquityPercentageChange0 = 0;
		/// <summary>
		/// Get/Set  InCall
		/// </summary>
		public bool InCall
		{
			set
			{
				// InCall and InPotentialCall are independent flags: setting one neither sets nor
				// clears the other, so both may be true at once.
				InCall0 = value;
			}
			
			get
			{
				return InCall0;
			}
			
		}
		private bool InCall0 = false;
		/// <summary>
		/// Get/Set  InPotentialCall
		/// </summary>
		public bool InPotentialCall
		{
			set
			{
				InPotentialCall0 = value;
			}
			
			get
			{
				return InPotentialCall0;
			}
			
		}
		private bool InPotentialCall0 = false;
		/// <summary>
		/// Get/Set  LongMarginableValue
		/// </summary>
		public double LongMarginableValue
		{
			set
			{
				// LongMarginableValue and ShortMarginableValue are separate fields; nothing here
				// nets one against the other.
				LongMarginableValue0 = value;
			}
			
			get
			{
				return LongMarginableValue0;
			}
			
		}
		private double LongMarginableValue0 = 0;
		/// <summary>
		/// Get/Set  LongMarginableValueChange
		/// </summary>
		public double LongMarginableValueChange
		{
			set
			{
				LongMarginableValueChange0 = value;
			}
			
			get
			{
				return LongMarginableValueChange0;
			}
			
		}
		private double LongMarginableValueChange0 = 0;
		/// <summary>
		/// Get/Set  LongOptionValue
		/// </summary>
		public double LongOptionValue
		{
			set
			{
				// LongOptionValue keeps its sign as given; option values are not folded into the
				// stock values.
				LongOptionValue0 = value;
			}
			
			get
			{
				return LongOptionValue0;
			}
			
		}
		private double LongOptionValue0 = 0;
		/// <summary>
		/// Get/Set  LongOptionValueChange
		/// </summary>
		public double LongOptionValueChange
		{
			set
			{
				LongOptionValueChange0 = value;
			}
			
			get
			{
				return LongOptionValueChange0;
			}
			
		}
		private double LongOptionValueChange0 = 0;
		/// <summary>
		/// Get/Set  LongStockValue
		/// </summary>
		public double LongStockValue
		{
			set
			{
				// LongStockValue and ShortStockValue are stored separately, and nothing here keeps
				// either non-negative.
				LongStockValue0 = value;
			}
			
			get
			{
				return LongStockValue0;
			}
			
		}
		private double LongStockValue0 = 0;
		/// <summary>
		/// Get/Set  LongStockValueChange
		/// </summary>
		public double LongStockValueChange
		{
			set
			{
				LongStockValueChange0 = value;
			}
			
			get
			{
				return LongStockValueChange0;
			}
			
		}
		private double LongStockValueChange0 = 0;
		/// <summary>
		/// Get/Set  MaintenanceCallValue
		/// </summary>
		public double MaintenanceCallValue
		{
			set
			{
				// MaintenanceCallValue and its Change field start at 0 and are copied as a pair in
				// CopyMessageTo.
				MaintenanceCallValue0 = value;
			}
			
			get
			{
				return MaintenanceCallValue0;
			}
			
		}
		private double MaintenanceCallValue0 = 0;
		/// <summary>
		/// Get/Set  MaintenanceCallValueChange
		/// </summary>
		public double MaintenanceCallValueChange
		{
			set
			{
				MaintenanceCallValueChange0 = value;
			}
			
			get
			{
				return MaintenanceCallValueChange0;
			}
			
		}
		private double MaintenanceCallValueChange0 = 0;
		/// <summary>
		/// Get/Set  MaintenanceRequirement
		/// </summary>
		public double MaintenanceRequirement
		{
			set
			{
				// MaintenanceRequirement is not derived from any balance here; it is only as
				// current as the last value the producer set.
				MaintenanceRequirement0 = value;
			}
			
			get
			{
				return MaintenanceRequirement0;
			}
			
		}
		private double MaintenanceRequirement0 = 0;
		/// <summary>
		/// Get/Set  MaintenanceRequirementChange
		/// </summary>
		public double MaintenanceRequirementChange
		{
			set
			{
				MaintenanceRequirementChange0 = value;
			}
			
			get
			{
				return MaintenanceRequirementChange0;
			}
			
		}
		private double MaintenanceRequirementChange0 = 0;
		/// <summary>
		/// Get/Set  MarginBalance
		/// </summary>
		public double MarginBalance
		{
			set
			{
				// MarginBalance is independent of MarginEquity; setting one does not update the
				// other.
				MarginBalance0 = value;
			}
			
			get
			{
				return MarginBalance0;
			}
			
		}
		private double MarginBalance0 = 0;
		/// <summary>
		/// Get/Set  MarginBalanceChange
		/// </summary>
		public double MarginBalanceChange
		{
			set
			{
				MarginBalanceChange0 = value;
			}
			
			get
			{
				return MarginBalanceChange0;
			}
			
		}
		private double MarginBalanceChange0 = 0;
		/// <summary>
		/// Get/Set  MarginEquity
		/// </summary>
		public double MarginEquity
		{
			set
			{
				// MarginEquity defaults to 0 like every double in this class.
				MarginEquity0 = value;
			}
			
			get
			{
				return MarginEquity0;
			}
			
		}
		private double MarginEquity0 = 0;
		/// <summary>
		/// Get/Set  MarginEquityChange
		/// </summary>
		public double MarginEquityChange
		{
			set
			{
				MarginEquityChange0 = value;
			}
			
			get
			{
				return MarginEquityChange0;
			}
			
		}
		private double MarginEquityChange0 = 0;
		/// <summary>
		/// Get/Set  MoneyMarketBalance
		/// </summary>
		public double MoneyMarketBalance
		{
			set
			{
				// MoneyMarketBalance and its Change field are copied in that order, value first.
				MoneyMarketBalance0 = value;
			}
			
			get
			{
				return MoneyMarketBalance0;
			}
			
		}
		private double MoneyMarketBalance0 = 0;
		/// <summary>
		/// Get/Set  MoneyMarketBalanceChange
		/// </summary>
		public double MoneyMarketBalanceChange
		{
			set
			{
				MoneyMarketBalanceChange0 = value;
			}
			
			get
			{
				return MoneyMarketBalanceChange0;
			}
			
		}
		private double MoneyMarketBalanceChange0 = 0;
		/// <summary>
		/// Get/Set  MutualFundValue
		/// </summary>
		public double MutualFundValue
		{
			set
			{
				// MutualFundValue is a plain stored double; no total over the holding values is
				// computed anywhere in this class.
				MutualFundValue0 = value;
			}
			
			get
			{
				return MutualFundValue0;
			}
			
		}
		private double MutualFundValue0 = 0;
		/// <summary>
		/// Get/Set  MutualFundValueChange
		/// </summary>
		public double MutualFundValueChange
		{
			set
			{
				MutualFundValueChange0 = value;
			}
			
			get
			{
				return MutualFundValueChange0;
			}
			
		}
		private double MutualFundValueChange0 = 0;
		/// <summary>
		/// Get/Set  NonMarginableFunds
		/// </summary>
		public double NonMarginableFunds
		{
			set
			{
				// NonMarginableFunds has no Change partner and is copied on its own.
				NonMarginableFunds0 = value;
			}
			
			get
			{
				return NonMarginableFunds0;
			}
			
		}
		private double NonMarginableFunds0 = 0;
		/// <summary>
		/// Get/Set  OptionBuyingPower
		/// </summary>
		public double OptionBuyingPower
		{
			set
			{
				// OptionBuyingPower is stored without reference to OptionTrading or
				// OptTradingAuth; a value here does not imply option trading is allowed.
				OptionBuyingPower0 = value;
			}
			
			get
			{
				return OptionBuyingPower0;
			}
			
		}
		private double OptionBuyingPower0 = 0;
		/// <summary>
		/// Get/Set  PendingDeposits
		/// </summary>
		public double PendingDeposits
		{
			set
			{
				// PendingDeposits and PendingDepositsChange start at 0 and are copied as a pair.
				PendingDeposits0 = value;
			}
			
			get
			{
				return PendingDeposits0;
			}
			
		}
		private double PendingDeposits0 = 0;
		/// <summary>
		/// Get/Set  PendingDepositsChange
		/// </summary>
		public double PendingDepositsChange
		{
			set
			{
				PendingDepositsChange0 = value;
			}
			
			get
			{
				return PendingDepositsChange0;
			}
			
		}
		private double PendingDepositsChange0 = 0;
		/// <summary>
		/// Get/Set  RegulationTCallValue
		/// </summary>
		public double RegulationTCallValue
		{
			set
			{
				// RegulationTCallValue and its Change field follow the same value-then-change
				// pattern as the other call values.
				RegulationTCallValue0 = value;
			}
			
			get
			{
				return RegulationTCallValue0;
			}
			
		}
		private double RegulationTCallValue0 = 0;
		/// <summary>
		/// Get/Set  RegulationTCallValueChange
		/// </summary>
		public double RegulationTCallValueChange
		{
			set
			{
				RegulationTCallValueChange0 = value;
			}
			
			get
			{
				return RegulationTCallValueChange0;
			}
			
		}
		private double RegulationTCallValueChange0 = 0;
		/// <summary>
		/// Get/Set  Reserved
		/// </summary>
		public string Reserved
		{
			set
			{
				// Reserved has no initializer, so it starts as null and callers reading it must
				// handle null.
				Reserved0 = value;
			}
			
			get
			{
				return Reserved0;
			}
			
		}
		private string Reserved0;
		/// <summary>
		/// Get/Set  RoundTrips
		/// </summary>
		public int RoundTrips
		{
			set
			{
				// RoundTrips is an int, so it holds whole counts only; it defaults to 0.
				RoundTrips0 = value;
			}
			
			get
			{
				return RoundTrips0;
			}
			
		}
		private int RoundTrips0 = 0;
		/// <summary>
		/// Get/Set  ShortBalance
		/// </summary>
		public double ShortBalance
		{
			set
			{
				// ShortBalance keeps its sign as given; no convention for the sign of a short
				// balance is applied here.
				ShortBalance0 = value;
			}
			
			get
			{
				return ShortBalance0;
			}
			
		}
		private double ShortBalance0 = 0;
		/// <summary>
		/// Get/Set  ShortBalanceChange
		/// </summary>
		public double ShortBalanceChange
		{
			set
			{
				ShortBalanceChange0 = value;
			}
			
			get
			{
				return ShortBalanceChange0;
			}
			
		}
		private double ShortBalanceChange0 = 0;
		/// <summary>
		/// Get/Set  ShortMarginableValue
		/// </summary>
		public double ShortMarginableValue
		{
			set
			{
				// ShortMarginableValue and its Change field are copied as a pair right after
				// ShortBalanceChange.
				ShortMarginableValue0 = value;
			}
			
			get
			{
				return ShortMarginableValue0;
			}
			
		}
		private double ShortMarginableValue0 = 0;
		/// <summary>
		/// Get/Set  ShortMarginableValueChange
		/// </summary>
		public double ShortMarginableValueChange
		{
			set
			{
				ShortMarginableValueChange0 = value;
			}
			
			get
			{
				return ShortMarginableValueChange0;
			}
			
		}
		private double ShortMarginableValueChange0 = 0;
		/// <summary>
		/// Get/Set  ShortOptionValue
		/// </summary>
		public double ShortOptionValue
		{
			set
			{
				// ShortOptionValue is stored separately from LongOptionValue; nothing here nets
				// them.
				ShortOptionValue0 = value;
			}
			
			get
			{
				return ShortOptionValue0;
			}
			
		}
		private double ShortOptionValue0 = 0;
		/// <summary>
		/// Get/Set  ShortOptionValueChange
		/// </summary>
		public double ShortOptionValueChange
		{
			set
			{
				ShortOptionValueChange0 = value;
			}
			
			get
			{
				return ShortOptionValueChange0;
			}
			
		}
		private double ShortOptionValueChange0 = 0;
		/// <summary>
		/// Get/Set  ShortStockValue
		/// </summary>
		public double ShortStockValue
		{
			set
			{
				// ShortStockValue and its Change field are the last value pair copied before
				// StockBuyingPower.
				ShortStockValue0 = value;
			}
			
			get
			{
				return ShortStockValue0;
			}
			
		}
		private double ShortStockValue0 = 0;
		/// <summary>
		/// Get/Set  ShortStockValueChange
		/// </summary>
		public double ShortStockValueChange
		{
			set
			{
				ShortStockValueChange0 = value;
			}
			
			get
			{
				return ShortStockValueChange0;
			}
			
		}
		private double ShortStockValueChange0 = 0;
		/// <summary>
		/// Get/Set  StockBuyingPower
		/// </summary>
		public double StockBuyingPower
		{
			set
			{
				// StockBuyingPower has no Change partner.
				StockBuyingPower0 = value;
			}
			
			get
			{
				return StockBuyingPower0;
			}
			
		}
		private double StockBuyingPower0 = 0;
		/// <summary>
		/// Get/Set  UnsettledCash
		/// </summary>
		public double UnsettledCash
		{
			set
			{
				// UnsettledCash is the last double copied in CopyMessageTo; the flags and settings
				// follow it.
				UnsettledCash0 = value;
			}
			
			get
			{
				return UnsettledCash0;
			}
			
		}
		private double UnsettledCash0 = 0;
		/// <summary>
		/// Get/Set  AMEXDelayed
		/// </summary>
		public bool AMEXDelayed
		{
			set
			{
				// AMEXDelayed starts the block of flags that all default to false, so a fresh
				// message reports none of them set.
				AMEXDelayed0 = value;
			}
			
			get
			{
				return AMEXDelayed0;
			}
			
		}
		private bool AMEXDelayed0 = false;
		/// <summary>
		/// Get/Set  APEX
		/// </summary>
		public bool APEX
		{
			set
			{
				APEX0 = value;
			}
			
			get
			{
				return APEX0;
			}
			
		}
		private bool APEX0 = false;
		/// <summary>
		/// Get/Set  Associated
		/// </summary>
		public bool Associated
		{
			set
			{
				// Associated is a plain flag; nothing here links it to AccountID.
				Associated0 = value;
			}
			
			get
			{
				return Associated0;
			}
			
		}
		private bool Associated0 = false;
		/// <summary>
		/// Get/Set  Express
		/// </summary>
		public bool Express
		{
			set
			{
				Express0 = value;
			}
			
			get
			{
				return Express0;
			}
			
		}
		private bool Express0 = false;
		/// <summary>
		/// Get/Set  Level1
		/// </summary>
		public bool Level1
		{
			set
			{
				// The backing field Level10 is Level1 with the 0 suffix that each field declared
				// in this class carries, not a separate tenth level.
				Level10 = value;
			}
			
			get
			{
				return Level10;
			}
			
		}
		private bool Level10 = false;
		/// <summary>
		/// Get/Set  Level2
		/// </summary>
		public bool Level2
		{
			set
			{
				// Level2's field is likewise Level20; Level1 and Level2 are independent flags.
				Level20 = value;
			}
			
			get
			{
				return Level20;
			}
			
		}
		private bool Level20 = false;
		/// <summary>
		/// Get/Set  MarginTrading
		/// </summary>
		public bool MarginTrading
		{
			set
			{
				// MarginTrading is stored apart from the margin balances; a value here does not
				// change them.
				MarginTrading0 = value;
			}
			
			get
			{
				return MarginTrading0;
			}
			
		}
		private bool MarginTrading0 = false;
		/// <summary>
		/// Get/Set  NASDAQDelayed
		/// </summary>
		public bool NASDAQDelayed
		{
			set
			{
				NASDAQDelayed0 = value;
			}
			
			get
			{
				return NASDAQDelayed0;
			}
			
		}
		private bool NASDAQDelayed0 = false;
		/// <summary>
		/// Get/Set  NYSEDelayed
		/// </summary>
		public bool NYSEDelayed
		{
			set
			{
				NYSEDelayed0 = value;
			}
			
			get
			{
				return NYSEDelayed0;
			}
			
		}
		private bool NYSEDelayed0 = false;
		/// <summary>
		/// Get/Set  OPRADelayed
		/// </summary>
		public bool OPRADelayed
		{
			set
			{
				// OPRADelayed, like the other Delayed flags, is one independent bool; no two of
				// them are kept exclusive.
				OPRADelayed0 = value;
			}
			
			get
			{
				return OPRADelayed0;
			}
			
		}
		private bool OPRADelayed0 = false;
		/// <summary>
		/// Get/Set  OptDirect
		/// </summary>
		public bool OptDirect
		{
			set
			{
				// OptDirect and StkDirect are separate flags from OptionTrading and StockTrading.
				OptDirect0 = value;
			}
			
			get
			{
				return OptDirect0;
			}
			
		}
		private bool OptDirect0 = false;
		/// <summary>
		/// Get/Set  OptionTrading
		/// </summary>
		public bool OptionTrading
		{
			set
			{
				// OptionTrading is a bool, while OptTradingAuth below is a string; they are stored
				// and copied independently.
				OptionTrading0 = value;
			}
			
			get
			{
				return OptionTrading0;
			}
			
		}
		private bool OptionTrading0 = false;
		/// <summary>
		/// Get/Set  StkDirect
		/// </summary>
		public bool StkDirect
		{
			set
			{
				StkDirect0 = value;
			}
			
			get
			{
				return StkDirect0;
			}
			
		}
		private bool StkDirect0 = false;
		/// <summary>
		/// Get/Set  StockTrading
		/// </summary>
		public bool StockTrading
		{
			set
			{
				// StockTrading defaults to false like the other permission flags.
				StockTrading0 = value;
			}
			
			get
			{
				return StockTrading0;
			}
			
		}
		private bool StockTrading0 = false;
		/// <summary>
		/// Get/Set  StreamingNews
		/// </summary>
		public bool StreamingNews
		{
			set
			{
				// StreamingNews is a plain flag with no side effects when set.
				StreamingNews0 = value;
			}
			
			get
			{
				return StreamingNews0;
			}
			
		}
		private bool StreamingNews0 = false;
		/// <summary>
		/// Get/Set  Unified
		/// </summary>
		public bool Unified
		{
			set
			{
				// Unified is the last of the flags copied in CopyMessageTo.
				Unified0 = value;
			}
			
			get
			{
				return Unified0;
			}
			
		}
		/// <summary>
		/// The fields from here to the end are private to this class.
		/// </summary>
		private bool Unified0 = false;
		
		/// <summary>
		/// Get/Set  OptTradingAuth
		/// </summary>
		public string OptTradingAuth
		{
			set
			{
				// OptTradingAuth is a string that starts as null; no parsing into a flag happens
				// here.
				OptTradingAuth0 = value;
			}
			
			get
			{
				return OptTradingAuth0;
			}
			
		}
		private string OptTradingAuth0;
		/// <summary>
		/// Get/Set  Professional
		/// </summary>
		public string Professional
		{
			set
			{
				// Professional is also a string defaulting to null, not a bool, so its content is
				// whatever the producer supplied.
				Professional0 = value;
			}
			
			get
			{
				return Professional0;
			}
			
		}
		private string Professional0;
		/// <summary>
		/// Get/Set  Timeout
		/// </summary>
		public int Timeout
		{
			set
			{
				// Timeout is an int stored as given; nothing here defines its unit or treats 0
				// specially.
				Timeout0 = value;
			}
			
			get
			{
				return Timeout0;
			}
			
		}
		private int Timeout0 = 0;
	}
}
