namespace CommonLib
{
	/// <summary>Message codes of the quote stream, under the names the screens compare with.</summary>
	public class STREAM_MESSAGE_CODES
	{
		public const int S_MSG_QUOTE1 = com.bravoro.zendetro.message.Message.CODE_QUOTE;
	}
}
