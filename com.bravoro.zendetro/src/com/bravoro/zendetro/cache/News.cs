/*
 * Represents one news item copied from a NewsMessage into a data cache. It exposes the item's
 * fields, an Update event raised whenever Content is set, and fixed ITrade-style values so the
 * item can be listed beside trades. Items compare by their UTC time.
 */
using System;
using System.Runtime.CompilerServices;
using com.bravoro.zendetro.xmlmessage;

namespace com.bravoro.zendetro.cache
{
	public class News :DataCacheBusinessObject, IComparable
	{
		private EventHandler _updateHandler;

		string _newsId="";
		int _event;
		int _severity=-1;
		long _utcdatetime;
		string _content="";
		string _headline="";
		string _source="";
		/// <summary>
		/// Shared across all News instances; it numbers the items that arrive without a NewsId.
		/// </summary>
		static int _count;
		public string Link;
		public string Priority;
		public string Category;
		public string Symbol;

		/// <summary>
		/// Updates the content of the news.
		/// </summary>
		/// <param name="msg">NewsMessage</param>
		public void UpdateNews(NewsMessage msg)
		{
			// Going through the Content setter makes Update fire.
			Content = msg.Content;
		}

		/// <summary>
		/// This event is fired when news is updated
		/// </summary>
		public event System.EventHandler Update
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add{ 
				_updateHandler += value;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			remove {
				_updateHandler -= value;
			}
		}

		/// <summary>
		/// Fire that news is updated.
		/// </summary>
		protected virtual void OnUpdate()
		{
			// Raised with this item as sender; handlers are added through the synchronized
			// accessors.
			if (_updateHandler != null)
				_updateHandler(this,EventArgs.Empty);
		}
		public string NewsId
		{
			get { return _newsId; }
			set { _newsId = value; }
		}
		public int Event
		{
			get { return _event; }
			set { _event = value; }
		}
		public int Severity
		{
			get { return _severity; }
			set { _severity = value; }
		}
		public long Utcdatetime
		{
			get { return _utcdatetime; }
			set { _utcdatetime = value; }
		}

		private DateTime _dateTime;

		public DateTime DateTimeUTC
		{
			get { return _dateTime; }
		}

		public string Content
		{
			get { return _content; }
			// Every assignment fires Update, even when the value is unchanged.
			set { _content = value; OnUpdate();}
		}
		public string Caption
		{
			get { return _headline; }
			set { _headline = value; }
		}
		public string Source
		{
			get { return _source; }
			set { _source = value; }
		}


		public News(NewsMessage mess, BaseDataCache dataCache) : base(dataCache)
		{
			// A missing or empty NewsId takes the next counter value, so the first such item gets
			// "1" and the next "2".
			if (mess.NewsId == null || mess.NewsId == "")
				_newsId = (++_count).ToString();
			else
				_newsId = mess.NewsId;

			_event = mess.Event;
			_severity = mess.Severity;
			_utcdatetime = mess.Utcdatetime;
			_content = mess.Content;
			_headline = mess.Headline;
			_source = mess.Source;

			// Utcdatetime is read as DateTime ticks. DateTimeUTC is fixed here, so later
			// Utcdatetime changes do not affect it or CompareTo.
			_dateTime = new DateTime(_utcdatetime);

			Link = mess.Link;
			Priority = mess.Priority;
			Category = mess.Category;
			Symbol = mess.Symbol;

		}
		/// <summary>
		/// Fixed trade-style values: type 6, symbol "ALL", price -1, amount 1, always open and
		/// active; the description wraps the caption in brackets.
		/// </summary>
		public virtual String ITradeId { get { return NewsId; } }
		public virtual byte ITradeType { get { return 6; } }
		public virtual string ITradeSymbol { get { return "ALL"; } }
		public virtual float ITradePrice { get { return -1; } }
		public virtual long ITradeTime { get { return this.Utcdatetime; } }
		public virtual string ITradeDescription { get { return "[" + this.Caption + "]"; } }
		public virtual float ITradeAmount { get { return 1; } }
		public virtual bool ITradeisBuy { get { return false; } }
		public virtual bool ITradeisStop { get { return false; } }
		public virtual bool ITradeisOpen { get { return true; } }
		public virtual bool ITradeActive { get { return true; } }

		/// <summary>
		/// Orders by the DateTime built at construction; obj must be a News, or the cast throws.
		/// </summary>
		public int CompareTo(object obj)
		{
			return DateTime.Compare(_dateTime, ((News)obj)._dateTime);
		}
	}
}
