namespace com.bravoro.zendetro.export.excel
{
	/// <summary>
	/// Summary description for RESULT.
	/// </summary>
	public class RESULT
	{
		public RESULT()
		{
		}

		/// <summary>
		/// Result codes: 0 means success and -1 means failure.
		/// </summary>
		public const int OK = 0;
		public const int ERROR = -1;
	}
}
