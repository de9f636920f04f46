using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using com.bravoro.zendetro.controls;
using Crownwood.DotNetMagic.Docking;
using ProTrader.Tests.Screens;
using Xunit;

namespace ProTrader.Tests.Workspaces
{
    /// <summary>The terminal's workspace tabs: a click on a new workspace's tab, then back on the first one.</summary>
    public class WorkspaceTabTests : IClassFixture<WorkspaceTabTests.Terminal>
    {
        public class Probe : TerminalScreensTests.Probe
        {
            /// <summary>File › load of the shipped Default.wrk, then the bounds of the zones the main window docks before and after the tabs are clicked.</summary>
            public string[] ZonesBeforeAndAfter()
            {
                com.bravoro.zendetro.gui.NetTrader window = com.bravoro.zendetro.gui.NetTrader.getInstance();
                window.GetType().GetMethod("LoadWorkSpace", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(window, new object[] { null, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DefaultWorkspaces", "Default.wrk"), false, true });
                Application.DoEvents();
                WorkSpace first = window.ActiveWorkSpace;
                string before = Zones(window);
                window.GetType().GetMethod("NewWorkSpace", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(window, new object[] { false });
                Application.DoEvents();
                window.ActiveWorkSpace = first; // its tab selected, as a click selects it
                Application.DoEvents();
                return new[] { before, Zones(window) };
            }

            internal static string Zones(Control window)
            {
                return string.Join(" ", window.Controls.OfType<Zone>().Select(z => z.Bounds.ToString()));
            }
        }

        public class Terminal : TerminalScreensTests.Terminal
        {
            public Terminal() : base(typeof(Probe))
            {
            }
        }

        readonly Probe probe;

        public WorkspaceTabTests(Terminal terminal)
        {
            probe = (Probe)terminal.Probe;
        }

        [Fact]
        public void WorkspaceComesBackDockedAsItWasLeft()
        {
            string[] zones = probe.ZonesBeforeAndAfter();
            Assert.NotEqual("", zones[0]);
            Assert.Equal(zones[0], zones[1]);
        }
    }
}
