/*
 * Reuses the base class's order-dialog decoding and changes only the message code it reports:
 * refuse order create.
 */
using VeldeVo.FX.Processors;

namespace VeldeVo.FX.Processors
{
	public class RefuseOrderCreateMessageProcessor : OrderDialogMessageProcessor
	{
		public RefuseOrderCreateMessageProcessor(object parentDecoder) : base(parentDecoder)
		{}
		public override int MessageCode {
			get {
				return com.bravoro.zendetro.message.Message.CODE_REFUSE_ORDER_CREATE;
			}
		}
	}
}
