namespace com.bravoro.zendetro.commons.request
{
	/// <summary>
	/// Deposit (ADD) or withdrawal (REMOVE) on a user's account; SOAPRequests.AccountOperation
	/// sends the value as the request's typeId.
	/// </summary>
	public enum AccountOperation
	{
		ADD,
		REMOVE,
	}
}
