using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using com.bravoro.zendetro;
using com.bravoro.zendetro.cash;
using com.bravoro.zendetro.commons.connection;
using Xunit;

namespace ProTrader.Tests.PFSXVendor
{
    /// <summary>The chart's history of the "PFSX I" plug-in from the stand-in FX server.</summary>
    [Collection("VendorServices")]
    public class PFSXHistoryTests : IDisposable
    {
        readonly FXServer.FXServer server = new FXServer.FXServer(0, "trader", "secret");

        public PFSXHistoryTests()
        {
            VendorServices.LoadVendors(Path.GetDirectoryName(new Uri(typeof(PFSXHistoryTests).Assembly.CodeBase).LocalPath));
        }

        public void Dispose() { server.Dispose(); }

        [Fact]
        public void MinuteBarsFollowOnePathEndingAtTheLivePrice()
        {
            IHistoryStream history = VendorServices.GetHistoryStream("PFSX I");
            Hashtable login = new Hashtable { { "address", server.Address }, { "user", "trader" }, { "password", "secret" }, { "timeOut", "5000" } };
            Assert.True(history.Connect(login));
            try
            {
                ArrayList list = null;
                for (int i = 0; i < 40 && (list = Task.Run(() => history.GetHistory("EUR/USD", 0, Periods.MIN, 60, 0, null)).Result) == null; i++)
                    Thread.Sleep(50);
                BaseInterval[] bars = list.Cast<BaseInterval>().ToArray();
                Assert.Equal(60, bars.Length);
                // Each bar opens where the one before it closed, its high and low take in both, and the
                // newest closes near the server's base price, where its live quotes move.
                for (int i = 1; i < bars.Length; i++)
                    Assert.Equal(bars[i - 1].Close, bars[i].Open, 4);
                Assert.All(bars, b => Assert.True(b.High >= Math.Max(b.Open, b.Close) && b.Low <= Math.Min(b.Open, b.Close)));
                Assert.True(bars.Select(b => b.Close).Distinct().Count() > 5);
                Assert.InRange(bars[bars.Length - 1].Close, 1.29, 1.32);
            }
            finally { history.Disconnect(); }
        }
    }
}
