/*
 * Decodes a balance packet into a single BalanceMessage: two floats at FOffset and FOffset+4, then
 * an integer at FOffset+8 stored as decimal text, so 12 bytes are read from FOffset.
 */
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.util;

namespace VeldeVo.FX.Processors
{
	public class BalanceMessageProcessor : VeldeVo.FX.Processors.FXProcessor
	{
		public BalanceMessageProcessor(object parentDecoder):base(parentDecoder){}
		
		public override Message[] processMessage(byte[] data)
		{
			BalanceMessage balanceMessage=new BalanceMessage();
			
			balanceMessage.Balance = ConvertUtil.convertBytesToFloat(data, this.FOffset);
			balanceMessage.LockedSum = ConvertUtil.convertBytesToFloat(data, 4+this.FOffset);
			balanceMessage.Pin = ConvertUtil.convertBytesToInt(data, 8+this.FOffset).ToString();

			return new Message[]{balanceMessage};
		}
	}
}
