/*
 * Builds the parameters of an option order and shows the matching quote in an embedded cell, in
 * one of three modes. In chain mode, expiries and strikes come from the cached option chain and
 * from streamed type-8 quotes received through the quote listener. In daily-option mode, strike
 * and expiry are typed into a numeric and a date picker. In bets mode, a separate bets panel
 * supplies the series. The instrument and account setters drive subscription, chain rebuild and
 * route population, and newQuote feeds SetOptionQuote, which records bid and ask for SubmitOrder
 * and notifies listeners. Daily and bets subscriptions are queued in dictionaries under a lock and
 * applied later by a timer callback, so series changes must go through UpdateDayOptionBounds or
 * the setters that arm the timer.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

using com.bravoro.zendetro.gui;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.cash;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.controls.element;
using com.bravoro.zendetro.gui.element;
using com.bravoro.zendetro.gui.panel;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.controls.panels
{
    public class OptionParamsOEElement : OrderEntryBase, IQuoteListener
    {
        #region Fields

        /// <summary>
        /// SubmitOrder uses the limit code for every order except a manual-trading one, which
        /// switches to the manual code. The buy code chooses the ask rather than the bid as price,
        /// and bets mode always sends it.
        /// </summary>
        private const int LimitOrderType = 10031;
        private const int ManualTradingOrderType = 10070;
        private const int BuyOperation = 10000;

        /// <summary>
        /// Set only by SelectedInstrument and SelectedAccount. The instrument becomes null when one
        /// without options is chosen. With a null account, no subscription, chain lookup or route
        /// population happens.
        /// </summary>
        private IInstrument instrument = null;
        private Account account = null;
        /// <summary>
        /// Display cell created in the constructor. It receives the current bid and ask, returns to
        /// its info display when no quote applies, and raises the submit and amount events handled
        /// below.
        /// </summary>
        private IOptionCell cell;
        /// <summary>
        /// Bid and ask of the quote last passed to SetOptionQuote, or zero when there is none;
        /// SubmitOrder prices orders from them.
        /// </summary>
        private float bid = 0;
        private float ask = 0;
        private bool betsMode = false;
        private BetsOEElement betsPanel = null;
        /// <summary>
        /// Read from Const.isDayOptionsUsed in Reinitialize. When true, the typed strike and expiry
        /// controls and timer-driven subscriptions replace the chain combos and the direct quote
        /// listener.
        /// </summary>
        private bool dayOption = false;

        private bool suppress = false;
        private string dayOptionSymbol = null;

        /// <summary>
        /// Backing delegates for the OnNewQuote and AmountChanged events, whose accessors are
        /// synchronized.
        /// </summary>
        private NewQuoteHandler onNewQuote;
        private AmountChangedHandler onAmountChanged;

        private StringFormat format;

        /// <summary>
        /// One-shot timer whose callback, UpdatePriceControls, applies queued daily and bets
        /// subscriptions about 700 ms after the last change.
        /// </summary>
        private System.Threading.Timer priceLoadTimer;
        /// <summary>
        /// True while UpdatePriceControls enumerates subscribeCurr; new requests are written to
        /// subscribeTmp during that time.
        /// </summary>
        private bool needCancelSubscribtion = false;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ComboBox expDatesCombobox;
        private System.Windows.Forms.Label expDateLabel;
        private System.Windows.Forms.Label strikePriceLabel;
        private System.Windows.Forms.ComboBox strikePriceCombobox;
        private System.Windows.Forms.ComboBox typeConbobox;
        private System.Windows.Forms.Label typeLabel;
        private System.Windows.Forms.Panel secondaryPanel;
        private Lookup routesLookup;
        private PFNumeric priceNumeric;
        private System.Windows.Forms.Label manualPriceLabel;
        private CheckBox manualTradingCheckBox;
        private Panel panel1;
        private DateTimePicker expiryDateDateTimePicker;
        private DateTimePicker dateOrderPicker;
        private PFNumeric strikePriceNumeric;
        private Panel manualTradingPanel;
        private Label routeLabel;

        #endregion

        #region Properties

        /// <summary>
        /// Setting an instrument that does not allow options clears the symbol and the shown quote
        /// and stops there. Otherwise the old symbol is unsubscribed before instrument and Symbol
        /// change, because the unsubscribe needs the old symbol.
        /// </summary>
        public IInstrument SelectedInstrument
        {
            set
            {
                if (value != null && !value.AllowOptions)
                {
                    if (Symbol != null)
                    {
                        UnsubscribeDayOptionPrice(Symbol);
                    }

                    instrument = null;
                    Symbol = null;
                    SetOptionQuote(null);
                    return;
                }

                // The old symbol's subscription is dropped before instrument and Symbol are
                // replaced.
                UnsubscribeDayOptionPrice(Symbol);

                instrument = value;

                if (instrument != null)
                {
                    Symbol = instrument.Name;
                }
                else
                {
                    Symbol = null;
                }

                cell.SetSymbol(instrument);

                // The chain is rebuilt before the new subscription, so quotes for the new symbol
                // are added to the rebuilt chain.
                GetExpirationData(Symbol);

                SubscribeDayOptionPrice(Symbol);

                if (betsPanel != null)
                {
                    betsPanel.SelectedInstrument = instrument;
                }

                // Shows the quote for the strike and type left selected after GetExpirationData
                // rebuilt the chain.
                StrikeLevel pair = (StrikeLevel)strikePriceCombobox.SelectedItem;
                Quote4Message quote = null;
                if (pair != null && typeConbobox.SelectedItem != null)
                {
                    quote = pair.GetOptionQuote((OptionKind)((OptionDescriptionItem)typeConbobox.SelectedItem).OptionCode);
                }

                if (betsPanel != null)
                {
                    betsPanel.NewOptionQuote(quote);
                }

                SetOptionQuote(quote);
                if (quote != null)
                {
                    // The manual price defaults to the bid of the quote now shown.
                    Utils.SetNumericValue(priceNumeric, quote.Bid);
                }

                PopulateRoutes();
                UpdatePrices();

                // For daily options the timer is armed so the queued unsubscribe and subscribe are
                // applied.
                if (dayOption) priceLoadTimer.Change(700, System.Threading.Timeout.Infinite);
            }
        }

        /// <summary>
        /// Changing the account neither resubscribes nor rebuilds the chain; that happens on the
        /// next SelectedInstrument assignment.
        /// </summary>
        public Account SelectedAccount
        {
            set
            {
                account = value;

                if (account != null)
                {
                    Account = account.AccountId;
                }
                else
                {
                    Account = null;
                }

                if (betsPanel != null)
                {
                    betsPanel.SelectedAccount = value;
                }
            }
        }

        /// <summary>
        /// Switching mode first unsubscribes using the old mode's series, because
        /// UnsubscribeDayOptionPrice branches on betsMode. The bets panel is created on first use
        /// and then only shown or hidden.
        /// </summary>
        public bool BetsMode
        {
            set
            {
                UnsubscribeDayOptionPrice(Symbol);
                betsMode = value;
                if (value && betsPanel == null)
                {
                    InitBetsPanel();
                }
                if (betsPanel != null)
                {
                    betsPanel.Visible = value;
                }
                cell.SetOptionInfo();
                // A null quote clears whichever display is now active: the bets panel in bets
                // mode, otherwise the OnNewQuote listeners.
                newQuote(null);
                SetLastOption();
                UpdateDayOptionBounds();

                // The parameter panel is hidden in bets mode because the bets panel supplies
                // strike, expiry and type.
                secondaryPanel.Visible = !value;
            }

            get
            {
                return betsMode;
            }
        }

        /// <summary>
        /// The bets panel fills the control and is brought to the front. Its NeedSubscribe
        /// re-queues the series, NeedTrade submits an order, and it starts with the current
        /// instrument and account.
        /// </summary>
        private void InitBetsPanel()
        {
            betsPanel = new BetsOEElement();
            betsPanel.Dock = DockStyle.Fill;
            betsPanel.NeedSubscribe += new EmptyHandler(betsPanel_NeedSubscribe);
            betsPanel.NeedTrade += new EmptyHandler(cell_UpdatePriceRequestDelegateEventHandler);
            Controls.Add(betsPanel);
            betsPanel.BringToFront();

            betsPanel.SelectedInstrument = instrument;
            betsPanel.SelectedAccount = account;

            return;
        }

        private void cell_UpdatePriceRequestDelegateEventHandler()
        {
            SubmitOrder();
        }

        private void betsPanel_NeedSubscribe()
        {
            UpdateDayOptionBounds();
        }

        /// <summary>
        /// Maps the yyyymmdd key from GetKey to the ExpirationDate object shown in the expiry
        /// combo, so a streamed quote finds its expiry without scanning the combo items.
        /// </summary>
        private Hashtable expDateComboboxPairs = new Hashtable();

        /// <summary>
        /// Persists across timer passes, while subscribeCurr and subscribeTmp hold only pending
        /// requests, keyed the same way.
        /// </summary>
        private Dictionary<string, OptionSeries> recoverSubscribe = new Dictionary<string, OptionSeries>();
        private Dictionary<string, OptionSeries> subscribeCurr = new Dictionary<string, OptionSeries>();
        private Dictionary<string, OptionSeries> subscribeTmp = new Dictionary<string, OptionSeries>();
        // Guards the two request dictionaries and needCancelSubscribtion between the UI thread
        // and the timer thread.
        private readonly object subscribeLock = new object();

        /// <summary>
        /// Height returned by GetActualHeight; Reinitialize recomputes it from the bottom of the
        /// routes lookup or of the manual trading panel.
        /// </summary>
        private int lineHeight = 180;
        /// <summary>
        /// Until the first daily or bets subscription, these hold the construction time, a zero
        /// strike and code zero.
        /// </summary>
        private DateTime dayDateExp = DateTime.Now;
        private decimal dayOptionPrice;
        private int dayDateType;
        #endregion

        #region Constructor

        /// <summary>
        /// Builds the display cell through InformerCellBase.GetCellInstance, caps it at 170 by 130,
        /// wires its submit and amount events, and places it in panel1 only when the cell allows
        /// resizing. Reinitialize then sets up the mode-dependent controls.
        /// </summary>
        public OptionParamsOEElement(MultiDataCache multiDataCache, SessionSettings sessionSettings)
            : base(multiDataCache, sessionSettings)
        {
            // The single-argument timer constructor leaves the timer disabled, so it fires only
            // after a Change call arms it.
            priceLoadTimer = new System.Threading.Timer(UpdatePriceControls);

            format = new StringFormat();
            format.LineAlignment = StringAlignment.Center;
            format.Alignment = StringAlignment.Near;
            format.Trimming = StringTrimming.Character;
            format.FormatFlags = StringFormatFlags.NoWrap;

            InitializeComponent();

            AutoScaleMode = AutoScaleMode.None;
            var cellTmp = InformerCellBase.GetCellInstance(new Infor(null, BaseApplication.App, null, sessionSettings));
            cellTmp.ExternalUse();

            // The cap applies before any resizing, so a non-resizable cell never exceeds 170 by
            // 130.
            if (cellTmp.Width > 170)
                cellTmp.Width = 170;
            if (cellTmp.Height > 130)
                cellTmp.Height = 130;

            cellTmp.Location = new Point(0, 0);
            cellTmp.SubmitOrder += new CellSubmitOrderHandler(cell_SubmitOrder);
            cellTmp.AmountChanged2 += new AmountChangedHandler(cell_AmountChanged);
            cell = (IOptionCell)cellTmp;
            cell.OptionMode = true;
            cell.SetOptionInfo();

            // A resizable cell is hosted in panel1, which docks to fill the free space. OnResize
            // then stops hiding secondaryPanel, and panel1_Resize sizes the cell.
            if (cellTmp.AllowResizing)
            {
                panel1.Visible = true;
                cellTmp.MinimumSize = new Size(10, 10);
                cellTmp.MaximumSize = new Size(1000, 1000);
                panel1.Controls.Add(cellTmp);
            }

            // Fonts are given in pixels rather than points, so, with AutoScaleMode set to None,
            // their size does not follow the system DPI setting.
            expDatesCombobox.Font = new Font("Microsoft Sans Serif", 11, GraphicsUnit.Pixel);
            expDateLabel.Font = new Font("Microsoft Sans Serif", 11, GraphicsUnit.Pixel);
            routeLabel.Font = new Font("Microsoft Sans Serif", 11, GraphicsUnit.Pixel);
            strikePriceLabel.Font = new Font("Microsoft Sans Serif", 11, GraphicsUnit.Pixel);
            strikePriceCombobox.Font = new Font("Microsoft Sans Serif", 11, GraphicsUnit.Pixel);
            typeLabel.Font = new Font("Microsoft Sans Serif", 11, GraphicsUnit.Pixel);
            strikePriceCombobox.Font = new Font("Microsoft Sans Serif", 11, GraphicsUnit.Pixel);
            typeConbobox.Font = new Font("Microsoft Sans Serif", 11, GraphicsUnit.Pixel);
            manualPriceLabel.Font = new Font("Microsoft Sans Serif", 11, GraphicsUnit.Pixel);
            priceNumeric.Font = new Font("Microsoft Sans Serif", 11, GraphicsUnit.Pixel);
            expiryDateDateTimePicker.Font = new Font("Microsoft Sans Serif", 11, GraphicsUnit.Pixel);

            Reinitialize();
        }

        /// <summary>
        /// Rebuilds the type list, chooses between the daily and chain controls, and shows the
        /// manual-trading controls only when both permissions are allowed. It runs from the
        /// constructor and from UpdateLots, so each call resets the type selection to the first
        /// item and the manual price to zero.
        /// </summary>
        public void Reinitialize()
        {
            typeConbobox.Items.Clear();
            // Selecting index 0 raises typeCombobox_SelectedIndexChanged. That handler runs with
            // the dayOption value from before this call, because dayOption is only read on the
            // next line.
            typeConbobox.Items.AddRange(new object[] { new OptionDescriptionItem(1), new OptionDescriptionItem(0) });
            typeConbobox.SelectedIndex = 0;
            dayOption = Const.isDayOptionsUsed();

            if (dayOption)
            {
                strikePriceCombobox.Visible = false;
                expDatesCombobox.Visible = false;

                strikePriceNumeric.Visible = true;
                expiryDateDateTimePicker.Visible = true;
                // Daily options must expire at least a day ahead and within a year.
                expiryDateDateTimePicker.MinDate = DateTime.Now.AddDays(1);
                // Max date. Options do not expire on a weekend, so truncate to Friday
                DateTime maxDate = DateTime.Now.AddYears(1);

                // Example: if a year from now is a Sunday, the maximum moves back two days to the
                // Friday.
                if (maxDate.DayOfWeek == DayOfWeek.Saturday)
                    maxDate = maxDate.AddDays(-1);
                if (maxDate.DayOfWeek == DayOfWeek.Sunday)
                    maxDate = maxDate.AddDays(-2);

                expiryDateDateTimePicker.MaxDate = maxDate;
            }
            else
            {
                strikePriceCombobox.Visible = true;
                expDatesCombobox.Visible = true;

                strikePriceNumeric.Visible = false;
                expiryDateDateTimePicker.Visible = false;
            }

            // Reported height ends below the routes lookup, or below the manual trading panel when
            // that panel is shown.
            lineHeight = routesLookup.Bottom + 25;

            // Both permissions are required. The checkbox starts unchecked, and the designer
            // leaves the price and date disabled until manualTradingCheckBox_CheckedChanged
            // enables them.
            if (multiDataCache.isAllowed("FUNCTION_USERSADMIN", null) && multiDataCache.isAllowed("FUNCTION_MANUAL", null))
            {
                manualTradingCheckBox.Visible = true;
                manualTradingCheckBox.Checked = false;
                priceNumeric.Visible = true;
                manualPriceLabel.Visible = true;
                dateOrderPicker.Visible = true;

                // The manual price ranges from 0 to 1,000,000 with four decimals, which replaces
                // the larger maximum set in the designer.
                priceNumeric.Minimum = 0;
                priceNumeric.Maximum = 1000000;
                // Scale 4 gives an increment of 0.0001, matching the four decimal places.
                priceNumeric.Increment = new decimal(1, 0, 0, false, 4);
                priceNumeric.DecimalPlaces = 4;
                priceNumeric.Value = 0;

                lineHeight = this.manualTradingPanel.Bottom;
            }
            else
            {
                manualTradingCheckBox.Visible = false;
                priceNumeric.Visible = false;
                manualPriceLabel.Visible = false;
                dateOrderPicker.Visible = false;
            }
        }
        #endregion

        #region EventHandlers

        #region Cell

        /// <summary>
        /// Copies only the keys the cell supplied into the order fields, so a missing amount,
        /// operation or range keeps its previous value. The casts require the stored values to be
        /// exactly double and int.
        /// </summary>
        private void cell_SubmitOrder(InformerCellBase cellBase, Hashtable entryBase)
        {
            if (entryBase.ContainsKey(VALUE_AMOUNT)) Amount = (double)entryBase[VALUE_AMOUNT];
            if (entryBase.ContainsKey(VALUE_OPERATION)) Operation = (int)entryBase[VALUE_OPERATION];
            if (entryBase.ContainsKey(VALUE_RANGE)) Range = (int)entryBase[VALUE_RANGE];

            SubmitOrder();
        }

        /// <summary>
        /// Relays the cell's amount change to AmountChanged subscribers, if there are any.
        /// </summary>
        private void cell_AmountChanged(double amount)
        {
            if (onAmountChanged != null) onAmountChanged(amount);
        }

        /// <summary>
        /// In bets mode every order is a limit buy at the current ask with range -1 and an empty
        /// route. Otherwise strike and expiry come from the numeric and picker for daily options or
        /// from the chain combos, with zeros when nothing is selected.
        /// </summary>
        public override void SubmitOrder()
        {
            if (betsMode && betsPanel != null)
            {
                Route = "";
                OrderType = LimitOrderType;
                StrikePrice = (double)betsPanel.StrikePrice;

                DateTime expireDate = betsPanel.ExpireDate;
                ExpYear = expireDate.Year;
                ExpMonth = expireDate.Month;
                ExpDay = expireDate.Day;
                Operation = BuyOperation;
                Amount = betsPanel.Amount;
                Range = -1;
                Price = ask;
                CondType = betsPanel.OptCode;
            }
            else
            {
                Route = routesLookup.SelectedItems;
                OrderType = LimitOrderType;

                if (dayOption)
                {
                    StrikePrice = (double)strikePriceNumeric.Value;
                    DateTime expireDate = expiryDateDateTimePicker.Value;
                    ExpYear = expireDate.Year;
                    ExpMonth = expireDate.Month;
                    ExpDay = expireDate.Day;
                }
                else
                {
                    StrikePrice = (strikePriceCombobox.SelectedItem != null ? ((StrikeLevel)strikePriceCombobox.SelectedItem).GetStrikePrice() : 0);

                    if (expDatesCombobox.SelectedItem != null)
                    {
                        ExpirationDate pair = (ExpirationDate)expDatesCombobox.SelectedItem;
                        ExpMonth = pair.GetMonth();
                        ExpYear = pair.GetYear();
                        ExpDay = pair.GetDay();
                    }
                    else
                    {
                        ExpMonth = 0;
                        ExpYear = 0;
                        ExpDay = 0;
                    }
                }

                // Manual trading applies only when the checkbox is visible, that is when both
                // user-admin and manual functions are allowed; the price and activation time are
                // then taken as typed, with the time sent as UTC ticks.
                if ((manualTradingCheckBox.Visible) && (manualTradingCheckBox.Checked))
                {
                    OrderType = ManualTradingOrderType;
                    Price = (double)priceNumeric.Value;
                    TimeActivate = dateOrderPicker.Value.ToUniversalTime().Ticks;
                }
                else
                {
                    // Without a manual price a buy is priced at the ask and any other operation at
                    // the bid; both are 0 when no quote is shown.
                    Price = (Operation == BuyOperation ? ask : bid);
                }

                if (typeConbobox.SelectedItem != null)
                {
                    CondType = ((OptionDescriptionItem)typeConbobox.SelectedItem).OptionCode;
                }
                else
                {
                    CondType = 0;
                }
            }

            // PrepareData is called after every order field has been assigned, just before the
            // base submission.
            PrepareData(null, sessionSettings);
            base.SubmitOrder();
        }

        /// <summary>
        /// Only the cell is locked; the type, strike, expiry and route controls keep their state.
        /// </summary>
        public override void BlockControls(bool block)
        {
            if (cell != null) cell.LockedCell(block);
        }

        #endregion


        /// <summary>
        /// Calls Reinitialize before passing the flag to the cell, so a lots toggle also resets the
        /// type selection and the manual-trading controls.
        /// </summary>
        public override void UpdateLots(bool showLots)
        {
            Reinitialize();
            cell.UpdateLots(showLots);
        }

        /// <summary>
        /// Only daily options use the strike numeric, so chain mode leaves it alone.
        /// SelectedInstrument calls this after the routes are populated.
        /// </summary>
        public void UpdatePrices()
        {
            if (dayOption)
            {
                if (instrument != null)
                {
                    // The strike steps by the instrument's strike increment. Ctrl and Alt steps
                    // are MinDelta times the instrument-type multipliers.
                    int decimals = Utils.GetDecimalPlaces((decimal)instrument.StrikeIncrement, 6);
                    decimal increment = (decimal)instrument.StrikeIncrement;

                    decimal ctrlInc = new decimal(0), altInc = new decimal(0);
                    if (instrument != null)
                    {
                        ctrlInc = (decimal)instrument.MinDelta * instrument.getInstrumentTypeSttings().PriceIncCtrl;
                        altInc = (decimal)instrument.MinDelta * instrument.getInstrumentTypeSttings().PriceIncAlt;
                    }

                    // Falls back to 0 when the instrument has not received a quote yet.
                    float v = (instrument != null && instrument.LastQuote != null) ? instrument.LastQuote.Bid : 0;

                    strikePriceNumeric.Increment = increment;
                    strikePriceNumeric.RoundToValue = increment;
                    strikePriceNumeric.CtrlInc = ctrlInc;
                    strikePriceNumeric.AltInc = altInc;
                    strikePriceNumeric.DecimalPlaces = decimals;
                    
                    // The strike is preset to the underlying's last bid and rounded to the
                    // increment.
                    suppress = true;
                    Utils.SetNumericValue(strikePriceNumeric, (decimal)v);
                    strikePriceNumeric.RoundToIncrement();
                    suppress = false;
                }
                else
                {
                    // Without an instrument, the strike resets to 0 with step 1 and one decimal
                    // place.
                    strikePriceNumeric.Value = 0;
                    strikePriceNumeric.Increment = 1;
                    strikePriceNumeric.DecimalPlaces = 1;
                    Utils.SetNumericValue(strikePriceNumeric, 0m);
                }
            }
        }

        /// <summary>
        /// Besides the base handling, the stage text is shown as the cell's comment.
        /// </summary>
        public override void ProcessStage(string text)
        {
            base.ProcessStage(text);
            if (cell != null) cell.SetComment(text);
        }

        /// <summary>
        /// Daily options and bets mode do not unsubscribe directly: they queue a disabled
        /// OptionSeries for the current series, keyed by symbol, expiry, strike formatted to four
        /// decimals and option code, and UpdatePriceControls applies it later. Chain options remove
        /// the listener at once. Nothing happens without an account or with a null or empty symbol.
        /// </summary>
        private void UnsubscribeDayOptionPrice(string symbol)
        {
            if (betsMode)
            {
                if (account != null && symbol != null && symbol.Length > 0)
                {
                    lock (subscribeLock)
                    {
                        if (!needCancelSubscribtion)
                        {
                            // The key is built from the series saved by the last
                            // SubscribeDayOptionPrice, so it matches that subscription even if the
                            // controls have changed since.
                            subscribeCurr[QuoteCache.GetOptionKey(symbol, 8, 99, dayDateExp, dayOptionPrice.ToString("f4"), dayDateType)]
                                = new OptionSeries(symbol, dayDateExp, (double)dayOptionPrice, dayDateType, false);
                        }
                        else
                        {
                            subscribeTmp[QuoteCache.GetOptionKey(symbol, 8, 99, dayDateExp, dayOptionPrice.ToString("f4"), dayDateType)]
                                = new OptionSeries(symbol, dayDateExp, (double)dayOptionPrice, dayDateType, false);
                        }
                    }
                }
                return;
            }
            if (dayOption)
            {
                if (account != null && symbol != null && symbol.Length > 0)
                {
                    lock (subscribeLock)
                    {
                        if (!needCancelSubscribtion)
                        {
                            subscribeCurr[QuoteCache.GetOptionKey(symbol, 8, 99, dayDateExp, dayOptionPrice.ToString("f4"), dayDateType)]
                                = new OptionSeries(symbol, dayDateExp, (double)dayOptionPrice, dayDateType, false);
                        }
                        else
                        {

                            subscribeTmp[QuoteCache.GetOptionKey(symbol, 8, 99, dayDateExp, dayOptionPrice.ToString("f4"), dayDateType)]
                                = new OptionSeries(symbol, dayDateExp, (double)dayOptionPrice, dayDateType, false);
                        }
                    }
                }
            }
            else
            {
                if (account != null && symbol != null && symbol.Length > 0)
                {
                    // Removes the type-8 listener that SubscribeDayOptionPrice added with
                    // addListener for the same symbol.
                    account.DataCache.QuoteController.removeListener(symbol, this, 8);
                }
            }
        }

        /// <summary>
        /// Marshalled to the UI thread because it reads picker and numeric values. It stores the
        /// subscribed series in dayDateExp, dayOptionPrice and dayDateType so the later unsubscribe
        /// can rebuild the same key.
        /// </summary>
        private void SubscribeDayOptionPrice(string symbol)
        {
            if (strikePriceNumeric.InvokeRequired)
            {
                // BeginInvoke queues the call and returns immediately, so the subscription may be
                // recorded after the caller has moved on.
                strikePriceNumeric.BeginInvoke(new StringHandler(SubscribeDayOptionPrice), new object[] { symbol });
                return;
            }

            // In bets mode the series comes from the bets panel, and the branch returns, so the
            // daily-option controls are not read.
            if (betsMode && betsPanel != null)
            {
                dayOptionSymbol = symbol;

                if (account != null && symbol != null && symbol.Length > 0)
                {
                    dayDateExp = betsPanel.ExpireDate;
                    dayOptionPrice = betsPanel.StrikePrice;
                    dayDateType = betsPanel.OptCode;

                    lock (subscribeLock)
                    {
                        if (!needCancelSubscribtion)
                        {
                            subscribeCurr[QuoteCache.GetOptionKey(symbol, 8, 99, dayDateExp, dayOptionPrice.ToString("f4"), dayDateType)]
                                = new OptionSeries(symbol, dayDateExp, (double)dayOptionPrice, dayDateType, true);
                        }
                        else
                        {
                            subscribeTmp[QuoteCache.GetOptionKey(symbol, 8, 99, dayDateExp, dayOptionPrice.ToString("f4"), dayDateType)]
                                = new OptionSeries(symbol, dayDateExp, (double)dayOptionPrice, dayDateType, true);
                        }
                    }
                }

                return;
            }
            if (dayOption)
            {
                dayOptionSymbol = symbol;

                if (account != null && symbol != null && symbol.Length > 0)
                {
                    dayDateExp = expiryDateDateTimePicker.Value;
                    dayOptionPrice = strikePriceNumeric.Value;
                    // Assumes typeConbobox always has a selection; Reinitialize selects index 0.
                    dayDateType = ((OptionDescriptionItem)typeConbobox.SelectedItem).OptionCode;

                    lock (subscribeLock)
                    {
                        if (!needCancelSubscribtion)
                        {
                            // The stored OptionSeries reads the controls again rather than the
                            // fields just set; on the UI thread both give the same values.
                            subscribeCurr[QuoteCache.GetOptionKey(symbol, 8, 99, dayDateExp, dayOptionPrice.ToString("f4"), dayDateType)]
                                = new OptionSeries(symbol, expiryDateDateTimePicker.Value, (double)strikePriceNumeric.Value, ((OptionDescriptionItem)typeConbobox.SelectedItem).OptionCode, true);
                        }
                        else
                        {
                            subscribeTmp[QuoteCache.GetOptionKey(symbol, 8, 99, dayDateExp, dayOptionPrice.ToString("f4"), dayDateType)]
                                = new OptionSeries(symbol, expiryDateDateTimePicker.Value, (double)strikePriceNumeric.Value, ((OptionDescriptionItem)typeConbobox.SelectedItem).OptionCode, true);
                        }
                    }
                }
            }
            else
            {
                if (account != null && symbol != null && symbol.Length > 0)
                {
                    // In chain mode, type-8 quotes for the symbol are then delivered to newQuote.
                    account.DataCache.QuoteController.addListener(symbol, this, 8);
                }
            }
        }

        /// <summary>
        /// A streamed quote matches only if its put/call code equals the selected type and both the
        /// selected strike and the selected expiry accept it. Any missing selection gives false.
        /// </summary>
        private bool IsOptionStrike(Quote4Message m)
        {
            StrikeLevel pair = (StrikeLevel)strikePriceCombobox.SelectedItem;
            ExpirationDate datepair = (ExpirationDate)expDatesCombobox.SelectedItem;
            if (typeConbobox.SelectedItem != null)
            {
                OptionDescriptionItem pairtype = (OptionDescriptionItem)typeConbobox.SelectedItem;

                return pairtype.OptionCode == m.PutCall
                && pair != null && datepair != null
                && pair.IsOption(m) && datepair.IsOption(m);
            }

            return false;
        }

        /// <summary>
        /// For daily options, the subscription is queued again for the new type. In chain mode, the
        /// chosen type's quote is looked up in the selected strike and may be null, which clears
        /// the display.
        /// </summary>
        private void typeCombobox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (dayOption)
            {
                UpdateDayOptionBounds();
                return;
            }

            StrikeLevel pair = (StrikeLevel)strikePriceCombobox.SelectedItem;
            Quote4Message quote = null;
            if (pair != null && typeConbobox.SelectedItem != null)
            {
                quote = pair.GetOptionQuote((OptionKind)((OptionDescriptionItem)typeConbobox.SelectedItem).OptionCode);
            }

            SetOptionQuote(quote);
        }

        /// <summary>
        /// Picks the put or call quote cached in the new strike according to the type selection. A
        /// strike without that side yields null, and the display is cleared.
        /// </summary>
        private void strikePriceCombobox_SelectedIndexChanged(object sender, EventArgs e)
        {
            StrikeLevel pair = (StrikeLevel)strikePriceCombobox.SelectedItem;
            Quote4Message quote = null;
            if (pair != null && typeConbobox.SelectedItem != null)
            {
                quote = pair.GetOptionQuote((OptionKind)((OptionDescriptionItem)typeConbobox.SelectedItem).OptionCode);
            }

            SetOptionQuote(quote);
        }

        /// <summary>
        /// Refills the strikes from the chosen expiry in sorted order and selects the first one,
        /// which raises strikePriceCombobox_SelectedIndexChanged and shows its quote. A null
        /// selection leaves the strike list untouched.
        /// </summary>
        private void expDatesCombobox_SelectedIndexChanged(object sender, EventArgs e)
        {
            ExpirationDate pair = (ExpirationDate)expDatesCombobox.SelectedItem;
            if (pair != null)
            {
                strikePriceCombobox.Items.Clear();
                ArrayList array = new ArrayList();
                foreach (StrikeLevel item in pair.GetOptions().Values)
                {
                    array.Add(item);
                }
                array.Sort();
                foreach (object o in array)
                {
                    strikePriceCombobox.Items.Add(o);
                }

                if (strikePriceCombobox.Items.Count > 0)
                {
                    strikePriceCombobox.SelectedIndex = 0;
                }
            }
        }

        /// <summary>
        /// Enables the manual price, its label and the activation time only while the box is
        /// checked.
        /// </summary>
        private void manualTradingCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            priceNumeric.Enabled = manualPriceLabel.Enabled = dateOrderPicker.Enabled
                = manualTradingCheckBox.Checked;
        }

        #region Quotes

        /// <summary>
        /// Adds a streamed quote to the chain, creating the expiry and strike entries and their
        /// combo items on first sight.
        /// </summary>
        private void ProcessOptionQuote(Quote4Message quote)
        {
            int dateKey = GetKey(quote.ExpMonth, quote.ExpYear, quote.ExpDay);
            ExpirationDate datePair = (ExpirationDate)expDateComboboxPairs[dateKey];
            if (datePair == null)
            {
                datePair = CreateOptionDatePair(quote);
            }

            string strikeKey = GetKey(quote.StrikePrice);
            StrikeLevel strikePair = (StrikeLevel)datePair.GetOptions()[strikeKey];
            if (strikePair == null)
            {
                strikePair = CreateOptionStrikePair(quote, datePair);
            }

            AddStrikeQuote(quote, strikePair);
        }

        private void SetDayOptionValue(Quote4Message quote)
        {
            SetOptionQuote(quote);
        }

        /// <summary>
        /// Registers the new expiry in the key table, re-sorts the combo and restores the previous
        /// selection. If nothing was selected, it selects the first entry, which raises the expiry
        /// handler and fills the strikes.
        /// </summary>
        private ExpirationDate CreateOptionDatePair(Quote4Message quote)
        {
            ExpirationDate pair = new ExpirationDate(quote.ExpYear, quote.ExpMonth, quote.ExpDay,
                account != null ? account.DataCache : null);
            expDateComboboxPairs[GetKey(quote.ExpMonth, quote.ExpYear, quote.ExpDay)] = pair;
            //Add in list
            object selected = expDatesCombobox.SelectedItem;
            expDatesCombobox.Items.Add(pair);
            // Rebuilding the item list through ArrayList.Sort keeps the expiries in the order
            // defined by their own comparison.
            ArrayList list = new ArrayList();
            foreach (object ob in expDatesCombobox.Items)
            {
                list.Add(ob);
            }
            list.Sort();
            expDatesCombobox.Items.Clear();
            foreach (object ob in list)
            {
                expDatesCombobox.Items.Add(ob);
            }
            if (selected != null)
            {
                expDatesCombobox.SelectedItem = selected;
            }
            else
            {
                expDatesCombobox.SelectedIndex = 0;
            }
            return pair;
        }

        /// <summary>
        /// ProcessOptionQuote calls this only after a lookup with the same strike key found
        /// nothing, so the Add below meets no existing key.
        /// </summary>
        private StrikeLevel CreateOptionStrikePair(Quote4Message quote, ExpirationDate dateItem)
        {
            StrikeLevel pair = new StrikeLevel(quote.StrikePrice, dateItem.GetOptions(), null);
            dateItem.GetOptions().Add(GetKey(quote.StrikePrice), pair);
            // The strike combo is refreshed only when the new strike belongs to the expiry shown.
            if ((object)dateItem == expDatesCombobox.SelectedItem)
            {
                object selected = strikePriceCombobox.SelectedItem;
                ArrayList list = new ArrayList();
                foreach (object ob in strikePriceCombobox.Items)
                {
                    list.Add(ob);
                }
                list.Add(pair);
                list.Sort();
                strikePriceCombobox.Items.Clear();
                foreach (object ob in list)
                {
                    strikePriceCombobox.Items.Add(ob);
                }
                if (selected != null)
                {
                    strikePriceCombobox.SelectedItem = selected;
                }
                else
                {
                    strikePriceCombobox.SelectedIndex = 0;
                }
            }

            return pair;
        }

        /// <summary>
        /// A quote whose put/call code is neither 1 nor 0 leaves the strike unchanged.
        /// </summary>
        private void AddStrikeQuote(Quote4Message quote, StrikeLevel strike)
        {
            // Put/call code 1 is stored through addOptionQuote and 0 through updateOptionQuote,
            // the same pairing InitLookups uses for OptionPut and OptionCall.
            if (quote.PutCall == 1)
            {
                strike.addOptionQuote(quote);
            }
            else if (quote.PutCall == 0)
            {
                strike.updateOptionQuote(quote);
            }
        }

        /// <summary>
        /// The only place where bid and ask change. A null quote zeroes both, so SubmitOrder would
        /// then price at 0, and returns the cell to its info display. Listeners receive the same
        /// quote, null included.
        /// </summary>
        private void SetOptionQuote(Quote4Message quote)
        {
            if (quote != null)
            {
                bid = quote.Bid;
                ask = quote.Ask;
                cell.SetOptionPrice(bid, ask, quote != null ? quote.PrevClose : 0);
            }
            else
            {
                bid = 0;
                ask = 0;
                cell.SetOptionInfo();
            }

            if (onNewQuote != null) onNewQuote(quote);
        }

        #endregion

        #region IQuoteListener Members

        /// <summary>
        /// Packs a date as yyyymmdd, e.g. 2024, 3, 15 gives 20240315; InitLookups unpacks it the
        /// same way.
        /// </summary>
        public static int GetKey(int expMonth, int expYear, int expDay)
        {
            return expYear * 10000 + expMonth * 100 + expDay;
        }

        /// <summary>
        /// Strikes are keyed by four-decimal text, e.g. 12.5 gives "12.5000", so float noise below
        /// that precision maps to one key.
        /// </summary>
        public static string GetKey(float strikePrice)
        {
            return strikePrice.ToString("f4");
        }

        /// <summary>
        /// Daily options have no chain, so the combos are left as they are. Without a symbol, an
        /// account or a cached chain, InitLookups receives null and empties the combos.
        /// </summary>
        private void GetExpirationData(string symbol)
        {
            if (dayOption) return;

            Hashtable res = null;
            if (symbol != null && account != null)
            {
                OptionCashItem item = account.DataCache.QuoteController.GetOptionCash(symbol);
                if (item != null) res = item.GetCash();
            }

            InitLookups(res);
        }

        /// <summary>
        /// Replaces the whole chain. It clears both combos and the key table, builds one
        /// ExpirationDate per packed date and one StrikeLevel per chain ring, then selects the
        /// first expiry in sort order, which fills the strikes through the expiry handler. A null
        /// or empty cache leaves everything empty.
        /// </summary>
        private void InitLookups(Hashtable cash)
        {
            Hashtable result = cash;

            strikePriceCombobox.Items.Clear();
            expDatesCombobox.Items.Clear();
            expDateComboboxPairs.Clear();
            if (result != null)
            {
                ArrayList array = new ArrayList();
                foreach (DictionaryEntry pair in result)
                {
                    // The cache must map int date keys to Hashtables of OptionChainRing values;
                    // any other types fail these casts.
                    int expKey = (int)pair.Key;
                    Hashtable strikePriceResult = (Hashtable)pair.Value;

                    // Example: 20240315 gives day 15, month 3, year 2024.
                    int day = expKey % 10000 % 100;
                    int month = (expKey % 10000) / 100;
                    int year = expKey / 10000;

                    ExpirationDate datePair = new ExpirationDate(year, month, day,
                        account != null ? account.DataCache : null);

                    foreach (OptionChainRing chainRing in strikePriceResult.Values)
                    {
                        StrikeLevel strikePair = new StrikeLevel(chainRing.StrikePrice, account != null ? account.DataCache : null, null);
                        if (chainRing.OptionPut != null)
                        {
                            strikePair.addOptionQuote(chainRing.OptionPut);
                        }
                        if (chainRing.OptionCall != null)
                        {
                            strikePair.updateOptionQuote(chainRing.OptionCall);
                        }

                        strikePair.SetSymbol(Symbol);

                        // Because the indexer is used, two rings with the same four-decimal strike
                        // leave only the later one.
                        datePair.GetOptions()[GetKey(strikePair.GetStrikePrice())] = strikePair;
                    }

                    array.Add(datePair);
                    expDateComboboxPairs[GetKey(month, year, day)] = datePair;
                }
                if (array.Count > 0)
                {
                    array.Sort();
                    foreach (object ob in array)
                    {
                        expDatesCombobox.Items.Add(ob);
                    }
                    expDatesCombobox.SelectedIndex = 0;
                }


            }

        }
        /// <summary>
        /// Loads the route names from the instrument's data cache into the lookup, passing
        /// Utils.defPlacementRoute along. It returns early without an account or an instrument.
        /// </summary>
        public void PopulateRoutes()
        {
            if (account == null || instrument == null) return;

            // The routes collection must be an ArrayList of Route objects for this cast and the
            // loop below.
            System.Collections.ArrayList routesColl = (System.Collections.ArrayList)instrument.DataCache.RoutesCollection;
            List<string> strs = new List<string>();
            foreach (Route rt in routesColl)
                strs.Add(rt.Name);
            string[] items = new string[strs.Count];
            for (int i = 0; i < strs.Count; i++)
                items[i] = strs[i];
            routesLookup.AddItemsWithClear(items, true, Utils.defPlacementRoute);

            // The route picker is shown only when more than one route exists.
            if (items.Length > 1)
            {
                routesLookup.Visible = true;
                routeLabel.Visible = true;
            }
            else
            {
                routesLookup.Visible = false;
                routeLabel.Visible = false;
            }
        }

        /// <summary>
        /// In bets mode every quote goes to the bets panel. Daily options show any type-8 quote
        /// directly. Chain quotes update the chain and are shown only when they match the selected
        /// type, strike and expiry. A null or non-type-8 message clears listeners with a null
        /// quote.
        /// </summary>
        public void newQuote(QuoteMessage message)
        {
            if (betsMode && betsPanel != null)
            {
                betsPanel.NewOptionQuote(message as Quote4Message);
                return;
            }

            if (message != null && message.Type == 8)
            {
                Quote4Message mes = (Quote4Message)message;
                if (dayOption)
                {
                    SetDayOptionValue(mes);
                    return;
                }
                if (account != null)
                {
                    ProcessOptionQuote(mes);
                }
                // A quote that does not match the selection only updates the chain and leaves the
                // display unchanged.
                if (IsOptionStrike(mes))
                {
                    SetOptionQuote(mes);
                    return;
                }
            }
            else if (onNewQuote != null)
            {
                onNewQuote(null);
                return;
            }
        }

        /// <summary>
        /// Level-1 quotes matter only to the bets panel and are ignored until that panel exists.
        /// </summary>
        public void SetLevel1Quote(Quote1Message quote)
        {
            if (betsPanel != null) betsPanel.NewLevel1Quote(quote);
        }

        #endregion

        /// <summary>
        /// The synchronized accessors lock the control instance, so adds and removes from different
        /// threads do not interleave.
        /// </summary>
        public event NewQuoteHandler OnNewQuote
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                onNewQuote += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                onNewQuote -= value;
            }
        }

        public event AmountChangedHandler AmountChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                onAmountChanged += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                onAmountChanged -= value;
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            if (panel1.Visible)
            {
                return;
            }

            // Below 360 pixels wide the parameter panel is hidden, unless the resizable cell is in
            // use.
            if (Width < 360)
            {
                if (secondaryPanel.Visible) secondaryPanel.Visible = false;
            }
            else
            {
                if (!secondaryPanel.Visible) secondaryPanel.Visible = true;
            }
        }

        /// <summary>
        /// Runs on the lookup's selection change and copies its current selection into Route.
        /// </summary>
        private void SelectedRoutes(string selectedRoute)
        {
            Route = routesLookup.SelectedItems;
        }

        /// <summary>
        /// Unsubscribes the current series after the base teardown. In chain mode this removes the
        /// listener directly, while queued series are applied by the final UpdatePriceControls
        /// call.
        /// </summary>
        public void Destroy()
        {
            base.Destroy();
            UnsubscribeDayOptionPrice(Symbol);
            // No later change arms the timer, so the queued unsubscribe is applied here and the
            // timer released.
            priceLoadTimer.Dispose();
            UpdatePriceControls(null);

            if (cell != null && cell is Cell) ((Cell)cell).Destroy();
        }

        public int GetActualHeight()
        {
            return lineHeight;
        }

        private void panel1_Resize(object sender, EventArgs e)
        {
            // The available space excludes panel1's padding, and the cell is placed at the
            // padding's top-left corner.
            double maxWidth = panel1.Width - panel1.Padding.Left - panel1.Padding.Right;
            double maxHeight = panel1.Height - panel1.Padding.Top - panel1.Padding.Bottom;

            // Keeps the cell's aspect ratio within 2:1 either way; e.g. 400 x 100 becomes 200 x
            // 100.
            if (maxWidth / maxHeight > 2) maxWidth = maxHeight * 2;
            if (maxHeight / maxWidth > 2) maxHeight = maxWidth * 2;

            ((Control)cell).Bounds = new Rectangle(panel1.Padding.Left, panel1.Padding.Top,
                    (int)maxWidth, (int)maxHeight);
        }

        /// <summary>
        /// Shows the cached last quote for the selected series at once, so the display does not
        /// wait for the subscription. Bets mode passes it to the bets panel, and daily options
        /// route it through newQuote; chain mode does nothing here.
        /// </summary>
        public void SetLastOption()
        {
            if (betsMode && betsPanel != null)
            {
                if (account != null && !string.IsNullOrEmpty(Symbol))
                {
                    Quote4Message quote4 = ((QuoteCache)instrument.DataCache.QuoteController).GetLastOption(Symbol,
                        betsPanel.ExpireDate.Month, betsPanel.ExpireDate.Year, betsPanel.ExpireDate.Day, (float)betsPanel.StrikePrice,
                        betsPanel.OptCode);

                    if (quote4 != null)
                    {
                        betsPanel.NewOptionQuote(quote4);
                    }
                }
                return;
            }

            if (dayOption && account != null && !string.IsNullOrEmpty(Symbol))
            {
                Quote4Message quote4 = ((QuoteCache)instrument.DataCache.QuoteController).GetLastOption(Symbol,
                    expiryDateDateTimePicker.Value.Month, expiryDateDateTimePicker.Value.Year, expiryDateDateTimePicker.Value.Day, (float)strikePriceNumeric.Value,
                    ((OptionDescriptionItem)typeConbobox.SelectedItem).OptionCode);

                if (quote4 != null)
                {
                    newQuote(quote4);
                }
            }
        }

        /// <summary>
        /// Order matters: the old series is queued for unsubscribe from the saved fields before
        /// SubscribeDayOptionPrice overwrites them. In between, the display is cleared and refilled
        /// from the cached last quote.
        /// </summary>
        private void UpdateDayOptionBounds()
        {
            UnsubscribeDayOptionPrice(Symbol);
            cell.SetOptionInfo();
            newQuote(null);

            SetLastOption();
            SubscribeDayOptionPrice(Symbol);
            // Restarting the 700 ms one-shot on every change debounces rapid edits of strike or
            // date into a single subscription pass.
            priceLoadTimer.Change(700, System.Threading.Timeout.Infinite);
        }

        private void dayOptionPriceNumeric_ValueChanged(object sender, EventArgs e)
        {
            UpdateDayOptionBounds();
        }

        /// <summary>
        /// Weekend picks move forward to Monday (Saturday +2, Sunday +1). A Monday past MaxDate is
        /// clamped to MaxDate. On a weekday nva stays the picked date, so the value is left
        /// unchanged.
        /// </summary>
        private void dayOptionDatePicker_ValueChanged(object sender, EventArgs e)
        {
            suppress = true;
            DateTime nva = expiryDateDateTimePicker.Value;

            // Check day
            DateTime nvv = expiryDateDateTimePicker.Value;
            if (nvv.DayOfWeek == DayOfWeek.Saturday)
                nva = expiryDateDateTimePicker.Value.AddDays(2);
            else if (nvv.DayOfWeek == DayOfWeek.Sunday)
                nva = expiryDateDateTimePicker.Value.AddDays(1);

            // Assigning Value raises this handler again. The nested pass sees a weekday and keeps
            // the date, so UpdateDayOptionBounds runs twice, and the timer restart merges both
            // into a single pass.
            if ((nva >= expiryDateDateTimePicker.MinDate) && (nva <= expiryDateDateTimePicker.MaxDate))
                expiryDateDateTimePicker.Value = nva;
            else if (nva > expiryDateDateTimePicker.MaxDate)
                expiryDateDateTimePicker.Value = expiryDateDateTimePicker.MaxDate;

            suppress = false;

            UpdateDayOptionBounds();
        }

        /// <summary>
        /// Timer callback, run on a thread-pool thread about 700 ms after the last
        /// UpdateDayOptionBounds or instrument change, and once more by Destroy on the UI thread
        /// after the timer is released. It merges the pending requests into
        /// subscribeCurr, then compares each with recoverSubscribe so a series is subscribed or
        /// unsubscribed only when its enabled state actually flips. Any exception is swallowed and
        /// needCancelSubscribtion is always reset in finally.
        /// </summary>
        private void UpdatePriceControls(object state)
        {
            try
            {
                lock (subscribeLock)
                {
                    // Requests queued while the previous pass was running are folded in first;
                    // for a key present in both, the later enabled flag wins.
                    if (subscribeTmp.Count > 0)
                    {
                        foreach (KeyValuePair<string, OptionSeries> ent in subscribeTmp)
                        {
                            if (subscribeCurr.ContainsKey(ent.Key)) subscribeCurr[ent.Key].IsEnabled = ent.Value.IsEnabled;
                            else subscribeCurr.Add(ent.Key, ent.Value);
                        }
                    }
                    subscribeTmp.Clear();

                    // While this flag is set, Subscribe/UnsubscribeDayOptionPrice write to
                    // subscribeTmp instead of subscribeCurr, so the dictionary being enumerated
                    // below is not modified mid-loop.
                    needCancelSubscribtion = true;
                }

                foreach (KeyValuePair<string, OptionSeries> ent in subscribeCurr)
                {
                    OptionSeries pse = ent.Value;
                    if (pse.IsEnabled)
                    {
                        // recoverSubscribe records what has really been sent to the quote cache; a
                        // second enable of the same key is skipped, so duplicate requests cost
                        // nothing.
                        if (!recoverSubscribe.ContainsKey(ent.Key) || !recoverSubscribe[ent.Key].IsEnabled)
                        {
                            ((QuoteCache)account.DataCache.QuoteController).SubscribeDayOption(this, pse.Symbol, pse.Date, pse.StrikePrice, pse.OptionType);
                            if (recoverSubscribe.ContainsKey(ent.Key)) recoverSubscribe[ent.Key].IsEnabled = true;
                            else recoverSubscribe[ent.Key] = new OptionSeries(pse.Symbol, pse.Date, (double)pse.StrikePrice, pse.OptionType, true);
                        }
                    }

                    // An unsubscribe is sent only for a series that is currently recorded as
                    // subscribed; disabling a key that was never enabled is a no-op.
                    if (!pse.IsEnabled && recoverSubscribe.ContainsKey(ent.Key) && recoverSubscribe[ent.Key].IsEnabled)
                    {
                        ((QuoteCache)account.DataCache.QuoteController).UnsubscribeDayOption(this, pse.Symbol, pse.Date, pse.StrikePrice, pse.OptionType);
                        if (recoverSubscribe.ContainsKey(ent.Key)) recoverSubscribe[ent.Key].IsEnabled = false;
                        else recoverSubscribe[ent.Key] = new OptionSeries(pse.Symbol, pse.Date, (double)pse.StrikePrice, pse.OptionType, false);
                    }
                }
                // Every request has now been applied, so the pending set is emptied; the next
                // timer tick starts from recoverSubscribe alone.
                lock (subscribeLock)
                {
                    subscribeCurr.Clear();
                    needCancelSubscribtion = false;
                }
            }
            catch
            {
            }
            finally
            {
                needCancelSubscribtion = false;
            }
        }

        #endregion

        /// <summary>
        /// Disposes the designer components before the base control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }



        #region Windows Form Designer generated code

        /// <summary>
        /// In the designer layout, secondaryPanel docks left with the parameter controls, and
        /// panel1 fills the rest while starting hidden. The chain combos and the daily numeric and
        /// picker occupy the same positions, and Reinitialize decides which pair is visible.
        /// </summary>
        private void InitializeComponent()
        {
            this.panel1 = new System.Windows.Forms.Panel();
            this.secondaryPanel = new System.Windows.Forms.Panel();
            this.manualTradingPanel = new System.Windows.Forms.Panel();
            this.priceNumeric = new com.bravoro.zendetro.controls.element.PFNumeric();
            this.dateOrderPicker = new System.Windows.Forms.DateTimePicker();
            this.manualTradingCheckBox = new System.Windows.Forms.CheckBox();
            this.manualPriceLabel = new System.Windows.Forms.Label();
            this.routesLookup = new com.bravoro.zendetro.gui.element.Lookup();
            this.routeLabel = new System.Windows.Forms.Label();
            this.typeLabel = new System.Windows.Forms.Label();
            this.strikePriceLabel = new System.Windows.Forms.Label();
            this.expDateLabel = new System.Windows.Forms.Label();
            this.typeConbobox = new System.Windows.Forms.ComboBox();
            this.strikePriceCombobox = new System.Windows.Forms.ComboBox();
            this.expiryDateDateTimePicker = new System.Windows.Forms.DateTimePicker();
            this.strikePriceNumeric = new com.bravoro.zendetro.controls.element.PFNumeric();
            this.expDatesCombobox = new System.Windows.Forms.ComboBox();
            this.secondaryPanel.SuspendLayout();
            this.manualTradingPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.priceNumeric)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.strikePriceNumeric)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.Transparent;
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(185, 4);
            this.panel1.Name = "panel1";
            this.panel1.Padding = new System.Windows.Forms.Padding(8, 0, 10, 10);
            this.panel1.Size = new System.Drawing.Size(235, 178);
            this.panel1.TabIndex = 67;
            this.panel1.Visible = false;
            this.panel1.Resize += new System.EventHandler(this.panel1_Resize);
            // 
            // secondaryPanel
            // 
            this.secondaryPanel.Controls.Add(this.manualTradingPanel);
            this.secondaryPanel.Controls.Add(this.routesLookup);
            this.secondaryPanel.Controls.Add(this.routeLabel);
            this.secondaryPanel.Controls.Add(this.typeLabel);
            this.secondaryPanel.Controls.Add(this.strikePriceLabel);
            this.secondaryPanel.Controls.Add(this.expDateLabel);
            this.secondaryPanel.Controls.Add(this.typeConbobox);
            this.secondaryPanel.Controls.Add(this.strikePriceCombobox);
            this.secondaryPanel.Controls.Add(this.expiryDateDateTimePicker);
            this.secondaryPanel.Controls.Add(this.strikePriceNumeric);
            this.secondaryPanel.Controls.Add(this.expDatesCombobox);
            this.secondaryPanel.Dock = System.Windows.Forms.DockStyle.Left;
            this.secondaryPanel.Location = new System.Drawing.Point(0, 4);
            this.secondaryPanel.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.secondaryPanel.Name = "secondaryPanel";
            this.secondaryPanel.Size = new System.Drawing.Size(185, 178);
            this.secondaryPanel.TabIndex = 66;
            // 
            // manualTradingPanel
            // 
            this.manualTradingPanel.Controls.Add(this.priceNumeric);
            this.manualTradingPanel.Controls.Add(this.dateOrderPicker);
            this.manualTradingPanel.Controls.Add(this.manualTradingCheckBox);
            this.manualTradingPanel.Controls.Add(this.manualPriceLabel);
            this.manualTradingPanel.Location = new System.Drawing.Point(1, 92);
            this.manualTradingPanel.Name = "manualTradingPanel";
            this.manualTradingPanel.Size = new System.Drawing.Size(181, 69);
            this.manualTradingPanel.TabIndex = 75;
            // 
            // priceNumeric
            // 
            this.priceNumeric.AltInc = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.priceNumeric.CtrlInc = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.priceNumeric.Enabled = false;
            this.priceNumeric.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.priceNumeric.Location = new System.Drawing.Point(77, 21);
            this.priceNumeric.Maximum = new decimal(new int[] {
            10000000,
            0,
            0,
            0});
            this.priceNumeric.Name = "priceNumeric";
            this.priceNumeric.Size = new System.Drawing.Size(103, 20);
            this.priceNumeric.TabIndex = 67;
            this.priceNumeric.ThousandsSeparator = true;
            this.priceNumeric.ValueDescription = null;
            this.priceNumeric.Visible = false;
            // 
            // dateOrderPicker
            // 
            this.dateOrderPicker.CustomFormat = "HH:mm:ss  dd/MM/yy";
            this.dateOrderPicker.Enabled = false;
            this.dateOrderPicker.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.dateOrderPicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dateOrderPicker.Location = new System.Drawing.Point(5, 44);
            this.dateOrderPicker.Name = "dateOrderPicker";
            this.dateOrderPicker.Size = new System.Drawing.Size(175, 20);
            this.dateOrderPicker.TabIndex = 70;
            this.dateOrderPicker.Visible = false;
            // 
            // manualTradingCheckBox
            // 
            this.manualTradingCheckBox.Location = new System.Drawing.Point(5, 3);
            this.manualTradingCheckBox.Name = "manualTradingCheckBox";
            this.manualTradingCheckBox.Size = new System.Drawing.Size(140, 18);
            this.manualTradingCheckBox.TabIndex = 69;
            this.manualTradingCheckBox.Text = "Manual Trading";
            this.manualTradingCheckBox.UseVisualStyleBackColor = true;
            this.manualTradingCheckBox.Visible = false;
            this.manualTradingCheckBox.CheckedChanged += new System.EventHandler(this.manualTradingCheckBox_CheckedChanged);
            // 
            // manualPriceLabel
            // 
            this.manualPriceLabel.Enabled = false;
            this.manualPriceLabel.Location = new System.Drawing.Point(2, 23);
            this.manualPriceLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.manualPriceLabel.Name = "manualPriceLabel";
            this.manualPriceLabel.Size = new System.Drawing.Size(68, 17);
            this.manualPriceLabel.TabIndex = 68;
            this.manualPriceLabel.Text = "Price:";
            this.manualPriceLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.manualPriceLabel.Visible = false;
            // 
            // routesLookup
            // 
            this.routesLookup.AddAll = false;
            this.routesLookup.AllowAddNew = false;
            this.routesLookup.BackColor = System.Drawing.Color.Transparent;
            this.routesLookup.Location = new System.Drawing.Point(79, 70);
            this.routesLookup.LookupButtonVisible = false;
            this.routesLookup.LookupStyle = com.bravoro.zendetro.gui.element.LookupStyle.None;
            this.routesLookup.MinimumSize = new System.Drawing.Size(47, 23);
            this.routesLookup.Name = "routesLookup";
            this.routesLookup.Padding = new System.Windows.Forms.Padding(1, 1, 3, 1);
            this.routesLookup.SelectedItems = "";
            this.routesLookup.Size = new System.Drawing.Size(107, 23);
            this.routesLookup.TabIndex = 65;
            this.routesLookup.SelectedItemsChange += new com.bravoro.zendetro.util.StringHandler(this.SelectedRoutes);
            // 
            // routeLabel
            // 
            this.routeLabel.Location = new System.Drawing.Point(2, 73);
            this.routeLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.routeLabel.Name = "routeLabel";
            this.routeLabel.Size = new System.Drawing.Size(77, 14);
            this.routeLabel.TabIndex = 27;
            this.routeLabel.Text = "Route:";
            this.routeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // typeLabel
            // 
            this.typeLabel.Location = new System.Drawing.Point(2, 3);
            this.typeLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.typeLabel.Name = "typeLabel";
            this.typeLabel.Size = new System.Drawing.Size(77, 14);
            this.typeLabel.TabIndex = 22;
            this.typeLabel.Text = "Type";
            this.typeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // strikePriceLabel
            // 
            this.strikePriceLabel.Location = new System.Drawing.Point(2, 26);
            this.strikePriceLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.strikePriceLabel.Name = "strikePriceLabel";
            this.strikePriceLabel.Size = new System.Drawing.Size(77, 14);
            this.strikePriceLabel.TabIndex = 23;
            this.strikePriceLabel.Text = "Strike price:";
            this.strikePriceLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // expDateLabel
            // 
            this.expDateLabel.Location = new System.Drawing.Point(2, 50);
            this.expDateLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.expDateLabel.Name = "expDateLabel";
            this.expDateLabel.Size = new System.Drawing.Size(77, 14);
            this.expDateLabel.TabIndex = 26;
            this.expDateLabel.Text = "Expiry Date:";
            this.expDateLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // typeConbobox
            // 
            this.typeConbobox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.typeConbobox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.typeConbobox.ItemHeight = 13;
            this.typeConbobox.Location = new System.Drawing.Point(80, 0);
            this.typeConbobox.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.typeConbobox.Name = "typeConbobox";
            this.typeConbobox.Size = new System.Drawing.Size(103, 21);
            this.typeConbobox.TabIndex = 24;
            this.typeConbobox.SelectedIndexChanged += new System.EventHandler(this.typeCombobox_SelectedIndexChanged);
            // 
            // strikePriceCombobox
            // 
            this.strikePriceCombobox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.strikePriceCombobox.ItemHeight = 13;
            this.strikePriceCombobox.Location = new System.Drawing.Point(80, 23);
            this.strikePriceCombobox.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.strikePriceCombobox.Name = "strikePriceCombobox";
            this.strikePriceCombobox.Size = new System.Drawing.Size(103, 21);
            this.strikePriceCombobox.TabIndex = 25;
            this.strikePriceCombobox.SelectedIndexChanged += new System.EventHandler(this.strikePriceCombobox_SelectedIndexChanged);
            // 
            // expiryDateDateTimePicker
            // 
            this.expiryDateDateTimePicker.CustomFormat = "dd-MMM-yyyy";
            this.expiryDateDateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.expiryDateDateTimePicker.Location = new System.Drawing.Point(80, 47);
            this.expiryDateDateTimePicker.Name = "expiryDateDateTimePicker";
            this.expiryDateDateTimePicker.Size = new System.Drawing.Size(104, 20);
            this.expiryDateDateTimePicker.TabIndex = 74;
            this.expiryDateDateTimePicker.Visible = false;
            this.expiryDateDateTimePicker.ValueChanged += new System.EventHandler(this.dayOptionDatePicker_ValueChanged);
            // 
            // strikePriceNumeric
            // 
            this.strikePriceNumeric.AltInc = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.strikePriceNumeric.CtrlInc = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.strikePriceNumeric.Location = new System.Drawing.Point(80, 24);
            this.strikePriceNumeric.Maximum = new decimal(new int[] {
            10000000,
            0,
            0,
            0});
            this.strikePriceNumeric.Name = "strikePriceNumeric";
            this.strikePriceNumeric.Size = new System.Drawing.Size(103, 20);
            this.strikePriceNumeric.TabIndex = 73;
            this.strikePriceNumeric.ThousandsSeparator = true;
            this.strikePriceNumeric.ValueDescription = null;
            this.strikePriceNumeric.Visible = false;
            this.strikePriceNumeric.ValueChanged += new System.EventHandler(this.dayOptionPriceNumeric_ValueChanged);
            // 
            // expDatesCombobox
            // 
            this.expDatesCombobox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.expDatesCombobox.Location = new System.Drawing.Point(80, 47);
            this.expDatesCombobox.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.expDatesCombobox.Name = "expDatesCombobox";
            this.expDatesCombobox.Size = new System.Drawing.Size(103, 21);
            this.expDatesCombobox.TabIndex = 28;
            this.expDatesCombobox.SelectedIndexChanged += new System.EventHandler(this.expDatesCombobox_SelectedIndexChanged);
            // 
            // OptionParamsOEElement
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.secondaryPanel);
            this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.Name = "OptionParamsOEElement";
            this.Padding = new System.Windows.Forms.Padding(0, 4, 0, 0);
            this.Size = new System.Drawing.Size(420, 182);
            this.secondaryPanel.ResumeLayout(false);
            this.manualTradingPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.priceNumeric)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.strikePriceNumeric)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
