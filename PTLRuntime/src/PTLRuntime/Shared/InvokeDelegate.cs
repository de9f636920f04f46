/*
 * Callback taking its arguments as an object array and returning an object.
 */
namespace PTLRuntime.Shared
{
	public delegate object InvokeDelegate(object[] args);
}
