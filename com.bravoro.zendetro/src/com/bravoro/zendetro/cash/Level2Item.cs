namespace com.bravoro.zendetro.cash
{
	using System;
	/// <summary>
	/// Level2Item.
	/// </summary>
	public class Level2Item
	{
		/// <summary>
		/// Depth.
		/// </summary>
		private int depth;
		/// <summary>
		/// Quote.
		/// </summary>
		private com.bravoro.zendetro.message.Quote2Message quote;
		/// <summary>
		/// Previous item.
		/// </summary>
		private Level2Item previous;
		/// <summary>
		/// Next item.
		/// </summary>
		private Level2Item next;
		/// <summary>
		/// Depth.
		/// </summary>
		public int Depth
		{
			get{return depth;}
			set{depth = value;}
		}
		/// <summary>
		/// Set depth.
		/// </summary>
		public void SetDepth()
		{
			// The head always has depth 0; depth counts distinct price levels and is capped at 4.
			if(previous == null)
			{
				depth = 0;
			}
			else
			{
				// Items at the same price as the one before share its depth.
				if(Math.Abs(previous.quote.Price - quote.Price) < 1e-10)
					depth = previous.depth;
				else
					depth = previous.Depth < 4 ? previous.Depth + 1 : 4;
			}
			float price = Quote.Price;
			int runDepth = this.Depth;
			// Pushes the new depth down the list until five distinct levels have been passed;
			// items beyond that keep their old depth.
			for(Level2Item target = next; target != null && runDepth < 5 ; target = target.Next)
			{
				if(Math.Abs(target.Quote.Price - price) > 1e-9)
				{
					price = target.Quote.Price;
					runDepth++;
				}
			
				// Clamps to 4 so that every item from the fifth distinct price on shows as the
				// same level.
				target.depth = (runDepth < 5) ? runDepth : 4;				
			}
		}
		/// <summary>
		/// Quote.
		/// </summary>
		public com.bravoro.zendetro.message.Quote2Message Quote
		{
			get {return quote;}
			set{quote = value;}
		}
		/// <summary>
		/// Previous items.
		/// </summary>
		public Level2Item Previous
		{
			get{return previous;}
			set{previous = value;}
		}
		/// <summary>
		/// Next item.
		/// </summary>
		public Level2Item Next
		{
			get{return next;}
			set{next = value;}
		}
		/// <summary>
		/// Construct Level2Item.
		/// </summary>
		/// <param name="qMsg">Quote Item.</param>
		public Level2Item(com.bravoro.zendetro.message.Quote2Message qMsg)
		{
			quote = qMsg;
		}

		private int aggregatedVolume;
		
		public int AggregatedVolume
		{
			get {return aggregatedVolume;}
			set{aggregatedVolume = value;}
		}
		
		private float vwapPrice;
		
		public float VWAPrice
		{
			get {return vwapPrice;}
			set{vwapPrice = value;}
		}
	}

}
