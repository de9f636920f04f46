/*
 * Marks news streams; it adds no members to the base stream contract.
 */
namespace com.bravoro.zendetro.commons.connection
{
	public interface INewsStream : IBaseStream
	{
	}
}
