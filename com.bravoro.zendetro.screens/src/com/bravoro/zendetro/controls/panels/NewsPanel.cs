/*
 * Shows a table of news items with an optional search panel above it and an optional browser pane
 * below it for the selected item's content. Rows come from three paths: populate copies the cached
 * list, addNews replaces all rows with a search result from NewsRequest, and addNewsItem adds live
 * pushes, moving them onto the UI thread and filtering them once a search has run. Selecting a row
 * only queues the item, and UpdateTotal shows it after at least a second. The table height the
 * user chooses is kept in fnormalHeight and restored by the collapse, expand and resize handlers,
 * which collapse the bottom pane by shrinking it to a 19-pixel strip.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using Alerts;
using Crownwood.DotNetMagic.Docking;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.commons.connection;
using com.bravoro.zendetro.controls.element;
using com.bravoro.zendetro.gui.element;
using com.bravoro.zendetro.util;
using com.bravoro.zendetro.xmlmessage;
using System.Drawing;
using com.bravoro.zendetro.controls.panels;
using com.bravoro.zendetro.controls.screen;

namespace com.bravoro.zendetro.controls.panels
{
    /// <summary>
    /// Панель Новости
    /// </summary>
    public class NewsPanel : LinkingCompositPanel
    {
        /// <summary>
        /// Height in pixels left for the bottom pane while it is collapsed; every height
        /// calculation below subtracts it.
        /// </summary>
        private const int NEWS_COLLAPSED_HEIGHT = 19;
        private BrowserPanel newsContent;
        /// <summary>
        /// Read once from the FUNCTION_NEWS_SEARCH permission; it decides whether the search panel
        /// and the browser pane are built at all.
        /// </summary>
        private bool flagSearchAccess;
        /// <summary>
        /// Becomes true after the first search result arrives; from then on, live news must pass
        /// the search filter to be added.
        /// </summary>
        private bool flagForcedToChange;
        /// <summary>
        /// Guards selectionChanged: false while rows are being refilled, so rebuilding the table
        /// does not queue an item for display.
        /// </summary>
        private bool fchange;
        /// <summary>
        /// Item waiting to be shown in the browser pane, together with the time it was selected; it
        /// is cleared once shown or on a double-click.
        /// </summary>
        private News newsToShow;
        private DateTime newsToShowTime;
        /// <summary>
        /// Table height the user chose with the splitter or restored from saved settings; -1 until
        /// either happens.
        /// </summary>
        private int fnormalHeight = -1;
        /// <summary>
        /// True while the bottom pane is collapsed; OnResize then leaves the table height alone,
        /// and the height handler stretches the table to fill the panel.
        /// </summary>
        private bool fnodraw;
        private NewsRequest newsRequest;

        public NewsPanel(BaseApplication app)
            : base(app)
        {
            // The permission is read before jbInit because jbInit builds different layouts
            // depending on it.
            flagSearchAccess = app.MultiDataCache.isAllowed("FUNCTION_NEWS_SEARCH", null);
            Icon = Resources.getIcon("resources.panels.icons.news.ico");
            dockState = State.DockBottom;
            jbInit();
            ShowAmountText = true;
            titleToolStrip.EnableViewModeSimple = true;
            VisName = Resources.getResource("News");
        }

        public void jbInit()
        {
            InitializeComponent();
            ToolStripMenuItem item;
            item = new ToolStripMenuItem(Resources.getResource("news.popup.view"));
            item.Click += new EventHandler(this.clickForOpenNews);
            // Context menu entries: view opens the selected items, clear row removes the selected
            // rows, and clear all empties the table.
            popupMenu1.Items.Add(item);

            item = new ToolStripMenuItem(Resources.getResource("popup.clearrow"));
            item.Click += new EventHandler(this.removeSelected);
            popupMenu1.Items.Add(item);

            item = new ToolStripMenuItem(Resources.getResource("popup.clearall"));
            item.Click += new EventHandler(this.clickClearall);
            popupMenu1.Items.Add(item);

            this.addMenusToEnd(true);

            //grid
            list2 = new SelectedTableNew(new NewsItem(), popupMenu1);
            list2.table.HiddenTotal = true;
            Bounds = new Rectangle(0, 0, 795, 207);
            list2.TypesOfItems = new Type[] { typeof(NewsItem) };
            list2.DropOperation += new Const.OnDropOperation(list1_DropOperation);
            // Rows are capped at 100 by default; the cap is exposed as the "max rows in table"
            // property and read back in callBack.
            list2.rowsMax = 100;
            list2.ItemMouseDoubleClick += new SelectedTableNew.ItemMouseDoubleClickHandler(clickForGetNewsContent);
            list2.table.SelectionChanged += new EventHandler(selectionChanged);

            // With search access, the top pane hosts the NewsRequest filter. Its results replace
            // the rows through addNews, its symbol changes go to the linking logic, and its size
            // changes and the top pane's expand and collapse events recompute the table height.
            if (flagSearchAccess)
            {
                TopPanel.Text = Resources.getResource("news.title");
                TopResizeEnabled = false;
                newsRequest = new NewsRequest(FApp.MultiDataCache);
                newsRequest.OnSetSize += new SizeChangeHandler(changeNewsPanelHeightManual);
                newsRequest.ReceiveNews += new ReceiveNewsHandler(this.addNews);
                newsRequest.SymbolChanged += new StringHandler(this.changeNewsPanelHeightManual);
                AddTopPanel(newsRequest);
                TopPanel.Height = 110;
                TopPanel.OnExpand += new EventHandler(changeNewsPanelHeightManual);
                TopPanel.OnCollapse += new EventHandler(changeNewsPanelHeightManual);
            }
            else
            {
                TopPanelVisible = false;
            }

            AddMainPanel(list2);
            MainPanel.HeaderVisible = false;
            // The browser pane is built only when search access and the ShowNewsContent setting
            // are both on; the layout block below repeats the same test.
            if (flagSearchAccess && Utils.ShowNewsContent)
            {
                newsContent = new BrowserPanel(FApp);
                AddBottomPanel(newsContent.WebBrowser);
                BottomPanelForm = newsContent;
                BottomPanel.Text = Resources.getResource("news.newsContent");
                BottomPanel.Expanded = false;
                TopPanelExpanded = false;
                MainPanel.MinimumSize = new System.Drawing.Size(10, 50);
            }
            else
            {
                BottomPanelVisible = false;
            }
            RightPanelVisible = false;
            LeftPanelVisible = false;
            // Stacks the table at the top and lets the bottom pane fill the rest. It then
            // collapses the pane at once by calling the collapse handler directly, which disables
            // the splitter and sets fnodraw.
            if (flagSearchAccess && Utils.ShowNewsContent)
            {
                MainPanel.Height = 200;
                MainPanel.Dock = DockStyle.Top;
                bottomSplitter.Dock = DockStyle.Top;
                BottomPanel.Dock = DockStyle.Fill;
                bottomSplitter.BringToFront();

                bottomSplitter.SplitterMoved += new SplitterEventHandler(bottomSplitter_SplitterMoved);
                BottomPanel.BringToFront();
                BottomPanel.CollapsedPanel.Dock = DockStyle.Top;
                BottomPanel.OnBeforeCollapse += new System.ComponentModel.CancelEventHandler(BottomPanel_OnBeforeCollapse);
                BottomPanel.OnBeforeExpand += new System.ComponentModel.CancelEventHandler(BottomPanel_OnBeforeExpand);
                BottomPanel_OnBeforeCollapse(null, new System.ComponentModel.CancelEventArgs());
            }

            list2.Dock = DockStyle.Fill;
            list2.BringToFront();
            this.clickAutosize(null, null);

            // Each call adds a row-colouring alert keyed on the priority text; setColor describes
            // how the match is made.
            this.setColor("0", Color.FromArgb(197, 218, 254));

            this.setColor("1", Color.Red);
            this.setColor("2", Color.Red);
            this.setColor("3", Color.LightPink);
            this.setColor("4", Color.LightYellow);
            this.setColor("5", Color.Yellow);
            this.setColor("6", Color.Yellow);
            this.setColor("7", Color.LightYellow);
            this.setColor("8", Color.LightGreen);
            this.setColor("9", Color.Green);
            this.setColor("10", Color.Green);
        }

        /// <summary>
        /// Symbol changes from the search panel go to the base linking logic with notification on,
        /// so linked panels follow. This overload does not touch any height.
        /// </summary>
        private void changeNewsPanelHeightManual(string symbol)
        {
            base.changeSymbol(symbol, true);
        }

        private void changeNewsPanelHeightManual()
        {
        }

        /// <summary>
        /// Remembers the table height the user chose with the splitter; expanding and resizing
        /// restore it.
        /// </summary>
        private void bottomSplitter_SplitterMoved(object sender, SplitterEventArgs e)
        {
            fnormalHeight = MainPanel.Height;
        }

        /// <summary>
        /// Runs when the top pane expands or collapses, or when the search panel resizes. The test
        /// reads as (ShowNewsContent and the bottom pane's top lies within the last 19 pixels) or
        /// fnodraw. In either case the table is stretched to leave only the strip plus 2 pixels:
        /// for example, a 300-pixel panel with the table at Top 110 gives 300 - 110 - 19 - 2 = 169.
        /// </summary>
        private void changeNewsPanelHeightManual(object sender, EventArgs e)
        {
            SuspendLayout();
            if (Utils.ShowNewsContent && this.BottomPanel.Top > this.Height - NEWS_COLLAPSED_HEIGHT || fnodraw)
            {
                MainPanel.Height = this.Height - MainPanel.Top - NEWS_COLLAPSED_HEIGHT - 2;
            }
            ResumeLayout(true);
        }

        /// <summary>
        /// Only records the selection and the time; UpdateTotal loads the content later, so moving
        /// quickly through rows does not fetch every item. Selections are ignored while fchange is
        /// false.
        /// </summary>
        private void selectionChanged(object sender, EventArgs e)
        {
            if (list2.SelectedItem != null && Utils.ShowNewsContent && fchange)
            {
                newsToShow = ((NewsItem)list2.SelectedItem).News;
                newsToShowTime = DateTime.Now;
            }
        }

        /// <summary>
        /// Called on the base class's periodic total update. A queued item is shown in the bottom
        /// pane once the seconds part of the elapsed time since selection is at least 1, and it is
        /// then cleared so it is shown only once.
        /// </summary>
        public override void UpdateTotal()
        {
            base.UpdateTotal();
            TimeSpan span = DateTime.Now - newsToShowTime;
            if (newsToShow != null && span.Seconds >= 1)
            {
                setNewsContent(newsToShow, BottomPanelForm as BrowserPanel);
                // Setting Expanded goes through BottomPanel_OnBeforeExpand, which restores the
                // saved table height.
                if (BottomPanel != null)
                {
                    BottomPanel.Expanded = true;
                }
                newsToShow = null;
            }
        }

        /// <summary>
        /// Performs the expand itself and cancels the default one. It re-enables the splitter and
        /// clears fnodraw, then restores the saved height, or the 50-pixel minimum when nothing was
        /// saved. If that pushes the bottom pane into the last 19 pixels, the table is cut to leave
        /// the strip plus 30 pixels.
        /// </summary>
        private void BottomPanel_OnBeforeExpand(object sender, System.ComponentModel.CancelEventArgs e)
        {
            SuspendLayout();
            bottomSplitter.Enabled = true;
            fnodraw = false;
            ResumeLayout(true);
            if (fnormalHeight == -1)
            {
                MainPanel.Height = MainPanel.MinimumSize.Height;
            }
            else
            {
                MainPanel.Height = fnormalHeight;
                if (this.BottomPanel.Top > this.Height - NEWS_COLLAPSED_HEIGHT)
                {
                    MainPanel.Height = this.Height - MainPanel.Top - NEWS_COLLAPSED_HEIGHT - 30;
                }
            }
            // The event is cancelled, so the expanded state is recorded here through FExpanded.
            this.BottomPanel.FExpanded = true;
            e.Cancel = true;
        }

        /// <summary>
        /// Collapses by growing the table by the bottom pane's height minus the 19-pixel strip,
        /// which leaves the pane as a strip below it. For example, a 150-pixel pane adds 131 pixels
        /// to the table. The splitter is disabled and fnodraw is set so the resize handlers keep
        /// this height.
        /// </summary>
        private void BottomPanel_OnBeforeCollapse(object sender, System.ComponentModel.CancelEventArgs e)
        {
            bottomSplitter.Enabled = false;
            MainPanel.Height += this.BottomPanel.Height - NEWS_COLLAPSED_HEIGHT;
            e.Cancel = true;
            this.fnodraw = true;
            this.BottomPanel.FExpanded = false;
        }

        /// <summary>
        /// While the bottom pane is open, keeps the table at the saved height. When that would push
        /// the bottom pane into the last 19 pixels, the table is cut to leave the strip plus 2
        /// pixels.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            if (BottomPanel != null && Utils.ShowNewsContent && !fnodraw)
            {
                if (MainPanel.Height != fnormalHeight)
                {
                    int newHeight = this.MainPanel.Top + this.fnormalHeight;
                    if (newHeight > this.Height - NEWS_COLLAPSED_HEIGHT || fnodraw)
                    {
                        MainPanel.Height = this.Height - MainPanel.Top - NEWS_COLLAPSED_HEIGHT - 2;
                    }
                    else
                    {
                        MainPanel.Height = fnormalHeight;
                    }
                }
            }
            base.OnResize(e);
        }

        protected override void OnResizeEnd(EventArgs e)
        {
            base.OnResizeEnd(e);
            // Re-applies the height rule once the user finishes resizing.
            OnResize(e);
        }


        /// <summary>
        /// Takes a search result from NewsRequest and replaces all rows inside one transaction,
        /// then re-sorts. fchange is off during the fill so selection events do not queue an item,
        /// and flagForcedToChange makes later live news pass the same filter. A null list simply
        /// empties the table.
        /// </summary>
        private void addNews(List<News> newsList)
        {
            fchange = false;
            flagForcedToChange = true;
            list2.clearAll();
            list2.StartTransaction();
            if (newsList != null)
            {
                foreach (News news in newsList)
                {
                    list2.addItem(new NewsItem(news, FApp.Settings));
                }
            }
            list2.EndTransaction();
            list2.EndUpdateLight();
            list2.Resort();
            fchange = true;
        }

        /// <summary>
        /// The top pane follows the search panel's height only while it is expanded; the table
        /// height is then recomputed.
        /// </summary>
        private void changeNewsPanelHeightManual(Size size)
        {
            if (TopPanelExpanded)
            {
                TopPanel.Height = size.Height;
            }
            changeNewsPanelHeightManual(null, null);
        }

        /// <summary>
        /// Disposes each row's NewsItem before the base class tears the panel down.
        /// </summary>
        public override void destroy()
        {
            if (list2 != null)
            {
                foreach (NewsItem ohlcitem in list2.rows.Values)
                {
                    ohlcitem.Dispose();
                }
            }
            base.destroy();
        }

        /// <summary>
        /// Refreshes every row with the new settings. If updating throws, the whole pass is
        /// retried, up to 5 times; a clean pass breaks out early, and after 5 failures the rows are
        /// left as they are without an error.
        /// </summary>
        public override void UpdateSettings(bool showLots)
        {
            if (list2 != null)
            {
                for (int i = 0; i < 5; i++)
                {
                    try
                    {
                        foreach (ITableItem item in list2.rows.Values)
                        {
                            list2.updateItemLight(item);
                        }
                    }
                    catch (Exception)
                    {
                        continue;
                    }
                    break;
                }
            }
            base.UpdateSettings(showLots);
        }

        /// <summary>
        /// Subscribes to live news on connect. OnDisconnectFromCore removes it with a new delegate
        /// instance, which works because delegates compare by target and method. Connects and
        /// disconnects must pair, or items arrive more than once.
        /// </summary>
        protected override void OnConnectToCore()
        {
            base.OnConnectToCore();
            FApp.MultiDataCache.OnNewsAddEvent += new OnAddNewsDelegate(addNewsItem);
        }

        protected override void OnDisconnectFromCore()
        {
            base.OnDisconnectFromCore();
            if (FApp != null)
            {
                FApp.MultiDataCache.OnNewsAddEvent -= new OnAddNewsDelegate(addNewsItem);
            }
        }

        /// <summary>
        /// Handles a pushed news item, which may come from a background thread. Off the UI thread,
        /// it re-posts itself to the table's thread with BeginInvoke and returns. After a search
        /// has run, items that fail the search filter are dropped. An item with the same NewsId
        /// replaces the existing row, so a repeated push never duplicates a row.
        /// </summary>
        private void addNewsItem(BaseDataCache _cache, News news)
        {

            if (list2 == null || list2.table == null)
                return;
            if (list2.table.InvokeRequired)
            {
                list2.table.BeginInvoke(new OnAddNewsDelegate(addNewsItem), new object[] { _cache, news });
                return;
            }

            if (flagForcedToChange)
            {
                // newsRequest is non-null here: flagForcedToChange is set only by addNews, which
                // only the search panel's ReceiveNews event calls.
                if (!newsRequest.CheckNews(news, false))
                {
                    return;
                }
            }

            NewsItem newsItem = (NewsItem)list2.getItemById(news.NewsId);
            if (newsItem != null)
            {
                newsItem.Dispose();
                list2.removeItem(newsItem.ItemId);
            }
            list2.addItem(new NewsItem(news, FApp.Settings));
        }

        public override System.Xml.XmlElement XmlSettings
        {
            get
            {
                System.Xml.XmlElement el = base.XmlSettings;
                // Saved settings always carry the name NEWSPANEL from ToString, whatever the base
                // class wrote there.
                el.Attributes["name"].Value = ToString();
                return el;
            }
            set
            {
                base.XmlSettings = value;
            }
        }

        public override string ToString()
        {
            return "NEWSPANEL";
        }

        public override ArrayList Properties
        {
            get
            {
                // Adds the row cap and the saved table height to the panel's saved properties.
                // mainPanelH is in the hidden group, so it is stored but not shown, and callBack
                // reads both back by name.
                ArrayList properety = base.Properties;

                properety.Add(
                    new DynProperty("max rows in table", list2.rowsMax, 0,
                                    "General"));

                properety.Add(
                    new DynProperty("mainPanelH", fnormalHeight, 0,
                                    "hidden"));

                return properety;
            }
        }

        public override void callBack(ArrayList properties)
        {
            base.callBack(properties);
            try
            {
                // A property that is missing is skipped. A value that is not an int throws, the
                // catch swallows the error, and any property after it is left unread.
                DynProperty grouping = DynProperty.getPropertyByName(properties, "max rows in table");
                if (grouping != null)
                {
                    list2.rowsMax = (int)grouping.Value;
                }
                grouping = DynProperty.getPropertyByName(properties, "mainPanelH");
                if (grouping != null)
                {
                    fnormalHeight = (int)grouping.Value;
                }
            }
            catch (Exception) { }
        }

        public override Content DockMgrContent
        {
            get
            {
                return base.DockMgrContent;
            }
            set
            {
                base.DockMgrContent = value;
                // After the docking content changes, the search panel re-lays out its group box.
                if (TopPanelRoomer != null)
                {
                    ((NewsRequest)TopPanelRoomer).groupBox3_Resize(null, null);
                }
            }
        }

        /// <summary>
        /// Removes every selected row by its id; rows that are null are skipped.
        /// </summary>
        public virtual void removeSelected(object sender, EventArgs e)
        {
            if (list2 != null)
            {
                System.Collections.IEnumerator iz = list2.SelectedItems.GetEnumerator();
                while (iz.MoveNext())
                {
                    ITableItem selectedItem = (ITableItem)iz.Current;
                    if (selectedItem != null)
                    {
                        list2.removeItem(selectedItem.ItemId);
                    }
                }
            }
        }

        /// <summary>
        /// Adds a row alert whose single condition compares column 6 with the given priority text;
        /// on a match it fills column 2 with the colour. In jbInit, priority "0" gets light blue,
        /// and "1" to "10" run from red through pink and yellow to green.
        /// </summary>
        public void setColor(string priority, Color color)
        {
            Alert alert = new Alert(list2.alerts);
            alert.Name = "Color by priority";
            alert.Conditions.ConditionLists.Add(new ConditionList());
            alert.Conditions.ConditionLists[0].Conditions.Add(new Condition(6, ConditionType.Equal, priority));
            FillAction fillAction = new FillAction(alert);
            fillAction.Color = color;
            fillAction.ColumnIndex = 2;
            alert.AddAction(fillAction);
            list2.alerts.Add(alert);
        }

        protected override void list1_DropOperation(object[] droppedItems)
        {
            foreach (object item in droppedItems)
            {
                // Only NewsItem drops are acted on; each one swaps row data at the current cursor
                // position.
                if (item is NewsItem)
                {
                    list2.table.SwapRowData(Cursor.Position);
                }
            }
        }

        /// <summary>
        /// A double-click opens the item at once in a browser, not the bottom pane, since no pane
        /// is passed. It also drops any queued delayed display, so UpdateTotal does not open it a
        /// second time.
        /// </summary>
        private void clickForGetNewsContent(ITableItem itemw)
        {
            NewsItem item = itemw as NewsItem;
            if (item != null)
            {
                newsToShow = null;
                setNewsContent(item.News, null);
            }
        }

        /// <summary>
        /// Populating panel with items from model
        /// </summary>
        public override void populate()
        {
            // Nothing is loaded when cache loading is off, and fchange then stays false until a
            // search result arrives.
            if (!Utils.LoadCache)
            {
                return;
            }
            list2.clearAll();
            foreach (News news in FApp.MultiDataCache.NewsList)
            {
                list2.addItem(new NewsItem(news, FApp.Settings));
            }
            base.populate();
            list2.Resort();
            // The search panel is populated after the rows are loaded and sorted.
            if (newsRequest != null)
                newsRequest.Populate();
            this.fchange = true;
        }

        /// <summary>
        /// Entry point for code outside the panel: looks the item up by id in the shared cache and
        /// opens it. An unknown id does nothing.
        /// </summary>
        public static void getNewsContent(string id)
        {

            News news = BaseApplication.App.MultiDataCache.GetNewsById(id);
            if (news != null)
            {
                setNewsContent(news, null);
            }
        }

        private static void setNewsContent(News itemsno, BrowserPanel bpanel)
        {
            if (itemsno.Content == "")
            {
                Hashtable pars = new Hashtable();

                pars["msgId"] = "GET_NEWS_CONTENT";
                pars["newsId"] = itemsno.NewsId;
                itemsno.DataCache.OrderStream.SendMessageToVendor(pars);

                // A null reply leaves Content empty, and the content text is then used as the url
                // below.
                string response = (string)pars["resultNewsList"];

                if (response != null)
                {
                    itemsno.Content = ConvertUtil.getRussString(ResponseProcessor.getTagValueFull(response, "content"));
                }
            }
            try
            {
                itemsno.Content.Trim();
            }
            catch { }
            string url = "";
            if (itemsno.Link != null)
            {
                if (itemsno.Link.Length > 4)
                {
                    if (itemsno.Link.Contains("www.") || itemsno.Link.Contains("http://"))
                    {
                        url = itemsno.Link;
                    }
                    else
                    {
                        url = itemsno.Content.Trim();
                    }
                }
                else
                {
                    url = itemsno.Content.Trim();
                }
            }
            else
            {
                url = itemsno.Content.Trim();
            }
            // WebLink's result is used only for the external browser; a browser panel is always
            // given the raw url.
            string link = BrowserPanel.WebLink(url);
            if (bpanel == null && BaseApplication.App.Settings.UseExternalBrowser && link != null)
            {
                try
                {
                    ProcessStartInfo sInfo = new ProcessStartInfo(link);
                    Process.Start(sInfo);
                    return;
                }
                catch (Exception)
                {

                }
            }
            // This runs when a target pane was passed, when the external browser is off, or when
            // starting it threw.
            if (bpanel == null)
            {
                bpanel = TradePanel.TradePanelInstance.addBrowserPanel(true, true);
            }

            bpanel.setUrl(url);
        }

        public static void getNewsContent(News item)
        {
            setNewsContent(item, null);
        }

        #region Component Designer generated code
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // NewsPanel
            // 
            this.ClientSize = new System.Drawing.Size(396, 295);
            this.Name = "NewsPanel";
            this.wasChanged = true;
            this.ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// The view menu entry opens each selected item in turn, each in the external browser or a
        /// new browser panel.
        /// </summary>
        private void clickForOpenNews(object sender, EventArgs _event)
        {
            foreach (NewsItem itemsno in list2.SelectedItems)
            {
                setNewsContent(itemsno.News, null);
            }
        }
        private void clickForGetNewsContent(object sender, EventArgs _event)
        {
            foreach (NewsItem itemsno in list2.SelectedItems)
            {
                getNewsContent(itemsno.News);
            }
        }
        private void clickForCreateToday(object sender, EventArgs _event)
        {
            new CreateNewsScr(FApp);
        }
        /// <summary>
        /// Replaces the base linking: a symbol from a linked panel only updates the search filter
        /// and is not passed on to other panels.
        /// </summary>
        public override void changeSymbol(string newName, bool notifyLinkingPanels)
        {
            if (newsRequest != null)
            {
                newsRequest.SetSymbol(newName);
            }
        }
    }
}
