/*
 * Builds the account and instrument header of an order entry: an account lookup, an instrument
 * lookup with a description line, and three stacked market tab strips of which one is visible.
 * Populate fills the accounts, and an account selection raises MultyAccountChanged and refills the
 * instruments for SelectedAccount. An instrument selection updates the description and tab
 * captions, picks the strip from the instrument and the user's rights, and raises SymbolChanged,
 * while a tab change raises MarketChanged. SetSymbol and SetAccount use the shared eventEnabled
 * flag to select without raising SymbolChanged or MultyAccountChanged. Destroy removes the cache
 * subscriptions that the constructor makes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using com.bravoro.zendetro.gui.element;
using com.bravoro.zendetro.util;
using com.bravoro.zendetro.cache;

namespace com.bravoro.zendetro.controls.panels
{
    /// <summary>
    /// SymbolChanged and MultyAccountChanged are held back while eventEnabled is false, but
    /// MarketChanged is raised whatever the flag says.
    /// </summary>
    public class AccountSymbolOEElement : OrderEntryBase
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        private Label accountLabel;
        private Label symbolLabel;
        private RadioButton optionsRadioButton;
        private RadioButton spotRadioButton;
        private TableLayoutPanel tableLayoutPanel1;
        private Label description;
        private Panel vertSeparator;
        private TableLayoutPanel marketPanel;
        private Lookup symbolsLookup;
        private GroupBox groupBox2;
        private Lookup usersLookup;
        /// <summary>
        /// The three strips share one position: marketTab has spot and option tabs, marketTab2 a
        /// single spot tab, and marketTab3 spot, option and bet tabs.
        /// SymbolsLookup_SelectedItemsChange and the AllowOptions setter decide which one is
        /// visible.
        /// </summary>
        private TabControl marketTab;
        private TabPage tabPage1;
        private TabPage tabPage2;
        private TabControl marketTab2;
        private TabPage tabPage3;
        private TabPage tabPage5;
        private TabPage tabPage6;
        private TabPage tabPage7;
        private TabControl marketTab3;
        private TabPage tabPage8;
        private TabPage tabPage9;
        private TabPage tabPage10;

        /// <summary>
        /// Setting this also forces the spot-only strip to show, whatever the value is, until the
        /// next symbol change picks a strip again.
        /// </summary>
        public bool AllowOptions
        {
            get
            {
                return allowOptions;
            }
            set
            {
                // allowOptions only feeds the getter, while SymbolsLookup_SelectedItemsChange
                // decides from the instrument's own AllowOptions.
                allowOptions = value;
                marketPanel.Visible = value;
                marketTab2.Visible = true;
                marketTab.Visible = false;
                marketTab3.Visible = false;
            }
        }
        /// <summary>
        /// Starts true. SetSymbol and SetAccount clear it for their own selection and then set it
        /// to true again.
        /// </summary>
        private bool eventEnabled = true;
        private Orientation panelOrientation = Orientation.Vertical;
        private bool allowOptions;
        private MarketChangedHandler multyAccountChanged;
        private InstrumentChangedHandler symbolChanged;
        private MarketChangedHandler marketChanged;
        private RouteChangedHandler routeChanged;

        /// <summary>
        /// Creates a new AccountSymbol on a specified MultiDataCache.
        /// </summary>
        /// <param name="multiDataCache">MultiDataCache.</param>
        public AccountSymbolOEElement(MultiDataCache multiDataCache, SessionSettings sessionSettings)
            : base(multiDataCache, sessionSettings)
        {
            // InitializeComponent has to run first, since every line below works on controls it
            // creates.
            InitializeComponent();

            // These pixel-sized fonts replace the fonts set in the designer code.
            description.Font = new Font("Microsoft Sans Serif", 11F, GraphicsUnit.Pixel);
            optionsRadioButton.Font = new Font("Microsoft Sans Serif", 11F, GraphicsUnit.Pixel);
            spotRadioButton.Font = new Font("Microsoft Sans Serif", 11F, GraphicsUnit.Pixel);
            symbolLabel.Font = new Font("Microsoft Sans Serif", 11F, GraphicsUnit.Pixel);
            accountLabel.Font = new Font("Microsoft Sans Serif", 11F, GraphicsUnit.Pixel);

            symbolsLookup.LookupStyle = LookupStyle.Symbols;
            symbolsLookup.Combo.AllowMultySelect = false;
            symbolsLookup.Combo.UsualBehaviour = false;
            symbolsLookup.Combo.AutoCompleteMode = AutoCompleteMode.None;
            // Typing a new instrument into the lookup is allowed only for users who have
            // FUNCTION_ADD_INSTRUMENTS.
            symbolsLookup.Combo.AllowNewItem = BaseApplication.App.MultiDataCache.isAllowed("FUNCTION_ADD_INSTRUMENTS", null);

            // Overrides the designer's AddAll = true for the account lookup.
            usersLookup.AddAll = false;
            // These cache subscriptions outlive the control unless Destroy is called, because
            // Dispose does not remove them.
            multiDataCache.AccountsGroupManager.UpdateAccountGroups += OnCacheChanged;
            multiDataCache.AddMultiInstrument += OnMultiInstrumentAdded;
            multiDataCache.RemoveMultiInstrument += OnMultiInstrumentRemoved;
            // OnCacheChanged has three overloads, and each += binds the one whose parameters match
            // that event's delegate type.
            multiDataCache.RenameMultiInstrumentEvent += OnCacheChanged;

            // Labels are localized after InitializeComponent, so the captions set there are only
            // placeholders.
            Localize();
        }

        /// <summary>
        /// All three instrument events reload the instrument list, which keeps its old content when
        /// no account resolves.
        /// </summary>
        private void OnCacheChanged(string oldName, string newName)
        {
            FillInstruments();
        }

        private void OnMultiInstrumentRemoved(string name)
        {
            FillInstruments();
        }

        private void OnMultiInstrumentAdded(string name)
        {
            FillInstruments();
        }

        /// <summary>
        /// Keeps account-group entries in the account list in sync. Groups appear in brackets, and
        /// new ones are inserted at the top. For example, a new group "Desk" becomes "[Desk]" at
        /// index 0, and a removed group "Old" takes "[Old]" out of the list.
        /// </summary>
        private void OnCacheChanged(List<string> oldNames, List<string> newNames)
        {
            for (int i = 0; i < newNames.Count; i++)
            {
                if (!usersLookup.Combo.Items.Contains(newNames[i]))
                {
                    usersLookup.Combo.Items.Insert(0, "[" + newNames[i] + "]");
                }
            }
            // Removal runs after insertion, so a name in both lists ends up out of the list: new
            // ["A"] and old ["A"] insert "[A]" and then remove it.
            for (int i = 0; i < oldNames.Count; i++)
            {
                usersLookup.Combo.Items.Remove("[" + oldNames[i] + "]");
            }
        }

        public override void OnAddInstrumentDelegate(IInstrument instr)
        {
            if (symbolsLookup != null)
            {
                // Names already in the list are skipped, and new ones are appended at the end.
                if (!symbolsLookup.Combo.Items.Contains(instr.Name))
                {
                    symbolsLookup.Combo.Items.Add(instr.Name);
                }
            }
        }

        public void Localize()
        {
            accountLabel.Text = Resources.getResource("orderentry.accountsymbol.account");
            symbolLabel.Text = Resources.getResource("orderentry.accountsymbol.symbol");
            spotRadioButton.Text = Resources.getResource("orderentry.accountsymbol.spot");
            optionsRadioButton.Text = Resources.getResource("orderentry.accountsymbol.options");
        }

        /// <summary>
        /// The four events keep their handlers in private delegates, which the raising code tests
        /// for null before calling.
        /// </summary>
        public event MarketChangedHandler MultyAccountChanged
        {
            add
            {
                multyAccountChanged += value;
            }
            remove
            {
                multyAccountChanged -= value;
            }
        }

        public event InstrumentChangedHandler SymbolChanged
        {
            add
            {
                symbolChanged += value;
            }
            remove
            {
                symbolChanged -= value;
            }
        }

        public event MarketChangedHandler MarketChanged
        {
            add
            {
                marketChanged += value;
            }
            remove
            {
                marketChanged -= value;
            }
        }

        public event RouteChangedHandler RouteChanged
        {
            add
            {
                routeChanged += value;
            }
            remove
            {
                routeChanged -= value;
            }
        }

        /// <summary>
        /// Whatever a caller sets here, the next SetSymbol, or the next SetAccount that gets past
        /// its early returns, leaves it true.
        /// </summary>
        public bool EventEnabled
        {
           get
           {
               return eventEnabled;
           }
           set
           {
               eventEnabled = value;
           }
        }
        public override void Populate()
        {
            // Only accounts are filled here. The instrument list is filled by FillInstruments when
            // an account is selected or when the cache's instrument events fire.
            FillAccounts();
        }

        /// <summary>
        /// In single-connection mode the active user's account is passed to the lookup, so it can
        /// be preselected. Admins get accounts and groups, while other users get accounts only.
        /// </summary>
        private void FillAccounts()
        {
            Account account = null;
            if (multiDataCache.IsSingleConnection)
            {
                User user = multiDataCache.ActiveUser;
                if (user != null)
                {
                    account = user.Account;
                }
            }

            string[] res;
            // Because admins see groups too, SelectedAccount may later have to resolve a group
            // name.
            if (multiDataCache.IsUserAdmin())
            {
                res = GetAccountsAndGroupsList();
            }
            else
            {
                res = GetAccountsList();
            }

            usersLookup.AddItemsWithClear(res, true, account != null ? account.ToString() : null);
        }

        /// <summary>
        /// The instrument list is reloaded only when the current selection resolves to an account.
        /// Otherwise the old list stays as it is.
        /// </summary>
        private void FillInstruments()
        {
            // Reads SelectedAccount, so when it is called from UsersLookup_SelectedItemsChange it
            // sees the account the user just chose.
            Account acc = SelectedAccount;
            if (acc != null)
            {
                string[] list = GetInstrumentsList();
                // The list is replaced, and Utils.defaultSymbol is passed as the entry to select.
                symbolsLookup.AddItemsWithClear(list, true, Utils.defaultSymbol);
            }
        }

        /// <summary>
        /// Resolves the selected lookup entry to one account, trying three forms in turn. A group
        /// name resolves to the first of its member ids found in the cache, or null if none is
        /// found. A comma-separated list resolves to its first id. Any other text is looked up as a
        /// plain account id. No selection gives null.
        /// </summary>
        public Account SelectedAccount
        {
            get
            {
                string accountName = usersLookup.SelectedItems; 

                string[] accs = null;
                if (accountName == null)
                {
                    accs = null;
                }
                else
                {
                    if (multiDataCache != null)
                    {
                        // Only a non-empty result is treated as a group. A null or empty result
                        // falls through to the comma and plain-id tests.
                        accs = multiDataCache.AccountsGroupManager.GetAccountsFromGroup(accountName);
                    }
                }
                // A group with members returns here even when no member resolves, so the comma and
                // plain-id lookups are never tried for a group name.
                if (accs != null && accs.Length > 0)
                {
                    foreach (string acc in accs)
                    {
                        object res = multiDataCache.GetAccountById(acc);
                        if (res != null)
                        {
                            return (Account)res;
                        }
                    }
                    return null;
                }

                if (accountName != null)
                {
                    if (accountName.Contains(","))
                    {
                        string[] accs1 = accountName.Split(',');
                        if (accs1.Length > 0)
                        {
                            // Only the text before the first comma is used, untrimmed: "A1,A2"
                            // looks up "A1", and "A1 ,A2" looks up "A1 ".
                            return multiDataCache.GetAccountById(accs1[0]);
                        }
                        else
                        {
                            return null;
                        }
                    }
                }
                if (accountName == null)
                {
                    return null;
                }
                else
                {
                // Text without a comma, such as "A1", is looked up as it stands.
                return multiDataCache.GetAccountById(accountName);
                }
            }
        }

        public IInstrument SelectedSymbol
        {
            get
            {
                string name = symbolsLookup.SelectedItems;
                // The whole selected text is passed to the cache as the instrument name, and no
                // selection gives null.
                if (name != null)
                {
                    return multiDataCache.getInstrumentByName(name);
                }
                else
                {
                    return null;
                }
            }
        }

        public string SelectedRoute
        {
            get
            {
                string route = symbolsLookup.SelectedItems;
                return Utils.ExcludeRoute(route);
            }
        }

        /// <summary>
        /// Swaps the route part of the selected instrument name. The route is whatever follows the
        /// last ':'. For example, with "EUR/USD:A" selected and route "B", the method selects
        /// "EUR/USD:B", but only if that entry already exists in the list. A name with no ':'
        /// simply gets ":B" appended.
        /// </summary>
        public void TrySelectRoute(string route)
        {
            string name = symbolsLookup.SelectedItems;
            if (name == null)
            {
                return;
            }
            if (name.Contains(":"))
            {
                name = name.Substring(0, name.LastIndexOf(":"));
            }
            name = name + ":" + route;
            if (symbolsLookup.Combo.Items.Contains(name))
            {
                symbolsLookup.Combo.SelectedItem = name;
            }
        }

        /// <summary>
        /// Handles every instrument change from symbolsLookup: it refreshes the description,
        /// relabels the tabs, shows exactly one of the three tab strips and then notifies
        /// SymbolChanged. The height is saved first and put back after the relabeling, so longer
        /// tab captions or a wrapped description never resize the panel.
        /// </summary>
        private void SymbolsLookup_SelectedItemsChange(string selected)
        {
            int height = this.Height;
            IInstrument s = SelectedSymbol;
            // A multi-instrument clears the description. No instrument leaves the previous
            // description and tab captions in place.
            if (s is MultiInstrument)
            {
                description.Text = "";
            }
            else if (s != null)
            {
                description.Text = s.getCompanyName();
            }

            if (s != null)
            {
                // Captions are padded with spaces. For an instrument named X, the three-tab strip
                // reads " X order ", " Option on X " and " Bet on X ".
                this.marketTab.TabPages[0].Text = " " + s.Name + " order ";
                this.marketTab.TabPages[1].Text = " Option on " + s.Name + " ";

                this.marketTab2.TabPages[0].Text = " " + s.Name + " order ";

                this.marketTab3.TabPages[0].Text = " " + s.Name + " order ";
                this.marketTab3.TabPages[1].Text = " Option on " + s.Name + " ";
                this.marketTab3.TabPages[2].Text = " Bet on " + s.Name + " ";
            }
            // The height is put back only when it changed, so an unchanged height is not set
            // again.
            if (this.Height != height)
            {
                this.Height = height;
            }

            // A three-tab strip (spot, option, bet) is shown when the instrument allows options,
            // the user has FUNCTION_OPTIONS and the selected item name does not contain "options".
            // Without FUNCTION_BETTING the two-tab strip (spot, option) is shown. In every other
            // case only the single spot tab shows.
            if (s != null && s.AllowOptions && BaseApplication.App.MultiDataCache.isAllowed("FUNCTION_OPTIONS", null))
            {
                // An entry such as "X Options" is matched case-insensitively through ToLower and
                // falls back to the single spot tab even when options are allowed.
                if ((symbolsLookup.SelectedItems == null || symbolsLookup.SelectedItems.ToLower().IndexOf("options") == -1))
                {
                    if (BaseApplication.App.MultiDataCache.isAllowed("FUNCTION_BETTING", null))
                    {
                        marketTab3.Visible = true;
                        marketTab2.Visible = false;
                        marketTab.Visible = false;
                        // Hiding and showing tab strips raises no SelectedIndexChanged, so the
                        // handler is called directly to report the market of the strip just shown.
                        marketTabOnSelectedIndexChanged2(null, null);
                    }
                    else
                    {
                        marketTab2.Visible = false;
                        marketTab3.Visible = false;
                        marketTab.Visible = true;
                        // As with the three-tab strip, the two-tab handler is called directly so
                        // that MarketChanged reports the market of its selected tab.
                        marketTabOnSelectedIndexChanged(null, null);
                    }
                }
                else
                {
                    marketTab.Visible = false;
                    marketTab3.Visible = false;
                    marketTab2.Visible = true;

                    // When falling back to the spot-only strip, a hidden strip left on a non-spot
                    // tab is reset to tab 0. Only one of the two strips is reset per call because
                    // of the else-if.
                    if (marketTab.SelectedIndex == 1)
                    {
                        marketTab.SelectedIndex = 0;
                    }
                    else if (marketTab3.SelectedIndex != 0)
                    {
                        marketTab3.SelectedIndex = 0;
                    }
                }
            }
            else
            {
                // A missing instrument, one without options, or a user without FUNCTION_OPTIONS
                // gets the same spot-only strip and hidden-strip reset as the fallback above.
                marketTab.Visible = false;
                marketTab3.Visible = false;
                marketTab2.Visible = true;

                if (marketTab.SelectedIndex == 1)
                {
                    marketTab.SelectedIndex = 0;
                }
                else if (marketTab3.SelectedIndex != 0)
                {
                    marketTab3.SelectedIndex = 0;
                }
            }

            // SetSymbol clears eventEnabled around its own selection, so a programmatic symbol
            // change raises no SymbolChanged.
            if (eventEnabled && symbolChanged != null)
            {
                // The instrument passed may be null when the selection does not resolve in the
                // cache.
                symbolChanged(s);
            }
        }

        private void OnCacheChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Builds a caption for a trade type. "SPOT" and "OPTIONS" are the only values recognized,
        /// and any other value gives an empty string.
        /// </summary>
        public string getNameByTrade(string trade)
        {
            // With "X" selected, SPOT gives "X " followed by the orders resource text, and OPTIONS
            // gives the option-on resource text, a space and "X".
            string res = "";
            if (trade == "SPOT")
            {
                res = symbolsLookup.SelectedItems + " " + Resources.getResource("orderentry.accountsymbol.orders");
            }
            else if (trade == "OPTIONS") 
            {
                res = Resources.getResource("orderentry.accountsymbol.optionson") + " " + symbolsLookup.SelectedItems;
            }
            return res;
        }

        /// <summary>
        /// Suppresses SymbolChanged while the symbol is set from outside, then turns events back on
        /// unconditionally.
        /// </summary>
        public override void SetSymbol(string symbol)
        {
            eventEnabled = false;
            symbolsLookup.SelectedItems = symbol;
            eventEnabled = true;
        }

        /// <summary>
        /// Selects an account without raising MultyAccountChanged. The method returns early if the
        /// account is already selected or is "All". A null account still toggles eventEnabled but
        /// selects nothing.
        /// </summary>
        public override void SetAccount(string account)
        {
            // Because this is a string comparison, reselecting the current account, or passing
            // null while nothing is selected, does nothing.
            if (usersLookup.SelectedItems == account)
            {
                return;
            }
            // The "All" entry is never selected through this method.
            if (account == "All")
            {
                return;
            }
            eventEnabled = false;
            if (account != null)
            {
                usersLookup.SelectedItems = account;
            }
            eventEnabled = true;
        }

        protected override void OnResize(EventArgs e)
        {
            // base.OnResize runs first, so Resize listeners are notified before the column width
            // changes.
            base.OnResize(e);
            // Below 350 px wide the label column is collapsed to give the lookups room, and at 350
            // px or more it is set back to 173. The width check stops the layout from being
            // rewritten on every resize.
            if (panelOrientation == System.Windows.Forms.Orientation.Vertical)
            {
                // hide labels column to gain some space
                if (Width < 350)
                {
                    // The designer starts this column at 172, so the first resize at 350 px or
                    // more sets it to 173. A panel 340 px wide gets a zero-width label column.
                    if (this.tableLayoutPanel1.ColumnStyles[0].Width != 0)
                    {
                        this.tableLayoutPanel1.ColumnStyles[0].Width = 0;
                    }
                }
                else
                {
                    if (this.tableLayoutPanel1.ColumnStyles[0].Width != 173)
                    {
                        this.tableLayoutPanel1.ColumnStyles[0].Width = 173;
                    }
                }
            }
        }

        /// <summary>
        /// CheckedChanged fires for both the radio button losing its check and the one gaining it,
        /// so only the checked one reports a market.
        /// </summary>
        private void spotRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            if (marketChanged != null && spotRadioButton.Checked)
            {
                marketChanged("Spot");
            }
        }

        private void optionsRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            if (marketChanged != null && optionsRadioButton.Checked)
            {
                marketChanged("Options");
            }
            
        }

        /// <summary>
        /// Notifies listeners before reloading instruments, because the instrument list depends on
        /// the account that SelectedAccount now resolves.
        /// </summary>
        private void UsersLookup_SelectedItemsChange(string selected)
        {
            if (multyAccountChanged != null && eventEnabled)
            {
                // Listeners get the raw selected text, which may be a group name or a
                // comma-separated list rather than one account id.
                multyAccountChanged(selected);
            }
            // FillInstruments runs whether or not eventEnabled is set.
            FillInstruments();
        }

        /// <summary>
        /// Undoes the cache subscriptions made in the constructor, and has to be called before the
        /// control is dropped.
        /// </summary>
        public void Destroy()
        {
            base.Destroy();
            if (multiDataCache != null)
            {
                // Each -= has to match a += in the constructor, because only a handler for the
                // same method and instance is removed.
                multiDataCache.AccountsGroupManager.UpdateAccountGroups -= OnCacheChanged;
                multiDataCache.AddMultiInstrument -= OnMultiInstrumentAdded;
                multiDataCache.RemoveMultiInstrument -= OnMultiInstrumentRemoved;
                multiDataCache.RenameMultiInstrumentEvent -= OnCacheChanged;
            }
        }

        public Orientation PanelOrientation
        {
            set
            {
            }
        }

        /// <summary>
        /// Maps the two-tab strip to a market: index 0 is Spot and index 1 is Options. Any other
        /// index, including -1 when no tab is selected, reports "Bets".
        /// </summary>
        private void marketTabOnSelectedIndexChanged(object sender, EventArgs e)
        {
            // Called directly with null arguments from SymbolsLookup_SelectedItemsChange, as well
            // as by the tab control.
            if (marketChanged != null)
            {
                if (marketTab.SelectedIndex == 0)
                {
                    marketChanged("Spot");
                }
                else if (marketTab.SelectedIndex == 1)
                {
                    marketChanged("Options");
                }
                else
                {
                    marketChanged("Bets");
                }
            }
        }

        /// <summary>
        /// Same mapping for the three-tab strip, where index 2 is the bet tab.
        /// </summary>
        private void marketTabOnSelectedIndexChanged2(object sender, EventArgs e)
        {
            if (marketChanged != null)
            {
                if (marketTab3.SelectedIndex == 0)
                {
                    marketChanged("Spot");
                }
                else if (marketTab3.SelectedIndex == 1)
                {
                    marketChanged("Options");
                }
                else
                {
                    marketChanged("Bets");
                }
            }
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support 
        /// </summary>
        private void InitializeComponent()
        {
            this.vertSeparator = new System.Windows.Forms.Panel();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.accountLabel = new System.Windows.Forms.Label();
            this.description = new System.Windows.Forms.Label();
            this.usersLookup = new com.bravoro.zendetro.gui.element.Lookup();
            this.symbolLabel = new System.Windows.Forms.Label();
            this.symbolsLookup = new com.bravoro.zendetro.gui.element.Lookup();
            this.optionsRadioButton = new System.Windows.Forms.RadioButton();
            this.spotRadioButton = new System.Windows.Forms.RadioButton();
            this.marketPanel = new System.Windows.Forms.TableLayoutPanel();
            this.marketTab = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.marketTab2 = new System.Windows.Forms.TabControl();
            this.tabPage3 = new System.Windows.Forms.TabPage();
            this.tabPage5 = new System.Windows.Forms.TabPage();
            this.tabPage6 = new System.Windows.Forms.TabPage();
            this.tabPage7 = new System.Windows.Forms.TabPage();
            this.marketTab3 = new System.Windows.Forms.TabControl();
            this.tabPage8 = new System.Windows.Forms.TabPage();
            this.tabPage9 = new System.Windows.Forms.TabPage();
            this.tabPage10 = new System.Windows.Forms.TabPage();
            this.vertSeparator.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.marketPanel.SuspendLayout();
            this.marketTab.SuspendLayout();
            this.marketTab2.SuspendLayout();
            this.marketTab3.SuspendLayout();
            this.SuspendLayout();
            // 
            // vertSeparator
            // 
            this.vertSeparator.Controls.Add(this.groupBox2);
            this.vertSeparator.Dock = System.Windows.Forms.DockStyle.Right;
            this.vertSeparator.Location = new System.Drawing.Point(605, 5);
            this.vertSeparator.Name = "vertSeparator";
            this.vertSeparator.Size = new System.Drawing.Size(8, 86);
            this.vertSeparator.TabIndex = 29;
            this.vertSeparator.Visible = false;
            // 
            // groupBox2
            // 
            this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left));
            this.groupBox2.Location = new System.Drawing.Point(5, -13);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(200, 116);
            this.groupBox2.TabIndex = 0;
            this.groupBox2.TabStop = false;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 172F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.accountLabel, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.description, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.usersLookup, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.symbolLabel, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.symbolsLookup, 1, 1);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.tableLayoutPanel1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 5);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 3;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 23F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 23F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(605, 64);
            this.tableLayoutPanel1.TabIndex = 24;
            // 
            // accountLabel
            // 
            this.accountLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.accountLabel.AutoEllipsis = true;
            this.accountLabel.Location = new System.Drawing.Point(2, 0);
            this.accountLabel.Margin = new System.Windows.Forms.Padding(2, 0, 3, 0);
            this.accountLabel.Name = "accountLabel";
            this.accountLabel.Size = new System.Drawing.Size(167, 23);
            this.accountLabel.TabIndex = 12;
            this.accountLabel.Text = "Account:";
            this.accountLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // description
            // 
            this.description.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.description.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.description.ForeColor = System.Drawing.Color.DimGray;
            this.description.Location = new System.Drawing.Point(175, 48);
            this.description.Margin = new System.Windows.Forms.Padding(3, 2, 3, 0);
            this.description.Name = "description";
            this.description.Size = new System.Drawing.Size(427, 18);
            this.description.TabIndex = 21;
            this.description.Text = "Eur/usd dollar front of tetst jfkjdf";
            this.description.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // usersLookup
            // 
            this.usersLookup.AddAll = true;
            this.usersLookup.AllowAddNew = false;
            this.usersLookup.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.usersLookup.BackColor = System.Drawing.Color.Transparent;
            this.usersLookup.Location = new System.Drawing.Point(174, 2);
            this.usersLookup.LookupButtonVisible = true;
            this.usersLookup.LookupStyle = com.bravoro.zendetro.gui.element.LookupStyle.Users;
            this.usersLookup.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.usersLookup.MinimumSize = new System.Drawing.Size(47, 23);
            this.usersLookup.Name = "usersLookup";
            this.usersLookup.Padding = new System.Windows.Forms.Padding(1, 1, 1, 1);
            this.usersLookup.SelectedItems = "";
            this.usersLookup.Size = new System.Drawing.Size(429, 23);
            this.usersLookup.TabIndex = 30;
            this.usersLookup.SelectedItemsChange += new com.bravoro.zendetro.util.StringHandler(this.UsersLookup_SelectedItemsChange);
            // 
            // symbolLabel
            // 
            this.symbolLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.symbolLabel.AutoEllipsis = true;
            this.symbolLabel.Location = new System.Drawing.Point(2, 23);
            this.symbolLabel.Margin = new System.Windows.Forms.Padding(2, 0, 3, 0);
            this.symbolLabel.Name = "symbolLabel";
            this.symbolLabel.Size = new System.Drawing.Size(167, 23);
            this.symbolLabel.TabIndex = 14;
            this.symbolLabel.Text = "Instrument:";
            this.symbolLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // symbolsLookup
            // 
            this.symbolsLookup.AddAll = false;
            this.symbolsLookup.AllowAddNew = false;
            this.symbolsLookup.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.symbolsLookup.BackColor = System.Drawing.Color.Transparent;
            this.symbolsLookup.Location = new System.Drawing.Point(174, 25);
            this.symbolsLookup.LookupButtonVisible = true;
            this.symbolsLookup.LookupStyle = com.bravoro.zendetro.gui.element.LookupStyle.Symbols;
            this.symbolsLookup.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.symbolsLookup.MinimumSize = new System.Drawing.Size(47, 23);
            this.symbolsLookup.Name = "symbolsLookup";
            this.symbolsLookup.Padding = new System.Windows.Forms.Padding(1, 1, 1, 1);
            this.symbolsLookup.SelectedItems = "";
            this.symbolsLookup.Size = new System.Drawing.Size(429, 23);
            this.symbolsLookup.TabIndex = 27;
            this.symbolsLookup.SelectedItemsChange += new com.bravoro.zendetro.util.StringHandler(this.SymbolsLookup_SelectedItemsChange);
            // 
            // optionsRadioButton
            // 
            this.optionsRadioButton.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.optionsRadioButton.Cursor = System.Windows.Forms.Cursors.Hand;
            this.optionsRadioButton.Location = new System.Drawing.Point(176, 3);
            this.optionsRadioButton.Name = "optionsRadioButton";
            this.optionsRadioButton.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.optionsRadioButton.Size = new System.Drawing.Size(63, 17);
            this.optionsRadioButton.TabIndex = 1;
            this.optionsRadioButton.Text = "Options";
            this.optionsRadioButton.UseVisualStyleBackColor = true;
            this.optionsRadioButton.Visible = false;
            this.optionsRadioButton.CheckedChanged += new System.EventHandler(this.optionsRadioButton_CheckedChanged);
            // 
            // spotRadioButton
            // 
            this.spotRadioButton.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.spotRadioButton.Checked = true;
            this.spotRadioButton.Cursor = System.Windows.Forms.Cursors.Hand;
            this.spotRadioButton.Location = new System.Drawing.Point(3, 3);
            this.spotRadioButton.Name = "spotRadioButton";
            this.spotRadioButton.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.spotRadioButton.Size = new System.Drawing.Size(167, 17);
            this.spotRadioButton.TabIndex = 0;
            this.spotRadioButton.TabStop = true;
            this.spotRadioButton.Text = "Spot";
            this.spotRadioButton.UseVisualStyleBackColor = true;
            this.spotRadioButton.Visible = false;
            this.spotRadioButton.CheckedChanged += new System.EventHandler(this.spotRadioButton_CheckedChanged);
            // 
            // marketPanel
            // 
            this.marketPanel.ColumnCount = 2;
            this.marketPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 173F));
            this.marketPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.marketPanel.Controls.Add(this.spotRadioButton, 0, 0);
            this.marketPanel.Controls.Add(this.optionsRadioButton, 1, 0);
            this.marketPanel.Location = new System.Drawing.Point(162, 181);
            this.marketPanel.Name = "marketPanel";
            this.marketPanel.RowCount = 2;
            this.marketPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 23F));
            this.marketPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 23F));
            this.marketPanel.Size = new System.Drawing.Size(242, 69);
            this.marketPanel.TabIndex = 26;
            this.marketPanel.Visible = false;
            // 
            // marketTab
            // 
            this.marketTab.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.marketTab.Controls.Add(this.tabPage1);
            this.marketTab.Controls.Add(this.tabPage2);
            this.marketTab.Location = new System.Drawing.Point(0, 69);
            this.marketTab.MaximumSize = new System.Drawing.Size(5000, 22);
            this.marketTab.MinimumSize = new System.Drawing.Size(0, 22);
            this.marketTab.Name = "marketTab";
            this.marketTab.SelectedIndex = 0;
            this.marketTab.Size = new System.Drawing.Size(611, 22);
            this.marketTab.TabIndex = 30;
            this.marketTab.SelectedIndexChanged += new System.EventHandler(this.marketTabOnSelectedIndexChanged);
            // 
            // tabPage1
            // 
            this.tabPage1.Location = new System.Drawing.Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(5, 3, 3, 3);
            this.tabPage1.Size = new System.Drawing.Size(603, 0);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "EUR/USD order";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // tabPage2
            // 
            this.tabPage2.Location = new System.Drawing.Point(4, 22);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage2.Size = new System.Drawing.Size(603, 0);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "Option on EUR/USD";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // marketTab2
            // 
            this.marketTab2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.marketTab2.Controls.Add(this.tabPage3);
            this.marketTab2.ItemSize = new System.Drawing.Size(80, 18);
            this.marketTab2.Location = new System.Drawing.Point(0, 69);
            this.marketTab2.MaximumSize = new System.Drawing.Size(5000, 22);
            this.marketTab2.MinimumSize = new System.Drawing.Size(0, 22);
            this.marketTab2.Multiline = true;
            this.marketTab2.Name = "marketTab2";
            this.marketTab2.SelectedIndex = 0;
            this.marketTab2.Size = new System.Drawing.Size(611, 22);
            this.marketTab2.TabIndex = 31;
            // 
            // tabPage3
            // 
            this.tabPage3.Location = new System.Drawing.Point(4, 22);
            this.tabPage3.Name = "tabPage3";
            this.tabPage3.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage3.Size = new System.Drawing.Size(603, 0);
            this.tabPage3.TabIndex = 0;
            this.tabPage3.Text = "Spot";
            this.tabPage3.UseVisualStyleBackColor = true;
            // 
            // tabPage5
            // 
            this.tabPage5.Location = new System.Drawing.Point(4, 22);
            this.tabPage5.Name = "tabPage5";
            this.tabPage5.Padding = new System.Windows.Forms.Padding(5, 3, 3, 3);
            this.tabPage5.Size = new System.Drawing.Size(603, 0);
            this.tabPage5.TabIndex = 0;
            this.tabPage5.Text = "EUR/USD order";
            this.tabPage5.UseVisualStyleBackColor = true;
            // 
            // tabPage6
            // 
            this.tabPage6.Location = new System.Drawing.Point(4, 22);
            this.tabPage6.Name = "tabPage6";
            this.tabPage6.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage6.Size = new System.Drawing.Size(603, 0);
            this.tabPage6.TabIndex = 1;
            this.tabPage6.Text = "Option on EUR/USD";
            this.tabPage6.UseVisualStyleBackColor = true;
            // 
            // tabPage7
            // 
            this.tabPage7.Location = new System.Drawing.Point(4, 22);
            this.tabPage7.Name = "tabPage7";
            this.tabPage7.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage7.Size = new System.Drawing.Size(603, 0);
            this.tabPage7.TabIndex = 2;
            this.tabPage7.Text = "Bets on EUR/USD";
            this.tabPage7.UseVisualStyleBackColor = true;
            // 
            // marketTab3
            // 
            this.marketTab3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.marketTab3.Controls.Add(this.tabPage8);
            this.marketTab3.Controls.Add(this.tabPage9);
            this.marketTab3.Controls.Add(this.tabPage10);
            this.marketTab3.Location = new System.Drawing.Point(1, 68);
            this.marketTab3.MaximumSize = new System.Drawing.Size(5000, 22);
            this.marketTab3.MinimumSize = new System.Drawing.Size(0, 22);
            this.marketTab3.Name = "marketTab3";
            this.marketTab3.SelectedIndex = 0;
            this.marketTab3.Size = new System.Drawing.Size(611, 22);
            this.marketTab3.TabIndex = 32;
            this.marketTab3.SelectedIndexChanged += new System.EventHandler(this.marketTabOnSelectedIndexChanged2);
            // 
            // tabPage8
            // 
            this.tabPage8.Location = new System.Drawing.Point(4, 22);
            this.tabPage8.Name = "tabPage8";
            this.tabPage8.Padding = new System.Windows.Forms.Padding(5, 3, 3, 3);
            this.tabPage8.Size = new System.Drawing.Size(603, 0);
            this.tabPage8.TabIndex = 0;
            this.tabPage8.Text = "EUR/USD order";
            this.tabPage8.UseVisualStyleBackColor = true;
            // 
            // tabPage9
            // 
            this.tabPage9.Location = new System.Drawing.Point(4, 22);
            this.tabPage9.Name = "tabPage9";
            this.tabPage9.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage9.Size = new System.Drawing.Size(603, 0);
            this.tabPage9.TabIndex = 1;
            this.tabPage9.Text = "Option on EUR/USD";
            this.tabPage9.UseVisualStyleBackColor = true;
            // 
            // tabPage10
            // 
            this.tabPage10.Location = new System.Drawing.Point(4, 22);
            this.tabPage10.Name = "tabPage10";
            this.tabPage10.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage10.Size = new System.Drawing.Size(603, 0);
            this.tabPage10.TabIndex = 2;
            this.tabPage10.Text = "Bets on EUR/USD";
            this.tabPage10.UseVisualStyleBackColor = true;
            // 
            // AccountSymbol
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.marketTab3);
            this.Controls.Add(this.marketPanel);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this.vertSeparator);
            this.Controls.Add(this.marketTab);
            this.Controls.Add(this.marketTab2);
            this.Name = "AccountSymbolOEElement";
            this.Padding = new System.Windows.Forms.Padding(0, 5, 0, 0);
            this.Size = new System.Drawing.Size(613, 91);
            this.vertSeparator.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.marketPanel.ResumeLayout(false);
            this.marketTab.ResumeLayout(false);
            this.marketTab2.ResumeLayout(false);
            this.marketTab3.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
