/*
 * Runs the chat part of the messages panel: one tab per counterpart, a read-only history box, and
 * an input line with a send button. Each tab's Tag holds either a user's pin or a group key, and
 * most methods read the current chat through SelectedPin and branch with IsGroup. Messages from
 * the MessagesManager's NewMessage event are moved onto the UI thread, and each one either redraws
 * the history or marks its tab unread. ShowHistory redraws from the manager for single users and
 * from groupHistory for groups. Destroy detaches the two manager subscriptions that the
 * constructor makes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.util;
using Crownwood.DotNetMagic.Common;
using TabPage = Crownwood.DotNetMagic.Controls.TabPage;

namespace com.bravoro.zendetro.controls.element
{
	/// <summary>
	/// The chat of the messages panel: one ChatTabControl tab per counterpart (a user's pin, or a
	/// group of pins), the history of the selected chat and an input line. Text goes out and
	/// comes in through the MessagesManager.
	/// </summary>
	public class ChatControl : UserControl
	{
		/// <summary>
		/// Group keys are GroupPrefix plus the pins joined by commas, so users with pins 11 and 12
		/// give "group:11,12". Listing the same users in the other order gives a different key and
		/// a second tab.
		/// </summary>
		private const string GroupPrefix = "group:";

		/// <summary>
		/// May be null. Every use checks it, and without a manager nothing is sent and single-user
		/// histories stay empty.
		/// </summary>
		private readonly MessagesManager manager;
		private readonly ChatTabControl tabControl;
		private readonly RichTextBox historyBox;
		private readonly TextBox inputBox;
		private readonly Button sendButton;
		private readonly ContextMenuStrip userMenu;
		// Group chats: tab key -> the pins of the members.
		private readonly Dictionary<string, List<string>> groups = new Dictionary<string, List<string>>();
		// Group chats keep their own history (the manager does not store group messages).
		private readonly Dictionary<string, List<MessageInfo>> groupHistory = new Dictionary<string, List<MessageInfo>>();

		public event EventHandler OnShowSelectUser;
		public event UserActionHandler OnUserAction;
		public event PinHandler OnUserChanged;

		public ChatControl(MessagesManager manager)
		{
			this.manager = manager;

			tabControl = new ChatTabControl();
			tabControl.Dock = DockStyle.Top;
			tabControl.Height = 24;
			tabControl.OnNewChatClick += new EventHandler(tabControl_OnNewChatClick);
			tabControl.OnClosePageClick += new EventHandler(tabControl_OnClosePageClick);
			tabControl.OnShowInfoClick += new EventHandler(tabControl_OnShowInfoClick);
			tabControl.SelectionChanged += new Crownwood.DotNetMagic.Controls.SelectTabHandler(tabControl_SelectionChanged);

			historyBox = new RichTextBox();
			historyBox.Dock = DockStyle.Fill;
			historyBox.ReadOnly = true;
			historyBox.BackColor = SystemColors.Window;
			historyBox.BorderStyle = System.Windows.Forms.BorderStyle.None;

			Panel inputPanel = new Panel();
			inputPanel.Dock = DockStyle.Bottom;
			inputPanel.Height = 24;
			inputBox = new TextBox();
			inputBox.Dock = DockStyle.Fill;
			inputBox.KeyDown += new KeyEventHandler(inputBox_KeyDown);
			sendButton = new Button();
			sendButton.Dock = DockStyle.Right;
			sendButton.Width = 60;
			sendButton.Text = Resources.getResource("Send");
			sendButton.Click += new EventHandler(sendButton_Click);
			inputPanel.Controls.Add(inputBox);
			inputPanel.Controls.Add(sendButton);

			userMenu = new ContextMenuStrip();
			AddUserMenuItem("Information", UserActionType.Info);
			AddUserMenuItem("Lock", UserActionType.Lock);
			AddUserMenuItem("Report", UserActionType.Report);
			AddUserMenuItem("Order", UserActionType.Order);
			tabControl.ContextMenuStrip = userMenu;

			// Docked controls added later are laid out first. The tab strip therefore takes the
			// top and the input panel the bottom before the history box fills what is left, and
			// the same order lets the send button take the right edge of the input panel.
			Controls.Add(historyBox);
			Controls.Add(inputPanel);
			Controls.Add(tabControl);

			if (manager != null)
			{
				manager.NewMessage += new NewMessageHandler(manager_NewMessageEvent);
				manager.ClearMessageManager += new EventHandler(manager_ClearMessageManager);
				// A trader has one counterpart: the dealers' desk.
				if (manager.ConstIsTrader)
					AddChat("3", false);
			}
		}

		private void AddUserMenuItem(string text, UserActionType action)
		{
			ToolStripMenuItem item = new ToolStripMenuItem(Resources.getResource(text));
			// The pin is read at click time, so the action goes to whichever chat is selected
			// then, and group chats raise nothing.
			item.Click += delegate
			{
				string pin = SelectedPin;
				if (pin != null && !IsGroup(pin) && OnUserAction != null)
					OnUserAction(pin, action);
			};
			userMenu.Items.Add(item);
		}

		public void Destroy()
		{
			if (manager != null)
			{
				manager.NewMessage -= new NewMessageHandler(manager_NewMessageEvent);
				manager.ClearMessageManager -= new EventHandler(manager_ClearMessageManager);
			}
		}

		public VisualStyle Style
		{
			set { tabControl.Style = value; }
		}

		/// <summary>The pin (or group key) of the selected chat, null when there is none.</summary>
		public string SelectedPin
		{
			get { return tabControl.SelectedTab != null ? (string)tabControl.SelectedTab.Tag : null; }
		}

		public Control GetActiveControl()
		{
			return inputBox;
		}

		/// <summary>Opens (or finds) the chat with the user of this pin; activate selects it.</summary>
		public TabPage AddChat(string pin, bool activate)
		{
			// Looking the tab up first makes repeated calls for one pin return the same tab
			// instead of adding another.
			TabPage page = FindPage(pin);
			if (page == null)
			{
				page = new TabPage(TitleForPin(pin));
				page.Tag = pin;
				page.ImageIndex = 0;
				tabControl.TabPages.Add(page);
			}
			// Selecting the tab raises SelectionChanged, which redraws the history. Without
			// activate, the history is redrawn only when this is the only tab.
			if (activate)
				tabControl.SelectedTab = page;
			else if (tabControl.TabPages.Count == 1)
				ShowHistory();
			return page;
		}

		/// <summary>Opens one chat with all these users; what is sent there goes to each of them.</summary>
		public TabPage AddGroupChat(List<User> users)
		{
			List<string> pins = new List<string>();
			List<string> names = new List<string>();
			foreach (User user in users)
			{
				pins.Add(user.Pin);
				names.Add(user.Login);
			}
			string key = GroupPrefix + string.Join(",", pins.ToArray());
			TabPage page = FindPage(key);
			if (page == null)
			{
				// The member list and an empty history are created only along with a new tab, so
				// reopening an open group keeps its messages.
				groups[key] = pins;
				groupHistory[key] = new List<MessageInfo>();
				page = new TabPage(string.Join(", ", names.ToArray()));
				page.Tag = key;
				// 6: the group tab keeps its own tool tip (the member list).
				page.ImageIndex = 6;
				page.ToolTip = string.Join(", ", names.ToArray());
				tabControl.TabPages.Add(page);
			}
			tabControl.SelectedTab = page;
			return page;
		}

		/// <summary>A message from the manager: shown in its chat, which is opened if needed.</summary>
		public void manager_NewMessage(MessageInfo message)
		{
			if (InvokeRequired)
			{
				// A call from another thread is posted to the UI thread and the current call
				// returns, so the code below runs on the control's thread.
				BeginInvoke(new Action<MessageInfo>(manager_NewMessage), message);
				return;
			}
			// A trader's messages all go to the dealer tab "3", whatever pin the message carries.
			string pin = manager != null && manager.ConstIsTrader ? "3" : message.Pin;
			if (pin == null)
				return;
			if (IsGroup(pin))
			{
				// A group message whose group is no longer open is dropped, so such a message does
				// not reopen a group tab.
				if (!groupHistory.ContainsKey(pin))
					return;
				groupHistory[pin].Add(message);
			}
			// A message for a user with no tab opens one, which is selected only if it is the
			// first tab.
			TabPage page = FindPage(pin) ?? AddChat(pin, tabControl.TabPages.Count == 0);
			// The chat on display is redrawn in full. On another tab only an incoming message sets
			// the unread icon, and an outgoing one changes nothing on screen.
			if (page == tabControl.SelectedTab)
				ShowHistory();
			else if (message.MessageType == MessageInfoType.In)
				// 2: unread messages wait on this tab.
				page.ImageIndex = 2;
		}

		public void UpdateSettings()
		{
			foreach (TabPage page in tabControl.TabPages)
			{
				string pin = (string)page.Tag;
				if (!IsGroup(pin))
					page.Title = TitleForPin(pin);
			}
			ShowHistory();
		}

		/// <summary>Selects the chat with the user of this account (login, full login or pin).</summary>
		public void ChangeAccount(string name)
		{
			MultiDataCache cache = BaseApplication.App != null ? BaseApplication.App.MultiDataCache : null;
			User user = null;
			// The name is tried as a user id and then as a login. An unknown user, or one without
			// an open tab, changes nothing.
			if (cache != null)
				user = cache.getUserById(name) ?? cache.getUserByLogin(name);
			if (user == null)
				return;
			TabPage page = FindPage(user.Pin);
			if (page != null)
				tabControl.SelectedTab = page;
		}

		private void manager_NewMessageEvent(object sender)
		{
			// NewMessage passes the MessageInfo as its sender, and any other sender is ignored.
			MessageInfo info = sender as MessageInfo;
			if (info != null)
				manager_NewMessage(info);
		}

		private void manager_ClearMessageManager(object sender, EventArgs e)
		{
			if (InvokeRequired)
			{
				BeginInvoke(new EventHandler(manager_ClearMessageManager), sender, e);
				return;
			}
			ShowHistory();
		}

		private void Send()
		{
			string text = inputBox.Text.Trim();
			string pin = SelectedPin;
			// Blank text, no selected chat or no manager sends nothing and leaves the text in the
			// box.
			if (text.Length == 0 || pin == null || manager == null)
				return;
			if (IsGroup(pin))
				manager.SendGroupMessage(pin, text, groups[pin]);
			else
				manager.SendMessage(pin, text);
			inputBox.Clear();
		}

		private void inputBox_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Enter)
			{
				Send();
				// SuppressKeyPress stops the Enter key from also reaching the text box as a key
				// press.
				e.Handled = e.SuppressKeyPress = true;
			}
		}

		private void sendButton_Click(object sender, EventArgs e)
		{
			Send();
		}

		private void tabControl_OnNewChatClick(object sender, EventArgs e)
		{
			if (OnShowSelectUser != null)
				OnShowSelectUser(this, e);
		}

		private void tabControl_OnClosePageClick(object sender, EventArgs e)
		{
			// The selected tab is the one closed. Removing a non-group key from the group
			// dictionaries does nothing.
			TabPage page = tabControl.SelectedTab;
			if (page == null)
				return;
			string key = (string)page.Tag;
			groups.Remove(key);
			groupHistory.Remove(key);
			tabControl.TabPages.Remove(page);
			ShowHistory();
		}

		private void tabControl_OnShowInfoClick(object sender, EventArgs e)
		{
			string pin = SelectedPin;
			if (pin != null && !IsGroup(pin) && OnUserAction != null)
				OnUserAction(pin, UserActionType.Info);
		}

		private void tabControl_SelectionChanged(Crownwood.DotNetMagic.Controls.TabControl sender, TabPage oldPage, TabPage newPage)
		{
			// Opening a tab clears its unread icon, while group tabs keep image 6.
			if (newPage != null && newPage.ImageIndex == 2)
				newPage.ImageIndex = 0;
			ShowHistory();
			string pin = SelectedPin;
			if (pin != null && !IsGroup(pin) && OnUserChanged != null)
				OnUserChanged(pin);
		}

		/// <summary>Fills the history box with the selected chat's messages.</summary>
		private void ShowHistory()
		{
			historyBox.Clear();
			string pin = SelectedPin;
			if (pin == null)
				return;
			// Single-user history is fetched from the manager on each redraw, and group history
			// comes from the local list.
			List<MessageInfo> history = IsGroup(pin)
				? groupHistory[pin]
				: (manager != null ? manager.GetHistoryForUser(pin) : null);
			if (history == null)
				return;
			foreach (MessageInfo info in history)
			{
				// The caret is moved to the end before each color change, so the color applies to
				// the text appended next. An outgoing "hi" at 14:05:09 shows a blue "[14:05:09] "
				// followed by "hi" in the normal color.
				historyBox.SelectionStart = historyBox.TextLength;
				historyBox.SelectionColor = info.MessageType == MessageInfoType.Out ? Color.Blue : Color.DarkRed;
				historyBox.AppendText("[" + info.Time.ToString("HH:mm:ss") + "] ");
				historyBox.SelectionColor = ForeColor;
				historyBox.AppendText(info.Text + Environment.NewLine);
			}
			historyBox.ScrollToCaret();
		}

		private TabPage FindPage(string pin)
		{
			foreach (TabPage page in tabControl.TabPages)
				if ((string)page.Tag == pin)
					return page;
			return null;
		}

		private static bool IsGroup(string pin)
		{
			return pin.StartsWith(GroupPrefix);
		}

		private static string TitleForPin(string pin)
		{
			// The dealer pin "3" and "all" get fixed names. Any other pin shows the user's login
			// from the cache, or the pin itself if the user is not found.
			if (pin == "3")
				return Resources.getResource("Dealer");
			if (pin == "all")
				return Resources.getResource("All");
			MultiDataCache cache = BaseApplication.App != null ? BaseApplication.App.MultiDataCache : null;
			User user = cache != null ? cache.getUserById(pin) : null;
			return user != null ? user.Login : pin;
		}
	}
}
