/*
 * The ref string lets each handler replace the caller's text for a given price.
 */
namespace com.bravoro.zendetro.controls.element
{
	public delegate void OnPriceDrawDelegate( float price, ref string text );
}
