using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.message;
using DalriRia.Structs;

namespace DalriRia
{
    /// <summary>
    /// Service numbers a subscription is written with (MiroliaFixOutMessageFactory.GetSubscribeMessage
    /// maps 1 to level 1, 2 to level 2, 4 to time and sales, 8 to options), as in enumQuoteServiceFlags.
    /// </summary>
    public class SubscriptionType
    {
        public const int QuoteOne = (int)enumQuoteServiceFlags.qsfLevelOne;
        public const int QuoteTwo = (int)enumQuoteServiceFlags.qsfLevelTwo;
        public const int QuoteThree = (int)enumQuoteServiceFlags.qsfTimeAndSales;
        public const int QuoteFour = (int)enumQuoteServiceFlags.qsfOptions;
    }

    /// <summary>
    /// Quote2Message.Side codes as the core reads them (Level2CashItem: 1 bid, 2 ask).
    /// </summary>
    public class enumAskBid
    {
        public const int BID = 1;
        public const int ASK = 2;
    }

    /// <summary>
    /// Quote4Message.Tick codes, the same numbers the COM feed's enumTick gives (MiroliaComVendor
    /// copies pRec.tick): a zero tick and an up tick are both tickEvenUp.
    /// </summary>
    public class enumTickDirection
    {
        public const int NONE = (int)enumTick.tickEvenUp;
        public const int UP = (int)enumTick.tickEvenUp;
    }

    /// <summary>
    /// Instrument type ids the permission server's lists carry in InstrumentMessage.TypeId.
    /// </summary>
    public class MIROLIAInstrumentType
    {
        public const int CURRENCY = (int)BaseInstrumentType.Forex;
        public const int FUTURE = (int)BaseInstrumentType.Futures;
    }

    /// <summary>
    /// Kinds of history data asked for in tag 562 of a history request.
    /// </summary>
    public enum HistoryDataType
    {
        TICK_HIST = 1,
        TICK_QUOTE = 2,
        INTRA_TRADE = 3,
        INTRA_QUOTE = 4,
        DAILY_TRADE = 5,
        DAILY_QUOTE = 6
    }
}
