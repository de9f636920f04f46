/*
 * Holds a read-only description of one security built from a scan reply. Symbol, exchange and type
 * come from the message header, and the other values come from numbered fields, with defaults when
 * a field is absent.
 */
using System;

namespace QuateNor
{
    public class Security
    {
        private string _symbol = "";
        private byte _exchange = 0;
        private ushort _securityType = 0;
        private string _isin = "";
        private string _name = "";
        private string _excDate = "";
        private string _contractSz = "1";

        /// <summary>
        /// Symbol is the only property with a setter.
        /// </summary>
        public string Symbol
        {
            get { return _symbol; }
            set { _symbol = value; }
        }
        public byte Exchange
        {
            get { return _exchange; }
        }
        public ushort SecType
        {
            get { return _securityType; }
        }
        public string ISIN
        {
            get { return _isin; }
        }
        public string Company
        {
            get { return _name; }
        }
        public string ExcDate
        {
            get { return _excDate; }
        }
        public string ContractSize
        {
            get { return _contractSz; }
        }

        public Security(GarlavioMessage msg)
        {
            // The header symbol is passed through PrinobexHelper.RemoveAllZeroes before it is
            // stored.
            _symbol = PrinobexHelper.RemoveAllZeroes( msg.Header.cSymbol );
            _exchange = msg.Header.bExchange;
            _securityType = msg.Header.nSecurityType;
            // Field 12 becomes Company and field 19 becomes ISIN, each with line feeds removed and
            // an empty string when missing.
            object val = PrinobexHelper.GetFieldValue(msg, 12);
            _name = val != null ? ((string)val).Replace("\n", "") : "";
            val = PrinobexHelper.GetFieldValue(msg, 19);
            _isin = val != null ? ((string)val).Replace("\n", "") : "";
            // ExcDate is set only when both fields 5 and 6 exist, written day then month, so 5 and
            // 7 give "5.7"; otherwise it stays empty.
            object day = PrinobexHelper.GetFieldValue(msg, 5);
            object month = PrinobexHelper.GetFieldValue(msg, 6);
            if ((day != null) && (month != null))
            {
                _excDate = day.ToString() + "." + month.ToString();
            }
            // ContractSize keeps "1" unless field 8 is present.
            val = PrinobexHelper.GetFieldValue(msg, 8);
            if (val != null)
            {
                _contractSz = val.ToString();
            }
        }
    }
}
