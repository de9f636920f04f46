/*
 * Holds one static, shared map from string keys to integer values; it is null until assigned.
 */
using System.Collections.Generic;

namespace YHOOVendor
{
    class FieldMap
    {
        internal static Dictionary<string, int> Fields;
    }
}
