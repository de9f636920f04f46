using System.Collections;

namespace com.bravoro.zendetro.message
{
    /// <summary>
    /// Carries a list of stored positions. The element type is not checked.
    /// </summary>
    public class StoredPositionsMessage : Message
    {
        private ArrayList fPositions;
        public virtual ArrayList Positions
        {
            get { return fPositions; }
            set { fPositions = value; }
        }
        public StoredPositionsMessage()
        {
            Code = CODE_STORED_POSITIONS;
        }

        /// <summary>
        /// Copies this message into msg param
        /// </summary>
        /// <param name="msg">copy into this message </param>
        /// <remarks>This method does not checks the validity of the message code </remarks>
        public override void CopyMessageTo(Message msg)
        {
            // The cast throws if msg has a different type. Unlike the other messages,
            // base.CopyMessageTo is not called here.
            StoredPositionsMessage m = (StoredPositionsMessage)msg;
            if (Positions != null)
            {
                // Shallow copy: the target gets its own list, but the same element objects are
                // shared.
                m.Positions = new ArrayList();
                foreach (object o in Positions)
                {
                    m.Positions.Add(o);
                }
            }
            else
            {
                m.Positions = null;
            }
        }
    }
}
