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
        public int xText = -1;
        public string alertId = "";

        /// <summary>
        /// The line has one anchor point, stored as a pair of doubles; only its second value, Y, is
        /// edited.
        /// </summary>
        public AlertLine(ChartPanel p, int stick)
        {
            chart2 = p;
            points = new double[1][];
            for (int i = 0; i < 1; i++)
            {
                points[i] = new double[2];
            }
            stickTo2 = stick;
            selectedPoint = -1;
        }

        public override ArrayList Properties
        {
            get
            {
                // A new synchronized list is made on every read.
                propertyList2 = ArrayList.Synchronized(new ArrayList());
                propertyList2.Add(new DynProperty("Visible", GetVisible(), DynPropertyType.bool_0, "hidden"));
                propertyList2.Add(new DynProperty("Stick to", stickTo2, DynPropertyType.stick_to, "appearance"));
                propertyList2.Add(new DynProperty("Color", color2, DynPropertyType.color, "appearance"));
                propertyList2.Add(new DynProperty("Style", style, DynPropertyType.pair_hm, "appearance"));
                propertyList2.Add(new DynProperty("Width", width, DynPropertyType.line_width, "appearance"));
                propertyList2.Add(new DynProperty("Is ray", isRay, DynPropertyType.bool_0, "hidden"));
                propertyList2.Add(new DynProperty("Ray style", rayStyle, DynPropertyType.pair_hm, "hidden"));
                propertyList2.Add(new DynProperty("WinNum", winNum2, DynPropertyType.integer, "hidden"));
                propertyList2.Add(new DynProperty("CanDr", canDrag2, DynPropertyType.bool_0, "hidden"));
                propertyList2.Add(new DynProperty("xText", xText, DynPropertyType.integer, "hidden"));
                propertyList2.Add(new DynProperty("Y", points[0][1], DynPropertyType.real, "General"));
                // A fresh counter value is used only when no ID is set yet, so
                // later reads keep the same id.
                if (string.IsNullOrEmpty(ID))
                {
                    chart2.ChartHost.currentAlertToolId++;
                    ID = chart2.ChartHost.currentAlertToolId.ToString();
                }
                propertyList2.Add(new DynProperty("AlertsRelation", ID, DynPropertyType.text, "hidden"));
                return propertyList2;
            }
        }

        public override void callBack(ArrayList prop)
        {
            propertyList2 = prop;
            try
            {
                // A missing or mistyped Visible entry is ignored and leaves visibility unchanged.
                SetVisible((bool)DynProperty.getPropValue(propertyList2, "Visible"));
            }
            catch
            {
            }
            color2 = (int)DynProperty.getPropValue(propertyList2, "Color");
            pen = new Pen(Color.FromArgb(color2));
            style = (int)DynProperty.getPropValue(propertyList2, "Style");
            width = (int)DynProperty.getPropValue(propertyList2, "Width");
            stickTo2 = (int)DynProperty.getPropValue(propertyList2, "Stick to");
            isRay = (bool)DynProperty.getPropValue(propertyList2, "Is ray");
            rayStyle = (int)DynProperty.getPropValue(propertyList2, "Ray style");
            winNum2 = (int)DynProperty.getPropValue(propertyList2, "WinNum");
            canDrag2 = (bool)DynProperty.getPropValue(propertyList2, "CanDr");
            // xText may be absent from the list; then the previous value, -1 by default, stays.
            try
            {
                xText = (int)DynProperty.getPropValue(propertyList2, "xText");
            }
            catch
            {
            }
            points[0][1] = (double)DynProperty.getPropValue(propertyList2, "Y");
            // An empty relation keeps the ID set when the properties were read.
            string relation = (string)DynProperty.getPropValue(propertyList2, "AlertsRelation", "");
            if (!string.IsNullOrEmpty(relation))
            {
                ID = relation;
                // A kept ID must not be handed out again to a line added later.
                int id;
                if (int.TryParse(relation, out id) && id > chart2.ChartHost.currentAlertToolId)
                    chart2.ChartHost.currentAlertToolId = id;
            }
            RecalculatePosition();
            chart2.Refresh();
        }

        public string ID
        {
            get
            {
                return alertId;
            }
            set
            {
                alertId = value;
            }
        }
    }
}
