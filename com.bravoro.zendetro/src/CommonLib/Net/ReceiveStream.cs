using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Text;

namespace CommonLib.Net
{
	/// <summary>
	/// 流访问基类
	/// </summary>
	public class ReceiveStream : IDisposable
	{
		public ReceiveStream(string readName)
		{
			FReadName = readName;
		}
		#region 读取写入
		public bool Write(byte[] message)
		{
			try
			{
				if ( FSocket != null )
					FSocket.Send(message);
				return true;
			}
			catch(Exception)
			{
			}
			return false;
		}

		private void DoWrite(object data)
		{
			Write((byte[])data);
		}

		public void BeginWrite(byte[] message)
		{
			ThreadPool.QueueUserWorkItem(new WaitCallback(DoWrite), message);
		}

		/// <summary>
		/// Guards swapping the receive buffer. A read already in progress keeps using the array it
		/// took.
		/// </summary>
		private readonly object FLockReadBuffer =new object();
		private int FReadBufferSize = DEFAULT_READ_BUFFER_SIZE;
		private byte[] FBuffer = new byte[DEFAULT_READ_BUFFER_SIZE];
		public int ReadBufferSize
		{
			get{return FReadBufferSize;}
			set
			{
				// The size field is set outside the lock, so it may briefly differ from the buffer
				// in use.
				FReadBufferSize = value;
				lock(FLockReadBuffer)
				{
					FBuffer=new byte[value];
				}
			}
		}
		
		private byte[] GetBuffer()
		{
			lock(FLockReadBuffer)
			{
				return FBuffer;
			}
		}
		
		/// <summary>
		/// Held while a read thread is set and started, and while StopReadThread takes it: a
		/// Disconnect during a reconnect from ConnectionLost then never joins a thread that has not
		/// started (Mono's Join of one that is being started ends the process).
		/// </summary>
		private readonly object FLockReadThread = new object();

		private void StartReadThread() 
		{
			// At most one read thread at a time; a second start is a no-op while one is running.
			lock (FLockReadThread)
			{
				if (FReadThread == null) 
				{
					Thread t = new Thread(new ThreadStart(Read));
					t.Name = FReadName;
					t.IsBackground = true;
					FReadThread = t;
					t.Start();
				}
			}
		}

		private void StopReadThread() 
		{
			Thread oldThread;
			lock (FLockReadThread)
			{
				oldThread = FReadThread;
				FReadThread = null;
			}
			// Clearing FReadThread ends the read loop, and closing the socket unblocks Receive. A
			// socket that a Connect opened while the last reader was ending has no reader of its
			// own, and is closed here too. The join waits up to 5 s, so a stuck reader can outlive
			// the call.
			if(FSocket !=null)
			{
				CloseSocket(FSocket);
				FSocket = null;
			}
			if (oldThread != null) 
			{
				oldThread.Join(5000);
			}
		}
		
		private int FMaxEmptyReads = DEFAULT_MAXREADS_COUNT;

		public int MaxEmptyReads
		{
			get{return FMaxEmptyReads;}
			set{FMaxEmptyReads = value;}
		}

		private void ClearData()
		{
			lock(FDataLock)
			{
				FBinaryData.Clear();
				FStringData.Length = 0;
			}
		}
		/// <summary>
		/// Reader loop. It ends when the thread field is cleared, Receive returns a negative value,
		/// more than MaxEmptyReads zero-byte reads arrive in a row, or after disposal. Any
		/// exception also ends it.
		/// </summary>
		private void Read()
		{
			try
			{
				ClearData();
				while (FReadThread != null) 
				{
					byte[] buf=GetBuffer();
					int errorCode = FSocket.Receive(buf);
					if (errorCode > 0) 
					{
						AppendData(buf, errorCode);
						// Only consecutive empty reads count; any data resets the counter.
						FEmptyReadCount = 0;
					} 
					else 
					{
						if (errorCode < 0) 
						{
							break;
						} 
						else 
						{
							if (errorCode == 0) 
							{
								if (++FEmptyReadCount > FMaxEmptyReads || FDisposed)
								{
									break;
								}
							}
						}
					}
				}
			} 
			catch (Exception) 
			{
			}

			//当处于正常断开过程时，后面对 FSocket做了修改，此处放弃对 FSocket 的关闭操作，
			//而由Disconnect方法进行关闭。
			if ( FState != ConnectState.Disconnecting )
			{
				CloseSocket(FSocket);
				FSocket = null;
			}
			FReadThread = null;
			// ConnectionLost is raised on the reader thread, and also after a requested
			// disconnect, but never after Dispose.
			if ( !FDisposed )
				CallOnConnectionLost();
			//间接由接收线程修改
			// A handler that connected again has started a new reader, which now owns the state.
			if ( FReadThread == null )
				FState = ConnectState.Disconnected;
		}
		private readonly object FDataLock = new Object();

		private IEncorder FEncoder = new Encoder(Encoding.UTF8);
		public IEncorder Encoder
		{
			get{return FEncoder;}
			set{FEncoder = value;}
		}
		private bool FTextMode = false;
		public bool TextMode
		{
			get
			{
				lock(FDataLock)
				{
					return FTextMode;
				}
			}
			set
			{
				lock(FDataLock)
				{
					FTextMode = value;
				}
			}
		}

		public int DataLength
		{
			get
			{
				lock(FDataLock)
				{
					// Only the buffer that matches the current mode grows; switching modes does
					// not convert data already held.
					return FTextMode ? FStringData.Length : FBinaryData.Length;
				}
			}
		}

		private void AppendData(byte[] buffer, int len)
		{
			lock(FDataLock)
			{
				if(FTextMode)
				{
					FStringData.Append(FEncoder.ToString(buffer, len));
				}
				else
				{
					FBinaryData.Append(buffer,len);
				}
			}
			// Called outside the data lock, so overrides can call CutData or GetData without
			// deadlocking.
			OnAppendData();
		}

		virtual protected void OnAppendData()
		{
			//do nothing.
		}

		public void CutData(int count)
		{
			lock(FDataLock)
			{
				if(FTextMode)
				{
					FStringData.Remove(0,count);
				}
				else
				{
					FBinaryData.Remove(0,count);
				}
			}
		}
		
		public StringBuilder GetData()
		{
			StringBuilder s;
			lock(FDataLock)
			{
				s = new StringBuilder(FStringData.Length);
				s.Append(FStringData);
			}
			return s;
		}
		
		public byte[] GetBinaryData()
		{
			byte[] ret;
			lock(FDataLock)
			{
				ret= FBinaryData.GetBytes();
			}
			return ret;
		}

		public byte[] GetBinaryData(int count)
		{
			byte[] ret;
			lock(FDataLock)
			{
				ret= FBinaryData.GetBytes(count);
			}
			return ret;
		}
		
		public StringBuilder GetData(int count)
		{
			StringBuilder ret;
			lock(FDataLock)
			{
				// The capacity comes from the binary buffer, but the characters are copied from
				// the text buffer. count is capped at the text length.
				ret = new StringBuilder(FBinaryData.Length);
				count=count<FStringData.Length?count:FStringData.Length;
				for( int i=0; i<count; ++i )
					ret.Append(FStringData[i]);
			}
			return ret;
		}
		
		#endregion
		#region 事件
		private ConnectionLostDelegate FConnectionLost = null;
		public event ConnectionLostDelegate ConnectionLost
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				FConnectionLost += value;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				FConnectionLost -= value;
			}
		}
		
		protected virtual void CallOnConnectionLost()
		{
			// Handlers are invoked on the reader thread.
			if (FConnectionLost != null)
				FConnectionLost();
		}
		#endregion
		#region 连接
		private ConnectState FState = ConnectState.Disconnected;
		public ConnectState State
		{
			get{return FState;}
		}
		protected virtual void SetState(ConnectState state)
		{
			FState = state;
		}

		private string FHostAddress = "localhost";
		public string Address
		{
			get{return FHostAddress;}
		}

		private int FHostIPPort = 5000;
		public int Port
		{
			get{return FHostIPPort;}
		}

		private void CloseSocket(ISocket fSocket)
		{
			try
			{
				fSocket.Shutdown(SocketShutdown.Both);
			}
			catch(Exception)
			{}
			try
			{
				fSocket.Close();
			}
			catch(Exception)
			{}
		}

		/// <summary>
		/// Tries to connect.
		/// </summary>
		///Address specifies, Port Specifies
		/// <returns>true is success, false is failure. </returns>
		public virtual bool Connect()
		{
			return Connect(FHostAddress, FHostIPPort, null);
		}

		protected virtual ISocket GetSocket()
		{
			return null;
		}
		/// <summary>
		/// Tries to connect and write first packet to server.
		/// </summary>
		///
		/// <param name="address">The address of host to connect</param>
		/// <param name="port">The IP port specify the service</param>
		/// <param name="data"> The first packet data to send.
		/// Null to ignore it.</param>
		/// <returns>true is success, false is failure. </returns>
		public virtual bool Connect(string address, int port, byte[] data)
		{
			SetState(ConnectState.Connecting);
			try
			{
				// Uses the first resolved address only. Any failure, including GetSocket returning
				// null in this base class, gives false.
				IPAddress ip = Dns.Resolve(address).AddressList[0];
				IPEndPoint ipEndPoint=new IPEndPoint(ip, port);
				ISocket socket = GetSocket();
				socket.Connect(ipEndPoint);
				FSocket = socket;
				FHostAddress = address;
				FHostIPPort = port;
			}
			catch(Exception)
			{
				FSocket = null;
				SetState(ConnectState.Disconnected);
				return false;
			}
			// If the first packet fails, the socket is closed and no read thread is started.
			try
			{
				if(data != null)
					FSocket.Send(data);
			}
			catch(Exception)
			{
				CloseSocket(FSocket);
				FSocket = null;
				SetState(ConnectState.Disconnected);
				return false;
			}
			StartReadThread();
			SetState(ConnectState.Connected);
			return true;
		}

		/// <summary>
		/// Tries to connect and write first packet to server.
		/// </summary>
		///
		/// <param name="ipEndPoint">The end point of host to connect</param>
		/// <param name="data"> The first packet data to send.
		/// Null to ignore it.</param>
		/// <returns>true is success, false is failure. </returns>
		public virtual bool Connect(IPEndPoint ipEndPoint, byte[] data)
		{
			SetState(ConnectState.Connecting);
			try
			{
				ISocket socket = GetSocket();
				socket.Connect(ipEndPoint);
				FSocket = socket;
				byte[] addrBytes = ipEndPoint.Address.GetAddressBytes();
				// Only IPv4 endpoints update the stored address; for IPv6 the previous address is
				// kept.
				if (addrBytes.Length==4)
					FHostAddress = addrBytes[0]
						+ "." + addrBytes[1] 
						+ "." + addrBytes[2] 
						+ "." + addrBytes[3];
				FHostIPPort = ipEndPoint.Port;
			}
			catch(Exception)
			{
				FSocket = null;
				SetState(ConnectState.Disconnected);
				return false;
			}
			try
			{
				if(data != null)
					FSocket.Send(data);
			}
			catch(Exception)
			{
				CloseSocket(FSocket);
				FSocket = null;
				SetState(ConnectState.Disconnected);
				return false;
			}
			StartReadThread();

			SetState(ConnectState.Connected);
			return true;
		}

		public bool Connected
		{
			get{return !(FSocket == null);}
		}
		/// <summary>
		/// Disconnect from host.
		/// </summary>
		public virtual void Disconnect()
		{
			// Disconnecting state must be set before stopping the reader so that Read leaves
			// closing the socket to this path.
			if(FState!=ConnectState.Disconnected || FSocket != null)
			{
				SetState(ConnectState.Disconnecting);
				StopReadThread();
			}
		}
		#endregion
		#region IDispose methods
		/// <summary>
		/// Tears objects down
		/// </summary>
		public virtual void Dispose()
		{
			// Set before Disconnect so the reader skips ConnectionLost.
			FDisposed = true;
			this.Disconnect();
		}
		#endregion
		#region 属性变量
		#region const  默认属性
		public const int DEFAULT_READ_BUFFER_SIZE = 4096;
		public const int DEFAULT_MAXREADS_COUNT = 10;
		public const int INITIAL_DATA_BUFFER_SIZE = 16384;
		#endregion
		#region 变量
		private Thread FReadThread = null;
		private int FEmptyReadCount = 0;
		private string FReadName = "READING";
		private bool FDisposed = false;
		#endregion
		#region 变量 存取对象
		protected ISocket FSocket = null;
		private StringBuilder FStringData = new StringBuilder(INITIAL_DATA_BUFFER_SIZE);
		private DataBuffer FBinaryData = new DataBuffer(INITIAL_DATA_BUFFER_SIZE);
		#endregion
		#endregion
	}
}
