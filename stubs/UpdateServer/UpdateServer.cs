// Stand-in for the update server of the update agent (AutomaticUpdateAgent.exe): a plain HTTP
// server on 127.0.0.1 that serves the files of one folder and, at /updateList.xml, the update list
// the agent reads: <updateList version=".."><releaseNotes><note>..</note></releaseNotes>
// <files><file name=".." path=".." size=".." md5=".."/></files></updateList>.
// Start: UpdateServer.exe PORT FOLDER VERSION [NOTE...]; config.xml's updateURI is then
// http://127.0.0.1:PORT/
using System;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Xml;

namespace UpdateServer
{
    /// <summary>
    /// Serves one folder over HTTP from a background thread. Start opens the listener, and Serve
    /// then answers requests one at a time until Stop closes it, closing each response even when
    /// Answer throws. Answer rebuilds the update list on every request, giving each file its
    /// folder-relative path, size and lowercase hex MD5. It returns 404 for a missing file or for a
    /// name that resolves outside the folder. Of a Range header it honours only the start offset.
    /// </summary>
    public class UpdateServer
    {
        private HttpListener listener = new HttpListener();
        private string folder;
        private string version;
        private string[] notes;

        public UpdateServer(int port, string folder, string version, params string[] notes)
        {
            this.folder = Path.GetFullPath(folder);
            this.version = version;
            this.notes = notes;
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        }

        public void Start()
        {
            listener.Start();
            Thread thread = new Thread(Serve);
            thread.IsBackground = true;
            thread.Start();
        }

        public void Stop()
        {
            listener.Close();
        }

        /// <summary>
        /// The update list of every file under the folder.
        /// </summary>
        public byte[] UpdateList()
        {
            MemoryStream xml = new MemoryStream();
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Encoding = new UTF8Encoding(false);
            XmlWriter writer = XmlWriter.Create(xml, settings);
            writer.WriteStartElement("updateList");
            writer.WriteAttributeString("version", version);
            writer.WriteStartElement("releaseNotes");
            foreach (string note in notes)
                writer.WriteElementString("note", note);
            writer.WriteEndElement();
            writer.WriteStartElement("files");
            foreach (string file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories))
            {
                string path = Path.GetDirectoryName(file).Substring(folder.Length).Trim(Path.DirectorySeparatorChar).Replace(Path.DirectorySeparatorChar, '/');
                writer.WriteStartElement("file");
                writer.WriteAttributeString("name", Path.GetFileName(file));
                writer.WriteAttributeString("path", path);
                writer.WriteAttributeString("size", new FileInfo(file).Length.ToString());
                using (MD5 md5 = MD5.Create())
                    writer.WriteAttributeString("md5", BitConverter.ToString(md5.ComputeHash(File.ReadAllBytes(file))).Replace("-", "").ToLower());
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.Close();
            return xml.ToArray();
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    Answer(context);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine(e.Message);
                }
                finally
                {
                    context.Response.Close();
                }
            }
        }

        private void Answer(HttpListenerContext context)
        {
            string name = Uri.UnescapeDataString(context.Request.Url.AbsolutePath).TrimStart('/');
            byte[] data;
            if (name == "updateList.xml")
                data = UpdateList();
            else
            {
                string file = Path.GetFullPath(Path.Combine(folder, name));
                if (!file.StartsWith(folder) || !File.Exists(file))
                {
                    context.Response.StatusCode = 404;
                    return;
                }
                data = File.ReadAllBytes(file);
            }
            // A resumed download asks for "bytes=N-".
            int from = 0;
            string range = context.Request.Headers["Range"];
            if (range != null && range.StartsWith("bytes="))
            {
                from = Math.Min(data.Length, int.Parse(range.Substring(6).Split('-')[0]));
                context.Response.StatusCode = 206;
            }
            context.Response.ContentLength64 = data.Length - from;
            context.Response.OutputStream.Write(data, from, data.Length - from);
        }

        public static void Main(string[] args)
        {
            if (args.Length < 3)
            {
                Console.WriteLine("UpdateServer.exe PORT FOLDER VERSION [NOTE...]");
                return;
            }
            string[] notes = new string[args.Length - 3];
            Array.Copy(args, 3, notes, 0, notes.Length);
            UpdateServer server = new UpdateServer(int.Parse(args[0]), args[1], args[2], notes);
            server.Start();
            Console.WriteLine("Serving " + args[1] + " at http://127.0.0.1:" + args[0] + "/");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
