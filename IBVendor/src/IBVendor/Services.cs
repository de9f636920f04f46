/*
 * Named integer codes for tick sides and bar load states, in two namespaces.
 */
namespace IBVendor
{
    class TickFlags
    {
        internal const int BidFlag = 1;
        internal const int AskFlag = 2;
        internal const int LastFlag = 3;
    }
}

namespace Brokerage.Bars
{
    class BarLoadState
    {
        internal const int Pending = 1;
        internal const int Loaded = 2;
        internal const int Failed = 3;
    }
}
