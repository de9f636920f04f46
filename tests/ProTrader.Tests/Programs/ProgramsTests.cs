using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using com.bravoro.zendetro;
using com.bravoro.zendetro.controls.builder;
using com.bravoro.zendetro.controls.panels;
using com.bravoro.zendetro.util;
using Xunit;

// Windows Forms under Mono is not thread-safe: test classes that build controls in parallel abort
// the test host, so the assembly's tests run one class at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ProTrader.Tests.Programs
{
    /// <summary>
    /// builder.exe and ProTrader.exe: the start-up chain their Mains run, then the main window. Each
    /// program starts in its own application domain, as in its own process: the main window, the
    /// application and the vendor table are process-wide singletons other tests use too.
    /// </summary>
    public class ProgramsTests
    {
        public class Program : MarshalByRefObject
        {
            const string EmulatorConnection =
                "<connectionList activeConnection='EMULATOR,'><connection name='EMULATOR' useOneServer='True'>" +
                "<orders OrdersVendor='EMULATOR' OrdersUseLoginPwd='True' OrdersLogin='demo' OrdersPassword='' OrdersServerURL='' OrdersSSL='False' />" +
                "<quotes QuotesVendor='EMULATOR' QuotesUseLoginPwd='True' QuotesLogin='demo' QuotesPassword='' QuotesServerURL='' QuotesSSL='False' />" +
                "<history HistoryVendor='EMULATOR' HistoryUseLoginPwd='True' HistoryLogin='demo' HistoryPassword='' HistoryServerURL='' HistorySSL='False' />" +
                "</connection></connectionList>";

            void Start(Type program)
            {
                // The program's exe is the entry assembly the code asks for (the test host has none).
                typeof(Utils).GetField("entryAssembly", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, program.Assembly);
                VendorServices.LoadVendors(AppDomain.CurrentDomain.BaseDirectory);
                new TestApplication();
                ImageLists.LoadBrending(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "brending.dll"));
                Resources.ReloadResources(null);
                FilesHelper.Application = BaseApplication.TestApplication;
                BaseApplication.TestApplication.InitMultiApp();
                // The folders an installed program has: its settings folder (the emulator saves its
                // state there) and the script folders beside the exe.
                Directory.CreateDirectory(FilesHelper.defDir);
                foreach (string folder in new[] { "Packages", "Import", "Include" })
                    Directory.CreateDirectory(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, folder));
            }

            /// <summary>Logs in through EMULATOR (the "\c EMULATOR" argument) and opens the terminal's window.</summary>
            public string[] Terminal()
            {
                Start(typeof(NetTraderStarter));
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(EmulatorConnection);
                BaseApplication.App.ConnectionList.XmlSettings = doc.DocumentElement;
                com.bravoro.zendetro.gui.NetTrader window = com.bravoro.zendetro.gui.NetTrader.getInstance();
                bool connected = BaseApplication.TestApplication.TryConnectByCommandLine(new[] { "\\c", "EMULATOR" });
                // An instrument the toolbar's symbol lookup is filled with at start, before the colour link is set.
                ((System.Collections.Generic.List<string>)typeof(com.bravoro.zendetro.gui.NetTrader).GetField("symbolNames", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(window)).Add("EUR/USD");
                window.initialize(new NetTraderStarter());
                window.Show(); // as Application.Run(window) does
                Application.DoEvents();
                return new[] { connected.ToString(), window.Text, Const.getAppName(), (TradePanel.TradePanelInstance != null).ToString(),
                    BaseApplication.App.ConnectionList["EMULATOR"].Connected, window.Visible.ToString() };
            }

            /// <summary>Works offline (no connection) and opens the Builder's window.</summary>
            public string[] Builder()
            {
                Start(typeof(BuilderStarter));
                Builder builder = com.bravoro.zendetro.controls.builder.Builder.Create();
                builder.initialize(new BuilderStarter(), new string[0]);
                string title = builder.Text; // showing it adds the active MDI child's name
                builder.Show();
                // The File menu holds the builder's own items, moved in from its designer menu: each is drawn.
                ToolStripMenuItem file = (ToolStripMenuItem)typeof(com.bravoro.zendetro.gui.NetTrader).GetField("menuFile", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(builder);
                file.ShowDropDown();
                Application.DoEvents();
                bool fileItemsDrawn = file.DropDownItems.Count > 2 && file.DropDownItems.Cast<ToolStripItem>().All(i => i.Visible);
                file.HideDropDown();
                return new[] { (com.bravoro.zendetro.controls.builder.Builder.Instance == builder).ToString(), title,
                    Const.getBuilderName(), BaseApplication.App.ConnectionList.Disconnected.ToString(), fileItemsDrawn.ToString() };
            }
        }

        /// <summary>
        /// Unloads a program's domain once its windows are disposed: Mono's unload would otherwise finalize
        /// them on its own thread, which can hang or bring the test host down. Xlib has one error handler
        /// per process, and the domain's Windows Forms set it to a delegate of its own, which the unload
        /// frees: the test host's own handler is set again, or the host's next X error jumps into freed code.
        /// </summary>
        internal static void Unload(AppDomain domain)
        {
            domain.DoCallBack(DisposeForms);
            try { AppDomain.Unload(domain); } catch (CannotUnloadAppDomainException) { }
            Type x11 = typeof(Form).Assembly.GetType("System.Windows.Forms.XplatUIX11");
            object handler = x11 == null ? null : x11.GetField("ErrorHandler", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            if (handler != null)
                x11.GetMethod("XSetErrorHandler", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new[] { handler });
        }

        static void DisposeForms()
        {
            foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
                form.Dispose();
        }

        static string[] Run(Func<Program, string[]> start)
        {
            AppDomainSetup setup = AppDomain.CurrentDomain.SetupInformation;
            setup.ShadowCopyFiles = "false"; // the programs find their folders (Packages, plug-ins) beside their assemblies
            AppDomain domain = AppDomain.CreateDomain("program", null, setup);
            try
            {
                Program program = (Program)domain.CreateInstanceAndUnwrap(typeof(Program).Assembly.FullName, typeof(Program).FullName);
                return start(program);
            }
            finally
            {
                Unload(domain);
            }
        }

        [Fact]
        public void TerminalLogsInThroughTheEmulatorAndOpensTradePanel()
        {
            string[] state = Run(p => p.Terminal());
            Assert.Equal("True", state[0]);
            Assert.Equal(state[2], state[1]);
            Assert.Equal("True", state[3]);
            Assert.Equal("connected.ok", state[4]);
            Assert.Equal("True", state[5]);
        }

        [Fact]
        public void BuilderWorksOfflineInItsWindow()
        {
            string[] state = Run(p => p.Builder());
            Assert.Equal("True", state[0]);
            Assert.Equal(state[2], state[1]);
            Assert.Equal("True", state[3]);
            Assert.Equal("True", state[4]);
        }
    }
}
