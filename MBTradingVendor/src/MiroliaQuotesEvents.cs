/*
 * Forwards quote-connection callbacks (connect, close, logon success) unchanged to the vendor
 * object supplied at construction, which does the actual handling.
 */
namespace DalriRia
{
    class miroliaQuotesEvents : DalriRia.Connection.IConnectionEvents
    {
        /// <summary>
        /// Set only by the constructor; a null vendor makes every callback throw.
        /// </summary>
        DalriRia.MiroliaComVendor vendor;
        public miroliaQuotesEvents(DalriRia.MiroliaComVendor miroliaInterface)
        {
            vendor = miroliaInterface;
        }
        public void OnConnect(int lErrorCode)
        {
            this.vendor.miroliaQuotes_OnConnect(lErrorCode);
        }

        public void OnClose(int lErrorCode)
        {
            this.vendor.miroliaQuotes_OnClose(lErrorCode);

        }

        public void OnLogonSucceed()
        {
            this.vendor.miroliaQuotes_OnLogonSucceed();

        }
    }
}
