using System;
using System.Net;
using System.Net.Sockets;

namespace CommonLib.Net
{
	/// <summary>
	/// TCP stream with a reader thread (from ReceiveStream) and direct writes. The feed streams
	/// (IQFNetStream, MIROLIANetStream) derive from it and cut the received text in OnAppendData.
	/// A Disconnect the caller asked for does not raise ConnectionLost.
	/// </summary>
	public class NetworkStream : ReceiveStream
	{
		// Names the writing side; writes go out on the caller's thread.
		private string FWriteName;

		public NetworkStream(string readName, string writeName) : base(readName)
		{
			FWriteName = writeName;
		}

		public event StateChangeDelegate StateChange;

		public virtual bool Connect(string address, int port)
		{
			return base.Connect(address, port, null);
		}

		public virtual bool Connect(IPEndPoint ipEndPoint)
		{
			return base.Connect(ipEndPoint, null);
		}

		/// <summary>
		/// Sends on the caller's thread; false when not connected or the send fails.
		/// </summary>
		public new virtual bool Write(byte[] message)
		{
			return Connected && base.Write(message);
		}

		public virtual bool Write(string message)
		{
			return Write(Encoder.ToByteArray(message));
		}

		protected override ISocket GetSocket()
		{
			return new TcpSocket();
		}

		protected override void SetState(ConnectState state)
		{
			base.SetState(state);
			CallOnStateChange(state);
		}

		protected virtual void CallOnStateChange(ConnectState state)
		{
			if (StateChange != null)
				StateChange(this, state);
		}

		protected override void CallOnConnectionLost()
		{
			if (State != ConnectState.Disconnecting)
				base.CallOnConnectionLost();
		}

		/// <summary>
		/// ISocket over a plain System.Net.Sockets.Socket, made for the endpoint's address family.
		/// </summary>
		private class TcpSocket : ISocket
		{
			private Socket FSocket;

			public void Connect(IPEndPoint ipEndPoint)
			{
				FSocket = new Socket(ipEndPoint.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
				FSocket.Connect(ipEndPoint);
			}

			public void Send(byte[] buffer)
			{
				FSocket.Send(buffer);
			}

			public int Receive(byte[] buffer)
			{
				return FSocket.Receive(buffer);
			}

			public void Close()
			{
				FSocket.Close();
			}

			public void Shutdown(SocketShutdown sockShut)
			{
				FSocket.Shutdown(sockShut);
			}

			public bool Connected
			{
				get{return FSocket != null && FSocket.Connected;}
			}

			public bool Blocking
			{
				get{return FSocket.Blocking;}
				set{FSocket.Blocking = value;}
			}

			public bool IsSecure
			{
				get{return false;}
			}
		}
	}
}
