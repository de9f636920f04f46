/*
 * Presents one trading position as a row of a grid table, with 55 columns whose order is fixed by
 * the static Posr array. The grid asks for ColumnCount and GetColumnParams to lay out headers,
 * then getValue, getColumnLabel, compareTo and getEditable for each cell, always by column index.
 * The index is the shared contract: the switch statements and index checks all rely on the order
 * of Posr. When the wrapped position raises Update, posOrder_Update moves the call to the GUI
 * thread when an invoker is set and needs it, then fireUpdate notifies every registered listener.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using com.bravoro.zendetro.util;
using com.bravoro.zendetro.gui.element;

namespace com.bravoro.zendetro.cache
{
	/// <summary>
	/// Table row for one Position, built over a base item that supplies sessionSettings, which this
	/// class reads for the lots display and local time conversion.
	/// </summary>
	public class PositionItem:BaseItem, ITableItem 
	{

		#region Properties
		/// <summary>
		/// Position shown by this row; every getValue and getColumnLabel branch checks it for null
		/// before use.
		/// </summary>
		private Position fPosOrder;
		public Position Position {
		    get {return fPosOrder;}
            // The old position is unsubscribed before the new one is subscribed, so a replaced
            // position no longer refreshes this row.
            set {
                if (fPosOrder != null)
                    fPosOrder.Update -= new EventHandler(posOrder_Update);
                fPosOrder = value;
                if (fPosOrder != null)
                    fPosOrder.Update += new EventHandler(posOrder_Update);
            }
        }
		#endregion

		#region Fields

        /// <summary>
        /// Only one of these two caches is set, depending on which constructor ran; the other stays
        /// null.
        /// </summary>
        private BaseDataCache FDataCache = null;
        /// <summary>
        /// When set, GetColumnParams hides columns according to permission checks on this cache.
        /// </summary>
        private MultiDataCache FMultiDataCache = null;

		#endregion

		#region Constructors
		/// <summary>
		/// Sets the field directly instead of using the Position property, because there is no
		/// earlier position to unsubscribe; the handler is attached once.
		/// </summary>
		public PositionItem(MultiDataCache dataCache, Position pos, SessionSettings sessionSettings):base(sessionSettings)
		{
            this.FMultiDataCache = dataCache;
            this.fPosOrder = pos;
            if (fPosOrder != null)
                fPosOrder.Update += new EventHandler(posOrder_Update);
        }

        /// <summary>
        /// Same as the other constructor, but with a BaseDataCache, so no permission-based column
        /// hiding is applied.
        /// </summary>
        public PositionItem(BaseDataCache dataCache, Position pos, SessionSettings sessionSettings)
            : base(sessionSettings)
        {
            this.FDataCache = dataCache;
            this.fPosOrder = pos;
            if (fPosOrder != null)
                fPosOrder.Update += new EventHandler(posOrder_Update);
        }

        /// <summary>
        /// Runs when the wrapped position changes; the position may raise the event on any thread.
        /// </summary>
        private void posOrder_Update(object sender, EventArgs e)
        {
            // If the invoker exists and the call is off the GUI thread, the same handler is posted
            // asynchronously to the GUI thread and this call returns, so listeners run only once,
            // on that thread; with no invoker, listeners run on the calling thread.
            if (BaseApplication.App.FMainGUIInvoker != null && BaseApplication.App.FMainGUIInvoker.InvokeRequired)
            {
                BaseApplication.App.FMainGUIInvoker.BeginInvoke(new EventHandler(posOrder_Update), new object[] { sender, e });
                return;
            }
            fireUpdate();
        }

        /// <summary>
        /// Registered row listeners, kept in the order they were added and without duplicates.
        /// </summary>
        private List<IItemListener> fListeners = new List<IItemListener>();

		#endregion // ~Constructors

		#region ITableItem implementation

        /// <summary>
        /// Column definitions; an entry's position in this array is the column index used by every
        /// switch and range check in the class, so inserting or reordering entries shifts all of
        /// them.
        /// </summary>
        private static ColumnParams[] Posr = new ColumnParams[] {
            new ColumnParams("inf.instrum"         , Resources.getResource("inf.instrum"         ), Resources.getResource("inf.instrum.descr"        ) ,70 , 0 , true , true, true ),
            new ColumnParams("inf.Account"         , Resources.getResource("inf.Account"         ), Resources.getResource("inf.Account.descr"        ) ,70 , 0 , false, true, true ),
            new ColumnParams("inf.Quantity"        , Resources.getResource("inf.Quantity"        ), Resources.getResource("inf.Quantity.descr"       ) ,70 , 2 , true , true, false ),
            new ColumnParams("inf.Basis"           , Resources.getResource("inf.Basis"           ), Resources.getResource("inf.Basis.descr"          ) ,70 , 3 , false, true, false ),
            new ColumnParams("inf.PendingBuyShares", Resources.getResource("inf.PendingBuyShares"), Resources.getResource("inf.PendingBuyShares.descr") ,70 , 3 , false, false, false ),
            new ColumnParams("inf.PendingSellShares",Resources.getResource("nf.PendingSellShares" ),Resources.getResource("nf.PendingSellShares.descr")  ,70 , 3 , false, false, false ),
            new ColumnParams("inf.RealizedPNL"     , Resources.getResource("inf.RealizedPNL"     ), Resources.getResource("inf.RealizedPNL.descr"    ) ,70 , 3 , true , false, false),
            new ColumnParams("inf.CloseableShares" , Resources.getResource("inf.CloseableShares" ), Resources.getResource("inf.CloseableShares.descr")  ,70 , 3 , true , false, false ), 
            new ColumnParams("inf.MMRPct"          , Resources.getResource("inf.MMRPct"          ), Resources.getResource("inf.MMRPct.descr")         ,70 , 0 , false, false, false ),
            new ColumnParams("inf.MMRUsed"         , Resources.getResource("inf.MMRUsed"         ), Resources.getResource("inf.MMRUsed.descr")        ,70 , 0 , false, false, false ),              
            new ColumnParams("inf.OvernightPosition",Resources.getResource("inf.OvernightPosition"), Resources.getResource("inf.OvernightPosition.descr")  ,70 , 0 , false, false, false ),   
            new ColumnParams("inf.OvernightPrice" , Resources.getResource("inf.OvernightPrice" )   ,Resources.getResource("inf.OvernightPrice.descr")     ,70 , 0 , false, false, false ),
            new ColumnParams("inf.Company"        , Resources.getResource("inf.Company"        ) , Resources.getResource("inf.Company.descr")       ,70 , 0 , false, false, true ),
            new ColumnParams("inf.Market"         , Resources.getResource("inf.Market"         ) , Resources.getResource("inf.Market.descr")        ,70 , 0 , false, false, true ),
            new ColumnParams("inf.Last"           , Resources.getResource("inf.Last"           )  , Resources.getResource("inf.Last.descr")          ,70 , 1 , false, false, false ),
            new ColumnParams("inf.LastSize"       , Resources.getResource("inf.LastSize"       )  , Resources.getResource("inf.LastSize.descr")      ,70 , 1 , false, false, false),   
            new ColumnParams("inf.volume"         , Resources.getResource("inf.volume"         )  , Resources.getResource("inf.volume.descr")        ,70 , 1 , false, false, false),   
            new ColumnParams("inf.bid"            , Resources.getResource("inf.bid"            )  , Resources.getResource("inf.bid.descr")           ,70 , 1 , false, false, false ),
            new ColumnParams("inf.BidSize"        , Resources.getResource("inf.BidSize"        )  , Resources.getResource("inf.BidSize.descr")       ,70 , 1 , false, false, false ),
            new ColumnParams("inf.ask"            , Resources.getResource("inf.ask"            )  , Resources.getResource("inf.ask.descr")           ,70 , 1 , false, false, false ),
            new ColumnParams("inf.AskSize"        , Resources.getResource("inf.AskSize"        )  , Resources.getResource("inf.AskSize.descr")       ,70 , 1 , false, false, false ),
            new ColumnParams("inf.change"         , Resources.getResource("inf.change"         )  , Resources.getResource("inf.change.descr")        ,70 , 2 , false, false, false ),
            new ColumnParams("inf.changepr"       , Resources.getResource("inf.changepr"       )  , Resources.getResource("inf.changepr.descr")      ,70 , 2 , false, false, false ),
            new ColumnParams("inf.open"           , Resources.getResource("inf.open"           )  , Resources.getResource("inf.open.descr")          ,70 , 0 , false, false, false ),
            new ColumnParams("inf.hight"          , Resources.getResource("inf.hight"          )  , Resources.getResource("inf.hight.descr")         ,70 , 0, false, false, false ),
            new ColumnParams("inf.low"            , Resources.getResource("inf.low"            )  , Resources.getResource("inf.low.descr")           ,70 , 0, false, false, false ),
            new ColumnParams("inf.PrevClose"      , Resources.getResource("inf.PrevClos"       )  , Resources.getResource("inf.PrevClos.descr")      ,70 , 0, false, false, false ),
            new ColumnParams("inf.Flags"          , Resources.getResource("inf.Flags"          )  , Resources.getResource("inf.Flags.descr")         ,70 , 0, false, false, false ),
            new ColumnParams("inf.ContractSize"   , Resources.getResource("inf.ContractSize"   )  , Resources.getResource("inf.ContractSize.descr")  ,70 , 0, false, true, false ),
            new ColumnParams("inf.MarginMult"     , Resources.getResource("inf.MarginMult"     )  , Resources.getResource("inf.MarginMult.descr")    ,70 , 0, false, false, false ),
            new ColumnParams("inf.ExpDate"        , Resources.getResource("inf.ExpDate"        )  , Resources.getResource("inf.ExpDate.descr")       ,70 , 0, false, true, true ),
            new ColumnParams("inf.strike"         , Resources.getResource("inf.strike"         )  , Resources.getResource("inf.ExpYear.descr")       ,70 , 0, false, true, true ),
            new ColumnParams("inf.Underlier"      , Resources.getResource("inf.Underlier"      )  , Resources.getResource("inf.Underlier.descr")     ,70 , 0, false, false, true ),
            new ColumnParams("inf.Tick"           , Resources.getResource("inf.Tick"           )  , Resources.getResource("inf.Tick.descr")          ,70 , 0, false, false, false ),
            
            new ColumnParams("inf.TradeTrend"     , Resources.getResource("inf.TradeTrend"     ) , Resources.getResource("inf.TradeTrend.descr")     ,70, 0, false, false, false ),
            new ColumnParams("inf.Range"          , Resources.getResource("inf.Range"           ) , Resources.getResource("inf.Range.descr")          ,70, 0, false, false, false ),
            new ColumnParams("inf.RangePr"        , Resources.getResource("inf.RangePr"         ) , Resources.getResource("inf.RangePr.descr")        ,70, 0, false, false, false ),
            
            new ColumnParams("pos.number"      , Resources.getResource("pos.number"      ), Resources.getResource("pos.number.descr"     ) ,70 , 0 , false, true, false ),
            new ColumnParams("Operation"       , Resources.getResource("Operation"      ), Resources.getResource("Operation.descr"      ) ,70 , 0 , false, true, true ),
            new ColumnParams("pos.date_time"   , Resources.getResource("pos.date_time"  ), Resources.getResource("pos.date_time.descr"  ) ,70 , 10, false, true, false ),    
            new ColumnParams("pos.exp1"        , Resources.getResource("pos.exp1"       ), Resources.getResource("pos.exp1.descr"       ) ,70 , 2, false, false, false ),  
            new ColumnParams("pos.exp2"        , Resources.getResource("pos.exp2"       ), Resources.getResource("pos.exp2.descr"       ) ,70 , 2, false, false, false ),    
            new ColumnParams("cur_price"       , Resources.getResource("cur_price"      ), Resources.getResource("cur_price.descr"      ) ,70 , 1, false, true, false ),  
            new ColumnParams("sl"              , Resources.getResource("sl"             ), Resources.getResource("sl.descr"             ) ,70 , 3, false, true, false ),  
            new ColumnParams("tp"              , Resources.getResource("tp"             ), Resources.getResource("tp.descr"             ) ,70 , 3, false, true, false ),  
            new ColumnParams("pos.exp1_close"  , Resources.getResource("pos.exp1_close" ), Resources.getResource("pos.exp1_close.descr" ) ,70 , 2, false, false, false ), 
            new ColumnParams("pos.exp2_close"  , Resources.getResource("pos.exp2_close" ), Resources.getResource("pos.exp2_close.descr" ) ,70 , 2, false, false, false ),
            new ColumnParams("pos.profit_exp2" , Resources.getResource("pos.profit_exp2"), Resources.getResource("pos.profit_exp2.descr") ,70 , 2, false, false, false ),    
            new ColumnParams("pos.profit_usd"  , Resources.getResource("pos.profit_usd") + " USD", Resources.getResource("pos.profit_usd.descr"),70 , 2, true, true, false ),
            new ColumnParams("pos.swaps"   , Resources.getResource("pos.swaps")    , Resources.getResource("pos.swaps.descr")     ,70 ,2  , false, true, false ),
            new ColumnParams("pos.exposition_usd"    , Resources.getResource("pos.exposition_usd") + " USD", Resources.getResource("pos.exposition_usd.descr"),70 , 3, false, true, false ),
            new ColumnParams("pos.commissions"       , Resources.getResource("pos.commissions")   , Resources.getResource("pos.commissions.descr") ,70 , 2, false, true, false ),
            new ColumnParams("order.comments"  , Resources.getResource("order.comments"), Resources.getResource("order.comments.descr") ,70, 0, false, false, false ),
            new ColumnParams("order.route"     , Resources.getResource("order.route")   , Resources.getResource("order.route.descr") ,70 , 0, false, true, true ),
            new ColumnParams("inf.type"        , Resources.getResource("inf.type")      , Resources.getResource("inf.type.descr")    ,70 , 0, false, true, true ) };


        /// <summary>
        /// Only the SL (43) and TP (44) columns can be edited; any other column returns false, with
        /// at most dynPropType changed.
        /// </summary>
        public bool getEditable(int column, ref object dynPropVal, ref int dynPropType,
            ref string[] variants, ref bool enableEditVariants, ref int presicion, ref decimal increment, ref bool isButton, ref decimal min, ref decimal max,
			ref bool autoApply, Hashtable rulesTable)
		{
            // Marks price columns; for column 43 this is later replaced by DOUBLE_REMOVE.
            if (column == 43 || column == 17 || column == 19 || column == 23 || column == 26 || column == 11 || column == 14)  
            {
                dynPropType = DynProperty.PRICE;
            }
            if ((column == 43) || (column == 44))
            {
                // Positions with a positive strike price are not editable here; the method returns
                // before any value is filled in.
                if (Position.StrikePrice > 0)
                    return false;
                if (column == 43)
                {
                    if (this.fPosOrder.SLOrder != null)
                    {
                        // The editor starts from the current stop-loss order price, or 0 when
                        // there is no such order.
                        dynPropVal = fPosOrder.SLOrder.Price;
                    }
                    else
                    {
                        dynPropVal = 0;
                    }
                }
                if (column == 44)
                {
                    if (this.fPosOrder.TPOrder != null)
                    {
                        dynPropVal = fPosOrder.TPOrder.Price;
                    }
                    else
                    {
                        dynPropVal = 0;
                    }
                }
                // The edited value is limited to 0 through 10000, with precision and step taken
                // from the instrument's data cache.
                dynPropType = DynProperty.DOUBLE_REMOVE;
                min = new decimal(0);
                if (fPosOrder != null)
                {
                    presicion = fPosOrder.Instrument.DataCache.getPricePrecision(fPosOrder.Instrument);
                    increment = (decimal)fPosOrder.Instrument.DataCache.getPriceIncrement(fPosOrder.Instrument);
                    max = new decimal(10000);
                }
                return true;
            }
            return false;
        }

        #region Overrides

        /// <summary>
        /// Builds the row key as the constant order number followed by the vendor name in
        /// parentheses, e.g. number 1234 and vendor VendorA give "1234(VendorA)", so equal numbers
        /// from two vendors give different keys.
        /// </summary>
        public static string GetItemId(Order pos)
        {
            return pos.FConstOrderNumber + "(" + pos.DataCache.VendorName + ")";
        }

        /// <summary>
        /// Empty string when no position is set, so such rows all share the same key.
        /// </summary>
        public virtual string ItemId
        {
            get
            {
                if (fPosOrder == null)
                    return "";
                return PositionItem.GetItemId(fPosOrder);
            }
        }

		/// <summary>
		/// Always the full length of Posr; hidden columns are still counted, and rulesTable is not
		/// used.
		/// </summary>
		public virtual int ColumnCount(Hashtable rulesTable)
		{
            return Posr.Length;
		}

		/// <summary>
		/// Returns the raw value of a column. A missing position or quote yields "", null, 0 or 0f
		/// depending on the column; in a ternary the 0 takes the type of the other branch.
		/// </summary>
		public virtual object getValue(int column,Hashtable rulesTable) 
		{
            switch (column)
			{
			    // Instrument name, with ":" and the route appended when the cache asks to show
			    // routes, e.g. "ABC:R1".
			    case 0:
                    if (fPosOrder == null || fPosOrder.Instrument == null) return "";
                    return fPosOrder.Instrument.Name + (fPosOrder.DataCache.NeedShowRoute ? ":" + fPosOrder.Route : "");
			    case 1:
                    if (fPosOrder == null)
                        return null;
                    return fPosOrder.Account;
			    // Signed quantity: buys stay positive, sells are negated unless the amount is
			    // already negative. A sell of 5 gives -5, and a sell stored as -5 also gives -5.
			    case 2:
                    if (fPosOrder == null)
                        return 0f;
				    int k = 1;
                    if ( fPosOrder.BuySell != Const.VALUE_BUY )
                        k = -1;
                    if (fPosOrder.Amount < 0 && k < 0)
                        k = 1;
                    // Without lots display the amount is converted to units with the lot size,
                    // e.g. a sell of 2 lots of size 100 gives -200.
                    if (!sessionSettings.ShowLots)
                        return fPosOrder.Amount * fPosOrder.Instrument.getLotSize(fPosOrder.isOption(), fPosOrder.PutCall) * k ;
                    else
                        return fPosOrder.Amount * k;
			    case 3:
				    return ((fPosOrder != null ) ? fPosOrder.Price : 0);
			    case 4:
			    	return ((fPosOrder!=null ) ? fPosOrder.PendingBuyShares : 0);
			    case 5:
			    	return ((fPosOrder!=null ) ? fPosOrder.PendingSellShares : 0);
			    case 6:
				    return ((fPosOrder != null ) ? fPosOrder.RealizedPNL : 0);
                case 7:
				    return ((fPosOrder != null ) ? fPosOrder.CloseableShares : 0);
                case 8:
				    return ((fPosOrder != null ) ? fPosOrder.MMRPct : 0);
                case 9:
				    return ((fPosOrder != null ) ? fPosOrder.MMRUsed : 0);
		        case 10:
                    return ((fPosOrder!=null) ? fPosOrder.OvernightPosition : 0);
		        case 11:
                    return ((fPosOrder != null ) ? fPosOrder.OvernightPrice : 0);
			    case 12:
                    if ( fPosOrder == null || fPosOrder.LastQuote == null) return "";
				    return fPosOrder.LastQuote.Company;
			    case 13:
                    if ( fPosOrder == null || fPosOrder.LastQuote == null) return "";
				    return fPosOrder.LastQuote.Market;
			    case 14:
				    return ((fPosOrder != null  && fPosOrder.LastQuote!=null) ? fPosOrder.LastQuote.LastPice : 0);
			    case 15:
				    return ((fPosOrder != null  && fPosOrder.LastQuote!=null) ? fPosOrder.LastQuote.LastSize: 0);
                case 16:
				    return ((fPosOrder != null  && fPosOrder.LastQuote!=null) ? fPosOrder.LastQuote.VolumeTotal : 0);
			    case 17:
				    return ((fPosOrder != null  && fPosOrder.LastQuote!=null) ? fPosOrder.LastQuote.Bid: 0);
                case 18:
				    return ((fPosOrder != null  && fPosOrder.LastQuote!=null) ? fPosOrder.LastQuote.BidSize : 0);
			    case 19:
				    return ((fPosOrder != null  && fPosOrder.LastQuote!=null) ? fPosOrder.LastQuote.Ask: 0);
			    case 20:
                    return ((fPosOrder != null && fPosOrder.LastQuote != null) ? fPosOrder.LastQuote.AskSize : 0);
                case 21:
                    return ((fPosOrder != null && fPosOrder.LastQuote != null) ? fPosOrder.LastQuote.Change : 0);
                case 22:
                    return ((fPosOrder != null && fPosOrder.LastQuote != null) ? fPosOrder.LastQuote.ChangePr : 0);
                case 23:
                    return ((fPosOrder != null && fPosOrder.LastQuote != null) ? fPosOrder.LastQuote.Open : 0);
                case 24:
                    return ((fPosOrder != null && fPosOrder.LastQuote != null) ? fPosOrder.LastQuote.High : 0);
                case 25:
                    return ((fPosOrder != null && fPosOrder.LastQuote != null) ? fPosOrder.LastQuote.Low : 0);
                case 26:
                    return ((fPosOrder != null && fPosOrder.LastQuote != null) ? fPosOrder.LastQuote.PrevClose : 0);
                case 27:
                    return ((fPosOrder != null && fPosOrder.LastQuote != null) ? fPosOrder.LastQuote.Flags : 0);
                // Contract size from the quote when it is nonzero, else the instrument's lot size;
                // "" when no position is set.
                case 28:
                    if (fPosOrder != null)
                    {
                        if (fPosOrder.LastQuote != null && fPosOrder.LastQuote.ContractSize != 0)
                            return fPosOrder.LastQuote.ContractSize;
                        else
                            return fPosOrder.Instrument.getLotSize(fPosOrder.isOption(), fPosOrder.PutCall);
                    }
                    return "";
                case 29:
                    return ((fPosOrder != null && fPosOrder.LastQuote != null) ? fPosOrder.LastQuote.MarginMult : 0);
                // Expiry date only for options: day, the month name looked up under "month." plus
                // the month number (e.g. "month.3"), then the year.
                case 30:
                    if (fPosOrder != null && fPosOrder.isOption())
                    {
                        return Const.getExpDay(fPosOrder.ExpYear, fPosOrder.ExpMonth, fPosOrder.ExpDay) + " " +  Resources.getResource("month." + fPosOrder.ExpMonth ) + " " +  fPosOrder.ExpYear;
                    }
                    return "";
                // Strike shown only when positive, so other positions show a blank cell instead of
                // 0.
                case 31:
                    if ((fPosOrder != null) && (fPosOrder.StrikePrice > 0))
                    {
                        return fPosOrder.StrikePrice;
                    }
                    return "";
                // A position with a positive strike uses its own Symbol as the underlier;
                // otherwise the quote's Underlier is used if present.
                case 32:
                    if (fPosOrder != null)
                    {
                        if (fPosOrder.StrikePrice > 0) return fPosOrder.Symbol;
                        if ((fPosOrder.LastQuote != null) && (fPosOrder.LastQuote.Underlier != null)) return fPosOrder.LastQuote.Underlier;
                    }
                    return "";
                case 33:
                    if (fPosOrder == null || fPosOrder.LastQuote == null) return "";
                    return fPosOrder.LastQuote.Tick;
                case 34:
                    if (fPosOrder == null) return "";
                    return fPosOrder.TradeTrend;
                case 35:
                    return ((fPosOrder != null && fPosOrder.LastQuote != null) ? fPosOrder.LastQuote.Range : 0);
                case 36:
                    return ((fPosOrder != null && fPosOrder.LastQuote != null) ? fPosOrder.LastQuote.RangePr : 0);
                case 37:
                    return fPosOrder != null ? fPosOrder.FullOrderId : "";
			    case 38:
                    return fPosOrder != null ? fPosOrder.GetFullOperationName(false) : "";
				case 39:
                    // Open time converted to local time through the session settings; DateTime.Now
                    // when no position is set.
                    return ((fPosOrder != null ) ? Utils.getLocalTime(fPosOrder.OpenTime, sessionSettings, fPosOrder.DataCache) : DateTime.Now);
				case 40:
				    return ((fPosOrder != null ) ? fPosOrder.AmountExp1 : 0);
				case 41:
				    return ((fPosOrder != null ) ? fPosOrder.AmountExp2 : 0);
                case 42:
                    return (fPosOrder != null ? fPosOrder.CurPriceClose : 0);
				// Price of the linked stop-loss order, 0 when there is none; getEditable reads the
				// same order.
				case 43:
                    if (this.fPosOrder != null)
                        return (this.fPosOrder.SLOrder != null ? this.fPosOrder.SLOrder.Price : 0);
                    return 0f;
                case 44:
                    if (this.fPosOrder != null)
                        return (this.fPosOrder.TPOrder != null ? this.fPosOrder.TPOrder.Price : 0);
                    return 0f;
                case 45:
                    return ((fPosOrder != null ) ? fPosOrder.AmountExp1CloseValue : 0);
				case 46:
				    return ((fPosOrder != null ) ? fPosOrder.AmountExp2CloseValue : 0);
				case 47:
				    return ((fPosOrder != null ) ? fPosOrder.ProfitExp2Value : 0);
				case 48:
				    return ((fPosOrder != null ) ? fPosOrder.getProfitValue(true) : 0);
				case 49:
                    return ((fPosOrder != null ) ? fPosOrder.Swaps : 0);
				case 50:
				    return ((fPosOrder != null ) ? fPosOrder.getExpositionValue(true) : 0);
				case 51:
                    return ((fPosOrder != null ) ? fPosOrder.Commission : 0);
                case 52:
                    return fPosOrder != null ? fPosOrder.Comment : "";
				case 53:
                    return fPosOrder != null ? fPosOrder.Route : "";
                // Instrument type name, with "/" and the put/call description appended for
                // options; "" when any lookup returns null.
                case 54:
                    if (fPosOrder != null && fPosOrder.Instrument != null && fPosOrder.DataCache != null)
                    {
                        InstrumentType type = fPosOrder.DataCache.getInstrumentTypeById(fPosOrder.Instrument.TypeId);
                        if (type != null)
                        {
                            string supp = "";
                            if (fPosOrder.isOption())
                                supp = "/" + Const.GetOptionDescription(fPosOrder.PutCall);
                            return type.Name + supp;
                        }
                    }
                    return "";

			}
			// Column indices outside the switch give an empty string.
			return "";
		}

        /// <summary>
        /// Formats a cell for display. The raw value from getValue is handed back through o, so the
        /// caller gets both value and text from one call.
        /// </summary>
        public virtual string getColumnLabel(int column, Hashtable rulesTable, out object o)
        {
            o = getValue(column, rulesTable);
            switch (column)
            {
                case 3:
                    return (fPosOrder != null ? fPosOrder.Instrument.formatPrice(fPosOrder.Price) : "");
                // A value that is not a float falls back to ToString; with lots shown the float is
                // printed as is, otherwise as "N0" with group separators and no decimals, e.g.
                // 12500 prints as "12,500" under an en-US culture.
                case 2:
                    if (!(o is float))
                        return o.ToString();
                    if (sessionSettings.ShowLots)
                    {
                        float f = (float)o;
                        return f.ToString();
                    }
                    else
                    {
                        float f = (float)o;
                        return f.ToString("N0");
                    }
                case 4:
                case 5:
                    // Float and int values use the shared decimal formatter; other types break out
                    // to the generic formatting below.
                    if (o is float)
                        return Utils.DecimalFormat.FormatDouble((float)o);
                    else if (o is int)
                        return Utils.DecimalFormat.FormatLong((int)o);
                    break;
                case 31:
                    if ((fPosOrder != null) && (fPosOrder.StrikePrice > 0))
                    {
                        if (fPosOrder.isOption())
                            return fPosOrder.Instrument.formatOptionPrice(fPosOrder.StrikePrice);
                        return fPosOrder.Instrument.formatPrice(fPosOrder.StrikePrice);
                    }
                    return "";
                case 40:
                    return (fPosOrder != null ? fPosOrder.AmountExp1Value : "");
                case 41:
                    return (fPosOrder != null ? fPosOrder.AmountExp2Value : "");
                case 42:
                    // Shows the "not available" text until the position's last price has been
                    // updated, so a price that was never refreshed is not shown.
                    return (fPosOrder != null && fPosOrder.lastPriceUpdated ? fPosOrder.Instrument.formatPrice(fPosOrder.CurPriceClose) : Resources.getResource("not available"));
				case 43:
                    // Blank unless the order exists and its price is positive, so a zero price
                    // shows as an empty cell rather than "0".
                    if (this.fPosOrder != null && this.fPosOrder.SLOrder != null && this.fPosOrder.SLOrder.Price > 0)
                        return this.fPosOrder.Instrument.formatPrice(this.fPosOrder.SLOrder.Price);
                    return "";
                case 44:
                    if (this.fPosOrder != null && this.fPosOrder.TPOrder != null && this.fPosOrder.TPOrder.Price > 0)
                        return this.fPosOrder.Instrument.formatPrice(this.fPosOrder.TPOrder.Price);
                    return "";
                case 45:
                    return (fPosOrder != null ? fPosOrder.AmountExp1Close : "");
				case 46:
                    return (fPosOrder != null ? fPosOrder.AmountExp2Close : "");
				case 47:
				    return (fPosOrder != null && fPosOrder.lastPriceUpdated ? fPosOrder.ProfitExp2 : Resources.getResource("not available"));
				case 48:
                    // These casts expect getValue to have boxed a float for columns 48 to 51. They
                    // run only when a position is set, because the ternary checks for null first.
                    return (fPosOrder != null && fPosOrder.lastPriceUpdated ? fPosOrder.Account.formatPrice((float)o) : Resources.getResource("not available"));
				case 49:
				case 50:
				case 51:
                    return (fPosOrder != null ? fPosOrder.Account.formatPrice((float)o) : "");

            }
            // Columns not handled above are formatted by value type; any int or float here goes
            // through the instrument's price format.
            if ((fPosOrder != null) && (fPosOrder.Instrument != null))
            {
                if (o is string)
                    return o.ToString();
                else if (o is int)
                    return fPosOrder.Instrument.formatPrice((int)o);
                else if (o is float)
                    return fPosOrder.Instrument.formatPrice((float)o);
                else if (o is DateTime)
                    return ((DateTime)o).ToString();
            }
            // Without a position or instrument the value is shown with plain ToString, and null
            // shows as "".
            return (o == null ? "" : o.ToString());
        }
        #endregion
		
		/// <summary>
		/// Compares this row's column value with another row's value, with a null rulesTable. The
		/// other object must be an ITableItem whose value has the same runtime type, or the casts
		/// throw.
		/// </summary>
		public virtual int compareTo(int column, object obj)
		{
			ITableItem itemo = (ITableItem) obj;
			object o = getValue(column, null);
			object useo = itemo.getValue(column, null);
			if (o is string)
			{
				return String.Compare((string)o, (string)useo);
			}
			else
			if (o is int)
			{
				// Ints are compared by subtraction, so the sign gives the order.
				return ((int) o) - ((int) useo);
			}
			else
			if (o is float)
			{
				// The float difference is scaled by 1000 and truncated, so values closer than
				// 0.001 count as equal, e.g. 1.2345 against 1.2341 gives 0.4, which truncates to
				// 0.
				return (int) (((float) o - (float) useo)*1000f);
			}
			else
			if (o is DateTime)
			{
				// Note the swap: timea is the other row's time and timeb is this row's, so an
				// earlier value here returns -1 and dates sort in time order.
				DateTime datea = (DateTime) useo;
				long timea = datea.Ticks;
				DateTime dateb = (DateTime) o;
				long timeb = dateb.Ticks;
				
				if (timea > timeb)
					return -1;
				else
				if (timea < timeb)
					return 1;
				else
					return 0;
			}
			else
			if (o == null)
			{
				// A null value on this row counts as equal to anything.
				return 0;
			}
			else
			{
				// Any other type is compared by its ToString text.
				return o.ToString().CompareTo(useo.ToString());
			}
		}

		/// <summary>
		/// Duplicates are ignored, so each listener receives one updateItem per update.
		/// </summary>
		public virtual void addItemListener(IItemListener listener)
		{
			if (!fListeners.Contains(listener))
				fListeners.Add(listener);
		}

		/// <summary>
		/// Removing a listener that was never added does nothing.
		/// </summary>
		public virtual void removeItemListener(IItemListener listener)
		{
			if (fListeners.Contains(listener))
				fListeners.Remove(listener);
		}

		/// <summary>
		/// Notifies listeners in the order they were added; posOrder_Update calls this on the GUI
		/// thread when an invoker is available.
		/// </summary>
		public virtual void fireUpdate()
		{
			for (int i = 0; i < fListeners.Count; i++)
			{
				fListeners[i].updateItem(this);
			}
		}
		#endregion
		
		#region Methods
        /// <summary>
        /// Returns the definition for column i, which must be 0 to 54 to index Posr, and sets its
        /// Hidden and FormatPrice flags.
        /// </summary>
        public ColumnParams GetColumnParams(int i, System.Collections.Hashtable rulesTable)
        {

            ColumnParams cp = Posr[i];
            // Permission-based hiding applies only to rows built with a MultiDataCache.
            if (FMultiDataCache != null)
            {
                if ((i >= 43) && (i <= 44)) // SL/TP
                {
                    cp.Hidden = !FMultiDataCache.isAllowed("FUNCTION_SLTP", rulesTable);
                }
                if ((i >= 30) && (i <= 32)) // OPTIONS
                {
                    cp.Hidden = !FMultiDataCache.isAllowed("FUNCTION_OPTIONS", rulesTable);
                }
                if ((i >= 4) && (i <= 29)) // INSTRUMENTS columns
                {
                    // The sense here is reversed: instrument columns 4 to 29 are hidden when forex
                    // mode is allowed.
                    cp.Hidden = FMultiDataCache.isAllowed("FUNCTION_FOREX_MODE", rulesTable);
                }
                if ((i >= 33) && (i <= 36)) // FOREX columns
                {
                    cp.Hidden = FMultiDataCache.isAllowed("FUNCTION_FOREX_MODE", rulesTable);
                }
                if (i == 37) // forex position number
                {
                    // The position number column is only ever set hidden here, never made visible
                    // again.
                    if (!FMultiDataCache.isAllowed("FUNCTION_FOREX_MODE", rulesTable))
                        cp.Hidden = true;
                }

                if ((i >= 52) && (i <= 53)) // order data
                {
                    // Comment and route columns are shown only when users administration is
                    // allowed.
                    cp.Hidden = !FMultiDataCache.isAllowed("FUNCTION_USERSADMIN", rulesTable);
                }
            }
            // The price-format flag is set for these columns for every row, whichever cache it
            // uses, and is never cleared here.
            if (i == 42 || i == 17 || i == 19 || i == 23 || i == 26 || i == 11 )
            {
                cp.FormatPrice = true;
            }
            return cp;
        }

        /// <summary>
        /// Uses OrderNumber, whereas ItemId uses FConstOrderNumber.
        /// </summary>
        public override string ToString()
        {
            if (fPosOrder != null)
                return fPosOrder.OrderNumber;
            return base.ToString();
        }
		#endregion
	}
}
