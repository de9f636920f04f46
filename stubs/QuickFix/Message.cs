// Stand-in for the old QuickFIX .NET wrapper: Message, SessionID, Dictionary, SessionSettings,
// the store and message factories and the Application callbacks (only the members the FIX vendors call).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace QuickFix
{
    public class Message : FieldMap
    {
        private readonly Header _header = new Header();
        private readonly FieldMap _trailer = new FieldMap();

        public Header getHeader() { return _header; }

        /// <summary>The message as sent on the wire: BeginString, BodyLength, MsgType, header, body, CheckSum.</summary>
        public override string ToString()
        {
            StringBuilder body = new StringBuilder();
            if (_header.isSetField(35))
                body.Append("35=").Append(_header.getField(35)).Append('\x01');
            _header.Write(body, new[] { 8, 9, 35 });
            Write(body, null);
            StringBuilder sb = new StringBuilder();
            sb.Append("8=").Append(_header.isSetField(8) ? _header.getField(8) : "").Append('\x01');
            sb.Append("9=").Append(Encoding.ASCII.GetByteCount(body.ToString())).Append('\x01');
            sb.Append(body);
            int sum = 0;
            foreach (byte b in Encoding.ASCII.GetBytes(sb.ToString()))
                sum += b;
            sb.Append("10=").Append((sum % 256).ToString("000")).Append('\x01');
            return sb.ToString();
        }

        internal bool IsAdmin()
        {
            string type = _header.isSetField(35) ? _header.getField(35) : "";
            return type.Length == 1 && "0A12345".IndexOf(type[0]) >= 0;
        }
    }

    public class SessionID
    {
        private readonly string _beginString;
        private readonly string _senderCompID;
        private readonly string _targetCompID;

        public SessionID(BeginString beginString, SenderCompID senderCompID, TargetCompID targetCompID)
        {
            _beginString = beginString.getValue();
            _senderCompID = senderCompID.getValue();
            _targetCompID = targetCompID.getValue();
        }

        public string getBeginString() { return _beginString; }
        public string getSenderCompID() { return _senderCompID; }
        public string getTargetCompID() { return _targetCompID; }

        public string toString() { return _beginString + ":" + _senderCompID + "->" + _targetCompID; }
        public override string ToString() { return toString(); }
        public override bool Equals(object obj) { SessionID other = obj as SessionID; return other != null && other.toString() == toString(); }
        public override int GetHashCode() { return toString().GetHashCode(); }
    }

    /// <summary>One session's settings, by the names of the QuickFIX configuration file.</summary>
    public class Dictionary
    {
        private readonly string _name;
        private readonly Hashtable _values = new Hashtable(StringComparer.OrdinalIgnoreCase);

        public Dictionary(string name) { _name = name; }

        public string getName() { return _name; }
        public void setString(string key, string value) { _values[key] = value; }
        public void setLong(string key, int value) { _values[key] = value.ToString(CultureInfo.InvariantCulture); }
        public bool has(string key) { return _values.ContainsKey(key); }

        public string getString(string key)
        {
            if (!_values.ContainsKey(key))
                throw new ConfigError("No value for key: " + key);
            return (string)_values[key];
        }

        public int getLong(string key) { return int.Parse(getString(key), CultureInfo.InvariantCulture); }
        /// <summary>
        /// A missing key gives false here, and any value other than Y also counts as false.
        /// QuickFIX instead throws ConfigError for a missing key and a conversion error for a value
        /// other than Y or N.
        /// </summary>
        public bool getBool(string key) { return has(key) && getString(key).ToUpperInvariant() == "Y"; }
    }

    public class SessionSettings
    {
        internal readonly List<KeyValuePair<SessionID, Dictionary>> sessions = new List<KeyValuePair<SessionID, Dictionary>>();

        public void set(SessionID sessionID, Dictionary settings)
        {
            // Duplicate session IDs are simply appended here, unlike QuickFIX, which throws
            // ConfigError. A duplicate fails only later, when its Session is constructed.
            sessions.Add(new KeyValuePair<SessionID, Dictionary>(sessionID, settings));
        }
    }

    public class ConfigError : Exception
    {
        public ConfigError(string message) : base("Configuration failed: " + message) { }
    }

    public class SessionNotFound : Exception
    {
        public SessionNotFound() : base("Session Not Found") { }
    }

    public interface MessageStoreFactory
    {
    }

    /// <summary>Sequence numbers live in the Session object for as long as it exists.</summary>
    public class MemoryStoreFactory : MessageStoreFactory
    {
    }

    public interface MessageFactory
    {
        Message create(string beginString, string msgType);
    }

    /// <summary>Creates the typed QuickFix42 / QuickFix43 message for a begin string and message type.</summary>
    public class DefaultMessageFactory : MessageFactory
    {
        public Message create(string beginString, string msgType)
        {
            // Every begin string other than FIX.4.3 gets a QuickFix42 message here, whereas
            // QuickFIX builds the message type of each FIX version.
            Message msg = beginString == "FIX.4.3" ? QuickFix43.Message.Create(msgType) : QuickFix42.Message.Create(msgType);
            msg.getHeader().setField(35, msgType);
            return msg;
        }
    }

    public interface Application
    {
        void onCreate(SessionID sessionID);
        void onLogon(SessionID sessionID);
        void onLogout(SessionID sessionID);
        void toAdmin(Message message, SessionID sessionID);
        void toApp(Message message, SessionID sessionID);
        void fromAdmin(Message message, SessionID sessionID);
        void fromApp(Message message, SessionID sessionID);
    }
}
