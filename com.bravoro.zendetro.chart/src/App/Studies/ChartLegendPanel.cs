/*
 * Builds the legend panel object that is drawn on the chart. The constructor sets up the text
 * format, the arrow bitmap and the object height, then a right-click menu with one "Close" item
 * that `item_Click` handles, and then calls `SetUpIndType`. This object offers no editable
 * properties.
 */
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using com.bravoro.zendetro.chart;

namespace App.Studies
{
	internal partial class ChartLegendPanel : ChartElements.ChartDrawingObject
	{
		/// <summary>
		/// The `m_DS_*` strings all start with the same literal value.
		/// </summary>
		private Bitmap m_BitmapArrowUp;
		private List<string> m_GetDateFromXtraIndType_Symbol;
		private string m_DS_IndName = "3246.fd";
		private string m_DS_Arrow = "3246.fd";
		private string m_DS_Show = "3246.fd";
		private string m_DS_PanelName = "3246.fd";
		private string m_DS_Signal = "3246.fd";
		private string m_DS_Color = "3246.fd";
		private string m_DS_Input = "3246.fd";
		private string m_DS_Height = "3246.fd";
		private string m_DS_MaxMinPrice = "3246.fd";
		/// <summary>
		/// Fonts and brushes are created once per panel and kept in fields, so paint code can reuse
		/// them.
		/// </summary>
		private Font m_LabelFont = new Font("Tahoma", 8f, FontStyle.Bold);
		private Font m_LabelValueFont = new Font("Tahoma", 8f, FontStyle.Regular);
		private Font m_LabelValueFont_New = new Font("Arial", 8f, FontStyle.Regular);
		private Font m_LowerIndFnt = new Font("Arial", 12, FontStyle.Bold);
		private SolidBrush m_LabelColor = new SolidBrush(Color.DimGray);
		private SolidBrush m_ObjectColor = new SolidBrush(Color.GhostWhite);
		private SolidBrush m_ReverseFractalColor_Up = new SolidBrush(Color.Green);
		private SolidBrush m_ReverseFractalColor_Down = new SolidBrush(Color.Red);
		private SolidBrush m_BlackBrush = new SolidBrush(Color.Black);
		private SolidBrush m_TextColor = new SolidBrush(Color.DimGray);
		private StringFormat stf = new StringFormat();
		private bool m_StrategyComplete = true;
		private int m_IntBarsExtForFrAccurate = 50;
		private int m_IntMaxNoOfIndicators = 4;
		private int m_IntObjectHeight = 40;
		private int m_IntAvailableRowsForDrawing = 4;
		private ContextMenuStrip ctmRCLickForIndClose;
		private Rectangle frameCloseIndButtonRect;
		private int intFrameCloseIndButtonMargin;
		private Rectangle TextPositionOfContentInAIndFrame;
		private int ToolStripMenuItemWhenClickOnHideItem;
		private int inFontRect_Left;
		public ChartLegendPanel(ChartPanel p)
		{
			// Replaces the `StringFormat` built by the field initializer. Text is left-aligned,
			// centred vertically and never wrapped.
			this.stf = new StringFormat();
			this.stf.Alignment = StringAlignment.Near;
			this.stf.LineAlignment = StringAlignment.Center;
			this.stf.FormatFlags = StringFormatFlags.NoWrap;
			this.m_BitmapArrowUp = com.bravoro.zendetro.util.Resources.getBmp("resources.main.action_deleteBlend.gif");
			chartPanel = p;

			// Row height follows the first grid's label height plus 3 pixels. With no view states,
			// the default of 40 stays.
			if (chartPanel.ViewStates.Count > 0)
			{
				m_IntObjectHeight =
					((ChartGrid)chartPanel.ViewStates[0]).LabelHeight + 3;
			}
			ctmRCLickForIndClose = new ContextMenuStrip();
			ToolStripMenuItem menuItem = new ToolStripMenuItem("Close");
			// The "hide" tag marks the Close item, so the click handler can recognise it among the
			// menu items.
			menuItem.Tag = "hide";
			ctmRCLickForIndClose.Items.Add(menuItem);
			ctmRCLickForIndClose.ItemClicked += new ToolStripItemClickedEventHandler(item_Click);

			m_GetDateFromXtraIndType_Symbol = new List<string>();

			SetUpIndType();
		}

		/// <summary>
		/// Property changes sent back from a properties dialog are ignored.
		/// </summary>
		public override void callBack(System.Collections.ArrayList prop)
		{
		}

		/// <summary>
		/// Each read returns a new, empty list, so there is nothing to show or edit.
		/// </summary>
		public override System.Collections.ArrayList Properties
		{
			get
			{
				System.Collections.ArrayList arrayList = new System.Collections.ArrayList();

				return arrayList;
			}
		}
	}
}
