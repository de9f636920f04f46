/*
 * Decodes a binary price request into a PriceRequestMessage. Fixed fields are read at offset plus
 * FOffset, the buy/sell value is mapped to the standard convention, and an optional
 * length-prefixed market string may follow the fixed block.
 */
using com.bravoro.zendetro.message.dialog;
using com.bravoro.zendetro.util;

namespace VeldeVo.FX.Processors
{
    public class PriceRequestMessageProcessor : FXProcessor
    {
        public PriceRequestMessageProcessor(object parentDecoder) : base(parentDecoder)
        {
        }

        public override com.bravoro.zendetro.message.Message[] processMessage(byte[] data)
        {
            PriceRequestMessage ret = new PriceRequestMessage();
            // offset is relative to FOffset until it is rebased below; the fixed block is 33 bytes
            // (4+4+4+1+4+4+4+4+4).
            int offset = 0;
            ret.DialogId = ConvertUtil.convertBytesToInt(data, offset + FOffset);
            offset += 4;
            ret.OrderId = ConvertUtil.convertBytesToInt(data, offset + FOffset).ToString();
            offset += 4;
            ret.Pin = ConvertUtil.convertBytesToInt(data, offset + FOffset).ToString();
            offset += 4;
            ret.Symbol = ((IMsgDecoder)ParentDecoder).GetSymbolById(data[offset + FOffset]);
            offset++;
            ret.Amount = ConvertUtil.convertBytesToFloat(data, offset + FOffset);
            offset += 4;
            ret.Type = ConvertUtil.convertBytesToInt(data, offset + FOffset);
            offset += 4;
            ret.OperationType = ConvertUtil.convertBytesToInt(data, offset + FOffset);
            // The raw buy/sell code is read first and then replaced by its standard equivalent, so
            // the stored value never keeps the wire form.
            ret.OperationType = Dialog.OrderDialog.BuySellFromFXToStd(ret.OperationType);
            offset += 4;
            ret.BoundToOrderId = ConvertUtil.convertBytesToInt(data, offset + FOffset).ToString();
            offset += 4;
            ret.special = ConvertUtil.convertBytesToInt(data, offset + FOffset);
            offset += 4;
            // From here offset is absolute into data and points just past the fixed fields, e.g.
            // FOffset 2 gives 35.
            offset += FOffset;
            if (offset < data.Length)
            {
                int strLen = data[offset++];
                // The length byte is clamped to the bytes actually left, so a short buffer yields
                // a shorter string rather than reading past the end; each byte becomes one char.
                if (strLen > data.Length - offset)
                {
                    strLen = data.Length - offset;
                }
                string strData = "";
                for (int i = 0; i < strLen; i++)
                {
                    strData += (char)data[offset++];
                }
                ret.BstrMarket = strData;
            }else if (offset > data.Length)
            {
                int symbId = ConvertUtil.convertBytesToInt(data, offset);
                ret.Symbol = ((IMsgDecoder) ParentDecoder).GetSymbolById(symbId);
            }
            return new com.bravoro.zendetro.message.Message[] {ret};
        }
    }
}
