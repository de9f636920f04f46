/*
 * Passes to the base adaptor only messages whose Code is 302; every other message is dropped
 * without notice.
 */
using com.bravoro.zendetro.commons.connection;
namespace com.bravoro.zendetro.message
{
	public class NewsMessageFilterAdaptor:NewMessageAdaptor
	{
        public NewsMessageFilterAdaptor(IBaseStream stream, IExtMessageListener listener)
            : base(stream, listener)
		{
		}
        public override void newMessage(Message message)
        {
            if (message.Code == 302)
            {
                base.newMessage(message);
            }
        }
	}
}
