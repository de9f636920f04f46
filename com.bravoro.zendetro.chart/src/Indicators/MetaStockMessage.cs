/*
 * Message codes: members count up from zero, then the values restart at 25 and at 50, so the last
 * three are 51, 52 and 53.
 */
namespace Indicators
{
	internal enum MetaStockMessage
	{
		MSFL_NO_MSG = 0,
		MSFL_MSG_NOT_A_METASTOCK_DIR,
		MSFL_MSG_CREATED_DIR,
		MSFL_MSG_BUILT_METASTOCK_DIR,
		MSFL_MSG_CREATED_N_BUILT_DIR,
		MSFL_MSG_FIRST_SECURITY_IN_DIR,
		MSFL_MSG_LAST_SECURITY_IN_DIR,

		MSFL_MSG_NOT_AN_EXACT_MATCH = 25,
		MSFL_MSG_OVERWROTE_RECORDS = 50,
		MSFL_MSG_LESS_RECORDS_DEL,
		MSFL_MSG_LESS_RECORDS_READ,
		MSFL_MSG_MORE_RECORDS_IN_RANGE
	} // MetaStockMessage
} // Indicators
