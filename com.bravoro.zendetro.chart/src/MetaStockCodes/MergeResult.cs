namespace MetaStockCodes
{
	/// <summary>
	/// Members take consecutive values from 0 in declaration order. Inserting a member shifts every
	/// later code.
	/// </summary>
	internal enum MergeResult
	{
		merOK = 0,							// Successful
		merUnknown,							// Unknown error
		merCreationFailed,					// Directory does not exist and can not be created (commonly because of low access rights.)
		merDriveReadOnly,					// Can not open directory on R/O media.
		merInvalidDir,						// Either the directory number is out of range or the directory is not accessible.
		merTooManyDirsOpened,				// MSFL can only have 63 directories open at a time
		merSafeReopenFailed,
		merDuplicateSecMergeFailed,
		merAlreadyOpen,						// The library is already open
		merNotInitialized,					// MSFL has not been initialized with MSFL_InterfaceInitialize()
		merExportError,						// An AIOBJ export error occured
	}//MergeResult
} // MetaStockCodes
