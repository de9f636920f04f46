/*
 * Result codes for the update agent: ERR_OK is zero and every other member is a distinct negative
 * value, so a result can be compared against zero or matched exactly.
 */
namespace AutomaticUpdateAgent
{
	public enum ErrorCodes
	{
		ERR_OK = 0, 
		/// <summary>
		/// No update being needed is still reported as a negative value, so a plain "below zero"
		/// test treats it like the failure codes.
		/// </summary>
		ERR_NO_NEED_UPDATE = -1, 
		ERR_CANNOT_START_UPDATE = -2, 
		ERR_CANNOT_CREATE_TMP = -3, 
		ERR_CANNOT_CREATE_BACKUP = -4, 
		ERR_CANNOT_DOWNLOAD_UPDATELIST = -5, 
		ERR_ERROR_DOWNLOAD_UPDATELIST = -6, 
		ERR_ERROR_LOAD_CURRENTLIST = -7, 
		ERR_INVALID_CURRENTLIST_FORMAT = -8, 
		ERR_INVALID_UPDATELIST_FORMAT = -9, 
		ERR_ERROR_COMPARING_VERSION = -10, 
		ERR_CANNOT_MAKE_CURRENTLIST = -11, 
		ERR_CANNOT_MAKE_UPDATELIST = -12, 
		ERR_DOWLOAD_FILE = -13, 
		ERR_CHECKSUM_INCORRECT = -14, 
		ERR_CANNOT_CLEAN_BACKUP = -15, 
		ERR_CANNOT_MAKE_BACKUP = -16, 
		ERR_CANNOT_REMOVE_OLD = -17, 
		ERR_CANNOT_COPY_NEW = -18, 
		ERR_CANNOT_READ_INSTALLPACKET = -19, 
		ERR_CANNOT_CALCULATE_INSTALLPACKET = -20, 
		ERR_CANNOT_CLEAR_TMP = -21, 
		ERR_CANNOT_START_ROLLBACK = -22, 
		ERR_CANNOT_LOAD_NEW_CONFIG = -23, 
		ERR_CANNOT_LOAD_PREV_CONFIG = -24, 
		ERR_CANNOT_DELETE_NEW_VERS = -25, 
		/// <summary>
		/// Values -26 to -28 are declared in reverse order; the numeric value, not the position,
		/// identifies each code.
		/// </summary>
		ERR_CANNOT_RESTORE_OLD = -28, 
		ERR_BACKUP_CORRUPTED = -27, 
		ERR_INSTALLATION_INTERRUPTED=-26
	}
}
