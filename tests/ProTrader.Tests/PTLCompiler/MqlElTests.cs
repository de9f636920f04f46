using System;
using System.Collections;
using System.IO;
using System.Xml;
using com.bravoro.zendetro;
using com.bravoro.zendetro.cash;
using com.bravoro.zendetro.cash.indicators;
using PTLCompilerServices.Languages;
using PTLCompilerServices.ProjectDescriptors;
using PTLRuntime;
using PTLRuntime.Shared;
using Xunit;

namespace ProTrader.Tests.PTLCompiler
{
    /// <summary>
    /// MQL and EL modules built as the Builder builds them and run as the platform runs them:
    /// MQL's init() before the first quote, MQL's prices in the strategy tester, EL's reads of
    /// earlier bars.
    /// </summary>
    public class MqlElTests
    {
        static MqlElTests()
        {
            LanguagesDesciptor.SetExecutors(new PlatformExecution(), new PTLRuntime.PTLSystem.PTLSystem(true));
            // The programs find the core packages in Packages/ beside the exe; the test host has no entry exe.
            Processor.AddSearchDirectory(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Packages"));
        }

        /// <summary>Builds the source and loads the built module as the platform loads an indicator.</summary>
        private static PTLIndicator Load(ProgramLanguage language, string name, string source)
        {
            ProjectModule module;
            CompilationEventArgs result = TranslatedCoreTests.Compile(language, name, source, out module);
            Assert.True(result.Successful, result.ErrorText + " line " + result.LineNumber);
            XmlDocument xml = new XmlDocument();
            SharedHelper.GetXmlFromFile(module.ExeFileName, ref xml);
            Processor proc = new PTLIndicator();
            Assert.Equal(ProcessorCreationCodes.Ok, Processor.CreateFromXml(module.ExeFileName, xml, ref proc));
            Directory.Delete(Path.GetDirectoryName(module.ExeFileName), true);
            return IndicatorManager.InitIndicator(xml, (PTLIndicator)proc);
        }

        [Fact]
        public void MqlInitRunsBeforeTheFirstQuote()
        {
            PTLIndicator indicator = Load(ProgramLanguage.MQL4, "MqlInit", "int n = 1;\nint init()\n{\n  n = 7;\n  return(0);\n}\nint start()\n{\n  return(n);\n}\n");
            indicator.Init();
            Assert.Equal(7, Convert.ToInt32(indicator.Invoke("OnQuote")));
        }

        [Fact]
        public void ElStudyReadsEarlierBars()
        {
            PTLIndicator indicator = Load(ProgramLanguage.EL, "ElBack", "if Close > Close[1] then\n  SetValue(0, 0, Close[1] + High[2]);\n");
            indicator.LinesCount = 1;
            indicator.Symbol = "ABC"; // as the platform sets the chart's symbol and period before attaching it
            indicator.Period = 1;
            using (MultiDataCache cache = new MultiDataCache())
            {
                cache.AddCache("EL");
                CashItem item = new CashItem("ABC", 1, 1, cache.GetQuoteCache("EL"), false);
                item.AddInd(indicator);
                ArrayList bars = new ArrayList();
                DateTime start = new DateTime(2024, 1, 2, 10, 0, 0);
                double[] closes = { 1.5, 2, 3.25, 3 };
                for (int i = 0; i < closes.Length; i++)
                    bars.Add(new BaseInterval(new double[] { start.AddMinutes(i).Ticks, closes[i], closes[i], closes[i] + 1, closes[i] - 1, 10 }, 1, 0));
                item.Reload(bars, 1, false, 0); // one OnQuote run of the study per bar
            }
            Assert.Equal(4, indicator.Count);
            Assert.Equal(2 + 2.5, indicator.Data[0][2], 9); // the third bar rose: the close before it and the high two bars back
            Assert.Equal(0, indicator.Data[0][3], 9); // the fourth fell
        }

        /// <summary>
        /// The Builder's Run of an MQL advisor on the tester chart's three bars (closes 1.1, 1.2, 1.3),
        /// twice: it buys on the first replayed bar and closes on the third, reading Close and Bars.
        /// </summary>
        public class TesterProbe : ProTrader.Tests.BuilderTester.BuilderTesterTests.Probe
        {
            public override string GetText()
            {
                return "int start()\n{\n" +
                    "  if (Bars == 1 && Close[0] < 1.15 && OrdersTotal() == 0) SubmitOrder(Symbol, 10000, 1.0, 0.0, 0.0, 10008, 10031, AccountName(), \"\", D'9999.12.12', \"\", \"\", 0.0, 0.0, 0.0, 0, 0, false);\n" +
                    "  if (Bars == 3 && Close[0] > 1.25 && Close[1] > 1.15 && Low[2] < 1.15 && OrdersTotal() == 1) ClosePosition(\"\", 1.0, Symbol, AccountName());\n" +
                    "  return(0);\n}\n";
            }

            protected override ProgramLanguage? Language { get { return ProgramLanguage.MQL4; } }
        }

        [Fact]
        public void MqlPricesFollowTheTestedBars()
        {
            AppDomainSetup setup = AppDomain.CurrentDomain.SetupInformation;
            setup.ShadowCopyFiles = "false";
            AppDomain domain = AppDomain.CreateDomain("mql-tester", null, setup);
            try
            {
                string[] runs = ((TesterProbe)domain.CreateInstanceAndUnwrap(typeof(TesterProbe).Assembly.FullName, typeof(TesterProbe).FullName)).Run(2);
                // Each run, the second one too, buys on the first bar and sells on the third.
                Assert.Contains("<td>builder.strategytester.longs</td><td>1 (100.00%)</td>", runs[2]);
                Assert.Contains("<td>builder.strategytester.longs</td><td>1 (100.00%)</td>", runs[3]);
            }
            finally
            {
                Programs.ProgramsTests.Unload(domain);
            }
        }
    }
}
