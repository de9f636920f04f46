/*
 * Handles the chart wrapper's toolbar buttons and keyboard navigation, and manages comparison
 * symbols drawn alongside the main series. Adding, replacing or re-requesting a symbol cuts an
 * optional route suffix at the last colon, and asks the data cache for history at the current
 * period and bar count. It then moves the quote subscription to the new symbol and stores the
 * route as the series title. Loaded data comes back through OnDataLoadedEvent, which hands the
 * work to the chart's UI thread before refreshing, and history loads are likewise pushed to the UI
 * thread in OnHistoryLoaded. Most symbol actions end with OnMultiSymbolChanged.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using System.Windows.Forms;
using System.Threading;

using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.cash;
using com.bravoro.zendetro.cash.indicators;
using com.bravoro.zendetro.chart.graph;
using com.bravoro.zendetro.chart.screen;
using com.bravoro.zendetro.controls.element;
using com.bravoro.zendetro.message;
using PTLRuntime.Shared;
using PTLRuntime;
using com.bravoro.zendetro.util;
using com.bravoro.zendetro.controls;
using ChartElements;
using Protocol;

namespace com.bravoro.zendetro.chart
{
    public partial class ChartWrapper : Panel, IChartProvider, IGraphObjectProvider, IQuoteListener
    {
        /// <summary>
        /// Runs on whatever thread delivers the loaded history, also before the chart has a window
        /// handle (a workspace being loaded), so the whole job is marshalled to the UI thread of the
        /// main window (the cache's GUIInvoker), or of the chart when there is none.
        /// </summary>
        private void OnHistoryLoaded(object state)
        {
            Control invoker = (dataCache != null && dataCache.GUIInvoker != null) ? dataCache.GUIInvoker : this;
            if (invoker.InvokeRequired)
            {
                // BeginInvoke queues this same method with the same state and returns at once. On
                // the UI thread InvokeRequired is false, so the second call runs the body.
                invoker.BeginInvoke(new WaitCallback(OnHistoryLoaded), new object[] { state });
                return;
            }
            // The check below is on state, not items, so a non-null state of another type reaches
            // UpdateHistory as null. Refresh runs whether or not history was applied.
            List<TradeHistoryItem> items = state as List<TradeHistoryItem>;
            if (state != null && dataCache != null)
            {
                UpdateHistory(items);
            }
            Refresh();
        }
        private void OnClearClick(object sender, EventArgs e)
        {
            chart.ZoomInView();
            chart.Refresh();
            Name = Name;
        }
        private void OnToggleModeClick(object sender, EventArgs e)
        {
            // Absolute becomes Relative only when the mode is Relative; any other mode, Absolute
            // included, becomes Relative.
            if (chart.Mode == GraphicType.Relative)
            {
                chart.Mode = GraphicType.Absolute;
            }
            else
            {
                chart.Mode = GraphicType.Relative;
            }
            chart.Refresh();
        }
        private void UpdateToggleText(object sender, EventArgs e)
        {
            // Any mode other than Absolute shows "REL".
            if (chart.Mode == GraphicType.Absolute)
            {
                absButton.Text = "ABS";
            }
            else
            {
                absButton.Text = "REL";
            }
        }
        private void OnRemoveClick(object sender, EventArgs e)
        {
            chart.ZoomOutView();
            chart.Refresh();
            Name = Name;
        }
        private void OnSelectClick(object sender, EventArgs e)
        {
            chart.FitToView();
            chart.Refresh();
            Name = Name;
        }
        private void OnReloadClick(object sender, EventArgs e)
        {
            // Reloads the current symbol and period, passing the custom flag from the CashItem, or
            // false when there is none. RefreshChart does the same for callers outside the
            // toolbar.
            lastInstrumentName = currentSymbol;
            ReloadHistory(currentSymbol, FPeriod, false, (chart.CashItem != null) ? chart.CashItem.IsCustom : false);
            chart.Invalidate();
        }
        public void RefreshChart()
        {
            lastInstrumentName = currentSymbol;
            ReloadHistory(currentSymbol, FPeriod, false, (chart.CashItem != null) ? chart.CashItem.IsCustom : false);
            chart.Invalidate();
        }
        private void OnModeClick(object sender, EventArgs e)
        {
            // The button's text decides the action: "M" turns cursor tracking on, and anything
            // else releases it.
            if (autoScaleButton.Text == "M")
            {
                ChartResources.TrackCursor(chart);
            }
            else
            {
                ChartResources.ReleaseCursor(chart);
            }
            Name = Name;
        }
        /// <summary>
        /// Each handled key refreshes and returns, so only one branch runs per key press. A plain
        /// Right steps the scroll bar forward only while the new value stays below Maximum. With
        /// Value 9 and Maximum 10, Value stays at 9 because 10 is not below Maximum, though
        /// SyncScrollRange still runs.
        /// </summary>
        public virtual void keyDowned(object event_sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Right)
            {
                if (e.Shift)
                {
                    chart.synchChartCursorNear();
                    chart.Refresh();
                }
                else if (e.Control)
                {
                    chart.ZoomOut();
                    chart.Refresh();
                }
                else
                {
                    int value = scrollBar.Value + 1;
                    if (value < scrollBar.Maximum)
                    {
                        scrollBar.Value = value;
                    }
                    chart.SyncScrollRange();
                }
                chart.Refresh();
                return;
            }
            // Unlike Right, the Shift and Control variants of Left release cursor tracking first.
            // A plain Left steps back down to Minimum at most, without releasing tracking.
            if (e.KeyCode == Keys.Left)
            {
                if (e.Shift)
                {
                    ChartResources.ReleaseCursor(chart);
                    chart.synchChartCursorFar();
                }
                else if (e.Control)
                {
                    ChartResources.ReleaseCursor(chart);
                    chart.ReturnBack();
                }
                else
                {
                    int value = scrollBar.Value - 1;
                    if (value >= scrollBar.Minimum)
                    {
                        scrollBar.Value = value;
                    }
                    chart.SyncScrollRange();
                }
                chart.Refresh();
                return;
            }
            // Up and Down release tracking in every case. With Control or Shift they call the
            // synch methods, otherwise Scrolling gets -10 for Up and 10 for Down.
            if (e.KeyCode == Keys.Up)
            {
                if (e.Control || e.Shift)
                {
                    ChartResources.ReleaseCursor(chart);
                    chart.synchChartUp();
                }
                else
                {
                    ChartResources.ReleaseCursor(chart);
                    chart.Scrolling(-10);
                }
                chart.Refresh();
                return;
            }
            if (e.KeyCode == Keys.Down)
            {
                if (e.Control || e.Shift)
                {
                    ChartResources.ReleaseCursor(chart);
                    chart.synchChartDown();
                }
                else
                {
                    ChartResources.ReleaseCursor(chart);
                    chart.Scrolling(10);
                }
                chart.Refresh();
                return;
            }
            // Numpad plus zooms in as the Clear button does, while Delete and numpad minus zoom
            // out like Remove. Space or Return fits the view like Select, but also turns tracking
            // on.
            if (e.KeyCode == Keys.Add)
            {
                chart.ZoomInView();
                chart.Refresh();
                return;
            }
            if (e.KeyCode == Keys.Delete || e.KeyCode == Keys.Subtract)
            {
                chart.ZoomOutView();
                chart.Refresh();
                return;
            }
            if (e.KeyCode == Keys.Space || e.KeyCode == Keys.Return)
            {
                ChartResources.TrackCursor(chart);
                chart.FitToView();
                chart.Refresh();
                return;
            }
            // F5 goes through BeginReloadData, not through the ReloadHistory path that the reload
            // button uses.
            if (e.KeyCode == Keys.F5)
            {
                BeginReloadData((chart.CashItem != null) ? chart.CashItem.IsCustom : false);
                return;
            }
            if (e.KeyCode == Keys.Escape)
            {
                chart.setRangeSelect(false);
                chart.RefreshIfDirty();
                chart.Refresh();
            }
        }
        /// <summary>
        /// Only FixedIndicator entries are localized, and the main indicator is refreshed only when
        /// a CashItem is loaded.
        /// </summary>
        public void Localize()
        {
            for (int i = 0; i < chart.Indicators.Count; i++)
            {
                if (chart.Indicators[i] is FixedIndicator)
                {
                    ((FixedIndicator)chart.Indicators[i]).Localize();
                }
            }
            chart.TradeLabel = Resources.getResource("chart.trade");
            chart.NewIndicatorLabel = Resources.getResource("chart.newIndicator");
            chart.NewStrategyLabel = Resources.getResource("chart.newStrategy");
            chart.TicksUnit = Resources.getResource("chart.ticks");
            chart.BarsUnit = Resources.getResource("chart.bars");
            if (chart.CashItem != null)
            {
                chart.MainIndicator.RefreshLocalization();
            }
            chart.Refresh();
        }
        /// <summary>
        /// Uses the length of the main series' first entry, clamped at zero, and falls back to
        /// Amount when no data is loaded. For example, a first entry of length 500 makes a new
        /// comparison symbol request 500 bars.
        /// </summary>
        private int GetBarsCount()
        {
            if (chart.CashItem == null || chart.CashItem[0] == null)
            {
                return Amount;
            }
            int amount = chart.CashItem[0].Length;
            if (amount < 0)
            {
                amount = 0;
            }
            return amount;
        }
        /// <summary>
        /// The subscription type is recomputed with GetBarTypeForSymbol, the same way it is
        /// computed when the listener is added.
        /// </summary>
        public void RemoveMultiSymbol(string symbol)
        {
            chart.removeIndicatorsBySymbol(symbol);
            int subscriptionType = GetBarTypeForSymbol(symbol);
            dataCache.removeListener(symbol, this, subscriptionType);
            OnMultiSymbolChanged();
        }
        /// <summary>
        /// Does nothing if the symbol has no series or the prompt returns nothing.
        /// </summary>
        public void ReplaceSymbol(string oldSymbol)
        {
            ChartData chartData = chart.getMultiCashItem(oldSymbol);
            if(chartData == null)
                return;
            string inputSuggestion = AskForSymbolFunction(oldSymbol);
            if (String.IsNullOrEmpty(inputSuggestion))
                return;
            ApplySymbol(chartData, inputSuggestion);
        }
        private void ApplySymbol(ChartData item, string symbol)
        {
            if (String.IsNullOrEmpty(symbol))
                return;
            // The symbol is cut at the last colon, so "X:Y:Z" becomes "X:Y", and the route comes
            // from Utils.ExcludeRoute. A symbol equal to the main one, or one already shown,
            // returns without any change.
            string route = "";
            if (symbol.Contains(":"))
            {
                route = Utils.ExcludeRoute(symbol);
                symbol = symbol.Substring(0, symbol.LastIndexOf(":"));
            }
            if (chart.CashItem != null && chart.CashItem.Symbol == symbol)
                return;
            if (chart.getMultiCashItem(symbol) != null)
                return;

            int period = Period;
            int amount = GetBarsCount();
            // Busy is set before the request, and OnDataLoaded clears it when the load event
            // arrives. Unlike AddMultiSymbol, this method also sets chart.Symbol to the new
            // symbol.
            SetChartBusy(true);
            chart.Symbol = symbol;
            chart.Period = period;
            ReloadHistoryParams parameters = new ReloadHistoryParams();
            parameters.userPin = dataCache.ActiveUser != null ? dataCache.ActiveUser.Pin : "";
            parameters.route = route;
            CashItem nextPeriodData = dataCache.BeginGetDataNew(symbol, period, amount, null, false, false, isBackground, parameters);

            // The old symbol's listener is removed before the new one is added, each using its own
            // bar type.
            int subscriptionType = GetBarTypeForSymbol(item.CurrentItem.Symbol);
            dataCache.removeListener(item.CurrentItem.Symbol, this, subscriptionType);
            
            subscriptionType = GetBarTypeForSymbol(symbol);
            dataCache.addListener(symbol, this, subscriptionType);
            
            // The old series is dropped from alerts only when the cache returned a different item.
            // The ChartData object itself is kept, and only its CurrentItem and title change.
            if (item.CurrentItem != nextPeriodData)
            {
                RemoveFromAlert(item.CurrentItem);
            }
            item.CurrentItem = nextPeriodData;
            item.Title = route;
            item.DoAfterLoad();
            OnMultiSymbolChanged();
        }
        /// <summary>
        /// The route part of the input becomes the title of the new series; the main symbol's
        /// route in chartName is left as it is.
        /// </summary>
        public void AddMultiSymbol(string symbol, bool index)
        {
            string route;
            if (symbol.Contains(":"))
            {
                route = Utils.ExcludeRoute(symbol);
                symbol = symbol.Substring(0, symbol.LastIndexOf(":"));
            }
            else
            {
                route = "";
            }

            // Only a match with the main symbol is rejected here. The route is split off before
            // the empty check below.
            if (chart.CashItem != null && chart.CashItem.Symbol == symbol)
                return;
            int period = Period;
            if (symbol != null && symbol.Length > 0)
            {
                int amount = GetBarsCount();
                SetChartBusy(true);
                chart.Period = period;
                ReloadHistoryParams parameters = new ReloadHistoryParams();
                parameters.userPin = dataCache.ActiveUser != null ? dataCache.ActiveUser.Pin : "";
                parameters.route = route;
                CashItem cashItem = dataCache.BeginGetDataNew(symbol, period, amount, null, false, false, isBackground, parameters);
                int subscriptionType = GetBarTypeForSymbol(symbol);
                dataCache.addListener(symbol, this, subscriptionType);
                // The series is looked up by the returned CashItem. When that lookup gives null,
                // the title, visibility and after-load step are skipped.
                ChartData chartData = chart.getMultiCashItem(cashItem);
                if (chartData != null)
                {
                    chartData.Title = route;
                    // The index flag becomes the series' visibility; AddCustomIndex passes true.
                    chartData.IsVisible = index;
                    chartData.DoAfterLoad();
                }
                if (chartAlertManager != null)
                {
                    // Alert relations are restored after the new symbol's request and listener are
                    // in place.
                    chartAlertManager.RestoreRelation();
                }
                OnMultiSymbolChanged();
            }
        }
        private void OnDataLoaded(object state)
        {
            // Runs on the chart's thread, since OnDataLoadedEvent hands it over. It clears the
            // busy state set when the request was made.
            LoadedItemArgs e = (LoadedItemArgs)state;
            SetChartBusy(false);
            chart.refreshForMultiCashItem(e.CashItem);
            chart.loadAdditionalInfo();
            OnMultiSymbolChanged();
        }
        private void OnDataLoadedEvent(object sender, EventArgs args)
        {
            LoadedItemArgs e = args as LoadedItemArgs;
            // Events without a CashItem are ignored. BeginInvoke passes args as the single state
            // argument of the WaitCallback.
            if (e != null && e.CashItem != null)
            {
                if (chart.InvokeRequired)
                {
                    chart.BeginInvoke(new WaitCallback(OnDataLoaded), args);
                }
                else
                {
                    OnDataLoaded(args);
                }
            }
        }
        /// <summary>
        /// Re-requests every plain comparison series for the current period. Multi-symbol items are
        /// skipped, and each series uses its own route, held in its title.
        /// </summary>
        public void UpdateMultiSymbols()
        {
            foreach (KeyValuePair<BarSeries, ChartData> entry in chart.SeriesMap)
            {
                string symbol = entry.Value.CurrentItem.Symbol;
                if (entry.Value.CurrentItem is MultiCashItem)
                {
                    continue;
                }
                int period = Period;
                if (symbol != null && symbol.Length > 0)
                {
                    int amount = GetBarsCount();
                    ReloadHistoryParams parameters = new ReloadHistoryParams();
                    parameters.userPin = dataCache.ActiveUser != null ? dataCache.ActiveUser.Pin : "";
                    parameters.route = entry.Value.Title;
                    // IsActive is set false before each request is sent.
                    entry.Value.IsActive = false;
                    CashItem cashItem = dataCache.BeginGetDataNew(symbol, period, amount, null, false, false, isBackground, parameters);
                    if (entry.Value.CurrentItem != cashItem)
                    {
                        RemoveFromAlert(entry.Value.CurrentItem);
                    }
                    entry.Value.CurrentItem = cashItem;
                }
            }
        }
        public void RemoveMainSymbol(CashItem data)
        {
            // The listener is moved from lastInstrumentName to the new symbol before the chart
            // symbol, period and currentSymbol change.
            SwitchQuoteListener(lastInstrumentName, data.Symbol);
            chart.Period = Period;
            chart.Symbol = data.Symbol;
            currentSymbol = data.Symbol;
            OnCashItemChanged(chart.CashItem);
            bool isCustom = (chart.CashItem != null) ? chart.CashItem.IsCustom : false;
            // chart.MainIndicator is dereferenced here without the null check used for isCustom above.
            for (int i = 0; i < chart.MainIndicator.Count; i++)
            {
                CustomIndicator indicator = chart.MainIndicator[i] as CustomIndicator;
                if (indicator != null && indicator.Program != null && indicator.Program.ProjectType == ProjectType.Indicator)
                {
                    // Each indicator-type program is marked ConfigurationChanged and then replaced
                    // by one the cache builds for the new symbol and period.
                    indicator.Program.UninitializeReason = UninitializeReasonType.ConfigurationChanged;
                    indicator.Program = ((PTLIndicator)chart.DataCache.ReplaceIndicator(indicator.Program, Symbol, Period, isCustom, Offline));
                }
            }
            ChartResources.ReleaseCursor(chart);
            chart.Refresh();
            chart.Cursor = Cursors.Cross;
            chart.loadMultiCashItem(true);
            OnMultiSymbolChanged();
        }
        public object GetProChart()
        {
            return chart;
        }
        public void AddCustomIndex()
        {
            // An empty selection from the form cancels; otherwise the chosen index is added as a
            // visible series.
            string symbol = SymbolSelectionForm.SelectCustomIndex(chart);
            if (String.IsNullOrEmpty(symbol))
                return;
            AddMultiSymbol(symbol, true);
        }
        public ArrayList GetMainPriceInd()
        {
            ArrayList list = new ArrayList();
            // A one-element list holding the main series' first entry, which requires a loaded
            // CashItem.
            list.Add(chart.CashItem[0]);
            return list;
        }
        /// <summary>
        /// Sorts strips by descending Y, and by descending X within a row. For strips at (10,0) and
        /// (30,0), Compare returns 20, which puts the one at 30 first.
        /// </summary>
        public class HorToolsripComparer : Comparer<CustomToolStrip>
        {
            public override int Compare(CustomToolStrip x, CustomToolStrip y)
            {
                if (x.Location.Y < y.Location.Y)
                {
                    return 1;
                }
                else if (x.Location.Y == y.Location.Y)
                {
                    return -(x.Location.X - y.Location.X);
                }
                else
                {
                    return -1;
                }
            }
        }
        /// <summary>
        /// Ascending by Y only; X is ignored, so strips on one row compare equal.
        /// </summary>
        public class VertToolStripComparer : Comparer<CustomToolStrip>
        {
            public override int Compare(CustomToolStrip x, CustomToolStrip y)
            {
                return x.Location.Y - y.Location.Y;
            }
        }
        private delegate void OrderRefreshHandler(Order order, bool refresh);
        private delegate void PositionRefreshHandler(Position order, bool refresh);
        private delegate void ObjectRefreshHandler(object report, bool refresh);
        private delegate void ScriptLookupHandler(ScriptLookupMode mode, string name);
        public delegate void AmountCahngedHandler(int amount);
    }
}
