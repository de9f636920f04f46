using System;
using System.Collections;
using com.bravoro.zendetro.cash;
using com.bravoro.zendetro.cash.indicators;
using Xunit;

namespace ProTrader.Tests.Indicators
{
    public class BuiltInIndicatorTests
    {
        [Fact]
        public void SimpleMovingAverageFollowsTheClosesOfTheLoadedBars()
        {
            // The moving average as the indicator factory makes it for "iMA" (period 3, simple).
            IIndicator ma = iBuildInIndicator.CreateIndicator("iMA", 0, new object[] { 3, 0 });
            CashItem item = new CashItem("EURUSD", 1, 1, null, false);
            item.AddInd(ma);

            // One-minute bars: time, open, close, high, low, volume.
            ArrayList data = new ArrayList();
            DateTime start = new DateTime(2024, 1, 2, 10, 0, 0);
            double[] closes = { 1, 2, 3, 4, 5, 6 };
            for (int i = 0; i < closes.Length; i++)
                data.Add(new BaseInterval(new double[] { start.AddMinutes(i).Ticks, closes[i], closes[i], closes[i] + 1, closes[i] - 1, 10 }, 1, 0));
            // Loading history recalculates the indicators the bar series holds.
            item.Reload(data, 1, false, 0);

            iBuildInIndicator bi = (iBuildInIndicator)ma;
            Assert.Equal(6, ma.Count);
            Assert.Equal(5.0, bi.GetValue(0), 9);   // (4 + 5 + 6) / 3
            Assert.Equal(4.0, bi.GetValue(1), 9);
            Assert.Equal(3.0, bi.GetValue(2), 9);
            // With no more bars than the period the average is not computed.
            Assert.Equal(0.0, bi.GetValue(3), 9);
        }

        // One-minute bars with the given closes (high/low one above/below), loaded into a series that holds the indicator.
        private static void Load(IIndicator indicator, double[] closes)
        {
            CashItem item = new CashItem("EURUSD", 1, 1, null, false);
            item.AddInd(indicator);
            ArrayList data = new ArrayList();
            DateTime start = new DateTime(2024, 1, 2, 10, 0, 0);
            for (int i = 0; i < closes.Length; i++)
                data.Add(new BaseInterval(new double[] { start.AddMinutes(i).Ticks, closes[i], closes[i], closes[i] + 1, closes[i] - 1, 10 }, 1, 0));
            item.Reload(data, 1, false, 0);
        }

        [Fact]
        public void LinearWeightedAverageWeighsTheCurrentBarMost()
        {
            // Period 3, linear weighted (method 3), no shift, close prices: "iMAEx" with its four arguments.
            iBuildInIndicator lwma = (iBuildInIndicator)iBuildInIndicator.CreateIndicator("iMAEx", 0, new object[] { 3, 3, 0, PriceType.Close });
            Load(lwma, new double[] { 1, 2, 3, 4, 5, 6 });

            Assert.Equal(32.0 / 6, lwma.GetValue(0), 9);   // (3*6 + 2*5 + 1*4) / 6
            Assert.Equal(26.0 / 6, lwma.GetValue(1), 9);   // (3*5 + 2*4 + 1*3) / 6
        }

        [Fact]
        public void CommodityChannelIndexMeasuresDeviationFromTheCurrentAverage()
        {
            // Period 3, simple average, close prices: "iCCIEx" with its three arguments.
            iBuildInIndicator cci = (iBuildInIndicator)iBuildInIndicator.CreateIndicator("iCCIEx", 0, new object[] { 3, (int)PriceType.Close, 0 });
            Load(cci, new double[] { 1, 2, 4, 3, 5, 9 });

            // Closes 9 5 3 around their average 17/3: mean deviation 20/9, so (9 - 17/3) / (0.015 * 20/9) = 100.
            Assert.Equal(100.0, cci.GetValue(0), 9);
        }

        [Fact]
        public void ParabolicStopMovesOncePerBarWhateverTheQuotes()
        {
            // Step 0.02, maximum 0.2: "iSAR" with its two arguments.
            iBuildInIndicator sar = (iBuildInIndicator)iBuildInIndicator.CreateIndicator("iSAR", 0, new object[] { 0.02, 0.2 });
            Load(sar, new double[] { 2, 3, 4, 5, 6, 7 });
            double stop = sar.GetValue(0);

            // A second quote on the last bar at the same prices.
            sar.OnQuote(true);
            Assert.Equal(stop, sar.GetValue(0), 9);
        }
    }
}
