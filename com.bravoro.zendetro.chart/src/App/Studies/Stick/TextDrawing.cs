/*
 * A one-point chart text object that exposes its text, color, stick mode, font and position as a
 * list of dynamic properties. callBack takes the edited list back and updates the fields from it.
 * It then recalculates the text bounds and repaints the owning panel, so the two members make a
 * round trip through a property editor.
 */
using System.Collections;
using System.Drawing;
using com.bravoro.zendetro.util;
using com.bravoro.zendetro.chart;
using ChartElements;

namespace App.Studies.Stick
{
    partial class TextDrawing : ChartDrawingObject
    {
        /// <summary>
        /// Starts as a 9-point regular font and is replaced by whatever Font value callBack
        /// receives.
        /// </summary>
        public Font font = new Font("", 9f, System.Drawing.FontStyle.Regular);

        public TextDrawing(ChartPanel p, int stick)
        {
            chartPanel = p;
            // A single anchor point: points[0][0] is exposed as the "X" date-time property and
            // points[0][1] as the "Y" double.
            points = new double[1][];
            for (int i = 0; i < 1; i++)
            {
                points[i] = new double[2];
            }
            stickTo = stick;
            group = 8;
            width = 4;
            offset = 1;
            text2 = "Text";
            selectedPoint = -1;
        }

        override public ArrayList Properties
        {
            get
            {
                // Each read builds a new synchronized list, so lists handed out earlier are not
                // changed by later reads.
                propertyList = null;
                propertyList = ArrayList.Synchronized(new ArrayList());
                propertyList.Add(new DynProperty("Visible", Visible, DynProperty.BOOLEAN, "hidden"));
                // The "Text" entry is added only while text2 is not null.
                if (text2 != null)
                {
                    propertyList.Add(new DynProperty("Text", text2, DynProperty.STRING, "appearance"));
                }
                propertyList.Add(new DynProperty("Color", color2, DynProperty.COLOR, "appearance"));
                propertyList.Add(new DynProperty("Stick to", stickTo, DynProperty.LINESTICK, "appearance"));
                propertyList.Add(new DynProperty("Font", font, DynProperty.FONT, "appearance"));
                propertyList.Add(new DynProperty("WinNum", winNum, DynProperty.INTEGER, "hidden"));
                propertyList.Add(new DynProperty("CanDr", canDrag, DynProperty.BOOLEAN, "hidden"));
                // Position, window number and drag flag travel as hidden entries so callBack can
                // restore them from the same list.
                propertyList.Add(new DynProperty("X", points[0][0], DynProperty.DATETIME, "hidden"));
                propertyList.Add(new DynProperty("Y", points[0][1], DynProperty.DOUBLE, "hidden"));
                return propertyList;
            }
        }

        override public void callBack(ArrayList prop)
        {
            propertyList = prop;
            // Any exception while reading "Visible" is swallowed and the previous Visible value is
            // kept; the reads after it have no such guard.
            try
            {
                Visible = (bool)DynProperty.getPropValue(propertyList, "Visible");
            }
            catch
            {
            }
            color2 = (int)DynProperty.getPropValue(propertyList, "Color");
            font = (Font)DynProperty.getPropValue(propertyList, "Font");
            stickTo = (int)DynProperty.getPropValue(propertyList, "Stick to");
            text2 = (string)DynProperty.getPropValue(propertyList, "Text");
            points[0][0] = (double)DynProperty.getPropValue(propertyList, "X");
            points[0][1] = (double)DynProperty.getPropValue(propertyList, "Y");
            winNum = (int)DynProperty.getPropValue(propertyList, "WinNum");
            canDrag = (bool)DynProperty.getPropValue(propertyList, "CanDr");
            // Bounds are recomputed after the text and font are set, then the panel is refreshed
            // so the change is drawn.
            UpdateTextBounds();
            chartPanel.Refresh();
        }
    }
}
