/*
 * Parses the binary messages of the Prinobex feed: a 30-byte header and 7-byte field records, read
 * from a byte array with BitConverter in the machine's byte order. GarlavioMessage pairs one
 * header with its field array. Each field holds an id, a type code and four value bytes. Numeric
 * types keep their value in those bytes. For type codes 10, 11, 12 and 13, the four bytes are a
 * 32-bit address in process memory, which the unsafe helpers or TickerApi dereference, so that
 * memory must still be valid while a field is built.
 */
using System;
using System.Text;

namespace QuateNor
{
	/// <summary>
	/// Represents prinobex native message structure
	/// </summary>
	public class GarlavioMessage
	{
        private TfMessageHeader _header;        
        /// <summary>
        /// Holds the array passed in, not a copy; PrinobexHelper.GetFieldValue scans it by field
        /// id.
        /// </summary>
        private TfMessageField[] _thail;

		public TfMessageHeader Header { get { return _header; }}
		public TfMessageField[] Thail { get { return _thail; }}

		public GarlavioMessage(TfMessageHeader header, TfMessageField[] thail)
		{
            _header = header;
            _thail = thail;
		}		
	}



	// header of the message
    // size 30 bytes  
	public struct TfMessageHeader
	{
        /// <summary>
        /// Sum of the parsed parts: 2 (message type) + 2 (security type) + 1 + 1 + 4 (field count)
        /// + 20 (symbol) = 30.
        /// </summary>
        public const int SIZE_IN_BYTES = 30;

		// values
		private ushort _msgType;
		private ushort _securityType;
		private byte _excahnge;
		private byte _marketCenter;
		private int _fieldCount;
		// string
		private StringBuilder _symbol;
		
		public System.UInt16 nMessageType { get { return _msgType; }} 
		public System.UInt16 nSecurityType { get { return _securityType; }} 
		public System.Byte bExchange  { get { return _excahnge; }} 
        public System.Byte bMarketCenter { get { return _marketCenter; }} 
        public int iFieldCount { get { return _fieldCount; }} 
		public string cSymbol { get { return _symbol.ToString(); }}             
              
        /// <summary>
        /// Reads 30 bytes from index onward; bufer must hold at least index + 30 bytes, or
        /// BitConverter or the indexer throws.
        /// </summary>
        public TfMessageHeader(byte[] bufer, int index)
        {
            _msgType = 0;
            _securityType = 0;
            _excahnge = 0;
            _marketCenter = 0;
            _fieldCount = 0;
            _msgType=BitConverter.ToUInt16(bufer,index);
            index+=2;
            _securityType=BitConverter.ToUInt16(bufer,index);
            index+=2;
            _excahnge=bufer[index];
            index+=1;
            _marketCenter=bufer[index];
            index+=1;
            _fieldCount=BitConverter.ToInt32(bufer,index);
            index+=sizeof(int);
            // Capacity and maximum capacity are both 20, matching the 20-byte symbol area.
            _symbol=new StringBuilder(20,20);
            // Each byte becomes one char with no encoding and no trimming, so any trailing zero
            // bytes stay in cSymbol.
            for (int i=0; i<20;i++)
                _symbol.Append((char)bufer[index++]);
        }		
	}	


	// header of each field in the body of message prinobex native. 
    // size 7 bytes
    // IMPORTANT!! DON'T Change <class name>.SIZE_IN_BYTES if you have to change structure then
    //              change size manilly required. Otherwise you will get a winderfully cool bug
	public struct TfMessageField
	{
        /// <summary>
        /// 2 bytes of id + 1 byte of type code + 4 value bytes.
        /// </summary>
        public const int SIZE_IN_BYTES = 7;

		// values
		ushort _fieldId;
		/// <summary>
		/// Type code that picks how the four value bytes are read in the constructor.
		/// </summary>
		byte _cType_FieldValue;

		// variable length value
		// contains the one of the primitives
		object _fieldValue;
		
		public System.UInt16 nFieldId { get { return _fieldId; }}
		public System.Byte bValueType { get { return _cType_FieldValue; }} 
		public object TfValue { get { return _fieldValue; }}

        /// <summary>
        /// Reads eight bytes at ptr as a double; ptr is built from the 32-bit address in a type-10
        /// field.
        /// </summary>
        public static unsafe double GetDouble(IntPtr ptr)
        {
            return *(double*)ptr.ToPointer();
        }

        /// <summary>
        /// Walks a zero-terminated byte string at ptr, one byte per char, and appends '\n' after
        /// the last char, so an empty native string yields "\n".
        /// </summary>
        public static unsafe string GetString(IntPtr ptr)
        {
            byte* tempPtr = (byte*)ptr.ToPointer();
            // Initial capacity only; longer strings make the builder grow.
            StringBuilder builder = new StringBuilder(20000);
            // Example: byte 65 stays 'A', while byte 200 becomes char code 1048 (200 + 848).
            while(*tempPtr != 0)
            {
                // characters above 128 are shifted by 848 to get the Cyrillic letters
                char character = Convert.ToChar((*tempPtr > 128) ? (848 + *tempPtr) : (*tempPtr));
                builder.Append(character);
                tempPtr = tempPtr + 1;
            }
            // This trailing line break lets PrinobexAdvise.Caption stop at the end of a caption
            // string that Advise.Prepare appends to Text.
            builder.Append('\n');
            return builder.ToString();
        }

        /// <summary>
        /// Reads a block with a length prefix: a 2-byte length in machine order, then that many
        /// bytes, copied into a new byte[] returned through array. On a little-endian machine,
        /// bytes 03 00 41 42 43 give {0x41, 0x42, 0x43}, and a zero length gives an empty array.
        /// </summary>
        public static unsafe void GetBinaryData(IntPtr ptr, out object array)
        {
            byte* tempPtr = (byte*)ptr.ToPointer();
            int len;            
            len = BitConverter.ToUInt16( new byte[2]{*tempPtr, *(tempPtr+1)},0);
            array = new byte[len];
            tempPtr = tempPtr+2;
            for (int i = 0; i < len; i++ )
            {
                ((byte[])array)[i] = *(tempPtr++);
            }
        }

        /// <summary>
        /// The value starts at index + 3, because sizeof(byte) + sizeof(char) is 1 + 2 in C#. This
        /// skips the 2-byte id and the 1-byte type code. Codes 1 and 2 read one value byte, codes 3
        /// and 4 read two, and the rest read four.
        /// </summary>
        public TfMessageField(byte[] bufer, int index)
        {
            _fieldId=BitConverter.ToUInt16(bufer,index);
            _cType_FieldValue=bufer[index+sizeof(ushort)];
            switch (_cType_FieldValue)
            {
                case 1: // char
                    // The byte converts directly to a char, so 65 gives 'A'.
                    _fieldValue=Convert.ToChar(bufer[index+sizeof(byte)+sizeof(char)]);
                    break;
                case 2: // byte
                    _fieldValue=(byte)bufer[index+sizeof(byte)+sizeof(char)];
                    break;
                case 3: // int16
                    _fieldValue=BitConverter.ToInt16(bufer,index+sizeof(byte)+sizeof(char));
                    break;
                case 4: // uint16
                    _fieldValue=BitConverter.ToUInt16(bufer,index+sizeof(byte)+sizeof(char));
                    break;
                case 5: // int32
                    _fieldValue=BitConverter.ToInt32(bufer,index+sizeof(byte)+sizeof(char));
                    break;
                case 6: // uint32
                    _fieldValue=BitConverter.ToUInt32(bufer,index+sizeof(byte)+sizeof(char));
                    break;
                // Codes 7 and 8 are read as 32-bit values, the same as codes 5 and 6.
                case 7: // long32
                    _fieldValue=BitConverter.ToInt32(bufer,index+sizeof(byte)+sizeof(char));
                    break;
                case 8: // ulong32
                    _fieldValue=BitConverter.ToUInt32(bufer,index+sizeof(byte)+sizeof(char));
                    break;
                case 9: // float
                    _fieldValue=BitConverter.ToSingle(bufer,index+sizeof(byte)+sizeof(char));
                    break;
                case 10: // double
                    // The four value bytes hold an address, not the double itself; GetDouble
                    // dereferences it.
                    IntPtr pntr = new IntPtr(BitConverter.ToInt32(bufer,index+sizeof(byte)+sizeof(char)));
                    _fieldValue = GetDouble(pntr);
                    break;
                case 12: // fraction
                    try
                    {
                        // Address of a native fraction value, which TickerApi.TApiFracToDouble
                        // receives by ref.
                        uint fresultptr= BitConverter.ToUInt32(bufer,index+sizeof(byte)+sizeof(char));
                        IntPtr frptr = new IntPtr(fresultptr);
                        _fieldValue = TickerApi.TApiFracToDouble(ref frptr);
                    }
                    catch (System.OverflowException)
                    {
                        // An OverflowException anywhere in this block stores 0.0 instead of
                        // letting the field constructor fail.
                        _fieldValue = 0.0;
                    }
                    break;
                case 11: // string
                    _fieldValue = GetString(new IntPtr(BitConverter.ToInt32(bufer, index + sizeof(byte) + sizeof(char))));
                    break;
                case 13: // binary
                    GetBinaryData(new IntPtr(BitConverter.ToInt32(bufer, index + sizeof(byte) + sizeof(char))), out _fieldValue);
                    break;
                default : 
                    // Unknown codes, 0 included, leave TfValue null; Advise tests bValueType
                    // before casting.
                    _fieldValue = null;
                    break; 
            }
           
        }
    }
}
