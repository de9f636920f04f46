/// <summary>
/// Defines C# keywords as single-bit long flags, so a set of keywords can be held in one long.
/// Constants are combined with OR and tested with a bitwise AND.
/// </summary>
internal class KeywordFlags {
    /// <summary>
    /// For example, KeywordAbstract | KeywordBool is 9, and (9 &amp; KeywordBool) != 0 shows that
    /// Bool is in the set.
    /// </summary>
    public const long KeywordAbstract	= 1L;
    public const long KeywordAs		= 2L;
    public const long KeywordBase		= 4L;
    public const long KeywordBool		= 8L;

    public const long KeywordBreak		= 0x0010L;
    public const long KeywordByte		= 0x0020L;
    public const long KeywordCase		= 0x0040L;
    public const long KeywordCatch		= 0x0080L;

    public const long KeywordChar		= 0x0100L;
    public const long KeywordChecked	= 0x0200L;
    public const long KeywordClass		= 0x0400L;
    public const long KeywordConst		= 0x0800L;

    public const long KeywordContinue	= 0x1000L;
    public const long KeywordDecimal	= 0x2000L;
    public const long KeywordDefault	= 0x4000L;
    public const long KeywordDelegate	= 0x8000L;

    public const long KeywordDo		= 0x00010000L;
    public const long KeywordDouble		= 0x00020000L;
    public const long KeywordElse		= 0x00040000L;
    public const long KeywordEnum		= 0x00080000L;

    public const long KeywordEvent		= 0x00100000L;
    public const long KeywordExplicit	= 0x00200000L;
    public const long KeywordExtern		= 0x00400000L;
    public const long KeywordFalse		= 0x00800000L;

    public const long KeywordFinally	= 0x01000000L;
    public const long KeywordFixed		= 0x02000000L;
    public const long KeywordFloat		= 0x04000000L;
    public const long KeywordFor		= 0x08000000L;

    public const long KeywordForeach	= 0x10000000L;
    public const long KeywordGoto		= 0x20000000L;
    public const long KeywordIf		= 0x40000000L;
    /// <summary>
    /// 0x80000000 is 2^31, one past int.MaxValue, so this value and every later one fits only
    /// because the constants are long.
    /// </summary>
    public const long KeywordImplicit	= 0x80000000L;

    /// <summary>
    /// These bits lie above the low 32. Casting a combined set to int keeps only the low 32 bits
    /// and drops these flags.
    /// </summary>
    public const long KeywordIn		= 0x100000000L;
    public const long KeywordInt		= 0x200000000L;
    public const long KeywordInterface	= 0x400000000L;
    public const long KeywordInternal	= 0x800000000L;

    public const long KeywordIs		= 0x1000000000L;
    public const long KeywordLock		= 0x2000000000L;
    public const long KeywordLong		= 0x4000000000L;
    public const long KeywordNamespace	= 0x8000000000L;

    public const long KeywordNew		= 0x10000000000L;
    public const long KeywordNull		= 0x20000000000L;
    public const long KeywordObject		= 0x80000000000L;
    public const long KeywordOperator	= 0x100000000000L;

    public const long KeywordOut		= 0x200000000000L;
    public const long KeywordOverride	= 0x400000000000L;
    /// <summary>
    /// The largest value is 0x800000000000, which is bit 47, so any combined set stays positive in
    /// a long.
    /// </summary>
    public const long KeywordParams		= 0x800000000000L;
}
