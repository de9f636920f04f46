/*
 * Parses FIX-style UTC timestamps into DateTime values, returning false instead of throwing when
 * the text does not fit; any fraction of a second is dropped.
 */
using System;

namespace DalriRia
{
	public class MIROLIAUtils
	{
		/// <summary>
		/// Expects yyyyMMdd-HH:mm:ss with an optional ',' or '.' fraction. dt is written only after
		/// every part parses, so on a false return it keeps its old value.
		/// </summary>
		public bool ParseFIXUtcDateTimeStamp(string strrDateTime, ref DateTime dt)
		{
			string[] strDateTime;
			string[] strTime;
		
			try
			{
				strDateTime = strrDateTime.Split(new Char[]{'-'});
				if (strDateTime.Length != 2 || strDateTime[0].Length != 8)
					return false;
				strTime = strDateTime[1].Split(new Char[]{':'});
			
				dt = new DateTime(int.Parse(strDateTime[0].Substring(0, 4)), int.Parse(strDateTime[0].Substring(4, 2)), int.Parse(strDateTime[0].Substring(6, 2)),
								  int.Parse(strTime[0]), int.Parse(strTime[1]), int.Parse(strTime[2].Split(new Char[]{',', '.'})[0]));			
			}
			catch (Exception)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Parses only "HH:mm:ss[.fff]" and attaches today's UTC date.
		/// </summary>
		public bool ParseFIXUtcTimeStamp(string strrDateTime, ref DateTime dt)
		{
			string[] strTime;
		
			try
			{
				strTime = strrDateTime.Split(new Char[]{':'});
				// dt is set to the current time before parsing, so it has changed even when the
				// method returns false.
				dt = DateTime.UtcNow;
				dt = new DateTime(dt.Year, dt.Month, dt.Day,
								  int.Parse(strTime[0]), int.Parse(strTime[1]), int.Parse(strTime[2].Split(new Char[]{',', '.'})[0]));			
			}
			catch (Exception)
			{
				return false;
			}
			return true;
		}
		
		/// <summary>
		/// Private, so no instance can be created outside the class.
		/// </summary>
		private MIROLIAUtils()
		{
		}
	}
}
