namespace com.bravoro.zendetro
{
	/// <summary>
	/// The streams a session takes from its vendors (VendorNamesHolder keeps one vendor name for each).
	/// </summary>
	public enum VendorStreamType
	{
		QuoteStream,
		OrderStream,
		HistoryStream
	}

	/// <summary>
	/// What the terminal does when a session setting's situation comes up (SessionSettings).
	/// </summary>
	public enum WhatToDo
	{
		AskUser
	}
}
