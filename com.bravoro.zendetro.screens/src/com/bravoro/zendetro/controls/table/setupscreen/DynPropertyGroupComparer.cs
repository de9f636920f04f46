/*
 * Orders DynProperty objects for a setup screen. They are sorted by a fixed rank of group names,
 * then by ordinal group name, then by SortIndex, then by a rank of Type values, and last by Name.
 * A null or non-DynProperty argument compares as equal to anything.
 */
using System;
using System.Collections;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.controls.table.setupscreen {  
  public class DynPropertyGroupComparer : IComparer  {                 
    public int Compare(Object x, Object y ) {              
  		DynProperty p1 = x as DynProperty;
  		DynProperty p2 = y as DynProperty;                 
			if (p1 == null || p2 == null) return 0;

			// Rank differences decide first. For example, "General" (0) against "Chart" (15) gives
			// -15, so General comes first.
			int res = getSortIndexGroup(p1.Group) - getSortIndexGroup(p2.Group);
			if (res != 0) return res;

      // Unlisted groups all rank 100, so they sort after every listed group and among themselves
      // by ordinal name.
      res = string.CompareOrdinal(p1.Group, p2.Group);
      if (res != 0) return res;

			res = p1.SortIndex - p2.SortIndex;
			if (res != 0) return res;
			
			res = getSortIndexGroup(p1.Type) - getSortIndexGroup(p2.Type);
			if (res != 0) return res;

      return string.Compare(p1.Name, p2.Name);
    }

		private int getSortIndexGroup(string s) {
			switch (s) {			
				case "Parameters": return -1;
				case "General": return 0;
				case "Layout Manager": return 1;
				case "sounds_param": return 2;
				case "Mail Server": return 3;            
				case "Trading Defaults": return 4;
				case "Instrument Types": return 5;
				case "Panels Settings": return 6;
				case "Emulator": return 7;
				case "appearance": return 8;
				//----- % Instruments groups ------
				case "Forex": return 9;
				case "Stocks": return 10;			                
				case "Options": return 11;
				case "Futures": return 12;			                
				case "Order Entry": return 13;
				case "Watchlist / FX Board": return 14;
				case "Chart": return 15;
				default: return 100;
			}
		}

		/// <summary>
		/// Types 4, 26 and 2 come first in that order, and unlisted types rank 30. Types 17 and 170
		/// share rank 40 and so come last.
		/// </summary>
		private int getSortIndexGroup(int s) {
			switch (s) {			
				case 4: return 0;
				case 26: return 2;
				case 2: return 3;
				case 17:
				case 170: return 40;
				default: return 30;
			}
		}
  }                
}
