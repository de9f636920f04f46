/*
 * An alert action that, when run, asks the owning alert to paint a bar in a chosen color. The
 * color travels as an ARGB integer in both the property list and the XML attribute. It is turned
 * back into a Color with FromArgb in callBack and in the XML setter.
 */
using System;
using System.Collections;
using System.Xml;
using System.Drawing;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.chart
{
	/// <summary>
	/// Summary description for PaintBarAlertAction.
	/// </summary>
	public class PaintBarAlertAction : BaseChartAlertAction
	{
        /// <summary>
        /// Yellow until it is changed through Color, callBack or XmlSettings.
        /// </summary>
        private Color color = Color.Yellow;

        #region BaseChartAlertAction Members

        override public void  Run()
        {
            if (disableAfterRun)
            {
                // Disabling happens before the alert is called, even when there is no alert.
                Enabled = false;
            }
            if (alert != null)
            {
                alert.OnPaintBar(color);
            }
        }

        override public int GetCode()
        {
            return 8;
        }

        public Color Color
        {
            get
            {
                return color;
            }
            set
            {
                color = value;
            }
        }

        #endregion

        #region IWorkspaceStorable Members

        override public ArrayList Properties
        {
            get
            {
                ArrayList a = base.Properties;
                // The editor entry holds the ARGB integer, not the Color, and callBack expects an
                // int back.
                DynProperty prop = new DynProperty("color", color.ToArgb(), DynProperty.COLOR, "appearance");
                prop.PropertyComment = "Color";
                a.Add(prop);
                return a;
            }
        }

        override public void callBack(ArrayList v)
        {
            base.callBack(v);
            DynProperty prop = DynProperty.getPropertyByName(v, "color");
            if (prop != null)
            {
                Color = Color.FromArgb((int) prop.Value);
            }
        }
        #endregion

        override public XmlElement XmlSettings
        {
            get
            {
                XmlElement node = base.XmlSettings;
                node.SetAttribute("ActionCode", GetCode().ToString());
                // Stored as a signed decimal: yellow, ARGB 0xFFFFFF00, is written as -256, and
                // int.Parse reads it back unchanged.
                node.SetAttribute("Color", color.ToArgb().ToString());
                return node;
            }
            set
            {
                base.XmlSettings = value;
                // The Color attribute is required; its value goes to int.Parse without a check.
                Color = Color.FromArgb(int.Parse(value.Attributes["Color"].Value));
            }
        }
        #region IToolTipProvider Members

        override public string GetToolTip()
        {
            // Color.ToString shows the name of a named color, as in "Color [Yellow]". After
            // FromArgb it shows components instead, such as "Color [A=255, R=255, G=255, B=0]".
            return "Action: " + this.ToString() + "\n'" + color.ToString() + "'";
        }
        #endregion
    }
}
