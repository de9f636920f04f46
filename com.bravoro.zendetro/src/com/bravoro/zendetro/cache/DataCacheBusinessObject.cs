/*
 * Base for objects that keep a reference to a shared BaseDataCache, given through the constructor
 * or the DataCache property, and build an Id from that cache's vendor name; Dispose does nothing
 * here and is open to overriding.
 */
namespace com.bravoro.zendetro.cache
{
	public class DataCacheBusinessObject : IDataCacheBusinessObject, System.IDisposable
	{
		protected BaseDataCache FDataCache = null;


		public BaseDataCache DataCache
		{
			get
			{
				return FDataCache;
			}
			set
			{
				this.FDataCache = value;
			}
		}


		public virtual string Id
		{ 
			get
			{
				// With no cache the Id is an empty string, otherwise the vendor name in
				// parentheses, so a vendor name X gives "(X)".
				if (FDataCache == null) return ""; 
				return "("+this.FDataCache.VendorName +")";
			}
		}

		/// <summary>
		/// Constructor 
		/// </summary>
		protected DataCacheBusinessObject()
		{
		}
	
		/// <summary>
		/// Constructor 
		/// </summary>
		/// <param name="dataCache"></param>
		protected DataCacheBusinessObject(BaseDataCache dataCache)
		{
			this.FDataCache = dataCache;
		}


		public virtual void Dispose()
		{
		}

	}
}
