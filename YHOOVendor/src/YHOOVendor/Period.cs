/*
 * Lists the chart history periods: day, week, month, and dividends.
 */
namespace YHOOVendor
{
    internal enum Period
    {
        Day,
        Week,
        Month,
        Dividents
    }
}
