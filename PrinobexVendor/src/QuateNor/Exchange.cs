/*
 * Pairs a one-byte exchange code with its display name, both fixed at construction, and orders
 * exchanges by code so a list of them can be sorted.
 */
using System;

namespace QuateNor
{
    public class Exchange : IComparable
    {
        private string _exchangeName = "";
        private byte _exchangeCode = 0;        
        public byte Code
        {
            get { return _exchangeCode; }
        }
        public string Name
        {
            get { return _exchangeName; }
        }

        public Exchange(byte code, string name)
        {
            _exchangeCode = code;
            _exchangeName = name;
        }
        public override string ToString()
        {
            return String.Format("Exchange code {0} name {1}", _exchangeCode, _exchangeName);
        }

        #region IComparable Members

        public int CompareTo(object obj)
        {
            // Subtracting two byte codes cannot overflow an int, so 3 against 10 gives -7; obj
            // must be an Exchange, or the cast throws.
            return (Code - ((Exchange)obj).Code);
        }

        #endregion
    }
}
