using System;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using CommonLib.Export;
using Xunit;

namespace ProTrader.Tests.Screens
{
    /// <summary>Tools › Export data: the exporter's sent count, as its panel shows it ("export.sent").</summary>
    public class ExporterCountTests
    {
        [Fact]
        public void EachSentRecordCountsOnce()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            TomCatExporter exporter = new TomCatExporter(null);
            try
            {
                exporter.AddConnection("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port);
                exporter.Connect();
                Stopwatch watch = Stopwatch.StartNew();
                while (!exporter.Connected && watch.ElapsedMilliseconds < 5000)
                    Thread.Sleep(10);
                exporter.SendMessage("EUR/USD", 1.1f, 1.2f, 1.3f, 1.0f, 1.15f, 0.01f, 1, 10, DateTime.Now);
                while (exporter.GetMsgSent() == 0 && watch.ElapsedMilliseconds < 10000)
                    Thread.Sleep(10);
                Thread.Sleep(200); // a second count of the same record would follow at once
                Assert.Equal(1, exporter.GetMsgSent());
            }
            finally
            {
                exporter.Clear();
                listener.Stop();
            }
        }
    }
}
