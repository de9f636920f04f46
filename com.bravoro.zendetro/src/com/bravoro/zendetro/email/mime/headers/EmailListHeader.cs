 /*
  * Parses a header body into an EmailAddressCollection and writes it back as the header name,
  * delimiter and comma-joined addresses. Parse splits the body on the address separator, then for
  * each piece extracts and decodes comments, unquotes it, and splits it at '<' into a display name
  * and an address.
  */
 using System;
using System.Text.RegularExpressions;

namespace com.bravoro.zendetro.email.mime.headers
{
	[Serializable]
	public class EmailListHeader : Header
	{

		private EmailAddressCollection m_addresses;
		
		public EmailListHeader ( string headerName ) : base(headerName)
		{
			m_addresses = new EmailAddressCollection();
		}

		internal EmailListHeader ( string headerName, string headerBody ) :

	base (headerName,headerBody)

{
			m_addresses = new EmailAddressCollection();
		}

		public EmailListHeader ( string headerName, EmailAddressCollection headerValue ) :
			base(headerName)
		{
			m_addresses = headerValue;
		}

		public EmailAddressCollection EmailAddresses
		{
			get{ return m_addresses; }
			set{ m_addresses = value; }
		}

public override void Parse(){
	// A separator counts only outside quotes, so a quoted display name may hold one.
	string[] addrList = Regex.Split(HeaderBody, Regex.Escape(Message.AddressSeparator.ToString()) + "(?=(?:[^\"]*\"[^\"]*\")*[^\"]*$)");
	
	// Parse adds to the existing collection without clearing it, so a second call appends the same
	// addresses again.
	foreach( string addr in addrList ){
		EmailAddress email = new EmailAddress();
		
		string working = addr;
		
		email.Comments = Parser.ExtractComments(ref working);
		if(email.Comments != null)
			email.Comments = Header.Decode(email.Comments);
		working = Parser.Unquote(working).Trim();
		// For "Ann <a@x>" the pieces are "Ann " and "a@x>"; the name is decoded from "Ann ", and
		// cutting at LastIndexOf(">"), which is 3, leaves "a@x".
		string[] addrArgs = working.Split("<".ToCharArray());
		
		if(addrArgs.Length > 1){
			if(addrArgs[0].Length > 0)
				email.Name = Header.Decode(addrArgs[0]);
			email.Email = addrArgs[1].Substring(0,addrArgs[1].LastIndexOf(">"));
		}
		else{
			// Without '<' the whole unquoted piece becomes the address and the name stays null.
			email.Name = null;
			email.Email = addrArgs[0];
		}
		
		m_addresses.Add(email);
	}
}

		
		public override string ToString()
		{
			// With no addresses the method returns null instead of a header name with an empty
			// body.
			if(m_addresses.Count > 0 )
				return string.Format("{0}{1}{2}", HeaderName, Message.HeaderDelimiter, m_addresses.ToString());
			else
				return null;
		}

	}
}
