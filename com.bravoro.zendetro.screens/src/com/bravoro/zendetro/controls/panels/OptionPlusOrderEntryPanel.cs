/*
 * Builds and submits option orders for one instrument as a single option, a straddle, a strangle,
 * a risk reversal or an option hedged with the underlying. In day option mode, strikes and
 * expiries come from numerics and date pickers. Subscription requests are queued in dictionaries,
 * and the one-shot timer callback Redraw applies them later. Otherwise, expiries and strikes come
 * from the option cash cache and a type 8 quote listener. Quotes enter through newQuote, move to
 * the UI thread, are stored per leg by setQuoteProcess and are shown by UpdateOptionInfo.
 * SubmitOrder sends the first leg and sends the call or underlying leg only if the first is
 * accepted.
 */
namespace com.bravoro.zendetro.controls.panels
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;
    using com.bravoro.zendetro;
    using com.bravoro.zendetro.cache;
    using com.bravoro.zendetro.cash;
    using com.bravoro.zendetro.controls.element;
    using com.bravoro.zendetro.gui.element;
    using com.bravoro.zendetro.message;
    using com.bravoro.zendetro.util;

    /// <summary>
    /// Options Order Entry Panel
    /// </summary>
    public class OptionPlusOrderEntryPanel : OrderEntryBase, IQuoteListener
    {
        // Protected Delegates

        private delegate void NewQuoteHandler2(QuoteMessage message);

        // Protected Fields

        private IInstrument selectedInstrument;
        /// <summary>
        /// The account chosen in usersLookup. Its DataCache supplies the option cash table, the
        /// type 8 listener and the day option subscriptions. requestOptionCash, SubscribeToPricing,
        /// UnsubscribeFromPricing and the combined variants do nothing while it is null.
        /// </summary>
        private Account selectedAccount;
        /// <summary>
        /// Last bid and ask of the put and call legs, held in putBidValue, putAsk, callBid and
        /// callAsk. setQuoteProcess writes them only for quotes whose strike matches the entered
        /// one. A null or non-option message resets all four to 0. SubmitOrder and UpdateOptionInfo
        /// read them as leg prices.
        /// </summary>
        private float putBidValue;
        private float putAsk;
        private float callBid;
        private float callAsk;
        /// <summary>
        /// Underlying bid and ask used for the hedge leg. They are seeded from the instrument's
        /// LastQuote when the instrument is set and then follow type 1 messages in newQuote. They
        /// are not reset when the option prices are cleared.
        /// </summary>
        private float cashBid;
        private float cashAsk;
        private StringFormat stringFormat;
        /// <summary>
        /// Built in the constructor with only a callback, so it has no due time and stays idle
        /// until Change is called. Each Change(700, -1) restarts the countdown, and Redraw then
        /// runs once on a thread-pool thread.
        /// </summary>
        private System.Threading.Timer m_updateTimer;
        /// <summary>
        /// Read from Const.isDayOptionsUsed on every Reinitialize. Throughout the class it selects
        /// one of two paths. The first uses the numeric and picker inputs with queued day option
        /// subscriptions. The second uses the combo box inputs fed from the option cash cache.
        /// </summary>
        private bool isDayOptionsUsed;
        /// <summary>
        /// Backing field of ContractType. The setter assigns it before relaying out the controls,
        /// and nearly every pricing, display and submit path branches on it.
        /// </summary>
        private ContractType contractType;
        /// <summary>
        /// Strike of the series last queued by SubscribeToPricing, with strikePriceCombined doing
        /// the same for SubscribeCombinedToPricing. The matching unsubscribe queues a disable for
        /// this stored strike rather than the current control value, because by then the control
        /// already shows the new strike.
        /// </summary>
        private decimal strikePriceSingle;
        private decimal strikePriceCombined;
        /// <summary>
        /// Option code of typeConbobox recorded at each subscribe, beside optSymbol, which records
        /// the symbol of that subscribe.
        /// </summary>
        private int type;
        private String optSymbol;
        /// <summary>
        /// True while Redraw enumerates subscriptions. QueueOptionSubscription checks it to write
        /// into pendingSubscriptions instead.
        /// </summary>
        private bool updatingSubscriptions;
        /// <summary>
        /// Set to true around the programmatic strike writes in UpdatePrices and around the weekend
        /// correction in expiryDateDateTimePicker_ValueChanged, and set back to false afterwards.
        /// </summary>
        private bool updatingValues;
        /// <summary>
        /// Call strike minus put strike in risk reversal. callStrikePriceNumeric_ValueChanged keeps
        /// it, and putStrikePriceNumeric_ValueChanged adds it back. It is 0 for every other type
        /// and after each change of ContractType.
        /// </summary>
        private decimal rateStrikePrice;
        /// <summary>
        /// Whether helpPanel is shown. ShowHelp keeps it in step, so optionTipLabel_Click can
        /// toggle the panel.
        /// </summary>
        private bool helpVisible;
        /// <summary>
        /// Chain mode index from GetKey(month, year, day) to the ExpirationDate listed in
        /// expDatesCombobox. FillExpirationDates clears and refills it. UpdateOptionCash and
        /// AddNewExpiryDate use it to find or add the expiry of an incoming quote.
        /// </summary>
        Hashtable ExpiryDateTransformer =
            new Hashtable();
        Hashtable DateTransformer =
            new Hashtable();
        Hashtable StrikePriceTransformer =
            new Hashtable();
        /// <summary>
        /// Expiry date of the day option series last queued for subscribe. BuildOptionKey always
        /// builds keys from it. Both subscribe methods set it from expiryDateDateTimePicker before
        /// queueing, so the single and the combined subscription share it.
        /// </summary>
        DateTime dts =
            DateTime.Now;
        /// <summary>
        /// Record of the day option series live at the quote cache, keyed like subscriptions. Only
        /// Redraw reads and changes it. On unsubscribe an entry is flagged off rather than removed.
        /// </summary>
        private Dictionary<String, OptionSeries> daySubscriptions =
            new Dictionary<String, OptionSeries>();
        /// <summary>
        /// Enable and disable requests queued since the last Redraw. They are keyed by
        /// BuildOptionKey, so a later request for the same series replaces an earlier one.
        /// </summary>
        private Dictionary<String, OptionSeries> subscriptions =
            new Dictionary<String, OptionSeries>();
        /// <summary>
        /// Requests queued while Redraw walks subscriptions. Redraw merges them at the start of its
        /// next run.
        /// </summary>
        private Dictionary<String, OptionSeries> pendingSubscriptions =
            new Dictionary<String, OptionSeries>();
        /// <summary>
        /// While true, each quote that drives the Greeks in setQuoteProcess overwrites
        /// hedgeAmountNumeric with abs(delta × contracts). It starts true, so the first such quote
        /// sets the hedge amount.
        /// </summary>
        private bool autoHedgeAmount =
            true;
        /// <summary>
        /// Help texts that the ContractType setter shows in infoText when switching to strangle,
        /// straddle or risk reversal.
        /// </summary>
        String strangleDescription =
            "An options strategy where the investor holds a position in both a call and put with different strike prices but with the same maturity and underlying asset.This option strategy is profitable only if there are large movements in the price of the underlying asset. ";
        String straddleDescription =
            "An options strategy with which the investor holds a position in both a call and put with the same strike price and expiration date. Straddles are a good strategy to pursue if an investor believes that a stock's price will move significantly, but is unsure as to which direction. The stock price must move significantly if the investor is to make a profit.";
        String riskReversalDescription =
            "It is a hedge strategy that consists of selling (buying) a call and buying(selling) a put option. This strategy protects against unfavorable, downward price movements but limits the profits that can be made from favorable upward price movements.";

        // Constructors

        /// <param name="app">aplication instance</param>
        public OptionPlusOrderEntryPanel(
            MultiDataCache app ,
            SessionSettings sessionSettings
            ) : 
            base(
                app ,
                sessionSettings
            )
        {
            // Must run first, because every control field used below is null until
            // InitializeComponent creates it and wires its event handlers.
            InitializeComponent();
            // Replaces the Font scaling mode set in InitializeComponent, so the designer pixel
            // positions are used without automatic scaling.
            AutoScaleMode = AutoScaleMode.None;
            clxButton.BackColor =
                Color.FromArgb(
                    0xff ,
                    0xff ,
                    0x91
                );
            // The order of these five entries is relied on.
            // singleStraddleCombobox_SelectedIndexChanged maps indexes 1 to 4 to straddle,
            // strangle, risk reversal and hedge, and any other index to single.
            singleStraddleCombobox.Items.Clear();
            singleStraddleCombobox.Items.Add(
                "Single"
            );
            singleStraddleCombobox.Items.Add(
                "Straddle"
            );
            singleStraddleCombobox.Items.Add(
                "Strangle"
            );
            singleStraddleCombobox.Items.Add(
                "Risk Reversal"
            );
            singleStraddleCombobox.Items.Add(
                "Hedge"
            );
            // Selecting index 0 goes through singleStraddleCombobox_SelectedIndexChanged, so
            // ContractType is set to Single and the single layout is applied before Reinitialize
            // runs.
            singleStraddleCombobox.SelectedIndex = 0;
            // Put and call captions use codes 1 and 0, the same PutCall values that SetStrikeQuote
            // and setQuoteProcess test.
            putOptionLabel.Text = 
                Const.GetOptionDescription(
                    1
                );
            callOptionLabel.Text =
                Const.GetOptionDescription(0);
            // Buy is index 0 and sell is index 1 in both operation boxes. The ContractType setter
            // and putOperationComboBox_SelectedIndexChanged flip sides by these indexes.
            callOperationComboBox.Items.Clear();
            callOperationComboBox.Items.Add(
                Const.getBuySellStr(
                    Const.VALUE_BUY
                )
            );
            callOperationComboBox.Items.Add(
                Const.getBuySellStr(
                    Const.VALUE_SELL
                )
            );
            callOperationComboBox.SelectedIndex=0;
            // The user cannot pick the call side. The ContractType setter and
            // putOperationComboBox_SelectedIndexChanged set it from the put side.
            callOperationComboBox.Enabled=false;
            putOperationComboBox.Items.Clear();
            putOperationComboBox.Items.Add(
                Const.getBuySellStr(
                    Const.VALUE_BUY
                )
            );
            putOperationComboBox.Items.Add(
                Const.getBuySellStr(
                    Const.VALUE_SELL
                )
            );
            // Selecting buy raises putOperationComboBox_SelectedIndexChanged, which copies the
            // index to the call box and calls UpdateOptionInfo. With no instrument yet, that only
            // clears the labels.
            putOperationComboBox.SelectedIndex = 0;
            m_updateTimer = new System.Threading.Timer(
                new System.Threading.TimerCallback(
                    Redraw
                )
            );
            // Text layout settings kept in stringFormat: centred vertically, left aligned, one
            // line, trimmed at a character.
            stringFormat = new StringFormat();
            stringFormat.LineAlignment = StringAlignment.Center;
            stringFormat.Alignment = StringAlignment.Near;
            stringFormat.Trimming = StringTrimming.Character;
            stringFormat.FormatFlags = StringFormatFlags.NoWrap;
            // The expiry, strike and type inputs and their labels get an 11 pixel font here in
            // code. For typeConbobox and hedgeOptionType this replaces the 8 point font given in
            // InitializeComponent.
            expDatesCombobox.Font = new System.Drawing.Font(
                "Microsoft Sans Serif",
                11f,
                GraphicsUnit.Pixel
            );
            expDateLabel.Font = new System.Drawing.Font(
                "Microsoft Sans Serif",
                11f,
                GraphicsUnit.Pixel
            );
            routeLabel.Font = new System.Drawing.Font(
                "Microsoft Sans Serif",
                11f,
                GraphicsUnit.Pixel
            );
            strikePriceLabel.Font =
                new System.Drawing.Font(
                    "Microsoft Sans Serif" ,
                    11f ,
                    GraphicsUnit.Pixel
                );
            strikePriceCombobox.Font = 
                new System.Drawing.Font(
                    "Microsoft Sans Serif",
                    11f,
                    GraphicsUnit.Pixel
                );
            typeLabel.Font =
                new System.Drawing.Font(
                    "Microsoft Sans Serif" ,
                    11f ,
                    GraphicsUnit.Pixel
                );
            typeConbobox.Font =
                new System.Drawing.Font(
                    "Microsoft Sans Serif" ,
                    11f ,
                    GraphicsUnit.Pixel
                );
            hedgeOptionType.Font =
                new System.Drawing.Font(
                    "Microsoft Sans Serif" ,
                    11f ,
                    GraphicsUnit.Pixel
                );
            expiryDateDateTimePicker.Font =
                new System.Drawing.Font(
                    "Microsoft Sans Serif" ,
                    11f ,
                    GraphicsUnit.Pixel
                );
            putExpirationDateTimePicker.Font =
                new System.Drawing.Font(
                    "Microsoft Sans Serif" ,
                    11f ,
                    GraphicsUnit.Pixel
                );
            callExpirationDateTimePicker.Font =
                new System.Drawing.Font(
                    "Microsoft Sans Serif" , 
                    11f ,
                    GraphicsUnit.Pixel
                );
            // Reinitialize must run before Localize and before any quote arrives. It fills
            // typeConbobox and hedgeOptionType, whose SelectedItem many methods cast without a
            // null check, and it sets isDayOptionsUsed.
            Reinitialize();
            Localize();
        }

        // Public Properties

        public override OrderEntryTemplatesID OrderEntryTemplateID
        {
            // Identifies this panel to OrderEntryBase as the options plus template.
            get
            {
                return (OrderEntryTemplatesID.OptionsPlus);
            }
        }

        /// <summary>
        /// Switching instruments releases the old symbol's pricing, rebuilds the chain or strike
        /// inputs for the new one, and redraws prices, routes and labels. Setting null clears
        /// Symbol and leaves the chain boxes empty.
        /// </summary>
        public IInstrument SelectedInstrument
        {
            set
            {
                // Instruments without options clear the panel instead of subscribing.
                if (value != null &&
                    value.AllowOptions == false
                    )
                {
                    // Without options, the old pricing is still released and the panel keeps no
                    // instrument. Later refreshes then find no Symbol and queue nothing.
                    if (Symbol != null)
                    {
                        UnsubscribeFromPricing(Symbol);
                    }
                    selectedInstrument = null;
                    Symbol = null;
                    // A null quote zeroes the stored put and call prices and resets the Greek
                    // labels.
                    setQuoteProcess(null);
                    return;
                }
                // The old symbol's pricing is released before Symbol is replaced. Afterwards its
                // subscription key could no longer be rebuilt.
                UnsubscribeFromPricing(Symbol);
                if (Symbol != null &&
                    value != null
                    )
                {
                    // Removes the type 1 (underlying) listener on the old symbol. It is added
                    // again for the new symbol below, so the hedge leg has cash prices.
                    value.DataCache.QuoteController
                        .removeListener(
                            Symbol ,
                            this ,
                            1 ,
                            new object[0]
                        );
                }
                // With a null value Symbol stays null, so requestOptionCash only clears the chain
                // boxes and SubscribeToPricing queues nothing.
                selectedInstrument = value;
                if (selectedInstrument != null)
                {
                    Symbol = selectedInstrument.Name;
                }
                else
                {
                    Symbol = null;
                }
                // Chain mode rebuilds the expiries from the cache before the type 8 listener is
                // added. The first quotes then update existing strike levels instead of adding
                // them one by one.
                requestOptionCash(Symbol);
                SubscribeToPricing(Symbol);
                if (Symbol != null)
                {
                    // value is not null here, because Symbol is only set from a non-null
                    // selectedInstrument just above.
                    value.DataCache.QuoteController
                        .addListener(
                            Symbol ,
                            this ,
                            1 ,
                            new object[0]
                        );
                    if (selectedInstrument != null &&
                        selectedInstrument.LastQuote != null
                        )
                    {
                        cashAsk =
                            selectedInstrument.LastQuote.Ask;
                        cashBid =
                            selectedInstrument.LastQuote.Bid;
                    }
                    else
                    {
                        cashAsk = 0;
                        cashBid = 0;
                    }
                }
                // In chain mode this shows the quote already stored on the selected strike for the
                // selected type. With no strike selected, qm stays null and the prices are zeroed.
                StrikeLevel strikeLevel =
                    (StrikeLevel) 
                        strikePriceCombobox.SelectedItem;
                Quote4Message qm = null;
                if (strikeLevel != null &&
                    typeConbobox.SelectedItem != null
                    )
                {
                    qm = strikeLevel.GetQuote((OptionKind) 
                        ((OptionDescriptionItem) typeConbobox
                            .SelectedItem).OptionCode
                    );
                }
                setQuoteProcess(
                    qm
                );
                // UpdatePrices resets the strike numerics and the amount limits for the new
                // instrument, so UpdateOptionInfo after it formats the labels with the new values.
                PopulateRoutes();
                UpdatePrices();
                UpdateOptionInfo();
                // The timer fires once after 700 ms, and Redraw then applies the queued day option
                // subscriptions.
                if (isDayOptionsUsed)
                {
                    m_updateTimer.Change(
                        700,
                        -1
                    );
                }
            }
        }

        /// <summary>
        /// Without an account, SubscribeToPricing and requestOptionCash do nothing. An instrument
        /// set before any account therefore has no option pricing until a later refresh.
        /// </summary>
        public Account SelectedAccount
        {
            set
            {
                // The base Account takes the account id, or null when the account is cleared.
                selectedAccount = value;
                Account = 
                    selectedAccount!=null?
                        selectedAccount.AccountId:
                        null;
            }
        }

        /// <summary>
        /// Put bid exposed as a property over putBidValue. putAsk, callBid and callAsk stay plain
        /// fields.
        /// </summary>
        public float putBid
        {
            get
            {
                return putBidValue;
            }
            set
            {
                putBidValue =
                    value;
            }
        }

        // Properties

        public ContractType ContractType
        {
            get
            {
                return contractType;
            }

            // Switching type shows the single or the combined group box, sets which call inputs
            // are editable, pairs the call side with the put side and fills the help text.
            set
            {
                // A single strike set before switching to a combined type is carried over to the
                // put strike once the new layout is applied.
                decimal price =
                    new decimal(0);
                // Only a change out of Single captures the strike. Staying in Single or moving
                // between combined types keeps price at 0, and a captured strike of 0 is not
                // carried over.
                if (ContractType.Single ==
                        contractType &&
                    ContractType.Single != 
                        value
                    )
                {
                    price =
                        strikePriceNumeric.Value;
                }
                // Assigned before the switch, so handlers fired by the control changes below
                // already see the new type. putStrikePriceNumeric_ValueChanged for risk reversal
                // is one such handler.
                contractType =
                    value;
                switch (
                    contractType
                )
                {
                    case ContractType.Single :
                        {
                            // The hedge panels sit inside combineOptionPanel, so hiding that group
                            // box hides them too.
                            singleOptionPanel.Visible = true;
                            combineOptionPanel.Visible =
                                false;
                            infoCaption.Text =
                                "";
                            infoText.Text =
                                "";
                            putOperationComboBox.Visible =
                                true;
                            callOperationComboBox.Visible =
                                false;
                            valueLabel.Visible =
                                true;
                            putQuoteLabel.Visible = true;
                            callQuoteLabel.Visible = true;
                            ShowHelp(
                                false
                            );
                            optionTipLabel.Visible =
                                false;
                            collapserButton.Visible =
                                false;
                            break;
                        }

                    case ContractType.Straddle :
                        {
                            // A straddle shares one strike and one expiry. The call inputs are
                            // disabled and the call strike is copied from the put strike, and
                            // putStrikePriceNumeric_ValueChanged keeps copying it afterwards.
                            singleOptionPanel.Visible = false;
                            combineOptionPanel.Visible =
                                true;
                            hedgePanel.Visible = false;
                            hedgeOptionTypePanel.Visible =
                                false;
                            callExpDateCombobox.Enabled =
                                false;
                            callStrikePriceCombobox.Enabled =
                                false;
                            callExpirationDateTimePicker.Enabled =
                                false;
                            callStrikePriceNumeric.Enabled =
                                false;
                            // This write goes through callStrikePriceNumeric_ValueChanged, which
                            // sets rateStrikePrice to 0 under straddle and queues no combined
                            // subscription.
                            callStrikePriceNumeric.Value =
                                putStrikePriceNumeric.Value;
                            infoCaption.Text =
                                "Straddle:";
                            infoText.Text =
                                straddleDescription;
                            putOperationComboBox.Visible =
                                true;
                            callOperationComboBox.Visible =
                                true;
                            // Straddle and strangle trade both legs the same way.
                            callOperationComboBox.SelectedIndex =
                                putOperationComboBox
                                    .SelectedIndex;
                            valueLabel.Visible =
                                true;
                            putQuoteLabel.Visible = true;
                            callQuoteLabel.Visible = true;
                            optionTipLabel.Visible =
                                true;
                            collapserButton.Visible =
                                true;
                            break;
                        }

                    case ContractType.Strangle :
                        {
                            // A strangle lets the call strike differ but keeps one expiry. The
                            // call picker follows the put picker through
                            // putExpirationDateTimePicker_ValueChanged.
                            singleOptionPanel.Visible = false;
                            combineOptionPanel.Visible =
                                true;
                            hedgePanel.Visible = false;
                            hedgeOptionTypePanel.Visible =
                                false;
                            callExpDateCombobox.Enabled =
                                false;
                            callStrikePriceCombobox.Enabled =
                                true;
                            callExpirationDateTimePicker.Enabled =
                                false;
                            callStrikePriceNumeric.Enabled =
                                true;
                            infoCaption.Text =
                                "Strangle:";
                            infoText.Text =
                                strangleDescription;
                            putOperationComboBox.Visible =
                                true;
                            callOperationComboBox.Visible =
                                true;
                            callOperationComboBox.SelectedIndex =
                                putOperationComboBox
                                    .SelectedIndex;
                            valueLabel.Visible =
                                true;
                            putQuoteLabel.Visible = true;
                            callQuoteLabel.Visible = true;
                            optionTipLabel.Visible =
                                true;
                            collapserButton.Visible =
                                true;
                            break;
                        }

                    case ContractType.RiskReversal :
                        {
                            // A risk reversal keeps one expiry and an editable call strike held at
                            // or above the put strike.
                            singleOptionPanel.Visible = false;
                            combineOptionPanel.Visible =
                                true;
                            hedgePanel.Visible = false;
                            hedgeOptionTypePanel.Visible =
                                false;
                            callExpDateCombobox.Enabled =
                                false;
                            callStrikePriceCombobox.Enabled =
                                true;
                            callExpirationDateTimePicker.Enabled =
                                false;
                            callStrikePriceNumeric.Enabled =
                                true;
                            // Reapplies the put strike so the call strike and its minimum follow
                            // the risk reversal rule at once.
                            putStrikePriceNumeric_ValueChanged(
                                putStrikePriceNumeric,
                                null
                            );
                            infoCaption.Text =
                                "Risk Reversal";
                            infoText.Text =
                                riskReversalDescription;
                            putOperationComboBox.Visible =
                                true;
                            callOperationComboBox.Visible =
                                true;
                            // Risk reversal and hedge start with the call leg opposite to the put
                            // leg. Index 0 and 1 follow the order added in the constructor.
                            if (0 == 
                                    putOperationComboBox
                                        .SelectedIndex
                                )
                            {
                                callOperationComboBox.SelectedIndex =
                                    1;
                            }
                            else
                            {
                                callOperationComboBox.SelectedIndex =
                                    0;
                            }
                            valueLabel.Visible =
                                true;
                            putQuoteLabel.Visible = true;
                            callQuoteLabel.Visible = true;
                            optionTipLabel.Visible =
                                true;
                            collapserButton.Visible =
                                true;
                            break;
                        }

                    case ContractType.Hedge :
                        {
                            // In the designer layout, hedgePanel overlaps the call leg row and
                            // hedgeOptionTypePanel overlaps the put caption. Both are brought to
                            // front so they cover those controls.
                            singleOptionPanel.Visible = false;
                            combineOptionPanel.Visible =
                                true;
                            hedgePanel.Visible = true;
                            hedgePanel.BringToFront();
                            hedgeOptionTypePanel.Visible =
                                true;
                            hedgeOptionTypePanel
                                .BringToFront();
                            putOperationComboBox.Visible =
                                true;
                            callOperationComboBox.Visible =
                                true;
                            if (0 == 
                                    putOperationComboBox
                                        .SelectedIndex
                                )
                            {
                                callOperationComboBox.SelectedIndex =
                                    1;
                            }
                            else
                            {
                                callOperationComboBox.SelectedIndex =
                                    0;
                            }
                            valueLabel.Visible =
                                true;
                            putQuoteLabel.Visible = true;
                            callQuoteLabel.Visible = true;
                            // Help is hidden only for hedge and single. The other types show the
                            // tip label and collapser, so the user can open it.
                            ShowHelp(
                                false
                            );
                            optionTipLabel.Visible =
                                false;
                            collapserButton.Visible =
                                false;
                            break;
                        }
                }
                // Only risk reversal keeps a floor on the call strike. Other types drop it so the
                // call strike can be copied freely.
                if (contractType !=
                    ContractType.RiskReversal
                    )
                {
                    callStrikePriceNumeric.Minimum =
                        new decimal(
                            0
                        );
                }
                // Reset after the switch. In risk reversal, the next put strike change then places
                // the call strike on the put strike until the user moves the call strike.
                rateStrikePrice =
                    new decimal(0);
                if (price !=
                    new decimal(0)
                    )
                {
                    // Writing the put strike lets putStrikePriceNumeric_ValueChanged copy or
                    // offset the call strike for the new type and refresh the subscription.
                    putStrikePriceNumeric.Value =
                        price;
                }
            }
        }

        // Public Methods

        public void Localize()
        {
            // Captions come from Resources by key. optSymbolLabel is emptied here and refilled by
            // UpdateOptionInfo.
            accountLabel.Text =
                Resources.getResource(
                    "Account"
                );
            routeLabel.Text =
                Resources.getResource(
                    "Route"
                );
            optSymbolLabel.Text =
                "";
            nameExpDateLabel.Text =
                Resources.getResource(
                    "Exp date"
                ) + ":";
            nameStrikePriceLabel.Text =
                Resources.getResource(
                    "Strike price"
                ) + ":";
            submitButton.Text =
                Resources.getResource(
                    "Submit"
                );
            clxButton.Text =
                Resources.getResource(
                    "Cxl"
                );
        }

        /// <summary>
        /// Chain mode test used by newQuote. It is true only when a type, a strike and an expiry
        /// are selected, the quote's PutCall equals the type code, and both the StrikeLevel and the
        /// ExpirationDate report a match.
        /// </summary>
        private bool IsSelectedQuote(
            Quote4Message quote
            )
        {
            StrikeLevel strikeLevel =
                (StrikeLevel) strikePriceCombobox.SelectedItem;
            ExpirationDate expirationDate =
                (ExpirationDate) expDatesCombobox.SelectedItem;
            if (typeConbobox.SelectedItem != null)
            {
                OptionKind kind =
                    (OptionKind) 
                        ((OptionDescriptionItem) typeConbobox.SelectedItem)
                            .OptionCode;
                // OptionCode is cast to OptionKind and back to int, so PutCall is compared with
                // the raw code: 1 for the put entry and 0 for the call entry.
                return (int) kind == quote.PutCall &&
                    strikeLevel != null &&
                    expirationDate != null &&
                    strikeLevel.Matches(quote) &&
                    expirationDate.Matches(quote);
            }
            return false;
        }

        /// <summary>
        /// Rebuilds the accounts and the two type boxes and chooses which set of strike and expiry
        /// inputs is visible. The constructor and UpdateLots call it.
        /// </summary>
        public void Reinitialize()
        {
            PopulateAccounts();
            // Put (code 1) is index 0 and call (code 0) is index 1, so index 0 makes put the
            // default. SetOptionSymbol searches these entries by code, not by index.
            typeConbobox.Items.Clear();
            typeConbobox.Items.AddRange(
                new object[2]
                {
                    new OptionDescriptionItem(1),
                    new OptionDescriptionItem(0)
                }
            );
            typeConbobox.SelectedIndex = 0;
            hedgeOptionType.Items.Clear();
            hedgeOptionType.Items.AddRange(
                new object[2]
                {
                    new OptionDescriptionItem(1),
                    new OptionDescriptionItem(0)
                }
            );
            hedgeOptionType.SelectedIndex = 0;
            // Read again on each call, so UpdateLots also switches between the two modes if the
            // setting changed.
            isDayOptionsUsed =
                Const.isDayOptionsUsed();
            if (isDayOptionsUsed)
            {
                // Both input sets sit at the same positions in the designer layout, so exactly one
                // of them is visible: numerics and pickers in day mode, combo boxes otherwise.
                strikePriceCombobox.Visible =
                    false;
                expDatesCombobox.Visible =
                    false;
                putStrikePriceCombobox.Visible =
                    false;
                putExpDateCombobox.Visible =
                    false;
                callStrikePriceCombobox.Visible =
                    false;
                callExpDateCombobox.Visible =
                    false;
                strikePriceNumeric.Visible =
                    true;
                expiryDateDateTimePicker.Visible =
                    true;
                putExpirationDateTimePicker.Visible =
                    true;
                callExpirationDateTimePicker.Visible =
                    true;
                putStrikePriceNumeric.Visible = true;
                callStrikePriceNumeric.Visible =
                    true;
                // Day option expiries run from tomorrow at midnight to one year ahead.
                DateTime a =
                    DateTime.Now;
                a = a.AddDays(1);
                // Example: a run at 10:30 on a Monday gives a MinDate of Tuesday 00:00.
                a = new DateTime(
                    a.Year,
                    a.Month,
                    a.Day
                );
                expiryDateDateTimePicker.MinDate =
                    a;
                putExpirationDateTimePicker.MinDate =
                    a;
                callExpirationDateTimePicker.MinDate =
                    a;
                // Unlike MinDate, the maximum keeps the current time of day. Example: one year
                // ahead falling on a Sunday moves back two days to the Friday.
                DateTime dateTime1 =
                    DateTime.Now.AddYears(
                        1
                    );
                // The latest expiry is moved back from a weekend to the Friday before.
                if (dateTime1.DayOfWeek ==
                        DayOfWeek.Saturday
                    )
                {
                    dateTime1 = dateTime1.AddDays(
                        -1
                    );
                }
                else  if (dateTime1.DayOfWeek == 
                        DayOfWeek.Sunday
                    )
                {
                    dateTime1 = dateTime1.AddDays(
                        -2
                    );
                }
                expiryDateDateTimePicker.MaxDate =
                    dateTime1;
                putExpirationDateTimePicker.MaxDate =
                    dateTime1;
                callExpirationDateTimePicker.MaxDate =
                    dateTime1;
            }
            else
            {
                strikePriceCombobox.Visible =
                    true;
                expDatesCombobox.Visible =
                    true;
                putStrikePriceCombobox.Visible =
                    true;
                putExpDateCombobox.Visible =
                    true;
                callStrikePriceCombobox.Visible =
                    true;
                callExpDateCombobox.Visible =
                    true;
                strikePriceNumeric.Visible =
                    false;
                expiryDateDateTimePicker.Visible =
                    false;
                putExpirationDateTimePicker.Visible =
                    false;
                callExpirationDateTimePicker.Visible =
                    false;
                putStrikePriceNumeric.Visible = false;
                callStrikePriceNumeric.Visible =
                    false;
            }
        }

        /// <summary>
        /// Acts only in day mode, where it fills the strike, expiry and type inputs from the given
        /// option values. In chain mode it does nothing.
        /// </summary>
        public void SetOptionSymbol(
            float limitPrice ,
            float price ,
            int year ,
            int month ,
            int day ,
            int putCall
            )
        {
            if (isDayOptionsUsed)
            {
                // The strike goes into the single numeric and, for combined types, into the put
                // numeric, whose handler then updates the call strike.
                Utils.SetNumericValue(
                    strikePriceNumeric ,
                    (decimal) price
                );
                if (contractType !=
                    ContractType.Single
                    )
                {
                    Utils.SetNumericValue(
                        putStrikePriceNumeric ,
                        (decimal) price
                    );
                }
                // A day of 0 asks Const.getExpDay for the expiry day, and 1 is used when that
                // still returns 0. A month of 0 becomes January, so the DateTime below can be
                // built.
                if (day == 0)
                {
                    day =
                        Const.getExpDay(
                            year ,
                            month ,
                            day
                        );
                    if (day == 0)
                    {
                        day = 1;
                    }
                }
                if (month == 0)
                {
                    month = 1;
                }
                // new DateTime throws ArgumentOutOfRangeException for a year below 1, a month
                // above 12 or a day past the month's end. Such input stops here, after the strikes
                // are written but before the expiry or type changes.
                DateTime a =
                    new DateTime(
                        year,
                        month,
                        day
                    );
                // Dates outside the picker range fall back to MinDate. This applies to dates past
                // MaxDate too.
                if (a < 
                    expiryDateDateTimePicker.MinDate
                    )
                {
                    expiryDateDateTimePicker.Value =
                        expiryDateDateTimePicker.MinDate;
                }
                else if (a >
                        expiryDateDateTimePicker.MaxDate
                		)
                {
                    expiryDateDateTimePicker.Value =
                        expiryDateDateTimePicker.MinDate;
                }
                else
                {
                    expiryDateDateTimePicker.Value =
                        a;
                }
                // Writing the put picker goes through putExpirationDateTimePicker_ValueChanged,
                // which copies the date to the call picker and back into expiryDateDateTimePicker.
                if (contractType !=
                    ContractType.Single
                    )
                {
                    putExpirationDateTimePicker.Value =
                        expiryDateDateTimePicker.Value;
                }
                // Selects the type entry whose code matches putCall. When none matches, the
                // selection is left unchanged.
                for (
                    int i = 0;
                    i < 
                        typeConbobox.Items.Count;
                    i++
                    )
                {
                    if (((OptionDescriptionItem) 
                            typeConbobox.Items[i]).OptionCode
                        == putCall
                        )
                    {
                        // Changing the selection goes through typeConbobox_SelectedIndexChanged,
                        // which in day mode refreshes the subscription for the new type.
                        typeConbobox.SelectedIndex = i;
                    }
                }
            }
        }

        /// <summary>
        /// Resolves the name through the application-wide instrument cache and passes the result,
        /// null included, to the SelectedInstrument setter.
        /// </summary>
        public override void SetSymbol(
            String symbol
            )
        {
            SelectedInstrument =
                BaseApplication.App.MultiDataCache
                    .getInstrumentByName(symbol);
        }

        /// <summary>
        /// Reports a default size of width 0 and height 135.
        /// </summary>
        public override Size GetDefaultHeight()
        {
            return new Size(
                0,
                135
            );
        }

        /// <summary>
        /// Fills the base order fields for the first leg and lets PrepareData build the order. For
        /// combined types it edits the confirmation text, then sends the order. The second leg is
        /// written into the same fields and sent only when the first submit returns true.
        /// </summary>
        public override void SubmitOrder()
        {
            // The put operation box gives the first leg's side for every type, single and hedge
            // included.
            Amount =
                (double)numberContrNumeric.Value;
            Operation =
                Const.getBuySell(
                    putOperationComboBox.SelectedItem.ToString()
                );
            // A range of −1 is passed with order type 10031 for every leg.
            Range = -1;
            // The account comes from the usersLookup selection text, not from selectedAccount, so
            // several selected accounts are passed on together.
            Account =
                usersLookup.SelectedItems;
            // The lookup returns a comma list, and the trailing comma is removed.
            if (Account != null)
            {
                Account = Account.TrimEnd(
                    ','
                );
            }
            MultyAccount =
                Account;
            // Every leg is a market order on the route selected in routesLookup. Price below is
            // still filled from the stored bid or ask.
            Route =
                routesLookup.SelectedItems;
            OrderType =
                Const.VALUE_MARKET;
            // Day mode reads numerics and pickers: the single controls for single and the put
            // controls for combined types. Chain mode reads the matching combo boxes.
            if (isDayOptionsUsed)
            {
                if (contractType !=
                    ContractType.Single
                    )
                {
                    StrikePrice =
                        (double)
                            putStrikePriceNumeric.Value;
                }
                else
                {
                    StrikePrice =
                        (double) 
                            strikePriceNumeric.Value;
                }
                DateTime dateTime1 =
                    expiryDateDateTimePicker.Value;
                if (contractType !=
                    ContractType.Single
                    )
                {
                    dateTime1 =
                        putExpirationDateTimePicker.Value;
                }
                ExpYear =
                    dateTime1.Year;
                ExpMonth =
                    dateTime1.Month;
                ExpDay =
                    dateTime1.Day;
            }
            else
            {
                // An empty strike combo gives a strike of 0, and an empty expiry combo gives year,
                // month and day of 0.
                if (contractType !=
                    ContractType.Single
                    )
                {
                    StrikePrice = putStrikePriceCombobox.SelectedItem!=null?
                        ((StrikeLevel) 
                            putStrikePriceCombobox.SelectedItem)
                            .GetStrikePrice():0d;
                }
                else
                {
                    StrikePrice = strikePriceCombobox.SelectedItem != null ?
                        ((StrikeLevel) 
                            strikePriceCombobox
                                .SelectedItem)
                                    .GetStrikePrice() : 0d;
                }
                ExpirationDate combo =
                    (ExpirationDate) 
                        expDatesCombobox.SelectedItem;
                if (contractType !=
                    ContractType.Single
                    )
                {
                    combo =
                        (ExpirationDate) 
                            putExpDateCombobox
                                .SelectedItem;
                }
                if (combo != null)
                {
                    ExpMonth =
                        combo.GetMonth();
                    ExpYear =
                        combo.GetYear();
                    ExpDay =
                        combo.GetDay();
                }
                else
                {
                    ExpMonth =
                        0;
                    ExpYear =
                        0;
                    ExpDay =
                        0;
                }
            }
            // Code 10000 buys at the ask. Anything else sells at the bid. A call first leg uses
            // the call prices, otherwise the put prices are used.
            bool firstLegCall =
                (contractType == ContractType.Hedge &&
                    ((OptionDescriptionItem) hedgeOptionType.SelectedItem).OptionCode == 0) ||
                (contractType == ContractType.Single &&
                    typeConbobox.SelectedItem != null &&
                    ((OptionDescriptionItem) typeConbobox.SelectedItem).OptionCode == 0);
            if (Operation == Const.VALUE_BUY)
            {
                Price =
                    (double)
                        (firstLegCall ? callAsk : putAsk);
            }
            else
            {
                Price =
                    (double)
                        (firstLegCall ? callBid : putBid);
            }
            // Combined types other than hedge always send the put first (CondType 1). Hedge and
            // single send the code of their selected type, and single with no type selected sends
            // 0.
            if (contractType==ContractType.Hedge)
            {
                CondType =
                    ((OptionDescriptionItem) 
                        hedgeOptionType.SelectedItem)
                            .OptionCode;
            }
            else if (contractType !=
                ContractType.Single
                )
            {
                CondType =
                    1;
            }
            else if (typeConbobox.SelectedItem != null)
            {
                CondType =
                    ((OptionDescriptionItem) 
                        typeConbobox.SelectedItem)
                            .OptionCode;
            }
            else
            {
                CondType =
                    0;
            }
            // All first-leg fields must be set before this call. ConfirmMessage is read only after
            // it.
            PrepareData(
                null ,
                sessionSettings
            );
            // For combined orders the confirmation text from PrepareData is split after the first
            // ']' so the second leg can be inserted. Example: "Buy [Put ...] rest" becomes "Buy
            // [Put ...]" + leg + " rest".
            if (ContractType.Single !=
                    ContractType &&
                !String.IsNullOrEmpty(ConfirmMessage)
                )
            {
                // Without a ']', IndexOf returns −1. szF is then empty, szC holds the whole text,
                // and the second leg text is placed in front of it.
                string szF = 
                    ConfirmMessage.Substring(
                        0,
                        ConfirmMessage.IndexOf(']') + 1
                    );
                string szC =
                    ConfirmMessage.Substring(
                        ConfirmMessage.IndexOf(']') + 1
                    );
                // The call leg text takes its strike from callStrikePriceNumeric and its expiry
                // from the first leg's ExpDay, ExpMonth and ExpYear. A day of 0 is left out.
                // Example: strike 1.25 is shown as 1.2500.
                string G =
                    "\nand [Call Strike: " +
                        callStrikePriceNumeric.Value
                            .ToString(
                                "N4"
                            ) +
                        " Expiration Date: " + 
                        (ExpDay > 0 ?
                            " " + ExpDay + " " :
                            "") + Const.getMonthName(ExpMonth)
                        + " " + ExpYear +
                        "]]";
                if (ContractType.Hedge ==
                        contractType
                   )
                {
                    // For hedge, the inserted text names the underlying side from the call box,
                    // the hedge amount and the symbol, without strike or expiry.
                    G = "\nand  " +
                        callOperationComboBox.SelectedItem.ToString() + 
                        " " + hedgeAmountNumeric.Value + 
                        " " + Symbol;
                }
                ConfirmMessage = 
                    szF + G + szC;
            }
            // The second leg is sent only after the first is accepted.
            bool result =
                base.SubmitOrder(
                    (object)null
                );
            // When the base submit returns false nothing else is sent, so a second leg never goes
            // out without the first.
            if (!result)
            {
                return;
            }
            if (ContractType.Single !=
                    contractType
                )
            {
                // The hedge leg is a plain order in the underlying, so expiry and strike are
                // zeroed. The hedge amount and the call box side are used instead.
                if (ContractType.Hedge ==
                        contractType
                    )
                {
                    ExpYear =
                        0;
                    ExpMonth =
                        0;
                    ExpDay =
                        0;
                    StrikePrice =
                        0;
                    Amount =
                        (double)
                            hedgeAmountNumeric.Value;
                    // The underlying side comes from the call box.
                    // putOperationComboBox_SelectedIndexChanged has paired it with the option side
                    // according to the hedge type.
                    Operation =
                        Const.getBuySell(
                            callOperationComboBox
                                .SelectedItem
                                .ToString()
                        );
                    // The underlying leg is priced from the stored cash ask for a buy and the cash
                    // bid for a sell.
                    Price =
                        (double)
                            (Operation == Const.VALUE_BUY ? cashAsk : cashBid);
                    PrepareData(
                        null ,
                        sessionSettings
                    );
                    // Unlike the first leg, both second legs use the base overload taking true.
                    // This path returns so that the call leg code below is skipped.
                    base.SubmitOrder(
                        true
                    );
                    return;
                }
                // For straddle and strangle, Operation still holds the put side, so both legs
                // trade the same way.
                Amount =
                    (double)
                        numberContrNumeric.Value;
                Account =
                    usersLookup.SelectedItems;
                // The risk reversal call leg takes the opposite side of the put leg.
                if (ContractType.
                        RiskReversal ==
                    contractType
                    )
                {
                    if (Operation ==
                            Const.VALUE_BUY
                        )
                    {
                        Operation =
                            Const.VALUE_SELL;
                    }
                    else
                    {
                        Operation =
                            Const.VALUE_BUY;
                    }
                }
                // The call leg takes its strike and expiry from the call inputs. For straddle,
                // strangle and risk reversal the call picker is disabled and follows the put
                // picker.
                if (isDayOptionsUsed)
                {
                    StrikePrice =
                        (double)
                            callStrikePriceNumeric.Value;
                    DateTime a =
                        callExpirationDateTimePicker.Value;
                    ExpYear =
                        a.Year;
                    ExpMonth =
                        a.Month;
                    ExpDay =
                        a.Day;
                }
                else
                {
                    StrikePrice = callStrikePriceCombobox.SelectedItem!=null?
                        ((StrikeLevel) 
                            callStrikePriceCombobox.SelectedItem)
                                .GetStrikePrice():0d;
                    if (callExpDateCombobox
                            .SelectedItem != 
                        null
                        )
                    {
                        ExpirationDate dtCB=
                            ((ExpirationDate) 
                                callExpDateCombobox
                                    .SelectedItem);
                        ExpMonth =
                            dtCB.GetMonth();
                        ExpYear =
                            dtCB.GetYear();
                        ExpDay =
                            dtCB.GetDay();
                    }
                    else
                    {
                        ExpMonth =
                            0;
                        ExpYear =
                            0;
                        ExpDay =
                            0;
                    }
                }
                // The call leg is priced from callAsk when buying and from callBid when selling.
                if (Operation ==
                        Const.VALUE_BUY
                    )
                {
                    Price =
                        (double)
                            callAsk;
                }
                else
                {
                    Price =
                        (double)
                            callBid;
                }
                // CondType 0 marks the second leg as a call. The first combined leg was sent with
                // 1.
                CondType =
                    0;
                PrepareData(
                    null ,
                    sessionSettings
                );
                base.SubmitOrder(
                    true
                );
            }
        }

        /// <summary>
        /// Has no body, so a block request leaves this panel's controls as they are.
        /// </summary>
        public override void BlockControls(
            bool block
            )
        {
        }

        /// <summary>
        /// Chain mode only. It reads the option cash table for symbol through the selected
        /// account's quote controller and rebuilds the expiry list. A missing symbol, account or
        /// cache entry leaves the lists empty.
        /// </summary>
        private void requestOptionCash(
            String symbol
            )
        {
            // Day options get their strikes from the numerics and use no chain cache.
            if (isDayOptionsUsed)
            {
                return;
            }
            Hashtable cash =
                null;
            if (symbol != null &&
                selectedAccount != null
                )
            {
                OptionCashItem cashItem =
                    selectedAccount.DataCache.QuoteController
                        .GetOptionCash(symbol);
                if (cashItem != null)
                {
                    cash = cashItem.GetCash();
                }
            }
            FillExpirationDates(cash);
        }

        /// <summary>
        /// Turns the cash table into ExpirationDate objects holding StrikeLevel entries. The table
        /// is keyed by packed expiry date and holds a table of OptionChainRing per expiry. The
        /// expiries are then listed in sorted order and the first is selected.
        /// </summary>
        private void FillExpirationDates(
            Hashtable cash
            )
        {
            // Clearing comes before the null check, so a symbol without a chain never shows the
            // previous symbol's expiries.
            strikePriceCombobox.Items.Clear();
            expDatesCombobox.Items.Clear();
            ExpiryDateTransformer.Clear();
            if (cash == null)
            {
                return;
            }
            ArrayList dates =
                new ArrayList();
            foreach (DictionaryEntry entry in cash)
            {
                int key =
                    (int) entry.Key;
                Hashtable chains =
                    (Hashtable) entry.Value;
                // The cache key packs a date as yyyymmdd, matching GetKey(month, year, day).
                // Example: 20240315 gives year 2024, month 3, day 15.
                int day =
                    key % 10000 % 100;
                int month =
                    key % 10000 / 100;
                int year =
                    key / 10000;
                // Each dictionary key carries the expiry, and each ring inside carries a strike
                // with its put and call quotes.
                ExpirationDate expirationDate =
                    new ExpirationDate(
                        year ,
                        month ,
                        day ,
                        selectedAccount != null ?
                            selectedAccount.DataCache :
                            null
                    );
                foreach (OptionChainRing ring in chains.Values)
                {
                    StrikeLevel strikeLevel =
                        new StrikeLevel(
                            ring.StrikePrice ,
                            selectedAccount != null ?
                                selectedAccount.DataCache :
                                null ,
                            null
                        );
                    // A ring may lack either side, and only the sides present are attached to the
                    // level.
                    if (ring.OptionPut != null)
                    {
                        strikeLevel.SetPutQuote(
                            ring.OptionPut
                        );
                    }
                    if (ring.OptionCall != null)
                    {
                        strikeLevel.SetCallQuote(
                            ring.OptionCall
                        );
                    }
                    strikeLevel.SetSymbol(Symbol);
                    // Strike levels are keyed by GetKey(float). Two rings whose strikes agree to
                    // four decimals share one entry, and the later ring wins.
                    expirationDate.GetStrikeLevels()
                        [GetKey(strikeLevel.GetStrikePrice())] =
                            strikeLevel;
                }
                dates.Add(expirationDate);
                ExpiryDateTransformer[GetKey(month, year, day)] =
                    expirationDate;
            }
            if (dates.Count > 0)
            {
                // ArrayList.Sort orders the dates through ExpirationDate's own comparison, so the
                // combo box order and the default first entry follow it.
                dates.Sort();
                foreach (object date in dates)
                {
                    expDatesCombobox.Items.Add(date);
                }
                expDatesCombobox.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Needs both an account and an instrument. Otherwise the route list keeps its previous
        /// contents.
        /// </summary>
        public void PopulateRoutes()
        {
            if (selectedAccount == null ||
                selectedInstrument == null
                )
            {
                return;
            }
            ArrayList arrayList =
                selectedInstrument.DataCache
                    .RoutesCollection;
            // Route names are taken in collection order from the instrument's data cache and
            // copied into an array for AddItemsWithClear, with Utils.defPlacementRoute passed as
            // the default.
            List<string> routes = 
                new List<string>();
            foreach (Route route in arrayList)
            {
                routes.Add(
                    route.Name
                );
            }
            // go over routes
            string[] mIO = new string[routes.Count];
            for (int i = 0; i < routes.Count; i++)
            {
                mIO[i] = routes[i];
            }
            routesLookup.AddItemsWithClear(
                mIO ,
                true ,
                Utils.defPlacementRoute
            );
            // The route selector is shown only when there is more than one route.
            if (mIO.Length > 1)
            {
                routesLookup.Visible = true;
                routeLabel.Visible =
                    true;
            }
            else
            {
                routesLookup.Visible = false;
                routeLabel.Visible =
                    false;
            }
        }

        /// <summary>
        /// Fills usersLookup. Only with a single connection is the active user's account passed as
        /// the default selection. Otherwise none is passed.
        /// </summary>
        private void PopulateAccounts()
        {
            User user =
                null;
            Account account =
                null;
            if (multiDataCache.IsSingleConnection)
            {
                user =
                    multiDataCache.ActiveUser;
                if (user != null)
                {
                    account = user.Account;
                }
            }
            // Administrators can choose groups as well as accounts.
            String[] GT =
                multiDataCache.IsUserAdmin() ?
                    GetAccountsAndGroupsList() :
                    GetAccountsList();
            usersLookup.AddItemsWithClear(
                GT ,
                true ,
                (account != null)? account.ToString() : null
            );
        }

        /// <summary>
        /// Example: the put and call entries queued for one strike get keys that differ only in the
        /// final 1 or 0.
        /// </summary>
        private String BuildOptionKey(
            String symbol ,
            decimal strikePrice ,
            int optionType
            )
        {
            // The key uses the dts field, not the date argument, and the strike formatted to four
            // decimals. Callers must set dts before queueing so enable and disable map to the same
            // key.
            return QuoteCache.GetOptionKey(
                symbol ,
                8 ,
                new object[]
                {
                    99,
                    dts,
                    strikePrice.ToString("f4"),
                    optionType
                }
            );
        }

        private void QueueOptionSubscription(
            String symbol ,
            DateTime date ,
            decimal strikePrice ,
            bool enabled
            )
        {
            // Two entries, put (1) and call (0), are always queued for the same symbol, date and
            // strike. Both sides of a straddle or hedge leg then get quotes from one request.
            // Later calls for the same key overwrite earlier ones before Redraw runs.
            Dictionary<String, OptionSeries> target =
                updatingSubscriptions ?
                    pendingSubscriptions :
                    subscriptions;
            target[BuildOptionKey(symbol, strikePrice, 1)] =
                new OptionSeries(symbol, date, (double) strikePrice, 1, enabled);
            target[BuildOptionKey(symbol, strikePrice, 0)] =
                new OptionSeries(symbol, date, (double) strikePrice, 0, enabled);
        }

        /// <summary>
        /// Day mode only. It queues a disable for the combined call strike at dts. Before any
        /// combined subscribe, strikePriceCombined is 0, and Redraw ignores a disable for a key
        /// that was never live.
        /// </summary>
        private void UnsubscribeCombinedFromPricing(
            String symbol
            )
        {
            if (isDayOptionsUsed &&
                selectedAccount != null &&
                !String.IsNullOrEmpty(symbol)
                )
            {
                QueueOptionSubscription(
                    symbol ,
                    dts ,
                    strikePriceCombined ,
                    false
                );
            }
        }

        /// <summary>
        /// Day mode only. It records the call strike and the expiry, then queues put and call
        /// entries at the call strike, so strangle and risk reversal also get quotes for the call
        /// leg.
        /// </summary>
        private void SubscribeCombinedToPricing(
            String symbol
            )
        {
            // Marshals to the UI thread before reading control values. The re-invoke targets
            // SubscribeToPricing, not this method.
            if (strikePriceNumeric.InvokeRequired)
            {
                strikePriceNumeric.BeginInvoke(
                    new StringHandler(
                        SubscribeToPricing
                    ),
                    new object[1]
                    {
                        symbol
                    }
                );
                return;
            }
            if (isDayOptionsUsed)
            {
                // dts is the same field SubscribeToPricing sets, so whichever subscribe ran last
                // fixes the date that both unsubscribes use.
                optSymbol = symbol;
                if (selectedAccount != null &&
                    !String.IsNullOrEmpty(symbol)
                    )
                {
                    // dts and strikePriceSingle remember what was subscribed.
                    // UnsubscribeFromPricing uses them to disable exactly that series after the
                    // pickers change.
                    dts =
                        expiryDateDateTimePicker.Value;
                    strikePriceCombined =
                        callStrikePriceNumeric.Value;
                    type =
                        ((OptionDescriptionItem) 
                            typeConbobox.SelectedItem).OptionCode;
                    QueueOptionSubscription(
                        symbol ,
                        expiryDateDateTimePicker.Value ,
                        strikePriceCombined ,
                        true
                    );
                }
            }
        }

        /// <summary>
        /// Day mode queues a disable for the strike and date stored at the last subscribe. Chain
        /// mode removes the type 8 listener for the symbol.
        /// </summary>
        private void UnsubscribeFromPricing(
            String symbol
            )
        {
            if (isDayOptionsUsed)
            {
                if (selectedAccount != null &&
                    !String.IsNullOrEmpty(symbol)
                    )
                {
                    QueueOptionSubscription(
                        symbol ,
                        dts ,
                        strikePriceSingle ,
                        false
                    );
                }
            }
            else if (selectedAccount != null &&
                !String.IsNullOrEmpty(symbol)
                )
            {
                selectedAccount.DataCache.QuoteController
                    .removeListener(
                        symbol ,
                        this ,
                        8 ,
                        new object[0]
                    );
            }
        }

        /// <summary>
        /// Day mode stores the current strike and expiry and queues put and call entries for them.
        /// Chain mode adds the type 8 listener on the symbol.
        /// </summary>
        private void SubscribeToPricing(
            String symbol
            )
        {
            // Marshals to the UI thread, because the picker and numeric values below must be read
            // there.
            if (strikePriceNumeric.InvokeRequired)
            {
                strikePriceNumeric.BeginInvoke(
                    new StringHandler(
                        SubscribeToPricing
                    ),
                    new object[1]
                    {
                        symbol
                    }
                );
                return;
            }
            if (isDayOptionsUsed)
            {
                optSymbol = symbol;
                if (selectedAccount != null &&
                    !String.IsNullOrEmpty(symbol)
                    )
                {
                    dts =
                        expiryDateDateTimePicker.Value;
                    // Combined types subscribe at the put strike. Single replaces it with its own
                    // numeric.
                    strikePriceSingle =
                        putStrikePriceNumeric.Value;
                    if (contractType ==
                        ContractType.Single
                        )
                    {
                        strikePriceSingle =
                            strikePriceNumeric.Value;
                    }
                    // This cast relies on Reinitialize having selected a type in typeConbobox.
                    type =
                        ((OptionDescriptionItem) 
                            typeConbobox.SelectedItem).OptionCode;
                    QueueOptionSubscription(
                        symbol ,
                        expiryDateDateTimePicker.Value ,
                        strikePriceSingle ,
                        true
                    );
                }
            }
            else if (selectedAccount != null &&
                !String.IsNullOrEmpty(symbol)
                )
            {
                selectedAccount.DataCache.QuoteController
                    .addListener(
                        symbol ,
                        this ,
                        8 ,
                        new object[0]
                    );
            }
        }

        /// <summary>
        /// Called by m_updateTimer on a thread-pool thread after the 700 ms delay. It turns the
        /// queued requests into SubscribeDayOption and UnsubscribeDayOption calls and then empties
        /// the queue.
        /// </summary>
        private void Redraw(
            object state
            )
        {
            // Exceptions are swallowed, for example when selectedAccount is null at tick time. The
            // finally block still clears the flag, so queueing does not stay diverted to
            // pendingSubscriptions.
            try
            {
                // Keys queued while Redraw was walking the subscription list are merged in here
                // before the next pass. A key already present only takes the enabled flag of the
                // pending entry, so an unsubscribe queued mid-pass still wins.
                if (pendingSubscriptions.Count > 0)
                {
                    foreach (KeyValuePair<String, OptionSeries> pending in pendingSubscriptions)
                    {
                        if (subscriptions.ContainsKey(pending.Key))
                        {
                            subscriptions[pending.Key].IsEnabled =
                                pending.Value.IsEnabled;
                        }
                        else
                        {
                            subscriptions.Add(
                                pending.Key ,
                                pending.Value
                            );
                        }
                    }
                }
                // Emptied right after the merge, so a pending entry is applied once and not merged
                // again on the next run.
                pendingSubscriptions.Clear();
                // While this flag is set, QueueOptionSubscription writes to pendingSubscriptions
                // instead of subscriptions. This keeps the dictionary from changing while the
                // foreach below enumerates it.
                updatingSubscriptions = true;
                // Example trace. An enabled key with no record is subscribed and recorded as live.
                // A later disabled entry for it unsubscribes and flags the record off. Enabling it
                // again subscribes once more and flags it on.
                foreach (KeyValuePair<String, OptionSeries> entry in subscriptions)
                {
                    OptionSeries series =
                        entry.Value;
                    // A series is sent to SubscribeDayOption only when daySubscriptions has no
                    // enabled entry for the key. daySubscriptions is the record of what is live,
                    // so repeated enable requests do not subscribe twice.
                    if (series.IsEnabled &&
                        (!daySubscriptions.ContainsKey(entry.Key) ||
                            !daySubscriptions[entry.Key].IsEnabled)
                        )
                    {
                        ((QuoteCache) selectedAccount.DataCache.QuoteController)
                            .SubscribeDayOption(
                                this ,
                                series.Symbol ,
                                series.Date ,
                                series.StrikePrice ,
                                series.OptionType
                            );
                        if (daySubscriptions.ContainsKey(entry.Key))
                        {
                            daySubscriptions[entry.Key].IsEnabled =
                                true;
                        }
                        else
                        {
                            // The record is a separate OptionSeries marked enabled, so clearing
                            // subscriptions afterwards does not touch it.
                            daySubscriptions[entry.Key] =
                                new OptionSeries(
                                    series.Symbol ,
                                    series.Date ,
                                    (double) series.StrikePrice ,
                                    series.OptionType ,
                                    true
                                );
                        }
                    }
                    // UnsubscribeDayOption is sent only for a key that daySubscriptions shows as
                    // live. Disable requests for series never subscribed are ignored.
                    if (!series.IsEnabled &&
                        daySubscriptions.ContainsKey(entry.Key) &&
                        daySubscriptions[entry.Key].IsEnabled
                        )
                    {
                        ((QuoteCache) selectedAccount.DataCache.QuoteController)
                            .UnsubscribeDayOption(
                                this ,
                                series.Symbol ,
                                series.Date ,
                                series.StrikePrice ,
                                series.OptionType
                            );
                        daySubscriptions[entry.Key].IsEnabled =
                            false;
                    }
                }
                // Requests are consumed once per timer tick. Anything still wanted must be queued
                // again by the next Subscribe call.
                subscriptions.Clear();
                // Cleared here on the normal path and again in finally on the exception path.
                updatingSubscriptions = false;
            }
            catch
            {
            }
            finally
            {
                updatingSubscriptions = false;
            }
        }

        /// <summary>
        /// Day mode only. It asks the quote cache for the last quote of the series now entered and
        /// passes each one found to newQuote, so known prices show at once without waiting for
        /// Redraw.
        /// </summary>
        public void SetLastOption()
        {
            if (isDayOptionsUsed &&
                selectedAccount != null &&
                 !String.IsNullOrEmpty(
                    Symbol
                )
                )
            {
                // All three branches take the expiry from expiryDateDateTimePicker. Single uses
                // the single strike and type, and hedge uses the put strike and the hedge type.
                if (contractType ==
                    ContractType.Single)
                {
                    Quote4Message q4m =
                        ((QuoteCache) selectedInstrument
                            .DataCache.QuoteController)
                                .GetLastOption(
                                    Symbol ,
                                    expiryDateDateTimePicker.Value.Month ,
                                    expiryDateDateTimePicker.Value.Year ,
                                    expiryDateDateTimePicker.Value.Day ,
                                    (float) strikePriceNumeric.Value ,
                		        	((OptionDescriptionItem) typeConbobox
                                        .SelectedItem)
                                        .OptionCode
                                );
                    if (q4m != null)
                    {
                        newQuote(
                            q4m
                        );
                    }
                }
                else  if (
                        contractType ==
                            ContractType.Hedge
                    )
                {
                    Quote4Message q4m2 =
                        ((QuoteCache) selectedInstrument
                            .DataCache
                                .QuoteController)
                                    .GetLastOption(
                                        Symbol ,
                                        expiryDateDateTimePicker.Value.Month ,
                                        expiryDateDateTimePicker.Value.Year , 
                                        expiryDateDateTimePicker.Value.Day , 
                                        (float) 
                                            putStrikePriceNumeric.Value , 
									    ((OptionDescriptionItem) 
                                            hedgeOptionType.SelectedItem)
                                                .OptionCode
                                        );
                    if (q4m2 != null)
                    {
                        newQuote(
                            q4m2
                        );
                    }
                }
                else
                {
                    // Straddle, strangle and risk reversal fetch the call (0) and the put (1) at
                    // the put strike. setQuoteProcess keeps the call only where it matches the
                    // strike it checks for that type.
                    Quote4Message q4m3 =
                        ((QuoteCache) selectedInstrument
                            .DataCache.QuoteController)
                                .GetLastOption(
                                    Symbol ,
                                    expiryDateDateTimePicker.Value.Month ,
                                    expiryDateDateTimePicker.Value.Year , 
                                    expiryDateDateTimePicker.Value.Day , 
                                    (float) 
                                        putStrikePriceNumeric.Value , 
						            0
                                    );
                    if (q4m3 != null)
                    {
                        newQuote(q4m3);
                    }
                    q4m3 =
                        ((QuoteCache) selectedInstrument
                        .DataCache.QuoteController)
                            .GetLastOption(
                                Symbol ,
                                expiryDateDateTimePicker.Value.Month , 
                                expiryDateDateTimePicker.Value.Year , 
                                expiryDateDateTimePicker.Value.Day , 
                                (float) 
                                    putStrikePriceNumeric.Value , 
                                1
                                );
                    if (q4m3 != null)
                    {
                        newQuote(
                            q4m3
                        );
                    }
                }
            }
        }

        private void RefreshSubscription()
        {
            // Order matters. Unsubscribe uses the previously stored strike and date before
            // SubscribeToPricing overwrites them. Clearing the quote first keeps the old prices
            // from being shown for the new series.
            UnsubscribeFromPricing(Symbol);
            newQuote(null);
            // Runs between clearing and subscribing, so the cleared prices are refilled from the
            // cache for the new series.
            SetLastOption();
            SubscribeToPricing(Symbol);
            // Due time 700 ms and period −1 make Redraw run once. Quick successive changes reset
            // the delay, so only the last state is sent.
            m_updateTimer.Change(
                700,
                -1
            );
        }

        /// <summary>
        /// Used only for call strike changes in strangle and risk reversal. The put side keeps its
        /// own subscription through RefreshSubscription.
        /// </summary>
        private void RefreshCombinedSubscription()
        {
            UnsubscribeCombinedFromPricing(Symbol);
            SubscribeCombinedToPricing(Symbol);
            m_updateTimer.Change(
                700,
                -1
            );
        }

        public void newQuote(
            QuoteMessage message
            )
        {
            // The panel may receive quotes after its controls are disposed.
            if (putExpDateCombobox == null)
            {
                return;
            }
            // Quotes arrive on feed threads and are re-posted to the UI thread, because controls
            // and price fields are changed below.
            if (putExpDateCombobox.InvokeRequired)
            {
                putExpDateCombobox.BeginInvoke(
                    new NewQuoteHandler2(
                        newQuote
                    ),
                    new object[1]
                    {
                        message
                    }
                );
                return;
            }
            // Type 1 messages carry the underlying's bid and ask, used as the hedge leg price.
            // Type 8 carries option quotes. Any other type, or null, zeroes the option prices.
            if (message != null &&
                message.Type ==
                    1
                )
            {
                Quote1Message quote1Message =
                    ((Quote1Message) message);
                cashAsk =
                    quote1Message.Ask;
                cashBid =
                    quote1Message.Bid;
                return;
            }
            if (message != null &&
                    message.Type ==
                        8
                )
            {
                Quote4Message quote4Message =
                    ((Quote4Message) message);
                // Day mode passes every option quote to setQuoteProcess, which filters by strike.
                // Chain mode first files the quote in the chain and applies it only when it is the
                // selected series.
                if (isDayOptionsUsed)
                {
                    UpdateOption(
                        quote4Message
                    );
                }
                else
                {
                    if (selectedAccount != null)
                    {
                        UpdateOptionCash(
                            quote4Message
                        );
                    }
                    if (IsSelectedQuote(quote4Message))
                    {
                        setQuoteProcess(
                            quote4Message
                        );
                    }
                }
            }
            else
            {
                putBid =
                    0;
                putAsk =
                    0;
                callBid = 
                    0;
                callAsk =
                    0;
            }
            // Every option quote and every null or other message ends in a redraw. Type 1 messages
            // returned earlier, so new underlying prices show at the next redraw.
            UpdateOptionInfo();
        }

        private void UpdateOptionCash(
            Quote4Message quote
            )
        {
            int expiryKey =
                GetKey(
                    quote.ExpMonth ,
                    quote.ExpYear ,
                    quote.ExpDay
                );
            // A quote for an expiry or strike not yet listed adds it to the combo boxes. The lists
            // are re-sorted and the user's selection is kept.
            ExpirationDate expirationDate =
                ((ExpirationDate) ExpiryDateTransformer[expiryKey]);
            if (expirationDate == null)
            {
                expirationDate =
                    AddNewExpiryDate(
                        quote
                    );
            }
            string strikeKey =
                GetKey(quote.StrikePrice);
            StrikeLevel strikeLevel =
                ((StrikeLevel) 
                    expirationDate.GetStrikeLevels()
                        [strikeKey]);
            if (strikeLevel == null)
            {
                strikeLevel =
                    AddNewStrikeLevel(
                        quote ,
                        expirationDate
                    );
            }
            // The quote is attached as the put or the call of the level according to its PutCall
            // code.
            SetStrikeQuote(
                quote ,
                strikeLevel
            );
        }

        /// <summary>
        /// Day mode has no chain to update, so the quote goes straight to setQuoteProcess.
        /// </summary>
        private void UpdateOption(
            Quote4Message quote
            )
        {
            setQuoteProcess(quote);
        }

        private ExpirationDate AddNewExpiryDate(
            Quote4Message quote
            )
        {
            ExpirationDate expirationDate =
                new ExpirationDate(
                    quote.ExpYear ,
                    quote.ExpMonth ,
                    quote.ExpDay ,
                    selectedAccount != null ?
                        selectedAccount.DataCache :
                        null
                );
            ExpiryDateTransformer[GetKey(quote.ExpMonth, quote.ExpYear, quote.ExpDay)] =
                expirationDate;
            // The selection is saved before Items.Clear, because clearing drops it.
            object selected =
                expDatesCombobox.SelectedItem;
            // The combo box is rebuilt from a sorted copy so expiries stay in date order. The
            // previous selection is restored, or the first item is chosen when there was none.
            expDatesCombobox.Items.Add(expirationDate);
            ArrayList qlist =
                new ArrayList();
            foreach (
                object o in 
                    expDatesCombobox.Items
                )
            {
                qlist.Add(o);
            }
            qlist.Sort();
            expDatesCombobox.Items.Clear();
            foreach (
                object o in 
                    qlist
                )
            {
                expDatesCombobox.Items.Add(o);
            }
            if (selected != null)
            {
                expDatesCombobox.SelectedItem =
                    selected;
            }
            else
            {
                // With nothing selected, the first entry in sorted order is chosen, which may be
                // the expiry just added.
                expDatesCombobox.SelectedIndex =
                    0;
            }
            return expirationDate;
        }

        /// <summary>
        /// The caller adds a level only after the lookup for its key returned null. Hashtable.Add
        /// throws ArgumentException for a key already present.
        /// </summary>
        private StrikeLevel AddNewStrikeLevel(
            Quote4Message quote ,
            ExpirationDate expirationDate
            )
        {
            StrikeLevel strikeLevel =
                new StrikeLevel(
                    quote.StrikePrice ,
                    expirationDate.GetDataCache() ,
                    null
                );
            expirationDate.GetStrikeLevels().Add(
                GetKey(quote.StrikePrice) ,
                strikeLevel
            );
            // The strike combo box only lists strikes of the selected expiry. It is rebuilt only
            // when the new strike belongs to that expiry.
            if (expirationDate == 
                    expDatesCombobox.SelectedItem
                )
            {
                object selected = 
                    strikePriceCombobox.SelectedItem;
                ArrayList qlist =
                    new ArrayList();
                foreach (
                    object o in 
                        strikePriceCombobox.Items
                    )
                {
                    qlist.Add(o);
                }
                // The new level joins a copy of the listed strikes. The copy is sorted by
                // StrikeLevel's own comparison before the combo box is rebuilt.
                qlist.Add(strikeLevel);
                qlist.Sort();
                strikePriceCombobox.Items.Clear();
                foreach (
                    object o in 
                        qlist
                    )
                {
                    strikePriceCombobox
                        .Items.Add(o);
                }
                if (selected != null)
                {
                    strikePriceCombobox
                        .SelectedItem =
                            selected;
                }
                else
                {
                    strikePriceCombobox
                        .SelectedIndex =
                            0;
                }
            }
            return strikeLevel;
        }

        private void SetStrikeQuote(
            Quote4Message quote ,
            StrikeLevel strikeLevel
            )
        {
            // PutCall 1 is a put and 0 is a call. Any other value is ignored.
            if (quote.PutCall == 1)
            {
                strikeLevel.SetPutQuote(quote);
            }
            else if (quote.PutCall == 0)
            {
                strikeLevel.SetCallQuote(quote);
            }
        }

        // Protected Methods

        /// <summary>
        /// 保存正确的option价格
        /// united call and put 
        /// </summary>
        /// <param name="quote"></param>
        private void setQuoteProcess(
            Quote4Message quote
            )
        {
            if (quote != null)
            {
                OptionKind dt;
                // The contract type decides which entered strike each quote is compared with.
                // Single uses the single strike, straddle and hedge use the put strike for both
                // kinds, and strangle and risk reversal use the put strike for puts and the call
                // strike for calls.
                switch (contractType)
                {
                    case ContractType.Single :
                        {
                            float d =
                                quote.StrikePrice;
                            // Quotes are matched to the entered strike by comparing both values
                            // formatted to four decimals. float and decimal are never compared
                            // directly. Example: 1.25f and 1.2500m both give "1.2500".
                            if (d.ToString(
                                    "N4"
                                ) == strikePriceNumeric.Value
                                    .ToString(
                                        "N4"
                                        )
                                   )
                            {
                                // Single stores the quote by its own kind: code 1 as put and
                                // anything else as call. Both kinds at the entered strike are
                                // kept, while only the selected one is shown and priced.
                                if (quote.PutCall == 
                                        1
                                    )
                                {
                                    putBid = quote.Bid;
                                    putAsk = quote.Ask;
                                }
                                else
                                {
                                    callBid = quote.Bid;
                                    callAsk = quote.Ask;
                                }
                            }
                            break;
                        }

                      case ContractType.Straddle:
                      case ContractType.Hedge:
                        {
                            // Straddle and hedge compare both puts and calls with the put strike.
                            // In hedge, a call hedge type therefore takes its prices from the call
                            // fields at that strike.
                            float d =
                                quote.StrikePrice;
                            if (d.ToString(
                                    "N4"
                                ) ==
                                    putStrikePriceNumeric.Value
                                        .ToString(
                                            "N4"
                                        )
                                )
                            {
                                if (quote.PutCall ==
                                        1
                                    )
                                {
                                    putBid =
                                        quote.Bid;
                                    putAsk =
                                        quote.Ask;
                                }
                                else
                                {
                                    callBid =
                                        quote.Bid;
                                    callAsk =
                                        quote.Ask;
                                }
                            }
                            break;
                        }
                    case ContractType.Strangle:
                    case ContractType.RiskReversal:
                        {
                            // Strangle and risk reversal have separate strikes. Puts are checked
                            // against the put strike and calls against the call strike.
                            if (quote.PutCall == 
                                    1)
                            {
                                float d = 
                                    quote.StrikePrice;
                                if (d.ToString(
                                        "N4"
                                    ) ==
                                        putStrikePriceNumeric.Value
                                            .ToString(
                                                "N4"
                                            )
                                    )
                                {
                                    putBid = quote.Bid;
                                    putAsk = quote.Ask;
                                }
                            }
                            if (quote.PutCall ==
                                    0
                                )
                            {
                                float d = 
                                    quote.StrikePrice;
                                if (d.ToString("N4") ==
                                        callStrikePriceNumeric.Value.ToString(
                                            "N4")
                                    )
                                {
                                    callBid = quote.Bid;
                                    callAsk = quote.Ask;
                                }
                            }
                            break;
                        }
                }
                // dt selects the option kind whose quote drives the Greeks and the hedge amount.
                // For straddle, strangle and risk reversal it stays put.
                dt = OptionKind.Put;
                if (contractType ==
                    ContractType.Hedge
                    )
                {
                    dt =
                        (OptionKind) 
                            ((OptionDescriptionItem) 
                                hedgeOptionType.SelectedItem)
                                    .OptionCode;
                }
                else if (contractType ==
                    ContractType.Single
                    )
                {
                    dt =
                        (OptionKind) 
                            ((OptionDescriptionItem) 
                                typeConbobox.SelectedItem)
                                    .OptionCode;
                }
                // The Greeks and auto hedge amount come only from the option kind that drives the
                // order. That is the hedge type for hedge, the type box for single, and otherwise
                // the put.
                if (quote.PutCall == 
                        (int) dt
                    )
                {
                    // The Greeks are refreshed only for a quote at the entered strike: the single
                    // strike for single and the put strike otherwise.
                    if (quote.StrikePrice.ToString(
                            "N4"
                        ) ==
                            (contractType == ContractType.Single ? strikePriceNumeric : putStrikePriceNumeric).Value.ToString(
                                "N4"
                            )
                        )
                    {
                        deltaLabel.Text =
                            Utils.formatExchange(
                                quote.Delta
                            );
                        // Volatility is multiplied by 100 before formatting. Example: 0.125 is
                        // shown as 12.5 followed by "  %".
                        midVolLabel.Text =
                            Utils.MoneyFormat.FormatDouble(
                                    (double) (quote.Volatility * 100f)
                                ) +
                            "  %";
                        midVolSpot.Text =
                            Utils.formatExchange(
                                quote.MiddleSpot
                            );
                        gammaLabel.Text =
                            Utils.formatExchange(
                                quote.Gamma
                            );
                        thetaLabel.Text =
                            Utils.formatExchange(
                                quote.Theta
                            );
                        vegaLabel.Text =
                            Utils.formatExchange(
                                quote.Vega
                            );
                        // The hedge amount follows abs(delta × contracts) until the user edits it.
                        // Example: delta −0.4 and 10 contracts give 4.
                        // hedgeAmountNumeric_ValueChanged turns this off, and changes to strike,
                        // expiry, amount or hedge type turn it back on.
                        if (autoHedgeAmount)
                        {
                            decimal MR =
                                (decimal)
                                    Math.Abs(
                                        quote.Delta *
                                            (double)
                                                numberContrNumeric.Value
                                    );
                            // Setting the value here fires hedgeAmountNumeric_ValueChanged, which
                            // clears autoHedgeAmount. The flag is only set again by the next user
                            // change to strike, expiry, amount or hedge type.
                            Utils.SetNumericValue(
                                hedgeAmountNumeric ,
                                MR
                            );
                            // After the write, the value is rounded to the control's increment, as
                            // the strike numerics are in UpdatePrices.
                            hedgeAmountNumeric
                                .RoundToIncrement();
                        }
                    }
                }
            }
            else
            {
                // A null quote resets the prices to 0 and the Greek labels to fixed zero texts.
                putBid =
                    0;
                putAsk =
                    0;
                callBid =
                    0;
                callAsk =
                    0;
                deltaLabel.Text =
                    "0.0000";
                midVolLabel.Text =
                    "0%";
                midVolSpot.Text =
                    "0.0000";
                gammaLabel.Text =
                    "0.0000";
                thetaLabel.Text =
                    "0.0000";
                vegaLabel.Text =
                    "0.0000";
            }
        }

        /// <summary>
        /// Day mode sets up the three strike numerics from the instrument's strike increment and
        /// places them at the underlying bid. With no instrument they are reset instead. With an
        /// instrument, the contract and hedge amount numerics then get limits, step, precision and
        /// default from the data cache.
        /// </summary>
        public void UpdatePrices()
        {
            if (isDayOptionsUsed)
            {
                if (selectedInstrument !=
                    null
                    )
                {
                    int decimalPlaces =
                        Utils.GetDecimalPlaces(
                            (decimal) 
                                selectedInstrument
                                    .StrikeIncrement ,
                            6
                        );
                    // All three strike numerics share the increment, rounding step, CtrlInc,
                    // AltInc and decimal places computed here.
                    decimal strikeIncrement =
                        (decimal) 
                            selectedInstrument
                                .StrikeIncrement;
                    decimal ctrlIncrement = 
                        new decimal(0);
                    decimal altIncrement =
                        new decimal(0);
                    if (selectedInstrument != null)
                    {
                        // CtrlInc and AltInc are MinDelta times PriceIncCtrl and PriceIncAlt.
                        // Example: MinDelta 0.0001 and PriceIncCtrl 10 give a CtrlInc of 0.001.
                        ctrlIncrement = 
                            (decimal) selectedInstrument
                                .MinDelta *
                                selectedInstrument.
                                    getInstrumentTypeSttings()
                                    .PriceIncCtrl;
                        altIncrement = 
                            (decimal) selectedInstrument
                                .MinDelta *
                                selectedInstrument.
                                    getInstrumentTypeSttings()
                                    .PriceIncAlt;
                    }
                    // The strike numerics start at the underlying bid, rounded to the strike
                    // increment.
                    float price =
                        selectedInstrument != null && 
                            selectedInstrument.LastQuote != null ? 
                                selectedInstrument.LastQuote.Bid : 0;
                    updatingValues =
                        true;
                    strikePriceNumeric.Increment =
                        strikeIncrement;
                    strikePriceNumeric.RoundToValue =
                        strikeIncrement;
                    strikePriceNumeric.CtrlInc =
                        ctrlIncrement;
                    strikePriceNumeric.AltInc =
                        altIncrement;
                    strikePriceNumeric.DecimalPlaces =
                        decimalPlaces;
                    // The single, put and call strikes all start from the same bid, so combined
                    // types begin with equal strikes.
                    Utils.SetNumericValue(
                        strikePriceNumeric ,
                        (decimal) price
                    );
                    strikePriceNumeric
                        .RoundToIncrement();
                    putStrikePriceNumeric.Increment =
                        strikeIncrement;
                    putStrikePriceNumeric.RoundToValue =
                        strikeIncrement;
                    putStrikePriceNumeric.CtrlInc =
                        ctrlIncrement;
                    putStrikePriceNumeric.AltInc =
                        altIncrement;
                    putStrikePriceNumeric.DecimalPlaces =
                        decimalPlaces;
                    updatingValues =
                        true;
                    Utils.SetNumericValue(
                        putStrikePriceNumeric ,
                        (decimal) price
                    );
                    putStrikePriceNumeric
                        .RoundToIncrement();
                    callStrikePriceNumeric.Increment =
                        strikeIncrement;
                    callStrikePriceNumeric.RoundToValue =
                        strikeIncrement;
                    callStrikePriceNumeric.CtrlInc =
                        ctrlIncrement;
                    callStrikePriceNumeric.AltInc =
                        altIncrement;
                    callStrikePriceNumeric.DecimalPlaces =
                        decimalPlaces;
                    updatingValues =
                        true;
                    Utils.SetNumericValue(
                        callStrikePriceNumeric ,
                        (decimal) price
                    );
                    callStrikePriceNumeric
                        .RoundToIncrement();
                    updatingValues =
                        false;
                }
                else
                {
                    // With no instrument, all three strikes go to 0 with step 1 and one decimal
                    // place.
                    strikePriceNumeric.Value =
                        new decimal(0);
                    strikePriceNumeric.Increment =
                        new decimal(
                            1
                        );
                    strikePriceNumeric
                        .DecimalPlaces = 1;
                    Utils.SetNumericValue(
                        strikePriceNumeric ,
                        new decimal(
                            0
                        )
                    );
                    putStrikePriceNumeric.Value =
                        new decimal(
                            0
                        );
                    putStrikePriceNumeric.Increment =
                        new decimal(1);
                    putStrikePriceNumeric
                        .DecimalPlaces = 1;
                    Utils.SetNumericValue(
                        putStrikePriceNumeric ,
                        new decimal(0)
                    );
                    callStrikePriceNumeric.Value =
                        new decimal(
                            0
                        );
                    callStrikePriceNumeric.Increment =
                        new decimal(
                            1
                        );
                    callStrikePriceNumeric.DecimalPlaces = 1;
                    Utils.SetNumericValue(
                        callStrikePriceNumeric ,
                        new decimal(0)
                    );
                }
            }
            // Amount settings are looked up by the instrument's ToString text. The contract and
            // hedge numerics share them.
            if (selectedInstrument != null)
            {
                decimal lotSize =
                    (decimal) 
                        selectedInstrument.LotSizeOptions;
                string symbol =
                    selectedInstrument.ToString();
                decimal minAmount =
                    (decimal) 
                        selectedInstrument
                            .DataCache.
                            getMinAmount(
                                    symbol ,
                                    BaseApplication
                                        .App.Settings
                                );
                decimal maxAmount = 
                    (decimal) 
                        selectedInstrument
                            .DataCache.
                            getMaxAmount(
                                    symbol , 
                                    BaseApplication
                                        .App.Settings
                                );
                decimal amountIncrement =
                    (decimal) 
                        selectedInstrument
                            .DataCache
                            .getAmountIncrement(
                                symbol
                            );
                int amountPrecision =
                    selectedInstrument.
                    DataCache
                    .getAmountPrecision(
					    symbol, 
                        BaseApplication.App
                        .Settings
                        );
                decimal defaultAmount =
                    (decimal) 
                        selectedInstrument
                            .DataCache
                            .getDefaultAmount(
                                symbol
                            );
                decimal amountRoundTo =
                    selectedInstrument
                        .DataCache
                        .getAmountRoundTo(
                            symbol
                        );
                // Amount limits come in lots and are scaled by LotSizeOptions when units are
                // displayed. Example: a minimum of 1 with lot size 100 becomes 100.
                if (!BaseApplication.App
                        .Settings.ShowLots
                    )
                {
                    minAmount *= lotSize;
                    maxAmount *= lotSize;
                    amountIncrement *= lotSize;
                    defaultAmount *= lotSize;
                    amountRoundTo *= lotSize;
                }
                // The lot-scaled limits, step and rounding are applied before the default amount
                // is written.
                numberContrNumeric.DecimalPlaces =
                    amountPrecision;
                numberContrNumeric.Increment = 
                    amountIncrement;
                numberContrNumeric.Maximum = 
                    maxAmount;
                numberContrNumeric.Minimum = 
                    minAmount;
                numberContrNumeric.RoundToValue = 
                    amountRoundTo;
                Utils.SetNumericValue(
                    numberContrNumeric ,
                    defaultAmount
                );
                // The "lots" caption appears beside the value only when amounts are shown in lots.
                if (BaseApplication.App
                        .Settings.ShowLots
                    )
                {
                    numberContrNumeric.ValueDescription =
                        "lots";
                }
                else
                {
                    numberContrNumeric
                        .ValueDescription =
                        null;
                }
                hedgeAmountNumeric.DecimalPlaces =
                    amountPrecision;
                hedgeAmountNumeric.Increment =
                    amountIncrement;
                hedgeAmountNumeric.Maximum = 
                    maxAmount;
                hedgeAmountNumeric.Minimum = 
                    minAmount;
                hedgeAmountNumeric.RoundToValue = 
                    amountRoundTo;
                // The hedge amount starts at the default amount. While autoHedgeAmount is set, the
                // next quote that drives the Greeks replaces it.
                Utils.SetNumericValue(
                    hedgeAmountNumeric ,
                    defaultAmount
                );
                if (BaseApplication.App
                        .Settings.ShowLots
                    )
                {
                    hedgeAmountNumeric
                        .ValueDescription =
                        "lots";
                }
                else
                {
                    hedgeAmountNumeric
                        .ValueDescription =
                        null;
                }
            }
        }

        /// <summary>
        /// Redraws the description, the two leg price labels and the value label from the stored
        /// prices. It can be called from any thread and re-posts itself to the UI thread.
        /// </summary>
        private void UpdateOptionInfo()
        {
            if (typeConbobox != null &&
                typeConbobox.InvokeRequired
                )
            {
                typeConbobox.BeginInvoke(
                    new System.Threading.ThreadStart(
                        UpdateOptionInfo
                    )
                );
                return;
            }
            string text = "";
            if (selectedInstrument == null)
            {
                text = "";
            }
            else if (isDayOptionsUsed)
            {
                // The day mode description is "[", the type text, " Strike: ", the formatted
                // single strike, " Exp. Date: ", the day, the month abbreviation, the year and
                // "]". DateTime.Day is never 0, so the day part is always included.
                text += "[";
                text += typeConbobox.SelectedItem.ToString();
                DateTime expiry =
                    expiryDateDateTimePicker.Value;
                text = text + " Strike: " +
                    selectedInstrument.formatOptionPrice(
                        (float) strikePriceNumeric.Value
                    );
                text = text + " Exp. Date: " +
                    (expiry.Day > 0 ?
                        " " + expiry.Day + " " :
                        "") +
                    expiry.ToString("MMM") + " " +
                    expiry.Year + "]";
            }
            optSymbolLabel.Text = text;
            if (selectedInstrument == null)
            {
                valueLabel.Text = "";
                return;
            }
            // Each side is read from its operation box text. A buying side shows the bid and a
            // selling side the ask.
            bool putBuy =
                Const.getBuySell(putOperationComboBox.SelectedItem.ToString()) == Const.VALUE_BUY;
            bool callBuy =
                Const.getBuySell(callOperationComboBox.SelectedItem.ToString()) == Const.VALUE_BUY;
            if (putBuy)
            {
                putQuoteLabel.Text = selectedInstrument.formatPrice(putBid);
            }
            else
            {
                putQuoteLabel.Text = selectedInstrument.formatPrice(putAsk);
            }
            if (callBuy)
            {
                callQuoteLabel.Text = selectedInstrument.formatPrice(callBid);
            }
            else
            {
                callQuoteLabel.Text = selectedInstrument.formatPrice(callAsk);
            }
            // In hedge mode the upper label shows the chosen option kind, and the lower label
            // shows the underlying bid or ask for the hedge side.
            if (contractType == ContractType.Hedge)
            {
                // With a put hedge type the upper label shows put prices, and with a call hedge
                // type it shows call prices, both chosen by the put box side. The lower label
                // shows the underlying price chosen by the call box side.
                if (((OptionDescriptionItem) hedgeOptionType.SelectedItem).OptionCode == 1)
                {
                    putQuoteLabel.Text = selectedInstrument.formatPrice(
                        putBuy ? putBid : putAsk
                    );
                }
                else
                {
                    putQuoteLabel.Text = selectedInstrument.formatPrice(
                        putBuy ? callBid : callAsk
                    );
                }
                callQuoteLabel.Text = selectedInstrument.formatPrice(
                    callBuy ? cashBid : cashAsk
                );
            }
            // Formatting the value needs an account: the first of the selected accounts, else the
            // active user's account. With neither, the value label keeps its old text.
            double amount =
                (double) numberContrNumeric.Value;
            MultyAccount =
                usersLookup.SelectedItems;
            Account account =
                GetFirstAccount();
            if (account == null &&
                BaseApplication.App.MultiDataCache.ActiveUser != null
                )
            {
                account =
                    BaseApplication.App.MultiDataCache.ActiveUser.Account;
            }
            if (account == null)
            {
                return;
            }
            switch (contractType)
            {
                case ContractType.Single :
                    {
                        // Single copies the shown leg price and multiplies it by the contract
                        // count. Example: "1.25" and 10 contracts give 12.5. If the label text
                        // does not parse, the unmultiplied price text stays.
                        if (((OptionDescriptionItem) typeConbobox.SelectedItem).OptionCode == 1)
                        {
                            valueLabel.Text = putQuoteLabel.Text;
                        }
                        else
                        {
                            valueLabel.Text = callQuoteLabel.Text;
                        }
                        try
                        {
                            amount = double.Parse(valueLabel.Text) * amount;
                            valueLabel.Text = account.formatPrice(amount);
                        }
                        catch
                        {
                        }
                        break;
                    }

                case ContractType.Straddle :
                case ContractType.Strangle :
                    {
                        // Straddle and strangle add the prices of both legs. Example: put bid 1.2
                        // and call bid 0.8 with 10 contracts give 20.
                        if (putBuy)
                        {
                            valueLabel.Text =
                                account.formatPrice((putBid + callBid) * amount);
                        }
                        else
                        {
                            valueLabel.Text =
                                account.formatPrice((putAsk + callAsk) * amount);
                        }
                        break;
                    }

                case ContractType.RiskReversal :
                    {
                        // Buying a leg adds its bid and selling a leg subtracts its ask. Example:
                        // buying the put at bid 1.5 and selling the call at ask 0.5 give 1.0 per
                        // contract.
                        float total = 0f;
                        if (putBuy)
                        {
                            total += putBid;
                        }
                        else
                        {
                            total -= putAsk;
                        }
                        if (callBuy)
                        {
                            total += callBid;
                        }
                        else
                        {
                            total -= callAsk;
                        }
                        // total is multiplied by amount.
                        // Example: total 2 and amount 10 give 20.
                        total = (float) (total * amount);
                        valueLabel.Text = account.formatPrice((double) total);
                        break;
                    }

                case ContractType.Hedge :
                    {
                        // The option part uses the hedge type's bid or ask with the same sign rule
                        // as risk reversal, chosen by the put box side.
                        float total = 0f;
                        if (((OptionDescriptionItem) hedgeOptionType.SelectedItem).OptionCode == 1)
                        {
                            if (putBuy)
                            {
                                total += putBid;
                            }
                            else
                            {
                                total -= putAsk;
                            }
                        }
                        else if (putBuy)
                        {
                            total += callBid;
                        }
                        else
                        {
                            total -= callAsk;
                        }
                        valueLabel.Text = account.formatPrice((double) total);
                        // The option part is scaled by the contract count, then the hedge leg's
                        // margin is added. Example: option part 2 with 10 contracts and a buy
                        // hedge margin of 50 gives 70.
                        total = (float) (total * amount);
                        decimal hedgeAmount =
                            hedgeAmountNumeric.Value;
                        // Without lot display the hedge amount is in units. It is divided by the
                        // lot size before the margin call.
                        if (!sessionSettings.ShowLots)
                        {
                            // Example: a hedge of 500 units with a lot size of 100 is passed as 5.
                            hedgeAmount /=
                                (decimal) account.DataCache.getLotSize(
                                    Symbol ,
                                    (Hashtable) null
                                );
                        }
                        int hedgeOperation =
                            Const.getBuySell(callOperationComboBox.SelectedItem.ToString());
                        // The margin of the hedge leg alone comes from the data cache for the
                        // hedge symbol, amount and side.
                        float margin =
                            (float) account.DataCache.getTotalMargin(
                                account ,
                                true ,
                                Symbol ,
                                (float) hedgeAmount ,
                                hedgeOperation ,
                                Utils.showFullMarginInOE
                            );
                        // A sell hedge (10001) enters the value with negative margin.
                        if (hedgeOperation == Const.VALUE_SELL)
                        {
                            margin *= -1f;
                        }
                        total += margin;
                        valueLabel.Text = account.formatPrice((double) total);
                        break;
                    }

                default :
                    {
                        valueLabel.Text = "";
                        break;
                    }
            }
        }

        /// <summary>
        /// Rebuilds the inputs and the amount limits. UpdatePrices reads the lot display setting
        /// from the application settings.
        /// </summary>
        public override void UpdateLots(
            bool showLots
            )
        {
            Reinitialize();
            UpdatePrices();
        }

        // Private Methods

        public static int GetKey(
            int expMonth ,
            int expYear ,
            int expDay
            )
        {
            // Packs a date as yyyymmdd so it can key ExpiryDateTransformer. Example: month 3, year
            // 2024, day 15 give 20240315.
            return (
                expYear * 10000 +
                    expMonth * 100 +
                    expDay
            );
        }

        /// <summary>
        /// Example: 1.25f gives "1.2500". The "f4" format uses the current culture's decimal
        /// separator.
        /// </summary>
        public static string GetKey(
            float strikePrice
            )
        {
            // Strike keys use four decimals, so strikes that differ only past the fourth digit
            // share a level.
            return strikePrice.ToString("f4");
        }

        /// <summary>
        /// The single strike drives the single subscription, so each change re-queues it before the
        /// description is redrawn.
        /// </summary>
        private void strikePriceNumeric_ValueChanged(
            object sender ,
            EventArgs e
            )
        {
            RefreshSubscription();
            UpdateOptionInfo();
        }

        private void expiryDateDateTimePicker_ValueChanged(
            object sender ,
            EventArgs e
            )
        {
            // A new expiry lets the hedge amount follow delta again, and SetLastOption shows any
            // cached quote for the new date.
            autoHedgeAmount = true;
            SetLastOption();
            // updatingValues is set around the date correction. Setting Value here raises
            // ValueChanged again.
            updatingValues = true;
            DateTime dateTime1 =
                expiryDateDateTimePicker.Value;
            // A weekend pick moves to the following Monday. When Monday is past MaxDate the value
            // is set to MaxDate.
            if (expiryDateDateTimePicker.Value.DayOfWeek ==
                    DayOfWeek.Saturday
                )
            {
                dateTime1 = expiryDateDateTimePicker.Value.AddDays(
                    2
                );
            }
            else  if (expiryDateDateTimePicker.Value
                    .DayOfWeek == 
                        DayOfWeek.Sunday
                )
            {
                dateTime1 = expiryDateDateTimePicker
                    .Value.AddDays(
                        1
                    );
            }
            // A weekday inside the range is written back unchanged. Example: a Sunday pick becomes
            // the next day.
            if (dateTime1 >=
                    expiryDateDateTimePicker.MinDate
                &&
                    dateTime1 <=
                        expiryDateDateTimePicker.MaxDate
                )
            {
                // Writing a new date re-enters this handler, which then finds a weekday. Both
                // passes refresh the subscription, and the 700 ms timer folds them into one
                // Redraw.
                expiryDateDateTimePicker.Value =
                    dateTime1;
            }
            else if (dateTime1 >
                    expiryDateDateTimePicker.MaxDate
                )
            {
                expiryDateDateTimePicker.Value =
                    expiryDateDateTimePicker
                        .MaxDate;
            }
            updatingValues = false;
            RefreshSubscription();
            UpdateOptionInfo();
        }

        /// <summary>
        /// The selection text is resolved to an account for SelectedAccount, which sets Account to
        /// its id. Account is then overwritten with the raw selection text.
        /// </summary>
        private void usersLookup_SelectedItemsChange(
            String items
            )
        {
            SelectedAccount = 
                BaseApplication.App.MultiDataCache.GetAccountById(
                    items
                );
            Account =
                usersLookup.SelectedItems;
        }

        /// <summary>
        /// Day mode re-subscribes for the new type. Chain mode shows the quote the selected strike
        /// already holds for the new type, or zeros when there is none.
        /// </summary>
        private void typeConbobox_SelectedIndexChanged(
            object sender ,
            EventArgs e
            )
        {
            if (isDayOptionsUsed)
            {
                RefreshSubscription();
            }
            else
            {
                StrikeLevel strikeLevel =
                    (StrikeLevel) 
                        strikePriceCombobox.SelectedItem;
                Quote4Message q4m = null;
                if (strikeLevel != null &&
                    typeConbobox.SelectedItem != null
                    )
                {
                    q4m = strikeLevel.GetQuote((OptionKind) 
                        ((OptionDescriptionItem) typeConbobox
                            .SelectedItem).OptionCode);
                }
                setQuoteProcess(
                    q4m 
                );
            }
            UpdateOptionInfo();
        }

        private void putOperationComboBox_SelectedIndexChanged(
            object sender ,
            EventArgs e
            )
        {
            if (contractType ==
                ContractType.Hedge
                )
            {
                // In hedge mode a call option (code 0) takes the opposite underlying side from the
                // option side. A put takes the same side.
                if (((OptionDescriptionItem) 
                        hedgeOptionType.SelectedItem).OptionCode == 0)
                {
                    if (putOperationComboBox
                            .SelectedIndex ==
                        0
                        )
                    {
                        callOperationComboBox
                            .SelectedIndex = 
                                1;
                    }
                    else
                    {
                        callOperationComboBox
                            .SelectedIndex = 
                                0;
                    }
                }
                else
                {
                    callOperationComboBox.SelectedIndex =
                        putOperationComboBox.SelectedIndex;
                }
            }
            else if (contractType ==
                ContractType.RiskReversal
                )
            {
                if (putOperationComboBox.SelectedIndex ==
                        0
                    )
                {
                    callOperationComboBox.SelectedIndex =
                        1;
                }
                else
                {
                    callOperationComboBox.SelectedIndex =
                        0;
                }
            }
            else
            {
                // Single, straddle and strangle copy the put index to the call box. Example: a put
                // sell (index 1) gives a call sell (index 1).
                callOperationComboBox.SelectedIndex =
                    putOperationComboBox.SelectedIndex;
            }
            UpdateOptionInfo();
        }

        /// <summary>
        /// Has no body. The call side is changed only from code.
        /// </summary>
        private void callOperationComboBox_SelectedIndexChanged(
            object sender ,
            EventArgs e
            )
        {
        }

        /// <summary>
        /// The button only starts SubmitOrder, which reads all the fields.
        /// </summary>
        private void submitButton_Click(
            object sender ,
            EventArgs e
            )
        {
            SubmitOrder();
        }

        private void putStrikePriceNumeric_ValueChanged(
            object sender ,
            EventArgs e
            )
        {
            // A new put strike lets the next quote that drives the Greeks reset the hedge amount
            // from delta.
            autoHedgeAmount = true;
            if (contractType ==
                ContractType.Straddle
                )
            {
                // Straddle keeps the call strike equal to the put strike. This write goes through
                // callStrikePriceNumeric_ValueChanged, which keeps rateStrikePrice at 0.
                callStrikePriceNumeric.Value =
                    putStrikePriceNumeric.Value;
            }
            else  if (
                    contractType ==
                        ContractType.RiskReversal
                )
            {
                callStrikePriceNumeric.Minimum =
                    new decimal(
                        0
                    );
                // Risk reversal keeps the call strike at the put strike plus the last spread the
                // user set (rateStrikePrice). The minimum is dropped to zero first so the new
                // value is never clamped by the old floor. It is then raised to the put strike, so
                // the call strike cannot go below the put strike. Example: put 1.2000 and spread
                // 0.0050 give a call strike of 1.2050 and a minimum of 1.2000.
                callStrikePriceNumeric.Value =
                    putStrikePriceNumeric.Value +
                        rateStrikePrice;
                callStrikePriceNumeric.Minimum =
                    putStrikePriceNumeric.Value;
            }
			// Every type re-subscribes at the new put strike, because combined types use the put
			// strike in SubscribeToPricing.
			RefreshSubscription();
        }

        private void callStrikePriceNumeric_ValueChanged(
            object sender ,
            EventArgs e
            )
        {
            if (contractType ==
                ContractType.RiskReversal
                )
            {
                // The spread between the call strike and the put strike is stored only for risk
                // reversal. putStrikePriceNumeric_ValueChanged adds it back when the put strike
                // moves. Every other contract type resets it to zero, so switching types does not
                // carry an old offset.
                rateStrikePrice =
                    callStrikePriceNumeric.Value -
                        putStrikePriceNumeric.Value;
            }
            else
            {
                rateStrikePrice =
                    new decimal(
                        0
                    );
            }
            // Only strangle and risk reversal subscribe separately at the call strike. Straddle
            // reuses the pair queued at the put strike.
            if (contractType ==
                ContractType.Strangle ||
                    contractType ==
                        ContractType.RiskReversal
                )
            {
                RefreshCombinedSubscription();
            }
        }

        /// <summary>
        /// Moves a weekend pick to Monday and clamps it to MaxDate. It then pushes the date to the
        /// call picker for combined types and to the single picker, whose handler refreshes the
        /// subscription.
        /// </summary>
        private void putExpirationDateTimePicker_ValueChanged(
            object sender ,
            EventArgs e
            )
        {
            DateTime dateTime1 =
                putExpirationDateTimePicker.Value;
            if (putExpirationDateTimePicker.Value.DayOfWeek ==
                    DayOfWeek.Saturday
                )
            {
                dateTime1 = putExpirationDateTimePicker.Value.AddDays(
                    2
                );
            }
            else  if (putExpirationDateTimePicker.Value
                    .DayOfWeek == 
                        DayOfWeek.Sunday
                )
            {
                dateTime1 = 
                    putExpirationDateTimePicker.Value
                        .AddDays(1);
            }
            if (dateTime1 >= 
                    putExpirationDateTimePicker.MinDate
                &&
                    dateTime1 <=
                        putExpirationDateTimePicker.MaxDate
                )
            {
                putExpirationDateTimePicker.Value =
                    dateTime1;
            }
            else if ( dateTime1 >
                   putExpirationDateTimePicker.MaxDate
                 )
            {
                putExpirationDateTimePicker.Value = 
                    putExpirationDateTimePicker.MaxDate;
            }
            if (contractType !=
                ContractType.Single
                )
            {
                // This copy is the call picker's source of the expiry for straddle, strangle and
                // risk reversal, which disable it.
                callExpirationDateTimePicker.Value =
                    putExpirationDateTimePicker.Value;
            }
            // Combined pickers drive the single expiry picker too. Its ValueChanged refreshes the
            // subscription.
            expiryDateDateTimePicker.Value = 
                putExpirationDateTimePicker.Value;
        }

        /// <summary>
        /// Applies only the weekend and MaxDate correction. For straddle, strangle and risk
        /// reversal the call picker is disabled and set from the put picker.
        /// </summary>
        private void callExpirationDateTimePicker_ValueChanged(
            object sender ,
            EventArgs e
            )
        {
            DateTime dateTime1 =
                callExpirationDateTimePicker.Value;
            if (callExpirationDateTimePicker.Value.DayOfWeek ==
                    DayOfWeek.Saturday
                )
            {
                dateTime1 =
                    callExpirationDateTimePicker.Value.AddDays(2);
            }
            else  if (callExpirationDateTimePicker.Value
                    .DayOfWeek == 
                        DayOfWeek.Sunday
                )
            {
                dateTime1 =
                    callExpirationDateTimePicker.Value
                        .AddDays(1);
            }
            if (dateTime1 >=
                    callExpirationDateTimePicker.MinDate
                &&
                    dateTime1 <=
                        callExpirationDateTimePicker.MaxDate
                )
            {
                callExpirationDateTimePicker.Value =
                    dateTime1;
            }
            else  if (dateTime1 >
                   callExpirationDateTimePicker.MaxDate
                )
            {
                callExpirationDateTimePicker.Value = 
                    callExpirationDateTimePicker.MaxDate;
            }
        }

        /// <summary>
        /// Indexes 1 to 4 map to straddle, strangle, risk reversal and hedge in the order added in
        /// the constructor. Any other index gives single.
        /// </summary>
        private void singleStraddleCombobox_SelectedIndexChanged(
            object sender ,
            EventArgs e
            )
        {
            if (singleStraddleCombobox.SelectedIndex ==1)
            {
                ContractType =
                    ContractType.Straddle;
            }
            else if (singleStraddleCombobox.SelectedIndex ==
                    2
                )
            {
                ContractType =
                    ContractType.Strangle;
            }
            else if (singleStraddleCombobox.SelectedIndex ==
                    3)
            {
                ContractType =
                     ContractType.RiskReversal;
            }
            else  if (singleStraddleCombobox.SelectedIndex ==
                    4)
            {
                ContractType =
                    ContractType.Hedge;
            }
            else
            {
                ContractType =
                    ContractType.Single;
            }
            // The value label is recomputed, because its formula depends on the contract type.
            UpdateOptionInfo();
        }

        private void callStrikePriceCombobox_VisibleChanged(
            object sender ,
            EventArgs e
            )
        {
        }

        private void OptionPlusOrderEntryPanel_Load(
            object sender ,
            EventArgs e
            )
        {
        }

        private void numberContrNumeric_ValueChanged(
            object sender ,
            EventArgs e
            )
        {
            // A new contract count lets the hedge amount follow delta again. In hedge mode,
            // SetLastOption re-feeds the cached quote so the amount is recomputed at once.
            autoHedgeAmount = true;
            if (contractType ==
                ContractType.Hedge
                )
            {
                SetLastOption();
            }
            UpdateOptionInfo();
        }

        private void hedgeOptionType_SelectedIndexChanged(
            object sender ,
            EventArgs e
            )
        {
            // Re-runs the side pairing, because the hedge side depends on the option type.
            putOperationComboBox_SelectedIndexChanged(
                null ,
                null
            );
            // Switching the hedge type re-enables the delta-driven amount and fetches the cached
            // quote of the new kind.
            autoHedgeAmount = true;
            SetLastOption();
            UpdateOptionInfo();
        }

        /// <summary>
        /// Wired to both optionTipLabel and collapserButton, so either one toggles the help panel.
        /// </summary>
        private void optionTipLabel_Click(
            object sender ,
            EventArgs e
            )
        {
            ShowHelp(!helpVisible);
        }

		/// <summary>
		/// helpPanel overlaps optionTipLabel and collapserButton in the layout, so both are brought
		/// back to front to stay clickable.
		/// </summary>
		private void ShowHelp(
            bool show
            )
        {
            helpPanel.Visible = show;
            if (show)
            {
                helpPanel.BringToFront();
                optionTipLabel.BringToFront();
                collapserButton.BringToFront();
            }
            helpVisible = show;
        }

        private void hedgeAmountNumeric_ValueChanged(
            object sender ,
            EventArgs e
            )
        {
            // A manual edit stops the hedge amount from being overwritten by delta.
            autoHedgeAmount = false;
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components =
            null;
        private Label numbContractLabel;
        private Button clxButton;
        private Label routeLabel;
        /// <summary>
        /// Contract type selector. Its index order is fixed by the constructor and read by
        /// singleStraddleCombobox_SelectedIndexChanged.
        /// </summary>
        private ComboBox singleStraddleCombobox;
        private Button submitButton;
        private Label accountLabel;
        /// <summary>
        /// Contract count for the option legs. It is also the multiplier for the value label and
        /// the auto hedge amount.
        /// </summary>
        private PFNumeric numberContrNumeric;
        private GroupBox singleOptionPanel;
        private Label optSymbolLabel;
        private GroupBox combineOptionPanel;
        private ComboBox callExpDateCombobox;
        private Label putOptionLabel;
        private Label nameStrikePriceLabel;
        private ComboBox putExpDateCombobox;
        private Label nameExpDateLabel;
        private ComboBox putStrikePriceCombobox;
        private ComboBox callStrikePriceCombobox;
        private Label callOptionLabel;
        private Label typeLabel;
        private ComboBox typeConbobox;
        private Label strikePriceLabel;
        private Label expDateLabel;
        private ComboBox strikePriceCombobox;
        private DateTimePicker expiryDateDateTimePicker;
        private ComboBox expDatesCombobox;
        /// <summary>
        /// Single strike in day mode. setQuoteProcess also checks quotes for single against it.
        /// </summary>
        private PFNumeric strikePriceNumeric;
        private Lookup routesLookup;
        private Lookup usersLookup;
        private Label valueLabel;
        private PFNumeric callStrikePriceNumeric;
        private PFNumeric putStrikePriceNumeric;
        private DateTimePicker callExpirationDateTimePicker;
        private DateTimePicker putExpirationDateTimePicker;
        private Label infoText;
        private Label infoCaption;
        /// <summary>
        /// Side selector for the first leg of every type. Its handler derives the call box side
        /// from it.
        /// </summary>
        private ComboBox putOperationComboBox;
        private ComboBox callOperationComboBox;
        private Label putQuoteLabel;
        private Label callQuoteLabel;
        private Label label1;
        private Label label3;
        private Label label4;
        private Label label5;
        private Label label6;
        private Label label7;
        private Label deltaLabel;
        private Label thetaLabel;
        private Label gammaLabel;
        private Label vegaLabel;
        private Panel hedgePanel;
        private Label label8;
        /// <summary>
        /// Underlying amount of the hedge leg. It follows delta while autoHedgeAmount is set.
        /// </summary>
        private PFNumeric hedgeAmountNumeric;
        private Label label9;
        private Label label10;
        private Label label11;
        private Label midVolLabel;
        private Label midVolSpot;
        private Panel hedgeOptionTypePanel;
        private ComboBox hedgeOptionType;
        private Label label12;
        private Panel helpPanel;
        private Label optionTipLabel;
        private PictureBox collapserButton;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer components before the base class cleans up.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Designer layout. It creates the controls and wires the event handlers. The day option
        /// numerics and pickers, the combined group box, the help panel and the tip controls start
        /// hidden.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OptionPlusOrderEntryPanel));
            this.numbContractLabel = new System.Windows.Forms.Label();
            this.clxButton = new System.Windows.Forms.Button();
            this.routeLabel = new System.Windows.Forms.Label();
            this.singleStraddleCombobox = new System.Windows.Forms.ComboBox();
            this.submitButton = new System.Windows.Forms.Button();
            this.accountLabel = new System.Windows.Forms.Label();
            this.numberContrNumeric = new com.bravoro.zendetro.controls.element.PFNumeric();
            this.singleOptionPanel = new System.Windows.Forms.GroupBox();
            this.strikePriceNumeric = new com.bravoro.zendetro.controls.element.PFNumeric();
            this.strikePriceLabel = new System.Windows.Forms.Label();
            this.expDateLabel = new System.Windows.Forms.Label();
            this.strikePriceCombobox = new System.Windows.Forms.ComboBox();
            this.expiryDateDateTimePicker = new System.Windows.Forms.DateTimePicker();
            this.typeLabel = new System.Windows.Forms.Label();
            this.optSymbolLabel = new System.Windows.Forms.Label();
            this.expDatesCombobox = new System.Windows.Forms.ComboBox();
            this.typeConbobox = new System.Windows.Forms.ComboBox();
            this.combineOptionPanel = new System.Windows.Forms.GroupBox();
            this.hedgeOptionTypePanel = new System.Windows.Forms.Panel();
            this.hedgeOptionType = new System.Windows.Forms.ComboBox();
            this.label12 = new System.Windows.Forms.Label();
            this.hedgePanel = new System.Windows.Forms.Panel();
            this.label9 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.hedgeAmountNumeric = new com.bravoro.zendetro.controls.element.PFNumeric();
            this.callOptionLabel = new System.Windows.Forms.Label();
            this.callQuoteLabel = new System.Windows.Forms.Label();
            this.putOptionLabel = new System.Windows.Forms.Label();
            this.putQuoteLabel = new System.Windows.Forms.Label();
            this.nameStrikePriceLabel = new System.Windows.Forms.Label();
            this.nameExpDateLabel = new System.Windows.Forms.Label();
            this.putExpirationDateTimePicker = new System.Windows.Forms.DateTimePicker();
            this.callExpDateCombobox = new System.Windows.Forms.ComboBox();
            this.callStrikePriceNumeric = new com.bravoro.zendetro.controls.element.PFNumeric();
            this.putStrikePriceCombobox = new System.Windows.Forms.ComboBox();
            this.putStrikePriceNumeric = new com.bravoro.zendetro.controls.element.PFNumeric();
            this.callExpirationDateTimePicker = new System.Windows.Forms.DateTimePicker();
            this.putExpDateCombobox = new System.Windows.Forms.ComboBox();
            this.callStrikePriceCombobox = new System.Windows.Forms.ComboBox();
            this.routesLookup = new com.bravoro.zendetro.gui.element.Lookup();
            this.usersLookup = new com.bravoro.zendetro.gui.element.Lookup();
            this.valueLabel = new System.Windows.Forms.Label();
            this.infoText = new System.Windows.Forms.Label();
            this.infoCaption = new System.Windows.Forms.Label();
            this.putOperationComboBox = new System.Windows.Forms.ComboBox();
            this.callOperationComboBox = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.deltaLabel = new System.Windows.Forms.Label();
            this.thetaLabel = new System.Windows.Forms.Label();
            this.gammaLabel = new System.Windows.Forms.Label();
            this.vegaLabel = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.midVolLabel = new System.Windows.Forms.Label();
            this.midVolSpot = new System.Windows.Forms.Label();
            this.helpPanel = new System.Windows.Forms.Panel();
            this.optionTipLabel = new System.Windows.Forms.Label();
            this.collapserButton = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.numberContrNumeric)).BeginInit();
            this.singleOptionPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.strikePriceNumeric)).BeginInit();
            this.combineOptionPanel.SuspendLayout();
            this.hedgeOptionTypePanel.SuspendLayout();
            this.hedgePanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.hedgeAmountNumeric)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.callStrikePriceNumeric)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.putStrikePriceNumeric)).BeginInit();
            this.helpPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.collapserButton)).BeginInit();
            this.SuspendLayout();
            // 
            // numbContractLabel
            // 
            this.numbContractLabel.Location = new System.Drawing.Point(6, 29);
            this.numbContractLabel.Name = "numbContractLabel";
            this.numbContractLabel.Size = new System.Drawing.Size(89, 23);
            this.numbContractLabel.TabIndex = 35;
            this.numbContractLabel.Text = "#Contract";
            this.numbContractLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // clxButton
            // 
            this.clxButton.Location = new System.Drawing.Point(162, 203);
            this.clxButton.Name = "clxButton";
            this.clxButton.Size = new System.Drawing.Size(95, 23);
            this.clxButton.TabIndex = 44;
            this.clxButton.Text = "button1";
            this.clxButton.UseVisualStyleBackColor = true;
            // 
            // routeLabel
            // 
            this.routeLabel.Location = new System.Drawing.Point(297, 4);
            this.routeLabel.Name = "routeLabel";
            this.routeLabel.Size = new System.Drawing.Size(58, 23);
            this.routeLabel.TabIndex = 36;
            this.routeLabel.Text = "route";
            this.routeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // singleStraddleCombobox
            // 
            this.singleStraddleCombobox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.singleStraddleCombobox.FormattingEnabled = true;
            this.singleStraddleCombobox.Location = new System.Drawing.Point(103, 31);
            this.singleStraddleCombobox.Name = "singleStraddleCombobox";
            this.singleStraddleCombobox.Size = new System.Drawing.Size(104, 21);
            this.singleStraddleCombobox.TabIndex = 43;
            this.singleStraddleCombobox.SelectedIndexChanged += new System.EventHandler(this.singleStraddleCombobox_SelectedIndexChanged);
            // 
            // submitButton
            // 
            this.submitButton.BackColor = System.Drawing.Color.DarkGray;
            this.submitButton.Location = new System.Drawing.Point(9, 86);
            this.submitButton.Name = "submitButton";
            this.submitButton.Size = new System.Drawing.Size(86, 23);
            this.submitButton.TabIndex = 42;
            this.submitButton.Text = "button1";
            this.submitButton.UseVisualStyleBackColor = false;
            this.submitButton.Click += new System.EventHandler(this.submitButton_Click);
            // 
            // accountLabel
            // 
            this.accountLabel.Location = new System.Drawing.Point(9, 4);
            this.accountLabel.Name = "accountLabel";
            this.accountLabel.Size = new System.Drawing.Size(86, 23);
            this.accountLabel.TabIndex = 38;
            this.accountLabel.Text = "account";
            this.accountLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // numberContrNumeric
            // 
            this.numberContrNumeric.AltInc = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numberContrNumeric.CtrlInc = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numberContrNumeric.Location = new System.Drawing.Point(9, 62);
            this.numberContrNumeric.Name = "numberContrNumeric";
            this.numberContrNumeric.Size = new System.Drawing.Size(86, 20);
            this.numberContrNumeric.TabIndex = 40;
            this.numberContrNumeric.ThousandsSeparator = true;
            this.numberContrNumeric.ValueDescription = null;
            this.numberContrNumeric.ValueChanged += new System.EventHandler(this.numberContrNumeric_ValueChanged);
            // 
            // singleOptionPanel
            // 
            this.singleOptionPanel.Controls.Add(this.strikePriceNumeric);
            this.singleOptionPanel.Controls.Add(this.strikePriceLabel);
            this.singleOptionPanel.Controls.Add(this.expDateLabel);
            this.singleOptionPanel.Controls.Add(this.strikePriceCombobox);
            this.singleOptionPanel.Controls.Add(this.expiryDateDateTimePicker);
            this.singleOptionPanel.Controls.Add(this.typeLabel);
            this.singleOptionPanel.Controls.Add(this.optSymbolLabel);
            this.singleOptionPanel.Controls.Add(this.expDatesCombobox);
            this.singleOptionPanel.Controls.Add(this.typeConbobox);
            this.singleOptionPanel.Location = new System.Drawing.Point(222, 27);
            this.singleOptionPanel.Name = "singleOptionPanel";
            this.singleOptionPanel.Size = new System.Drawing.Size(450, 83);
            this.singleOptionPanel.TabIndex = 45;
            this.singleOptionPanel.TabStop = false;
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
            this.strikePriceNumeric.Location = new System.Drawing.Point(273, 54);
            this.strikePriceNumeric.Maximum = new decimal(new int[] {
            10000000,
            0,
            0,
            0});
            this.strikePriceNumeric.Name = "strikePriceNumeric";
            this.strikePriceNumeric.Size = new System.Drawing.Size(85, 20);
            this.strikePriceNumeric.TabIndex = 74;
            this.strikePriceNumeric.ThousandsSeparator = true;
            this.strikePriceNumeric.ValueDescription = null;
            this.strikePriceNumeric.Visible = false;
            this.strikePriceNumeric.ValueChanged += new System.EventHandler(this.strikePriceNumeric_ValueChanged);
            // 
            // strikePriceLabel
            // 
            this.strikePriceLabel.Location = new System.Drawing.Point(269, 36);
            this.strikePriceLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.strikePriceLabel.Name = "strikePriceLabel";
            this.strikePriceLabel.Size = new System.Drawing.Size(77, 14);
            this.strikePriceLabel.TabIndex = 75;
            this.strikePriceLabel.Text = "Strike price:";
            this.strikePriceLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // expDateLabel
            // 
            this.expDateLabel.Location = new System.Drawing.Point(117, 35);
            this.expDateLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.expDateLabel.Name = "expDateLabel";
            this.expDateLabel.Size = new System.Drawing.Size(77, 14);
            this.expDateLabel.TabIndex = 77;
            this.expDateLabel.Text = "Expiry Date:";
            this.expDateLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // strikePriceCombobox
            // 
            this.strikePriceCombobox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.strikePriceCombobox.ItemHeight = 13;
            this.strikePriceCombobox.Location = new System.Drawing.Point(272, 54);
            this.strikePriceCombobox.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.strikePriceCombobox.Name = "strikePriceCombobox";
            this.strikePriceCombobox.Size = new System.Drawing.Size(86, 21);
            this.strikePriceCombobox.TabIndex = 76;
            // 
            // expiryDateDateTimePicker
            // 
            this.expiryDateDateTimePicker.CustomFormat = "dd-MMM-yyyy";
            this.expiryDateDateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.expiryDateDateTimePicker.Location = new System.Drawing.Point(120, 54);
            this.expiryDateDateTimePicker.Name = "expiryDateDateTimePicker";
            this.expiryDateDateTimePicker.Size = new System.Drawing.Size(144, 20);
            this.expiryDateDateTimePicker.TabIndex = 78;
            this.expiryDateDateTimePicker.Visible = false;
            this.expiryDateDateTimePicker.ValueChanged += new System.EventHandler(this.expiryDateDateTimePicker_ValueChanged);
            // 
            // typeLabel
            // 
            this.typeLabel.Location = new System.Drawing.Point(5, 35);
            this.typeLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.typeLabel.Name = "typeLabel";
            this.typeLabel.Size = new System.Drawing.Size(77, 14);
            this.typeLabel.TabIndex = 25;
            this.typeLabel.Text = "Type";
            this.typeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // optSymbolLabel
            // 
            this.optSymbolLabel.AutoEllipsis = true;
            this.optSymbolLabel.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.optSymbolLabel.Location = new System.Drawing.Point(9, 14);
            this.optSymbolLabel.Name = "optSymbolLabel";
            this.optSymbolLabel.Size = new System.Drawing.Size(352, 17);
            this.optSymbolLabel.TabIndex = 6;
            this.optSymbolLabel.Text = "EUR/USD";
            this.optSymbolLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // expDatesCombobox
            // 
            this.expDatesCombobox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.expDatesCombobox.Location = new System.Drawing.Point(120, 54);
            this.expDatesCombobox.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.expDatesCombobox.Name = "expDatesCombobox";
            this.expDatesCombobox.Size = new System.Drawing.Size(144, 21);
            this.expDatesCombobox.TabIndex = 79;
            // 
            // typeConbobox
            // 
            this.typeConbobox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.typeConbobox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.typeConbobox.ItemHeight = 13;
            this.typeConbobox.Location = new System.Drawing.Point(8, 54);
            this.typeConbobox.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.typeConbobox.Name = "typeConbobox";
            this.typeConbobox.Size = new System.Drawing.Size(103, 21);
            this.typeConbobox.TabIndex = 26;
            this.typeConbobox.SelectedIndexChanged += new System.EventHandler(this.typeConbobox_SelectedIndexChanged);
            // 
            // combineOptionPanel
            // 
            this.combineOptionPanel.Controls.Add(this.hedgeOptionTypePanel);
            this.combineOptionPanel.Controls.Add(this.hedgePanel);
            this.combineOptionPanel.Controls.Add(this.callOptionLabel);
            this.combineOptionPanel.Controls.Add(this.callQuoteLabel);
            this.combineOptionPanel.Controls.Add(this.putOptionLabel);
            this.combineOptionPanel.Controls.Add(this.putQuoteLabel);
            this.combineOptionPanel.Controls.Add(this.nameStrikePriceLabel);
            this.combineOptionPanel.Controls.Add(this.nameExpDateLabel);
            this.combineOptionPanel.Controls.Add(this.putExpirationDateTimePicker);
            this.combineOptionPanel.Controls.Add(this.callExpDateCombobox);
            this.combineOptionPanel.Controls.Add(this.callStrikePriceNumeric);
            this.combineOptionPanel.Controls.Add(this.putStrikePriceCombobox);
            this.combineOptionPanel.Controls.Add(this.putStrikePriceNumeric);
            this.combineOptionPanel.Controls.Add(this.callExpirationDateTimePicker);
            this.combineOptionPanel.Controls.Add(this.putExpDateCombobox);
            this.combineOptionPanel.Controls.Add(this.callStrikePriceCombobox);
            this.combineOptionPanel.Location = new System.Drawing.Point(222, 28);
            this.combineOptionPanel.Name = "combineOptionPanel";
            this.combineOptionPanel.Size = new System.Drawing.Size(450, 83);
            this.combineOptionPanel.TabIndex = 46;
            this.combineOptionPanel.TabStop = false;
            this.combineOptionPanel.Visible = false;
            // 
            // hedgeOptionTypePanel
            // 
            this.hedgeOptionTypePanel.Controls.Add(this.hedgeOptionType);
            this.hedgeOptionTypePanel.Controls.Add(this.label12);
            this.hedgeOptionTypePanel.Location = new System.Drawing.Point(5, 10);
            this.hedgeOptionTypePanel.Name = "hedgeOptionTypePanel";
            this.hedgeOptionTypePanel.Size = new System.Drawing.Size(110, 44);
            this.hedgeOptionTypePanel.TabIndex = 100;
            // 
            // hedgeOptionType
            // 
            this.hedgeOptionType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.hedgeOptionType.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.hedgeOptionType.ItemHeight = 13;
            this.hedgeOptionType.Location = new System.Drawing.Point(1, 20);
            this.hedgeOptionType.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.hedgeOptionType.Name = "hedgeOptionType";
            this.hedgeOptionType.Size = new System.Drawing.Size(103, 21);
            this.hedgeOptionType.TabIndex = 27;
            this.hedgeOptionType.SelectedIndexChanged += new System.EventHandler(this.hedgeOptionType_SelectedIndexChanged);
            // 
            // label12
            // 
            this.label12.Location = new System.Drawing.Point(3, 0);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(71, 16);
            this.label12.TabIndex = 8;
            this.label12.Text = "Type:";
            this.label12.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // hedgePanel
            // 
            this.hedgePanel.Controls.Add(this.label9);
            this.hedgePanel.Controls.Add(this.label8);
            this.hedgePanel.Controls.Add(this.hedgeAmountNumeric);
            this.hedgePanel.Location = new System.Drawing.Point(6, 54);
            this.hedgePanel.Name = "hedgePanel";
            this.hedgePanel.Size = new System.Drawing.Size(355, 24);
            this.hedgePanel.TabIndex = 96;
            // 
            // label9
            // 
            this.label9.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.label9.Location = new System.Drawing.Point(0, 3);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(108, 19);
            this.label9.TabIndex = 85;
            this.label9.Text = "Hedge Option:";
            this.label9.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label8
            // 
            this.label8.Location = new System.Drawing.Point(172, 6);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(86, 16);
            this.label8.TabIndex = 84;
            this.label8.Text = "Amount:";
            this.label8.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // hedgeAmountNumeric
            // 
            this.hedgeAmountNumeric.AltInc = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.hedgeAmountNumeric.CtrlInc = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.hedgeAmountNumeric.Location = new System.Drawing.Point(267, 2);
            this.hedgeAmountNumeric.Maximum = new decimal(new int[] {
            10000000,
            0,
            0,
            0});
            this.hedgeAmountNumeric.Name = "hedgeAmountNumeric";
            this.hedgeAmountNumeric.Size = new System.Drawing.Size(85, 20);
            this.hedgeAmountNumeric.TabIndex = 83;
            this.hedgeAmountNumeric.ThousandsSeparator = true;
            this.hedgeAmountNumeric.ValueDescription = null;
            this.hedgeAmountNumeric.ValueChanged += new System.EventHandler(this.hedgeAmountNumeric_ValueChanged);
            // 
            // callOptionLabel
            // 
            this.callOptionLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.callOptionLabel.Location = new System.Drawing.Point(6, 54);
            this.callOptionLabel.Name = "callOptionLabel";
            this.callOptionLabel.Size = new System.Drawing.Size(114, 23);
            this.callOptionLabel.TabIndex = 3;
            this.callOptionLabel.Text = "optCall";
            this.callOptionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // callQuoteLabel
            // 
            this.callQuoteLabel.BackColor = System.Drawing.Color.Transparent;
            this.callQuoteLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.callQuoteLabel.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.callQuoteLabel.ForeColor = System.Drawing.Color.Black;
            this.callQuoteLabel.Location = new System.Drawing.Point(370, 58);
            this.callQuoteLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.callQuoteLabel.Name = "callQuotelabel";
            this.callQuoteLabel.Size = new System.Drawing.Size(66, 16);
            this.callQuoteLabel.TabIndex = 87;
            this.callQuoteLabel.Text = "46.45";
            this.callQuoteLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // putOptionLabel
            // 
            this.putOptionLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.putOptionLabel.Location = new System.Drawing.Point(6, 29);
            this.putOptionLabel.Name = "putOptionLabel";
            this.putOptionLabel.Size = new System.Drawing.Size(108, 23);
            this.putOptionLabel.TabIndex = 0;
            this.putOptionLabel.Text = "optPut";
            this.putOptionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // putQuoteLabel
            // 
            this.putQuoteLabel.BackColor = System.Drawing.Color.Transparent;
            this.putQuoteLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.putQuoteLabel.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.putQuoteLabel.ForeColor = System.Drawing.Color.Black;
            this.putQuoteLabel.Location = new System.Drawing.Point(370, 31);
            this.putQuoteLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.putQuoteLabel.Name = "putQuoteLabel";
            this.putQuoteLabel.Size = new System.Drawing.Size(66, 16);
            this.putQuoteLabel.TabIndex = 86;
            this.putQuoteLabel.Text = "125.15";
            this.putQuoteLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // nameStrikePriceLabel
            // 
            this.nameStrikePriceLabel.Location = new System.Drawing.Point(270, 10);
            this.nameStrikePriceLabel.Name = "nameStrikePriceLabel";
            this.nameStrikePriceLabel.Size = new System.Drawing.Size(86, 16);
            this.nameStrikePriceLabel.TabIndex = 8;
            this.nameStrikePriceLabel.Text = "Strike price:";
            this.nameStrikePriceLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // nameExpDateLabel
            // 
            this.nameExpDateLabel.Location = new System.Drawing.Point(117, 10);
            this.nameExpDateLabel.Name = "nameExpDateLabel";
            this.nameExpDateLabel.Size = new System.Drawing.Size(86, 16);
            this.nameExpDateLabel.TabIndex = 7;
            this.nameExpDateLabel.Text = "Expiry Date:";
            this.nameExpDateLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // putExpirationDateTimePicker
            // 
            this.putExpirationDateTimePicker.CustomFormat = "dd-MMM-yyyy";
            this.putExpirationDateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.putExpirationDateTimePicker.Location = new System.Drawing.Point(120, 29);
            this.putExpirationDateTimePicker.Name = "putExpirationDateTimePicker";
            this.putExpirationDateTimePicker.Size = new System.Drawing.Size(144, 20);
            this.putExpirationDateTimePicker.TabIndex = 79;
            this.putExpirationDateTimePicker.Visible = false;
            this.putExpirationDateTimePicker.ValueChanged += new System.EventHandler(this.putExpirationDateTimePicker_ValueChanged);
            // 
            // callExpDateCombobox
            // 
            this.callExpDateCombobox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.callExpDateCombobox.FormattingEnabled = true;
            this.callExpDateCombobox.Location = new System.Drawing.Point(120, 29);
            this.callExpDateCombobox.Name = "callExpDateCombobox";
            this.callExpDateCombobox.Size = new System.Drawing.Size(144, 21);
            this.callExpDateCombobox.TabIndex = 4;
            // 
            // callStrikePriceNumeric
            // 
            this.callStrikePriceNumeric.AltInc = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.callStrikePriceNumeric.CtrlInc = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.callStrikePriceNumeric.Location = new System.Drawing.Point(273, 55);
            this.callStrikePriceNumeric.Maximum = new decimal(new int[] {
            10000000,
            0,
            0,
            0});
            this.callStrikePriceNumeric.Name = "callStrikePriceNumeric";
            this.callStrikePriceNumeric.Size = new System.Drawing.Size(85, 20);
            this.callStrikePriceNumeric.TabIndex = 82;
            this.callStrikePriceNumeric.ThousandsSeparator = true;
            this.callStrikePriceNumeric.ValueDescription = null;
            this.callStrikePriceNumeric.Visible = false;
            this.callStrikePriceNumeric.ValueChanged += new System.EventHandler(this.callStrikePriceNumeric_ValueChanged);
            // 
            // putStrikePriceCombobox
            // 
            this.putStrikePriceCombobox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.putStrikePriceCombobox.FormattingEnabled = true;
            this.putStrikePriceCombobox.Location = new System.Drawing.Point(273, 29);
            this.putStrikePriceCombobox.Name = "putStrikePriceCombobox";
            this.putStrikePriceCombobox.Size = new System.Drawing.Size(86, 21);
            this.putStrikePriceCombobox.TabIndex = 2;
            // 
            // putStrikePriceNumeric
            // 
            this.putStrikePriceNumeric.AltInc = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.putStrikePriceNumeric.CtrlInc = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.putStrikePriceNumeric.Location = new System.Drawing.Point(274, 29);
            this.putStrikePriceNumeric.Maximum = new decimal(new int[] {
            10000000,
            0,
            0,
            0});
            this.putStrikePriceNumeric.Name = "putStrikePriceNumeric";
            this.putStrikePriceNumeric.Size = new System.Drawing.Size(85, 20);
            this.putStrikePriceNumeric.TabIndex = 81;
            this.putStrikePriceNumeric.ThousandsSeparator = true;
            this.putStrikePriceNumeric.ValueDescription = null;
            this.putStrikePriceNumeric.Visible = false;
            this.putStrikePriceNumeric.ValueChanged += new System.EventHandler(this.putStrikePriceNumeric_ValueChanged);
            // 
            // callExpirationDateTimePicker
            // 
            this.callExpirationDateTimePicker.CustomFormat = "dd-MMM-yyyy";
            this.callExpirationDateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.callExpirationDateTimePicker.Location = new System.Drawing.Point(120, 56);
            this.callExpirationDateTimePicker.Name = "callExpirationDateTimePicker";
            this.callExpirationDateTimePicker.Size = new System.Drawing.Size(144, 20);
            this.callExpirationDateTimePicker.TabIndex = 80;
            this.callExpirationDateTimePicker.Visible = false;
            this.callExpirationDateTimePicker.ValueChanged += new System.EventHandler(this.callExpirationDateTimePicker_ValueChanged);
            // 
            // putExpDateCombobox
            // 
            this.putExpDateCombobox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.putExpDateCombobox.FormattingEnabled = true;
            this.putExpDateCombobox.Location = new System.Drawing.Point(120, 55);
            this.putExpDateCombobox.Name = "putExpDateCombobox";
            this.putExpDateCombobox.Size = new System.Drawing.Size(144, 21);
            this.putExpDateCombobox.TabIndex = 1;
            // 
            // callStrikePriceCombobox
            // 
            this.callStrikePriceCombobox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.callStrikePriceCombobox.FormattingEnabled = true;
            this.callStrikePriceCombobox.Location = new System.Drawing.Point(273, 55);
            this.callStrikePriceCombobox.Name = "callStrikePriceCombobox";
            this.callStrikePriceCombobox.Size = new System.Drawing.Size(86, 21);
            this.callStrikePriceCombobox.TabIndex = 5;
            this.callStrikePriceCombobox.VisibleChanged += new System.EventHandler(this.callStrikePriceCombobox_VisibleChanged);
            // 
            // routesLookup
            // 
            this.routesLookup.AddAll = false;
            this.routesLookup.AllowAddNew = false;
            this.routesLookup.BackColor = System.Drawing.Color.Transparent;
            this.routesLookup.Location = new System.Drawing.Point(361, 5);
            this.routesLookup.LookupButtonVisible = false;
            this.routesLookup.LookupStyle = com.bravoro.zendetro.gui.element.LookupStyle.None;
            this.routesLookup.MinimumSize = new System.Drawing.Size(47, 23);
            this.routesLookup.Name = "routesLookup";
            this.routesLookup.Padding = new System.Windows.Forms.Padding(1, 1, 3, 1);
            this.routesLookup.SelectedItems = "";
            this.routesLookup.Size = new System.Drawing.Size(125, 23);
            this.routesLookup.TabIndex = 66;
            // 
            // usersLookup
            // 
            this.usersLookup.AddAll = true;
            this.usersLookup.AllowAddNew = false;
            this.usersLookup.BackColor = System.Drawing.Color.Transparent;
            this.usersLookup.Location = new System.Drawing.Point(98, 4);
            this.usersLookup.LookupButtonVisible = true;
            this.usersLookup.LookupStyle = com.bravoro.zendetro.gui.element.LookupStyle.Users;
            this.usersLookup.Margin = new System.Windows.Forms.Padding(2);
            this.usersLookup.MinimumSize = new System.Drawing.Size(47, 23);
            this.usersLookup.Name = "usersLookup";
            this.usersLookup.Padding = new System.Windows.Forms.Padding(1);
            this.usersLookup.SelectedItems = "";
            this.usersLookup.Size = new System.Drawing.Size(189, 23);
            this.usersLookup.TabIndex = 67;
            this.usersLookup.SelectedItemsChange += new com.bravoro.zendetro.util.StringHandler(this.usersLookup_SelectedItemsChange);
            // 
            // valueLabel
            // 
            this.valueLabel.BackColor = System.Drawing.Color.WhiteSmoke;
            this.valueLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.valueLabel.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.valueLabel.ForeColor = System.Drawing.Color.Black;
            this.valueLabel.Location = new System.Drawing.Point(556, 9);
            this.valueLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.valueLabel.Name = "label2";
            this.valueLabel.Size = new System.Drawing.Size(102, 16);
            this.valueLabel.TabIndex = 81;
            this.valueLabel.Text = "232";
            this.valueLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // infoText
            // 
            this.infoText.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.infoText.Location = new System.Drawing.Point(2, 18);
            this.infoText.Name = "infoText";
            this.infoText.Size = new System.Drawing.Size(293, 87);
            this.infoText.TabIndex = 82;
            // 
            // infoCaption
            // 
            this.infoCaption.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.infoCaption.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            this.infoCaption.Location = new System.Drawing.Point(1, 3);
            this.infoCaption.Name = "infoCaption";
            this.infoCaption.Size = new System.Drawing.Size(114, 13);
            this.infoCaption.TabIndex = 83;
            this.infoCaption.Text = "Info";
            this.infoCaption.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // putOperationComboBox
            // 
            this.putOperationComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.putOperationComboBox.FormattingEnabled = true;
            this.putOperationComboBox.Location = new System.Drawing.Point(137, 62);
            this.putOperationComboBox.Name = "putOperationComboBox";
            this.putOperationComboBox.Size = new System.Drawing.Size(70, 21);
            this.putOperationComboBox.TabIndex = 84;
            this.putOperationComboBox.SelectedIndexChanged += new System.EventHandler(this.putOperationComboBox_SelectedIndexChanged);
            // 
            // callOperationComboBox
            // 
            this.callOperationComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.callOperationComboBox.FormattingEnabled = true;
            this.callOperationComboBox.Location = new System.Drawing.Point(137, 88);
            this.callOperationComboBox.Name = "callOperationComboBox";
            this.callOperationComboBox.Size = new System.Drawing.Size(70, 21);
            this.callOperationComboBox.TabIndex = 85;
            this.callOperationComboBox.SelectedIndexChanged += new System.EventHandler(this.callOperationComboBox_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(493, 8);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(56, 16);
            this.label1.TabIndex = 86;
            this.label1.Text = "Value:";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(676, 32);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(50, 16);
            this.label3.TabIndex = 87;
            this.label3.Text = "Delta:";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(676, 73);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(50, 16);
            this.label4.TabIndex = 88;
            this.label4.Text = "Gamma:";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(676, 54);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(50, 16);
            this.label5.TabIndex = 89;
            this.label5.Text = "Theta:";
            this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(676, 93);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(50, 16);
            this.label6.TabIndex = 90;
            this.label6.Text = "Vega:";
            this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label7
            // 
            this.label7.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.label7.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            this.label7.Location = new System.Drawing.Point(676, 9);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(85, 13);
            this.label7.TabIndex = 91;
            this.label7.Text = "Greeks";
            this.label7.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // deltaLabel
            // 
            this.deltaLabel.BackColor = System.Drawing.Color.Transparent;
            this.deltaLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.deltaLabel.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.deltaLabel.ForeColor = System.Drawing.Color.Black;
            this.deltaLabel.Location = new System.Drawing.Point(734, 33);
            this.deltaLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.deltaLabel.Name = "deltaLabel";
            this.deltaLabel.Size = new System.Drawing.Size(81, 16);
            this.deltaLabel.TabIndex = 92;
            this.deltaLabel.Text = "125.15";
            this.deltaLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // thetaLabel
            // 
            this.thetaLabel.BackColor = System.Drawing.Color.Transparent;
            this.thetaLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.thetaLabel.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.thetaLabel.ForeColor = System.Drawing.Color.Black;
            this.thetaLabel.Location = new System.Drawing.Point(734, 54);
            this.thetaLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.thetaLabel.Name = "thetaLabel";
            this.thetaLabel.Size = new System.Drawing.Size(81, 16);
            this.thetaLabel.TabIndex = 93;
            this.thetaLabel.Text = "125.15";
            this.thetaLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // gammaLabel
            // 
            this.gammaLabel.BackColor = System.Drawing.Color.Transparent;
            this.gammaLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.gammaLabel.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.gammaLabel.ForeColor = System.Drawing.Color.Black;
            this.gammaLabel.Location = new System.Drawing.Point(734, 74);
            this.gammaLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.gammaLabel.Name = "gammaLabel";
            this.gammaLabel.Size = new System.Drawing.Size(81, 16);
            this.gammaLabel.TabIndex = 94;
            this.gammaLabel.Text = "125.15";
            this.gammaLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // vegaLabel
            // 
            this.vegaLabel.BackColor = System.Drawing.Color.Transparent;
            this.vegaLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.vegaLabel.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.vegaLabel.ForeColor = System.Drawing.Color.Black;
            this.vegaLabel.Location = new System.Drawing.Point(734, 95);
            this.vegaLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.vegaLabel.Name = "vegaLabel";
            this.vegaLabel.Size = new System.Drawing.Size(81, 16);
            this.vegaLabel.TabIndex = 95;
            this.vegaLabel.Text = "125.15";
            this.vegaLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label10
            // 
            this.label10.Location = new System.Drawing.Point(821, 54);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(73, 16);
            this.label10.TabIndex = 97;
            this.label10.Text = "Mid spot:";
            this.label10.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label11
            // 
            this.label11.Location = new System.Drawing.Point(821, 32);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(73, 16);
            this.label11.TabIndex = 96;
            this.label11.Text = "Mid volatility:";
            this.label11.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // midVolLabel
            // 
            this.midVolLabel.BackColor = System.Drawing.Color.Transparent;
            this.midVolLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.midVolLabel.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.midVolLabel.ForeColor = System.Drawing.Color.Black;
            this.midVolLabel.Location = new System.Drawing.Point(896, 32);
            this.midVolLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.midVolLabel.Name = "midVolLabel";
            this.midVolLabel.Size = new System.Drawing.Size(81, 16);
            this.midVolLabel.TabIndex = 98;
            this.midVolLabel.Text = "125.15";
            this.midVolLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // midVolSpot
            // 
            this.midVolSpot.BackColor = System.Drawing.Color.Transparent;
            this.midVolSpot.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.midVolSpot.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.midVolSpot.ForeColor = System.Drawing.Color.Black;
            this.midVolSpot.Location = new System.Drawing.Point(896, 54);
            this.midVolSpot.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.midVolSpot.Name = "midVolSpot";
            this.midVolSpot.Size = new System.Drawing.Size(81, 16);
            this.midVolSpot.TabIndex = 99;
            this.midVolSpot.Text = "125.15";
            this.midVolSpot.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // helpPanel
            // 
            this.helpPanel.Controls.Add(this.infoText);
            this.helpPanel.Controls.Add(this.infoCaption);
            this.helpPanel.Location = new System.Drawing.Point(676, 5);
            this.helpPanel.Name = "helpPanel";
            this.helpPanel.Size = new System.Drawing.Size(301, 106);
            this.helpPanel.TabIndex = 100;
            this.helpPanel.Visible = false;
            // 
            // optionTipLabel
            // 
            this.optionTipLabel.AutoSize = true;
            this.optionTipLabel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.optionTipLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(80)))), ((int)(((byte)(120)))), ((int)(((byte)(160)))));
            this.optionTipLabel.Location = new System.Drawing.Point(920, 8);
            this.optionTipLabel.Name = "label13";
            this.optionTipLabel.Size = new System.Drawing.Size(56, 13);
            this.optionTipLabel.TabIndex = 101;
            this.optionTipLabel.Text = "Option Tip";
            this.optionTipLabel.Visible = false;
            this.optionTipLabel.Click += new System.EventHandler(this.optionTipLabel_Click);
            // 
            // collapserButton
            // 
            this.collapserButton.Cursor = System.Windows.Forms.Cursors.Hand;
            this.collapserButton.Image = ((System.Drawing.Image)(resources.GetObject("collapserButton.Image")));
            this.collapserButton.Location = new System.Drawing.Point(900, 6);
            this.collapserButton.Name = "collapserButton";
            this.collapserButton.Size = new System.Drawing.Size(16, 16);
            this.collapserButton.TabIndex = 102;
            this.collapserButton.TabStop = false;
            this.collapserButton.Visible = false;
            this.collapserButton.Click += new System.EventHandler(this.optionTipLabel_Click);
            // 
            // OptionPlusOrderEntryPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.collapserButton);
            this.Controls.Add(this.optionTipLabel);
            this.Controls.Add(this.midVolSpot);
            this.Controls.Add(this.midVolLabel);
            this.Controls.Add(this.label10);
            this.Controls.Add(this.label11);
            this.Controls.Add(this.vegaLabel);
            this.Controls.Add(this.gammaLabel);
            this.Controls.Add(this.thetaLabel);
            this.Controls.Add(this.deltaLabel);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.valueLabel);
            this.Controls.Add(this.putOperationComboBox);
            this.Controls.Add(this.usersLookup);
            this.Controls.Add(this.routesLookup);
            this.Controls.Add(this.numbContractLabel);
            this.Controls.Add(this.clxButton);
            this.Controls.Add(this.routeLabel);
            this.Controls.Add(this.singleStraddleCombobox);
            this.Controls.Add(this.submitButton);
            this.Controls.Add(this.accountLabel);
            this.Controls.Add(this.numberContrNumeric);
            this.Controls.Add(this.callOperationComboBox);
            this.Controls.Add(this.combineOptionPanel);
            this.Controls.Add(this.singleOptionPanel);
            this.Controls.Add(this.helpPanel);
            this.Name = "OptionPlusOrderEntryPanel";
            this.Size = new System.Drawing.Size(1099, 304);
            this.Load += new System.EventHandler(this.OptionPlusOrderEntryPanel_Load);
            ((System.ComponentModel.ISupportInitialize)(this.numberContrNumeric)).EndInit();
            this.singleOptionPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.strikePriceNumeric)).EndInit();
            this.combineOptionPanel.ResumeLayout(false);
            this.hedgeOptionTypePanel.ResumeLayout(false);
            this.hedgePanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.hedgeAmountNumeric)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.callStrikePriceNumeric)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.putStrikePriceNumeric)).EndInit();
            this.helpPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.collapserButton)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

    }
}
