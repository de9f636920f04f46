// Stand-in for the old QuickFIX .NET wrapper: Initiator and SocketInitiator (only the members the FIX vendors call).
using System;
using System.Collections;
using System.Collections.Generic;

namespace QuickFix
{
    public abstract class Initiator : IDisposable
    {
        public abstract void start();
        public abstract void block();
        public abstract void stop();
        public abstract void stop(bool force);
        public abstract bool isLoggedOn();
        public abstract ArrayList getSessions();
        public abstract void Dispose();
    }

    /// <summary>One session per entry of the settings, each connecting to SocketConnectHost:SocketConnectPort.</summary>
    public class SocketInitiator : Initiator
    {
        private readonly List<Session> _sessions = new List<Session>();

        public SocketInitiator(Application app, MessageStoreFactory storeFactory, SessionSettings settings, MessageFactory messageFactory)
        {
            foreach (KeyValuePair<SessionID, Dictionary> entry in settings.sessions)
                _sessions.Add(new Session(app, entry.Key, entry.Value, messageFactory));
        }

        public override void start()
        {
            foreach (Session session in _sessions)
                session.Start();
        }

        /// <summary>
        /// This returns as soon as no session is logged on, which can be straight after start,
        /// whereas QuickFIX's block runs the initiator on the calling thread until stop is called.
        /// </summary>
        public override void block()
        {
            start();
            while (isLoggedOn())
                System.Threading.Thread.Sleep(100);
        }

        public override void stop() { stop(false); }

        public override void stop(bool force)
        {
            foreach (Session session in _sessions)
                session.Stop(force);
        }

        public override bool isLoggedOn()
        {
            foreach (Session session in _sessions)
                if (session.isLoggedOn())
                    return true;
            return false;
        }

        public override ArrayList getSessions()
        {
            ArrayList result = new ArrayList();
            foreach (Session session in _sessions)
                result.Add(session.getSessionID());
            return result;
        }

        public override void Dispose() { stop(true); }
    }
}
