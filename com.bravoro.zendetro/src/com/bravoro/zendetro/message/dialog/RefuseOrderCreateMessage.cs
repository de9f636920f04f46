namespace com.bravoro.zendetro.message.dialog
{
	/// <summary>
	/// Описание класса RefuseOrderCreateMessage.
	/// </summary>
	public class RefuseOrderCreateMessage : OrderExecuteMessage
	{
		/// <summary>
		/// Code 23 identifies this message type to the message handling code.
		/// </summary>
		public RefuseOrderCreateMessage ()
		{
			this.Code = 23;
		}
	}
}
