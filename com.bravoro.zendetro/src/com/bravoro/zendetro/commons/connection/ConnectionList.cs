/*
 * Holds named Connection objects in insertion order plus a name-keyed table, and re-raises each
 * member's events to the list's own subscribers. Add and the XmlSettings setter hook the same five
 * handlers on each connection; Remove and Clear unhook them. A separate ordered active list
 * chooses what gets connected: StartConnect tries one active connection, and on success
 * BeginConnect queues the other disconnected active ones on worker items. XmlSettings saves and
 * restores the members and the active names, and Login and Password are pushed to every member.
 */
using System;
using System.Xml;
using System.Timers;
using System.Collections;
using System.Xml.Serialization;
using com.bravoro.zendetro.util;
using System.Collections.Generic;
using com.bravoro.zendetro.message;

namespace com.bravoro.zendetro.commons.connection
{
    /// <summary>
    /// Summary description for ConnectionList.
    /// </summary>
    public class ConnectionList : System.Collections.IEnumerable, IDisposable
    {
        /// <summary>
        /// FList keeps insertion order for Names, enumeration and saving, while FDictionary gives
        /// name lookup; Add, Remove and Clear change both together.
        /// </summary>
        public ArrayList FList = new ArrayList();
        Hashtable FDictionary = new Hashtable();
        public string[] Names
        {
            get
            {
                string[] names = new string[FList.Count];
                for (int i = 0; i < FList.Count; i++)
                {
                    names[i] = ((Connection)FList[i]).Name;
                }
                return names;
            }
        }

        public bool Contains(string name)
        {
            return FDictionary.ContainsKey(name);
        }

        public Connection Add(Connection conn)
        {
            // A duplicate name returns null and leaves the passed connection unhooked and outside
            // the list, so the first connection with that name stays in place.
            if (!FDictionary.ContainsKey(conn.Name))
            {
                conn.ParentList = this;
                
                conn.OnMessage += new NewMessageDelegate(CallOnMessage);
                conn.OnMsg += new MessageConnectionSndRcvDelegate(CallOnDelivery);
                conn.OnInitRules += new ConnectionInitRulesDelegate(CallOnInitRules);
                conn.OnConnect += new EventHandler(CallOnConnect);
                conn.OnDisconnect += new EventHandler(CallOnDisconnect);
                
                FList.Add(conn);
                FDictionary.Add(conn.Name, conn);
                return conn;
            }
            return null;
        }

        #region events from connections

        VendorMessageDelegate Vendor;
        internal void AddVendorMessageHandler(VendorMessageDelegate handler)
        { Vendor += handler; }
        /// <summary>
        /// RaiseVendorMessage is a no-op when no vendor handler is attached.
        /// </summary>
        internal void RemoveVendorMessageHandler(VendorMessageDelegate handler)
        { Vendor -= handler; }
        internal void RaiseVendorMessage(Connection conn, Hashtable args)
        {
            if (Vendor != null) Vendor(conn, args);
        }

        EventHandler connected;
        public event EventHandler OnConnect
        { add { connected += value; } remove { connected -= value; } }
        private void CallOnConnect(object sender, EventArgs e)
        {
            if (connected != null) connected(sender, e);
        }

        EventHandler disconnected;

        public event EventHandler OnDisconnect
        { add { disconnected += value; } remove { disconnected -= value; } }

        private void CallOnDisconnect(object sender, EventArgs e)
        {
            if (disconnected != null) disconnected(sender, e);
        }

        ConnectionInitRulesDelegate initRules;
        public event ConnectionInitRulesDelegate OnInitRules
        { add { initRules += value; } remove { initRules -= value; } }
        /// <summary>
        /// With no subscriber this returns null; with several, the multicast call returns the last
        /// handler's result.
        /// </summary>
        private RulesSet CallOnInitRules(Connection conn)
        {
            if (initRules == null) return null;
            return initRules(conn);
        }
        private void CallOnDelivery(Connection conn, MessageType type)
        {
            if(msgSR != null)
                msgSR(conn, type);
        }

        MessageConnectionSndRcvDelegate msgSR;
        public event MessageConnectionSndRcvDelegate OnMsgSendReceived
        { add { msgSR += value; } remove { msgSR -= value; } }

        NewMessageDelegate message;
        public event NewMessageDelegate OnMessage
        { add { message += value; } remove { message -= value; } }
        private void CallOnMessage(string type, Message m)
        {
            if (message != null) message(type, m);
        }
        #endregion

        public Connection Remove(string name)
        {
            // An unknown name yields null from the Hashtable and nothing is changed.
            Connection conn = (Connection)FDictionary[name];
            if (conn != null)
            {
                FDictionary.Remove(conn.Name);
                // A new delegate instance still unsubscribes because delegates compare equal by
                // target and method.
                conn.OnMessage -= new NewMessageDelegate(CallOnMessage);
                conn.OnMsg -= new MessageConnectionSndRcvDelegate(CallOnDelivery);
                conn.OnInitRules -= new ConnectionInitRulesDelegate(CallOnInitRules);
                conn.OnConnect -= new EventHandler(CallOnConnect);
                conn.OnDisconnect -= new EventHandler(CallOnDisconnect);

                FList.Remove(conn);
                conn.ParentList = null;
                // The connection also leaves the active list, so StartConnect and BeginConnect no
                // longer pick it.
                FActiveConnection.Remove(conn);
            }
            return conn;
        }
        public void Clear()
        {
            // Every member is unhooked and detached before the three collections are emptied.
            foreach (Connection conn in FList)
            {
                conn.ParentList = null;
                conn.OnMessage -= new NewMessageDelegate(CallOnMessage);
                conn.OnMsg -= new MessageConnectionSndRcvDelegate(CallOnDelivery);
                conn.OnInitRules -= new ConnectionInitRulesDelegate(CallOnInitRules);
                conn.OnConnect -= new EventHandler(CallOnConnect);
                conn.OnDisconnect -= new EventHandler(CallOnDisconnect);
            }
            FList.Clear();
            FDictionary.Clear();
            FActiveConnection.Clear();
        }
        #region connectring & disconnecting

        #region events
        ConnectionResultDelegate beforeConnecting;
        public event ConnectionResultDelegate OnBeforeConnecting
        { add { beforeConnecting += value; } remove { beforeConnecting -= value; } }
        protected virtual void CallOnBeforeConnecting(Connection conn)
        {
            if (beforeConnecting != null) beforeConnecting(conn);
        }


        ConnectionResultDelegate afterConnecting;
        public event ConnectionResultDelegate OnAfterConnecting
        { add { afterConnecting += value; } remove { afterConnecting -= value; } }
        protected virtual void CallOnAfterConnecting(Connection conn)
        {
            if (afterConnecting != null) afterConnecting(conn);
        }

        EventHandler beforeStartConnect;
        public event System.EventHandler OnBeforeStartConnect
        { add { beforeStartConnect += value; } remove { beforeStartConnect -= value; } }
        #endregion events

        public void BeginConnectCallback(object state)
        {
            Connection conn = (Connection)state;
            // The state is checked again here because it can change between queueing in
            // BeginConnect and this work item running.
            if (conn.Connected == "disconnected")
            {
                CallOnBeforeConnecting(conn);
                conn.Connect();
                CallOnAfterConnecting(conn);
            }
        }

        public void BeginConnect()
        {
            // Only active connections still reporting "disconnected" are queued, one work item
            // each, so they connect in parallel.
            foreach (Connection conn in ActiveConnection)
            {
                if (conn.Connected == "disconnected")
                {
                    SeparateThread.QueueUserWorkItem(BeginConnectCallback, conn);
                }
            }
        }
        /// <summary>
        /// Этот метод берет первое из активных соединений, и выполняет попытку соединиться.
        /// </summary>
        public Connection StartConnect()
        {
            if (beforeStartConnect != null) beforeStartConnect(this, EventArgs.Empty);
            // Only the first active connection is tried; an empty active list returns null without
            // connecting.
            Connection conn = (FActiveConnection.Count > 0) ? (Connection)FActiveConnection[0] : null;
            if (conn != null && conn.Connected == "disconnected")
            {
                CallOnBeforeConnecting(conn);
                conn.Connect();
                CallOnAfterConnecting(conn);
            }
            return conn;
        }
        public void CallOnBeforeStartConnect()
        {
            if (beforeStartConnect != null) beforeStartConnect(this, EventArgs.Empty);
        }

        /// <summary>
        /// Returns null when a connection reports "connected.ok", the failed connection's name when
        /// Connect returns anything else, or "no_active" when the active list is empty. This
        /// overload raises only the before-connecting event.
        /// </summary>
        public string StartConnect(string name, bool moveToNext)
        {
            if (beforeStartConnect != null) beforeStartConnect(this, EventArgs.Empty);
            Connection conn = null;
            if (name != null)
            {
                for (int i = 0; i < FActiveConnection.Count; i++)
                {
                    Connection conn1 = (Connection)FActiveConnection[i];
                    if (conn1.Name == name)
                    {
                        // With moveToNext the entry after the named one is tried, wrapping to the
                        // start: for active [A,B,C], name C gives A, name A gives B.
                        int next = (moveToNext) ? i + 1 : i;
                        if (next >= FActiveConnection.Count) next = 0;
                        conn = (Connection)FActiveConnection[next];
                        break;
                    }
                }
                // A name not found in the active list falls back to the first active connection.
                if(conn == null)
                {
                    conn = (FActiveConnection.Count > 0) ? (Connection)FActiveConnection[0] : null;
                }
            }
            else
            {
                conn = (FActiveConnection.Count > 0) ? (Connection)FActiveConnection[0] : null;
            }
            if (conn != null)
            {
                CallOnBeforeConnecting(conn);
                if (conn.Connect() == "connected.ok")
                {
                    // After one connection succeeds, the remaining disconnected active connections
                    // are connected on worker items.
                    BeginConnect();
                    return null;
                }
                else return conn.Name;
            }
            else return "no_active";
        }

        #region Disconnect
        public void Disconnect(string connectName)
        {
            Connection c = this[connectName];
            if(c != null)
                c.Disconnect();
        }
        public void DisconnectAll()
        {
            foreach (Connection conn in FList)
            {
                conn.Disconnect();
            }
        }
        public bool Disconnected
        {
            get
            {
                foreach (Connection conn in FList)
                {
                    // An empty list counts as disconnected.
                    if (conn.Connected != "disconnected") return false;
                }
                return true;
            }
        }
        #endregion
        #endregion connectring & disconnecting

        #region get/set
        string FLogin = "";
        public string Login
        {
            // Setting Login or Password copies the value to every current member; connections
            // added later keep their own values.
            set { FLogin = value; foreach (Connection conn in FList) conn.Login = value; }
            get { return FLogin; }
        }
        string FPassword = "";
        public string Password
        {
            set { FPassword = value; foreach (Connection conn in FList) conn.Password = value; }
            get { return FPassword; }
        }
        public void Dispose()
        {
            foreach (Connection conn in FList)
            {
                conn.Dispose();
                conn.ParentList = null;
            }
        }
        /// <summary>
        /// An unknown name returns null, because a Hashtable lookup of a missing key gives null.
        /// </summary>
        public Connection this[string name] { get { return (Connection)FDictionary[name]; } }
        public int Count { get { return FList.Count; } }
        #endregion

        List<Connection> FActiveConnection = new List<Connection>();
        public List<Connection> ActiveConnection
        { get { return FActiveConnection; } }

        #region XmlSettings
        public System.Xml.XmlNode XmlSettings
        {
            get
            {
                // The active names are written with a comma after each, so A and B give "A,B,";
                // the setter drops the trailing empty piece.
                System.Xml.XmlNode root = XmlSaverLoader.XMLCreator.CreateElement("connectionList");
                root.Attributes.Append(XmlSaverLoader.XMLCreator.CreateAttribute("activeConnection"));
                string s = "";
                foreach (Connection conn in FActiveConnection)
                {
                    s += conn.Name + ",";
                }
                if (s.Length > 0 && s[s.Length - 1] == '$') s = s.Remove(s.Length - 1);
                root.Attributes["activeConnection"].Value = s;


                System.Collections.Generic.List<System.Xml.XmlNode> nodes = new System.Collections.Generic.List<System.Xml.XmlNode>(FList.Count);
                foreach (Connection conn in FList)
                {
                    // Each connection's node is imported into the XMLCreator document, because
                    // AppendChild needs the node to belong to that same document.
                    nodes.Add(XmlSaverLoader.XMLCreator.ImportNode(conn.XmlSettings, true));
                }
                for (int i = 0; i < nodes.Count; i++)
                {
                    root.AppendChild(nodes[i]);
                }
                return root;
            }
            set
            {
                // Existing members are kept. Only child nodes named "connection" are read, and a
                // name already present is not added again.
                foreach (XmlNode node in value.ChildNodes)
                {
                    if (node.Name == "connection")
                    {
                        Connection conn = new Connection();
                        // ParentList is set before XmlSettings is applied, so the connection
                        // already belongs to this list while it loads.
                        conn.ParentList = this;
                        conn.XmlSettings = node;
                        
                        conn.OnMessage += new NewMessageDelegate(CallOnMessage);
                        conn.OnMsg += new MessageConnectionSndRcvDelegate(CallOnDelivery);
                        conn.OnInitRules += new ConnectionInitRulesDelegate(CallOnInitRules);
                        conn.OnConnect += new EventHandler(CallOnConnect);
                        conn.OnDisconnect += new EventHandler(CallOnDisconnect);

                        if (!FDictionary.ContainsKey(conn.Name))
                        {
                            FDictionary.Add(conn.Name, conn);
                            FList.Add(conn);
                        }
                    }
                }
                FActiveConnection.Clear();
                try
                {
                    // The active list is rebuilt from the attribute, skipping empty entries,
                    // unknown names and repeats: "A,B,,A,X" with A and B known gives [A,B]. A
                    // missing attribute throws, which the catch swallows, and the active list
                    // stays empty.
                    string act = value.Attributes["activeConnection"].Value;
                    string[] acs = act.Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                    for (int i = 0; i < acs.Length; i++)
                    {
                        Connection conn = this[acs[i]];
                        if (conn != null && !FActiveConnection.Contains(conn))
                            FActiveConnection.Add(conn);
                    }
                }
                catch (Exception) { }
            }
        }
        #endregion XmlParameters

        #region IEnumerable Members

        public IEnumerator GetEnumerator()
        {
            return FList.GetEnumerator();
        }

        #endregion

        #region LoginPasword Apply
        public void ApplyLoginPassword(string login, string password)
        {
            Login = login;
            Password = password;

            if (ActiveConnection != null)
            {
                // Per-connection logins are only set when exactly one connection is active; with
                // none or several, only the shared Login and Password are applied.
                if (ActiveConnection.Count == 1)
                {
                    Connection conn = ActiveConnection[0];
                    if (conn.OrdersUseLoginPwd)
                        // если используется одинаковый логин и пароль для ордеров и quotes && history - ничего больше не делаем
                        return;
                    conn.OrdersLogin = login;
                    conn.OrdersPassword = password;
                    // Unless useOneServer is set, the quotes and history logins and passwords also
                    // take the given values.
                    if (!conn.useOneServer)
                    {
                        conn.QuotesLogin = conn.HistoryLogin = login;
                        conn.QuotesPassword = conn.HistoryPassword = password;
                    }
                }
            }    
        }
        #endregion LoginPasword Apply
    }
}
