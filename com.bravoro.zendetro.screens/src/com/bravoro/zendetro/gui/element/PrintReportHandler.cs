/*
 * Declares a void callback that takes a single bool named preview.
 */
namespace com.bravoro.zendetro.gui.element
{
	public delegate void PrintReportHandler( bool preview );
}
