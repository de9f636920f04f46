namespace com.bravoro.zendetro.message.dialog
{
	/// <summary>
	/// DialogClosedMessage.
	/// </summary>
	public class DialogClosedMessage : com.bravoro.zendetro.message.Message
	{		
		/// <summary>
		/// ID of the closed dialog.
		/// </summary>
		private int dialogSerialNumber;

		/// <summary>
		/// ID of the closed dialog.
		/// </summary>
		public virtual int DialogId
		{
			set
			{
				dialogSerialNumber = value;
			}
			get
			{
				return dialogSerialNumber;
			}
		}
		
		/// <summary>
		/// Constructor.
		/// </summary>
		public DialogClosedMessage() : base()
		{
			// Fixed message code that identifies this type.
			Code = 16;
		}
		
		/// <summary>
		/// Make it a real copy.
		/// </summary>
		/// <param name="msg">
		/// A copy of the DialogClosedMessage.
		/// </param>
		public override void CopyMessageTo(Message msg)
		{
			// The target must be a DialogClosedMessage, or the cast throws; only the dialog ID is
			// copied here.
			DialogClosedMessage msgCloned = (DialogClosedMessage) msg;
			msgCloned.dialogSerialNumber = dialogSerialNumber;
		}
	}
}
