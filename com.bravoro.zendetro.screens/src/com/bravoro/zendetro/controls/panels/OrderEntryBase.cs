/*
 * Holds the parameters of one order being entered, validates them, asks the user to confirm and
 * sends the order through the account's OrderExecutor. State lives in private fields behind
 * virtual properties; SetDefaultParams fills them at construction. PrepareData normalises those
 * values, writes them back, builds ConfirmMessage and returns a Hashtable of the order.
 * SubmitOrder then reads the properties, confirms and submits per account, and reports progress
 * through the OnProcessStage and BlockControl events until OrderCallBack reports the server reply.
 * The panel runs on either one BaseDataCache or a MultiDataCache; many lookups try baseDataCache
 * first and fall back to multiDataCache. Further helpers list accounts, routes, order types and
 * durations, and compute per-control settings for subclasses.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using System.Resources;

using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.util;
using com.bravoro.zendetro.controls.element;
using com.bravoro.zendetro.controls.screen;
using com.bravoro.zendetro.commons.connection;
using com.bravoro.zendetro.cash.indicators;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.xmlmessage;

namespace com.bravoro.zendetro.controls.panels
{
    /// <summary>
    /// Base control for order-entry panels. Subclasses override the virtual properties and the
    /// empty hooks (Populate, SetSymbol, ApplyControlsParamsTable and others) to bind them to real
    /// controls. The ICaller member callBack is empty here.
    /// </summary>
    public class OrderEntryBase : UserControl, ICaller
    {
        /// <summary>
        /// Signature of HeightChanged, which SetPanelHeight raises with the size it is given.
        /// </summary>
        public delegate void OEHeigthChanged(Size s);

        /// <summary>
        /// Keys of the Hashtable that PrepareData builds and that SubmitOrder(Hashtable),
        /// GetConfirmMessage and Parse read back. The readers unbox each value to an exact type,
        /// such as int for lBuySell and double for lVolume. A value stored under a different
        /// numeric type throws InvalidCastException, and a missing value-type entry throws on the
        /// unboxing of null.
        /// </summary>
        public const string VALUE_OPERATION = "lBuySell";
        public const string VALUE_AMOUNT = "lVolume";
        public const string VALUE_SYMBOL = "bstrSymbol";
        public const string VALUE_PRICE = "dPrice";
        public const string VALUE_STOPPRICE = "dStopPrice";
        public const string VALUE_DURATION = "lTif";
        public const string VALUE_ORDERTYPE = "lOrdType";
        public const string VALUE_QTYSHOW = "lDisplayQty";
        public const string VALUE_ACCOUNT = "pAcc";
        public const string VALUE_ROUTE = "bstrMarket";
        public const string VALUE_PREF = "bstrPrefMMID";
        public const string VALUE_PRICEOTHER = "dPriceOther";
        public const string VALUE_PRCEOTHER2 = "dPriceOther2";
        public const string VALUE_TIMEACTIVATE = "timeActivate";
        public const string VALUE_TIMEEXPIRE = "timeExpire";
        public const string VALUE_EXPMONTH = "lExpMonth";
        public const string VALUE_EXPYEAR = "lExpYear";
        public const string VALUE_EXPDAY = "lExpDay";
        public const string VALUE_STRIKEPRICE = "dStrikePrice";
        public const string VALUE_CONDTYPE = "lCondType";
        public const string VALUE_PRICEVSSPEED = "lPriceVsSpeed";
        public const string VALUE_BOUNDORDER = "bstrBoundTo";
        public const string VALUE_CONFIRMMESSAGE = "confirmMessage";
        public const string VALUE_STOPLOSS = "slPrice";
        public const string VALUE_TAKEPROFIT = "tpPrice";
        public const string VALUE_RANGE = "range";

        public const string RANGE_DISABLED = "Disabled";
        public const string RANGE_DEFAULT = "Default";
        public const string RANGE_CUSTOM = "Custom";

        public const string ONE_CLICK_TRADING = "oneClickTrading";

        /// <summary>
        /// Keys of the dictionary returned by GetControlsParamsTable. That method always adds an
        /// entry for every one of these names, so subclasses can index the dictionary without
        /// checking first.
        /// </summary>
        public const string CONTROL_SYMBOLS_COMBO = "SymbolsCombo";
        public const string CONTROL_ACCOUNTS_COMBO = "AccountsCombo";
        public const string CONTROL_ROUTES_COMBO = "RoutesCombo";
        public const string CONTROL_TIFF_COMBO = "TiffCombo";

        public const string CONTROL_QUANTITY_NUMERIC = "Quantity";
        public const string CONTROL_PRICE_NUMERIC = "Price";
        public const string CONTROL_STOPPRICE_NUMERIC = "StopPrice";
        public const string CONTROL_TRAILOFFSET_NUMERIC = "TrailOffset";
        public const string CONTROL_DISCPRICE_NUMERIC = "DiscPrice";
        public const string CONTROL_SHOWQTY_NUMERIC = "ShowQty";

		public const string CONTROL_VWAP_PANEL = "VWAPPanel";
        public const string CONTROL_TIMETRIGGER_PANEL = "TimeTriggerPanel";
        public const string CONTROL_BUY_BUTTON = "BuyButton";
        public const string CONTROL_SELL_BUTTON = "SellButton";
        public const string CONTROL_RANGE_COMBO = "RangeCombo";
        public const string CONTROL_HAVE_POSITION = "havePosition";
        public const string CONTROL_HAVE_ORDER = "haveOrder";

        /// <summary>
        /// The base class reports no template; subclasses that belong to a template override this.
        /// </summary>
        public virtual OrderEntryTemplatesID OrderEntryTemplateID { get { return OrderEntryTemplatesID.None; } }

        /// <summary>
        /// The two cache constructors set only one of these fields; the parameterless constructor
        /// sets neither, nor sessionSettings. Methods that dereference baseDataCache without a null
        /// check, such as GetRoutes, GetInstrumentTypesList, GetActiveOrdersList, SelectedMarket
        /// and CancelOrder, need a panel built with a BaseDataCache.
        /// </summary>
        protected BaseDataCache baseDataCache;
        protected MultiDataCache multiDataCache;
        protected SessionSettings sessionSettings;

        // Parameters
        private string m_account;
        private string m_route;
        private string m_symbol;
        private int m_lBuySell;
        /// <summary>
        /// Backs BoundOrder, not an account. SetDefaultParams stores "-1" here, and
        /// SubmitOrder(object) sends "-1" whenever this is null or empty.
        /// </summary>
        private string m_pAcc;
        private int lDuration;
        private int lOrderType;
        private string instrType;
        private int priceVsSpeed;
        /// <summary>
        /// Backs Amount. Whether the number is in lots or in units depends on
        /// sessionSettings.ShowLots, which the cache conversion methods take into account.
        /// SubmitOrder(object) passes this field straight to ShowGroupCoefficientsScreen.
        /// </summary>
        private double m_lQty;
        private int m_lQtyShow;
        private double m_dPrice;
        private double m_dStopPrice;
        /// <summary>
        /// Activation and expiry times are kept as long values. PrepareData always writes 0 into
        /// TimeExpire.
        /// </summary>
        private long m_timeActivate;
        private long m_timeExpire;
        private int m_lExpDay;
        private int m_lExpMonth;
        private int m_lExpYear;
        private double m_dStrikePrice;
        private double dPriceOther;
        private double dPriceOther2;
        private int m_lCondType;
        private string m_bstrPrefMMID;
        private string confirmMessage = "";
        private string comment = "";
        /// <summary>
        /// Sent as the stop-loss and take-profit values. m_dSLOffset is also sent as the trailing
        /// offset when TraillingStop is set.
        /// </summary>
        private double m_dTPOffset;
        private double m_dSLOffset;
        private bool m_hedge;
        /// <summary>
        /// Starts at -2 from SetDefaultParams. SubmitOrder(Hashtable) and GetConfirmMessage also
        /// pass -2 instead of reading this.
        /// </summary>
        private int m_lRange;
        private bool m_traillingStop;

        /// <summary>
        /// A second account selection that is handed to OrderExecutor.ProcessAccount together with
        /// Account. ClosePositionForSymbol uses it when Account does not resolve.
        /// </summary>
        public string MultyAccount;

        /// <summary>
        /// While true, the Symbol, Account and Route change events are not raised; HeightChanged is
        /// not affected.
        /// </summary>
        protected bool LockEvents;

        /// <summary>
        /// Each property is virtual and in the base class only stores its value, so a subclass can
        /// mirror it into a control. Code in this class always reads through the property, apart
        /// from a few direct field reads in SubmitOrder(object) and GetControlsParamsTable.
        /// </summary>
        public virtual string Account
        {
            get { return this.m_account; }
            set { this.m_account = value; }

        }

        public virtual string Route
        {
            get { return this.m_route; }
            set { this.m_route = value; }
        }

        public virtual string Symbol
        {
            get { return this.m_symbol; }
            set { this.m_symbol = value; }
        }

        public virtual int Operation
        {
            get { return this.m_lBuySell; }
            set { this.m_lBuySell = value; }
        }

        /// <summary>
        /// The bound-order id is stored in the field named m_pAcc.
        /// </summary>
        public virtual string BoundOrder
        {
            get { return this.m_pAcc; }
            set { this.m_pAcc = value; }
        }

        public virtual int Duration
        {
            get { return this.lDuration; }
            set { this.lDuration = value; }
        }

        public virtual int OrderType
        {
            get { return this.lOrderType; }
            set { this.lOrderType = value; }
        }

        public virtual string InstrumentType
        {
            get { return this.instrType; }
            set { this.instrType = value; }
        }

        public virtual int PriceVsSpeed
        {
            get { return this.priceVsSpeed; }
            set { this.priceVsSpeed = value; }
        }

        /// <summary>
        /// A double, so fractional lot quantities can be held.
        /// </summary>
        public virtual double Amount
        {
            get { return this.m_lQty; }
            set { this.m_lQty = value; }
        }

        public virtual int QtyShow
        {
            get { return this.m_lQtyShow; }
            set { this.m_lQtyShow = value; }
        }

        public virtual double Price
        {
            get { return this.m_dPrice; }
            set { this.m_dPrice = value; }
        }

        public virtual double StopPrice
        {
            get { return this.m_dStopPrice; }
            set { this.m_dStopPrice = value; }
        }

        public virtual long TimeActivate
        {
            get { return this.m_timeActivate; }
            set { this.m_timeActivate = value; }
        }

        public virtual long TimeExpire
        {
            get { return this.m_timeExpire; }
            set { this.m_timeExpire = value; }
        }

        public virtual int ExpDay
        {
            get { return this.m_lExpDay; }
            set { this.m_lExpDay = value; }
        }

        public virtual int ExpMonth
        {
            get { return this.m_lExpMonth; }
            set { this.m_lExpMonth = value; }
        }

        public virtual int ExpYear
        {
            get { return this.m_lExpYear; }
            set { this.m_lExpYear = value; }
        }

        public virtual double StrikePrice
        {
            get { return this.m_dStrikePrice; }
            set { this.m_dStrikePrice = value; }

        }

        public virtual double PriceOther
        {
            get { return this.dPriceOther; }
            set { this.dPriceOther = value; }
        }

        public virtual double PriceOther2
        {
            get { return this.dPriceOther2; }
            set { this.dPriceOther2 = value; }
        }

        public virtual int CondType
        {
            get { return this.m_lCondType; }
            set { this.m_lCondType = value; }
        }

        public virtual string Pref
        {
            get { return this.m_bstrPrefMMID; }
            set { this.m_bstrPrefMMID = value; }
        }

        public virtual string ConfirmMessage
        {
            get { return this.confirmMessage; }
            set { this.confirmMessage = value; }
        }

        public virtual string Comment
        {
            get { return this.comment; }
            set { this.comment = value; }
        }

        public virtual double TpOffset
        {
            get { return this.m_dTPOffset; }
            set { this.m_dTPOffset = value; }
        }

        public virtual double SlOffset
        {
            get { return this.m_dSLOffset; }
            set { this.m_dSLOffset = value; }
        }

        public virtual bool Hedge
        {
            get { return m_hedge; }
            set { m_hedge = value; }
        }

        public virtual int Range
        {
            get { return m_lRange; }
            set { m_lRange = value; }
        }

        public virtual bool TraillingStop
        {
            get { return m_traillingStop; }
            set { m_traillingStop = value; }
        }

        /// <summary>
        /// isAllowableOrdType returns this value for straddle and strangle types, so only
        /// subclasses that return true offer those types.
        /// </summary>
        public virtual bool IsOption()
        {
            return false;
        }

        /// <summary>
        /// Read only when SubmitOrder(object) gets null and Utils.confirmOrderCreate is set.
        /// Setting it false then sends without a dialog.
        /// </summary>
        public bool showConfirmation = true;

        /// <summary>
        /// Multi-cache constructor. It subscribes to OnAddInstrumentEvent, and the cache keeps a
        /// reference to this panel through that handler until Destroy removes it.
        /// </summary>
        public OrderEntryBase(MultiDataCache multiDataCache, SessionSettings sessionSettings)
        {
            this.multiDataCache = multiDataCache;
            this.sessionSettings = sessionSettings;
            // SetDefaultParams is virtual and is called from the base constructor, so an override
            // runs before the derived class's constructor body and cannot rely on fields that body
            // sets.
            SetDefaultParams();

            multiDataCache.OnAddInstrumentEvent += new OnAddInstrumentDelegate(OnAddInstrumentEvent);
        }

        /// <summary>
        /// May be called on a cache thread. BeginInvoke queues the same method on the UI thread
        /// without waiting, and that second pass calls the hook with only the instrument; the cache
        /// argument is dropped.
        /// </summary>
        void OnAddInstrumentEvent(BaseDataCache _cache, IInstrument instr)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new OnAddInstrumentDelegate(OnAddInstrumentEvent), _cache, instr);
            }
            else
            {
                OnAddInstrumentDelegate(instr);
            }
        }

        /// <summary>
        /// Hook for subclasses to react to a newly added instrument; it always runs on the UI
        /// thread.
        /// </summary>
        public virtual void OnAddInstrumentDelegate(IInstrument instr)
        {
        }

        /// <summary>
        /// Single-cache constructor. It does not subscribe to instrument events, so Destroy has
        /// nothing to detach for such a panel.
        /// </summary>
        public OrderEntryBase(BaseDataCache baseDataCache, SessionSettings sessionSettings)
        {
            this.baseDataCache = baseDataCache;
            this.sessionSettings = sessionSettings;
            SetDefaultParams();
        }

        /// <summary>
        /// Leaves both caches and sessionSettings null and skips SetDefaultParams, so Symbol stays
        /// null and PrepareData returns null at once.
        /// </summary>
        public OrderEntryBase()
        {
        }

        /// <summary>
        /// Resets the order to a buy, with Immediate duration, the manual order type, a display
        /// quantity of 100, a PriceVsSpeed of 5, BoundOrder "-1" and Range -2. Route becomes ""
        /// rather than null, and PrepareRoute only fills in a route when Route is null.
        /// </summary>
        public virtual void SetDefaultParams()
        {
            this.Symbol = "";
            this.Operation = (int)LBuySell.WTS_BS_BUY;
            this.Amount = 0.0;
            this.Price = 0.0;
            this.StopPrice = 0.0;
            this.Duration = (int)LTif.ORDER_TIF_IMMEDIATE;
            this.OrderType = Const.VALUE_MANUAL;
            this.QtyShow = 100;
            this.Account = "";
            this.Route = "";
            this.Pref = "";
            this.PriceOther = 0.0;
            this.PriceOther2 = 0.0;
            this.TimeActivate = 0;
            this.TimeExpire = 0;
            this.ExpMonth = 0;
            this.ExpYear = 0;
            this.ExpDay = 0;
            this.StrikePrice = 0.0;
            this.CondType = 0;
            this.PriceVsSpeed = 5;
            this.ConfirmMessage = "";
            this.BoundOrder = "-1";

            SlOffset = 0;
            TpOffset = 0;
            Hedge = false;

            Range = -2;
            TraillingStop = false;
        }

        #region Parameters parsers

        /// <summary>
        /// Returns null when the symbol is null, no account resolves, a market order has no
        /// positive quote price, the order type is not handled, or the quantity warning is
        /// declined. Otherwise it normalises the values, writes them back into the properties, sets
        /// ConfirmMessage and returns them as a Hashtable. Because of that write-back, a second
        /// call starts from the already processed Amount and Price.
        /// </summary>
        public virtual System.Collections.Hashtable PrepareData(System.Collections.Hashtable rulesSet, SessionSettings sessionSettings)
        {
            String symbol = this.Symbol;
            if (symbol == null) return null;

            Account account = GetFirstAccount();
            if (account == null) return null;

            // A plain market order (no strike) is priced from the live quote: Ask for a buy, Bid
            // for a sell. GetPrice returns -1 when there is no quote, which the next check turns
            // into a null result.
            if (OrderType == OrdType.WTS_ODT_MARKET && StrikePrice == 0)
            {
                this.Price = GetPrice(Symbol, Operation);
            }

            if (OrderType == OrdType.WTS_ODT_MARKET && StrikePrice == 0 && Price <= 0)
                return null;

            // The instrument is looked up in the first account's cache with the rule set, and is
            // later used for its name and price formatting.
            IInstrument instr = account.DataCache.getInstrumentByName(symbol, rulesSet);
            String sPref = Pref;                            // prefered
            int lBuySell = Operation;                             // buy, sell
            // Working copies of the properties. Prices are narrowed to float here and widened back
            // to double when they are written into the properties.
            float dPrice = 0;                               // limit
            float dPriceOther = 0;
            float dPriceOther2 = 0;
            double m_dStrikePrice = StrikePrice;
            long m_lExpMonth = ExpMonth;
            long m_lExpYear = ExpYear;
            long m_lExpDay = ExpDay;
            long _ConditionType = CondType;
            long lPriceVsSpeed = PriceVsSpeed;               // price vs. speed (VWAP)
            long timeActivate = TimeActivate;
            // The expiry time stays 0, and both flags start false. The switch below sets the TTO
            // flag (which later opens the trigger dialog) or the VWAP flag (which puts the trail
            // offset into dPriceOther).
            long timeExpire = 0;                            // time expire
            Boolean _Submit_TTO_order = false;              // trigger time order check box
            Boolean _Submit_VWAP_order = false;             // VWAP order check box

            float m_dLimitPrice = (float)Price;
            float m_dStopPrice = (float)StopPrice;
            float m_dTrailPriceOffset = (float)PriceOther;

            // The display quantity is converted by the cache, lots or units according to ShowLots,
            // and the cast to int drops any fraction.
            int m_lDisplayQty = (int)(account.DataCache.ProcessAmount(QtyShow, symbol, rulesSet, sessionSettings.ShowLots));

            int lOrdType = OrderType;

            // Start processing of order parameters
            dPrice = (float)Price;

            // The route must be settled before the route object is looked up. An unknown route
            // name gives an empty routeName.
            PrepareRoute();

            Route route_object = account.DataCache.getRouteByName(Route);
            String routeName = route_object != null ? route_object.Name : "";

            // Price of order
            switch (lOrdType)
            {
                // Every type in this switch takes its price from the limit price, except the two
                // conditional branches further down. The cases differ in which flags they set and
                // what goes into dPriceOther.
                case Const.VALUE_LIMIT_TTO:
                    dPrice = m_dLimitPrice;
                    _Submit_TTO_order = true;
                    break;

                // Trailing variants set the VWAP flag, so after the switch dPriceOther becomes the
                // trail offset taken from PriceOther.
                case Const.VALUE_LIMIT_TRAIL:
                case Const.VALUE_STOP_TRAIL:
                case Const.VALUE_STOPLMT_TRAIL:
                    dPrice = m_dLimitPrice;
                    _Submit_VWAP_order = true;
                    break;

                // Types that need only the limit price and no second price or flag.
                case OrdType.WTS_ODT_LIMIT:
                case Const.VALUE_STOP_MARKET:
                case Const.VALUE_STOP_LIMIT:
                case Const.VALUE_RESERVE:
                case Const.VALUE_LIMIT_OPEN:
                case Const.VALUE_LIMIT_CLOSE:
                case OrdType.WTS_ODT_TTO:
                case Const.VALUE_VWAP:
                case Const.VALUE_LIMIT_STOPMKT:
                case Const.VALUE_RSV_PEGGED:
                    dPrice = m_dLimitPrice;
                    break;

                // Reserve and stop variants with a time trigger set the TTO flag, which later
                // opens ShowTTOWindow.
                case Const.VALUE_RSV_TTO:
                case Const.VALUE_STOP_TTO:
                case Const.VALUE_STOPLMT_TTO:
                    _Submit_TTO_order = true;
                    dPrice = m_dLimitPrice;
                    break;

                // Market-family types. Only the TTO variant sets the TTO flag, and only the
                // trailing variant sets the VWAP flag; the others just take the price.
                case OrdType.WTS_ODT_MARKET:
                case Const.VALUE_MARKET_OPEN:
                case Const.VALUE_MARKET_CLOSE:
                case Const.VALUE_MARKET_TTO:
                case Const.VALUE_MARKET_TRAIL:
                    dPrice = m_dLimitPrice;
                    _Submit_TTO_order = (lOrdType == Const.VALUE_MARKET_TTO);
                    _Submit_VWAP_order = (lOrdType == Const.VALUE_MARKET_TRAIL);
                    break;

                // The offset from PriceOther goes straight into dPriceOther for these types.
                case Const.VALUE_TRAILING_STOP:
                case Const.VALUE_DISCRETIONARY:
                case Const.VALUE_RSV_DISC:
                    dPrice = m_dLimitPrice;
                    dPriceOther = m_dTrailPriceOffset;
                    break;

                // This type swaps its prices by side: a buy sends the stop as dPrice and the limit
                // as dPriceOther, a sell the other way round. It also forces the route name to
                // Const.MBTX_NAME, replacing the one resolved above.
                case 10037:
                    if (lBuySell == (int)LBuySell.WTS_BS_BUY)
                    {
                        dPrice = m_dStopPrice;
                        dPriceOther = m_dLimitPrice;
                    }
                    else
                    {
                        dPrice = m_dLimitPrice;
                        dPriceOther = m_dStopPrice;
                    }
                    routeName = Const.MBTX_NAME;
                    break;

                // Conditional orders carry the stop price as their second price.
                case Const.VALUE_COND_ORD_MKT:
                case Const.VALUE_COND_ORD_LMT:
                    dPriceOther = m_dStopPrice;
                    dPrice = m_dLimitPrice;
                    break;

                // This type keeps dPrice as set before the switch, which is Price cast to float.
                case Const.VALUE_MANUAL:
                    break;

                // A stop order is priced at its stop price.
                case OrdType.WTS_ODT_STOP_LIMIT_AUTO:
                    dPrice = m_dStopPrice;
                    break;

                // Any type not listed ends preparation with null, and no property has been
                // rewritten yet.
                default:
                    return null;
            }

            // Runs after the switch, so for flagged types it replaces whatever the switch put into
            // dPriceOther.
            if (_Submit_VWAP_order)
            {
                dPriceOther = m_dTrailPriceOffset;
            }

            // The amount is first converted by the cache. For options (strike above 0) it is then
            // replaced: CondType 2 or 3, or ShowLots, keeps the raw Amount; otherwise Amount is
            // divided by the option lot size, so 500 with a lot size of 100 gives 5. A lot size of
            // 0 makes the quotient infinite, and the decimal cast then throws OverflowException.
            decimal amount = (decimal)(account.DataCache.ProcessAmount((double)Amount, symbol, rulesSet, sessionSettings.ShowLots));

            if (m_dStrikePrice > 0)
            {
                if (CondType == 2 || CondType == 3)
                {
                    amount = (decimal)Amount;
                }
                else
                {
                    if (sessionSettings.ShowLots)
                    {
                        amount = (decimal)Amount;
                    }
                    else
                    {
                        amount = (decimal)(Amount / account.DataCache.getLotSizeOptions(symbol, CondType, rulesSet));
                    }
                }
            }

            // The quantity check comes before anything is written back. A No answer, or a missing
            // account or instrument, makes the method return null with the properties unchanged.
            if (ShowQuantityExceedMessageBox((float)amount) == DialogResult.Yes)
            {
                // The route name is put into the confirmation only when more than one route
                // exists; otherwise null is passed and the route is not shown.
                String sRoute_s = null;
                if (baseDataCache != null && baseDataCache.routes.Count > 1) sRoute_s = routeName;
                else if (multiDataCache != null && multiDataCache.RoutesArray.Length > 1) sRoute_s = routeName;

                // Builds a comma list of the selected accounts. Accounts A and B give "A, B, ",
                // and the trim leaves "A, B". With no accounts the string stays null.
                List<AccountInfo> addInfo = ProcessAccount();
                String m_accounts = null;
                if (addInfo.Count > 0)
                {
                    for (int j = 0; j < addInfo.Count; j++)
                    {
                        m_accounts += addInfo[j].account.ToString() + ", ";
                    }
                    m_accounts = m_accounts.TrimEnd(new char[] { ' ', ',' });
                }

                // The option description is added only when there is a strike. CondType 1 is
                // labelled Put and every other value Call. With strike 12.5 and day 0 it reads
                // "[Call Strike: 12.5000 Expiration Date: " followed by the month name and year,
                // and "N4" formats with four decimals in the current culture.
                String strikePrice = null;
                if (m_dStrikePrice > 0)
                {
                    strikePrice = "[";
                    if (_ConditionType == 1)
                    {
                        strikePrice += "Put ";
                    }
                    else
                    {
                        strikePrice += "Call ";
                    }
                    strikePrice += "Strike: " + m_dStrikePrice.ToString("N4");
                    strikePrice += " Expiration Date: " + (m_lExpDay > 0 ? " " + m_lExpDay + " " : "") + Const.getMonthName((int)m_lExpMonth) + " " + m_lExpYear + "]";
                }

                // Condition types 2 and 3 get their own "Win ... if ..." text instead of the
                // general confirmation: 2 means above the strike, 3 below.
                String bxetMessage = null;
                if (_ConditionType == 2 || _ConditionType == 3)
                {
                    String side = "above";
                    if (_ConditionType == 3) side = "below";
                    bxetMessage = "Win " + Amount + " if " + instr.Name + " is " + side + " "
                        + m_dStrikePrice.ToString("N4") + " on " + (m_lExpDay > 0 ? " " + m_lExpDay + " " : "") + Const.getMonthName((int)m_lExpMonth) + " " + m_lExpYear;
                }

                if (bxetMessage == null)
                {
                    // The general confirmation text. The three time arguments get DateTime.Now,
                    // and the flag after the trail offset is true only when Pref is exactly "G".
                    ConfirmMessage = Utils.getConfirmMessage(lOrdType,
                    lBuySell,
                    Amount,
                    sRoute_s,
                    Const.getOrderTypeStr(lOrdType),
                    Const.getTIFStr(Duration),
                    instr.Name,
                    instr.formatPrice((float)Price),
                    instr.formatPrice((float)StopPrice),
                    dPriceOther,
                    DateTime.Now,
                    DateTime.Now,
                    DateTime.Now,
                    false,
                    false,
                    m_lDisplayQty,
                    m_dTrailPriceOffset,
                    Pref == "G",
                    false,
                    m_accounts,
                    strikePrice,
                    Range,
                    true);
                }
                else
                {
                    ConfirmMessage = bxetMessage;
                }

                // For TTO orders the trigger dialog may change both trigger prices through ref;
                // they stay as they were if it is cancelled. The confirmation is then rebuilt
                // entirely, naming the opposite side (Sell for a buy) and the two trigger prices.
                if (_Submit_TTO_order)
                {
                    ShowTTOWindow((float)amount, ref dPriceOther, ref dPriceOther2);
                    this.confirmMessage = "Place the following order?\n\r\n\r\n\rwith Auto-closing Threshold Triggered Order: \n\r"
                        + (Operation == (int)LBuySell.WTS_BS_BUY ? "Sell" : "Buy")
                        + " " + amount + " " + instr.Name + " " + Const.getTIFStr(this.Duration) + " (not held) "
                        + Resources.getResource("at Market") + " \n\ron " + Route + "when " + instr.Name + " trades at or below " + dPriceOther + " or at or above " + dPriceOther2 + ".";
                }
                else
                {
                    // Non-TTO confirmations are made into a question by appending "?".
                    this.confirmMessage += "?";
                }

                //inner params
                Symbol = symbol;
                // The normalised values go back through the virtual setters, so overrides see what
                // is about to be sent. Amount now holds the converted quantity.
                Operation = lBuySell;
                Amount = (double)amount;
                Price = dPrice;
                OrderType = lOrdType;
                QtyShow = m_lDisplayQty;
                Route = routeName;
                Pref = sPref;
                PriceOther = dPriceOther;
                PriceOther2 = dPriceOther2;
                TimeActivate = timeActivate;
                TimeExpire = timeExpire;
                ExpMonth = (int)m_lExpMonth;
                ExpYear = (int)m_lExpYear;
                ExpDay = (int)m_lExpDay;
                StrikePrice = m_dStrikePrice;
                CondType = (int)_ConditionType;
                PriceVsSpeed = (int)lPriceVsSpeed;

                // Values are boxed with the types of their properties: int for operation, type,
                // duration and expiry parts, double for amount and prices, long for times, and
                // string for symbol, route and preferred MMID. Readers must unbox to exactly those
                // types. The capacity and volume-type keys carry fixed constants, and no
                // "fromName" entry is added here.
                Hashtable query = new Hashtable();
                query[VALUE_OPERATION] = Operation;
                query[VALUE_AMOUNT] = Amount;
                query[VALUE_SYMBOL] = Symbol;
                query[VALUE_PRICE] = Price;
                query[VALUE_STOPPRICE] = StopPrice;
                query[VALUE_DURATION] = Duration;
                query["lCapacity"] = Const.VALUE_AGENCY;
                query[VALUE_ORDERTYPE] = OrderType;
                query["lVolType"] = Const.VALUE_NORMAL;
                query[VALUE_QTYSHOW] = QtyShow;
                // The Account object itself is stored, not its id. SubmitOrder(Hashtable) takes
                // the executor from it.
                query[VALUE_ACCOUNT] = account;
                query[VALUE_ROUTE] = Route;
                query[VALUE_PREF] = Pref;
                query[VALUE_PRICEOTHER] = PriceOther;
                query[VALUE_PRCEOTHER2] = PriceOther2;
                query[VALUE_TIMEACTIVATE] = TimeActivate;
                query[VALUE_TIMEEXPIRE] = TimeExpire;
                query[VALUE_EXPMONTH] = ExpMonth;
                query[VALUE_EXPYEAR] = ExpYear;
                query[VALUE_EXPDAY] = ExpDay;
                query[VALUE_STRIKEPRICE] = StrikePrice;
                query[VALUE_CONDTYPE] = CondType;
                query[VALUE_PRICEVSSPEED] = PriceVsSpeed;
                query[VALUE_BOUNDORDER] = BoundOrder;
                query[VALUE_STOPLOSS] = SlOffset;
                query[VALUE_TAKEPROFIT] = TpOffset;

                return query;
            }
            return null;
        }

        /// <summary>
        /// Opens the trigger-price dialog with the side, the quantity truncated to int, the current
        /// confirmation text and the stop price. Only an OK result writes the lower and upper
        /// trigger values back through the ref parameters; every early return leaves them
        /// unchanged.
        /// </summary>
        public virtual void ShowTTOWindow(float m_lQty, ref float dPriceOther, ref float dPriceOther2)
        {
            Account account = GetFirstAccount();
            if (account == null) return;
            IInstrument instr = account.DataCache.getInstrumentByName(Symbol);
            if (instr == null) return;

            TTOOrderScr confDialog = new TTOOrderScr(instr, Operation, (int)m_lQty, this.confirmMessage, (decimal)StopPrice);
            if (confDialog.ShowDialog() != DialogResult.OK) return;
            dPriceOther = (float)confDialog.lowerTrigger.Value;
            dPriceOther2 = (float)confDialog.upperTrigger.Value;
        }

        /// <summary>
        /// The default answer is Yes, and the dialog appears only at or above the instrument type's
        /// QtyWarn. With QtyWarn 1000, a quantity of 999 passes silently and 1000 asks. A missing
        /// account or instrument returns No, which makes PrepareData return null.
        /// </summary>
        public virtual DialogResult ShowQuantityExceedMessageBox(float m_lQty)
        {
            Account account = GetFirstAccount();
            if (account == null) return DialogResult.No;

            DialogResult dialogResult = DialogResult.Yes;

            IInstrument instr = account.DataCache.getInstrumentByName(Symbol);
            if (instr == null) return DialogResult.No;

            if ((decimal)m_lQty >= instr.getInstrumentTypeSttings().QtyWarn)
            {
                dialogResult = MessageBox.Show(Resources.getResource("quantityExceed", new String[]{m_lQty.ToString(),
                    instr.getInstrumentTypeSttings().QtyWarn.ToString()}), Const.getAppName(),
                            MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
            }

            return dialogResult;
        }

        /// <summary>
        /// Rebuilds a confirmation text from a prepared table. It returns "" when the symbol is not
        /// in whichever cache this panel has. The symbol string is shown as the name, and the trail
        /// fields are fixed at zero with Range -2.
        /// </summary>
        public virtual String GetConfirmMessage(Hashtable result)
        {
            IInstrument instr = null;
            if (baseDataCache != null)
            {
                instr = baseDataCache.getInstrumentByName((String)result[VALUE_SYMBOL]);
            }
            else if (multiDataCache != null)
            {
                instr = multiDataCache.getInstrumentByName((String)result[VALUE_SYMBOL]);
            }

            if (instr == null) return "";

            return Utils.getConfirmMessage((int)result[VALUE_ORDERTYPE],
                (int)result[VALUE_OPERATION],
                (double)result[VALUE_AMOUNT],
                (String)result[VALUE_ROUTE],
                Const.getOrderTypeStr((int)result[VALUE_ORDERTYPE]),
                Const.getTIFStr((int)result[VALUE_DURATION]),
                (String)result[VALUE_SYMBOL],
                instr.formatPrice((float)(double)result[VALUE_PRICE]),
                instr.formatPrice((float)(double)result[VALUE_STOPPRICE]),
                0f,
                DateTime.Now,
                DateTime.Now,
                DateTime.Now,
                false,
                false,
                (int)result[VALUE_QTYSHOW],
                0f,
                false,
                false,
                null,
                null,
                -2,
                false);

        }

        /// <summary>
        /// Hook for subclasses that show a limit price; the base ignores it.
        /// </summary>
        public virtual void SetLimitPrice(float limitPrice)
        {
        }

        #endregion

        #region Data for controls

        /// <summary>
        /// List helpers delegate to OrderExecutor and pass both caches, either of which may be
        /// null.
        /// </summary>
        public string[] GetAccountsList()
        {
            return OrderExecutor.GetAccountsList(multiDataCache, baseDataCache);
        }

        public String[] GetGroupsList()
        {
            return OrderExecutor.GetGroupsList(multiDataCache);
        }

        public String[] GetAccountsAndGroupsList()
        {
            return OrderExecutor.GetAccountsAndGroupsList(multiDataCache, baseDataCache);
        }

        /// <summary>
        /// Unlike most lookups here, this one prefers the multi cache. It returns null when the
        /// panel has no cache.
        /// </summary>
        public String[] GetRoutesList()
        {
            if (multiDataCache != null)
            {
                return multiDataCache.RoutesArray;
            }
            if (baseDataCache != null)
            {
                return baseDataCache.RoutesArray;
            }
            return null;
        }

        /// <summary>
        /// Always offers Day and Immediate, whatever the symbol or route; filtered lists come from
        /// GetTifs.
        /// </summary>
        public String[] GetDurationList()
        {
            String[] durationList = { Const.getTIFStr((int)LTif.ORDER_TIF_DAY),
                                     Const.getTIFStr((int)LTif.ORDER_TIF_IMMEDIATE) };
            return durationList;
        }

        /// <summary>
        /// The two sides, labelled through Const.getBuySellStr.
        /// </summary>
        public String[] GetOrderOperationList()
        {
            String[] operationsList = { Const.getBuySellStr((int)LBuySell.WTS_BS_BUY),
                                       Const.getBuySellStr((int)LBuySell.WTS_BS_SELL) };
            return operationsList;
        }

        /// <summary>
        /// Keeps the routes of the current account that support the market of the instrument's last
        /// quote, or "" when there is no quote. It returns an empty array, never null, when the
        /// account or instrument is unknown or no route matches.
        /// </summary>
        public virtual String[] GetRoutes(String symbol)
        {

            Account account = baseDataCache.GetAccountById(Account);

            List<String> lst = new List<String>();

            if (account != null)
            {
                IInstrument instr = null;
                if (symbol != null) instr = account.DataCache.getInstrumentByName(symbol);
                if (instr != null)
                {
                    ArrayList routes = account.DataCache.RoutesCollection;
                    foreach (Route route in routes)
                    {
                        if (route.IsExchangeSupported(instr.LastQuote != null ? instr.LastQuote.Market : ""))
                        {
                            lst.Add(route.Name); // ok route is permited for this symbol
                        }
                    }
                    if (lst.Count > 0)
                    {
                        return lst.ToArray();
                    }
                }
            }
            return new String[0];
        }

        /// <summary>
        /// Walks Const.allTypes and Const.allTypesNames as parallel arrays. If only the types at
        /// indexes 0 and 3 pass isAllowableOrdType, the names [n0, n3] are returned and orderTypeId
        /// gets [t0, t3]. When nothing passes, both are empty arrays, so callers can rely on the
        /// two staying the same length.
        /// </summary>
        public virtual String[] GetOrderTypes(String symbol, string route, ref int[] orderTypeId)
        {
            List<String> lst = new List<string>();
            List<Int32> tmpArr = new List<int>();

            for (int i = 0; i < Const.allTypes.Length; i++)
            {
                int lOrdType = Const.allTypes[i];
                String ordTypeStr = Const.allTypesNames[i];
                if (isAllowableOrdType(symbol, route, lOrdType))
                {
                    lst.Add(ordTypeStr);
                    tmpArr.Add(lOrdType);
                }
            }

            if (lst.Count > 0)
            {
                orderTypeId = tmpArr.ToArray();
                return lst.ToArray();
            }
            else
            {
                orderTypeId = new Int32[0];
                return new String[0];
            }
        }

        /// <summary>
        /// Same parallel-array filtering over Const.allTifs and Const.allTifsNames, using
        /// isAllowableTif with the given order type.
        /// </summary>
        public virtual String[] GetTifs(String symbol, string route, int orderType)
        {
            List<String> lst = new List<string>();

            for (int i = 0; i < Const.allTifs.Length; i++)
            {
                int tif = Const.allTifs[i];
                if (isAllowableTif(symbol, route, tif, orderType))
                {
                    lst.Add(Const.allTifsNames[i]);
                }
            }

            return lst.Count > 0 ? lst.ToArray() : new String[0];
        }

        /// <summary>
        /// Reads baseDataCache directly, so it needs a single-cache panel.
        /// </summary>
        public String[] GetInstrumentTypesList()
        {
            return baseDataCache.getSortedInstrumTypesNames();
        }

        /// <summary>
        /// Filters by InstrumentType when it is set. Without a type, the multi cache returns its
        /// list that includes indexes. It returns null when the panel has no cache.
        /// </summary>
        public String[] GetInstrumentsList()
        {
            if (baseDataCache != null)
            {
                if (InstrumentType != null)
                {
                    return baseDataCache.getSortedInstrumNames(InstrumentType);
                }
                else
                {
                    return baseDataCache.getSortedInstrumNames();
                }
            }

            if (multiDataCache != null)
            {
                if (InstrumentType != null)
                {
                    return multiDataCache.getSortedInstrumNames(InstrumentType);
                }
                else
                {
                    return multiDataCache.getSortedInstrumNamesWithIndexes();
                }
            }
            return null;
        }

        /// <summary>
        /// Active order numbers come only from baseDataCache.
        /// </summary>
        public String[] GetActiveOrdersList()
        {
            return baseDataCache.ActiveOrdersNumbers;
        }

        /// <summary>
        /// Empty hooks; subclasses that own controls override them to refresh lots display, fill
        /// lists or select values.
        /// </summary>
        public virtual void UpdateLots(bool showLots)
        {
        }

        public virtual void Populate()
        {

        }

        public virtual void SetSymbol(string symbol)
        {

        }

        public virtual void SetRoute(string route)
        {

        }

        public virtual void SetAccount(string account)
        {

        }

        #endregion

        #region Order managment

        /// <summary>
        /// Resolves Account and MultyAccount into the list of accounts, and possibly groups, that
        /// the order is split across. GetFirstAccount, PrepareData, SubmitOrder and
        /// GetControlsParamsTable all start from this list.
        /// </summary>
        protected List<AccountInfo> ProcessAccount()
        {
            return OrderExecutor.ProcessAccount(MultyAccount, Account, multiDataCache, baseDataCache);
        }

        /// <summary>
        /// Resolves only the first entry of the account list, through baseDataCache when present.
        /// It returns null when the list is empty, the id is unknown or the panel has no cache.
        /// </summary>
        public Account GetFirstAccount()
        {
            List<AccountInfo> addInfo = ProcessAccount();

            Account account = null;
            if (addInfo.Count > 0)
            {
                if (baseDataCache != null)
                {
                    account = baseDataCache.GetAccountById(addInfo[0].account);
                }
                else if (multiDataCache != null)
                {
                    account = multiDataCache.GetAccountById(addInfo[0].account);
                }
            }
            return account;
        }

        /// <summary>
        /// Does nothing unless Route is null. Otherwise it prefers Utils.defPlacementRoute when
        /// available, then the first route, then "".
        /// </summary>
        private void PrepareRoute()
        {
            if (Route != null) return;

            if (multiDataCache != null)
            {
                // The routes of the connection the order's account belongs to.
                string[] routes = GetFirstAccount().DataCache.RoutesArray;
                // In multi-cache mode the routes come from the first account's own cache, so an
                // account must resolve here.
                if (routes.Length > 0)
                {
                    for (int i = 0; i < routes.Length; i++)
                    {
                        if (routes[i] == Utils.defPlacementRoute)
                        {
                            Route = Utils.defPlacementRoute;
                            return;
                        }
                    }
                    Route = routes[0];
                }
                else Route = "";
            }
            else if (baseDataCache != null)
            {
                // In single-cache mode the default route is looked for in RoutesCollection, and
                // the fallback is the first name in RoutesArray.
                if (baseDataCache.RoutesArray.Length > 0)
                {
                    if (baseDataCache.RoutesCollection.Contains(Utils.defPlacementRoute))
                    {
                        Route = Utils.defPlacementRoute;
                        return;
                    }
                    Route = baseDataCache.RoutesArray[0];
                }
                else Route = "";
            }
        }

        /// <summary>
        /// Organize sher of order in accounts acording to coefficients
        /// </summary>
        /// <param name="m_accountsAndParams">list of accounts and their coeficients</param>
        /// <param name="qty">ammount of shares</param>
        /// <returns>true - coefficients accepted</returns>
        private bool ShowGroupCoefficientsScreen(List<AccountInfo> m_accountsAndParams, double qty)
        {
            // Each plain account before the first group entry gets qty stored under Symbol in its
            // symbolsAmount. The first group entry, or the first entry at all when Symbol is a
            // multi-instrument, opens the coefficients dialog instead, and its OK result is
            // returned at once; later entries are then left to that dialog. An index with no
            // symbols shows a message and returns false.
            bool isMultiInstrument = multiDataCache != null && multiDataCache.IsMultiInstrument(Symbol);
            for (int m_i = 0; m_i < m_accountsAndParams.Count; m_i++)
            {
                if (m_accountsAndParams[m_i].group != null || isMultiInstrument)
                {
                    if (isMultiInstrument)
                    {
                        // A multi-instrument is treated as a SymbolGroup so its member count can
                        // be checked before the dialog opens.
                        SymbolGroup index_ = (SymbolGroup)multiDataCache.GetMultiInstrument(Symbol);
                        if (index_.Symbols.Count == 0)
                        {
                            AdvancedMessageBox.ShowMessage("Index doesn't contains any symbol!", "Trading not allowed for this index",
                                MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            return false;
                        }
                    }

                    GroupCoefficientsScreen coeffDialog = new GroupCoefficientsScreen(m_accountsAndParams, Symbol, Amount);
                    return coeffDialog.ShowDialog() == DialogResult.OK;
                }
                else
                {
                    m_accountsAndParams[m_i].symbolsAmount[Symbol] = qty;
                }
            }
            return true;
        }

        /// <summary>
        /// Show confirmation window, organize quantities
        /// and submit order
        /// </summary>
        /// <summary>
        /// Sort key of an expiration date key ("day month year", OptionOrderEntryPanel.GetKey):
        /// year * 10000 + month * 100 + day; "Null" gives 0.
        /// </summary>
        public static int getExpDateKey(string key)
        {
            // Parsing of the key is left to OptionOrderEntryPanel.GetExpDateFromKey; parts it does
            // not set stay 0.
            int month = 0, year = 0, day = 0;
            OptionOrderEntryPanel.GetExpDateFromKey(key, ref month, ref year, ref day);
            return year * 10000 + month * 100 + day;
        }

        /// <summary>
        /// Submits with no one-click value, so confirmation follows the global and per-panel
        /// settings.
        /// </summary>
        public virtual void SubmitOrder()
        {
            SubmitOrder((object)null);
        }

        /// <summary>
        /// Returns false when the coefficients screen is cancelled, no account resolves, the price
        /// check fails or the user declines. Once the user confirms it returns true, even if every
        /// account or amount was skipped and nothing was sent. Submission is asynchronous: the
        /// server reply arrives later in OrderCallBack.
        /// </summary>
        public virtual Boolean SubmitOrder(object oneClickTrading)
        {
            ProcessStage(Resources.getResource("Confirmation") + "...");
            List<AccountInfo> m_accountsAndParams = ProcessAccount();
            // The quantity passed is the Amount backing field, which the dialog or the
            // plain-account loop stores per symbol.
            if (!ShowGroupCoefficientsScreen(m_accountsAndParams, m_lQty))
            {
                ProcessStage(Resources.getResource("canceledByUser"));
                return false;
            }

            bool orderSent = false;

            Account account = GetFirstAccount();
            if (account == null)
            {
                return false;
            }

            IInstrument instr = account.DataCache.getInstrumentByName(Symbol);
            Quote1Message q = instr != null ? instr.LastQuote : null;

            String errMsg = "";
            // The price checks are skipped in expert mode or without a quote. A stop buy must be
            // at or above Ask: with Ask 10.05, a stop of 10.00 is rejected. A stop sell must be at
            // or below Bid. A limit sell below Bid and a limit buy above Ask are also rejected.
            // These checks read the backing fields directly.
            if (!Utils.expertMode && q != null)
            {
                if (OrderType == OrdType.WTS_ODT_STOP_LIMIT_AUTO)
                {
                    if (Operation == (int)LBuySell.WTS_BS_BUY)
                    {
                        if (m_dStopPrice < q.Ask)
                            errMsg = "Stop Buy order price should be more then Market Ask price";
                    }
                    else if (Operation == (int)LBuySell.WTS_BS_SELL)
                    {
                        if (m_dStopPrice > q.Bid)
                            errMsg = "Stop Sell order price should be less then Market Bid price";
                    }
                }
                else if (OrderType == OrdType.WTS_ODT_LIMIT)
                {
                    if (Operation == (int)LBuySell.WTS_BS_SELL)
                    {
                        if (m_dPrice < q.Bid)
                            errMsg = "Limit Sell order price should be more then Market Bid price";
                    }
                    else if (Operation == (int)LBuySell.WTS_BS_BUY)
                    {
                        if (m_dPrice > q.Ask)
                            errMsg = "Limit Buy order price should be less then Market Ask price";
                    }
                }
            }

            // The message text is used as a resource key, so its wording must match a resource
            // entry.
            if (errMsg != "")
            {
                AdvancedMessageBox.ShowMessage(Resources.getResource(errMsg), Const.getAppName(), MessageBoxButtons.OK, MessageBoxIcon.Exclamation );
                return false;
            }

            DialogResult dialogResult = DialogResult.Yes;
            
            IInstrument options_instr = null;
            // The instrument is handed to the confirmation box only for plain market orders
            // without a strike.
            if (OrderType == OrdType.WTS_ODT_MARKET && StrikePrice == 0) options_instr = instr;

            if (oneClickTrading == null)
            {
                if (Utils.confirmOrderCreate)
                {
                    if (showConfirmation)
                    {
                        // Utils.confirmOrderCreate is passed by ref, so the dialog can change the
                        // global confirmation setting for later orders.
                        dialogResult = AdvancedMessageBox.ShowMessage(this.ConfirmMessage, Const.getAppName(), MessageBoxButtons.YesNo, ref Utils.confirmOrderCreate, options_instr);
                    }
                    else
                    {
                        dialogResult = DialogResult.Yes;
                    }
                }
            }
            else
            {
                bool dontShow = false;
                // A non-null oneClickTrading must be a boxed bool, or the cast throws. False
                // always asks, using a local flag so the global setting is untouched; true sends
                // without asking.
                if ((bool)oneClickTrading == false) dialogResult = AdvancedMessageBox.ShowMessage(this.ConfirmMessage, Const.getAppName(), MessageBoxButtons.YesNo, ref dontShow, options_instr);
                else dialogResult = DialogResult.Yes;
            }


            if (dialogResult == DialogResult.Yes)
            {
                ProcessStage(Resources.getResource("preparingRequest"));

                // Controls stay blocked until OrderCallBack reports a reply, or until the check
                // below finds that nothing was sent.
                BlockControls(true);

                // Fills in a route if Route is null.
                PrepareRoute();

                // not equivalent for every strategies
                int systemOrderIdDesk = -1;
                // Orders sent to several accounts in one submit share one random desk id, while a
                // single account sends -1. The seed is the current millisecond, so only 1000
                // distinct sequences can occur.
                if (m_accountsAndParams.Count > 1)
                {
                    Random rnd = new Random(DateTime.Now.Millisecond);
                    systemOrderIdDesk = rnd.Next();
                }



                if (OrderType == OrdType.WTS_ODT_MARKET ||
                    OrderType == Const.VALUE_MANUAL)
                {
                    // The label put in front of the success message in OrderCallBack: a position
                    // label for market and manual types, an order label otherwise.
                    _Mode = Resources.getResource("pos.mutual.position");
                }
                else
                {
                    _Mode = Resources.getResource("chart.order");
                }

                // Each account is resolved in whichever cache the panel has. An unknown account is
                // reported and skipped, and the remaining accounts are still sent.
                for (int a = 0; a < m_accountsAndParams.Count; a++)
                {
                    Account cAccount = null;
                    if (baseDataCache != null)
                    {
                        cAccount = baseDataCache.GetAccountById(m_accountsAndParams[a].account);
                    }
                    else if (multiDataCache != null)
                    {
                        cAccount = multiDataCache.GetAccountById(m_accountsAndParams[a].account);
                    }

                    if (cAccount == null)
                    {
                        AdvancedMessageBox.ShowMessage(Resources.getResource("unknownAccount"), Resources.getResource("tradeOperationError"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        continue;
                    }

                    // The user id is "" unless the multi cache allows user administration, in
                    // which case null is sent.
                    String userId = "";
                    if (multiDataCache != null && multiDataCache.isAllowed("FUNCTION_USERSADMIN", null))
                    {
                        userId = null;
                    }

                    // Quantities come from symbolsAmount, filled by ShowGroupCoefficientsScreen or
                    // its dialog, and a multi-instrument can hold several symbols. A zero quantity
                    // is reported and that symbol is skipped.
                    foreach (KeyValuePair<String, Double> item in m_accountsAndParams[a].symbolsAmount)
                    {
                        String symbol = (string)item.Key;
                        double q_qty = 0;
                        if (m_accountsAndParams[a].symbolsAmount.ContainsKey(symbol))
                        {
                            q_qty = (double)(m_accountsAndParams[a].symbolsAmount[symbol]);
                        }

                        if (q_qty == 0)
                        {
                            AdvancedMessageBox.ShowMessage(Resources.getResource("orderentry.accountsymbol.account") + " " + cAccount.ToString() + "\n" + Resources.getResource("illegalAmount"), Resources.getResource("tradeOperationError"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            continue;
                        }

                        // Plain market orders are re-priced per symbol from the live quote at
                        // sending time. That writes Price, so the last symbol's quote is what
                        // remains in the property.
                        if (OrderType == OrdType.WTS_ODT_MARKET &&
                            m_dStrikePrice == 0)
                        {
                            Price = GetPrice((string)symbol, Operation);
                        }

                        // Set before the call, so any attempted submission counts as sent for the
                        // unblock check below.
                        orderSent = true;


                        // The OrderCallBack delegate receives the server reply. An empty bound
                        // order becomes "-1", and the stop-loss offset is also sent as the
                        // trailing offset only when TraillingStop is set.
                        cAccount.DataCache.OrderExecutor.SubmitOrder((string)symbol,
                           Operation,
                           (double)q_qty,
                           Price,
                           StopPrice,
                           Duration,
                           OrderType,
                           QtyShow,
                           cAccount,
                           Route,
                           Pref,
                           PriceOther,
                           PriceOther2,
                           TimeActivate,
                           TimeExpire,
                           ExpMonth,
                           ExpYear,
                           ExpDay,
                           StrikePrice,
                           CondType,
                           PriceVsSpeed,
                          new OrderStreamCallback(OrderCallBack),
                          Comment,
                          userId,
                          String.IsNullOrEmpty(BoundOrder) ? "-1" : BoundOrder,
                        SlOffset, TpOffset, true,
                        TraillingStop ? m_dSLOffset : 0, Range,
                        systemOrderIdDesk
                        );

                        // The "processing" stage text is shown only for single-account orders.
                        if (m_accountsAndParams.Count == 1)
                        {
                            ProcessStage(Resources.getResource("processingRequset"));
                        }
                    }

                }

                // If every account or amount was skipped, the controls are released here, because
                // no callback will arrive.
                if (!orderSent)
                {
                    this.BlockControls(false);
                    ProcessStage(Resources.getResource("illegalOrderParameters"));
                }

                // The close request is raised right after sending, without waiting for the server
                // reply.
                if (closeAfterFirstTrading)
                {
                    OnIWantClose();
                }

            }

            else
            {
                ProcessStage(Resources.getResource("canceledByUser"));
                return false;
            }

            return true;
        }


        /// <summary>
        /// Submit order with prepared parameters
        /// </summary> 
        /// <param name="orderParams">parameters for SubmitOrders call</param>
        /// <returns>message from server side</returns>
        public virtual String SubmitOrder(Hashtable orderParams)
        {
            // Sends a prepared table as is, unboxing each entry to the types PrepareData stored.
            // The "fromName" value (null if absent) goes where SubmitOrder(object) passes the user
            // id. The comment is empty, the bound order is "-1", stop-loss, take-profit and
            // trailing are 0, and Range is -2. No OrderCallBack is given, and the executor's
            // returned string is passed back to the caller.
            return ((Account)orderParams[VALUE_ACCOUNT]).DataCache.OrderExecutor.SubmitOrder((string)(orderParams[VALUE_SYMBOL]), (int)(orderParams[VALUE_OPERATION]), (double)(orderParams[VALUE_AMOUNT]),
                (double)(orderParams[VALUE_PRICE]), (double)(orderParams[VALUE_STOPPRICE]), (int)(orderParams[VALUE_DURATION]),
                (int)(orderParams[VALUE_ORDERTYPE]), (int)(orderParams[VALUE_QTYSHOW]), (Account)(orderParams[VALUE_ACCOUNT]), (string)(orderParams[VALUE_ROUTE]), (string)(orderParams[VALUE_PREF]),
                (double)(orderParams[VALUE_PRICEOTHER]), (double)(orderParams[VALUE_PRCEOTHER2]), (long)(orderParams[VALUE_TIMEACTIVATE]), (long)(orderParams[VALUE_TIMEEXPIRE]), (int)(orderParams[VALUE_EXPMONTH]),
                (int)(orderParams[VALUE_EXPYEAR]), (int)(orderParams[VALUE_EXPDAY]), (double)(orderParams[VALUE_STRIKEPRICE]), (int)(orderParams[VALUE_CONDTYPE]), (int)(orderParams[VALUE_PRICEVSSPEED]),
                "", (string)orderParams["fromName"], "-1", 0, 0, true, 0, -2);
        }

        /// <summary>
        /// The reply may arrive on a non-UI thread, so it is re-queued with BeginInvoke. On the UI
        /// thread the order id between the order-id tags becomes " #id": a reply with id 123 gives
        /// "&lt;mode&gt; #123 &lt;openedSuccessfully&gt;". A null result from
        /// Utils.ProcessResponceCallback means success, and any other result is shown as an error.
        /// Controls are unblocked either way, and exceptions are logged, not rethrown.
        /// </summary>
        private void OrderCallBack(String xml)
        {
            try
            {
                if (InvokeRequired)
                {
                    BeginInvoke((OrderStreamCallback)OrderCallBack, xml);
                }
                else
                {
                    // Extraction has its own try, so a malformed reply only loses the id suffix
                    // and does not stop the status update.
                    String ordeId = "";
                    try
                    {
                        if (!String.IsNullOrEmpty(xml))
                        {
                            int ind = xml.IndexOf("<order-id>");
                            int ind1 = xml.IndexOf("</order-id>");
                            ind += ("<order-id>".Length);
                            if (ind > -1 && ind1 > -1)
                            {
                                ordeId = xml.Substring(ind, ind1 - ind);
                                ordeId = " #" + ordeId;
                            }
                        }
                    }
                    catch
                    {
                    }
                    String error = Utils.ProcessResponceCallback(xml);
                    if (error == null)
                    {
                        ProcessStage(_Mode + ordeId + " " + Resources.getResource("openedSuccessfully"));
                    }
                    else
                    {
                        ProcessStage(Resources.getResource("Error") + ": " + error);
                    }
                    BlockControls(false);
                }
            }
            catch (Exception e)
            {
                Utils.log("OrderEntryBase::OrderCallBack() Reason: {0}", e.Message);
            }

        }

        /// <summary>
        /// A sell is priced at Bid; a buy, or any other side value, at Ask. It returns -1 when the
        /// instrument or its quote is missing, and PrepareData treats that as no price.
        /// </summary>
        public virtual double GetPrice(string symbol, int m_lBuySell)
        {
            IInstrument i_ = null;
            if (baseDataCache != null)
            {
                i_ = baseDataCache.getInstrumentByName(symbol);
            }
            else if (multiDataCache != null)
            {
                i_ = multiDataCache.getInstrumentByName(symbol);
            }

            if (i_ != null && i_.LastQuote != null)
            {
                return m_lBuySell == (int)(LBuySell.WTS_BS_SELL) ?
                   (double)i_.LastQuote.Bid : (double)i_.LastQuote.Ask;
            }
            return -1;
        }

        #endregion

        #region Block ticket controls

        /// <summary>
        /// Block controls and display
        /// message with current status
        /// </summary>
        /// <param name="block">true - block controls</param>
        public virtual void BlockControls(bool block)
        {
            // Raises BlockControl; whoever handles it enables or disables the inputs. It does
            // nothing without subscribers.
            if (BlockControl != null)
                BlockControl(block);
        }

        /// <summary>
        /// Resets controls to initial state if order processed some
        /// (can be fail too) as a result from server
        /// </summary>
        /// <param name="text"></param>
        public virtual void ProcessStage(String text)
        {
            // Raises OnProcessStage with the status text; nothing happens without subscribers.
            if (OnProcessStage != null)
                OnProcessStage(text);
        }
        #endregion

        #region Numeric controls

        /// <summary>
        /// Empty; nothing attaches ProcessAltCtrlKey to the numeric control here.
        /// </summary>
        protected void EnableAltControlKeyProcessing(NumericUpDown numeric)
        {
        }

        /// <summary>
        /// The sender must be a PFNumeric, otherwise the cast throws and the error is logged. Up
        /// and Down step the control once. Once the symbol resolves in the application's
        /// MultiDataCache, every key that reaches this handler is marked handled and suppressed,
        /// not only the arrows.
        /// </summary>
        public void ProcessAltCtrlKey(object sender, KeyEventArgs e)
        {
            try
            {
                IInstrument instr = BaseApplication.App.MultiDataCache.getInstrumentByName(Symbol);
                if (instr == null)
                    return;

                if (e.KeyCode == Keys.Up)
                {
                    ((PFNumeric)sender).UpButton();
                }
                else
                    if (e.KeyCode == Keys.Down)
                    {
                        ((PFNumeric)sender).DownButton();
                    }

                e.Handled = true;
                e.SuppressKeyPress = true;
            }
            catch (Exception ex)
            {
                Utils.log("Key press error:" + ex.Message);
            }
        }

        #endregion


        /// <summary>
        /// Each change event is raised only with subscribers and while LockEvents is false. The
        /// parameterless overload sends the current property; the other sends the given value
        /// without storing it.
        /// </summary>
        public event OEParamChangedHandle SymbolChanged;
        public void OnSymbolChanged()
        {
            if (SymbolChanged != null && !LockEvents)
            {
                //manual set symbol
                SymbolChanged(Symbol);
            }
        }
        public void OnSymbolChanged(string newSymbol)
        {
            if (SymbolChanged != null && !LockEvents)
            {
                //manual set symbol
                SymbolChanged(newSymbol);
            }
        }

        /// <summary>
        /// Same rules as the symbol event, for the account.
        /// </summary>
        public event OEParamChangedHandle AccountChanged;
        public void OnAccountChanged()
        {
            if (AccountChanged != null && !LockEvents)
            {
                //set session account
                AccountChanged(Account);

            }
        }
        public void OnAccountChanged(string newAccount)
        {
            if (AccountChanged != null && !LockEvents)
            {
                //set manual account
                AccountChanged(newAccount);
            }
        }

        /// <summary>
        /// Same rules as the symbol event, for the route.
        /// </summary>
        public event OEParamChangedHandle RouteChanged;
        public void OnRouteChanged()
        {
            if (RouteChanged != null && !LockEvents)
            {
                RouteChanged(Route);

            }
        }
        public void OnRouteChanged(string newRoute)
        {
            if (RouteChanged != null && !LockEvents)
            {
                RouteChanged(newRoute);
            }
        }


        /// <summary>
        /// Raised by SetPanelHeight regardless of LockEvents.
        /// </summary>
        public event OEHeigthChanged HeightChanged;
        public void SetPanelHeight(Size s)
        {
            if (HeightChanged != null)
            {
                HeightChanged(s);
            }
        }


        /// <summary>
        /// BlockControl and OnProcessStage carry submission progress; OnDialogResult is declared
        /// for handlers outside this class.
        /// </summary>
        public event BlockControlHandle BlockControl;
        public event DialogResultHandle OnDialogResult;
        public event StringHandler OnProcessStage;


        #region Using from Trade Ticket

        /// <summary>
        /// Prefix of the success message. SubmitOrder overwrites it before sending, and
        /// OrderCallBack reads it when the reply arrives.
        /// </summary>
        private string _Mode = "Position";

        /// <summary>
        /// Determines whether given order type is aviable for current instrument
        /// and route.
        /// </summary>
        /// <param name="lOrdType">the type of the order to check</param>
        /// <returns>true if the order is allowable</returns>
        public bool isAllowableOrdType(String symbol, String route, int lOrdType)
        {
            // The order is rejected when the symbol, instrument or route is missing. TTO is
            // excluded for futures and options. Forex, futures and markets starting with "CDN"
            // exclude reserve, discretionary, pegged and TTO variants. The open types exclude
            // forex and futures. VWAP and the close types need an empty market or one of the four
            // listed, so a market "XYZ" rejects them. Straddle and strangle follow IsOption, and
            // everything else is left to the route.
            if (symbol == null) return false;

            IInstrument instr = null;
            if (baseDataCache != null)
            {
                instr = baseDataCache.getInstrumentByName(symbol);
            }
            else if (multiDataCache != null)
            {
                instr = multiDataCache.getInstrumentByName(symbol);
            }

            if (instr == null) return false;

            String market = instr.LastQuote != null ? instr.LastQuote.Market : "";
            // The route is looked up in the instrument's own cache, not in the selected account's
            // cache.
            Route m_route = instr.DataCache.getRouteByName(route);

            // if no route for given name - order type is not allowed
            if (m_route == null) return false;

            if (lOrdType == OrdType.WTS_ODT_TTO && instr.isFutureOrOption())
                return false;

            // Always true here, because a null route has already returned false.
            if (m_route != null)
            {
                if (instr.isForexSymbol() || instr.isFutureSymbol() || (market.Length > 0 && market.IndexOf("CDN") == 0))
                {
                    switch (lOrdType)
                    {
                        case Const.VALUE_RESERVE:
                        case Const.VALUE_DISCRETIONARY:
                        case Const.VALUE_RSV_DISC:
                        case Const.VALUE_RSV_TTO:
                        case OrdType.WTS_ODT_TTO:
                        case Const.VALUE_RSV_PEGGED:
                            return false;
                    }
                }

                switch (lOrdType)
                {
                    case Const.VALUE_MARKET_OPEN:
                    case Const.VALUE_LIMIT_OPEN:
                        if (instr.isForexSymbol() || instr.isFutureSymbol()) return false;
                        break;
                    case Const.VALUE_VWAP:
                        if (market != "" &&
                                market != "NYSE" &&
                                market != "AMEX" &&
                                market != "NNM" &&
                                market != "SCM"
                        ) return false;
                        break;

                    case Const.VALUE_MARKET_CLOSE:
                    case Const.VALUE_LIMIT_CLOSE:

                        if (market != "" &&
                                market != "NYSE" &&
                                market != "AMEX" &&
                                market != "NNM" &&
                                market != "SCM"
                        ) return false;
                        break;

                    case Const.VALUE_STRADDLE:
                    case Const.VALUE_STRANGLE:
                        return IsOption();
                }

                return m_route.IsAllowableOrderType(lOrdType);
            }

            return false;
        }

        /// <summary>
        /// Determines whether given order type is aviable for current instrument
        /// and route.
        /// </summary>
        /// <param name="lOrdType">the type of the order to check</param>
        /// <returns>true if the order is allowable</returns>
        public bool isAllowableOrdType(int lOrdType)
        {
            // Checks against the panel's current Symbol and Route.
            return isAllowableOrdType(Symbol, Route, lOrdType);
        }


        /// <summary>
        /// Checks if order Duration is avaliable for current instrument
        /// and current order type
        /// </summary>
        /// <param name="lTif"></param>
        /// <returns>true if Duration is avaliable</returns>
        public bool isAllowableTif(string symbol, string route, int lTif, int m_lOrdType)
        {
            // In single-cache mode without the all-market-TIF right, a market order allows only
            // Immediate. This check comes before the instrument lookup, so it answers even for an
            // unknown symbol.
            if (m_lOrdType == OrdType.WTS_ODT_MARKET && baseDataCache != null && !baseDataCache.RuleSet.isAllowed("FUNCTION_ALL_MARKET_TIF", null)) return lTif == (int)LTif.ORDER_TIF_IMMEDIATE;

            IInstrument instr = null;
            if (baseDataCache != null)
            {
                instr = baseDataCache.getInstrumentByName(symbol);
            }
            else if (multiDataCache != null)
            {
                instr = multiDataCache.getInstrumentByName(symbol);
            }
            if (instr == null) return false;

            // An unknown order type allows no duration.
            if (m_lOrdType == OrdType.WTS_ODT_UNKNOWN)
            {
                return false;
            }

            // The route comes from the selected account's cache in multi-cache mode, otherwise
            // from the instrument's cache. The route object alone then decides.
            Account account = (multiDataCache != null && Account != null) ? multiDataCache.GetAccountById(Account) : null;
            BaseDataCache cache = account != null ? account.DataCache : null;
            if (cache == null) cache = instr.DataCache;
            if (cache == null) return false;

            Route route_object = cache.getRouteByName(route);

            if (route_object == null)
            {
                return false;
            }

            return route_object.IsAllowableTif(lTif);
        }

        /// <summary>
        /// Checks if order Duration is avaliable for current instrument
        /// and current order type
        /// </summary>
        /// <param name="lTif"></param>
        /// <returns>true if Duration is avaliable</returns>
        public bool isAllowableTif(int lTif)
        {
            // Checks against the panel's current symbol, route and order type.
            return isAllowableTif(Symbol, Route, lTif, OrderType);
        }

        #endregion

        #region Parameters for window
        /// <summary>
        /// Reads baseDataCache directly. It gives "" when the account, instrument or last quote is
        /// missing.
        /// </summary>
        public String SelectedMarket
        {
            get
            {
                Account _account = baseDataCache.GetAccountById(Account);
                if (_account == null) return "";
                IInstrument _instr = _account.DataCache.getInstrumentByName(Symbol);
                if (_instr == null || _instr.LastQuote == null) return "";
                return _instr.LastQuote.Market;
            }
        }
        #endregion

        #region Partial procedure of Trade Ticket submit order

        /// <summary>
        /// Uses the application's global MultiDataCache rather than this panel's caches, and tries
        /// Account first, then MultyAccount. The close dialog opens only if the account has an
        /// order, not a position, for m_symbol.
        /// </summary>
        protected void ClosePositionForSymbol()
        {
            Account account = BaseApplication.App.MultiDataCache.GetAccountById(Account);
            if (account == null)
            {
                account = BaseApplication.App.MultiDataCache.GetAccountById(MultyAccount);
            }
            if (account == null) return;

            bool hasOrder = false;
            foreach (Order order in account.DataCache.OrdersList)
            {
                if (order.Symbol == m_symbol)
                {
                    hasOrder = true;
                    break;
                }
            }

            if (hasOrder)
            {
                ClosePosScr.ShowForm(account.DataCache, account, Symbol, true);
            }
        }

        /// <summary>
        /// Expects "symbol", "account" (an id string) and "orderId" entries. The "account" entry is
        /// replaced by the Account object in the caller's own table before the executor is called.
        /// It succeeds when "accepted" occurs after the first character of the reply; otherwise it
        /// returns the reply's error tag. It needs baseDataCache.
        /// </summary>
        public virtual String CancelOrder(Hashtable pTable)
        {
            String symbol = (String)pTable["symbol"];
            String accountId = (String)pTable["account"];
            Account acc = baseDataCache.GetAccountById(accountId);
            if (Account != null && symbol != null && acc != null)
            {
                pTable["account"] = acc;
                String xml = acc.DataCache.OrderExecutor.CancelOrder((string)pTable["orderId"], pTable);
                if (xml.IndexOf("accepted") > 0)
                    return "Orders was canceled successfully";
                else
                {
                    return ResponseProcessor.getTagValue(xml, "error");
                }
            }
            else
            {
                return "Invalid account or symbol.";
            }
        }

        /// <summary>
        /// The base class closes nothing and returns an empty string.
        /// </summary>
        public virtual String ClosePos(Hashtable pTable)
        {
            return "";
        }

        /// <summary>
        /// Copies only the keys that are present, so absent entries keep their current values.
        /// Values must be boxed as exactly int, double or string to match the casts. Stop price,
        /// account and the other PrepareData keys are not read.
        /// </summary>
        public void Parse(System.Collections.Hashtable hash)
        {
            if (hash.ContainsKey(VALUE_OPERATION))
                Operation = (int)hash[VALUE_OPERATION];
            if (hash.ContainsKey(VALUE_AMOUNT))
                Amount = (double)hash[VALUE_AMOUNT];
            if (hash.ContainsKey(VALUE_SYMBOL))
                Symbol = (string)hash[VALUE_SYMBOL];
            if (hash.ContainsKey(VALUE_PRICE))
                Price = (double)hash[VALUE_PRICE];
            if (hash.ContainsKey(VALUE_ORDERTYPE))
                OrderType = (int)hash[VALUE_ORDERTYPE];
            if (hash.ContainsKey(VALUE_DURATION))
                Duration = (int)hash[VALUE_DURATION];


            if (hash.ContainsKey(VALUE_RANGE))
                Range = (int)hash[VALUE_RANGE];

            if (hash.ContainsKey(VALUE_ROUTE))
                Route = (string)hash[VALUE_ROUTE];
        }

        #endregion

        /// <summary>
        /// Forwards a child's mouse movement to this control's own MouseMove handling, so the panel
        /// sees moves made over its labels.
        /// </summary>
        private void OnControl_MouseMove(object sender, MouseEventArgs e)
        {
            this.OnMouseMove(e);
        }

        /// <summary>
        /// Hooks direct Label children, GroupBox and Panel children, and the labels directly inside
        /// those; deeper nesting is not reached. Each call adds the handlers again, so calling it
        /// twice fires OnMouseMove twice per move.
        /// </summary>
        protected void EnableDragDropForAllControls()
        {
            foreach (Control cnt in this.Controls)
            {
                if (cnt is Label)
                {
                    cnt.MouseMove += new MouseEventHandler(OnControl_MouseMove);
                }

                if (cnt is GroupBox || cnt is Panel)
                {
                    cnt.MouseMove += new MouseEventHandler(OnControl_MouseMove);
                    foreach (Control cntInGr in cnt.Controls)
                    {
                        if (cntInGr is Label)
                        {
                            cntInGr.MouseMove += new MouseEventHandler(OnControl_MouseMove);
                        }
                    }
                }
            }
        }


        #region Controls parameters for current instrument, route, orderType, tif

        /// <summary>
        /// Get table with controls params for current state OE.
        /// </summary> 
        public virtual Dictionary<String, ControlParams> GetControlsParamsTable(String Account, String Symbol, String Route, int OrderType, int TIF, Hashtable rulesSet)
        {
            // The parameters Account, Symbol, Route and OrderType hide the properties of the same
            // name within this method, so those names here mean the arguments. It always starts
            // with all 17 entries at default ControlParams.
            Dictionary<String, ControlParams> controlsParams = new Dictionary<String, ControlParams>();

            controlsParams.Add(CONTROL_SYMBOLS_COMBO, new ControlParams());
            controlsParams.Add(CONTROL_ACCOUNTS_COMBO, new ControlParams());
            controlsParams.Add(CONTROL_ROUTES_COMBO, new ControlParams());
            controlsParams.Add(CONTROL_QUANTITY_NUMERIC, new ControlParams());
            controlsParams.Add(CONTROL_TIFF_COMBO, new ControlParams());

            controlsParams.Add(CONTROL_VWAP_PANEL, new ControlParams());
            controlsParams.Add(CONTROL_TIMETRIGGER_PANEL, new ControlParams());

            controlsParams.Add(CONTROL_SHOWQTY_NUMERIC, new ControlParams());
            controlsParams.Add(CONTROL_TRAILOFFSET_NUMERIC, new ControlParams());
            controlsParams.Add(CONTROL_DISCPRICE_NUMERIC, new ControlParams());
            controlsParams.Add(CONTROL_PRICE_NUMERIC, new ControlParams());
            controlsParams.Add(CONTROL_STOPPRICE_NUMERIC, new ControlParams());

            controlsParams.Add(CONTROL_BUY_BUTTON, new ControlParams());
            controlsParams.Add(CONTROL_SELL_BUTTON, new ControlParams());
            controlsParams.Add(CONTROL_RANGE_COMBO, new ControlParams());

            controlsParams.Add(CONTROL_HAVE_POSITION, new ControlParams());
            controlsParams.Add(CONTROL_HAVE_ORDER, new ControlParams());

            // Allow flags are set only for a positive order type. GetControlsParamsForWEB1 passes
            // -1, so only the symbol-based values are filled there.
            if (OrderType > 0)
            {

                controlsParams[CONTROL_SYMBOLS_COMBO].Allowed = true;
                controlsParams[CONTROL_ACCOUNTS_COMBO].Allowed = true;
                controlsParams[CONTROL_ROUTES_COMBO].Allowed = true;
                controlsParams[CONTROL_QUANTITY_NUMERIC].Allowed = true;
                controlsParams[CONTROL_TIFF_COMBO].Allowed = true;
                // The range combo is offered only for market orders.
                controlsParams[CONTROL_RANGE_COMBO].Allowed = OrderType == OrdType.WTS_ODT_MARKET;

                // The VWAP panel is decided by the panel's own order-type field, not by the
                // OrderType argument the other flags use.
                if (this.lOrderType == Const.VALUE_VWAP)
                {
                    controlsParams[CONTROL_VWAP_PANEL].Allowed = true;
                }
                else
                {
                    controlsParams[CONTROL_VWAP_PANEL].Allowed = false;
                }

                // The remaining per-control allow flags come from Const helpers keyed by the order
                // type.
                controlsParams[CONTROL_TIMETRIGGER_PANEL].Allowed = Const.timeTriggerAllowed(OrderType);
                controlsParams[CONTROL_SHOWQTY_NUMERIC].Allowed = Const.showQtyAllowed(OrderType);
                controlsParams[CONTROL_TRAILOFFSET_NUMERIC].Allowed = Const.trailOffAllowed(OrderType);
                controlsParams[CONTROL_DISCPRICE_NUMERIC].Allowed = Const.discPriceAllowed(OrderType);
                controlsParams[CONTROL_PRICE_NUMERIC].Allowed = Const.limitAllowed(OrderType);
                controlsParams[CONTROL_STOPPRICE_NUMERIC].Allowed = Const.stopAllowed(OrderType);

                if (multiDataCache != null)
                {
                    // Collects the account ids of the current selection as strings, to compare
                    // with ord.Account.ToString().
                    List<AccountInfo> lst_ = ProcessAccount();
                    List<String> lst = new List<string>();
                    for (int i = 0; i < lst_.Count; i++)
                    {
                        lst.Add(lst_[i].account);
                    }
                    lst_.Clear();

                    ArrayList posOrdList = multiDataCache.PositionsList;
                    foreach (Position ord in posOrdList)
                    {
                        if (ord.Symbol == Symbol && lst.Contains(ord.Account.ToString()))
                        {
                            break;
                        }
                    }
                    posOrdList.Clear();
                    posOrdList = null;

                    // In multi-cache mode the have-position flag is set to true here whatever the
                    // loop above found.
                    controlsParams[CONTROL_HAVE_POSITION].Allowed = true;

                    posOrdList = multiDataCache.OrdersList;
                    foreach (Order ord in posOrdList)
                    {
                        if (ord.Symbol == Symbol && lst.Contains(ord.Account.ToString()))
                        {
                            break;
                        }
                    }
                    posOrdList.Clear();
                    posOrdList = null;

                    // The have-order flag is likewise set to true whenever the multi cache is
                    // present.
                    controlsParams[CONTROL_HAVE_ORDER].Allowed = true;
                }
            }

            // Button captions are set only when both symbol and account are given.
            if (Symbol != null && Account != null)
            {
                String buyText = null;
                String shortText = null;
                getBuySellTexts(Symbol, Account, out buyText, out shortText);
                controlsParams[CONTROL_BUY_BUTTON].Text = buyText;
                controlsParams[CONTROL_SELL_BUTTON].Text = shortText;
            }

            // Single-cache numeric settings. Price fields get the instrument's precision and tick;
            // quantity fields get amount precision, increment and min/max. The default price is
            // the Bid, or 0 without a quote. In lots mode the default quantity is divided by the
            // lot size, so 1000 with a lot size of 100 shows 10.
            if (!String.IsNullOrEmpty(Symbol))
            {
                if (baseDataCache != null)
                {
                    IInstrument instrument = baseDataCache.getInstrumentByName(Symbol);

                    int PRECISION = baseDataCache.getPricePrecision(Symbol);
                    int qtyPrec = baseDataCache.getAmountPrecision(Symbol, sessionSettings);

                    decimal instrumentStep = (decimal)baseDataCache.getPriceIncrement(Symbol);
                    decimal amountMin = (decimal)baseDataCache.getMinAmount(Symbol, sessionSettings);
                    decimal amountMax = (decimal)baseDataCache.getMaxAmount(Symbol, sessionSettings);
                    float quote1Message = (instrument != null && instrument.LastQuote != null) ? instrument.LastQuote.Bid : 0;
                    float defAmountValForAlert = baseDataCache.getDefaultAmount(Symbol, rulesSet);
                    if (sessionSettings.ShowLots) defAmountValForAlert /= baseDataCache.getLotSize(Symbol, rulesSet);

                    decimal incValForQty = (decimal)baseDataCache.getAmountIncrement(this.Symbol);

                    controlsParams[CONTROL_TRAILOFFSET_NUMERIC].DecimalPlaces = PRECISION;
                    controlsParams[CONTROL_DISCPRICE_NUMERIC].DecimalPlaces = PRECISION;
                    controlsParams[CONTROL_PRICE_NUMERIC].DecimalPlaces = PRECISION;
                    controlsParams[CONTROL_STOPPRICE_NUMERIC].DecimalPlaces = PRECISION;

                    controlsParams[CONTROL_QUANTITY_NUMERIC].DecimalPlaces = qtyPrec;
                    controlsParams[CONTROL_SHOWQTY_NUMERIC].DecimalPlaces = qtyPrec;

                    controlsParams[CONTROL_TRAILOFFSET_NUMERIC].Inc = instrumentStep;
                    controlsParams[CONTROL_DISCPRICE_NUMERIC].Inc = instrumentStep;
                    controlsParams[CONTROL_PRICE_NUMERIC].Inc = instrumentStep;
                    controlsParams[CONTROL_STOPPRICE_NUMERIC].Inc = instrumentStep;

                    controlsParams[CONTROL_QUANTITY_NUMERIC].Inc = incValForQty;
                    controlsParams[CONTROL_SHOWQTY_NUMERIC].Inc = incValForQty;

                    controlsParams[CONTROL_QUANTITY_NUMERIC].Min = amountMin;
                    controlsParams[CONTROL_QUANTITY_NUMERIC].Max = amountMax;
                    controlsParams[CONTROL_SHOWQTY_NUMERIC].Min = amountMin;
                    controlsParams[CONTROL_SHOWQTY_NUMERIC].Max = amountMax;


                    controlsParams[CONTROL_PRICE_NUMERIC].Value = (decimal)quote1Message;
                    controlsParams[CONTROL_STOPPRICE_NUMERIC].Value = (decimal)quote1Message;
                    controlsParams[CONTROL_QUANTITY_NUMERIC].Value = (decimal)defAmountValForAlert;
                    controlsParams[CONTROL_SHOWQTY_NUMERIC].Value = (decimal)defAmountValForAlert;
                }
                else if (multiDataCache != null)
                {
                    // Multi-cache settings. The cache values here are in lots, so they are
                    // multiplied by the lot size when ShowLots is off: a minimum of 1 with a lot
                    // size of 100 becomes 100. An unknown instrument returns the table with only
                    // allow flags and captions.
                    IInstrument instrument = multiDataCache.getInstrumentByName(Symbol);
                    if (instrument == null) return controlsParams;
                    int lotSize = multiDataCache.getLotSize(Symbol, rulesSet);
                    int PRECISION = multiDataCache.getPrecision(Symbol);
                    decimal instrumentStep = (decimal)multiDataCache.getPoint(Symbol);
                    decimal delta_ctrl = new decimal(0);
                    decimal delta_alt = new decimal(0);
                    if (instrument != null)
                    {
                        // The Ctrl and Alt step sizes are MinDelta times the instrument type's
                        // multipliers, so MinDelta 0.01 with PriceIncCtrl 10 steps by 0.1.
                        delta_ctrl = (decimal)instrument.MinDelta * instrument.getInstrumentTypeSttings().PriceIncCtrl;
                        delta_alt = (decimal)instrument.MinDelta * instrument.getInstrumentTypeSttings().PriceIncAlt;
                    }

                    float quote1Message = (instrument != null && instrument.LastQuote != null) ? instrument.LastQuote.Bid : 0;
                    decimal amountMin = (decimal)(multiDataCache.getMinAmount(Symbol, sessionSettings));
                    decimal amountMax = (decimal)(multiDataCache.getMaxAmount(Symbol, sessionSettings));
                    if (!sessionSettings.ShowLots)
                    {
                        amountMin = (decimal)amountMin * lotSize;
                        amountMax = (decimal)amountMax * lotSize;
                    }
                    int qtyPrec = multiDataCache.getAmountPrecision(Symbol, sessionSettings);
                    float defAmountValForAlert = multiDataCache.getDefaultAmount(Symbol, rulesSet);
                    if (!sessionSettings.ShowLots)
                    {
                        defAmountValForAlert = defAmountValForAlert * lotSize;
                    }
                    decimal incValForQty = (decimal)multiDataCache.getAmountIncrement(this.Symbol);
                    if (!sessionSettings.ShowLots)
                    {
                        incValForQty = (decimal)incValForQty * lotSize;
                    }

                    controlsParams[CONTROL_TRAILOFFSET_NUMERIC].DecimalPlaces = PRECISION;
                    controlsParams[CONTROL_DISCPRICE_NUMERIC].DecimalPlaces = PRECISION;
                    controlsParams[CONTROL_PRICE_NUMERIC].DecimalPlaces = PRECISION;
                    controlsParams[CONTROL_STOPPRICE_NUMERIC].DecimalPlaces = PRECISION;

                    controlsParams[CONTROL_QUANTITY_NUMERIC].DecimalPlaces = qtyPrec;
                    controlsParams[CONTROL_SHOWQTY_NUMERIC].DecimalPlaces = qtyPrec;

                    controlsParams[CONTROL_TRAILOFFSET_NUMERIC].Inc = instrumentStep;
                    controlsParams[CONTROL_DISCPRICE_NUMERIC].Inc = instrumentStep;
                    controlsParams[CONTROL_PRICE_NUMERIC].Inc = instrumentStep;
                    controlsParams[CONTROL_STOPPRICE_NUMERIC].Inc = instrumentStep;

                    controlsParams[CONTROL_TRAILOFFSET_NUMERIC].CtrlInc = delta_ctrl;
                    controlsParams[CONTROL_DISCPRICE_NUMERIC].CtrlInc = delta_ctrl;
                    controlsParams[CONTROL_PRICE_NUMERIC].CtrlInc = delta_ctrl;
                    controlsParams[CONTROL_STOPPRICE_NUMERIC].CtrlInc = delta_ctrl;

                    controlsParams[CONTROL_TRAILOFFSET_NUMERIC].AltInc = delta_alt;
                    controlsParams[CONTROL_DISCPRICE_NUMERIC].AltInc = delta_alt;
                    controlsParams[CONTROL_PRICE_NUMERIC].AltInc = delta_alt;
                    controlsParams[CONTROL_STOPPRICE_NUMERIC].AltInc = delta_alt;


                    controlsParams[CONTROL_QUANTITY_NUMERIC].Inc = incValForQty;
                    controlsParams[CONTROL_SHOWQTY_NUMERIC].Inc = incValForQty;

                    controlsParams[CONTROL_QUANTITY_NUMERIC].Min = amountMin;
                    controlsParams[CONTROL_QUANTITY_NUMERIC].Max = amountMax;
                    controlsParams[CONTROL_SHOWQTY_NUMERIC].Min = amountMin;
                    controlsParams[CONTROL_SHOWQTY_NUMERIC].Max = amountMax;


                    controlsParams[CONTROL_PRICE_NUMERIC].Value = (decimal)quote1Message;
                    controlsParams[CONTROL_STOPPRICE_NUMERIC].Value = (decimal)quote1Message;
                    controlsParams[CONTROL_QUANTITY_NUMERIC].Value = (decimal)defAmountValForAlert;
                    controlsParams[CONTROL_SHOWQTY_NUMERIC].Value = (decimal)defAmountValForAlert;
                    // The default trailing offset is MinDelta times the instrument type's
                    // TrailOffset setting.
                    controlsParams[CONTROL_TRAILOFFSET_NUMERIC].Value = (decimal)instrument.MinDelta * (decimal)instrument.getInstrumentTypeSttings().TrailOffset;

                    //add for instrument trade right
                    if(instrument.IsTradable)
                    {
                        controlsParams[CONTROL_BUY_BUTTON].Allowed = true;
                        controlsParams[CONTROL_SELL_BUTTON].Allowed = true;
                    }
                    else
                    {
                        controlsParams[CONTROL_BUY_BUTTON].Allowed = false;
                        controlsParams[CONTROL_SELL_BUTTON].Allowed = false;
                    }
                }
            }

            return controlsParams;
        }

        /// <summary>
        /// Single-cache mode starts with "Buy" and "Short" captions, multi-cache mode with "Buy"
        /// and "Sell", and a panel with no cache gets empty captions. The last matching position in
        /// the list wins, and a nonzero AmountExp1 switches the captions to "Buy"/"Sell" using the
        /// panel's Symbol property rather than the symbol argument.
        /// </summary>
        private void getBuySellTexts(String symbol, String account, out String buyText, out String sellText)
        {
            buyText = "Buy " + symbol;
            sellText = "Short " + symbol;
            if (baseDataCache != null)
            {
                Position pos = null;
                Account acc = baseDataCache.GetAccountById(account);
                IInstrument instr = baseDataCache.getInstrumentByName(symbol);
                if (acc == null || instr == null) return;
                foreach (Position p in baseDataCache.PositionsList)
                {
                    if (p.Instrument.Name == instr.Name && p.Account != null && p.Account.AcctNumber == acc.AcctNumber)
                    {
                        pos = p;
                    }
                }
                if (pos == null) return;
                if (pos.AmountExp1 < 0)
                {
                    buyText = "Buy " + Symbol;
                    sellText = "Sell " + Symbol;
                }
                else if (pos.AmountExp1 > 0)
                {
                    buyText = "Buy " + Symbol;
                    sellText = "Sell " + Symbol;
                }
            }
            else if (multiDataCache != null)
            {
                buyText = "Buy " + symbol;
                sellText = "Sell " + symbol;
                Position pos = null;
                Account acc = multiDataCache.GetAccountById(account);
                IInstrument instr = multiDataCache.getInstrumentByName(symbol);
                if (acc == null || instr == null) return;
                foreach (Position p in multiDataCache.PositionsList)
                {
                    if (p.Instrument.Name == instr.Name && p.Account != null && p.Account.AcctNumber == acc.AcctNumber)
                    {
                        pos = p;
                    }
                }
                if (pos == null) return;
                if (pos.AmountExp1 < 0)
                {
                    buyText = "Buy " + Symbol;
                    sellText = "Sell " + Symbol;
                }
                else if (pos.AmountExp1 > 0)
                {
                    buyText = "Buy " + Symbol;
                    sellText = "Sell " + Symbol;
                }
            }
            else
            {
                buyText = "";
                sellText = "";
            }
        }

        /// <summary>
        /// Get table with controls params for current state OE.
        /// </summary> 
        public virtual Hashtable GetControlsParamsTableString(String Account, String Symbol, String Route, int OrderType, int TIF, Hashtable specTable)
        {
            // The same table flattened to strings, with each ControlParams turned into its
            // ToString text.
            Dictionary<String, ControlParams> table = GetControlsParamsTable(Account, Symbol, Route, OrderType, TIF, specTable);
            Hashtable controlsParamsString = new Hashtable(table.Count);
            foreach (KeyValuePair<String, ControlParams> pair in table)
            {
                controlsParamsString.Add(pair.Key, pair.Value.ToString());
            }
            return controlsParamsString;
        }



        /// <summary>
        /// Passes no account, symbol or route, so only the order-type allow flags are filled. The
        /// result is a run of "key:params;" pairs.
        /// </summary>
        public string GetControlsParamsForWEB(int OrderType)
        {
            string table = "";
            Dictionary<String, ControlParams> tmp = GetControlsParamsTable(null, null, null, OrderType, 0, null);
            foreach (KeyValuePair<String, ControlParams> pair in tmp)
            {
                table += pair.Key + ":" + pair.Value.ToString() + ";";
            }
            return table;
        }


        /// <summary>
        /// Uses order type -1 to skip the allow flags and emits only each control's Value, for
        /// example the Bid under the "Price" key, as "key:value;".
        /// </summary>
        public string GetControlsParamsForWEB1(string Symbol)
        {
            string table = "";
            Dictionary<String, ControlParams> tmp = GetControlsParamsTable(null, Symbol, null, -1, 0, null);
            foreach (KeyValuePair<String, ControlParams> pair in tmp)
            {
                table += pair.Key + ":" + pair.Value.Value + ";";
            }
            return table;
        }

        /// <summary>
        /// Hook that applies the computed table to real controls; the base has none.
        /// </summary>
        public virtual void ApplyControlsParamsTable(Dictionary<String, ControlParams> controlsParam, bool setDefaultValue)
        {

        }

        /// <summary>
        /// Performs GetControlsParamsTable and ApplyControlsParamsTable
        /// </summary>
        public virtual void UpdateInterface(bool setDefaultValue, Hashtable rulesTable)
        {
            // The current Duration is passed as the TIF argument.
            ApplyControlsParamsTable(GetControlsParamsTable(Account, Symbol, Route, OrderType, Duration, rulesTable), setDefaultValue);
        }

        /// <summary>
        /// A newly created delegate can remove the handler because delegates compare equal by
        /// target and method. Panels built with a BaseDataCache have nothing to remove.
        /// </summary>
        public virtual void Destroy()
        {
            if (multiDataCache != null)
            {
                multiDataCache.OnAddInstrumentEvent -= new OnAddInstrumentDelegate(OnAddInstrumentEvent);
            }
        }

        /// <summary>
        /// Set external param (by scripting).
        /// </summary>
        /// <param name="orderParams"></param>
        public virtual void SetParams(Hashtable orderParams)
        {
        }

        #endregion


        #region IWantClose

        /// <summary>
        /// When set, SubmitOrder raises IWantClose right after sending.
        /// </summary>
        protected bool closeAfterFirstTrading;
        public virtual bool CloseAfterFirstTrading
        {
            get
            {
                return closeAfterFirstTrading;
            }
            set
            {
                closeAfterFirstTrading = value;
            }
        }

        /// <summary>
        /// Raised by OnIWantClose; LockEvents does not suppress it.
        /// </summary>
        public event System.Threading.ThreadStart IWantClose;
        public void OnIWantClose()
        {
            if (IWantClose != null)
            {
                IWantClose();
            }
        }

        #endregion

        #region Rulse compare

        /// <summary>
        /// The base panel claims no instrument; subclasses override this to accept the instruments
        /// they handle.
        /// </summary>
        public virtual bool IsAvailableForInstrumnet(String instr)
        {
            return false;
        }
        #endregion

        /// <summary>
        /// Returned by Properties; the base class never adds to it.
        /// </summary>
        protected ArrayList properties = new ArrayList();
        public virtual ArrayList Properties
        {
            get
            {
                return properties;
            }
        }

        #region ICaller Members

        /// <summary>
        /// The ICaller callback is ignored by the base panel.
        /// </summary>
        public virtual void callBack(ArrayList v)
        {
        }

        #endregion

        /// <summary>
        /// Subclasses override this to report their preferred size; the base asks for a height of
        /// 120.
        /// </summary>
        public virtual Size GetDefaultHeight()
        {
            return new Size(-1, 120);
        }
    }
}
