/*
 * Records one import: library name, entry point name, whether it is a DLL, and its parameter
 * count. The empty constructor sets both names to empty strings, never null.
 */
namespace Caching {
    internal class ImportDescriptor {
        internal string EntryPointName;
        internal bool IsDll;
        internal string LibraryName;
        internal int ParamCount;
        internal ImportDescriptor(string libName, string name, bool isDll, int paramsCount) {
            EntryPointName = name;
            IsDll = isDll;
            LibraryName = libName;
            ParamCount = paramsCount;
        }
        internal ImportDescriptor() {
            LibraryName = "";
            EntryPointName = "";
        }
    }
}
