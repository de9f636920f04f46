/*
 * Builds one synthetic bar series from the series of several symbols in a SymbolGroup. At each
 * step the bars of the components are weighted and combined by sum, average or product, then
 * scaled by a multiplier and offset by a summand. The item listens to QuoteProcessed and
 * HistoryReloaded on each component. A new quote recomputes bars from the current last bar onward,
 * while a history reload rebuilds the whole series and then runs the queued reload callbacks.
 * Changes to the group's symbols or formula trigger a resubscribe or a recalculation. The
 * component list is locked on itself, and bar rebuilding is serialised on FLoadSynchonizer.
 */
using System;
using System.Collections.Generic;
using System.Collections;

using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.cash.indicators;
using com.bravoro.zendetro.message;

namespace com.bravoro.zendetro.cash {
	public class MultiCashItem : CashItem, IDisposable {
		private SymbolGroup FSymbolGroup;
		private List<CashItem> FCashItemArray;
		#region statics
		/// <summary>
		/// Joins symbols with the operation name, wrapping any symbol that already contains '|' in
		/// parentheses. For example, SUM with "A" and "B|SUM|C" gives "A|SUM|(B|SUM|C)". Null or
		/// empty input gives "".
		/// </summary>
		public static string GetKey(MultiCashItemOperation operation, params string[] symbols) {
			string result = "";
			if(symbols != null) {
				if(symbols.Length > 0) {
					result = symbols[0];
					if(result != null && result.Contains("|")) {
						result = "(" + result + ")";
					}
					for(int i=1; i<symbols.Length; i++) {
						string symbol = symbols[i];
						if(symbol.Contains("|")) {
							symbol = "(" + symbol + ")";
						}
						result = result + "|" + operation + "|" + symbol;
					}
				}
			}
			return result;
		}
		public static string GetKey(MultiCashItemOperation operation, params CashItem[] cashItems) {
			string[] symbols = new string[cashItems.Length];
			for(int i=0; i<cashItems.Length; i++) {
				symbols[i] = cashItems[i].Symbol;
			}
			return GetKey(operation, symbols);
		}
		public static bool IsMultiCashSymbol(string symbol) {
			return symbol.Contains("|");
		}
		public static string[] GetSymbols(string symbol) {
			if(string.IsNullOrEmpty(symbol)) {
				return new string[0];
			}
			List<string> dest = new List<string>();
			// Splitting on brackets and '|' flattens nested keys. Tokens that match an operation
			// name are then dropped.
			string[] splitted = symbol.Split("()|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
			for(int i=0; i<splitted.Length; i++) {
				bool found = true;
				// Walks the enum values 0, 1, 2 and so on until ToString returns a number, which
				// means the value is undefined. Only operations numbered contiguously from 0 are
				// recognised.
				for(int j=0; j<int.MaxValue; j++) {
					MultiCashItemOperation operation = (MultiCashItemOperation)j;
					int result;
					if(int.TryParse(operation.ToString(), out result)) {
						break;
					}
					if(splitted[i] == operation.ToString()) {
						found = false;
						break;
					}
				}
				if(found) {
					dest.Add(splitted[i]);
				}
			}
			return dest.ToArray();
		}
		/// <summary>
		/// Returns the first token that names an operation, searching nested groups as well. Empty
		/// input, or a key with no operation, gives SUM.
		/// </summary>
		public static MultiCashItemOperation GetOperation(string symbol) {
			if(string.IsNullOrEmpty(symbol)) {
				return MultiCashItemOperation.SUM;
			}
			string[] splitted = symbol.Split("()|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
			for(int i=0; i<splitted.Length; i++) {
				for(int j=0; j<int.MaxValue; j++) {
					MultiCashItemOperation operation = (MultiCashItemOperation)j;
					int result;
					if(int.TryParse(operation.ToString(), out result)) {
						break;
					}
					if(splitted[i] == operation.ToString()) {
						return operation;
					}
				}
			}
			return MultiCashItemOperation.SUM;
		}
		#endregion

		#region constructor
		public MultiCashItem(SymbolGroup sg, int period, int itemType, QuoteCache parent) : base(sg.Name, period, itemType, parent, false) {
			FSymbolGroup = sg;
			FCashItemArray = new List<CashItem>(sg.Count);
			for(int i=0; i<sg.Count; i++) {
				// The item is built with false as the custom flag, so components must share that
				// flag as well as the period and item type. Components that do not match are
				// rejected by InsertCashItem.
				AddCashItem(parent[sg.Symbols[i], period, false]);
			}
			FSymbolGroup.FormulaChanged += OnOperationChanged;
			FSymbolGroup.SymbolsChanged += OnSymChanged;
		}
		#endregion

		#region event processing
		internal void OnSGNameChanged(string newName) {
			// Renames the item and every attached indicator, so that their symbol follows the
			// group's new name.
			if(FSymbol != newName) {
				FSymbol = newName;
				for(int i=0; i<FFuncList.Count; i++) {
					IIndicator ind = FFuncList[i] as IIndicator;
					ind.Symbol = newName;
				}
			}
		}
		private void OnSymChanged() {
			ReSubscribe();
		}
		/// <summary>
		/// Detaches from every old component before clearing the list, so removed items no longer
		/// call back into this one.
		/// </summary>
		private void ReSubscribe() {
			lock(FCashItemArray) {
				for(int i=0; i<FCashItemArray.Count; i++) {
					FCashItemArray[i].QuoteProcessed -= OnQuoteProcessed;
					FCashItemArray[i].HistoryReloaded -= OnExpanded;
				}
				FCashItemArray.Clear();
			}
			bool instantReload = true;
			for(int i=0; i<FSymbolGroup.Count; i++) {
				CashItem ci = Parent[FSymbolGroup.Symbols[i], Period, false];
				AddCashItem(ci);
				// A component with fewer bars than this item is asked to load this.Count bars. The
				// reload parameters carry the active user's pin, or "" when there is no user.
				if(ci.Count < this.Count) {
					ReloadHistoryParams param = new ReloadHistoryParams();
					param.route = "";
					if(FSymbolGroup != null && this.FSymbolGroup.SymbolGroupMan.ActiveUser != null) {
						param.userPin = FSymbolGroup.SymbolGroupMan.ActiveUser.Pin;
					} else {
						param.userPin = "";
					}
					if(ci.BeginReload(this.Count, null, param)) {
						instantReload = false;
					}
				}
			}
			// When no component started a reload, bars are rebuilt at once. Otherwise the rebuild
			// waits for HistoryReloaded, which reaches Reload through OnExpanded.
			if(instantReload) {
				CalcBarCount();
			}
		}
		private void OnOperationChanged() {
			CalcBarCount();
			RecalcInd();
		}
		#endregion
		#region properties
		/// <summary>
		/// Operation, Multiplier, Summand and Weights fall back to SUM, 1, 0 and an empty array
		/// when no group is attached.
		/// </summary>
		public MultiCashItemOperation Operation {
			get {
				if(FSymbolGroup == null) {
					return MultiCashItemOperation.SUM;
				}
				return FSymbolGroup.Operation;
			}
		}
		public double Multiplier {
			get {
				if(FSymbolGroup == null) {
					return 1;
				}
				return FSymbolGroup.Multiplier;
			}
		}
		public double Summand {
			get {
				if(FSymbolGroup == null) {
					return 0;
				}
				return FSymbolGroup.Summand;
			}
		}
		public double[] Weights {
			get {
				if(FSymbolGroup != null) {
					return FSymbolGroup.Weights;
				}
				return new double[]{};
			}
		}
		/// <summary>
		/// Returns a snapshot so callers can iterate without holding the list lock.
		/// </summary>
		private CashItem[] GetCashItems() {
			lock(FCashItemArray) {
				CashItem[] ciArray = new CashItem[FCashItemArray.Count];
				FCashItemArray.CopyTo(ciArray);
				return ciArray;
			}
		}
		#endregion
		#region functions
		public bool AddCashItem(CashItem newCI) {
			return InsertCashItem(newCI, FCashItemArray.Count);
		}
		public bool InsertCashItem(CashItem newCI, int index) {
			// Rejects null items, a null symbol, an index outside 0..Count, a mismatched period,
			// item type or custom flag, and the item itself. Nothing changes on rejection.
			if(newCI == null || newCI.Symbol == null || !(index >=0 && index <= FCashItemArray.Count) || newCI.Period != this.Period || newCI.ItemType != this.ItemType||newCI.IsCustom != IsCustom || newCI == this) {
				return false;
			} else {
				lock(FCashItemArray) {
					FCashItemArray.Insert(index, newCI);
				}
				newCI.QuoteProcessed += OnQuoteProcessed;
				newCI.HistoryReloaded += OnExpanded;
				return true;
			}
		}
		/// <summary>
		/// Unsubscribes before removing, so a component being removed cannot trigger
		/// OnQuoteProcessed for this item.
		/// </summary>
		public bool RemoveCachItem(CashItem newCI) {
			if(FCashItemArray.Contains(newCI)) {
				newCI.QuoteProcessed -= OnQuoteProcessed;
				newCI.HistoryReloaded -= OnExpanded;
				lock(FCashItemArray) {
					FCashItemArray.Remove(newCI);
				}
				return true;
			} else {
				return false;
			}
		}
		public CashItem RemoveCachItemAt(int index) {
			if(index >= 0 && index < FCashItemArray.Count) {
				CashItem oldCi = FCashItemArray[index];
				RemoveCachItem(oldCi);
				return oldCi;
			} else {
				return null;
			}
		}
		/// <summary>
		/// True while any component is loading.
		/// </summary>
		public override bool Loading {
			get {
				CashItem[] ciArray = GetCashItems();
				for(int i=0; i<ciArray.Length; i++) {
					if(ciArray[i].Loading) {
						return true;
					}
				}
				return false;
			}
		}
		#endregion
		#region CashItem AbstractAssistance types
		public override bool BeginReload(int count, EventHandler callBack, bool forceDownload, ReloadHistoryParams historyParams) {
			// The callback is queued once even when the call returns false. Reload runs and clears
			// the queue later.
			lock(FLoadSynchonizer) {
				if(callBack != null) {
					if(!FReloadHistoryCallbackQueue.Contains(callBack)) {
						FReloadHistoryCallbackQueue.Add(callBack);
					}
				}
				if(Loading) {
					return false;
				}
				// When enough bars already exist and no forced download is requested, the callback
				// runs immediately and no component is touched.
				if((count <= FCount) && !forceDownload) {
					if(callBack != null) {
						callBack(this, new LoadedItemArgs(this));
					}
					return true;
				}
			}
			bool result = true;
			CashItem[] ciArray = GetCashItems();
			for(int i=0; i<ciArray.Length; i++) {
				// Returns true only when every component accepted its reload.
				result &= ciArray[i].BeginReload(count, null, forceDownload, historyParams);
			}
			return result;
		}
		public override void Reload(ArrayList data, int step, bool showLocalTime, int serverOffset) {
			for(int i=0; i<FCashItemArray.Count; i++) {
				FCashItemArray[i].Reload(data, step, showLocalTime, serverOffset);
			}
		}
		#endregion
		#region Build Data
		private BaseInterval GetInterval(BaseInterval[] baseIntervalArray) {
			if(baseIntervalArray.Length == 0) {
				return new BaseInterval();
			} else {
				// The combined bar takes its time and period from the first component, in the
				// parent's server time zone.
				BaseInterval interval = new BaseInterval(baseIntervalArray[0].LeftTime, baseIntervalArray[0].Period, this.Parent.ServerTimeZone);
				return GetInterval(interval, baseIntervalArray);
			}
		}
		private BaseInterval GetInterval(BaseInterval intervalPrototype, BaseInterval[] baseIntervalArray) {
			if(baseIntervalArray.Length == 0) {
				return new BaseInterval();
			}
			double[][] array = new double[baseIntervalArray.Length][];
			for(int i=0; i<baseIntervalArray.Length; i++) {
				array[i] = baseIntervalArray[i].GetArray();
			}
			double[] values = GetArray(array, this.Operation, this.Weights, this.Multiplier, this.Summand);
			return BaseInterval.ToInterval(new BaseInterval(intervalPrototype), values);
		}

		/// <summary>
		/// The weights are multiplied into the caller's arrays in place, and the weights array must
		/// have an entry for every row. For example, with SUM, rows [2] and [4], weights [1, 0.5],
		/// multiplier 10 and summand 1: 2 + 2 = 4, then 10·4 + 1 = 41. With AVG the result is 4 / 2
		/// = 2, giving 21. Results that come out as 0 skip the scaling and stay 0. An operation
		/// that is not listed leaves all values at 0.
		/// </summary>
		private static double[] GetArray(double[][] valList, MultiCashItemOperation operation, double[] weights, double multipier, double summand) {
			double[] result = new double[valList[0].Length];
			for(int i=0; i<valList.Length; i++) {
				for(int j=0; j<valList[i].Length; j++) {
					valList[i][j] = valList[i][j] * weights[i];
				}
			}
			if(operation == MultiCashItemOperation.SUM) {
				for(int i=0; i<valList.Length; i++) {
					for(int j=0; j<valList[i].Length; j++) {
						result[j] = result[j] + valList[i][j];
					}
				}
			} else if(operation == MultiCashItemOperation.AVG) {
				for(int j=0; j<valList[0].Length; j++) {
					double sum = 0;
					for(int i=0; i<valList.Length; i++) {
						sum = sum + valList[i][j];
					}
					for(int i=0; i<valList.Length; i++) {
						result[j] = result[j] + valList[i][j] / (double)valList.Length;
					}
				}
			} else if(operation == MultiCashItemOperation.MUL) {
				for(int j=0; j<valList[0].Length; j++) {
					result[j] = 1;
				}
				for(int i=0; i<valList.Length; i++) {
					for(int j=0; j<valList[i].Length; j++) {
						result[j] = result[j] * valList[i][j];
					}
				}
			}
			for(int i=0; i<result.Length; i++) {
				if(result[i] != 0) {
					result[i] = multipier * result[i] + summand;
				}
			}
			return result;
		}
		internal static double[] GetArray(double[][] valList, SymbolGroup sg) {
			return GetArray(valList, sg.Operation, sg.Weights, sg.Multiplier, sg.Summand);
	}
		private int CalcBarCount() {
			lock(FLoadSynchonizer) {
				// A full rebuild starts from the latest first-bar time among the components, which
				// is the earliest time at which all of them have data.
				FCount = 0;
				FCashArray.Clear();
				FNonEmptyCashArray.Clear();
				long minLastTimeTicks = DateTime.MinValue.Ticks;
				for(int i=0; i<FCashItemArray.Count; i++) {
					long t = FCashItemArray[i].GetOpenTime(0);
					if(t>minLastTimeTicks) {
						minLastTimeTicks = t;
					}
				}
				return CalcBarCount(minLastTimeTicks);
			}
		}
		private int CalcBarCount(long timeTicks) {
			lock(FCashItemArray) {
				int oldCount = FCount;
				int newBarsCount = 0;
				int[] ciIndexes = new int[FCashItemArray.Count];
				for(int i=0; i<FCashItemArray.Count; i++) {
					// If any component lacks a bar at the start time, -1 is returned and nothing
					// is built.
					int index = FCashItemArray[i].FindInterval(timeTicks);
					if(index==-1) {
						return -1;
					}
					ciIndexes[i] = index;
				}
				BaseInterval[] baseIntervalArray = new BaseInterval[FCashItemArray.Count];
				DateTime minLastTime = new DateTime(timeTicks);
				bool needStop = false;
				if(FCashItemArray.Count == 0) {
					needStop = true;
				}
				while(!needStop) {
					bool isEmpty = false;
					for(int i=0; i<FCashItemArray.Count; i++) {
						// If any component is empty at this step, only FCount advances. The result
						// is an extended slot with no combined bar.
						if(FCashItemArray[i].IsEmpty(ciIndexes[i])) {
							isEmpty = true;
							break;
						}
						baseIntervalArray[i] = FCashItemArray[i].GetInterval(ciIndexes[i]);
					}
					if(!isEmpty) {
						BaseInterval newInterval = GetInterval(baseIntervalArray);
						int intIndex = FindInterval(newInterval.LeftTime.Ticks);
						BaseInterval newBaseInterval = FCashArray.ContainsKey(intIndex) ? FCashArray[intIndex] : null;
						// When a bar already exists at this time, it is recomputed in place and
						// indicators only get OnQuote. Otherwise a new bar is appended.
						if(intIndex>=0 && newBaseInterval != null && newBaseInterval.Validate(newInterval.LeftTime)) {
							GetInterval(FCashArray[intIndex], baseIntervalArray);
							for(int i=0; i<FFuncList.Count; i++) {
								(FFuncList[i] as IIndicator).OnQuote(true);
							}
						} else {
							FCashArray[FCount++] = newInterval;
							// The chart index counts only non-empty bars, shifted by Offset. The
							// two maps convert between the chart index and the extended index.
							int chartIndex = FNonEmptyCashArray.Count + Offset;
							FNonEmptyCashArray[chartIndex] = FCashArray[FCount - 1];
							newBarsCount++;
							FCollapsedToExtended[chartIndex] = FCount - 1;
							FExtendedToCollapsed[FCount - 1] = chartIndex;
							ReindexChartIndexer();
							for(int i=0; i<FFuncList.Count; i++) {
								(FFuncList[i] as IIndicator).NextBar(true);
								(FFuncList[i] as IIndicator).OnQuote(true);
							}
						}
					} else {
						FCount++;
					}
					// Components are advanced in lockstep by index, so their bars are assumed to
					// line up step by step. The loop ends when any component runs out of bars.
					for(int i=0; i<FCashItemArray.Count; i++) {
						ciIndexes[i] = ciIndexes[i] + 1;
						if(ciIndexes[i]>=FCashItemArray[i].Count) {
							needStop = true;
						}
					}
				}
				if(FCashArray.Count == 0) {
					FCount = 0;
				}
				if(FNonEmptyCashArray.Count > 0) {
					FStartTime = FNonEmptyCashArray[0].LeftTime.Ticks;
				}
				// Returns the number of extended slots added, counting empty slots. A pass that
				// only updates existing bars returns 0.
				return FCount - oldCount;
			}
		}
		#endregion

		#region public
		public void Reload() {
			// Does nothing while any component is loading. The final HistoryReloaded from the last
			// component triggers it again.
			if(Loading) {
				return;
			}
			lock(FLoadSynchonizer) {
				CalcBarCount();
				if(FNonEmptyCashArray != null) {
					ArrayList arr = new ArrayList(FNonEmptyCashArray.Values);
					base.Reload(arr, 1, false, 0);
				}				
				// After the rebuild the history event fires and the parent is notified. Each
				// queued callback then runs once before the queue is cleared.
				OnHistoryReload();
				if(Parent != null) {
					Parent.CallAfterLoad(this);
				}
				LoadedItemArgs e = new LoadedItemArgs(this);
				for(int i=0; i<FReloadHistoryCallbackQueue.Count;i++) {
					EventHandler eh = (EventHandler)FReloadHistoryCallbackQueue[i];
					eh(this, e);
				}				
				FReloadHistoryCallbackQueue.Clear();
			}
		}
		#endregion
		private void OnExpanded(object sender, EventArgs e) {
			Reload();
		}

		private void OnQuoteProcessed(CashItem sender, QuoteMessage msg) {
			lock(FLoadSynchonizer) {
      			if(sender != null) {
					// Quotes from items that have been removed are ignored.
					if(FCashItemArray.Contains(sender)) {
						BaseInterval baseInterval = GetInterval(FCount - 1);
						if(baseInterval != null) {
							long ticks = baseInterval.LeftTime.Ticks;
							// Recomputes from the left time of the current last bar, so that the
							// last bar is updated and any bars after it are appended. New bars are
							// announced as the range from FCount minus the new bar count to
							// FCount.
							int newBarsCount = CalcBarCount(ticks);
							if(newBarsCount > 0) {
								OnHistoryExpanded(FCount - newBarsCount, FCount);
							}
							OnQuoteProcessed(msg);
						}
					}
				}
			}
		}
		#region IDisposable Members

		public void Dispose() {
			// Removing by index 0 repeatedly unsubscribes every component before the list empties.
			while(FCashItemArray.Count > 0) {
				RemoveCachItemAt(0);
			}
			if(FSymbolGroup != null) {
				FSymbolGroup.SymbolsChanged -= OnSymChanged;
				FSymbolGroup.FormulaChanged -= OnOperationChanged;
				FSymbolGroup = null;
			}
		}
		#endregion

		public override string ToString() {
			return Symbol;
		}
	}
}
