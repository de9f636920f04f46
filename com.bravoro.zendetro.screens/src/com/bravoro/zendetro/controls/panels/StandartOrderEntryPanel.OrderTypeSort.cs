using System;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.controls.panels
{
    /// <summary>
    /// The order of the order type buttons: market, limit and the stop types first, then the
    /// other types in the order of Const.allTypes.
    /// </summary>
    public partial class StandartOrderEntryPanel
    {
        private static readonly int[] leadingOrderTypes = new int[] {
            Const.VALUE_MARKET, Const.VALUE_LIMIT, Const.VALUE_STOP, Const.VALUE_STOP_MARKET,
            Const.VALUE_STOP_LIMIT, Const.VALUE_TRAILING_STOP };

        private static int GetOrderTypeSortIndex(int orderType)
        {
            int index = Array.IndexOf(leadingOrderTypes, orderType);
            if (index >= 0)
                return index;
            index = Array.IndexOf(Const.allTypes, orderType);
            return leadingOrderTypes.Length + (index >= 0 ? index : Const.allTypes.Length);
        }
    }
}
