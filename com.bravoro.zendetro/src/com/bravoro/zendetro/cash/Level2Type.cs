/*
 * The two sides of a level-2 book; with default numbering Asks is 0 and Bids is 1.
 */
namespace com.bravoro.zendetro.cash
{
	public enum Level2Type
	{
		Asks,
		Bids,
	}
}
