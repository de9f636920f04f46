using System;
using System.Collections;
using com.bravoro.zendetro.message;
using VeldeVo.PT2.Components;

namespace VeldeVo
{
    /// <summary>
    /// One emulated instrument of the quote emulator (TradeProcessor): a random-walk quote
    /// generator that can be moved to a broker's price.
    /// </summary>
    internal class FOPSymbol : Generator
    {
        internal FOPSymbol(string symbol, TradeProcessor parent) : base(symbol, parent)
        {
        }

        /// <summary>
        /// The instrument description of this symbol.
        /// </summary>
        public InstrumentMessage Quote
        {
            get { return Instrument; }
        }

        /// <summary>
        /// Settings offered for a new symbol.
        /// </summary>
        public static ArrayList GetParameters()
        {
            return GetProperties();
        }

        /// <summary>
        /// Moves the walk to the broker's price.
        /// </summary>
        public void SetNewPrice(double newPrice)
        {
            setStartPrice(newPrice);
        }

        /// <summary>
        /// Re-centres the walk's target and bounds on the new price; a ratio above 1 lets the
        /// first target move that many times the volatility.
        /// </summary>
        public void InitOffsetsFromBrokerParam(int ratio)
        {
            target = getStartPrice();
            for (int i = 0; i < ratio; i++)
            {
                nextVolatility();
            }
        }

        /// <summary>
        /// Sets the spread from a price difference, counted in price steps.
        /// </summary>
        public void SetSpread(double spreadValue)
        {
            setSpread((int)Math.Round(spreadValue / getDelta()));
        }

        /// <summary>
        /// Rebuilds the quote at the current price and lets the next poll publish it at once.
        /// </summary>
        public void PrepareItsAndPublishGenerateQuote()
        {
            InitLevel1AndTrade();
            nextTimeUpdate = DateTime.Now.Ticks;
        }
    }
}
