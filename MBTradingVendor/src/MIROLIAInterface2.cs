/*
 * Wraps a quote message processor behind the vendor base class. The constructor creates the
 * processor, registers this object as its listener and passes its disconnects on to onDisconnect.
 * Connect maps the quote settings onto the processor's own keys and connects the processor before
 * the base. Subscription calls go only to the processor, while listener and disconnect calls go to
 * it and then to the base.
 */
using System.Collections;
using CommonLib;
using com.bravoro.zendetro;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.util;
using DalriRia.Structs;

namespace DalriRia
{
	public class MiroliaInterface2 : MiroliaComVendor
	{
		private MIROLIAMsgProcessor m_msg = null;
		
		public MiroliaInterface2(string name)
			: base(name)
		{
			m_msg = new MIROLIAMsgProcessor("QUOTES::" + name);
			m_msg.Mode = 1;
			m_msg.AddListener(this);
			// A lost quote stream is told to the connection, which listens to this vendor.
			m_msg.OnDisconnect += delegate { if (onDisconnect != null) onDisconnect(this); };
		}


		public override void  Dispose()
		{
			// The vendor hands this object out again at the next login, so the quote processor,
			// whose thread starts only in its constructor, is disconnected, not disposed.
			m_msg.Disconnect();
			base.Dispose();
		}

		public override bool Connect(Hashtable paramTable)
		{
			// Each quote setting may arrive as a DynProperty, whose Value is cast to string, or as
			// any other object, whose ToString is used; a missing key leaves an empty string.
			Hashtable hashNew = new Hashtable();
			string s = "";
			object obj = paramTable["quoteAddress"];
			if (obj is DynProperty)
			{
				s = (string)((DynProperty)obj).Value;
			}
			else if (obj != null)
			{
				s = obj.ToString();
			}
			hashNew["address"] = s;
			
			s = "";
			obj = paramTable["quoteLogin"];
			if (obj is DynProperty)
			{
				s = (string)((DynProperty)obj).Value;
			}
			else if (obj != null)
			{
				s = obj.ToString();
			}
			// A blank or missing quote login falls back to the general user entry, and a set one
			// is trimmed, so " abc " becomes "abc"; password and encryptPass follow the same rule.
			hashNew["user"] = ((s != null) && (s.Trim() != "")) ? s.Trim() : paramTable["user"];

			s = "";
			obj = paramTable["quotePassword"];
			if (obj is DynProperty)
			{
				s = (string)((DynProperty)obj).Value;
			}
			else if (obj != null)
			{
				s = obj.ToString();
			}
			hashNew["password"] = ((s != null) && (s.Trim() != "")) ? s.Trim() : paramTable["password"];

			s = "";
			obj = paramTable["quoteEncryptPass"];
			if (obj is DynProperty)
			{
				s = (string)((DynProperty)obj).Value;
			}
			else if (obj != null)
			{
				s = obj.ToString();
			}
			hashNew["encryptPass"] = ((s != null)&& (s.Trim() != "")) ? s.Trim() : paramTable["encryptPass"];

			bool result = m_msg.Connect(hashNew);
			// The permission server's refusal is written into hashNew; the connection reads it from its own table.
			paramTable["failReason"] = hashNew["failReason"];

			// base.Connect runs only when the processor connected, because && short-circuits.
			return result && base.Connect(paramTable);
		}

		public override void Disconnect()
		{
			m_msg.Disconnect();
			base.Disconnect();
		}

		protected override void Advise(IMiroliaQuotesNotify pNoitfy, string ticker, int serviceFlags)
		{
			m_msg.Subscribe(ticker, new object[] { serviceFlags });
		}

		protected override void AdviseGroup(IMiroliaQuotesNotify pNoitfy, string[] ticker, int[] serviceFlags)
		{
			m_msg.SubscribeGroup(ticker, new object[] { serviceFlags });
		}

		protected override void Unadvise(IMiroliaQuotesNotify pNoitfy, string ticker, int serviceFlags)
		{
			m_msg.Unsubscribe(ticker, new object[] { serviceFlags });
		}

		protected override void UnadviseGroup(IMiroliaQuotesNotify pNoitfy, string[] ticker, int[] serviceFlags)
		{
			m_msg.UnSubscribeGroup(ticker, new object[] { serviceFlags });
		}

		protected override void UnadviseAll()
		{
		}

		/// <summary>
		/// Listeners are registered on both the processor and the base so they receive messages
		/// from each; RemoveListener mirrors this.
		/// </summary>
		public override void  AddListener(IMessageListener listener)
		{
			m_msg.AddListener(listener);
			base.AddListener(listener);
		}

		public override void  RemoveListener(IMessageListener listener)
		{
			m_msg.RemoveListener(listener);
			base.RemoveListener(listener);
		}

		public override void CheckUser(Hashtable pTable)
		{
			// Missing user or password entries default to the processor's own, so a table without
			// them matches. On a match the result is built from the processor's account and route
			// text plus the serialized rules; otherwise the base decides.
			string login = pTable.ContainsKey("user") ? pTable["user"].ToString() : m_msg.GetLogin;
			string pass = pTable.ContainsKey("password") ? pTable["password"].ToString() : m_msg.GetPassword;

			if (m_msg.GetLogin == login && m_msg.GetPassword == pass)
			{
				string user = m_msg.Accounts;
				string route = m_msg.Routes;
				string result = user + route
 + "<instruments></instruments><rules>"
 +
				                GetInitRulesSerialized()
 + "</rules><reports></reports>";
				pTable["resultString"] = result;
				return;
			}
			base.CheckUser(pTable);
		}

	}
}
