/*
 * Hosts a collapsible picker for account, market (instrument type) and instrument, plus a tab
 * strip of trading types (spot or options) for the chosen instrument. A change of market loads
 * that market's instrument names for the resolved account into the instrument list. A change of
 * instrument moves the quote subscription in `MultiDataCache`, fills the description, raises
 * `SymbolChange` and rebuilds the tabs. Selecting a tab raises `TradingTypeChanged` with the tab's
 * tag. The shared `ignoreChanges` flag lets code set the combo boxes and tabs without re-entering
 * these handlers; a separate `ignoreChanged` flag does the same for the account list.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Controls;
using com.bravoro.zendetro.controls.screen;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.message;

namespace com.bravoro.zendetro.controls.panels
{
	/// <summary>
	/// Summary for AccountSymbolPanel.
	/// </summary>
	public class AccountSymbolPanel : ExpandablePanel
	{
        Panel placePanel;
        private System.ComponentModel.Container components;
        private Crownwood.DotNetMagic.Controls.TabControl tabControl1;

		private BaseApplication app;
        private bool ignoreChanges;
        public BaseApplication App
        {
            get { return app; }
            set { app = value; }
        }
	    private TableLayoutPanel tableLayoutPanel1;
	    private Label accountLabel;
	    private Button symbolSelectButton;
		private Label description;
		private Label label1;
		private ComboBox instrtpyeComboBox;
		private Label instrtypeLabel;
		private ComboBox accountCombobox;
		private Label symbolLabel;
        private ComboBox symbolCombobox;
        private string symbol = "";

	    public AccountSymbolPanel(BaseApplication app)
		{
			InitializeComponent();
            // labels
            accountLabel.Text = com.bravoro.zendetro.util.Resources.getResource("inf.Account");
            instrtypeLabel.Text = com.bravoro.zendetro.util.Resources.getResource("inf.Market");
            symbolLabel.Text = com.bravoro.zendetro.util.Resources.getResource("position_modify.instrument");
            label1.Text = com.bravoro.zendetro.util.Resources.getResource("instrument.description");
            this.app = app;
            // The instrument lookup button is shown only when the cache allows
            // `FUNCTION_INSTRUMENT_LOOKUP`.
            symbolSelectButton.Visible = app.MultiDataCache.isAllowed("FUNCTION_INSTRUMENT_LOOKUP",null);
            // fonts
            description.Font =
                instrtypeLabel.Font =
                    instrtpyeComboBox.Font =
                        accountCombobox.Font =
                            accountLabel.Font =
                                tabControl1.Font =
                                    symbolLabel.Font =
                                        label1.Font =
                                            symbolCombobox.Font = new Font(
                                                "Microsoft Sans Serif", 11, GraphicsUnit.Pixel);
            // Scaling is switched off, so the fixed 11-pixel font and the designer pixel sizes are
            // used as they stand.
            this.AutoScaleMode = AutoScaleMode.None;

            // This subscription keeps the panel reachable from the groups manager, so `Dispose`
            // must remove it.
            this.app.MultiDataCache.AccountsGroupManager.UpdateAccountGroups += new UpdateAccountGroupsHandler(AccountsGroupManager_UpdateAccountGroups);
		}

        /// <summary>
        /// Group names appear in the account list wrapped in brackets. Added groups are inserted at
        /// the top one by one, so adding ["G1","G2"] leaves "[G2]" above "[G1]". Removals run after
        /// the additions. If nothing is selected afterwards, the first entry is selected, which
        /// raises `AccountChanged`.
        /// </summary>
        private void AccountsGroupManager_UpdateAccountGroups(List<string> removedGroups, List<string> addedGroups)
        {
            for (int i = 0; i < addedGroups.Count; i++)
                if (!this.accountCombobox.Items.Contains("[" + addedGroups[i] + "]"))
                    this.accountCombobox.Items.Insert(0, "[" + addedGroups[i] + "]");
            for (int i = 0; i < removedGroups.Count; i++)
                this.accountCombobox.Items.Remove("[" + removedGroups[i] + "]");
            // select first
            if (this.accountCombobox.SelectedIndex == -1 && this.accountCombobox.Items.Count > 0)
                this.accountCombobox.SelectedIndex = 0;
        }

   
        protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (app != null)
				{
					// A new delegate for the same target and method compares equal, so this
					// removes the handler added in the constructor. The quote listener for the
					// current symbol is dropped as well.
					app.MultiDataCache.AccountsGroupManager.UpdateAccountGroups -= new UpdateAccountGroupsHandler(AccountsGroupManager_UpdateAccountGroups);
					if (symbol != null)
						app.MultiDataCache.removeListener(symbol, this, QuoteFields.__ALL__);
				}
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
        }


		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
		    System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof (AccountSymbolPanel));
		    this.placePanel = new System.Windows.Forms.Panel();
		    this.placePanel.SuspendLayout();
		    this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
		    this.accountLabel = new System.Windows.Forms.Label();
		    this.symbolSelectButton = new System.Windows.Forms.Button();
		    this.description = new System.Windows.Forms.Label();
		    this.label1 = new System.Windows.Forms.Label();
		    this.instrtpyeComboBox = new System.Windows.Forms.ComboBox();
		    this.instrtypeLabel = new System.Windows.Forms.Label();
		    this.accountCombobox = new System.Windows.Forms.ComboBox();
		    this.symbolLabel = new System.Windows.Forms.Label();
		    this.symbolCombobox = new System.Windows.Forms.ComboBox();
		    this.tableLayoutPanel1.SuspendLayout();
		    this.tabControl1 = new Crownwood.DotNetMagic.Controls.TabControl();
		    this.SuspendLayout();
		    // 
		    // collapsePanel
		    // 
		    this.collapsePanel.Size = new System.Drawing.Size(319, 18);
		    // 
		    // placePanel
		    // 
		    this.placePanel.AutoSize = true;
		    this.placePanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
		    this.placePanel.Controls.Add(this.tableLayoutPanel1);
		    this.placePanel.Controls.Add(this.tabControl1);
		    this.placePanel.Dock = System.Windows.Forms.DockStyle.Top;
		    this.placePanel.Location = new System.Drawing.Point(0, 18);
		    this.placePanel.Name = "placePanel";
		    this.placePanel.Size = new System.Drawing.Size(319, 121);
		    this.placePanel.TabIndex = 1;
		    // 
		    // tableLayoutPanel1
		    // 
		    this.tableLayoutPanel1.AutoSize = true;
		    this.tableLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
		    this.tableLayoutPanel1.ColumnCount = 3;
		    this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 30F));
		    this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 70F));
		    this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
		    this.tableLayoutPanel1.Controls.Add(this.accountLabel, 0, 0);
		    this.tableLayoutPanel1.Controls.Add(this.symbolSelectButton, 2, 2);
		    this.tableLayoutPanel1.Controls.Add(this.description, 1, 3);
		    this.tableLayoutPanel1.Controls.Add(this.label1, 0, 3);
		    this.tableLayoutPanel1.Controls.Add(this.instrtpyeComboBox, 1, 1);
		    this.tableLayoutPanel1.Controls.Add(this.instrtypeLabel, 0, 1);
		    this.tableLayoutPanel1.Controls.Add(this.accountCombobox, 1, 0);
		    this.tableLayoutPanel1.Controls.Add(this.symbolLabel, 0, 2);
		    this.tableLayoutPanel1.Controls.Add(this.symbolCombobox, 1, 2);
		    this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Top;
		    this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
		    this.tableLayoutPanel1.Name = "tableLayoutPanel1";
		    this.tableLayoutPanel1.Padding = new System.Windows.Forms.Padding(0, 5, 0, 0);
		    this.tableLayoutPanel1.RowCount = 4;
		    this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 23F));
		    this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 23F));
		    this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 23F));
		    this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 23F));
		    this.tableLayoutPanel1.Size = new System.Drawing.Size(319, 97);
		    this.tableLayoutPanel1.TabIndex = 24;
		    // 
		    // accountLabel
		    // 
		    this.accountLabel.AutoEllipsis = true;
		    this.accountLabel.Dock = System.Windows.Forms.DockStyle.Fill;
		    this.accountLabel.Location = new System.Drawing.Point(3, 5);
		    this.accountLabel.Name = "accountLabel";
		    this.accountLabel.Size = new System.Drawing.Size(83, 23);
		    this.accountLabel.TabIndex = 12;
		    this.accountLabel.Text = "Account:";
		    this.accountLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		    // 
		    // symbolSelectButton
		    // 
		    this.symbolSelectButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
		    this.symbolSelectButton.Dock = System.Windows.Forms.DockStyle.Fill;
		    this.symbolSelectButton.Image = ((System.Drawing.Image)(resources.GetObject("symbolSelectButton.Image")));
		    this.symbolSelectButton.Location = new System.Drawing.Point(301, 54);
		    this.symbolSelectButton.MinimumSize = new System.Drawing.Size(20, 20);
		    this.symbolSelectButton.Name = "symbolSelectButton";
		    this.symbolSelectButton.Size = new System.Drawing.Size(20, 20);
		    this.symbolSelectButton.TabIndex = 16;
		    this.symbolSelectButton.Click += new System.EventHandler(this.symbolSelectButton_Click);
		    // 
		    // description
		    // 
		    this.description.Dock = System.Windows.Forms.DockStyle.Fill;
		    this.description.Location = new System.Drawing.Point(92, 74);
		    this.description.Name = "description";
		    this.description.Size = new System.Drawing.Size(203, 23);
		    this.description.TabIndex = 21;
		    this.description.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		    // 
		    // label1
		    // 
		    this.label1.AutoEllipsis = true;
		    this.label1.Dock = System.Windows.Forms.DockStyle.Fill;
		    this.label1.Location = new System.Drawing.Point(3, 74);
		    this.label1.Name = "label1";
		    this.label1.Size = new System.Drawing.Size(83, 23);
		    this.label1.TabIndex = 22;
		    this.label1.Text = "Description:";
		    this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		    // 
		    // instrtpyeComboBox
		    // 
		    this.instrtpyeComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
		    this.tableLayoutPanel1.SetColumnSpan(this.instrtpyeComboBox, 2);
		    this.instrtpyeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		    this.instrtpyeComboBox.Location = new System.Drawing.Point(91, 30);
		    this.instrtpyeComboBox.Margin = new System.Windows.Forms.Padding(2);
		    this.instrtpyeComboBox.Name = "instrtpyeComboBox";
		    this.instrtpyeComboBox.Size = new System.Drawing.Size(226, 21);
		    this.instrtpyeComboBox.TabIndex = 19;
		    this.instrtpyeComboBox.SelectedIndexChanged += new System.EventHandler(this.instrtpyeComboBox_SelectedIndexChanged);
		    // 
		    // instrtypeLabel
		    // 
		    this.instrtypeLabel.AutoEllipsis = true;
		    this.instrtypeLabel.Dock = System.Windows.Forms.DockStyle.Fill;
		    this.instrtypeLabel.Location = new System.Drawing.Point(3, 28);
		    this.instrtypeLabel.Name = "instrtypeLabel";
		    this.instrtypeLabel.Size = new System.Drawing.Size(83, 23);
		    this.instrtypeLabel.TabIndex = 20;
		    this.instrtypeLabel.Text = "Market:";
		    this.instrtypeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		    // 
		    // accountCombobox
		    // 
		    this.accountCombobox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
		    this.tableLayoutPanel1.SetColumnSpan(this.accountCombobox, 2);
		    this.accountCombobox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		    this.accountCombobox.Location = new System.Drawing.Point(91, 7);
		    this.accountCombobox.Margin = new System.Windows.Forms.Padding(2);
		    this.accountCombobox.Name = "accountCombobox";
		    this.accountCombobox.Size = new System.Drawing.Size(226, 21);
		    this.accountCombobox.TabIndex = 13;
		    this.accountCombobox.SelectedIndexChanged += new System.EventHandler(this.accountCombobox_SelectedIndexChanged);
		    // 
		    // symbolLabel
		    // 
		    this.symbolLabel.AutoEllipsis = true;
		    this.symbolLabel.Dock = System.Windows.Forms.DockStyle.Fill;
		    this.symbolLabel.Location = new System.Drawing.Point(3, 51);
		    this.symbolLabel.Name = "symbolLabel";
		    this.symbolLabel.Size = new System.Drawing.Size(83, 23);
		    this.symbolLabel.TabIndex = 14;
		    this.symbolLabel.Text = "Instrument:";
		    this.symbolLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		    // 
		    // symbolCombobox
		    // 
		    this.symbolCombobox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
		    this.symbolCombobox.Location = new System.Drawing.Point(91, 53);
		    this.symbolCombobox.Margin = new System.Windows.Forms.Padding(2);
		    this.symbolCombobox.Name = "symbolCombobox";
		    this.symbolCombobox.Size = new System.Drawing.Size(205, 21);
		    this.symbolCombobox.TabIndex = 15;
		    this.symbolCombobox.SelectedIndexChanged += new System.EventHandler(this.symbolCombobox_SelectedIndexChanged);
		    // 
		    // tabControl1
		    // 
		    this.tabControl1.Dock = System.Windows.Forms.DockStyle.Bottom;
		    this.tabControl1.Location = new System.Drawing.Point(0, 97);
		    this.tabControl1.MultilineFullWidth = true;
		    this.tabControl1.Name = "tabControl1";
		    this.tabControl1.OfficeDockSides = false;
		    this.tabControl1.PositionTop = true;
		    this.tabControl1.ShowArrows = true;
		    this.tabControl1.ShowDropSelect = false;
		    this.tabControl1.Size = new System.Drawing.Size(319, 24);
		    this.tabControl1.Style = Crownwood.DotNetMagic.Common.VisualStyle.IDE2005;
		    this.tabControl1.TabIndex = 22;
		    this.tabControl1.TextTips = true;
		    this.tabControl1.SelectionChanged += new Crownwood.DotNetMagic.Controls.SelectTabHandler(this.tabControl1_SelectionChanged);
		    // 
		    // AccountSymbolPanel
		    // 
		    this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
		    this.Controls.Add(this.placePanel);
		    this.Name = "AccountSymbolPanel";
		    this.Size = new System.Drawing.Size(319, 141);
		    this.Controls.SetChildIndex(this.collapsePanel, 0);
		    this.Controls.SetChildIndex(this.placePanel, 0);
		    this.placePanel.ResumeLayout(false);
		    this.placePanel.PerformLayout();
		    this.tableLayoutPanel1.ResumeLayout(false);
		    this.ResumeLayout(false);
		    this.PerformLayout();

		}
		#endregion


        /// <summary>
        /// A name that `GetAccountsFromGroup` resolves to sub-accounts is treated as a group, and
        /// the first sub-account the cache knows is returned. For example, ["A1","A2"] with only A2
        /// cached returns A2. If none is cached, the result is null and the name itself is not
        /// tried. Any other non-null name is looked up directly as an account id.
        /// </summary>
        public static Account GetAccount(MultiDataCache multiCache, string accName)
        {
            string[] subAccounts = (accName != null) ? multiCache.AccountsGroupManager.GetAccountsFromGroup(accName) : null;
            if (subAccounts != null && subAccounts.Length > 0)
            {
                foreach (string account in subAccounts)
                {
                    var ret = multiCache.GetAccountById(account);
                    if (ret != null) return ret;
                }
                return null;
            }
            else
            {
                if (accName == null) return null;
                return multiCache.GetAccountById(accName);
            }
        }

        /// <summary>
        /// Resolves the selected account entry, which may be a bracketed group, against the
        /// application's cache.
        /// </summary>
        public com.bravoro.zendetro.cache.Account GetAccount()
        {
            return GetAccount(app.MultiDataCache, Account);
        }

        /// <summary>
        /// Replaces the instrument list and keeps the previous symbol selected if it is still
        /// present. That reselection runs under `ignoreChanges`, so the `Symbol` setter is skipped.
        /// Otherwise the default symbol, or the first item, is selected without suppression, so the
        /// change handler assigns `Symbol`. An empty list only clears the text.
        /// </summary>
        public void PopulateSymbols(string[] symbols)
		{
			string oldSymbol = this.Symbol;
            symbolCombobox.Items.Clear();
            foreach (string symbol in symbols)
            {
                symbolCombobox.Items.Add(symbol);
            }
            if (symbolCombobox.Items.Contains(oldSymbol))
            {
                ignoreChanges = true;
                symbolCombobox.SelectedItem = oldSymbol;
                ignoreChanges = false;
            }
            else
            {
                if (symbolCombobox.Items.Count > 0)
                {
                    if (symbolCombobox.Items.Contains(com.bravoro.zendetro.util.Utils.defaultSymbol))
                    {
                        symbolCombobox.SelectedItem = com.bravoro.zendetro.util.Utils.defaultSymbol;
                    }
                    else
                        symbolCombobox.SelectedIndex = 0;
                }
                else
                {
                    ignoreChanges = true;
                    symbolCombobox.Text = "";
                    ignoreChanges = false;
                }
            }
		}
		/// <summary>
		/// `symbol` starts as "" and changes only through this setter.
		/// </summary>
		public string Symbol
		{
			get
			{ 
				return symbol;
			}
			set
			{
                // Nothing happens when the value is unchanged or no application is set. If no
                // account resolves, the call returns early and `symbol` keeps its old value.
                if (symbol != value && app != null)
				{
					Account account = this.GetAccount();
					if (account == null) return;

					string oldSymbol = symbol;
					if (symbol != null)
                        app.MultiDataCache.removeListener(symbol, this, QuoteFields.__ALL__);
					symbol = value;
					if (symbol != null)
					{
                        // The listener is swapped before `SymbolChange` is raised, so handlers see
                        // the new subscription.
                        app.MultiDataCache.addListener(symbol, this, QuoteFields.__ALL__);

						IInstrument instrument = account.DataCache.getInstrumentByName(symbol);
					    if (instrument != null)
					    {
					        description.Text = instrument.getCompanyName();
					        // An empty company name hides the description caption.
					        if (description.Text == null || description.Text.Length < 1)
					            label1.Visible = false;
					        // Passing the last known quote fills the display without waiting for
					        // the next update.
					        if (instrument != null && instrument.LastQuote != null)
					            newQuote(instrument.LastQuote);
					    }
                        OnSymbolChange(symbol, oldSymbol);
                        // Symbols from the lookup dialog may not be in the current list, so they
                        // are added before being selected.
                        if (!symbolCombobox.Items.Contains(Symbol))
                        {
                            symbolCombobox.Items.Add(Symbol);
                        }
                        // The instrument list and the market list are synced under
                        // `ignoreChanges`, so the market handler does not reload the instrument
                        // list.
                        ignoreChanges = true;
                        symbolCombobox.SelectedItem = Symbol;
                        if (instrument != null) 
                            if (instrument.getInstrumentTypeName() != instrtpyeComboBox.Text)
                                instrtpyeComboBox.SelectedItem = instrument.getInstrumentTypeName();
                        ignoreChanges = false;
					}
				}
			}
		}

		/// <summary>
		/// The setter ignores null or empty values and adds unknown types to the list. Selecting a
		/// new type is not suppressed, so the market handler reloads the instruments.
		/// </summary>
		public string InstrumType
		{
			get
			{
				return (string)instrtpyeComboBox.SelectedItem;
			}
			set
			{
				if (value != null && value != "")
				{
					if (!instrtpyeComboBox.Items.Contains(value))
					{
						instrtpyeComboBox.Items.Add(value);
					}
					instrtpyeComboBox.SelectedItem = value;
				}
			}
		}
        public event SymbolChangeDelegate SymbolChange;
        protected virtual void OnSymbolChange(string symbol, string oldSymbol)
        {
            if (SymbolChange != null)
                SymbolChange(this, symbol, oldSymbol);
        }
		#region GUI methods
		/// <summary>
		/// Order tabs are rebuilt on every selection change, including ones made under
		/// `ignoreChanges`.
		/// </summary>
		private void symbolCombobox_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (!ignoreChanges)
			{
				string symbol = (string)symbolCombobox.SelectedItem;
				if (symbol != null)
				{
					Symbol = symbol;
				}
			}
			PopulateOrderTypes();
		}

		/// <summary>
		/// On Enter, the typed text is upper-cased, added if missing and selected, and the
		/// selection handler then assigns `Symbol`.
		/// </summary>
		private void symbolCombobox_KeyUp(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Return)
			{
                string symbol = symbolCombobox.Text.ToUpper();
				if (symbol != null)
				{
					if (!symbolCombobox.Items.Contains(symbol))
					{
						symbolCombobox.Items.Add(symbol);
					}
					symbolCombobox.SelectedItem = symbol;
				}
			}
		}

		private void symbolSelectButton_Click(object sender, EventArgs e)
		{

            // The lookup dialog opens on the current symbol. A null or empty result, as on cancel,
            // leaves the symbol unchanged.
            string symbol = InstrumentLookupPanel.ShowScriptsLookupModal(Symbol, false);
			if (!String.IsNullOrEmpty(symbol))
			{
				Symbol = symbol;
			}
		}

		/// <summary>
		/// Shows or hides the account list and its caption together.
		/// </summary>
		public bool AccountVisible
		{
		    get { return accountCombobox.Visible; }
            set
            {
                accountCombobox.Visible = value;
            accountLabel.Visible = value;
            }
		}
		public void PopulateAccounts(string[] accounts)
		{
			accountCombobox.Items.Clear();
			foreach (string account in accounts)
			{
				accountCombobox.Items.Add(account);
			}

            Account currentAccount = null;
            // In single-connection mode the active user's account is preferred. It is matched by
            // its `ToString` text and selected without suppression, so `AccountChanged` fires.
            if (app.MultiDataCache.IsSingleConnection)
            {
                User user = app.MultiDataCache.ActiveUser;
                if (user != null)
                {
                    currentAccount = user.Account;
                }
            }

            if (currentAccount != null && accountCombobox.Items.Contains(currentAccount.ToString()))
            {
                accountCombobox.SelectedItem = currentAccount.ToString();
                return;
			}

			if (accountCombobox.Items.Count > 0)
			{
                // The fallback selection of the first item is made under `ignoreChanged`, so it
                // does not raise `AccountChanged`.
                ignoreChanged = true;
				accountCombobox.SelectedIndex = 0;
                ignoreChanged = false;
			}
		}

		public string Account
		{
			get
			{
				return (string)accountCombobox.SelectedItem;
			}
			// Values that are not already in the list are ignored.
			set
			{
				if (accountCombobox.Items.Contains(value))
				{
					accountCombobox.SelectedItem = value;
				}
			}
		}
        public event EventHandler AccountChanged;
        bool ignoreChanged;
		private void accountCombobox_SelectedIndexChanged(object sender, EventArgs e)
		{
            if (ignoreChanged) return;
			if (AccountChanged != null)
				AccountChanged(sender, e);
		}

        /// <summary>
        /// A previous selection that is still present is restored without suppression, so the
        /// market handler runs if the index changed. The fallback to the first item is suppressed,
        /// so the caller must load the instruments for it. The list is made visible in both cases.
        /// </summary>
        public void PopulateInstrumentTypes(string[] instrumentTypes)
        {
            string oldSelected = (string)instrtpyeComboBox.SelectedItem;
            instrtpyeComboBox.Items.Clear();
            foreach (string instrumentType in instrumentTypes)
            {
                instrtpyeComboBox.Items.Add(instrumentType);
            }
            if (oldSelected != null && instrtpyeComboBox.Items.Contains(oldSelected))
            {
                instrtpyeComboBox.SelectedItem = oldSelected;
            }
            else
            {
                if (instrtpyeComboBox.Items.Count > 0)
				{
                    ignoreChanges = true;
					instrtpyeComboBox.SelectedIndex = 0;
                    ignoreChanges = false;
				}
            }
            instrtpyeComboBox.Visible = true;
        }
        /// <summary>
        /// Replaces the contents of the tab whose tag equals the given name with the panel, docked
        /// to fill the tab. Nothing happens if no tab matches. The parameter hides the `placePanel`
        /// field.
        /// </summary>
        public void AddToTabPage(string tabPagName, Panel placePanel)
        {
            foreach(Crownwood.DotNetMagic.Controls.TabPage tp in tabControl1.TabPages)
            if (((string)tp.Tag) == tabPagName)
            {
                tp.Controls.Clear();
                placePanel.Dock = DockStyle.Fill;
                tp.SuspendLayout();
                tp.Controls.Add(placePanel);
                tp.ResumeLayout(false);
                tp.PerformLayout();
                return;
            }

        }

        /// <summary>
        /// Rebuilds the tabs for the current instrument: SPOT when it allows spot trading, OPTIONS
        /// when it allows options and the market name does not contain "options" (any case). For
        /// example, market "Futures" gives "Futures Orders" and "Options on Futures", while "Equity
        /// Options" gives only the spot tab. With no account or instrument the strip stays empty.
        /// On exit `ignoreChanges` is set to false, whatever it was on entry.
        /// </summary>
        public void PopulateOrderTypes()
        {
            this.SuspendLayout();
            ignoreChanges = true;

			Crownwood.DotNetMagic.Controls.TabPage tabToSelect = null;
            tabControl1.TabPages.Clear();
            Account account = GetAccount();
            if (account != null)
            {
                IInstrument instrument = account.DataCache.getInstrumentByName(symbol);
                if (instrument != null && instrument.AllowSpot)
                {
					tabToSelect = new Crownwood.DotNetMagic.Controls.TabPage(getNameByTrade("SPOT"));
                    tabToSelect.Tag = "SPOT";
					tabControl1.TabPages.Add(tabToSelect);
                }
                if (instrument != null && instrument.AllowOptions)
                {
                    if (instrtpyeComboBox.SelectedItem == null || (((string)instrtpyeComboBox.SelectedItem).ToLower().IndexOf("options") == -1))
                    {
						tabToSelect = new Crownwood.DotNetMagic.Controls.TabPage(getNameByTrade("OPTIONS"));
                        tabToSelect.Tag = "OPTIONS";
						tabControl1.TabPages.Add(tabToSelect);	    
                    }
                }
                if (tabControl1.TabPages.Count > 0)
                {
                    ignoreChanges = true;
                    // Selecting the first tab quietly means `TradingTypeChanged` is not raised for
                    // the rebuild.
                    tabControl1.SelectedIndex = 0;
                    ignoreChanges = false;
                }
            }
            ignoreChanges = false;
            this.ResumeLayout();
        }

        private void tabControl1_SelectionChanged(object sender, EventArgs e)
        {
        }

		/// <summary>
		/// The selected tab is drawn in bold and the tab it replaces goes back to regular. The
		/// event reports the new tab's tag ("SPOT" or "OPTIONS") unless the change was made under
		/// `ignoreChanges`.
		/// </summary>
		private void tabControl1_SelectionChanged(Crownwood.DotNetMagic.Controls.TabControl control, Crownwood.DotNetMagic.Controls.TabPage oldPage, Crownwood.DotNetMagic.Controls.TabPage newPage)
		{
			if (oldPage != null)
			{
				Font font = (Font)oldPage.Font;
				oldPage.Font = new Font(font.FontFamily.Name, font.Size, FontStyle.Regular);
			}
			if (newPage != null)
			{
				Font font = (Font)newPage.Font;
				newPage.Font = new Font(font.FontFamily.Name, font.Size, FontStyle.Bold);
			}
            if (!ignoreChanges && TradingTypeChanged != null && newPage != null)
                TradingTypeChanged(this, (string)newPage.Tag);
		}

		/// <summary>
		/// Builds tab captions from the selected market name. With no market selected the null is
		/// concatenated as empty, giving " Orders". An unknown trade code returns "".
		/// </summary>
		public string getNameByTrade(string trade)
		{
			string ret = "";
            if (trade == "SPOT")
            {
                ret = (string) instrtpyeComboBox.SelectedItem + " Orders";
            }
            else if (trade == "OPTIONS")
            {
                ret = "Options on " + (string) instrtpyeComboBox.SelectedItem;
            }

		    return ret;
		}

        public event TradingTypeChangeDelegate TradingTypeChanged;

        /// <summary>
        /// A market change made by the user loads that market's sorted instrument names for the
        /// resolved account, then rebuilds the tabs. Without an account, nothing changes.
        /// </summary>
        private void instrtpyeComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (ignoreChanges) return;
            
            Account account = GetAccount();
            if (account != null)
            {
                string[] symbols = account.DataCache.getSortedInstrumNames((string)instrtpyeComboBox.SelectedItem);
                PopulateSymbols(symbols);
                PopulateOrderTypes();
            }

        }
		/// <summary>
		/// The getter returns "" when no tab is selected. The setter selects the tab with a
		/// matching tag without raising `TradingTypeChanged`, and does nothing if no tab matches.
		/// </summary>
		public string TradingType
		{
			get
			{
				if (tabControl1.SelectedTab == null) return "";
				return (string)tabControl1.SelectedTab.Tag;
			}
			set
			{
				foreach (Crownwood.DotNetMagic.Controls.TabPage tp in tabControl1.TabPages)
				{
					if (((String)tp.Tag) == value)
					{
                        ignoreChanges = true;
                        tabControl1.SelectedTab = tp;
                        ignoreChanges = false;
						return;
					}
				}
			}
		}

		private void Context_Paint(object sender, PaintEventArgs e)
		{
		}

		#endregion
	}
}
