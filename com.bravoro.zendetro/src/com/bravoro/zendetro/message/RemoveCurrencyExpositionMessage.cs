/*
 * Message carrying one currency string, with its code taken from the
 * CODE_REMOVE_CURRENCYEXPOSITION constant; CopyMessageTo copies only the currency into a target of
 * the same type.
 */
namespace com.bravoro.zendetro.message
{
	public class RemoveCurrencyExpositionMessage:Message
	{
		private string currency;

		public virtual string Currency
		{
			get
			{
				return currency;
			}
			set
			{
				this.currency = value;
			}
		}

		public RemoveCurrencyExpositionMessage()
		{
			Code = CODE_REMOVE_CURRENCYEXPOSITION;
		}
	
		public override void CopyMessageTo(Message msg)
		{
			RemoveCurrencyExpositionMessage outMsg;
			outMsg = (RemoveCurrencyExpositionMessage) msg;
			outMsg.currency = currency;
		}

	}
}
