/*
 * Extracts the identifying fields of one instrument from a FIX 4.2 market data message. It reads
 * them from the message body, or from the first NoMDEntries entry when the body carries no Symbol.
 * Name builds the same key as QuoteItem.GetSymbol, so quote entries can be matched to instrument
 * messages.
 */
using QuickFix42;

namespace TTVendor
{
    public class Instrument
    {
        public string Symbol;
        public string SecType;
        public string Date;
        public string LocalName;
        public string Exchange;

        /// <summary>
        /// For futures the maturity is appended, so two contracts of one symbol get distinct names;
        /// a future without a maturity gets just Symbol, because Date is then empty.
        /// </summary>
        public string Name
        {
            get
            {
                if (SecType == "FUT")
                {
                    return Symbol + Date;
                }
                return Symbol;
            }
        }

        public Instrument()
        {
        }

        public Instrument(Message msg)
            : this()
        {
            // If the message has neither a Symbol nor a NoMDEntries group, every field stays null.
            if (msg.isSetField(Tags.Symbol))
            {
                Symbol = msg.getString(Tags.Symbol);
                SecType = msg.getString(Tags.SecurityType);
                Date = msg.isSetField(Tags.MaturityMonthYear) ? msg.getString(Tags.MaturityMonthYear) : "";
                LocalName = msg.getString(Tags.SecurityID);
                Exchange = msg.getString(Tags.SecurityExchange);
            }
            else if (msg.hasGroup(Tags.NoMDEntries))
            {
                MarketDataSnapshotFullRefresh.NoMDEntries nomd = new MarketDataSnapshotFullRefresh.NoMDEntries();
                // grab the first entry in NoMDEntries
                msg.getGroup(1, nomd);
                Symbol = nomd.getField(Tags.Symbol).ToString();
                SecType = nomd.getField(Tags.SecurityType).ToString();
                // Whether a date is present is tested on the entry, and the value is read from
                // the entry.
                Date = nomd.isSetField(Tags.MaturityMonthYear) ? nomd.getField(Tags.MaturityMonthYear).ToString() : "";
                LocalName = nomd.getField(Tags.SecurityID).ToString();
                Exchange = nomd.getField(Tags.SecurityExchange).ToString();
            }
        }
    }
}
