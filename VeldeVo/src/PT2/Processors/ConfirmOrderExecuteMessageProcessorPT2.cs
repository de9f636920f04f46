/*
 * Reuses the order-dialog decoding of OrderDialogMessageProcessor and only reports
 * CODE_CONFIRM_ORDER_EXECUTED as its MessageCode, so that body layout also serves this
 * confirmation code.
 */
using com.bravoro.zendetro.message;
using VeldeVo.FX.Processors;

namespace VeldeVo.PT2.Processors
{
    public class ConfirmOrderExecuteMessageProcessorPT2 : OrderDialogMessageProcessor
    {
        public ConfirmOrderExecuteMessageProcessorPT2(IMsgDecoder parentDecoder) : base(parentDecoder) { }

        public override int MessageCode
        {
            get
            {
                return Message.CODE_CONFIRM_ORDER_EXECUTED;
            }
        }
    }
}
