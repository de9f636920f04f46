/*
 * Holds an account-status snapshot that extends AccountStatusMessage with a large set of extra
 * account values: cash, margin requirements, liquidity, equity, PnL figures, day-trade counts and
 * a few flags and strings. Every added member is a plain field behind a get/set property, so the
 * class computes nothing; values go in through the setters and come back out unchanged.
 * CopyMessageTo runs the base copy first, which covers account identity, balance, leverage and
 * margin levels, and then assigns each field declared here one by one. The message code is never
 * set in this class, so instances keep the 44 given by the base constructor.
 */
using com.bravoro.zendetro.cache;

namespace com.bravoro.zendetro.message
{
    /// <summary>
    /// Also declared as IIBAccount, so instances can be passed around as that interface as well as
    /// Message or AccountStatusMessage.
    /// </summary>
    public class IBAccountStatusMessage : AccountStatusMessage, IIBAccount
    {
        #region Constructors and introductories
        /// <summary>
        /// Adds nothing to the base constructor, so a new instance starts with Code 44, Leverage 1,
        /// Status 1 and GroupId -1 from the base, and every field declared here at its default: 0
        /// for numbers, false for flags and null for strings.
        /// </summary>
        public IBAccountStatusMessage()
            : base()
        {
        }
        #endregion
        #region Copying
        /// <summary>
        /// msg must be an IBAccountStatusMessage or a subclass; any other Message makes the cast
        /// throw InvalidCastException before anything is written. Values are assigned over whatever
        /// the target held, and the source is left unchanged; string fields are copied by
        /// reference, which is fine because strings are immutable.
        /// </summary>
        public override void CopyMessageTo(Message msg)
        {
            IBAccountStatusMessage msg_ = (IBAccountStatusMessage)msg;
            // The base copy runs first so the inherited fields (customer, account, base currency,
            // balance, leverage, blocked sum, commission id, cross settings and the three margin
            // levels) are on the target before the values below; AccountStatusMessage's copy does
            // not assign Pin, Login, ClientType, Status, GroupName, Role or GroupId.
            base.CopyMessageTo((Message)msg_);
            msg_.fEquityWithLoanValueC = this.fEquityWithLoanValueC;            
            msg_.fEquityWithLoanValue = this.fEquityWithLoanValue;
            // Only this line goes through a property instead of the backing field; the PNL setter
            // just stores FPNL, so the outcome is the same as a direct field copy.
            msg_.PNL = this.PNL;
            msg_.fRegTMarginS = this.fRegTMarginS; 
            msg_.fFutureOptionValue = this.fFutureOptionValue; 
            msg_.fFuturesPNL = this.fFuturesPNL; 
            msg_.fFullInitMarginReqC = this.fFullInitMarginReqC; 
            msg_.fAvailableFundsC = this.fAvailableFundsC; 
            msg_.fBillableC = this.fBillableC; 
            msg_.fFullMaintMarginReqC = this.fFullMaintMarginReqC; 
            msg_.fFullExcessLiquidityS = this.fFullExcessLiquidityS; 
            msg_.fRegTEquity = this.fRegTEquity; 
            msg_.fAccruedCash = this.fAccruedCash; 
            msg_.fSMAS = this.fSMAS; 
            msg_.fExchangeRate = this.fExchangeRate; 
            msg_.fDayTradesRemaining = this.fDayTradesRemaining; 
            msg_.fNetLiquidation = this.fNetLiquidation; 
            msg_.fFullExcessLiquidityC = this.fFullExcessLiquidityC; 
            msg_.fDayTradesRemainingT3 = this.fDayTradesRemainingT3; 
            msg_.fExcessLiquidity = this.fExcessLiquidity; 
            msg_.fStockMarketValue = this.fStockMarketValue; 
            msg_.fCushion = this.fCushion; 
            msg_.fNetLiquidationC = this.fNetLiquidationC; 
            msg_.fLookAheadExcessLiquidityS = this.fLookAheadExcessLiquidityS; 
            msg_.fFullInitMarginReq = this.fFullInitMarginReq; 
            msg_.fFullExcessLiquidity = this.fFullExcessLiquidity; 
            msg_.fRegTEquityS = this.fRegTEquityS; 
            msg_.fFullInitMarginReqS = this.fFullInitMarginReqS; 
            msg_.fSMA = this.fSMA; 
            msg_.fAccruedDividend = this.fAccruedDividend; 
            msg_.fLookAheadInitMarginReq = this.fLookAheadInitMarginReq; 
            msg_.fTotalCashValue = this.fTotalCashValue; 
            msg_.fFullMaintMarginReq = this.fFullMaintMarginReq; 
            msg_.fGrossPositionValueS = this.fGrossPositionValueS; 
            msg_.fNetLiquidationByCurrency = this.fNetLiquidationByCurrency; 
            msg_.fInitMarginReq = this.fInitMarginReq; 
            msg_.fAccountCode = this.fAccountCode; 
            msg_.fFullAvailableFunds = this.fFullAvailableFunds; 
            msg_.fBillableS = this.fBillableS; 
            msg_.fAccountType = this.fAccountType; 
            msg_.fGrossPositionValue = this.fGrossPositionValue; 
            msg_.fLookAheadAvailableFundsS = this.fLookAheadAvailableFundsS; 
            msg_.fUnalteredInitMarginReq = this.fUnalteredInitMarginReq; 
            msg_.fMaintMarginReq = this.fMaintMarginReq; 
            msg_.fLookAheadAvailableFundsC = this.fLookAheadAvailableFundsC; 
            msg_.fLookAheadInitMarginReqS = this.fLookAheadInitMarginReqS; 
            msg_.fFullMaintMarginReqS = this.fFullMaintMarginReqS; 
            msg_.fTotalCashValueS = this.fTotalCashValueS; 
            msg_.fAvailableFunds = this.fAvailableFunds; 
            msg_.fWhatIfPMEnabled = this.fWhatIfPMEnabled; 
            msg_.fCashBalance = this.fCashBalance; 
            msg_.fLookAheadExcessLiquidityC = this.fLookAheadExcessLiquidityC; 
            msg_.fUnrealizedPnL = this.fUnrealizedPnL; 
            msg_.fLookAheadMaintMarginReqC = this.fLookAheadMaintMarginReqC; 
            msg_.fExcessLiquidityS = this.fExcessLiquidityS; 
            msg_.fCurrency = this.fCurrency; 
            msg_.fRealizedPnL = this.fRealizedPnL; 
            msg_.fRegTMargin = this.fRegTMargin; 
            msg_.fMaintMarginReqC = this.fMaintMarginReqC; 
            msg_.fLookAheadNextChange = this.fLookAheadNextChange; 
            msg_.fTotalCashBalance = this.fTotalCashBalance; 
            msg_.fAccruedDividendS = this.fAccruedDividendS; 
            msg_.fBuyingPower = this.fBuyingPower; 
            msg_.fFullAvailableFundsS = this.fFullAvailableFundsS; 
            msg_.fTotalCashValueC = this.fTotalCashValueC; 
            msg_.fAccruedCashC = this.fAccruedCashC; 
            msg_.fAccruedDividendC = this.fAccruedDividendC; 
            msg_.fUnalteredMaintMarginReq = this.fUnalteredMaintMarginReq;             
            msg_.fDayTradesRemainingT4 = this.fDayTradesRemainingT4; 
            msg_.fAccruedCashS = this.fAccruedCashS; 
            msg_.fLookAheadExcessLiquidity = this.fLookAheadExcessLiquidity; 
            msg_.fAvailableFundsS = this.fAvailableFundsS; 
            msg_.fInitMarginReqS = this.fInitMarginReqS; 
            msg_.fLookAheadAvailableFunds = this.fLookAheadAvailableFunds; 
            msg_.fOptionMarketValue = this.fOptionMarketValue; 
            msg_.fInitMarginReqC = this.fInitMarginReqC; 
            msg_.fLookAheadMaintMarginReq = this.fLookAheadMaintMarginReq; 
            msg_.fMaintMarginReqS = this.fMaintMarginReqS; 
            msg_.fExcessLiquidityC = this.fExcessLiquidityC; 
            msg_.fEquityWithLoanValueS = this.fEquityWithLoanValueS; 
            msg_.fDayTradesRemainingT1 = this.fDayTradesRemainingT1; 
            msg_.fDayTradesRemainingT2 = this.fDayTradesRemainingT2; 
            msg_.fLeverageS = this.fLeverageS; 
            msg_.fFullAvailableFundsC = this.fFullAvailableFundsC; 
            msg_.fLookAheadInitMarginReqC = this.fLookAheadInitMarginReqC; 
            msg_.fBillable = this.fBillable; 
            msg_.fLookAheadMaintMarginReqS = this.fLookAheadMaintMarginReqS; 
            msg_.fNetLiquidationS = this.fNetLiquidationS;            
            // The list ends with AccountReady; any field added to this class has to be added here
            // as well, or a copied message keeps that field at its default while the source has a
            // value.
            msg_.fAccountReady = this.fAccountReady;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Backing fields for the properties below. None is validated, none is derived from
        /// another, and no setter in this class writes more than its own field.
        /// </summary>
        private double fEquityWithLoanValueC; 
        private double fRegTMarginS; 
        private double fFutureOptionValue; 
        private double fFuturesPNL; 
        private double fFullInitMarginReqC; 
        private double fAvailableFundsC; 
        private double fBillableC; 
        private double fFullMaintMarginReqC; 
        private double fFullExcessLiquidityS; 
        private double fRegTEquity; 
        private double fAccruedCash; 
        private double fSMAS; 
        private double fExchangeRate; 
        /// <summary>
        /// Day-trade counts are ints, while nearly all money values here are doubles.
        /// </summary>
        private int fDayTradesRemaining;
        private double fNetLiquidation;
        private double fFullExcessLiquidityC;
        private int fDayTradesRemainingT3;
        private double fExcessLiquidity;
        private double fStockMarketValue;
        /// <summary>
        /// Cushion is an int, unlike the liquidity amounts around it, so a fractional source value
        /// has to be converted before it is stored.
        /// </summary>
        private int fCushion;
        private double fNetLiquidationC;
        private double fLookAheadExcessLiquidityS;
        private double fFullInitMarginReq;
        private double fFullExcessLiquidity;
        private double fRegTEquityS;
        private double fFullInitMarginReqS;
        private double fSMA;
        private double fAccruedDividend;
        private double fLookAheadInitMarginReq;
        private double fTotalCashValue;
        private double fFullMaintMarginReq;
        private double fGrossPositionValueS;
        private double fNetLiquidationByCurrency;
        private double fInitMarginReq;
        /// <summary>
        /// AccountCode, AccountType and Currency are the only strings added here; they default to
        /// null.
        /// </summary>
        private string fAccountCode;
        private double fFullAvailableFunds;
        private double fBillableS;
        private string fAccountType;
        private double fGrossPositionValue;
        private double fLookAheadAvailableFundsS;
        private double fUnalteredInitMarginReq;
        private double fMaintMarginReq;
        private double fLookAheadAvailableFundsC;
        private double fLookAheadInitMarginReqS;
        private double fFullMaintMarginReqS;
        private double fTotalCashValueS;
        private double fAvailableFunds;
        private bool fWhatIfPMEnabled;
        private double fCashBalance;
        private double fLookAheadExcessLiquidityC;
        private double fUnrealizedPnL;
        private double fLookAheadMaintMarginReqC;
        private double fExcessLiquidityS;
        private string fCurrency;
        private double fRealizedPnL;
        private double fRegTMargin;
        private double fMaintMarginReqC;
        private int fLookAheadNextChange;
        private double fTotalCashBalance;
        private double fAccruedDividendS;
        private double fBuyingPower;
        private double fFullAvailableFundsS;
        private double fTotalCashValueC;
        private double fAccruedCashC;
        private double fAccruedDividendC;
        private double fUnalteredMaintMarginReq;
        private double fEquityWithLoanValue;
        /// <summary>
        /// FPNL is a bool, not an amount, even though its neighbours are doubles.
        /// </summary>
        private bool FPNL;
        private int fDayTradesRemainingT4;
        private double fAccruedCashS;
        private double fLookAheadExcessLiquidity;
        private double fAvailableFundsS;
        private double fInitMarginReqS;
        private double fLookAheadAvailableFunds;
        private double fOptionMarketValue;
        private double fInitMarginReqC;
        private double fLookAheadMaintMarginReq;
        private double fMaintMarginReqS;
        private double fExcessLiquidityC;
        private double fEquityWithLoanValueS;
        private int fDayTradesRemainingT1;
        private  int fDayTradesRemainingT2;
        private double fLeverageS;
        private double fFullAvailableFundsC;
        private double fLookAheadInitMarginReqC;
        private double fBillable;
        private double fLookAheadMaintMarginReqS;
        private double fNetLiquidationS;
        private bool fAccountReady;

        /// <summary>
        /// Stores any double as given, including negative values or NaN; no range check is made in
        /// this class.
        /// </summary>
        public double EquityWithLoanValueC
        {
	        get { return fEquityWithLoanValueC;}
	        set { fEquityWithLoanValueC = value;}
        }

        /// <summary>
        /// Separate field from RegTMargin and has no computed relation to it here.
        /// </summary>
        public double RegTMarginS
        {
            get { return fRegTMarginS; }
            set { fRegTMarginS = value; }
        }

        public double FutureOptionValue
        {
            get { return fFutureOptionValue; }
            set { fFutureOptionValue = value; }
        }

        /// <summary>
        /// FuturesPNL is a double amount and is unrelated to the bool PNL property further down.
        /// </summary>
        public double FuturesPNL
        {
            get { return fFuturesPNL; }
            set { fFuturesPNL = value; }
        }

        /// <summary>
        /// One of several initial-margin fields (InitMarginReq, Full, LookAhead, Unaltered and
        /// their C and S variants); each is stored on its own and none is summed or compared here.
        /// </summary>
        public double FullInitMarginReqC
        {
            get { return fFullInitMarginReqC; }
            set { fFullInitMarginReqC = value; }
        }

        /// <summary>
        /// AvailableFunds, its C and S variants and the Full and LookAhead forms are independent
        /// values; setting one never updates another.
        /// </summary>
        public double AvailableFundsC
        {
            get { return fAvailableFundsC; }
            set { fAvailableFundsC = value; }
        }

        /// <summary>
        /// Billable, BillableC and BillableS are three separate fields copied independently.
        /// </summary>
        public double BillableC
        {
            get { return fBillableC; }
            set { fBillableC = value; }
        }

        /// <summary>
        /// One of the maintenance-margin fields; nothing here relates it to the inherited int
        /// MarginLevel, WarningLevel or TradingLevel.
        /// </summary>
        public double FullMaintMarginReqC
        {
            get { return fFullMaintMarginReqC; }
            set { fFullMaintMarginReqC = value; }
        }

        public double FullExcessLiquidityS
        {
            get { return fFullExcessLiquidityS; }
            set { fFullExcessLiquidityS = value; }
        }

        /// <summary>
        /// RegTEquity and RegTEquityS are separate values; neither is derived from
        /// EquityWithLoanValue.
        /// </summary>
        public double RegTEquity
        {
            get { return fRegTEquity; }
            set { fRegTEquity = value; }
        }

        /// <summary>
        /// AccruedCash and its C and S variants are stored on their own; nothing adds them into
        /// TotalCashValue.
        /// </summary>
        public double AccruedCash
        {
            get { return fAccruedCash; }
            set { fAccruedCash = value; }
        }

        /// <summary>
        /// SMAS is kept separately from SMA; both are plain doubles.
        /// </summary>
        public double SMAS
        {
            get { return fSMAS; }
            set { fSMAS = value; }
        }

        /// <summary>
        /// Stored as given; no other field in this class is multiplied or converted by this rate.
        /// </summary>
        public double ExchangeRate
        {
            get { return fExchangeRate; }
            set { fExchangeRate = value; }
        }

        /// <summary>
        /// DayTradesRemaining and the T1 to T4 variants are five independent int counts; a negative
        /// count is accepted as is.
        /// </summary>
        public int DayTradesRemaining
        {
            get { return fDayTradesRemaining; }
            set { fDayTradesRemaining = value; }
        }

        /// <summary>
        /// NetLiquidation, NetLiquidationC, NetLiquidationS and NetLiquidationByCurrency are four
        /// independent fields; none of them is computed from positions or cash here.
        /// </summary>
        public double NetLiquidation
        {
            get { return fNetLiquidation; }
            set { fNetLiquidation = value; }
        }

        public double FullExcessLiquidityC
        {
            get { return fFullExcessLiquidityC; }
            set { fFullExcessLiquidityC = value; }
        }

        /// <summary>
        /// Independent of DayTradesRemaining; setting this value leaves the other day-trade counts
        /// unchanged.
        /// </summary>
        public int DayTradesRemainingT3
        {
            get { return fDayTradesRemainingT3; }
            set { fDayTradesRemainingT3 = value; }
        }

        /// <summary>
        /// ExcessLiquidity has C, S, Full and LookAhead variants, each an independent value with no
        /// relation enforced here.
        /// </summary>
        public double ExcessLiquidity
        {
            get { return fExcessLiquidity; }
            set { fExcessLiquidity = value; }
        }

        /// <summary>
        /// StockMarketValue, OptionMarketValue and FutureOptionValue are separate amounts;
        /// GrossPositionValue is not built from them in this class.
        /// </summary>
        public double StockMarketValue
        {
            get { return fStockMarketValue; }
            set { fStockMarketValue = value; }
        }

        /// <summary>
        /// Int value; see the field note on conversion before setting.
        /// </summary>
        public int Cushion
        {
            get { return fCushion; }
            set { fCushion = value; }
        }

        public double NetLiquidationC
        {
            get { return fNetLiquidationC; }
            set { fNetLiquidationC = value; }
        }

        /// <summary>
        /// LookAhead values are stored next to the current ones; nothing here compares them or uses
        /// LookAheadNextChange to switch between them.
        /// </summary>
        public double LookAheadExcessLiquidityS
        {
            get { return fLookAheadExcessLiquidityS; }
            set { fLookAheadExcessLiquidityS = value; }
        }

        public double FullInitMarginReq
        {
            get { return fFullInitMarginReq; }
            set { fFullInitMarginReq = value; }
        }

        public double FullExcessLiquidity
        {
            get { return fFullExcessLiquidity; }
            set { fFullExcessLiquidity = value; }
        }

        /// <summary>
        /// Separate from RegTEquity; both are copied independently.
        /// </summary>
        public double RegTEquityS
        {
            get { return fRegTEquityS; }
            set { fRegTEquityS = value; }
        }

        public double FullInitMarginReqS
        {
            get { return fFullInitMarginReqS; }
            set { fFullInitMarginReqS = value; }
        }

        /// <summary>
        /// Stored as given; SMA and SMAS are not kept in step by this class.
        /// </summary>
        public double SMA
        {
            get { return fSMA; }
            set { fSMA = value; }
        }


        /// <summary>
        /// AccruedDividend and its C and S variants are separate fields.
        /// </summary>
        public double AccruedDividend
        {
            get { return fAccruedDividend; }
            set { fAccruedDividend = value; }
        }

        public double LookAheadInitMarginReq
        {
            get { return fLookAheadInitMarginReq; }
            set { fLookAheadInitMarginReq = value; }
        }

        /// <summary>
        /// TotalCashValue, TotalCashBalance and CashBalance are three independent fields here; none
        /// is derived from the inherited float Balance.
        /// </summary>
        public double TotalCashValue
        {
            get { return fTotalCashValue; }
            set { fTotalCashValue = value; }
        }

        /// <summary>
        /// Maintenance-margin variant stored on its own; nothing here checks it against
        /// FullInitMarginReq.
        /// </summary>
        public double FullMaintMarginReq
        {
            get { return fFullMaintMarginReq; }
            set { fFullMaintMarginReq = value; }
        }

        /// <summary>
        /// GrossPositionValue and GrossPositionValueS are separate values copied independently.
        /// </summary>
        public double GrossPositionValueS
        {
            get { return fGrossPositionValueS; }
            set { fGrossPositionValueS = value; }
        }

        /// <summary>
        /// A single double, not a per-currency table; only one value can be held at a time.
        /// </summary>
        public double NetLiquidationByCurrency
        {
            get { return fNetLiquidationByCurrency; }
            set { fNetLiquidationByCurrency = value; }
        }

        public double InitMarginReq
        {
            get { return fInitMarginReq; }
            set { fInitMarginReq = value; }
        }

        /// <summary>
        /// Independent of the inherited BstrAccount; FullAccString, Login, Pin and ToString all use
        /// BstrAccount and BstrCustomer, never this value.
        /// </summary>
        public string AccountCode
        {
            get { return fAccountCode; }
            set { fAccountCode = value; }
        }

        public double FullAvailableFunds
        {
            get { return fFullAvailableFunds; }
            set { fFullAvailableFunds = value; }
        }

        public double BillableS
        {
            get { return fBillableS; }
            set { fBillableS = value; }
        }

        /// <summary>
        /// A free string with default null; it is unrelated to the inherited int ClientType.
        /// </summary>
        public string AccountType
        {
            get { return fAccountType; }
            set { fAccountType = value; }
        }

        public double GrossPositionValue
        {
            get { return fGrossPositionValue; }
            set { fGrossPositionValue = value; }
        }

        public double LookAheadAvailableFundsS
        {
            get { return fLookAheadAvailableFundsS; }
            set { fLookAheadAvailableFundsS = value; }
        }

        /// <summary>
        /// UnalteredInitMarginReq and UnalteredMaintMarginReq are stored alongside the other margin
        /// fields with no relation enforced.
        /// </summary>
        public double UnalteredInitMarginReq
        {
            get { return fUnalteredInitMarginReq; }
            set { fUnalteredInitMarginReq = value; }
        }

        public double MaintMarginReq
        {
            get { return fMaintMarginReq; }
            set { fMaintMarginReq = value; }
        }

        public double LookAheadAvailableFundsC
        {
            get { return fLookAheadAvailableFundsC; }
            set { fLookAheadAvailableFundsC = value; }
        }

        public double LookAheadInitMarginReqS
        {
            get { return fLookAheadInitMarginReqS; }
            set { fLookAheadInitMarginReqS = value; }
        }

        public double FullMaintMarginReqS
        {
            get { return fFullMaintMarginReqS; }
            set { fFullMaintMarginReqS = value; }
        }

        public double TotalCashValueS
        {
            get { return fTotalCashValueS; }
            set { fTotalCashValueS = value; }
        }

        /// <summary>
        /// Plain stored value; nothing in this class recalculates it from margin or liquidation
        /// values.
        /// </summary>
        public double AvailableFunds
        {
            get { return fAvailableFunds; }
            set { fAvailableFunds = value; }
        }

        /// <summary>
        /// Bool flag, false by default; no member of this class reads it.
        /// </summary>
        public bool WhatIfPMEnabled
        {
            get { return fWhatIfPMEnabled; }
            set { fWhatIfPMEnabled = value; }
        }

        /// <summary>
        /// Independent of TotalCashBalance and the inherited Balance.
        /// </summary>
        public double CashBalance
        {
            get { return fCashBalance; }
            set { fCashBalance = value; }
        }

        public double LookAheadExcessLiquidityC
        {
            get { return fLookAheadExcessLiquidityC; }
            set { fLookAheadExcessLiquidityC = value; }
        }

        /// <summary>
        /// UnrealizedPnL and RealizedPnL are separate doubles; neither one updates the bool PNL
        /// flag.
        /// </summary>
        public double UnrealizedPnL
        {
            get { return fUnrealizedPnL; }
            set { fUnrealizedPnL = value; }
        }

        public double LookAheadMaintMarginReqC
        {
            get { return fLookAheadMaintMarginReqC; }
            set { fLookAheadMaintMarginReqC = value; }
        }

        public double ExcessLiquidityS
        {
            get { return fExcessLiquidityS; }
            set { fExcessLiquidityS = value; }
        }

        /// <summary>
        /// Separate from the inherited BaseCurrency; neither property reads or writes the other, so
        /// they can disagree.
        /// </summary>
        public string Currency
        {
            get { return fCurrency; }
            set { fCurrency = value; }
        }

        public double RealizedPnL
        {
            get { return fRealizedPnL; }
            set { fRealizedPnL = value; }
        }

        /// <summary>
        /// RegTMargin and RegTMarginS are independent fields.
        /// </summary>
        public double RegTMargin
        {
            get { return fRegTMargin; }
            set { fRegTMargin = value; }
        }

        public double MaintMarginReqC
        {
            get { return fMaintMarginReqC; }
            set { fMaintMarginReqC = value; }
        }

        /// <summary>
        /// An int, unlike the LookAhead amounts, which are doubles; nothing in this class
        /// interprets it.
        /// </summary>
        public int LookAheadNextChange
        {
            get { return fLookAheadNextChange; }
            set { fLookAheadNextChange = value; }
        }

        public double TotalCashBalance
        {
            get { return fTotalCashBalance; }
            set { fTotalCashBalance = value; }
        }

        public double AccruedDividendS
        {
            get { return fAccruedDividendS; }
            set { fAccruedDividendS = value; }
        }

        /// <summary>
        /// Stored as given; it is not derived from AvailableFunds or the inherited Leverage.
        /// </summary>
        public double BuyingPower
        {
            get { return fBuyingPower; }
            set { fBuyingPower = value; }
        }

        public double FullAvailableFundsS
        {
            get { return fFullAvailableFundsS; }
            set { fFullAvailableFundsS = value; }
        }

        public double TotalCashValueC
        {
            get { return fTotalCashValueC; }
            set { fTotalCashValueC = value; }
        }

        public double AccruedCashC
        {
            get { return fAccruedCashC; }
            set { fAccruedCashC = value; }
        }

        public double AccruedDividendC
        {
            get { return fAccruedDividendC; }
            set { fAccruedDividendC = value; }
        }

        /// <summary>
        /// Plain maintenance-margin variant; see UnalteredInitMarginReq.
        /// </summary>
        public double UnalteredMaintMarginReq
        {
            get { return fUnalteredMaintMarginReq; }
            set { fUnalteredMaintMarginReq = value; }
        }

        /// <summary>
        /// EquityWithLoanValue, EquityWithLoanValueC and EquityWithLoanValueS are three independent
        /// fields.
        /// </summary>
        public double EquityWithLoanValue
        {
            get { return fEquityWithLoanValue; }
            set { fEquityWithLoanValue = value; }
        }

        /// <summary>
        /// A bool backed by FPNL rather than an amount; the PnL amounts are RealizedPnL,
        /// UnrealizedPnL and FuturesPNL.
        /// </summary>
        public bool PNL
        {
            get { return FPNL; }
            set { FPNL = value; }
        }

        /// <summary>
        /// Fourth of the day-trade variant counts; copied like the others.
        /// </summary>
        public int DayTradesRemainingT4
        {
            get { return fDayTradesRemainingT4; }
            set { fDayTradesRemainingT4 = value; }
        }

        public double AccruedCashS
        {
            get { return fAccruedCashS; }
            set { fAccruedCashS = value; }
        }

        public double LookAheadExcessLiquidity
        {
            get { return fLookAheadExcessLiquidity; }
            set { fLookAheadExcessLiquidity = value; }
        }

        public double AvailableFundsS
        {
            get { return fAvailableFundsS; }
            set { fAvailableFundsS = value; }
        }

        public double InitMarginReqS
        {
            get { return fInitMarginReqS; }
            set { fInitMarginReqS = value; }
        }

        /// <summary>
        /// LookAhead available funds; its C and S variants are kept in separate fields.
        /// </summary>
        public double LookAheadAvailableFunds
        {
            get { return fLookAheadAvailableFunds; }
            set { fLookAheadAvailableFunds = value; }
        }

        /// <summary>
        /// Stored as given; not included in any total here.
        /// </summary>
        public double OptionMarketValue
        {
            get { return fOptionMarketValue; }
            set { fOptionMarketValue = value; }
        }

        public double InitMarginReqC
        {
            get { return fInitMarginReqC; }
            set { fInitMarginReqC = value; }
        }

        public double LookAheadMaintMarginReq
        {
            get { return fLookAheadMaintMarginReq; }
            set { fLookAheadMaintMarginReq = value; }
        }

        public double MaintMarginReqS
        {
            get { return fMaintMarginReqS; }
            set { fMaintMarginReqS = value; }
        }

        public double ExcessLiquidityC
        {
            get { return fExcessLiquidityC; }
            set { fExcessLiquidityC = value; }
        }

        public double EquityWithLoanValueS
        {
            get { return fEquityWithLoanValueS; }
            set { fEquityWithLoanValueS = value; }
        }

        /// <summary>
        /// First of the day-trade variant counts; each variant is set independently of
        /// DayTradesRemaining.
        /// </summary>
        public int DayTradesRemainingT1
        {
            get { return fDayTradesRemainingT1; }
            set { fDayTradesRemainingT1 = value; }
        }

        public int DayTradesRemainingT2
        {
            get { return fDayTradesRemainingT2; }
            set { fDayTradesRemainingT2 = value; }
        }

        /// <summary>
        /// A double kept separately from the inherited int Leverage; setting one leaves the other
        /// unchanged, and CopyMessageTo carries both.
        /// </summary>
        public double LeverageS
        {
            get { return fLeverageS; }
            set { fLeverageS = value; }
        }

        public double FullAvailableFundsC
        {
            get { return fFullAvailableFundsC; }
            set { fFullAvailableFundsC = value; }
        }

        public double LookAheadInitMarginReqC
        {
            get { return fLookAheadInitMarginReqC; }
            set { fLookAheadInitMarginReqC = value; }
        }

        /// <summary>
        /// Base Billable value, alongside BillableC and BillableS.
        /// </summary>
        public double Billable
        {
            get { return fBillable; }
            set { fBillable = value; }
        }

        public double LookAheadMaintMarginReqS
        {
            get { return fLookAheadMaintMarginReqS; }
            set { fLookAheadMaintMarginReqS = value; }
        }

        /// <summary>
        /// Third NetLiquidation variant; see NetLiquidation.
        /// </summary>
        public double NetLiquidationS
        {
            get { return fNetLiquidationS; }
            set { fNetLiquidationS = value; }
        }

        /// <summary>
        /// Bool flag, false on a new instance; nothing in this class sets it, so it stays false
        /// until a caller assigns it or a copy brings it over.
        /// </summary>
        public bool AccountReady
        {
            get { return fAccountReady; }
            set { fAccountReady = value; }
        }
        #endregion
    }
}
