/*
 * Callback given the sending Processor and an integer quote, returning a bool.
 */
namespace PTLRuntime
{
	public delegate bool BeforeNewQuoteEventDelegate(Processor sender, int quote);
}
