/*
 * An informer row bound to one instrument: it registers with the instrument's quote controller,
 * keeps the row's quantity and last quote, and owns a private copy of each indicator listed on its
 * panel. Changing the symbol unregisters the row from the old instrument, looks the new name up in
 * the application's data cache, resets the row and registers again. Columns 0 to 40 come from the
 * base informer; higher columns read the newest value of one of the row's indicators, found
 * through the panel's added-column lists. remove undoes the registrations before the row is
 * dropped.
 */
using System;
using System.Collections;
using com.bravoro.zendetro.cash.indicators;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.gui.element;
using com.bravoro.zendetro.util;
using com.bravoro.zendetro.gui.panel;

namespace com.bravoro.zendetro.cache
{
    public class Infor : BaseInformer
	{
		private InformerPanel _panel;

		private BaseApplication application;
		public void changeComment( string newName)
		{
			Comments = newName;
			fireUpdate();
		}

		public void changeSymbol(string newName)
		{
			// Blank names are ignored and leave the row bound to its current instrument.
			if (newName.Trim().Length < 1)
				return;
			newName = newName.ToUpper();
			if (instrument!= null) 
			{
				// The same name keeps the row, unless its instrument's cache was dropped since
				// (disconnect, then connect): the current cache's instrument replaces it.
				if (newName ==  instrument.Name && instrument.DataCache == application.MultiDataCache.GetDataCache(instrument.DataCache.VendorName))
				{
					return;
				}
				// The old instrument must stop calling this row before the field is overwritten,
				// or it would keep feeding quotes to a row that now shows another symbol.
				this.instrument.DataCache.QuoteController.removeListener(instrument.Name, this, 1, new object[0]);
				this.instrument.DataCache.QuoteController.removeListener(instrument.Name, this, 4, new object[0]);
			}
            if ((instrument != null) && (instrument is MultiInstrument))
            {
                ((SymbolGroup)(MultiInstrument)instrument).Renamed -= new MultiCashItemOperationHandler(inforrenamed);
            }
			// A name unknown to the cache leaves instrument null, and the row then shows an empty
			// name and a blank quote.
			this.instrument = application.MultiDataCache.getInstrumentByName(newName);
			if (instrument != null)
			{
				this.FInstrumentName = instrument.Name;
				this.lastQuote = instrument.LastQuote;
                // The minimum amount becomes the default quantity. Without lots it is divided by
                // the lot size, so a minimum of 1000 with a lot size of 100000 gives 0.01.
                decimal a = (decimal)(float)instrument.DataCache.getMinAmount(instrument.Name, this.SessionSettings);
				this.Quantity = sessionSettings.ShowLots ? (double) a: (double) (a / (decimal)instrument.LotSize);
			}
			else
			{
				this.FInstrumentName = "";
				this.lastQuote = null;
			}
			// With no quote yet, an empty message fills the row, and isUpdated is set back to
			// false after the update is fired.
			if (lastQuote == null)
			{
				lastQuote = new Quote1Message();
				ResetValue();
				newQuote(lastQuote);
				fireUpdate();
				isUpdated = false;
			}
			else
			{
				ResetValue();
				newQuote(lastQuote);
				fireUpdate();
			}
			if (instrument !=  null)
			{
				this.instrument.DataCache.QuoteController.addListener(instrument.Name, this, 1, new object[0]);
				this.instrument.DataCache.QuoteController.addListener(instrument.Name, this, 4, new object[0]);
			}
			if ((instrument != null) && (instrument is MultiInstrument))
			{
				((SymbolGroup)(MultiInstrument)instrument).Renamed += new MultiCashItemOperationHandler(inforrenamed);
			}
            // Rebinds every indicator to the new name and rebuilds the key map; with no instrument
            // the map is only emptied.
            inforRenamed(newName);
        }

		/// <summary>
		/// Handler for a group rename: it refreshes the shown name from the instrument and leaves
		/// the indicators bound as they were.
		/// </summary>
		private void inforrenamed()
		{
			if (instrument !=  null)
			{
				this.FInstrumentName = instrument.Name;
				fireUpdate();
			}
		}

		public void changeQuantity(double q)
		{
			Quantity = q;
			fireUpdate();
		}
		public void changeBase(decimal q)
		{
            Basis = (float)q;
			fireUpdate();
		}
		/// <summary>
		/// Mirrors every registration made by changeSymbol or the constructor: both quote
		/// listeners, the rename handler, and each indicator held by the controller.
		/// </summary>
		public void remove()
		{
			if (instrument !=  null)
			{
				this.instrument.DataCache.QuoteController.removeListener(instrument.Name, this, 1, new object[0]);
				this.instrument.DataCache.QuoteController.removeListener(instrument.Name, this, 4, new object[0]);
			}
            if ((instrument != null) && (instrument is MultiInstrument))
            {
                ((SymbolGroup)(MultiInstrument)instrument).Renamed -= new MultiCashItemOperationHandler(inforrenamed);
            }
            removeAllIndicators();
		}

        /// <summary>
        /// The chained constructor has already added the panel's indicators, but none was bound
        /// while instrument was still null. inforRenamed below binds them to this instrument.
        /// </summary>
        public Infor(IInstrument instr, BaseApplication application, InformerPanel parentPanel, SessionSettings sessionSettings)
            : this(application, parentPanel, sessionSettings)
        {
            this.instrument = instr;
            if (instrument != null)
            {
                this.FInstrumentName = instrument.Name;
                this.FDataCache = instrument.DataCache;

                QuoteMessage quote = instrument.LastQuote;
                if (quote != null)
                {
                    newQuote(quote);
                }               
                this.instrument.DataCache.QuoteController.addListener(instrument.Name, this, 1, new object[0]);
                this.instrument.DataCache.QuoteController.addListener(instrument.Name, this, 4, new object[0]);
                PrevClose = instr.Close;
                inforRenamed(instrument.Name);
            }
        }
		
        public Infor(BaseApplication application, InformerPanel parentPanel, SessionSettings sessionSettings)
            : base(null, sessionSettings)
        {
            this.application = application;
            _panel = parentPanel;      
            if ((parentPanel != null) && (parentPanel.IndicatorList != null))
            {          
                foreach (PTLIndicator indicator in parentPanel.IndicatorList)
                {
                    AddIndicator(indicator);
                }
            }
        }
        #region IndicatorColumns
        /// <summary>
        /// With a panel, the count follows its table, which includes the added indicator columns.
        /// </summary>
        public override int ColumnCount(Hashtable rulesTable)
        {
            if (_panel == null)
                return base.ColumnCount(rulesTable);
            else
                return _panel.list2.table.Columns.Count;
        }

        public override object getValue(int column, Hashtable rulesTable)
        {
            if (column >= 0 && column < 41)
                return base.getValue(column, rulesTable);
            else
            {
                if (instrument == null)
                    return 0f;
                if (_panel != null)
                {
                    // Column 41 is the first added column, so column 43 reads entry 2 of each of
                    // the three parallel lists.
                    string name = (string)_panel.AddNames[column - 41];
                    string key = (string)_panel.AddKeys[column - 41];
                    int index = (int)_panel.AddIndexes[column - 41];
                    // The lookup key joins the indicator name, the symbol and the stored suffix,
                    // and must equal the Key of one of this row's indicators.
                    key = name + instrument.Name + key;
                    PTLIndicator ind = (PTLIndicator)indicators[key];
                    if (ind != null)
                    {
                        int count = ind.Count;
                        // Shows the newest value of the chosen data line; an indicator with no
                        // data shows 0.
                        if (count < 1)
                            return 0f;
                        return (float)ind.Data[index][count - 1];
                    }
                }
                return 0f;
            }
        }
        /// <summary>
        /// The list keeps every indicator of the row; the map indexes the same objects by Key for
        /// getValue.
        /// </summary>
        ArrayList _indicators = new ArrayList();
        Hashtable indicators = new Hashtable();
        public void AddIndicator(PTLIndicator indicator)
        {
            // A fresh instance is made for each row, so rows never share indicator state.
            PTLIndicator i = createIndicator(indicator);
            _indicators.Add(i);
            // Without an instrument the indicator stays unbound until changeSymbol or the
            // constructor rebinds it.
            if (instrument != null &&
                instrument.Name != null)
            {
                instrument.DataCache.QuoteController.ReplaceIndicator(i, instrument.Name, i.Period,
                    false, false);
            }
            indicators[i.Key] = i;
        }
        public void RemoveIndicator(PTLIndicator indicator)
        {
            // Stamping the template with this row's symbol makes its Key comparable to the row's
            // own instances. instrument must not be null here, and only the first matching
            // instance is removed.
            indicator.Symbol = instrument.Name;
            string key = indicator.Key;
            for (int i = 0; i < _indicators.Count; i++)
            {
                PTLIndicator ind = (PTLIndicator)_indicators[i];                
                if (ind.Key == key)
                {
                    instrument.DataCache.QuoteController.RemoveIndicator(ind);
                    _indicators.Remove(ind);
                    indicators.Remove(ind.Key);
                    return;
                }
            }
        }
        private void removeAllIndicators()
        {
            if (instrument != null)
            {
                foreach (PTLIndicator indicator in _indicators)
                {
                    instrument.DataCache.QuoteController.RemoveIndicator(indicator);
                }
            }
            // Both collections are emptied even when no instrument is set.
            indicators.Clear();
            _indicators.Clear();
        }
        private void inforRenamed(string newName)
        {
            // The map is cleared and refilled after each ReplaceIndicator, so its keys are read
            // only once the indicator carries the new symbol.
            indicators.Clear();
            if (instrument == null)
                return;
            foreach(PTLIndicator indicator in _indicators)
            {
                instrument.DataCache.QuoteController.ReplaceIndicator(indicator, newName, indicator.Period,
                   false, false);
                indicators[indicator.Key] = indicator;
            }
        }
        private PTLIndicator createIndicator(PTLIndicator indicator)
        {
            // The module named by the template is requested from the application's data cache. Its
            // settings are copied from the template's properties, and it starts with no symbol.
            PTLIndicator result = (PTLIndicator)BaseApplication.App.MultiDataCache.GetIndicatorModule(indicator.Name);
            ArrayList args = indicator.Properties;
            result.callBack(args);
            result.Symbol = "";
            result.Period = indicator.Period;
            return result;
        }
        #endregion
    }
}
