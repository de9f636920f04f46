/*
 * Covers the registration side of the DDE context. Services and client conversations are stored in
 * weak-reference tables, each keyed by itself, and the DDEML callback searches the service table
 * to decide whether to accept a connect. Dispose uninitializes the DDEML instance at most once.
 */
namespace com.bravoro.zendetro.export.Dde {
    using System;

    internal sealed partial class DdeContext {
        internal uint GetInstanceId() {
            return instanceId;
        }

        /// <summary>Registers a service so that connects to its name are accepted.</summary>
        internal void RegisterService(DdeService service) {
            // Add wraps the service in a WeakReference, so registering it does not keep it alive.
            serviceTable.Add(service, service);
        }

        internal void RegisterClient(DdeClient client) {
            conversationTable.Add(client, client);
        }

        private IntPtr OnDdeCallback(uint uType, uint uFmt, IntPtr hConv, IntPtr hsz1, IntPtr hsz2, IntPtr hData, uint dwData1, uint dwData2) {
            // A connect is accepted when a registered service owns the requested service name.
            if (uType == Ddeml.XTYP_CONNECT) {
                foreach (DdeService service in serviceTable) {
                    if (service.ServiceHandle == hsz2) {
                        // Returning 1 accepts the conversation. IntPtr.Zero refuses it, and it is
                        // also the answer for every other transaction type.
                        return new IntPtr(1);
                    }
                }
            }
            return IntPtr.Zero;
        }

        private void Dispose(bool disposing) {
            if (!disposed) {
                // The flag is set before DdeUninitialize, so a repeated Dispose releases the
                // instance only once.
                disposed = true;
                Ddeml.DdeUninitialize(instanceId);
            }
        }

        private sealed partial class WeakReferenceTable {
            public void Add(object key, object target) {
                table[key] = new WeakReference(target);
            }
        }
    }
}
