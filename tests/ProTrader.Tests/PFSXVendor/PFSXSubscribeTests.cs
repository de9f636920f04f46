using System.Collections;
using System.IO;
using System.Threading;
using com.bravoro.zendetro;
using com.bravoro.zendetro.commons.connection;
using com.bravoro.zendetro.message;
using Xunit;

namespace ProTrader.Tests.PFSXVendor
{
    [Collection("VendorServices")]
    public class PFSXSubscribeTests
    {
        /// <summary>Subscribes EUR/USD at the logon marker, before the push channel's instruments are read.</summary>
        class Listener : IMessageListener
        {
            public IQuoteStream Quotes;
            public readonly ManualResetEvent Quoted = new ManualResetEvent(false);

            public void newMessage(Message message)
            {
                if (message is PingMessage)
                    Quotes.Subscribe("EUR/USD", new object[] { 1 });
                else if (message is Quote1Message && ((Quote1Message)message).Symbol == "EUR/USD")
                    Quoted.Set();
            }
        }

        [Fact]
        public void ASymbolSubscribedBeforeItsInstrumentCameIsQuoted()
        {
            VendorServices.LoadVendors(Path.GetDirectoryName(new System.Uri(typeof(PFSXSubscribeTests).Assembly.CodeBase).LocalPath));
            using (FXServer.FXServer server = new FXServer.FXServer(0, "trader", "secret"))
            {
                Listener listener = new Listener { Quotes = VendorServices.GetQuoteStream("PFSX I") };
                listener.Quotes.AddListener(listener);
                Hashtable parameters = VendorServices.GetQuoteLoginParameters("PFSX I");
                parameters["address"] = server.Address;
                parameters["user"] = "trader";
                parameters["password"] = "secret";
                Assert.True(listener.Quotes.Connect(parameters));
                try { Assert.True(listener.Quoted.WaitOne(5000), "no EUR/USD quote"); }
                finally { listener.Quotes.Disconnect(); }
            }
        }
    }
}
