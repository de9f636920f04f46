/*
 * Marks a property with its position for PropertySorter; lower numbers come first, and unmarked
 * properties count as 0.
 */
using System;

namespace PropertyGridUtils
{
    [AttributeUsage(AttributeTargets.Property)]
    public class PropertyOrderAttribute : Attribute
    {
        private int order;

        public PropertyOrderAttribute(int order)
        {
            this.order = order;
        }

        public int Order
        {
            get { return order; }
        }
    }
}
