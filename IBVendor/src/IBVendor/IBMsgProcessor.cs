/*
 * Connects the program's quote, order, history and account streams to a TWS ActiveX control that
 * it hosts on a Form of its own. Requests go out as control calls, and the control's events come
 * back as message objects handed to every registered listener. Calls that touch the control move
 * onto the form's thread through Invoke or BeginInvoke, while the Begin* methods queue work on
 * SeparateThread and report through callbacks. Subscriptions live in two linked tables,
 * m_marketData by symbol and m_requestData by ticker id, and the tick and depth handlers update
 * the quote objects found there and send copies of them. Connect leads to OnAfterConnect, which
 * publishes settings and asks for account data; the managed-accounts reply then requests open
 * orders and executions and ends the loading phase once per connection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using CommonLib;
using System.Windows.Forms;
using AxTWSLib;
using TWSLib;
using System.Xml;

using com.bravoro.zendetro;
using com.bravoro.zendetro.commons.chart;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.commons.connection;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.xmlmessage;
using com.bravoro.zendetro.cash;
using Brokerage.Bars;
using Message = com.bravoro.zendetro.message.Message;
using ProcessMarketData = com.bravoro.zendetro.commons.connection.executeCommand;

namespace IBVendor
{
	public class IBMsgProcessor : ISingleStream, IQuoteStream, IOrderStream, IHistoryStream, IBaseStream, IDisposable
	{
		/// <summary>
		/// Being static, this one control is shared by every instance, and each new instance's
		/// InitIB replaces it with a fresh one.
		/// </summary>
		private static AxTws g_conn;
		/// <summary>
		/// Parent of the control; its InvokeRequired decides throughout the class whether a call
		/// must be marshalled to the control's thread first.
		/// </summary>
		private Form m_Form;
		private string m_name;
		public string Name
		{
			get{return this.m_name;}
		}
		/// <summary>
		/// Client id given to connect and stamped on every order built here; Connect sets it from
		/// the ClientId parameter, or to 0 when that key is absent.
		/// </summary>
		int m_nClientId;
		/// <summary>
		/// Next order id to hand out. It starts at 1, is replaced by nextValidId, and is raised
		/// past any id seen in permId, open-order and execution events; PlaceOrder and
		/// ClosePosition use it and advance it, so when 17 is used, 18 becomes next.
		/// </summary>
		int m_routeId = 1;
		/// <summary>
		/// Last permanent id reported by the control; it is copied onto every new order.
		/// </summary>
		int m_PermId;

		public event ConnectStateDelegate OnConnect;
		public event ConnectStateDelegate OnDisconnect;

		/// <summary>
		/// Instrument-type settings container; OnAfterConnect adjusts its equity settings and
		/// publishes them.
		/// </summary>
		private BaseITSContainer m_its;
		/// <summary>
		/// True from OnAfterConnect until OnLoadingEnd runs. While it is set, g_conn_errMsg shows
		/// no error dialogs and OnLoadingEnd has its closing messages still to send.
		/// </summary>
		private bool m_bFirstConnect;
		/// <summary>
		/// Whole-hour offsets of the server clock against the UTC and the local clock, set by the
		/// currentTime event and handed to each IntervalBuilder in GetHistory.
		/// </summary>
		int m_timeZoneDeltaUTC, m_timeZoneDeltaLocal;

		/// <summary>
		/// Keyed by trimmed account name, holds the IBAccountStatusMessage into which account-value
		/// updates accumulate; GetParameters derives the role from its count.
		/// </summary>
		private Hashtable subscribedSymbols = new Hashtable();
		/// <summary>
		/// Keyed by GetSubscribedId, so a plain symbol or symbol plus $8 for options; each
		/// TickSubscription holds the ticker id, the contract and the services currently
		/// subscribed.
		/// </summary>
		private Dictionary<string, TickSubscription> m_marketData;
		/// <summary>
		/// Keyed by ticker id, holds the quote objects that the tick and depth handlers update; an
		/// entry is created alongside each m_marketData entry.
		/// </summary>
		Dictionary<int, RequestData> m_requestData;
		/// <summary>
		/// Subscribe does not act at once but enqueues ProcessMarketDataObj here with its
		/// arguments.
		/// </summary>
		private QueuedActionTimer subscribedSymbolsQueue = new QueuedActionTimer(300);
		/// <summary>
		/// Guarded by locking the list itself; NotifyListeners copies it before delivering.
		/// </summary>
		private List<IMessageListener> m_Listeners = new List<IMessageListener>();

		/// <summary>
		/// Kept from Connect only so that GetParameters can return them.
		/// </summary>
		string user, pass;
		int m_Mode;

		/// <summary>
		/// Running signed share count per symbol, built from executions; it is cleared before
		/// executions are requested again and on disconnect, so replayed executions do not count
		/// twice.
		/// </summary>
		private Hashtable m_symbolsAmount = new Hashtable();
		/// <summary>
		/// Text of the last error shown in a dialog; the same text arriving again is not shown
		/// again.
		/// </summary>
		private string m_lastErrorMessage;
		/// <summary>
		/// Maps a history request id to the IntervalBuilder that collects its bars; bid and ask
		/// requests put one builder under two ids. The dictionary also serves as the lock for
		/// history work.
		/// </summary>
		private Dictionary<int, IntervalBuilder> historyReqCtx;

		/// <summary>
		/// InitIB must run first, because the form and control it creates are what every later
		/// InvokeRequired check and control call rely on.
		/// </summary>
		public IBMsgProcessor(string name)
		{
			InitIB();

			m_name = "IBMsgProcessor::" + name;

			m_its = new BaseITSContainer(this);


			m_openOrders = new Dictionary<int, OpenOrderMessage>();
			m_proOrders = new Dictionary<int, IOrder>();

			m_marketData = new Dictionary<string, TickSubscription>();
			m_requestData = new Dictionary<int, RequestData>();
			historyReqCtx = new Dictionary<int, IntervalBuilder>();

		}

		private void InitIB()
		{
			this.m_Form = new Form();
			// Overwrites the static control, so earlier instances now talk to this new one as
			// well.
			g_conn = new AxTws();

			((System.ComponentModel.ISupportInitialize)(g_conn)).BeginInit();
			g_conn.Enabled = true;
			g_conn.Location = new System.Drawing.Point(32, 664);
			g_conn.Name = "Tws1";
			// Placing the control on m_Form ties it to that form's thread, which is the thread
			// InvokeRequired tests against.
			m_Form.Controls.Add(g_conn);
			((System.ComponentModel.ISupportInitialize)(g_conn)).EndInit();

			if (g_conn != null)
			{
				// The handlers wired here are the same ones that ShutdownIB detaches, in the same
				// order.
				g_conn.tickPrice += new _DTwsEvents_tickPriceEventHandler(g_conn_tickPrice);
				g_conn.tickSize += new _DTwsEvents_tickSizeEventHandler(g_conn_tickSize);
				g_conn.tickString += new _DTwsEvents_tickStringEventHandler(g_conn_tickString);
				g_conn.tickEFP += new _DTwsEvents_tickEFPEventHandler(g_conn_tickEFP);
				g_conn.tickGeneric += new _DTwsEvents_tickGenericEventHandler(g_conn_tickGeneric);
				g_conn.tickOptionComputation += new _DTwsEvents_tickOptionComputationEventHandler(g_conn_tickOptionComputation);
				g_conn.bondContractDetails += new _DTwsEvents_bondContractDetailsEventHandler(g_conn_bondContractDetails);
				g_conn.contractDetailsEx += new _DTwsEvents_contractDetailsExEventHandler(g_conn_contractDetailsEx);
				g_conn.openOrderEx += new _DTwsEvents_openOrderExEventHandler(g_conn_openOrderEx);
				g_conn.orderStatus += new _DTwsEvents_orderStatusEventHandler(g_conn_orderStatus);
				g_conn.permId += new _DTwsEvents_permIdEventHandler(g_conn_permId);
				g_conn.realtimeBar += new _DTwsEvents_realtimeBarEventHandler(g_conn_realtimeBar);
				g_conn.receiveFA += new _DTwsEvents_receiveFAEventHandler(g_conn_receiveFA);
				g_conn.scannerDataEnd += new _DTwsEvents_scannerDataEndEventHandler(g_conn_scannerDataEnd);
				g_conn.scannerDataEx += new _DTwsEvents_scannerDataExEventHandler(g_conn_scannerDataEx);
				g_conn.scannerParameters += new _DTwsEvents_scannerParametersEventHandler(g_conn_scannerParameters);
				g_conn.updateAccountTime += new _DTwsEvents_updateAccountTimeEventHandler(g_conn_updateAccountTime);
				g_conn.updateAccountValue += new _DTwsEvents_updateAccountValueEventHandler(g_conn_updateAccountValue);
				g_conn.updateMktDepth += new _DTwsEvents_updateMktDepthEventHandler(g_conn_updateMktDepth);
				g_conn.updateMktDepthL2 += new _DTwsEvents_updateMktDepthL2EventHandler(g_conn_updateMktDepthL2);
				g_conn.updateNewsBulletin += new _DTwsEvents_updateNewsBulletinEventHandler(g_conn_updateNewsBulletin);
				g_conn.updatePortfolioEx += new _DTwsEvents_updatePortfolioExEventHandler(g_conn_updatePortfolioEx);
				g_conn.connectionClosed += new System.EventHandler(g_conn_connectionClosed);
				g_conn.currentTime += new _DTwsEvents_currentTimeEventHandler(g_conn_currentTime);
				g_conn.execDetailsEx += new _DTwsEvents_execDetailsExEventHandler(g_conn_execDetailsEx);
				g_conn.historicalData += new _DTwsEvents_historicalDataEventHandler(g_conn_historicalData);
				g_conn.managedAccounts += new _DTwsEvents_managedAccountsEventHandler(g_conn_managedAccounts);
				g_conn.nextValidId += new _DTwsEvents_nextValidIdEventHandler(g_conn_nextValidId);
				g_conn.errMsg += new _DTwsEvents_errMsgEventHandler(g_conn_errMsg);
			}
		}

		/// <summary>
		/// Tears the control down: it detaches every handler, releases the COM wrapper and disposes
		/// the control. It returns true only when all of this succeeds, and false when there is no
		/// control or any step throws, since the exception is swallowed.
		/// </summary>
		private bool ShutdownIB()
		{
			if (g_conn != null)
			{
				try
				{
					// The -= lines build new delegates; delegates compare equal when their target
					// and method match, so each line removes the handler added in InitIB.
					m_Form.Controls.Remove(g_conn);
					g_conn.tickPrice -= new _DTwsEvents_tickPriceEventHandler(g_conn_tickPrice);
					g_conn.tickSize -= new _DTwsEvents_tickSizeEventHandler(g_conn_tickSize);
					g_conn.tickString -= new _DTwsEvents_tickStringEventHandler(g_conn_tickString);
					g_conn.tickEFP -= new _DTwsEvents_tickEFPEventHandler(g_conn_tickEFP);
					g_conn.tickGeneric -= new _DTwsEvents_tickGenericEventHandler(g_conn_tickGeneric);
					g_conn.tickOptionComputation -= new _DTwsEvents_tickOptionComputationEventHandler(g_conn_tickOptionComputation);
					g_conn.bondContractDetails -= new _DTwsEvents_bondContractDetailsEventHandler(g_conn_bondContractDetails);
					g_conn.contractDetailsEx -= new _DTwsEvents_contractDetailsExEventHandler(g_conn_contractDetailsEx);
					g_conn.openOrderEx -= new _DTwsEvents_openOrderExEventHandler(g_conn_openOrderEx);
					g_conn.orderStatus -= new _DTwsEvents_orderStatusEventHandler(g_conn_orderStatus);
					g_conn.permId -= new _DTwsEvents_permIdEventHandler(g_conn_permId);
					g_conn.realtimeBar -= new _DTwsEvents_realtimeBarEventHandler(g_conn_realtimeBar);
					g_conn.receiveFA -= new _DTwsEvents_receiveFAEventHandler(g_conn_receiveFA);
					g_conn.scannerDataEnd -= new _DTwsEvents_scannerDataEndEventHandler(g_conn_scannerDataEnd);
					g_conn.scannerDataEx -= new _DTwsEvents_scannerDataExEventHandler(g_conn_scannerDataEx);
					g_conn.scannerParameters -= new _DTwsEvents_scannerParametersEventHandler(g_conn_scannerParameters);
					g_conn.updateAccountTime -= new _DTwsEvents_updateAccountTimeEventHandler(g_conn_updateAccountTime);
					g_conn.updateAccountValue -= new _DTwsEvents_updateAccountValueEventHandler(g_conn_updateAccountValue);
					g_conn.updateMktDepth -= new _DTwsEvents_updateMktDepthEventHandler(g_conn_updateMktDepth);
					g_conn.updateMktDepthL2 -= new _DTwsEvents_updateMktDepthL2EventHandler(g_conn_updateMktDepthL2);
					g_conn.updateNewsBulletin -= new _DTwsEvents_updateNewsBulletinEventHandler(g_conn_updateNewsBulletin);
					g_conn.updatePortfolioEx -= new _DTwsEvents_updatePortfolioExEventHandler(g_conn_updatePortfolioEx);
					g_conn.connectionClosed -= new System.EventHandler(g_conn_connectionClosed);
					g_conn.currentTime -= new _DTwsEvents_currentTimeEventHandler(g_conn_currentTime);
					g_conn.execDetailsEx -= new _DTwsEvents_execDetailsExEventHandler(g_conn_execDetailsEx);
					g_conn.historicalData -= new _DTwsEvents_historicalDataEventHandler(g_conn_historicalData);
					g_conn.managedAccounts -= new _DTwsEvents_managedAccountsEventHandler(g_conn_managedAccounts);
					g_conn.nextValidId -= new _DTwsEvents_nextValidIdEventHandler(g_conn_nextValidId);
					g_conn.errMsg -= new _DTwsEvents_errMsgEventHandler(g_conn_errMsg);
					// ReleaseComObject returns the wrapper's remaining reference count, so looping
					// until it is no longer positive drops every reference the runtime holds on
					// the control.
					int cnt;
					do
					{
						cnt = System.Runtime.InteropServices.Marshal.ReleaseComObject(g_conn);
					} while (cnt > 0);
					g_conn.Dispose();
					g_conn = null;
					return true;
				}
				catch (Exception)
				{}
			}
			return false;
		}

		/// <summary>
		/// Re-enters itself on the form's thread if needed, then only disconnects; the form and
		/// control stay in place.
		/// </summary>
		public void Dispose()
		{
			if (m_Form != null && m_Form.InvokeRequired)
			{
				m_Form.Invoke(new ThreadStart(Dispose));
				return;
			}

			Disconnect();
		}

		private delegate bool ConnectDelegate(Hashtable parameters);
		/// <summary>
		/// Opens the session and reports the outcome in three ways: the bool result, a failReason
		/// entry written back into the caller's table, and a report message to listeners. Invoke
		/// blocks the calling thread until the form thread has finished the call.
		/// </summary>
		public bool Connect(Hashtable parameters)
		{
			if (m_Form.InvokeRequired)
			{
				return (bool)m_Form.Invoke(new ConnectDelegate(Connect), new object[] { parameters });
			}

			bool res = false;
			lock (this)
			{
				try
				{

					// Missing user or password keys become empty strings, kept only for
					// GetParameters.
					user = parameters.ContainsKey("user") ? (string)parameters["user"] : "";
					pass = parameters.ContainsKey("password") ? (string)parameters["password"] : "";

					string host = "";
					int port = 0;
					// GetAddress fills host and port from the table; a false result skips the
					// connection attempt entirely.
					bool addrOk = CommonLib.Services.GetAddress(parameters, ref host, ref port);

					if (addrOk)
					{
						host = host.Trim();
						// Local addresses are passed to connect as an empty host.
						if (host == "localhost" || host == "127.0.0.1") host = "";
						// ClientId arrives wrapped in a DynProperty whose Value is unboxed to int.
						m_nClientId = parameters.ContainsKey("ClientId") ? (int)((com.bravoro.zendetro.util.DynProperty)parameters["ClientId"]).Value : 0;

						MessageSndRcv(MessageType.INCOMING);

						g_conn.connect(host, port, m_nClientId);
						// The control's connection time is the success test: an empty string means
						// no session was opened, and the caller is told to start TWS.
						if (g_conn.TwsConnectionTime != "")
						{
							OnAfterConnect();
							res = true;
						}
						else parameters["failReason"] = "Please, start TWS first";
					}
					else parameters["failReason"] = "Invalid address:port combination";
				}
				catch (Exception ex)
				{
					// Exceptions from the control end up in failReason instead of escaping, so the
					// caller reads the reason from the same table it passed in.
					parameters["failReason"] = "TWS API error: " + ex.Message;
				}
			}

			// OnConnect fires only on success and only after the lock is released.
			if (res && OnConnect != null) OnConnect(this);

			// TypeId 0 marks success and 1 failure; the data is the result as text, "True" or
			// "False".
			FireReportMessage(res ? 0 : 1, "Connected", res.ToString());

			return res;
		}

		/// <summary>
		/// The control's next valid id replaces the local counter outright, whether it is higher or
		/// lower.
		/// </summary>
		void g_conn_nextValidId(object sender, _DTwsEvents_nextValidIdEvent e)
		{
			m_routeId = e.id;
			MessageSndRcv(MessageType.OUTGOING);
		}

		void g_conn_permId(object sender, _DTwsEvents_permIdEvent e)
		{
			// Every later order built by PlaceOrder or ClosePosition carries this permanent id.
			m_PermId = e.permId;
			// e.id is the order the permanent id belongs to, already placed; the route id stays above it.
			if (e.id >= m_routeId)
				m_routeId = e.id + 1;
			MessageSndRcv(MessageType.OUTGOING);
		}

		/// <summary>
		/// A closed connection runs the same teardown as an explicit Disconnect, events included.
		/// </summary>
		void g_conn_connectionClosed(object sender, EventArgs e)
		{
			Disconnect();
		}

		/// <summary>
		/// Connected means a control exists and reports a non-empty connection time.
		/// </summary>
		private bool Is_g_con_not_null_and_has_connection()
		{
			return (g_conn != null && g_conn.TwsConnectionTime != "");
		}

		private delegate bool ConnectedDelegate();
		/// <summary>
		/// Read on the form's thread through Invoke when called from elsewhere.
		/// </summary>
		public bool Connected
		{
			get
			{
				if (m_Form != null && m_Form.InvokeRequired)
					return (bool)m_Form.Invoke(new ConnectedDelegate(Is_g_con_not_null_and_has_connection));

				return Is_g_con_not_null_and_has_connection();
			}
		}

		/// <summary>
		/// Closes the session and clears the subscription and position tables. The Connected check
		/// makes a second call do nothing, so OnDisconnect fires once per session.
		/// </summary>
		public void Disconnect()
		{
			if (m_Form.InvokeRequired)
				m_Form.Invoke(new ThreadStart(Disconnect));

			if (Connected)
			{
				bool fd = false;
				lock (this)
				{
					// News bulletins are cancelled before the control disconnects.
					g_conn.cancelNewsBulletins();
					g_conn.disconnect();
					fd = true;
					// The workstation forgets the subscriptions; its executions come again at the next login.
					m_marketData.Clear();
					m_requestData.Clear();
					m_symbolsAmount.Clear();
				}

				// TypeId 2 marks a disconnect report; OnDisconnect then fires outside the lock.
				FireReportMessage(2, "Disconnected", "");

				if (fd && OnDisconnect != null) OnDisconnect(this);
			}
		}

		/// <summary>
		/// Always reads false, and the setter ignores its value.
		/// </summary>
		public bool EnableReconnect
		{
			get
			{
				return false;
			}
			set
			{
			}
		}

		/// <summary>
		/// Registers the feature rules this vendor offers, each with a string value and a flag; the
		/// flag is true only for the last three rules.
		/// </summary>
		public void InitRules(RulesSet ruleSet)
		{
			ruleSet.addRule("FUNCTION_MANUAL", "0", false);
			ruleSet.addRule("FUNCTION_TABLESADMIN", "0", false);
			ruleSet.addRule("FUNCTION_POSITIONSADMIN", "0", false);
			ruleSet.addRule("FUNCTION_USERSADMIN", "0", false);
			ruleSet.addRule("FUNCTION_LOCK", "0", false);
			ruleSet.addRule("FUNCTION_CONNECTIONSSADMIN", "0", false);
			ruleSet.addRule("FUNCTION_TRADING", "1", false);
			ruleSet.addRule("FUNCTION_CHART", "1", false);
			ruleSet.addRule("FUNCTION_CHAT", "0", false);
			ruleSet.addRule("FUNCTION_NEWS", "1", false);
			ruleSet.addRule("FUNCTION_ALERTS", "1", false);
			ruleSet.addRule("FUNCTION_QUOTES", "1", false);
			ruleSet.addRule("FUNCTION_BUILDER", "1", false);
			ruleSet.addRule("FUNCTION_SHOW_ORDERS", "1", false);
			ruleSet.addRule("FUNCTION_SHOW_POSITIONS", "1", false);
			ruleSet.addRule("FUNCTION_REPORT", "0", false);
			ruleSet.addRule("FUNCTION_SETTINGSADMIN", "0", false);
			ruleSet.addRule("FUNCTION_BASKET", "1", false);
			ruleSet.addRule("FUNCTION_LEVEL2", "1", false);
			ruleSet.addRule("FUNCTION_OPTIONS", "0", false);
			ruleSet.addRule("FUNCTION_LINKING", "1", false);
			ruleSet.addRule("FUNCTION_ADD_INSTRUMENTS", "1", false);
			ruleSet.addRule("FUNCTION_SLTP", "0", false);
			ruleSet.addRule("FUNCTION_TRAILING_STOP", "0", false);
			ruleSet.addRule("VALUE_MARKET_RANGE", "0", false);
			ruleSet.addRule("FUNCTION_FOREX_MODE", "0", false);
			ruleSet.addRule("FUNCTION_BINDEDORDERS", "0", false);
			ruleSet.addRule("FUNCTION_EXTENDED_PERIODS", "true", false);
			ruleSet.addRule("FUNCTION_INSTRUMENT_LOOKUP", "0", false);
			ruleSet.addRule("FUNCTION_VELBEREL", "0", false);
			ruleSet.addRule("FUNCTION_PRICESADMIN", "0", false);
			ruleSet.addRule("FUNCTION_ACCOUNTS", "1", true);
			ruleSet.addRule("FUNCTION_USERS_INSTEAD_ACCOUNT", "0", true);
			ruleSet.addRule("FUNCTION_ALL_MARKET_TIF", "1", true);
		}

		/// <summary>
		/// Always reads 0, and the setter ignores its value.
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

		/// <summary>
		/// Runs once right after a successful connect. It starts the loading phase, publishes
		/// instrument settings, periods and a default route, then asks for the current time, news
		/// and account data.
		/// </summary>
		private void OnAfterConnect()
		{
			// Set before any requests go out, so errors that arrive while loading are not shown as
			// dialogs and OnLoadingEnd still has its messages to send.
			m_bFirstConnect = true;

			GetTimeZoneDelta();

			// Equity trades in single units with a default order of 10000 units, and 10000000 as
			// both the warning level and the maximum.
			BaseInstrumentTypeSettings baseSettings = m_its.GetSettingsByType(BaseInstrumentType.Equity);
			baseSettings.LotSize = 1;
			baseSettings.MinimalLot = 1;
			baseSettings.DefaultLotsCount = 10000;
			baseSettings.LotWarning = 10000000;
			baseSettings.MaximalLot = 10000000;

			OnVendorMessage(this.m_its.GetTypeSettings());
			// Periods use the same minute units that GetBarSizeSetting reads, where 60 is one hour
			// and 1440 one day.
			OnVendorMessage(new AllowedPeriods(new int[] { 0, 1, 5, 15, 60, 240, 1440, 10080 }).AllowedPeriodsTable());

			List<InstrumentTypeMessage> itms = this.m_its.GetInstrumentTypeMessages();
			foreach (InstrumentTypeMessage itm in itms)
			{
				NotifyListeners(itm);
			}

			// default route
			RouteMessage defaultRoute = new RouteMessage();
			// A single route named DEFAULT allowing every order kind is published; the actual
			// exchange of an order comes from its contract.
			defaultRoute.Name = "DEFAULT";
			defaultRoute.Exchanges = "DEFAULT";
			defaultRoute.AllowDay = true;
			defaultRoute.AllowGTC = true;
			defaultRoute.AllowIOC = true;
			defaultRoute.AllowMarket = true;
			defaultRoute.AllowMOC = true;
			defaultRoute.AllowConditional = true;
			defaultRoute.AllowLOC = true;
			defaultRoute.AllowPegged = true;
			defaultRoute.AllowStop = true;
			defaultRoute.AllowStopLimit = true;
			defaultRoute.AllowVWAP = true;
			NotifyListeners(defaultRoute);

			try
			{
				// A failure to get news is reported to listeners and does not stop the account
				// request below.
				g_conn.reqNewsBulletins(0);
				MessageSndRcv(MessageType.INCOMING);
			}
			catch (Exception ex)
			{
				FireReportMessage(0, "News are unavaliable", "error: " + ex.Message);
			}

			// Asks for account updates without naming an account; per-account requests follow when
			// managedAccounts lists the accounts.
			requestAccounts("");
		}


		/// <summary>
		/// Asks for open orders and all executions, then re-sends the known accounts and closes the
		/// loading phase. It is called from managedAccounts and whenever an account value arrives
		/// for an unknown account.
		/// </summary>
		private void requestPortfoliosAndPositions()
		{

			// Copies of the accounts are made before the requests and sent after them, so
			// listeners get separate objects from the ones that account updates keep changing.
			ArrayList currentAccounts = new ArrayList();
			foreach (IBAccountStatusMessage statusMessage in subscribedSymbols.Values)
			{
				IBAccountStatusMessage newMessage = new IBAccountStatusMessage();
				statusMessage.CopyMessageTo(newMessage);
				currentAccounts.Add(newMessage);
			}

			// request open orders 
			try
			{
				// Replies arrive as openOrderEx and execDetailsEx events; any exception here is
				// reported to listeners instead of thrown.
				g_conn.reqAllOpenOrders();
				MessageSndRcv(MessageType.INCOMING);

				// All executions come again, so the running amounts start afresh.
				m_symbolsAmount.Clear();
				g_conn.reqExecutions();
				MessageSndRcv(MessageType.INCOMING);

			}
			catch (Exception ex)
			{
				FireReportMessage(0, "Opened orders and positions are unavaliable", "error: " + ex.Message);
			}

			foreach (Message m in currentAccounts)
			{
				NotifyListeners(m);
			}


			// OnLoadingEnd does nothing after its first run per connection, so repeated calls are
			// harmless.
			OnLoadingEnd();

		}

		private void OnLoadingEnd()
		{
			// Guarded by m_bFirstConnect, so the closing messages go out once per connection.
			if (!m_bFirstConnect)
				return;

			m_bFirstConnect = false;

			ArrayList messages = new ArrayList();

			{
				// Sends the rule string that turns the settings-admin function off, followed by
				// the finishblocktransfer property.
				PropertyMessage pm = new PropertyMessage();
				pm.Name = "RULE";
				pm.Value = "FUNCTION_SETTINGSADMIN=0";
				messages.Add(pm);
			}

			{
				PropertyMessage pm = new PropertyMessage();
				pm.Name = "finishblocktransfer";
				pm.Value = "true";
				messages.Add(pm);
			}

			foreach (Message message in messages)
				NotifyListeners(message);
		}

		/// <summary>
		/// The answer arrives later through g_conn_currentTime; a failed request is ignored and the
		/// zone offsets stay at their earlier values.
		/// </summary>
		private void GetTimeZoneDelta()
		{
			try
			{
				g_conn.reqCurrentTime();
			}
			catch (Exception)
			{
			}

			MessageSndRcv(MessageType.INCOMING);
		}

		/// <summary>
		/// Converts the server time from seconds into DateTime ticks, then measures its distance to
		/// the UTC clock and the local clock in whole hours.
		/// </summary>
		void g_conn_currentTime(object sender, _DTwsEvents_currentTimeEvent e)
		{
			DateTime localTime = new DateTime(com.bravoro.zendetro.util.Utils.getNetTimeFromSeconds(e.time));
			// Both differences are in ticks; positive means the server time is ahead of that
			// clock.
			double deltaUTC = localTime.Ticks - DateTime.UtcNow.Ticks;
			double deltaLocal = localTime.Ticks - DateTime.Now.Ticks;
			// new DateTime(1,1,1,1,0,0).Ticks is the tick count of one hour, because DateTime
			// counts from its minimum value and this date lies one hour past it. A difference of 2
			// h 58 min therefore divides to about 2.97 and rounds to 3.
			m_timeZoneDeltaLocal = (int)Math.Round(deltaLocal / new DateTime(1, 1, 1, 1, 0, 0).Ticks);
			m_timeZoneDeltaUTC = (int)Math.Round(deltaUTC / new DateTime(1, 1, 1, 1, 0, 0).Ticks);

			MessageSndRcv(MessageType.OUTGOING);

			// Only the UTC offset is published; the local offset is used by GetHistory.
			QuoteTimeZoneMessage timeZone = new QuoteTimeZoneMessage();
			timeZone.TimeZone = m_timeZoneDeltaUTC;
			NotifyListeners(timeZone);
		}

		/// <summary>
		/// Portfolio updates only count as traffic; positions reach listeners from executions
		/// instead.
		/// </summary>
		void g_conn_updatePortfolioEx(object sender, _DTwsEvents_updatePortfolioExEvent e)
		{
			MessageSndRcv(MessageType.OUTGOING);
		}

		/// <summary>
		/// Turns a news bulletin into a NewsMessage for listeners, with category and priority
		/// chosen from the bulletin type.
		/// </summary>
		void g_conn_updateNewsBulletin(object sender, _DTwsEvents_updateNewsBulletinEvent e)
		{
			NewsMessage news = new NewsMessage();
			news.NewsId = e.msgId.ToString();

			string msg = e.message;
			switch (e.msgType)
			{
				// Only types 2 and 3 wrap the text as category followed by the text in brackets;
				// any unlisted type gets an empty category and priority 10.
				case 1:
					// IB news bulletin
					news.Category = "Reqular IB news bulletin";
					news.Priority = "10";
					break;
				case 3:
					// Exchange is available for trading
					news.Category = "Exchange is available for trading";
					news.Priority = "5";
					msg = news.Category + " (" + msg + ")";
					break;
				case 2:
					// Exchange no longer available for trading
					news.Category = "Exchange no longer available for trading";
					news.Priority = "2";
					msg = news.Category + " (" + msg + ")";
					break;
				default:
					news.Category
						= "";
					news.Priority
						= "10";
					break;
			}

			// Headline and content carry the same text, and the time recorded is when the bulletin
			// arrived.
			news.Content = news.Headline = msg;
			news.Link = "#";
			news.Utcdatetime = DateTime.UtcNow.Ticks;
			news.Source = e.origExchange;
			news.Symbol = "";

			NotifyListeners(news);
			MessageSndRcv(MessageType.OUTGOING);
		}

		/// <summary>
		/// Stores one key/value account update in that account's accumulated message and sends a
		/// copy of the whole message to listeners.
		/// </summary>
		void g_conn_updateAccountValue(object sender, _DTwsEvents_updateAccountValueEvent e)
		{
			string account = e.accountName.Trim();
			// A first value for an unknown account registers it and re-requests open orders and
			// executions, which also re-sends copies of every known account.
			if (!subscribedSymbols.ContainsKey(account))
			{
				IBAccountStatusMessage acc = new IBAccountStatusMessage();
				acc.BstrAccount = account;
				subscribedSymbols[account] = acc;

				this.requestPortfoliosAndPositions();
			}

			IBAccountStatusMessage accountStatusMessage = (IBAccountStatusMessage)subscribedSymbols[e.accountName];
			// Keys not listed change nothing, but the copy below is still sent. Numbers go through
			// Utils.ParseFloat, while the int.Parse and bool.Parse cases throw on text they cannot
			// read, which ends the handler before the copy is sent.
			switch (e.key)
			{
				case "EquityWithLoanValueC":
					accountStatusMessage.EquityWithLoanValueC = (double)Utils.ParseFloat(e.value);
					break;
				case "EquityWithLoanValue":
					accountStatusMessage.EquityWithLoanValue = (double)Utils.ParseFloat(e.value);
					break;
				case "RegTMarginS":
					accountStatusMessage.RegTMarginS = (double)Utils.ParseFloat(e.value);
					break;
				case "FutureOptionValue":
					accountStatusMessage.FutureOptionValue = (double)Utils.ParseFloat(e.value);
					break;
				case "FuturesPNL":
					accountStatusMessage.FuturesPNL = (double)Utils.ParseFloat(e.value);
					break;
				case "FullInitMarginReqC":
					accountStatusMessage.FullInitMarginReqC = (double)Utils.ParseFloat(e.value);
					break;
				case "AvailableFundsC":
					accountStatusMessage.AvailableFundsC = (double)Utils.ParseFloat(e.value);
					break;
				case "BillableC":
					accountStatusMessage.BillableC = (double)Utils.ParseFloat(e.value);
					break;
				case "FullMaintMarginReqC":
					accountStatusMessage.FullMaintMarginReqC = (double)Utils.ParseFloat(e.value);
					break;
				case "FullExcessLiquidityS":
					accountStatusMessage.FullExcessLiquidityS = (double)Utils.ParseFloat(e.value);
					break;
				case "RegTEquity":
					accountStatusMessage.RegTEquity = (double)Utils.ParseFloat(e.value);
					break;
				case "AccruedCash":
					accountStatusMessage.AccruedCash = (double)Utils.ParseFloat(e.value);
					break;
				case "SMAS":
					accountStatusMessage.SMAS = (double)Utils.ParseFloat(e.value);
					break;
				case "ExchangeRate":
					accountStatusMessage.ExchangeRate = (double)Utils.ParseFloat(e.value);
					break;
				case "DayTradesRemaining":
					accountStatusMessage.DayTradesRemaining = int.Parse(e.value);
					break;
				case "NetLiquidation":
					// Net liquidation fills both Balance and NetLiquidation.
					accountStatusMessage.Balance = Utils.ParseFloat(e.value);
					accountStatusMessage.NetLiquidation = (double)accountStatusMessage.Balance;
					break;
				case "FullExcessLiquidityC":
					accountStatusMessage.FullExcessLiquidityC = (double)Utils.ParseFloat(e.value);
					break;
				case "DayTradesRemainingT3":
					accountStatusMessage.DayTradesRemainingT3 = int.Parse(e.value);
					break;
				case "ExcessLiquidity":
					accountStatusMessage.ExcessLiquidity = (double)Utils.ParseFloat(e.value);
					break;
				case "StockMarketValue":
					accountStatusMessage.StockMarketValue = (double)Utils.ParseFloat(e.value);
					break;
				case "Cushion":
					// A fraction of the net liquidation (0.95); the whole-number field holds it in percent.
					accountStatusMessage.Cushion = (int)Math.Round(Utils.ParseFloat(e.value) * 100);
					break;
				case "NetLiquidationC":
					accountStatusMessage.NetLiquidationC = (double)Utils.ParseFloat(e.value);
					break;
				case "LookAheadExcessLiquidityS":
					accountStatusMessage.LookAheadExcessLiquidityS = (double)Utils.ParseFloat(e.value);
					break;
				case "FullInitMarginReq":
					accountStatusMessage.FullInitMarginReq = (double)Utils.ParseFloat(e.value);
					break;
				case "FullExcessLiquidity":
					accountStatusMessage.FullExcessLiquidity = (double)Utils.ParseFloat(e.value);
					break;
				case "RegTEquityS":
					accountStatusMessage.RegTEquityS = (double)Utils.ParseFloat(e.value);
					break;
				case "FullInitMarginReqS":
					accountStatusMessage.FullInitMarginReqS = (double)Utils.ParseFloat(e.value);
					break;
				case "SMA":
					accountStatusMessage.SMA = (double)Utils.ParseFloat(e.value);
					break;
				case "AccruedDividend":
					accountStatusMessage.AccruedDividend = (double)Utils.ParseFloat(e.value);
					break;
				case "LookAheadInitMarginReq":
					accountStatusMessage.LookAheadInitMarginReq = (double)Utils.ParseFloat(e.value);
					break;
				case "TotalCashValue":
					accountStatusMessage.TotalCashValue = (double)Utils.ParseFloat(e.value);
					break;
				case "FullMaintMarginReq":
					accountStatusMessage.FullMaintMarginReq = (double)Utils.ParseFloat(e.value);
					break;
				case "GrossPositionValueS":
					accountStatusMessage.GrossPositionValueS = (double)Utils.ParseFloat(e.value);
					break;
				case "NetLiquidationByCurrency":
					accountStatusMessage.NetLiquidationByCurrency = (double)Utils.ParseFloat(e.value);
					break;
				case "InitMarginReq":
					accountStatusMessage.InitMarginReq = (double)Utils.ParseFloat(e.value);
					break;
				case "AccountCode":
					accountStatusMessage.AccountCode = e.value;
					break;
				case "FullAvailableFunds":
					accountStatusMessage.FullAvailableFunds = (double)Utils.ParseFloat(e.value);
					break;
				case "BillableS":
					accountStatusMessage.BillableS = (double)Utils.ParseFloat(e.value);
					break;
				case "AccountType":
					accountStatusMessage.AccountType = e.value;
					break;
				case "GrossPositionValue":
					accountStatusMessage.GrossPositionValue = (double)Utils.ParseFloat(e.value);
					break;
				case "LookAheadAvailableFundsS":
					accountStatusMessage.LookAheadAvailableFundsS = (double)Utils.ParseFloat(e.value);
					break;
				case "UnalteredInitMarginReq":
					accountStatusMessage.UnalteredInitMarginReq = (double)Utils.ParseFloat(e.value);
					break;
				case "MaintMarginReq":
					accountStatusMessage.MaintMarginReq = (double)Utils.ParseFloat(e.value);
					break;
				case "LookAheadAvailableFundsC":
					accountStatusMessage.LookAheadAvailableFundsC = (double)Utils.ParseFloat(e.value);
					break;
				case "LookAheadInitMarginReqS":
					accountStatusMessage.LookAheadInitMarginReqS = (double)Utils.ParseFloat(e.value);
					break;
				case "FullMaintMarginReqS":
					accountStatusMessage.FullMaintMarginReqS = (double)Utils.ParseFloat(e.value);
					break;
				case "TotalCashValueS":
					accountStatusMessage.TotalCashValueS = (double)Utils.ParseFloat(e.value);
					break;
				case "AvailableFunds":
					accountStatusMessage.AvailableFunds = (double)Utils.ParseFloat(e.value);
					break;
				case "WhatIfPMEnabled":
					accountStatusMessage.WhatIfPMEnabled = bool.Parse(e.value);
					break;
				case "CashBalance":
					accountStatusMessage.CashBalance = (double)Utils.ParseFloat(e.value);
					break;
				case "LookAheadExcessLiquidityC":
					accountStatusMessage.LookAheadExcessLiquidityC = (double)Utils.ParseFloat(e.value);
					break;
				case "UnrealizedPnL":
					accountStatusMessage.UnrealizedPnL = (double)Utils.ParseFloat(e.value);
					break;
				case "LookAheadMaintMarginReqC":
					accountStatusMessage.LookAheadMaintMarginReqC = (double)Utils.ParseFloat(e.value);
					break;
				case "ExcessLiquidityS":
					accountStatusMessage.ExcessLiquidityS = (double)Utils.ParseFloat(e.value);
					break;
				case "Currency":
					accountStatusMessage.Currency = e.value;
					break;
				case "RealizedPnL":
					accountStatusMessage.RealizedPnL = (double)Utils.ParseFloat(e.value);
					break;
				case "RegTMargin":
					accountStatusMessage.RegTMargin = (double)Utils.ParseFloat(e.value);
					break;
				case "MaintMarginReqC":
					accountStatusMessage.MaintMarginReqC = (double)Utils.ParseFloat(e.value);
					break;
				case "LookAheadNextChange":
					accountStatusMessage.LookAheadNextChange = int.Parse(e.value);
					break;
				case "TotalCashBalance":
					accountStatusMessage.TotalCashBalance = (double)Utils.ParseFloat(e.value);
					break;
				case "AccruedDividendS":
					accountStatusMessage.AccruedDividendS = (double)Utils.ParseFloat(e.value);
					break;
				case "BuyingPower":
					accountStatusMessage.BuyingPower = (double)Utils.ParseFloat(e.value);
					break;
				case "FullAvailableFundsS":
					accountStatusMessage.FullAvailableFundsS = (double)Utils.ParseFloat(e.value);
					break;
				case "TotalCashValueC":
					accountStatusMessage.TotalCashValueC = (double)Utils.ParseFloat(e.value);
					break;
				case "AccruedCashC":
					accountStatusMessage.AccruedCashC = (double)Utils.ParseFloat(e.value);
					break;
				case "AccruedDividendC":
					accountStatusMessage.AccruedDividendC = (double)Utils.ParseFloat(e.value);
					break;
				case "UnalteredMaintMarginReq":
					accountStatusMessage.UnalteredMaintMarginReq = (double)Utils.ParseFloat(e.value);
					break;
				case "PNL":
					accountStatusMessage.PNL = bool.Parse(e.value);
					break;
				case "DayTradesRemainingT4":
					accountStatusMessage.DayTradesRemainingT4 = int.Parse(e.value);
					break;
				case "AccruedCashS":
					accountStatusMessage.AccruedCashS = (double)Utils.ParseFloat(e.value);
					break;
				case "LookAheadExcessLiquidity":
					accountStatusMessage.LookAheadExcessLiquidity = (double)Utils.ParseFloat(e.value);
					break;
				case "AvailableFundsS":
					accountStatusMessage.AvailableFundsS = (double)Utils.ParseFloat(e.value);
					break;
				case "InitMarginReqS":
					accountStatusMessage.InitMarginReqS = (double)Utils.ParseFloat(e.value);
					break;
				case "LookAheadAvailableFunds":
					accountStatusMessage.LookAheadAvailableFunds = (double)Utils.ParseFloat(e.value);
					break;
				case "OptionMarketValue":
					accountStatusMessage.OptionMarketValue = (double)Utils.ParseFloat(e.value);
					break;
				case "InitMarginReqC":
					accountStatusMessage.InitMarginReqC = (double)Utils.ParseFloat(e.value);
					break;
				case "LookAheadMaintMarginReq":
					accountStatusMessage.LookAheadMaintMarginReq = (double)Utils.ParseFloat(e.value);
					break;
				case "MaintMarginReqS":
					accountStatusMessage.MaintMarginReqS = (double)Utils.ParseFloat(e.value);
					break;
				case "ExcessLiquidityC":
					accountStatusMessage.ExcessLiquidityC = (double)Utils.ParseFloat(e.value);
					break;
				case "EquityWithLoanValueS":
					accountStatusMessage.EquityWithLoanValueS = (double)Utils.ParseFloat(e.value);
					break;
				case "DayTradesRemainingT1":
					accountStatusMessage.DayTradesRemainingT1 = int.Parse(e.value);
					break;
				case "DayTradesRemainingT2":
					accountStatusMessage.DayTradesRemainingT2 = int.Parse(e.value);
					break;
				case "LeverageS":
					accountStatusMessage.LeverageS = (double)Utils.ParseFloat(e.value);
					break;
				case "FullAvailableFundsC":
					accountStatusMessage.FullAvailableFundsC = (double)Utils.ParseFloat(e.value);
					break;
				case "LookAheadInitMarginReqC":
					accountStatusMessage.LookAheadInitMarginReqC = (double)Utils.ParseFloat(e.value);
					break;
				case "Billable":
					accountStatusMessage.Billable = (double)Utils.ParseFloat(e.value);
					break;
				case "LookAheadMaintMarginReqS":
					accountStatusMessage.LookAheadMaintMarginReqS = (double)Utils.ParseFloat(e.value);
					break;
				case "NetLiquidationS":
					accountStatusMessage.NetLiquidationS = (double)Utils.ParseFloat(e.value);
					break;
				case "AccountReady":
					accountStatusMessage.AccountReady = bool.Parse(e.value);
					break;
				case "Leverage":
					accountStatusMessage.Leverage = int.Parse(e.value);
					break;
			}

			// Listeners get a separate copy, so later updates to the stored message do not alter
			// what they already hold.
			IBAccountStatusMessage outValue = new IBAccountStatusMessage();
			accountStatusMessage.CopyMessageTo(outValue);
			NotifyListeners(outValue);

			MessageSndRcv(MessageType.OUTGOING);
		}

		void g_conn_updateAccountTime(object sender, _DTwsEvents_updateAccountTimeEvent e)
		{
			MessageSndRcv(MessageType.OUTGOING);
		}

		/// <summary>
		/// Receives the comma-separated account list, replaces the known accounts with it,
		/// subscribes to each account and then requests orders and executions.
		/// </summary>
		void g_conn_managedAccounts(object sender, _DTwsEvents_managedAccountsEvent e)
		{
			// Clearing first drops the accumulated values of every earlier account.
			subscribedSymbols.Clear();
			string[] accounts = e.accountsList.Split(',');
			foreach (string acc in accounts)
			{
				// Blank entries are skipped: "A1,,A2, " yields A1 and A2.
				if (acc.Trim() != "")
				{

					IBAccountStatusMessage accMsg = new IBAccountStatusMessage();
					accMsg.BstrAccount = acc.Trim();
					subscribedSymbols[acc.Trim()] = accMsg;

					try
					{
						requestAccounts(acc.Trim());
					}
					catch (Exception ex)
					{
						FireReportMessage(0, "Accounts are unavaliable", "error: " + ex.Message);
					}
				}
			}

			// Runs once for the whole list, after every account has been requested.
			this.requestPortfoliosAndPositions();

			MessageSndRcv(MessageType.OUTGOING);
		}
		/// <summary>
		/// Subscribes to updates for one account; failures are reported to listeners and never
		/// thrown. It is also called after each execution to refresh that account.
		/// </summary>
		void requestAccounts(string account)
		{
			try
			{
				g_conn.reqAccountUpdates(1, account);
			}
			catch (Exception ex)
			{
				FireReportMessage(0, "Accounts are unavaliable", "error: " + ex.Message);
			}

		}

		/// <summary>
		/// Scanner, advisor and real-time bar events only count as traffic.
		/// </summary>
		void g_conn_scannerParameters(object sender, _DTwsEvents_scannerParametersEvent e)
		{
			MessageSndRcv(MessageType.OUTGOING);
		}

		void g_conn_scannerDataEx(object sender, _DTwsEvents_scannerDataExEvent e)
		{
			MessageSndRcv(MessageType.OUTGOING);
		}

		void g_conn_scannerDataEnd(object sender, _DTwsEvents_scannerDataEndEvent e)
		{
			MessageSndRcv(MessageType.OUTGOING);
		}

		void g_conn_receiveFA(object sender, _DTwsEvents_receiveFAEvent e)
		{
			MessageSndRcv(MessageType.OUTGOING);
		}

		void g_conn_realtimeBar(object sender, _DTwsEvents_realtimeBarEvent e)
		{
			MessageSndRcv(MessageType.OUTGOING);
		}
		/// <summary>
		/// Turns a contract-details reply into an InstrumentMessage with point size, precision and
		/// the two parts of its name.
		/// </summary>
		void g_conn_contractDetailsEx(object sender, _DTwsEvents_contractDetailsExEvent e)
		{
			InstrumentMessage instrument = new InstrumentMessage();
			instrument.TypeId = 0;
			instrument.Name = e.contractDetails.marketName;
			double pointSize = e.contractDetails.minTick;
			instrument.PointSize = (float)pointSize;
			// Precision is the smallest number of decimals at which minTick does not round to
			// zero. A tick of 0.01 fails at 1 decimal (0.0) and passes at 2; a tick of 0.25 passes
			// at 1 decimal (0.2).
			instrument.Precision = 1;
			while (Math.Round(pointSize, instrument.Precision) == 0) instrument.Precision++;

			// Dots become slashes, so "EUR.USD" becomes "EUR/USD".
			instrument.Name = instrument.Name.Replace(".", "/");
			string[] symbols = instrument.Name.Split('/');
			// A two-part name gives Exp1 and Exp2, "EUR" and "USD"; any other name is used whole
			// as Exp1 with USD as Exp2.
			if (symbols.Length == 2)
			{
				instrument.Exp1 = symbols[0];
				instrument.Exp2 = symbols[1];
			}
			else
			{
				instrument.Exp1 = instrument.Name;
				instrument.Exp2 = "USD";
			}

			this.NotifyListeners(instrument);

			MessageSndRcv(MessageType.OUTGOING);
		}

		void g_conn_bondContractDetails(object sender, _DTwsEvents_bondContractDetailsEvent e)
		{
			MessageSndRcv(MessageType.OUTGOING);
		}
		/// <summary>
		/// Applies a size tick to the accumulated level-1 quote: tick type 0 is bid size, 3 ask
		/// size, 5 last size and 8 volume.
		/// </summary>
		void OnSizeTick(Quote1Message quote, int tickType, int tickData)
		{
			switch (tickType)
			{
				case 0: // BID_SIZE = 0;
					quote.BidSize = tickData;
					break;
				case 3: // ASK_SIZE = 3;
					quote.AskSize = tickData;
					break;
				case 5: // LAST_SIZE = 5;
					// A zero last size is dropped entirely, with no time stamp and no message.
					if (tickData == 0) return;
					quote.LastSize = tickData;
					break;
				case 8: // VOLUME = 8;
					quote.VolumeTotal = tickData;
					break;
			}
			// Every other tick type, listed or not, refreshes the time and sends a copy.
			quote.cTime = DateTime.UtcNow;
			// The stored quote keeps accumulating, so listeners receive a snapshot instead of the
			// live object.
			Quote1Message res = new Quote1Message();
			quote.CopyMessageTo(res);
			NotifyListeners(res);
		}

		/// <summary>
		/// The trade-stream quote takes only the size of the last trade.
		/// </summary>
		void OnSizeTick(Quote3Message quote, int tickData)
		{
			quote.Size = tickData;
			quote.cTime = DateTime.UtcNow;
			Quote3Message res = new Quote3Message();
			quote.CopyMessageTo(res);
			NotifyListeners(res);
		}

		/// <summary>
		/// One ticker id can feed both the level-1 quote and the trade quote; ticker ids missing
		/// from m_requestData, such as those cleared by Disconnect, are ignored.
		/// </summary>
		void g_conn_tickSize(object sender, _DTwsEvents_tickSizeEvent e)
		{
			Quote1Message quote = m_requestData.ContainsKey(e.id) ? m_requestData[e.id].Quote1 : null;
			if (quote != null)
			{
				OnSizeTick(quote, e.tickType, e.size);
			}

			// The trade quote reacts only to last-size ticks (type 5).
			Quote3Message quote3 = m_requestData.ContainsKey(e.id) ? m_requestData[e.id].Quote3 : null;
			if (quote3 != null && e.tickType == 5)
			{
				OnSizeTick(quote3, e.size);
			}

			MessageSndRcv(MessageType.OUTGOING);
		}

		void g_conn_tickOptionComputation(object sender, _DTwsEvents_tickOptionComputationEvent e)
		{
			MessageSndRcv(MessageType.OUTGOING);
		}

		void g_conn_tickGeneric(object sender, _DTwsEvents_tickGenericEvent e)
		{
			MessageSndRcv(MessageType.OUTGOING);
		}

		void g_conn_tickEFP(object sender, _DTwsEvents_tickEFPEvent e)
		{
			MessageSndRcv(MessageType.OUTGOING);
		}

		void g_conn_tickString(object sender, _DTwsEvents_tickStringEvent e)
		{
			MessageSndRcv(MessageType.OUTGOING);
		}

		/// <summary>
		/// Applies a price tick to the accumulated level-1 quote: type 1 is bid, 2 ask, 4 last, 6
		/// high, 7 low and 9 previous close.
		/// </summary>
		void OnPriceTick(Quote1Message quote, int tickType, float tickData)
		{
			switch (tickType)
			{
				case 1: // BID = 1;
					quote.Bid = tickData;
					break;
				case 2: // ASK = 2;
					quote.Ask = tickData;
					break;
				case 4: // LAST = 4;
					quote.LastPice = tickData;
					break;
				case 6: // HIGH = 6;
					quote.High = tickData;
					break;
				case 7: // LOW = 7;
					quote.Low = tickData;
					break;
				case 9: // CLOSE = 9;
					quote.PrevClose = tickData;
					break;
			}
			// Unlisted tick types still refresh the time and send a copy.
			quote.cTime = DateTime.UtcNow;
			Quote1Message res = new Quote1Message();
			quote.CopyMessageTo(res);
			NotifyListeners(res);
		}

		void OnPriceTick(Quote3Message quote, float tickData)
		{
			quote.Price = tickData;
			quote.cTime = DateTime.UtcNow;
			Quote3Message res = new Quote3Message();
			quote.CopyMessageTo(res);
			NotifyListeners(res);
		}

		/// <summary>
		/// Prices arrive as double and are narrowed to float for the quote messages.
		/// </summary>
		void g_conn_tickPrice(object sender, _DTwsEvents_tickPriceEvent e)
		{
			Quote1Message quote = m_requestData.ContainsKey(e.id) ? m_requestData[e.id].Quote1 : null;
			if (quote != null)
			{
				OnPriceTick(quote, e.tickType, (float)e.price);
			}

			// The trade quote reacts only to last-price ticks (type 4).
			Quote3Message quote3 = m_requestData.ContainsKey(e.id) ? m_requestData[e.id].Quote3 : null;
			if (quote3 != null && e.tickType == 4)
			{
				OnPriceTick(quote3, (float)e.price);
			}

			MessageSndRcv(MessageType.OUTGOING);
		}

		/// <summary>
		/// Maps the depth side to the quote side: 0 is ask, 1 is bid, and anything else is both.
		/// </summary>
		int NewTypeMMQuote(int typ)
		{
			switch (typ)
			{
				case 0:
					return (int)QuoteSideType.QSTAsk;
				case 1:
					return (int)QuoteSideType.QSTBid;
				case 2:
				default:
					return (int)QuoteSideType.QSTBoth;
			}
		}

		/// <summary>
		/// Writes one depth row into the shared level-2 quote and sends a copy; every row
		/// overwrites the same object, so listeners see one row per message.
		/// </summary>
		void SetQuote2Price(Quote2Message quote, int operation, int position, string marketMaker, double price, int size, int side)
		{
			// An empty market maker, as sent by the plain depth event, falls back to the quote's
			// Source.
			quote.MMID = String.IsNullOrEmpty(marketMaker) ? quote.Source : marketMaker;

			quote.Price = (float)price;

			// Operation 2 (delete) forces the price to 0; insert and update keep the price
			// received.
			switch (operation)
			{
				case 2: // delete
					quote.Price = 0;
					break;
				case 0: // insert
					break;
				case 1: // update
					break;
			}
			// Closed follows the price alone, so a delete and any row that arrives with price 0
			// are both reported closed.
			quote.Closed = quote.Price == 0;

			quote.Size = size;

			quote.Side = NewTypeMMQuote(side);
			quote.Time = DateTime.UtcNow;

			Quote2Message res = new Quote2Message();
			quote.CopyMessageTo(res);
			NotifyListeners(res);
		}

		#region mark client
		/// <summary>
		/// Level-2 rows carry a market maker id, which becomes the quote's MMID.
		/// </summary>
		void g_conn_updateMktDepthL2(object sender, _DTwsEvents_updateMktDepthL2Event e)
		{
			Quote2Message quote = m_requestData.ContainsKey(e.id) ? m_requestData[e.id].Quote2 : null;
			if (quote != null)
			{
				SetQuote2Price(quote, e.operation, e.position, e.marketMaker, e.price, e.size, e.side);
			}
			MessageSndRcv(MessageType.OUTGOING);
		}
		#endregion

		/// <summary>
		/// Plain depth rows carry no market maker, so SetQuote2Price uses the quote's Source.
		/// </summary>
		void g_conn_updateMktDepth(object sender, _DTwsEvents_updateMktDepthEvent e)
		{
			Quote2Message quote = m_requestData.ContainsKey(e.id) ? m_requestData[e.id].Quote2 : null;
			if (quote != null)
			{
				SetQuote2Price(quote, e.operation, e.position, "", e.price, e.size, e.side);
			}
			MessageSndRcv(MessageType.OUTGOING);
		}

		/// <summary>
		/// The state array is laid out as symbol, callback, services, matching what BeginSubscribe
		/// packs.
		/// </summary>
		protected virtual void BeginSubscribeCallback(object obj)
		{
			object[] param = (object[])obj;
			string symbol = (string)param[0];
			object[] services = (object[])param[2];

			SubcribeCallbackDelegate callBack = (SubcribeCallbackDelegate)param[1];

			Subscribe(symbol, services);

			if (callBack != null) callBack(symbol, services);
		}

		/// <summary>
		/// Queues Subscribe on a worker; the callback receives the same symbol and services
		/// afterwards.
		/// </summary>
		public void BeginSubscribe(string symbol, SubcribeCallbackDelegate callBack, object[] services)
		{

			// The callback runs right after Subscribe returns, and Subscribe only enqueues, so the
			// market-data request may still be pending when the callback fires.
			WaitCallback wc = new WaitCallback(BeginSubscribeCallback);

			SeparateThread.QueueUserWorkItem(wc, new object[] { symbol, callBack, services });
		}

		/// <summary>
		/// The state array is laid out as symbols, callback, services; a null callback is skipped.
		/// </summary>
		protected virtual void BeginSubscribeGroupCallback(object state)
		{
			object[] param = (object[])state;
			SubscribeGroup((string[])param[0], (object[])param[2]);
			if (param[1] != null) ((SubcribeGroupCallbackDelegate)param[1]).Invoke((string[])param[0], (object[])param[2]);
		}

		/// <summary>
		/// Queues SubscribeGroup on a worker with the same array layout.
		/// </summary>
		public void BeginSubscribeGroup(string[] symbols, SubcribeGroupCallbackDelegate callBack, object[] services)
		{
			WaitCallback wc = new WaitCallback(BeginSubscribeGroupCallback);

			SeparateThread.QueueUserWorkItem(wc, new object[] { symbols, callBack, services });
		}

		/// <summary>
		/// Same layout as BeginSubscribeCallback, but it runs Unsubscribe.
		/// </summary>
		protected virtual void BeginUnsubscribeCallback(object obj)
		{
			object[] param = (object[])obj;
			string symbol = (string)param[0];
			object[] services = (object[])param[2];

			SubcribeCallbackDelegate callBack = (SubcribeCallbackDelegate)param[1];

			Unsubscribe(symbol, services);

			if (callBack != null) callBack(symbol, services);
		}

		/// <summary>
		/// Queues Unsubscribe on a worker; the callback runs after it returns.
		/// </summary>
		public void BeginUnsubscribe(string symbol, SubcribeCallbackDelegate callBack, object[] services)
		{
			WaitCallback wc = new WaitCallback(BeginUnsubscribeCallback);

			SeparateThread.QueueUserWorkItem(wc, new object[] { symbol, callBack, services });
		}

		/// <summary>
		/// Same layout as BeginSubscribeGroupCallback, but it runs UnSubscribeGroup.
		/// </summary>
		protected virtual void BeginUnSubscribeGroupCallback(object state)
		{
			object[] param = (object[])state;
			UnSubscribeGroup((string[])param[0], (object[])param[2]);
			if (param[1] != null) ((SubcribeGroupCallbackDelegate)param[1]).Invoke((string[])param[0], (object[])param[2]);
		}

		/// <summary>
		/// Queues UnSubscribeGroup on a worker.
		/// </summary>
		public void UnBeginSubscribeGroup(string[] symbols, SubcribeGroupCallbackDelegate callBack, object[] services)
		{
			WaitCallback wc = new WaitCallback(BeginUnSubscribeGroupCallback);

			SeparateThread.QueueUserWorkItem(wc, new object[] { symbols, callBack, services });
		}

		/// <summary>
		/// Subscribes each symbol to its own service and always returns true, since each Subscribe
		/// only enqueues.
		/// </summary>
		public bool SubscribeGroup(string[] symbols, object[] services)
		{
			// services[0] is an int array parallel to symbols: {"A","B"} with {1,2} subscribes A
			// to 1 and B to 2, so the array must be at least as long as symbols.
			int[] rds = (int[])services[0];
			for (int i = 0; i < symbols.Length; i++)
				Subscribe(symbols[i], new object[] { rds[i] });
			return true;
		}

		/// <summary>
		/// The mirror of SubscribeGroup, taking the same parallel service array.
		/// </summary>
		public bool UnSubscribeGroup(string[] symbols, object[] services)
		{
			int[] rds = (int[])services[0];
			for (int i = 0; i < symbols.Length; i++)
				Unsubscribe(symbols[i], new object[] { rds[i] });
			return true;
		}


		public InstrumentMessage GetInstrumentMessage(string symbol)
		{
			return m_its.GetInstrumentMessage(symbol);
		}

		/// <summary>
		/// Builds the control contract for a symbol: service 8 gives an option contract, other
		/// services give a cash contract for forex pairs and a stock otherwise.
		/// </summary>
		protected virtual IContract GetContract(AxTws conn, string symbol, int service, string route)
		{

			IContract contract = null;
			contract = conn.createContract();
			if (service == 8)
			{ // option
				// A forex pair splits at the slash, so "EUR/USD" gives symbol EUR and currency
				// USD; other symbols are priced in USD.
				if (this.IsForex(symbol))
				{
					string[] symbols = symbol.Split(new char[] { '/' });
					contract.symbol = symbols[0];
					contract.currency = symbols[1];
					contract.primaryExchange = "IDEAL";
					contract.secType = "OPT";
				}
				else
				{
					contract.symbol = symbol;
					contract.currency = "USD";
					contract.primaryExchange = "IDEAL";
					contract.secType = "OPT";
				}
			}
			else
			{
				if (this.IsForex(symbol))
				{
					string[] symbols = symbol.Split(new char[] { '/' });
					contract.symbol = symbols[0];
					contract.currency = symbols[1];
					contract.primaryExchange = "IDEALPRO";
					contract.secType = "CASH";
				}
				else
				{
					contract.symbol = symbol;
					contract.currency = "USD";
					contract.primaryExchange = "IDEAL";
					contract.secType = "STK";
				}
			}
			// exchange comes from the caller's route, while primaryExchange is fixed by the branch
			// above.
			contract.exchange = route;
			return contract;
		}
		/// <summary>
		/// Defaults the route to SMART.
		/// </summary>
		protected virtual IContract GetContract(AxTws conn, string symbol, int service)
		{
			return this.GetContract(conn, symbol, service, "SMART");
		}

		/// <summary>
		/// Options get their own key so they can sit beside a plain subscription to the same
		/// symbol: "ABC" with service 8 becomes "ABC$8", while any other service keeps "ABC".
		/// </summary>
		internal static string GetSubscribedId(string symbol, int service)
		{
			if (service == 8) // option
				return symbol + "$" + service;
			else
				return symbol;
		}

		/// <summary>
		/// Picks a ticker id for a new subscription from the clock, stepping past ids already used
		/// by m_marketData.
		/// </summary>
		private int GetRequestId()
		{
			// Ticks is a long, and in C#'s default unchecked context the cast keeps its low 32
			// bits, so the starting id can be any int, negative ones included.
			int id = (int)DateTime.Now.Ticks;
			bool dup = false;
			do
			{
				dup = false;
				// On a clash the id moves up by 1000 and the scan starts over, so a clash at 5000
				// tries 6000 next.
				foreach (TickSubscription d in m_marketData.Values)
					if (d.TickerId == id)
					{
						id += 1000;
						dup = true;
						break;
					}
			} while (dup);
			return id;
		}
		/// <summary>
		/// Forex pairs ask for two more generic tick codes than other symbols.
		/// </summary>
		public string GetGenericTicks(string symbol, string secType)
		{
			if (this.IsForex(symbol))
				return "100,101,102,103,104,105,106,107,165,221,225,233,236,258";
			else
				return "100,101,104,105,106,107,165,221,225,233,236,258";
		}

		/// <summary>
		/// Creates the contract and ticker id for a symbol/service key, registers them in both
		/// tables and asks the control for contract details.
		/// </summary>
		private void GetContractDetails(string symbol, int service, string route)
		{
			IContract contr = GetContract(g_conn, symbol, service, route);
			// The ticker id is the key that the tick and depth events later use to find this
			// subscription's quote objects.
			int tickerId = GetRequestId();
			TickSubscription marketData = new TickSubscription(tickerId, contr);
			string internalSymbol = GetSubscribedId(symbol, service);
			// Both tables are filled before the reply arrives, replacing any entry under the same
			// key, so a subscription can go ahead at once.
			m_marketData[internalSymbol] = marketData;
			m_requestData[tickerId] = new RequestData();

			// A failing details request is swallowed, and the entries above remain.
			try
			{
				g_conn.reqContractDetailsEx(contr);
				MessageSndRcv(MessageType.INCOMING);
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Forex pairs route to IDEALPRO, everything else to SMART.
		/// </summary>
		private void GetContractDetails(string symbol, int service)
		{
			if (this.IsForex(symbol))
				GetContractDetails(symbol, service, "IDEALPRO");
			else
				GetContractDetails(symbol, service, "SMART");
		}

		/// <summary>
		/// Starts one service on an existing subscription. It returns true when the service is
		/// running or already was, and false for an unknown service or a failed request.
		/// </summary>
		private bool SubscribeMarketData(TickSubscription marketData, RequestData requestData, int service)
		{
			// A repeated subscribe is a no-op that still counts as success.
			if (marketData.IsSubscribed(service))
				return true;

			IContract contr = marketData.Contract;

			try
			{
				switch (service)
				{
					case (int)IMarketDataType.QUOTE1:
					case (int)IMarketDataType.QUOTE3:
					case (int)IDS_MarketDataType.OPTION:
						// Services 1, 4 and 8 share one market-data stream per ticker id, so only
						// the first of them sends reqMktDataEx and the later ones only record
						// themselves.
						if (!marketData.IsSubscribed(1) && !marketData.IsSubscribed(4) && !marketData.IsSubscribed(8))
						{
							g_conn.reqMktDataEx(marketData.TickerId, contr, GetGenericTicks(contr.symbol, contr.secType), 0);
							MessageSndRcv(MessageType.INCOMING);
						}
						break;
					case (int)IMarketDataType.QUOTE2:
						// Depth is requested with a row count of 2 under the same ticker id.
						g_conn.reqMktDepthEx(marketData.TickerId, contr, 2);
						MessageSndRcv(MessageType.INCOMING);
						break;
					// Unknown services are refused without being recorded.
					default:
						return false;
				}
			}
			catch (Exception)
			{
				// A throwing request leaves the service unrecorded, so subscribing again retries
				// it.
				return false;
			}
			// Only a successful request records the service and creates the quote object that the
			// tick handlers will fill.
			marketData.TryAddService(service);
			requestData.SetQuote(service, contr);
			return true;
		}

		/// <summary>
		/// The queued action behind Subscribe: it makes sure the symbol has table entries, then
		/// starts the requested service.
		/// </summary>
		private void ProcessMarketDataObj(object[] args)
		{
			// BeginInvoke posts the call to the control's thread and returns at once, without
			// waiting.
			if (g_conn.InvokeRequired)
			{
				g_conn.BeginInvoke(new ProcessMarketData(this.ProcessMarketDataObj), new object[] { args });
				return;
			}

			lock (this)
			{
				string symbol = (string)args[0];
				object[] parameters = (object[])args[1];
				int service = (int)parameters[0];

				string id = GetSubscribedId(symbol, service);
				// The first use of a key creates its contract, ticker id and empty RequestData, so
				// both lookups below find entries.
				if (!m_marketData.ContainsKey(id))
				{
					GetContractDetails(symbol, service);
				}
				TickSubscription marketData = m_marketData[id];
				RequestData requestData = m_requestData[marketData.TickerId];
				this.SubscribeMarketData(marketData, requestData, service);
			}
		}

		/// <summary>
		/// Always returns true; the request itself runs later through subscribedSymbolsQueue.
		/// </summary>
		public bool Subscribe(string symbol, object[] services)
		{
			subscribedSymbolsQueue.Enqueue(new ProcessMarketData(this.ProcessMarketDataObj), new object[] { symbol, services });
			return true;
		}

		/// <summary>
		/// Stops one service. It returns false when the service was not subscribed or the cancel
		/// call threw.
		/// </summary>
		private bool UnsubscribeMarketData(TickSubscription marketData, RequestData requestData, int service)
		{

			// Unsubscribing a service that is not running changes nothing.
			if (!marketData.IsSubscribed(service))
				return false;

			try
			{
				switch (service)
				{
					case (int)IMarketDataType.QUOTE1:
					case (int)IMarketDataType.QUOTE3:
					case (int)IDS_MarketDataType.OPTION:
						// The shared stream is cancelled only when no other of services 1, 4 and 8 still uses it.
						if ((service == 1 || !marketData.IsSubscribed(1)) && (service == 4 || !marketData.IsSubscribed(4)) && (service == 8 || !marketData.IsSubscribed(8)))
						{
							g_conn.cancelMktData(marketData.TickerId);
							MessageSndRcv(MessageType.INCOMING);
						}
						break;
					case (int)IMarketDataType.QUOTE2:
						g_conn.cancelMktDepth(marketData.TickerId);
						MessageSndRcv(MessageType.INCOMING);
						break;
				}
			}
			catch (Exception)
			{
				return false;
			}
			finally
			{
				// The finally block drops the service and its quote even when the cancel threw, so
				// the entry reads as unsubscribed afterwards while false is returned.
				marketData.RemoveService(service);
				requestData.ClearQuote(service);
			}

			return true;
		}

		/// <summary>
		/// Looks up the subscription for the symbol and service under the instance lock and stops
		/// that service.
		/// </summary>
		public bool Unsubscribe(string symbol, object[] services)
		{
			if (m_Form.InvokeRequired)
				m_Form.Invoke(new SymbolServicesDelegate(this.Unsubscribe), new Object[] { symbol, services });

			lock (this)
			{
				int service = (int)services[0];
				string id = GetSubscribedId(symbol, service);
				// Unknown keys return false. A known entry stays in m_marketData after its last
				// service is removed, keeping its ticker id and contract for a later subscription.
				if (m_marketData.ContainsKey(id))
				{
					TickSubscription marketData = m_marketData[id];
					RequestData requestData = m_requestData[marketData.TickerId];
					return this.UnsubscribeMarketData(marketData, requestData, service);
				}
				return false;
			}
		}

		/// <summary>
		/// Unsubscribes every recorded service of every entry, passing the contract's own symbol to
		/// Unsubscribe.
		/// </summary>
		protected void UnsubscribeAll()
		{
			lock (m_marketData)
			{
				foreach (TickSubscription md in m_marketData.Values)
				{
					int[] services = md.ServicesList;
					for (int i = 0; i < services.Length; i++)
					{
						Unsubscribe(md.Contract.symbol, new object[] { services[i] });
					}
				}
			}
		}

		#region IMessageProcessor Members


		/// <summary>
		/// Adding the same listener twice keeps a single entry.
		/// </summary>
		public void AddListener(IMessageListener listener)
		{
			lock (m_Listeners)
			{
				if (!m_Listeners.Contains(listener))
					m_Listeners.Add(listener);
			}
		}

		public void RemoveListener(IMessageListener listener)
		{
			lock (m_Listeners)
			{
				if (m_Listeners.Contains(listener))
					m_Listeners.Remove(listener);
			}
		}

		/// <summary>
		/// Delivers a message to each listener on the calling thread, which is usually the
		/// control's event thread.
		/// </summary>
		protected virtual void NotifyListeners(Message msg)
		{
			IMessageListener[] ml = null;

			lock (m_Listeners)
			{
				// Delivery works from a copy made under the lock, so listeners may add or remove
				// listeners while being called without the lock being held.
				ml = m_Listeners.ToArray();
			}
			foreach (IMessageListener l in ml)
				l.newMessage(msg);
		}
		#endregion

		#region ISingleStream Members
		/// <summary>
		/// Runs synchronously, invoking the callback before this method returns.
		/// </summary>
		public void BeginSendTextMessage(string message, string pin, SendMessageDelegate callBack)
		{
			callBack(this, SendTextMessage(message, pin));
		}

		public void BeginSendXmlMessage(String message, SendMessageDelegate callBack)
		{
			callBack(this, SendXmlMessage(message));
		}

		/// <summary>
		/// Returns the stored credentials with empty session and pin, plus a role derived from the
		/// number of known accounts.
		/// </summary>
		public Hashtable GetParameters()
		{
			Hashtable res = new Hashtable();
			res["user"] = user;
			res["password"] = pass;
			res["sessionId"] = "";
			res["pin"] = "";
			// More than one known account gives ADMIN; one or none gives NORMAL_USER.
			res["role"] = (subscribedSymbols != null && subscribedSymbols.Count > 1) ? (int)RoleId.ADMIN : (int)RoleId.NORMAL_USER;
			return res;
		}
		#endregion

		/// <summary>
		/// A forex pair is exactly seven characters with a slash in the middle, such as "EUR/USD";
		/// "EURUSD" and "EUR.USD" do not qualify.
		/// </summary>
		public bool IsForex(string symbol)
		{
			return symbol != null && symbol.Length == 7 && symbol[3] == '/';
		}

		/// <summary>
		/// Option symbols start with '+'.
		/// </summary>
		public bool IsOption(string symbol)
		{
			return symbol != null && symbol.Length > 0 && symbol[0] == '+';
		}

		/// <summary>
		/// Futures symbols start with '/'.
		/// </summary>
		public bool IsFutures(string symbol)
		{
			return symbol != null && symbol.Length > 0 && symbol[0] == '/';
		}
		#region IMessageProcessor Members


		public int Mode
		{
			get
			{
				return m_Mode;
			}
			set
			{
				m_Mode = value;
			}
		}

		public event MessageSndRcvDelegate OnMessageSndRcv;

		/// <summary>
		/// Only signals traffic to watchers of OnMessageSndRcv: the class passes INCOMING after
		/// sending requests to the control and OUTGOING after handling its events.
		/// </summary>
		protected void MessageSndRcv(MessageType type)
		{
			if (OnMessageSndRcv != null) OnMessageSndRcv(this, type);
		} 

		#endregion

		#region IVendorStream Members


		/// <summary>
		/// Raises VendorMessage; OnAfterConnect uses it for the type settings and the
		/// allowed-periods table.
		/// </summary>
		public void OnVendorMessage(Hashtable message)
		{
			if (VendorMessage != null) VendorMessage(this, message);
		}

		public void SendMessageToVendor(Hashtable message)
		{
		}

		public event VendorMessageDelegate VendorMessage;
		#endregion

		/// <summary>
		/// Counts as traffic and returns an empty reply.
		/// </summary>
		public string SendTextMessage(string message, string pin)
		{
			MessageSndRcv(MessageType.INCOMING);
			return "";
		}

		public string SendXmlMessage(string message)
		{
			MessageSndRcv(MessageType.INCOMING);
			return "";
		}

		public void SetParameters(Hashtable pTable)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public string VendorName
		{
			get { return "InteractiveBrokers"; }
		}

		/// <summary>
		/// Both tables are keyed by order id and filled by openOrders: one holds the latest
		/// message, the other the control's order object.
		/// </summary>
		private Dictionary<int, OpenOrderMessage> m_openOrders;
		private Dictionary<int, IOrder> m_proOrders;

		/// <summary>
		/// Turns a submitted open order from the control into an OpenOrderMessage, keeps it in both
		/// tables and, unless the order is hidden, sends it to listeners.
		/// </summary>
		private void openOrders(_DTwsEvents_openOrderExEvent e)
		{
			OpenOrderMessage oom = new OpenOrderMessage();

			// Keeps the next order id above every existing order, so an open order 40 makes 41
			// next whenever the counter was at 40 or below.
			if (e.orderId >= m_routeId)
				m_routeId = e.orderId + 1;

			m_openOrders[e.orderId] = oom;
			m_proOrders[e.orderId] = e.order;
			// Order types outside this list leave OrderType at its default.
			switch (e.order.orderType)
			{
				case "LMT":
					oom.OrderType = (int)OrderTypeIds.OTID_LIMIT;
					break;
				case "LMTCLS":
					oom.OrderType = (int)OrderTypeIds.OTID_LMTCLS;
					break;
				case "PEGMKT":
					oom.OrderType = (int)OrderTypeIds.OTID_PEGMKT;
					break;
				case "STP":
					oom.OrderType = (int)OrderTypeIds.OTID_STOP;
					break;
				case "STPLMT":
					oom.OrderType = (int)OrderTypeIds.OTID_STOP_LIMIT;
					break;
				case "TRAIL":
					oom.OrderType = (int)OrderTypeIds.OTID_TRAIL;
					break;
				case "VWAP":
					oom.OrderType = (int)OrderTypeIds.OTID_VWAP;
					break;
				case "TRAILLIMIT":
					oom.OrderType = (int)OrderTypeIds.OTID_TRAILLIMIT;
					break;
				case "MKT":
					oom.OrderType = (int)OrderTypeIds.OTID_MARKET;
					break;
				default:
					break;
			}
			// Token and OrderNumber are the order id as text, the same token that
			// g_conn_orderStatus later uses to remove the order.
			oom.Account = e.order.account;
			oom.CurrentEvent = e.orderState.status;
			oom.OrderNumber = e.orderId.ToString();
			oom.Token = e.orderId.ToString();
			oom.PrefMMID = "";
			// Price is the limit price and StopLimit the aux price, matching how PlaceOrder fills
			// lmtPrice and auxPrice.
			oom.Price = (float)e.order.lmtPrice;
			oom.Quantity = e.order.totalQuantity;
			oom.RemoteID = "";
			oom.Replaceable = true;
			oom.Route = e.contract.exchange;
			// Symbols use slashes, matching the names produced from contract details.
			oom.Symbol = e.contract.localSymbol.Replace(".", "/");
			oom.StopLimit = (float)e.order.auxPrice;
			// Time-in-force and action values outside the ones listed leave those fields at their
			// defaults.
			if (e.order.timeInForce == "DAY")
			{
				oom.TimeInForce = (int)TimeInForceIds.TIFID_DAY;
			}
			else if (e.order.timeInForce == "GTC")
			{
				oom.TimeInForce = (int)TimeInForceIds.TIFID_GTC;
			}
			else if (e.order.timeInForce == "IOC")
			{
				oom.TimeInForce = (int)TimeInForceIds.TIFID_IOC;
			}
			if (e.order.action == "BUY")
			{
				oom.BuySell = (int)OperationTypeIds.OTYPE_BUY;
			}
			else if (e.order.action == "SELL")
			{
				oom.BuySell = (int)OperationTypeIds.OTYPE_SELL;
			}
			else if (e.order.action == "SSHORT")
			{
				oom.BuySell = (int)OperationTypeIds.OTYPE_SELLSHORT;
			}
			oom.Active = true;
			oom.Comment = "";
			oom.UTCDateTime = DateTime.UtcNow;
			// Hidden orders are stored in both tables but never sent to listeners.
			if (e.order.hidden == 0)
			{
				NotifyListeners(oom);
			}
		}

		/// <summary>
		/// Turns one execution into a PositionMessage that carries the symbol's running net amount,
		/// and refreshes that account.
		/// </summary>
		void g_conn_execDetailsEx(object sender, _DTwsEvents_execDetailsExEvent e)
		{
			PositionMessage posMessage = new PositionMessage();
			// Executions also push the next order id past their own id.
			if (e.execution.orderId >= m_routeId)
				m_routeId = e.execution.orderId + 1;
			posMessage.Account = e.execution.acctNumber;
			posMessage.Route = e.execution.exchange;
			posMessage.Symbol = e.contract.localSymbol.Replace(".", "/");
			// Only BOT maps to buy and SLD to sell; any other side leaves OperationType at its
			// default.
			switch (e.execution.side)
			{
				case "BOT":
					posMessage.OperationType = (int)OperationTypeIds.OTYPE_BUY;
					break;
				case "SLD":
					posMessage.OperationType = (int)OperationTypeIds.OTYPE_SELL;
					break;
			}
			try
			{
				// The time text is read by position as yyyyMMdd, two spaces, then HH:mm:ss: year
				// at index 0, month at 4, day at 6, hour at 10, minute at 13 and second at 16. The
				// result is treated as local time when converted to UTC.
				int YYYY = int.Parse(e.execution.time.Substring(0, 4));
				int MM = int.Parse(e.execution.time.Substring(4, 2));
				int DD = int.Parse(e.execution.time.Substring(6, 2));
				int hh = int.Parse(e.execution.time.Substring(10, 2));
				int mm = int.Parse(e.execution.time.Substring(13, 2));
				int ss = int.Parse(e.execution.time.Substring(16, 2));
				DateTime time = new DateTime(YYYY, MM, DD, hh, mm, ss);
				posMessage.OpenTime = time.ToUniversalTime();
			}
			catch (Exception)
			{
				// Any parse or range failure falls back to the current UTC time.
				posMessage.OpenTime = DateTime.UtcNow;
			}
			// Amount is the net total after this execution, counting anything that is not a buy as
			// negative: buying 100 and then selling 30 gives 100, then 70. CloseableShares is this
			// execution's own size.
			int amountBefore = m_symbolsAmount.ContainsKey(posMessage.Symbol) ? (int)m_symbolsAmount[posMessage.Symbol] : 0;
			int amountIncrease = e.execution.shares * (posMessage.OperationType == (int)OperationTypeIds.OTYPE_BUY ? 1 : -1);
			amountBefore += amountIncrease;
			m_symbolsAmount[posMessage.Symbol] = amountBefore;

			posMessage.Amount = amountBefore;
			posMessage.OpenOrderId = e.execution.orderId.ToString();
			posMessage.OpenPrice = (float)e.execution.price;
			posMessage.Comment = "Execution id: " + e.execution.execId;
			posMessage.CloseableShares = (float)e.execution.shares;
			// Each execution also renews that account's update subscription.
			this.requestAccounts(posMessage.Account);
			NotifyListeners(posMessage);
			MessageSndRcv(MessageType.OUTGOING);
		}
		/// <summary>
		/// Reports every control error to listeners and disconnects on three codes. Other errors
		/// are also shown in a dialog unless they are filtered out.
		/// </summary>
		void g_conn_errMsg(object sender, _DTwsEvents_errMsgEvent e)
		{
			string source = "TWS ERROR #" + e.errorCode;
			string text = e.errorMsg;

			// These three codes end the session through Disconnect and never open a dialog, but
			// they are still reported below.
			if ((e.errorCode == 509) || (e.errorCode == 503) || (e.errorCode == 1100))
			{
				Disconnect();
			}
			else if (!m_bFirstConnect
				&& e.errorCode != 200
				&& e.errorCode != 309
				&& e.errorCode != 321
				&& e.errorCode != 2104
				&& text != m_lastErrorMessage
			)
			{
				// No dialog appears while loading after connect, for the four listed codes, or
				// when the text equals the last one shown. Only the last text is kept, so messages
				// A, B, A each show.
				m_lastErrorMessage = text;
				com.bravoro.zendetro.util.Utils.ShowErrorResponceMessage(m_lastErrorMessage);
			}
			// Every error reaches listeners as TypeId 0 with the source "TWS ERROR #" plus the
			// code.
			FireReportMessage(0, source, text);

			MessageSndRcv(MessageType.OUTGOING);
		}
		void g_conn_orderStatus(object sender, _DTwsEvents_orderStatusEvent e)
		{
			// Cancelled and Filled send a RemoveOrderMessage whose Token is the order id, matching
			// the token set in openOrders; no other status sends anything.
			if (e.status == "Cancelled" || e.status == "Filled")
			{
				RemoveOrderMessage rom = new RemoveOrderMessage();
				rom.DialogId = -1;
				rom.OrderId = "";
				rom.Token = e.id.ToString();
				NotifyListeners(rom);
			}
			MessageSndRcv(MessageType.OUTGOING);
		}

		void g_conn_openOrderEx(object sender, _DTwsEvents_openOrderExEvent e)
		{
			// Only orders in the Submitted state reach openOrders; other states only count as
			// traffic.
			if (e.orderState.status == "Submitted")
			{
				openOrders(e);
			}
			MessageSndRcv(MessageType.OUTGOING);
		}

		/// <summary>
		/// Builds and places an order on the contract of an existing subscription and returns an
		/// XML response. The order's later state arrives through the open-order and order-status
		/// events.
		/// </summary>
		public string PlaceOrder(Hashtable paramsTable)
		{
			// Invoke blocks the caller until the form thread has placed the order, so the response
			// is returned directly.
			if (this.m_Form.InvokeRequired)
			{
				return (string)this.m_Form.Invoke(new OrderRequestDelegate(PlaceOrder), new object[] { paramsTable });
			}
			if (g_conn != null)
			{
				// Each key has a default when absent, but a value that is present must already be
				// the boxed type cast here (int, double, long or string) or unboxing throws;
				// lVolume alone is read through ToString and parsed later with int.Parse.
				int lBuySell = paramsTable.ContainsKey("lBuySell") ? (int)paramsTable["lBuySell"] : -1;
				string lVolume = paramsTable.ContainsKey("lVolume") ? paramsTable["lVolume"].ToString() : "-1";
				string bstrSymbol = paramsTable.ContainsKey("bstrSymbol") ? (string)paramsTable["bstrSymbol"] : "";
				double dPrice = paramsTable.ContainsKey("dPrice") ? (double)paramsTable["dPrice"] : 0;
				double dStopPrice = paramsTable.ContainsKey("dStopPrice") ? (double)paramsTable["dStopPrice"] : 0;
				int lTif = paramsTable.ContainsKey("lTif") ? (int)paramsTable["lTif"] : 0;
				int lCapacity = paramsTable.ContainsKey("lCapacity") ? (int)paramsTable["lCapacity"] : 0;
				int lOrdType = paramsTable.ContainsKey("lOrdType") ? (int)paramsTable["lOrdType"] : 0;
				int lVolType = paramsTable.ContainsKey("lVolType") ? (int)paramsTable["lVolType"] : 0;
				int lDisplayQty = paramsTable.ContainsKey("lDisplayQty") ? (int)paramsTable["lDisplayQty"] : 0;
				object pAcc = paramsTable.ContainsKey("pAcc") ? paramsTable["pAcc"] : null;
				string bstrMarket = paramsTable.ContainsKey("bstrMarket") ? (string)paramsTable["bstrMarket"] : "";
				string bstrPrefMMID = paramsTable.ContainsKey("bstrPrefMMID") ? (string)paramsTable["bstrPrefMMID"] : "";
				double dPriceOther = paramsTable.ContainsKey("dPriceOther") ? (double)paramsTable["dPriceOther"] : 0;
				double dPriceOther2 = paramsTable.ContainsKey("dPriceOther2") ? (double)paramsTable["dPriceOther2"] : 0;
				long timeActivate = paramsTable.ContainsKey("timeActivate") ? (long)paramsTable["timeActivate"] : 0;
				long timeExpire = paramsTable.ContainsKey("timeExpire") ? (long)paramsTable["timeExpire"] : 0;
				int lExpMonth = paramsTable.ContainsKey("lExpMonth") ? (int)paramsTable["lExpMonth"] : 0;
				int lExpYear = paramsTable.ContainsKey("lExpYear") ? (int)paramsTable["lExpYear"] : 0;
				double dStrikePrice = paramsTable.ContainsKey("dStrikePrice") ? (double)paramsTable["dStrikePrice"] : 0;
				int lCondType = paramsTable.ContainsKey("lCondType") ? (int)paramsTable["lCondType"] : 0;
				int lPriceVsSpeed = paramsTable.ContainsKey("lPriceVsSpeed") ? (int)paramsTable["lPriceVsSpeed"] : 0;
				int lOptType = paramsTable.ContainsKey("lOptType") ? (int)paramsTable["lOptType"] : 0;
				int id = paramsTable.ContainsKey("manualId") ? (int)paramsTable["manualId"] : -1;

				// The contract comes only from a subscription entry keyed by the plain symbol, so
				// a symbol that was never subscribed, or only as an option whose key carries $8,
				// is refused as unknown.
				IContract contract = null;
				if (m_marketData.ContainsKey(bstrSymbol))
				{
					contract = m_marketData.ContainsKey(bstrSymbol) ? m_marketData[bstrSymbol].Contract : null;
				}
				if (contract == null)
					return XMLResponseFactory.GetResponse((int)RetSendOrder.CAN_NOT_SEND, -1, "Unknown symbol");

				IOrder orderData = g_conn.createOrder();
				// A manualId, which ReplaceOrder sets, reuses that order's id; otherwise the next
				// route id is taken and advanced.
				orderData.orderId = id != -1 ? id : m_routeId++;
				orderData.clientId = m_nClientId;
				orderData.permId = m_PermId;
				if (lBuySell == (int)OperationTypeIds.OTYPE_BUY)
				{
					orderData.action = "BUY";
				}
				else if (lBuySell == (int)OperationTypeIds.OTYPE_SELL)
				{
					orderData.action = "SELL";
				}
				else if (lBuySell == (int)OperationTypeIds.OTYPE_SELLSHORT)
				{
					orderData.action = "SSHORT";
				}
				orderData.totalQuantity = int.Parse(lVolume);
				// Stop-market and stop both become STP with the stop price in auxPrice; an
				// lOrdType not listed here gets no order type from this code.
				if (lOrdType == (int)OrderTypeIds.OTID_MARKET)
				{
					orderData.orderType = "MKT";
				}
				else if (lOrdType == (int)OrderTypeIds.OTID_STOP_MARKET)
				{
					orderData.orderType = "STP";
					orderData.auxPrice = dStopPrice;
				}
				else if (lOrdType == (int)OrderTypeIds.OTID_LIMIT)
				{
					orderData.orderType = "LMT";
					orderData.lmtPrice = dPrice;
				}
				else if (lOrdType == (int)OrderTypeIds.OTID_LMTCLS)
				{
					orderData.orderType = "LMTCLS";
					orderData.lmtPrice = dPrice;
				}
				else if (lOrdType == (int)OrderTypeIds.OTID_PEGMKT)
				{
					orderData.orderType = "PEGMKT";
				}
				else if (lOrdType == (int)OrderTypeIds.OTID_STOP)
				{
					orderData.orderType = "STP";
					orderData.auxPrice = dStopPrice;
				}
				else if (lOrdType == (int)OrderTypeIds.OTID_STOP_LIMIT)
				{
					orderData.orderType = "STPLMT";
					orderData.lmtPrice = dPrice;
					orderData.auxPrice = dStopPrice;
				}
				else if (lOrdType == (int)OrderTypeIds.OTID_TRAIL)
				{
					orderData.orderType = "TRAIL";
					orderData.auxPrice = dStopPrice;
				}
				else if (lOrdType == (int)OrderTypeIds.OTID_VWAP)
				{
					orderData.orderType = "VWAP";
				}
				else if (lOrdType == (int)OrderTypeIds.OTID_TRAILLIMIT)
				{
					orderData.orderType = "TRAILLIMIT";
					orderData.lmtPrice = dPrice;
				}

				// Market orders get no time in force from this code, and for other types an lTif
				// outside DAY, GTC and IOC leaves it unset.
				if (lOrdType != (int)OrderTypeIds.OTID_MARKET)
				{
					if (lTif == (int)TimeInForceIds.TIFID_DAY)
					{
						orderData.timeInForce = "DAY";
					}
					else if (lTif == (int)TimeInForceIds.TIFID_GTC)
					{
						orderData.timeInForce = "GTC";
					}
					else if (lTif == (int)TimeInForceIds.TIFID_IOC)
					{
						orderData.timeInForce = "IOC";
					}
				}

				// pAcc must be an Account; its AcctNumber becomes the order's account.
				Account acc = (Account)pAcc;
				string account = acc.AcctNumber;
				orderData.account = account;
				// openClose is "O" here and "C" in ClosePosition; transmit is set to 1.
				orderData.openClose = "O";
				int transmit = 1;
				orderData.transmit = transmit;
				g_conn.placeOrderEx(orderData.orderId, contract, orderData);
				MessageSndRcv(MessageType.INCOMING);
				// The response carries the account and the id the order was placed under.
				return XMLResponseFactory.GetResponse((int)RetSendOrder.OK, -1, pAcc, orderData.orderId);
			}

			return XMLResponseFactory.GetResponse((int)RetSendOrder.CAN_NOT_SEND, -1, "Disconnected");
		}

		/// <summary>
		/// Runs PlaceOrder on a worker and hands the XML response to the callback, if one was
		/// given.
		/// </summary>
		private void ProcessPlaceOrder(object value)
		{
			object[] args = (object[])value;
			string resp = PlaceOrder((Hashtable)args[0]);
			OrderStreamCallback callBack = (OrderStreamCallback)args[1];
			if (callBack != null) callBack(resp);
		}

		/// <summary>
		/// Always returns true; success or failure is known only from the response passed to the
		/// callback.
		/// </summary>
		public bool BeginPlaceOrder(Hashtable paramsTable, OrderStreamCallback callBack)
		{
			WaitCallback wc = new WaitCallback(ProcessPlaceOrder);
			SeparateThread.QueueUserWorkItem(wc, new object[] {
                paramsTable,
                callBack
            });
			return true;
		}

		/// <summary>
		/// Resends an existing order under its own id, mapping the replace parameters onto the
		/// names PlaceOrder reads.
		/// </summary>
		public string ReplaceOrder(object orderId, Hashtable parameters)
		{
			// lDisplayQty must be stored as a boxed double; a boxed int would make the (double)
			// unboxing throw.
			parameters["lDisplayQty"] = (int)(double)parameters["lDisplayQty"];
			parameters["lVolume"] = parameters["lQuantity"];
			// The id is parsed from text, so any object whose ToString gives an integer works.
			parameters["manualId"] = int.Parse(orderId.ToString());

			return PlaceOrder(parameters);
		}
		private void ProcessReplaceOrder(object value)
		{
			object[] args = (object[])value;
			string resp = ReplaceOrder(args[0], (Hashtable)args[1]);

			OrderStreamCallback callBack = (OrderStreamCallback)args[2];
			if (callBack != null) callBack(resp);
		}

		/// <summary>
		/// Queues ReplaceOrder on a worker; the array layout is orderId, parameters, callback.
		/// </summary>
		public bool BeginReplaceOrder(object orderId, Hashtable parameters, OrderStreamCallback callBack)
		{
			WaitCallback wc = new WaitCallback(ProcessReplaceOrder);
			SeparateThread.QueueUserWorkItem(wc, new object[] {
                orderId,
                parameters,
                callBack
            });
			return true;
		}

		private delegate string OrderRequestDelegate(Hashtable paramTable);
		private delegate bool SymbolServicesDelegate(string symbol, object[] services);
		#region IOrderStream members

		/// <summary>
		/// Cancels one order, or every id in parameters["ids"] when orderId is null. It returns an
		/// empty string, and the effect shows later through orderStatus events.
		/// </summary>
		public string CancelOrder(object orderId, Hashtable parameters)
		{
			if (this.m_Form.InvokeRequired)
				return (string)this.m_Form.Invoke(new CancelOrderDelegate(this.CancelOrder), new Object[] { orderId, parameters });
			// A single orderId takes priority over the ids list; each id is parsed from text.
			if (orderId != null)
			{
				g_conn.cancelOrder(int.Parse(orderId.ToString()));
			}
			else if (parameters.ContainsKey("ids"))
			{
				string[] ids = (string[])parameters["ids"];
				for (int i = 0; i < ids.Length; i++)
				{
					g_conn.cancelOrder(int.Parse(ids[i]));
				}
			}
			MessageSndRcv(MessageType.INCOMING);
			return "";
		}
		private void ProcessCancelOrder(object value)
		{
			object[] args = (object[])value;
			string resp = CancelOrder(args[0], (Hashtable)args[1]);
			OrderStreamCallback callBack = (OrderStreamCallback)args[2];

			if (callBack != null) callBack(resp);
		}


		/// <summary>
		/// Queues CancelOrder on a worker; the array layout is orderId, parameters, callback.
		/// </summary>
		public bool BeginCancelOrder(object orderId, Hashtable parameters, OrderStreamCallback callBack)
		{
			WaitCallback wc = new WaitCallback(ProcessCancelOrder);
			SeparateThread.QueueUserWorkItem(wc, new object[] {
                orderId,
                parameters,
                callBack
            });
			return true;
		}

		private delegate string CancelOrderDelegate(object orderId, Hashtable parameters);
		/// <summary>
		/// Closes a position by placing a market order on the opposite side against the subscribed
		/// contract.
		/// </summary>
		public string ClosePosition(Hashtable parameters)
		{
			if (this.m_Form.InvokeRequired)
			{
				return (string)this.m_Form.Invoke(new OrderRequestDelegate(this.ClosePosition), new object[] { parameters });
			}
			if (g_conn != null)
			{
				// lBuySell, account, symbol and posId are read without defaults, so each of them
				// must be present; lQuantity must be a boxed double when given.
				int lBuySell = (int)parameters["lBuySell"];
				Account acc = (Account)parameters["account"];
				string bstrSymbol = (string)parameters["symbol"];
				double dPrice = parameters.ContainsKey("price") ? (double)parameters["price"] : 0;
				double dQuantity = parameters.ContainsKey("lQuantity") ? (double)parameters["lQuantity"] : 0;
				string posId = (string)parameters["posId"];

				IContract contract = null;
				if (m_marketData.ContainsKey(bstrSymbol))
				{
					contract = m_marketData.ContainsKey(bstrSymbol) ? m_marketData[bstrSymbol].Contract : null;
				}
				if (contract == null)
					return XMLResponseFactory.GetResponse((int)RetSendOrder.CAN_NOT_SEND, -1, "Unknown symbol");

				IOrder orderData = g_conn.createOrder();
				orderData.orderId = m_routeId++;
				orderData.clientId = m_nClientId;
				orderData.permId = m_PermId;
				// A long (BUY) position is sold, and sold or short-sold positions are bought back.
				// The quantity is the absolute value truncated, so lQuantity -150.7 gives 150.
				if (lBuySell == (int)OperationTypeIds.OTYPE_BUY)
				{
					orderData.action = "SELL";
					orderData.totalQuantity = (int)System.Math.Abs(dQuantity);
				}
				else if (lBuySell == (int)OperationTypeIds.OTYPE_SELL)
				{
					orderData.action = "BUY";
					orderData.totalQuantity = (int)System.Math.Abs(dQuantity);
				}
				else if (lBuySell == (int)OperationTypeIds.OTYPE_SELLSHORT)
				{
					orderData.action = "BUY";
					orderData.totalQuantity = (int)System.Math.Abs(dQuantity);
				}
				orderData.orderType = "MKT";

				string account = acc.AcctNumber;
				orderData.account = account;
				orderData.openClose = "C";
				int transmit = 1;
				orderData.transmit = transmit;
				g_conn.placeOrderEx(orderData.orderId, contract, orderData);
				MessageSndRcv(MessageType.INCOMING);
			}
			else
				return XMLResponseFactory.GetResponse((int)RetSendOrder.CAN_NOT_SEND, -1, "Disconnected");
			// Success returns null; only the failure paths build an XML response.
			return null;
		}
		private void ProcessClosePosition(object value)
		{
			object[] args = (object[])value;
			string resp = ClosePosition((Hashtable)args[0]);
			OrderStreamCallback callBack = (OrderStreamCallback)args[1];
			if (callBack != null) callBack(resp);
		}
		/// <summary>
		/// Queues ClosePosition on a worker; the callback receives whatever ClosePosition returned,
		/// null on success.
		/// </summary>
		public bool BeginClosePosition(Hashtable parameters, OrderStreamCallback callBack)
		{
			WaitCallback wc = new WaitCallback(ProcessClosePosition);
			SeparateThread.QueueUserWorkItem(wc, new object[] {
                parameters,
                callBack
            });
			return true;
		}
		#endregion

		#region IReportStream Members

		/// <summary>
		/// Invokes the callback at once with the same parameters and a null report.
		/// </summary>
		public bool BeginGetReport(Hashtable paramsTable, ReportSreamCallback callBack)
		{
			if (callBack != null)
				callBack(paramsTable, null);
			return true;
		}

		public XmlDocument GetReport(Hashtable paramsTable)
		{
			return null;
		}

		public void Refuse(BrokerDialogEntry dialog)
		{
		}

		public void Submit(BrokerDialogEntry dialog)
		{
		}
		#endregion

		#region IHistoryStream Members

		#region history
		/// <summary>
		/// Sends one historical-data request on the form's thread, re-entering through Invoke when
		/// called from elsewhere.
		/// </summary>
		void startSimpleHistoryRequest(object value)
		{

			if (this.m_Form.InvokeRequired)
			{
				this.m_Form.Invoke(new WaitCallback(this.startSimpleHistoryRequest), new object[] { value });
				return;
			}
			object[] param = (object[])value;
			// The array laid out by GetHistory holds request id, contract, end time, duration, bar
			// size and data kind, followed by its two integers i and n.
			g_conn.reqHistoricalDataEx((int)param[0], (IContract)param[1], (string)param[2], (string)param[3], (string)param[4], (string)param[5], (int)param[6], (int)param[7]);
		}

		/// <summary>
		/// The state array holds symbol, history type, period, count, start and callback; the
		/// callback receives GetHistory's result, which may be null.
		/// </summary>
		protected virtual void SendHistoryCallback(Object state)
		{
			object[] args = (object[])state;

			ArrayList history = GetHistory((string)args[0], (int)args[1], (int)args[2], (int)args[3], (long)args[4], null);
			HistoryCallbackDelegate historyCallBack = (HistoryCallbackDelegate)args[5];
			if (historyCallBack != null) historyCallBack(history);
		}

		/// <summary>
		/// Queues GetHistory on a worker and always returns true.
		/// </summary>
		public bool BeginGetHistory(string symbol, int historyType, int period, int count, long from, HistoryCallbackDelegate callBack)
		{
			WaitCallback wc = new WaitCallback(SendHistoryCallback);

			SeparateThread.QueueUserWorkItem(wc, new object[] {
                symbol,
                historyType,
                period,
                count,
                from,
                callBack
            });
			return true;
		}

		/// <summary>
		/// Turns a span of bars into a duration string: up to one day of minutes becomes seconds,
		/// anything longer becomes whole days counted back from 07:00 today.
		/// </summary>
		private string GetDurationString(int index, int period)
		{
			// The parameter order does not matter since only the product is used: 5-minute bars
			// times 100 give 500 minutes, which becomes "30000 S".
			int minutes = index * period;
			if (minutes <= 1440)
				return string.Format("{0} S", minutes * 60);
			else
			{
				// For 2880 minutes at 12:00, the start falls at 12:00 two days back; 07:00 today,
				// then 07:00 yesterday are both later than it, but 07:00 two days back is not, so
				// days ends at 3 and the result is "3 D".
				DateTime temp = DateTime.Now.AddMinutes((-minutes));
				int days = 1;
				DateTime firstDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 7, 0, 0);
				while (temp < firstDate)
				{
					firstDate = firstDate.AddDays(-1d);
					days++;
				}
				return string.Format("{0} D", days);
			}
		}
		/// <summary>
		/// Every request ends at the current time, formatted by IntervalBuilder.FromDateTime.
		/// </summary>
		private string ConvertStartDateToString(long start_data)
		{
			return IntervalBuilder.FromDateTime(DateTime.Now);
		}
		/// <summary>
		/// Maps minute periods 1, 5, 15, 30, 60 and 1440 to bar-size strings; any other value asks
		/// for 1-second bars.
		/// </summary>
		private string GetBarSizeSetting(int period)
		{
			if (period == 1)
				return "1 min";
			else if (period == 5)
				return "5 mins";
			else if (period == 15)
				return "15 mins";
			else if (period == 30)
				return "30 mins";
			else if (period == 60)
				return "1 hour";
			else if (period == 1440)
				return "1 day";
			else return "1 secs";
		}
		/// <summary>
		/// Requests bars for a symbol and blocks the calling thread, polling until the
		/// IntervalBuilder reports completion or the time runs out. It returns the built intervals,
		/// the partial result, or null if sending failed.
		/// </summary>
		public ArrayList GetHistory(string symbol, int historyType, int period, int count, long from, ReloadHistoryParams historyParams)
		{
			// This local shares its name with the id table: the bare name is the builder for this
			// call, and this.historyReqCtx is the table.
			IntervalBuilder historyReqCtx = new IntervalBuilder(period, m_timeZoneDeltaLocal, m_timeZoneDeltaUTC);

			// The same lock as the subscriptions, which add to the same tables on the form thread.
			lock (this)
			{
				string forDate = this.ConvertStartDateToString(from);
				string stepDate = this.GetDurationString(period, count);
				string internalSymbol = GetSubscribedId(symbol, historyType);
				string timePeriod = GetBarSizeSetting(period);
				// A missing contract is fetched as a plain (service 4) entry. If the key still has
				// no entry afterwards, no request is sent, but the wait below still runs.
				if (!m_marketData.ContainsKey(internalSymbol))
				{
					GetContractDetails(symbol, 4);
				}

				if (m_marketData.ContainsKey(internalSymbol))
				{
					TickSubscription marketData = m_marketData[internalSymbol];
					int i = 0;
					int n = 1;
					lock (this.historyReqCtx)
					{
						try
						{
							// Tick periods and bid/ask history need two requests, BID and ASK,
							// each under its own id but both mapped to the same builder; every
							// other case sends one TRADES request.
							if (period == (int)HistoryPeriods.HP_TICK || historyType == (int)HistoryTypes.HT_PRICE_TYPE_BIDASK)
							{
								historyReqCtx.BidContext = GetNextHistoryRequestId();
								this.historyReqCtx[historyReqCtx.BidContext] = historyReqCtx;
								this.startSimpleHistoryRequest(new object[] { historyReqCtx.BidContext, marketData.Contract, forDate, stepDate, timePeriod, "BID", i, n });
								MessageSndRcv(MessageType.INCOMING);
								historyReqCtx.AskContext = GetNextHistoryRequestId();
								this.historyReqCtx[historyReqCtx.AskContext] = historyReqCtx;
								this.startSimpleHistoryRequest(new object[] { historyReqCtx.AskContext, marketData.Contract, forDate, stepDate, timePeriod, "ASK", i, n });
								MessageSndRcv(MessageType.INCOMING);
							}
							else
							{
								historyReqCtx.Context = GetNextHistoryRequestId();
								this.historyReqCtx[historyReqCtx.Context] = historyReqCtx;
								this.startSimpleHistoryRequest(new object[] { historyReqCtx.Context, marketData.Contract, forDate, stepDate, timePeriod, "TRADES", i, n });
								MessageSndRcv(MessageType.INCOMING);
							}
						}
						catch (Exception ex)
						{
							// A failure to send is logged and returns null, which BeginGetHistory
							// passes on to its callback.
							com.bravoro.zendetro.util.Utils.log("Error {0} during history request at IBMsgProcessor::GetHistory()", ex.Message);
							return null;
						}
					}
				}
			}

			// Polls every 500 ms, at least 10 times (about 5 s); while the builder still reports
			// requests, polling goes on up to 20 times (about 10 s).
			int j = 0;
			for (; j < 10 || (historyReqCtx.HasRequests && j < 20); j++)
			{
				Thread.Sleep(500);
				lock (this.historyReqCtx)
					if (historyReqCtx.IsRequestComplete)
					{
						// On completion every id of this call is removed, so
						// GetNextHistoryRequestId can hand them out again, and the bars are built.
						if (this.historyReqCtx.ContainsKey(historyReqCtx.Context))
							this.historyReqCtx.Remove(historyReqCtx.Context);
						if (this.historyReqCtx.ContainsKey(historyReqCtx.AskContext))
							this.historyReqCtx.Remove(historyReqCtx.AskContext);
						if (this.historyReqCtx.ContainsKey(historyReqCtx.BidContext))
							this.historyReqCtx.Remove(historyReqCtx.BidContext);
						return historyReqCtx.BuildIntervals();
					}
			}

			// Time ran out, so Finish returns whatever the builder holds at that point.
			return historyReqCtx.Finish();
		}

		/// <summary>
		/// Hands each bar row to the builder registered under its request id, taking the same lock
		/// as GetHistory's polling; rows for ids not in the table are dropped.
		/// </summary>
		void g_conn_historicalData(object sender, _DTwsEvents_historicalDataEvent e)
		{
			lock (this.historyReqCtx)
			{
				if (this.historyReqCtx.ContainsKey(e.reqId))
				{
					this.historyReqCtx[e.reqId].ProcessHistoryData(e.reqId, e.open,
						e.close, e.high, e.low,
						e.volume, e.date);
				}
			}

			MessageSndRcv(MessageType.OUTGOING);
		}

		/// <summary>
		/// Returns the smallest non-negative id not in the table: with 0 and 1 pending it gives 2,
		/// and once 0 is removed, 0 is handed out again.
		/// </summary>
		private int GetNextHistoryRequestId()
		{
			int res = 0;
			while (this.historyReqCtx.ContainsKey(res))
				res++;
			return res;
		}
		#endregion

		/// <summary>
		/// Wraps one value in a ReportMessage with a one-row, one-column Data table; the id becomes
		/// its TypeId, as in Connect's 0 or 1 and Disconnect's 2.
		/// </summary>
		private void FireReportMessage(int id, string name, string value)
		{
			ReportMessage reportMessage = new ReportMessage();
			reportMessage.TypeId = id;
			reportMessage.Name = name;
			reportMessage.Data = new string[1][];
			reportMessage.Data[0] = new string[] { value };
			this.NotifyListeners(reportMessage);
		}

		#endregion

	}
}
