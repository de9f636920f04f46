using System.Collections.Generic;
using System.ComponentModel;

namespace App.Descriptions
{
    /// <summary>
    /// Offers a closed drop-down list; values is static, so every property that uses this converter
    /// shares the same list.
    /// </summary>
    class StandardListConverter : StringConverter
    {
        private static List<string> values;

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return true;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            return new StandardValuesCollection(values);
        }
    }
}
