/*
 * Runs the strategy tester end to end and checks one of its quote-generation schemas. Probe builds
 * a new strategy project through the Builder's create screen and runs it in test mode on
 * TEST_INSTRUMENT of a TESTER connection. It replays a two-bar chart by sending Reset and then
 * Next messages, and places one order. It then reports how many quotes the strategy saw and how
 * many positions appeared. The replay runs inside a separate AppDomain that is unloaded
 * afterwards. A second test calls the tester's GenerateQuotes directly.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;

using System.Xml;
using com.bravoro.zendetro;
using com.bravoro.zendetro.cash;
using com.bravoro.zendetro.cash.indicators;
using com.bravoro.zendetro.commons.connection;
using com.bravoro.zendetro.controls.builder.screens;
using com.bravoro.zendetro.message;
using ProTrader.Tests.Programs;
using PTLCompilerServices.ProjectDescriptors;
using PTLCompilerServices.ProjectDescriptors.Interfaces;
using PTLRuntime.Shared;
using Xunit;

namespace ProTrader.Tests.Emulator
{
    /// <summary>
    /// The strategy tester's replay: a built strategy runs in test mode on TEST_INSTRUMENT of the
    /// TESTER connection, which replays a chart's bars ("Reset" with the CashItem, then "Next") as
    /// quotes; the strategy gets OnQuote for each, and a market order placed meanwhile fills.
    /// </summary>
    public class TesterReplayTests
    {
        /// <summary>
        /// Maps the "[%PROGRAM%]" placeholder and the output directory onto the temporary root, and
        /// leaves abstract paths unchanged.
        /// </summary>
        class Settings : ICompilerSettings
        {
            internal string Root;
            public string GetAbstractPath(string path) { return path; }
            public string GetRealPath(string path) { return path.Replace("[%PROGRAM%]", Root); }
            public string GetOutputDirectory(ProjectType type) { return Root; }
        }

        /// <summary>
        /// Created inside the second AppDomain; it collects the TESTER order stream's messages for
        /// the position count.
        /// </summary>
        public class Probe : ProgramsTests.Program, IMessageListener
        {
            readonly ArrayList received = ArrayList.Synchronized(new ArrayList());

            public void newMessage(Message message) { received.Add(message); }

            public int[] Replay()
            {
                // Start is non-public on the base Program and takes the starter type, so it is
                // invoked by reflection before BaseApplication.App is used.
                typeof(ProgramsTests.Program).GetMethod("Start", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(this, new object[] { typeof(NetTraderStarter) });
                TesterConnection tester = new TesterConnection("TESTER") { HistorySettings = new Hashtable() };
                BaseApplication.App.ConnectionList.Add(tester);
                BaseApplication.App.ConnectionList.BeginConnectCallback(tester);
                tester.OrderStream.AddListener(this);

                // A new strategy project as the Builder makes and builds it.
                string root = Path.Combine(Path.GetTempPath(), "htester-" + Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(Path.Combine(root, "Packages"));
                Solution solution = new Solution(new Settings { Root = root }, new CreateProjectScreen(null));
                BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic;
                using (CreateProjectScreen screen = new CreateProjectScreen(solution))
                {
                    ((System.Windows.Forms.TextBox)typeof(CreateProjectScreen).GetField("nameTextBox", flags).GetValue(screen)).Text = "Tested";
                    ((System.Windows.Forms.TextBox)typeof(CreateProjectScreen).GetField("folderTextBox", flags).GetValue(screen)).Text = root;
                    // The screen's private name and folder boxes are filled in first. Its OK
                    // handler then runs as a click would, and the screen is added to the solution
                    // after that.
                    typeof(CreateProjectScreen).GetMethod("ok_Click", flags).Invoke(screen, new object[] { null, EventArgs.Empty });
                    solution.AddModule(screen);
                }
                ProjectModule module = (ProjectModule)solution.GetModuleByName("Tested");
                solution.Build(module);
                XmlDocument xml = new XmlDocument();
                // The built executable's XML description is read and passed with its path to
                // Strategy.Create.
                SharedHelper.GetXmlFromFile(module.ExeFileName, ref xml);
                Strategy strategy = Strategy.Create(module.ExeFileName, xml);
                int quotes = 0;
                // Each BeforeQuoteCall counts one quote delivered to the strategy.
                strategy.BeforeQuoteCall += delegate { quotes++; };
                strategy.RuntimeMode = PTLRuntime.RuntimeMode.Test;
                BaseApplication.App.MultiDataCache.AddStrategy(strategy, "TEST_INSTRUMENT(TESTER)", 1, false);

                CashItem chart = new CashItem("EUR/USD", 1, 1, null, false);
                DateTime t = DateTime.Today.AddHours(10);
                chart.Reload(new ArrayList { Bar(1.1, t), Bar(1.2, t.AddMinutes(1)) }, 1, false, 0);
                // Reset hands the chart to the tester, and each Next advances the replay.
                tester.OrderStream.SendMessageToVendor(new Hashtable { { "Reset", true }, { "CashItem", chart } });
                Hashtable next = new Hashtable { { "Next", null } };
                tester.OrderStream.SendMessageToVendor(next);
                tester.OrderStream.PlaceOrder(new Hashtable { { "pAcc", TestApplication.DemoUser }, { "Account.AcctNumber", TestApplication.DemoUser },
                    { "lTif", 10008 }, { "lOrdType", 10031 }, { "lBuySell", 10000 }, { "lVolume", 1.0 }, { "dPrice", 0.0 }, { "slPrice", 0.0 }, { "tpPrice", 0.0 } });
                // next starts with a null "Next" entry. Extra steps run only while the vendor
                // leaves a non-null value there, up to ten more.
                for (int i = 0; i < 10 && next["Next"] != null; i++)
                    tester.OrderStream.SendMessageToVendor(next);
                // Waits up to 10 s for 8 quotes, polling every 50 ms. The count is returned either
                // way, so the assertion reports any shortfall.
                for (DateTime end = DateTime.Now.AddSeconds(10); quotes < 8 && DateTime.Now < end; System.Threading.Thread.Sleep(50)) { }
                // The second value counts the position messages for TEST_INSTRUMENT.
                return new[] { quotes, received.ToArray().Count(m => m is PositionMessage && ((PositionMessage)m).Symbol == "TEST_INSTRUMENT") };
            }

            static BaseInterval Bar(double price, DateTime time)
            {
                return new BaseInterval(new double[] { time.Ticks, price, price, price, price, 10 }, 1, 0);
            }
        }

        [Fact]
        public void TheHalfwaySchemaReplaysTheLastPriceBetweenTheBarsPrices()
        {
            // The tester's "O OH/2 H HL/2 L LC/2 C" modelling schema on a bar with open 1.0, close 1.2, high 1.4 and low 0.8.
            BaseInterval bar = new BaseInterval(new double[] { DateTime.Today.AddHours(10).Ticks, 1.0, 1.2, 1.4, 0.8, 70 }, 1, 0);
            // GenerateQuotes is a static method on the VeldeVo.TestProcessor type in the
            // emulator's assembly, so it is found by name and invoked with a null target.
            MethodInfo generate = typeof(VeldeVo.Emulator.TradeServerEmulator).Assembly.GetType("VeldeVo.TestProcessor").GetMethod("GenerateQuotes");
            QuoteMessage[] quotes = (QuoteMessage[])generate.Invoke(null, new object[] { bar, "TEST_INSTRUMENT", 1, "O OH/2 H HL/2 L LC/2 C" });
            // Each step yields one price: O 1.0, OH/2 (1.0+1.4)/2 = 1.2, H 1.4, HL/2 (1.4+0.8)/2 =
            // 1.1, L 0.8, LC/2 (0.8+1.2)/2 = 1.0, C 1.2. Rounding to three places absorbs
            // floating-point error.
            Assert.Equal(new[] { 1.0, 1.2, 1.4, 1.1, 0.8, 1.0, 1.2 }, quotes.Select(q => Math.Round(((Quote1Message)q).LastPice, 3)));
        }

        [Fact]
        public void StrategyGetsTheReplayedBarsAsQuotesAndItsMarketOrderFills()
        {
            AppDomainSetup setup = AppDomain.CurrentDomain.SetupInformation;
            // The new domain copies this one's setup, with shadow copying turned off.
            setup.ShadowCopyFiles = "false";
            AppDomain domain = AppDomain.CreateDomain("tester", null, setup);
            try
            {
                // Probe is created and run inside the new domain, so the application it starts
                // lives there; only the int array comes back.
                int[] state = ((Probe)domain.CreateInstanceAndUnwrap(typeof(Probe).Assembly.FullName, typeof(Probe).FullName)).Replay();
                Assert.Equal(8, state[0]); // 2 bars, 4 quotes each ("O H L C")
                Assert.Equal(1, state[1]);
            }
            finally
            {
                // The domain goes to ProgramsTests.Unload even when the replay throws.
                ProgramsTests.Unload(domain);
            }
        }
    }
}
