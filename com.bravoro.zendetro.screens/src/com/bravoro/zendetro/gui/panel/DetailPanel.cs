/*
 * Shows one instrument's quote as caption and value labels in four columns, with a symbol lookup
 * on top. A symbol picked in the lookup or dropped on the panel either goes to a linked panel or
 * reaches changeSymbol. changeSymbol moves the Quote1 and Quote3 subscriptions to the new
 * instrument and fills the labels at once from cached trades and the last quote. Live quotes then
 * arrive at newQuote, which hops to the UI thread and writes the labels. lastQuote and the
 * lookComboSuppress flag are the state these methods share; destroy undoes the cache
 * subscriptions.
 */
using System;
using System.Drawing;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.gui;
using com.bravoro.zendetro.gui.element;
using com.bravoro.zendetro.util;
using com.bravoro.zendetro.controls.panels;
using System.Windows.Forms;

namespace com.bravoro.zendetro.gui.panel {
    public class DetailPanel:com.bravoro.zendetro.controls.panels.ApplicationPanelNew {
        public static int PreferredHeight = 66;
        /// <summary>
        /// Only newQuote stores a value here, and it is cleared both by a null message and by
        /// changeSymbol, so its presence means a Quote1 of the current instrument has already been
        /// shown.
        /// </summary>
        Quote1Message lastQuote = null;
        private Label l3;
        public System.Windows.Forms.Panel panel1;
        private Label label15;
        private Label volume;
        private Label label13;
        private Label lasttrade;
        private Label lastvol;
        private Label mkt;
        private Label label12;
        private Label label14;
        private Label spread;
        private Label change;
        private Label label11;
        private Label label10;
        private Label open;
        private Label label8;
        private Label close;
        private Label label9;
        private Label sizeAsk;
        private Label last;
        private Label label4;
        private Label ask;
        private Label label7;
        private Label label6;
        private Label label5;
        private Label low;
        private Label label2;
        private Label label1;
        private Label sizeBid;
        private Label bid;
        private Label high;
        private Label descr;
        /// <summary>
        /// These colours go only to the change and last labels. Nothing resets them on a symbol
        /// change or a null message, so the previous instrument's colours stay until a later Quote1
        /// sets them again.
        /// </summary>
        private Color colorUp = Color.Green;
        private Color colorDown = Color.Red;
        /// <summary>
        /// The lookup is created with the panel, so it already exists when jbInit fills its items
        /// from the cache.
        /// </summary>
        public Lookup symbolsLookup = new Lookup();
        /// <summary>
        /// True only for the moment changeSymbol writes SelectedItems. While it is true,
        /// symbolsLookup_SelectedItemsChanged does nothing.
        /// </summary>
        private bool lookComboSuppress = false;
        /// <summary>
        /// Set once by the constructor and may be null.
        /// </summary>
        private ApplicationPanelNew linkedPanel;
        private bool combodropSuppress=false;

        public DetailPanel(com.bravoro.zendetro.BaseApplication app,ApplicationPanelNew linkedPanel):
            base(app) {
            this.linkedPanel = linkedPanel;
            Icon = Resources.getIcon("resources.panels.icons.informers.ico");
            // The lookup is added to panel1 later, after jbInit creates it. BringToFront is called
            // again at the end so it stays above the labels.
            symbolsLookup.Bounds = new Rectangle(0, 0, 150, 23);
            symbolsLookup.BringToFront();
            symbolsLookup.SelectedItemsChange += new StringHandler(symbolsLookup_SelectedItemsChanged);
            symbolsLookup.LookupStyle=LookupStyle.Symbols;
            symbolsLookup.AllowAddNew = true;
            symbolsLookup.Combo.AllowMultySelect=false;
            // jbInit must run before any use of panel1 below, because InitializeComponent is what
            // creates panel1 and its labels.
            jbInit();
            VisName = Resources.getResource("panel.detail");
            dockState = Crownwood.DotNetMagic.Docking.State.DockLeft;
            _floatState = false;
            panel1.Controls.Add(symbolsLookup);
            panel1.MouseMove += new MouseEventHandler(panel1_MouseMove);
            panel1.DragEnter+=new DragEventHandler(panel1_DragEnter);
            panel1.DragDrop+=new DragEventHandler(panel1_DragDrop);
            panel1.AllowDrop = true;
            panel1.Click+=new EventHandler(panel1_Enter);
            this.Enter += new System.EventHandler(this.symbolsLookup_Enter);
            // The cache's event holds a reference to this panel until destroy removes the handler.
            FApp.MultiDataCache.OnAddInstrumentEvent += new OnAddInstrumentDelegate(OnAddInstrument);
            // Child labels would otherwise swallow mouse moves and clicks, so they get the panel's
            // drag-start and focus handlers too.
            foreach (Control c in panel1.Controls) {
                if (c is Label){
                    c.MouseMove += new MouseEventHandler(panel1_MouseMove);
                    c.Click+=new EventHandler(panel1_Enter);
                }
            }
            guiHelper.transVerticalX(panel1);
            symbolsLookup.BringToFront();
        }
        /// <summary>
        /// Replaces the lookup list with only the instruments that allow options. combodropSuppress
        /// is set here and never reset.
        /// </summary>
        public void OptionMode() {
            combodropSuppress = true;
            // Entries that are not IInstrument, or that do not allow options, are skipped. The
            // kept ones are added by their ToString text.
            System.Collections.ArrayList all = FApp.MultiDataCache.GetInstrumentListByType();
            System.Collections.ArrayList instruments = new System.Collections.ArrayList();
            for (int i = 0; i < all.Count; i++) {
                if (all[i] is IInstrument) {
                    if (((IInstrument)all[i]).AllowOptions) {
                        instruments.Add(all[i].ToString());
                    }
                }
            }
            // The same fill call as in jbInit is used, so the list is rebuilt in the same way but
            // with only the filtered names.
            symbolsLookup.AddItemsWithClear(instruments.ToArray(),true,Utils.defaultSymbol);
        }
        /// <summary>
        /// Called by the data cache when an instrument is added. It can run off the UI thread, so
        /// it re-posts itself to the combo's thread. Duplicate names are skipped.
        /// </summary>
        private void OnAddInstrument(BaseDataCache ctl, IInstrument rderEntryBase) {
            if (symbolsLookup == null) return;
            // BeginInvoke returns at once, so the caller is not blocked and the name is added
            // later on the combo's thread.
            if (symbolsLookup.Combo.InvokeRequired) {
                symbolsLookup.Combo.BeginInvoke(new OnAddInstrumentDelegate(OnAddInstrument),new object[]{ctl,rderEntryBase});
            } else {
                // The check is made against whatever the combo holds at that moment. After
                // OptionMode, a newly added instrument is listed here whether or not it allows
                // options.
                if (!symbolsLookup.Combo.Items.Contains(rderEntryBase.Name))
                    symbolsLookup.Combo.Items.Add(rderEntryBase.Name);
            }
        }
        /// <summary>
        /// Entering the panel, or clicking it or any of its labels, moves focus into the lookup, so
        /// keyboard input goes to the symbol search.
        /// </summary>
        private void symbolsLookup_Enter(object sender, System.EventArgs e) {
            symbolsLookup.Focus();
        }

        /// <summary>
        /// Its signature matches newQuote, so a quote can be re-posted to the UI thread through
        /// BeginInvoke.
        /// </summary>
        private delegate void QuoteMessageHandler(QuoteMessage message);
        private void panel1_Enter(object sender, System.EventArgs e) {
            symbolsLookup.Focus();
        }
        public override void newQuote(QuoteMessage message) {
            // Quote callbacks can arrive off the UI thread; the message is re-posted to the thread
            // that owns the labels and this call returns at once, so all label writes below run on
            // the UI thread.
            if (ask != null && ask.InvokeRequired) {
                ask.BeginInvoke(new QuoteMessageHandler(newQuote), new object[] { message });
                return;
            }
            // A null message resets every field to "0.0" and clears lastQuote, so the next Quote1
            // sets no up/down colours.
            if (message == null) {
                open.Text = "0.0";
                close.Text = "0.0";
                high.Text = "0.0";
                low.Text = "0.0";
                sizeBid.Text = "0.0";
                sizeAsk.Text = "0.0";
                bid.Text = "0.0";
                ask.Text = "0.0";
                volume.Text = "0.0";
                lastvol.Text = "0.0";
                high.Text = "0.0";
                spread.Text = "0.0";
                last.Text = "0.0";
                change.Text = "0.0";
                mkt.Text = "";
                lasttrade.Text = "";
                descr.Text = "";
                lastQuote = null;
                return;
            }
            // A Quote3 message only updates the last-trade fields (time, size, price) and returns;
            // it never touches lastQuote or the price colours.
            if (message.Type == QuoteMessage.Quote3Type) {
                Quote3Message m = (Quote3Message)message;
                // This branch reads instrument without a null check. Its callers reach it only
                // with an instrument set: changeSymbol and UpdateSettings check first, and the
                // listeners are attached only after an instrument is found.
                lasttrade.Text = Utils.getLocalTime(m.UTCTime, FApp.Settings, instrument.DataCache).ToLongTimeString();
                // With ShowLots the trade size is divided by LotSize, e.g. a size of 500 with a
                // LotSize of 100 shows as 5.
                if (FApp.Settings.ShowLots) {
                    lastvol.Text = instrument.DataCache.formatPrice(((Quote3Message)m).Size / instrument.LotSize);
                } else {
                    lastvol.Text = instrument.DataCache.formatPrice(((Quote3Message)m).Size);
                }
                // Prices use the formatPrice overload that takes the symbol, while sizes and
                // volume use the overload without it.
                last.Text = instrument.DataCache.formatPrice(m.Symbol, ((Quote3Message)m).Price);
                return;
            } else
                if (message.Type == QuoteMessage.Quote1Type) {
                    Quote1Message m = (Quote1Message)message;
                    // With no instrument, a Quote1 still updates the company name, the colours and
                    // lastQuote, but no price fields.
                    if (instrument != null) {
                        open.Text = instrument.DataCache.formatPrice(m.Symbol, m.Open);

                        // A zero PrevClose leaves the previously shown close in place rather than
                        // writing 0.
                        if (m.PrevClose != 0) {
                            close.Text = instrument.DataCache.formatPrice(m.Symbol, m.PrevClose);
                        }
                        high.Text = instrument.DataCache.formatPrice(m.Symbol, m.High);
                        low.Text = instrument.DataCache.formatPrice(m.Symbol, m.Low);
                        sizeBid.Text = instrument.DataCache.formatPrice(m.Symbol, m.BidSize);
                        sizeAsk.Text = instrument.DataCache.formatPrice(m.Symbol, m.AskSize);
                        bid.Text = instrument.DataCache.formatPrice(m.Symbol, m.Bid);
                        ask.Text = instrument.DataCache.formatPrice(m.Symbol, m.Ask);
                        volume.Text = instrument.DataCache.formatPrice(m.VolumeTotal);
                        high.Text = instrument.DataCache.formatPrice(m.Symbol, m.High);
                        // Spread is Bid minus Ask, so a bid of 10.00 and an ask of 10.05 shows as
                        // -0.05.
                        spread.Text = instrument.DataCache.formatPrice(m.Symbol, m.Bid - m.Ask);
                        change.Text = instrument.DataCache.formatPrice(m.Symbol, m.Change);

                        mkt.Text = m.Market;
                    }
                    descr.Text = m.Company;
                    // Colours are set only from the second Quote1 after a symbol change, since the
                    // first one has no previous quote to compare against.
                    if (lastQuote != null) {
                        // Zero counts as up: a Change of 0 shows green, and only a negative Change
                        // shows red.
                        if (m.Change<0)
                            change.ForeColor = colorDown;
                        else
                            change.ForeColor = colorUp;

                        // An unchanged last price leaves the colour of the last field as it was.
                        if (m.LastPice - lastQuote.LastPice > 0) {
                            last.ForeColor = colorUp;
                        } else if (m.LastPice - lastQuote.LastPice < 0) {
                            last.ForeColor = colorDown;
                        }
                    }
                    // A clone is stored as the baseline for the next comparison of last prices.
                    lastQuote = (Quote1Message)((QuoteMessage)m).GetClone();
                }
        }

        /// <summary>
        /// InitializeComponent creates the labels that Localize then retitles and moves. The lookup
        /// is filled last with all the sorted instrument names.
        /// </summary>
        public override void jbInit() {
            InitializeComponent();
            Localize();
            symbolsLookup.AddItemsWithClear(FApp.MultiDataCache.getSortedInstrumNames(),true,Utils.defaultSymbol);
        }
        /// <summary>
        /// With a linked panel the chosen symbol goes to that panel instead of this one.
        /// </summary>
        void symbolsLookup_SelectedItemsChanged(string text) {
            if (!lookComboSuppress) {
                if (symbolsLookup.SelectedItems != null) {
                    if (linkedPanel != null) {
                        string name = symbolsLookup.SelectedItems;
                            // The linked panel is told with notifyLinked set to true, and this
                            // panel's own instrument does not change.
                            linkedPanel.changeSymbol(name, true);
                    } else {
                        changeSymbol(symbolsLookup.SelectedItems, true);
                    }
                }
            }
        }
        /// <summary>
        /// With a linked panel, dropped items are routed through the trade panel to the linked
        /// panel. If there is no TradePanelInstance, the drop is ignored.
        /// </summary>
        protected override void list1_DropOperation(object[] droppedItems) {
            if (linkedPanel != null) {
                if (com.bravoro.zendetro.controls.panels.TradePanel.TradePanelInstance != null) {
                    com.bravoro.zendetro.controls.panels.TradePanel.TradePanelInstance.ProcessPanelDropOperaion(linkedPanel, droppedItems);
                }
                
            } else {
                base.list1_DropOperation(droppedItems);
            }
        }
        /// <summary>
        /// Switching moves the Quote1 and Quote3 subscriptions from the old instrument to the new
        /// one. Selecting the current name again returns early, before anything is reset or the
        /// linked panel is notified.
        /// </summary>
        public override void changeSymbol(string newName, bool notifyLinked) {
            
            // newName must not be null, since Trim is called on it first. After trimming, " ABC "
            // and "ABC" compare equal below.
            newName = newName.Trim();
            if (instrument != null) {
                if (newName == instrument.Name) {
                    return;
                }

                instrument.DataCache.QuoteController.removeListener(instrument.Name, this, QuoteMessage.Quote1Type);
                instrument.DataCache.QuoteController.removeListener(instrument.Name, this, QuoteMessage.Quote3Type);
                // Only the three last-trade fields are reset here. The Quote1 fields keep their
                // old values until newQuote(instrument.LastQuote) below overwrites them, and they
                // stay as they were if the new name is not found.
                lasttrade.Text = "0.0";
                lastvol.Text = "0.0";
                last.Text = "0.0";
            }
            // lastQuote is cleared before the first quote of the new instrument arrives, so that
            // quote does not set colours from the old instrument's prices.
            lastQuote = null;
            // For an unknown name the result is null. The panel then holds no subscription and
            // shows only the plain caption.
            instrument = FApp.MultiDataCache.getInstrumentByName(newName);
            if (instrument != null) {
                // The latest cached trade and the last Quote1 are shown straight away, before the
                // listeners are attached, so the panel is filled without waiting for a live tick.
                Quote3Message[] l = com.bravoro.zendetro.BaseApplication.App.MultiDataCache.GetTrades(instrument.Name);
                if (l != null && l.Length > 0) {
                    // Only the last element of the cached trade array is shown.
                    newQuote(l[l.Length - 1]);
                }
                // A null LastQuote goes through newQuote's null branch, so every field reads "0.0"
                // and the text fields are cleared.
                newQuote(instrument.LastQuote);
                instrument.DataCache.QuoteController.addListener(instrument.Name, this, QuoteMessage.Quote1Type);
                instrument.DataCache.QuoteController.addListener(instrument.Name, this, QuoteMessage.Quote3Type);
                String companyName = "";
                // A company name C gives the caption "C, " followed by the panel.detail resource.
                // An empty name gives the resource alone.
                if (instrument.getCompanyName().Length>0)
                    companyName = instrument.getCompanyName()+", ";
                VisName =companyName+ Resources.getResource("panel.detail");
                // lookComboSuppress stops the lookup's change event from calling changeSymbol
                // again or forwarding the symbol to the linked panel when the selection is set
                // from code.
                lookComboSuppress = true;
                symbolsLookup.SelectedItems = newName;
                lookComboSuppress = false;
            } else {
                VisName = Resources.getResource("panel.detail");
            }
            // An empty name (after Trim) is not passed to the base class.
            if (newName.Length>0)
                base.changeSymbol(newName, notifyLinked);
        }
        /// <summary>
        /// Only the last trade is redrawn, which refreshes the last-volume field when the lot
        /// display changes. The Quote1 fields are left as they are. The lot division reads
        /// FApp.Settings.ShowLots, not the showLots argument, which goes only to the base.
        /// </summary>
        public override void UpdateSettings(bool showLots) {
            base.UpdateSettings(showLots);
            // Nothing is refreshed while no instrument is selected.
            if (instrument == null) return;
            Quote3Message[] l = com.bravoro.zendetro.BaseApplication.App.MultiDataCache.GetTrades(instrument.Name);
            if (l != null && l.Length > 0) {
                newQuote(l[l.Length - 1]);
            }
        }
        /// <summary>
        /// Returns fixed text that does not depend on the selected symbol.
        /// </summary>
        public override string ToString() {
            return "DETAILSPANEL";
        }

        /// <summary>
        /// Besides translating the captions, this widens and shifts the columns cumulatively: the
        /// column offsets grow by 30, 60 and 90. Calling it a second time would move the labels
        /// again.
        /// </summary>
        public void Localize() {
            label1.Text = Resources.getResource("High")+":";
            label2.Text = Resources.getResource("Bid")+":";
            l3.Text = Resources.getResource("Size")+":";
            // In the first column only the value labels widen by 30, and the captions stay where
            // the designer put them.
            high.Width += 30;
            bid.Width += 30;
            sizeBid.Width += 30;

            label4.Text = Resources.getResource("Last")+":";
            label5.Text = Resources.getResource("Low")+":";
            label6.Text = Resources.getResource("Ask")+":";
            label7.Text = Resources.getResource("Size")+":";

            label4.Left += 30;
            label5.Left += 30;
            label6.Left += 30;
            label7.Left += 30;

            // For example, last starts at x 178 with width 70 and ends at x 208 with width 100, so
            // its right edge is 308, just left of the third column's captions, which move from x
            // 252 to 312.
            last.Left += 30;
            low.Left += 30;
            ask.Left += 30;
            sizeAsk.Left += 30;

            last.Width += 30;
            low.Width += 30;
            ask.Width += 30;
            sizeAsk.Width += 30;

            label11.Text = Resources.getResource("Change")+":";
            label10.Text = Resources.getResource("Open")+":";
            label9.Text = Resources.getResource("Close")+":";
            label8.Text = Resources.getResource("Spread")+":";

            label10.Left += 60;
            label8.Left += 60;
            label11.Left += 60;
            label9.Left += 60;

            // The third column's values move from x 302 to 362 and widen from 68 to 98, ending at
            // 460, before the fourth column's captions at 374 + 90 = 464.
            change.Left += 60;
            open.Left += 60;
            close.Left += 60;
            spread.Left += 60;

            change.Width += 30;
            open.Width += 30;
            close.Width += 30;
            spread.Width += 30;

            label15.Text = Resources.getResource("Volume")+":";
            label14.Text = Resources.getResource("Last Trade")+":";
            label13.Text = Resources.getResource("Last Vol.")+":";
            label12.Text = Resources.getResource("Mkt")+":";

            label15.Left += 90;
            label14.Left += 90;
            label13.Left += 90;
            label12.Left += 90;

            volume.Left += 90;
            lasttrade.Left += 90;
            lastvol.Left += 90;
            mkt.Left += 90;

            volume.Width += 30;
            lasttrade.Width += 30;
            lastvol.Width += 30;
            // mkt widens by 50 instead of 30, so it grows from 74 to 124 pixels starting at x 540.
            mkt.Width += 50;
        }
        /// <summary>
        /// Designer layout before Localize runs: caption and value pairs at x 2/50, 138/178,
        /// 252/302 and 374/450, with rows about 14 pixels apart. The caption texts set here are
        /// fallbacks that Localize replaces.
        /// </summary>
        private void InitializeComponent() {
            this.panel1 = new System.Windows.Forms.Panel();
            this.label15 = new System.Windows.Forms.Label();
            this.volume = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.lasttrade = new System.Windows.Forms.Label();
            this.lastvol = new System.Windows.Forms.Label();
            this.mkt = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.label14 = new System.Windows.Forms.Label();
            this.spread = new System.Windows.Forms.Label();
            this.change = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.open = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.close = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.sizeAsk = new System.Windows.Forms.Label();
            this.last = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.ask = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.low = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.sizeBid = new System.Windows.Forms.Label();
            this.bid = new System.Windows.Forms.Label();
            this.high = new System.Windows.Forms.Label();
            this.l3 = new System.Windows.Forms.Label();
            this.descr = new System.Windows.Forms.Label();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.label15);
            this.panel1.Controls.Add(this.volume);
            this.panel1.Controls.Add(this.label13);
            this.panel1.Controls.Add(this.lasttrade);
            this.panel1.Controls.Add(this.lastvol);
            this.panel1.Controls.Add(this.mkt);
            this.panel1.Controls.Add(this.label12);
            this.panel1.Controls.Add(this.label14);
            this.panel1.Controls.Add(this.spread);
            this.panel1.Controls.Add(this.change);
            this.panel1.Controls.Add(this.label11);
            this.panel1.Controls.Add(this.label10);
            this.panel1.Controls.Add(this.open);
            this.panel1.Controls.Add(this.label8);
            this.panel1.Controls.Add(this.close);
            this.panel1.Controls.Add(this.label9);
            this.panel1.Controls.Add(this.sizeAsk);
            this.panel1.Controls.Add(this.last);
            this.panel1.Controls.Add(this.label4);
            this.panel1.Controls.Add(this.ask);
            this.panel1.Controls.Add(this.label7);
            this.panel1.Controls.Add(this.label6);
            this.panel1.Controls.Add(this.label5);
            this.panel1.Controls.Add(this.low);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.sizeBid);
            this.panel1.Controls.Add(this.bid);
            this.panel1.Controls.Add(this.high);
            this.panel1.Controls.Add(this.l3);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(528, 62);
            this.panel1.TabIndex = 64;
            // 
            // label15
            // 
            this.label15.Location = new System.Drawing.Point(374, 4);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(74, 16);
            this.label15.TabIndex = 95;
            this.label15.Text = "Volume: ";
            // 
            // volume
            // 
            this.volume.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.volume.ForeColor = System.Drawing.SystemColors.ControlText;
            this.volume.Location = new System.Drawing.Point(450, 4);
            this.volume.Name = "volume";
            this.volume.Size = new System.Drawing.Size(74, 16);
            this.volume.TabIndex = 102;
            // 
            // label13
            // 
            this.label13.Location = new System.Drawing.Point(374, 32);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(74, 16);
            this.label13.TabIndex = 97;
            this.label13.Text = "Last Vol.: ";
            // 
            // lasttrade
            // 
            this.lasttrade.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lasttrade.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lasttrade.Location = new System.Drawing.Point(450, 18);
            this.lasttrade.Name = "lasttrade";
            this.lasttrade.Size = new System.Drawing.Size(74, 16);
            this.lasttrade.TabIndex = 101;
            // 
            // lastvol
            // 
            this.lastvol.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lastvol.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lastvol.Location = new System.Drawing.Point(450, 32);
            this.lastvol.Name = "lastvol";
            this.lastvol.Size = new System.Drawing.Size(74, 16);
            this.lastvol.TabIndex = 100;
            // 
            // mkt
            // 
            this.mkt.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.mkt.ForeColor = System.Drawing.SystemColors.ControlText;
            this.mkt.Location = new System.Drawing.Point(450, 46);
            this.mkt.Name = "mkt";
            this.mkt.Size = new System.Drawing.Size(74, 16);
            this.mkt.TabIndex = 99;
            // 
            // label12
            // 
            this.label12.Location = new System.Drawing.Point(374, 46);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(74, 16);
            this.label12.TabIndex = 98;
            this.label12.Text = "Mkt: ";
            // 
            // label14
            // 
            this.label14.Location = new System.Drawing.Point(374, 18);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(74, 16);
            this.label14.TabIndex = 96;
            this.label14.Text = "Last Trade: ";
            // 
            // spread
            // 
            this.spread.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.spread.ForeColor = System.Drawing.SystemColors.ControlText;
            this.spread.Location = new System.Drawing.Point(302, 46);
            this.spread.Name = "spread";
            this.spread.Size = new System.Drawing.Size(68, 16);
            this.spread.TabIndex = 94;
            // 
            // change
            // 
            this.change.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.change.ForeColor = System.Drawing.SystemColors.ControlText;
            this.change.Location = new System.Drawing.Point(302, 4);
            this.change.Name = "change";
            this.change.Size = new System.Drawing.Size(68, 16);
            this.change.TabIndex = 93;
            // 
            // label11
            // 
            this.label11.Location = new System.Drawing.Point(252, 4);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(48, 16);
            this.label11.TabIndex = 87;
            this.label11.Text = "Change: ";
            // 
            // label10
            // 
            this.label10.Location = new System.Drawing.Point(252, 18);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(48, 16);
            this.label10.TabIndex = 88;
            this.label10.Text = "Open: ";
            // 
            // open
            // 
            this.open.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.open.ForeColor = System.Drawing.SystemColors.ControlText;
            this.open.Location = new System.Drawing.Point(302, 18);
            this.open.Name = "open";
            this.open.Size = new System.Drawing.Size(68, 16);
            this.open.TabIndex = 92;
            // 
            // label8
            // 
            this.label8.Location = new System.Drawing.Point(252, 46);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(48, 16);
            this.label8.TabIndex = 90;
            this.label8.Text = "Spread: ";
            // 
            // close
            // 
            this.close.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.close.ForeColor = System.Drawing.SystemColors.ControlText;
            this.close.Location = new System.Drawing.Point(302, 32);
            this.close.Name = "close";
            this.close.Size = new System.Drawing.Size(68, 16);
            this.close.TabIndex = 91;
            // 
            // label9
            // 
            this.label9.Location = new System.Drawing.Point(252, 32);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(48, 16);
            this.label9.TabIndex = 89;
            this.label9.Text = "Close: ";
            // 
            // sizeAsk
            // 
            this.sizeAsk.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.sizeAsk.ForeColor = System.Drawing.SystemColors.ControlText;
            this.sizeAsk.Location = new System.Drawing.Point(178, 46);
            this.sizeAsk.Name = "sizeAsk";
            this.sizeAsk.Size = new System.Drawing.Size(70, 16);
            this.sizeAsk.TabIndex = 83;
            // 
            // last
            // 
            this.last.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.last.ForeColor = System.Drawing.SystemColors.ControlText;
            this.last.Location = new System.Drawing.Point(178, 4);
            this.last.Name = "last";
            this.last.Size = new System.Drawing.Size(70, 16);
            this.last.TabIndex = 86;
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(138, 4);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(38, 16);
            this.label4.TabIndex = 79;
            this.label4.Text = "Last: ";
            // 
            // ask
            // 
            this.ask.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.ask.ForeColor = System.Drawing.SystemColors.ControlText;
            this.ask.Location = new System.Drawing.Point(178, 32);
            this.ask.Name = "ask";
            this.ask.Size = new System.Drawing.Size(70, 16);
            this.ask.TabIndex = 84;
            // 
            // label7
            // 
            this.label7.Location = new System.Drawing.Point(138, 46);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(38, 16);
            this.label7.TabIndex = 82;
            this.label7.Text = "Size: ";
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(138, 32);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(38, 16);
            this.label6.TabIndex = 81;
            this.label6.Text = "Ask: ";
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(138, 18);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(38, 16);
            this.label5.TabIndex = 80;
            this.label5.Text = "Low: ";
            // 
            // low
            // 
            this.low.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.low.ForeColor = System.Drawing.SystemColors.ControlText;
            this.low.Location = new System.Drawing.Point(178, 18);
            this.low.Name = "low";
            this.low.Size = new System.Drawing.Size(70, 16);
            this.low.TabIndex = 85;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(2, 34);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(46, 16);
            this.label2.TabIndex = 72;
            this.label2.Text = "Bid: ";
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(2, 20);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(46, 16);
            this.label1.TabIndex = 71;
            this.label1.Text = "High: ";
            // 
            // sizeBid
            // 
            this.sizeBid.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.sizeBid.ForeColor = System.Drawing.SystemColors.ControlText;
            this.sizeBid.Location = new System.Drawing.Point(50, 48);
            this.sizeBid.Name = "sizeBid";
            this.sizeBid.Size = new System.Drawing.Size(86, 16);
            this.sizeBid.TabIndex = 76;
            // 
            // bid
            // 
            this.bid.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.bid.ForeColor = System.Drawing.SystemColors.ControlText;
            this.bid.Location = new System.Drawing.Point(50, 34);
            this.bid.Name = "bid";
            this.bid.Size = new System.Drawing.Size(86, 16);
            this.bid.TabIndex = 75;
            // 
            // high
            // 
            this.high.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.high.ForeColor = System.Drawing.SystemColors.ControlText;
            this.high.Location = new System.Drawing.Point(50, 22);
            this.high.Name = "high";
            this.high.Size = new System.Drawing.Size(86, 14);
            this.high.TabIndex = 74;
            // 
            // l3
            // 
            this.l3.Location = new System.Drawing.Point(2, 48);
            this.l3.Name = "label3";
            this.l3.Size = new System.Drawing.Size(46, 16);
            this.l3.TabIndex = 73;
            this.l3.Text = "Size: ";
            // 
            // descr
            // 
            this.descr.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.descr.ForeColor = System.Drawing.Color.RoyalBlue;
            this.descr.Location = new System.Drawing.Point(2, 2);
            this.descr.Name = "descr";
            this.descr.Size = new System.Drawing.Size(392, 16);
            this.descr.TabIndex = 64;
            // 
            // DetailPanel
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(528, 62);
            this.Controls.Add(this.panel1);
            this.Name = "Detail Quote";
            this.Text = "Detail Quote";
            this.Controls.SetChildIndex(this.panel1, 0);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        /// <summary>
        /// Listeners are removed through MultiDataCache here, whereas changeSymbol adds them on the
        /// instrument's DataCache.QuoteController.
        /// </summary>
        public override void destroy() {
            // When FApp is null, both the unsubscribe and the listener removal are skipped, but
            // base.destroy still runs.
            if (FApp != null)
                FApp.MultiDataCache.OnAddInstrumentEvent -= new OnAddInstrumentDelegate(OnAddInstrument);
            if (instrument != null && FApp!=null) {
                FApp.MultiDataCache.removeListener(instrument.Name, this, QuoteMessage.Quote1Type);
                FApp.MultiDataCache.removeListener(instrument.Name, this, QuoteMessage.Quote3Type);
            }
            base.destroy();
        }

        /// <summary>
        /// Any mouse move with a button held starts a copy drag carrying the current instrument,
        /// which can be null, wrapped in an object array.
        /// </summary>
        private void panel1_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e) {
            // DoDragDrop does not return until the drag ends, so this handler finishes only after
            // the drop or cancel.
            if (e.Button != MouseButtons.None) {
                object[] obj = new object[1] { instrument };
                panel1.DoDragDrop(obj, DragDropEffects.Copy);
            }
        }

        private void panel1_DragEnter(object sender, System.Windows.Forms.DragEventArgs e) {
            // The trade panel decides whether the drag is accepted. Without a TradePanelInstance
            // this handler does nothing.
            if (com.bravoro.zendetro.controls.panels.TradePanel.TradePanelInstance != null) {
                com.bravoro.zendetro.controls.panels.TradePanel.TradePanelInstance.ProcessPanelDragEnter(this, e);
            } 
        }

        /// <summary>
        /// Three drop formats are accepted in order: a string, an object array, or a tree node
        /// whose Tag is turned into a string.
        /// </summary>
        private void panel1_DragDrop(object sender, System.Windows.Forms.DragEventArgs e) {
            if (e.Data.GetDataPresent(typeof(string))) {
                object value = e.Data.GetData(typeof(string));
                if (value != null) {
                    // All three formats end in list1_DropOperation, so with a linked panel a drop
                    // is routed the same way as any other panel drop.
                    list1_DropOperation(new object[] { value });
                }
            } else if (e.Data.GetDataPresent(typeof(object[]))) {
                object[] instrs = (object[])e.Data.GetData(typeof(object[]));
                if (instrs != null)
                    list1_DropOperation(instrs);
            }
            else if (e.Data.GetDataPresent(typeof(Crownwood.DotNetMagic.Controls.Node))) {
                // Convert.ToString turns a null Tag into an empty string, so a tree node without a
                // Tag still passes one empty name on.
                Crownwood.DotNetMagic.Controls.Node sNode = (Crownwood.DotNetMagic.Controls.Node)e.Data.GetData(typeof(Crownwood.DotNetMagic.Controls.Node));
                if (sNode != null)
                    list1_DropOperation(new object[] { Convert.ToString(sNode.Tag) });
            }
        }
    }
}
