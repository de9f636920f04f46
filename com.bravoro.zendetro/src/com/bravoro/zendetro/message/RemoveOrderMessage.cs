/*
 * Message with Code 34 that carries a token, account, order id and dialog id for removing an
 * order. CopyMessageTo copies the token, dialog id and order id onto another RemoveOrderMessage.
 */
namespace com.bravoro.zendetro.message
{
	public class RemoveOrderMessage : Message
	{
        public string Token;
        public string Account;
        /// <summary>
        /// The order id starts empty rather than null.
        /// </summary>
        private string orderId = "";
        private int dialogId;
        
		public RemoveOrderMessage()
		{
            this.Code = 34;
		}
		public override void CopyMessageTo(Message msg)
		{
            // The cast throws InvalidCastException for any other message type.
            RemoveOrderMessage remove = (RemoveOrderMessage)msg;

            remove.Token = this.Token;
            remove.dialogId = this.dialogId;
            remove.orderId = orderId;
		}
        virtual public int DialogId
		{
			get
			{
                return dialogId;
			}
			set
			{
                dialogId = value;
			}
		}
        virtual public string OrderId
		{
			get
			{
                return orderId;
			}
			set
			{
                orderId = value;
			}
		}
    }
}
