/*
 * Describes one instrument type as a serializable message: its own id, its parent type's id, a
 * display name and a sort position. These can be filled through the properties or through the
 * four-argument constructor.
 */
using System;
namespace com.bravoro.zendetro.message
{

	/// <summary>
	/// Sends info about instrument types between server and clients
	/// </summary>
	[Serializable]
	public class InstrumentTypeMessage : Message
	{
		virtual public int SuperTypeId
		{
			get
			{
				return superTypeId;
			}
			
			set
			{
				superTypeId = value;
			}
			
		}
		virtual public int TypeId
		{
			get
			{
				return typeId;
			}
			
			set
			{
				typeId = value;
			}
			
		}
		virtual public string TypeName
		{
			get
			{
				return typeName;
			}
			
			set
			{
				typeName = value;
			}
			
		}
		private int sortId;		
		private int superTypeId;
		private int typeId;
		private string typeName;
		
		public int SortId
		{
			get
			{
				return sortId;
			}
			
			set
			{
				sortId = value;
			}
			
		}

		public InstrumentTypeMessage() : base()
		{
			Code = 31;
		}
		
		/// <summary> Creates InstrumentTypeMessage using parent type id, current type id and name. 
		/// </summary>
		public InstrumentTypeMessage(int superTypeId, int typeId, string typeName, int sortId):this()
		{
			this.superTypeId = superTypeId;
			this.typeId = typeId;
			this.typeName = typeName;
			this.sortId = sortId;
		}
		
		/// <summary> Copies message to another message </summary>
		/// <param name="msg">Message to copy</param>
		public override void  CopyMessageTo(Message msg)
		{
			// The cast throws InvalidCastException when msg is another message type; a null msg
			// passes the cast and then fails on the first assignment.
			InstrumentTypeMessage im = (InstrumentTypeMessage) msg;
			im.superTypeId = superTypeId;
			im.typeId = typeId;
			im.typeName = typeName;
		}
	}
}
