namespace Integral
{
    /// <summary>The terminal's side codes (the same as TTMsgProcessor maps to FIX side 1 and 2).</summary>
    public enum EnumOrderSide
    {
        BUY = 10000,
        SELL = 10001
    }

    /// <summary>The terminal's order type codes IntegralMsgProcessor checks (as TTMsgProcessor.GetOrderType maps them).</summary>
    public enum EnumOrderType
    {
        MARKET = 10031,
        STOPLIMIT = 10033
    }
}
