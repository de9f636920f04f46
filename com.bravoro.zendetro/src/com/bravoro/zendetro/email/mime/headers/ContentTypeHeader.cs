/*
 * Models a MIME Content-Type header as a media type string, a subtype and the base class's
 * Parameters dictionary. Parse splits the raw body into "type/subtype" and name=value pairs, and
 * ToString writes them back with each value quoted on a folded line. Charset and Boundary read and
 * write entries in Parameters and are limited to text, or to multipart and message types. Encoding
 * maps the charset to a .NET Encoding. Changing MediaType clears every parameter; only Text gets a
 * charset back.
 */
using System;
using System.Collections.Specialized;

namespace com.bravoro.zendetro.email.mime.headers
{
	/// <summary>
	/// Summary description for ContentTypeHeader.
	/// </summary>
	[Serializable()]
	public class ContentTypeHeader : Header
	{
        private string mediaType;
        private string subType;

		public ContentTypeHeader() : base("Content-Type")
		{
            // The default is text/plain with charset us-ascii.
            mediaType = "Text";
            subType = "Plain";
			
			// By default we will assign a StringDictionary to parameters with
			// charset = us-ascii
			Parameters = new StringDictionary();
			Parameters.Add("charset", "us-ascii");
		}

        /// <summary>
        /// This constructor sets neither mediaType nor subType; Parse fills them from the stored
        /// body.
        /// </summary>
        internal ContentTypeHeader(string headerBody) : base("Content-Type", headerBody)
        {
        }

        public ContentTypeHeader(MimeMediaType mediaType, string subType) : base("Content-Type")
        {
            this.mediaType = mediaType.ToString();
            this.subType = subType;

            // Text gets a charset and Multipart a fresh boundary; other types start with no
            // parameters.
            if (mediaType == MimeMediaType.Text)
            {
                Parameters.Add("charset", "US-ASCII");
            }

            if (mediaType == MimeMediaType.Multipart)
            {
                Parameters.Add("boundary", GenerateBoundary());
            }
        }

        public ContentTypeHeader(MimeMediaType mediaType, string subType, StringDictionary parameters) : base("Content-Type")
        {
            this.mediaType = mediaType.ToString();
            this.subType = subType;
            Parameters = parameters;
        }

		#region Properties

		public MimeMediaType MediaType
		{
			get
			{
				// Matching ignores case, and any unlisted type such as "model" maps to
				// Application.
				switch(mediaType.ToLower(new System.Globalization.CultureInfo("en-Us"))) 
				{
					case "text":
						return MimeMediaType.Text;
					case "image":
						return MimeMediaType.Image;
					case "audio":
						return MimeMediaType.Audio;
					case "video":
						return MimeMediaType.Video;
					case "multipart":
						return MimeMediaType.Multipart;
					case "message":
						return MimeMediaType.Message;
					default:
						return MimeMediaType.Application;
				}
			}

			set
			{
				switch(value)
				{
					case MimeMediaType.Text:
						mediaType = "Text";
						// The mediaType string changes before Charset is set, so the Charset check
						// sees Text and accepts the value.
						Parameters.Clear();
						Charset = "us-ascii";
						break;

					case MimeMediaType.Application:
						mediaType = "Application";
						Parameters.Clear();
						break;

					case MimeMediaType.Audio:
						mediaType = "Audio";
						Parameters.Clear();
						break;

					case MimeMediaType.Image:
						mediaType = "Image";
						Parameters.Clear();
						break;

					case MimeMediaType.Message:
						mediaType = "Message";
						Parameters.Clear();
						break;

					case MimeMediaType.Multipart:
						mediaType = "Multipart";
						Parameters.Clear();
						break;

					case MimeMediaType.Video:
						mediaType = "Video";
						Parameters.Clear();
						break;
				}
			}
		}

		public string SubType
		{
			get
			{
				return subType;
			}

			set
			{
				subType = value;
			}
		}

		public string Charset
		{
			get
			{
				return Parameters["charset"];
			}

			set
			{
				if (MediaType != MimeMediaType.Text)
				{
					// Setting a charset on a non-text type throws; reading it just returns null
					// when the key is absent.
					throw new System.MethodAccessException(string.Format("{0} cannot have \"charset\" as parameter.", MediaType));
				}

				if (Parameters.ContainsKey("charset"))
				{
					Parameters["charset"] = value;
				}
				else
				{
					Parameters.Add("charset", value);
				}
			}
		}

		public string Boundary
		{
			get
			{
				return Parameters["boundary"];
			}

			set
			{
				if (MediaType != MimeMediaType.Multipart && MediaType != MimeMediaType.Message)
				{
					throw new System.MethodAccessException(string.Format("{0} cannot have \"boundary\" as parameter.", MediaType));
				}

				if (Parameters.ContainsKey("boundary"))
				{
					Parameters["boundary"] = value;
				}
				else
				{
					Parameters.Add("boundary", value);
				}
			}
		}

		public virtual System.Text.Encoding Encoding
		{
			get
			{
				// A missing charset is treated as us-ascii, and an unlisted one such as
				// "windows-1252" falls back to Encoding.Default.
				string charset = Charset;

				// If no charset is specified then us-ascii is assumed to be the default
				// character encoding.
				if (charset == null)
					charset = "us-ascii";
                switch (charset.ToLower(new System.Globalization.CultureInfo("en-Us")))
                {
                    case "us-ascii":
                        return System.Text.Encoding.ASCII;
                    case "iso-8859-1":
                        return System.Text.Encoding.GetEncoding("iso-8859-1");
                    case "unicodefffe":
                        return System.Text.Encoding.BigEndianUnicode;
                    case "utf-16":
                        return System.Text.Encoding.Unicode;
                    case "utf-7":
                        return System.Text.Encoding.UTF7;
                    case "utf-8":
                        return System.Text.Encoding.UTF8;
                    default:
                        return System.Text.Encoding.Default;
                }
			}

			set
			{
				// Because this goes through Charset, setting an encoding on a non-text header
				// throws.
				Charset = value.WebName;
			}
		}

		#endregion Properties

		public override void Parse()
		{
			try
			{
				string headerBody = HeaderBody;

				// Remove the comments from the header body
				Comments = Parser.ExtractComments(ref headerBody);
				
				headerBody = Parser.Unquote(headerBody);
				// Comments are removed and Parser.Unquote is applied before splitting on ';'.
				// "text/plain; charset=utf-8" gives text, plain and {charset: utf-8}.
				string[] parts =  headerBody.Trim().Split( ";".ToCharArray());

				for(int index=0; index<parts.Length; index++)
				{
					if (index == 0)
					{
						// This is the media type
						string[] mediaTypes = parts[0].Split("/".ToCharArray());
						// A first part without '/' makes mediaTypes[1] throw, which sends control
						// to the catch fallback.
						mediaType = mediaTypes[0];
						subType = mediaTypes[1];

						Parameters = new StringDictionary();
					}
					else
					{
						// We have parameters
						if (parts[index].Trim().Length == 0)
							continue;
						// A part without '=' gives IndexOf -1, so Substring throws. A repeated
						// name makes Add throw. Both end in the fallback below.
						int indexOfEquals = parts[index].IndexOf("=");
						string parameterName = parts[index].Substring(0, indexOfEquals).Trim();
						string parameterValue = parts[index].Substring(indexOfEquals + 1).Trim();

						Parameters.Add(parameterName, parameterValue);
					}
				}
			}
			catch
			{
				// On error make "Content-Type: application/octet-stream", the generic binary type
				mediaType = "application";
				subType = "octetstream";
			}
		}

        public override string ToString()
        {
            System.Text.StringBuilder ret = new System.Text.StringBuilder();

            ret.Append(HeaderName);
            ret.Append(Message.HeaderDelimiter);
            ret.Append(mediaType);
            ret.Append("/");
            ret.Append(subType);

            if (Parameters != null && Parameters.Count > 0)
            {
                // StringDictionary stores keys in lower case, so names are written lower-cased,
                // e.g. Content-Type, the delimiter, then text/plain; \r\n charset="us-ascii".
                foreach (string parameterName in Parameters.Keys)
                {
                    ret.Append("; ");
                    ret.Append("\r\n ");
                    ret.Append(parameterName);
                    ret.Append("=\"");
                    ret.Append(Parameters[parameterName]);
                    ret.Append("\"");
                }
            }

            return ret.ToString();
        }

		private string GenerateBoundary()
        {
            // This string cannot have ==== sign in it.
            // Infact no special character is allowed in it except the dash "-" and underscore "_"
            // Section 5.1.1 of RFC 2046 has more on how a boundary can be
            return string.Format("cpSphere_{0}", Guid.NewGuid().ToString());
        }
	}
}
