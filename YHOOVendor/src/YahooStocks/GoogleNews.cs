/*
 * Holds one news headline scraped from a quote page: its link, the symbol it was found for, and
 * source and age text that are filled in afterwards. It is turned into a NewsMessage once.
 */
using System;

using com.bravoro.zendetro.xmlmessage;

namespace YahooStocks
{
    internal class GoogleNews
    {
        internal const string NewsLinkMarker = "<a id=\"n-";

        private string link;
        private string caption;
        private string symbol;
        private string source;
        private string dateText;
        private bool isRead;

        internal GoogleNews(string link, string caption, string symbol)
        {
            this.link = link;
            this.caption = caption;
            this.symbol = symbol;
            isRead = false;
            dateText = "";
            source = "";
        }

        internal string Source
        {
            get { return source; }
            set { source = value; }
        }

        internal string DateText
        {
            get { return dateText; }
            set { dateText = value; }
        }

        internal bool IsRead
        {
            get { return isRead; }
        }

        /// <summary>
        /// Link and caption together form the key GoogleStockSource uses to keep one entry per
        /// headline. Symbol, source and date text do not affect it.
        /// </summary>
        public override int GetHashCode()
        {
            return (link + caption).GetHashCode();
        }

        internal NewsMessage ToNewsMessage()
        {
            // The item is marked read before the message is built, which stops GetNewsItems from
            // returning it again.
            isRead = true;
            NewsMessage message = new NewsMessage();
            message.NewsId = "";
            message.Headline = caption;
            DateTime time = DateTime.UtcNow;
            // e.g. "4 hours ago"
            string[] parts = dateText.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            // Only "N hour(s) ago" moves the time: "4 hours ago" gives the current UTC time minus
            // 4 hours. Any other text keeps the current UTC time.
            if (parts.Length == 3 && parts[1].StartsWith("hour") && parts[2] == "ago")
            {
                int hours = 0;
                if (int.TryParse(parts[0], out hours))
                    time = time.AddHours(-hours);
            }
            message.Utcdatetime = time.Ticks;
            // When no source was scraped, the link serves as the source.
            message.Source = source != "" ? source : link;
            message.Link = link;
            message.Content = message.Link;
            message.Category = "";
            message.Priority = "";
            message.Symbol = symbol;
            return message;
        }
    }
}
