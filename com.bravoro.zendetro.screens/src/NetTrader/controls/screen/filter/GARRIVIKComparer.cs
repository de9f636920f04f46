using System;
using System.Text.RegularExpressions;
using com.bravoro.zendetro.util;

namespace NetTrader.controls.screen.filter
{
	/// <summary>
	/// The column data comparer
	/// </summary>
	public class GARRIVIKComparer
	{
        private bool enabled = true;
		int code = -1;  // condition code

        public bool Enabled
        {
            get
            {
                return enabled;
            }

            set
            {
                enabled = value;
            }
        }

        public int Code
		{
			get
			{
				return code;
			}

			set
			{
				code = value;
			}
		}

		public GARRIVIKComparer(int code)
		{
			this.code = code;
		}
		public GARRIVIKComparer()
		{
		}

		/// <summary>
		/// static. gets the array of the conditions that can be used to compare
		/// </summary>
		/// <returns>conditions arrat</returns>
		public static string[] GetConditions()
		{
            string[] result = new string[6];

			result[EQUAL] = "=";
			result[NOTEQUAL] = "<>";
			result[PRESENT] = Resources.getResource("message_filter.present");
			result[NOTPRESENT] = Resources.getResource("message_filter.notpresent");
			result[MORE] = ">";
			result[LESS] = "<";
			
			return result;
		}

		/// <summary>
		/// Converts the code to is descriptive string representation
		/// </summary>
		/// <returns>the string name of comparer</returns>
		public override string ToString()
		{
			switch(code)
			{
				case EQUAL:
					return "=";
				case NOTEQUAL:
					return "<>";
				case PRESENT:
					return Resources.getResource("message_filter.present");
				case NOTPRESENT:
					return Resources.getResource("message_filter.notpresent");
				case MORE:
					return ">";
				case LESS:
					return "<";
			}
			return base.ToString();
		}

		/// <summary>
		/// Correctly performs the comparsing with each comparer
		/// for example the dates will be parsed and comparsed correctly
		/// </summary>
		/// <param name="source">source string (in table)</param>
		/// <param name="what">what you need to compare with</param>
		/// <param name="type">type of the body (STRING, NUMERIC, DATA)</param>
		/// <returns>true if the values are matched by the condition codes</returns>
		public bool Compare(string source, string what, int type)
		{
            // Wildcards are honoured only for the four text conditions; MORE and LESS treat ? and
            // * as plain text.
            if (code < MORE)
            {
                if (what.Contains("?") || what.Contains("*"))
                {
                    return CompareLike(source, what, type);
                }
            }

			switch(code)
			{
				case EQUAL:
					// Equality ignores leading and trailing spaces on both sides.
					return source.Trim() == what.Trim();
				case NOTEQUAL:
					return source.Trim() != what.Trim();
				case PRESENT:
					return (source.Trim().IndexOf(what.Trim()))!=-1;
				case NOTPRESENT:
					return (source.Trim().IndexOf(what.Trim()))==-1;
				case MORE:
					if(type==STRING) 
						return source.CompareTo(what) > 0;
					else if(type==NUMERIC)
						return compareNumeric(source, what);
					else
						return compareDate(source, what);
				case LESS:
					if(type==STRING) 
						return source.CompareTo(what) < 0;
					else if(type==NUMERIC)
						return compareNumeric(what, source);
					else
						return compareDate(what, source);
			}
			return false;
		}

        private bool CompareLike(string source, string what, int type)
        {
            // convert to regexps
            what = Regex.Escape(what).Replace(@"\?", ".").Replace(@"\*", ".*");
            if (code == EQUAL || code == NOTEQUAL)
                what = "^" + what + "$";
            // Wildcard matching always ignores case, unlike the plain conditions.
            bool result = Regex.IsMatch(source, what, RegexOptions.IgnoreCase | RegexOptions.Multiline);
            if (code == NOTEQUAL || code == NOTPRESENT)
                return !result;
            return result;

        }
		
		/// <summary>
		/// Compares the numeric type fields
		/// </summary>
		/// <param name="source">source</param>
		/// <param name="what">what to compare</param>
		/// <returns>true if matches</returns>
		protected bool compareNumeric(string source, string what)
		{
			try
			{
				string s1 = source;
				double src;
                // An empty value counts as 0.
                if (s1.Length == 0)
                {
                    src = 0;
                }
				else
				{
					// Spaces, currency and index codes and plus signs are stripped first, so "1
					// 000 USD" parses as 1000.
					foreach(string instr in instrs)
					{
						s1 = s1.Replace(instr, "");
					}
					src = double.Parse(s1);
				}
				string s2 = what;
				double ws;
                if (s2.Length == 0)
                {
                    ws = 0;
                }
				else
				{
					foreach(string instr in instrs)
					{
						s2 = s2.Replace(instr, "");
					}
					ws = double.Parse(s2);
				}
				bool	r = src > ws;
				return r;
			}
			catch(Exception)
			{
				// When a value does not parse, falls back to ordinal text comparison.
				return source.CompareTo(what) > 0;
			}
		}

		/// <summary>
		/// Compares the DateTime types
		/// </summary>
		/// <param name="source">source</param>
		/// <param name="what">what to compare</param>
		/// <returns>true if the condition matches</returns>
		protected bool compareDate(string source, string what)
		{
			try
			{
				string tsource = source;
                double source_tick;
                // An empty date counts as tick 0, earlier than any real date.
                if (tsource.Length == 0)
                    source_tick = 0;
                else
                {
                    DateTime dtSource = Convert.ToDateTime(tsource);
                    source_tick = dtSource.Ticks;
                }
                string twhat = what;
                double what_tick;
                if (twhat.Length == 0)
                    what_tick = 0;
                else
                    what_tick = Convert.ToDateTime(twhat).Ticks;
				return source_tick > what_tick;
			}
			catch(Exception)
			{
				return source.CompareTo(what) > 0;
			}
		}

		/// <summary>
		/// Tokens removed from numeric text before parsing.
		/// </summary>
		public static string[] instrs = new string[]{" ", "USD", "EUR", "JPY", "AUD", "CHF", "CAD", "GBP", "NZD", "NASD", "SP500", "+"};
		/// <summary>
		/// Condition codes index the array from GetConditions, so they must stay 0 to 5 in this
		/// order.
		/// </summary>
		public const int EQUAL = 0;
		public const int NOTEQUAL = 1;
		public const int PRESENT = 2;
		public const int NOTPRESENT = 3;
		public const int MORE = 4;
		public const int LESS = 5;
		/// <summary>
		/// Value types passed as type to Compare; any value other than STRING or NUMERIC is
		/// compared as a date.
		/// </summary>
		public const int STRING = 1;
		public const int NUMERIC = 2;
		public const int DATA = 3;
	}
}
