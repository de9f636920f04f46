/*
 * A table row wrapping one News object: it maps the news fields to eight columns, formats and
 * compares cell values for the news grid, and forwards the news object's Update event to its own
 * item listeners. Dispose removes that event subscription again.
 */
using System;
using System.Collections;
using com.bravoro.zendetro.gui.element;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.cache
{
	public class NewsItem:BaseItem, ITableItem, IDisposable
        {
		private News news;
		
		private bool isHeader;
		
		private string itemId = "";
		
		/// <summary>
		/// Shared counter for news without an id: successive such items get "1", "2" and so on
		/// across all instances.
		/// </summary>
		private static int idCount = 0;
		
		private ArrayList itemListeners = new ArrayList();
		
		private string[] headerValues = new string[]{"news.received", "news.source", "news.subject", "news.content", "news.category", "news.symbol", "news.priority"};
		public NewsItem(News news, SessionSettings sessionSettings) : base(sessionSettings)
		{
			this.news = news;
			if (this.news != null)
			{
				// This subscription is paired with the unsubscribe in Dispose.
				this.news.Update += new System.EventHandler(this.NewsChanged);
			}
			if (news.NewsId == null)
			{
				{
					itemId = (++idCount).ToString();
				}
			}
			else
			{
				itemId = news.NewsId;
			}
		}
		
		public News News
		{
			get
			{
				return this.news;
			}
		}
		public NewsItem() : base(null)
		{
		}
		public void  Dispose()
		{
			if (news != null)
			{
				this.news.Update -= new System.EventHandler(this.NewsChanged);
			}
		}

		private void  NewsChanged(object sender, System.EventArgs e)
		{
			fireUpdate();
		}
		/// <summary>
		/// News rows are never editable, and the ref arguments are left as passed.
		/// </summary>
		public bool getEditable(int column, ref object initValue, ref int dynPropType, ref string[] variants, ref bool enableEditVariants, ref int presicion, ref decimal increment, ref bool isButton, ref decimal min, ref decimal max, ref bool autoApply, Hashtable rt)
		{
			return false;
		}
		public string ItemId
		{
			get
			{
				return this.itemId;
			}
		}
		
		/// <summary>
		/// The static column array has eight entries, so every row reports 8 columns.
		/// </summary>
		public int ColumnCount(Hashtable rt)
		{
			return columns.Length;
		}
		
		/// <summary>
		/// Method informs protifolio informer item of difference
		/// </summary>
		public virtual void  fireUpdate()
		{
			// Listeners are called in the order they were added; addItemListener ignores a
			// listener that is already registered.
			for (int i = 0; i < itemListeners.Count; i++)
				((IItemListener)itemListeners[i]).updateItem(this);
		}
		
		public virtual void  addItemListener(IItemListener listener)
		{
			if (!itemListeners.Contains(listener))
				itemListeners.Add(listener);
		}
		
		public virtual void  removeItemListener(IItemListener listener)
		{
			if (itemListeners.Contains(listener))
				itemListeners.Remove(listener);
		}

		public virtual object getValue(int column, Hashtable rulesTable)
		{
			switch (column)
			{
				case 0:
					// The stored UTC ticks are turned into local time using the session settings
					// and the news data cache.
					return Utils.getLocalTime(new DateTime(news.Utcdatetime), sessionSettings, news.DataCache);
				case 1:
					return news.Source;
				case 2:
					return news.Caption;
				case 3:
                    // Content longer than 50 characters is cut: a 120-character text shows its
                    // first 50 characters plus "...", 53 characters in all.
                    if (news.Content != "")
                    {
                        if (news.Content.Length > 50)
                            return news.Content.Substring(0, 50) + "...";
                        else
                            return news.Content;
                    }
                    else
                        return "";
				case 4:
					return news.Category;
				case 5:
					return news.Symbol;
				case 6:
					return news.Priority;
				case 7:
					return news.Link;
			}
			// Any column outside 0 to 7 is rejected with an ArgumentException.
			throw new System.ArgumentException("Illegal column number for News: " + column);
		}

        /// <summary>
        /// Returns display text and hands out the raw value through the out parameter; null shows
        /// as an empty string.
        /// </summary>
        public virtual string getColumnLabel(int column, Hashtable rulesTable, out object value)
		{
			value = getValue(column, rulesTable);
			if (value is string)
			{
				return value.ToString();
			}
			else if (value is DateTime)
			{
				return ((DateTime) value).ToString();
			}
			else if (value == null)
			{
				return "";
			}
			else
			{
				return value.ToString();
			}
		}

		/// <summary>
		/// obj must be another table item. The type of this row's value picks the comparison.
		/// </summary>
		public virtual int compareTo(int column, object obj)
		{
			ITableItem i = (ITableItem) obj;
			object v1 = getValue(column, null);
			object v2 = i.getValue(column, null);
			// Floats compare by their difference times 1000, cut to an int, so values closer than
			// 0.001 count as equal: 1.0005 against 1.0 gives 0.
			if (v1 is string)
				return ((string) v1).CompareTo((string) v2);
			else if (v1 is int)
				return (int)v1 - (int)v2;
			else if (v1 is float)
				return (int)(((float)v1 - (float)v2) * 1000);
			else if (v1 is DateTime)
			{
				// Dates compare by ticks and give -1, 0 or 1.
				long	vr2 = ((DateTime)v2).Ticks,
						vr1 = ((DateTime)v1).Ticks;
				if(vr2 > vr1)
					return -1;
				else if(vr2 < vr1)
					return 1;
				else
					return 0;
			}
			else
				return v1.ToString().CompareTo(v2.ToString());
		}

		protected virtual string GetHeaderValue(int column)
		{
			return headerValues[column];
		}

		protected virtual string GetHeaderColumnLabel(int column)
		{
			return Resources.getResource(GetHeaderValue(column));
		}
		
		public bool IsHeader
		{
			get
			{
				return isHeader;
			}
			
			set
			{
				this.isHeader = value;
			}
		}
		
		public ColumnParams GetColumnParams(int i, Hashtable rulesTable)
		{
			return columns[i];
		}
		
		public override string ToString()
		{
			return itemId;
		}

		// static information of columns
		private static ColumnParams[] columns = new ColumnParams[]{new ColumnParams("news.received", Resources.getResource("news.received"), "News received", 150, 10, false, true, false), 
				new ColumnParams("news.source", Resources.getResource("news.source"), "News source", 100, 11, false, true, true), 
				new ColumnParams("news.subject", Resources.getResource("news.subject"), "News subject", 200, 0, false, true, false), 
				new ColumnParams("news.content", Resources.getResource("news.content"), "News content", 250, 0, false, true, false), 
				new ColumnParams("news.category", Resources.getResource("news.category"), "News category", 100, 0, false, false, false), 
				new ColumnParams("news.symbol", Resources.getResource("news.symbol"), "News symbol", 100, 0, false, false, false), 
				new ColumnParams("news.priority", Resources.getResource("news.priority"), "News priority", 100, 0, false, false, false),
        new ColumnParams("news.link", Resources.getResource("news.link"), "", 100, 0, false, true, false)};
	}
}
