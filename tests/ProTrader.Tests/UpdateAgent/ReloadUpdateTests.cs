using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace ProTrader.Tests.UpdateAgent
{
    /// <summary>
    /// ProTrader.exe '\c EMULATOR' (its Main, in its own application domain): "Reload Now?" › Yes closes the
    /// window, and then Main starts the update agent beside the program. Here the program's folder is the test
    /// host's, which has no agent: the start shows as Process's "file not found".
    /// </summary>
    public class ReloadUpdateTests
    {
        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

        public class Probe : MarshalByRefObject
        {
            /// <summary>Runs Main, answers "Reload Now?" with Yes and "Save all workspaces?" with No; tells what Main ended with.</summary>
            public string Reload()
            {
                // The terminal reads its connections (EMULATOR among them) from APPDATA's program.ini.
                string appData = Path.Combine(Path.GetTempPath(), "reloadupdate-" + Guid.NewGuid().ToString("N")), oldAppData = Environment.GetEnvironmentVariable("APPDATA");
                Directory.CreateDirectory(Path.Combine(appData, "PT MultiStation"));
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "program.ini"), Path.Combine(appData, "PT MultiStation", "program.ini"));
                Environment.SetEnvironmentVariable("APPDATA", appData);
                Timer timer = new Timer { Interval = 100 };
                bool asked = false;
                timer.Tick += delegate
                {
                    Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm");
                    if (box != null)
                        box.DialogResult = DialogResult.No;
                    com.bravoro.zendetro.gui.NetTrader window = Application.OpenForms.OfType<com.bravoro.zendetro.gui.NetTrader>().FirstOrDefault();
                    if (!asked && window != null && window.Visible)
                    {
                        asked = true; // the reload runs after this tick, so that later ticks answer the box its close brings
                        window.BeginInvoke(new MethodInvoker(delegate { window.GetType().GetMethod("HandleReloadPromptResult", Any).Invoke(window, new object[] { DialogResult.Yes }); }));
                    }
                };
                timer.Start();
                try
                {
                    AppDomain.CurrentDomain.ExecuteAssembly(typeof(NetTraderStarter).Assembly.Location, new[] { "\\c", "EMULATOR" });
                    return "no start";
                }
                catch (Exception e)
                {
                    return e.TargetSite.DeclaringType.Name + " " + e.GetType().Name;
                }
                finally
                {
                    timer.Dispose();
                    Environment.SetEnvironmentVariable("APPDATA", oldAppData);
                    try { Directory.Delete(appData, true); } catch { }
                }
            }
        }

        [Fact]
        public void ReloadNowStartsTheUpdateAgentOnceTheWindowHasClosed()
        {
            AppDomainSetup setup = AppDomain.CurrentDomain.SetupInformation;
            setup.ShadowCopyFiles = "false";
            AppDomain domain = AppDomain.CreateDomain("terminal", null, setup);
            try
            {
                Probe probe = (Probe)domain.CreateInstanceAndUnwrap(typeof(Probe).Assembly.FullName, typeof(Probe).FullName);
                Assert.False(File.Exists(Path.Combine(Application.StartupPath, "AutomaticUpdateAgent.exe")));
                Assert.Equal("Process Win32Exception", probe.Reload());
            }
            finally
            {
                Programs.ProgramsTests.Unload(domain);
            }
        }
    }
}
