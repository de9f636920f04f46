/*
 * Offers a fixed list of names as the choices for a string property in the property grid. The list
 * is one static field that all three setters replace, so whichever caller set it last decides what
 * every instance offers.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace App.Descriptions
{
    class StandardListConverter : StringConverter
    {
        private static List<string> values;

        /// <summary>The column names offered (the alert manager's columns).</summary>
        public static void SetColumns(List<string> columns)
        {
            values = columns;
        }

        /// <summary>The names offered (the filter's visible columns).</summary>
        public static void SetValues(List<string> names)
        {
            values = names;
        }

        /// <summary>The names offered (the columns manager's columns).</summary>
        public static void SetActiveColumns(List<string> columns)
        {
            values = columns;
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            // True means only the listed names are accepted, not free text.
            return true;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            return new StandardValuesCollection(values);
        }
    }
}
