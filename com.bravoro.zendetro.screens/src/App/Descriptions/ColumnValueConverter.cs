/*
 * Supplies the property grid's drop-down of known values for one column, taken from the keys of a
 * per-column Hashtable kept in static state. ConvertTo records the column index of the wrapper
 * being edited, and GetStandardValues reads that index, so a conversion must happen before the
 * choices are listed. All instances share the table and the index.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using Alerts;
using NetTrader.controls.screen;

namespace App.Descriptions
{
    class ColumnValueConverter : StringConverter
    {
        /// <summary>
        /// Column index to a Hashtable whose keys are the offered values; both setters replace it,
        /// so the last call wins.
        /// </summary>
        private static Hashtable columnValues;

        private static int columnIndex;

        /// <summary>Per column index, the values met in that column (as the keys of a Hashtable).</summary>
        public static void SetValues(Hashtable values)
        {
            columnValues = values;
        }

        /// <summary>The table's dictionary: per column index, its values.</summary>
        public static void SetDictionary(Hashtable dictionary)
        {
            columnValues = dictionary;
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return false;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // Needs an entry for the current index, which stays 0 until ConvertTo has seen a
            // wrapper.
            return new StandardValuesCollection(((Hashtable)columnValues[columnIndex]).Keys);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (context != null)
            {
                if (context.Instance is NewComparerWrapper)
                {
                    columnIndex = ((NewComparerWrapper)context.Instance).ColumnIndex;
                }

                if (context.Instance is ConditionWrapper)
                {
                    columnIndex = ((ConditionWrapper)context.Instance).ColumnIndex;
                }
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
