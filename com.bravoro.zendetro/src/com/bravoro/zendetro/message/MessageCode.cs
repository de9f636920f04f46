namespace com.bravoro.zendetro.message
{
	/// <summary>
	/// Codes of messages named by what they answer; each equals the Message.CODE_ value the
	/// message carries on the wire.
	/// </summary>
	public class MessageCode
	{
		/// <summary>
		/// An XML message (Message.CODE_XML).
		/// </summary>
		public const int MESSAGE_XML = Message.CODE_XML;

		public enum Msg
		{
			RefuseOrderCancelAnswer = Message.CODE_REFUSE_CANCEL_ORDER,
			UserGroupAnswer = Message.CODE_USER_GROUP
		}
	}
}
