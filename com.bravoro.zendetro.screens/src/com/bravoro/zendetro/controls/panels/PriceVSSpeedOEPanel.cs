/*
 * Implements an order-entry panel whose selectors cascade: choosing an account refills the
 * symbols, choosing a symbol refills the routes and refreshes the interface, a route change
 * rebuilds the order types, an order-type change rebuilds the time-in-force list, and a
 * time-in-force change sets Duration. Buy and Sell set Operation and call SubmitOrder. SubmitOrder
 * copies the numeric fields and the trackbar value into the inherited order properties, then calls
 * PrepareData and the base submit. ApplyControlsParamsTable sets labels, limits and defaults from
 * a per-control parameter table.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Collections.Generic;
using System.Drawing.Design;
using System.Windows.Forms;
using com.bravoro.zendetro.controls;
using com.bravoro.zendetro.util;
using com.bravoro.zendetro.cache;

namespace com.bravoro.zendetro.controls.panels
{
    public partial class PriceVSSpeedOEPanel : OrderEntryBase
    {
        public PriceVSSpeedOEPanel(MultiDataCache app, SessionSettings sessionSettings)
            : base(app, sessionSettings)
        {
            // Must run before the lines below, because they use the controls it creates.
            InitializeComponent();

			buyButton.BackColor = Color.LimeGreen;
			sellButton.BackColor = Color.FromArgb(255, 130, 130);
			clxButton.BackColor = Color.FromArgb(255, 255, 145);

            // Only the price, stop price and trail offset fields get Alt/Ctrl key handling; the
            // quantity and show-quantity fields do not.
            EnableAltControlKeyProcessing(priceNumeric);
            EnableAltControlKeyProcessing(stopPriceNumeric);
            EnableAltControlKeyProcessing(trailOffsetNumeric);

			EnableDragDropForAllControls();

            // Replaces the designer's "Cxl" caption with a resource string.
            clxButton.Text = Resources.getResource("cancelOrders");
        }

        public override void Populate()
        {
            LockEvents = true;

            PopulateAccounts();

            LockEvents = false;
        }

        private void PopulateAccounts()
        {
            accountsCombo.Items.Clear();
            // Selecting the first entry runs accountsCombo_SelectedIndexChanged, which sets
            // Account and refills the symbols. If the list is empty, nothing is selected.
            accountsCombo.Items.AddRange(GetAccountsAndGroupsList());

            if (accountsCombo.Items.Count > 0)
            {
                accountsCombo.SelectedIndex = 0;
            }
        }

        private void PopulateSymbols()
        {
            // The previous symbol is saved before the list is cleared so it can be reselected if
            // the new account still lists it. Otherwise the first symbol is chosen, and if the
            // list is empty nothing is selected here.
            string oldSymbol = Symbol;
            string[] symbols = GetInstrumentsList();

            symbolsCombo.Items.Clear();
            foreach (string s in symbols)
            {
                symbolsCombo.Items.Add(s);
            }

            if (oldSymbol != null && symbolsCombo.Items.Contains(oldSymbol))
            {
                symbolsCombo.SelectedItem = oldSymbol;
            }
            else if (symbols.Length > 0)
            {
                symbolsCombo.SelectedIndex = 0;
            }
        }

        public void PopulateRoutes()
        {
            routeButtonList.Clear();
            string symbol = Symbol;
            // With no symbol the list stays empty and SetFirstSelected is not reached.
            if (symbol == null)
                return;
            Account account = BaseApplication.App.MultiDataCache.GetAccountById(Account);
            // The instrument is null when the account is missing or does not know the symbol. In
            // that case no routes are added.
            IInstrument instrument = account == null? null : account.DataCache.getInstrumentByName(symbol);
            if (instrument != null)
            {
                ArrayList lstRoutes = account.DataCache.RoutesCollection;
                foreach (Route r in lstRoutes)
                {
                    // A route is kept only if it supports the market of the instrument's last
                    // quote. When there is no quote, an empty market string is passed.
                    if (r.IsExchangeSupported(instrument.LastQuote == null ? "" : instrument.LastQuote.Market))                        
                        routeButtonList.AddItem(r.Name, r.Name, r.Name);
                }
            }
            routeButtonList.SetFirstSelected();
        }

        public void PopulateOrderTypes()
        {
            orderTypeButtonList.Clear();
            ArrayList plusTypeNames = new ArrayList();
            ArrayList plusTypeValues = new ArrayList();
            ArrayList plusTypeFullNames = new ArrayList();
            // Const.allTypes, allTypesNames and allTypesFullNames are read by the same index, so
            // the name arrays must be at least as long as allTypes. For example, if the allowed
            // names are "A" and "B+C", "A" becomes its own item and "B+C" goes under the combined
            // group.
            for (int i = 0; i < Const.allTypes.Length; i++)
            {
                int type = Const.allTypes[i];
                string name = Const.allTypesNames[i];
                string fullName = Const.allTypesFullNames[i];
                if (isAllowableOrdType(type))
                {
                    if (name.IndexOf('+') != -1)
                    {
                        plusTypeNames.Add(name);
                        plusTypeValues.Add(type);
                        plusTypeFullNames.Add(fullName);
                    }
                    else
                        orderTypeButtonList.AddItem(type, name, fullName);
                }
            }
            if (plusTypeNames.Count > 0)
            {
                // The lists are copied in order, so index i refers to the same type in the names,
                // values and full names.
                string[] s1 = new string[plusTypeNames.Count];
                object[] s2 = new object[plusTypeValues.Count];
                string[] s3 = new string[plusTypeFullNames.Count];
                for (int i = 0; i < s1.Length; i++)
                {
                    s1[i] = (string)plusTypeNames[i];
                    s2[i] = plusTypeValues[i];
                    s3[i] = (string)plusTypeFullNames[i];
                }
                // All '+' types share this single grouped entry, which is added after the plain
                // types.
                orderTypeButtonList.AddItem("Plus (combination) orders", s2, s1, s3);
            }
            orderTypeButtonList.SetFirstSelected();
        }

        public void PopulateTifs()
        {
            tiffButtonList.Clear();
            for (int i = 0; i < Const.allTifs.Length; i++)
            {
                int tif = Const.allTifs[i];
                // The TIF name is used as both the display name and the full name.
                if (isAllowableTif(tif))
                    tiffButtonList.AddItem(tif, Const.allTifsNames[i], Const.allTifsNames[i]);
            }
            tiffButtonList.SetFirstSelected();
        }

		/// <summary>
		/// Sets limit price
		/// </summary>
		/// <param name="limitPrice"></param>
		public override void SetLimitPrice(float limitPrice)
		{
            // Only the limit field changes; the stop price and trail offset keep their values.
            Utils.SetNumericValue(priceNumeric, limitPrice);
		}

        public override void ApplyControlsParamsTable(Dictionary<string, ControlParams> controlsParams, bool setDefaultValue)
        {
            // Indexing the dictionary throws KeyNotFoundException if any of these control keys is
            // missing.
            buyButton.Text = controlsParams[CONTROL_BUY_BUTTON].Text;
            sellButton.Text = controlsParams[CONTROL_SELL_BUTTON].Text;

            shwQtyNumeric.Enabled = controlsParams[CONTROL_SHOWQTY_NUMERIC].Allowed;
            priceNumeric.Enabled = controlsParams[CONTROL_PRICE_NUMERIC].Allowed;
            stopPriceNumeric.Enabled = controlsParams[CONTROL_STOPPRICE_NUMERIC].Allowed;
            trailOffsetNumeric.Enabled = controlsParams[CONTROL_TRAILOFFSET_NUMERIC].Allowed;

            trailOffsetNumeric.DecimalPlaces = controlsParams[CONTROL_TRAILOFFSET_NUMERIC].DecimalPlaces;
            priceNumeric.DecimalPlaces = controlsParams[CONTROL_PRICE_NUMERIC].DecimalPlaces;
            stopPriceNumeric.DecimalPlaces = controlsParams[CONTROL_STOPPRICE_NUMERIC].DecimalPlaces;
            quantityNumeric.DecimalPlaces = controlsParams[CONTROL_QUANTITY_NUMERIC].DecimalPlaces;
            shwQtyNumeric.DecimalPlaces = controlsParams[CONTROL_SHOWQTY_NUMERIC].DecimalPlaces;

            trailOffsetNumeric.Increment = controlsParams[CONTROL_TRAILOFFSET_NUMERIC].Inc;
            priceNumeric.Increment = controlsParams[CONTROL_PRICE_NUMERIC].Inc;
            stopPriceNumeric.Increment = controlsParams[CONTROL_STOPPRICE_NUMERIC].Inc;
            quantityNumeric.Increment = controlsParams[CONTROL_QUANTITY_NUMERIC].Inc;
            shwQtyNumeric.Increment = controlsParams[CONTROL_SHOWQTY_NUMERIC].Inc;

            // Only quantity and show quantity get Minimum and Maximum here. Price and stop price
            // keep the designer maximum of 10000000, and trail offset gets no limits from this
            // table.
            quantityNumeric.Minimum = controlsParams[CONTROL_QUANTITY_NUMERIC].Min;
            quantityNumeric.Maximum = controlsParams[CONTROL_QUANTITY_NUMERIC].Max;
            shwQtyNumeric.Minimum = controlsParams[CONTROL_SHOWQTY_NUMERIC].Min;
            shwQtyNumeric.Maximum = controlsParams[CONTROL_SHOWQTY_NUMERIC].Max;

            // No default is applied to the trail offset field.
            if (setDefaultValue)
            {
                Utils.SetNumericValue(quantityNumeric, (float)controlsParams[CONTROL_QUANTITY_NUMERIC].Value);

                Utils.SetNumericValue(shwQtyNumeric, (float)controlsParams[CONTROL_SHOWQTY_NUMERIC].Value);
                Utils.SetNumericValue(priceNumeric, (float)controlsParams[CONTROL_PRICE_NUMERIC].Value);
                Utils.SetNumericValue(stopPriceNumeric, (float)controlsParams[CONTROL_STOPPRICE_NUMERIC].Value);
            }
        }

        public override void SubmitOrder()
        {
            Price = (double)priceNumeric.Value;
            StopPrice = (double)stopPriceNumeric.Value;
            // The cast drops the fraction, so 100.7 becomes 100.
            QtyShow = (int)shwQtyNumeric.Value;
            Amount = (double)quantityNumeric.Value;
            PriceVsSpeed = priceVsSpeedTrackbar.Value;
			
			PriceOther = (double)trailOffsetNumeric.Value;
            
            if (stopPriceNumeric.Enabled)
            {
                StopPrice = (double)stopPriceNumeric.Value;
            }
            else
            {
                // A disabled stop field replaces the StopPrice set above with the limit price. For
                // example, with a limit of 10.5 and a disabled stop field showing 9, StopPrice
                // becomes 10.5.
                StopPrice = (double)priceNumeric.Value;
            }

            // All the properties above are set before PrepareData and the base submit run.
            PrepareData(null, sessionSettings);
            base.SubmitOrder();
        }

		public override void UpdateLots(bool showLots)
		{
			// showLots is not used; the interface is simply refreshed.
			UpdateInterface(true,null);
		}

        public override void SetSymbol(string newName)
        {
            // Trim throws on a null name. Unlike the Enter-key handler, this method does not
            // uppercase the name.
            newName = newName.Trim();

            LockEvents = true;
            // An empty name is never added to the list, but it is still assigned as the selected
            // item.
            if (newName.Length > 0 && !symbolsCombo.Items.Contains(newName))
                symbolsCombo.Items.Add(newName);
            symbolsCombo.SelectedItem = newName;

            UpdateInterface(true, null);
            LockEvents = false;
        }

		/// <summary>
		/// Returns param template id
		/// </summary>
		public override OrderEntryTemplatesID OrderEntryTemplateID
		{
			get { return OrderEntryTemplatesID.PriceVSSpeed; }
		}

        public override void OnAddInstrumentDelegate(IInstrument instr)
        {
            if (symbolsCombo != null && !symbolsCombo.Items.Contains(instr.Name))
                symbolsCombo.Items.Add(instr.Name);
        }
        
        #region Interface

        private void accountsCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
			// Account becomes an empty string when nothing is selected. Symbols are refilled
			// before OnAccountChanged is raised.
			if (accountsCombo.SelectedIndex != -1)
				Account = accountsCombo.Items[accountsCombo.SelectedIndex].ToString();
			else 
				Account = "";
			PopulateSymbols();
			OnAccountChanged();
        }

        private void symbolsCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (symbolsCombo.SelectedIndex != -1)
                Symbol = symbolsCombo.Items[symbolsCombo.SelectedIndex].ToString();
            else
                Symbol = null;
            PopulateRoutes();
			
			UpdateInterface(true, null);
            OnSymbolChanged();
        }

        private void routeButtonList_TextChanged(object sender, EventArgs e)
        {
            // The route is read from the button text, and order types are rebuilt for it before
            // the interface refresh.
            Route = routeButtonList.Text;
            PopulateOrderTypes();
            
            UpdateInterface(false, null);
            OnRouteChanged();
        }

        private void orderTypeButtonList_TextChanged(object sender, EventArgs e)
        {
            // The order type is looked up by its display name, and TIFs are rebuilt for it.
            OrderType = Const.getOrderTypeByName(orderTypeButtonList.Text);
            PopulateTifs();
            
            UpdateInterface(false, null);
        }

        private void tiffButtonList_TextChanged(object sender, EventArgs e)
        {
            Duration = Const.getTIFId(tiffButtonList.Text);
        }

        private void clxButton_Click(object sender, EventArgs e)
        {
            // Runs without confirmation from this handler.
            ClosePositionForSymbol();
        }

        private void priceVsSpeedTrackbar_ValueChanged(object sender, EventArgs e)
        {
            // Keeps the label in step with the trackbar. The designer default is 5, and TrackBar's
            // default range is 0 to 10. SubmitOrder reads the trackbar's Value directly, not this
            // label.
            priceVsSpeedLabel.Text = priceVsSpeedTrackbar.Value.ToString();
        }

        private void buyButton_Click(object sender, EventArgs e)
        {
            Operation = Const.VALUE_BUY;
            SubmitOrder();
        }

        private void sellButton_Click(object sender, EventArgs e)
        {
            // Any Sell caption containing "short", in any case, sends a short sale. For example,
            // "Sell Short" lowercases to "sell short", which matches. The caption comes from
            // ApplyControlsParamsTable.
            if (sellButton.Text.ToLower().IndexOf("short") > -1)
            {
                Operation = Const.VALUE_SELLSHT;
            }
            else
                Operation = Const.VALUE_SELL;
            SubmitOrder();
        }
        #endregion

        #region Keys
        private void symbolsCombo_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                // Typed text is uppercased and trimmed, so " abc " becomes "ABC". Blank input is
                // ignored.
                string name = symbolsCombo.Text.ToUpper().Trim();
                if (name != "")
                {
                    if (!symbolsCombo.Items.Contains(name))
                        symbolsCombo.Items.Add(name);
                    // Selecting the item runs symbolsCombo_SelectedIndexChanged whenever the
                    // selected index changes, which refills the routes.
                    symbolsCombo.SelectedItem = name;
                }
            }
        }
        #endregion
    }
}
