/*
 * Keeps the chart's loaded cash item, its symbol and period settings, the series list, the user's
 * drawings and the compared symbols, and paints them into the grids held in ViewStates.
 * SetCashItem builds a ChartDataMatrix over the item and binds it to the main series. DrawChart
 * then reads the matrix by column, with 0 as time, 1 open, 2 close, 3 high, 4 low and 5 volume, to
 * scale and paint every grid. Mouse, key and drag handlers change the selected tool, the cursor
 * bar and the scroll position, and each change ends in a repaint. createWindows and
 * chartWindowsSettings save and restore the layout as XML. Most methods expect InitializeLayout to
 * have run first, because ViewStates[0] is the main grid and seriesList[0] is the main BarSeries.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Xml;

using App.Studies;
using App.Studies.Stick;
using ChartElements;
using Indicators;
using Protocol;

using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.cash;
using com.bravoro.zendetro.cash.indicators;
using com.bravoro.zendetro.util;
using com.bravoro.zendetro.chart.screen;

namespace com.bravoro.zendetro.chart
{
    /// <summary>
    /// Main part of the chart canvas: the loaded cash item and its market data, the series and
    /// drawing objects, the grids (ViewStates) and the painting of bars, scales and objects.
    /// </summary>
    internal partial class ChartPanel
    {
        /// <summary>Width of the price scale at the right of every grid.</summary>
        public const int PriceAxisWidth = 60;
        /// <summary>Height of the time scale at the bottom of the main grid.</summary>
        public const int TimeAxisHeight = 18;

        /// <summary>
        /// Index 0 holds the main BarSeries added by InitializeLayout, which GetMainSeries casts.
        /// SetIndicators and removeIndicatorsBySymbol stop their loops at index 1, so they never
        /// remove it; the script indicators (CustomIndicator) follow it.
        /// </summary>
        private ChartSeriesList seriesList;
        /// <summary>
        /// Holds both user drawings and FixedIndicator entries. The FixedIndicator entries are
        /// skipped by the visibility properties, by the mouse hit test and by createWindows, but
        /// DrawChart still paints them when they are shown.
        /// </summary>
        private ArrayList drawingObjects = new ArrayList();
        /// <summary>
        /// Only held and handed out here; setScreenIndicators stores the caller's list reference
        /// itself, so later changes to that list are seen through getScreenIndicators.
        /// </summary>
        private ArrayList screenIndicators = new ArrayList();
        /// <summary>
        /// Names of these strategies are what createStrategiesXML writes; AddStrategy skips a
        /// strategy the list already contains.
        /// </summary>
        private ArrayList strategies = new ArrayList();
        /// <summary>
        /// The drawing that is selected or being placed. It is set by AddObjTrk and the hit test in
        /// HandleMouseDown, dragged by HandleDrawingMouseMove and deleted by the Delete key in
        /// OnKeyDown.
        /// </summary>
        private ChartDrawingObject activeTool;
        /// <summary>
        /// While non-null, a left click adds a point to this state instead of selecting a drawing;
        /// HandleMouseDown clears it once the state reports IsComplete.
        /// </summary>
        private ChartState directiveInProgress;
        /// <summary>
        /// Never null here: the Symbol and DrawSymbol setters turn null into an empty string, and
        /// SetInstrumentName ignores null.
        /// </summary>
        private string symbol = "";
        /// <summary>
        /// Shown in gray in the top-left corner while there is no data; when it is null, DrawChart
        /// shows symbol instead.
        /// </summary>
        private string loadingSymbol;
        /// <summary>
        /// Shared by Period, TicType and the Get/Set Interval and TicType aliases. A value of zero
        /// or less sends ComparedClose to its tick search and makes the time scale show HH:mm.
        /// </summary>
        private int period = 1;
        /// <summary>
        /// Selects the DrawBars style: 0 line, 1 bar, 3 dot, 4 dot line, 5 forest, 6 solid, and any
        /// other value a candle. The default of 2 therefore draws candles.
        /// </summary>
        private int visualType = 2;
        /// <summary>
        /// Read and written by AmountToLoad, ForceBars, GetBarsCount, GetAmount and SetAmount
        /// alike; only SetAmount raises ChartAmountChanged.
        /// </summary>
        private int amountToLoad = 400;
        private int intervalMode;
        private bool freeScale;
        private bool showSetZero;
        private bool testerMode;
        /// <summary>
        /// SetPassiveMode also disables the control, and selectedBarAllowed returns false while it
        /// is set.
        /// </summary>
        private bool passiveMode;
        private bool realTimeAllowed = true;
        private bool debuggingMode;
        private bool mergedAsSymbols;
        private int mouseMode = 1;
        /// <summary>
        /// Pixels per bar, used by BarAt, XOf and GetMaxVisibleBars. IncreaseBarWidth and
        /// DecreaseBarWidth step it by 2 within 2..40, while the BarWidth setter only raises values
        /// below 2 to 2.
        /// </summary>
        private int barWidth = 6;
        /// <summary>
        /// Holds the count last passed to SetVisibleBars; GetVisibleBars returns it only while
        /// ViewStates is empty.
        /// </summary>
        private int rangeStart;
        /// <summary>
        /// Holds the bar last passed to SetLastBar; GetLastBar returns it only while ViewStates is
        /// empty.
        /// </summary>
        private int rangeEnd;

        public int CashItemReqType;
        public bool IsInitialized;
        public bool AcceptScripts;
        public bool ShowEmptyBars;
        public bool ShowMergeChart;
        public bool TestMode;
        public bool isUpdateLocked;
        public Type[] ItemTypeFilter;
        public int NSTEP_VALUE = 5;
        /// <summary>
        /// -1 until MAX_RANGE is set.
        /// </summary>
        private int maxRange = -1;

        /// <summary>The last bar the range overview selects; the main window moves to it.</summary>
        public int MAX_RANGE
        {
            get { return maxRange; }
            set
            {
                // The value is stored even without grids or data; the main grid is moved only when
                // both exist.
                maxRange = value;
                if (ViewStates.Count > 0 && HasData())
                    ((ChartGrid)ViewStates[0]).LastVisibleBar = value;
            }
        }

        public event ChartWrapper.AmountCahngedHandler ChartAmountChanged;
        public event ScriptHandler ChartScriptAdded;
        public event EventHandler ChartTypeChanged;
        public event ChangeChartNameDelegate ChartSymbolChanged;
        public event EventHandler OnPlotChanged;
        public event EventHandler PropertiesClick;
        public event Const.OnDropOperation GDropOperation;

        /// <summary>
        /// An ArrayList of the chart's series that also answers with the owning panel's item,
        /// period and symbol, so holders of the list can read them without the panel.
        /// </summary>
        internal class ChartSeriesList : ArrayList
        {
            private readonly ChartPanel panel;

            public ChartSeriesList(ChartPanel panel)
            {
                this.panel = panel;
            }

            public bool IsCustom
            {
                // False while no cash item is loaded.
                get { return panel.item != null && panel.item.IsCustom; }
            }

            public int Period
            {
                get { return panel.period; }
            }

            public string Symbol
            {
                get { return panel.symbol; }
            }

            /// <summary>Drops every fixed scale so the grids scale to the visible bars again.</summary>
            public void ResetScale()
            {
                // With AutoYScale set, the next DrawChart recomputes the main grid's top and
                // bottom from the visible bars instead of keeping a fixed range.
                foreach (ChartGrid grid in panel.ViewStates)
                    grid.AutoYScale = true;
                panel.Refresh();
            }

            public void RefreshLocalization()
            {
                // The trade label is read again from Resources, so it follows the current language
                // after a repaint.
                panel.TradeLabel = Resources.getResource("Trade");
                panel.Refresh();
            }
        }

        #region data

        /// <summary>
        /// The setter goes through SetCashItem, so assigning an item also rebuilds the market data
        /// and rebinds the main series.
        /// </summary>
        public CashItem CashItem
        {
            get { return GetCashItem(); }
            set { SetCashItem(value); }
        }

        public CashItem MyInstrument
        {
            get { return item; }
        }

        public ChartSeriesList MainIndicator
        {
            get { return seriesList; }
        }

        public ArrayList Indicators
        {
            get { return seriesList; }
        }

        public CashItem GetCashItem()
        {
            return item;
        }

        public bool IsLoaded
        {
            get { return isLoaded; }
            set { isLoaded = value; }
        }

        public CashItem GetCurrentData()
        {
            return item;
        }

        /// <summary>
        /// Puts a loaded cash item on the chart: the market data is rebuilt over it, the main
        /// series is bound to it and every grid moves to the newest bar.
        /// </summary>
        public void SetCashItem(CashItem value)
        {
            // The previous matrix is disposed before the item changes, so a chart never keeps a
            // matrix built over an item it no longer shows.
            if (marketDataExt != null)
            {
                marketDataExt.Dispose();
                marketDataExt = null;
            }
            // Stored even when null. In that case marketDataExt stays null, HasData is false and
            // DrawChart paints only the symbol text.
            item = value;
            if (item != null)
            {
                // Built only after item is assigned, and symbol and period follow the new item.
                marketDataExt = new ChartDataMatrix(this);
                symbol = item.Symbol;
                period = item.Period;
                // GetMainSeries needs seriesList[0], so InitializeLayout must have run before the
                // first item arrives.
                GetMainSeries().SetData(marketDataExt);
                // StickToEnd makes the next DrawChart move the last bar to the newest one;
                // AutoYScale drops any fixed price range left over from the previous item.
                foreach (ChartGrid grid in ViewStates)
                {
                    grid.StickToEnd = true;
                    grid.AutoYScale = true;
                }
                if (ChartSymbolChanged != null)
                    ChartSymbolChanged();
            }
            // IsReady follows whether an item is loaded, whether value is new or null.
            IsReady = item != null;
            NeedsRedraw = true;
            // Invalidate is skipped before the window handle exists; NeedsRedraw stays set for the
            // first paint.
            if (IsHandleCreated)
                Invalidate();
        }

        public ChartDataMatrix GetMarketData()
        {
            return marketDataExt;
        }

        public ChartDataMatrix GetSeriesData()
        {
            return marketDataExt;
        }

        public ChartDataMatrix GetDataSource()
        {
            return marketDataExt;
        }

        /// <summary>
        /// All three must hold: a matrix, an item and at least one bar. Painting, scrolling and
        /// cursor methods return early otherwise.
        /// </summary>
        public bool HasData()
        {
            return marketDataExt != null && item != null && item.Count > 0;
        }

        /// <summary>Rebinds the main series to the given data and repaints.</summary>
        public void LoadData(ChartDataMatrix data)
        {
            // A null argument with a loaded item rebuilds the matrix and uses it; with no item the
            // main series is bound to null.
            if (data == null && item != null)
                data = marketDataExt = new ChartDataMatrix(this);
            GetMainSeries().SetData(data);
            if (OnPlotChanged != null)
                OnPlotChanged(this, EventArgs.Empty);
            Refresh();
        }

        /// <summary>The number of bars the chart loads and shows (the bars-count editor's value).</summary>
        public int GetBarsCount()
        {
            return amountToLoad;
        }

        public int AmountToLoad
        {
            get { return amountToLoad; }
            set { amountToLoad = value; }
        }

        public int ForceBars
        {
            get { return amountToLoad; }
            set { amountToLoad = value; }
        }

        public int GetAmount()
        {
            return amountToLoad;
        }

        /// <summary>
        /// Unlike the AmountToLoad and ForceBars setters, this raises ChartAmountChanged with the
        /// new count.
        /// </summary>
        public void SetAmount(int value)
        {
            amountToLoad = value;
            if (ChartAmountChanged != null)
                ChartAmountChanged(value);
        }

        public string Symbol
        {
            get { return symbol; }
            set { symbol = value ?? ""; }
        }

        public string DrawSymbol
        {
            get { return symbol; }
            set { symbol = value ?? ""; }
        }

        public string LoadingSymbol
        {
            get { return loadingSymbol; }
            set { loadingSymbol = value; }
        }

        public string GetSymbol() { return symbol; }
        public string getSymbol() { return symbol; }
        public string GetSymbolName() { return symbol; }
        public string GetMainSymbol() { return symbol; }
        public string GetInstrumentName() { return symbol; }

        public void SetInstrumentName(string name)
        {
            // A null name leaves the current symbol as it is.
            if (name != null)
                symbol = name;
        }

        public void setInstrumentName(string name) { SetInstrumentName(name); }
        public void setSymbol(string name) { SetInstrumentName(name); }

        public int Period
        {
            get { return period; }
            set { period = value; }
        }

        public int GetPeriod() { return period; }
        /// <summary>
        /// Prefers the loaded item's period, which can differ from period after setPeriod and
        /// before the next load.
        /// </summary>
        public int getLoadedPeriod() { return item != null ? item.Period : period; }
        public void setPeriod(int value) { period = value; }
        public int GetInterval() { return period; }
        public void SetInterval(int value) { period = value; }
        public int GetIntervalMode() { return intervalMode; }
        public void SetIntervalMode(int value) { intervalMode = value; }

        public int TicType
        {
            get { return period; }
        }

        public int GetTicType() { return period; }
        public void SetTicType(int value) { period = value; }

        public int VisualType
        {
            get { return visualType; }
            set
            {
                // The field is set before ChartTypeChanged is raised, so handlers read the new
                // type; SetChartType goes through here too.
                visualType = value;
                if (ChartTypeChanged != null)
                    ChartTypeChanged(this, EventArgs.Empty);
                Invalidate();
            }
        }

        public int DrawStyle
        {
            get { return visualType; }
        }

        public int GetChartType() { return visualType; }
        public void SetChartType(int value) { VisualType = value; }
        public string getChartTypeAsString() { return Periods.getChartTypeName(visualType); }

        public GraphicType Mode
        {
            get { return GraphType; }
            set { SetGraphType(value); }
        }

        public void SetGraphType(GraphicType value)
        {
            GraphType = value;
            // The relative base is recalculated only when switching to Relative, and before
            // Refresh so the repaint uses it.
            if (value == GraphicType.Relative)
                CalculateRelativeBase();
            Refresh();
        }

        public void SetRelativeCalcType(RelativeCalculationType value)
        {
            // Only stores the type, with no recalculation and no repaint.
            RelativeCalcType = value;
        }

        /// <summary>Relative mode shows the bars as percent of each series' base value.</summary>
        public void UpdateRelativeValues()
        {
            NeedsRedraw = true;
        }

        public string GetRelativeCalculationCaption(RelativeCalculationType type)
        {
            switch (type)
            {
                case RelativeCalculationType.BeginOfTheScreen: return Resources.getResource("chart.relative.beginOfTheScreen");
                case RelativeCalculationType.BeginOfTheData: return Resources.getResource("chart.relative.beginOfTheData");
                case RelativeCalculationType.BeginOfTheDay: return Resources.getResource("chart.relative.beginOfTheDay");
                case RelativeCalculationType.CustomDate: return Resources.getResource("chart.relative.customDate");
                // Any value other than the four named types gets the custom value caption.
                default: return Resources.getResource("chart.relative.customValue");
            }
        }

        public BaseDataCache GetVendorDataCache()
        {
            // Null when there is no item or the item has no parent; otherwise the cache is looked
            // up by the parent's VendorName.
            return (item != null && item.Parent != null) ? DataCache.GetDataCache(item.Parent.VendorName) : null;
        }

        public bool GetShowSetZero() { return showSetZero; }
        public void SetShowSetZero(bool value) { showSetZero = value; }
        public bool getIsSetZeroDimention() { return showSetZero; }
        public bool GetFreeScale() { return freeScale; }
        public void SetFreeScale(bool value) { freeScale = value; }
        public bool GetTesterMode() { return testerMode; }
        /// <summary>
        /// The field and the public TestMode field are both set, so readers of either agree.
        /// </summary>
        public void SetTesterMode(bool value) { testerMode = value; TestMode = value; }
        public void SetPassiveMode(bool value) { passiveMode = value; Enabled = !value; }
        public bool getRealtimeAllowed() { return realTimeAllowed; }
        public void setRealTimeAllowed(bool value) { realTimeAllowed = value; }
        public void setDebuggingMode(bool value) { debuggingMode = value; }
        public bool isChartMergedAsSumbols() { return mergedAsSymbols; }
        public int GetMouseMode() { return mouseMode; }

        #endregion

        #region series, studies and drawing objects

        public ArrayList GetSeries() { return seriesList; }
        public ArrayList getSeries() { return seriesList; }
        public ArrayList getGraph() { return seriesList; }

        public BarSeries GetMainSeries()
        {
            // Throws when seriesList is empty or its first entry is not a BarSeries; getBarSeries
            // returns null in those cases instead.
            return (BarSeries)seriesList[0];
        }

        public BarSeries getBarSeries()
        {
            return seriesList.Count > 0 ? seriesList[0] as BarSeries : null;
        }

        public ArrayList GetDrawingObjects() { return drawingObjects; }
        public ArrayList getDrawingObjects() { return drawingObjects; }
        public ArrayList GraphicsData { get { return drawingObjects; } }
        public ArrayList ChartObjectsCollection { get { return drawingObjects; } }
        public ArrayList getScreenIndicators() { return screenIndicators; }
        public void setScreenIndicators(ArrayList list) { screenIndicators = list; }

        public object getIndicatorFrame()
        {
            return SettingsSource;
        }

        /// <summary>The visibility of each user drawing, one switch per drawing ("drawing.N.visible").</summary>
        public ArrayList GetDrawingProperties()
        {
            ArrayList list = new ArrayList();
            // The N in each name is the index into drawingObjects, skipped entries included. A
            // FixedIndicator at 0 and a drawing at 1 gives only "drawing.1.visible".
            for (int i = 0; i < drawingObjects.Count; i++)
            {
                ChartDrawingObject obj = drawingObjects[i] as ChartDrawingObject;
                if (obj == null || obj is FixedIndicator)
                    continue;
                list.Add(new DynProperty("drawing." + i + ".visible", obj.IsShown(), DynProperty.BOOLEAN, "drawings"));
            }
            return list;
        }

        public void SetDrawingProperties(ArrayList prop)
        {
            // Names are looked up by the same index, so this must run against the list in the
            // order GetDrawingProperties saw it.
            for (int i = 0; i < drawingObjects.Count; i++)
            {
                ChartDrawingObject obj = drawingObjects[i] as ChartDrawingObject;
                DynProperty p = DynProperty.getPropertyByName(prop, "drawing." + i + ".visible");
                // Only bool values are applied; a missing property or another value type leaves
                // that drawing's visibility unchanged.
                if (obj != null && p != null && p.Value is bool)
                    obj.SetVisible((bool)p.Value);
            }
        }

        public ChartDrawingObject GetActiveTool() { return activeTool; }

        /// <summary>A new drawing object joins the chart; its points are placed by the user's next clicks.</summary>
        public void AddObjTrk(ChartState state)
        {
            // A state without a tool is ignored, so no half-set directive is left in progress.
            if (state == null || state.Tool == null)
                return;
            // The tool joins drawingObjects at once, so it is painted, and handed clicks, while
            // its points are still being placed.
            prepareDirectiveDrawing(state);
            activeTool = state.Tool;
            Refresh();
        }

        public void prepareDirectiveDrawing(ChartState state)
        {
            // Passing null ends any placement in progress without removing its tool from
            // drawingObjects.
            directiveInProgress = state;
            if (state != null && state.Tool != null)
            {
                state.Tool.chartPanel = this;
                drawingObjects.Add(state.Tool);
            }
        }

        public ChartState getDirectiveInProgress() { return directiveInProgress; }

        public void AddStrategy(Strategy strategy)
        {
            // The check uses the list's Contains, so the same strategy is not listed twice.
            if (!strategies.Contains(strategy))
                strategies.Add(strategy);
        }

        public void UpdateStrategy(Strategy strategy)
        {
            Refresh();
        }

        public void NotifyVisualSettingsChanged(Strategy strategy)
        {
            Refresh();
        }

        public void SetIndicators(ArrayList list)
        {
            // Walks back to index 1, so everything but the main series at index 0 goes.
            for (int i = seriesList.Count - 1; i > 0; i--)
                seriesList.RemoveAt(i);
            // Only IndicatorBase entries are taken, and a duplicate in the incoming list is added
            // once.
            foreach (object o in list)
                if (o is IndicatorBase && !seriesList.Contains(o))
                    seriesList.Add(o);
            Refresh();
        }

        /// <summary>Takes the symbol's scripts and, when it is a compared symbol, its series off the chart.</summary>
        public void removeIndicatorsBySymbol(string sym)
        {
            // A compared symbol is removed from SeriesMap by its Caller series, which is the key
            // getMultiCashItem(CashItem) added it under.
            ChartData compared = getMultiSymbolBy(sym);
            if (compared != null)
                SeriesMap.Remove(compared.Caller);
            // The loop runs backwards, so each RemoveAt leaves the entries still to be visited at
            // their indexes, and it stops before the main series.
            for (int i = seriesList.Count - 1; i > 0; i--)
            {
                CustomIndicator ci = seriesList[i] as CustomIndicator;
                if (ci != null && ci.Indicator != null && ci.Indicator.Symbol == sym)
                    seriesList.RemoveAt(i);
            }
        }

        public bool IsScript(string name)
        {
            // Null and empty names are false without consulting ScriptNames.
            return !string.IsNullOrEmpty(name) && ScriptNames.Contains(name);
        }

        /// <summary>
        /// A new list over the values each call, so callers can change it without touching
        /// SeriesMap.
        /// </summary>
        public List<ChartData> GetChartDataList() { return new List<ChartData>(SeriesMap.Values); }
        public List<ChartData> getDataList() { return GetChartDataList(); }
        public List<ChartData> GetSeriesList() { return GetChartDataList(); }
        public List<ChartData> StudiesInUse() { return GetChartDataList(); }

        public ArrayList IndicatorStudiesInUse()
        {
            ArrayList list = new ArrayList();
            foreach (object o in seriesList)
                if (o is CustomIndicator)
                    list.Add(o);
            return list;
        }

        public ChartData getMultiSymbolBy(string sym)
        {
            // The first compared symbol whose item has this symbol; entries without an item are
            // skipped, and null comes back when none matches.
            foreach (ChartData d in SeriesMap.Values)
                if (d.CurrentItem != null && d.CurrentItem.Symbol == sym)
                    return d;
            return null;
        }

        public ChartData getMultiCashItem(string sym) { return getMultiSymbolBy(sym); }
        public ChartData GetChart(string sym) { return getMultiSymbolBy(sym); }

        /// <summary>
        /// The compared symbol's data of the cash item; an item other than the main one that has
        /// none yet joins the chart as a compared symbol, in the next track colour.
        /// </summary>
        public ChartData getMultiCashItem(CashItem cash)
        {
            // The main item itself never becomes a compared symbol, so getMultiCashItem(item)
            // returns null.
            ChartData d = GetLinkedMultiSymbol(cash);
            if (d == null && cash != null && cash != item)
            {
                d = new ChartData();
                d.CurrentItem = cash;
                d.Caller = new BarSeries(this);
                // Colours cycle by the count before adding. With 3 colours and 4 compared symbols,
                // the fifth takes iColors[4 % 3], the second colour.
                d.Style = iColors[SeriesMap.Count % iColors.Count];
                SeriesMap.Add(d.Caller, d);
            }
            return d;
        }

        public ChartData cashItemStudies(CashItem cash) { return GetLinkedMultiSymbol(cash); }

        public ChartData GetLinkedMultiSymbol(CashItem cash)
        {
            // Items are matched with ==, not by symbol; a null item finds nothing.
            if (cash == null)
                return null;
            foreach (ChartData d in SeriesMap.Values)
                if (d.CurrentItem == cash)
                    return d;
            return null;
        }

        public void refreshForMultiCashItem(CashItem cash)
        {
            ChartData d = GetLinkedMultiSymbol(cash);
            if (d != null)
            {
                // A new matrix is built over the compared item and the series is rebound to it, so
                // bars that arrived since the last load are drawn.
                d.DataSource = new ChartDataMatrix(this, cash);
                d.Caller.SetData(d.DataSource);
            }
            Refresh();
        }

        public void loadMultiCashItem(bool reload)
        {
            // Only entries that hold an item are told their data has loaded.
            foreach (ChartData d in SeriesMap.Values)
                if (d.CurrentItem != null)
                    d.DoAfterLoad();
            Refresh();
        }

        public void loadAdditionalInfo()
        {
            if (PropertyProviderMain != null)
                PropertyProviderMain.RefreshMarkers();
        }

        /// <summary>Makes sure the market data the tester writes its results into exists.</summary>
        public void prepareExpertAnalyzer()
        {
            // Overlays are cleared first; the matrix is built only when missing, so existing data
            // stays for the tester to write into.
            ClearOverlays();
            if (marketDataExt == null && item != null)
                marketDataExt = new ChartDataMatrix(this);
        }

        public void resetDenominatorValue()
        {
            // Sets the relative base to zero; the next relative calculation or custom value
            // replaces it.
            RelativeValue = 0;
        }

        public bool selectedBarAllowed()
        {
            // False without data and while the chart is passive.
            return HasData() && !passiveMode;
        }

        public void setRangeSelect(bool value)
        {
            IsSelecting = value;
        }

        /// <summary>Whether the wheel moved a selected tool; none moves with it, so the wheel scrolls the bars.</summary>
        public bool MoveFiboHorizontal(bool value)
        {
            return false;
        }

        /// <summary>
        /// Delegates to the main grid; rangeEnd is used only before any grid exists.
        /// </summary>
        public int GetLastBar() { return ViewStates.Count > 0 ? ((ChartGrid)ViewStates[0]).GetLastBar() : rangeEnd; }

        public void SetLastBar(int value)
        {
            rangeEnd = value;
            if (ViewStates.Count > 0)
                ((ChartGrid)ViewStates[0]).SetLastBar(value);
        }

        public int GetVisibleBars() { return ViewStates.Count > 0 ? ((ChartGrid)ViewStates[0]).GetVisibleBars() : rangeStart; }

        public void SetVisibleBars(int value)
        {
            rangeStart = value;
            if (ViewStates.Count > 0)
                ((ChartGrid)ViewStates[0]).SetVisibleBars(value);
        }

        public int BarWidth
        {
            get { return barWidth; }
            set { barWidth = Math.Max(2, value); }
        }

        public int GetMaxVisibleBars()
        {
            int w = Width - PriceAxisWidth;
            // The plot width, the control's width less the price axis, divided by the bar width. A
            // width of 660 with 6 px bars gives 600 / 6 = 100 bars; a control narrower than the
            // axis still gets 1.
            return Math.Max(1, w / Math.Max(2, barWidth));
        }

        #endregion

        #region handlers and events

        /// <summary>
        /// The handler goes both to changeChartNameCalback and to ChartSymbolChanged, so it is kept
        /// in both places.
        /// </summary>
        public void AddChangingChartName(ChangeChartNameDelegate handler) { changeChartNameCalback += handler; ChartSymbolChanged += handler; }
        public void AddEventInterval(EventHandler handler) { PropertiesClick += handler; }
        /// <summary>
        /// Registers with both the event and the amountChangedHandler field.
        /// </summary>
        public void AddChartNameChangedHandler(ChartWrapper.AmountCahngedHandler handler) { ChartAmountChanged += handler; amountChangedHandler += handler; }
        public void AddChartNameChangedHandler(ScriptHandler handler) { ChartScriptAdded += handler; scriptHandler += handler; }
        public void AddChartNameChangedHandler(EventHandler handler) { ChartTypeChanged += handler; }
        public void AddDataChangedHandler(EventHandler handler) { OnPlotChanged += handler; changedHandler += handler; }
        public void addOnGetIndicatorsListener(OnGetIndicators handler) { getIndicatorsHandler += handler; }
        public void removeOnGetIndicatorsListener(OnGetIndicators handler) { getIndicatorsHandler -= handler; }

        public ContextMenuStrip GetContextMenu()
        {
            return ContextMenu;
        }

        private void _MouseDown(object sender, MouseEventArgs e)
        {
            lastMouseArgs = e;
            ClickPosition = new Point(e.X, e.Y);
        }

        private void _DragEnter(object sender, DragEventArgs e)
        {
            // No effect unless a type filter is set and at least one dropped item matches it, so
            // other drags show as not accepted.
            e.Effect = DragDropEffects.None;
            if (ItemTypeFilter == null)
                return;
            if (DroppedItems(e.Data).Count > 0)
                e.Effect = DragDropEffects.Copy;
        }

        private void _DragDrop(object sender, DragEventArgs e)
        {
            // Drops do nothing without a listener or a filter.
            if (GDropOperation == null || ItemTypeFilter == null)
                return;
            List<object> items = DroppedItems(e.Data);
            if (items.Count > 0)
                GDropOperation(items.ToArray());
        }

        /// <summary>
        /// The dropped items of the accepted types. The tables (the watchlist among them) drag
        /// their rows as an object[], whose items count by their own type.
        /// </summary>
        private List<object> DroppedItems(IDataObject data)
        {
            List<object> items = new List<object>();
            // Rows arrive as an object[]; with none the array is empty and only direct formats are
            // checked.
            object[] rows = data.GetDataPresent(typeof(object[])) ? (object[])data.GetData(typeof(object[])) : new object[0];
            foreach (Type t in ItemTypeFilter)
            {
                // The data's own format of the type is taken as one item.
                if (data.GetDataPresent(t))
                    items.Add(data.GetData(t));
                // A row counts only when its runtime type is exactly t, not a subclass of it.
                foreach (object row in rows)
                    if (row != null && row.GetType() == t)
                        items.Add(row);
            }
            return items;
        }

        private void Editor_keyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                // Enter commits the box's value and hides it; the order handler runs only when an
                // order was chosen, and it gets the order index as a string.
                _editorValue = (int)AmountBox.Value;
                AmountBox.Visible = false;
                if (SetOrderAmountHandler != null && chosenOrder >= 0)
                    SetOrderAmountHandler(chosenOrder.ToString(), AmountBox.Value);
            }
            else if (e.KeyCode == Keys.Escape)
            {
                // Escape hides the box and leaves _editorValue unchanged.
                AmountBox.Visible = false;
            }
        }

        private void PanelTickObject_Click(object sender, EventArgs e)
        {
            // Runs only while an order is chosen, and passes its index as a string.
            if (SetNewOrderHandler != null && chosenOrder >= 0)
                SetNewOrderHandler(this, chosenOrder.ToString(), 0, false);
        }

        private void HandleMouseDown(object sender, MouseEventArgs e)
        {
            // Both flags are reset on every press, so only the current button counts.
            isLeftMouseDown = e.Button == MouseButtons.Left;
            isRightMouseDown = e.Button == MouseButtons.Right;
            // A right click opens the context menu at the click and never reaches the tool logic.
            if (isRightMouseDown && ContextMenu != null)
                ContextMenu.Show(this, e.Location);
            // Only left clicks on a chart with at least one grid go on to the tool logic.
            if (!isLeftMouseDown || ViewStates.Count == 0)
                return;
            // A tool being placed takes the click as its next point; a complete tool stays selected.
            if (directiveInProgress != null)
            {
                // The click's pixel coordinates go to the state as they are.
                directiveInProgress.AddPoint(e.X, e.Y);
                if (directiveInProgress.IsComplete)
                    directiveInProgress = null;
                // Cleared so the click that placed a point does not also start a drag in
                // HandleDrawingMouseMove.
                isLeftMouseDown = false;
                Invalidate();
                return;
            }
            // Otherwise the click selects the tool whose point lies under it, for dragging.
            activeTool = null;
            // The search runs from the end, because later drawings are painted on top. The topmost
            // drawing with a point under the cursor wins, and the search stops there.
            for (int i = drawingObjects.Count - 1; i >= 0 && activeTool == null; i--)
            {
                ChartDrawingObject obj = drawingObjects[i] as ChartDrawingObject;
                if (obj == null || obj is FixedIndicator || !obj.IsShown())
                    continue;
                // Every drawing looked at keeps the PointAt result as its selectedPoint; a
                // negative value means the click missed its points.
                obj.selectedPoint = obj.PointAt(this, (ChartGrid)ViewStates[0], e.X, e.Y);
                if (obj.selectedPoint >= 0)
                    activeTool = obj;
            }
            // While a chart alert is edited, a picked line becomes the alert's object.
            if (activeTool != null && IsResizing && ChartHost != null)
                ChartHost.PickAlertObject(activeTool);
            Invalidate();
        }

        /// <summary>The arrow keys scroll and zoom the chart (the wrapper's keyDowned) instead of moving the focus.</summary>
        protected override bool IsInputKey(Keys keyData)
        {
            // The modifier bits are masked off, so Shift or Ctrl with an arrow also reaches
            // OnKeyDown.
            switch (keyData & Keys.KeyCode)
            {
                case Keys.Left:
                case Keys.Right:
                case Keys.Up:
                case Keys.Down:
                    return true;
            }
            return base.IsInputKey(keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Delete removes the selected tool; with none selected the key goes on to the chart's keys.
            if (e.KeyCode == Keys.Delete && activeTool != null && directiveInProgress == null && drawingObjects.Contains(activeTool))
            {
                // Only a placed tool still in the list is deleted; Delete while a tool is being
                // placed goes to the base handler.
                drawingObjects.Remove(activeTool);
                activeTool = null;
                Invalidate();
                return;
            }
            base.OnKeyDown(e);
        }

        private void HandleTradeMouseDown(MouseEventArgs e)
        {
            // Any press drops the chosen order, so no amount or new-order handler acts on a stale
            // index.
            chosenOrder = -1;
        }

        private void HandleClick(object sender, EventArgs e)
        {
            // Focus lets the arrow keys accepted by IsInputKey reach the chart.
            Focus();
        }

        private void HandleMouseUp(object sender, MouseEventArgs e)
        {
            isLeftMouseDown = false;
            isRightMouseDown = false;
            // Releasing a button ends any drag, so the next move does not move a tool.
            isDragging = false;
        }

        private void HandleMouseLeave(object sender, EventArgs e)
        {
            IsHovering = false;
            // -1 keeps the cross-hair from drawing until the cursor is over a bar again.
            CursorIndex = -1;
            Invalidate();
        }

        private void HandleDoubleClick(MouseEventArgs e)
        {
            if (PropertiesClick != null)
                PropertiesClick(this, EventArgs.Empty);
        }

        private void HandleCursorMove(MouseEventArgs e)
        {
            // Repaints only when the bar under the cursor changes and the cross-hair is on, not on
            // every pixel of movement.
            int index = BarAt(e.X);
            if (index != CursorIndex)
            {
                CursorIndex = index;
                if (ShowCross)
                    Invalidate();
            }
        }

        private void HandleDrawingMouseMove(MouseEventArgs e)
        {
            // Moves the grabbed point only while the left button is held over a selected point.
            if (isLeftMouseDown && activeTool != null && activeTool.selectedPoint >= 0 && ViewStates.Count > 0)
            {
                ChartGrid grid = (ChartGrid)ViewStates[0];
                // The point's time comes from the bar under the cursor. Outside the data BarAt
                // gives -1, so TimeAt stores 0.
                activeTool.points[activeTool.selectedPoint][0] = TimeAt(BarAt(e.X));
                activeTool.points[activeTool.selectedPoint][1] = grid.ValueAt(e.Y);
                Invalidate();
            }
        }

        private void HandleOrderMouseMove(MouseEventArgs e)
        {
            isTracking = isLeftMouseDown && chosenOrder >= 0;
        }

        private void RefreshCursorInfo()
        {
            hintText = PriceFormat;
        }

        private void CalculateSelection(List<int> indexes, out decimal amount, out decimal high, out decimal low, out decimal change)
        {
            // All four are zero when there is no data, no index or no usable bar.
            amount = 0m; high = 0m; low = 0m; change = 0m;
            if (!HasData() || indexes == null || indexes.Count == 0)
                return;
            double hi = double.MinValue, lo = double.MaxValue, first = 0, last = 0;
            foreach (int i in indexes)
            {
                // Indexes outside the item's bars are skipped, and so are empty bars whose high
                // and low are both zero.
                if (i < 0 || i >= item.Count)
                    continue;
                double h = marketDataExt[3][i], l = marketDataExt[4][i];
                if (h == 0 && l == 0)
                    continue;
                // The first open that is non-zero starts the change, and each later bar's close
                // overwrites last. Bars (open 10, close 12) then (12, 15) give a change of 15 - 10
                // = 5.
                if (first == 0)
                    first = marketDataExt[1][i];
                last = marketDataExt[2][i];
                hi = Math.Max(hi, h);
                lo = Math.Min(lo, l);
                // Column 5, the volume, is summed over the used bars.
                amount += (decimal)marketDataExt[5][i];
            }
            // When every bar was skipped, high and low stay zero instead of MinValue and MaxValue.
            if (hi == double.MinValue)
                return;
            high = (decimal)hi;
            low = (decimal)lo;
            change = (decimal)(last - first);
        }

        public void Scrolling(int bars)
        {
            if (!HasData())
                return;
            ChartGrid grid = (ChartGrid)ViewStates[0];
            // Positive counts move the view toward newer bars. The bar is not clamped here;
            // DrawChart resets an out-of-range last bar to the newest one.
            grid.SetLastBar(grid.GetLastBar() + bars);
            // Sticking is recomputed, so a scroll that reaches the newest bar follows new data
            // again.
            grid.StickToEnd = grid.GetLastBar() >= marketDataExt[0].Length - 1;
            UpdateScrollBar();
            Refresh();
        }

        public void ReturnBack()
        {
            if (!HasData())
                return;
            ChartGrid grid = (ChartGrid)ViewStates[0];
            grid.StickToEnd = true;
            grid.SetLastBar(marketDataExt[0].Length - 1);
            UpdateScrollBar();
            Refresh();
        }

        public void SetCursor(DateTime time)
        {
            SetCursor(time.Ticks);
        }

        public void SetCursor(long time)
        {
            if (!HasData())
                return;
            // The cross-hair draws this bar only while it lies within the visible range.
            CursorIndex = item.FindInterval(time);
            Refresh();
        }

        public void IncreaseBarWidth()
        {
            // Steps of 2 up to 40: from 38 it goes to 40, and at 40 it stays. The grids are
            // resynced either way.
            if (barWidth < 40)
                barWidth += 2;
            SyncVisibleBars();
            Refresh();
        }

        public void DecreaseBarWidth()
        {
            // Steps down by 2 to no less than 2.
            if (barWidth > 2)
                barWidth -= 2;
            SyncVisibleBars();
            Refresh();
        }

        private void SyncVisibleBars()
        {
            // Every grid gets the main width's bar count, so all windows show the same bars.
            foreach (ChartGrid grid in ViewStates)
                grid.SetVisibleBars(GetMaxVisibleBars());
        }

        public void synchChartUp() { ZoomInView(); }
        public void synchChartDown() { ZoomOutView(); }
        public void synchChartCursorNear() { Scrolling(-1); }
        public void synchChartCursorFar() { Scrolling(1); }

        public void RedrawView()
        {
            NeedsRedraw = true;
            Refresh();
        }

        public void UpdateChartClientWindows()
        {
            LayoutGrids();
            UpdateScrollBar();
        }

        public void SetPropertiesToAllWindows(ArrayList prop)
        {
            foreach (ChartGrid grid in ViewStates)
            {
                // A grid that throws is skipped, so the others still get the properties.
                try { grid.callBack(prop); } catch { }
            }
        }

        public void showTesterControlPanel(bool visible)
        {
            if (toolStrip != null)
                toolStrip.Visible = visible;
        }

        #endregion

        #region xml

        /// <summary>
        /// Restores what createWindows saved: the panel's settings (symbol, period, view), the
        /// windows and the user's drawings. The element stays in XmlRoot for the compared
        /// symbols, which the host restores once the data is loaded.
        /// </summary>
        public void chartWindowsSettings(XmlElement element, bool isCustom)
        {
            // The element is kept in XmlRoot for the compared symbols.
            XmlRoot = element;
            XmlElement panel = element["panel"];
            // The panel's own settings are applied first, before the windows that depend on them.
            if (panel != null)
                callBack(ReadProperties(panel));
            int w = 0;
            foreach (XmlNode node in element.ChildNodes)
            {
                if (node.Name != "window")
                    continue;
                // Windows are matched to ViewStates by position. When the saved layout has more
                // windows than there are grids, AddPanel is called first.
                if (w >= ViewStates.Count)
                    ChartResources.AddPanel(this);
                // A window whose properties fail to apply is skipped silently, and the count still
                // moves on.
                try { ((ChartGrid)ViewStates[w]).callBack(ReadProperties(node)); } catch { }
                w++;
            }
            foreach (XmlNode node in element.ChildNodes)
            {
                if (node.Name != "drawing" || node.Attributes["type"] == null)
                    continue;
                // The type is resolved from the assembly-qualified name createWindows wrote. A
                // drawing that cannot be created is skipped.
                ChartDrawingObject obj = ChartDrawingObject.Create(Type.GetType(node.Attributes["type"].Value), this);
                if (obj == null)
                    continue;
                // A drawing is added only after its properties apply; one that throws is left out.
                try
                {
                    obj.callBack(ReadProperties(node));
                    drawingObjects.Add(obj);
                }
                catch
                {
                }
            }
        }

        private static ArrayList ReadProperties(XmlNode node)
        {
            ArrayList list = new ArrayList();
            // Only element children become properties; text and comment nodes are skipped.
            foreach (XmlNode child in node.ChildNodes)
                if (child.NodeType == XmlNodeType.Element)
                    list.Add(new DynProperty(child));
            return list;
        }

        private static void WriteProperties(XmlElement parent, ArrayList props)
        {
            // Each node is imported deep into the XMLCreator document first, because AppendChild
            // accepts only nodes owned by the parent's document.
            foreach (DynProperty p in props)
                parent.AppendChild(XmlSaverLoader.XMLCreator.ImportNode(p.ToXml(), true));
        }

        /// <summary>The chart's layout as the "chart" element of the screen's settings.</summary>
        public XmlElement createWindows()
        {
            // Children go in this order: panel, windows, drawings, compared symbols, then the main
            // symbol last. chartWindowsSettings finds them by name, so only the order of the
            // windows matters when reading.
            XmlElement chartNode = XmlSaverLoader.XMLCreator.CreateElement("chart");
            chartNode.SetAttribute("symbol", symbol);
            chartNode.SetAttribute("period", period.ToString());
            XmlElement panel = XmlSaverLoader.XMLCreator.CreateElement("panel");
            WriteProperties(panel, Properties);
            chartNode.AppendChild(panel);
            foreach (ChartGrid grid in ViewStates)
            {
                XmlElement win = XmlSaverLoader.XMLCreator.CreateElement("window");
                WriteProperties(win, grid.Properties);
                chartNode.AppendChild(win);
            }
            foreach (object o in drawingObjects)
            {
                ChartDrawingObject obj = o as ChartDrawingObject;
                // FixedIndicator entries are not saved, matching GetDrawingProperties.
                if (obj == null || obj is FixedIndicator)
                    continue;
                XmlElement d = XmlSaverLoader.XMLCreator.CreateElement("drawing");
                d.SetAttribute("type", obj.GetType().AssemblyQualifiedName);
                WriteProperties(d, obj.Properties);
                chartNode.AppendChild(d);
            }
            foreach (ChartData d in SeriesMap.Values)
                chartNode.AppendChild(createSymbolXML(d.CurrentItem.Symbol, d.Caller, d));
            // The main symbol is written with no compared data, so it gets no symbolProperties.
            chartNode.AppendChild(createSymbolXML(symbol, getBarSeries(), null));
            return chartNode;
        }

        /// <summary>
        /// A symbol as the host restores it once the data is loaded: its series' settings, its
        /// scripts and, for a compared symbol, its series' properties.
        /// </summary>
        private XmlElement createSymbolXML(string sym, BarSeries series, ChartData compared)
        {
            XmlElement s = XmlSaverLoader.XMLCreator.CreateElement("symbol");
            s.SetAttribute("name", sym);
            s.SetAttribute("freezed", series.Freezed.ToString());
            s.SetAttribute("collapsed", series.Collapsed.ToString());
            s.SetAttribute("showLastPrice", series.ShowLastPrice.ToString());
            foreach (object o in seriesList)
            {
                CustomIndicator ci = o as CustomIndicator;
                // The scripts are matched by symbol name, so every script on that symbol is
                // written under it.
                if (ci == null || ci.Indicator == null || ci.Indicator.Symbol != sym)
                    continue;
                XmlElement ind = XmlSaverLoader.XMLCreator.CreateElement("symbolIndicator");
                ind.SetAttribute("name", ci.Indicator.Name);
                WriteProperties(ind, ci.Properties);
                s.AppendChild(ind);
            }
            if (compared != null)
            {
                XmlElement props = XmlSaverLoader.XMLCreator.CreateElement("symbolProperties");
                WriteProperties(props, compared.Properties);
                s.AppendChild(props);
            }
            return s;
        }

        public XmlElement createStrategiesXML()
        {
            XmlElement list = XmlSaverLoader.XMLCreator.CreateElement("strategies");
            // Only each strategy's name is written.
            foreach (Strategy s in strategies)
            {
                XmlElement e = XmlSaverLoader.XMLCreator.CreateElement("strategy");
                e.SetAttribute("name", s.Name);
                list.AppendChild(e);
            }
            return list;
        }

        #endregion

        #region layout and painting

        private void InitializeLayout()
        {
            // A click focuses the chart (HandleClick), so its keys reach keyDowned.
            SetStyle(ControlStyles.Selectable, true);
            // The main series must go in first, as index 0, before any other series.
            seriesList.Add(new BarSeries(this));
            // The main grid spans the control less the price axis, with at least 1 pixel each way.
            ChartGrid main = new ChartGrid("main", this, 0, 0, Math.Max(1, Width - PriceAxisWidth), Math.Max(1, Height), BackgroundColor, BackgroundColor, GridColor, 2, true, 0);
            main.SetVisibleBars(GetMaxVisibleBars());
            ViewStates.Add(main);
        }

        /// <summary>
        /// The main grid takes the whole height when alone; further grids share the lower third.
        /// </summary>
        private void LayoutGrids()
        {
            int w = Math.Max(1, Width - PriceAxisWidth);
            int h = Math.Max(1, Height - TimeAxisHeight);
            int n = ViewStates.Count;
            // Integer thirds. With a height of 272 and 3 grids the main grid gets 181, each of the
            // other two gets (272 - 181) / 2 = 45, and 1 pixel is left over at the bottom.
            int mainH = n > 1 ? h * 2 / 3 : h;
            int restH = n > 1 ? (h - mainH) / (n - 1) : 0;
            int y = 0;
            for (int i = 0; i < n; i++)
            {
                ChartGrid grid = (ChartGrid)ViewStates[i];
                grid.OriginX = 0;
                grid.OriginY = y;
                grid.Width = w;
                grid.Height = i == 0 ? mainH : restH;
                y += grid.Height;
            }
        }

        /// <summary>Bar index under the x coordinate in the main grid, -1 outside the data.</summary>
        public int BarAt(int x)
        {
            if (!HasData() || ViewStates.Count == 0)
                return -1;
            ChartGrid grid = (ChartGrid)ViewStates[0];
            // The first visible bar is last - visible + 1, not clamped at 0. With last 499, 100
            // visible and 6 px bars, x = 30 gives 400 + 30 / 6 = 405.
            int first = grid.GetLastBar() - grid.GetVisibleBars() + 1;
            int index = first + x / Math.Max(1, barWidth);
            // Indexes past the matrix's time column are -1, so the cursor and drags stay within
            // the data.
            if (index < 0 || index >= marketDataExt[0].Length)
                return -1;
            return index;
        }

        private double TimeAt(int index)
        {
            if (index < 0 || !HasData())
                return 0;
            // Indexes past the item's real bars take the time of its last bar.
            return marketDataExt[0][Math.Min(index, item.Count - 1)];
        }

        /// <summary>X coordinate of the middle of a bar in the main grid.</summary>
        public int XOf(int index)
        {
            ChartGrid grid = (ChartGrid)ViewStates[0];
            int first = grid.GetLastBar() - grid.GetVisibleBars() + 1;
            // The inverse of BarAt. With the same view, bar 405 gives (405 - 400) * 6 + 3 = 33,
            // and 33 / 6 leads BarAt back to 405.
            return (index - first) * barWidth + barWidth / 2;
        }

        /// <summary>
        /// Paints the background, then per grid the scale of the visible bars, the bars in the
        /// chosen style, the price scale and the last price, then the time scale, the drawing
        /// objects and the cross-hair.
        /// </summary>
        private void DrawChart(Graphics g)
        {
            if (g == null)
                return;
            // The control's BackColor is used unless it is empty, in which case BackgroundColor is
            // used.
            g.Clear(BackColor.IsEmpty ? BackgroundColor : BackColor);
            if (ViewStates.Count == 0)
                return;
            // The layout is redone on every paint, so a resize or an added grid takes effect
            // without a separate call.
            LayoutGrids();
            ChartGrid main = (ChartGrid)ViewStates[0];
            if (!HasData())
            {
                using (Font f = new Font(FontFamily.GenericSansSerif, 9))
                    g.DrawString(string.IsNullOrEmpty(loadingSymbol ?? symbol) ? "" : (loadingSymbol ?? symbol), f, Brushes.Gray, 10, 10);
                return;
            }
            int length = marketDataExt[0].Length;
            int visible = GetMaxVisibleBars();
            // The visible count follows the current width on each paint.
            main.SetVisibleBars(visible);
            // The last bar snaps to the newest one when sticking to the end or after scrolling out
            // of range.
            if (main.StickToEnd || main.GetLastBar() >= length || main.GetLastBar() < 0)
                main.SetLastBar(length - 1);
            UpdateScrollBar();
            int last = main.GetLastBar();
            // Clamped only for the loops; XOf still counts from last - visible + 1. With 50 bars
            // and 100 visible, that origin is -50, so bar 0 sits at x = 303 and the data is
            // right-aligned.
            int first = Math.Max(0, last - visible + 1);
            int realCount = item.Count;

            double hi = double.MinValue, lo = double.MaxValue;
            // Bars past item.Count are skipped, and empty bars (high and low zero) do not widen
            // the range.
            for (int i = first; i <= last && i < realCount; i++)
            {
                double h = marketDataExt[3][i], l = marketDataExt[4][i];
                if (h == 0 && l == 0)
                    continue;
                hi = Math.Max(hi, h);
                lo = Math.Min(lo, l);
            }
            // Compared closes widen the range too, so their lines stay inside the grid.
            foreach (ChartData d in SeriesMap.Values)
                for (int i = first; i <= last && i < realCount; i++)
                {
                    double c = ComparedClose(d, i);
                    if (c != 0)
                    {
                        hi = Math.Max(hi, c);
                        lo = Math.Min(lo, c);
                    }
                }
            // With no usable value the range defaults to 0..1.
            if (hi == double.MinValue)
            {
                hi = 1; lo = 0;
            }
            // The scale is also recomputed when a fixed range has become invalid (top not above
            // bottom).
            if (main.AutoYScale || main.GetMaxValue() <= main.GetMinValue())
            {
                // The padding is 5% of the range on each side: 100..110 becomes 99.5..110.5. A
                // flat 50..50 is padded by 0.5 plus a tiny amount so the range is never zero.
                double pad = (hi - lo) * 0.05;
                if (pad == 0)
                    pad = Math.Abs(hi) * 0.01 + 1e-6;
                main.SetMaxValue(hi + pad);
                main.SetMinValue(lo - pad);
            }
            // The scale and the plot area just used are published for the rest of the chart's
            // code.
            ScaleTop = main.GetMaxValue();
            ScaleBottom = main.GetMinValue();
            PlotBounds = new Rectangle(main.OriginX, main.OriginY, main.Width, main.Height);

            using (Pen gridPen = new Pen(GridColor))
            using (Pen axisPen = new Pen(Color.DimGray))
            using (Font font = new Font(FontFamily.GenericSansSerif, 7))
            {
                gridPen.DashStyle = DashStyle.Dot;
                // price scale
                int steps = Math.Max(2, main.Height / 40);
                // One label about every 40 pixels, at least 2 steps. A 181 px grid gives 4 steps
                // and 5 labels, from the bottom value to the top value.
                for (int s = 0; s <= steps; s++)
                {
                    double v = main.GetMinValue() + (main.GetMaxValue() - main.GetMinValue()) * s / steps;
                    int y = main.YOf(v);
                    if (ShowGrid || main.GridLinesVisible)
                        g.DrawLine(gridPen, main.OriginX, y, main.OriginX + main.Width, y);
                    g.DrawString(FormatPrice(v), font, Brushes.Black, main.Width + 3, y - 6);
                }
                // The vertical axis line sits at the grid's right edge and the horizontal one at
                // its bottom.
                g.DrawLine(axisPen, main.Width, 0, main.Width, main.OriginY + main.Height);
                g.DrawLine(axisPen, 0, main.OriginY + main.Height, main.Width, main.OriginY + main.Height);

                // Volume is painted before the bars, so the bars cover its columns.
                if (ShowVolume)
                    DrawVolume(g, main, first, last, realCount);
                // Bars, then compared lines, then the script lines, so each later layer draws over
                // the earlier ones.
                DrawBars(g, main, first, last, realCount);
                DrawComparedSymbols(g, main, first, last, realCount);
                DrawIndicators(g, font, first, last);

                // time scale
                int labelEvery = Math.Max(1, 80 / Math.Max(1, barWidth));
                // A label about every 80 pixels: with 6 px bars, every 13th bar, about 78 px
                // apart.
                for (int i = first; i <= last && i < realCount; i += labelEvery)
                {
                    int x = XOf(i);
                    DateTime t = new DateTime((long)marketDataExt[0][i]);
                    // Intraday and tick periods show the time; other periods show the date.
                    string text = Periods.IsIntraday(period) || period <= 0 ? t.ToString("HH:mm") : t.ToString("dd.MM.yy");
                    g.DrawLine(axisPen, x, main.OriginY + main.Height, x, main.OriginY + main.Height + 3);
                    g.DrawString(text, font, Brushes.Black, x - 12, main.OriginY + main.Height + 3);
                }

                // last price
                double lastClose = marketDataExt[2][realCount - 1];
                // The label sits at the newest real bar's close whatever the scroll position.
                int ly = main.YOf(lastClose);
                g.FillRectangle(Brushes.Black, main.Width + 1, ly - 7, PriceAxisWidth - 2, 14);
                g.DrawString(FormatPrice(lastClose), font, Brushes.White, main.Width + 3, ly - 6);

                // title
                if (ShowTitle)
                    g.DrawString(symbol + " " + Periods.getTicNameShort(period, item.IsCustom), TitleFont, Brushes.DimGray, 4, 2);

                // drawing objects
                for (int i = 0; i < drawingObjects.Count; i++)
                {
                    // Drawings are painted in list order, FixedIndicator entries included, so
                    // later ones lie on top, which matches the reverse hit test in
                    // HandleMouseDown.
                    ChartDrawingObject obj = drawingObjects[i] as ChartDrawingObject;
                    if (obj != null && obj.IsShown())
                        obj.Paint(g, this, main);
                }

                // cross-hair
                if (ShowCross && IsHovering && CursorIndex >= first && CursorIndex <= last)
                {
                    // The vertical line goes through the middle of the cursor's bar.
                    int x = XOf(CursorIndex);
                    g.DrawLine(DashedPen, x, main.OriginY, x, main.OriginY + main.Height);
                    g.DrawLine(DashedPen, 0, MousePosition.Y, main.Width, MousePosition.Y);
                }
            }
        }

        private void DrawBars(Graphics g, ChartGrid grid, int first, int last, int realCount)
        {
            Color up = GainColor, down = LossColor;
            using (Pen upPen = new Pen(up))
            using (Pen downPen = new Pen(down))
            using (SolidBrush upBrush = new SolidBrush(up))
            using (SolidBrush downBrush = new SolidBrush(down))
            using (Pen linePen = new Pen(CursorColor, 1.5f))
            {
                Point prev = Point.Empty;
                bool hasPrev = false;
                // The body is 2 px narrower than the bar slot, at least 1, which leaves a gap
                // between neighbours.
                int body = Math.Max(1, barWidth - 2);
                for (int i = first; i <= last && i < realCount; i++)
                {
                    double o = marketDataExt[1][i], c = marketDataExt[2][i], h = marketDataExt[3][i], l = marketDataExt[4][i];
                    // Empty bars are skipped without resetting prev, so line and area styles
                    // bridge the gap to the next real bar.
                    if (h == 0 && l == 0)
                        continue;
                    int x = XOf(i);
                    int yo = grid.YOf(o), yc = grid.YOf(c), yh = grid.YOf(h), yl = grid.YOf(l);
                    // An unchanged bar counts as rising.
                    bool rising = c >= o;
                    Pen pen = rising ? upPen : downPen;
                    switch (visualType)
                    {
                        case 0: // line
                        case 4: // dot line
                            Point p = new Point(x, yc);
                            if (hasPrev)
                                g.DrawLine(linePen, prev, p);
                            // Dot-line dots are drawn in the rising colour whatever the bar's
                            // direction.
                            if (visualType == 4)
                                g.FillEllipse(upBrush, x - 2, yc - 2, 4, 4);
                            prev = p;
                            hasPrev = true;
                            break;
                        case 3: // dot
                            g.FillEllipse(rising ? upBrush : downBrush, x - 2, yc - 2, 4, 4);
                            break;
                        case 1: // bar
                            g.DrawLine(pen, x, yh, x, yl);
                            // The open tick goes left of the bar and the close tick right of it.
                            g.DrawLine(pen, x - body / 2, yo, x, yo);
                            g.DrawLine(pen, x, yc, x + body / 2, yc);
                            break;
                        case 5: // forest
                            g.DrawLine(pen, x, grid.OriginY + grid.Height, x, yc);
                            break;
                        case 6: // solid
                            Point q = new Point(x, yc);
                            // The area between two successive closes and the grid's bottom is
                            // filled, so the first bar draws nothing.
                            if (hasPrev)
                                g.FillPolygon(upBrush, new Point[] { prev, q, new Point(x, grid.OriginY + grid.Height), new Point(prev.X, grid.OriginY + grid.Height) });
                            prev = q;
                            hasPrev = true;
                            break;
                        default: // candle
                            g.DrawLine(pen, x, yh, x, yl);
                            int top = Math.Min(yo, yc);
                            // The body height is at least 1 pixel, so a bar with the same open and
                            // close still shows.
                            int height = Math.Max(1, Math.Abs(yo - yc));
                            g.FillRectangle(rising ? upBrush : downBrush, x - body / 2, top, body, height);
                            break;
                    }
                }
            }
        }

        /// <summary>The compared symbols: each a line of its closes at the main bars' times, named beside the title.</summary>
        private void DrawComparedSymbols(Graphics g, ChartGrid grid, int first, int last, int realCount)
        {
            // Numbering starts at 1, so the first name sits 14 px below the title row.
            int n = 1;
            foreach (ChartData d in SeriesMap.Values)
            {
                using (Pen pen = new Pen(d.Style != null ? d.Style.BorderColor : Color.Gray, 1.5f))
                using (SolidBrush brush = new SolidBrush(pen.Color))
                {
                    // The end is clamped to the last real bar, and a zero close becomes NaN so the
                    // line breaks where the symbol has no bar.
                    DrawValueLine(g, pen, grid, first, Math.Min(last, realCount - 1), delegate(int i)
                    {
                        double c = ComparedClose(d, i);
                        return c == 0 ? double.NaN : c;
                    });
                    if (ShowTitle && d.CurrentItem != null)
                        g.DrawString(d.CurrentItem.Symbol, SmallFont, brush, 4, 4 + 14 * n++);
                }
            }
        }

        /// <summary>
        /// Close of the compared symbol's bar at the time of main bar i (on ticks, whose open time is their
        /// close time, of its last tick at or before it); 0 when it has none.
        /// </summary>
        private double ComparedClose(ChartData d, int i)
        {
            if (d.CurrentItem == null || d.CurrentItem.Count == 0)
                return 0;
            long time = (long)marketDataExt[0][i];
            // For bar periods, the compared bar is the one whose interval holds the main bar's
            // time.
            if (period > 0)
            {
                int j = d.CurrentItem.FindInterval(time);
                return j < 0 ? 0 : d.CurrentItem.GetClose(j);
            }
            // Ticks: lo ends one past the last tick whose open time is at or before the main tick's.
            int lo = 0, hi = d.CurrentItem.Count;
            // Upper-bound binary search, which needs the open times in ascending order. With open
            // times 10, 20, 30 and time 25, lo ends at 2 and the close of index 1 is returned; a
            // time of 5 leaves lo at 0 and gives 0.
            while (lo < hi)
            {
                int mid = (lo + hi) / 2;
                if (d.CurrentItem.GetOpenTime(mid) <= time)
                    lo = mid + 1;
                else
                    hi = mid;
            }
            return lo == 0 ? 0 : d.CurrentItem.GetClose(lo - 1);
        }

        /// <summary>
        /// The lines of the script indicators over the visible bars, each in its window; a window
        /// below the main one is scaled to the values of its indicators.
        /// </summary>
        private void DrawIndicators(Graphics g, Font font, int first, int last)
        {
            // Each window draws only the visible script indicators whose WindowNumber is its own
            // index.
            for (int w = 0; w < ViewStates.Count; w++)
            {
                ChartGrid grid = (ChartGrid)ViewStates[w];
                List<PTLIndicator> scripts = new List<PTLIndicator>();
                double hi = double.MinValue, lo = double.MaxValue;
                foreach (object o in seriesList)
                {
                    CustomIndicator ci = o as CustomIndicator;
                    if (ci == null || ci.Indicator == null || !ci.IsVisible || ci.WindowNumber() != w)
                        continue;
                    scripts.Add(ci.Indicator);
                    for (int line = 0; line < ci.Indicator.LinesCount; line++)
                        for (int i = first; i <= last; i++)
                        {
                            // Chart bars are mapped to script bars first, so the time gaps (-1)
                            // are left out of the range.
                            int k = ScriptIndex(i);
                            if (k >= 0 && IsLineValue(ci.Indicator, line, k))
                            {
                                hi = Math.Max(hi, ci.Indicator[line][k]);
                                lo = Math.Min(lo, ci.Indicator[line][k]);
                            }
                        }
                }
                if (scripts.Count == 0)
                    continue;
                // Only lower windows are rescaled to their lines. Scripts in the main window share
                // its price scale, and the clip cuts off any part outside it.
                if (w > 0 && hi != double.MinValue)
                {
                    double pad = (hi - lo) * 0.05 + Math.Abs(hi) * 1e-6 + 1e-9;
                    grid.SetMaxValue(hi + pad);
                    grid.SetMinValue(lo - pad);
                    g.DrawLine(Pens.DimGray, 0, grid.OriginY, grid.Width + PriceAxisWidth, grid.OriginY);
                    g.DrawString(FormatPrice(hi), font, Brushes.Black, grid.Width + 3, grid.YOf(hi) - 6);
                    g.DrawString(FormatPrice(lo), font, Brushes.Black, grid.Width + 3, grid.YOf(lo) - 6);
                }
                // The clip keeps each window's lines out of the other windows and the price axis.
                g.SetClip(new Rectangle(grid.OriginX, grid.OriginY, grid.Width, grid.Height));
                foreach (PTLIndicator ind in scripts)
                    for (int line = 0; line < ind.LinesCount; line++)
                    {
                        if (!ind.LineVisible[line])
                            continue;
                        // The delegate reads the loop's line variable. DrawValueLine calls it
                        // before line changes, so each pass reads its own line.
                        using (Pen pen = new Pen(Color.FromArgb(ind.LineColors[line]), Math.Max(1, ind.LineWidth[line])))
                            DrawValueLine(g, pen, grid, first, last, delegate(int i) { int k = ScriptIndex(i); return k >= 0 && IsLineValue(ind, line, k) ? ind[line][k] : double.NaN; });
                    }
                // The clip is reset so the next window and the later layers are not clipped.
                g.ResetClip();
            }
        }

        /// <summary>A line through the values of bars first..last; a bar without a value (NaN) breaks it.</summary>
        private void DrawValueLine(Graphics g, Pen pen, ChartGrid grid, int first, int last, Func<int, double> valueAt)
        {
            Point prev = Point.Empty;
            bool hasPrev = false;
            for (int i = first; i <= last; i++)
            {
                double v = valueAt(i);
                // A missing value ends the segment, so the next value starts a new one instead of
                // joining across the gap.
                if (double.IsNaN(v))
                {
                    hasPrev = false;
                    continue;
                }
                Point p = new Point(XOf(i), grid.YOf(v));
                if (hasPrev)
                    g.DrawLine(pen, prev, p);
                prev = p;
                hasPrev = true;
            }
        }

        /// <summary>
        /// The script's bar of chart bar i: a script runs over the real bars only, so the bars of
        /// the chart's time gaps have none (-1).
        /// </summary>
        private int ScriptIndex(int i)
        {
            // Bars past the item's real bars have no script bar; the rest go through
            // GetCollapsedIndex.
            return i < item.Count ? item.GetCollapsedIndex(i) : -1;
        }

        /// <summary>A bar of the line that holds a value (not past its data, not the line's empty value).</summary>
        private static bool IsLineValue(PTLIndicator ind, int line, int i)
        {
            // A line's values start at its TimeShift; indexes before it, or past its length plus
            // the shift, are gaps.
            if (i < ind.TimeShift[line] || i >= ind[line].Length + ind.TimeShift[line])
                return false;
            double v = ind[line][i];
            return !double.IsNaN(v) && v != ind.EmptyValue[line];
        }

        /// <summary>Volume as columns over the lowest fifth of the grid, scaled to the largest visible volume.</summary>
        private void DrawVolume(Graphics g, ChartGrid grid, int first, int last, int realCount)
        {
            double max = 0;
            for (int i = first; i <= last && i < realCount; i++)
                max = Math.Max(max, marketDataExt[5][i]);
            // With no positive volume nothing is drawn, which also avoids a division by zero.
            if (max <= 0)
                return;
            // The columns use the lowest fifth of the grid, rising from its bottom.
            int height = grid.Height / 5;
            int bottom = grid.OriginY + grid.Height;
            int body = Math.Max(1, barWidth - 2);
            using (SolidBrush b = new SolidBrush(Color.FromArgb(70, Color.SteelBlue)))
            {
                for (int i = first; i <= last && i < realCount; i++)
                {
                    // A volume of 500 with a maximum of 1000 in a 36 px band gives an 18 px
                    // column; zero-height columns are skipped.
                    int h = (int)(marketDataExt[5][i] * height / max);
                    if (h > 0)
                        g.FillRectangle(b, XOf(i) - body / 2, bottom - h, body, h);
                }
            }
        }

        private string FormatPrice(double value)
        {
            try
            {
                // The instrument's own price format when its precision is known.
                if (DataCache != null && item != null && DataCache.getPrecision(item.Symbol) > 0)
                    return DataCache.formatPrice(item.Symbol, (float)value);
            }
            catch
            {
            }
            // Without a known precision, or when the cache throws, the value is shown with up to
            // five decimals, so 1.234567 becomes "1.23457".
            return value.ToString("0.#####");
        }

        #endregion
    }
}
