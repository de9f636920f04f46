/*
 * Lists report codes, connection codes at 0 to 2 and order-stream codes from 100 onward, which
 * IQuoteListenerController.SendEventMessage takes. Also declares a parser from XML text to an
 * array of Message objects.
 */
namespace com.bravoro.zendetro.xmlmessage
{
    using com.bravoro.zendetro.commons.connection;
    using com.bravoro.zendetro.message;
    public enum ReportMessageType
    {
        SuccessfulConnect = 0,
        UnSuccessfulConnect = 1,
        Disconnect = 2,
        OrderStreamDisconnected = 100,
        OpenOrderSend = 101,
        CloseOrderSend = 102,
        RemoveOrderSend = 103,
        ReplaceOrderSend = 104,
        GetServerResponce = 105
    }

    public interface IXMLProcessor
    {
        Message[] processXMLMessage(string xmlText);

        object ParentDecoder { get; set; }
    }
}
