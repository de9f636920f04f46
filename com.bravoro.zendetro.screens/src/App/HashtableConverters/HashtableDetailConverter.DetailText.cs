/*
 * Formats a close-positions Hashtable as one line of text, and a null table as "<None>".
 */
using System;
using System.Collections;
using com.bravoro.zendetro.util;

namespace App.HashtableConverters
{
    /// <summary>One-line text of a close-positions parameter table (side, symbol, account).</summary>
    internal partial class HashtableDetailConverter
    {
        public static string GetDetail(Hashtable closePositions)
        {
            if (closePositions == null)
                return "<None>";
            // Only an int equal to Const.VALUE_BUY gives "Buy", and a missing, non-int or other
            // value gives "Sell". A buy of symbol "X" with no account reads "Buy X (ALL)".
            string side = closePositions["operation"] is int && (int)closePositions["operation"] == Const.VALUE_BUY ? "Buy" : "Sell";
            return side + " " + closePositions["symbol"] + " (" + (closePositions["account"] ?? "ALL") + ")";
        }
    }
}
