/*
 * Shows the given users in a two-column list, with each user's text and the login that locked
 * them. Lock or Unlock turns the selected rows into requests, or every row when nothing is
 * selected. Send groups those users by data cache, so each cache gets one message that names that
 * cache's own logged-in user as locker. The window then closes. Users with no cache are dropped
 * without notice, and so are caches whose login user or order stream is missing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.controls.screen
{
	/// <summary>
	/// Locks or unlocks users for the current login: lists the users with who locked them and sends
	/// LOCK_USER / UNLOCK_USER (locker and user list) to each user's order stream.
	/// </summary>
	public class LockUsersScr : Form
	{
		private readonly List<User> users;
		private readonly ListView list = new ListView();

		public LockUsersScr(List<User> users)
		{
			this.users = users;
			Text = Resources.getResource("client.popup.lock");
			StartPosition = FormStartPosition.CenterScreen;
			ClientSize = new Size(360, 240);

			list.View = View.Details;
			list.FullRowSelect = true;
			list.Dock = DockStyle.Fill;
			list.Columns.Add(Resources.getResource("User name"), 180);
			list.Columns.Add(Resources.getResource("client.locked_by"), 150);
			foreach (User u in users)
			{
				if (u == null)
					continue;
				// A user who was never locked shows an empty second cell. Null entries were
				// skipped above, so every Tag holds a real User, and Targets casts it back without
				// a check.
				ListViewItem item = new ListViewItem(new string[] { u.ToString(), u.LockedByLogin ?? "" });
				item.Tag = u;
				list.Items.Add(item);
			}

			FlowLayoutPanel buttons = new FlowLayoutPanel();
			buttons.Dock = DockStyle.Bottom;
			buttons.Height = 34;
			buttons.FlowDirection = FlowDirection.RightToLeft;
			Button close = new Button();
			close.Text = Resources.getResource("Close");
			close.Click += delegate(object s, EventArgs e) { Close(); };
			Button unlock = new Button();
			unlock.Text = Resources.getResource("client.popup.unlock");
			unlock.Click += delegate(object s, EventArgs e) { Send("UNLOCK_USER"); };
			Button lockButton = new Button();
			lockButton.Text = Resources.getResource("client.popup.lock");
			lockButton.Click += delegate(object s, EventArgs e) { Send("LOCK_USER"); };
			// With right-to-left flow the first control added sits at the far right, so from left
			// to right the buttons read Lock, Unlock, Close.
			buttons.Controls.AddRange(new Control[] { close, unlock, lockButton });

			// WinForms docks later-added controls first, so the bottom button strip takes its
			// height before the list fills the rest.
			Controls.Add(list);
			Controls.Add(buttons);
		}

		/// <summary>The users the request is for: the selected ones, or all listed.</summary>
		private List<User> Targets()
		{
			List<User> res = new List<User>();
			// Example: with two of five rows selected, only those two users are targeted; with
			// none selected, all five are.
			foreach (ListViewItem item in (list.SelectedItems.Count > 0 ? (IEnumerable)list.SelectedItems : list.Items))
				res.Add((User)item.Tag);
			return res;
		}

		/// <summary>One request per data cache, sent by the cache's own login as locker.</summary>
		private void Send(string msgId)
		{
			// Example: targets in caches A, A and B give two requests, one to A with two users and
			// one to B with one.
			Dictionary<BaseDataCache, List<User>> byCache = new Dictionary<BaseDataCache, List<User>>();
			foreach (User u in Targets())
			{
				if (u.DataCache == null)
					continue;
				if (!byCache.ContainsKey(u.DataCache))
					byCache[u.DataCache] = new List<User>();
				byCache[u.DataCache].Add(u);
			}
			foreach (KeyValuePair<BaseDataCache, List<User>> entry in byCache)
			{
				// The locker is looked up in the same cache as its users, by that cache's login.
				// If it is not found, that cache's users get no request.
				User locker = entry.Key.getUserByLogin(entry.Key.Login);
				if (locker == null || entry.Key.OrderStream == null)
					continue;
				Hashtable state = new Hashtable();
				state["msgId"] = msgId;
				state["locker"] = locker;
				state["userList"] = entry.Value;
				entry.Key.OrderStream.SendMessageToVendor(state);
			}
			// The window closes even when no request was sent at all.
			Close();
		}
	}
}
