namespace com.bravoro.zendetro.commons.connection
{
	/// <summary>One stream that serves quotes, orders and history.</summary>
	public interface ISingleStream : IQuoteStream, IOrderStream, IHistoryStream
	{
	}
}
