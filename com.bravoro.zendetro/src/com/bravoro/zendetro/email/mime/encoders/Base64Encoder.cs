/*
 * Converts between raw bytes and Base64 text for MIME bodies, producing line-broken output when
 * encoding.
 */
namespace com.bravoro.zendetro.email.mime.encoders
{
	using System;
	using System.Text;
	
	[Serializable]
	public class Base64Encoder : IEncoder
	{	
		public Base64Encoder()
		{
		}

		public byte[] Encode( byte[] data )
		{
			StringBuilder dataBuilder = new StringBuilder();
			string resultStr;
			// InsertLineBreaks wraps the output every 76 characters, as MIME bodies expect.
			resultStr =Convert.ToBase64String(data, Base64FormattingOptions.InsertLineBreaks);
			return Encoding.Default.GetBytes( resultStr );
		}

		public byte[] Decode(byte[] data)
		{
			try
			{
				StringBuilder dataBuilder = new StringBuilder();
				for(int i = 0 ; i < data.Length ; i++)
				{
					// Keeps only Base64 alphabet characters and '=' padding, so line breaks and
					// other bytes are dropped before decoding.
					if( ( data[i] >= (byte)'/' && data[i] <= (byte)'9' ) ||
						( data[i] >= (byte)'A' && data[i] <= (byte)'Z' ) ||
						( data[i] >= (byte)'a' && data[i] <= (byte)'z' ) ||
						data[i] == '=' || data[i]=='+')
						dataBuilder.Append((char)data[i]);
				}
				string base64Str = dataBuilder.ToString();
				return Convert.FromBase64String(base64Str);
			}
			catch(Exception exp)
			{
				Console.WriteLine(exp.Message);
			}
			// On any decoding exception the message is written to the console and the input bytes
			// come back unchanged.
			return data;
		}

		public string EncodingName
		{
			get { return "Base64"; }
		}
	}
}
