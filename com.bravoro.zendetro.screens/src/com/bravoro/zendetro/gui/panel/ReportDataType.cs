/*
 * Three report data kinds, implicitly numbered 0, 1 and 2 in declaration order.
 */
namespace com.bravoro.zendetro.gui.panel
{
	public enum ReportDataType { HTML, Table, Excel }
}
