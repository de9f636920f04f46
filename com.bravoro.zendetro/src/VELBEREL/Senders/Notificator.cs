using System;
using System.Collections.Generic;

namespace VELBEREL.Senders
{
	/// <summary>
	/// Keeps the listeners of an object's notifications and passes each notification to all of
	/// them while notifications are enabled.
	/// </summary>
	public class Notificator : INotificator
	{
		private List<INotification> listeners = new List<INotification>();
		private bool notificationEnabled = true;

		public bool ConnectToNotificator(INotification what)
		{
			lock (listeners)
			{
				if (listeners.Contains(what))
					return false;
				listeners.Add(what);
				return true;
			}
		}

		public bool DisconnectFromNotificator(INotification what)
		{
			lock (listeners)
				return listeners.Remove(what);
		}

		public void DisconnectAllListeners()
		{
			lock (listeners)
				listeners.Clear();
		}

		public bool NotificationEnabled
		{
			get { return notificationEnabled; }
			set { notificationEnabled = value; }
		}

		/// <summary>
		/// Passes a notification (its code, the object it concerns and its data) to every listener.
		/// </summary>
		protected void GenerateNotification(Enum code, object sender, params object[] args)
		{
			if (!notificationEnabled)
				return;
			INotification[] current;
			lock (listeners)
				current = listeners.ToArray();
			foreach (INotification listener in current)
				listener.Notification(sender, code, args);
		}
	}
}
