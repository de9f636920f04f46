using System;
using System.Collections.Generic;
using com.bravoro.zendetro.cash;

namespace com.bravoro.zendetro.cache
{
	public delegate void SymbolGroupChangedHandler();
	/// <summary>A group (multi-instrument) changed its name.</summary>
	public delegate void MultiCashItemOperationHandler();

	/// <summary>
	/// A named group of symbols with one weight each, combined by a formula: the weighted
	/// values are summed, multiplied or averaged (Operation), then multiplied by Multiplier and
	/// Summand is added (MultiCashItem.GetArray). MultiInstrument builds its synthetic quote
	/// from it, MultiCashItem its bars.
	/// Changing the formula raises FormulaChanged at once; symbol changes are announced by the
	/// subclass's Create (OnSymbolsChanged) once the whole set is in place.
	/// </summary>
	public abstract class SymbolGroup : DataCacheBusinessObject
	{
		protected string FName;
		protected MultiDataCache FMultiCache;
		/// <summary>Weight of every symbol, keyed by symbol.</summary>
		protected Dictionary<string, double> FSymbols = new Dictionary<string, double>();
		/// <summary>The symbols in the order they were added.</summary>
		private List<string> FSymbolList = new List<string>();
		private MultiCashItemOperation FOperation = MultiCashItemOperation.SUM;
		private double FMultiplier = 1;
		private double FSummand = 0;

		private SymbolGroupChangedHandler formulaChanged;
		private SymbolGroupChangedHandler symbolsChanged;

		protected SymbolGroup(MultiDataCache multiCache, string name)
		{
			FMultiCache = multiCache;
			FName = name;
		}

		public string Name
		{
			get { return FName; }
			set
			{
				bool changed = FName != value;
				FName = value;
				if (changed && Renamed != null)
					Renamed();
			}
		}

		/// <summary>Raised after Name changed (the group was renamed).</summary>
		public event MultiCashItemOperationHandler Renamed;

		/// <summary>The multi data cache that owns the group.</summary>
		public MultiDataCache SymbolGroupMan
		{
			get { return FMultiCache; }
		}

		public int Count
		{
			get { lock (FSymbolList) { return FSymbolList.Count; } }
		}

		/// <summary>A copy of the symbols, in order.</summary>
		public List<string> Symbols
		{
			get { lock (FSymbolList) { return new List<string>(FSymbolList); } }
		}

		/// <summary>The weights in the order of Symbols.</summary>
		public double[] Weights
		{
			get
			{
				lock (FSymbolList)
				{
					double[] result = new double[FSymbolList.Count];
					for (int i = 0; i < FSymbolList.Count; i++)
						result[i] = FSymbols[FSymbolList[i]];
					return result;
				}
			}
		}

		public MultiCashItemOperation Operation
		{
			get { return FOperation; }
			set
			{
				if (FOperation == value)
					return;
				FOperation = value;
				OnFormulaChanged();
			}
		}

		public double Multiplier
		{
			get { return FMultiplier; }
			set
			{
				if (FMultiplier == value)
					return;
				FMultiplier = value;
				OnFormulaChanged();
			}
		}

		public double Summand
		{
			get { return FSummand; }
			set
			{
				if (FSummand == value)
					return;
				FSummand = value;
				OnFormulaChanged();
			}
		}

		/// <summary>Adds the symbol with weight 1; a symbol already in the group is left as it is.</summary>
		public void AddSymbol(string symbol)
		{
			AddSymbol(symbol, 1);
		}

		public void AddSymbol(string symbol, double weight)
		{
			lock (FSymbolList)
			{
				if (FSymbols.ContainsKey(symbol))
					return;
				FSymbolList.Add(symbol);
				FSymbols[symbol] = weight;
			}
		}

		public void RemoveSymbol(string symbol)
		{
			lock (FSymbolList)
			{
				if (FSymbols.Remove(symbol))
					FSymbolList.Remove(symbol);
			}
		}

		/// <summary>The symbol's weight; 0 for a symbol not in the group.</summary>
		public double GetWeight(string symbol)
		{
			lock (FSymbolList)
			{
				double weight;
				return FSymbols.TryGetValue(symbol, out weight) ? weight : 0;
			}
		}

		/// <summary>A symbol not in the group is ignored.</summary>
		public void SetWeight(string symbol, double weight)
		{
			lock (FSymbolList)
			{
				if (!FSymbols.ContainsKey(symbol) || FSymbols[symbol] == weight)
					return;
				FSymbols[symbol] = weight;
			}
			OnFormulaChanged();
		}

		/// <summary>Builds the group from its symbols (and registers it with the multi cache).</summary>
		public abstract void Create();

		public event SymbolGroupChangedHandler FormulaChanged
		{
			add { formulaChanged += value; }
			remove { formulaChanged -= value; }
		}

		public event SymbolGroupChangedHandler SymbolsChanged
		{
			add { symbolsChanged += value; }
			remove { symbolsChanged -= value; }
		}

		public virtual void OnFormulaChanged()
		{
			SymbolGroupChangedHandler handler = formulaChanged;
			if (handler != null)
				handler();
		}

		public virtual void OnSymbolsChanged()
		{
			SymbolGroupChangedHandler handler = symbolsChanged;
			if (handler != null)
				handler();
		}
	}
}
