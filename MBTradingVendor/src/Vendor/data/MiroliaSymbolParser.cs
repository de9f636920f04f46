/*
 * Turns history data into BaseInterval bars, each built from an array ordered as time ticks, open,
 * close, high, low and volume. Three loaders read one '|'-separated line per call from a
 * StreamReader. A fourth scans a byte buffer for tagged fields starting at a caller-held position
 * and moves that position past the record. Every loader returns null at end of input or on any
 * malformed field instead of throwing, so callers cannot tell a bad line from the end.
 */
using System;
using System.Text;
using System.IO;
using CommonLib;
using CommonLib.Net;
using com.bravoro.zendetro.cash;

namespace Vendor.data
{
	class MiroliaSymbolParser
	{        
        /// <summary>
        /// Reads a line of the form kind|epochSeconds|price|volume. Kind T gives a bar whose four
        /// prices all equal the price. Other kinds update one of two running prices passed by ref,
        /// which keep the other side's last value across calls: "A" stores into o and anything else
        /// into c, and the bar carries c in the open and high slots and o in the close and low
        /// slots. For example, with c = 1.2 the line "A|60|1,3|5" sets o = 1.3 and yields 00:01:00
        /// on 1970-01-01 with open 1.2, close 1.3, high 1.2, low 1.3 and volume 5.
        /// </summary>
        static public BaseInterval load(StreamReader file, ref double c, ref double o)
        {
            string currLine = file.ReadLine();
            if (currLine == null)
                return null;
            string[] splitLine = currLine.Split('|');
            // Times are seconds since 1970-01-01 added with no time zone conversion.
            DateTime time = new DateTime(1970,1,1,0,0,0);
            try {
                // A missing field throws inside these try blocks, so short lines also come back as
                // null.
                time = time.AddSeconds(long.Parse(splitLine[1]));  
            }catch (Exception) {return null; }
            double dou = 0;
            // Commas are replaced with dots and parsed with a '.' separator, so "1,25" and "1.25"
            // both give 1.25 whatever the current culture.
            System.Globalization.NumberFormatInfo provider = new System.Globalization.NumberFormatInfo();
            provider.NumberDecimalSeparator = ".";
            try
            {
                dou = double.Parse(splitLine[2].Replace(',', '.'), provider);
            } catch (Exception) { return null; }
            int vol = 0;
            try
            {
                vol = Convert.ToInt32(splitLine[3]);
            } catch (Exception) { return null; }
            if (splitLine[0] == "T")
            {
                double[] d = new Double[]{time.Ticks, dou, dou, dou, dou, vol};
                return new BaseInterval(d, 0, 0);
            }
            if (splitLine[0] == "A")
            {
                o = dou;
            } else
            {
                c = dou;
            }
            double[] d2 = new Double[]{time.Ticks, c, o, c, o, vol};
            return new BaseInterval(d2, 0, 0);
        }

        /// <summary>
        /// Daily line format is yyyyMMdd|open|high|low|close|volume; the file lists high before
        /// close, while the array puts close second. Both values of last build the same 1440 bar.
        /// </summary>
        static public BaseInterval loadDay(StreamReader file, bool last)
        {
            string currLine = file.ReadLine();
            if (currLine == null)
                return null;
            string[] splitLine = currLine.Split('|');
            DateTime time = DateTime.Now;
            try
            {
                time = DateTime.ParseExact(splitLine[0], "yyyyMMdd", null);
            }
            catch (Exception) { return null; }
            double open = 0; 
            System.Globalization.NumberFormatInfo provider = new System.Globalization.NumberFormatInfo();
            provider.NumberDecimalSeparator = ".";
                        
            try
            {
                open = double.Parse(splitLine[1].Replace(',', '.'), provider);
            }
            catch (Exception) { return null; }
            double hi = 0;
            try
            {
                hi = double.Parse(splitLine[2].Replace(',', '.'), provider);
            }
            catch (Exception) { return null; }
            double low = 0;
            try
            {
                low = double.Parse(splitLine[3].Replace(',', '.'), provider);
            }
            catch (Exception) { return null; }
            double close = 0;
            try
            {
                close = double.Parse(splitLine[4].Replace(',', '.'), provider);
            }
            catch (Exception) { return null; }
            int vol = 0;
            try
            {
                vol = Convert.ToInt32(splitLine[5]);
            }
            catch (Exception) { return null; }
            double[] d = new Double[]{time.Ticks, open, close, hi, low, vol};
            BaseInterval b = null;
            if (last)
                b = new BaseInterval(d, 1440, 0);
            else
                b = new BaseInterval(d, 1440, 0);
            // The bar's period border is set from the parsed date.
            if (b != null)
                b.SetNewPeriodBorder(1440, time);
            return b;
        }

        /// <summary>
        /// Same fields as the daily loader, but the first field is epoch seconds and the period
        /// comes from the caller.
        /// </summary>
        static public BaseInterval loadPeriod(StreamReader file, int period, bool last)
        {
            string currLine = file.ReadLine();
            if (currLine == null)
                return null;
            string[] splitLine = currLine.Split('|');
            DateTime time = new DateTime(1970,1,1,0,0,0);
            try 
            {
                time = time.AddSeconds(long.Parse(splitLine[0]));  
            } catch (Exception) { return null; }
            double open = 0; 
            System.Globalization.NumberFormatInfo provider = new System.Globalization.NumberFormatInfo();
            provider.NumberDecimalSeparator = ".";
            try
            {
                open = double.Parse(splitLine[1].Replace(',', '.'), provider);
            } catch (Exception) { return null; }
            double hi = 0;
            try
            {
                hi = double.Parse(splitLine[2].Replace(',', '.'), provider);
            } catch (Exception) { return null; }
            double low = 0;
            try
            {
                low = double.Parse(splitLine[3].Replace(',', '.'), provider);
            } catch (Exception) { return null; }
            double close = 0;
            try
            {
                close = double.Parse(splitLine[4].Replace(',', '.'), provider);
            } catch (Exception) { return null; }
            int vol = 0;
            try
            {
                vol = Convert.ToInt32(splitLine[5]);
            } catch (Exception) { return null; }
            double[] d = new Double[]{time.Ticks, open, close, hi, low, vol};
            return new BaseInterval(d, period, 0);
        }

        /// <summary>
        /// Tag markers searched for in the byte buffer; they are plain ASCII, so their UTF-8 bytes
        /// match single-byte text.
        /// </summary>
        static byte[] startTimeA = Encoding.UTF8.GetBytes("<EPOCHTIME>");
        static byte[] endTimeA = Encoding.UTF8.GetBytes("</EPOCHTIME>");

        static byte[] startOpenA = Encoding.UTF8.GetBytes("<OPEN>");
        static byte[] endOpenA = Encoding.UTF8.GetBytes("</OPEN>");

        static byte[] startHighA = Encoding.UTF8.GetBytes("<HIGH>");
        static byte[] endHighA = Encoding.UTF8.GetBytes("</HIGH>");

        static byte[] startLowA = Encoding.UTF8.GetBytes("<LOW>");
        static byte[] endLowA = Encoding.UTF8.GetBytes("</LOW>");

        static byte[] startCloseA = Encoding.UTF8.GetBytes("<CLOSE>");
        static byte[] endCloseA = Encoding.UTF8.GetBytes("</CLOSE>");

        static byte[] startVolumeA = Encoding.UTF8.GetBytes("<VOLUME>");
        static byte[] endVolumeA = Encoding.UTF8.GetBytes("</VOLUME>");
                
        /// <summary>
        /// search calls this with (current, opening tag start, closing tag start, opening tag end,
        /// closing tag end). It requires the opening tag at or after current, the closing tag to
        /// start no earlier than the end of the opening tag, and both tags to have non-zero length.
        /// </summary>
        static bool testIndexes(int startIndex1, int endIndex1, int endI, int startIndex2, int lastIndex)
        {
            return (startIndex1 <= endIndex1) && (endIndex1 < startIndex2) && (startIndex2 <= endI) && (endI < lastIndex);
        }

        /// <summary>
        /// Maps each byte in [start1, endIndex1) to the char with the same code; an empty range
        /// gives "".
        /// </summary>
        static string getString(byte[] numberS, int start1, int endIndex1)
        {
            string time2 = "";
            for (int i = start1; i < endIndex1; ++i)
            {
                time2 += (char)(numberS[i]);
            }
            return time2;
        }

        /// <summary>
        /// Both tags are searched from the same current, so a closing tag found before its opening
        /// tag fails the check and gives null. On success current moves to the opening tag's start
        /// and endPos just past the closing tag: for "&lt;OPEN&gt;1.5&lt;/OPEN&gt;" at 0, the
        /// opening tag spans 0–6, the closing tag starts at 9, the value is "1.5" and endPos is 16.
        /// </summary>
        static string search(ref int current, ref int endPos, byte[] listArray, byte[] startIndicator, byte[] endIndicator)
        {
            int startI = DataBuffer.SearchBytes(current, listArray, startIndicator);
            int endI = DataBuffer.SearchBytes(current, listArray, endIndicator);
            int endTick = startI + startIndicator.Length;
            int startTick2 = endI + endIndicator.Length;
            if (!testIndexes(current, startI, endI, endTick, startTick2))
                return null;
            string time2 = getString(listArray, endTick, endI);
            current = startI;
            endPos = startTick2;
            return time2;
        }

        /// <summary>
        /// Returns the largest element, or 0 for an empty array; used to find the furthest tag end.
        /// </summary>
        static int findMaxV(int []ints)
        {
            int max = 0;
            if (ints.Length > 0)
            {
                max = ints[0];
                for (int i = 1; i < ints.Length; ++i)
                {
                    if (max < ints[i])
                        max = ints[i];
                }
            }
            return max;
        }

        /// <summary>
        /// All six fields are searched from the same starting current, so they may appear in any
        /// order, but each takes the first matching tag pair after current. A missing tag makes
        /// search return null, which then fails the parse inside the try, so it also yields null.
        /// current moves only after all six fields parse, so a failed record leaves it unchanged.
        /// </summary>
        static public BaseInterval load(ref int current, int period, byte[] listArray, bool last)
        {
            int startTick = current;
            int startOpen = 0;
            string line = search(ref startTick, ref startOpen, listArray, startTimeA, endTimeA);
            if (line == "")
                return null;
            DateTime time = new DateTime(1970,1,1,0,0,0);
            try 
            {
                time = time.AddSeconds(long.Parse(line));  
            } catch (Exception) { return null; }
            int startHigh = current;
            int startHigh2 = 0;
            line = search(ref startHigh, ref startHigh2, listArray, startOpenA, endOpenA);
            if (line == "")
                return null;
            double open = 0; 
            System.Globalization.NumberFormatInfo provider = new System.Globalization.NumberFormatInfo();
            provider.NumberDecimalSeparator = ".";
            try
            {
                open = double.Parse(line.Replace(',', '.'), provider);
            } catch (Exception) { return null; }
            
            int startLow = current;
            int startLow2 = 0;
            line = search(ref startLow, ref startLow2, listArray, startHighA, endHighA);
            if (line == "")
                return null;
            double hi = 0;
            try
            {
                hi = double.Parse(line.Replace(',', '.'), provider);
            } catch (Exception) { return null; }

            int startClose = current;
            int startClose2 = 0;
            line = search(ref startClose, ref startClose2, listArray, startLowA, endLowA);
            if (line == "")
                return null;
            double low = 0;
            try
            {
                low = double.Parse(line.Replace(',', '.'), provider);
            } catch (Exception) { return null; }

            int startVolume = current;
            int startVolume2 = 0;
            line = search(ref startVolume, ref startVolume2, listArray, startCloseA, endCloseA);
            if (line == "")
                return null;
            double close = 0;
            try
            {
                close = double.Parse(line.Replace(',', '.'), provider);
            } catch (Exception) { return null; }
            
            int time2 = current;
            int endPos = 0;
            line = search(ref time2, ref endPos, listArray, startVolumeA, endVolumeA);
            if (line == "")
                return null;
            int vol = 0;
            try
            {
                vol = Convert.ToInt32(line);
            } catch (Exception) { return null; }
            double[] d = new Double[]{time.Ticks, open, close, hi, low, vol};
            // Every end lies past current because its check passed, so a successful call always
            // advances current, and repeated calls walk the buffer record by record.
            current = findMaxV(new int[]{startOpen, startHigh2, startLow2, startClose2, startVolume2, endPos});
            return new BaseInterval(d, period, 0);
        }

        /// <summary>
        /// For the listed periods days is set to p × 60, so 15 gives 900; 0, 1440 and any unlisted
        /// value leave days as passed in. The return is 2 for 0, 0 for 1440 and 1 for everything
        /// else.
        /// </summary>
        static public int getWorkingDay(int p, ref int days)
        {
            int wp = p;
            switch(wp)
            {
                case 0:
                    return 2;
                case 1:
                    days = 60;
                    return 1;
                case 5:
                    days = 300;
                    return 1;
                case 15:
                    days = 900;
                    return 1;
                case 30:
                    days = 1800;
                    return 1;
                case 60:
                    days = 3600;
                    return 1;
                case 240:
                    days = 14400;
                    return 1;
                case 1440:
                    return 0;
                default:
                    return 1;
            }
        }
	}
}
