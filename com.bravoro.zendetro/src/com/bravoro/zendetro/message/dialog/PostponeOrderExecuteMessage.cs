/*
 * Same as OrderExecuteMessage except that Code is set to 25.
 */
namespace com.bravoro.zendetro.message.dialog
{
	public class PostponeOrderExecuteMessage:OrderExecuteMessage
	{
		public PostponeOrderExecuteMessage():base()
		{
			Code = 25;
		}
	}
}
