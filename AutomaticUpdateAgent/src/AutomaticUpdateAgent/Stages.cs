/*
 * Stage values for progress reports during update, rollback and uninstall, the callback delegates
 * that carry them, and a UI language choice.
 */
namespace AutomaticUpdateAgent
{
	/// <summary>
	/// Stages has no explicit values, so members are numbered from zero in declaration order and
	/// inserting one renumbers every later stage.
	/// </summary>
	public enum Stages
	{
		STAGE_LOADING_INSTALLLIST, 
		STAGE_REAIDING_INSTALLLIST, 
		STAGE_PREPARED_FILE, 
		STAGE_INSTALL_CREATED, 
		STAGE_NO_NEED_UPDATE, 
		STAGE_UPDATED_SUCCESS, 
		STAGE_NEED_UPDATE, 
		STAGE_FOLDER_PREPARATION, 
		STAGE_DOWNLOAD_UPDATELIST, 
		STAGE_OPEN_CURRENTLIST, 
		STAGE_COMPARING_VERSION, 
		STAGE_MAKING_DOWNLOADLIST, 
		STAGE_DOWNLOADING_FILES, 
		STAGE_DOWNLOADING, 
		STAGE_DOWNLOADED, 
		STAGE_REMOVING_BACKUP, 
		STAGE_CRETAING_BACKUPLIST, 
		STAGE_COPYING_TOBACKUP, 
		STAGE_CREATING_REMOVELIST, 
		STAGE_REMOVING_FILES, 
		STAGE_COPYING_FILES, 
		STAGE_REMOVING_TMPFOLDER, 
		STAGE_LOADING_NEW_CONFIG, 
		STAGE_LOADING_OLD_CONFIG, 
		STAGE_REMOVING_NEW, 
		STAGE_COPYING_FROM_BACKUP, 
		STAGE_NEW_CONFIG_LOADED, 
		STAGE_OLD_CONFIG_LOADED, 
		STAGE_NEW_REMOVED, 
		STAGE_FROM_BACKUP_COPIED, 
		STAGE_VALIDATING_BACKUP, 
		STAGE_BACKUP_VALIDATED, 
		STAGE_UNINSTALLING_BEGIN, 
		STAGE_UNINSTALLING_PROGRESS, 
		STAGE_UNINSTALLING_DELETEFOLDER, 
		STAGE_UNINSTALLING_DELETELINK, 
		STAGE_UNINSTALLING_MAKELIST, 
		STAGE_UNINSTALLING_REMOVEFILES, 
		STAGE_UNINSTALLING_REMOVESHORTCUTS, 
		STAGE_UNINSTALLING_UNINSTALLCOMPLETE, 
	}
	
	/// <summary>
	/// Reports progress as a single long value.
	/// </summary>
	public delegate void ProgressDelegate(long progress);
	/// <summary>
	/// Passes the reporting manager and the current stage, plus a variable argument list whose
	/// contents depend on the caller.
	/// </summary>
	public delegate void UpdProgressDelegate(UpdateManager sender, Stages stage, params object[] args);
	
	/// <summary>
	/// Russian is 0, English 1 and Japan 2 by declaration order.
	/// </summary>
	public enum Lang
	{	
		Russian,
		English,
		Japan
	}
}
