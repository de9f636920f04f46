/*
 * Two WinForms controls for the report window's result area. ReportPanelInfoControl pairs a system
 * icon, chosen by its Mode, with a text that lives in an inner label. ReportTablePanel turns one
 * table node of a report into a folding section. Setting XmlDoc reads the "th" row for column
 * captions and types, builds a SelectedTableNew grid with one TableRow per other element row, and
 * sizes the section to fit. Header instead fills the section with a name/value list of request
 * parameters. Clicks on cell content and right mouse releases on the grid are passed on as
 * LinkClickEvent and PopupClickEvent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.controls.panels;
using com.bravoro.zendetro.gui.element;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.gui.panel
{
	/// <summary>
	/// The message area of the report window: an icon for the mode (exclamation, information,
	/// work in progress) and a text.
	/// </summary>
	public class ReportPanelInfoControl : UserControl
	{
		private readonly PictureBox picture = new PictureBox();
		private readonly Label label = new Label();
		private ReportPanelInfoControlMode mode = ReportPanelInfoControlMode.Information;

		public ReportPanelInfoControl()
		{
			BackColor = Color.White;
			picture.Size = new Size(32, 32);
			picture.Location = new Point(12, 12);
			picture.SizeMode = PictureBoxSizeMode.StretchImage;
			label.Location = new Point(52, 12);
			label.AutoSize = false;
			label.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			// The width leaves 52 pixels on the left for the icon and 12 on the right. The right
			// anchor then keeps the label stretching with the control.
			label.Size = new Size(Width - 64, 60);
			Controls.Add(picture);
			Controls.Add(label);
			// The field already holds Information, but only the setter loads the image, so the
			// constructor goes through it to show an icon from the start.
			Mode = ReportPanelInfoControlMode.Information;
		}

		public ReportPanelInfoControlMode Mode
		{
			get { return mode; }
			set
			{
				mode = value;
				// Any mode other than Exclamation or Process, Information included, shows the
				// information icon.
				switch (value)
				{
					case ReportPanelInfoControlMode.Exclamation:
						picture.Image = SystemIcons.Exclamation.ToBitmap();
						break;
					case ReportPanelInfoControlMode.Process:
						picture.Image = SystemIcons.Application.ToBitmap();
						break;
					default:
						picture.Image = SystemIcons.Information.ToBitmap();
						break;
				}
			}
		}

		/// <summary>
		/// Text is kept in the inner label, so reading Text returns what the label shows.
		/// </summary>
		public override string Text
		{
			get { return label.Text; }
			set { label.Text = value; }
		}
	}

	/// <summary>
	/// One section of a report shown as tables: a folding section (ExpandablePanel) holding
	/// either a table (the "th" row gives the columns, "tr"/"tt"/"tc" rows become TableRows) or the
	/// report parameters (Header).
	/// </summary>
	public class ReportTablePanel : ExpandablePanel
	{
		private SelectedTableNew list;
		private XmlNode xmlDoc;
		private Hashtable headerParameters;

		public event LinkClickDelegate LinkClickEvent;
		public event PopupClickDelegate PopupClickEvent;

		public ReportTablePanel()
		{
			Dock = DockStyle.Top;
		}

		/// <summary>The table of the section (null for a parameters section).</summary>
		public SelectedTableNew FList
		{
			get { return list; }
		}

		public bool IsTable
		{
			get { return list != null; }
		}

		/// <summary>The report table node; setting it builds the section's table.</summary>
		public XmlNode XmlDoc
		{
			get { return xmlDoc; }
			set
			{
				xmlDoc = value;
				// The caption is the translated "name" attribute; a node without one gets an empty
				// caption.
				Text = value != null && value.Attributes != null && value.Attributes["name"] != null
					? Resources.getReportString(value.Attributes["name"].Value) : "";
				// This runs on every set, null included, so assigning null also drops the previous
				// grid reference.
				BuildTable(value);
			}
		}

		private void BuildTable(XmlNode table)
		{
			// The grid reference is cleared first, so a node without header cells leaves IsTable
			// false.
			list = null;
			if (table == null)
				return;
			List<string> headers = new List<string>();
			List<int> types = new List<int>();
			foreach (XmlNode row in table.ChildNodes)
			{
				// Every "th" row adds its cells as columns, so two header rows give one wider
				// header rather than two.
				if (row.NodeType != XmlNodeType.Element || row.Name != "th")
					continue;
				foreach (XmlNode cell in row.ChildNodes)
				{
					headers.Add(Resources.getReportString(cell.InnerText));
					// The report names a column's type ("STRING", "FLOAT", ...) as TableRow numbers them.
					int type = cell.Attributes != null && cell.Attributes["type"] != null
						? Array.IndexOf(new string[] { "INTEGER", "FLOAT", "STRING", "DATE" }, cell.Attributes["type"].Value) : -1;
					// The index into the name array is the column type: "FLOAT" gives 1 and "DATE"
					// gives 3. A missing attribute or an unknown name such as "BOOLEAN" gives -1,
					// which becomes TableRow.TYPE_STRING.
					types.Add(type < 0 ? TableRow.TYPE_STRING : type);
				}
			}
			// With no header cells no grid is built, and the section stays empty.
			if (headers.Count == 0)
				return;
			int n = headers.Count;
			double[] sizes = new double[n];
			int[] colored = new int[n];
			bool[] totals = new bool[n];
			// Every column starts 80 wide; the colour and totals arrays stay at their zero and
			// false defaults.
			for (int i = 0; i < n; i++)
				sizes[i] = 80;
			list = new SelectedTableNew(new LockableMenu(), headers.ToArray(), sizes, true, colored, totals, -1, headers.ToArray());
			int rows = 0;
			foreach (XmlNode row in table.ChildNodes)
			{
				// Every element other than "th" becomes a data row, so "tr", "tt" and "tc" are all
				// taken; text and comment nodes are skipped.
				if (row.NodeType != XmlNodeType.Element || row.Name == "th")
					continue;
				// All rows share the same type array, so cell i of each row is read with the type
				// of header cell i.
				list.addItem(new TableRow(row, types.ToArray()));
				rows++;
			}
			// The handlers are attached to the grid inside SelectedTableNew; the events are raised
			// with list, not with that inner grid.
			list.table.CellContentClick += new DataGridViewCellEventHandler(table_CellContentClick);
			list.table.MouseUp += new MouseEventHandler(table_MouseUp);
			// The grid height is 40 plus 20 per row, so 5 rows give 140 pixels.
			list.Height = 40 + rows * 20;
			AddControl(list);
			// The section is as tall as its content plus collapsePanel, so the caption bar stays
			// above the grid.
			SetHeight(list.Height + collapsePanel.Height);
		}

		/// <summary>A section listing the report's parameters (name: value).</summary>
		public void Header(Hashtable parameters)
		{
			// The table is kept so GetHeaderBitmap can draw the same lines later.
			headerParameters = parameters;
			Text = Resources.getResource("getReportScr.title");
			list = null;
			Label text = new Label();
			string s = "";
			if (parameters != null)
				foreach (DictionaryEntry e in parameters)
					if (e.Value is string || e.Value is int || e.Value is DateTime)
						s += Resources.getResource(e.Key.ToString()) + ": " + e.Value + Environment.NewLine;
			text.Text = s;
			// The height counts every entry at 15 pixels, skipped ones included. With 10 entries
			// it is 20 + 150 = 170.
			text.Height = 20 + (parameters == null ? 0 : parameters.Count * 15);
			AddControl(text);
			SetHeight(text.Height + collapsePanel.Height);
		}

		/// <summary>A picture of the section's header (caption and parameters) of the given size, for printing.</summary>
		public Bitmap GetHeaderBitmap(int width, int height)
		{
			// Bitmap needs a positive width and height, so zero or negative sizes are raised to 1.
			Bitmap bmp = new Bitmap(Math.Max(1, width), Math.Max(1, height));
			using (Graphics g = Graphics.FromImage(bmp))
			{
				g.Clear(Color.White);
				float y = 0;
				g.DrawString(Text, new Font(Font, FontStyle.Bold), Brushes.Black, 0, y);
				y += 20;
				if (headerParameters != null)
					foreach (DictionaryEntry e in headerParameters)
					{
						if (!(e.Value is string || e.Value is int || e.Value is DateTime))
							continue;
						g.DrawString(Resources.getResource(e.Key.ToString()) + ": " + e.Value, Font, Brushes.Black, 0, y);
						y += 15;
					}
			}
			return bmp;
		}

		private void table_CellContentClick(object sender, DataGridViewCellEventArgs e)
		{
			// A negative RowIndex is the header row, which carries no TableRow.
			if (LinkClickEvent == null || e.RowIndex < 0 || list == null)
				return;
			// The row is taken from the grid's selected item, not from e.RowIndex.
			TableRow row = list.SelectedItem as TableRow;
			if (row != null)
				LinkClickEvent(list, row, e.ColumnIndex);
		}

		private void table_MouseUp(object sender, MouseEventArgs e)
		{
			// Right-button releases anywhere on the grid raise the popup event, with the section
			// caption naming the table.
			if (e.Button == MouseButtons.Right && PopupClickEvent != null)
				PopupClickEvent(list, Text);
		}
	}
}
