/*
 * Starts the builder program. It runs the startup shared with the other program (vendors, config,
 * splash, branding, resources, and the application with its connections), creates the Builder
 * form, tries a command-line login, then shows the login dialog in builder mode. On OK or Ignore,
 * the dialog's XML settings go into Utils, and the builder is initialized with a fresh
 * BuilderStarter and run as the main form. Any other result disposes the multi-app and the
 * builder. The two overrides hand out new TestApplication and TradePanel objects on request.
 */
using System.Windows.Forms;
using com.bravoro.zendetro.controls.screen;
using com.bravoro.zendetro.gui.screen;
using com.bravoro.zendetro.util;
using com.bravoro.zendetro.controls.builder;
using com.bravoro.zendetro;
using com.bravoro.zendetro.controls.panels;
namespace ProTrader
{
    public class BuilderStarter : BaseStarter
    {

        /// <summary>
        /// Windows Forms dialogs and Application.Run need a single-threaded apartment.
        /// </summary>
        [System.STAThread()]
        private static void Main(string[] args)
        {
            InitializingScreen loadingScreen = StartApplication();

            Builder builder = Builder.Create();

            // Any splash is already closed when this returns. A true result later skips the login
            // dialog.
            bool closeSplashScreen = ConnectByCommandLine(args, loadingScreen);

            LoginScreenBase dlg = CreateLoginScreen(true);
            dlg.BuilderMode();
            // When closeSplashScreen is true, no dialog is shown and the result is OK.
            DialogResult result = ShowLoginScreen(dlg, closeSplashScreen);

            if (result == DialogResult.OK)
            {
                Utils.xmlConnectionSettings = dlg.GetXmlSettings();

                if (args == null)
                    args = new string[0];
                builder.initialize(new BuilderStarter(), args);
                Application.Run(builder);
            }
            else if (result == DialogResult.Ignore)
            {
                // Ignore takes exactly the same path as OK.
                Utils.xmlConnectionSettings = dlg.GetXmlSettings();
                if (args == null)
                    args = new string[0];

                builder.initialize(new BuilderStarter(), args);
                Application.Run(builder);
            }
            else
            {
                // Cancel, No or any other result ends the program without running the builder.
                BaseApplication.App.DisposeMultiApp();
                builder.Dispose();
            }
        }

        /// <summary>
        /// The start both programs share, up to their main window: plug-ins, settings, splash,
        /// branding, resources and the application with its connections. Returns the splash, if any.
        /// </summary>
        protected static InitializingScreen StartApplication()
        {
            // The event log that Utils.log writes and a bug report attaches (Mailer reads event.logs).
            CommonLib.Logs.Logger.Start("event.logs");
            string file = VendorServices.GetLocalFileName("");
            VendorServices.LoadVendors(file);

            BaseApplication.LoadConfigXML();

            new TestApplication();

            InitializingScreen loadingScreen = null;
            // The splash appears only when config XML was loaded. Otherwise it stays null, and
            // ConnectByCommandLine may open its own.
            if (BaseApplication.configXML != null)
            {
                loadingScreen = new InitializingScreen(true);
                loadingScreen.Show();
                loadingScreen.Update();
            }

            BaseApplication.App.LoadBrending();

            Brending brending = ImageLists.GetBrending("brending");

            Resources.ReloadResources(null);

            // load registered files
            FilesHelper.Load();
            // The file helper is tied to the application before InitMultiApp and the connection
            // load below.
            FilesHelper.Application = BaseApplication.TestApplication;
            BaseApplication.TestApplication.InitMultiApp();


            BaseApplication.TestApplication.LoadProtraderConnections();
            BaseApplication.TestApplication.MultiDataCache.BrendingRules = brending != null ? brending.BrendingRules : null;
            return loadingScreen;
        }

        /// <summary>
        /// Logs in from the command line, if asked, behind a splash.
        /// </summary>
        protected static bool ConnectByCommandLine(string[] args, InitializingScreen loadingScreen)
        {

            // A second splash is made only when none exists and at least one argument was given.
            // With no arguments and no config, nothing is shown.
            if (loadingScreen == null && args != null && args.Length > 0)
            {
                //a user can log in using command line arguments
                //we should show a special screen to prevent incorrect login screen appearance
                loadingScreen = new InitializingScreen(true);
                loadingScreen.Show();
                loadingScreen.Update();
            }

            // The flag comes from the application, not from whether a splash existed. The splash
            // is closed in either case.
            bool closeSplashScreen = BaseApplication.TestApplication.TryConnectByCommandLine(args);
            if (loadingScreen != null)
            {
                loadingScreen.Close();
                // Nulling clears only this parameter. The caller's variable still refers to the
                // closed form and is not used again in Main.
                loadingScreen = null;
            }
            return closeSplashScreen;
        }

        protected static LoginScreenBase CreateLoginScreen(bool builderMode)
        {
            LoginScreenBase dlg = null;

            // An unrecognized login screen type falls back to LoginScrNew, the same dialog as
            // SIMPLE.
            if (Const.getLoginScreenType() == (int)Const.LoginScreenType.SIMPLE)
                dlg = new LoginScrNew(BaseApplication.App.ConnectionList, BaseApplication.App.MultiDataCache, builderMode);
            else if (Const.getLoginScreenType() == (int)Const.LoginScreenType.POWERTRADER)
                dlg = new LoginScreenPowerTrader(BaseApplication.App.ConnectionList, BaseApplication.App.MultiDataCache, builderMode);
            else if (Const.getLoginScreenType() == (int)Const.LoginScreenType.MULTISTATION)
                dlg = new LoginScreenMultistation(BaseApplication.App.ConnectionList, BaseApplication.App.MultiDataCache, builderMode);
            else
                dlg = new LoginScrNew(BaseApplication.App.ConnectionList, BaseApplication.App.MultiDataCache, builderMode);
            return dlg;
        }

        protected static DialogResult ShowLoginScreen(LoginScreenBase dlg, bool closeSplashScreen)
        {
            DialogResult result = DialogResult.No;
            if (!closeSplashScreen)
            {
                // Modal dialog. Its DialogResult decides the branch taken in Main.
                result = dlg.ShowDialog();
            }
            else
            {
                result = DialogResult.OK;
            }
            return result;
        }

        /// <summary>
        /// The new TestApplication is not kept here. The holder passed in goes to its constructor.
        /// </summary>
        public override void StartBaseApplicationInstance(IDataStreamHolder h)
        {
            new TestApplication(h);
        }

        /// <summary>
        /// The new TradePanel is not stored. It receives the given application.
        /// </summary>
        public override void StartTradePanelInstance(BaseApplication app)
        {
            new TradePanel(app);
        }
    }

}
