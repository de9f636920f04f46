/*
 * Connects to a ticker feed through TickerApi, polls raw records on its own thread and routes the
 * parsed messages to events and request handlers. The constructor starts the polling thread at
 * once, but it reads nothing until a Connect call succeeds; Disconnect makes it idle and Dispose
 * ends it. Synchronous lookups such as GetSecurityList send a scan command and then wait on a
 * countdown. OnSymbolIdentityEvent feeds that countdown as matching replies arrive, through the
 * shared exchange, securityType, securityList and requestExpired fields. syncRoot serializes the
 * public request methods so only one scan uses those fields at a time, and syncConn guards the
 * connection flag and polling settings.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Threading;

using CommonLib;
using System.Runtime.InteropServices;
using TelveRex;

namespace QuateNor
{
    /// <summary>
    /// Feed listener. A background thread reads raw records, turns them into GarlavioMessage objects
    /// and pushes them to the BufferedProcessor base. OnProcess then dispatches them by message
    /// type to the quote, trade, news, time and symbol events.
    /// </summary>
    public partial class PrinobexListener : BufferedProcessor
    {
        /// <summary>
        /// The placeholders are symbol, resolution and point count, and the count is written after
        /// a minus sign, so RequestGraphicPoints("X", 5, 100) sends "/Number=-100".
        /// </summary>
        private const String GRAPHIC_REQUEST = "GraphicRequest /qsymbol={0} /resolution={1}/StartTime=31.12.2099/Number=-{2}/Quotes";

        /// <summary>
        /// Countdown in 10 ms steps for FetchSecList's wait loop; OnSymbolIdentityEvent resets it
        /// to timeout on each matching reply and sets it to 0 to end the wait early.
        /// </summary>
        private int requestExpired = 0;
        
        private object syncRoot = new object();        
        /// <summary>
        /// Maps an exchange byte to the ArrayList of SecurityType that GetSecurityTypeList found
        /// for it; only non-empty lists are read back as hits.
        /// </summary>
        private Hashtable secListCache = new Hashtable();

        /// <summary>
        /// Symbol last passed to RequestSymbolString(symbol, depth), returned by the parameterless
        /// overload.
        /// </summary>
        private string requestedSymbol = "";
        /// <summary>
        /// Replies collected for the scan in progress; FetchSecList clears it both before sending
        /// and after converting it.
        /// </summary>
        private ArrayList securityList = new ArrayList();
        /// <summary>
        /// Exchange and security type of the scan in progress; MaxValue means no scan, so identity
        /// messages are routed to OnFundamental unless their header carries these exact values.
        /// </summary>
        private byte exchange = Byte.MaxValue;
        private ushort securityType = UInt16.MaxValue;
        /// <summary>
        /// Scan timeout expressed in 10 ms loop steps, i.e. the caller's seconds times 100.
        /// </summary>
        private int timeout;

        #region EVENTS
        public event TickerEvent Quote;
        public event TickerEvent Trade;
        public event TickerEvent Recap;
        public event TickerEvent OnFundamental;
        internal TickerEvent OnChartDataRecieved;
        #endregion

        /// <summary>
        /// Sends symbol request. All security paremeters should be put into a message structure of known format.
        /// </summary>
        /// <param name="symbol">Symbol</param>
        /// <param name="type">Security type</param>
        /// <param name="market">Exchange</param>
        /// <param name="subMarket">Market center. (tipically there is the same exchange)</param>
        /// <param name="flags">any other flag, please see tf_types.h</param>
        /// <param name="timeOut">waiting timeout</param>
        /// <returns>status: true - sending successfully completed, false - failed</returns>
        public bool SymbolRequest(String symbol, ushort type, byte market, byte subMarket, uint flags, int timeOut)
        {
            bool result;
            // Taken so a symbol request cannot interleave with scans or news flag changes, which
            // use the same lock.
            lock (syncRoot)
            {
                result = SendSymbolRequest(symbol, type, market, subMarket, flags, timeOut);
            }
            return result;
        }
        /// <summary>
        /// Gets full security list for defined exchange and security type. 
        /// </summary>
        /// <param name="exchange">Stock exchange</param>
        /// <param name="secType">Security type</param>
        /// <returns>Collection of Security objects</returns>
        public ArrayList GetSecurityList(byte exchange, ushort secType, int timeOut)
        {
            ArrayList result;
            // Needed because FetchSecList rewrites shared fields; a concurrent scan would
            // overwrite exchange and securityType and clear securityList mid-wait.
            lock (syncRoot)
            {
                result = FetchSecList(exchange, secType, timeOut, "");
            }
            return result;
        }
        /// <summary>
        /// Gets full list of supported exchanges
        /// </summary>
        /// <returns>Collection of Exchange objects</returns>
        public ArrayList GetExchangeList()
        {
            ArrayList result;
            lock (syncRoot)
            {
                result = new ArrayList();
                // Each key's string form must parse as a byte (0 to 255), otherwise Byte.Parse
                // throws and no list is returned.
                foreach (DictionaryEntry entry in Constants.TF_EXCHG_LIST)
                {
                    result.Add(new Exchange(Byte.Parse(entry.Key.ToString()), (String)entry.Value));
                }
            }
            return result;
        }
        /// <summary>
        /// Gets full list of supported exchanges
        /// </summary>
        /// <returns>Collection of Exchange objects</returns>
        public static ArrayList AllExchanges
        {
            get
            {
                // Same conversion as GetExchangeList, but static and without taking syncRoot.
                ArrayList result = new ArrayList();
                foreach (DictionaryEntry entry in Constants.TF_EXCHG_LIST)
                {
                    result.Add(new Exchange(Byte.Parse(entry.Key.ToString()), (String)entry.Value));
                }
                return result;
            }
        }
        /// <summary>
        /// Gets full list of supported security types
        /// </summary>
        /// <returns>Collection of SecurityType objects</returns>
        public static ArrayList AllSecurityTypes
        {
            get
            {
                ArrayList result = new ArrayList();
                foreach (DictionaryEntry entry in Constants.TF_SEC_TYPE_LIST)
                {
                    // Keys are cast to String and must parse as ushort; each value becomes the
                    // type's name.
                    result.Add(new SecurityType(UInt16.Parse((String)entry.Key), (String)entry.Value));
                }
                return result;
            }
        }

        /// <summary>
        /// Gets supported security type list for defined exchange 
        /// </summary>
        /// <param name="ex">Stock exchange</param>
        /// <returns>Collection of SecurityType objects</returns>
        public ArrayList GetSecurityTypeList(int ex)
        {
            ArrayList result = new ArrayList();
            // -1 lists every known type without contacting the server, 1 to 255 probes that
            // exchange, and 0 or any other value yields an empty list.
            if (ex == -1)
            {
                foreach (DictionaryEntry entry in Constants.TF_SEC_TYPE_LIST)
                {
                    result.Add(new SecurityType(ushort.Parse((String)entry.Key), (String)entry.Value));
                }
            } else if ((ex > 0)&&(ex <= Byte.MaxValue))
            {
                lock (syncRoot)
                {
                    byte exch = (byte)ex;
                    // A cached empty list does not count as a hit, so an exchange with no types
                    // found is probed again on every call.
                    if (( secListCache.ContainsKey(exch))&&(((ArrayList)(secListCache[exch])).Count > 0))
                    {
                        // The cached ArrayList object itself is handed to the caller.
                        result = (ArrayList)secListCache[exch];
                    }
                    else
                    {
                        // Each probe is a full FetchSecList scan with a 10 second timeout, run in
                        // turn for types 1 to 11, 15, 19 and 20. A type is listed when its scan
                        // returns at least one security, and its name is looked up under the
                        // decimal string, e.g. "15". An exchange that never answers keeps the call
                        // waiting about 14 times 10 s.
                        if (FetchSecList(exch, 1, 10, "").Count > 0)
                        {
                            result.Add(new SecurityType(1, (String)Constants.TF_SEC_TYPE_LIST[ "" + ((ushort)1) ]));
                        }
                        if (FetchSecList(exch, 2, 10, "").Count > 0)
                        {
                            result.Add(new SecurityType(2, (String)Constants.TF_SEC_TYPE_LIST["" + ((ushort)2)]));
                        }
                        if (FetchSecList(exch, 3, 10, "").Count > 0)
                        {
                            result.Add(new SecurityType(3, (String)Constants.TF_SEC_TYPE_LIST["" + ((ushort)3)]));
                        }
                        if (FetchSecList(exch, 4, 10, "").Count > 0)
                        {
                            result.Add(new SecurityType(4, (String)Constants.TF_SEC_TYPE_LIST["" + ((ushort)4)]));
                        }
                        if (FetchSecList(exch, 5, 10, "").Count > 0)
                        {
                            result.Add(new SecurityType(5, (String)Constants.TF_SEC_TYPE_LIST["" + ((ushort)5)]));
                        }
                        if (FetchSecList(exch, 6, 10, "").Count > 0)
                        {
                            result.Add(new SecurityType(6, (String)Constants.TF_SEC_TYPE_LIST["" + ((ushort)6)]));
                        }
                        if (FetchSecList(exch, 7, 10, "").Count > 0)
                        {
                            result.Add(new SecurityType(7, (String)Constants.TF_SEC_TYPE_LIST["" + ((ushort)7)]));
                        }
                        if (FetchSecList(exch, 8, 10, "").Count > 0)
                        {
                            result.Add(new SecurityType(8, (String)Constants.TF_SEC_TYPE_LIST["" + ((ushort)8)]));
                        }
                        if (FetchSecList(exch, 9, 10, "").Count > 0)
                        {
                            result.Add(new SecurityType(9, (String)Constants.TF_SEC_TYPE_LIST["" + ((ushort)9)]));
                        }
                        if (FetchSecList(exch, 10, 10, "").Count > 0)
                        {
                            result.Add(new SecurityType(10, (String)Constants.TF_SEC_TYPE_LIST["" + ((ushort)10)]));
                        }
                        if (FetchSecList(exch, 11, 10, "").Count > 0)
                        {
                            result.Add(new SecurityType(11, (String)Constants.TF_SEC_TYPE_LIST["" + ((ushort)11)]));
                        }
                        if (FetchSecList(exch, 15, 10, "").Count > 0)
                        {
                            result.Add(new SecurityType(15, (String)Constants.TF_SEC_TYPE_LIST["" + ((ushort)15)]));
                        }
                        if (FetchSecList(exch, 19, 10, "").Count > 0)
                        {
                            result.Add(new SecurityType(19, (String)Constants.TF_SEC_TYPE_LIST["" + ((ushort)19)]));
                        }
                        if (FetchSecList(exch, 20, 10, "").Count > 0)
                        {
                            result.Add(new SecurityType(20, (String)Constants.TF_SEC_TYPE_LIST["" + ((ushort)20)]));
                        }
                        // Stored even when empty; the hit test above skips empty entries.
                        secListCache[exch] = result;
                    }
                }
            }
            return result;
        }

        public ArrayList SendCommand(String command)
        {
            ArrayList result = new ArrayList();
            return result;
        }                        
        
        private bool SendSymbolRequest(String symbol, ushort type, byte market, byte subMarket, uint flags, int timeOut)
        {
            TfCApiSymbolRequest req = new TfCApiSymbolRequest();
            req.csSymbol = symbol;
            req.nSecurityType = type;
            req.bExchangeId = market;
            // A subMarket of 0 means the market center is taken to be the exchange itself.
            if (subMarket == 0)
            {
                req.bMarketCenter = market;
            }
            else
            {
                req.bMarketCenter = subMarket;
            }
            req.dwFlags = flags;
            
            // The request is serialized to bytes and copied into unmanaged memory, and the API
            // receives that address as an int. The method returns true whenever these steps finish
            // without an exception.
            byte[] m = req.ToByteArray();
            IntPtr rData = Marshal.AllocHGlobal(m.Length);
            Marshal.Copy(m, 0, rData, m.Length);
            TickerApi.CApiSymbolRequest(unchecked((int)rData.ToInt64()));
            return true;
        }

        internal string RequestSymbolString()
        {
            return requestedSymbol;
        }
        /// <summary>
        /// Sends two DbaseRequest commands that differ only in Category, 2 then 6; e.g. symbol
        /// "ABC" with depth 3 gives "DbaseRequest /GeoRegion=3 /Category=2 /StartAt=ABC /ReqFund
        /// /ActReal".
        /// </summary>
        internal void RequestSymbolString(string symbol, int depth)
        {
            requestedSymbol = symbol;
            string commandFormat = "DbaseRequest /GeoRegion={0} /Category={1} /StartAt={2} /ReqFund /ActReal";
            string command1 = String.Format(commandFormat, depth, 2, symbol);
            string command2 = String.Format(commandFormat, depth, 6, symbol);
            TickerApi.TApiSendCommand(command1);
            TickerApi.TApiSendCommand(command2);
        }

        private ArrayList FetchSecList(byte exch, ushort type, int time_out, String moreConstrains)
        {
            // Exchange 0 returns an empty list without sending anything.
            if (exch == 0)
            {
                return new ArrayList();
            }
            // For example, exch 5 and type 1 with no constraints give "DBaseScan /mkt=5 /sec=1"
            // followed by a zero character.
            String command = String.Format("DBaseScan /mkt={0} /sec={1}",exch, type) + moreConstrains + '\0';
            // The filters are set before the command goes out so that the first replies already
            // match in OnSymbolIdentityEvent.
            securityList.Clear();
            securityType = type;
            exchange = exch;
            // time_out is in seconds; 10 becomes 1000 loop steps of at least 10 ms each.
            timeout = time_out * 100;
            requestExpired = timeout;
            TickerApi.TApiSendCommand(command);
            // Busy wait in which each matching reply restarts the full countdown. The wait ends on
            // a last or no-data reply, or after time_out seconds with no matching reply.
            while (requestExpired > 0)
            {
                requestExpired--;
                Thread.Sleep(10);
            }
            ArrayList result = new ArrayList();
            for (int i = 0; i < securityList.Count; i++)
            {
                result.Add(new Security((GarlavioMessage)securityList[i]));
            }
            securityList.Clear();
            // Restores the no-scan sentinels so that later identity messages go to OnFundamental
            // again.
            securityType = UInt16.MaxValue;
            exchange = Byte.MaxValue;
            return result;
        }

        private void OnSymbolSecurityListEvent(GarlavioMessage msg)
        {            
        }        
        private void OnSymbolRemoveEvent(GarlavioMessage msg)
        {
            // Message types 3 and 9 reach subscribers of Recap unchanged.
            if (Recap != null)
            {
                Recap(msg);
            }
        }
        private void OnSymbolIdentityEvent(GarlavioMessage msg)
        {
            TfMessageHeader header = msg.Header;
            // A reply belongs to the scan only when both its exchange and its security type match
            // the values FetchSecList set.
            if ((header.bExchange == exchange) && (msg.Header.nSecurityType == securityType))
            {
                // A no-data reply ends the wait with nothing added.
                if (PrinobexHelper.IsNoData(msg))
                {
                    requestExpired = 0;
                    return;
                }
                // The last reply is kept and ends the wait at once.
                if (PrinobexHelper.IsLast(msg))
                {
                    securityList.Add(msg);
                    requestExpired = 0;
                    return;
                }
                securityList.Add(msg);
                // Any other matching reply is kept and gives the scan a fresh full timeout.
                requestExpired = timeout;
                return;
            }
            // Identity messages that match no scan are passed on as fundamentals.
            if (OnFundamental != null)
            {
                OnFundamental(msg);
            }
        }

        public static string GetQuoteKey(TfMessageHeader header)
        {
            // Joins symbol, security type, exchange and market center with "$"; e.g. "ABC", 1, 5,
            // 5 gives "ABC$1$5$5", so a quote and a trade for the same instrument share a key.
            return header.cSymbol + "$" + header.nSecurityType + "$" + header.bExchange + "$" + header.bMarketCenter;
        }

        /// <summary>
        /// Derived classes may override this; the base version only raises Quote when it has
        /// subscribers.
        /// </summary>
        protected virtual void ProcessQuote(GarlavioMessage msg)
        {
            if (Quote != null)
            {
                Quote(msg);
            }
        }
        protected virtual void ProcessTrade(GarlavioMessage trade)
        {
            if (Trade != null)
            {
                Trade(trade);
            }
        }

        public void EnableAllNews()
        {
            lock (syncRoot)
            {
                // Keys of TF_EXCHG_NAME_NEWS must be numeric strings; each becomes a newsMap entry
                // set to true here and to false in DisableAllNews.
                foreach (String key in Constants.TF_EXCHG_NAME_NEWS.Keys)
                {
                    EnableNews(Int32.Parse(key), true);
                }
            }
        }

        public void DisableAllNews()
        {
            lock (syncRoot)
            {
                foreach (String key in Constants.TF_EXCHG_NAME_NEWS.Keys)
                {
                    EnableNews(Int32.Parse(key), false);
                }
            }
        }

        private void EnableNews(int source, bool enabled)
        {
            try
            {
                // Stores the flag under the source number; any exception is ignored.
                newsMap[source] = enabled;
            }
            catch (Exception)
            { }
        }

        public void SetNewsFlag(int source, bool enabled)
        {
            // Public entry that takes syncRoot before writing; IsNewsSubscribed reads newsMap
            // without it.
            lock (syncRoot)
            {
                EnableNews(source, enabled);
            }
        }

        public void SendNewsRequest(int newsId)
        {
            // For example, 42 gives "NewsRequest /Story=42" followed by a zero character.
            String command = "NewsRequest /Story=" + String.Format("{0}", newsId) + '\0';            
            TickerApi.TApiSendCommand(command);
        }
        /// <summary>
        /// Null or empty keyword and symbol are left out; e.g. ("oil", null, 200) gives
        /// "NewsDirRequest /Keyword=oil /Number=200".
        /// </summary>
        internal void SendNewsDirectoryRequest(string keyword, string symbol, int number)
        {
            String reqStr = "NewsDirRequest";
            if ((keyword != null)&&(keyword != ""))
            {
                reqStr += " /Keyword=" + keyword;
            }
            if ((symbol != null)&&(symbol != ""))
            {
                reqStr += " /Symbol=" + symbol;
            }
            reqStr += " /Number="+number;
            TickerApi.TApiSendCommand(reqStr);
        }

        internal void SendNewsDirectoryRequest(string keyword, string symbol)
        {
            // Uses a count of 200.
            SendNewsDirectoryRequest(keyword, symbol, 200);
        }

        public bool IsNewsSubscribed(int source)
        {
            // A source that was never set reports false; Disconnect clears the map, so every
            // source reads false afterwards.
            if (!newsMap.ContainsKey(source))
            {
                return false;
            }
            return (Boolean)newsMap[source];
        }

        private void OnNewsIdentityEvent(GarlavioMessage msg)
        {
            TfMessageHeader header = msg.Header;
            TfMessageField[] thail = msg.Thail;
            // nSecurityType marks the stage of a news reply. Stage 1 starts a record, stage 0 adds
            // fields to it and stage 2 adds fields and may deliver it. Stages 4 and 5 ask for a
            // story by id.
            switch (msg.Header.nSecurityType)
            {
                case 1:
                    {
                        NewsDirEvt evt = new NewsDirEvt();
                        evt.AnalyzeThail(header, thail);
                        int id = GetNewsID(msg);
                        // If the id was registered by stage 5, the record fills that story slot;
                        // otherwise it becomes the exchange's record in newsDirMap, replacing any
                        // earlier one.
                        if (storyMap.ContainsKey(id))
                        {
                            storyMap[id] = evt;
                        }
                        else
                        {
                            newsDirMap[header.bExchange] = evt;
                        }
                        break;
                    }
                case 0:
                    {
                        // Fields with no record found by GetNewsDirEvt are dropped.
                        NewsDirEvt evt = GetNewsDirEvt(msg);
                        if (evt != null)
                        {
                            evt.AnalyzeThail(thail);
                        }
                        break;
                    }
                case 2:
                    {
                        NewsDirEvt evt = GetNewsDirEvt(msg);
                        if (evt != null)
                        {
                            evt.AnalyzeThail(thail);
                        }
                        // Only a record with keywords is delivered. An exchange-keyed record goes
                        // out alone through OnNewsReceived and is then removed, while story
                        // records are sent as one batch once every pending slot is filled.
                        if ((evt != null) && (evt.Keywords.Length > 0))
                        {
                            if (newsDirMap.ContainsKey(header.bExchange))
                            {
                                this.AdviseNewsDirectoryEvent(evt.GetAnEvent());
                                newsDirMap.Remove(header.bExchange);
                            }
                            else if (IsReadyToSend())
                            {
                                OnNewsDirRecieved();
                            }
                        }
                        break;
                    }
                case 4:
                    {
                        // Requests the story whose id is in field 3851 without registering it in
                        // storyMap.
                        object val = PrinobexHelper.GetFieldValue(msg, 3851);
                        if (val != null)
                        {
                            SendNewsRequest((int)val);
                        }
                        break;
                    }
                case 5:
                    {
                        object val = PrinobexHelper.GetFieldValue(msg, 3851);
                        if (val != null)
                        {
                            int id = (int)val;
                            // The null slot makes IsReadyToSend wait for this story;
                            // Dictionary.Add throws ArgumentException if the id is already
                            // pending.
                            storyMap.Add(id, null);
                            SendNewsRequest(id);
                        }
                        break;
                    }
            }
        }

        private int GetNewsID(GarlavioMessage msg)
        {
            // Returns 0 when field 3851 is missing.
            object val = PrinobexHelper.GetFieldValue(msg, 3851);
            if (val == null)
            {
                return 0;
            }
            return (int)val;
        }

        /// <summary>
        /// Accesses stored news information object
        /// </summary>
        /// <param name="msg">Market event</param>
        /// <returns>NewsDirEvt</returns>
        private NewsDirEvt GetNewsDirEvt(GarlavioMessage msg)
        {
            // A record keyed by the message's exchange takes precedence over one keyed by story
            // id; the result is null when neither exists.
            NewsDirEvt evt = (newsDirMap.ContainsKey(msg.Header.bExchange) ? newsDirMap[msg.Header.bExchange] as NewsDirEvt : null);
            if (evt == null)
            {
                evt = (storyMap.ContainsKey(GetNewsID(msg)) ? storyMap[GetNewsID(msg)] : null);
            }
            return evt;
        }

        private bool IsReadyToSend()
        {
            // Returns false while any registered story still has no record, and true for an empty
            // map.
            foreach (Object o in storyMap.Values)
            {
                if (o == null)
                {
                    return false;
                }
            }
            return true;
        }

        internal event TickerEvent OnNewsDirectoryEvent;

        protected void OnNewsDirRecieved()
        {
            // Gathers each record's event, empties storyMap and raises OnNewsDirectoryEvent with
            // the list; the map is cleared even when there are no subscribers.
            ArrayList list = new ArrayList();
            foreach (NewsDirEvt o in storyMap.Values)
            {
                list.Add(o.GetAnEvent());
            }
            storyMap.Clear();
            if (OnNewsDirectoryEvent != null)
            {
                OnNewsDirectoryEvent(list);
            }
        }
        
        private void AdviseNewsDirectoryEvent(PrinobexAdvise evt)
        {
            if (OnNewsReceived != null)
            {
                OnNewsReceived(evt);
            }
        }

        public event TickerEvent OnNewsReceived;

        private void clearNewsDirCache()
        {
            newsDirMap.Clear();
        }
        internal void RequestGraphicPoints(string symbol, int period, int number)
        {
            String req = String.Format(GRAPHIC_REQUEST, symbol, period, number);
            TickerApi.TApiSendCommand(req);
        }
        
        private void OnNews(GarlavioMessage msg)
        {
            // Message type 13 is forwarded unchanged to OnChartDataRecieved.
            if (OnChartDataRecieved != null)
            {
                OnChartDataRecieved(msg);
            }
        }
        /// <summary>
        /// Gets time, which is used on the server
        /// </summary>
        public DateTime PrinobexSystemTime
        {
            // Starts as local time at construction and is replaced by each valid time message.
            get { return systemTime; }
        }

        private void OnTimeIdentity(GarlavioMessage msg)
        {
            TfMessageHeader header = msg.Header;
            // Stage 2 sets server time, 4 raises OnAPIReconnect and 7 raises OnConnectionLost;
            // other stages are ignored.
            switch (header.nSecurityType)
            {
                case 2:
                    {
                        int day = 0;
                        int month = 0;
                        int year = 0;
                        int hour = 0;
                        int minute = 0;
                        int second = 0;
                        // Fields 22 to 27 are read as day, month, year, hour, minute and second,
                        // and a missing field stays 0.
                        object val = PrinobexHelper.GetFieldValue(msg, 22);
                        if (val != null)
                        {
                            day = PrinobexHelper.GetInt(val);
                        }
                        val = PrinobexHelper.GetFieldValue(msg, 23);
                        if (val != null)
                        {
                            month = PrinobexHelper.GetInt(val);
                        }
                        val = PrinobexHelper.GetFieldValue(msg, 24);
                        if (val != null)
                        {
                            year = PrinobexHelper.GetInt(val);
                        }
                        val = PrinobexHelper.GetFieldValue(msg, 25);
                        if (val != null)
                        {
                            hour = PrinobexHelper.GetInt(val);
                        }
                        val = PrinobexHelper.GetFieldValue(msg, 26);
                        if (val != null)
                        {
                            minute = PrinobexHelper.GetInt(val);
                        }
                        val = PrinobexHelper.GetFieldValue(msg, 27);
                        if (val != null)
                        {
                            second = PrinobexHelper.GetInt(val);
                        }
                        // An impossible combination, such as month 0 when field 23 is missing,
                        // makes DateTime throw; the exception is swallowed and the previous
                        // systemTime is kept.
                        try
                        {
                            systemTime = new DateTime(year, month, day, hour, minute, second);
                        }
                        catch (Exception)
                        { }
                        break;
                    }
                case 4:
                    {
                        Reconnected();
                        break;
                    }
                case 7:
                    {
                        ConnectionLost();
                        break;
                    }
            }
        }

        private void Accept(byte[] buffer)
        {
            // The header sits at offset 0 and fields follow as 7-byte entries from offset 30; with
            // 3 fields they start at 30, 37 and 44, so the record must span 51 bytes.
            TfMessageHeader head = new TfMessageHeader(buffer, 0);
            TfMessageField[] fields = new TfMessageField[head.iFieldCount];
            for (int i = 0; i < head.iFieldCount; i++)
            {
                int offset = i * 7 + 30;
                fields[i]=new TfMessageField(buffer, offset);
            }
            Push(new GarlavioMessage(head, fields));
        }
        private byte[] dataBuffer = new byte[0];
        /// <summary>
        /// Returns false only when the buffer has the same length and content as the last one
        /// remembered, so a repeated record is not pushed twice; otherwise it remembers the new
        /// buffer and returns true.
        /// </summary>
        private bool CheckIsNewBuffer(byte[] buffer)
        {
            if( dataBuffer.Length == buffer.Length )
            {
                for (int i = 0; i < dataBuffer.Length; i++)
                {
                    if (dataBuffer[i] != buffer[i])
                    {
                        // Keeps a reference to the array rather than a copy, so the caller must
                        // not reuse an array it has handed over.
                        dataBuffer = buffer;
                        return true;
                    }
                }
                return false;
            }
            dataBuffer = buffer;
            return true;
        }

        protected override void OnProcess(Object message)
        {
            // The base runs first; every message reaching here was pushed by Accept as a
            // GarlavioMessage, and unlisted types get no further handling.
            base.OnProcess(message);
            GarlavioMessage msg = (GarlavioMessage)message;
            TfMessageHeader header = msg.Header;
            switch (header.nMessageType)
            {
                case 10:
                    {
                        OnNewsIdentityEvent(msg);
                        break;
                    }
                case 4:
                    {
                        OnTimeIdentity(msg);
                        break;
                    }
                case 2:
                    {
                        ProcessQuote(msg);
                        break;
                    }
                case 1:
                    {
                        ProcessTrade(msg);
                        break;
                    }
                case 6:
                    {
                        OnSymbolIdentityEvent(msg);
                        break;
                    }
                // Types 3 and 9 are both handled as symbol removals.
                case 3:
                case 9:
                    {
                        OnSymbolRemoveEvent(msg);
                        break;
                    }
                case 13:
                    {
                        OnNews(msg);
                        break;
                    }
            }
        }

        #region Thread
        private Thread _thrRead = null;
        
        /// <summary>
        /// When set to false, the polling loop ends after its current stroke; it is read and
        /// written only under syncConn.
        /// </summary>
        private bool threadSwitch = false;        

        private void doWork(object s, System.EventArgs args)
        {

            int bufferSz = BufferSize;
            // A BufferSize of 0 means 4096 bytes.
            if (bufferSz == 0)
            {
                bufferSz = 4096;
            }
            byte[] dummyData;
            dummyData = new byte[bufferSz];
            // Makes at most ReadsPerStroke reads, leaving early once the connection flag is
            // cleared.
            for (int i = 0, len = ReadsPerStroke; i < len; i++)
            {
                lock (syncConn)
                {
                    if (!isConnected)
                    {
                        break;
                    }
                }

                try
                {
                    // A nonzero result means a record was read; repeats of the previous record are
                    // skipped.
                    if ((TickerApi.TApiReadRecord(dummyData) != 0)&&(this.CheckIsNewBuffer(dummyData)))
                    {
                        this.Accept(dummyData);
                        // A fresh array is needed because dataBuffer now refers to the accepted
                        // one; reading into it again would overwrite the copy kept for comparison.
                        dummyData = new byte[bufferSz];
                    }
                }
                catch (Exception)
                { }
            }
        }

        private bool GetThreadSwitch()
        {
            bool result;
            lock (syncConn)
            {
                result = threadSwitch;
            }
            return result;
        }

        private void SetThreadSwitch(bool value)
        {
            lock (syncConn)
            {
                threadSwitch = value;
            }
        }

        private void _thRead()
        {
            // With the defaults, each stroke is up to 10 reads followed by a 10 ms sleep; Interval
            // is reread every stroke, so a change takes effect on the next one.
            while (GetThreadSwitch())
            {
                doWork(null, null);
                Thread.Sleep(Interval);
            }
        }
        #endregion
        /// <summary>
        /// Cleared by each successful Connect.
        /// </summary>
        private Hashtable sessionData = new Hashtable();
        /// <summary>
        /// Source number mapped to its boolean news flag.
        /// </summary>
        private Hashtable newsMap = new Hashtable();
        /// <summary>
        /// Exchange byte mapped to the news record being assembled for it.
        /// </summary>
        private Hashtable newsDirMap = new Hashtable();
        /// <summary>
        /// Story id mapped to its record, with null until the record arrives.
        /// </summary>
        private Dictionary<int, NewsDirEvt> storyMap = new Dictionary<int, NewsDirEvt>();
        private DateTime systemTime = DateTime.Now;
        private object syncConn = new object();
        private int buffSize;
        private bool isConnected;
        private int interval = 10;
        private int readsPerStroke = 10;
        
        /// <summary>
        /// Constructs
        /// </summary>
        public PrinobexListener(String name) : base("PrinobexListener::"+name)                                       
        {
            // Starts polling right away, before any Connect, and the background flag keeps it from
            // holding the process open.
            _thrRead = new Thread(new ThreadStart(_thRead));
            _thrRead.IsBackground = true;
            SetThreadSwitch(true);
            _thrRead.Start();
        }

        public override void Dispose()
        {
            // Shuts down with the mode of the last successful connect and ignores errors, then
            // stops the polling loop.
            if (isConnected)
            {
                try
                {
                    Disconnect(useQuoteSpeed);
                }
                catch
                { }
            }
            SetThreadSwitch(false);

            base.Dispose();
        }
        #region EVENTS
        public event TickerEvent OnAPIReconnect;

        private void Reconnected()
        {
            if (OnAPIReconnect != null)
            {
                OnAPIReconnect(null);
            }
        }

        public event TickerEvent OnConnectionLost;

        private void ConnectionLost()
        {
            if (OnConnectionLost != null)
            {
                OnConnectionLost(null);
            }
        }

        #endregion

        #region PARAMETERS
        /// <summary>
        /// Gets or sets buffer size
        /// </summary>
        public int BufferSize
        {
            get
            {
                int rate;
                lock (syncConn)
                {
                    rate = buffSize;
                }
                return rate;
            }
            set
            {
                lock (syncConn)
                {
                    buffSize = value;
                }
            }
        }
        /// <summary>
        /// Set to true by the parameterless Connect and false by the login Connect, and read by
        /// Dispose to choose the shutdown call.
        /// </summary>
        private bool useQuoteSpeed = false;
        /// <summary>
        /// Gets the value which shows that there is an existing connection to the data vendor's server
        /// </summary>
        public bool Connected
        {
            get
            {
                bool rate;
                lock (syncConn)
                {
                    rate = isConnected;
                }
                return rate;
            }
        }
        /// <summary>
        /// Returns the interval (in ms), when new data can appear from the data vendor server
        /// </summary>
        public int Interval
        {
            get
            {
                int rate;
                lock (syncConn)
                {
                    rate = interval;
                }
                return rate;
            }
            set
            {
                lock (syncConn)
                {
                    interval = value;
                }
            }
        }
        /// <summary>
        /// The maximum number of API readings, if there is any new data
        /// </summary>
        public int ReadsPerStroke
        {
            get
            {
                int rate;
                lock (syncConn)
                {
                    rate = readsPerStroke;
                }
                return rate;
            }
            set
            {
                lock (syncConn)
                {
                    readsPerStroke = value;
                }
            }
        }
        #endregion
        #region FEED METHODS
        /// <summary>
        /// Connects to the server (quotespeed mode only)
        /// </summary>
        /// <returns>the status of operation - qsuccessfully completed or not?</returns>
        public bool Connect()
        {
            // Quote-speed mode through CApiInitialize, which counts as success only when it
            // returns 1.
            if (ConnectionCommonReset())
            {
                sessionData.Clear();
                return true;
            }
            return false;
        }

        private bool ConnectionCommonReset()
        {
            try
            {
                lock (syncConn)
                {
                    isConnected = TickerApi.CApiInitialize(4096) == 1;
                    if (isConnected)
                    {
                        useQuoteSpeed = true;
                    }
                    // An exception returns false and leaves isConnected unchanged.
                    return isConnected;
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Connects to the server based on defined parameters
        /// </summary>
        /// <param name="login">the login</param>
        /// <param name="password">the password</param>
        /// <param name="address">the host address</param>
        /// <returns>the status of operation - qsuccessfully completed or not?</returns>
        public bool Connect(string login, string password, string address)
        {
            // Server mode through SApiInitialize with the given login, password and address, which
            // counts as success only when it returns 1.
            if (ConnectionCommonReset(login, password, address))
            {
                sessionData.Clear();
                return true;
            }
            return false;
        }

        private bool ConnectionCommonReset(string login, string password, string address)
        {
            try
            {
                lock (syncConn)
                {
                    isConnected = TickerApi.SApiInitialize(login, password, address, 18247, 4096) == 1;
                    if (isConnected)
                    {
                        useQuoteSpeed = false;
                    }
                    return isConnected;
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Disconnects from the server
        /// </summary>
        /// <param name="quoteSpeed">true for quote speed mode</param>
        public void Disconnect(bool quoteSpeed)
        {
            try
            {                
                // The caller chooses which shutdown to call. The connection flag is cleared and
                // newsMap emptied even if shutdown throws, so polling idles but its thread keeps
                // running.
                if (quoteSpeed)
                {
                    TickerApi.CApiShutDown();
                }
                else
                {
                    TickerApi.SApiShutDown();
                }
            }
            catch (Exception)
            { }
            isConnected = false;
            newsMap.Clear();
        }
        #endregion
    }
}
