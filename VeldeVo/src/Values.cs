/*
 * Static lookup tables that translate symbolic names into the integer codes for bank transfer
 * types, message types and reschedule modes. The dictionaries use the default case-sensitive
 * string comparer, so keys must match exactly, spaces included. The indexer throws
 * KeyNotFoundException for an unknown name, while TryGetValue returns false. The tables are static
 * and modifiable, so every user of the class shares them.
 */
using System.Collections.Generic;
using VeldeVo.Emulator.Reports;
using com.bravoro.zendetro.message;

namespace VeldeVo
{
	internal class Values
	{
	    /// <summary>
	    /// Codes run from 1 to 5; for example, BankTransferType["BANKER_CHECK"] yields 3.
	    /// </summary>
	    internal static Dictionary<string, int> BankTransferType = new Dictionary<string, int>()
                                                              {
                                                                      {"CHECK", 1},
                                                                      {"BANK_TRANSFER", 2},
                                                                      {"BANKER_CHECK", 3},
                                                                      {"ELECTRONICALLY", 4},
                                                                      {"BEST_WAY", 5}
                                                              };

        /// <summary>
        /// Codes run from 1 to 9 with no gaps. MessageType["critical"] throws because only the
        /// upper-case key exists.
        /// </summary>
        internal static Dictionary<string, int> MessageType = new Dictionary<string, int>()
                                                                 {
                                                                              {"REGULAR", 1},
                                                                              {"CRITICAL", 2},
                                                                              {"MEMO", 3},
                                                                              {"INTERNAL", 4},
                                                                              {"OTHER", 5},
                                                                              {"TO_CLIENT", 6},
                                                                              {"FROM_CLIENT", 7},
                                                                              {"NOT_DELETABLE", 8},
                                                                              {"ERROR", 9}
                                                                 };

        /// <summary>
        /// Unlike the other tables, these codes start at 0 and the keys contain spaces, so "DAY TO
        /// DAY" maps to 0 but "DAY_TO_DAY" is not found.
        /// </summary>
        internal static Dictionary<string, int> RescheduleValues = new Dictionary<string, int>()
                                                                      {
                                                                              {"DAY TO DAY", 0},
                                                                              {"CLOSE TO DAY", 1},
                                                                              {"CLEAN TOMORROW", 2}
                                                                      };
	}
}
