/*
 * Holds the layout, colours, label font and scroll state of one chart grid pane, and converts them
 * to and from a keyed DynProperty list. The Properties getter writes the current settings out
 * under fixed string keys, and callBack reads the same keys back and applies them. When a visible
 * index is set and the panel's first graph is a BarSeries, callBack also forwards the list to the
 * bar series and the panel, then refreshes the panel. Both constructors end by calling
 * make_zoom_step_options, and the second one runs the parameterless constructor first, so its
 * arguments override those defaults.
 */
using System;
using System.Collections;
using com.bravoro.zendetro.util;
using System.Drawing;
using App.Studies.Stick;
using Protocol;

namespace com.bravoro.zendetro.chart
{
	/// <summary>
	/// Chart grid pane: layout, colours and persisted settings.
	/// </summary>
	internal partial class ChartGrid: ICaller, IDisposable
	{
		private int visibleIndex;
		private int lastBar;

		public int OriginX = 0;   // left upper corner
		public int OriginY = 0;

		public int LeftMargin;
		public int TopMargin;

		public int Width=100;
		private int width0=100;
		public int MaxPoints = 100;
		public int Capacity = 100;

		public int PlotHeight = 55;
		public int TickLength = 14;
		public int LabelSpacing = 15;
		public int LabelHeight = 14;

		public bool AutoScroll;

		public Color PlotBackground = Color.White;
		public int	 Padding = 10;

		/// <summary>
		/// The -1 default does not survive construction: the parameterless constructor sets 0, and
		/// the other constructor sets its sync argument.
		/// </summary>
		public int   SyncWith = -1;

        internal string Name = "NAME";

		private double minY;
		private double maxY;
		private bool hasVisibleIndex;

		/// <summary>
		/// callBack sets the line and tick flags together from GridVisible, so after a settings
		/// load both equal it.
		/// </summary>
		public bool AutoYScale=true, GridLinesVisible=true, GridTicksVisible=true;

		public double FloatMinY;
		public double FloatMaxY;

		public bool ShowAxis = true;
		public double YZoom = 1;
		public bool   StickToEnd=true;

        /// <summary>
        /// An empty family name at 7 points; callBack falls back to the same font when reading it
        /// fails, and Properties restores it when the field is null.
        /// </summary>
        public Font LabelFont = new Font("", 7f, FontStyle.Regular);
        public SolidBrush LabelBrush = new SolidBrush(Color.Black);

		public ChartPanel ChartPanel;
		internal ArrayList propertyList;

		internal Color BackgroundBottomColor=Color.Black;  // backgr. bottom
		internal Color BackgroundTopColor	=Color.Black;  // backgr. top
		internal Color TextColor  =Color.Black;  // grid's font
		/// <summary>
		/// Kept in step with TextColor: the constructor and callBack build a new brush each time
		/// they set the colour.
		/// </summary>
		internal SolidBrush TextBrush = new SolidBrush(Color.Black);  // grid's font
		internal int	 GridStyle	= 0;
		internal bool GridVisible;
		internal bool ShowLastPoint;
		private Color gridColor=Color.Black;  // grid
		/// <summary>
		/// Created once, in the parameterless constructor, from gridColor and the dash style
		/// ChartUtil maps GridStyle to.
		/// </summary>
		private Pen gridPen;

		public IndicatorBase Markers;
		public int SelectedIndex;
		public bool IsSelected;

		/// <summary>
		/// The parameterless constructor replaces Series1 with another new IndicatorBase after this
		/// initializer runs.
		/// </summary>
		public IndicatorBase Series1 = new IndicatorBase();
		public IndicatorBase Series2 = new IndicatorBase();	
		public IndicatorBase Series3 = new IndicatorBase();	
		public IndicatorBase Series4 = new IndicatorBase();	
		public IndicatorBase Series5 = new IndicatorBase();	
		public IndicatorBase Series6 = new IndicatorBase();	
		public IndicatorBase Series7 = new IndicatorBase();	
		public IndicatorBase Series8 = new IndicatorBase();	
		public IndicatorBase Series9 = new IndicatorBase();	
		public IndicatorBase Series10 = new IndicatorBase();	
		public IndicatorBase Series11=new IndicatorBase();	
		public IndicatorBase Series12=new IndicatorBase();	
		public IndicatorBase Series13=new IndicatorBase();	
		public IndicatorBase Series14=new IndicatorBase();	
		public IndicatorBase Series15=new IndicatorBase();	
		public IndicatorBase Series16=new IndicatorBase();
		public IndicatorBase Series17=new IndicatorBase();
		public IndicatorBase Series18=new IndicatorBase();
		public int SelectedLayer=-1;
		public IndicatorBase Series19 = new IndicatorBase();
		public IndicatorBase Series20 = new IndicatorBase();

		private Rectangle clipRect=new Rectangle();

		// =================================================================
		  
		public ChartGrid()
		{
			OriginX=0;
			OriginY=0;
			Height=0;
			Width=0;
			ChartPanel = null;

			BackgroundBottomColor=Color.Black;  // backgr. bottom
			BackgroundTopColor	=Color.Black;  // backgr. top
			gridColor=Color.Black;
			TextColor=Color.Black;
			TextBrush=new SolidBrush(TextColor);
			GridStyle		=0;
			GridVisible		=true;
			Name		="NAME";
			SyncWith		=0;
			Series1=new IndicatorBase();
			gridPen = new Pen(gridColor);
			gridPen.DashStyle=ChartUtil.GetDashStyle(GridStyle);
			make_zoom_step_options();
		}
		   
		/// <summary>
		/// Chains to the parameterless constructor, so the pen, brushes and font exist before these
		/// arguments are applied; the grid colour goes through the GridColor property rather than
		/// the field.
		/// </summary>
		public ChartGrid(string nm, ChartPanel p, int x, int y, int w, int h,Color cFB, Color cFT, Color cG,int grSt, bool grH, int sync) : this()
		{
			OriginX=x;
			OriginY=y;
			Height=h;
			Width=w;
			ChartPanel=p;
			BackgroundBottomColor=cFB;  // backgr. bottom
			BackgroundTopColor	=cFT;  // backgr. top
			GridStyle		=grSt;
			GridColor	= cG;
			GridVisible		=grH;
			Name		=nm;
			SyncWith		=sync;
			// make_zoom_step_options runs again here, after the layout values and name are set,
			// although the chained constructor already ran it.
			make_zoom_step_options();
		}

		/// <summary>
		/// Applies a list shaped like the one Properties builds. Colours arrive as ARGB ints, so
		/// -16777216 comes back as opaque black. Reads outside a try block throw if a key is
		/// missing or holds another type, and the fields assigned before that point keep their new
		/// values.
		/// </summary>
		public virtual void callBack(ArrayList prop)
		{
			propertyList=prop;
			BackgroundBottomColor=Color.FromArgb((int)(DynProperty.getPropValue(propertyList,"Backgr. bottom")));
			BackgroundTopColor=Color.FromArgb((int)(DynProperty.getPropValue(propertyList,"Backgr. top")));
			SyncWith=(int) DynProperty.getPropValue(propertyList,"Sync with");
			GridStyle=(int)(DynProperty.getPropValue(propertyList,"Grid style"));
			GridColor=Color.FromArgb((int)(DynProperty.getPropValue(propertyList,"Grid color")));
			// If the text colour is missing or not an int, the previous TextColor and TextBrush
			// stay.
			try
			{
				TextColor=Color.FromArgb((int) (DynProperty.getPropValue(propertyList,"Text color")));
				TextBrush=new SolidBrush(TextColor);
			}
			catch{}
			
			GridVisible=(bool)DynProperty.getPropValue(propertyList,"Grid visible");
			// A failed font read, or a failure inside make_zoom_step_options, resets the font to
			// the 7-point default, and the zoom options are then not rebuilt.
			try
			{
                LabelFont = (Font)DynProperty.getPropValue(propertyList, "Font");
                make_zoom_step_options();
            }
            catch
            {
                LabelFont = new Font("", 7f, FontStyle.Regular); 
            }
			ShowLastPoint=(bool)DynProperty.getPropValue(propertyList,"showLastPoint");

			OriginX=(int) (DynProperty.getPropValue(propertyList,"x0"));
			OriginY=(int) (DynProperty.getPropValue(propertyList,"y0"));
			Height=(int)DynProperty.getPropValue(propertyList,"height");
			Width=(int)(DynProperty.getPropValue(propertyList,"width"));
			Name=(string)(DynProperty.getPropValue(propertyList,"name"));
			GridLinesVisible=GridVisible;
			GridTicksVisible=GridVisible;

            // attempt to set the chart position values
            try
            {
                // These assignments run in order, so if one key is missing the ones before it keep
                // their new values and the rest keep their old ones; the exception is swallowed.
                VisibleIndex = (int)DynProperty.getPropValue(propertyList, "im");
                LastBar = (int)DynProperty.getPropValue(propertyList, "i1");
                AutoYScale = (bool)DynProperty.getPropValue(propertyList, "autoYScale");
                MinY = (double)DynProperty.getPropValue(propertyList, "minFloatY");
                MaxY = (double)DynProperty.getPropValue(propertyList, "maxFloatY");
                StickToEnd = (bool)DynProperty.getPropValue(propertyList, "stickI1toEnd");
            }
            catch
            {

            }

			// The list is forwarded only when a visible index is set and the first graph is a
			// BarSeries; getBarSeries can still return null, hence the null-conditional call.
			if(HasVisibleIndex && ChartPanel!=null && ChartPanel.getGraph()[0] is BarSeries)
			{
                BarSeries pts = ChartPanel.getBarSeries();
                pts?.callBack(propertyList);
                ChartPanel.callBack(propertyList);
            }
			// Refresh runs whenever a panel is attached, whether or not the list was forwarded.
			if (ChartPanel != null)
				ChartPanel.Refresh();
		}

		/// <summary>
		/// Each read builds a new synchronized list, stores it in propertyList and returns it. The key
		/// strings must match the ones callBack reads, or the values will not survive a round trip.
		/// Keys in the "hidden" group carry layout and scroll state rather than user-facing
		/// settings.
		/// </summary>
		public virtual ArrayList Properties
		{
			get
			{
				// A new list on each read, so a caller holding an earlier result keeps its own
				// list while propertyList points to the latest one.
				propertyList=ArrayList.Synchronized(new ArrayList());
				propertyList.Clear();
				propertyList.Add(new DynProperty("Text color",TextColor.ToArgb(), DynProperty.COLOR,"appearance"));
				// Reads the gridColor field directly, while callBack writes the colour through the
				// GridColor property.
				propertyList.Add(new DynProperty("Grid color",gridColor.ToArgb(), DynProperty.COLOR,"appearance"));
				propertyList.Add(new DynProperty("Backgr. bottom",BackgroundBottomColor.ToArgb(), DynProperty.COLOR,"appearance"));
				propertyList.Add(new DynProperty("Backgr. top",BackgroundTopColor.ToArgb(), DynProperty.COLOR,"appearance"));
                if (LabelFont == null) LabelFont = new Font("", 7f, FontStyle.Regular);
                propertyList.Add(new DynProperty("Font",LabelFont, DynProperty.FONT,"appearance"));
				propertyList.Add(new DynProperty("Grid style",GridStyle, DynProperty.CSSTYLE,"appearance"));
				propertyList.Add(new DynProperty("Grid visible",GridVisible, DynProperty.BOOLEAN,"appearance"));
				propertyList.Add(new DynProperty("Sync with",SyncWith, DynProperty.INTEGER,"hidden"));
				propertyList.Add(new DynProperty("x0",OriginX, DynProperty.INTEGER,"hidden"));
				propertyList.Add(new DynProperty("y0",OriginY, DynProperty.INTEGER,"hidden"));
				propertyList.Add(new DynProperty("height",Height, DynProperty.INTEGER,"hidden"));
				propertyList.Add(new DynProperty("width",Width, DynProperty.INTEGER,"hidden"));
				propertyList.Add(new DynProperty("name",Name, DynProperty.STRING,"hidden"));
				propertyList.Add(new DynProperty("showLastPoint",ShowLastPoint, DynProperty.BOOLEAN,"hidden"));
				// VisibleIndex and LastBar go out as im and i1; callBack reads them inside its try
				// block, so a list lacking them still loads the other settings.
				propertyList.Add(new DynProperty("im",VisibleIndex, DynProperty.INTEGER,"hidden"));
				propertyList.Add(new DynProperty("i1",LastBar, DynProperty.INTEGER,"hidden"));
				propertyList.Add(new DynProperty("autoYScale", AutoYScale, DynProperty.BOOLEAN, "hidden"));
				propertyList.Add(new DynProperty("minFloatY", MinY, DynProperty.DOUBLE, "hidden"));
				propertyList.Add(new DynProperty("maxFloatY", MaxY, DynProperty.DOUBLE, "hidden"));
				propertyList.Add(new DynProperty("stickI1toEnd", StickToEnd, DynProperty.BOOLEAN, "hidden"));
				return propertyList;
			}
		}
		/// <summary>
		/// Drops only the panel link, after which callBack neither forwards the list nor refreshes
		/// a panel.
		/// </summary>
		public void Dispose()
		{
			ChartPanel=null;
		}

		/// <summary>
		/// Price step sizes from largest to smallest, 24 entries from 100000 down to 0.0001;
		/// static, so every grid shares them.
		/// </summary>
		private static double[] zoomStepPrice = new double [] {100000, 10000, 1000, 500, 100, 50, 20, 10, 7.5, 5, 2.5, 1, 0.5, 0.2, 0.1, 0.05, 0.02, 0.01, 0.005, 0.002, 0.001, 0.0005, 0.0002, 0.0001};
		/// <summary>
		/// Volume step sizes, 44 entries from 250000 down to 0.00001, also in descending order.
		/// </summary>
		private static double[] zoomStepVolume = new double [] {250000, 150000, 100000, 75000, 50000, 25000, 15000, 10000, 7500, 5000, 2500, 1000, 750, 500, 250, 100, 75, 50, 25, 10, 7.5, 5, 2.5, 1, 0.75, 0.5, 0.25, 0.1, 0.075, 0.05, 0.025, 0.01, 0.0075, 0.005, 0.0025, 0.001, 0.00075, 0.0005, 0.00025, 0.0001, 0.000075, 0.00005, 0.000025, 0.00001};
	}
}
