using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using com.bravoro.zendetro;
using com.bravoro.zendetro.cash;
using com.bravoro.zendetro.cash.indicators;
using com.bravoro.zendetro.chart;
using com.bravoro.zendetro.commons.connection;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.util;
using Xunit;

namespace ProTrader.Tests.Chart
{
    /// <summary>
    /// What a chart shows over its data: script lines at their bars, the history the terminal saved
    /// read back by the emulator, rows dragged onto it from a table.
    /// </summary>
    [Collection("VendorServices")]
    public class ChartDataTests
    {
        [Fact]
        public void ScriptLineMeetsItsBarsAfterATimeGap()
        {
            BaseApplication app;
            IMessageListener feed;
            ChartWrapper wrapper = new ChartTests().OpenChart(out app, out feed);
            ChartPanel chart = (ChartPanel)wrapper.GetProChart();
            PTLIndicator script = ChartTests.Script();
            script.LineColors[0] = Color.Magenta.ToArgb();
            Assert.True(wrapper.AddScript(script, "EUR/USD"));

            // Two bars five minutes after the last one: the chart keeps the empty bars between.
            CashItem bars = wrapper.CashItem;
            ChartTests.Quote(feed, ChartTests.Start.AddMinutes(55).AddSeconds(10), 1.3f, () => bars.NotEmptyCount == 51);
            ChartTests.Quote(feed, ChartTests.Start.AddMinutes(56).AddSeconds(10), 1.31f, () => bars.NotEmptyCount == 52);
            Assert.Equal(55, bars.GetExtendedIndex(50));
            Assert.Equal(56, bars.GetExtendedIndex(51));

            // The script's line joins its last two values at the x of their bars and leaves the
            // empty bars of the gap before them.
            using (Bitmap bmp = new Bitmap(800, 500))
            {
                chart.DrawToBitmap(bmp, new Rectangle(0, 0, 800, 500));
                int x49 = chart.XOf(49), x55 = chart.XOf(55), x56 = chart.XOf(56);
                Assert.InRange(x56, x55 + 2, 799);
                Assert.Equal(0, Magenta(bmp, x49 + 1, x55));
                Assert.True(Magenta(bmp, x55 + 1, x56) > 0);
            }
        }

        /// <summary>The magenta pixels of columns from..to-1.</summary>
        private static int Magenta(Bitmap bmp, int from, int to)
        {
            int n = 0;
            for (int x = from; x < to; x++)
                for (int y = 0; y < bmp.Height; y++)
                    if (bmp.GetPixel(x, y).ToArgb() == Color.Magenta.ToArgb())
                        n++;
            return n;
        }

        private static readonly DateTime Start = new DateTime(2026, 12, 11, 10, 0, 0);

        /// <summary>As BaseApplication.SaveQuoteCash saves a session's one-minute bars through its offline loader.</summary>
        private static void Save(IHistoryStream saver, string symbol, int bars)
        {
            ArrayList data = new ArrayList();
            for (int i = 0; i < bars; i++)
                data.Add(new BaseInterval(new double[] { Start.AddMinutes(i).Ticks, 1.1, 1.1 + i / 1000.0, 1.2, 1.0, 10 }, 1, 0));
            CashItem item = new CashItem(symbol, 1, 1, null, false);
            item.Reload(data, 1, false, 0);
            saver.GetType().InvokeMember("SaveHistory", BindingFlags.InvokeMethod, null, saver, new object[] { item, "EMULATOR" });
        }

        [Fact]
        public void HistoryTheTerminalSavedIsReadBackByTheEmulator()
        {
            VendorServices.LoadVendors(AppDomain.CurrentDomain.BaseDirectory);
            IHistoryStream saver = VendorServices.GetHistoryStream("OFFLINELOADER");
            saver.SetParameters(new Hashtable { { "offlineDir", Utils.DefaultAppOfflineDir } });
            IHistoryStream emulator = VendorServices.GetHistoryStream("EMULATOR");
            // As the emulator is made, its reader is pointed at the terminal's offline folder, whose name follows the
            // branding that an earlier test of this process may have loaded since the emulator was made.
            IHistoryStream reader = (IHistoryStream)typeof(VeldeVo.Emulator.TradeServerEmulator).GetField("historyStream", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(emulator);
            reader.SetParameters(new Hashtable { { "offlineDir", Utils.DefaultAppOfflineDir } });
            string file = Utils.DefaultAppOfflineDir + "T27_USD(EMULATOR).1";
            try
            {
                Save(saver, "T27/USD", 5);
                Assert.Equal(5, emulator.GetHistory("T27/USD", 1, 1, 100, 0, null).Count);

                // The next session holds the bars read back and two live ones: the file keeps all.
                Save(saver, "T27/USD", 7);
                ArrayList back = emulator.GetHistory("T27/USD", 1, 1, 100, 0, null);
                Assert.Equal(7, back.Count);
                Assert.Equal(Start.AddMinutes(6), ((BaseInterval)back[6]).LeftTime);
                Assert.Equal(1.106, ((BaseInterval)back[6])[PriceType.Close, FieldType.Bid], 6);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void LastBarIsReadOnceTheHistoryPassesItsLimit()
        {
            ArrayList data = new ArrayList();
            for (int i = 0; i < 5; i++)
                data.Add(new BaseInterval(new double[] { Start.AddMinutes(i).Ticks, 1.1, 1.1 + i / 1000.0, 1.2, 1.0, 10 + i }, 1, 0));
            CashItem item = new CashItem("T28/USD", 1, 1, null, false);
            // A series keeps only its limit of bars; the older ones are trimmed.
            item.HistoryLimit = 3;
            item.Reload(data, 1, false, 0);

            Assert.Equal(3, item.Count);
            Assert.Equal(1.104, item[PriceType.Close, FieldType.Bid], 6);
            Assert.Equal(Start.AddMinutes(4), item.OpenTime);
            Assert.Equal(Start.AddMinutes(5), item.CloseTime);
            Assert.Equal(14, item.GetVolume(FieldType.Bid));
            Assert.Equal(13, item.GetVolume(1));
        }

        [Fact]
        public void RowsDraggedFromATableAreHandedOnByTheChart()
        {
            BaseApplication app;
            IMessageListener feed;
            ChartWrapper wrapper = new ChartTests().OpenChart(out app, out feed);
            ChartPanel chart = (ChartPanel)wrapper.GetProChart();
            wrapper.TypesOfItems = new Type[] { typeof(string), typeof(FileInfo) };
            object[] dropped = null;
            wrapper.DropOperation += delegate(object[] items) { dropped = items; };

            // The tables (the watchlist among them) drag their selected rows as an object[].
            DataObject data = new DataObject(new object[] { "GBP/USD" });
            DragEventArgs enter = new DragEventArgs(data, 0, 0, 0, DragDropEffects.Copy, DragDropEffects.None);
            typeof(Control).GetMethod("OnDragEnter", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(chart, new object[] { enter });
            Assert.Equal(DragDropEffects.Copy, enter.Effect);
            typeof(Control).GetMethod("OnDragDrop", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(chart, new object[] { new DragEventArgs(data, 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy) });
            Assert.Equal(new object[] { "GBP/USD" }, dropped);
        }
    }
}
