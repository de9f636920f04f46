/*
 * Decodes a binary order-execute frame into a single OrderExecuteMessage that carries only its
 * token string.
 */
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.util;


namespace VeldeVo.PT2.Processors
{
	/// <summary>
	/// Summary description for OrderExecuteMessageProcessor.
	/// </summary>
	public class OrderExecuteMessageProcessor : IMessageProcessor
	{
		public OrderExecuteMessageProcessor () {}

		private object abstract_Decoder;

		#region IMessageProcessor Member
		public object  ParentDecoder {
			get { return  abstract_Decoder; }
			set { abstract_Decoder = value; }
		}

		public virtual  Message [] processMessage (byte [] data)
		{
			OrderExecuteMessage message = new OrderExecuteMessage ();
			// The first three bytes are skipped. Byte 3 is the token length (0 to 255), and each
			// following byte becomes one char; for example ..,2,65,66 gives "AB". A frame shorter
			// than that throws IndexOutOfRangeException.
			int offset = 3; 
			int length = data [offset++];

			string str = "";
			for (int i = 0; i < length; ++i) {
				str = str + (char)data [offset++];
			}
			message.Token = str;
			return  new Message[]{message};
		}

		#endregion
	}
}
