/*
 * Fans market quotes out to a set of Tomcat sender connections. Connections are added by address
 * and port and then connected or disconnected together. A quote is either passed in as separate
 * float fields or taken from a quote message; it is packed into a SenderMessage and handed to
 * every connection that is currently connected. All access to the connection list is serialised by
 * locking the list itself. Sent and failed message counters are summed across connections.
 */
using System;

using com.bravoro.zendetro;
using VELBEREL.Senders;
using CommonLib;
using CommonLib.Export;
namespace CommonLib.Export {
	public class TomCatExporter : IDisposable {
		/// <summary>
		/// Every member that reads or changes this collection locks on it. The Monitor lock is
		/// reentrant, so SendMessage can still read Connected while it holds the lock.
		/// </summary>
		private SendersCollection FConnections;
		private BaseApplication FApplication;
		/// <summary>
		/// Holds the last value set through AutoReconnect. AddConnection copies it, so later
		/// connections match the earlier ones.
		/// </summary>
		private bool FAutoReconnect;

		public TomCatExporter(BaseApplication app) {
			this.FApplication = app;
			FConnections = new SendersCollection();
			this.AutoReconnect = true;
		}

		public TomCatExporter(BaseApplication app, string address, int port) : this(app) {
			AddConnection(address, port);
		}

		public bool AutoReconnect {
			get {
				return FAutoReconnect;
			}
			// Besides storing the flag, the setter pushes it to every existing connection.
			// Changing it at any time therefore affects connections that are already open.
			set {
				FAutoReconnect = value;
				lock(FConnections) {
					for(int i=0; i<FConnections.Count; i++) {
						ISenderConnection sc = FConnections[i];
						sc.AutoReconnect = value;
					}
				}
			}
		}

		public void AddConnection(string address, int port) {
			TomcatSenderConnection atq = new TomcatSenderConnection();
			atq.Address = address;
			atq.Port = port;
			atq.AutoReconnect = this.FAutoReconnect;
			// New connections are enabled at once, but they do not connect until Connect is
			// called.
			atq.Enabled = true;
			lock(FConnections) {
				FConnections.Add(atq);
			}
		}

		public void Clear() {
			// Disconnecting only when at least one connection is up keeps connections from being
			// dropped from the list while they are still open.
			if(Connected) {
				Disconnect();
			}
			lock(FConnections) {
				FConnections.Clear();
			}
		}

		/// <summary>
		/// True as soon as any one connection reports Connected. False for an empty list.
		/// </summary>
		public bool Connected {
			get {
				lock(FConnections) {
					for(int i=0; i<FConnections.Count; i++) {
						ISenderConnection sc = FConnections[i];
						if(sc.State == SenderConnectionState.Connected) {
							return true;
						}
					}
				}
				return false;
			}
		}

		public void Connect() {
			lock(FConnections) {
				for(int i=0; i<FConnections.Count; i++) {
					ISenderConnection sc = FConnections[i];
					// Statistics are reset on every Connect. GetMsgSent and GetMsgFailed therefore
					// count only since the last Connect.
					sc.ClearStatistics();
					sc.Connect();
				}
			}
		}

		public void Disconnect() {
			lock(FConnections) {
				for(int i=0; i<FConnections.Count; i++) {
					ISenderConnection sc = FConnections[i];
					sc.Disconnect();
				}
			}
		}

		public void SendMessage(SenderMessage message) {
			lock(FConnections) {
				// A message goes only to connections in the Connected state. Disconnected ones
				// skip it silently, and nothing is queued for them.
				if(Connected) {
					for(int i=0; i<FConnections.Count; i++) {
						ISenderConnection sc = FConnections[i];
						if(sc.State == SenderConnectionState.Connected) {
							sc.SetMessageContainer(message);
						}
					}
				}
			}
		}

		public void SendMessage(com.bravoro.zendetro.message.Quote1Message q1Message, string tiker) {
			if(q1Message != null) {
				// Takes the last size field as the per-trade volume. A null message is ignored.
				SendMessage(tiker, q1Message.Ask, q1Message.Bid, q1Message.High, q1Message.Low, q1Message.LastPice, q1Message.NetChange, q1Message.LastSize, q1Message.VolumeTotal, q1Message.cTime);
			}
		}

		public void SendMessage(string tiker, float ask, float bid, float high, float low, float last, float change, int volume, int volumeTotal, DateTime time) {
			// When nothing is connected, no Quote is built, which saves the conversion work.
			if(Connected) {
				Quote quote = new Quote();
				quote.Name = tiker;
				// The ticker is used as both the name and the contributor. Float values are
				// widened to decimal, so any float rounding error carries into the quote.
				quote.Contributor = tiker;
				quote.Ask = (decimal)ask;
				quote.Bid = (decimal)bid;
				quote.Hi = (decimal)high;
				quote.Low = (decimal)low;
				quote.Last = (decimal)last;
				quote.NetChange = (decimal)change;
				quote.VolumeLast = (decimal)volume;
				quote.VolumeTotal = (decimal)volumeTotal;
				quote.Time = time;
				SenderMessage msg = new SenderMessage();
				msg.PrepareMessage(quote);
				SendMessage(msg);
			}
		}

		/// <summary>
		/// Totals MsgSent over all connections. GetMsgFailed does the same for failures.
		/// </summary>
		public int GetMsgSent() {
			int result = 0;
			lock(FConnections) {
				for(int i=0; i<FConnections.Count; i++) {
					ISenderConnection sc = FConnections[i];
					result += sc.MsgSent;
				}
			}
			return result;
		}

		public int GetMsgFailed() {
			int result = 0;
			lock(FConnections) {
				for(int i=0; i<FConnections.Count; i++) {
					ISenderConnection sc = FConnections[i];
					result += sc.MsgFailed;
				}
			}
			return result;
		}

		#region IDisposable Members

		public void Dispose() {
			// Connections are disconnected before the collection is disposed, so each one closes
			// while it is still reachable.
			Disconnect();
			FConnections.Dispose();
			FApplication = null;
		}

		#endregion
	}

}
