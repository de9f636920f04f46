/*
 * Builds the main window's status bar from fixed panels (message, filler, news, quotes, account
 * summary, traffic, date/time) and from connection panels that are added at runtime. Panels that
 * need periodic refresh sit in tickerList, and Tick calls each of them. A context menu toggles
 * panel visibility through SetPanelVisible, picks the summary columns and the date/time mode, and,
 * for admins, changes the active account. The xmlSettings property saves and restores each panel's
 * visibility and the summary columns. SetConnectPanels rebuilds the connection panels next to the
 * summary panel and keeps tickerList in step.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Controls;
using System.Xml;
using System.Drawing;

namespace com.bravoro.zendetro.gui.element
{
	public class MainStatusBar : StatusBarControl
	{
		#region Fields

		private StatusPanel messagePanel;
		private NewsTape newsPanel;
		private InstrumentTape instrumentsPanel;
		private SummaryInfoStatusPanel summaryInfoPanel;
		private DateTimePanel timePanel;
		private MessageCountStatusPanel trafficPanel;
		/// <summary>
		/// Hidden filler panel; UpdateSpacePanelVisible shows it to take the spare width when
		/// neither news nor quotes is visible.
		/// </summary>
		private StatusPanel spacePanel;
		private com.bravoro.zendetro.controls.element.CustomToolStrip2 statusContextMenu;
		/// <summary>
		/// Submenus for summary columns and time mode; each is shown only while its panel is
		/// visible.
		/// </summary>
		private ToolStripMenuItem summaryItem;
		private ToolStripMenuItem timeItem;
		private ToolStripMenuItem changeUserItem;
		/// <summary>
		/// Separator above the change-user item; shown only for admins when a submenu is visible.
		/// </summary>
		private ToolStripSeparator separator9;
		
		#endregion

		/// <summary>
		/// Add or remove the ConnectStatus panel
		/// </summary>
		/// <param name="connList"></param>
		public void SetConnectPanels(com.bravoro.zendetro.commons.connection.ConnectionList connList)
		{
			// First removes every existing connection panel from both the panel list and
			// tickerList. The index advances only when nothing is removed, because RemoveAt shifts
			// the following panels down.
			int i = 0;
			while (i < StatusPanels.Count)
			{
				ConnectStatusPanel panel = StatusPanels[i] as ConnectStatusPanel;
				if (panel != null)
				{
					StatusPanels.RemoveAt(i);
					tickerList.Remove(panel);
				}
				else
				{
					i++;
				}
			}
			if (connList != null)
			{
				// If the summary panel is not in the list, IndexOf gives -1 and the new panels are
				// inserted at position 0.
				int index = StatusPanels.IndexOf(summaryInfoPanel);
				// Each panel is inserted at the same spot just after the summary panel, so going
				// backwards keeps the connection order. Example: for A,B, B is inserted first,
				// then A is inserted before it, giving A,B.
				for (int k = connList.ActiveConnection.Count - 1; k >= 0; k--)
				{
					ConnectStatusPanel connectStatusPanel = new ConnectStatusPanel(connList.ActiveConnection[k], BaseApplication.App.MultiDataCache);

					tickerList.Add(connectStatusPanel);
					StatusPanels.Insert(index + 1, connectStatusPanel);
					connectStatusPanel.MouseClick += new MouseEventHandler(OnConnectPanelMouseClick);
					// Starts at a fixed 30 px width, then sizes to its contents.
					connectStatusPanel.Width = 30;
					connectStatusPanel.AutoSize = false;
			        connectStatusPanel.AutoSizing = StatusBarPanelAutoSize.Contents;
				}
			}
		}

		/// <summary>
		/// A left click runs the disconnect menu action, but only when the login screen type is 2;
		/// any other button opens the panel's own context menu.
		/// </summary>
		private void OnConnectPanelMouseClick(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				if (com.bravoro.zendetro.util.Const.getLoginScreenType() == 2)
				{
					com.bravoro.zendetro.gui.NetTrader.getInstance().menuFile_disconnect_Click(null, null);
				}
			}
			else
			{
				ConnectStatusPanel panel = (ConnectStatusPanel)sender;
				panel.ShowContextMenu();
			}
		}
		
        #region Initialnie-init

		/// <summary>
		/// Any exception while building is caught and ignored, so fields after the failing step
		/// keep their defaults.
		/// </summary>
		public MainStatusBar()
		{
			try
			{
                base.SizingGrip = true;
                
				spacePanel = new StatusPanel();

				spacePanel.AutoSizing = StatusBarPanelAutoSize.Spring;
				spacePanel.Text = "";
				spacePanel.Visible = false;
				
				messagePanel = new StatusPanel();
                messagePanel.AutoSizing = StatusBarPanelAutoSize.Contents;
                messagePanel.Alignment = StringAlignment.Near;
                messagePanel.Text = "";
                messagePanel.Width = 200;
				messagePanel.AutoSizeMode = AutoSizeMode.GrowOnly;
				messagePanel.Font = new Font("Microsoft Sans Serif", 11, GraphicsUnit.Pixel);
				

				newsPanel = new NewsTape();
                newsPanel.AutoSizing = StatusBarPanelAutoSize.Spring;
                newsPanel.Alignment = StringAlignment.Near;
				newsPanel.Font = new Font("Microsoft Sans Serif", 11, GraphicsUnit.Pixel);
										
				instrumentsPanel = new InstrumentTape();                
                instrumentsPanel.AutoSizing = StatusBarPanelAutoSize.Spring;
                instrumentsPanel.Alignment = StringAlignment.Near;

				summaryInfoPanel = new SummaryInfoStatusPanel();
                summaryInfoPanel.AutoSizing = StatusBarPanelAutoSize.Contents;
                summaryInfoPanel.Alignment = StringAlignment.Near;
			    summaryInfoPanel	.Font = new Font("Microsoft Sans Serif", 11, GraphicsUnit.Pixel);

				
				timePanel = new DateTimePanel(BaseApplication.App.MultiDataCache, 
                    BaseApplication.App.ConnectionList, BaseApplication.App.Settings);
                timePanel.Alignment = StringAlignment.Center;
                timePanel.AutoSizing = StatusBarPanelAutoSize.None;
                timePanel.RequestedWidth = 100;		
                
                timePanel.Visible = false;
                timePanel.Font = new Font("Microsoft Sans Serif", 11, GraphicsUnit.Pixel);
																
				trafficPanel = new MessageCountStatusPanel(BaseApplication.App);
                trafficPanel.Alignment = StringAlignment.Center;
                trafficPanel.AutoSizing = StatusBarPanelAutoSize.None;
                trafficPanel.RequestedWidth = 100;
				trafficPanel.Text = "Offline";
				trafficPanel.Font = new Font("Microsoft Sans Serif", 11, GraphicsUnit.Pixel);
				

				// Panel order as shown from left to right; SetConnectPanels inserts connection
				// panels right after summaryInfoPanel, between it and the traffic panel.
				this.StatusPanels.AddRange(
					new StatusPanel[] { 
					  messagePanel, 
					  spacePanel, 
                      newsPanel, 
                      instrumentsPanel, 
                      summaryInfoPanel,
                      trafficPanel,
                      timePanel 
					  });

				// The menu is built after the panels exist, because CreateContextMenu sets up the
				// summary and time submenus that SetPanelVisible later shows and hides.
				CreateContextMenu();
				
				//add data update tickers
               tickerList.Add(summaryInfoPanel);
                tickerList.Add(timePanel);
				tickerList.Add(trafficPanel);
				
				instrumentsPanel.IstrumentDoubleClick += new InstrumentTape.InstrumentClickHandler(OnPopUpInstrumentPanel);
				newsPanel.NewsDoubleClick += new NewsTape.NewsClickHandler(OnPopupNewsDetail);
			}
			catch (Exception)
			{

			}
		}

		private void OnPopupNewsDetail(com.bravoro.zendetro.cache.News rderEntryBase)
		{
			if (rderEntryBase != null)
			{
				com.bravoro.zendetro.controls.panels.NewsPanel.getNewsContent(rderEntryBase);
			}
		}

        private void OnPopUpInstrumentPanel(com.bravoro.zendetro.cache.IInstrument rderEntryBase)
        {
			if (rderEntryBase != null)
                com.bravoro.zendetro.controls.panels.TradePanel.TradePanelInstance.addChart(
					rderEntryBase.Name, true, true);
		}
                
		/// <summary>
		/// Toggles the named panel and returns its new visibility, which MessagePanelMenu_Click
		/// uses as the menu check state; an unknown name changes nothing and returns false.
		/// </summary>
		public bool SetPanelVisible(string panelName)
		{
			switch (panelName)
			{
				case "message":
					messagePanel.Visible = !messagePanel.Visible;
                    UpdateSpacePanelVisible();
                    return messagePanel.Visible;
				case "news":
					newsPanel.Visible = !newsPanel.Visible;
					// The news subscription follows visibility, so a hidden news tape stops being
					// subscribed.
					newsPanel.Subscribed = newsPanel.Visible;
					UpdateSpacePanelVisible();
                    return newsPanel.Visible;
				case "summary":
					summaryInfoPanel.Visible = !summaryInfoPanel.Visible;
                    summaryItem.Visible = summaryInfoPanel.Visible;
					if (summaryInfoPanel.Visible)
					{
						if (!tickerList.Contains(summaryInfoPanel))
							tickerList.Add(summaryInfoPanel);
					}
					else
					{
						if (tickerList.Contains(summaryInfoPanel))
							tickerList.Remove(summaryInfoPanel);
					}
					UpdateSpacePanelVisible();
                    return summaryInfoPanel.Visible;
				case "instrument":
					instrumentsPanel.Visible = !instrumentsPanel.Visible;
					
					// Toggling quotes also brings the summary ticker's membership back in line
					// with the summary panel's visibility.
					if (summaryInfoPanel.Visible)
					{
						if (!tickerList.Contains(summaryInfoPanel))
						    tickerList.Add(summaryInfoPanel);
					}
					else
					{
						if (tickerList.Contains(summaryInfoPanel))
							tickerList.Remove(summaryInfoPanel);
					}
					UpdateSpacePanelVisible();
                    return instrumentsPanel.Visible;
				case "connection":
					trafficPanel.Visible = !trafficPanel.Visible;
                    UpdateSpacePanelVisible();
                    return trafficPanel.Visible;
                case "time":
                    timePanel.Visible = !timePanel.Visible;
                    timeItem.Visible = timePanel.Visible;
					UpdateSpacePanelVisible();
                    return timePanel.Visible;
			}
			return false;
		}
		
		/// <summary>
		/// The filler is shown only when the time or traffic panel is visible and both the news and
		/// quotes panels are hidden; in every other case it is hidden. Example: with only traffic
		/// visible, the filler takes the spare width.
		/// </summary>
		private void UpdateSpacePanelVisible()
		{
			if (timePanel.Visible || trafficPanel.Visible)
			{
			    if (!NewsPanel.Visible && !instrumentsPanel.Visible)
				{
					if (!spacePanel.Visible)
					    spacePanel	.Visible = true;
					return;
				}
				else
				{
					spacePanel.Visible = false;
				}
			}
			else
			{
				spacePanel.Visible = false;
			}
		}
		#endregion

		#region xml
                
		/// <summary>
		/// Builds a StatusBar element with one child per fixed panel and a Visible attribute from
		/// bool.ToString ("True" or "False"). Summary columns are written with a semicolon after
		/// each entry, so [2,5] becomes "2;5;". The time mode is written as its enum integer. If an
		/// exception occurs, the element built so far is returned.
		/// </summary>
		public virtual XmlElement xmlSettings
		{
			get
			{
				XmlElement e = com.bravoro.zendetro.util.XmlSaverLoader.XMLCreator.CreateElement("StatusBar");
				try
				{
					XmlElement element;

					element = com.bravoro.zendetro.util.XmlSaverLoader.XMLCreator.CreateElement("MessagePanel");
					element.SetAttribute("Visible", messagePanel.Visible.ToString());
					e.AppendChild(element);

					element = com.bravoro.zendetro.util.XmlSaverLoader.XMLCreator.CreateElement("NewsPanel");
					element.SetAttribute("Visible", newsPanel.Visible.ToString());
					e.AppendChild(element);

					element = com.bravoro.zendetro.util.XmlSaverLoader.XMLCreator.CreateElement("SummaryPanel");
					element.SetAttribute("Visible", summaryInfoPanel.Visible.ToString());
					string s = "";
					for (int q = 0; q < summaryInfoPanel.showingNumber.Count; q++)
					{
						s += summaryInfoPanel.showingNumber[q] + ";";
					}
					element.SetAttribute("ShowingNumber", s);
					e.AppendChild(element);

					element = com.bravoro.zendetro.util.XmlSaverLoader.XMLCreator.CreateElement("InstrumentsPanel");
					element.SetAttribute("Visible", instrumentsPanel.Visible.ToString());
					e.AppendChild(element);

					element = com.bravoro.zendetro.util.XmlSaverLoader.XMLCreator.CreateElement("ConnectionPanel");
					element.SetAttribute("Visible", trafficPanel.Visible.ToString());
					e.AppendChild(element);

                    element = com.bravoro.zendetro.util.XmlSaverLoader.XMLCreator.CreateElement("TimePanel");
                    element.SetAttribute("Visible", timePanel.Visible.ToString());
                    element.SetAttribute("Mode", ((int)timePanel.type).ToString());
                    e.AppendChild(element);
					
				}
				catch (Exception)
				{
					
				}
				return e;
			}
			// Reads child elements by name and ignores unknown ones; the first exception stops
			// processing of any remaining children without reporting it.
			set
			{
				try
				{
					if (value == null)
						return;

					StatusPanel panel = null;
					for (int i = 0; i < value.ChildNodes.Count; i++)
					{
						switch (value.ChildNodes[i].Name)
						{
							case "MessagePanel":
								panel = messagePanel;
								break;
							case "NewsPanel":
								panel = newsPanel;
								break;
							case "InstrumentsPanel":
								panel = instrumentsPanel;
								break;
							case "SummaryPanel":
								panel = summaryInfoPanel;
								if (value.ChildNodes[i].Attributes["ShowingNumber"] != null)
								{
                                    // RemoveEmptyEntries drops the empty piece after the trailing
                                    // semicolon; each remaining piece must parse as an int.
                                    string[] strs = value.ChildNodes[i].Attributes["ShowingNumber"].Value.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                                    summaryInfoPanel.showingNumber.Clear();
									for(int f=0; f<strs.Length;f++)
                                       summaryInfoPanel.showingNumber.Add(int.Parse(strs[f]));
								}
								break;
							case "ConnectionPanel":
								panel = trafficPanel;
								break;
                            case "TimePanel":
                                panel = timePanel;
                                break;
							default:
								panel = null;
								break;
						}
						if (panel != null)
						{
							// Every recognised child needs a Visible attribute that bool.Parse
							// accepts; otherwise the catch ends the loop.
							panel.Visible = bool.Parse(value.ChildNodes[i].Attributes["Visible"].Value);
						}
					}
				}
				catch (Exception)
				{
				}
			}
		}
		
		#endregion

		#region context menu

		/// <summary>
		/// The first six items must stay in this order, because the Opening handler reads Items[0]
		/// to Items[5] by position. Their Tag strings must match the cases in SetPanelVisible.
		/// </summary>
		private void CreateContextMenu()
		{
			statusContextMenu = new com.bravoro.zendetro.controls.element.CustomToolStrip2();

			ToolStripMenuItem menu = new ToolStripMenuItem();
			menu.Tag = "message";
			menu.Text = "Messages";
			menu.Click += new EventHandler(MessagePanelMenu_Click);
			this.statusContextMenu.Items.Add(menu);

			menu = new ToolStripMenuItem();
			menu.Tag = "news";
			menu.Text = "News";
			menu.Click += new EventHandler(MessagePanelMenu_Click);
			this.statusContextMenu.Items.Add(menu);

			menu = new ToolStripMenuItem();
			menu.Tag = "instrument";
			menu.Text = "Quotes";
			menu.Click += new EventHandler(MessagePanelMenu_Click);
			this.statusContextMenu.Items.Add(menu);

			menu = new ToolStripMenuItem();
			menu.Tag = "summary";
			menu.Text = "Account Summary";
			menu.Click += new EventHandler(MessagePanelMenu_Click);
			this.statusContextMenu.Items.Add(menu);

			menu = new ToolStripMenuItem();
			menu.Tag = "connection";
            menu.Text = "Connection Status";
			menu.Click += new EventHandler(MessagePanelMenu_Click);
			this.statusContextMenu.Items.Add(menu);

            menu = new ToolStripMenuItem();
            menu.Tag = "time";
            menu.Text = "Date/Time";
            menu.Click += new EventHandler(MessagePanelMenu_Click);
            this.statusContextMenu.Items.Add(menu);

            this.statusContextMenu.Items.Add(new ToolStripSeparator());

            this.ContextMenuStrip = statusContextMenu;
			
			statusContextMenu.Opening += new System.ComponentModel.CancelEventHandler(statusContextMenu_Opening);

            // A temporary AccountItem built with nulls is used only to read column parameters;
            // each non-hidden column becomes a submenu item tagged with its column index.
            summaryItem = new ToolStripMenuItem("Account Summary");
            this.statusContextMenu.Items.Add(summaryItem);
            com.bravoro.zendetro.cache.AccountItem item = 
                new com.bravoro.zendetro.cache.AccountItem(null, null);
            ColumnParams tempcol = null;
            for (int i = 0; i < item.ColumnCount(null); i++)
            {
                tempcol = item.GetColumnParams(i, null);
                if (tempcol.Hidden)
                    continue;
                ToolStripMenuItem columnItem = new ToolStripMenuItem(tempcol.Label);
                columnItem.Tag = i;
                summaryItem.DropDownItems.Add(columnItem);
            }
            summaryItem.DropDownItemClicked += new ToolStripItemClickedEventHandler(OnSummaryItemClicked);
            summaryItem.DropDownOpening += new EventHandler(OnSummaryitemOpen);

            // Each time-mode item is tagged with its DateTimePanelType; clicks go to the
            // MessagePanelMenu_Click overload that takes ToolStripItemClickedEventArgs.
            timeItem = new ToolStripMenuItem("Date/Time");
            this.statusContextMenu.Items.Add(timeItem);
            ToolStripMenuItem itemxx = new ToolStripMenuItem("Time");
            itemxx.Tag = DateTimePanel.DateTimePanelType.Time;
            timeItem.DropDownItems.Add(itemxx);
            itemxx = new ToolStripMenuItem("Date");
            itemxx.Tag = DateTimePanel.DateTimePanelType.Date;
            timeItem.DropDownItems.Add(itemxx);
            itemxx = new ToolStripMenuItem("Date and time");
            itemxx.Tag = DateTimePanel.DateTimePanelType.DateTime;
            timeItem.DropDownItems.Add(itemxx);
            timeItem.DropDownOpening += new EventHandler(OnTimeItemOpen);
            timeItem.DropDownItemClicked += new ToolStripItemClickedEventHandler(MessagePanelMenu_Click);
            separator9 = new ToolStripSeparator();
            this.statusContextMenu.Items.Add(separator9);
            
            changeUserItem = new ToolStripMenuItem();
            // Through its EventHandler signature this binds to the EventArgs overload of
            // statusContextMenu_Opening, which opens the user lookup rather than updating menu
            // checks.
            changeUserItem.Click +=new EventHandler(statusContextMenu_Opening);
            changeUserItem.Text = com.bravoro.zendetro.util.Resources.getResource("Change active Account");
            changeUserItem.Image = com.bravoro.zendetro.util.Resources.getBmp("resources.main.user.gif");
            this.statusContextMenu.Items.Add(changeUserItem);
		}

        /// <summary>
        /// Opens the user lookup near the cursor, and keeps it on the primary screen's right edge
        /// and above its working-area bottom. A null login from the modal lookup leaves the active
        /// user unchanged.
        /// </summary>
        void statusContextMenu_Opening(object sender, EventArgs e)
        {
            com.bravoro.zendetro.controls.screen.UsersLookupPanel panel =
                new com.bravoro.zendetro.controls.screen.UsersLookupPanel(BaseApplication.App, true);
            panel.populate();
            panel.DesktopLocation = Cursor.Position;
            panel.DialogMode(true);
            panel.MdiParent = null;
            // Example: cursor x 1800, panel width 300, screen width 1920: 2100 exceeds 1920, so
            // the panel moves to x 1800-300-20 = 1480.
            if ((panel.DesktopLocation.X + panel.Width) > Screen.PrimaryScreen.Bounds.Width)
            {
                panel.DesktopLocation = new Point(Cursor.Position.X - panel.Width - 20, Cursor.Position.Y);
            }
            if ((panel.DesktopLocation.Y + panel.Height) > Screen.PrimaryScreen.WorkingArea.Height)
            {
                panel.DesktopLocation = new Point(panel.DesktopLocation.X,
                    Screen.PrimaryScreen.WorkingArea.Height - panel.Height - 40);
            }
            string userLogin = com.bravoro.zendetro.controls.screen.UsersLookupPanel.ShowScriptsLookupModal(
                BaseApplication.App.MultiDataCache.ActiveUser == null ? null :
                BaseApplication.App.MultiDataCache.ActiveUser.ToString(), false);
            if (userLogin != null)
            {
                BaseApplication.App.MultiDataCache.ActiveUser = BaseApplication.App.MultiDataCache.getUserByLogin(userLogin);
            }
        }

		/// <summary>
		/// Toggles the panel named by the item's Tag and sets the check to the resulting
		/// visibility.
		/// </summary>
		void MessagePanelMenu_Click(object sender, EventArgs e)
		{
			ToolStripMenuItem item = sender as ToolStripMenuItem;
			if (item != null && item.Tag != null)
			{
				item.Checked = SetPanelVisible(item.Tag.ToString());
			}
		}

        /// <summary>
        /// Checks each column item whose index is in showingNumber before the submenu is shown.
        /// </summary>
        void OnSummaryitemOpen(object sender, EventArgs e)
        {
            for (int i = 0; i < summaryItem.DropDownItems.Count; i++)
            {
                if (summaryItem.DropDownItems[i].Tag is int)
                {
                    if (summaryInfoPanel.showingNumber.Contains((int)summaryItem.DropDownItems[i].Tag))
                    {
                        ((ToolStripMenuItem)summaryItem.DropDownItems[i]).Checked = true;
                    }
                    else
                    {
                        ((ToolStripMenuItem)summaryItem.DropDownItems[i]).Checked = false;
                    }
                }
            }
        }
        /// <summary>
        /// Toggles a summary column, capped at three by dropping the oldest entry. Example: [1,2,3]
        /// plus 5 becomes [1,2,3,5], then [2,3,5]. The dropped item's check is corrected the next
        /// time the submenu opens.
        /// </summary>
        void OnSummaryItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            ToolStripMenuItem item = e.ClickedItem as ToolStripMenuItem;
            if (item != null && item.Tag != null)
            {
                int tag = (int)item.Tag;
                if (summaryInfoPanel.showingNumber.Contains(tag))
                {
                    summaryInfoPanel.showingNumber.Remove(tag);
                }
                else
                {
                    summaryInfoPanel.showingNumber.Add(tag);
                    if (summaryInfoPanel.showingNumber.Count > 3)
                    {
                        summaryInfoPanel.showingNumber.RemoveAt(0);
                    }
                }
                item.Checked = !item.Checked;
                summaryInfoPanel.Tick();
            }
        }
        /// <summary>
        /// Sets the time display mode from the clicked item's Tag, then ticks so the panel shows
        /// the new format at once.
        /// </summary>
        void MessagePanelMenu_Click(object sender, ToolStripItemClickedEventArgs e)
        {
            timePanel.type = (DateTimePanel.DateTimePanelType)e.ClickedItem.Tag;
            timePanel.Tick();
        }
        void OnTimeItemOpen(object sender, EventArgs e)
        {
            for (int i = 0; i < timeItem.DropDownItems.Count; i++)
            {
                if (timePanel.type == (DateTimePanel.DateTimePanelType)timeItem.DropDownItems[i].Tag)
                {
                    ((ToolStripMenuItem)timeItem.DropDownItems[i]).Checked = true;
                }
                else
                {
                    ((ToolStripMenuItem)timeItem.DropDownItems[i]).Checked = false;
                }                
            }
        }

        /// <summary>
        /// Brings the first six checks in line with panel visibility and shows each submenu only
        /// with its panel. The non-short-circuit &amp; evaluates both sides; the separator and
        /// change-user item appear only for admins.
        /// </summary>
        private void statusContextMenu_Opening(object sender, System.ComponentModel.CancelEventArgs e)
		{
			((ToolStripMenuItem)this.statusContextMenu.Items[0]).Checked = messagePanel.Visible;
			((ToolStripMenuItem)this.statusContextMenu.Items[1]).Checked = newsPanel.Visible;
			((ToolStripMenuItem)this.statusContextMenu.Items[2]).Checked = instrumentsPanel.Visible;
			((ToolStripMenuItem)this.statusContextMenu.Items[3]).Checked = summaryInfoPanel.Visible;
			((ToolStripMenuItem)this.statusContextMenu.Items[4]).Checked = trafficPanel.Visible;
            ((ToolStripMenuItem)this.statusContextMenu.Items[5]).Checked = timePanel.Visible;

            summaryItem.Visible = ((ToolStripMenuItem)statusContextMenu.Items[3]).Checked;
            timeItem.Visible = ((ToolStripMenuItem)statusContextMenu.Items[5]).Checked;
            separator9.Visible = BaseApplication.App.MultiDataCache.IsUserAdmin()
                & (((ToolStripMenuItem)statusContextMenu.Items[3]).Checked
                || ((ToolStripMenuItem)statusContextMenu.Items[5]).Checked);
            changeUserItem.Visible = BaseApplication.App.MultiDataCache.IsUserAdmin();
		}
				
		#endregion
        
        /// <summary>
        /// Refreshes every registered ticker, then makes sure the news tape's shared timer is
        /// running.
        /// </summary>
        public void Tick()
        {
            for (int i = 0; i < tickerList.Count; i++)
			{
                tickerList[i].Tick();
			}
			if (!NewsTape.timer.Enabled)
				NewsTape.timer.Enabled = true;
		}

        /// <summary>
        /// Shared by Tick, SetPanelVisible and SetConnectPanels; an entry stays here until one of
        /// those methods removes it.
        /// </summary>
        List<ITicker> tickerList = new List<ITicker>();
		public StatusPanel MessagePanel { get { return this.messagePanel; } }
        public NewsTape NewsPanel { get { return this.newsPanel; }}
        public InstrumentTape InstrumentsPanel { get { return this.instrumentsPanel; }}
		public SummaryInfoStatusPanel SummaryInfoPanel { get { return this.summaryInfoPanel; }}
        public DateTimePanel TimePanel { get { return this.timePanel; } }
		public MessageCountStatusPanel TrafficPanel { get { return this.trafficPanel; } }

		/// <summary>
		/// Forwards reinitialisation to the summary, news and quotes panels, skipping any that were
		/// not created.
		/// </summary>
		public void Reinitialize()
		{
			if (summaryInfoPanel != null)
				summaryInfoPanel.Reinitialize();
			if (newsPanel != null)
				newsPanel.Reinitialize();
			if (instrumentsPanel != null)
				instrumentsPanel.Reinitialize();
		}
    }
}
