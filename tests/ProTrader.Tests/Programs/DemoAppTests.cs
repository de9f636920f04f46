using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using com.bravoro.zendetro.gui.element;
using DemoApp;
using Xunit;

namespace ProTrader.Tests.Programs
{
    public class DemoAppTests
    {
        /// <summary>DemoApp.exe's form: the rate grid above the designer's panel, one tag per cell.</summary>
        [Fact]
        public void RateGridShowsTheDemoRowsAboveThePanel()
        {
            using (RateGridForm form = new RateGridForm())
            {
                form.Show();
                Application.DoEvents();
                AdvancedDataGridView grid = form.Controls.OfType<AdvancedDataGridView>().Single();
                Panel panel = form.Controls.OfType<Panel>().Single(c => c.Name == "panel1");
                Assert.Equal(11, grid.Rows.Count);
                Assert.Equal(4, grid.Columns.Count);
                Assert.Equal("JaneD", grid[0, 10].Value);
                Assert.IsType<TagInfo>(grid[3, 10].Tag);
                Assert.Equal(8, panel.Controls.Count);
                Assert.True(grid.Bottom <= panel.Top, "the grid is not covered by the panel");
                // The third column's "1" (default Value view mode) is painted, not an empty cell.
                Rectangle cell = grid.GetCellDisplayRectangle(2, 0, false);
                using (Bitmap bmp = new Bitmap(grid.Width, grid.Height))
                {
                    grid.DrawToBitmap(bmp, new Rectangle(0, 0, grid.Width, grid.Height));
                    Assert.Contains(Enumerable.Range(cell.Left + 1, cell.Width - 2).SelectMany(x => Enumerable.Range(cell.Top + 1, cell.Height - 2).Select(y => bmp.GetPixel(x, y))), c => c.GetBrightness() < 0.3f);
                }
            }
        }

        /// <summary>An empty grid showing its total row, regrouped: one total row, not a stray one and a new one.</summary>
        [Fact]
        public void EmptyGridKeepsOneTotalRowThroughARegroup()
        {
            using (AdvancedDataGridView grid = new AdvancedDataGridView { AllowUserToAddRows = false })
            {
                grid.Columns.Add(new AdvancedDataGridViewTextBoxColumn("", "", AdvancedDataGridViewTextBoxColumnSortRule.None));
                grid.ShowTotal = true;
                grid.RegroupRows();
                Assert.Single(grid.Rows.Cast<DataGridViewRow>());
            }
        }

        /// <summary>
        /// An Average column grouped by account, then symbol: one account's subgroups of one row (10) and of three
        /// rows (2 each), each subgroup totalled before its parent. The account's total is the average of its four rows.
        /// </summary>
        [Fact]
        public void AverageOfAGroupIsTheAverageOfAllItsRows()
        {
            using (AdvancedDataGridView grid = new AdvancedDataGridView { AllowUserToAddRows = false })
            {
                grid.Columns.Add(new AdvancedDataGridViewTextBoxColumn("", "", AdvancedDataGridViewTextBoxColumnSortRule.None));
                grid.Columns.Add(new AdvancedDataGridViewTextBoxColumn("", "", AdvancedDataGridViewTextBoxColumnSortRule.None));
                grid.Columns.Add(new AdvancedDataGridViewTextBoxColumn("", "", AdvancedDataGridViewTextBoxColumnSortRule.Numeric) { TotalType = AdvancedDataGridViewTextBoxColumnTotalType.Average });
                grid.Rows.Add("A", "EUR/USD", 10.0);
                for (int i = 0; i < 3; i++)
                    grid.Rows.Add("A", "GBP/USD", 2.0);
                grid.groupsInfo.GroupIndex[0] = 0;
                grid.groupsInfo.GroupIndex[1] = 1;
                grid.RegroupRows();
                for (int i = grid.groupedRows.Count - 1; i >= 0; i--)
                    grid.groupedRows[i].RecalcTotals();
                GroupDataGridViewRow account = grid.groupedRows.Single(g => g.groupLevel == 0);
                Assert.Equal(4.0, ((TagInfo)account.Cells[2].Tag).GroupTotalValue);
            }
        }

        /// <summary>Three grouping levels: a collapsed subgroup, its parent collapsed and opened again. The subgroup's own subgroup header stays hidden.</summary>
        [Fact]
        public void ReopenedGroupKeepsTheHeadersUnderACollapsedSubgroupHidden()
        {
            GroupDataGridViewRow top = new GroupDataGridViewRow(), middle = new GroupDataGridViewRow(), bottom = new GroupDataGridViewRow();
            bottom.assignRows.Add(new DataGridViewRow());
            middle.assignRows.Add(bottom);
            top.assignRows.Add(middle);
            middle.Collapse = true;
            top.Collapse = true;
            top.Collapse = false;
            Assert.True(middle.Visible);
            Assert.False(bottom.Visible);
        }
    }
}
