// Stand-in: the QuickFIX/n-style tag numbers (QuickFix.Fields.Tags) the FIX vendors use.
namespace QuickFix.Fields
{
    /// <summary>
    /// Holds only these tag numbers; QuickFIX/n's Tags class defines a constant for every FIX
    /// field.
    /// </summary>
    public static class Tags
    {
        public const int BeginString = 8;
        public const int MsgType = 35;
        public const int SenderSubID = 50;
        public const int SendingTime = 52;
        public const int Symbol = 55;
        public const int Text = 58;
        public const int OnBehalfOfSubID = 116;
        public const int NoRelatedSym = 146;
        public const int SecurityType = 167;
        public const int MDReqID = 262;
        public const int SubscriptionRequestType = 263;
        public const int MarketDepth = 264;
        public const int NoMDEntryTypes = 267;
        public const int NoMDEntries = 268;
        public const int MDEntryType = 269;
        public const int MDEntryPx = 270;
        public const int MDEntrySize = 271;
        public const int Username = 553;
        public const int Password = 554;
        public const int StartDate = 916;
        public const int EndDate = 917;
    }
}
