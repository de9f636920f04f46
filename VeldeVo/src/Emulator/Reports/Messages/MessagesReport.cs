/*
 * Keeps an in-memory history of sent messages for the emulator's reports. The message report
 * appends one Row per message, stamped with the local clock, and exposes the list to the base
 * report through ReportHistory. It formats each row as four string columns that line up with its
 * XML header. IsEqual selects rows for a period and a user.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using VeldeVo.Emulator.Reports;

namespace VeldeVo.Emulator.Reports.Messages
{
    [Serializable]
    internal class Row : ReportItem
    {
        internal readonly string Sender;
        internal readonly string Recipient;
        internal readonly string Message;

        /// <summary>
        /// Both ends of the period are inclusive. Sender and recipient are lower-cased but login is
        /// compared as given, so login must already be lower case to match.
        /// </summary>
        protected internal override bool IsEqual(DateTime startDate, DateTime endDate, string login)
        {
            return Time >= startDate && Time <= endDate 
                && (Sender.ToLower() == login || Recipient.ToLower() == login);
        }

        internal Row(DateTime date, string sender, string recipient, string message)
            : base(String.Empty, date)
        {
            this.Sender = sender;
            this.Recipient = recipient;
            this.Message = message;
        }
    }
}

namespace VeldeVo.Emulator.Reports.Messages
{
    internal class Report : BaseReport
    {
        private const int MessagesReport = 2;

        private List<Row> rowList;

        internal override int GetReportId()
        {
            return MessagesReport;
        }

        protected internal override IList ReportHistory
        {
            get
            {
                return rowList;
            }
        }

        internal Report()
            : this(new List<Row>())
        {
        }

        internal Report(List<Row> list)
        {
            rowList = list;
            // Registers this instance in the base class's FExistingReports, keyed by report id 2.
            FExistingReports[GetReportId()] = this;
        }

        protected override string XmlHeader
        {
            get
            {
                return "<td type=\"STRING\">actualtime</td>" +
                    "<td type=\"STRING\">sender</td>" +
                    "<td type=\"STRING\">recipient</td>" +
                    "<td type=\"STRING\">message</td>";
            }
        }

        /// <summary>
        /// The column order must match XmlHeader. A record that is not a Row gives no cells, and
        /// Time is formatted with the current culture.
        /// </summary>
        protected override string[] XmlRowItems(ReportItem record)
        {
            Row row = record as Row;
            if (row != null)
            {
                return new[] { row.Time.ToString(), row.Sender, row.Recipient, row.Message };
            }
            return new string[0];
        }

        internal void AddMessage(string sender, string recipient, string message)
        {
            // Rows are stamped with local time, not UTC.
            rowList.Add(new Row(DateTime.Now, sender, recipient, message));
        }

        internal void Add(string sender, string recipient, string message)
        {
            AddMessage(sender, recipient, message);
        }
    }

}
