/*
 * Fetches price-bar history from a remote server over TCP. Connect records the login, password,
 * host and port after a probe connection succeeds. GetHistory then builds an M3REMOTE request from
 * them, opens a new socket for that one request and reads until the reply ends. Read checks the
 * header's return code, and ProcessResponce inflates the body and picks a bar parser by period.
 * Bars come out in reverse of parse order unless ReverseHistory is cleared. Until Connect runs,
 * requests go to "localhost" on port 0 with empty credentials; most other stream members are
 * stubs.
 */
using CommonLib.Net;
using System;
using System.Collections;
using System.IO;
using System.Net.Sockets;
using System.Text;
using com.bravoro.zendetro;
using com.bravoro.zendetro.cash;
using com.bravoro.zendetro.commons.connection;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.util;

namespace DalriRia
{
	/// <summary>
	/// Summary description for MIROLIAHistoryStream.
	/// </summary>
	public class MIROLIAHistoryStream : com.bravoro.zendetro.commons.connection.IHistoryStream
	{
		/// <summary>
		/// The name argument is ignored, and the constructor is protected, so only derived classes
		/// can create instances.
		/// </summary>
		protected MIROLIAHistoryStream(string name)
		{
		}

		public int Mode
		{
			get {return _mode;}
			set {_mode = value;}
		}

		private int _mode = 0;

		public virtual void InitRules(RulesSet rs) 
		{
		}

		private bool _reverseHistory = true;
		private bool _connected;

		/// <summary>
		/// Connect writes these fields and InitializeGetHistory and GetHistory read them for every
		/// request, so a second Connect redirects all later requests.
		/// </summary>
		protected string FLogin = "";
		protected string FPassword = "";
		protected string FHost = "localhost";
		protected int FPort;

		private CommonLib.Net.DataBuffer GetHistory(string symbol, int port, M3REMOTE m3RemoteReq)
		{
			return SendHistoryRequest(symbol,port, m3RemoteReq.ToBytes());
		}

		/// <summary>
		/// Returns null when the connect or send fails. Otherwise it reads until the peer closes, a
		/// receive error occurs, or 20 seconds pass with no data, and returns whatever arrived,
		/// possibly empty.
		/// </summary>
		protected DataBuffer SendHistoryRequest(string address, int port, byte[] request)
		{
			System.Net.Sockets.Socket sock = null;
			try
			{
				sock = new System.Net.Sockets.Socket(System.Net.Sockets.AddressFamily.InterNetwork,
					System.Net.Sockets.SocketType.Stream, System.Net.Sockets.ProtocolType.Tcp);
				sock.Connect(address, port);
			} catch (Exception)
			{
				sock = null;
			}
			// sock is null only after a failed socket creation or connect, and that case falls
			// through to the final return null.
			if (sock != null)
			{
				try
				{
					sock.Send(request);
				} catch (System.Exception)
				{
					CommonLib.Services.CloseSocket(sock);
					return null;
				}      

			
				DataBuffer buffer = new DataBuffer();
				// The timeout is set after the send, so only the reads are bounded; the Connect
				// call above uses the socket's default blocking behaviour.
				sock.ReceiveTimeout = 20000;
				try
				{
					byte[] bytes = new byte[4096];
					int res = 0;
					// Receive returns 0 when the peer closes, which ends the loop; the 20-second
					// timeout instead surfaces as an exception, which the empty catch absorbs so
					// the bytes gathered so far are still returned.
					do
					{
						res = sock.Receive(bytes);
						if (res > 0)
							buffer.Append(bytes, res);
					} while (res > 0);
				}
				catch (System.Exception)
				{
				}

				CommonLib.Services.CloseSocket(sock);
				return buffer;
			}
			return null;
		}

		public bool ReverseHistory
		{
			get {return _reverseHistory;}
			set {_reverseHistory = value;}
		}

		/// <summary>
		/// Parses the inflated bytes as text through a StreamReader and passes period to the bar
		/// reader, so one parser serves every minute-based period.
		/// </summary>
		ArrayList ProcM15(byte[] b, int period, bool isForex)
		{
			ArrayList m15Histories = new ArrayList();
			System.IO.MemoryStream ms = new System.IO.MemoryStream(b);
			StreamReader sr =  new StreamReader(ms);
			BaseInterval hi = null;
			// Bars are read until the reader returns null. They are reversed when _reverseHistory
			// is set, which it is by default.
			while(( hi = MIROLIAHistoryUtils.readM15Bar(sr, period, isForex)) != null)
				m15Histories.Add(hi);

			ArrayList historyBars = null;
			if (_reverseHistory)
			{		
				historyBars = new ArrayList();
				// Copies from the end: parsed bars [a, b, c] become [c, b, a].
				for (int i = m15Histories.Count - 1; i >= 0; i--)
					historyBars.Add(m15Histories[i]);
			}
			else
				historyBars = m15Histories;
			return historyBars;
		}

		ArrayList ProcD1(byte[] b, bool isForex)
		{
			ArrayList d1Histories = new ArrayList();
			System.IO.MemoryStream ms = new System.IO.MemoryStream(b);
			StreamReader sr =  new StreamReader(ms);
			BaseInterval hi = null;
			// open and low go by ref so readD1Bar can carry values from one bar to the next; both
			// start at 0 for the first bar.
			double open = 0, low = 0;
			while(( hi = MIROLIAHistoryUtils.readD1Bar(sr, ref open, ref low)) != null)
				d1Histories.Add(hi);

			ArrayList historyBars = null;
			if (_reverseHistory)
			{		
				historyBars = new ArrayList();
				for (int i = d1Histories.Count - 1; i >= 0; i--)
					historyBars.Add(d1Histories[i]);
			}
			else
				historyBars = d1Histories;
			return historyBars;
		}

		ArrayList ProcW1(byte[] b, bool isForex)
		{
			ArrayList w1Histories = new ArrayList();
			System.IO.MemoryStream ms = new System.IO.MemoryStream(b);
			StreamReader sr =  new StreamReader(ms);
			BaseInterval hi = null;
			while(( hi = MIROLIAHistoryUtils.readW1Bar(sr, isForex)) != null)
				w1Histories.Add(hi);

			ArrayList historyBars = null;
			if (_reverseHistory)
			{		
				historyBars = new ArrayList();
				for (int i = w1Histories.Count - 1; i >= 0; i--)
					historyBars.Add(w1Histories[i]);
			}
			else
				historyBars = w1Histories;
			return historyBars;
		}



		/// <summary>
		/// Main message processing
		/// </summary>
		private ArrayList Read(CommonLib.Net.DataBuffer buffer, int period, bool isForex)
		{
			M3REMOTE mresponse = new M3REMOTE();
			// The header is decoded from offset 0 of the raw reply, before any decompression.
			mresponse.FromBytes(buffer, 0);
			if (mresponse.hdr.dwReturnCode != 0)
				return null;

			// The compressed bar data starts 308 bytes into the response. A nonzero return code in
			// the header gives null.
			return ProcessResponce(buffer, 308, period, isForex);
		}
		
		/// <summary>
		/// Inflates the zlib body, then picks the bar parser by period: 0 for daily, 1 to 240 for
		/// minute bars, 1440 for weekly. Any other period gives null.
		/// </summary>
		protected ArrayList ProcessResponce(CommonLib.Net.DataBuffer dataBuffer, int from, int period, bool isForex)
		{
			// A reply no longer than the 308-byte prefix has no body, so this gives null rather
			// than an empty list.
			if (dataBuffer.Length <= from)
				return null;
			byte[] bytes = dataBuffer.GetAllBytesFrom(from);
			if (bytes == null)
				return null;

			MemoryStream ms = new MemoryStream(bytes);
			CommonLib.DataCompression.Zlib.ZInputStream zip = new CommonLib.DataCompression.Zlib.ZInputStream(ms);
			CommonLib.Net.DataBuffer buffer = new CommonLib.Net.DataBuffer();
			// Inflates in 4096-byte chunks until read returns 0 or less, collecting the whole
			// uncompressed body before any parsing starts.
			bytes = new byte[4096];
			int count = 0;
			do
			{
				count = zip.read(bytes, 0, 4096);
				if (count > 0)
					buffer.Append(bytes, count);
			} while (count > 0);

			// Example: period 60 goes to ProcM15 with 60, period 1440 to ProcW1, and period 10
			// falls to default and gives null.
			switch (period)
			{
				case 0 : return ProcD1(buffer.GetBytes(), isForex);
				case 1 :
				case 5 :
				case 15 :
				case 30 :
				case 60 :
				case 240 : return ProcM15(buffer.GetBytes(), period, isForex);
				case 1440 : return ProcW1(buffer.GetBytes(), isForex);
				default: return null;
			}
		}
		/// <summary>
		/// Builds a compressed history request for the last "count" bars starting from time 0,
		/// using the credentials stored by Connect.
		/// </summary>
		private M3REMOTE InitializeGetHistory(string symbol, int period, int count)
		{
			M3REMOTE m3RemoteReq = new M3REMOTE();

			m3RemoteReq.hdr = new M3REMOTE_HEADER();
			m3RemoteReq.h = new M3REMOTE_HISTORY();

			// dwLength is the full serialized size of the request, header included.
			m3RemoteReq.hdr.dwLength	= (uint) m3RemoteReq.ByteSize;
			m3RemoteReq.hdr.dwType		= 0xFFFFFF02;

			m3RemoteReq.hdr.dwClientID	= 0;
			m3RemoteReq.hdr.dwReturnCode = 0;
			m3RemoteReq.hdr.dwReturnLength = 0;
			m3RemoteReq.hdr.hWnd			= 0;
			m3RemoteReq.hdr.ulMessage	= 0;
			m3RemoteReq.hdr.lParam		= 0;
			m3RemoteReq.hdr.hCompThread = 0;
			m3RemoteReq.hdr.dwCompThreadID = 0;
			//user name
			m3RemoteReq.hdr.szUserName = FLogin;
			m3RemoteReq.hdr.szPassword = FPassword;
			// Ten zeroed user-info slots are allocated so the header always serializes at a fixed
			// size.
			m3RemoteReq.hdr.dwUserInfo = new uint[10];

			m3RemoteReq.h.hHist			= 0;
			//symbol
			m3RemoteReq.h.szSymbol		= symbol;
			int timePeriod = 0;
			//type period
			m3RemoteReq.h.iFileType		= MIROLIAHistoryUtils.GetFileType(period, ref timePeriod);
			m3RemoteReq.h.lStartTime	= 0;
			m3RemoteReq.h.lTimePeriod	= timePeriod;
			m3RemoteReq.h.dwMax			= (uint)count;
			// Asking for a compressed reply is what makes ProcessResponce's zlib step valid;
			// setting this to 0 would make inflation fail on a plain body.
			m3RemoteReq.h.bCompress		= 1;

			return m3RemoteReq;
		}		

		/// <summary>
		/// Runs synchronously and calls the callback before returning.
		/// </summary>
		public bool BeginGetHistory(string symbol, int historyType, 
					int period, int count, long from, 
					HistoryCallbackDelegate callBack)
		{
			// With a null callback no request is sent, yet the method still reports true.
			if (callBack != null)
				callBack(GetHistory(symbol, historyType, period, count, from, null));

			return true;
		}

		//IHistoryStream members

		public virtual ArrayList GetHistory(String symbol, int historyType, 
				int period, int count, long from,
				com.bravoro.zendetro.cash.ReloadHistoryParams historyParams)
		{
			// The request is built only from symbol, period and count; the server address is the
			// FHost and FPort stored by Connect.
			M3REMOTE m3RemoteReq = InitializeGetHistory(symbol, period, count);
			// GetHistory returns null when the connect or send fails, so _readData.Length throws.
			// The catch below logs it and returns null.
			DataBuffer _readData = GetHistory(FHost, FPort, m3RemoteReq);
			try
			{
				// An empty reply gives null without calling Read; IsForex(symbol) selects how bars
				// are parsed.
				if (_readData.Length > 0)
					return Read(_readData, period, IsForex(symbol));
			}
			catch (Exception e)
			{
				Utils.log ("MBInterface BaseInterval[] GetHistory() threw exception {0} ", e.Message);
			}
			return null;
		}


		//-------------------------
		public virtual void SendMessageToVendor(Hashtable message)
		{
			//no action
		}
		
		//-------------------------
		private VendorMessageDelegate VendorMessage_delegate;
		/// <summary>
		/// Explicit accessors keep the handlers in a private field so OnVendorMessage can invoke
		/// them directly.
		/// </summary>
		public event VendorMessageDelegate VendorMessage
		{
			add
			{
				VendorMessage_delegate += value;
			}
			remove
			{
				VendorMessage_delegate -= value;
			}
		}

		protected virtual void OnVendorMessage(Hashtable message)
		{
			if (VendorMessage_delegate != null)
				VendorMessage_delegate(this, message);
		}

		/// <summary>
		/// Text and XML messages are not sent anywhere; the Begin variants call the callback
		/// synchronously with this fixed reply.
		/// </summary>
		public string SendTextMessage(string message, string pin)
		{
			return "Not supported";
		}

		public void BeginSendTextMessage(string message, string pin, SendMessageDelegate callBack)
		{
			if (callBack != null)
				callBack((IBaseStream)this, SendTextMessage(message, pin));
		}

		public string SendXmlMessage(string message)
		{
			return "Not supported";
		}

		public void BeginSendXmlMessage(string message, SendMessageDelegate callBack)
		{
			if (callBack != null)
				callBack((IBaseStream)this, SendXmlMessage(message));
		}

		/// <summary>
		/// Only checks that the host can be reached and then closes the probe socket. Each history
		/// request opens its own connection.
		/// </summary>
		public bool Connect(System.Collections.Hashtable parameters)
		{
			// A missing key makes the Hashtable indexer return null, so credentials can be null; a
			// value that is not a string throws InvalidCastException.
			FLogin		= (string)parameters["user"];
			FPassword	= (string)parameters["password"];

			string address = "";
			int port = 0;

			// A connection's settings name the history server under "historyAddress", as the COM
			// vendors read it; "address" is then the quote (permission) server's.
			string historyAddress = null;
			object setting = parameters["historyAddress"];
			if (setting is DynProperty)
				historyAddress = (string)((DynProperty)setting).Value;
			else if (setting != null)
				historyAddress = setting.ToString();
			// GetAddress fills address and port by ref and returns false when it can find none, in
			// which case Connect fails without setting _connected.
			if (historyAddress != null ? CommonLib.Services.GetAddress(historyAddress, ref address, ref port)
				: CommonLib.Services.GetAddress(parameters, ref address, ref port))
			{
				// FHost and FPort are stored before the probe, so a failed probe still leaves them
				// pointing at the new address.
				FHost = address;
				FPort = port;
				try
				{
					System.Net.Sockets.Socket sock = new System.Net.Sockets.Socket(System.Net.Sockets.AddressFamily.InterNetwork,
															System.Net.Sockets.SocketType.Stream, System.Net.Sockets.ProtocolType.Tcp);
					
					sock.Connect(address, port);
					sock.Close();
				}
				catch(System.Exception)
				{
					return false;
				}
			}
			else
				return false;

			// OnConnect is raised only after a successful probe, on the caller's thread.
			_connected = true;
			if (OnConnect != null)
				OnConnect((IBaseStream)this);
			return true;
		}

		public void Disconnect()
		{
			// No socket stays open between requests, so Disconnect only clears the flag and raises
			// OnDisconnect.
			_connected = false;
			if (OnDisconnect != null)
				OnDisconnect((IBaseStream)this);
		}

		public bool Connected
		{ 
			get{return _connected;}
		}


		/// <summary>
		/// The interval always reads as 0 and assignments are discarded; EnableReconnect below
		/// likewise always reads true.
		/// </summary>
		public int ReconnectInterval
		{
			get
			{
				return 0;
			}
			set
			{
			}
		}

		public bool EnableReconnect
		{
			get
			{
				return true;
			}
			set
			{}
		}
 
      
      public string VendorName{get{ return "MIROLIA";}}

		public event ConnectStateDelegate	OnConnect;
		public event ConnectStateDelegate	OnDisconnect;

		/// <summary>
		/// Each call returns a new empty table, and SetParameters ignores its input.
		/// </summary>
		public Hashtable GetParameters()
		{
			return new Hashtable();
		}

		public void SetParameters(Hashtable pTable)
		{
		}

		public void AddListener(IMessageListener listener)
		{
		}

		public void RemoveListener(IMessageListener listener)
		{
		}
 
		#region IBaseStream Members


		/// <summary>
		/// Example: "EUR/USD" is forex; "EURUSD" (6 characters) and "EUR-USD" (no '/' at index 3)
		/// are not.
		/// </summary>
		public bool IsForex(string symbol)
		{
			// A forex symbol has 7 characters with '/' at index 3.
			if (symbol != null && symbol.Length == 7)
				if (symbol[3] == '/')
					return true;
			return false;

		}

		/// <summary>
		/// A leading '+' marks an option and a leading '/' marks a future; an empty or null symbol
		/// is neither.
		/// </summary>
		public bool IsOption(string symbol)
		{
			if (symbol != null && symbol.Length > 0)
				if (symbol[0] == '+')
					return true;
			return false;
		}

		public bool IsFutures(string symbol)
		{
			if (symbol != null && symbol.Length > 0)
				if (symbol[0] == '/')
					return true;
			return false;
		}

		#endregion

#region "OnMessageSndRcv"
		/// <summary>
		/// The handler receives this instance as the stream together with the message type.
		/// </summary>
		protected virtual void CallOnMsgSndRcv(MessageType msgType)
		{
			if (OnMessageSndRcv != null)
				OnMessageSndRcv((IBaseStream)this, msgType);
		}

		public event MessageSndRcvDelegate OnMessageSndRcv;
#endregion

#region IDisposable Members

		/// <summary>
		/// Dispose just calls Disconnect, so disposing a connected stream raises OnDisconnect once
		/// more.
		/// </summary>
		public void Dispose()
		{
			Disconnect();
		}

		#endregion
	}
}
