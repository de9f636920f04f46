/*
 * Shared small constants: loop kinds, order types, link outcomes, and a progress callback that
 * carries a percentage.
 */
namespace Constants
{
    internal enum LoopKind
    {
        Unknown = 0,
        While = 1,
        For = 2,
    }

    internal delegate void ProgressEventHandler(object sender, int percent);

    internal enum OrderType
    {
        Market = 0,
        Limit = 1,
        Stop = 2,
    }

    internal enum LinkResult
    {
        LinkedOK = 0,
        ModuleNotFound = 1,
        WrongMainModule = 2,
        WrongPackage = 3,
    }
}
