/*
 * Keeps at most one outgoing message per service code: 1 quote, 2 depth, 4 real time, 8 option.
 * SetQuote creates a fresh message with symbol fields taken from the contract, and ClearQuote
 * drops it. Other codes change nothing.
 */
using com.bravoro.zendetro.message;

namespace IBVendor
{
    class RequestData
    {
        private Quote1Message quote1 = null;
        internal Quote1Message Quote1 { get { return quote1; } }

        private Quote2Message quote2 = null;
        internal Quote2Message Quote2 { get { return quote2; } }

        private Quote3Message quote3 = null;
        internal Quote3Message Quote3 { get { return quote3; } }

        private Quote4Message quote4 = null;
        internal Quote4Message Quote4 { get { return quote4; } }

        internal void SetQuote(int service, TWSLib.IContract contract)
        {
            // Cash contracts get a pair symbol, for example symbol EUR and currency USD give
            // "EUR/USD"; the underlier fields still use the bare symbol.
            string symbol = contract.secType == "CASH" ? contract.symbol + "/" + contract.currency : contract.symbol;

            // A repeat call for the same service replaces the earlier message and discards
            // whatever was set on it.
            if (service == 1)
            {
                // quote
                quote1 = new Quote1Message();
                quote1.Symbol = symbol;
                quote1.Underlier = contract.symbol;
                quote1.Company = "";
            }
            else if (service == 2)
            {
                // depth
                quote2 = new Quote2Message();
                quote2.Symbol = symbol;
                quote2.Source = contract.exchange;
            }
            else if (service == 4)
            {
                // real time
                quote3 = new Quote3Message();
                quote3.Symbol = symbol;
                quote3.Exchange = contract.exchange;
            }
            else if (service == 8)
            {
                // option
                quote4 = new Quote4Message();
                quote4.Symbol = symbol;
                quote4.Underlier = contract.symbol;
            }
        }

        internal void ClearQuote(int service)
        {
            if (service == 1)
                quote1 = null;
            else if (service == 2)
                quote2 = null;
            else if (service == 4)
                quote3 = null;
            else if (service == 8)
                quote4 = null;
        }
    }
}
