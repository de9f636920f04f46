using System;

namespace com.bravoro.zendetro.gui.element
{
	/// <summary>
	/// An entry of the group combo of the advanced searches: a type or group with its id, shown
	/// indented by its level in the hierarchy.
	/// </summary>
	public class InstrumentTypeItem
	{
		public string Name;
		public int ID;
		public int Ierarhy;

		public InstrumentTypeItem(string name, int id, int ierarhy)
		{
			Name = name;
			ID = id;
			Ierarhy = ierarhy;
		}

		public override string ToString()
		{
			return new string(' ', Math.Max(0, Ierarhy) * 2) + Name;
		}
	}

	/// <summary>One link of a type (or group) hierarchy: the type and the type above it.</summary>
	public class GroupHierarchy
	{
		public int currentId;
		public int parentId;

		public GroupHierarchy(int currentId, int parentId)
		{
			this.currentId = currentId;
			this.parentId = parentId;
		}

		public int TypeId
		{
			get { return currentId; }
		}

		public int SuperTypeId
		{
			get { return parentId; }
		}
	}
}
