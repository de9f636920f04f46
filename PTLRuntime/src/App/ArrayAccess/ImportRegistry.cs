/*
 * Keeps import descriptors keyed by string, along with a list of search directories; both are
 * built when the registry is constructed.
 */
namespace App.ArrayAccess {
    internal partial class ImportRegistry {
        private System.Collections.Generic.List<string> searchDirectories;
        private System.Collections.Generic.Dictionary<string,Caching.ImportDescriptor> descriptors;
        internal ImportRegistry() {
            descriptors = new System.Collections.Generic.Dictionary<string,Caching.ImportDescriptor>();
            searchDirectories = CreateSearchDirectories();
        }
    }
}
