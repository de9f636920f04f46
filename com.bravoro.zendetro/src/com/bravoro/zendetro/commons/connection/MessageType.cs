namespace com.bravoro.zendetro.commons.connection
{
	/// <summary>
	/// Direction of a message a stream sent or received (Connection counts Input and Output).
	/// The vendor streams name the same two directions in their own words.
	/// </summary>
	public enum MessageType
	{
		Input = 0,
		Output = 1,

		Receive = Input,
		Send = Output,
		Receiving = Input,
		RCV = Input,
		SND = Output,
		RECEIVE = Input,
		SEND = Output,
		IN = Input,
		OUT = Output,
		IN_MESSAGE = Input,
		OUT_MESSAGE = Output,
		INCOMING = Input,
		OUTGOING = Output,
		msgIn = Input,
		MessageRecv = Input,
		Response = Input,
		Request = Output,
		QUOTE_RX = Input,
		MSG_DELIVERED = Input,
		TYPE_QUOTUES = Input,
		CLEAN = Input,
		PENDING = Output,
		/// <summary>Quote listener service (Quote1Message).</summary>
		MT_QUOTE = 1,
	}

	public enum enumStreams
	{
		streamQuotation = 1,
		streamOrders = 2,
		streamHistory = 4,
	}
}
