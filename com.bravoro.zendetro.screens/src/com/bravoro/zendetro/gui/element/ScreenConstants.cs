namespace com.bravoro.zendetro.gui.element
{
	/// <summary>
	/// FX board skins a branding selects (Const.getFXBoardType), with the same numbers
	/// InformerCellBase.GetCellInstance switches on.
	/// </summary>
	public class cFXBoardType
	{
		public const int Scin = 0;
		public const int Integrall = 1;
		public const int Fonts = 3;
	}

	/// <summary>
	/// Codes of an order reply's error element the hotkeys tell apart: 0 is success; the others are
	/// kept apart from server codes (they are reported like any other error).
	/// </summary>
	public enum EnumerateErrorCode
	{
		ERROR_CODE_SUCCESS = 0,
		ERROR_CODE_PE_SUCCESS = -1,
		ERROR_CODE_BAD_STOP_LIMIT = -2,
		ERROR_CODE_BAD_ADDITIONAL_PARAMS = -3,
	}

	/// <summary>Column types of market data tables (SelectedTableNew COL_* values).</summary>
	public class MarketDataGridColumnTypes
	{
		public const int Default = SelectedTableNew.COL_DEFAULT;
		public const int String = SelectedTableNew.COL_DEFAULT;
		public const int DateTime = SelectedTableNew.COL_DATE_SORT;
	}

	/// <summary>User.Status values.</summary>
	public class UserStatus
	{
		public const byte Offline = 0;
		public const byte Online = 1;
	}

	/// <summary>User.Status values, as the users search filters by them.</summary>
	public enum UserStatusPF : byte
	{
		Offline = UserStatus.Offline,
		Online = UserStatus.Online,
	}
}
