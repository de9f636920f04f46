/*
 * Lists the data kinds used in code generation. Nine base kinds are numbered 0 to 8. From 101 on,
 * each base kind except Char has five suffixed variants, 0 to 4.
 */
using System;

namespace CodeGeneration
{
    internal enum DataType
    {
        Int = 0,
        Double = 1,
        String = 2,
        Boolean = 3,
        Color = 4,
        DateTime = 5,
        Char = 6,
        Void = 7,
        Object = 8,
        /// <summary>
        /// Suffixed values come in blocks of five: Int, Double, String, Boolean, Color, DateTime,
        /// Void, then Object. For example, Color2 is 101 + 4*5 + 2 = 123. Char has no block, so
        /// Void starts at 131, not 136.
        /// </summary>
        Int0 = 101,
        Int1 = 102,
        Int2 = 103,
        Int3 = 104,
        Int4 = 105,
        Double0 = 106,
        Double1 = 107,
        Double2 = 108,
        Double3 = 109,
        Double4 = 110,
        String0 = 111,
        String1 = 112,
        String2 = 113,
        String3 = 114,
        String4 = 115,
        Boolean0 = 116,
        Boolean1 = 117,
        Boolean2 = 118,
        Boolean3 = 119,
        Boolean4 = 120,
        Color0 = 121,
        Color1 = 122,
        Color2 = 123,
        Color3 = 124,
        Color4 = 125,
        DateTime0 = 126,
        DateTime1 = 127,
        DateTime2 = 128,
        DateTime3 = 129,
        DateTime4 = 130,
        Void0 = 131,
        Void1 = 132,
        Void2 = 133,
        Void3 = 134,
        Void4 = 135,
        Object0 = 136,
        Object1 = 137,
        Object2 = 138,
        Object3 = 139,
        Object4 = 140,
    }
}
