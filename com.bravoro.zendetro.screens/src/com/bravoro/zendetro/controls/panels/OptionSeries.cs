/*
 * Holds one option series (symbol, date, strike, option type) with an enabled flag; ToString
 * returns only the flag, as "True" or "False".
 */
using System;

namespace com.bravoro.zendetro.controls.panels
{
    class OptionSeries
    {
        public bool IsEnabled;
        public string Symbol = "";
        public decimal StrikePrice;
        public DateTime Date = DateTime.Now;
        public int OptionType;
        public OptionSeries(string symbol, DateTime date, double strikePrice, int optType, bool value)
        {
            Symbol = symbol;
            Date = date;
            OptionType = optType;
            IsEnabled = value;
            // An explicit double-to-decimal cast throws OverflowException for NaN, infinity or
            // values outside decimal's range.
            StrikePrice = (decimal)strikePrice;
        }

        public override string ToString()
        {
            return IsEnabled.ToString();
        }
    }
}
