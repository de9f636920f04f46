namespace Expressions
{
    internal partial class ConstantRecord
    {
        /// <summary>
        /// The key is the text before the last dot of the combined string ("module.name"); the
        /// address is the whole string.
        /// </summary>
        private void SetKeyAddress(string keyAddress)
        {
            _address = keyAddress;
            int dot = keyAddress.LastIndexOf('.');
            _key = dot >= 0 ? keyAddress.Substring(dot + 1) : keyAddress;
        }
    }
}
