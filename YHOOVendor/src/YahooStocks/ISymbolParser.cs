/*
 * Declares checks that classify a symbol as forex, futures, or option.
 */
namespace YahooStocks
{
    public interface ISymbolParser
    {
        bool IsForex(string symbol);
        bool IsFutures(string symbol);
        bool IsOption(string symbol);
    }
}
