/*
 * Gives an expandable object's properties to the property grid in a chosen order. GetProperties
 * reads each property's PropertyOrderAttribute, sorts the name and order pairs through
 * PropertyOrderPair.CompareTo, and passes the resulting names to
 * PropertyDescriptorCollection.Sort.
 */
using System;
using System.Collections;
using System.Linq;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.CompilerServices;
using PropertyGridUtils;

//-----------------------PropertySorter.cs---------------
namespace PropertyGridUtils
{
    public class PropertySorter : ExpandableObjectConverter
    {
        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(value, attributes);
            ArrayList arrayList = new ArrayList();
            foreach (PropertyDescriptor propertyDescriptor in properties)
            {
                Attribute attribute = propertyDescriptor.Attributes[typeof (PropertyOrderAttribute)];
                if (attribute != null)
                {
                    PropertyOrderAttribute propertyOrderAttribute = (PropertyOrderAttribute) attribute;
                    arrayList.Add(new PropertyOrderPair(propertyDescriptor.Name,
                                                        propertyOrderAttribute.Order));
                }
                else
                {
                    // Unmarked properties sort as order 0, so a property marked 1 goes after them
                    // and one marked -1 before them.
                    arrayList.Add(new PropertyOrderPair(propertyDescriptor.Name, 0));
                }
            }
            arrayList.Sort();
            ArrayList arrayList2 = new ArrayList();
            foreach (var obj in arrayList)
            {
                var propertyOrderPair = (PropertyOrderPair) obj;
                arrayList2.Add(propertyOrderPair.Name);
            }
            // Example: A marked 2, B unmarked and C marked 1 give the names B, C, A, and the
            // collection is returned in that order.
            return properties.Sort((string[]) arrayList2.ToArray(typeof (string)));
        }
    }
}
