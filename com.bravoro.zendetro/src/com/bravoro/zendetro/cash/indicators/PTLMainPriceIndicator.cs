/*
 * Supplies a one-line price indicator. On each quote it copies the last value of the parent's
 * series at index 2 into the last slot of its own line. It declares OnQuote as its only invokable
 * function, exposes an empty property list and ignores property callbacks.
 */
using com.bravoro.zendetro.cash;
using System.Collections;

namespace com.bravoro.zendetro.cash.indicators
{
    public class PTLMainPriceIndicator : PTLIndicator
    {
        public PTLMainPriceIndicator()
        {
            LinesCount = 1;
        }

        override public string[] LineNames { get { return new string[] { "Price" }; } }
        /// <summary>
        /// LinesCount is fixed at one, and the setter ignores the value it is given.
        /// </summary>
        override public int LinesCount { get { return 1; } set { base.LinesCount = 1; } }
        public override bool IsInvokatible(string funcName)
        {
            return funcName == "OnQuote";
        }

        public override void OnQuote(bool callBound)
        {
            IDoubleMatrix o = Parent;
            if (o != null)
            {
                int jj = o[2].Length;
                // Nothing is copied while the parent's series is empty. The indicator's own line
                // must already have at least one slot.
                if (jj > 0)
                {
                    int ii = Data[0].Length;
                    Data[0][ii - 1] = o[2][jj - 1];
                }
            }
        }

        override public string Name { get { return "$$MainPriceIndicator$$"; } set { } }
        override public void callBack(ArrayList properties)
        {
            return;
        }
        override public ArrayList Properties
        {
            get
            {
                return new ArrayList();
            }
        }
    }
}
