/*
 * Registers the order-dialog message processor under the postpone-order-execute message code,
 * reusing all decoding from `OrderDialogMessageProcessor`.
 */
using System;
using com.bravoro.zendetro.message;

namespace VeldeVo.FX.Processors
{
    public class PostponeOrderExecuteMessageProcessor : OrderDialogMessageProcessor, IMessageProcessor
    {
        public PostponeOrderExecuteMessageProcessor(Object parentDecoder) : base(parentDecoder) {}

        public override int MessageCode
        {
            get
            {
                return Message.CODE_POSTPONE_ORDER_EXECUTE;
            }
        }
    }
}
