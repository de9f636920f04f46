/*
 * Decodes a PT2 instrument frame into one InstrumentMessage by walking a cursor from byte 3: two
 * length-prefixed strings, four 4-byte fields, then flags and margins when enough bytes remain.
 * Unlike the FX processor of the same name, it writes nothing into the decoder's maps.
 */
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.commons.connection;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.util;
using VeldeVo;
using VeldeVo.PT2.Processors;

namespace VeldeVo.PT2.Processors
{
    public class InstrumentMessageProcessor : IMessageProcessor
    {
        private object parentDecoder;

		public object ParentDecoder
		{
			set
			{
				parentDecoder = value;
			}
			get
			{
				return parentDecoder;
			}            
		}

	    public virtual Message[] processMessage(byte[] buffer)
		{
            // Search first offset
            int offs = 3;
            InstrumentMessage result = new InstrumentMessage();
            // Name
            int len = buffer[offs++];
            string str = "";
            // The loop stops at the buffer end even if the length byte claims more characters.
            for (int i = 0; i < len && offs < buffer.Length; i++) str += (char)buffer[offs++];
            result.Name = str;
            // Desciption
            len = buffer[offs++];
            str = "";
            for (int i = 0; i < len && offs < buffer.Length; i++) str += (char)buffer[offs++];
            result.Descr = str;
            int int_data = 0;
            float float_data = 0;
            unsafe
            {
                // TypeId
                for (int i = 0; i < 4; i++) ((byte*)&int_data)[i] = buffer[offs++];
                result.TypeId = (byte)int_data;
                // LotSize
                for (int i = 0; i < 4; i++) ((byte*)&int_data)[i] = buffer[offs++];
                result.LotSize = int_data;
                // PointSize
                for (int i = 0; i < 4; i++) ((byte*)&float_data)[i] = buffer[offs++];
                result.PointSize = float_data;
                // Precision
                for (int i = 0; i < 4; i++) ((byte*)&int_data)[i] = buffer[offs++];
                result.Precision = (byte)int_data;
            }
            // The two flag bytes are read only when at least two bytes remain, and any nonzero
            // byte means true.
            if (buffer.Length > offs + 1)
            {
                result.AllowSpot = !(buffer[offs++] == 0);
                result.AllowOptions = !(buffer[offs++] == 0);
            }
            // Init Call/Stop margin
            if(buffer.Length >= offs + 12)
            {
                unsafe
                {
                    for (int i = 0; i < 4; i++) ((byte*)&int_data)[i] = buffer[offs++];
                    result.CalculateMarginType = (byte)int_data;
                    for (int i = 0; i < 4; i++) ((byte*)&float_data)[i] = buffer[offs++];
                    result.InitMarginCallSize = float_data;                    
                    for (int i = 0; i < 4; i++) ((byte*)&float_data)[i] = buffer[offs++];
                    result.HoldMarginCallSize = float_data;
                }
            }

            Message[] messages = new Message[1];
            messages[0] = result;
            return messages;
		}
	}
}
