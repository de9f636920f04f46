/*
 * Tests logins of connections through the terminal's Connection class against a local server with
 * login demo/secret and one price, plus a separate order server in the direct test. MiroliaII
 * builds an application and connection that reach the COM manager type through environment
 * variables, saving their previous values so each test can restore them in finally. The tests then
 * connect through StartConnect, attach themselves as listener and wait for quote, depth or
 * position messages, checking a refusal, repeated logins, recovery after the server stops and the
 * account that orders carry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Application = System.Windows.Forms.Application;
using Control = System.Windows.Forms.Control;
using com.bravoro.zendetro;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.commons.connection;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.util;
using MBTrading;
using Xunit;

namespace ProTrader.Tests.MBTrading
{
    /// <summary>
    /// Logins of MIROLIA connections through the terminal's Connection, against the MBTrading
    /// stand-ins (permission and quote servers, COM API) and the PT2 order server.
    /// </summary>
    [Collection("VendorServices")]
    public class MiroliaLoginTests : IMessageListener, IDisposable
    {
        /// <summary>
        /// One GUI-thread control for the whole class, created on first use by MiroliaII and reused
        /// afterwards.
        /// </summary>
        static Control invoker;
        readonly List<Message> messages = new List<Message>();
        /// <summary>
        /// Fresh for each test; the restart test disposes it early and starts a new one with the
        /// same settings.
        /// </summary>
        readonly MBTradingServer server = new MBTradingServer("demo", "secret", new Dictionary<string, double> { { "IBM", 210.1 } });

        public MiroliaLoginTests()
        {
            VendorServices.LoadVendors(Path.GetDirectoryName(new Uri(typeof(MiroliaLoginTests).Assembly.CodeBase).LocalPath));
        }

        public void Dispose() { server.Dispose(); }

        [Fact]
        public void APermissionReplyWithoutATagHasNoInnerXml()
        {
            // The reply holds only an AcctMRU element, so asking for the MiroliaRoutes element
            // must give null.
            Assert.Null(DalriRia.Authentication.PermAuthenCheck.GetInnerXml("MiroliaRoutes", "G|105=127.0.0.1;120=<AcctMRU>demo1,</AcctMRU>"));
        }

        void IMessageListener.newMessage(Message message) { lock (messages) messages.Add(message); }

        /// <summary>
        /// Polls every 50 ms for up to 15 seconds until get returns a non-default value and returns
        /// default on timeout; with a bool it waits for true.
        /// </summary>
        static T Wait<T>(Func<T> get)
        {
            T found = default(T);
            for (DateTime end = DateTime.Now.AddSeconds(15); Equals(found = get(), default(T)) && DateTime.Now < end; )
                Thread.Sleep(50);
            return found;
        }

        /// <summary>
        /// The order matches the values array in MiroliaII and the saved array, index by index.
        /// </summary>
        static readonly string[] names = { "MBT_COMMGR_TYPE", "MBT_USER", "MBT_PASSWORD", "MBT_SYMBOLS" };

        /// <summary>A "MIROLIA II" connection through the COM stand-in (the environment it sets is restored from saved), its quote address pointed at the permission server.</summary>
        Connection MiroliaII(out BaseApplication app, out string[] saved)
        {
            // GetEnvironmentVariable gives null for unset names, and setting null later removes
            // the variable, so restoring leaves the environment as it was before the test.
            saved = names.Select(Environment.GetEnvironmentVariable).ToArray();
            string[] values = { typeof(MbtComMgr).AssemblyQualifiedName, "demo", "secret", "IBM=210.10" };
            for (int i = 0; i < names.Length; i++)
                Environment.SetEnvironmentVariable(names[i], values[i]);
            if (invoker == null)
            {
                ManualResetEvent ready = new ManualResetEvent(false);
                new Thread(() => { invoker = new Control(); invoker.CreateControl(); ready.Set(); Application.Run(); }) { IsBackground = true }.Start();
                Assert.True(ready.WaitOne(30000));
            }
            app = new BaseApplication();
            app.FMainGUIInvoker = invoker;
            app.InitMultiAppBase();
            Connection conn = new Connection();
            conn.Name = "II";
            conn.useOneServer = true;
            conn.OrdersVendor = "MIROLIA II";
            conn.OrdersUseLoginPwd = true;
            conn.OrdersLogin = "demo";
            // Starts wrong so the first test can see the refusal; tests that need a working login
            // set secret before connecting.
            conn.OrdersPassword = "wrong";
            // The vendor's settings page, its quote address pointed at the permission server.
            conn.OrdersSettings = VendorServices.GetOrderLoginParameters("MIROLIA II");
            ((DynProperty)conn.OrdersSettings["quoteAddress"]).Value = "127.0.0.1:" + server.PermissionPort;
            app.ConnectionList.Add(conn);
            app.ConnectionList.ActiveConnection.Add(conn);
            return conn;
        }

        [Fact]
        public void MiroliaIIQuotesOnEachLoginOfASession()
        {
            BaseApplication app;
            string[] saved;
            Connection conn = MiroliaII(out app, out saved);
            try
            {
                // A refused login, then the right one; then File › disconnect and a third login.
                Assert.Equal("II", app.ConnectionList.StartConnect("II", false));
                Assert.Equal("Invalid login or password", conn.TradesLastError);
                conn.OrdersPassword = "secret";
                // Two successful logins in one session, with a full disconnect between them, after
                // the refused one above.
                for (int login = 0; login < 2; login++)
                {
                    Assert.Null(app.ConnectionList.StartConnect("II", false));
                    // Cleared after each connect so the waits below only count messages of this
                    // login.
                    lock (messages) messages.Clear();
                    // The listener is added to the order stream only, so quote and depth messages
                    // must arrive through it; it is added again after each reconnect.
                    conn.OrderStream.AddListener(this);
                    conn.QuoteStream.Subscribe("IBM", new object[] { 1 });
                    conn.QuoteStream.Subscribe("IBM", new object[] { 2 });
                    Assert.True(Wait(() => { lock (messages) return messages.OfType<Quote1Message>().FirstOrDefault(m => m.Symbol == "IBM"); }) != null, "quotes at login " + login);
                    Assert.True(Wait(() => { lock (messages) return messages.OfType<Quote2Message>().FirstOrDefault(m => m.Symbol == "IBM"); }) != null, "level 2 at login " + login);
                    // Disconnecting inside the loop makes the second pass a fresh login; the
                    // finally block disconnects again for the case where an assertion threw.
                    app.ConnectionList.DisconnectAll();
                }
            }
            finally
            {
                app.ConnectionList.DisconnectAll();
                for (int i = 0; i < names.Length; i++)
                    Environment.SetEnvironmentVariable(names[i], saved[i]);
            }
        }

        [Fact]
        public void MiroliaIIQuotesComeBackAfterItsQuoteServerRestarts()
        {
            BaseApplication app;
            string[] saved;
            Connection conn = MiroliaII(out app, out saved);
            conn.OrdersPassword = "secret";
            try
            {
                Assert.Null(app.ConnectionList.StartConnect("II", false));
                conn.OrderStream.AddListener(this);
                conn.QuoteStream.Subscribe("IBM", new object[] { 1 });
                Assert.NotNull(Wait(() => { lock (messages) return messages.OfType<Quote1Message>().FirstOrDefault(m => m.Symbol == "IBM"); }));
                // The stand-in stops: the connection learns of the loss while the stream retries.
                server.Dispose();
                Assert.True(Wait(() => conn.Connected == Connection.CONNECTION_LOST), "the loss reaches the connection");
                // Cleared so that the next quote has to come from the restarted server.
                lock (messages) messages.Clear();
                // Started again on the same quote port, the stream logs on again and asks for IBM again.
                using (new MBTradingServer("demo", "secret", new Dictionary<string, double> { { "IBM", 210.1 } }))
                    Assert.True(Wait(() => { lock (messages) return messages.OfType<Quote1Message>().FirstOrDefault(m => m.Symbol == "IBM"); }) != null, "quotes after the restart");
            }
            finally
            {
                app.ConnectionList.DisconnectAll();
                for (int i = 0; i < names.Length; i++)
                    Environment.SetEnvironmentVariable(names[i], saved[i]);
            }
        }

        [Fact]
        public void MiroliaDirectOrdersCarryTheAccountOfTheOrderServersLogin()
        {
            using (FXServer.FXServer pt2 = new FXServer.FXServer(0, "demo", "secret", new Dictionary<string, float> { { "IBM", 210.1f } }))
            {
                BaseApplication app = new BaseApplication();
                app.InitMultiAppBase();
                // Separate servers: quotes from the permission server, orders from the PT2 order server.
                Connection conn = new Connection();
                conn.Name = "Direct";
                conn.OrdersVendor = conn.QuotesVendor = conn.HistoryVendor = "MIROLIA Direct";
                conn.OrdersUseLoginPwd = conn.QuotesUseLoginPwd = conn.HistoryUseLoginPwd = true;
                conn.OrdersLogin = conn.QuotesLogin = conn.HistoryLogin = "demo";
                conn.OrdersPassword = conn.QuotesPassword = conn.HistoryPassword = "secret";
                conn.OrdersServerURL = pt2.Address;
                conn.QuotesServerURL = "127.0.0.1:" + server.PermissionPort;
                conn.HistoryServerURL = "127.0.0.1:" + server.HistoryPort;
                app.ConnectionList.Add(conn);
                app.ConnectionList.ActiveConnection.Add(conn);
                // Connecting on a task with a 30-second limit keeps a hang from blocking the test;
                // null from StartConnect means success.
                System.Threading.Tasks.Task<string> connect = System.Threading.Tasks.Task.Run(() => app.ConnectionList.StartConnect("Direct", false));
                Assert.True(connect.Wait(TimeSpan.FromSeconds(30)), "the streams connect in time");
                Assert.Null(connect.Result);
                try
                {
                    // The order server's account is the Users row's login and the account order entry sends.
                    Account account = Wait(() => app.MultiDataCache.GetAccountByNumber("demo"));
                    Assert.NotNull(account);
                    Assert.Equal("demo", account.User.Login);
                    conn.OrderStream.AddListener(this);
                    Hashtable order = new Hashtable { { "bstrSymbol", "IBM" }, { "lBuySell", 10000 }, { "lVolume", 100.0 }, { "lOrdType", 10031 }, { "lTif", 10008 }, { "pAcc", account } };
                    Assert.DoesNotContain("error", conn.OrderStream.PlaceOrder(order));
                    // The position must carry account demo, which ties the filled order to the
                    // order server's login.
                    Assert.NotNull(Wait(() => { lock (messages) return messages.OfType<PositionMessage>().FirstOrDefault(m => m.Symbol == "IBM" && m.Account == "demo"); }));
                }
                finally { app.ConnectionList.DisconnectAll(); }
            }
        }
    }
}
