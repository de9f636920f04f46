/*
 * Pairs a property name with its sort position so ArrayList.Sort can order them: lower order
 * first, and equal orders fall back to string.Compare on the names, so B and A both at order 0
 * sort as A then B, ahead of anything at order 1.
 */
using System;

namespace PropertyGridUtils
{
    public class PropertyOrderPair : IComparable
    {
        private int order;

        private string name;

        public string Name
        {
            get
            {
                return name;
            }
        }

        public PropertyOrderPair(string name, int order)
        {
            this.order = order;
            this.name = name;
        }

        #region IComparable Members

        public int CompareTo(object obj)
        {
            int otherOrder = ((PropertyOrderPair) obj).order;
            if (otherOrder == order)
            {
                string ostr = ((PropertyOrderPair)
                    obj).name;
                return string.Compare(name, ostr);
            }
            return otherOrder > order ? -1 : 1;
        }

        #endregion IComparable Members
    }
}
