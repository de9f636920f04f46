/*
 * Exception callback given breakpoint and message strings; C# requires it to assign its out stop
 * flag.
 */
namespace PTLRuntime
{
	public delegate void ExceptionEventDelegate(Processor sender, string breakPoint, string excMessage, out bool stop);
}
