/*
 * Describes a connection type for display. Create maps a type string through GetBrokers to a
 * Brokers value, then builds an instance holding that string and the broker's enabled and disabled
 * logos. The constructor is private, so Create is the only way to get an instance. Unknown strings
 * map to Brokers.NEW with the neutral logos. "TESTER" and "OFFLINELOADER" map to Brokers.None, for
 * which Create returns null, so callers must check for null.
 */
using System.Drawing;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.gui.screen
{
    public class ConnectionInfo
    {
        /// <summary>
        /// Holds the type string passed to Create, not a user-entered name.
        /// </summary>
        public string Name = "";
        /// <summary>
        /// Nothing here sets it, so it stays empty unless a caller assigns it.
        /// </summary>
        public string Description = "";
        private Brokers fBroker = Brokers.Protrader;
        public System.Drawing.Image Logo;
        public System.Drawing.Image LogoDisable;
        /// <summary>
        /// Only two cases in Create set this to true; every other broker leaves it false.
        /// </summary>
        public bool OnlyOneInstance = false;

        private ConnectionInfo(string name, Image logo, Image logoDisable, Brokers broker) 
        {
            Name = name;
            Logo = logo;
            LogoDisable = logoDisable;
            fBroker = broker;
        }

        /// <summary>
        /// Every call loads two images from resources and returns a new instance, or null when the
        /// broker is None.
        /// </summary>
        public static ConnectionInfo Create(string text) {
            Brokers broker = Brokers.None;
            broker = GetBrokers(text);
            ConnectionInfo ci = null;

            // The neutral logo pair serves several cases, including both PFSX types, NEW, HotSpot
            // and DDE, so these connections look the same.
            switch (broker)
            {
                case Brokers.Yahoo:
                    // This case, like the one at the Google value, sets OnlyOneInstance.
                    ci = new ConnectionInfo(text, util.Resources.getBmp("resources.main.BrokersLogo.yahooLogo.gif"), util.Resources.getBmp("resources.main.BrokersLogo.yahooLogoDisable.gif"), broker);
                    ci.OnlyOneInstance = true;
                    return ci;
                case Brokers.TT:
                    return new ConnectionInfo(text, util.Resources.getBmp("resources.main.BrokersLogo.ttLogo.gif"), util.Resources.getBmp("resources.main.BrokersLogo.ttLogoDisable.gif"), broker);
                case Brokers.FORECAST:
                    return new ConnectionInfo(text, util.Resources.getBmp("resources.main.BrokersLogo.4castLogo.gif"), util.Resources.getBmp("resources.main.BrokersLogo.4castLogoDisable.gif"), broker);
                case Brokers.Protrader:
                    return new ConnectionInfo(text, util.Resources.getBmp("resources.main.BrokersLogo.neutral.gif"), util.Resources.getBmp("resources.main.BrokersLogo.neutralDisable.gif"), broker);
                case Brokers.Protrader2:
                    return new ConnectionInfo(text, util.Resources.getBmp("resources.main.BrokersLogo.neutral.gif"), util.Resources.getBmp("resources.main.BrokersLogo.neutralDisable.gif"), broker);
                case Brokers.Emulator:
                    // The emulator uses the same image for both its enabled and disabled states.
                    return new ConnectionInfo(text, util.Resources.getBmp("resources.main.BrokersLogo.emulatorLogo.gif"), util.Resources.getBmp("resources.main.BrokersLogo.emulatorLogo.gif"), broker);                
                case Brokers.AmeriTrade:
                    return new ConnectionInfo(text, util.Resources.getBmp("resources.main.BrokersLogo.ameritradeLogo.gif"), util.Resources.getBmp("resources.main.BrokersLogo.ameritradeLogoDisable.gif"), broker);
                case Brokers.Google:
                    ci = new ConnectionInfo(text, util.Resources.getBmp("resources.main.BrokersLogo.googleLogo.gif"), util.Resources.getBmp("resources.main.BrokersLogo.googleLogoDisable.gif"), broker);
                    ci.OnlyOneInstance = true;
                    return ci;
                case Brokers.InteractiveBrokers:
                    return new ConnectionInfo(text, util.Resources.getBmp("resources.main.BrokersLogo.interactiveBrokersLogo.gif"), util.Resources.getBmp("resources.main.BrokersLogo.interactiveBrokersLogoDisable.gif"), broker);
                // The three MIROLIA variants share one logo pair.
                case Brokers.MIROLIA_SDK:
                case Brokers.MIROLIA_DIRECT:
                case Brokers.MIROLIA_II:
                    return new ConnectionInfo(text, util.Resources.getBmp("resources.main.BrokersLogo.miroliaLogo.gif"), util.Resources.getBmp("resources.main.BrokersLogo.miroliaLogoDisable.gif"), broker);
                case Brokers.IQF:
                    return new ConnectionInfo(text, util.Resources.getBmp("resources.main.BrokersLogo.iqfeedLogo.gif"), util.Resources.getBmp("resources.main.BrokersLogo.iqfeedLogoDisable.gif"), broker);
                case Brokers.Prinobex:
                    return new ConnectionInfo(text, util.Resources.getBmp("resources.main.BrokersLogo.prinobexLogo.gif"), util.Resources.getBmp("resources.main.BrokersLogo.prinobexLogoDisable.gif"), broker);
                case Brokers.PatSystems:
                    return new ConnectionInfo(text, util.Resources.getBmp("resources.main.BrokersLogo.patSystemsLogo.gif"), util.Resources.getBmp("resources.main.BrokersLogo.patSystemsLogoDisable.gif"), broker);
                case Brokers.OANDA:
                    return new ConnectionInfo(text, util.Resources.getBmp("resources.main.BrokersLogo.oandaLogo.gif"), util.Resources.getBmp("resources.main.BrokersLogo.oandaLogoDisable.gif"), broker);
                case Brokers.Integral:
                    return new ConnectionInfo(text, util.Resources.getBmp("resources.main.BrokersLogo.integralLogo.gif"), util.Resources.getBmp("resources.main.BrokersLogo.integralLogoDisable.gif"), broker);
                // Returns null for the testing and offline-loader strings.
                case Brokers.None:
                    return null;
                case Brokers.NEW:
                    return new ConnectionInfo(text, util.Resources.getBmp("resources.main.BrokersLogo.neutral.gif"), util.Resources.getBmp("resources.main.BrokersLogo.neutralDisable.gif"), broker);
                case Brokers.HotSpot:
                    return new ConnectionInfo(text, util.Resources.getBmp("resources.main.BrokersLogo.neutral.gif"), util.Resources.getBmp("resources.main.BrokersLogo.neutralDisable.gif"), broker);
                case Brokers.DDE:
                    return new ConnectionInfo(text, util.Resources.getBmp("resources.main.BrokersLogo.neutral.gif"), util.Resources.getBmp("resources.main.BrokersLogo.neutralDisable.gif"), broker);
            }
            // Every value GetBrokers returns has a case above, so a Brokers value added to
            // GetBrokers without a case here would come back as null.
            return null;
        }

        /// <summary>
        /// Uses an exact, case-sensitive match with no trimming. "PFSX I" gives Protrader, but
        /// "pfsx i" or "PFSX I " falls to the default and gives NEW.
        /// </summary>
        public static Brokers GetBrokers(string str) {
            switch (str)
            {
                case "PFSX I":
                    return Brokers.Protrader;
                case "PFSX II":
                    return Brokers.Protrader2;
                case "EMULATOR":
                    return Brokers.Emulator;
                case "TT":
                    return Brokers.TT;
                case "4CAST":
                    return Brokers.FORECAST;
                case "Ameritrade":
                    return Brokers.AmeriTrade;
                case "InteractiveBrokers":
                    return Brokers.InteractiveBrokers;
                case "Yahoo!Finance":
                    return Brokers.Yahoo;
                case "GoogleFinance":
                    return Brokers.Google;
                case "MIROLIA SDK":
                    return Brokers.MIROLIA_SDK;
                case "MIROLIA Direct":
                    return Brokers.MIROLIA_DIRECT;
                case "MIROLIA II":
                    return Brokers.MIROLIA_II;
                case "IQF":
                    return Brokers.IQF;
                case "PRINOBEX":
                    return Brokers.Prinobex;
                case "PATS":
                    return Brokers.PatSystems;
                case "OANDA":
                    return Brokers.OANDA;
                // Both strings give None, so Create yields null for them instead of an entry.
                case "TESTER":
                case "OFFLINELOADER":
                    return Brokers.None;
                case "Hotspot FXi":
                    return Brokers.HotSpot;
                case "DDE":
                    return Brokers.DDE;
                case "Integral FX":
                    return Brokers.Integral;
                // Any string not listed still gets a ConnectionInfo, with the neutral logos.
                default:
                    return Brokers.NEW;
            }
        }

        /// <summary>
        /// Read-only and fixed at creation by Create.
        /// </summary>
        public Brokers Broker
        {
            get { return fBroker; }
        }

    }
}
