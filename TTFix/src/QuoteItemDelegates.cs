using com.bravoro.zendetro.message;

namespace TTVendor
{
    /// <summary>
    /// Receive handlers get the protocol message type from com.bravoro.zendetro.message, while
    /// send handlers get a QuickFix.Message.
    /// </summary>
    public delegate void MessageRecieveDelegate(QuoteItem sender, Message msg);
    public delegate void MessageSendDelegate(QuoteItem sender, QuickFix.Message msg);

}
