/*
 * Registers itself on the given stream at construction and passes each message it receives on to
 * an extended listener, along with that stream.
 */
using com.bravoro.zendetro.commons.connection;

namespace com.bravoro.zendetro.message
{
    public class NewMessageAdaptor : IMessageListener
    {
        protected IBaseStream FBaseStream;
        protected IExtMessageListener FListener;
        public NewMessageAdaptor(IBaseStream stream, IExtMessageListener listener)
        {
            FBaseStream = stream;
            FBaseStream.AddListener(this);
            FListener = listener;
        }

		/// <summary>
		/// A null listener makes forwarding a no-op; registration on the stream happens either way.
		/// </summary>
		public virtual void newMessage(Message message)
		{
			if (FListener != null)
			{
				FListener.newMessage(FBaseStream, message);
			}
		}
	}
}
