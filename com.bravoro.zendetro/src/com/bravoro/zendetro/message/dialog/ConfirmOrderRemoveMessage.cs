using com.bravoro.zendetro.message;

namespace com.bravoro.zendetro.message.dialog
{
    /// <summary> Message for confirmation deal canceling dialog.</summary>
	public class ConfirmOrderRemoveMessage:com.bravoro.zendetro.message.OrderExecuteMessage
	{
		/// <summary>
		/// Code 26 is not handled by SerializeMessage, so this message serializes to an empty array
		/// there.
		/// </summary>
		public ConfirmOrderRemoveMessage()
		{
			Code = 26;
		}
	}
}
