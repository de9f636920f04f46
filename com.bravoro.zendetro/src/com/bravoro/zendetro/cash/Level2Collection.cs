namespace com.bravoro.zendetro.cash
{
	using System;
	using System.Collections;
	using System.Windows.Forms;
	using System.Diagnostics.CodeAnalysis;
	/// <summary>
	/// Level2Collection.
	/// </summary>
	public class Level2Collection
	{
		/// <summary>
		/// CurrentLLevel2Type.
		/// </summary>
		private Level2Type type;
		/// <summary>
		/// Current First LLevel2Item.
		/// </summary>
		private Level2Item first;
		/// <summary>
		/// Current Last LLevel2Item.
		/// </summary>
		private Level2Item last;
		/// <summary>
		/// Count of LLEvel2Item.
		/// </summary>
		private int count;
		/// <summary>
		/// true if SynchronizeObjec.
		/// </summary>
		private bool isSynchronized;
		/// <summary>
		/// Current LLevel2Item.
		/// </summary>
		private Level2Item current;
		/// <summary>
		/// PriceIncrement.
		/// </summary>
		private float priceIncrement = 0.01f;
		/// <summary>
		/// Synchronized object.
		/// </summary>
		private object syncObject = new Object();
		/// <summary>
		/// LLevel2Collection construct.
		/// </summary>
		/// <param name="l2Type">LLevel2Type.</param>
		public Level2Collection(Level2Type l2Type)
		{
			// The collection starts empty; the side set here fixes the sort direction used by
			// every later insert.
			type = l2Type;
		}
		/// <summary>
		/// Synchronized LLevel2Collection.
		/// </summary>
		/// <param name="l2Type">LLevel2Type.</param>
		/// <returns>LLevel2Collection.</returns>
		public static Level2Collection Synchronized(Level2Type l2Type)
		{
			// Only instances built here take the lock in Clear and Add; the cursor methods never
			// lock.
			Level2Collection coll = new Level2Collection(l2Type);
			coll.isSynchronized = true;
			return coll;
		}
		/// <summary>
		/// SynchronizeObject.
		/// </summary>
		public object Synchronizer
		{
			get
			{
				return syncObject;
			}
		}
		/// <summary>
		/// Is Synchronized.
		/// </summary>
		public bool IsSynchronized
		{
			get
			{
				return isSynchronized;
			}
		}
		/// <summary>
		/// Current LLevel2Type.
		/// </summary>
		public Level2Type Level2Type
		{
			get
			{
				return type;
			}
		}
		/// <summary>
		/// First LLevel2Item.
		/// </summary>
		public Level2Item Fisrt
		{
			get
			{
				return first;
			}
		}
		/// <summary>
		/// Last LLevel2Item.
		/// </summary>
		public Level2Item Last
		{
			get
			{
				return last;
			}
		}

		#region IEnumerator members.
		/// <summary>
		/// Needle current element.
		/// </summary>
		public void Reset()
		{
			current = first;
		}
		/// <summary>
		/// Needle to list end.
		/// </summary>
		public void ResetToLast()
		{
			// Walks from the head, so the cost grows with the list length rather than reading the
			// cached last item.
			current = first;
			if(current != null)
			{
				while(current.Next != null)
				{
					current = current.Next;
				}
			}
		}
		/// <summary>
		/// Current LLevel2Item.
		/// </summary>
		public Level2Item Current
		{
			get
			{
				// Returns null when the cursor has run past the end or the list is empty.
				if(current == null)return null;
				return current;
			}
		}

		/// <summary>
		/// Needle point forword.
		/// </summary>
		public void MoveNext()
		{
			if(current == null)return;
			current = current.Next;
		}
		/// <summary>
		/// If exist next.
		/// </summary>
		/// <returns>if exist next.</returns>
		public bool HasNext()
		{
			if(current == null)return false;
			if(current.Next == null)return false;
			return true;
		}
		/// <summary>
		/// If exist previous LLevel2Item.
		/// </summary>
		/// <returns>if exsit previous LLevel2Item.</returns>
		public bool HasPrevious()
		{
			if(current == null)return false;
			if(current.Previous == null)return false;
			return true;
		}
		/// <summary>
		/// Needle point backword.
		/// </summary>
		public void MovePrevious()
		{
			if(current == null || current.Previous == null)return;
			current = current.Previous;
		}
		#endregion

		#region Synchronized.
		/// <summary>
		/// Level2Collection with clear.
		/// </summary>
		public void Clear()
		{
			if(isSynchronized)
			{
				lock(syncObject)
				{
					ClearExcute();
				}
			}
			else
			{
				ClearExcute();
			}
		}
		/// <summary>
		/// Add message to collection.
		/// </summary>
		/// <param name="quoteMsg">LLevel2Item.</param>
		public void Add(com.bravoro.zendetro.message.Quote2Message quoteMsg)
		{
			if(isSynchronized)
			{
				lock(syncObject)
				{
					AddMsgDeleteByQuoteExcute(quoteMsg);
				}
			}
			else
			{
				AddMsgDeleteByQuoteExcute(quoteMsg);
			}
		}
		/// <summary>
		/// Get All LLevel2Item to array.
		/// </summary>
		/// <param name="items">Out to items array.</param>
		/// <returns>The quote when price > previous Bid price.</returns>
		private bool GetAllItems(ref ArrayList items)
		{
			// Only the bid side is scanned; for asks the list is left untouched and false is
			// returned.
			if (type == Level2Type.Bids)
			{
				items.Clear();
				Level2Item item = first;
				// set init max.
				float prevPrice = 1e6f;

				while(item != null)
				{
					items.Add(item.Quote);
					// Stops at the first price that rises, with that quote already added; true
					// means the bid side is not in descending order.
					if (item.Quote.Price > prevPrice)
					{
						return true;
					}
					else
					{
						prevPrice = item.Quote.Price;
					}
					item = item.Next;
				}
			}
			return false;
		}

		#endregion

		#region private function.
		/// <summary>
		/// AddMsgDeleteByQuoteExcute.
		/// </summary>
		/// <param name="quoteMsg">LLevel2Item.</param>
		private void AddMsgDeleteByQuoteExcute(com.bravoro.zendetro.message.Quote2Message quoteMsg)
		{
			// A quote with zero size or a price below one price increment acts as a removal of
			// that market maker.
			bool isRemove = true;
			if(quoteMsg.Size > 0)
			{
				if( quoteMsg.Price >= priceIncrement)
				{
					isRemove = false;
				}
			}
			// Each market maker holds at most one entry, so any earlier quote is removed before
			// the new one is placed.
			DeleteByMMID(quoteMsg.MMID);
			if(isRemove == false)
			{
				// A clone is stored so later changes to the incoming message do not move an item
				// already in the list.
				AddExcute((com.bravoro.zendetro.message.Quote2Message)quoteMsg.GetClone());
			}
		}
		/// <summary>
		/// Clear excute.
		/// </summary>
		private void ClearExcute()
		{
			// Items are only unlinked from the head and tail; their own links and depths are left
			// as they were.
			first = null;
			last = null;
			count = 0;
		}
		/// <summary>
		/// Contains argument Level2Item.
		/// </summary>
		/// <param name="mmid">Mrket Maker.</param>
		/// <returns>if exist argument Level2Item.</returns>
		private bool ContainsExcute(String mmid)
		{
			for(Level2Item target = first; target != null; target = target.Next)
			{
				// Market maker IDs are compared by string value, so different instances with the
				// same text match.
				if(target.Quote.MMID == mmid)return true;
			}
			return false;
		}
		/// <summary>
		/// Delete by mmid.
		/// </summary>
		/// <param name="mmid">Market Maker ID</param>
		private void DeleteByMMID(String mmid)
		{
			for(Level2Item target = first; target != null; target = target.Next)
			{
				if(target.Quote.MMID == mmid)
				{
					// Depths are recomputed from the neighbour that now precedes the gap, since
					// every later level may shift.
					if(target == first)
					{
						first = target.Next;
						if(first != null)
						{
							first.Previous = null;
							first.SetDepth();
						}
					}
					else
					{
						target.Previous.Next = target.Next;
						if(target.Next != null)
						{
							target.Next.Previous = target.Previous;
						}
						target.Previous.SetDepth();
					}
					if(target == last)
					{
						// When the removed item was also first, Previous is null here, so last
						// becomes null along with first.
						last = target.Previous;
					}
					count--;
					return;
				}
			}
		}
		/// <summary>
		/// Add to argument quote.
		/// </summary>
		/// <param name="quoteMsg">Argument quote.</param>
		private void AddExcute(com.bravoro.zendetro.message.Quote2Message quoteMsg)
		{
			// Counted before linking; every path below does link the item, so the count stays
			// correct.
			count++;
			if(first == null)
			{
				first = new Level2Item(quoteMsg);
				last = first;
				return;
			}
			Level2Item target = first;
			switch (type)
			{
				case Level2Type.Bids:
					// Bids run high to low; a new quote is placed ahead of existing quotes at the
					// same price, so the newest is first at that level.
					while(quoteMsg.Price < target.Quote.Price && target.Next != null)
					{
						target = target.Next;
					}
					if(target.Next == null && quoteMsg.Price < target.Quote.Price)
					{
						target.Next = new Level2Item(quoteMsg);
						target.Next.Previous = target;
						last = target.Next;
						target.SetDepth();
					}
					else
					{
						Level2Item insert = new Level2Item(quoteMsg);
						if(target.Previous != null)
						{
							target.Previous.Next = insert;
						}
						insert.Previous = target.Previous;
						target.Previous = insert;
						insert.Next = target;
						if(insert.Previous == null)
						{
							first = insert;
						}
						insert.SetDepth();
					}
					break;
				case Level2Type.Asks:
					// Asks run low to high, with the same newest-first rule for equal prices.
					while(quoteMsg.Price > target.Quote.Price && target.Next != null)
					{
						target = target.Next;
					}
					if(target.Next == null && quoteMsg.Price > target.Quote.Price)
					{
						target.Next = new Level2Item(quoteMsg);
						target.Next.Previous = target;
						last = target.Next;
						target.SetDepth();
					}
					else
					{
						Level2Item insert = new Level2Item(quoteMsg);
						if(target.Previous != null)
						{
							target.Previous.Next = insert;
						}
						insert.Previous = target.Previous;
						target.Previous = insert;
						insert.Next = target;
						if(insert.Previous == null)
						{
							first = insert;
						}
						insert.SetDepth();
					}
					break;
			}
		}
		#endregion

		/// <summary>
		/// Get by quantity. VWAP.
		/// </summary>
		/// <param name="quantity">Quantity.</param>
		/// <returns>VWAP.</returns>
		[SuppressMessage( "Microsoft.Performance", "CA1804:RemoveUnusedLocals", MessageId = "Level2Size" )]
		public float GetVWAPByQuantity(double quantity)
		{
			// Returns 0 for an empty side or a quantity that is zero or negative.
			if(this.Count == 0 || quantity <= Single.Epsilon)return 0f;

			double remain = quantity;
			float sumPrice = 0.0f;
			for(Level2Item target = first; target != null && remain > 0 ; target = target.Next)
			{
				int level2Size = target.Quote.Size;
				
				// Takes whole levels while more is needed than the level holds; the last level
				// used is taken only in part.
				if(remain - level2Size > 0)
				{
					sumPrice = sumPrice + (level2Size * target.Quote.Price);
					remain = remain - level2Size;
				}
				else
				{
					sumPrice = sumPrice + (float)(remain * target.Quote.Price);
					remain = 0;
				}
			}
			// When demand exceeds the whole book, the rest is priced at the last level. Example:
			// asks 100 at 10 and 100 at 11, quantity 300 gives (1000 + 1100 + 100 x 11) / 300 =
			// 10.67.
			if(remain != 0)
			{
				sumPrice = sumPrice + (float)(remain * last.Quote.Price);
			}
			float vwap = (float)(sumPrice / quantity);
			return vwap;
		}
		/// <summary>
		/// Current quote price increment.
		/// </summary>
		public float PriceInc
		{
			get {return priceIncrement; }
			set { priceIncrement = value; }
		}
		/// <summary>
		/// Count of items.
		/// </summary>
		public int Count
		{
			get { return count;}
		}
	}

}
