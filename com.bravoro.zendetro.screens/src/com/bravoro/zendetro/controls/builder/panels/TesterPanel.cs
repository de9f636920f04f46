/*
 * A chart panel for the builder's tester that shows what a StartupController produces and steps
 * through bars while a script runs. Indicator results come in through ResultReady and are added to
 * the chart as copies, one per name, wired to the debugger and to EvaluateBreakpoints; strategy
 * results get a binding to the chart's cash item. A run goes OnStartTesting, then one TestQuote
 * per bar, then OnEndTesting, and quote subscribing is on only between the first and the last. The
 * chart's bar selection limits the tested range, and the chart's run and stop requests go to the
 * Builder menu handlers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using App.Designers;
using Bootstrap;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.cash.indicators;
using com.bravoro.zendetro.chart;
using com.bravoro.zendetro.controls.panels;
using com.bravoro.zendetro.gui.element;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.util;
using ExternalComponents;
using PTLCompilerServices.ProjectDescriptors;
using PTLRuntime;
using PTLRuntime.Shared;
using Testing;

namespace com.bravoro.zendetro.controls.builder.panels
{
    public class TesterPanel : ChartPanel, IHotKeyPanel
    {
        /// <summary>
        /// May be null, in which case no result or restart events reach this panel.
        /// </summary>
        StartupController tester;
        /// <summary>
        /// Returns null when the base chart wrapper is not a ChartWrapper.
        /// </summary>
        internal ChartWrapper GetChartWrapper()
        {
            return chartWrapper as ChartWrapper;
        }
        /// <summary>
        /// Holds at most one indicator per name, because ShowProccesorResult drops the older copy
        /// before it adds a new one.
        /// </summary>
        private List<PTLIndicator> TestedIndicators = new List<PTLIndicator>();
        /// <summary>
        /// Counts restarts since the last forced refresh, for tester_AfterRestarted.
        /// </summary>
        int count = 0;
        internal TesterPanel(StartupController tester, BaseApplication app, string symbol) : base(app, symbol)
        {
            this.tester = tester;
            if (tester != null)
            {
                // The tester's Stopped event goes to chart_KeyDown, which ends testing only for
                // real-data runs.
                tester.ResultReady += ShowProccesorResult;
                tester.ResultCleared += ClearResult;
                tester.AfterRestart += tester_AfterRestarted;
                tester.Stopped += chart_KeyDown;
            }
            LinkingEnabled = false;
            UserLinkingEnabled = false;
            if (titleToolStrip != null)
            {
                titleToolStrip.EnableViewModeChart = false;
            }
            // The chart's run and stop buttons raise NeedRun and NeedStop, and these handlers turn
            // them into the Builder's own run and stop commands.
            GetChartWrapper().TesterMode = true;
            GetChartWrapper().NeedRun += new EventHandler(chart_StartMe);
            GetChartWrapper().NeedStop += new EventHandler(chart_StopMe);
            // Subscribing stays off until OnStartTesting turns it on, and OnEndTesting turns it
            // off again.
            DisableSubscribing();
            // Order entry, chart and subscribe menu items are hidden because this panel only shows
            // tester output.
            BottomPanel.Hide();
            ToolStripMenuItem neworderitem = base.GetMenuCommandById("panel.neworder");
            if (neworderitem != null)
                neworderitem.Visible = false;

            ToolStripMenuItem chartMenuItem = base.GetMenuCommandById("panel.chart");
            if (chartMenuItem != null)
                chartMenuItem.Visible = false;

            ToolStripMenuItem chartSubscribeMenuItem = base.GetMenuCommandById("subscr.popup.new");
            if (chartSubscribeMenuItem != null)
                chartSubscribeMenuItem.Visible = false;

            VisName = "Tester";
            // Puts the chart into debugging mode just before each run starts; see
            // tester_BeforeStart.
            Builder.Instance.Debugger.Tester.BeforeStarted += new SimpleHandler(tester_BeforeStart);
        }
        void chart_KeyDown(object sender, EventArgs e)
        {
            if (GetChartWrapper() != null && GetChartWrapper().IsRealDataTesting())
            {
                OnEndTesting();
            }
        }
        /// <summary>
        /// Если true - то тестер показывает оборвавшиеся бары при проходе, иначе он показывает только действительно полученные значения.
        /// </summary>
        public bool AllowRealTimeTesting
        {
            get
            {
                return GetChartWrapper().AllowRealTimeTesting;
            }
            set
            {
                GetChartWrapper().AllowRealTimeTesting = value;
            }
        }
        /// <summary>
        /// Undoes the tester event hooks from the constructor and the BeforeStarted hook before the
        /// base teardown. A fresh delegate removes the earlier one because both point to the same
        /// method on this instance.
        /// </summary>
        public override void destroy()
        {
            if (tester != null)
            {
                tester.ResultReady -= ShowProccesorResult;
                tester.ResultCleared -= ClearResult;
                tester.AfterRestart -= tester_AfterRestarted;
            }
            tester = null;
            if (Builder.Instance != null)
                Builder.Instance.Debugger.Tester.BeforeStarted -= new SimpleHandler(tester_BeforeStart);

            base.destroy();
        }
        /// <summary>
        /// Ignores the call when there is no result or the wrapper is not a ChartWrapper.
        /// </summary>
        void ShowProccesorResult(object sender, ScriptCancelEventArgs editor)
        {
            ChartWrapper chart = this.chartWrapper as ChartWrapper;
            if (editor.Result == null || chart == null)
                return;

            if (editor.Result.ProjectType == ProjectType.INDICATOR)
            {
                // The chart gets a copy of the result. Debug and exception events go to the
                // debugger, and BeforeNewQuote asks EvaluateBreakpoints whether each line should
                // run.
                PTLIndicator copy = editor.Result.Copy();
                copy.Debug += Builder.Instance.Debugger.Processor_Debug;
                copy.Exception += Builder.Instance.Debugger.Processor_Exception;
                copy.BeforeNewQuote += new BeforeNewQuoteEventDelegate(EvaluateBreakpoints);
                // An indicator with the same name is taken off the chart first, and only the first
                // match is removed. Rerunning an indicator therefore replaces it instead of
                // stacking it.
                for (int i = 0; i < TestedIndicators.Count; i++)
                {
                    if (TestedIndicators[i].Name == copy.Name)
                    {
                        chart.RemoveIndicator(TestedIndicators[i]);
                        TestedIndicators.Remove(TestedIndicators[i]);
                        break;
                    }
                }
                chart.AddTestedIndicator(copy);
                TestedIndicators.Add(copy);
            }
            else if (editor.Result.ProjectType == ProjectType.STRATEGY)
            {
                // A strategy is bound to the chart's cash item only when one is set; otherwise it
                // runs without a binding.
                if (chart.CashItem != null)
                    editor.Add(new ScriptBinding(chart.CashItem, this));

            }
        }
        private bool EvaluateBreakpoints(PTLRuntime.Processor _Proc, int line)
        {
            if (GetBreakpoints().Contains(line))
                _Proc.NeedStopNow = true;
            else
                _Proc.NeedStopNow = false;

            Point p = GetChartWrapper().GetSelection();
            if (p.IsEmpty)
                return true;

            if ((p.X != -1 && line < p.X) || (p.Y != -1 && line > p.Y))
                return false;

            return true;
        }
        /// <summary>
        /// Only non-indicator results are taken off the chart; tested indicators stay until a
        /// result with the same name replaces them. Drawn tools and trades are always cleared.
        /// </summary>
        private void ClearResult(object sender, ScriptCancelEventArgs editor)
        {
            ChartWrapper chart = chartWrapper as ChartWrapper;
            if (chart != null)
            {
                if (editor.Result != null && editor.Result.ProjectType != ProjectType.INDICATOR)
                    chart.RemoveIndicator(editor.Result);
                chart.ClearAllTools();
                chart.removeAllTrades();
            }
        }
        private void OnNewSolution(object sender, SolutionEventArgs e)
        {
            ChartWrapper chart = chartWrapper as ChartWrapper;
            if (chart != null)
            {
                chart.RemoveAllCustomIndicators();
                chart.ClearAllTools();
                chart.removeAllTrades();
            }
        }

        /// <summary>
        /// While debugging with a step mode, the chart is refreshed once count has reached
        /// Debugger.msec, and count then resets. For example, with msec 3, calls one to three raise
        /// count to 3 and the fourth call refreshes. In any other case count only goes up.
        /// </summary>
        void tester_AfterRestarted(object sender, EventArgs e)
        {
            Builder form = Builder.Instance;

            if (form != null && form.Debugger.IsDebugging && count >= form.Debugger.msec && form.Debugger.Tester.Step != DebuggingStep.None)
            {
                count = 0;
                GetChartWrapper().Refresh();
            }
            else
                count++;
        }
        public override string ToString()
        {
            return "BUILDERTESTERPANEL";
        }

        /// <summary>
        /// Reading the settings removes all tested indicators from the chart and empties the list
        /// before the wrapper's XML is taken. The element is then tagged with the name
        /// "BUILDERTESTERPANEL".
        /// </summary>
        public override System.Xml.XmlElement XmlSettings
        {
            get
            {
                ChartWrapper chartWrapper = base.chartWrapper as ChartWrapper;

                for (int i = 0; i < TestedIndicators.Count; i++)
                    chartWrapper.RemoveIndicator(TestedIndicators[i]);
                TestedIndicators.Clear();

                System.Xml.XmlElement elem = base.chartWrapper.XmlSettings;
                elem.SetAttribute("name", ToString());
                return elem;
            }
            set
            {
                base.XmlSettings = value;
            }
        }

        /// <summary>
        /// Falls back to the first sorted instrument. An instrument whose name without vendor
        /// equals Utils.defaultSymbol is preferred. If there are no instruments, the symbol is left
        /// unchanged.
        /// </summary>
        /// <summary>
        /// After a (re)connection: the chart keeps its symbol while the connection knows it,
        /// otherwise it moves to the default symbol.
        /// </summary>
        internal void RefreshItems()
        {
            string symbol = getSymbol();
            if (string.IsNullOrEmpty(symbol) || FApp.MultiDataCache.getInstrumentByName(symbol) == null)
                setDefaultSymbol();
        }

        /// <summary>
        /// A chart with no symbol is first set to an empty one, so it has a symbol value even when
        /// no instrument can be found below.
        /// </summary>
        internal void setDefaultSymbol()
        {
            if (chartWrapper.Symbol == null)
            {
                this.changeSymbol("", false);
            }
            string newSymbol = "";
            IInstrument[] instruments = FApp.MultiDataCache.getSortedInstruments();
            if (instruments.Length > 0)
            {
                newSymbol = instruments[0].Name;
            }
            for (int i = 0; i < instruments.Length; i++)
            {
                // The first instrument whose name matches the default symbol once the vendor name
                // is removed wins over the first sorted one.
                if (Utils.defaultSymbol == MultiDataCache.RemoveVendorName(instruments[i].Name))
                {
                    newSymbol = instruments[i].Name;
                    break;
                }
            }
            if (newSymbol != "")
            {
                this.changeSymbol(newSymbol, false);
                // The chart is refreshed only when a symbol was actually picked.
                this.applyChartAction("chart.tool.refresh");
            }
        }

        #region IHotKeyPanel Members

        public string PanelName
        {
            get
            {
                return this.ToString();
            }
        }

        public List<HotKeyActionBase> PanelHotKeys
        {
            get
            {
                // A new empty list on each read, so this panel defines no hot keys of its own.
                return new List<HotKeyActionBase>();
            }
        }

        public void Panel_KeyUp(object sender, KeyEventArgs e)
        {
            if (Builder.Instance != null)
            {
                Builder.Instance.Panel_KeyUp(sender, e);
            }
        }

        #endregion

        #region IDataHistoryPopulatable Members

        /// <summary>
        /// A new data cache only clears the chart's trades; the cache passed in is not read.
        /// </summary>
        public override void populate(BaseDataCache dataCache)
        {
            if (chartWrapper != null)
            {
                chartWrapper.removeAllTrades();
            }
        }

        #endregion

        #region ITester Members

        /// <summary>
        /// Reads a symbol and period from a name such as "EUR_USD(x).minus5.csv". The part before
        /// the first dot becomes "EUR/USD(x)", with each underscore turned into a slash. "minus5"
        /// becomes -5. The symbol is set even when the period part is missing or is not a number.
        /// In those cases the method returns false and, when the period cannot be parsed, sets the
        /// period to 0.
        /// </summary>
        public static bool ParseFileName(string fileName, ref string symbol, ref int period)
        {
            if (fileName == null)
                return false;

            string[] parts = fileName.Split(new char[] { '.' });
            if (parts.Length == 0)
                return false;

            symbol = "";
            if (parts.Length >= 1)
            {
                string[] symbolParts = parts[0].Split(new char[] { '(' });
                symbol = symbolParts[0].Replace("_", "/");
                if (symbolParts.Length >= 2)
                    symbol = symbol + "(" + symbolParts[1];
            }
            if (parts.Length < 2)
                return false;

            int sign = 1;
            if (parts[1].StartsWith("minus"))
            {
                sign = -1;
                parts[1] = parts[1].Replace("minus", "");
            }
            if (int.TryParse(parts[1], out period))
            {
                period = sign * period;
            }
            else
            {
                period = 0;
                return false;
            }
            return true;
        }

        /// <summary>
        /// The parse result is not checked, so a name with no usable period sets the chart period
        /// to 0.
        /// </summary>
        public void LoadHistory(string file)
        {
            string symbol = null;
            int period = 0;
            ParseFileName(file, ref symbol, ref period);
            chartWrapper.changeSymbol(symbol);
            chartWrapper.Period = period;
        }
        /// <summary>
        /// Возвращает начало интервала для тестирования. Если не указан интервал возвращает -1.
        /// </summary>
        /// <returns></returns>
        public int GetStartIndex()
        {
            // Both this and GetEndIndex treat a (0, 0) selection as no selection and return -1.
            Point p = GetChartWrapper().GetSelection();
            if (p.IsEmpty)
                return -1;
            return p.X;
        }
        /// <summary>
        /// Возвращает окончание интервала для тестирования. Если не указан интервал возвращает -1.
        /// </summary>
        /// <returns></returns>
        public int GetEndIndex()
        {
            Point p = GetChartWrapper().GetSelection();
            if (p.IsEmpty)
                return -1;
            return p.Y;
        }

        public List<int> GetBreakpoints()
        {
            List<int> points = new List<int>();
            return points;
        }

        public void ShowResults(Hashtable hash)
        {
            GetChartWrapper().SetDataForStrategyResult(hash);
        }

        /// <summary>
        /// Testing starts at the selection start, or at bar 0 without a selection, and the start
        /// time is kept for TestingPeriod.
        /// </summary>
        public void OnStartTesting(Strategy strat)
        {
            GetChartWrapper().currentTestedStrategy = strat;
            this.currentQuote = GetStartIndex() != -1 ? GetStartIndex() : 0;
            EnableSubscribing();
            begintick = DateTime.Now.Ticks;
            GetChartWrapper().ShowTesterControlPanel(true);
        }



        #region ITester Members

        /// <summary>
        /// Index of the bar the chart currently shows during a run. OnStartTesting sets it and each
        /// TestQuote advances it by one.
        /// </summary>
        public int currentQuote;

        /// <summary>
        /// Осуществляет переход к следующему бару.
        /// </summary>
        /// <param name="quote"></param>
        public bool TestQuote(QuoteMessage quote)
        {
            // The index goes up before the chart moves, so the first quote shows the bar after the
            // starting index.
            currentQuote++;
            GetChartWrapper().SetActiveBar(currentQuote);
            GetChartWrapper().MoveTo(currentQuote, false);
            GetChartWrapper().Refresh();
            // Returns true once for each pause request raised on the chart, clearing the request
            // so the next bar goes on unless another is made.
            if (GetChartWrapper().NeedPause)
            {
                GetChartWrapper().NeedPause = false;
                return true;
            }
            return false;
        }

        #endregion

        public void OnEndTesting()
        {
            GetChartWrapper().currentTestedStrategy = null;
            GetChartWrapper().ShowTesterControlPanel(false);
            // TestingPeriod is wall-clock time since OnStartTesting, not the time span of the
            // tested bars.
            TestingPeriod = new TimeSpan(DateTime.Now.Ticks - begintick);
            GetChartWrapper().ClearSelectedBar();
            DisableSubscribing();
        }

        public TimeSpan TestingPeriod;
        long begintick;

        #endregion

        void tester_BeforeStart()
        {
            if (GetChartWrapper() != null)
            {
                // Debugging mode is on only when the debugger's tester has a stepping mode other
                // than None.
                GetChartWrapper().SetDebuggingMode(Builder.Instance.Debugger.Tester.Step != DebuggingStep.None);
            }
        }

        void chart_StopMe(object sender, EventArgs e)
        {
            Builder.Instance.stopMenuItem_Click(null, null);
        }

        void chart_StartMe(object sender, EventArgs e)
        {
            Builder.Instance.runMenuItem_Click(null, null);
        }
        #region ITester Members

        public bool IsRealDataTesting()
        {
            return GetChartWrapper().IsRealDataTesting();
        }

        #endregion
    }
}
