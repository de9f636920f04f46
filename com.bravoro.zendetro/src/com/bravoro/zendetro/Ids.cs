/*
 * Declares the callback for a change from an old symbol to a new one.
 */
namespace com.bravoro.zendetro
{
	public delegate void SymbolChangeDelegate ( object sender, string newSymbol, string oldSymbol );
}
