/*
 * Adapts positional argument arrays into calls to CalculateIndicator: each wrapper unpacks its
 * object[] into an indicator name, a symbol, a timeframe, an index, an averaging_period and an
 * array of indicator-specific extras, passes 0 as shift, and returns the resulting double boxed as
 * object. The plain wrappers take boxed doubles, truncate them to int and use the instance's own
 * Symbol and Period. The BySymbol wrappers take boxed ints after a leading symbol string and
 * timeframe code, and an empty string or a code of 0 falls back to the instance's values. The
 * later wrappers, including the Raw and Ext ones, unbox ints directly and forward most extras
 * exactly as the caller boxed them. __iTime instead looks up a data item through Parent and
 * returns the position of a bar at or near a given interval. Nothing here writes instance state;
 * the methods only read Symbol, Period and Parent.
 */
using System;




using System.Windows.Forms;




using com.bravoro.zendetro;

using com.bravoro.zendetro.cash;



using com.bravoro.zendetro.util;


using com.bravoro.zendetro.cash.indicators;

namespace com.bravoro.zendetro.cash.indicators {
      //             --------  LIB_D   ---------

       public partial class PTLIndicator : PTLRuntime.Processor, IIndicator,PTLRuntime.Shared.Interfaces.IOrder, IDoubleMatrix, ICaller {



        // [27.07.2012] Adds a new iMomEx function - momentum indicator, type double, without symbol and timeframe

        private object  __iMomEx ( object [] parms )
        {
             // Takes three boxed doubles: parms[0] and parms[1] become the two extras and parms[2]
             // becomes averaging_period. Each slot is unboxed as double and then truncated toward
             // zero, so 14.9 becomes 14 and -2.5 becomes -2. A boxed int in any of these slots
             // throws InvalidCastException, because unboxing must name the exact boxed type before
             // any numeric conversion.
             string _iMomEx = "iMomEx";
             string _symbol = Symbol ;
             // Symbol and Period come from this instance, so this variant cannot target another
             // chart; the BySymbol wrappers exist for that.
             int _timeframe = (int) Period;
             int _index = 0;
             int _averaging_period = (int) (double) parms[2] ;
             int _shift = 0;
             int folder = (int) (double) parms [0];
             double _dbl;
             // The extras reach CalculateIndicator in array order, so folder must stay first and
             // the second input second.
             object[] _parms = { folder, (int) (double) parms[1] };
             // Index is fixed at 0 because no input slot maps to it.
             _dbl = this.CalculateIndicator( _iMomEx, _symbol, _timeframe , _index, _averaging_period, _shift , _parms ) ;
             return _dbl;
        }


        // [26.07.2012] Adds a new iMom function - momentum indicator, type double, without timeframe

        private object  __iMom ( object [] parms )
        {
             // Same double-to-int conversion as __iMomEx with one input fewer: parms[0] is the
             // single extra and parms[1] the averaging_period.
             string _iMom = "iMom";
             string _symbol = Symbol ;
             int _timeframe = (int) Period;
             int _index = 0;
             int _averaging_period = (int) (double) parms[1] ;
             int _shift = 0;
             int folder = (int) (double) parms [0];
             double _dbl;
             object[] _parms = { folder };
             // The double is boxed into the object result, so a caller must unbox it as double;
             // casting the object straight to int throws.
             _dbl = this.CalculateIndicator( _iMom, _symbol, _timeframe, _index, _averaging_period, _shift , _parms ) ;
             return _dbl;
        }


        // [07.08.2012] Adds a new iMFI function - money flow index, type int, with string symbol and int timeframe

        private object  __iMFIBySymbol ( object [] parms )
        {
             // Inputs arrive as a string followed by ints, not doubles: parms[0] symbol, parms[1]
             // timeframe code, parms[2] the extra and parms[3] averaging_period.
             string _iMFI = "iMFI";
             // An empty string selects this instance's Symbol. A null string does not equal "" and
             // is passed on to CalculateIndicator as null.
             string _symbol = (string)parms[0] == "" ? Symbol : (string)parms[0];
             // A code of 0 selects the current Period; any other code n becomes n - 1, so 1 gives
             // 0 and 5 gives 4. The caller's codes therefore run one above the values
             // CalculateIndicator receives, and -3 would become -4 with no check.
             int _timeframe = (int)parms[1] == 0 ? Period : (int)parms[1] - 1;
             int _index = 0;
             // Unboxed straight to int, so a boxed double here throws InvalidCastException, the
             // opposite rule from __iMFI.
             int _averaging_period = (int) parms [3];
             int _shift = 0;
             int folder = (int)parms[2];
             double _dbl;
             object[] _parms = { folder };
             _dbl = this.CalculateIndicator(_iMFI, _symbol, _timeframe, _index, _averaging_period, _shift, _parms);
             return _dbl;
        }


        // [26.07.2012] Adds a new iMFI function - money flow index, type double, without symbol and timeframe

        private object  __iMFI ( object [] parms )
        {
             // Double-boxed counterpart of __iMFIBySymbol: the extra moves to parms[0] and
             // averaging_period to parms[1], and symbol and timeframe are fixed to this
             // instance's.
             string _iMFI = "iMFI";
             string _symbol = Symbol ;
             int _timeframe = (int) Period;
             int _index = 0;
             int _averaging_period = (int) (double) parms[1] ;
             int _shift = 0;
             int folder = (int) (double) parms [0];
             double _dbl;
             object[] _parms = { folder };
             _dbl = this.CalculateIndicator( _iMFI, _symbol, _timeframe, _index, _averaging_period, _shift , _parms ) ;
             return _dbl;
        }


        // [27.07.2012] Adds a new iMACDEx function - MACD indicator, type double, without symbol and timeframe

        private object  __iMACDEx ( object [] parms )
        {
             // Six boxed doubles: parms[0] to parms[3] form the extras in order, parms[4] sets
             // index and parms[5] averaging_period. Unlike the momentum wrappers, the caller
             // chooses index here, so CalculateIndicator can be asked for a value other than index
             // 0.
             string _iMACDEx = "iMACDEx";
             string _symbol = Symbol;
             int _timeframe = (int) Period;
             int _index = (int)(double)parms[4];
             int _averaging_period = (int)(double)parms[5];
             int _shift = 0;
             double _dbl;
             object[] _parms = {(int)(double)parms[0],(int)(double)parms[1],(int)(double)parms[2],(int)(double)parms[3]};
             _dbl = this.CalculateIndicator(_iMACDEx, _symbol , _timeframe, _index , _averaging_period , _shift , _parms ) ;
             return _dbl;
        }


        // [27.07.2012] Adds a new iMACDEx function - MACD indicator, type int, with symbol and int timeframe

        private object  __iMACDExBySymbol ( object [] parms )
        {
             // Same layout as __iMACDEx moved two slots right to make room for symbol and
             // timeframe: parms[2] to parms[5] are the extras, parms[6] the index and parms[7]
             // averaging_period, all boxed ints.
             string _iMACDEx = "iMACDEx";
             string _symbol = (string)parms[0] == "" ? Symbol : (string)parms[0];
             int _timeframe = (int)parms[1] == 0 ? Period : (int)parms[1] - 1 ;
             int _index = (int)parms[6];
             int _averaging_period = (int)parms[7];
             int _shift = 0;
             double _dbl;
             object[] _parms = {(int)parms[2],(int)parms[3],(int)parms[4],(int)parms[5]};
             _dbl = this.CalculateIndicator( _iMACDEx, _symbol , _timeframe, _index , _averaging_period , _shift , _parms ) ;
             return _dbl;
        }


        // [27.07.2012] Adds a new iMACD function - MACD indicator, type double, without symbol and timeframe

        private object  __iMACD ( object [] parms )
        {
             // Five boxed doubles: three extras in parms[0] to parms[2], then index in parms[3]
             // and averaging_period in parms[4].
             string _iMACD = "iMACD";
             string _symbol = Symbol;
             int _timeframe = (int) Period;
             int _index = (int)(double)parms[3];
             int _averaging_period = (int)(double)parms[4];
             int _shift = 0;
             double _dbl;
             object[] _parms = { (int)(double)parms[0], (int)(double)parms[1], (int)(double)parms[2] };
             _dbl = this.CalculateIndicator(_iMACD, _symbol , _timeframe, _index, _averaging_period, _shift, _parms ) ;
             return _dbl;
        }


        // [28.07.2012] Adds a new iMAEx function - Moving Average indicator, type double, without symbol and timeframe

        private object  __iMAEx ( object [] parms )
        {
             // parms[0] to parms[3] fill the extras array in order and parms[4] gives
             // averaging_period; index stays 0.
             string _iMAEx = "iMAEx";
             string _symbol = Symbol ;
             int _timeframe = (int) Period;
             int _index = 0;
             int _averaging_period = (int) (double) parms [4];
             int _shift = 0;
             object[] _parms = { (int) (double) parms [0], (int) (double) parms [1], (int) (double) parms [2], (int) (double) parms [3] };
             double _dbl;
             _dbl = this.CalculateIndicator( _iMAEx, _symbol, _timeframe, _index, _averaging_period, _shift , _parms ) ;
             return _dbl;
        }


        // [28.07.2012] Adds a new iMAEx function - Moving Average indicator, type int, with symbol and int timeframe

        private object  __iMAExBySymbol ( object [] parms )
        {
             // Expects seven inputs: symbol, timeframe code, four ints in parms[2] to parms[5] and
             // averaging_period in parms[6].
             string _iMAEx = "iMAEx";
             string _symbol = (string)parms[0] == "" ? Symbol : (string)parms[0];
             int _timeframe = (int)parms[1] == 0 ? Period : (int)parms[1] - 1 ;
             int _index = 0;
             int _averaging_period = (int)parms[6];
             int _shift = 0;
             // The extras array takes the inputs in the order parms[2], parms[4], parms[3],
             // parms[5], and CalculateIndicator reads them in that order.
             object[] _parms = { (int) parms [2], (int) parms [4], (int) parms [3], (int) parms [5] };
             double _dbl;
             _dbl = this.CalculateIndicator( _iMAEx, _symbol, _timeframe, _index, _averaging_period, _shift, _parms ) ;
             return _dbl;
        }


	      // [28.07.2012] Adds a new iMA function - Moving Average indicator, type double, without symbol and timeframe

	      private object __iMA(object [] parms)
	      {
		      // parms[0] and parms[1] become the two extras and parms[2] the averaging_period,
		      // each truncated from a boxed double.
		      string _iMA = "iMA";
		      string _symbol = Symbol;
		      int _timeframe = (int) Period;
		      int _index = 0;
		      int _averaging_period = (int) (double) parms[2];
		      int _shift = 0;
		      object[] _parms = { (int) (double) parms[0], (int) (double) parms[1] };

		      double _dbl = this.CalculateIndicator(_iMA, _symbol, _timeframe, _index, _averaging_period, _shift, _parms);
		      return _dbl;
	      }


        // [30.07.2012] Adds a new iIchimoku function - Ichimoku indicator, type int, with symbol and timeframe

        private object  __iIchimokuBySymbol ( object [] parms )
        {
             // Seven inputs: symbol, timeframe code, three extra ints in parms[2] to parms[4],
             // index in parms[5] and averaging_period in parms[6].
             string _iIchimoku = "iIchimoku";
             string _symbol = (string)parms[0] == "" ? Symbol : (string)parms[0];
             int _timeframe = (int)parms[1] == 0 ? Period : (int)parms[1] - 1;
             int _index = (int)parms[5];
             int _averaging_period = (int) parms[6];
             int _shift = 0;
             object[] _parms = { (int) parms [2], (int) parms [3], (int) parms [4] };
             double _dbl;
             _dbl = this.CalculateIndicator( _iIchimoku, _symbol, _timeframe, _index, _averaging_period, _shift, _parms ) ;
             return _dbl;
        }


        // [30.07.2012] Adds a new iIchimoku function - Ichimoku indicator, type double, without symbol and timeframe

        private object  __iIchimoku ( object [] parms )
        {
             // Without symbol and timeframe the layout shifts two slots left: extras in parms[0]
             // to parms[2], index in parms[3] and averaging_period in parms[4], all boxed doubles.
             string _iIchimoku = "iIchimoku";
             string _symbol = Symbol;
             int _timeframe = (int) Period;
             int _index = (int) (double) parms[3];
             int _averaging_period = (int) (double) parms[4];
             int _shift = 0;
             object[] _parms = { (int) (double) parms [0], (int) (double) parms [1], (int) (double) parms [2] };
             double _dbl;
             _dbl = this.CalculateIndicator( _iIchimoku, _symbol, _timeframe, _index, _averaging_period, _shift, _parms ) ;
             return _dbl;
        }


        // [30.07.2012] Adds a new iGator function - Gator indicator, type int, with symbol and timeframe

        private object  __iGatorBySymbol ( object [] parms )
        {
             // Twelve inputs, the widest layout in this class together with __iAlligatorBySymbol.
             // After symbol and timeframe, eight ints in parms[2] to parms[9] form the extras,
             // parms[10] is index and parms[11] averaging_period. A shorter array throws
             // IndexOutOfRangeException at the first missing slot.
             string _iGator = "iGator";
             string _symbol = (string)parms[0] == "" ? Symbol : (string)parms[0];
             int _timeframe = (int)parms[1] == 0 ? Period : (int)parms[1] - 1;
             int _index = (int)parms[10];
             int _averaging_period = (int) parms[11];
             int _shift = 0;
             object[] _parms = { (int) parms [2], (int) parms [3], (int) parms [4], (int) parms [5], (int) parms [6], (int) parms [7], (int) parms [8], (int) parms [9] };
             double _dbl;
             _dbl = this.CalculateIndicator( _iGator, _symbol, _timeframe, _index, _averaging_period, _shift, _parms ) ;
             return _dbl;
        }


        // [30.07.2012] Adds a new iGator function - Gator indicator, type double, without symbol and timeframe

        private object  __iGator ( object [] parms )
        {
             // Ten boxed doubles: eight extras in parms[0] to parms[7], then index in parms[8] and
             // averaging_period in parms[9].
             string _iGator = "iGator";
             string _symbol = Symbol;
             int _timeframe = (int) Period;
             int _index = (int) (double) parms[8];
             int _averaging_period = (int) (double) parms[9];
             int _shift = 0;
             object[] _parms = { (int) (double) parms [0], (int) (double) parms [1], (int) (double) parms [2], (int) (double) parms [3], (int) (double) parms [4], (int) (double) parms [5], (int) (double) parms [6], (int) (double) parms [7] };
             double _dbl;
             _dbl = this.CalculateIndicator( _iGator, _symbol, _timeframe, _index, _averaging_period, _shift, _parms ) ;
             return _dbl;
        }


        // [31.07.2012] Adds a new iFractals function - Fractals indicator, type int, with symbol and timeframe

        private object  __iFractalsBySymbol ( object [] parms )
        {
             // Builds the whole call inline. Symbol and timeframe follow the same empty-string and
             // zero-code rules as the other BySymbol wrappers, parms[2] is index and parms[3]
             // averaging_period, and an empty extras array is passed because no further inputs are
             // read.
             double _dbl;
             _dbl = this.CalculateIndicator( "iFractals", (string)parms[0] == "" ? Symbol : (string)parms[0], (int)parms[1] == 0 ? Period : (int)parms[1] - 1, (int)parms[2], (int)parms[3], 0, new object[0] );
             return _dbl;
        }


        // [31.07.2012] Adds a new iFractals function - Fractals indicator, type double, without symbol and timeframe

        private object  __iFractals ( object [] parms )
        {
             // Period is passed without the (int) cast the other wrappers use. parms[0] is index
             // and parms[1] averaging_period, both truncated from doubles.
             double _dbl;
             _dbl = this.CalculateIndicator( "iFractals", Symbol, Period, (int) (double) parms[0], (int) (double) parms[1], 0, new object[0] );
             return _dbl;
        }


        // [31.07.2012] Adds a new iForce function - Force Index indicator, type int, with symbol and timeframe

        private object  __iForceBySymbol ( object [] parms )
        {
             // Six inputs: three extra ints in parms[2] to parms[4] and averaging_period in
             // parms[5]; index is fixed at 0.
             string _iForce = "iForce";
             string _symbol = (string)parms[0] == "" ? Symbol : (string)parms[0];
             int _timeframe = (int)parms[1] == 0 ? Period : (int)parms[1] - 1;
             int _index = 0;
             int _averaging_period = (int) parms[5];
             int _shift = 0;
             object[] _parms = { (int) parms [2], (int) parms [3], (int) parms [4] };
             double _dbl;
             _dbl = this.CalculateIndicator( _iForce, _symbol, _timeframe, _index, _averaging_period, _shift, _parms ) ;
             return _dbl;
        }


        // [31.07.2012] Adds a new iForce function - Force Index indicator, type double, without symbol and timeframe

        private object  __iForce ( object [] parms )
        {
             // parms[0] to parms[2] become extras and parms[3] averaging_period, each truncated
             // from a boxed double.
             string _iForce = "iForce";
             string _symbol = Symbol;
             int _timeframe = (int) Period;
             int _index = 0;
             int _averaging_period = (int) (double) parms[3];
             int _shift = 0;
             object[] _parms = { (int) (double) parms [0], (int) (double) parms [1], (int) (double) parms [2] };
             double _dbl;
             _dbl = this.CalculateIndicator( _iForce, _symbol, _timeframe, _index, _averaging_period, _shift, _parms ) ;
             return _dbl;
        }


        // [31.07.2012] Adds a new iEnvelopes function - Envelopes indicator, type double, without symbol and timeframe

        private object  __iEnvelopes ( object [] parms )
        {
             // Six inputs: four extras, then index in parms[4] and averaging_period in parms[5].
             string _iEnvelopes = "iEnvelopes";
             string _symbol = Symbol;
             int _timeframe = (int) Period;
             int _index = (int) (double) parms[4];
             int _averaging_period = (int) (double) parms[5];
             int _shift = 0;
             // parms[2] is copied into the array exactly as the caller boxed it, without the
             // truncation applied to its neighbours. A fractional value such as 0.1 therefore
             // reaches CalculateIndicator intact instead of becoming 0.
             object[] _parms = { (int) (double) parms [0], (int) (double) parms [1], parms [2], (int) (double) parms [3] };
             double _dbl;
             _dbl = this.CalculateIndicator( _iEnvelopes, _symbol, _timeframe, _index, _averaging_period, _shift, _parms ) ;
             return _dbl;
        }


        // [31.07.2012] Adds a new iDeMarker function - DeMarker indicator, type int, with symbol and timeframe

        private object  __iDeMarkerBySymbol ( object [] parms )
        {
             // Four inputs: symbol, timeframe code, one extra int in parms[2] and averaging_period
             // in parms[3].
             string _iDeMarker = "iDeMarker";
             string _symbol = (string)parms[0] == "" ? Symbol : (string)parms[0];
             int _timeframe = (int)parms[1] == 0 ? Period : (int)parms[1] - 1;
             int _index = 0;
             int _averaging_period = (int) parms[3];
             int _shift = 0;
             object[] _parms = { (int) parms [2] };
             double _dbl;
             _dbl = this.CalculateIndicator( _iDeMarker, _symbol, _timeframe, _index, _averaging_period, _shift, _parms ) ;
             return _dbl;
        }


        // [31.07.2012] Adds a new iDeMarker function - DeMarker indicator, type double, without symbol and timeframe

        private object  __iDeMarker ( object [] parms )
        {
             // parms[0] is the single extra and parms[1] the averaging_period, both truncated from
             // doubles.
             string _iDeMarker = "iDeMarker";
             string _symbol = Symbol;
             int _timeframe = (int) Period;
             int _index = 0;
             int _averaging_period = (int) (double) parms[1] ;
             int _shift = 0;
             object[] _parms = { (int) (double) parms[0] };
             double _dbl;
             _dbl = this.CalculateIndicator( _iDeMarker, _symbol, _timeframe, _index, _averaging_period, _shift, _parms ) ;
             return _dbl;
        }


        // [31.07.2012] Adds a new iCCIEx function - Commodity Channel Index indicator, type double, without symbol and timeframe

        private object  __iCCIEx ( object [] parms )
        {
             // Two extras in parms[0] and parms[1], then averaging_period in parms[2].
             string _iCCIEx = "iCCIEx";
             string _symbol = Symbol;
             int _timeframe = (int) Period;
             int _index = 0;
             int _averaging_period = (int) (double) parms[2];
             int _shift = 0;
             object[] _parms = { (int) (double) parms[0], (int) (double)parms[1] };
             double _dbl;
             _dbl = this.CalculateIndicator( _iCCIEx, _symbol, _timeframe, _index, _averaging_period, _shift, _parms ) ;
             return _dbl;
        }


        // [31.07.2012] Adds a new iCCI function - Commodity Channel Index indicator, type double, without symbol and timeframe

        private object  __iCCI ( object [] parms )
        {
             // One extra in parms[0] and averaging_period in parms[1].
             string _iCCI = "iCCI";
             string _symbol = Symbol;
             int _timeframe = (int) Period;
             int _index = 0;
             int _averaging_period = (int) (double) parms[1];
             int _shift = 0;
             object[] _parms = { (int) (double)parms[0] };
             double _dbl;
             _dbl = this.CalculateIndicator( _iCCI, _symbol, _timeframe, _index, _averaging_period, _shift, _parms ) ;
             return _dbl;
        }


        // [31.07.2012] Adds a new iBWMFI function - BW MFI indicator, type int, with symbol and timeframe

        private object  __iBWMFIBySymbol ( object [] parms )
        {
             // Index is passed as a literal 0 and parms[2] as averaging_period; as in the other
             // inline wrappers, the extras array is empty.
             double _dbl;
             _dbl = this.CalculateIndicator( "iBWMFI", (string)parms[0] == "" ? Symbol : (string)parms[0], (int)parms[1] == 0 ? Period : (int)parms[1] - 1, 0, (int)parms[2], 0, new object[0] );
             return _dbl;
        }


        // [31.07.2012] Adds a new iBWMFI function - BW MFI indicator, type double, without symbol and timeframe

        private object  __iBWMFI ( object [] parms )
        {
             // parms[0] is the only input and becomes averaging_period after truncation.
             double _dbl;
             _dbl = this.CalculateIndicator( "iBWMFI", Symbol, Period, 0, (int) (double) parms[0], 0, new object[0] );
             return _dbl;
        }


        // [31.07.2012] Adds a new iBullsPower function - Bulls Power indicator, type int, with symbol and timeframe

        private object  __iBullsPowerBySymbol ( object [] parms )
        {
             // Five inputs: two extra ints in parms[2] and parms[3], then averaging_period in
             // parms[4].
             string _iBullsPower = "iBullsPower";
             string _symbol = (string)parms[0] == "" ? Symbol : (string)parms[0];
             int _timeframe = (int)parms[1] == 0 ? Period : (int)parms[1] - 1;
             int _index = 0;
             int _averaging_period = (int)parms[4];
             int _shift = 0;
             object[] _parms = { (int) parms [2], (int) parms [3] };
             double _dbl;

             _dbl = this.CalculateIndicator( _iBullsPower, _symbol, _timeframe, _index, _averaging_period, _shift, _parms ) ;
             return _dbl;
        }


        // [31.07.2012] Adds a new iBullsPower function - Bulls Power indicator, type double, without symbol and timeframe

        private object  __iBullsPower ( object [] parms )
        {
             // Two extras in parms[0] and parms[1], then averaging_period in parms[2], all
             // truncated from doubles.
             string _iBullsPower = "iBullsPower";
             string _symbol = Symbol;
             int _timeframe = (int) Period;
             int _index = 0;
             int _averaging_period = (int) (double) parms[2];
             int _shift = 0;
             object[] _parms = { (int) (double) parms [0], (int) (double) parms [1] };
             double _dbl;
             _dbl = this.CalculateIndicator( _iBullsPower, _symbol, _timeframe, _index, _averaging_period, _shift, _parms ) ;
             return _dbl;
        }


        // [31.07.2012] Adds a new iBearsPower function - Bears Power indicator, type int, with symbol and timeframe

        private object  __iBearsPowerBySymbol ( object [] parms )
        {
             // Matches __iBullsPowerBySymbol slot for slot and differs only in the indicator name
             // passed on.
             string _iBearsPower = "iBearsPower";
             string _symbol = (string)parms[0] == "" ? Symbol : (string)parms[0];
             int _timeframe = (int)parms[1] == 0 ? Period : (int)parms[1] - 1;
             int _index = 0;
             int _averaging_period = (int)parms[4];
             int _shift = 0;
             object[] _parms = { (int) parms [2], (int) parms [3] };
             double _dbl;
             _dbl = this.CalculateIndicator( _iBearsPower, _symbol, _timeframe, _index, _averaging_period, _shift, _parms ) ;
             return _dbl;
        }


        // [31.07.2012] Adds a new iBearsPower function - Bears Power indicator, type double, without symbol and timeframe

        private object  __iBearsPower ( object [] parms )
        {
             // Matches __iBullsPower slot for slot and differs only in the indicator name.
             string _iBearsPower = "iBearsPower";
             string _symbol = Symbol;
             int _timeframe = (int) Period;
             int _index = 0;
             int _averaging_period = (int) (double) parms[2];
             int _shift = 0;
             object[] _parms = { (int) (double) parms [0], (int) (double) parms [1] };
             double _dbl;
             _dbl = this.CalculateIndicator( _iBearsPower, _symbol, _timeframe, _index, _averaging_period, _shift, _parms ) ;
             return _dbl;
        }


        // [31.07.2012] Adds a new iBandsEx function - Bollinger Bands indicator, type int, with symbol and timeframe

        private object  __iBandsExBySymbol ( object [] parms )
        {
             // Eight inputs: four ints in parms[2] to parms[5], index in parms[6] and
             // averaging_period in parms[7]. Every extra is unboxed as int here, while __iBandsEx
             // forwards its second extra unconverted, so the same value must be boxed differently
             // for the two variants.
             string _iBands = "iBandsEx";
             string _symbol = (string)parms[0] == "" ? Symbol : (string)parms[0];
             int _timeframe = (int)parms[1] == 0 ? Period : (int)parms[1] - 1;
             int _index = (int)parms[6];
             int _averaging_period = (int)parms[7];
             int _shift = 0;
             object[] _parms = { (int) parms [2], (int) parms [3], (int) parms [4], (int) parms [5] };
             double _dbl;

             _dbl = this.CalculateIndicator( _iBands, _symbol, _timeframe, _index, _averaging_period, _shift, _parms ) ;
             return _dbl;
        }


        // [31.07.2012] Adds a new iBandsEx function - Bollinger Bands indicator, type double, without symbol and timeframe

        private object  __iBandsEx ( object [] parms )
        {
             string _iBands = "iBandsEx";
             string _symbol = Symbol;
             int _timeframe = (int) Period;
             int _index = (int) (double) parms[4];
             int _averaging_period = (int) (double) parms[5];
             int _shift = 0;
             // parms[1] is forwarded as boxed, so its fractional part survives; the other three
             // extras are truncated.
             object[] _parms = { (int) (double) parms[0], parms [1], (int) (double) parms[2], (int) (double) parms[3] };
             double _dbl;
             _dbl = this.CalculateIndicator( _iBands, _symbol, _timeframe, _index, _averaging_period, _shift, _parms ) ;
             return _dbl;
        }


        // [31.07.2012] Adds a new iBands function - Bollinger Bands indicator, type double, without symbol and timeframe

        private object  __iBands ( object [] parms )
        {
             // Four inputs: parms[0] truncated, parms[1] forwarded as boxed, then index in
             // parms[2] and averaging_period in parms[3].
             string _iBands = "iBands";
             string _symbol = Symbol;
             int _timeframe = (int) Period;
             int _index = (int) (double) parms[2];
             int _averaging_period = (int) (double) parms[3];
             int _shift = 0;
             object[] _parms = { (int) (double) parms[0], parms [1] };
             double _dbl;
             _dbl = this.CalculateIndicator( _iBands, _symbol, _timeframe, _index, _averaging_period, _shift, _parms ) ;
             return _dbl;
        }


        // [31.07.2012] Adds a new iATR function - Average True Range indicator, type int, with symbol and timeframe

        private object  __iATRBySymbol ( object [] parms )
        {
             // Four inputs: symbol, timeframe code, one extra int in parms[2] and averaging_period
             // in parms[3].
             string _iATR = "iATR";
             string _symbol = (string)parms[0] == "" ? Symbol : (string)parms[0];
             int _timeframe = (int)parms[1] == 0 ? Period : (int)parms[1] - 1;
             int _index = 0;
             int _averaging_period = (int)parms[3];
             int _shift = 0;
             object[] _parms = { (int) parms [2] };
             double _dbl;

             _dbl = this.CalculateIndicator( _iATR, _symbol, _timeframe, _index, _averaging_period, _shift, _parms ) ;
             return _dbl;
        }


        // [31.07.2012] Adds a new iATR function - Average True Range indicator, type double, without symbol and timeframe

        private object  __iATR ( object [] parms )
        {
             // parms[0] is the single extra and parms[1] the averaging_period.
             string _iATR = "iATR";
             string _symbol = Symbol;
             int _timeframe = (int) Period;
             int _index = 0;
             int _averaging_period = (int) (double) parms[1];
             int _shift = 0;
             object[] _parms = { (int) (double) parms[0] };
             double _dbl;
             _dbl = this.CalculateIndicator( _iATR, _symbol, _timeframe, _index, _averaging_period, _shift, _parms ) ;
             return _dbl;
        }


        // [31.07.2012] Adds a new iAO function - Awesome oscillator, type int, with symbol and timeframe

        private object  __iAOBySymbol ( object [] parms )
        {
             // Takes symbol, timeframe code and averaging_period in parms[2]; index is 0 and the
             // extras array is empty.
             double _dbl;
             _dbl = this.CalculateIndicator( "iAO", (string)parms[0] == "" ? Symbol : (string)parms[0], (int)parms[1] == 0 ? Period : (int)parms[1] - 1, 0, (int)parms[2], 0, new object[0] );
             return _dbl;
        }


        // [31.07.2012] Adds a new iAO function - Awesome oscillator, type double, without symbol and timeframe

        private object  __iAO ( object [] parms )
        {
             // Reads only parms[0], as averaging_period.
             double _dbl;
             _dbl = this.CalculateIndicator( "iAO", Symbol, Period, 0, (int) (double) parms[0], 0, new object[0] );
             return _dbl;
        }


        // [31.07.2012] Adds a new iAlligator function - Alligator indicator, type int, with symbol and timeframe

        private object  __iAlligatorBySymbol ( object [] parms )
        {
             // Same twelve-slot layout as __iGatorBySymbol: eight extras in parms[2] to parms[9],
             // index in parms[10] and averaging_period in parms[11].
             string _iAlligator = "iAlligator";
             string _symbol = (string)parms[0] == "" ? Symbol : (string)parms[0];
             int _timeframe = (int)parms[1] == 0 ? Period : (int)parms[1] - 1;
             int _index = (int)parms[10];
             int _averaging_period = (int) parms[11];
             int _shift = 0;
             object[] _parms = { (int) parms [2], (int) parms [3], (int) parms [4], (int) parms [5], (int) parms [6], (int) parms [7], (int) parms [8], (int) parms [9] };
             double _dbl;
             _dbl = this.CalculateIndicator( _iAlligator, _symbol, _timeframe, _index, _averaging_period, _shift , _parms ) ;
             return _dbl;
        }


        // [31.07.2012] Adds a new iAlligator function - Alligator indicator, type double, without symbol and timeframe

        private object  __iAlligator ( object [] parms )
        {
             // Same ten-slot layout as __iGator: eight extras, then index in parms[8] and
             // averaging_period in parms[9].
             string _iAlligator = "iAlligator";
             string _symbol = Symbol;
             int _timeframe = (int) Period;
             int _index = (int) (double) parms[8];
             int _averaging_period = (int) (double) parms[9];
             int _shift = 0;
             object[] _parms = { (int) (double) parms[0], (int) (double) parms[1], (int) (double) parms[2], (int) (double) parms[3], (int) (double) parms[4], (int) (double) parms[5], (int) (double) parms[6], (int) (double) parms[7] };
             double _dbl;
             _dbl = this.CalculateIndicator( _iAlligator, _symbol, _timeframe, _index, _averaging_period, _shift, _parms ) ;
             return _dbl;
        }


        // [31.07.2012] Adds a new iADXEx function - Average Directional Index indicator, type int, with symbol and timeframe

        private object  __iADXExBySymbol ( object [] parms )
        {
             // Six inputs: two extra ints in parms[2] and parms[3], index in parms[4] and
             // averaging_period in parms[5].
             string _iADXEx = "iADXEx";
             string _symbol = (string)parms[0] == "" ? Symbol : (string)parms[0];
             int _timeframe = (int)parms[1] == 0 ? Period : (int)parms[1] - 1;
             int _index = (int)parms[4];
             int _averaging_period = (int)parms[5];
             int _shift = 0;
             object[] _parms = { (int) parms [2], (int) parms [3] };
             double _dbl;
             _dbl = this.CalculateIndicator( _iADXEx, _symbol, _timeframe, _index, _averaging_period, _shift , _parms ) ;
             return _dbl;
        }


        // [31.07.2012] Adds a new iADXEx function - Average Directional Index indicator, type double, without symbol and timeframe

        private object  __iADXEx ( object [] parms )
        {
             // Two extras, then index in parms[2] and averaging_period in parms[3].
             string _iADXEx = "iADXEx";
             string _symbol = Symbol;
             int _timeframe = (int) Period;
             int _index = (int) (double) parms[2];
             int _averaging_period = (int) (double) parms[3];
             int _shift = 0;
             object[] _parms = { (int) (double) parms[0], (int) (double) parms[1] };
             double _dbl;
             _dbl = this.CalculateIndicator( _iADXEx, _symbol, _timeframe, _index, _averaging_period, _shift, _parms ) ;
             return _dbl;
        }


        // [31.07.2012] Adds a new iADX function - Average Directional Index indicator, type double, without symbol and timeframe

        private object  __iADX ( object [] parms )
        {
             // One extra in parms[0], index in parms[1] and averaging_period in parms[2]; unlike
             // __iADXEx it carries one extra fewer.
             string _iADX = "iADX";
             string _symbol = Symbol;
             int _timeframe = (int) Period;
             int _index = (int) (double) parms[1] ;
             int _averaging_period = (int) (double) parms[2];
             int _shift = 0;
             object[] _parms = { (int) (double) parms[0] };
             double _dbl;
             _dbl = this.CalculateIndicator( _iADX, _symbol, _timeframe, _index, _averaging_period, _shift, _parms ) ;
             return _dbl;
        }


        // [31.07.2012] Adds a new iAD function - Accumulation/Distribution indicator, type int, with symbol and timeframe

        private object  __iADBySymbol ( object [] parms )
        {
             // Symbol, timeframe code and averaging_period in parms[2]; index 0 and no extras.
             double _dbl;
             _dbl = this.CalculateIndicator( "iAD", (string)parms[0] == "" ? Symbol : (string)parms[0], (int)parms[1] == 0 ? Period : (int)parms[1] - 1, 0, (int)parms[2], 0, new object[0] );
             return _dbl;
        }


        // [31.07.2012] Adds a new iAD function - Accumulation/Distribution indicator, type double, without symbol and timeframe

        private object  __iAD ( object [] parms )
        {
             // Reads only parms[0], as averaging_period.
             double _dbl;
             _dbl = this.CalculateIndicator( "iAD", Symbol, Period, 0, (int) (double) parms[0], 0, new object[0] );
             return _dbl;
        }


        // [31.07.2012] Adds a new iAC function - Accelerator Oscillator, type int, with symbol and timeframe

        private object  __iACBySymbol ( object [] parms )
        {
             // Symbol, timeframe code and averaging_period in parms[2]; index 0 and no extras.
             double _dbl;
             _dbl = this.CalculateIndicator( "iAC", (string)parms[0] == "" ? Symbol : (string)parms[0], (int)parms[1] == 0 ? Period : (int)parms[1] - 1, 0, (int)parms[2], 0, new object[0] );
             return _dbl;
        }


        // [31.07.2012] Adds a new iAC function - Accelerator Oscillator, type double, without symbol and timeframe

        private object  __iAC ( object [] parms )
        {
             // Reads only parms[0], as averaging_period.
             double _dbl;
             _dbl = this.CalculateIndicator( "iAC", Symbol, Period, 0, (int) (double) parms[0], 0, new object[0] );
             return _dbl;
        }


        // [31.07.2012] Adds a new iWPR function - William's Percent range indicator, without symbol and timeframe

        private object  __iWPR ( object [] parms )
        {
             // From here on, inputs are unboxed straight to int rather than through double, and
             // extras are forwarded as the caller boxed them. A boxed double in parms[1] throws
             // InvalidCastException, while parms[0] is passed on with whatever type it has.
             string _iWPR = "iWPR";
             string _symbol = Symbol;
             int _timeframe = (int) Period;
             int _index = 0;
             int _averaging_period = (int) parms[1];
             int _shift = 0;
             object[] _parms = { parms[0] };
             double _dbl;
             _dbl = this.CalculateIndicator( _iWPR, _symbol, _timeframe, _index, _averaging_period, _shift, _parms ) ;
             return _dbl;
        }


        // [31.07.2012] Adds a new iSto function - Stochastic indicator, without symbol and timeframe

        private object  __iSTO ( object [] parms )
        {
             // Six inputs: four extras forwarded unconverted, then index in parms[4] and
             // averaging_period in parms[5], both boxed ints.
             string _iSTO = "iSTO";
             string _symbol = Symbol;
             int _timeframe = (int) Period;
             int _index = (int) parms[4];
             int _averaging_period = (int) parms[5];
             int _shift = 0;
             object[] _parms = { parms[0], parms[1], parms[2], parms[3] };
             double _dbl;
             _dbl = this.CalculateIndicator( _iSTO, _symbol, _timeframe, _index, _averaging_period, _shift, _parms ) ;
             return _dbl;
        }


        // [31.07.2012] Adds a new iSAR function - SAR indicator, without symbol and timeframe

        private object  __iSAR ( object [] parms )
        {
             // parms[0] and parms[1] go through unchanged and keep any fractional part; parms[2]
             // is averaging_period.
             string _iSAR = "iSAR";
             string _symbol = Symbol;
             int _timeframe = (int) Period;
             int _index = 0;
             int _averaging_period = (int) parms[2];
             int _shift = 0;
             object[] _parms = { parms[0], parms[1]};
             double _dbl;
             _dbl = this.CalculateIndicator( _iSAR, _symbol, _timeframe, _index, _averaging_period, _shift, _parms ) ;
             return _dbl;
        }


        // [31.07.2012] Adds a new iSAR function - SAR indicator with an additional parameter, without symbol and timeframe

        private object  __iSARExt ( object [] parms )
        {
             // averaging_period sits in the middle at parms[2], so the extras array skips that
             // slot and takes parms[0], parms[1] and parms[3]. The call goes to the same indicator
             // name as __iSAR with one more extra.
             string _iSAR = "iSAR";
             string _symbol = Symbol;
             int _timeframe = (int) Period;
             int _index = 0;
             int _averaging_period = (int) parms[2];
             int _shift = 0;
             object[] _parms = { parms[0], parms[1], parms[3]};
             double _dbl;
             _dbl = this.CalculateIndicator( _iSAR, _symbol, _timeframe, _index, _averaging_period, _shift, _parms ) ;
             return _dbl;
        }

        /// <summary>
        /// Returns a bar position as a boxed int, not a double. It fetches the CashItem keyed by
        /// the symbol string in parms[0] and the int in parms[1] through Parent.Parent's indexer,
        /// with Parent's IsCustom flag, then finds the interval holding the long in parms[2]. The
        /// bool in parms[3] chooses between an exact match only and the nearest filled bar.
        /// </summary>
        private object  __iTime(object [] parms)
        {
            CashItem item = Parent.Parent[(string)parms[0], (int) parms[1], Parent.IsCustom];
          // parms[2] must be boxed as long; an int boxed there throws InvalidCastException.
          int idx = item.FindInterval((long)parms[2]);
          if (item.IsEmpty(idx))
          { //если бар на требуемом интервале не обнаружен...
            if ((bool)parms[3]==true) //если требуется только точное совпадение...
              return -1; //возвращаем -1
            // Searches outward one step at a time, checking idx + gap and idx - gap together. The
            // loop stops at the first distance where either side holds a bar, or once gap reaches
            // item.Count.
            int gap=1;
            while (item.IsEmpty(idx + gap) &&
              item.IsEmpty(idx - gap) &&
              (gap < item.Count))
              gap++;
            // When both sides at the stopping distance hold bars, the later one, idx + gap, is
            // chosen. Example: idx 10 with bars at 8 and 13; at gap 1 both 11 and 9 are empty, at
            // gap 2 bar 8 is filled, and since 12 is empty the result is 8.
            return
              item.IsEmpty(idx + gap) ?
              idx - gap :
              idx + gap;
          }
          else
            return idx;
        }

		// [31.08.2012] Adds a new iRVI indicator

        private object  __iRVIExt ( object [] parms )
        {
             // Four inputs: parms[1] is index and parms[2] averaging_period, both boxed ints,
             // while parms[0] and parms[3] are forwarded unconverted as the extras. __iRVI reads
             // the same first three slots but forwards only parms[0].
             string _RVI = "iRVI";
             string _symbol = Symbol;
             int _timeframe = (int) Period;
             int _index = (int) parms[1] ;
             int _averaging_period = (int) parms[2];
             int _shift = 0;
             object[] _parms = { parms[0], parms[3] };
             double _dbl;
             _dbl = this.CalculateIndicator( _RVI, _symbol, _timeframe, _index, _averaging_period, _shift, _parms ) ;
             return _dbl;
        }

		/// <summary>
		/// Three inputs: parms[0] forwarded unchanged as the only extra, parms[1] index and
		/// parms[2] averaging_period, the last two as boxed ints.
		/// </summary>
		private object  __iRVI ( object [] parms )
        {
             string _RVI = "iRVI";
             string _symbol = Symbol;
             int _timeframe = (int) Period;
             int _index = (int) parms[1] ;
             int _averaging_period = (int) parms[2];
             int _shift = 0;
             object[] _parms = { parms[0] };
             double _dbl;
             _dbl = this.CalculateIndicator( _RVI, _symbol, _timeframe, _index, _averaging_period, _shift, _parms ) ;
             return _dbl;
        }

        /// <summary>
        /// Seven inputs: parms[3] and parms[4] give index and averaging_period, and the extras
        /// array gathers the other five in the order parms[0], parms[1], parms[2], parms[5],
        /// parms[6]. The two added inputs therefore follow the three that __iRSIEx also forwards.
        /// </summary>
        private object  __iRSIExExt ( object [] parms )
        {
             string _iRSIEx = "iRSIEx";
             string _symbol = Symbol;
             int _timeframe = (int) Period;
             int _index = (int) parms[3];
             int _averaging_period = (int) parms[4];
             int _shift = 0;
             object[] _parms = { parms[0], parms[1], parms[2], parms[5], parms[6] };
             double _dbl;
             _dbl = this.CalculateIndicator( _iRSIEx, _symbol, _timeframe, _index, _averaging_period, _shift, _parms ) ;
             return _dbl;
        }

        /// <summary>
        /// Five inputs: three extras forwarded unchanged, index in parms[3] and averaging_period in
        /// parms[4].
        /// </summary>
        private object  __iRSIEx ( object [] parms )
        {
             string _iRSIEx = "iRSIEx";
             string _symbol = Symbol;
             int _timeframe = (int) Period;
             int _index = (int) parms[3];
             int _averaging_period = (int) parms[4];
             int _shift = 0;
             object[] _parms = { parms[0], parms[1], parms[2]};
             double _dbl;
             _dbl = this.CalculateIndicator( _iRSIEx, _symbol, _timeframe, _index, _averaging_period, _shift, _parms ) ;
             return _dbl;
        }
        /// <summary>
        /// averaging_period comes from parms[1], so the extras array is parms[0] followed by
        /// parms[2]; index stays 0.
        /// </summary>
        private object  __iRSIExt ( object [] parms )
        {
             string _iRSI = "iRSI";
             string _symbol = Symbol;
             int _timeframe = (int) Period;
             int _index = 0;
             int _averaging_period = (int) parms[1];
             int _shift = 0;
             object[] _parms = { parms[0], parms[2]};
             double _dbl;
             _dbl = this.CalculateIndicator( _iRSI, _symbol, _timeframe, _index, _averaging_period, _shift, _parms ) ;
             return _dbl;
        }
        /// <summary>
        /// parms[0] is forwarded as the only extra and parms[1] unboxed as int for
        /// averaging_period.
        /// </summary>
        private object  __iRSI ( object [] parms )
        {
             string _iRSI = "iRSI";
             string _symbol = Symbol;
             int _timeframe = (int) Period;
             int _index = 0;
             int _averaging_period = (int) parms[1];
             int _shift = 0;
             object[] _parms = { parms[0] };
             double _dbl;
             _dbl = this.CalculateIndicator( _iRSI, _symbol, _timeframe, _index, _averaging_period, _shift, _parms ) ;
             return _dbl;
        }

        /// <summary>
        /// Five inputs: four extras forwarded as boxed and averaging_period in parms[4] as an int;
        /// index is fixed at 0.
        /// </summary>
        private object  __iOsMA ( object [] parms )
        {
             string _iOsMA = "iOsMA";
             string _symbol = Symbol;
             int _timeframe = (int) Period;
             int _index = 0;
             int _averaging_period = (int) parms[4];
             int _shift = 0;
             object[] _parms = { parms[0], parms[1], parms[2], parms[3] };
             double _dbl;
             _dbl = this.CalculateIndicator( _iOsMA, _symbol, _timeframe, _index, _averaging_period, _shift, _parms ) ;
             return _dbl;
        }

        /// <summary>
        /// parms[0] is forwarded as the only extra and parms[1] unboxed as int for
        /// averaging_period.
        /// </summary>
        private object  __iOBV ( object [] parms )
        {
             string _iOBV = "iOBV";
             string _symbol = Symbol;
             int _timeframe = (int) Period;
             int _index = 0;
             int _averaging_period = (int) parms[1];
             int _shift = 0;
             object[] _parms = { parms[0] };
             double _dbl;
             _dbl = this.CalculateIndicator( _iOBV, _symbol, _timeframe, _index, _averaging_period, _shift, _parms ) ;
             return _dbl;
        }
        #region added parms for iMom and iMomEx
        /// <summary>
        /// Uses the same slots as __iMomEx but skips the double-to-int step: parms[2] must be a
        /// boxed int, and parms[0] and parms[1] reach CalculateIndicator as the objects the caller
        /// supplied. A caller holding ints can use this instead of boxing doubles first.
        /// </summary>
        private object __iMomExRaw(object[] parms)
        {
            string _iMomEx = "iMomEx";
            string _symbol = Symbol;
            int _timeframe = (int)Period;
            int _index = 0;
            int _averaging_period = (int)parms[2];
            int _shift = 0;
            object[] _parms = { parms[0], parms[1] };
            double _dbl = this.CalculateIndicator(_iMomEx, _symbol, _timeframe, _index, _averaging_period, _shift, _parms);
            return _dbl;
        }
        /// <summary>
        /// Counterpart of __iMom without conversion: parms[0] is forwarded unchanged and parms[1]
        /// is unboxed as int for averaging_period.
        /// </summary>
        private object __iMomRaw(object[] parms)
        {
            string _iMom = "iMom";
            string _symbol = Symbol;
            int _timeframe = (int)Period;
            int _index = 0;
            int _averaging_period = (int)parms[1];
            int _shift = 0;
            object[] _parms = { parms[0] };
            double _dbl = this.CalculateIndicator(_iMom, _symbol, _timeframe, _index, _averaging_period, _shift, _parms);
            return _dbl;
        }
        #endregion
    }
}
