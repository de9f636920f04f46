using System;

namespace com.bravoro.zendetro.email.mime.headers 
{
	/// <summary>
	/// A generic header for a mail message as defined by RFC 822.
	/// </summary>
	[System.Serializable]public class GenericHeader : Header
	{
		/// <summary>
		/// Creates a new GenericHeader instance.
		/// </summary>
		/// <param name="headerName">The header's name</param>
		public GenericHeader(string headerName) : base(headerName)
		{
		}

		/// <summary>
		/// Creates a new GenericHeader instance
		/// </summary>
		/// <param name="headerName">The header's name</param>
		/// <param name="headerValue">The header's value</param>
		public GenericHeader(string headerName, string headerValue) : base(headerName)
		{
			// The value is stored as the raw body and not parsed.
			SetHeaderBody(headerValue);
		}

		/// <summary>
		/// Parse the header body.
		/// </summary>
		public override void Parse() 
		{
		}

		/// <summary>
		/// Returns a string representation of this header
		/// </summary>
		/// <returns>A string representation of this header</returns>
		public override string ToString()
		{
			// No space follows the colon; the body is written as stored.
			return String.Format("{0}:{1}", this.HeaderName, this.HeaderBody);
		}

		/// <summary>
		/// Gets or sets the raw header body as it will appear in a MIME message.
		/// </summary>
		public string HeaderBody
		{
			get
			{
				return base.HeaderBody;
			}

			set
			{
				SetHeaderBody(value);
			}
		}
	}
}
