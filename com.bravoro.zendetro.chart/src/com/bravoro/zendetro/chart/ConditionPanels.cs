/*
 * Displays the conditions of a chart alert as stacked rows that the user edits with the mouse.
 * Each row shows a first object, a comparison image, a second object and a delete icon. SetAlert
 * or Populate rebuilds the rows from the alert's condition lists. OnPaint lays out each painted
 * row's hit rectangles and the AND/OR labels between rows, and the mouse, menu and drag handlers
 * hit-test those rectangles, so they act on the layout of the last paint. Hover state from
 * OnMouseMove (the selected row and its pressItem) decides what a later click or press does, and
 * objects reach a slot from the chart-objects menu or by dragging an AlertObjectDrop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using com.bravoro.zendetro;
using com.bravoro.zendetro.util;
using com.bravoro.zendetro.controls.element;
using com.bravoro.zendetro.cash;

namespace com.bravoro.zendetro.chart
{
	/// <summary>
	/// Rows only point at the alert's condition objects, so every edit made here is written
	/// straight into the ChartAlert's lists.
	/// </summary>
	public class ConditionPanels : BackgroundPanel
	{
		/// <summary>
		/// Alert being edited; the menu and delete handlers index its ConditionsList directly, so
		/// SetAlert has to run before the user works with the panel.
		/// </summary>
		public ChartAlert alert = null;
		/// <summary>
		/// Chart that supplies studies and indicators for the objects menu and colours for symbols;
		/// SetProChart must run before the objects menu opens, since Opening uses it unchecked.
		/// </summary>
		ChartPanel proChart;
		/// <summary>
		/// One row per displayed condition, rebuilt by Populate; each row keeps the hit rectangles
		/// laid out by the last paint.
		/// </summary>
		List<ConditionRow>	conditionElements = new List<ConditionRow>();

		/// <summary>
		/// Scroll arrow hit areas, rebuilt by OnPaint while rows overflow; an arrow that is hidden
		/// gets width 0 so clicks miss it.
		/// </summary>
		public Rectangle scrollUpRect = new Rectangle();
		public Rectangle scrollDownRect = new Rectangle();
		private int scrollIndex = -1;

		/// <summary>
		/// AND/OR label areas in the gaps below painted rows, cleared and rebuilt on each paint.
		/// </summary>
		List<Rectangle> orRects = new List<Rectangle>();
		public Image		opCrossBmp;
		public Image		opCrossAboveBmp;
		public Image		opCrossBeloveBmp;
		public Image		opCrossMoreBmp;
		public Image		opCrossLessBmp;

		/// <summary>
		/// True when all rows fit and no arrows are shown; false while scrolling is active.
		/// </summary>
		bool				scrollDown = true;
		/// <summary>
		/// Index of the first condition painted while scrolling.
		/// </summary>
		int					scrollDownIndex = 0;
		/// <summary>
		/// Rows painted in the last pass; caps scrollDownIndex at the condition count minus this
		/// value.
		/// </summary>
		int					visibleCount = 0;

		/// <summary>
		/// Set by OnMouseMove when the mouse is over an AND/OR label, and which one, so OnPaint can
		/// frame it.
		/// </summary>
		bool				overOrRect = false;
		int					overOrRectIndex = -1;

		/// <summary>
		/// Row under the mouse, set by OnMouseMove; clicks and presses act only on this row and its
		/// pressItem.
		/// </summary>
		ConditionRow selectedElement = null;
		/// <summary>
		/// True: one condition list per condition; false: a single list holding all conditions.
		/// </summary>
		public bool			isOrOperation = true;
		Image				downImage;

		public Image		upSideActive,
							middleSideActive,
							downSideActive;

		Image				arrowDownImage,
							arrowUpImage,
							scrollDownImage;

		public ContextMenuStrip operationMenuStrip;
		public ContextMenuStrip operationTypeMenuStrip;

		public ContextMenuStrip chartObjectsMenuStrip;

		/// <summary>
		/// Row a menu was opened for; orElement true makes the objects menu fill Object1, false
		/// Object2.
		/// </summary>
		ConditionRow selectedConFrame = null;
		bool				orElement = true;

		/// <summary>
		/// A resize changes how many rows fit, so scrolling restarts at the top and the next paint
		/// decides again whether arrows are needed.
		/// </summary>
		protected override void OnResize(EventArgs eventargs)
		{
			base.OnResize(eventargs);
			scrollDownIndex = 0;
			scrollDown = true;
			Refresh();
		}


		/// <summary>
		/// Loads the images, then builds three menus; operation items carry a
		/// ChartAlertConditionType in Tag and the AND/OR items a bool, which the click handlers
		/// cast back.
		/// </summary>
		public ConditionPanels()
		{
			InitializeComponent();
			this.AllowDrop = true;

			opCrossBmp = Resources.getBmp( "resources.main.alerts.cross.png" );
			opCrossAboveBmp = Resources.getBmp( "resources.main.alerts.crossUp.png" );
			opCrossBeloveBmp = Resources.getBmp( "resources.main.alerts.crossDown.png" );
			opCrossMoreBmp = Resources.getBmp( "resources.main.alerts.more.png" );
			opCrossLessBmp = Resources.getBmp( "resources.main.alerts.less.png" );

			downImage = Resources.getBmp( "resources.main.action_deleteBlend.gif" );
			arrowDownImage = Resources.getBmp( "resources.main.arrowDown1.gif" );

			upSideActive = Resources.getBmp( "resources.main.alerts.upSide.gif" );

			middleSideActive = Resources.getBmp( "resources.main.alerts.middleSide.gif" );

			downSideActive = Resources.getBmp( "resources.main.alerts.downSide.gif" );

			upSide = Resources.getBmp( "resources.main.alerts.upSideGray.gif" );
			middleSide = Resources.getBmp( "resources.main.alerts.middleSideGray.gif" );
			downSide = Resources.getBmp( "resources.main.alerts.downSideGray.gif" );

			arrowUpImage = Resources.getBmp( "resources.main.alerts.arrowUp.gif" );
			scrollDownImage = Resources.getBmp( "resources.main.alerts.arrowDown.gif" );

			//============================================================

			operationMenuStrip = new ContextMenuStrip();
			operationMenuStrip.ItemClicked += new ToolStripItemClickedEventHandler( operationMenuStrip_ItemClicked );
			ToolStripMenuItem item = new ToolStripMenuItem("Cross");
			item.Tag = ChartAlertConditionType.Cross;
			item.Image = opCrossBmp;
			operationMenuStrip.Items.Add( item );
			item = new ToolStripMenuItem("Cross Above");
			item.Tag = ChartAlertConditionType.CrossAbove;
			item.Image = opCrossAboveBmp;
			operationMenuStrip.Items.Add( item );
			item = new ToolStripMenuItem("Cross Belove");
			item.Tag = ChartAlertConditionType.CrossBelove;
			item.Image = opCrossBeloveBmp;
			operationMenuStrip.Items.Add( item );
			item = new ToolStripMenuItem("More");
			item.Tag = ChartAlertConditionType.More;
			item.Image = opCrossMoreBmp;
			operationMenuStrip.Items.Add( item );
			item = new ToolStripMenuItem("Less");
			item.Tag = ChartAlertConditionType.Less;
			item.Image = opCrossLessBmp;
			operationMenuStrip.Items.Add( item );

			//============================================================

			operationTypeMenuStrip = new ContextMenuStrip();
			operationTypeMenuStrip.ItemClicked += new ToolStripItemClickedEventHandler( operationTypeMenuStrip_ItemClicked );
			item = new ToolStripMenuItem("OR");
			item.Tag = true;
			operationTypeMenuStrip.Items.Add( item );
			item = new ToolStripMenuItem("And");
			item.Tag = false;
			operationTypeMenuStrip.Items.Add( item );

			//============================================================

			chartObjectsMenuStrip = new ContextMenuStrip();
			chartObjectsMenuStrip.ItemClicked += new ToolStripItemClickedEventHandler( chartObjectsMenuStrip_ItemClicked );
			chartObjectsMenuStrip.Opening += new CancelEventHandler( chartObjectsMenuStrip_Opening );
			// Placeholder so the strip is not empty; the Opening handler replaces every item each
			// time it opens.
			chartObjectsMenuStrip.Items.Add( new ToolStripMenuItem( ) );
		}

		/// <summary>
		/// Rebuilds the objects menu at opening time: a disabled Symbols header, one item per study
		/// with its CurrentItem as Tag, then a disabled Indicators header added once before the
		/// first CustomIndicator. Entries that are not CustomIndicator are skipped, so with none
		/// the header is not added.
		/// </summary>
		private void chartObjectsMenuStrip_Opening(object sender, CancelEventArgs e)
		{
			chartObjectsMenuStrip.Items.Clear();

			ToolStripMenuItem item = new ToolStripMenuItem("Symbols:");
			item.Font = new Font("Tahoma",7,FontStyle.Bold);
			item.Enabled = false;
			chartObjectsMenuStrip.Items.Add( item );

			List<ChartData> studies = proChart.StudiesInUse();
			for( int a=0;a<studies.Count;a++)
			{
				item = new ToolStripMenuItem( studies[a].Caption );
				item.Tag = studies[a].CurrentItem;
				chartObjectsMenuStrip.Items.Add( item );
			}

			bool seperatorAdded = false;
			ArrayList indicStudies = proChart.IndicatorStudiesInUse();
			for( int a=0;a<indicStudies.Count;a++)
			{
				Protocol.CustomIndicator study = indicStudies[a] as Protocol.CustomIndicator;
				if( study == null)
					continue;

				if( !seperatorAdded)
				{
					item = new ToolStripMenuItem("Indicators:");
					item.Font = new Font("Tahoma",7,FontStyle.Bold);
					item.Enabled = false;
					chartObjectsMenuStrip.Items.Add( item );
					seperatorAdded = true;
				}

				item = new ToolStripMenuItem( study.Name );
				item.Tag = study;
				chartObjectsMenuStrip.Items.Add( item );
			}
		}

		/// <summary>
		/// Wraps the clicked item's Tag in an AlertObjectDrop, the same form a drag carries, and
		/// writes it into the slot picked when the menu opened.
		/// </summary>
		private void chartObjectsMenuStrip_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
		{
			if( selectedConFrame == null)
				return;

			AlertObjectDrop dropedObj = new AlertObjectDrop( e.ClickedItem.Tag );

			SetObjectToCondition( selectedConFrame.condition, dropedObj, orElement );
		}

		/// <summary>
		/// Switches between OR and AND mode, reshapes the alert's lists to match and rebuilds the
		/// rows. Example: OR lists [A],[B],[C] become one AND list [A,B,C]; switching back splits
		/// it into [A],[B],[C].
		/// </summary>
		private void operationTypeMenuStrip_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
		{
			isOrOperation = (bool)e.ClickedItem.Tag;

			// Makes ConditionsList[0] exist for the AND branch; in the OR branch an empty list
			// yields no lists at all.
			if( alert.ConditionsList.Count == 0)
				alert.ConditionsList.Add( new ChartAlertConditionList( alert ) );

			if( isOrOperation)
			{	
				// Coming from AND mode, the first list holds every condition, so splitting it
				// gives one list per condition. Coming from OR mode, every list is split the
				// same way, so all conditions are kept.
				List<ChartAlertConditionList> oldLists = new List<ChartAlertConditionList>();
				// Copies the lists aside because ConditionsList is cleared and refilled while they
				// are still being read.
				for( int idx=0;idx<alert.ConditionsList.Count;idx++)
					oldLists.Add( alert.ConditionsList[idx] );
				alert.ConditionsList.Clear();

				foreach( ChartAlertConditionList OrList in oldLists )
				{
					for( int a=0;a<OrList.Conditions.Count;a++)
					{
						ChartAlertConditionList list = new ChartAlertConditionList( alert );
						list.Conditions.Add( OrList.Conditions[a] );
						alert.ConditionsList.Add( list );
					}
				}
			}
			else
			{
				// List 0 becomes the AND list; from each other list only its first condition is
				// merged, which after an OR split is its only one, and Contains keeps a condition
				// from being added twice.
				ChartAlertConditionList AndList = alert.ConditionsList[0];
				for( int idx=1;idx<alert.ConditionsList.Count;idx++)
				{
					if( alert.ConditionsList[idx].Conditions.Count > 0 && !AndList.Conditions.Contains( alert.ConditionsList[idx].Conditions[0]))
						AndList.Conditions.Add( alert.ConditionsList[idx].Conditions[0] );
				}

				alert.ConditionsList.Clear();
				alert.ConditionsList.Add( AndList );
			}

			// Rows hold references to conditions, so they are rebuilt after the lists change.
			Populate();
		}

		/// <summary>
		/// Sets the comparison of the row the menu was opened on and repaints so its operator image
		/// changes.
		/// </summary>
		private void operationMenuStrip_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
		{
			if( selectedConFrame != null)
			{
				selectedConFrame.condition.ConditionType = (ChartAlertConditionType) e.ClickedItem.Tag;
				Refresh();
				selectedConFrame = null;
			}
		}

		public void SetProChart( object obj)
		{
			proChart = (ChartPanel)obj;
		}

		/// <summary>
		/// More than one list is read as OR mode; zero or one list as AND, where a single condition
		/// behaves the same either way.
		/// </summary>
		public void SetAlert( ChartAlert alert )
		{
			this.alert = alert;
			
			if( alert.ConditionsList.Count > 1)
				isOrOperation = true;
			else
				isOrOperation = false;

			Populate();
        }
        
		/// <summary>
		/// Builds one row per condition: in OR mode from the first condition of each non-empty
		/// list, in AND mode from every condition of list 0, adding that list if the alert has
		/// none. The Refresh at the end paints, which lays out the new rows' hit rectangles.
		/// </summary>
		public void Populate()
		{
			conditionElements.Clear();

			if( alert != null)
			{
				if( isOrOperation)
				{
					for( int a=0;a<alert.ConditionsList.Count;a++)
					{	
						ConditionRow obj = new ConditionRow();
						if( alert.ConditionsList[a].Conditions.Count > 0)
						{
							obj.condition = alert.ConditionsList[a].Conditions[0];
							conditionElements.Add( obj );
						}
					}
				}	
				else
				{

					if( alert.ConditionsList.Count == 0)
						alert.ConditionsList.Add( new ChartAlertConditionList( alert ) );

					for( int a=0;a<alert.ConditionsList[0].Conditions.Count;a++)
					{
						ConditionRow obj = new ConditionRow();
						obj.condition = alert.ConditionsList[0].Conditions[a];
						conditionElements.Add( obj );
					}
				}
			}	

			Refresh();
		}

		/// <summary>
		/// Raised by OnMouseMove with hover help text, or an empty string when the hovered part has
		/// none.
		/// </summary>
		public event StringHandler TooltipSet;

		public void OnToolTip( string text)
		{
			if( TooltipSet != null)
				TooltipSet( text );
		}

        /// <summary>
        /// Draws the object held by one condition slot into bounds, choosing the picture by the
        /// object's runtime type; a null object shows &lt;Empty&gt; and unlisted types draw
        /// nothing.
        /// </summary>
        private void drawObject( System.Drawing.Graphics gr, AlertObject obj, System.Drawing.Rectangle bounds)
        {
            System.Drawing.StringFormat format_3 = new System.Drawing.StringFormat();
            format_3.LineAlignment = System.Drawing.StringAlignment.Center;
            format_3.Alignment = System.Drawing.StringAlignment.Center;

            System.Drawing.StringFormat format_4 = new System.Drawing.StringFormat();
            format_4.LineAlignment = System.Drawing.StringAlignment.Center;
            format_4.Alignment = System.Drawing.StringAlignment.Near;

            System.Drawing.Font BoldFont_2 = new System.Drawing.Font("Tahoma", 8, System.Drawing.FontStyle.Bold);
            System.Drawing.Font DefaultFont_2 = new System.Drawing.Font("Microsoft Sans Serif", (float)7.0, System.Drawing.FontStyle.Regular);

			Object obj_1 = obj.Object;
			if( obj_1 == null )
			{
				gr.DrawString( "<Empty>", BoldFont_2, System.Drawing.Brushes.DimGray, bounds, format_3);
				return;
			}
			
			if( obj_1 is Protocol.CustomIndicator )
			{
				Protocol.CustomIndicator study = (Protocol.CustomIndicator)obj_1;

				Color color = Color.FromArgb(study.UpSeriesColor);
				color = HSBColor.ProccesSaturation(color);
				System.Drawing.Pen perem = new System.Drawing.Pen( color );

				string indicatorText = study.Name;
				System.Drawing.Rectangle rr = bounds;
				rr.Height = 12;

				// Label width is the text width plus 20, at least 70, centred in the slot: a
				// 40-pixel name gives 60, raised to 70, and in an 80-wide slot X moves right by 40
				// - 35 = 5.
				int width = (int)gr.MeasureString(indicatorText, DefaultFont_2).Width + 20;
				if( width < 70 )
					width = 70;

				rr.X += rr.Width/2-width/2;
				rr.Width = width;
				rr.Y += 10;
				System.Drawing.SolidBrush brush = new System.Drawing.SolidBrush( System.Drawing.Color.FromArgb( ChartUtil.ColorCheck( color.ToArgb() ) ) );
				// Fill colour shows whether the indicator's labels are turned on.
				ChartResources.DrawRoundedRect( gr, rr, 2, null, Color.White, study.showLabels ? color : Color.Gainsboro, Color.DimGray, perem, false,null,null, false, false );

				rr.X += 12;

				// Independent indicators are labelled in black, others in the series colour passed
				// through ChartUtil.ColorCheck.
				gr.DrawString( indicatorText, DefaultFont_2, ((App.Studies.Stick.IndicatorBase)study).IsIndependent() ? Brushes.Black : brush, rr, format_4);
				rr.X -= 12;
			}
			else if( obj_1 is com.bravoro.zendetro.cash.CashItem )
			{
				CashItem cashItem = (CashItem)obj_1;
				// Symbol colour and icon come from the chart, so nothing is drawn until one is
				// attached.
				if( proChart == null)
					return;

				// An item with no study on the chart is drawn with the chart's default colour
				// scheme.
				ChartData study = proChart.cashItemStudies( cashItem );
				if( study == null)
				{
					gr.DrawString( cashItem.Symbol, new Font("Arial", 8, System.Drawing.FontStyle.Bold), proChart.DefaultColorScheme.color, bounds, format_3 );
					gr.DrawImageUnscaled( proChart.DefaultColorScheme.icon, bounds.X+5, bounds.Y+10 );
					return;
				}

				gr.DrawString( cashItem.Symbol, new Font("Arial", 8, System.Drawing.FontStyle.Bold), study.Style.color, bounds, format_3 );
				gr.DrawImageUnscaled( study.Style.icon, bounds.X+5, bounds.Y+10 );
			}
	
			else if( obj_1 is Indicators.TrendLine )
			{
				bounds.Inflate( -9, -9 );

				Indicators.TrendLine trendLine = (Indicators.TrendLine)obj_1;

				Pen perem = new Pen(Color.Black);

				Point start = new Point(bounds.X,  bounds.Y);
				Point end = new Point(bounds.Right,  bounds.Bottom);
				// Picks the diagonal: when the first point's [1] value is below the second's, the
				// line runs bottom-left to top-right, otherwise top-left to bottom-right.
				if( trendLine.points[0][1] < trendLine.points[1][1] )
				{
					start = new Point(bounds.X,  bounds.Bottom);
					end = new Point(bounds.Right,  bounds.Y);
				}

				gr.DrawLine( perem, start, end );

				// Red markers at the midpoint and both ends, drawn the same way for each line
				// shape.
				ChartUtil.DrawRound( gr, Pens.Red, (start.X+end.X)/2, (start.Y+end.Y)/2, 5 );
				ChartUtil.DrawRound( gr, Pens.Red, start.X, start.Y, 5 );
				ChartUtil.DrawRound( gr, Pens.Red, end.X, end.Y, 5 );
			}
			else if( obj_1 is Alerts.VerticalLine )
			{
				bounds.Inflate( 0, -2 );

				Alerts.VerticalLine vLine = (Alerts.VerticalLine)obj_1;

				Pen perem = new Pen(Color.Black);

				Point start = new Point(bounds.X+bounds.Width/2, bounds.Y);
				Point end = new Point(bounds.X+bounds.Width/2,  bounds.Bottom);

				gr.DrawLine( perem, start, end );

				ChartUtil.DrawRound( gr, Pens.Red, (start.X+end.X)/2, (start.Y+end.Y)/2, 5 );
				ChartUtil.DrawRound( gr, Pens.Red, start.X, start.Y, 5 );
				ChartUtil.DrawRound( gr, Pens.Red, end.X, end.Y, 5 );
			}
			else if( obj_1 is MarkerPresets.AlertLine)
			{
				bounds.Inflate( -9, 0 );

				MarkerPresets.AlertLine vline = (MarkerPresets.AlertLine)obj_1;
				
				Pen perem = new Pen(Color.Black);

				Point start = new Point(bounds.X, bounds.Y+bounds.Height/2 );
				Point end = new Point(bounds.Right, bounds.Y+bounds.Height/2);

				gr.DrawLine( perem, start, end );

				ChartUtil.DrawRound( gr, Pens.Red, (start.X+end.X)/2, (start.Y+end.Y)/2, 5 );
				ChartUtil.DrawRound( gr, Pens.Red, start.X, start.Y, 5 );
				ChartUtil.DrawRound( gr, Pens.Red, end.X, end.Y, 5 );
			}
		}

		/// <summary>
		/// Lays out and draws rows top to bottom, 50 pixels high every 56, storing each row's hit
		/// rectangles for the mouse handlers, then draws the AND/OR labels and scroll arrows.
		/// </summary>
		protected override void OnPaint(PaintEventArgs pe)
		{
			orRects.Clear();
			int nextY = 20;
			int xPos = 10;

			StringFormat format2 = new StringFormat();
			format2.LineAlignment = StringAlignment.Center;
			format2.Alignment = StringAlignment.Center;

			StringFormat format1 = new StringFormat();
			format1.LineAlignment = StringAlignment.Center;
			format1.Alignment = StringAlignment.Near;

			Graphics g = pe.Graphics;
			System.Drawing.Font BoldFont = new System.Drawing.Font("Tahoma", (float)8.0, System.Drawing.FontStyle.Bold);
			System.Drawing.Font DefaultFont = new System.Drawing.Font("Microsoft Sans Serif", (float)7.0, System.Drawing.FontStyle.Regular);

			System.Drawing.Pen dotPen = new System.Drawing.Pen( Color.DarkGray );

			// Height needed is 56 per row plus 24; for example 5 rows need 304 pixels, so a
			// 250-high panel enters scroll mode.
			int size = (conditionElements.Count)*56+24;
			visibleCount = 0;
			if( size > ClientRectangle.Height )
			{
				scrollDown = false;
				// Starts at 8 and moves to 20, the same start as without scrolling, while the
				// strip at the top holds the up arrow.
				nextY = 8;
				scrollUpRect.X = 0;
				scrollUpRect.Y = nextY;
				scrollUpRect.Width = 230;
				scrollUpRect.Height = 15;
				nextY += 12;

				scrollDownRect.X = 0;
				scrollDownRect.Y = ClientRectangle.Height - 16;
				scrollDownRect.Width = 230;
				scrollDownRect.Height = 15;
			}
			else
				scrollDown = true;

			for( int a=0;a<conditionElements.Count;a++)
			{
				// Zeroes every row's hit widths so rows skipped or not fitting this time cannot be
				// hit at stale positions; Rectangle.Contains is false at width 0.
				conditionElements[a].spotPosition.Width = 0;
				conditionElements[a].spotSymbol1.Width = 0;
				conditionElements[a].spotOper.Width = 0;
				conditionElements[a].spotDelete.Width = 0;
				conditionElements[a].spotSymbol2.Width = 0;
			}

			if( conditionElements.Count == 0)
			{
				Rectangle r = ClientRectangle;
				r.Inflate( -5, -5 );

				g.DrawString( "<Add conditions to set when Advisor should be executed>", new System.Drawing.Font("Arial", 8, System.Drawing.FontStyle.Regular), System.Drawing.Brushes.DimGray, r, format2 );
				return;
			}


			for( int a=0;a<conditionElements.Count;a++)
			{
				// While scrolling, rows before scrollDownIndex are not painted and keep zero-width
				// hit areas.
				if( !(scrollDown || a >= scrollDownIndex) )
					continue;

				ConditionRow frame = conditionElements[a];

				//==============
				frame.spotPosition.X = xPos;
				frame.spotPosition.Y = nextY;
				frame.spotPosition.Width = 215;
				frame.spotPosition.Height = 50;

				// Layout from X 10: first slot 10 to 90, operator 92 to 129, second slot 130 to
				// 210, delete icon 14 by 14 at X 208, all starting 10 or 11 below the row top.
				frame.spotSymbol1 = frame.spotPosition;
				frame.spotSymbol1.Height = 30;
				frame.spotSymbol1.Y = frame.spotPosition.Y+11;
				frame.spotSymbol1.Width = 80;

				frame.spotOper = frame.spotPosition;
				frame.spotOper.Height = 30;
				frame.spotOper.Y = frame.spotPosition.Y+11;
				frame.spotOper.Width = 37;
				frame.spotOper.X += 82;

				frame.spotSymbol2 = frame.spotPosition;
				frame.spotSymbol2.Height = 30;
				frame.spotSymbol2.Y = frame.spotPosition.Y+11;
				frame.spotSymbol2.Width = 80;
				frame.spotSymbol2.X += 120;

				frame.spotDelete.Width = 14;
				frame.spotDelete.Height = 14;
				frame.spotDelete.Y = frame.spotPosition.Y+10;
				frame.spotDelete.X = frame.spotPosition.Right-17;

				// A row whose bottom plus a 10-pixel margin passes the panel's height ends the
				// pass; its outer width is zeroed so hovering cannot select it.
				if( frame.spotPosition.Bottom+10 > ClientRectangle.Height )
				{
					frame.spotPosition.Width = 0;
					break;
				}

				visibleCount ++;


				TextureBrush up = null;
				TextureBrush middle = null;
				TextureBrush down = null;

				// The hovered row is drawn with the active textures.
				if( frame == selectedElement )
				{
					up = new TextureBrush( upSideActive );
					middle = new TextureBrush( middleSideActive );
					down = new TextureBrush( downSideActive );

				}
				else
				{
					up = new TextureBrush( upSide );
					middle = new TextureBrush( middleSide );
					down = new TextureBrush( downSide );
				}

				Rectangle rr = this.ClientRectangle;
				rr.Y = frame.spotPosition.Y;
				rr.Height = frame.spotPosition.Height;

				// TextureBrush tiles from the graphics origin, so the origin is moved to each
				// band's top to start the 20-pixel top and bottom textures there; each translate
				// is undone right after.
				g.FillRectangle( middle, rr );
				g.TranslateTransform(0, rr.Y );
				g.FillRectangle( up, new Rectangle( 0,0,rr.Width, 20 ) );
				g.TranslateTransform(0, -rr.Y );

				g.TranslateTransform( 0, rr.Y+rr.Height-20 );
				g.FillRectangle( down, new Rectangle( 0,0,rr.Width, 20 ) );
				g.TranslateTransform( 0, -(rr.Y+rr.Height-20) );

				g.DrawImageUnscaled( downImage, frame.spotDelete );

				dotPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;

				drawObject( g, frame.condition.Object1, frame.spotSymbol1 );
				drawObject( g, frame.condition.Object2, frame.spotSymbol2 );

				// pressItem 0, 1 or 2 frames the hovered part with a dotted box and drop arrow; 3
				// and -1 draw no frame.
				if( frame.pressItem == 0)
				{
					pe.Graphics.DrawRectangle( dotPen, frame.spotSymbol1 );
					g.DrawImageUnscaled( arrowDownImage, frame.spotSymbol1.Right-11, frame.spotSymbol1.Y+10 );
				}

				if( frame.pressItem == 1)
				{
					pe.Graphics.DrawRectangle( dotPen, frame.spotSymbol2 );
					g.DrawImageUnscaled( arrowDownImage, frame.spotSymbol2.Right-11, frame.spotSymbol2.Y+10 );
				}

				if( frame.pressItem == 2)
				{
					pe.Graphics.DrawRectangle( dotPen, frame.spotOper );
					g.DrawImageUnscaled( arrowDownImage, frame.spotOper.Right-11, frame.spotOper.Y+10 );
				}
				
				//draw condition image
				frame.spotOper.Width -= 7;
				// Shrinks the operator box only to draw its image: 37 wide minus 7 is 30, then 4
				// in from every side gives 22 by 22.
				frame.spotOper.Inflate( -4,-4);

				switch( frame.condition.ConditionType )
				{
					case ChartAlertConditionType.Cross:
						g.DrawImage( opCrossBmp, frame.spotOper );
						break;
					case ChartAlertConditionType.CrossAbove:
						g.DrawImage( opCrossAboveBmp, frame.spotOper );
						break;
					case ChartAlertConditionType.CrossBelove:
						g.DrawImage( opCrossBeloveBmp, frame.spotOper );
						break;
					case ChartAlertConditionType.More:
						g.DrawImage( opCrossMoreBmp, frame.spotOper );
						break;
					case ChartAlertConditionType.Less:
						g.DrawImage( opCrossLessBmp, frame.spotOper );
						break;
				}

				// Undoes the shrink in reverse order so spotOper is back to 37 by 30, since it is
				// also the click area.
				frame.spotOper.Width += 7;
				frame.spotOper.Inflate( 4,4);

				// No label is added below the last condition.
				if( a != conditionElements.Count-1)
				{
					//=====================
					Rectangle newRect = frame.spotPosition;
					// Label covers the 6-pixel gap between rows: from 3 above this row's bottom,
					// 14 high, and 200 minus 150 = 50 wide starting at X 85.
					newRect.Y = newRect.Bottom - 3;
					newRect.Height = 14;
					newRect.Width -= 15;
					newRect.Inflate( -75, 0 );

					orRects.Add( newRect );
				}
				nextY += 56;
			}

			// Only the hovered label gets a frame and arrow; every label shows the current mode.
			for( int a=0;a<orRects.Count;a++)
			{
				if( overOrRect)
				{
					if( overOrRectIndex == a)
					{
						pe.Graphics.DrawRectangle( dotPen, orRects[a]);
						g.DrawImageUnscaled( arrowDownImage, orRects[a].Right-11, orRects[a].Y+2 );
					}	
				}

				string insertString = "AND";

				if( isOrOperation)
					insertString = "OR";

				g.DrawString( insertString, DefaultFont, System.Drawing.Brushes.Black, orRects[a], format2 );
			}

			if( !scrollDown )
			{
				g.FillRectangle( new SolidBrush( Color.FromArgb( 248, 248, 248 ) ), scrollDownRect );
				g.FillRectangle( new SolidBrush( Color.FromArgb( 248, 248, 248 ) ), scrollUpRect );
				//======
				
				if( scrollDownIndex > 0 )
				{
					// Arrow rectangles are reset at the start of each scrolling paint, so these
					// insets never add up: 230 wide becomes 60 at X 93.
					scrollUpRect.Inflate( -85, 0 );
					scrollUpRect.X += 8;
					g.DrawImageUnscaled( arrowUpImage, scrollUpRect );
				}
				else
					scrollUpRect.Width = 0;

				// Down arrow shows while rows remain below: with 6 conditions and 4 visible it
				// appears at indexes 0 and 1 and hides at 2.
				if( scrollDownIndex < conditionElements.Count-visibleCount)
				{
					scrollDownRect.Inflate( -85, 0 );
					scrollDownRect.X += 8;
					g.DrawImageUnscaled( scrollDownImage, scrollDownRect );
				}
				else
					scrollDownRect.Width = 0;
			}				
		}

		/// <summary>
		/// Clears hover state so no row stays highlighted and a click after leaving has no row to
		/// act on.
		/// </summary>
		protected override void OnMouseLeave(EventArgs e)
		{
			if( selectedElement != null)
			{
				selectedElement.pressItem = -1;
				selectedElement = null;
				Refresh();
			}
			base.OnMouseLeave (e);
		}

		/// <summary>
		/// Drag candidate captured on mouse down in a symbol slot, and that slot's rectangle; the
		/// drag starts only once the mouse leaves it.
		/// </summary>
		AlertObjectDrop dragConditionFrame = null;
		Rectangle dragRect = Rectangle.Empty;

		/// <summary>
		/// Releasing before leaving the slot cancels the pending drag.
		/// </summary>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp (e);
			dragConditionFrame = null;
		}

		/// <summary>
		/// Checked in order: scroll arrows, then the AND/OR labels when no row is hovered, then the
		/// hovered row's parts, all against rectangles from the last paint.
		/// </summary>
		protected override void OnMouseClick(MouseEventArgs e)
		{
			dragConditionFrame = null;
			if( !scrollDown)
			{
				if( scrollUpRect.Contains( e.Location ) )
				{
					if( scrollDownIndex > 0 )
					{
						scrollDownIndex --;
						Refresh();
					}
					return;
				}
				else if( scrollDownRect.Contains( e.Location ) )
				{
					if( scrollDownIndex < conditionElements.Count-visibleCount)
					{
						scrollDownIndex ++;
						Refresh();
					}
				
					return;
				}
			}

			if( selectedElement == null)
			{
				for( int a=0;a<orRects.Count;a++)
				{
					if( orRects[a].Contains( e.Location ) )
					{
						operationTypeMenuStrip.Show( PointToScreen( e.Location ) );
						break;
					}
				}

				return;
			}

			//======================
			if( selectedElement.spotSymbol1.Contains( e.Location ))
			{
				// First slot: the objects menu will fill Object1.
				orElement = true;
				selectedConFrame = selectedElement;
				chartObjectsMenuStrip.Show( PointToScreen( e.Location ) );
			}
			else if( selectedElement.spotSymbol2.Contains( e.Location ))
			{
				orElement = false;
				selectedConFrame = selectedElement;
				chartObjectsMenuStrip.Show( PointToScreen( e.Location ) );
			}
			else if( selectedElement.spotOper.Contains( e.Location ))
			{
				selectedConFrame = selectedElement;
				operationMenuStrip.Show( PointToScreen( e.Location ) );
			}
			else if( selectedElement.spotDelete.Contains( e.Location ))
			{
				//delete selectedCondition
				if( isOrOperation )
				{
					// OR mode removes the condition and then the list that held it, since each OR
					// list carries one condition.
					ChartAlertConditionList deleteList = null;
					for( int a=0;a<alert.ConditionsList.Count;a++)
					{
						if( alert.ConditionsList[a].Conditions.Contains( selectedElement.condition ))
						{
							alert.ConditionsList[a].Conditions.Remove( selectedElement.condition );
							deleteList = alert.ConditionsList[a];
							break;
						}
					}

					if( deleteList != null)
						alert.ConditionsList.Remove( deleteList );
				}
				else
				{
					alert.ConditionsList[0].Conditions.Remove( selectedElement.condition );
				}

				// Rows are rebuilt from the changed lists, and the chart repainted if one is
				// attached.
				Populate();

				if( proChart != null)
					proChart.Refresh();
			}
		}

		/// <summary>
		/// Writes the chosen or dropped object into Object1 when needFirstObject is true, otherwise
		/// into Object2.
		/// </summary>
		private void SetObjectToCondition( ChartAlertCondition condition, AlertObjectDrop data, bool needFirstObject )
		{
			if( needFirstObject)
				condition.Object1.SetObject( data );
			else
				condition.Object2.SetObject( data );
		}
		
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Arms a possible drag when the press lands in the hovered row's symbol slot; the payload
		/// is the slot's current object, so dragging to another slot copies it.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown (e);
			dragConditionFrame = null;
			dragRect = Rectangle.Empty;

			if( selectedElement == null)
				return;

			if( selectedElement.spotSymbol1.Contains( e.Location ))
			{
				dragConditionFrame = new AlertObjectDrop( selectedElement.condition.Object1.Object );
				dragRect = selectedElement.spotSymbol1;
			}
			else if( selectedElement.spotSymbol2.Contains( e.Location ))
			{
				dragConditionFrame = new AlertObjectDrop( selectedElement.condition.Object2.Object );
				dragRect = selectedElement.spotSymbol2;
			}

		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			// Mouse left the pressed slot while armed: DoDragDrop runs the whole drag, then the
			// pending state is cleared so one press starts one drag.
			if( dragConditionFrame != null && !dragRect.Contains( e.Location ) )
			{
				DoDragDrop( dragConditionFrame, DragDropEffects.Copy );
				dragConditionFrame = null;
				dragRect = Rectangle.Empty;
				return;
			}

			string tooltip = "";

			// Over a scroll arrow the cursor becomes a hand and no row is hovered; the method
			// returns before the tooltip and repaint.
			if( !scrollDown)
			{
				if( scrollUpRect.Contains( e.Location ) )
				{
					Cursor = Cursors.Hand;
					selectedElement = null;
					return;
				}
				else if( scrollDownRect.Contains( e.Location ) )
				{
					Cursor = Cursors.Hand;
					selectedElement = null;
					return;
				}
				else
					Cursor = Cursors.Default;
			}

			selectedElement = null;

			// Finds the row under the mouse and the part hit: 0 first slot, 1 second slot, 2
			// operator, 3 delete; rows tested before it get -1.
			for( int a=0;a<conditionElements.Count;a++)
			{
				if( conditionElements[a].spotPosition.Contains( e.Location ))
				{
					selectedElement = conditionElements[a];

					if( selectedElement.spotSymbol1.Contains( e.Location ) )
					{
						selectedElement.pressItem = 0;
					}
					else if( selectedElement.spotSymbol2.Contains( e.Location ) )
					{
						selectedElement.pressItem = 1;
					}
					else if( selectedElement.spotOper.Contains( e.Location ) )
					{
						selectedElement.pressItem = 2;
						tooltip = "Select type of comparison.";
					}
					else if( selectedElement.spotDelete.Contains( e.Location ) )
					{
						selectedElement.pressItem = 3;
						tooltip = "Remove selected condition.";
					}
					break;
				}

				conditionElements[a].pressItem = -1;
			}

			overOrRect = false;
			overOrRectIndex = -1;

			// AND/OR labels lie between rows, so they are tested only when no row is hovered.
			if( selectedElement == null)
			{
				for( int a=0;a<orRects.Count;a++)
				{
					if( orRects[a].Contains( e.Location ) )
					{
						tooltip = "Set comparison operand. To run actions when all conditions are true use 'AND' and if at least one condition use 'OR'.";
						overOrRect = true;
						overOrRectIndex = a;

						break;
					}
				}
			}

			// Hand cursor over any clickable part or label.
			if( (selectedElement != null && selectedElement.pressItem != -1)
				||
				overOrRect)
				Cursor = Cursors.Hand;
			else
				Cursor = Cursors.Default;

			OnToolTip( tooltip );

			// Repaints on every move so hover frames follow the mouse.
			Refresh();
		}

		/// <summary>
		/// Accepts only AlertObjectDrop data.
		/// </summary>
		protected override void OnDragEnter(DragEventArgs drgevent)
		{
			if( drgevent.Data.GetDataPresent(  typeof(AlertObjectDrop) ) )
				drgevent.Effect = DragDropEffects.Copy; 
		}

		/// <summary>
		/// Copy is allowed only over a symbol slot; PickedObject also marks that slot so it is
		/// framed while dragging.
		/// </summary>
		protected override void OnDragOver(DragEventArgs drgevent)
		{
			if( drgevent.Data.GetDataPresent(  typeof(AlertObjectDrop) ) )
			{
				if( PickedObject( new Point( drgevent.X, drgevent.Y ) ) == null)
				{
					drgevent.Effect = DragDropEffects.None;
					return;
				}
					
				drgevent.Effect = DragDropEffects.Copy; 
			}
		}

		/// <summary>
		/// Drop point is in screen coordinates; PickedObject converts it and reports the slot
		/// through pressItem, which picks Object1 or Object2.
		/// </summary>
		protected override void OnDragDrop(DragEventArgs drgevent)
		{
			ConditionRow picked = PickedObject( new Point( drgevent.X, drgevent.Y ) );
			if( picked != null)
			{
				AlertObjectDrop data = (AlertObjectDrop)drgevent.Data.GetData( typeof( AlertObjectDrop ));
				if( picked.pressItem == 0)
					SetObjectToCondition( picked.condition, data, true );
				else if( picked.pressItem == 1)
					SetObjectToCondition( picked.condition, data, false );

				picked.pressItem = -1;
				Refresh();
			}
		}

		/// <summary>
		/// Converts a screen point to client coordinates, clears every row's pressItem, marks the
		/// symbol slot under the point with 0 or 1, and repaints so the mark shows; returns null
		/// when no slot is hit.
		/// </summary>
		private ConditionRow PickedObject( Point p)
		{	
			Point clPoint = PointToClient( p );
			ConditionRow picked = null;

			for( int a=0;a<conditionElements.Count;a++)
			{
				conditionElements[a].pressItem = -1;
				if( conditionElements[a].spotSymbol1.Contains( clPoint ))
				{
					conditionElements[a].pressItem = 0;
					picked = conditionElements[a];
				}

				if( conditionElements[a].spotSymbol2.Contains( clPoint ))
				{
					conditionElements[a].pressItem = 1;
					picked = conditionElements[a];
				}
			}

			Refresh();

			return picked;
		}

		/// <summary>
		/// Disposes the components container created in InitializeComponent before the base
		/// disposal.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if( disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}
	}
}
