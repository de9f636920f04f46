using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using com.bravoro.zendetro.controls;
using ProTrader.Tests.Screens;
using Xunit;

namespace ProTrader.Tests.Workspaces
{
    /// <summary>A workspace tab (the shipped Default.wrk) saved while another tab is shown, as "Save all workspaces?" Yes saves it, then its file loaded again.</summary>
    public class HiddenTabSaveTests : IClassFixture<HiddenTabSaveTests.Terminal>
    {
        public class Probe : TerminalScreensTests.Probe
        {
            /// <summary>The bounds of the zones the main window docks for the tab when shown, and for its saved file loaded back.</summary>
            public string[] ZonesShownAndLoadedBack()
            {
                com.bravoro.zendetro.gui.NetTrader window = com.bravoro.zendetro.gui.NetTrader.getInstance();
                MethodInfo load = window.GetType().GetMethod("LoadWorkSpace", BindingFlags.NonPublic | BindingFlags.Instance);
                string file = Path.Combine(Path.GetTempPath(), "HiddenSave.wrk"), back = Path.Combine(Path.GetTempPath(), "HiddenSaveBack.wrk");
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DefaultWorkspaces", "Default.wrk"), file, true);
                load.Invoke(window, new object[] { null, file, false, true });
                Application.DoEvents();
                WorkSpace hidden = window.ActiveWorkSpace;
                string shown = WorkspaceTabTests.Probe.Zones(window);
                window.GetType().GetMethod("NewWorkSpace", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(window, new object[] { false });
                Application.DoEvents();
                hidden.Save(WorkSpaceOwnerApp.ProTraderNetStation);
                File.Copy(file, back, true);
                load.Invoke(window, new object[] { null, back, false, true });
                Application.DoEvents();
                return new[] { shown, WorkspaceTabTests.Probe.Zones(window) };
            }
        }

        public class Terminal : TerminalScreensTests.Terminal
        {
            public Terminal() : base(typeof(Probe))
            {
            }
        }

        readonly Probe probe;

        public HiddenTabSaveTests(Terminal terminal)
        {
            probe = (Probe)terminal.Probe;
        }

        [Fact]
        public void HiddenTabSavedComesBackWithItsZones()
        {
            string[] zones = probe.ZonesShownAndLoadedBack();
            Assert.NotEqual("", zones[0]);
            Assert.Equal(zones[0], zones[1]);
        }
    }
}
