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
        /// A fresh Font is created for each drawing. callBack replaces it with the font from the
        /// property list.
        /// </summary>
        public Font font = new Font("", 9f, System.Drawing.FontStyle.Regular);

        public TextDrawing(ChartPanel p, int stick)
        {
            chart2 = p;
            // One anchor point, held as an x and y pair.
            points = new double[1][];
            for (int i = 0; i < 1; i++)
            {
                points[i] = new double[2];
            }
            stickTo2 = stick;
            group = 8;
            width = 4;
            offset = 1;
            text2 = "Text";
            // Minus one means no point is selected.
            selectedPoint = -1;
        }

        override public ArrayList Properties
        {
            get
            {
                // The list is rebuilt on every read, so stored references to an earlier list stop
                // tracking the drawing.
                propertyList2 = null;
                propertyList2 = ArrayList.Synchronized(new ArrayList());
                propertyList2.Add(new DynProperty("Visible", Visible, 4, "hidden"));
                if (text2 != null)
                {
                    // The Text entry is left out when text2 is null. callBack then reads Text as
                    // null.
                    propertyList2.Add(new DynProperty("Text", text2, 3, "appearance"));
                }
                propertyList2.Add(new DynProperty("Color", color2, 2, "appearance"));
                propertyList2.Add(new DynProperty("Stick to", stickTo2, 14, "appearance"));
                propertyList2.Add(new DynProperty("Font", font, 26, "appearance"));
                propertyList2.Add(new DynProperty("WinNum", winNum2, 0, "hidden"));
                propertyList2.Add(new DynProperty("CanDr", canDrag2, 4, "hidden"));
                propertyList2.Add(new DynProperty("X", points[0][0], 5, "hidden"));
                propertyList2.Add(new DynProperty("Y", points[0][1], 1, "hidden"));
                return propertyList2;
            }
        }

        override public void callBack(ArrayList prop)
        {
            propertyList2 = prop;
            // Lists without a Visible entry keep the current visibility instead of failing.
            try
            {
                Visible = (bool)DynProperty.getPropValue(propertyList2, "Visible");
            }
            catch
            {
            }
            // All other entries are required. A missing entry or a wrong type throws here.
            color2 = (int)DynProperty.getPropValue(propertyList2, "Color");
            font = (Font)DynProperty.getPropValue(propertyList2, "Font");
            stickTo2 = (int)DynProperty.getPropValue(propertyList2, "Stick to");
            text2 = (string)DynProperty.getPropValue(propertyList2, "Text");
            points[0][0] = (double)DynProperty.getPropValue(propertyList2, "X");
            points[0][1] = (double)DynProperty.getPropValue(propertyList2, "Y");
            winNum2 = (int)DynProperty.getPropValue(propertyList2, "WinNum");
            canDrag2 = (bool)DynProperty.getPropValue(propertyList2, "CanDr");
            // Bounds are recomputed before the refresh so that the repaint uses the new text and
            // font.
            UpdateTextBounds();
            chart2.Refresh();
        }
    }
}
