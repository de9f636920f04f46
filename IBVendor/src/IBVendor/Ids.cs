namespace IBVendor
{
    // The id codes the terminal passes to and reads from the order and quote streams (the values of
    // com.bravoro.zendetro.util.Const VALUE_*, XMLResponseFactory XML_*, Level2CashItem sides).

    /// <summary>Order types (lOrdType, OpenOrderMessage.OrderType).</summary>
    enum OrderTypeIds
    {
        OTID_LIMIT = 10030,         // Const.VALUE_LIMIT
        OTID_MARKET = 10031,        // Const.VALUE_MARKET
        OTID_STOP_MARKET = 10032,   // Const.VALUE_STOP_MARKET
        OTID_STOP_LIMIT = 10033,    // Const.VALUE_STOP_LIMIT
        OTID_TRAIL = 10034,         // Const.VALUE_TRAILING_STOP
        OTID_TRAILLIMIT = 10054,    // Const.VALUE_LIMIT_TRAIL
        OTID_LMTCLS = 10057,        // Const.VALUE_LIMIT_CLOSE
        OTID_PEGMKT = 10062,        // Const.VALUE_PEGGED
        OTID_VWAP = 10063,          // Const.VALUE_VWAP
        OTID_STOP = 10073,          // Const.VALUE_STOP
    }

    /// <summary>Order sides (lBuySell, OpenOrderMessage.BuySell, PositionMessage.OperationType).</summary>
    enum OperationTypeIds
    {
        OTYPE_BUY = 10000,
        OTYPE_SELL = 10001,
        OTYPE_SELLSHORT = 10002,
    }

    /// <summary>Times in force (lTif).</summary>
    enum TimeInForceIds
    {
        TIFID_GTC = 10008,
        TIFID_IOC = 10010,
        TIFID_DAY = 10011,
    }

    /// <summary>Replies of the order calls: the XMLResponseFactory response codes.</summary>
    enum RetSendOrder
    {
        CAN_NOT_SEND = 1,   // XML_ERROR_RESPONSE (code, text)
        OK = 6,             // XML_ORDER_CREATED (session, account, token)
    }

    /// <summary>Quote2Message.Side: 1 bid, 2 ask (Level2CashItem).</summary>
    enum QuoteSideType
    {
        QSTBid = 1,
        QSTAsk = 2,
        QSTBoth = 3,
    }

    /// <summary>The "role" login parameter (User.Role; 2 is the role the panels treat as admin).</summary>
    enum RoleId
    {
        NORMAL_USER = 0,
        ADMIN = 2,
    }

    /// <summary>Quote services: 1 level 1, 2 level 2 (depth), 4 trades.</summary>
    enum IMarketDataType
    {
        QUOTE1 = 1,
        QUOTE2 = 2,
        QUOTE3 = 4,
    }

    /// <summary>Quote services beyond the quote levels: 8 options.</summary>
    enum IDS_MarketDataType
    {
        OPTION = 8,
    }

    /// <summary>History types: 0 bars, 1 bid/ask quotes.</summary>
    enum HistoryTypes
    {
        HT_PRICE_TYPE_BIDASK = 1,
    }

    /// <summary>History periods in minutes; 0 is ticks.</summary>
    enum HistoryPeriods
    {
        HP_TICK = 0,
    }
}
