/*
 * Carries out the chart window's menu, toolbar and script actions. Handlers identify the clicked
 * item by its Tag, by a raw resource key, or by comparing its caption with a localized resource
 * string. They then change the chart panel held in `chart` and redraw it. Indicators and scripts
 * are wrapped in a `CustomIndicator`, their properties are merged or edited through a dialog, and
 * `AddIndicatorToChart` registers them with `ChartResources` and a data cache. Script and symbol
 * lookups go out through events whose subscribers return the chosen module or symbol. Calls that
 * can arrive from other threads are re-posted to the UI thread before they touch the chart.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Resources;
using System.Threading;
using System.Runtime.CompilerServices;
using com.bravoro.zendetro.util;
using com.bravoro.zendetro.controls.element;
using com.bravoro.zendetro.cash;
using com.bravoro.zendetro.cash.indicators;
using com.bravoro.zendetro.commons.chart;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.chart.screen;
using PTLRuntime;
using PTLRuntime.Shared;
using App.Studies;
using App.Studies.Stick;
using ChartElements;
using Protocol;

namespace com.bravoro.zendetro.chart
{
    public partial class ChartWrapper : Panel, IChartProvider, IGraphObjectProvider, IQuoteListener
    {
        /// <summary>
        /// Period menu handler: the sender must be a `ToolStripMenuItem` whose Tag holds a boxed
        /// int period. Any other sender or Tag throws `InvalidCastException` at one of the casts
        /// below.
        /// </summary>
        public virtual void actionPerformedTicType(object event_sender, EventArgs e)
        {
            ToolStripMenuItem item = (ToolStripMenuItem)event_sender;
            Period = (int)item.Tag;
        }

        /// <summary>
        /// Opens the extended-period dialog, seeded with the current Period and the list of allowed
        /// periods. The chosen period is applied only when the dialog closes with OK; Cancel leaves
        /// the chart as it was.
        /// </summary>
        public virtual void actionExtendedPeriods(object event_sender, EventArgs e)
        {
            ExcPeriodScr scr = new ExcPeriodScr(Period, allowedPeriods);
            if (scr.ShowDialog() == DialogResult.OK)
            {
                ApplyExtendedPeriod(scr.Period);
            }
        }

        /// <summary>
        /// Matches `s` against raw resource keys such as "chart.tool.zoomin", not against localized
        /// captions, so callers must pass the key itself. An unknown key changes nothing but still
        /// reaches the closing Refresh, and a null `s` throws at the first Equals.
        /// </summary>
        public void applyChartAction(string s)
        {
            if (s.Equals("chart.tool.zoomin"))
            {
                chart.ZoomInView();
            }
            else if (s.Equals("chart.tool.zoomout"))
            {
                chart.ZoomOutView();
            }
            else if (s.Equals("chart.tool.showall"))
            {
                chart.FitToView();
            }
            else if (s.Equals("chart.tool.increaseW"))
            {
                chart.IncreaseBarWidth();
            }
            else if (s.Equals("chart.tool.decreaseW"))
            {
                chart.DecreaseBarWidth();
            }
            else if (s.Equals("chart.tool.showcursor"))
            {
                // The cross cursor is toggled first, so that the matching toolbar button then
                // mirrors the new state.
                chart.ShowCross = !chart.ShowCross;
                SetToolbarButtonChecked("chart.tool.showcursor", chart.ShowCross);
            }
            else if (s.Equals("chart.tool.showind"))
            {
                ((ChartDrawingObject)chart.SettingsSource).ShowMainIndicator = !((ChartDrawingObject)chart.SettingsSource).ShowMainIndicator;
                // This branch redraws here and again after the if-chain, so the chart is refreshed
                // twice.
                chart.Refresh();
                SetToolbarButtonChecked("chart.tool.showind", ((ChartDrawingObject)chart.SettingsSource).ShowMainIndicator);
            }
            else if (s.Equals("chart.tool.refresh"))
            {
                // Reload for the current symbol and period, with forceDownload true and isCustom
                // false.
                ReloadHistory(currentSymbol, FPeriod, true, false);
            }
            else if (s.Equals("chart.tool.mode"))
            {
                OnModeClick(null, null);
            }
            // Runs after every branch, including an unmatched key.
            chart.Refresh();
        }

        /// <summary>
        /// Shorthand that always forces a download.
        /// </summary>
        public void BeginReloadData(bool isCustom)
        {
            BeginReloadData(true, isCustom);
        }

        public void BeginReloadData(bool forceDownload, bool isCustom)
        {
            // The loaded-item handler runs with null sender and args before the reload is
            // requested.
            OnCashItemLoaded(null, null);
            ReloadHistory(currentSymbol, FPeriod, forceDownload, isCustom);
        }

        /// <summary>
        /// Reloads the current symbol and period without forcing a download. ForceBars is set to
        /// the requested amount first, so the value is already in place when ReloadHistory runs.
        /// lastInstrumentName is also synced to currentSymbol.
        /// </summary>
        public void BeginReloadData(int amount)
        {
            chart.ForceBars = amount;
            lastInstrumentName = currentSymbol;
            ReloadHistory(currentSymbol, FPeriod, false, false);
        }

        public void changeChartType(string s)
        {
            string menukey = "";
            if (s.Equals(Resources.getResource("chart.tool.line")))
            {
                chart.VisualType = 0;
                menukey = "chart.tool.line";
            }
            else if (s.Equals(Resources.getResource("chart.tool.dot")))
            {
                chart.VisualType = 3;
                menukey = "chart.tool.dot";
            }
            else if (s.Equals(Resources.getResource("chart.tool.dotline")))
            {
                chart.VisualType = 4;
                menukey = "chart.tool.dotline";
            }
            else if (s.Equals(Resources.getResource("chart.tool.forest")))
            {
                chart.VisualType = 5;
                menukey = "chart.tool.forest";
            }
            else if (s.Equals(Resources.getResource("chart.tool.bar")))
            {
                chart.VisualType = 1;
                menukey = "chart.tool.bar";
            }
            else if (s.Equals(Resources.getResource("chart.tool.candle")))
            {
                chart.VisualType = 2;
                menukey = "chart.tool.candle";
            }
            else if (s.Equals(Resources.getResource("chart.tool.tic_tac_toe")))
            {
                chart.VisualType = 7;
                menukey = "chart.tool.tic_tac_toe";
            }
            else if (s.Equals(Resources.getResource("chart.tool.solid")))
            {
                chart.VisualType = 6;
                menukey = "chart.tool.solid";
            }
            // A TicType of 0 overrides whatever was chosen above. Example: picking "candle" sets
            // VisualType 2, but with TicType 0 it ends as 0 and the toolbar shows the
            // "chart.tool.tic" icon.
            if (chart.TicType == 0)
            {
                chart.VisualType = 0;
                menukey = "chart.tool.tic";
            }
            chart.Refresh();
            // An unrecognized caption with a nonzero TicType leaves menukey empty, so both
            // VisualType and the toolbar icon stay unchanged.
            if (!string.IsNullOrEmpty(menukey))
            {
                // The icon is updated only when the first item of GraphMiscPanel is a drop-down
                // button that has a child named by menukey. The image is copied from that child.
                if (GraphMiscPanel.Items[0] is ToolStripDropDownButton)
                {
                    ToolStripDropDownButton owner = (ToolStripDropDownButton)GraphMiscPanel.Items[0];
                    if (owner.DropDownItems.ContainsKey(menukey))
                    {
                        owner.Image = owner.DropDownItems[owner.DropDownItems.IndexOfKey(menukey)].Image;
                    }
                }
            }
        }

        /// <summary>
        /// Passes the menu item's displayed text, which is why changeChartType compares against
        /// localized strings.
        /// </summary>
        public virtual void actionPerformedChartType(object event_sender, EventArgs e)
        {
            ToolStripMenuItem item = (ToolStripMenuItem)event_sender;
            changeChartType(item.Text);
        }

        public void changeSymbol(string newInstrumentName)
        {
            Symbol = newInstrumentName;
        }

        /// <summary>
        /// `toolName` is a resource key; it is localized before the lookup. If no drawing matches,
        /// nothing is added.
        /// </summary>
        public void addLinesTool(string toolName)
        {
            ChartDrawingObject line = ChartWindowFactory.lookForLine(chart, Resources.getResource(toolName));
            if (line != null)
            {
                chart.AddObjTrk(new ChartState(chart, line));
            }
        }

        /// <summary>
        /// Unlike addLinesTool, `toolName` is passed to the lookup unchanged and with a null tag.
        /// Only a found indicator has its properties dialog opened.
        /// </summary>
        public void editIndicator(string toolName)
        {
            IndicatorBase indicatorItem = ChartWindowFactory.lookForInd(chart, toolName, null);
            if (indicatorItem != null)
            {
                indicatorItem.ShowProperties();
            }
        }

        /// <summary>
        /// The sender must be a `ToolStripMenuItem`. Each of the three bulk captions returns right
        /// after its action, so it is never treated as a drawing name.
        /// </summary>
        public virtual void actionPerformedTool(object event_sender, EventArgs e)
        {
            ToolStripMenuItem item = (ToolStripMenuItem)event_sender;
            // The first three entries of toolMenuCaptions act on every drawing: delete, hide, show.
            if (item.Text == (string)toolMenuCaptions[0]) { chart.ClearIndicators(); return; }
            if (item.Text == (string)toolMenuCaptions[1]) { chart.HideOverlays(); return; }
            if (item.Text == (string)toolMenuCaptions[2]) { chart.ShowOverlays(); return; }
            // Any other caption is resolved as a drawing-object name; an unknown name yields null
            // and the click is ignored.
            ChartDrawingObject line = ChartDrawingObject.FromName(chart, item.Text);
            if (line != null)
            {
                chart.AddObjTrk(new ChartState(chart, line));
                // After a drawing is added, LastTicks is stamped with the current time in ticks,
                // as the order-line action also does.
                chart.LastTicks = DateTime.Now.Ticks;
            }
        }

        /// <summary>
        /// Overlays saved default properties onto an indicator, then shows its properties dialog
        /// and returns that dialog's result. Returns false for a null argument; an argument that is
        /// not an `IndicatorBase` throws at the cast.
        /// </summary>
        private bool MergeIndicatorProperties(object a)
        {
            IndicatorBase indicatorMenuItem = (IndicatorBase)a;
            if (indicatorMenuItem != null)
            {
                // The defaults are looked up under the indicator's properties key built with
                // argument 2. If none are found, merging is skipped and only the dialog is shown.
                ArrayList defProperties = FilesHelper.getDefProperties(indicatorMenuItem.GetPropertiesKey(2));
                if (defProperties != null)
                {
                    ArrayList current_props = indicatorMenuItem.Properties;
                    // Current properties are appended only where the defaults lack that name, so
                    // saved defaults win on shared names. Example: defaults {A, B} and current {B,
                    // C} give {A, B from defaults, C}.
                    foreach (DynProperty prop in current_props)
                    {
                        DynProperty d = DynProperty.getPropertyByName(defProperties, prop.Name);
                        if (d == null)
                        {
                            defProperties.Add(prop);
                        }
                    }
                    // The merged list is applied back to the indicator before its dialog opens.
                    indicatorMenuItem.callBack(defProperties);
                }
                bool o = indicatorMenuItem.ShowProperties();
                chart.Refresh();
                return o;
            }
            return false;
        }

        /// <summary>
        /// Registers a wrapped indicator with the chart and feeds it data. Only a `CustomIndicator`
        /// with a non-null inner indicator is accepted; anything else returns false without side
        /// effects.
        /// </summary>
        private bool AddIndicatorToChart(IndicatorBase indicator)
        {
            CustomIndicator menu = indicator as CustomIndicator;
            if (menu != null && menu.getIndicator() != null)
            {
                // Taken before registration: whether the current main indicator is custom. This
                // flag is passed on to the data cache.
                bool isCustom = chart.MainIndicator != null && chart.MainIndicator.IsCustom;
                // The inner indicator's ImportedData flag copies the chart's paused state.
                menu.getIndicator().ImportedData = chart.IsPaused;
                // True only when the indicator asks for its own window (PrNewWindow > 0) and
                // `ChartGrid.IndexOfCharts` returns 0 for it. In that case the add below is
                // bracketed by the two DeleteChart calls.
                bool pnewwoindow = menu.PrNewWindow > 0 && ChartGrid.IndexOfCharts(menu.chart, menu.PrNewWindow) == 0;
                if (pnewwoindow)
                {
                    ChartResources.DeleteChart(menu.chart, menu.PrNewWindow);
                }
                ChartResources.AddIndicator(menu.chart, menu);
                // A paused chart takes data from the offline quote cache, with the period copied
                // from the main indicator. A live chart uses this wrapper's dataCache, passing the
                // Offline flag.
                if (chart.IsPaused)
                {
                    menu.getIndicator().Period = chart.MainIndicator.Period;
                    BaseApplication.App.MultiDataCache.OfflineQuoteCache.AddIndicator(menu.getIndicator(), isCustom, true);
                }
                else
                {
                    dataCache.AddIndicator(menu.getIndicator(), isCustom, Offline);
                }
                if (pnewwoindow)
                {
                    ChartResources.DeleteChart(menu.chart, menu.PrNewWindow, true);
                }
                if (chart != null)
                {
                    chart.Refresh();
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Rebuilds every embedded script whose name matches `name` after that script changes.
        /// Separated indicators and wrappers without an inner indicator are skipped.
        /// </summary>
        protected void IndicatorManager_ScriptChanged(ScriptLookupMode mode, string name)
        {
            for (int i = 0; i < chart.MainIndicator.Count; i++)
            {
                if (chart.MainIndicator[i] is CustomIndicator im)
                {
                    if (!im.separated() && im.getIndicator() != null && im.getIndicator().Name == name)
                    {
                        // The uninitialize reason is set to PARAMETERS before the old instance is
                        // handed to UpdateIndicator.
                        im.getIndicator().UninitializeReason = UninitializeReasonType.PARAMETERS;
                        PTLIndicator prevIndicator = im.getIndicator();
                        // The replacement uses the loaded cash item's symbol when there is one,
                        // and the wrapper's Symbol otherwise.
                        im.setIndicator((PTLIndicator)dataCache.QCache.UpdateIndicator(im.getIndicator(), CashItem != null ? CashItem.Symbol : Symbol, Period, false, Offline));
                        // The old instance is disposed only after the wrapper points at its
                        // replacement.
                        prevIndicator.Dispose();
                    }
                }
            }
            // The redraw goes through the UI-thread helper, since this handler may run on another
            // thread.
            RefreshChartOnUiThread();
        }

        /// <summary>
        /// When called off the UI thread, it re-posts itself with BeginInvoke and returns at once.
        /// The work then happens later, on the UI thread, after the caller has continued.
        /// </summary>
        private void RefreshChartOnUiThread()
        {
            if (chart.InvokeRequired)
            {
                chart.BeginInvoke(new ThreadStart(RefreshChartOnUiThread));
                return;
            }
            // The denominator value is reset and scripts are accepted again before the final
            // redraw.
            chart.resetDenominatorValue();
            chart.AcceptScripts = true;
            chart.Refresh();
        }

        /// <summary>
        /// Looks up an indicator module by name; an unknown name does nothing. The indicator is
        /// added only if the properties dialog, after merging, returns true.
        /// </summary>
        public void addIndicator(string newIndicator)
        {
            Processor indicator = chart.DataCache.GetIndicatorModule(newIndicator);
            if (indicator != null)
            {
                IndicatorBase item = new CustomIndicator(chart, indicator, true);
                if (MergeIndicatorProperties(item))
                {
                    AddIndicatorToChart(item);
                }
            }
        }

        /// <summary>
        /// Same path as addIndicator but for a module already in hand. It returns false when the
        /// dialog is declined, and otherwise the result of the add.
        /// </summary>
        public bool AddIndicator(Processor processor)
        {
            IndicatorBase item = new CustomIndicator(chart, processor, true);
            if (!MergeIndicatorProperties(item))
            {
                return false;
            }
            return AddIndicatorToChart(item);
        }

        /// <summary>
        /// Matches by reference against each wrapper's inner indicator. Only the first match is
        /// deleted; returns false if there is none.
        /// </summary>
        public bool RemoveIndicator(Processor processor)
        {
            for (int i = 0; i < chart.MainIndicator.Count; i++)
            {
                if (chart.MainIndicator[i] is CustomIndicator c && c.getIndicator() == processor)
                {
                    ChartResources.DeleteChart(chart, c);
                    chart.Refresh();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Wrappers are collected first and deleted afterwards, so the index loop never walks a
        /// collection that the deletions may change.
        /// </summary>
        public void RemoveAllCustomIndicators()
        {
            List<CustomIndicator> l = new List<CustomIndicator>();
            for (int i = 0; i < chart.MainIndicator.Count; i++)
            {
                if (chart.MainIndicator[i] is CustomIndicator custom)
                {
                    l.Add(custom);
                }
            }
            for (int i = 0; i < l.Count; i++)
            {
                ChartResources.DeleteChart(chart, l[i]);
            }
            chart.Refresh();
        }

        /// <summary>
        /// Rebuilds the indicator list without strategy projects. Every entry that is not a
        /// strategy-wrapping `CustomIndicator` is kept, including non-custom items and wrappers
        /// with no inner indicator.
        /// </summary>
        public void RemoveAllStrategies()
        {
            ArrayList a = new ArrayList();
            for (int i = 0; i < chart.MainIndicator.Count; i++)
            {
                CustomIndicator c = chart.MainIndicator[i] as CustomIndicator;
                if (c == null || c.getIndicator() == null || c.getIndicator().ProjectType != ProjectType.StrategyProject)
                {
                    a.Add(chart.MainIndicator[i]);
                }
            }
            chart.MainIndicator.Clear();
            chart.SetIndicators(a);
            chart.Refresh();
        }

        /// <summary>
        /// Reference check: true if any `CustomIndicator` in the panel wraps exactly `ind`.
        /// </summary>
        private bool ContainsIndicator(ChartPanel panel, PTLIndicator ind)
        {
            CustomIndicator item = null;
            for (int i = 0; i < panel.MainIndicator.Count; i++)
            {
                item = panel.MainIndicator[i] as CustomIndicator;
                if (item != null && item.getIndicator() == ind)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Adds a tested indicator without a properties dialog. It is rejected (false) when the
        /// validator refuses it as separated, or when it is null.
        /// </summary>
        public bool AddTestedIndicator(PTLIndicator indicator)
        {
            if (indicator != null)
            {
                if (!ScreenValidator.AcceptIndicatorAsSeparated(indicator))
                {
                    return false;
                }
                // The indicator is bound to this chart's symbol, period, bar type and main chart
                // before it is wrapped.
                indicator.Symbol = Symbol;
                indicator.Period = Period;
                indicator.HistoryType = GetCurrentBarType();
                indicator.MainChart = this;
                CustomIndicator item = new CustomIndicator(chart, indicator, false);
                item.setScript(true);
                // An indicator that wants its own window takes the ViewStates count as it was
                // before InsertAfter and AddChart run. Example: with 2 view states, PrNewWindow
                // becomes 2.
                if (item.PrNewWindow > 0)
                {
                    item.PrNewWindow = chart.ViewStates.Count;
                    ChartResources.InsertAfter(chart);
                    ChartResources.AddChart(chart);
                }
                return AddIndicatorToChart(item);
            }
            return false;
        }

        /// <summary>
        /// Shared body of the AddScript overloads. `props` is null on every failure path; after an
        /// add attempt it holds the wrapper's properties, even if the add returned false.
        /// </summary>
        private bool AddScriptInternal(PTLIndicator indicator, ArrayList properties, out ArrayList props, string symb)
        {
            props = null;
            if (indicator != null)
            {
                if (!ScreenValidator.AcceptIndicatorAsSeparated(indicator))
                {
                    return false;
                }
                // The symbol comes from the argument, not from this wrapper's Symbol.
                indicator.Symbol = symb;
                indicator.Period = Period;
                indicator.HistoryType = GetCurrentBarType();
                indicator.MainChart = this;
                CustomIndicator item = new CustomIndicator(chart, indicator, false);
                // A script that is not a separate window is placed in the main indicator's pane,
                // at its ViewStates index, when that pane is present. Otherwise a PrNewWindow of 1
                // is replaced by the count of main indicators.
                if (chart.MainIndicator != null && !indicator.SeparateWindow && chart.ViewStates.IndexOf(chart.MainIndicator) >= 0)
                {
                    item.PrNewWindow = chart.ViewStates.IndexOf(chart.MainIndicator);
                }
                else if (item.PrNewWindow == 1)
                {
                    item.PrNewWindow = chart.MainIndicator.Count;
                }
                // Supplied properties skip the dialog through short-circuit and are applied with
                // callBack. With null properties, the dialog decides whether the add happens.
                if (properties != null || item.ShowProperties())
                {
                    if (properties != null)
                    {
                        item.callBack(properties);
                    }
                    bool o = AddIndicatorToChart(item);
                    props = item.Properties;
                    return o;
                }
                return false;
            }
            return false;
        }

        public bool AddScript(PTLIndicator indicator, ArrayList customIndProperties, string symbol)
        {
            ArrayList properties;
            return AddScriptInternal(indicator, customIndProperties, out properties, symbol);
        }

        public bool AddScript(PTLIndicator indicator, out ArrayList properties, string symbol)
        {
            return AddScriptInternal(indicator, null, out properties, symbol);
        }

        /// <summary>
        /// Passing null properties means the user sees the properties dialog.
        /// </summary>
        public bool AddScript(PTLIndicator indicator, string symbol)
        {
            return AddScript(indicator, (ArrayList)null, symbol);
        }

        /// <summary>
        /// Asks the lookup subscribers for a script. With no subscriber, or a result that is not a
        /// `PTLIndicator`, nothing happens.
        /// </summary>
        public void AddScript(bool allSymbols)
        {
            PTLIndicator module = AskForScriptsLookupFunction(ScriptLookupMode.AddToChart) as PTLIndicator;
            if (module == null)
            {
                return;
            }
            if (allSymbols)
            {
                // The script is added to the current symbol first, with the dialog. If that fails,
                // no other series receives it.
                string symbol = Symbol;
                if (!AddScript(module, (ArrayList)null, symbol))
                {
                    return;
                }
                // The properties are read once, after that first add, and reused for every series.
                ArrayList properties = module.Properties;
                foreach (ChartData data in chart.SeriesMap.Values)
                {
                    // Each series gets a copy made from the module of the previous iteration. It
                    // is added without a dialog, and the results are not checked.
                    module = module.Copy();
                    symbol = data.CurrentItem.Symbol;
                    AddScript(module, properties, symbol);
                }
            }
            else
            {
                // Resolves to the bool overload, which adds the script for chart.Symbol.
                AddScript(module, chart.ShowMergeChart);
            }
        }

        /// <summary>
        /// Same lookup as AddScript(bool), but the chosen script is added for the given symbol,
        /// with its properties dialog.
        /// </summary>
        public void AddScript(string symbol)
        {
            PTLIndicator module = AskForScriptsLookupFunction(ScriptLookupMode.AddToChart) as PTLIndicator;
            if (module == null)
            {
                return;
            }
            AddScript(module, symbol);
        }

        /// <summary>
        /// Deletes every script whose inner indicator has a Parent with this symbol. Scripts
        /// without a Parent are kept. Matches are collected before deletion, as in
        /// RemoveAllCustomIndicators.
        /// </summary>
        public void RemoveScript(string symbol)
        {
            List<CustomIndicator> l = new List<CustomIndicator>();
            {
                for (int i = 0; i < chart.MainIndicator.Count; i++)
                {
                    if (chart.MainIndicator[i] is CustomIndicator item && item.getIndicator() != null)
                    {
                        if (item.getIndicator().Parent != null && item.getIndicator().Parent.Symbol == symbol)
                        {
                            l.Add(item);
                        }
                    }
                }
            }
            for (int i = 0; i < l.Count; i++)
            {
                ChartResources.DeleteChart(chart, l[i]);
            }
            chart.Refresh();
        }

        /// <summary>
        /// Adds for chart.Symbol and shows the properties dialog.
        /// </summary>
        public bool AddScript(PTLIndicator indicator, bool select)
        {
            return AddScript(indicator, (ArrayList)null, chart.Symbol);
        }

        /// <summary>
        /// Builds a new list on each read, holding the inner indicator of every `CustomIndicator`
        /// in order. No null check is made, so a wrapper without an inner indicator contributes a
        /// null entry.
        /// </summary>
        public ArrayList Indicators
        {
            get
            {
                ArrayList l = new ArrayList();
                foreach (object o in chart.MainIndicator)
                {
                    if (o is CustomIndicator)
                    {
                        l.Add(((CustomIndicator)o).getIndicator());
                    }
                }
                return l;
            }
        }

        /// <summary>
        /// Applies a strategy edit to the chart. A call from another thread is re-posted through
        /// BeginInvoke with the same arguments, and this call returns before the edit is applied.
        /// </summary>
        public void StrategyEditor(object sender, EditActions action, object element)
        {
            if (chart.InvokeRequired)
            {
                chart.BeginInvoke(new EditCollectDelegate(StrategyEditor), sender, action, element);
                return;
            }
            switch (action)
            {
                case EditActions.Add:
                    chart.AddStrategy((Strategy)element);
                    break;
                case EditActions.Update:
                    {
                        // Updates are applied only to a strategy whose Symbol equals this chart's
                        // Symbol; others are ignored here.
                        PTLIndicator strategy = (PTLIndicator)element;
                        if (strategy.Symbol == Symbol)
                        {
                            chart.UpdateStrategy((Strategy)element);
                        }
                        break;
                    }
                case EditActions.Enable:
                    // Enable changes are not pushed to the chart in tester mode. Other action
                    // values fall through the switch and do nothing.
                    if (!TesterMode)
                    {
                        chart.NotifyVisualSettingsChanged((Strategy)element);
                    }
                    break;
            }
        }

        /// <summary>
        /// A tagged item either opens the strategy lookup (tag "#lookup", result discarded) or adds
        /// the strategy named by the tag. The strategy is added for the current Symbol and Period,
        /// and the tag must be a string.
        /// </summary>
        public virtual void actionPerformedStrategy(object event_sender, EventArgs e)
        {
            ToolStripMenuItem item = (ToolStripMenuItem)event_sender;
            if (item.Tag != null)
            {
                if (item.Tag.ToString() == "#lookup")
                {
                    AskForScriptsLookupFunction(ScriptLookupMode.StrategyLookup);
                    return;
                }
                BaseApplication.App.MultiDataCache.AddStrategy((string)item.Tag, Symbol, Period, false);
                return;
            }
            // Collects the strategies currently wrapped on the chart. These are the targets of the
            // bulk caption actions below.
            ArrayList l = new ArrayList();
            for (int i = 0; i < chart.MainIndicator.Count; i++)
            {
                if (chart.MainIndicator[i] is CustomIndicator)
                {
                    if (((CustomIndicator)chart.MainIndicator[i]).getIndicator() is Strategy s)
                    {
                        l.Add(s);
                    }
                }
            }
            // The three bulk actions are told apart by caption through strategyActionCaptions. The first
            // re-adds every strategy on the chart, the second sets Enabled to 0, and the third
            // sets it to 2.
            if (item.Text == strategyActionCaptions[0])
            {
                foreach (Strategy s in l)
                {
                    BaseApplication.App.MultiDataCache.OnStrategyEdit(s, EditActions.Add);
                }
            }
            else if (item.Text == strategyActionCaptions[1])
            {
                foreach (Strategy s in l)
                {
                    s.Enabled = 0;
                    BaseApplication.App.MultiDataCache.OnStrategyEdit(s, EditActions.Enable);
                }
            }
            else if (item.Text == strategyActionCaptions[2])
            {
                foreach (Strategy s in l)
                {
                    s.Enabled = 2;
                    BaseApplication.App.MultiDataCache.OnStrategyEdit(s, EditActions.Enable);
                }
            }
            // Control.Refresh on the wrapper itself. It runs even when the caption matches none of
            // the three actions.
            this.Refresh();
        }

        /// <summary>
        /// Returns null when nothing is subscribed. With several subscribers, the multicast
        /// delegate returns the last handler's result.
        /// </summary>
        public Processor AskForScriptsLookupFunction(ScriptLookupMode mode)
        {
            if (scriptsLookupHandler != null)
            {
                return scriptsLookupHandler(mode);
            }
            return null;
        }

        /// <summary>
        /// Invokes the AskForSymbolLookup subscribers. Any value they return is discarded.
        /// </summary>
        public void AskForSymbolLookupFunction(ScriptLookupMode mode)
        {
            if (scriptsLookupFallback != null)
            {
                scriptsLookupFallback(mode);
            }
        }

        /// <summary>
        /// Tag "#lookup" lets the user pick a script for the current symbol. Any other tag names a
        /// module, which is added for chart.Symbol; a non-`PTLIndicator` module arrives as null.
        /// Untagged items are built-in indicators, found by caption and added after the merge
        /// dialog.
        /// </summary>
        public virtual void actionPerformedIndicator(object event_sender, EventArgs e)
        {
            ToolStripMenuItem item = (ToolStripMenuItem)event_sender;
            if (item.Tag != null)
            {
                if (item.Tag.ToString() == "#lookup")
                {
                    AddScript(false);
                    return;
                }
                AddScript(chart.DataCache.GetIndicatorModule((string)item.Tag) as PTLIndicator, select: true);
                return;
            }
            IndicatorBase instance = ChartWindowFactory.lookForInd(chart, item.Text, item.Tag);
            if (MergeIndicatorProperties(instance))
            {
                AddIndicatorToChart(instance);
            }
        }

        /// <summary>
        /// The accessors are marked Synchronized, so adding and removing handlers locks this
        /// instance.
        /// </summary>
        public event AskForScriptsLookupDelegate AskForScriptsLookup
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                scriptsLookupHandler += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                scriptsLookupHandler -= value;
            }
        }

        public event AskForScriptsLookupDelegate AskForSymbolLookup
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                scriptsLookupFallback += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                scriptsLookupFallback -= value;
            }
        }

        /// <summary>
        /// Returns null when no handler is subscribed; otherwise the symbol from the last handler
        /// invoked.
        /// </summary>
        public string AskForSymbolFunction(string symbol)
        {
            if (symbolHandler != null)
            {
                return symbolHandler(symbol);
            }
            return null;
        }

        public event AskForSymbolDelegate AskForSymbol
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                symbolHandler += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                symbolHandler -= value;
            }
        }

        /// <summary>
        /// Opens a new non-modal form on each call.
        /// </summary>
        public void ShowBarsToRightWindow()
        {
            new BarsToRightForm(this).Show();
        }

        /// <summary>
        /// Caption-based view handler; each caption is compared with its localized resource string.
        /// </summary>
        public virtual void actionPerformedView(object event_sender, EventArgs e)
        {
            ToolStripMenuItem item = (ToolStripMenuItem)event_sender;
            string text = item.Text;
            if (text.Equals(Resources.getResource("chart.view.periods")))
            {
                new PeriodInputForm(this).Show();
            }
            else if (text.Equals(Resources.getResource("chart.view.barsToRight")))
            {
                ShowBarsToRightWindow();
            }
            else if (text.Equals(Resources.getResource("chart.view.volume")))
            {
                chart.ShowVolume = !chart.ShowVolume;
                // The menu check mark mirrors the new volume state.
                item.Checked = chart.ShowVolume;
                chart.Refresh();
            }
            else if (text.Equals(Resources.getResource("chart.tool.showind")))
            {
                ((ChartDrawingObject)chart.SettingsSource).ShowMainIndicator = !((ChartDrawingObject)chart.SettingsSource).ShowMainIndicator;
                // The scale is reset only when the main indicator is switched on. The toolbar path
                // in applyChartAction toggles it without this reset.
                if (((ChartDrawingObject)chart.SettingsSource).ShowMainIndicator)
                {
                    chart.MainIndicator.ResetScale();
                }
                chart.Refresh();
                SetToolbarButtonChecked("chart.tool.showind", ((ChartDrawingObject)chart.SettingsSource).ShowMainIndicator);
            }
            else if (text.Equals(Resources.getResource("chart.view.show_set_zero")))
            {
                ShowEmptyBars = !ShowEmptyBars;
                item.Checked = ShowEmptyBars;
                chart.Refresh();
                SetToolbarButtonChecked("chart.view.show_set_zero", ShowEmptyBars);
            }
            else if (text.Equals(Resources.getResource("chart.view.show_history")))
            {
                ShowTradeHistory = !ShowTradeHistory;
                item.Checked = ShowTradeHistory;
                chart.Refresh();
            }
            else if (text.Equals(Resources.getResource("chart.view.show_cross")))
            {
                chart.ShowCross = !chart.ShowCross;
                SetToolbarButtonChecked("chart.tool.showcursor", chart.ShowCross);
            }
            else if (text.Equals(Resources.getResource("refresh")))
            {
                // The "refresh" caption is matched and deliberately does nothing.
                return;
            }
            else if (text.Equals(Resources.getResource("popup.settings")))
            {
                // Raises the apply-properties event with null sender and args.
                RaiseApplyProperties(null, null);
            }
            else if (text.Equals(Resources.getResource("chart.view.merge")))
            {
                chart.ShowMergeChart = !chart.ShowMergeChart;
                chart.Refresh();
            }
            else if (text.Equals(Resources.getResource("chart.view.show_toolbars")))
            {
                // Toolbar visibility is toggled without an explicit chart redraw.
                ShowToolbars = !ShowToolbars;
            }
        }

        /// <summary>
        /// Pass-through to the chart's own empty-bars flag.
        /// </summary>
        public bool ShowEmptyBars
        {
            get
            {
                return chart.ShowEmptyBars;
            }
            set
            {
                chart.ShowEmptyBars = value;
            }
        }

        /// <summary>
        /// GraphVisualTradingPanel is searched first. If the key is found there, the other panel is
        /// not searched, even when the item there is not a `ToolStripButton`. A key found in
        /// neither panel changes nothing.
        /// </summary>
        private void SetToolbarButtonChecked(string menukey, bool m)
        {
            ToolStripButton b = null;
            if (GraphVisualTradingPanel.Items.ContainsKey(menukey))
            {
                b = GraphVisualTradingPanel.Items[GraphVisualTradingPanel.Items.IndexOfKey(menukey)] as ToolStripButton;
                if (b != null)
                {
                    b.Checked = m;
                }
            }
            else if(GraphMiscPanel.Items.ContainsKey(menukey))
            {
                b = GraphMiscPanel.Items[GraphMiscPanel.Items.IndexOfKey(menukey)] as ToolStripButton;
                if (b != null)
                {
                    b.Checked = m;
                }
            }
        }

        /// <summary>
        /// Serves both menu items (sender text) and toolbar clicks. For a toolbar click, the
        /// clicked item's Name is treated as a resource key and localized, so the same caption
        /// comparisons work for both.
        /// </summary>
        public virtual void actionPerformedTrade(object event_sender, EventArgs e)
        {
            ToolStripMenuItem item = event_sender as ToolStripMenuItem;
            ToolStripButton b = null;
            string text = "";
            if (item != null) {
                text = item.Text;
            }
            else if (e is ToolStripItemClickedEventArgs)
            {
                // b is non-null only for a toolbar button click. Such a button is checked
                // directly; for menu clicks, the button is found by key instead.
                b = ((ToolStripItemClickedEventArgs)e).ClickedItem as ToolStripButton;
                text = Resources.getResource(((ToolStripItemClickedEventArgs)e).ClickedItem.Name);
            }
            // A sender and args of any other kind leave text empty, and the click is ignored.
            if (string.IsNullOrEmpty(text))
            {
                return;
            }
            if (text.Equals(Resources.getResource("chart.view.showPositions")))
            {
                chart.PropertyProviderMain.ShowPositions = !chart.PropertyProviderMain.ShowPositions;
                if (b != null)
                {
                    b.Checked = chart.PropertyProviderMain.ShowPositions;
                }
                else
                {
                    SetToolbarButtonChecked("chart.view.showPositions", chart.PropertyProviderMain.ShowPositions);
                }
                chart.Refresh();
            }
            else if (text.Equals(Resources.getResource("chart.view.showOrders")))
            {
                chart.PropertyProviderMain.ShowOrders = !chart.PropertyProviderMain.ShowOrders;
                if (b != null)
                {
                    b.Checked = chart.PropertyProviderMain.ShowOrders;
                }
                else
                {
                    SetToolbarButtonChecked("chart.view.showOrders", chart.PropertyProviderMain.ShowOrders);
                }
                chart.Refresh();
            }
            else if (text.Equals(Resources.getResource("chart.view.showEvents")))
            {
                chart.PropertyProviderMain.ShowEvents = !chart.PropertyProviderMain.ShowEvents;
                if (b != null)
                {
                    b.Checked = chart.PropertyProviderMain.ShowEvents;
                }
                else
                {
                    SetToolbarButtonChecked("chart.view.showEvents", chart.PropertyProviderMain.ShowEvents);
                }
                chart.Refresh();
            }
            else if (text.Equals(Resources.getResource("chart.view.showNews")))
            {
                chart.PropertyProviderMain.ShowNews = !chart.PropertyProviderMain.ShowNews;
                if (b != null)
                {
                    b.Checked = chart.PropertyProviderMain.ShowNews;
                }
                else
                {
                    SetToolbarButtonChecked("chart.view.showNews", chart.PropertyProviderMain.ShowNews);
                }
                chart.Refresh();
            }
            else if (text.Equals(Resources.getResource("chart.view.colors")))
            {
                // Opens the property editor on the main property provider, titled with the
                // localized "visualSettings" text.
                panelContext.editProperties(chart.PropertyProviderMain.Properties, (ICaller)chart.PropertyProviderMain, Resources.getResource("visualSettings"), false);
            }
            else if (text == Resources.getResource("chart.alert.title"))
            {
                NewChartAlert();
            }
            else if (text == Resources.getResource("chart.view.setOrder"))
            {
                // Creates an order line labelled with the localized "New order at " text and
                // starts tracking it. LastTicks is stamped as in actionPerformedTool.
                ChartDrawingObject t = new OrderAlertLine(chart, 4, "", Resources.getResource("New order at "));
                chart.AddObjTrk(new ChartState(chart, t));
                chart.LastTicks = DateTime.Now.Ticks;
            }
        }

        public bool loaded()
        {
            return chart.IsLoaded;
        }

        public void ZoomAll()
        {
            chart.FitToView();
        }

        public void setPropertiesToAllWindows(ArrayList prop)
        {
            chart.SetPropertiesToAllWindows(prop);
        }

        public object getPopupMenu()
        {
            return lockableMenu;
        }

        /// <summary>
        /// Initial setup: ForceBars is fixed at 400, then symbol and period are set. The panel is
        /// enabled and shown, and the visual type is applied last. Unlike changeChartType, no
        /// TicType override is applied here.
        /// </summary>
        public virtual void setChart(int grType, int ticType, string instrumentName)
        {
            chart.ForceBars = 400;
            Symbol = instrumentName;
            Period = ticType;
            chart.Enabled = true;
            chart.Visible = true;
            chart.VisualType = grType;
        }
    }
}
