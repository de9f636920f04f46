/*
 * Exposes one DataGridViewColumn to a property grid as grouped, ordered, described properties, and
 * every setter writes straight into the live column. Most settings exist only on
 * AdvancedDataGridViewTextBoxColumn, so almost every accessor casts the wrapped column to that
 * type. A set of hidden int getters returns 1 or 0 from the column's current state, and the
 * PropertyValue attributes name these getters with the value "1". Several of these getters chain:
 * ViewMode and BarType decide whether the bar, relative-value and relative-column settings apply.
 * Total and price settings depend on ShowTotal and FormatPrice, and a static list of column names
 * turns stored column indexes into names.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using com.bravoro.zendetro.gui.element;
using PropertyGridUtils;
using ExternalComponents;
using App.Descriptions;

namespace com.bravoro.zendetro.gui.screen
{
	[TypeConverter(typeof(PropertySorter))]
	public class DataGridViewColumnWrapper : FilterablePropertyBase
	{
		/// <summary>
		/// The single column every accessor reads and writes. Changes made through the grid land on
		/// this column immediately, with no separate apply step.
		/// </summary>
		private DataGridViewColumn _Column;
		/// <summary>
		/// A name list shared by every wrapper. BarRelativeColumn uses positions in this list as
		/// the column indexes stored in BarTypeRelativeColumn, so the list order must match those
		/// indexes.
		/// </summary>
		private static List<string> _Columns;

		public int groupingLevel = 3;

		[Browsable(false)]
		public DataGridViewColumn Column {
			get { return _Column; }
		}

		public static List<string> Columns {
			get { return _Columns; }
			set { _Columns = value; }
		}

		public DataGridViewColumnWrapper(DataGridViewColumn column)
		{
			_Column = column;
		}

		[Browsable(false)]
		public int IsNumeric {
			get {
				try {
					// Returns 1 only when the column is an AdvancedDataGridViewTextBoxColumn whose
					// SortRule is Numeric. A plain column fails the cast, and a null column fails
					// on the member access; either exception is caught and gives 0. Most of the
					// other flags below require this one to be 1.
					return ((AdvancedDataGridViewTextBoxColumn)_Column).SortRule == AdvancedDataGridViewTextBoxColumnSortRule.Numeric ? 1 : 0;
				} catch (Exception e) {
					return 0;
				}
			}
		}

		#region Зависимости для CommonProperties

		//Для того что бы показывать/скрывать свойства в зависимости от того какая глубина группировки указана в настройках таблицы
		[Browsable(false)]
		public int IsVisibleGroupTotal1 {
			get {
				try {
					// Each threshold adds one level. For example, groupingLevel 2 gives 1 here and
					// for level II, but 0 for level III.
					return (groupingLevel > 0) ? 1 : 0;
				} catch (Exception e) {
					return 0;
				}
			}
		}

		[Browsable(false)]
		public int IsVisibleGroupTotal2 {
			get {
				try {
					return (groupingLevel > 1) ? 1 : 0;
				} catch (Exception e) {
					return 0;
				}
			}
		}

		[Browsable(false)]
		public int IsVisibleGroupTotal3 {
			get {
				try {
					return (groupingLevel > 2) ? 1 : 0;
				} catch (Exception e) {
					return 0;
				}
			}
		}

		[Browsable(false)]
		public int IsShowViewModeType {
			//Показывать ли свойство "Bar type" для столбца
			get {
				try {
					// Returns 1 only for a numeric column whose ViewMode is neither NumericOnly
					// nor Graphic. BarType, BarRelativeValue and BarRelativeColumn all depend on
					// this result, directly or through the next two flags.
					if ((IsNumeric != 1) || ((AdvancedDataGridViewTextBoxColumn)_Column).ViewMode == AdvancedDataGridViewTextBoxColumnViewModes.NumericOnly || ((AdvancedDataGridViewTextBoxColumn)_Column).ViewMode == AdvancedDataGridViewTextBoxColumnViewModes.Graphic) {
						return 0;
					} else {
						return 1;
					}
				} catch (Exception e) {
					return 0;
				}
			}
		}

		[Browsable(false)]
		public int IsShowBarType {
			//Показывать ли свойство "Relative value"
			get {
				try {
					// Builds on IsShowViewModeType and also excludes the AbsolutelyColumn and
					// RelativeColumn bar types. Any other bar type enables the relative-value
					// setting.
					if (IsShowViewModeType != 1 || ((AdvancedDataGridViewTextBoxColumn)_Column).BarType == AdvancedDataGridViewTextBoxColumnViewModeBarType.AbsolutelyColumn || ((AdvancedDataGridViewTextBoxColumn)_Column).BarType == AdvancedDataGridViewTextBoxColumnViewModeBarType.RelativeColumn) {
						return 0;
					} else {
						return 1;
					}
				} catch (Exception e) {
					return 0;
				}
			}
		}

		[Browsable(false)]
		public int IsShowGraphicCapacity {
			//Показывать ли свойства "Graphic capacity"
			get {
				try {
					// Returns 1 exactly when ViewMode is Graphic on a numeric column. This is the
					// one case IsShowViewModeType rules out, so "Bar type" and "Graphic capacity"
					// are never enabled together.
					if ((IsNumeric == 1) && ((AdvancedDataGridViewTextBoxColumn)_Column).ViewMode == AdvancedDataGridViewTextBoxColumnViewModes.Graphic) {
						return 1;
					} else {
						return 0;
					}
				} catch (Exception e) {
					return 0;
				}
			}
		}

		[Browsable(false)]
		public int IsShowBarTypeColumn {
			//Показывать ли свойство "Relative column"
			get {
				try {
					// Returns 1 only when the bar settings apply and BarType is exactly
					// RelativeColumn. This makes it the complement of the RelativeColumn case in
					// IsShowBarType.
					if (IsShowViewModeType != 1 || ((AdvancedDataGridViewTextBoxColumn)_Column).BarType != AdvancedDataGridViewTextBoxColumnViewModeBarType.RelativeColumn) {
						return 0;
					} else {
						return 1;
					}
				} catch (Exception e) {
					return 0;
				}
			}
		}

		#endregion

		#region 1. General
		
		[Category("1. General")]
		[DisplayName("Header")]
		[Description("Text displayed in the column header.")]
		[PropertyOrder(10)]
		public string HeaderText {
			get { return _Column.HeaderText; }
			set { _Column.HeaderText = value; }
		}

		[Category("1. General")]
		[DisplayName("Resizable")]
		[Description("When set to True, the column width can be changed manually.")]
		[PropertyOrder(30)]
		public DataGridViewTriState Resizable {
			get { return _Column.Resizable; }
			set { _Column.Resizable = value; }
		}

		[Category("1. General")]
		[DisplayName("Font")]
		[Description("The font for column values.")]
		[PropertyOrder(80)]
		public Font Font {
			// This is the column's own cell-style font; per WinForms cell-style rules it is null
			// when the font is inherited from the grid.
			get { return _Column.DefaultCellStyle.Font; }
			set { _Column.DefaultCellStyle.Font = value; }
		}

		[Category("1. General")]
		[DisplayName("View mode")]
		[Description("Specifies whether the value must be shown as a numeric value, a horizontal bar, or both.")]
		[PropertyOrder(90)]
		[TypeConverter(typeof(DescriptionEnumConverter))]
		[PropertyValue("IsNumeric", "1")]
		public AdvancedDataGridViewTextBoxColumnViewModes ViewMode {
			get {
				try {
					// For columns of another type, the cast exception is replaced with a generic
					// Exception whose message says the column type does not support display modes.
					// The later getters in this file follow the same pattern.
					return ((AdvancedDataGridViewTextBoxColumn)_Column).ViewMode;
				} catch (Exception e) {
					throw new Exception("Данный тип колонок не поддерживает режимы отображения данных");
				}
			}
			// Setters do not catch, so setting on a plain column raises the cast exception
			// unchanged.
			set {
				((AdvancedDataGridViewTextBoxColumn)_Column).ViewMode = value;
			}
		}

		[Category("1. General")]
		[DisplayName("Bar type")]
		[Description("When set to Absolute, the full-length bar corresponds to the highest value in the column. When set to Relative, you need to provide a value that will correspond to the full-length bar.")]
		[PropertyOrder(95)]
		[PropertyValue("IsShowViewModeType", "1")]
		public AdvancedDataGridViewTextBoxColumnViewModeBarType BarType {
			get {
				try {
					return ((AdvancedDataGridViewTextBoxColumn)_Column).BarType;
				} catch (Exception e) {
					throw new Exception("Данный тип колонок не поддерживает режимы отображения данных");
				}
			}
			set {
				((AdvancedDataGridViewTextBoxColumn)_Column).BarType = value;
			}
		}

		/// <summary>
		/// This property shares PropertyOrder 95 with Bar type, but the two flags gating them never
		/// both return 1.
		/// </summary>
		[Category("1. General")]
		[DisplayName("Graphic capacity")]
		[Description("")]
		[PropertyOrder(95)]
		[PropertyValue("IsShowGraphicCapacity", "1")]
		public int GraphicCapacity {
			get {
				try {
					return ((AdvancedDataGridViewTextBoxColumn)_Column).GraphicCapacity;
				} catch (Exception e) {
					throw new Exception("Данный тип колонок не поддерживает режимы отображения данных");
				}
			}
			set {
				((AdvancedDataGridViewTextBoxColumn)_Column).GraphicCapacity = value;
			}
		}

		[Category("1. General")]
		[DisplayName("Relative value")]
		[Description("The numeric value representing the full-length bar.")]
		[PropertyOrder(96)]
		[PropertyValue("IsShowBarType", "1")]
		public double BarRelativeValue {
			get {
				try {
					return ((AdvancedDataGridViewTextBoxColumn)_Column).BarTypeRelativeValue;
				} catch (Exception e) {
					throw new Exception("Данный тип колонок не поддерживает режимы отображения данных");
				}
			}
			set {
				((AdvancedDataGridViewTextBoxColumn)_Column).BarTypeRelativeValue = value;
			}
		}

		[Category("1. General")]
		[DisplayName("Relative column")]
		[Description("The column representing the full-length bar.")]
		[PropertyOrder(97)]
		[PropertyValue("IsShowBarTypeColumn", "1")]
		[TypeConverter(typeof(StandardListConverter))]
		public string BarRelativeColumn {
			get {
				try {
					// Uses the stored index to look up a name in the shared Columns list. An index
					// outside the list, or an unset list, ends up as the generic "not supported"
					// exception.
					return _Columns[((AdvancedDataGridViewTextBoxColumn)_Column).BarTypeRelativeColumn].ToString();
				} catch (Exception e) {
					throw new Exception("Данный тип колонок не поддерживает режимы отображения данных");
				}
			}
			// Stores the position of the first matching name, so duplicate names always resolve to
			// the earliest one. A name absent from the list stores -1.
			set {
				((AdvancedDataGridViewTextBoxColumn)_Column).BarTypeRelativeColumn = (_Columns.IndexOf(value));
			}
		}

		[Category("1. General")]
		[DisplayName("Coloring mode")]
		[Description("When set to None, the cells use a static background color. When set to By difference, the cells highlight on the difference from the previous value. When set to By sign, the highlight color depends on whether the value is negative or positive.")]
		[PropertyOrder(98)]
		[PropertyValue("IsNumeric", "1")]
		[TypeConverter(typeof(DescriptionEnumConverter))]
		public ColouringModes ColouringMode {
			get {
				try {
					// Shown only for numeric columns, like ViewMode. The coloring mode does not
					// affect any of the visibility flags.
					return ((AdvancedDataGridViewTextBoxColumn)_Column).ColouringMode;
				} catch (Exception e) {
					throw new Exception("Данный тип колонок не поддерживает режимы раскраски данных");
				}
			}
			set {
				((AdvancedDataGridViewTextBoxColumn)_Column).ColouringMode = value;
			}
		}

		[Category("1. General")]
		[DisplayName("Alignment")]
		[Description("Specifies how the contents are aligned in the cells.")]
		[PropertyOrder(100)]
		public DataGridViewContentAlignment Aligment {
			// Alignment, wrap mode and the color properties below go through DefaultCellStyle, so
			// they apply to the column's ordinary cells and not to its header.
			get { return _Column.DefaultCellStyle.Alignment; }
			set { _Column.DefaultCellStyle.Alignment = value; }
		}

		[Category("1. General")]
		[DisplayName("Wrap mode")]
		[Description("When set to True, long cell contents are wrapped; otherwise, the portion of the contents that does not fit within the cell is hidden")]
		[PropertyOrder(110)]
		public DataGridViewTriState WrapMode {
			get { return _Column.DefaultCellStyle.WrapMode; }
			set { _Column.DefaultCellStyle.WrapMode = value; }
		}

		[Category("1. General")]
		[DisplayName("Allow grouping")]
		[Description("When set to True, you can group table entries by this column.")]
		[PropertyOrder(120)]
		public bool AllowGrouping {
			// Unlike its neighbours, this accessor has no try block. Both the getter and the
			// setter surface the raw cast exception for other column types.
			get { return ((AdvancedDataGridViewTextBoxColumn)_Column).AllowGrouping; }
			set { ((AdvancedDataGridViewTextBoxColumn)_Column).AllowGrouping = value; }
		}
		
		#endregion

		#region 2. Colors
		[Category("2. Colors")]
		[DisplayName("Background color")]
		[Description("Background color for static cells.")]
		[PropertyOrder(10)]
		public Color BackColor {
			get { return _Column.DefaultCellStyle.BackColor; }
			set { _Column.DefaultCellStyle.BackColor = value; }
		}

		[Category("2. Colors")]
		[DisplayName("Foreground color")]
		[Description("Foreground color (text color) for static cells.")]
		[PropertyOrder(20)]
		public Color ForeColor {
			get { return _Column.DefaultCellStyle.ForeColor; }
			set { _Column.DefaultCellStyle.ForeColor = value; }
		}

		[Category("2. Colors")]
		[DisplayName("Selection backcolor")]
		[Description("Background color for selected cells.")]
		[PropertyOrder(30)]
		public Color SelectionBackColor {
			get { return _Column.DefaultCellStyle.SelectionBackColor; }
			set { _Column.DefaultCellStyle.SelectionBackColor = value; }
		}

		[Category("2. Colors")]
		[DisplayName("Selection forecolor")]
		[Description("Foreground color (text color) for selected cells.")]
		[PropertyOrder(40)]
		public Color SelectionForeColor {
			get { return _Column.DefaultCellStyle.SelectionForeColor; }
			set { _Column.DefaultCellStyle.SelectionForeColor = value; }
		}
		#endregion

		#region 3. Header
		[Category("3. Header")]
		[DisplayName("Font")]
		[Description("Header text font.")]
		[PropertyOrder(20)]
		public Font HeaderFont {
			// The header properties use HeaderCell.Style, which is separate from DefaultCellStyle,
			// so header and body cells can differ in font, alignment and colors.
			get { return _Column.HeaderCell.Style.Font; }
			set { _Column.HeaderCell.Style.Font = value; }
		}

		[Category("3. Header")]
		[DisplayName("Alignment")]
		[Description("Specifies how the header text is aligned in the cell.")]
		[PropertyOrder(25)]
		public DataGridViewContentAlignment HeaderAlignment {
			get { return _Column.HeaderCell.Style.Alignment; }
			set { _Column.HeaderCell.Style.Alignment = value; }
		}

		[Category("3. Header")]
		[DisplayName("Background color")]
		[Description("Header cell background color.")]
		[PropertyOrder(30)]
		public Color HeaderBackColor {
			get { return _Column.HeaderCell.Style.BackColor; }
			set { _Column.HeaderCell.Style.BackColor = value; }
		}

		[Category("3. Header")]
		[DisplayName("Foreground color")]
		[Description("Header cell foreground color (text color).")]
		[PropertyOrder(40)]
		public Color TotalForeColor {
			// This property sets the header cell's text color. The total row's text color is
			// TotalForeCoor further down.
			get { return _Column.HeaderCell.Style.ForeColor; }
			set { _Column.HeaderCell.Style.ForeColor = value; }
		}
		#endregion

		#region 4. Total
		[Browsable(false)]
		public int IsShowTotalProperties {
			get {
				try {
					// Returns 1 only when the column is numeric and ShowTotal is on, which turns
					// on total type, text, font, alignment and colors together. Turning "Show
					// total" off therefore disables all six of those settings.
					if (IsNumeric != 1 || !((AdvancedDataGridViewTextBoxColumn)_Column).ShowTotal) {
						return 0;
					} else {
						return 1;
					}
				} catch (Exception e) {
					return 0;
				}
			}
		}

		[Category("4. Total")]
		[DisplayName("Show total")]
		[Description("When set to True,  the bottom-most row of the table shows the total of the column.")]
		[PropertyOrder(10)]
		[PropertyValue("IsNumeric", "1")]
		public bool TotalPresent {
			get {
				try {
					// This toggle is gated only by IsNumeric. The three group-total switches below
					// are gated only by groupingLevel, not by the column type.
					return ((AdvancedDataGridViewTextBoxColumn)_Column).ShowTotal;
				} catch (Exception e) {
					throw new Exception("Данный тип столбца не поддерживает тоталы");
				}
			}
			set {
				((AdvancedDataGridViewTextBoxColumn)_Column).ShowTotal = value;
			}
		}

		[Category("4. Total")]
		[DisplayName("Total for level I grouping")]
		[Description("When set to True, set first level grouping rows show the total of the column.")]
		[PropertyOrder(11)]
		[PropertyValue("IsVisibleGroupTotal1", "1")]
		public bool ShowTotalGroup1 {
			get {
				try {
					// ShowTotalGroup is indexed by level minus one: slots 0, 1 and 2 hold levels
					// I, II and III.
					return ((AdvancedDataGridViewTextBoxColumn)_Column).ShowTotalGroup[0];
				} catch (Exception e) {
					throw new Exception("Данный тип столбца не поддерживает тоталы");
				}
			}
			set {
				((AdvancedDataGridViewTextBoxColumn)_Column).ShowTotalGroup[0] = value;
			}
		}

		[Category("4. Total")]
		[DisplayName("Total for level II grouping")]
		[Description("When set to True, set second level grouping rows show the total of the column.")]
		[PropertyOrder(12)]
		[PropertyValue("IsVisibleGroupTotal2", "1")]
		public bool ShowTotalGroup2 {
			get {
				try {
					return ((AdvancedDataGridViewTextBoxColumn)_Column).ShowTotalGroup[1];
				} catch (Exception e) {
					throw new Exception("Данный тип столбца не поддерживает тоталы");
				}
			}
			set {
				((AdvancedDataGridViewTextBoxColumn)_Column).ShowTotalGroup[1] = value;
			}
		}

		[Category("4. Total")]
		[DisplayName("Total for level III grouping")]
		[Description("When set to True, set third level grouping rows show the total of the column.")]
		[PropertyOrder(13)]
		[PropertyValue("IsVisibleGroupTotal3", "1")]
		public bool ShowTotalGroup3 {
			get {
				try {
					return ((AdvancedDataGridViewTextBoxColumn)_Column).ShowTotalGroup[2];
				} catch (Exception e) {
					throw new Exception("Данный тип столбца не поддерживает тоталы");
				}
			}
			set {
				((AdvancedDataGridViewTextBoxColumn)_Column).ShowTotalGroup[2] = value;
			}
		}

		[Category("4. Total")]
		[DisplayName("Type")]
		[Description("Type of total to use.")]
		[PropertyOrder(18)]
		[PropertyValue("IsShowTotalProperties", "1")]
		[TypeConverter(typeof(DescriptionEnumConverter))]
		public AdvancedDataGridViewTextBoxColumnTotalType TotalType {
			get {
				try {
					// TotalType, TotalText, TotalFont and TotalAlignment pass straight through to
					// the column, and only take effect when ShowTotal is enabled on a numeric
					// column.
					return ((AdvancedDataGridViewTextBoxColumn)_Column).TotalType;
				} catch (Exception e) {
					throw new Exception("Данный тип столбца не поддерживает тоталы");
				}
			}
			set {
				((AdvancedDataGridViewTextBoxColumn)_Column).TotalType = value;
			}
		}

		[Category("4. Total")]
		[DisplayName("Text")]
		[Description("The label to display with the total.")]
		[PropertyOrder(19)]
		[PropertyValue("IsShowTotalProperties", "1")]
		public string TotalText {
			get {
				try {
					return ((AdvancedDataGridViewTextBoxColumn)_Column).TotalText;
				} catch (Exception e) {
					throw new Exception("Данный тип столбца не поддерживает тоталы");
				}
			}
			set {
				((AdvancedDataGridViewTextBoxColumn)_Column).TotalText = value;
			}
		}

		[Category("4. Total")]
		[DisplayName("Font")]
		[Description("Total cell font")]
		[PropertyOrder(20)]
		[PropertyValue("IsShowTotalProperties", "1")]
		public Font TotalFont {
			get {
				try {
					return ((AdvancedDataGridViewTextBoxColumn)_Column).TotalFont;
				} catch (Exception e) {
					throw new Exception("Данный тип столбца не поддерживает тоталы");
				}
			}
			set {
				((AdvancedDataGridViewTextBoxColumn)_Column).TotalFont = value;
			}
		}

		[Category("4. Total")]
		[DisplayName("Alignment")]
		[Description("Specifies how the total value is aligned in the cell.")]
		[PropertyOrder(25)]
		[PropertyValue("IsShowTotalProperties", "1")]
		public DataGridViewContentAlignment TotalAlignment {
			get {
				try {
					return ((AdvancedDataGridViewTextBoxColumn)_Column).TotalAlignment;
				} catch (Exception e) {
					throw new Exception("Данный тип столбца не поддерживает тоталы");
				}
			}
			set {
				((AdvancedDataGridViewTextBoxColumn)_Column).TotalAlignment = value;
			}
		}

		[Category("4. Total")]
		[DisplayName("Background color")]
		[Description("Total cell background color.")]
		[PropertyOrder(30)]
		[PropertyValue("IsShowTotalProperties", "1")]
		public Color TotalBackColor {
			get {
				try {
					return ((AdvancedDataGridViewTextBoxColumn)_Column).TotalBackColor;
				} catch (Exception e) {
					throw new Exception("Данный тип столбца не поддерживает тоталы");
				}
			}
			set {
				((AdvancedDataGridViewTextBoxColumn)_Column).TotalBackColor = value;
			}
		}

		[Category("4. Total")]
		[DisplayName("Foreground color")]
		[Description("Total cell foreground color (text color).")]
		[PropertyOrder(40)]
		[PropertyValue("IsShowTotalProperties", "1")]
		public Color TotalForeCoor {
			get {
				try {
					// Reads and writes the column's TotalForeColor, the text color of the total
					// cells.
					return ((AdvancedDataGridViewTextBoxColumn)_Column).TotalForeColor;
				} catch (Exception e) {
					throw new Exception("Данный тип столбца не поддерживает тоталы");
				}
			}
			set {
				((AdvancedDataGridViewTextBoxColumn)_Column).TotalForeColor = value;
			}
		}
		#endregion

		#region 5. Format price
		[Browsable(false)]
		public int IsShowFormatPriceProperties {
			get {
				try {
					// Mirrors IsShowTotalProperties: returns 1 only for a numeric column with
					// FormatPrice on. It enables the significant-value font and color.
					if (IsNumeric != 1 || !((AdvancedDataGridViewTextBoxColumn)_Column).FormatPrice) {
						return 0;
					} else {
						return 1;
					}
				} catch (Exception e) {
					return 0;
				}
			}
		}

		[Category("5. Format price")]
		[DisplayName("Format Price")]
		[Description("Use price formatting for cell.")]
		[PropertyOrder(100)]
		[PropertyValue("IsNumeric", "1")]
		public bool FormatPrice {
			get {
				try {
					// Switching this on for a numeric column also makes the two significant-value
					// settings below apply.
					return ((AdvancedDataGridViewTextBoxColumn)_Column).FormatPrice;
				} catch (Exception e) {
					throw new Exception("Данный тип столбца не поддерживает форматирование цены");
				}
			}
			set {
				((AdvancedDataGridViewTextBoxColumn)_Column).FormatPrice = value;
			}
		}

		[Category("5. Format price")]
		[DisplayName("Font")]
		[Description("Font for significant value of price.")]
		[PropertyOrder(110)]
		[PropertyValue("IsShowFormatPriceProperties", "1")]
		public Font SignificantValueFont {
			get {
				try {
					return ((AdvancedDataGridViewTextBoxColumn)_Column).SignificantValueFont;
				} catch (Exception e) {
					throw new Exception("Данный тип столбца не поддерживает тоталы");
				}
			}
			set {
				((AdvancedDataGridViewTextBoxColumn)_Column).SignificantValueFont = value;
			}
		}

		[Category("5. Format price")]
		[DisplayName("Color")]
		[Description("Color for significant value of price.")]
		[PropertyOrder(120)]
		[PropertyValue("IsShowFormatPriceProperties", "1")]
		public Color SignificantValueColor {
			get {
				try {
					return ((AdvancedDataGridViewTextBoxColumn)_Column).SignificantValueColor;
				} catch (Exception e) {
					throw new Exception("Данный тип столбца не поддерживает тоталы");
				}
			}
			set {
				((AdvancedDataGridViewTextBoxColumn)_Column).SignificantValueColor = value;
			}
		}
		#endregion


		public override string ToString()
		{
			// Uses the column's Name, not its HeaderText, as the wrapper's text form. Renaming the
			// header through HeaderText therefore does not change this string.
			return _Column.Name;
		}
	}
}
