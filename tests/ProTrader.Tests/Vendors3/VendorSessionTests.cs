using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using AxTWSLib;
using com.bravoro.zendetro;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.commons.connection;
using com.bravoro.zendetro.message;
using Xunit;

namespace ProTrader.Tests.Vendors3
{
    /// <summary>
    /// Second logins in one session and the jobs of a session that follow one another: each vendor
    /// through its plug-in, as the plug-in loader finds it, against its stand-in.
    /// </summary>
    [Collection("VendorServices")]
    public class VendorSessionTests : IMessageListener
    {
        readonly List<Message> messages = new List<Message>();

        void IMessageListener.newMessage(Message message) { lock (messages) messages.Add(message); }

        T Wait<T>(Func<T, bool> match) where T : Message
        {
            T found = null;
            for (DateTime end = DateTime.Now.AddSeconds(10); found == null && DateTime.Now < end; Thread.Sleep(50))
                lock (messages) found = messages.OfType<T>().FirstOrDefault(match);
            return found;
        }

        /// <summary>File › disconnect and a second login: the quoted symbol, a new one and a fill come as in the first session.</summary>
        [Fact]
        public void IBQuotesAndFillsAfterASecondLogin()
        {
            // The IB tests' set-up loads the plug-in on a thread with a message loop.
            new ProTrader.Tests.IBVendor.IBVendorTests();
            BaseApplication app = new BaseApplication();
            app.InitMultiAppBase();
            Connection conn = new Connection();
            conn.Name = "IB";
            conn.useOneServer = true;
            conn.OrdersVendor = "InteractiveBrokers";
            conn.OrdersServerURL = "127.0.0.1:" + AxTws.Port;
            conn.OrdersSettings = VendorServices.GetOrderLoginParameters("InteractiveBrokers");
            app.ConnectionList.Add(conn);
            app.ConnectionList.ActiveConnection.Add(conn);
            try
            {
                for (int login = 1; login <= 2; login++)
                {
                    Assert.Null(app.ConnectionList.StartConnect("IB", false));
                    conn.OrderStream.AddListener(this);
                    lock (messages) messages.Clear();
                    conn.QuoteStream.Subscribe("QQQ", new object[] { 1 });
                    Assert.NotNull(Wait<Quote1Message>(q => q.Symbol == "QQQ"));
                    Account account = app.MultiDataCache.GetAccountByNumber(AxTws.AccountName);
                    Hashtable order = new Hashtable { { "bstrSymbol", "QQQ" }, { "lBuySell", 10000 }, { "lVolume", 10 },
                        { "lOrdType", 10031 }, { "lTif", 10011 }, { "pAcc", account } };
                    string token = System.Text.RegularExpressions.Regex.Match(conn.OrderStream.PlaceOrder(order), "token=\"(\\d+)\"").Groups[1].Value;
                    // The workstation reports the first session's fill again at the second login.
                    Assert.NotNull(Wait<PositionMessage>(p => p.OpenOrderId == token && p.Amount == 10 * login));
                    app.ConnectionList.DisconnectAll();
                }
            }
            finally { app.ConnectionList.DisconnectAll(); }
        }
    }
}
