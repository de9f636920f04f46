/*
 * A DataGridView subclass that adds up to three levels of row grouping with collapsible header
 * rows, multi-column sorting through its own comparer, and a totals row kept at the bottom. It
 * also custom-paints header filter and sort glyphs, tree lines, sparkline and bar cells, prints
 * one or more grids across pages, and saves and loads its look as XML. Rows enter through AddRow
 * or InsertRow, and can be buffered while GroupedAddingRowMode is on until the mode is switched
 * off. When grouped, RegroupRows rebuilds every header row from groupsInfo, and the comparer
 * places headers before their rows and the total row after everything. The grid and
 * multyColumnComparer share one GroupsInfo instance, so SetGrouping only records indices and
 * RegroupRows must run afterwards. Printing needs PrintDoc_BeginPrint to reset its counters before
 * each run of PrintDoc_PrintPage calls, which resume from fields kept between pages.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Xml;
using com.bravoro.zendetro.util;
using com.bravoro.zendetro.controls.panels;

namespace com.bravoro.zendetro.gui.element {
  /// <summary>
  /// Works through the row collection directly, so three kinds of row coexist in Rows: data rows,
  /// GroupDataGridViewRow headers, listed in groupedRows, and one TotalDataGridViewRow at the end
  /// while showTotal is set. Most members branch on those row types.
  /// </summary>
  public class AdvancedDataGridView : DataGridView, IAdvancedEditCell {
    /// <summary>Starts the grid's initialization (ISupportInitialize), as the designer code does.</summary>
    public void BeginInit() {
      ((System.ComponentModel.ISupportInitialize)this).BeginInit();
    }

    /// <summary>Ends the grid's initialization (ISupportInitialize).</summary>
    public void EndInit() {
      ((System.ComponentModel.ISupportInitialize)this).EndInit();
    }

    #region Delegates type
    /// <summary>
    /// Signature of the Collapsed and Expanded events; the argument is the group's value text, the
    /// same string used as the header's key.
    /// </summary>
    public delegate void GroupRowStateHandler(string groupValue);

    /// <summary>
    /// Signature of SwapRows, raised by SwapRowData after two rows have exchanged their cell
    /// values, tags and styles; the rows themselves keep their positions.
    /// </summary>
    public delegate void SwapRowsHandlers(DataGridViewRow row1, DataGridViewRow row2);

    /// <summary>
    /// Used for NewRowNeeded: the callback adds a row and returns its index, or -1 when nothing was
    /// added, which callers treat as "no new row".
    /// </summary>
    public delegate int Handler();

    /// <summary>
    /// Button and link callbacks get the column and row index of the clicked cell from
    /// OnCellContentClick.
    /// </summary>
    public delegate void CellButtonClickHandler(int columnIndex, int rowIndex);
    public delegate void CellLinkClickHandler(int columnIndex, int rowIndex);
    /// <summary>
    /// The bool is the cell's Value read after CommitEdit, so it holds the state the click
    /// produced.
    /// </summary>
    public delegate void CellCheckBoxClickHandler(int columnIndex, int rowIndex, bool value);
    /// <summary>
    /// The double is the NumericUpDown editor's decimal Value converted at the moment it changed.
    /// </summary>
    public delegate void CellNumericUpDownValueChanged(int columnIndex, int rowIndex, double value);
    /// <summary>
    /// The object is the combo editor's SelectedItem, not its index.
    /// </summary>
    public delegate void CellComboSelectedIndexChanged(int columnIndex, int rowIndex, object value);
    /// <summary>
    /// Raised through CallDeleteRowNeed, which passes the row but never the new-row placeholder;
    /// the handler does the deletion.
    /// </summary>
    public delegate void DeleteRowHandler(DataGridViewRow row);
    #endregion

    /// <summary>
    /// Builds a closed path from up to four corner arcs, fills it with a vertical gradient from
    /// col1 to col2, outlines it with borderPen, optionally adds a white inner highlight, then
    /// draws text. leftScip and rightScip replace the arcs on that side with a straight edge,
    /// giving square corners there. rad is the side of each arc's bounding square, so the corner
    /// radius is rad/2.
    /// </summary>
    public static void RoundRectangle(Graphics gr, Rectangle rect, int rad, string text,
      Color col1, Color col2, Color textColor, Pen borderPen, bool showOutLine,
      StringFormat sf, Font f, bool leftScip, bool rightScip) {

      // A gradient angle of 90 degrees runs from col1 along the top to col2 along the bottom of
      // rect.
      LinearGradientBrush br = new LinearGradientBrush(rect, col1, col2, 90);
      GraphicsPath gp = new GraphicsPath();

      // A straight left edge from bottom to top stands in for both left arcs, so the left corners
      // come out square.
      if (leftScip)
        gp.AddLine(rect.X, rect.Bottom, rect.X, rect.Y);
      else {
        // Each arc sweeps 100 degrees, a little more than a quarter turn; GraphicsPath joins the
        // end of one segment to the start of the next with a straight line, and those joins form
        // the top and sides of the shape.
        gp.AddArc(rect.X, rect.Bottom - rad, rad, rad, 90, 100);
        gp.AddArc(rect.X, rect.Y, rad, rad, 180, 100);
      }

      if (rightScip)
        gp.AddLine(rect.Right, rect.Y, rect.Right, rect.Bottom);
      else {
        gp.AddArc(rect.Right - rad, rect.Y, rad, rad, 270, 100);
        gp.AddArc(rect.Right - rad, rect.Bottom - rad, rad, rad, 0, 100);
      }

      // CloseFigure adds the final straight segment from the bottom-right arc back to the first
      // point, which forms the bottom edge.
      gp.CloseFigure();
      gr.FillPath(br, gp);
      gr.DrawPath(borderPen, gp);

      // The highlight is drawn one pixel inside the bottom and right edges, starting rad/2 from
      // the corners; with rad 8 on a 100-wide rect the bottom line runs from Left+4 to Right-4.
      if (showOutLine) {
        gr.DrawLine(Pens.White, rect.Left + rad / 2, rect.Bottom - 1,
          rect.Right - rad / 2, rect.Bottom - 1);
        gr.DrawLine(Pens.White, rect.Right - 1, rect.Y + rad / 2,
          rect.Right - 1, rect.Bottom - rad / 2);

        gr.DrawArc(Pens.White, rect.Right - rad - 1,
          rect.Bottom - rad - 1, rad, rad, 0, 100);
      }

      // Text is drawn only when both a format and non-empty text are given; rect is a by-value
      // copy, so the 2-pixel downward shift does not reach the caller.
      if (sf != null && !string.IsNullOrEmpty(text)) {
        rect.Y += 2;
        gr.DrawString(text, f, new SolidBrush(textColor), rect, sf);
      }
    }

    /// <summary>
    /// Loaded once and shared by every grid: filterComboImage is painted in a header under the
    /// pointer, filterImage in headers of columns with UseFiltering set.
    /// </summary>
    private static Bitmap filterComboImage = Resources.getBmp("resources.main.filterCombo.gif");
    private static Bitmap filterImage = Resources.getBmp("resources.main.filter.gif");

    /// <summary>
    /// Base indent step in pixels for grouping: OnCellFormatting pads the first visible column by
    /// level * 10 + 10, and OnCellPainting offsets its tree lines by the same step.
    /// </summary>
    private const int OffsetXSize = 10;

    /// <summary>
    /// The hot zone under the pointer at the last mouse move: -1 for none, 0 for the trigger zone,
    /// 1 for the filter zone. OnMouseMove repaints the whole grid only when this changes.
    /// </summary>
    int curColHdrIndex = -1;
    /// <summary>
    /// Client-coordinate hit zones tested by OnMouseDown, OnMouseMove and ProcessContextMenu;
    /// imageOnColHdrContext opens trigger actions and imageOnColumn opens filter actions.
    /// </summary>
    Rectangle imageOnColHdrContext = new Rectangle();
    Rectangle imageOnColumn = new Rectangle();

    #region Variables
    private ContextMenuStrip panelContextMenu;
    private ContextMenuStrip alerstContextMenu;

    /// <summary>
    /// Backing delegates for the FilterContextCommand and TriggerContextCommand events, combined by
    /// their custom add and remove accessors.
    /// </summary>
    private StringHandler filterContextCommand;
    private StringHandler triggerContextCommand;
    /// <summary>
    /// The constructor gives this same instance to multyColumnComparer, so grouping changes affect
    /// sorting at once; the GroupsInfo setter replaces only this field.
    /// </summary>
    public GroupsInfo groupsInfo;

    //-используется при сохранении/загрузке группировок порядка сортировки
    private int[] saveGroupIndex = new int[3];
    /// <summary>
    /// When true, header clicks can still open the filter menu but never change the sort.
    /// </summary>
    private bool blockSorting;

    /// <summary>
    /// Centered, non-wrapping format for bar labels, set up in the constructor and used by the bar
    /// painting in OnCellPainting.
    /// </summary>
    StringFormat graphicSF;
    /// <summary>
    /// Small font for bar labels; its measured width decides whether a label goes inside the bar in
    /// white or across the cell in the bar's colour.
    /// </summary>
    Font graphicGetTextFont = new Font("Arial", 7, FontStyle.Regular);
    private bool allowColumnFiltering = true;

    public bool optionFlag;
    public bool propertyFlag;
    /// <summary>
    /// Owning table, null when the parameterless constructor is used. UpdateTotals reads its
    /// ViewMode, findApplicationPanel walks up to three parents from it, and Dispose clears it.
    /// </summary>
    private SelectedTableNew parentSelectedTable;
    /// <summary>
    /// Column menu built in the constructor with this grid and exposed through
    /// ColumnHeaderContextMenu.
    /// </summary>
    private DataGridViewColumnVisibleContextMenu columnContextMenu;

    //-----------------PRINTING DATAGRIDVIEW
    private StringFormat strFormat; //Used to format the grid rows
    private StringFormat strFormatHeader; //Used to format the header rows
    private ArrayList arrColumnLefts = new ArrayList();//Used to save left coordinates of columns
    private ArrayList arrColumnWidths = new ArrayList();//Used to save column widths
    private ArrayList arrColumnTypes = new ArrayList();//Used to save column types
    /// <summary>
    /// Sum of the widths of the printed columns in the current table; column widths are scaled by
    /// margin width / columnSum when process is true.
    /// </summary>
    private int columnSum;
    private int iCellHeight = 0;//Used to get/set the datagridview cell height
    private int iRow = 0;//Used as counter
    private int iHeaderHeight = 0; //Used to get/set the datagridview header height
    /// <summary>
    /// Counts page-header blocks drawn during a print run; BeginPrint resets it to zero.
    /// </summary>
    private int printedHeaders;
    /// <summary>
    /// Index into the list of grids being printed where the next PrintPage call resumes; together
    /// with rowEntryBase it marks the next row to print.
    /// </summary>
    public int printResumeIndex;
    /// <summary>
    /// One document reused for every print run; PrintPreview attaches its handlers before showing
    /// the dialog and removes them afterwards, so repeated previews do not stack handlers.
    /// </summary>
    private PrintDocument printDocument = new PrintDocument();
    private string reportHeader;
    /// <summary>
    /// After a table's layout is computed this refers to the same list as visibleColumns, so
    /// clearing visibleColumns for the next table also empties it.
    /// </summary>
    private List<string> columnsToPrint = new List<string>();
    private List<string> visibleColumns = new List<string>();
    /// <summary>
    /// True when the next row starts a page, so the page header and the top offset must be set up
    /// before any row is drawn.
    /// </summary>
    private bool printTable_printHeader;
    /// <summary>
    /// When true, column widths are scaled to fill the printable width; BeginPrint sets it to true
    /// for every run.
    /// </summary>
    private bool process = true;
    public bool newTable = true; //Set to true if there is a new table.
    /// <summary>
    /// Index of the next row to print in the current table; kept between PrintPage calls so a table
    /// continues on the next page at the row that did not fit.
    /// </summary>
    private int rowEntryBase;
    /// <summary>
    /// Printed centered in each page footer; BeginPrint sets it to 1 and every page break adds one.
    /// </summary>
    private int pageNumber;
    /// <summary>
    /// Set by PrintSettings; when present, PrintPreview copies its page and printer settings over
    /// the landscape default.
    /// </summary>
    private PageSetupDialog pageSetup;
    /// <summary>
    /// When set, printTableHeader draws this image near the top of the page instead of title and
    /// date text, and rows start 20 pixels below the image.
    /// </summary>
    public Bitmap HeaderBitmap;
    public Bitmap FooterBitmap;
    /// <summary>
    /// Grids printed in one run, in order; BeginPrint fills it with this grid alone.
    /// </summary>
    private List<AdvancedDataGridView> itemsForPrint = new List<AdvancedDataGridView>();

    //---------Графичские константы ячейки--------
    private DataGridViewContentAlignment totalAlignment = DataGridViewContentAlignment.MiddleRight;
    /// <summary>
    /// Row-wide defaults for the total row; CreateTotals puts them on the row's DefaultCellStyle,
    /// then each column's TotalBackColor, TotalForeColor, TotalAlignment and TotalFont override
    /// them per cell.
    /// </summary>
    private Color totalBackColor = Color.FromArgb(240, 240, 240);
    private Color totalForeColor = Color.FromArgb(60, 60, 60);

    /// <summary>
    /// Colours exposed through the ValueUp/ValueDown/ValueNoChange properties and written and read
    /// by XmlSettings.
    /// </summary>
    public Color valueUpBackColor = Color.FromArgb(192, 255, 192);
    public Color valueUpForeColor = Color.Black;
    public Color valueDownBackColor = Color.FromArgb(255, 170, 170);
    public Color valueDownForeColor = Color.Black;
    public Color valueNoChangeForeColor = Color.Black;
    //-------------------------------------------
    private int rowMoveIndex = -1;

    /// <summary>
    /// Every group header row of every level in creation order; each header's assignRows holds its
    /// children, either data rows or headers one level deeper. RegroupRows rebuilds the list,
    /// RemoveRow prunes it.
    /// </summary>
    public List<GroupDataGridViewRow> groupedRows = new List<GroupDataGridViewRow>();
    /// <summary>
    /// Title drawn at the top-left of each printed page when there is no HeaderBitmap; PrintPreview
    /// sets it.
    /// </summary>
    private string fillHeaderText = "";
    /// <summary>
    /// Used for every Sort call; keeps the column sort order, directions and rules between header
    /// clicks, and sees groupsInfo to order group headers.
    /// </summary>
    public MultyColumnComparer multyColumnComparer;

    /// <summary>
    /// Raw value arrays queued by AddRow(params object[]) while GroupedAddingRowMode is on; the
    /// flush turns each into a DataGridViewRow.
    /// </summary>
    private List<object[]> bufferedRows = new List<object[]>();
    /// <summary>
    /// Row objects queued by AddRow(DataGridViewRow) and InsertRow while GroupedAddingRowMode is
    /// on, flushed in one AddRange when the mode is switched off.
    /// </summary>
    public List<DataGridViewRow> bufferedRows1 = new List<DataGridViewRow>();

    /// <summary>
    /// Public, so writing it directly changes the mode without the flush that the
    /// GroupedAddingRowMode setter performs.
    /// </summary>
    public bool groupedAddingRowMode;
    /// <summary>
    /// ScrollBars value saved by BeginUpdate and put back by EndUpdate.
    /// </summary>
    private ScrollBars previousScrollBars;
    private bool updating;

    private SolidBrush groupNumberBrush = new SolidBrush(Color.Navy);
    /// <summary>
    /// True while the grid should carry a total row as its last row; TotalRow returns null whenever
    /// this is false.
    /// </summary>
    private bool showTotal = false;
    /// <summary>
    /// When set, CreateTotals adds the total row invisible: the row still holds computed totals but
    /// is not shown.
    /// </summary>
    private bool hiddenTotal;
    /// <summary>
    /// Set before rows are added and cleared in OnRowsAdded.
    /// </summary>
    private bool flagRowsChanged = false;
    private bool defaultGroupCollapsed;
    /// <summary>
    /// Font for the small sort-position number drawn in column headers.
    /// </summary>
    private Font indexFont = new Font(FontFamily.GenericSansSerif, 8f);
    /// <summary>
    /// Gray pen made dotted in the constructor; draws the tree lines beside data rows in the first
    /// visible column while grouped.
    /// </summary>
    private Pen linePen = new Pen(Color.Gray);

    /// <summary>
    /// Set at the start of Dispose so OnRowsRemoved does not create a new total row while the grid
    /// is torn down.
    /// </summary>
    public bool startDisposing = false;

    /// <summary>
    /// Column made current, and made visible if hidden, when a new row is added by a click below
    /// the rows or by MoveDown past the last row.
    /// </summary>
    public int startEditableColumnIndex = 0;
    /// <summary>
    /// Light gray outline for sparkline cells.
    /// </summary>
    private Pen graphicBorderPen = new Pen(Color.FromArgb(190, 190, 190));

    private bool enableEditing = true;
    /// <summary>
    /// When true, header clicks never open the filter menu and headers draw no filter icons.
    /// </summary>
    protected bool lockFilter;
    /// <summary>
    /// Enables the NewRowNeeded callback from a click in the empty area, Down on the last row and
    /// MoveDown past the last row.
    /// </summary>
    private bool allowUserAddRows = false;
    private Handler newRowNeeded;
    /// <summary>
    /// Read once by MoveDown: when set, MoveDown clears it and does nothing else.
    /// </summary>
    public bool flag = false;
    /// <summary>
    /// When true, Delete raises DeleteRowNeed for the first selected row before the key reaches the
    /// base grid.
    /// </summary>
    private bool delRowByDelKey = false;
    private CellButtonClickHandler cellButtonClick;
    private CellLinkClickHandler cellLinkClick;
    private CellCheckBoxClickHandler cellCheckBoxClick;
    private CellNumericUpDownValueChanged cellNumericupDownValueChanged;
    private CellComboSelectedIndexChanged cellComboSelectedindexChanged;
    /// <summary>
    /// Cleared while UpdateEditingControl pushes a cell value into an editor, so that programmatic
    /// change is not reported through the value-changed callbacks.
    /// </summary>
    private bool needCallNumericEvent = true;
    private bool needCallComboEvent = true;
    private DeleteRowHandler deleteRowNeed;
    #endregion

    #region Constructors
    /// <summary>
    /// The comparer must receive groupsInfo before any sort runs, since Compare reads it on every
    /// call.
    /// </summary>
    public AdvancedDataGridView(SelectedTableNew _parentSelectedTable) {
      columnContextMenu = new DataGridViewColumnVisibleContextMenu(this);
      // Double buffering keeps the many separate draws per cell in OnCellPainting from flickering.
      DoubleBuffered = true;

      ShowCellToolTips = true;

      //--хранит выравнивание стринги в ячейке с графикой
      graphicSF = new StringFormat();
      graphicSF.Alignment = StringAlignment.Center;
      graphicSF.LineAlignment = StringAlignment.Center;
      graphicSF.FormatFlags = StringFormatFlags.NoWrap;
      linePen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
      linePen.DashOffset = 1;

      parentSelectedTable = _parentSelectedTable;
      this.groupsInfo = new GroupsInfo();
      this.multyColumnComparer = new MultyColumnComparer();
      // Shares one GroupsInfo between grid and comparer, so grouping set on the grid is the
      // grouping the sort follows.
      this.multyColumnComparer.groupsInfo = groupsInfo;
      this.initPanelContextMenus();
    }

    /// <summary>
    /// With no owning table, UpdateTotals skips the Detail-mode branch and findApplicationPanel
    /// cannot be used.
    /// </summary>
    public AdvancedDataGridView()
      : this(null) {
    }
    #endregion

    /// <summary>
    /// Custom accessors keep subscribers in the private delegate instead of a compiler-generated
    /// field.
    /// </summary>
    public event StringHandler FilterContextCommand {
      add { filterContextCommand += value; }
      remove { filterContextCommand -= value; }
    }

    public event StringHandler TriggerContextCommand {
      add { triggerContextCommand += value; }
      remove { triggerContextCommand -= value; }
    }

    #region Grouping state
    /// <summary>
    /// Clears all three grouping levels and regroups, which removes the headers and shows every
    /// data row; RestoreGroupingState puts the saved indices back. Calls must pair: a second save
    /// before a restore overwrites the saved indices with the -1 values written here.
    /// </summary>
    public void SaveGroupingState() {
      saveGroupIndex[0] = groupsInfo.GroupIndex[0];
      saveGroupIndex[1] = groupsInfo.GroupIndex[1];
      saveGroupIndex[2] = groupsInfo.GroupIndex[2];
      groupsInfo.GroupIndex[0] = -1;
      groupsInfo.GroupIndex[1] = -1;
      groupsInfo.GroupIndex[2] = -1;
      RegroupRows();
    }

    /// <summary>
    /// Regroups from the saved indices; the collapse state of headers whose value and level
    /// reappear is kept by RegroupRows.
    /// </summary>
    public void RestoreGroupingState() {
      groupsInfo.GroupIndex[0] = saveGroupIndex[0];
      groupsInfo.GroupIndex[1] = saveGroupIndex[1];
      groupsInfo.GroupIndex[2] = saveGroupIndex[2];
      RegroupRows();
    }

    /// <summary>
    /// The setter swaps only the grid's reference; multyColumnComparer.groupsInfo keeps the
    /// instance it was given.
    /// </summary>
    public GroupsInfo GroupsInfo {
      get { return groupsInfo; }
      set { groupsInfo = value; }
    }

    /// <summary>
    /// Uses the cell tag's FormatedValue when the tag is a TagInfo, else Value.ToString(). It
    /// returns false only when there is no TagInfo and Value is null; such rows join no group and
    /// stay hidden after regrouping.
    /// </summary>
    private bool getGroupKey(DataGridViewRow row, int columnIndex, out string key) {
      if (row.Cells[columnIndex].Tag is TagInfo) {
        key = ((TagInfo)row.Cells[columnIndex].Tag).FormatedValue;
        return true;
      }
      // A null Value without a TagInfo tag gives no key, so the row is skipped by both grouping
      // passes.
      if (row.Cells[columnIndex].Value == null) {
        key = null;
        return false;
      }
      key = row.Cells[columnIndex].Value.ToString();
      return true;
    }

    /// <summary>
    /// Разбивает строки групп уровня level - 1 на подгруппы уровня level
    /// </summary>
    private void createSubGroups(int level, bool collapse) {
      // Splits each header of level-1 into child headers for level, keyed on the column
      // GroupIndex[level]. Example: level-0 header "A" holding r1 (x), r2 (y), r3 (x) ends up with
      // children [header x: r1, r3] and [header y: r2].
      Dictionary<string, List<DataGridViewRow>> groups = new Dictionary<string, List<DataGridViewRow>>();
      // The count is taken before the loop, so headers appended inside it are not revisited in the
      // same pass.
      int count = groupedRows.Count;

      for (int r = 0; r < count; r++) {
        GroupDataGridViewRow parent = groupedRows[r];
        // Only headers exactly one level up are split; for level 2 these are the level-1 headers
        // made by the previous call, whose children are still data rows.
        if (parent.groupLevel != level - 1)
          continue;

        groups.Clear();
        string key;
        for (int s = 0; s < parent.assignRows.Count; s++) {
          // Rows with no key for this level are dropped from their parent and end up in no group.
          if (!getGroupKey(parent.assignRows[s], groupsInfo.GroupIndex[level], out key))
            continue;
          if (!groups.ContainsKey(key))
            groups[key] = new List<DataGridViewRow>();
          groups[key].Add(parent.assignRows[s]);
        }
        // The parent's data rows are replaced by the new child headers, so assignRows holds one
        // kind of child per level.
        parent.assignRows.Clear();

        foreach (KeyValuePair<string, List<DataGridViewRow>> pair in groups) {
          GroupDataGridViewRow groupRow = new GroupDataGridViewRow(pair.Key, this, new object[0]);
          groupRow.Collapse = collapse;
          groupRow.groupLevel = level;
          // The new header copies its parent's group texts for every upper level; the comparer
          // then sees it as equal to its siblings on those columns, so it sorts inside its
          // parent's block. The casts expect the header's cells to carry TagInfo tags.
          for (int j = 0; j < level; j++)
            ((TagInfo)groupRow.Cells[groupsInfo.GroupIndex[j]].Tag).FormatedValue = ((TagInfo)parent.Cells[groupsInfo.GroupIndex[j]].Tag).FormatedValue;
          ((TagInfo)groupRow.Cells[groupsInfo.GroupIndex[level]].Tag).FormatedValue = pair.Key;
          // Child header gets the bucket's data rows and is registered both in groupedRows and as
          // a child of its parent.
          groupRow.assignRows.AddRange(pair.Value);
          groupedRows.Add(groupRow);
          parent.assignRows.Add(groupRow);
        }
      }
    }

    /// <summary>
    /// Rebuilds all grouping from scratch: saves collapse states, removes the total and old
    /// headers, hides or shows data rows, sorts, builds up to three header levels, inserts them,
    /// sorts again, then restores collapse states and the total row.
    /// </summary>
    public void RegroupRows() {
      // запоминаем состояние свернутости групп
      Dictionary<string, bool> collapsedStates = new Dictionary<string, bool>();
      // The key joins value and level with "+", e.g. "A+0", so the same text at two levels is kept
      // apart; equal texts at one level under different parents share one entry, and the last one
      // read wins.
      for (int i = 0; i < groupedRows.Count; i++)
        collapsedStates[groupedRows[i].groupValue + "+" + groupedRows[i].groupLevel] = groupedRows[i].Collapse;

      // The total row is taken out during the rebuild and a new one is created at the end when
      // totals were on.
      bool totalShown = ShowTotal;
      ShowTotal = false;

      // Old headers are removed from the grid before the list is cleared, so no stale header rows
      // remain in Rows.
      for (int i = 0; i < groupedRows.Count; i++)
        Rows.Remove(groupedRows[i]);
      groupedRows.Clear();

      // While grouped, every data row starts hidden before the new headers are built.
      if (groupsInfo.IsGrouped) {
        for (int i = 0; i < Rows.Count; i++)
          Rows[i].Visible = false;
      } else {
        for (int i = 0; i < Rows.Count; i++)
          Rows[i].Visible = true;
      }

      // The first sort orders the data rows alone, so the bucket lists built below already follow
      // the sort order.
      Sort(multyColumnComparer);
      // Ungrouped: totals come back and nothing else is needed.
      if (!groupsInfo.IsGrouped) {
        ShowTotal = totalShown;
        return;
      }

      // With an empty sort order, the first group column becomes the sort column, ascending, using
      // its column's SortRule, or Auto for other column types.
      if (multyColumnComparer.columnSortOrder.Count == 0) {
        int firstIndex = groupsInfo.GroupIndex[0];
        AdvancedDataGridViewTextBoxColumnSortRule sortRule = (Columns[firstIndex] is AdvancedDataGridViewTextBoxColumn ? ((AdvancedDataGridViewTextBoxColumn)this.Columns[firstIndex]).SortRule : AdvancedDataGridViewTextBoxColumnSortRule.Auto);
        multyColumnComparer.AddColumnToSortOrder(firstIndex, sortRule);
      }

      // первый уровень группировки
      Dictionary<string, List<DataGridViewRow>> groups = new Dictionary<string, List<DataGridViewRow>>();
      string key;
      // At this point Rows holds only data rows, since headers and the total row were removed
      // above.
      for (int i = 0; i < Rows.Count; i++) {
        if (!getGroupKey(Rows[i], groupsInfo.GroupIndex[0], out key))
          continue;
        if (!groups.ContainsKey(key))
          groups[key] = new List<DataGridViewRow>();
        groups[key].Add(Rows[i]);
      }

      // One level-0 header per distinct key; Dictionary order does not matter because the
      // following sort positions the headers.
      foreach (KeyValuePair<string, List<DataGridViewRow>> pair in groups) {
        GroupDataGridViewRow groupRow = new GroupDataGridViewRow(pair.Key, this, new object[0]);
        groupRow.groupLevel = 0;
        ((TagInfo)groupRow.Cells[groupsInfo.GroupIndex[0]].Tag).FormatedValue = pair.Key;
        // Default collapse depends on depth: with one level, level-0 headers start collapsed; with
        // two, level 0 is open and level 1 collapsed; with three, levels 0 and 1 are open and
        // level 2 collapsed.
        groupRow.Collapse = groupsInfo.GroupIndex[1] == -1;
        groupRow.assignRows.AddRange(pair.Value);
        groupedRows.Add(groupRow);
      }

      // второй и третий уровни
      if (groupsInfo.GroupIndex[1] != -1)
        createSubGroups(1, groupsInfo.GroupIndex[2] == -1);
      // A third level needs level-1 headers to exist; SetGrouping clears level 2 whenever level 1
      // is cleared.
      if (groupsInfo.GroupIndex[2] != -1)
        createSubGroups(2, true);

      // Headers are inserted at the top and then moved into place by the sort. Each header
      // compares equal to its own rows on the group columns and sorts just before them. At the top,
      // the row Mono makes current on an add is a shown header, not one past the hidden rows it
      // would scroll to.
      Rows.InsertRange(0, groupedRows.ToArray());
      // The second sort places each header before its rows; the comparer orders headers by group
      // text level by level.
      Sort(multyColumnComparer);

      // Remembered collapse states override the defaults; groups that are new since the last
      // rebuild keep the default from above.
      for (int i = groupedRows.Count - 1; i >= 0; i--) {
        string stateKey = groupedRows[i].groupValue + "+" + groupedRows[i].groupLevel;
        if (collapsedStates.ContainsKey(stateKey))
          groupedRows[i].Collapse = collapsedStates[stateKey];
      }
      collapsedStates.Clear();
      ShowTotal = totalShown;
    }

    /// <summary>
    /// Records grouping indices only and does not regroup; call RegroupRows afterwards. Clearing
    /// level 0 clears all levels, clearing level 1 clears level 2, and a column set at level 0 or 1
    /// is dropped from the deeper levels. Example: [2,5,2] with SetGrouping(0,5) becomes [5,-1,-1].
    /// </summary>
    public void SetGrouping(int level, int groupIndex) {
      switch (level) {
        case 0:
          // -1 at level 0 turns grouping off entirely.
          if (groupIndex == -1) {
            groupsInfo.GroupIndex[0] = -1;
            groupsInfo.GroupIndex[1] = -1;
            groupsInfo.GroupIndex[2] = -1;
            break;
          }
          groupsInfo.GroupIndex[0] = groupIndex;
          // The same column at a deeper level is cleared; clearing level 1 also clears level 2,
          // because level 2 is built under level-1 headers.
          if (groupsInfo.GroupIndex[1] == groupIndex) {
            groupsInfo.GroupIndex[1] = -1;
            groupsInfo.GroupIndex[2] = -1;
          }
          if (groupsInfo.GroupIndex[2] == groupIndex)
            groupsInfo.GroupIndex[2] = -1;
          break;
        // Level 1 is not checked against level 0, so the same column can be chosen at both.
        case 1:
          if (groupIndex == -1) {
            groupsInfo.GroupIndex[1] = -1;
            groupsInfo.GroupIndex[2] = -1;
            break;
          }
          groupsInfo.GroupIndex[1] = groupIndex;
          if (groupsInfo.GroupIndex[2] == groupIndex)
            groupsInfo.GroupIndex[2] = -1;
          break;
        // Level 2 is stored as given, with no check against the upper levels.
        case 2:
          groupsInfo.GroupIndex[2] = groupIndex;
          break;
      }
    }
    #endregion

    #region View properties
    /// <summary>
    /// Read by OnColumnHeaderMouseClick after the filter-menu check.
    /// </summary>
    public bool BlockSorting {
      get { return blockSorting; }
      set { blockSorting = value; }
    }

    /// <summary>
    /// Reads true only when the grid-wide mode is Fill; setting it switches the grid and each
    /// column between Fill and None.
    /// </summary>
    public bool AutoShrink {
      get {
        return AutoSizeColumnsMode == DataGridViewAutoSizeColumnsMode.Fill;
      }
      set {
        if (value) {
          AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
          for (int i = 0; i < Columns.Count; i++)
            Columns[i].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
          return;
        }
        AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
        for (int i = 0; i < Columns.Count; i++)
          Columns[i].AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
      }
    }

    /// <summary>
    /// Turning it off leaves the horizontal bar, not no bars.
    /// </summary>
    public bool ScrollShow {
      get {
        return ScrollBars == ScrollBars.Both;
      }
      set {
        ScrollBars = value ? ScrollBars.Both : ScrollBars.Horizontal;
      }
    }

    /// <summary>
    /// True for any cell border style other than None; setting true selects Single.
    /// </summary>
    public bool ShowGrid {
      get {
        return CellBorderStyle != DataGridViewCellBorderStyle.None;
      }
      set {
        CellBorderStyle = value ? DataGridViewCellBorderStyle.Single : DataGridViewCellBorderStyle.None;
      }
    }

    public bool AllowColumnFiltering {
      get { return allowColumnFiltering; }
      set { allowColumnFiltering = value; }
    }

    /// <summary>
    /// Количество строк без строки итогов
    /// </summary>
    public int RowsCount {
      // Subtracts one whenever showTotal is set, trusting that the total row exists; e.g. 10 rows
      // with totals on gives 9. Group headers are counted.
      get {
        if (showTotal)
          return Rows.Count - 1;
        return Rows.Count;
      }
    }

    /// <summary>
    /// Visible rows minus rows on screen, counting partly shown rows as displayed.
    /// </summary>
    public int NotDisplayedRowsCount {
      get {
        return Rows.GetRowCount(DataGridViewElementStates.Visible) - DisplayedRowCount(true);
      }
    }

    /// <summary>
    /// Removes every header in groupedRows, including collapsed or hidden ones; e.g. 12 rows with a
    /// total and 3 headers gives 11 - 3 = 8.
    /// </summary>
    public int RowsCountWithoutGroups {
      get {
        if (!IsGrouped)
          return RowsCount;
        return RowsCount - GroupedRows.Count;
      }
    }

    /// <summary>
    /// Counts by the column's Hidden property, not Visible; the foreach casts every column, so all
    /// columns must be AdvancedDataGridViewTextBoxColumn.
    /// </summary>
    public int ColumnCountWithouHidden {
      get {
        int count = 0;
        foreach (AdvancedDataGridViewTextBoxColumn column in Columns)
          if (!column.Hidden)
            count++;
        return count;
      }
    }

    /// <summary>
    /// Must count exactly what GetColumnHeaderLists puts in its array, since that array is sized
    /// from this value.
    /// </summary>
    public int ColumnCountWithouHiddenAndAllowGrouping {
      get {
        int count = 0;
        foreach (AdvancedDataGridViewTextBoxColumn column in Columns)
          if (!column.Hidden && column.AllowGrouping)
            count++;
        return count;
      }
    }
    #endregion

    #region Columns manipulation
    /// <summary>
    /// Контекст меню колонки отвечает за видимость и заставляет грид обновиться 
    /// чтоб скрытая колонка удалилась из грида, так как если это в настройках не делать то грид ошибку вывалит при обновлении
    /// </summary>
    public DataGridViewColumnVisibleContextMenu ColumnHeaderContextMenu {
      get {
        return columnContextMenu;
      }
    }

    /// <summary>
    /// True as soon as one column has Visible set.
    /// </summary>
    public bool IsHaveAnyvisibleColumn {
      get {
        foreach (DataGridViewColumn column in this.Columns)
          if (column.Visible)
            return true;
        return false;
      }
    }

    /// <summary>
    /// Applies settings from columns matched by Name, then reapplies totals and row heights. Tag
    /// back colours are reset in the columns that had colouring before the change, so earlier
    /// colouring does not linger.
    /// </summary>
    public void SetColumnsProperties(DataGridViewColumn[] columns) {
      List<int> totalingColumns = new List<int>();

      // Taken before ApplyParams, so it lists columns whose colouring was on before the update.
      for (int iCol = 0; iCol < Columns.Count; iCol++)
        if (((AdvancedDataGridViewTextBoxColumn)this.Columns[iCol]).ColouringMode != ColouringModes.None)
          totalingColumns.Add(iCol);

      //-- применяем настройки колонок
      for (int iCol = 0; iCol < columns.Length; iCol++)
        ((AdvancedDataGridViewTextBoxColumn)this.Columns[columns[iCol].Name]).ApplyParams((AdvancedDataGridViewTextBoxColumn)columns[iCol]);

      // Totals are reapplied first because column total settings may have changed, then heights
      // are refit to the new fonts.
      this.ApplyTotalProperties();
      this.RecalcRowsHeight();

      // Resets every row with a TagInfo tag, including headers and the total row, to Color.Empty,
      // which the painter treats as "no override".
      for (int i = 0; i < totalingColumns.Count; i++)
        for (int j = 0; j < Rows.Count; j++)
          if (this[totalingColumns[i], j].Tag is TagInfo)
            ((TagInfo)this[totalingColumns[i], j].Tag).BackColor = Color.Empty;

      Refresh();
    }
    
    #endregion

    /// <summary>
    /// Applies to every existing row, headers and total included, and to the template so later rows
    /// match.
    /// </summary>
    public void SetRowHeight(int rowHeight) {
      foreach (DataGridViewRow row in this.Rows)
        row.Height = rowHeight;
      this.RowTemplate.Height = rowHeight;
    }

    /// <summary>
    /// Подбирает нормальную высоту для строки.
    /// После установки курсора данные могут меняться, и высота строки не
    /// успевает браться автоматически
    /// </summary>
    public void RecalcRowsHeight() {
      // Group headers keep their own height while grouped; other rows get the preferred all-cells
      // height minus 2 pixels.
      for (int i = 0; i < Rows.Count; i++)
        if (!IsGrouped || !(Rows[i] is GroupDataGridViewRow))
          Rows[i].Height =
            Rows[i].GetPreferredHeight(i, DataGridViewAutoSizeRowMode.AllCells, true) - 2;
      // Lets the header row grow to fit header text after fonts change.
      ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
    }

    #region grouping
    /// <summary>
    /// Returns header texts of visible, groupable columns followed by "&lt;None&gt;", for a
    /// grouping picker; e.g. three groupable columns give four items with "&lt;None&gt;" last.
    /// </summary>
    public object[] GetColumnHeaderLists() {
      int length = ColumnCountWithouHiddenAndAllowGrouping;

      object[] val = new object[length + 1];
      int index = 0;

      for (int i = 0; i < Columns.Count; i++)
        if (!((AdvancedDataGridViewTextBoxColumn)this.Columns[i]).Hidden && ((AdvancedDataGridViewTextBoxColumn)this.Columns[i]).AllowGrouping) {
          val[index] = Columns[i].HeaderText;
          index++;
        }
      // The extra last slot is why the array is one longer than the column count.
      val[length] = "<None>";

      return val;
    }

    /// <summary>
    /// Reports the level-0 group column's header, or "&lt;None&gt;" when ungrouped.
    /// </summary>
    public string GetColumnHeaderGrouped() {
      if (IsGrouped)
        return Columns[groupsInfo.GroupIndex[0]].HeaderText;
      return "<None>";
    }

    /// <summary>
    /// Every column with that header text is applied in turn, so the last match wins; nothing is
    /// regrouped here.
    /// </summary>
    public void SetGroupedColumnByHeaderText(string text) {
      for (int i = 0; i < Columns.Count; i++)
        if (Columns[i].HeaderText == text)
          SetGrouping(0, i);
      // "<None>" clears grouping after the loop, even when some column happens to carry that
      // header text.
      if (text == "<None>")
        SetGrouping(0, -1);
    }
    #endregion
    //---print
    //This method displays the pageSetupDialog so that user can adjust size, margin and page orientation
    public void PrintSettings() {
      // A new dialog each time, bound to the document's current settings; pageSetup keeps it so
      // PrintPreview can reuse its settings.
      pageSetup = new PageSetupDialog();
      pageSetup.PageSettings = printDocument.DefaultPageSettings;
      pageSetup.PrinterSettings = printDocument.PrinterSettings;
      pageSetup.ShowDialog();
    }
    /// <summary>
    /// Shows a preview of this grid with printTitle as the page title, and prints when the dialog
    /// returns OK. Both paths remove the handlers they added; errors are shown in a message box.
    /// </summary>
    public void PrintPreview(string printTitle) {
      fillHeaderText = printTitle;

      try {
        PrintPreviewDialog dialog = new PrintPreviewDialog();
        dialog.ShowIcon = true;
        dialog.Icon = Resources.getIcon("resources.main.icons.print.ico");
        dialog.Document = printDocument;

        // Landscape is set first so that settings from an earlier PrintSettings call replace it.
        dialog.Document.DefaultPageSettings.Landscape = true;

        if (pageSetup != null) {
          dialog.Document.DefaultPageSettings = pageSetup.PageSettings;
          dialog.Document.PrinterSettings = pageSetup.PrinterSettings;
        }
        // The preview renders by raising these events, so they must be attached before ShowDialog.
        printDocument.BeginPrint += new PrintEventHandler(PrintDoc_BeginPrint);

        printDocument.PrintPage += new PrintPageEventHandler(PrintDoc_PrintPage);

        // Closing the preview without OK detaches the handlers and prints nothing.
        if (dialog.ShowDialog() != DialogResult.OK) {
          printDocument.BeginPrint -= new PrintEventHandler(PrintDoc_BeginPrint);
          printDocument.PrintPage -= new PrintPageEventHandler(PrintDoc_PrintPage);

          return;
        }
        // Print raises BeginPrint again, which resets all paging state before the real output.
        printDocument.Print();

        printDocument.BeginPrint -= new PrintEventHandler(PrintDoc_BeginPrint);
        printDocument.PrintPage -= new PrintPageEventHandler(PrintDoc_PrintPage);
      } catch (Exception ee) {
        MessageBox.Show(ee.Message
          , "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
    }
    /// <summary>
    /// Resets every paging field so a run starts at the first row of the first table on page 1; the
    /// grid list holds only this grid.
    /// </summary>
    public void PrintDoc_BeginPrint(object sender, PrintEventArgs e) {
      try {
        //Set to true if you want page to fit the width of the paper.
        //If set to false you might cut off a few columns of the grid if the grid is too big for the paper.
        //If set to true your font might have to be very small if there are a lot of columns on the table.
        process = true;
        //Sets the value of strFormat
        strFormat = new StringFormat();
        strFormat.Alignment = StringAlignment.Near;
        strFormat.LineAlignment = StringAlignment.Center;
        strFormat.Trimming = StringTrimming.EllipsisCharacter;
        strFormat.FormatFlags = StringFormatFlags.NoWrap;

        //Sets the value of strFormatHeader
        strFormatHeader = new StringFormat();
        strFormatHeader.LineAlignment = StringAlignment.Center;
        strFormatHeader.FormatFlags = StringFormatFlags.NoWrap;
        strFormatHeader.Trimming = StringTrimming.EllipsisCharacter;

        arrColumnLefts.Clear();
        arrColumnWidths.Clear();
        arrColumnTypes.Clear();
        iCellHeight = 0;
        iRow = 0;

        // printTable_printHeader starts true so the first row triggers the page header.
        pageNumber = 1;
        printTable_printHeader = true;

        rowEntryBase = 0;
        newTable = true;
        printResumeIndex = 0;
        printedHeaders = 0;

        // MultyPrintTable walks this list; only this grid is placed in it.
        itemsForPrint.Clear();
        itemsForPrint.Add(this);
      } catch (Exception ee) {
        MessageBox.Show(ee.Message
          , "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
      }

    }
    /// <summary>
    /// Called once per page; MultyPrintTable sets HasMorePages to ask for another call.
    /// </summary>
    public void PrintDoc_PrintPage(Object sender, PrintPageEventArgs e) {
      MultyPrintTable(e, this.itemsForPrint);
    }
    public string ReportHeader {
      get { return reportHeader; }
      set { reportHeader = value; }
    }

    /// <summary>
    /// Печать набора таблиц c продолжением на другей странице
    /// </summary>
    /// <param name="e"></param>
    /// <param name="tables"></param>
    public void MultyPrintTable(PrintPageEventArgs e, List<AdvancedDataGridView> tables) {

      // Draws as much as fits on one page, resuming at table printResumeIndex and row
      // rowEntryBase. For each table it lays out columns on first entry (newTable), draws page
      // header, table title and column headers as needed, then rows until one would come within 50
      // pixels of the bottom margin; it then sets HasMorePages and returns. All position state
      // lives in fields so the next call continues.
      int hh;

      int top = e.MarginBounds.Top;
      int left = e.MarginBounds.Left;

      AdvancedDataGridView datagrid = null;

      // Tables left over after a page break continue from the saved index; finished tables are
      // skipped.
      for (int i = printResumeIndex; i < tables.Count; i++) {
        datagrid = tables[i];

        try {
          // Layout runs once per table: visible columns by header text, their total width, then
          // each printed column's left edge, width and type.
          if (newTable) {
            visibleColumns.Clear();
            foreach (DataGridViewColumn col in datagrid.Columns) {
              if (col.Visible)
                visibleColumns.Add(col.HeaderText);
            }
            // Both names now refer to one list, so Contains tests against the visible headers just
            // collected; columns sharing a header text are treated alike.
            columnsToPrint = visibleColumns;
            iRow = 0;

            columnSum = 0;
            // Only visible columns count; this sum is the denominator of the width scaling.
            for (int x = 0; x < datagrid.Columns.Count; x++)
              if (datagrid.Columns[x].Visible && columnsToPrint.Contains(datagrid.Columns[x].HeaderText))
                columnSum += datagrid.Columns[x].Width;

            arrColumnLefts.Clear();
            arrColumnWidths.Clear();
            arrColumnTypes.Clear();

            left = e.MarginBounds.Left;
            for (int x = 0; x < datagrid.Columns.Count; x++)
              if (datagrid.Columns[x].Visible && columnsToPrint.Contains(datagrid.Columns[x].HeaderText)) {
                int cw;
                // The expression reduces to width * marginWidth / columnSum, floored. Example:
                // widths 100 and 300 on a 800-pixel margin give 200 and 600, at Left and Left+200.
                if (this.process)
                  cw = (int)Math.Floor(((double)datagrid.Columns[x].Width / (double)columnSum) * columnSum * ((double)e.MarginBounds.Width / (double)columnSum));
                else cw = datagrid.Columns[x].Width;

                // Overwritten per column, so the header row height is the last printed column's
                // measured header height plus 11.
                iHeaderHeight = (int)(e.Graphics.MeasureString(datagrid.Columns[x].HeaderText, datagrid.Columns[x].InheritedStyle.Font, cw).Height) + 11;
                //Save width and height of headres

                arrColumnLefts.Add(left);
                arrColumnWidths.Add(cw);
                arrColumnTypes.Add(datagrid.Columns[x].GetType());
                left += cw;
              }
          }

          // A table with no rows prints only its title and column headers.
          if (datagrid.Rows.Count == 0 ) {
            if (printTable_printHeader) {
              printedHeaders++;

              printTableHeader(e);

              top = e.MarginBounds.Top;
              hh = 0;
              printTable_printHeader = false;

              // top + 20 + height - top leaves top at 20 + bitmap height, just below the image,
              // whatever the top margin; e.g. a 60-pixel image gives 80.
              if (HeaderBitmap != null) top += 20 + HeaderBitmap.Height - top;

              top += iHeaderHeight;
            }

            // With a single table the page header block runs here as well.
            if (tables.Count == 1) {
              printedHeaders++;
              printTableHeader(e);

              top = e.MarginBounds.Top;
              hh = 0;
              printTable_printHeader = false;

              if (HeaderBitmap != null) top += 20 + HeaderBitmap.Height - top;

              top += iHeaderHeight;
            }

            // Table title 20 pixels below the page header, column headers another 20 pixels lower.
            top += 20;
            // Print Row
            e.Graphics.DrawString(datagrid.ReportHeader, new Font(FontFamily.GenericSansSerif, 10, FontStyle.Bold), Brushes.Black, e.MarginBounds.Left, top);

            //Draw Table
            top += 20;
            hh = 0;
            for (int x = 0; x < datagrid.Columns.Count; x++)
              if (datagrid.Columns[x].Visible && columnsToPrint.Contains(datagrid.Columns[x].HeaderText)) {
                if (datagrid.ColumnHeadersVisible) {
                  e.Graphics.FillRectangle(new SolidBrush(Color.LightGray), new Rectangle((int)arrColumnLefts[hh], top, (int)arrColumnWidths[hh], iHeaderHeight));
                  e.Graphics.DrawRectangle(Pens.Black, new Rectangle((int)arrColumnLefts[hh], top, (int)arrColumnWidths[hh], iHeaderHeight));
                  strFormat.Alignment = ConvertAlignment(this.ColumnHeadersDefaultCellStyle.Alignment);
                  e.Graphics.DrawString(datagrid.Columns[x].HeaderText, datagrid.Columns[x].InheritedStyle.Font, new SolidBrush(datagrid.Columns[x].InheritedStyle.ForeColor), new RectangleF((int)arrColumnLefts[hh], top, (int)arrColumnWidths[hh], iHeaderHeight), strFormat);
                }
                hh++;
              }
            if (datagrid.ColumnHeadersVisible) top += iHeaderHeight;
          }

          // Rows are printed from rowEntryBase, so a table split across pages continues at the
          // first row that did not fit.
          while (rowEntryBase <= datagrid.Rows.Count - 1) {
            DataGridViewRow GridRow = datagrid.Rows[rowEntryBase];
            // Printed rows keep their on-screen height.
            iCellHeight = GridRow.Height;

            // If the row is at the bottom of the page, then leave the loop
            if (top + iCellHeight >= e.MarginBounds.Height + e.MarginBounds.Top - 50) {
              // The limit is the margin bottom minus 50 pixels: with top 100 and height 900 a row
              // stops the page once top + height reaches 950. newTable stays false, so
              // continuation pages repeat the page header but not the table title or column
              // headers.
              printPageString(e, iRow);

              //Move to next page
              printTable_printHeader = true;
              pageNumber++;
              e.HasMorePages = true;
              printResumeIndex = i;
              return;
            }
            // Print Header if it's a new page
            if (printTable_printHeader) {
              // After the page header, rows start below the bitmap or at the top margin, plus one
              // header height.
              printedHeaders++;
              printTableHeader(e);

              top = e.MarginBounds.Top;
              hh = 0;
              printTable_printHeader = false;

              if (HeaderBitmap != null) top += 20 + HeaderBitmap.Height - top;

              top += iHeaderHeight;
            }

            // First row of a table: title and column headers are drawn once, before it.
            if (newTable) {
              top += 20;
              // Print Row
              e.Graphics.DrawString(datagrid.ReportHeader, new Font(FontFamily.GenericSansSerif, 10, FontStyle.Bold), Brushes.Black, e.MarginBounds.Left, top);

              //Draw Table
              top += 20;
              hh = 0;
              foreach (DataGridViewColumn dgrColumn in datagrid.Columns) {
                if (dgrColumn.Visible && columnsToPrint.Contains(dgrColumn.HeaderText)) {
                  if (datagrid.ColumnHeadersVisible) {
                    e.Graphics.FillRectangle(new SolidBrush(Color.LightGray), new Rectangle((int)arrColumnLefts[hh], top, (int)arrColumnWidths[hh], iHeaderHeight));
                    e.Graphics.DrawRectangle(Pens.Black, new Rectangle((int)arrColumnLefts[hh], top, (int)arrColumnWidths[hh], iHeaderHeight));
                    strFormat.Alignment = ConvertAlignment(this.ColumnHeadersDefaultCellStyle.Alignment);
                    e.Graphics.DrawString(dgrColumn.HeaderText, dgrColumn.InheritedStyle.Font, new SolidBrush(dgrColumn.InheritedStyle.ForeColor), new RectangleF((int)arrColumnLefts[hh], top, (int)arrColumnWidths[hh], iHeaderHeight), strFormat);
                  }
                  hh++;
                }
              }

              // Cleared here so later rows and continuation pages skip the title and column
              // headers.
              newTable = false;
              if (datagrid.ColumnHeadersVisible) top += iHeaderHeight;
            }
            //Draw Columns Contents                
            hh = 0;
            // hh indexes the layout lists, which hold only printed columns, so it advances only
            // for cells of those columns.
            foreach (DataGridViewCell cel in GridRow.Cells) {

              if (cel.OwningColumn.Visible && columnsToPrint.Contains(cel.OwningColumn.HeaderText)) {
                e.Graphics.FillRectangle(new SolidBrush(cel.Style.BackColor),
                    new Rectangle((int)arrColumnLefts[hh], top,
                    (int)arrColumnWidths[hh], iCellHeight));
                // Text is drawn only for these three column types, matched by exact type name;
                // other cells get background and border only.
                if ((arrColumnTypes[hh] as Type).Name == "DataGridViewTextBoxColumn" ||
                    (arrColumnTypes[hh] as Type).Name == "DataGridViewLinkColumn"||
                    (arrColumnTypes[hh] as Type).Name == "AdvancedDataGridViewTextBoxColumn"
                    ) {
                  // The cell's own alignment wins; NotSet falls back to the column default.
                  if (cel.Style.Alignment != DataGridViewContentAlignment.NotSet)
                    strFormat.Alignment = ConvertAlignment(cel.Style.Alignment);
                  else
                    strFormat.Alignment = ConvertAlignment(datagrid.Columns[cel.ColumnIndex].DefaultCellStyle.Alignment);

                  // Text is inset 2 pixels from the left and clipped to the column width with an
                  // ellipsis.
                  e.Graphics.DrawString(cel.FormattedValue.ToString(), cel.InheritedStyle.Font,
                    new SolidBrush(cel.InheritedStyle.ForeColor),
                    new RectangleF((int)arrColumnLefts[hh] + 2, (float)top,
                    (int)arrColumnWidths[hh] - 2, (float)iCellHeight), strFormat);
                }

                e.Graphics.DrawRectangle(Pens.Black,
                       new Rectangle((int)arrColumnLefts[hh], top,
                       (int)arrColumnWidths[hh], iCellHeight));
                hh++;
              }


            }
            // The next row goes directly below, and the row index advances for this and later
            // pages.
            top += iCellHeight;
            rowEntryBase++;

            // Counted only while on the first page.
            if (pageNumber == 1) iRow++;

            // Only a single-row table with hidden column headers finishes the page right after its
            // row: the footer is drawn, the next call starts the following table, and HasMorePages
            // is true only if one exists.
            if (datagrid.Rows.Count == 1 && !datagrid.ColumnHeadersVisible) {
              //last page
              printPageString(e, iRow);
              printTable_printHeader = true;
              pageNumber++;
              e.HasMorePages = (tables.Count > (i + 1));
              printResumeIndex = i;
              newTable = true;
              rowEntryBase = 0;
              printResumeIndex++;
              return;
            }



          }

        } catch (Exception ee) {
          // An error is reported and the loop moves on to the next table.
          MessageBox.Show(ee.Message
                        , "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);

        }

        // A finished table resets the row cursor and layout flag so the next table starts fresh on
        // the same page.
        rowEntryBase = 0;
        newTable = true;
      }

      // All tables are done: the footer goes on this last page and no more pages are requested.
      printPageString(e, iRow);


      e.HasMorePages = false;
    }

    /// <summary>
    /// Draws the footer below the printable area: footer text at the bottom margin, a logo 5 pixels
    /// below it, then the page number centered below the logo.
    /// </summary>
    private void printPageString(System.Drawing.Printing.PrintPageEventArgs e, int rowEntryBase) {
      float yPos = e.MarginBounds.Bottom;
      SizeF footerStringSize = new SizeF(0f, 0f);

      string footerText = Const.FooterImageText;
      if (!string.IsNullOrEmpty(footerText)) {
        // Measured within the margin width so wrapped text height is known before stacking the
        // logo below it.
        footerStringSize = e.Graphics.MeasureString(footerText, this.Font, e.MarginBounds.Width);
        e.Graphics.DrawString(footerText, this.Font, Brushes.Black, e.MarginBounds.Left, yPos);

        yPos += (int)footerStringSize.Height + 5;
      }

      // The logo is loaded on every call and drawn unscaled at the left margin.
      Bitmap footerBitmap = Resources.getBmp("resources.whitelabel.loginlogo.bmp");
      e.Graphics.DrawImageUnscaled(footerBitmap, e.MarginBounds.Left, (int)yPos);
      yPos += footerBitmap.Height + 5;


      //добавляем номер страницы
      string pageString = pageNumber.ToString();
      // Centered by offset (margin width - text width) / 2 from the left margin.
      e.Graphics.DrawString(pageString, this.Font, Brushes.Black, e.MarginBounds.Left + (e.MarginBounds.Width - e.Graphics.MeasureString(pageString, this.Font, e.MarginBounds.Width).Width) / 2, yPos);

    }
    /// <summary>
    /// Draws the page header: HeaderBitmap at y = 20 when set, otherwise title and date on one line
    /// and the optional header text above it, all placed above the top margin.
    /// </summary>
    private void printTableHeader(System.Drawing.Printing.PrintPageEventArgs e) {
      if (HeaderBitmap != null)
        e.Graphics.DrawImageUnscaled(HeaderBitmap, e.MarginBounds.Left, 20);
      else {
        int top = e.MarginBounds.Top;
        SizeF stringSize = new SizeF(0, 0);
        // Current date and time in the machine's long-date and short-time formats.
        string dateString = DateTime.Now.ToLongDateString() + " " + DateTime.Now.ToShortTimeString();


        stringSize = e.Graphics.MeasureString(dateString,
                             new Font(this.Font, FontStyle.Bold),
                             e.MarginBounds.Width);
        // Moves up by the text height plus 5 so the line sits above the top margin rather than
        // over the rows.
        top -= (int)stringSize.Height + 5;

        e.Graphics.DrawString(this.fillHeaderText, new Font(this.Font, FontStyle.Bold),
                       Brushes.Black, e.MarginBounds.Left, top);
        // Right-aligned by starting at Left + (margin width - text width).
        e.Graphics.DrawString(dateString, new Font(this.Font, FontStyle.Bold),
                      Brushes.Black, e.MarginBounds.Left + (e.MarginBounds.Width - e.Graphics.MeasureString(dateString, new Font(this.Font, FontStyle.Bold), e.MarginBounds.Width).Width), top);

        string headerText = Const.HeaderImageText;
        if (!string.IsNullOrEmpty(headerText)) {
          stringSize = e.Graphics.MeasureString(headerText, this.Font, e.MarginBounds.Width);
          // Header text is stacked one more line above the title and date line.
          top -= (int)stringSize.Height + 5;
          e.Graphics.DrawString(headerText, this.Font,
              Brushes.Black, e.MarginBounds.Left, top);
        }
      }
    }



    /// <summary>
    /// Keeps only the horizontal part of the alignment; NotSet and any unmatched value map to Near.
    /// </summary>
    private StringAlignment ConvertAlignment(DataGridViewContentAlignment align) {
      switch (align) {
        case DataGridViewContentAlignment.TopLeft:
        case DataGridViewContentAlignment.MiddleLeft:
        case DataGridViewContentAlignment.BottomLeft:
          return StringAlignment.Near;
        case DataGridViewContentAlignment.TopCenter:
        case DataGridViewContentAlignment.MiddleCenter:
        case DataGridViewContentAlignment.BottomCenter:
          return StringAlignment.Center;
        case DataGridViewContentAlignment.TopRight:
        case DataGridViewContentAlignment.MiddleRight:
        case DataGridViewContentAlignment.BottomRight:
          return StringAlignment.Far;
      }
      return StringAlignment.Near;
    }

    /// <summary>
    /// Clears the base grid's glyph direction on every column header.
    /// </summary>
    protected virtual void ClearColumnsSortGlyphDirection() {
      foreach (DataGridViewColumn col in Columns)
        col.HeaderCell.SortGlyphDirection = SortOrder.None;
    }

    /// <summary>
    /// A click in the right 18 pixels of a header opens the filter menu instead of sorting.
    /// Otherwise, when grouped, a click a grouping column reports handles the sort by group
    /// direction; a plain click inverts a sorted column or makes the column the single sort; Shift
    /// adds or removes the column in a multi-column sort. Control alone does nothing here.
    /// </summary>
    protected override void OnColumnHeaderMouseClick(DataGridViewCellMouseEventArgs e) {
      base.OnColumnHeaderMouseClick(e);
      if (allowColumnFiltering && !lockFilter) {
        Rectangle rc = Columns[e.ColumnIndex].HeaderCell.GetContentBounds(-1);
        rc.X += rc.Width - 12;
        rc.Y += 5;
        rc.Width = 10;
        // e.X is relative to the header cell: with width 120, clicks at X above 102 open the menu.
        if ((Columns[e.ColumnIndex].Width - 18) < e.X) {
          ((AdvancedDataGridViewTextBoxColumn)this.Columns[e.ColumnIndex]).ShowFilterMenu();
          return;
        }
      }
      // Sorting stops here when blocked, after the filter check.
      if (blockSorting)
        return;
      if (this.IsGrouped) {
        SortOrder sortDirection = SortOrder.None;
        // A non-None result means the grouping info flipped the direction for this column; the
        // rows are re-sorted and its glyph updated.
        if ((sortDirection = groupsInfo.InvertSortDirection(e.ColumnIndex)) != SortOrder.None) {
          Sort(multyColumnComparer);
          Columns[e.ColumnIndex].HeaderCell.SortGlyphDirection = sortDirection;
          return;
        }
      }
      // Only exact Control or Shift count as modifiers; Control+Shift takes the plain-click path.
      if (Control.ModifierKeys != Keys.Control && Control.ModifierKeys != Keys.Shift) {
        if (multyColumnComparer.IsColumnInSortOrder(e.ColumnIndex)) {
          multyColumnComparer.InvertSortOrderForColumn(e.ColumnIndex);
          Columns[e.ColumnIndex].HeaderCell.SortGlyphDirection = multyColumnComparer.GetSortOrderForColumn(e.ColumnIndex);

          // Sorts under the same lock that AddRow, InsertRow and RemoveRow take.
          lock (this) {
            Sort(multyColumnComparer);
            fillGroupedRowsList();
          }
        }
        else {
          // A plain click on an unsorted column throws away the whole previous order.
          multyColumnComparer.ClearColumnSortOrder();

          AdvancedDataGridViewTextBoxColumnSortRule sortRule = (Columns[e.ColumnIndex] is AdvancedDataGridViewTextBoxColumn ? ((AdvancedDataGridViewTextBoxColumn)this.Columns[e.ColumnIndex]).SortRule : AdvancedDataGridViewTextBoxColumnSortRule.Auto);

          // Marked temporary, so the next plain click can replace it rather than pile up columns.
          multyColumnComparer.AddTempColumnToSortOrder(e.ColumnIndex, sortRule);
          Columns[e.ColumnIndex].HeaderCell.SortGlyphDirection = multyColumnComparer.GetSortOrderForColumn(e.ColumnIndex);
          lock (this) {
            Sort(multyColumnComparer);
            fillGroupedRowsList();
          }
        }
      } else if (Control.ModifierKeys == Keys.Shift) {

        AdvancedDataGridViewTextBoxColumnSortRule sortRule = (Columns[e.ColumnIndex] is AdvancedDataGridViewTextBoxColumn ? ((AdvancedDataGridViewTextBoxColumn)this.Columns[e.ColumnIndex]).SortRule : AdvancedDataGridViewTextBoxColumnSortRule.Auto);

        // A Shift-click on a column already in the order removes it, and its glyph becomes None.
        multyColumnComparer.AddColumnToSortOrder(e.ColumnIndex, sortRule);
        Columns[e.ColumnIndex].HeaderCell.SortGlyphDirection = multyColumnComparer.GetSortOrderForColumn(e.ColumnIndex);
        lock (this) {
          Sort(multyColumnComparer);
          fillGroupedRowsList();
        }
      }
    }
    /// <summary>
    /// A double click runs the click handling once more.
    /// </summary>
    protected override void OnColumnHeaderMouseDoubleClick(DataGridViewCellMouseEventArgs e) {
      OnColumnHeaderMouseClick(e);
    }

    /// <summary>
    /// Write-only; applies one sort mode to every existing column.
    /// </summary>
    public DataGridViewColumnSortMode ColumnsSortMode {
      set {
        foreach (DataGridViewColumn column in Columns)
          column.SortMode = value;
      }
    }

    /// <summary>
    /// Lets each column refresh its maximum when it says it needs to; bar cells with BarType
    /// Absolute scale against this value.
    /// </summary>
    public void UpdateAbsoluteValue() {
      AdvancedDataGridViewTextBoxColumn column = null;

      for (int i = 0; i < Columns.Count; i++) {
        column = (AdvancedDataGridViewTextBoxColumn)this.Columns[i];
        if (column.IsNeedUpdateMaximum())
          column.UpdateMaximum();
      }
    }
    //--TOTALS------

    #region Totals manipulation
    public DataGridViewContentAlignment DefaultTotalAlignment {
      get { return totalAlignment; }
      set { totalAlignment = value; }
    }

    public Color DefaultTotalBackColor {
      get { return totalBackColor; }
      set { totalBackColor = value; }
    }

    public Color DefaultTotalForeColor {
      get { return totalForeColor; }
      set { totalForeColor = value; }
    }

    /// <summary>
    /// The total row exists exactly when at least one column has ShowTotal; per-column styles are
    /// then copied onto its cells and totals recomputed.
    /// </summary>
    public void ApplyTotalProperties() {
      bool showTotal = false;
      for (int i = 0; i < Columns.Count; i++) {
        AdvancedDataGridViewTextBoxColumn column = (AdvancedDataGridViewTextBoxColumn)this.Columns[i];
        if (column.ShowTotal) {
          showTotal = true;
        }
      }
      // Compared first because every assignment of true appends a new total row.
      if (ShowTotal != showTotal)
        ShowTotal = showTotal;

      for (int i = 0; i < Columns.Count; i++) {
        // Null when totals are off, and then the loop leaves every cell alone.
        TotalDataGridViewRow totalRow = TotalRow;
        AdvancedDataGridViewTextBoxColumn column = (AdvancedDataGridViewTextBoxColumn)this.Columns[i];

        if (totalRow != null) {
          totalRow.Cells[i].Style.BackColor = column.TotalBackColor;
          totalRow.Cells[i].Style.ForeColor = column.TotalForeColor;
          totalRow.Cells[i].Style.Alignment = column.TotalAlignment;
          totalRow.Cells[i].Style.Font = column.TotalFont;
        }
      }
      if (ShowTotal)
        this.UpdateTotals();
    }

    /// <summary>
    /// Fills the total cells from CalculateTotalForColumn and refreshes group header totals.
    /// Exceptions are swallowed, so a failing column leaves the remaining totals as they were.
    /// </summary>
    public void UpdateTotals() {
      try {
        // In Detail view totals are computed even when the total row is off screen, and group
        // headers are not refreshed.
        if (this.parentSelectedTable != null && this.parentSelectedTable.ViewMode == SelectedTableViewMode.Detail) {
          if (TotalRow != null) {
            for (int i = 0; i < Columns.Count; i++)
              if (Columns[i].Visible)
                TotalRow.Cells[i].Value = CalculateTotalForColumn(i);
          }
          return;
        }
        // Otherwise the total row is recomputed only while displayed; hidden columns keep their
        // old values.
        if (TotalRow != null && TotalRow.Displayed) {
          for (int i = 0; i < Columns.Count; i++)
            if (Columns[i].Visible)
              TotalRow.Cells[i].Value = CalculateTotalForColumn(i);
        }

        // Headers recompute their own totals under a lock on the header list.
        if (groupsInfo.IsGrouped) {
          int i;
          lock (this.groupedRows)
            for (i = 0; i < groupedRows.Count; i++)
              groupedRows[i].RecalcTotals();
        }
      } catch (Exception) {

      }
    }

    /// <summary>
    /// Setting true calls CreateTotals every time, so callers compare first, as
    /// ApplyTotalProperties does. Setting false removes the current total row when one is last.
    /// </summary>
    public bool ShowTotal {
      get { return showTotal; }
      set {
        if (value) {
          CreateTotals();
        } else if (TotalRow != null) {
          TotalDataGridViewRow totalRow = TotalRow;
          // The flag is cleared before removal; otherwise removing the only row would let
          // OnRowsRemoved see ShowTotal still true and add a new total row.
          showTotal = false;
          removeRowSimple(totalRow);
        }
        showTotal = value;
      }
    }

    public bool HiddenTotal {
      get { return hiddenTotal; }
      set { hiddenTotal = value; }
    }

    /// <summary>
    /// Null unless totals are on and the last row really is a total row.
    /// </summary>
    public TotalDataGridViewRow TotalRow {
      get {
        if (!showTotal)
          return null;

        // The total row is found by position only.
        if (Rows.Count > 0 && Rows[Rows.Count - 1] is TotalDataGridViewRow)
          return (TotalDataGridViewRow)Rows[Rows.Count - 1];
        return null;
      }
    }
    /// <summary>
    /// Builds a read-only total row with grid defaults overridden per column, tagged "Total", and
    /// appends it; later sorts keep it last because the comparer orders it after every other row.
    /// </summary>
    private void CreateTotals() {
      flagRowsChanged = true;

      TotalDataGridViewRow totalRow = new TotalDataGridViewRow();
      totalRow.ReadOnly = true;
      totalRow.DefaultCellStyle.BackColor = totalBackColor;
      totalRow.DefaultCellStyle.ForeColor = totalForeColor;
      totalRow.DefaultCellStyle.Alignment = totalAlignment;
      // A hidden total row still exists and holds totals; only its visibility changes.
      totalRow.Visible = !this.hiddenTotal;
      totalRow.CreateCells(this);
      for (int i = 0; i < Columns.Count; i++) {
        AdvancedDataGridViewTextBoxColumn column = (AdvancedDataGridViewTextBoxColumn)this.Columns[i];

        totalRow.Cells[i].Style.BackColor = column.TotalBackColor;
        totalRow.Cells[i].Style.ForeColor = column.TotalForeColor;
        totalRow.Cells[i].Style.Alignment = column.TotalAlignment;
        totalRow.Cells[i].Style.Font = column.TotalFont;
      }
      totalRow.Tag = "Total";

      Rows.Add(totalRow);
      // Height fits all cells minus 2 pixels, matching RecalcRowsHeight.
      Rows[Rows.Count - 1].Height = Rows[Rows.Count - 1].GetPreferredHeight(Rows.Count - 1, DataGridViewAutoSizeRowMode.AllCells, true) - 2;
    }

    /// <summary>
    /// Returns "" without ShowTotal; for Number it returns TotalText and RowsCount, headers
    /// included. For a Numeric sort rule it sums int, float and double values of data rows and
    /// returns "Error" at any other value, including null. Average divides by
    /// RowsCountWithoutGroups. Example: 1000 and 2500.5 with TotalText "Sum" give "Sum 3 500.50".
    /// </summary>
    private string CalculateTotalForColumn(int columnIndex) {
      AdvancedDataGridViewTextBoxColumn column = (AdvancedDataGridViewTextBoxColumn)this.Columns[columnIndex];

      if (!column.ShowTotal)
        return "";

      // The count uses RowsCount, so group header rows are included.
      if (column.TotalType == AdvancedDataGridViewTextBoxColumnTotalType.Number)
        return column.TotalText + " " + this.RowsCount;

      // Only columns whose sort rule is Numeric are summed; any other rule returns just TotalText.
      if (column.SortRule == AdvancedDataGridViewTextBoxColumnSortRule.Numeric) {
        double totalValue = 0;
        object val = null;

        // The loop stops before the total row by using RowsCount, relying on it being last.
        for (int i = 0; i < RowsCount; i++)
          if (!IsGrouped || !(Rows[i] is GroupDataGridViewRow)) {
            val = this[columnIndex, i].Value;
            // A single cell of any other type makes the whole total "Error".
            if (val is double)
              totalValue += (double)val;
            else if (val is float)
              totalValue += (float)val;
            else if (val is int)
              totalValue += (int)val;
            else
              return "Error";
          }

        // The divisor excludes headers and the total row, matching the rows summed.
        if (column.TotalType == AdvancedDataGridViewTextBoxColumnTotalType.Average)
          totalValue /= RowsCountWithoutGroups;
        System.Globalization.NumberFormatInfo format = new System.Globalization.NumberFormatInfo();
        // Two decimals only when the result has a fractional part: 12 prints as "12", 12.5 as
        // "12.50".
        if ((totalValue - (int)totalValue) != 0)
          format.NumberDecimalDigits = 2;
        else format.NumberDecimalDigits = 0;
        // Thousands are separated by a space; the decimal point comes from a fresh
        // NumberFormatInfo.
        format.NumberGroupSeparator = " ";
        return column.TotalText + " " + totalValue.ToString("N", format);
      }

      // Null TotalText becomes "".
      return column.TotalText ?? "";
    }

    /// <summary>
    /// Clears the flag set before each add.
    /// </summary>
    protected override void OnRowsAdded(DataGridViewRowsAddedEventArgs e) {
      base.OnRowsAdded(e);

      if (flagRowsChanged) {
        flagRowsChanged = false;
      }
    }

    /// <summary>
    /// Rows.Count reaching zero with totals on means the total row itself was removed; a new one is
    /// appended unless rows are being buffered or the grid is being disposed.
    /// </summary>
    protected override void OnRowsRemoved(DataGridViewRowsRemovedEventArgs e) {
      if (Rows.Count == 0 && ShowTotal && !groupedAddingRowMode && !startDisposing) {
        ShowTotal = true;
      }
      base.OnRowsRemoved(e);
    }
    #endregion
    //-------------------------
    #region Variable cell color properties
    /// <summary>
    /// The background color to use when a cell value has moved up in value.
    /// </summary>
    public Color ValueUpBackColor {
      get {
        return valueUpBackColor;
      }
      set {
        valueUpBackColor = value;
      }
    }
    /// <summary>
    /// The foreground color to use when a cell value has moved up in value.
    /// </summary>
    public Color ValueUpForeColor {
      get {
        return valueUpForeColor;
      }
      set {
        valueUpForeColor = value;
      }
    }
    /// <summary>
    /// The background color to use when a cell value has moved down in value.
    /// </summary>
    public Color ValueDownBackColor {
      get {
        return valueDownBackColor;
      }
      set {
        valueDownBackColor = value;
      }
    }
    /// <summary>
    /// The foreground color to use when a cell value has moved down in value.
    /// </summary>
    public Color ValueDownForeColor {
      get {
        return valueDownForeColor;
      }
      set {
        valueDownForeColor = value;
      }
    }
    /// <summary>
    /// The foreground color to use when a cell value has not changed.
    /// </summary>
    public Color ValueNoChangeForeColor {
      get {
        return valueNoChangeForeColor;
      }
      set {
        valueNoChangeForeColor = value;
      }
    }
    #endregion
    #region Filtering
    /// <summary>
    /// Opens a menu at the pointer when it is over one of the two header hot zones and returns
    /// true; otherwise returns false. The filter menu is rebuilt from panelMenu's
    /// "popup.set_filter" sub-items that have a handler in handlers.
    /// </summary>
    public bool ProcessContextMenu(ContextMenuStrip panelMenu, Dictionary<string, EventHandler> handlers) {

      if (panelMenu == null)
        return false;

      // Converted to client coordinates because the hot-zone rectangles are in client coordinates.
      Point tmp = PointToClient(Cursor.Position);
      if (imageOnColumn.Contains(tmp)) {
        panelContextMenu.Items.Clear();
        for (int i = 0; i < panelMenu.Items.Count; i++) {
          // Only top items tagged "popup.set_filter" contribute, and only through their sub-items.
          if (panelMenu.Items[i].Tag != null && panelMenu.Items[i].Tag.ToString() == "popup.set_filter") {
            for (int j = 0; j < ((ToolStripMenuItem)panelMenu.Items[i]).DropDownItems.Count; j++) {
              // Sub-items without a Tag or without a matching handler are left out.
              if (((ToolStripMenuItem)panelMenu.Items[i]).DropDownItems[j].Tag != null && handlers.ContainsKey(((ToolStripMenuItem)panelMenu.Items[i]).DropDownItems[j].Tag.ToString())) {
                ToolStripMenuItem item = new ToolStripMenuItem(((ToolStripMenuItem)panelMenu.Items[i]).DropDownItems[j].Text);
                item.Click += handlers[((ToolStripMenuItem)panelMenu.Items[i]).DropDownItems[j].Tag.ToString()];

                panelContextMenu.Items.Add(item);
              }
            }
          }
        }
        panelContextMenu.Show(Cursor.Position);

        return true;
      }

      // The trigger menu is three fixed items; handlers must contain "popup.trigger_show",
      // "popup.trigger_enableAll" and "popup.trigger_disableAll", since the dictionary indexer
      // throws KeyNotFoundException for a missing key.
      if (imageOnColHdrContext.Contains(tmp)) {
        alerstContextMenu.Items.Clear();

        ToolStripMenuItem toolStripMenuItem = new ToolStripMenuItem("Trigger Manager");
        toolStripMenuItem.Click += handlers["popup.trigger_show"];

        alerstContextMenu.Items.Add(toolStripMenuItem);

        toolStripMenuItem = new ToolStripMenuItem("Enable All");
        toolStripMenuItem.Click += handlers["popup.trigger_enableAll"];

        alerstContextMenu.Items.Add(toolStripMenuItem);

        toolStripMenuItem = new ToolStripMenuItem("Disable All");
        toolStripMenuItem.Click += handlers["popup.trigger_disableAll"];

        alerstContextMenu.Items.Add(toolStripMenuItem);

        alerstContextMenu.Show(Cursor.Position);

        return true;
      }


      return false;
    }

    #endregion
    /// <summary>
    /// Инициализация ContextManu для фильтра и манагера триггеров 
    /// </summary>
    private void initPanelContextMenus() {

      // Menus are created once; ProcessContextMenu refills their items each time it opens them.
      panelContextMenu = new ContextMenuStrip();
      alerstContextMenu = new ContextMenuStrip();

      alerstContextMenu.ItemClicked += new ToolStripItemClickedEventHandler(alerstContextMenu_ItemClicked);
    }

    /// <summary>
    /// Looks for the ApplicationPanelNew as parent, grandparent or great-grandparent of the owning
    /// table and returns null when none matches. The owning table must be set.
    /// </summary>
    private ApplicationPanelNew findApplicationPanel() {
      ApplicationPanelNew panel = null;

      if (this.parentSelectedTable.Parent is ApplicationPanelNew) {
        panel = (ApplicationPanelNew)this.parentSelectedTable.Parent;
      }
      else if (this.parentSelectedTable.Parent != null && this.parentSelectedTable.Parent.Parent is ApplicationPanelNew) {
        panel = (ApplicationPanelNew)this.parentSelectedTable.Parent.Parent;
      }
      else if (this.parentSelectedTable.Parent != null && this.parentSelectedTable.Parent.Parent != null &&
        this.parentSelectedTable.Parent.Parent.Parent is ApplicationPanelNew) {
        panel = (ApplicationPanelNew)this.parentSelectedTable.Parent.Parent.Parent;
      }

      return panel;
    }

    void alerstContextMenu_ItemClicked(object sender, ToolStripItemClickedEventArgs e) {
    }

    void panelContextMenu_ItemClicked(object sender, ToolStripItemClickedEventArgs e) {

    }



    /// <summary>
    /// Without Control, a press in a header hot zone goes to the owning panel instead of the grid.
    /// Then by hit test: empty area ends editing or adds a new row, the total row swallows the
    /// press, a group header passes it on, and a data row may select on right click, end another
    /// cell's edit, or arm a row drag. Exceptions are swallowed.
    /// </summary>
    protected override void OnMouseDown(MouseEventArgs evt) {

      try {
        // With Control held the hot zones are ignored and the press goes straight to row handling.
        if (Control.ModifierKeys != Keys.Control) {
          if (imageOnColumn.Contains(evt.Location)) {
            // A right press in the filter zone returns without calling the base, so it neither
            // filters nor selects.
            if (evt.Button != MouseButtons.Right) {

              ApplicationPanelNew panel = findApplicationPanel();
              if (panel != null)
                panel.clickFilter(null, null);
            }
            return;
          }
          // A press in the trigger zone opens the alerts manager and still falls through to normal
          // handling.
          if (imageOnColHdrContext.Contains(evt.Location) && evt.Button != MouseButtons.Right) {
            ApplicationPanelNew panel = findApplicationPanel();
            if (panel != null)
              panel.clickAlertsManager(null, null);
          }
        }
        
        // RowIndex -1 covers the column header row and the empty area.
        int rowIndex = HitTest(evt.X, evt.Y).RowIndex;
        int columnIndex = HitTest(evt.X, evt.Y).ColumnIndex;

        // Outside the data rows any pending drag is dropped.
        if (rowIndex == -1) {
          // data row haven't been selected

          rowMoveIndex = -1;
          if (IsEditing)
            EndEdit();
          else if (HitTest(evt.X, evt.Y).Type == DataGridViewHitTestType.None && allowUserAddRows && this.newRowNeeded != null && evt.Button != MouseButtons.Right) {
            int index = this.newRowNeeded();

            if (index != -1) {
              // The start column is shown first because the current cell cannot be in an invisible
              // column.
              if (!Columns[startEditableColumnIndex].Visible)
                Columns[startEditableColumnIndex].Visible = true;
              CurrentCell = this[startEditableColumnIndex, index];
              BeginEdit(true);

              return;
            }
          }
          base.OnMouseDown(evt);
          return;
        }

        // The press stops here without the base call, so the total row is never selected or made
        // current by the mouse.
        if (Rows[rowIndex] is TotalDataGridViewRow) {
          // total row has been selected
          if (IsEditing)
            EndEdit();
          rowMoveIndex = -1;
          return;
        }
        // Headers pass to the base so they can become current; collapsing happens in OnMouseClick.
        if (IsGrouped && Rows[rowIndex] is GroupDataGridViewRow) {
          // group header has been passed
          if (IsEditing)
            EndEdit();
          rowMoveIndex = -1;
          base.OnMouseDown(evt);
          return;
        }

        //-- only datarows has been selected
        if (evt.Button == MouseButtons.Right) {
          rowMoveIndex = -1;

          // A right press keeps an existing selection when the row is already selected or a
          // modifier is held, so a context menu can act on several rows.
          if (Control.ModifierKeys != Keys.Control && Control.ModifierKeys != Keys.Shift && !Rows[rowIndex].Selected)
            ClearSelection();

          // Goes through the override, which refuses total rows.
          SetSelectedRowCore(rowIndex, true);
        }
        // This local flag shadows the public field of the same name.
        if (IsEditing) {
          bool flag = (columnIndex == this.CurrentCell.ColumnIndex && rowIndex == this.CurrentCell.RowIndex);
          if (!flag) {
            // A press on another cell during an edit only ends the edit; without the base call the
            // press does not move the current cell.
            EndEdit();
            return;
          }
        }
        // Arms a possible drag; OnCellBeginEdit refuses edits while this is set, and OnMouseMove
        // and OnMouseUp consume it.
        if (evt.Button == MouseButtons.Left && this.AllowDrop)
          rowMoveIndex = rowIndex;
          
             

        base.OnMouseDown(evt);

      } catch { }
    }

    /// <summary>
    /// Tracks the hot zone under the pointer, picks the cursor, starts a row drag once the pointer
    /// leaves the pressed row, and shows a hand over group headers.
    /// </summary>
    protected override void OnMouseMove(MouseEventArgs e) {
      int curColHdrIndexTmp = -1;

      // The trigger zone is checked first, so where the zones overlap it wins.
      if (imageOnColHdrContext.Contains(e.Location))
        curColHdrIndexTmp = 0;
      else if (imageOnColumn.Contains(e.Location))
        curColHdrIndexTmp = 1;
      else Cursor = Cursors.Default;

      // A full Refresh only when the zone changes, so headers repaint with or without hover icons.
      if (curColHdrIndexTmp != curColHdrIndex) {
        curColHdrIndex = curColHdrIndexTmp;

        Cursor = Cursors.Hand;

        Refresh();
      }

      // Control held keeps the default cursor, matching OnMouseDown ignoring the zones then.
      if (Control.ModifierKeys == Keys.Control) {
        Cursor = Cursors.Default;
      }

      // An armed drag starts as soon as the pointer is outside the pressed row's cells.
      if (rowMoveIndex != -1) {
        DataGridView.HitTestInfo hit = HitTest(e.X, e.Y);
        // Raised once per press: leaving to the header, the blank area or another row all count.
        if (MouseDragDrop != null && (hit.Type != DataGridViewHitTestType.Cell || hit.RowIndex != rowMoveIndex)) {
                    
          MouseDragDrop(this, e);
          rowMoveIndex = -1; // the drag took the press
        }
      }

      // While grouped, the hand cursor over headers signals that they toggle; this overrides the
      // cursor chosen above.
      if (groupsInfo.IsGrouped) {
        DataGridView.HitTestInfo hitTestInfo = HitTest(e.X, e.Y);
        if (hitTestInfo.RowIndex > -1 && Rows[hitTestInfo.RowIndex] is GroupDataGridViewRow)
          Cursor = Cursors.Hand;
        else Cursor = Cursors.Default;
      }
      base.OnMouseMove(e);
    }

    protected override void OnMouseUp(MouseEventArgs e) {
      // A release on the pressed cell begins the edit the press left to it (OnCellBeginEdit).
      DataGridView.HitTestInfo hit = HitTest(e.X, e.Y);
      // Counts as a click only when a drag was armed, none started, no edit is running and the
      // release lands on the current cell; e.g. press and release on the same cell with AllowDrop
      // on begins the edit there.
      bool click = rowMoveIndex != -1 && CurrentCell != null && !IsEditing && hit.RowIndex == CurrentCell.RowIndex && hit.ColumnIndex == CurrentCell.ColumnIndex;
      rowMoveIndex = -1;
      if (click)
        try { BeginEdit(true); } catch { }
      base.OnMouseUp(e);
    }

    /// <summary>
    /// Total rows are never selected, whether from the mouse, SelectNewRow or the base grid.
    /// </summary>
    protected override void SetSelectedRowCore(int rowIndex, bool selected) {
      if (rowIndex != -1 && Rows[rowIndex] is TotalDataGridViewRow)
        return;
      base.SetSelectedRowCore(rowIndex, selected);
    }

    //--------
    public bool SwapRowData(Point position) {

      // position is in screen coordinates, as a drop supplies, and is converted to client
      // coordinates for the hit test.
      Point curPoint = new Point(position.X, position.Y);
      curPoint = PointToClient(curPoint);
      int rowMoveToIndex = HitTest(curPoint.X, curPoint.Y).RowIndex;

      // The target must be a data row; dropping on the total row or a group header changes nothing
      // and returns false.
      if (rowMoveToIndex != -1 && !(Rows[rowMoveToIndex] is TotalDataGridViewRow)) {
        if (IsGrouped && Rows[rowMoveToIndex] is GroupDataGridViewRow)
          return false;

        object temp = null;
        DataGridViewCellStyle styleTemp = null;

        // The source is rowMoveIndex, which OnMouseMove clears only after the MouseDragDrop
        // handler returns, so this must run inside that handler.
        DataGridViewRow row1 = Rows[rowMoveIndex];
        DataGridViewRow row2 = Rows[rowMoveToIndex];

        // The rows keep their places; their contents, tags and styles are exchanged cell by cell,
        // which requires both rows to have the same cell count.
        for (int i = 0; i < row1.Cells.Count; i++) {
          temp = row2.Cells[i].Tag;
          row2.Cells[i].Tag = row1.Cells[i].Tag;
          row1.Cells[i].Tag = temp;

          temp = row2.Cells[i].Value;
          row2.Cells[i].Value = row1.Cells[i].Value;
          row1.Cells[i].Value = temp;

          styleTemp = row2.Cells[i].Style;
          row2.Cells[i].Style = row1.Cells[i].Style;
          row1.Cells[i].Style = styleTemp;
        }
        // The row tags move with the contents.
        temp = row2.Tag;
        row2.Tag = row1.Tag;
        row1.Tag = temp;
        // Subscribers learn which two rows were swapped after the exchange is complete.
        if (SwapRows != null)
          SwapRows(row1, row2);
        // The order is copied before clearing so the affected headers can be repainted without
        // their sort marks.
        int[] cols = new int[multyColumnComparer.columnSortOrder.Count];
        multyColumnComparer.columnSortOrder.CopyTo(cols);
        multyColumnComparer.ClearColumnSortOrder();

        // Invalidating the header cells redraws them without the sort triangles and numbers.
        for (int i = 0; i < cols.Length; i++)
          this.InvalidateCell(Columns[cols[i]].HeaderCell);

        return true;
      }
      return false;
    }
    public event SwapRowsHandlers SwapRows;
    public event MouseEventHandler MouseDragDrop;

    #region GroupingRows
    //-------
    public List<GroupDataGridViewRow> GroupedRows {
      get { return groupedRows; }
    }

    public bool IsGrouped {
      get { return groupsInfo.IsGrouped; }
    }

    /// <summary>
    /// Applies to the first header with that value at any level; later headers with the same text
    /// are untouched.
    /// </summary>
    public void SetGroupState(string groupValue, bool collapsed) {
      for (int i = 0; i < (groupedRows.Count); i++)
        if (groupedRows[i].GroupValue == groupValue) {

          if (groupedRows[i].Collapse != collapsed)
            groupedRows[i].Collapse = collapsed;

          break;
        }
    }


    /// <summary>
    /// Splits an integer laid out as year * 10000 + month * 100 + day (eight digits YYYYMMDD): the
    /// last two digits give the day, the two before them the month, the rest the year. The month
    /// name comes from the "month." resource for that number.
    /// </summary>
    public string OptionDateFormat(int date) {
      int year = (date / 10000);
      int month = (date % 10000) / 100;
      int day = (date % 10000) % 100;

      return Const.getExpDay(year, month, day) + " " + Resources.getResource("month." + month) + " " + year;
    }
    #endregion

    /// <summary>
    /// Empties the header list only; the rows themselves stay in the grid.
    /// </summary>
    public virtual void Clear() {
      if (GroupedRows != null)
        GroupedRows.Clear();
    }

    /// <summary>
    /// Sets level-0 grouping through SetGrouping; no regroup follows.
    /// </summary>
    public void SetGroupedColumn(int index, int groupColumnDirection) {
      SetGrouping(0, index);

    }

    public void ClearGroupedColumn() {

    }
    #region Handled events GridGroupedColumn
    public event GroupRowStateHandler Collapsed;

    public event GroupRowStateHandler Expanded;
    #endregion
    //-- методы обслуживающие интерфейс коллекции строк группировок
    public void CollapseAll() {
      // Each header's Collapse setter does the work; iterating groupedRows reaches every level.
      foreach (GroupDataGridViewRow row in groupedRows)
        row.Collapse = true;
    }

    public bool DefaultGroupCollapsed {
      get { return defaultGroupCollapsed; }
      set { defaultGroupCollapsed = value; }
    }

    public void ExpandAll() {
      foreach (GroupDataGridViewRow row in groupedRows)
        row.Collapse = false;
    }
    #region OnMouse... events
    /// <summary>
    /// A click on a header toggles it; with Control, every visible header at the same level takes
    /// the opposite of the clicked header's state, so mixed levels become uniform.
    /// </summary>
    protected override void OnMouseClick(MouseEventArgs e) {
      int rowIndex = HitTest(e.X, e.Y).RowIndex;
      if (rowIndex != -1 && Rows[rowIndex] is GroupDataGridViewRow) {
        // Visible is tested so headers inside collapsed parents are left alone.
        if (Control.ModifierKeys == Keys.Control) {
          int level = ((GroupDataGridViewRow)Rows[rowIndex]).groupLevel;
          bool collapsed = !((GroupDataGridViewRow)Rows[rowIndex]).Collapse;
          for (int i = 0; i < groupedRows.Count; i++)
            if (groupedRows[i].groupLevel == level && groupedRows[i].Visible)
              groupedRows[i].Collapse = collapsed;
        }
        else
          ((GroupDataGridViewRow)Rows[rowIndex]).Collapse = !((GroupDataGridViewRow)Rows[rowIndex]).Collapse;

      }
      base.OnMouseClick(e);
    }

    /// <summary>
    /// On headers a double click toggles as in OnMouseClick, except that with Control hidden
    /// headers of that level change too. On data rows the base runs only when no edit is in
    /// progress.
    /// </summary>
    protected override void OnMouseDoubleClick(MouseEventArgs e) {
      int rowIndex = HitTest(e.X, e.Y).RowIndex;
      if (rowIndex != -1) {
        if (Rows[rowIndex] is GroupDataGridViewRow) {
          if (Control.ModifierKeys == Keys.Control) {
            int level = ((GroupDataGridViewRow)Rows[rowIndex]).groupLevel;
            bool collapsed = !((GroupDataGridViewRow)Rows[rowIndex]).Collapse;
            for (int i = 0; i < groupedRows.Count; i++)
              if (groupedRows[i].groupLevel == level)
                groupedRows[i].Collapse = collapsed;
          }
          else
            ((GroupDataGridViewRow)Rows[rowIndex]).Collapse = !((GroupDataGridViewRow)Rows[rowIndex]).Collapse;
        }
        else if (!IsEditing)
          base.OnMouseDoubleClick(e);
      }
    }


    //переаопределяеться только из-за этого вызова
    protected override void OnScroll(ScrollEventArgs e) {
      // While grouped a horizontal scroll repaints the whole grid so the tree lines and indent of
      // the first visible column are redrawn.
      if (e.ScrollOrientation == ScrollOrientation.HorizontalScroll && IsGrouped)
        Refresh();
      base.OnScroll(e);
    }
    #endregion

    private void fillGroupedRowsList() {

    }
    //-------------------------
    #region All AddRows, InsertRows

    public void InsertRow(int index, DataGridViewRow row) {
      // When grouped the index is ignored and the row goes through AddRow, because RegroupRows
      // decides its position anyway.
      if (IsGrouped)
        AddRow(row);
      else {

        lock (this) {
          flagRowsChanged = true;

          // Buffered inserts go to the front of the buffer, whatever index was asked for.
          if (groupedAddingRowMode) {
            bufferedRows1.Insert(0, row);
          }
          else
            Rows.Insert(index, row);
        }
      }
    }
    /// <summary>
    /// Adds one row under the same lock as the sort paths, buffering it in grouped adding mode.
    /// Each unbuffered add while grouped runs RegroupRows over all rows; buffering defers that to
    /// one rebuild when the mode is switched off.
    /// </summary>
    public void AddRow(DataGridViewRow row) {
      lock (this) {

        // Grouped rows are inserted ahead of the total row, then the groups are rebuilt.
        if (IsGrouped) {
          if (groupedAddingRowMode)
            bufferedRows1.Add(row);
          else {
            if (ShowTotal) {
              // Inserting at Count - 1 keeps the total row last; with an empty grid the row goes
              // in at 0.
              Rows.Insert(Rows.Count > 0 ? Rows.Count - 1 : Rows.Count, row);
            }
            else Rows.Add(row);
            // A full rebuild so the new row gets a header and its group's collapse state.
            RegroupRows();
          }
        }
        else if (ShowTotal) {
          flagRowsChanged = true;
          if (groupedAddingRowMode)
            bufferedRows1.Add(row);
          else
            Rows.Insert(Rows.Count > 0 ? Rows.Count - 1 : Rows.Count, row);
        }
        else {
          flagRowsChanged = true;
          if (groupedAddingRowMode)
            bufferedRows1.Add(row);
          else
            Rows.Add(row);
        }

      }
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool GroupedAddingRowMode {
      get {
        return groupedAddingRowMode;
      }
      // Switching the mode off flushes: value arrays become rows, the total row moves to the end
      // of the buffer, the first data row is added alone to measure a height for all, the rest are
      // added in one AddRange, and groups are rebuilt. The flush runs on every false assignment,
      // even when the mode was already off.
      set {
        if (!value) {
          DataGridViewRow curRow;
          // Rows are created with this grid's cells and filled from each queued value array.
          for (int i = 0; i < bufferedRows.Count; i++) {
            curRow = new DataGridViewRow();
            curRow.CreateCells(this, bufferedRows[i]);
            bufferedRows1.Add(curRow);
          }

          // The current total row is taken out and re-added last; removeRowSimple clears its cell
          // tags on the way.
          DataGridViewRow lastRow = TotalRow;
          if (lastRow != null) {
            removeRowSimple(lastRow);
            bufferedRows1.Add(lastRow);
          }

          // The first buffered row must be a data row; it is added alone because a row can only
          // report a preferred height once it belongs to the grid.
          if (bufferedRows1.Count > 0 && bufferedRows1[0] != lastRow) {
            Rows.Add(bufferedRows1[0]);
            // One measured height is applied to every buffered row, the total row included,
            // instead of measuring each.
            int height = bufferedRows1[0].GetPreferredHeight(bufferedRows1[0].Index, DataGridViewAutoSizeRowMode.AllCells, true) - 2;

            for (int i = 0; i < bufferedRows1.Count; i++)
              bufferedRows1[i].Height = height;

            // Already in the grid, so it is dropped from the buffer before the AddRange.
            bufferedRows1.Remove(bufferedRows1[0]);
          }

          flagRowsChanged = true;
          // One AddRange for the rest keeps the number of grid updates low.
          Rows.AddRange(bufferedRows1.ToArray());

          // No existing total row but totals enabled: a fresh one is created after the data.
          if (lastRow == null) {
            if (showTotal)
              ShowTotal = true;
          }
          bufferedRows.Clear();
          bufferedRows1.Clear();
          // Buffered rows arrived without headers, so groups are rebuilt once here.
          if (groupsInfo.IsGrouped) {
            RegroupRows();
          }
        }
        groupedAddingRowMode = value;
      }
    }

    /// <summary>
    /// The value-array form of AddRow: the same paths, queuing into bufferedRows while buffering.
    /// </summary>
    public void AddRow(params object[] value) {
      lock (this) {

        // Unbuffered grouped adds append the values and rebuild all groups.
        if (IsGrouped) {
          if (groupedAddingRowMode)
            bufferedRows.Add(value);
          else {
            Rows.Add(value);
            RegroupRows();
          }
        }
        else if (ShowTotal) {
          // With totals on, values are inserted at Count - 1, in front of the total row.
          flagRowsChanged = true;
          if (groupedAddingRowMode)
            bufferedRows.Add(value);
          else
            Rows.Insert(Rows.Count - 1, value);
        }
        else {
          flagRowsChanged = true;
          if (groupedAddingRowMode)
            bufferedRows.Add(value);
          else
            Rows.Add(value);
        }


      }
    }
    #endregion

    #region Remove methods

    /// <summary>
    /// Index form of removeRowSimple; the index must refer to a row still in the grid.
    /// </summary>
    private void removeRowSimple(int index) {
      removeRowSimple(Rows[index]);
    }

    /// <summary>
    /// Removes the row and clears each cell's Tag, so a removed row that is re-added, like the
    /// total row during a flush, no longer carries its TagInfo.
    /// </summary>
    private void removeRowSimple(DataGridViewRow row) {
      Rows.Remove(row);

      for (int i = 0; i < row.Cells.Count; i++)
        row.Cells[i].Tag = null;
    }

    /// <summary>
    /// Linear search over every header's children; returns the first header holding the row, or
    /// null for a row in no group.
    /// </summary>
    private GroupDataGridViewRow findParentGroupDataGridViewRow(DataGridViewRow row) {
      for (int i = 0; i < groupedRows.Count; i++)
        if (groupedRows[i].assignRows.Contains(row))
          return groupedRows[i];
      return null;
    }

    /// <summary>
    /// Removes the data row at index under the lock. When grouped, a header left without children
    /// is removed too, walking up at most three levels; e.g. removing the last row of "A/x" removes
    /// header x, and A too if x was its only child. Headers are never removed directly, and a
    /// grouped data row that belongs to no group is left in place.
    /// </summary>
    public void RemoveRow(int index) {

      lock (this) {


        DataGridViewRow mainDataRow;
        GroupDataGridViewRow level1;
        GroupDataGridViewRow level2;
        GroupDataGridViewRow level3;

        // Ungrouped, the row at index is removed whatever its type.
        if (IsGrouped) {
          if (Rows[index] is GroupDataGridViewRow)
            return;

          // Taken before removal, because the parent is looked up by row object.
          mainDataRow = Rows[index];
          // Despite its name, this holds the nearest parent header, whose groupLevel selects the
          // case below.
          level1 = findParentGroupDataGridViewRow(mainDataRow);
          if (level1 == null)
            return;

          // The row leaves its parent's children before it leaves the grid, so the emptiness test
          // below sees the new count.
          level1.assignRows.Remove(mainDataRow);
          removeRowSimple(index);

          // The case is the nearest header's level: 0 means one level of grouping, 1 two, 2 three.
          switch (level1.groupLevel) {
            // первая группировка
            case 0:
              if (level1.assignRows.Count == 0) {
                removeRowSimple(level1);
                groupedRows.Remove(level1);
              }
              break;
            // вторая группировка
            case 1:
              // An emptied level-1 header is removed and detached from its level-0 parent, which
              // goes too if now empty.
              if (level1.assignRows.Count == 0) {
                removeRowSimple(level1);
                level2 = findParentGroupDataGridViewRow(level1);
                if (level2 == null)
                  return;
                groupedRows.Remove(level1);
                level2.assignRows.Remove(level1);

                if (level2.assignRows.Count == 0) {
                  removeRowSimple(level2);
                  groupedRows.Remove(level2);
                }
              }
              break;
            // третья группировка
            case 2:
              // Same pruning one level deeper: level 2, then 1, then 0, each only if left empty.
              if (level1.assignRows.Count == 0) {
                removeRowSimple(level1);
                level2 = findParentGroupDataGridViewRow(level1);
                if (level2 == null)
                  return;
                groupedRows.Remove(level1);
                level2.assignRows.Remove(level1);
                if (level2.assignRows.Count == 0) {
                  removeRowSimple(level2);
                  level3 = findParentGroupDataGridViewRow(level2);
                  if (level3 == null)
                    return;
                  groupedRows.Remove(level2);
                  level3.assignRows.Remove(level2);

                  if (level3.assignRows.Count == 0) {
                    removeRowSimple(level3);
                    groupedRows.Remove(level3);
                  }
                }
              }
              break;
          }
        }
        else
          removeRowSimple(index);

        fillGroupedRowsList();
      }
    }
    #endregion

    /// <summary>
    /// Hides the scroll bars during bulk work; calls must pair with EndUpdate, since a second
    /// BeginUpdate would save None as the value to restore.
    /// </summary>
    public void BeginUpdate() {
      updating = true;
      previousScrollBars = ScrollBars;
      ScrollBars = ScrollBars.None;
    }
    /// <summary>
    /// Restores the saved scroll bars and refits row heights to the new contents.
    /// </summary>
    public void EndUpdate() {
      updating = false;
      ScrollBars = previousScrollBars;

      RecalcRowsHeight();
    }


    protected override void OnCellMouseEnter(DataGridViewCellEventArgs e) {
      base.OnCellMouseEnter(e);
      // Entering or leaving a header cell repaints it, because OnCellPainting draws the hover
      // filter icon only while the pointer is inside.
      if (allowColumnFiltering && e.RowIndex == -1 && e.ColumnIndex != -1) {
        InvalidateCell(Columns[e.ColumnIndex].HeaderCell);
      }
    }
    protected override void OnCellMouseLeave(DataGridViewCellEventArgs e) {
      base.OnCellMouseLeave(e);
      if (allowColumnFiltering && e.RowIndex == -1 && e.ColumnIndex != -1) {
        InvalidateCell(Columns[e.ColumnIndex].HeaderCell);
      }
    }

    public bool LockFilter {
      get { return lockFilter; }
      set { lockFilter = value; }
    }


    protected override void OnCellPainting(DataGridViewCellPaintingEventArgs e) {
      // Column headers are fully painted here: base background, border and text, then the filter
      // icon, the sort position number, a sort triangle and a grouping triangle, with Handled set
      // so the base does no more. Errors are swallowed.
      if (e.RowIndex == -1 && e.ColumnIndex != -1) {
        try {
          // The base sort glyph is not among these parts; the triangles below replace it.
          e.Paint(e.ClipBounds, DataGridViewPaintParts.Background | DataGridViewPaintParts.Border | DataGridViewPaintParts.ContentForeground);

          int offSetX = 0;
          // Filter icons appear only when filtering is allowed and not locked; offSetX then shifts
          // the sort marks left so they do not overlap the icon.
          if (allowColumnFiltering && !lockFilter) {
            // Hover shows the larger icon 17 pixels from the right edge, and sort marks move 12
            // pixels left.
            if (e.CellBounds.Contains(PointToClient(Cursor.Position))) {
              Rectangle rectNew = e.CellBounds;
              rectNew.X += rectNew.Width - 17;
              rectNew.Y += 2;
              e.Graphics.DrawImageUnscaled(filterComboImage, rectNew);
              offSetX = OffsetXSize + 2;
            }
            else if (((AdvancedDataGridViewTextBoxColumn)this.Columns[e.ColumnIndex]).UseFiltering) {
              Rectangle rectNew = e.CellBounds;
              rectNew.X += rectNew.Width - 12;
              rectNew.Y += 5;

              e.Graphics.DrawImageUnscaled(filterImage, rectNew);
              offSetX = 7;
            }
          }

          //-- показывает номера сортированных колонок
          int cindex = multyColumnComparer.GetColumnIndexInSortOrder(e.ColumnIndex);

          // The number sits 30 pixels plus the icon offset left of the right edge.
          if (cindex != -1)
            e.Graphics.DrawString((cindex + 1).ToString(),
              indexFont, groupNumberBrush,
              e.CellBounds.Right - 30 - offSetX, e.CellBounds.Top + 2);

          // A 10-by-10 box, vertically centered, 18 pixels plus offset from the right edge.
          if (multyColumnComparer.IsColumnInSortOrder(e.ColumnIndex)) {
            Rectangle rect = new Rectangle(e.CellBounds.Right - 18 - offSetX, e.CellBounds.Top + e.CellBounds.Height / 2 - 5, 10, 10);

            // Ascending is an upward triangle: a gray outline with a green fill inset by one
            // pixel.
            if (e.ColumnIndex != -1 && multyColumnComparer.GetSortOrderForColumn(e.ColumnIndex) == SortOrder.Ascending) {
              // кнопка задействована и в сортировку должна включаться по возрастанию.
              e.Graphics.FillPolygon(Brushes.DimGray, new Point[]{
						new Point(rect.Left, rect.Bottom), new Point(rect.Right, rect.Bottom), new Point(rect.Left + rect.Width / 2, rect.Top)});

              e.Graphics.FillPolygon(Brushes.Green, new Point[]{
						new Point(rect.Left + 1, rect.Bottom - 1), new Point(rect.Right - 1, rect.Bottom - 1), new Point(rect.Left + rect.Width / 2, rect.Top + 1)});

            }
            else {
              // кнопка задействована и в сортировку должна включаться по убыванию.
              e.Graphics.FillPolygon(Brushes.DimGray, new Point[]{
						new Point(rect.Left, rect.Top), new Point(rect.Right, rect.Top), new Point(rect.Left + rect.Width / 2, rect.Bottom)});

              // Any other direction is a downward triangle filled red.
              e.Graphics.FillPolygon(Brushes.Red, new Point[]{
						new Point(rect.Left + 1, rect.Top + 1), new Point(rect.Right - 1, rect.Top + 1), new Point(rect.Left + rect.Width / 2, rect.Bottom - 2)}, FillMode.Winding);
            }
          }


          // Grouping columns get a blue triangle drawn after the sort triangle at the position
          // without icon offset, so with no filter icon it covers the sort triangle of the same
          // column.
          if (groupsInfo.GroupIndex[0] == e.ColumnIndex ||
            groupsInfo.GroupIndex[1] == e.ColumnIndex ||
            groupsInfo.GroupIndex[2] == e.ColumnIndex) {
            // Uses the base header's SortGlyphDirection, set by OnColumnHeaderMouseClick when
            // grouping reports a direction.
            Rectangle rect = new Rectangle(e.CellBounds.Right - 18, e.CellBounds.Top + e.CellBounds.Height / 2 - 5, 10, 10);

            if (e.ColumnIndex != -1 && Columns[e.ColumnIndex].HeaderCell.SortGlyphDirection == SortOrder.Ascending) {
              // кнопка задействована и в сортировку должна включаться по возрастанию.
              e.Graphics.FillPolygon(Brushes.DimGray, new Point[]{
						new Point(rect.Left, rect.Bottom), new Point(rect.Right, rect.Bottom), new Point(rect.Left + rect.Width / 2, rect.Top)});

              e.Graphics.FillPolygon(Brushes.Blue, new Point[]{
						new Point(rect.Left + 1, rect.Bottom - 1), new Point(rect.Right - 1, rect.Bottom - 1), new Point(rect.Left + rect.Width / 2, rect.Top + 1)});
            }
            else {
              // кнопка задействована и в сортировку должна включаться по убыванию.
              e.Graphics.FillPolygon(Brushes.DimGray, new Point[]{
						new Point(rect.Left, rect.Top), new Point(rect.Right, rect.Top), new Point(rect.Left + rect.Width / 2, rect.Bottom)});

              e.Graphics.FillPolygon(Brushes.Blue, new Point[]{
						new Point(rect.Left + 1, rect.Top + 1), new Point(rect.Right - 1, rect.Top + 1), new Point(rect.Left + rect.Width / 2, rect.Bottom - 2)}, FillMode.Winding);
            }
          }
        }
        catch { }
        // Handled is set even after an error, so the base never paints these header cells a second
        // time.
        e.Handled = true;
        return;
      }


      // Data cells: text and data views may get tree lines and tag colours, graphic views draw a
      // sparkline, and other views draw a bar scaled against a reference value. Each early return
      // inside the try skips base.OnCellPainting, so CellPainting subscribers are not called for
      // those cells; cells left with Handled false are still painted by the grid.
      try {
        if (e.ColumnIndex > -1) {
          // Total rows keep the grid's normal painting.
          if (Rows[e.RowIndex] is TotalDataGridViewRow)
            return;

          // Cells without a TagInfo tag carry no formatting data, so they are left to normal
          // painting.
          if (!(this[e.ColumnIndex, e.RowIndex].Tag is TagInfo)) {
            return;
          }

          AdvancedDataGridViewTextBoxColumn advColumn = this.Columns[e.ColumnIndex] as AdvancedDataGridViewTextBoxColumn;
          if (advColumn == null)
            return;

          TagInfo tag = (TagInfo)this[e.ColumnIndex, e.RowIndex].Tag;
          // Text and Data views are painted normally, except for the tree lines beside grouped
          // data rows in the first visible column.
          if (advColumn.ViewMode == AdvancedDataGridViewTextBoxColumnViewModes.Text || advColumn.ViewMode == AdvancedDataGridViewTextBoxColumnViewModes.Data) {
            e.Handled = false;
            // Lines go only in the first visible column and only beside data rows.
            if (IsGrouped && e.ColumnIndex == FirstVisibleColumn().Index && !(Rows[e.RowIndex] is GroupDataGridViewRow) && !(Rows[e.RowIndex] is TotalDataGridViewRow)) {

              // The vertical line spans the full height when another data row follows and half the
              // height when the next row is a header or this is the last row, making an L; with a
              // 20-pixel row it stops at 10.
              int correctOffset = (e.RowIndex == RowsCount - 1 || Rows[e.RowIndex + 1] is GroupDataGridViewRow) ? 2 : 1;
              // Example: GroupLevel 2 gives offSetX 12, so the vertical line sits at Left + 19 and
              // the horizontal one runs to Left + 26, inside the 30-pixel padding from
              // OnCellFormatting.
              int offSetX = (groupsInfo.GroupLevel * 10) - OffsetXSize + 2;
              e.PaintBackground(e.ClipBounds, true);
              e.PaintContent(e.ClipBounds);
              // Background and content are painted first so the dotted lines lie on top.
              e.Graphics.DrawLine(linePen, new Point(offSetX + e.CellBounds.Left + OffsetXSize - 3, e.CellBounds.Top), new Point(offSetX + e.CellBounds.Left + OffsetXSize - 3, e.CellBounds.Top + e.CellBounds.Height / correctOffset));
              e.Graphics.DrawLine(linePen, new Point(offSetX + e.CellBounds.Left + OffsetXSize - 3, e.CellBounds.Top + e.CellBounds.Height / 2), new Point(offSetX + e.CellBounds.Left + 4 + OffsetXSize, e.CellBounds.Top + e.CellBounds.Height / 2));
              e.Handled = true;
            }
            //------------
            // все желетельные параметры отображения установлены
            if (tag.BackColor != Color.Empty)
              e.CellStyle.BackColor = tag.BackColor;
            if (tag.ForeColor != Color.Empty)
              e.CellStyle.ForeColor = tag.ForeColor;

            return;
          } else if (advColumn.ViewMode == AdvancedDataGridViewTextBoxColumnViewModes.Graphic) {
            if (IsGrouped && Rows[e.RowIndex] is GroupDataGridViewRow)
              return;

            e.Paint(e.ClipBounds, DataGridViewPaintParts.Background | DataGridViewPaintParts.Border | DataGridViewPaintParts.SelectionBackground);

            double chartMin = 0;
            double chartMax = 0;

            // Min and max give the vertical range; an empty queue gives 0 and 0.
            GetMinMax(((TagInfo)(this[e.ColumnIndex, e.RowIndex].Tag)).ChartData, out chartMin, out chartMax);
            float height = (float)(e.CellBounds.Height - 4);

            // The chart spans five sixths of the cell; e.g. a 120-pixel cell with GraphicCapacity
            // 50 uses 100 pixels, 2 per point.
            int right = e.CellBounds.Width - e.CellBounds.Width / 6;
            float horStep = (float)((float)right / (float)advColumn.GraphicCapacity);

            // With no capacity or a single point there is no line to draw, so only the value text
            // is shown.
            if (advColumn.GraphicCapacity == 0 || ((TagInfo)(this[e.ColumnIndex, e.RowIndex].Tag)).ChartData.Count == 1) {
              e.Graphics.DrawString(((TagInfo)(this[e.ColumnIndex, e.RowIndex].Tag)).FormatedValue, advColumn.graphicFont, Brushes.Navy, e.CellBounds, advColumn.graphicSF);
              e.Handled = true;
              return;
            }

            SolidBrush fillBrush;
            // Gray fill unless the column colours cells and the tag's colour differs from the row
            // default, in which case the tag colour is used.
            if (advColumn.ColouringMode == ColouringModes.None || ((TagInfo)(this[e.ColumnIndex, e.RowIndex].Tag)).BackColor == Rows[e.RowIndex].DefaultCellStyle.BackColor)
              fillBrush = new SolidBrush(Color.FromArgb(230, 230, 230));
            else fillBrush = new SolidBrush(((TagInfo)(this[e.ColumnIndex, e.RowIndex].Tag)).BackColor);
            // A flat series would divide by zero below, so it is drawn as a filled block across
            // the lower half, as wide as the points so far.
            if (chartMin == chartMax) {
              // The width grows with the number of points, showing how far the series has filled
              // its capacity.
              float width = ((TagInfo)(this[e.ColumnIndex, e.RowIndex].Tag)).ChartData.Count * horStep;

              e.Graphics.FillRectangle(fillBrush, e.CellBounds.X, e.CellBounds.Y + e.CellBounds.Height / 2 + 1, width, height / 2);
              e.Graphics.DrawLine(graphicBorderPen, e.CellBounds.X, e.CellBounds.Y + e.CellBounds.Height / 2, e.CellBounds.X + width, e.CellBounds.Y + e.CellBounds.Height / 2);
              e.Graphics.DrawLine(graphicBorderPen, e.CellBounds.X + width, e.CellBounds.Y + e.CellBounds.Height / 2, e.CellBounds.X + width, e.CellBounds.Bottom - 1);

              e.Graphics.DrawArc(Pens.Black, e.CellBounds.X + width, e.CellBounds.Y + e.CellBounds.Height / 2, 2, 2, 0, 360);
              e.Graphics.DrawString(((TagInfo)(this[e.ColumnIndex, e.RowIndex].Tag)).FormatedValue, advColumn.graphicFont, Brushes.Navy, e.CellBounds, advColumn.graphicSF);
              e.Handled = true;
              return;
            }

            int i = 0;
            double pointValue = 0;
            // With y = Bottom + minStep, a value v lands at Bottom - 3 - (v - min) * h / (max -
            // min): min sits 3 pixels above the bottom and max at Top + 1, since h is the cell
            // height minus 4.
            double minStep = chartMin / (float)(chartMax - chartMin) * height - 3;
            // Pixels per unit of value; e.g. h 20 over the range 10..20 gives 2, so 15 lands 13
            // pixels above the bottom.
            double sizeStep = height / (float)(chartMax - chartMin);

            float x = e.CellBounds.X;
            // y is the baseline for value 0 after the min shift; each point subtracts its scaled
            // value.
            float y = e.CellBounds.Bottom + (float)minStep;

            System.Drawing.PointF[] p = new PointF[((TagInfo)(this[e.ColumnIndex, e.RowIndex].Tag)).ChartData.Count + 2];

            foreach (double value in ((TagInfo)(this[e.ColumnIndex, e.RowIndex].Tag)).ChartData) {
              pointValue = (double)value;
              p[i] = new PointF(x, (float)(y - pointValue * sizeStep));
              x += horStep;
              i++;
            }

            // Two extra points take the outline down to the bottom edge under the last point and
            // back to the bottom-left corner, closing the filled area.
            p[p.Length - 2] = new PointF(p[p.Length - 3].X, e.CellBounds.Bottom - 1);
            p[p.Length - 1] = new PointF(e.CellBounds.X, e.CellBounds.Bottom - 1);

            e.Graphics.FillPolygon(fillBrush, p, FillMode.Winding);
            // For the outline the closing corner becomes a copy of the last data point, so
            // DrawLines traces the data, goes down to the bottom and returns to the last point,
            // where the dot is drawn.
            p[p.Length - 1] = p[p.Length - 3];
            e.Graphics.DrawLines(graphicBorderPen, p);
            e.Graphics.DrawArc(Pens.Black, p[p.Length - 1].X, p[p.Length - 1].Y, 2, 2, 0, 360);
            e.Graphics.DrawString(((TagInfo)(this[e.ColumnIndex, e.RowIndex].Tag)).FormatedValue, advColumn.graphicFont, Brushes.Navy, e.CellBounds, advColumn.graphicSF);
            e.Handled = true;
            return;
          }


          // Bar views: the reference is the column's absolute maximum, a fixed relative value, or
          // a number from another column in the same row; a float, double, int or long there is
          // used, anything else leaves 0.
          double currentNumberValue = 0;

          // The reference is chosen before the header test, but headers return before it is used.
          switch (advColumn.BarType) {
            case AdvancedDataGridViewTextBoxColumnViewModeBarType.Absolute:
              currentNumberValue = advColumn.AbsoluteValue;
              break;
            case AdvancedDataGridViewTextBoxColumnViewModeBarType.Relative:
              currentNumberValue = advColumn.BarTypeRelativeValue;
              break;
            // BarTypeRelativeColumn is a column index read from the same row, so bars compare the
            // two columns row by row.
            case AdvancedDataGridViewTextBoxColumnViewModeBarType.RelativeColumn:
              if (this[advColumn.BarTypeRelativeColumn, e.RowIndex].Value != null) {
                if (this[advColumn.BarTypeRelativeColumn, e.RowIndex].Value is float)
                  currentNumberValue = (float)this[advColumn.BarTypeRelativeColumn, e.RowIndex].Value;
                else if (this[advColumn.BarTypeRelativeColumn, e.RowIndex].Value is double)
                  currentNumberValue = (double)this[advColumn.BarTypeRelativeColumn, e.RowIndex].Value;
                if (this[advColumn.BarTypeRelativeColumn, e.RowIndex].Value is int)
                  currentNumberValue = (int)this[advColumn.BarTypeRelativeColumn, e.RowIndex].Value;
                if (this[advColumn.BarTypeRelativeColumn, e.RowIndex].Value is long)
                  currentNumberValue = (long)this[advColumn.BarTypeRelativeColumn, e.RowIndex].Value;
              }
              break;
          }
          // Group headers keep normal painting in bar columns.
          if (IsGrouped && Rows[e.RowIndex] is GroupDataGridViewRow)
            return;
          double curValue;
          // Values whose text does not parse as a double keep normal painting.
          if (!double.TryParse(e.Value.ToString(), out curValue))
            return;

          // A zero reference draws an empty cell: background, border and selection, with no bar or
          // text.
          if (currentNumberValue == 0) {
            e.Paint(e.ClipBounds, DataGridViewPaintParts.Background | DataGridViewPaintParts.Border | DataGridViewPaintParts.SelectionBackground);
            e.Handled = true;
            return;
          }
          // Bar length in pixels: value * (width - 6) / reference, cut toward zero; e.g. value 50,
          // reference 100 and a 106-pixel cell give 50.
          int nCell = (int)((curValue) * (e.CellBounds.Width - 6) / currentNumberValue);
          // Zero becomes one pixel, so a zero value shows as a one-pixel green bar.
          if (nCell == 0) nCell = 1;

          e.Paint(e.ClipBounds, DataGridViewPaintParts.Background | DataGridViewPaintParts.Border | DataGridViewPaintParts.SelectionBackground);

          // Positive values grow green from the left edge; negatives grow blue from the right.
          if (nCell > 0) {
            // Fits in the cell: one green bar starting 3 pixels in, trimmed 4 pixels top and
            // bottom.
            if (nCell <= e.CellBounds.Width) {
              Rectangle fillRect = e.CellBounds;
              fillRect.X += 3;
              fillRect.Y -= 1;
              fillRect.Inflate(0, -4);
              fillRect.Width = nCell;

              LinearGradientBrush fillBrush = new LinearGradientBrush(fillRect, Color.Green, Color.FromArgb(128, 255, 128), LinearGradientMode.Horizontal);
              e.Graphics.FillRectangle(fillBrush, fillRect);
              e.Graphics.DrawRectangle(Pens.Green, fillRect);

              if (advColumn.ViewMode == AdvancedDataGridViewTextBoxColumnViewModes.Data_bar) {
                fillRect.Y += 1;
                string textOut = ((TagInfo)(this[e.ColumnIndex, e.RowIndex].Tag)).FormatedValue;
                // The label goes inside in white when it fits, otherwise in green centered over
                // the whole cell.
                if (e.Graphics.MeasureString(textOut, graphicGetTextFont).Width <= fillRect.Width)
                  e.Graphics.DrawString(textOut, graphicGetTextFont, Brushes.White, fillRect, graphicSF);
                else
                  e.Graphics.DrawString(textOut, graphicGetTextFont, Brushes.Green, e.CellBounds, graphicSF);
              }
            }

            else {
              Rectangle fillRect = e.CellBounds;
              fillRect.X += 3;
              fillRect.Y -= 1;
              fillRect.Inflate(0, -4);
              // Overflow: the green part shows the reference's share and a red part shows the
              // excess. Example: width 106, reference 100, value 200 gives nCell 200, factor 0.53,
              // green 53 and red 106 - 6 - 53 - 3 = 44.
              double tempKoeff = ((double)e.CellBounds.Width) / (double)nCell;

              // Green width is (width - 6) times the share of the cell the reference takes.
              fillRect.Width = (int)((e.CellBounds.Width - 6) * tempKoeff);
              if (fillRect.Width == 0) fillRect.Width = 1;

              LinearGradientBrush fillBrush = new LinearGradientBrush(fillRect, Color.Green, Color.FromArgb(128, 255, 128), LinearGradientMode.Horizontal);
              e.Graphics.FillRectangle(fillBrush, fillRect);
              e.Graphics.DrawRectangle(Pens.Green, fillRect);

              bool flag = false;
              string str = null;
              if (advColumn.ViewMode == AdvancedDataGridViewTextBoxColumnViewModes.Data_bar) {
                fillRect.Y += 1;
                str = ((TagInfo)(this[e.ColumnIndex, e.RowIndex].Tag)).FormatedValue;

                if (e.Graphics.MeasureString(str, graphicGetTextFont).Width <= fillRect.Width) {
                  e.Graphics.DrawString(str, graphicGetTextFont, Brushes.White, fillRect, graphicSF);
                  flag = true;
                }
                fillRect.Y -= 1;
              }
              // The red excess starts 2 pixels after the green part and fills the rest of the bar
              // area.
              fillRect.X += fillRect.Width + 2;
              // What is left after the green part, the gap and margins.
              fillRect.Width = e.CellBounds.Width - 6 - fillRect.Width - 3;
              if (fillRect.Width == 0) fillRect.Width = 1;

              fillBrush = new LinearGradientBrush(fillRect, Color.FromArgb(255, 128, 128), Color.Red, LinearGradientMode.Horizontal);
              e.Graphics.FillRectangle(fillBrush, fillRect);
              e.Graphics.DrawRectangle(Pens.Red, fillRect);

              if (advColumn.ViewMode == AdvancedDataGridViewTextBoxColumnViewModes.Data_bar)
                if (!flag)
                  e.Graphics.DrawString(str, graphicGetTextFont, Brushes.White, e.CellBounds, graphicSF);
            }
          } else {
            // Negative values mirror the positive case from the right edge, coloured blue.
            int absnCell = Math.Abs(nCell);
            if (absnCell < e.CellBounds.Width) {
              Rectangle fillRect = e.CellBounds;
              // The bar ends near the right edge: x = Left - 5 + Width + nCell; e.g. Width 106,
              // value -50, reference 100 gives nCell -50, so it starts at Left + 51, is 51 wide
              // and ends at Left + 102.
              fillRect.X -= 5;
              fillRect.X += fillRect.Width + nCell;
              fillRect.Y -= 1;
              fillRect.Inflate(0, -4);
              // Width is the magnitude plus one pixel.
              fillRect.Width = -nCell + 1;
              if (fillRect.Width == 0) fillRect.Width = 1;

              LinearGradientBrush fillBrush = new LinearGradientBrush(fillRect, Color.LightSteelBlue, Color.Blue, LinearGradientMode.Horizontal);
              e.Graphics.FillRectangle(fillBrush, fillRect);
              e.Graphics.DrawRectangle(Pens.Blue, fillRect);

              if (advColumn.ViewMode == AdvancedDataGridViewTextBoxColumnViewModes.Data_bar) {
                string textOut = ((TagInfo)(this[e.ColumnIndex, e.RowIndex].Tag)).FormatedValue;
                if (e.Graphics.MeasureString(textOut, graphicGetTextFont).Width <= fillRect.Width)
                  e.Graphics.DrawString(textOut, graphicGetTextFont, Brushes.White, fillRect, graphicSF);
                else
                  e.Graphics.DrawString(textOut, graphicGetTextFont, Brushes.Blue, e.CellBounds, graphicSF);
              }
            }
            else {
              // Negative overflow splits the bar into red and blue parts in the reverse order.
              Rectangle fillRect = e.CellBounds;
              fillRect.X += 3;
              fillRect.Y -= 1;
              fillRect.Inflate(0, -4);
              // The factor is width / |nCell|: with width 106 and nCell -212 it is 0.5, giving red
              // 53 pixels and blue 53 - 8 = 45.
              double tempKoeff = ((double)e.CellBounds.Width) / (double)(nCell) * (-1);
              fillRect.Width = (int)(e.CellBounds.Width - e.CellBounds.Width * tempKoeff);
              if (fillRect.Width == 0) fillRect.Width = 1;

              LinearGradientBrush fillBrush = new LinearGradientBrush(fillRect, Color.Red, Color.FromArgb(255, 128, 128), LinearGradientMode.Horizontal);
              e.Graphics.FillRectangle(fillBrush, fillRect);
              e.Graphics.DrawRectangle(Pens.Red, fillRect);

              fillRect.X += fillRect.Width + 2;
              // The blue part starts 2 pixels after the red one and is the factor's share of the
              // width minus 8.
              fillRect.Width = (int)(e.CellBounds.Width * tempKoeff) - 8;
              if (fillRect.Width == 0) fillRect.Width = 1;

              fillBrush = new LinearGradientBrush(fillRect, Color.LightSteelBlue, Color.Blue, LinearGradientMode.Horizontal);
              e.Graphics.FillRectangle(fillBrush, fillRect);
              e.Graphics.DrawRectangle(Pens.Blue, fillRect);

              if (advColumn.ViewMode == AdvancedDataGridViewTextBoxColumnViewModes.Data_bar) {
                string str = ((TagInfo)(this[e.ColumnIndex, e.RowIndex].Tag)).FormatedValue;
                e.Graphics.DrawString(str, graphicGetTextFont, Brushes.White, fillRect, graphicSF);
              }
            }
          }
          // Bars are fully custom, so the base must not paint over them.
          e.Handled = true;
          return;
        }
      } catch (Exception ff) {
        Utils.log("Error AdvancedDataGridView::OnCellPainting::" + ff.Message);
      }
      base.OnCellPainting(e);
    }

    /// <summary>
    /// Scans the queue under a lock on it and returns its smallest and largest values; an empty
    /// queue gives 0 and 0, and an error part way through keeps what was found so far.
    /// </summary>
    public static void GetMinMax(Queue<double> q, out double min, out double max) {
      // Returned early because Peek throws on an empty queue.
      if (q.Count == 0) {
        min = 0;
        max = 0;
        return;
      }

      min = q.Peek();
      max = q.Peek();

      try {
        double val;

        // The lock only helps if code that adds to the queue locks the same object.
        lock (q)
          foreach (double item in q) {
            val = (double)item;

            if (val < min)
              min = val;
            if (val > max)
              max = val;
          }
      } catch { }
    }

    /// <summary>
    /// The visible column shown first. Mono's Columns.GetFirstColumn finds none, so the columns are
    /// walked here.
    /// </summary>
    DataGridViewColumn FirstVisibleColumn() {
      // Picks the visible column with the lowest DisplayIndex, or null when none is visible;
      // callers read .Index from it, so a grouped grid needs at least one visible column.
      DataGridViewColumn first = null;
      foreach (DataGridViewColumn c in Columns)
        if (c.Visible && (first == null || c.DisplayIndex < first.DisplayIndex))
          first = c;
      return first;
    }

    /// <summary>
    /// Grouped: the first visible column is indented, and header rows show blanks in group columns
    /// and group totals elsewhere. Other cells with a TagInfo tag show its FormatedValue instead of
    /// the raw value.
    /// </summary>
    protected override void OnCellFormatting(DataGridViewCellFormattingEventArgs e) {
      if (groupsInfo.IsGrouped) {
        // Looked up on every formatting call while grouped.
        int index = FirstVisibleColumn().Index;
        // Indent is level * 10 + 10 pixels; with two levels that is 30, leaving room for the tree
        // lines.
        if (e.ColumnIndex == index)
          e.CellStyle.Padding = new Padding(groupsInfo.GroupLevel * OffsetXSize + OffsetXSize, 0, 0, 0);
        // Header rows keep their own text, not the formatting below.
        if (Rows[e.RowIndex] is GroupDataGridViewRow) {
          if (e.ColumnIndex == groupsInfo.GroupIndex[0] || e.ColumnIndex == groupsInfo.GroupIndex[1] || e.ColumnIndex == groupsInfo.GroupIndex[2]) {
            e.Value = "";
            return;
          }
          // Header cells must carry a TagInfo tag; this cast runs outside the try, so an exception
          // here is not logged.
          e.Value = ((TagInfo)(this[e.ColumnIndex, e.RowIndex].Tag)).GroupTotal;
          return;
        }
      }
      try {
        // Non-TagInfo cells keep their value and skip the base call.
        TagInfo newTag = this[e.ColumnIndex, e.RowIndex].Tag as TagInfo;

        if (newTag == null)
          return;

        // Bool and Image values keep their types so check-box and image cells still render.
        if (!(e.Value is bool) && !(e.Value is Image)) {
          e.Value = newTag.FormatedValue;
        }

        base.OnCellFormatting(e);


      } catch (Exception ex) {
        Utils.log("Error AdvancedDataGridView::OnCellFormating::" + ex.Message);
      }
    }
    /// <summary>
    /// Mono begins edits on the press (its CellClick, a press on the current cell), before it selects the row: a
    /// press that may start a row drag begins none, so the drag takes the pressed row as it is; its release does.
    /// </summary>
    protected override void OnCellBeginEdit(DataGridViewCellCancelEventArgs e) {
      if (rowMoveIndex != -1) {
        e.Cancel = true;
        return;
      }
      base.OnCellBeginEdit(e);
    }

    /// <summary>
    /// A click on any cell below the header row starts editing the current cell at once, unless
    /// OnCellBeginEdit cancels it because a drag is armed.
    /// </summary>
    protected override void OnCellClick(DataGridViewCellEventArgs e) {
      if (CurrentCell != null && !CurrentCell.IsInEditMode && e.RowIndex != -1)
        BeginEdit(true);

      base.OnCellClick(e);
    }

    protected override void OnKeyUp(KeyEventArgs e) {
      if (e.KeyValue == 17) {
        Refresh();
      }

      base.OnKeyUp(e);
    }

    protected override void OnKeyDown(KeyEventArgs e) {

      // The request goes to DeleteRowNeed, which does the deletion; the key still reaches the base
      // grid afterwards.
      if (delRowByDelKey && e.KeyCode == Keys.Delete) {
        if (SelectedRows != null && SelectedRows.Count > 0)
          CallDeleteRowNeed(SelectedRows[0].Index);
      }

      // Down on the last data row asks for a new row instead of moving; the total row does not
      // count as last.
      if (e.KeyCode == Keys.Down) {
        // RowsCount - 1 is the last data row when totals are on.
        if (allowUserAddRows && newRowNeeded != null && CurrentRow != null && CurrentRow.Index == RowsCount - 1) {

          int next = this.newRowNeeded();
          // Editing starts in column 0, not startEditableColumnIndex; when the callback returns -1
          // the key does nothing, since the base is not called either.
          if (next != -1) {
            CurrentCell = this[0, next];
            BeginEdit(true);
            return;
          }
        }
        else
          base.OnKeyDown(e);
      }
      else {
        // Ctrl held: the default cursor is restored and the grid repainted.
        if (Control.ModifierKeys == Keys.Control) {
          Cursor = Cursors.Default;
          Refresh();
        }
        base.OnKeyDown(e);
      }
    }

    /// <summary>
    /// Forwards clicks on button, link and check-box cells to their callbacks with the cell
    /// position.
    /// </summary>
    protected override void OnCellContentClick(DataGridViewCellEventArgs e) {
      base.OnCellContentClick(e);

      if (e.ColumnIndex == -1 || e.RowIndex == -1)
        return;

      DataGridViewCell cell = this[e.ColumnIndex, e.RowIndex];

      // Read-only button cells do not notify.
      if (cell is DataGridViewButtonCell) {
        if (cellButtonClick != null && !cell.ReadOnly)
          cellButtonClick(e.ColumnIndex, e.RowIndex);
      } else if (cell is DataGridViewLinkCell) {
        if (cellLinkClick != null)
          cellLinkClick(e.ColumnIndex, e.RowIndex);
      } else if (cell is DataGridViewCheckBoxCell) {
        if (cellCheckBoxClick != null) {
          // The edit is committed first so Value holds the new state before it is cast to bool.
          CommitEdit(DataGridViewDataErrorContexts.Commit);
          cellCheckBoxClick(e.ColumnIndex, e.RowIndex, (bool)cell.Value);
        }
      }
    }

    /// <summary>
    /// Double clicks notify like single clicks.
    /// </summary>
    protected override void OnCellContentDoubleClick(DataGridViewCellEventArgs e) {
      OnCellContentClick(e);
    }

    //-------------------------
    public bool EnableEditing {
      get { return enableEditing; }
      set { enableEditing = value; }
    }

    /// <summary>
    /// True only while the current cell is in edit mode.
    /// </summary>
    public bool IsEditing {
      get {
        if (CurrentCell == null || !CurrentCell.IsInEditMode)
          return false;
        return true;
      }
    }

    /// <summary>
    /// apply commits the value while the editor stays open; otherwise the edit is cancelled and the
    /// old value restored.
    /// </summary>
    public void CompleteEditing(bool apply) {
      if (IsEditing) {
        if (apply)
          CommitEdit(DataGridViewDataErrorContexts.Commit);
        else
          CancelEdit();
      }
    }

    public bool AllowUserAddRows {
      get { return allowUserAddRows; }
      set { allowUserAddRows = value; }
    }

    public event Handler NewRowNeeded {
      add { newRowNeeded += value; }
      remove { newRowNeeded -= value; }
    }

    #region On.. events
    public event CellButtonClickHandler CellButtonClick {
      add { cellButtonClick += value; }
      remove { cellButtonClick -= value; }
    }

    public event CellLinkClickHandler CellLinkClick {
      add { cellLinkClick += value; }
      remove { cellLinkClick -= value; }
    }

    public event CellCheckBoxClickHandler CellCheckBoxClick {
      add { cellCheckBoxClick += value; }
      remove { cellCheckBoxClick -= value; }
    }

    public event CellNumericUpDownValueChanged CellNumericupDownValueChanged {
      add { cellNumericupDownValueChanged += value; }
      remove { cellNumericupDownValueChanged -= value; }
    }

    public event CellComboSelectedIndexChanged CellComboSelectedindexChanged {
      add { cellComboSelectedindexChanged += value; }
      remove { cellComboSelectedindexChanged -= value; }
    }
    #endregion
    /// <summary>
    /// Hooks the numeric and combo editors so their changes reach the callbacks. The grid reuses
    /// editing controls between cells, so each handler is removed before it is added to keep a
    /// single subscription.
    /// </summary>
    protected override void OnEditingControlShowing(DataGridViewEditingControlShowingEventArgs e) {
      if (CurrentCell is NumericUpDownCell) {
        NumericUpDown numeric = e.Control as NumericEditingControl;
        if (numeric != null) {
          // Removing first is harmless when the handler is not attached.
          numeric.ValueChanged -= numeric_ValueChanged;
          numeric.ValueChanged += numeric_ValueChanged;
        }
      }
      if (CurrentCell is AdvancedDataGridViewComboBoxCell) {
        AdvancedDataGridViewComboBoxEditingControl comboBox = e.Control as AdvancedDataGridViewComboBoxEditingControl;
        if (comboBox != null) {
          comboBox.SelectedIndexChanged -= comboBox_SelectedIndexChanged;
          comboBox.SelectedIndexChanged += comboBox_SelectedIndexChanged;
        }
      }

      base.OnEditingControlShowing(e);
    }

    /// <summary>
    /// Reports the current cell and the chosen item unless muted by UpdateEditingControl.
    /// </summary>
    void comboBox_SelectedIndexChanged(object sender, EventArgs e) {
      if (needCallComboEvent && cellComboSelectedindexChanged != null)
        cellComboSelectedindexChanged(CurrentCell.ColumnIndex, CurrentCell.RowIndex, ((AdvancedDataGridViewComboBoxEditingControl)EditingControl).SelectedItem);
    }

    /// <summary>
    /// Converts the editor's decimal to double for the callback, unless muted.
    /// </summary>
    void numeric_ValueChanged(object sender, System.EventArgs e) {
      if (needCallNumericEvent && cellNumericupDownValueChanged != null)
        cellNumericupDownValueChanged(CurrentCell.ColumnIndex, CurrentCell.RowIndex, (double)((NumericEditingControl)EditingControl).Value);
    }

    #region Edit controls methods.

    /// <summary>
    /// Ends the edit, then moves the edit down one data row, skipping a header directly below. On
    /// the last data row it asks for a new row when the edit did not change the row count, or
    /// reopens the edit when adding is allowed.
    /// </summary>
    public void MoveDown() {
      // Taken before EndEdit so adding a row is skipped if ending the edit changed the row count.
      int tmp = RowsCount;
      EndEdit();
      // A set flag swallows one MoveDown.
      if (flag || CurrentCell == null) {
        flag = false;
        return;
      }
      int index = CurrentCell.RowIndex;
      int colIndex = CurrentCell.ColumnIndex;

      if (index < RowsCount - 1) {
        // Jumps two rows when a header is directly below.
        if (IsGrouped && Rows[index + 1] is GroupDataGridViewRow)
          CurrentCell = this[colIndex, index + 2];
        else
          CurrentCell = this[colIndex, index + 1];
        BeginEdit(true);
      }
      else if (RowsCount == tmp && allowUserAddRows && newRowNeeded != null && CurrentRow != null && CurrentRow.Index == RowsCount - 1) {

        // The new row's edit starts in startEditableColumnIndex.
        int next = this.newRowNeeded();
        if (next != -1) {
          CurrentCell = this[startEditableColumnIndex, next];
          BeginEdit(true);
          return;
        }
      }
      else if (allowUserAddRows)
        BeginEdit(true);
    }

    /// <summary>
    /// Needs a current cell. Moves the edit up one row, skipping a header above unless that header
    /// is row 0.
    /// </summary>
    public void MoveUp() {
      int index = CurrentCell.RowIndex;
      int colIndex = CurrentCell.ColumnIndex;

      if (index > 0) {
        EndEdit();
        // index > 1 keeps the target in range; from row 1 the move lands on the header at row 0.
        if (IsGrouped && Rows[index - 1] is GroupDataGridViewRow && index > 1)
          CurrentCell = this[colIndex, index - 2];
        else
          CurrentCell = this[colIndex, index - 1];
        BeginEdit(true);
      }
    }
    #endregion

    /// <summary>
    /// Replaces the whole sort order with this column ascending; the column must be an
    /// AdvancedDataGridViewTextBoxColumn for its SortRule.
    /// </summary>
    public void Sort(int columnIndex) {
      multyColumnComparer.ClearColumnSortOrder();
      multyColumnComparer.AddColumnToSortOrder(columnIndex, ((AdvancedDataGridViewTextBoxColumn)this.Columns[columnIndex]).SortRule);

      Sort(multyColumnComparer);
    }

    /// <summary>
    /// Flips the direction when the column is already in the order; otherwise it becomes the single
    /// ascending sort column.
    /// </summary>
    public void SortInverse(int columnIndex) {
      if (multyColumnComparer.IsColumnInSortOrder(columnIndex))
        multyColumnComparer.InvertSortOrderForColumn(columnIndex);
      else {
        multyColumnComparer.ClearColumnSortOrder();
        multyColumnComparer.AddColumnToSortOrder(columnIndex, ((AdvancedDataGridViewTextBoxColumn)this.Columns[columnIndex]).SortRule);
      }
      Sort(multyColumnComparer);
    }

    /// <summary>
    /// Skips the new-row placeholder; the row index must be valid.
    /// </summary>
    public void CallDeleteRowNeed(int rowIndex) {
      if (deleteRowNeed != null && !Rows[rowIndex].IsNewRow)
        deleteRowNeed(Rows[rowIndex]);
    }

    public bool DelRowByDelKey {
      get { return delRowByDelKey; }
      set { delRowByDelKey = value; }
    }

    public bool NeedCallNumericEvent {
      get { return needCallNumericEvent; }
      set { needCallNumericEvent = value; }
    }

    public bool NeedCallComboEvent {
      get { return needCallComboEvent; }
      set { needCallComboEvent = value; }
    }

    public event DeleteRowHandler DeleteRowNeed {
      add { deleteRowNeed += value; }
      remove { deleteRowNeed -= value; }
    }

    /// <summary>
    /// Pushes a cell's current value into the open editor while muting the matching callback, so
    /// the change is not reported back as user input.
    /// </summary>
    public void UpdateEditingControl(DataGridViewCell cell) {
      if (CurrentCell is CheckBoxTextCell) {
        RefreshEdit();
        Refresh();
      }

      if (EditingControl == null)
        return;

      if (EditingControl is NumericEditingControl) {
        NumericUpDown numeric = EditingControl as NumericEditingControl;
        if (numeric != null) {
          needCallNumericEvent = false;
          // The cell value must be a boxed double, since the unboxing cast throws for any other
          // type.
          numeric.Value = (decimal)(double)(double)cell.Value;
          needCallNumericEvent = true;
        }
      } else if (EditingControl is AdvancedDataGridViewComboBoxEditingControl) {
        AdvancedDataGridViewComboBoxEditingControl comboBox = EditingControl as AdvancedDataGridViewComboBoxEditingControl;
        if (comboBox != null) {
          // Muting stops the SelectedIndexChanged handler from reporting this assignment.
          needCallComboEvent = false;
          comboBox.SelectedItem = cell.Value;
          needCallComboEvent = true;
        }
      }
    }

    public virtual XmlElement XmlSettings {
      get {
        // Saves the grid's look as a "table" element: default font first, then a "columns"
        // element, then "groupsInfo". The setter reads children by position, so this order and
        // each column's four font children (Font, HeaderFont, TotalFont, SignificantValueFont)
        // must stay in place.
        XmlElement xmlTable = XmlSaverLoader.XMLCreator.CreateElement("table");

        XmlElement xe = XmlSaverLoader.XMLCreator.CreateElement("DefaultFont");
        // The element is appended even without a font so later children keep their positions.
        if (DefaultCellStyle.Font != null) {
          xe.SetAttribute("FontFamily", DefaultCellStyle.Font.FontFamily.Name);
          xe.SetAttribute("Size", DefaultCellStyle.Font.Size.ToString());
          xe.SetAttribute("Style", ((int)DefaultCellStyle.Font.Style).ToString());
        }
        xmlTable.AppendChild(xe);

        // Colours are stored as ARGB integers; Color.Empty gives 0, which the setter reads back as
        // Empty.
        xmlTable.SetAttribute("BackColor", DefaultCellStyle.BackColor.ToArgb().ToString());
        xmlTable.SetAttribute("ForeColor", DefaultCellStyle.ForeColor.ToArgb().ToString());
        xmlTable.SetAttribute("SelectionBackColor", DefaultCellStyle.SelectionBackColor.ToArgb().ToString());
        xmlTable.SetAttribute("SelectionForeColor", DefaultCellStyle.SelectionForeColor.ToArgb().ToString());

        xmlTable.SetAttribute("GridColor", this.GridColor.ToArgb().ToString());
        xmlTable.SetAttribute("BackgroundColor", this.BackgroundColor.ToArgb().ToString());
        xmlTable.SetAttribute("ValueUpBackColor", this.ValueUpBackColor.ToArgb().ToString());
        xmlTable.SetAttribute("ValueUpForeColor", this.ValueUpForeColor.ToArgb().ToString());
        xmlTable.SetAttribute("ValueDownBackColor", this.ValueDownBackColor.ToArgb().ToString());
        xmlTable.SetAttribute("ValueDownForeColor", this.ValueDownForeColor.ToArgb().ToString());
        xmlTable.SetAttribute("ValueNoChangeForeColor", this.ValueNoChangeForeColor.ToArgb().ToString());

        xmlTable.SetAttribute("AutoShrink", AutoShrink.ToString());

        XmlElement xmlColumns = XmlSaverLoader.XMLCreator.CreateElement("columns");
        xmlTable.AppendChild(xmlColumns);
        XmlElement xmlColumn;
        for (int i = 0; i < Columns.Count; i++) {
          DataGridViewColumn column = Columns[i];

          xmlColumn = XmlSaverLoader.XMLCreator.CreateElement("column");
          xmlColumn.SetAttribute("Name", column.Name);
          xmlColumn.SetAttribute("HeaderText", column.HeaderText);
          // Only set when the header text was renamed; the setter restores HeaderText only for
          // such columns.
          if (column is AdvancedDataGridViewTextBoxColumn && ((AdvancedDataGridViewTextBoxColumn)column).Renamed)
            xmlColumn.SetAttribute("Renamed", "True");

          xmlColumn.SetAttribute("Width", column.Width.ToString());
          xmlColumn.SetAttribute("FillWeight", column.FillWeight.ToString());
          xmlColumn.SetAttribute("Visible", column.Visible.ToString());
          xmlColumn.SetAttribute("DisplayIndex", column.DisplayIndex.ToString());
          xmlColumn.SetAttribute("Resizable", ((int)column.Resizable).ToString());
          xmlColumn.SetAttribute("AutoSizeMode", ((int)column.AutoSizeMode).ToString());
          xmlColumn.SetAttribute("Alignment", ((int)column.DefaultCellStyle.Alignment).ToString());
          xmlColumn.SetAttribute("WrapMode", ((int)column.DefaultCellStyle.WrapMode).ToString());
          // Casts every column, so all columns must be AdvancedDataGridViewTextBoxColumn here.
          xmlColumn.SetAttribute("AllowGrouping", ((AdvancedDataGridViewTextBoxColumn)column).AllowGrouping.ToString());

          xe = XmlSaverLoader.XMLCreator.CreateElement("Font");
          if (column.DefaultCellStyle.Font != null) {
            xe.SetAttribute("FontFamily", column.DefaultCellStyle.Font.FontFamily.Name);
            xe.SetAttribute("Size", column.DefaultCellStyle.Font.Size.ToString());
            xe.SetAttribute("Style", ((int)column.DefaultCellStyle.Font.Style).ToString());
          }
          xmlColumn.AppendChild(xe);

          xmlColumn.SetAttribute("BackColor", column.DefaultCellStyle.BackColor.ToArgb().ToString());
          xmlColumn.SetAttribute("ForeColor", column.DefaultCellStyle.ForeColor.ToArgb().ToString());
          xmlColumn.SetAttribute("SelectionBackColor", column.DefaultCellStyle.SelectionBackColor.ToArgb().ToString());
          xmlColumn.SetAttribute("SelectionForeColor", column.DefaultCellStyle.SelectionForeColor.ToArgb().ToString());

          xe = XmlSaverLoader.XMLCreator.CreateElement("HeaderFont");
          if (column.HeaderCell.Style.Font != null) {
            xe.SetAttribute("FontFamily", column.HeaderCell.Style.Font.FontFamily.Name);
            xe.SetAttribute("Size", column.HeaderCell.Style.Font.Size.ToString());
            xe.SetAttribute("Style", ((int)column.HeaderCell.Style.Font.Style).ToString());
          }
          xmlColumn.AppendChild(xe);

          xmlColumn.SetAttribute("HeaderAlignment", ((int)column.HeaderCell.Style.Alignment).ToString());
          xmlColumn.SetAttribute("HeaderBackColor", column.HeaderCell.Style.BackColor.ToArgb().ToString());
          xmlColumn.SetAttribute("HeaderForeColor", column.HeaderCell.Style.ForeColor.ToArgb().ToString());

          // Total and view settings are saved only for advanced columns, in the same attributes
          // the setter reads.
          if (column is AdvancedDataGridViewTextBoxColumn) {
            AdvancedDataGridViewTextBoxColumn advColumn = (AdvancedDataGridViewTextBoxColumn)column;
            xmlColumn.SetAttribute("ShowTotal", advColumn.ShowTotal.ToString());

            XmlElement xel = XmlSaverLoader.XMLCreator.CreateElement("TotalFont");
            if (advColumn.TotalFont != null) {
              xel.SetAttribute("FontFamily", advColumn.TotalFont.FontFamily.Name);
              xel.SetAttribute("Size", advColumn.TotalFont.Size.ToString());
              xel.SetAttribute("Style", ((int)advColumn.TotalFont.Style).ToString());
            }
            xmlColumn.AppendChild(xel);

            xmlColumn.SetAttribute("TotalType", ((int)advColumn.TotalType).ToString());
            xmlColumn.SetAttribute("TotalAlignment", ((int)advColumn.TotalAlignment).ToString());
            xmlColumn.SetAttribute("TotalBackColor", advColumn.TotalBackColor.ToArgb().ToString());
            xmlColumn.SetAttribute("TotalForeColor", advColumn.TotalForeColor.ToArgb().ToString());
            xmlColumn.SetAttribute("TotalText", advColumn.TotalText);

            xmlColumn.SetAttribute("ViewMode", ((int)advColumn.ViewMode).ToString());
            xmlColumn.SetAttribute("BarType", ((int)advColumn.BarType).ToString());
            xmlColumn.SetAttribute("RelativeValue", advColumn.BarTypeRelativeValue.ToString());
            xmlColumn.SetAttribute("RelativeColumn", advColumn.BarTypeRelativeColumn.ToString());
            xmlColumn.SetAttribute("GraphicCapacity", advColumn.GraphicCapacity.ToString());
            xmlColumn.SetAttribute("ColouringMode", ((int)advColumn.ColouringMode).ToString());
            xmlColumn.SetAttribute("ShowTotalGroup1", (advColumn.showTotalGroup[0]).ToString());
            xmlColumn.SetAttribute("ShowTotalGroup2", (advColumn.showTotalGroup[1]).ToString());
            xmlColumn.SetAttribute("ShowTotalGroup3", (advColumn.showTotalGroup[2]).ToString());
          }

          // This second block adds price format and significant-value styling; its font element is
          // the fourth column child.
          if (column is AdvancedDataGridViewTextBoxColumn) {
            AdvancedDataGridViewTextBoxColumn advColumn = (AdvancedDataGridViewTextBoxColumn)column;
            xmlColumn.SetAttribute("FormatPrice", advColumn.FormatPrice.ToString());
            XmlElement xel = XmlSaverLoader.XMLCreator.CreateElement("SignificantValueFont");
            if (advColumn.SignificantValueFont != null) {
              xel.SetAttribute("FontFamily", advColumn.SignificantValueFont.FontFamily.Name);
              xel.SetAttribute("Size", advColumn.SignificantValueFont.Size.ToString());
              xel.SetAttribute("Style", ((int)advColumn.SignificantValueFont.Style).ToString());
            }
            xmlColumn.AppendChild(xel);

            xmlColumn.SetAttribute("SignificantValueColor", advColumn.SignificantValueColor.ToArgb().ToString());
          }

          xmlColumns.AppendChild(xmlColumn);
        }

        XmlElement xgroupsInfo = XmlSaverLoader.XMLCreator.CreateElement("groupsInfo");
        // Grouping attributes are written only when the grid has a default font; the element
        // itself is always appended.
        if (DefaultCellStyle.Font != null) {
          xgroupsInfo.SetAttribute("first", groupsInfo.GroupIndex[0].ToString());
          xgroupsInfo.SetAttribute("second", groupsInfo.GroupIndex[1].ToString());
          xgroupsInfo.SetAttribute("third", groupsInfo.GroupIndex[2].ToString());
          xgroupsInfo.SetAttribute("firstDirection", groupsInfo.GroupIndexDirection[0].ToString());
          xgroupsInfo.SetAttribute("secondDirection", groupsInfo.GroupIndexDirection[1].ToString());
          xgroupsInfo.SetAttribute("thirdDirection", groupsInfo.GroupIndexDirection[2].ToString());
        }
        xmlTable.AppendChild(xgroupsInfo);


        return xmlTable;
      }

      // Applies saved settings: grid default font and colours, then each column by name, then
      // grouping. Errors are logged, and AutoShrink is restored in the finally block whatever
      // happens; grouping indices are applied without regrouping.
      set {
        XmlAttribute attr;
        try {
          int color;

          float val = 0;

          // Fill mode is turned off first so saved widths are not recomputed while they are
          // applied.
          AutoShrink = false;
          // The first child is the default font; a font is built only when family, size and style
          // are all present.
          XmlNode childNode = value.ChildNodes[0];
          if (childNode.Attributes.Count > 0) {
            if (childNode.Attributes["FontFamily"] != null && childNode.Attributes["Size"] != null && childNode.Attributes["Style"] != null) {
              string fontFamily = childNode.Attributes["FontFamily"].Value;
              float fontSize = 8;
              // An unparsable size keeps 8 points.
              if (CommonLib.Utils.TryParseFloat(childNode.Attributes["Size"].Value, ref val))
                fontSize = val;

              FontStyle style = (FontStyle)int.Parse(childNode.Attributes["Style"].Value);
              DefaultCellStyle.Font = new Font(fontFamily, fontSize, style);
            }
          }
          attr = (XmlAttribute)value.Attributes.GetNamedItem("BackColor");
          if (attr != null) {
            color = int.Parse(attr.Value);
            // 0 maps back to Color.Empty, matching the getter's encoding.
            DefaultCellStyle.BackColor = color == 0 ? Color.Empty : Color.FromArgb(color);
          }
          attr = (XmlAttribute)value.Attributes.GetNamedItem("ForeColor");
          if (attr != null) {
            color = int.Parse(attr.Value);
            DefaultCellStyle.ForeColor = color == 0 ? Color.Empty : Color.FromArgb(color);
          }

          attr = (XmlAttribute)value.Attributes.GetNamedItem("SelectionBackColor");
          if (attr != null) {
            color = int.Parse(attr.Value);
            DefaultCellStyle.SelectionBackColor = color == 0 ? Color.Empty : Color.FromArgb(color);
          }
          attr = (XmlAttribute)value.Attributes.GetNamedItem("SelectionForeColor");
          if (attr != null) {
            color = int.Parse(attr.Value);
            DefaultCellStyle.SelectionForeColor = color == 0 ? Color.Empty : Color.FromArgb(color);
          }

          attr = (XmlAttribute)value.Attributes.GetNamedItem("GridColor");
          if (attr != null) {
            color = int.Parse(attr.Value);
            GridColor = color == 0 ? Color.Empty : Color.FromArgb(color);
          }
          attr = (XmlAttribute)value.Attributes.GetNamedItem("BackgroundColor");
          if (attr != null) {
            color = int.Parse(attr.Value);
            BackgroundColor = color == 0 ? Color.Empty : Color.FromArgb(color);
          }
          attr = (XmlAttribute)value.Attributes.GetNamedItem("ValueUpBackColor");
          if (attr != null) {
            color = int.Parse(attr.Value);
            ValueUpBackColor = color == 0 ? Color.Empty : Color.FromArgb(color);
          }
          attr = (XmlAttribute)value.Attributes.GetNamedItem("ValueUpForeColor");
          if (attr != null) {
            color = int.Parse(attr.Value);
            ValueUpForeColor = color == 0 ? Color.Empty : Color.FromArgb(color);
          }
          attr = (XmlAttribute)value.Attributes.GetNamedItem("ValueDownBackColor");
          if (attr != null) {
            color = int.Parse(attr.Value);
            ValueDownBackColor = color == 0 ? Color.Empty : Color.FromArgb(color);
          }
          attr = (XmlAttribute)value.Attributes.GetNamedItem("ValueDownForeColor");
          if (attr != null) {
            color = int.Parse(attr.Value);
            ValueDownForeColor = color == 0 ? Color.Empty : Color.FromArgb(color);
          }
          attr = (XmlAttribute)value.Attributes.GetNamedItem("ValueNoChangeForeColor");
          if (attr != null) {
            color = int.Parse(attr.Value);
            ValueNoChangeForeColor = color == 0 ? Color.Empty : Color.FromArgb(color);
          }
          // The second child must be the columns element.
          XmlNode columnsNode = value.ChildNodes[1];
          XmlNodeList columnNodes = columnsNode.ChildNodes;
          DataGridViewColumn column;
          string name;
          // Columns are matched by Name, so saved settings follow a column even when its position
          // changes.
          foreach (XmlNode columnNode in columnNodes) {
            name = columnNode.Attributes["Name"].Value;
            // The first unknown column name stops the loop; later saved columns are not applied.
            if (!Columns.Contains(name))
              break;
            column = Columns[name];
            attr = (XmlAttribute)columnNode.Attributes.GetNamedItem("Renamed");
            // Header text is restored only for renamed columns, so unrenamed columns keep their
            // current text.
            if (attr != null && column is AdvancedDataGridViewTextBoxColumn) {
              ((AdvancedDataGridViewTextBoxColumn)column).Renamed = true;
              attr = (XmlAttribute)columnNode.Attributes.GetNamedItem("HeaderText");
              if (attr != null)
                column.HeaderText = attr.Value;
            }
            attr = (XmlAttribute)columnNode.Attributes.GetNamedItem("Width");
            if (attr != null)
              column.Width = int.Parse(attr.Value);

            attr = (XmlAttribute)columnNode.Attributes.GetNamedItem("FillWeight");
            if (attr != null && CommonLib.Utils.TryParseFloat(attr.Value, ref val))
              column.FillWeight = val;

            attr = (XmlAttribute)columnNode.Attributes.GetNamedItem("Visible");
            if (attr != null)
              column.Visible = bool.Parse(attr.Value);

            attr = (XmlAttribute)columnNode.Attributes.GetNamedItem("DisplayIndex");
            if (attr != null)
              column.DisplayIndex = int.Parse(attr.Value);

            attr = (XmlAttribute)columnNode.Attributes.GetNamedItem("Resizable");
            if (attr != null)
              column.Resizable = (DataGridViewTriState)int.Parse(attr.Value);

            attr = (XmlAttribute)columnNode.Attributes.GetNamedItem("Alignment");
            if (attr != null)
              column.DefaultCellStyle.Alignment = (DataGridViewContentAlignment)int.Parse(attr.Value);

            attr = (XmlAttribute)columnNode.Attributes.GetNamedItem("WrapMode");
            if (attr != null)
              column.DefaultCellStyle.WrapMode = (DataGridViewTriState)int.Parse(attr.Value);

            attr = (XmlAttribute)columnNode.Attributes.GetNamedItem("AllowGrouping");
            if (attr != null) {
              ((AdvancedDataGridViewTextBoxColumn)column).AllowGrouping = bool.Parse(attr.Value);
            }

            // Positional: child 0 is the cell font, child 1 the header font, child 2 the total
            // font, child 3 the significant-value font.
            childNode = columnNode.ChildNodes[0];
            if (childNode.Attributes.Count > 0) {
              string fontFamily = childNode.Attributes["FontFamily"].Value;
              float fontSize = 8;
              if (CommonLib.Utils.TryParseFloat(childNode.Attributes["Size"].Value, ref val))
                fontSize = val;

              FontStyle style = (FontStyle)int.Parse(childNode.Attributes["Style"].Value);
              column.DefaultCellStyle.Font = new Font(fontFamily, fontSize, style);
            }
            attr = (XmlAttribute)columnNode.Attributes.GetNamedItem("BackColor");
            if (attr != null) {
              color = int.Parse(attr.Value);
              column.DefaultCellStyle.BackColor = color == 0 ? Color.Empty : Color.FromArgb(color);
            }
            attr = (XmlAttribute)columnNode.Attributes.GetNamedItem("ForeColor");
            if (attr != null) {
              color = int.Parse(attr.Value);
              column.DefaultCellStyle.ForeColor = color == 0 ? Color.Empty : Color.FromArgb(color);
            }
            attr = (XmlAttribute)columnNode.Attributes.GetNamedItem("SelectionBackColor");
            if (attr != null) {
              color = int.Parse(attr.Value);
              column.DefaultCellStyle.SelectionBackColor = color == 0 ? Color.Empty : Color.FromArgb(color);
            }
            attr = (XmlAttribute)columnNode.Attributes.GetNamedItem("SelectionForeColor");
            if (attr != null) {
              color = int.Parse(attr.Value);
              column.DefaultCellStyle.SelectionForeColor = color == 0 ? Color.Empty : Color.FromArgb(color);
            }
            // The header font is the second child.
            childNode = columnNode.ChildNodes[1];
            if (childNode.Attributes.Count > 0) {
              string fontFamily = childNode.Attributes["FontFamily"].Value;
              float fontSize = 8;
              if (CommonLib.Utils.TryParseFloat(childNode.Attributes["Size"].Value, ref val))
                fontSize = val;

              FontStyle style = (FontStyle)int.Parse(childNode.Attributes["Style"].Value);
              column.HeaderCell.Style.Font = new Font(fontFamily, fontSize, style);
            }

            attr = (XmlAttribute)columnNode.Attributes.GetNamedItem("HeaderAlignment");
            if (attr != null)
              column.HeaderCell.Style.Alignment = (DataGridViewContentAlignment)int.Parse(attr.Value);
            attr = (XmlAttribute)columnNode.Attributes.GetNamedItem("HeaderBackColor");
            if (attr != null) {
              color = int.Parse(attr.Value);
              column.HeaderCell.Style.BackColor = color == 0 ? Color.Empty : Color.FromArgb(color);
            }
            attr = (XmlAttribute)columnNode.Attributes.GetNamedItem("HeaderForeColor");
            if (attr != null) {
              color = int.Parse(attr.Value);
              column.HeaderCell.Style.ForeColor = color == 0 ? Color.Empty : Color.FromArgb(color);
            }
            if (column is AdvancedDataGridViewTextBoxColumn) {
              AdvancedDataGridViewTextBoxColumn advColumn = (AdvancedDataGridViewTextBoxColumn)column;

              attr = (XmlAttribute)columnNode.Attributes.GetNamedItem("ShowTotal");
              if (attr != null)
                advColumn.ShowTotal = bool.Parse(attr.Value);
              // The total font is the third child, present only for advanced columns.
              childNode = columnNode.ChildNodes[2];
              if (childNode.Attributes.Count > 0) {
                string fontFamily = childNode.Attributes["FontFamily"].Value;
                float fontSize = 8;
                if (CommonLib.Utils.TryParseFloat(childNode.Attributes["Size"].Value, ref val))
                  fontSize = val;

                FontStyle style = (FontStyle)int.Parse(childNode.Attributes["Style"].Value);
                advColumn.TotalFont = new Font(fontFamily, fontSize, style);
              }

              attr = (XmlAttribute)columnNode.Attributes.GetNamedItem("TotalType");
              if (attr != null)
                advColumn.TotalType = (AdvancedDataGridViewTextBoxColumnTotalType)int.Parse(attr.Value);
              attr = (XmlAttribute)columnNode.Attributes.GetNamedItem("TotalAlignment");
              if (attr != null)
                advColumn.TotalAlignment = (DataGridViewContentAlignment)int.Parse(attr.Value);
              attr = (XmlAttribute)columnNode.Attributes.GetNamedItem("TotalText");
              if (attr != null)
                advColumn.TotalText = attr.Value;
              attr = (XmlAttribute)columnNode.Attributes.GetNamedItem("TotalBackColor");
              if (attr != null) {
                color = int.Parse(attr.Value);
                advColumn.TotalBackColor = color == 0 ? Color.Empty : Color.FromArgb(color);
              }
              attr = (XmlAttribute)columnNode.Attributes.GetNamedItem("TotalForeColor");
              if (attr != null) {
                color = int.Parse(attr.Value);
                advColumn.TotalForeColor = color == 0 ? Color.Empty : Color.FromArgb(color);
              }
              attr = (XmlAttribute)columnNode.Attributes.GetNamedItem("ShowTotalGroup1");
              if (attr != null)
                advColumn.showTotalGroup[0] = bool.Parse(attr.Value);
              attr = (XmlAttribute)columnNode.Attributes.GetNamedItem("ShowTotalGroup2");
              if (attr != null)
                advColumn.showTotalGroup[1] = bool.Parse(attr.Value);
              attr = (XmlAttribute)columnNode.Attributes.GetNamedItem("ShowTotalGroup3");
              if (attr != null)
                advColumn.showTotalGroup[2] = bool.Parse(attr.Value);
              // Runs for each advanced column so the total row follows settings loaded so far.
              ApplyTotalProperties();
              attr = (XmlAttribute)columnNode.Attributes.GetNamedItem("ViewMode");
              if (attr != null)
                advColumn.ViewMode = (AdvancedDataGridViewTextBoxColumnViewModes)int.Parse(attr.Value);
              attr = (XmlAttribute)columnNode.Attributes.GetNamedItem("BarType");
              if (attr != null)
                advColumn.BarType = (AdvancedDataGridViewTextBoxColumnViewModeBarType)int.Parse(attr.Value);
              attr = (XmlAttribute)columnNode.Attributes.GetNamedItem("RelativeValue");
              if (attr != null)
                advColumn.BarTypeRelativeValue = double.Parse(attr.Value);
              attr = (XmlAttribute)columnNode.Attributes.GetNamedItem("RelativeColumn");
              if (attr != null)
                advColumn.BarTypeRelativeColumn = int.Parse(attr.Value);
              attr = (XmlAttribute)columnNode.Attributes.GetNamedItem("GraphicCapacity");
              if (attr != null)
                advColumn.GraphicCapacity = int.Parse(attr.Value);
              attr = (XmlAttribute)columnNode.Attributes.GetNamedItem("ColouringMode");
              if (attr != null)
                advColumn.ColouringMode = (ColouringModes)int.Parse(attr.Value);
            }

            if (column is AdvancedDataGridViewTextBoxColumn) {
              AdvancedDataGridViewTextBoxColumn advColumn = (AdvancedDataGridViewTextBoxColumn)column;

              attr = (XmlAttribute)columnNode.Attributes.GetNamedItem("FormatPrice");
              if (attr != null)
                advColumn.FormatPrice = bool.Parse(attr.Value);

              // The significant-value font is the fourth child.
              childNode = columnNode.ChildNodes[3];
              if (childNode.Attributes.Count > 0) {
                string fontFamily = childNode.Attributes["FontFamily"].Value;
                float fontSize = 8;
                if (CommonLib.Utils.TryParseFloat(childNode.Attributes["Size"].Value, ref val))
                  fontSize = val;

                FontStyle style = (FontStyle)int.Parse(childNode.Attributes["Style"].Value);
                advColumn.SignificantValueFont = new Font(fontFamily, fontSize, style);
              }

              attr = (XmlAttribute)columnNode.Attributes.GetNamedItem("SignificantValueColor");
              if (attr != null) {
                color = int.Parse(attr.Value);
                advColumn.SignificantValueColor = color == 0 ? Color.Empty : Color.FromArgb(color);
              }
            }
          }
          // Grouping is looked up by name; parse errors are ignored and indices are taken as
          // saved, without range checks.
          try {
            for (int i = 0; i < value.ChildNodes.Count; i++) {

              if (value.ChildNodes[i].Name == "groupsInfo") {
                if (value.ChildNodes[i].Attributes["first"] != null)
                  groupsInfo.GroupIndex[0] = int.Parse(value.ChildNodes[i].Attributes["first"].Value);
                if (value.ChildNodes[i].Attributes["second"] != null)
                  groupsInfo.GroupIndex[1] = int.Parse(value.ChildNodes[i].Attributes["second"].Value);
                if (value.ChildNodes[i].Attributes["third"] != null)
                  groupsInfo.GroupIndex[2] = int.Parse(value.ChildNodes[i].Attributes["third"].Value);
                if (value.ChildNodes[i].Attributes["firstDirection"] != null)
                  groupsInfo.GroupIndexDirection[0] = int.Parse(value.ChildNodes[i].Attributes["firstDirection"].Value);
                if (value.ChildNodes[i].Attributes["secondDirection"] != null)
                  groupsInfo.GroupIndexDirection[1] = int.Parse(value.ChildNodes[i].Attributes["secondDirection"].Value);
                if (value.ChildNodes[i].Attributes["thirdDirection"] != null)
                  groupsInfo.GroupIndexDirection[2] = int.Parse(value.ChildNodes[i].Attributes["thirdDirection"].Value);
                break;
              }

            }
          } catch { }
        } catch (Exception ex) {
          Utils.log("AdvancedDataGridView::XMLSettings::Set = " + ex.Message);
        } finally {
          // Runs even after an error, so the saved fill mode is applied last, after widths.
          attr = (XmlAttribute)value.Attributes.GetNamedItem("AutoShrink");
          if (attr != null)
            AutoShrink = bool.Parse(attr.Value);
        }
      }
    }

    /// <summary>
    /// Selects the base grid's new-row placeholder when it exists; NewRowIndex is -1 unless the
    /// base grid's AllowUserToAddRows is on.
    /// </summary>
    internal bool SelectNewRow() {
      if (this.NewRowIndex > -1) {
        this.SetSelectedRowCore(NewRowIndex, true);
        return true;
      }

      return false;
    }

    //-- вписать таблицу в окно.
    public void IntellectTableSizing() {
      // Three passes: size columns to their content, copy those widths into fill weights, then
      // switch to fill, so columns share the width in proportion to their content.
      for (int i = 0; i < Columns.Count; i++) {
        Columns[i].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCellsExceptHeader;
      }
      // Example: content widths 50 and 150 become weights 50 and 150, a 1:3 split of the available
      // width.
      for (int i = 0; i < Columns.Count; i++) {
        Columns[i].FillWeight = Columns[i].Width;
      }
      // Fill must come last, after the weights are set.
      for (int i = 0; i < Columns.Count; i++) {
        Columns[i].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
      }
    }

    /// <summary>
    /// The flag is set before the base disposes so row removals during disposal do not recreate the
    /// total row.
    /// </summary>
    protected override void Dispose(bool disposing) {
      startDisposing = true;
      base.Dispose(disposing);

      parentSelectedTable = null;
    }

    private class GroupTreeNode {
      public GroupDataGridViewRow groupRow;
      public Dictionary<string, GroupTreeNode> childNodes = new Dictionary<string, GroupTreeNode>();
    }

    /// <summary>
    /// Сравнение строк с учетом группировок и сортировки по нескольким колонкам
    /// </summary>
    public class MultyColumnComparer : IComparer {
      /// <summary>
      /// Must be assigned before the first Compare; the grid's constructor gives it the grid's
      /// instance.
      /// </summary>
      public GroupsInfo groupsInfo;
      /// <summary>
      /// Column indices in priority order: the first decides, later ones break ties.
      /// </summary>
      public List<int> columnSortOrder = new List<int>();
      /// <summary>
      /// Column index to boxed int, 1 for ascending and -1 for descending; multiplied into each
      /// comparison result.
      /// </summary>
      private Hashtable sortDirections = new Hashtable();
      /// <summary>
      /// Column index to the rule that selects text, number or date comparison.
      /// </summary>
      private Hashtable sortRules = new Hashtable();
      /// <summary>
      /// True when the last entry came from a plain header click; the next AddTempColumnToSortOrder
      /// replaces that entry.
      /// </summary>
      private bool tempColumnAdded;

      /// <summary>
      /// Empties all three tables together, so no column keeps a direction or rule without a place
      /// in the order.
      /// </summary>
      public void ClearColumnSortOrder() {
        columnSortOrder.Clear();
        sortDirections.Clear();
        sortRules.Clear();
        tempColumnAdded = false;
      }

      /// <summary>
      /// -1 when a single column is sorted, so position numbers appear only for multi-column sorts.
      /// </summary>
      public int GetColumnIndexInSortOrder(int columnIndex) {
        if (columnSortOrder.Count == 1)
          return -1;
        return columnSortOrder.IndexOf(columnIndex);
      }

      public bool IsOnlyColumnInSortOrder(int columnIndex) {
        return columnSortOrder.Count == 1 && columnSortOrder[0] == columnIndex;
      }

      public void InvertSortOrderForColumn(int columnIndex) {
        if (sortDirections.Contains(columnIndex))
          sortDirections[columnIndex] = (int)sortDirections[columnIndex] * -1;
      }

      /// <summary>
      /// A stored 1 is Ascending, any other stored value Descending, and an absent column None.
      /// </summary>
      public SortOrder GetSortOrderForColumn(int columnIndex) {
        if (sortDirections.Contains(columnIndex)) {
          if ((int)sortDirections[columnIndex] != 1)
            return SortOrder.Descending;
          return SortOrder.Ascending;
        }
        return SortOrder.None;
      }

      /// <summary>
      /// Toggles the column: a column already present is removed with its direction and rule; a new
      /// one is appended, ascending.
      /// </summary>
      public void AddColumnToSortOrder(int columnIndex, AdvancedDataGridViewTextBoxColumnSortRule sortRule) {
        if (columnSortOrder.Contains(columnIndex)) {
          columnSortOrder.Remove(columnIndex);
          sortDirections.Remove(columnIndex);
          sortRules.Remove(columnIndex);
          return;
        }
        columnSortOrder.Add(columnIndex);
        sortDirections.Add(columnIndex, 1);
        sortRules.Add(columnIndex, sortRule);
        tempColumnAdded = false;
      }

      /// <summary>
      /// One "column_sort" element per sorted column with index, direction (1 or -1) and the rule
      /// as an integer.
      /// </summary>
      public XmlElement xmlSettings {
        get {
          XmlElement xmlSorting = XmlSaverLoader.XMLCreator.CreateElement("table_sorting");
          foreach (DictionaryEntry entry in sortDirections) {
            XmlElement xmlColumn = XmlSaverLoader.XMLCreator.CreateElement("column_sort");
            xmlColumn.SetAttribute("index", entry.Key.ToString());
            xmlColumn.SetAttribute("direction", entry.Value.ToString());
            xmlColumn.SetAttribute("sort_rule", ((int)sortRules[entry.Key]).ToString());
            xmlSorting.AppendChild(xmlColumn);
          }
          return xmlSorting;
        }
        set {
          try {
            ClearColumnSortOrder();
            // Children are read last to first, and each is appended to the priority order in that
            // sequence.
            for (int i = value.ChildNodes.Count - 1; i >= 0; i--) {
              int columnIndex = int.Parse(value.ChildNodes[i].Attributes["index"].Value);
              columnSortOrder.Add(columnIndex);
              sortDirections.Add(columnIndex, int.Parse(value.ChildNodes[i].Attributes["direction"].Value));
              sortRules.Add(columnIndex, (AdvancedDataGridViewTextBoxColumnSortRule)int.Parse(value.ChildNodes[i].Attributes["sort_rule"].Value));
            }
            tempColumnAdded = false;
          } catch {
            Utils.log("AdvancedDataGridView::MultyColumnComarer::XMLSettings::Ошибка при загрузке настроек сортировки");
          }
        }
      }

      /// <summary>
      /// Replaces the previous temporary column, the last entry, before appending this one
      /// ascending. The column must not already be in the order, since Hashtable.Add throws
      /// ArgumentException for a duplicate key.
      /// </summary>
      public void AddTempColumnToSortOrder(int columnIndex, AdvancedDataGridViewTextBoxColumnSortRule sortRule) {
        if (tempColumnAdded) {
          try {
            int lastIndex = columnSortOrder[columnSortOrder.Count - 1];
            columnSortOrder.Remove(lastIndex);
            sortDirections.Remove(lastIndex);
            sortRules.Remove(lastIndex);
          } catch { }
        }
        columnSortOrder.Add(columnIndex);
        sortDirections.Add(columnIndex, 1);
        sortRules.Add(columnIndex, sortRule);
        tempColumnAdded = true;
      }

      /// <summary>
      /// The same key as the grid's getGroupKey, except that a missing value gives "" instead of no
      /// key.
      /// </summary>
      private static string getGroupText(DataGridViewRow row, int columnIndex) {
        if (row.Cells[columnIndex].Tag is TagInfo)
          return ((TagInfo)row.Cells[columnIndex].Tag).FormatedValue;
        if (row.Cells[columnIndex].Value != null)
          return row.Cells[columnIndex].Value.ToString();
        return "";
      }

      /// <summary>
      /// Orders rows: the total row after all others, then group text level by level, then the sort
      /// columns in priority order. Any exception shows a message box and counts as equal.
      /// </summary>
      public int Compare(object x, object y) {
        try {
          DataGridViewRow row1 = (DataGridViewRow)x;
          DataGridViewRow row2 = (DataGridViewRow)y;

          // строка итогов всегда внизу
          if (row1 is TotalDataGridViewRow)
            return 1;
          // Checked after row1, so when both are total rows row1 goes after.
          if (row2 is TotalDataGridViewRow)
            return -1;

          int result = 0;
          GroupDataGridViewRow group1 = row1 as GroupDataGridViewRow;
          GroupDataGridViewRow group2 = row2 as GroupDataGridViewRow;

          // Group columns come first so all rows of a group, and its header, stay together.
          if (groupsInfo.IsGrouped) {
            for (int level = 0; level < groupsInfo.GroupLevel; level++) {
              int columnIndex = groupsInfo.GroupIndex[level];
              // Culture-aware string comparison of the group texts; the first level that differs
              // decides.
              result = string.Compare(getGroupText(row1, columnIndex), getGroupText(row2, columnIndex));
              if (result != 0) {
                // A header one level up has no text in the deeper group column, which compares
                // lower, so it sorts before its sub-groups; the direction is not applied to such
                // comparisons, keeping the parent above them even when the level is descending.
                bool parentGroup = false;
                if (level == 1)
                  parentGroup = (group1 != null && group1.groupLevel == 0) || (group2 != null && group2.groupLevel == 0);
                else if (level == 2)
                  parentGroup = (group1 != null && group1.groupLevel == 1) || (group2 != null && group2.groupLevel == 1);

                // Otherwise the level's direction applies: with -1 at level 0, group "B" comes
                // before "A".
                if (!parentGroup)
                  result *= groupsInfo.GroupIndexDirection[level];
                return result;
              }
            }
          }

          // Equal on all group columns, including a header against its own rows: the sort columns
          // decide, and a header's empty values sort before data.
          foreach (int columnIndex in columnSortOrder) {
            // Nulls are handled first, and they sort before non-null values whatever the
            // direction.
            if (!compareNulls(row1.Cells[columnIndex].Value, row2.Cells[columnIndex].Value, out result)) {
              switch ((AdvancedDataGridViewTextBoxColumnSortRule)sortRules[columnIndex]) {
                case AdvancedDataGridViewTextBoxColumnSortRule.Text:
                  // Text rule: culture-aware string comparison of the values' text.
                  result = string.Compare(row1.Cells[columnIndex].Value.ToString(), row2.Cells[columnIndex].Value.ToString()) * (int)sortDirections[columnIndex];
                  break;
                case AdvancedDataGridViewTextBoxColumnSortRule.Numeric: {
                    // Numeric columns are converted to double, so cells holding an int or float
                    // compare by value.
                    double value1 = Convert.ToDouble(row1.Cells[columnIndex].Value);
                    double value2 = Convert.ToDouble(row2.Cells[columnIndex].Value);
                    if (value1 > value2)
                      result = 1;
                    else if (value1 < value2)
                      result = -1;
                    else
                      result = 0;
                    result *= (int)sortDirections[columnIndex];
                  }
                  break;
                // Date rule: values must be DateTime; a failed cast makes the whole comparison 0.
                case AdvancedDataGridViewTextBoxColumnSortRule.Data:
                  try {
                    result = DateTime.Compare((DateTime)row1.Cells[columnIndex].Value, (DateTime)row2.Cells[columnIndex].Value) * (int)sortDirections[columnIndex];
                  } catch (Exception) {
                    // Returns 0 outright, so later sort columns are not consulted.
                    return 0;
                  }
                  break;
              }
            }
            if (result != 0)
              return result;
          }
          return result;
        } catch (Exception ex) {
          // A message box appears for every failing comparison while sorting runs.
          MessageBox.Show(ex.Message);
          return 0;
        }
      }

      /// <summary>
      /// Returns true when at least one value is null and sets the result: both null are equal and
      /// a single null is less; otherwise false with result 0.
      /// </summary>
      private bool compareNulls(object value1, object value2, out int result) {
        if (value1 == null && value2 == null) {
          result = 0;
          return true;
        }
        if (value1 == null) {
          result = -1;
          return true;
        }
        if (value2 == null) {
          result = 1;
          return true;
        }
        result = 0;
        return false;
      }

      public bool IsColumnInSortOrder(int columnIndex) {
        return columnSortOrder.Contains(columnIndex);
      }
    }
  }
}
