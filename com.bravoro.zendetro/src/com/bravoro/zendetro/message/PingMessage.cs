/*
 * Defines a message with no payload, whose only content is its code, CODE_PING (255).
 */
namespace com.bravoro.zendetro.message
{

	public class PingMessage : Message
	{
		public PingMessage()
		{
			Code = CODE_PING;
		}
	}

}
