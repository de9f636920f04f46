namespace com.bravoro.zendetro.email.mime {
	using System;
	using System.IO;
	using System.Text;
	using System.Globalization;
	using com.bravoro.zendetro.email.mime.headers;
    /// <summary> Provides the basic message structures intended to support most of the generic
    /// functionality.
    /// 
    /// </summary>
    [Serializable]
    public abstract class MessageBase 
	{		/// <returns>  The ContentTransferEncoding flag.
		/// </returns>
		/// <summary>  Sets the ContentTransferEncoding flag.
		/// </summary>
		/// <param name="flag">  The ContentTransferEncoding flag.
		/// </param>
		public abstract String ContentTransferEncoding { get; set; }
		private int size;

		/// <summary>
		/// Field ID,  unique within the same class type
		/// </summary>
		private string uniqueId;
        /// <summary> Provides a field based on the <code>UID</code>(unique identifier) to help
        /// alleviate potential synchronization issues during upstream and downstream
        /// operations.
        /// </summary>
        /// <returns>  This Objects' UID.
        /// </returns>
        public String UniqueId
        {
            get
            {
                return uniqueId;
            }
        }
        internal void SetUniqueId(String value)
        {
            uniqueId = value;
        }
        public MessagePartCollection Parts
        {
            get
            {
                return MessageParts;
            }
        }

        /// <returns>  The ContentType header
        /// 
        /// </returns>
        ///  <summary> Sets the ContentType header
        ///  
        ///  </summary>
        public ContentTypeHeader ContentType
		{
			get
			{
				return (ContentTypeHeader) MessageHeaders["content-type"];
			}
			
			set
			{
				MessageHeaders["content-type"] = value;
			}
			
		}

		/// <returns>  The size of the message
		/// </returns>
		/// <summary>  Sets the size of the message
		/// </summary>
		/// <param name="size">the new size value
		/// </param>
		public int Size{
			get
			{
				return size;
			}
			
			set
			{
				this.size = value;
			}
			
		}
		public MimeHeaders Headers
		{
			get
			{
				if (MessageHeaders == null)
					MessageHeaders = new MimeHeaders();
				return MessageHeaders;
			}
			set
			{
				MessageHeaders = value;
			}
		}
		
		/// <summary> creates an input stream with all the parts nicely formatted as a mime encoded
		/// mime stream
		/// </summary>
		
		protected internal Stream MessageStream()
		{
			MemoryStream outs = new MemoryStream(); // encoded data mime-encoded
			
			String boundary = null;
			bool multipart = false;
			int startPart = - 1;
			// Only a multipart message gets boundary lines. Otherwise startPart stays -1, the
			// index of the body part, so the loop below starts with the body.
			if (ContentType != null && ContentType.MediaType == MimeMediaType.Multipart)
			{
				multipart = true;
				startPart = 0;
				
				boundary = ContentType.Boundary;
				// time-based boundary
				if (boundary == null)
				{
					// The boundary is made from the current tick count in hex and stored back into
					// the header, which is written below.
					boundary = "cpSphere@" + Convert.ToString(System.DateTime.Now.Ticks, 16);
					ContentType.Boundary = boundary;
				}
			}
			byte[] tmp = System.Text.Encoding.ASCII.GetBytes(MessageHeaders.ToString());
			outs.Write(tmp,0,tmp.Length);
			for (int i = startPart; i < MessageParts.Count; i++)
			{
				if (multipart)
				{
					// hmmm this seems a TAD clunky but best avoids creating
					// intermediate string objects
					outs.WriteByte(Convert.ToByte('\r'));
					outs.WriteByte(Convert.ToByte('\n'));
					outs.WriteByte(Convert.ToByte('-'));
					outs.WriteByte(Convert.ToByte('-'));
					tmp = System.Text.Encoding.ASCII.GetBytes(boundary);
					outs.Write(tmp,0,tmp.Length);
					tmp = System.Text.Encoding.ASCII.GetBytes("\r\n");
					outs.Write(tmp,0,tmp.Length);
				}
				
				tmp = System.Text.Encoding.ASCII.GetBytes(MessageParts[i].Headers.ToString());
				outs.Write(tmp,0,tmp.Length);
				
				outs.WriteByte(Convert.ToByte('\r'));
				outs.WriteByte(Convert.ToByte('\n'));
				
				// A part with no body is written with an empty one.
				if (MessageParts[i].body != null)
					tmp = MessageBase.Encode(MessageParts[i].ContentTransferEncoding, MessageParts[i].body);
				else
					tmp = null;
					
				if (tmp != null)
				{
					outs.Write(tmp,0,tmp.Length);
				}
				outs.WriteByte(Convert.ToByte('\r'));
				outs.WriteByte(Convert.ToByte('\n'));
				
				// Nested parts are serialized on their own and appended after the part body.
				if (MessageParts[i].Parts.Count > 0)
				{
					Stream tmpIn = MessageParts[i].MessageStream();
					tmp = new byte[tmpIn.Length];
					tmpIn.Read(tmp,0,tmp.Length);
					outs.Write(tmp,0,tmp.Length);
				}
			}
			
			outs.Write(System.Text.Encoding.ASCII.GetBytes("\r\n"),0,2);
			
			// finally close off the boundaries with the ending marker "--"
			if (multipart)
			{
				outs.WriteByte(Convert.ToByte('-'));
				outs.WriteByte(Convert.ToByte('-'));
				tmp = System.Text.Encoding.ASCII.GetBytes(boundary);
				outs.Write(tmp,0,tmp.Length);
				// The closing delimiter is "--boundary--", which ends the multipart body.
				outs.WriteByte(Convert.ToByte('-'));
				outs.WriteByte(Convert.ToByte('-'));
				tmp = System.Text.Encoding.ASCII.GetBytes("\r\n\r\n");
				outs.Write(tmp,0,tmp.Length);
			}
			
			outs.Position = 0;
			return outs;
		}
		/// <summary> Encode the data using the specified encoding
		/// 
		/// </summary>
		/// <param name="data">the data to encode
		/// </param>
		/// <param name="encoding">the encoding to use
		/// </param>
		/// <returns> the encoded data
		/// </returns>
		public static byte[] Encode(String encoding, byte[] data)
		{
            if (encoding == null)
            {
                return data;
            }

            // The encoding name is lowercased with a fixed culture, so the encoder lookup does not
            // depend on the current culture. An unknown encoding returns the data unchanged.
            IEncoder encoder = MessageBodyEncoding.GetInstance().GetEncoder(encoding.ToLower(new System.Globalization.CultureInfo("en-US")));

			if (encoder == null)
			{
				return data;
			}
            return encoder.Encode(data);
		}

		/// <summary> Decode the data using the specified encoding
		/// 
		/// </summary>
		/// <param name="data">the data to decode
		/// </param>
		/// <param name="encoding">the encoding to use
		/// </param>
		/// <returns> the decoded data
		/// </returns>
		
		public static byte[] Decode(String encoding, byte[] data)
		{
            if (encoding == null)
            {
                return data;
            }

            // Same rule as Encode: an unknown or null encoding passes the data through unchanged.
            IEncoder encoder = MessageBodyEncoding.GetInstance().GetEncoder(encoding.ToLower(new System.Globalization.CultureInfo("en-US")));

			if (encoder == null)
			{
				return data;
			}
            return encoder.Decode(data);
		}
		
		/// <summary> The <code> MimeHeaders </code> of a mime message.
		/// 
		/// </summary>
		protected internal MimeHeaders MessageHeaders = new MimeHeaders();
		
		/// <summary> The parts of a mime message.
		/// 
		/// </summary>
		protected internal MessagePartCollection MessageParts;
	}
}
