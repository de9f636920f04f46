/*
 * Source language codes with gaps between their values; aliases such as PTL, plMetaTrader and EL
 * equal the values they name.
 */
namespace PTLRuntime.Shared
{
	public enum ProgramLanguage
	{
		ProTraderLanguage = 0,
		MQLII = 1,
		MQL4,
		EasyLanguage = 10,
		// Names the callers use.
		PTL = ProTraderLanguage,
		plPtl = ProTraderLanguage,
		plMetaTrader = MQLII,
		plMetaTrader4 = MQL4,
		plEasyLanguage = EasyLanguage,
		EL = EasyLanguage,
		ELanguage = EasyLanguage,
		/// <summary>
		/// Counting on from 3, XL is 4, CB 5, MQL5 6, CSharp 7, PanTradeLibrary 8 and StoredQuery
		/// 9, which stops just below EasyLanguage's 10.
		/// </summary>
		PseudoCode = 3,
		XL,
		CB,
		MQL5,
		CSharp,
		PanTradeLibrary,
		StoredQuery,
		Eltrader = 11
	}
}
