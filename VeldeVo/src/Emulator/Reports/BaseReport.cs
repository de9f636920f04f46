/*
 * Answers a report request with an XML table of history items that match a user and time window. A
 * static table maps integer keys to report instances, and Create looks one up and calls GetReport
 * with a parameter table. GetReport parses the window, CreateRows keeps the ReportHistory items
 * that pass IsEqual, and each match becomes an escaped row of the cells from XmlRowItems.
 * Overrides of ReportHistory, XmlHeader and XmlRowItems set the content. Remove deletes one user's
 * items from every registered report.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security;
using System.Xml;

namespace VeldeVo.Emulator.Reports
{
    public class BaseReport
    {
        /// <summary>
        /// ReportCode, GetReportId and GetReport() all resolve through this key, so overriding it
        /// alone gives -1 a real value in each of them.
        /// </summary>
        internal virtual int ReportKey
        {
            get
            {
                return -1;
            }
        }

        protected internal virtual int ReportCode
        {
            get
            {
                return GetReportId();
            }
        }

        internal virtual int GetReportId()
        {
            return ReportKey;
        }

        internal int GetReport()
        {
            return ReportCode;
        }

        protected virtual string XmlHeader
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Each cell is escaped, so a value such as a&lt;b is stored as a&amp;lt;b and LoadXml
        /// still gets well-formed markup.
        /// </summary>
        protected static string GetXmlTableRow(params string[] elements)
        {
            string result = "<tr>";
            foreach (object o in elements)
            {
                result += ("<td>" + SecurityElement.Escape(o.ToString()) + "</td>");
            }
            return result + "</tr>";
        }

        protected virtual string[] XmlRowItems(ReportItem record)
        {
            string[] result = new string[2];
            result[0] = record.Account;
            result[1] = record.Time.ToString();
            return result;
        }

        /// <summary>
        /// The base returns null, so a report must supply a list here before CreateRows or Remove
        /// can enumerate it.
        /// </summary>
        protected internal virtual IList ReportHistory
        {
            get
            {
                return null;
            }
        }

        protected virtual List<string> CreateRows(string user, DateTime begin, DateTime end)
        {
            List<string> result = new List<string>();
            foreach (ReportItem item in ReportHistory)
            {
                if (item.IsEqual(begin, end, user))
                {
                    result.Add(GetXmlTableRow(XmlRowItems(item)));
                }
            }
            return result;
        }

        protected internal XmlDocument GetReport(Hashtable pTable)
        {
            string user = "";
            DateTime begin, end;
            if (pTable.ContainsKey("user") && pTable.ContainsKey("begin") && pTable.ContainsKey("end"))
            {
                // The user is lowercased, and the value must be a string or the cast throws.
                user = ((string)pTable["user"]).ToLower();
                begin = ParseDate(pTable["begin"].ToString());
                end = ParseDate(pTable["end"].ToString()).AddSeconds(1); // to the end of the second it names
            }
            else
            {
                // If any of the three keys is missing, the caller gets null rather than an empty
                // table.
                return null;
            }

            List<string> rows = CreateRows(user, begin, end);
            // XmlHeader is inserted unescaped, unlike the cells, so it must itself be valid XML or
            // LoadXml throws.
            string xmlString = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>" + "<garrivik-response>" + "<report>" + "<table>" + "<th>" + XmlHeader + "</th>";
            for (int i = 0; i < rows.Count; i++)
            {
                xmlString += rows[i];
            }
            xmlString += "</table>" + "</report>" + "</garrivik-response>";
            XmlDocument result = new XmlDocument();
            result.LoadXml(xmlString);
            return result;
        }

        /// <summary>
        /// The terminal sends its dates as "dd.MM.yyyy HH:mm:ss" and "-1" as the start of a report
        /// from inception.
        /// </summary>
        private static DateTime ParseDate(string value)
        {
            DateTime date;
            if (value == "-1")
                return DateTime.MinValue;
            // The invariant culture with an exact pattern means a value like 05.03.2021 14:07:09
            // reads as day, month, year regardless of the machine's locale.
            if (DateTime.TryParseExact(value, "dd.MM.yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out date))
                return date;
            // Other formats go through the current culture, and unparseable text throws
            // FormatException.
            return DateTime.Parse(value);
        }

        /// <summary>
        /// Shared by every report: Create and Remove only read it.
        /// </summary>
        protected static Hashtable FExistingReports = new Hashtable();

        internal static XmlDocument Create(int key, Hashtable pTable)
        {
            // An unknown key yields null, and so does an entry that is not a BaseReport, because
            // of the as cast.
            BaseReport report = FExistingReports[key] as BaseReport;
            if (report == null)
            {
                return null;
            }

            return report.GetReport(pTable);
        }

        internal static void Remove(string user)
        {
            foreach (BaseReport report in FExistingReports.Values)
            {
                // History is iterated from a copy, because removing from the list being enumerated
                // would invalidate its enumerator.
                ArrayList tmpList = new ArrayList(report.ReportHistory);
                foreach (ReportItem item in tmpList)
                {
                    // The widest possible window makes the match depend on user alone. The name is
                    // passed as given, whereas GetReport lowercases it.
                    if (item.IsEqual(DateTime.MinValue, DateTime.MaxValue, user))
                    {
                        report.ReportHistory.Remove(item);
                    }
                }
            }
        }
    }
}
