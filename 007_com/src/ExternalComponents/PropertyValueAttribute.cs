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
    }
}
