using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using AutomaticUpdateAgent;
using Xunit;

namespace ProTrader.Tests.UpdateAgent
{
    /// <summary>
    /// The agent's download window ("update"): closing it while a file downloads from a server
    /// that has stopped sending ends the download with the agent's cancel code; a server that stops
    /// during a download brings the error box on the window's thread, and its Cancel ends the download
    /// with the agent's own code; a download resumed after the box's Retry that loses its server again
    /// is resumed again and ends whole; a download interrupted while bytes come in closes its file.
    /// </summary>
    public class UpdateCancelTests : IDisposable
    {
        private readonly string appData = Path.Combine(Path.GetTempPath(), "updatecancel-" + Guid.NewGuid().ToString("N"));
        private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        private readonly ManualResetEvent sent = new ManualResetEvent(false);
        private bool stopAfterSending;
        private bool resumable; // the server answers ranges, cuts at 8 KB and 992000, and is down for the first resume
        private int bigRequests;
        private bool? boxOnWindowThread;

        public void Dispose()
        {
            listener.Stop();
            try { Directory.Delete(appData, true); } catch { }
        }

        /// <summary>The update list names one large file, of which the server sends the first 8 KB and then waits (or stops).</summary>
        private void Serve()
        {
            try
            {
                while (true)
                {
                    Socket client = listener.AcceptSocket();
                    byte[] request = new byte[4096];
                    string line = Encoding.ASCII.GetString(request, 0, client.Receive(request));
                    int from = line.Contains("Range:") ? int.Parse(Regex.Match(line, @"bytes=(\d+)").Groups[1].Value) : 0;
                    if (resumable && !line.Contains("updateList.xml") && ++bigRequests == 2)
                    {
                        client.Send(Encoding.ASCII.GetBytes("HTTP/1.1 503 Service Unavailable\r\nContent-Length: 0\r\nConnection: close\r\n\r\n"));
                        client.Close(); // down: the first resume is refused
                        continue;
                    }
                    byte[] body = line.Contains("updateList.xml")
                        ? Encoding.ASCII.GetBytes("<updateList version=\"2.0\"><files><file name=\"big.bin\" path=\"\" size=\"1000000\" md5=\"\"/></files></updateList>")
                        : new byte[(!resumable || from == 0 ? 8192 : from < 992000 ? 992000 : 1000000) - from];
                    int length = line.Contains("updateList.xml") ? body.Length : 1000000 - from;
                    client.Send(Encoding.ASCII.GetBytes("HTTP/1.1 " + (from > 0 ? "206 Partial Content" : "200 OK") + "\r\nContent-Length: " + length + "\r\nConnection: close\r\n\r\n"));
                    client.Send(body);
                    if (length == body.Length || stopAfterSending || resumable)
                        client.Close();
                    else
                        sent.Set();
                    if (length != body.Length && stopAfterSending)
                        listener.Stop();
                }
            }
            catch (Exception)
            {
                // The listener stopped: AcceptSocket throws.
            }
        }

        private UpdateManager Manager()
        {
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
            UpdateManager manager = new UpdateManager();
            manager.AppDataFolder = appData;
            typeof(UpdateManager).GetField("updateURI", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(manager, "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/");
            return manager;
        }

        [Fact]
        public void ClosingTheWindowStopsAWaitingDownload()
        {
            using (InstallatorForm form = new InstallatorForm(Manager(), false))
            {
                form.Show();
                for (int i = 0; i < 1000 && !sent.WaitOne(10); i++)
                    Application.DoEvents();
                Assert.True(sent.WaitOne(0));
                Thread.Sleep(200);
                Application.DoEvents();
                form.Close(); // the window's close box; Cancel does the same
                for (int i = 0; i < 1000 && form.Visible; i++)
                {
                    Application.DoEvents();
                    Thread.Sleep(10);
                }
                Assert.False(form.Visible);
                Assert.Equal(ErrorCodes.ERR_INSTALLATION_INTERRUPTED, form.Result);
            }
        }

        [Fact]
        public void AnInterruptedDownloadLetsGoOfItsFile()
        {
            Manager();
            FileDownloader downloader = new FileDownloader();
            downloader.OnProgress = delegate { downloader.Interrupt(); }; // Cancel while bytes come in
            string tmp = Path.Combine(appData, "big.bin");
            Assert.False(downloader.DownLoad("http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/", "big.bin", tmp));
            new FileStream(tmp, FileMode.Create, FileAccess.Write, FileShare.None).Close(); // the next try writes it again
        }

        /// <summary>Runs the download window until it closes, answering the first error box with the given button.</summary>
        private ErrorCodes RunAnsweringTheBox(UpdateManager manager, DialogResult answer)
        {
            using (InstallatorForm form = new InstallatorForm(manager, false))
            using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer())
            {
                timer.Interval = 50;
                timer.Tick += delegate
                {
                    Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm");
                    if (box == null)
                        return;
                    timer.Stop();
                    boxOnWindowThread = !box.InvokeRequired;
                    box.Invoke(new MethodInvoker(delegate { box.DialogResult = answer; })); // the box's Retry or Cancel
                };
                timer.Start();
                form.Show();
                for (int i = 0; i < 1000 && form.Visible; i++)
                {
                    Application.DoEvents();
                    Thread.Sleep(10);
                }
                Assert.False(form.Visible);
                return form.Result;
            }
        }

        [Fact]
        public void ADownloadThatLosesItsServerShowsItsBoxOnTheWindow()
        {
            stopAfterSending = true;
            Assert.Equal(ErrorCodes.ERR_DOWLOAD_FILE, RunAnsweringTheBox(Manager(), DialogResult.Cancel));
            Assert.True(boxOnWindowThread);
        }

        [Fact]
        public void ADownloadThatLosesItsServerTwiceEndsWhole()
        {
            resumable = true;
            UpdateManager manager = Manager();
            Assert.Equal(ErrorCodes.ERR_OK, RunAnsweringTheBox(manager, DialogResult.Retry));
            Assert.Equal(1000000, new FileInfo(manager.TmpFolder + "big.bin").Length);
        }
    }
}
