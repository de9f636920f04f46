/*
 * Formats doubles and longs as grouped number strings through a private NumberFormatInfo seeded
 * from the current culture. Positive values can get a caller-set prefix, and the fraction-digit
 * setters change the digits that FormatDouble uses.
 */
using System;
using System.Globalization;

namespace com.bravoro.zendetro
{
	public class DecimalFormat
	{
		public DecimalFormat()
		{
			nf.NumberGroupSizes = NumberFormatInfo.CurrentInfo.NumberGroupSizes;
			nf.NumberDecimalSeparator = System.Globalization.NumberFormatInfo.CurrentInfo.PercentDecimalSeparator;
			nf.NumberGroupSeparator = System.Globalization.NumberFormatInfo.CurrentInfo.PercentGroupSeparator;
			nf.PositiveSign = System.Globalization.NumberFormatInfo.CurrentInfo.PositiveSign;
			nf.NegativeSign = System.Globalization.NumberFormatInfo.CurrentInfo.NegativeSign;
			nf.NumberDecimalDigits = System.Globalization.NumberFormatInfo.CurrentInfo.PercentDecimalDigits;
		}
		bool groupingUsed = false;
		NumberFormatInfo nf= new NumberFormatInfo();

		public NumberFormatInfo getNumberFormatInfo()
		{
			return nf;
		}
		/// <summary>
		/// NaN and any formatting exception both give "0". Only values above zero get the prefix,
		/// so zero and negatives show just the culture sign. Example: with prefix "+", two digits,
		/// ',' grouping and '.' decimal, 1234.5 becomes "+1,234.50".
		/// </summary>
		public string FormatDouble(double f)
		{
			if(double.IsNaN(f))
				return "0";
			string perefixChar = "";
			if(f>0)
				perefixChar = perPositive;

			try{
				return perefixChar+f.ToString("N", nf);
			}
			catch(System.Exception)
			{
				return "0";
			}
		}
		public string FormatLong(long f)
		{
			string perefixChar = "";
			if(f>0)
				perefixChar = perPositive;
			// N0 drops the fraction regardless of NumberDecimalDigits.
			return perefixChar+f.ToString("N0", nf);
		}
		public void setMaximumFractionDigits(int t)
		{
			nf.NumberDecimalDigits = t;
		}
		public void setMinimumFractionDigits(int t)
		{
			nf.NumberDecimalDigits = t;
		}
		public bool GroupingUsed
		{
			get
			{
				return groupingUsed;
			}
			set
			{
				groupingUsed = value;
			}
		}
		string perPositive = "";
		public void setPositivePrefix(string t)
		{
			perPositive = t;
		}

	}
}
