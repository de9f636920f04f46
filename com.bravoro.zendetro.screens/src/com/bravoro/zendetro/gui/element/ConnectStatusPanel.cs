/*
 * Shows one connection's state as an icon in a status bar, with a tooltip from the connection's
 * hint and a context menu for connecting, disconnecting, toggling auto-reconnect, changing the
 * password and server actions. Each Tick compares the connection's status string with the one seen
 * on the previous tick, swaps the icon and shows a balloon when it changes. When the status is
 * "connection.lost", Tick disconnects and then either queues a background reconnect or asks the
 * user on the UI thread. Both reconnect paths share reconnectCount, which decides when automatic
 * retries stop. Menu item states are recomputed from the same status strings and the connection's
 * data-cache rule set each time the menu opens.
 */
namespace com.bravoro.zendetro.gui.element
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Threading;
    using System.Windows.Forms;
    using Crownwood.DotNetMagic.Controls;
    using com.bravoro.zendetro;
    using com.bravoro.zendetro.commons.connection;
    using com.bravoro.zendetro.util;

    /// <summary>
    /// Summary description for ConnectStatusPanel.
    /// </summary>
    public class ConnectStatusPanel : StatusPanel, ITicker
    {
        /// <summary>
        /// Connection whose status this panel shows; its Name is the key used to find its data
        /// cache in MultiCache.
        /// </summary>
        private Connection conn;
        /// <summary>
        /// Per-connection data caches; read for permission checks when the menu opens, and cleared
        /// before each reconnect.
        /// </summary>
        private MultiDataCache MultiCache;

      private ContextMenuStrip popupMenu;

      private ToolTip tp;
        private ToolStripMenuItem menuFile_connect;
        private ToolStripMenuItem menuFile_disconnect;
        private ToolStripMenuItem menuFile_autoreconnect;
        private ToolStripMenuItem menuOptions_changePassword;
        ToolStripSeparator seperator;
        private ToolStripMenuItem menuServer;
        private ToolStripMenuItem menuServerStart;
        private ToolStripMenuItem menuServerStop;

        /// <summary>
        /// Consecutive failed reconnect attempts. Reset to 0 on a successful connect; Tick compares
        /// it with 5 to choose between a background retry and asking the user.
        /// </summary>
        private int reconnectCount = 0;

        /// <summary>
        /// Status string seen on the previous Tick, so icon and balloon changes happen once per
        /// status change. Starts null, so the first tick with a non-null status always sets the
        /// icon.
        /// </summary>
        private string lastStatus;

        /// <summary>
        /// True while a background reconnect runs, so Tick does not queue another one in parallel.
        /// </summary>
        private bool reconnecting = false;

        /// <summary>
        /// Builds the context menu in display order: a bold label with the connection name,
        /// connect, disconnect, the auto-reconnect toggle, a separator, change password, then the
        /// three server items. Every item's Click goes to mainMenu_Item_Click; enabled and visible
        /// states are left to popupMenu_Opened, which runs each time the menu opens.
        /// </summary>
        public ConnectStatusPanel(Connection conn,MultiDataCache multiCache)
        {
            this.conn = conn;
            this.MultiCache = multiCache;
            tp = new ToolTip();
            // Initial tooltip; Tick sets it again on every call.
            tp.SetToolTip(this, conn.ToHint());
            Width = 30;
            this.AutoSize = false;
            this.AutoSizing = StatusBarPanelAutoSize.Contents;
            this.popupMenu = new ContextMenuStrip();
            popupMenu.Opening += popupMenu_Opened;


            ToolStripLabel connectionLabel = new ToolStripLabel();
            connectionLabel.Text = Resources.getResource("Connection") + ": " + this.conn.Name;
            popupMenu.Items.Add(connectionLabel);
            connectionLabel.Font = new Font(connectionLabel.Font, FontStyle.Bold);
            connectionLabel.TextAlign = ContentAlignment.MiddleCenter;


            // Item images are taken by fixed index from these image lists, so each index depends
            // on how those lists are filled.
            ImageLists il = new ImageLists();
            this.menuFile_connect = new ToolStripMenuItem();
            // 
            // menuFile_connect
            // 
            this.menuFile_connect.Name = "menuFile_connect";
            this.menuFile_connect.Size = new System.Drawing.Size(275, 22);
            this.menuFile_connect.Text = Resources.getResource("toolbar.main.connect");
            this.menuFile_connect.Image = il.imageList_MainToolBar.Images[3];
            this.menuFile_connect.Click += new EventHandler(mainMenu_Item_Click);
            popupMenu.Items.Add(this.menuFile_connect);


            this.menuFile_disconnect = new ToolStripMenuItem();
            // 
            // menuFile_disconnect
            // 
            this.menuFile_disconnect.Name = "menuFile_disconnect";
            this.menuFile_disconnect.Size = new System.Drawing.Size(275, 22);
            this.menuFile_disconnect.Text = Resources.getResource("toolbar.main.disconnect");
            this.menuFile_disconnect.Image = il.imageList_MainToolBar.Images[4];
            this.menuFile_disconnect.Click += new EventHandler(mainMenu_Item_Click);
            popupMenu.Items.Add(this.menuFile_disconnect);

            this.menuFile_autoreconnect = new ToolStripMenuItem();
            // 
            // menuFile_autoreconnect
            // 
            this.menuFile_autoreconnect.Name = "menuFile_autoreconnect";
            this.menuFile_autoreconnect.Size = new System.Drawing.Size(275, 22);
            this.menuFile_autoreconnect.Text = Resources.getResource("general.automaticReconnection");
            this.menuFile_autoreconnect.Click += new EventHandler(mainMenu_Item_Click);
            // Starts in step with the connection's own flag; the click handler toggles both
            // together.
            this.menuFile_autoreconnect.Checked = conn.AutoReconnect;
            this.popupMenu.Items.Add(this.menuFile_autoreconnect);

            this.popupMenu.Items.Add(seperator = new ToolStripSeparator());

            this.menuOptions_changePassword = new ToolStripMenuItem();
            // 
            // menuOptions_changePassword
            // 
            this.menuOptions_changePassword.Name = "menuOptions_changePassword";
            this.menuOptions_changePassword.Size = new System.Drawing.Size(275, 22);
            this.menuOptions_changePassword.Image = il.imageList_MainToolBar.Images[5];
            this.menuOptions_changePassword.Text = Resources.getResource("toolbar.main.password");
            this.menuOptions_changePassword.Click += new EventHandler(mainMenu_Item_Click);
            this.popupMenu.Items.Add(this.menuOptions_changePassword);


            this.menuServer = new System.Windows.Forms.ToolStripMenuItem();
            // 
            // menuServer
            // 
            this.menuServer.Name = "mainmenu_actions_server";
            this.menuServer.Size = new System.Drawing.Size(265, 22);
            this.menuServer.Text = Resources.getResource("mainmenu.actions.server");
            this.menuServer.Image = il.imageList_MainToolBar.Images[6];
            this.menuServer.Click += new System.EventHandler(this.mainMenu_Item_Click);
            popupMenu.Items.Add(this.menuServer);
            // 
            // menuServerStart
            // 
            this.menuServerStart = new System.Windows.Forms.ToolStripMenuItem();
            this.menuServerStart.Name = "mainmenu_actions_server_start";
            this.menuServerStart.Size = new System.Drawing.Size(239, 22);
            this.menuServerStart.Text = Resources.getResource("mainmenu.actions.serverstart");
            this.menuServerStart.Image = il.imageList_ActionToolbar.Images[12];
            this.menuServerStart.Click += new EventHandler(this.mainMenu_Item_Click);
            popupMenu.Items.Add(this.menuServerStart);
            // 
            // menuServerStop
            // 
            this.menuServerStop = new System.Windows.Forms.ToolStripMenuItem();
            this.menuServerStop.Name = "mainmenu_actions_server_stop";
            this.menuServerStop.Size = new System.Drawing.Size(239, 22);
            this.menuServerStop.Text = Resources.getResource("mainmenu.actions.serverstop");
            this.menuServerStop.Image = il.imageList_ActionToolbar.Images[13];
            this.menuServerStop.Click += new EventHandler(this.mainMenu_Item_Click);
            popupMenu.Items.Add(this.menuServerStop);

        }


        /// <summary>
        /// Dispatches by comparing sender with each stored item. Connect and disconnect are
        /// forwarded to the application's main-window handlers with null arguments; change password
        /// opens a modal dialog bound to this connection.
        /// </summary>
        protected void mainMenu_Item_Click(object sender, System.EventArgs e)
        {
            if (sender == this.menuFile_autoreconnect)
            {
                // Toggled by hand here, then copied to the connection, which Tick reads the next
                // time it sees a lost connection.
                this.menuFile_autoreconnect.Checked = !this.menuFile_autoreconnect.Checked;
                this.conn.AutoReconnect = this.menuFile_autoreconnect.Checked;
            }
            else
                if (sender == this.menuFile_connect)
                {
                    NetTrader.getInstance().menuFile_connect_Click(null, null);
                }
                else
                    if (sender == this.menuFile_disconnect)
                    {
                        NetTrader.getInstance().menuFile_disconnect_Click(null, null);
                    }
                    else
                        if (sender == this.menuOptions_changePassword)
                        {
                            com.bravoro.zendetro.controls.screen.ChangePassScr1 cps = new com.bravoro.zendetro.controls.screen.ChangePassScr1(this.conn);
                            cps.ShowDialog();
                        }
        }




        public Connection Connection
        {
            get { return conn; }
        }

        /// <summary>
        /// Opens the menu at the panel's top-left corner; the Opening handler runs first and
        /// refreshes item states.
        /// </summary>
        public void ShowContextMenu()
        {
            this.popupMenu.Show(this, 0, 0);
        }

        /// <summary>
        /// Recomputes item states from the exact status strings each time the menu opens. Connect
        /// is enabled only for "disconnected", disconnect for any other status (so also while
        /// connecting or lost), and password and server items only for "connected.ok".
        /// </summary>
        private void popupMenu_Opened(object sender, CancelEventArgs e)
        {
            this.menuFile_connect.Enabled = conn.Connected == "disconnected";
            this.menuFile_disconnect.Enabled = conn.Connected != "disconnected";
            this.menuOptions_changePassword.Enabled = conn.Connected == "connected.ok";
            this.menuServer.Enabled = conn.Connected == "connected.ok";
            this.menuServerStart.Enabled = conn.Connected == "connected.ok";
            this.menuServerStop.Enabled = conn.Connected == "connected.ok";


            // Visibility depends on permissions in the connection's data cache; if no cache exists
            // for its name, visibility keeps whatever the previous opening set.
            BaseDataCache dc = (BaseDataCache)this.MultiCache.GetDataCache(this.conn.Name);
            bool flag = false;
            if (dc != null)
            {
                if (dc.RuleSet.isAllowed("FUNCTION_CHANGE_PASSWORD", null) && this.conn.Connected == Connection.Connected)
                {
                    this.menuOptions_changePassword.Visible = true;
                    flag = true;
                }
                else
                {
                    this.menuOptions_changePassword.Visible = false;
                }
                if (dc.RuleSet.isAllowed("FUNCTION_SETTINGSADMIN", null) && this.conn.Connected == Connection.Connected)
                {
                    this.menuServer.Visible = false;
                    this.menuServerStart.Visible = false;
                    this.menuServerStop.Visible = false;
                    flag = false;
                }
                else
                {
                    this.menuServer.Visible = false;
                    this.menuServerStart.Visible = false;
                    this.menuServerStop.Visible = false;
                }
                // The separator is shown only when flag is still true after both permission
                // checks.
                this.seperator.Visible = flag;
            }
        }

        /// <summary>
        /// Runs on a worker thread queued by Tick, with the connection passed as state. The cache
        /// is cleared and marked as not loaded; the connect result then resets or increments
        /// reconnectCount, and a failure also calls SetConnectionLost on the connection.
        /// </summary>
        private void reconnect(Object state)
        {
            reconnecting = true;
            Connection c = (Connection)state;
            c.Connect();
            BaseDataCache cache = (BaseDataCache)this.MultiCache.GetDataCache(c.Name);
            if (cache != null)
            {
                cache.clear();
                cache.Loaded = false;
            }

            if (c.Connect() == "connected.ok")
            {
                reconnectCount = 0;
            }
            else
            {
                reconnectCount++;
                c.SetConnectionLost();
            }
            reconnecting = false;

        }

        /// <summary>
        /// Runs on the UI thread through BeginInvoke from Tick, because it shows message boxes.
        /// Only a Yes answer clears the cache and connects; on failure the error text is looked up
        /// from the connection's last error and reconnectCount is incremented, on success it is
        /// reset to 0.
        /// </summary>
        private void reconnect_Confirm(Object state)
        {
            DialogResult result = MessageBox.Show(
                "Do you want to reconnect?",
                Resources.getResource("Confirmation"),
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Question,
                MessageBoxDefaultButton.Button1);
            if (result == DialogResult.Yes)
            {
                Connection c = (Connection)state;
                BaseDataCache cache = (BaseDataCache)this.MultiCache.GetDataCache(c.Name);
                if (cache != null)
                {
                    cache.clear();
                    cache.Loaded = false;
                }
                if (c.Connect() == "connected.ok")
                {
                    reconnectCount = 0;
                }
                else
                {
                    MessageBox.Show(
                        Resources.getResource(c.TradesLastError),
                        Resources.getResource("Error"),
                        MessageBoxButtons.YesNo,
                        MessageBoxIcon.Question,
                        MessageBoxDefaultButton.Button1);

                    reconnectCount++;
                }
            }
        }

        /// <summary>
        /// Icon and balloon updates run only when the status differs from lastStatus, while the
        /// tooltip refresh and the lost-connection handling run on every call.
        /// </summary>
        public void Tick()
        {
            if (conn != null)
            {

                if (conn.Connected != lastStatus)
                {
                    if (conn.Connected == "connected.ok")
                    {
                        this.Image = Resources.getIcon("resources.main.icons.connected.ico").ToBitmap();
                    }
                    else
                        if (conn.Connected == "disconnected")
                        {
                            this.Image = Resources.getIcon("resources.main.icons.disconnected.ico").ToBitmap();
                            // A last error equal to "disconnected" marks an ordinary disconnect;
                            // any other value is shown in the balloon as the reason the connect
                            // failed.
                            if (conn.TradesLastError == "disconnected")
                            {
                                AdvancedBaloonTip.ShowToolTip("Connection '" + conn.Name + "' has been Disconnected ", "Connection State Changed");
                            }
                            else
                            {
                                AdvancedBaloonTip.ShowToolTip("Connection '" + conn.Name + "' fail to connect. Error message: " + conn.TradesLastError, "Connection State Changed");
                            }
                        }
                        else
                            if (conn.Connected == "halfconnected")
                            {
                                this.Image = Resources.getIcon("resources.main.icons.halfconnected.ico").ToBitmap();
                            }
                            else if (conn.Connected == "connecting"
                                || conn.Connected == "connection.lost"
                                )
                            {
                                this.Image = Resources.getIcon("resources.main.icons.conneting.ico").ToBitmap();
                            } else if (conn.Connected == "connect.connection.vendor.corrupted")
                            {
                                this.Image = Resources.getIcon("resources.main.icons.novendor.ico").ToBitmap();
                            } else
                            {
                                // Any status not listed above leaves the panel without an icon.
                                this.Image = null;
                            }
                }
                lastStatus = conn.Connected;
                tp.SetToolTip(this, conn.ToHint());
                // A lost connection is first disconnected, then either retried in the background
                // or handed to the user. Example with auto-reconnect on: counts 0 through 5 each
                // allow a queued retry, so after the sixth consecutive failure the count is 6 and
                // the next lost status asks the user instead.
                if (conn.Connected == "connection.lost")
                {
                    conn.Disconnect();
                    // Either the connection's own flag or the application-wide setting enables
                    // automatic retries.
                    if ((conn.AutoReconnect || BaseApplication.App.Settings.AutoReconnect) && reconnectCount <= 5)
                    {
                        // Skipped while a retry is still running; a later tick checks again.
                        if (!reconnecting)
                        {
                            SeparateThread.QueueUserWorkItem(
                               new WaitCallback(reconnect),
                               conn);
                        }

                    }
                    else
                    {
                        // BeginInvoke posts reconnect_Confirm to this control's thread; the array
                        // supplies its single state argument, the connection.
                        this.BeginInvoke(
                            new WaitCallback(this.reconnect_Confirm),
                            new Object[] { conn });
                    }
                }
            }
            else
            {
                // Without a connection the panel shows no icon.
                this.Image = null;
            }
        }

    }
}
