/*
 * Hands out one lazily built shared instance whose GetString passes a key unchanged to the util
 * Resources lookup.
 */
namespace VELBEREL.Lokalizator
{
    public class Resources
    {
        private static Resources _instance;

        private Resources()
        {
            
        }

        public static Resources GetInstance()
        {
            // The first call creates the instance, and later calls return that same object.
            if (_instance != null) return _instance;
            _instance = new Resources();
            return _instance;
        }

        public string GetString(string what)
        {
            return com.bravoro.zendetro.util.Resources.getResource(what);
        }
    }
}
