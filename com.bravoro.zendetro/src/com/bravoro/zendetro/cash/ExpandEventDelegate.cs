/*
 * A callback that reports a length change, passing the sender together with the old and new
 * lengths.
 */
namespace com.bravoro.zendetro.cash
{
	public delegate void ExpandEventDelegate(object sender, int oldLength, int newLength);
}
