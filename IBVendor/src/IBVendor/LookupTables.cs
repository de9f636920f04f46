/*
 * Shared static tables, never created here, so both start null.
 */
using System.Collections.Generic;

namespace IBVendor
{
    class LookupTables
    {
        internal static Dictionary<string, int> Depth;
        internal static Dictionary<string, int> NameToCode;
    }
}
