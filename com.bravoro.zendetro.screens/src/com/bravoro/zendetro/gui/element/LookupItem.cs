using System;

namespace com.bravoro.zendetro.gui.element
{
	/// <summary>
	/// The Tag of every node of a BaseItemLookup tree: the object the node stands for (Value), a
	/// display or extra object (Tag), whether the node is a folder (IsGroup) and whether Value is
	/// another node this one refers to (IsRef, e.g. a route under an instrument).
	/// </summary>
	public class LookupItem
	{
		public object Value;
		public object Tag;
		public bool IsGroup;
		public bool IsRef;

		public LookupItem(bool isGroup)
		{
			IsGroup = isGroup;
		}

		public LookupItem(object value, object tag)
			: this(value, false, tag)
		{
		}

		public LookupItem(object value, bool isGroup, object tag)
		{
			Value = value;
			IsGroup = isGroup;
			Tag = tag;
		}

		public override string ToString()
		{
			return Value != null ? Value.ToString() : "";
		}
	}
}
