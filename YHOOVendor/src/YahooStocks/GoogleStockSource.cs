/*
 * Supplies history and quotes for the Google feed. Pages are downloaded through the base class's
 * DownloadText and turned into DataTables with ParseCsv. History is a single CSV download. Quotes
 * are scraped from each symbol's HTML page into one comma-separated line whose fields follow
 * YQL_Fields. Scraping also collects headlines into the news table, and GetNewsItems hands out
 * each headline once.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using System.Data;
using System.Collections;
using System.Globalization;

using com.bravoro.zendetro.xmlmessage;
using com.bravoro.zendetro.util;

using FinanceClient;
using YHOOVendor;

namespace YahooStocks
{
    internal class GoogleStockSource : StockDataSource
    {
        private const string Price_URL = "http://finance.google.com/finance/historical?q={0}&histperiod={1}&startdate={2}&enddate={3}&output=csv";
        /// <summary>
        /// These are the column names of the quote table. FetchInformationFromGoogle must return
        /// its nine values in this order: price, open, high, low, volume, after hours, change,
        /// trade date, trade time.
        /// </summary>
        private const string YQL_Fields = "l1 o h g k3 p c d1 t1";
        private string authProp;

        /// <summary>
        /// Maps GoogleNews hash codes to items, so a headline seen again on a later page is not
        /// stored twice.
        /// </summary>
        private Hashtable news = new Hashtable();

        internal GoogleStockSource()
        {
        }

        internal void Login(string login, string password)
        {
            this.authProp = HttpUtils.GetAuthToken(login,password);
            HttpUtils.FetchTransactions(authProp);
        }

        private string GoogleGetDate(DateTime dt)
        {
            // Produces URL-encoded "Mon D, YYYY" text. For example, March 5 becomes "Mar+5%2c+"
            // followed by the year. The month name is always US English, whatever the current
            // culture.
            string format = "{0}+{1}%2c+{2}";
            return string.Format(format, dt.ToString("MMM", CultureInfo.CreateSpecificCulture("en-US")),
                        dt.Day, dt.Year);
        }

        internal override DataTable GetHistory(string baseSymbol, ISymbolParser parser, DateTime startTime, DateTime endTime, Period period)
        {
            if (baseSymbol == null || baseSymbol.Length < 1)
                return null;
            string periodStr = "";
            // Only daily and weekly history are offered here. Every other period returns null
            // before any download.
            switch (period)
            {
                case Period.Day:
                    periodStr = "daily";
                    break;
                case Period.Week:
                    periodStr = "weekly";
                    break;
                default:
                    return null;
            }

            string url = string.Format(Price_URL, UrlSymbol(baseSymbol, parser), periodStr,
                                       GoogleGetDate(startTime), GoogleGetDate(endTime));
            string csvContent = DownloadText(url);

            // Convert into a data table
            DataTable dt = ParseCsv(csvContent);

            return dt;
        }

        protected override string UrlSymbol(string baseSymbol, ISymbolParser parser)
        {
            // Forex pairs lose the slash, so "EUR/USD" becomes "EURUSD", without the base class's
            // "=x" suffix. Other symbols pass through unchanged, spaces included.
            if (parser != null && baseSymbol != null && parser.IsForex(baseSymbol))
            {
                return baseSymbol.Replace("/", "");
            }
            return baseSymbol;
        }

        internal List<NewsMessage> GetNewsItems()
        {
            List<NewsMessage> nLst = new List<NewsMessage>();
            foreach(GoogleNews nn in news.Values)
            {
                if(! nn.IsRead)
                    nLst.Add(nn.ToNewsMessage());
            }
            return nLst;
        }

        private string FindGoogleQuery(string baseSymbol)
        {
            string url = "http://finance.google.com/finance?q=" + baseSymbol; 
            return DownloadText(url);
        }

        /// <summary>
        /// Finds key after pos, then the next &lt;span after it, and returns that span's text via
        /// GetValue. If either is missing it returns "N/A" and leaves pos at -1, so the next search
        /// starts again at the top of the page.
        /// </summary>
        private string FindItem(string output, string key, ref int pos)
        {
            pos = output.IndexOf(key, pos + 1);
            if (pos > -1)
                pos = output.IndexOf(@"<span", pos);
            if(pos <= -1)
                return "N/A";
            return GetValue(output, ref pos);
        }

        private string FetchInformationFromGoogle(string output, string symbol)
        {
	        // get all results
            int pos = output.IndexOf("<a id=\"n-"); 
            // Each news anchor runs up to the next one, which starts at last_a. Source and date
            // are only taken when found before last_a, so one headline cannot pick up another's
            // details.
            while (pos > -1)
    	    {
    	        pos = pos + "<a id=\"n-".Length;
    		    int last_a = output.IndexOf("<a id=\"n-", pos); 

                // calculate link
    		    string key = "href=\"";
    		    int linkBegin = output.IndexOf(key, pos);		// <a hre ...>
    		    if(linkBegin > -1)
    		    {
    			    linkBegin = linkBegin + key.Length;
    			    int linkEnd = output.IndexOf("\"", linkBegin);		// <a hre = " http:....0099... " >
    			    string link = output.Substring(linkBegin, linkEnd - linkBegin);

    			    int captionBegin = output.IndexOf(">", linkEnd) + 1;
    			    int captionEnd = output.IndexOf("<", captionBegin);
    			    string caption = output.Substring(captionBegin, captionEnd - captionBegin);

    			    GoogleNews news = new GoogleNews(link, caption, symbol);
    			    int nnn = news.GetHashCode();
    			    // The local news hides the field, hence this.news. A headline that is already
    			    // stored keeps its first entry.
    			    if(!this.news.ContainsKey(nnn))
    			    {
    				    this.news[nnn] = news;
    			    }

    			    // get data about source;
    			    string skey = "class=source>";
    			    int sourceBegin = output.IndexOf(skey, captionEnd);
    			    if(sourceBegin > -1 && (last_a == -1 || sourceBegin < last_a))
    			    {
    				    sourceBegin = sourceBegin + skey.Length;
    				    int sourceEnd = output.IndexOfAny("<>".ToCharArray(), sourceBegin);
    				    news.Source = output.Substring(sourceBegin, sourceEnd - sourceBegin);

    				    string dkey = "class=date>";
    				    int dateBegin = output.IndexOf(dkey, sourceEnd);
    				    if(dateBegin > -1 && (last_a == -1 || dateBegin < last_a))
    				    {
    					    dateBegin = dateBegin + dkey.Length;
    					    int dateEnd = output.IndexOf("<", dateBegin);
    					    news.DateText = output.Substring(dateBegin, dateEnd - dateBegin);
    				    }
    			    }
    		    }
    		    pos = last_a;
    	    }

            // "Price"
            pos = output.IndexOf(@"""pr""");
            // Price is the text of the element after the "pr" id. Open, high, low and volume are
            // then searched in turn, each after the previous match, so the page must list them in
            // that order.
            string price = (pos > -1) ? GetValue(output, ref pos) : "N/A";

            // "Open"
            string open = FindItem(output, "" + "Open:", ref pos);

            // "Hight"
            string high = FindItem(output, "High:", ref pos);

            // "Low"
            string low = FindItem(output, "Low:", ref pos);

            // "Vol"
            string volume = FindItem(output, "Vol:", ref pos);

            // A volume such as "1.5M" becomes 1500000. Otherwise the text before any dot is kept
            // without commas, so "12,345" becomes "12345". An M value that does not parse to a
            // positive number is left as it was.
            if(volume.EndsWith("M"))
            {
                double v = Utils.ParseDouble(volume.Replace("M", ""));
                if(v > 0)
                {
                    v *= 1000000;
                    volume = ((int) v).ToString();
                }
            }
            else
            {
                volume = volume.Split('.')[0].Replace(",", "");
            }

            // "Pre-Market" ==> "After Hours"
            pos = output.IndexOf("Pre-Market:", pos + 1);
            string afterHours = (pos > -1) ? GetValue(output, ref pos) : "N/A";

            // "Change"
	        string change = "N/A - N/A";

            string lastTradeDate = "N/A";

            // "Trade Time"
            string lastTradeTime = "N/A";
	
	        // Change
            string substring = @"&nbsp;";	
	        // The change block starts at "&nbsp;=". The text between the next two &nbsp; markers
	        // becomes the price when no "pr" element was found. The amount and the percent follow,
	        // so "+0.50" and "(1.2%)" give "+0.50 - 1.2".
	        pos = output.IndexOf(substring + "="); 
	        if(pos > -1)
	        {
                // last time
                pos = output.IndexOf(substring, pos + substring.Length);
                pos += substring.Length;
                int c1 = output.IndexOf(substring, pos);
                if (price == "N/A" && c1 > -1)
                    price = output.Substring(pos, c1 - pos);

		        change = FindItem(output, substring, ref pos) + " - " +
                         FindItem(output, "span>", ref pos).
                                    Replace("(", "").Replace(")", "").Replace("%", "");
		        // Last date
		        lastTradeTime = FindItem(output, "span>", ref pos);
                DateTime mDate = DateTime.UtcNow;
                // The scraped time has no year, so the current UTC year is put in front before
                // parsing. If parsing fails, the date stays "N/A" and the time keeps the text with
                // the year in front.
                lastTradeTime = mDate.Year + " " + lastTradeTime;
                DateTime gmtDate;
                if (DateTime.TryParse(lastTradeTime, out gmtDate))
                {
                    lastTradeDate = gmtDate.Month + "/" + gmtDate.Day + "/" + gmtDate.Year;
                    lastTradeTime = gmtDate.ToShortTimeString();
                }
	        }

            // create string from all values
            return price.Replace(",", "") + "," + open.Replace(",", "") + "," + high.Replace(",", "") + "," +
                    low.Replace(",", "") + "," + volume + "," +
                    afterHours.Replace(",", "") + "," + change.Replace(",", "") + "," + lastTradeDate + "," + lastTradeTime;
        }

        /// <summary>
        /// Returns the text between the first "&gt;" after pos and the next "&lt;", and moves pos
        /// to that "&lt;" so later searches go on from there. An empty or unclosed value returns ""
        /// and leaves pos one past where it was.
        /// </summary>
        private string GetValue(string output, ref int pos)
        {
            pos = pos + 1;
            int valBegin = output.IndexOf(">", pos) + 1;
            if (valBegin > 0)
            {
                int valEnd = output.IndexOf("<", valBegin);
                if (valEnd > -1 && valEnd > valBegin)
                {
                    pos = valEnd;
                    return output.Substring(valBegin, valEnd - valBegin);
                }
            }
            return "";
        }

       internal override DataTable GetQuotes(string[] realSymbols, ISymbolParser parser)
        {
            // Each symbol costs one page download. Commas are stripped from the values so every
            // line has as many fields as the header, which ParseCsv needs before it fills a row.
            string csvContent = YQL_Fields.Replace(" ", ",");
            for (int i = 0; i < realSymbols.Length; i++)
            {
                string symbol = UrlSymbol(realSymbols[i], parser);
                // get all topics
                string output = FindGoogleQuery(symbol);
                // phrase and build
                string ret = FetchInformationFromGoogle(output, symbol);
                csvContent += "\n" + ret;
            }
           
            // Convert into a data table
            DataTable dt = ParseCsv(csvContent);
            return dt;
        }
    }
}
