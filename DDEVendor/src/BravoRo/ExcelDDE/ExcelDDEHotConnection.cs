/*
 * Runs one DDEML client instance and turns server pushes into .NET events. The constructor
 * registers DdeCallback with DdeInitialize and hands the resulting instance id to a
 * TopicDescriptorCollection, which uses it to open conversations and advise loops. When the server
 * sends an XTYP_ADVDATA transaction, the callback reads the topic name, item name and data bytes,
 * then finds the matching descriptors. It raises Data only when ItemDescriptor.setData reports
 * that the value changed. Dispose clears the topics before calling DdeUninitialize, so unsubscribe
 * and disconnect calls still run against a live instance.
 */
using System;
using System.Text;

namespace BravoRo.ExcelDDE
{
	public class ExcelDDEHotConnection : System.IDisposable
	{
        AdviseDelegate _adviseDelegate;
        /// <summary>
        /// Kept in a field so the delegate passed to native code stays reachable; if only a local
        /// held it, the garbage collector could reclaim it while DDEML still calls it.
        /// </summary>
        UnsafeNative.DdeCallback ddeCallbackDelegate;
        TopicDescriptorCollection _tdc;
        /// <summary>
        /// Instance id that DdeInitialize fills in. It is used here for DdeQueryString and copied
        /// into the topic collection.
        /// </summary>
        uint id_inst;

        protected virtual void OnData( AdviseEventArgs e )
        {
            if ( _adviseDelegate != null )
            {
                _adviseDelegate( this, e );
            }
        }

        public event AdviseDelegate Data
        {
            add
            {
                _adviseDelegate += value;
            }
            remove
            {
                if ( _adviseDelegate != null )
                {
                    _adviseDelegate -= value;
                }
            }
        }

        #region CallbackDelegate
        private IntPtr DdeCallback(
            uint messageType, uint clipFormat,
            IntPtr hConv, IntPtr hsz1, IntPtr hsz2,
            IntPtr hData, uint dwData1, uint dwData2
            )
        {
            switch ( messageType )
            {
                case UnsafeNative.XTYP_ADVDATA:

                    // Topic and item names are read back as ANSI text into 256-character buffers,
                    // so longer names come back truncated.
                    StringBuilder sbTopic = new StringBuilder(256);
                    UnsafeNative.DdeQueryString(id_inst, hsz1, sbTopic, (uint)sbTopic.Capacity, UnsafeNative.CP_WINANSI );

                    StringBuilder sbItem = new StringBuilder(256);
                    UnsafeNative.DdeQueryString(id_inst, hsz2, sbItem, (uint)sbItem.Capacity, UnsafeNative.CP_WINANSI );
                    
                    // Two-call pattern: the first call, with a null buffer, returns the byte
                    // count, and the second copies exactly that many bytes.
                    uint bufLen = UnsafeNative.DdeGetData( hData, null, 0, 0 );
                    byte[] buffer = new byte[bufLen];
                    bufLen = UnsafeNative.DdeGetData( hData, buffer, (uint)buffer.Length, 0 );

                    // The lookup uses the topic string the server reports, so it must equal the
                    // string that was given to Topics.Add.
                    TopicDescriptor     td = _tdc[sbTopic.ToString()];

                    ItemDescriptor      id = td[sbItem.ToString()];
                    // Data fires only when the bytes differ from the stored ones, so repeated
                    // identical pushes raise nothing.
                    if ( id != null && id.setData( buffer ) )
                        OnData( new AdviseEventArgs( id, td ) );

                    // The advise data is acknowledged whether or not the item was found or
                    // changed.
                    return new System.IntPtr( UnsafeNative.DDE_FACK );

                default:
                    // Every other transaction type gets a null handle back.
                    return System.IntPtr.Zero;
            }
        }

        #endregion CallbackDelegate

        public TopicDescriptorCollection Topics
        {
            get
            {
                return _tdc;
            }
        }

        public ExcelDDEHotConnection()
        {
            ddeCallbackDelegate = new UnsafeNative.DdeCallback( DdeCallback );

            // This must run before the collection is built, because the collection copies id_inst
            // by value.
            UnsafeNative.DdeInitialize(
                ref id_inst,
                ddeCallbackDelegate,
                0, 0);
            
            _tdc = new TopicDescriptorCollection( id_inst );
        }

        /// <summary>
        /// Runs from both Dispose and the finalizer. The disposing flag only decides whether
        /// finalization is suppressed.
        /// </summary>
        private void Dispose(bool disposing)
        {
            _tdc.Dispose();

            UnsafeNative.DdeUninitialize(id_inst);

    		if ( disposing )
            {
			    System.GC.SuppressFinalize( this );
            }
        }
	
        public virtual void Dispose()
        {
            this.Dispose( true );
        }

        ~ExcelDDEHotConnection()
        {
            this.Dispose( false );
        }
	} //ExcelDDEHotConnection
}
