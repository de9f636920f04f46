namespace com.bravoro.zendetro.controls.element
{
	/// <summary>
	/// A tool strip item whose visibility the user customises (IsVisability) and which the
	/// user's rights may withhold (IsAccess).
	/// </summary>
	public interface AccessToolStripItem
	{
		bool IsVisability { get; set; }
		bool IsAccess { get; set; }
	}
}
