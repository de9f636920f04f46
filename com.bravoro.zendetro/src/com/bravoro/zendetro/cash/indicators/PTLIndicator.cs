  using System;
  using System.Data;
  using System.Drawing;
  using System.Drawing.Drawing2D;
  using System.Collections;
  using System.Collections.Generic;
  using System.IO;
  using com.bravoro.zendetro.util;
  using PTLRuntime;
  using PTLRuntime.Shared;

  namespace com.bravoro.zendetro.cash.indicators
  {

	  /// <summary>
	  /// Shell of PTL-indicator class
	  /// </summary>
	  public partial class PTLIndicator : PTLRuntime.Processor, IIndicator, PTLRuntime.Shared.Interfaces.IOrder, IDoubleMatrix, ICaller
	  {
	  private UninitializeReasonType FUninitReason;
	  private int FXOnDropped = -1;
	  private int FYOnDropped = -1;
	  private int FWindowOnDropped;
	  private double FPriceOnDropped;
	  private DateTime FTimeOnDropped;
	  private string[] FLineNames;
	  private int[] FStyles;
	  private int[] FWidths;
	  private int[] FColors;
	  private bool[] FVisible;
	  private int[] FDataShifts;
	  private double[] FPriceMultiplier;
	  protected IDoubleMatrix FData;
	  private com.bravoro.zendetro.cash.CashItem FParent;
	  private bool FImportedData;
	  private bool FFullRefreshCalc;
	  private PlatformExecution execution;
	  private bool FLoaded;
	  private PTLIndicator FOwner;
	  protected IndexedHashtable FIndicators = new IndexedHashtable();
	  protected Hashtable FOnArrayIndicators = new Hashtable();
	  private Hashtable FCloudBuffer = new Hashtable();
	  private Dictionary<int, PTLRuntime.Shared.InvokeDelegate> delegateTable = new Dictionary<int, PTLRuntime.Shared.InvokeDelegate>();

public PTLIndicator()
		  : base()
	  {
		  FUninitReason = UninitializeReasonType.Default;
		  InitializeDelegates();
		  execution = new PlatformExecution();
	  }

		#region properties
		protected override bool UsePlatformExecution
	  {
		  get
		  {
			  return base.UsePlatformExecution;
		  }
		  set
		  {
			  base.UsePlatformExecution = value;
			  // Switching to platform execution routes orders through the bound PlatformExecution;
			  // otherwise this indicator serves its own order interface.
			  if (value)
			  {
				  base.OrderInderface = this.execution;
			  }
			  else
			  {
				  base.OrderInderface = this;
			  }
		  }
	  }

	  /// <summary>
	  /// Uninitialization reason.
	  /// </summary>
	  public UninitializeReasonType UninitializeReason
	  {
		  get
		  {
			  return this.FUninitReason;
		  }
		  set
		  {
			  this.FUninitReason = value;
		  }
	  }

		/// <summary>
		/// Chart associated with this module, that is called from, if the module is standalone -
		/// then it's the main chart
		/// </summary>
		public IChartProvider MainChart
		{
			get
			{
				if (this.FChartProviders.Count <= 0)
					return null;
				return (IChartProvider) this.FChartProviders[0];
			}
			set
			{
				// Moves an existing chart to the front instead of adding a duplicate entry.
				if (this.FChartProviders.Count > 0)
				{
					if (this.FChartProviders.Contains(value))
						this.FChartProviders.Remove(value);
					// Inserting main chart at index 0
					this.FChartProviders.Insert(0, value);
				}
				else
					this.FChartProviders.Add(value);
			}
		}

		private List<IChartProvider> FChartProviders = new List<IChartProvider>();

		internal virtual List<IChartProvider> SupportedCharts
		{
			get
			{
				return this.FChartProviders;
			}
		}

		/// <summary>
		/// The X coordinate of the cursor in the point of indicator call in chart
		/// </summary>
		public int XOnDropped
		{
			get
			{
				return this.FXOnDropped;
			}
			set
		  {
			  this.FXOnDropped = value;
		  }
	  }

	  /// <summary>
	  /// The Y coordinate of the cursor in the point of indicator call in chart
	  /// </summary>
	  public int YOnDropped
	  {
		  get
		  {
			  return this.FYOnDropped;
		  }
		  set
		  {
			  this.FYOnDropped = value;
		  }
	  }

	  /// <summary>
	  /// The number of charting window containing the cursor in the moment of indicator call
	  /// </summary>
	  public int WindowOnDropped
	  {
		  get
		  {
			  return this.FWindowOnDropped;
		  }
		  set
		  {
			  this.FWindowOnDropped = value;
		  }
	  }

	  /// <summary>
	  /// The price value on Y coordinate in the point of indicator call
	  /// </summary>
	  public double PriceOnDropped
	  {
		  get
		  {
			  return this.FPriceOnDropped;
		  }
		  set
		  {
			  this.FPriceOnDropped = value;
		  }
	  }

	  /// <summary>
	  /// The time value on X coordinate in the point of indicator call
	  /// </summary>
	  public DateTime TimeOnDropped
	  {
		  get
		  {
			  return this.FTimeOnDropped;
		  }
		  set
		  {
			  this.FTimeOnDropped = value;
		  }
	  }

	  string FShortName = null;
	  /// <summary>
	  /// Short name of the indicator. Can be used if needed. Using Name property instead is recommended
	  /// </summary>
	  public string ShortName
	  {
		  get
		  {
			  if (this.FShortName != null)
				  return FShortName;
			  else
				  return this.Name;
		  }
		  set
		  {
			  this.FShortName = value;
		  }
	  }

		int FDigits = -1;
		/// <summary>
		/// Number of digits after comma in the correct format, retrieved from the processing bar. If the property is not defined - then returns -1
		/// </summary>
		public int Digits
		{
			get
			{
				return FDigits;
			}
			set
			{
				FDigits = value;
			}
		}

	  /// <summary>
	  /// Method that fills a string main number and evaluated in the end by result of internal components evaluation.
	  /// </summary>
	  /// <returns>String of key parameters in the form a/b/c/d</returns>
	  public string GetMainParams()
	  {
		  string param = " ";
		  for (int i = 0; i < this.InputCount; i++)
		  {
			  PTLRuntime.Shared.InputVarDescriptor fieldValue = (PTLRuntime.Shared.InputVarDescriptor)this.GetInputParameter(i);
			  param += fieldValue.Value.ToString()+"/";
		  }
		  // Starts from a single space, so with no inputs the result is " " and not empty, and
		  // FullName then still appends "/".
		  if (param[param.Length-1] != '/')
			  return param;
		  else
		  return param.Remove(param.Length-1,1);
	  }

	  /// <summary>
	  /// Returns string description to identify indicator with parameters
	  /// </summary>
	  /// <returns>String description</returns>
	  virtual public string FullName
	  {
		  get
		  {
			  string param = GetMainParams();
			  if (param == "")
				  return this.Name;
			  return Name + "/" + param;
		  }
	  }

	  /// <summary>
	  /// Number of the columns for image include in the chart.
	  /// </summary>
	  virtual public int LinesCount
	  {
		  set
		  {
			  // Setting LinesCount replaces all line arrays and discards any existing data and
			  // styling.
			  FData = new DoubleMatrix(value);
			  FColors = new int[value];
			  FStyles = new int[value];
			  FWidths = new int[value];
			  FVisible = new bool[value];
			  FDataShifts = new int[value];
			  FPriceMultiplier = new double[value];
			  FLineNames = new string[value];
			  FDrawBegins = new int[value];

			  FEmptyValues = new double[value];
			  FSymbolCodes = new int[value];
			  // Empty value for every line defaults to int.MaxValue, so zeros written by NextBar
			  // count as real values.
			  for (int i = 0; i < value; i++)
				  FEmptyValues[i] = int.MaxValue;

			  for (int i = 0; i < FData.Length; i++)
			  {
				  // Column's shift
				  FDataShifts[i] = 0;
				  FPriceMultiplier[i] = 1.0;
				  // Every ResVector shares the same shift and multiplier arrays, so editing
				  // TimeShift or PriceMultiplier elements takes effect on the line data directly.
				  this.FData[i] = new com.bravoro.zendetro.ResVector(i, FDataShifts, FPriceMultiplier);
				  // column color and style
				  FColors[i] = Color.Red.ToArgb();
				  FStyles[i] = (int) DashStyle.Solid;
				  FVisible[i] = true;
				  FWidths[i] = 1;
				  FLineNames[i] = "Line " + i;
			  }
		  }
		  get
		  {
			  return this.Data.Length;
		  }
	  }

	  public override RuntimeMode RuntimeMode
	  {
		  get
		  {
			  return base.RuntimeMode;
		  }
		  set
		  {
			  base.RuntimeMode = value;
			  // Only nested indicators that are PTLIndicator receive the new mode.
			  foreach (IIndicator indicator in FIndicators)
			  {
				  PTLIndicator ptlIndicator = indicator as PTLIndicator;
				  if (ptlIndicator != null)
					  ptlIndicator.RuntimeMode = value;
			  }
		  }
	  }


	  /// <summary>
	  /// Return array of the columns names
	  /// </summary>
	  virtual public string[] LineNames
	  {
		  get
		  {
			  return this.FLineNames;
		  }
	  }

	  /// <summary>
	  /// Return array if the columns display style
	  /// </summary>
	  virtual public int[] LineStyles
	  {
		  get
		  {
			  return this.FStyles;
		  }
	  }

	  /// <summary>
	  /// Return array if the columns widths
	  /// </summary>
	  virtual public int[] LineWidth
	  {
		  get
		  {
			  return this.FWidths;
		  }
	  }

	  /// <summary>
	  /// Return array if the columns colors
	  /// </summary>
	  virtual public int[] LineColors
	  {
		  get
		  {
			  return this.FColors;
		  }
	  }

	  /// <summary>
	  /// Return array if the columns visibles
	  /// </summary>
	  virtual public bool[] LineVisible
	  {
		  get
		  {
			  return this.FVisible;
		  }
	  }

	  /// <summary>
	  /// Returns array of columns shifs
	  /// </summary>
	  virtual public int[] TimeShift
	  {
		  get
		  {
			  return this.FDataShifts;
		  }
	  }

	  /// <summary>
	  /// Returns array of columns price multiplyers
	  /// </summary>
	  virtual public double[] PriceMultiplier
	  {
		  get
		  {
			  return this.FPriceMultiplier;
		  }
	  }

	  bool FSeparateWindow = false;
	  /// <summary>
	  /// Indicator of using exclusive window for indidactor visualization
	  /// </summary>
	  virtual public bool SeparateWindow
	  {
		  set
		  {
			  FSeparateWindow = value;
		  }
		  get
	  {
		  return FSeparateWindow;
	  }
	  }
	  #region Implementation of IIndicator
	  // Array of empty values of columns
	  double[] FEmptyValues;
	  // Array of empty values of columns
	  public double[] EmptyValue
	  {
		  get
		  {
			  return this.FEmptyValues;
		  }
	  }

	  // Array of tipes of indices (columns) drawing
	  int[] FDrawBegins;
	  public int[] DrawBegin
	  {
		  get
		  {
			  return this.FDrawBegins;
		  }
	  }

	  // Array of indices of indices symbols (columns) visualisation
	  int[] FSymbolCodes;
	  public int[] SymbolCode
	  {
		  get
		  {
			  return this.FSymbolCodes;
		  }
	  }

	  /// <summary>
	  /// Data matrix property (faster alternative to GetValue, SetValue)
	  /// </summary>
	  public virtual IDoubleMatrix Data
	  {
		  get
		  {
			  return this.FData;
		  }
	  }

	  // Price tip, on the base of which the indicator is calculated
	  PriceType FPriceType;
	  public PriceType PriceType
	  {
		  set
		  {
			  FPriceType = value;
			  this.Refresh();
		  }
		  get
		  {
			  return FPriceType;
		  }
	  }

	  public IndicatorType IndType
	  {
		  get
		  {
			  if (IsInvokatible("OnQuote"))
				  return IndicatorType.Stream;
			  return IndicatorType.Bar;
		  }
	  }

	  public virtual double GetValue()
	  {
		  // Emulation of the behaviour of GetValue() (giving the last count)
		  int offs = this.Data[0].Length;
		  return this.Data[0][offs];
	  }

	  public virtual double GetValue(int index)
	  {
		  // Emulation of the behaviour of GetValue(int) (giving the territory from number index)
		  return this.Data[0][index];
	  }

	  public virtual void SetValue(double value)
	  {
		  // Emulation of the behaviour of SetValue(double) (to write in the first column value to the end of the array)
		  int offs = this.Data[0].Length;
		  this.Data[0][offs] = value;
	  }

	  public virtual void SetValue(int index, double value)
	  {
		  // Emulation of the behaviour of SetValue(int, double) (to write in the first column value to the arbitrary place)
		  this.Data[0][index] = value;
	  }

	  /// <summary>
	  /// Returns amounts of bars, contained in all columns
	  /// </summary>
	  virtual public int Count
	  {
		  get
		  {
			  return this.Data[0].Length;
		  }
	  }

		/// <summary>
		/// Returns name (full path) for loading indicator
		/// </summary>
		virtual public string Name
		{
			get
			{
				return ProjectName;
			}
			set { }
		}

	  /// <summary>
	  /// Charting symbol for loading indicator
	  /// </summary>
	  string FSymbol = "";
	  virtual public string Symbol
	  {
		  get
		  {
			  return this.FSymbol;
		  }
		  set
		  {
			  this.FSymbol = value;
			  // Propagates the symbol to nested indicators already created; later ones get it in
			  // iIndicatorEx.
			  for (int i = 0; i < this.FIndicators.Count; i++)
			  {
				  IIndicator ind = this.FIndicators[i] as IIndicator;
				  if (ind != null)
					  ind.Symbol = value;
			  }
		  }
	  }

	  /// <summary>
	  /// Period for loadind indicator (in minutes)
	  /// </summary>
	  int FPeriod;
	  virtual public int Period
	  {
		  get
		  {
			  return this.FPeriod;
		  }
		  set
		  {
			  this.FPeriod = value;
		  }
	  }

	  // Type of history - parameter of IHistory object
	  int FHistoryType;
	  public int HistoryType
	  {
		  get
		  {
			  return this.FHistoryType;
		  }
		  set
		  {
			  this.FHistoryType = value;
		  }
	  }

	  /// <summary>
	  /// History, which rang uses for adding
	  /// </summary>
	  public com.bravoro.zendetro.cash.CashItem Parent
	  {
		  get
		  {
			  return this.FParent;
		  }
		  set
		  {
			  FParent = value;
			  // Execution is bound only when the parent has a quote cache; setting null leaves the
			  // earlier binding in place.
			  QuoteCache qc = FParent != null ? FParent.Parent : null;
			  if (qc != null)
			  {
				  execution.MultiDataCache = qc.ParentMultiCache;
				  execution.Vendor = qc.VendorName;
			  }
		  }
	  }

	  public bool ImportedData
	  {
		  get
		  {
			  return this.FImportedData;
		  }
		  set
		  {
			  this.FImportedData = value;
		  }
	  }

	  public String Key
	  {
		  // Construction of random string identifier for system to setup
		  get
		  {
			  string res = this.Name + this.Symbol + this.Period;
			  object[] lInputs = new object[this.InputCount];
			  for (int inpCounter = 0; inpCounter < this.InputCount; inpCounter++)
			  {
				  // OrderNumber is 1-based and orders the key; a duplicate or out-of-range number
				  // leaves a slot null or throws.
				  int n = this.GetInputParameter(inpCounter).OrderNumber;
				  lInputs[n-1] = this.GetInputParameter(inpCounter).Value;
			  }
			  for (int i = 0; i < lInputs.Length; i++)
				  res += lInputs[i] is double ? ((double)lInputs[i]).ToString("f8") : lInputs[i].ToString();
			  return res;
		  }
	  }

	  public event ExceptionDelegate OnError;

	  // Recalculation of subindicators
	  protected void RecalcSubIndicators(bool callBound)
	  {
		  // Calling certain realizing OnQuote()
		  for (int i = 0; i < this.FIndicators.Count; i++)
			  ((IIndicator)this.FIndicators.GeByIndex(i)).OnQuote(callBound);
	  }

	  protected void CallOnQuoteMethod()
	  {
		  try
		  {
			  this.Invoke("OnQuote", new object[] { });
		  }
		  catch (Exception exc)
		  {
			  if (OnError != null)
				  OnError(this, exc.Message);
		  }
	  }

	  // Recalculation of previous bar
	  public virtual void OnQuote(bool callBound)
	  {
		  RecalcSubIndicators(callBound);
		  CallOnQuoteMethod();
	  }

	  protected void OnErrorFire(object sender, String message)
	  {
		  if (OnError != null)
			  OnError(this, message);
	  }

	  public virtual Boolean Init()
	  {
		  bool res = false;

		  if (IsInvokatible("Init"))
		  {
			  try
			  {
				  res = System.Convert.ToBoolean(Invoke("Init", new object[] { }));
			  }
			  catch (Exception exc)
			  {
				  if (OnError != null)
					  OnError(this, exc.Message);
				  res = false;
			  }
		  }
		  return res;
	  }

	  /// <summary>
	  /// Adding of empty bar and updating of subindicators
	  /// </summary>
	  /// <param name="callBound"></param>
	  public override void NextBar(bool callBound)
	  {
		  // Every per-bar store grows by one slot here: nested indicators, dynamic buffers, cloud
		  // buffers and each output line. Skipping one would leave its indexes shifted against the
		  // others.
		  base.NextBar(callBound);
		  // Adding of a bar for subindicators
		  foreach (IIndicator ind in this.FIndicators.Values)
				  ind.NextBar(false);
		  foreach (ExpandDoubleVector vec in Buffers.Values)
				  vec.Add(0);


		  foreach (CloudVector vec in CloudBuffer.Values)
				  vec.Add(0);
		  // Adding empty value for each one of columns
		  for (int i = 0; i < this.Data.Length; i++)
			  ((ResVector)this.Data[i]).Vector.Add(0.0);
		  // Refresh-implemetation in indicator
		  if (callBound)
		  {
			  try
			  {
				  if (IsInvokatible("Refresh"))
					  this.Invoke("Refresh", new object[] { });
			  }
			  catch (Exception exc)
			  {
				  if (OnError != null)
					  OnError(this, exc.Message);
			  }
		  }
	  }

	  /// <summary>
	  ///  Resetting of indicator. Where is the setting in the start position being inhereted from the class of PTLRuntime.Processor and global counters are resetted
	  /// </summary>
	  public virtual void ResetIndicator(int count)
	  {
		  // Indicators without OnQuote keep count slots per line; streaming ones are reset to zero
		  // length and rebuilt bar by bar.
		  if (!IsInvokatible("OnQuote"))
		  {
			  ClearIndicators();
			  this.Buffers.Clear();
			  this.CloudBuffer.Clear();
			  // For indicator, which not processing quotes - resetting by columns from CashItem
			  for (int i = 0; i < this.Data.Length; i++)
				  ((ResVector)this.Data[i]).Vector.Length = count;
		  }
		  else // If there is a method OnQuote (then it's a streaming module)
		  {
			  base.Reset();
			  ClearIndicators();
			  this.Buffers.Clear();
			  this.CloudBuffer.Clear();
			  for (int i = 0; i < this.Data.Length; i++)
				  ((ResVector)this.Data[i]).Vector.Length = 0;
		  }
	  }

	  bool FRefreshLocked = false;

	  internal bool RefreshLocked
	  {
		  get
		  {
			  return FRefreshLocked;
		  }
	  }

	  public virtual void Refresh(int count)
	  {
		  execution.ResetHistoryCache();
		  // RefreshLocked stays true for the whole rebuild so callers can tell that the data is
		  // being recomputed; an exception escaping NextBar or Init would leave it set.
		  FRefreshLocked = true;

		  if (IsInvokatible("OnQuote")) // If there is a method OnQuote (then it's a stream indicator)
		  {
				if (FFullRefresh)
				{
					base.Reset();
					ClearIndicators();
					this.Buffers.Clear();
					this.CloudBuffer.Clear();

					for (int j = 0; j < this.Data.Length; j++)
						((ResVector)this.Data[j]).Vector.Length = 0;

					Init();

					// Full refresh replays every bar with NextBar and calls OnQuote only once at
					// the end. FFullRefreshCalc is false during that call so GetMaxCalcIndex
					// returns 0, and it is set back to true afterwards so later quotes return the
					// last index only.
					for (int i = 0; i < count; i++)
						NextBar(true);

					FFullRefreshCalc = false;

					OnQuote(true);

					FFullRefreshCalc = true;
				}
				else
				{
					// Resetting (for indicator of current symbol)
					base.Reset();
					ClearIndicators();
					this.Buffers.Clear();
					this.CloudBuffer.Clear();

					for (int j = 0; j < this.Data.Length; j++)
						((ResVector)this.Data[j]).Vector.Length = 0;

					Init();

					// Calculation of previous bar
					for (int i = 0; i < count; i++)
					{
						NextBar(true);

						if(OnBeforeNewQuote(this, i))
							OnQuote(true);
					}
				}
		  }
		  else // If  there is a method Refresh of indicator (otherwise)
		  {
			  // Resetting (vendor's attributer - erasing rts database)
			  ClearIndicators();
			  // Bar-based indicators keep count slots in each line and let the script's Refresh
			  // fill them in one call.
			  this.Buffers.Clear();
			  this.CloudBuffer.Clear();
			  for (int i = 0; i < this.Data.Length; i++)
				  ((ResVector)this.Data[i]).Vector.Length = count;
			  Init();
			  try
			  {
				  this.Invoke("Refresh", new object[] { });
			  }
			  catch (Exception exc)
			  {
				  if (OnError != null)
					  OnError(this, exc.Message);
			  }
		  }
		  FRefreshLocked = false;
	  }

	  /// <summary>
	  /// Refreshing for PTL indicators by columns
	  /// </summary>
	  /// 
	  public virtual void Refresh()
	  {
		  // Locks the parent history so its bar count cannot change while the indicator is
		  // rebuilt; without a parent nothing is refreshed.
		  if (this.Parent != null)
			  lock (this.Parent)
				  Refresh(Parent.NotEmptyCount);
	  }

	  /// <summary>
	  /// Implementation of indicator in the end of work
	  /// </summary>
	  public virtual void Complete()
	  {
		  if (IsInvokatible("Complete"))
		  {
			  try
			  {
				  this.Invoke("Complete", new object[] { });
			  }
			  catch (Exception exc)
			  {
				  this.OnErrorFire(this, exc.Message);
			  }
		  }
	  }

	  /// <summary>
	  /// Checking for own calculation indicator
	  /// </summary>
	  /// <returns></returns>
	  internal int GetMaxCalcIndex()
	  {
		  if (FFullRefreshCalc)
		  {
			  // Resetting from previous index to the end
			  int cnt = this.Count;
			  // Returns the last bar index, or 0 when there are no bars.
			  if (cnt > 0) cnt--;
			  return cnt;
		  }
		  return 0;
	  }

	  /// <summary>
	  /// Resetting of indicator buffers
	  /// </summary>
	  public void ClearIndicators()
	  {
		  FIndicators.Clear();
		  FOnArrayIndicators.Clear();
	  }


	  protected double GetIndValue(IIndicator indicator, int line, int index)
	  {
		  if (indicator != null)
		  {
			  // First column (indicator value)
			  ExpandDoubleVector expandVec = indicator.Data[line] as ExpandDoubleVector;
			  if (expandVec != null)
				  return expandVec[indicator.Count - index - 1];

			  ResVector resVec = indicator.Data[line] as ResVector;
			  if (resVec != null)
				  return resVec.Vector[indicator.Count - index - 1];
		  }

		  // Returns zero when the indicator is null or its line is neither vector type.
		  return 0;
	  }

	  internal double iIndicatorEx(string SymbolName, string IndicatorName, int Period, int line, int index, int skipParams, object[] Params)
	  {
		  // Nested indicators are cached by symbol, name, period and the parameters after
		  // skipParams; the same call on every bar reuses the instance instead of recreating and
		  // refreshing it.
		  string key = SymbolName + IndicatorName + Period;
		  if (Params != null)
			  for (int j = skipParams; j < Params.Length; j++)
				  key += Params[j] is double ? ((double)Params[j]).ToString("f10") : Params[j].ToString();

		  IIndicator indicator = null;
		  if (Parent != null && Parent.Parent != null)
		  {
			  indicator = (IIndicator)FIndicators[key];
			  if (indicator == null)
			  {
				  indicator = Parent.Parent.CreateIndicator(SymbolName, IndicatorName, Period, skipParams, RuntimeMode, Params);
				  if (indicator != null)
				  {
					  indicator.Parent = Parent;

					  indicator.Symbol = SymbolName;
					  indicator.Period = this.Period;
					  FIndicators[key] = indicator;
					  indicator.OnError += new ExceptionDelegate(OnErrorFire);
					  // A new nested indicator is refreshed to this indicator's current bar count
					  // so its index space lines up with ours before the first read.
					  indicator.Refresh(this.Count);
				  }
				  else
					  throw new FileNotFoundException("Unable to find match indicator");
			  }
		  }

		  return GetIndValue(indicator, line, index);
	  }

	  internal double iIndicatorEx(PTLRuntime.Shared.IReferenceProxy Array, int Count, string IndicatorName, int line, int index, int skipParams, object[] Params)
	  {
		  // Cache key is the indicator name, the array key and the parameters after skipParams,
		  // with doubles formatted to ten decimals so that nearly equal values still give distinct
		  // keys.
		  string key = IndicatorName + Array.Key;

		  if (Params != null)
			  for (int j = skipParams; j < Params.Length; j++)
				  key += Params[j] is double ? ((double)Params[j]).ToString("f10") : Params[j].ToString();

		  IIndicator indicator = null;
		  if (Parent != null && Parent.Parent != null)
		  {
			  PTLRuntime.Shared.Interfaces.IArrayReferenced r = (PTLRuntime.Shared.Interfaces.IArrayReferenced)Array.GetValue();
			  ArrayList src = new System.Collections.ArrayList((object[])r.GetVector());

			  // Keeps only the last Count values of the source array; a Count of zero or less uses
			  // the whole array.
			  if (Count > 0)
				  if (src.Count > Count)
					  src.RemoveRange(0, src.Count - Count);

			  double[] vector = (double[])src.ToArray(typeof(double));
			  indicator = (IIndicator)FOnArrayIndicators[key];
			  if (indicator == null)
			  {
				  indicator = Parent.Parent.CreateIndicatorOnArray(IndicatorName, Count, skipParams, vector, Parent.IsCustom, RuntimeMode, Params);
				  indicator.Parent = Parent;
				  FOnArrayIndicators[key] = indicator;
				  indicator.OnError += new ExceptionDelegate(OnErrorFire);

				  indicator.Refresh(vector.Length);
			  }
			  iBuildInIndicator bi = (iBuildInIndicator)indicator;
			  bool check = true;
			  // Compares the previous source series with the new one element by element; the loop
			  // stops at the old length, so a longer new vector only passes if its common prefix
			  // is unchanged.
			  for (int i = 0; i < bi.oldseriessrc.Length && check; i++)
				  check = check && bi.oldseriessrc[i] == vector[i];

			  if (!check)
			  {
				  bi.UpdateSrc(vector);
				  bi.Refresh(vector.Length);
			  }
			  else
			  {
				  // When the prefix is unchanged and exactly one value was appended, a bar is
				  // added and the stored source updated; otherwise only a changed last value
				  // triggers a quote recalculation, and an identical vector does nothing.
				  if (bi.oldseriessrc.Length + 1 == vector.Length)
				  {
					  bi.NextBar(true);
					  bi.UpdateSrc(vector);
				  }
				  else
					  if (bi.oldseriessrc[bi.oldseriessrc.Length - 1] != vector[vector.Length - 1])
						  bi.OnQuote(true);
			  }
		  }

		  return GetIndValue(indicator, line, index);
	  }

	  /// <summary>
	  /// Arrays cleaning of the columns
	  /// </summary>
	  public void CleadBuffers()
	  {
		  for (int i = 0; i < this.Data.Length; i++)
			  ((ResVector)this.Data[i]).Vector.Length = 0;
	  }

	  #endregion

	  // Collection of dinamic numeric array
	  Hashtable Buffers
	  {
		  get
		  {
			  return FBuffers;
		  }
	  }
	  private Hashtable FBuffers = new Hashtable();

	  internal ExpandDoubleVector GetDynBuffer(int index)
	  {
		  // Dinamic array initialization
		  ExpandDoubleVector res = (ExpandDoubleVector)Buffers[index];
		  if (res == null)
		  {
			  // A new buffer is sized to the current bar count so NextBar keeps it in step with
			  // the output lines.
			  Buffers.Add(index, res = new ExpandDoubleVector(Count));
		  }
		  return res;
	  }

	  internal double GetDynValue(int bufferIndex, int index)
	  {
		  ExpandDoubleVector buffer = GetDynBuffer(bufferIndex);
		  return (double)buffer[index];
	  }

	  internal void SetDynValue(int bufferIndex, int index, double value)
	  {
		  ExpandDoubleVector buffer = GetDynBuffer(bufferIndex);
		  buffer[index] = value;
	  }

	  internal void SetDynEmpty(int bufferIndex)
	  {
		  // Overwriting of dinamic array (for example, copying it)
		  ExpandDoubleVector buffer = (ExpandDoubleVector)Buffers[bufferIndex];
		  // A missing buffer is created at the current size; an existing one is zeroed in place.
		  if (buffer == null)
		  {
			  Buffers.Add(bufferIndex, buffer = new ExpandDoubleVector(Count));
		  }
		  else
			  for (int i = 0; i < buffer.List.Count; i++)
				  buffer[i] = 0;

	  }

	  public Hashtable CloudBuffer{
		  get
		  {
			  return FCloudBuffer;
		  }
	  }

	  internal void SetDynCloudValue(int bufferIndex, int index, double value1, double value2, int color1, int color2, int plotIndex)
	  {
		  // Retrieving of randomly typed array
		  CloudVector buffer = (CloudVector)FCloudBuffer[bufferIndex];
		  if (buffer == null)
		  {
			  FCloudBuffer.Add(bufferIndex, buffer = new CloudVector(Count, color1, color2, plotIndex));
		  }

		  buffer[0][index] = value1;
		  buffer[1][index] = value2;
	  }

	  internal void SetDynCloudValue(int bufferIndex, int bufferOrderIndex, int index, double value, int color, int plotIndex)
	  {
		  // Retrieving of randomly typed array
		  CloudVector buffer = (CloudVector)FCloudBuffer[bufferIndex];
		  if (buffer == null)
		  {
			  // The first write to a missing cloud buffer sets both sides and both colors to the
			  // same value.
			  this.SetDynCloudValue(bufferIndex, index, value, value, color, color, plotIndex);
		  }
		  else
			  buffer[bufferOrderIndex][index] = value;
	  }

	  void SetDynCloudEmpty(int bufferIndex)
	  {
		  // Overwriting of dinamic array (for example, copying it)
		  CloudVector buffer = (CloudVector)FCloudBuffer[bufferIndex];
		  // Throws if no cloud buffer exists for the index.
		  for (int i = 0; i < buffer[0].Length; i++)
		  {
			  buffer[0][i] = 0;
			  buffer[1][i] = 0;
		  }
	  }


	  /// <summary>
	  /// Script hooks are looked up by the hash code of the method name, not the name itself, so
	  /// two names with equal hash codes would map to the same delegate. A name with no registered
	  /// delegate returns null instead of throwing, which is why Init converts a missing result to
	  /// false.
	  /// </summary>
	  private object InvokeOrder(string methodName, object[] args)
	  {
		  int hashCode = methodName.GetHashCode();
		  if (!delegateTable.ContainsKey(hashCode))
		  {
			  return null;
		  }
		  else
		  {
			  PTLRuntime.Shared.InvokeDelegate _delegate = (PTLRuntime.Shared.InvokeDelegate)delegateTable[hashCode];
			  return _delegate(args);
		  }
	  }

	  public object GetProperty(PTLRuntime.Processor sender, string key)
	  {
		  // Property access from the runtime is routed to script members named "get_" or "set_"
		  // plus the key.
		  return this.InvokeOrder(("get_" + key), null);
	  }

	  public void SetProperty(PTLRuntime.Processor sender, string key, object value)
	  {
		  this.InvokeOrder(("set_" + key), new object[] { value } );
	  }

	  public object Invoke(PTLRuntime.Processor sender, string orderName, object[] args)
	  {
		  return this.InvokeOrder(orderName, args);
	  }
#endregion
}
}
