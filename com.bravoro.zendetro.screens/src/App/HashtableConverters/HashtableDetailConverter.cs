/*
 * Shows a Hashtable property as one line of read-only text in a property grid, using the text
 * built by GetDetail.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using com.bravoro.zendetro;
using com.bravoro.zendetro.controls.panels;

namespace App.HashtableConverters 
{
    internal partial class HashtableDetailConverter : TypeConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destType)
        {
            return destType == typeof(string);
        }

        public override Object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, Object value, Type destType)
        {
            // A null value shows as the fixed text <None>; a non-null value that is not a
            // Hashtable makes the cast throw InvalidCastException.
            if (value != null)
            {
                Hashtable closePositions = (Hashtable)value;
                
                return GetDetail(closePositions);
            }
            else
                return "<None>";
        }        
    }    
}
