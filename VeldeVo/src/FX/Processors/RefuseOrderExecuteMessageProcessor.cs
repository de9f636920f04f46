/*
 * Takes all its processing from OrderDialogMessageProcessor and only supplies
 * CODE_REFUSE_ORDER_EXECUTE as its message code.
 */
using System;

namespace VeldeVo.FX.Processors
{
    public class RefuseOrderExecuteMessageProcessor : OrderDialogMessageProcessor
    {
        public RefuseOrderExecuteMessageProcessor(Object parentDecoder) : base(parentDecoder)
        {
        }

        public override int MessageCode { get { return com.bravoro.zendetro.message.Message.CODE_REFUSE_ORDER_EXECUTE; } }
    }
}
