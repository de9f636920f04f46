/*
 * Keeps the symbol of a FIX 4.2 market-data message, which Name returns. The symbol comes from the
 * message's own Symbol field when that is set, or else from its first NoMDEntries group; the other
 * fields are not assigned here.
 */
using QuickFix;

namespace HotSpotFXVendor
{
    public class Instrument
    {
       public readonly string Symbol;
       public readonly string SecType;
       public readonly string Date;
       public readonly string LocalName;
       public readonly string Exchange;

       public string Name
       {
           get { return this.Symbol; }
       }

       public Instrument(QuickFix42.Message msg)
       {
           if (msg.isSetField(QuickFix.Fields.Tags.Symbol))
           {
               // A top-level Symbol wins, and the entry groups are then not read.
               this.Symbol = msg.getString(QuickFix.Fields.Tags.Symbol);               return;
           }

           if (msg.hasGroup(QuickFix.Fields.Tags.NoMDEntries))
           {
               QuickFix42.MarketDataSnapshotFullRefresh.NoMDEntries group = new QuickFix42.MarketDataSnapshotFullRefresh.NoMDEntries();
               // Group indices start at 1, so this reads the first entry. If neither source has a
               // symbol, Symbol stays null.
               msg.getGroup(1, group);
               this.Symbol = group.getField(QuickFix.Fields.Tags.Symbol).ToString();
           }

       }
    }
}
