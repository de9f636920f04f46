namespace com.bravoro.zendetro.message
{
	/// <summary> Class represent reject order cancel request.
	/// 
	/// </summary>
	public class RefuseOrderCancelMessage:OrderExecuteMessage
	{
		/// <summary>
		/// Carries the same fields as an order execute message and differs only by its message
		/// code.
		/// </summary>
		public RefuseOrderCancelMessage()
		{
			Code = (int)MessageCode.Msg.RefuseOrderCancelAnswer;
		}
	}
}
