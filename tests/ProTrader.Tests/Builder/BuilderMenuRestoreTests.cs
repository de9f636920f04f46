using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using com.bravoro.zendetro.util;
using ProTrader.Tests.Programs;
using Xunit;

namespace ProTrader.Tests.BuilderMenuRestore
{
    /// <summary>
    /// The Builder's window started, exited with its workspaces saved, and started again with
    /// them restored: its Edit, Project and Debug menus, each opened.
    /// </summary>
    public class BuilderMenuRestoreTests
    {
        public class Probe : ProgramsTests.Program
        {
            const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

            /// <summary>
            /// Starts the Builder with the settings file given (none on a first start). A first start
            /// is exited with its workspaces saved and gives the settings file; a restored one gives
            /// whether each menu is drawn and opens.
            /// </summary>
            public string Start(string ini)
            {
                typeof(ProgramsTests.Program).GetMethod("Start", Any).Invoke(this, new object[] { typeof(BuilderStarter) });
                if (ini != null)
                    XmlSaverLoader.XMLCreator.LoadXml(ini); // as FilesHelper.Load reads it at start
                com.bravoro.zendetro.controls.builder.Builder builder = com.bravoro.zendetro.controls.builder.Builder.Create();
                builder.initialize(new BuilderStarter(), new string[0]);
                builder.Show();
                Application.DoEvents();
                if (ini == null)
                {
                    builder.Size = new Size(1280, 1024); // as the window manager gives it
                    typeof(com.bravoro.zendetro.gui.NetTrader).GetMethod("SaveAllWorkSpaces").Invoke(builder, null); // "Save all workspaces?" Yes
                    builder.save(false);
                    return File.ReadAllText(FilesHelper.defDir + XmlSaverLoader.FileNameBuilder);
                }
                string state = "";
                foreach (string name in new[] { "menuEdit", "menuProject", "menuDebug" })
                {
                    ToolStripMenuItem menu = (ToolStripMenuItem)builder.GetType().GetField(name, Any).GetValue(builder);
                    bool drawn = menu.Visible;
                    if (drawn)
                        menu.ShowDropDown();
                    Application.DoEvents();
                    state += name + " " + drawn + " " + menu.DropDown.Visible + ";";
                    menu.HideDropDown();
                }
                return state;
            }
        }

        static string InBuilder(Func<Probe, string> job)
        {
            AppDomainSetup setup = AppDomain.CurrentDomain.SetupInformation;
            setup.ShadowCopyFiles = "false";
            AppDomain domain = AppDomain.CreateDomain("builder-menus", null, setup);
            try
            {
                return job((Probe)domain.CreateInstanceAndUnwrap(typeof(Probe).Assembly.FullName, typeof(Probe).FullName));
            }
            finally
            {
                ProgramsTests.Unload(domain);
            }
        }

        [Fact]
        public void EditProjectAndDebugAreDrawnAndOpenAfterARestoredStart()
        {
            string ini = InBuilder(p => p.Start(null));
            Assert.Equal("menuEdit True True;menuProject True True;menuDebug True True;", InBuilder(p => p.Start(ini)));
        }
    }
}
