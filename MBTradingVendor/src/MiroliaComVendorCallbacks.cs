/*
 * Adapts the manager's event interface to MiroliaComVendor: every callback calls the vendor's
 * matching handler synchronously, so the event's caller waits for that handler and receives any
 * exception it throws.
 */
using System;

namespace DalriRia
{
    /// <summary>
    /// Forwards each AbstractDalriRia callback to the matching comMgrClass_ handler on the given
    /// MiroliaComVendor, without changing the arguments.
    /// </summary>
    internal class MiroliaComVendorCallbacks
         : DalriRia.Interop.IManagerEvents
    {
        /// <summary>
        /// The vendor every event goes to; the constructor sets it once and nothing replaces it, so
        /// a null argument makes every callback throw NullReferenceException.
        /// </summary>
        private MiroliaComVendor miroliaInterface;

        public MiroliaComVendorCallbacks(MiroliaComVendor miroliaInterface)
        {
            this.miroliaInterface = miroliaInterface;
        }

        #region AbstractDalriRia Members

        public void OnHealthUpdate(DalriRia.Structs.enumServerIndex index, DalriRia.Structs.enumConnectionState state)
        {
            miroliaInterface.comMgrClass_OnHealthUpdate(index, state);
        }

        /// <summary>
        /// pAlert stays an untyped object here; any cast is left to the vendor's handler.
        /// </summary>
        public void OnAlertAdded(Object pAlert)
        {
            miroliaInterface.comMgrClass_OnAlertAdded(pAlert);
        }

        public void OnHotKeysModified()
        {
            miroliaInterface.comMgrClass_OnHotKeysModified();
        }

        public void OnAlertsRefresh()
        {
            miroliaInterface.comMgrClass_OnAlertsRefresh();
        }

        public void OnCriticalShutdown()
        {
            miroliaInterface.comMgrClass_OnCriticalShutdown();
        }

        #endregion
    }
}
