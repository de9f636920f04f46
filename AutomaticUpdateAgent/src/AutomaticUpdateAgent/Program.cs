using System;
using System.Windows.Forms;
using com.bravoro.zendetro;

namespace AutomaticUpdateAgent
{
    /// <summary>
    /// AutomaticUpdateAgent.exe checkUpdate: exit code 0 when there is no newer version, else the
    /// size in bytes of the update (1 when it is smaller than 2 bytes); a negative code on error.
    /// AutomaticUpdateAgent.exe update: downloads the update into $$TMP$$; exit code 1 when done,
    /// -26 when the user stopped it.
    /// Without arguments: the branding wizard, then the installation of the update.
    /// </summary>
    public class Program
    {
        [STAThread]
        public static int Main(string[] args)
        {
            string mode = args.Length > 0 ? args[0] : "";
            UpdateManager.Log("Started: " + mode);
            UpdateManager updateManager = new UpdateManager();
            if (mode == "checkUpdate")
            {
                updateManager.FileDownloader.HideErrors = true;
                long size;
                ErrorCodes result = updateManager.CheckUpdate(out size);
                UpdateManager.Log("Result: " + result + ", size " + size);
                if (result == ErrorCodes.ERR_NO_NEED_UPDATE)
                    return 0;
                // Unix keeps only the low byte of an exit status: there an error code would read as
                // an update size and a size would be cut, so an error answers 0 and an update 1.
                bool lowByteOnly = Environment.OSVersion.Platform == PlatformID.Unix;
                if (result != ErrorCodes.ERR_OK)
                    return lowByteOnly ? 0 : (int)result;
                return size > 1 && !lowByteOnly ? (int)Math.Min(size, int.MaxValue) : 1;
            }

            Application.EnableVisualStyles();
            if (mode == "update")
            {
                InstallatorForm form = new InstallatorForm(updateManager, false);
                Application.Run(form);
                return form.Result == ErrorCodes.ERR_OK ? 1 : (int)form.Result;
            }

            WizardInitialization wizard = new WizardInitialization();
            wizard.updateManager = updateManager;
            BaseApplication.ConfigXML config = BaseApplication.configXML;
            wizard.Initialize(config != null && config.BrendingServer != null ? config.BrendingServer : "", config != null ? config.BrendingKey : null);
            Application.Run(wizard);
            if (wizard.noAppData)
                return (int)ErrorCodes.ERR_CANNOT_START_UPDATE;
            InstallatorForm installator = new InstallatorForm(updateManager, true);
            if (wizard.appIcon != null)
                installator.Icon = wizard.appIcon;
            installator.Logo = wizard.logoImage;
            Application.Run(installator);
            return (int)installator.Result;
        }
    }
}
