/*
 * Drives the Offline plug-in's emulator through the vendor loader. Vendors load once from BinDir,
 * and one EMULATOR order stream is connected lazily and shared by every test. A listener puts each
 * message the stream sends into the static Received list. Tests move the price by replaying a
 * one-bar history and place orders as hashtables. They then poll Received from a count taken
 * before acting, so messages from earlier steps are skipped. Saved orders are checked by
 * round-tripping the emulator's hidden "orders" property, and the OFFLINELOADER history stream by
 * saving two bars and reading them back.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using System.Xml;
using com.bravoro.zendetro;
using com.bravoro.zendetro.cash;
using com.bravoro.zendetro.commons.connection;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.util;
using com.bravoro.zendetro.xmlmessage;
using VeldeVo.Emulator;
using Xunit;

namespace ProTrader.Tests.Emulator
{
    /// <summary>
    /// The Offline plug-in's EMULATOR and OFFLINELOADER streams, loaded through the vendor loader.
    /// All tests share the one emulator; each sets the price it needs.
    /// </summary>
    public class EmulatorTests : IMessageListener
    {
        /// <summary>
        /// Static, so the instance registered as listener and the test instances all share one
        /// list. The synchronized wrapper lets the stream add messages while tests read. The same
        /// object is also the lock for loading vendors and connecting.
        /// </summary>
        static readonly ArrayList Received = ArrayList.Synchronized(new ArrayList());
        static IOrderStream stream;
        static bool loaded;

        void IMessageListener.newMessage(Message message) { Received.Add(message); }

        static string BinDir
        {
            get
            {
                // Prefers a bin folder beside the base directory when it holds OfflineVendor.dll,
                // otherwise uses the base directory itself.
                string dir = AppDomain.CurrentDomain.BaseDirectory, bin = Path.Combine(dir, "..", "bin");
                return File.Exists(Path.Combine(bin, "OfflineVendor.dll")) ? bin : dir;
            }
        }

        static void LoadVendors()
        {
            // The loaded flag, checked under the shared lock, makes vendors load at most once.
            lock (Received)
                if (!loaded)
                {
                    VendorServices.LoadVendors(BinDir);
                    loaded = true;
                }
        }

        static IOrderStream Emulator
        {
            get
            {
                lock (Received)
                {
                    // The first caller connects and later callers get the cached stream.
                    // LoadVendors takes the same lock again, which Monitor allows on the thread
                    // that already holds it.
                    if (stream == null)
                    {
                        LoadVendors();
                        IOrderStream s = VendorServices.GetOrderStream("EMULATOR");
                        Hashtable p = VendorServices.GetOrderLoginParameters("EMULATOR");
                        Hashtable users = (Hashtable)((DynProperty)p["Users"]).Value;
                        // The value stored under "__INIT__" in Users and in instruments is copied
                        // to "trader" and "EUR/USD", giving the account and symbol every test
                        // uses.
                        users["trader"] = users["__INIT__"];
                        Hashtable instruments = (Hashtable)((DynProperty)p["instruments"]).Value;
                        instruments["EUR/USD"] = instruments["__INIT__"];
                        p["user"] = "trader";
                        // A fresh instance is enough as listener because newMessage only writes to
                        // the static list.
                        s.AddListener(new EmulatorTests());
                        // Connect must succeed before EUR/USD is subscribed for level-1 quotes.
                        // The stream is stored only after this, so if setup fails the next caller
                        // tries again.
                        Assert.True(s.Connect(p));
                        ((IQuoteStream)s).Subscribe("EUR/USD", new object[] { QuoteMessage.QUOTE_LEVEL1 });
                        stream = s;
                    }
                    return stream;
                }
            }
        }

        static T Wait<T>(int from, Func<T, bool> match) where T : Message
        {
            // Polls every 50 ms for up to 15 s, scanning Received from index from while holding
            // SyncRoot, and returns the first message of type T that matches. On timeout it throws
            // TimeoutException naming T.
            for (DateTime end = DateTime.Now.AddSeconds(15); DateTime.Now < end; Thread.Sleep(50))
                lock (Received.SyncRoot)
                    for (int i = from; i < Received.Count; i++)
                        if (Received[i] is T && match((T)Received[i]))
                            return (T)Received[i];
            throw new TimeoutException(typeof(T).Name);
        }

        static BaseInterval Bar(double price, DateTime time)
        {
            return new BaseInterval(new double[] { time.Ticks, price, price, price, price, 10 }, 1, 0);
        }

        /// <summary>Moves the emulated price as a history reload does, then waits for a quote near it.</summary>
        static void SetPrice(double price)
        {
            // The count is taken before the reload, so a quote that was already received cannot
            // satisfy the wait.
            int from = Received.Count;
            ((TradeServerEmulator)Emulator).OnHistoryReload("EUR/USD", Bar(price, DateTime.Now));
            // The ask must land within 0.01 of the target; for SetPrice(0.4), any ask strictly
            // between 0.39 and 0.41 counts.
            Wait<Quote1Message>(from, q => Math.Abs(q.cAsk - price) < 0.01);
        }

        static Hashtable Order(int type, double price, double stopLoss)
        {
            // Every order is for the trader account on EUR/USD with volume 1.0, the same lTif and
            // lBuySell values and no take profit; only the type, price and stop loss vary.
            return new Hashtable { { "pAcc", "trader" }, { "Account.AcctNumber", "trader" }, { "bstrSymbol", "EUR/USD" },
                { "lTif", 10008 }, { "lOrdType", type }, { "lBuySell", 10000 }, { "lVolume", 1.0 }, { "dPrice", price },
                { "slPrice", stopLoss }, { "tpPrice", 0.0 } };
        }

        static string Id(string reply)
        {
            // PlaceOrder answers with the id wrapped in order-id tags, and the tags are stripped
            // to leave the bare id.
            Assert.StartsWith("<order-id>", reply);
            return reply.Replace("<order-id>", "").Replace("</order-id>", "");
        }

        [Fact]
        public void Connect_SendsInstrumentsAndQuotes()
        {
            Assert.NotNull(Emulator);
            // These waits start at index 0 because the messages arrive during Connect, possibly
            // while an earlier test was running.
            Wait<InstrumentMessage>(0, m => m.Name == "EUR/USD");
            Wait<PropertyMessage>(0, m => m.Name == "finishblocktransfer");
            Wait<Quote1Message>(0, q => q.Symbol == "EUR/USD" && q.cAsk > 0);
        }

        [Fact]
        public void MarketOrder_OpensPosition_AndClosingChangesBalance()
        {
            SetPrice(1.0);
            int from = Received.Count;
            // The returned order id also names the position and the close, as the following waits
            // show.
            string id = Id(Emulator.PlaceOrder(Order(10031, 1.0, 0.0)));
            Wait<PositionMessage>(from, m => m.PositionId == id);
            Assert.Equal(id, Emulator.ClosePosition(new Hashtable { { "posId", id } }));
            Wait<ClosePositionMessage>(from, m => m.CloseOrderId == id);
            // After the close, the test expects an account status with a balance below 10000.
            Wait<AccountStatusMessage>(from, m => m.Balance < 10000f);
        }

        [Fact]
        public void LimitOrder_RestsThenFillsWhenPriceCrosses()
        {
            SetPrice(1.0);
            int from = Received.Count;
            // With the price at 1.0, an order at 0.5 must rest: an open-order message appears, and
            // after 300 ms no position exists for its id.
            string id = Id(Emulator.PlaceOrder(Order(10030, 0.5, 0.0)));
            Wait<OpenOrderMessage>(from, m => m.OrderNumber == id);
            Thread.Sleep(300);
            Assert.DoesNotContain(Received.ToArray(), m => m is PositionMessage && ((PositionMessage)m).PositionId == id);
            // Moving the price to 0.4 crosses below 0.5, so the order executes and opens a
            // position under the same id.
            SetPrice(0.4);
            Wait<OrderExecuteMessage>(from, m => m.OrderId == id);
            Wait<PositionMessage>(from, m => m.PositionId == id);
        }

        [Fact]
        public void StopLoss_ClosesPosition()
        {
            SetPrice(1.0);
            int from = Received.Count;
            // slPrice is 0.05 here, and the test expects the drop from 1.0 to 0.9 to close the
            // position.
            string id = Id(Emulator.PlaceOrder(Order(10031, 1.0, 0.05)));
            Wait<PositionMessage>(from, m => m.PositionId == id);
            SetPrice(0.9);
            Wait<ClosePositionMessage>(from, m => m.CloseOrderId == id);
        }

        [Fact]
        public void StopLossBoundToPendingOrder_ClosesItsPosition()
        {
            SetPrice(1.0);
            int from = Received.Count;
            string id = Id(Emulator.PlaceOrder(Order(10030, 0.5, 0.0)));
            Hashtable stop = Order(10072, 0.45, 0.0);
            // bstrBoundTo ties the 0.45 order to the resting 0.5 order; the reply to this second
            // placement is not checked.
            stop["bstrBoundTo"] = id;
            Emulator.PlaceOrder(stop);
            // At 0.3 the price is below both 0.5 and 0.45; the test expects the first order to
            // open a position and the bound order to close it.
            SetPrice(0.3);
            Wait<PositionMessage>(from, m => m.PositionId == id);
            Wait<ClosePositionMessage>(from, m => m.CloseOrderId == id);
        }

        [Fact]
        public void ReplaceOfOpenPosition_IsAccepted()
        {
            SetPrice(1.0);
            int from = Received.Count;
            string id = Id(Emulator.PlaceOrder(Order(10031, 1.0, 0.0)));
            Wait<PositionMessage>(from, m => m.PositionId == id);
            // Replacing by the position's id must return that id. The position is then closed
            // without waiting for confirmation.
            Assert.Equal(id, Emulator.ReplaceOrder(id, new Hashtable { { "lQuantity", 1.0 }, { "dPrice", 1.0 }, { "lTif", 10008 }, { "bstrBoundTo", "-1" } }));
            Emulator.ClosePosition(new Hashtable { { "posId", id } });
        }

        [Fact]
        public void CancelOfUnknownOrder_IsRefusedWithItsToken()
        {
            string reply = null;
            // The reply is read straight after the call, so the test relies on the callback having
            // run before BeginCancelOrder returns false.
            Assert.False(Emulator.BeginCancelOrder("999999", null, r => reply = r));
            Assert.Equal("ORDER_DOES_NOT_EXISTS_", reply);
        }

        static Hashtable SavedOrders(TradeServerEmulator emulator)
        {
            // The hidden "orders" property holds a base64 string of a BinaryFormatter-serialized
            // Hashtable keyed by order id.
            string saved = (string)DynProperty.getPropertyByName(emulator.Properties, "orders").Value;
            return (Hashtable)new BinaryFormatter().Deserialize(new MemoryStream(Convert.FromBase64String(saved)));
        }

        /// <summary>Saved orders read back as saved; saved orders holding a type the emulator never saves are refused.</summary>
        [Fact]
        public void SavedOrders_ReadBack_AndAForeignTypeIsRefused()
        {
            TradeServerEmulator emulator = (TradeServerEmulator)Emulator;
            SetPrice(1.0);
            string id = Id(Emulator.PlaceOrder(Order(10030, 0.5, 0.0)));
            // The finally block cancels the resting order so it does not stay in the shared
            // emulator.
            try
            {
                // The property as it stands before other payloads are written; it is used at the
                // end to restore the order.
                DynProperty saved = DynProperty.getPropertyByName(emulator.Properties, "orders");
                Func<Hashtable, ArrayList> orders = table =>
                {
                    MemoryStream data = new MemoryStream();
                    new BinaryFormatter().Serialize(data, table);
                    return new ArrayList { new DynProperty("orders", Convert.ToBase64String(data.ToArray()), DynProperty.STRING, "hidden") };
                };
                // Here the order's entry is a Uri, which the saved orders do not hold. The entry
                // must still be a Hashtable afterwards, so this payload was not taken.
                emulator.callBack(orders(new Hashtable { { id, new Uri("http://localhost/") } }));
                Assert.IsType<Hashtable>(SavedOrders(emulator)[id]);
                // An empty table is taken and leaves no saved orders.
                emulator.callBack(orders(new Hashtable()));
                Assert.Empty(SavedOrders(emulator));
                // Writing back the property captured earlier brings the order back with its 0.5
                // price.
                emulator.callBack(new ArrayList { saved });
                Assert.Equal(0.5, (double)((Hashtable)SavedOrders(emulator)[id])["dPrice"]);
            }
            finally { Emulator.CancelOrder(id, null); }
        }

        [Fact]
        public void AnnouncedReport_ReturnsRows()
        {
            Assert.NotNull(Emulator);
            // The report id is the Value of the property message
            // "_REPORTKEY_reportFormalDialogReport", parsed as an int.
            int id = int.Parse(Wait<PropertyMessage>(0, m => m.Name == "_REPORTKEY_reportFormalDialogReport").Value);
            XmlDocument report = Emulator.GetReport(new Hashtable { { "reporttype", id }, { "user", "trader" },
                { "begin", DateTime.Now.AddDays(-1) }, { "end", DateTime.Now.AddDays(1) } });
            // The range spans a day on either side of now, and at least one tr row must come back.
            Assert.NotEmpty(report.GetElementsByTagName("tr"));
        }

        [Fact]
        public void OfflineLoader_SavesAndReturnsBars()
        {
            LoadVendors();
            IHistoryStream loader = VendorServices.GetHistoryStream("OFFLINELOADER");
            // A new temp directory per run keeps files from other runs out of the read.
            loader.SetParameters(new Hashtable { { "offlineDir", Path.Combine(Path.GetTempPath(), "offline-" + Guid.NewGuid().ToString("N")) } });
            CashItem item = new CashItem("EUR/USD", 1, 1, null, false);
            DateTime t = DateTime.Today.AddHours(10);
            item.Reload(new ArrayList { Bar(1.1, t), Bar(1.2, t.AddMinutes(1)) }, 1, false, 0);
            // SaveHistory is called by name on the loader's runtime type and must return true. It
            // saves under the connection name EMULATOR, and the read names the symbol with that
            // connection in brackets.
            Assert.True((bool)loader.GetType().InvokeMember("SaveHistory", BindingFlags.InvokeMethod, null, loader, new object[] { item, "EMULATOR" }));
            ArrayList bars = loader.GetHistory("EUR/USD(EMULATOR)", 1, 1, 10, 0, null);
            Assert.Equal(2, bars.Count);
            // bars[1] must be the later bar, with a close of 1.2 to six decimal places.
            Assert.Equal(1.2, ((BaseInterval)bars[1]).BidClosePrice, 6);
        }
    }
}
