// Stand-in for the old QuickFIX .NET wrapper: Session, a FIX initiator session over TCP (logon,
// heartbeats, test requests, gap fills, logout) with the static lookupSession/sendToTarget the
// vendors call. Only what the FIX vendors use.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace QuickFix
{
    public class Session
    {
        private static readonly Dictionary<SessionID, Session> s_sessions = new Dictionary<SessionID, Session>();

        private static readonly HashSet<int> HeaderTags = new HashSet<int> { 8, 9, 35, 49, 56, 115, 128, 90, 91, 34, 50, 142, 57, 143, 116, 144, 129, 145, 43, 97, 52, 122, 212, 213, 347, 369, 627 };

        private readonly SessionID _id;
        private readonly Dictionary _settings;
        private readonly Application _app;
        private readonly MessageFactory _factory;
        private readonly DataDictionary _dictionary;
        private readonly object _sendLock = new object();
        private int _nextSender = 1;
        private int _nextTarget = 1;
        private volatile bool _loggedOn;
        private volatile bool _stopping;
        private bool _logoutSent;
        private TcpClient _client;
        private Stream _stream;
        private Thread _thread;
        private DateTime _lastSent;

        internal Session(Application app, SessionID id, Dictionary settings, MessageFactory factory)
        {
            _app = app;
            _id = id;
            _settings = settings;
            _factory = factory;
            if (settings.has("DataDictionary"))
                _dictionary = DataDictionary.Load(settings.getString("DataDictionary"));
            lock (s_sessions)
            {
                if (s_sessions.ContainsKey(id))
                    throw new ConfigError("Duplicate SessionID " + id.toString());
                s_sessions[id] = this;
            }
            _app.onCreate(id);
        }

        public static Session lookupSession(SessionID sessionID)
        {
            lock (s_sessions)
            {
                Session session;
                return s_sessions.TryGetValue(sessionID, out session) ? session : null;
            }
        }

        public static bool sendToTarget(Message message, SessionID sessionID)
        {
            Session session = lookupSession(sessionID);
            if (session == null)
                throw new SessionNotFound();
            return session.send(message);
        }

        public void setNextSenderMsgSeqNum(int num) { lock (_sendLock) _nextSender = num; }
        public void setNextTargetMsgSeqNum(int num) { _nextTarget = num; }
        public SessionID getSessionID() { return _id; }
        public bool isLoggedOn() { return _loggedOn; }

        /// <summary>Application messages are sent only while logged on; admin messages always go out.</summary>
        public bool send(Message message)
        {
            lock (_sendLock)
            {
                if (_stream == null || (!_loggedOn && !message.IsAdmin()))
                    return false;
                Header header = message.getHeader();
                header.setField(8, _id.getBeginString());
                header.setField(49, _id.getSenderCompID());
                header.setField(56, _id.getTargetCompID());
                if (!header.isSetField(34) || !header.isSetField(43))
                    header.setInt(34, _nextSender);
                header.setField(52, DateTime.UtcNow.ToString("yyyyMMdd-HH:mm:ss.fff", CultureInfo.InvariantCulture));
                if (message.IsAdmin())
                    _app.toAdmin(message, _id);
                else
                    _app.toApp(message, _id);
                if (header.getInt(34) == _nextSender)
                    _nextSender++;
                byte[] bytes = Encoding.ASCII.GetBytes(message.ToString());
                try
                {
                    _stream.Write(bytes, 0, bytes.Length);
                    _lastSent = DateTime.UtcNow;
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        internal void Start()
        {
            _stopping = false;
            _thread = new Thread(Run);
            _thread.IsBackground = true;
            _thread.Start();
        }

        internal void Stop(bool force)
        {
            _stopping = true;
            if (_loggedOn && !force)
            {
                _logoutSent = true;
                send(_factory.create(_id.getBeginString(), "5"));
            }
            // The socket closes right after the Logout is sent, whereas QuickFIX waits for the
            // counterparty's Logout before disconnecting.
            Close();
            lock (s_sessions)
                s_sessions.Remove(_id);
        }

        private void Close()
        {
            lock (_sendLock)
            {
                if (_client != null)
                    _client.Close();
                _client = null;
                _stream = null;
            }
        }

        /// <summary>Connects, logs on and reads until the socket closes; reconnects after ReconnectInterval until stopped.</summary>
        private void Run()
        {
            int reconnect = _settings.has("ReconnectInterval") ? _settings.getLong("ReconnectInterval") : 30;
            while (!_stopping)
            {
                try
                {
                    TcpClient client = new TcpClient();
                    client.Connect(_settings.getString("SocketConnectHost"), _settings.getLong("SocketConnectPort"));
                    lock (_sendLock)
                    {
                        _client = client;
                        _stream = client.GetStream();
                        _logoutSent = false;
                        if (_settings.getBool("ResetOnLogon"))
                            _nextSender = _nextTarget = 1;
                    }
                    Message logon = _factory.create(_id.getBeginString(), "A");
                    logon.setField(98, "0");
                    // A missing HeartBtInt falls back to 30 seconds here, whereas QuickFIX refuses
                    // an initiator session without it.
                    logon.setField(108, _settings.has("HeartBtInt") ? _settings.getString("HeartBtInt") : "30");
                    if (_settings.getBool("ResetOnLogon"))
                        logon.setField(141, "Y");
                    // No LogonTimeout runs here, so an unanswered Logon waits until the socket
                    // closes, whereas QuickFIX disconnects once LogonTimeout passes.
                    send(logon);
                    Read(client.GetStream());
                }
                catch (Exception)
                {
                }
                Disconnected();
                for (int i = 0; i < reconnect * 10 && !_stopping; i++)
                    Thread.Sleep(100);
            }
        }

        private void Disconnected()
        {
            Close();
            bool wasLoggedOn = _loggedOn;
            _loggedOn = false;
            if (_settings.getBool("ResetOnDisconnect"))
                lock (_sendLock)
                    _nextSender = _nextTarget = 1;
            if (wasLoggedOn)
                _app.onLogout(_id);
        }

        private void Read(Stream stream)
        {
            byte[] buffer = new byte[8192];
            StringBuilder pending = new StringBuilder();
            int heartBtInt = _settings.has("HeartBtInt") ? _settings.getLong("HeartBtInt") : 30;
            // Only heartbeats are sent here. No TestRequest goes out and a silent counterparty
            // never times out, unlike QuickFIX, which tests a quiet link and then disconnects it.
            Timer heartbeat = new Timer(delegate
            {
                if (_loggedOn && (DateTime.UtcNow - _lastSent).TotalSeconds >= heartBtInt)
                    send(_factory.create(_id.getBeginString(), "0"));
            }, null, 1000, 1000);
            try
            {
                int n;
                while (!_stopping && (n = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    pending.Append(Encoding.ASCII.GetString(buffer, 0, n));
                    string raw;
                    while ((raw = NextMessage(pending)) != null)
                        if (!Next(Parse(raw)))
                            return;
                }
            }
            finally
            {
                heartbeat.Dispose();
            }
        }

        /// <summary>Takes one complete message (8=...10=nnn&lt;SOH&gt;) off the front of the buffer.</summary>
        private static string NextMessage(StringBuilder pending)
        {
            string text = pending.ToString();
            int start = text.IndexOf("8=", StringComparison.Ordinal);
            if (start < 0)
                return null;
            int end = text.IndexOf("\x01" + "10=", start, StringComparison.Ordinal);
            if (end < 0)
                return null;
            int close = text.IndexOf('\x01', end + 1);
            if (close < 0)
                return null;
            pending.Remove(0, close + 1);
            return text.Substring(start, close + 1 - start);
        }

        /// <summary>Builds the typed message; repeating groups are laid out by the session's data dictionary.</summary>
        private Message Parse(string raw)
        {
            // Neither BodyLength nor CheckSum is checked here, unlike QuickFIX, which drops a
            // garbled message.
            List<KeyValuePair<int, string>> fields = new List<KeyValuePair<int, string>>();
            foreach (string part in raw.Split(new[] { '\x01' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = part.IndexOf('=');
                fields.Add(new KeyValuePair<int, string>(int.Parse(part.Substring(0, eq)), part.Substring(eq + 1)));
            }
            string msgType = fields.Find(f => f.Key == 35).Value;
            Message message = _factory.create(_id.getBeginString(), msgType);
            // The data dictionary only lays out repeating groups here, whereas QuickFIX by default
            // also validates each incoming message against it and rejects those that fail.
            Dictionary<int, GroupSpec> groups = _dictionary != null ? _dictionary.GetGroups(msgType) : new Dictionary<int, GroupSpec>();
            int i = 0;
            while (i < fields.Count)
            {
                KeyValuePair<int, string> f = fields[i++];
                if (HeaderTags.Contains(f.Key))
                    message.getHeader().setField(f.Key, f.Value);
                else if (f.Key == 10 || f.Key == 93 || f.Key == 89)
                    continue;
                else if (groups.ContainsKey(f.Key))
                    ReadGroups(fields, ref i, message, f.Key, groups[f.Key]);
                else
                    message.setField(f.Key, f.Value);
            }
            return message;
        }

        private static void ReadGroups(List<KeyValuePair<int, string>> fields, ref int i, FieldMap parent, int counter, GroupSpec spec)
        {
            Group group = null;
            while (i < fields.Count && spec.Fields.Contains(fields[i].Key))
            {
                KeyValuePair<int, string> f = fields[i++];
                if (f.Key == spec.Delim || group == null)
                {
                    if (group != null)
                        parent.addGroup(group);
                    group = new Group(counter, spec.Delim);
                }
                if (spec.Groups.ContainsKey(f.Key))
                    ReadGroups(fields, ref i, group, f.Key, spec.Groups[f.Key]);
                else
                    group.setField(f.Key, f.Value);
            }
            if (group != null)
                parent.addGroup(group);
        }

        /// <summary>Handles the session level and hands every message to the application; false ends the connection.</summary>
        private bool Next(Message message)
        {
            Header header = message.getHeader();
            string msgType = header.getField(35);
            int seq = header.isSetField(34) ? header.getInt(34) : _nextTarget;
            bool possDup = header.isSetField(43) && header.getField(43) == "Y";
            if (possDup && seq < _nextTarget && msgType != "4")
                return true;
            // Any sequence number is accepted as the next one here, whereas QuickFIX asks for a
            // resend when it is too high and logs out when it is too low without PossDupFlag.
            _nextTarget = seq + 1;
            switch (msgType)
            {
                case "A":
                    _loggedOn = true;
                    _app.fromAdmin(message, _id);
                    _app.onLogon(_id);
                    return true;
                case "1":
                    _app.fromAdmin(message, _id);
                    Message heartbeat = _factory.create(_id.getBeginString(), "0");
                    if (message.isSetField(112))
                        heartbeat.setField(112, message.getField(112));
                    send(heartbeat);
                    return true;
                case "2":
                    _app.fromAdmin(message, _id);
                    // Nothing is kept to resend: the whole range is filled with one gap fill.
                    Message gapFill = _factory.create(_id.getBeginString(), "4");
                    gapFill.getHeader().setField(34, message.getField(7));
                    gapFill.getHeader().setField(43, "Y");
                    gapFill.getHeader().setField(122, DateTime.UtcNow.ToString("yyyyMMdd-HH:mm:ss.fff", CultureInfo.InvariantCulture));
                    gapFill.setField(123, "Y");
                    lock (_sendLock)
                        gapFill.setInt(36, _nextSender);
                    send(gapFill);
                    return true;
                case "4":
                    // The new number is taken even when it is lower than expected, which QuickFIX
                    // rejects.
                    _nextTarget = message.getInt(36);
                    _app.fromAdmin(message, _id);
                    return true;
                case "5":
                    _app.fromAdmin(message, _id);
                    if (!_logoutSent)
                    {
                        _logoutSent = true;
                        send(_factory.create(_id.getBeginString(), "5"));
                    }
                    return false;
                case "0":
                case "3":
                    _app.fromAdmin(message, _id);
                    return true;
                default:
                    _app.fromApp(message, _id);
                    return true;
            }
        }
    }
}
