using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using AutomaticUpdateAgent;
using Xunit;

namespace ProTrader.Tests.UpdateAgent
{
    /// <summary>
    /// The agent's download window ("update") when its server stops during a download: the error box
    /// shows on the window's thread, and its Cancel ends the download with the agent's own code.
    /// </summary>
    public class UpdateAgentDownloadTests : IDisposable
    {
        private readonly string appData = Path.Combine(Path.GetTempPath(), "updatedownload-" + Guid.NewGuid().ToString("N"));
        private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);

        public void Dispose()
        {
            listener.Stop();
            try { Directory.Delete(appData, true); } catch { }
        }

        /// <summary>The update list names one large file; the server sends its first 8 KB and stops.</summary>
        private void Serve()
        {
            try
            {
                while (true)
                {
                    Socket client = listener.AcceptSocket();
                    byte[] request = new byte[4096];
                    string line = Encoding.ASCII.GetString(request, 0, client.Receive(request));
                    byte[] body = line.Contains("updateList.xml")
                        ? Encoding.ASCII.GetBytes("<updateList version=\"2.0\"><files><file name=\"big.bin\" path=\"\" size=\"1000000\" md5=\"\"/></files></updateList>")
                        : new byte[8192];
                    int length = line.Contains("updateList.xml") ? body.Length : 1000000;
                    client.Send(Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: " + length + "\r\nConnection: close\r\n\r\n"));
                    client.Send(body);
                    if (length != body.Length)
                        listener.Stop();
                    client.Close();
                }
            }
            catch (Exception)
            {
                // The listener stopped: AcceptSocket throws.
            }
        }

        [Fact]
        public void ADownloadThatLosesItsServerShowsItsBoxOnTheWindow()
        {
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
            UpdateManager manager = new UpdateManager();
            manager.AppDataFolder = appData;
            typeof(UpdateManager).GetField("updateURI", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(manager, "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/");

            bool? boxOnWindowThread = null;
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
                    box.Invoke(new MethodInvoker(delegate { box.DialogResult = DialogResult.Cancel; })); // the box's Cancel
                };
                timer.Start();
                form.Show();
                for (int i = 0; i < 1000 && form.Visible; i++)
                {
                    Application.DoEvents();
                    Thread.Sleep(10);
                }
                Assert.True(boxOnWindowThread);
                Assert.False(form.Visible);
                Assert.Equal(ErrorCodes.ERR_DOWLOAD_FILE, form.Result);
            }
        }
    }
}
