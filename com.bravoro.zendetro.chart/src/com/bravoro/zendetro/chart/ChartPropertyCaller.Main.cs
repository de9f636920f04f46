/*
 * Keeps the chart's trade markers and the drawing objects that scripts create by name, and puts
 * them on or takes them off the chart panel's drawing-object list. Open markers live in
 * barToolsByKey, closed trades in secondaryBarTools, and news or event items in extraItems.
 * RefreshMarkers walks all three and adds or removes each item according to its Show flag. Script
 * objects are registered under their name in four parallel maps plus objectNames, which keeps
 * creation order, so every create and delete must touch all of them for lookups, counts and index
 * reads to agree. Most calls do nothing, or return a failure value, while chart is null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using ChartElements;

namespace com.bravoro.zendetro.chart
{
    /// <summary>
    /// Main part of the chart's marker provider: the order, position and trade markers shown on
    /// the chart, the news and event marker styles, and the named objects scripts create on the
    /// chart (ObjectCreate, ObjectSet, ...).
    /// </summary>
    internal partial class ChartPropertyCaller
    {
        // Object types and properties as scripts number them.
        public const int OBJ_VLINE = 0, OBJ_HLINE = 1, OBJ_TREND = 2, OBJ_FIBO = 12, OBJ_TEXT = 21;
        /// <summary>
        /// Time and price properties 0 to 5 come in pairs, so ObjectGet and ObjectSet find the
        /// point as prop_id / 2 and the column (0 time, 1 price) as prop_id % 2.
        /// </summary>
        public const int OBJPROP_TIME1 = 0, OBJPROP_PRICE1 = 1, OBJPROP_TIME2 = 2, OBJPROP_PRICE2 = 3, OBJPROP_TIME3 = 4, OBJPROP_PRICE3 = 5, OBJPROP_COLOR = 6, OBJPROP_STYLE = 7, OBJPROP_WIDTH = 8, OBJPROP_RAY = 10;

        /// <summary>
        /// Names in creation order; getIndicatorObjectAtIndex reads by position, and a delete
        /// shifts every later name down one index.
        /// </summary>
        private readonly List<string> objectNames = new List<string>();
        /// <summary>
        /// namedObjects, namedTypes and namedWindows share one key set: a name is in all three or
        /// in none.
        /// </summary>
        private readonly Dictionary<string, ChartDrawingObject> namedObjects = new Dictionary<string, ChartDrawingObject>();
        private readonly Dictionary<string, int> namedTypes = new Dictionary<string, int>();
        private readonly Dictionary<string, int> namedWindows = new Dictionary<string, int>();
        /// <summary>
        /// Only names given a level text through ObjectSetFiboDescription have an entry here.
        /// </summary>
        private readonly Dictionary<string, string[]> fiboDescriptions = new Dictionary<string, string[]>();

        /// <summary>
        /// Each setter redraws the marker set at once, so toggling a flag adds or removes its
        /// markers without waiting for another trade event.
        /// </summary>
        public bool ShowPositions { get { return showPositions; } set { showPositions = value; RefreshMarkers(); } }
        public bool ShowOrders { get { return showOrders; } set { showOrders = value; RefreshMarkers(); } }
        public bool ShowEvents { get { return showEvents; } set { showEvents = value; RefreshMarkers(); } }
        public bool ShowNews { get { return showNews; } set { showNews = value; RefreshMarkers(); } }
        /// <summary>
        /// Read-only views of the same flags that the Show properties set.
        /// </summary>
        public bool VisualPositions { get { return showPositions; } }
        public bool VisualOrders { get { return showOrders; } }
        public bool VisualEvents { get { return showEvents; } }
        public bool VisualNews { get { return showNews; } }
        public bool VisualAlerts { get { return showAlerts; } }

        public int GetNewsStyle() { return newsCode; }
        public int GetEventStyle() { return eventsCode; }
        public void SetNewsCode(int code) { newsCode = code; }
        public void SetEventsCode(int code) { eventsCode = code; }

        /// <summary>Puts the markers of the shown kinds on the chart and takes the others off.</summary>
        public void RefreshMarkers()
        {
            // Without a chart there is no drawing list to update; the flags keep their new values
            // for the next refresh.
            if (chart == null)
                return;
            ArrayList objects = chart.GetDrawingObjects();
            // Kind 3 markers follow the position flag; every other kind follows the order flag.
            foreach (TradeMarker m in barToolsByKey.Values)
                Show(objects, m, m.Kind == 3 ? showPositions : showOrders);
            // Closed trades are shown or hidden together with positions.
            foreach (TradeMarker m in secondaryBarTools.Values)
                Show(objects, m, showPositions);
            foreach (FixedIndicator f in extraItems)
            {
                // StickChartView items count as news; any other extra item is treated as an event.
                bool news = f is MarkerPresets.StickChartView;
                Show(objects, f, news ? showNews : showEvents);
            }
            // Repaint so the added or removed markers appear.
            chart.Invalidate();
        }

        private static void Show(ArrayList objects, ChartDrawingObject obj, bool visible)
        {
            // The Contains check keeps repeated refreshes from adding the same object twice;
            // removing an object that is absent leaves the list as it was.
            if (visible && !objects.Contains(obj))
                objects.Add(obj);
            else if (!visible)
                objects.Remove(obj);
        }

        public void addTradeTool(TradeMarker marker)
        {
            // Takes any marker under the same key off the chart first; once its map entry is
            // overwritten, RefreshMarkers no longer sees it and could never remove it.
            removeTradeTool(marker.Key);
            marker.chartPanel = chart;
            barToolsByKey[marker.Key] = marker;
            RefreshMarkers();
        }

        public void addClosedTradeTool(TradeMarker marker)
        {
            marker.chartPanel = chart;
            // The key joins the order key and the close time, so one key closed at different times
            // gives separate markers, e.g. key A closed at 500 is stored as A#500.
            secondaryBarTools[marker.Key + "#" + marker.CloseTime] = marker;
            RefreshMarkers();
        }

        public void removeTradeTool(string key)
        {
            TradeMarker marker;
            // A null or unknown key is ignored.
            if (key != null && barToolsByKey.TryGetValue(key, out marker))
            {
                barToolsByKey.Remove(key);
                if (chart != null)
                    chart.GetDrawingObjects().Remove(marker);
            }
        }

        public void removeAllTradeTools()
        {
            if (chart != null)
            {
                foreach (TradeMarker m in barToolsByKey.Values)
                    chart.GetDrawingObjects().Remove(m);
                foreach (TradeMarker m in secondaryBarTools.Values)
                    chart.GetDrawingObjects().Remove(m);
            }
            // The maps are cleared even when no chart is attached.
            barToolsByKey.Clear();
            secondaryBarTools.Clear();
        }

        /// <summary>Takes the script-created objects off the chart.</summary>
        public void ResetIndicators()
        {
            // All five name collections are cleared together, so afterwards every name lookup
            // fails and counts start at zero.
            objectNames.Clear();
            namedObjects.Clear();
            namedTypes.Clear();
            namedWindows.Clear();
            fiboDescriptions.Clear();
        }

        public void Detach()
        {
            // Markers are removed while chart is still set, because removeAllTradeTools takes them
            // off the drawing list only when a chart is present.
            removeAllTradeTools();
            ResetIndicators();
            chart = null;
        }

        #region named objects

        public bool operateIndicatorObjectCreate(string name, int type, int window, long time1, double price1, long time2, double price2, long time3, double price3)
        {
            // An empty name, a name already in use, or no chart rejects the call with false and
            // changes nothing.
            if (string.IsNullOrEmpty(name) || namedObjects.ContainsKey(name) || chart == null)
                return false;
            ChartDrawingObject obj;
            switch (type)
            {
                // The second argument 4 is the stick mode that ChartWindowFactory maps to free
                // hand; any type not listed here becomes a trend line.
                case OBJ_VLINE: obj = new Alerts.VerticalLine(chart, 4); break;
                case OBJ_HLINE: obj = new MarkerPresets.AlertLine(chart, 4); break;
                case OBJ_TEXT: obj = new App.Studies.Stick.TextDrawing(chart, 4); break;
                case OBJ_FIBO: obj = new Protocol.FibonacciRetracement(chart, 4); break;
                default: obj = new Indicators.TrendLine(chart, 4); break;
            }
            // Times are widened from long to double to fit the points array.
            double[] times = new double[] { time1, time2, time3 };
            double[] prices = new double[] { price1, price2, price3 };
            // Only as many points as the object has are set, at most three; an object with fewer
            // points ignores the extra pairs.
            for (int i = 0; i < obj.points.Length && i < 3; i++)
            {
                obj.points[i][0] = times[i];
                obj.points[i][1] = prices[i];
            }
            obj.winNum = window;
            obj.Description = "";
            // The name goes into all four collections together, and the deletes rely on that.
            objectNames.Add(name);
            namedObjects[name] = obj;
            namedTypes[name] = type;
            namedWindows[name] = window;
            chart.GetDrawingObjects().Add(obj);
            chart.Invalidate();
            return true;
        }

        public bool operateIndicatorObjectDelete(string name)
        {
            ChartDrawingObject obj;
            if (name == null || !namedObjects.TryGetValue(name, out obj))
                return false;
            // Removed from every collection, the level texts included, so a later create under the
            // same name starts clean.
            namedObjects.Remove(name);
            namedTypes.Remove(name);
            namedWindows.Remove(name);
            fiboDescriptions.Remove(name);
            objectNames.Remove(name);
            if (chart != null)
            {
                chart.GetDrawingObjects().Remove(obj);
                chart.Invalidate();
            }
            return true;
        }

        /// <summary>Deletes the objects of a window and type (-1 for any); returns how many.</summary>
        public int operateIndicatorObjectDelete(int window, int type)
        {
            int count = 0;
            // Loops over a copy because the single-name delete removes from objectNames, and
            // changing a List while enumerating it throws InvalidOperationException.
            foreach (string name in objectNames.ToArray())
            {
                // A negative window or type matches everything, e.g. (-1, 2) deletes every
                // trend-type object in any window.
                if ((window < 0 || namedWindows[name] == window) && (type < 0 || namedTypes[name] == type))
                {
                    operateIndicatorObjectDelete(name);
                    count++;
                }
            }
            return count;
        }

        public int getIndicatorObjectWindowIndex(string name)
        {
            int w;
            // Returns -1 for a null or unknown name.
            return name != null && namedWindows.TryGetValue(name, out w) ? w : -1;
        }

        public int getIndicatorObjectCountOfType(int type)
        {
            int count = 0;
            // A negative type counts every named object.
            foreach (int t in namedTypes.Values)
                if (type < 0 || t == type)
                    count++;
            return count;
        }

        public string getIndicatorObjectAtIndex(int index)
        {
            // An index out of range gives an empty string instead of throwing.
            return index >= 0 && index < objectNames.Count ? objectNames[index] : "";
        }

        public int getIndicatorObjectTypeOfName(string name)
        {
            int t;
            return name != null && namedTypes.TryGetValue(name, out t) ? t : -1;
        }

        public string getIndicatorObjectDescription(string name)
        {
            ChartDrawingObject obj;
            return name != null && namedObjects.TryGetValue(name, out obj) ? (obj.Description ?? "") : "";
        }

        public bool operateIndicatorObjectChanging(string name, int point, long newTime, double newPrice)
        {
            ChartDrawingObject obj;
            // point must index an existing point of the object, counting from 0.
            if (name == null || !namedObjects.TryGetValue(name, out obj) || point < 0 || point >= obj.points.Length)
                return false;
            obj.points[point][0] = newTime;
            obj.points[point][1] = newPrice;
            if (chart != null)
                chart.Invalidate();
            return true;
        }

        public bool operateIndicatorObjectSetText(string name, string text, int fontSize, string fontName, int textColor)
        {
            ChartDrawingObject obj;
            if (name == null || !namedObjects.TryGetValue(name, out obj))
                return false;
            // The text is written to both fields, so getIndicatorObjectDescription returns it
            // afterwards.
            obj.text2 = text;
            obj.Description = text;
            obj.color2 = textColor;
            if (chart != null)
                chart.Invalidate();
            return true;
        }

        public double ObjectGet(string name, int prop_id)
        {
            ChartDrawingObject obj;
            if (name == null || !namedObjects.TryGetValue(name, out obj))
                return 0;
            if (prop_id >= OBJPROP_TIME1 && prop_id <= OBJPROP_PRICE3)
            {
                // E.g. OBJPROP_PRICE2 (3) gives point 1 and column 1, the second point's price; a
                // point the object lacks reads as 0.
                int point = prop_id / 2;
                return point < obj.points.Length ? obj.points[point][prop_id % 2] : 0;
            }
            // Unknown names and unknown properties both read as 0, so a 0 result does not prove
            // the object exists.
            switch (prop_id)
            {
                case OBJPROP_COLOR: return obj.color2;
                case OBJPROP_STYLE: return obj.style;
                case OBJPROP_WIDTH: return obj.width;
                case OBJPROP_RAY: return obj.isRay ? 1 : 0;
            }
            return 0;
        }

        public bool ObjectSet(string name, int prop_id, double value)
        {
            ChartDrawingObject obj;
            if (name == null || !namedObjects.TryGetValue(name, out obj))
                return false;
            if (prop_id >= OBJPROP_TIME1 && prop_id <= OBJPROP_PRICE3)
            {
                int point = prop_id / 2;
                // Setting a point the object lacks fails instead of growing the object.
                if (point >= obj.points.Length)
                    return false;
                obj.points[point][prop_id % 2] = value;
            }
            else if (prop_id == OBJPROP_COLOR) obj.color2 = (int)value;
            else if (prop_id == OBJPROP_STYLE) obj.style = (int)value;
            else if (prop_id == OBJPROP_WIDTH) obj.width = (int)value;
            else if (prop_id == OBJPROP_RAY) obj.isRay = value != 0;
            else return false;
            if (chart != null)
                chart.Invalidate();
            return true;
        }

        public string ObjectGetFiboDescription(string name, int index)
        {
            string[] d;
            // Unset entries, unknown names and out-of-range indexes all give an empty string.
            return name != null && fiboDescriptions.TryGetValue(name, out d) && index >= 0 && index < d.Length ? d[index] ?? "" : "";
        }

        public bool ObjectSetFiboDescription(string name, int index, string text)
        {
            ChartDrawingObject obj;
            // Only levels 0 to 31 are accepted; the name must belong to a live object, but the
            // object may be of any type.
            if (name == null || !namedObjects.TryGetValue(name, out obj) || index < 0 || index >= 32)
                return false;
            string[] d;
            if (!fiboDescriptions.TryGetValue(name, out d))
                fiboDescriptions[name] = d = new string[32];
            d[index] = text;
            return true;
        }

        /// <summary>The bar (counted back from the newest) where the line has the value, -1 if none.</summary>
        public int ObjectGetShiftByValue(string name, double value)
        {
            ChartDrawingObject obj;
            if (name == null || !namedObjects.TryGetValue(name, out obj) || obj.points.Length < 2 || chart == null || chart.GetCashItem() == null)
                return -1;
            // The first two points define the line.
            double t1 = obj.points[0][0], p1 = obj.points[0][1], t2 = obj.points[1][0], p2 = obj.points[1][1];
            // A flat line has no single time for a value, so it gives -1.
            if (p2 == p1)
                return -1;
            // Solves the line for time: with points (100, 1.0) and (200, 2.0), value 1.5 gives
            // time 150.
            long time = (long)(t1 + (value - p1) * (t2 - t1) / (p2 - p1));
            int index = chart.GetCashItem().FindInterval(time);
            // Converts the bar index to a shift counted back from the newest bar: with 10 bars,
            // index 7 gives shift 2.
            return index < 0 ? -1 : chart.GetCashItem().Count - 1 - index;
        }

        /// <summary>The line's value at the bar counted back from the newest.</summary>
        public double ObjectGetValueByShift(string name, int shift)
        {
            ChartDrawingObject obj;
            if (name == null || !namedObjects.TryGetValue(name, out obj) || obj.points.Length < 2 || chart == null || chart.GetCashItem() == null)
                return 0;
            // Shift 0 is the newest bar: with 10 bars, shift 2 gives index 7; a shift past the
            // oldest bar returns 0.
            int index = chart.GetCashItem().Count - 1 - shift;
            if (index < 0)
                return 0;
            double time = chart.GetCashItem().GetOpenTime(index);
            double t1 = obj.points[0][0], p1 = obj.points[0][1], t2 = obj.points[1][0], p2 = obj.points[1][1];
            // Evaluates the line at the bar's open time; a vertical line, whose two times are
            // equal, returns its first price.
            return t2 == t1 ? p1 : p1 + (time - t1) * (p2 - p1) / (t2 - t1);
        }

        #endregion
    }
}
