/*
 * Declares service contracts for a quote source: registering event delegates, session login and
 * logout, and per-symbol subscriptions by session id, plus the delegate that carries a
 * QuoteMessage.
 */
namespace com.bravoro.zendetro.services.interfaces
{
    using com.bravoro.zendetro.message;
    using System;

    public interface IEventProvider
    {
        void RegisterEvent(Delegate ev);
        void UnregisterEvent(Delegate ev);
    }

    public interface ILogin
    {
        string Login(string sessionId, string login, string password, ref string vendorName);
        bool Logout(string sessionId);
    }

    public interface IQuotes
    {
        int Subscribe(string sessionId, string symbol, int services);
        int Unsubscribe(string sessionId, string symbol, int services);
    }

    public delegate void QuoteEventDelegate(QuoteMessage msg);
}
