using System;

namespace ExternalComponents
{
    /// <summary>
    /// Stores a property name and value pair; this class exposes neither.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    class PropertyValueAttribute : Attribute
    {
        private string propertyName;

        private string value;

        public PropertyValueAttribute(string propertyName, string value)
        {
            this.propertyName = propertyName;
            this.value = value;
        }

        /// <summary>The property whose current value decides whether the marked property is shown.</summary>
        public string PropertyName
        {
            get { return propertyName; }
        }

        /// <summary>The value (as text) that property must have.</summary>
        public string Value
        {
            get { return value; }
        }
    }
}
