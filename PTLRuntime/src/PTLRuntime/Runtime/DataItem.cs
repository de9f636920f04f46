using System;
using System.Globalization;
using System.Xml;
using App.StackErrors;

namespace PTLRuntime.Shared
{
    /// <summary>
    /// One variable of a module's data segment:
    /// &lt;dataItem address="Module.name" dataType="Double" value="0" [dims="10,2"] [series="True"] /&gt;.
    /// A value read back from the data store is a fresh copy of its initial value (arrays too).
    /// </summary>
    internal class DataItem
    {
        private string address;
        private PTLDataTypes dataType;
        private object value;
        private int[] dimensions;
        private bool series;

        internal string Address
        {
            get { return address; }
        }

        internal PTLDataTypes DataType
        {
            get { return dataType; }
        }

        /// <summary>
        /// Reads a data segment entry.
        /// </summary>
        internal static DataItem FromXml(Processor proc, XmlNode node)
        {
            DataItem item = new DataItem();
            item.address = node.Attributes["address"].Value;
            item.dataType = (PTLDataTypes)Enum.Parse(typeof(PTLDataTypes), node.Attributes["dataType"].Value, true);
            XmlAttribute attr = node.Attributes["value"];
            item.value = attr != null ? ParseLocalDataItemValue(proc, attr.Value, item.dataType) : DefaultValue(item.dataType);
            attr = node.Attributes["dims"];
            if (attr != null && attr.Value.Length > 0)
                item.dimensions = ParseDimensions(attr.Value);
            attr = node.Attributes["series"];
            item.series = attr != null && bool.Parse(attr.Value);
            return item;
        }

        /// <summary>
        /// The initial value: a scalar, or a new array filled with it.
        /// </summary>
        internal object GetInitialValue()
        {
            if (dimensions == null)
                return value;
            ArrayValue array = new ArrayValue(dataType, dimensions, value);
            array.SetAsSeries(series);
            return array;
        }

        internal static int[] ParseDimensions(string text)
        {
            string[] parts = text.Split(',');
            int[] result = new int[parts.Length];
            for (int i = 0; i < parts.Length; i++)
                result[i] = int.Parse(parts[i].Trim(), CultureInfo.InvariantCulture);
            return result;
        }

        internal static object DefaultValue(PTLDataTypes dataType)
        {
            switch (dataType)
            {
                case PTLDataTypes.Int:
                case PTLDataTypes.Color:
                    return 0;
                case PTLDataTypes.Double:
                case PTLDataTypes.CURRENCY_TYPE:
                    return 0.0;
                case PTLDataTypes.String:
                    return "";
                case PTLDataTypes.Boolean:
                    return false;
                case PTLDataTypes.DateTime:
                    return 0L;
                case PTLDataTypes.Char:
                    return '\0';
                default:
                    return null;
            }
        }

        /// <summary>
        /// Parses a value written in the module XML: numbers in invariant culture, Boolean as
        /// True/False, Color as an int (ARGB), DateTime as ticks (or a date text), Char as its
        /// single character.
        /// </summary>
        internal static object ParseDataItemValue(string text, PTLDataTypes dataType)
        {
            switch (dataType)
            {
                case PTLDataTypes.Int:
                case PTLDataTypes.Color:
                    return int.Parse(text, NumberStyles.Integer, CultureInfo.InvariantCulture);
                case PTLDataTypes.Double:
                case PTLDataTypes.CURRENCY_TYPE:
                    return SharedHelper.ParseDouble(text);
                case PTLDataTypes.String:
                    return text;
                case PTLDataTypes.Boolean:
                    return bool.Parse(text);
                case PTLDataTypes.DateTime:
                    long ticks;
                    if (long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out ticks))
                        return ticks;
                    return DateTime.Parse(text, CultureInfo.InvariantCulture).Ticks;
                case PTLDataTypes.Char:
                    return text.Length > 0 ? text[0] : '\0';
                default:
                    return text;
            }
        }

        /// <summary>
        /// As ParseDataItemValue, but a name of one of the processor's constants stands for its
        /// value.
        /// </summary>
        internal static object ParseLocalDataItemValue(Processor proc, string text, PTLDataTypes dataType)
        {
            object constant = proc != null ? proc.GetConstant(text) : null;
            if (constant != null)
                return constant;
            return ParseDataItemValue(text, dataType);
        }
    }
}
