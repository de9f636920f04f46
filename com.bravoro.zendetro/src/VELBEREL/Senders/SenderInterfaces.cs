/*
 * Interfaces for message senders: ISenderConnection joins connect, disconnect and reconnect
 * control, retry and reconnect flags, send statistics, a bounded buffer, and XML or packet
 * settings with ISenderOutlet, which gets, sets and returns message containers. INotificator
 * registers INotification listeners that receive a sender, an enum code and arguments.
 */
using System;
using System.Xml;

namespace VELBEREL.Senders
{
	#region ISenderConnection
	/// <summary>
	/// Also IDisposable, so an owner disposes each connection it creates.
	/// </summary>
	public interface ISenderConnection : ISenderOutlet, IDisposable {
		SenderType SType { get; }
		SenderConnectionState State { get; }
		bool Enabled { get; set; }

        void Connect();
        void Disconnect();
        void Reconnect();

        void GetParametersPacket(out SenderParametersPacket packet);
        void SetParametersPacket(SenderParametersPacket packet);

        int Repeat { get; set; }        
        bool AutoReconnect { get; set; }        
        bool SkipOnFailure { get; set; }
        
		//
		// statistics methods
		int MsgReceived { get; }
		int MsgSent { get; }
		int MsgFailed { get; }
		double MsgPerformance { get; }

		void ClearStatistics();

		//
		// buffered sender interface
		bool SkipOnOverflown { get; set; }
		int BufferCapacity { get; set; }
		int BSFilling { get; }
		void ClearBuffer();
		//
		// xml settings interfsce
		XmlNode XmlSettings { get; set; }
	}

	public interface ISenderParametersExchange {
		SenderParametersPacket Packet { get; set; }
	}
	#endregion

	#region ISenderOutlet
	/// <summary>
	/// Messages pass through containers: GetMessageContainer supplies one, SetMessageContainer
	/// submits it, and ReturnMessage hands one back.
	/// </summary>
	public interface ISenderOutlet
	{
		SenderMessage GetMessageContainer();
		void SetMessageContainer(SenderMessage message);
		void ReturnMessage(SenderMessage message);
	}
	#endregion

	#region INotification and INotificator
	public interface INotification
	{
		void Notification(object sender, Enum code, params object[] args);
	}
	
	/// <summary>
	/// ConnectToNotificator and DisconnectFromNotificator report success as a bool;
	/// NotificationEnabled switches delivery without removing listeners.
	/// </summary>
	public interface INotificator
	{
		bool ConnectToNotificator(INotification what);
		bool DisconnectFromNotificator(INotification what);
		void DisconnectAllListeners();
		bool NotificationEnabled {get;  set;}
	}

	public interface ISenderNotification
	{
		void ISenderNotification(ISenderConnection sender, params object[] args);
	}
	#endregion
}
