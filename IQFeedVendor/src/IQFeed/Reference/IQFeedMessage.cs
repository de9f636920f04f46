/*
 * Names the zero-based positions of fields within feed messages. Level 1 quote and fundamental
 * positions sit in IQFeed.Reference, and Level 2 and news positions sit outside any namespace. A
 * field lookup through one of these members uses its numeric value, so changing a value changes
 * which field is read. QuoteUpdateHandler gives the signature for handlers that receive a
 * QuoteMessage.
 */
using System;
using System.Collections.Generic;
using com.bravoro.zendetro.message;

namespace IQFeed.Reference
{
    /// <summary>
    /// IQFeed Level 1 message indices
    /// </summary>
    internal enum Level1FieldIndex
    {
        /// <summary>
        /// Values run without gaps from 0 to 61, and the first three match those of
        /// FundamentalFieldIndex.
        /// </summary>
        sType = 0,
        sSymbol = 1,
        sExchangeId = 2,
        fLast = 3,
        fChange = 4,
        fPercentChange = 5,
        iTotalVolume = 6,
        iLastSize = 7,
        fHigh = 8,
        fLow = 9,
        fBid = 10,
        fAsk = 11,
        iBidSize = 12,
        iAskSize = 13,
        iTick = 14,
        iBidTick = 15,
        fRange = 16,
        stLastTradeTime = 17,
        iOpenInterest = 18,
        fOpen = 19,
        fClose = 20,
        fSpread = 21,
        fStrike = 22,
        fSettle = 23,
        iDelay = 24,
        sMarketCenter = 25,
        sRestrictedCode = 26,
        fNetAssetValue = 27,
        fAverageMaturity = 28,
        fSevenDayYeld = 29,
        sdLastTradeDate = 30,
        /// <summary>
        /// Where a name carries a number, as here and in fNetAssetValue36, that number is one more
        /// than the value.
        /// </summary>
        Reserved32 = 31,
        fExtendedLast = 32,
        sdExpirationDate = 33,
        iRegionalVolume = 34,
        fNetAssetValue36 = 35,
        fExtendedTradingChange = 36,
        fExtendedTradingDifference = 37,
        fPriceEarningRation = 38,
        fOffAverageVolume = 39,
        fBidChange = 40,
        fAskChange = 41,
        fChangeFromOpen = 42,
        iMarketOpen = 43,
        fVolatility = 44,
        fMarketCapitalization = 45,
        sFractionDisplayCode = 46,
        sDecimalPrecision = 47,
        sDaysToExpiration = 48,
        iPVol = 49,
        sRegions = 50,
        fOpenRange = 51,
        fCloseRange = 52,
        fOpenRange2 = 53,
        fCloseRange2 = 54,
        iNumderOfTradesToday = 55,
        stBidTime = 56,
        stAskTime = 57,
        fVWAP = 58,
        iTickID = 59,
        sFinancialStatusIndicator = 60,
        sdSettlementDay = 61,
    }

    /// <summary>
    /// IQFeed Level 1 message indices for Watch List
    /// </summary>
    internal enum FundamentalFieldIndex
    {
        /// <summary>
        /// Values run without gaps from 0 to 53. Every value is set explicitly, so removing a
        /// member leaves the others unchanged.
        /// </summary>
        sType = 0,
        sSymbol = 1,
        sExchangeId = 2,
        fPE = 3,
        iAverageVolume = 4,
        f52WeekHigh = 5,
        f52WeekLow = 6,
        fCalendarYearHigh = 7,
        fCalendarYearLow = 8,
        fDividendYield = 9,
        fDividendAmount = 10,
        fDividendRate = 11,
        sdPayDate = 12,
        sdExDividendDate = 13,
        /// <summary>
        /// As with Reserved24, Reserved35 and Reserved38, the number in the name is one more than
        /// the value.
        /// </summary>
        Reserved15 = 14,
        Reserved16 = 15,
        Reserved17 = 16,
        Reserved18 = 17,
        Reserved19 = 18,
        fCurrentYearEarnPerShare = 19,
        fNextYearEarnPerShare = 20,
        fFiveYearGrPerc = 21,
        iFiscalYearEnd = 22,
        Reserved24 = 23,
        sCompanyName = 24,
        sRootOptionSymbol = 25,
        fPercHeldByInstit = 26,
        fBeta = 27,
        sLeaps = 28,
        fCurrentAssets = 29,
        fCurrentLiabilities = 30,
        sdBalanceSheetDate = 31,
        fLongTermDebt = 32,
        fCommonSharesOutstanding = 33,
        Reserved35 = 34,
        f_sdSplitFactor1 = 35,
        f_sdSplitFactor2 = 36,
        Reserved38 = 37,
        sMarketCenter = 38,
        sFormatCode = 39,
        iPrecision = 40,
        iSIC = 41,
        fHistoricalVolatility = 42,
        sSecurityType = 43,
        sListedMarket = 44,
        sd52WeekHighDate = 45,
        sd52WeekLowDate = 46,
        sdCalendarYearHighDate = 47,
        sdCalendarYearLowDate = 48,
        fYearEndClose = 49,
        sdMaturityDate = 50,
        fCouponRate = 51,
        sdExpirationDate = 52,
        fStrikePrice = 53,
    }
}

/// <summary>
/// IQFeed News types
/// </summary>
internal enum NewsField
{
    /// <summary>
    /// No explicit values: members take 0 to 5 in declaration order, so inserting or reordering
    /// members changes their values.
    /// </summary>
    NewsId,
    DistributorCode,
    StoryId,
    SymbolList,
    DateTime,
    Headline
}

/// <summary>
/// Has the same parameters as DataHandler, but the two are distinct delegate types and do not
/// convert to one another.
/// </summary>
internal delegate void QuoteUpdateHandler(object sender, QuoteMessage updMsg);

/// <summary>
/// IQFeed Level 2 message indices
/// </summary>
internal enum Level2FieldIndex
{
    /// <summary>
    /// Values run from 0 to 11 without gaps.
    /// </summary>
    sType = 0,
    symbol = 1,
    mmid = 2,
    bidprice = 3,
    askprice = 4,
    bidsize = 5,
    asksize = 6,
    time = 7,
    date = 8,
    reasonCode = 9,
    conditionCode = 10,
    sourceID = 11,
}
