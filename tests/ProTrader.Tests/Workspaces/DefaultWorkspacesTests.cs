/*
 * Each test starts a program in a new application domain, where a Probe instance opens the Builder
 * or the terminal and reports what its active workspace holds as string arrays; the test domain
 * compares only those strings. Panels are reported as docked or MDI by whether their
 * DockMgrContent is set. The save-and-load probe builds a layout string before saving and after
 * reloading so the two can be compared. Run unloads each domain when its probe returns or throws.
 */
using System;
using System.Linq;
using com.bravoro.zendetro.controls.panels;
using ProTrader.Tests.Programs;
using Xunit;

namespace ProTrader.Tests.Workspaces
{
    /// <summary>
    /// The Builder's window loads its first built-in workspace, "Coding (1280x1024)" (the embedded
    /// .wrk), at start: its panels open, the tool panels docked by the layout, the editors in the MDI area.
    /// </summary>
    public class DefaultWorkspacesTests
    {
        public class Probe : ProgramsTests.Program
        {
            public string[] BuilderPanels()
            {
                Builder();
                var workSpace = com.bravoro.zendetro.controls.builder.Builder.Instance.ActiveWorkSpace;
                // The workspace name comes first, then each panel's ToString with " docked" or "
                // mdi" appended, for example "BUILDEREXPLORERPANEL docked".
                return new[] { workSpace.Name }.Concat(workSpace.Panels.Cast<ApplicationPanelNew>()
                    .Select(p => p + (p.DockMgrContent != null ? " docked" : " mdi"))).ToArray();
            }

            /// <summary>View > strategyResults, then View > Defaults > Debug, clicked in the Builder's menus.</summary>
            public string[] BuilderMenus()
            {
                Builder();
                var builder = com.bravoro.zendetro.controls.builder.Builder.Instance;
                ((System.Windows.Forms.ToolStripMenuItem)typeof(com.bravoro.zendetro.controls.builder.Builder).GetField("strategyResultsMenuItem", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(builder)).PerformClick();
                // Single throws unless exactly one panel's ToString is
                // "BUILDERSTRATEGYRESULTSPANEL", so a missing or duplicated results panel fails
                // the test.
                string results = builder.ActiveWorkSpace.Panels.Cast<ApplicationPanelNew>().Single(p => p.ToString() == "BUILDERSTRATEGYRESULTSPANEL").DockMgrContent != null ? "results docked" : "results mdi";
                ((System.Windows.Forms.ToolStripMenuItem)typeof(com.bravoro.zendetro.gui.NetTrader).GetField("mainView_defaults", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(builder)).DropDownItems[1].PerformClick();
                return new[] { results, builder.ActiveWorkSpace.Name };
            }

            /// <summary>The terminal with the shipped program.ini's settings (FilesHelper.Load reads them first).</summary>
            public string[] TerminalPanels()
            {
                // The settings are loaded before Terminal() so that the terminal starts with them.
                com.bravoro.zendetro.util.XmlSaverLoader.XMLCreator.Load(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "program.ini"));
                Terminal();
                var workSpace = com.bravoro.zendetro.gui.NetTrader.getInstance().ActiveWorkSpace;
                return new[] { workSpace.Name }.Concat(workSpace.Panels.Cast<ApplicationPanelNew>().Select(p => p.ToString())).ToArray();
            }

            /// <summary>
            /// The workspace saved to a file and that file loaded again (File › Save, File › Open): the
            /// loaded workspace docks each panel where the saved one had it.
            /// </summary>
            public string[] TerminalWorkspaceSavedAndLoaded(string file)
            {
                TerminalPanels();
                var window = com.bravoro.zendetro.gui.NetTrader.getInstance();
                var saved = window.ActiveWorkSpace;
                string before = Layout(saved);
                saved.FileName = file;
                // Save writes the workspace to the FileName just set.
                saved.Save(com.bravoro.zendetro.controls.WorkSpaceOwnerApp.ProTraderNetStation);
                // Opened as a copy: the terminal renames (and so saves again) a file that is already open.
                System.IO.File.Copy(file, file + ".wrk");
                typeof(com.bravoro.zendetro.gui.NetTrader).GetMethod("LoadWorkSpace", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .Invoke(window, new object[] { null, file + ".wrk", false, true });
                // The first entry is "True" only if loading made a different workspace object
                // active, so the comparison does not just read back the saved one.
                return new[] { (window.ActiveWorkSpace != saved).ToString(), before, Layout(window.ActiveWorkSpace) };
            }

            static string Layout(com.bravoro.zendetro.controls.WorkSpace workSpace)
            {
                // Each panel reads "mdi" without dock content, "hidden" when its dock content has
                // no parent window content, and otherwise the state of that parent.
                return string.Join(", ", workSpace.Panels.Cast<ApplicationPanelNew>().Select(p => p + " " +
                    (p.DockMgrContent == null ? "mdi" : p.DockMgrContent.ParentWindowContent == null ? "hidden" : p.DockMgrContent.ParentWindowContent.State.ToString())));
            }
        }

        static string[] Run(Func<Probe, string[]> start)
        {
            AppDomainSetup setup = AppDomain.CurrentDomain.SetupInformation;
            // With shadow copying turned off, the new domain loads its assemblies from the base
            // directory itself.
            setup.ShadowCopyFiles = "false";
            AppDomain domain = AppDomain.CreateDomain("program", null, setup);
            try
            {
                // The Probe is created inside the new domain by its assembly and type names, and
                // the probe method runs through the returned handle.
                return start((Probe)domain.CreateInstanceAndUnwrap(typeof(Probe).Assembly.FullName, typeof(Probe).FullName));
            }
            finally
            {
                // The domain is unloaded in finally, so a probe that throws still releases it.
                ProgramsTests.Unload(domain);
            }
        }

        [Fact]
        public void BuilderOpensWithThePanelsOfItsDefaultWorkspace()
        {
            Assert.Equal(new[] { "Coding (1280x1024)", "BUILDEREDITORSPANEL mdi", "BUILDEREXPLORERPANEL docked",
                "BUILDERFUNCTIONLOOKUPPANEL docked", "BUILDEROUTPUTPANEL docked", "BUILDERFINDRESULTSPANEL docked" }, Run(p => p.BuilderPanels()));
        }

        [Fact]
        public void BuilderMenusOpenTheResultsPanelAndTheDebugLayout()
        {
            Assert.Equal(new[] { "results docked", "Debug (1280x1024)" }, Run(p => p.BuilderMenus()));
        }

        /// <summary>program.ini's workspace list restores DefaultWorkspaces/Default.wrk, all five panels (the EMULATOR rules allow orders and positions).</summary>
        [Fact]
        public void TerminalOpensTheWorkspaceItsSettingsList()
        {
            Assert.Equal(new[] { "Default", "INFORMERPANEL", "ORDERSPANEL", "POSITIONSPANEL", "USERSPANEL", "EVENTSPANEL" }, Run(p => p.TerminalPanels()));
        }

        [Fact]
        public void TerminalWorkspaceIsSavedAndLoadedAgain()
        {
            // A GUID in the temporary file's name keeps separate runs apart; both this file and
            // its ".wrk" copy are deleted afterward.
            string file = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "saved-" + Guid.NewGuid().ToString("N") + ".wrk");
            try
            {
                string[] state = Run(p => p.TerminalWorkspaceSavedAndLoaded(file));
                Assert.Equal("True", state[0]);
                // The saved layout must list INFORMERPANEL followed by a state name that begins
                // with "Dock".
                Assert.Contains("INFORMERPANEL Dock", state[1]);
                // The reloaded layout must match the saved one panel by panel and state by state.
                Assert.Equal(state[1], state[2]);
            }
            finally
            {
                System.IO.File.Delete(file);
                System.IO.File.Delete(file + ".wrk");
            }
        }
    }
}
