/*
 * Holds the display settings for one table column: header key, width, type code, visibility,
 * grouping, view mode, font and total options. Every shorter constructor passes defaults down the
 * chain to the 11-argument one. The label and toolTip arguments are not stored; the Label and
 * ToolTip properties look their texts up from Header each time they are read, using Locale when it
 * is set. The constants give column-type names to SelectedTableNew's codes, and several names
 * share a single code.
 */
using System;
using System.Drawing;

namespace com.bravoro.zendetro.gui.element
{
    public class ColumnParams
    {
        /// <summary>
        /// Header also serves as the resource key for Label, and ToolTip uses it with ".descr"
        /// appended.
        /// </summary>
        public String Header = "";
        public Boolean ShowTotal;
        public int ColumnType;
        public int Width;
        public Boolean Visible = true;
        public Boolean AllowGrouping = true;

        /// <summary>
        /// Only the full constructor and the overload that takes viewMode set this; every other
        /// overload passes false.
        /// </summary>
        public Boolean Hidden;

        public AdvancedDataGridViewTextBoxColumnViewModes ViewMode;
        public Font Font;

        // Column types, as SelectedTableNew reads them (its COL_* constants).
        public const int STRING = SelectedTableNew.COL_DEFAULT;
        /// <summary>
        /// Aliases share values: STRING, STRING_COLUMN and ALIGN_LEFT are all COL_DEFAULT, and INT,
        /// INTEGER_COLUMN, ALIGN_RIGHT, ALIGN_DOUBLE and ALIGN_NUMERIC are all COL_SIMPLE_NUMERIC,
        /// so a stored ColumnType cannot show which alias was used.
        /// </summary>
        public const int INT = SelectedTableNew.COL_SIMPLE_NUMERIC;
        public const int BOOL = SelectedTableNew.COL_BOOLEAN;
        public const int STRING_COLUMN = SelectedTableNew.COL_DEFAULT;
        public const int PRICE_COLUMN = SelectedTableNew.COL_UPDOWN_NUMERIC;
        public const int PERCENT_COLUMN = SelectedTableNew.COL_MORELESS_NUMERIC;
        public const int INTEGER_COLUMN = SelectedTableNew.COL_SIMPLE_NUMERIC;
        public const int DATE_COLUMN = SelectedTableNew.COL_DATE_SORT;
        public const int TIME_COLUMN = SelectedTableNew.COL_TIME_SORT;
        public const int ICON_COLUMN = SelectedTableNew.COL_ARROWS;
        public const int ALIGN_LEFT = SelectedTableNew.COL_DEFAULT;
        public const int ALIGN_RIGHT = SelectedTableNew.COL_SIMPLE_NUMERIC;
        public const int ALIGN_DOUBLE = SelectedTableNew.COL_SIMPLE_NUMERIC;
        public const int ALIGN_NUMERIC = SelectedTableNew.COL_SIMPLE_NUMERIC;
        public const int ALIGN_TIME = SelectedTableNew.COL_TIME_SORT;

        /// <summary>
        /// Full constructor that every other overload ends in. label and toolTip are accepted but
        /// dropped, because Label and ToolTip are computed from Header.
        /// </summary>
        public ColumnParams(String header, String label, String toolTip,
            int width, int columnType, Boolean showTotal, Boolean visible, 
            Boolean allowGrouping, Boolean hidden, AdvancedDataGridViewTextBoxColumnViewModes viewMode, Font font) 
        {
            Header = header;
            ShowTotal = showTotal;
            ColumnType = columnType;
            Width = width;
            Visible = visible;
            Hidden = hidden;
            ViewMode = viewMode;
            this.Font = font;
            AllowGrouping = allowGrouping;
        }

        /// <summary>
        /// Defaults for the omitted arguments: not hidden, the Data view mode and no font.
        /// </summary>
        public ColumnParams(String header, String label, String toolTip,
            int width, int columnType, Boolean showTotal, Boolean visible, Boolean allowGrouping)
            : this(header, label, toolTip,
            width, columnType, showTotal, visible, allowGrouping, false, AdvancedDataGridViewTextBoxColumnViewModes.Data, null)
        {
        }

        /// <summary>
        /// Same as the full constructor with a null Font.
        /// </summary>
        public ColumnParams(String header, String label, String toolTip,
            int width, int columnType, Boolean showTotal, Boolean visible,
            Boolean allowGrouping, Boolean hidden, AdvancedDataGridViewTextBoxColumnViewModes viewMode)
            : this(header, label, toolTip, width, columnType, showTotal, visible, allowGrouping, hidden, viewMode, null)
        {
        }

        /// <summary>
        /// Sets allowGrouping to true, then continues through the 8-argument overload, which adds
        /// hidden false, Data mode and a null font.
        /// </summary>
        public ColumnParams(String header, String label, String toolTip,
            int width, int columnType, Boolean showTotal, Boolean visible)
            : this(header, label, toolTip, width, columnType, showTotal, visible, true)
        {
        }

        /// <summary>
        /// Both visible and allowGrouping become true; the rest follow the 8-argument defaults.
        /// </summary>
        public ColumnParams(String header, String label, String toolTip,
            int width, int columnType, Boolean showTotal)
            : this(header, label, toolTip, width, columnType, showTotal, true, true)
        {
        }

        public String Label
        {
            get
            {                
                // A null Locale means a lookup in the default resource language; otherwise the
                // lookup uses Locale. Header "inf.Price" returns whatever that key maps to.
                return ((Locale == null ? util.Resources.getResource(Header) : util.Resources.getResourceLang(Header, Locale)));
            }
        }

        public String ToolTip
        {
            get
            {
                // The key is Header plus ".descr", so Header "inf.Price" looks up
                // "inf.Price.descr".
                return ((Locale == null ? util.Resources.getResource(Header + ".descr") : util.Resources.getResourceLang(Header + ".descr", Locale)));
            }
        }

        public Boolean FormatPrice;
        /// <summary>
        /// Null by default, which sends both Label and ToolTip to the default-language lookup.
        /// </summary>
        public String Locale;
        //custom total string
        public String TotalText;
        /// <summary>
        /// Specifies whether this column needs to be included in the total. This property only applies to 
        /// columns that may be treated like a number, when performing summing operations (but may still be true
        /// for possible number columns that are treated like string, like decimal types)
        /// </summary>
        public AdvancedDataGridViewTextBoxColumnTotalType TotalType;
    }
}
