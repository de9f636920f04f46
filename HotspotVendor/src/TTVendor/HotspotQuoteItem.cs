/*
 * Holds one subscribed symbol's market data. Each incoming snapshot becomes per-level depth rows,
 * a top-of-book quote and a depth summary, and each is sent to whichever services are subscribed.
 * Subscribe and Unsubscribe keep the set of services: the first service sends a market-data
 * request, and removing the last one sends the unsubscribe. Fq1Msg and Fq3Msg persist across
 * quotes, so each quote updates them in place and listeners receive copies.
 */
using System;
using System.Collections.Generic;
using System.IO;
using QuickFix;
using QuickFix42;
using com.bravoro.zendetro.message;
using acp = com.bravoro.zendetro;
using com.bravoro.zendetro.util;
using QBFX42=QuickFix42.MarketDataSnapshotFullRefresh;

namespace TTVendor
{
    internal class HotspotQuoteItem : QuoteItem
    {
        /// <summary>
        /// Symbol placed in every MarketDataRequest.
        /// </summary>
        string FSymbol;
        /// <summary>
        /// Id of the current request. Each subscribe sets it, and the unsubscribe reuses it.
        /// </summary>
        string FMDReqID;
        FileStream fs;

        internal HotspotQuoteItem(string symbol)
        {
            FSymbol = symbol;
        }
        #region Ovveridens

        /// <summary>
        /// Walks the entries in the given order, numbering levels from 1 on each side. Only the
        /// first bid and the first offer update Fq1Msg and Fq3Msg, and LastPice takes whichever of
        /// those two comes later.
        /// </summary>
        public override void newQuote(QuickFix.Message quote)
        {
            HotSpotFXVendor.Instrument FInst = new HotSpotFXVendor.Instrument((QuickFix42.Message)quote);
            string Fmmid = FInst.LocalName;
            int i = 0;
            int j = 0;
            int noEntries = quote.getInt(QuickFix.Fields.Tags.NoMDEntries);
            for (uint entryId = 0; entryId < noEntries; entryId++)
            {
                QBFX42.NoMDEntries FMDEntries = new QBFX42.NoMDEntries(); 
                // Group indices start at 1, so entry 0 reads group 1.
                quote.getGroup(entryId+1, FMDEntries);

                Quote2Message Fq2Msg = new Quote2Message();
                this.Fq1Msg.Symbol = this.Fq3Msg.Symbol = Fq2Msg.Symbol = FInst.Name;
                Fq2Msg.Source = FInst.Exchange;
                Fq2Msg.MMID = Fmmid;

                // The price is parsed as a double and narrowed to float.
                Fq2Msg.Price = (float)Utils.ParseDouble(FMDEntries.getField(QuickFix.Fields.Tags.MDEntryPx));
                string entryType = FMDEntries.getField(QuickFix.Fields.Tags.MDEntryType);
                // Types 0 and Y are bids and go to Side 1. Types 1 and Z are offers and go to Side
                // 2.
                if(entryType == "0" || entryType == "Y")
                {
                    Fq2Msg.Side = 1;
                }
                else if(entryType == "1" || entryType == "Z")
                {
                    Fq2Msg.Side = 2;
                }
                else if (entryType == "2")
                {
                    Fq3Msg.Price = Fq2Msg.Price;
                    continue;
                }
                else
                {
                    continue;
                }

                // Only the integer part of the size is kept, so "1500000.00" becomes 1500000. A
                // size beyond the int range throws. Without a size, Size keeps the value it had in
                // the new message.
                if (FMDEntries.isSetField(QuickFix.Fields.Tags.MDEntrySize))
                    Fq2Msg.Size = int.Parse(FMDEntries.getField(QuickFix.Fields.Tags.MDEntrySize).Split('.')[0]);


                // i counts bids and j counts offers separately. The second offer therefore gets
                // the suffix _2 even if bids came between the offers.
                if (Fq2Msg.Side == 2)
                {
                    j++;
                    Fq2Msg.MMID = Fq2Msg.MMID+"_"+j;

                    if (j == 1)
                    {
                        this.Fq1Msg.AskSize = Fq2Msg.Size;
                        this.Fq1Msg.LastPice = this.Fq1Msg.Ask = this.Fq3Msg.cAsk = Fq2Msg.Price;
                    }
                }
                else
                {
                    i++;
                    Fq2Msg.MMID = Fq2Msg.MMID+"_"+i;

                    if (i == 1)
                    {
                        this.Fq1Msg.BidSize = Fq2Msg.Size;
                        this.Fq1Msg.LastPice = this.Fq1Msg.Bid = this.Fq3Msg.cBid = Fq2Msg.Price;
                    }
                }
                // Each row is stamped with the message header's SendingTime.
                Fq2Msg.cTime = Fq2Msg.Time = quote.getHeader().getUtcTimeStamp(QuickFix.Fields.Tags.SendingTime);

                // Without a Streaming subscriber, each level's latest row on each side is cached so
                // it can be replayed when Streaming is subscribed.
                if (FSubscrServices.Contains((int)com.bravoro.zendetro.commons.connection.QuoteStreamServices.Streaming))
                {
                    Quote2Message LQ2 = new Quote2Message();
                    Fq2Msg.CopyMessageTo(LQ2);
                    OnMessageRecieve(LQ2);
                }
                else
                    CacheDepth(Fq2Msg);
            }
            this.Fq1Msg.Market = this.Fq3Msg.Exchange = FInst.Exchange;
            this.Fq3Msg.UTCTime = this.Fq1Msg.cTime = this.Fq1Msg.Date = quote.getHeader().getUtcTimeStamp(QuickFix.Fields.Tags.SendingTime);
            
            // Copies are sent because the next quote reuses and overwrites Fq1Msg and Fq3Msg.
            if (FSubscrServices.Contains((int)com.bravoro.zendetro.commons.connection.QuoteStreamServices.Snapshot))
            {
                Quote1Message LQ1 = new Quote1Message();
                this.Fq1Msg.CopyMessageTo(LQ1);
                this.OnMessageRecieve(LQ1);
            }

            if (FSubscrServices.Contains((int)com.bravoro.zendetro.commons.connection.QuoteStreamServices.Depth))
            {
                Quote3Message FfxQ3 = new Quote3Message();
                this.Fq3Msg.CopyMessageTo(FfxQ3);
                this.OnMessageRecieve(FfxQ3);
            }
        }

        /// <summary>
        /// Sends a single-symbol MarketDataRequest for full-book snapshots (depth 0) of entry types
        /// 0, 1, 2, 4 and 5. SubscriptionRequestType is 1 to subscribe and 2 to unsubscribe. Every
        /// subscribe gets a new MDReqID, which the unsubscribe names again.
        /// </summary>
        void setSubscribe(bool subscribe)
        {
            QuickFix42.MarketDataRequest LMarket = new QuickFix42.MarketDataRequest();
            LMarket.setInt(QuickFix.Fields.Tags.NoRelatedSym, 1);
            QuickFix42.MarketDataRequest.NoRelatedSym symbol = new QuickFix42.MarketDataRequest.NoRelatedSym();
            symbol.setField(new QuickFix.StringField(QuickFix.Fields.Tags.Symbol, FSymbol));
            // An unsubscribe with no earlier request still needs an id, so it gets a fresh one.
            if (subscribe || FMDReqID == null)
                FMDReqID = QuoteItem.GetNextId().ToString();
            symbol.setField(new QuickFix.StringField(QuickFix.Fields.Tags.MDReqID, FMDReqID)); 
            symbol.setField(new QuickFix.CharField(QuickFix.Fields.Tags.SubscriptionRequestType, subscribe?(char)'1':(char)'2'));
            symbol.setField(new QuickFix.IntField(QuickFix.Fields.Tags.MarketDepth, 0));
            char[] entry = { '0', '1', '2', '4', '5' };
            symbol.setField(new QuickFix.IntField(QuickFix.Fields.Tags.NoMDEntryTypes, entry.Length));
            QuickFix42.MarketDataRequest.NoMDEntryTypes LEntry = new QuickFix42.MarketDataRequest.NoMDEntryTypes();
            for (int i = 0; i < entry.Length; i++)
            {
                LEntry.set(new QuickFix.MDEntryType(entry[i]));
                symbol.addGroup(LEntry);
            }
            LMarket.addGroup(symbol);
            base.OnMessageSend(LMarket);
        }

        /// <summary>
        /// The first service added to an empty set sends the subscription. A Streaming subscriber
        /// first receives every cached depth row and is then added to the set. Adding a service
        /// that is already present changes nothing beyond that replay.
        /// </summary>
        public override void Subscribe(int service)
        {
            if (FSubscrServices.Count == 0)
            {
                setSubscribe(true);
            }
            if (service == (int)com.bravoro.zendetro.commons.connection.QuoteStreamServices.Streaming)
            {
                foreach (Quote2Message msg in this.Fq2MsgCache)
                {
                    this.OnMessageRecieve(msg);
                }
            }

            if (!FSubscrServices.Contains(service))
                FSubscrServices.Add(service);
        }

        /// <summary>
        /// When the set ends up empty, the unsubscribe request is sent. This happens even if the
        /// set was already empty.
        /// </summary>
        public override void Unsubscribe(int service)
        {
            if (FSubscrServices.Contains(service))
                FSubscrServices.Remove(service);
            if (FSubscrServices.Count == 0)
                setSubscribe(false);
        }

        #endregion
    }
}
