/*
 * Holds process-wide formatting as static fields. The static constructor sets a number format with
 * a dot, five decimals and an empty group separator, plus date and time patterns. It also leaves
 * two export-settings slots null.
 */
using System.Drawing.Drawing2D;
using com.bravoro.zendetro.chart.screen;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.chart
{
	internal partial class ComparerContainer
	{
		private static System.Globalization.NumberFormatInfo numberFormat;
		private static System.Globalization.DateTimeFormatInfo dateTimeFormat;
		public static com.bravoro.zendetro.chart.screen.ExportSettings PrimaryScreen = null;
		public static com.bravoro.zendetro.chart.screen.ExportSettings SecondaryScreen = null;
		
		static ComparerContainer() {
			numberFormat = new System.Globalization.NumberFormatInfo();
			numberFormat.NumberDecimalSeparator = ".";
			numberFormat.NumberDecimalDigits = 5;
			numberFormat.NumberGroupSeparator = "";
			numberFormat.NumberGroupSizes = new int[] { 3 };
			
			dateTimeFormat = new System.Globalization.DateTimeFormatInfo();
			// Dates use a two-digit year.
			dateTimeFormat.LongDatePattern = "MM/dd/yy";
			dateTimeFormat.LongTimePattern = "HH:mm:ss";
		}
	}
}
