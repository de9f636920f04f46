/*
 * Extends the text drawing with a corner number and x and y distances, shown as editable "General"
 * properties, and moves the inherited "Stick to" entry into the hidden group. Edited values come
 * back through callBack. It stores the three new values before handing the list on to TextDrawing.
 */
using System.Collections;
using com.bravoro.zendetro.util;
using com.bravoro.zendetro.chart;
using App.Studies.Stick;

namespace Alerts
{
    partial class CornerTextDrawing : TextDrawing
    {
        private int cornerNum;
        private int xDistance;
        private int yDistance;

        /// <summary>
        /// The value 4 goes to TextDrawing's stick argument and is stored in stickTo.
        /// </summary>
        internal CornerTextDrawing(ChartPanel p) : base(p, 4)
        {
        }

    override public ArrayList Properties
        {
            get
            {
                ArrayList a = base.Properties;
                // The entry is regrouped rather than removed, because TextDrawing.callBack still
                // reads "Stick to" from the same list.
                DynProperty prop = DynProperty.getPropertyByName(a, "Stick to");
                if (prop != null)
                {
                    prop.Group = "hidden";
                }
                prop = new DynProperty("Corener num", CornerNum, DynProperty.INTEGER, "General");
                // The editor limits the corner number to 0 through 3 in steps of 1.
                prop.Minimal = 0;
                prop.Maximal = 3;
                prop.Increment = 1;
                a.Add(prop);

                prop = new DynProperty("XDistance", XDistance, DynProperty.INTEGER, "General");
                a.Add(prop);

                prop = new DynProperty("YDistance", YDistance, DynProperty.INTEGER, "General");
                a.Add(prop);
                return a;
            }
        }

        override public void callBack(ArrayList prop)
        {
           // The keys must match the names used in Properties, including the spelling "Corener
           // num". They are set before base.callBack, which recomputes the text bounds and
           // refreshes the panel.
           CornerNum = (int)DynProperty.getPropValue(prop, "Corener num");
           XDistance = (int)DynProperty.getPropValue(prop,"XDistance");
           YDistance = (int)DynProperty.getPropValue(prop, "YDistance");
            base.callBack(prop);
        }
    }
}
