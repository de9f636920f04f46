/*
 * Base class for built-in indicators. Each output line is an ExpandDoubleVector inside FData, and
 * every line is read and written from the newest bar backwards, so index 0 means the last entry.
 * On each bar, NextBar appends a 0 to each line and OnQuote, which subclasses override, overwrites
 * that newest entry; Refresh(count) empties the lines and replays that pair count times. Prices
 * come from the Parent cash item, or from an array once a non-empty one is set through
 * SysPropertyvalues. CreateIndicator builds a subclass from a name and a boxed argument list.
 */
using System;

namespace com.bravoro.zendetro.cash.indicators
{
    public class iBuildInIndicator : IIndicator
    {
        /// <summary>
        /// Mode selectors grouped by indicator family. Values repeat across groups (MODE_SIGNAL,
        /// MODE_MINUSDI, MODE_UPPER and MODE_OPEN are all 1), so a value alone does not tell which
        /// mode was meant; nothing in this class reads them.
        /// </summary>
        public const int MODE_SMA = 0;
        public const int MODE_EMA = 1;
        public const int MODE_SMMA = 2;
        public const int MODE_LWMA = 3;

        public const int MODE_GATORJAW = 0;
        public const int MODE_GATORTEETH = 1;
        public const int MODE_GATORLIPS = 2;

        public const int MODE_MAIN = 0;
        public const int MODE_SIGNAL = 1;
        public const int MODE_MINUSDI = 1;
        public const int MODE_PLUSDI = 2;
        public const int MODE_UPPER = 1;
        public const int MODE_LOWER = 2;

        public const int MODE_FIRST = 0;
        public const int MODE_SECOND = 1;

        public const int MODE_TENKANSEN = 0;
        public const int MODE_KIJUNSEN = 1;
        public const int MODE_SENKOUSPANA = 2;
        public const int MODE_SENKOUSPANB = 3;
        public const int MODE_CHINKOUSPAN = 4;

        public const int MODE_OPEN = 1;
        public const int MODE_CLOSE = 1;
        public const int MODE_HIGH = 1;
        public const int MODE_LOW = 1;

        public const int MODE_RSI_SIMPLE = 0;
        public const int MODE_RSI_EXPONENTIAL = 1;
        public const int MODE_STOPLOSS = 1;
        public const int MODE_TAKEPROFIT = 1;
        public const int MODE_TIME = 1;
        public const int MODE_VALUES = 1;
        public const int MODE_VOLUME = 1;
        public const int MODE_DETAILS = 1;
        public const int MODE_FILE = 1;

        CashItem parent;
        int period;
        PriceType priceType;
        FieldType fieldType;
        int handle;
        String symbol = "";
        int historyType;

        /// <summary>
        /// Holds one vector per output line and is protected so subclasses can reach the lines
        /// directly; Data exposes this same object as IDoubleMatrix.
        /// </summary>
        protected DoubleMatrix FData;
        /// <summary>
        /// The source array for calc-on-array mode; GetPrice reads it only while useval is true.
        /// </summary>
        double[] values;
        private bool useval;

        private ExceptionDelegate onError = null;

        /// <summary>
        /// Add and remove are MethodImplOptions.Synchronized, so on this instance member they lock
        /// the indicator object itself while changing the delegate.
        /// </summary>
        public event ExceptionDelegate OnError
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                onError += value;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                onError -= value;
            }
        }

        public iBuildInIndicator()
            : this(1)
        {

        }

        /// <summary>
        /// Every line gets its own ExpandDoubleVector; NextBar and Refresh grow or truncate only
        /// lines of that type, because both use an as-cast and skip anything else.
        /// </summary>
        public iBuildInIndicator(int linesCount)
        {
            FData = new DoubleMatrix(linesCount);
            for (int i = 0; i < linesCount; i++)
            {
                FData[i] = new ExpandDoubleVector();
            }
        }

        //
        //  Propierties
        //
        public virtual CashItem Parent
        {
            get
            {
                return parent;
            }
            set
            {
                parent = value;
            }
        }

        public virtual String Name
        {
            get
            {
                return "iBaseBuildInIndicator";
            }
            set
            {
                //do nothing, just for workspace recover
            }
        }

        public int Period
        {
            get
            {
                return period;
            }
            set
            {
                period = value;
            }
        }

        public PriceType PriceType
        {
            get
            {
                return priceType;
            }
            set
            {
                priceType = value;
            }
        }

        /// <summary>
        /// The parts are joined without separators: Name "iAO", Symbol "ABC" and Period 14 give
        /// "iAOABC14". Subclasses such as iOsMA append their own parameters.
        /// </summary>
        public virtual string Key
        {
            get
            {
                return Name + Symbol + Period;
            }
        }

        public bool IsBase
        {
            get
            {
                return true;
            }
        }

        public FieldType FieldType
        {
            get
            {
                return fieldType;
            }
            set
            {
                fieldType = value;
            }
        }

        public int Handle
        {
            get
            {
                return handle;
            }
            set
            {
                handle = value;
            }
        }

        //
        //  Interface implements
        //

        public string Symbol
        {
            get
            {
                return symbol;
            }
            set
            {
                this.symbol = value;
            }
        }

        public int HistoryType
        {
            get
            {
                return historyType;
            }
            set
            {
                this.historyType = value;
            }
        }

        public IDoubleMatrix Data
        {
            get
            {
                return FData;
            }
        }

        /// <summary>
        /// This function returns this indicators value at a line by a index.
        /// </summary>
        /// <param name="line">Line number</param>
        /// <param name="index">Indicator position</param>
        /// <returns>Returned value.</returns>
        public virtual double GetValue(int line, int index)
        {
            // Index counts back from the newest entry: with Length 5, index 0 reads element 4 and
            // index 2 reads element 2.
            int ii = FData[line].Length - 1;
            return FData[line][ii - index];
        }

        /** 
        * This function returns this indicator value at default line by a index.
        */
        public virtual double GetValue(int index)
        {
            int ii = FData[0].Length - 1;
            return FData[0][ii - index];
        }

        /** 
        * This function returns this last indicator value at default line.
        */
        public virtual double GetValue()
        {
            int ii = FData[0].Length;
            return FData[0][ii - 1];
        }

        /// <summary>
        /// This function sets the indicator value.
        /// </summary>
        /// <param name="line">Output line.</param>
        /// <param name="index">bar index</param>
        /// <param name="value">the value.</param>
        public virtual void SetValue(int line, int index, double value)
        {
            // Uses the same newest-first indexing as GetValue(line, index), so a SetValue call
            // made after NextBar fills the bar just appended.
            int ii = FData[line].Length - 1;
            FData[line][ii - index] = value;
        }

        public virtual void SetValue(int index, double value)
        {
            int ii = FData[0].Length - 1;
            FData[0][ii - index] = value;
        }

        public virtual void SetValue(double value)
        {
            int ii = FData[0].Length;
            FData[0][ii - 1] = value;
        }

        public virtual int Count
        {
            get
            {
                return FData[0].Length;
            }
        }

        /// <summary>
        /// Both bounds are fixed at 0 in this class and are not virtual.
        /// </summary>
        public int ValidFrom
        {
            get
            {
                return 0;
            }
        }

        public int ValidTo
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// This function restart the indicator with a count.
        /// </summary>
        public virtual void Refresh(int count)
        {
            // Truncates first so the replay below starts from empty lines instead of appending
            // after the old values.
            for (int i = 0; i < Data.Length; i++)
            {
                ExpandDoubleVector v = Data[i] as ExpandDoubleVector;
                if (v != null)
                {
                    v.Length = 0;
                }
            }

            // Each pass acts like a new bar: NextBar appends a 0 and OnQuote fills it. Both calls
            // are virtual, so subclass overrides and the inner indicators they drive run here,
            // with callBound false; Refresh(3) replays three bars.
            for (int i = 0; i < count; i++)
            {
                // emulate a next bar event.
                NextBar(false);
                OnQuote(false);
            }
        }

        /// <summary>
        /// This function refresh the indicator. All the data is lost, and recreated
        /// </summary>
        public virtual void Refresh()
        {
            // Without a Parent nothing is cleared or replayed; otherwise the replay runs one pass
            // for each of the parent's bars.
            if (parent != null)
            { 
                Refresh(parent.Count); 
            }
        }

        /** 
        * This function will be called from a second thread when a quote arrive
        * @param callBound, if seter to true allows callback subscribed indicators.
        */
        public virtual void OnQuote(bool callBound)
        {
        }

        /// <summary>
        /// Appends a placeholder 0 to every expandable line; iAO and iOsMA call this after
        /// advancing their inner indicators, and their OnQuote then overwrites the placeholder.
        /// </summary>
        public virtual void NextBar(bool callBound)
        {
            for (int i = 0; i < FData.Length; i++)
            {
                ExpandDoubleVector v = FData[i] as ExpandDoubleVector;
                if (v != null)
                {
                    v.Add(0);
                }
            }
        }

        /// <summary>
        /// Returns false in this class, and the method is not virtual.
        /// </summary>
        public bool CompareWith(IIndicator indicator)
        {
            return false;
        }

        public virtual int CompareTo(Object obj)
        {
            return 0;
        }

        protected virtual double GetTrueRange()
        {
            if (parent == null) return 0;
            return Parent.GetTrueRange(Data[0].Length - 1);
        }

        protected virtual double GetTrueRange(int index)
        {
            if( parent == null) return 0;
            return Parent.GetTrueRange(Data[0].Length - 1 - index);
        }

        /// <summary>
        /// Obtiene el precio seleccionado para la posicion actual en el ICashItem que tenemos con el parent
        /// </summary>
        protected virtual double GetPrice(PriceType price, int index)
        {
            // Without an array, the parent supplies the requested PriceType at the mapped bar. In
            // array mode the price argument is ignored and the same mapped position indexes
            // values. Either source gives 0 when it is missing.
            if( !useval) {
                if(parent == null) return 0;
                return Parent.GetPrice(Data[0].Length - 1 - index, price);
            }
            else {
                if(values == null) return 0;
                return values[Data[0].Length - 1 - index];
            }
        }

        protected virtual double GetPrice(PriceType price)
        {
            return GetPrice(price, 0);
        }

        internal virtual double[] SysPropertyvalues
        {
            get
            {
                return this.values;
            }
            set
            {
                // A null or empty array turns array mode off but keeps any earlier array, so the
                // getter and GetValues can still return it while GetPrice no longer reads it.
                this.useval = value != null && value.Length > 0;
                if (useval)
                {
                    this.values = value;
                }
            }
        }

        public bool UseCalcOnArray
        {
            get
            {
                return this.useval;
            }
        }

        /// <summary>
        /// The source array the indicator is calculated on (calc on array); overridden by
        /// indicators that pass it on to an inner indicator.
        /// </summary>
        internal virtual double[] GetValues()
        {
            return this.SysPropertyvalues;
        }

        internal virtual void SetValues(double[] values)
        {
            // Goes through SysPropertyvalues, so the same empty-array rule switches array mode on
            // or off.
            this.SysPropertyvalues = values;
        }

        /// <summary>
        /// The source series last handed over by UpdateSrc, kept as a copy so that a later
        /// series can be compared with it.
        /// </summary>
        internal double[] oldseriessrc = new double[0];

        internal void UpdateSrc(double[] src)
        {
            // The clone is taken before SetValues so that later changes to src leave oldseriessrc
            // unchanged; the base SetValues keeps src itself by reference. A null src throws here.
            this.oldseriessrc = (double[])src.Clone();
            this.SetValues(src);
        }

        public static IIndicator CreateIndicator(String name, int from, object[] parameters)
        {

            // Arguments before position from are dropped: parameters {"x", 14} with from 1 give
            // list {14}. A from larger than parameters.Length makes the size negative and the
            // allocation throws.
            Object[] list = new object[parameters.Length - from];

            for (int i = 0; i < list.Length; i++)
            {
                list[i] = parameters[from + i];
            }


            // Arguments are unboxed with exact casts, so an int slot that holds a boxed double, or
            // the other way round, throws InvalidCastException. Several names choose a constructor
            // overload by list.Length and fill the missing argument with a default.
            switch (name)
            {
                case "iAC": return new iAC();
                case "iAD": return new iAD();
                // List {14} gives new iADX(14, 0), and list {14, 3} gives new iADX(14, 3).
                case "iADX": return list.Length == 1 ? new iADX((int)list[0], 0) : new iADX((int)list[0], (int)list[1]);
                case "iADXEx": return list.Length == 2 ? new iADXEx((int)list[0], (PriceType)(int)list[1], 0) : new iADXEx((int)list[0], (PriceType)(int)list[1], (int)list[2]);
                case "iAlligator": return new iAlligator((int)list[0], (int)list[1], (int)list[2], (int)list[3], (int)list[4], (int)list[5], (int)list[6], (PriceType)(int)list[7]);
                case "iAO": return new iAO();
                case "iATR": return list.Length == 1 ? new iATR((int)list[0], 0) : new iATR((int)list[0], (int)list[1]);
                case "iBands": return list.Length == 2 ? new iBands((int)list[0], 0, (double)list[1], 0, 1) : new iBands((int)list[0], (int)list[2], (double)list[1], 0, (double)list[3]);
                case "iBandsEx": return list.Length == 4 ? new iBandsEx((int)list[0], 0, (double)list[1], (int)list[2], (PriceType)(int)list[3], 1) : new iBandsEx((int)list[0], (int)list[4], (double)list[1], (int)list[2], (PriceType)(int)list[3], (double)list[5]);
                case "iBearsPower": return new iBearsPower((int)list[0], (PriceType)(int)list[1]);
                case "iBullsPower": return new iBullsPower((int)list[0], (PriceType)(int)list[1]);
                case "iBWMFI": return new iBWMFI();
                case "iCCI": return list.Length == 1 ? new iCCI((int)list[0], 0) : new iCCI((int)list[0], (int)list[1]);
                case "iCCIEx": return list.Length == 2 ? new iCCIEx((int)list[0], 0, (PriceType)(int)list[1]) : new iCCIEx((int)list[0], (int)list[2], (PriceType)(int)list[1]);
                // iCustom yields null, just like a name that is not listed.
                case "iCustom": return null;
                case "iDeMarker": return new iDeMarker((int)list[0]);
                case "iEnvelopes": return new iEnvelopes((int)list[0], (int)list[1], (double)list[2], (PriceType)(int)list[3]);
                case "iForce": return new iForce((int)list[0], (int)list[1], (PriceType)(int)list[2]);
                case "iFractals": return new iFractals();
                case "iGator": return new iGator((int)list[0], (int)list[1], (int)list[2], (int)list[3], (int)list[4], (int)list[5], (int)list[6], (PriceType)(int)list[7]);
                case "iIchimoku": return new iIchimoku((int)list[0], (int)list[1], (int)list[2]);
                case "iMA": return new iMA((int)list[0], (int)list[1]);
                case "iMAEx": return new iMAEx((int)list[0], (int)list[1], (int)list[2], (PriceType)list[3]);
                case "iMACD": return new iMACD((int)list[0], (int)list[1], (int)list[2]);
                case "iMACDEx": return new iMACDEx((int)list[0], (int)list[1], (int)list[2], (PriceType)(int)list[3]);
                case "iMFI": return new iMFI((int)list[0]);
                case "iMom": return new iMom((int)list[0]);
                case "iMomEx": return new iMomEx((int)list[0], (PriceType)(int)list[1]);
                case "iOBV": return new iOVB((PriceType)(int)list[0]);
                case "iOsMA": return new iOsMA((int)list[0], (int)list[1], (int)list[2], (PriceType)(int)list[3]);
                case "iRSI": return list.Length == 1 ? new iRSI((int)list[0], 1, 0, 0) : new iRSI((int)list[0], 1, 0, (int)list[1]);
                case "iRSIEx": return list.Length == 3 ? new iRSIEx((int)list[0], (int)list[1], (PriceType)(int)list[2], 0, 0) : new iRSIEx((int)list[0], (int)list[1], (PriceType)(int)list[2], (int)list[3], (int)list[4]);
                case "iRVI": return list.Length == 1 ? new iRVI((int)list[0], 0) : new iRVI((int)list[0], (int)list[1]);
                // With two arguments, the third iSAR argument defaults to 0.2.
                case "iSAR": return list.Length == 2 ? new iSAR((double)list[0], (double)list[1], 0.2) : new iSAR((double)list[0], (double)list[1], (double)list[2]);
                // Here a length of exactly 3 uses the given price type; any other length falls
                // back to PriceType.Close.
                case "iStdDev": return list.Length == 3 ? new iStdDev((int)list[0], (int)list[1], (PriceType)(int)list[2]) : new iStdDev((int)list[0], (int)list[1], PriceType.Close);
                case "iStdDevEx": return list.Length == 4 ? new iStdDevEx((int)list[0], (int)list[1], (int)list[2], (PriceType)(int)list[3]) : new iStdDevEx((int)list[0], (int)list[1], (int)list[2], PriceType.Close);
                case "iSTO": return new iSTO((int)list[0], (int)list[1], (int)list[2], (int)list[3]);
                case "iWPR": return new iWPR((int)list[0]);
            }

            return null;
        }
    }
}
