/*
 * Presents a named group of instruments as one synthetic instrument. Create resolves the base
 * class's Symbols through the multi cache into member instruments and subscribes those members to
 * quotes. It also picks a main instrument, which many single-value properties delegate to.
 * Aggregate properties combine the members by any, all, max, min or union. Quotes that reach
 * newMessage for a group symbol are combined by MultiCashItem.GetArray into a new quote named
 * after the group, which is published back to the multi cache. Until Create runs, the member list
 * is empty and delegated values fall back to defaults.
 */
using System;
using System.Collections.Generic;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.cash;
using com.bravoro.zendetro.gui;

namespace com.bravoro.zendetro.cache
{
    /// <summary>
    /// A synthetic instrument built from several members; it listens to the multi cache for member
    /// quotes and raises its own Update whenever any member raises Update.
    /// </summary>
    public class MultiInstrument : SymbolGroup, IInstrument, IQuoteListener, IMessageListener
    {
        /// <summary>
        /// The member whose values back the delegated properties. After Create it is the first
        /// member, or else the multi cache's first sorted instrument. While it is null, each
        /// delegated property returns its own default.
        /// </summary>
        private IInstrument mainInstrument;
        /// <summary>
        /// Resolved members, in the order Symbols listed them. This list is also the lock object
        /// for every member loop; only AddInstrument and RemoveInstrument change its contents.
        /// </summary>
        private List<IInstrument> instruments;

        public MultiInstrument(MultiDataCache multiCache, string name) :
            base(multiCache, name)
        {
            instruments = new List<IInstrument>();

            // Registering here lets newMessage see every message of the multi cache; Dispose
            // removes this registration.
            this.FMultiCache.AddListener((IMessageListener)this);
        }

        /// <summary>
        /// Index 0 and any index outside 1..instruments.Count-1 return the group's own name rather
        /// than a member name.
        /// </summary>
        internal string this[int index] {
            get {
                // The bounds check and the lookup run under one lock, so a concurrent Create
                // cannot shrink the list between them.
                lock (instruments) {
                    return ((index > 0) && (index < instruments.Count)) ? instruments[index].Name : base.FName;
                }
            }
        }

        /// <summary>
        /// Keeps removing the first element until none remain, so RemoveInstrument unhooks OnUpdate
        /// from each member. Monitor locks are reentrant, so Create can call this while holding the
        /// same lock.
        /// </summary>
        public void Clear() {
            lock (instruments) {
                while (instruments.Count > 0) {
                    RemoveInstrument(instruments[0]);
                }
            }
        }
        /// <summary>
        /// Symbols the multi cache cannot resolve are skipped without error, which can leave fewer
        /// members than Count and makes RecalculateQuote return early. Each member that is found
        /// has its Update forwarded through OnUpdate.
        /// </summary>
        private void AddInstrument(String symbol)
        {
            IInstrument instr = FMultiCache.getInstrumentByName(symbol);
            if (instr != null)
            {
                instr.Update += OnUpdate;
                instruments.Add(instr);
            }
        }

        /// <summary>
        /// A non-member is ignored, so removing the same instrument twice unhooks the handler only
        /// once.
        /// </summary>
        private void RemoveInstrument(IInstrument instrument)
        {
            if (instruments.Contains(instrument))
            {
                instrument.Update -= OnUpdate;
                instruments.Remove(instrument);
            }
        }


        /// <summary>
        /// Rebuilds the group from the current Symbols in a fixed order: unsubscribe the old
        /// members, resolve the new ones, choose the main instrument and data cache, subscribe the
        /// members, then register with the multi cache and try to publish a combined quote.
        /// </summary>
        public override void Create()
        {
            lock (instruments)
            {
                // The old members' quote subscriptions are dropped before Clear, while the list
                // still holds them; each member was registered as its own listener under its own
                // name.
                for (int i=0;i<instruments.Count;i++)
                    instruments[i].DataCache.QuoteController.removeListener(instruments[i].Name, (IQuoteListener)instruments[i], 1);
                Clear();
                List<String> list = Symbols;
                foreach (String symbol in list)
                {
                    AddInstrument(symbol);
                }
                // The main instrument and data cache follow the first resolved member. With no
                // members and a non-null multi cache, the first sorted instrument and the multi
                // cache's DCache are used instead; if that array is empty, mainInstrument keeps
                // whatever value it had.
                if (instruments.Count > 0)
                {
                    mainInstrument = instruments[0];
                    this.FDataCache = mainInstrument.DataCache;
                }
                else if (FMultiCache != null)
                {
                    IInstrument[] arr = FMultiCache.getSortedInstruments();
                    if (arr.Length > 0)
                    {
                        mainInstrument = arr[0];
                    }
                    this.FDataCache = this.FMultiCache.DCache;
                }

                // Only members that report no subscription are registered, so a member already
                // receiving quotes is not registered a second time.
                for (int i = 0; i < instruments.Count; i++)
                    if (!instruments[i].IsSubscribed())
                    {
                        instruments[i].DataCache.QuoteController.addListener(instruments[i].Name, (IQuoteListener)instruments[i], 1);
                    }
                    
            }
            // Registration with the multi cache happens outside the member lock. OnSymbolsChanged
            // already ends in RecalculateQuote(null), so a combined quote is attempted twice here;
            // each attempt publishes only if every member has a last quote.
            this.FMultiCache.AddInstrumentGroup(this);
            this.OnSymbolsChanged();
            RecalculateQuote(null);

        }

        /// <summary>
        /// A group never allows options. The setter discards the value, as do the other empty
        /// setters below.
        /// </summary>
        public bool AllowOptions
        {
            get
            {
                return false;
            }
            set
            {
            }
        }

        public bool AllowSpot
        {
            get
            {
                // True as soon as one member allows spot; an empty group returns false.
                lock (instruments)
                {
                    foreach (IInstrument instrument in instruments)	
                {
                    if (instrument.AllowSpot)
                        return true;
                }
                    return false;                 
                }
                    
            }
            set
            {
            }
        }

        public int CalculateMarginType
        {
            get
            {
                // Like the other delegated members below, this returns a fixed default (here 0)
                // when there is no main instrument.
                if (mainInstrument == null)
                    return 0;
                else
                    return mainInstrument.CalculateMarginType;
            }
            set
            {
            }
        }

        /// <summary>
        /// Open, Close, Hight and Low are not tracked for a group and always read as 0.
        /// </summary>
        public float Close
        {
            get
            {
                return 0;
            }
            set
            {
            }
        }

        /// <summary>
        /// Snapshots the group's current properties into a new message. The values come from the
        /// aggregate and delegated getters, so the result reflects the members chosen by the last
        /// Create.
        /// </summary>
        public InstrumentMessage CreateInstrumentMessage()
        {
            InstrumentMessage mess = new InstrumentMessage();
            mess.Exp1 = this.Exp1;
            mess.Exp2 = this.Exp2;
            mess.Open = this.Open;
            mess.Close = this.Close;
            mess.Hight = this.Hight;
            mess.Low = this.Low;
            mess.Volume = this.Volume;
            // Descr receives the comma-joined company names of all members, not the description of
            // a single instrument.
            mess.Descr = this.getCompanyName();
            mess.RoutesSupported = this.RoutesSupported;
            mess.Name = Name;
            mess.LotSize = this.LotSize;
            mess.TypeId = this.TypeId;
            mess.PointSize = this.PointSize;
            mess.Precision = (Byte)this.getPrecision();
            mess.AllowSpot = this.AllowSpot;
            mess.AllowOptions = this.AllowOptions;
            mess.HoldMarginCallSize10 = this.HoldMarginCallSize10;
            mess.HoldMarginCallSize25 = this.HoldMarginCallSize25;
            mess.HoldMarginCallSize50 = this.HoldMarginCallSize50;
            mess.HoldMarginCallSize = this.HoldMarginCallSize;
            mess.InitMarginCallSize10 = this.InitMarginCallSize10;
            mess.InitMarginCallSize25 = this.InitMarginCallSize25;
            mess.InitMarginCallSize50 = this.InitMarginCallSize50;
            mess.InitMarginCallSize = this.InitMarginCallSize;
            mess.CalculateMarginType = this.CalculateMarginType;
            mess.HedgedMarginCallSize = this.HedgedMarginCallSize;
            // Divider encodes UseUserLeverage as 1 for true and 0 for false.
            mess.Divider = this.UseUserLeverage ? 1 : 0;
            mess.LotSizeOptions = this.LotSizeOptions;
            mess.SwapBuy = this.SwapBuy;
            mess.SwapSell = this.SwapSell;
            mess.IsTradable = this.IsTradable;
            mess.HistoryType = this.HistoryType;
            return mess;
        }

        public bool UseUserLeverage
        {
            get
            {
                if (mainInstrument == null)
                    return false;
                else
                    return mainInstrument.UseUserLeverage;
            }
            set
            {
            }
        }

        public string Exp1
        {
            get
            {
                // Without a main instrument, the group name is used for the first expression,
                // while Exp2 below falls back to "USD".
                if (mainInstrument == null)
                    return FName;
                else
                    return mainInstrument.Exp1;
            }
        }

        public String Exp2
        {
            get
            {
                if (mainInstrument == null)
                    return "USD";
                else
                    return mainInstrument.Exp2;
            }
        }

        public String formatOptionPrice(float price)
        {
            // Formats with the main member's plain formatPrice rather than an option-specific
            // formatter. With no main member, formatDouble is called with 5, the same number
            // getPrecision falls back to.
            if (mainInstrument == null)
                return Instrument.formatDouble(price, 5);
            else
                return mainInstrument.formatPrice(price);

        }

        public String formatPrice(int price)
        {
            // The int, long and float overloads all share the fallback that formatOptionPrice
            // uses.
            if (mainInstrument == null)
                return Instrument.formatDouble(price, 5);
            else
                return mainInstrument.formatPrice(price);
        }
        public String formatPrice(long price)
        {
            if (mainInstrument == null)
                return Instrument.formatDouble(price, 5);
            else
                return mainInstrument.formatPrice(price);
        }

        public String formatPrice(float price)
        {
            if (mainInstrument == null)
                return Instrument.formatDouble(price, 5);
            else
                return mainInstrument.formatPrice(price);
        }

        public String FullName
        {
            get
            {
                // The group has no separate full name, so this returns the same value as Name.
                return FName;
            }
        }

        public int getInstrumentSurepTypeId()
        {
            // The value -1 marks a missing main instrument for both type-id getters;
            // getInstrumentType and getInstrumentTypeSttings return null instead.
            if (mainInstrument == null)
                return -1;
            else
                return mainInstrument.getInstrumentSurepTypeId();
        }

        public InstrumentType getInstrumentType()
        {
            if (mainInstrument == null)
                return null;
            else
                return mainInstrument.getInstrumentType();
        }

        public int getInstrumentTypeId()
        {
            if (mainInstrument == null)
                return -1;
            else
                return mainInstrument.getInstrumentTypeId();
        }

        public String getInstrumentTypeName()
        {
            if (mainInstrument == null)
                return "";
            else
                return mainInstrument.getInstrumentTypeName();
        }

        public InstrumentTypeSettings getInstrumentTypeSttings()
        {
            if (mainInstrument == null)
                return null;
            else
                return mainInstrument.getInstrumentTypeSttings();
        }

        public int getLotSize(bool isOption, int PutCall)
        {
            // Falls back to 1, the same floor that the LotSize aggregate uses.
            if (mainInstrument == null)
                return 1;
            else
                return mainInstrument.getLotSize(isOption, PutCall);
        }

        public float GetMarginInitSize(float amount)
        {
            // Without a main instrument, margin sizes are 0 rather than computed from amount;
            // GetMarginSuppSize below behaves the same.
            if (mainInstrument == null)
                return 0;
            else
                return mainInstrument.GetMarginInitSize(amount);
        }

        public float GetMarginSuppSize(float amount)
        {
            if (mainInstrument == null)
                return 0;
            else
                return mainInstrument.GetMarginSuppSize(amount);
        }

        public int getPrecision()
        {
            if (mainInstrument == null)
                return 5;
            else
                return mainInstrument.getPrecision();
        }

        public float HedgedMarginCallSize
        {
            get
            {
                if (mainInstrument == null)
                    return 0;
                else
                    return mainInstrument.HedgedMarginCallSize;
            }
            set
            {
            }
        }

        public float Hight
        {
            get
            {
                return 0;
            }
            set
            {
            }
        }

        public int HistoryType
        {
            get
            {
                // Always 1, whatever the members are; CreateInstrumentMessage copies this value.
                return 1;
            }
        }

        public String holded
        {
            get
            {
                if (mainInstrument == null)
                    return "";
                else
                    return mainInstrument.holded;
            }
            set
            {
            }
        }

        public float HoldMarginCallSize
        {
            get
            {
                if (mainInstrument == null)
                    return 0;
                else
                    return mainInstrument.HoldMarginCallSize;
            }
            set
            {
            }
        }

        public float HoldMarginCallSize10
        {
            get
            {
                if (mainInstrument == null)
                    return 0;
                else
                    return mainInstrument.HoldMarginCallSize10;
            }
            set
            {
            }
        }

        public float HoldMarginCallSize25
        {
            get
            {
                if (mainInstrument == null)
                    return 0;
                else
                    return mainInstrument.HoldMarginCallSize25;
            }
            set
            {
            }
        }

        public float HoldMarginCallSize50
        {
            get
            {
                if (mainInstrument == null)
                    return 0;
                else
                    return mainInstrument.HoldMarginCallSize50;
            }
            set
            {
            }
        }

        public float InitMarginCallSize
        {
            get
            {
                if (mainInstrument == null)
                    return 0;
                else
                    return mainInstrument.InitMarginCallSize;
            }
            set
            {
            }
        }

        public float InitMarginCallSize10
        {
            get
            {
                if (mainInstrument == null)
                    return 0;
                else
                    return mainInstrument.InitMarginCallSize10;
            }
            set
            {
            }
        }

        public float InitMarginCallSize25
        {
            get
            {
                if (mainInstrument == null)
                    return 0;
                else
                    return mainInstrument.InitMarginCallSize25;
            }
            set
            {
            }
        }

        public float InitMarginCallSize50
        {
            get
            {
                if (mainInstrument == null)
                    return 0;
                else
                    return mainInstrument.InitMarginCallSize50;
            }
            set
            {
            }
        }

        /// <summary>
        /// All four symbol-kind checks return false, whatever the members are.
        /// </summary>
        public bool isForexSymbol()
        {
            return false;
        }

        public bool isFutureOrOption()
        {
            return false;
        }

        public bool isFutureSymbol()
        {
            return false;
        }

        public bool isOptionSymbol()
        {
            return false;
        }

        public bool IsSubscribed()
        {
            // True if any member is subscribed; an empty group returns false.
            lock (instruments)
            {
                foreach (IInstrument instrc in instruments)
                {
                    if (instrc.IsSubscribed())
                        return true;
                }
                return false;
            }
        }

        public bool IsTradable
        {
            get
            {
                // Tradable only when every member is tradable; an empty group returns true because
                // the loop finds no member to reject.
                lock (instruments)
                {
                    foreach (IInstrument instrc in instruments)
                    {
                        if (!instrc.IsTradable)
                            return false;
                    }
                    return true;
                }
            }
            set
            {
                // Pushes the value to each current member; instruments added by a later Create are
                // not affected.
                lock (instruments)
                {
                    foreach (IInstrument instrc in instruments)
                    {
                        instrc.IsTradable = value;
                    }
                }
                    
            }

        }

        public Quote1Message LastQuote
        {
            get
            {
                // The last Quote1Message received through newQuote; null until one arrives.
                return lastQuote;
            }
        }

        public String locked
        {
            get
            {
                if (mainInstrument == null)
                    return "";
                else
                    return mainInstrument.locked;
            }
            set
            {
            }
        }

        public int LotSize
        {
            get
            {
                // Largest member lot size, never below 1. For example, members with 100 and 1000
                // give 1000, and an empty group gives 1.
                int val = 1;
                lock (instruments)
                {
                    foreach (IInstrument instrc in instruments)
                    {
                        if (instrc.LotSize > val)
                            val = instrc.LotSize;
                    }
                }
                return val;
            }
        }

        public int LotSizeBets
        {
            get
            {
                // Uses the same max-with-floor-1 rule as LotSize; the setter writes one value to
                // every member, and LotSizeOptions works the same way.
                int val = 1;
                lock (instruments)
                {
                    foreach (IInstrument instrc in instruments)
                    {
                        if (instrc.LotSizeBets > val)
                            val = instrc.LotSizeBets;
                    }
                    return val;
                }
            }
            set
            {
                lock (instruments)
                {
                    foreach (IInstrument instrc in instruments)
                    {
                        instrc.LotSizeBets = value;
                    }
                }
            }
        }

        public int LotSizeOptions
        {
            get
            {
                int val = 1;
                lock (instruments)
                {
                    foreach (IInstrument instrc in instruments)
                    {
                        if (instrc.LotSizeOptions > val)
                            val = instrc.LotSizeOptions;
                    }
                    return val;
                }
            }
            set
            {
                lock (instruments)
                {
                    foreach (IInstrument instrc in instruments)
                    {
                        instrc.LotSizeOptions = value;
                    }
                }
            }
        }

        public float Low
        {
            get
            {
                return 0;
            }
            set
            {
            }
        }

        public double MinDelta
        {
            get
            {
                // An empty group returns 1.0 instead of the double.MaxValue seed.
                if (instruments.Count == 0)
                    return 1.0;
                // Otherwise returns the smallest member MinDelta; for example, 0.01 and 0.0001
                // give 0.0001.
                double val = double.MaxValue;
                lock (instruments)
                {
                    foreach (IInstrument instrc in instruments)
                    {
                        if (val > instrc.MinDelta)
                            val = instrc.MinDelta;
                    }
                }
                return val;
            }
        }

        public String Name
        {
            get
            {
                // Reads and writes the group name held by the base class; ToString, FullName and
                // the indexer fallback return the same field.
                return FName;
            }
            set
            {
                FName = value;
            }
        }

        public float Open
        {
            get
            {
                return 0;
            }
            set
            {
            }
        }

        /// <summary>
        /// The explicit accessors combine handlers under lock(this). Each member's Update is wired
        /// to OnUpdate, which re-raises this event.
        /// </summary>
        public event System.EventHandler Update
        {
            add
            {
                lock (this)
                {
                    updateHandler += value;
                }
            }
            remove
            {
                lock (this)
                {
                    updateHandler -= value;
                }
            }

        }

        /// <summary>
        /// Replaces the sender with the group itself, so listeners cannot tell which member
        /// changed; the event args pass through unchanged.
        /// </summary>
        protected void OnUpdate(Object sender, System.EventArgs e)
        {
            if (updateHandler != null)
                updateHandler(this, e);
        }

        /// <summary>
        /// Instrument messages are ignored; group properties come only from the members.
        /// </summary>
        public void UpdateByMessage(InstrumentMessage mess)
        {
        }

        public float PointSize
        {
            get
            {
                // The smallest member point size. There is no empty-group case here, so an empty
                // group returns float.MaxValue.
                float val = float.MaxValue;
                lock (instruments)
                {
                    foreach (IInstrument instrc in instruments)
                    {
                        if (val > instrc.PointSize)
                            val = instrc.PointSize;
                    }
                }
                return val;
            }
            set
            {
            }
        }

        public float roundPrice(float price)
        {
            // With no main instrument, prices and profits pass through unrounded.
            if (mainInstrument == null)
                return price;
            else
                return mainInstrument.roundPrice(price);
        }

        public float roundProfit(float sum)
        {
            if (mainInstrument == null)
                return sum;
            else
                return mainInstrument.roundProfit(sum);
        }
     
        public List<String> RoutesAllowedArray
        {
            get
            {
                // The union of the members' allowed routes, in first-seen order. For example,
                // [A,B] and [B,C] give [A,B,C]. A new list is built on each read.
                List<String> rs = new List<String>();
                lock (instruments)
                {
                    foreach (IInstrument instrc in instruments)
                    {
                        List<String> rswork = instrc.RoutesAllowedArray;
                        foreach (String r in rswork)
                        {
                            if (!rs.Contains(r))
                                rs.Add(r);
                        }
                    }
                }
                return rs;
            }

        }

        public String RoutesSupported
        {
            get
            {
                // Comes only from the main instrument, unlike the union built in
                // RoutesAllowedArray.
                if (mainInstrument == null)
                    return "";
                else
                    return mainInstrument.RoutesSupported;
            }
            set
            {
            }
        }

        public float StrikeIncrement
        {
            get
            {
                if (mainInstrument == null)
                    return 0;
                else
                    return mainInstrument.StrikeIncrement;
            }
            set
            {
            }
        }

        public float SwapBuy
        {
            get
            {
                if (mainInstrument == null)
                    return 0;
                else
                    return mainInstrument.SwapBuy;
            }
            set
            {
            }
        }

        public float SwapSell
        {
            get
            {
                if (mainInstrument == null)
                    return 0;
                else
                    return mainInstrument.SwapSell;
            }
            set
            {
            }
        }

        public int TypeId
        {
            get
            {
                if (mainInstrument == null)
                    return 0;
                else
                    return mainInstrument.TypeId;
            }
            set
            {
            }
        }

        public float Volume
        {
            get
            {
                if (mainInstrument == null)
                    return 0;
                else
                    return mainInstrument.Volume;
            }
            set
            {
            }
        }

        public FieldType FieldType
        {
            get
            {
                // LastPrice is the fallback field type when no main instrument is set.
                if (mainInstrument == null)
                    return FieldType.LastPrice;
                else
                    return mainInstrument.FieldType;
            }
        }

        public String ConstExp2
        {
            get
            {
                // Falls back to an empty string, unlike Exp2, which falls back to "USD".
                if (mainInstrument == null)
                    return "";
                else
                    return mainInstrument.ConstExp2;
            }
        }

        public Quote1Message FirstQuote
        {
            get
            {
                // The first Quote1Message seen by newQuote; once set, it is never replaced in this
                // class.
                return firstQuote;
            }
        }

        /// <summary>
        /// Joins the member company names with ", " and then removes the last two characters. For
        /// example, names X and Y build "X, Y, " and return "X, Y". An empty group returns an empty
        /// string.
        /// </summary>
        public string getCompanyName()
        {
            string s = "";
            lock (instruments)
            {
                foreach (IInstrument instrc in instruments)
                {
                    s = s + instrc.getCompanyName() + ", ";
                }
            }
            if (s.Length > 2)
                s = s.Remove(s.Length - 2);
            return s;
        }

        /// <summary>
        /// Uses the same joining rule as getCompanyName, applied to each member's market.
        /// </summary>
        public string getMarket()
        {
            string s = "";
            lock (instruments)
            {
                foreach (IInstrument instrc in instruments)
                {
                    s = s + instrc.getMarket() + ", ";
                }
            }
            if (s.Length > 2)
                s = s.Remove(s.Length - 2);
            return s; 
        }

        public int SortId
        {
            get
            {
                // The value -1 means there is no explicit sort id: the main instrument's SortId is
                // used, or -1 when there is no main instrument. Setting -1 restores this fallback.
                if (sortId != -1)
                    return sortId;
                else if (mainInstrument != null)
                    return mainInstrument.SortId;
                else
                    return -1;
            }
            set
            {
                sortId = value;
            }
        }

        /* IQuoteListener Members */

        public void newQuote(QuoteMessage message)
        {
            // Only Quote1Message is kept; other quote types are dropped. firstQuote is written
            // once, while lastQuote is replaced on every call.
            Quote1Message mess = message as Quote1Message;
            if (mess == null)
                return;
            if (firstQuote == null)
                firstQuote = mess;
            lastQuote = mess;
            
        }

        /// <summary>
        /// Stops listening to the multi cache and detaches from every member. The members stay
        /// with the multi cache that owns them.
        /// </summary>
        public override void Dispose()
        {
            // Unregistering first stops the multi cache from calling newMessage; the reference is
            // then cleared.
            if (FMultiCache != null)
            {
                FMultiCache.RemoveListener((IMessageListener)this);
            }
            FMultiCache = null;
            
            // Clear unhooks OnUpdate from each member and empties the list.
            Clear();
        }

        /// <summary>
        /// Builds one combined quote from the latest quote of each of the first Count members and
        /// publishes it to the multi cache under the group name. A non-null message is the quote
        /// that triggered the call.
        /// </summary>
        private void RecalculateQuote(Message message)
        {
            // Count, from the base class, must be at least 1 and no larger than the number of
            // resolved members, because the loops below index members by it. For example, Count 3
            // with only two resolved members returns here.
            if (Count == 0 || Count > instruments.Count)
                return;
            
            Quote1Message mess = message as Quote1Message;

            Quote1Message[] arr = new Quote1Message[Count];
            for (int i = 0; i < Count; i++)
            {
                // The triggering message replaces its own member's LastQuote, so the newest price
                // is used even if that member has not stored it yet. For example, with members A
                // and B and a new quote for B, arr becomes {A.LastQuote, message}.
                if (mess != null && instruments[i].Name == mess.Symbol)
                    arr[i] = mess;
                else
                    arr[i] = instruments[i].LastQuote;
            }

            for (int j = 0; j < Count; j++)
            {
                // Nothing is published until every member has at least one quote.
                if (arr[j] == null)
                    return;
            }
            // Each row is one member, in member order, holding ask, bid and last price in the
            // order GetArray receives them.
            double[][] data = new double[Count][];
            for (int k = 0; k < Count; k++)
            {
                data[k] = new double[3];
                data[k][0] = arr[k].Ask;
                data[k][1] = arr[k].Bid;
                data[k][2] = arr[k].LastPice;
            }

            // GetArray receives the rows and this group; its result is read back as ask, bid and
            // last at indexes 0, 1 and 2.
            double[] res = MultiCashItem.GetArray(data, this);
            Quote1Message quote = new Quote1Message();
            // Fields other than prices and symbol are copied from the triggering quote, or from
            // the first member's quote when recalculating without one.
            if (mess != null)
            {
                mess.CopyMessageTo(quote);
            }
            else
            {
                arr[0].CopyMessageTo(quote);
            }

            quote.Ask = (float)res[0];
            quote.Bid = (float)res[1];
            quote.LastPice = (float)res[2];
            // The symbol is replaced by the group name, so the published quote belongs to the
            // group rather than to a member.
            quote.Symbol = FName;

            // Published under the vendor of FDataCache, which Create set from the main member or
            // from the multi cache.
            FMultiCache.newMessage(FDataCache.VendorName, quote);

        }

        public override void OnFormulaChanged()
        {
            // After the base class handles the change, the quote is rebuilt from the stored last
            // quotes, because no new message is involved.
            base.OnFormulaChanged();
            RecalculateQuote(null);

        }

        public override void OnSymbolsChanged()
        {
            // Runs the same recalculation as OnFormulaChanged; Create also calls this.
            base.OnSymbolsChanged();
            RecalculateQuote(null);
        }

        /* end of IQuoteListener Members */

        public void newMessage(Message message)
        {
            // Only a Quote1Message whose symbol is a key of FSymbols triggers recalculation; every
            // other message from the multi cache is ignored.
            if ((message is Quote1Message) && FSymbols.ContainsKey(((Quote1Message)message).Symbol))
                    RecalculateQuote(message);      
        }

        public override String ToString()
        {
            // Returns the group name, the same value as Name and FullName.
            return FName;
        }

        /* Fields */
        private EventHandler updateHandler;
        private Quote1Message firstQuote;
        private Quote1Message lastQuote;
        /// <summary>
        /// -1 is the unset value that the SortId getter checks before falling back to the main
        /// instrument.
        /// </summary>
        private int sortId = -1;

    }
}
