using System;

namespace VeldeVo.Emulator.Trading
{
    /// <summary>
    /// What the emulator's profit computation sums: bit 1 the price move, bit 2 the commission.
    /// </summary>
    [Flags]
    internal enum EventParams : byte
    {
        Used = 1,
        Commision = 2,
        All = Used | Commision
    }
}
