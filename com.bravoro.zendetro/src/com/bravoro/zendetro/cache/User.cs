using System;
using System.Collections.Generic;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.cache
{
	/// <summary>
	/// A client of the trade server as the account status messages describe it: login, role,
	/// online status, group, the lock set by a dealer, and the accounts it owns.
	/// Built by Account.FillAccount.
	/// </summary>
	public class User : DataCacheBusinessObject
	{
		/// <summary>Role of a trader (the server's role 0).</summary>
		public const byte ROLE_TRADER = 0;
		/// <summary>Role of a dealer/broker (the server's role 2).</summary>
		public const byte ROLE_DEALER = 2;

		private string pin;
		private byte role;
		private byte status;
		private string login;
		private int clientType;
		private string groupName;
		private int groupId;
		private string lockedByLogin = "";
		private List<Account> accounts = new List<Account>();
		private EventHandler updateHandler;

		public User(string pin, byte role, byte status, string login, int clientType, string groupName, int groupId, BaseDataCache dc)
			: base(dc)
		{
			this.pin = pin;
			this.role = role;
			this.status = status;
			this.login = login;
			this.clientType = clientType;
			this.groupName = groupName;
			this.groupId = groupId;
		}

		public string Pin
		{
			get { return pin; }
		}

		public byte Role
		{
			get { return role; }
		}

		/// <summary>0 is offline, anything else online.</summary>
		public byte Status
		{
			get { return status; }
			set { status = value; }
		}

		public string Login
		{
			get { return login; }
		}

		/// <summary>
		/// The login, followed by the vendor in parentheses when several connections are open
		/// (the same suffix Account.ToString adds).
		/// </summary>
		public string FullLogin
		{
			get
			{
				string vendor = "";
				if (DataCache != null && DataCache.ParentMultiCache != null && !DataCache.ParentMultiCache.IsSingleConnection)
					vendor = "(" + DataCache.VendorName + ")";
				return login + vendor;
			}
		}

		public int ClientType
		{
			get { return clientType; }
		}

		public string GroupName
		{
			get { return groupName; }
		}

		public int GroupId
		{
			get { return groupId; }
		}

		/// <summary>Login of the dealer who locked this user; empty when not locked.</summary>
		public string LockedByLogin
		{
			get { return lockedByLogin; }
			set { lockedByLogin = value; }
		}

		public List<Account> Accounts
		{
			get { return accounts; }
		}

		/// <summary>The user's first account, or null when it has none.</summary>
		public Account Account
		{
			get { return accounts.Count > 0 ? accounts[0] : null; }
		}

		public string getRoleName()
		{
			switch (role)
			{
				case ROLE_TRADER:
					return Resources.getResource("Trader");
				case ROLE_DEALER:
					return Resources.getResource("Dealer");
				default:
					return Resources.getResource("Administrator");
			}
		}

		public event EventHandler Update
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add { updateHandler += value; }

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove { updateHandler -= value; }
		}

		/// <summary>Raises Update on the calling thread.</summary>
		public void OnUpdate()
		{
			if (updateHandler != null)
				updateHandler(this, EventArgs.Empty);
		}

		public override string ToString()
		{
			return FullLogin;
		}
	}
}
