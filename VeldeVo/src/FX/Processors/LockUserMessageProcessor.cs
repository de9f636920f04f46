/*
 * Decodes a lock-user packet into one LockUserMessage: byte FOffset is the flag, true only when it
 * equals 1, then integers at FOffset+1 and FOffset+5 are kept as decimal text.
 */
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.util;

namespace VeldeVo.FX.Processors
{
	public class LockUserMessageProcessor : VeldeVo.FX.Processors.FXProcessor
	{
		public LockUserMessageProcessor(object parentDecoder):base(parentDecoder){}
		
		public override Message[] processMessage(byte[] data)
		{
			LockUserMessage lockUserMessage=new LockUserMessage();
			
			lockUserMessage.Locked=data[this.FOffset]==1;
			lockUserMessage.Pin = ConvertUtil.convertBytesToInt(data, 1+this.FOffset).ToString();
			lockUserMessage.BrokerPin = ConvertUtil.convertBytesToInt(data, 5+this.FOffset).ToString();
			
			return new Message[]{lockUserMessage};
		}
	}
}
