/*
 * Holds one row of a report table built from an XML element and serves it to the table view
 * through ITableItem. The constructor parses each child element's text according to the column's
 * type code, keeping the typed value, the translated raw text, the full double for float columns
 * and the element's attributes as link parameters. getColumnLabel turns the typed value back into
 * display text, compareTo orders two rows by one column, and GetLink and getEditable expose the
 * link attributes. Cell values never change after construction, and listener registration does
 * nothing.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using com.bravoro.zendetro.gui.element;
using com.bravoro.zendetro.util;
using App.Descriptions;

namespace com.bravoro.zendetro.cache
{
    public class TableRow : ITableItem
    {
        public const int TYPE_INTEGER = 0;

        public const int TYPE_FLOAT = 1;

        public const int TYPE_STRING = 2;

        public const int TYPE_DATE = 3;

        public const int TYPE_UNDEFINED = 4;

        /// <summary>
        /// Typed cell values by column: int, float, string or DateTime, as chosen by the column's
        /// type code.
        /// </summary>
        private ArrayList values;

        private int[] columnTypes;

        /// <summary>
        /// Per column, the cell element's attributes by name; an empty table means the cell has no
        /// link.
        /// </summary>
        private Hashtable[] links;

        /// <summary>
        /// Cell text after Resources.getReportString; for float columns its separators decide the
        /// displayed precision.
        /// </summary>
        private string[] rawTexts;

        /// <summary>
        /// Full-precision doubles for float columns, kept because values holds them only as float;
        /// 0.0 where parsing failed.
        /// </summary>
        private double[] floatValues;

        /// <summary>
        /// Shared by all rows, so ids run #1, #2 and so on in creation order across every table.
        /// </summary>
        private static int itemCounter;

        private bool isTotal;

        private string itemId;

        /// <summary>
        /// Number of child elements of the source node, which can differ from the number of type
        /// codes.
        /// </summary>
        private int columnCount;

        private bool isHeader = false;

        private string[] headerValues = new string[]
        {
            ""
        };
        /// <summary>
        /// Copies this cell's link attributes into baseRequest, overwriting keys it already has,
        /// and returns that same table; returns null, leaving baseRequest untouched, when the cell
        /// had no attributes.
        /// </summary>
        public Hashtable GetLink(Hashtable baseRequest, int index)
        {
            Hashtable hashtable = this.links[index];
            if (hashtable.Count > 0)
            {
                foreach (var obj in hashtable)
                {
                    var val = (DictionaryEntry) obj;
                    baseRequest[val.Key] = val.Value;
                }
                return baseRequest;
            }
            return null;
        }

        public TableRow(System.Xml.XmlNode xmlNode, int[] types)
        {
            // A tt element marks a totals row.
            this.isTotal = (xmlNode.Name == "tt");
            this.itemId = "#" + ++TableRow.itemCounter;
            this.columnCount = xmlNode.ChildNodes.Count;
            this.values = new ArrayList();
            this.columnTypes = new int[types.Length];
            this.links = new Hashtable[types.Length];
            this.rawTexts = new string[types.Length];
            this.floatValues = new double[types.Length];
            // A tc element has no cells: every column gets the element's name attribute as a plain
            // string with no link, and parsing stops there.
            if (xmlNode.Name == "tc")
            {
                for (int index = 0; index < types.Length; ++index)
                {
                    string text = xmlNode.Attributes["name"].Value;
                    this.values.Add(text);
                    this.links[index] = new Hashtable();
                    this.rawTexts[index] = text;
                    this.columnTypes[index] = TYPE_STRING;
                }
                return;
            }
            // Child i is read with types[i], so the node must not have more children than there
            // are type codes.
            for (int i = 0; i < xmlNode.ChildNodes.Count; i++)
            {
                var cellNode = xmlNode.ChildNodes[i];
                this.columnTypes[i] = types[i];
                // rawTexts keeps the translated text, while values below is parsed from the
                // untranslated InnerText.
                this.rawTexts[i] = Resources.getReportString(cellNode.InnerText);
                this.links[i] = new Hashtable();
                // Every attribute of the cell becomes a link parameter, which GetLink later merges
                // into a request.
                for (int index = 0; index < cellNode.Attributes.Count; ++index)
                    this.links[i][cellNode.Attributes[index].Name] = cellNode.Attributes[index].Value;
                switch (types[i])
                {
                    case TYPE_INTEGER:
                        // Text that int.Parse rejects, such as an empty cell or a number out of
                        // range, is stored as 0.
                        try
                        {
                            this.values.Add(int.Parse(cellNode.InnerText));
                        }
                        catch (Exception)
                        {
                            this.values.Add(0);
                        }
                        break;
                    case TYPE_FLOAT:
                    {
                        double number = 0.0;
                        if (Helper.TryParseDouble(cellNode.InnerText, out number))
                        {
                            // Stored as float, so long decimals lose precision: "1234567.89"
                            // becomes 1234568; the label formats the double kept alongside.
                            this.values.Add((float) number);
                            this.floatValues[i] = number;
                        }
                        else
                        {
                            // Unparsable text stores 0f and leaves floatValues at 0.0.
                            this.values.Add(0f);
                        }
                        break;
                    }
                    case TYPE_STRING:
                        this.values.Add(cellNode.InnerText);
                        break;
                    case TYPE_DATE:
                        try
                        {
                            // The text must match this exact pattern, or the catch below stores
                            // the minimum DateTime.
                            var dateTime = DateTime.ParseExact(cellNode.InnerText, "dd-MM-yyyy HH:mm:ss",
                                System.Globalization.DateTimeFormatInfo.InvariantInfo);
                            // With local time shown, the server time is moved to UTC by
                            // subtracting the server zone offset in hours, then ToLocalTime
                            // converts it, since ParseExact gives an unspecified kind that
                            // ToLocalTime treats as UTC. Example: 12:00 with an offset of 3
                            // becomes 09:00 UTC, then the machine's local hour.
                            dateTime = BaseApplication.App.Settings.ShowLocalTime
                                ? dateTime
                                    .AddHours(-BaseApplication.App.MultiDataCache.DCache.OrderServerTimeZone)
                                    .ToLocalTime()
                                : dateTime;
                            this.values.Add(dateTime);
                        }
                        catch (Exception)
                        {
                            // The minimum DateTime has 0 ticks, which getColumnLabel shows as an
                            // empty cell.
                            this.values.Add(new DateTime(1, 1, 1, 0, 0, 0, 0));
                        }
                        break;
                    case TYPE_UNDEFINED:
                        this.values.Add(cellNode.InnerText);
                        break;
                }
            }
        }

        public bool IsTotal
        {
            get
            {
                return this.isTotal;
            }
        }

        public string ItemId
        {
            get
            {
                return this.itemId;
            }
        }

        /// <summary>
        /// rulesTable is ignored; the count is the node's child count set in the constructor.
        /// </summary>
        public int ColumnCount(Hashtable rulesTable)
        {
            return this.columnCount;
        }

        /// <summary>
        /// Rows never raise change events, so listeners are not stored.
        /// </summary>
        public void addItemListener(IItemListener listener)
        {
        }

        public void removeItemListener(IItemListener listener)
        {
        }

        /// <summary>
        /// value is always set to null; the returned text depends on the stored type, with ints
        /// formatted using grouping.
        /// </summary>
        public string getColumnLabel(int column, Hashtable rulesTable, out object value)
        {
            value = null;
            var decimalFormat = new DecimalFormat();
            decimalFormat.GroupingUsed = true;
            object obj = this.values[column];
            if (obj is string)
            {
                // String cells are translated here from the untranslated text stored in values.
                return Resources.getReportString(obj.ToString());
            }
            if (obj is int)
            {
                return decimalFormat.FormatLong((long) ((int) obj));
            }
            string result;
            if (obj is float)
            {
                try
                {
                    string text = this.rawTexts[column];
                    int fractionStart = text.Length;
                    // LastIndexOf returns -1 when absent, so the +1 gives 0, and the > -1 checks
                    // always pass. Whichever separator comes last wins. Example: "12,345.678" has
                    // the dot at 6, so afterDot is 7 and the label gets 10 - 7 = 3 fraction digits.
                    int afterDot = text.LastIndexOf(".") + 1;
                    int afterComma = text.LastIndexOf(",") + 1;
                    if (afterDot > -1 && afterDot > afterComma)
                    {
                        fractionStart = afterDot;
                    }
                    else if (afterComma > -1 && afterComma > afterDot)
                    {
                        fractionStart = afterComma;
                    }
                    // With no separator fractionStart stays at text.Length, giving zero fraction digits.
                    int fractionDigits = text.Length - fractionStart;
                    decimalFormat.setMaximumFractionDigits(fractionDigits);
                    decimalFormat.setMinimumFractionDigits(fractionDigits);
                    // The double kept in floatValues is formatted, not the float, so precision
                    // lost in values does not show.
                    result = decimalFormat.FormatDouble(this.floatValues[column]);
                }
                catch (Exception)
                {
                    // If formatting fails, the float's own ToString is shown, with its reduced
                    // precision.
                    result = obj.ToString();
                }
            }
            else if (obj is DateTime)
            {
                DateTime dateTime = (DateTime) obj;
                if (dateTime.Ticks > 0L)
                {
                    // Formatted with the current culture's default pattern.
                    return ((DateTime) obj).ToString();
                }
                return "";
            }
            else
            {
                result = Resources.getReportString(obj.ToString());
            }
            return result;
        }

        public object getValue(int column, Hashtable rulesTable)
        {
            return this.values[column];
        }

        /// <summary>
        /// Cells are never editable; a cell with link attributes is reported with type
        /// DynProperty.LINK.
        /// </summary>
        public bool getEditable(int column, ref object initValue, ref int dynPropType, ref string[] variants, ref bool enableEditVariants, ref int presicion, ref decimal increment, ref bool isButton, ref decimal min, ref decimal max, ref bool autoApply, Hashtable rulesTable)
        {
            if (this.links[column].Count > 0)
            {
                dynPropType = DynProperty.LINK;
            }
            return false;
        }

        /// <summary>
        /// Orders by this row's type code for the column and casts the other row's value to the
        /// same type; an argument that is not a TableRow compares as equal.
        /// </summary>
        public int compareTo(int column, object obj)
        {
            if (obj is TableRow)
            {
                TableRow tableRow = (TableRow) obj;
                switch (this.columnTypes[column])
                {
                    case TYPE_INTEGER:
                        // Negative when this row's value is smaller, e.g. 3 - 7 gives -4.
                        return (int) this.values[column] - (int) tableRow.getValue(column, null);
                    case TYPE_FLOAT:
                        // Compares the float values, not the full doubles, so numbers equal after
                        // rounding to float tie.
                        return ((float) this.values[column]).CompareTo((float) tableRow.getValue(column, null));
                    case TYPE_STRING:
                        return string.Compare((string) this.values[column], (string) tableRow.getValue(column, null));
                    case TYPE_DATE:
                        return DateTime.Compare((DateTime) this.values[column], (DateTime) tableRow.getValue(column, null));
                    case TYPE_UNDEFINED:
                        return string.Compare((string) this.values[column], (string) tableRow.getValue(column, null));
                }
            }
            return 0;
        }

        protected virtual string GetHeaderValue(int column)
        {
            // Only index 0 exists in this class, so other columns need an override.
            return this.headerValues[column];
        }

        protected virtual string GetHeaderColumnLabel(int column)
        {
            // The header value is used as a resource key.
            return Resources.getResource(this.GetHeaderValue(column));
        }

        public bool IsHeader
        {
            get
            {
                return this.isHeader;
            }
            set
            {
                this.isHeader = value;
            }
        }

        /// <summary>
        /// No per-column parameters are supplied for report rows.
        /// </summary>
        public ColumnParams GetColumnParams(int i, Hashtable rulesTable)
        {
            return null;
        }
    }
}
