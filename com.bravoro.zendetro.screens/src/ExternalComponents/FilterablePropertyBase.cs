/*
 * Lets an object hide property-grid rows at run time. Because the class implements
 * ICustomTypeDescriptor, it answers the grid's property requests itself and passes the reflected
 * list through Filter, which drops each row whose PropertyValue condition does not hold. Every
 * other descriptor request goes straight to TypeDescriptor with the custom descriptor turned off.
 * GetPropertyOwner makes this object the target of all value reads and writes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace ExternalComponents
{
    /// <summary>
    /// Base of the objects shown in property grids whose rows depend on other values: a property
    /// marked [PropertyValue(name, value)] is listed only while the property called name has that
    /// value (compared as text).
    /// </summary>
    public class FilterablePropertyBase : ICustomTypeDescriptor
    {
        public FilterablePropertyBase()
        {
        }

        private PropertyDescriptorCollection Filter(PropertyDescriptorCollection all)
        {
            List<PropertyDescriptor> shown = new List<PropertyDescriptor>();
            foreach (PropertyDescriptor pd in all)
            {
                PropertyValueAttribute condition = (PropertyValueAttribute)pd.Attributes[typeof(PropertyValueAttribute)];
                if (condition != null)
                {
                    // The condition's property is looked up in the unfiltered set, so it decides
                    // even when it is hidden itself. A name that is not in the set, or that the
                    // attribute filter excluded, hides the row. The comparison is case-sensitive
                    // on ToString text: with Mode set to Limit, a row marked
                    // [PropertyValue("Mode", "Limit")] shows, and with Mode null it does not.
                    PropertyDescriptor source = all[condition.PropertyName];
                    object current = source == null ? null : source.GetValue(this);
                    if (current == null || current.ToString() != condition.Value)
                        continue;
                }
                shown.Add(pd);
            }
            return new PropertyDescriptorCollection(shown.ToArray());
        }

        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            // The true argument makes TypeDescriptor skip this object's own ICustomTypeDescriptor,
            // which keeps GetProperties from calling itself again.
            return Filter(TypeDescriptor.GetProperties(this, attributes, true));
        }

        public PropertyDescriptorCollection GetProperties()
        {
            return Filter(TypeDescriptor.GetProperties(this, true));
        }

        public AttributeCollection GetAttributes()
        {
            return TypeDescriptor.GetAttributes(this, true);
        }

        public string GetClassName()
        {
            return TypeDescriptor.GetClassName(this, true);
        }

        public string GetComponentName()
        {
            return TypeDescriptor.GetComponentName(this, true);
        }

        public TypeConverter GetConverter()
        {
            return TypeDescriptor.GetConverter(this, true);
        }

        public EventDescriptor GetDefaultEvent()
        {
            return TypeDescriptor.GetDefaultEvent(this, true);
        }

        public PropertyDescriptor GetDefaultProperty()
        {
            return TypeDescriptor.GetDefaultProperty(this, true);
        }

        public object GetEditor(Type editorBaseType)
        {
            return TypeDescriptor.GetEditor(this, editorBaseType, true);
        }

        public EventDescriptorCollection GetEvents(Attribute[] attributes)
        {
            return TypeDescriptor.GetEvents(this, attributes, true);
        }

        public EventDescriptorCollection GetEvents()
        {
            return TypeDescriptor.GetEvents(this, true);
        }

        public object GetPropertyOwner(PropertyDescriptor pd)
        {
            return this;
        }
    }
}
