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
			// The buffer is not read; every call yields one empty account status message.
			AccountStatusMessage acctM = new AccountStatusMessage();
			Message[] m = new Message[1];
			m[0] = acctM;
			return m;
		}
	}
}
