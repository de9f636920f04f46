using System;

namespace com.bravoro.zendetro.message
{
	
	/// <summary> Message to lock/unlock one instrument by one broker [NO XSD ANALOG]. </summary>
	public class LockInstrumentMessage:Message
	{
		/// <summary> property BrokerPin </summary>
		virtual public System.String BrokerPin
		{
			get
			{
				return brokerPin;
			}
			
			set
			{
				brokerPin = value;
			}			
		}
		/// <summary> property Locked </summary>
		virtual public bool Locked
		{
			get
			{
				return locked;
			}
			
			set
			{
				locked = value;
			}
		}
		
		private System.String brokerPin = "";
		private bool locked = false;
		private System.String symbol = "";
		/// <summary> property Symbol </summary>
		public System.String Symbol
		{
			get
			{
				return symbol;
			}
			
			set
			{
				symbol = value;
			}
		}
		
		/// <summary>
		/// Code 22 identifies this message.
		/// </summary>
		public LockInstrumentMessage()
		{
			Code = 22;
		}
		
		/// <summary>
		/// The target must be a LockInstrumentMessage, or the cast throws.
		/// </summary>
		override public void  CopyMessageTo(com.bravoro.zendetro.message.Message msg)
		{
			LockInstrumentMessage msg2 = (LockInstrumentMessage) msg;
			msg2.symbol = symbol;
			msg2.brokerPin = brokerPin;
			msg2.locked = locked;
		}
	}
}
