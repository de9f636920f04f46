namespace com.bravoro.zendetro.commons.connection
{
    /// <summary>
    /// The quote service numbers the terminal subscribes with, by the names HotspotQuoteItem uses:
    /// 1 gets the top-of-book Quote1Message, 2 the level-2 Quote2Message rows, 4 the Quote3Message
    /// (the same numbers TTVendor.QuoteItem checks).
    /// </summary>
    internal enum QuoteStreamServices
    {
        Snapshot = 1,
        Streaming = 2,
        Depth = 4
    }
}
