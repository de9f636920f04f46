namespace com.bravoro.zendetro.export.Dde {
    using System;
    using System.Collections;

	/// <summary>
	/// DDE instance registered with the DDE management library.
	/// </summary>
    internal sealed partial class DdeContext : IDisposable {
		/// <summary>
		/// DDE instance identifier.
		/// </summary>
        private uint instanceId;
		/// <summary>
		/// delegate kept alive for the dde call back function
		/// </summary>
        private Ddeml.DdeDelegate callback;
        private bool disposed;
        private NotifyHandler disconnectedHandler;
        private NotifyHandler registeredHandler;
        private WeakReferenceTable conversationTable = new WeakReferenceTable();
        private WeakReferenceTable serviceTable = new WeakReferenceTable();

		/// <summary>
		/// Initializes the DDE instance.
		/// </summary>
        public DdeContext() {
            // The delegate is kept in a field so the collector cannot free it while native code
            // still calls it.
            callback = new Ddeml.DdeDelegate(OnDdeCallback);
            uint result = Ddeml.DdeInitialize(ref instanceId, callback, 0u, 0u);
            // A nonzero result or a zero instance ID both count as failure, and the constructor
            // throws.
            if (result != 0u || instanceId == 0u) {
                string message = DdeResources.GetString("Exception.InitializeFailed");
                throw new DdeException(message);
            }
        }

        ~DdeContext() {
            // From the finalizer only unmanaged cleanup may run, as other objects may already be
            // gone.
            Dispose(false);
        }

        public void Dispose() {
            Dispose(true);
            // After an explicit dispose the finalizer is not needed.
            GC.SuppressFinalize(this);
        }

		/// <summary>
		/// Arguments of a DDE notification.
		/// </summary>
        public sealed class NotifyArgs {
            private string text = "";

            internal NotifyArgs() {
            }
        }

		/// <summary>
		/// Table of weakly referenced objects.
		/// </summary>
        private sealed partial class WeakReferenceTable : IEnumerable {
            private IDictionary table = new Hashtable();

            public WeakReferenceTable() {
            }

            /// <summary>
            /// Only targets still alive are returned; a snapshot is taken, so the table may change
            /// while it is enumerated.
            /// </summary>
            public IEnumerator GetEnumerator() {
                ArrayList alive = new ArrayList();
                foreach (DictionaryEntry entry in table) {
                    object target = ((WeakReference)entry.Value).Target;
                    if (target != null) {
                        alive.Add(target);
                    }
                }
                return alive.GetEnumerator();
            }
        }

        public delegate void NotifyHandler(object sender, NotifyArgs args);
    }
}
