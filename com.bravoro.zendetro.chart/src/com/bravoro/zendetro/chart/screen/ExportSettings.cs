/*
 * Holds export options as public fields. A new instance uses a comma separator, yyyy/MM/dd dates,
 * HH:mm:ss times, local time, an empty prefix, no header and six columns.
 */
using System.Collections.Generic;

namespace com.bravoro.zendetro.chart.screen
{
	internal class ExportSettings
	{
        public string Separator;
		public string DateFormat;
		public string TimeFormat;
		public bool UseLocalTime;
        public string Prefix;
        public bool IncludeHeader;
        public List<PriceBarField> Columns; 
		public ExportSettings()
		{
            Separator=",";
            DateFormat="yyyy/MM/dd";
            TimeFormat="HH:mm:ss";
			UseLocalTime=true;
            Prefix="";
            IncludeHeader=false;
            // This is the same order ColumnOrderForm gives Columns when it has none.
            Columns=new List<PriceBarField>();
            Columns.Add(PriceBarField.Date);
            Columns.Add(PriceBarField.Open);
            Columns.Add(PriceBarField.Close);
            Columns.Add(PriceBarField.Low);
            Columns.Add(PriceBarField.High);
            Columns.Add(PriceBarField.Volume);
        }
	}
}
