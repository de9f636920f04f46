/*
 * Formats an order Hashtable as one line of text, and a null table as "<None>".
 */
using System;
using System.Collections;
using com.bravoro.zendetro.util;

namespace App.HashtableConverters
{
    /// <summary>One-line text of an order parameter table (side, amount, symbol, type, price).</summary>
    internal partial class HashtableSummaryConverter
    {
        public static string GetSummary(Hashtable order)
        {
            if (order == null)
                return "<None>";
            string side = order["lBuySell"] is int && (int)order["lBuySell"] == Const.VALUE_BUY ? "Buy" : "Sell";
            string text = side + " " + order["lVolume"] + " " + order["bstrSymbol"];
            // The type and price are added only when they have the expected type, and a zero price
            // is left out. Side buy, lVolume 100, bstrSymbol "X", no type and dPrice 0 give "Buy
            // 100 X".
            if (order["lOrdType"] is int)
                text += " " + Const.getOrderTypeStr((int)order["lOrdType"]);
            if (order["dPrice"] is double && (double)order["dPrice"] != 0)
                text += " @ " + order["dPrice"];
            return text;
        }
    }
}
