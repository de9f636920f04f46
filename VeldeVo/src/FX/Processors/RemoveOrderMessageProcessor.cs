/*
 * Decodes an FX remove-order frame: OrderId is the 4-byte int at FOffset, turned into a string,
 * and DialogId is the int at FOffset + 4.
 */
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.util;


namespace VeldeVo.FX.Processors
{
	/// <summary>
	/// Summary description for RemoveOrderMessageProcessor.
	/// </summary>
	public class RemoveOrderMessageProcessor : FXProcessor
	{
		public RemoveOrderMessageProcessor(object parentDecoder)
			:base(parentDecoder)
		{
			
		}

		#region IMessageProcessor Member

		public override Message [] processMessage (byte [] data)
		{
			RemoveOrderMessage message = new RemoveOrderMessage ();
			message.OrderId = ConvertUtil.convertBytesToInt(data,FOffset).ToString();
			message.DialogId = ConvertUtil.convertBytesToInt(data,4+FOffset);

		
			return  new Message[]{message};
		}

		#endregion
	}
}
