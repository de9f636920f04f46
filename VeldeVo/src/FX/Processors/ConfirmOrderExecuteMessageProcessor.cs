/*
 * Specialises OrderDialogMessageProcessor only by reporting CODE_ORDER_EXECUTE as its message
 * code. The constructor passes the parent decoder straight to the base.
 */
using com.bravoro.zendetro.commons.connection;

namespace VeldeVo.FX.Processors
{
    public class ConfirmOrderExecuteMessageProcessor:OrderDialogMessageProcessor
    {
        public ConfirmOrderExecuteMessageProcessor(object parentDecoder) : base(parentDecoder)
        {
        }

        #region IMessageProcessor Members

        public override int MessageCode
        {
            get { return com.bravoro.zendetro.message.Message.CODE_ORDER_EXECUTE; }
        }

        #endregion
    }
}
