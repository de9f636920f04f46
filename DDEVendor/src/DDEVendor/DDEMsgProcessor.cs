/*
 * Feeds quotes from spreadsheet cells over DDE to registered message listeners. Connect builds the
 * instrument list from the "instruments" parameter and opens a conversation for each new topic. It
 * then reads each cell once, adds each cell to its topic, and sends the initial block of
 * instrument-type, rule, property and instrument messages. Each advise update with data runs on
 * its own thread, which updates the matching QuoteItem under lock(this) and sends a Quote1Message
 * to the listeners, merging updates that come close together. The subscribe methods resend a
 * symbol's stored bid and ask, while the order, history, text and XML services return fixed empty
 * or negative results.
 */
using System;
using System.Collections;
using System.Threading;
using BravoRo.ExcelDDE;
using com.bravoro.zendetro;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.commons.connection;
using com.bravoro.zendetro.util;
using com.bravoro.zendetro.xmlmessage;
using DDEVendor.Items;
using System.Collections.Generic;
using com.bravoro.zendetro.cash;
using com.bravoro.zendetro.cache;
using CommonLib;
using System.Xml;

namespace DDEVendor
{
  /// <summary>
  /// Signature that lets Connect pass DDE_Connect to ISynchronizeInvoke.Invoke; the bool it returns
  /// is true when the connection failed.
  /// </summary>
  internal delegate bool ConnectMethodInvoker(Hashtable data);

  public class DDEMsgProcessor : BufferedProcessor, ISingleStream
  {
    #region VARIABLES
  
    #endregion

    #region GETTERS
    
    #endregion

    #region CONSTRUCTOR
    /// <summary>
    /// The name only labels the base processor; the container and the listener list are created
    /// here because StartTranfert and every notification use them.
    /// </summary>
    public DDEMsgProcessor(String name) : base("DDEMsgProcessor::" + name)
    {
      FITSContainer = new BaseITSContainer(this);
      FListeners = new List<IMessageListener>();
    }
    #endregion

    #region DESTRUCTOR
    
    #endregion

    #region ORDERS SERVICE METHODS
    #endregion

    #region LICENSES SERVICE METHODS
    #endregion

    #region HISTORY SERVICE METHODS
    #endregion

    #region QUOTES SERVICE METHODS
    // feed client managment
    protected virtual void BeginSubscribeCallback(object obj)
    {
      // Unpacks the array built by BeginSubscribe: index 0 is the symbol, 1 the callback, 2 the
      // services. The callback runs on the worker thread only after Subscribe finishes, and is
      // skipped when null.
      Object[] param = (Object[])obj;
      String symbol = (String)param[0];
      SubcribeCallbackDelegate ProcessCallback = (SubcribeCallbackDelegate)param[1];
      Object[] svs = (Object[])param[2];
      Subscribe(symbol, svs);
      if (ProcessCallback != null) ProcessCallback(symbol, svs);
    }

    public void BeginSubscribe(String symbol, SubcribeCallbackDelegate callBack, Object[] services)
    {
      // Packs the arguments in the order BeginSubscribeCallback unpacks them and returns at once;
      // the work runs on SeparateThread.
      SeparateThread.QueueUserWorkItem(new System.Threading.WaitCallback(BeginSubscribeCallback), new Object[]{symbol, callBack, services});
    }

    protected virtual void BeginSubscribeGroupCallback(Object state)
    {
      // Same layout as the single-symbol case, but index 0 holds the whole symbol array, and the
      // callback gets that array back with the services.
      Object[] obj = (Object[])state;
      SubscribeGroup((String[])obj[0],(Object[])obj[2]);
      if (obj[1] != null) ((SubcribeGroupCallbackDelegate)obj[1])((String[])obj[0],(Object[])obj[2]);
    }
    public void BeginSubscribeGroup(String[] symbols, SubcribeGroupCallbackDelegate callBack, Object[] services)
    {
      SeparateThread.QueueUserWorkItem(new System.Threading.WaitCallback(BeginSubscribeGroupCallback), new Object[]{symbols, callBack, services}); // pass array of symbols
    }

    protected virtual void BeginUnsubscribeCallback(Object obj)
    {
      // Unsubscribe only reports success, so this mainly delivers the callback on the worker
      // thread.
      Object[] param = (Object[])obj;
      String symbol = (String)param[0];
      Object[] svs = (Object[])param[2];
      SubcribeCallbackDelegate ProcessCallback = (SubcribeCallbackDelegate)param[1];
      Unsubscribe(symbol, svs);
      if (ProcessCallback != null) ProcessCallback(symbol, svs);
    }
    
    public void BeginUnsubscribe(String symbol, SubcribeCallbackDelegate callBack, Object[] services)
    {
      SeparateThread.QueueUserWorkItem(new System.Threading.WaitCallback(BeginUnsubscribeCallback), new Object[]{symbol, callBack, services});
    }

    public InstrumentMessage GetInstrumentMessage(String symbol)
    {
      return FITSContainer.GetInstrumentMessage(symbol);
    }

    public bool Subscribe(String symbol, Object[] services)
    {
      // Copies the list under the lock that LoadSymbols and the advise threads hold, so a
      // reconnect that clears FInstruments cannot break the scan below.
      QuoteItem[] instruments;
      lock (this) instruments = FInstruments.ToArray();
      foreach (QuoteItem qi in instruments)
      {
        // Only the first item with this symbol is sent, and services is not read. The message
        // carries the stored Bid and Ask text parsed to float; the result is false when no item
        // matches.
        if (qi.Symbol==symbol)
        {
          Quote1Message message = new Quote1Message();
          message.Symbol = symbol;
          double val = 0;
          CommonLib.Utils.TryParseDouble(qi.Bid,ref val);
          message.Bid = (float)val;
          CommonLib.Utils.TryParseDouble(qi.Ask,ref val);
          message.Ask = (float)val;
          message.Date = DateTime.Now;
          // Raises the send/receive event before the listeners get the quote, as the advise path
          // does.
          CallOnMsgSndRcv(MessageType.TYPE_QUOTUES);
          NotifyListeners(message);
          return true;
        }
      }
      return false;
    }

    public bool SubscribeGroup(String[] symbols, Object[] services)
    {
      // services[0] must be an int array parallel to symbols. For example, symbols {"A","B"} with
      // {1,2} gives Subscribe("A", {1}) and then Subscribe("B", {2}). A shorter array throws
      // IndexOutOfRangeException, and the result is true whether or not any symbol was found.
      int[] subSets = (int[])services[0];
      for(int i=0; i<symbols.Length; i++)
      {
        String symbol = symbols[i];
        Object[] symbolServices = new Object[] {subSets[i]};
        Subscribe(symbol, symbolServices);
      }
      return true;
    }

    protected virtual void BeginUnSubscribeGroupCallback(Object state)
    {
      Object[] obj = (Object[])state;
      // Mirrors BeginSubscribeGroupCallback for removal, with the same array layout.
      UnSubscribeGroup((String[])obj[0],(Object[])obj[2]);
      if (obj[1] != null) ((SubcribeGroupCallbackDelegate)obj[1])((String[])obj[0],(Object[])obj[2]);
    }

    public void UnBeginSubscribeGroup(String[] symbols, SubcribeGroupCallbackDelegate callBack, Object[] services)
    {
      SeparateThread.QueueUserWorkItem(new System.Threading.WaitCallback(BeginUnSubscribeGroupCallback), new Object[]{symbols, callBack, services}); // pass array of symbols
    }

    public bool UnSubscribeGroup(String[] symbols, Object[] services)
    {
      // Uses the same parallel int array layout as SubscribeGroup, with the same exception when it
      // is shorter than symbols.
      int[] subSets = (int[])services[0];
      for (int i = 0; i < symbols.Length; i++)
      {
        String symbol = symbols[i];
        Object[] symbolServices = new Object[] {subSets[i]};
        Unsubscribe(symbol, symbolServices);
      }
      return true;
    }
    
    public bool Unsubscribe(String symbol, Object[] services)
    {
      // Always reports success; nothing is removed here, and advise updates keep reaching
      // listeners.
      return true;
    }
    public void RemoveListener(IMessageListener listener)
    {
      lock (FListeners)
      {
        if (FListeners.Contains(listener))
          FListeners.Remove(listener);    
      }  
    }

    public void AddListener(IMessageListener listener)
    {
      lock (FListeners)
      {
        // Each listener is held once, so adding the same listener twice still gives one
        // notification per message.
        if (!FListeners.Contains(listener))
          FListeners.Add(listener);
      }
    }

    protected virtual void NotifyListeners(Message msg)
    {
      // Listeners run while FListeners is locked and being enumerated. A listener that adds or
      // removes listeners from inside newMessage on the same thread changes the list mid-loop and
      // makes the foreach throw. A listener on another thread waits until delivery ends.
      lock (FListeners)
      {
        foreach (IMessageListener listener in FListeners)
        {
          listener.newMessage(msg);
        }
      }
    }

    #endregion

    #region TEXT MESSAGING SERVICE METHODS
    public String SendTextMessage(String message, String pin)
    {
      return "Not supported";
    }
    /// <summary>
    /// Runs synchronously: the callback, when given, receives SendTextMessage's fixed reply on the
    /// caller's thread.
    /// </summary>
    public void BeginSendTextMessage(String message, String pin, SendMessageDelegate callBack)
    {
      if (callBack != null)
        callBack(this, SendTextMessage(message, pin));
    }
    #endregion

    #region XML SERVICE METHODS
    public String SendXmlMessage(String message)
    {
      return "Not implemented";
    }
    /// <summary>
    /// Same synchronous pattern as the text service, with the fixed XML reply.
    /// </summary>
    public void BeginSendXmlMessage(String message, SendMessageDelegate callBack)
    {
      if (callBack != null)
        callBack(this, SendXmlMessage(message));
    }
    #endregion

    #region PRICE
 
    /// <summary>
    /// Rebuilt by LoadSymbols on every connect, and read by the advise threads under the same lock.
    /// </summary>
    private List<QuoteItem> FInstruments = new List<QuoteItem>();
    /// <summary>
    /// Replaced by every DDE_Connect. Request needs it to exist, so calling Request before Connect
    /// throws a NullReferenceException.
    /// </summary>
    private ExcelDDEHotConnection DDEHotLink = null;
    /// <summary>
    /// These three values are only stored and returned by the EnableReconnect, ReconnectInterval
    /// and Mode properties.
    /// </summary>
    protected bool FEnableReconnect;
    protected int FReconnectInterval;
    protected int FMode;
    /// <summary>
    /// Each hashtable key is a symbol and its value the property list that QuoteItem parses; the
    /// "__INIT__" key is skipped. The list is cleared first, so symbols from an earlier connect are
    /// dropped.
    /// </summary>
    private System.Collections.ArrayList LoadSymbols(Hashtable parameters)
    {
      lock (this)
      {
        System.Collections.ArrayList FailSymbols = new System.Collections.ArrayList();
        FInstruments.Clear();
        foreach (DictionaryEntry entry in parameters)
        {
          String symbol = (String)entry.Key;
          if (symbol=="__INIT__")continue;

          QuoteItem qm = new QuoteItem((String)entry.Key, (System.Collections.ArrayList)entry.Value);
          FInstruments.Add(qm);
        }
        return FailSymbols;
      }  
    }

    /// <summary>
    /// Returns true on failure and puts the reason text in parameters["failReason"]. Each new ask
    /// or bid topic opens a conversation with the item's server, and only ConversStartError counts
    /// as failure. Once failed is set it stays set, so later cells are neither read nor added.
    /// </summary>
    private bool DDE_Connect(Hashtable parameters)
    {
      bool failed = false;
      // A new connection and handler are created on every call; the handler receives advise data
      // for all cells added below.
      DDEHotLink = new ExcelDDEHotConnection();
      DDEHotLink.Data += new AdviseDelegate(AdviseHandle);
      DynProperty instruments = (DynProperty)parameters["instruments"];
      // Without an "instruments" Hashtable, the list from the previous load stays in place.
      if ((instruments != null) && (instruments.Value is Hashtable))
        LoadSymbols((Hashtable)instruments.Value);

      foreach (QuoteItem item in FInstruments)
      {
        Result res = Result.OK;
        TopicDescriptor topic = DDEHotLink.Topics[item.AskTopic];
        if (topic == null)
        {
          res = DDEHotLink.Topics.Add(item.AskTopic, item.Server);
          if (res == Result.ConversStartError)
          {
            parameters["failReason"] = "Don't connection with : " + item.Server + ":" + item.AskTopic + "\nError: " + res.ToString();
            failed = true;
          }
        }
        if (!failed)
        {
          // Reads the cell's current value once with a blocking request, so the item has a price
          // before any advise arrives.
          String askData = Request(item.AskKey);
          String askValue = String.Empty;
          // Adds the cell as an item of its topic; DDEValues_Arrived later matches updates by this
          // item name and topic.
          res = DDEHotLink.Topics[item.AskTopic].Add(item.AskKey, ref askValue);
          item.Ask = askData;
        }

        // The bid cell goes through the same steps; when its topic equals the ask topic, the
        // conversation opened above is found and reused.
        topic = DDEHotLink.Topics[item.BidTopic];
        if (topic == null)
        {
          res = DDEHotLink.Topics.Add(item.BidTopic, item.Server);
          if (res == Result.ConversStartError)
          {
            parameters["failReason"] = "Don't connection with : " + item.Server + ":" + item.BidTopic + "\nError: " + res.ToString();
            failed = true;
          }
        }
        if (!failed)
        {
          String bidData = Request(item.BidKey);
          String bidValue = String.Empty;
          res = DDEHotLink.Topics[item.BidTopic].Add(item.BidKey, ref bidValue);
          item.Bid = bidData;
        }
      }
      return failed;
    }

    /// <summary>
    /// Updates without data are dropped. Each accepted update gets its own thread because
    /// DDEValues_Arrived can sleep for a second, which lets this handler return at once. Any
    /// exception while starting the thread is swallowed.
    /// </summary>
    private void AdviseHandle(object sender, AdviseEventArgs args)
    {
      try
      {
        if ((args==null) || (args.ItemDescriptor.Data==null))
        {
          return;
        }
        Thread RCThread = new Thread(new ParameterizedThreadStart(DDEValues_Arrived));
        RCThread.Start(args);
      }
      catch(Exception)
      {
      }
    }

    /// <summary>
    /// When parameters["GUI_INVOKER"] holds an ISynchronizeInvoke, DDE_Connect runs through it on
    /// that object's thread. If Invoke throws, the error is logged and the connect runs again on
    /// the calling thread.
    /// </summary>
    public bool Connect(Hashtable parameters)
    {
      bool res = false;
      System.ComponentModel.ISynchronizeInvoke GUI = parameters["GUI_INVOKER"] as System.ComponentModel.ISynchronizeInvoke;
      if (GUI != null)
      {
        try
        {
          object[] args = { parameters };
          res = (bool)GUI.Invoke(new ConnectMethodInvoker(DDE_Connect), args);
        }
        catch (Exception exp)
        {
          com.bravoro.zendetro.util.Utils.log("Error {0} during Invoke() at {1}", exp.Message, exp.StackTrace);
          res = DDE_Connect(parameters);          
        }
      }
      else
      {
        res = DDE_Connect(parameters);      
      }

      // Fails only when DDE_Connect reported failure and a reason is present. In every other case
      // OnConnect fires, the initial block is sent and the result is true.
      if ((res)&&(parameters.ContainsKey("failReason"))) return false;
      if (OnConnect != null)
        OnConnect(this);
      StartTranfert();
      return true;
    }

    /// <summary>
    /// Builds the initial block in a fixed order and delivers it to the listeners in that order.
    /// The order is all instrument types from the container, one RuleMessage, the
    /// "finishblocktransfer" property set to "true", then one instrument message per loaded item.
    /// </summary>
    protected void StartTranfert()
    {
      ArrayList its = new ArrayList();
      List<InstrumentTypeMessage> items = FITSContainer.GetInstrumentTypeMessages();
      its.AddRange(items);
      RuleMessage rm = new RuleMessage();
      its.Add(rm);
      PropertyMessage pmTransfertFininshed = new PropertyMessage();
      pmTransfertFininshed.Name = "finishblocktransfer";
      pmTransfertFininshed.Value = "true";
      its.Add(pmTransfertFininshed);
      foreach (QuoteItem item in FInstruments)
      {
        InstrumentMessage instrument = GetInstrumentMessage(item.Symbol);
        its.Add(instrument);
      }

      foreach (Message msg in its)
      {
        NotifyListeners(msg);
      }
    }
    /// <summary>
    /// Request quotes or other data from spreadsheet
    /// </summary>
    /// <param name="st"></param>
    /// <returns></returns>
    public String Request(String st)
    {
      // Blocks on a synchronous request for the item with 1 * 1000 as the timeout argument, then
      // decodes the returned bytes as UTF-8.
      byte[] bytes = DDEHotLink.Topics.Request(st, 1 * 1000);
      String Data = String.Empty;
      Data = System.Text.Encoding.UTF8.GetString(bytes);
      return Data;
    }

    /// <summary>
    /// Runs on its own thread for each update. Under lock(this), every item whose ask or bid item
    /// and topic equal the update's gets the new value, a fresh time, and a message holding both of
    /// its current prices. If several items match, the last one wins.
    /// </summary>
    private void DDEValues_Arrived(object AdviseEvent)
    {
      AdviseEventArgs args = AdviseEvent as AdviseEventArgs;
      Quote1Message message = new Quote1Message();
      QuoteItem qm = new QuoteItem();
      lock (this)
      {
      foreach (QuoteItem item in FInstruments)
      {
        double Data = 0;
        // The payload is decoded and parsed again for each item. Points become commas before
        // TryParseDouble, and the stored Ask or Bid is the parsed number turned back into text.
        String sVal = System.Text.Encoding.UTF8.GetString(args.ItemDescriptor.Data);
        sVal = sVal.Replace('.', ',');
        CommonLib.Utils.TryParseDouble(sVal, ref Data);

        if ((item.AskKey == args.ItemDescriptor.Item) && (item.AskTopic == args.TopicDescriptor.Topic))
        {
          item.Ask = Data.ToString();
          item.Time = DateTime.Now;

          double val = 0;
          CommonLib.Utils.TryParseDouble(item.Ask, ref val);
          message.Ask = (float)val;
          CommonLib.Utils.TryParseDouble(item.Bid, ref val);
          message.Bid = (float)val;
          message.Date = (DateTime)item.Time;
          message.Symbol = item.Symbol;

          qm = item;
        }
        if ((item.BidKey == args.ItemDescriptor.Item) && (item.BidTopic == args.TopicDescriptor.Topic))
        {
          item.Bid = Data.ToString();
          item.Time = DateTime.Now;

          double val = 0;
          CommonLib.Utils.TryParseDouble(item.Ask, ref val);
          message.Ask = (float)val;
          CommonLib.Utils.TryParseDouble(item.Bid, ref val);
          message.Bid = (float)val;
          message.Date = (DateTime)item.Time;
          message.Symbol = item.Symbol;

          qm = item;
        }
      }
      }

      // Merges close updates. The first arrival for an item sets _isSend and waits one second. A
      // second arrival within that second, such as the bid after the ask, clears the flag and
      // sends at once with both new prices; the waiting thread then finds the flag cleared and
      // sends nothing. A lone update is sent after the wait.
      if (qm._isSend)
      {
        qm._isSend = false;
        CallOnMsgSndRcv(MessageType.TYPE_QUOTUES);
        NotifyListeners(message);
      }
      else
      {
        qm._isSend = true;
        Thread.Sleep(1000);
        if (qm._isSend)
        {
          qm._isSend = false;
          CallOnMsgSndRcv(MessageType.TYPE_QUOTUES);
          NotifyListeners(message);
        }
      }
    }
    #endregion

    #region SERVICE
    
    #endregion

    #region Miscellaneous
    /// <summary>
    /// Created with this processor as owner; supplies the instrument types and instrument messages
    /// for the initial block.
    /// </summary>
    protected BaseITSContainer FITSContainer;
    /// <summary>
    /// Guarded by its own lock in add, remove and notify, separate from lock(this), which guards
    /// FInstruments.
    /// </summary>
    protected List<IMessageListener> FListeners;
    
    #endregion

    #region CLIENT
    public event ConnectStateDelegate OnConnect;
    public event ConnectStateDelegate OnDisconnect;
    public event MessageSndRcvDelegate OnMessageSndRcv;
    /// <summary>
    /// Called once per quote sent, just before the listeners are notified.
    /// </summary>
    protected virtual void CallOnMsgSndRcv(MessageType msgType)
    {
      if (OnMessageSndRcv != null)
        OnMessageSndRcv(this, msgType);
    }
    public event VendorMessageDelegate VendorMessage;
    /// <summary>
    /// Hands the table to the VendorMessage subscribers on the calling thread; with no subscribers
    /// the table goes nowhere.
    /// </summary>
    public void SendMessageToVendor(Hashtable message)
    {
      if (VendorMessage != null)
        VendorMessage(this, message);
    }
    /// <summary>
    /// Reports true at all times, so Dispose always calls Disconnect.
    /// </summary>
    public bool Connected
    {
      get
      {
        return true;
      }
    }

    public void Disconnect()
    {
    }

    public bool EnableReconnect
    {
      get { return FEnableReconnect; }
      set { FEnableReconnect = value; }
    }

    public int ReconnectInterval
    {
      get { return FReconnectInterval; }
      set { FReconnectInterval = value; }
    }

    public String VendorName
    {
      get
      {
        return "DDE";
      }
    }

    /// <summary>
    /// Returns a new empty table each time, and SetParameters ignores its input.
    /// </summary>
    public Hashtable GetParameters()
    {
      Hashtable ht = new Hashtable();
      return ht;
    }
    public void SetParameters(Hashtable pTable)
    {
    }
    /// <summary>
    /// RulesSet configue 
    /// </summary>
    /// <param name="ruleSet"></param>
    public void InitRules(RulesSet ruleSet)
    {
      ruleSet.addRule("FUNCTION_MANUAL", "0", false);
      ruleSet.addRule("FUNCTION_TABLESADMIN", "0", false);
      ruleSet.addRule("FUNCTION_POSITIONSADMIN", "0", false);
      ruleSet.addRule("FUNCTION_USERSADMIN", "1", false);
      ruleSet.addRule("FUNCTION_LOCK", "0", false);
      ruleSet.addRule("FUNCTION_CONNECTIONSSADMIN", "0", false);
      ruleSet.addRule("FUNCTION_TRADING", "1", false);
      ruleSet.addRule("FUNCTION_CHART", "1", false);
      ruleSet.addRule("FUNCTION_CHAT", "0", false);
      ruleSet.addRule("FUNCTION_NEWS", "0", false);
      ruleSet.addRule("FUNCTION_ALERTS", "1", false);
      ruleSet.addRule("FUNCTION_QUOTES", "1", false);
      ruleSet.addRule("FUNCTION_BUILDER", "1", false);
      ruleSet.addRule("FUNCTION_SHOW_ORDERS", "1", false);
      ruleSet.addRule("FUNCTION_SHOW_POSITIONS", "1", false);   
      ruleSet.addRule("VALUE_MINIMALLOT", "1", false);
      ruleSet.addRule("VALUE_MAXIMUMLOT", "100000", false);
      ruleSet.addRule("VALUE_LOTSTEP", "0", false);
      ruleSet.addRule("FUNCTION_REPORT", "1", false);
      ruleSet.addRule("FUNCTION_SETTINGSADMIN", "0", false);
      ruleSet.addRule("FUNCTION_BASKET", "1", false);
      ruleSet.addRule("FUNCTION_LEVEL2", "1", false);
      ruleSet.addRule("FUNCTION_OPTIONS", "1", false);
      ruleSet.addRule("FUNCTION_LINKING", "1", false);
      ruleSet.addRule("FUNCTION_ADD_INSTRUMENTS", "1", false);
      ruleSet.addRule("FUNCTION_SLTP", "0", false);
      ruleSet.addRule("FUNCTION_TRAILING_STOP", "0", false);
      ruleSet.addRule("VALUE_MARKET_RANGE", "0", false);
      ruleSet.addRule("FUNCTION_FOREX_MODE", "0", false);
      ruleSet.addRule("FUNCTION_BINDEDORDERS", "0", false);
      ruleSet.addRule("FUNCTION_EXTENDED_PERIODS", "true", false);
      ruleSet.addRule("FUNCTION_INSTRUMENT_LOOKUP", "0", false);
      ruleSet.addRule("FUNCTION_VELBEREL", "0", false);
      ruleSet.addRule("FUNCTION_PRICESADMIN", "0", false);
      ruleSet.addRule("FUNCTION_FULLACCOUNTSTRING", "0", false);
      ruleSet.addRule("FUNCTION_USERS_INSTEAD_ACCOUNT", "1", false);
    }

    /// <summary>
    /// True for seven characters with a slash at index 3: "EUR/USD" gives true, while "EURUSD" and
    /// "EUR/US" give false. A null symbol throws.
    /// </summary>
    public bool IsForex(String symbol)
    {
        return (symbol.Length == 7) && (symbol[3] == '/');
    }

    public bool IsOption(String symbol)
    {
      return false;
    }

    /// <summary>
    /// Accepts a symbol longer than six characters whose last six parse as an int. "ABC123456"
    /// gives true through "123456", "ABCDEF" is only six long and gives false, and null gives
    /// false.
    /// </summary>
    public bool IsFutures(String symbol)
    {
      if ((symbol != null) && (symbol.Length > 6))
      {
        String mnth = symbol.Substring(symbol.Length - 6);
        int forCheck;
        return int.TryParse(mnth, out forCheck);
      }
      return false;
    }

    public int Mode
    {
      get { return FMode; }
      set { FMode = value; }
    }

    #endregion

    #region HISTORY
    /// <summary>
    /// Unpacks the array in the order BeginGetHistory packs it; from was boxed as a long, so the
    /// (long) cast succeeds. The callback receives the list GetHistory returns.
    /// </summary>
    protected virtual void SendHistoryCallback(object state)
    {
      Object[] param = (Object[])state;
      ArrayList messages = GetHistory((String)param[0], (int)param[1], (int)param[2], (int)param[3], (long)param[4], null);
      HistoryCallbackDelegate CallBack = (HistoryCallbackDelegate)param[5];
      CallBack(messages);
    }

    /// <summary>
    /// Returns true at once; the history reaches the callback from SeparateThread.
    /// </summary>
    public bool BeginGetHistory(String symbol, int historyType, int period, int count, long from, HistoryCallbackDelegate callBack)
    {
      SeparateThread.QueueUserWorkItem(new System.Threading.WaitCallback(SendHistoryCallback), new Object[] { symbol, historyType, period, count, from, callBack });
      return true;
    }
    /// <summary>
    /// Returns an empty list for any arguments.
    /// </summary>
    public ArrayList GetHistory(String symbol, int historyType, int period, int count, long from, ReloadHistoryParams historyParams)
    {
      return new ArrayList();
    }
    #endregion

    #region ORDER
    /// <summary>
    /// Order services are not offered: the Begin methods return false without calling the callback,
    /// and the others return empty results or do nothing.
    /// </summary>
    public bool BeginCancelOrder(object orderId, Hashtable parameters, OrderStreamCallback callBack)
    {
      return false;
    }

    public bool BeginClosePosition(Hashtable parameters, OrderStreamCallback callBack)
    {
      return false;
    }

    public bool BeginGetReport(Hashtable paramsTable, ReportSreamCallback callBack)
    {
      return false;
    }

    public bool BeginPlaceOrder(Hashtable paramsTable, OrderStreamCallback callBack)
    {
      return false;
    }

    public bool BeginReplaceOrder(object orderId, Hashtable parameters, OrderStreamCallback callBack)
    {
      return false;
    }

    public String CancelOrder(object orderId, Hashtable parameters)
    {
      return String.Empty;
    }

    public String ClosePosition(Hashtable parameters)
    {
      return String.Empty;
    }

    public XmlDocument GetReport(Hashtable paramsTable)
    {
      return new XmlDocument();
    }

    public String PlaceOrder(Hashtable paramsTable)
    {
      return String.Empty;
    }

    public void Refuse(BrokerDialogEntry dialog)
    {
    }

    public String ReplaceOrder(object orderId, Hashtable parameters)
    {
      return String.Empty;
    }

    public void Submit(BrokerDialogEntry dialog)
    {
    }
    #endregion

    /// <summary>
    /// An explicit IDisposable implementation, so it runs only through an IDisposable reference.
    /// Because Connected is always true, Disconnect runs before the base processor is disposed.
    /// </summary>
    void IDisposable.Dispose()
    {
      if (Connected)
        Disconnect();
      base.Dispose();
    }
  }
}
