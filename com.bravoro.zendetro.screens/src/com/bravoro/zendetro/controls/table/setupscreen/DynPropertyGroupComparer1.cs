/*
 * Sorts DynProperty objects by the rank of their Type, using the same type table as
 * DynPropertyGroupComparer, and then by Name. It ignores group and SortIndex. Arguments are cast
 * directly rather than tested, so each one must be a DynProperty.
 */
using System;
using System.Collections;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.controls.table.setupscreen {   
  public class DynPropertyGroupComparer1 : IComparer  {                 
    public int Compare(Object x, Object y ) {              
  		DynProperty p1 = (DynProperty)x;
  		DynProperty p2 = (DynProperty)y;                 

			int res = getSortIndexGroup(p1.Type) - getSortIndexGroup(p2.Type);
			if (res != 0) return res;

      return string.Compare(p1.Name, p2.Name);
    }

		private int getSortIndexGroup(string s) {
			switch (s) {			
				case "General": return 0;
				case "Layout Manager": return 1;
				case "sounds_param": return 2;
				case "Mail Server": return 3;            				
				case "Trading Defaults": return 4;
				case "Instrument Types": return 5;
				case "Panels Settings": return 6;
				case "Emulator": return 7;
				case "appearance": return 8;
			default: return 100;
			}
		}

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
