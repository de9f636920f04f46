/*
 * Declares a single parameterless Tick call with no result.
 */
namespace com.bravoro.zendetro.gui.element
{
	public interface ITicker
	{
		void Tick();
	}
}
