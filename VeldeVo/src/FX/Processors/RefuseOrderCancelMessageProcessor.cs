/*
 * Decodes a refuse-order-cancel packet leniently. Each field is read only when the packet is long
 * enough to hold it, so a short packet gives a message whose later fields keep their defaults.
 */
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.util;

namespace VeldeVo.FX.Processors
{
	public class RefuseOrderCancelMessageProcessor : VeldeVo.FX.Processors.FXProcessor
	{
		public RefuseOrderCancelMessageProcessor(object parentDecoder):base(parentDecoder){}

		public override Message[] processMessage(byte[] data)
		{
			RefuseOrderCancelMessage refuseOrderCancelMessage=new RefuseOrderCancelMessage();
			
			// Overwrites the inherited offset, so fields always start at byte 3, and the instance
			// keeps 3 after this call.
			this.FOffset=3;
			
			if(data.Length >= this.FOffset+4)
				refuseOrderCancelMessage.DialogId = ConvertUtil.convertBytesToInt(data, this.FOffset);
			
			if(data.Length >= (4+this.FOffset)+4)
				refuseOrderCancelMessage.OrderId = ConvertUtil.convertBytesToInt(data, 4+this.FOffset).ToString();
			
			if(data.Length >= (8+this.FOffset)+4)
				refuseOrderCancelMessage.Price = ConvertUtil.convertBytesToFloat(data, 8+this.FOffset);
			
			if(data.Length >= (12+this.FOffset)+4)
				refuseOrderCancelMessage.BoundTo = ConvertUtil.convertBytesToInt(data, 12+this.FOffset).ToString();
			
			if(data.Length >= (16+this.FOffset)+1)
				refuseOrderCancelMessage.OrderType = data[16+this.FOffset];
			
			if(data.Length > (17+this.FOffset))
			{
				// The comment is length-prefixed. With offset 3 the length byte is at 20 and the
				// text starts at 21. Each byte becomes one char, and the text is cut short at the
				// packet end.
				int lenComment = data[17+this.FOffset];
				int rightBorder = 17+this.FOffset+1+lenComment;
				string sComment="";
				
				for(int i=17+this.FOffset+1;i<rightBorder && i<data.Length;i++)
					sComment+=(char)data[i];
				
				refuseOrderCancelMessage.Comment=sComment;
			}
			return new Message[]{refuseOrderCancelMessage};
		}
	}
}
