/*
 * Three script categories, implicitly numbered Indicators = 0 through Autobroker = 2.
 */
namespace com.bravoro.zendetro.controls.panels
{
	public enum AppendScriptMode
	{
		Indicators,
		Strategies,
		Autobroker
	}
}
