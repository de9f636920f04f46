/*
 * Provides a trading order entry panel. The user picks an account selection and a symbol through
 * two lookups, then a route, an order type and a TIF from button lists, fills in the quantity and
 * prices, and presses Buy or Sell. The selections form a chain. A symbol change rebuilds the
 * routes. Selecting the first route rebuilds the order types. Selecting the first order type
 * rebuilds the TIFs, and each step then calls UpdateInterface. Submitting copies the control
 * values into inherited order fields and passes them to the base SubmitOrder only when PrepareData
 * returns a table. The panel also shows position and basis for the symbol across the selected
 * accounts, refreshed on selection changes and on cache position events, while the next flag and
 * LockEvents keep selections from echoing between panels.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms;

using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.util;
using com.bravoro.zendetro.controls.element;
using com.bravoro.zendetro.controls.screen;
using com.bravoro.zendetro.gui.element;

namespace com.bravoro.zendetro.controls.panels {
    public partial class StandartOrderEntryPanel : OrderEntryBase {
        /// <summary>
        /// Set only while this panel raises OnSymbolChanged or OnAccountChanged. SetSymbol and
        /// SetAccount return early while it is true, so a change this panel sends out and gets back
        /// is not applied a second time.
        /// </summary>
        private bool next;
        /// <summary>
        /// Created first in InitComp and disposed in Dispose(true); it is the only field this
        /// class's Dispose releases directly.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label accountLabel;
        /// <summary>
        /// Hidden designer combo with DropDownList style; the account selector the user actually
        /// sees is AccountsLabel.
        /// </summary>
        private System.Windows.Forms.ComboBox AccountsCombo;
        /// <summary>
        /// Hidden combo that still receives instruments from OnAddInstrumentDelegate and typed
        /// symbols from SymbolsCombo_KeyPress. Symbol selection that drives routes and order types
        /// goes through SymbolsLabel instead.
        /// </summary>
        private System.Windows.Forms.ComboBox SymbolsCombo;
        private System.Windows.Forms.Label symbolLabel;
        /// <summary>
        /// Hidden by InitComp and hidden again on every ApplyControlsParamsTable call; while it is
        /// unchecked, SubmitOrder leaves TimeActivate at 0 unless the VWAP branch sets it.
        /// </summary>
        private System.Windows.Forms.CheckBox timeTriggerCheckBox;
        /// <summary>
        /// Optional shown quantity: visible only when CONTROL_SHOWQTY_NUMERIC is allowed, read by
        /// SubmitOrder as QtyShow, and rounded with the same step as the main quantity.
        /// </summary>
        private com.bravoro.zendetro.controls.element.PFNumeric showQtyNumeric;
        /// <summary>
        /// Sent as PriceOther for every order type except the two discount types; it takes its Ctrl
        /// and Alt steps from the limit price entry, not from its own table entry.
        /// </summary>
        private com.bravoro.zendetro.controls.element.PFNumeric trailOffsetNumeric;
        private System.Windows.Forms.Label showQtyLabel;
        private System.Windows.Forms.Label trailOffsetLabel;
        private System.Windows.Forms.Label discPriceLabel;
        /// <summary>
        /// Holds the single item "Activate"; enabled and disabled together with activateTimePicker
        /// by the time trigger check box.
        /// </summary>
        private System.Windows.Forms.ComboBox activateComboBox;
        private System.Windows.Forms.DateTimePicker activateTimePicker;
        /// <summary>
        /// Holds the Guaranteed and Best Effort radio buttons, which decide whether SubmitOrder
        /// sets Pref to "G".
        /// </summary>
        private System.Windows.Forms.GroupBox vwapGroupBox;
        private System.Windows.Forms.RadioButton guaranteedRadioButton;
        private System.Windows.Forms.RadioButton bestEffortRadioButton;
        private System.Windows.Forms.CheckBox vwapActivateCheckBox;
        private System.Windows.Forms.CheckBox vwapExpireCheckBox;
        private System.Windows.Forms.DateTimePicker vwapActivatePicker;
        private System.Windows.Forms.DateTimePicker vwapExpirePicker;
        /// <summary>
        /// A 3 by 3 grid: captions in row 0, numeric entries in row 1, time trigger controls in row
        /// 2. vwapPanel takes its place when CONTROL_VWAP_PANEL is allowed.
        /// </summary>
        private System.Windows.Forms.TableLayoutPanel addParamsPanel;
        /// <summary>
        /// The VWAP type box sits on the left across all rows; the activation and expiry check box
        /// and picker pairs fill rows 1 and 2.
        /// </summary>
        private System.Windows.Forms.TableLayoutPanel vwapPanel;
        private com.bravoro.zendetro.controls.element.PFNumeric discPriceNumeric;
        /// <summary>
        /// Protected, so a derived panel can write it; this class sets its text only in InitComp.
        /// </summary>
        protected System.Windows.Forms.Label avgPriceControl;
        /// <summary>
        /// Shows column 2 of the position balance, or "--" when there is no instrument.
        /// </summary>
        private System.Windows.Forms.Label basisLabel;
        private System.Windows.Forms.Label basisCaptionLabel;
        /// <summary>
        /// Shows column 1 of the position balance, or "--" when there is no instrument.
        /// </summary>
        private System.Windows.Forms.Label posLabel;
        private System.Windows.Forms.Label posCaptionLabel;
        /// <summary>
        /// Its TextChanged sets OrderType and rebuilds the TIFs; PopulateOrderTypes refills it
        /// after every route change.
        /// </summary>
        protected com.bravoro.zendetro.controls.element.ListedButton orderTypeButtonList;
        private com.bravoro.zendetro.controls.element.PFNumeric stopPriceNumeric;
        /// <summary>
        /// The limit price; SubmitOrder also sends it as the stop price whenever the stop price
        /// entry is disabled.
        /// </summary>
        protected com.bravoro.zendetro.controls.element.PFNumeric priceNumeric;
        private System.Windows.Forms.Label quantityLabel;
        /// <summary>
        /// Filled by PopulateRoutes from the data cache of the selected instrument; each route's
        /// name serves as its value, short name and full name.
        /// </summary>
        private com.bravoro.zendetro.controls.element.ListedButton routeButtonList;
        protected System.Windows.Forms.Label limitPriceLabel;
        /// <summary>
        /// Read as Amount at submit; its rounding step is the instrument's round-to amount, scaled
        /// by lot size when lots are not shown.
        /// </summary>
        protected com.bravoro.zendetro.controls.element.PFNumeric quantityNumeric;
        private System.Windows.Forms.Label stopPriceLabel;
        /// <summary>
        /// Opens the close-position form for the current symbol. Its Enabled state is set first
        /// from a permission in the constructor, then from CONTROL_HAVE_POSITION.
        /// </summary>
        private System.Windows.Forms.Button partButton;
        /// <summary>
        /// Holds the TIFs allowed for the current order type; its text is turned into Duration both
        /// when it changes and again at submit.
        /// </summary>
        protected com.bravoro.zendetro.controls.element.ListedButton tiffButtonList;
        private System.Windows.Forms.Label typeLabel;
        /// <summary>
        /// Captioned from the "cancelOrders" resource and enabled by CONTROL_HAVE_ORDER.
        /// </summary>
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Label routeLabel;
        /// <summary>
        /// Five fixed-width columns and three rows: captions, then entries, then buttons.
        /// </summary>
        private System.Windows.Forms.TableLayoutPanel mainParamTableLayout;
        protected System.Windows.Forms.Label avgPriceLabel;
        /// <summary>
        /// The visible account selector; its SelectedItemsChange sets MultyAccount and drives the
        /// symbol list and the position figures.
        /// </summary>
        private com.bravoro.zendetro.gui.element.Lookup AccountsLabel;
        /// <summary>
        /// The visible symbol selector; its SelectedItemsChange starts the route, order type and
        /// TIF rebuild chain.
        /// </summary>
        private com.bravoro.zendetro.gui.element.Lookup SymbolsLabel;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.PictureBox pictureBox2;
        /// <summary>
        /// The three bordered frames hold the value labels: advancedPanel3 holds the position,
        /// advancedPanel2 the basis and advancedPanel1 the average price.
        /// </summary>
        private com.bravoro.zendetro.gui.element.AdvancedPanel advancedPanel1;
        private com.bravoro.zendetro.gui.element.AdvancedPanel advancedPanel2;
        private com.bravoro.zendetro.gui.element.AdvancedPanel advancedPanel3;
        /// <summary>
        /// A frame drawn around mainParamTableLayout; it has no child controls.
        /// </summary>
        private System.Windows.Forms.GroupBox groupBox1;
        /// <summary>
        /// Its caption, set by ApplyControlsParamsTable, decides between a plain sell and a short
        /// sell when it is clicked.
        /// </summary>
        private System.Windows.Forms.Button sellButton;
        private System.Windows.Forms.Button buyButton;

        /// <summary>
        /// The base constructor runs first, so multiDataCache and sessionSettings are already set
        /// here. The constructor builds the controls, localizes the captions, wires cache events
        /// and applies two permissions. The account, symbol, route, type and TIF lists are not
        /// filled here; Populate starts that.
        /// </summary>
        public StandartOrderEntryPanel(MultiDataCache app, SessionSettings sessionSettings)
            : base(app, sessionSettings) {
            // Set before InitComp and before any list is filled, because PopulateOrderTypes and
            // orderTypeButtonList_TextChanged both compare against this text.
            ocoTypeName = "OCO";
            // InitComp creates every control, so no control field can be used before this call.
            InitComp();

            // These colours replace the ones set in InitComp, so the constructor decides the final
            // button colours.
            buyButton.BackColor = System.Drawing.Color.LimeGreen;
            sellButton.BackColor = System.Drawing.Color.FromArgb(255, 130, 130);
            cancelButton.BackColor = System.Drawing.Color.FromArgb(255, 255, 145);

            // Runs after InitComp so that the controls it works on already exist.
            EnableDragDropForAllControls();
            // These resource texts replace the designer captions "Cxl" and "Part".
            cancelButton.Text = Resources.getResource("cancelOrders");
            partButton.Text = Resources.getResource("MarketOrderPanel.groupBox1");

            // Without a cache no position events are received, and the labels change only on
            // selection.
            if (app != null) {
                // Both handlers only call UpdatePositionInfo, so any position added to or removed
                // from the cache refreshes the position and basis labels.
                app.AddPositionEvent += new OnAddPositionDelegate(OnAddPosition);
                app.RemovePositionEvent += new OnRemovePositionDelegate(OnRemovePosition);
            }

            // Closing positions is turned off when FUNCTION_CLOSE_POSITIONS_DISABLE is allowed;
            // ApplyControlsParamsTable later resets this from CONTROL_HAVE_POSITION.
            partButton.Enabled = !BaseApplication.App.MultiDataCache.isAllowed("FUNCTION_CLOSE_POSITIONS_DISABLE", null);
            // The resource lookups replace the English texts from InitComp. These captions are set
            // only here, not in ApplyControlsParamsTable, so they do not change when another
            // control params table is applied.
            accountLabel.Text = Resources.getResource("orderentry.accountsymbol.account");
            symbolLabel.Text = Resources.getResource("orderentry.accountsymbol.symbol");
            // The control key CONTROL_QUANTITY_NUMERIC is also used as the resource key for the
            // quantity caption.
            quantityLabel.Text = Resources.getResource(CONTROL_QUANTITY_NUMERIC);
            limitPriceLabel.Text = Resources.getResource("orderentry.orderparams.limitprice");
            stopPriceLabel.Text = Resources.getResource("orderentry.orderparams.stopprice");
            routeLabel.Text = Resources.getResource("orderentry.orderparams.route");
            typeLabel.Text = Resources.getResource("orderentry.orderparams.type");
            // A ":" is appended in code for these two captions, while the discount price resource
            // is used as it is.
            showQtyLabel.Text = Resources.getResource("Show Qty.") + ":";
            trailOffsetLabel.Text = Resources.getResource("Trail. Offset") + ":";
            discPriceLabel.Text = Resources.getResource("Disk. Price");
            timeTriggerCheckBox.Text = Resources.getResource("Time Trigger");
            posCaptionLabel.Text = Resources.getResource("standartOE.pos");
            basisCaptionLabel.Text = Resources.getResource("standartOE.basis");
            avgPriceLabel.Text = Resources.getResource("standartOE.avgPrice");

            // Replaces the Users style set in InitComp, so the symbol lookup lists instruments.
            SymbolsLabel.LookupStyle = LookupStyle.Symbols;
            // One symbol at a time: SetSymbol and SymbolsLabel_SelectedItemsChange each handle a
            // single symbol string.
            SymbolsLabel.Combo.AllowMultySelect = false;
            SymbolsLabel.Combo.UsualBehaviour = false;
            SymbolsLabel.Combo.AutoCompleteMode = AutoCompleteMode.None;
            // New symbols can be typed in only with FUNCTION_ADD_INSTRUMENTS.
            SymbolsLabel.Combo.AllowNewItem = BaseApplication.App.MultiDataCache.isAllowed("FUNCTION_ADD_INSTRUMENTS", null);
            // Overrides the designer value, so no "All" entry is added to the account list.
            AccountsLabel.AddAll = false;
            // Dereferences the multiDataCache field from the base constructor without a null
            // check, so it must be set at this point.
            multiDataCache.AccountsGroupManager.UpdateAccountGroups += new UpdateAccountGroupsHandler(OnUpdateAccountGroups);
        }

        /// <summary>
        /// The display name given to the 10033 item. It is kept in one field so the list builder
        /// and the text handler use the same string.
        /// </summary>
        private string ocoTypeName;
        /// <summary>
        /// Groups are shown in square brackets and placed at the top of the list. Removal uses the
        /// same bracketed form.
        /// </summary>
        private void OnUpdateAccountGroups(List<string> removedGroups, List<string> addedGroups) {
            // Each new group goes in at index 0, so a batch ends up in reverse order: adding G1
            // then G2 puts "[G2]" above "[G1]", and both sit above the accounts.
            for (int i = 0; i < addedGroups.Count; i++) {
                if (!AccountsLabel.Combo.Items.Contains(addedGroups[i])) {
                    AccountsLabel.Combo.Items.Insert(0, "[" + addedGroups[i] + "]");
                }
            }
            for (int i = 0; i < removedGroups.Count; i++) {
                // Removing a name the list does not hold leaves the list as it is.
                AccountsLabel.Combo.Items.Remove("[" + removedGroups[i] + "]");
            }
        }

        /// <summary>
        /// Unsubscribes from the same cache events the constructor subscribed to, so a destroyed
        /// panel no longer receives position updates.
        /// </summary>
        public override void Destroy() {
            if (multiDataCache != null) {
                multiDataCache.AddPositionEvent -= new OnAddPositionDelegate(OnAddPosition);
                multiDataCache.RemovePositionEvent -= new OnRemovePositionDelegate(OnRemovePosition);
            }

            // The base cleanup runs after this class has detached its own handlers.
            base.Destroy();
        }

        /// <summary>
        /// Fills only the accounts directly. The symbol list is rebuilt by
        /// AccountsLabel_SelectedItemsChange when the account selection changes, and routes, types
        /// and TIFs follow from the symbol.
        /// </summary>
        public override void Populate() {
            // LockEvents keeps the initial selection from being broadcast to other panels.
            LockEvents = true;
            PopulateAccounts();
            // Cleared right after filling, so later user selections are broadcast again.
            LockEvents = false;
        }

        /// <summary>
        /// Builds the account list for the lookup and chooses at most one account to preselect.
        /// </summary>
        private void PopulateAccounts() {
            // Stays null for multi-connection sessions or when there is no active user, so
            // AddItemsWithClear gets null as its preferred selection.
            Account account = null;
            User user;
            // The active user's account is preselected only with a single connection; otherwise no
            // preselection is passed.
            if (multiDataCache.IsSingleConnection) {
                // Only the active user's own account is considered, not other accounts of the
                // session.
                user = multiDataCache.ActiveUser;
                if (user != null) {
                    account = user.Account;
                }
            }

            string[] strs;
            // Admin users also see account groups; others see accounts only.
            if (multiDataCache.IsUserAdmin()) {
                strs = GetAccountsAndGroupsList();
            } else {
                strs = GetAccountsList();
            }

            // The preselection is the account's string form, the same form
            // CalculatePositionBalance compares against each position's account.
            AccountsLabel.AddItemsWithClear(strs, true, (account != null) ? account.ToString() : null);
        }

        /// <summary>
        /// Rebuilds the symbol list from the base class's instrument list each time the account
        /// selection changes.
        /// </summary>
        private void PopulateSymbols() {
            string[] strs = GetInstrumentsList();
            // Utils.defaultSymbol is the preferred selection after the list is rebuilt.
            SymbolsLabel.AddItemsWithClear(strs, true, Utils.defaultSymbol);
        }
        #region populating functions (PopulateRoutes,PopulateTifs,PopulateOrderTypes)

        /// <summary>
        /// Public, so code outside the panel can refresh the routes. The list is cleared first so
        /// that a route from the previous symbol never survives.
        /// </summary>
        public void PopulateRoutes() {
            routeButtonList.Clear();

            // Read once into a local, so every step below uses the same symbol.
            string symbol = Symbol;
            // With no symbol the route list is left empty.
            if (symbol == null) {
                // Returns before SetFirstSelected, so no TextChanged is raised and the order type
                // list keeps its previous items.
                return;
            }

            // Routes come from the data cache that owns the instrument. A route is shown only if
            // it supports the market of the last quote; with no quote an empty market name is
            // passed.
            IInstrument instrument = BaseApplication.App.MultiDataCache.getInstrumentByName(symbol);
            if (instrument != null) {
                // The instrument must implement IDataCacheBusinessObject, or the cast throws
                // InvalidCastException.
                ArrayList routes = ((IDataCacheBusinessObject)instrument).DataCache.RoutesCollection;
                foreach (Route route in routes) {
                    // Every route is tested against the same market name; an instrument without a
                    // last quote is tested with "" for each route.
                    if (route.IsExchangeSupported((instrument.LastQuote != null) ? instrument.LastQuote.Market : "")) {
                        // The route name is passed as value, short name and full name, so
                        // routeButtonList.Text is the name later assigned to Route.
                        routeButtonList.AddItem(route.Name, route.Name, route.Name);
                    }
                }
            }

            // Called even when the list is empty or the symbol is unknown. Selecting the first
            // route raises TextChanged, which rebuilds order types.
            routeButtonList.SetFirstSelected();
        }

        /// <summary>
        /// Rebuilds the order type list for the current route. Filtering, sorting, renaming and
        /// grouping happen in that order, and the result is added to orderTypeButtonList in one
        /// pass before the first item is selected.
        /// </summary>
        public void PopulateOrderTypes() {
            orderTypeButtonList.Clear();
            ArrayList plusTypeNames = new ArrayList();
            ArrayList plusTypeValues = new ArrayList();
            ArrayList plusTypeFullNames = new ArrayList();
            ArrayList orderTypeItems = new ArrayList();

            // Types whose short name holds a '+' are collected into three parallel lists (name,
            // value, full name) and later added as one combined item; all others become separate
            // items. The three lists must stay the same length and order.
            for (int i = 0; i < Const.allTypes.Length; i++) {
                // Const.allTypes, allTypesNames and allTypesFullNames are read with the same
                // index, so both name arrays must be at least as long as allTypes.
                int orderType = Const.allTypes[i];
                string orderTypeStr = Const.allTypesNames[i];
                string orderTypeFullStr = Const.allTypesFullNames[i];
                // isAllowableOrdType decides for each type; a rejected type appears nowhere,
                // neither as its own item nor inside the combined item.
                if (isAllowableOrdType(orderType)) {
                    if (orderTypeStr.IndexOf('+') != -1) {
                        plusTypeNames.Add(orderTypeStr);
                        plusTypeValues.Add(orderType);
                        plusTypeFullNames.Add(orderTypeFullStr);
                    } else {
                        // Value is stored boxed; the code below and OrderTypeComparer unbox it
                        // with (int) casts.
                        orderTypeItems.Add(new OrderTypeItem(orderType, orderTypeStr, orderTypeFullStr));
                    }
                }
            }
            // Sorted by GetOrderTypeSortIndex, not by value or name, so the button order follows
            // that index.
            orderTypeItems.Sort(new OrderTypeComparer());

            // Counts how many of 10032 and 10030 are present; 10032 is counted after it is
            // replaced by 10073. With both present iMarket is 2, with one it is 1.
            int iMarket = 0;
            // Declared outside the loop because the add loop further down reuses the same counter.
            int i1;
            for (i1 = 0; i1 < orderTypeItems.Count; i1++) {
                // The replacement happens after sorting, so the renamed item keeps the position
                // the sort gave to 10032.
                if ((int)((OrderTypeItem)orderTypeItems[i1]).Value == 10032) {
                    ((OrderTypeItem)orderTypeItems[i1]).Value = 10073;
                    ((OrderTypeItem)orderTypeItems[i1]).Name = Const.getOrderTypeStr(10073);
                    ((OrderTypeItem)orderTypeItems[i1]).FullName = Const.getOrderTypeStr(10073);
                    iMarket++;
                }//if
                // Counted without change. With 10032 and 10030 both allowed, iMarket ends at 2.
                if ((int)((OrderTypeItem)orderTypeItems[i1]).Value == 10030) {
                    iMarket++;
                }//if
                // Item 10033 keeps its value but shows ocoTypeName;
                // orderTypeButtonList_TextChanged relies on that exact text.
                if ((int)((OrderTypeItem)orderTypeItems[i1]).Value == 10033) {
                    ((OrderTypeItem)orderTypeItems[i1]).Name = ocoTypeName;
                    ((OrderTypeItem)orderTypeItems[i1]).FullName = ocoTypeName;
                }//if
            }//for i

            // Read on every rebuild, so a change in this permission takes effect at the next route
            // change.
            bool isAllowedBersedOrder = BaseApplication.App.MultiDataCache.isAllowed("FUNCTION_BINDEDORDERS", null);
            // Item 10033 stays only when FUNCTION_BINDEDORDERS is allowed and both counted types
            // were present. Only the first 10033 is removed, then the loop stops.
            if (!isAllowedBersedOrder || iMarket < 2) {
                // Example: with the permission allowed but only 10030 present, iMarket is 1 and
                // the 10033 item is dropped.
                for (int i = 0; i < orderTypeItems.Count; i++) {
                    if ((int)((OrderTypeItem)orderTypeItems[i]).Value == 10033) {
                        orderTypeItems.RemoveAt(i);
                        break;
                    }
                }//for i
            }

            // Items reach the button list in the order the sort left them, minus any removed 10033
            // item.
            for (i1 = 0; i1 < orderTypeItems.Count; i1++) {
                orderTypeButtonList.AddItem(((OrderTypeItem)orderTypeItems[i1]).Value, ((OrderTypeItem)orderTypeItems[i1]).Name, ((OrderTypeItem)orderTypeItems[i1]).FullName);
            }//for i

            // One extra item holds every '+' type; when none are allowed the item is not added.
            if (plusTypeNames.Count > 0) {
                // The three arrays copy the parallel lists in collection order, which is the
                // Const.allTypes order, because this group is never sorted.
                string[] strOrderTypes = new string[plusTypeNames.Count];
                object[] orderTypes = new object[plusTypeValues.Count];
                string[] strFullnames = new string[plusTypeFullNames.Count];
                for (int i = 0; i < strOrderTypes.Length; i++) {
                    strOrderTypes[i] = (string)plusTypeNames[i];
                    orderTypes[i] = plusTypeValues[i];
                    strFullnames[i] = (string)plusTypeFullNames[i];
                }
                // The combined item's label is a fixed English string, not a resource lookup.
                orderTypeButtonList.AddItem("Plus (combination) orders", orderTypes, strOrderTypes, strFullnames);
            }

            // Selecting the first item raises TextChanged, which sets OrderType and rebuilds the
            // TIFs.
            orderTypeButtonList.SetFirstSelected();
        }

        /// <summary>
        /// Rebuilds the TIFs for the current order type; Const.allTifs and Const.allTifsNames are
        /// indexed together and must line up.
        /// </summary>
        public void PopulateTifs() {
            tiffButtonList.Clear();
            for (int i = 0; i < Const.allTifs.Length; i++) {
                int tifVal = Const.allTifs[i];
                if (isAllowableTif(tifVal)) {
                    // The TIF name serves as both short and full name, and Const.getTIFId later
                    // turns that text back into a Duration id.
                    tiffButtonList.AddItem(tifVal, Const.allTifsNames[i], Const.allTifsNames[i]);
                }
            }//for
            // The first allowed TIF becomes the selection, so a type change always resets the TIF.
            tiffButtonList.SetFirstSelected();
        }
        #endregion

        /// <summary>
        /// Hands the float to Utils.SetNumericValue, which writes it into the limit price entry.
        /// </summary>
        public override void SetLimitPrice(float limitPrice) {
            Utils.SetNumericValue(priceNumeric, limitPrice);
        }

        /// <summary>
        /// Applies one control params table: visibility, enabled state, captions, decimals, steps,
        /// limits and, when setDefaultValue is true, starting values. Each call overwrites all of
        /// these, so the latest table decides the full state of the controls it names.
        /// </summary>
        public override void ApplyControlsParamsTable(Dictionary<string, ControlParams> controlsParams, bool setDefaultValue) {
            // Every key read here must be in controlsParams, or the indexer throws
            // KeyNotFoundException.
            vwapPanel.Visible = controlsParams[CONTROL_VWAP_PANEL].Allowed;
            // The VWAP panel and the extra parameters panel share one place, so exactly one of
            // them is visible.
            addParamsPanel.Visible = !vwapPanel.Visible;
            // Hidden on every call, whatever the table says.
            timeTriggerCheckBox.Visible = false;

            // The sell caption matters beyond display, because sellButton_Click looks for "short"
            // in it.
            buyButton.Text = controlsParams[CONTROL_BUY_BUTTON].Text;
            sellButton.Text = controlsParams[CONTROL_SELL_BUTTON].Text;

            buyButton.Enabled = controlsParams[CONTROL_BUY_BUTTON].Allowed;
            sellButton.Enabled = controlsParams[CONTROL_SELL_BUTTON].Allowed;

            // The three extra entries are shown or hidden, while the two price entries stay
            // visible and are only enabled or disabled.
            showQtyNumeric.Visible = controlsParams[CONTROL_SHOWQTY_NUMERIC].Allowed;
            trailOffsetNumeric.Visible = controlsParams[CONTROL_TRAILOFFSET_NUMERIC].Allowed;
            discPriceNumeric.Visible = controlsParams[CONTROL_DISCPRICE_NUMERIC].Allowed;
            // SubmitOrder reads this Enabled state back: a disabled stop price entry makes the
            // limit price serve as the stop price.
            priceNumeric.Enabled = controlsParams[CONTROL_PRICE_NUMERIC].Allowed;
            stopPriceNumeric.Enabled = controlsParams[CONTROL_STOPPRICE_NUMERIC].Allowed;

            // Each caption copies its entry's visibility, so a hidden entry never leaves a caption
            // behind.
            showQtyLabel.Visible = showQtyNumeric.Visible;
            trailOffsetLabel.Visible = trailOffsetNumeric.Visible;
            discPriceLabel.Visible = discPriceNumeric.Visible;
            // These two flags override the close-position permission set in the constructor.
            partButton.Enabled = controlsParams[CONTROL_HAVE_POSITION].Allowed;
            cancelButton.Enabled = controlsParams[CONTROL_HAVE_ORDER].Allowed;

            // Decimals come from each entry's own table item; the shared Ctrl and Alt steps
            // further down are the only borrowed settings.
            trailOffsetNumeric.DecimalPlaces = controlsParams[CONTROL_TRAILOFFSET_NUMERIC].DecimalPlaces;
            discPriceNumeric.DecimalPlaces = controlsParams[CONTROL_DISCPRICE_NUMERIC].DecimalPlaces;
            priceNumeric.DecimalPlaces = controlsParams[CONTROL_PRICE_NUMERIC].DecimalPlaces;
            stopPriceNumeric.DecimalPlaces = controlsParams[CONTROL_STOPPRICE_NUMERIC].DecimalPlaces;

            quantityNumeric.DecimalPlaces = controlsParams[CONTROL_QUANTITY_NUMERIC].DecimalPlaces;
            showQtyNumeric.DecimalPlaces = controlsParams[CONTROL_SHOWQTY_NUMERIC].DecimalPlaces;

            // Each entry's arrow step comes from its own table item, including the discount price
            // and trailing offset.
            trailOffsetNumeric.Increment = controlsParams[CONTROL_TRAILOFFSET_NUMERIC].Inc;
            discPriceNumeric.Increment = controlsParams[CONTROL_DISCPRICE_NUMERIC].Inc;
            priceNumeric.Increment = controlsParams[CONTROL_PRICE_NUMERIC].Inc;
            stopPriceNumeric.Increment = controlsParams[CONTROL_STOPPRICE_NUMERIC].Inc;
            quantityNumeric.Increment = controlsParams[CONTROL_QUANTITY_NUMERIC].Inc;
            showQtyNumeric.Increment = controlsParams[CONTROL_SHOWQTY_NUMERIC].Inc;
            // Quantity rounding step is the instrument's round-to amount, in lots. When lots are
            // not shown it is scaled to shares: round-to 1 with lot size 100 gives a step of 100.
            if ((multiDataCache != null) && (multiDataCache.DCache != null)) {
                // Both lookups use the current Symbol, so the step follows the last selected
                // instrument.
                int lotSize = multiDataCache.DCache.getLotSize(Symbol, null);
                // Cast to decimal so it can be multiplied by the lot size and assigned to
                // RoundToValue.
                decimal rounder = (decimal)multiDataCache.DCache.getAmountRoundTo(Symbol);
                if (!BaseApplication.App.Settings.ShowLots) {
                    rounder *= lotSize;
                }

                // Quantity and shown quantity share one step, so a shown quantity rounds the same
                // way as the full quantity.
                quantityNumeric.RoundToValue = rounder;
                showQtyNumeric.RoundToValue = rounder;
            }

            priceNumeric.CtrlInc = controlsParams[CONTROL_PRICE_NUMERIC].CtrlInc;

            stopPriceNumeric.CtrlInc = controlsParams[CONTROL_STOPPRICE_NUMERIC].CtrlInc;
            // Discount price and trailing offset reuse the limit price's Ctrl and Alt steps; they
            // have no entries of their own for these.
            discPriceNumeric.CtrlInc = controlsParams[CONTROL_PRICE_NUMERIC].CtrlInc;
            trailOffsetNumeric.CtrlInc = controlsParams[CONTROL_PRICE_NUMERIC].CtrlInc;

            priceNumeric.AltInc = controlsParams[CONTROL_PRICE_NUMERIC].AltInc;
            stopPriceNumeric.AltInc = controlsParams[CONTROL_STOPPRICE_NUMERIC].AltInc;
            discPriceNumeric.AltInc = controlsParams[CONTROL_PRICE_NUMERIC].AltInc;
            trailOffsetNumeric.AltInc = controlsParams[CONTROL_PRICE_NUMERIC].AltInc;

            // Only the two quantity entries take Minimum and Maximum from the table; the price
            // entries keep the maximum of 10,000,000 set in InitComp.
            quantityNumeric.Minimum = controlsParams[CONTROL_QUANTITY_NUMERIC].Min;
            quantityNumeric.Maximum = controlsParams[CONTROL_QUANTITY_NUMERIC].Max;
            showQtyNumeric.Minimum = controlsParams[CONTROL_SHOWQTY_NUMERIC].Min;
            showQtyNumeric.Maximum = controlsParams[CONTROL_SHOWQTY_NUMERIC].Max;

            // Default values are written only when asked, so an update after a route or type
            // change keeps what the user typed.
            if (setDefaultValue) {
                // Each value goes through a float cast. The trailing offset and discount price get
                // no default here and keep their current values.
                Utils.SetNumericValue(quantityNumeric, (float)controlsParams[CONTROL_QUANTITY_NUMERIC].Value);
                Utils.SetNumericValue(showQtyNumeric, (float)controlsParams[CONTROL_SHOWQTY_NUMERIC].Value);
                Utils.SetNumericValue(priceNumeric, (float)controlsParams[CONTROL_PRICE_NUMERIC].Value);
                Utils.SetNumericValue(stopPriceNumeric, (float)controlsParams[CONTROL_STOPPRICE_NUMERIC].Value);
            }
        }

        #region SubmitOrder
        /// <summary>
        /// Fills the inherited order fields from the controls, then hands off to the base
        /// SubmitOrder. Operation must already be set, which the buy and sell click handlers do
        /// just before calling this.
        /// </summary>
        public override void SubmitOrder() {
            // Control values are copied into the base order fields; decimal to int for QtyShow
            // truncates, so 12.7 becomes 12.
            Price = (double)priceNumeric.Value;
            // Read here and then overwritten further down by either the stop or the limit price.
            StopPrice = (double)stopPriceNumeric.Value;
            QtyShow = (int)showQtyNumeric.Value;
            Amount = (double)quantityNumeric.Value;
            // Recomputed from the current TIF text, so Duration matches the button even if
            // ValueChanged was not raised.
            Duration = Const.getTIFId(tiffButtonList.Text);

            // The base data cache is preferred; the multi cache is used only when there is none.
            // With no instrument PriceVsSpeed keeps its earlier value.
            IInstrument instrument = null;
            // Example: with both caches set, only baseDataCache is asked, even when it does not
            // hold the symbol.
            if (baseDataCache != null) {
                instrument = baseDataCache.getInstrumentByName(Symbol);
            } else if (multiDataCache != null) {
                instrument = multiDataCache.getInstrumentByName(Symbol);
            }

            if (instrument != null) {
                // Taken from the instrument type settings of whichever instrument was found.
                PriceVsSpeed = instrument.getInstrumentTypeSttings().PriceVsSpeed;
            }

            // Reset on every submit so an activation time from an earlier order is not reused when
            // the trigger is off.
            TimeActivate = 0L;
            if (timeTriggerCheckBox.Checked) {
                // The full picker value, date included, is converted to ticks, although the picker
                // shows only hours and minutes.
                TimeActivate = activateTimePicker.Value.Ticks;
            }

            // Read before the type check, but it is used only inside the VWAP branch.
            bool isVWAPEnabled = vwapActivateCheckBox.Checked;
            // Only for order type 10063 do the VWAP pickers override the activation and expiry
            // times.
            if (OrderType == Const.VALUE_VWAP) {
                if (isVWAPEnabled) {
                    TimeActivate = vwapActivatePicker.Value.Ticks;
                }

                if (vwapExpireCheckBox.Checked) {
                    TimeExpire = vwapExpirePicker.Value.Ticks;
                }
            }

            // InitComp checks Best Effort by default, so isGuaranteed stays false until the user
            // picks Guaranteed.
            bool isGuaranteed = guaranteedRadioButton.Checked;

            // Pref is only ever set to "G" here; when Best Effort is chosen it keeps its earlier
            // value, which may have come from SetParams.
            if (isGuaranteed) {
                Pref = "G";
            }

            // When the stop price control is disabled the limit price is sent as the stop price as
            // well, replacing the value read above.
            if (stopPriceNumeric.Enabled) {
                // Example: with the stop entry disabled and a limit of 25.50, StopPrice is 25.50
                // whatever the stop entry shows.
                StopPrice = (double)stopPriceNumeric.Value;
            } else {
                StopPrice = (double)priceNumeric.Value;
            }

            // For 10044 and 10043 the extra price is the discount price; for every other type it
            // is the trailing offset.
            if ((OrderType == Const.VALUE_RSV_DISC) || (OrderType == Const.VALUE_DISCRETIONARY)) {
                // PriceOther always gets one of the two entries, even when that entry is hidden.
                PriceOther = (double)discPriceNumeric.Value;
            } else {
                PriceOther = (double)trailOffsetNumeric.Value;
            }

            // The order is submitted only when PrepareData returns a table; a null result means no
            // order is sent.
            Hashtable hash = PrepareData(null, sessionSettings);
            if (hash != null) {
                // The base submit runs only on this path.
                base.SubmitOrder();
            }
        }
        #endregion

        /// <summary>
        /// The argument is not read. UpdateInterface with true reapplies defaults, and
        /// ApplyControlsParamsTable reads the lot setting from BaseApplication.App.Settings itself.
        /// </summary>
        public override void UpdateLots(bool showLots) {
            UpdateInterface(true, null);
        }
        #region [De]Select Instrument/account and other functions

        /// <summary>
        /// Applies a symbol chosen in another panel. newName must not be null, since Trim is called
        /// on it.
        /// </summary>
        public override void SetSymbol(string newName) {
            // Skip while this panel is the one announcing the change, to stop the selection
            // echoing back.
            if (next) {
                return;
            }

            newName = newName.Trim();
            // LockEvents keeps the programmatic selection from raising OnSymbolChanged again from
            // SymbolsLabel_SelectedItemsChange.
            LockEvents = true;
            SymbolsLabel.SelectedItems = newName;
            LockEvents = false;
        }

        /// <summary>
        /// Applies an account chosen in another panel; the comparison with "All" is exact and
        /// case-sensitive.
        /// </summary>
        public override void SetAccount(string account) {
            // "All" is never applied here; AccountsLabel has AddAll set to false, so there is no
            // such item to select.
            if (account == "All") {
                return;
            }

            // Checked after the "All" test, and either test stops the call.
            if (next) {
                return;
            }

            // Same as SetSymbol: with LockEvents set, AccountsLabel_SelectedItemsChange updates
            // local state but does not raise OnAccountChanged.
            LockEvents = true;
            AccountsLabel.SelectedItems = account;
            LockEvents = false;
        }

        /// <summary>
        /// Applies order values from a table. Every key is optional, and a missing key leaves its
        /// control as it is.
        /// </summary>
        public override void SetParams(Hashtable hash) {
            // Values are unboxed directly: the order type must be an int, the prices and amount
            // boxed doubles, route and pref strings, or an InvalidCastException is thrown. Order
            // type and route are applied only if the list already holds them.
            if (hash.ContainsKey(VALUE_ORDERTYPE)) {
                // The type code is turned into its display name, because the button list is
                // matched by name.
                string str = Const.getOrderTypeStr((int)hash[VALUE_ORDERTYPE]);
                if (orderTypeButtonList.ContainsItem(str)) {
                    orderTypeButtonList.SelectedValue = str;
                }
            }
            if (hash.ContainsKey(VALUE_PRICE)) {
                // Example: a boxed 25.5 is converted to 25.5m before it reaches the entry.
                Utils.SetNumericValue(priceNumeric, (decimal)(double)hash[VALUE_PRICE]);
            }
            if (hash.ContainsKey(VALUE_STOPPRICE)) {
                Utils.SetNumericValue(stopPriceNumeric, (decimal)(double)hash[VALUE_STOPPRICE]);
            }
            if (hash.ContainsKey(VALUE_AMOUNT)) {
                Utils.SetNumericValue(quantityNumeric, (decimal)(double)hash[VALUE_AMOUNT]);
            }
            if (hash.ContainsKey(VALUE_ROUTE)) {
                // Matched by route name, which PopulateRoutes also uses as the item value.
                string strRoute = (string)hash[VALUE_ROUTE];
                if (routeButtonList.ContainsItem(strRoute)) {
                    routeButtonList.SelectedValue = strRoute;
                }
            }
            if (hash.ContainsKey(VALUE_PREF)) {
                Pref = (string)hash[VALUE_PREF];
            }
        }
        #endregion

        /// <summary>
        /// Identifies this panel as the Standard template.
        /// </summary>
        public override OrderEntryTemplatesID OrderEntryTemplateID {
            get {
                return OrderEntryTemplatesID.Standard;
            }
        }

        /// <summary>
        /// Adds only to the hidden SymbolsCombo; the SymbolsLabel lookup is not touched here.
        /// </summary>
        public override void OnAddInstrumentDelegate(IInstrument instr) {
            // Adds the new instrument name once; skipped when the combo is gone.
            if (SymbolsCombo != null && !SymbolsCombo.Items.Contains(instr.Name)) {
                SymbolsCombo.Items.Add(instr.Name);
            }
        }

        #region Inintialize test & destroy

        /// <summary>
        /// Returns a fixed size whatever the panel's current size.
        /// </summary>
        public override Size GetDefaultHeight() {
            return new Size(600, 100);
        }

        /// <summary>
        /// Runs the base update first, then refreshes position and basis, so both follow every
        /// symbol, lot or rule change.
        /// </summary>
        public override void UpdateInterface(bool setDefaultValue, Hashtable rulesTable) {
            base.UpdateInterface(setDefaultValue, rulesTable);
            UpdatePositionInfo();
        }
        #endregion

        private void AccountsCombo_SelectedIndexChanged(object sender, EventArgs e) {
        }

        /// <summary>
        /// Handles a new account selection from the lookup. accounts is the lookup's selection
        /// string, possibly a comma-separated list, which CalculatePositionBalance later splits.
        /// </summary>
        private void AccountsLabel_SelectedItemsChange(string accounts) {
            // Order matters: MultyAccount must be set before the symbol list and the position
            // balance are rebuilt, since both read it.
            MultyAccount = accounts;
            PopulateSymbols();
            UpdatePositionInfo();

            // Only a user's choice is broadcast; selections made under LockEvents, or with no
            // Account, stay local. next is raised around the call so the echoed SetAccount is
            // ignored.
            if ((Account != null) && !LockEvents) {
                next = true;
                // The whole selection string is broadcast, not just Account.
                OnAccountChanged(accounts);
                next = false;
            }
        }

        private void SymbolsCombo_SelectedIndexChanged(object sender, EventArgs e) {
        }

        /// <summary>
        /// Handles a new symbol selection: sets Symbol, rebuilds the routes (and through them the
        /// types and TIFs), then reapplies the params with defaults.
        /// </summary>
        private void SymbolsLabel_SelectedItemsChange(string symbol) {
            // Symbol must be set first; PopulateRoutes, UpdateInterface and the position balance
            // all read it.
            Symbol = symbol;
            // Ends with SetFirstSelected, which runs routeButtonList_TextChanged, so the types and
            // TIFs are already rebuilt when UpdateInterface runs on the next line.
            PopulateRoutes();
            // Passes true, unlike the route and type handlers, so a new symbol resets quantity and
            // prices to the table's defaults.
            UpdateInterface(true, null);
            UpdatePositionInfo();

            // Same rule as the account handler: broadcast only when a symbol is set and the change
            // did not come from code that holds LockEvents.
            if ((symbol != null) && !LockEvents) {
                next = true;
                OnSymbolChanged(symbol);
                next = false;
            }
        }

        /// <summary>
        /// Runs whenever the route text changes, including through SetFirstSelected in
        /// PopulateRoutes.
        /// </summary>
        private void routeButtonList_TextChanged(object sender, EventArgs e) {
            // The text is the route name, which PopulateRoutes uses as both value and label.
            Route = routeButtonList.Text;
            // Order types depend on the route, so the list is rebuilt on every route change;
            // UpdateInterface runs with false so typed values are kept.
            PopulateOrderTypes();
            UpdateInterface(false, null);
            // Raised after the interface is updated, so listeners see the new route's order types
            // already in place.
            OnRouteChanged();
        }

        /// <summary>
        /// Maps the selected text back to an order type code, then refreshes the TIFs and controls
        /// without resetting values.
        /// </summary>
        private void orderTypeButtonList_TextChanged(object sender, EventArgs e) {
            // The OCO item's display name is replaced with ocoTypeName in PopulateOrderTypes, so a
            // name lookup would not find it and the code is set directly.
            if (orderTypeButtonList.Text == ocoTypeName) {
                OrderType = 10033;
            } else {
                // Every other entry is looked up by its display name.
                OrderType = Const.getOrderTypeByName(orderTypeButtonList.Text);
            }
            // Allowed TIFs depend on the order type, so they are rebuilt after it changes.
            PopulateTifs();
            UpdateInterface(false, null);
        }

        /// <summary>
        /// Keeps Duration in step with the TIF selection between submits.
        /// </summary>
        private void tiffButtonList_ValueChanged(object sender, EventArgs e) {
            Duration = Const.getTIFId(tiffButtonList.Text);
        }

        /// <summary>
        /// The buy path needs no caption check, unlike the sell path.
        /// </summary>
        private void buyButton_Click(object sender, EventArgs e) {
            // Operation must be set before SubmitOrder, which reads it through the base class.
            Operation = Const.VALUE_BUY;
            SubmitOrder();
        }

        private void sellButton_Click(object sender, EventArgs e) {
            // Any sell caption containing "short", in any case, sends 10002 instead of 10001, so
            // the caption from ApplyControlsParamsTable picks the operation.
            if (sellButton.Text.ToLower().IndexOf("short") > -1) {
                Operation = Const.VALUE_SELLSHT;
            } else {
                Operation = Const.VALUE_SELL;
            }

            SubmitOrder();
        }

        /// <summary>
        /// The activation controls follow the check box, so the time picker can only be edited
        /// while the trigger is on.
        /// </summary>
        private void timeTriggerCheckBox_CheckedChanged(object sender, EventArgs e) {
            // Both activation controls follow the check box, and the combo is reset to its first
            // item, "Activate", each time.
            activateComboBox.Enabled = timeTriggerCheckBox.Checked;
            activateTimePicker.Enabled = timeTriggerCheckBox.Checked;
            activateComboBox.SelectedIndex = 0;
        }

        /// <summary>
        /// Opens the close-position form for the current symbol. The position check uses the
        /// account's own data cache, not the quote cache that the position labels use.
        /// </summary>
        private void partButton_Click(object sender, EventArgs e) {
            // Account is tried first, then MultyAccount; with neither found nothing happens.
            IInstrument instrument = BaseApplication.App.MultiDataCache.getInstrumentByName(Symbol);
            // Account is passed as an id string; if it finds nothing, the MultyAccount string is
            // tried next.
            Account account = BaseApplication.App.MultiDataCache.GetAccountById(Account);

            if (account == null) {
                account = BaseApplication.App.MultiDataCache.GetAccountById(MultyAccount);
            }

            if (account == null) {
                // Returns silently, with no message to the user.
                return;
            }

            // The close form opens only when the account has a position in the current symbol.
            bool allow = false;
            // The account must be a DataCacheBusinessObject, or the cast throws
            // InvalidCastException.
            ArrayList list = ((DataCacheBusinessObject)account).DataCache.PositionsList;
            foreach (Position position in list) {
                // Plain string equality, so the symbol must match in case.
                if (position.Symbol == Symbol) {
                    allow = true;
                    break;
                }
            }

            if (allow) {
                // The form gets the same account cache in which the position was found.
                ClosePosScr.ShowForm(((DataCacheBusinessObject)account).DataCache, account, Symbol, false);
            }
        }

        private void cancelButton_Click(object sender, EventArgs e) {
            // Delegates to the base ClosePositionForSymbol for the current symbol.
            ClosePositionForSymbol();
        }

        private void vwapActivateCheckBox_CheckedChanged(object sender, EventArgs e) {
            // The picker follows its check box; SubmitOrder reads the check box, not the picker's
            // Enabled state.
            vwapActivatePicker.Enabled = vwapActivateCheckBox.Checked;
        }

        private void vwapExpireCheckBox_CheckedChanged(object sender, EventArgs e) {
            vwapExpirePicker.Enabled = vwapExpireCheckBox.Checked;
        }

        /// <summary>
        /// Lets a symbol be typed into the hidden combo. Example: "  ibm " followed by Enter
        /// becomes "IBM".
        /// </summary>
        private void SymbolsCombo_KeyPress(object sender, KeyPressEventArgs e) {
            // On Enter the typed text is upper-cased and trimmed; a new symbol is added once, then
            // selected. Empty text is ignored.
            if (e.KeyChar == '\r') {
                string symbol = SymbolsCombo.Text.ToUpper().Trim();
                if (symbol != "") {
                    if (!SymbolsCombo.Items.Contains(symbol)) {
                        SymbolsCombo.Items.Add(symbol);
                    }
                    // The item is selected whether it was just added or already present.
                    SymbolsCombo.SelectedItem = symbol;
                }
            }
        }

        /// <summary>
        /// Has the EventHandler signature so it can be passed to Invoke; sender and arguments are
        /// not read.
        /// </summary>
        private void UpdatePositionInfoHandler(object sender, EventArgs e) {
            // A null balance, meaning no instrument for the symbol, shows as "--" in both labels.
            PositionBalance positionBalance = CalculatePositionBalance();
            posLabel.Text = GetPositionText(positionBalance);
            basisLabel.Text = GetBasisText(positionBalance);
        }

        //Посчитать PositionBalance по выбранному Сиблому и Аккаунтам
        //и вывести позицию
        private void UpdatePositionInfo() {
            // Position events can arrive off the UI thread, so the label update is marshalled
            // through Invoke when the handle needs it; calls already on the UI thread run
            // directly.
            if (posLabel.InvokeRequired) {
                // Invoke waits until the UI thread has run the handler, so the calling thread
                // blocks until the labels are updated.
                posLabel.Invoke(new EventHandler(UpdatePositionInfoHandler), new object[] { this, EventArgs.Empty });
            } else {
                UpdatePositionInfoHandler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Looks the symbol up in the same cache that supplies the positions.
        /// </summary>
        private IInstrument GetInstrument() {
            // Returns null when there is no cache or no symbol, which makes both labels show "--".
            if ((GetQuoteDataCache() != null) && !string.IsNullOrEmpty(Symbol)) {
                // GetQuoteDataCache is called a second time here and returns the same kind of
                // cache as the first call.
                return GetQuoteDataCache().getInstrumentByName(Symbol);
            }
            return null;
        }

        /// <summary>
        /// Chooses the cache for quotes and positions: the vendor cache named by
        /// sessionSettings.VendorNameQuotes, otherwise the default DCache. Without multiDataCache
        /// it returns null.
        /// </summary>
        private BaseDataCache GetQuoteDataCache() {
            BaseDataCache result = null;
            if (multiDataCache != null) {
                if (sessionSettings != null) {
                    result = multiDataCache.GetDataCache(sessionSettings.VendorNameQuotes);
                }
                if (result == null) {
                    // Also used when sessionSettings is null, because result is still null at this
                    // point.
                    result = multiDataCache.DCache;
                }
            }

            return result;
        }

        //Расчет позиции
        private PositionBalance CalculatePositionBalance() {
            IInstrument instrument = GetInstrument();
            if (instrument != null) {
                // The balance starts at zero, so with no matching positions it still shows a zero
                // position rather than "--".
                PositionBalance positionBalance = new PositionBalance(instrument, 0f, 0f, sessionSettings);
                string[] strArray = null;
                // With no MultyAccount the single Account is used; otherwise the comma list is
                // split with empty parts dropped, so "A1,,A2" yields two accounts.
                if (string.IsNullOrEmpty(MultyAccount)) {
                    // If Account is also null, the array holds a single null, which matches
                    // nothing, so the balance stays at zero.
                    strArray = new string[1] { Account };
                } else {
                    // Example: "A1,,A2" splits into ["A1", "A2"].
                    strArray = MultyAccount.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                }

                if ((GetQuoteDataCache() != null) && !string.IsNullOrEmpty(Symbol)) {
                    // Positions come from the quote cache, so only positions held in that cache
                    // are counted.
                    ArrayList positionsList = GetQuoteDataCache().PositionsList;
                    for (int i = 0; i < positionsList.Count; i++) {
                        Position position = (Position)positionsList[i];
                        // Plain string equality, so the symbol must match in case.
                        if (position.Symbol == Symbol) {
                            for (int j = 0; j < strArray.Length; j++) {
                                // A position counts once for each listed account its account text
                                // equals; a null account on either side never matches.
                                if ((position.Account != null) && (strArray[j] != null) && (position.Account.ToString() == strArray[j])) {
                                    // Each match is added to the running balance; the order of
                                    // positions in the list is kept.
                                    positionBalance.addPosition(position);
                                }
                            }
                        }
                    }
                }

                return positionBalance;
            }
            return null;
        }

        /// <summary>
        /// The out value from getColumnLabel is discarded.
        /// </summary>
        private string GetPositionText(PositionBalance positionBalance) {
            // Column 1 of the balance is the position text, column 2 the basis.
            return (positionBalance == null) ? "--" : positionBalance.getColumnLabel(1, null, out _);
        }

        private string GetBasisText(PositionBalance positionBalance) {
            // Same lookup as GetPositionText, with column 2.
            return (positionBalance == null) ? "--" : positionBalance.getColumnLabel(2, null, out _);
        }

        /// <summary>
        /// The cache and position arguments are not read; the whole balance is recomputed.
        /// </summary>
        private void OnRemovePosition(BaseDataCache cache, Position position) {
            UpdatePositionInfo();
        }

        /// <summary>
        /// Same as OnRemovePosition: a full recompute for any added position.
        /// </summary>
        private void OnAddPosition(BaseDataCache cache, Position position) {
            UpdatePositionInfo();
        }

        private void StandartOrderEntryPanel_Load(object sender, EventArgs e) {
        }

        /// <summary>
        /// The container holds the components created by InitComp and is released only when
        /// disposing.
        /// </summary>
        protected override void Dispose(bool disposing) {
            // The components are disposed only on explicit disposal, not during finalization.
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Each BeginInit and SuspendLayout below is matched by an EndInit or ResumeLayout at the
        /// end; adding a control to this method needs the same pairing to avoid layout passes while
        /// half set up.
        /// </summary>
        private void InitComp() {
            // The container comes first, then the resource manager used for the two picture box
            // images.
            components = new System.ComponentModel.Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(StandartOrderEntryPanel));
            // Every control is created before any property is set, so setters below can refer to
            // controls not yet configured.
            accountLabel = new System.Windows.Forms.Label();
            AccountsCombo = new System.Windows.Forms.ComboBox();
            SymbolsCombo = new System.Windows.Forms.ComboBox();
            symbolLabel = new System.Windows.Forms.Label();
            timeTriggerCheckBox = new System.Windows.Forms.CheckBox();
            showQtyNumeric = new com.bravoro.zendetro.controls.element.PFNumeric();
            trailOffsetNumeric = new com.bravoro.zendetro.controls.element.PFNumeric();
            showQtyLabel = new System.Windows.Forms.Label();
            trailOffsetLabel = new System.Windows.Forms.Label();
            discPriceLabel = new System.Windows.Forms.Label();
            activateComboBox = new System.Windows.Forms.ComboBox();
            activateTimePicker = new System.Windows.Forms.DateTimePicker();
            vwapGroupBox = new System.Windows.Forms.GroupBox();
            guaranteedRadioButton = new System.Windows.Forms.RadioButton();
            bestEffortRadioButton = new System.Windows.Forms.RadioButton();
            vwapActivateCheckBox = new System.Windows.Forms.CheckBox();
            vwapExpireCheckBox = new System.Windows.Forms.CheckBox();
            vwapActivatePicker = new System.Windows.Forms.DateTimePicker();
            vwapExpirePicker = new System.Windows.Forms.DateTimePicker();
            addParamsPanel = new System.Windows.Forms.TableLayoutPanel();
            discPriceNumeric = new com.bravoro.zendetro.controls.element.PFNumeric();
            vwapPanel = new System.Windows.Forms.TableLayoutPanel();
            avgPriceControl = new System.Windows.Forms.Label();
            basisLabel = new System.Windows.Forms.Label();
            basisCaptionLabel = new System.Windows.Forms.Label();
            posLabel = new System.Windows.Forms.Label();
            posCaptionLabel = new System.Windows.Forms.Label();
            orderTypeButtonList = new com.bravoro.zendetro.controls.element.ListedButton();
            stopPriceNumeric = new com.bravoro.zendetro.controls.element.PFNumeric();
            priceNumeric = new com.bravoro.zendetro.controls.element.PFNumeric();
            quantityLabel = new System.Windows.Forms.Label();
            routeButtonList = new com.bravoro.zendetro.controls.element.ListedButton();
            limitPriceLabel = new System.Windows.Forms.Label();
            quantityNumeric = new com.bravoro.zendetro.controls.element.PFNumeric();
            stopPriceLabel = new System.Windows.Forms.Label();
            partButton = new System.Windows.Forms.Button();
            tiffButtonList = new com.bravoro.zendetro.controls.element.ListedButton();
            typeLabel = new System.Windows.Forms.Label();
            cancelButton = new System.Windows.Forms.Button();
            routeLabel = new System.Windows.Forms.Label();
            mainParamTableLayout = new System.Windows.Forms.TableLayoutPanel();
            sellButton = new System.Windows.Forms.Button();
            buyButton = new System.Windows.Forms.Button();
            avgPriceLabel = new System.Windows.Forms.Label();
            AccountsLabel = new com.bravoro.zendetro.gui.element.Lookup();
            SymbolsLabel = new com.bravoro.zendetro.gui.element.Lookup();
            pictureBox1 = new System.Windows.Forms.PictureBox();
            pictureBox2 = new System.Windows.Forms.PictureBox();
            advancedPanel1 = new com.bravoro.zendetro.gui.element.AdvancedPanel();
            advancedPanel2 = new com.bravoro.zendetro.gui.element.AdvancedPanel();
            advancedPanel3 = new com.bravoro.zendetro.gui.element.AdvancedPanel();
            groupBox1 = new System.Windows.Forms.GroupBox();
            ((System.ComponentModel.ISupportInitialize)(this.showQtyNumeric)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trailOffsetNumeric)).BeginInit();
            this.vwapGroupBox.SuspendLayout();
            this.addParamsPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.discPriceNumeric)).BeginInit();
            this.vwapPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.stopPriceNumeric)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.priceNumeric)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.quantityNumeric)).BeginInit();
            this.mainParamTableLayout.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            this.advancedPanel1.SuspendLayout();
            this.advancedPanel2.SuspendLayout();
            this.advancedPanel3.SuspendLayout();
            // The panel itself is suspended last here and resumed last at the end.
            this.SuspendLayout();
            // 
            // accountLabel
            // 
            accountLabel.AutoEllipsis = true;
            accountLabel.Location = new System.Drawing.Point(2, 3);
            accountLabel.Name = "accountLabel";
            accountLabel.Size = new System.Drawing.Size(82, 14);
            accountLabel.TabIndex = 0;
            accountLabel.Text = "Account:";
            accountLabel.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // AccountsCombo
            // 
            AccountsCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            AccountsCombo.FormattingEnabled = true;
            AccountsCombo.Location = new System.Drawing.Point(382, 182);
            AccountsCombo.Name = "accountsCombo";
            AccountsCombo.Size = new System.Drawing.Size(116, 21);
            AccountsCombo.TabIndex = 1;
            AccountsCombo.Visible = false;
            AccountsCombo.SelectedIndexChanged += new System.EventHandler(AccountsCombo_SelectedIndexChanged);
            // 
            // SymbolsCombo
            // 
            SymbolsCombo.FormattingEnabled = true;
            SymbolsCombo.Location = new System.Drawing.Point(381, 209);
            SymbolsCombo.Name = "symbolsCombo";
            SymbolsCombo.Size = new System.Drawing.Size(117, 21);
            SymbolsCombo.TabIndex = 3;
            SymbolsCombo.Visible = false;
            SymbolsCombo.SelectedIndexChanged += new System.EventHandler(SymbolsCombo_SelectedIndexChanged);
            SymbolsCombo.KeyPress += new System.Windows.Forms.KeyPressEventHandler(SymbolsCombo_KeyPress);
            // 
            // symbolLabel
            // 
            symbolLabel.AutoEllipsis = true;
            symbolLabel.Location = new System.Drawing.Point(2, 40);
            symbolLabel.Name = "symbolsLabel";
            symbolLabel.Size = new System.Drawing.Size(64, 15);
            symbolLabel.TabIndex = 2;
            symbolLabel.Text = "Symbol:";
            symbolLabel.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // timeTriggerCheckBox
            // 
            timeTriggerCheckBox.Dock = System.Windows.Forms.DockStyle.Fill;
            timeTriggerCheckBox.Location = new System.Drawing.Point(3, 50);
            timeTriggerCheckBox.Name = "timeTriggerCheckBox";
            timeTriggerCheckBox.Size = new System.Drawing.Size(90, 22);
            timeTriggerCheckBox.TabIndex = 20;
            timeTriggerCheckBox.Text = "Time Trigger";
            timeTriggerCheckBox.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            timeTriggerCheckBox.UseVisualStyleBackColor = true;
            timeTriggerCheckBox.Visible = false;
            timeTriggerCheckBox.CheckedChanged += new System.EventHandler(timeTriggerCheckBox_CheckedChanged);
            // 
            // showQtyNumeric
            // 
            showQtyNumeric.AltInc = new decimal(new int[] {
            1,
            0,
            0,
            0});
            showQtyNumeric.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            showQtyNumeric.CtrlInc = new decimal(new int[] {
            1,
            0,
            0,
            0});
            showQtyNumeric.Location = new System.Drawing.Point(3, 22);
            showQtyNumeric.Name = "shwQtyNumeric";
            showQtyNumeric.Size = new System.Drawing.Size(90, 20);
            showQtyNumeric.TabIndex = 21;
            // Groups digits in large values when they are shown.
            showQtyNumeric.ThousandsSeparator = true;
            showQtyNumeric.ValueDescription = null;
            // Hidden by default; ApplyControlsParamsTable decides its visibility.
            showQtyNumeric.Visible = false;
            // 
            // trailOffsetNumeric
            // 
            trailOffsetNumeric.AltInc = new decimal(new int[] {
            1,
            0,
            0,
            0});
            trailOffsetNumeric.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            trailOffsetNumeric.CtrlInc = new decimal(new int[] {
            1,
            0,
            0,
            0});
            trailOffsetNumeric.Location = new System.Drawing.Point(99, 22);
            trailOffsetNumeric.Name = "trailOffsetNumeric";
            trailOffsetNumeric.Size = new System.Drawing.Size(87, 20);
            trailOffsetNumeric.TabIndex = 22;
            trailOffsetNumeric.ThousandsSeparator = true;
            trailOffsetNumeric.ValueDescription = null;
            trailOffsetNumeric.Visible = false;
            // 
            // showQtyLabel
            // 
            showQtyLabel.AutoEllipsis = true;
            showQtyLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            showQtyLabel.Location = new System.Drawing.Point(3, 0);
            showQtyLabel.Name = "shwQtyLabel";
            showQtyLabel.Size = new System.Drawing.Size(90, 19);
            showQtyLabel.TabIndex = 24;
            showQtyLabel.Text = "Show Qty:";
            showQtyLabel.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            showQtyLabel.Visible = false;
            // 
            // trailOffsetLabel
            // 
            trailOffsetLabel.AutoEllipsis = true;
            trailOffsetLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            trailOffsetLabel.Location = new System.Drawing.Point(99, 0);
            trailOffsetLabel.Name = "trailOffsetLabel";
            trailOffsetLabel.Size = new System.Drawing.Size(87, 19);
            trailOffsetLabel.TabIndex = 25;
            trailOffsetLabel.Text = "Trail. Offset:";
            trailOffsetLabel.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            trailOffsetLabel.Visible = false;
            // 
            // discPriceLabel
            // 
            discPriceLabel.AutoEllipsis = true;
            discPriceLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            discPriceLabel.Location = new System.Drawing.Point(192, 0);
            discPriceLabel.Name = "discPriceLabel";
            discPriceLabel.Size = new System.Drawing.Size(84, 19);
            discPriceLabel.TabIndex = 26;
            discPriceLabel.Text = "Disk. Price:";
            discPriceLabel.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            discPriceLabel.Visible = false;
            // 
            // activateComboBox
            // 
            activateComboBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            activateComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            activateComboBox.FormattingEnabled = true;
            // This single item is the one timeTriggerCheckBox_CheckedChanged selects with index 0.
            activateComboBox.Items.AddRange(new object[] {
            "Activate"});
            activateComboBox.Location = new System.Drawing.Point(99, 50);
            activateComboBox.Name = "activateComboBox";
            activateComboBox.Size = new System.Drawing.Size(87, 21);
            activateComboBox.TabIndex = 27;
            activateComboBox.Visible = false;
            // 
            // activateTimePicker
            // 
            activateTimePicker.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            // A custom format with up-down buttons shows only hours and minutes, while Value still
            // holds a full date and time.
            activateTimePicker.CustomFormat = "HH:mm  EDT";
            activateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            activateTimePicker.Location = new System.Drawing.Point(192, 50);
            activateTimePicker.Name = "activateTimePicker";
            activateTimePicker.ShowUpDown = true;
            activateTimePicker.Size = new System.Drawing.Size(84, 20);
            activateTimePicker.TabIndex = 28;
            activateTimePicker.Visible = false;
            // 
            // vwapGroupBox
            // 
            vwapGroupBox.Controls.Add(guaranteedRadioButton);
            vwapGroupBox.Controls.Add(bestEffortRadioButton);
            vwapGroupBox.Location = new System.Drawing.Point(3, 3);
            vwapGroupBox.Name = "vwapGroupBox";
            // Spans all three rows of column 0.
            vwapPanel.SetRowSpan(vwapGroupBox, 3);
            vwapGroupBox.Size = new System.Drawing.Size(105, 57);
            vwapGroupBox.TabIndex = 31;
            vwapGroupBox.TabStop = false;
            vwapGroupBox.Text = "VWAP Type";
            // 
            // guaranteedRadioButton
            // 
            guaranteedRadioButton.AutoEllipsis = true;
            guaranteedRadioButton.Dock = System.Windows.Forms.DockStyle.Top;
            guaranteedRadioButton.Location = new System.Drawing.Point(3, 33);
            guaranteedRadioButton.Name = "guaranteedRadioButton";
            guaranteedRadioButton.Size = new System.Drawing.Size(99, 17);
            guaranteedRadioButton.TabIndex = 1;
            guaranteedRadioButton.TabStop = true;
            guaranteedRadioButton.Text = "Guaranteed";
            guaranteedRadioButton.UseVisualStyleBackColor = true;
            // 
            // bestEffortRadioButton
            // 
            bestEffortRadioButton.AutoEllipsis = true;
            // Best Effort is the starting choice.
            bestEffortRadioButton.Checked = true;
            bestEffortRadioButton.Dock = System.Windows.Forms.DockStyle.Top;
            bestEffortRadioButton.Location = new System.Drawing.Point(3, 16);
            bestEffortRadioButton.Name = "bestEfforRadioButton";
            bestEffortRadioButton.Size = new System.Drawing.Size(99, 17);
            bestEffortRadioButton.TabIndex = 0;
            bestEffortRadioButton.TabStop = true;
            bestEffortRadioButton.Text = "Best Effort";
            bestEffortRadioButton.UseVisualStyleBackColor = true;
            // 
            // vwapActivateCheckBox
            // 
            vwapActivateCheckBox.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            vwapActivateCheckBox.Dock = System.Windows.Forms.DockStyle.Fill;
            vwapActivateCheckBox.Location = new System.Drawing.Point(114, 22);
            vwapActivateCheckBox.Name = "wvapActivateChechBox";
            vwapActivateCheckBox.Size = new System.Drawing.Size(70, 21);
            vwapActivateCheckBox.TabIndex = 34;
            vwapActivateCheckBox.Text = "Activate:";
            vwapActivateCheckBox.UseVisualStyleBackColor = true;
            vwapActivateCheckBox.CheckedChanged += new System.EventHandler(vwapActivateCheckBox_CheckedChanged);
            // 
            // vwapExpireCheckBox
            // 
            vwapExpireCheckBox.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            vwapExpireCheckBox.Dock = System.Windows.Forms.DockStyle.Fill;
            vwapExpireCheckBox.Location = new System.Drawing.Point(114, 49);
            vwapExpireCheckBox.Name = "wvapExpireCheckBox";
            vwapExpireCheckBox.Size = new System.Drawing.Size(70, 23);
            vwapExpireCheckBox.TabIndex = 35;
            vwapExpireCheckBox.Text = "Expire:";
            vwapExpireCheckBox.UseVisualStyleBackColor = true;
            vwapExpireCheckBox.CheckedChanged += new System.EventHandler(vwapExpireCheckBox_CheckedChanged);
            // 
            // vwapActivatePicker
            // 
            vwapActivatePicker.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            vwapActivatePicker.CustomFormat = "HH:mm  EDT";
            vwapActivatePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            vwapActivatePicker.Location = new System.Drawing.Point(190, 22);
            vwapActivatePicker.Name = "wvapActivatePicker";
            vwapActivatePicker.ShowUpDown = true;
            vwapActivatePicker.Size = new System.Drawing.Size(87, 20);
            vwapActivatePicker.TabIndex = 36;
            // 
            // vwapExpirePicker
            // 
            vwapExpirePicker.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            vwapExpirePicker.CustomFormat = "HH:mm  EDT";
            vwapExpirePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            vwapExpirePicker.Location = new System.Drawing.Point(190, 49);
            vwapExpirePicker.Name = "wvapExpirePicker";
            vwapExpirePicker.ShowUpDown = true;
            vwapExpirePicker.Size = new System.Drawing.Size(87, 20);
            vwapExpirePicker.TabIndex = 37;
            // 
            // addParamsPanel
            // 
            addParamsPanel.ColumnCount = 3;
            addParamsPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 34.76702F));
            addParamsPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.69176F));
            addParamsPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 31.89964F));
            addParamsPanel.Controls.Add(discPriceNumeric, 2, 1);
            addParamsPanel.Controls.Add(activateTimePicker, 2, 2);
            addParamsPanel.Controls.Add(showQtyNumeric, 0, 1);
            addParamsPanel.Controls.Add(trailOffsetNumeric, 1, 1);
            addParamsPanel.Controls.Add(trailOffsetLabel, 1, 0);
            addParamsPanel.Controls.Add(discPriceLabel, 2, 0);
            addParamsPanel.Controls.Add(timeTriggerCheckBox, 0, 2);
            addParamsPanel.Controls.Add(activateComboBox, 1, 2);
            addParamsPanel.Controls.Add(showQtyLabel, 0, 0);
            // Placed at (567, 182), nearly on top of vwapPanel at (569, 184), and both are about
            // 280 by 75.
            addParamsPanel.Location = new System.Drawing.Point(567, 182);
            addParamsPanel.Name = "addParamsPanel";
            addParamsPanel.RowCount = 3;
            addParamsPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 25.33333F));
            addParamsPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 37.33333F));
            addParamsPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 36.36363F));
            // A fourth row style is added while RowCount is 3, so only the first three rows are
            // laid out.
            addParamsPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            addParamsPanel.Size = new System.Drawing.Size(279, 75);
            addParamsPanel.TabIndex = 41;
            // 
            // discPriceNumeric
            // 
            discPriceNumeric.AltInc = new decimal(new int[] {
            1,
            0,
            0,
            0});
            discPriceNumeric.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            discPriceNumeric.CtrlInc = new decimal(new int[] {
            1,
            0,
            0,
            0});
            discPriceNumeric.Location = new System.Drawing.Point(192, 22);
            discPriceNumeric.Name = "discPriceNumeric";
            discPriceNumeric.Size = new System.Drawing.Size(84, 20);
            discPriceNumeric.TabIndex = 45;
            discPriceNumeric.ThousandsSeparator = true;
            discPriceNumeric.ValueDescription = null;
            discPriceNumeric.Visible = false;
            // 
            // vwapPanel
            // 
            vwapPanel.ColumnCount = 3;
            vwapPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 39.64286F));
            vwapPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 27.14286F));
            vwapPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33F));
            vwapPanel.Controls.Add(vwapExpireCheckBox, 1, 2);
            vwapPanel.Controls.Add(vwapExpirePicker, 2, 2);
            vwapPanel.Controls.Add(vwapActivateCheckBox, 1, 1);
            vwapPanel.Controls.Add(vwapActivatePicker, 2, 1);
            vwapPanel.Controls.Add(vwapGroupBox, 0, 0);
            vwapPanel.Location = new System.Drawing.Point(569, 184);
            vwapPanel.Name = "vwapPanel";
            vwapPanel.RowCount = 3;
            vwapPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 25.33333F));
            vwapPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 36F));
            vwapPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 37.33333F));
            vwapPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            vwapPanel.Size = new System.Drawing.Size(280, 75);
            vwapPanel.TabIndex = 43;
            // 
            // avgPriceControl
            // 
            avgPriceControl.Dock = System.Windows.Forms.DockStyle.Fill;
            avgPriceControl.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            avgPriceControl.Location = new System.Drawing.Point(1, 1);
            avgPriceControl.Name = "avgPriceControl";
            avgPriceControl.Size = new System.Drawing.Size(77, 16);
            avgPriceControl.TabIndex = 71;
            avgPriceControl.Text = "1.25465";
            avgPriceControl.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // basisLabel
            // 
            basisLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            basisLabel.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            basisLabel.Location = new System.Drawing.Point(1, 1);
            basisLabel.Name = "basisLabel";
            basisLabel.Size = new System.Drawing.Size(77, 16);
            basisLabel.TabIndex = 70;
            basisLabel.Text = "1.25465";
            basisLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // basisCaptionLabel
            // 
            basisCaptionLabel.Location = new System.Drawing.Point(629, 29);
            basisCaptionLabel.Name = "label10";
            basisCaptionLabel.Size = new System.Drawing.Size(36, 16);
            basisCaptionLabel.TabIndex = 69;
            basisCaptionLabel.Text = "Basis:";
            basisCaptionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // posLabel
            // 
            posLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            posLabel.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            posLabel.Location = new System.Drawing.Point(1, 1);
            posLabel.Name = "posLabel";
            posLabel.Size = new System.Drawing.Size(77, 16);
            posLabel.TabIndex = 68;
            posLabel.Text = "1.25465";
            posLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // posCaptionLabel
            // 
            posCaptionLabel.Location = new System.Drawing.Point(629, 7);
            posCaptionLabel.Name = "label9";
            posCaptionLabel.Size = new System.Drawing.Size(43, 14);
            posCaptionLabel.TabIndex = 67;
            posCaptionLabel.Text = "Pos.:";
            posCaptionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // orderTypeButtonList
            // 
            orderTypeButtonList.Dock = System.Windows.Forms.DockStyle.Fill;
            orderTypeButtonList.FlatStyle = System.Windows.Forms.FlatStyle.System;
            orderTypeButtonList.Location = new System.Drawing.Point(359, 22);
            orderTypeButtonList.Name = "orderTypeButtonList";
            orderTypeButtonList.SelectedName = "";
            orderTypeButtonList.SelectedValue = null;
            orderTypeButtonList.Size = new System.Drawing.Size(88, 22);
            orderTypeButtonList.TabIndex = 18;
            orderTypeButtonList.UseCompatibleTextRendering = true;
            orderTypeButtonList.UseVisualStyleBackColor = true;
            // This handler sets OrderType and rebuilds the TIFs on every text change.
            orderTypeButtonList.TextChanged += new System.EventHandler(orderTypeButtonList_TextChanged);
            // 
            // stopPriceNumeric
            // 
            stopPriceNumeric.AltInc = new decimal(new int[] {
            1,
            0,
            0,
            0});
            stopPriceNumeric.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            stopPriceNumeric.CtrlInc = new decimal(new int[] {
            1,
            0,
            0,
            0});
            stopPriceNumeric.Location = new System.Drawing.Point(183, 22);
            // The upper limit is 10,000,000; ApplyControlsParamsTable does not change it.
            stopPriceNumeric.Maximum = new decimal(new int[] {
            10000000,
            0,
            0,
            0});
            stopPriceNumeric.Name = "stopPriceNumeric";
            stopPriceNumeric.Size = new System.Drawing.Size(84, 20);
            stopPriceNumeric.TabIndex = 10;
            stopPriceNumeric.ThousandsSeparator = true;
            stopPriceNumeric.ValueDescription = null;
            // 
            // priceNumeric
            // 
            priceNumeric.AltInc = new decimal(new int[] {
            1,
            0,
            0,
            0});
            priceNumeric.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            priceNumeric.CtrlInc = new decimal(new int[] {
            1,
            0,
            0,
            0});
            priceNumeric.Location = new System.Drawing.Point(93, 22);
            priceNumeric.Maximum = new decimal(new int[] {
            10000000,
            0,
            0,
            0});
            priceNumeric.Name = "priceNumeric";
            priceNumeric.Size = new System.Drawing.Size(84, 20);
            priceNumeric.TabIndex = 6;
            priceNumeric.ThousandsSeparator = true;
            priceNumeric.ValueDescription = null;
            // 
            // quantityLabel
            // 
            quantityLabel.AutoEllipsis = true;
            quantityLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            quantityLabel.Location = new System.Drawing.Point(3, 0);
            quantityLabel.Name = "quantityLabel";
            quantityLabel.Size = new System.Drawing.Size(84, 19);
            quantityLabel.TabIndex = 5;
            quantityLabel.Text = "Quantity:";
            quantityLabel.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // routeButtonList
            // 
            routeButtonList.Dock = System.Windows.Forms.DockStyle.Fill;
            routeButtonList.FlatStyle = System.Windows.Forms.FlatStyle.System;
            routeButtonList.Location = new System.Drawing.Point(273, 22);
            routeButtonList.Name = "routeButtonList";
            routeButtonList.SelectedName = "";
            routeButtonList.SelectedValue = null;
            routeButtonList.Size = new System.Drawing.Size(80, 22);
            routeButtonList.TabIndex = 17;
            // Setting Text here raises TextChanged during construction, before a symbol is chosen.
            routeButtonList.Text = RANGE_DEFAULT;
            routeButtonList.UseCompatibleTextRendering = true;
            routeButtonList.UseVisualStyleBackColor = true;
            // Subscribed after the Text assignment above, so that initial text reaches no handler
            // in this class.
            routeButtonList.TextChanged += new System.EventHandler(routeButtonList_TextChanged);
            // 
            // limitPriceLabel
            // 
            limitPriceLabel.AutoEllipsis = true;
            limitPriceLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            limitPriceLabel.Location = new System.Drawing.Point(93, 0);
            limitPriceLabel.Name = "limitPriceLabel";
            limitPriceLabel.Size = new System.Drawing.Size(84, 19);
            limitPriceLabel.TabIndex = 7;
            limitPriceLabel.Text = "Limit price:";
            limitPriceLabel.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // quantityNumeric
            // 
            quantityNumeric.AltInc = new decimal(new int[] {
            1,
            0,
            0,
            0});
            quantityNumeric.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            quantityNumeric.CtrlInc = new decimal(new int[] {
            1,
            0,
            0,
            0});
            quantityNumeric.Location = new System.Drawing.Point(3, 22);
            quantityNumeric.Name = "quantityNumeric";
            quantityNumeric.Size = new System.Drawing.Size(84, 20);
            quantityNumeric.TabIndex = 4;
            quantityNumeric.ThousandsSeparator = true;
            quantityNumeric.ValueDescription = null;

            // 
            // stopPriceLabel
            // 
            stopPriceLabel.AutoEllipsis = true;
            stopPriceLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            stopPriceLabel.Location = new System.Drawing.Point(183, 0);
            stopPriceLabel.Name = "stopPriceLabel";
            stopPriceLabel.Size = new System.Drawing.Size(84, 19);
            stopPriceLabel.TabIndex = 11;
            stopPriceLabel.Text = "Stop price:";
            stopPriceLabel.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // partButton
            // 
            partButton.Dock = System.Windows.Forms.DockStyle.Fill;
            partButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            partButton.Location = new System.Drawing.Point(359, 50);
            partButton.Name = "partButton";
            partButton.Size = new System.Drawing.Size(88, 22);
            partButton.TabIndex = 16;
            partButton.Text = "Part";
            partButton.UseCompatibleTextRendering = true;
            partButton.UseVisualStyleBackColor = true;
            partButton.Click += new System.EventHandler(partButton_Click);
            // 
            // tiffButtonList
            // 
            tiffButtonList.Dock = System.Windows.Forms.DockStyle.Fill;
            tiffButtonList.FlatStyle = System.Windows.Forms.FlatStyle.System;
            tiffButtonList.Location = new System.Drawing.Point(273, 50);
            tiffButtonList.Name = "tiffButtonList";
            tiffButtonList.SelectedName = "";
            tiffButtonList.SelectedValue = null;
            tiffButtonList.Size = new System.Drawing.Size(80, 22);
            tiffButtonList.TabIndex = 19;
            // "GTC" is set before ValueChanged is wired; PopulateTifs later clears and refills the
            // list.
            tiffButtonList.Text = "GTC";
            tiffButtonList.UseCompatibleTextRendering = true;
            tiffButtonList.UseVisualStyleBackColor = true;
            // TIF changes are tracked through ValueChanged, not TextChanged.
            tiffButtonList.ValueChanged += new System.EventHandler(tiffButtonList_ValueChanged);
            // 
            // typeLabel
            // 
            typeLabel.AutoEllipsis = true;
            typeLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            typeLabel.Location = new System.Drawing.Point(359, 0);
            typeLabel.Name = "typeLabel";
            typeLabel.Size = new System.Drawing.Size(88, 19);
            typeLabel.TabIndex = 30;
            typeLabel.Text = "Type:";
            typeLabel.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // cancelButton
            // 
            cancelButton.Dock = System.Windows.Forms.DockStyle.Fill;
            cancelButton.Location = new System.Drawing.Point(183, 50);
            // The internal name differs from the field name; code in this class uses only the
            // field.
            cancelButton.Name = "clxButton";
            cancelButton.Size = new System.Drawing.Size(84, 22);
            cancelButton.TabIndex = 12;
            cancelButton.Text = "Cxl";
            cancelButton.UseCompatibleTextRendering = true;
            cancelButton.UseVisualStyleBackColor = true;
            cancelButton.Click += new System.EventHandler(cancelButton_Click);
            // 
            // routeLabel
            // 
            routeLabel.AutoEllipsis = true;
            routeLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            routeLabel.Location = new System.Drawing.Point(273, 0);
            routeLabel.Name = "routeLabel";
            routeLabel.Size = new System.Drawing.Size(80, 19);
            routeLabel.TabIndex = 29;
            routeLabel.Text = "Route:";
            routeLabel.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // mainParamTableLayout
            // 
            mainParamTableLayout.ColumnCount = 5;
            mainParamTableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 90F));
            mainParamTableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 90F));
            mainParamTableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 90F));
            mainParamTableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 86F));
            mainParamTableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 94F));
            mainParamTableLayout.Controls.Add(sellButton, 1, 2);
            mainParamTableLayout.Controls.Add(buyButton, 0, 2);
            mainParamTableLayout.Controls.Add(routeLabel, 3, 0);
            mainParamTableLayout.Controls.Add(cancelButton, 2, 2);
            mainParamTableLayout.Controls.Add(typeLabel, 4, 0);
            mainParamTableLayout.Controls.Add(tiffButtonList, 3, 2);
            mainParamTableLayout.Controls.Add(partButton, 4, 2);
            mainParamTableLayout.Controls.Add(stopPriceLabel, 2, 0);
            mainParamTableLayout.Controls.Add(quantityNumeric, 0, 1);
            mainParamTableLayout.Controls.Add(limitPriceLabel, 1, 0);
            mainParamTableLayout.Controls.Add(routeButtonList, 3, 1);
            mainParamTableLayout.Controls.Add(quantityLabel, 0, 0);
            mainParamTableLayout.Controls.Add(priceNumeric, 1, 1);
            mainParamTableLayout.Controls.Add(stopPriceNumeric, 2, 1);
            mainParamTableLayout.Controls.Add(orderTypeButtonList, 4, 1);
            mainParamTableLayout.Location = new System.Drawing.Point(171, 2);
            mainParamTableLayout.Name = "mainParamTableLaout";
            mainParamTableLayout.RowCount = 3;
            // Row heights are percentages: about a quarter for captions, with the rest split
            // between entries and buttons.
            mainParamTableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 25.67568F));
            mainParamTableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 37.83784F));
            mainParamTableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 36.48648F));
            mainParamTableLayout.Size = new System.Drawing.Size(449, 75);
            mainParamTableLayout.TabIndex = 40;
            // 
            // sellButton
            // 
            sellButton.BackColor = System.Drawing.Color.Tomato;
            sellButton.Dock = System.Windows.Forms.DockStyle.Fill;
            sellButton.Location = new System.Drawing.Point(93, 50);
            sellButton.Name = "sellButton";
            sellButton.Size = new System.Drawing.Size(84, 22);
            sellButton.TabIndex = 81;
            sellButton.Text = "Sell";
            sellButton.UseCompatibleTextRendering = true;
            // Set to false so BackColor shows instead of the visual style colour; the same holds
            // for buyButton.
            sellButton.UseVisualStyleBackColor = false;
            sellButton.Click += new System.EventHandler(sellButton_Click);
            // 
            // buyButton
            // 
            buyButton.BackColor = System.Drawing.Color.LimeGreen;
            buyButton.Dock = System.Windows.Forms.DockStyle.Fill;
            buyButton.Location = new System.Drawing.Point(3, 50);
            buyButton.Name = "buyButton";
            buyButton.Size = new System.Drawing.Size(84, 22);
            buyButton.TabIndex = 81;
            buyButton.Text = "Buy";
            buyButton.UseCompatibleTextRendering = true;
            buyButton.UseVisualStyleBackColor = false;
            buyButton.Click += new System.EventHandler(buyButton_Click);
            // 
            // avgPriceLabel
            // 
            avgPriceLabel.AutoSize = true;
            avgPriceLabel.Location = new System.Drawing.Point(629, 51);
            avgPriceLabel.Name = "avgPriceLabel";
            avgPriceLabel.Size = new System.Drawing.Size(56, 13);
            avgPriceLabel.TabIndex = 72;
            avgPriceLabel.Text = "Avg Price:";
            avgPriceLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            avgPriceLabel.Visible = false;
            // 
            // AccountsLabel
            // 
            AccountsLabel.AddAll = true;
            AccountsLabel.AllowAddNew = false;
            AccountsLabel.BackColor = System.Drawing.Color.Transparent;
            AccountsLabel.Location = new System.Drawing.Point(1, 17);
            AccountsLabel.LookupButtonVisible = true;
            // The Users style fits the account lookup; it is not changed later.
            AccountsLabel.LookupStyle = com.bravoro.zendetro.gui.element.LookupStyle.Users;
            AccountsLabel.MinimumSize = new System.Drawing.Size(47, 23);
            AccountsLabel.Name = "userLookup";
            AccountsLabel.Padding = new System.Windows.Forms.Padding(1, 1, 3, 1);
            AccountsLabel.SelectedItems = "";
            AccountsLabel.Size = new System.Drawing.Size(165, 23);
            AccountsLabel.TabIndex = 73;
            // This handler sets MultyAccount and drives the symbol list and the position figures.
            AccountsLabel.SelectedItemsChange += new com.bravoro.zendetro.util.StringHandler(AccountsLabel_SelectedItemsChange);
            // 
            // SymbolsLabel
            // 
            SymbolsLabel.AddAll = true;
            SymbolsLabel.AllowAddNew = false;
            SymbolsLabel.BackColor = System.Drawing.Color.Transparent;
            SymbolsLabel.Location = new System.Drawing.Point(1, 56);
            SymbolsLabel.LookupButtonVisible = true;
            // Replaced with LookupStyle.Symbols in the constructor.
            SymbolsLabel.LookupStyle = com.bravoro.zendetro.gui.element.LookupStyle.Users;
            SymbolsLabel.MinimumSize = new System.Drawing.Size(47, 23);
            SymbolsLabel.Name = "symbolLookup";
            SymbolsLabel.Padding = new System.Windows.Forms.Padding(1, 1, 3, 1);
            SymbolsLabel.SelectedItems = "";
            SymbolsLabel.Size = new System.Drawing.Size(165, 23);
            SymbolsLabel.TabIndex = 74;
            SymbolsLabel.SelectedItemsChange += new com.bravoro.zendetro.util.StringHandler(SymbolsLabel_SelectedItemsChange);
            // 
            // pictureBox1
            // 
            pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            pictureBox1.Location = new System.Drawing.Point(17, 110);
            pictureBox1.Name = "pictureBox1";
            pictureBox1.Size = new System.Drawing.Size(1, 93);
            pictureBox1.TabIndex = 75;
            pictureBox1.TabStop = false;
            pictureBox1.Visible = false;
            // 
            // pictureBox2
            // 
            pictureBox2.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox2.Image")));
            pictureBox2.Location = new System.Drawing.Point(56, 108);
            pictureBox2.Name = "pictureBox2";
            pictureBox2.Size = new System.Drawing.Size(1, 93);
            pictureBox2.TabIndex = 76;
            pictureBox2.TabStop = false;
            pictureBox2.Visible = false;
            // 
            // advancedPanel1
            // 
            advancedPanel1.BorderColor = System.Drawing.Color.DarkGray;
            advancedPanel1.Controls.Add(avgPriceControl);
            advancedPanel1.Location = new System.Drawing.Point(693, 50);
            advancedPanel1.Name = "advancedPanel1";
            advancedPanel1.Padding = new System.Windows.Forms.Padding(1);
            advancedPanel1.Size = new System.Drawing.Size(79, 18);
            advancedPanel1.TabIndex = 77;
            // 
            // advancedPanel2
            // 
            advancedPanel2.BorderColor = System.Drawing.Color.DarkGray;
            advancedPanel2.Controls.Add(basisLabel);
            advancedPanel2.Location = new System.Drawing.Point(693, 27);
            advancedPanel2.Name = "advancedPanel2";
            advancedPanel2.Padding = new System.Windows.Forms.Padding(1);
            advancedPanel2.Size = new System.Drawing.Size(79, 18);
            advancedPanel2.TabIndex = 78;
            // 
            // advancedPanel3
            // 
            advancedPanel3.BorderColor = System.Drawing.Color.DarkGray;
            advancedPanel3.Controls.Add(posLabel);
            advancedPanel3.Location = new System.Drawing.Point(693, 4);
            advancedPanel3.Name = "advancedPanel3";
            advancedPanel3.Padding = new System.Windows.Forms.Padding(1);
            advancedPanel3.Size = new System.Drawing.Size(79, 18);
            advancedPanel3.TabIndex = 79;
            // 
            // groupBox1
            // 
            groupBox1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            groupBox1.Location = new System.Drawing.Point(167, -21);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new System.Drawing.Size(457, 116);
            groupBox1.TabIndex = 80;
            groupBox1.TabStop = false;
            // 
            // StandartOrderEntryPanel
            // 
            this.Controls.Add(advancedPanel3);
            this.Controls.Add(advancedPanel2);
            this.Controls.Add(advancedPanel1);
            this.Controls.Add(pictureBox2);
            this.Controls.Add(pictureBox1);
            this.Controls.Add(SymbolsLabel);
            this.Controls.Add(AccountsLabel);
            this.Controls.Add(avgPriceLabel);
            this.Controls.Add(basisCaptionLabel);
            this.Controls.Add(posCaptionLabel);
            this.Controls.Add(mainParamTableLayout);
            this.Controls.Add(AccountsCombo);
            this.Controls.Add(SymbolsCombo);
            this.Controls.Add(symbolLabel);
            this.Controls.Add(accountLabel);
            this.Controls.Add(addParamsPanel);
            this.Controls.Add(vwapPanel);
            this.Controls.Add(groupBox1);
            this.Name = "StandartOrderEntryPanel";
            // The designer size is 915 by 84.
            this.Size = new System.Drawing.Size(915, 84);
            this.Load += new System.EventHandler(StandartOrderEntryPanel_Load);
            ((System.ComponentModel.ISupportInitialize)(this.showQtyNumeric)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trailOffsetNumeric)).EndInit();
            this.vwapGroupBox.ResumeLayout(false);
            this.addParamsPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.discPriceNumeric)).EndInit();
            this.vwapPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.stopPriceNumeric)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.priceNumeric)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.quantityNumeric)).EndInit();
            this.mainParamTableLayout.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            this.advancedPanel1.ResumeLayout(false);
            this.advancedPanel2.ResumeLayout(false);
            this.advancedPanel3.ResumeLayout(false);
            // Layout is resumed once all children are in place, then forced once with
            // PerformLayout.
            this.ResumeLayout(false);
            // Runs one layout pass now that layout is resumed.
            this.PerformLayout();

        }

        #region Nested type: OrderTypeItem
        /// <summary>
        /// One order type entry before it is added to the button list; Value holds the boxed type
        /// code.
        /// </summary>
        private class OrderTypeItem {
            /// <summary>
            /// Stores the three values exactly as given.
            /// </summary>
            public OrderTypeItem(object value, string name, string fullName) {
                Value = value;
                Name = name;
                FullName = fullName;
            }

            /// <summary>
            /// Public mutable fields; PopulateOrderTypes rewrites Value, Name and FullName in place
            /// after sorting.
            /// </summary>
            public object Value;

            public string Name;

            public string FullName;
        }
        #endregion

        #region Nested type: OrderTypeComparer
        /// <summary>
        /// Compares OrderTypeItem entries. GetOrderTypeSortIndex is called without an instance from
        /// a nested class, so it must be static.
        /// </summary>
        private class OrderTypeComparer :
            IComparer {
            #region IComparer Members

            /// <summary>
            /// Orders by sort index by subtraction; values must be boxed ints or the cast throws.
            /// </summary>
            public int Compare(object x, object y) {
                // Example: indexes 3 and 7 give -4, so x sorts first. Equal indexes give 0, and
                // ArrayList.Sort is not stable, so the relative order of such items is not kept.
                return GetOrderTypeSortIndex((int)((OrderTypeItem)x).Value) - GetOrderTypeSortIndex((int)((OrderTypeItem)y).Value);
            }
            #endregion
        }
        #endregion

    }
}
