/*
 * Offers the conditions returned by GARRIVIKComparer.GetConditions as the only choices for a
 * filter's condition in the property grid, fetched again each time the list is requested.
 */
using System.ComponentModel;
using NetTrader.controls.screen.filter;

namespace App.Designers
{
    class FilterConditionConverter : StringConverter
    {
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
            return new StandardValuesCollection(GARRIVIKComparer.GetConditions());
        }
    }
}
