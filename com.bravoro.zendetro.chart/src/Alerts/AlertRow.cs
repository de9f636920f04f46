/*
 * Holds the display state of one row in an alert list. It keeps the row's selection and visibility
 * flags, the alert and renderer it shows, its caption, and the rectangles for the hit, close,
 * settings and lamp areas.
 */
using System.Drawing;
using com.bravoro.zendetro.chart;
using com.bravoro.zendetro.util;

namespace Alerts
{
    internal class AlertRow
    {
        public bool isSelected;
        public Protocol.CustomIndicator alertRender;
        public Rectangle hitBox = new Rectangle();
        public Rectangle closeBox = new Rectangle();
        public Rectangle settingsBox = new Rectangle();
        public Rectangle lampBox = new Rectangle();
        public string caption = "";
        public bool isVisible;
        public ChartAlert alert;
        public AlertRow()
        {
            // The hit, close and settings boxes start at 16 by 16 with position 0,0, so their X
            // and Y must be set before hit-testing. lampBox is left empty.
            this.hitBox.Width = this.hitBox.Height = 16;
            this.closeBox.Width = this.closeBox.Height = 16;
            this.settingsBox.Width = this.settingsBox.Height = 16;
        }

    }
}
