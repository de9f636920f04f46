/*
 * Answers every PT2 ping frame with one PingMessage coded CODE_PING; the frame is never read, and
 * processMessage does not use the stored ParentDecoder.
 */
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.util;


namespace VeldeVo.PT2.Processors
{
	/// <summary>
	/// Summary description for PingMessageProcessor.
	/// </summary>
	public class PingMessageProcessor : IMessageProcessor 
	{
		public PingMessageProcessor()
		{

		}
		private object abstract_Decoder;

		#region IMessageProcessor Member

		public object  ParentDecoder {
			get { return  abstract_Decoder; }
			set { abstract_Decoder = value; }
		}

		public Message [] processMessage (byte [] message)
		{
			PingMessage pingMessage = new PingMessage();

			pingMessage.Code=Message.CODE_PING;
			return  new Message[]{pingMessage};
		}

		#endregion
	}
}
