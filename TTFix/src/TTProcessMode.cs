namespace TTVendor
{
    /// <summary>
    /// The stream role passed to the processor's constructor: 1 quotes, 2 orders, 4 history (as
    /// the "TT" VendorServices passes them).
    /// </summary>
    public enum TTProcessMode
    {
        Quote = 1,
        Order = 2,
        History = 4
    }
}
