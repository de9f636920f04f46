/*
 * Fetches price history and current quotes as CSV over HTTP and converts the text into DataTables.
 * For history, one URL is built by filling in the bracketed placeholders. Quotes are split across
 * several concurrent downloads, each filling its own PendingDownload slot in requests. GetQuotes
 * waits on Wait until every slot is done, then merges the replies line by line. Subclasses share
 * DownloadText and ParseCsv and may override UrlSymbol, GetHistory and GetQuotes.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Collections;

using System.Threading;
using System.Data;
using System.Timers;

using com.bravoro.zendetro;
using com.bravoro.zendetro.commons.connection;
using com.bravoro.zendetro.util;
using com.bravoro.zendetro.xmlmessage;
using YHOOVendor;

namespace YahooStocks
{
    internal class StockDataSource
    {
        private const string QUERY_StartMonth = "[startMonth]";
        private const string QUERY_StartDay = "[startDay]";
        private const string QUERY_StartYear = "[startYear]";
        private const string QUERY_EndMonth = "[endMonth]";
        private const string QUERY_EndDay = "[endDay]";
        private const string QUERY_EndYear = "[endYear]";
        private const string QUERY_Symbol = "[symbol]";
        private const string QUERY_Period = "[period]";
        private const string QUERY_Fields = "[commands]";

        private const string YahooUrl = "http://ichart.finance.yahoo.com/table.csv?s=" + QUERY_Symbol + "&"
                                        + "a=" + QUERY_StartMonth + "&"
                                        + "b=" + QUERY_StartDay + "&"
                                        + "c=" + QUERY_StartYear + "&"
                                        + "d=" + QUERY_EndMonth + "&"
                                        + "e=" + QUERY_EndDay + "&"
                                        + "f=" + QUERY_EndYear + "&"
                                        + "g=" + QUERY_Period + "&ignore=.csv";

        /// <summary>
        /// These base quote fields are fetched together in one request. Each code in YQL_Additional
        /// gets a request of its own and becomes an extra column, 17 columns in all.
        /// </summary>
        private const string YQL_Fields = "b b3 a b2 c k2 c6 o h g p l1 d1 t1";
        private const string YQL_Additional = "a5 b6 k3";
        private const string YahooCurrentUrl = "http://download.finance.yahoo.com/d/quotes.csv?"
                                                + "s=" + QUERY_Symbol + "&"
                                                + "f=" + QUERY_Fields + "&"
                                                + "e=.csv";
        /// <summary>
        /// Holds one slot per download of the current GetQuotes call. It is replaced on each call
        /// and read by Wait.
        /// </summary>
        private PendingDownload[] requests = null; 

        /// <summary>
        /// Returns true when no download was started or every slot is completed; a null slot counts
        /// as done.
        /// </summary>
        private bool Wait()
        {
            if (requests == null)
                return true;
            for (int i=0; i<requests.Length; i++)
            {
                if (requests[i] != null && ! requests[i].IsCompleted)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// A WebException gives an empty string, which ParseCsv turns into an empty table; other
        /// exceptions reach the caller. The URL passes through ServiceUrl, so a configured base
        /// address applies here too.
        /// </summary>
        protected string DownloadText(string url)
        {
            string responseFromServer = string.Empty;
            WebClient c = new WebClient();
            try
            {
                responseFromServer = c.DownloadString(FinanceClient.HttpUtils.ServiceUrl(url));
            }
            catch (WebException) { }
            finally
            {
                c.Dispose();
            }
            return responseFromServer;
        }

        private void AsyncDownload(object parameters)
        {
            // The parameter is the two-element array built by the overload below, packed into one
            // object because WaitCallback takes a single argument.
            object[] pp = (object[])parameters;
            string url = (string)pp[0];
            PendingDownload result = (PendingDownload)pp[1];
            result.Result = DownloadText(url);
        }

        private void AsyncDownload(string url, PendingDownload result)
        {
            WaitCallback wc = new WaitCallback(AsyncDownload);
            object[] pp = new object[]{url, result};
            SeparateThread.QueueUserWorkItem(wc, pp);            
        }

        protected DataTable ParseCsv(string csvContent)
        {
            DataTable dt = new DataTable();
            if (csvContent != null && csvContent.Length > 0)
            {
                csvContent = csvContent.Replace("\r", "");  // remove carriage returns
                string[] csvLines = csvContent.Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
                string[] columns = csvLines[0].Split(',');
                for (int i = 0; i < columns.Length; i++)
                    dt.Columns.Add(columns[i]);
                int n = columns.Length;
                for (int i = 1; i < csvLines.Length; i++)
                {
                    string[] csvValues = csvLines[i].Split(',');
                    DataRow dr = dt.NewRow();
                    ArrayList values = new ArrayList(csvValues);

                    // Lines whose first value is empty are skipped. A line whose field count
                    // differs from the header's is still added, but with no values: under a
                    // 9-column header, an 8-field line adds an empty row.
                    if (values[0] != null && (string)values[0] != "")
                    {
                        if (values.Count == n)
                            dr.ItemArray = values.ToArray();
                        dt.Rows.Add(dr);
                    }
                }
            }
            return dt;
        }

        protected virtual string UrlSymbol(string baseSymbol, ISymbolParser parser)
        {
            if (parser != null && baseSymbol != null && parser.IsForex(baseSymbol))
            {
                // Forex pairs lose the slash and gain "=x", so "EUR/USD" becomes "EURUSD=x". Other
                // symbols lose their spaces.
                return baseSymbol.Replace("/", "") + "=x";
            }
            return baseSymbol.Replace(" ", "");
        }
        
        internal virtual DataTable GetHistory(string baseSymbol, ISymbolParser parser, DateTime startTime, 
                                                        DateTime endTime, Period period)
        {
            if (baseSymbol == null || baseSymbol.Length < 1)
                return null;
            // Months are sent zero-based, so a March date gives 2.
            string startMonth = (startTime.Month - 1).ToString();
            string startDay = startTime.Day.ToString();
            string startYear = startTime.Year.ToString();
            string endMonth = (endTime.Month - 1).ToString();
            string endDay = endTime.Day.ToString();
            string endYear = endTime.Year.ToString();

            string url = YahooUrl;
            string symbol = UrlSymbol(baseSymbol, parser);
            url = url.Replace("[symbol]", symbol);
            url = url.Replace("[startMonth]", startMonth);
            url = url.Replace("[startDay]", startDay);
            url = url.Replace("[startYear]", startYear);
            url = url.Replace("[endMonth]", endMonth);
            url = url.Replace("[endDay]", endDay);
            url = url.Replace("[endYear]", endYear);
            string periodStr = "";
            // Period is checked only after the other placeholders are filled. Any period other
            // than day, week, month or dividends returns null without a download.
            switch(period)
            {
            case Period.Day:
                periodStr = "d";
                break;
            case Period.Week: 
                periodStr = "w";
                break;
            case Period.Month: 
                periodStr = "m";
                break;
            case Period.Dividents: 
                periodStr = "v";
                break;
            default:
                return null;
            }
            url = url.Replace("[period]", periodStr);
            string csvContent = DownloadText(url);

            // Convert into a data table
            DataTable dt = ParseCsv(csvContent);

            return dt;
        }

        internal virtual DataTable GetQuotes(string[] realSymbols, ISymbolParser parser)
        {
            const string YQL_Header = YQL_Fields + " " + YQL_Additional;
            string csvContent = YQL_Header.Replace(" ", ",") + "\n";
            try
            {
                string symbols = "";
                // Symbols are joined with "+": "AAA" and a forex "EUR/USD" become "AAA+EURUSD=x".
                for (int i = 0; i < realSymbols.Length; i++)
                    symbols += UrlSymbol(realSymbols[i], parser) + "+";
                if (symbols.Length > 0)
                    symbols = symbols.Remove(symbols.Length - 1);
                string urlQuote = YahooCurrentUrl.Replace(QUERY_Symbol, symbols);
                string YQL_additionals = YQL_Additional;
                string[] YQL_Commands = YQL_additionals.Split(' ');

                // prepare request array
                requests = new PendingDownload[YQL_Commands.Length + 1];
                for (int i = 0; i < requests.Length; i++)
                    requests[i] = new PendingDownload();

                // run many thread requests
                string url = urlQuote.Replace(QUERY_Fields, YQL_Fields.Replace(" ", ""));
                AsyncDownload(url, requests[0]);
                for (int i = 0; i < YQL_Commands.Length; i++)
                {
                    url = urlQuote.Replace(QUERY_Fields, YQL_Commands[i]);
                    AsyncDownload(url, requests[i + 1]);
                }
                // SeparateThread.Wait receives Wait as its completion test. A slot that has not
                // completed still holds "", so it has no lines and its columns come out blank.
                SeparateThread.Wait(200, 50, Wait);

                // analize output
                string csvBase = requests[0].Result;
                string[] csvLines = csvBase.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
                string[][] xLines = new string[YQL_Commands.Length][];
                for (int i = 0; i < YQL_Commands.Length; i++)
                {
                    string csvX = requests[i + 1].Result;
                    xLines[i] = csvX.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
                }
                // merge
                for (int l = 0; l < csvLines.Length; l++)
                {
                    csvContent += csvLines[l];
                    for (int i = 0; i < YQL_Commands.Length; i++)
                    {
                        string addString = l < xLines[i].Length ? xLines[i][l] : "";
                        csvContent += "," + addString.Replace(",", "");
                    }
                    csvContent += "\n";
                }
            }
            catch(Exception) { }
            // Convert into a data table
            DataTable dt = ParseCsv(csvContent);
            return dt;
        }

        internal DataTable GetQuote(string realSymbol, ISymbolParser parser)
        {
            return GetQuotes( new string[] { realSymbol }, parser);
        }

        /// <summary>
        /// Keeps a single result: the first assignment to Result is kept and marks the slot
        /// completed, and later assignments are ignored.
        /// </summary>
        internal class PendingDownload
        {
            private bool isCompleted;
            private string result;

            internal PendingDownload()
            {
                isCompleted = false;
                result = "";
            }

            internal bool IsCompleted
            {
                get { return isCompleted; }
            }

            internal string Result
            {
                get { return result; }
                set
                {
                    if (!isCompleted)
                        result = value;
                    isCompleted = true;
                }
            }
        }

    }
}
