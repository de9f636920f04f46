namespace com.bravoro.zendetro.export.Dde {
    /// <summary>
    /// A public wrapper that forwards to the internal implementation. Tag is only stored here and
    /// is never read by the conversation itself.
    /// </summary>
    public sealed class DdeConversation {

        private DdeConversationImpl conv;
        private object tag;

        /// <summary>
        /// 
        /// </summary>
        /// <param name="conv"></param>
        internal DdeConversation(DdeConversationImpl conv) {
            this.conv = conv;
        }

        internal DdeConversationImpl GetConversation() {
            return conv;
        }

        /// <summary>
        /// Topic of the Dde conversation
        /// </summary>
        public string Topic {
            get { return conv.GetTopic(); }
        }

        /// <summary>
        /// Service of the Dde conversation
        /// </summary>
        public string Service {
            get { return conv.GetService(); }
        }

        /// <summary>
        /// Is the conversation paused
        /// </summary>
        public bool IsPaused {
            get { return conv.GetIsPaused(); }
        }

        /// <summary>
        /// Tag for user data
        /// </summary>
        public object Tag {
            get { return tag; }
            set { tag = value; }
        }
    }
}
