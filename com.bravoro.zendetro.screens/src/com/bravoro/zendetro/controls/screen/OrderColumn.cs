/*
 * Ten internal order-table columns, implicitly numbered Number = 0 through Created = 9.
 */
namespace com.bravoro.zendetro.controls.screen
{
	internal enum OrderColumn
	{
		Number,
		Symbol,
		Operation,
		OrderType,
		Amount,
		MarketPrice,
		Price,
		Duration,
		BindTo,
		Created
	}
}
