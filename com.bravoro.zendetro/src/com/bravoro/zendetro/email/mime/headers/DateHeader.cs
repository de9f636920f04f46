using System;

namespace com.bravoro.zendetro.email.mime.headers
{
	/// <summary>
	/// A mail message header that contains a date as defined by RFC 822.
	/// </summary>
	[System.Serializable]public class DateHeader : Header
	{
		private DateTime date;
		private string timezone;
		/// <summary>
		/// Creates a new DateHeader instance.
		/// </summary>
		/// <param name="headerName">The header's name</param>
		public DateHeader(string headerName) : base(headerName)
		{
		}

		/// <summary>
		/// Creates a new DateHeader instance.
		/// </summary>
		/// <param name="headerName">The header's name</param>
		/// <param name="headerBody">A string representation of the header's body</param>
		protected internal DateHeader(string headerName, string headerBody) : base(headerName, headerBody)
		{
		}

		/// <summary>
		/// Creates a new DateHeader instance.
		/// </summary>
		/// <param name="headerName">The header's name</param>
		/// <param name="headerValue">The date part of the header's body</param>
		public DateHeader(string headerName, DateTime headerValue) : base(headerName)
		{
			this.date = headerValue;
		}

		/// <summary>
		/// Parse the header body.
		/// </summary>
		public override void Parse() 
		{
			// Expects a leading day-name, then day, month, year, time and an optional zone after
			// the hyphen and comma clean-up. Any mismatch ends in the catch.
			try
			{
				//The following parsing code is quite flakey
				
				string hb = HeaderBody;
				//	Ignore comments also

				Comments = Parser.ExtractComments(ref hb);
				hb = Parser.Unquote(hb);

				//The very first example in RFC822 (4.1) has the date
				//as "21 Jun 82 10:26:43-PDT".  There are no spaces
				//in the zone name

				//	Remove punctuation

				hb = hb.Replace("-", " ");
				// Hyphens become spaces first, so "10:26:43-PDT" splits into time and zone.
				hb = hb.Replace(",", "").Trim();

				//	Count the number of components in the date

				string[] components = hb.Split(" ".ToCharArray());
			
				int day = 0, month = 0, year = 0;
				int hour = 0, minute = 0, second = 0;

				//	Work out what's in it 

				day = int.Parse(components[1]);
				month = Rfc822.GetMonth(components[2]);
				year = int.Parse(components[3]);

				//	Components are separated by ":" delimiters and there are
				//	typically either 2 or three of them.

				string[] hms = components[4].Split(":".ToCharArray());

				// Minutes and seconds are optional and default to 0.
				hour = int.Parse(hms[0]);
		
				if (hms.Length > 1)
				{
					minute = int.Parse(hms[1]);
				}

				if (hms.Length > 2)
				{
					second = int.Parse(hms[2]);
				}

				// The zone is kept only as text and never applied to the date.
				date = new DateTime(year, month, day, hour, minute, second);

				if(components.Length > 5)
				{
					timezone = components[5];
				}
			}
			catch
			{
				//If it all goes pearshaped, use the current date
				//a least that way all messages have some date
				//even if it might be wrong

				date = DateTime.Now;
				// On failure the date is the local current time and the whole body is kept as
				// comments.
				Comments = HeaderBody;
			}
		}

		/// <summary>
		/// Gets or sets the date part of the header as a DateTime structure.
		/// </summary>
		public DateTime Date
		{
			set
			{
				this.date = value;
			}

			get 
			{
				return this.date;
			}
		}

		/// <summary>
		/// Returns a string representation of this header
		/// </summary>
		/// <returns>A string representation of this header</returns>
		public override string ToString()
		{
			// Written in RFC 1123 form; the stored zone text is not included.
			return this.HeaderName + 
				Message.HeaderDelimiter + 
				this.date.ToString("r");
		}
	}
}
