using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using com.bravoro.zendetro;
using com.bravoro.zendetro.commons.connection;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.util;
using Xunit;

namespace ProTrader.Tests.FixVendors
{
    /// <summary>
    /// Jobs of the FIX vendors as the terminal joins them: a connection of the application logs in
    /// through the login screen's steps against the stand-in FIX counterparty.
    /// </summary>
    [Collection("VendorServices")]
    public class FixVendorJobsTests : IClassFixture<FixAcceptorFixture>, IMessageListener
    {
        private readonly FixAcceptorFixture _acceptor;
        private readonly List<Message> _messages = new List<Message>();

        public FixVendorJobsTests(FixAcceptorFixture acceptor)
        {
            _acceptor = acceptor;
            VendorServices.LoadVendors(acceptor.Dir);
        }

        void IMessageListener.newMessage(Message message) { lock (_messages) _messages.Add(message); }

        private static T Wait<T>(Func<T> get)
        {
            T found = default(T);
            for (DateTime end = DateTime.Now.AddSeconds(10); Equals(found = get(), default(T)) && DateTime.Now < end; )
                Thread.Sleep(50);
            return found;
        }

        private T WaitFor<T>(Func<T, bool> match) where T : Message
        {
            return Wait(() => { lock (_messages) return _messages.OfType<T>().FirstOrDefault(match); });
        }

        /// <summary>A TT connection of the application, with the login screen's properties.</summary>
        private Connection TTConnection(BaseApplication app, string user, string password)
        {
            Connection conn = new Connection();
            conn.Name = "TT";
            conn.useOneServer = true;
            conn.OrdersVendor = "TT";
            conn.OrdersUseLoginPwd = true;
            conn.OrdersLogin = user;
            conn.OrdersPassword = password;
            Hashtable settings = VendorServices.GetOrderLoginParameters("TT");
            ((DynProperty)settings["Price"]).Value = _acceptor.Address;
            ((DynProperty)settings["Orders"]).Value = _acceptor.Address;
            conn.OrdersSettings = settings;
            app.ConnectionList.Add(conn);
            app.ConnectionList.ActiveConnection.Add(conn);
            return conn;
        }

        [Fact]
        public void TTOrdersAfterARefusedLoginGoToTheVenuesRoute()
        {
            BaseApplication app = new BaseApplication();
            app.InitMultiAppBase();
            Connection conn = TTConnection(app, "trader2", "wrong");
            // The login screen's retries: a refused password, then the right one; the venue's route
            // replaces the DEFAULT placeholder each time.
            for (int i = 0; i < 3; i++)
            {
                conn.OrdersPassword = "wrong";
                Assert.Equal("TT", app.ConnectionList.StartConnect("TT", false));
                conn.OrdersPassword = FixAcceptorFixture.Password;
                Assert.Null(app.ConnectionList.StartConnect("TT", false));
                try { Assert.NotNull(Wait(() => app.MultiDataCache.GetDataCache("TT").getRouteByName("XCHG"))); }
                finally { app.ConnectionList.DisconnectAll(); }
            }
        }
    }
}
