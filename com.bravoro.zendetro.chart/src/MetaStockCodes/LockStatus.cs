namespace MetaStockCodes
{
	/// <summary>
	/// Lock status of a security
	/// </summary>
	internal enum LockStatus
	{
		/// <summary>
		/// Values run from 0 to 4 in declaration order.
		/// </summary>
		MSFL_LOCK_STATUS_UNLOCKED = 0,
		MSFL_LOCK_STATUS_LOCKED_CURRENT,
		MSFL_LOCK_STATUS_LOCKED_OTHER,
		MSFL_LOCK_STATUS_LOCKED_COMP_CUR,
		MSFL_LOCK_STATUS_LOCKED_COMP_OTH,
	} // LockStatus
} // MetaStockCodes
