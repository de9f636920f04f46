/*
 * OrderExecuteMessage variant that differs only by setting Code 20 after the base constructor
 * runs.
 */
namespace com.bravoro.zendetro.message.dialog
{
    public class ConfirmOrderExecuteMessage : OrderExecuteMessage
    {
        public ConfirmOrderExecuteMessage()
            : base()
        {
            Code = 20;
        }
    }
}
