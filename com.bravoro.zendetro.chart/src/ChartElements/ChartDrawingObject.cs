/*
 * Base for chart drawing objects whose settings go through a list of DynProperty entries.
 * Properties builds that list from the current fields, and callBack reads an edited list back into
 * the same fields by entry name, so a setting added to one must be added to the other under the
 * same name. Anchor points are stored as X/Y pairs in points and written back in place. Objects
 * that implement IAlertTool take a new ID from the chart host's counter on every read of
 * Properties, and an ID from the list replaces it on callBack.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using com.bravoro.zendetro.chart;
using com.bravoro.zendetro.chart.graph.tools;
using com.bravoro.zendetro.commons;
using com.bravoro.zendetro.commons.chart;
using com.bravoro.zendetro.util;

namespace ChartElements
{
    internal partial class ChartDrawingObject: ICaller, IDisposable
    {
        public static int flagMarked = 4;
        /// <summary>
        /// Each entry is indexed with [0] as the time (exposed as DATETIME) and [1] as the price.
        /// callBack writes into these existing arrays, so every entry must already be allocated.
        /// </summary>
        public double[][] points;
        public int selectedPoint;
        private double anchorX;
        private double anchorY;
        public ChartPanel chartPanel;
        public int winNum = -1;
        public int stickTo;
        public int color2 = Color.Black.ToArgb();
        public int width = 1;
        public int style;
        private bool visible = true;
        public bool isRay;
        /// <summary>
        /// Single-bit values from 1 to 1024, so several can be combined with | and tested with
        /// &amp;.
        /// </summary>
        public static int flagSelected = 1;
        public static int flagHovered = 2;
        public static int flagLocked = 4;
        public static int flagDragging = 8;
        public static int flagResizing = 16;
        public static int flagHidden = 32;
        public static int flagFrozen = 64;
        public static int flagHighlighted = 128;
        public static int flagDirty = 256;
        public static int flagPending = 512;
        public static int flagPersisted = 1024;
        public bool isLocked;
        public int mode;
        public Pen pen;
        public int rayStyle;
        public string text2;
        public int offset;
        public bool canDrag;
        public int group;
        public int weight = 1;
        public int tolerance = 5;
        public ObjectTypes objectType = ~ObjectTypes.None;
        public double price;
        public double[] levels;
        public ArrayList propertyList;
        private string description;

		public ChartDrawingObject()
		{
			this.Initialize();
		}

		public virtual ArrayList Properties
		{
			get
			{
				// A new synchronized list is built on every read and replaces the stored
				// propertyList.
				this.propertyList = ArrayList.Synchronized(new ArrayList());
				this.propertyList.Add(new DynProperty("Visible", this.IsShown(), DynProperty.BOOLEAN, "hidden"));
				this.propertyList.Add(new DynProperty("Stick to", this.stickTo, DynProperty.LINESTICK, "appearance"));
				this.propertyList.Add(new DynProperty("Color", this.color2, DynProperty.COLOR, "appearance"));
				this.propertyList.Add(new DynProperty("Style", this.style, DynProperty.CSSTYLE, "appearance"));
				this.propertyList.Add(new DynProperty("Width", this.width, DynProperty.LINEWIDTH, "appearance"));
				this.propertyList.Add(new DynProperty("Is ray", this.isRay, DynProperty.BOOLEAN, "appearance"));
                this.propertyList.Add(new DynProperty("Ray style", this.rayStyle, DynProperty.CSSTYLE, "appearance"));
				if (this is IAlertTool)
				{
					// The counter goes up on every read of Properties, so reading it twice gives
					// the tool two different IDs.
					this.chartPanel.ChartHost.currentAlertToolId++;
					((IAlertTool)this).ID = this.chartPanel.ChartHost.currentAlertToolId.ToString();
                    this.propertyList.Add(new DynProperty("AlertsRelation", ((IAlertTool)this).ID, DynProperty.STRING, "hidden"));
				}
                this.propertyList.Add(new DynProperty("WinNum", this.winNum, DynProperty.INTEGER, "hidden"));
                this.propertyList.Add(new DynProperty("CanDr", this.canDrag, DynProperty.BOOLEAN, "hidden"));
				// One X and one Y entry per point, named with the point's index, for example X0/Y0
				// and X1/Y1. callBack looks them up by the same names.
				for (int i = 0; i < this.points.Length; i++)
				{
                    this.propertyList.Add(new DynProperty("X" + i, this.points[i][0], DynProperty.DATETIME, "hidden"));
                    this.propertyList.Add(new DynProperty("Y" + i, this.points[i][1], DynProperty.DOUBLE, "hidden"));
				}
				try
				{
					// An exception in this loop is caught, and the list is returned with whatever
					// level entries were added before it.
					if (this.levels != null)
					{
						for (int j = 0; j < this.levels.Length; j++)
						{
                            this.propertyList.Add(new DynProperty("Level" + j + "%", this.levels[j], DynProperty.DOUBLE, "General"));
						}
					}
				}
				catch
				{
				}
				return this.propertyList;
			}
		}

		public virtual void callBack(System.Collections.ArrayList prop)
		{
			this.propertyList = prop;
			try
			{
				// Visible is optional. A failed read or cast is ignored and the current visibility
				// is kept.
				this.IsShown((bool)DynProperty.getPropValue(this.propertyList, "Visible"));
			}
			catch
			{
			}
			// Color, Style, Width, WinNum, CanDr and the X/Y reads are not guarded, so an
			// exception from any of them stops callBack and skips later fields,
			// OnPropertiesApplied and the refresh.
			this.color2 = (int)DynProperty.getPropValue(this.propertyList, "Color"); 
            // The pen is rebuilt from the new color. The width and style read below are not
            // applied to it here.
            this.pen = new Pen(Color.FromArgb(this.color2));
			this.style = (int)DynProperty.getPropValue(this.propertyList, "Style");
            this.width = (int)DynProperty.getPropValue(this.propertyList, "Width");
			try
			{
				this.stickTo = (int)DynProperty.getPropValue(this.propertyList, "Stick to");
			}
			catch
			{
			}
			try
			{
				// Both values share one try, so if "Is ray" fails, rayStyle is not read either.
				this.isRay = (bool)DynProperty.getPropValue(this.propertyList, "Is ray");
                this.rayStyle = (int)DynProperty.getPropValue(this.propertyList, "Ray style"); 
			}
			catch
			{
			}
			try
			{
				if (this.levels != null)
				{
					for (int i = 0; i < this.levels.Length; i++)
					{
						// The number of levels is fixed by the existing array. Each level is read
						// back under the same "Level{i}%" name that Properties wrote.
						this.levels[i] = (double)DynProperty.getPropValue(this.propertyList, "Level" + i + "%");
					}
				}
			}
			catch
			{
			}
            this.winNum = (int)DynProperty.getPropValue(propertyList, "WinNum"); 
			this.canDrag = (bool)DynProperty.getPropValue(this.propertyList, "CanDr");
			for (int j = 0; j < this.points.Length; j++)
			{
				this.points[j][0] = (double)DynProperty.getPropValue(this.propertyList, "X" + j);
				this.points[j][1] = (double)DynProperty.getPropValue(this.propertyList, "Y" + j);
			}
			if (this is IAlertTool)
			{
				// Uses the overload with a "" default. An empty value keeps the ID the tool
				// already has.
				string str = (string) DynProperty.getPropValue(this.propertyList, "AlertsRelation", "");
				if (!string.IsNullOrEmpty(str))
				{
					((IAlertTool)this).ID = str;
				}
			}
            // The hook runs before Refresh, so the repaint sees whatever it changes.
            OnPropertiesApplied();
			this.chartPanel.Refresh();
		}

        /// <summary>
        /// Drops the panel, pen and property list references. A later callBack would fail at
        /// chartPanel.Refresh.
        /// </summary>
        public void Dispose()
        {
            chartPanel = null;
            pen = null;
            propertyList = null;
        }
	}
}
