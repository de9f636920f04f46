/*
 * Takes order client callbacks through the IOrderEvents interface and passes each one to the
 * matching miroliaOrderClient_ method on the vendor given at construction. Arguments go through
 * unchanged, with no cast, check or state kept here.
 */
namespace DalriRia
{
	/// <summary>
	/// Forwards the order client's events to the vendor.
	/// </summary>
	internal class MiroliaOrderClientEvents : DalriRia.Interop.IOrderEvents
	{
		/// <summary>
		/// This is assigned only in the constructor, so every event goes to the same vendor.
		/// </summary>
		private MiroliaComVendor m_vendor;

		/// <summary>
		/// The vendor must not be null. Every callback dereferences it without a check.
		/// </summary>
		public MiroliaOrderClientEvents( MiroliaComVendor miroliaInterface)
		{
			m_vendor = miroliaInterface;
		}

		/// <summary>
		/// lErrorCode is passed on unchanged. How it is read is up to the vendor.
		/// </summary>
		public void OnConnect( int lErrorCode)
		{
			m_vendor.miroliaOrderClient_OnConnect( lErrorCode);
		}

		public void OnClose( int lErrorCode)
		{
			m_vendor.miroliaOrderClient_OnClose( lErrorCode);
		}

		public void OnLogonSucceed()
		{
			m_vendor.miroliaOrderClient_OnLogonSucceed();
		}

		/// <summary>
		/// pOrd stays typed as object here and is passed on as is, null included.
		/// </summary>
		public void OnSubmit( object pOrd)
		{
			m_vendor.miroliaOrderClient_OnSubmit( pOrd);
		}

		public void OnAcknowledge( object pOrd)
		{
			m_vendor.miroliaOrderClient_OnAcknowledge( pOrd);
		}

		public void OnExecute( object pOrd)
		{
			m_vendor.miroliaOrderClient_OnExecute( pOrd);
		}

		public void OnRemove( object pOrd)
		{
			m_vendor.miroliaOrderClient_OnRemove( pOrd);
		}

		/// <summary>
		/// History, position and account callbacks follow the same pattern, each calling exactly
		/// one vendor method with its argument unchanged.
		/// </summary>
		public void OnHistoryAdded( object pHist)
		{
			m_vendor.miroliaOrderClient_OnHistoryAdded( pHist);
		}

		public void OnPositionAdded( object pPos)
		{
			m_vendor.miroliaOrderClient_OnPositionAdded( pPos);
		}

		public void OnPositionUpdated( object pPos)
		{
			m_vendor.miroliaOrderClient_OnPositionUpdated( pPos);
		}

		public void OnBalanceUpdate( object pAcct)
		{
			m_vendor.miroliaOrderClient_OnBalanceUpdate( pAcct);
		}

		public void OnDefaultAccountChanged( object pAcct)
		{
			m_vendor.miroliaOrderClient_OnDefaultAccountChanged( pAcct);
		}

		public void OnAccountLoading( object pAcct)
		{
			m_vendor.miroliaOrderClient_OnAccountLoading( pAcct);
		}

		public void OnAccountLoaded( object pAcct)
		{
			m_vendor.miroliaOrderClient_OnAccountLoaded( pAcct);
		}

		public void OnCancelPlaced( object pOrd)
		{
			m_vendor.miroliaOrderClient_OnCancelPlaced( pOrd);
		}

		public void OnReplacePlaced( object pOrd)
		{
			m_vendor.miroliaOrderClient_OnReplacePlaced( pOrd);
		}

		/// <summary>
		/// Rejections go to their own vendor methods, separate from OnCancelPlaced and
		/// OnReplacePlaced.
		/// </summary>
		public void OnReplaceRejected( object pOrd)
		{
			m_vendor.miroliaOrderClient_OnReplaceRejected( pOrd);
		}

		public void OnCancelRejected( object pOrd)
		{
			m_vendor.miroliaOrderClient_OnCancelRejected( pOrd);
		}
	}
}
