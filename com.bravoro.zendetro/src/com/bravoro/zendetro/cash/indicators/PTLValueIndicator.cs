using System;
using System.Collections;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.cash.indicators
{
    /// <summary>
    /// This indicator draw a horizontal line with a distinguish value.
    /// </summary>
    public class PTLValueIndicator : PTLIndicator
    {
        //================================
        //  Public functions
        //================================
        /// <summary>
        /// Constructor
        /// </summary>
        public PTLValueIndicator()
        {
            LinesCount = 1;
            value = 0;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public PTLValueIndicator(double value)
            : this()
        {
            this.value = value;
        }

        /// <summary>
        /// This function returns the Line Names
        /// </summary>
        public override string[] LineNames
        {
            get
            {
                string[] ret = {"Value" };

                return ret;
            }
        }

        public override int LinesCount
        {
            get
            {
                return 1;
            }
            set
            {
                // The line count is fixed at one whatever value is assigned.
                base.LinesCount = 1;
            }
        }

        public double Value
        {
            get
            {
                return this.value;
            }
            set
            {
                this.value = value;
                // Changing the value rebuilds the whole history so every bar shows the new level.
                Refresh();
            }
        }

        /** 
        * Returns true if this indicator has an internal function with
        * @param funcName = name of invokated procedure.
        */
        public override bool IsInvokatible(string funcName)
        {
            return funcName == "OnQuote";
        }

        /** 
        * This function will be called from a second thread when a quote arrive
        * @param callBound, if seter to true allows callback subscribed indicators.
        */
        public override void OnQuote(bool callBound)
        {
            // Only the newest bar is written; older bars keep their value from the last refresh.
            int lastIndex = Data[0].Length - 1;
            Data[0][lastIndex] = value;
        }

        /// <summary>
        /// This function returns the indicator name.
        /// used in indexer property.
        /// </summary>
        public override String Name
        {
            get
            {
                return "$$ValueIndicator$$";
            }
            set
            { 
            }
        }

        public override void callBack(ArrayList properties)
        {
            // The property key has a trailing space and must match the one used in Properties
            // exactly.
            value = (double)DynProperty.getPropValue(properties, "Value ");
        }

        /** 
        * Returns a properties Line
        */
        public override ArrayList Properties
        {
            get
            {
                ArrayList arr = new ArrayList();

                // Same key as read back in callBack, trailing space included.
                DynProperty linesSegments = new DynProperty("Value ", value, DynProperty.DOUBLE, "appearance");
                arr.Add(linesSegments);

                return arr;
            }
        }

        //================================
        //  Attributes
        //================================
        private double value;
    }
}
