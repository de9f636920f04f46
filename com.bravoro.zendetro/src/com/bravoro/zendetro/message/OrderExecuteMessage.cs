using System;

namespace com.bravoro.zendetro.message
{
	
	/// <summary> Execute Order Message is used to put order or modification request to the
	/// dispatch.
	/// </summary>
	public class OrderExecuteMessage:Message
	{
		public System.String Token;
		
		public System.String Account;
		
		public float Price;

		/// <summary>
		/// -1 marks values not set.
		/// </summary>
		public int DialogId = - 1;
		
		public System.String OrderId = "-1";
		
		public System.String BoundTo = "-1";

		public int OrderType = - 1;

		public System.String Comment;

		/// <summary>
		/// Code 20 matches the case that sends to SerializeExecuteOrderMessage.
		/// </summary>
		public OrderExecuteMessage()
		{
			Code = 20;
		}
	}
}
