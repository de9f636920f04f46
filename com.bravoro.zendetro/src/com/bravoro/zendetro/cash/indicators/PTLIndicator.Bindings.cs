/*
 * Connects an indicator or strategy to its host platform. Row access goes to Data through the
 * IDoubleMatrix members. The Properties getter turns the runtime's input parameters and per-line
 * drawing settings into a DynProperty list, and callBack reads an edited list back under the same
 * names; Copy relies on that round trip to clone settings into a fresh instance. The rest are
 * private handlers, each taking an object[] of arguments and returning a boxed result, drawn from
 * instrument data, chart object providers or the account's order executor. OpenEasyOrderBinding
 * records buy/sell signals in Strategy.BuySellList, and BuySellSignalBinding reads them back.
 */
using System;
using System.Collections;
using com.bravoro.zendetro.util;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.cash.indicators;
using com.bravoro.zendetro.message;
using System.Drawing;
using com.bravoro.zendetro.cash;
using PTLRuntime;
using PTLRuntime.PTLSystem;
using PTLRuntime.Shared;

namespace com.bravoro.zendetro.cash.indicators
{
	public partial class PTLIndicator : PTLRuntime.Processor, IIndicator, PTLRuntime.Shared.Interfaces.IOrder, IDoubleMatrix, ICaller
	{
		/// <summary>
		/// Row access passes straight through to Data, so index bounds and the stored vectors are
		/// whatever Data enforces.
		/// </summary>
		public IDoubleVector this[int index]
		{
			get
			{
				return Data[index];
			}
			set
			{
				Data[index] = value;
			}
		}
		
		public int Length
		{
			get
			{
				return Data.Length;
			}
		}
		
		/// <summary>
		/// Exposes Data's own lock object, so callers synchronising on it contend with every other
		/// user of Data.
		/// </summary>
		public object AccessSync
		{
			get
			{
				return Data.AccessSync;
			}
		}
		
		/// <summary>
		/// Returns the text after the last '.' in AddressKey, for example "x.y.z" gives "z". A key
		/// with no '.' is returned whole. Both Properties and callBack use it as the fallback name
		/// when Comment is empty, so the two stay matched.
		/// </summary>
		private string getCachedName(PTLRuntime.Shared.InputVarDescriptor prop)
		{
			string[] foundProps = prop.AddressKey.Split('.');
			return foundProps[foundProps.Length-1];
		}
		
		/// <summary>
		/// Builds a new list on every read. Input parameters come first, then one CATEGORY marker
		/// plus seven settings per drawn line. Any exception ends the build and the catch returns
		/// whatever was added before it.
		/// </summary>
		public virtual ArrayList Properties
		{
			get {
				ArrayList list = new ArrayList();
				try 
				{
					// p is reused across both loops and reassigned on every path before it is
					// read.
					DynProperty p = null;
					//mapping between input variables and UI property
					for(int i = 0; i < this.InputCount; i++)
					{
						PTLRuntime.Shared.InputVarDescriptor prop = this.GetInputParameter(i);
						// An input with non-empty KeyList and ValueList becomes an ENUM whose
						// shown value is the key at the same position as the current value in
						// ValueList. callBack inverts this lookup.
						if(prop.ValueList!=null && prop.KeyList!=null && prop.KeyList.Count>0 && prop.ValueList.Count>0)
							p = new DynProperty(prop.Comment, 
							                    prop.KeyList[prop.ValueList.IndexOf(prop.Value)],
							                    (int)ProfTrdPropTypes.ENUM,
							                    "Parameters",
							                    prop.KeyList.ToArray());
							else
								switch(prop.DataType)
                                {
                                    case PTLDataTypes.STRING_TYPE:
                                        p = new DynProperty(prop.Comment, prop.Value, (int)ProfTrdPropTypes.STRING,
                                                            "Parameters");
                                        break;
                                    case PTLDataTypes.COLOR_TYPE:
                                        p = new DynProperty(prop.Comment, prop.Value, (int)ProfTrdPropTypes.COLOR,
                                                            "Parameters");
                                        break;
                                    case PTLDataTypes.CURRENCY_TYPE:
                                        p = new DynProperty(prop.Comment, prop.Value, (int)ProfTrdPropTypes.CURRENCY,
                                                            "Parameters");
                                        break;
                                    case PTLDataTypes.FLOAT_TYPE:
                                        p = new DynProperty(prop.Comment, prop.Value, (int)ProfTrdPropTypes.FLOAT,
                                                            "Parameters");
                                        p.Minimal = prop.Min;
                                        p.Maximal = prop.Max;
                                        p.DecimalPlaces = prop.Dec;
                                        p.Increment = prop.Inc;
                                        break;
                                    case PTLDataTypes.INT_TYPE:
                                        p = new DynProperty(prop.Comment, prop.Value, (int)ProfTrdPropTypes.INT,
                                                            "Parameters");
                                        p.Minimal = prop.Min;
                                        p.Maximal = prop.Max;
                                        p.DecimalPlaces = prop.Dec;
                                        p.Increment = prop.Inc;
                                        break;
                                    case PTLDataTypes.BOOL_TYPE:
                                        p = new DynProperty(prop.Comment, prop.Value, (int)ProfTrdPropTypes.BOOL,
                                                            "Parameters");
                                        break;
                                    // Input data types not listed here produce no property and are
                                    // skipped by the check below.
                                    default:
                                        p = null;
                                        break;
                                }
                        if (p == null)
                            continue;
                        // An empty Comment gives an empty name, so the AddressKey tail is used
                        // instead. callBack looks inputs up under exactly this name.
                        if (p.Name == "")
                            p.Name = getCachedName(prop);
                        p.IsEditable = true;
                        p.PropertyComment = p.Name;
                        list.Add(p);
                    }
                    
                    String category = "";
					//line settings
					for(int i = 0; i<this.LinesCount; i++)
					{
						category = Resources.getResource("Line")+" #" +(i+1) + " "+Resources.getResource("popup.properties");
						
						// Adds an unnamed CATEGORY entry in front of each line's group of
						// settings.
						list.Add( new DynProperty("", "", (int)ProfTrdPropTypes.CATEGORY, "appearance"));
						
						// Names such as "Visible 0" are the keys callBack uses to find these
						// values again, so renaming one here breaks the round trip.
						p = new DynProperty("Visible "+i, this.LineVisible[i], 
						                    (int)ProfTrdPropTypes.BOOL,
						                    category, "appearance");
						p.PropertyComment = Resources.getResource("Visible") + " " + i;
						list.Add(p);
						
						p = new DynProperty("Line style "+i, this.LineStyles[i], 
						                    (int)ProfTrdPropTypes.LINE, 
						                    category, "appearance");
						p.PropertyComment = Resources.getResource("line.lineStyle") + " " + i;
						list.Add(p);
						
						p = new DynProperty("Line width "+i, this.LineWidth[i],
						                    (int)ProfTrdPropTypes.LINEWIDTH,
						                    category, "appearance");
						p.PropertyComment = Resources.getResource("line.lineWidth") + " " + i;
						list.Add(p);
						
						p = new DynProperty("Color "+i, this.LineColors[i],
						                    (int)ProfTrdPropTypes.COLOR,
						                    category, "appearance");
						p.PropertyComment = Resources.getResource("Color") + " " + i;
						list.Add(p);

                        // Y factor is held as a double. callBack accepts it only when the edited
                        // value is still a boxed double.
                        p = new DynProperty("Y factor " + i, PriceMultiplier[i], (int)ProfTrdPropTypes.FLOAT, category, "appearance");
						p.PropertyComment = Resources.getResource("line.yFactor") + " " + i;
						list.Add(p);
						
						p = new DynProperty("Time Shift " + i, TimeShift[i], (int)ProfTrdPropTypes.INT,
						                    category, "appearance");
						p.PropertyComment = Resources.getResource("line.timeShift") + " " + i;
						list.Add(p);
						
						p = new DynProperty("Line Name " + i, this.LineNames[i], (int)ProfTrdPropTypes.STRING,
						                    category, "appearance");
						p.PropertyComment = Resources.getResource("line.lineName") + " " + i;
						list.Add(p);
					}				
				}
				catch (Exception)
				{
				}
				return list;
			}
		}
		/// <summary>
		/// Default per-line settings: visible, style 0, width 1, red as an ARGB int, factor 1.0 and
		/// shift 0. The names have no index suffix, unlike the ones Properties builds.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName()]
		private static ArrayList GetDefaultLineProperties()
		{
			// The initial capacity is 8, but six entries are added.
			ArrayList res = new ArrayList(8);
			
			res.Add(new DynProperty("Visible", true, (int)ProfTrdPropTypes.BOOL, "appearance"));
			res.Add(new DynProperty("Line style", 0,
			                        (int)ProfTrdPropTypes.LINE, "appearance"));
			res.Add(new DynProperty("Line width", 1,
			                        (int)ProfTrdPropTypes.LINEWIDTH, "appearance"));
			res.Add(new DynProperty("Color", Color.Red.ToArgb(),
			                        (int)ProfTrdPropTypes.COLOR, "appearance"));
			res.Add(new DynProperty("Y factor", 1.0,
			                        (int)ProfTrdPropTypes.FLOAT, "appearance"));
			res.Add(new DynProperty("Time Shift", 0,
			                        (int)ProfTrdPropTypes.INT, "appearance"));
			return res;
		}

        /// <summary>
        /// Reports the flag set by the last callBack. callBack overwrites it rather than
        /// accumulating it across calls.
        /// </summary>
        public bool NeedRecalc
        {
            get { return needsRecalc; }
        }

        /// <summary>
        /// Applies an edited property list: input parameters are matched by name and set, then
        /// per-line settings are read back by their indexed names. The list is then saved to
        /// ScriptPropertiesCache under Name.
        /// </summary>
        public virtual void callBack(ArrayList properties)
		{
			bool needRecalc = false;
            //mapping between input variables and UI properties, who they were initialized here
            for (int i = 0; i < InputCount; i++)
			{
				PTLRuntime.Shared.InputVarDescriptor prop = GetInputParameter(i);
				// Uses the same naming rule as Properties, Comment first and the AddressKey tail
				// when Comment is empty, so every input listed there is found here.
				string name = (prop.Comment=="")?getCachedName(prop):prop.Comment;
				DynProperty fnd=(((DynProperty)com.bravoro.zendetro.util.DynProperty.getPropertyByName(properties, name))); 
				if(fnd!=null)
				{
					// ENUM values arrive as display keys, so the key's index in KeyList selects
					// the stored value from ValueList.
					if(fnd.Type == (int)ProfTrdPropTypes.ENUM)
						needRecalc |= (SetInputValue(prop.AddressKey, prop.ValueList[prop.KeyList.IndexOf(fnd.Value)])&&
						              (prop.DataType!=PTLDataTypes.COLOR_TYPE));
					else
						needRecalc |= (SetInputValue(prop.AddressKey, fnd.Value)&&(prop.DataType!=PTLDataTypes.COLOR_TYPE));
				}
			}
			
			// Each line setting is applied only when the list holds a value of exactly the
			// expected boxed type, otherwise the old value is kept. For example, a Y factor
			// supplied as a boxed int 2 fails the double check and is ignored.
			for(int i = 0; i<this.LinesCount; i++)
			{
				object o = null;
			
				o = com.bravoro.zendetro.util.DynProperty.getPropValue(properties, "Visible "+i);
				if(o!=null && o is bool)
					LineVisible[i] = (bool)o;
				
				o = com.bravoro.zendetro.util.DynProperty.getPropValue(properties, "Line style "+i);
				if(o!=null && o is int)
					LineStyles[i] = (int)o;
				
				o = com.bravoro.zendetro.util.DynProperty.getPropValue(properties, "Line width "+i);
				if(o!=null && o is int)
					LineWidth[i] = (int)o;
								
				o = com.bravoro.zendetro.util.DynProperty.getPropValue(properties, "Color "+i);
				if(o!=null && o is int)
					LineColors[i] = (int)o;
				
				o = com.bravoro.zendetro.util.DynProperty.getPropValue(properties, "Y factor "+i);
				if(o!=null && o is double)
					PriceMultiplier[i] = (double)o;
				
				o = com.bravoro.zendetro.util.DynProperty.getPropValue(properties, "Time Shift "+i);
								if(o!=null && o is int)
					TimeShift[i] = (int)o;
				
				o = com.bravoro.zendetro.util.DynProperty.getPropValue(properties, "Line Name "+i);
								if(o!=null && o is string)
					LineNames[i] = (string)o;
			}
			// Set only after every input has been processed, so a single call reflects all of its
			// changes together.
			needsRecalc = needRecalc;
			// The list is also saved when Copy calls this, so the cache ends up holding the copied
			// settings as well.
			ScriptPropertiesCache.GetInstance().SaveProperties(Name, properties);
		}
		
		/// <summary>
		/// Fetches a fresh instance from IndicatorManager by Name, as a TradingStrategy when this
		/// is a Strategy and as an Indicator otherwise. It then pushes this instance's current
		/// Properties through the new one's callBack and copies RuntimeMode.
		/// </summary>
		public PTLIndicator Copy()
		{
			PTLIndicator thail = (PTLIndicator)BaseApplication.App.MultiDataCache.IndicatorManager.Get(Name, 

                (this is Strategy) ? ProjectType.TradingStrategy : ProjectType.Indicator);

            thail.callBack(this.Properties);
			thail.RuntimeMode = RuntimeMode;
			return thail;
		}		
		
		public PTLIndicator NextIndicator
		{
			get
			{
				return nextIndicator;
			}
		}

		/// <summary>
		/// Walks to the tail of the NextIndicator chain and appends there, so the cost grows with
		/// the chain length. An indicator chained this way is reached only through nextIndicator.
		/// </summary>
		public void AddToEnd(PTLIndicator thail)
		{
			PTLIndicator p = this;
			while (p.nextIndicator != null)
				p = p.nextIndicator;
			p.nextIndicator = thail;
		}

		/// <summary>
		/// Teardown runs in this order: Complete, then the execution object is disposed, then
		/// Parent is cleared, and finally the base class is disposed.
		/// </summary>
		public override void Dispose()
		{
			Complete();
			execution.Dispose();
			Parent = null;
			base.Dispose();
		}
		#region Platform Bindings

        /// <summary>
        /// Needs this to be a Strategy; otherwise st is null and the next member access throws.
        /// Returns the precision of the strategy's own Symbol, or 0 when that instrument is
        /// unknown.
        /// </summary>
        private object DigitsBinding(object[] args)
		{
            Strategy st = (this) as Strategy;
			
			com.bravoro.zendetro.cache.IInstrument instrument = st.AccountValue.DataCache.getInstrumentByName(st.Symbol);
			
			return (instrument != null)? instrument.getPrecision():0;
		}
		
		private object PointBinding(object[] args)
		{
            Strategy st = (this) as Strategy;
			
			com.bravoro.zendetro.cache.IInstrument instrument = st.AccountValue.DataCache.getInstrumentByName(st.Symbol);
			
			// Converts precision to the size of one point, for example 5 digits gives 10^-5 =
			// 0.00001. The conditional is typed double, so the unknown-instrument result is a
			// boxed -1.0.
			return (instrument != null)? Math.Pow(10.0, -instrument.getPrecision()):-1;
		}
		
		/// <summary>
		/// The Null, Zero and False handlers ignore args and return constants. The Zero ones return
		/// a boxed double 0.0, not an int, so a caller that unboxes the result as int would fail.
		/// </summary>
		private object NullBinding1(object[] args)
		{
			return null;
		}
		
		private object NullBinding2(object[] args)
		{
			return null;
		}
		
		private object ZeroBinding1(object[] args)
		{
			return 0.0;
		}
		
		private object NullBinding3(object[] args)
		{
			return null;
		}
		
		private object ZeroBinding2(object[] args)
		{
			return 0.0;
		}
		
		private object NullBinding4(object[] args)
		{
			return null;
		}
		
		private object ZeroBinding3(object[] args)
		{
			return 0.0;
		}
		
		private object NullBinding5(object[] args)
		{
			return null;
		}
		
		private object ZeroBinding4(object[] args)
		{
			return 0.0;
		}
		
		private object NullBinding6(object[] args)
		{
			return null;
		}
		
		private object ZeroBinding5(object[] args)
		{
			return 0.0;
		}
		
		private object NullBinding7(object[] args)
		{
			return null;
		}
		
		private object ZeroBinding6(object[] args)
		{
			return 0.0;
		}
		
		private object NullBinding8(object[] args)
		{
			return null;
		}
		
		private object ZeroBinding7(object[] args)
		{
			return 0.0;
		}
		
		private object NullBinding9(object[] args)
		{
			return null;
		}
		
		private object ZeroBinding8(object[] args)
		{
			return 0.0;
		}
		
		/// <summary>
		/// Needs this to be a Strategy. Returns 0.0 when the named instrument is unknown.
		/// </summary>
		private object MinDeltaBinding(object[] args)
		{
            Strategy strategy = (this) as Strategy;
			// Like Digits and Point, this looks up the symbol passed in args[0], not the
			// strategy's own symbol.
			com.bravoro.zendetro.cache.IInstrument instrument = strategy.AccountValue.DataCache.getInstrumentByName((string)args[0]);
			
			return (instrument != null)? instrument.MinDelta:0.0;
		}
		
		/// <summary>
		/// args[0] names the symbol, and an empty string means the strategy's own Symbol. args[1]
		/// is cast to int to select the field. The price series is looked up before the switch on
		/// every call, using the strategy's Period and Parent.IsCustom.
		/// </summary>
		private object MarketInfoBinding(object[] args)
		{
            Strategy st = (this) as Strategy;
			com.bravoro.zendetro.cache.IInstrument instrument = null;
			String atThisSymb = ((string)args[0] != "")? (string)args[0] : st.Symbol;
			
			CashItem atThisTF = this.Parent.Parent[atThisSymb, st.Period, this.Parent.IsCustom];
			
			switch((int)args[1])
			{
                case ((int)FieldValueTypes.VALUE_LOW):
					// Index 0 of the selected series.
					return atThisTF.GetLow(0);
                case ((int)FieldValueTypes.VALUE_HIGH):
					return atThisTF.GetHigh(0);
				// Always uses the strategy's own Symbol, whatever args[0] names, and returns
				// DateTime ticks of its last quote.
				case ((int)FieldValueTypes.VALUE_TIME):
					return  st.AccountValue.DataCache.getInstrumentByName(st.Symbol).LastQuote.cTime.Ticks;
                case ((int)FieldValueTypes.VALUE_BID):
					return  atThisTF[PriceType.Close, FieldType.Bid];
                case ((int)FieldValueTypes.VALUE_ASK):
					return  atThisTF[PriceType.Close, FieldType.Ask];
                case ((int)FieldValueTypes.VALUE_POINT):
					instrument = st.AccountValue.DataCache.getInstrumentByName(atThisSymb);
					return (instrument != null)? Math.Pow(10.0, -instrument.getPrecision()):-1;
                case ((int)FieldValueTypes.VALUE_DIGITS):
					instrument = st.AccountValue.DataCache.getInstrumentByName(atThisSymb);
					return (instrument != null)? instrument.getPrecision():0;
                // The difference in raw price units, not in points. For example, Ask 1.2345 and
                // Bid 1.2343 give 0.0002.
                case ((int)FieldValueTypes.VALUE_SPREAD):
					return atThisTF[PriceType.Close, FieldType.Ask] - atThisTF[PriceType.Close,FieldType.Bid];
				case ((int)FieldValueTypes.VALUE_STOPLEVEL): return 1;
				case ((int)FieldValueTypes.VALUE_LOTSIZE):
				case ((int)FieldValueTypes.VALUE_TICKVALUE):
				case ((int)FieldValueTypes.VALUE_TICKSIZE):
				case ((int)FieldValueTypes.VALUE_SWAPLONG):
				case ((int)FieldValueTypes.VALUE_SWAPSHORT): 
				case ((int)FieldValueTypes.VALUE_STARTING):
				case ((int)FieldValueTypes.VALUE_EXPIRATION): return null;
                // Only the strategy's own symbol reflects its running state; any other symbol
                // reports true.
                case ((int)FieldValueTypes.VALUE_TRADEALLOWED):
					if (atThisSymb == st.Symbol)
						return st.Enabled==TradingState.RUNNING;
					else 
						return true;
				case ((int)FieldValueTypes.VALUE_MINLOT):
				case ((int)FieldValueTypes.VALUE_MAXLOT):
				case ((int)FieldValueTypes.VALUE_LOTSTEP):
				default:
					return null;
			}
		}

        /// <summary>
        /// Needs this to be a Strategy whose Symbol resolves to an instrument. Returns DateTime
        /// ticks, unlike QuoteValueBinding, which converts through DateTimeToTime.
        /// </summary>
        private object CurrentTimeBinding(object[] args)
		{
            Strategy st = (this) as Strategy;
			return st.AccountValue.DataCache.getInstrumentByName(st.Symbol).LastQuote.cTime.Ticks;
		}
		
		/// <summary>
		/// Returns a boxed int, unlike the Zero handlers, which box a double.
		/// </summary>
		private object IntZeroBinding(object[] args)
		{
            return 0;
		}
		private object NullBinding10(object[] args)
		{
			return null;
		}
		
		private object NullBinding11(object[] args)
		{
			return null;
		}
		
		private object ZeroBinding9(object[] args)
		{
			return 0.0;
		}
		
		private object ZeroBinding10(object[] args)
		{
			return ZeroBinding10Value(args);
		}

		private object ZeroBinding10Value(object[] args)
		{
			return 0.0;
		}

		private object TradeAllowedBinding(object[] args)
		{
			return TradeAllowedValue(args);
		}
		
		private object TradeAllowedValue(object[] args)
		{
            // Needs this to be a Strategy. The result is true only while Enabled is RUNNING.
            Strategy st = (this) as Strategy;
			return (st.Enabled == TradingState.RUNNING);
			  
		}
		 
		private object BasePeriodBinding(object[] args)
		{
			// Passes this.Period to Periods.TranslateToBasePeriod and returns its result.
			return Periods.TranslateToBasePeriod(this.Period);
		}
		
		private object PeriodBinding(object[] args)
		{
			return this.Period;
		}
		
		/// <summary>
		/// Has no Strategy cast, so it works for plain indicators too.
		/// </summary>
		private object SymbolBinding(object[] args)
		{
			return SymbolValue(args);
		}
		
		private object SymbolValue(object[] args)
		{
			return Symbol;
		}
		
		/// <summary>
		/// Query handlers like this one ask only the first entry of SupportedCharts and return null
		/// when there are no charts.
		/// </summary>
		private object ObjectsTotalBinding(object[] args)
		{
			if(SupportedCharts.Count > 0)
				return ((IGraphObjectProvider)SupportedCharts[0]).ObjectsTotal((int)args[0]);
			else
				return null;
		}
		
		private object NullBinding12(object[] args)
		{
			return null;
		}

		/// <summary>
		/// Handlers that change chart objects call every provider. The results are combined with a
		/// non-short-circuiting |=, so each provider is still called after one succeeds. The result
		/// is true if any provider returned true, and false when there are no charts.
		/// </summary>
		private object ObjectSetTextBinding(object[] args)
		{
			bool result = false;
			foreach(IGraphObjectProvider elem in SupportedCharts)
				result |= elem.ObjectSetText(
				                           (string)args[0],
				                           (string)args[1],
				                           (int)args[2],
				                           (string)args[3],
				                           ((Color)args[4]).ToArgb());
			return result;
		}
		
		private object ObjectSetFiboDescriptionBinding(object[] args)
		{
			bool result = false;
			foreach(IGraphObjectProvider elem in SupportedCharts)
				result |= elem.ObjectSetFiboDescription(
				                                      (string)args[0],
				                                      (int)args[1],
				                                      (string)args[2]);
			return result;
		}
		
		private object ObjectSetBinding(object[] args)
		{
			bool result = false;
			foreach(IGraphObjectProvider elem in SupportedCharts)
				result |= elem.ObjectSet(
				                       (string)args[0],
				                       (int)args[1],
				                       (double)args[2]);
			return result;
		}
		
		private object ObjectsDeleteAllBinding(object[] args)
		{
			// Returns 0 when there are no charts.
			int result = 0;
			// Providers are visited from last to first. Each call overwrites result, so the value
			// returned is the count from SupportedCharts[0].
			for (int i=SupportedCharts.Count-1; i>=0;i--)
				result = ((IGraphObjectProvider)SupportedCharts[i]).ObjectsDeleteAll(
				                         (int)args[0],
				                          (int)args[1]);
			return result;
		}
		
		private object ObjectNameBinding(object[] args)
		{
			if(SupportedCharts.Count > 0)
				return ((IGraphObjectProvider)SupportedCharts[0]).ObjectName((int)args[0]);
			else
				return null;
		}
		
		private object ObjectMoveBinding(object[] args)
		{
			bool result = false;
			foreach(IGraphObjectProvider elem in SupportedCharts)
				result |= elem.ObjectMove(
				                        (string)args[0],
				                        (int)args[1],
				                        ((DateTime)args[2]).Ticks,
				                        (double)args[3]);
			return result;
		}
		
		private object ObjectGetValueByShiftBinding(object[] args)
		{
			if(SupportedCharts.Count > 0)
				return ((IGraphObjectProvider)SupportedCharts[0]).ObjectGetValueByShift(
				                                                         (string)args[0],
				                                                         (int)args[1]);
			else
				return null;
		}
		
		private object ObjectGetShiftByValueBinding(object[] args)
		{
			if(SupportedCharts.Count > 0)
				return ((IGraphObjectProvider)SupportedCharts[0]).ObjectGetShiftByValue(
				                                                         (string)args[0],
				                                                         (double)args[1]);
			else
				return null;
		}
		
		private object ObjectGetFiboDescriptionBinding(object[] args)
		{
			if(SupportedCharts.Count > 0)
				return ((IGraphObjectProvider)SupportedCharts[0]).ObjectGetFiboDesciption(
				                                                           (string)args[0],
				                                                           (int)args[1]);
			else
				return null;
		}
		
		private object ObjectGetBinding(object[] args)
		{
			if(SupportedCharts.Count > 0)
				return ((IGraphObjectProvider)SupportedCharts[0]).ObjectGet(
				                                             (string)args[0],
				                                             (int)args[1]);
			else
				return null;		
		}
		
		private object ObjectFindBinding(object[] args)
		{
			if(SupportedCharts.Count > 0)
				return ((IGraphObjectProvider)SupportedCharts[0]).ObjectFind((string)args[0]);
			else
				return null;
		}
		
		private object ObjectDescriptionBinding(object[] args)
		{
			if(SupportedCharts.Count > 0)
				return ((IGraphObjectProvider)SupportedCharts[0]).ObjectDescription((string)args[0]);
			else
				return null;		
		}
		
		private object ObjectDeleteBinding(object[] args)
		{
			bool result = false;
			foreach(IGraphObjectProvider elem in SupportedCharts)
				result |= elem.ObjectDelete((string)args[0]);
			return result;
		}
		
		private object ObjectCreateBinding(object[] args)
		{
			bool result = false;
			foreach(IGraphObjectProvider elem in SupportedCharts)
				result |= elem.ObjectCreate(
				                          (string)args[0],
				                          (int)args[1],
				                          (int)args[2],
				                          ((DateTime)args[3]).Ticks,
				                          (double)args[4],
				                          ((DateTime)args[5]).Ticks,
				                          (double)args[6],
				                          ((DateTime)args[7]).Ticks,
				                          (double)args[8]);
			return result;
		}
		#endregion
		

		
		/// <summary>
		/// Turns a bar shift into an absolute index, Data[0].Length minus args[0], and looks it up
		/// in the table OpenEasyOrderBinding fills. For example, with Length 100 and shift 1 it
		/// reads index 99, which is where an order opened at Length 100 was recorded. Returns 1 for
		/// buy, -1 for sell and 0 when nothing is stored.
		/// </summary>
		private object BuySellSignalBinding(object[] args)
		{
			int index = this.Data[0].Length - (int)args[0];
			if (Strategy.BuySellList.ContainsKey(index))
				return (int)Strategy.BuySellList[index];
			else
				return 0;
		}
		
		private object LowPriceAtTimeBinding(object[] args)
		{
			// The time is today's local midnight in ticks plus the tick offset in args[0]. The
			// third argument is (72*args[1])/60 in integer arithmetic, for example 5 gives 360/60
			// = 6 and 1 gives 72/60 = 1.
			return this.Parent.FindPrice(PriceType.Low, 
			                             new DateTime(DateTime.Now.Year, DateTime.Now.Month,
			                                          DateTime.Now.Day, 0,0,0).Ticks + (long)args[0], 
			                             (72*(int)args[1])/60);
		}
		
		private object HighPriceAtTimeBinding(object[] args)
		{
			return this.Parent.FindPrice(PriceType.High, 
			                             new DateTime(DateTime.Now.Year, DateTime.Now.Month,
			                                          DateTime.Now.Day, 0,0,0).Ticks + (long)args[0], 
			                             (72*(int)args[1])/60);
		}
		
		/// <summary>
		/// Needs this to be a Strategy. Nothing is sent while Busy. Otherwise the steps are
		/// ResetBusy, the BeforeClosePosition script event, the account lookup, and then the
		/// executor call. The handler returns null either way.
		/// </summary>
		private object CloseEasyOrderBinding(object[] args)
		{
            Strategy st =(this) as Strategy;
			
			if (!st.Busy)
			{
				st.ResetBusy();
				st.raiseException(enumExportScriptName.BeforeClosePosition, new string[]{ });
				com.bravoro.zendetro.cache.Account account = st.AccountValue.DataCache.GetAccountById(st.Account);
				account.DataCache.OrderExecutor.CloseEasyOrder(
				                                     st,
				                                     st.Symbol,
				                                     (string)args[0],
				                                     (bool)args[1],
				                                     (int)args[2],
				                                     (string)args[3],
				                                     (double)args[4],
				                                     (bool)args[5],
				                                     (double)args[6],
				                                     st.OrderStreamCallback);
			}
			return null;
		}
		
		private object OpenEasyOrderBinding(object[] args)
		{
            Strategy st = (this) as Strategy;
			
			if (!st.Busy)
			{
				st.ResetBusy();
				st.raiseException(enumExportScriptName.BeforeOpenOrder, new string[]{ });
				// Records the signal before the order goes out, +1 when args[0] is true and -1
				// otherwise. The key is the index of the last bar, Data[0].Length - 1, which is
				// the index BuySellSignalBinding reads with shift 1.
				Strategy.BuySellList[this.Data[0].Length-1] = (bool)args[0]?1:-1;
				com.bravoro.zendetro.cache.Account account = st.AccountValue.DataCache.GetAccountById(st.Account);
				account.DataCache.OrderExecutor.OpenEasyOrder(
				                                     st,
				                                     st.Symbol,
				                                     (bool)args[0],
				                                     (int)args[1],
				                                     (string)args[2],
				                                     (double)args[3],
				                                     (bool)args[4],
				                                     (double)args[5],
				                                     st.OrderStreamCallback);
			}
			return null;
		}
		
		private object BusyCheckBinding1(object[] args)
		{
			return BusyCheckValue1(args);
		}
		
		/// <summary>
		/// Reads Busy but returns false whatever its value.
		/// </summary>
		private object BusyCheckValue1(object[] args)
		{
            Strategy st = (this) as Strategy;
			bool val = st.Busy;
			return false;
		}
		
		private object FalseBinding1(object[] args)
		{
			return false;
		}
		
		private object FalseBinding2(object[] args)
		{
			return FalseBinding2Value(args);
		}
		
		private object FalseBinding2Value(object[] args)
		{
			return false;
		}
		
		private object FalseBinding3(object[] args)
		{
			return FalseBinding3Value(args);
		}
		
		private object FalseBinding3Value(object[] args)
		{
			return false;
		}
		
		private object FalseBinding4(object[] args)
		{
			return FalseBinding4Value(args);
		}

		private object FalseBinding4Value(object[] args)
		{
			return false;
		}

		private object FalseBinding5(object[] args)
		{
			return FalseBinding5Value(args);
		}

		private object FalseBinding5Value(object[] args)
		{
			return false;
		}

		private object FalseBinding6(object[] args)
		{
			return FalseBinding6Value(args);
		}

		private object FalseBinding6Value(object[] args)
		{
			return false;
		}

		private object FalseBinding7(object[] args)
		{
			return FalseBinding7Value(args);
		}

		private object FalseBinding7Value(object[] args)
		{
			return false;
		}

		private object FalseBinding8(object[] args)
		{
			return FalseBinding8Value(args);
		}

		private object FalseBinding8Value(object[] args)
		{
			return false;
		}

		private object FalseBinding9(object[] args)
		{
			return FalseBinding9Value(args);
		}

		private object FalseBinding9Value(object[] args)
		{
			return false;
		}

		private object FalseBinding10(object[] args)
		{
			return FalseBinding10Value(args);
		}

		private object FalseBinding10Value(object[] args)
		{
			return false;
		}

		private object FalseBinding11(object[] args)
		{
			return FalseBinding11Value(args);
		}

		private object FalseBinding11Value(object[] args)
		{
			return false;
		}

		private object FalseBinding12(object[] args)
		{
			return FalseBinding12Value(args);
		}

		private object FalseBinding12Value(object[] args)
		{
			return false;
		}

		private object FalseBinding13(object[] args)
		{
			return FalseBinding13Value(args);
		}

		private object FalseBinding13Value(object[] args)
		{
			return false;
		}

		private object FalseBinding14(object[] args)
		{
			return FalseBinding14Value(args);
		}

		private object FalseBinding14Value(object[] args)
		{
			return false;
		}

		private object FalseBinding15(object[] args)
		{
			return FalseBinding15Value(args);
		}

		private object FalseBinding15Value(object[] args)
		{
			return false;
		}

		private object FalseBinding16(object[] args)
		{
			return FalseBinding16Value(args);
		}

		private object FalseBinding16Value(object[] args)
		{
			return false;
		}

		private object FalseBinding17(object[] args)
		{
			return FalseBinding17Value(args);
		}

		private object FalseBinding17Value(object[] args)
		{
			return false;
		}

		private object FalseBinding18(object[] args)
		{
			return FalseBinding18Value(args);
		}

		private object FalseBinding18Value(object[] args)
		{
			return false;
		}

		private object BusyCheckBinding2(object[] args)
		{
			return BusyCheckValue2(args);
		}

		private object BusyCheckValue2(object[] args)
		{
            Strategy st = (this) as Strategy;
			bool val = st.Busy;
			return false;
		}

		/// <summary>
		/// Needs this to be a Strategy. Returns the executor's int result, or -1 when Busy without
		/// contacting the executor.
		/// </summary>
		private object OrderSendBinding(object[] args)
		{
			return OrderSendValue(args);
		}

		private object OrderSendValue(object[] args)
		{
            Strategy st = (this) as Strategy;
			if (!st.Busy)
			{
				st.ResetBusy();
				st.raiseException(enumExportScriptName.BeforeOpenOrder, new string[]{ });
				com.bravoro.zendetro.cache.Account account = st.AccountValue.DataCache.GetAccountById(st.Account);
				int result = account.DataCache.OrderExecutor.OpenMQL4Order(
				                                     st,
				                                     (string)args[0],
				                                     (int)args[1],
				                                     (double)args[2],
				                                     (double)args[3],
				                                     (int)args[4],
				                                     (double)args[5],
				                                     (double)args[6],
				                                     (string)args[7],
				                                     (int)args[8],
				                                     (long)PTLRuntime.PTLSystem.Convert.DateTimeToTime((DateTime)args[9]),
				                                     st.OrderStreamCallback);
				return result;
			}
			else
				return -1;
		}

		private object OrderModifyBinding(object[] args)
		{
			return OrderModifyValue(args);
		}
		
		/// <summary>
		/// Follows the same Busy gate and event-then-account order as OrderSendValue, but raises
		/// BeforeModifyOrder and returns false when Busy.
		/// </summary>
		private object OrderModifyValue(object[] args)
		{
            Strategy st = (this) as Strategy;
			if (!st.Busy)
			{
				st.ResetBusy();
				st.raiseException(enumExportScriptName.BeforeModifyOrder, new string[]{ });
				com.bravoro.zendetro.cache.Account account = st.AccountValue.DataCache.GetAccountById(st.Account);

                return account.DataCache.OrderExecutor.ModifyMQL4Order(
                                                     st,
                                                     (int)args[0],
                                                     (double)args[1],
                                                     (double)args[2],
                                                     (double)args[3],
                                                     ((DateTime)args[4]).Ticks,
                                                     st.OrderStreamCallback);
			}
			else
				return false;
		}

		private object OrderDeleteBinding(object[] args)
		{
			return OrderDeleteValue(args);
		}
		
		/// <summary>
		/// Sends the ticket in args[0] to CancelMQL4Order after raising BeforeCancelOrder. Returns
		/// false when Busy.
		/// </summary>
		private object OrderDeleteValue(object[] args)
		{
            Strategy st = (this) as Strategy;
			if (!st.Busy)
			{
				st.ResetBusy();
				st.raiseException(enumExportScriptName.BeforeCancelOrder, new string[]{ });
				com.bravoro.zendetro.cache.Account account = st.AccountValue.DataCache.GetAccountById(st.Account);

				return account.DataCache.OrderExecutor.CancelMQL4Order(
				                                     st,
				                                     (int)args[0],
				                                     st.OrderStreamCallback);
			}
			else
				return false;
		}
		
		private object OrderCloseByBinding(object[] args)
		{
			return OrderCloseByValue(args);
		}

		private object OrderCloseByValue(object[] args)
		{
            Strategy st = (this) as Strategy;
			if (!st.Busy)
			{
				st.ResetBusy();
				st.raiseException(enumExportScriptName.BeforeClosePosition, new string[]{ });
				com.bravoro.zendetro.cache.Account account = st.AccountValue.DataCache.GetAccountById(st.Account);
				
				// Closes the ticket in args[0] and then the one in args[1], each with -1 for the
				// remaining arguments. && short-circuits, so the second close is attempted only if
				// the first returns true, and the result is true only when both succeed.
				return account.DataCache.OrderExecutor.CloseMQLPosition(
				                                          st,
				                                          (int)args[0],
				                                          -1, -1, -1)&&
					account.DataCache.OrderExecutor.CloseMQLPosition(
				                                          st,
				                                          (int)args[1],
				                                          -1, -1, -1);
			}
			else
				return false;
		}
		
		private object OrderCloseBinding(object[] args)
		{
			return OrderCloseValue(args);
		}
		
		/// <summary>
		/// Passes ticket, two doubles and an int from args straight to CloseMQLPosition. Returns
		/// false when Busy.
		/// </summary>
		private object OrderCloseValue(object[] args)
		{
            Strategy st = (this) as Strategy;
			if (!st.Busy)
			{
				st.ResetBusy();
				st.raiseException(enumExportScriptName.BeforeClosePosition, new string[]{ });
				com.bravoro.zendetro.cache.Account account = st.AccountValue.DataCache.GetAccountById(st.Account);
				
				return account.DataCache.OrderExecutor.CloseMQLPosition(
				                                          st,
				                                          (int)args[0],
				                                          (double)args[1],
				                                          (double)args[2],
				                                          (int)args[3]);
			}
			else
				return false;
		}
		
		/// <summary>
		/// Passes through three calls that end in null.
		/// </summary>
		private object NullChainBinding(object[] args)
		{
			return NullChainStep1(args);
		}
		
		private object NullChainStep1(object[] args)
		{
			return NullChainStep2(args);
		}	
		
		private object NullChainStep2(object[] args)
		{	
			return NullChainValue(args);
		}
		
		private object NullChainValue(object[] args)
		{
			return null;
		}
		
		/// <summary>
		/// Needs this to be a Strategy. The quote always comes from the strategy's own Symbol.
		/// args[1] arrives as a double and is truncated, so 2.0 and 2.9 both select Ask. A field
		/// not in the switch, or a Busy strategy, gives a boxed int 0 instead of a double.
		/// </summary>
		private object QuoteValueBinding(object[] args)
		{
            Strategy st = (this) as Strategy;
			
			if (!st.Busy)
			{
				string symbol = (string)args[0];
				int msgIdx = (int)(double)args[1];
				
				Quote1Message qt1 = st.AccountValue.DataCache.getInstrumentByName(st.Symbol).LastQuote;
				switch(msgIdx)
				{
                    case 1: return (double)qt1.Bid;
                    case 2: return (double)qt1.Ask;
                    case 5: return (double)qt1.Low;
                    case 6: return (double)qt1.High;
                    // Returns the DateTimeToTime conversion of the quote time, not its ticks.
                    case 7: return PTLRuntime.PTLSystem.Convert.DateTimeToTime(qt1.cTime);
				}
			}
			return 0;
		}
	}
}
