namespace com.bravoro.zendetro.gui.element
{
	/// <summary>The tile of a position in the positions panel's cells view: its columns as name/value rows.</summary>
	public class PositionCell : DefaultCell
	{
		public PositionCell(ITableItem associatedItem)
			: base(associatedItem)
		{
		}

		public override Cell Copy(ITableItem item)
		{
			return new PositionCell(item);
		}
	}

	/// <summary>The tile of an account in the accounts panel's cells view (online sources).</summary>
	public class StatusCell : DefaultCell
	{
		public StatusCell(ITableItem associatedItem)
			: base(associatedItem)
		{
		}

		public override Cell Copy(ITableItem item)
		{
			return new StatusCell(item);
		}
	}
}
