using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.cache
{
	/// <summary>Names for the DynProperty type codes used by the cache's property lists.</summary>
	public class DynPropertyTypes
	{
		public const int STRING = DynProperty.STRING;
		public const int DOUBLE = DynProperty.DOUBLE;
		public const int COMBOBOX = DynProperty.COMBOBOX;
	}
}
