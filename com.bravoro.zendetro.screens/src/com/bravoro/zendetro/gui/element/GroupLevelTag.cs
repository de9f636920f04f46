namespace com.bravoro.zendetro.gui.element
{
	/// <summary>
	/// Tag of a grouping menu item: the group level and the index of the column.
	/// </summary>
	internal class GroupLevelTag
	{
		public int Level;
		/// <summary>
		/// -1 stands for no column.
		/// </summary>
		public int Index = -1;

		public GroupLevelTag(int level, int index)
		{
			Level = level;
			Index = index;
		}
	}
}
