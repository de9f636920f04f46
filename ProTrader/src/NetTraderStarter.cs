using System.Windows.Forms;
using com.bravoro.zendetro.controls.screen;
using com.bravoro.zendetro.gui.screen;
using com.bravoro.zendetro.util;
using com.bravoro.zendetro;
namespace ProTrader
{
    /// <summary>
    /// The trading terminal (ProTrader.exe): starts as builder.exe does, then runs the NetTrader main
    /// window with TradePanel. Its application and TradePanel hooks are BuilderStarter's.
    /// </summary>
    public class NetTraderStarter : BuilderStarter
    {

        /// <summary>
        /// Windows Forms requires a single-threaded apartment on the UI thread.
        /// </summary>
        [System.STAThread()]
        private static void Main(string[] args)
        {
            // The terminal runs on the Builder's application (TestApplication, whose settings file
            // is FileNameBuilder) but keeps its settings, workspace list included, in program.ini.
            XmlSaverLoader.FileNameBuilder = XmlSaverLoader.FileNameWP;
            InitializingScreen loadingScreen = StartApplication();

            // The main window subscribes to the cache's events before the login loads any data.
            com.bravoro.zendetro.gui.NetTrader netTrader = com.bravoro.zendetro.gui.NetTrader.getInstance();

            bool closeSplashScreen = ConnectByCommandLine(args, loadingScreen);

            LoginScreenBase dlg = CreateLoginScreen(false);
            DialogResult result = ShowLoginScreen(dlg, closeSplashScreen);

            if (result == DialogResult.OK)
            {
                Utils.xmlConnectionSettings = dlg.GetXmlSettings();

                com.bravoro.zendetro.controls.panels.external.ExternalComponentsLoader.Load();
                netTrader.initialize(new NetTraderStarter());
                Application.Run(netTrader);
                // "Reload Now?" › Yes closed the window: the update agent, run without an argument, installs the update.
                if (netTrader.NeedLoadUpdater)
                    System.Diagnostics.Process.Start(System.IO.Path.Combine(Application.StartupPath, "AutomaticUpdateAgent.exe"));
            }
            else
            {
                BaseApplication.App.DisposeMultiApp();
                netTrader.Dispose();
            }
        }
    }

}
