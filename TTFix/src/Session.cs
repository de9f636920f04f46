using System;
using System.Collections.Generic;
using QuickFix;

namespace TTVendor
{
    /// <summary>
    /// Wraps one initiator-side FIX session: builds its settings, starts the initiator and exposes
    /// the live engine session once it exists.
    /// </summary>
    public class Session: IDisposable
    {

        #region Initialization and deinitialization
        
        string FFixVersion;
        /// <summary>
        /// session creation, FIX 4.4 and 4.2 attribution
        /// </summary>
        /// <param name="fixVersion"></param>
        public Session(string fixVersion, bool isOrderSession)
        {
            FFixVersion = fixVersion;

            FConnected = false;
            FLastLoginError = "";
            FIsOrderSession = isOrderSession;
            FMsgStoreFactory = new QuickFix.MemoryStoreFactory();
        }

        #endregion

        #region Protected variables
        protected QuickFix.Initiator FInitiator;
        #endregion

        #region Public variables
        private SessionID FMySessionID;
        private Dictionary FMySessionDict;
        private bool FConnected;
        private string FLastLoginError;
        protected QuickFix.MessageStoreFactory FMsgStoreFactory;
        private bool FIsOrderSession;
        /// <summary>
        /// Starts at 15 and is only pushed to the engine when the SeqNumber setter runs, so the
        /// initial value alone never reaches a live session.
        /// </summary>
        private int FSeqNumber = 15;

        public SessionID SessionID
        {
            get { return FMySessionID; }
        }

        public Dictionary Settings
        {
            get { return FMySessionDict; }
        }

        public bool Connected
        {
            get { return FConnected; }
            set { FConnected = value; }
        }

        public string LastLoginError
        {
            get { return FLastLoginError; }
            set { FLastLoginError = value; }
        }

        public bool IsOrderSession
        {
            get { return FIsOrderSession; }
        }


        public int SeqNumber
        {
            get { return FSeqNumber; }
            set { FSeqNumber = value;
                // Before Init, or after Dispose, there is no live session, so the value is only
                // kept locally and is not applied later by this class.
                if (this.LiveSession != null)
                {
                    this.LiveSession.setNextSenderMsgSeqNum(value);
                }
            }
        }
        #endregion

        #region Public methods
        /// <summary>
        /// create session between fix-engine and trading host
        /// </summary>
        /// <param name="senderCompID">sender compId that must be passed to trading host in inner messages</param>
        /// <param name="targetCompID">receiver compId that must be passed to trading host in inner messages</param>
        /// <param name="address">address where to connect to attain trading host</param>
        /// <param name="port">session port in trading host that must be releveant to session type bound to</param>
        /// <param name="app">The object that will handle FIX messages from TT</param>
        /// <param name="name">pricing, trading or recovery. if you wish to use your own Dictionary file,
        /// you must use this'name as prefix and "DictColomn-"+dict.Name as suffix to adapt to dictionary's content </param>
        /// <param name="resetSeqNumbs">reset seq numbs on reconnect to host or not</param>
        /// <param name="nextSenderMsgSeqNum">when above 0, the first outgoing sequence number, the logon's</param>
        /// <returns></returns>
        public SessionID Init(string senderCompID, string targetCompID, string address, int port, QuickFix.Application app,
            string name, bool resetSeqNumbs, int nextSenderMsgSeqNum = 0)
        {

            QuickFix.SessionSettings settings = new QuickFix.SessionSettings();
            // The begin string, sender and target ids form the key the engine uses for
            // lookupSession, so LiveSession finds this session only with the same three values.
            FMySessionID = new SessionID(
                new BeginString(FFixVersion),
                new SenderCompID(senderCompID),
                new TargetCompID(targetCompID)
                );

            string sessID = FMySessionID.toString();
            FMySessionDict = new QuickFix.Dictionary(sessID);

            FMySessionDict.setString("SenderCompID", senderCompID);
            FMySessionDict.setString("TargetCompID", targetCompID);
            FMySessionDict.setString("ConnectionType", "initiator");

            FMySessionDict.setLong("ReconnectInterval", 60);
            FMySessionDict.setString("StartTime", "00:00:00");
            FMySessionDict.setString("EndTime", "23:59:59");
            FMySessionDict.setLong("HeartBtInt", 20);
            FMySessionDict.setLong("LogonTimeout", 30);
            FMySessionDict.setLong("LogoutTimeout", 30);
            FMySessionDict.setString("SocketConnectHost", address);
            FMySessionDict.setLong("SocketConnectPort", port);

            //DataDictionary  
            FMySessionDict.setString("DataDictionary", "FIX42-" + name + ".xml");
            // One flag drives all three reset settings and message persistence together; they
            // cannot be set apart through this method.
            FMySessionDict.setString("ResetOnLogon", resetSeqNumbs ? "Y" : "N");
            FMySessionDict.setString("ResetOnLogout", resetSeqNumbs ? "Y" : "N");
            FMySessionDict.setString("ResetOnDisconnect", resetSeqNumbs ? "Y" : "N");
            FMySessionDict.setString("PersistMessages", resetSeqNumbs ? "Y" : "N");

            
            //set up FMySession before calling init 
            settings.set(FMySessionID, FMySessionDict);
            MessageFactory mF = new DefaultMessageFactory();
            // Virtual so a subclass can pick the initiator type; the settings and factories passed
            // in stay the same.
            CreateInitiator(app, settings, mF);
            // Set before the start, so that the logon already goes out with it.
            if (nextSenderMsgSeqNum > 0 && LiveSession != null)
                LiveSession.setNextSenderMsgSeqNum(nextSenderMsgSeqNum);

            // Starting here means connecting begins as soon as Init returns; a second Init on the
            // same object replaces FInitiator without stopping the first.
            FInitiator.start();
            return FMySessionID;
        }

        protected virtual void CreateInitiator(QuickFix.Application app, SessionSettings sesSett, MessageFactory msgFactory)
        {
            FInitiator = new QuickFix.SocketInitiator(app, FMsgStoreFactory, sesSett, msgFactory);
        }

        public QuickFix.Session LiveSession
        {
            get
            {
                // Null until Init has run and again after Dispose.
                if (FMySessionID == null) return null;
                return QuickFix.Session.lookupSession(FMySessionID);
            }
        }

        public void Dispose()
        {
            if (FInitiator != null)
            {
                try
                {
                    // A started initiator is stopped whether or not it logged on; any exception
                    // from the stop is swallowed.
                    FInitiator.stop();
                }
                catch (Exception)
                { }

            }
            // Clearing the id makes LiveSession return null, so a later SeqNumber set no longer
            // reaches the engine.
            FMySessionID = null;
            FMySessionDict = null;
            FInitiator = null;
        }

        #endregion
    }

    /// <summary>
    /// Same session setup as Session, but the initiator is built as SSLSocketInitiator.
    /// </summary>
    public class SecureSession : Session
    {
        public SecureSession(string fixVersion, bool isOrderSession)
            :base( fixVersion, isOrderSession)
        {}

        protected override void CreateInitiator(QuickFix.Application app, SessionSettings sesSett, MessageFactory msgFactory)
        {
            FInitiator = new SSLSocketInitiator(app, FMsgStoreFactory, sesSett, msgFactory);
        }
    }
    /// <summary>
    /// Every override here only forwards to SocketInitiator, so behaviour matches the base
    /// initiator.
    /// </summary>
    public class SSLSocketInitiator : SocketInitiator
    {
        public SSLSocketInitiator(Application app,
            MessageStoreFactory msgFectory, SessionSettings sesSett, MessageFactory msgFactory)
            :base(app, msgFectory, sesSett, msgFactory)
        {
            
        }

        #region Redeclaration of QuickFix.SocketInitiator methods

        public override void block()
        {
            base.block();
        } 
        
        public override void Dispose()
        {
            base.Dispose();
        }

        public override System.Collections.ArrayList getSessions()
        {
            return base.getSessions();
        }

        public override bool isLoggedOn()
        {
            return base.isLoggedOn();
        }

        public override void start()
        { 
            base.start();
        }

        public override void stop()
        {
            base.stop();
        } 

        public override void stop(bool force)
        {
            base.stop(force);
        }

        #endregion

    }
}
