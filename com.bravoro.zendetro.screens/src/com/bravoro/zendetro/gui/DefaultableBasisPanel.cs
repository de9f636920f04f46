using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.gui
{
	/// <summary>
	/// Settings a window saves and restores with defaults. Only its flags are used: each names the
	/// kind of a saved form argument and is the DynProperty type code of the property's editor.
	/// </summary>
	public class DefaultableBasisPanel
	{
		public enum DefaultFlags
		{
			FormArgsInts = DynProperty.INTEGER,
			FormArgsStrs = DynProperty.STRING,
			FormArgsBooleans = DynProperty.BOOLEAN,
			FormArgsFile = DynProperty.FILENAME,
			FormArgsPath = DynProperty.FOLDERNAME,
		}
	}
}
