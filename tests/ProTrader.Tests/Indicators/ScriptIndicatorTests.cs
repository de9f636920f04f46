using System;
using System.Collections;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Xml;
using com.bravoro.zendetro;
using com.bravoro.zendetro.cash;
using com.bravoro.zendetro.cash.indicators;
using com.bravoro.zendetro.util;
using PTLRuntime;
using PTLRuntime.Shared;
using Xunit;

namespace ProTrader.Tests.Indicators
{
    public class ScriptIndicatorTests
    {
        // A compiled script indicator: OnQuote() { SetValue(0, Close[0] * 2); } through the
        // platform functions of the indicator itself (no platform execution).
        const string Module = @"<module>
  <generalInfo><projectName>Dbl</projectName><projectType>Indicator</projectType><usePlatformExecution>false</usePlatformExecution></generalInfo>
  <dataSegment />
  <codeSegment codeSegmentName='Dbl.OnQuote'>
    <codeItem order='0' opCode='1' op1='0' type1='Int' />
    <codeItem order='1' opCode='1' op1='0' type1='Int' />
    <codeItem order='2' opCode='1545' op1='get_platform.Close.Int' op2='False' type2='Boolean' op3='1' type3='Int' />
    <codeItem order='3' opCode='1' op1='2' type1='Double' />
    <codeItem order='4' opCode='139' />
    <codeItem order='5' opCode='1545' op1='platform.SetValue.Int.Double' op2='False' type2='Boolean' op3='2' type3='Int' />
    <codeItem order='6' opCode='1540' op1='False' type1='Boolean' op2='0' type2='Int' />
  </codeSegment>
  <entryPoints>
    <entryPoint funcName='OnQuote' segment='Dbl.OnQuote' offset='0' retValue='Void' />
  </entryPoints>
  <runtimeOptions arraybase='0' />
</module>";

        // OnQuote() { LineYFactor[0] = 2.5; } through the platform execution.
        const string YFactorModule = @"<module>
  <generalInfo><projectName>YF</projectName><projectType>Indicator</projectType><usePlatformExecution>true</usePlatformExecution></generalInfo>
  <dataSegment />
  <codeSegment codeSegmentName='YF.OnQuote'>
    <codeItem order='0' opCode='1' op1='0' type1='Int' />
    <codeItem order='1' opCode='1' op1='2.5' type1='Double' />
    <codeItem order='2' opCode='1545' op1='set_platform.LineYFactor.Int.Double' op2='False' type2='Boolean' op3='2' type3='Int' />
    <codeItem order='3' opCode='1540' op1='False' type1='Boolean' op2='0' type2='Int' />
  </codeSegment>
  <entryPoints>
    <entryPoint funcName='OnQuote' segment='YF.OnQuote' offset='0' retValue='Void' />
  </entryPoints>
  <runtimeOptions arraybase='0' />
</module>";

        [Fact]
        public void ScriptSetsTheYFactorOfItsLine()
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(YFactorModule);
            Processor proc = new PTLIndicator();
            Assert.Equal(ProcessorCreationCodes.CreatedOK, Processor.CreateFromXml("YF.xml", doc, ref proc));
            PTLIndicator indicator = (PTLIndicator)proc;
            indicator.LinesCount = 1;

            indicator.Invoke("OnQuote");

            Assert.Equal(2.5, indicator.PriceMultiplier[0]);
        }

        [Fact]
        public void ScriptOnQuoteWritesItsLineFromTheBarCloses()
        {
            // Loading history refreshes the indicator: one OnQuote run of the script per bar.
            PTLIndicator indicator = ScriptOnBars(1);

            Assert.Equal(3, indicator.Count);
            Assert.Equal(3.0, indicator.Data[0][0], 9);
            Assert.Equal(4.0, indicator.Data[0][1], 9);
            Assert.Equal(6.5, indicator.Data[0][2], 9);
        }

        [Fact]
        public void ScriptReadsTheWeightedPriceArray()
        {
            // High two above and low one below the close: weighted (high + low + 2 * close) / 4 = close + 0.25.
            PTLIndicator indicator = ScriptOnBars(2);

            // The platform property Weighted[] as a script reads it.
            Assert.Equal(new double[] { 1.75, 2.25, 3.5 }, (double[])indicator.GetProperty(indicator, "platform.Weighted[]"));
        }

        [Fact]
        public void ScriptFindsTheBarOfATime()
        {
            PTLIndicator indicator = ScriptOnBars(1);
            using (MultiDataCache cache = new MultiDataCache())
            {
                cache.AddCache("Q");
                // Three one-minute GBPUSD bars from 10:00, found through the quote cache as a script finds them.
                CashItem series = cache.GetQuoteCache("Q")["GBPUSD", 1, false];
                ArrayList data = new ArrayList();
                DateTime start = new DateTime(2024, 1, 2, 10, 0, 0);
                for (int i = 0; i < 3; i++)
                    data.Add(new BaseInterval(new double[] { start.AddMinutes(i).Ticks, 1, 1, 2, 0.5, 10 }, 1, 0));
                series.Reload(data, 1, false, 0);
                indicator.Parent = series;

                // iBarShift(symbol, period, time, exact) as a script calls it.
                Assert.Equal(1, indicator.Invoke(indicator, "platform.iBarShift.String.Int.DateTime.Boolean", new object[] { "GBPUSD", 1, start.AddMinutes(1).Ticks, true }));
            }
        }

        /// <summary>A chart whose lines answer ObjectGetShiftByValue with bar 3 for the price 1.25 only.</summary>
        class ShiftChart : RealProxy
        {
            public ShiftChart() : base(typeof(IChartProvider)) { }

            public override IMessage Invoke(IMessage msg)
            {
                IMethodCallMessage call = (IMethodCallMessage)msg;
                return new ReturnMessage((double)call.Args[1] == 1.25 ? 3 : -1, null, 0, null, call);
            }
        }

        [Fact]
        public void ScriptFindsTheBarOfAPriceOnALine()
        {
            PTLIndicator indicator = new PTLIndicator();
            indicator.MainChart = (IChartProvider)new ShiftChart().GetTransparentProxy();
            object[] args = { "line", 1.25 };

            // Through the platform functions and through the MQL entry point.
            Assert.Equal(3, new PlatformExecution().Invoke(indicator, "platform.ObjectGetShiftByValue.String.Double", args));
            Assert.Equal(3, indicator.Invoke(indicator, "platform._mql4_ObjectGetShiftByValue.String.Double", args));
        }

        /// <summary>
        /// The compiled Module with one line, on a series of three one-minute bars closing at 1.5, 2 and 3.25, each
        /// bar's high highAbove over its close and its low one under it.
        /// </summary>
        static PTLIndicator ScriptOnBars(double highAbove)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(Module);
            Processor proc = new PTLIndicator();
            Assert.Equal(ProcessorCreationCodes.CreatedOK, Processor.CreateFromXml("Dbl.xml", doc, ref proc));
            PTLIndicator indicator = (PTLIndicator)proc;
            indicator.LinesCount = 1;

            CashItem item = new CashItem("EURUSD", 1, 1, null, false);
            item.AddInd(indicator);
            ArrayList data = new ArrayList();
            DateTime start = new DateTime(2024, 1, 2, 10, 0, 0);
            double[] closes = { 1.5, 2, 3.25 };
            for (int i = 0; i < closes.Length; i++)
                data.Add(new BaseInterval(new double[] { start.AddMinutes(i).Ticks, closes[i], closes[i], closes[i] + highAbove, closes[i] - 1, 10 }, 1, 0));
            item.Reload(data, 1, false, 0);
            return indicator;
        }
    }
}
