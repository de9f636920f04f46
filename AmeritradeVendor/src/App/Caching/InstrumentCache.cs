/*
 * Loads instrument settings from an XML resource embedded in the assembly and serves them ahead of
 * the base container's lookup. The constructor normalizes each entry's name by its type, fills the
 * base message for that name with the entry's values and stores it in @overrides.
 * GetInstrumentMessage checks @overrides first and falls back to the base class.
 */
using System;
using System.IO;
using System.Xml;

using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.commons.connection;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.util;
using System.Collections.Generic;

namespace App.Caching {
    internal class InstrumentCache : BaseITSContainer {
        // lot size, descr, point, type.
        private Dictionary<string, InstrumentMessage> @overrides; // override default settings
        /// <summary>
        /// Matching is exact, so a caller must pass the normalized name, for example "EUR/USD"
        /// rather than "EURUSD".
        /// </summary>
        public override InstrumentMessage GetInstrumentMessage( string name ) {
            if ( !@overrides.ContainsKey( name ) ) {
                return base.GetInstrumentMessage(name);
            } else {
                return @overrides[name];
            }
        }

        /// <summary>
        /// Returns null when the resource is absent or loading throws. A null XmlResolver keeps the
        /// loader from fetching external DTDs or entities.
        /// </summary>
        protected XmlDocument setInstrSettings() {
            String filename = "LORDATEC.data.InstrSettings.xml";

            try {
                Stream stream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(filename);

                if (stream != null) {
                    XmlDocument doc = new XmlDocument();
                    doc.XmlResolver = null;
                    doc.Load( stream );

                    return doc;
                }
            } catch (Exception) { 
            }

            return null;
        }

        public InstrumentCache( IBaseStream stream )
            : base( stream ) 
        {
            @overrides = new Dictionary<string, InstrumentMessage>();

            XmlDocument instruments = setInstrSettings();
            if ( instruments != null ) {
                try {
                    // Takes the document's second child as the list root, which assumes that
                    // something such as an XML declaration comes before the root element.
                    XmlNode doc = instruments.ChildNodes[ 1 ];
                    string name, typ, desc;
                    double ticksize, giverRate;
                    int lot;
                    foreach ( XmlNode node in doc.ChildNodes ) {

                        // Fields are read by position: name, type, description, tick size and lot
                        // size.
                        name = node.ChildNodes[ 0 ].InnerText;
                        typ = node.ChildNodes[ 1 ].InnerText;
                        desc = node.ChildNodes[ 2 ].InnerText;
                        ticksize = Utils.ParseDouble( node.ChildNodes[ 3 ].InnerText );
                        giverRate = Utils.ParseDouble( node.ChildNodes[ 4 ].InnerText );

                        // Type codes are Currency 0, Stock 1, any other type 2 and Future 3. The
                        // comparisons are case-sensitive.
                        lot = 2;
                        if ( typ == "Future" ) {
                            if ( !name.StartsWith( "/" ) ) {
                                name = "/" + name;
                            }

                            lot = 3;
                        } else if ( typ == "Currency" ) {
                            if ( name.IndexOf( "/" ) == -1 ) {
                                // Inserts a slash after three characters, so "EURUSD" becomes
                                // "EUR/USD". A name shorter than three characters throws here.
                                name = name.Substring( 0, 3 ) + "/" + name.Substring( 3 );
                            }

                            lot = 0;
                        } else if ( typ == "Stock" ) {
                            lot = 1;
                        }

                        InstrumentMessage m = base.GetInstrumentMessage( name );
                        m.Name = name;
                        m.TypeId = lot;
                        m.Descr = desc;
                        m.PointSize = (float)ticksize;
                        m.Precision = (byte)BaseInstrumentTypeSettings.GetPrecision( ticksize );
                        // The cast truncates toward zero, so 100.9 becomes 100.
                        m.LotSize = (int)giverRate;
                        // A later entry with the same normalized name replaces an earlier one.
                        @overrides[ name ] = m;
                    }
                }
                catch ( Exception ) {
                    // Any failure ends the loop, but entries already stored stay in @overrides.
                    Utils.log( "Unable to load intrument list settings. Defaults are applied." );
                }
            }
        }
    }
}
