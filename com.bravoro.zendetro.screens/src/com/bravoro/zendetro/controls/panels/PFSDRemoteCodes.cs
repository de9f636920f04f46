using System;
using RemotingObjects;
using VELBERELRemoteClientSide;

namespace com.bravoro.zendetro.controls.panels
{
	/// <summary>
	/// Results of the remote price server's calls (RemoteClient.RESULT_*), as the remote panel
	/// compares them.
	/// </summary>
	public enum Errors
	{
		ERROR_SUCCESS = RemoteClient.RESULT_OK,
		ERROR_RPM_CONNECTION = RemoteClient.RESULT_CONNECT_ERR,
		ERROR_INSUFFICIENT_RIGTHS = RemoteClient.RESULT_AUTHENT_ERR
	}

	/// <summary>
	/// Codes of the remote server's notifications (NotifyEventCodes.RESP_*), one per payload
	/// class of RemotingObjects.
	/// </summary>
	public enum NotifyTypes
	{
		NTYPE_QUOTE_HOLD = NotifyEventCodes.RESP_HOLDED,
		NTYPE_CHANGE_FORMULA = NotifyEventCodes.RESP_FORMULA_CHANGED,
		NTYPE_CHANGE_DISCOUNT = NotifyEventCodes.RESP_DISCOUNT_CHANGED,
		NTYPE_QUOTE_BLOCKED = NotifyEventCodes.RESP_BLOCKED,
		NTYPE_HOLD_ALL = NotifyEventCodes.RESP_HOLDED_ALL,
		NTYPE_BLOCK_ALL = NotifyEventCodes.RESP_BLOCKED_ALL,
		NTYPE_QUOTE_REMOVED = 8,
		NTYPE_QUOTE_UPDATED = NotifyEventCodes.RESP_REG_UPDATE,
		NTYPE_CLEAR_ALL = NotifyEventCodes.RESP_REG_CLEARED,
		NTYPE_QUOTE_ADDED = NotifyEventCodes.RESP_REG_REFILL,
		NTYPE_QUOTE_ALERTED = NotifyEventCodes.RESP_ALERT,
		NTYPE_CHANGE_AVERAGE = NotifyEventCodes.RESP_AVERAGE_CHANGED
	}

	/// <summary>Instrument kinds of the remote server (RemotingObjects.Instrument.Type).</summary>
	public enum InstType
	{
		INTYPE_STOCK = 1,
		INTYPE_FUTURE = 2
	}
}
