/*
 * Turns an order-creation XML notification into one CreateMessage. processXMLMessage reads
 * attributes of the garrivik-notify and order elements through ResponseProcessor. It resolves the
 * instrument symbol through the parent decoder and maps FX order-type and buy/sell codes to
 * standard ones. ParentDecoder must hold an IMsgDecoder before processXMLMessage is called.
 */
using System ;
using CommonLib ;
using com.bravoro.zendetro.message;
using VeldeVo;
using FX = VeldeVo.FX;

namespace com.bravoro.zendetro.xmlmessage
{
    public class CreateMessageProcessor : IXMLProcessor
    {
        Object ParentDecoderInternal;
        public CreateMessageProcessor()
        {
        }
        public Object ParentDecoder
        {
            get
            {
                return ParentDecoderInternal;
            }
            set
            {
                ParentDecoderInternal = value;
            }
        }
        virtual public Message[] processXMLMessage(String xmlText)
        {
            CreateMessage orderMessage = new CreateMessage();

            String tempBuff = null;

            //
            //	String need to pass from the request: DialogId
            //

            tempBuff = ResponseProcessor.getAttribute(xmlText, "garrivik-notify", "dialogid");
            // int.Parse throws unless dialogid is a valid integer, and the exception reaches the
            // caller.
            orderMessage.DialogId = int.Parse(tempBuff);

            //
            //	String to return back: OrderId
            //
            orderMessage.OrderId = ResponseProcessor.getAttribute(xmlText, "order", "id");

            //
            //	Order parameters
            //
            orderMessage.Symbol = ResponseProcessor.getAttribute(xmlText, "order", "symbol");

            // bstrMarket is optional: any exception while reading it is swallowed, and BstrMarket
            // keeps its default.
            try
            {
                orderMessage.BstrMarket = ResponseProcessor.getAttribute(xmlText, "order", "bstrMarket");
            }
            catch (Exception)
            {
            }

            //-- this code assign Instrument.Symbol to Order.Symbol
            tempBuff = ResponseProcessor.getAttribute(xmlText, "order", "instrumentid");
            // This overwrites the Symbol read from the symbol attribute, so the name looked up
            // from instrumentid wins.
            orderMessage.Symbol = ((IMsgDecoder)ParentDecoder).GetSymbolById(Int32.Parse(tempBuff));

            // fTemp is shared by amount and price and starts at 0, so an unparsable amount gives
            // Amount 0.
            float fTemp = 0;

            tempBuff = ResponseProcessor.getAttribute(xmlText, "order", "ordertype");
            orderMessage.OrderType = int.Parse(tempBuff);
            // The raw FX order-type code is replaced by its standard equivalent.
            orderMessage.OrderType = FX.Processors.Dialog.OrderDialog.OrderTypeFromFXToStd(orderMessage.OrderType);

            tempBuff = ResponseProcessor.getAttribute(xmlText, "order", "amount");
            Utils.TryParseFloat(tempBuff, ref fTemp);
            orderMessage.Amount = fTemp;

            tempBuff = ResponseProcessor.getAttribute(xmlText, "order", "price");
            // fTemp is reset first, so if the price fails to parse, Price gets 0.
            fTemp = 0;
            Utils.TryParseFloat(tempBuff, ref fTemp);
            orderMessage.Price = fTemp;

            // With an orderid tag, its value becomes OpenOrderId and OperationType is left unset.
            // Otherwise operationtype is parsed and mapped, and OpenOrderId is "-1".
            if (ResponseProcessor.containTag(xmlText, "orderid"))
            {
                orderMessage.OpenOrderId = ResponseProcessor.getTagValue(xmlText, "orderid");
            }
            else
            {
                tempBuff = ResponseProcessor.getAttribute(xmlText, "order", "operationtype");
                orderMessage.OperationType = int.Parse(tempBuff);
                orderMessage.OperationType = FX.Processors.Dialog.OrderDialog.BuySellFromFXToStd(orderMessage.OperationType);

                //
                //	Property to sent back in text: OpenOrderId for market orders.
                //	Must be '-1'
                //
                orderMessage.OpenOrderId = "-1";
            }

            // The result always holds exactly one message.
            return new Message[] { orderMessage };
        }
    }
}
