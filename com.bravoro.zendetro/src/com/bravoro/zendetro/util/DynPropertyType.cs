/*
 * Maps several names onto each DynProperty type code. Aliases such as integer and Int, or text,
 * STRING, String and Login, are one and the same constant, so a switch cannot list two of them as
 * separate cases. Being const, the values are copied into callers when they compile, so a change
 * to a DynProperty code needs those callers rebuilt.
 */
namespace com.bravoro.zendetro.util
{
	/// <summary>
	/// Names for the DynProperty type codes (util.DynProperty constants) as the property lists
	/// of the screens, charts, strategies and vendors call them.
	/// </summary>
	public class DynPropertyType
	{
		public const int integer = DynProperty.INTEGER;
		public const int Int = DynProperty.INTEGER;
		public const int real = DynProperty.DOUBLE;
		public const int DOUBLE = DynProperty.DOUBLE;
		public const int Double = DynProperty.DOUBLE;
		public const int color = DynProperty.COLOR;
		public const int text = DynProperty.STRING;
		public const int STRING = DynProperty.STRING;
		public const int String = DynProperty.STRING;
		/// <summary>
		/// Login shares the STRING code, so the type code alone does not tell a login apart from
		/// any other text.
		/// </summary>
		public const int Login = DynProperty.STRING;
		public const int bool_0 = DynProperty.BOOLEAN;
		public const int BOOLEAN = DynProperty.BOOLEAN;
		public const int Boolean = DynProperty.BOOLEAN;
		public const int DateTime = DynProperty.DATETIME;
		public const int indexed_hashtable_0 = DynProperty.SYMBOL;
		public const int pair_hm = DynProperty.CSSTYLE;
		public const int line_width = DynProperty.LINEWIDTH;
		public const int stick_to = DynProperty.LINESTICK;
		public const int COMBOBOX = DynProperty.COMBOBOX;
		/// <summary>
		/// Collection and COMBOBOX are the same code.
		/// </summary>
		public const int Collection = DynProperty.COMBOBOX;
		public const int Hotkey = DynProperty.HOTKEY;
		public const int HashTable = DynProperty.HASHTABLE;
		public const int PRICE = DynProperty.PRICE;
		public const int VendorAndPeriod = DynProperty.CHARTPERIOD;
	}
}
