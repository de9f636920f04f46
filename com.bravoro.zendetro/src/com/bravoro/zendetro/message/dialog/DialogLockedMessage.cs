/*
 * A message with code 6 that carries a dialog id and a broker id, exposed as virtual get/set
 * properties without checks.
 */
namespace com.bravoro.zendetro.message.dialog
{
	/// <summary>
	/// Summary description for DialogLockedMessage.
	/// </summary>
	public class DialogLockedMessage : Message
	{
		public DialogLockedMessage()
		{
			Code = 6;
		}

		private int _dialogId;
		private int _brokerId;

		public virtual int DialogId
		{
			get
			{
				return _dialogId;
			}
			set
			{
				_dialogId = value;
			}
		}

		public virtual int BrokerId
		{
			get
			{
				return _brokerId;
			}
			set
			{
				_brokerId = value;
			}
		}
	}
}
