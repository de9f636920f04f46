/*
 * Property get and set by string key and invocation by name, each call passing the requesting
 * Processor as sender.
 */
namespace PTLRuntime.Shared.Interfaces
{
	public interface IOrder
	{
		object GetProperty(Processor sender, string key);
		void SetProperty(Processor sender, string key, object value);
		object Invoke(Processor sender, string orderName, object[] args);
	}
}
