/*
 * Format strings and message prefixes shared by the vendor code.
 */
namespace VeldeVo
{
    internal class VendorConstants
    {
        /// <summary>
        /// Composite format items: BreakAsk formats argument 0 and BreakBid argument 1 with five
        /// decimals, while FPriceFormat uses two.
        /// </summary>
        public const string BreakAsk = "{0:F5}";
        public const string BreakBid = "{1:F5}";
        public const string FPriceFormat = "{0:F2}";
        public const string OrderDoesNotExists = "ORDER_DOES_NOT_EXISTS_";
        public const string PositionNotOpened = "POSITION_WASNT_OPENED_";
        public const string VolumeIsNull = "VOLUME_IS_NULL_";
        public const string NoQuotes = "NO_QUOTES_";
        public const string ServerResponseQuoteOnly = "<accepted/>";
    }
}
