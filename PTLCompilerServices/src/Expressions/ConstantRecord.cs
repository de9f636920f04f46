/*
 * Record of a constant. Its key and address come from one string, its return type is an OpCode
 * value, and it holds an integer or string value.
 */
using Execution;

namespace Expressions
{
    internal partial class ConstantRecord
    {
        private string _key;
        private string _address;
        private OpCode _returnType;
        private int _intValue;
        private string _stringValue;
        /// <summary>
        /// Starts at -1, and neither constructor changes it.
        /// </summary>
        private int _position = -1;

        private ConstantRecord()
        {
        }

        /// <summary>
        /// Both key and address are set from the single string through SetKeyAddress.
        /// </summary>
        private ConstantRecord(string keyAddress, OpCode impConstRetType)
        {
            this.SetKeyAddress(keyAddress);
            _returnType = impConstRetType;
        }
    }
}
