/*
 * Holds one node of an instrument-type tree built from an InstrumentTypeMessage, with
 * CreateInstrumentTypeMessage writing the same four fields back into a new message. Id and TypeId
 * read and write the same field. Ierarhy uses the owning data cache to walk parent links and
 * report the node's depth.
 */
using com.bravoro.zendetro.message;

namespace com.bravoro.zendetro.cache
{
	public class InstrumentType : DataCacheBusinessObject
	{
		public InstrumentType(InstrumentTypeMessage mess, BaseDataCache dataCache)
			: base(dataCache)
		{
			typeId_Renamed = mess.TypeId;
			superTypeId_Renamed = mess.SuperTypeId;
			name = mess.TypeName;
			sortId = mess.SortId;
		}
		
		private string name = "";
		private int sortId;
		private int typeId_Renamed;
		private int superTypeId_Renamed;
		
		public virtual string Name
		{
			get
			{
				return name;
			}
			
			set
			{
				this.name = value;
			}
			
		}
		public int SortId
		{
			get
			{
				return sortId;
			}
			
			set
			{
				this.sortId = value;
			}
			
		}
		public virtual int Id
		{
			get
			{
				return typeId_Renamed;
			}
			
			set
			{
				this.typeId_Renamed = value;
			}
			
		}
		public virtual int TypeId
		{
			get
			{
				return typeId_Renamed;
			}
			
			set
			{
				this.typeId_Renamed = value;
			}
			
		}
		public virtual int SuperTypeId
		{
			get
			{
				return superTypeId_Renamed;
			}
			
			set
			{
				this.superTypeId_Renamed = value;
			}
			
		}
		
		public InstrumentTypeMessage CreateInstrumentTypeMessage()
		{
			InstrumentTypeMessage mess = new InstrumentTypeMessage();
			mess.TypeId = typeId_Renamed;
			mess.SuperTypeId = superTypeId_Renamed;
			mess.TypeName = name;
			mess.SortId = sortId;
			return mess;
		}
		
		/// <summary>
		/// Counts ancestors by following superTypeId through the cache until a lookup returns null
		/// or a self-parented root is reached, which is not counted: for A under B under C, where C
		/// is its own parent, the result is 1. Without a cache it is 0.
		/// </summary>
		public int Ierarhy
		{
			get
			{
				int ret = 0;
				if (DataCache != null)
				{
					for (InstrumentType current = DataCache.getInstrumentTypeById(superTypeId_Renamed); current != null; current = DataCache.getInstrumentTypeById(current.superTypeId_Renamed))
					{
						if (current.superTypeId_Renamed == current.typeId_Renamed)
						{
							break;
						}
						++ret;
					}
				}
				return ret;
			}
			
		}
		
		public override string ToString()
		{
			return name;
		}
	}
}
