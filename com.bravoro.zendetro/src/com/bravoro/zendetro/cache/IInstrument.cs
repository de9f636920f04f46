/*
 * The instrument contract shared across the program. It holds settable trading parameters such as
 * margin sizes, lot sizes, swaps and the open, high, low and close prices, along with read-only
 * identity values and helpers that format and round prices. State comes in through UpdateByMessage
 * and goes out through CreateInstrumentMessage, both of which use InstrumentMessage. Listeners can
 * attach to the Update event.
 */
using System;
using System.Collections.Generic;
using com.bravoro.zendetro.cash;
using com.bravoro.zendetro.message;

namespace com.bravoro.zendetro.cache
{
	/// <summary>
	/// A tradable symbol as the screens see it: a plain Instrument or a MultiInstrument built from several.
	/// </summary>
	public interface IInstrument : IDataCacheBusinessObject
	{
		bool AllowOptions { get; set; }
		bool AllowSpot { get; set; }
		int CalculateMarginType { get; set; }
		float Close { get; set; }
		string ConstExp2 { get; }
		InstrumentMessage CreateInstrumentMessage();
		/// <summary>
		/// Dispose is declared here rather than inherited from IDisposable, so a variable typed as
		/// IInstrument cannot be placed directly in a using statement.
		/// </summary>
		void Dispose();
		string Exp1 { get; }
		string Exp2 { get; }
		FieldType FieldType { get; }
		string FullName { get; }
		float GetMarginInitSize(float amount);
		float GetMarginSuppSize(float amount);
		float HedgedMarginCallSize { get; set; }
		float Hight { get; set; }
		int HistoryType { get; }
		float HoldMarginCallSize { get; set; }
		/// <summary>
		/// The hold and init margin sizes each come as a base value plus 10, 25 and 50 forms, all
		/// float and settable.
		/// </summary>
		float HoldMarginCallSize10 { get; set; }
		float HoldMarginCallSize25 { get; set; }
		float HoldMarginCallSize50 { get; set; }
		float InitMarginCallSize { get; set; }
		float InitMarginCallSize10 { get; set; }
		float InitMarginCallSize25 { get; set; }
		float InitMarginCallSize50 { get; set; }
		bool IsSubscribed();
		bool IsTradable { get; set; }
		Quote1Message LastQuote { get; }
		int LotSize { get; }
		int LotSizeBets { get; set; }
		int LotSizeOptions { get; set; }
		float Low { get; set; }
		double MinDelta { get; }
		string Name { get; set; }
		float Open { get; set; }
		float PointSize { get; set; }
		List<string> RoutesAllowedArray { get; }
		string RoutesSupported { get; set; }
		int SortId { get; set; }
		float StrikeIncrement { get; set; }
		float SwapBuy { get; set; }
		float SwapSell { get; set; }
		int TypeId { get; set; }
		event System.EventHandler Update;
		void UpdateByMessage(InstrumentMessage mess);
		bool UseUserLeverage { get; set; }
		float Volume { get; set; }
		string formatOptionPrice(float price);
		string formatPrice(float price);
		string getCompanyName();
		int getInstrumentSurepTypeId();
		InstrumentType getInstrumentType();
		int getInstrumentTypeId();
		string getInstrumentTypeName();
		InstrumentTypeSettings getInstrumentTypeSttings();
		/// <summary>
		/// Unlike the LotSize property, this method takes a flag for options and a PutCall int.
		/// LotSizeBets and LotSizeOptions are separate settable values.
		/// </summary>
		int getLotSize(bool isOption, int PutCall);
		string getMarket();
		int getPrecision();
		string holded { get; set; }
		bool isForexSymbol();
		bool isFutureOrOption();
		bool isFutureSymbol();
		string locked { get; set; }
		float roundPrice(float price);
		float roundProfit(float sum);
		string ToString();
	}
}
