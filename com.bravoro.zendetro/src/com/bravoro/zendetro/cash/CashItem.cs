/*
 * Keeps the price-bar history of one symbol at one period and keeps it current as quotes arrive.
 * History comes in through BeginReload, which queues the work on a worker through SeparateThread,
 * or through Reload, which does it on the calling thread. Both end in ReloadHistoryCallback, which
 * asks the parent QuoteCache for raw bars; Reload(data, ...) then spreads them over time slots
 * with ExpandHistory, merges them to the target period with MergeHistory and rebuilds every lookup
 * table. Each bar sits under an extended slot index, where slots with no bar stay as gaps, and
 * non-empty bars are also numbered densely by a collapsed index, with two dictionaries translating
 * between the two. newQuote extends the last bar or appends slots, notifying indicators and
 * HistoryExpanded and QuoteProcessed listeners. Callers see at most HistoryLimit bars: public
 * indexes are shifted by Offset, CorrectSize drops the oldest slots, and reloads and quote
 * handling are serialized on FLoadSynchonizer.
 */
namespace com.bravoro.zendetro.cash
{
    using com.bravoro.zendetro;
    using com.bravoro.zendetro.cash.indicators;
    using com.bravoro.zendetro.message;
    using com.bravoro.zendetro.util;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using System.Threading;

    public class CashItem : IQuoteListener, IDoubleMatrix
    {
        /// <summary>
        /// Seven row views, one per row number 0 to 6, built once in the constructor, returned by
        /// the integer indexer and counted by Length.
        /// </summary>
        protected CashRow[] FRows;
        /// <summary>
        /// Open time in ticks of slot 0, taken from the first bar; GetBarOpenTime counts grid times
        /// for gap slots forward from here.
        /// </summary>
        protected long FStartTime;
        /// <summary>
        /// How many leading slots CorrectSize has already discarded; CorrectSize only removes slots
        /// from this value up to Offset, so each slot is dropped once. Reset to zero whenever the
        /// history is rebuilt or cleared.
        /// </summary>
        private int removedCount;
        /// <summary>
        /// Total slot count including gap slots and slots already trimmed by CorrectSize; Count and
        /// Offset derive the visible window from it and historyLimit.
        /// </summary>
        protected int FCount;
        private QuoteCallbacks.CashQuoteHandler quoteProcessed;
        private ExpandEventDelegate historyExpanded;
        private bool importedData;
        private QuoteCache parent;
        private int period;
        private bool isCustom;
        private RulesSet rulesSet;
        /// <summary>
        /// True from the moment a reload starts fetching until TakeQueuedCallbacks clears it; read
        /// and written under FLoadSynchonizer.
        /// </summary>
        private bool loading;
        private System.EventHandler historyReloaded;
        protected string FSymbol = "";
        private int itemType = 1;
        /// <summary>
        /// Monitor guarding loading, the callback queue and the history changes made by Reload and
        /// newQuote; AccessSync hands it to callers.
        /// </summary>
        protected object FLoadSynchonizer = new object();
        /// <summary>
        /// Callbacks from BeginReload or Reload calls made while a reload was already running; they
        /// run once that reload finishes or fails.
        /// </summary>
        protected ArrayList FReloadHistoryCallbackQueue = new ArrayList();
        /// <summary>
        /// Bars keyed by extended slot index; a slot with no entry is a gap. Keys below
        /// removedCount have been trimmed away.
        /// </summary>
        protected Dictionary<int, BaseInterval> FCashArray = new Dictionary<int, BaseInterval>();
        /// <summary>
        /// Non-empty bars keyed by collapsed index, numbered in slot order so that gaps take no
        /// key.
        /// </summary>
        protected Dictionary<int, BaseInterval> FNonEmptyCashArray = new Dictionary<int, BaseInterval>();
        /// <summary>
        /// Largest gap, in whole minutes, that ReindexChartIndexer still spreads over separate
        /// chart slots; wider gaps become a single step.
        /// </summary>
        private int chartMaxHole = 12;
        /// <summary>
        /// Chart slot number to extended index, appended by ReindexChartIndexer as non-empty bars
        /// are indexed.
        /// </summary>
        private Dictionary<int, int> chartIndexer = new Dictionary<int, int>();
        /// <summary>
        /// Translate between extended slot indexes and collapsed indexes; both are updated together
        /// whenever a non-empty bar is stored or trimmed.
        /// </summary>
        protected Dictionary<int, int> FExtendedToCollapsed = new Dictionary<int, int>();
        protected Dictionary<int, int> FCollapsedToExtended = new Dictionary<int, int>();
        /// <summary>
        /// Default cap of 45000 visible bars; Count never exceeds it, and Offset grows by however
        /// much FCount goes past it.
        /// </summary>
        private int historyLimit = 0xafc8;
        /// <summary>
        /// Attached indicators, cast to IIndicator when used; told about new bars, about each quote
        /// and about full reloads.
        /// </summary>
        protected ArrayList FFuncList = new ArrayList();

        /// <summary>
        /// Any type other than 4 is stored as 1, so itemType is either 1 or 4 and the type switches
        /// in the getters pick Bid or LastPrice. The CashRow objects still receive the raw
        /// cashItemType.
        /// </summary>
        public CashItem(string symbol, int period, int cashItemType, QuoteCache parent, bool isCustom)
        {
            this.FSymbol = symbol;
            this.period = period;
            this.itemType = (cashItemType == 4) ? cashItemType : 1;
            this.parent = parent;
            this.isCustom = isCustom;
            this.FRows = new CashRow[7];
            for (int i = 0; i < this.FRows.Length; i++)
            {
                this.FRows[i] = new CashRow(this, i, cashItemType);
            }
        }

        public bool BeginReload(int count, System.EventHandler callBack, ReloadHistoryParams historyParams)
        {
            return this.BeginReload(count, callBack, false, historyParams);
        }

        /// <summary>
        /// Starts loading count bars on a worker. If a reload is already running, the callback is
        /// queued and false is returned; it runs when that reload ends. When count does not exceed
        /// FCount and forceDownload is false, nothing is fetched: the callback runs at once, still
        /// inside the lock, and loading is cleared. Otherwise loading stays true until
        /// ReloadHistoryCallback finishes on the worker, and true is returned before any data
        /// arrives.
        /// </summary>
        public virtual bool BeginReload(int count, EventHandler callBack, bool forceDownload, ReloadHistoryParams historyParams)
        {
            lock (this.FLoadSynchonizer)
            {
                if (this.loading)
                {
                    if (callBack != null)
                    {
                        this.FReloadHistoryCallbackQueue.Add(callBack);
                    }
                    return false;
                }
                this.loading = true;
                if ((count > this.FCount) || forceDownload)
                {
                    if (historyParams == null)
                    {
                        historyParams = new ReloadHistoryParams();
                    }
                    // Count and callback travel inside the params object, which
                    // ReloadHistoryCallback unpacks; an object passed in by the caller is changed
                    // in place.
                    historyParams.count = count;
                    historyParams.callBack = callBack;
                    SeparateThread.QueueUserWorkItem(new WaitCallback(this.ReloadHistoryCallback), new object[] { historyParams });
                    return true;
                }
                if (callBack != null)
                {
                    callBack(this, new LoadedItemArgs(this));
                }
                this.loading = false;
            }
            return true;
        }

        /// <summary>
        /// Same decisions as BeginReload, but ReloadHistoryCallback runs on the calling thread
        /// while the lock is held. The monitor is re-entrant, so the nested locks in Reload(data,
        /// ...) and TakeQueuedCallbacks succeed. When this returns true after fetching, the data is
        /// already loaded and the callback has run.
        /// </summary>
        public virtual bool Reload(int count, EventHandler callBack, bool forceDownload, ReloadHistoryParams historyParams)
        {
            lock (this.FLoadSynchonizer)
            {
                if (this.loading)
                {
                    if (callBack != null)
                    {
                        this.FReloadHistoryCallbackQueue.Add(callBack);
                    }
                    return false;
                }
                this.loading = true;
                if ((count > this.FCount) || forceDownload)
                {
                    if (historyParams == null)
                    {
                        historyParams = new ReloadHistoryParams();
                    }
                    historyParams.count = count;
                    historyParams.callBack = callBack;
                    this.ReloadHistoryCallback(new object[] { historyParams });
                    return true;
                }
                if (callBack != null)
                {
                    callBack(this, new LoadedItemArgs(this));
                }
                this.loading = false;
            }
            return true;
        }
        /// <summary>
        /// Raised after each completed reload, before queued callbacks run. The Synchronized
        /// accessors lock on this instance, not on FLoadSynchonizer.
        /// </summary>
        internal event System.EventHandler HistoryReloaded
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.historyReloaded = (System.EventHandler)System.Delegate.Combine(this.historyReloaded, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.historyReloaded = (System.EventHandler)System.Delegate.Remove(this.historyReloaded, value);
            }
        }
        /// <summary>
        /// Worker body of a reload. With a parent cache it brackets the fetch with CallBeforeLoad
        /// and CallAfterLoad, fetches raw bars through CallOnReload, rebuilds the history and runs
        /// the caller's callback. With or without a parent it then clears loading through
        /// TakeQueuedCallbacks, raises HistoryReloaded and runs the callbacks queued meanwhile. On
        /// any exception the failure is logged and only queued callbacks run, so loading is cleared
        /// but HistoryReloaded is not raised.
        /// </summary>
        private void ReloadHistoryCallback(object a)
        {
            try
            {
                if (this.Parent != null)
                {
                    this.Parent.CallBeforeLoad(this);
                    object[] args = (object[])a;
                    ArrayList data = null;
                    int count = 0;
                    int basePeriod = this.Period;
                    int step = 1;
                    int requestCount = 0;
                    System.EventHandler callback = null;
                    ReloadHistoryParams historyParams = null;
                    // Two argument shapes are accepted: a ReloadHistoryParams, as BeginReload and
                    // Reload build, or an int count with an EventHandler at position 1.
                    if (args[0] is ReloadHistoryParams)
                    {
                        historyParams = (ReloadHistoryParams)args[0];
                        count = historyParams.count;
                        callback = historyParams.callBack;
                    }
                    else
                    {
                        count = (int)args[0];
                        if (args.Length >= 3)
                        {
                            bool flag = (bool)args[2];
                        }
                        callback = args[1] as System.EventHandler;
                    }
                    requestCount = count;
                    // GetBasePeriodExtended may rewrite basePeriod to the period asked of the
                    // provider and requestCount to a multiplier used as the merge step. For a
                    // non-negative base with multiplier 4 and count 100, 400 base bars are
                    // requested and step is 4.
                    Periods.GetBasePeriodExtended(basePeriod, ref basePeriod, ref requestCount, this.IsCustom);
                    if (basePeriod >= 0)
                    {
                        step = requestCount;
                        requestCount *= count;
                    }
                    else
                    {
                        requestCount = count * System.Math.Abs(basePeriod);
                        step = System.Math.Abs(basePeriod);
                        basePeriod = 0;
                    }
                    bool prefereProviderLocalTime = false;
                    int serverCorrection = 0;
                    // The parent fills data and reports whether provider local time is preferred
                    // plus a server time correction; Reload uses both when placing bars in time.
                    this.Parent.CallOnReload(this.Symbol, basePeriod, this.ItemType, requestCount, 0L, ref data, ref prefereProviderLocalTime, ref serverCorrection, historyParams);
                    this.Reload(data, step, prefereProviderLocalTime, serverCorrection);
                    if (callback != null)
                    {
                        callback(this, new LoadedItemArgs(this));
                    }
                }
                // The queue is taken, and loading cleared, before HistoryReloaded fires, so its
                // handlers and the queued callbacks can start a new reload.
                System.Collections.ArrayList queuedCallbacks = this.TakeQueuedCallbacks();
                this.OnHistoryReload();
                foreach (EventHandler handler in queuedCallbacks)
                {
                    handler(this, new LoadedItemArgs(this));
                }
                if (this.Parent != null)
                {
                    this.Parent.CallAfterLoad(this);
                }
            }
            catch
            {
                Utils.log("CashItem::ReloadHistorycallback() fail to load data!", new object[0]);
                // Callbacks queued behind the failed reload still run, each receiving the item as
                // it now stands.
                foreach (EventHandler pendingHandler in this.TakeQueuedCallbacks())
                {
                    pendingHandler(this, new LoadedItemArgs(this));
                }
            }
        }

        /// <summary>
        /// Snapshots and empties the queue and clears loading in one locked step, so a BeginReload
        /// that arrives afterwards starts a new reload instead of queueing behind a finished one.
        /// </summary>
        private System.Collections.ArrayList TakeQueuedCallbacks()
        {
            System.Collections.ArrayList list = new System.Collections.ArrayList();
            lock (this.FLoadSynchonizer)
            {
                list.AddRange(this.FReloadHistoryCallbackQueue);
                this.FReloadHistoryCallbackQueue.Clear();
                this.loading = false;
            }
            return list;
        }
        protected void OnHistoryReload()
        {
            if (this.historyReloaded != null)
            {
                this.historyReloaded(this, System.EventArgs.Empty);
            } 
        }
        /// <summary>
        /// Replaces the whole history with data. Null or empty data leaves the current history,
        /// counts and indexes unchanged. Otherwise the list is spread into slots by ExpandHistory,
        /// merged when step is not 1, and the old tables are cleared and rebuilt; FCount becomes
        /// the new slot count and removedCount zero, then CorrectSize trims to the limit and every
        /// indicator is refreshed.
        /// </summary>
        public virtual void Reload(System.Collections.ArrayList data, int step, bool showLocalTime, int serverOffset)
        {
            lock (this.FLoadSynchonizer)
            {
                if ((data != null) && (data.Count > 0))
                {
                    int count = 0;
                    Dictionary<int, BaseInterval> history = ExpandHistory(data, ref count, serverOffset);
                    // A step of 1 keeps the fetched bars as they are; any other step merges them
                    // with MergeHistory to this item's own period.
                    if (step != 1)
                    {
                        history = MergeHistory(history, this.period, step, ref count, showLocalTime, serverOffset);
                    }
                    if (count > 0)
                    {
                        HistoryWrapper wrapper = new HistoryWrapper(history, count);
                        wrapper.Period = this.period;
                        this.PrepareHistory(wrapper);
                        history = wrapper.History;
                        count = wrapper.Count;
                    }
                    this.FCashArray.Clear();
                    this.FCashArray = history;
                    this.FNonEmptyCashArray.Clear();
                    this.FExtendedToCollapsed.Clear();
                    this.FCollapsedToExtended.Clear();
                    this.chartIndexer.Clear();
                    // Collapsed indexes are handed out in ascending slot order: with slots 0, 1
                    // and 4 filled and 2 and 3 empty, the bars get collapsed 0, 1 and 2, and
                    // collapsed 2 maps to slot 4 and back.
                    int collapsedIndex = 0;
                    for (int i = 0; i < count; i++)
                    {
                        if (history.ContainsKey(i))
                        {
                            this.FNonEmptyCashArray.Add(collapsedIndex++, history[i]);
                            this.FExtendedToCollapsed[i] = collapsedIndex - 1;
                            this.FCollapsedToExtended[collapsedIndex - 1] = i;
                            this.ReindexChartIndexer();
                        }
                    }
                    this.FCount = count;
                    this.removedCount = 0;
                    // FStartTime keeps its previous value if slot 0 holds no bar.
                    if (history.ContainsKey(0))
                    {
                        this.FStartTime = history[0].LeftTime.Ticks;
                    }
                    // Trimming runs after all indexes are built, so every removed slot still finds
                    // its collapsed entry.
                    this.CorrectSize();
                    this.RecalcInd();
                }
            }
        }
        private void PrepareHistory(HistoryWrapper history)
        {
        }
        /// <summary>
        /// Walks backward from fromIndex and returns the first bar whose open, converted by
        /// Utils.getLocalTime, is exactly 00:00:00. Returns 0 when none is found, so an unaligned
        /// start of data becomes one block reaching back to index 0.
        /// </summary>
        private static int FindDayStart(HistoryWrapper history, int fromIndex, bool showLocalTime, int serverOffset)
        {
            for (int i = fromIndex; i >= 0; i--)
            {
                BaseInterval interval = history[i];
                DateTime time = interval.LeftTime;
                time = Utils.getLocalTime(time, showLocalTime, serverOffset);
                if (((time.Hour == 0) && (time.Minute == 0)) && (time.Second == 0))
                {
                    return i;
                }
            }
            return 0;
        }
        /// <summary>
        /// Like FindDayStart but searches for a Monday: at a base period of 1440 any Monday bar
        /// qualifies, otherwise only a bar opening at Monday 00:00:00 local time. Returns 0 when
        /// none is found.
        /// </summary>
        private static int FindWeekStart(HistoryWrapper history, int fromIndex, bool showLocalTime, int serverOffset)
        {
            for (int i = fromIndex; i >= 0; i--)
            {
                BaseInterval interval = history[i];
                DateTime time = interval.LeftTime;
                time = Utils.getLocalTime(time, showLocalTime, serverOffset);
                if (history.Period == 0x5a0)
                {
                    if (time.DayOfWeek == DayOfWeek.Monday)
                    {
                        return i;
                    }
                }
                else if (((time.DayOfWeek == DayOfWeek.Monday) && (time.Hour == 0)) && ((time.Minute == 0) && (time.Second == 0)))
                {
                    return i;
                }
            }
            return 0;
        }
        /// <summary>
        /// Counts back a fixed number of bars, taken as the target period divided by the period of
        /// bar 0. With target 10080 over 1440 bars that is 7, so fromIndex 20 gives 14 and a block
        /// of bars 14 to 20; results below 0 are clamped to 0.
        /// </summary>
        private static int FindPeriodStart(HistoryWrapper history, int period, int fromIndex, bool showLocalTime, int serverOffset)
        {
            int barsPerPeriod = period / history[0].Period;
            int startIndex = fromIndex - barsPerPeriod;
            startIndex++;
            if (startIndex > 0)
            {
                return startIndex;
            }
            return 0;
        }
        /// <summary>
        /// Picks the block a merged bar may not cross. Base periods 1 to 59 use day blocks when
        /// 1440 is divisible by the target period (15 fits 96 times) and week blocks otherwise (7
        /// does not divide). Base periods 60 to 1439 test 1440 against the target divided by 60
        /// with integer division: target 240 gives 4, which divides 1440, so day blocks. Every
        /// other base period uses FindPeriodStart.
        /// </summary>
        private static int FindBlockStart(HistoryWrapper history, int fromIndex, int period, bool showLocalTime, int serverOffset)
        {
            if ((history.Period >= 1) && (history.Period < 60))
            {
                if ((0x5a0 % period) == 0)
                {
                    return FindDayStart(history, fromIndex, showLocalTime, serverOffset);
                }
                return FindWeekStart(history, fromIndex, showLocalTime, serverOffset);
            }
            if ((history.Period >= 60) && (history.Period < 0x5a0))
            {
                if ((0x5a0 % (period / 60)) == 0)
                {
                    return FindDayStart(history, fromIndex, showLocalTime, serverOffset);
                }
                return FindWeekStart(history, fromIndex, showLocalTime, serverOffset);
            }
            return FindPeriodStart(history, period, fromIndex, showLocalTime, serverOffset);
        }
        /// <summary>
        /// Applies the same period tests as FindBlockStart to the whole wrapper through AlignToDay
        /// or AlignToWeek before blocks are searched; base periods outside 1 to 1439 are left
        /// unaligned.
        /// </summary>
        private static void AlignHistory(HistoryWrapper history, int period, bool showLocalTime, int serverOffset)
        {
            if ((history.Period >= 1) && (history.Period < 60))
            {
                if ((0x5a0 % period) == 0)
                {
                    history.AlignToDay(showLocalTime, serverOffset);
                }
                else
                {
                    history.AlignToWeek(showLocalTime, serverOffset);
                }
            }
            else if ((history.Period >= 60) && (history.Period < 0x5a0))
            {
                if ((0x5a0 % (period / 60)) == 0)
                {
                    history.AlignToDay(showLocalTime, serverOffset);
                }
                else
                {
                    history.AlignToWeek(showLocalTime, serverOffset);
                }
            }
        }
        /// <summary>
        /// Merges bars fromIndex to toIndex, both inclusive, into groups of step consecutive bars
        /// in index order. num counts bars in the current group and starts at step + 1 so the first
        /// pass opens a group. Each finished group gets SetNewPeriodBorder(period), and a trailing
        /// partial group is kept too. With step 3 over 0 to 7 the groups are 0-2, 3-5 and 6-7; with
        /// step 1 each bar stands alone.
        /// </summary>
        private static List<BaseInterval> MergeBlock(HistoryWrapper history, int fromIndex, int toIndex, int period, int step)
        {
            BaseInterval interval = null;
            List<BaseInterval> list = new List<BaseInterval>();
            int num = step + 1;
            int i = fromIndex;
            while (i <= toIndex)
            {
                // Group complete: close it and move past its last bar; num becomes step + 1 so the
                // next pass opens a new group at i.
                if (num == step)
                {
                    if (interval != null)
                    {
                        interval.SetNewPeriodBorder(period);
                        list.Add(interval);
                    }
                    interval = null;
                    num++;
                    i++;
                }
                else if (num < step)
                {
                    i++;
                    if (i <= toIndex)
                    {
                        BaseInterval interval2 = history[i];
                        interval.MergeWith(interval2);
                        interval.SetNewBorders(interval.LeftTime, interval2.RightTime);
                    }
                    num++;
                }
                else
                {
                    // Open a new group from a BaseInterval built from history[i], relabelled with
                    // the target period and given that bar's borders.
                    BaseInterval interval3 = history[i];
                    interval = new BaseInterval(interval3);
                    interval.Period = period;
                    interval.SetNewBorders(interval3.LeftTime, interval3.RightTime);
                    num = 1;
                }
            }
            if (interval != null)
            {
                interval.SetNewPeriodBorder(period);
                list.Add(interval);
            }
            return list;
        }
        /// <summary>
        /// Builds a new wrapper at the target period. After AlignHistory, which works on the input
        /// wrapper itself, it walks backward from the last bar one block at a time as
        /// FindBlockStart chooses, merges each block with MergeBlock and prepends the result, so
        /// the output stays oldest first. The loop ends once a block would start after toIndex, for
        /// example when toIndex has fallen to -1.
        /// </summary>
        private static HistoryWrapper MergeToPeriod(HistoryWrapper history, int period, int step, bool showLocalTime, int serverOffset)
        {
            HistoryWrapper wrapper = new HistoryWrapper(new Dictionary<int, BaseInterval>(), 0);
            wrapper.Period = period;
            AlignHistory(history, period, showLocalTime, serverOffset);
            int toIndex = history.Count - 1;
            int blockStart = history.Count - 1;
            List<BaseInterval> list = new List<BaseInterval>();
            while (history.Count > 0)
            {
                blockStart = FindBlockStart(history, toIndex, period, showLocalTime, serverOffset);
                if (blockStart > toIndex)
                {
                    break;
                }
                List<BaseInterval> collection = MergeBlock(history, blockStart, toIndex, period, step);
                if (collection.Count > 0)
                {
                    DateTime time = collection[0].LeftTime;
                    time = Utils.getLocalTime(time, showLocalTime, serverOffset);
                    // A merged block is kept only when the base period is 1440 or its first bar
                    // opens at exactly local midnight; a leading block that FindDayStart started
                    // at 0 without finding midnight is dropped unless that bar opens at midnight.
                    if (history.Period == 0x5a0)
                    {
                        list.InsertRange(0, collection);
                    }
                    else if (((time.Hour == 0) && (time.Minute == 0)) && (time.Second == 0))
                    {
                        list.InsertRange(0, collection);
                    }
                }
                toIndex = blockStart - 1;
            }
            for (int i = 0; i < list.Count; i++)
            {
                wrapper.Add(list[i]);
            }
            return wrapper;
        }
        /// <summary>
        /// Builds one bar from history[fromIndex] and merges the entries after it up to toIndex -
        /// 1; toIndex itself is excluded. The period border is set from the first bar's open time.
        /// </summary>
        private static BaseInterval MergeRange(HistoryWrapper history, int fromIndex, int toIndex, int period)
        {
            BaseInterval interval = history[fromIndex];
            BaseInterval merged = new BaseInterval(interval);
            merged.SetNewPeriodBorder(period, interval.LeftTime);
            for (int i = fromIndex + 1; i < toIndex; i++)
            {
                merged.MergeWith(history[i]);
            }
            return merged;
        }
        private static HistoryWrapper MergeLatest(HistoryWrapper history, int period)
        {
            HistoryWrapper wrapper = new HistoryWrapper(new Dictionary<int, BaseInterval>(), 0);
            wrapper.Period = period;
            if (history.Count > 0)
            {
                BaseInterval interval = history[history.Count - 1];
                int num = Periods.GetLatestBar(interval.LeftTime.Ticks, interval.Period, period);
                if (num != 0)
                {
                    BaseInterval interval2 = MergeRange(history, (history.Count - num) - 1, history.Count, period);
                    wrapper.Add(interval2);
                }
                else
                {
                    BaseInterval interval3 = MergeRange(history, history.Count - 1, history.Count, period);
                    wrapper.Add(interval3);
                }
                int startIndex = (history.Count - num) - 1;
                int barsPerPeriod = period / interval.Period;
                startIndex -= barsPerPeriod;
                if (startIndex < 0)
                {
                    startIndex = 0;
                }
                int fromIndex = startIndex;
                do
                {
                    int toIndex = fromIndex + barsPerPeriod;
                    if (toIndex >= history.Count)
                    {
                        toIndex = history.Count - 1;
                    }
                    BaseInterval interval4 = MergeRange(history, fromIndex, toIndex, period);
                    wrapper.Insert(0, interval4);
                    fromIndex -= barsPerPeriod;
                }
                while (fromIndex >= 0);
                if ((fromIndex + barsPerPeriod) > 0)
                {
                    int toIndex = fromIndex + barsPerPeriod;
                    if (toIndex >= history.Count)
                    {
                        toIndex = history.Count - 1;
                    }
                    BaseInterval interval5 = MergeRange(history, 0, toIndex, period);
                    wrapper.Insert(0, interval5);
                }
            }
            return wrapper;
        }
        /// <summary>
        /// Builds one bar from history[index] and merges up to tickCount - 1 older entries into it,
        /// moving index down without passing 0. QuoteCounter ends as the number of entries combined
        /// and Period as -tickCount. On return index points at the oldest entry used, and the bar
        /// spans from that entry's open to the newest entry's open; merging runs newest to oldest
        /// before InvertBar is applied.
        /// </summary>
        private static BaseInterval MergeTicks(Dictionary<int, BaseInterval> history, ref int index, int tickCount)
        {
            BaseInterval interval = history[index];
            BaseInterval merged = new BaseInterval(interval);
            merged.QuoteCounter = 1;
            merged.Period = -tickCount;
            for (int i = 1; (i < tickCount) && (index > 0); i++)
            {
                merged.MergeWith(history[--index]);
                merged.QuoteCounter++;
            }
            BaseInterval oldest = history[index];
            merged.SetNewBorders(oldest.LeftTime, interval.LeftTime);
            merged.InvertBar();
            return merged;
        }
        /// <summary>
        /// Groups entries from the newest end into bars of |period| entries with MergeTicks,
        /// stopping once the index reaches 0; a history of one entry yields an empty result. Each
        /// new bar goes to key 0 after every existing key is moved up by one, so the result is
        /// keyed oldest first from 0.
        /// </summary>
        private static Dictionary<int, BaseInterval> MergeTickHistory(Dictionary<int, BaseInterval> history, int period)
        {
            Dictionary<int, BaseInterval> dictionary = new Dictionary<int, BaseInterval>();
            if (history.Count > 0)
            {
                int num = System.Math.Abs(period);
                int i = history.Count - 1;
                while (i > 0)
                {
                    BaseInterval interval = MergeTicks(history, ref i, num);
                    for (int j = dictionary.Count - 1; j >= 0; j--)
                    {
                        dictionary[j + 1] = dictionary[j];
                    }
                    dictionary[0] = interval;
                }
            }
            return dictionary;
        }

        /// <summary>
        /// A positive newPeriod merges time bars with MergeToPeriod, taking the base period from
        /// the bar at key 0, which ExpandHistory fills for any non-empty input; count becomes the
        /// merged bar count, and a count of 0 or less yields an empty dictionary. Zero or negative
        /// newPeriod groups entries with MergeTickHistory instead, and count becomes the size of
        /// its result.
        /// </summary>
        public static Dictionary<int, BaseInterval> MergeHistory(Dictionary<int, BaseInterval> baseHistory, int newPeriod, int step, ref int count, bool showLocalTime, int serverOffset)
        {
            HistoryWrapper wrapper;
            if (newPeriod > 0)
            {
                if (count > 0)
                {
                    wrapper = new HistoryWrapper(baseHistory, count);
                    wrapper.Period = baseHistory[0].Period;
                    wrapper = MergeToPeriod(wrapper, newPeriod, step, showLocalTime, serverOffset);
                    count = wrapper.Count;
                    return wrapper.History;
                }
                count = 0;
                return new Dictionary<int, BaseInterval>();
            }
            Dictionary<int, BaseInterval> dictionary = MergeTickHistory(baseHistory, newPeriod);
            count = dictionary.Count;
            return dictionary;
        }

        /// <summary>
        /// Turns a time-ordered list into a dictionary keyed by slot index, where time gaps take
        /// slot numbers but no entry; count receives the total slot count. The input list is
        /// changed: an entry opening before its predecessor is removed, and for a non-zero base
        /// period an entry with the same open time is merged into its predecessor and removed.
        /// Fewer than two entries are copied through unchanged.
        /// </summary>
        public static Dictionary<int, BaseInterval> ExpandHistory(ArrayList baseHistory, ref int count, int serverOffset)
        {
            Dictionary<int, BaseInterval> dictionary = new Dictionary<int, BaseInterval>();
            if (baseHistory.Count < 2)
            {
                if (baseHistory.Count > 0)
                {
                    dictionary[0] = (BaseInterval)baseHistory[0];
                }
                count = baseHistory.Count;
                return dictionary;
            }
            int basePeriod = ((BaseInterval)baseHistory[0]).Period;
            count = 0;
            int i = 0;
            while (i < baseHistory.Count)
            {
                BaseInterval interval = (BaseInterval)baseHistory[i];
                BaseInterval nextInterval = ((i + 1) < baseHistory.Count) ? ((BaseInterval)baseHistory[i + 1]) : null;
                if (nextInterval != null)
                {
                    DateTime time = interval.LeftTime;
                    if (time.Ticks > nextInterval.LeftTime.Ticks)
                    {
                        baseHistory.RemoveAt(i + 1);
                        continue;
                    }
                }
                if (nextInterval != null)
                {
                    DateTime time2 = interval.LeftTime;
                    if ((time2.Ticks == nextInterval.LeftTime.Ticks) && (basePeriod != 0))
                    {
                        interval.MergeWith(nextInterval);
                        baseHistory.RemoveAt(i + 1);
                        continue;
                    }
                }
                // Empty bars take a slot number but are not stored, except the first, so key 0 is
                // filled whenever the list is non-empty.
                if (!interval.IsEmpty || (i == 0))
                {
                    dictionary[count++] = interval;
                }
                else
                {
                    count++;
                }
                // A gap after this bar reserves the slots CalculateNextInterv reports: bars at
                // 10:00 and 10:01 take slots 0 and 1, and if the next opens at 10:04 and the call
                // returns 2, slots 2 and 3 stay empty and that bar lands in slot 4.
                if (nextInterval != null)
                {
                    DateTime time3 = interval.RightTime;
                    if (time3.Ticks < nextInterval.LeftTime.Ticks)
                    {
                        int gapCount = interval.CalculateNextInterv(nextInterval.LeftTime, serverOffset);
                        count += gapCount;
                    }
                }
                i++;
            }
            return dictionary;
        }

        /// <summary>
        /// Returns the monitor Reload and newQuote lock, so a caller can hold the history steady
        /// across several reads.
        /// </summary>
        public object AccessSync
        {
            get
            {
                return this.FLoadSynchonizer;
            }
        }
#pragma warning disable 1591
        public QuoteCache Parent
        {
            get
            {
                return this.parent;
            }
            set
            {
                this.parent = value;
            }
        }
        public string Symbol
        {
            get
            {
                return this.FSymbol;
            }
        }
        public int Period
        {
            get
            {
                return this.period;
            }
        }
        public int ItemType
        {
            get
            {
                return this.itemType;
            }
        }
        public bool ReflectTickSpread
        {
            get
            {
                return (this.itemType == 1);
            }
        }
        public bool IsCustom
        {
            get
            {
                return this.isCustom;
            }
        }

        /// <summary>
        /// Cache key of symbol, period and type joined by '$'; isCustom is accepted but not part of
        /// the key. Key passes the stored itemType, so an item created with any type other than 4
        /// reports 1.
        /// </summary>
        public static string GetKey(string symbol, int period, int cashItemType, bool isCustom)
        {
            return (symbol + "$" + period + "$" + cashItemType);
        }
        public string Key
        {
            get
            {
                return GetKey(this.Symbol, this.period, this.itemType, this.isCustom);
            }
        }
        public RulesSet RulesSet
        {
            get
            {
                return this.rulesSet;
            }
            set
            {
                this.rulesSet = value;
            }
        }
        /// <summary>
        /// Reads the flag under the lock, so a caller waits while a synchronous reload or a quote
        /// holds the monitor.
        /// </summary>
        public virtual bool Loading
        {
            get
            {
                bool localLoading;
                lock (this.FLoadSynchonizer)
                {
                    localLoading = this.loading;
                }
                return localLoading;
            }
        }
        /// <summary>
        /// Non-blocking form: when another thread holds the monitor it reports busy at once,
        /// otherwise it returns the loading flag. Monitor.TryEnter also succeeds for a thread
        /// already holding the monitor.
        /// </summary>
        internal bool IsBusy
        {
            get
            {
                if (Monitor.TryEnter(this.FLoadSynchonizer))
                {
                    bool flag = this.loading;
                    Monitor.Exit(this.FLoadSynchonizer);
                    return flag;
                }
                return true;
            }
        }
        /// <summary>
        /// Returns one of the seven CashRow objects, so valid indexes are 0 to 6; the setter
        /// discards its value.
        /// </summary>
        public IDoubleVector this[int index]
        {
            get
            {
                return this.FRows[index];
            }
            set
            {
            }
        }

        public int Length
        {
            get
            {
                return this.FRows.Length;
            }
        } 
        /// <summary>
        /// Collects non-empty bars stored under collapsed keys 0 to Count - 1, in key order; keys
        /// outside that range or removed by CorrectSize are skipped.
        /// </summary>
        public ArrayList ToArrayList()
        {
            ArrayList list = new ArrayList();
            for (int i = 0; i < this.Count; i++)
            {
                if (this.FNonEmptyCashArray.ContainsKey(i))
                {
                    list.Add(this.FNonEmptyCashArray[i]);
                }
            }
            return list;
        }
        /// <summary>
        /// Shifts a visible index by Offset to a slot and reports whether that slot has no bar;
        /// trimmed slots and slots past the end count as empty.
        /// </summary>
        public bool IsEmpty(int index)
        {
            index += this.Offset;
            return !this.FCashArray.ContainsKey(index);
        }

        /// <summary>
        /// Unlike IsEmpty, looks up the raw slot key without adding Offset; a gap slot gives null.
        /// </summary>
        public BaseInterval GetInterval(int index)
        {
            if (!this.FCashArray.ContainsKey(index))
            {
                return null;
            }
            return this.FCashArray[index];
        }

        /// <summary>
        /// Grid open time of a slot: period minutes per slot, as 600,000,000 ticks of 100 ns are
        /// one minute. With period 5 and index 3 the result is FStartTime plus 15 minutes,
        /// 9,000,000,000 ticks.
        /// </summary>
        private long GetBarOpenTime(int index)
        {
            return this.FStartTime + this.period * 600000000L * index;
        }
        /// <summary>
        /// Same grid arithmetic, with the close one period after the open; newQuote uses it to
        /// build a bar for an empty last slot.
        /// </summary>
        private void GetBarBorders(int index, ref long openTime, ref long closeTime)
        {
            openTime = this.FStartTime + this.period * 600000000L * index;
            closeTime = openTime + this.period * 600000000L;
        }
        public long GetOpenTime(int index)
        {
            return this.GetOpenTime(index, false);
        }
        /// <summary>
        /// The visible index is shifted by Offset and must then be below FCount, otherwise -1.
        /// Uncollapsed, a stored bar gives its own open; collapsed, the non-empty bar under that
        /// key does. When neither applies, a positive period falls back to the slot's grid time and
        /// other periods give -1. With Offset 10, visible index 0 reads slot 10.
        /// </summary>
        internal long GetOpenTime(int index, bool collapsed)
        {
            index += this.Offset;
            if ((index >= 0) && (index < this.FCount))
            {
                if (!collapsed && this.FCashArray.ContainsKey(index))
                {
                    DateTime time = this.FCashArray[index].LeftTime;
                    return time.Ticks;
                }
                if (collapsed && (index < this.FNonEmptyCashArray.Count))
                {
                    return this.FNonEmptyCashArray[index].LeftTime.Ticks;
                }
                if (this.period > 0)
                {
                    return this.GetBarOpenTime(index);
                }
                return -1L;
            }
            return -1L;
        }
        /// <summary>
        /// Open time of the last visible slot, or -1 when there is no history.
        /// </summary>
        public long GetOpenTime()
        {
            if (this.FCount <= 0)
            {
                return -1L;
            }
            return this.GetOpenTime(this.Count - 1);
        }
        public DateTime OpenTime
        {
            get
            {
                return new DateTime(this.GetOpenTime());
            }
        }
        public long GetCloseTime(int index)
        {
            return this.GetCloseTime(index, false);
        }
        /// <summary>
        /// Mirrors GetOpenTime with right borders; the grid fallback is the slot's grid open plus
        /// one period.
        /// </summary>
        internal long GetCloseTime(int index, bool collapsed)
        {
            index += this.Offset;
            if ((index >= 0) && (index < this.FCount))
            {
                if (!collapsed && this.FCashArray.ContainsKey(index))
                {
                    DateTime time = this.FCashArray[index].RightTime;
                    return time.Ticks;
                }
                if (collapsed && (index < this.FNonEmptyCashArray.Count))
                {
                    return this.FNonEmptyCashArray[index].RightTime.Ticks;
                }
                if (this.period > 0)
                {
                    return (this.GetBarOpenTime(index) + (long)(this.period) * 600000000L);
                }
                return -1L;
            }
            return -1L;
        }
        public long GetCloseTime()
        {
            if (this.FCount <= 0)
            {
                return -1L;
            }
            return this.GetCloseTime(this.Count - 1);
        }
        public DateTime CloseTime
        {
            get
            {
                return new DateTime(this.GetCloseTime());
            }
        }
        /// <summary>
        /// Searches the whole visible range; with no bars the first lookup of slot 0 is out of
        /// range, so the result is -1.
        /// </summary>
        public int FindInterval(long time)
        {
            return this.FindInterval(time, 0, this.Count - 1);
        }

        /// <summary>
        /// Recursive binary search for the visible index whose [open, close) holds time. Ranges of
        /// one or two indexes test each candidate directly; larger ones compare time with the
        /// middle index's open and recurse into the half that still includes middle, e.g. 0 to 9
        /// splits at 4 into 0 to 4 or 4 to 9. An exact open match returns middle; any -1 time met
        /// on the way, such as a gap slot when period is not positive, ends with -1.
        /// </summary>
        public int FindInterval(long time, int from, int to)
        {
            if ((to - from) == 0)
            {
                long fromOpenTime = this.GetOpenTime(from);
                long fromCloseTime = this.GetCloseTime(from);
                if ((fromOpenTime == -1L) || (fromCloseTime == -1L))
                {
                    return -1;
                }
                if ((time >= fromOpenTime) && (time < fromCloseTime))
                {
                    return from;
                }
                return -1;
            }
            if ((to - from) == 1)
            {
                long fromOpenTime = this.GetOpenTime(from);
                long fromCloseTime = this.GetCloseTime(from);
                long toOpenTime = this.GetOpenTime(to);
                long toCloseTime = this.GetCloseTime(to);
                if (((fromOpenTime == -1L) || (fromCloseTime == -1L)) || ((toOpenTime == -1L) || (toCloseTime == -1L)))
                {
                    return -1;
                }
                if ((time >= fromOpenTime) && (time < fromCloseTime))
                {
                    return from;
                }
                if ((time >= toOpenTime) && (time < toCloseTime))
                {
                    return to;
                }
                return -1;
            }
            int middle = from + ((to - from) / 2);
            long openTime = this.GetOpenTime(middle);
            if (openTime == -1L)
            {
                return -1;
            }
            if (time == openTime)
            {
                return middle;
            }
            if (time > openTime)
            {
                return this.FindInterval(time, middle, to);
            }
            return this.FindInterval(time, from, middle);
        }
        private BaseInterval GetBarAt(int index)
        {
            index += this.Offset;
            if ((index >= 0) && (index < this.FCount))
            {
                BaseInterval interval = this.FCashArray.ContainsKey(index) ? this.FCashArray[index] : null;
                if (interval == null)
                {
                    interval = new BaseInterval();
                    interval.Period = this.Period;
                    long openTime = 0L;
                    long closeTime = 0L;
                    this.GetBarBorders(index, ref openTime, ref closeTime);
                    interval.SetNewBorders(openTime, closeTime);
                }
                return interval;
            }
            throw new ArgumentOutOfRangeException(string.Format("this[{0}]", index), string.Format("Index was out of range [0..{0})", this.FCount));
        }

        /// <summary>
        /// Uncollapsed price lookup: the visible index is shifted by Offset to a slot, a gap slot
        /// reads 0.0, and a slot outside 0 to FCount - 1 throws ArgumentOutOfRangeException.
        /// </summary>
        public double this[int index, PriceType priceType, FieldType fieldType]
        {
            get
            {
                index += this.Offset;
                if ((index >= 0) && (index < this.FCount))
                {
                    if (!this.FCashArray.ContainsKey(index))
                    {
                        return 0.0;
                    }
                    return this.FCashArray[index][priceType, fieldType];
                }
                throw new ArgumentOutOfRangeException(string.Format("this[{0}, {1}, {2}]", index, priceType, fieldType), string.Format("Index was out of range [0..{0})", this.FCount));
            }
        }
        /// <summary>
        /// Price of the last visible slot, or 0.0 with no history; a gap in that slot also reads
        /// 0.0.
        /// </summary>
        public double this[PriceType priceType, FieldType fieldType]
        {
            get
            {
                if (this.FCount <= 0)
                {
                    return 0.0;
                }
                return this[this.Count - 1, priceType, fieldType];
            }
        }
        /// <summary>
        /// Picks the field from itemType: Bid for type 1, LastPrice for type 4, then reads through
        /// the uncollapsed indexer.
        /// </summary>
        public double this[int index, PriceType priceType]
        {
            get
            {
                switch (this.itemType)
                {
                    case 1:
                        return this[index, priceType, FieldType.Bid];

                    case 4:
                        return this[index, priceType, FieldType.LastPrice];
                }
                return 0.0;
            }
        }
        public int NotEmptyCount
        {
            get
            {
                return this.FNonEmptyCashArray.Count;
            }
        }
        /// <summary>
        /// Collapsed lookup, unlike the indexers: index counts only non-empty bars, is shifted by
        /// Offset, and a missing key gives 0.0 instead of an exception.
        /// </summary>
        public double GetPrice(int index, PriceType priceType, FieldType fieldType)
        {
            index += this.Offset;
            if (!this.FNonEmptyCashArray.ContainsKey(index))
            {
                return 0.0;
            }
            return this.FNonEmptyCashArray[index][priceType, fieldType];
        }
        /// <summary>
        /// Reads collapsed index NotEmptyCount - 1, which GetPrice then shifts by Offset.
        /// </summary>
        public double GetPrice(PriceType priceType, FieldType fieldType)
        {
            return this.GetPrice(this.FNonEmptyCashArray.Count - 1, priceType, fieldType);
        }
        /// <summary>
        /// This and the getter families below choose Bid for type 1 and LastPrice for type 4, else
        /// 0.0, and read collapsed indexes through GetPrice, so gap slots are skipped.
        /// </summary>
        public double GetPrice(int index, PriceType priceType)
        {
            switch (this.itemType)
            {
                case 1:
                    return this.GetPrice(index, priceType, FieldType.Bid);

                case 4:
                    return this.GetPrice(index, priceType, FieldType.LastPrice);
            }
            return 0.0;
        }
        public int ChartMaxHole
        {
            get
            {
                return this.chartMaxHole;
            }
            set
            {
                this.chartMaxHole = value;
            }
        }
        /// <summary>
        /// Called after each non-empty bar is stored. With two or more non-empty bars it looks up
        /// the bars at collapsed keys NotEmptyCount + Offset and the key before; when both exist
        /// and the later one does not open where the earlier one closes, the gap in minutes decides
        /// how many chart slots are appended. With one non-empty bar a single chart slot is
        /// recorded.
        /// </summary>
        protected void ReindexChartIndexer()
        {
            if (this.FNonEmptyCashArray.Count >= 2)
            {
                int key = this.FNonEmptyCashArray.Count + this.Offset;
                int previousKey = key - 1;
                BaseInterval interval = this.FNonEmptyCashArray.ContainsKey(key) ? this.FNonEmptyCashArray[key] : null;
                BaseInterval previousInterval = this.FNonEmptyCashArray.ContainsKey(previousKey) ? this.FNonEmptyCashArray[previousKey] : null;
                if ((interval != null) && (previousInterval != null))
                {
                    DateTime time = interval.LeftTime;
                    if (time.Ticks != previousInterval.RightTime.Ticks)
                    {
                        DateTime time2 = interval.LeftTime;
                        long gap = time2.Ticks - previousInterval.RightTime.Ticks;
                        gap /= 600000000L;
                        // The gap is in whole minutes: 5 minutes under the default 12 gives each
                        // extended index after the earlier bar, up to the later one, its own chart
                        // slot; 30 minutes adds only the later bar's index, so the hole shows as
                        // one step.
                        if (gap < this.chartMaxHole)
                        {
                            int extendedIndex = this.GetExtendedIndex(previousKey);
                            int lastExtendedIndex = this.GetExtendedIndex(key);
                            for (int i = extendedIndex + 1; i <= lastExtendedIndex; i++)
                            {
                                int chartIndex = this.chartIndexer.Count + this.Offset;
                                this.chartIndexer.Add(chartIndex, i);
                            }
                        }
                        else
                        {
                            int extendedIndex = this.chartIndexer.Count + this.Offset;
                            this.chartIndexer.Add(extendedIndex, this.GetExtendedIndex(key));
                        }
                    }
                }
            }
            else if (this.FNonEmptyCashArray.Count == 1)
            {
                int extendedIndex = this.FNonEmptyCashArray.Count + this.Offset;
                int chartIndex = this.chartIndexer.Count + this.Offset;
                this.chartIndexer.Add(chartIndex, this.GetExtendedIndex(extendedIndex));
            }
        }
        /// <summary>
        /// Converts a visible collapsed index to a visible extended index, shifting by Offset
        /// before the table lookup and back after it. With Offset 100, collapsed 5 reads key 105;
        /// if that maps to slot 130 the result is 30. Unmapped or trimmed indexes give -1.
        /// </summary>
        public int GetExtendedIndex(int collapsedIndex)
        {
            int offset = this.Offset;
            collapsedIndex += offset;
            if (this.FCollapsedToExtended.ContainsKey(collapsedIndex))
            {
                int extendedIndex = this.FCollapsedToExtended[collapsedIndex];
                extendedIndex -= offset;
                return extendedIndex;
            }
            return -1;
        }
        /// <summary>
        /// Inverse of GetExtendedIndex with the same Offset handling; a gap slot or trimmed slot
        /// gives -1.
        /// </summary>
        public int GetCollapsedIndex(int extendedIndex)
        {
            int offset = this.Offset;
            extendedIndex += offset;
            if (this.FExtendedToCollapsed.ContainsKey(extendedIndex))
            {
                int collapsedIndex = this.FExtendedToCollapsed[extendedIndex];
                collapsedIndex -= offset;
                return collapsedIndex;
            }
            return -1;
        }

        /// <summary>
        /// Reads length uncollapsed prices walking down from start, storing each at its own index
        /// in the result, so gap slots appear as 0.0. length is first capped at FCount, and the
        /// field is Bid for type 1 and LastPrice otherwise.
        /// </summary>
        public double[] GetArray(PriceType priceType, int start, int length)
        {
            length = System.Math.Min(length, this.FCount);
            FieldType fieldType = (this.itemType == 1) ? FieldType.Bid : FieldType.LastPrice;
            double[] numArray = new double[length];
            for (int i = start; i > (start - length); i--)
            {
                numArray[i] = this[i, priceType, fieldType];
            }
            return numArray;
        }
        /// <summary>
        /// Whole visible history: start Count - 1 and length Count fill the array from index Count
        /// - 1 down to 0.
        /// </summary>
        public double[] GetArray(PriceType priceType)
        {
            return this.GetArray(priceType, this.Count - 1, this.Count);
        }
        /// <summary>
        /// Starts at the bar holding startTime, or the last visible bar when none does, and scans
        /// back over up to maxBarsBack + 1 earlier bars for a higher High or lower Low of
        /// soursePriceType; with start 50 and maxBarsBack 10 it reads 49 down to 39. index receives
        /// how many bars back the extreme lies, 0 if the start bar holds it. Other price types
        /// return the start bar's value, and reads use the uncollapsed indexer.
        /// </summary>
        public double FindPrice(PriceType priceType, PriceType soursePriceType, long startTime, int maxBarsBack, out int index)
        {
            int startIndex = this.FindInterval(startTime);
            if (startIndex == -1)
            {
                startIndex = this.Count - 1;
            }
            double extremePrice = this[startIndex, soursePriceType];
            index = 0;
            for (int i = startIndex - 1; (i >= 0) && (i >= ((startIndex - 1) - maxBarsBack)); i--)
            {
                double price = this[i, soursePriceType];
                if (((priceType == PriceType.High) && (price > extremePrice)) || ((priceType == PriceType.Low) && (price < extremePrice)))
                {
                    extremePrice = price;
                    index = startIndex - i;
                }
            }
            return extremePrice;
        }
        public double FindPrice(PriceType priceType, long startTime, int maxBarsBack)
        {
            int num;
            return this.FindPrice(priceType, priceType, startTime, maxBarsBack, out num);
        }
        /// <summary>
        /// Uncollapsed like the price indexer, but an index outside the range gives 0 instead of an
        /// exception, as does a gap slot.
        /// </summary>
        public int GetVolume(int index, FieldType fieldType)
        {
            index += this.Offset;
            if ((index >= 0) && (index < this.FCount))
            {
                if (!this.FCashArray.ContainsKey(index))
                {
                    return 0;
                }
                return this.FCashArray[index].GetVolume(fieldType);
            }
            return 0;
        }
        public int GetVolume(FieldType fieldType)
        {
            if (this.FCount <= 0)
            {
                return 0;
            }
            return this.GetVolume(this.Count - 1, fieldType);
        }
        public int GetVolume()
        {
            switch (this.itemType)
            {
                case 1:
                    return this.GetVolume(FieldType.Bid);

                case 4:
                    return this.GetVolume(FieldType.LastPrice);
            }
            return 0;
        }
        public int GetVolume(int index)
        {
            switch (this.itemType)
            {
                case 1:
                    return this.GetVolume(index, FieldType.Bid);

                case 4:
                    return this.GetVolume(index, FieldType.LastPrice);
            }
            return 0;
        }
        /// <summary>
        /// Open of the newest non-empty bar in the field chosen by itemType; the Close, High, Low,
        /// Medium, Typical and Weighted families below repeat the same four overloads.
        /// </summary>
        public double GetOpen()
        {
            switch (this.itemType)
            {
                case 1:
                    return this.GetPrice(PriceType.Open, FieldType.Bid);

                case 4:
                    return this.GetPrice(PriceType.Open, FieldType.LastPrice);
            }
            return 0.0;
        }
        public double GetOpen(int index)
        {
            switch (this.itemType)
            {
                case 1:
                    return this.GetPrice(index, PriceType.Open, FieldType.Bid);

                case 4:
                    return this.GetPrice(index, PriceType.Open, FieldType.LastPrice);
            }
            return 0.0;
        }
        public double GetOpen(FieldType fieldType)
        {
            return this.GetPrice(PriceType.Open, fieldType);
        }
        public double GetOpen(int index, FieldType fieldType)
        {
            return this.GetPrice(index, PriceType.Open, fieldType);
        }
        public double GetClose()
        {
            switch (this.itemType)
            {
                case 1:
                    return this.GetPrice(PriceType.Close, FieldType.Bid);

                case 4:
                    return this.GetPrice(PriceType.Close, FieldType.LastPrice);
            }
            return 0.0;
        }
        public double GetClose(int index)
        {
            switch (this.itemType)
            {
                case 1:
                    return this.GetPrice(index, PriceType.Close, FieldType.Bid);

                case 4:
                    return this.GetPrice(index, PriceType.Close, FieldType.LastPrice);
            }
            return 0.0;
        }
        public double GetClose(FieldType fieldType)
        {
            return this.GetPrice(PriceType.Close, fieldType);
        }
        public double GetClose(int index, FieldType fieldType)
        {
            return this.GetPrice(index, PriceType.Close, fieldType);
        }
        public double GetHigh()
        {
            switch (this.itemType)
            {
                case 1:
                    return this.GetPrice(PriceType.High, FieldType.Bid);

                case 4:
                    return this.GetPrice(PriceType.High, FieldType.LastPrice);
            }
            return 0.0;
        }
        public double GetHigh(int index)
        {
            switch (this.itemType)
            {
                case 1:
                    return this.GetPrice(index, PriceType.High, FieldType.Bid);

                case 4:
                    return this.GetPrice(index, PriceType.High, FieldType.LastPrice);
            }
            return 0.0;
        }
        public double GetHigh(FieldType fieldType)
        {
            return this.GetPrice(PriceType.High, fieldType);
        }
        public double GetHigh(int index, FieldType fieldType)
        {
            return this.GetPrice(index, PriceType.High, fieldType);
        }
        public double GetLow()
        {
            switch (this.itemType)
            {
                case 1:
                    return this.GetPrice(PriceType.Low, FieldType.Bid);

                case 4:
                    return this.GetPrice(PriceType.Low, FieldType.LastPrice);
            }
            return 0.0;
        }
        public double GetLow(int index)
        {
            switch (this.itemType)
            {
                case 1:
                    return this.GetPrice(index, PriceType.Low, FieldType.Bid);

                case 4:
                    return this.GetPrice(index, PriceType.Low, FieldType.LastPrice);
            }
            return 0.0;
        }
        public double GetLow(FieldType fieldType)
        {
            return this.GetPrice(PriceType.Low, fieldType);
        }
        public double GetLow(int index, FieldType fieldType)
        {
            return this.GetPrice(index, PriceType.Low, fieldType);
        }
        public double GetMedium()
        {
            switch (this.itemType)
            {
                case 1:
                    return this.GetPrice(PriceType.Medium, FieldType.Bid);

                case 4:
                    return this.GetPrice(PriceType.Medium, FieldType.LastPrice);
            }
            return 0.0;
        }
        public double GetMedium(int index)
        {
            switch (this.itemType)
            {
                case 1:
                    return this.GetPrice(index, PriceType.Medium, FieldType.Bid);

                case 4:
                    return this.GetPrice(index, PriceType.Medium, FieldType.LastPrice);
            }
            return 0.0;
        }
        public double GetMedium(FieldType fieldType)
        {
            return this.GetPrice(PriceType.Medium, fieldType);
        }
        public double GetMedium(int index, FieldType fieldType)
        {
            return this.GetPrice(index, PriceType.Medium, fieldType);
        }
        public double GetTypical()
        {
            switch (this.itemType)
            {
                case 1:
                    return this.GetPrice(PriceType.Typical, FieldType.Bid);

                case 4:
                    return this.GetPrice(PriceType.Typical, FieldType.LastPrice);
            }
            return 0.0;
        }
        public double GetTypical(int index)
        {
            switch (this.itemType)
            {
                case 1:
                    return this.GetPrice(index, PriceType.Typical, FieldType.Bid);

                case 4:
                    return this.GetPrice(index, PriceType.Typical, FieldType.LastPrice);
            }
            return 0.0;
        }
        public double GetTypical(FieldType fieldType)
        {
            return this.GetPrice(PriceType.Typical, fieldType);
        }
        public double GetTypical(int index, FieldType fieldType)
        {
            return this.GetPrice(index, PriceType.Typical, fieldType);
        }
        public double GetWeighted()
        {
            switch (this.itemType)
            {
                case 1:
                    return this.GetPrice(PriceType.Weihgted, FieldType.Bid);

                case 4:
                    return this.GetPrice(PriceType.Weihgted, FieldType.LastPrice);
            }
            return 0.0;
        }
        public double GetWeighted(int index)
        {
            switch (this.itemType)
            {
                case 1:
                    return this.GetPrice(index, PriceType.Weihgted, FieldType.Bid);

                case 4:
                    return this.GetPrice(index, PriceType.Weihgted, FieldType.LastPrice);
            }
            return 0.0;
        }
        public double GetWeighted(FieldType fieldType)
        {
            return this.GetPrice(PriceType.Weihgted, fieldType);
        }
        public double GetWeighted(int index, FieldType fieldType)
        {
            return this.GetPrice(index, PriceType.Weihgted, fieldType);
        }
        /// <summary>
        /// High minus low of the newest non-empty bar; a missing bar reads 0.0 on both sides and
        /// gives 0.
        /// </summary>
        public double GetRange()
        {
            switch (this.itemType)
            {
                case 1:
                    return (this.GetPrice(PriceType.High, FieldType.Bid) - this.GetPrice(PriceType.Low, FieldType.Bid));

                case 4:
                    return (this.GetPrice(PriceType.High, FieldType.LastPrice) - this.GetPrice(PriceType.Low, FieldType.LastPrice));
            }
            return 0.0;
        }
        public double GetRange(int index)
        {
            switch (this.itemType)
            {
                case 1:
                    return (this.GetPrice(index, PriceType.High, FieldType.Bid) - this.GetPrice(index, PriceType.Low, FieldType.Bid));

                case 4:
                    return (this.GetPrice(index, PriceType.High, FieldType.LastPrice) - this.GetPrice(index, PriceType.Low, FieldType.LastPrice));
            }
            return 0.0;
        }
        public double GetRange(int index, FieldType fieldType)
        {
            return (this.GetPrice(index, PriceType.High, fieldType) - this.GetPrice(index, PriceType.Low, fieldType));
        }
        public double GetRange(FieldType fieldType)
        {
            return (this.GetPrice(PriceType.High, fieldType) - this.GetPrice(PriceType.Low, fieldType));
        }
        private double Max3(double first, double second, double third)
        {
            return System.Math.Max(first, System.Math.Max(second, third));
        }
        public double GetTrueRange()
        {
            switch (this.itemType)
            {
                case 1:
                    return this.GetTrueRange(FieldType.Bid);

                case 4:
                    return this.GetTrueRange(FieldType.LastPrice);
            }
            return 0.0;
        }
        public double GetTrueRange(int index)
        {
            switch (this.itemType)
            {
                case 1:
                    return this.GetTrueRange(index, FieldType.Bid);

                case 4:
                    return this.GetTrueRange(index, FieldType.LastPrice);
            }
            return 0.0;
        }
        /// <summary>
        /// Largest of high minus low and the distances from the previous non-empty bar's close to
        /// high and to low; index 0 uses its own close. High 1.30, low 1.20, previous close 1.35
        /// give 0.10, 0.05 and 0.15, so 0.15.
        /// </summary>
        public double GetTrueRange(int index, FieldType fieldType)
        {
            double high = this.GetPrice(index, PriceType.High, fieldType);
            double low = this.GetPrice(index, PriceType.Low, fieldType);
            double prevClose = (index > 0) ? this.GetPrice(index - 1, PriceType.Close, fieldType) : this.GetPrice(index, PriceType.Close, fieldType);
            return this.Max3(high - low, System.Math.Abs(prevClose - high), System.Math.Abs(prevClose - low));
        }
        /// <summary>
        /// Uses NotEmptyCount - 1 as the collapsed index of the newest bar.
        /// </summary>
        public double GetTrueRange(FieldType fieldType)
        {
            return this.GetTrueRange(this.NotEmptyCount - 1, fieldType);
        }
        /// <summary>
        /// Empties every table and count and notifies HistoryExpanded with (0, 0). No lock is
        /// taken, and FStartTime, loading and attached indicators are left as they are.
        /// </summary>
        public void Clear()
        {
            this.FCashArray.Clear();
            this.FNonEmptyCashArray.Clear();
            this.FCollapsedToExtended.Clear();
            this.FExtendedToCollapsed.Clear();
            this.chartIndexer.Clear();
            this.FCount = 0;
            this.removedCount = 0;
            if (this.historyExpanded != null)
            {
                this.historyExpanded(this, 0, 0);
            }
        }
        public int HistoryLimit
        {
            get
            {
                return this.historyLimit;
            }
            set
            {
                this.historyLimit = value;
            }
        }
        /// <summary>
        /// Visible bar count, FCount capped at historyLimit: with FCount 45010 and the default
        /// limit, Count is 45000 and Offset is 10.
        /// </summary>
        public int Count
        {
            get
            {
                if (this.FCount <= this.historyLimit)
                {
                    return this.FCount;
                }
                return this.historyLimit;
            }
        }
        /// <summary>
        /// Number of oldest slots hidden by the limit; public indexes add it to reach the stored
        /// slot key.
        /// </summary>
        protected int Offset
        {
            get
            {
                if (this.FCount > this.historyLimit)
                {
                    return (this.FCount - this.historyLimit);
                }
                return 0;
            }
        }
        /// <summary>
        /// Drops slots removedCount up to Offset - 1, one per pass, removing each stored bar
        /// together with its collapsed entry and both index mappings; gap slots only advance
        /// removedCount. If Offset grows from 10 to 12 with removedCount 10, slots 10 and 11 go and
        /// removedCount becomes 12.
        /// </summary>
        protected void CorrectSize()
        {
            int offset = this.Offset;
            int slotsToRemove = offset - this.removedCount;
            for (int i = 0; i < slotsToRemove; i++)
            {
                if (this.FCashArray.ContainsKey(this.removedCount))
                {
                    this.FCashArray.Remove(this.removedCount);
                    int collapsedIndex = this.FExtendedToCollapsed.ContainsKey(this.removedCount) ? this.FExtendedToCollapsed[this.removedCount] : -1;
                    this.FExtendedToCollapsed.Remove(this.removedCount);
                    if (collapsedIndex != -1)
                    {
                        this.FCollapsedToExtended.Remove(collapsedIndex);
                    }
                    if (this.FNonEmptyCashArray.ContainsKey(collapsedIndex))
                    {
                        this.FNonEmptyCashArray.Remove(collapsedIndex);
                    }
                }
                this.removedCount++;
            }
        }
        /// <summary>
        /// Raised at the end of newQuote after trimming; tick-count items with a negative period
        /// return earlier and do not raise it.
        /// </summary>
        internal event QuoteCallbacks.CashQuoteHandler QuoteProcessed
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.quoteProcessed = (QuoteCallbacks.CashQuoteHandler)System.Delegate.Combine(this.quoteProcessed, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.quoteProcessed = (QuoteCallbacks.CashQuoteHandler)System.Delegate.Remove(this.quoteProcessed, value);
            }
        }
        protected void OnQuoteProcessed(QuoteMessage quoteMessage)
        {
            if (this.quoteProcessed != null)
            {
                this.quoteProcessed(this, quoteMessage);
            }
        }
        /// <summary>
        /// Raised when newQuote appends slots, and by Clear with (0, 0).
        /// </summary>
        public event ExpandEventDelegate HistoryExpanded
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.historyExpanded += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.historyExpanded -= value;
            }
        }
        /// <summary>
        /// Clamps both lengths to historyLimit before notifying, so past the cap old 45000 and new
        /// 45001 are both reported as 45000. An exception from a handler is logged and not passed
        /// on.
        /// </summary>
        protected virtual void OnHistoryExpanded(int oldLength, int newLength)
        {
            if (this.historyExpanded != null)
            {
                try
                {
                    if (oldLength > this.historyLimit)
                    {
                        oldLength = this.historyLimit;
                    }
                    if (newLength > this.historyLimit)
                    {
                        newLength = this.historyLimit;
                    }
                    this.historyExpanded(this, oldLength, newLength);
                }
                catch (Exception exception)
                {
                    string format = "CashItem for {0}/{1} ::OnHistoryExpanded({2}, {3})  caused an exception {4} ";
                    object[] objArray = new object[] { this.Symbol, this.Period, oldLength, newLength, exception.Message };
                    Utils.log(format, objArray);
                }
            }
        }
#pragma warning restore 1591
        /// <summary>
        /// Applies one live quote under the lock. A negative period builds tick-count bars, period
        /// 0 appends a bar per quote, and positive periods extend the last time slot or open new
        /// slots after it. Indicators get NextBar for new slots, and HistoryExpanded reports the
        /// growth.
        /// </summary>
        public void newQuote(QuoteMessage message)
        {
            lock (this.FLoadSynchonizer)
            {
                // Only type 1 and type 4 messages are handled, timed by cTime or UTCTime; quotes
                // older than Parent.MinDateTime or for another symbol are dropped without effect,
                // and Parent must be set for the others.
                if (message.Type == 1)
                {
                    if (((Quote1Message)message).cTime.Ticks < this.Parent.MinDateTime)
                    {
                        return;
                    }
                }
                else
                {
                    if (message.Type != 4)
                    {
                        return;
                    }
                    DateTime uTCTime = ((Quote3Message)message).UTCTime;
                    if (uTCTime.Ticks < this.Parent.MinDateTime)
                    {
                        return;
                    }
                }
                if (message.Symbol != this.Symbol)
                {
                    return;
                }
                // Tick-count items: the first quote opens slot 0 and sets FStartTime; afterwards a
                // quote goes into the last bar unless Add returns a positive value.
                if (this.period < 0)
                {
                    if (this.FCount == 0)
                    {
                        this.FCashArray.Add(this.FCount++, new BaseInterval(message, this.period, this.parent.ServerTimeZone));
                        int key = this.FNonEmptyCashArray.Count + this.Offset;
                        this.FNonEmptyCashArray.Add(key, this.FCashArray[this.FCount - 1]);
                        this.FCollapsedToExtended.Add(key, this.FCount - 1);
                        this.FExtendedToCollapsed.Add(this.FCount - 1, key);
                        this.ReindexChartIndexer();
                        this.FStartTime = this.FCashArray[0].LeftTime.Ticks;
                        for (int i = 0; i < this.FFuncList.Count; i++)
                        {
                            ((IIndicator)this.FFuncList[i]).NextBar(true);
                        }
                        this.OnHistoryExpanded(0, 1);
                    }
                    else
                    {
                        BaseInterval interval = this.FCashArray[this.FCount - 1];
                        // A positive result starts a new bar from the quote whose left border is
                        // the previous bar's right border, so consecutive tick-count bars touch.
                        if (interval.Add(message) > 0)
                        {
                            int oldLength = this.FCount;
                            BaseInterval interval2 = new BaseInterval(message, this.period, this.parent.ServerTimeZone);
                            interval2.SetNewBorders(interval.RightTime.Ticks, interval2.RightTime.Ticks);
                            this.FCashArray.Add(this.FCount++, interval2);
                            int num4 = this.FNonEmptyCashArray.Count + this.Offset;
                            this.FNonEmptyCashArray.Add(num4, this.FCashArray[this.FCount - 1]);
                            this.FCollapsedToExtended.Add(num4, this.FCount - 1);
                            this.FExtendedToCollapsed.Add(this.FCount - 1, num4);
                            this.ReindexChartIndexer();
                            for (int i = 0; i < this.FFuncList.Count; i++)
                            {
                                ((IIndicator)this.FFuncList[i]).NextBar(true);
                            }
                            this.OnHistoryExpanded(oldLength, this.FCount);
                        }
                    }
                    // Tick-count items return here, before the OnQuote calls, CorrectSize and
                    // QuoteProcessed below.
                    return;
                }
                // Period 0, and the first quote of a time-based item, append one bar per quote;
                // FStartTime is taken from the first.
                if ((this.FCount == 0) || (this.period == 0))
                {
                    int oldLength = this.FCount;
                    this.FCashArray.Add(this.FCount++, new BaseInterval(message, this.period, this.parent.ServerTimeZone));
                    int key = this.FNonEmptyCashArray.Count + this.Offset;
                    this.FNonEmptyCashArray.Add(key, this.FCashArray[this.FCount - 1]);
                    this.FCollapsedToExtended.Add(key, this.FCount - 1);
                    this.FExtendedToCollapsed.Add(this.FCount - 1, key);
                    this.ReindexChartIndexer();
                    if (this.FCount == 1)
                    {
                        this.FStartTime = this.FCashArray[0].LeftTime.Ticks;
                    }
                    for (int i = 0; i < this.FFuncList.Count; i++)
                    {
                        ((IIndicator)this.FFuncList[i]).NextBar(true);
                    }
                    this.OnHistoryExpanded(oldLength, this.FCount);
                }
                else
                {
                    // The last slot may be a gap; a bar is then built on its grid borders so the
                    // quote can be tested against them.
                    BaseInterval interval = this.FCashArray.ContainsKey(this.FCount - 1) ? this.FCashArray[this.FCount - 1] : null;
                    int num3 = -1;
                    if (interval == null)
                    {
                        interval = new BaseInterval();
                        long openTime = 0L;
                        long closeTime = 0L;
                        interval.Period = this.Period;
                        this.GetBarBorders(this.FCount - 1, ref openTime, ref closeTime);
                        interval.SetNewBorders(openTime, closeTime);
                        num3 = interval.Add(message);
                        // Only an Add result of 0 fills the empty slot: the bar is initialised
                        // from the message and stored with its collapsed index if it is then
                        // non-empty.
                        if ((num3 <= 0) && (num3 == 0))
                        {
                            interval.Init(message);
                            if (!interval.IsEmpty)
                            {
                                this.FCashArray.Add(this.FCount - 1, interval);
                                int key = this.FNonEmptyCashArray.Count + this.Offset;
                                this.FNonEmptyCashArray.Add(key, this.FCashArray[this.FCount - 1]);
                                this.FCollapsedToExtended.Add(key, this.FCount - 1);
                                this.FExtendedToCollapsed.Add(this.FCount - 1, key);
                                this.ReindexChartIndexer();
                            }
                        }
                    }
                    else
                    {
                        num3 = interval.Add(message);
                    }
                    // A positive result means the quote lies after the last slot.
                    // CalculateNextInterv gives how many slots to skip; each skipped slot raises
                    // FCount and tells indicators NextBar(false), then GetNextInterval builds the
                    // bar for the quote.
                    if (num3 > 0)
                    {
                        int oldLength = this.FCount;
                        int num5 = 0;
                        if (message.Type == 1)
                        {
                            num5 = interval.CalculateNextInterv(((Quote1Message)message).cTime, this.parent.ServerTimeZone);
                        }
                        else if (message.Type == 4)
                        {
                            num5 = interval.CalculateNextInterv(((Quote3Message)message).UTCTime, this.parent.ServerTimeZone);
                        }
                        for (int i = 0; i < num5; i++)
                        {
                            this.FCount++;
                            for (int j = 0; j < this.FFuncList.Count; j++)
                            {
                                ((IIndicator)this.FFuncList[j]).NextBar(false);
                            }
                        }
                        interval = interval.GetNextInterval(num5);
                        bool flag = false;
                        if (message.Type == 1)
                        {
                            flag = interval.Validate(((Quote1Message)message).cTime);
                        }
                        else if (message.Type == 4)
                        {
                            flag = interval.Validate(((Quote3Message)message).UTCTime);
                        }
                        // The new bar must contain the quote's time; otherwise the exception
                        // leaves the lock with FCount already advanced over the skipped slots.
                        if (flag)
                        {
                            interval.Init(message);
                            // An empty bar still takes a slot but is not stored.
                            if (interval.IsEmpty)
                            {
                                this.FCount++;
                            }
                            else
                            {
                                this.FCashArray.Add(this.FCount++, interval);
                                int key = this.FNonEmptyCashArray.Count + this.Offset;
                                this.FNonEmptyCashArray.Add(key, this.FCashArray[this.FCount - 1]);
                                this.FCollapsedToExtended.Add(key, this.FCount - 1);
                                this.FExtendedToCollapsed.Add(this.FCount - 1, key);
                                this.ReindexChartIndexer();
                            }
                            for (int j = 0; j < this.FFuncList.Count; j++)
                            {
                                ((IIndicator)this.FFuncList[j]).NextBar(true);
                            }
                            this.OnHistoryExpanded(oldLength, this.FCount);
                        }
                        else
                        {
                            throw new Exception("Cash error! New quote has time outside the time range of the last bar!");
                        }
                    }
                }
                // Every quote reaching this point is reported to indicators through OnQuote, then
                // the history is trimmed and QuoteProcessed raised.
                for (int j = 0; j < this.FFuncList.Count; j++)
                {
                    ((IIndicator)this.FFuncList[j]).OnQuote(true);
                }
                this.CorrectSize();
                this.OnQuoteProcessed(message);
            }
        }
        /// <summary>
        /// Linear search by Name; the first match wins, and null means no indicator of that name is
        /// attached.
        /// </summary>
        public IIndicator ContainInd(string name)
        {
            for (int i = 0; i < this.FFuncList.Count; i++)
            {
                if (((IIndicator)this.FFuncList[i]).Name == name)
                {
                    return (IIndicator)this.FFuncList[i];
                }
            }
            return null;
        }
        /// <summary>
        /// An indicator already in the list is not added twice and null is returned; otherwise its
        /// Parent is set to this item before it joins the list.
        /// </summary>
        public IIndicator AddInd(IIndicator ind)
        {
            if (!this.FFuncList.Contains(ind))
            {
                ind.Parent = this;
                this.FFuncList.Add(ind);
                return ind;
            }
            return null;
        }
        /// <summary>
        /// Returns the removed indicator, or null if it was not attached; when dispose is true it
        /// is disposed through IDisposable before removal.
        /// </summary>
        public IIndicator RemoveInd(IIndicator ind, bool dispose)
        {
            if (this.FFuncList.Contains(ind))
            {
                IDisposable disposable = ind as IDisposable;
                if (dispose)
                {
                    disposable.Dispose();
                }
                this.FFuncList.Remove(ind);
                return ind;
            }
            return null;
        }
        public IIndicator RemoveInd(IIndicator ind)
        {
            return this.RemoveInd(ind, true);
        }

        /// <summary>
        /// Iterates over a copy because RemoveInd changes FFuncList; every indicator is disposed
        /// and returned in the list.
        /// </summary>
        public List<IIndicator> ClearInd()
        {
            List<IIndicator> list = new List<IIndicator>();
            foreach (IIndicator indicator in new ArrayList(this.FFuncList))
            {
                this.RemoveInd(indicator, true);
                list.Add(indicator);

            }
            this.FFuncList.Clear();
            return list;
        }

        /// <summary>
        /// Asks every attached indicator to Refresh, as Reload does after replacing the history.
        /// </summary>
        public void RecalcInd()
        {
            for (int i = 0; i < this.FFuncList.Count; i++)
            {
                ((IIndicator)this.FFuncList[i]).Refresh();
            }
        }
        /// <summary>
        /// Stored for callers; nothing in this class reads it.
        /// </summary>
        public bool ImportedData
        {
            get
            {
                return this.importedData;
            }
            set
            {
                this.importedData = value;
            }
        }
    }
}
