/*
 * Holds chart data and color settings, P/Invoke signatures for kernel32 file mapping and
 * msfl70.dll, two chart drawing objects, and several groups of constants. InfoWindow and StickLine
 * save their settings the same way. The Properties getter packs the current state into named
 * DynProperty entries. callBack reads entries with the same names back into fields, so a name used
 * on one side must match the other. ChartData passes its properties and callbacks on to its Caller
 * series. ColorScheme builds its pens and brushes once, from the colors given to its constructor.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using com.bravoro.zendetro.chart;
using com.bravoro.zendetro.chart.screen;

namespace com.bravoro.zendetro.chart{
	using System;
	using System.Collections;
	internal partial class ChartData:util.ICaller
	{
		public cash.CashItem CurrentItem=null;
		/// <summary>
		/// Both Properties and callBack go through Caller. Properties dereferences it with no
		/// guard, so Caller must be set before that getter is read.
		/// </summary>
		public Protocol.BarSeries Caller=null;
		public ColorScheme Style=null;
		/// <summary>
		/// Each of the three layers is created with the object, so none of them is null after
		/// construction.
		/// </summary>
		public App.Studies.Stick.IndicatorBase ForeLayer=new App.Studies.Stick.IndicatorBase();
		public App.Studies.Stick.IndicatorBase BackLayer=new App.Studies.Stick.IndicatorBase();
		public App.Studies.Stick.IndicatorBase TextLayer=new App.Studies.Stick.IndicatorBase();
		public ChartDataMatrix DataSource=null;
		public bool IsActive=false;
		public string Title;
		public bool IsVisible=false;
		public string Caption="";
		
		/// <summary>
		/// Each read returns a new ArrayList filled by AddRange, so adding or removing entries in
		/// the result leaves Caller's list unchanged. The entry objects themselves are shared, not
		/// copied.
		/// </summary>
		public ArrayList Properties{ get{ ArrayList v=new ArrayList(); v.AddRange(Caller.Properties);return v;}}
		
		public void callBack(ArrayList v)
		{
			// Any exception from the forwarded call, including one caused by a null Caller, is
			// caught and dropped, so this method never reports a failure to its caller.
			try{
				Caller.callBack(v);
			}catch{
			}
		}
	}
	internal partial class ColorScheme
	{
		public string Name;
		public Color TopColor;
		public Color BottomColor;
		public Color BorderColor;
		public Pen BorderPen;
		public Pen ThickBorderPen;
		public SolidBrush BottomBrush;
		public SolidBrush TopBrush;
		public Bitmap Image;
		
		/// <summary>
		/// Both border pens use borderColor, and the thick one is widened to 2. Each brush is a
		/// solid brush in its matching color. Pens and brushes are built only here, so later
		/// assignments to the Color fields do not change what they draw with.
		/// </summary>
		public ColorScheme(string name,Color topColor,Color bottomColor,Color borderColor,Bitmap bmp)
		{
			Name=name;
			TopColor=topColor;
			BottomColor=bottomColor;
			BorderColor=borderColor;
			BorderPen=new Pen(borderColor);
			ThickBorderPen=new Pen(borderColor);
			ThickBorderPen.Width=2;
			BottomBrush=new SolidBrush(bottomColor);
			TopBrush=new SolidBrush(topColor);
			Image=bmp;
		}
	}
	internal class DateMarker:App.Studies.Stick.IndicatorBase
	{
		public Bitmap Icon;
		public int X;
		public int Y;
		public Color TextColor;
		public Brush Fill;
		public string DateText="";
		
		/// <summary>
		/// Sets the inherited bounds to a fixed 30 by 10 box at (x, y) whatever the length of date.
		/// For example, x=100 and y=20 give a box from (100,20) to (130,30).
		/// </summary>
		public DateMarker(int x,int y,SolidBrush brush,string date,Bitmap bmp)
		{
			X=x;Y=y;Fill=brush;DateText=date;
			Icon=bmp;
			bounds=new Rectangle(x,y,30,10);
		}
	}
	internal class IndicatorLabel:App.Studies.Stick.IndicatorBase
	{
		public Rectangle Bounds;
		public Protocol.BarSeries Indicator;
		
		/// <summary>
		/// Keeps a reference to the series being labelled together with its rectangle.
		/// </summary>
		public IndicatorLabel(Protocol.BarSeries ind,Rectangle rect)
		{Bounds=rect;Indicator=ind;}
	}
}
namespace ChartElements {
	using System;
	using System.Runtime.InteropServices;
	/// <summary>
	/// The kernel32 imports are private to this class. The msfl70.dll imports are public static, so
	/// other classes call them directly.
	/// </summary>
	sealed class MsflNative {
		const uint PageReadWrite=4;
		const uint FileMapWrite=2;
		const int ErrorBase=7001;
		/// <summary>
		/// DllImport attributes need constant strings, so each import below names the DLL
		/// literally. Assigning LibraryName at run time does not change which DLL they bind to.
		/// </summary>
		public static string LibraryName="msfl70.dll";
		/// <summary>
		/// The ANSI entry point is named, so the string argument is marshalled as ANSI.
		/// SetLastError lets callers read the Win32 error code through Marshal.GetLastWin32Error
		/// after a call.
		/// </summary>
		[DllImport("kernel32.dll",EntryPoint="CreateFileMappingA",SetLastError=true)]
		static extern System.Int32 CreateFileMapping(System.UInt32 p0,System.UInt32 p1,System.UInt32 p2,System.Int32 p3,
			System.Int32 p4,System.String p5);
		[DllImport("kernel32.dll",EntryPoint="MapViewOfFile",SetLastError=true)]
		static extern System.UInt32 MapViewOfFile(System.Int32 p0,System.UInt32 p1,System.UInt32 p2,
			System.UInt32 p3,System.Int32 p4);
		[DllImport("kernel32.dll",EntryPoint="UnmapViewOfFile",SetLastError=true)]
		static extern System.Int32 UnmapViewOfFile(System.UInt32 p0);
		[DllImport("kernel32.dll",EntryPoint="CloseHandle",SetLastError=true)]
		static extern System.Int32 CloseHandle(System.Int32 p0);
		// Source : msfl70.dll
		[DllImport("msfl70.dll", EntryPoint="MSFL1_Initialize")]
		public static extern System.Int32 MSFL1_Initialize(System.String p0,System.String p1,System.Int32 p2);
		
		// Source : msfl70.dll
		[DllImport("msfl70.dll", EntryPoint="MSFL1_Shutdown")]
		public static extern System.Int32 MSFL1_Shutdown();

		// Source : msfl70.dll
		[DllImport("msfl70.dll", EntryPoint="MSFL1_BuildMetaStockDirectory")]
		public static extern System.Int32 MSFL1_BuildMetaStockDirectory(System.Byte p0);
		
		// Source : msfl70.dll
		[DllImport("msfl70.dll", EntryPoint="MSFL1_OpenDirectory")]
		public static extern System.Int32 MSFL1_OpenDirectory(System.String p0,ref System.Byte p1,System.Int32 p2);
		
		// Source : msfl70.dll
		[DllImport("msfl70.dll", EntryPoint="MSFL1_CloseDirectory")]
		public static extern System.Int32 MSFL1_CloseDirectory(System.Byte p0);
		
		// Source : msfl70.dll
		[DllImport("msfl70.dll", EntryPoint="MSFL1_GetSecurityLockedStatus")]
		public static extern System.Int32 MSFL1_GetSecurityLockedStatus(System.Int32 p0,ref System.Int32 p1,ref System.UInt32 p2);
		
		// Source : msfl70.dll
		[DllImport("msfl70.dll", EntryPoint="MSFL1_LockSecurity")]
		public static extern System.Int32 MSFL1_LockSecurity(System.Int32 p0,System.UInt32 p1);
		
		// Source : msfl70.dll
		[DllImport("msfl70.dll", EntryPoint="MSFL1_UnlockSecurity")]
		public static extern System.Int32 MSFL1_UnlockSecurity(System.Int32 p0);
		
		// Source : msfl70.dll
		[DllImport("msfl70.dll", EntryPoint="MSFL1_AddSecurity")]
		public static extern System.Int32 MSFL1_AddSecurity(System.Byte p0,
													   ref MSFLReflection.MSFLSecurityInfo_struct p1,
													   System.Int32 p2);
		
		// Source : msfl70.dll
		[DllImport("msfl70.dll", EntryPoint="MSFL1_DeleteSecurity")]
		public static extern System.Int32 MSFL1_DeleteSecurity(System.Int32 p0,MSFLReflection.BOOL p1);
		
		// Source : msfl70.dll
		[DllImport("msfl70.dll", EntryPoint="MSFL1_GetSecurityCount")]
		public static extern System.Int32 MSFL1_GetSecurityCount(System.Byte p0,ref System.UInt32 p1);
		
		// Source : msfl70.dll
		[DllImport("msfl70.dll", EntryPoint="MSFL1_GetSecurityHandle")]
		public static extern System.Int32 MSFL1_GetSecurityHandle(ref MSFLReflection.MSFLSecurityIdentifier_struct p0,ref System.Int32 p1);
		
		// Source : msfl70.dll
		[DllImport("msfl70.dll", EntryPoint="MSFL1_GetSecurityID")]
		public static extern System.Int32 MSFL1_GetSecurityID(System.Int32 p0,ref MSFLReflection.MSFLSecurityIdentifier_struct p1);
		
		// Source : msfl70.dll
		[DllImport("msfl70.dll", EntryPoint="MSFL1_GetLastSecurityInfo")]
		public static extern System.Int32 MSFL1_GetLastSecurityInfo(System.Byte p0,
															  ref MSFLReflection.MSFLSecurityInfo_struct p1);
		
		// Source : msfl70.dll
		[DllImport("msfl70.dll", EntryPoint="MSFL1_InsertDataRec")]
		public static extern System.Int32 MSFL1_InsertDataRec(System.Int32 p0,
														   ref MSFLReflection.MSFLPriceRecord_struct p1);
		
		// Source : msfl70.dll
		[DllImport("msfl70.dll", EntryPoint="MSFL1_WriteDataRec")]
		public static extern System.Int32 MSFL1_WriteDataRec(System.Int32 p0,
														 ref MSFLReflection.MSFLPriceRecord_struct p1);
	}
}
namespace com.bravoro.zendetro.chart.screen {
	using System;
	using System.Collections;
	/// <summary>
	/// Stores the four constructor arguments. The ArrayList reference is kept as is, so later
	/// changes to that list show through here.
	/// </summary>
	internal class NoteRecord {
		private string name;
		private string body;
		private bool inNew;
		private ArrayList values;
		
		public NoteRecord(string nam,string bod,bool inNew,ArrayList v)
		{
			name=nam;
			body=bod;
			this.inNew=inNew;
			values=v;
		}
	}
}
namespace App.Studies {
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Drawing;
	using com.bravoro.zendetro.chart;
	using com.bravoro.zendetro.util;
	using System.Windows.Forms;

	partial class InfoWindow:ChartElements.ChartDrawingObject {
		/// <summary>
		/// Window origin. The constructor replaces windowY when the panel has view states. Both
		/// values are saved as infowindow_fx and infowindow_fy and restored from them by callBack.
		/// </summary>
		private int windowX=4;
		private int windowY=44;
		private int padding=4;
		private int rowHeight;
		private Rectangle windowBounds=new Rectangle();
		private int headerHeight;
		private int windowWidth;
		private Bitmap deleteIcon=null;
		private Bitmap collapseIcon=null;
		private Bitmap expandIcon=null;
		private Rectangle iconBounds=new Rectangle();
		/// <summary>
		/// fontText, colorsText, hideText and indicatorsText become the context menu captions in
		/// the constructor.
		/// </summary>
		private string fontText="Font";
		private string colorsText="Colors";
		private string hideText="Hide";
		private string indicatorsText="Indicators";
		private string colorSettingsText="Color Settings";
		private string barsText="#Bars";
		private string bidText="Bid";
		private string askText="Ask";
		private string volumeText="Volume";
		private string dateText="Date";
		private string timeText="Time";
		private string cursorAtText="Cursor at";
		private string openText="Open";
		private string closeText="Close";
		private string lastText="Last";
		private string highText="High";
		private string lowText="Low";
		private ToolStripMenuItem indicatorsItem=null;
		private System.Drawing.Font font=null;
		private Pen borderPen=new Pen(Color.FromArgb(50,50,64));
		private bool showValues=true;
		/// <summary>
		/// The color and its brush start from the same ARGB value but are separate fields. Alpha
		/// 120 of 255 makes the fill partly transparent.
		/// </summary>
		private Color backColor = Color.FromArgb(120, 0, 89, 255);
		private SolidBrush backBrush=new SolidBrush(Color.FromArgb(120,0,89,255));
		private Color foreColor = Color.White;
		private SolidBrush foreBrush=new SolidBrush(Color.White);
		private Color indicatorBackColor = Color.FromArgb(120, 0, 106, 0);
		private SolidBrush indicatorBackBrush=new SolidBrush(Color.FromArgb(120,0,106,0));
		private Color indicatorForeColor = Color.White;
		private SolidBrush indicatorForeBrush=new SolidBrush(Color.White);
		private bool showIndicators=true;
		private ContextMenuStrip contextMenu=null;
		private List<string> labels=new List<string>();
		private List<string> values=new List<string>();
		private int selectedRow;
		private List<MarkerPoint> markerPoints=new List<MarkerPoint>();
		private List<IndicatorRow> indicatorRows=new List<IndicatorRow>();
		
		/// <summary>
		/// Loads three icons and allocates the base-class points array. It then builds the context
		/// menu and the font, and finally places the window below the first view's label.
		/// </summary>
		public InfoWindow(ChartPanel p)
		{
			chartPanel=p;
			deleteIcon=Resources.getBmp("resources.main.action_deleteBlend.gif");
			collapseIcon=Resources.getBmp("resources.main.chartIndCollapse.png");
			expandIcon=Resources.getBmp("resources.main.chartIndExpand.png");
			// Two points of two doubles each, the same layout StickLine allocates.
			points=new double[2][];
			for(int i=0;i<2;i++)
			{
				points[i]=new double[2];
			}
			contextMenu=new ContextMenuStrip();
			ToolStripMenuItem tsm=new ToolStripMenuItem(fontText);
			// Every item carries a Tag string, so items can be told apart without comparing
			// captions.
			tsm.Tag="font";
			contextMenu.Items.Add(tsm);
			tsm=new ToolStripMenuItem(colorsText);
			tsm.Tag="colors";
			contextMenu.Items.Add(tsm);
			tsm=new ToolStripMenuItem(hideText);
			tsm.Tag="hide";
			contextMenu.Items.Add(tsm);
			contextMenu.Items.Add(new ToolStripSeparator());
			tsm=new ToolStripMenuItem(indicatorsText);
			tsm.Tag="indicator";
			// Checked is taken from AreIndicatorsVisible while the menu is built. The item is kept
			// in indicatorsItem.
			tsm.Checked=AreIndicatorsVisible();
			indicatorsItem=tsm;
			contextMenu.Items.Add(tsm);
			contextMenu.ItemClicked+=new ToolStripItemClickedEventHandler(ContextMenuItemClicked);
			contextMenu.Opening+=new System.ComponentModel.CancelEventHandler(ContextMenuOpening);
			font=new Font(System.Drawing.FontFamily.GenericSansSerif,8,FontStyle.Regular);
			// With no view states, windowY keeps its default of 44. Otherwise the window sits 7
			// pixels below the first grid's label, so a LabelHeight of 20 gives a windowY of 27.
			// The cast throws if the first view state is not a ChartGrid.
			if(p.ViewStates.Count>0)
			{
				windowY=((ChartGrid)p.ViewStates[0]).LabelHeight+7;
			}
		}

		/// <summary>
		/// Builds a new list of ten entries on every read. The four colors are stored as ARGB
		/// integers via ToArgb, and callBack turns them back with Color.FromArgb. The last five
		/// entries use the hidden group. The names must match the ones callBack looks up.
		/// </summary>
		public override ArrayList Properties{ get{ 
		ArrayList list=new ArrayList();
		list.Add(new DynProperty("infowindow_back_color",GetBackColor().ToArgb(),DynProperty.typeColor,"colors_param"));
		list.Add(new DynProperty("infowindow_fore_color",GetForeColor().ToArgb(),DynProperty.typeColor,"colors_param"));
		list.Add(new DynProperty("infowindow_indicator_back_color",GetIndicatorBackColor().ToArgb(),DynProperty.typeColor,"colors_param"));
		list.Add(new DynProperty("infowindow_indicator_fore_color",GetIndicatorForeColor().ToArgb(),DynProperty.typeColor,"colors_param"));
		list.Add(new DynProperty("infowindow_transparent",IsTransparent(),DynProperty.typeBoolean,"colors_param"));
		list.Add(new DynProperty("infowindow_visible",IsShown(),DynProperty.typeBoolean,"hidden"));
		list.Add(new DynProperty("infowindow_indicators_visible",AreIndicatorsVisible(),DynProperty.typeBoolean,"hidden"));
		list.Add(new DynProperty("infowindow_font",font,DynProperty.typeFont,"hidden"));
		list.Add(new DynProperty("infowindow_fx",windowX,DynProperty.typeInt,"hidden"));
		list.Add(new DynProperty("infowindow_fy",windowY,DynProperty.typeInt,"hidden"));
		return list;}}
		private class MarkerPoint
		{
			public int X;
			public int Y;
			public Color Color;
		}
		private class IndicatorRow
		{
			public Color Color;
			public Pen Pen;
			public List<string> Labels=new List<string>();
			public List<string> Values=new List<string>();
			public Protocol.BarSeries Source;
			public Rectangle Bounds=new Rectangle();
			public int Index;
		}
		/// <summary>
		/// Expects a list shaped like the Properties output. All the steps share one try block, so
		/// the first value that fails to read or cast ends the method quietly. Settings after that
		/// point stay unchanged, and no error is raised.
		/// </summary>
		public override void callBack(ArrayList prop){
            try { 
                // propertyList is replaced before any value is read, so it holds the new list even
                // when a later step fails.
                propertyList = prop;
			SetBackColor(Color.FromArgb((int)DynProperty.getPropValue(propertyList,"infowindow_back_color")));
			SetForeColor(Color.FromArgb((int)DynProperty.getPropValue(propertyList,"infowindow_fore_color")));
			SetIndicatorBackColor(Color.FromArgb((int)DynProperty.getPropValue(propertyList,"infowindow_indicator_back_color")));
			SetIndicatorForeColor(Color.FromArgb((int)DynProperty.getPropValue(propertyList,"infowindow_indicator_fore_color")));
			SetTransparent((bool)DynProperty.getPropValue(propertyList,"infowindow_transparent"));
			this.IsShown((bool)DynProperty.getPropValue(propertyList,"infowindow_visible"));
			SetIndicatorsVisible((bool)DynProperty.getPropValue(propertyList,"infowindow_indicators_visible"));
			DynProperty dyn;
			// The position entries are looked up and applied only when present. A list without
			// them keeps the current windowX and windowY.
			dyn=DynProperty.getPropertyByName(prop,"infowindow_fx");
			if(dyn!=null)
			{
				windowX=(int)dyn.Value;
			}
			dyn=DynProperty.getPropertyByName(prop,"infowindow_fy");
			if(dyn!=null)
			{
				windowY=(int)dyn.Value;
			}
            }catch (Exception){}
		}
	}
}
namespace Indicators {
	using System;
	using System.Collections;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Windows.Forms;
	using System.Runtime.InteropServices;
	using com.bravoro.zendetro.util;
	using com.bravoro.zendetro.chart;
	class StickLine:ChartElements.ChartDrawingObject {
		/// <summary>
		/// Builds a new synchronized list on each read and also stores it in propertyList,
		/// replacing the previous list.
		/// </summary>
		public override System.Collections.ArrayList Properties{get{ propertyList=ArrayList.Synchronized(new ArrayList());
			propertyList.Add(new DynProperty("Visible",IsShown(),DynProperty.typeBoolean,"hidden"));
			propertyList.Add(new DynProperty("Color",color2,DynProperty.typeColor,"appearance"));
			propertyList.Add(new DynProperty("Style",style,DynProperty.typeStyle,"appearance"));
			propertyList.Add(new DynProperty("Width",width,DynProperty.typeWidth,"appearance"));
			propertyList.Add(new DynProperty("K",price,DynProperty.typeFloat,"General"));
			// weight is saved as the Reverse flag: 1 becomes false and any other value becomes
			// true. callBack maps true to -1 and false to 1, so a weight of, say, 0 comes back as
			// -1.
			if(weight==1)
			{
				propertyList.Add(new DynProperty("Reverse",false,DynProperty.typeBoolean,"General"));
			}
			else
			{
				propertyList.Add(new DynProperty("Reverse",true,DynProperty.typeBoolean,"General"));
			}
			propertyList.Add(new DynProperty("WinNum",winNum,DynProperty.typeInt,"hidden"));
			propertyList.Add(new DynProperty("CanDr",canDrag,DynProperty.typeBoolean,"hidden"));
			// Adds one X and one Y entry per point, named by index: X0, Y0, X1, Y1 for the two
			// points the constructor allocates.
			for(int u=0;u<points.Length;u++)
			{
				propertyList.Add(new DynProperty("X"+u,points[u][0],DynProperty.typeDouble,"hidden"));
				propertyList.Add(new DynProperty("Y"+u,points[u][1],DynProperty.typeFloat,"hidden"));
			}
			return propertyList;}}
		/// <summary>
		/// Starts with two points at zero and stickTo set from the argument. price, shown as K,
		/// starts at 1.618, and selectedPoint is -1 so that no point is selected.
		/// </summary>
		public StickLine(ChartPanel p,int stick){
			chartPanel=p;points=new double[2][];
			for(int i=0;i<2;i++)
			{
				points[i]=new double[2];
			}
			stickTo=stick;
			price=1.618;
			selectedPoint=-1;
		}
		public override void callBack(ArrayList prop){
			ArrayList a=prop;
			try
			{this.IsShown((Boolean)DynProperty.getPropValue(a,"Visible"));}
			catch{}
			Boolean b=(Boolean)DynProperty.getPropValue(a,"Reverse");
			width=(int)DynProperty.getPropValue(a,"Width");
			color2=(int)DynProperty.getPropValue(a,"Color");
  			// The pen is rebuilt from the integer ARGB value just read, so drawing picks up the
  			// new color.
  			pen=new Pen(Color.FromArgb(color2));
			style=(int)DynProperty.getPropValue(a,"Style");
			price=(double)DynProperty.getPropValue(a,"K");
			// Turns the Reverse flag back into the sign of weight, the reverse of the mapping in
			// Properties.
			if(b)
			{
				weight=-1;
			}
			else
			{
				weight=1;
			}
  			winNum=(int)DynProperty.getPropValue(a,"WinNum");
			canDrag=(bool)DynProperty.getPropValue(a,"CanDr");
			// Reads the X and Y entries by the same indexed names Properties writes, for as many
			// points as the array holds.
			for(int i=0;i<points.Length;i++)
			{
				points[i][0]=(double)DynProperty.getPropValue(a,"X"+i);
				points[i][1]=(double)DynProperty.getPropValue(a,"Y"+i);
			}
			// The console output brackets the reStick call.
			Console.WriteLine("Перед методом reStick");
			// reStick runs only after every field and point has been restored. The panel is
			// repainted last so the new state is drawn.
			reStick();
			Console.WriteLine("После метода reStick");
			chartPanel.Refresh();
		}
	}
}
namespace com.bravoro.zendetro.chart {
	using System;
	partial class FormHolder {
		/// <summary>
		/// The parameterless constructor leaves panel null. Both constructors leave index at 0.
		/// </summary>
		ChartPanel panel=null;
		int index=0;
		public FormHolder(ChartPanel frm){
		panel=frm;
		}
		public FormHolder(){}
	}
}

namespace Protocol {
	class ChartMetrics {
		public const int ToolbarWidth=45;
		public const int IconSize=14;
		public const int PanelWidth=30;
		public const int PanelHeight=30;
		public const int LabelWidth=61;
	}
	/// <summary>
	/// ErrorBase, WarningBase and InfoBase are 1000 apart, so each band can hold up to 1000 codes
	/// before reaching the next.
	/// </summary>
	class ProtocolCodes {
		public const int ErrorBase=7001;
		public const int WarningBase=8001;
		public const int InfoBase=9001;
		public const int ProtocolVersion=11;
		/// <summary>
		/// The string ends with an explicit NUL character, which counts toward its Length.
		/// </summary>
		public const string ProductCode="PRODUCT-KEY-PLACEHOLDER\x00";
	}
}
namespace Alerts {
	/// <summary>
	/// Each single flag is a distinct bit from bit 0 to bit 7, and FlagAll, 255, has all eight set.
	/// For example, FlagOne | FlagFour is 5, and x &amp; FlagAll keeps the low byte of x.
	/// </summary>
	internal class FlagMasks {
		public const ushort FlagOne=1;
		public const ushort FlagTwo=2;
		public const ushort FlagFour=4;
		public const ushort FlagEight=8;
		public const ushort FlagSixteen=16;
		public const ushort FlagThirtyTwo=32;
		public const ushort FlagSixtyFour=64;
		public const ushort FlagOneTwentyEight=128;
		public const ushort FlagAll=255;
	}
}
namespace ChartElements {
	using System;
	using MSFLReflection;
	/// <summary>
	/// DefaultPrecision, 4, lies within the range MinPrecision, 0, to MaxPrecision, 8.
	/// </summary>
	class FormatConstants {
		public const int DefaultPrecision=4;
		public const int MaxPrecision=8;
		public const int MinPrecision=0;
		public const int DefaultCapacity=128;
		public const int DefaultOffset=0;
		public const int MinutesPerHour=60;
		public const string OperatorSymbols="+-*/";
		public const string PeriodCodes="IDWM";
		public const byte NullMarker=0;
		public const int MaxPathLength=261;
	}
}
namespace Indicators {
	using System.Drawing;
	class SpacingValues {
		public const int SpacingSmall=16;
		public const int SpacingMedium=32;
		public const int SpacingLarge=128;
	}
}

namespace MSFLReflection {
	/// <summary>
	/// The three states are consecutive values: -400 for uninitialized, -399 for initialized and
	/// -398 for corrupt.
	/// </summary>
	public class MSFL_LibraryStatus {
		public const int MSFL_STATE_INITIALIZED=-399;
		public const int MSFL_STATE_UNINITIALIZED=-400;
		public const int MSFL_STATE_CORRUPT=-398;
	}
    #region MSFL_Limitations
    /// <summary>Contains constants for the maximum values that certain parameters of the MetaStock File Library will be allowed.</summary>
    public class MSFL_Limitations {
        #region MSFL limitation constants
        public const int MSFL_MAX_OPEN_DIRECTORIES=125;
        public const int MSFL_MAX_NUM_OF_SECURITIES=2000;
        public const int MSFL_MAX_DATA_RECORDS=65500;
        /// <summary>
        /// Half of MSFL_MAX_DATA_RECORDS is 32750, so this older limit is a little above half of
        /// the current one.
        /// </summary>
        public const int MSFL_OLD_MAX_DATA_RECORDS=32766;
        public const int MSFL_MAX_LOCKED_SECURITIES=24;
        public const int MSFL_MAX_ERR_MSG_LENGTH=100;
        public const int MSFL_MAX_READ_WRITE_RECORDS=65500;
        #endregion		
    }
    #endregion
    #region MSFL_OpenDirectoryFlags
    /// <summary>
    /// Contains flags that determine how the library will open a directory.
    /// </summary>
	public class MSFL_OpenDirectoryFlags {

        #region MSFL Open Directory flags const
		/// <summary>
		/// Every flag except MSFL_DIR_NO_FLAGS is a separate bit, so flags combine with |. For
		/// example, MSFL_DIR_CREATE | MSFL_DIR_ALLOW_MULTI_OPEN is 0x41, and MSFL_DIR_NO_FLAGS adds
		/// nothing to any combination.
		/// </summary>
		public const int MSFL_DIR_NO_FLAGS				= 0x0000; 	// 000000000000000
		public const int MSFL_DIR_CREATE				= 0x0001;	// 000000000000001
		public const int MSFL_DIR_BUILD_MS_FILES		= 0x0002;	// 000000000000010
		public const int MSFL_DIR_FORCE_USER_IN			= 0x0004;	// 000000000000100
		public const int MSFL_DIR_MERGE_DUP_SECS		= 0x0008;	// 000000000001000
		public const int MSFL_DIR_REMOVE_EMPTY_FILES		= 0x0010;	// 000000000010000
		public const int MSFL_DIR_CREATE_DOP_FILES		= 0x0020;	// 000000000100000
		public const int MSFL_DIR_ALLOW_MULTI_OPEN		= 0x0040;	// 000000001000000
        #endregion
    }
    #endregion
    #region MSFL_DriveTypes
    /// <summary>Contains constants for specifying drive types when building a metastock folder.</summary>
    public class MSFL_DriveTypes {
        /// <summary>
        /// Every type other than UNKNOWN is a distinct power of two, from 1 to 16, so each one can
        /// be tested with &amp; against a value that holds several of them.
        /// </summary>
        public const int MSFL_DRIVE_TYPE_UNKNOWN				= 0;
		public const int MSFL_DRIVE_TYPE_REMOVABLE				= 1;
		public const int MSFL_DRIVE_TYPE_FIXED					= 2;
		public const int MSFL_DRIVE_TYPE_REMOTE					= 4;
		public const int MSFL_DRIVE_TYPE_CD_ROM					= 8;
		public const int MSFL_DRIVE_TYPE_RAM_DISK				= 16;
    }
    #endregion
}
