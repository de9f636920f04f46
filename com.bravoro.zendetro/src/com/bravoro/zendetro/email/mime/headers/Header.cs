/*
 * Base for MIME header types. It keeps a name, the raw body, comments and a parameter dictionary,
 * and subclasses supply Parse to read their body. The static Decode and Encode convert a single
 * encoded word of the form =?charset?b-or-q?text?= to and from text, using the Base64 or
 * Quoted-Printable encoder from MessageBodyEncoding. Subclasses use AddParameter and
 * GetParametersAsString to build and print their name=value list.
 */
using System;

namespace com.bravoro.zendetro.email.mime.headers
{
	[Serializable]
	public abstract class Header
	{
		public const char HEADER_SPERATOR = ':';
		public const char PARAMETER_SEPRATOR = ';';

		private string _name;
		private string _body;
		private string _comments;
		public abstract void Parse();
		/// <summary>
		/// Each instance gets its own dictionary. StringDictionary stores keys in lower case, so
		/// lookups ignore case and printed keys come out lower case.
		/// </summary>
		private System.Collections.Specialized.StringDictionary _parameters =  new  System.Collections.Specialized.StringDictionary();
		
		/// <summary>
		/// Only an empty name throws; a null name passes this check. The two-argument constructor
		/// checks nothing.
		/// </summary>
		public Header(string headerName)
		{
			if(headerName == string.Empty)
			{
				throw new System.ArgumentNullException();
			}
			_name = headerName;
		}

		public Header(string headerName,string headerBody)
		{
			_name = headerName;
			_body = headerBody;
		}
		public string HeaderBody
		{
			get{return _body;}
		}
		public string HeaderName
		{
			get{return _name;}
		}
		public string Comments
		{
			get
			{
				return _comments;
			}
			set
			{
				_comments = value;
			}
		}
		public System.Collections.Specialized.StringDictionary Parameters
		{
			get
			{
				return _parameters;
			}
			set
			{
				_parameters = value;
			}
		}
		protected internal void SetHeaderBody(string bodyData)
		{
			_body = bodyData;
		}
		public override string ToString()
		{
			return string.Format("{0} : {1}" , _name , _body );
		}




		#region Encoding/Decoding
		/// <summary>
		/// Input that does not start with =? or does not split on ? into exactly five parts is
		/// returned unchanged. Example: =?utf-8?q?abc?= splits into =, utf-8, q, abc and =. Text
		/// around the word, or a second encoded word, adds parts, so such input is returned as it
		/// is. An unknown encoding letter also returns the input.
		/// </summary>
		public static string Decode(string encodedString)
		{
			if( !encodedString.StartsWith("=?") )
			{
				return encodedString;
			}

			char[] delimiter = "?".ToCharArray();
			string[] NameValuePair = encodedString.Split(delimiter);
			if( NameValuePair.Length != 5 )
			{
				return encodedString;
			}


			System.Text.Encoding ourEncoding;
			string decodedString ;
			IEncoder Encoder;
			byte[] encodedValue;

			// A fixed English culture keeps the lower-casing the same whatever the thread's
			// culture is.
			string charset = NameValuePair[1].ToLower(new System.Globalization.CultureInfo("en-Us"));
			switch ( charset )
			{
				case "us-ascii":
					ourEncoding = System.Text.Encoding.ASCII;
					break;

				case "iso-8859-1":
					// Unknown charsets fall back to the system default code page, so results for
					// them depend on the machine.
					ourEncoding = System.Text.Encoding.GetEncoding("iso-8859-1");
					break;

				case "unicodefffe":
					ourEncoding = System.Text.Encoding.BigEndianUnicode;
					break;
				case "utf-16":
					ourEncoding = System.Text.Encoding.Unicode;
					break;

				case "utf-7":
					ourEncoding = System.Text.Encoding.UTF7;
					break;
				case "utf-8":
					ourEncoding = System.Text.Encoding.UTF8;
					break;
				default :
					ourEncoding = System.Text.Encoding.Default;
					break;
			}

			switch( NameValuePair[2].ToLower(new System.Globalization.CultureInfo("en-Us")) )
			{
				case "q":
					// In the q form an underscore stands for a space, so each underscore becomes
					// =20 before quoted-printable decoding.
					Encoder = MessageBodyEncoding.GetInstance().GetEncoder("Quoted-Printable");
					// The encoded text is turned into ASCII bytes before decoding, then the
					// decoded bytes are read back with the target charset.
					encodedValue= Encoder.Decode(System.Text.Encoding.ASCII.GetBytes(NameValuePair[3].Replace("_", "=20")));
					decodedString = ourEncoding.GetString(encodedValue);
					break;
				case "b":
					Encoder = MessageBodyEncoding.GetInstance().GetEncoder("Base64");
					encodedValue=Encoder.Decode(System.Text.Encoding.ASCII.GetBytes(NameValuePair[3]));
					decodedString = ourEncoding.GetString(encodedValue);
					break;
				default :
					return encodedString;
			}

			return decodedString;
		}

		/// <summary>
		/// Writes one encoded word: =?, the encoding's BodyName, ?b? or ?q?, the encoded bytes read
		/// as ASCII, then ?=. A null source encoding means ASCII, and every type other than Base64
		/// takes the quoted-printable branch.
		/// </summary>
		public static string Encode(string stringToEncode , HeaderEncodingType encodingType , System.Text.Encoding sourceEncoding )
		{
			if(sourceEncoding == null )
			{
				sourceEncoding = System.Text.Encoding.ASCII;
			}

			System.Text.StringBuilder  encoder = new  System.Text.StringBuilder ();
			IEncoder MessageEncoder;
			byte[] encodedBytes ;

			encoder.Append("=?");
			encoder.Append(sourceEncoding.BodyName);

			if(encodingType == HeaderEncodingType.Base64 )
			{
				MessageEncoder = MessageBodyEncoding.GetInstance().GetEncoder("Base64");
				encoder.Append("?b?");
				encodedBytes = MessageEncoder.Encode( sourceEncoding.GetBytes(stringToEncode) );
				encoder.Append( System.Text.Encoding.ASCII.GetString(encodedBytes) );
			}
			else
			{
				MessageEncoder = MessageBodyEncoding.GetInstance().GetEncoder("Quoted-Printable");
				encoder.Append("?q?");
				encodedBytes = MessageEncoder.Encode( sourceEncoding.GetBytes(stringToEncode) );
				encoder.Append( System.Text.Encoding.ASCII.GetString(encodedBytes) );
			}
			encoder.Append("?=");
			return encoder.ToString(); 
		}

		#endregion

		#region Parameter_Stuff
		/// <summary>
		/// Replaces the value when the key already exists, so a repeated key never throws here,
		/// unlike a direct Add on Parameters.
		/// </summary>
		public void AddParameter(string key , string parameterValue)
		{
			if(Parameters.ContainsKey(key))
			{
				Parameters[key] = parameterValue;
				return;
			}
			Parameters.Add(key,parameterValue);
		}
		/// <summary>
		/// Example: two parameters give k1=v1;, a line break and tab, then k2=v2, with no trailing
		/// separator. Values are written as stored, without quoting. Key order follows the
		/// dictionary's enumeration, not insertion order.
		/// </summary>
		public string GetParametersAsString()
		{
			System.Text.StringBuilder builder = new System.Text.StringBuilder();
			if(this.Parameters!=null && this.Parameters.Count > 0)
			{
				int nCount = 0;
				foreach( string key in this.Parameters.Keys)
				{
					if(nCount > 0)
					{
						builder.Append(';');
						builder.Append("\r\n\t");
					}
					builder.Append(key);
					builder.Append("=");
					builder.Append(this.Parameters[key]);
					nCount++;
				}
			}
			return builder.ToString();
		}
		#endregion
		
	}
}
