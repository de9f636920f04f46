/*
 * Static helpers that check the time order of interval histories, given as arrays or ArrayLists of
 * BaseInterval, and flip it in place.
 */
using System;
using System.Collections;

namespace com.bravoro.zendetro.cash
{
	public class CashServices
	{
		private CashServices()
		{
		}

		/// <summary>
		/// Return reversed flag(timestamps are decreasing)
		/// </summary>
		public static  bool IsReversed(BaseInterval[] history)
		{
			// Returns true when the first interval's LeftTime is earlier than the last one's,
			// comparing only the two ends. A null history or one with fewer than two entries also
			// gives true.
			if(history != null && history.Length > 1)
			{
				DateTime firstdate = history[0].LeftTime;
				return firstdate.Ticks < (history[history.Length - 1].LeftTime.Ticks);
			}
			return true;
		}
		public static  bool IsReversed(ArrayList history)
		{
			if(history != null && history.Count > 1)
			{
				DateTime firstdate = ((BaseInterval)history[0]).LeftTime;
				return firstdate.Ticks < ((BaseInterval)history[history.Count - 1]).LeftTime.Ticks;
			}
			return true;
		}
		public static void Reverse(BaseInterval[] history)
		{
			if(history != null && history.Length > 1)
			{
				int count = history.Length;
				// Swaps mirrored pairs up to the midpoint. With five items, index 0 swaps with 4
				// and 1 with 3, while index 2 stays.
				for(int i = 0; i < count/2; i++)
				{
					BaseInterval temp = history[count - 1 - i];
					history[count - 1 - i] = history[i];
					history[i] = temp;
				}
			}
		}
		public static void Reverse(ArrayList history)
		{
			if(history != null && history.Count > 1)
			{
				int count = history.Count;
				for(int i = 0; i < count/2; i++)
				{
					object temp = history[count - 1 - i];
					history[count - 1 - i] = history[i];
					history[i] = temp;
				}
			}
		}

	}
}
