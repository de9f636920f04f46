using com.bravoro.zendetro.message;

namespace VeldeVo.PT2.Processors
{
	public class AccountStatusMessageProcessor : IMessageProcessor
	{
		private object parentDecoder;

		public AccountStatusMessageProcessor()
		{
		}

		public object ParentDecoder
		{
			get
			{
				return parentDecoder;
			}

			set
			{
				this.parentDecoder = value;
			}
		}

		public virtual Message[] processMessage(byte[] buffer)
		{
			// The account (its length first, after the code and the frame's length) names the
			// account and its user.
			AccountStatusMessage acctM = new AccountStatusMessage();
			acctM.BstrAccount = acctM.Login = System.Text.Encoding.ASCII.GetString(buffer, 4, buffer[3]);
			Message[] m = new Message[1];
			m[0] = acctM;
			return m;
		}
	}
}
