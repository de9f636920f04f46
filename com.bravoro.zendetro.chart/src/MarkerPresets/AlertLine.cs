/*
 * A chart line defined by one anchor point, whose Y value and display settings are saved and
 * restored through a dynamic property list. The Properties getter builds a fresh list from the
 * current fields on each read, and takes an alert ID from the host's counter when none is set yet.
 * callBack reads the list back into the fields, adopts a stored ID and raises the host counter
 * past it, then recalculates the position and repaints. Together they let a line be saved and
 * reloaded while keeping its link to alerts through the "AlertsRelation" entry.
 */
using System.Collections;
using System.Drawing;

using ChartElements;
using com.bravoro.zendetro.chart;
using com.bravoro.zendetro.chart.graph.tools;
using com.bravoro.zendetro.util;

namespace MarkerPresets
{
    internal partial class AlertLine : ChartDrawingObject, IAlertTool
    {
        /// <summary>
        /// Starts at -1 and is carried through the hidden "xText" property.
        /// </summary>
        public int xText = -1;
        /// <summary>
        /// Backing field for ID; while it is empty, the next Properties read assigns an id from the
        /// host counter.
        /// </summary>
        public string alertId = "";

        public AlertLine(ChartPanel p, int stick)
        {
            chartPanel = p;
            // A single point whose [1] element holds the value exposed as the "Y" property.
            points = new double[1][];
            for (int i = 0; i < 1; i++)
            {
                points[i] = new double[2];
            }
            stickTo = stick;
            selectedPoint = -1;
        }

        public override ArrayList Properties
        {
            get
            {
                // A new synchronized list replaces propertyList on every read, so lists handed out
                // earlier are not changed by later reads.
                propertyList = ArrayList.Synchronized(new ArrayList());
                propertyList.Add(new DynProperty("Visible", GetVisible(), DynPropertyType.bool_0, "hidden"));
                propertyList.Add(new DynProperty("Stick to", stickTo, DynPropertyType.stick_to, "appearance"));
                propertyList.Add(new DynProperty("Color", color2, DynPropertyType.color, "appearance"));
                propertyList.Add(new DynProperty("Style", style, DynPropertyType.pair_hm, "appearance"));
                propertyList.Add(new DynProperty("Width", width, DynPropertyType.line_width, "appearance"));
                propertyList.Add(new DynProperty("Is ray", isRay, DynPropertyType.bool_0, "hidden"));
                propertyList.Add(new DynProperty("Ray style", rayStyle, DynPropertyType.pair_hm, "hidden"));
                propertyList.Add(new DynProperty("WinNum", winNum, DynPropertyType.integer, "hidden"));
                propertyList.Add(new DynProperty("CanDr", canDrag, DynPropertyType.bool_0, "hidden"));
                propertyList.Add(new DynProperty("xText", xText, DynPropertyType.integer, "hidden"));
                propertyList.Add(new DynProperty("Y", points[0][1], DynPropertyType.real, "General"));
                // A fresh counter value is used only when no ID is set yet, so
                // later reads keep the same id.
                if (string.IsNullOrEmpty(ID))
                {
                    // With the counter at 4, it becomes 5 and this line's ID becomes "5". The
                    // counter lives on the ChartHost, so lines on the same host draw from one
                    // sequence.
                    chartPanel.ChartHost.currentAlertToolId++;
                    ID = chartPanel.ChartHost.currentAlertToolId.ToString();
                }
                propertyList.Add(new DynProperty("AlertsRelation", ID, DynPropertyType.text, "hidden"));
                return propertyList;
            }
        }

        public override void callBack(ArrayList prop)
        {
            propertyList = prop;
            // Visibility and xText are each read inside their own try, so a list without usable
            // entries for them still restores the rest. A value of the wrong type for any of the
            // unguarded casts below throws out of callBack before the position is recalculated.
            try
            {
                SetVisible((bool)DynProperty.getPropValue(propertyList, "Visible"));
            }
            catch
            {
            }
            color2 = (int)DynProperty.getPropValue(propertyList, "Color");
            pen = new Pen(Color.FromArgb(color2));
            style = (int)DynProperty.getPropValue(propertyList, "Style");
            width = (int)DynProperty.getPropValue(propertyList, "Width");
            stickTo = (int)DynProperty.getPropValue(propertyList, "Stick to");
            isRay = (bool)DynProperty.getPropValue(propertyList, "Is ray");
            rayStyle = (int)DynProperty.getPropValue(propertyList, "Ray style");
            winNum = (int)DynProperty.getPropValue(propertyList, "WinNum");
            canDrag = (bool)DynProperty.getPropValue(propertyList, "CanDr");
            try
            {
                xText = (int)DynProperty.getPropValue(propertyList, "xText");
            }
            catch
            {
            }
            points[0][1] = (double)DynProperty.getPropValue(propertyList, "Y");
            // A null or empty relation leaves the current ID as it is.
            string relation = (string)DynProperty.getPropValue(propertyList, "AlertsRelation", "");
            if (!string.IsNullOrEmpty(relation))
            {
                ID = relation;
                // A kept ID must not be handed out again to a line added later.
                int id;
                // Restoring ID "12" while the counter is 7 raises the counter to 12, so the next
                // new line gets 13. A non-numeric ID is kept but leaves the counter alone.
                if (int.TryParse(relation, out id) && id > chartPanel.ChartHost.currentAlertToolId)
                    chartPanel.ChartHost.currentAlertToolId = id;
            }
            // The position is recalculated only after Y and all other settings are restored, and
            // the panel repaints after that.
            RecalculatePosition();
            chartPanel.Refresh();
        }

        public string ID
        {
            get
            {
                return alertId;
            }
            // A plain setter that does not touch the host counter.
            set
            {
                alertId = value;
            }
        }
    }
}
