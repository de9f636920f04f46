/*
 * Runs a user trading script as a chart indicator that reacts to quotes and sends orders. A quote
 * reaches OnQuote. It recalculates sub-indicators and updates the status from the enabled mode and
 * the trading hours. It then calls the script, either directly or through a one-slot task queue
 * when the platform executes orders in trading mode. Order responses come back through the
 * OrderStreamCallback and set the shared wait state that Busy and Wait poll, and any parsed order
 * id is linked to the strategy. Settings travel as DynProperty lists: callBack applies them, and
 * ToXml and FromXml persist them together with script storage, magic numbers and order-id links,
 * which also feed the win, loss and profit statistics.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Xml;
using System.Drawing;
using com.bravoro.zendetro.util;
using com.bravoro.zendetro.cache;
using PTLRuntime;
using PTLRuntime.Shared;
using com.bravoro.zendetro.message;

using com.bravoro.zendetro.commons.connection;
using System.Text.RegularExpressions;
using CommonLib;

namespace com.bravoro.zendetro.cash.indicators
{

	/// <summary>
	/// Members that reach the data cache go through FApp, which this class assigns only in the
	/// RuntimeMode setter. Each instance owns its id, its magic and order-link maps, and its own
	/// task processor.
	/// </summary>
	public class Strategy : PTLIndicator, IQuoteListener
	{
    internal const int ShortTimeout = 20;
    internal const int LongTimeout = 250;
    /// <summary>
    /// Wait sleeps 10 ms per cycle, so 1000 cycles bound a wait to roughly ten seconds of sleeping.
    /// </summary>
    private const int MaxWaitCycles = 1000;
    /// <summary>
    /// Values of Enabled. SetStatus treats anything above DISABLED as active, and only
    /// TRADING_ALLOWED and DISABLED raise their own events when assigned.
    /// </summary>
    public const int DISABLED = 0;
    public const int SIGNALS_ONLY = 1;
    public const int TRADING_ALLOWED = 2;

    #region manage next bar event

    /// <summary>
    /// Held while a quote is handled: OnQuote skips a quote with TryEnter when the lock is taken,
    /// and OnStrategyTaskProcessor holds it around the script call.
    /// </summary>
    private object updateLocker;
    /// <summary>
    /// Markers ParseResponce searches for: an order-id element first, then a token attribute as the
    /// fallback.
    /// </summary>
    private static string _orderIdXmlTagPrefix = "<order-id>";
    private static string _orderIdXmlTagSuffix = "</order-id>";
    private static string _responceTokenTag = "token=\"";
    private static string _responceTokenCloseTag = "\"/>";
    private object _strategySync = new object();

    /// <summary>
    /// Guards _waitState, which holds the last order response text. An empty string means a
    /// response is awaited, and that is what Busy reports.
    /// </summary>
    private object _waitStateSync = new object();
    /// <summary>
    /// Starts non-empty, so a new strategy is not busy before any command is issued.
    /// </summary>
    private string _waitState = "Ready";
    /// <summary>
    /// True while _waitState is empty, that is after ResetBusy and before OnTaskQueueExecutor
    /// stores a response.
    /// </summary>
    public bool Busy
    {
      get 
      {
        // wait until last quote is done and command issued
        lock (_waitStateSync)
        {
          return _waitState == "";
        }
      }
    }

    /// <summary>
    /// Clears the last response so Busy turns true, and a following Wait blocks until the next
    /// response is stored.
    /// </summary>
    public void ResetBusy()
    {
      lock (_waitStateSync)
      {
        _waitState = ""; // forse to new quote, even last was processed
      }
    }
    /// <summary>
    /// Stores the response under the same lock Busy reads, so Busy drops to false once this
    /// returns. A null or empty response is replaced by a non-empty message so waiting still ends.
    /// When an order id parses, it is linked to this strategy and the cache is told the strategy
    /// changed.
    /// </summary>
    private void OnTaskQueueExecutor(string responce)
    {
      lock (_waitStateSync)
      {
        if (responce == null || responce == "")
          responce = "Last asnwer was empty!!!";
        _waitState = responce;
        int orderId = ParseResponce(responce);
        if(orderId != -1)
        {
          SetOrderId(
            orderId.ToString());
          FApp.MultiDataCache.OnStrategyEdit(this,EditActions.Change);
        }
      }
    }
    public void Wait()
    {
      Wait(false);
    }
    /// <summary>
    /// Polls Busy every 10 ms for at most MaxWaitCycles rounds and returns early once a response is
    /// stored. With relockStrategy true the state is cleared again afterwards, so the next Wait
    /// awaits a fresh response.
    /// </summary>
    public void Wait(bool relockStrategy)
    {
      int cycles = 0;
      while (Busy && cycles++ < MaxWaitCycles)
        Thread.Sleep(10);
      if (relockStrategy)
        ResetBusy();
    }
    /// <summary>
    /// Queue that OnQuote pushes onto in platform-execution trading mode; its Process event runs
    /// OnStrategyTaskProcessor.
    /// </summary>
    private BufferedProcessor strategyTaskProcessor;
    /// <summary>
    /// Delegate bound to OnTaskQueueExecutor in the constructor; invoking it records a response.
    /// </summary>
    public OrderStreamCallback OrderStreamCallback
    {
      get
      {
        return _callback;
      }
    }
    /// <summary>
    /// Delegate bound to ExitWaitMethod, which returns Busy: true while a response is still
    /// awaited.
    /// </summary>
    public ExitWaitDelegate ExitWaitCallback
    {
      get
      {
        return _exitWait;
      }
    }
    private OrderStreamCallback _callback;
    private ExitWaitDelegate _exitWait;

    private bool ExitWaitMethod()
    {
      return Busy;
    }
    
    /// <summary>
    /// parse responce string and return id if possible
    /// </summary>
    /// <param name="responce">responce string</param>
    /// <returns>responce for request id, or -1 if the request is error responce</returns>
    public static int ParseResponce(string responce)
    {
      if (responce == null || responce == "")
        return -1;
      // Example: "<order-id>123</order-id>" puts start just after the opening tag and end at the
      // closing tag, so "123" is cut out. Without both element tags, a reply containing
      // token="45"/> is searched instead, giving "45".
      int start = responce.IndexOf(_orderIdXmlTagPrefix);
      int end = responce.IndexOf(_orderIdXmlTagSuffix);
      if (start == -1 || end == -1)
      {
        start = responce.IndexOf(_responceTokenTag);
        if (start == -1) 
          return -1;
        end = responce.IndexOf(_responceTokenCloseTag,start);
        start += _responceTokenTag.Length;
      } else
          start += _orderIdXmlTagPrefix.Length; 
      
      // The extracted text is converted by CommonLib.Utils.ParseStringId, and its result is
      // returned as is.
      string orderIdStr = responce.Substring(start, end-start);
      return CommonLib.Utils.ParseStringId(orderIdStr);
    }
    /// <summary>
    /// Applies the same parse to the last stored response, giving -1 when nothing is stored.
    /// </summary>
    public int ParseResponce()
    {
      lock (_waitStateSync)
      {
        if (_waitState != null)
        {
          return ParseResponce(_waitState);
        }
        return -1;
      }
    }
    /// <summary>
    /// Last stored response text; it is empty while a response is awaited.
    /// </summary>
    public string GetResult()
    {
      lock (_waitStateSync)
      {
        return _waitState;
      }
    }
    #endregion

    #region strategy events

    /// <summary>
    /// Stays false until an AfterCreating event is handled, so events raised earlier are built but
    /// never sent.
    /// </summary>
    private bool showEvents = false;

    /// <summary>
    /// Builds a localized message template and description for the event and sends them through the
    /// data cache. For trade errors and exceptions the first extra string is appended in
    /// parentheses after the strategy name. Events with no case here leave both strings empty.
    /// </summary>
    internal void SendStrategyEventAccountInfo(StrategyEvents idMessage, params string[] addStr)
    {
      string fStr = "";
      string namedesc = "";
      string strategyName = String.Format(Resources.getResource("strategy.events.name"), ProjectName, Id);
      switch (idMessage)
      {
        case StrategyEvents.AfterCreating:
          // Switches event output on for the rest of this instance's life; nothing in this class
          // sets it back to false.
          showEvents = true;
          fStr = Resources.getResource("strategy.events.message");
          namedesc = Resources.getResource("strategy.events.created") + " " + String.Format(Resources.getResource("strategy.events.name"), ProjectName, Id);
          break;
        case StrategyEvents.BeforeRemoving:
          fStr = Resources.getResource("strategy.events.message");
          namedesc = strategyName + " " + Resources.getResource("strategy.events.removed");
          break;
        case StrategyEvents.BeforeCancelOrder:
          fStr = Resources.getResource("strategy.events.message");
          namedesc = strategyName + " " + Resources.getResource("strategy.events.cancel");
          break;
        case StrategyEvents.BeforeClosePosition:
          fStr = Resources.getResource("strategy.events.message");
          namedesc = strategyName + " " + Resources.getResource("strategy.events.close");
          break;
        case StrategyEvents.BeforeModifyOrder:
          fStr = Resources.getResource("strategy.events.message");
          namedesc = strategyName + " " + Resources.getResource("strategy.events.modify");
          break;
        case StrategyEvents.BeforeOpenOrder:
          fStr = Resources.getResource("strategy.events.message");
          namedesc = strategyName + " " + Resources.getResource("strategy.events.open");
          break;
        case StrategyEvents.OnAllowedTrade:
          fStr = Resources.getResource("strategy.events.statusmessage");
          namedesc = Resources.getResource("strategy.events.tradeallowed") + " " + String.Format(Resources.getResource("strategy.events.name"), ProjectName, Id);
          break;
        case StrategyEvents.OnDisabled:
          fStr = Resources.getResource("strategy.events.statusmessage");
          namedesc = strategyName + " " + Resources.getResource("strategy.events.disabled");
          break;
        case StrategyEvents.OnExpired:
          fStr = Resources.getResource("strategy.events.warningmessage");
          namedesc = strategyName + " " + Resources.getResource("strategy.events.expired");
          break;
        case StrategyEvents.OnRunning:
          fStr = Resources.getResource("strategy.events.statusmessage");
          namedesc = strategyName + " " + Resources.getResource("strategy.events.runned");
          break;
        case StrategyEvents.OnStandBy:
          fStr = Resources.getResource("strategy.events.statusmessage");
          namedesc = strategyName + " " + Resources.getResource("strategy.events.paused");
          break;
        case StrategyEvents.OnStopped:
          fStr = Resources.getResource("strategy.events.statusmessage");
          namedesc = strategyName + " " + Resources.getResource("strategy.events.stopped");
          break;
        case StrategyEvents.OnTradeError:
          fStr = Resources.getResource("strategy.events.tradeerror");
          string exStrTrErr = addStr.Length > 0 ? " (" + addStr[0] + ")" : "";
          namedesc = strategyName + exStrTrErr;
          break;
        case StrategyEvents.OnException:
          fStr = Resources.getResource("strategy.events.exception");
          string exStr = addStr.Length > 0 ? " (" + addStr[0] + ")" : "";
          namedesc = strategyName + exStr;
          break;
      }
      if (showEvents)
        FApp.MultiDataCache.SendEventMessage(null, fStr, namedesc);
    }
    /// <summary>
    /// Reports script exceptions as strategy events after the base handling, passing the exception
    /// message along.
    /// </summary>
    protected override void OnException(object breakPoint, Exception ex)
    {
      base.OnException(breakPoint, ex);
      SendStrategyEventAccountInfo(StrategyEvents.OnException, new string[] { ex.Message });
    }

    /// <summary>
    /// Raises a script event before an order action: the event is logged like the other strategy
    /// events and the script's entry point of the same name, when it has one, is run with args.
    /// </summary>
    internal void raiseException(enumExportScriptName scriptEvent, string[] args)
    {
      string name = scriptEvent.ToString();
      StrategyEvents strategyEvent;
      // Only script events whose name also exists in StrategyEvents are reported; the others still
      // reach the script when it has a matching entry point.
      if (Enum.TryParse(name, out strategyEvent))
        SendStrategyEventAccountInfo(strategyEvent, args);
      if (IsInvokatible(name))
        Invoke(name, (object[])args);
    }

    internal void raiseException(enumExportScriptName scriptEvent)
    {
      // The empty array keeps the addStr.Length checks in SendStrategyEventAccountInfo valid.
      raiseException(scriptEvent, new string[0]);
    }

    /// <summary>
    /// Comment the strategy's orders carry, by which their positions are found again (the strategy id).
    /// </summary>
    internal string Comment()
    {
      return Id.ToString();
    }

    /// <summary>
    /// Links an order sent by the strategy to it (an order of its own group).
    /// </summary>
    internal void ArchiveOrder(string id)
    {
      SetOrderId(id);
    }

    /// <summary>
    /// Links an order sent by the strategy to it under the script's magic number.
    /// </summary>
    internal void ArchiveExpertOrder(string id, int magic)
    {
      SetMagic(id, magic);
    }

    /// <summary>
    /// The ticket returned to the script for the orders one call sent: the first id, to which the
    /// others are linked.
    /// </summary>
    internal string Response(List<string> ids)
    {
      return SetOrderIds(ids);
    }

    /// <summary>
    /// Reports a failed order request as a trade error of the strategy.
    /// </summary>
    internal void Response(StrategyResponseType type, string message)
    {
      if (type == StrategyResponseType.OrderError)
        SendStrategyEventAccountInfo(StrategyEvents.OnTradeError, new string[] { message });
    }

    /// <summary>
    /// The order ids a script ticket stands for: each comma- or semicolon-separated ticket with the
    /// orders linked to it.
    /// </summary>
    internal List<string> ParseTickets(string tickets)
    {
      // Example: "7; 12" splits into "7" and " 12", which are trimmed to "7" and "12". Each
      // expands through GetOrderIds, and duplicates are dropped so the first-seen order is kept.
      List<string> res = new List<string>();
      foreach (string ticket in tickets.Split(new char[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries))
        foreach (string id in GetOrderIds(ticket.Trim()))
          if (!res.Contains(id))
            res.Add(id);
      return res;
    }

    #endregion

    #region custom chart support
    /// <summary>
    /// Returns the data cache's custom charts, with the base class's first chart moved to the front
    /// when that list contains it.
    /// </summary>
    internal override List<IChartProvider> SupportedCharts
    {
      get
      {
        IChartProvider executiveChart = base.SupportedCharts.Count > 0 ? base.SupportedCharts[0] : null;
        List<IChartProvider> ret = App.MultiDataCache.getCustomCharts();
        if (executiveChart != null && ret.Contains(executiveChart))
        {
          ret.Remove(executiveChart);
          ret.Insert(0, executiveChart);
        }
        return ret;
      }
    }
    #endregion

    #region common staff properties
    /// <summary>
    /// Set by the RuntimeMode setter: the test application in Test mode, the live application
    /// otherwise.
    /// </summary>
    protected BaseApplication FApp;
    public BaseApplication App
    {
      get
      {
        return FApp;
      }
    }
    public override RuntimeMode RuntimeMode
    {
      get
      {
        return base.RuntimeMode;
      }
      set
      {
        base.RuntimeMode = value;
        // Switching mode also switches which application's data cache every later call uses.
        FApp = value == RuntimeMode.Test ? BaseApplication.TestApplication : BaseApplication.App;
      }
    }
    /// <summary>
    /// Adds or removes this strategy as a quote listener for symbol. A vendor prefix is split off
    /// to find that vendor's quote cache, with the default QCache as fallback. An empty symbol or a
    /// missing cache does nothing. Subscribing also sets Parent to the cached series for the symbol
    /// and the current Period.
    /// </summary>
    private void UpdateSubscription(string symbol, bool subscribe)
    {
      if (string.IsNullOrEmpty(symbol))
        return;
      string vendor = MultiDataCache.ParseVendorName(symbol);
      symbol = MultiDataCache.RemoveVendorName(symbol);
      QuoteCache QC = FApp.MultiDataCache.GetQuoteCache(vendor);
      if (QC == null)
        QC = FApp.MultiDataCache.QCache;
      if (QC != null)
      {
        if (subscribe)
        {
          QC.addListener(symbol, this, QC.GetHistoryType(symbol));
          Parent = QC[symbol, Period, false];
        }
        else
          QC.removeListener(symbol, this, QC.GetHistoryType(symbol));

      }
    }
    public override string Symbol
    {
      get
      {
        return base.Symbol;
      }

      set
      {
        // Unsubscribes the old symbol before the base value changes and then subscribes the new
        // one, so the strategy listens to one symbol at a time.
        UpdateSubscription(base.Symbol, false);
        base.Symbol = value;
        UpdateSubscription(base.Symbol, true);

        // The change is announced only once a parent series exists.
        if (Parent != null)
          FApp.MultiDataCache.OnStrategyEdit(this,EditActions.Change);
      }
    }
    public override int Period
    {
      get
      {
        return base.Period;
      }
      set
      {
        // A period change does not resubscribe, so Parent stays the series chosen when Symbol was
        // last set.
        base.Period = value;
        if (Parent != null)
          FApp.MultiDataCache.OnStrategyEdit(this,EditActions.Change); 
      }
    }
    private string FRoute = "DEFAULT";
    public string Route
    {
      get { return FRoute; }
      set { FRoute = value; }
    }
    protected string FAccount = "";
    public string Account
    {
      get { return FAccount; }
      set { FAccount = value; }
    }
    /// <summary>
    /// Resolves the Account string into account objects through OrderExecutor each time it is read.
    /// </summary>
    public Account[] AccountValues
    {
      get 
      {
        List<AccountInfo> processedAccounts = 
          OrderExecutor.ProcessAccount(Account, Account, FApp.MultiDataCache, null);
        return OrderExecutor.GetProcessedAccount(processedAccounts, FApp.MultiDataCache).ToArray();
      }
      
    }
    public virtual Account AccountValue
    {
      get
      {
        // First resolved account.
        return AccountValues[0];
      }
    }
    /// <summary>
    /// Data cache of the first resolved account, or the default DCache when Account resolves to
    /// none.
    /// </summary>
    private BaseDataCache DataCache
    {
      get
      {
        Account[] accs = AccountValues;
        if (accs.Length <= 0)
          return App.MultiDataCache.DCache;
        return accs[0].DataCache;
      }
    }
    /// <summary>
    /// Order amount, 10 by default; Properties shows it with no decimals and a minimum of 0.
    /// </summary>
    private double FAmount = 10;
    public double Amount
    {
      get { return FAmount; }
      set { FAmount = value; }
    }
    protected StrategyMode FStatus;
    public StrategyMode Status 
    {
      get
      {
        return FStatus;
      }
    }
    /// <summary>
    /// Recomputes and returns the status for a moment, raising an event only when the status
    /// changes. A failed trial check marks it Expired once. With Enabled above DISABLED,
    /// round-the-clock trading gives Running; otherwise the status is Running inside the start-end
    /// window and StandBy outside it. With Enabled at DISABLED or below, the status is Stopped.
    /// </summary>
    public StrategyMode SetStatus(DateTime time)
    {
      if (!Processor.CheckTrial(this, time) && FStatus != StrategyMode.Expired)
      {
        SendStrategyEventAccountInfo(StrategyEvents.OnExpired);
        FStatus = StrategyMode.Expired;
      }
      if (_enabled > 0)
      {
        if (FTradeRoundClock)
        {
          if (FStatus != StrategyMode.Running)
          {
            SendStrategyEventAccountInfo(StrategyEvents.OnRunning);
            FStatus = StrategyMode.Running;
          }
        }
        else
        {
          // Only the time of day is compared, and both ends are inclusive. Example: a window of
          // 08:00 to 17:00 gives Running at 12:30 and StandBy at 18:00.
          if (FStartTime.TimeOfDay <= time.TimeOfDay &&
              time.TimeOfDay <= FEndTime.TimeOfDay)
          {
            if (FStatus != StrategyMode.Running)
            {
              FStatus = StrategyMode.Running;
              SendStrategyEventAccountInfo(StrategyEvents.OnRunning);
            }
          }
          else
          {
            if (FStatus != StrategyMode.StandBy)
            {
              FStatus = StrategyMode.StandBy;
              SendStrategyEventAccountInfo(StrategyEvents.OnStandBy);
            }
          }
        }
      }
      else
      {
        if (FStatus != StrategyMode.Stopped)
        {
          FStatus = StrategyMode.Stopped;
          SendStrategyEventAccountInfo(StrategyEvents.OnStopped);
        }
      }
      return FStatus;
    }
    protected bool FTradeRoundClock = true;
    public bool TradeRoundClock
    {
      get
      {
        return FTradeRoundClock;
      }
      set
      {
        lock (_strategySync)
        {
          FTradeRoundClock = value;
        }
      }
    }
    /// <summary>
    /// Default window start: today's local midnight converted to UTC, matching the UTC times
    /// OnQuote passes to SetStatus.
    /// </summary>
    protected DateTime FStartTime = 
      new DateTime(DateTime.Now.Year,DateTime.Now.Month,DateTime.Now.Day,0,0,0,System.DateTimeKind.Local).ToUniversalTime();
    public DateTime StartTime
    {
      get
      {
        return FStartTime;
      }
      set
      {
        lock (_strategySync)
        {
          FStartTime = value;
          SetStatus(DateTime.UtcNow);
        }
      }
    }
    /// <summary>
    /// Default window end: 23:59:59 local time today, converted to UTC.
    /// </summary>
    protected DateTime FEndTime = 
      new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 23, 59, 59,System.DateTimeKind.Local).ToUniversalTime();
    public DateTime EndTime
    {
      get
      {
        return FEndTime;
      }
      set
      {
        lock (_strategySync)
        {
          FEndTime = value;
          SetStatus(DateTime.UtcNow);
        }
      }
    }
    private StrategyTradeKinds _direction;
    public StrategyTradeKinds Direction
    {
      get { return _direction; }
      set { lock (_strategySync) { _direction = value; } }
    }

    /// <summary>
    /// Starts as TRADING_ALLOWED; the Mode property shows it as an index into ModeNames.
    /// </summary>
    private int _enabled = TRADING_ALLOWED;
    public int Enabled
    {
      get { return _enabled; }
      set 
      { 
        lock (_strategySync) 
        { 
          _enabled = value;
          if (value ==  TRADING_ALLOWED) 
            SendStrategyEventAccountInfo(StrategyEvents.OnAllowedTrade); 
          else if (value == DISABLED)
            SendStrategyEventAccountInfo(StrategyEvents.OnDisabled); 
          
          // Status is refreshed right away, so the mode change takes effect without waiting for a
          // quote.
          SetStatus(DateTime.Now); 
        } }
    }

    #endregion

    #region strategy stat
    /// <summary>
    /// Reads from the data cache the trade history of every order id linked to the strategy, one
    /// per key of tradeIdLinks. Wins, Loss and PL each fetch it afresh and read one entry.
    /// </summary>
    private Hashtable GetStatistic()
    {
      ArrayList orders = new ArrayList(tradeIdLinks.Keys);
      return DataCache.GetTradeHistory(orders);
    }
    public int Wins
    {
      get
      {
        return (int)GetStatistic()["Wins"];
      }
    }
    public int Loss
    {
      get
      {
        return (int)GetStatistic()["Losses"];
      }
    }
    public double PL
    {
      get
      {
        return (double)GetStatistic()["Profit"];
      }
    }
    #endregion
    #region common strategy properties
    /// <summary>
    /// Source of instance ids: the first strategy gets 1 and each construction takes the next
    /// number.
    /// </summary>
    private static int globalId = 1;
    /// <summary>
    /// Shared by all strategies and exposed through BuySellList.
    /// </summary>
    private static Hashtable sTradeKindsHT = new Hashtable();
    protected int FId;
    public int Id
    {
      get
      {
        return FId;
      }
    }

    public static Hashtable BuySellList
    {
      get
      {
        return sTradeKindsHT;
      }
    }
    public int ItemType
    {
      get
      {
        // Without a parent series the item type is 1.
        if (Parent == null) return 1;
        return Parent.ItemType;
      }
    }
    public override string FullName
    {
      get
      {
        return base.FullName;
      }
    }
    /// <summary>
    /// Marker text built from Comments when set, else from Name, e.g. "created by strategy
    /// 'Alpha';".
    /// </summary>
    internal virtual string CommonPart()
    {
      string idcomment = string.IsNullOrEmpty(Comments) ? Name : Comments;
      return "created by strategy '" + idcomment + "';";
    }
    public string[] TradeTypeNames
    {
      get
      {
        return new string[] {
                              Resources.getResource("trade_direction0"),
                              Resources.getResource("trade_direction1"),
                              Resources.getResource("trade_direction2"),
                              Resources.getResource("trade_direction3")
                            };
      }
    }
    private string ModeName
    {
      get
      {
        // The resource key is built from the numeric mode, so Enabled 2 reads the entry for index
        // 2.
        return Resources.getResource("<strategy_setup_scr_mode>" + _enabled);
      }
    }
    /// <summary>
    /// Indexes 0 to 2 match DISABLED, SIGNALS_ONLY and TRADING_ALLOWED, which callBack relies on
    /// when it maps a chosen name back with Array.IndexOf.
    /// </summary>
    private string[] ModeNames
    {
      get
      {
        return new string[] {
                              Resources.getResource("<strategy_setup_scr_mode>0"),
                              Resources.getResource("<strategy_setup_scr_mode>1"),
                              Resources.getResource("<strategy_setup_scr_mode>2") 
                            };
      }
    }
    private ArrayList FExtendedProperties = null;
    public ArrayList ExtendedProperties
    {
      get
      {
        return FExtendedProperties;
      }
      set
      {
        FExtendedProperties = value;
      }
    }
    /// <summary>
    /// Builds the editable settings list on each read. Extended script properties come first,
    /// regrouped under Emulator, then the fixed strategy settings, then the base properties.
    /// </summary>
    public override ArrayList Properties
    {
      get
      {
        ArrayList res = FExtendedProperties != null ? new ArrayList(FExtendedProperties) : new ArrayList();
        for (int i = 0; i < res.Count; i++)
        {
          ((DynProperty)res[i]).Group = "Emulator";
        }

        DynProperty prop = null;

        prop = new DynProperty(
          "Mode", ModeName, DynPropertyType.Collection, "appearance");
        prop.Variants = ModeNames;
        prop.IsEditable = false;
        res.Add(prop);
        prop = new DynProperty("Amount", Amount, DynPropertyType.Double, "appearance");
        prop.DecimalPlaces = 0;
        prop.Increment = 1;
        prop.Minimal = 0;
        prop.PropertyComment = Resources.getResource("<strateg_amount>");
        res.Add(prop);
        prop = new DynProperty(
          "TradeTypes", Resources.getResource("trade_direction" + (int)Direction), DynPropertyType.Collection, "hidden");
        prop.Variants = TradeTypeNames;
        prop.PropertyComment = Resources.getResource("<strateg_direction>");
        res.Add(prop);
        prop = new DynProperty("Account", Account, DynPropertyType.Collection, "appearance");
        prop.PropertyComment = Resources.getResource("<strateg_account>");
        string[] accList = null;
        // Admins using platform execution choose from accounts and groups. Others choose from
        // sorted account names, or from account "0" of the default cache when none are listed.
        if (UsePlatformExecution && FApp.MultiDataCache.IsUserAdmin())
        {
          accList = OrderExecutor.GetAccountsAndGroupsList(FApp.MultiDataCache, FApp.MultiDataCache.getPreferenceManager().getAccountExecutionPrefs());          
        }
        else
        {
          Account[] accs = FApp.MultiDataCache.getSortedAccounts();
          if (accs.Length == 0 && FApp.MultiDataCache.DCache != null)
          {
            accs = new Account[] { FApp.MultiDataCache.DCache.GetAccountByNumber("0") };
          }
          accList = new string[accs.Length];
          for (int i = 0; i < accList.Length; i++)
          {
            accList[i] = accs[i] == null ? "" : accs[i].FullAccString;
          }
          Array.Sort(accList);
        }
        prop.Variants = accList;
        // Reading the properties also repairs the setting: an Account not in the list is replaced
        // by the first choice, and Route below is handled the same way.
        if (accList.Length > 0 && Array.IndexOf(accList, Account) == -1)
        {
          Account = accList[0];
          prop.Value = Account;
        }
        res.Add(prop);
        prop = new DynProperty("Route", Route, DynPropertyType.Collection, "appearance");
        prop.PropertyComment = Resources.getResource("<strateg_route>");
        prop.Variants = FApp.MultiDataCache.RoutesArray;
        if (prop.Variants.Length > 0 && Array.IndexOf(prop.Variants, Route) == -1)
        {
          Route = prop.Variants[0];
          prop.Value = Route;
        }
        res.Add(prop);
        prop = new DynProperty("Trade24", TradeRoundClock, DynPropertyType.Boolean, "appearance");
        prop.PropertyComment = Resources.getResource("<strateg_roundclock>");
        prop.SortIndex = 101;
        prop.AssignedProperty.Add("StartTime");
        prop.AssignedProperty.Add("StopTime");
        prop.Inverse = true;
        res.Add(prop);
        // Times are passed as tick counts in a double; callBack turns them back into a DateTime
        // with new DateTime((long)value).
        prop = new DynProperty("StartTime", (double)StartTime.Ticks, DynPropertyType.DateTime, "appearance");
        prop.PropertyComment = Resources.getResource("<strateg_starttime>");
        prop.SortIndex = 102;
        res.Add(prop);
        prop = new DynProperty("StopTime", (double)EndTime.Ticks, DynPropertyType.DateTime, "appearance");
        prop.PropertyComment = Resources.getResource("<strateg_endtime>");
        prop.SortIndex = 103;
        res.Add(prop);
        prop = new DynProperty("Period", Period, DynPropertyType.VendorAndPeriod, "appearance");
        prop.PropertyComment = Resources.getResource("<strateg_period>");
        res.Add(prop);
        res.AddRange(base.Properties);
        // Moves the last seven entries of the combined list into the hidden group, whichever
        // settings they are once base.Properties has been appended.
        for(int i=(res.Count - 1); i>=(res.Count - 7); i--)
          ((DynProperty)res[i]).Group = "hidden";
        return res;
      }
    }
    /// <summary>
    /// Trims Properties for the tester. Live-trading settings are removed by name, along with
    /// hidden and unnamed entries, and Amount is moved into the Emulator group. A property can be
    /// queued twice; removing it again finds nothing.
    /// </summary>
    public ArrayList PropertiesForTester()
    {
      ArrayList res = Properties;
      List<string> propNames = new List<string>();
      propNames.AddRange(new string[] { "Mode","Account","TradeTypes","Route", "Trade24","StartTime","StopTime","Period" });
      List<DynProperty> remProps = new List<DynProperty>();
      for (int i=0; i<res.Count; i++)
      {
        DynProperty prop = (DynProperty)res[i];
        if (propNames.Contains(prop.Name)) remProps.Add(prop);
        if (prop.Name == "Amount") prop.Group = "Emulator";
        if (prop.Group == "hidden" || prop.Name == "") 
          remProps.Add(prop);
      }
      for (int i = 0; i < remProps.Count; i++)
      {
        res.Remove(remProps[i]);
      }
      return res;
    }
    /// <summary>
    /// Lists identity and symbol settings, then Properties, with status and statistics inserted at
    /// fixed positions.
    /// </summary>
    public virtual ArrayList FullProperties
    {
      get
      {
        ArrayList res = new ArrayList();
        DynProperty prop = new DynProperty("Id", Id.ToString(), DynPropertyType.String, "appearance");
        res.Add(prop);
        prop = new DynProperty("Name", Name, DynPropertyType.String, "appearance");
        res.Add(prop);
        prop = new DynProperty("Symbol", Symbol, DynPropertyType.String, "appearance");
        prop.PropertyComment = Resources.getResource("<strateg_symbol>");
        res.Add(prop);
        prop = new DynProperty("Period", Period, DynPropertyType.VendorAndPeriod, "appearance");
        prop.PropertyComment = Resources.getResource("<strateg_period>");
        res.Add(prop);
        res.AddRange(Properties);
        prop = new DynProperty("Status", Resources.getResource("strat_status" + (int)Status), DynPropertyType.String, "appearance");
        // Example: with no extended properties, four own entries plus nine from Properties put
        // Properties' Period at index 12. Status lands just before it, and Wins, Losses and
        // Profit/Loss follow at 13 to 15.
        res.Insert(12, prop);
        // Wins, Loss and PL each query the trade history separately.
        prop = new DynProperty("Wins", Wins, DynPropertyType.Int, "appearance");
        res.Insert(13, prop);
        prop = new DynProperty("Losses", Loss, DynPropertyType.Int, "appearance");
        res.Insert(14,prop);
        prop = new DynProperty("Profit/Loss", PL, DynPropertyType.Double, "appearance");
        res.Insert(15,prop);
        return res;
      }
    }

    #endregion

    #region init/events handlers/additional oject
    /// <summary>
    /// Applies edited or loaded settings by name. Names without a case go to the matching extended
    /// property, if there is one, and the base handling runs last with the full list.
    /// </summary>
    public override void callBack(ArrayList properties)
    {
      foreach (DynProperty prop in properties)
      {
        switch (prop.Name)
        {
          case "Symbol":
            Symbol = (string)prop.Value;
            break;
          case "Period":
            Period = (int)prop.Value;
            break;
          case "Amount":
            Amount = (double)prop.Value;
            break;
          case "TradeTypes":
            // Names are mapped back by their position in the localized lists; a name that is not
            // found gives -1.
            Direction = (StrategyTradeKinds)Array.IndexOf(TradeTypeNames, prop.Value);
            break;
          case "Mode":
            // A name not in ModeNames sets Enabled to -1, which SetStatus treats as stopped.
            Enabled = Array.IndexOf(ModeNames, prop.Value);
            break;
          case "Account":
            Account = (string)prop.Value;
            break;
          case "Route":
            Route = (string)prop.Value;
            break;
          case "Trade24":
            TradeRoundClock = (bool)prop.Value;
            break;
          case "StartTime":
            // Accepts either a DateTime or a tick count stored as a double, the form that
            // Properties and ToXml produce.
            StartTime = prop.Value is DateTime ?
                      (DateTime)prop.Value :
                      new DateTime((long)(double)prop.Value);
            break;
          case "StopTime":
            EndTime = prop.Value is DateTime ?
                      (DateTime)prop.Value :
                      new DateTime((long)(double)prop.Value);
            break;
          // Storage is rebuilt from scratch, keyed by each entry's name with its value as text.
          case "Storage":
            {
              Hashtable storageValue = (Hashtable)prop.Value;
              Hashtable newStorageValue = new Hashtable(storageValue.Count);
              foreach (object key in storageValue.Keys)
              {
                DynProperty prp = (DynProperty)storageValue[key];
                newStorageValue[prp.Name] = prp.Value.ToString();
              }
              Storage = newStorageValue;
            }
            break;
          case "Magic":
            {
              Hashtable storageValue = (Hashtable)prop.Value;
              // Magic and OrderIds replace the current maps rather than merging into them.
              Magic.Clear();
              foreach (object key in storageValue.Keys)
              {
                DynProperty prp = (DynProperty)storageValue[key];
                Magic[prp.Name] = (int)prp.Value;
              }
            }
            break;
          case "OrderIds":
            {
              Hashtable storageValue = (Hashtable)prop.Value;
              tradeIdLinks.Clear();
              foreach (object key in storageValue.Keys)
              {
                DynProperty prp = (DynProperty)storageValue[key];
                tradeIdLinks[prp.Name] = (string)prp.Value;
              }
            }
            break;
          default:
            if (FExtendedProperties != null)
            {
              DynProperty propFound =
                DynProperty.getPropertyByName(FExtendedProperties, prop.Name);
              if (propFound != null)
              {
                propFound.Value = prop.Value;
              }
            }
            break;
        }
      }
      base.callBack(properties);
    }
    /// <summary>
    /// Hooks for subclasses: the constructor calls ConnectToCore and Dispose calls
    /// DisconnectFromCore.
    /// </summary>
    protected virtual void ConnectToCore() { }
    protected virtual void DisconnectFromCore() { }
    #endregion
    #region constructor

    /// <summary>
    /// Magic maps an order id to the script's magic number. tradeIdLinks maps each linked order id
    /// to the first id of its group, and a lone order to itself.
    /// </summary>
    private Dictionary<string, int> Magic;
    private Dictionary<string, string> tradeIdLinks;

    /// <summary>
    /// Takes the next global id and creates the maps before any response can arrive. It then binds
    /// the response and wait delegates and wires up the task processor named after the id. The
    /// single output line is white and hidden.
    /// </summary>
    internal Strategy() : base()
    {
      FId = globalId++;
      Magic = new Dictionary<string, int>();
      tradeIdLinks = new Dictionary<string, string>();
      _callback = new OrderStreamCallback(OnTaskQueueExecutor);
      _exitWait = new ExitWaitDelegate(ExitWaitMethod);
      strategyTaskProcessor = new BufferedProcessor("STRATEGY #" + FId);
      strategyTaskProcessor.Process += new ProcessEventDelegate(OnStrategyTaskProcessor);
      updateLocker = new object();
      ConnectToCore();
      LinesCount = 1;
      LineColors[0] = Color.White.ToArgb();
      LineVisible[0] = false;
      base.Refresh();
    }
    #endregion
    #region create
    /// <summary>
    /// Processor.CreateFromXml may replace proc through ref; a strategy is returned only when
    /// creation reports OK, otherwise null.
    /// </summary>
    public static Strategy Create(string fileName, XmlDocument xmlDoc)
    {
      Processor proc = new Strategy();
      ProcessorCreationCodes res = Processor.CreateFromXml(fileName, xmlDoc, ref proc);
      return res == ProcessorCreationCodes.OK ? (Strategy)proc : null;
    }
    #endregion
    #region destructor
    private bool disposed = false;
    /// <summary>
    /// Runs once. It detaches from the parent series, stops the task processor, disposes the base,
    /// drops the quote subscription, disconnects and clears indicators.
    /// </summary>
    public override void Dispose()
    {
      if (!disposed)
      {
        disposed = true;
        if (Parent != null)
          Parent.RemoveInd(this);
        if(strategyTaskProcessor!=null)
        {
          strategyTaskProcessor.Dispose();
          strategyTaskProcessor = null;
        }
        base.Dispose();
        UpdateSubscription(Symbol, false);

        DisconnectFromCore();
        ClearIndicators();
      }
    }
    #endregion
    #region serialization
    public System.Xml.XmlNode ToXml()
    {
      // The element is named after the strategy with spaces encoded, e.g. "My Strat" becomes
      // proc_My_sp_Strat, and FromXml reverses this.
      System.Xml.XmlElement elem = XmlSaverLoader.XMLCreator.CreateElement(
                                    "proc_" + Name.Replace(" ", "_sp_"));
      ArrayList properties = FullProperties;
      foreach (DynProperty prop in properties)
      {
        // Hidden properties are not written. Storage, magic numbers and order links follow as
        // hidden hashtable properties that callBack recognises by name.
        if (prop.Group != "hidden")
          elem.AppendChild(prop.ToXml());
      }

      {
        // generate storage property
        Hashtable storageValue = Processor.Storage;
        Hashtable storageHash = new Hashtable(storageValue.Count);
        foreach (object key in storageValue.Keys)
        {
          // Storage values are cast to string here, and callBack stores them back as text.
          storageHash[key] = new DynProperty((string)key, (string)storageValue[key], DynPropertyType.String, "hidden");
        }
        DynProperty storages = new DynProperty("Storage", storageHash, DynPropertyType.HashTable, "hidden");
        elem.AppendChild(storages.ToXml());
      }
      {
        // generate magic property
        Hashtable storageHash = new Hashtable();
        foreach (string key in Magic.Keys)
        {
          storageHash[key] = new DynProperty(key, Magic[key], DynPropertyType.Int, "hidden");
        }
        DynProperty storages = new DynProperty("Magic", storageHash, DynPropertyType.HashTable, "hidden");
        elem.AppendChild(storages.ToXml());
      }
      {
        // generate order ids property
        Hashtable storageHash = new Hashtable();
        foreach (string key in tradeIdLinks.Keys)
        {
          storageHash[key] = new DynProperty(key, tradeIdLinks[key], DynPropertyType.String, "hidden");
        }
        DynProperty ordr = new DynProperty("OrderIds", storageHash, DynPropertyType.HashTable, "hidden");
        elem.AppendChild(ordr.ToXml());
      }
      return elem;
    }
    /// <summary>
    /// Parses each child node as a DynProperty, skips any that fail, and applies the rest in a
    /// single callBack.
    /// </summary>
    protected static void Init(Strategy strat, XmlNode node)
    {
      ArrayList Props = new ArrayList();
      foreach (XmlNode subNode in node.ChildNodes)
      {
        try
        {
          Props.Add(new DynProperty(subNode));
        }
        catch (Exception) { }
      }
      strat.callBack(Props);
    }
    /// <summary>
    /// Loads the script definition named by the element from the indicator manager, creates the
    /// strategy and applies the saved settings. Returns null when the definition is missing or
    /// creation fails.
    /// </summary>
    public static Strategy FromXml(BaseApplication app,XmlNode node)
    {
      string name = node.Name.Replace("_sp_", " ").Remove(0, "proc_".Length);
      XmlDocument xmlDoc = app.MultiDataCache.IndicatorManager.GetXml(name,ProjectType.Indicator);
      if (xmlDoc == null) return null;
      Strategy res = Create(name, xmlDoc);
      if (res == null)
      {
        return null;
      }
      Init(res, node);
      return res;
    }
    #endregion
    #region set defs values and refresh
    /// <summary>
    /// Clears sub-indicators and buffers before the base initialisation.
    /// </summary>
    public override bool Init() 
    {
      ClearIndicators();
      CleadBuffers();
      return base.Init();
    }

    /// <summary>
    /// Raised around every script quote call; add and remove are synchronized on the instance.
    /// </summary>
    private EventHandler mBeforeQuoteCall;
    private EventHandler mAfterQuoteCall;
    public event EventHandler BeforeQuoteCall
    {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] add
      {
        mBeforeQuoteCall += value;
      }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] remove
      {
        mBeforeQuoteCall -= value;
      }
    }

    protected void OnBeforeQuoteCall(EventArgs e)
    {
      if (this.mBeforeQuoteCall != null)
        this.mBeforeQuoteCall(this, e);
    }
    public event EventHandler AfterQuoteCall
    {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] add
      {
        mAfterQuoteCall += value;
      }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] remove
      {
        mAfterQuoteCall -= value;
      }
    }
                                       
    protected void OnAfterQuoteCall(EventArgs e)
    {
      if (this.mAfterQuoteCall != null)
        this.mAfterQuoteCall(this, e);
    }

    /// <summary>
    /// In platform-execution trading mode, a quote is skipped while another call holds
    /// updateLocker. The script call is queued only when the queue is empty, so at most one call
    /// waits. In every other case the script is called right here.
    /// </summary>
    public override void OnQuote(bool callBound)
    {
      if (this.UsePlatformExecution && this.RuntimeMode == RuntimeMode.Trading)
      {
        if (Monitor.TryEnter(updateLocker))
        {
          try
          {
            RecalcSubIndicators(callBound);
            // SetStatus runs on every quote so trading-hour changes are picked up; the script runs
            // only when the result is Running.
            if (Enabled > Strategy.DISABLED && SetStatus(DateTime.UtcNow) == StrategyMode.Running &&
              strategyTaskProcessor.Count == 0)
              strategyTaskProcessor.Push(callBound);
          }
          finally
          {
            Monitor.Exit(updateLocker);
          }
        }
      }
      else
      {
        RecalcSubIndicators(callBound);
        if (Enabled > Strategy.DISABLED && SetStatus(DateTime.UtcNow) == StrategyMode.Running)
        {
          OnBeforeQuoteCall(EventArgs.Empty);
          this.CallOnQuoteMethod();
          OnAfterQuoteCall(EventArgs.Empty);
        }
      }
    }

    /// <summary>
    /// Runs the queued script call, serialized with OnQuote by updateLocker and framed by the
    /// before and after events.
    /// </summary>
    private void OnStrategyTaskProcessor(object param)
    {
      lock (updateLocker)
      {
        this.OnBeforeQuoteCall(EventArgs.Empty);
        this.CallOnQuoteMethod();
        this.OnAfterQuoteCall(EventArgs.Empty);
      }
    }
    private void ForceQuote()
    {
      OnQuote(true);
    }
    /// <summary>
    /// Re-initializes, then replays one NextBar per bar of the parent series when no values are
    /// held yet.
    /// </summary>
    public override void Refresh()
    {
      Init(); 
      if (Count == 0 && Parent != null)
        for (int i = 0; i < Parent.Count; i++)
          NextBar(false);
    }
    /// <summary>
    /// Partial refresh is ignored.
    /// </summary>
    public override void Refresh(int count) { }
    #endregion 
    #region utils methods for browse order/magic ids
    internal int GetMagic(string name)
    {
      // Returns 0 when the order has no magic number.
      return Magic.ContainsKey(name) ? Magic[name] : 0;
    }
    /// <summary>
    /// Reverse lookup: returns the first order id in enumeration order carrying this magic number,
    /// or an empty string.
    /// </summary>
    internal string GetIndicator(int innerid)
    {
      foreach (string key in Magic.Keys)
      {
        if (Magic[key] == innerid)
        {
          return key;
        }
       }
      return "";
    }
    internal void SetMagic(string name, int innerid)
    {
      // The order is also linked to itself, so it counts in statistics and tickets.
      SetOrderId(name); // mark for processing
      Magic[name] = innerid;
    }
    /// <summary>
    /// Links the order to itself, replacing any group link it had, and announces the change.
    /// </summary>
    internal void SetOrderId(string name)
    {
      tradeIdLinks[name] = name;
      FApp.MultiDataCache.OnStrategyEdit(this, EditActions.Change); 
    }
    /// <summary>
    /// Set the order list as one order list;
    /// </summary>
    /// <param name="list">order ids linked to the first one</param>
    internal string SetOrderIds(List<string> list)
    {
      if (list == null || list.Count == 0)
        return "-1";
      // Example: ids 7, 8 and 9 all map to 7, and "7" is returned as the ticket. No change is
      // announced here, unlike in SetOrderId.
      for (int i = 0; i < list.Count; i++)
      {
        tradeIdLinks[list[i]] = list[0];
      }
      return list[0];
    }
    /// <summary>
    /// returns list of order association with order id 
    /// </summary>
    internal List<string> GetOrderIds(string cashPosition)
    {
      // Collects each id whose group head is cashPosition; ticket 7 from the example above gives
      // 7, 8 and 9. An unknown ticket yields itself alone.
      List<string> res = new List<string>();
      foreach (string key in tradeIdLinks.Keys)
      {
        if (tradeIdLinks[key] == cashPosition)
          res.Add(key);
      }
      if (res.Count == 0)
        res.Add(cashPosition);
      return res;
    }
    #endregion

    /// <summary>
    /// This listener method ignores the message; quote handling is in OnQuote.
    /// </summary>
    void IQuoteListener.newQuote(QuoteMessage message) { }
	}
}
