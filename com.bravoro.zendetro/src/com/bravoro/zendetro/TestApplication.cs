/*
 * Runs the application in test mode on top of BaseApplication. The constructor registers the
 * instance as BaseApplication.TestApplication. Quote subscriptions reach the base only while
 * MultiDataCache is not offline, and teardown removes all strategies quietly before the base
 * disposal. Connection settings persist between sessions through an XML file under the APPDATA
 * folder: LoadProtraderConnections replaces the in-memory connection list from its connectionList
 * element, and SaveProtraderConnection writes the current list, minus the TESTER entry, together
 * with the login settings back into it. TryConnectByCommandLine picks a saved connection by name
 * from a command-line argument and starts connecting to it.
 */
namespace com.bravoro.zendetro
{

    using System;
    using System.Xml;
    using System.Windows.Forms;
    using com.bravoro.zendetro.commons.connection;
    using com.bravoro.zendetro.message;
    using com.bravoro.zendetro.util;
    using CommonLib;
    using PTLRuntime;
    using com.bravoro.zendetro.message.dialog;
    using Utils = com.bravoro.zendetro.util.Utils;

    /// <summary>
    /// Application object used when the program runs in test mode.
    /// </summary>
    public class TestApplication : BaseApplication
    {
        public static readonly string DemoUser = "OFFLINE-USER";

        public TestApplication() : base(null)
        {

            // Registers this instance in the static BaseApplication.TestApplication slot; the
            // IDataStreamHolder constructor chains here too, so both paths register it.
            BaseApplication.TestApplication = this;
        }
        
        /// <summary>
        /// Multistrategy init
        /// </summary>
        public override void InitMultiAppBase()
        {
            base.InitMultiAppBase();
        }

        /// <summary>
        /// tester run from NetTrader
        /// </summary>
        /// <param name="h"></param>
        public TestApplication(IDataStreamHolder h) : this()
        {
        }

        /// <summary>
        /// Return the *.ini file name used by the current application.
        /// </summary>
        public override string IniFileName
        {
            get
            {
                // Returns XmlSaverLoader.FileNameBuilder, not FileNameWP, which is the file the
                // connection methods below read and write.
                return XmlSaverLoader.FileNameBuilder;
            }
        }

        protected override void FMultiCache_OnSubscribe(IQuoteListenerController sender, string[] symbol, int[] services, params object[] extendedParams)
        {
            // In offline mode, subscription requests are dropped here and never reach the base
            // handler.
            if (!MultiDataCache.Offline)
                base.FMultiCache_OnSubscribe(sender, symbol, services, extendedParams);
        }

        protected override void FMultiCache_OnUnsubscribe(IQuoteListenerController sender, string[] symbol, int[] services, params object[] extendedParams)
        {
            // Unsubscribe requests follow the same offline rule as subscribe requests.
            if (!MultiDataCache.Offline)
                base.FMultiCache_OnUnsubscribe(sender, symbol, services, extendedParams);
        }

        public override void DisposeMultiApp()
        {
            // The quiet flag is set before RemoveAllStrategies so that removal runs in quiet mode,
            // and the strategies are gone before the base disposal runs.
            MultiDataCache.RemoveStrategyQuiteMode = true;
            MultiDataCache.RemoveAllStrategies();
            base.DisposeMultiApp();
        }
        /// <summary>
        /// Restore connections when program in test mode, from previous session.
        /// </summary>
        public void LoadProtraderConnections()
        {
            try
            {
                // Builds the same path SaveProtraderConnection uses: APPDATA, then
                // Const.defaultDirTrader, then FileNameWP.
                string iniFileName = Environment.GetEnvironmentVariable("APPDATA") + "\\" + Const.defaultDirTrader + "\\" + com.bravoro.zendetro.util.XmlSaverLoader.FileNameWP;

                XmlDocument xmlFile = new XmlDocument();
                xmlFile.XmlResolver = null;
                xmlFile.Load(iniFileName);

                // Clear runs only after the file has loaded, so a missing or unreadable file
                // leaves the current list in place; every error is swallowed by the empty catch.
                this.ConnectionList.Clear();

                // Only the first connectionList element in the file is used.
                this.ConnectionList.XmlSettings = xmlFile.GetElementsByTagName("connectionList")[0];

                xmlFile = null;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Store connections when program in test mode, for use in next session.
        /// </summary>
        public void SaveProtraderConnection()
        {
            // Works on the connection list of BaseApplication.App, not necessarily this instance.
            // Every failure in the method is logged by the catch and leaves the file unsaved.
            try
            {

                // get nessesary connections settings:
                System.Xml.XmlNode connNode = BaseApplication.App.ConnectionList.XmlSettings;

                // 1) remove tester connection
                System.Xml.XmlNode oldNode = null;

                // Only the first child whose name attribute equals TESTER is removed; the loop
                // stops at that match.
                int i=0;
                for (i=0;i<connNode.ChildNodes.Count;i++)
                {
                    if (connNode.ChildNodes[i].Attributes["name"] != null 
                        && connNode.ChildNodes[i].Attributes["name"].Value == "TESTER" )
                    {
                        oldNode = connNode.ChildNodes[i];
                        break;
                    }
                }

                if (oldNode!= null)
                    connNode.RemoveChild(oldNode);

                // 2) get connection settings:
                System.Xml.XmlNode settingsNode = PrepareXmlConnectionSettings(Utils.xmlConnectionSettings);

                // 3) write connections and login settings to the settings file
                string iniFileName = Environment.GetEnvironmentVariable("APPDATA") + "\\" + Const.defaultDirTrader + "\\" + com.bravoro.zendetro.util.XmlSaverLoader.FileNameWP;

                XmlDocument xmlFile = new XmlDocument();
                xmlFile.XmlResolver = null;
                xmlFile.Load(iniFileName);

                // If the file has no protrader element, rootNode is null and the loop throws into
                // the catch, leaving the file unchanged.
                System.Xml.XmlNode rootNode = xmlFile.GetElementsByTagName("protrader")[0];

                int j =0;
                for (j=0; j < rootNode.ChildNodes.Count; j++)
                {
                    if (rootNode.ChildNodes[j].Name == "connectionList")
                 {
                  // The file's connectionList children are replaced wholesale by the in-memory
                  // ones. activeConnection is copied only when both nodes carry it, so the
                  // attribute is never added to a file that lacks it.
                  rootNode.ChildNodes[j].InnerXml = connNode.InnerXml;
                  // upade atrubutes:
                  if (
                      rootNode.ChildNodes[j].Attributes["activeConnection"] != null
                      && connNode.Attributes["activeConnection"] != null
                     )
                  {
                      rootNode.ChildNodes[j].Attributes["activeConnection"].Value =
                                      connNode.Attributes["activeConnection"].Value;
                  }
                 }
                    if (rootNode.ChildNodes[j].Name == "login")
                    {
                        // A null settingsNode (no connection settings) throws here; the catch logs it and
                        // the file is not saved.
                        rootNode.ChildNodes[j].InnerXml = settingsNode.InnerXml;
                        int k;
                        for (k=0; k<settingsNode.Attributes.Count; k++)
                        {
                            // Only attributes the file already has are updated; new ones in settingsNode
                            // are not added.
                            if (
                                rootNode.ChildNodes[j].Attributes[settingsNode.Attributes[k].Name] != null
                               )
                            {
                                rootNode.ChildNodes[j].Attributes[settingsNode.Attributes[k].Name].Value =
                                    settingsNode.Attributes[k].Value;
                            }
                        }
                    }
                }
                
                // Saving happens only after connectionList and login were both rewritten; any
                // earlier exception skips it.
                xmlFile.Save(iniFileName);
            }
            catch ( System.Exception ex)
            {
                Utils.log("NetTrader::initialize() error. Can not replace program.ini. " + ex.Message);
            }
        }

        /// <summary>
        /// Set the current locale in the connection settings.
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        public XmlNode PrepareXmlConnectionSettings(XmlNode node)
        {
            // Changes the node in place and returns the same instance; a null node, or one without
            // a locale attribute, comes back unchanged.
            if (node != null && node.Attributes["locale"] != null)
                node.Attributes["locale"].Value = Resources.locale;
            return node;
        }

        /// <summary>
        /// Expects exactly two arguments: the first is \c in any letter case, and the second is a
        /// connection name with &lt;SPC&gt; for each space. For example, My&lt;SPC&gt;Server
        /// matches the connection named My Server.
        /// </summary>
        public bool TryConnectByCommandLine(string[] args)
        {
            // This function tryes to find is there any connect by command line argutemnt

            if ( args.Length == 2 && args[0].ToLower() == "\\c" )
            {
                string name = args[1].Replace("<SPC>", " ");

                // Only the first connection with a matching name is used.
                for (int i =0; i<ConnectionList.FList.Count; i++)
                {
                    Connection cn = ConnectionList.FList[i] as Connection;
                    if (cn.Name == name)
                    {

                        // The Contains check keeps the active list free of duplicates.
                        if (!this.ConnectionList.ActiveConnection.Contains(cn))
                        {
                            this.ConnectionList.ActiveConnection.Add(cn);
                        }

                        ConnectionList.BeginConnectCallback(cn);

                        // Reports whether Connected equals connected.ok right after
                        // BeginConnectCallback returns.
                        return ( cn.Connected == "connected.ok" );
                    }
                }

                // Log if no connection 
                Utils.log("Connecting by command line failed: connection " + name + " not found!");
            }

            // Returns false when the arguments do not have the \c form or no connection has the
            // name; only the second case is logged.
            return false;
        }

    }
}
