/*
 * Hosts a chat control in a docked panel and routes its events to other screens. The constructor
 * calls jbInit, which builds the control on the messages manager of the application's shared data
 * cache and subscribes this panel to its events. Dropping account items or picking users in the
 * lookup dialog opens a chat for one user or a group chat for several. User actions open info,
 * lock, order or report screens. Account changes go both ways: changeAccount forwards the name to
 * the chat control, and the control's user change reaches the base panel's linking.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Drawing.Text;
using Crownwood.DotNetMagic.Common;
using Crownwood.DotNetMagic.Docking;
using Crownwood.DotNetMagic.Controls;
using com.bravoro.zendetro.gui;
using com.bravoro.zendetro.gui.panel;
using com.bravoro.zendetro.util;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.controls.element;

namespace com.bravoro.zendetro.controls.panels
{
	using NetTrader = com.bravoro.zendetro.gui.NetTrader;
	public class MessagesPanel : ApplicationPanelNew
	{
		// -----------------
		// Private Variables
		// -----------------
		ChatControl chatControl;

		public override void populate()
		{
		}

		public override string ToString()
		{
			return "MESSAGESPANEL";
		}

		#region Constructor / Initialization ..................
		/// <summary>
		/// Runs the base teardown first, then releases the chat control; the null check covers a
		/// control that jbInit never assigned.
		/// </summary>
		public override void destroy()
		{
			base.destroy();
			if (chatControl != null)
				chatControl.Destroy();
		}

		public MessagesPanel(BaseApplication app) : base(app)
		{
			Icon = Resources.getIcon("resources.panels.icons.messages.ico");
			this.jbInit();
			this.LinkingEnabled = true;
			this.VisName = Resources.getResource("Messages");
			this.EnableAdvancedTitleBar(false);
			this.MinimumSize = new Size(160, 120);
		}

		/// <summary>
		/// The setter forwards straight to the chat control, so it only works after the constructor
		/// has run jbInit.
		/// </summary>
		public Crownwood.DotNetMagic.Common.VisualStyle Style
		{
			set
			{

				chatControl.Style = value;
			}
		}


		public void jbInit()
		{
			// The messages manager comes from the static BaseApplication.App cache, not from the
			// app passed to the constructor.
			this.chatControl = new com.bravoro.zendetro.controls.element.ChatControl(BaseApplication.App.MultiDataCache.MessagesManager);
			this.chatControl.Dock = DockStyle.Fill;
			this.chatControl.OnShowSelectUser += new EventHandler(chat_OnShowSelectUser);
			this.chatControl.OnUserAction += new UserActionHandler(chat_OnUserAction);
			this.chatControl.OnUserChanged += new PinHandler(chat_OnUserChanged);
			this.chatControl.AllowDrop = true;
			this.chatControl.DragEnter += new DragEventHandler(chat_DragEnter);
            this.chatControl.DragDrop += new DragEventHandler(chat_DragDrop);
			this.Controls.Add(this.chatControl);
			this.chatControl.BorderStyle = BorderStyle.None;
		}

		/// <summary>
		/// The data may be an object array or a single string, which is wrapped as a one-element
		/// array. Only AccountItem entries count, so a dropped string gives no users and the drop
		/// is ignored. For example, three items with two accounts among them open one group chat
		/// for those two.
		/// </summary>
		private void chat_DragDrop(object sender, DragEventArgs e)
		{
			object[] items = null;
			if (e.Data.GetDataPresent(typeof(object[])))
				items = (object[])e.Data.GetData(typeof(object[]));
			else if (e.Data.GetDataPresent(typeof(string)))
				items = new object[]{e.Data.GetData(typeof(string))};
			if (items != null)
			{
				List<User> users = new List<User>();
				for (int c = 0; c < items.Length; c++)
				{
					if (items[c] is AccountItem)
						users.Add((items[c] as AccountItem).User);
				}
				if (users.Count == 0)
					return;
				if (users.Count == 1)
					chatControl.AddChat(users[0].Pin, true);
				else
					chatControl.AddGroupChat(users);
			}
		}

		/// <summary>
		/// Uses the same extraction as chat_DragDrop and shows Copy once any AccountItem is found.
		/// The cursor therefore signals a copy only when a drop would yield at least one user.
		/// </summary>
		private void chat_DragEnter(object sender, DragEventArgs e)
		{
			object[] items = null;
			if (e.Data.GetDataPresent(typeof(object[])))
				items = (object[])e.Data.GetData(typeof(object[]));
			else if (e.Data.GetDataPresent(typeof(string)))
				items = new object[]{e.Data.GetData(typeof(string))};
			if (items != null)
			{
				for (int c = 0; c < items.Length; c++)
				{
					if (items[c] is AccountItem)
					{
						e.Effect = DragDropEffects.Copy;
						return;
					}
				}
			}
			e.Effect = DragDropEffects.None;
		}

		/// <summary>
		/// Unknown logins and actions not listed in the switch do nothing.
		/// </summary>
		private void chat_OnUserAction(string accountLogin, UserActionType action)
		{
			User user = FApp.MultiDataCache.getUserById(accountLogin);
			if (user == null)
				return;
			switch (action)
			{
				case UserActionType.Info:
					// If the added panel is not an AccountPanel, the cast gives null and nothing
					// is shown.
					AccountPanel panel = TradePanel.TradePanelInstance.addGenInfoPanel(true, false) as AccountPanel;
					if (panel != null)
					{
						panel.changeAccount(user.FullLogin, false);
						WorkSpace ws = NetTrader.getInstance().ActiveWorkSpace;
						if (ws != null)
							ws.showPanel(panel, true);
					}
					break;
				case UserActionType.Lock:
					List<User> users = new List<User>();
					users.Add(user);
					new controls.screen.LockUsersScr(users).Show();
					break;
				case UserActionType.Order:
					ApplicationPanelNew panelOrder = TradePanel.TradePanelInstance.addNewOrderPanel(true, true);
					if (panelOrder == null) break;
					// The default symbol is set before the account. Composite order panels take
					// the short Login, while other panels take FullLogin.
					panelOrder.changeSymbol(Utils.defaultSymbol, true);
					if (panelOrder is IOrderCompositPanel)
						(panelOrder as IOrderCompositPanel).SetAccount(user.Login);
					else
						panelOrder.changeAccount(user.FullLogin, false);
					break;
				case UserActionType.Report:
                    com.bravoro.zendetro.controls.screen.GetReportScreen getReportScreen = new com.bravoro.zendetro.controls.screen.GetReportScreen(FApp.MultiDataCache);
					getReportScreen.SelectedUser = user.FullLogin;
					getReportScreen.Show();
					break;
			}
		}


		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			if (chatControl != null)
				chatControl.GetActiveControl().Focus();
		}

		private void chat_OnShowSelectUser(object sender, EventArgs e)
		{
			// The dialog returns comma-separated logins, or null if nothing was chosen. Empty
			// entries are dropped and unknown logins are skipped, so "a,,b" yields at most two
			// users.
			string logins = controls.screen.UsersLookupPanel.ShowScriptsLookupModal(null, true);
			if (logins != null)
			{
				List<User> users = new List<User>();
				string[] loginsA = logins.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
				foreach (string login in loginsA)
				{
					User user = FApp.MultiDataCache.getUserByLogin(login);
					if (user != null)
						users.Add(user);
				}
				if (users.Count == 0)
					return;
				if (users.Count == 1)
					chatControl.AddChat(users[0].Pin, true);
				else
					chatControl.AddGroupChat(users);
			}
		}

		/// <summary>
		/// Passes an incoming message straight to the chat control's new-message handler.
		/// </summary>
		public void ProceedMessage(MessageInfo message)
		{
			chatControl.manager_NewMessage(message);
		}

		#endregion

		public override void ReInitialize()
		{
		}

		public override void UpdateSettings(bool showLots)
		{
			base.UpdateSettings(showLots);
			if (chatControl != null)
				chatControl.UpdateSettings();
		}

		/// <summary>
		/// Returns early on a null or empty list or a null first user; later entries are not
		/// checked.
		/// </summary>
		public static void CreateChat(List<User> users)
		{
			if (users == null || users.Count == 0 || users[0] == null)
				return;
			MessagesPanel panel = TradePanel.TradePanelInstance.addMessagesPanel(true, true) as MessagesPanel;
			if (users.Count == 1)
				panel.chatControl.AddChat(users[0].Pin, true);
			else
				panel.chatControl.AddGroupChat(users);
		}

		public static void CreateChat()
		{
			TradePanel.TradePanelInstance.addMessagesPanel(true, true);
		}

		/// <summary>
		/// The base change runs first, then the name is passed to the chat control if it exists.
		/// </summary>
		public override void changeAccount(string newName, bool notifyLinkingPanels)
		{
			base.changeAccount(newName, notifyLinkingPanels);
			if (this.chatControl != null)
				chatControl.ChangeAccount(newName);
		}

		/// <summary>
		/// Calls the base method rather than this class's override, so the pin still notifies
		/// linked panels but is not sent back into the chat control that raised it.
		/// </summary>
		private void chat_OnUserChanged(string pin)
		{
			base.changeAccount(pin, true);
		}
	}
}
