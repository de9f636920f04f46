/*
 * Holds a rectangle as four doubles and round-trips it through a LockingInfo XML element, reading
 * numbers back whether they were written with a comma or a dot decimal separator.
 */
using System;
using System.Globalization;
using System.Xml;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.controls.panels
{
	public class RelationCoord
	{
		public double width;
		public double heigth;
		public double left;
		public double top;

		public XmlElement XmlSettings{
			get{
				// Numbers are written with the current culture's ToString, so the decimal
				// separator may be a comma, which the setter accepts.
				XmlElement ie = XmlSaverLoader.XMLCreator.CreateElement("LockingInfo");
				ie.SetAttribute("width", width.ToString());
				ie.SetAttribute("heigth", heigth.ToString());
				ie.SetAttribute("left", left.ToString());
				ie.SetAttribute("top", top.ToString());
				return ie;
			}
			set{
				// Elements with any other name are ignored and all fields keep their values.
				if (value.Name != "LockingInfo")
					return;
				// A dot separator plus replacing commas makes parsing culture-independent: "12,5"
				// and "12.5" both give 12.5.
				NumberFormatInfo provider = new NumberFormatInfo();
				provider.NumberDecimalSeparator = ".";
				
				string strval;
				double val=0;
				
				// Each attribute must exist; one that fails to parse leaves its field unchanged.
				strval = value.Attributes["width"].Value;
				strval = strval.Replace(',','.');
				if (Double.TryParse(strval, NumberStyles.Any, provider, out val))
				{
					this.width = val ;
				}
				
				strval = value.Attributes["heigth"].Value;
				strval = strval.Replace(',','.');
				if (Double.TryParse(strval, NumberStyles.Any, provider, out val))
				{
					this.heigth = val ;
				}
				
				strval = value.Attributes["left"].Value;
				strval = strval.Replace(',','.');
				if (Double.TryParse(strval, NumberStyles.Any, provider, out val))
				{
					this.left = val ;
				}
				
				strval = value.Attributes["top"].Value;
				strval = strval.Replace(',','.');
				if (Double.TryParse(strval, NumberStyles.Any, provider, out val))
				{
					this.top = val ;
				}
				
				
				provider = null;
			}
		}


	}
}
