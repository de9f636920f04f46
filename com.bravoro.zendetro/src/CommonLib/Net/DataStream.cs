/*
 * Wraps a socket as a buffered processor. Send queues byte arrays through the base class's Push,
 * and OnProcess later writes each one to the socket. A failed write clears the lock-guarded
 * Connected flag, and Send then refuses new messages.
 */
using System;
using System.Net.Sockets;
using System.Threading;

namespace CommonLib.Net
{
	/// <summary>
	/// Summary description for DataStream.
	/// </summary>
	public class DataStream : BufferedProcessor
	{
        private Socket socket;

        private bool FConnected = false;
        private Object Fsync = new Object();

        private int FMaxCount = 5000;
        public DataStream(Socket socket, String name) : base(name)
        {
            // Blocking mode makes each socket.Send in OnProcess wait until the bytes are handed to
            // the socket, and Connected starts from the socket's state at construction.
            this.socket = socket;
            socket.Blocking = true;
            socket.SetSocketOption(SocketOptionLevel.Tcp, SocketOptionName.Debug, 1);
            Connected = socket.Connected;
        }

        #region OnExecute
        protected override void OnProcess(object message)
        {
            // Any exception, including a failed cast of a non-byte-array item, only clears
            // Connected; the item is not retried.
            try
            {
                socket.Send((byte[])message);
            }
            catch (Exception)
            {
                Connected = false;
            }
        }
        #endregion

        #region get/set
        public bool Connected
        {
            set 
            {
                Monitor.Enter(Fsync);
                try
                {
                    FConnected = value;
                }
                finally
                {
                    Monitor.Exit(Fsync);
                }
            }
            get 
            {
                bool res;
                Monitor.Enter(Fsync);
                try
                {
                    res = FConnected;
                }
                finally
                {
                    Monitor.Exit(Fsync);
                }
                return res;
            }
        }
        public int MaxCount { get { return FMaxCount; } }
        #endregion

        public bool Send(byte[] message)
        {
            // Push runs only while Connected is true because && short-circuits; once it runs the
            // message stays queued even when the result is false because Push returned MaxCount
            // (5000) or more.
            bool res = (Connected && Push(message)<FMaxCount);
            return res;
        }
        public override void Dispose()
        {
            base.Dispose();
            // Shutdown and Close each have their own try, so a throw from Shutdown still lets
            // Close release the socket.
            try
            {
                socket.Shutdown(SocketShutdown.Both);
            }
            catch (System.Exception)
            {
            }
            try
            {
                socket.Close();
            }
            catch (System.Exception)
            {
            }
        }
    }
}
