/*
 * Lazily builds a single ResourceManager over this assembly's embedded resource set, and holds a
 * Culture value that callers pass on each string lookup.
 */
using System.Globalization;
using System.Resources;

namespace AutomaticUpdateAgent.Properties
{
    /// <summary>
    /// The agent's strings, embedded as AutomaticUpdateAgent.Properties.Resources.resources.
    /// </summary>
    internal class Resources
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new ResourceManager("AutomaticUpdateAgent.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        /// <summary>
        /// While this stays null, lookups use the current thread's UI culture.
        /// </summary>
        internal static CultureInfo Culture = null;
    }
}
