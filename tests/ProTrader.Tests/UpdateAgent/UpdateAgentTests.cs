/*
 * Runs the update agent executable as its own process against a local update server, inside a
 * per-instance temp tree holding a program folder, a served folder and a home folder. The
 * constructor copies the agent and its libraries into the program folder, writes a config.xml
 * naming a free loopback port, and starts the server on that port to serve the served folder as
 * version 2.0. Dispose stops the server and deletes the tree. RunAgent points HOME,
 * XDG_CONFIG_HOME and APPDATA at the temp home, so the agent's proxy.ini and its downloads land
 * under the tree, and it returns the agent's exit code.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Xml;
using Xunit;

namespace ProTrader.Tests.UpdateAgent
{
    /// <summary>
    /// Runs AutomaticUpdateAgent.exe the way the terminal does (NetTrader.Updates.cs) against the
    /// stand-in update server, in a temp program folder with its own config.xml and a temp home.
    /// </summary>
    public class UpdateAgentTests : IDisposable
    {
        private const string AppName = "PT MultiStation";
        /// <summary>
        /// A fresh GUID per instance keeps tests that run in parallel or repeat from sharing files.
        /// </summary>
        private readonly string root = Path.Combine(Path.GetTempPath(), "updateagent-" + Guid.NewGuid().ToString("N"));
        private readonly string program, served, appData;
        private readonly UpdateServer.UpdateServer server;

        public UpdateAgentTests()
        {
            program = Path.Combine(root, "program");
            served = Path.Combine(root, "served");
            appData = Path.Combine(root, "home", ".config");
            Directory.CreateDirectory(program);
            Directory.CreateDirectory(Path.Combine(served, "DefaultWorkspaces"));
            File.WriteAllBytes(Path.Combine(served, "new.dll"), new byte[1000]);
            File.WriteAllText(Path.Combine(served, "DefaultWorkspaces", "a.wrk"), "workspace");
            // CodeBase is a file URI, and LocalPath turns it into a path, so the folder is where
            // the agent assembly was loaded from.
            string bin = Path.GetDirectoryName(new Uri(typeof(AutomaticUpdateAgent.UpdateManager).Assembly.CodeBase).LocalPath);
            foreach (string file in new[] { "AutomaticUpdateAgent.exe", "com.bravoro.zendetro.dll", "PTLRuntime.dll", "PinkieControls.dll" })
                File.Copy(Path.Combine(bin, file), Path.Combine(program, file));
            // Binding to port 0 lets the system pick a free port. The listener is stopped at once
            // so that the server can bind that same port.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            File.WriteAllText(Path.Combine(program, "config.xml"),
                "<config><appName>" + AppName + "</appName><updateURI>http://127.0.0.1:" + port + "/</updateURI></config>");
            server = new UpdateServer.UpdateServer(port, served, "2.0", "Release 2.0");
            server.Start();
        }

        public void Dispose()
        {
            server.Stop();
            try { Directory.Delete(root, true); } catch { }
        }

        private int RunAgent(string argument)
        {
            bool mono = Type.GetType("Mono.Runtime") != null;
            string exe = Path.Combine(program, "AutomaticUpdateAgent.exe");
            // Under Mono, the executable is started through the mono runtime, with the agent's
            // path quoted as its first argument.
            ProcessStartInfo info = new ProcessStartInfo(mono ? "mono" : exe, (mono ? "\"" + exe + "\" " : "") + argument);
            info.UseShellExecute = false;
            info.WorkingDirectory = program;
            info.EnvironmentVariables["HOME"] = Path.Combine(root, "home");
            info.EnvironmentVariables["XDG_CONFIG_HOME"] = appData;
            info.EnvironmentVariables["APPDATA"] = appData;
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (Process process = Process.Start(info))
            {
                // A hung agent is killed after 60 seconds, and the test fails with a
                // TimeoutException naming the argument instead of blocking.
                if (!process.WaitForExit(60000))
                {
                    process.Kill();
                    throw new TimeoutException("AutomaticUpdateAgent.exe " + argument);
                }
                return process.ExitCode;
            }
        }

        [Fact]
        public void CheckUpdateReportsTheUpdateAndUpdateDownloadsIt()
        {
            // A proxy switched on with no address set goes through the system's default proxy.
            Directory.CreateDirectory(Path.Combine(appData, AppName));
            File.WriteAllText(Path.Combine(appData, AppName, "proxy.ini"), "<user proxyserver=\"\" proxyport=\"0\" proxyUser=\"\" proxyPassword=\"\" proxyenabled=\"True\" authorizationType=\"False\"/>");
            // The terminal takes any positive code as "update available" (on Unix always 1).
            int check = RunAgent("checkUpdate");
            Assert.True(check > 0, "exit code " + check);
            // The assertions below show the agent leaving updateList.xml and the downloaded files
            // in this folder under the app's config folder.
            string tmp = Path.Combine(appData, AppName, "$$TMP$$");
            XmlDocument list = new XmlDocument();
            list.Load(Path.Combine(tmp, "updateList.xml"));
            Assert.Equal("Release 2.0", list.GetElementsByTagName("releaseNotes")[0].InnerText);

            // The served 1000-byte new.dll and DefaultWorkspaces/a.wrk must then appear in the
            // temp folder with unchanged sizes and contents.
            Assert.Equal(1, RunAgent("update"));
            Assert.Equal(1000, new FileInfo(Path.Combine(tmp, "new.dll")).Length);
            Assert.Equal("workspace", File.ReadAllText(Path.Combine(tmp, "DefaultWorkspaces", "a.wrk")));
        }

        [Fact]
        public void CheckUpdateAnswersZeroWhenTheServerHasNoNewerVersion()
        {
            // A current list at version 2.0 equals the server's version, so there is nothing newer
            // to report.
            File.WriteAllText(Path.Combine(program, "currentList.xml"), "<updateList version=\"2.0\"><files/></updateList>");
            Assert.Equal(0, RunAgent("checkUpdate"));
            // With the server stopped, the second run reaches a closed port.
            server.Stop();
            Assert.Equal(0, RunAgent("checkUpdate")); // an unreachable server is no update either
        }
    }
}
