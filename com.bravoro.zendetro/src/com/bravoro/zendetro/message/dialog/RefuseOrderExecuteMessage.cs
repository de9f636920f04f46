/*
 * An OrderExecuteMessage whose Code is set to 24 on creation.
 */
namespace com.bravoro.zendetro.message.dialog
{
    public class RefuseOrderExecuteMessage : OrderExecuteMessage
	{
		public RefuseOrderExecuteMessage()
		{
            Code = 24;
		}
	}
}
