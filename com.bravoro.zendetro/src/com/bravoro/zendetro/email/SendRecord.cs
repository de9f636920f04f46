/*
 * Holds the outcome of one e-mail send, built through GetSuccess or GetFailed, which stamp the
 * local time and shorten the body text. The remaining members expose a record as a seven-column
 * table row, by label, by raw value or by comparison.
 */
using System;

namespace com.bravoro.zendetro.email
{
	/// <summary>
	/// This class contain message sender data.
	/// </summary>
	public class SendRecord
	{
		private bool _success;
		private DateTime _time; // local time of message sent
		private string _message; // if sending failed then _message contain fail reason
		private string _mailTo;
		private string _mailFrom;
		private string _subject;
		private string _text;

		#region public properties

		public bool Success { get { return _success; } }
		public DateTime Time { get { return _time; } }
		public string Message { get { return _message; } }

		public string MailTo { get { return _mailTo; } }
		public string MailFrom { get { return _mailFrom; } }
		public string Subject { get { return _subject; } }
		public string Text { get { return _text; } }

		#endregion

		public static SendRecord GetSuccess(string mailTo, string mailFrom, string subject, string text)
		{
			SendRecord sRec = new SendRecord();
			sRec._success = true;
			sRec._time = DateTime.Now;

			sRec._mailTo = mailTo;
			sRec._mailFrom = mailFrom;
			sRec._subject = subject;
			// Text longer than 21 characters is cut to its first 20 plus "...": a 25-character
			// body becomes 23 characters, while one of exactly 21 is kept whole.
			sRec._text = text.Length > 21 ? text.Substring(0, 20) + "..." : text;

			sRec._message = "";


			return sRec;
		}

		public static SendRecord GetFailed(string mailTo, string mailFrom, string subject, string text, string reason)
		{
			SendRecord sRec = new SendRecord();
			sRec._success = false;
			sRec._time = DateTime.Now;

			sRec._mailTo = mailTo;
			sRec._mailFrom = mailFrom;
			sRec._subject = subject;
			sRec._text = text.Length > 21 ? text.Substring(0, 20) + "..." : text;

			sRec._message = reason;

			return sRec;
		}

		#region table view item

		public string ItemId { 
			get {
				// SendRecord does not override GetHashCode, so this is the default object hash as
				// text.
				return this.GetHashCode().ToString();
			}
		} 

		//ColumnTag
		//	0 - Status
		//	1 - Time of sending
		//	2 - Mail To...
		//	3 - Mail from...
		//	4 - Mail subject
		//	5 - Mail text
		//	6 - Error message

		public int ColumnCount 
		{
			get
			{
				// Matches column indices 0 to 6 as listed above, used by getColumnLabel, getValue
				// and compareTo.
				return 7;
			}
		}

		public string getColumnLabel(int column)
		{
			switch(column)
			{
				case 0:
					// The status label is looked up in resources under the key success or fail.
					if(_success)
					{
                        return com.bravoro.zendetro.util.Resources.getResource("success");
					}
					else
					{
                        return com.bravoro.zendetro.util.Resources.getResource("fail");
					}
				case 1:
					// The time column shows the local long time only, without the date.
					return _time.ToLongTimeString();
				case 2:
					return _mailTo;
				case 3:
					return _mailFrom;
				case 4:
					return _subject;
				case 5:
					return _text;
				case 6:
					return _message;
                default:
                    // Any index outside 0 to 6 yields an empty string.
                    return "";
			}
		}

		public object getValue(int column)
		{
			switch(column)
			{
				case 0:
					return _success;
				case 1:
					return _time; 
				case 2:
					return _mailTo;
				case 3:
					return _mailFrom;
				case 4:
					return _subject;
				case 5:
					return _text;
				case 6:
					return _message;
                default:
                    // Out-of-range columns return an empty string rather than null.
                    return "";
			}
		}

		public int compareTo(int column, object obj)
		{
			int casted = 0;
			int other = 0;
			
			switch(column)
			{
				case 0: // Status
					casted  = (_success)? 1 : 0;
					// obj must be the value that getValue returns for the same column; any other
					// type throws InvalidCastException.
					other = ((bool)obj)? 1: 0;
					// Gives other minus this: when this record succeeded (1) and obj is false (0),
					// the result is -1.
					return other - casted;
				case 1:
					// The remaining columns compare this record's value with obj, giving a
					// positive result when this value is later or greater.
					return _time.CompareTo((DateTime)obj);
				case 2:
					return _mailTo.CompareTo((string)obj);
				case 3:
					return _mailFrom.CompareTo((string)obj);
				case 4:
					return _subject.CompareTo((string)obj);
				case 5:
					return _text.CompareTo((string)obj);
				case 6:
					return _message.CompareTo((string)obj);
                default:
                    return 0;
			}
		}

		#endregion
	}
}
