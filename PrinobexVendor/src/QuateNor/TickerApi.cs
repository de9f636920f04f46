using System;
using System.Runtime.InteropServices;

namespace QuateNor
{
  /// <summary>
  /// Field order here matches the byte order that ToByteArray writes; it is not used for
  /// marshalling directly.
  /// </summary>
  public struct TfCApiSymbolRequest
  {
    public UInt16           nSecurityType;
    public Byte             bExchangeId;
    public Byte             bMarketCenter;
    public string           csSymbol;
    public UInt32           dwFlags;
    
    public Byte[] ToByteArray()
    {
      // Fixed 28-byte layout: 2 bytes security type, 1 exchange id, 1 market center, 20 symbol
      // bytes, 4 flags (2+1+1+20+4 = 28).
      Byte[] blob = new Byte[28];
      int pos = 0;
      UInt16 field1 = nSecurityType;
      unsafe
      {
        // Copies the raw in-memory bytes, so the byte order is that of the running machine.
        UInt16 *p1 = &field1;
        for (int i = 0; i < 2; i++)
          blob[pos++] = ((Byte*)p1)[i];
      }

      blob[pos++] = bExchangeId;
      blob[pos++] = bMarketCenter;
      // Copy symbol name, zero padd if necessary
      int pstart = pos;
      
      // Each char is cut to its low byte, so characters above 0xFF lose their high bits; names
      // longer than 20 characters are truncated.
      for (int i = 0; i < csSymbol.Length && i < 20; i++)
        blob[pos++] = (Byte) csSymbol[i];

      // Always skips the full 20-byte slot; unused bytes stay zero from array allocation, so the
      // flags land at offset 24 whatever the symbol length.
      pos = pstart + 20;

      UInt32 field2 = dwFlags;
      unsafe
      {
        UInt32 *p2 = &field2;
        for (int i = 0; i < 4; i++)
          blob[pos++] = ((Byte*)p2)[i];
      }
      
      return blob;
    }
  }
  // Class to wrap up API calls. Make sure it is called by the dll TickerApi.dll
  public sealed class TickerApi
  {
       /*****************************************************************
        * Prinobex Ticker API. See reference guide for more details.
        * int TApiInitialize( int nMaxBufSize );
        *
        * Initializes the API and allocates specified buffer size
        * to hold data. nMaxBufSize defines how many data records can be hold simultaneously in a buffer.
        * If return value is other the 0 then initialization was a success, otherwise
        * it is a failure (see TApiShutDown)
        *
        ***********/

        [DllImport("TickerApi.dll")]
        public static extern int TApiInitialize( int  nMaxBufSize);

        /*****************************************************************
        * Prinobex Ticker API. See reference guide for more details.
        * void TApiShutDown();
        *
        * Shuts the API what opens TCP connection and frees all previously
        * allocated memeory.
        *
        ***********/
        [DllImport("TickerApi.dll")]
        public static extern void TApiShutDown();

       /*****************************************************************
        * Prinobex Ticker API. See reference guide for more details.
        *  int TApiReadRecord( PBYTE pBuffer );
        * Reads one record. If non zero data have
        * been retrieved from the stream, otherwise the function returns 0.
        * Function will block in there is stil data record in the buffer.
        *
        ***********/
        [DllImport("TickerApi.dll")]
        public static extern int TApiReadRecord( Byte[] pBuffer );

       /*****************************************************************
        * Prinobex Ticker API. See reference guide for more details.
        *  int TApiConvertRecord( PBYTE pDest, const PBYTE pSource, int nSize )
        *
        * Convets 'nSize' bytes of variable lenght record to a void buffer
        * 'src'. The buffer must be accessible.
        *
        * Parameters:
        *   pDest   - Pointer to a buffer where teh function will output new data.
        *   pSoruce - Pointer to a static buffer with teh data
        *   nSize   - Number of bytes to read from pSource
        *
        * Return value:
        *   Function returns number of bytes read from 'nSize'
        *
        ***********/
       [DllImport("TickerApi.dll")]
       public static extern int TApiConvertRecord([Out]
                                                  Byte[] pDest, 
                                                  [In]
                                                  Byte[] pSource, 
                                                  int nSize );
      /// <summary>
      /// Returns int; as with TApiReadRecord, the meaning of the value comes from the native
      /// library.
      /// </summary>
      [DllImport("TickerApi.dll")]
       public static extern int TApiReadAndDropRecord();
       /// <summary>
       /// A string return is marshalled by the runtime, which frees the returned native pointer
       /// with the COM allocator; the native side must allocate it to match.
       /// </summary>
       [DllImport("TickerApi.dll")]
       public static extern string TApiGetVersion();
       [DllImport("TickerApi.dll")]
       public static extern string TApiGetEag2TfVersion();
       [DllImport("TickerApi.dll")]
       public static extern string TApiGetFeedServerVersion();
       [DllImport("TickerApi.dll")]
       public static extern string TApiGetRpcVersion();     
       [DllImport("TickerApi.dll")]
       public static extern void TApiSaveDataToFile( int saveData, string name );    
       [DllImport("TickerApi.dll")]
       public static extern int TApiEmulateFeedServer( string name );
       [DllImport("TickerApi.dll")]
       public static extern int TApiRealtimeFeedServer();
       [DllImport("TickerApi.dll")]
       public static extern void TApiSetReadDelay( UInt32 delay );
       /// <summary>
       /// Passes the address of the IntPtr, unlike TApiFracToDenom and TApiFracToNumerator, which
       /// pass the IntPtr value itself.
       /// </summary>
       [DllImport("TickerApi.dll")]
       public static extern  double TApiFracToDouble( ref IntPtr v );
       [DllImport("TickerApi.dll")]
       public static extern int TApiFracToDenom( IntPtr v );
       [DllImport("TickerApi.dll")]
       public static extern int TApiFracToNumerator( IntPtr v );
       [DllImport("TickerApi.dll")]
       public static extern void TApiSetMarketFlag( int market, int flag );
       [DllImport("TickerApi.dll")]
       public static extern void TApiSetNewsFlag( int source, int flag );
       [DllImport("TickerApi.dll")]
       public static extern void TApiSetMessageFlag( int msg, int flag );
       [DllImport("TickerApi.dll")]
       public static extern void TApiSetSecurityFlag( int sec, int flag );
       [DllImport("TickerApi.dll")]
       public static extern void TApiSetFieldFlag( int field, int flag );
       /// <summary>
       /// LPStruct passes a pointer to the marshalled TfField, so the native side receives an
       /// address, not the struct by value.
       /// </summary>
       [DllImport("TickerApi.dll")]
       public static extern int TApiFieldToLong( 
                                                [In, MarshalAs(UnmanagedType.LPStruct)]
                                                 TfField f );
       [DllImport("TickerApi.dll")]
       public static extern  float TApiFieldToFloat( 
                                                    [In, MarshalAs(UnmanagedType.LPStruct)]
                                                     TfField f );
       [DllImport("TickerApi.dll")]
       public static extern double TApiFieldToDouble( 
                                                     [In, MarshalAs( UnmanagedType.LPStruct)]
                                                     TfField f );                                                        
       [DllImport("TickerApi.dll")]                                                       
       public static extern int TApiSendCommand( string szCommand );

       [DllImport("TickerApi.dll")]
       public static extern  int CApiInitialize( int nMaxBufSize );
       [DllImport("TickerApi.dll")]
       public static extern void CApiShutDown();
       /// <summary>
       /// The request is passed as a plain int, not as the bytes from
       /// TfCApiSymbolRequest.ToByteArray.
       /// </summary>
       [DllImport("TickerApi.dll")]
       public static extern void CApiSymbolRequest( int pRequest );
       /// <summary>
       /// Strings are marshalled with the default ANSI conversion for DllImport.
       /// </summary>
       [DllImport("TickerApi.dll")]
       public static extern  int SApiInitialize( string szAccount,
                                     string szPassword,
                                     string szIPAddress,
                                      int nPort,
                                      int nMaxBufSize);
       [DllImport("TickerApi.dll")]
       public static extern void SApiShutDown(); 
  }

 /****
 * This type is used to obbtain names of security types.
 *****/
 public class SecurityType
  {
  		private UInt16		code;
  		/// <summary>
  		/// Starts as an empty string, but the constructor overwrites it with whatever is passed,
  		/// including null.
  		/// </summary>
  		private String		name = "";

        public UInt16 Code
        {
        	get { return code; }
        }

		public String Name
		{
			get { return name; }
		}

		public override String ToString()
		{
			// Trailing space is part of the output text.
			return String.Format("Security type code {0} name {1} ", code, name);
		}

    	public SecurityType (UInt16 code, String name)
    	    {
		        this.code = code;
		        this.name = name;
    	    }
    };
 	/// <summary>
 	/// Explicit values are kept so the numbers stay stable if members are reordered or added.
 	/// </summary>
 	public enum Encoding
    {
           enNoEncoding = 0,
           enKOI8R      = 1,
           enCP866      = 2,
           enCP1251     = 3
	};

  /// <summary>
  /// Used as an LPStruct argument, so its marshalled layout is what the native field functions
  /// read.
  /// </summary>
  public struct TfField
  {
       public UInt16        nFieldId;
       public Byte          bValueType;
       /// <summary>
       /// Marshalled inline as a fixed array of SizeConst bytes.
       /// </summary>
       [ MarshalAs( UnmanagedType.ByValArray, SizeConst = 4) ]
       public Byte[]        bMarketCenter;
  };

  /// <summary>
  /// Callback type taking an untyped payload; receivers must cast it themselves.
  /// </summary>
  public delegate void TickerEvent(Object what );
}
