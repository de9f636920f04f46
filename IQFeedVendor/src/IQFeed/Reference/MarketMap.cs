/*
 * Looks up display names for feed codes in two static tables. The static constructor fills them
 * once, and the runtime runs it before the class is first used. Exchange codes are strings and
 * market codes are ints, and the two code sets are separate: the string "10" gives the CME name
 * while market 10 gives the Cincinnati one. Both lookups return an empty string for an unknown
 * code rather than throwing.
 */
using System;
using System.Collections;

namespace IQFeed.Reference
{
	internal class MarketMap
	{
		/// <summary>
		/// Keyed by string with the default comparer, so lookup is case-sensitive: "Bi" is found
		/// and "bi" is not. Some names repeat: "Bi" and "Bk" both give NASDAQ OTC.
		/// </summary>
		private static Hashtable exchanges = new Hashtable();
		/// <summary>
		/// Ids are not contiguous: 18, 19, 21 to 26, 28, 29, 46 to 49 and 55 to 59 have no entry.
		/// </summary>
		private static System.Collections.Generic.Dictionary<int, String> markets = 
			new System.Collections.Generic.Dictionary<int, String>();

		static MarketMap()
		{
			exchanges["F"] = "NASDAQ";
			exchanges["Bi"] = "NASDAQ OTC";
			exchanges["Bk"] = "NASDAQ OTC";
			exchanges["Bt"] = "Toronto Stock Exchange";
			exchanges["E"] = "AMEX American Stock Exchange";
			exchanges["D"] = "NYSE New York Stock Exchange";
			exchanges["C"] = "OPRA System";
			exchanges["IE"] = "Dow Jones-Wilshire Indexes";
			exchanges["1B"] = "DTN (Indexes/Statistics)";
			exchanges["13"] = "CBOT Chicago Board Of Trade";
			exchanges["1D"] = "KCBT Kansas City Board Of Trade";
			exchanges["10"] = "CME Chicago Mercantile Exchange";
			exchanges["14"] = "MGE Minneapolis Grain Exchange";
			exchanges["1A"] = "NYMEX New York Mercantile Exchange";
			exchanges["12"] = "COMEX Commodities Exchange Center";
			exchanges["18"] = "NYBOT New York Board Of Trade";
			exchanges["28"] = "One Chicago";
			exchanges["29"] = "NQLX";
			exchanges["4"] = "WPG Winnipeg Commodities Exchange";
			exchanges["6"] = "LIFFE London International Financial Futures Exchange";
			exchanges["17"] = "LME London Metals Exchange";
			exchanges["8"] = "IPE International Petroleum Exchange";
			exchanges["7"] = "SGX Singapore International Monetary Exchange";
			exchanges["15"] = "EUREX European Exchange";
			exchanges["2"] = "ENID EURONEXT Index Derivatives";
			exchanges["9"] = "ENIR EURONEXT Interest Rates";
			exchanges["16"] = "EURONEXT Commodities";
			exchanges["48"] = "Tullett Liberty (Forex)";
			exchanges["49"] = "Barclays Bank (Forex)";
			exchanges["4A"] = "Hotspot Forex";
			exchanges["4B"] = "Warenterminborse Hannover";

			markets[1] = "NASDAQ National market";
			markets[2] = "NASDAQ Small Cap";
			// Many market names keep trailing spaces, and market 8 has a leading one as well.
			// GetMarketName returns them unchanged.
			markets[3] = "NASDAQ other OTC (PINKS)  ";
			markets[4] = "NASDAQ OTCBB ";
			markets[5] = "NASDAQ" ;
			markets[ 6] =  "American Stock Exchange " ;
			markets[ 7] =  "New York Stock Exchange " ;
			markets[ 8] =   " Chicago Stock Exchange " ;
			markets[ 9] =  "Philadelphia Stock Exchange " ;
			markets[ 10] =  "Cincinnati Stock Exchange " ;
			markets[ 11] =  "Pacific Stock Exchange " ;
			markets[ 12] =  "Boston Stock Exchange " ;
			markets[ 13] =  "Chicago Board Options Exchange " ;
			markets[ 14] =  "OPRA System " ;
			markets[ 15] =  "NASDAQ Alternate Display facility " ;
			markets[ 16] =  "International Stock Exchange " ;
			markets[ 17] =  "Boston Options Exchange " ;
			markets[ 20] =  "Philadelphia Board of Trade " ;
			markets[ 27] =  "DTN(Calculated/Index/Statistic) " ;
			markets[ 30] =  "Chicago Board Of Trade " ;
			markets[ 31] =  "Dow Jones (CBOT) " ;
			markets[ 32] =  "CBOE Futures Exchange " ;
			markets[ 33] =  "Kansas City Board Of Trade " ;
			markets[ 34] =  "Chicago Mercantile Exchange " ;
			markets[ 35] =  "Minneapolis Grain Exchange " ;
			markets[ 36] =  "New York Mercantile Exchange " ;
			markets[ 37] =  "Commodities Exchange Center " ;
			markets[ 38] =  "New York Board Of Trade " ;
			markets[ 39] =  "Cantor Financial Futures Exchange (deprecated) " ;
			markets[ 40] =  "One Chicago " ;
			markets[ 41] =  "NQLX (deprecated) " ;
			markets[ 42] =  "Chicago Board Of Trade Mini Sized Contracts " ;
			markets[ 43] =  "Chicago Mercantile Exchange Mini Sized Contracts " ;
			markets[ 44] =  "EUREXUS " ;
			markets[ 45] =  "New York Mercantile Exchange Mini Sized Contracts " ;
			markets[ 50] =  "Toronto Stock Exchange " ;
			markets[ 51] =  "Montreal Stock Exchange " ;
			markets[ 52] =  "Canadian Venture Exchange " ;
			markets[ 53] =  "Winnipeg Stock Exchange " ;
			markets[ 54] =  "Winnipeg Commodities Exchange (WPG) " ;
			markets[ 60] =  "Alliance / CBOT / EUREX " ;
			markets[ 61] =  "London International Financial Futures Exchange " ;
			markets[ 62] =  "London Metals Exchange " ;
			markets[ 63] =  "International Petroleum Exchange " ;
			markets[ 64] =  "Baltic " ;
			markets[ 65] =  "Deutsche Terminbourse " ;
			markets[ 66] =  "Paris:Marche a Terme International de France " ;
			markets[ 67] =  "Singapore International Monetary Exchange " ;
			markets[ 68] =  "European Exchange " ;
			markets[ 69] =  "EURONEXT Index Derivatives " ;
			markets[ 70] =  "EURONEXT Interest Rates " ;
			markets[ 71] =  "EURONEXT Commodities " ;
			markets[ 72] =  "Tullett Liberty " ;
			markets[ 73] =  "Barclays Bank " ;
			markets[ 74] =  "Hot Spot " ;
			markets[ 75] =  "Warenterminborse Hannover " ;
			markets[ 76] =  "EUREX Indexes " ;
		}

		public static String GetExchangeName(string data)
		{
			// Only the exchange code is trimmed, so " D " finds "D". A null code throws
			// NullReferenceException from Trim, and an empty one returns an empty string.
			data = data.Trim();
			// The Hashtable indexer would give null for a missing key, and this check turns that
			// case into an empty string.
			if(!exchanges.ContainsKey(data))
				return "";
			return (string)exchanges[data];
		}

		public static String GetMarketName(int data)
		{
			// No trimming or range check: 0, 18 or 100 all fall through to the empty string.
			if(!markets.ContainsKey(data))
				return "";
			return markets[data];
		}
	}
}
