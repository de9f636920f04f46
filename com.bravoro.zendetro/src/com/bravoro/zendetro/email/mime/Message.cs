using System;
using System.IO;
using com.bravoro.zendetro.email.mime.headers;
using System.Text;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace com.bravoro.zendetro.email.mime
{
	/// <summary>
	/// Message is the base object for all messages and message parts.
	/// This class is serialisable.
	/// </summary>
	[Serializable()]
	public class Message:com.bravoro.zendetro.email.mime.MessageBase
	{
		#region fields
		/// <summary>
		/// Header and address parsing split on these shared statics, so reassigning them changes
		/// parsing for every Message.
		/// </summary>
		internal static char HeaderDelimiter = ':';
		internal static char[] LineBreakChars = "\r\n".ToCharArray();		
		internal static char AddressSeparator = ',';

		/// <summary>
		/// A message counts as new until marked otherwise; MarkAsUnRead sets this back to true.
		/// </summary>
		private bool _isNew =true;
		private bool _isLoaded;
		private bool _isDeleted;

		private MessagePartCollection _inlineParts;
		
		private AttachmentCollection _attachments;
		private bool _isFromPop;

		/// <summary>
		/// The original bytes of the message as downloaded from the server.
		/// </summary>
		private byte[] _origDownloadedMessage;
		#endregion

		#region constructor
		/// <summary>
		/// Default constructor, creates a blank message
		/// </summary>
		public Message():this(false)
		{
			// The chained constructor has already added the default headers and the body part, so
			// only the POP flag is set here.
			_isFromPop = false;
		}

		/// <summary>
		/// Internal constructor for POP3 servers.
		/// </summary>
		internal Message(bool isPop)
		{
			// With isPop true the header list starts without these defaults; only the body part
			// below is created.
			if(isPop==false)
			{
				this.MessageHeaders.Add( new EmailListHeader("From") );
				this.MessageHeaders.Add( new EmailListHeader("To") );
				this.MessageHeaders.Add( new MimeVersionHeader() );
				this.MessageHeaders.Add( new ContentTypeHeader() );
				// Each constructed message gets a fresh GUID wrapped in angle brackets as its
				// Message-ID.
				this.MessageHeaders.Add( new GenericHeader("Message-ID","<"+Guid.NewGuid().ToString()+ ">"));
				// Local time at construction; CreationDateTime reads this header back.
				this.MessageHeaders.Add( new DateHeader("Date",DateTime.Now) );
			}	
			this.MessageParts = new MessagePartCollection(this);
			// Body and BodyStream read MessageParts[-1], so this part must exist before either is
			// used.
			this.MessageParts.Add();//create body part		
		}
		#endregion

		#region properties

		/// <summary>
		/// this is the origninal message that we downloaded from a pop3 server.
		/// Used so we can retrieve the exact message later (bcc header etc).
		/// </summary>
		public Stream OrignalDownloadedMessage
		{
			// Each read returns a new stream over the same stored array, starting at position 0.
			// Until SetOriginalBytes has stored bytes the array is null and the MemoryStream
			// constructor throws ArgumentNullException.
			get{ return new MemoryStream(_origDownloadedMessage);}
		}

		/// <summary>
		/// Gets and sets the from address of this message.
		/// </summary>
		/// <remarks>
		/// You should use the From property instead of adding a 
		/// From header, because this is an email header.
		/// </remarks>
		public EmailAddressCollection From
		{
			// Passing null only looks the header up, but a missing header is created and added.
			// Reading an address list therefore adds an empty header to the message.
			get{return((EmailListHeader)getEmailListHeader("from",null)).EmailAddresses;}
			// A null value leaves any existing addresses in place rather than clearing them.
			set{ getEmailListHeader("from",value); }
		}

		/// <summary>
		/// Gets and sets the sender of this message.
		/// </summary>
		/// <remarks>
		/// You should use the Sender property instead of creating a Sender header, because
		/// this is an email header.
		/// </remarks>
		public EmailAddressCollection Sender
		{
			get{return ((EmailListHeader)getEmailListHeader("sender",null)).EmailAddresses;}
			set{ getEmailListHeader("sender",value); }
		}

		/// <summary>
		/// Gets and sets the recipient of this message.
		/// </summary>
		/// <remarks>
		/// You should use the To property instead of adding a To header.
		/// </remarks>
		public EmailAddressCollection To
		{
			get{return ((EmailListHeader)getEmailListHeader("to",null)).EmailAddresses;}
			set{ getEmailListHeader("to",value); }
		}

		/// <summary>
		/// Gets the date and time that this message was created.
		/// </summary>
		public DateTime CreationDateTime
		{
			get
			{
				// The header stored under "date" must be a DateHeader or the cast throws; an
				// absent header gives DateTime.MinValue.
				DateHeader header =  ((DateHeader)this.MessageHeaders["date"]);
				if(header!=null)
				{
					return header.Date;
				}
				return DateTime.MinValue;
			}
		}

		/// <summary>
		/// Gets and sets the MIME version that will be or has be used to parse/create this message.
		/// </summary>
		public MimeVersionHeader MimeVersion
		{
			get{return (MimeVersionHeader)this.MessageHeaders["mime-version"];}
			set{ this.MessageHeaders["mime-version"] = value;}
		} 

		/// <summary>
		/// Gets the message id of this message.
		/// </summary>
		public string MessageId
		{
			// This assumes a message-id header exists. The public constructor adds one, but the
			// isPop path does not.
			get{return this.MessageHeaders["message-id"].HeaderBody;}
			set{ this.MessageHeaders["message-id"] = new GenericHeader("Message-ID",value); }
		}

		/// <summary>
		/// Gets and sets the subject of this message.
		/// </summary>
		public string Subject
		{
			get
			{
				Header header = this.MessageHeaders["subject"];
				if(header!=null)
				{
					// The getter decodes the stored body, while the setter stores the value as
					// given.
					return Header.Decode(header.HeaderBody);
				}				
				return null;
				
			}
			set{ GenericHeader subjectHeader = new GenericHeader("Subject",value);
				 this.MessageHeaders["subject"] = subjectHeader; }
		}

		/// <summary>
		/// Gets and sets the Content-Transfer-Encoding of this message.   
		/// </summary>
		public override string ContentTransferEncoding
		{
			get
			{
				Header header = this.MessageHeaders["content-transfer-encoding"];
				if(header==null)
				{
					return "7bit"; //Some mail clients dont include in the defaults, so we do it for them.
				}
				return header.HeaderBody;
			}
			set{GenericHeader encodingHeader = new GenericHeader("Content-Transfer-Encoding",value);
					this.MessageHeaders["content-transfer-encoding"] = encodingHeader;}
		} 

		/// <summary>
		/// Gets and sets the body message as a string.
		/// </summary>
		public string Body
		{
			get
			{
				// Body text is only available when MediaType is NotSupported; any other type
				// throws MethodAccessException naming that type.
				if((int)this.ContentType.MediaType!=(int)MimeMediaType.NotSupported)
				{
					throw new MethodAccessException(string.Format("Message is of {0} type.",this.ContentType.MediaType.ToString()));
				}
				if(this.MessageParts[-1].body==null)
				{
					return null;
				}
				// The same ContentType.Encoding is used here and in the setter, so text
				// round-trips only while that encoding is unchanged.
				return this.ContentType.Encoding.GetString(this.MessageParts[-1].body);
			}
			set
			{
				if((int)this.ContentType.MediaType!=(int)MimeMediaType.NotSupported)
				{
					throw new MethodAccessException(string.Format("Message is of {0} type.",this.ContentType.MediaType.ToString()));
				}
				// Encoding.GetBytes throws ArgumentNullException for a null string, so Body cannot
				// be set to null.
				this.MessageParts[-1].body = this.ContentType.Encoding.GetBytes(value);
			}
		}

		/// <summary>
		/// Gets and sets the body as a stream.
		/// </summary>
		public Stream BodyStream
		{
			get{return this.MessageParts[-1].BodyStream;} //gets the last part, which should be the body as there can only be one body.
			set{this.MessageParts[-1].BodyStream = value;}
		}

		/// <summary>
		/// Gets a collection of inline parts, that is parts that
		/// are not defined as attachments.
		/// </summary>
		public MessagePartCollection InlineParts
		{
			get
			{
				// The collection is created once and cached; this getter only adds to it and never
				// removes parts.
				if(this._inlineParts==null)
				{
					this._inlineParts = new MessagePartCollection(this);
				}

				//Now check whether each part is an attachment or not.
				//we keep these part items as referencing the original.
				for(int i = 0; i < this.MessageParts.Count; i++)
				{
					if(_inlineParts.Contains(this.MessageParts[i])== false) //dont add any we already have.
					{
						bool hasFilename = false;

						// Despite its name, hasFilename is true for any Content-Disposition
						// header, whether or not a file name is present.
						if(this.MessageParts[i].ContentDisposition!=null)
						{
							hasFilename = true;
						}
						// A part is inline unless it is both Application media type and has a
						// Content-Disposition.
						if(this.MessageParts[i].ContentType.MediaType != MimeMediaType.Application || !hasFilename)
						{
							_inlineParts.Add(this.MessageParts[i]);
						}
					}
				}
					
				return _inlineParts;
			}

		}


		/// <summary>
		/// Gets a collection of the attachments added to this Message.
		/// </summary>
		public AttachmentCollection Attachments
		{
			get
			{
				if(this._attachments==null)
				{
					this._attachments = new AttachmentCollection(this);
				}

				//Now check whether each part is an attachment or not.
				for(int i = 0; i < this.MessageParts.Count; i++)
				{
					// Every call offers all parts to the cached collection again, so the result
					// reflects the current MessageParts.
					this.MessageParts[i].AddAttachment(_attachments); 
				}
				return _attachments;
			}
		}

		/// <summary>
		/// General comments about this email. e.g. "pls come to my aid."
		/// </summary>
		public string Comments
		{
			get
			{
				Header header = this.MessageHeaders["comments"];
				if(header==null)
				{
					return null;
				}
				return Header.Decode(header.HeaderBody);
			}
			set
			{
				Header aheader = new GenericHeader("Comments",value);
				this.MessageHeaders["comments"] = aheader;
			}
		}

		/// <summary>
		/// The CC address collection of the email message, that 
		/// is the email address to send a COPY to.
		/// </summary>
		/// <remarks>
		/// You should use the CC property instead of adding a CC header, because
		/// this is an email header.
		/// </remarks>
		public EmailAddressCollection Cc
		{
			get{return ((EmailListHeader)this.getEmailListHeader("cc",null)).EmailAddresses;}
			set{ this.getEmailListHeader("cc",value); }
		}
		
		/// <summary>
		/// The BCC address collection of the email message, that
		/// is the email address to send a blind carbon copy to.
		/// </summary>
		/// <example>This email is NOT displayed on the To or CC header
		/// email addresses of the email</example>
		/// <remarks>
		/// You should use the Bcc property instead of adding a Bcc header, because
		/// this is an email header.
		/// </remarks>
		public EmailAddressCollection Bcc
		{
			get{return ((EmailListHeader)this.getEmailListHeader("bcc",null)).EmailAddresses;}
			set{ this.getEmailListHeader("bcc",value); }
		}
		
		/// <summary>
		/// Which article(s) is the email in reply to? Always the message-id
		/// we just replied to.
		/// </summary>
		public string InReplyTo
		{
			get
			{
				Header header = this.MessageHeaders["in-reply-to"];
				if(header == null)
				{
					return null;
				}
				return header.HeaderBody;
			}
			set
			{
				Header aheader = new GenericHeader("in-reply-to",value);
				this.MessageHeaders["in-reply-to"] = aheader;
			}
		}

		/// <summary>
		/// Gets and sets the resend to header.
		/// </summary>
		/// <remarks>
		/// You should use the ResentTo property instead of adding a new Resent-To header,
		/// because this is an email header.
		/// </remarks>
		public EmailAddressCollection ResentTo
		{
			get{return ((EmailListHeader)this.getEmailListHeader("resent-to",null)).EmailAddresses;}
			set{ this.getEmailListHeader("resent-to",value); }
		}
		
		/// <summary>
		/// The original Sender who redirected this email to a new address.
		/// </summary>
		/// <remarks>
		/// You should use the ReSentSender property instead of adding a new Resent-Sender
		/// header, because this is an email header.
		/// </remarks>
		public EmailAddressCollection ResentSender
		{
			get{return ((EmailListHeader)this.getEmailListHeader("resent-sender",null)).EmailAddresses;}
			set{ this.getEmailListHeader("resent-sender",value); }
		}
		
		/// <summary>
		/// The original email address which this email was redirected to.
		/// </summary>
		/// <remarks>
		/// You should use the ResentFrom property instead of a new Resent-From
		/// header, because this is an email header.
		/// </remarks>
		public EmailAddressCollection ResentFrom
		{
			get{return ((EmailListHeader)this.getEmailListHeader("resent-from",null)).EmailAddresses;}
			set{ this.getEmailListHeader("resent-from",value); }
		}

		/// <summary>
		/// The email address to Reply To when ReSending this email.
		/// </summary>
		/// <remarks>
		/// You should use the ReplyTo property instead of adding a new Resent-Reply-To
		/// header, because this is an email header.
		/// </remarks>
		public EmailAddressCollection ReplyTo
		{
			get{return ((EmailListHeader)this.getEmailListHeader("reply-to",null)).EmailAddresses;}
			set{ this.getEmailListHeader("reply-to",value); }
		}

		/// <summary>
		/// The email address to Reply To when ReSending this email.
		/// </summary>
		/// <remarks>
		/// You should use the ReplyTo property instead of adding a new Resent-Reply-To
		/// header, because this is an email header.
		/// </remarks>
		public EmailAddressCollection ResentReplyTo
		{
			get{return ((EmailListHeader)this.getEmailListHeader("resent-reply-to",null)).EmailAddresses;}
			set{ this.getEmailListHeader("resent-reply-to",value); }
		}
		
		/// <summary>
		/// The CC email address to use when ReSending this email.
		/// </summary>
		/// <remarks>
		/// You should use the ResentCc property instead of adding a new Resent-Cc
		/// header, because this is an email header.
		/// </remarks>
		public EmailAddressCollection ResentCc
		{
			get{return ((EmailListHeader)this.getEmailListHeader("resent-cc",null)).EmailAddresses;}
			set{ this.getEmailListHeader("resent-cc",value); }
		}

		/// <summary>
		/// The BCC email address to use when ReSending this email.
		/// </summary>
		/// <remarks>
		/// You should use the ResentBcc property instead of adding a new Resent-Bcc
		/// header, because this is an email header.
		/// </remarks>
		public EmailAddressCollection ResentBcc
		{
			get{return ((EmailListHeader)this.getEmailListHeader("resent-bcc",null)).EmailAddresses;}
			set{ this.getEmailListHeader("resent-bcc",value); }
		}
		
		/// <summary>
		/// The References: Header. A List of Message-IDs of related messages.
		/// </summary>
		/// <remarks>
		/// You should use the Reference property instead of adding a new Reference
		/// header, because this is an email header.
		/// </remarks>
		public string Reference
		{
			get
			{
				Header header = this.MessageHeaders["reference"];
				if(header==null)
				{
					return null;
				}
				return header.HeaderBody;
			}
			set
			{
				Header aheader = new GenericHeader("reference",value);
				this.MessageHeaders["reference"] = aheader;
			}
		}

		/// <summary>
		/// The keywords header, describes words in this email.
		/// </summary>
		/// <remarks>
		/// You should use the Keywords property here instead of creating a new keyword
		/// header, because this is an email header.
		/// </remarks>
		public string Keywords
		{
			get
			{
				Header header = this.MessageHeaders["keywords"];
				if(header==null)
				{
					return null;
				}
				return header.HeaderBody;
			}
			set
			{
				Header aheader = new GenericHeader("Keywords",value);
				this.MessageHeaders["keywords"] = aheader;
			}
		}
		#region newstuff

        /// <summary>
        /// Gets whether this message is marked as new (unread).
        /// </summary>
        public bool IsNew
		{
			get{return this._isNew;}
		}

		internal bool GetLoaded()
		{
			return this._isLoaded;
		}

		internal void SetLoaded(bool loaded)
		{
			this._isLoaded = loaded;
		}

        /// <summary>
        /// Has the email been marked to be deleted from the Pop3Client.
        /// </summary>
        public bool IsDeleted
		{
			get{return this._isDeleted;}
		}

		internal void MarkAsUndeleted()
		{
			this._isDeleted = false;
		}

		/// <summary>
		/// Clones a message, so that you can resend it to other users (as a new message).
		/// </summary>
		/// <returns></returns>
		public Message Clone()
		{
			MemoryStream s = new MemoryStream();
			// BinaryFormatter makes a deep copy, so every object reachable from this message must
			// be serializable.
			IFormatter formatter = new BinaryFormatter();
			try
			{
				// The copy carries every field unchanged: flags, original bytes, and the
				// Message-ID and Date headers.
				formatter.Serialize(s,this);
				// Without rewinding, Deserialize would start at the end of the stream and fail.
				s.Position = 0; //reset the pointer so that we can read it
				return (Message)formatter.Deserialize(s);//returns the object.
			}
			finally
			{
				// The stream is closed whether serialization succeeds or throws.
				s.Close();
			}
		}
		
		/// <summary>
		/// Marks the email as new (unread).
		/// </summary>
		public void MarkAsUnRead()
		{
			_isNew = true;
		}

		internal void MarkAsDeleted()
		{
			this._isDeleted = true;
		}

		internal void SetOriginalBytes(byte[] messageBytes)
		{
			this._origDownloadedMessage = messageBytes;
		}

		internal bool GetPop()
		{
			return this._isFromPop;
		}
		internal void SetPop(bool isFromPop)
		{
			this._isFromPop = isFromPop;
		}

		//Internal Helper
		/// <summary>
		/// Gets or Sets a email list header e.g. from, to, sender etc.
		/// </summary>
		/// <param name="headerName"></param>
		/// <param name="collection"></param>
		/// <returns></returns>
		private EmailListHeader getEmailListHeader(string headerName, EmailAddressCollection collection)
		{
			EmailListHeader listHeader = (EmailListHeader)this.MessageHeaders[headerName];

			if(listHeader==null)
			{
				// The header is added under the lower-case name that was passed in.
				listHeader = new EmailListHeader(headerName);
				this.MessageHeaders.Add(listHeader);
			}
				
			// A null collection makes this a pure lookup, apart from creating a missing header.
			if(collection!=null)
			{
				listHeader.EmailAddresses = collection;
			}

			return listHeader;
		}
		#endregion
		#endregion

		#region methods


		/// <summary>
		/// Returns the Message in string form (including headers).
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			Stream s = this.MessageStream();
			// s.Length requires the stream returned by MessageStream to be seekable.
			byte[] buf = new byte[s.Length];

			s.Read(buf, 0, buf.Length);
			//convert the buffer to a string
			string strAccumulate = System.Text.Encoding.Default.GetString(buf, 0, buf.Length);
			return strAccumulate;
		}
		#endregion	
	}
}
