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
                return new[] { workSpace.Name }.Concat(workSpace.Panels.Cast<ApplicationPanelNew>()
                    .Select(p => p + (p.DockMgrContent != null ? " docked" : " mdi"))).ToArray();
            }
        }

        [Fact]
        public void BuilderOpensWithThePanelsOfItsDefaultWorkspace()
        {
            AppDomainSetup setup = AppDomain.CurrentDomain.SetupInformation;
            setup.ShadowCopyFiles = "false";
            AppDomain domain = AppDomain.CreateDomain("builder", null, setup);
            try
            {
                Probe probe = (Probe)domain.CreateInstanceAndUnwrap(typeof(Probe).Assembly.FullName, typeof(Probe).FullName);
                Assert.Equal(new[] { "Coding (1280x1024)", "BUILDEREDITORSPANEL mdi", "BUILDEREXPLORERPANEL docked",
                    "BUILDERFUNCTIONLOOKUPPANEL docked", "BUILDEROUTPUTPANEL docked", "BUILDERFINDRESULTSPANEL docked" }, probe.BuilderPanels());
            }
            finally
            {
                try { AppDomain.Unload(domain); } catch (CannotUnloadAppDomainException) { }
            }
        }
    }
}
