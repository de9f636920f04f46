/*
 * Turns Integral FIX market data full-refresh snapshots for one symbol into the platform's quote
 * messages, and manages the FIX market data subscription behind them. newQuote walks each
 * snapshot's entries. It updates the top-of-book Fq1Msg from the first bid and the first ask, and
 * either sends or caches a depth message for each level, keyed by originator and position. The ask
 * and bid caches hold the previous snapshot's levels, so a level missing from the new snapshot can
 * be sent as closed. Subscribe and Unsubscribe track services in FSubscrServices: the first
 * service sends a FIX subscribe, and removing the last sends an unsubscribe that reuses the stored
 * request id.
 */
using System;
using System.Collections.Generic;
using QuickFix;
using com.bravoro.zendetro.message;
using TTVendor;
using com.bravoro.zendetro.util;

class IntegralQuoteItem : TTVendor.QuoteItem
{
    private String symbol;
    private String senderSubId;
    /// <summary>
    /// MDReqID (tag 262) of the current request, kept so the unsubscribe request carries the same
    /// id.
    /// </summary>
    private String requestId;

    /// <summary>
    /// QuoteEntryID (tag 299) of the first bid entry in the latest snapshot.
    /// </summary>
    private String bidEntryId;
    internal String GetBidEntryId()
    {
        return bidEntryId;
    }
    private String askEntryId;
    internal String GetAskEntryId()
    {
        return askEntryId;
    }

    /// <summary>
    /// Depth messages from the previous snapshot, keyed by MMID; they are filled only while service
    /// 2 is subscribed and are replaced at the end of each newQuote.
    /// </summary>
    private Dictionary<String, Quote2Message> askMessageCache;
    private Dictionary<String, Quote2Message> bidMessageCache;

    internal IntegralQuoteItem(String symbol, String senderSubId)
    {
        this.symbol = symbol;
        this.senderSubId = senderSubId;
        askMessageCache = new Dictionary<string, Quote2Message>();
        bidMessageCache = new Dictionary<string, Quote2Message>();
    }

    public override void newQuote(QuickFix.Message quote)
    {
        String symbol = quote.getString(55);
        // One message is reused for every entry, so a field an entry omits keeps the previous
        // entry's value: size when tag 271 is absent, and side for an entry type other than 0 or
        // 1.
        Quote2Message msg = new Quote2Message();
        Fq1Msg.Symbol = msg.Symbol = symbol;
        msg.MMID = "";
        Fq1Msg.Date = msg.cTime = msg.Time = quote.getHeader().getUtcTimeStamp(52);

        int bidPositions = 0;
        int askPositions = 0;
        Dictionary<String, Quote2Message> newBidMessages = new Dictionary<string, Quote2Message>();
        Dictionary<String, Quote2Message> newAskMessages = new Dictionary<string, Quote2Message>();

        bool sizeChanged = false;

        int entryCount = quote.getInt(268);
        // QuickFIX repeating groups are 1-based, so i starts at 1.
        for (int i = 1; i <= entryCount; i++)
        {
            QuickFix43.MarketDataSnapshotFullRefresh.NoMDEntries entries = new QuickFix43.MarketDataSnapshotFullRefresh.NoMDEntries();

            quote.getGroup((uint)i, entries);
            msg.Price = (float)Utils.ParseDouble(entries.getField(270));
            String entryType = entries.getField(269);
            // FIX MDEntryType 0 is a bid and 1 is an offer; they map to Side 2 and Side 1 here.
            if (entryType == "0")
            {
                msg.Side = 2;
            }
            else if (entryType == "1")
            {
                msg.Side = 1;
            }
            if (entries.isSetField(271))
            {
                msg.Size = int.Parse(entries.getField(271));
            }
            // A QuoteCondition (tag 276) of "B" marks the entry closed.
            msg.Closed = entries.getField(276) == "B" ? true : false;

            if (msg.Side == 1)
            {
                askPositions++;
                // MMID joins MDEntryOriginator (tag 282) with the entry's rank among asks. For
                // example, the third ask entry from originator LP1 gives "LP1:3", so the same rank
                // maps to the same key across snapshots.
                msg.MMID = entries.getField(282) + ":" + askPositions;
                if (askPositions == 1)
                {
                    // Only the first entry on each side is top of book. sizeChanged becomes true
                    // if its size or price differs from what Fq1Msg held, and that gates the
                    // Quote1Message sent at the end.
                    sizeChanged |= (Fq1Msg.AskSize != msg.Size) || (Fq1Msg.Ask != msg.Price);
                    Fq1Msg.AskSize = msg.Size;
                    Fq1Msg.Ask = msg.Price;
                    askEntryId = entries.getField(299);
                }
            }
            else
            {
                bidPositions++;
                msg.MMID = entries.getField(282) + ":" + bidPositions;
                if (bidPositions == 1)
                {
                    sizeChanged |= (Fq1Msg.BidSize != msg.Size) || (Fq1Msg.Bid != msg.Price);
                    Fq1Msg.BidSize = msg.Size;
                    Fq1Msg.LastPice = Fq1Msg.Bid = msg.Price;
                    bidEntryId = entries.getField(299);
                }
            }

            // While nobody is subscribed to depth, each level's latest entry on each side is kept
            // so it can be replayed when a depth subscription starts.
            if (FSubscrServices.Contains(2))
            {
                Quote2Message cacheMsg = new Quote2Message();
                // A copy is stored and sent because msg is overwritten by the next entry.
                msg.CopyMessageTo(cacheMsg);

                if (msg.Side == 2)
                {
                    newBidMessages[msg.MMID] = cacheMsg;
                }
                else
                {
                    newAskMessages[msg.MMID] = cacheMsg;
                }
                OnMessageRecieve(cacheMsg);
            }
            else
            {
                Quote2Message cacheMsg = new Quote2Message();
                msg.CopyMessageTo(cacheMsg);
                CacheDepth(cacheMsg);
            }
        }

        // Levels missing from this snapshot are marked closed with price 0 and sent on again to
        // depth subscribers.
        foreach (String mmid in askMessageCache.Keys)
        {
            if (!newAskMessages.ContainsKey(mmid))
            {
                askMessageCache[mmid].Closed = true;
                askMessageCache[mmid].Price = 0;
                if (FSubscrServices.Contains(2))
                {
                    OnMessageRecieve(askMessageCache[mmid]);
                }
            }
        }

        // This snapshot's levels are swapped in only after the old ones have been compared against
        // them.
        askMessageCache = newAskMessages;

        foreach (String mmid in bidMessageCache.Keys)
        {
            if (!newBidMessages.ContainsKey(mmid))
            {
                bidMessageCache[mmid].Closed = true;
                bidMessageCache[mmid].Price = 0;
                if (FSubscrServices.Contains(2))
                {
                    OnMessageRecieve(bidMessageCache[mmid]);
                }
            }
        }

        bidMessageCache = newBidMessages;

        if (FSubscrServices.Contains(1))
        {
            if (sizeChanged)
            {
                // A fresh Quote1Message filled from Fq1Msg is sent, not Fq1Msg itself.
                Quote1Message fq1Msg = new Quote1Message();
                Fq1Msg.CopyMessageTo(fq1Msg);
                OnMessageRecieve(fq1Msg);
            }
        }
    }

    void SubscribeMarket(Boolean isSubscribe)
    {
        QuickFix43.MarketDataRequest msg = new QuickFix43.MarketDataRequest();

        msg.setString(50, senderSubId);
        // Tag 146 NoRelatedSym is 1, since the request carries one symbol group.
        msg.setInt(146, 1);
        msg.setString(128, "");

        QuickFix43.MarketDataRequest.NoRelatedSym group = new QuickFix43.MarketDataRequest.NoRelatedSym();
        group.setField(new StringField(55, symbol));
        // Product (tag 460) 4 is currency; 263 '1' asks for a snapshot plus updates and '2'
        // disables; MarketDepth (264) 0 is the full book; MDUpdateType (265) 0 is full refresh.
        group.setField(new IntField(460, 4));
        // Each subscribe draws a new MDReqID. An unsubscribe reuses the stored id so it cancels
        // that request, and draws a new one only if none was ever issued.
        if (isSubscribe || requestId == null)
        {
            requestId = GetNextId().ToString();
        }
        group.setField(new StringField(262, requestId));
        group.setField(new CharField(263, isSubscribe ? '1' : '2'));
        group.setField(new IntField(264, 0));
        group.setField(new IntField(265, 0));
        char[] entryTypes = new char[] { '0', '1' };
        group.setField(new IntField(267, entryTypes.Length));
        QuickFix43.MarketDataRequest.NoMDEntryTypes entryTypesGroup = new QuickFix43.MarketDataRequest.NoMDEntryTypes();
        for (int i = 0; i < entryTypes.Length; ++i)
        {
            // The same group object is refilled and added once for each entry type, requesting
            // bids (0) and offers (1).
            entryTypesGroup.set(new MDEntryType(entryTypes[i]));
            group.addGroup(entryTypesGroup);
        }
        msg.addGroup(group);

        OnMessageSend(msg);
    }

    public override void Subscribe(int service)
    {
        // The FIX request goes out only when the first service arrives; later services share it.
        if (FSubscrServices.Count == 0)
        {
            SubscribeMarket(true);
        }
        if (service == 2)
        {
            // A new depth subscriber first gets the cached levels from Fq2MsgCache.
            foreach (Quote2Message msg in Fq2MsgCache)
            {
                OnMessageRecieve(msg);
            }
        }
        if (!FSubscrServices.Contains(service))
        {
            FSubscrServices.Add(service);
        }
    }

    /// <summary>The services still subscribed; Integral sends no security definitions, so Count stays 0.</summary>
    internal int ServiceCount
    {
        get { return FSubscrServices.Count; }
    }

    public override void Unsubscribe(int service)
    {
        if (FSubscrServices.Contains(service))
        {
            FSubscrServices.Remove(service);
        }
        // Once no service remains, the FIX market data request is cancelled.
        if (FSubscrServices.Count == 0)
        {
            SubscribeMarket(false);
        }
    }
}
