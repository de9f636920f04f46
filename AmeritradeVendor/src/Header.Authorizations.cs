/// <summary>
/// The account authorizations of the header record under the names the account status message reads:
/// Flag01..Flag13 in the order the message lists them (AMEX delayed, APEX, level 1, level 2, margin
/// trading, NASDAQ/NYSE/OPRA delayed, option direct, option trading, stock direct, stock trading,
/// streaming news). Properties take no room in the record.
/// </summary>
internal partial struct Header
{
    internal bool HasAmexDelayed { get { return Flag01; } }
    internal bool IsApex { get { return Flag02; } }
    internal bool HasLevel1 { get { return Flag03; } }
    internal bool HasLevel2 { get { return Flag04; } }
    internal bool HasMarginTrading { get { return Flag05; } }
    internal bool HasNasdaqDelayed { get { return Flag06; } }
    internal bool HasNyseDelayed { get { return Flag07; } }
    internal bool HasOpraDelayed { get { return Flag08; } }
    internal bool HasOptDirect { get { return Flag09; } }
    internal bool HasOptionTrading { get { return Flag10; } }
    internal bool HasStkDirect { get { return Flag11; } }
    internal bool HasStockTrading { get { return Flag12; } }
    internal bool HasStreamingNews { get { return Flag13; } }
}
