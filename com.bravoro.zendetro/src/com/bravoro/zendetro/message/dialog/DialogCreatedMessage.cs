/*
 * A Message with code 7 carrying a dialog id and a pin. CopyMessageTo copies both fields into
 * another message, which must be a DialogCreatedMessage or the cast throws.
 */
namespace com.bravoro.zendetro.message.dialog
{

	public class DialogCreatedMessage : Message
	{
		private int dialogId;
		private string pin;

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
	
		public virtual string Pin
		{
			get
			{
				return pin;
			}
			set
			{
				this.pin = value;
			}
		}

		public DialogCreatedMessage() : base()
		{
			Code = 7;
		}

		public override void CopyMessageTo(Message msg)
		{
			DialogCreatedMessage dcrMsg = (DialogCreatedMessage) msg;
			dcrMsg.dialogId = dialogId;
			dcrMsg.pin = pin;
		}
	}
}
