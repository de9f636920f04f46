/*
 * Plain value holder for one variable: its data type, dimension count, bounds array, constant
 * flag, key name and a free-form tag, all set at once by the constructor.
 */
using CodeGeneration;

namespace Lexing
{
    struct VariableInfo
    {
        internal DataType typeKind;
        internal int dimensionCount;
        internal int[] maxBounds;
        internal bool isConstant;
        internal string keyName;
        internal object tagValue;

        internal VariableInfo(
            DataType type, int dimCount, int[] maxBound, bool isConst, string key, object tag)
        {
            typeKind = type;
            dimensionCount = dimCount;
            maxBounds = maxBound;
            isConstant = isConst;
            keyName = key;
            tagValue = tag;
        }
    }
}
