/*
 * A time-and-sales panel that lists an instrument's trades. changeSymbol looks up the instrument,
 * replays its cached trades through populate and subscribes to quote messages of type 4 and type
 * 1. Type 1 messages update the last bid and ask and the change flags. Each type 4 message becomes
 * a TradeItem row whose annotation text and colour depend on where its price lies relative to that
 * stored bid and ask. Both subscriptions are removed on a symbol change and in destroy. An
 * optional DetailPanel sits in a top panel that a double-click on the splitter collapses or
 * restores, and the six colours and the row limit are exposed as DynProperty lists for the
 * settings round trip.
 */
using System;
using System.Collections;
using System.Drawing;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.controls.panels;
using com.bravoro.zendetro.gui.element;
using com.bravoro.zendetro.gui.screen;
using com.bravoro.zendetro.util;
using com.bravoro.zendetro.message;
using System.Windows.Forms;

namespace com.bravoro.zendetro.gui.panel {
    public class TradesPanel : ApplicationPanelNew {


        /// <summary>
        /// Set to "u" when the latest type 1 message moved the bid by at least 1e-10, and to ""
        /// when the bid stayed the same.
        /// </summary>
        private String up = "";//will become "u" or ""
        /// <summary>
        /// Tracks the ask in the same way that up tracks the bid.
        /// </summary>
        private String down = "";//will become "u" or ""
        public Panel panel1;
        public Panel panel2;
        private Splitter splitter1;
        
        /// <summary>
        /// Created only when the constructor's addDetailsPanel is true, and null otherwise, so each
        /// use checks for null.
        /// </summary>
        DetailPanel dp;

        /// <summary>The panel's instrument (the base class's instrument, set in changeSymbol).</summary>
        private IInstrument Instrument
        {
            get { return instrument; }
        }
        ApplicationPanelNew linkedPanel;
        /// <summary>
        /// Static, so all TradesPanel instances share it: row ids are unique across panels in the
        /// process, not within one panel, and the counter is never reset.
        /// </summary>
        static int idcounter = 0;

        /// <summary>
        /// Zero means no bid has been received yet, and the annotation methods then fall back to
        /// the mid result.
        /// </summary>
        private double __lastBid = 0;
        private double __lastAsk = 0;
        
        /// <summary>
        /// The two mid colours start out equal, so trades on either side of the mid look the same
        /// until setColors gives them different values.
        /// </summary>
        public Color cMIDLO = Color.FromArgb(0, 192, 0);
        public Color cMIDHI = Color.FromArgb(0, 192, 0);
        public Color cBIDLO = Color.FromArgb(250, 50, 50);
        public Color cBID = Color.FromArgb(250, 0, 0);
        public Color cASKHI = Color.FromArgb(0, 250, 0);
        public Color cASK = Color.FromArgb(50, 250, 50);

        /// <summary>
        /// Removes the same two subscriptions (types 4 and 1) that changeSymbol adds, then destroys
        /// the detail panel before the base panel.
        /// </summary>
        public override void destroy() {
            if (Instrument != null) {
                Instrument.DataCache.QuoteController.removeListener(this.Instrument.Name, this, 4);
                Instrument.DataCache.QuoteController.removeListener(this.Instrument.Name, this, 1);
            }
            if (dp != null) {
                dp.destroy();
            }
            base.destroy();
        }

        public ApplicationPanelNew LinkedPanel
        {
            get { return linkedPanel; }
            set { linkedPanel = value; }
        }

        /// <summary>
        /// Rebuilds every row so that sizes are recomputed under the new ShowLots setting, because
        /// the division by lot size happens only in addTrade. populate clears the table again
        /// itself.
        /// </summary>
        public override void UpdateSettings(bool showLots)
        {
            this.list2.clearAll();
            populate();
            base.UpdateSettings(showLots);
        }

        /// <summary>
        /// The annotation, colour and flags come from the bid and ask held at the moment of the
        /// call. Trades replayed by populate therefore use the latest quote, not the quote at the
        /// time of the trade.
        /// </summary>
        private void addTrade(Quote3Message mess) 
        {            
            string annotation = getAnnotationText(mess);
            String udflags = getUDFlags();
            double q = mess.Size;
            // Example: Size 500 with LotSize 100 and ShowLots on gives a quantity of 5. With no
            // instrument or FApp the raw size is kept.
            if (Instrument != null && FApp != null)
                if (FApp.Settings.ShowLots)
                    q = q / Instrument.LotSize;

            // The shared counter, turned into a string, becomes the row id.
            TradeItem t = new TradeItem(idcounter + "", this.Instrument, mess.UTCTime, udflags, mess.Price, q, mess.Exchange, annotation, this.FApp.Settings);

            list2.addItem(t);
            // Colours row 0, which the code treats as the row just added. Any exception, such as
            // one from an empty table, is swallowed and the row keeps its default colours.
            try
            {   
                Color color = getAnnotationColor(mess);
                // Setting the selection colour as well keeps the colour visible while the row is
                // selected.
                list2.table.Rows[0].DefaultCellStyle.ForeColor = color;
                list2.table.Rows[0].DefaultCellStyle.SelectionForeColor = color;
            }
            catch (Exception)
            { }
            
            idcounter++;
        }

        /// <summary>
        /// Replays the cached trades for the current instrument in array order through addTrade, so
        /// each replayed trade also advances idcounter. With no instrument, or no cached trades,
        /// the table stays empty.
        /// </summary>
        public override void populate() {
            list2.clearAll();
            if (Instrument != null) {
                Quote3Message[] trades = BaseApplication.App.MultiDataCache.GetTrades(Instrument.Name);
                if (trades != null) {
                    for (int i = 0; i < trades.Length; i++) {
                        this.addTrade(trades[i]);
                    }
                }
            }
            base.populate();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="app"></param>
        /// <param name="addDetailsPanel">true to add a quote detail panel above the table</param>
        public TradesPanel(BaseApplication app, bool addDetailsPanel) : base(app) 
        {
            // jbInit must run before the detail panel is added, because it creates panel1, panel2
            // and list2.
            this.Icon = util.Resources.getIcon("resources.panels.icons.trades.ico");
            jbInit();

            this.VisName = util.Resources.getResource("Last Trades");
            this.dockState = Crownwood.DotNetMagic.Docking.State.DockLeft;
            if (addDetailsPanel)
            {
                dp = new DetailPanel(app, this);
                // The detail panel's own panel is hosted in the top panel1, above the splitter.
                this.panel1.Controls.Add(dp.panel1);
            }
            _floatState = false;

            this.EnableAdvancedTitleBar();
        }

        /// <summary>
        /// Type 4 messages are moved to the table's UI thread with BeginInvoke and come back into
        /// this method there. Type 1 messages only update fields and run on the calling thread.
        /// Every other type is ignored.
        /// </summary>
        public override void newQuote(QuoteMessage message) {
            if (message.Type == 4) {
                if (list2 == null || list2.table == null)
                    return;
                if (list2.table.InvokeRequired) {
                    list2.table.BeginInvoke(new QuoteDelegate(this.newQuote), new object[] { message });
                    return;
                }
                Quote3Message t = (Quote3Message)message;
                this.addTrade(t);
            } else if (message.Type == 1) {
                Quote1Message qm = (Quote1Message)message;
                // Example: with a stored bid of 10.00, a new bid of 10.00 gives up "" and a new
                // bid of 10.01 gives up "u". The first quote compares against 0, so any nonzero
                // bid sets "u".
                if (Math.Abs(__lastBid - qm.Bid) < 1e-10)
                    up = "";
                else
                    up = "u";

                if (Math.Abs(__lastAsk - qm.Ask) < 1e-10)
                    down = "";
                else
                    down = "u";

                // The new values are stored only after both comparisons, so the next message is
                // compared with this one.
                __lastBid = qm.Bid;
                __lastAsk = qm.Ask;                     
            }
        }

        /// <summary>
        /// Results: both sides changed gives "b/a/u", only the bid gives "b/u", only the ask gives
        /// "a/u", and neither gives "".
        /// </summary>
        private String getUDFlags() 
        {
            string s = "";
            if (up != "")
                s = s + "b/";
            if (down != "")
                s = s + "a/";
            if (s != "")
                s = s + "u";
            return s;
        }

        /// <summary>
        /// Before the first bid, or when bid &gt;= ask, every trade is "trade mid". Otherwise the
        /// checks run in order. Example: bid 10.00 and ask 10.10 give a mid of 10.05, so 10.04 is
        /// "closer to bid" and exactly 10.05 is "closer to ask".
        /// </summary>
        public String getAnnotationText(Quote3Message mess)
        {
            if (__lastBid == 0 || __lastBid >= __lastAsk)
            {
                return "trade mid";
            }
            else
            {
                if (mess.Price < __lastBid)
                    return "below bid";
                else if (mess.Price == __lastBid)
                    return "at bid";
                else if (mess.Price > __lastAsk)
                    return "above ask";
                else if (mess.Price == __lastAsk)
                    return "at ask";
                else
                {
                    double spread_width = __lastAsk - __lastBid;
                    double mid = __lastBid + spread_width / 2;
                    if (mess.Price < mid)
                        return "closer to bid";
                    else
                        return "closer to ask";
                }
            }
        }

        /// <summary>
        /// Mirrors the branches of getAnnotationText one for one, so a row's colour always matches
        /// its annotation, and a change to one method needs the same change in the other.
        /// </summary>
        public Color getAnnotationColor(Quote3Message mess)
        {
            if (__lastBid == 0 || __lastBid >= __lastAsk)
            {
                return cMIDLO;
            }
            else
            {
                if (mess.Price < __lastBid)
                    return cBIDLO;
                else if (mess.Price == __lastBid)
                    return cBID;
                else if (mess.Price > __lastAsk)
                    return cASKHI;
                else if (mess.Price == __lastAsk)
                    return cASK;
                else
                {
                    double spread_width = __lastAsk - __lastBid;
                    double mid = __lastBid + spread_width / 2;
                    if (mess.Price < mid)
                        return cMIDLO;
                    else
                        return cMIDHI;
                }
            }
        }

        /// <summary>
        /// Reads six ARGB integers by name. A missing key or a failed cast stops at that point, so
        /// colours already assigned are kept and the later ones keep their old values.
        /// </summary>
        public override void setColors(ArrayList properties)
        {
            try
            {
                
                cMIDLO = Color.FromArgb((int)DynProperty.getPropValue(properties, "cMIDLO"));
                cMIDHI = Color.FromArgb((int)DynProperty.getPropValue(properties, "cMIDHI"));
                cBIDLO = Color.FromArgb((int)DynProperty.getPropValue(properties, "cBIDLO"));
                cBID = Color.FromArgb((int)DynProperty.getPropValue(properties, "cBID"));
                cASKHI = Color.FromArgb((int)DynProperty.getPropValue(properties, "cASKHI"));
                cASK = Color.FromArgb((int)DynProperty.getPropValue(properties, "cASK"));
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Uses the same six names that setColors reads, so this list can be passed straight back
        /// to setColors.
        /// </summary>
        public override ArrayList getColors(string group)
        {
            ArrayList resultRowColor = new ArrayList();
            resultRowColor.Add(new DynProperty("cMIDLO", cMIDLO.ToArgb(), DynProperty.COLOR, group));
            resultRowColor.Add(new DynProperty("cMIDHI", cMIDHI.ToArgb(), DynProperty.COLOR, group));
            resultRowColor.Add(new DynProperty("cBIDLO", cBIDLO.ToArgb(), DynProperty.COLOR, group));
            resultRowColor.Add(new DynProperty("cBID", cBID.ToArgb(), DynProperty.COLOR, group));
            resultRowColor.Add(new DynProperty("cASKHI", cASKHI.ToArgb(), DynProperty.COLOR, group));
            resultRowColor.Add(new DynProperty("cASK", cASK.ToArgb(), DynProperty.COLOR, group));
            return resultRowColor;
        }

        /// <summary>
        /// The "clear all" item is added before addMenusToEnd, so it comes before the common menu
        /// items. iinit must precede addList1, which puts the table into panel2.
        /// </summary>
        public override void jbInit() {
            iinit();
            item = new System.Windows.Forms.ToolStripMenuItem(util.Resources.getResource("popup.clearall"));
            item.Click += new System.EventHandler(this.clickClearall);
            popupMenu1.Items.Add(item);
            this.addMenusToEnd(true);
            this.addList1();
        }

        public void addList1() {

            // Six columns. The last array holds the untranslated resource keys, in the same order
            // as the translated headers.
            list2 = new SelectedTableNew(popupMenu1, new string[] { util.Resources.getResource("inf.Time"),
                                                                        util.Resources.getResource("inf.Action"),
                                                                        util.Resources.getResource("inf.Price"),
                                                                        util.Resources.getResource("inf.Size"),
                                                                        util.Resources.getResource("inf.Exchange"),
                                                                        util.Resources.getResource("inf.Annotation")
            },
                    new double[] { 50, 50, 50, 50, 50, 50 }, true, new int[] { 0, 0, 0, 1, 0, 0 }, new bool[] { false, false, false, false, false, false, }, -1,
                    new String[] {"inf.Time", "inf.Action", "inf.Price", "inf.Size", "inf.Exchange", "inf.Annotation"});
            ((AdvancedDataGridViewTextBoxColumn)list2.table.Columns[3]).ViewMode = AdvancedDataGridViewTextBoxColumnViewModes.Data_bar;

            // Hides Action, Exchange and Annotation by default. The annotation colour is still
            // applied to each row.
            list2.setDisplayed(1,false);
            list2.setDisplayed(4,false);
            list2.setDisplayed(5,false);

            list2.setAllowGrouping(0, 6, false);
            // Default row limit, which can be changed through the "max rows in table" property.
            list2.rowsMax = 100;

            this.list2.Dock = DockStyle.Fill;
            this.panel2.Controls.Add(this.list2);

            list2.TypesOfItems = this.singleTypes;
            list2.DropOperation += new Const.OnDropOperation(list1_DropOperation);
            list2.BringToFront();

            this.clickGrid(null, null);
            this.clickAutosize(null, null);

            list2.table.AllowColumnFiltering = true;

            this.SetFocuseClickOnEachControl(list2, true);
        }

        public override string ToString()
        {
            return "TRADESPANEL";
        }

        /// <summary>
        /// Controls are added as splitter, panel2, panel1. Windows Forms docks from the last-added
        /// control first, so panel1 takes the top, the splitter sits below it and panel2 fills the
        /// remaining space.
        /// </summary>
        private void iinit()
        {
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            // Starts at the detail panel's height even when no DetailPanel was added.
            this.panel1.Size = new System.Drawing.Size(658, DetailPanel.PreferredHeight);
            this.panel1.TabIndex = 32;
            // 
            // panel2
            // 
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(0, 80);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(658, 392);
            this.panel2.TabIndex = 34;
            // 
            // splitter1
            // 
            this.splitter1.Dock = System.Windows.Forms.DockStyle.Top;
            this.splitter1.Location = new System.Drawing.Point(0, 80);
            // Zero limits let the splitter be dragged until the top panel has no height, the same
            // state the double-click toggle produces.
            this.splitter1.MinExtra = 0;
            this.splitter1.MinSize = 0;
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new System.Drawing.Size(658, 2);
            this.splitter1.TabIndex = 35;
            this.splitter1.TabStop = false;
            this.splitter1.DoubleClick += new System.EventHandler(this.toggleQoutePanelVisibility);
            // 
            // TradesPanel
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(400, 350);
            this.Controls.Add(this.splitter1);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Name = "Time and Sales";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.ResumeLayout(false);

        }

        /// <summary>
        /// The property name must stay identical to the key that callBack reads.
        /// </summary>
        public override System.Collections.ArrayList Properties
        {
            get
            {
                ArrayList res = base.Properties;
                res.Add(new DynProperty("max rows in table", list2.rowsMax, DynProperty.INTEGER, "General"));
                return res;
            }
        }

        /// <summary>
        /// The base settings are applied first. A missing or non-integer value leaves rowsMax
        /// unchanged.
        /// </summary>
        public override void callBack(System.Collections.ArrayList properties)
        {
            base.callBack(properties);
            try
            {
                list2.rowsMax = (int)DynProperty.getPropValue(properties, "max rows in table");
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Only a height of exactly 0 counts as collapsed. Any other height, including one set by
        /// dragging, collapses the panel.
        /// </summary>
        private void toggleQoutePanelVisibility(object sender, EventArgs e)
        {
            if (panel1.Height == 0)
                panel1.Height = DetailPanel.PreferredHeight;
            else
                panel1.Height = 0;
        }

        /// <summary>
        /// With a linked panel, the drop is passed to the TradePanel instance, and nothing happens
        /// when there is none. Without a linked panel, the base handling runs.
        /// </summary>
        protected override void list1_DropOperation(object[] droppedItems) 
        {
            if (linkedPanel != null)
            {                
                if (TradePanel.TradePanelInstance != null)
                {
                    (TradePanel.TradePanelInstance).ProcessPanelDropOperaion(linkedPanel, droppedItems);
                }
            }
            else
                base.list1_DropOperation(droppedItems);
        }

        /// <summary>
        /// Choosing the current symbol again returns at once, with no repopulation and no
        /// notification. An unknown name leaves the table empty, the instrument null and
        /// base.changeSymbol uncalled.
        /// </summary>
        public override void changeSymbol(string newName, bool notifyLinked)  
        {
            if (this.Instrument != null) 
            {
                if (newName == this.Instrument.Name)
                    return;
                else 
                {
                    Instrument.DataCache.QuoteController.removeListener(this.Instrument.Name, this, 4);
                    Instrument.DataCache.QuoteController.removeListener(this.Instrument.Name, this, 1);
                }
            }
            this.list2.clearAll();
            this.instrument = FApp.MultiDataCache.getInstrumentByName(newName);
            if (Instrument == null)
                return;
            // Cached trades are loaded first, and live listeners are added afterwards.
            this.populate();
            Instrument.DataCache.QuoteController.addListener(Instrument.Name, this, 4);
            Instrument.DataCache.QuoteController.addListener(Instrument.Name, this, 1);

            String cmpName = "";
            // A non-empty company name is prefixed with ", " before the panel title; otherwise the
            // plain title is shown.
            if (Instrument.getCompanyName().Length > 0)
                cmpName = Instrument.getCompanyName() + ", ";

            VisName = cmpName + util.Resources.getResource("Last Trades");
            if (dp != null)
                dp.changeSymbol(newName, false);
            base.changeSymbol(newName, notifyLinked);
        }

        /// <summary>
        /// Used for the BeginInvoke call in newQuote.
        /// </summary>
        delegate void QuoteDelegate(QuoteMessage message);
    }

}
