/*
 * Models a MIME entity as a tree: each part keeps its parent and its own collection of sub-parts,
 * and its header properties read and write the header table it inherits. The body is held as raw
 * encoded bytes and is decoded only when BodyStream is read, using the transfer encoding found on
 * the part or its nearest ancestor. AddAttachment walks the tree depth-first to gather attachment
 * parts. MessageCollection stores whole messages, with deep cloning and lookup by id.
 */
namespace com.bravoro.zendetro.email.mime
{
	using System;
	using System.Collections;
	using System.IO;
	using System.Runtime.Serialization;
	using System.Text;

	using com.bravoro.zendetro.email.mime.headers;

	#region MessagePar, MessageCollection
	[Serializable]
	public class MessagePart : MessageBase
	{
		/// <summary>
		/// Raw body bytes as stored, still transfer-encoded; BodyStream fills them and ToString
		/// reads them directly.
		/// </summary>
		internal byte[]		body;
		private MessageBase _parent = null;

		public MessagePart(MessageBase parent)
		{
			_parent = parent;
			// The sub-part collection is owned by this part, so parts created through it get this
			// part as their parent.
			this.MessageParts = new MessagePartCollection(this);
		}

		public Stream BodyStream
		{
			get
			{
				string encoding = ContentTransferEncoding;
				if( encoding != null )
				{
					// Each read builds a new stream over freshly decoded bytes, so writing to it
					// never changes the stored body.
					return new MemoryStream(MessageBase.Decode(encoding, body));
				}
				else
				{
					return new MemoryStream( body );
				}
			}
			set
			{
				this.body = new byte[value.Length];
				// Rewinds first so a stream that was already read is still copied from its start;
				// this needs a seekable stream with a known Length.
				value.Position = 0;
				value.Read(this.body,0,this.body.Length);
			}
		}

		public MessageBase Parent
		{
			get { return _parent; }
		}

		/// <summary>
		///		Content-Transfer-Encoding  := "BASE64" / "QUOTED-PRINTABLE" / "8BIT" / "7BIT" / "BINARY" / x-token
		///		RFC2045 section 6.
		///		
		///		Default is 7BIT.
		///		No content-transfer-encoding specified -> Look in the next parent node (could be the root node).
		/// </summary>
		public override string ContentTransferEncoding
		{
			get
			{
				Header contentTransferEncoding = MessageHeaders["content-transfer-encoding"];
				if(contentTransferEncoding == null)
				{
					// With no header on this part, the lookup recurses up the parent chain, so
					// nested parts inherit an ancestor's encoding.
					return _parent.ContentTransferEncoding;
				}
				else
				{
					return contentTransferEncoding.HeaderBody;
				}
			}
			set
			{
				Header contentTransferEncoding = new GenericHeader("Content-Transfer-Encoding",value);
				MessageHeaders["content-transfer-encoding"] = contentTransferEncoding;
			}
		}

		/// <summary>
		///		ID for this MimeEntity.
		/// </summary>
		public string ContentId
		{
			get
			{
				Header contentId = MessageHeaders["content-id"];
				if(contentId != null)
				{
					return contentId.HeaderBody;
				}
				return null;
			}
			set
			{
				Header contentId = new GenericHeader("content-id",value);
				MessageHeaders["content-id"] = contentId;
			}
		}
		
		/// <summary>
		///		Description for this MimeEntity.
		/// </summary>
		public string ContentDescription
		{
			get
			{
				Header contentDescription = MessageHeaders["content-description"];
				if(contentDescription != null)
				{
					return contentDescription.HeaderBody;
				}
				return null;
			}
			set
			{
				GenericHeader h = new GenericHeader("content-description",value);
				MessageHeaders["content-description"] = h;
			}
		}

		public ContentDispositionHeader ContentDisposition
		{
			// The cast requires whatever is stored under this key to be a
			// ContentDispositionHeader.
			get { return (ContentDispositionHeader)MessageHeaders["content-disposition"]; }
			set { MessageHeaders["content-disposition"] = value; }
		}

		public ISubtypeHandler GetSubtypeHandler()
		{
			ISubtypeHandler tmpHandler = SubtypeHandlers.GetInstance().GetHandler(this.ContentType.MediaType,this.ContentType.SubType);
			// The handler is bound to this part before it is returned, so callers get one that is
			// ready to use.
			tmpHandler.SetPart(this);
			return tmpHandler;
		}

		/// <summary>
		///		Access to the decomposed part 'MessageParts'.
		/// </summary>
		public MessagePartCollection SubParts
		{
			get
			{
				return MessageParts;
			}
		}

		internal void AddAttachment (AttachmentCollection attachments)
		{
			// Stops a part already collected from being added twice when the tree is walked again.
			if ( attachments.Contains (this))
				return;
			if (MessageParts.Count > 0)
			{
				// Sub-parts are visited first, so nested attachments land in the collection before
				// this part.
				MessageParts.AddAttachments (attachments);
			}
			
			bool isDisposition = false;
			if (ContentDisposition != null)
				isDisposition = true;

			// A part qualifies when its media type is Application or it already carries a
			// disposition; for example an application part with no disposition gets a new
			// "Attachment" one, while an image part with none is skipped.
			if (ContentType.MediaType == MimeMediaType.Application || isDisposition == true)
			{
				Attachment attachment = new Attachment(this);
				if (ContentDisposition == null)
				{
					ContentDisposition = new ContentDispositionHeader ("Attachment", new System.Collections.Specialized.StringDictionary() );
				}
					
				if (ContentDisposition == null)
				{
					ContentDisposition.FileName = ContentType.SubType + (attachments.Count + 1).ToString() + ".bin";
				}

				attachments.Add (attachment);
			}
		}

		public override string ToString()
		{
			// Decodes the stored bytes as ASCII without transfer decoding, so bytes above 127 come
			// out as '?'.
			return System.Text.Encoding.ASCII.GetString(this.body);
		}
	}

	#endregion

	[Serializable]
	public class MessageCollection : System.Collections.CollectionBase
	{
		public MessageCollection()
		{
		}
		
		public void Add(Message msg)
		{
			List.Add(msg);
		}

		public Message Add()
		{
			Message msg = new Message();
			List.Add(msg);
			return msg;
		}

		public void Remove(Message msg)
		{
			List.Remove(msg);
		}

		// Provide the strong-typed item property.
		public Message this[int index]
		{
			get
			{
				return (Message) List[index];
			}
			set
			{
				List[index] = value;
			}
		}

		/// <summary>
		/// Deep copy by binary serialization, so every message in the list must be serializable;
		/// the buffer is closed even if a step throws.
		/// </summary>
		public MessageCollection Clone()
		{
			MemoryStream	ms = new MemoryStream();
			// create a formatter using the same type as used in our framework.
			IFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
			try 
			{
				formatter.Serialize(ms, this);
				ms.Position = 0;
				return (MessageCollection)formatter.Deserialize(ms);
			}
			finally 
			{
				ms.Close();
			}
		}

		public bool Contains(Message message)
		{
			return List.Contains(message);
		}

		public Message FindByServerId(string messageServerId)
		{
			// A null or empty id returns null before any search, so messages without an id never
			// match.
			if (messageServerId == null || messageServerId == "")
				return null;

			// Linear scan; the first message whose id matches is returned.
			for (int i = 0; i < List.Count; i++)
			{
				if (this[i].UniqueId == messageServerId)
					return this[i];
			}
			return null;
		}

		public Message FindByMessageId(string messageId)
		{
			if (messageId == null || messageId == "")
				return null;

			for (int i = 0; i < List.Count; i++)
			{
				if (this[i].MessageId == messageId)
					return this[i];
			}
			return null;
		}
	}
}
