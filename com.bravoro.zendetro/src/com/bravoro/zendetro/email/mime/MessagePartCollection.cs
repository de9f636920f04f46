/*
 * Holds the sub-parts of a MIME entity, keeping list slot 0 for the entity's original body. The
 * indexer, Count and the searches shift by one to skip that slot, while Contains and Remove see
 * the raw list.
 */
namespace com.bravoro.zendetro.email.mime
{
	using System;
	using System.Collections;

	[Serializable]
	public class MessagePartCollection : CollectionBase
	{
		private MessageBase _parent;

		public MessagePartCollection( MessageBase parent)
		{
			this._parent = parent;
		}

		public MessagePart Add()
		{
			// The new part's parent is the entity that owns this collection.
			MessagePart messagePart = new MessagePart( this.Parent );
			List.Add( messagePart );
			return messagePart;
		}

		public void Add( MessagePart messagePart )
		{
			List.Add( messagePart );
		}

		public void Remove(MessagePart messagePart)
		{
			List.Remove(messagePart);
		}

		// Provide the strong-typed item property.
		public MessagePart this[int index]
		{
			get
			{
				// Public index 0 maps to list slot 1, because slot 0 holds the original body.
				return (MessagePart) List[index + 1]; // 0 index is original body.
			}
			set
			{
				List[index + 1] = value; // 0 index is original body.
			}
		}

		public MessageBase Parent
		{
			get {return _parent;}
		}

		public int Count
		{
			get
			{
				// Excludes the body slot: a list of 3 entries reports 2, and an empty list reports
				// 0.
				if ( List.Count > 0)
					return List.Count - 1;
				return List.Count;
			}
		}

		public bool Contains(MessagePart part)
		{
			return List.Contains(part);
		}

		internal void AddAttachments (AttachmentCollection	attachments)
		{
			for (int i = 0; i < this.Count; i++)
			{
				this[i].AddAttachment (attachments);
			}
		}

		public MessagePart GetMessagePart(string contentId)
		{
			if ( contentId == null || contentId == "")
				return null;

			for (int i = 0; i < this.Count; i ++)
			{
				if (this[i].ContentId == contentId)
					return this[i];
			}
			return null;
		}
	}
}
