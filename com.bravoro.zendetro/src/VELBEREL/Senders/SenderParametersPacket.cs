using System;
using System.Runtime.Remoting;
using System.Runtime.Serialization.Formatters.Soap;
using System.Runtime.Serialization.Formatters;
namespace VELBEREL.Senders
{
    /// <summary>
    /// Plain settings and counters for a sender; the setters apply no validation, so ranges such as
    /// Repeat of -1 or more are left to the users.
    /// </summary>
    public class SenderParametersPacket {
        #region vars
        private SenderType type;
        private bool enabled;
        /// <summary>
        /// Indicies number of how many times FSender will repeat "OnQuote" method.
        /// </summary>
        private int repeat;
        
        private bool autoReconnect;

        /// <summary>
        /// Flag that indicates on, if messages from Feed server should be sent,
        /// if failure occures.
        /// </summary>
        private bool skipOnFailure;

        /// <summary>
        /// Stored as given; this class does not act on it.
        /// </summary>
        private bool skipOnOverflown;

        /// <summary>
        /// Indicies number of messages that can be received from FS.
        /// The size of input cash.
        /// </summary>
        private int bufferCapacity;

        /// <summary>
        /// Indicies current number of messages received from the server.
        /// The size of input cash, occupated with messages.
        /// </summary>
        private int bsFilling;

        /// <summary>
        /// Only a flag carried in the packet; this class never clears the buffer itself.
        /// </summary>
        private bool clearBuffer;

        /// <summary>
        /// Number of messages received from Feed server.
        /// </summary>
        private int msgReceived;

        /// <summary>
        /// Number of messages sent to Feed server.
        /// </summary>
        private int msgSent;

        private int msgFailed;

        /// <summary>
        /// Like ClearBuffer, a request flag; the counters in this packet are not reset by it.
        /// </summary>
        private bool clearStatistics;


        #endregion
        #region properties
        public virtual SenderType Type
        {
            get { return type; }
            set { type = value; }
        }

        public bool Enabled
        {
            get { return enabled; }
            set { enabled = value; }
        }
        /// <summary>
        /// Indicies how many times method OnQuote should be repeated, when
        /// message was received.
        /// If value is '-1', then NO timing limitations should be used.
        /// If value is '0', then message will processed only once.
        /// Default value is '0'.
        /// </summary>
        public int Repeat
        {
            get { return repeat; }
            set { repeat = value; }
        }

        public bool AutoReconnect
        {
            get { return autoReconnect; }
            set { autoReconnect = value; }
        }

        public bool SkipOnFailure
        {
            get { return skipOnFailure; }
            set { skipOnFailure = value; }
        }

        public bool SkipOnOverflown
        {
            get { return skipOnOverflown; }
            set { skipOnOverflown = value; }
        }

        public int BufferCapacity
        {
            get { return bufferCapacity; }
            set { bufferCapacity = value; }
        }

        /// <summary>
        /// Not tied to BufferCapacity here; nothing keeps the filling at or below the capacity.
        /// </summary>
        public int BSFilling
        {
            get { return bsFilling; }
            set { bsFilling = value; }
        }

        public bool ClearBuffer
        {
            get { return clearBuffer; }
            set { clearBuffer = value; }
        }

        /// <summary>
        /// Number of messages received from Feed server.
        /// </summary>
        public int MsgReceived
        {
            get { return msgReceived; }
            set { msgReceived = value; }
        }

        /// <summary>
        /// Number of messages sent to Feed server.
        /// </summary>
        public int MsgSent
        {
            get { return msgSent; }
            set { msgSent = value; }
        }

        public int MsgFailed
        {
            get { return msgFailed; }
            set { msgFailed = value; }
        }

        /// <summary>
        /// Expresses fraction of message posted from VELBEREL, out of all
        /// number of messages received from Feed server.
        /// </summary>
        public double MsgPerformance
        {
            // Returns 0 when nothing has been received, to avoid dividing by zero. Example: 80
            // sent out of 100 received gives 0.8.
            get { return msgReceived == 0 ? 0 : (double)msgSent / msgReceived; }
        }

        public bool ClearStatistics
        {
            get { return clearStatistics; }
            set { clearStatistics = value; }
        }
        #endregion
        /// <summary>
        /// Defaults leave every flag false and every count 0, which matches the documented Repeat
        /// default of '0'.
        /// </summary>
        public SenderParametersPacket()
        {
            
        }
    }
}
