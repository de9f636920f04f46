/*
 * Describes one formal parameter of a function: its passing mode, data type, owning function and
 * array dimension. ToString turns these into the hint text that the base class's IntelliSenseText
 * shows.
 */
using System;
using PTLRuntime.Shared;
using DescriptorBases;
using Execution;
using PTLCompilerServices.Code.Descriptors;

namespace Expressions
{
    internal partial class ParameterDescriptor : DescriptorBase
    {
        /// <summary>
        /// Only PTLVarTypes.In counts as by value in ToString; every other mode is shown as by
        /// reference.
        /// </summary>
        PTLRuntime.Shared.PTLVarTypes passingMode;
        PTLRuntime.Shared.PTLDataTypes dataType;
        FunctionDescriptor owner;
        int arrayDimension;

        public override PTLCompilerServices.Code.Descriptors.DescriptorType DescriptorType
        {
            get { return DescriptorType.FormalParameter; }
        }


        /// <summary>
        /// The defaults describe a by-value numeric scalar.
        /// </summary>
        internal ParameterDescriptor()
        {
            passingMode = PTLVarTypes.In;
            dataType = PTLDataTypes.Numeric;
            arrayDimension = 0;
        }

        /// <summary>
        /// By-value parameters are shown without array brackets; only by-reference ones show array
        /// dimensions, one "[]" per dimension.
        /// </summary>
        public override string ToString()
        {
            if (passingMode == PTLVarTypes.In)
            {
                return "( parameter by value ) " + DataType.ToString().ToLower() + " " + this.Name;
            }
            else
            {
                // For example, two dimensions, type Numeric and name x give " ( array parameter )
                // numeric[][] x".
                if (ArrayDimension > 0)
                {
                    string sAr = " ( array parameter ) " + this.DataType.ToString().ToLower();
                    for (int i = 0; i < ArrayDimension; i++)
                    {
                        sAr += "[]";
                    }
                    return sAr + " " + Name;
                }
                else
                {
                    return " ( parameter by reference ) " + DataType.ToString().ToLower() + " " + this.Name;
                }
            }
        }
    }
}
