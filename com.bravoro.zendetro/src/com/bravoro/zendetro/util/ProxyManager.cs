/*
 * Reads and writes proxy settings stored as attributes of the first user element in an XML
 * configuration file. GetProgramProxy copies them into ref parameters, parsing the port as int and
 * the two flags as bool. SaveProxy updates them in place, or builds a new document from
 * PROG_INI_TEMPLATE when the file cannot be loaded or edited, and then writes the file. Booleans
 * are written with ToString, giving True or False, which bool.Parse reads back.
 */
namespace com.bravoro.zendetro.util
{

    using System.Xml;

    /// <summary>
    /// Summary description for ProxyManager.
    /// </summary>
    public class ProxyManager
    {
        /// <summary>
        /// Template for a new configuration file; each {NAME} placeholder is filled by SaveProxy
        /// through string replacement, with text values escaped for XML first.
        /// </summary>
        public static string PROG_INI_TEMPLATE = "<?xml version=\"1.0\" ?>" +
            "<!--  \" ProTrader configuration file\" -->" +
            "<protrader xmlns=\"ProTrader\"><login savelogin=\"True\" xmlns=\"\"><user name=\"\" pass=\"\" server=\"\" port=\"\" " +
            "proxyserver=\"{PROXYADDRESS}\" proxyport=\"{PROXYPORT}\" proxyenabled=\"{PROXYENABLED}\" proxyUser=\"{PROXYUSER}\" " +
            "proxyPassword=\"{PROXYPASWORD}\" SSLenabled=\"False\" authorizationType=\"{PROXYAUTHOR}\" />" +
            "<serverList/><serverPortList/></login></protrader>";


        /// <summary>
        /// Get proxy settings from program.Xml.
        /// </summary>
        /// <param name="iniFile"></param>
        /// <param name="proxyAddress"></param>
        /// <param name="proxyPort"></param>
        /// <param name="proxyUser"></param>
        /// <param name="proxyPassword"></param>
        /// <param name="proxyEnabled"></param>
        /// <param name="proxyAuthor"></param>
        public static void GetProgramProxy(
            string iniFile,
            ref string proxyAddress,
            ref int proxyPort,
            ref string proxyUser,
            ref string proxyPassword,
            ref bool proxyEnabled,
            ref bool proxyAuthor)
        {
            XmlDocument xml = new XmlDocument();
            // Without a resolver, loading does not fetch external DTDs or entities.
            xml.XmlResolver = null;
            try
            {
                xml.Load(iniFile);
                XmlNode node = xml.GetElementsByTagName("user")[0];

                proxyAddress = node.Attributes["proxyserver"].Value;
                // Values are assigned in this order, and any failure ends the method silently.
                // Earlier ref values keep the new data and later ones keep the caller's: if
                // proxyport is abc, only proxyAddress changes. A missing file, user element or
                // attribute likewise leaves the remaining values untouched.
                proxyPort = int.Parse(node.Attributes["proxyport"].Value);
                proxyUser = node.Attributes["proxyUser"].Value;
                proxyPassword = node.Attributes["proxyPassword"].Value;
                proxyEnabled = bool.Parse(node.Attributes["proxyenabled"].Value);
                proxyAuthor = bool.Parse(node.Attributes["authorizationType"].Value);
            }
            catch (System.Exception)
            {
            }
        }


        /// <summary>
        /// Save proxy settings in XML. If XML not found, create XML.
        /// </summary>
        /// <param name="iniFile"></param>
        /// <param name="proxyAddress"></param>
        /// <param name="proxyPort"></param>
        /// <param name="proxyUser"></param>
        /// <param name="proxyPass"></param>
        /// <param name="proxyEnabled"></param>
        /// <param name="proxyAuthor"></param>
        public static bool SaveProxy(
            string iniFile,
            string proxyAddress,
            string proxyPort,
            string proxyUser,
            string proxyPass,
            bool proxyEnabled,
            bool proxyAuthor)
        {
            XmlDocument xml = new XmlDocument();
            xml.XmlResolver = null;
            try
            {
                xml.Load(iniFile);
                XmlNode node = xml.GetElementsByTagName("user")[0];

                node.Attributes["proxyserver"].Value = proxyAddress;
                // The port is stored exactly as the caller passed it, as a string.
                node.Attributes["proxyport"].Value = proxyPort;
                node.Attributes["proxyUser"].Value = proxyUser;
                node.Attributes["proxyPassword"].Value = proxyPass;
                node.Attributes["authorizationType"].Value = proxyAuthor.ToString();
                node.Attributes["proxyenabled"].Value = proxyEnabled.ToString();
            }
            catch (System.Exception)
            {
                // Any failure above, including one after some attributes were set, discards the
                // loaded document and rebuilds it from the template, so other settings from an
                // existing file are replaced. Text values are escaped here because they are
                // spliced into raw XML.
                string xmlStr = PROG_INI_TEMPLATE;
                xmlStr = xmlStr.Replace("{PROXYADDRESS}", System.Security.SecurityElement.Escape(proxyAddress));
                xmlStr = xmlStr.Replace("{PROXYPORT}", System.Security.SecurityElement.Escape(proxyPort));
                xmlStr = xmlStr.Replace("{PROXYUSER}", System.Security.SecurityElement.Escape(proxyUser));
                xmlStr = xmlStr.Replace("{PROXYPASWORD}", System.Security.SecurityElement.Escape(proxyPass));
                // Booleans need no escaping, since ToString gives True or False.
                xmlStr = xmlStr.Replace("{PROXYENABLED}", proxyEnabled.ToString());
                xmlStr = xmlStr.Replace("{PROXYAUTHOR}", proxyAuthor.ToString());

                xml.LoadXml(xmlStr);
            }

            try
            {
                // Returns false only when writing fails, because a failed load has already fallen
                // back to the template.
                xml.Save(iniFile);
                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }
    }
}
