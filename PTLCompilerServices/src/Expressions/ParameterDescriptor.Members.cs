/*
 * Exposes a parameter's passing mode, data type, owning function and array dimension count as
 * read-write properties over its fields.
 */
using PTLRuntime.Shared;
using Execution;

namespace Expressions
{
    /// <summary>
    /// Accessors of the parameter's passing mode, type, owner and dimensions.
    /// </summary>
    internal partial class ParameterDescriptor
    {
        internal PTLVarTypes PassingMode
        {
            get { return passingMode; }
            set { passingMode = value; }
        }

        internal PTLDataTypes DataType
        {
            get { return dataType; }
            set { dataType = value; }
        }

        internal FunctionDescriptor Owner
        {
            get { return owner; }
            set { owner = value; }
        }

        internal int ArrayDimension
        {
            get { return arrayDimension; }
            set { arrayDimension = value; }
        }

        internal bool IsByRef
        {
            // Arrays count as by-reference whatever their passing mode: an array dimension of 1 or
            // more makes IsByRef true even when the mode is not Ref.
            get { return passingMode == PTLVarTypes.Ref || arrayDimension > 0; }
        }
    }
}
