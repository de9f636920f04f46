/*
 * Runs a fixed-size order setup dialog that edits one order's account, symbol, route and order
 * fields, and reads and writes them as a Hashtable. The constructor builds an account/symbol panel
 * above a common order panel and fills their lists from the cache. It turns the date and bind
 * options on by permission, loads routes for the selected account, then applies the incoming
 * parameter table. A symbol change moves the quote subscription to the new symbol and refreshes
 * price and amount limits for it. Apply checks the price before closing with OK, and GetParamtable
 * gathers the result; Dispose drops the quote subscription.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using com.bravoro.zendetro;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.controls.panels;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.util;

namespace Alerts
{
    public class OrderActionForm : Form
    {
        private System.ComponentModel.IContainer components = null;
        private Button cancelButton;
        private Button okButton;
        private Label routeLabel;
        private ComboBox routeCombobox;
        private AccountSymbolPanel m_accountSymbolPanel;
        private CommonOrderPanel m_commonOrderPanel;

        /// <summary>
        /// Shared by every instance of the form. It must be assigned before any symbol change,
        /// because onInstrumentChange reads settings.ShowLots and passes settings to the cache's
        /// amount lookups.
        /// </summary>
        public static SessionSettings settings = null;

        #region construct & destruct & dispose

        /// <summary>
        /// The quote listener for the current symbol is removed so the cache stops holding the
        /// order panel as a listener once the form is disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && m_accountSymbolPanel != null)
            {
                RemoveQuoteListener(m_accountSymbolPanel.Symbol);
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.routeLabel = new Label();
            this.cancelButton = new Button();
            this.okButton = new Button();
            this.routeCombobox = new ComboBox();
            this.SuspendLayout();
            // 
            // routeLabel
            // 
            this.routeLabel.AutoSize = true;
            this.routeLabel.Location = new Point(16, 254);
            this.routeLabel.Name = "routeLabel";
            this.routeLabel.Size = new Size(39, 13);
            this.routeLabel.TabIndex = 9;
            this.routeLabel.Text = "Route:";
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = DialogResult.Cancel;
            this.cancelButton.Location = new Point(196, 289);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new Size(131, 30);
            this.cancelButton.TabIndex = 6;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            // 
            // okButton
            // 
            this.okButton.Location = new Point(59, 289);
            this.okButton.Name = "okButton";
            this.okButton.Size = new Size(131, 30);
            this.okButton.TabIndex = 5;
            this.okButton.Text = "Apply";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new EventHandler(this.OnApply);
            // 
            // routeCombobox
            // 
            this.routeCombobox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.routeCombobox.FormattingEnabled = true;
            this.routeCombobox.Location = new Point(108, 251);
            this.routeCombobox.Name = "routeCombobox";
            this.routeCombobox.Size = new Size(219, 21);
            this.routeCombobox.TabIndex = 8;
            // 
            // OrderActionForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(339, 331);
            this.Controls.Add(this.routeLabel);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.routeCombobox);
            this.Controls.Add(this.okButton);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.Name = "OrderActionForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Order setup";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// The icon is set and InitializeComponent runs before the panels are created, so the two
        /// panels are added after the designer controls. Everything is populated before
        /// ParseParamTable, so incoming values replace the defaults that the populate calls select.
        /// </summary>
        public OrderActionForm(System.Collections.Hashtable param)
        {
            this.Icon = Resources.getIcon("resources.panels.icons.neworder.ico");
            InitializeComponent();

            m_commonOrderPanel = new CommonOrderPanel();
            m_commonOrderPanel.Dock = DockStyle.Top;
            m_commonOrderPanel.App = BaseApplication.App;
            m_commonOrderPanel.PlaceOrderVisible = false;
            m_commonOrderPanel.Text = Resources.getResource("ordercompositpanel.order");
            m_commonOrderPanel.HeaderSize = 20;

            m_accountSymbolPanel = new AccountSymbolPanel(BaseApplication.App);
            m_accountSymbolPanel.Dock = DockStyle.Top;
            m_accountSymbolPanel.SymbolChange += new SymbolChangeDelegate(this.OnSymbolChange);
            m_accountSymbolPanel.HeaderVisible = false;
            m_accountSymbolPanel.HeaderSize = 20;
            m_accountSymbolPanel.Height = 120;

            this.Controls.Add(m_commonOrderPanel);
            this.Controls.Add(m_accountSymbolPanel);     

            {
                // The account list is the accounts' full strings followed by the group names. For
                // example, 3 accounts and 2 groups give a 5-item array with the groups at indexes
                // 3 and 4.
                Account[] accounts = BaseApplication.App.MultiDataCache.getSortedAccounts();
                string[] accountNames = new string[accounts.Length];
                for (int i = 0; i < accounts.Length; ++i)
                {
                    accountNames[i] = accounts[i].FullAccString;
                }

                string[] groupNames = BaseApplication.App.MultiDataCache.AccountsGroupManager.GetGroupsName();

                string[] tmp = new string[accountNames.Length + groupNames.Length];
                accountNames.CopyTo(tmp, 0);
                groupNames.CopyTo(tmp, accountNames.Length);

                m_accountSymbolPanel.PopulateAccounts(tmp);

            }
            // Symbols and instrument types come from whichever account the panel has selected
            // after populating. If no account resolves, both lists stay empty.
            m_accountSymbolPanel.PopulateOrderTypes();
            {
                Account account = BaseApplication.App.MultiDataCache.GetAccountById(m_accountSymbolPanel.Account);
                if (account != null)
                {
                    string[] symbols = account.DataCache.getSortedInstrumNames();
                    m_accountSymbolPanel.PopulateSymbols(symbols);
                    string[] groupNames = account.DataCache.getSortedInstrumTypesNames();
                    m_accountSymbolPanel.PopulateInstrumentTypes(groupNames);
                }
            }
                                             
            // The duration, side and order type lists hold display strings built from fixed codes
            // by Const.
            string[] durations;
            durations = new string[] {
                Const.getTIFStr(10008),
                Const.getTIFStr(10011)
            };
            m_commonOrderPanel.PopulateOrderDurations(durations);
            m_commonOrderPanel.PopulateOrderOperations(new string[] {
                                                        Const.getBuySellStr(Const.VALUE_BUY),
                                                        Const.getBuySellStr(Const.VALUE_SELL)
                                                    }
            );
            m_commonOrderPanel.PopulateOrderTypes(new string[] {
                                                        Const.getOrderTypeStr(10030),
                                                        Const.getOrderTypeStr(10073),
                                                        Const.getOrderTypeStr(10031)                                                 
                                                    }
            );

            // The date field is shown only when both permissions are allowed; the bind option
            // below follows the same rule with its own permission.
            m_commonOrderPanel.DateOrderVisible =
                BaseApplication.App.MultiDataCache.isAllowed("FUNCTION_USERSADMIN", null) &&
                BaseApplication.App.MultiDataCache.isAllowed("FUNCTION_MANUAL", null);
                

            m_commonOrderPanel.OrderBindVisible =
                BaseApplication.App.MultiDataCache.isAllowed("FUNCTION_USERSADMIN", null) &&
                BaseApplication.App.MultiDataCache.isAllowed("FUNCTION_BINDEDORDERS", null);

            // Routes come from the currently selected account; ParseParamTable reloads them when
            // it switches the account.
            PopulateAccountRoutes();

            ParseParamTable(param);
        }

        #endregion construct & destruct & dispose

        #region public

        /// <summary>
        /// The order entry stops listening to the symbol's quotes.
        /// </summary>
        private void RemoveQuoteListener(string symbol)
        {
            // A null or blank symbol is ignored. The symbol is trimmed so it matches the trimmed
            // name that OnSymbolChange registered.
            if (symbol != null && symbol.Trim().Length > 0)
            {
                BaseApplication.App.MultiDataCache.removeListener(
                        symbol.Trim(),
                        this.m_commonOrderPanel,
                        1
                );
            }
        }

        /// <summary>
        /// The route list is filled with the routes of the selected account, when it is known.
        /// </summary>
        private void PopulateAccountRoutes()
        {
            Account account = BaseApplication.App.MultiDataCache.GetAccountById(m_accountSymbolPanel.Account);
            // If the account does not resolve, the route list is left as it was.
            if (account != null)
            {
                string[] routes = account.DataCache.RoutesArray;
                PopulateRoutes(routes);
            }
        }

        /// <summary>
        /// The old symbol's listener is removed before the new one is added, so the panel listens
        /// to one symbol at a time. The panel is then seeded with the instrument's last quote, or
        /// with an empty Quote1Message when none exists, so it does not keep showing the previous
        /// symbol's quote. The bind list and the limits are refreshed even when the new symbol is
        /// blank.
        /// </summary>
        private void OnSymbolChange(object sender, string newSymbol, string currentSymbol)
        {
            RemoveQuoteListener(currentSymbol);
            if (newSymbol != null && newSymbol.Trim().Length > 0)
            {
                Account account = BaseApplication.App.MultiDataCache.GetAccountById(m_accountSymbolPanel.Account);
                if (account != null)
                {
                    string symbol = newSymbol.Trim();

                    BaseApplication.App.MultiDataCache.addListener(
                        symbol,
                        this.m_commonOrderPanel,
                        1
                    );

                    IInstrument instrument = account.DataCache.getInstrumentByName(symbol);
                    if (instrument != null && instrument.LastQuote != null)
                    {
                        m_commonOrderPanel.newQuote(instrument.LastQuote);
                    }
                    else
                    {
                        m_commonOrderPanel.newQuote(new Quote1Message());
                    }

                }
            }
            onAccountChange();
            onInstrumentChange(newSymbol);
        }

        /// <summary>
        /// The getter returns "" when there are no routes. Otherwise it returns the selected item,
        /// which PopulateRoutes always sets to index 0 or later. The setter ignores a value that is
        /// not in the list, so an unknown route keeps the current selection.
        /// </summary>
        public string Route
        {
            get
            {
                if (routeCombobox.Items.Count != 0)
                    return routeCombobox.SelectedItem.ToString();
                else return "";
            }
            set
            {
                if (routeCombobox.Items.Contains(value))
                {
                    routeCombobox.SelectedItem = value;
                }
            }
        }

        private void onAccountChange()
        {
            Account account = BaseApplication.App.MultiDataCache.GetAccountById(m_accountSymbolPanel.Account);
            if (account != null)
            {
                // The bind-to choices are the selected account's active order numbers.
                m_commonOrderPanel.PopulateBindTo(account.DataCache.ActiveOrdersNumbers);
            }
        }

        private void onInstrumentChange(string instrName)
        {
            Account account = BaseApplication.App.MultiDataCache.GetAccountById(m_accountSymbolPanel.Account);
            if (account == null)
                return;

            BaseDataCache cache = account.DataCache;

            // All limits come from the selected account's cache for this instrument name.
            int pricePrecision = cache.getPricePrecision(instrName);
            decimal priceInc = (decimal)cache.getPriceIncrement(instrName);

            decimal minAmount = (decimal)cache.getMinAmount(instrName, settings);
            decimal maxAmount = (decimal)cache.getMaxAmount(instrName, settings);
            decimal inc = (decimal)cache.getAmountIncrement(instrName);
            decimal def = (decimal)cache.getDefaultAmount(instrName);

            int amountDecimalPlaces = cache.getAmountPrecision(instrName, settings);
            decimal lotSize = (decimal)cache.getLotSize(instrName, null);

            // The cache values are treated as lots and converted to units when lots are not shown.
            // For example, a minimum of 1 and a default of 2 with a lot size of 1000 become 1000
            // and 2000.
            if (!settings.ShowLots)
            {
                minAmount = minAmount * lotSize;
                maxAmount = maxAmount * lotSize;
                inc = inc * lotSize;
                def = def * lotSize;
            }

            m_commonOrderPanel.PriceDecimalPlaces = pricePrecision;
            m_commonOrderPanel.PriceIncrement = priceInc;
            m_commonOrderPanel.AmountDecimalPlaces = amountDecimalPlaces;
            m_commonOrderPanel.AmountInc = inc;
            m_commonOrderPanel.AmountMax = maxAmount;
            m_commonOrderPanel.AmountMin = minAmount;
            m_commonOrderPanel.Amount = def;
        }

        /// <summary>
        /// The first route is selected whenever any route exists. The combo box and its label are
        /// hidden when there are 0 or 1 routes, because there is nothing to choose; Route still
        /// returns the single route, or "" when there is none.
        /// </summary>
        public void PopulateRoutes(string[] routes)
        {
            routeCombobox.Items.Clear();
            foreach (String str in routes)
            {
                routeCombobox.Items.Add(str);
            }

            if (routeCombobox.Items.Count > 0)
            {
                routeCombobox.SelectedIndex = 0;
            }

            if (routeCombobox.Items.Count > 1)
            {
                routeCombobox.Visible = true;
                routeLabel.Visible = true;
            }
            else
            {
                routeCombobox.Visible = false;
                routeLabel.Visible = false;
            }
        }

        private void ParseParamTable(System.Collections.Hashtable rderEntryBase)
        {
            // A null table leaves the defaults chosen by the constructor.
            if (rderEntryBase == null)
            {
                return;
            }

            // Account is set before symbol, so the symbol change handler runs against the requested
            // account, and routes are reloaded for it.
            if (rderEntryBase.ContainsKey("account"))
            {
                m_accountSymbolPanel.Account = (string)rderEntryBase["account"];
                PopulateAccountRoutes();
            }

            if (rderEntryBase.ContainsKey("symbol"))
                m_accountSymbolPanel.Symbol = (string)rderEntryBase["symbol"];

            // The route is applied after any account switch has reloaded the routes, so the setter
            // can find it in the new list.
            if (rderEntryBase.ContainsKey("route"))
                Route = (string)rderEntryBase["route"];

            // The whole table is also passed to the order panel, which reads its own keys from it.
            m_commonOrderPanel.ParseParamTable(rderEntryBase);            
        }

        public System.Collections.Hashtable GetParamtable()
        {
            // The table starts from the order panel's fields; the symbol, account and route keys
            // are then written over any values the panel supplied.
            System.Collections.Hashtable param = m_commonOrderPanel.GetParamTable();
            param["symbol"] = m_accountSymbolPanel.Symbol;
            param["account"] = m_accountSymbolPanel.Account;
            param["route"] = Route;
            return param;
        }

        // validate order
        private void OnApply(object sender, EventArgs e)
        {
            System.Collections.Hashtable param = m_commonOrderPanel.GetParamTable();
            // The order type is read as a boxed int. Any type other than 10031 whose price prints
            // as "0" is rejected, and the dialog stays open.
            if ((int)(param["orderType"])!= 10031 && param["price"].ToString() == "0")
            {
                MessageBox.Show(Resources.getResource("Please, set price for order!"));
                return;
            }

            // Setting DialogResult to OK closes the form when it is shown modally; Cancel gets the
            // same result through its button's DialogResult.
            this.DialogResult = DialogResult.OK;                                 
        }        

        #endregion public

    }
}
