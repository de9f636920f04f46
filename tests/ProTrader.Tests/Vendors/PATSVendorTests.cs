using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using com.bravoro.zendetro;
using com.bravoro.zendetro.commons.connection;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.util;
using Xunit;

namespace ProTrader.Tests.Vendors
{
    /// <summary>
    /// The PATS plug-in, found by the plug-in loader, logging on through the PATS API stand-in to the
    /// stand-in host and price gateways on 127.0.0.1.
    /// </summary>
    [Collection("VendorServices")]
    public class PATSVendorTests : IMessageListener, IDisposable
    {
        readonly List<Message> messages = new List<Message>();
        readonly PATSServer.PATSServer server = new PATSServer.PATSServer(0, 0, "DEMOUSER", "secret");

        public PATSVendorTests()
        {
            VendorServices.LoadVendors(Path.GetDirectoryName(new Uri(typeof(PATSVendorTests).Assembly.CodeBase).LocalPath));
        }

        public void Dispose() { server.Dispose(); }

        void IMessageListener.newMessage(Message message) { lock (messages) messages.Add(message); }

        Hashtable LoginParameters(string password)
        {
            Hashtable p = VendorServices.GetOrderLoginParameters("PATS");
            p["password"] = password;
            ((DynProperty)p["Host"]).Value = server.HostAddress;
            ((DynProperty)p["Price"]).Value = server.PriceAddress;
            return p;
        }

        [Fact]
        public void LogsOnSubscribesAndReceivesThePrice()
        {
            IQuoteStream quotes = VendorServices.GetQuoteStream("PATS");
            quotes.AddListener(this);
            Assert.True(quotes.Connect(LoginParameters("secret")));
            try
            {
                Assert.True(quotes.Connected);
                Assert.True(quotes.Subscribe("ESZ6", new object[] { 1 }));
                Quote1Message quote = Wait<Quote1Message>(m => m.Symbol == "ESZ6");
                Assert.NotNull(quote);
                Assert.Equal(quote.Bid + 0.25f, quote.Ask);
                // The price moves from the last one; a contract the host does not trade is refused.
                Assert.NotNull(Wait<Quote1Message>(m => m.Symbol == "ESZ6" && m.Bid != quote.Bid));
                Assert.False(quotes.Subscribe("NOSUCH", new object[] { 1 }));
            }
            finally { quotes.Disconnect(); }
            Assert.False(quotes.Connected);
        }

        T Wait<T>(Func<T, bool> match) where T : Message
        {
            T found = null;
            for (DateTime end = DateTime.Now.AddSeconds(5); found == null && DateTime.Now < end; Thread.Sleep(50))
                lock (messages) found = messages.OfType<T>().FirstOrDefault(match);
            return found;
        }

        [Fact]
        public void PlacesAndCancelsALimitOrderAndAZeroLotOrderIsRefused()
        {
            IOrderStream orders = VendorServices.GetOrderStream("PATS");
            orders.AddListener(this);
            Assert.True(orders.Connect(LoginParameters("secret")));
            try
            {
                // The logon loads the trader's account into the terminal, then ends the transfer.
                Assert.NotNull(Wait<AccountStatusMessage>(m => m.Login == "DEMOUSER"));
                Assert.NotNull(Wait<com.bravoro.zendetro.xmlmessage.PropertyMessage>(m => m.Name == "finishblocktransfer"));
                Hashtable order = new Hashtable { { "bstrSymbol", "ESZ6" }, { "lBuySell", 10000 }, { "lVolume", 2 }, { "dPrice", 1005.5 }, { "lOrdType", 10030 } };
                string accepted = orders.PlaceOrder(order);
                string id = System.Text.RegularExpressions.Regex.Match(accepted, "^<accepted><order-id>(\\S+)</order-id></accepted>$").Groups[1].Value;
                OpenOrderMessage working = Wait<OpenOrderMessage>(m => m.OrderNumber == id);
                Assert.NotNull(working);
                Assert.Equal("ESZ6", working.Symbol);
                Assert.Equal(2f, working.Quantity);
                Assert.Equal(1005.5f, working.Price);
                Assert.Equal(10030, working.OrderType);
                Assert.Contains("accepted", orders.CancelOrder(id, new Hashtable()));
                Assert.NotNull(Wait<RemoveOrderMessage>(m => m.Token == id));
                order["lVolume"] = 0;
                Assert.Equal("<error code=\"0\">Invalid lots</error>", orders.PlaceOrder(order));
                // A filled market order is executed and makes the contract's position.
                Hashtable market = new Hashtable { { "bstrSymbol", "NQZ6" }, { "lBuySell", 10001 }, { "lVolume", 3 }, { "lOrdType", 10031 } };
                string filled = System.Text.RegularExpressions.Regex.Match(orders.PlaceOrder(market), "<order-id>(\\S+)</order-id>").Groups[1].Value;
                OrderExecuteMessage trade = Wait<OrderExecuteMessage>(m => m.Token == filled);
                Assert.NotNull(trade);
                PositionMessage position = Wait<PositionMessage>(m => m.Symbol == "NQZ6");
                Assert.Equal(-3f, position.Amount);
                Assert.Equal(10001, position.OperationType);
                Assert.Equal(trade.Price, position.OpenPrice);
            }
            finally { orders.Disconnect(); }
        }

        [Fact]
        public void RefusedLogonIsReportedWithItsStatus()
        {
            IOrderStream orders = VendorServices.GetOrderStream("PATS");
            Hashtable p = LoginParameters("wrong");
            Assert.False(orders.Connect(p));
            Assert.Equal("ptInvalidPwd Invalid password", p["failReason"]);
            Assert.False(orders.Connected);
        }
    }
}
