/*
 * Message with Code 8 carrying a symbol, a broker pin and a hold flag. CopyMessageTo writes just
 * these three fields into the target, which must be a HoldInstrumentMessage or the cast throws,
 * and it does not call the base CopyMessageTo.
 */
namespace com.bravoro.zendetro.message
{
	public class HoldInstrumentMessage:Message
	{
		private string symbol="";

		private string brokerPin;

		private bool hold;

		public virtual string Symbol
		{
			get
			{
				return symbol;
			}
			set
			{
				this.symbol = value;
			}
		}
		public virtual string BrokerPin
		{
			get
			{
				return brokerPin;
			}
			set
			{
				this.brokerPin = value;
			}
		}
		public virtual bool Hold
		{
			get
			{
				return hold;
			}
			set
			{
				this.hold = value;
			}
		}

		public HoldInstrumentMessage()
		{
			Code = 8;
		}
		public override void CopyMessageTo(Message msg)
		{
			HoldInstrumentMessage holdMsg;
			holdMsg = (HoldInstrumentMessage) msg;
			holdMsg.symbol = symbol;
			holdMsg.brokerPin = brokerPin;
			holdMsg.hold = hold;
		}
	}
}
