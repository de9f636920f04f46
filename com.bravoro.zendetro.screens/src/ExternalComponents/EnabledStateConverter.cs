/*
 * Shows a boolean property as the words Enabled or Disabled and reads it back; only the exact text
 * Enabled becomes true, and any other string, even enabled in lower case, gives false.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace ExternalComponents
{
    class EnabledStateConverter : BooleanConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destType)
        {
            bool val = (bool)value;
            if (!val)
                return "Disabled";
            return "Enabled";
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string val = (string)value;
            if (val == "Enabled")
                return true;
            return false;
        }
    }
}
