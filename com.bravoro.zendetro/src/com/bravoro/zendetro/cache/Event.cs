using System;
using CommonLib;

namespace com.bravoro.zendetro.cache
{
	/// <summary>
	/// A SystemUser event entity.
	/// Contains the flollowing items:
	/// DateTime
	/// EventType
	/// Description
	/// </summary>
	public class Event
	{
		/// <summary>
		/// Static counter shared by all events; IDs are unique only within a process run, and the
		/// increment is not thread-safe.
		/// </summary>
		private static int iD = 0;
		private string myID="";
		/// <summary>
		/// The Event ID
		/// </summary>
		public string ID
		{
			get { return myID; }
			set { myID = value; }
		}
		/// <summary>
		/// Hold the Event type
		/// </summary>
		public readonly EventType eventType;
		/// <summary>
		/// Contains the event happening time
		/// </summary>
		public DateTime dateTime;
		/// <summary>
		/// Contains the action that has raised this event
		/// </summary>
		public string action;
		/// <summary>
		/// Additional event description
		/// </summary>
		public string description;
		/// <summary>
		/// ctor - must initialize all properties
		/// </summary>
		/// <param name="dateTime">The event Date and Time</param>
		/// <param name="eventType">The Event Type</param>
		/// <param name="action">The action that has caused the event</param>
		/// <param name="description">The event description</param>
		public Event (DateTime dateTime, string action, string description, EventType eventType)
		{
			// Each new event takes the next counter value, so the first event gets "1".
			iD++;
			myID = iD.ToString();
			this.dateTime = dateTime;
			this.action = action;
			this.description = description;
			this.eventType = eventType;
		}

		/// <summary>
		/// A default empty ctor - initialize minimal properties values
		/// </summary>
		public Event () : this(DateTime.Now, "", "", EventType.Info)
		{}
	}
}
