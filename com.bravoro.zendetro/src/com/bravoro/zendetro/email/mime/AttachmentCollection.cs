namespace com.bravoro.zendetro.email.mime
{
	using System;
	using System.Collections;
	using System.IO;

	using com.bravoro.zendetro.email.mime.headers;

	/// <summary>
	///		Storing Attachments.
	/// </summary>
	public class AttachmentCollection:CollectionBase
	{
		private MessageBase _parent = null;

		/// <summary>
		/// Only the mime classes can create these; each is bound to the message whose parts it adds
		/// to.
		/// </summary>
		protected internal AttachmentCollection(MessageBase parent)
		{
			this._parent = parent;
		}

		/// <summary>
		///		Add is hidden to everybody exept for the decompose classes.
		/// </summary>
		protected internal void Add(Attachment attachment)
		{
			List.Add(attachment);
		}

		/// <summary>
		///		Create a new Attachments based on the data in a file.
		///		The attachment is added as application/octet-stream with base64 transfer-encoding.
		/// </summary>
		public Attachment AddNew(string filename)
		{
			return AddNew(filename,MimeMediaType.Application,"octet-stream","base64");
		}

		/// <summary>
		///		Create a new attachments based on the data in a file.
		///		The name of the attachment is taken from the filename.
		/// </summary>
		public Attachment AddNew(string filename,MimeMediaType mediatype,string subtype,string encoder )
		{			
			// Opens the file for reading; the stream is closed by the overload below once read.
			FileStream fs = new FileStream( filename, FileMode.Open, FileAccess.Read );
			// Only backslash counts as a separator; with none, the whole string is used as the
			// name.
			int i = filename.LastIndexOf("\\") + 1;
			string name = filename.Substring(i,filename.Length - i);
			return AddNew(fs,mediatype,subtype,name,encoder);
		}

		public Attachment AddNew(Stream file, MimeMediaType mediatype, string subtype, string filename, string encoderName)
		{
			// The new part is added to the parent's parts as well as to this list.
			MessagePart mp = _parent.MessageParts.Add();
			mp.ContentType = new ContentTypeHeader(mediatype, subtype );
			mp.ContentType.Parameters.Add("filename", filename );
			mp.ContentTransferEncoding = encoderName;
			mp.ContentDisposition = new ContentDispositionHeader();
			mp.ContentDisposition.IsAttachment = true;
			mp.ContentDisposition.FileName = filename;
			
			byte[] buffer = new byte[file.Length];
			// A single Read is assumed to fill the buffer with the whole stream.
			file.Read(buffer, 0,buffer.Length);
			file.Close();
			
			// The body is stored raw; the transfer encoding set above names how it is to be
			// encoded.
			mp.BodyStream = new MemoryStream( buffer );
			
			Attachment attachment = new Attachment( mp );
			List.Add( attachment );
			return attachment;
		}

		// Provide the strong-typed item property.
		/// <summary>
		///		Access to the attachments.
		/// </summary>
		public Attachment this[int index] 
		{
			get
			{
				return (Attachment) List[index];
			}
			set
			{
				List[index] = value;
			}
		}

		public bool Contains(Attachment attachment)
		{
			return List.Contains(attachment);
		}

		internal bool Contains (MessagePart part)
		{
			// Matches by reference to the part the attachment wraps, not by content.
			for (int i = 0; i < this.Count; i++)
			{
				if ( this[i].GetMessagePart () == part)
					return true;
			}
			return false;
		}
	}
}
