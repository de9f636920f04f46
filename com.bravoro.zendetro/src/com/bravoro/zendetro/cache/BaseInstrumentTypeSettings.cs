/*
 * Holds per-instrument-type lot limits, price increments, display precision and a history setting.
 * The base constructor sets the lot defaults, and each chained constructor adds its own values on
 * top. The priceInc constructor derives the two alternate increments and the precision from one
 * increment, and the full constructor then overrides precision and lot size. SetMainParams snaps
 * the minimum and maximum lots to the lot step before storing them. Clone builds a fresh instance
 * for the same type and copies every setting through CopyTo.
 */
using System;
using System.Collections.Generic;

namespace com.bravoro.zendetro.cache
{
	public class BaseInstrumentTypeSettings : ICloneable
	{
		//auto fields
		private BaseInstrumentType _bit;

		//lot
		private int _lotSize;
		private decimal _defaultLotsCount;
		private decimal _minimalLot;
		private decimal _maximalLot;
		private decimal _lotStep;
		private double _lotWarning;

		//history params
		private int _historyType;

		private int _precision;
		//inc params
		private double _priceInc;
		private double _priceIncAlt;
		private double _priceIncCtrl;

		//auto properties
		public BaseInstrumentType BaseInstrumentType
		{
			get { return _bit; }
		}

		public BaseInstrumentTypeSettings(BaseInstrumentType type)
		{
			this._bit = type;
			//lot
			this._lotSize = 1;
			this._minimalLot = 1;
			this._lotWarning = 100000;
			// The maximal lot defaults to ten times the warning threshold: 100000 * 10 = 1000000.
			this._maximalLot = (decimal)(this._lotWarning) * 10;
			this._lotStep = 1;
			this._defaultLotsCount = 1;

			//history
			this._historyType = 0;
		}

		/// <summary>
		/// Chains to the base constructor for the lot defaults. The Ctrl increment is twice the
		/// base increment and the Alt increment ten times it, so 0.01 gives 0.02 and 0.1.
		/// </summary>
		public BaseInstrumentTypeSettings(BaseInstrumentType type, double priceInc)
            :this(type)
		{
			_priceInc = priceInc;
			_priceIncCtrl = _priceInc * 2;
			_priceIncAlt = _priceInc * 10;

			_precision = BaseInstrumentTypeSettings.GetPrecision(priceInc);
		}

		/// <summary>
		/// The priceInc constructor runs first, so the explicit precision replaces the one derived
		/// from priceInc.
		/// </summary>
		public BaseInstrumentTypeSettings(BaseInstrumentType type, double priceInc, int precision, int lotSize)
			: this(type, priceInc)
		{
			_precision = precision;
			_lotSize = lotSize;
		}

		/// <summary>
		/// For an increment below 1, counts decimal places by formatting with at most ten
		/// fractional digits, trimming zeros and subtracting the two characters before the digits;
		/// 0.25 formats as "0.25", which gives 2. Increments of 1 or more return 0. Zero, or
		/// anything that formats as "0", trims to an empty string and returns -2.
		/// </summary>
		public static int GetPrecision(double priceInc)
		{
			if (priceInc < 1)
			{
				string letPriceInc = priceInc.ToString("0.##########").TrimEnd(new char[] { '0' });
				return letPriceInc.Length - 2;
			}
			else
			{
				return 0;
			}
		}
		public int LotSize
		{
			get
			{
				return this._lotSize;
			}
			set
			{
				this._lotSize = value;
			}
		}

		public decimal DefaultLotsCount
		{
			get { return _defaultLotsCount; }
			set { _defaultLotsCount = value; }
		}

		public decimal MinimalLot
		{
			get
			{
				return this._minimalLot;
			}
			set
			{
				this._minimalLot = value;
			}
		}

        /// <summary>
        /// An argument of -1 leaves that setting unchanged. With a step given, min rounds up to a
        /// multiple of the step and is never below it: min 2.5 with step 1 gives 3, and min 0.3
        /// gives 1. Max rounds down and is also never below the step: max 7.9 with step 2 gives 6.
        /// Snapping uses the lotStep argument, not the stored step, so if lotStep is -1 then min
        /// and max are stored unchanged. A zero step throws DivideByZeroException whenever a
        /// division branch is reached.
        /// </summary>
        public void SetMainParams(decimal min, decimal max, decimal lotStep)        
        {
            if (min != -1 && lotStep != -1)
            {
                if (min < lotStep)
                {
                    min = lotStep;
                }
                else
                {
                    min = Math.Ceiling(min / lotStep) * lotStep;
                }
            }
            if (max != -1 && lotStep != -1)
            {
                if (max <= lotStep)
                {
                    max = lotStep;
                }
                else
                {
                    max = Math.Truncate(max / lotStep) * lotStep;
                }
            }
            if (min != -1)
            {
                this._minimalLot = min;
            }
            if (max != -1)
            {
                this._maximalLot = max;
            }
            if (lotStep != -1)
            {
                this._lotStep = lotStep;
            }
        }

		public decimal MaximalLot
		{
			get
			{
				return this._maximalLot;
			}
			set
			{
				this._maximalLot = value;
			}
		}

		public decimal LotStep
		{
			get
			{
				return this._lotStep;
			}
			set
			{
				this._lotStep = value;
			}
		}

		public double LotWarning
		{
			get
			{
				return this._lotWarning;
			}
			set
			{
				this._lotWarning = value;
			}
		}

		public int HistoryType
		{
			get
			{
				return this._historyType;
			}
			set
			{
				this._historyType = value;
			}
		}
		public int Precision
		{
			get { return _precision; }
			set
			{
				_precision = value;
			}
		}

		public double PriceInc
		{
			get
			{
				return _priceInc;
			}
			set
			{
				_priceInc = value;
			}
		}

		public double PriceIncAlt
		{
			get { return _priceIncAlt; }
			set { _priceIncAlt = value; }
		}

		public double PriceIncCtrl
		{
			get { return _priceIncCtrl; }
			set { _priceIncCtrl = value; }
		}

		/// <summary>
		/// Starts from the constructor defaults for the same type, then CopyTo overwrites every
		/// settable value, so the clone shares only the BaseInstrumentType reference.
		/// </summary>
		public object Clone()
		{
			BaseInstrumentTypeSettings clone = new BaseInstrumentTypeSettings(this._bit);
			this.CopyTo(clone);
			return clone;
		}

		/// <summary>
		/// Copies through the public setters. The target keeps its own BaseInstrumentType, which
		/// has no setter.
		/// </summary>
		public void CopyTo(BaseInstrumentTypeSettings sett)
		{
			sett.LotSize = this.LotSize;
			sett.DefaultLotsCount = this.DefaultLotsCount;
			sett.MaximalLot = this.MaximalLot;
			sett.MinimalLot = this.MinimalLot;
			sett.LotStep = this.LotStep;
			sett.LotWarning = this.LotWarning;
			sett.HistoryType = this.HistoryType;
			sett.Precision = this.Precision;
			sett.PriceInc = this.PriceInc;
			sett.PriceIncAlt = this.PriceIncAlt;
			sett.PriceIncCtrl = this.PriceIncCtrl;
		}
	}
}
