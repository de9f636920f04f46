/*
 * Represents the Mime-Version header as a major and a minor number. These come from the
 * constructor arguments or default to 1.0. Parse reads them back from the header body, and
 * ToString writes the name, the delimiter, major.minor and any comments in parentheses.
 */
using System;
using System.Text;

namespace com.bravoro.zendetro.email.mime.headers
{
	[Serializable]
	public class MimeVersionHeader : Header
	{
        #region members

		int minor;
		int major = 1;

		#endregion

		#region ctors

		public MimeVersionHeader(int majorVersion, Int32 minorVersion) : base("Mime-Version", String.Format("{0}.{1}", majorVersion, minorVersion))
		{
			major = majorVersion;
			minor = minorVersion;
		}

		public MimeVersionHeader() : base("Mime-Version", "1.0") {}
		#endregion

		#region public
		/// <summary>
		/// Get/Set the MIME major version to use for this mail message.
		/// </summary>
		public Int32 Major
		{
			get 
			{
				return major;
			}
			set
			{
				// Major accepts 1 through 9 and Minor accepts 0 through 9, so each fits in one
				// digit.
				if(value<1 || value>9)
					throw new ArgumentOutOfRangeException ();
				else 
					major = value;
			}
		}
		/// <summary>
		/// Get/Set the MIME minor version to use for this mail message.
		/// </summary>
		public Int32 Minor
		{
			get 
			{
				return minor;
			}
			set
			{
				if(value<0 || value>9)
					throw new ArgumentOutOfRangeException ();
				else 
					minor = value;
			}
		}
		public override void Parse()
		{
			try 
			{
				string h = Parser.Unquote(HeaderBody);
				Comments = Parser.ExtractComments(ref h);

				// "1.0" splits into "1" and "0". Any other count of parts leaves both fields
				// unchanged. A non-numeric part throws into the empty catch, and major may already
				// have been set by then.
				string[] elements = h.Trim().Split(".".ToCharArray());
				if (elements.Length == 2) 
				{
					major = Int32.Parse(elements[0]);
					minor = Int32.Parse(elements[1]);
				}
			} 
			catch
			{}	
		}
		public override string ToString()
		{
			StringBuilder buf=new StringBuilder();
			buf.Append(HeaderName);
			buf.Append(Message.HeaderDelimiter);
			buf.Append(major);
			buf.Append(".");
			buf.Append(minor);
            
			if (Comments != null)
			{
				buf.Append("(");
				buf.Append(Comments);
				buf.Append(")");
			}
			return buf.ToString();
		}

		#endregion

	}
}
