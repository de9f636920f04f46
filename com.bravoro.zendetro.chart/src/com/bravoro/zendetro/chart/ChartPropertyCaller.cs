/*
 * Holds the chart-wide display settings for trade markers and maps them to and from a flat dynamic
 * property list. The settings cover which kinds are shown and the styles and colours of positions,
 * orders, closed items and SL/TP lines. Properties rebuilds the list from the fields on each read,
 * and callBack copies values back by the same key strings, so the two sets of names must match.
 * After reading, callBack refreshes the markers and updates the chart. The string-keyed
 * dictionaries hold TradeMarker and FixedIndicator objects in a primary and a secondary set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;


using com.bravoro.zendetro.util;
using ChartElements;

namespace com.bravoro.zendetro.chart {
    internal partial class ChartPropertyCaller : ICaller {
        /// <summary>
        /// The panel that callBack updates after applying new settings.
        /// </summary>
        public ChartPanel chart;
        public Dictionary<string, TradeMarker> barToolsByKey;
        public Dictionary<string, FixedIndicator> lineToolsByKey;
        public Dictionary<string, TradeMarker> secondaryBarTools;
        public Dictionary<string, FixedIndicator> secondaryLineTools;
        public bool showEvents;
        public bool showNews;
        public FixedIndicator selectedItem;
        public int positionClosedStyle;
        public int positionStyle;
        public bool showPositions = true;
        public bool showOrders = true;
        public bool showAlerts = true;
        /// <summary>
        /// Both codes start at 105 and are exposed as indexed_hashtable_0 properties. callBack
        /// changes them only through SetNewsCode and SetEventsCode.
        /// </summary>
        private int newsCode = 105;
        private int eventsCode = 105;
        public List<FixedIndicator> extraItems = new List<FixedIndicator>();

        /// <summary>
        /// Colours are kept as ARGB integers, the form the "color" properties carry. FromArgb(0,
        /// 210, 0) gives an opaque green.
        /// </summary>
        public int positionClosedColor = System.Drawing.Color.DimGray.ToArgb();
        public int positionBuyColor = System.Drawing.Color.FromArgb(0, 210, 0).ToArgb();
        public int positionSellColor = System.Drawing.Color.Orange.ToArgb();

        /// <summary>
        /// Style values are the pair_hm codes stored in the property list. The open, close and
        /// SL/TP order styles all start at 4.
        /// </summary>
        public int orderOpenStyle = 4;
        public int orderCloseStyle = 4;
        public int orderCloseColor = System.Drawing.Color.DimGray.ToArgb();

        public int orderStopColor = System.Drawing.Color.Red.ToArgb();
        public int orderLimitColor = System.Drawing.Color.Green.ToArgb();

        public int orderSLTPStyle = 4;
        public int orderSLTPColor = System.Drawing.Color.Blue.ToArgb();

        /// <summary>
        /// A reused list: Properties clears and refills this same instance on each read, so a list
        /// returned earlier changes on the next read.
        /// </summary>
        public ArrayList properties = new ArrayList();
        private IndexedHashtable indexedHashtable = new IndexedHashtable();

        public ChartPropertyCaller(ChartPanel p)
        {
            chart = p;
            barToolsByKey = new Dictionary<string, TradeMarker>();
            lineToolsByKey = new Dictionary<string, FixedIndicator>();
            secondaryBarTools = new Dictionary<string, TradeMarker>();
            secondaryLineTools = new Dictionary<string, FixedIndicator>();
        }

        public virtual System.Collections.ArrayList Properties
        {
            get
            {
                properties.Clear();
                // Any exception while building the entries is discarded, so a failure partway
                // through returns a partial list instead of throwing.
                try
                {
                    properties.Add(new DynProperty("showAlerts", showAlerts, DynPropertyType.bool_0, "hidden"));
                    properties.Add(new DynProperty("showEvents", showEvents, DynPropertyType.bool_0, "hidden"));
                    properties.Add(new DynProperty("showNews", showNews, DynPropertyType.bool_0, "hidden"));
                    
                    properties.Add(new DynProperty("showOrders", showOrders, DynPropertyType.bool_0, "hidden"));
                    properties.Add(new DynProperty("showPositions", showPositions, DynPropertyType.bool_0, "hidden"));

                    properties.Add(new DynProperty("positionStyle", positionStyle, DynPropertyType.pair_hm, "appearance"));
                    properties.Add(new DynProperty("positionBuyColor", positionBuyColor, DynPropertyType.color, "appearance"));
                    properties.Add(new DynProperty("positionSellColor", positionSellColor, DynPropertyType.color, "appearance"));

                    properties.Add(new DynProperty("orderOpenStyle", orderOpenStyle, DynPropertyType.pair_hm, "appearance"));
                    properties.Add(new DynProperty("orderStopColor", orderStopColor, DynPropertyType.color, "appearance"));
                    properties.Add(new DynProperty("orderLimitColor", orderLimitColor, DynPropertyType.color, "appearance"));

                    properties.Add(new DynProperty("positionClosedStyle", positionClosedStyle, DynPropertyType.pair_hm, "appearance"));
                    properties.Add(new DynProperty("positionClosedColor", positionClosedColor, DynPropertyType.color, "appearance"));

                    properties.Add(new DynProperty("orderCloseStyle", orderCloseStyle, DynPropertyType.pair_hm, "appearance"));
                    properties.Add(new DynProperty("orderCloseColor", orderCloseColor, DynPropertyType.color, "appearance"));

                    properties.Add(new DynProperty("orderSLTPStyle", orderSLTPStyle, DynPropertyType.pair_hm, "appearance"));
                    properties.Add(new DynProperty("orderSLTPColor", orderSLTPColor, DynPropertyType.color, "appearance"));

                    properties.Add(new DynProperty("newsCode", newsCode, DynPropertyType.indexed_hashtable_0, "appearance"));
                    properties.Add(new DynProperty("eventsCode", eventsCode, DynPropertyType.indexed_hashtable_0, "appearance"));
                }
                catch (Exception)
                {
                }
                return this.properties;
            }
        }
        public virtual void callBack(System.Collections.ArrayList properties)
        {
            // All values are read in one try, in the order listed. If a lookup or cast fails,
            // fields read before it keep their new values, fields after it keep their old ones,
            // and the stack trace is written to the console. Markers are refreshed and the chart
            // is updated either way.
            try
            {
                this.showAlerts = (bool)DynProperty.getPropValue(properties, "showAlerts");
                this.showEvents = (bool)DynProperty.getPropValue(properties, "showEvents");
                this.showNews = (bool)DynProperty.getPropValue(properties, "showNews");

                this.showOrders = (bool)DynProperty.getPropValue(properties, "showOrders");
                this.showPositions = (bool)DynProperty.getPropValue(properties, "showPositions");

                this.positionStyle = (int)DynProperty.getPropValue(properties, "positionStyle");
                this.positionBuyColor = (int)DynProperty.getPropValue(properties, "positionBuyColor");
                this.positionSellColor = (int)DynProperty.getPropValue(properties, "positionSellColor");

                this.orderOpenStyle = (int)DynProperty.getPropValue(properties, "orderOpenStyle");
                this.orderStopColor = (int)DynProperty.getPropValue(properties, "orderStopColor");
                this.orderLimitColor = (int)DynProperty.getPropValue(properties, "orderLimitColor");

                this.positionClosedStyle = (int)DynProperty.getPropValue(properties, "positionClosedStyle");
                this.positionClosedColor = (int)DynProperty.getPropValue(properties, "positionClosedColor");

                this.orderCloseStyle = (int)DynProperty.getPropValue(properties, "orderCloseStyle");
                this.orderCloseColor = (int)DynProperty.getPropValue(properties, "orderCloseColor");

                this.orderSLTPStyle = (int)DynProperty.getPropValue(properties, "orderSLTPStyle");
                this.orderSLTPColor = (int)DynProperty.getPropValue(properties, "orderSLTPColor");

                // The codes go through their setters rather than direct assignment, so any work
                // those setters do on a change runs here.
                this.SetNewsCode((int)DynProperty.getPropValue(properties, "newsCode"));
                this.SetEventsCode((int)DynProperty.getPropValue(properties, "eventsCode"));
            }
            catch (Exception e)
            {
                System.Console.Out.WriteLine(e.StackTrace);
            }
            this.RefreshMarkers();
            chart.Update();
        }
    }
}
