using com.bravoro.zendetro.message;

namespace VeldeVo.FX.Processors.Dialog
{
    /// <summary>
    /// Codes of the PFSX dealing-dialog messages, as the order dialogs switch on them. Where the
    /// core's Message.CODE_* or a processor of PFSFXMsgDecoder names the code, it is used; the
    /// last five appear in no message of the tree and take codes no other message uses.
    /// </summary>
    internal static class MessageType
    {
        internal const int MSG_CODE_PROPOSE_PRICE = Message.CODE_PROPOSEPRICE;
        internal const int MSG_CODE_DIALOG_CLOSED = Message.CODE_CLOSEDIALOG;
        internal const int MSG_CODE_OPEN_POSITION = Message.CODE_OPENPOSITION;
        internal const int MSG_CODE_CONFIRM_POSITION_CLOSE = Message.CODE_CLOSEPOSITION;
        internal const int MSG_CODE_CONFIRM_ORDER_CREATE = Message.CODE_CONFIRM_ORDER_CREATE;
        internal const int MSG_CODE_CONFIRM_ORDER_EXECUTE = Message.CODE_ORDER_EXECUTE;
        internal const int MSG_CODE_REFUSE_ORDER_CREATE = Message.CODE_REFUSE_ORDER_CREATE;
        internal const int MSG_CODE_REFUSE_ORDER_EXECUTE = Message.CODE_REFUSE_ORDER_EXECUTE;
        internal const int MSG_CODE_WAITING_PRICE = Message.CODE_POSTPONE_ORDER_EXECUTE;
        internal const int MSG_CODE_PROCEEDED_POSITION_CLOSE = Message.CODE_CANCEL_ORDER;
        internal const int MSG_CODE_OPEN_ORDER = Message.CODE_OPENORDER;
        internal const int MSG_CODE_CONFIRM_DIALOG_CANCEL = Message.CODE_CONFIRM_CANCEL_ORDER;
        internal const int MSG_CODE_REMOVED_ORDER = Message.CODE_REMOVE_ORDER;
        internal const int MSG_CODE_REFUSE_ORDER_REMOVE = Message.CODE_REFUSE_CANCEL_ORDER;
        internal const int MSG_CODE_REFUSE_POSITION_CLOSE = 38;
        internal const int MSG_CODE_PROPOSE_VOLUME = 39;
        internal const int MSG_CODE_PLACED_ORDER = 40;
        internal const int MSG_CODE_PROPOSE_VOLUME_REMOVE = 42;
        internal const int MSG_CODE_PLACED_ORDER_REMOVE = 43;
    }
}
