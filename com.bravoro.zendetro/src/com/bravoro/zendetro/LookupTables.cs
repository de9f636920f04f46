/*
 * Holds two static hashtables shared by all instances; both constructors are empty.
 */
namespace com.bravoro.zendetro {
    internal sealed class LookupTables {
        private static System.Collections.Hashtable firstTable;
        private static System.Collections.Hashtable secondTable;

        public LookupTables() {}
        static LookupTables() {}
    }
}
