using System;
using com.bravoro.zendetro.cash;
using com.bravoro.zendetro.commons;
using com.bravoro.zendetro.commons.connection;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.util;


namespace com.bravoro.zendetro.cache
{
    /// <summary>
    /// Per-instrument-type order quantity and price-step settings; Qty is clamped to the min/max
    /// range and cut down to a multiple of LotStep.
    /// </summary>
    public class InstrumentTypeSettings
    {
        public InstrumentTypeSettings(String name, Int32 Qty, Int32 QtyInc)
        {
            Name = name;
            // Qty passes through its clamping setter while limits still have their defaults of 1
            // and 100000.
            this.Qty = (decimal)Qty;

            this.QtyInc = (decimal)QtyInc;
            // Derived from the default PriceIncKoef of 1, giving 2 and 10; a later change to
            // PriceIncKoef does not update these.
            PriceIncCtrl = PriceIncKoef * 2;
            PriceIncAlt = PriceIncKoef * 10;
            // Uses the raw int argument, not the clamped Qty: Qty 5 gives QtyWarn 500 even if Qty
            // had been cut.
            QtyWarn = Qty * 100;
            QtyShow = Qty;
            TrailOffset = 1;
            TTOUpperOffset = 1;
            TTOLowerOffset = 1;
        }
        private decimal _priceIncKoef = 1;
        private decimal _priceIncCtrl = 1;
        private decimal _priceIncAlt = 1;
        private decimal _Qty;
        private double _QtyShow;
        private decimal _QtyInc;
        private decimal _QtyWarn;
        private int m_TrailOffset = 1;
        private int m_TTOUpperOffset = 1;
        private int m_TTOLowerOffset = 1;
        private int m_PriceVsSpeed = 5;
        private String m_Name = "";
        private  bool m_UseSpecifyQTYInc = true;
        private decimal m_LotStep = 1; //for this kind of instruments a step in amount is LotStep multiplied by Size
        private decimal m_MinimalAmount = 1;
        private decimal m_MaximalAmount = 100000;

        public bool AllowTTOParam = true;
        public bool AllowQtyShowParam = true;

        /// <summary>
        /// This variable is used in Edit Instruments dialog to show number of deliamal
        /// places and represents, in fact, step length. Quote widget, for example, shows price with numbers of decimal places depending
        /// on this parameter. User can't enter a value with number of deciamal places more than this parameter says.
        /// </summary>
        public decimal PriceIncKoef
        {
            get { return _priceIncKoef; }
            set { _priceIncKoef = value; }
        }

        public decimal PriceIncCtrl
        {
            get { return _priceIncCtrl; }
            set { _priceIncCtrl = value; }
        }

        public decimal PriceIncAlt
        {
            get { return _priceIncAlt; }
            set { _priceIncAlt = value; }
        }

        public decimal Qty
        {
            get { return _Qty; }
            set
            {
                _Qty = value;
                if (_Qty > m_MaximalAmount)
                    _Qty = m_MaximalAmount;
                else if (_Qty < m_MinimalAmount)
                    _Qty = m_MinimalAmount;
                // Rounds down, and up by one step only if rounding down falls below the minimum.
                // Example: Qty 7.5 with LotStep 2 gives 7.5/2 = 3.75,
                // truncated to 3, so Qty becomes 6. A zero step skips this.
                if (m_LotStep != 0 && _Qty / m_LotStep - (int)(_Qty / m_LotStep) > 0) //correct Qty by multiple of Step
                {
                    _Qty = (int)(_Qty / m_LotStep) * m_LotStep;
                    if (_Qty < m_MinimalAmount)
                        _Qty += m_LotStep;
                }
            }
        }

        public double QtyShow
        {
            get { return _QtyShow; }
            set { _QtyShow = value; }
        }

        public decimal QtyInc
        {
            get { return _QtyInc; }
            set { _QtyInc = value; }

        }

        public decimal QtyWarn
        {
            get { return _QtyWarn; }
            set { _QtyWarn = value; }
        }

        public int TrailOffset
        {
            get { return m_TrailOffset; }
            set { m_TrailOffset = value; }
        }

        public int TTOUpperOffset
        {
            get { return m_TTOUpperOffset; }
            set { m_TTOUpperOffset = value; }
        }

        public int TTOLowerOffset
        {
            get { return m_TTOLowerOffset; }
            set { m_TTOLowerOffset = value; }
        }

        public int PriceVsSpeed
        {
            get { return m_PriceVsSpeed; }
            set { m_PriceVsSpeed = value; }
        }

        public String Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }
        
        public bool UseSpecifyQTYInc
        {
            get { return this.m_UseSpecifyQTYInc; }
            set { this.m_UseSpecifyQTYInc = value; }
        }

        /// <summary>
        /// a step in amount is LotStep multiplied by Size
        /// </summary>
        public decimal LotStep
        {
            get
            {
                return m_LotStep;
            }
            set
            {
                m_LotStep = value;
                // Only an upper cap; zero or negative steps are accepted, and zero turns off Qty
                // rounding.
                if (m_LotStep > m_MaximalAmount)
                    m_LotStep = m_MaximalAmount;
            }
        }

        /// <summary>
        /// Minimal allowed amount for order
        /// </summary>
        public decimal MinimalAmount
        {
            get
            {
                return m_MinimalAmount;
            }
            set { m_MinimalAmount = value; }
        }


        /// <summary>
        /// Maximal allowed amount for order
        /// </summary>
        public decimal MaximalAmount
        {
            get
            {
                return m_MaximalAmount;
            }
            set { m_MaximalAmount = value; }
        }

        /// <summary>
        /// This method takes number of digits after decimal point (aka Amount precision).
        /// </summary>
        /// <returns></returns>
        public int GetAmountPrecision()
        {
            // Decimal point and comma are both handled, so the digit count does not depend on the
            // culture separator. Example: 0.01 gives 2.
            string val = m_LotStep.ToString().Replace(",", ".");
            int pos = val.LastIndexOf(".");
            if (pos < 0) 
                return 0;
            pos = val.Length - pos - 1;
            return pos;
        }

        /// <summary>
        /// Uses the default double formatting, so very small values shown in exponent form give a
        /// wrong count.
        /// </summary>
        public static int GetPrecision(double value)
        {
            string val = value.ToString().Replace(",", ".");
            int pos = val.LastIndexOf(".");
            if (pos < 0) 
                return 0;
            pos = val.Length - pos - 1;
            return pos;
        }

        public int DecimalPlaces
        {
            get
            {
                String _strValue = PriceIncKoef.ToString();
                int _maxDeciamalPosition1 = _strValue.LastIndexOf(".");
                int _maxDeciamalPosition2 = _strValue.LastIndexOf(",");
                int _maxDeciamalPosition = _maxDeciamalPosition1 > _maxDeciamalPosition2 ? _maxDeciamalPosition1 : _maxDeciamalPosition2;
                // Trailing zeros are trimmed only when there is a separator; otherwise the
                // position is -1 and the result is zero. Example: "0.0100" becomes
                // "0.01" and gives 2.
                if (_maxDeciamalPosition > 0)
                {
                    while (_strValue.EndsWith("0"))
                        _strValue = _strValue.Remove(_strValue.Length - 1);
                }
                else if (_maxDeciamalPosition < 0)
                    return 0;
                return (_strValue.Length - _maxDeciamalPosition - 1);
            }
        }

    }
}
