/*
 * Connects a chart control to the graph-object and window queries used by scripts, to trade
 * markers, quotes and history loading, and to saving and restoring its settings as XML. Setting
 * Symbol or Period calls ReloadHistory. That call records the requested cash item and sets
 * reloadPending, so LoadHistoryCallback takes only the matching load. OnCashItemLoaded then gives
 * the loaded item to the chart, and once OnLoad has set isLoading, ReloadChartState moves the
 * quote subscription, rebuilds user indicators and restores overlay symbols from saved XML.
 * newQuote repaints on each quote and runs alert checks on the chart's thread, and Dispose
 * detaches every handler before releasing the controls.
 */
using System;
using System.Windows.Forms;
using System.Threading;

using System.Xml;
using System.Collections;
using com.bravoro.zendetro.util;
using com.bravoro.zendetro.message;
using static com.bravoro.zendetro.util.XmlSaverLoader;
using com.bravoro.zendetro.cache;
using PTLRuntime.Shared;
using System.Collections.Generic;
using Crownwood.DotNetMagic.Controls;
using com.bravoro.zendetro.cash.indicators;
using com.bravoro.zendetro.cash;
using com.bravoro.zendetro.chart.screen;
using App.Studies.Stick;
using Protocol;



namespace com.bravoro.zendetro.chart {
	public partial class ChartWrapper : System.Windows.Forms.Panel, IChartProvider, IGraphObjectProvider, IQuoteListener {

		/// <summary>
		/// This accessor and the five after it pass their arguments unchanged to the chart's main
		/// property provider and return its result, failure values included.
		/// </summary>
		public double ObjectGet(string name, int prop_id) {
			return chart.PropertyProviderMain.ObjectGet( name, prop_id );
		}

		public bool ObjectSet(string name, int prop_id, double value) {
			return chart.PropertyProviderMain.ObjectSet(name, prop_id, value);
		}

		public string ObjectGetFiboDesciption(string name, int index) {
			return chart.PropertyProviderMain.ObjectGetFiboDescription( name, index );
		}

		public int ObjectGetShiftByValue(string name, double value) {
			return chart.PropertyProviderMain.ObjectGetShiftByValue(name, value);
		}

		public double ObjectGetValueByShift(string name, int shift) {
			return chart.PropertyProviderMain.ObjectGetValueByShift(name, shift);
		}

		public bool ObjectSetFiboDescription(string name, int index, string text) {
			return chart.PropertyProviderMain.ObjectSetFiboDescription( name, index, text );
		}

		/// <summary>
		/// Window 0 is the first view state. Each window query casts its view state to ChartGrid.
		/// </summary>
		int IGraphObjectProvider.WindowBarsPerChart() {
			ChartGrid data = (ChartGrid) chart.ViewStates[0];
			return data.VisibleBars;
		}

		/// <summary>
		/// Gets the left-most visible bar index of window 0 from its right edge and width.
		/// </summary>
		int IGraphObjectProvider.WindowFirstVisibleBar() {
			ChartGrid data = (ChartGrid) chart.ViewStates[0];
			// LastVisibleBar is used as the right-most visible bar, so the left edge is
			// LastVisibleBar - VisibleBars + 1. Example: 250 and 100 give 151.
			return data.LastVisibleBar - data.VisibleBars + 1;
		}

		/// <summary>
		/// Counts the bars of the first series in the chart's cash item, so a cash item must be
		/// loaded.
		/// </summary>
		int IGraphObjectProvider.WindowBarsTotal() {
			return chart.CashItem[0].Length;
		}


		/// <summary>
		/// Only script indicators are searched, and they are matched by short name. The first match
		/// in Indicators order wins, and -1 means no match.
		/// </summary>
		int IGraphObjectProvider.WindowFind(String name) {
			foreach (IndicatorBase indicator in chart.Indicators) {
				CustomIndicator window = indicator as CustomIndicator;
				if (window != null && window.Indicator != null && window.Indicator.ShortName == name) {
					return window.WindowIndex;
				}
			}
			return -1;
		}

		/// <summary>
		/// A selected window reports false. Otherwise the result is the visibility of the first
		/// script indicator placed in that window, and false when the window has none.
		/// </summary>
		bool IGraphObjectProvider.WindowIsVisible(int index) {
			ChartGrid data = (ChartGrid) chart.ViewStates[index];
			if (data.IsSelected)
				return false;
			foreach (IndicatorBase indicator in chart.Indicators) {
				CustomIndicator window = indicator as CustomIndicator;
				if (window != null && window.WindowIndex == index)
					return window.IsVisible;
			}
			return false;
		}

		/// <summary>
		/// MaxY and MinY are the window's current vertical scale bounds.
		/// </summary>
		double IGraphObjectProvider.WindowPriceMax(int index) {
			ChartGrid data = (ChartGrid) chart.ViewStates[index];
			return data.MaxY;
		}

		double IGraphObjectProvider.WindowPriceMin(int index) {
			ChartGrid data = (ChartGrid) chart.ViewStates[index];
			return data.MinY;
		}

		/// <summary>
		/// Refresh repaints this panel and its child controls at once.
		/// </summary>
		void IGraphObjectProvider.WindowRedraw() {
			this.Refresh();
		}

		int IGraphObjectProvider.WindowsTotal() {
			return chart.ViewStates.Count;
		}

		/// <summary>
		/// The argument must be a TradeMarker; any other type throws InvalidCastException here.
		/// </summary>
		public void addTrade(object tool) {
			chart.PropertyProviderMain.addTradeTool((TradeMarker)tool);
		}

		public void addTradeClosed(object tool) {
			chart.PropertyProviderMain.addClosedTradeTool((TradeMarker)tool);
		}
		/// <summary>
		/// Target of the marshalled call in removeTrade. The trade id arrives as the sender, so
		/// ToString recovers it.
		/// </summary>
		private void OnTradeRemoveRequested(object o, EventArgs e) {
			removeTrade(o.ToString());
		}

		/// <summary>
		/// Off the chart's thread, the method re-enters itself through Invoke, which blocks until
		/// the UI thread has removed the marker. The id travels as the sender argument.
		/// </summary>
		public void removeTrade(String id) {
			if (chart.InvokeRequired) {
				chart.Invoke(new EventHandler(OnTradeRemoveRequested), new object[] { id, null });
				return;
			}
			chart.PropertyProviderMain.removeTradeTool(id);
			chart.Refresh(); // updates the whole chart control
		}

		/// <summary>
		/// Clears open trade markers through the provider, then repaints the chart.
		/// </summary>
		public void removeAllTrades() {
			chart.PropertyProviderMain.removeAllTradeTools();
			chart.Refresh();
		}

		/// <summary>
		/// Returns null until a data cache is attached. Otherwise it returns the cache's sorted
		/// instrument names, which needs the cache to implement IQuoteListenerController.
		/// </summary>
		public String[] GetSortedSymbols() {
			if (dataCache == null) {
				return null;
			}
			return ((IQuoteListenerController)dataCache).getSortedInstruments();
		}

		#region quotes event handler
		/// <summary>
		/// New events and news items are passed on with true as the second argument.
		/// </summary>
		private void OnEventAdded(Event e) {
			addEvent(e, true);
		}
		private void OnNewsBatchAdded(BaseDataCache sender, News[] newsItems) {}
		private void OnNewsAdded(BaseDataCache sender, News news) {
			addNews(news, true);
		}
		#endregion

		/// <summary>
		/// Delegate removal compares target and method, so a new ScriptHandler instance detaches
		/// the one added earlier. Without a data cache this does nothing.
		/// </summary>
		internal void UnsubscribeIndicatorScriptChanged() {
			if (dataCache != null) {
				this.dataCache.IndicatorManager.ScriptChanged -= new ScriptHandler(this.IndicatorManager_ScriptChanged);
			}
		}

		/// <summary>
		/// Order matters in teardown. Quote listeners are removed while dataCache is still set and
		/// before the chart is disposed, because RemoveQuoteListener calls dataCache.removeListener
		/// and reads chart.CashItem for the bar type. dataCache is cleared only near the end.
		/// </summary>
		protected override void Dispose(bool disposing) {
			// From the finalizer (at process exit) the controls are left alone: they belong to the UI thread.
			if (!disposing) {
				base.Dispose(disposing);
				return;
			}
			if (null != dataCache) {
				dataCache.StrategyEdit -= new EditCollectDelegate(StrategyEditor);
				dataCache.OnNewsAddEvent -= new OnAddNewsDelegate(OnNewsAdded);
				dataCache.OnNewsRemoveEvent -= new OnRemoveNewsDelegate(OnNewsBatchAdded);
				dataCache.EventsCache.AddEvent -= new AddEventHandler(OnEventAdded);
				dataCache.IndicatorManager.ScriptChanged -= new ScriptHandler(this.IndicatorManager_ScriptChanged);
				dataCache.RemoveChartWrapper( this );
			}
			if (chartAlertManager != null) {
				chartAlertManager.ShowMessage -= new StringHandler(ShowAlert);
				chartAlertManager.SetOrderParams -= new OrderParamsHandler(EditOrder);
				chartAlertManager.OpenOrder -= new OrderParamsHandler(OpenOrder);
				chartAlertManager.GetOrdersID -= new ListIDHandler(FetchOrderIds);
				chartAlertManager.CancelOrder -= new CancelOrderHandler(CancelOrder);
			}
			// The main symbol and every overlay symbol were subscribed separately, so each one is
			// unsubscribed here.
			if (null != chart) {
				RemoveQuoteListener(chart.Symbol);
				List<ChartData> wws = chart.GetChartDataList();
				foreach (ChartData ww in wws) {
					if (ww.CurrentItem != null) {
						RemoveQuoteListener(ww.CurrentItem.Symbol);
					}
				}
				wws = null;
				chart.ChartSymbolChanged -= new ChangeChartNameDelegate(NotifyChartChanged);
				chart.PropertiesClick -= new EventHandler(OnPropertiesClicked);
				chart.ChartAmountChanged -= new ChartWrapper.AmountCahngedHandler(RaiseAmountChanged);
				chart.ChartScriptAdded -= new ScriptHandler(IndicatorManager_ScriptChanged);
				chart.ChartTypeChanged -= new EventHandler(UpdateToggleText);
				chart.OnPlotChanged -= new EventHandler(OnDataChanged);
				chart.KeyDown -= new KeyEventHandler(this.keyDowned);
				chart.OnPlotChanged -= new EventHandler(OnDataChanged);
				chart.Dispose();
				chart = null;
			}
			if (lockableMenu != null) {
				lockableMenu.Opening -= new System.ComponentModel.CancelEventHandler(OnContextMenuOpening);
				lockableMenu.Items.Clear();
				lockableMenu = null;
			}
			if (chartSession != null) {
				chartSession.OnTimeFrameChanged -= new EventHandler(OnPeriodChanged);
				chartSession.RemoveAllCallBacks();
				chartSession = null;
			}
			if (chartState != null) {
				chartState.BarCountChanged -= new System.EventHandler(this.OnBarCountChanged);
				chartState.Clear();
				chartState = null;
			}
			if (null != chartTabs) {
				chartTabs.AllowDrop = false;
				chartTabs.SelectionChanged -= new SelectTabHandler(OnTabSelectionChanged);
				chartTabs.Click -= new System.EventHandler(this.OnPeriodTabClick);
				chartTabs.TabPages.Clear();
				chartTabs.Dispose();
				chartTabs = null;
			}

			if (null != GraphToolPanel) {
				GraphToolPanel.ItemClicked -= new ToolStripItemClickedEventHandler(this.OnLinesToolClicked);
				GraphToolPanel.Items.Clear();
				GraphToolPanel = null;
			}
			if (null != GraphMiscPanel) {
				GraphMiscPanel.ItemClicked -= new ToolStripItemClickedEventHandler(this.OnChartActionClicked);
				GraphMiscPanel.Items.Clear();
				GraphMiscPanel = null;
			}
			if (null != GraphVisualTradingPanel) {
				GraphVisualTradingPanel.ItemClicked -= new ToolStripItemClickedEventHandler(this.OnTradeActionClicked);
				GraphVisualTradingPanel.Items.Clear();
				GraphVisualTradingPanel = null;
			}
			// keyDowned was attached to the panel and to several child controls. It is detached
			// from each before the fields are cleared.
			this.KeyDown -= new KeyEventHandler(this.keyDowned);
			autoScaleButton.KeyDown -= new KeyEventHandler(this.keyDowned);
			fitButton.KeyDown -= new KeyEventHandler(this.keyDowned);
			button3.KeyDown -= new KeyEventHandler(this.keyDowned);
			applyButton.KeyDown -= new KeyEventHandler(this.keyDowned);
			cancelButton.KeyDown -= new KeyEventHandler(this.keyDowned);
			scrollBar.KeyDown -= new KeyEventHandler(this.keyDowned);
			textBox.KeyDown -= new KeyEventHandler(this.keyDowned);
			autoScaleButton = null;
			fitButton = null;
			button3 = null;
			applyButton = null;
			cancelButton = null;
			absButton = null;
			scrollBar = null;
			instrPM = null;
			periodMenu = null;
			openFileDialog1 = null;
			bottomPanel = null;
			dataCache = null;
			saveFileDialog1 = null;
			objectMenuItem = null;
			indicatorsItem = null;
			setOrderItem = null;
			strategiesItem = null;
			textBox = null;
			toolStripContainer = null;
			contextMenu = null;
			intervalMenu = null;
			drawMenuItem = null;
			panelContext = null;
			allowedPeriods = null;
			cashItem = null;
			// The base class disposes the child controls still in its Controls collection.
			base.Dispose(disposing);
		}

		/// <summary>
		/// When the chart supplies its own context menu, the panel's menu is cancelled. The chart
		/// repaints if needed and then shows that menu at the cursor. Otherwise the normal popup
		/// preparation runs.
		/// </summary>
		private void OnContextMenuOpening(object sender, System.ComponentModel.CancelEventArgs e) {
			ContextMenuStrip cm = chart.GetContextMenu();
			if (cm != null) {
				e.Cancel = true;
				chart.RefreshIfDirty();
				cm.Show(Cursor.Position);
				return;
			}
			OnViewPopupPrepare(sender, e);
		}

		public void setFocus() {
			this.textBox.Focus();
		}

		#region IChartProvider Members

		/// <summary>
		/// Write-only; the filter is stored on the chart, not on this wrapper.
		/// </summary>
		public Type[] TypesOfItems {
			set {
				chart.ItemTypeFilter = value;
			}
		}

		/// <summary>
		/// Handlers are added to and removed from the chart's GDropOperation event directly, so
		/// they live on the chart.
		/// </summary>
		public event Const.OnDropOperation DropOperation {
			add {
				chart.GDropOperation += value;
			}
			remove {
				chart.GDropOperation -= value;
			}
		}

		public int getTicType() {
			return this.Period;
		}

		/// <summary>
		/// The text is anchored at the first point of the new drawing: index 0 holds the time and
		/// index 1 the price. Update repaints only the areas already invalidated.
		/// </summary>
		public void addText(long time, double price, string text) {
			TextDrawing newText = new TextDrawing(chart, 4);
			newText.text2 = text;
			newText.points[0][0] = time;
			newText.points[0][1] = price;
			chart.GraphicsData.Add(newText);
			chart.Update();
		}

		public String getSymbol() {
			return chart.DrawSymbol;
		}

		/// <summary>
		/// Returns the main symbol first, then each overlay symbol that has an item, in list order.
		/// With no cash item yet but a requested one recorded, only that requested symbol is
		/// returned. With no chart the list is empty.
		/// </summary>
		public List<String> GetAllChartSymbols() {
			List<String> list = new List<String>();
			if (chart == null) return list;
			CashItem item = chart.CashItem;
			if (item == null && ReloadWaiter != null) {
				list.Add(ReloadWaiter.Symbol);
				return list;
			}
			if (item != null) list.Add(item.Symbol);
			List<ChartData> wws = chart.GetChartDataList();
			for (int i = 0; i < wws.Count; i++) {
				if (wws[i].CurrentItem != null) {
					list.Add(wws[i].CurrentItem.Symbol);
				}
			}
			return list;
		}

		/// <summary>
		/// Returns the chart control itself so the caller can render it.
		/// </summary>
		public Control MakeScreenShot() {
			return chart;
		}

		public void setCursor(long time) {
			chart.SetCursor(time);
		}

		/// <summary>
		/// This wrapper supplies no classic ContextMenu and always returns null.
		/// </summary>
		public System.Windows.Forms.ContextMenu GetContextMenu() {
			return null;
		}
		#endregion
		#region mouse
		/// <summary>
		/// Win32 message id for a vertical mouse wheel turn.
		/// </summary>
		const int WM_MOUSEWHEEL = 0x020A;
		// scrolls the visible bars on mouse wheel moving
		protected override void WndProc(ref System.Windows.Forms.Message m) {
			// The wheel delta sits in the high 16 bits of the low 32 bits of WParam, so the sign
			// of that 32-bit int is the sign of the delta. A negative delta scrolls forward. In
			// both directions a Fibonacci tool gets the turn first, and when MoveFiboHorizontal
			// returns true no scrolling happens. Every message still reaches base.WndProc.
			if (m.Msg == WM_MOUSEWHEEL) {
				if (this.chart.CashItem != null) {
					if (unchecked((int)m.WParam.ToInt64()) < 0) {
						if (!chart.MoveFiboHorizontal(false)) {
							// Every window moves by 10 bars, but only when the window is more than
							// 10 bars narrower than the series. Example: 100 visible and 500
							// loaded gives 110 < 500, so LastVisibleBar 250 becomes 260.
							for (int i = 0; i < this.chart.ViewStates.Count; i++) {
								ChartGrid data = (ChartGrid)this.chart.ViewStates[i];
								if ((data.VisibleBars + 10) < (this.chart.CashItem[0].Length)) {
									data.LastVisibleBar = data.LastVisibleBar + 10;
								}
							}
							this.chart.Refresh();
							this.Name = this.Name;
						}
					} else {
						// A positive delta scrolls back by 10 bars in every window, stopping at
						// the lower bound computed below.
						if (!chart.MoveFiboHorizontal(true)) {
							for (int i = 0; i < this.chart.ViewStates.Count; i++) {
								ChartGrid data = (ChartGrid)this.chart.ViewStates[i];
								// Lower bound for LastVisibleBar. Example: Length 500,
								// AmountToLoad 300, VisibleBars 100 gives 300, so scrolling
								// forward stops at bar 300; a negative result is raised to 0.
								int temp = this.chart.CashItem[0].Length - this.chart.AmountToLoad + data.VisibleBars;
								if (temp < 0) temp = 0;
								if (data.LastVisibleBar - 10 > temp) {
									data.LastVisibleBar = data.LastVisibleBar - 10;
								} else {
									data.LastVisibleBar = temp;
								}
							}
							this.chart.Refresh();
							this.Name = this.Name;
						}
					}
				}
			}

			base.WndProc(ref m);
		}
		#endregion
		/// <summary>
		/// Raised right after ReloadHistory has sent a request, not when the data arrives.
		/// </summary>
		public event EventHandler OnAfterReloadCall;

		/// <summary>
		/// 0 while no cash item is loaded; otherwise the bar count of the first series.
		/// </summary>
		public int LoadedAmout {
			get {
				return this.chart.CashItem == null ? 0 : chart.CashItem[0].Length;
			}
		}

		/// <summary>
		/// isLoading makes every later OnCashItemLoaded run ReloadChartState. When data is already
		/// present, the state is restored now. Automatic settings are applied in both cases.
		/// </summary>
		public virtual void OnLoad() {
			isLoading = true;
			if (null != chart.CashItem) {
				ReloadChartState(null);
			}
			ChartResources.ApplyAutomaticSettings(chart);
		}

		/// <summary>
		/// Runs on the chart's thread. When called from another thread, it is queued with
		/// BeginInvoke without waiting. Any exception is logged and not rethrown.
		/// </summary>
		private void ReloadChartState(object obj) {
			try {
				if (chart.InvokeRequired) {
					chart.BeginInvoke(new WaitCallback(this.ReloadChartState), new object[] { obj });
				} else {
					// Moves the quote subscription from lastInstrumentName to currentSymbol. Both
					// are set by the Symbol and Period setters before they reload.
					SwitchQuoteListener(lastInstrumentName, currentSymbol);
					chart.Period = Period;
					chart.Symbol = Symbol;
					// Read before OnCashItemChanged, so the indicator replacement below uses the
					// custom flag of the loaded item.
					bool isCustom = chart.CashItem == null ? false : chart.CashItem.IsCustom;
					OnCashItemChanged(chart.CashItem);
					for (int i = 0; i < chart.Indicators.Count; i++) {
						CustomIndicator iw = chart.Indicators[i] as CustomIndicator;
						// Only user-project indicators that are not linked to an overlay symbol
						// are replaced. They get the main symbol and period with the reason
						// TimeFrameChanged. Indicators of overlays keep their instance.
						if (iw != null && iw.Indicator != null && iw.Indicator.ProjectType == ProjectType.User && chart.GetLinkedMultiSymbol(iw.Indicator.Parent) == null) {
							iw.Indicator.UninitializeReason = UninitializeReasonType.TimeFrameChanged;
							iw.Indicator = (PTLIndicator)chart.DataCache.ReplaceIndicator(iw.Indicator, Symbol, Period, isCustom, Offline);
						}
					}
					// isSaving is set by the Symbol setter, so the cutoff area is removed once
					// after a symbol change.
					if (isSaving) {
						isSaving = false;
						ChartResources.RemoveCutoffArea(chart);
					}
					chart.UpdateChartClientWindows();
					chart.Cursor = Cursors.Cross;
					chart.IsInitialized = true;
					chart.ColorByIndex.Clear();
					chart.DrawSymbol = chart.DrawSymbol;
					chart.Refresh();
					if (cashItemChangedHandler != null) {
						cashItemChangedHandler();
					}
					OnMultiSymbolChanged();
					// The saved overlay symbols in XmlRoot are restored once. If an attribute is
					// missing or a flag fails to parse, the empty catch ends the restore early:
					// XmlRoot stays set and UpdateMultiSymbols still runs.
					try {
						if (chart.XmlRoot != null) {
							for (int i = 0; i < chart.XmlRoot.ChildNodes.Count; i++) {
								// A symbol node needs name, freezed and collapsed attributes.
								// showLastPrice is optional and defaults to false.
								if (chart.XmlRoot.ChildNodes[i].Name == "symbol") {
									String s = chart.XmlRoot.ChildNodes[i].Attributes["name"].Value;
									bool freezed = bool.Parse(chart.XmlRoot.ChildNodes[i].Attributes["freezed"].Value);
									bool collapsed = bool.Parse(chart.XmlRoot.ChildNodes[i].Attributes["collapsed"].Value);
									bool showLastPrice = chart.XmlRoot.ChildNodes[i].Attributes["showLastPrice"] != null ? bool.Parse(chart.XmlRoot.ChildNodes[i].Attributes["showLastPrice"].Value) : false;
									AddMultiSymbol(s, false);
									ChartData ms = chart.getMultiSymbolBy(s);
									if (ms != null) {
										ms.Caller.Collapsed = collapsed;
										ms.Caller.Freezed = freezed;
										// A frozen overlay clears the freeze flag of the first
										// indicator, which is cast to BarSeries.
										if (freezed && chart.Indicators.Count > 0) ((BarSeries)chart.Indicators[0]).Freezed = false;
										ms.Caller.ShowLastPrice = showLastPrice;
									}
									for (int j = 0; j < chart.XmlRoot.ChildNodes[i].ChildNodes.Count; j++) {
										XmlNode n = chart.XmlRoot.ChildNodes[i].ChildNodes[j];
										// A saved indicator is found by name, script indicators
										// are pointed at the overlay symbol, the saved properties
										// are applied, and the indicator is added to the chart.
										if (n.Name == "symbolIndicator") {
											String name = n.Attributes["name"].Value;
											IndicatorBase indicator = ChartWindowFactory.SelectIndicatorByName(chart, name);
											CustomIndicator p = indicator as CustomIndicator;
											if (p != null && p.Indicator != null) {
												PTLIndicator ind = p.Indicator;
												ind.Symbol = s;
											}
											ArrayList props = new ArrayList();
											for (int k = 0; k < n.ChildNodes.Count; k++) {
												props.Add(new DynProperty(n.ChildNodes[k]));
											}
											indicator.callBack(props);
											AddIndicatorToChart(indicator);
										}
										else if (n.Name == "symbolProperties") {
											ArrayList props = new ArrayList();
											for (int k = 0; k < n.ChildNodes.Count; k++) {
												props.Add(new DynProperty(n.ChildNodes[k]));
											}
											ms.callBack(props);
										}
									}
								}
							}
							// Cleared so a later ReloadChartState does not add the same overlays
							// again.
							chart.XmlRoot = null;
						}
					} catch { }
					UpdateMultiSymbols();
				}
			} catch (Exception e) {
				Utils.log("LoadHistoryCallback invoker Exception {0} ", new object[] { e.Message });
			}
		}

		/// <summary>
		/// A loaded item comes only through LoadedItemArgs; any other args leaves the chart with no
		/// cash item. Alert relations are restored against the new data before the chart state is
		/// rebuilt.
		/// </summary>
		private void OnCashItemLoaded(object sender, EventArgs args) {
			chart.IsLoaded = true;
			LoadedItemArgs loadedArgs = args as LoadedItemArgs;
			if (loadedArgs != null) {
				chart.CashItem = loadedArgs.CashItem;
			} else {
				chart.CashItem = null;
			}
			if (chartAlertManager != null) {
				chartAlertManager.RestoreRelation();
			}
			if (isLoading) {
				ReloadChartState(null);
			}
		}

		public void LoadHistoryCallback(object sender, EventArgs e) {
			LoadedItemArgs a = e as LoadedItemArgs;
			// Args of another type, or a null cash item, are ignored.
			if ((a != null) && (a.CashItem != null)) {
				// Loads for an overlay symbol are passed on as data events; the main series is
				// handled only when it is the item this wrapper requested most recently, so
				// earlier, superseded requests are ignored, and once: a later load of the same
				// item that another chart asked for (as its compared symbol) is not taken again.
				if (null != chart.GetLinkedMultiSymbol(a.CashItem)) {
					OnDataLoadedEvent(sender, e);
					return;
				} else if (cashItem == a.CashItem && reloadPending) {
					reloadPending = false;
					// The trade history load starts before the chart takes the new item.
					BeginLoadTradeHistory(a.CashItem);
					OnCashItemLoaded(sender, e);
				}
			}
		}

		/// <summary>
		/// The setter marks a load as pending, so the next callback for this item is accepted once.
		/// The getter returns the last requested item, whether or not it has loaded.
		/// </summary>
		public CashItem ReloadWaiter {
			get {
				return this.cashItem;
			}
			set {
				this.reloadPending = true;
				this.cashItem = value;
			}
		}

		/// <summary>
		/// When the chart has a cash item, its ItemType is used whatever symbol is passed.
		/// Otherwise the instrument's HistoryType is used, and 1 when the instrument is not found.
		/// </summary>
		private int GetBarTypeForSymbol(String symbol) {
			int type = 1;
			if (chart != null && chart.CashItem != null) {
				type = chart.CashItem.ItemType;
			} else {
				IInstrument ii = (CurrentDataCache != null) ? CurrentDataCache.getInstrumentByName(symbol) : null;
				if (ii != null) {
					type = ii.HistoryType;
				}
			}
			return type;
		}

		private int GetCurrentBarType() {
			return GetBarTypeForSymbol(this.Symbol);
		}

		/// <summary>
		/// Null, empty or blank names are skipped. Otherwise a data cache must be attached.
		/// </summary>
		private void RemoveQuoteListener(String oldInstrument) {
			if (oldInstrument != null && !string.IsNullOrEmpty(oldInstrument.Trim())) {
				int type = GetBarTypeForSymbol(oldInstrument);
				dataCache.removeListener(oldInstrument, this, type);
			}
		}

		/// <summary>
		/// Clears the busy state set by ReloadHistory. When the new name is blank, only the old
		/// listener is removed. Otherwise overlays are cleared and the strategies for the new
		/// symbol are added again.
		/// </summary>
		private void SwitchQuoteListener(String oldInstrument, String newInstrument) {
			SetChartBusy( false);

			RemoveQuoteListener(oldInstrument);
			if (newInstrument != null && !string.IsNullOrEmpty(newInstrument.Trim())) {
				int type = GetBarTypeForSymbol(newInstrument);
				dataCache.addListener(newInstrument, this, type);
				chart.ClearOverlays();
				if (CurrentDataCache != null) {
					List<Strategy> sts = CurrentDataCache.ParentMultiCache.GetStrategiesBySymbol(newInstrument);
					for (int i = 0; i < sts.Count; i++) {
						chart.AddStrategy(sts[i]);
					}
				}
			}
		}

		/// <summary>
		/// Adds closed-trade markers from the cached history, then starts loading the trade history
		/// of the current item. CurrentDataCache must be set.
		/// </summary>
		public void UpdateHistory() {
			List<TradeHistoryItem> history = CurrentDataCache.GetTradeHistory(this.getSymbol());
			UpdateHistory(history);
			BeginLoadTradeHistory(CashItem);
		}

		public void UpdateHistory(List<TradeHistoryItem> history) {
			foreach (TradeHistoryItem item in history) {
				// A null or empty allowed-accounts list lets every account through.
				if (allowedAccountsList == null || allowedAccountsList.Count == 0 || allowedAccountsList.Contains(item.Account)) {
					addTradeClosed(TradeMarker.createSelectedDevice(item, CurrentDataCache, BaseApplication.App.Settings));
				}
			}
		}

		/// <summary>
		/// true while a load is pending: the grid flag follows it and the time-frame button is
		/// locked. false unlocks both.
		/// </summary>
		private void SetChartBusy(bool lockSync) {
			chart.ShowGrid = lockSync;
			if (chartSession != null) {
				chartSession.TimeFrameButtonLocked = lockSync;
			}
		}

		/// <summary>
		/// Does nothing for a null or empty instrument. reloadPending is set and the returned item
		/// is stored in cashItem, so LoadHistoryCallback can tell this request from earlier ones.
		/// </summary>
		private void ReloadHistory(String instrument, int type, bool append, bool requestingMoreData) {
			if (instrument != null && instrument.Length > 0) {
				int oldSize = chart.AmountToLoad;
				// The bar count asked for is AmountToLoad, with negatives raised to 0. Example: -1
				// requests 0.
				if (oldSize <= 0) oldSize = 0;
				SetChartBusy(true);
				chart.LoadingSymbol = instrument;
				chart.CashItemReqType = type;
				ReloadHistoryParams data = new ReloadHistoryParams();
				data.userPin = (dataCache.ActiveUser != null) ? dataCache.ActiveUser.Pin : "";
				data.route = chartName;
				reloadPending = true;
				cashItem = dataCache.BeginGetDataNew(instrument, type, oldSize, null, append, requestingMoreData, isBackground, data);
				if (OnAfterReloadCall != null) {
					OnAfterReloadCall.Invoke(this, System.EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Stored in isBackground, which is passed with each data request and to indicator
		/// replacement.
		/// </summary>
		public bool Offline {
			get {
				return isBackground;
			}
			set {
				isBackground = value;
			}
		}

		public bool IsImportedData() {
			return chart.IsPaused;
		}

		public String LastImportedDataPath() {
			return chart.ExtraText;
		}

		/// <summary>
		/// Null or empty values are ignored. The setter reloads when the symbol changes, and also
		/// every time while a route name is set. Example: "ABC:R" sets chartName from ExcludeRoute
		/// and keeps "ABC" as the symbol. Without a colon, chartName becomes empty.
		/// </summary>
		public String Symbol {
			get {
				return this.currentSymbol;
			}
			set {
				if (String.IsNullOrEmpty(value)) return;
				if (this.currentSymbol != value || !String.IsNullOrEmpty(this.chartName)) {
					this.lastInstrumentName = this.currentSymbol;
					// Cuts at the last colon, so "A:B:C" keeps "A:B".
					if (value.Contains(":")) {
						this.chartName = com.bravoro.zendetro.util.Utils.ExcludeRoute(value);
						value = value.Substring(0, value.LastIndexOf(":"));
					}
					else {
						this.chartName = "";
					}
					// The new main symbol is first removed from the overlays, so it is not shown
					// twice.
					if (chart.getMultiSymbolBy(value) != null) {
						RemoveMultiSymbol(value);
					}
					this.currentSymbol = value;
					chart.Symbol = value;
					chart.StatusText = this.chartName;
					this.isSaving = true;
					ReloadHistory(this.currentSymbol, this.FPeriod, false, false);
				}
			}
		}

		/// <summary>
		/// Setting the same period does nothing. Otherwise the history for the current symbol is
		/// reloaded, the matching tab is selected, listeners are told, and the overlays are
		/// updated.
		/// </summary>
		public int Period {
			get {
				return this.FPeriod;
			}
			set {
				if (this.FPeriod != value) {
					this.FPeriod = value;
					this.lastInstrumentName = this.currentSymbol;
					// requestingMoreData is true only for periods that are not base periods.
					ReloadHistory(this.currentSymbol, this.FPeriod, false, !Periods.IsBasePeriod(this.FPeriod, false));
					this.SetPeriodTabSelected(this.FPeriod, false);
					OnChartPeriodChanged();
					UpdateMultiSymbols();
				}
			}
		}

		public int Amount {
			get {
				return chart.AmountToLoad;
			}
			set {
				chart.AmountToLoad = value;
			}
		}

		/// <summary>
		/// Negative values become 0. Every window's LastVisibleBar is then set to the same large
		/// value before the repaint.
		/// </summary>
		public int BarsToRight {
			get {
				return chart.BarsToRight;
			}
			set {
				if (value < 0) value = 0;
				chart.BarsToRight = value;
				chart.UpdateChartClientWindows();
				for (int i = 0; i < chart.ViewStates.Count; i++) {
					ChartGrid data = (ChartGrid) chart.ViewStates[i];
					data.LastVisibleBar = 9999999;
				}
				chart.Refresh();
			}
		}

		/// <summary>
		/// Quotes are ignored until the chart has loaded. Invalidate only queues a repaint, so
		/// frequent quotes do not force an immediate redraw each time.
		/// </summary>
		public void newQuote(QuoteMessage message) {
			if (chart != null && chart.IsLoaded) {
				chart.Invalidate();
				if (chartState != null) {
					chartState.UpdateMessages(chart.CashItem);
				}
				if (chart.IsAutoScroll && chart.CashItem != null) {
					if (chartAlertManager != null && message != null) {
						// Alerts are checked only while auto-scroll is on and data is loaded. Their
						// actions open screens, so they run on the chart's thread: a chart restored
						// with the workspace gets its quotes on the quote thread until the main
						// window is first activated.
						if (chart.InvokeRequired) {
							// The quote time is passed as ticks to the alert check, which runs
							// later on the chart's thread.
							chart.BeginInvoke(new Action<long>(chartAlertManager.CheckAllAlerts), message.cTime.Ticks);
						} else {
							chartAlertManager.CheckAllAlerts(message.cTime.Ticks);
						}
					}
				}
			}
		}

		/// <summary>
		/// Any error is logged and the element is returned as built so far.
		/// </summary>
		public XmlElement getXMLforCheckSum() {
			XmlElement result = panelContext.BaseXmlSettings;
			try {
				result.Attributes["name"].Value = this.ToString();
				result.Attributes.Append(XMLCreator.CreateAttribute("status_bar_height"));
				result.Attributes["status_bar_height"].Value = this.bottomPanel.Height.ToString();
				result.AppendChild(chart.createStrategiesXML());
			} catch (Exception e) {
				Utils.log("getXMLforCheckSum error" + e.Message);
			}
			return result;
		}

		/// <summary>
		/// Child elements are written in order: windows, strategies, then alert settings.
		/// chartAlertManager must be set.
		/// </summary>
		public XmlElement XmlSettings {
			get {
				XmlElement ele = panelContext.BaseXmlSettings;
				ele.Attributes["name"].Value = this.ToString();
				ele.Attributes.Append(XMLCreator.CreateAttribute("status_bar_height"));
				ele.Attributes.Append(XMLCreator.CreateAttribute("isCustom"));
				ele.Attributes.Append(XMLCreator.CreateAttribute("showHistory"));
				ele.Attributes.Append(XMLCreator.CreateAttribute("mergeIndicatorLines"));
				ele.Attributes.Append(XMLCreator.CreateAttribute("showToolbars"));

				ele.Attributes["status_bar_height"].Value = this.bottomPanel.Height.ToString();
				ele.Attributes["isCustom"].Value = (chart.CashItem != null ? chart.CashItem.IsCustom : false).ToString();
				ele.Attributes["showHistory"].Value = this.isDirty.ToString();
				ele.Attributes["mergeIndicatorLines"].Value = this.chart.isUpdateLocked.ToString();
				ele.Attributes["showToolbars"].Value = ShowToolbars.ToString();

				ele.AppendChild(chart.createWindows());
				ele.AppendChild(chart.createStrategiesXML());
				ele.AppendChild(chartAlertManager.XmlSettings);
				return ele;
			}
			// The chart windows come from the first "chart" element, and the period is then read
			// back from the chart. Custom data keeps the chart's symbol and applies an extended
			// period. Otherwise either the Symbol setter reloads or ReloadHistory runs directly,
			// depending on whether the symbol changed.
			set {
				this.panelContext.BaseXmlSettings = value;
				XmlNodeList list = value.GetElementsByTagName("chart");

				XmlAttribute attrShowHistory = value.Attributes["showHistory"];
				if (attrShowHistory != null) {
					ShowTradeHistory = bool.Parse(attrShowHistory.Value);
				}

				XmlAttribute attrIsCustom = value.Attributes["isCustom"];
				// A missing attribute means false, but a value bool.Parse rejects throws
				// FormatException out of this setter.
				bool isCustom = attrIsCustom != null && bool.Parse(attrIsCustom.Value);

				XmlAttribute attrMergeIndicatorLines = value.Attributes["mergeIndicatorLines"];
				chart.isUpdateLocked = attrMergeIndicatorLines != null && bool.Parse(attrMergeIndicatorLines.Value);

				if (list != null && list.Count > 0) {
					chart.chartWindowsSettings((XmlElement)list[0], isCustom);
				}
				this.FPeriod = chart.getLoadedPeriod();
				if (isCustom) {
					this.currentSymbol = chart.Symbol;
					ApplyExtendedPeriod(this.FPeriod);
				} else {
					this.SetPeriodTabSelected(this.FPeriod, isCustom);
					if (this.Symbol != chart.Symbol) {
						this.Symbol = chart.Symbol;
					} else {
						ReloadHistory(this.Symbol, this.Period, false, isCustom);
					}
				}
				chartSession.SelectPeriod(this.FPeriod);
				try {
					// A missing attribute (NullReferenceException) or a non-number
					// (FormatException) falls back to a height of 25.
					bottomPanel.Height = Convert.ToInt32(value.Attributes["status_bar_height"].Value);
				} catch {
					bottomPanel.Height = 25;
				}
				// Toolbar and alert restore failures are swallowed, and SyncToolbarState still
				// runs afterwards.
				try {
					XmlAttribute attrShowToolbars = value.Attributes["showToolbars"];
					if (attrShowToolbars != null) {
						ShowToolbars = bool.Parse(attrShowToolbars.Value);
					}
					XmlNodeList tbs = value.GetElementsByTagName("toolbars");
					if (tbs != null && tbs.Count > 0) {
						LoadToolbars((XmlElement)tbs[0]);
					}
					XmlNodeList temp = value.GetElementsByTagName("Alerts");
					if (chartAlertManager != null && temp.Count > 0) {
						chartAlertManager.XmlSettings = (XmlElement)temp[0];
					}
				} catch {
				}
				SyncToolbarState();
			}
		}

		/// <summary>
		/// Unlike XmlSettings, it writes only name, status bar height, isCustom and the windows;
		/// strategies, alerts and toolbars are left out.
		/// </summary>
		public XmlElement XmlSettingsTemplate {
			get {
				XmlElement ele = panelContext.BaseXmlSettings;
				ele.Attributes["name"].Value = this.ToString();
				ele.Attributes.Append(XMLCreator.CreateAttribute("status_bar_height"));
				ele.Attributes.Append(XMLCreator.CreateAttribute("isCustom"));

				ele.Attributes["status_bar_height"].Value = this.bottomPanel.Height.ToString();
				ele.Attributes["isCustom"].Value = (chart.CashItem != null ? chart.CashItem.IsCustom : false).ToString();

				ele.AppendChild(chart.createWindows());
				return ele;
			}
			// Applies only layout: the current symbol and period are saved before
			// chartWindowsSettings and put back after it. Then history is reloaded, defaults are
			// applied, ScaleMax is reset to 0 and the view is fitted.
			set {
				String s = this.Symbol;
				int period = this.Period;
				XmlNode scriptNode = value.Attributes.GetNamedItem("isCustom");
				// Custom only when the attribute text, lower-cased, is "true"; a missing attribute
				// gives false.
				String strIsCustom = scriptNode != null ? scriptNode.Value.ToString().ToLower() : "";
				bool isCustom = strIsCustom == "true";
				chart.chartWindowsSettings(value, isCustom);
				this.FPeriod = period;
				this.currentSymbol = s;
				ReloadHistory(this.Symbol, this.Period, false, isCustom);
				ChartResources.ApplyDefaultSettings(chart);
				chart.ScaleMax = 0;
				chart.FitToView();
				chart.Refresh();
				try {
					bottomPanel.Height = Convert.ToInt32(value.Attributes["status_bar_height"].Value);
				} catch {
					bottomPanel.Height = 25;
				}
				chart.Refresh();
			}
		}

		public void ExportHistoryToFile() {
			ExportForm.ExportHistoryToFile(this.chart);
		}

		/// <summary>
		/// The action is chosen by comparing the item's text with localized resource strings.
		/// Unmatched text does nothing, and a sender that is not a ToolStripMenuItem throws on the
		/// cast.
		/// </summary>
		public virtual void actionPerformedSaveLoad(object event_sender, System.EventArgs e) {
			ToolStripMenuItem obj = (System.Windows.Forms.ToolStripMenuItem)event_sender;
			String mes = obj.Text;
			if (mes.Equals(Resources.getResource("popup.export_metastock"))) {
				ChartExporter exporter = new ChartExporter(chart);
				exporter.Show();
			} else if (mes.Equals(Resources.getResource("popup.makeshot"))) {
				panelContext.makeShot(this, System.EventArgs.Empty);
			} else if (mes.Equals(Resources.getResource("popup.makeshot_email"))) {
				panelContext.emailShot(this, System.EventArgs.Empty);
			} else if (mes.Equals(Resources.getResource("popup.saveshem"))) {
				panelContext.saveshem();
			} else if (mes.Equals(Resources.getResource("popup.loadshem"))) {
				panelContext.loadshem();
			} else if (mes.Equals(Resources.getResource("popup.saveshemdef"))) {
				panelContext.saveshemdef();
			} else if (mes.Equals(Resources.getResource("popup.loadshemdef"))) {
				panelContext.loadshemdef();
			} else if (mes.Equals(Resources.getResource("popup.savehistory"))) {
				ExportHistoryToFile();
			} else if (mes.Equals(Resources.getResource("popup.loadhistory"))) {
				ColumnOrderForm.LoadHistoryFromFile(this.chart);
			}
		}

		public virtual void actionPerformedInstrument(object event_sender, System.EventArgs e) {
			ToolStripMenuItem obj = (System.Windows.Forms.ToolStripMenuItem)event_sender;
			// The "#lookup" tag opens symbol lookup in UpdateChartOnly mode instead of switching
			// the symbol.
			if (obj.Tag != null && obj.Tag.ToString() == "#lookup") {
				AskForSymbolLookupFunction(ScriptLookupMode.UpdateChartOnly);
				return;
			}
			String oldSymbol = Symbol;
			// The item text goes through the Symbol setter, which reloads history and keeps only
			// the part before a colon. The panel is then told the old and the new symbol.
			Symbol = obj.Text;
			panelContext.symbolChanged(oldSymbol, this.Symbol);
		}

	}
}
