/*
 * Declares a callback that passes its sender and a double-precision price.
 */
namespace com.bravoro.zendetro.controls.element
{
	public delegate void PriceClickDelegate( object sender, double price );
}
