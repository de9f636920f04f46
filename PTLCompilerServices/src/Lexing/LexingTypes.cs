/*
 * Cycle kinds and parse status codes. Success is zero, and each failure code is negative.
 */
namespace Lexing
{
    internal enum CycleKind
    {
        PredCondCycle = 0,
        PostCondCycle = 1,
        MultiBranch = 2,
    }

    internal enum ParseStatus
    {
        SE_PARSE_ERROR = -1,
        SE_PARSED_OK = 0,
        SE_NO_PARSETABLE = -2,
        SE_NO_LEXANALYSER = -3,
        SE_UNEXPECTED_END = -4,
    }
}
