/*
 * Name-based call entry: IsInvokatible tests a function name, and Invoke calls it with variadic
 * arguments.
 */
namespace PTLRuntime.Shared.Interfaces
{
	public interface IEntry
	{
		object Invoke(string funcName, params object[] args);
		bool IsInvokatible(string funcName);
	}
}
