using System;
using System.IO;
using com.bravoro.zendetro.util;

namespace ProTrader.Tests.Screens
{
    /// <summary>The panels' images come from the branding plug-in beside the test assembly, as beside the program.</summary>
    internal static class Branding
    {
        internal static void Load()
        {
            try
            {
                string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "brending.dll");
                if (!File.Exists(path))
                    path = Path.Combine(Path.GetDirectoryName(typeof(Branding).Assembly.Location), "brending.dll");
                ImageLists.LoadBrending(path);
            }
            catch (ArgumentException)
            {
                // Already registered by an earlier test of this process.
            }
        }
    }
}

namespace ProTrader.Tests.Screens
{
    using System.Reflection;

    /// <summary>
    /// The main window the panels dock into (NetTrader.getInstance), laid out as at start, with a
    /// workspace open.
    /// </summary>
    internal static class MainWindow
    {
        private static com.bravoro.zendetro.gui.NetTrader main;

        internal static com.bravoro.zendetro.gui.NetTrader Get()
        {
            lock (typeof(MainWindow))
            {
                if (main == null)
                {
                    com.bravoro.zendetro.gui.NetTrader window = com.bravoro.zendetro.gui.NetTrader.getInstance();
                    BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic;
                    typeof(com.bravoro.zendetro.gui.NetTrader).GetMethod("BuildMainLayout", flags).Invoke(window, null);
                    typeof(com.bravoro.zendetro.gui.NetTrader).GetMethod("NewWorkSpace", flags).Invoke(window, new object[] { false });
                    main = window;
                }
                return main;
            }
        }
    }
}
