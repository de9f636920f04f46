/*
 * Gives a string property a fixed drop-down list of values, taken from the active order numbers in
 * the application's shared data cache.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections;
using com.bravoro.zendetro.controls.element;
using com.bravoro.zendetro;

namespace App.Designers
{
    internal class OrderNumberConverter : StringConverter
    {
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            // Exclusive means the grid accepts only values from the list, not free text.
            return true;            
        }

        public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // The list is read from the cache on every call, so it reflects the orders active when
            // the drop-down opens.
            return new TypeConverter.StandardValuesCollection((ICollection)BaseApplication.App.MultiDataCache.ActiveOrdersNumbers);
        }
    }    
}
