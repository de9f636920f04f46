using System;
using System.Collections;
using System.Reflection;
using com.bravoro.zendetro.cash;
using com.bravoro.zendetro.cash.indicators;
using Xunit;

namespace ProTrader.Tests.Indicators
{
    public class StochasticAndBandsTests
    {
        // One-minute bars (time, open, close, high, low, volume): closes 1 3 2 5 4 6, high/low one above/below.
        private static CashItem LoadBars(IIndicator indicator)
        {
            CashItem item = new CashItem("EURUSD", 1, 1, null, false);
            item.AddInd(indicator);
            ArrayList data = new ArrayList();
            DateTime start = new DateTime(2024, 1, 2, 10, 0, 0);
            double[] closes = { 1, 3, 2, 5, 4, 6 };
            for (int i = 0; i < closes.Length; i++)
                data.Add(new BaseInterval(new double[] { start.AddMinutes(i).Ticks, closes[i], closes[i], closes[i] + 1, closes[i] - 1, 10 }, 1, 0));
            item.Reload(data, 1, false, 0);
            return item;
        }

        [Fact]
        public void StochasticMainAndSignalFollowTheBars()
        {
            // %K period 3, %D period 2, slowing 1, simple signal, as the factory makes "iSTO".
            iBuildInIndicator sto = (iBuildInIndicator)iBuildInIndicator.CreateIndicator("iSTO", 0, new object[] { 3, 2, 1, 0 });
            LoadBars(sto);

            Assert.Equal(75.0, sto.GetValue(0, 0), 9);   // (6 - 3) / (7 - 3)
            Assert.Equal(60.0, sto.GetValue(0, 1), 9);   // (4 - 1) / (6 - 1)
            Assert.Equal(67.5, sto.GetValue(1, 0), 9);   // (75 + 60) / 2
            Assert.Equal(70.0, sto.GetValue(1, 1), 9);
            // The first %K has no signal yet.
            Assert.Equal(50.0, sto.GetValue(0, 3), 9);
            Assert.Equal(0.0, sto.GetValue(1, 3), 9);
        }

        [Fact]
        public void BandsLieDeviationsAroundTheAverage()
        {
            // Period 3, deviation 2, no shift, close prices: "iBandsEx" with its four arguments.
            iBuildInIndicator bands = (iBuildInIndicator)iBuildInIndicator.CreateIndicator("iBandsEx", 0, new object[] { 3, 2.0, 0, (int)PriceType.Close });
            LoadBars(bands);

            double width = 2 * Math.Sqrt(2.0 / 3);        // closes 5 4 6 around 5
            Assert.Equal(5.0, bands.GetValue(0, 0), 9);
            Assert.Equal(5.0 + width, bands.GetValue(1, 0), 9);
            Assert.Equal(5.0 - width, bands.GetValue(2, 0), 9);
        }

        [Fact]
        public void StandardDeviationOnAnArrayIsTakenAroundTheArraysAverage()
        {
            // Period 3, simple average, close prices: "iStdDev", here on an array a script hands over.
            iBuildInIndicator sd = (iBuildInIndicator)iBuildInIndicator.CreateIndicator("iStdDev", 0, new object[] { 3, 0, (int)PriceType.Close });
            LoadBars(sd);
            typeof(iBuildInIndicator).GetMethod("UpdateSrc", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(sd, new object[] { new double[] { 10, 10, 10, 11, 12, 13 } });
            sd.Refresh(6);

            Assert.Equal(Math.Sqrt(2.0 / 3), sd.GetValue(0), 9);   // 11 12 13 around their average 12
        }
    }
}
