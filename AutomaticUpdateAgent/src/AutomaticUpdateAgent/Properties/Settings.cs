/*
 * Holds the single application settings instance, wrapped by Synchronized so that threads can
 * share it.
 */
using System.Configuration;

namespace AutomaticUpdateAgent.Properties
{
    internal sealed class Settings : ApplicationSettingsBase
    {
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }
    }
}
