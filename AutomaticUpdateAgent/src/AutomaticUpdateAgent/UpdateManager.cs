/*
 * Finds, downloads and installs program updates from the server named in config.xml. The
 * constructor works out the app data folder, the update URI (with a trailing slash) and the proxy
 * settings. CheckUpdate downloads the update list, compares its version with the installed current
 * list and collects the files whose MD5 differs. DownloadUpdate builds on that: it fetches those
 * files into the temporary folder and checks them. Install builds on DownloadUpdate: it backs up
 * the files being replaced, copies the new ones in and records the new current list. Each stage is
 * logged and reported through Progress, and each call returns an ErrorCodes value instead of
 * throwing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using com.bravoro.zendetro;
using com.bravoro.zendetro.util;

namespace AutomaticUpdateAgent
{
    /// <summary>
    /// Checks the update server for a newer version, downloads the changed files into
    /// %APPDATA%\&lt;appName&gt;\$$TMP$$ (beside updateList.xml, where the terminal reads the
    /// release notes) and installs them into the program folder, keeping the replaced files in
    /// $$BACKUP$$.
    /// The update list is &lt;updateList version="..."&gt;&lt;releaseNotes&gt;...&lt;/releaseNotes&gt;
    /// &lt;files&gt;&lt;file name="" path="" size="" md5=""/&gt;...&lt;/files&gt;&lt;/updateList&gt;,
    /// found at the config.xml updateURI; each file lies at updateURI/path/name.
    /// </summary>
    public class UpdateManager
    {
        public const string UPDATE_LIST = "updateList.xml";
        public const string CURRENT_LIST = "currentList.xml";

        /// <summary>
        /// Starts in the system temp folder. It moves into the app data folder once the
        /// AppDataFolder setter has created or found that folder.
        /// </summary>
        private static string logPath = Path.GetTempPath() + "AutomaticUpdateAgent.log";
        /// <summary>
        /// Shared by all instances because Log is static and can be called from both the worker
        /// thread and the UI thread.
        /// </summary>
        private static object logLock = new object();

        private FileDownloader fileDownloader = new FileDownloader();
        private string appDataFolder = null;
        private string updateURI = null;
        private XmlDocument updateList = null;
        /// <summary>
        /// Outcome of the last DownloadUpdateFile call; CheckUpdate reads it to decide whether to
        /// go on.
        /// </summary>
        private ErrorCodes updateListResult = ErrorCodes.ERR_CANNOT_START_UPDATE;
        /// <summary>
        /// CheckUpdate fills this list, and DownloadUpdate and Install use it. Those two therefore
        /// call CheckUpdate themselves on the same instance before they read it.
        /// </summary>
        private List<FileGroup> downloadList = new List<FileGroup>();
        /// <summary>
        /// Expected MD5 of each listed file, taken from the update list; an empty string means the
        /// file is not checked.
        /// </summary>
        private Dictionary<FileGroup, string> checksums = new Dictionary<FileGroup, string>();
        private XmlNode rollbackNode = null;

        public bool useSSL = false;
        public List<string> DefWorcspacesPath = new List<string>();
        public string ProgramIniPath = null;

        public event UpdProgressDelegate Progress;

        public UpdateManager()
        {
            BaseApplication.LoadConfigXML();
            BaseApplication.ConfigXML config = BaseApplication.configXML;
            if (config == null)
            {
                Log("config.xml not found or invalid.");
                return;
            }
            // DefaultDirTrader takes priority over AppName when choosing the folder under the
            // user's application data.
            string appName = !String.IsNullOrEmpty(config.DefaultDirTrader) ? config.DefaultDirTrader : config.AppName;
            if (!String.IsNullOrEmpty(appName))
                AppDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\" + appName;
            updateURI = config.UpdateURI;
            if (!String.IsNullOrEmpty(updateURI))
            {
                // The URI is trimmed and given a trailing slash so that file names can be added
                // directly. For example, .../upd becomes .../upd/, and the list is then fetched
                // from .../upd/updateList.xml.
                updateURI = updateURI.Trim();
                if (!updateURI.EndsWith("/"))
                    updateURI += "/";
                useSSL = updateURI.StartsWith("https://");
            }
            // Proxy settings are read only when there is an app data folder, because proxy.ini is
            // looked for there; otherwise the downloader keeps its own settings.
            if (AppDataFolder != null)
            {
                string proxyAddress = "";
                int proxyPort = 0;
                string proxyUser = "";
                string proxyPassword = "";
                bool proxyEnabled = false;
                bool proxyAuthor = false;
                ProxyManager.GetProgramProxy(AppDataFolder + "\\proxy.ini", ref proxyAddress, ref proxyPort, ref proxyUser, ref proxyPassword, ref proxyEnabled, ref proxyAuthor);
                fileDownloader.ProxyAddress = proxyAddress;
                fileDownloader.ProxyPort = proxyPort.ToString();
                fileDownloader.ProxyUser = proxyUser;
                fileDownloader.ProxyPassword = proxyPassword;
                fileDownloader.ProxyEnabled = proxyEnabled;
                fileDownloader.ProxyAuthorEnabled = proxyAuthor;
            }
        }

        /// <summary>
        /// A manager for restoring the backup the node describes.
        /// </summary>
        public UpdateManager(XmlNode xmlNode, bool rollback)
            : this()
        {
            rollbackNode = xmlNode;
        }

        public FileDownloader FileDownloader
        {
            get { return fileDownloader; }
        }

        public string AppDataFolder
        {
            get { return appDataFolder; }
            set
            {
                // The field is set even when the folder cannot be created. The log moves there
                // only when creating or finding the folder succeeds, and any failure is swallowed.
                appDataFolder = value;
                try
                {
                    if (!Directory.Exists(value))
                        Directory.CreateDirectory(value);
                    logPath = value + "\\AutomaticUpdateAgent.log";
                }
                catch
                {
                }
            }
        }

        public string TmpFolder
        {
            // Both folder paths end with a backslash so that relative file paths can be appended
            // directly.
            get { return AppDataFolder + "\\$$TMP$$\\"; }
        }

        public string BackupFolder
        {
            get { return AppDataFolder + "\\$$BACKUP$$\\"; }
        }

        public static void Log(string message)
        {
            // The lock keeps appends from different threads apart, and any I/O failure is ignored,
            // so logging never throws into the update.
            lock (logLock)
            {
                try
                {
                    File.AppendAllText(logPath, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + message + Environment.NewLine);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Stops a running download; the download then ends with ERR_INSTALLATION_INTERRUPTED.
        /// </summary>
        public void Interrupt()
        {
            fileDownloader.Interrupt();
        }

        /// <summary>
        /// Downloads the update list into $$TMP$$; GetUpdateList returns it afterwards.
        /// </summary>
        public void DownloadUpdateFile()
        {
            // Cleared first so that after a failed call GetUpdateList returns null.
            updateList = null;
            if (AppDataFolder == null || String.IsNullOrEmpty(updateURI))
            {
                updateListResult = ErrorCodes.ERR_CANNOT_START_UPDATE;
                return;
            }
            RaiseProgress(Stages.STAGE_FOLDER_PREPARATION);
            try
            {
                if (!Directory.Exists(TmpFolder))
                    Directory.CreateDirectory(TmpFolder);
            }
            catch (Exception e)
            {
                Log("Cannot create " + TmpFolder + ": " + e.Message);
                updateListResult = ErrorCodes.ERR_CANNOT_CREATE_TMP;
                return;
            }
            RaiseProgress(Stages.STAGE_DOWNLOAD_UPDATELIST);
            if (!fileDownloader.FullUriDownLoad(updateURI + UPDATE_LIST, UPDATE_LIST, TmpFolder + UPDATE_LIST))
            {
                // The downloader's interrupt flag tells a stop by the user apart from a network or
                // server failure.
                updateListResult = fileDownloader.interruptDownloading ? ErrorCodes.ERR_INSTALLATION_INTERRUPTED : ErrorCodes.ERR_CANNOT_DOWNLOAD_UPDATELIST;
                return;
            }
            try
            {
                XmlDocument doc = new XmlDocument();
                // With no resolver, the loader does not fetch external DTDs or entities named in
                // the downloaded document.
                doc.XmlResolver = null;
                doc.Load(TmpFolder + UPDATE_LIST);
                // Only a root element named updateList is accepted; any other well-formed XML
                // counts as an invalid format.
                if (doc.DocumentElement == null || doc.DocumentElement.Name != "updateList")
                {
                    updateListResult = ErrorCodes.ERR_INVALID_UPDATELIST_FORMAT;
                    return;
                }
                updateList = doc;
                updateListResult = ErrorCodes.ERR_OK;
            }
            catch (Exception e)
            {
                Log("Invalid update list: " + e.Message);
                updateListResult = ErrorCodes.ERR_INVALID_UPDATELIST_FORMAT;
            }
        }

        public XmlDocument GetUpdateList()
        {
            return updateList;
        }

        /// <summary>
        /// ERR_OK with the byte size of the files to download when the server has a newer version,
        /// ERR_NO_NEED_UPDATE when it has not, else the error.
        /// </summary>
        public ErrorCodes CheckUpdate(out long size)
        {
            size = 0;
            // Cleared so that a repeated check does not keep files from an earlier one.
            downloadList.Clear();
            checksums.Clear();
            DownloadUpdateFile();
            if (updateListResult != ErrorCodes.ERR_OK)
                return updateListResult;

            RaiseProgress(Stages.STAGE_OPEN_CURRENTLIST);
            XmlDocument currentList = null;
            string currentListPath = Application.StartupPath + "\\" + CURRENT_LIST;
            // A missing current list is not an error: the version check is skipped and every file
            // is compared by its hash.
            if (File.Exists(currentListPath))
            {
                try
                {
                    currentList = new XmlDocument();
                    currentList.XmlResolver = null;
                    currentList.Load(currentListPath);
                }
                catch (Exception e)
                {
                    Log("Invalid current list: " + e.Message);
                    return ErrorCodes.ERR_INVALID_CURRENTLIST_FORMAT;
                }
            }

            RaiseProgress(Stages.STAGE_COMPARING_VERSION);
            if (currentList != null)
            {
                try
                {
                    string newVersion = updateList.DocumentElement.GetAttribute("version");
                    string oldVersion = currentList.DocumentElement.GetAttribute("version");
                    // Version compares each part as a number, so 1.2.10 is newer than 1.2.9. If
                    // either attribute is empty the check is skipped, and a malformed version
                    // throws into the catch below.
                    if (newVersion != "" && oldVersion != "" && new Version(newVersion) <= new Version(oldVersion))
                    {
                        RaiseProgress(Stages.STAGE_NO_NEED_UPDATE);
                        return ErrorCodes.ERR_NO_NEED_UPDATE;
                    }
                }
                catch (Exception e)
                {
                    Log("Cannot compare versions: " + e.Message);
                    return ErrorCodes.ERR_ERROR_COMPARING_VERSION;
                }
            }

            RaiseProgress(Stages.STAGE_MAKING_DOWNLOADLIST);
            try
            {
                // GetElementsByTagName finds file elements at any depth in the list, not only
                // under files.
                foreach (XmlElement node in updateList.GetElementsByTagName("file"))
                {
                    FileGroup file = new FileGroup(node.GetAttribute("name"), null, null, null, true, node.GetAttribute("size"), null);
                    // Leading and trailing slashes are trimmed so that the URI and the local path
                    // each get exactly one separator. For example, path /plugins/x/ and name a.dll
                    // give the update URI followed by plugins/x/a.dll.
                    file.Path = node.GetAttribute("path").Trim('/', '\\');
                    file.Uri = updateURI + (file.Path != "" ? file.Path.Replace('\\', '/') + "/" : "") + file.Name;
                    string md5 = node.GetAttribute("md5");
                    // A file is skipped only when the list gives a checksum that matches the
                    // installed copy. An installed file that is missing hashes to null, so it is
                    // always downloaded, and so is any file with no md5.
                    if (md5 != "" && String.Equals(md5, GetFileHash(Application.StartupPath + "\\" + RelativePath(file)), StringComparison.OrdinalIgnoreCase))
                        continue;
                    file.SortIndex = downloadList.Count;
                    downloadList.Add(file);
                    checksums[file] = md5;
                    // Adds up the sizes from the list; the total is reported with
                    // STAGE_NEED_UPDATE and used as the whole amount in download progress.
                    size += file.IntSize;
                }
            }
            catch (Exception e)
            {
                Log("Cannot make download list: " + e.Message);
                return ErrorCodes.ERR_CANNOT_MAKE_UPDATELIST;
            }
            // Reached when every listed file already matches, even if the list's version number is
            // newer.
            if (downloadList.Count == 0)
            {
                RaiseProgress(Stages.STAGE_NO_NEED_UPDATE);
                return ErrorCodes.ERR_NO_NEED_UPDATE;
            }
            RaiseProgress(Stages.STAGE_NEED_UPDATE, downloadList.Count, size);
            return ErrorCodes.ERR_OK;
        }

        /// <summary>
        /// Checks for an update and downloads its files into $$TMP$$.
        /// </summary>
        public ErrorCodes DownloadUpdate()
        {
            long size;
            ErrorCodes result = CheckUpdate(out size);
            if (result != ErrorCodes.ERR_OK)
                return result;

            RaiseProgress(Stages.STAGE_DOWNLOADING_FILES, downloadList.Count, size);
            long downloaded = 0;
            // The callback adds each block's byte count to one running total across all files.
            // STAGE_DOWNLOADING therefore carries the bytes so far and the overall size.
            fileDownloader.OnProgress = delegate(long bytes)
            {
                downloaded += bytes;
                RaiseProgress(Stages.STAGE_DOWNLOADING, downloaded, size);
            };
            foreach (FileGroup file in downloadList)
            {
                string tmpFile = TmpFolder + RelativePath(file);
                // The first file that fails ends the download; files fetched before it stay in the
                // temporary folder.
                if (!fileDownloader.FullUriDownLoad(file.Uri, file.Name, tmpFile))
                    return fileDownloader.interruptDownloading ? ErrorCodes.ERR_INSTALLATION_INTERRUPTED : ErrorCodes.ERR_DOWLOAD_FILE;
                // Each file is checked right after it downloads; an empty checksum skips the
                // check.
                if (checksums[file] != "" && !String.Equals(checksums[file], GetFileHash(tmpFile), StringComparison.OrdinalIgnoreCase))
                {
                    Log("Checksum of " + file.Name + " is incorrect.");
                    return ErrorCodes.ERR_CHECKSUM_INCORRECT;
                }
            }
            RaiseProgress(Stages.STAGE_DOWNLOADED);
            return ErrorCodes.ERR_OK;
        }

        /// <summary>
        /// Downloads the update and copies it into the program folder; the replaced files go to
        /// $$BACKUP$$ and the update list becomes the current list.
        /// </summary>
        public ErrorCodes Install()
        {
            ErrorCodes result = DownloadUpdate();
            if (result != ErrorCodes.ERR_OK)
                return result;

            RaiseProgress(Stages.STAGE_REMOVING_BACKUP);
            try
            {
                // The old backup is removed first so that the backup folder holds only the files
                // this installation replaces.
                if (Directory.Exists(BackupFolder))
                    Directory.Delete(BackupFolder, true);
            }
            catch (Exception e)
            {
                Log("Cannot clean backup: " + e.Message);
                return ErrorCodes.ERR_CANNOT_CLEAN_BACKUP;
            }

            RaiseProgress(Stages.STAGE_CRETAING_BACKUPLIST);
            // Only files that already exist in the program folder are backed up; files that are
            // new in this update have nothing to save.
            List<FileGroup> backupList = downloadList.FindAll(delegate(FileGroup file) { return File.Exists(Application.StartupPath + "\\" + RelativePath(file)); });

            RaiseProgress(Stages.STAGE_COPYING_TOBACKUP, backupList.Count);
            try
            {
                foreach (FileGroup file in backupList)
                    CopyFile(Application.StartupPath + "\\" + RelativePath(file), BackupFolder + RelativePath(file));
            }
            catch (Exception e)
            {
                Log("Cannot make backup: " + e.Message);
                return ErrorCodes.ERR_CANNOT_MAKE_BACKUP;
            }

            try
            {
                // Files are copied in download-list order, and each copy overwrites. A failure
                // stops partway, leaving the earlier files replaced and their originals in the
                // backup.
                for (int i = 0; i < downloadList.Count; i++)
                {
                    RaiseProgress(Stages.STAGE_COPYING_FILES, i, downloadList[i].Name);
                    CopyFile(TmpFolder + RelativePath(downloadList[i]), Application.StartupPath + "\\" + RelativePath(downloadList[i]));
                }
                // Each extra workspace file is copied into DefaultWorkspaces under its own file
                // name.
                foreach (string workspace in DefWorcspacesPath)
                    CopyFile(workspace, Application.StartupPath + "\\DefaultWorkspaces\\" + Path.GetFileName(workspace));
                // The branding's configuration file becomes the terminal's program.ini.
                if (ProgramIniPath != null)
                    CopyFile(ProgramIniPath, AppDataFolder + "\\" + XmlSaverLoader.FileNameWP);
            }
            catch (Exception e)
            {
                Log("Cannot copy new files: " + e.Message);
                return ErrorCodes.ERR_CANNOT_COPY_NEW;
            }

            try
            {
                // Saved only after all copies succeed. A failed installation therefore keeps the
                // old version in the current list, and the next check tries again.
                updateList.Save(Application.StartupPath + "\\" + CURRENT_LIST);
            }
            catch (Exception e)
            {
                Log("Cannot save current list: " + e.Message);
                return ErrorCodes.ERR_CANNOT_MAKE_CURRENTLIST;
            }

            RaiseProgress(Stages.STAGE_REMOVING_TMPFOLDER);
            try
            {
                // Deleting the temporary folder also removes the downloaded update list. It runs
                // last because the copies above read from that folder.
                Directory.Delete(TmpFolder, true);
            }
            catch (Exception e)
            {
                Log("Cannot clear " + TmpFolder + ": " + e.Message);
                return ErrorCodes.ERR_CANNOT_CLEAR_TMP;
            }
            RaiseProgress(Stages.STAGE_UPDATED_SUCCESS);
            return ErrorCodes.ERR_OK;
        }

        private static string RelativePath(FileGroup file)
        {
            // Turns slashes into backslashes for the local path. For example, path plugins/x and
            // name a.dll give plugins\x\a.dll, and an empty path gives just the name.
            return (file.Path != "" ? file.Path.Replace('/', '\\') + "\\" : "") + file.Name;
        }

        private static void CopyFile(string from, string to)
        {
            // The target folder is created first because File.Copy does not create folders; an
            // existing target file is overwritten.
            string dir = Path.GetDirectoryName(to);
            if (!Directory.Exists(dir))
                Directory.CreateDirectory(dir);
            File.Copy(from, to, true);
        }

        /// <summary>
        /// The MD5 of the file in lower-case hex, or null when it does not exist.
        /// </summary>
        private static string GetFileHash(string path)
        {
            if (!File.Exists(path))
                return null;
            using (MD5 md5 = new MD5CryptoServiceProvider())
            using (FileStream stream = File.OpenRead(path))
            {
                StringBuilder hash = new StringBuilder();
                foreach (byte b in md5.ComputeHash(stream))
                    hash.Append(b.ToString("x2"));
                return hash.ToString();
            }
        }

        private void RaiseProgress(Stages stage, params object[] args)
        {
            // Download progress is raised for every block read, so it is left out of the log.
            if (stage != Stages.STAGE_DOWNLOADING)
                Log(stage.ToString());
            if (Progress != null)
                Progress(this, stage, args);
        }
    }
}
