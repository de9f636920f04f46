using System;
using System.Collections;
using System.Xml;
using com.bravoro.zendetro.cache;
using PTLRuntime;
using PTLRuntime.Shared;

namespace com.bravoro.zendetro.cash.indicators
{
	/// <summary>
	/// Asks to lock a user to the current dealer before an autobroker is bound to him; true when
	/// the lock request went out.
	/// </summary>
	public delegate bool AutobrokerLockUserEventHandler(AutoBroker autobroker, User user);

	/// <summary>
	/// A dealer's script (project type Autobroker) that works for one trader: a strategy bound to
	/// the trader's account. While it handles one of the trader's requests, the script reads and
	/// changes the request's parameters (GetRequestParameter / SetRequestParameter).
	/// </summary>
	public class AutoBroker : Strategy
	{
		/// <summary>Raised by SetBindUser when the user is not yet locked by this dealer.</summary>
		public static event AutobrokerLockUserEventHandler AutobrokerLockUserEvent;

		private User bindUser;
		private Hashtable request;

		public AutoBroker() : base()
		{
		}

		/// <summary>The trader the autobroker works for.</summary>
		public User BindUser
		{
			get { return bindUser; }
		}

		/// <summary>The request being handled, or null between requests.</summary>
		public Hashtable Request
		{
			get { return request; }
			set { request = value; }
		}

		/// <summary>The properties a dealer edits when he adds the autobroker.</summary>
		public ArrayList EditableProperties
		{
			get { return Properties; }
		}

		/// <summary>
		/// Binds the autobroker to the user's account. A user not locked by this dealer must be
		/// locked first: AutobrokerLockUserEvent asks for it, and without a handler or with a
		/// refusal the autobroker stays unbound (false).
		/// </summary>
		public bool SetBindUser(User user)
		{
			if (user == null || user.Account == null)
				return false;
			bool locked = user.DataCache != null && user.LockedByLogin != "" && user.LockedByLogin == user.DataCache.Login;
			if (!locked)
			{
				AutobrokerLockUserEventHandler handler = AutobrokerLockUserEvent;
				if (handler == null || !handler(this, user))
					return false;
			}
			bindUser = user;
			Account = user.Account.FullAccString;
			return true;
		}

		/// <summary>Sets a parameter of the request being handled; false when there is none.</summary>
		public bool SetRequestParameter(string paramName, string value)
		{
			Hashtable current = request;
			if (current == null)
				return false;
			lock (current)
			{
				current[paramName] = value;
			}
			return true;
		}

		/// <summary>A parameter of the request being handled as text; "" when absent.</summary>
		public string GetRequestParameter(string paramName)
		{
			Hashtable current = request;
			if (current == null)
				return "";
			lock (current)
			{
				object value = current[paramName];
				return value == null ? "" : value.ToString();
			}
		}

		/// <summary>
		/// The autobroker of the given script; null for any creation result other than OK.
		/// </summary>
		public static new AutoBroker Create(string fileName, XmlDocument xmlDoc)
		{
			Processor proc = new AutoBroker();
			ProcessorCreationCodes res = Processor.CreateFromXml(fileName, xmlDoc, ref proc);
			return res == ProcessorCreationCodes.OK ? (AutoBroker)proc : null;
		}

		/// <summary>
		/// An autobroker saved by ToXml: its script is looked up by the name the element carries,
		/// and the saved settings are applied. Null when the script is not found or cannot be created.
		/// </summary>
		public static new AutoBroker FromXml(BaseApplication app, XmlNode node)
		{
			string name = node.Name.Replace("_sp_", " ").Remove(0, "proc_".Length);
			XmlDocument xmlDoc = app.MultiDataCache.IndicatorManager.GetXml(name, ProjectType.Autobroker);
			if (xmlDoc == null) return null;
			AutoBroker res = Create(name, xmlDoc);
			if (res == null)
				return null;
			Init(res, node);
			return res;
		}
	}
}
