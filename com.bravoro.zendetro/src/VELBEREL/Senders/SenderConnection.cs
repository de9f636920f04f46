/*
 * Buffers outgoing messages in a bounded queue and sends them from a background worker thread,
 * over a connection that subclasses supply through CreateConnection, DestroyConnection and
 * SendMessage. A producer takes a container from GetMessageContainer, fills it and passes it to
 * SetMessageContainer, which queues it and wakes the worker. The worker peeks at the head, sends
 * it, then UnholdMessage dequeues it and recycles the container into the free pool. Connection
 * state moves through the Inner* methods, gated by currentEnabled so only one transition runs at a
 * time, and each change raises a notification. Settings, state and counters share the lock on the
 * instance, while the message queue and free pool each lock on themselves.
 */
using System;
using System.Net.Sockets;
using System.Collections;
using System.Threading;
using System.Xml;
using PTLRuntime.Shared;

namespace VELBEREL.Senders
{
	public class SenderConnection: Notificator, ISenderConnection, ISenderOutlet, IDisposable{

		/// <summary>
		/// The three constants are bit positions (0, 1, 2) in the local flag word r that
		/// SetMessageContainer builds.
		/// </summary>
		private const int SENDER_FLAGS_BUFFER_FULL = 0;									// Флаг, говорящий что после получения сообщения буфер переполнится
		private const int SENDER_FLAGS_SEND_FULL = SENDER_FLAGS_BUFFER_FULL + 1;		// Флаг, говорящий о том, надо ли после получения сообщения отправить информацию, что буфер переполнится
		private const int SENDER_FLAGS_MES_DROPPED = SENDER_FLAGS_SEND_FULL + 1;		// Флаг, говорящий о том, надо ли после получения сообщения отбросить самое старое сообщение

		/// <summary>
		/// queueFree pools reusable SenderMessage containers; queueMes holds pending messages, and
		/// its head is the one the worker is currently sending.
		/// </summary>
		private Queue queueFree = new Queue();
		private Queue queueMes = new Queue();

		private Thread thread = null;
		private bool alive;
		private bool enabled;
		/// <summary>
		/// Gate for connect and disconnect: CanConnect and CanDisconnect close it, and
		/// OnCreateConnection and OnDestroyConnection reopen it.
		/// </summary>
		private bool currentEnabled = true;
		private SenderConnectionState currentState = SenderConnectionState.Disconnected;
		private int repeat = 3;
		private bool reconnect = true;
		private bool skipOnF = true;
		private bool skipOnO = true;
		private int bufferCapacity = 20;
		private SenderParametersPacket packet;
		private int msgR = 0;
		private int msgS = 0;
		private int msgF = 0;
		/// <summary>
		/// Time of day at construction, returned by ToString.
		/// </summary>
		private string strID = DateTime.Now.ToLongTimeString();

		/// <summary>
		/// Resets settings to defaults without raising EnabledChanged, then ClearStatistics raises
		/// StatCleared; the XmlSettings setter calls this first, so any attribute missing from the
		/// XML ends at these values.
		/// </summary>
		protected virtual void Initialize()
		{
			lock(this)
			{
				enabled = false;
				repeat = 3;
				reconnect = true;
				skipOnF = true;
				bufferCapacity = 20;
				skipOnO = true;
			}
			ClearStatistics();
		}
		#region buffer && thread
		#region actions with buffer

		/// <summary>
		/// Извратился, но что поделаешь...
		/// </summary>
		SenderMessage GetMessageViaFreeQueue()
		{
			SenderMessage message;
			// Removes the head under the queue lock, or yields null when the queue is empty.
			lock(this.queueMes)
				message = queueMes.Count > 0 ? (SenderMessage)queueMes.Dequeue() : null;
			return message;
		}
		SenderMessage PeekMessage()
		{
			SenderMessage message;
			lock(this.queueMes)
				message = queueMes.Count > 0 ? (SenderMessage)queueMes.Peek() : null;
			return message;
		}
		void UnholdMessage(SenderMessage processed)
		{
			SenderMessage message;
			lock(this.queueMes)
			{
				// The message is dequeued only if it is still the head; ClearBuffer or an overflow
				// drop may have removed it during the send, and then the queue is left alone. The
				// container goes to the free pool either way.
				message = queueMes.Count > 0 ? (SenderMessage)queueMes.Peek() : null;
				if(processed == message)
					queueMes.Dequeue();
			}
			lock(this.queueFree)
				queueFree.Enqueue(processed);
		}
		#endregion
		#region actions with connection

		protected virtual Result CreateConnection()
		{
			return Result.OK;
		}

		protected virtual void DestroyConnection()
		{
		}
		#endregion

		#region send
		protected virtual Result SendMessage(SenderMessage message)
		{
			return Result.OK;
		}
		#endregion

		#region inner actions with current connection

		void OnCreateConnection()
		{
			lock(this)
			{
				currentEnabled = true;
				currentState = SenderConnectionState.Connected;
				GenerateNotification(SenderNotificationCode.StateChanged, this, currentState);
			}
		}

		void OnDestroyConnection()
		{
			lock(this)
			{
				currentEnabled = true;
				currentState = SenderConnectionState.Disconnected;
			}
			GenerateNotification(SenderNotificationCode.StateChanged, this, currentState);
		}

		bool CanConnect
		{
			get
			{
				// Test-and-clear: when the gate is open and the state is Disconnected, the
				// assignment yields false, which is negated to true, and the gate is closed, so a
				// concurrent second caller gets false until the gate reopens.
				lock(this)
					return currentEnabled && currentState == SenderConnectionState.Disconnected ? !(currentEnabled = false) : false;
			}
		}

		bool CanDisconnect
		{
			get
			{
				// Same gate as CanConnect, but it accepts Connected or Error as the starting
				// state.
				lock(this)
					return currentEnabled && (currentState == SenderConnectionState.Connected || currentState == SenderConnectionState.Error) ? !(currentEnabled = false) : false;
			}
		}
		Result InnerConnect()
		{
			if(CanConnect)
			{
				// A failed CreateConnection goes through OnDestroyConnection, so the state returns
				// to Disconnected and the gate reopens for the next attempt.
				SetState(SenderConnectionState.Connecting);
				if(CreateConnection() == Result.OK)
				{
					OnCreateConnection();
					return Result.OK;
				}
				OnDestroyConnection();
				return Result.Error;
			}
			return Result.Cancel;
		}

		Result InnerDisconnect()
		{
			if(CanDisconnect)
			{
				SetState(SenderConnectionState.Disconnecting);
				DestroyConnection();
				OnDestroyConnection();
			}
			// Returns Cancel whether or not the disconnect ran; InnerReconnect ignores this value
			// and takes its result from InnerConnect.
			return Result.Cancel;
		}

		Result InnerReconnect()
		{
			InnerDisconnect();
			return InnerConnect();
		}
		#endregion

		#region threads
		bool IsAlive
		{
			get
			{
				lock(this)
					return alive;
			}
			set
			{
				lock(this)
					alive = value;
			}
		}
		bool IsSuspended
		{
			get
			{
				// Tests the Suspended bit of the worker's ThreadState.
				return (this.thread.ThreadState & System.Threading.ThreadState.Suspended) > 0;
			}
		}

		void ThreadAction()
		{
			GenerateNotification(SenderNotificationCode.ThreadStarted, this);
			// Each pass sends the head message, or waits when the queue is empty; the loop exits
			// once StopThread clears alive.
			while(IsAlive)
			{
				SenderMessage message = PeekMessage();
				if(message != null)
				{
					Result res = Result.Error;
					// Up to three SendMessage calls per pass, stopping at the first OK.
					for(int i = 0; i < 3 && res != Result.OK;i++)
						res = SendMessage(message);
					if(res != Result.OK)
					{
						// With SkipOnFailure off, the message stays at the head and is retried on
						// the next pass.
						if(SkipOnFailure)
						{		// mayby skip it
							UnholdMessage(message);
							GenerateNotification(SenderNotificationCode.MessageSentFailed, this, MsgReceived, MsgSent, Interlocked.Increment(ref msgF));
						}
						// Only an Error result (CreateConnection failed) suspends the worker;
						// Cancel from a closed gate does not. SetMessageContainer or StopThread
						// resumes it.
						if(AutoReconnect && InnerReconnect() == Result.Error)
						{
							GenerateNotification(SenderNotificationCode.ThreadSuspended, this);
							thread.Suspend();
						}
					}
					else
					{
						UnholdMessage(message);
						GenerateNotification(SenderNotificationCode.MessageSent, this, MsgReceived, Interlocked.Increment(ref msgS), MsgFailed);
					}
				}
				else if(IsAlive)	// buffer is empty
				{
					GenerateNotification(SenderNotificationCode.ThreadSuspended, this);
					// Count and alive are rechecked under the queue lock that SetMessageContainer
					// and StopThread hold when they pulse, so a pulse arriving after PeekMessage
					// is not lost.
					lock(this.queueMes)
						if(queueMes.Count == 0 && alive)
							Monitor.Wait(this.queueMes);
					//	will wakeup at next MessageIn
				}
			}
			GenerateNotification(SenderNotificationCode.ThreadFinished, this);
		}

		void StartThread()
		{
			if(!IsAlive)
			{
				IsAlive = true;
				thread = new Thread(new ThreadStart(ThreadAction));
				// As a background thread, the worker does not keep the process running.
				thread.IsBackground = true;
				thread.Priority = ThreadPriority.Normal;
				thread.Start();
			}
		}

		void StopThread()
		{
			if(IsAlive)
			{
				// alive is cleared before the resume and pulse, so the woken worker sees false and
				// leaves its loop.
				IsAlive = false;
				if(IsSuspended)
					thread.Resume();
				lock(this.queueMes)
					Monitor.PulseAll(this.queueMes);
			}
		}
		#endregion

		#endregion

		public SenderConnection()
		{
			// The worker starts at once, but enabled defaults to false, so SetMessageContainer
			// ignores messages until Enabled is set.
			StartThread();
		}
		public virtual void Dispose()
		{
			// break ThreadAction cycle and finish thread
			StopThread();

			// The worker is stopped first, so it does not send over a connection that is being
			// torn down.
			DestroyConnection();
			queueFree.Clear();
			queueMes.Clear();
		}

		#region Properties

		public virtual SenderType SType
		{
			get
			{
				return SenderType.Base;
			}
		}

		protected virtual void SetState(SenderConnectionState state)
		{
			lock(this)
				currentState = state;
			GenerateNotification(SenderNotificationCode.StateChanged, this, state);
		}

		public SenderConnectionState State
		{
			get
			{
				lock(this)
					return currentState;
			}
		}
		public bool Enabled
		{
			get
			{
				lock(this)
					return enabled;
			}
			set
			{
				lock(this)
					enabled = value;
				GenerateNotification(SenderNotificationCode.EnabledChanged, this, value);
			}
		}

		public virtual void Connect()
		{
			// Returns immediately; the outcome is reported only through StateChanged
			// notifications.
			ThreadPool.QueueUserWorkItem(new WaitCallback((state) => InnerConnect()));
		}

		public virtual void Disconnect()
		{
			ThreadPool.QueueUserWorkItem(new WaitCallback((state) => InnerDisconnect()));
		}

		public virtual void Reconnect()
		{
			ThreadPool.QueueUserWorkItem(new WaitCallback((state) => InnerReconnect()));
		}

		public virtual void GetParametersPacket(out SenderParametersPacket packet)
		{
			lock(this)
				packet = this.packet;
		}
		public virtual void SetParametersPacket(SenderParametersPacket packet)
		{
			lock(this)
				this.packet = packet;
		}

		public int Repeat
		{
			get
			{
				lock(this)
					return repeat;
			}
			set
			{
				lock(this)
					repeat = value;
			}
		}

		public bool AutoReconnect
		{
			get
			{
				lock(this)
					return reconnect;
			}
			set
			{
				lock(this)
					reconnect = value;
			}
		}

		public bool SkipOnFailure
		{
			get
			{
				lock(this)
					return skipOnF;
			}
			set
			{
				lock(this)
					skipOnF = value;
			}
		}

		protected virtual void AddReceived(int what)
		{
			lock(this)
				msgR += what;
		}
		public int MsgReceived
		{
			get
			{
				lock(this)
					return msgR;
			}
		}
		protected virtual void AddSent(int what)
		{
			lock(this)
				msgS += what;
		}
		public int MsgSent
		{
			get
			{
				lock(this)
					return msgS;
			}
		}
		protected virtual void AddFailed(int what)
		{
			lock(this)
				msgF += what;
		}
		public int MsgFailed
		{
			get
			{
				lock(this)
					return msgF;
			}
		}
		public double MsgPerformance
		{
			get
			{
				lock(this)
					return (msgR == 0 ? 0 : 100.0 * msgS / msgR);
			}
		}
		public void ClearStatistics()
		{
			lock(this)
			{
				msgR = 0;
				msgS = 0;
				msgF = 0;
			}
			GenerateNotification(SenderNotificationCode.StatCleared, this);
		}

		public bool SkipOnOverflown
		{
			get
			{
				lock(this)
					return skipOnO;
			}
			set
			{
				lock(this)
					skipOnO = value;
			}
		}

		public int BufferCapacity
		{
			get
			{
				lock(this)
					return bufferCapacity;
			}
			set
			{
				lock(this)
					bufferCapacity = value;
			}
		}

		public int BSFilling
		{
			get
			{
				lock(this.queueMes)
					return queueMes.Count;
			}
		}

		public void ClearBuffer()
		{
			int lost = 0;
			lock(this.queueMes)
			{
				lost = queueMes.Count;
				queueMes.Clear();
			}
			lock(this)
				lost = msgF = msgF + lost;

			GenerateNotification(SenderNotificationCode.BufferCleared, this);
		}
		public virtual XmlNode XmlSettings
		{
			get
			{
				XmlNode node = SharedHelper.GetXmlElement("sender");
				node.Attributes.Append(SharedHelper.GetXmlAttribute("type", SType));
				node.Attributes.Append(SharedHelper.GetXmlAttribute("enabled", Enabled));

				// reconnect
				XmlNode reconnect = SharedHelper.GetXmlElement("reconnect");
				reconnect.Attributes.Append(SharedHelper.GetXmlAttribute("autoreconnect", AutoReconnect));
				reconnect.Attributes.Append(SharedHelper.GetXmlAttribute("attemts", Repeat));
				reconnect.Attributes.Append(SharedHelper.GetXmlAttribute("skip_on_failure", SkipOnFailure));
				node.AppendChild(reconnect);

				// buffer
				XmlNode buffer = SharedHelper.GetXmlElement("buffer");
				buffer.Attributes.Append(SharedHelper.GetXmlAttribute("capacity", BufferCapacity));
				buffer.Attributes.Append(SharedHelper.GetXmlAttribute("skip_on_overflow", SkipOnOverflown));
				node.AppendChild(buffer);

				// connection parameters
				node.AppendChild(SharedHelper.GetXmlElement("connection_parameters"));

				return node;
			}
			set
			{
				// Each group sits in its own try, so a missing or unparsable attribute ends that
				// group where it fails, and later settings keep their Initialize defaults.
				Initialize();
				try
				{
					Enabled = bool.Parse(value.Attributes["enabled"].Value);
				}
				catch
				{}
				for(int i = 0; i < value.ChildNodes.Count; i++)
				{
					XmlNode node = value.ChildNodes[i];
					if(node.Name == "reconnect" && node.NodeType == XmlNodeType.Element)
					{
						try
						{
							// Example: if "attemts" is absent, AutoReconnect is already set, while
							// Repeat stays 3 and SkipOnFailure stays true.
							AutoReconnect = bool.Parse(node.Attributes["autoreconnect"].Value);
							Repeat = int.Parse(node.Attributes["attemts"].Value);
							SkipOnFailure = bool.Parse(node.Attributes["skip_on_failure"].Value);
						}
						catch
						{}
					}
					if(node.Name == "buffer" && node.NodeType == XmlNodeType.Element)
					{
						try
						{
							BufferCapacity = int.Parse(node.Attributes["capacity"].Value);
							SkipOnOverflown = bool.Parse(node.Attributes["skip_on_overflow"].Value);
						}
						catch
						{}
					}
				}
			}
		}
		#endregion

		#region Messages
		public SenderMessage GetMessageContainer()
		{
			SenderMessage message;
			lock(this.queueFree)
				message = queueFree.Count > 0 ? (SenderMessage)queueFree.Dequeue() : new SenderMessage();
			return message;
		}

		public void SetMessageContainer(SenderMessage message)
		{
			// When disabled, the message is neither queued nor counted, and the container is not
			// returned to the pool.
			if(!Enabled) return;
			int r = 0;
			int cap = BufferCapacity;
			bool skiponov = SkipOnOverflown;
			lock(this.queueMes)
			{
				// Example: with capacity 20, 20 queued and skip on, the oldest is dropped, count
				// stays 20 and r is 1|4 = 5. With skip off, only bit 0 is set and the queue grows
				// to 21.
				if(queueMes.Count >= cap)
				{
					r |= 1 << SENDER_FLAGS_BUFFER_FULL;
					if(skiponov)
					{
						queueMes.Dequeue();
						r |= 1 << SENDER_FLAGS_MES_DROPPED;
					}
				}
				queueMes.Enqueue(message);
				// Wakes a worker that is waiting on an empty queue.
				Monitor.Pulse(this.queueMes);
			}
			GenerateNotification(SenderNotificationCode.MessageReceived, this, Interlocked.Increment(ref msgR), MsgSent, MsgFailed);
			if((r & (1 << SENDER_FLAGS_BUFFER_FULL)) > 0)
				GenerateNotification(SenderNotificationCode.BufferOverflow, this);
			if((r & (1 << SENDER_FLAGS_MES_DROPPED)) > 0)
				GenerateNotification(SenderNotificationCode.MessageDropped, this, MsgReceived, MsgSent, Interlocked.Increment(ref msgF));
			// Wakes the worker that suspended itself after a failed
			// reconnect.
			if(IsSuspended)
			{
				GenerateNotification(SenderNotificationCode.ThreadActive, this);
				thread.Resume();
			}
		}
		public void ReturnMessage(SenderMessage message)
		{
			lock(this.queueFree)
				if(!queueFree.Contains(message))
					queueFree.Enqueue(message);
		}
		#endregion

		public override string ToString()
		{
			return strID;
		}
	}
}
