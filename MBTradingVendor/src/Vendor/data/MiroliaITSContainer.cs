/*
 * Instrument container that overrides per-symbol settings with values from an XML resource
 * embedded in the assembly. The first constructor call loads the resource into a static dictionary
 * shared by every instance. GetInstrumentMessage then answers from that dictionary before falling
 * back to the base container.
 */
using System;
using System.Collections.Generic;
using com.bravoro.zendetro.message;
using VeldeVo;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.util;
using com.bravoro.zendetro.cash;
using com.bravoro.zendetro.commons.connection;
using System.Xml;
using System.IO;
using System.Reflection;
using DalriRia;

namespace Vendor.data
{
	class MiroliaITSContainer : PFSITSContainer
	{
        protected override void CreateTypeSettings()
        {
            base.CreateTypeSettings();
            // Only the Forex settings are changed; the other types keep what the base created.
            this.FTypeSettings[BaseInstrumentType.Forex].HistoryType = 4;
        }

        /// <summary>
        /// Stays null until the first instance is built; after Load it is non-null even when the
        /// resource is missing, so loading runs once.
        /// </summary>
        static Dictionary<string, InstrumentMessage> dict = null;

        /// <summary>
        /// Symbols found in the resource return the stored message, and everything else goes to the
        /// base.
        /// </summary>
        public override InstrumentMessage GetInstrumentMessage(string name)
        {
            if (dict.ContainsKey(name))
                return dict[name];
            return base.GetInstrumentMessage(name);
        }

        /// <summary>
        /// Returns null when the resource is not found or fails to load, because the exception is
        /// swallowed, so callers must handle null.
        /// </summary>
        protected static XmlDocument GetOTdataFile()
        {
              XmlDocument doc = null;
              string OTDataFile = @"Vendor.data.MiroliaSymbolData.xml";
         
              try
              {
                 Stream ostream = Assembly.GetExecutingAssembly().GetManifestResourceStream(OTDataFile);
                 if (ostream != null)
                 {
                    doc = new XmlDocument();
                    doc.Load(ostream);
                 }
              }
              catch (Exception)
              {
              }

              return doc;
        }

        private static void Load(BaseITSContainer c)
        {
            // dict is assigned before the loop because c.GetInstrumentMessage below calls the
            // override above, which would otherwise read a null dictionary.
            dict = new Dictionary<string, InstrumentMessage>();
            XmlDocument doc = GetOTdataFile();
            if (doc != null)
            {
                try
                {
                    // Takes the second top-level node as the root, which fits a file whose first
                    // node is the XML declaration; symbol entries sit two levels below it.
                    XmlNode root = doc.ChildNodes[1];
                    foreach (XmlNode node in root.ChildNodes)
                    {
                        foreach (XmlNode node2 in node.ChildNodes)
                        {
                            if (node2.Attributes != null && node2.Attributes["Symbol"] != null)
                            {
                                string symbol = node2.Attributes["Symbol"].Value;
                                InstrumentMessage imessage = c.GetInstrumentMessage(symbol);

                                // Increment wins over pipDecimal when both are present; the value
                                // sets the point size, and the precision is derived from it.
                                XmlAttribute attDigit = node2.Attributes["Increment"];
                                if (attDigit == null)
                                    attDigit = node2.Attributes["pipDecimal"];
                                if (attDigit != null)
                                {
                                    double dou = Utils.ParseDouble(attDigit.Value);
                                    imessage.PointSize = (float)dou;
                                    imessage.Precision = (byte)BaseInstrumentTypeSettings.GetPrecision(dou);
                                }

                                if (node2.Attributes["contractSize"] != null)
                                {
                                    double dou = Utils.ParseDouble(node2.Attributes["contractSize"].Value);
                                    // The contract size is truncated to an int, so 100000.9
                                    // becomes 100000.
                                    imessage.LotSize = (int)dou;
                                }
                                // A repeated symbol overwrites the earlier entry.
                                dict[symbol] = imessage;
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    // Any exception stops loading; entries already added stay, and the remaining
                    // symbols keep base defaults.
                    Utils.log("Unable to load intrument list settings. Defaults are applied.");
                }
            }
        }

        public MiroliaITSContainer(IBaseStream stream)
            : base(stream)
        {
            // Only the first instance triggers loading, and it passes itself so lookups go through
            // this container.
            if (dict == null)
                Load(this);
        }      
	}
}
