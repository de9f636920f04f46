/*
 * Adds proposed bid and ask prices to the order dialog message, copying the inherited fields first
 * and then the two prices.
 */
namespace com.bravoro.zendetro.message.dialog
{
	/// <summary> A class represents a message,  which is sent from client to server.
	/// It is used for propose price for the dialog.
	/// 
	/// </summary>
	public class DialogProposePriceMessage : OrderDialogMessage
	{
		virtual public float BidPrice
		{
			get
			{
				return bidPrice;
			}
			
			set
			{
				bidPrice = value;
			}
			
		}
		virtual public float AskPrice
		{
			get
			{
				return askPrice;
			}
			
			set
			{
				askPrice = value;
			}
			
		}

		//Proposed bid price for dialog
		private float bidPrice;

		//Proposed ask price for dialog
		private float askPrice;

		/// <summary> Just creates this message</summary>
		public DialogProposePriceMessage()
		{
			Code = 5;
		}
		
		/// <summary> Copies this message into other message</summary>
		/// <param name="msg">Message, where this message will be copied</param>
		public override void  CopyMessageTo(Message msg)
		{
			// The base copy runs before the second cast, so a target that is an OrderDialogMessage
			// but not this type gets its shared fields overwritten before InvalidCastException is
			// thrown.
			base.CopyMessageTo(msg);
			DialogProposePriceMessage pcm = (DialogProposePriceMessage) msg;
			pcm.bidPrice = bidPrice;
			pcm.askPrice = askPrice;
		}
	}
}
