/*
 * Message with Code 36 carrying a dialog id, an order id (empty string by default) and a float
 * price. CopyMessageTo copies these three fields into a target that must be an
 * OrderExecuteRequestMessage, without calling the base version.
 */
namespace com.bravoro.zendetro.message
{
	public class OrderExecuteRequestMessage:Message
	{
		private int dialogId;

		private string orderId="";

		public virtual int DialogId
		{
			get
			{
				return dialogId;
			}
			set
			{
				this.dialogId = value;
			}
		}
		public virtual string OrderId
		{
			get
			{
				return orderId;
			}
			set
			{
				this.orderId = value;
			}
		}

		private float price;

		public virtual float Price
		{
			get
			{
				return price;
			}
			set
			{
				this.price = value;
			}
		}

		public OrderExecuteRequestMessage()
		{
			Code = 36;
		}
		public override void CopyMessageTo(Message msg)
		{
			OrderExecuteRequestMessage executeMsg;
			executeMsg = (OrderExecuteRequestMessage) msg;
			executeMsg.orderId = orderId;
			executeMsg.dialogId = dialogId;
			executeMsg.price = price;
		}
	}
}
