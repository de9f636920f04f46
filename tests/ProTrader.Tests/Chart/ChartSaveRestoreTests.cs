/*
 * Saves a chart that compares a second symbol and carries two compiled scripts, then opens a fresh
 * chart and restores it from the saved XML. Open builds the chart through ChartTests.OpenChart and
 * then loads two script modules from a temporary folder, so both charts can find Dbl and Dbl2 by
 * name. The test sets up the first chart, reads its XmlSettings and disposes it. It then assigns
 * that XML to a second chart and pumps Windows messages until the restore has run. Finally it
 * checks that the compared symbol, its collapsed state and each script's symbol came back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using com.bravoro.zendetro;
using com.bravoro.zendetro.cash.indicators;
using com.bravoro.zendetro.chart;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.util;
using Protocol;
using PTLRuntime.Shared;
using Xunit;

namespace ProTrader.Tests.Chart
{
    /// <summary>A chart saved with the workspace and opened again from its settings.</summary>
    [Collection("VendorServices")]
    public class ChartSaveRestoreTests
    {
        /// <summary>A chart of the in-test feed, with the compiled scripts "Dbl" and "Dbl2" among the indicators the terminal loaded (as a build in the Builder leaves them).</summary>
        private static ChartWrapper Open(ChartTests charts, out BaseApplication app)
        {
            IMessageListener feed;
            ChartWrapper wrapper = charts.OpenChart(out app, out feed);
            // Every call writes into a new GUID-named folder, so the modules of the two charts in
            // one test never share files.
            string dir = Path.Combine(Path.GetTempPath(), "protrader-ind-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // The module text is the private static Module field of ScriptIndicatorTests, read by
            // reflection.
            string module = (string)typeof(Indicators.ScriptIndicatorTests).GetField("Module", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            // A linesCount of 1 is put inside generalInfo, so each loaded indicator declares one
            // line.
            module = module.Replace("</generalInfo>", "<linesCount>1</linesCount></generalInfo>");
            File.WriteAllBytes(Path.Combine(dir, "Dbl.pcm"), SharedHelper.EncryptString(Encoding.UTF8.GetBytes(module)));
            // Dbl2 is the same module with its name element changed, so the manager holds it as a
            // separate indicator.
            File.WriteAllBytes(Path.Combine(dir, "Dbl2.pcm"), SharedHelper.EncryptString(Encoding.UTF8.GetBytes(module.Replace(">Dbl<", ">Dbl2<"))));
            app.MultiDataCache.IndicatorManager.Load(new string[] { dir }, "*.pcm");
            return wrapper;
        }

        [Fact]
        public void ComparedSymbolAndIndicatorsComeBackWithTheChart()
        {
            // Each chart gets its own ChartTests instance and so its own TestPanelContext.
            ChartTests before = new ChartTests();
            BaseApplication app;
            ChartWrapper wrapper = Open(before, out app);
            wrapper.AddMultiSymbol("GBP/USD", false);
            // The scripts go on different symbols, so the final check tells whether each one
            // returned on its own symbol.
            Assert.True(wrapper.AddScript((PTLIndicator)app.MultiDataCache.GetIndicatorModule("Dbl"), "EUR/USD"));
            Assert.True(wrapper.AddScript((PTLIndicator)app.MultiDataCache.GetIndicatorModule("Dbl2"), "GBP/USD"));
            ((ChartPanel)wrapper.GetProChart()).getMultiSymbolBy("GBP/USD").Caller.Collapsed = true;
            // The context is given a panel element with an empty name before the wrapper's
            // XmlSettings is read.
            before.context.BaseXmlSettings = XmlSaverLoader.XMLCreator.CreateElement("panel");
            before.context.BaseXmlSettings.SetAttribute("name", "");
            XmlElement saved = wrapper.XmlSettings;
            // The first chart is disposed before the second opens, so nothing of it is left on the
            // second chart.
            wrapper.Dispose();

            ChartTests after = new ChartTests();
            wrapper = Open(after, out app);
            ChartPanel chart = (ChartPanel)wrapper.GetProChart();
            wrapper.XmlSettings = saved;
            // Waits until chart.XmlRoot is null, at most 100 rounds of 50 ms (about 5 s), pumping
            // messages each round.
            for (int i = 0; i < 100 && chart.XmlRoot != null; i++, Thread.Sleep(50))
                Application.DoEvents();
            ChartData compared = chart.getMultiSymbolBy("GBP/USD");
            Assert.True(compared != null && compared.Caller.Collapsed);
            List<string> scripts = new List<string>();
            foreach (object o in chart.GetSeries())
                if (o is CustomIndicator)
                    scripts.Add(((CustomIndicator)o).Indicator.Name + " " + ((CustomIndicator)o).Indicator.Symbol);
            // GetSeries order is not part of the check, so the names are sorted before comparing.
            scripts.Sort();
            Assert.Equal(new string[] { "Dbl EUR/USD", "Dbl2 GBP/USD" }, scripts);
            wrapper.Dispose();
        }
    }
}
