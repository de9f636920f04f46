namespace com.bravoro.zendetro.cache
{
	/// <summary>Stored as its number in the events file (EventsCache).</summary>
	public enum EventType
	{
		Info = 0,
	}

	public enum MessageInfoType
	{
		In,
		Out,
	}

	/// <summary>The Quote4Message.OPTION_* values.</summary>
	public enum PutOrCall
	{
		CallOpt = 0,
		PutOpt = 1,
		CallBet = 2,
		PutBet = 3,
	}

	/// <summary>
	/// Instrument history types (Instrument.HistoryType): 1 is the plain quote (bid), 4 the
	/// trade quote (last price); the Ex types follow (see cash.CashHistoryModes).
	/// </summary>
	public enum MessageTypesNew
	{
		Quote1_Code = 1,
		Quote_Code_Extended = 4,
		Quote1_Code_Ex2 = 5,
		Quote1_Code_Ex3 = 6,
		Quote1_Code_Ex4 = 7,
	}

	/// <summary>
	/// Base class of an instrument; the value is sent as the instrument's TypeId. The vendors
	/// name some of the classes in their own words.
	/// </summary>
	public enum BaseInstrumentType
	{
		UNDEFINED = 0,
		Forex = 1,
		Stocks = 2,
		Options = 3,
		Futures = 4,
		METAL = 5,

		CURRENCIES = Forex,
		Equity = Stocks,
	}
}
