/*
 * Shared socket-layer types: callbacks for a lost connection and for state changes on a
 * NetworkStream, the ConnectState values those callbacks report, and ISocket, a blocking or
 * non-blocking socket abstraction.
 */
using System.Net;
using System.Net.Sockets;
using CommonLib;

namespace CommonLib.Net {
	#region delegates
	public delegate void ConnectionLostDelegate();
	public delegate void StateChangeDelegate(NetworkStream sender, ConnectState state);
	#endregion //delegates

	#region enums
	public enum ConnectState {
		Connecting,
		Connected,
		Disconnecting,
		Disconnected,
		WriteError,
		ReadError,
		Ready
	}
	#endregion //enums

	#region interfaces
	/// <summary>
	/// Send takes a whole buffer and Receive returns a count, the same split as
	/// System.Net.Sockets.Socket.
	/// </summary>
	public interface ISocket {
		void Send(byte[] buffer);
		int  Receive(byte[] buffer);
		void Close();
		void Shutdown(SocketShutdown sockShut);
		void Connect(IPEndPoint ipEndPoint);
		bool Connected {get;}
		bool Blocking{get; set;}
		bool IsSecure {get;}
	}
	#endregion //interfaces
}
