/*
 * Static client for a remote quote provider. Connect registers a .NET Remoting TCP channel and
 * logs in through the login service to get a session token. It then opens a raw TCP quote socket,
 * whose reader thread turns 100-byte records into OnQuote calls, connects the control service and
 * starts a ping thread. All state is static, so a process holds one session, and every control
 * wrapper sends the stored token with its call. Disconnect tears down the remote services, the
 * quote socket and the channel, and clears the subscribed handlers, while a lost control
 * connection shows up through PingError.
 */
using System;
using System.Text;

namespace VELBERELRemoteClientSide
{
    /// <summary>
    /// The wrappers pass the provider's own result codes back unchanged; the RESULT_ constants
    /// below are the codes this class produces itself when a step fails.
    /// </summary>
    public class RemoteClient
    {
        #region Result code
        /// <summary>
        /// Provider the execute operation succeed.
        /// </summary>
        public const int RESULT_OK = 0;
        /// <summary>
        /// Provider could not connect.
        /// </summary>
        public const int RESULT_CONNECT_ERR = 1;
        /// <summary>
        /// Authenticate login failed.
        /// </summary>
        public const int RESULT_AUTHENT_ERR = 2;
        /// <summary>
        /// Invalid operation
        /// </summary>
        public const int RESULT_METOD_ERR = 255;
        #endregion

        #region Common parameters of an instrument
        /// <summary>
        /// The value 1 is shared with RESULT_CONNECT_ERR, so a code of 1 has to be read according
        /// to which call returned it.
        /// </summary>
        public const int RESULT_ACCESS_DENIED = 1;

        public const int RESULT_METHOD_DENIED = -1;
        #endregion

        #region Remoting components
        /// <summary>
        /// Proxy of the login service; set by Connect and used for Login and for teardown in
        /// DisconnectLogin.
        /// </summary>
        private static RemotingObjects.ILogin loginChannel = null;//login chanel

        /// <summary>
        /// Proxy of the control service; it is null before the first successful Connect, so a
        /// wrapper called earlier fails inside its try and returns RESULT_METOD_ERR.
        /// </summary>
        private static RemotingObjects.IControl controlChannel = null;//control channel

        /// <summary>
        /// Passed to Login as its quote callback; the quotes this class raises through OnQuote come
        /// only from the quote socket.
        /// </summary>
        private static RemotingObjects.QuoteEvent loginQuoteEvent = null;

        //for notify
        private static RemotingObjects.NotifyEvent notifyShim = null;

        /// <summary>
        /// Session token from Login; 0 means no session, which Connect treats as a refused login
        /// and Disconnect restores.
        /// </summary>
        private static long token = 0;//authent token

        /// <summary>
        /// Each Connect creates and registers a new channel, so every failure path and Disconnect
        /// unregister this one.
        /// </summary>
        private static System.Runtime.Remoting.Channels.IChannel channel = null;//remoting channel
        #endregion

        #region Provider quote socket
        /// <summary>
        /// Started by ConnectQuoteSocket; IsBackground is left unset, so it is a foreground thread,
        /// unlike the ping thread.
        /// </summary>
        private static System.Threading.Thread receiveThread;//receive data on background thread

        private static System.Net.Sockets.Socket quoteSocket;//quote socket

        /// <summary>
        /// Decodes the symbol part of each quote record.
        /// </summary>
        public static System.Text.UTF8Encoding utf8 = new System.Text.UTF8Encoding();

        /// <summary>
        /// Loop flag of the reader thread, read and written only under receiveLock; cleared by
        /// DisconnectQuoteSocker and set again before each reader thread starts.
        /// </summary>
        private static bool receiving = true;

        private static object receiveLock = new object();
        #endregion

        /// <summary>
        /// Private, so the class is used only through its static members.
        /// </summary>
        private RemoteClient()
        {
        }

        /// <summary>
        /// Connect to provider.
        /// </summary>
        /// <param name="login">login id.</param>
        /// <param name="password">password.</param>
        /// <param name="url">provider url.</param>
        /// <returns>result code of operation.</returns>
        public static int Connect(string login, string password, string url)
        {
            // Every step up to Login is in this one try; any failure there undoes only the channel
            // registration and returns RESULT_CONNECT_ERR.
            try
            {
                // A server sink provider is given besides the client one so the channel can also
                // take incoming calls on objects handed to the provider, such as the notify shim.
                System.Runtime.Remoting.Channels.BinaryServerFormatterSinkProvider provider = new System.Runtime.Remoting.Channels.BinaryServerFormatterSinkProvider();

                System.Collections.Hashtable properties = new System.Collections.Hashtable();

                properties["port"] = 0;//any server port

                System.Runtime.Remoting.Channels.BinaryClientFormatterSinkProvider clientProvider = new System.Runtime.Remoting.Channels.BinaryClientFormatterSinkProvider();

                channel = new System.Runtime.Remoting.Channels.Tcp.TcpChannel(properties, clientProvider, provider);

                System.Runtime.Remoting.Channels.ChannelServices.RegisterChannel(channel);

                // The login service is reached under the Quotes path of the url's host and port;
                // url is a bare host:port with no scheme.
                loginChannel = (RemotingObjects.ILogin)System.Runtime.Remoting.RemotingServices.Connect(typeof(RemotingObjects.ILogin), "tcp://" + url + "/VELBERELRemoteControl/Quotes");

                // The shim wraps OnNotifyReceived, which forwards to whatever is subscribed to
                // OnNotify when each notification arrives.
                notifyShim = RemotingObjects.EventNotifyShim.Create(new RemotingObjects.NotifyEvent(OnNotifyReceived));

                // Cleared first so a Login that throws leaves no token from an earlier session.
                token = 0;
                token = loginChannel.Login(login, password, loginQuoteEvent, notifyShim);
            }
            catch
            {
                // Unregistering is done only when the channel is among the registered ones, since
                // RegisterChannel itself may be the step that failed.
                if (System.Array.IndexOf(System.Runtime.Remoting.Channels.ChannelServices.RegisteredChannels, channel) >= 0)
                    System.Runtime.Remoting.Channels.ChannelServices.UnregisterChannel(channel);
                return RESULT_CONNECT_ERR;
            }

            // For "host:8085", urlInfo[0] is "host"; the quote socket uses that host with the
            // fixed port 14000, whatever port the url names.
            string[] urlInfo = url.Split(':');

            // The quote socket is opened and its reader thread started before the token is
            // checked, so a refused login also opens and then closes this socket.
            if(!ConnectQuoteSocket(urlInfo[0], 14000))
            {
               DisconnectLogin();
               System.Runtime.Remoting.Channels.ChannelServices.UnregisterChannel(channel);
               return RESULT_CONNECT_ERR;
            }

            // Both branches below undo the login, the quote socket and the channel in the same
            // order before returning their error code.
            if (token != 0)
            {
                try
                {
                    controlChannel = (RemotingObjects.IControl)System.Runtime.Remoting.RemotingServices.Connect(typeof(RemotingObjects.IControl), "tcp://" + url + "/VELBERELRemoteControl/Control");
                }
                catch
                {
                    DisconnectLogin();
                    DisconnectQuoteSocker();
                    System.Runtime.Remoting.Channels.ChannelServices.UnregisterChannel(channel);

                    return RESULT_CONNECT_ERR;
                }
            }
            else
            {
                // A zero token gives RESULT_AUTHENT_ERR rather than RESULT_CONNECT_ERR, which lets
                // callers tell a refused login from a network failure.
                DisconnectLogin();
                DisconnectQuoteSocker();
                System.Runtime.Remoting.Channels.ChannelServices.UnregisterChannel(channel);
                return RESULT_AUTHENT_ERR;
            }

            // Pinging starts only after every connection is up; each successful Connect starts a
            // new ping thread.
            StartPing();

            return RESULT_OK;
        }


        /// <summary>
        /// Connect to provider.
        /// </summary>
        /// <param name="login">login id.</param>
        /// <param name="password">password.</param>
        /// <param name="url">provider url.</param>
        /// <param name="quoteEvent">event handler for provider quote.</param>
        /// <param name="notifyEvent">event handler for information.</param>
        public static int Connect(string login, string password, string url, RemotingObjects.QuoteEvent quoteEvent, RemotingObjects.NotifyEvent notifyEvent)
        {
            int re = Connect(login, password, url);

            // Handlers are added only when the connection succeeded; Disconnect clears both
            // handler fields, so they have to be passed again on each new connection.
            if(re == RESULT_OK)
            {
                OnQuote += quoteEvent;
                OnNotify += notifyEvent;
            }

            return re;
        }
        #region Connect / disconnect login chanel
        private static void DisconnectLogin()
        {
            try
            {
                if (loginChannel != null)
                {
                    // Errors here are only written to the console and not returned, so the
                    // teardown that calls this goes on.
                    System.Runtime.Remoting.RemotingServices.Disconnect((MarshalByRefObject)(object)loginChannel);
                }
            }
            catch (Exception er)
            {
                System.Console.WriteLine("DisconnectLogin : " + er.Message);
            }
        }

        private static void DisconnectControl()
        {
            try
            {
                if (controlChannel != null)
                {
                    System.Runtime.Remoting.RemotingServices.Disconnect((MarshalByRefObject)(object)controlChannel);
                }
            }
            catch (Exception er)
            {
                System.Console.WriteLine("DisconnectControl : " + er.Message);
            }
        }
        /// <summary>
        /// Disconnect from provider.
        /// </summary>
        public static void Disconnect()
        {
            // Clears the ping flag first; the ping thread ends only after its current sleep.
            StopPing();
            try
            {
                if (controlChannel != null)
                {
                    // The provider is told of the logout with the token; a failure is ignored and
                    // the local teardown in finally runs anyway.
                    controlChannel.Disconnect(token);
                }
            }
            catch
            {
            }
            finally
            {
                DisconnectLogin();
                DisconnectControl();
                DisconnectQuoteSocker();

                try
                {
                    System.Runtime.Remoting.Channels.ChannelServices.UnregisterChannel(channel);
                }
                catch
                {
                    System.Console.WriteLine("Error unregistering channel! ");
                }

                // Subscribers of OnQuote and OnNotify must subscribe again after the next Connect.
                // If the reader thread reads quoteHandler after this point, it sends no
                // "@@FINALIZE!".
                quoteHandler = null;
                notifyHandler = null;
                token = 0;
            }
        }
        #endregion

        #region Deserializing quote
        /// <summary>
        /// A record is 100 bytes: byte 0, then bid, ask and last as 16-byte decimals at offsets 1,
        /// 17 and 33, the time as an 8-byte long at 49, and the symbol as UTF-8 from 57 to the end.
        /// The outs are zeroed first so a rejected record yields empty values.
        /// </summary>
        public static bool Deserialize(byte[] array, out string name, out decimal bid, out decimal ask, out decimal last, out long time)
        {
            name = "";
            bid = 0.0M;
            ask = 0.0M;
            last = 0.0M;
            time = 0;

            // Returns false, with the zeroed outs, only for a record shorter than 100 bytes whose
            // first byte is not 255 (RESULT_METOD_ERR).
            if (array.Length < 100 && array[0] != RESULT_METOD_ERR)
            {
                return false;
            }

            // The bytes are copied straight into the memory of a decimal and a long, so the record
            // must carry them in this machine's own in-memory layout and byte order.
            unsafe
            {
                decimal val = 0.0M;

                decimal* ptr = &val;
                long _time = 0;
                long* timePtr = &_time;

                int decimalLength = 16;
                int longLength = 8;

                // Each loop overwrites all 16 bytes of val, so val needs no clearing between
                // fields.
                for (int i = 0; i < decimalLength; ++i)
                {
                    *((byte*)ptr + i) = array[1 + i];
                }

                bid = val;

                for (int i = 0; i < decimalLength; ++i)
                {
                    *((byte*)ptr + i) = array[1 + i + decimalLength];
                }

                ask = val;

                for (int i = 0; i < decimalLength; ++i)
                {
                    *((byte*)ptr + i) = array[1 + i + decimalLength * 2];
                }

                last = val;

                for (int i = 0; i < longLength; ++i)
                {
                    *((byte*)timePtr + i) = array[1 + i + decimalLength * 3];
                }

                time = _time;

                // 1 + 16 * 3 + 8 = 57, so the symbol takes 100 - 57 = 43 bytes.
                int symbolOffset = 1 + decimalLength * 3 + longLength;
                int symbolLength = 100 - symbolOffset;

                string _name = utf8.GetString(array, symbolOffset, symbolLength);

                // Removes the zero padding that follows a symbol shorter than 43 bytes.
                name = _name.Replace("\0", "");
            }

            return true;
        }
        #endregion

        #region Internal loop propery
        /// <summary>
        /// The flag is read under receiveLock because the reader thread and DisconnectQuoteSocker
        /// run on different threads.
        /// </summary>
        private static bool IsReceiving()
        {
            bool re;
            lock (receiveLock)
            {
                re = receiving;
            }

            return re;
        }

        private static void SetReceiving(bool value)
        {
            lock (receiveLock)
            {
                receiving = value;
            }

        }
        #endregion
        #region Quote receiving
        private static void ReceiveQuotes()
        {
            int quote = 0;

            // One buffer is reused for every record; handlers get only the decoded values, never
            // the array.
            byte[] array = new byte[100];

            do
            {
                // quote holds the last Receive count; it stays above zero after a full record and
                // is 0 only when the peer has closed.
                quote = 0;
                int got = 0;

                try
                {
                    // A record may come in several pieces; it is read until full or the peer closes.
                    do
                    {
                        // If 60 bytes arrive and then 40, the first call fills offsets 0 to 59 and
                        // the second asks for 40 more at offset 60.
                        quote = quoteSocket.Receive(array, got, array.Length - got, System.Net.Sockets.SocketFlags.None);
                        got += quote;
                    }
                    while (quote != 0 && got < array.Length);
                }
                catch
                {
                    // A socket error ends the loop, including the one Receive raises when
                    // DisconnectQuoteSocker closes the socket; the partial record is not passed
                    // on.
                    break;
                }
                
                decimal bid = 0.0M;
                decimal ask = 0.0M;
                decimal last = 0.0M;
                long time = 0;
                string name = "";

                // A record cut short by the peer closing is dropped, and nothing is decoded while
                // no one subscribes. The Deserialize result is not checked, since a full 100-byte
                // buffer always passes its length test.
                if (got == array.Length && quoteHandler != null)
                {
                    Deserialize(array, out name, out bid, out ask, out last, out time);

                    // quoteHandler is read again here because Disconnect may clear it from another
                    // thread.
                    if (quoteHandler != null) quoteHandler(name, bid, ask, last, time);
                }


            }
            while ((IsReceiving()) && quote != 0);

            if(quoteHandler != null)
            quoteHandler("@@FINALIZE!", 0.0M, 0.0M, 0.0M, 0);
        }
        #endregion

        #region Quote receiving event
        /// <summary>
        /// Provider is connected
        /// </summary>
        /// <param name="address">
        /// The IP address.
        /// </param>
        /// <param name="port">
        /// The port number from the remote device.
        /// </param>
        /// <returns>
        /// true if the connection successfully;otherwise returns false
        /// </returns>
        public static bool ConnectQuoteSocket(string address, int port)
        {
            try
            {
                // Takes the first address Dns.Resolve returns for the host.
                System.Net.IPAddress ip = System.Net.Dns.Resolve(address).AddressList[0];

                quoteSocket = new System.Net.Sockets.Socket(ip.AddressFamily, System.Net.Sockets.SocketType.Stream, System.Net.Sockets.ProtocolType.Tcp);

                System.Net.IPEndPoint ipEp = new System.Net.IPEndPoint(ip, port);

                quoteSocket.Connect(ipEp);

                // The flag is set before the thread starts; a flag left cleared by an earlier
                // DisconnectQuoteSocker would otherwise end the new loop after its first record.
                SetReceiving(true);

                receiveThread = new System.Threading.Thread(ReceiveQuotes);

                receiveThread.Start();
            }
            catch
            {
                // Any failure, name resolution included, gives false; a socket created before the
                // failure stays in quoteSocket.
                return false;
            }

            return true;
        }

        /// <summary>
        /// Provider is disconnected
        /// </summary>
        public static bool DisconnectQuoteSocker()
        {
            try
            {
                // Clearing the flag alone does not stop a reader blocked in Receive; closing the
                // socket makes that Receive fail or return 0, which ends the loop. Errors are
                // swallowed and true is always returned.
                SetReceiving(false);

                if(quoteSocket != null)
                {
                    quoteSocket.Shutdown(System.Net.Sockets.SocketShutdown.Both);

                    quoteSocket.Close();
                }
            }
            catch
            {
            }

            return true;
        }

        /// <summary>
        /// Backing delegate of OnQuote; it is called from the reader thread, so subscribers run
        /// there and not on a UI thread.
        /// </summary>
        private static RemotingObjects.QuoteEvent quoteHandler = null;

        public static event RemotingObjects.QuoteEvent OnQuote
        {
            add
            {
                quoteHandler += value;
            }
            remove
            {
                if(quoteHandler != null)
                quoteHandler -= value;
            }
        }

        #endregion

        #region Notify event
        private static RemotingObjects.NotifyEvent notifyHandler = null;

        /// <summary>
        /// Target of the notify shim; forwards each provider notification with its id to the
        /// OnNotify subscribers.
        /// </summary>
        private static void OnNotifyReceived(int Id, RemotingObjects.NotifyEventArgs e)
        {
            if (notifyHandler != null)
            {
                notifyHandler(Id, e);
            }
        }

        public static event RemotingObjects.NotifyEvent OnNotify
        {
            add
            {
                notifyHandler += value;
            }
            remove
            {
                if (notifyHandler != null)
                {
                    notifyHandler -= value;
                }
            }
        }

        #endregion

        #region Error event
        /// <summary>
        /// Subscribers of PingError. They are changed under pingLock, whereas the quote and notify
        /// handlers are changed without a lock.
        /// </summary>
        private static System.EventHandler pingErrorHandler = null;
        #endregion

        #region Provides functions
        #region System function
        /// <summary>
        /// Get instrument list of provider.
        /// </summary>
        /// <param name="instrums">instruments list.</param>
        /// <returns>result code of operation.</returns>
        public static int GetInstruments(out  RemotingObjects.Instrument[] instrums)
        {
            // Any exception, including a null controlChannel before the first Connect or a broken
            // connection, gives RESULT_METOD_ERR and a null list; otherwise the provider's code is
            // returned.
            try
            {
                RemotingObjects.Instrument[] instrs = null;

                int re = controlChannel.GetInstruments(token, out instrs);

                instrums = instrs;

                return re;
            }
            catch
            {
                instrums = null;
                return RESULT_METOD_ERR;
            }
        }

        /// <summary>
        /// Get instrument infomation.
        /// </summary>
        /// <param name="symbol">symbol of instrument.</param>
        /// <param name="instrument">infomation of instrument.</param>
        /// <returns>result code of operation.</returns>
        public static int GetInstrument(string symbol, out RemotingObjects.Instrument instrument)
        {
            try
            {
                RemotingObjects.Instrument instrmt = null;

                int re = controlChannel.GetInstrument(token, symbol, out instrmt);

                instrument = instrmt;

                return re;
            }
            catch
            {
                instrument = null;
                return RESULT_METOD_ERR;
            }
        }

        /// <summary>
        /// Set activate/deactivate instrument.
        /// </summary>
        /// <param name="symbol">symbol of instrument.</param>
        /// <param name="holded">activate/deactivate.</param>
        /// <returns>result code of operation.</returns>
        public static int SetHolded(string symbol, bool holded)
        {
            try
            {
                return controlChannel.SetHolded(token, symbol, holded);
            }
            catch
            {
                return RESULT_METOD_ERR;
            }
        }

        /// <summary>
        /// Set activate/deactivate all instruments.
        /// </summary>
        /// <param name="holded">activate/deactivate.</param>
        /// <returns>result code of operation.</returns>
        public static int SetHolded(bool holded)
        {
            try
            {
                // The overloads without a symbol apply the setting to all instruments in one
                // remote call.
                return controlChannel.SetHolded(token, holded);
            }
            catch
            {
                return RESULT_METOD_ERR;
            }
        }

        /// <summary>
        /// Enable/disable task of instrument.
        /// </summary>
        /// <param name="symbol">symbol of instrument.</param>
        /// <returns>result code of operation.</returns>
        public static int SetBlocker(string symbol, string blocker)
        {
            try
            {
                return controlChannel.SetBlocker(token, symbol, blocker);
            }
            catch
            {
                return RESULT_METOD_ERR;
            }
        }

        /// <summary>
        /// Enable/disable task of all instruments.
        /// </summary>
        /// <returns>result code of operation.</returns>
        public static int SetBlocker(string blocker)
        {
            try
            {
                return controlChannel.SetBlocker(token, blocker);
            }
            catch
            {
                return RESULT_METOD_ERR;
            }
        }
        #endregion

        #region Quote calculator
        /// <summary>
        /// Change quote calculator of instrument.
        /// </summary>
        /// <param name="symbol">symbol of instrument.</param>
        /// <param name="hashCode">hashcode of new calculator.</param>
        /// <returns>result code of operation.</returns>
        public static int SetFormula(string symbol, int hashCode)
        {
            try
            {
                return controlChannel.SetFormula(token, symbol, hashCode);
            }
            catch
            {
                return RESULT_METOD_ERR;
            }
        }
        #endregion

        #region Discount
        /// <summary>
        /// Set discount of instrument.
        /// </summary>
        /// <param name="symbol">symbol of instrument.</param>
        /// <param name="hashCode">hashcode of discount.</param>
        /// <param name="val">value of discount.</param>
        /// <param name="autosend">auto_send.</param>
        /// <returns>result code of operation.</returns>
        public static int SetDiscount(string symbol, int hashCode, decimal val, bool autosend)
        {
            try
            {
                return controlChannel.SetDiscount(token, symbol, hashCode, val, autosend);
            }
            catch
            {
                return RESULT_METOD_ERR;
            }
        }
        #endregion 

        #region Quote calculator parameters

        /// <summary>
        /// Get quote calculator parameter.
        /// </summary>
        /// <param name="symbol">symbol of instrument.</param>
        /// <param name="name">name of parameter.</param>
        /// <param name="value">current value of prameter.</param>
        /// <param name="min">min value of parameter.</param>
        /// <param name="max">max value of parameter.</param>
        /// <param name="inc">inc value of parameter.</param>
        /// <param name="dec">number of used decimal symbols.</param>
        /// <returns>result code of operation.</returns>
        public static int GetParameter(string symbol, string name, out decimal value, out decimal min, out decimal max, out decimal inc, out int dec)
        {
            try
            {
                decimal val = 0.0m;
                decimal _min = 0.0m;
                decimal _max = 0.0m;
                decimal _inc = 0.0m;
                int _dec = 0;

                // The outs are copied from locals only after the remote call returns; on failure
                // every out is set to zero instead.
                int re = controlChannel.GetParameter(token, symbol, name, out val, out _min, out _max, out _inc, out _dec);

                min = _min;
                max = _max;
                inc = _inc;
                dec = _dec;
                value = val;

                return re;
            }
            catch
            {
                min = 0.0m;
                max = 0.0m;
                inc = 0.0m;
                dec = 0;
                value = 0.0m;

                return RESULT_METOD_ERR;
            }
        }

        /// <summary>
        /// Set quote calculator parameter.
        /// </summary>
        /// <param name="symbol">symbol of instrument.</param>
        /// <param name="name">name of parameter.</param>
        /// <param name="val">value to change.</param>
        /// <param name="autosend">auto_send.</param>
        /// <returns>result code of operation.</returns>
        public static int SetParameter(string symbol, string name, decimal val, bool autosend)
        {
            try
            {
                return controlChannel.SetParameter(token, symbol, name, val, autosend);
            }
            catch
            {
                return RESULT_METOD_ERR;
            }
        }
        #endregion 
 
        #region Setup quote
        /// <summary>
        /// Set average strike of instrument.
        /// </summary>
        /// <param name="symbol">symbol of instrument.</param>
        /// <param name="average">average strike.</param>
        /// <returns>result code of operation.</returns>
        public static int SetAverage(string symbol, int average)
        {
            try
            {
                return controlChannel.SetAverage(token, symbol, average);
            }
            catch
            {
                return RESULT_METOD_ERR;
            }
        }

        /// <summary>
        /// Set average strike of all instrument.
        /// </summary>
        /// <param name="average">average strike.</param>
        /// <returns>result code of operation.</returns>
        public static int SetAverage(int average)
        {
            try
            {
                return controlChannel.SetAverage(token, average);
            }
            catch
            {
                return RESULT_METOD_ERR;
            }
        }
        #endregion
        #region Checking connection
        /// <summary>
        /// Pings the control service with the token every 5 seconds and raises PingError on each
        /// failed ping, so a lasting outage raises it every 5 seconds. The flag is checked before
        /// the sleep, so after StopPing one more ping can still go out.
        /// </summary>
        private static void PingLoop()
        {
            while (IsPinging())
            {
                System.Threading.Thread.Sleep(5000);
                try
                {
                    if(controlChannel != null)
                    controlChannel.Ping(token);
                }
                catch
                {
                    OnPingError();
                }
            }
        }
        /// <summary>
        /// Event fires when can't connect to server
        /// </summary>
        public static void OnPingError()
        {
            // The handler is copied under pingLock and called outside it, so a handler may
            // subscribe or unsubscribe without blocking on the lock. Sender and arguments are both
            // null.
            EventHandler eventHandler = null;

            lock(pingLock)
            {
                eventHandler = pingErrorHandler;
            }
          

            if(eventHandler != null)

            eventHandler(null, null);
        }
        private static bool pinging = false;
        private static object pingLock = new object();
        public static event EventHandler PingError
        {
            add
            {
                lock (pingLock)
                {
                    pingErrorHandler += value;
                }
            }
            remove
            {
                lock (pingLock)
                {
                    if (pingErrorHandler != null)
                        pingErrorHandler -= value;
                }
            }
        }

        private static bool IsPinging()
        {
            bool re = false;

            lock (pingLock)
            {
                re = pinging;
            }

            return re;
        }

        private static void SetPinging(bool value)
        {
            lock (pingLock)
            {
                pinging = value;
            }
        }
        /// <summary>
        /// A background thread, so it does not keep the process alive, unlike the quote reader
        /// thread. The flag is set before the thread starts, so the loop's first check passes.
        /// </summary>
        private static void StartPing()
        {
            System.Threading.Thread th = new System.Threading.Thread(PingLoop);

            th.IsBackground = true;

            SetPinging(true);

            th.Start();
        }

        /// <summary>
        /// The thread sees the cleared flag only after its current sleep ends.
        /// </summary>
        private static void StopPing()
        {
            SetPinging(false);
        }
        #endregion
    }
    #endregion
}
