/*
 * Turns a menu caption into a new drawing tool, or finds or builds an indicator for a chart.
 * Matches compares a caption with a resource key, both as localized text and as the raw key, and
 * then with the key plus each stick suffix. The stick mode it yields is what lookForLine passes to
 * the tool's constructor. Indicators are looked up first by name among the chart's series, then
 * loaded as a script module from the chart's data cache and wrapped in a new CustomIndicator.
 */
using System;
using System.Collections;
using ChartElements;
using App.Studies.Stick;
using Protocol;
using com.bravoro.zendetro.cash.indicators;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.chart
{
    /// <summary>
    /// Creates the chart's drawing tools and indicators from their menu captions.
    /// </summary>
    internal static class ChartWindowFactory
    {
        /// <summary>
        /// An entry's position in this array is the stick mode that Matches returns, so reordering
        /// the array changes the mode behind every caption.
        /// </summary>
        private static readonly string[] stickSuffixes = new string[] { ".StickToClose", ".StickToOpen", ".StickToHi", ".StickToLow", ".Free_hand" };

        /// <summary>
        /// The stick mode named by a caption: 0 close, 1 open, 2 high, 3 low, 4 free hand (also
        /// for tools without a stick choice).
        /// </summary>
        private static bool Matches(string name, string key, out int stick)
        {
            stick = 4;
            // A caption without a suffix keeps stick mode 4.
            if (name == Resources.getResource(key) || name == key)
                return true;
            for (int i = 0; i < stickSuffixes.Length; i++)
            {
                // E.g. key chart.tools.Line with i = 2 gives chart.tools.Line.StickToHi, which
                // yields stick mode 2.
                string k = key + stickSuffixes[i];
                if (name == Resources.getResource(k) || name == k)
                {
                    stick = i == 4 ? 4 : i;
                    return true;
                }
            }
            return false;
        }

        public static ChartDrawingObject lookForLine(ChartPanel chart, string name)
        {
            if (string.IsNullOrEmpty(name))
                return null;
            // Keys are checked in order and the first match wins; a caption that matches no key
            // gives null.
            int stick;
            if (Matches(name, "chart.tools.Line", out stick)) return new Indicators.TrendLine(chart, stick);
            if (Matches(name, "chart.tools.Fibretr", out stick)) return new FibonacciRetracement(chart, stick);
            if (Matches(name, "chart.tools.FibFan", out stick)) return new FibonacciTools.FibonacciLines(chart, stick);
            if (Matches(name, "chart.tools.FibArc", out stick)) return new MarkerPresets.FibonacciArcDrawing(chart, stick);
            if (Matches(name, "chart.tools.FibTga", out stick)) return new MetaStockCodes.FibonacciExtension(chart, stick);
            if (Matches(name, "chart.tools.FibSpiral", out stick)) return new Alerts.FibonacciSpiral(chart, stick);
            if (Matches(name, "chart.tools.FibTz", out stick)) return new Alerts.FibonacciTimeZones(chart, stick);
            if (Matches(name, "chart.tools.FibPhiChannel", out stick)) return new Alerts.FibonacciPhiChannel(chart, stick);
            if (Matches(name, "chart.tools.AndrewPitchfork", out stick)) return new Alerts.AndrewPitchfork(chart, stick);
            if (Matches(name, "chart.tools.horizontal", out stick)) return new MarkerPresets.AlertLine(chart, stick);
            if (Matches(name, "chart.tools.vertical", out stick)) return new StickLineIndicator(chart, stick);
            if (Matches(name, "chart.tools.Polygon", out stick)) return new MarkerPresets.PointSeriesTool(chart, stick, 3);
            if (Matches(name, "chart.tools.Rectangle", out stick)) return new MarkerPresets.PointSeriesTool(chart, stick, 2);
            if (Matches(name, "chart.tools.text", out stick)) return new TextDrawing(chart, stick);
            // The symbol tool takes no stick mode.
            if (Matches(name, "chart.tools.symbol", out stick)) return new ArrowTool(chart);
            return null;
        }

        /// <summary>An indicator already on the chart whose name is the given caption.</summary>
        public static IndicatorBase lookForInd(ChartPanel chart, string name, object tag)
        {
            // Only CustomIndicator series are compared by name.
            foreach (object o in chart.GetSeries())
            {
                CustomIndicator ci = o as CustomIndicator;
                if (ci != null && ci.Name == name)
                    return ci;
            }
            if (chart.DataCache != null && tag is string)
            {
                // The tag serves as the module key; the new indicator is built here but not added
                // to the chart.
                PTLIndicator module = chart.DataCache.GetIndicatorModule((string)tag) as PTLIndicator;
                if (module != null)
                    return new CustomIndicator(chart, module, true);
            }
            return null;
        }

        /// <summary>The indicator saved under a name: a compiled script module for the chart.</summary>
        public static IndicatorBase SelectIndicatorByName(ChartPanel chart, string name)
        {
            // A null tag makes lookForInd search only the chart's series, so the name itself is
            // then used as the module key.
            IndicatorBase found = lookForInd(chart, name, null);
            if (found != null)
                return found;
            PTLIndicator module = chart.DataCache != null ? chart.DataCache.GetIndicatorModule(name) as PTLIndicator : null;
            return module != null ? new CustomIndicator(chart, module, true) : null;
        }
    }
}
