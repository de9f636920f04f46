/*
 * Represents a group header row in a grouped grid. It owns its group's rows in assignRows, which
 * may include nested group rows, and it shows or hides them, totals them and paints itself.
 * Children are added with AddRow. RecalcTotals then stores each cell's total, as text and as a
 * number, in the cell's TagInfo and has the grid redraw the cell. Setting Collapse hides or shows
 * the group's rows and passes visibility down to subgroups through ProcessChildGroupes. PaintCells
 * draws a band whose look depends on groupLevel, the group value as a caption, and a plus or minus
 * box.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using com.bravoro.zendetro.util;
using System.Collections.Generic;

namespace com.bravoro.zendetro.gui.element
{
	/// <summary>
	/// A DataGridViewRow that lets you group multiple rows in collapsable groups.
	/// </summary>
	public class GroupDataGridViewRow : DataGridViewRow
	{
        /// <summary>
        /// Nesting depth. Levels 0, 1 and 2 each have their own painting in PaintCells, and this
        /// value indexes the column's showTotalGroup.
        /// </summary>
        public int groupLevel;
        public string groupValue1 = "";
        public string groupValue2 = "";
        /// <summary>
        /// Direct children in order, data rows and subgroup rows alike. Totals, collapse and
        /// GetChildRow all walk this list.
        /// </summary>
        public List<DataGridViewRow> assignRows = new List<DataGridViewRow>();
        /// <summary>
        /// PaintCells reads this to draw a plus or a minus, and a parent's ProcessChildGroupes
        /// reads it to decide whether to show this group's rows.
        /// </summary>
        bool Collapsed;
        public string groupValue;
		
		/// <summary>
		/// Initializes a new instance of the <see cref="GroupDataGridViewRow"/> class.
		/// </summary>
		public GroupDataGridViewRow()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="GroupDataGridViewRow"/> class.
		/// </summary>
		/// <param name="groupValue">The value of the column used to group rows.</param>
		/// <param name="dataGridView">The datagridview that will display the group.</param>
		/// <param name="values">The values to add to the cells of the group row.</param>
		public GroupDataGridViewRow(string groupValue, AdvancedDataGridView dataGridView, object[] values)
		{
			lock (this)
			{
				this.ReadOnly = true;
				this.groupValue = groupValue;
				
				// Create cells of the group row
				this.CreateCells(dataGridView, values);
				
				// RecalcTotals and RecalGroupTotalCell cast every cell Tag to TagInfo, so each
				// cell gets one here.
				for (int columnIndex = 0; columnIndex < this.Cells.Count; columnIndex++)
				{
					// Inialize tag
					this.Cells[columnIndex].Tag = new TagInfo("");
				}
				
				this.DefaultCellStyle.SelectionForeColor = Color.Blue;
			}
		}
        /// <summary>
        /// Returns one column's total as text and, through totalValue, as a number. The result is
        /// empty text and 0 when the column shows no total at this level, the sort rule is not
        /// Numeric, a value is not a double, float or int, or anything throws.
        /// </summary>
        private string RecalGroupTotalCell(int columnIndex,out double totalValue)
        {
            totalValue = 0;
            try
            {
                AdvancedDataGridViewTextBoxColumn col = ((AdvancedDataGridViewTextBoxColumn)this.DataGridView.Columns[columnIndex]);
                if (this.DataGridView == null || !col.showTotalGroup[groupLevel])
                    return "";

                if (((AdvancedDataGridViewTextBoxColumn)this.DataGridView.Columns[columnIndex]).TotalType == AdvancedDataGridViewTextBoxColumnTotalType.Number)
                {
                    // Number counts direct children, so a group that holds two subgroups of ten
                    // rows each shows 2, not 20.
                    totalValue = assignRows.Count;
                    return assignRows.Count.ToString();
                }
                else if (col.SortRule != AdvancedDataGridViewTextBoxColumnSortRule.Numeric)
                    return "";
                else
                {
                    double total = 0;
                    object v;
                    for (int a = 0; a < assignRows.Count; a++)
                    {
                        // A nested group contributes its own computed total instead of its cell
                        // value. Subgroups must therefore be recalculated before their parent, or
                        // the parent sums stale values. An Average subgroup's total is its mean, so
                        // it is taken once for each of its data rows.
                        if (assignRows[a] is GroupDataGridViewRow)
                            v = ((TagInfo)assignRows[a].Cells[columnIndex].Tag).GroupTotalValue * (col.TotalType == AdvancedDataGridViewTextBoxColumnTotalType.Average ? ((GroupDataGridViewRow)assignRows[a]).DataRowsCount : 1);
                        else
                            v = assignRows[a].Cells[columnIndex].Value;
                        // Only double, float and int are summed. A single cell of any other type,
                        // null included, blanks the whole total.
                        if (v is double)
                            total += (double)v;
                        else if (v is float)
                            total += (float)v;
                        else if (v is int)
                            total += (int)v;
                        else
                            return "";
                    }
                    // An Average total divides by the data rows of the group and its subgroups. For
                    // an empty group this divides 0 by 0. This gives NaN, which the formatting below
                    // turns into text.
                    if (((AdvancedDataGridViewTextBoxColumn)this.DataGridView.Columns[columnIndex]).TotalType == AdvancedDataGridViewTextBoxColumnTotalType.Average)
                        total = total / DataRowsCount;

                    System.Globalization.NumberFormatInfo nfi = new System.Globalization.NumberFormatInfo();
                    // Two decimals are shown only when there is a fraction. With space grouping,
                    // 1234.5 becomes "1 234.50" and 1500 becomes "1 500".
                    if (total - (int)total != 0)
                        nfi.NumberDecimalDigits = 2;
                    else
                        nfi.NumberDecimalDigits = 0;
                    nfi.NumberGroupSeparator = " ";

                    totalValue = total;
                    return total.ToString("N", nfi);
                     }
            }
            catch (Exception)
            { 
            }
            return "";
        }
        /// <summary>
        /// The row must already be in a grid, because its DataGridView and Index are used. Call it
        /// on parent groups only after their subgroups.
        /// </summary>
        public void RecalcTotals()
        {
            double totalValue;
            for (int columnIndex = 0; columnIndex < this.Cells.Count; columnIndex++)
            {
                ((TagInfo)this.Cells[columnIndex].Tag).GroupTotal = RecalGroupTotalCell(columnIndex, out totalValue);
                ((TagInfo)this.Cells[columnIndex].Tag).GroupTotalValue = totalValue;
                this.DataGridView.UpdateCellValue(columnIndex, this.Index);
            }
        }

		/// <summary>
		/// The number of rows in the group.
		/// </summary>
		public int GetAssignRowsCount
		{
			get { return assignRows.Count; }
		}

		/// <summary>
		/// The number of data rows in the group, those of its subgroups included.
		/// </summary>
		public int DataRowsCount
		{
			// Counts data rows recursively: 2 direct data rows plus a subgroup of 3 gives 5.
			get
			{
				int count = 0;
				foreach (DataGridViewRow row in assignRows)
					count += row is GroupDataGridViewRow ? ((GroupDataGridViewRow)row).DataRowsCount : 1;
				return count;
			}
		}

        public void AddRow(DataGridViewRow row)
        {
            assignRows.Add(row);
        }

		/// <summary>
		/// Gets or sets the collapse state.
		/// </summary>
		public bool Collapse
		{
			get { return Collapsed; }
			set
			{
                int a;
                // Direct data rows take the new state. Subgroup rows are shown on expand and
                // hidden on collapse, and ProcessChildGroupes handles their content.
                for (a = 0; a < assignRows.Count; a++)
                {
                    if (assignRows[a] is GroupDataGridViewRow)
                        ProcessChildGroupes((GroupDataGridViewRow)assignRows[a], !value);
                    else
                        assignRows[a].Visible = !value;
                }
				// Stored after the loop. ProcessChildGroupes reads only the subgroups' own flags,
				// not this one.
				Collapsed = value;
			}
		}
        /// <summary>
        /// Shows or hides a subgroup row and what it holds. When showing, a collapsed subgroup's
        /// row appears, but its data rows are left untouched and its deeper subgroups are hidden.
        /// When hiding, everything below it is hidden.
        /// </summary>
        public void ProcessChildGroupes(GroupDataGridViewRow row, bool visible)
        {
            int a;
            for (a = 0; a < row.assignRows.Count; a++)
            {
                if (row.assignRows[a] is GroupDataGridViewRow)
                    ProcessChildGroupes((GroupDataGridViewRow)row.assignRows[a], visible && !row.Collapsed);
                else
                {
                    if (visible)
                    {
                        if (!row.Collapsed)
                            row.assignRows[a].Visible = true;
                    }
                    else
                        row.assignRows[a].Visible = false;
                }
            }
            row.Visible = visible;
        }



        /// <summary>
        /// Collects the data rows under the given row depth-first into childs, in assignRows order
        /// and without group rows. It works on the row passed in, not on this.
        /// </summary>
        public void GetChildRow(GroupDataGridViewRow row,List<DataGridViewRow> childs)
        {
            int a;
            for (a = 0; a < row.assignRows.Count; a++)
            {
                if (row.assignRows[a] is GroupDataGridViewRow)
                    GetChildRow((GroupDataGridViewRow)row.assignRows[a],childs);
                else
                    childs.Add(row.assignRows[a]);
            }
        }

		/// <summary>
		/// Gets the group value.
		/// </summary>
		public string GroupValue
		{
			get { return groupValue; }
		}
        //=========================================
        public static void RoundRectangle(
            Graphics gr,
            Rectangle rect,
            int rad,
            string text,
            Color col1,
            Color col2,
            Color textColor,
            Pen borderPen,
            bool showOutLine,
            StringFormat sf,
            Font f,
            bool leftScip,
            bool rightScip)
        {
            // An angle of 90 runs the gradient from col1 at the top to col2 at the bottom.
            System.Drawing.Drawing2D.LinearGradientBrush br = new System.Drawing.Drawing2D.LinearGradientBrush(rect, col1, col2, 90);
            System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
            // A skipped side is drawn as a straight vertical edge instead of its two corner arcs.
            if (leftScip)
            {
                graphicsPath.AddLine(rect.X, rect.Bottom, rect.X, rect.Y);
            }
            else
            {
                // Each corner arc sits in a rad-by-rad box, so a rad of 6 gives a corner radius of
                // 3. Each arc sweeps 100 degrees, and CloseFigure joins the last point back to the
                // first.
                graphicsPath.AddArc(rect.X, rect.Bottom - rad, rad, rad, 90.0F, 100.0F);
                graphicsPath.AddArc(rect.X, rect.Y, rad, rad, 180.0F, 100.0F);
            }
            if (rightScip)
            {
                graphicsPath.AddLine(rect.Right, rect.Y, rect.Right, rect.Bottom);
            }
            else
            {
                graphicsPath.AddArc(rect.Right - rad, rect.Y, rad, rad, 270.0F, 100.0F);
                graphicsPath.AddArc(rect.Right - rad, rect.Bottom - rad, rad, rad, 0.0F, 100.0F);
            }
            graphicsPath.CloseFigure();
            gr.FillPath(br, graphicsPath);
            gr.DrawPath(borderPen, graphicsPath);
            // The white highlight runs along the bottom and right edges, inset by half of rad,
            // plus the bottom-right corner arc.
            if (showOutLine)
            {
                gr.DrawLine(Pens.White,
                    rect.Left + rad / 2, rect.Bottom - 1,
                    rect.Right - rad / 2, rect.Bottom - 1);
                gr.DrawLine(Pens.White,
                    rect.Right - 1, rect.Y + rad / 2,
                    rect.Right - 1, rect.Bottom - rad / 2);
                gr.DrawArc(Pens.White,
                    rect.Right - rad - 1, rect.Bottom - rad - 1,
                    rad, rad, 0, 100);
            }
            // Text is drawn only when both a StringFormat and non-empty text are given, and then a
            // Font is needed too. rect is a struct copy, so moving it 2 px down does not reach the
            // caller.
            if (sf != null && !string.IsNullOrEmpty(text))
            {
                rect.Y += 2;
                gr.DrawString(text, f, new SolidBrush(textColor),
                    rect, sf);
            }
        }

        
		/// <summary>
		/// Paints the cells of the row.
		/// </summary>
		protected override void PaintCells(System.Drawing.Graphics graphics, Rectangle clipBounds, Rectangle rowBounds, int rowIndex, DataGridViewElementStates rowState, bool isFirstDisplayedRow, bool isLastVisibleRow, DataGridViewPaintParts paintParts)
		{
            StringFormat sf = new StringFormat();
            sf.Alignment = StringAlignment.Near;
            sf.LineAlignment = StringAlignment.Center;
            Pen p = new Pen(Color.FromArgb(100, 100, 100));
            try
            {
                Rectangle rect = rowBounds;
                
                // The group band spans the combined width of the visible columns, not just the
                // width of the clipped row. Mono's Columns.GetColumnsWidth counts none of them, so
                // the columns are walked here.
                rect.Width = 0;
                foreach (DataGridViewColumn column in DataGridView.Columns)
                    if (column.Visible)
                        rect.Width += column.Width;
                string s;
                // Each level paints its own background and caption. base.PaintCells is limited to
                // chosen parts, so it draws no default background over the band.
                switch (groupLevel)
                {
                    // Level 0 draws a rounded band inset 1 px on each side over a grey fill. The
                    // caption starts 21 px from the row's left edge, right of the collapse box at
                    // 6 to 16 px.
                    case 0:
                        rect.X += 1;
                        rect.Width -= 2;
                        rect.Y += 1;
                        rect.Height -= 2;
                        graphics.FillRectangle(Brushes.White, rowBounds);
                        graphics.FillRectangle(new SolidBrush(Color.FromArgb(220, 220, 220)), rowBounds);

                        RoundRectangle(graphics, rect, 6, "",
                            Color.FromArgb(225, 225, 225), Color.FromArgb(190, 190, 190), Color.White, Pens.DimGray, false, null, null, false, false);
                        paintParts = DataGridViewPaintParts.ContentForeground;
                        base.PaintCells(graphics, clipBounds, rowBounds, rowIndex, rowState, isFirstDisplayedRow, isLastVisibleRow, paintParts);
                        s = groupValue;
                        // With optionFlag set, groupValue must parse as an int. If it does not,
                        // the exception ends painting in the catch before the collapse box is
                        // drawn.
                        if (((AdvancedDataGridView)(DataGridView)).optionFlag)
                            s = ((AdvancedDataGridView)(DataGridView)).OptionDateFormat(int.Parse(groupValue));
                        rect.X += 20;
                        rect.Y += 1;
                        graphics.DrawString(s, new Font("Arial", 9, FontStyle.Bold), new SolidBrush(Color.FromArgb(32, 32, 32)), rect, sf);
                        rect.X -= 20;
                        break;
                    // Level 1 draws a flat grey fill, with the caption at 30 px, right of the
                    // collapse box at 16 to 26 px.
                    case 1:
                        rect.X += 10;
                        graphics.FillRectangle(new SolidBrush(Color.FromArgb(225, 225, 225)), rowBounds);
                        paintParts = DataGridViewPaintParts.ContentForeground;
                        base.PaintCells(graphics, clipBounds, rowBounds, rowIndex, rowState, isFirstDisplayedRow, isLastVisibleRow, paintParts);
                        rect.X += 20;
                        graphics.DrawString(groupValue, new Font("Tahoma", 8, FontStyle.Bold), Brushes.DimGray, rect, sf);
                        rect.X -= 20;
                        break;
                    case 2:
                        // Level 2 paints borders first, then a light fill one pixel short so the
                        // bottom border stays visible, then the cell content. The caption sits at
                        // 40 px, right of the box at 26 to 36 px.
                        paintParts = DataGridViewPaintParts.Border;
                        base.PaintCells(graphics, clipBounds, rowBounds, rowIndex, rowState, isFirstDisplayedRow, isLastVisibleRow, paintParts);
                        rect.Height -= 1;
                        graphics.FillRectangle(new SolidBrush(Color.FromArgb(245, 245, 245)), rect);
                        rect.X += 20;
                        paintParts = DataGridViewPaintParts.ContentForeground;
                        base.PaintCells(graphics, clipBounds, rowBounds, rowIndex, rowState, isFirstDisplayedRow, isLastVisibleRow, paintParts);
                        rect.X += 20;
                        graphics.DrawString(groupValue, new Font("Arial", 8, FontStyle.Bold), Brushes.Black, rect, sf);
                        rect.X -= 20;
                        break;
                }

                Rectangle collapseRect = rowBounds;
                collapseRect.Width = 10;
                collapseRect.Y += 1;
                // The box moves 10 px right per level, so its square is drawn 6, 16 or 26 px from
                // the row's left edge for levels 0, 1 and 2.
                collapseRect.X += 3 + groupLevel * 10;
                if (groupLevel == 0)
                    collapseRect.Y += 1;

                graphics.FillRectangle(Brushes.White, collapseRect.Left + 3, collapseRect.Top + 4, 10, 10);
                // A collapsed group gets a plus, a vertical and a horizontal line through the box
                // centre. An expanded group gets only the horizontal bar.
                if (Collapsed)
                {
                    graphics.DrawLine(p, new Point(collapseRect.Left + 8, collapseRect.Top + 6), new Point(collapseRect.Left + 8, collapseRect.Bottom - 10));
                    graphics.DrawLine(p, new Point(collapseRect.Left + 5, collapseRect.Top + 9), new Point(collapseRect.Left + 11, collapseRect.Top + 9));
                }
                else
                {
                    graphics.DrawLine(p, new Point(collapseRect.Left + 5, collapseRect.Top + 9), new Point(collapseRect.Left + 11, collapseRect.Top + 9));
                }
                graphics.DrawRectangle(p, collapseRect.Left + 3, collapseRect.Top + 4, 10, 10);
            }
            catch
            {
            }
		}
	}
}
