using PTLRuntime.Shared;

namespace Compilation
{
	/// <summary>
	/// A named value with its type and comment.
	/// </summary>
	internal class SymbolEntry
	{
		private string _fullName;
		private PTLDataTypes _dataType;
		private object _value;
		private string _comment;

		/// <summary>
		/// Stores the values as given; none is checked.
		/// </summary>
		internal SymbolEntry(string fullName, PTLDataTypes dataType, object value, string comment)
		{
			_fullName = fullName;
			_dataType = dataType;
			_value = value;
			_comment = comment;
		}
	}
}
