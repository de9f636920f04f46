using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using com.bravoro.zendetro;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.chart;
using com.bravoro.zendetro.controls;
using com.bravoro.zendetro.controls.panels;
using com.bravoro.zendetro.gui.panel;
using ProTrader.Tests.Programs;
using ProTrader.Tests.Screens;
using Xunit;

namespace ProTrader.Tests.Workspaces
{
    /// <summary>
    /// A workspace saved with a watchlist, a chart and an order entry (Screens menu), the terminal started again
    /// as NetTraderStarter starts it: the login screen, then the main window restores the workspace.
    /// </summary>
    public class StartupRestoreTests : IClassFixture<StartupRestoreTests.Restarted>
    {
        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

        public class Probe : TerminalScreensTests.Probe
        {
            public void Save(string file)
            {
                TradePanel.TradePanelInstance.addInformerPanel(true, true);
                TradePanel.TradePanelInstance.addChart("EUR/USD", true, true);
                TradePanel.TradePanelInstance.addNewOrderPanel(true, true);
                Application.DoEvents();
                WorkSpace workSpace = com.bravoro.zendetro.gui.NetTrader.getInstance().ActiveWorkSpace;
                workSpace.FileName = file;
                workSpace.Save(WorkSpaceOwnerApp.ProTraderNetStation);
            }

            public void Start(string file)
            {
                typeof(ProgramsTests.Program).GetMethod("Start", Any).Invoke(this, new object[] { typeof(NetTraderStarter) });
                System.Xml.XmlDocument ini = new System.Xml.XmlDocument();
                ini.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "program.ini"));
                BaseApplication.App.ConnectionList.XmlSettings = ini.SelectSingleNode("//connectionList");
                com.bravoro.zendetro.gui.NetTrader window = com.bravoro.zendetro.gui.NetTrader.getInstance();
                BaseApplication.TestApplication.TryConnectByCommandLine(new[] { "\\c", "EMULATOR" });
                // The login screen NetTraderStarter shows, its log-in clicked once it is shown (the connection is made).
                Form login = (Form)typeof(BuilderStarter).GetMethod("CreateLoginScreen", Any).Invoke(null, new object[] { false });
                login.Shown += delegate { login.DialogResult = DialogResult.OK; };
                typeof(BuilderStarter).GetMethod("ShowLoginScreen", Any).Invoke(null, new object[] { login, false });
                BaseApplication.WrkToOpen = file;
                window.initialize(new NetTraderStarter());
                window.Show();
                Application.DoEvents();
            }

            ApplicationPanelNew Panel(string name)
            {
                return com.bravoro.zendetro.gui.NetTrader.getInstance().ActiveWorkSpace.Panels.Cast<ApplicationPanelNew>().First(p => p.ToString() == name);
            }

            /// <summary>The restored chart's title and whether it has bars.</summary>
            public string Chart()
            {
                com.bravoro.zendetro.controls.panels.ChartPanel chart = (com.bravoro.zendetro.controls.panels.ChartPanel)Panel("CHARTPANEL");
                ChartWrapper wrapper = (ChartWrapper)chart.GraphObjectsController;
                Until(() => wrapper.CashItem != null && wrapper.CashItem.Count > 0);
                return chart.Text + " " + (wrapper.CashItem != null && wrapper.CashItem.Count > 0);
            }

            /// <summary>Whether the watchlist's EUR/USD row takes a later quote than the one it shows now.</summary>
            public bool WatchlistQuotes()
            {
                BaseInformer row = null;
                Until(() => (row = Panel("INFORMERPANEL").list2.rowsList.OfType<BaseInformer>().FirstOrDefault(r => r.instrument.Name == "EUR/USD")) != null);
                DateTime shown = row.time;
                Until(() => row.time != shown);
                return row.time != shown;
            }
        }

        /// <summary>One terminal saves the workspace to a file; a second one is started with it.</summary>
        public class Restarted : IDisposable
        {
            readonly string file = Path.Combine(Path.GetTempPath(), "restored-" + Guid.NewGuid().ToString("N") + ".wrk");
            readonly AppDomain domain;
            public readonly Probe Probe;

            class Saving : TerminalScreensTests.Terminal
            {
                public Saving() : base(typeof(Probe))
                {
                }
            }

            public Restarted()
            {
                using (Saving saving = new Saving())
                    ((Probe)saving.Probe).Save(file);
                AppDomainSetup setup = AppDomain.CurrentDomain.SetupInformation;
                setup.ShadowCopyFiles = "false";
                domain = AppDomain.CreateDomain("restarted", null, setup);
                Probe = (Probe)domain.CreateInstanceAndUnwrap(typeof(Probe).Assembly.FullName, typeof(Probe).FullName);
                Probe.Start(file);
            }

            public void Dispose()
            {
                Probe.Settle();
                ProgramsTests.Unload(domain);
                File.Delete(file);
            }
        }

        readonly Probe probe;

        public StartupRestoreTests(Restarted terminal)
        {
            probe = terminal.Probe;
        }

        [Fact]
        public void RestoredChartComesBackWithItsSymbolAndBars()
        {
            Assert.Equal("panel.chart EUR/USD 1M True", probe.Chart());
        }

        [Fact]
        public void WatchlistTakesQuotesWithAFloatingOrderEntryRestored()
        {
            Assert.True(probe.WatchlistQuotes());
        }
    }
}
