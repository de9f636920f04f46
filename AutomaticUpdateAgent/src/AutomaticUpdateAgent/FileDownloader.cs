/*
 * Downloads one file over HTTP into a local temporary file, either directly or through a proxy
 * with optional credentials, reading 1024 bytes at a time. DownLoad and FullUriDownLoad open a
 * request and copy the response into the file. If the stream ends before the expected length, they
 * reopen the request with a byte range that starts after the bytes already saved. Errors are
 * logged through UpdateManager and, unless hidden, offered to the user as a Retry/Cancel box
 * through AskRetry. Interrupt sets the shared flags and aborts the request held in httpReq, and
 * each request reads the proxy settings when it is built.
 */
using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using com.bravoro.zendetro.util;

namespace AutomaticUpdateAgent
{
    // Auxilary class
    // implements HTTP file downloading, supports proxy server
    public class FileDownloader
    {
        /// <summary>
        /// Size of the read buffer and the most bytes taken from the response stream per Read call,
        /// so each OnProgress report is at most this many bytes.
        /// </summary>
        private const int REQUEST_SIZE = 1024;

        /// <summary>
        /// When true, connection and read errors are only logged, with no Retry/Cancel box.
        /// Access-denied errors on the local file still ask the user, because that catch does not
        /// check this flag.
        /// </summary>
        public bool HideErrors = false;
        private string FProxyAddress = "";
        private string FProxyPort = "";
        /// <summary>
        /// Checked before every read, so an interrupt takes effect at the next 1024-byte chunk.
        /// DownLoad never clears it or HideErrors, so once Interrupt has run, any later download on
        /// the same instance returns false at its first read.
        /// </summary>
        public bool interruptDownloading = false;

        private string FProxyUser = "";
        private string FProxyPassword = "";

        private bool FProxyEnabled = false;
        private bool FProxyAuthorEnabled = false;

        /// <summary>
        /// Receives byte counts from DownLoad and FullUriDownLoad, where each call carries the size
        /// of one chunk rather than a running total.
        /// </summary>
        public ProgressDelegate OnProgress = null;

        // the window the download runs for: its error boxes show on that window's thread
        public Control Owner = null;

        // the request being read, so that Interrupt can abort a read that waits
        private HttpWebRequest httpReq;

        #region Public

        public FileDownloader()
        {
        }

        public string ProxyAddress
        {
            get
            {
                return FProxyAddress;
            }

            set
            {
                FProxyAddress = value;
            }
        }

        public string ProxyPort
        {
            get
            {
                return FProxyPort;
            }

            set
            {
                FProxyPort = value;
            }
        }

        /// <summary>
        /// Gives "address:port" when an address is set and the port is not null, and otherwise an
        /// empty string. The download methods read that empty string as a request for the system
        /// default proxy.
        /// </summary>
        private string GetProxyAddress
        {
            get
            {
                if (!String.IsNullOrEmpty(FProxyAddress) && FProxyPort != null)
                {
                    return FProxyAddress + ":" + FProxyPort;
                }
                else
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// Credentials are built only when proxy authorization is on and both user and password are
        /// non-null. A null result leaves the proxy's own credentials untouched.
        /// </summary>
        private ICredentials GetCredentials
        {
            get
            {
                if (FProxyAuthorEnabled && FProxyUser != null && FProxyPassword != null)
                    return new NetworkCredential(FProxyUser, FProxyPassword);
                else return null;
            }
        }

        public string ProxyUser
        {
            get
            {
                return FProxyUser;
            }
            set
            {
                FProxyUser = value;
            }
        }

        public string ProxyPassword
        {
            get
            {
                return FProxyPassword;
            }
            set
            {
                FProxyPassword = value;
            }
        }



        public bool ProxyEnabled
        {
            get
            {
                return FProxyEnabled;
            }
            set
            {
                FProxyEnabled = value;
            }
        }

        public bool ProxyAuthorEnabled
        {
            get
            {
                return FProxyAuthorEnabled;
            }

            set
            {
                FProxyAuthorEnabled = value;
            }
        }
        #endregion

        /// <summary>
        /// When Owner belongs to another thread, the call is re-sent through Invoke, where
        /// InvokeRequired is false and the box is shown directly. With no Owner, the box shows
        /// unowned on the calling thread.
        /// </summary>
        private DialogResult AskRetry(string text, string caption)
        {
            if (Owner != null && Owner.InvokeRequired)
                return (DialogResult)Owner.Invoke(new Func<string, string, DialogResult>(AskRetry), text, caption);
            return System.Windows.Forms.MessageBox.Show(Owner, text, caption, MessageBoxButtons.RetryCancel);
        }

        // stops the download: the request is aborted and the error it causes is not shown
        public void Interrupt()
        {
            // The flags are set before the abort, so the exception the aborted read throws is
            // already hidden when the catch checks HideErrors.
            interruptDownloading = true;
            HideErrors = true;
            // Copied to a local first, so a download thread that replaces httpReq between the null
            // check and Abort cannot make this call fail.
            HttpWebRequest request = httpReq;
            if (request != null)
                request.Abort();
        }

        private bool fileDownloaded = false;
        private long downloadedData = 0;

        private void client_DownloadFileCompleted(object sender,
            System.ComponentModel.AsyncCompletedEventArgs e)
        {
            fileDownloaded = true;
        }


        // parts of file are received, downloadedData show number of downloaded bytes
        private void client_DownloadProgressChanged(object sender,
            System.Net.DownloadProgressChangedEventArgs e)
        {
            // Holds the cumulative count from the event and hands that running total to
            // OnProgress. The download methods instead report the size of each chunk.
            downloadedData = e.BytesReceived;
            if (OnProgress != null) OnProgress(downloadedData);
        }

        // method download file from path, downloaded data puted to tmpFileName
        // return true if successful, or false in otherwise

        public bool DownLoad(string path, string fileName, string tmpFileName)
        {
            FileStream fStream = null;
            Stream responceStream = null;
            long totalBytes = 0;

            HttpWebResponse webResp;

            byte[] requestData = new byte[REQUEST_SIZE];
            int requestRead = 0;
            long receivedAlready = 0;

            // create dir
            try
            {

                // For a bare file name this returns an empty string, and creating that directory
                // throws. The empty catch swallows that, as it does any other failure here, and a
                // real problem surfaces when the FileStream is opened.
                string dir = Path.GetDirectoryName(tmpFileName);

                if (!Directory.Exists(dir)) Directory.CreateDirectory(dir);
            }
            catch (Exception e)
            {
                // for future
            }

            // delete file if exist 
            try
            {
                if (File.Exists(tmpFileName))
                {
                    // The read-only attribute is cleared first, because File.Delete refuses
                    // read-only files.
                    File.SetAttributes(tmpFileName, FileAttributes.Normal);
                    File.Delete(tmpFileName);
                }
            }
            catch (Exception exc)
            {
                // do nothing (will be handled when connect to file);
            }

            // open http connection and get stream
            while (true)
            {
                try
                {
                    // The URL is path and fileName joined as they are, with no separator added, so
                    // path must end with one.
                    httpReq = (HttpWebRequest)HttpWebRequest.Create(path + fileName);
                    // This is nonzero only after a read error was retried part way through. The
                    // request then resumes at that offset, and the int cast limits resuming to
                    // files under 2 GB.
                    if (receivedAlready > 0) httpReq.AddRange((int)receivedAlready);
                    if (FProxyEnabled)
                    {
                        // setting proxy
                        string proxyAddress = GetProxyAddress;
                        if (proxyAddress != "")
                            httpReq.Proxy = new WebProxy(proxyAddress);
                        else httpReq.Proxy = WebProxy.GetDefaultProxy();
                        ICredentials cred = GetCredentials;
                        if (cred != null) httpReq.Proxy.Credentials = cred;
                    }
                    else
                    {
                        // A null Proxy makes the request connect directly and bypass any system
                        // proxy settings.
                        httpReq.Proxy = null;
                    }

                    webResp = (HttpWebResponse)httpReq.GetResponse();
                    responceStream = webResp.GetResponseStream();
                    // For a range request ContentLength counts only the remaining bytes, so the
                    // bytes already saved are added back. For example, 3000 saved plus 2000
                    // returned gives 5000. If the length is unknown (-1), the total falls below
                    // receivedAlready, so the short-read check never fires and the first empty
                    // read ends the file.
                    totalBytes = receivedAlready + webResp.ContentLength;
                }
                catch (Exception exc)
                {
                    UpdateManager.Log("Error message: " + exc.Message);
                    // A thread abort never prompts. Retry repeats the connection attempt, and
                    // Cancel or a hidden error returns false.
                    if (!(exc is ThreadAbortException) && (!HideErrors))
                    {
                        DialogResult res = AskRetry(exc.Message + "\n" + Resources.getResource("tryAgain"), Resources.getResource("errorOccuredDuring") + " " + fileName);
                        if (res == DialogResult.Retry)
                        {
                            continue;
                        }
                    }
                    return false;
                }

                // file downloading
                while (true)
                {
                    try
                    {
                        // The file is created only before the first byte. On a resumed attempt the
                        // stream kept open from before is reused, so new bytes land after the
                        // saved ones.
                        if (receivedAlready == 0)
                            fStream = new FileStream(tmpFileName, FileMode.Create);

                        do
                        {
                            if (interruptDownloading == true)
                            {
                                // The partial file is closed but left on disk.
                                responceStream.Close();
                                fStream.Flush();
                                fStream.Close();
                                return false;
                            }

                            requestRead = responceStream.Read(requestData, 0, REQUEST_SIZE);

                            // An empty read before the expected total means the server closed
                            // early. Example: total 5000, 3000 saved, Read returns 0, so a new
                            // request asks for bytes from offset 3000 onward.
                            if (requestRead == 0 && receivedAlready < totalBytes)
                            {
                                UpdateManager.Log("Downloading file " + fileName + " ended unexpectedly. Try again...");
                                // if downloading interrupted try to download remained file parts again
                                responceStream.Close();
                                httpReq = (HttpWebRequest)HttpWebRequest.Create(path + fileName);
                                // This reconnect runs inside the inner try, so a failure here goes
                                // to the catches below rather than to the connection retry loop.
                                httpReq.AddRange((int)receivedAlready);
                                if (FProxyEnabled)
                                {
                                    // setting proxy
                                    string proxyAddress = GetProxyAddress;
                                    if (proxyAddress != "")
                                        httpReq.Proxy = new WebProxy(proxyAddress);
                                    else httpReq.Proxy = WebProxy.GetDefaultProxy();
                                    ICredentials cred = GetCredentials;
                                    if (cred != null) httpReq.Proxy.Credentials = cred;
                                }
                                else
                                {
                                    httpReq.Proxy = null;
                                }
                                webResp = (HttpWebResponse)httpReq.GetResponse();
                                responceStream = webResp.GetResponseStream();
                                // Set to 1 only to keep the do-while running. Nothing is written
                                // for it, and the next pass reads from the new stream.
                                requestRead = 1;
                            }
                            else
                            {
                                // A zero read that reaches here has met the expected total. It
                                // writes nothing, reports 0 to OnProgress and ends the loop.
                                fStream.Write(requestData, 0, requestRead);
                                receivedAlready += requestRead;
                                if (OnProgress != null)
                                    OnProgress(requestRead);
                            }
                        } while (requestRead > 0);

                        responceStream.Close();
                        fStream.Flush();
                        fStream.Close();
                        return true;
                    }
                    catch (UnauthorizedAccessException e)
                    {
                        // Access-denied errors on the local file close the file and always ask the
                        // user. Retry re-enters the inner loop on the same response stream, and
                        // any other answer returns false.
                        UpdateManager.Log("Error message: " + e.Message);
                        if (fStream != null)
                        {
                            fStream.Flush();
                            fStream.Close();
                        }
                        DialogResult test = AskRetry(e.Message, Resources.getResource("errorOccuredDuring") + " " + fileName);
                        if (test == DialogResult.Cancel)
                            return false;
                        else if (test == DialogResult.Retry)
                            continue;
                        else
                            return false;
                    }
                    catch (Exception exc)
                    {
                        UpdateManager.Log("Error message: " + exc.Message);
                        if (!(exc is ThreadAbortException) && (!HideErrors))
                        {
                            DialogResult res = AskRetry(exc.Message + "\n" + Resources.getResource("tryAgain"), Resources.getResource("errorOccuredDuring") + " " + fileName);
                            // Retry breaks out to the outer loop, which reconnects. The file is
                            // left open and receivedAlready is kept, so a request with a range
                            // continues the transfer.
                            if (res == DialogResult.Retry) break;
                        }
                        if (fStream != null)
                        {
                            fStream.Flush();
                            fStream.Close();
                        }
                        return false;
                    }
                }
            }
        }

        // method download file from path, downloaded data puted to tmpFileName
        // return true if successful, or false in otherwise
        public bool FullUriDownLoad(string path, string fileName, string tmpFileName)
        {
            // Behaves like DownLoad, except that path is the complete URL. fileName appears only
            // in log lines and dialog captions.
            FileStream fStream = null;
            Stream responceStream = null;
            long totalBytes = 0;

            HttpWebResponse webResp;

            byte[] requestData = new byte[REQUEST_SIZE];
            int requestRead = 0;
            long receivedAlready = 0;

            // create dir
            try
            {

                string dir = Path.GetDirectoryName(tmpFileName);

                if (!Directory.Exists(dir)) Directory.CreateDirectory(dir);
            }
            catch (Exception e)
            {
                // for future
            }

            // delete file if exist 
            try
            {
                if (File.Exists(tmpFileName))
                {
                    File.SetAttributes(tmpFileName, FileAttributes.Normal);
                    File.Delete(tmpFileName);
                }
            }
            catch (Exception exc)
            {
                // do nothing (will be handled when connect to file);
            }

            // open http connection and get stream
            while (true)
            {
                try
                {
                    // The whole URL comes from path, so fileName here does not change which
                    // resource is requested.
                    httpReq = (HttpWebRequest)HttpWebRequest.Create(path);
                    // As in DownLoad, this resumes only after a retried read error, and the int
                    // cast limits the offset to under 2 GB.
                    if (receivedAlready > 0) httpReq.AddRange((int)receivedAlready);
                    if (FProxyEnabled)
                    {
                        // setting proxy
                        string proxyAddress = GetProxyAddress;
                        if (proxyAddress != "")
                            httpReq.Proxy = new WebProxy(proxyAddress);
                        else httpReq.Proxy = WebProxy.GetDefaultProxy();
                        ICredentials cred = GetCredentials;
                        if (cred != null) httpReq.Proxy.Credentials = cred;
                    }
                    else
                    {
                        httpReq.Proxy = null;
                    }

                    webResp = (HttpWebResponse)httpReq.GetResponse();
                    responceStream = webResp.GetResponseStream();
                    // Saved bytes plus the remaining length of the response. An unknown length of
                    // -1 disables the short-read reconnect below.
                    totalBytes = receivedAlready + webResp.ContentLength;
                }
                catch (Exception exc)
                {
                    UpdateManager.Log("Error message: " + exc.Message);
                    if (!(exc is ThreadAbortException) && (!HideErrors))
                    {
                        DialogResult res = AskRetry(exc.Message + "\n" + Resources.getResource("tryAgain"), Resources.getResource("errorOccuredDuring") + " " + fileName);
                        if (res == DialogResult.Retry)
                        {
                            continue;
                        }
                    }
                    return false;
                }

                // file downloading
                while (true)
                {
                    try
                    {
                        if (receivedAlready == 0)
                            fStream = new FileStream(tmpFileName, FileMode.Create);

                        do
                        {
                            if (interruptDownloading == true)
                            {
                                responceStream.Close();
                                fStream.Flush();
                                fStream.Close();
                                return false;
                            }

                            requestRead = responceStream.Read(requestData, 0, REQUEST_SIZE);

                            // Reconnects with a range from the bytes already saved when the stream
                            // ends before totalBytes, using the same full URL.
                            if (requestRead == 0 && receivedAlready < totalBytes)
                            {
                                UpdateManager.Log("Downloading file " + fileName + " ended unexpectedly. Try again...");
                                // if downloading interrupted try to download remained file parts again
                                responceStream.Close();
                                httpReq = (HttpWebRequest)HttpWebRequest.Create(path);
                                httpReq.AddRange((int)receivedAlready);
                                if (FProxyEnabled)
                                {
                                    // setting proxy
                                    string proxyAddress = GetProxyAddress;
                                    if (proxyAddress != "")
                                        httpReq.Proxy = new WebProxy(proxyAddress);
                                    else httpReq.Proxy = WebProxy.GetDefaultProxy();
                                    ICredentials cred = GetCredentials;
                                    if (cred != null) httpReq.Proxy.Credentials = cred;
                                }
                                else
                                {
                                    httpReq.Proxy = null;
                                }
                                webResp = (HttpWebResponse)httpReq.GetResponse();
                                responceStream = webResp.GetResponseStream();
                                // Keeps the loop going without writing, so the next read comes
                                // from the reopened stream.
                                requestRead = 1;
                            }
                            else
                            {
                                fStream.Write(requestData, 0, requestRead);
                                receivedAlready += requestRead;
                                if (OnProgress != null)
                                    OnProgress(requestRead);
                            }
                        } while (requestRead > 0);

                        responceStream.Close();
                        fStream.Flush();
                        fStream.Close();
                        return true;
                    }
                    catch (UnauthorizedAccessException e)
                    {
                        UpdateManager.Log("Error message: " + e.Message);
                        if (fStream != null)
                        {
                            fStream.Flush();
                            fStream.Close();
                        }
                        // Asked even when HideErrors is set, since this catch does not check it.
                        DialogResult test = AskRetry(e.Message, Resources.getResource("errorOccuredDuring") + " " + fileName);
                        if (test == DialogResult.Cancel)
                            return false;
                        else if (test == DialogResult.Retry)
                            continue;
                        else
                            return false;
                    }
                    catch (Exception exc)
                    {
                        UpdateManager.Log("Error message: " + exc.Message);
                        if (!(exc is ThreadAbortException) && (!HideErrors))
                        {
                            DialogResult res = AskRetry(exc.Message + "\n" + Resources.getResource("tryAgain"), Resources.getResource("errorOccuredDuring") + " " + fileName);
                            // Retry goes back to the outer loop to reconnect, with the open file
                            // and the saved count kept, so the next request resumes from that
                            // offset.
                            if (res == DialogResult.Retry) break;
                        }
                        if (fStream != null)
                        {
                            fStream.Flush();
                            fStream.Close();
                        }
                        return false;
                    }
                }
            }
        }
    }
}
