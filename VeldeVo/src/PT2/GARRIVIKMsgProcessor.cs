/*
 * Connects a vendor feed to the shared FX message processor: it installs a vendor-specific
 * decoder, seeds default feature rules, classifies symbols by their text shape, and routes decoded
 * messages to listeners according to the Mode bit mask. Placing, cancelling and replacing orders
 * and closing positions each first build a request string through RequestFactoryPT2 from a
 * parameter Hashtable, then send it either on the caller's thread or by queuing SendCallback on
 * SeparateThread with a RequestState that carries the query and callback. Every request embeds the
 * DialogHolder session id, or "-1" when no DialogHolder is held.
 */
using System;
using System.Collections;
using System.Threading;
using System.Timers;

using com.bravoro.zendetro.util;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.message.dialog;
using com.bravoro.zendetro.cash;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.commons.connection;

using com.bravoro.zendetro;
using VeldeVo.PT2.Processors;

namespace VeldeVo.PT2
{
    /// <summary>
    /// Vendor-specific processor; request building and response routing are overridden here while
    /// sending and listener management come from the base class.
    /// </summary>
    public class GARRIVIKMsgProcessor : VeldeVo.FX.PFSFXMsgProcessor
    {
        public GARRIVIKMsgProcessor( String name, int mode )
            : base( name, mode )
        {
            // OnProcess uses this decoder to turn every raw packet into Message objects, so it is
            // assigned in the constructor before any data can arrive.
            FMsgDecoder = new GARRIVIKMsgDecoder();
        }
       /// <summary>
       /// Registers default values for feature switches and lot limits, where "0" turns a function
       /// off and "1" turns it on.
       /// </summary>
       public override void InitRules( RulesSet rs )
      {

         // The third argument is false for every rule except news search and
         // users-instead-of-account, which pass true.
         rs.addRule( "FUNCTION_MANUAL", "0", false );
         rs.addRule( "FUNCTION_TABLESADMIN", "0", false );
         rs.addRule( "FUNCTION_POSITIONSADMIN", "0", false );
         rs.addRule( "FUNCTION_USERSADMIN", "0", false );
         rs.addRule( "FUNCTION_LOCK", "0", false );
         rs.addRule( "FUNCTION_CONNECTIONSSADMIN", "0", false );
         rs.addRule( "FUNCTION_TRADING", "1", false );
         rs.addRule( "FUNCTION_CHART", "1", false );
         rs.addRule( "FUNCTION_CHAT", "1", false );
         rs.addRule( "FUNCTION_NEWS", "1", false );
         rs.addRule( "FUNCTION_ALERTS", "1", false );
         rs.addRule( "FUNCTION_QUOTES", "1", false );
         rs.addRule( "FUNCTION_BUILDER", "1", false );
         // Lot defaults: a minimum of 1, a maximum of 100000 and a step of 1.
         rs.addRule( "VALUE_MINIMALLOT", "1", false );
         rs.addRule( "VALUE_MAXIMUMLOT", "100000", false );
         rs.addRule( "VALUE_LOTSTEP", "1", false );
         rs.addRule( "FUNCTION_REPORT", "1", false );

         rs.addRule( "FUNCTION_SETTINGSADMIN", "0", false );
         rs.addRule( "FUNCTION_BASKET", "1", false );
         rs.addRule( "FUNCTION_LEVEL2", "1", false );
         rs.addRule( "FUNCTION_OPTIONS", "1", false );
         rs.addRule( "FUNCTION_LINKING", "1", false );
         rs.addRule( "FUNCTION_ADD_INSTRUMENTS", "1", false );

         rs.addRule( "FUNCTION_SLTP", "0", false );

         rs.addRule( "FUNCTION_FOREX_MODE", "0", false );

         rs.addRule( "FUNCTION_BINDEDORDERS", "0", false );

         // Unlike the switches around it, FUNCTION_FIXEDLOTFX carries a number and
         // FUNCTION_EXTENDED_PERIODS a boolean string.
         rs.addRule( "FUNCTION_FIXEDLOTFX", "10000.0", false );
         rs.addRule( "FUNCTION_EXTENDED_PERIODS", "true", false );
         rs.addRule("FUNCTION_INSTRUMENT_LOOKUP", "1", false);

         rs.addRule( "FUNCTION_PRICESADMIN", "0", false );
         rs.addRule("FUNCTION_VELBEREL", "0", false);
         rs.addRule("FUNCTION_NEWS_SEARCH", "1", true);
         rs.addRule("FUNCTION_USERS_INSTEAD_ACCOUNT", "1", true);
      }
      public override string VendorName
      {
         get
         {
            return "GARRIVIK";
         }
      }
      /// <summary>
      /// A forex symbol is exactly seven characters with a slash at index 3, e.g. "EUR/USD" passes
      /// while "EURUSD" and "EUR/USDX" fail; null is never forex.
      /// </summary>
      public override bool IsForex(string symbol)
      {
         return symbol != null && symbol.Length == 7 && symbol[3] == '/';
      }
      /// <summary>
      /// Options are recognised only by a leading '+', so "+IBM" is an option and "IBM" is not;
      /// null and empty return false.
      /// </summary>
      public override bool IsOption(string symbol)
      {
         return symbol != null && symbol.Length > 0 && symbol[0] == '+';
      }
      /// <summary>
      /// Futures are recognised only by a leading '/', which never collides with forex because a
      /// forex pair has its slash at index 3.
      /// </summary>
      public override bool IsFutures(string symbol)
      {
         return symbol != null && (symbol.Length > 0 && symbol[0] == '/');
      }
      /// <summary>
      /// Handles one raw packet: a packet whose first byte is 10 first sends an XML ping carrying
      /// the session id, then every decoded message is dispatched by its code.
      /// </summary>
      protected override void OnProcess( object message )
        {

           byte[] data = (byte[])message;

           // The ping is sent only while a DialogHolder supplies the session id, and the same
           // packet is still decoded and dispatched below.
           if ( data != null && data[0] == 10 && DialogHolder != null )
           {
              string str = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><garrivik-request sessionid=\"{0}\"><ping packet=\"1\"/></garrivik-request>";
              str = str.Replace( "{0}", DialogHolder.SessionId );
              BeginSendXmlMessage( str, null );
           }
           
            // One packet may decode to several messages; a null result dispatches nothing.
            Message[] msgs = FMsgDecoder.Decode( data );
           if ( msgs != null )
           {
              for ( int mIx = 0; mIx < msgs.Length; mIx++ )
              {
                 // Codes not listed in this switch are dropped without notice.
                 switch ( msgs[mIx].Code )
                 {
                    case Message.CODE_QUOTE:
                    case Message.CODE_QUOTE2:
                    case Message.CODE_QUOTE3:
                    case Message.CODE_QUOTE4:
                       {
                          // Mode is a bit mask: value 1 enables quote delivery and value 2 enables
                          // dialog, order, account and XML traffic, so Mode 3 passes both groups
                          // and Mode 2 drops quotes.
                          if ( ( Mode & 1 ) > 0 )
                             NotifyListeners( msgs[mIx] );
                       }
                       break;
                    case Message.CODE_INSTRUMENT:
                    case Message.CODE_PRICEREQUEST:
                    case Message.CODE_LOCKDIALOG:
                    case Message.CODE_NEWDIALOGCREATED:
                    case Message.CODE_CLOSEDIALOG:
                    case Message.CODE_OPENPOSITION:
                    case Message.CODE_ORDER_EXECUTE:
                    case Message.CODE_LOCKUSER:
                    case Message.CODE_OPENORDER:
                    case Message.CODE_INSTRUMENT_TYPE:
                    case Message.CODE_REMOVE_ORDER:
                    case Message.CODE_ORDER_EXECUTE_REQUEST:
                    case Message.CODE_CONFIRM_ORDER_EXECUTED:
                    case Message.CODE_USER_GROUP:
                    case Message.CODE_ACCOUNTSTATUS:
                    case Message.CODE_ROUTE:
                    case Message.CODE_ORDER_HISTORY:
                       {
                          // Same mask test as for quotes but on bit 2, so these messages are lost
                          // whenever the processor runs in quote-only mode.
                          if ( ( Mode & 2 ) > 0 )
                             NotifyListeners( msgs[mIx] );
                       }
                       break;
                    case Message.CODE_XML:
                       {
                          if ( ( Mode & 2 ) > 0 )
                          {
                             ArrayList list = new ArrayList();
                             // TransformMessage may expand one XML message into several typed
                             // messages collected in list; when it returns false the untransformed
                             // XML message is delivered instead.
                             if ( FXmlMessageController.TransformMessage( msgs[mIx], ref list ) )
                             {
                                foreach ( Message msg in list )
                                {
                                   NotifyListeners( msg );
                                }
                             }
                             else
                                NotifyListeners( msgs[mIx] );
                          }
                       }
                       break;
                    case Message.CODE_PING:
                       {
                          // Ping messages bypass the Mode mask and always go to HandleLogon.
                          HandleLogon( (PingMessage)msgs[ mIx ] );
                       }
                       break;
                 }
              }
           }
        }
      /// <summary>
      /// Builds the symbol fragment of a request by wrapping each symbol in an instrumentid element
      /// and concatenating them, e.g. {"IBM","MSFT"} gives
      /// "&lt;instrumentid&gt;IBM&lt;/instrumentid&gt;&lt;instrumentid&gt;MSFT&lt;/instrumentid&gt;";
      /// an empty array gives "".
      /// </summary>
      protected override String GetSymbols( String[] symbols, int[] services, bool doSubscribed )
        {
            String requestStr = "";
            foreach ( String symbol in symbols )
            {
                requestStr +=
                    "<instrumentid>" + symbol +
                    "</instrumentid>";
            }
            return requestStr;
        }
        /// <summary>
        /// Reads every order field from the parameter table, substituting a default for each
        /// missing key, and passes them positionally to the create-order request; any exception
        /// makes it return null, which every caller treats as a failed build.
        /// </summary>
        private String BuildPlaceOrderRequest(Hashtable tables)
        {
           try
           {
              // here is a bunch of mostly mandatory fields
              String sessionId = DialogHolder != null ? DialogHolder.SessionId : "-1";
              // These casts unbox, so each value must be stored as exactly the cast type; for
              // example an Int64 under "lBuySell" throws and aborts the whole build with null.
              int operationType = tables.ContainsKey( "lBuySell" ) ? (int)tables["lBuySell"] : -1;
              // Volume is stringified instead of cast, so any type is accepted; a missing entry is
              // sent as "-1".
              String volume = tables.ContainsKey( "lVolume" ) ? tables["lVolume"].ToString() : "-1";
              String symbol = tables.ContainsKey( "bstrSymbol" ) ? (String)tables["bstrSymbol"] : "";
              double price = tables.ContainsKey( "dPrice" ) ? (double)tables["dPrice"] : 0.0;
              double stopPrice = tables.ContainsKey( "dStopPrice" ) ? (double)tables["dStopPrice"] : 0.0;
              int tif = tables.ContainsKey( "lTif" ) ? (int)tables["lTif"] : 0;
              int capacity = tables.ContainsKey( "lCapacity" ) ? (int)tables["lCapacity"] : 0;
              int orderType = tables.ContainsKey( "lOrdType" ) ? (int)tables["lOrdType"] : 0;
              int volType = tables.ContainsKey( "lVolType" ) ? (int)tables["lVolType"] : 0;
              int displayQty = tables.ContainsKey( "lDisplayQty" ) ? (int)tables[ "lDisplayQty" ] : 0;

              // Only the account's FullAccString is sent, and an empty string when no account is
              // given.
              Account account = tables.ContainsKey( "pAcc" ) ? (Account)tables[ "pAcc" ] : null;
              String destination = tables.ContainsKey( "bstrMarket" ) ? (String)tables[ "bstrMarket" ] : "";
              String prefMarket = tables.ContainsKey( "bstrPrefMMID" ) ? (String)tables[ "bstrPrefMMID" ] : "";
              double otherPrice1 = tables.ContainsKey( "dPriceOther" ) ? (double)tables[ "dPriceOther" ] : 0.0;
              double otherPrice2 = tables.ContainsKey( "dPriceOther2" ) ? (double)tables[ "dPriceOther2" ] : 0.0;
              long timeActivate = tables.ContainsKey( "timeActivate" ) ? (long)tables[ "timeActivate" ] : 0;
              long timeExpire = tables.ContainsKey( "timeExpire" ) ? (long)tables[ "timeExpire" ] : 0;

              // in case of futures and options
              int expMonth = tables.ContainsKey( "lExpMonth" ) ? (int)tables[ "lExpMonth" ] : 0;
              int expYear = tables.ContainsKey( "lExpYear" ) ? (int)tables[ "lExpYear" ] : 0;
              double strikePrice = tables.ContainsKey( "dStrikePrice" ) ? (double)tables[ "dStrikePrice" ] : 0.0;
              int condType = tables.ContainsKey( "lCondType" ) ? (int)tables[ "lCondType" ] : 0;
              int priceVsSpeed = tables.ContainsKey( "lPriceVsSpeed" ) ? (int)tables[ "lPriceVsSpeed" ] : 0;
              int optType = tables.ContainsKey( "lOptType" ) ? (int)tables[ "lOptType" ] : 0;

              // trading offsets
              int trOffset = tables.ContainsKey( "trOffset" ) ? (int)(double)tables[ "trOffset" ] : -1;
              // trOffset above must be boxed as a double and is truncated toward zero, e.g. 2.9
              // becomes 2, with -1 meaning absent; marketRange defaults to -2 instead.
              int marketRange = tables.ContainsKey( "marketRange" ) ? (int)tables[ "marketRange" ] : -2;

               return RequestFactoryPT2.Instance.GetRequest( RequestFactoryPT2.REQUEST_CREATE_ORDER,
                   sessionId, operationType, volume, symbol, price, stopPrice, tif, capacity, orderType, volType, displayQty,
                   account != null ? account.FullAccString : "", destination, prefMarket, otherPrice1, otherPrice2, timeActivate, timeExpire,
                               expMonth, expYear, strikePrice, condType, priceVsSpeed, optType, trOffset, marketRange);
           }
           catch ( Exception exc )
           {
           }
           return null;
        }

      // this function handles all possible cases of removing from order: full, with given userGARRIVIK, with given userGARRIVIK and symbUserId 
      private String RemovePreparation( object orderId, Hashtable parameters )
        {
            // Chooses the removal request from which of account and symbol are present; a missing
            // Hashtable key reads as null, so absent entries count as not given.
            try
            {
                String sessionId = DialogHolder != null ? DialogHolder.SessionId : "-1";
                // A value of another type under "account" or "symbol" throws on the cast and the
                // catch turns that into null.
                Account acct = parameters != null ? ( Account ) parameters[ "account" ] : null;
                String symbol = parameters != null ? ( String ) parameters[ "symbol" ] : null;
            
                // Without an account, removal is by order id whatever the symbol; an account alone
                // removes by account number, and an account with a symbol narrows removal to that
                // symbol.
                if ( acct == null && symbol == null ||
                    ( acct == null && symbol != null ) )
                {
                    return RequestFactoryPT2.Instance.GetRequest( RequestFactoryPT2.REQUEST_REMOVE_ORDER_ID, sessionId, orderId );
                }
                else if ( acct != null && symbol == null )
                {
                    return RequestFactoryPT2.Instance.GetRequest( RequestFactoryPT2.REQUEST_REMOVE_ORDER_ACCOUNT,
                        sessionId, acct.AcctNumber );               
                }
                else if ( acct != null && symbol != null )
                {
                    return RequestFactoryPT2.Instance.GetRequest( RequestFactoryPT2.REQUEST_REMOVE_ORDER_SYMBOL,
                        sessionId, acct.AcctNumber, symbol );               
                }
            }
            catch ( Exception exc )
            {
            }
            // Reached only after an exception, since the three branches above cover every
            // combination of account and symbol.
            return null;
        }

        /// <summary>
        /// Converts each field to text and swaps commas for dots, so a value formatted with a
        /// decimal comma such as "1,5" is sent as "1.5"; missing keys become "0" or "0.0", and the
        /// stop price is read from the dStopLimit key.
        /// </summary>
        private String ModifyOrderPreparation( String orderId, Hashtable tables )
        {
            try
            {
                String sessionId = DialogHolder != null ? DialogHolder.SessionId : "-1";

                String size = tables.ContainsKey("lQuantity") ? tables["lQuantity"].ToString().Replace(',', '.') : "0";
                String displayQty = tables.ContainsKey( "lDisplayQty" ) ? tables["lDisplayQty"].ToString().Replace(',', '.') : "0";
                String orderType = tables.ContainsKey( "lOrdType" ) ? tables["lOrdType"].ToString().Replace(',', '.') : "0";
                String tif = tables.ContainsKey( "lTif" ) ? tables["lTif"].ToString().Replace(',', '.') : "0";
                String price = tables.ContainsKey( "dPrice" ) ? tables["dPrice"].ToString().Replace(',', '.') : "0.0";
                String stopPrice = tables.ContainsKey("dStopLimit") ? tables["dStopLimit"].ToString().Replace(',', '.') : "0.0";

                return RequestFactoryPT2.Instance.GetRequest( RequestFactoryPT2.REQUEST_MODIFY_ORDER,
                    sessionId, orderId.ToString(), size, displayQty, orderType, tif, price, stopPrice);
            }
            catch ( Exception exc )
            {
            }
            return null;
        }
        /// <summary>
        /// Account and symbol are required; a missing account makes AcctNumber throw, and a null
        /// table throws on the first lookup, both returned as null through the catch.
        /// </summary>
        private string ClosePositionPreparation( Hashtable parameters )
        {
            try
            {
                String sessionId = DialogHolder != null ? DialogHolder.SessionId : "-1";
                Account account = ( Account ) parameters[ "account" ];
                String symbol = ( String ) parameters[ "symbol" ];
                // Quantity defaults to "-1" and the position id to an empty string when their keys
                // are absent.
                String volume = parameters.ContainsKey( "lQuantity" ) ? parameters[ "lQuantity" ].ToString() : "-1";
                String pos = parameters.ContainsKey( "posId" ) ? parameters[ "posId" ].ToString() : "";
                return RequestFactoryPT2.Instance.GetRequest( RequestFactoryPT2.REQUEST_REMOVE_POSITION_SYMBOL,
                    sessionId, account.AcctNumber, symbol, volume, pos );
            }
            catch ( Exception exc )
            {
            }
            return null;
        }

      /// <summary>
      /// Carries one request into SendCallback, possibly on another thread: the query to send, an
      /// optional completion callback and, afterwards, the reply text.
      /// </summary>
      protected class RequestState
        {
         String query = null;
         Object orderId = null;
         int timeout = 0;
         OrderStreamCallback callback = null;
         /// <summary>
         /// Written by SendCallback and read by the synchronous callers only after SendCallback has
         /// returned.
         /// </summary>
         String result = null;

         public String result_
         {
            get
            {
               return this.result;
            }
         }

         public RequestState( String q, Object i, int t, OrderStreamCallback cb)
         {
            this.query = q;
            this.orderId = i;
            this.timeout = t;
            this.callback = cb;
         }

         public String query_
         {
            get
            {
               return this.query;
            }
         }
         public Object orderId_
         {
            get
            {
               return this.orderId;
            }
         }
         public int timeout_
         {
            get
            {
               return this.timeout;
            }
         }
         public OrderStreamCallback callback_
         {
            get
            {
               return this.callback;
            }
         }
         /// <summary>
         /// Write-only counterpart of result_, through which SendCallback stores the reply.
         /// </summary>
         public String result__
         {
            set
            {
               this.result = value;
            }
         }

        }
      /// <summary>
      /// Sends the query and blocks until SendXmlMessage returns, signalling request and response
      /// around the send, then stores the reply and hands it to the callback if one was given.
      /// Synchronous methods call it directly and read result_ afterwards; the Begin methods queue
      /// it on SeparateThread.
      /// </summary>
      protected override void SendCallback( object state )
        {
            RequestState req = ( RequestState ) state;
            CallOnMsgSndRcv( MessageType.Request );
            req.result__ = SendXmlMessage( req.query_ );
            CallOnMsgSndRcv( MessageType.Response );
            //call callback function
            if ( req.callback_ != null )
            {
                req.callback_( req.result_ );
            }
      }
      /// <summary>
      /// Synchronous: blocks the caller for the whole round trip and returns the reply, or null
      /// when the request could not be built.
      /// </summary>
      public override String PlaceOrder( Hashtable paramsTable )
        {
            //create query
            String qry = BuildPlaceOrderRequest( paramsTable );
            if ( qry != null )
            {
                //create  request state object
                RequestState rs = new RequestState( qry, null, 0, null );
                SendCallback( rs );
                return rs.result_;
            }
            return null;
        }

      /// <summary>
      /// Returns true once the send is queued, not when it completes, and the reply arrives through
      /// callBack on the worker thread.
      /// </summary>
      public override bool BeginPlaceOrder(Hashtable paramsTable, OrderStreamCallback callBack)
      {
         String qury = BuildPlaceOrderRequest(paramsTable);
         if (qury != null)
         {
            RequestState rs = new RequestState(qury, null, 0, callBack);
            SeparateThread.QueueUserWorkItem(new WaitCallback(SendCallback), rs);
            return true;
         }
         else
         {
            // When the request cannot be built, callBack still receives an empty string,
            // immediately and on the caller's thread, and the method returns false.
            if (callBack != null)
               callBack("");
         }
         return false;
      }       


        /// <summary>
        /// cancel an order
        /// </summary>
        public override String CancelOrder( Object orderId, Hashtable parameters )
        {
            //create query
            String qry = RemovePreparation( orderId, parameters );
            // null here means RemovePreparation caught an exception, so no request is sent.
            if ( qry != null )
            {
                //create  request state object
                RequestState rs = new RequestState(qry, null, 0, null );
                SendCallback( rs );
                return rs.result_;
            }
            return null;
        }

      /// <summary>
      /// Same queuing contract as BeginPlaceOrder: true means queued, and a failed build reports ""
      /// to callBack synchronously.
      /// </summary>
      public override bool BeginCancelOrder( Object orderId, Hashtable parameters, OrderStreamCallback callBack )
        {
            //create query
            String qury = RemovePreparation( orderId, parameters );
            if ( qury != null )
            {
                //create  request state object
                RequestState rs = new RequestState( qury, null, 0, callBack );
                SeparateThread.QueueUserWorkItem( new WaitCallback( SendCallback ), rs );
                return true;
            }
            else
            {
                if ( callBack != null )
                    callBack( "" );
            }
         return false;
        }

        /// <summary>
        /// replace an order
        /// </summary>
        public override String ReplaceOrder( Object orderId, Hashtable parameters )
        {
            //create query
            String qry = ModifyOrderPreparation( orderId.ToString(), parameters );
            // orderId.ToString() runs before ModifyOrderPreparation's try block, so a null orderId
            // throws to the caller instead of yielding null.
            if ( qry != null )
            {
                //create  request state object
                RequestState rs = new RequestState( qry, null, 0, null );
                SendCallback( rs );
                return rs.result_;
            }
            return null;
        }

        /// <summary>
        /// Same queuing contract as BeginPlaceOrder, except that a null orderId throws here before
        /// callBack can be told.
        /// </summary>
        public override bool BeginReplaceOrder( Object orderId, Hashtable parameters, OrderStreamCallback callBack )
        {
            //create query
            String qury = ModifyOrderPreparation( orderId.ToString(), parameters );
            if ( qury != null )
            {
                //create  request state object
                RequestState rs = new RequestState( qury, null, 0, callBack );
                SeparateThread.QueueUserWorkItem( new WaitCallback( SendCallback ), rs );
                return true;
            }
            else
            {
                if ( callBack != null )
                    callBack( "" );
            }
            return false;
        }

        /// <summary>
        /// Synchronous close; returns the reply, or null when the account or symbol needed by the
        /// request is missing.
        /// </summary>
        public override String ClosePosition( Hashtable parameters )
        {
            //create query
            String qry = ClosePositionPreparation(parameters);
            if (qry != null)
            {
                //create  request state object
                RequestState rs = new RequestState(qry, null, 0, null);
                SendCallback(rs);
                return rs.result_;
            }
            return null;
        }

        /// <summary>
        /// Same queuing contract as BeginPlaceOrder, with a build failure caused by a missing
        /// account or symbol reported to callBack as "".
        /// </summary>
        public override bool BeginClosePosition( Hashtable parameters, OrderStreamCallback callBack )
        {
            String qury = ClosePositionPreparation(parameters);
            if (qury != null)
            {
                RequestState rs = new RequestState(qury, null, 0, callBack);
                SeparateThread.QueueUserWorkItem(new WaitCallback(SendCallback), rs);
                return true;
            }
            else
            {
                if (callBack != null)
                    callBack("");
            }
         return false;
        }

        /// <summary>
        /// Builds an HTTP history address on the connected host instead of an XML request, with
        /// getid, i for the symbol, p for the period translated to its base period, and max for
        /// count; without a DialogHolder it returns null.
        /// </summary>
        protected override String CreateHistoryRequest(String symbol, int historyType, int period, int count, ReloadHistoryParams historyParams)
        {
            try
            {
                if (DialogHolder != null)
                {
                    // Only historyType 4 selects getid 1; every other type sends 2, e.g. type 4
                    // with symbol IBM and count 500 gives getid=1&i=IBM&...&max=500.
                    String word = (historyType == 4) ? "1" : "2";
                    String url = "http://" + DialogHolder.ConnectedTo + "/zendetro/history2?getid=" + word + "&i=" + symbol +
                                 "&p=" + Periods.TranslateToBasePeriod(period) + "&max=" + count;
                    return url;
                }
            }
            catch (Exception e)
            {
            }
            return null;
        }


    }
}
