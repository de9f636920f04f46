/*
 * Gives an object a read-only BaseDataCache property; IInstrument inherits it.
 */
namespace com.bravoro.zendetro.cache
{
	public interface IDataCacheBusinessObject
	{
		BaseDataCache DataCache { get; }
	}
}
