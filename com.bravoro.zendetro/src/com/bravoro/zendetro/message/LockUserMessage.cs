/*
 * Holds the user PIN, broker PIN and lock flag of a lock request, and copies all three onto
 * another LockUserMessage.
 */
namespace com.bravoro.zendetro.message
{
	/// <summary> A class represents a message,  which is sent to server.
	/// It is used for locking users acts requests:<br>
	/// - Create a new login, <br>
	/// - Change user info, related with the login, <br>
	/// - Create open and pending and other maner of orders, <br>
	/// - Delete orders,<br>
	/// 
	/// </summary>
	public class LockUserMessage : Message
	{
		/// <summary>
		/// Both PINs start as empty strings, but the setters accept null, so a reader cannot assume
		/// a non-null value once a setter has been called.
		/// </summary>
		virtual public string Pin
		{
			get
			{
				return pin;
			}
			
			set
			{
				pin = value;
			}
			
		}
		virtual public string BrokerPin
		{
			get
			{
				return brokerPin;
			}
			
			set
			{
				brokerPin = value;
			}
			
		}
		virtual public bool Locked
		{
			get
			{
				return locked;
			}
			
			set
			{
				locked = value;
			}
			
		}
		//Set user PIN, who must be locked
		private string pin = "";

		//Set broker PIN, if it isn't equal to zero, all users of the broker will be locked
		private string brokerPin = "";
				
		//If true, user will be locked, if false - unlocked
		private bool locked;
		
		/// <summary> Just creates this type of message</summary>
		public LockUserMessage() : base()
		{
			Code = 21;
		}
		
		/// <summary> Copies this message into other message</summary>
		/// <param name="msg">Message, where this message will be copied</param>
		public override void  CopyMessageTo(Message msg)
		{
			// The target must be a LockUserMessage or a subclass of it; otherwise the cast throws
			// before any field is written, so a failed copy leaves the target unchanged.
			LockUserMessage lum = (LockUserMessage) msg;
			lum.pin = pin;
			lum.brokerPin = brokerPin;
			lum.locked = locked;
		}
	}
}
