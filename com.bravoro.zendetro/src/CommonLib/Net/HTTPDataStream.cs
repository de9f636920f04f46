/*
 * Streams byte arrays to a wrapped Stream on the BufferedProcessor background thread: Send queues
 * a buffer, the base loop later hands it to OnProcess, which writes and flushes it. Any write
 * failure clears Connected, and from then on Send refuses new buffers.
 */
using System;
using System.IO;
using CommonLib;

namespace CommonLib.Net
{
    /// <summary>
    /// Writes queued byte buffers to a stream on a background thread.
    /// </summary>
    public class HTTPDataStream : BufferedProcessor
    {
        private Stream stream;
        private bool bConnected;
        private object synchObj = new object();
        /// <summary>
        /// Soft queue limit checked by Send and exposed as MaxCount.
        /// </summary>
        private int nQueueSize = 5000;

        public HTTPDataStream(Stream context, string name)
            : base(name)
        {
            stream = context;
            bConnected = true;
        }
        //
        protected override void OnProcess(object message)
        {
            try
            {
                byte[] buf = (byte[])message;
                stream.Write(buf, 0, buf.Length);
                stream.Flush();
            }
            catch (Exception)
            {
                Connected = false;
            }
        }
        // indicates if the connection is alive
        public bool Connected
        {
            get
            {
                lock (synchObj)
                {
                    return bConnected;
                }
            }
            set
            {
                lock (synchObj)
                {
                    bConnected = value;
                }
            }
        }

        public int MaxCount
        {
            get
            {
                return this.nQueueSize;
            }
        }
        //
        public bool Send(byte[] message)
        {
            // Push returns the queue length after enqueueing, so the buffer is queued even when
            // false comes back: with 4999 waiting, Push yields 5000 and 5000 < 5000 fails. When
            // disconnected, short-circuiting skips Push and nothing is queued.
            bool ret = Connected && Push(message) < nQueueSize;
            return ret;
        }

        public override void Dispose()
        {
            // the base will set special interrupt flag to IO thread
            base.Dispose();
            // Flush and Close errors are swallowed so a broken stream does not stop Dispose.
            try
            {
                stream.Flush();
            }
            catch (Exception)
            {
            }
            try
            {
                stream.Close();
            }
            catch (Exception)
            {
            }
        }
    }
}
