/*
 * Passes the quote listener, a symbol string and an integer service code.
 */
using com.bravoro.zendetro.message;


namespace com.bravoro.zendetro.controls.panels
{
	public delegate void SubscribeDelegate( IQuoteListener sender, string symbol, int service);
}
