using com.bravoro.zendetro;
using com.bravoro.zendetro.commons.connection;
using com.bravoro.zendetro.message;
using CommonLib;

namespace com.bravoro.zendetro
{
    /// <summary>
    /// Called when new QuoteMessage parsed in subscribed object (IQuoteListener).
    /// </summary>
    public delegate void OnQuoteEventDelegate(IQuoteListenerController sender, QuoteMessage quoteMessage);
    /// <summary>
    /// Called when new QuoteMessage delivered to subscribed objects (IQuoteListener).
    /// </summary>
    public delegate void NewQuoteDelegate(IQuoteListener[] listeners, QuoteMessage quote);
    /// <summary>
    ///  Called when used symbols changed.
    /// </summary>
    public delegate void OnQuoteSubscribeDelegate(IQuoteListenerController sender, string[] symbol, int[] services,params object[] extendedParams);


}
