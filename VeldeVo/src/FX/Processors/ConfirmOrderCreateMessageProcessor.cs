/*
 * Reuses the inherited order dialog decoding unchanged and only reports the confirm-order-create
 * message code, so the same parsing serves this message type.
 */
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.message.dialog;
using com.bravoro.zendetro.util;

namespace VeldeVo.FX.Processors
{
  public class ConfirmOrderCreateMessageProcessor : OrderDialogMessageProcessor
   {
     public ConfirmOrderCreateMessageProcessor( object parentDecoder )
         : base(parentDecoder)
      {
      }

      public override int MessageCode
      {
         get { return Message.CODE_CONFIRM_ORDER_CREATE; }
      }
  }
}
