/*
 * Maintains a TCP session with a permission server. OpenPermissionServer connects, sends a logon
 * message and waits for a one-byte reply, then hands the socket to a background reader thread. The
 * reader collects UTF-8 text, splits it into line-terminated messages and sends each to a handler
 * chosen by its first character. The handlers refresh accounts, routes, server addresses, a clock
 * correction and forex and futures instrument lists parsed from an XML permission document, and
 * raise MessageEvent. Closing or disposing shuts the socket, which ends the reader loop; the
 * reader then clears the session state so a new connection can be opened.
 */
#region Using directives
using System;
using System.Collections;
using System.Data;
using System.Globalization;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml;
using com.bravoro.zendetro.message;
#endregion
namespace DalriRia
{
	public class MIROLIAPermissionServer: IDisposable
	{
		#region Static Members
		public const string DEFAULT_ADDRESS = "216.52.236.18";
		public const int DEFAULT_PORT = 5030;
		/// <summary>
		/// Default size of the reader thread's receive buffer, and also the size of the one-off
		/// buffer that receives a refusal's text during logon.
		/// </summary>
		public const int DEFAULT_BUFFER_SIZE = 131072;

		private string _address = DEFAULT_ADDRESS;
		private int _port = DEFAULT_PORT;
		private int _bufferSize = DEFAULT_BUFFER_SIZE;
		#endregion

		#region Constructor/Destructor
		public MIROLIAPermissionServer()
		{
		}
		
		/// <summary>
		/// Same as ClosePermissionServer; nothing happens unless a reader thread and a socket both
		/// exist.
		/// </summary>
		public void Dispose()
		{
			ClosePermissionServer();
		}     
		#endregion
		#region Protected Members

		public string Address
		{
			get { return _address; }
		}

		public int Port
		{
			get { return _port; }
		}

		/// <summary>
		/// Read when a reader thread starts, so a change only affects the next connection.
		/// </summary>
		public int BufferSize
		{
			get { return _bufferSize; }
			set { _bufferSize = value; }
		}
		#endregion
		#region Public
		public string Login
		{
			get { return _login; }
		}

		public string Password
		{
			get { return _password; }
		}
		#endregion
		//*******************************************************************
		#region Private Members
		private bool _enableReconnect;
		/// <summary>
		/// Written only on a refused logon, which sets its failReason entry; left untouched when
		/// null.
		/// </summary>
		private Hashtable _paramTable;
		private Socket _sock;

		// Receiving
		private Thread _receivingThread;
		/// <summary>
		/// Accumulates received text across reads, so a message split over several Receive calls is
		/// processed only once its line terminator arrives.
		/// </summary>
		private StringBuilder _receivingTextBuilder = new StringBuilder();

		private string _login = "";
		private string _password = "";

		private string _accounts = "<accounts></accounts>";
		private string _routes = "<routes></routes>";
		private string _quoteAddress = "";
		private string _orderAddress = "";
		/// <summary>
		/// Replaced as whole arrays and never edited in place; empty until a permission document is
		/// parsed.
		/// </summary>
		private InstrumentMessage[] _forexList = new InstrumentMessage[0];
		private InstrumentMessage[] _futuresList = new InstrumentMessage[0];
		private DateTime _timeReceived;
		/// <summary>
		/// XML taken from field 130 of an S message; the source for both instrument lists.
		/// </summary>
		private XmlDocument permKeyDocument;
		/// <summary>
		/// Local UTC minus server time, in ticks; zero means no correction is applied.
		/// </summary>
		private long _serverTimeCorrection = 0;
		
		public Hashtable ParamTable
		{
			get { return _paramTable; }
			set { _paramTable = value; }
		}
		#endregion
		//*******************************************************************
		#region Permission Server Access
		public bool Connected
		{
			// True from the reader's start until its loop ends and clears the socket, not only
			// while the peer is reachable.
			get { return (_sock != null); }
		}
		public bool OpenPermissionServer(string address, int port, string login, string password, int memerId, string hostVersion)
		{
			try
			{
				Socket sock = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
				
				sock.Connect(address, port);

				MIROLIAMessage logonMessage = MiroliaFixOutMessageFactory.GetFixLogonMessage(login, password, memerId, hostVersion); 
				string str = logonMessage.ToString();
				byte[] bytes = Encoding.UTF8.GetBytes(str);
				try
				{
					sock.Send(bytes);

					// Waits for a one-byte verdict, allowing up to 50 Receive calls; a call that
					// returns 0 just counts as one try.
					bytes = new byte[1];
					int res = 0;
					int i = 0;
					do
					{
						res = sock.Receive(bytes);
						if (res >= 1)
							break;
					}
					while (++i < 50);

					if (res == 1)
					{
						// A 'D' byte refuses the logon; any other byte is accepted.
						if (bytes[0] == (byte)'D')
						{
							// The refusal's text (tag 103) is the connect's fail reason.
							byte[] reply = new byte[DEFAULT_BUFFER_SIZE];
							int length = sock.Receive(reply);
							if (_paramTable != null)
								_paramTable["failReason"] = getFieldValue(";" + Encoding.UTF8.GetString(reply, 0, length).Substring(1).Trim(), "103");
							throw new Exception("Permission server. Access denied!");
						}

						// The accepted byte may start the first message, so it seeds the text
						// buffer that readData later appends to.
						_receivingTextBuilder = new StringBuilder();
						_receivingTextBuilder.Append((char)bytes[0]);
					}
					else
						throw new Exception("Socket reading failure. ");

				}
				catch (Exception ex)
				{
					// Any failure inside the handshake closes the socket and rethrows with the
					// same message, which the outer catch turns into a false return.
					try
					{
						sock.Shutdown(SocketShutdown.Both);
						sock.Close();
					} catch (Exception) {};

					throw new Exception(ex.Message);
				}

				// Stored only after the handshake succeeds, so a failed open leaves the previous
				// values.
				_address  = address;
				_port = port;
				_login = login;
				_password = password;

				// Throws when a reader already exists; the outer catch then reports false.
				beginPermission(sock);
			}
			catch (Exception)
			{
				return false;
			}
			return true;
		}

		public void ClosePermissionServer()
		{
			endPermission();
		}
		#endregion
		#region Thread Routines
		/// <summary>
		/// Only the first call starts the background reader. A later call while a reader exists
		/// closes the given socket with the socket-closing overload and fails.
		/// </summary>
		private void beginPermission(Socket sock)
		{
			if (_receivingThread == null)
			{
				_receivingThread = new Thread(new ThreadStart(receivingThreadFunc));
				_receivingThread.IsBackground = true;
				_sock = sock;

				_receivingThread.Start();
			}
			else
			{
				receivingThreadFunc(sock);
				throw new Exception("Permission server. Already connected.");
			}
		}	

		private void endPermission()
		{
			// Closing the socket makes the reader's pending Receive fail or return, which ends its
			// loop and lets it reset the session; this call does not wait for the thread.
			if (_receivingThread != null && _sock != null)
				receivingThreadFunc(_sock);
		}

		/// <summary>
		/// Closes the given socket. Shutdown and Close are guarded
		/// separately so a failure in one does not stop the other.
		/// </summary>
		private void receivingThreadFunc(Socket sock)
		{
			try
			{
				sock.Shutdown(SocketShutdown.Both);
			} catch (Exception) {};
			try
			{
				sock.Close();
			} catch (Exception) {};

		}
		#endregion

		#region Reveiving Thread Object
		/// <summary>
		/// Clears the cached session data, apart from the login and password, before reading. After the loop ends it resets the socket,
		/// buffer and thread fields so a new OpenPermissionServer can start a fresh reader.
		/// </summary>
		private void receivingThreadFunc()
		{
			byte[] buffer = new byte[_bufferSize];
			int nonexistDataCounter = 0;
			string login = _login;
			string password = _password;
			endConnected();
			_login = login;
			_password = password;

			try
			{
				while (true)
				{
					int res = _sock.Receive(buffer);
					if (res == 0)
					{
						// More than 50 consecutive zero-byte reads end the session; any data
						// resets the count.
						if (++nonexistDataCounter > 50)
							break;
					}
					else if (res > 0)
					{
						nonexistDataCounter = 0;
						readData(buffer, res);
						processMessages();
					}
					else
						break;
				}
			}
			catch (Exception)
			{
			}
			// Cleared after the loop so Connected turns false and beginPermission will start a new
			// thread; endConnected then also clears login and password.
			_sock = null;
			_receivingTextBuilder = null;
			_receivingThread = null;
			
			endConnected();

		}

		private void readData(byte[] buffer, int byteCount)
		{
		
			if (_receivingTextBuilder == null)
			
				_receivingTextBuilder = new StringBuilder();

			_receivingTextBuilder.Append(System.Text.Encoding.UTF8.GetString(buffer, 0, byteCount));
		}
		private void processMessages()
		{
			while (true)
			{
				// Leading line feeds are dropped one at a time. This removes the LF that arrives
				// later when a message was already cut off at a lone CR.
				string text = _receivingTextBuilder.ToString();
				if (text.Length > 0 && text[0] == '\n')
				{
					_receivingTextBuilder.Remove(0, 1);
					continue;
				}
				string log = "";
				// The first terminator is searched in the order CRLF, CR, LF and must sit after
				// position 0; if none is found, the incomplete text waits for more data.
				int logon_end = text.IndexOf("\r\n");

				if (logon_end > 0)
					log = text.Substring(0, logon_end + 2);
				else if ((logon_end =  text.IndexOf("\r")) > 0)
					log = text.Substring(0, logon_end + 1);
				else if ((logon_end =  text.IndexOf("\n")) > 0)
					log = text.Substring(0, logon_end + 1);

				if (log == "")
					break;
				// The first character picks the handler. The body from index 2 on is prefixed with
				// ';' so getFieldValue can find its first field too. Lines with unknown codes are
				// removed without being handled.
				switch (log[0])
				{
					case 'S' : processOrderRequestMessage(";" + log.Substring(2)); break;
					case 'M' : processSessionMessage(";" + log.Substring(2)); break;
					case 'G' : processLogonMessage(";" + log.Substring(2)); break;
					case 'D' : processLogoffMessage(";" + log.Substring(2)); break;
				}
				_receivingTextBuilder.Remove(0, log.Length);
			}
		}

		/// <summary>
		/// Returns the text after ';key=' up to the next ';' or the end of the text, or null when
		/// the key is absent. Example: in ";105=q;106=o", key "105" gives "q" and key "106" gives
		/// "o".
		/// </summary>
		private static string getFieldValue(string text, string key)
		{
			int indexStart = text.IndexOf(";" + key + "=");
			if (indexStart != -1)
			{
				indexStart++;
				int indexEnd = text.IndexOf(';', indexStart);
				if (indexEnd != -1)
				{
					string field = text.Substring(indexStart, indexEnd - indexStart);
					return field.Substring(key.Length + 1);
				}
				return text.Substring(indexStart + key.Length + 1);
			}
			return null;
		}
		/// <summary>
		/// Counts decimal places by multiplying by ten until no fraction is left, stopping at 10.
		/// Example: "0.25" becomes 2.5, then 25, giving 2; "5" gives 0. Parsing uses '.' as the
		/// separator and throws on bad input.
		/// </summary>
		private static int getPrecision(string number)
		{
			NumberFormatInfo numFmt = new NumberFormatInfo();
			numFmt.NumberDecimalSeparator = ".";
			double convertedValue = double.Parse(number, numFmt);
			int precision = 0;
			while (convertedValue - System.Math.Floor(convertedValue) > 0 && precision < 10)
			{
				convertedValue *= 10;
				precision++;
			}
			return precision;		
		}

		#endregion

		#region Messages processing
		private void processOrderRequestMessage(string msg)
		{
			string value = getFieldValue(msg, "130");
			
			if (value != null)
			{
				try
				{
					XmlDocument doc = new XmlDocument();
					// With no resolver, external entities or DTDs named in the document are not
					// fetched.
					doc.XmlResolver = null;
					doc.LoadXml(value);

					permKeyDocument = doc;
					// Both lists are rebuilt from the new document before subscribers are
					// notified.
					GetForexList();
					GetFuturesList();

					OnMessageEvent("S", "");
				}
				catch(Exception)
				{
					// On bad XML or a missing attribute, no event is raised and lists from any
					// earlier document are left as they were.
					permKeyDocument = null;
				}				
			}
			else
			{
				permKeyDocument = null;
			}
		}

		#endregion

		#region S Processing

		/// <summary>
		/// Nothing is read from an M message; it only raises the same "S" code as a permission
		/// update.
		/// </summary>
		private void processSessionMessage(string msg)
		{
			OnMessageEvent("S", "");

		}
		#endregion

		#region G Processing
		public string Accounts
		{
			get { return _accounts; }
		}

		public string Routes
		{
			get { return _routes; }
		}

		private void processLogonMessage(string msg)
		{
			// Accounts are wrapped in an accounts element after one trailing comma is removed; a
			// null result gives an empty element.
			_accounts = DalriRia.Authentication.PermAuthenCheck.GetInnerXml("AcctMRU", msg);
			
			if (_accounts != null && _accounts.Length > 0 && _accounts[_accounts.Length - 1] == ',')
				_accounts = _accounts.Remove(_accounts.Length - 1);
			_accounts = String.Format("<accounts>{0}</accounts>", _accounts);

			string routes = DalriRia.Authentication.PermAuthenCheck.GetInnerXml("MiroliaRoutes", msg);
			
			routes = DalriRia.Authentication.PermAuthenCheck.GetMiroliaRoutes(routes);
			_routes = String.Format("<routes>{0}</routes>", routes);

			// Missing quote or order addresses become empty strings, matching the reset state.
			_quoteAddress = getFieldValue(msg, "105");
			if (_quoteAddress == null)
				_quoteAddress = "";
			_orderAddress = getFieldValue(msg, "106");
			if (_orderAddress == null)
				_orderAddress = "";

			// Field 119 is the server's time of day. A value more than half a day later than the
			// current UTC time is taken to belong to yesterday. Example: server 23:59:50 at UTC 00:00:05 gives a
			// correction of +15 seconds.
			string field = getFieldValue(msg, "119");
			if (field != null)
			{
				DateTimeFormatInfo dateTimeFormatInfo = new DateTimeFormatInfo();
				dateTimeFormatInfo.ShortTimePattern = "hh:mm:ss";
				DateTime permDateTime = DateTime.Parse(field, dateTimeFormatInfo);
				DateTime dt = DateTime.UtcNow;
				int permServerScds = permDateTime.Hour * 3600 + permDateTime.Minute * 60 + permDateTime.Second;
				int localScds = dt.Hour * 3600 + dt.Minute * 60 + dt.Second;
				if (permServerScds - localScds > 12 * 3600)
				{
					DateTime dt2 = new DateTime(dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute, dt.Second);
					dt2 = dt2.AddDays(-1);
					permDateTime = new DateTime(dt2.Year, dt2.Month, dt2.Day, permDateTime.Hour, permDateTime.Minute, permDateTime.Second);
				}
				else
					permDateTime = new DateTime(dt.Year, dt.Month, dt.Day, permDateTime.Hour, permDateTime.Minute, permDateTime.Second);

				// Positive when local UTC is ahead of the server. Only a server time more than 12
				// hours later is moved to yesterday; an earlier server time stays on today's date.
				_serverTimeCorrection = dt.Ticks - permDateTime.Ticks;

			}
			else
				_serverTimeCorrection = 0;

			OnMessageEvent("G", "");
		}

		private void processLogoffMessage(string str)
		{
			// The reason from field 103, or an empty string, goes out with code "D" before the
			// socket is shut, which ends the reader loop.
			string field = getFieldValue(str, "103");

			if (field == null)
				field = "";
			OnMessageEvent("D", field);
			if (_sock != null)
				try
				{
					_sock.Shutdown(SocketShutdown.Both);
				} catch (Exception) {};
			if (_sock != null)
				_sock.Close();
		}

		/// <summary>
		/// Resets every value derived from a session to its initial state, except accounts and
		/// routes, which keep their last values.
		/// </summary>
		private void endConnected()
		{
			_quoteAddress = "";
			_orderAddress = "";
			_serverTimeCorrection = 0;
			permKeyDocument = null;
			_forexList = new InstrumentMessage[0];
			_futuresList = new InstrumentMessage[0];
			_login = "";
			_password = "";
		}
		#endregion

		#region Forex List
		/// <summary>
		/// Builds one CURRENCY instrument for each child of the first Forex element. The name comes
		/// from Symbol, and point size and precision both come from pipDecimal, with ',' read as
		/// '.'. An absent document or Forex element gives an empty list; a missing attribute throws
		/// and leaves the old list.
		/// </summary>
		public void GetForexList()
		{
			ArrayList arraylist = new ArrayList();

			if (permKeyDocument != null)
			{

				XmlNodeList nodeList = permKeyDocument.GetElementsByTagName("Forex");
				if (nodeList != null && nodeList.Count > 0)
				{
					XmlNode forexNode = nodeList[0];

					NumberFormatInfo numFmt = new NumberFormatInfo();
					numFmt.NumberDecimalSeparator = ".";
					foreach (XmlNode node in forexNode)
					{
						InstrumentMessage message = new InstrumentMessage();
						message.Name = node.Attributes["Symbol"].Value;
						message.PointSize = (float)double.Parse(node.Attributes["pipDecimal"].Value.Replace(',', '.'), numFmt);
						message.Precision = (byte)getPrecision(node.Attributes["pipDecimal"].Value.Replace(',', '.'));
						message.TypeId = (byte)MIROLIAInstrumentType.CURRENCY;
						arraylist.Add(message);
					}

				}
			}
			_forexList = new InstrumentMessage[arraylist.Count];
			for (int i = 0; i < arraylist.Count; i++)
				_forexList[i] = (InstrumentMessage)arraylist[i];
		}
		#endregion

		#region Futures List
		/// <summary>
		/// Indexed by month number 1 to 12; index 0 is unused.
		/// </summary>
		private static string[] futuresMonthLetter = new string[]{"", "F", "G", "H", "J", "K", "M", "N", "Q", "U", "V", "X", "Z"};

		/// <summary>
		/// Adds one FUTURE contract for each month after the current local month up to December,
		/// named symbol, then month letter, then year modulo 1000. Example: in month 10 it adds X
		/// and Z contracts; in December it adds none.
		/// </summary>
		private void addConractMonthList(ArrayList arraylist, InstrumentMessage im)
		{
			int year, month;
			DateTime now = DateTime.Now;
			year = now.Year % 1000; 
			month = now.Month ;
			int i;
			for (i = month + 1; i <= 12; i++)
			{
				InstrumentMessage message = new InstrumentMessage();
				message.Name = im.Name + futuresMonthLetter[i] + year;
				message.LotSize = im.LotSize;
				message.PointSize = im.PointSize;
				message.Precision = im.Precision;
				message.TypeId = (byte)MIROLIAInstrumentType.FUTURE;
				arraylist.Add(message);
			}
		}
		/// <summary>
		/// Each child of the first Futures element supplies Symbol, contractSize and Increment,
		/// then expands into monthly contracts; the FUTURE type set there replaces the one set
		/// here.
		/// </summary>
		public void GetFuturesList()
		{
			ArrayList arraylist = new ArrayList();

		
			if (permKeyDocument != null)
			{
				// Futures					
				XmlNodeList nodeList = permKeyDocument.GetElementsByTagName("Futures");
				if (nodeList != null && nodeList.Count > 0)
				{
					XmlNode futureNode = nodeList[0];
					NumberFormatInfo numFmt = new NumberFormatInfo();
					numFmt.NumberDecimalSeparator = ".";
					foreach (XmlNode node in futureNode)
					{
						InstrumentMessage message = new InstrumentMessage();
						message.Name = node.Attributes["Symbol"].Value;
						message.LotSize = int.Parse(node.Attributes["contractSize"].Value);
						message.PointSize = (float)double.Parse(node.Attributes["Increment"].Value.Replace(',', '.'), numFmt);
						message.Precision = (byte)getPrecision(node.Attributes["Increment"].Value.Replace(',', '.'));
						message.TypeId = (byte)MIROLIAInstrumentType.CURRENCY;
						addConractMonthList(arraylist, message);
						
					}
				}
			}
			_futuresList = new InstrumentMessage[arraylist.Count];
			for (int i = 0; i < arraylist.Count; i++)
				_futuresList[i] = (InstrumentMessage)arraylist[i];
		}
		#endregion

		#region Public Members
		public string QuoteServerAddress
		{
			get {return _quoteAddress; }
		}

		public string OrderServerAddress
		{
			get {return _orderAddress; }
		}

		/// <summary>
		/// Server clock estimate, found by subtracting the correction from the current UTC time.
		/// Example: a correction of +15 seconds returns UtcNow less 15 seconds.
		/// </summary>
		public DateTime ServerSystemTime
		{
			get
			{
				if (_serverTimeCorrection != 0)
					return DateTime.UtcNow.AddTicks(-_serverTimeCorrection);
				return DateTime.UtcNow;
			}
		}

		/// <summary>
		/// Works in the opposite direction to ServerSystemTime: adds the correction, turning a
		/// server-clock time into local UTC.
		/// </summary>
		public DateTime CorrectTime(DateTime dt)
		{
			if (_serverTimeCorrection != 0)
				return dt.AddTicks(_serverTimeCorrection);
			return dt;
		}

		public InstrumentMessage[] ForexList
		{
			get { return _forexList; }
		}

		public InstrumentMessage[] FuturesList
		{
			get { return _futuresList; }
		}
		#endregion
		//*******************************************************************
		#region Events and Event Handlers

		public event MIROLIAPermissionServerMessageEvent MessageEvent;

		/// <summary>
		/// Codes are "S", "G" and "D"; handlers run on the reader thread.
		/// </summary>
		protected virtual void OnMessageEvent(string messageCode, string message)
		{
			if (MessageEvent != null)
			{
				MessageEvent(this, messageCode, message);
			}
		}
		#endregion
	}
}
