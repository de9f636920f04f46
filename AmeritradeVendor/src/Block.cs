/*
 * Maps one fixed-size native record of account figures onto managed fields so the marshaller can
 * copy it in one step. The record holds an account text, four 4-byte flags and a count, fifty
 * 8-byte numbers and a text tail, in that order. Each accessor method decodes its own 8-byte array
 * into a double on every call. An instance therefore gives meaningful values only after it has
 * been filled from native memory. Size() reports the record's byte count, which has to agree with
 * the field layout.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Fixed layout of one native block record. Fields are laid out in declaration order, so moving,
/// adding or resizing any field shifts every later offset and breaks Size(). The methods between
/// the fields take no space in the record.
/// </summary>
internal struct Block
{
    /// <summary>
    /// Counts as 32 bytes on the native side, assuming the default ANSI marshalling of one byte per
    /// character. Longer text is cut off when it is copied to native memory.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst=0x20)]
    internal string Account;
    /// <summary>
    /// UnmanagedType.Bool is a 4-byte integer, not a 1-byte value, so each flag adds 4 bytes to the
    /// record.
    /// </summary>
    [MarshalAs(UnmanagedType.Bool)]
    internal bool DayTrader;
    /// <summary>
    /// RoundTrips is a plain 4-byte int with no MarshalAs attribute, at offset 36, after Account
    /// (bytes 0 to 31) and DayTrader (32 to 35). Swapping it with one of the flags would swap which
    /// native bytes each field reads.
    /// </summary>
    internal int RoundTrips;
    /// <summary>
    /// ClosingTransactionsOnly sits at offset 40, InCall at 44 and InPotentialCall at 48, so the
    /// 8-byte values start at 52. The marshaller reads any nonzero 4-byte value as true and zero as
    /// false.
    /// </summary>
    [MarshalAs(UnmanagedType.Bool)]
    internal bool ClosingTransactionsOnly;
    [MarshalAs(UnmanagedType.Bool)]
    internal bool InCall;
    [MarshalAs(UnmanagedType.Bool)]
    internal bool InPotentialCall;
    /// <summary>
    /// Each value is kept as 8 raw bytes, not as a double field. This keeps the byte layout exact
    /// and avoids alignment padding, because a byte array aligns on 1 byte.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
    private byte[] rawCashBalance;
    /// <summary>
    /// Byte count of the whole record: Account 32, five 4-byte fields (four flags and RoundTrips) 20,
    /// fifty 8-byte values 400, Reserved 320. That gives 772, which is 0x304. Keep this in step with
    /// the fields.
    /// </summary>
    internal static int Size()
    {
        // Worked check: the text and the five 4-byte fields end at 32 + 20 = 52. The fifty values
        // fill bytes 52 to 451, and Reserved runs from 452 to 452 + 320 = 772. A field added
        // without raising this literal leaves the returned count smaller than the marshalled
        // layout.
        return 0x304;
    }

    /// <summary>
    /// Reads the 8 bytes as an IEEE double in the machine's byte order. This throws if the array is
    /// null, as it is on a default instance that was never filled from native memory.
    /// </summary>
    internal double CashBalance()
    {
        // These are the first eight bytes after the flags, offsets 52 to 59. BitConverter uses the
        // running machine's byte order (see BitConverter.IsLittleEndian), so the result matches
        // the native value only when the native writer used the same order. Nothing is cached, so
        // each call decodes the array again.
        return BitConverter.ToDouble(this.rawCashBalance, 0);
    }
    /// <summary>
    /// From here on, fields come in pairs: a value, then its change. Value k of the fifty starts at
    /// byte 52 + 8k, so this change field (k = 1) starts at 60 and MoneyMarketBalance (k = 2)
    /// starts at 68.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
    private byte[] rawCashBalanceChange;
    /// <summary>
    /// Copying a Block copies only the references to these arrays, so two copies read the same
    /// bytes, and a write into one array shows in both.
    /// </summary>
    internal double CashBalanceChange()
    {
        return BitConverter.ToDouble(this.rawCashBalanceChange, 0);
    }
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
    private byte[] rawMoneyMarketBalance;
    internal double MoneyMarketBalance()
    {
        return BitConverter.ToDouble(this.rawMoneyMarketBalance, 0);
    }
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
    private byte[] rawMoneyMarketBalanceChange;
    internal double MoneyMarketBalanceChange()
    {
        return BitConverter.ToDouble(this.rawMoneyMarketBalanceChange, 0);
    }
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
    private byte[] rawLongStockValue;
    internal double LongStockValue()
    {
        return BitConverter.ToDouble(this.rawLongStockValue, 0);
    }
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
    private byte[] rawLongStockValueChange;
    internal double LongStockValueChange()
    {
        return BitConverter.ToDouble(this.rawLongStockValueChange, 0);
    }
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
    private byte[] rawLongOptionValue;
    internal double LongOptionValue()
    {
        return BitConverter.ToDouble(this.rawLongOptionValue, 0);
    }
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
    private byte[] rawLongOptionValueChange;
    internal double LongOptionValueChange()
    {
        return BitConverter.ToDouble(this.rawLongOptionValueChange, 0);
    }
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
    private byte[] rawShortOptionValue;
    internal double ShortOptionValue()
    {
        return BitConverter.ToDouble(this.rawShortOptionValue, 0);
    }
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
    private byte[] rawShortOptionValueChange;
    internal double ShortOptionValueChange()
    {
        return BitConverter.ToDouble(this.rawShortOptionValueChange, 0);
    }
    /// <summary>
    /// MutualFundValue is k = 10, at bytes 132 to 139. Its change follows at 140.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
    private byte[] rawMutualFundValue;
    internal double MutualFundValue()
    {
        return BitConverter.ToDouble(this.rawMutualFundValue, 0);
    }
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
    private byte[] rawMutualFundValueChange;
    internal double MutualFundValueChange()
    {
        return BitConverter.ToDouble(this.rawMutualFundValueChange, 0);
    }
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
    private byte[] rawBondValue;
    internal double BondValue()
    {
        return BitConverter.ToDouble(this.rawBondValue, 0);
    }
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
    private byte[] rawBondValueChange;
    internal double BondValueChange()
    {
        return BitConverter.ToDouble(this.rawBondValueChange, 0);
    }
    /// <summary>
    /// AccountValue is k = 14, at bytes 164 to 171. AccountValueChange follows at 172, so the two
    /// pairs around it keep the 8-byte step.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
    private byte[] rawAccountValue;
    internal double AccountValue()
    {
        return BitConverter.ToDouble(this.rawAccountValue, 0);
    }
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
    private byte[] rawAccountValueChange;
    internal double AccountValueChange()
    {
        return BitConverter.ToDouble(this.rawAccountValueChange, 0);
    }
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
    private byte[] rawPendingDeposits;
    internal double PendingDeposits()
    {
        return BitConverter.ToDouble(this.rawPendingDeposits, 0);
    }
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
    private byte[] rawPendingDepositsChange;
    internal double PendingDepositsChange()
    {
        return BitConverter.ToDouble(this.rawPendingDepositsChange, 0);
    }
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
    private byte[] rawShortBalance;
    internal double ShortBalance()
    {
        return BitConverter.ToDouble(this.rawShortBalance, 0);
    }
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
    private byte[] rawShortBalanceChange;
    internal double ShortBalanceChange()
    {
        return BitConverter.ToDouble(this.rawShortBalanceChange, 0);
    }
    /// <summary>
    /// MarginBalance is k = 20, at bytes 212 to 219.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
    private byte[] rawMarginBalance;
    internal double MarginBalance()
    {
        return BitConverter.ToDouble(this.rawMarginBalance, 0);
    }
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
    private byte[] rawMarginBalanceChange;
    internal double MarginBalanceChange()
    {
        return BitConverter.ToDouble(this.rawMarginBalanceChange, 0);
    }
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
    private byte[] rawShortStockValue;
    internal double ShortStockValue()
    {
        return BitConverter.ToDouble(this.rawShortStockValue, 0);
    }
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
    private byte[] rawShortStockValueChange;
    internal double ShortStockValueChange()
    {
        return BitConverter.ToDouble(this.rawShortStockValueChange, 0);
    }
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
    private byte[] rawLongMarginableValue;
    internal double LongMarginableValue()
    {
        return BitConverter.ToDouble(this.rawLongMarginableValue, 0);
    }
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
    private byte[] rawLongMarginableValueChange;
    internal double LongMarginableValueChange()
    {
        return BitConverter.ToDouble(this.rawLongMarginableValueChange, 0);
    }
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
    private byte[] rawShortMarginableValue;
    internal double ShortMarginableValue()
    {
        return BitConverter.ToDouble(this.rawShortMarginableValue, 0);
    }
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
    private byte[] rawShortMarginableValueChange;
    internal double ShortMarginableValueChange()
    {
        return BitConverter.ToDouble(this.rawShortMarginableValueChange, 0);
    }
    /// <summary>
    /// MarginEquity is k = 28, at byte 276. EquityPercentage comes after MarginEquity's change, at
    /// 292.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
    private byte[] rawMarginEquity;
    internal double MarginEquity()
    {
        return BitConverter.ToDouble(this.rawMarginEquity, 0);
    }
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
    private byte[] rawMarginEquityChange;
    internal double MarginEquityChange()
    {
        return BitConverter.ToDouble(this.rawMarginEquityChange, 0);
    }
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
    private byte[] rawEquityPercentage;
    internal double EquityPercentage()
    {
        return BitConverter.ToDouble(this.rawEquityPercentage, 0);
    }
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
    private byte[] rawEquityPercentageChange;
    internal double EquityPercentageChange()
    {
        return BitConverter.ToDouble(this.rawEquityPercentageChange, 0);
    }
    /// <summary>
    /// MaintenanceRequirement is k = 32, at byte 308. It is decoded exactly like every other value.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
    private byte[] rawMaintenanceRequirement;
    internal double MaintenanceRequirement()
    {
        return BitConverter.ToDouble(this.rawMaintenanceRequirement, 0);
    }
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
    private byte[] rawMaintenanceRequirementChange;
    internal double MaintenanceRequirementChange()
    {
        return BitConverter.ToDouble(this.rawMaintenanceRequirementChange, 0);
    }
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
    private byte[] rawMaintenanceCallValue;
    internal double MaintenanceCallValue()
    {
        return BitConverter.ToDouble(this.rawMaintenanceCallValue, 0);
    }
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
    private byte[] rawMaintenanceCallValueChange;
    internal double MaintenanceCallValueChange()
    {
        return BitConverter.ToDouble(this.rawMaintenanceCallValueChange, 0);
    }
    /// <summary>
    /// RegulationTCallValue is k = 36, at bytes 340 to 347. Its change follows at 348.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
    private byte[] rawRegulationTCallValue;
    internal double RegulationTCallValue()
    {
        return BitConverter.ToDouble(this.rawRegulationTCallValue, 0);
    }
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
    private byte[] rawRegulationTCallValueChange;
    internal double RegulationTCallValueChange()
    {
        return BitConverter.ToDouble(this.rawRegulationTCallValueChange, 0);
    }
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
    private byte[] rawDayTradingCallValue;
    internal double DayTradingCallValue()
    {
        return BitConverter.ToDouble(this.rawDayTradingCallValue, 0);
    }
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
    private byte[] rawDayTradingCallValueChange;
    internal double DayTradingCallValueChange()
    {
        return BitConverter.ToDouble(this.rawDayTradingCallValueChange, 0);
    }
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
    private byte[] rawCashDebitCallValue;
    internal double CashDebitCallValue()
    {
        return BitConverter.ToDouble(this.rawCashDebitCallValue, 0);
    }
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
    private byte[] rawCashDebitCallValueChange;
    internal double CashDebitCallValueChange()
    {
        return BitConverter.ToDouble(this.rawCashDebitCallValueChange, 0);
    }
    /// <summary>
    /// The value-and-change pairing ends here. CashForWithdrawal (k = 42, at byte 388) and the
    /// seven fields after it have no change partner, so each one sits just 8 bytes after the one
    /// before.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
    private byte[] rawCashForWithdrawal;
    internal double CashForWithdrawal()
    {
        return BitConverter.ToDouble(this.rawCashForWithdrawal, 0);
    }
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
    private byte[] rawUnsettledCash;
    internal double UnsettledCash()
    {
        return BitConverter.ToDouble(this.rawUnsettledCash, 0);
    }
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
    private byte[] rawNonMarginableFunds;
    internal double NonMarginableFunds()
    {
        return BitConverter.ToDouble(this.rawNonMarginableFunds, 0);
    }
    /// <summary>
    /// DayEquityCallValue is k = 45, at byte 412.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
    private byte[] rawDayEquityCallValue;
    internal double DayEquityCallValue()
    {
        return BitConverter.ToDouble(this.rawDayEquityCallValue, 0);
    }
    /// <summary>
    /// OptionBuyingPower is k = 46, at byte 420. The three buying-power and funds fields follow it
    /// at 428, 436 and 444.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
    private byte[] rawOptionBuyingPower;
    internal double OptionBuyingPower()
    {
        return BitConverter.ToDouble(this.rawOptionBuyingPower, 0);
    }
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
    private byte[] rawStockBuyingPower;
    internal double StockBuyingPower()
    {
        return BitConverter.ToDouble(this.rawStockBuyingPower, 0);
    }
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
    private byte[] rawDayTradingBuyingPower;
    internal double DayTradingBuyingPower()
    {
        return BitConverter.ToDouble(this.rawDayTradingBuyingPower, 0);
    }
    /// <summary>
    /// AvailableFundsForTrading is the last value, k = 49, at bytes 444 to 451. Reserved begins
    /// right after it, at 452.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
    private byte[] rawAvailableFundsForTrading;
    internal double AvailableFundsForTrading()
    {
        return BitConverter.ToDouble(this.rawAvailableFundsForTrading, 0);
    }
    /// <summary>
    /// Last field. It takes 320 bytes, the largest single part of the 772-byte total.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst=0x140)]
    internal string Reserved;
}
