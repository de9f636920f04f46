/*
 * Names the FIX field tag numbers that Instrument and QuoteItem read and write, so field access
 * uses names instead of bare numbers. Most follow the FIX 4.2 tag numbering.
 */
namespace TTVendor
{
    internal static class Tags
    {
        public const int Currency = 15;
        public const int SecurityID = 48;
        public const int SendingTime = 52;
        public const int Symbol = 55;
        public const int NoRelatedSym = 146;
        public const int SecurityType = 167;
        public const int MaturityMonthYear = 200;
        public const int PutOrCall = 201;
        public const int StrikePrice = 202;
        public const int SecurityExchange = 207;
        public const int MDReqID = 262;
        public const int SubscriptionRequestType = 263;
        public const int MarketDepth = 264;
        public const int MDUpdateType = 265;
        public const int AggregatedBook = 266;
        public const int NoMDEntryTypes = 267;
        public const int NoMDEntries = 268;
        public const int MDEntryType = 269;
        public const int MDEntryPx = 270;
        public const int MDEntrySize = 271;
        public const int MDUpdateAction = 279;
        public const int MDEntryPositionNo = 290;
        public const int TotalVolumeTraded = 387;
        /// <summary>
        /// TickSize, PointValue and HighPrice lie outside the standard FIX tags and are custom
        /// fields read from the security definitions.
        /// </summary>
        public const int TickSize = 16452;
        public const int PointValue = 16454;
        public const int HighPrice = 16458;
    }
}
