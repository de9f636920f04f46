/*
 * Static helpers for text-to-time and text-to-number parsing, id extraction, string-array matching
 * and bit-level conversions between numbers and bytes. The Try and Update methods return false
 * rather than throw on bad input. The TryParseDouble overloads share one static NumberFormatInfo
 * that the static constructor prepares. Conversions between long and bytes use little-endian
 * order.
 */
using System;
using System.Globalization;
using System.Collections;

using com.bravoro.zendetro;

namespace CommonLib
{

    public class Utils {

/// <summary>
/// Builds today's date with the parsed time, so "09:30:15" gives the current day at 09:30:15; any
/// count of parts other than three, or a value out of range, returns false and leaves dt unchanged.
/// </summary>
public static bool ParseTime(string strTime, ref DateTime dt) 
{
        string[] dtNew;
        bool bRet = false;
        dtNew = strTime.Split (new Char [] {':'});
                
        if (dtNew.Length != 3) return false;

        try
        {
					dt = DateTime.Now;
					dt = new DateTime (dt.Year, dt.Month,
						dt.Day, int.Parse(dtNew[0]),
						int.Parse(dtNew[1]),
						int.Parse(dtNew[2]));
					bRet = true;
        }
        catch (Exception e)
        {
					bRet = false;
        }
        return bRet;
}


/// <summary>
/// Reads the parts as day/month/year (index 2 is the year, index 0 the day) and keeps the hour,
/// minute and second already in dt; on failure dt is unchanged.
/// </summary>
public static bool UpdateDate(string strDate, ref DateTime dt) {
	string[] dtNew;
	bool bRet = false; 
	try
	{
		dtNew = strDate.Split (new Char [] {'/'});
		if (dtNew.Length != 3) return false;
					
		dt = new DateTime (int.Parse(dtNew[2]),
							int.Parse(dtNew[1]),
							int.Parse(dtNew[0]),
							dt.Hour, dt.Minute, dt.Second);
		bRet = true;
	}
	catch (Exception e)
	{
		bRet = false;
	}
	return bRet;
}

/// <summary>
/// Keeps the date already in dt and replaces its time; the seconds part is cut at the first ',' or
/// '.', so "10:05:07.250" sets seconds to 7.
/// </summary>
public static bool UpdateTime(string strTime, ref DateTime dt) {
	string[] dtNew;
	bool bRet = false;
	try
	{
		dtNew = strTime.Split (new Char [] {':'});
		if (dtNew.Length != 3) return false;
					
		dt = new DateTime (dt.Year, dt.Month, dt.Day, int.Parse(dtNew[0]),
								int.Parse(dtNew[1]),
								int.Parse(dtNew[2].Split (new Char [] {',', '.'})[0]));
		bRet = true;
	}
	catch (Exception e)
	{
		bRet = false;
	}
	return bRet;
}
        /// <summary>
        /// checks whether array of string contains the specified string
        /// </summary>
        /// <param name="array"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public static bool ContainsName(string[] array,string name)
        {
            // Compares with string ==, which is ordinal and case-sensitive; an empty array gives
            // false.
            for(int i=0;i<array.Length;++i)
                if(array[i]==name) return true;
            return false;
        }
        /// <summary>
        /// gets array of string that is an intersection of two specified arrays of string
        /// </summary>
        /// <param name="arr1"></param>
        /// <param name="arr2"></param>
        /// <returns></returns>
        public static string[] IntersectArrayString(string[] arr1,string[] arr2)
        {
            // Keeps the order of arr1 and any duplicates in it, so {"A","B","A"} with {"A"} gives
            // {"A","A"}.
            ArrayList result = new ArrayList();
            for(int i=0;i<arr1.Length;++i)
                if (ContainsName(arr2,arr1[i])) result.Add(arr1[i]);

            string[] array = new string[result.Count];
            for(int i=0;i<array.Length;++i) array[i] = (string)result[i];
            return array;
        }
/// <summary>
/// Reinterprets the float's IEEE 754 bits as an int with no numeric conversion, so 1.0f gives
/// 0x3F800000; IntToFloat reverses it.
/// </summary>
public static unsafe int FloatToInt(float tmpFloat) {
	return *(int*)(&tmpFloat);
}

public static unsafe float IntToFloat(int tmpInt) {
	return *(float*)(&tmpInt);
}

/// <summary>
/// Same bit-for-bit reinterpretation for 64-bit values, reversed by LongToDouble.
/// </summary>
public static unsafe  long DoubleToLong(double tmpDouble) {
	return *(long*)(&tmpDouble);
}

public static unsafe double LongToDouble(long tmpLong) {
	return *(double*)(&tmpLong);
}
/// <summary>
/// A space is accepted as the group separator, so with '.' the text "1 234.5" parses as 1234.5;
/// invalid text throws.
/// </summary>
public static float ParseFloat(string str, char div) {
	NumberFormatInfo fi = new NumberFormatInfo ();
	fi.NumberDecimalSeparator = div.ToString();
	fi.NumberGroupSeparator = " ";
	return Convert.ToSingle(str, fi);
}

public static float ParseFloat(string str) {
	// Every comma becomes a period first, so "1,5" parses as 1.5.
	return ParseFloat (str.Replace (",", "."), '.');
}

public static bool TryParseFloat(string str, char div, ref float number) {
	try  {
		number = ParseFloat (str, div);
		return true;
	} catch (Exception ex) {
		return false;
	}
}

public static bool TryParseFloat(string str, ref float number) {
	return TryParseFloat(str.Replace(",", "."), '.', ref number);
}
public static double ParseDouble(string str, char div) {
	NumberFormatInfo fi = new NumberFormatInfo ();
	fi.NumberDecimalSeparator = div.ToString();
	fi.NumberGroupSeparator = " ";
	return Convert.ToDouble(str, fi);
}



public static double ParseDouble(string str) {
	return ParseDouble (str.Replace (",", "."), '.');
}

/// <summary>
/// Shared by both TryParseDouble overloads; its decimal separator is overwritten on every call.
/// </summary>
static NumberFormatInfo fi = new NumberFormatInfo ();
static Utils() {			
	fi.NumberGroupSeparator = " ";
}


/// <summary>
/// NumberStyles.Number allows a sign, a decimal point, space grouping and surrounding whitespace
/// but no exponent, unlike ParseDouble; number is set to 0 on failure.
/// </summary>
public static bool TryParseDouble(string str, char div, ref double number) {
	fi.NumberDecimalSeparator = div.ToString();
			if (Double.TryParse(str, NumberStyles.Number, fi, out number)){

		return true;
	}
	return false;
}

public static bool TryParseDouble(string str, ref double number) {
	return TryParseDouble(str.Replace(",", "."), '.', ref number);
}

/// <summary>
/// Uses the current culture; null, bad format or overflow give false.
/// </summary>
public static bool TryParseInt(string str, ref int number) {
	try  {
		number = int.Parse (str);
		return true;
	} catch (Exception ex) {
		return false;
	}
}


/// <summary>
/// Takes the text after the last ':', so "item:123" gives 123; text without ':' is used whole, and
/// a non-digit character gives -1.
/// </summary>
public static int ParseStringId(String id)
{
    int nId = -1;
    if (id != null && id.Length > 0)
    {
        //extracting of id
        id = id.Remove(0, id.LastIndexOf(":") + 1);
        bool IsParseOk = true;
        for (int i = 0; i < id.Length; i++)
            if (!char.IsDigit(id[i]))
            {
                IsParseOk = false;
                break;
            }
        // An empty remainder such as "item:" passes the digit loop, so Int32.Parse throws
        // FormatException and the result stays -1.
        if (IsParseOk)
            try
            {
                nId = Int32.Parse(id);
            }
            catch (System.FormatException )
            {
                IsParseOk = false;
            }
    }
    return nId;
}

/// <summary>
/// Private constructor so the class is used only through its static members.
/// </summary>
private Utils() {}

/// <summary>
/// Reads eight bytes little-endian from index from, so bytes 01 00 00 00 00 00 00 00 give 1; from+7
/// must be inside the array.
/// </summary>
public static long ConvertBytesToLong(byte[] data, int from) {
				
			unchecked  {
				return (long)(
					(((ulong)data[from++] << 0)  & 0x00000000000000FFUL) |
					(((ulong)data[from++] << 8)  & 0x000000000000FF00UL) |
					(((ulong)data[from++] << 16) & 0x0000000000FF0000UL) |
					(((ulong)data[from++] << 24) & 0x00000000FF000000UL) |
					(((ulong)data[from++] << 32) & 0x000000FF00000000UL) |
					(((ulong)data[from++] << 40) & 0x0000FF0000000000UL) |
					(((ulong)data[from++] << 48) & 0x00FF000000000000UL) |
					(((ulong)data[from++] << 56) & 0xFF00000000000000UL));
			}				
		}

		/// <summary>
		/// Writes the eight bytes little-endian starting at offset, the inverse of
		/// ConvertBytesToLong.
		/// </summary>
		public static void ConvertLongToBytes(byte[] data, int offset, long value) {
				
			data[offset++] = (byte)((value &	0x00000000000000FFL) >> 0);
			data[offset++] = (byte)((value &	0x000000000000FF00L) >> 8);
			data[offset++] = (byte)((value &	0x0000000000FF0000L) >> 16);
			data[offset++] = (byte)((value &	0x00000000FF000000L) >> 24);
			data[offset++] = (byte)((value &	0x000000FF00000000L) >> 32);
			data[offset++] = (byte)((value &	0x0000FF0000000000L) >> 40);
			data[offset++] = (byte)((value &	0x00FF000000000000L) >> 48);
			data[offset++] = (byte)((value &	unchecked((long)0xFF00000000000000UL)) >> 56);
		}
    }


}
