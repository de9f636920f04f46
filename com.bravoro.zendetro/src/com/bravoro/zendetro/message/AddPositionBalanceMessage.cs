namespace com.bravoro.zendetro.message
{
	/// <summary>
	/// Server->Client
	/// This message is used by the position balance service and carries the instrument id of the position.
	/// </summary>
	public class AddPositionBalanceMessage : Message
	{
		private int instrumentId;

		public virtual int InstrumentId
		{
			get
			{
				return instrumentId;
			}
			set
			{
				instrumentId = value;
			}
		}

		public AddPositionBalanceMessage() : base()
		{
			Code = CODE_ADD_POSITIONBALANCE;
		}

		/// <summary>
		/// The argument must be an AddPositionBalanceMessage, or the cast throws
		/// InvalidCastException. Only the instrument id is copied.
		/// </summary>
		public override void CopyMessageTo(Message msg)
		{
			AddPositionBalanceMessage messageClone = (AddPositionBalanceMessage)msg;
			messageClone.instrumentId = instrumentId;
		}
	}
}
