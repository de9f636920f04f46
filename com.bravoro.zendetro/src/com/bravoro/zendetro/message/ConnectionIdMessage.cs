/*
 * Carries one integer connection id, sets its own message code when constructed, and copies that
 * id onto another ConnectionIdMessage.
 */
namespace com.bravoro.zendetro.message
{
	public class ConnectionIdMessage : Message
	{
		virtual public int ConnectionId
		{
			get
			{
				return connectionId;
			}
			
			set
			{
				connectionId = value;
			}
			
		}

		private int connectionId;
		
		/// <summary> Creates ConnectionIdMessage.
		/// 
		/// </summary>
		public ConnectionIdMessage()
		{
            Code = 33;
		}
		
		/// <summary> Copies this message to another message.
		/// 
		/// </summary>
		public override void  CopyMessageTo(Message msg)
		{
			ConnectionIdMessage cidm = (ConnectionIdMessage) msg;
			
			cidm.connectionId = connectionId;	
		}
	}
}
