/*
 * Keeps one symbol's bid and ask levels in two Level2Collection instances made through
 * Level2Collection.Synchronized; newQuote sorts each incoming quote for that symbol by its Side,
 * and Clear empties both sides.
 */
using System.Windows.Forms;
using com.bravoro.zendetro;
using com.bravoro.zendetro.message;

namespace com.bravoro.zendetro.cash
{
	/** 
	 * Stores the bid and ask depth of a symbol.
	 */
	public class Level2CashItem : IQuoteListener
	{
		
		//================================
		//  Public functions
		//================================
		/** 
		* Constructor
		*/
		public Level2CashItem( string symbol )
		{
			this.symbol = symbol;
			bids        = Level2Collection.Synchronized( Level2Type.Bids );
			asks        = Level2Collection.Synchronized( Level2Type.Asks );
		}
		
		public string Symbol
		{
			get
			{
				return symbol;
			}
		}
		
		public Level2Collection Bids
		{
			get
			{
				return bids;
			}
		}
		
		public Level2Collection Asks
		{
			get
			{
				return asks;
			}
		}

		public void newQuote( QuoteMessage message )
		{
            // An ordinal, case-sensitive string match; quotes for any other symbol are ignored.
            if (message.Symbol == symbol)
            {
                // A message for this symbol that is not a Quote2Message throws
                // InvalidCastException here.
                Quote2Message quoteMessage = (Quote2Message)message;

                // A Side other than 1 or 2 falls through both branches and the quote is dropped.
                if (quoteMessage.Side == 1)
                {
                    bids.Add(quoteMessage);
                }
                else if (quoteMessage.Side == 2)
                {
                    asks.Add(quoteMessage);
                }
            }
		}
		
		public void Clear()
		{
			bids.Clear();
			asks.Clear();
		}

		private string symbol;
		private Level2Collection bids;
		private Level2Collection asks;
	}
}
