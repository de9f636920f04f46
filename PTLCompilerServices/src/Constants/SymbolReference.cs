using System;

namespace Constants
{
	/// <summary>
	/// A qualified name and its number.
	/// </summary>
	internal class SymbolReference
	{
		private string _prefix;
		private string _fullName;
		private int _number;

		/// <summary>
		/// The prefix is the text before the first dot; a name without a dot gives the whole name,
		/// e.g. "a.b.c" gives "a".
		/// </summary>
		internal SymbolReference(string name, int number)
		{
			_fullName = name;
			_prefix = name.Split('.')[0];
			_number = number;
		}
	}
}
