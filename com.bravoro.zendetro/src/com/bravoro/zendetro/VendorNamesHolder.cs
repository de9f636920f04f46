/*
 * Maps each VendorStreamType to one vendor name and resolves names with fallbacks: a lookup for a
 * type without its own entry falls back to the order stream's vendor. A main vendor is chosen in
 * the order order stream, quote stream, history stream.
 */
using System;
using System.Collections.Generic;
using com.bravoro.zendetro.commons.connection;

namespace com.bravoro.zendetro
{
    /// <summary>
    /// Summary description for VendorNamesHolder.
    /// </summary>
    public class VendorNamesHolder
    {
        public const string VENDOR_NAME_AUTO = "__AUTO__";
        public const string VENDOR_NAME_DEFAULT = "__DEFAULT__";
        /// <summary>
        /// Holds at most one name per stream type, because AddVendorName overwrites through the
        /// indexer.
        /// </summary>
        private Dictionary<VendorStreamType, String> vendorNames;

        public VendorNamesHolder() {
            vendorNames = new Dictionary<VendorStreamType, string>(3);
        }

        public void AddVendorName( string name, VendorStreamType type) {
            vendorNames[type] = name;
        }

        public void RemoveVendorName(VendorStreamType type) {
            vendorNames.Remove(type);
        }

        /// <summary>
        /// Returns null when empty, or when neither the type nor OrderStream has a name.
        /// </summary>
        public String GetVendorName( VendorStreamType type) {
            if(vendorNames.Count == 0) return null;
            if(vendorNames.ContainsKey(type)) return vendorNames[type];
            else if(vendorNames.ContainsKey(VendorStreamType.OrderStream)) return vendorNames[VendorStreamType.OrderStream];
            return null;
        }
        /// <summary>
        /// If the map is not empty but holds none of the order, quote or history types, the last
        /// line throws KeyNotFoundException.
        /// </summary>
        public String GetMainVendorName() {
            if(vendorNames.Count == 0) return null;
            if(vendorNames.ContainsKey(VendorStreamType.OrderStream)) {
                return vendorNames[VendorStreamType.OrderStream];
            }
            if(vendorNames.ContainsKey(VendorStreamType.QuoteStream)) {
                return vendorNames[VendorStreamType.QuoteStream];
            }
            return vendorNames[VendorStreamType.HistoryStream];
        }
        /// <summary>
        /// Searches the values, not the keys, with the default case-sensitive string comparison.
        /// </summary>
        public bool CheckVendor(String vendor) {
            return vendorNames.ContainsValue(vendor);
        }
    }
}
