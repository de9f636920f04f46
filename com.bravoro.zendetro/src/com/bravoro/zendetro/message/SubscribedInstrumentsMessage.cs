using System.Collections;

namespace com.bravoro.zendetro.message
{
    /// <summary>
    /// Server->Client
    /// SUPPORTED
    /// List contains ints;
    /// This message is sent by the server to notify the client which instruments are subscribed with the risk group to which
    /// this client belongs.
    /// </summary>
    public class SubscribedInstrumentsMessage : Message
    {
        /// <summary>
        /// Instruments Ids list;
        /// </summary>
        internal ArrayList ids;

        /// <summary>
        /// Instruments Ids list;
        /// </summary>
        public virtual ArrayList Ids
        {
            get
            {
                return ids;
            }
            set
            {
                ids = value;
            }
        }

        /// <summary>
        /// Whether configurations exist.
        /// </summary>
        internal bool configurationExist = true;
        /// <summary>
        /// Whether configurations exist.
        /// </summary>
        public virtual bool ConfigurationExist
        {
            get
            {
                return configurationExist;
            }
            set
            {
                configurationExist = value;
            }
        }
        public SubscribedInstrumentsMessage() 
        {
            Code = CODE_SUBSCRIBED_INSTRUMENTS;
        }
    }
}
