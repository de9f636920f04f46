using System;

namespace com.bravoro.zendetro.util
{
	/// <summary>
	/// Constants the screens library reads from Const: row column types, the user-price
	/// spread modes and the line break used in messages.
	/// </summary>
	public partial class Const
	{
		public static readonly string nl = Environment.NewLine;

		// Column types of a table row (SelectedTableNew COL_DEFAULT, COL_UPDOWN_NUMERIC,
		// COL_DATE_SORT, COL_TIME_SORT).
		public const int ROW_COLUMN_TYPE_STRING = 0;
		public const int ROW_COLUMN_TYPE_PRICE = 1;
		public const int ROW_COLUMN_TYPE_DATE = 10;
		public const int ROW_COLUMN_TYPE_TIME = 12;
		// Editor kinds a row reports through getEditable (DynProperty BOOLEAN, COMBOBOX, DOUBLE).
		public const int ROW_COLUMN_TYPE_BOOLEAN = DynProperty.BOOLEAN;
		public const int ROW_COLUMN_TYPE_CHOOSE_1_ROW = DynProperty.COMBOBOX;
		public const int ROW_COLUMN_TYPE_PROPORTION_CONTROL = DynProperty.DOUBLE;

		// User price spread modes, in the order of SpreadModes (VALUE_SPREAD_*).
		public const int SPREAD_MODE_FIXED_ON_BID = VALUE_SPREAD_NOTFIXED;
		public const int SPREAD_MODE_FIXED_ON_ASK = VALUE_SPREAD_BYBID;
		public const int SPREAD_MODE_DISTRIBUTED_ASYMMETRIC_ON_BID = VALUE_SPREAD_BYASK;
		public const int SPREAD_MODE_DISTRIBUTED_SYMMETRIC = VALUE_SPREAD_BIDPLUSASKDIV2;
	}
}
